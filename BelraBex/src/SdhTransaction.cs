/*
 * A serializable data holder for one SDH transaction line, income or expense, that carries ids
 * linking it to reservations, POS tabs, invoices, receipts, levies, tips, forex, stock and the
 * month end, sales recon and cash up runs. Both constructors set most ids to -1 and strings to
 * empty. They set the working dates to the current time and the export and refund dates to the SQL
 * Server datetime minimum, then hand the transaction type to Initialise. Most properties simply
 * read and write their field. Invoiced, IsCancelled, IsDeposit, IsIncome and IsExpense are worked
 * out from other fields and ignore assignments. VenueID, UnitPrice, Tax1Perc, MealCategoryTimeID
 * and RecipeExclusions fill their field on first read and keep that value afterwards.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Windows.Forms;
using BelraBex.Properties;

namespace BelraBex
{
    // A class to represent the SDH TransactionMN!

    [System.Serializable]
    public partial class SdhTransaction
    {
        /// <summary>
        /// Both constructors start this at -1, the same sentinel most id fields below receive; the
        /// derived flags in this class test ids with "&gt; 0", so -1 and 0 both read as not set.
        /// </summary>
        private int mTransactionID;
        /// <summary>
        /// Not assigned in either constructor body; IsIncome and IsExpense compare it with the
        /// Income and Expense values, so any other value makes both of them false.
        /// </summary>
        private Enums.TransactionTypes mTransactionType;

        /// <summary>
        /// Reservation and POS tab links both start at -1 in each constructor.
        /// </summary>
        private int mReservationID;
        private int mPosTabID;

        private bool mIsCashSale;
        private bool mIsTransferred;
        private bool mIsPOSPrinted;
        private string mPOSComment;
        private string mInvRecp;
        private int mVenueID;
        private int mProductID;
        /// <summary>
        /// Unlike the id fields around it, both constructors start this at 1 rather than -1.
        /// </summary>
        private int mLevyRateType;
        private int mPackageID;
        private int mRateNameID;
        private int mPaymentTypeID;
        private int mOriginalReservationID;
        private int mOriginalAccountID;
        private int mUserID;
        private int mAccountID;
        private int mContactID;
        private int mTomsaTransID;
        private int mCommTransID;

        /// <summary>
        /// BankDate, DateCreated, DateEffective and DateChanged start at construction time, while
        /// ExportDate starts at the SQL Server datetime minimum; IsDeposit compares the date parts
        /// of DateEffective and BankDate.
        /// </summary>
        private System.DateTime mBankDate;
        private System.DateTime mDateCreated;
        private System.DateTime mDateEffective;
        private System.DateTime mDateChanged;
        private System.DateTime mExportDate;


        private string mCashUpDate;
        private string mChangeReason;
        private int mChangeByUserID;
        private string mComments;

        /// <summary>
        /// Starts at 1 in both constructors, so UnitPrice falls back to the whole Amount for a line
        /// whose quantity was never set.
        /// </summary>
        private short mQuantity;
        private int mConfResID;

        private bool mValueChanged;
        private bool mFromSplit;
        private decimal mCashChangeAmount;
        private decimal mAmount;
        /// <summary>
        /// Zero means no price is stored yet; the UnitPrice getter then derives one from Amount and
        /// Quantity and stores it here.
        /// </summary>
        private decimal mUnitPrice;

        private int mTax1ID;
        private decimal mTax1;
        private decimal mAmountInclLevies;



        private string mBarcode;
        private string mCreditCardReference;
        private int mOriginator_UserID;
        /// <summary>
        /// Zero means no percentage is stored yet; the Tax1Perc getter then asks calcTaxPercentage
        /// for one from Tax1 and Amount.
        /// </summary>
        private double mTax1Perc;
        private string mTerminalID;
        private bool mIsLongStay;

        private int mPackageGroupID;
        private int mCreditNoteID;
        private int mRefundID;
        private int mLevyID;
        private int mExpenseTypeID;

        private bool mCommissionPaid;
        private bool mIsOpenBalance;

        private decimal mRefundAmount;
        /// <summary>
        /// Like ExportDate, starts at SqlDateTime.MinValue rather than at the current time.
        /// </summary>
        private System.DateTime mRefundDate;
        private string mRefundComments;
        private int mRefundUserID;
        private int mReceiptID;
        private int mInvoiceID;
        private int mCancelTransactionID;

        private int mCRSPaymentNo;
        private int mCRSChargeNo;
        private int mPOSRevenueID;
        private bool mTipPaid;
        private int mTipPaid_TransactionID;
        private string mPOSReceipt;
        private int mTip_UserID;
        private int mTip_AccountID;
        private int mTip_TransactionID;
        
        private short mAdults;
        private short mChild1;
        private short mChild2;
        private short mChild3;

        private int mForexCurrencyID;
        private decimal mForexAmount;
        private decimal mForexExchangeRate;
        private string mForexSymbol;
        private int mChangeTransactionID;

        private int mLevySource_TransactionID;
        /// <summary>
        /// Neither constructor creates this list, so it stays null until a caller assigns one
        /// through LevyTrans.
        /// </summary>
        private List<SdhTransaction> mLevyTrans;

        private int mCRS_TransactionID;
        private System.DateTime mCRS_DateCreated;
        private string mPOSTerminalID;

        private int mSalesDepartmentID;
        private int mStorageAreaID;
        private bool mStockUpdated;
        private bool mStockExcluded;
        private int mRoom_ProductID;

        private decimal mCostPrice;

        private bool mIsPrePaid;

        private int mPastel_ExportID;
        private int mCreditNote_InvoiceID;
        private int mWriteOff_InvoiceID;
        private int mModifier_TransactionID;
        private int mCategoryID;


        //these are used for month end, sales recon, and cash up
        private int mMonthEndID;
        private int mSalesReconID;
        private int mCashUpNumber;

        /// <summary>
        /// Counterparts of the month end, sales recon and cash up ids above; all three also start
        /// at -1 in both constructors.
        /// </summary>
        private int mReversed_MonthEndID;
        private int mReversed_SalesReconID;
        private int mReversed_CashUpNumber;



        private bool mConsumedIndicator;

        private string mPayoutReason;
        private int mChargedByUserID;
        private bool mHasBeenPlated;
        private int mPaymentDeviceID;

        /// <summary>
        /// Debtors sent to day end with this ID. If this is greater than 0 then in all list they should be excluded
        /// </summary>
        private int mDebtors_DayEnd;

        /// <summary>
        /// InHouse sent to day end with this ID. If this is greater than 0 then in all list they should be excluded
        /// </summary>
        private int mInHouse_DayEnd;


        private int mPOSRateRuleID;
        private int mPOSRateRuleLinkID;
        private int mModifierRuleID;
        private int mModifierExpenseTranID;
        private int mPosRuleCategoryID;

        private string mProcessMessage;

        private bool mIsQoute;

        private bool mIsStockProcessed;
        private bool mIsPOSDouble;

        private decimal mPromotionalValue;

        /// <summary>
        /// Starts at -1; the MealCategoryTimeID getter treats any value of zero or less as not yet
        /// set.
        /// </summary>
        private int mMealCategoryTimeID;
        private int mRecipeCredit_TransactionID; //the idea here is to create a money transacion for the stock that is returned to stock from a recipe
        private List<int> mRecipeExclusions; //allows us to exclude things like banana, or peat, from being deducted from the stock list when a recipe is returned

        /// <summary>
        /// Starts at -1 in both constructors and is exposed unchanged by the property below.
        /// </summary>
        private int mRetainedCreditSource_TransactionID;

        public int RetainedCreditSource_TransactionID
        {
            get { return mRetainedCreditSource_TransactionID; }
            set { mRetainedCreditSource_TransactionID = value; }
        }
        /// <summary>
        /// Both constructors create this list empty, so it is not null straight after construction.
        /// </summary>
        private List<sTransDispInfo> mViewTransSummaryData;
        private int mRateType;
        private int mSubCategoryID;
        /// <summary>
        /// Not set in either constructor, so it stays at DateTime.MinValue, not at the SqlDateTime
        /// minimum used for ExportDate and RefundDate.
        /// </summary>
        private System.DateTime mReturnedDate;
        private string mReturnedReason;
        /// <summary>
        /// Both constructors start this at Enums.ProductTypeTypes.IsNone.
        /// </summary>
        private Enums.ProductTypeTypes mProductTypeType;
        private Enums.ReturnedTypes mReturnedType;
        private bool mPosRateRuleApplied;
        private bool mSaveIsCreateFromEdit;

        /// <summary>
        /// RateType to attach to a transaction
        /// </summary>
        public int RateType
        {
            get { return mRateType; }
            set { mRateType = value; }
        }

        /// <summary>
        /// Holds credit transactions of status returned to stock that reverses the recipe
        /// </summary>
        public int RecipeCredit_TransactionID
        {
            get { return mRecipeCredit_TransactionID; }
            set { mRecipeCredit_TransactionID = value; }
        }

        /// <summary>
        /// List of exclusions for the recipe vein consumed or returned
        /// </summary>
        public List<int> RecipeExclusions
        {
            get
            {
                // A null list is replaced on read. A caller that assigned null through the setter
                // still gets an empty list back, and that list is stored, so items added to it are
                // kept.
                if (mRecipeExclusions == null)
                {
                    mRecipeExclusions = new List<int>();
                }
                return mRecipeExclusions;
            }
            set { mRecipeExclusions = value; }
        }

        /// <summary>
        /// Promotion value. Can be used to describe to the user something about the transaction like A free glass of vine was applied due to the fact that 6 vines were purcahsed
        /// </summary>
        public decimal PromotionalValue
        {
            get { return mPromotionalValue; }
            set { mPromotionalValue = value; }
        }
        /// <summary>
        /// Tells me if transaction has ben invoiced.
        /// </summary>
        public bool Invoiced
        {
            // Worked out from InvoiceID. A new transaction has InvoiceID -1 and reads false;
            // setting InvoiceID to 12 makes it read true. The empty setter discards its value, so
            // only InvoiceID changes this.
            get { return mInvoiceID > 0; }
            set { }
        }

        public int MealCategoryTimeID
        {
            get
            {
                // A stored value of zero or less, including the -1 both constructors set, triggers
                // GetMealCategoryEnum. Its result is stored, so the call repeats only while the
                // stored value stays at zero or less.
                if (mMealCategoryTimeID <= 0)
                {
                    mMealCategoryTimeID = GetMealCategoryEnum();
                }
                return mMealCategoryTimeID;
            }
            set { mMealCategoryTimeID = value; }
        }
        public int PosRuleCategoryID { get { return mPosRuleCategoryID; } set { mPosRuleCategoryID = value; } }
        public int ModifierExpenseTranID
        { get { return mModifierExpenseTranID; } set { mModifierExpenseTranID = value; }
        }
        public int ModifierRuleID { get { return mModifierRuleID; } set { mModifierRuleID = value; } }
        /// <summary>
        /// Used to track the price this was sold on. Doubles and Happy Hour uses this field
        /// </summary>
        public int POSRateRuleID { get { return mPOSRateRuleID; } set { mPOSRateRuleID = value; } }
        /// <summary>
        ///If by PosRateRule... Ot says what PosRuleRateLink Was used
        /// </summary>
        public int POSRateRuleLinkID
        { get { return mPOSRateRuleLinkID; } set { mPOSRateRuleLinkID = value; }
        }

        /// <summary>
        /// Double is only showed/ can only be applied if sales are on double on POSTerminal
        /// </summary>
        public bool IsPOSDouble { get { return mIsPOSDouble; } set { mIsPOSDouble = value; } }
        /// <summary>
        /// We don't want two kitchens to send the stuff on the same order to the same kitchen
        /// </summary>
        public bool HasBeenPlated
        { get { return mHasBeenPlated; } set { mHasBeenPlated = value; }
        }
        /// <summary>
        /// This is mainly for slections that have mixed Rate rule transactions where one item was solo and the Other POSRateRule SHOULD have applied
        /// </summary>
        public bool PosRateRuleApplied { get { return mPosRateRuleApplied; } set { mPosRateRuleApplied = value; } }

        public int ChargedByUserID
        { get { return mChargedByUserID; } set { mChargedByUserID = value; }
        }
        public string PayoutReason
        { get { return mPayoutReason; } set { mPayoutReason = value; }
        }

        /// <summary>
        /// Pub reports transactionID retrieve then filters for transactionIDS not in consumed indicator
        /// </summary>
        public bool ConsumedIndicator { get { return mConsumedIndicator; } set { mConsumedIndicator = value; } }

        /// <summary>
        /// Month End creates records with the ID
        /// </summary>
        public int MonthEndID
        { get { return mMonthEndID; } set { mMonthEndID = value; }
        }
        /// <summary>
        /// SalesRecon creates records with the ID
        /// </summary>
        public int SalesReconID
        { get { return mSalesReconID; } set { mSalesReconID = value; }
        }
        /// <summary>
        /// CashUpNumber creates records with the ID
        /// </summary>
        public int CashUpNumber
        { get { return mCashUpNumber; } set { mCashUpNumber = value; }
        }

        public int Reversed_MonthEndID
        {
            get { return mReversed_MonthEndID; }
            set { mReversed_MonthEndID = value; }
        }
        public int Reversed_SalesReconID { get { return mReversed_SalesReconID; } set { mReversed_SalesReconID = value; } }
        public int Reversed_CashUpNumber { get { return mReversed_CashUpNumber; } set { mReversed_CashUpNumber = value; } }


        /// <summary>
        /// Gets/ sets POSTerminalID for the transaction. This related to the Venue, printerIDs, and LiveCashup 
        /// </summary>
        public string TerminalID
        {
            get { return mTerminalID; }
            set { mTerminalID = value; }
        }


        /// <summary>
        /// Option to overwrite the category of the product id. Anything not above 0 is stored as -1.
        /// </summary>
        public int CategoryID
        {
            get { return mCategoryID; }
            set
            {
                mCategoryID = value;
                // Example: setting 0 or -5 stores -1, while setting 7 stores 7.
                if (mCategoryID <= 0)
                { mCategoryID = -1; }
            }
        }


        public int SubCategoryID { get { return mSubCategoryID; }
            set
            {
                // Same folding as CategoryID: setting 0 or any negative value stores -1, so this
                // setter never leaves 0 in the field.
                mSubCategoryID = value;
                if (mSubCategoryID <= 0)
                { mSubCategoryID = -1; }
            }
        }

        /// <summary>
        /// Set a date for a positive transaction that returns stock to stock. This is not a refund, but a return transaction.
        /// </summary>
        public System.DateTime ReturnedDate
        {
            get { return mReturnedDate; }
            set { mReturnedDate = value; }
        }

        /// <summary>
        /// Returned reason.
        /// </summary>
        public string ReturnedReason { get { return mReturnedReason; } set { mReturnedReason = value; } }

        public Enums.ProductTypeTypes ProductTypeType
        {
            get { return mProductTypeType; }
            set
            {
                mProductTypeType = value;
            }
        }

        /// <summary>
        /// if return type - has to be a number so I can add it to where clause
        /// </summary>
        public Enums.ReturnedTypes ReturnedType { get { return mReturnedType; } set { mReturnedType = value; } }

        /// <summary>
        /// Modifier TransactionID
        /// </summary>
        public int Modifier_TransactionID
        {
            get { return mModifier_TransactionID; }
            set { mModifier_TransactionID = value; }
        }

        /// <summary>
        /// StorageAreaID if used
        /// </summary>
        public int StorageAreaID { get { return mStorageAreaID; } set { mStorageAreaID = value; } }

        /// <summary>
        /// Generic department for reporting on, like DRINKS, DEPOSIT, TIP
        /// </summary>
        public int SalesDepartmentID
        { get { return mSalesDepartmentID; }
            set { mSalesDepartmentID = value; }
        }


        public string POSTerminalID
        { get { return mPOSTerminalID; }
            set { mPOSTerminalID = value; }
        }

        /// <summary>
        /// Default is still -1 unless they happened to come from CRS and has a CRS trans id
        /// </summary>
        public int CRS_TransactionID
        {
            get { return mCRS_TransactionID; }
            set { mCRS_TransactionID = value; }
        }


        public System.DateTime CRS_DateCreated
        {
            get { return mCRS_DateCreated; }
            set { mCRS_DateCreated = value; }
        }


        public List<SdhTransaction> LevyTrans
        {
            // Returns the stored list as is, which is null unless a caller has assigned one; code
            // that adds levy lines has to assign a list first.
            get { return mLevyTrans; }
            set { mLevyTrans = value; }
        }

        public int RateNameID { get { return mRateNameID; } set { mRateNameID = value; } }

        /// <summary>
        /// This is the main related record to the levy transaction
        /// </summary>
        public int LevySource_TransactionID
        { get { return mLevySource_TransactionID; }
            set { mLevySource_TransactionID = value; }
        }

        public int ForexCurrencyID { get { return mForexCurrencyID; } set { mForexCurrencyID = value; } }
        public decimal ForexAmount { get { return mForexAmount; } set { mForexAmount = value; } }
        public decimal ForexExchangeRate { get { return mForexExchangeRate; } set { mForexExchangeRate = value; } }
        public string ForexSymbol { get { return mForexSymbol; } set { mForexSymbol = value; } }
        public int ChangeTransactionID { get { return mChangeTransactionID; } set { mChangeTransactionID = value; } }
        /// <summary>
        /// Auto-property with no field above; neither constructor sets it, so it starts at 0, not
        /// at the -1 used by the other ids.
        /// </summary>
        public int SessionTransID { get; set; }

        public short Adults { get { return mAdults; } set { mAdults = value; } }
        public short Child1 { get { return mChild1; } set { mChild1 = value; } }
        public short Child2 { get { return mChild2; } set { mChild2 = value; } }
        public short Child3 { get { return mChild3; } set { mChild3 = value; } }

        /// <summary>
        /// the POSReceipt becomes the Revenue Receipt once sales recon is done
        /// </summary>
        public string POSReceipt
        { get { return mPOSReceipt; } set { mPOSReceipt = value; } }

        public int Tip_UserID { get { return mTip_UserID; } set { mTip_UserID = value; } }
        public int Tip_AccountID { get { return mTip_AccountID; } set { mTip_AccountID = value; } }
        public bool TipPaid { get { return mTipPaid; } set { mTipPaid = value; } }
        public int TipPaid_TransactionID { get { return mTipPaid_TransactionID; } set { mTipPaid_TransactionID = value; } }

        public int POSRevenueID { get { return mPOSRevenueID; } set { mPOSRevenueID = value; } }
        public int CRSPaymentNo { get { return mCRSPaymentNo; } set { mCRSPaymentNo = value; } }
        public int CRSChargeNo { get { return mCRSChargeNo; } set { mCRSChargeNo = value; } }

        public int TransactionID { get { return mTransactionID; } set { mTransactionID = value; } }
        public int ReceiptID { get { return mReceiptID; } set { mReceiptID = value; } }
        public int InvoiceID { get { return mInvoiceID; } set { mInvoiceID = value; } }

        public string InvRecp { get { return mInvRecp; } set { mInvRecp = value; } }

        public int ChangeByUserID { get { return mChangeByUserID; } set { mChangeByUserID = value; } }
        public bool IsDeposit
        {
            get
            {
                // Only a transaction with a payment type, meaning PaymentTypeID above zero, can
                // count as a deposit; with the -1 default the answer is false.
                if (mPaymentTypeID > 0)
                {
                    // Compares calendar dates only and ignores the time. A DateEffective three
                    // days after BankDate gives true. Two times on the same day give false, even
                    // when DateEffective is the later one. The empty setter below discards
                    // assigned values.
                    return (DateEffective.Date > BankDate.Date);
                }

                return false;
            }
            set { }
        }

        public bool IsIncome
        {
            get
            {
                // Anything other than Income, including Expense, gives false; the empty setter
                // means the type can only be changed through TransactionType.
                if (mTransactionType == Enums.TransactionTypes.Income)
                { return true; }
                return false;
            }
            set { }
        }


        public bool IsExpense
        {
            get
            {
                // Mirrors IsIncome for Expense, so for a type that is neither Income nor Expense
                // both properties read false.
                if (mTransactionType == Enums.TransactionTypes.Expense)
                { return true; }
                return false;
            }
            set { }
        }

        public Enums.TransactionTypes TransactionType
        {
            get { return mTransactionType; }
            set { mTransactionType = value; }
        }

        public bool IsCashSale
        {
            get { return mIsCashSale; }
            set { mIsCashSale = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        public int PosTabID
        {
            get { return mPosTabID; }
            set { mPosTabID = value; }
        }

        public int OriginalReservationID
        {
            get { return mOriginalReservationID; }
            set { mOriginalReservationID = value; }
        }

        public int OriginalAccountID
        {
            get { return mOriginalAccountID; }
            set { mOriginalAccountID = value; }
        }

        public int VenueID
        {
            // A stored value of 0 or less is replaced by the active venue from GarletorCache on
            // first read. From then on the line keeps that venue, even if the active venue changes
            // later.
            get
            {
                if (mVenueID <= 0)
                {
                    mVenueID = GarletorCache.ActiveVenue.VenueID;
                }

                return mVenueID;
            }
            set { mVenueID = value; }
        }

        public int TomsaTransID
        {
            get { return mTomsaTransID; }
            set { mTomsaTransID = value; }
        }

        public int CommTransID
        {
            get { return mCommTransID; }
            set { mCommTransID = value; }
        }

        // Incoming Field...
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        public int LevyRateType
        {
            get { return mLevyRateType; }
            set { mLevyRateType = value; }
        }

        public int PackageID
        {
            get { return mPackageID; }
            set { mPackageID = value; }
        }

        // Input field
        public int PaymentTypeID
        {
            get { return mPaymentTypeID; }
            set { mPaymentTypeID = value; }
        }

        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }

        public int ConfResID
        {
            get { return mConfResID; }
            set { mConfResID = value; }
        }

        public short Quantity
        {
            get { return mQuantity; }
            // A Quantity of 0 stops UnitPrice from deriving a price, and changing Quantity does
            // not update a UnitPrice that is already stored.
            set { mQuantity = value; }
        }

        public System.DateTime BankDate
        {
            get { return mBankDate; }
            set { mBankDate = value; }
        }

        public System.DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }

        public System.DateTime DateEffective
        {
            get { return mDateEffective; }
            set { mDateEffective = value; }
        }

        public System.DateTime DateChanged
        {
            get { return mDateChanged; }
            set { mDateChanged = value; }
        }

        public System.DateTime ExportDate
        {
            get { return mExportDate; }
            set { mExportDate = value; }
        }

        public string ChangeReason
        {
            get { return mChangeReason; }
            set { mChangeReason = value; }
        }

        public string Comments
        {
            get { return mComments; }
            set { mComments = value; }
        }

        public bool ValueChanged
        {
            get { return mValueChanged; }
            set { mValueChanged = value; }
        }

        public bool FromSplit
        {
            get { return mFromSplit; }
            set { mFromSplit = value; }
        }

        public decimal Amount
        {
            // Changing Amount does not refresh a UnitPrice or Tax1Perc already derived from it;
            // those keep their stored values until they are set again.
            get { return mAmount; }
            set { mAmount = value; }
        }

        public decimal CashChangeAmount
        {
            get { return mCashChangeAmount; }
            set { mCashChangeAmount = value; }
        }

        public decimal UnitPrice
        {
            get
            {
                // A price is derived only when none is stored and the quantity is non-zero, which
                // also avoids dividing by zero. Example: Amount 30 with Quantity 3 stores and
                // returns 10, and Amount -30 with Quantity -3 also gives 10. An Amount of 0 gives
                // 0, so the division runs again on every read.
                if (mUnitPrice == 0 && mQuantity != 0)
                {
                    mUnitPrice = mAmount / mQuantity;
                }
                return mUnitPrice;
            }
            set { mUnitPrice = value; }
        }

        public double Tax1Perc
        {
            get
            {
                // With a zero stored percentage, calcTaxPercentage is asked for one from Tax1 and
                // Amount. A non-zero result is stored and returned on later reads, while a zero
                // result is worked out again next time. Setting a non-zero value through the
                // setter bypasses the calculation.
                if (mTax1Perc == 0)
                {
                    mTax1Perc = calcTaxPercentage(mTax1, mAmount);
                }
                return mTax1Perc;
            }
            set { mTax1Perc = value; }
        }

        public bool IsLongStay
        {
            get { return mIsLongStay; }
            set { mIsLongStay = value; }
        }

        /// <summary>
        /// Auto-property that neither constructor sets, so it is false on construction.
        /// </summary>
        public bool Saved { get; set; }

        public decimal AmountInclLevies
        {
            get { return mAmountInclLevies; }
            set { mAmountInclLevies = value; }
        }

        public string Barcode
        {
            get { return mBarcode; }
            set { mBarcode = value; }
        }

        public string CreditCardReference
        {
            get { return mCreditCardReference; }
            set { mCreditCardReference = value; }
        }

        public int Originator_UserID
        {
            get { return mOriginator_UserID; }
            set { mOriginator_UserID = value; }
        }

        public decimal Tax1
        {
            get { return mTax1; }
            // Tax1Perc reads Tax1 only while its own stored percentage is zero, so changing Tax1
            // later leaves an already stored percentage as it was.
            set { mTax1 = value; }
        }

        public int Tax1ID
        {
            get { return mTax1ID; }
            set { mTax1ID = value; }
        }

        public bool IsTransferred
        {
            get { return mIsTransferred; }
            set { mIsTransferred = value; }
        }

        public bool IsPOSPrinted
        {
            get { return mIsPOSPrinted; }
            set { mIsPOSPrinted = value; }
        }

        public string POSComment
        {
            get { return mPOSComment; }
            set { mPOSComment = value; }
        }

        public int CreditNoteID { get { return mCreditNoteID; } set { mCreditNoteID = value; } }
        public int RefundID { get { return mRefundID; } set { mRefundID = value; } }

        public int LevyID
        {
            get { return mLevyID; }
            set { mLevyID = value; }
        }

        public int ExpenseTypeID
        {
            get { return mExpenseTypeID; }
            set { mExpenseTypeID = value; }
        }

        public bool CommissionPaid
        {
            get { return mCommissionPaid; }
            set { mCommissionPaid = value; }
        }

        public bool IsOpenBalance
        {
            get { return mIsOpenBalance; }
            set { mIsOpenBalance = value; }
        }

        public decimal RefundAmount { get { return mRefundAmount; } set { mRefundAmount = value; } }
        public System.DateTime RefundDate { get { return mRefundDate; } set { mRefundDate = value; } }
        public string RefundComments { get { return mRefundComments; } set { mRefundComments = value; } }
        public int RefundUserID { get { return mRefundUserID; } set { mRefundUserID = value; } }

        public int CancelTransactionID { get { return mCancelTransactionID; } set { mCancelTransactionID = value; } }

        /// <summary>
        /// True only while CancelTransactionID is above zero. A new transaction starts at -1 and
        /// reads false, and assignments to this property are ignored.
        /// </summary>
        public bool IsCancelled { get { return mCancelTransactionID > 0; } set { } }
        public bool StockUpdated
        {
            get { return mStockUpdated; }
            set { mStockUpdated = value; }
        }

        public bool StockExcluded
        {
            get { return mStockExcluded; }
            set { mStockExcluded = value; }
        }

        public int Room_ProductID
        {
            get { return mRoom_ProductID; }
            set { mRoom_ProductID = value; }
        }

        public decimal CostPrice { get { return mCostPrice; } set { mCostPrice = value; } }

        /// <summary>
        /// Pre paid transaction
        /// </summary>
        public bool IsPrePaid
        {
            get { return mIsPrePaid; }
            set { mIsPrePaid = value; }
        }

        public int Pastel_ExportID
        {
            get { return mPastel_ExportID; }
            set { mPastel_ExportID = value; }
        }
        /// <summary>
        /// Keep a record to stop double credit note (this is for use within the ProcessCreditNote_V2 method only)
        /// </summary>
        public int CreditNote_InvoiceID { get { return mCreditNote_InvoiceID; } set { mCreditNote_InvoiceID = value; } }
        /// <summary>
        /// Keep a record to stop double write off amounts to OWED TO PROPERTY (this is for use within the ProcessWriteOff_V2 method only)
        /// </summary>
        public int WriteOff_InvoiceID { get { return mWriteOff_InvoiceID; } set { mWriteOff_InvoiceID = value; } }
        public int PaymentDeviceID { get { return mPaymentDeviceID; } set { mPaymentDeviceID = value; } }
        public string ProcessMessage { get { return mProcessMessage; } set { mProcessMessage = value; } }
        public bool IsQoute { get { return mIsQoute; } set { mIsQoute = value; } }

        /// <summary>
        /// Auto-property that neither constructor sets, so it starts null rather than empty like
        /// most string fields here.
        /// </summary>
        public string ZapperID { get; set; }

        /// <summary>
        /// Gets and sets the value of is stock processed.
        /// </summary>
        /// <value>
        /// The value of is stock processed.
        /// </value>
        public bool IsStockProcessed
        {
            get { return mIsStockProcessed; }
            set { mIsStockProcessed = value; }
        }
        /// <summary>
        /// Also left null by both constructors, as are TaxLabel and the three Activitar values
        /// below.
        /// </summary>
        public string ESDVerificationCode { get; set; }



    public string TaxLabel { get; set; }
    public string ActivitarIntegratorReference { get; set; }
    public string ActivitarBasketToken { get; set; }
    public string ActivitarBookingToken { get; set; }
    /// <summary>
    /// Use for reporting purposes only. Gets expanded category i din the event of specials
    /// </summary>
    public int MainCategoryID { get; set; }
    /// <summary>
    /// Use for reporting purposes only. Gets expanded subcategory id
    /// </summary>
    public int MainSubCategoryID { get; set; }





        /// <summary>
        /// Sets the sentinel defaults and then passes the requested type to Initialise. Initialise
        /// runs last, so anything it assigns overrides the defaults set here.
        /// </summary>
        public SdhTransaction(Enums.TransactionTypes isIncomeExpense)
        {
            mTransactionID = -1;
            mReservationID = -1;
            mPosTabID = -1;
            mPOSComment = "";
            mInvRecp = "";
            mVenueID = -1;
            mProductID = -1;
            mLevyRateType = 1;
            mPackageID = -1;
            mRateNameID = -1;
            mPaymentTypeID = -1;
            mOriginalReservationID = -1;
            mOriginalAccountID = -1;
            mUserID = -1;
            mAccountID = -1;
            mContactID = -1;
            mTomsaTransID = -1;
            mCommTransID = -1;

            // Each field reads the clock separately, so these four dates can differ by a few
            // ticks.
            mBankDate = System.DateTime.Now;
            mDateCreated = System.DateTime.Now;
            mDateEffective = System.DateTime.Now;
            mDateChanged = System.DateTime.Now;
            // SqlDateTime.MinValue is the earliest value a SQL Server datetime column can hold,
            // whereas such a column rejects DateTime.MinValue; ExportDate and RefundDate start at
            // this value.
            SqlDateTime NullDateTest = SqlDateTime.MinValue;
            mExportDate = NullDateTest.Value;

            mCashUpDate = "";
            mChangeReason = "";
            mChangeByUserID = -1;
            mComments = "";

            // Quantity 1 is what lets UnitPrice derive a price on a new line without dividing by
            // zero.
            mQuantity = 1;
            mConfResID = -1;

            mTax1ID = -1;

            mBarcode = "";
            mCreditCardReference = "";
            mOriginator_UserID = -1;

            mTerminalID = "";

            mPackageGroupID = -1;
            mCreditNoteID = -1;
            mRefundID = -1;
            mLevyID = -1;
            mExpenseTypeID = -1;

            NullDateTest = SqlDateTime.MinValue;
            mRefundDate = NullDateTest.Value;
            mRefundComments = string.Empty;
            mRefundUserID = -1;
            mReceiptID = -1;
            mInvoiceID = -1;
            mCancelTransactionID = -1;
            mCRSPaymentNo = -1;
            mCRSChargeNo = -1;
            mPOSRevenueID = -1;
            mTipPaid_TransactionID = -1;
            mPOSReceipt = "";
            mTip_UserID = -1;
            mTip_AccountID = -1;
            mTip_TransactionID = -1;
            mForexCurrencyID = -1;
            mForexSymbol = "";
            mChangeTransactionID = -1;
            mLevySource_TransactionID = -1;

            mCRS_TransactionID = -1;
            mCRS_DateCreated = System.DateTime.Now;
            mPOSTerminalID = "";

            mSalesDepartmentID = -1;
            mStorageAreaID = -1;
            mRoom_ProductID = -1;

            mPastel_ExportID = -1;
            mCreditNote_InvoiceID = -1;
            mWriteOff_InvoiceID = -1;

            mModifier_TransactionID = -1;
            mCategoryID = -1;

            mMonthEndID = -1;
            mSalesReconID = -1;
            mCashUpNumber = -1;

            mReversed_MonthEndID = -1;
            mReversed_SalesReconID = -1;
            mReversed_CashUpNumber = -1;

            mPayoutReason = string.Empty;
            mChargedByUserID = -1;
            mPaymentDeviceID = -1;

            mPOSRateRuleID = -1;
            mPOSRateRuleLinkID = -1;
            mModifierRuleID = -1;
            mModifierExpenseTranID = -1;
            mPosRuleCategoryID = -1;

            mProcessMessage = string.Empty;

            mMealCategoryTimeID = -1;
            mRecipeCredit_TransactionID = -1;
            // Both lists start empty, so recipe exclusions and summary rows can be added right
            // after construction.
            mRecipeExclusions = new List<int>();
            mRetainedCreditSource_TransactionID = -1;
            
            mViewTransSummaryData = new List<sTransDispInfo>();
            mRateType = -1;
            mSubCategoryID = -1;
            mProductTypeType = Enums.ProductTypeTypes.IsNone;
            
            Initialise(isIncomeExpense);
        }

        /// <summary>
        /// Sets the same defaults as the constructor above, field for field, so a changed default
        /// has to be made in both. It then initialises the transaction as Income.
        /// </summary>
        public SdhTransaction()
        {
            mTransactionID = -1;
            mReservationID = -1;
            mPosTabID = -1;
            mPOSComment = "";
            mInvRecp = "";
            mVenueID = -1;
            mProductID = -1;
            mLevyRateType = 1;
            mPackageID = -1;
            mRateNameID = -1;
            mPaymentTypeID = -1;
            mOriginalReservationID = -1;
            mOriginalAccountID = -1;
            mUserID = -1;
            mAccountID = -1;
            mContactID = -1;
            mTomsaTransID = -1;
            mCommTransID = -1;

            mBankDate = System.DateTime.Now;
            mDateCreated = System.DateTime.Now;
            mDateEffective = System.DateTime.Now;
            mDateChanged = System.DateTime.Now;
            SqlDateTime NullDateTest = SqlDateTime.MinValue;
            mExportDate = NullDateTest.Value;

            mCashUpDate = "";
            mChangeReason = "";
            mChangeByUserID = -1;
            mComments = "";

            mQuantity = 1;
            mConfResID = -1;

            mTax1ID = -1;

            mBarcode = "";
            mCreditCardReference = "";
            mOriginator_UserID = -1;

            mTerminalID = "";

            mPackageGroupID = -1;
            mCreditNoteID = -1;
            mRefundID = -1;
            mLevyID = -1;
            mExpenseTypeID = -1;
            NullDateTest = SqlDateTime.MinValue;
            mRefundDate = NullDateTest.Value;
            mRefundComments = string.Empty;
            mRefundUserID = -1;
            mReceiptID = -1;
            mInvoiceID = -1;
            mCancelTransactionID = -1;
            mCRSPaymentNo = -1;
            mCRSChargeNo = -1;
            mPOSRevenueID = -1;
            mTipPaid_TransactionID = -1;
            mPOSReceipt = "";
            mTip_UserID = -1;
            mTip_AccountID = -1;
            mTip_TransactionID = -1;
            mForexCurrencyID = -1;
            mForexSymbol = "";
            mChangeTransactionID = -1;
            mLevySource_TransactionID = -1;

            mCRS_TransactionID = -1;
            mCRS_DateCreated = System.DateTime.Now;
            mPOSTerminalID = "";

            mSalesDepartmentID = -1;
            mStorageAreaID = -1;
            mRoom_ProductID = -1;

            mPastel_ExportID = -1;
            mCreditNote_InvoiceID = -1;
            mWriteOff_InvoiceID = -1;

            mModifier_TransactionID = -1;
            mCategoryID = -1;

            mMonthEndID = -1;
            mSalesReconID = -1;
            mCashUpNumber = -1;

            mReversed_MonthEndID = -1;
            mReversed_SalesReconID = -1;
            mReversed_CashUpNumber = -1;

            mPayoutReason = string.Empty;
            mChargedByUserID = -1;
            mPaymentDeviceID = -1;

            mPOSRateRuleID = -1;
            mPOSRateRuleLinkID = -1;
            mModifierRuleID = -1;
            mModifierExpenseTranID = -1;
            mPosRuleCategoryID = -1;

            mProcessMessage = string.Empty;

            mMealCategoryTimeID = -1;
            mRecipeCredit_TransactionID = -1;
            mRecipeExclusions = new List<int>();
            mRetainedCreditSource_TransactionID = -1;
            
            mViewTransSummaryData = new List<sTransDispInfo>();
            mRateType = -1;
            mSubCategoryID = -1;
            mProductTypeType = Enums.ProductTypeTypes.IsNone;
            // Income is the type a transaction gets when none is passed to the constructor.
            Initialise(Enums.TransactionTypes.Income);
        }
    }
}
