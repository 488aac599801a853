/*
 * Loads, resets and queries transaction rows from the SdTransactions table. Initialise gives every
 * field its empty value, with -1 for each ID. LoadTransactions builds one wide SELECT whose column
 * ordinals must match the reads that follow. For each row it writes this instance's own fields,
 * then adds a MemberwiseClone of the instance to the result list. After a load, the calling
 * instance therefore holds the last row read. The static members run single updates, lookups and
 * counts, and GetMealCategoryEnum works out the current meal period from the active venue's time
 * settings.
 */
namespace BelraBex
{
	#region Namespaces

	using System;
	using System.Data;
	using System.Data.Common;
    using System.Collections.Generic;
    using System.Data.SqlTypes;
    using System.Linq;

	#endregion

	/// <summary>A SHD class to handle transactions.</summary>
	public partial class SdhTransaction
	{
		/// <summary>Initialises all values of the SdhTransaction</summary>
		/// <param name="isIncomeExpense">Reflects the sign of the transaction amount</param>
		/// <remarks>
		/// The supplied transaction type will determine the sign of the transaction
		/// amount. A transaction of income and amount of 10, for instance, will be
		/// revenue, whereas a transaction of the type expense will have an amount
		/// of -10.
		/// </remarks>
		[CLSCompliant(false)]
		public void Initialise(Enums.TransactionTypes isIncomeExpense)
		{
			// Initialise all variables of the SdhTransaction
			this.mTransactionType			= isIncomeExpense;

			// Every ID field starts at -1, so a new object refers to no reservation, account,
			// product or other record until it is set or loaded.
			this.mTransactionID				= -1;
			this.mReservationID				= -1;
			this.mPosTabID					= -1;
			this.mAccountID					= -1;
			this.mContactID					= -1;
			this.mPackageID					= -1;
			this.mProductID					= -1;
			this.mLevyID						= -1;
			this.mPaymentTypeID				= -1;
			this.mExpenseTypeID				= -1;
			this.mTomsaTransID				= -1;
			this.mCommTransID					= -1;
			this.mCreditNoteID				= -1;
			this.mRefundID						= -1;
			this.mChangeByUserID				= -1;
			this.mTax1ID						= -1;
			this.mTax1							= 0M;
			// Quantity starts at 1 rather than 0. The loader divides Amount by Quantity to get the
			// unit price, so a new object keeps a usable divisor.
			this.mQuantity						= 1;
			this.mConfResID					= -1;
			this.mVenueID						= -1;
			this.mUserID						= -1;
			this.mOriginalReservationID		= -1;
			this.mOriginalAccountID			= -1;

			this.mIsCashSale					= false;
			this.mIsTransferred				= false;
			this.mIsPOSPrinted				= false;
			this.mPOSComment					= "";

			// The working dates start at the current local time. Dates that mean "not yet
			// happened" use SqlDateTime.MinValue instead (see below).
			this.mBankDate						= DateTime.Now;
			this.mDateCreated					= DateTime.Now;
			this.mDateEffective					= DateTime.Now;
			this.mDateChanged					= DateTime.Now;
			// SqlDateTime.MinValue.Value (1 January 1753) marks an unset date. It is the earliest
			// value SQL Server datetime accepts, whereas DateTime.MinValue lies outside that
			// range. The loader maps NULL export, refund, CRS and returned dates to this same
			// value, so a fresh object and a loaded NULL look alike.
			this.mExportDate					= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			this.mCashUpDate					= "";
			this.mComments						= "";
			this.mCommissionPaid				= false;
			this.mIsOpenBalance				= false;
			this.mRefundAmount				= 0;
			this.mRefundDate					= System.Data.SqlTypes.SqlDateTime.MinValue.Value;
			this.mRefundComments				= String.Empty;
			this.mRefundUserID				= -1;
			this.mCancelTransactionID			= -1;
			this.mReceiptID					= -1;

			this.mCRSPaymentNo				= -1;
			this.mCRSChargeNo					= -1;
			this.mPOSRevenueID = -1;
			this.mPackageGroupID				= -1;
			this.mTipPaid						= false;
			this.mTipPaid_TransactionID		= -1;
			this.mTip_UserID					= -1;
			this.mTip_AccountID				= -1;
			this.mPOSReceipt					= "";

			this.mTip_TransactionID			= -1;
			this.mAdults						= 0;
			this.mChild1						= 0;
			this.mChild2						= 0;
			this.mChild3						= 0;
			this.mForexCurrencyID				= -1;
			this.mForexAmount					= 0;
			this.mForexExchangeRate			= 0;
			this.mForexSymbol					= "";
			this.mChangeTransactionID			= -1;

			// SPMS3 (Levies)
			this.mLevySource_TransactionID	= -1;
			this.mRateNameID					= -1;

			// BUG: #24322 ;CRS Payment Integration;Link SALBM and OPP07 payments in SPMS to the equivalent OPPI
			this.mCRS_TransactionID			= -1;
			// Unlike the loader, which maps a NULL CRS_DateCreated to SqlDateTime.MinValue, a
			// fresh object starts this date at the current time.
			this.mCRS_DateCreated				= DateTime.Now;

            // POS Machines
            mPOSTerminalID = "";

            // Sales department categories
            mSalesDepartmentID = -1;
            mStorageAreaID = -1;
            // Updated by reducing product generated stock
            mStockUpdated = false;
            mStockExcluded = false;
            mRoom_ProductID = -1;
            mCostPrice = 0M;
            mIsPrePaid = false;

            // Pastel Join
            mPastel_ExportID = -1;
            mCreditNote_InvoiceID = -1;
            mWriteOff_InvoiceID = -1;
            // Longstay
            mIsLongStay = false;
            // Extended Transaction Indicators
            mModifier_TransactionID = -1;
            CategoryID = -1;
            // Sales Recon has requested Transactions to be reconciled under a specific month/day end
            mMonthEndID = -1;
            mSalesReconID = -1;
            mCashUpNumber = -1;
            // Sales Recon has requested Transactions to be reversed against a specific month/day end
            mReversed_MonthEndID = -1;
            mReversed_SalesReconID = -1;
            mReversed_CashUpNumber = -1;
            // Sales Recon has requested Transactions from terminals to be able to tease the consumed and the payout
            mConsumedIndicator = false;
            //
            // ### BEGIN POS OO Enhancements
            //
            mPayoutReason = String.Empty;
            mChargedByUserID = -1;
            mHasBeenPlated = false;
            // Aging Days - Day End
            mDebtors_DayEnd = 0;
            mInHouse_DayEnd = 0;
            mPOSRateRuleID = -1;
            mPOSRateRuleLinkID = -1;
            mModifierRuleID = -1;
            mModifierExpenseTranID = -1;
            mPosRuleCategoryID = -1;
            mIsPOSDouble = false;
            mProcessMessage = String.Empty;
            // SHD Legacy mirrored properties...
            mMealCategoryTimeID = -1;
            mRecipeCredit_TransactionID = -1;
            // Starts as an empty list, the same value the loader assigns when the RecipeExclusions
            // column is empty or holds the text "NULL".
            mRecipeExclusions = new List<int>();
            IsStockProcessed = false;
            //Zapper
            ZapperID = "";
            // POS V3 Updates
            CreditCardReference = String.Empty;
            ESDVerificationCode = String.Empty;
            RetainedCreditSource_TransactionID = -1;
            TaxLabel = String.Empty;

            // Handling Returned Stock
            mReturnedDate = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            mReturnedReason = "";

            // ProductTypeType and mReturnedType
            this.mProductTypeType = Enums.ProductTypeTypes.IsNone;
            this.mReturnedType = Enums.ReturnedTypes.None;
            mPosRateRuleApplied = false;
            ActivitarIntegratorReference = String.Empty;
            ActivitarBasketToken = String.Empty;
            ActivitarBookingToken = String.Empty;
        }

        /// <summary>
        /// Returns 1, 2 or 3 for the meal period the current time falls in, or -1 when it falls in
        /// none. The time boundaries are built for today and then replaced by the venue's settings
        /// where those parse.
        /// </summary>
        public static int GetMealCategoryEnum()
        {
            // The clock is read once, so every boundary below and every comparison use the same
            // instant.
            DateTime currTime = DateTime.Now;
            DateTime breakfastEnd = new DateTime(currTime.Year, currTime.Month, currTime.Day, 11, 0, 0);   // The Time the BreakFast Can No longer be served from venue.BreakFastEnd
            DateTime lunchEnd = new DateTime(currTime.Year, currTime.Month, currTime.Day, 17, 59, 59);    // The Time the Lunch Can No longer be served from venue.LunchEnd
            DateTime dinnerStart = new DateTime(currTime.Year, currTime.Month, currTime.Day, 18, 0, 0);      // The Time the Dinner Opens from venue.DinnerStart
            DateTime dinnerEnd = new DateTime(currTime.Year, currTime.Month, currTime.Day, 23, 59, 59);      // The Time the Dinner Can No longer be served from venue.DinnerEnd

            TimeSpan ts;
            // Each venue setting overrides its hard-coded default only when the trimmed text
            // parses as a TimeSpan. currTime minus its TimeOfDay is today's midnight, so "10:30"
            // gives 10:30 today. Unparseable text leaves the default in place.
            if (TimeSpan.TryParse(SdlCache.ActiveVenue.BreakFastEnd.Trim(), out ts))
                breakfastEnd = currTime.Subtract(currTime.TimeOfDay).Add(ts);

            if (TimeSpan.TryParse(SdlCache.ActiveVenue.LunchEnd.Trim(), out ts))
                lunchEnd = currTime.Subtract(currTime.TimeOfDay).Add(ts);

            if (TimeSpan.TryParse(SdlCache.ActiveVenue.DinnerStart.Trim(), out ts))
                dinnerStart = currTime.Subtract(currTime.TimeOfDay).Add(ts);

            if (TimeSpan.TryParse(SdlCache.ActiveVenue.DinnerEnd.Trim(), out ts))
                dinnerEnd = currTime.Subtract(currTime.TimeOfDay).Add(ts);

            // Breakfast spans from yesterday's dinner end up to breakfast end; lunch is after
            // breakfast end up to lunch end; dinner is after dinner start up to dinner end. With
            // the defaults, 09:30 gives 1 and 14:00 gives 2. Exactly 18:00:00 gives -1, because
            // the dinner test is strictly greater than dinnerStart. Times between lunchEnd and
            // dinnerStart also give -1.
            if (currTime > dinnerEnd.AddDays(-1) && currTime <= breakfastEnd) // Between 23:59:59 of yesterday and 11:00 today
                return 1;  //MealCategory.Breakfast;
            else if (currTime > breakfastEnd && currTime <= lunchEnd) // Between 11:00:00 and 17:59:59 today
                return 2;  //MealCategory.Lunch;
            else if (currTime > dinnerStart && currTime <= dinnerEnd)       // Between 18:00:00 and 23:59:59 today
                return 3;  //MealCategory.Dinner;
            else                                                          // Otherwise the querie sql will pick up nulls too
                return -1; //MealCategory.Null
        }

        /// <summary>
        /// Convenience overload: no row limit, no ordering, with the given parameters.
        /// </summary>
        public List<SdhTransaction> LoadTransactions(string whereClause, List<Structs.DBParam> pParms)
        {
            return LoadTransactions(whereClause, 0, pParms);
        }

        /// <summary>
        /// pTop of 0 means no TOP clause. Passes an empty ORDER BY to the full overload.
        /// </summary>
        public List<SdhTransaction> LoadTransactions(string whereClause, Int32 pTop = 0, List<Structs.DBParam> pParms = null)
        {
            return LoadTransactions(whereClause, "", pTop, pParms);
        }
        
        /// <summary>
        /// Returns one SdhTransaction per row matching whereClause, which must include its own
        /// WHERE keyword. Returns null, not an empty list, when whereClause is empty or no row
        /// matches. As a side effect, this instance's fields end up holding the last row read.
        /// </summary>
        public List<SdhTransaction> LoadTransactions(string whereClause, string orderBy, Int32 pTop = 0, List<Structs.DBParam> pParms = null)
        {
            var transactions = new List<SdhTransaction>();
            SdhTransaction transaction;

            // This check runs outside the try block, so it returns null directly rather than going
            // through the logging and wrapping below.
            if (whereClause.Length <= 0)
                return null;

            // INFO: Cmd ReservationID(1) & VenueID(3) & UserID(5) could technically contain DBNull and although ordinal 1 is nullable enough so validation does not returns DBNull, its not so for ordinal's 3 & 5
            try
            {
                // The [n] markers give each column's ordinal, and the reads in the loop depend on
                // them. Inserting or removing a column shifts every later ordinal. Ordinal 15 is a
                // constant 0 so that the columns from 16 onward keep their positions. The table
                // gets a WITH (NOLOCK) hint only when the upper-cased where clause does not
                // already contain "(NOLOCK)". Ordinal 93 adds to this row's Amount the sum of
                // non-cancelled levy rows whose LevySource_TransactionID points at it and whose
                // levy is linked to this row's RateNameID. When no such levy row exists, SUM
                // returns NULL, and SQL then makes the whole expression NULL.
                var loadQuery = "SELECT " + (pTop > 0 ? "TOP " + pTop + " " : "") + "SdTransactions.TransactionID" + // [0]
                ",SdTransactions.ReservationID" + // [1]
                ",SdTransactions.IsIncome" + // [2]
                ",SdTransactions.VenueID" + // [3]
                ",SdTransactions.ProductID" +// [4]
                ",SdTransactions.UserID" + // [5]
                ",SdTransactions.AccountID" + // [6]
                ",SdTransactions.DateCreated" + // [7]
                ",SdTransactions.DateEffective" + // [8]
                ",SdTransactions.DateChanged" + // [9]
                ",SdTransactions.DateCashedUp" + // [10]
                ",SdTransactions.ChangeReason" + // [11]
                ",SdTransactions.Comments" + // [12]
                ",SdTransactions.Amount" + // [13]
                ",SdTransactions.InvRecp" + // [14]
                ",0" + // [15]
                ",SdTransactions.IsCashSale" + // [16]
                ",SdTransactions.PaymentTypeID" + // [17]
                ",SdTransactions.Tax1_TaxID" + // [18]
                ",SdTransactions.Tax1" + // [19]
                ",SdTransactions.IsTransferred" + // [20]
                ",SdTransactions.Tomsa_TransactionID" + // [21]
                ",SdTransactions.Comm_TransactionID" + // [22]
                ",SdTransactions.Package_RateNameID" + // [23]
                ",SdTransactions.CreditNoteID" + // [24]
                ",SdTransactions.Refund_TransactionID" + // [25]
                ",SdTransactions.LevyID" + // [26]
                ",SdTransactions.ExpenseTypeID" + // [27]
                ",SdTransactions.CommissionPaid" + // [28]
                ",SdTransactions.ExportDate" + // [29]
                ",SdTransactions.IsOpenBalance" + // [30]
                ",SdTransactions.Change_UserID" + // [31]
                ",SdTransactions.Quantity" + // [32]
                ",SdTransactions.TransferedFrom_ReservationID" + // [33]
                ",SdTransactions.PosTabID" + // [34]
                ",SdTransactions.Conf_ReservationID" + // [35]
                ",SdTransactions.Refund_Amount" + // [36]
                ",SdTransactions.Refund_Date" + // [37]
                ",SdTransactions.Refund_Comment" + // [38]
                ",SdTransactions.Refund_UserID" + // [39]
                ",SdTransactions.IsPOSPrinted" + // [40]
                ",SdTransactions.POSComment" + // [41]
                ",SdTransactions.Cancel_TransactionID" + // [42]
                ",(SELECT TOP 1 SdReceipts.ReceiptID FROM SdReceipts WITH (NOLOCK) WHERE SdReceipts.TransactionID=SdTransactions.TransactionID) AS ReceiptID" + // [43]
                ",(SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices WITH (NOLOCK) INNER JOIN SxInvoiceTransaction WITH (NOLOCK) ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") AS InvoiceID" + // [44]
                ",SdTransactions.Original_AccountID" + // [45]
                ",SdTransactions.UnitPrice" + // [46]
                ",SdTransactions.Tax1Perc" + // [47]
                ",SdTransactions.BankDate" + // [48]
                ",SdTransactions.ContactID" + // [49]
                ",SdTransactions.CRSPaymentNo" + // [50]
                ",SdTransactions.CRSChargeNo" + // [51]
                ",SdTransactions.POSRevenueID" + // [52]
                ",SdTransactions.TipPaid" + // [53]
                ",SdTransactions.TipPaid_TransactionID" + // [54]
                ",SdTransactions.PackageGroupID" + // [55]
                ",SdTransactions.POSReceipt" + // [56]
                ",SdTransactions.Tip_UserID" + // [57]
                ",SdTransactions.Tip_TransactionID" + // [58]
                ",SdTransactions.Adults" + // [59]
                ",SdTransactions.Child1" + // [60]
                ",SdTransactions.Child2" + // [61]
                ",SdTransactions.Child3" + // [62]
                ",SdTransactions.ForexCurrencyID" + // [63]
                ",SdTransactions.ForexAmount" + // [64]
                ",SdTransactions.ForexExchangeRate" + // [65]
                ",SdTransactions.ForexSymbol" + // [66]
                ",SdTransactions.Change_TransactionID" + // [67]
                ",SdTransactions.LevySource_TransactionID" + // [68]
                ",SdTransactions.RateNameID" + // [69]
                ",SdTransactions.CRS_TransactionID" + // [70]
                ",SdTransactions.CRS_DateCreated" + // [71]
                ",SdTransactions.POSTerminalIDs" + // [72]
                ",SdTransactions.SalesDepartmentID" + // [73]
                ",SdTransactions.StorageAreaID" + // [74]
                ",SdTransactions.StockUpdated" + // [75]
                ",SdTransactions.StockExcluded" + // [76]
                ",SdTransactions.Room_ProductID" + // [77]
                ",SdTransactions.CostPrice" + // [78]
                ",SdTransactions.IsPrePaid" + // [79]
                ",SdTransactions.Pastel_ExportID" + // [80]
                ",SdTransactions.CreditNote_InvoiceID" + // [81]
                ",SdTransactions.WriteOff_InvoiceID" + // [82]
                ",SdTransactions.IsLongStay" + // [83]
                ",SdTransactions.CashChangeAmount" + // [84]
                ",SdTransactions.Modifier_TransactionID" + // [85]
                ",SdTransactions.CategoryID" + // [86]
                ",SdTransactions.MonthEndID" + // [87]
                ",SdTransactions.SalesReconID" + // [88]
                ",SdTransactions.CashUpNumber" + // [89]
                ",SdTransactions.Reversed_MonthEndID" + // [90]
                ",SdTransactions.Reversed_SalesReconID" + // [91]
                ",SdTransactions.Reversed_CashUpNumber" + // [92]
                ",(SELECT SUM(T.Amount) FROM SdTransactions T WITH (NOLOCK) " + // [93]
                    " WHERE T.Cancel_TransactionID IS NULL AND T.LevyID in (SELECT X.LevyID FROM SxRateNameLevy X WHERE X.LevyRateType <> " + 3 + " AND X.RateNameID = SdTransactions.RateNameID) AND T.LevySource_TransactionID = SdTransactions.TransactionID) + SdTransactions.Amount" +
                ",SdTransactions.ConsumedIndicator" + // [94]
                ",SdTransactions.PayoutReason" + // [95]
                ",SdTransactions.ChargedByUserID" + // [96]
                ",SdTransactions.HasBeenPlated" + // [97]
                ",SdTransactions.Barcode" + // [98]
                ",SdTransactions.CreditCardReference" + // [99]
                ",SdTransactions.Originator_UserID" + // [100]
                ",SdTransactions.Debtors_DayEnd" + // [101]
                ",SdTransactions.InHouse_DayEnd" + // [102]
                ",SdTransactions.IsPOSDouble" + // [103]
                ",SdTransactions.POSRateRuleID" + // [104]
                ",SdTransactions.TerminalID" + // [105]
                ",SdTransactions.ModifierRuleID" + // [106]
                ",SdTransactions.ModifierExpenseTranID" + // [107]
                ",SdTransactions.PosRuleCategoryID" + // [108]
                ",SdTransactions.ProcessMessage" + // [109]
                ",SdTransactions.PromotionalValue" + // [110]
                ",SdTransactions.MealCategoryTimeID" + // [111]
                ",SdTransactions.POSRateRuleLinkID" + // [112]
                ",SdTransactions.RecipeCredit_TransactionID" + // [113]
                ",SdTransactions.RecipeExclusions" + // [114]
                ",SdTransactions.IsStockProcessed" + // [115]
                ",SdTransactions.ZapperID" + // [116]
                // POS V3 REQUIREMENTS
                ",SdTransactions.ESDVerificationCode" + // [117]
                ",SdTransactions.RetainedCreditSource_TransactionID" + // [118]
                ",SdTransactions.RateType" +// [119]
                ",SdTransactions.TaxLabel" +// [120]
                ",SdTransactions.Tip_AccountID" + // [121]
                ",SdTransactions.SubCategoryID" + // [122]
                // Product Return Form Fields
                ",SdTransactions.ReturnedDate" +// [123]
                ",SdTransactions.ReturnedReason" + // [124]
                // Distinguish ML and Thirdparty product
                ",SdTransactions.ProductTypeType" +// [125]
                ",SdTransactions.ReturnedType" + // [126]
                // Pos Rate Rule Applied Field
                ",SdTransactions.PosRateRuleApplied" +// [127]
                // Activitar
                ",SdTransactions.Activitar_IntegratorReference" + //[128]
                ",SdTransactions.Activitar_BasketToken" + // [129]
                ",SdTransactions.Activitar_BookingToken" + // [130]
                " FROM SdTransactions " + (whereClause.ToUpper().Contains("(NOLOCK)") ? "" : "WITH (NOLOCK) ") + whereClause + " " + orderBy;

                // A single handler, disposed by the using block, serves both the command and its
                // reader.
                using (DatabaseHandlers.DatabaseInterface.IDatabase handler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    handler.CreateCommand(loadQuery);
                    handler.SetCommandTimeout(0);

                    // Parameters are added only for a non-empty list. Their names must match the
                    // placeholders written into whereClause.
                    if (!SdlCache.ListIsNullOrEmpty<Structs.DBParam>(pParms))
                    {
                        foreach (var pParm in pParms)
                            handler.AddParameter(pParm.Name, pParm.DBType, pParm.Value, ParameterDirection.Input);
                    }

                    // Reader and handler are both disposed when the loop ends or throws, before
                    // the catch below runs.
                    using (DbDataReader dr = handler.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // Each row is written into this instance's fields, which act as a
                            // scratch area. A field that one row sets and a later read leaves
                            // untouched would carry over to the next row. Every field read here is
                            // assigned on every row.
                            mTransactionID = dr.GetInt32(0); //Main key. Cannot possibly have Nullable DB values
                            mReservationID = handler.SQLGetId(dr, 1);
                            // The IsIncome bit chooses between Income and Expense; false maps to
                            // Expense.
                            if (dr.GetBoolean(2))
                                mTransactionType = Enums.TransactionTypes.Income;
                            else
                                mTransactionType = Enums.TransactionTypes.Expense;
                            mVenueID = handler.SQLGetId(dr, 3);
                            mProductID = handler.SQLGetId(dr, 4);
                            mUserID = handler.SQLGetId(dr, 5);
                            mAccountID = handler.SQLGetId(dr, 6);
                            mDateCreated = dr.GetDateTime(7);
                            mDateEffective = dr.GetDateTime(8);
                            mDateChanged = dr.GetDateTime(9);
                            // The cash-up date is kept as text made with DateTime.ToString, in the
                            // current culture's format. A NULL becomes "".
                            mCashUpDate = dr.IsDBNull(10) ? "" : dr.GetDateTime(10).ToString();
                            mChangeReason = dr.IsDBNull(11) ? "" : dr.GetString(11).Trim();
                            mComments = dr.IsDBNull(12) ? "" : dr.GetString(12).Trim();
                            mAmount = dr.GetDecimal(13);
                            mInvRecp = dr.IsDBNull(14) ? "" : dr.GetString(14).Trim();
                            mIsCashSale = dr.GetBoolean(16);
                            mPaymentTypeID = handler.SQLGetId(dr, 17);
                            mTax1ID = handler.SQLGetId(dr, 18);
                            mTax1 = dr.IsDBNull(19) ? 0 : dr.GetDecimal(19);
                            mIsTransferred = dr.GetBoolean(20);
                            mTomsaTransID = handler.SQLGetId(dr, 21);
                            mCommTransID = handler.SQLGetId(dr, 22);
                            mPackageID = handler.SQLGetId(dr, 23);
                            mCreditNoteID = handler.SQLGetId(dr, 24);
                            mRefundID = handler.SQLGetId(dr, 25);
                            mLevyID = handler.SQLGetId(dr, 26);
                            mExpenseTypeID = handler.SQLGetId(dr, 27);
                            mCommissionPaid = !dr.IsDBNull(28) && dr.GetBoolean(28);
                            // A credit-note link replaces any stored comment. For example,
                            // CreditNoteID 57 gives "Credit Note : 57". That non-empty text also
                            // stops the product-description fallback further down.
                            if (mCreditNoteID > 0)
                                mComments = "Credit Note : " + mCreditNoteID;
                            // A NULL ExportDate becomes the SqlDateTime.MinValue marker, matching
                            // what Initialise uses.
                            mExportDate = dr.IsDBNull(29) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : dr.GetDateTime(29);
                            mIsOpenBalance = dr.GetBoolean(30);
                            mChangeByUserID = handler.SQLGetId(dr, 31);
                            // GetInt16 requires Quantity to be stored as a 16-bit integer column.
                            mQuantity = dr.GetInt16(32);
                            mOriginalReservationID = handler.SQLGetId(dr, 33);
                            mPosTabID = handler.SQLGetId(dr, 34);
                            mConfResID = handler.SQLGetId(dr, 35);
                            // incase these values are empty move along...
                            mRefundAmount = handler.SQLGetDecimal(dr, 36);
                            // The refund date follows the same NULL-to-SqlDateTime.MinValue rule
                            // as ExportDate.
                            mRefundDate = dr.IsDBNull(37) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : dr.GetDateTime(37);
                            mRefundComments = handler.SQLGetString(dr, 38);
                            mRefundUserID = handler.SQLGetId(dr, 39);
                            mIsPOSPrinted = dr.GetBoolean(40);
                            mPOSComment = handler.SQLGetString(dr, 41);
                            mCancelTransactionID = handler.SQLGetId(dr, 42);
                            mReceiptID = handler.SQLGetId(dr, 43);
                            mInvoiceID = handler.SQLGetId(dr, 44);
                            mOriginalAccountID = handler.SQLGetId(dr, 45);
                            mUnitPrice = handler.SQLGetDecimal(dr, 46);
                            // A NULL Tax1Perc becomes 0, which makes the check below derive the
                            // percentage from the tax and amount.
                            mTax1Perc = Convert.ToDouble(dr.IsDBNull(47) ? 0 : dr.GetDouble(47));
                            mBankDate = dr.GetDateTime(48);
                            mContactID = handler.SQLGetId(dr, 49);
                            mCRSPaymentNo = handler.SQLGetId(dr, 50);
                            mCRSChargeNo = handler.SQLGetId(dr, 51);
                            mPOSRevenueID = handler.SQLGetId(dr, 52);
                            mTipPaid = dr.GetBoolean(53);
                            mTipPaid_TransactionID = handler.SQLGetId(dr, 54);
                            mPackageGroupID = handler.SQLGetId(dr, 55);
                            mPOSReceipt = dr.IsDBNull(56) ? "" : dr.GetString(56).Trim();
                            mTip_UserID = handler.SQLGetId(dr, 57);
                            mTip_TransactionID = handler.SQLGetId(dr, 58);
                            mAdults = Convert.ToInt16(dr.IsDBNull(59) ? 0 : dr.GetInt16(59));
                            mChild1 = Convert.ToInt16(dr.IsDBNull(60) ? 0 : dr.GetInt16(60));
                            mChild2 = Convert.ToInt16(dr.IsDBNull(61) ? 0 : dr.GetInt16(61));
                            mChild3 = Convert.ToInt16(dr.IsDBNull(62) ? 0 : dr.GetInt16(62));
                            mForexCurrencyID = handler.SQLGetId(dr, 63);
                            mForexAmount = handler.SQLGetDecimal(dr, 64);
                            mForexExchangeRate = handler.SQLGetDecimal(dr, 65);
                            mForexSymbol = dr.IsDBNull(66) ? "" : dr.GetString(66).Trim();
                            mChangeTransactionID = handler.SQLGetId(dr, 67);
                            mLevySource_TransactionID = handler.SQLGetId(dr, 68);
                            mRateNameID = handler.SQLGetId(dr, 69);
                            mCRS_TransactionID = handler.SQLGetId(dr, 70);
                            mCRS_DateCreated = dr.IsDBNull(71) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : dr.GetDateTime(71);
                            mPOSTerminalID = handler.SQLGetString(dr, 72);
                            mSalesDepartmentID = handler.SQLGetId(dr, 73);
                            mStorageAreaID = handler.SQLGetId(dr, 74);
                            mStockUpdated = dr.GetBoolean(75);
                            mStockExcluded = dr.GetBoolean(76);
                            mRoom_ProductID = handler.SQLGetId(dr, 77);
                            mCostPrice = handler.SQLGetDecimal(dr, 78);
                            mIsPrePaid = dr.GetBoolean(79);
                            mPastel_ExportID = handler.SQLGetId(dr, 80);
                            mCreditNote_InvoiceID = handler.SQLGetId(dr, 81);
                            mWriteOff_InvoiceID = handler.SQLGetId(dr, 82);
                            mIsLongStay = dr.GetBoolean(83);
                            mCashChangeAmount = dr.IsDBNull(84) ? 0 : dr.GetDecimal(84);
                            mModifier_TransactionID = handler.SQLGetId(dr, 85);
                            mCategoryID = handler.SQLGetId(dr, 86);
                            mMonthEndID = handler.SQLGetId(dr, 87);
                            mSalesReconID = handler.SQLGetId(dr, 88);
                            mCashUpNumber = handler.SQLGetId(dr, 89);
                            mReversed_MonthEndID = handler.SQLGetId(dr, 90);
                            mReversed_SalesReconID = handler.SQLGetId(dr, 91);
                            mReversed_CashUpNumber = handler.SQLGetId(dr, 92);
                            // Reads the levy-inclusive total built by the subquery at ordinal 93.
                            mAmountInclLevies = handler.SQLGetDecimal(dr, 93);
                            mConsumedIndicator = !dr.IsDBNull(94) && dr.GetBoolean(94);
                            mPayoutReason = handler.SQLGetString(dr, 95);
                            mChargedByUserID = handler.SQLGetId(dr, 96);
                            mHasBeenPlated = !dr.IsDBNull(97) && dr.GetBoolean(97);
                            // A zero stored unit price is derived as Amount / Quantity, for
                            // example 150 / 3 = 50. The rounding step further down replaces this
                            // value again.
                            if (mUnitPrice == 0)
                            {
                                mUnitPrice = mAmount / mQuantity;
                            }
                            // A zero percentage is recomputed from the tax amount and the gross
                            // amount by calcTaxPercentage. For example, tax 15 on 115 gives 15.0.
                            if (mTax1Perc == 0)
                            {
                                mTax1Perc = calcTaxPercentage(mTax1, mAmount);
                            }
                            // With no comment left, the first cached product whose ProductID
                            // matches supplies its description. When nothing matches, the comment
                            // stays empty.
                            if (mComments == null || mComments.Trim().Length == 0)
                            {
                                //find the product description if available
                                foreach (SdhProduct prod in SdlCache.Products)
                                {
                                    if (prod.ProductID == mProductID)
                                    {
                                        mComments = prod.Description;
                                        break;
                                    }
                                }
                            }
                            mBarcode = handler.SQLGetString(dr, 98);
                            mCreditCardReference = handler.SQLGetString(dr, 99);
                            mOriginator_UserID = handler.SQLGetId(dr, 100);
                            mDebtors_DayEnd = handler.SQLGetId(dr, 101);
                            mInHouse_DayEnd = handler.SQLGetId(dr, 102);
                            mIsPOSDouble = !dr.IsDBNull(103) && dr.GetBoolean(103);
                            mPOSRateRuleID = handler.SQLGetId(dr, 104);
                            mTerminalID = handler.SQLGetString(dr, 105);
                            mModifierRuleID = handler.SQLGetId(dr, 106);
                            mModifierExpenseTranID = handler.SQLGetId(dr, 107);
                            mPosRuleCategoryID = handler.SQLGetId(dr, 108);
                            // Whatever was stored or derived above, the unit price ends up as
                            // Amount / Quantity rounded to 2 places, away from zero. It is
                            // computed before Amount itself is rounded. For example, 100 / 3 gives
                            // 33.33, replacing a stored 35.
                            var tempUnitPriceRound = Decimal.Round(mAmount / mQuantity, 2, MidpointRounding.AwayFromZero);
                            if (mUnitPrice != tempUnitPriceRound)
                                mUnitPrice = tempUnitPriceRound;
                            // Amount is rounded to 2 places with midpoints away from zero, so
                            // 10.005 becomes 10.01. Only the stored Amount changes; the
                            // levy-inclusive total read earlier stays as it is.
                            var tempAmountRound = Decimal.Round(mAmount, 2, MidpointRounding.AwayFromZero);
                            if (mAmount != tempAmountRound)
                                mAmount = tempAmountRound;
                            mProcessMessage = handler.SQLGetString(dr, 109);
                            mPromotionalValue = handler.SQLGetDecimal(dr, 110);
                            mMealCategoryTimeID = handler.SQLGetId(dr, 111);
                            // ALERT: Copied from SdlTransaction.Load()
                            mPOSRateRuleLinkID = handler.SQLGetId(dr, 112);
                            // These mirrored properties are set since we are not loading the existing single in the charge transactions process
                            mRecipeCredit_TransactionID = handler.SQLGetId(dr, 113);
                            // The raw comma-separated exclusion text is held here and parsed
                            // further down, once the other columns are read.
                            var mRecipeExclusionList = handler.SQLGetString(dr, 114);
                            IsStockProcessed = handler.SQLGetBoolean(dr, 115);
                            ZapperID = handler.SQLGetString(dr, 116);
                            ESDVerificationCode = handler.SQLGetString(dr, 117);
                            RetainedCreditSource_TransactionID = handler.SQLGetId(dr, 118);
                            mRateType = dr.IsDBNull(119) ? -1 : dr.GetByte(119);
                            // Empty text, or the literal text "NULL", gives an empty list.
                            // Otherwise each comma-separated part is parsed with int.Parse, so
                            // "5,12" gives [5, 12]. A part that is not a number, such as the empty
                            // part in "5,,12", throws a FormatException, which the catch below
                            // wraps.
                            if (!String.IsNullOrEmpty(mRecipeExclusionList) && mRecipeExclusionList != "NULL")
                                RecipeExclusions = mRecipeExclusionList.Split(',').Select(x => int.Parse(x)).ToList();
                            else
                                RecipeExclusions = new List<int>();
                            TaxLabel = handler.SQLGetString(dr, 120);
                            mTip_AccountID = handler.SQLGetId(dr, 121);
                            mSubCategoryID = handler.SQLGetId(dr, 122);
                            mReturnedDate = dr.IsDBNull(123) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : dr.GetDateTime(123);
                            mReturnedReason = handler.SQLGetString(dr, 124);
                            // A null in either of these columns falls back to the initial default.
                            mProductTypeType = dr.IsDBNull(125) ? Enums.ProductTypeTypes.IsNone : (Enums.ProductTypeTypes)dr.GetByte(125); // this is a nullable record strictly speaking ProductTypeType
                            // A non-null byte is cast straight to the enum, with no check that it
                            // names a defined member.
                            mReturnedType = dr.IsDBNull(126) ? Enums.ReturnedTypes.None : (Enums.ReturnedTypes)dr.GetByte(126); // this is a nullable record strictly speaking ReturnedType
                            mPosRateRuleApplied = handler.SQLGetBoolean(dr, 127);
                            ActivitarIntegratorReference = handler.SQLGetString(dr, 128);
                            ActivitarBasketToken = handler.SQLGetString(dr, 129);
                            ActivitarBookingToken = handler.SQLGetString(dr, 130);
                            // create the new transaction object
                            transaction = new SdhTransaction(Enums.TransactionTypes.Income);
                            // MemberwiseClone makes a shallow copy of this instance after the row
                            // is read: value-type fields are copied, and reference-type fields
                            // point to the same objects as this instance. The list therefore holds
                            // one snapshot per row.
                            transaction = (SdhTransaction)MemberwiseClone();
                            //add it into our list
                            transactions.Add(transaction);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building, executing or reading is logged as a critical error.
                // It is then rethrown as a plain Exception with the original kept as
                // InnerException, so callers cannot catch specific database exception types here.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.CriticalError);
                throw new Exception("Could not load the transactions", ex);
            }

            // An empty result is returned as null, so callers test for null rather than for Count
            // == 0.
            return transactions.Count > 0 ? transactions : null;
        }

        /// <summary>
        /// Sets TipPaid on each listed transaction, one UPDATE per ID, all over one handler.
        /// Returns true when every update ran, and throws otherwise. An empty list runs no query
        /// and still returns true.
        /// </summary>
        public static bool MarkTipsPaid(List<int> pTransactionIDs, int pActiveUserID)
        {
            var mySql = String.Empty;
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase handler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Updates already executed stay applied if a later ID fails; each UPDATE is
                    // issued on its own.
                    foreach (var mytip in pTransactionIDs)
                    {
                        // The ID goes through SBase.Utils.SQLSetIdStr before it is joined into the
                        // statement text.
                        mySql = "UPDATE SdTransactions SET TipPaid=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " WHERE SdTransactions.TransactionID=" + SBase.Utils.SQLSetIdStr(mytip);
                        handler.CreateCommand(mySql);
                        // An activity entry is written only when the UPDATE touched at least one
                        // row, so an ID with no matching transaction is passed over silently.
                        if (handler.ExecuteNonQuery() > 0)
                            SdlActivityLog.AddActivity("User marked gratuity as paid", Enums.ActivityCategory.Transaction, mytip, pActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.CriticalError);
                throw new Exception("Could not update tip transactions", ex);
            }
            // Failures are thrown after logging, so the only value this method returns is true.
            return true;
        }

        /// <summary>
        /// Returns the tax as a percentage of the tax-exclusive amount, with pAmount taken as
        /// tax-inclusive. The result is rounded to one decimal place, away from zero. For example,
        /// tax 15 on 115 gives 100 * 15 / 100 = 15.0, and tax 10 on 70 gives 16.7.
        /// </summary>
        public static double calcTaxPercentage(Decimal pTax, Decimal pAmount)
        {
            double result = 0;
            // A zero amount or zero tax gives 0 without dividing.
            if (pAmount == 0)
                return 0;
            if (pTax == 0)
                return 0;
            // Both values are made positive, so a credit note of amount -115 with tax -15 gives
            // the same 15.0 as the positive case.
            if (pAmount < 0)
                pAmount = pAmount * -1;
            if (pTax < 0)     // Credit Notes have negative taxes
                pTax = pTax * -1;
            // When the tax equals the whole amount, the tax-exclusive base is zero; returning 0
            // here prevents a division by zero.
            if ((pAmount - pTax) == 0)
                return 0;
            // The division is done in decimal and rounded before conversion to double, so the
            // result carries the one-decimal rounding exactly.
            result = Convert.ToDouble(Math.Round(100 * (pTax / (pAmount - pTax)), 1, MidpointRounding.AwayFromZero));
            return result;
        }

        /// <summary>
        /// Fills this instance from the row with the given TransactionID through LoadTransactions,
        /// which writes the row into these fields. Returns false when no row matches. In that case
        /// the instance keeps whatever values it held before.
        /// </summary>
        public bool Load(int pTranID)
        {
            // The ID is an int concatenated into the WHERE clause, and no parameters are passed.
            var trans = LoadTransactions("WHERE SdTransactions.TransactionID=" + pTranID);
            // The returned list itself is discarded. The loaded data is read from this instance's
            // fields, which hold the row just read.
            return trans != null;
        }

        /// <summary>
        /// Same query as Load, but returns the list (one element, or null when no row matches)
        /// instead of a flag. This instance's fields are also overwritten as a side effect.
        /// </summary>
        public List<SdhTransaction> LoadExistingTransactions(int pTranID)
        {
            return LoadTransactions("WHERE SdTransactions.TransactionID=" + pTranID);
        }
        
        /// <summary>
        /// Returns which of the given transaction IDs have a Pastel_ExportID set, in whatever order
        /// the database yields them. An empty input list, or one containing any ID of zero or less,
        /// returns an empty list without querying.
        /// </summary>
        public static List<int> TransactionsExported(List<int> pTranIDs)
        {
            var transResultIDs = new List<int>();
            // The all-positive check means one bad ID cancels the whole lookup rather than being
            // skipped.
            if (pTranIDs.Count <= 0 || pTranIDs.Any(T => T <= 0))
                return transResultIDs;
            try
            {
                // The IDs are integers joined into an IN list. For example, [4, 9] gives "IN (4,
                // 9)". Duplicates in the input lead to at most one result row per matching
                // transaction.
                var qry = "SELECT SdTransactions.TransactionID" +
                       " FROM SdTransactions" +
                       " WHERE Pastel_ExportID IS NOT NULL" +
                       " AND TransactionID IN (" + String.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ")";
                using (var dbHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    dbHandler.CreateCommand(qry);
                    using (DbDataReader pReader = dbHandler.ExecuteReader())
                    {
                        // Each matching row contributes its ID, read through SQLGetId at ordinal
                        // 0.
                        while (pReader.Read())
                            transResultIDs.Add(dbHandler.SQLGetId(pReader, 0));
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the loader and MarkTipsPaid, this path wraps the exception without
                // writing it to the log first.
                throw new Exception("Could not check if all trans invoiced", ex);
            }
            return transResultIDs;
        }

        /// <summary>
        /// Counts rows with this TransactionID that are already assigned to a month end. A non-zero
        /// result means the transaction has been included in a month-end close.
        /// </summary>
        public static int CountTransOnMonthEnd(int pTranID)
        {
            return SBase.Utils.CountRows("SdTransactions", " WHERE MonthEndID IS NOT NULL AND TransactionID=" + pTranID);
        }

        /// <summary>
        /// Counts non-cancelled transactions whose CreditNote_InvoiceID points at the given
        /// invoice.
        /// </summary>
        public static int TransactionCreditNoteCount(int pInvID)
        {
            return SBase.Utils.CountRows("SdTransactions", "WHERE Cancel_TransactionID IS NULL AND CreditNote_InvoiceID = " + pInvID);
        }

        /// <summary>
        /// Counts non-cancelled payment rows on one reservation, where a payment row is one with a
        /// PaymentTypeID set.
        /// </summary>
        public static int PaymentTransCount(int pReservationID)
        {
            return SBase.Utils.CountRows("SdTransactions", " WHERE PaymentTypeID IS NOT NULL AND ReservationID=" + pReservationID + " AND Cancel_TransactionID IS NULL");
        }

        /// <summary>
        /// Counts non-cancelled payment rows across every reservation whose Group_ReservationID
        /// matches. It returns a count, so callers compare it with zero.
        /// </summary>
        public static int GroupBookingWithPayment(int pGroupReservationFolio)
        {
            return SBase.Utils.CountRows("SdTransactions", " WHERE PaymentTypeID IS NOT NULL AND ReservationID IN (SELECT ReservationID FROM SdReservations WHERE Group_ReservationID=" + pGroupReservationFolio + ") AND Cancel_TransactionID IS NULL");
        }
    }
}
