/*
 * Models rows of the SdTransactions table: charges, payments, expenses and the reversing rows that
 * cancel them, each booked against a reservation. The charging methods build new instances from
 * reservation, rate, add-on and venue data, work out levies and tax, and insert them. Save always
 * inserts and never changes an existing row's amounts. Cancelling inserts a negated copy and then
 * stamps the original with the copy's id, and editing chains a cancel with a fresh insert, so
 * every change leaves a pair of linked rows behind. The loaders, the balance sums and the cancel
 * helpers all treat a NULL Cancel_TransactionID as "active". After writes, UpdateBalances re-sums
 * the active rows into the reservation's guest and company balances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using LanteLio;

namespace LANREVO
{
    /// <summary>
    /// Instances are copied field by field with MemberwiseClone in LoadTransactions and
    /// CancelTransaction. Any field added to this class is therefore carried into those copies
    /// automatically, and reference-typed fields end up shared by the copy rather than duplicated.
    /// </summary>
    [Serializable]
    public class SdlTransaction
    {
        /// <summary>
        /// The only auto-property. It is read with SdlDB.SQLGetString on load and written through
        /// SdlDB.setString on insert. initNew does not reset it, so a new instance starts with null
        /// and a reused instance keeps its last value until a load overwrites it.
        /// </summary>
        public string CreditCardReference { get; set; }

        /// <summary>
        /// -1 means the row has no rate name. accomReCharge, TransferAllTransactions and
        /// TransferGroupTransactions treat a non-accommodation row with a positive RateNameID as a
        /// package row, and ChargeAddonTrans puts the add-on's package id here.
        /// </summary>
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        /// <summary>
        /// Levy amount in currency once a charge method has worked it out. chargePackageProduct and
        /// generateRoomTranLevies store the raw percentage here first and then replace it with the
        /// amount. This value is part of LevyTotal, which calcTax subtracts before it extracts tax.
        /// </summary>
        public decimal Levy1Total
        {
            get
            {
                return mLevy1Total;
            }
            set
            {
                mLevy1Total = value;
            }
        }

        /// <summary>
        /// Second levy, handled the same way as Levy1Total. The two only differ in which venue
        /// percentage and rate type feed them.
        /// </summary>
        public decimal Levy2Total
        {
            get
            {
                return mLevy2Total;
            }
            set
            {
                mLevy2Total = value;
            }
        }

        /// <summary>
        /// Read-only sum of both levies. calcTax takes it off Amount before extracting tax. Under
        /// the FlatPercSubTotal rule, the levy code adds it onto Amount, so a 1000 charge with 10
        /// of levies is stored as 1010 and taxed on 1000.
        /// </summary>
        public decimal LevyTotal
        {
            get
            {
                return mLevy1Total + mLevy2Total;
            }
        }

        public decimal Levy1Taxes
        {
            get
            {
                // Pulls the tax already inside a tax-inclusive levy. For example, a levy of 115.00
                // at 15% gives 115 × 15 / 115 = 15.00, rounded half away from zero to cents.
                return decimal.Round((mLevy1Total * ((decimal)mTaxPerc)) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Same extraction as Levy1Taxes, applied to the second levy. For example, a levy of 23.00
        /// at 15% gives 23 × 15 / 115 = 3.00.
        /// </summary>
        public decimal Levy2Taxes
        {
            get
            {
                return decimal.Round((mLevy2Total * ((decimal)mTaxPerc)) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Rounds the combined levy tax once, so it can differ by a cent from Levy1Taxes +
        /// Levy2Taxes, which are each rounded.
        /// </summary>
        public decimal LevyTaxes
        {
            get
            {
                return decimal.Round(((mLevy1Total + mLevy2Total) * ((decimal)mTaxPerc)) / (100 + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// CancelTransaction refuses to cancel an invoiced row when its invoice check is on.
        /// TransferAllTransactions and TransferGroupTransactions skip invoiced rows entirely.
        /// </summary>
        public bool OnInvoice
        {
            get
            {
                // A transaction counts as invoiced when the load query found a link to an invoice
                // of the same venue and reservation that has no Cancel_UserID.
                return mInvoiceID > 0;
            }
        }

        /// <summary>
        /// Read-only. Only the load query sets it, from the first matching invoice link, so a new
        /// or unsaved instance reports -1. EditTransaction reads it to move the invoice link onto
        /// the replacement row.
        /// </summary>
        public int InvoiceID
        {
            get
            {
                return mInvoiceID;
            }
        }

        /// <summary>
        /// A whole-number percentage, such as 15 for 15%, treated as tax-inclusive by calcTax and
        /// the levy tax properties. Save(float, ...) overwrites it with the rate passed in, so a
        /// value set here is stored only when the parameterless Save is used.
        /// </summary>
        public double TaxPerc
        {
            get
            {
                return mTaxPerc;
            }
            set
            {
                mTaxPerc = value;
            }
        }

        /// <summary>
        /// Marks room-night charges. It controls whether generateRoomTranLevies adds levies,
        /// whether Save looks up a PMS product id, whether CancelTransaction reverses commission,
        /// and which rows accomReCharge and the transfer methods pick up.
        /// </summary>
        public bool IsAccommodation
        {
            get
            {
                return mIsAccommodation;
            }
            set
            {
                mIsAccommodation = value;
            }
        }

        /// <summary>
        /// Stored in RatePriceTypeID. initNew sets PerUnit. The loaders cast the stored integer
        /// straight back to the enum, so a stored value outside RateType still loads as that
        /// number.
        /// </summary>
        public SdlTransaction.RateType RatePriceType
        {
            get
            {
                return mRatePriceType;
            }
            set
            {
                mRatePriceType = value;
            }
        }

        /// <summary>
        /// -1 means no channel. Save writes it through SdlDB.SQLSetIdStr like the other ids, and
        /// the loaders map a NULL back to -1 through SdlDB.SQLGetId.
        /// </summary>
        public int ChannelID
        {
            get
            {
                return mChannelID;
            }
            set
            {
                mChannelID = value;
            }
        }

        /// <summary>
        /// Head count on the row. Save writes negative values as 0, except -2, the value of
        /// Products.CancellationFee. ChargeIntegrators sets -2 as a marker, and the clamp in the
        /// insert lets it through.
        /// </summary>
        public Int16 Adults
        {
            get
            {
                return mAdults;
            }
            set
            {
                mAdults = value;
            }
        }

        /// <summary>
        /// Child counts are written as 0 when negative. Unlike Adults, no marker value is let
        /// through, and getRoomCharge uses them to pick the description and the multiplier.
        /// </summary>
        public Int16 Child1
        {
            get
            {
                return mChild1;
            }
            set
            {
                mChild1 = value;
            }
        }

        /// <summary>
        /// Second child band; same clamping and use as Child1.
        /// </summary>
        public Int16 Child2
        {
            get
            {
                return mChild2;
            }
            set
            {
                mChild2 = value;
            }
        }

        /// <summary>
        /// Third child band; same clamping and use as Child1.
        /// </summary>
        public Int16 Child3
        {
            get
            {
                return mChild3;
            }
            set
            {
                mChild3 = value;
            }
        }

        /// <summary>
        /// Defaults to 1. Save writes any value below 1 as 1, and both loaders read a NULL as 1, so
        /// a stored row always has at least one night.
        /// </summary>
        public Int16 Nights
        {
            get
            {
                return mNights;
            }
            set
            {
                mNights = value;
            }
        }

        /// <summary>
        /// Database identity of the row. It is -1 until Save reads it back from the insert's OUTPUT
        /// clause. Load, CancelTransaction and EditTransaction all key on it, and Save clears it
        /// before inserting.
        /// </summary>
        public int TransactionID
        {
            get
            {
                return mTransactionID;
            }
            set
            {
                mTransactionID = value;
            }
        }

        /// <summary>
        /// Set on the reversing copy by CancelTransaction and stored in Change_UserID. The UPDATE
        /// that marks the original writes the same user there as well.
        /// </summary>
        public int ChangeByUserID
        {
            get
            {
                return mChangeByUserID;
            }
            set
            {
                mChangeByUserID = value;
            }
        }

        /// <summary>
        /// The reservation the row is charged to and whose balance it counts towards. Save refuses
        /// to insert while this is 0 or less. It differs from Original_Row_ReservationID when group
        /// charges go to the master room.
        /// </summary>
        public int Row_ReservationID
        {
            get
            {
                return mRow_ReservationID;
            }
            set
            {
                mRow_ReservationID = value;
            }
        }

        /// <summary>
        /// The reservation the charge came from. Save and both loaders fill it from
        /// Row_ReservationID when it is 0 or less, so a saved or loaded row falls back to its
        /// charged reservation. Commission lookups and add-on cancellation search by this id.
        /// </summary>
        public int Original_Row_ReservationID
        {
            get
            {
                return mOriginal_Row_ReservationID;
            }
            set
            {
                mOriginal_Row_ReservationID = value;
            }
        }

        /// <summary>
        /// Besides being stored, it is the venue used for error logging and for the venue levy-rule
        /// lookup in getLevyRateType when LevyRule is -1.
        /// </summary>
        public int VenueID
        {
            get
            {
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }

        /// <summary>
        /// Save accepts a row only when it is a payment, an expense or a product, and this property
        /// decides the product case.
        /// </summary>
        public bool IsProduct
        {
            get
            {
                // The cancellation fee uses a negative product id, so it has to be accepted here
                // even though it fails the "> 0" test.
                if ((mProductID > 0) || (mProductID == (int)(SdlTransaction.Products.CancellationFee)))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// -1 means no product. The negative CancellationFee value still counts as a product
        /// through IsProduct. For non-accommodation rows with no PMS id, Save looks one up from
        /// this id.
        /// </summary>
        public int ProductID
        {
            get
            {
                return mProductID;
            }
            set
            {
                mProductID = value;
            }
        }

        /// <summary>
        /// A positive value marks the row as a payment. Save then turns a positive amount negative
        /// and stores the real bank date, and the CRS report filters the row by bank date instead
        /// of effective date.
        /// </summary>
        public int PaymentTypeID
        {
            get
            {
                return mPaymentTypeID;
            }
            set
            {
                mPaymentTypeID = value;
            }
        }

        /// <summary>
        /// Save replaces 0 or less with the system user id before inserting. The charge methods set
        /// -1 on purpose to get that substitution.
        /// </summary>
        public int UserID
        {
            get
            {
                return mUserID;
            }
            set
            {
                mUserID = value;
            }
        }

        /// <summary>
        /// Splits rows between the guest balance (false) and the company balance (true) in
        /// CalcReservationBalance. TransferAllTransactions flips it to move rows between the two
        /// sides.
        /// </summary>
        bool mOnAccount = false;
        public bool OnAccount
        {
            get
            {
                return mOnAccount;
            }
            set
            {
                mOnAccount = value;
            }
        }

        /// <summary>
        /// Divisor for UnitPrice. Save raises 0 or less to 1 before dividing, and getRoomCharge
        /// stores person-nights here for per-person rows.
        /// </summary>
        public Int16 Quantity
        {
            get
            {
                return mQuantity;
            }
            set
            {
                mQuantity = value;
            }
        }

        /// <summary>
        /// Only payments keep this value. For any row without a payment type, Save writes today's
        /// date instead, and in every case only the date part is stored.
        /// </summary>
        public DateTime BankDate
        {
            get
            {
                return mBankDate;
            }
            set
            {
                mBankDate = value;
            }
        }

        /// <summary>
        /// Refreshed in memory by Save. The stored column always comes from the server clock
        /// through GETDATE().
        /// </summary>
        public DateTime DateCreated
        {
            get
            {
                return mDateCreated;
            }
            set
            {
                mDateCreated = value;
            }
        }

        /// <summary>
        /// Stored without its time by Save. The CRS report filters non-payment rows by this date,
        /// inclusive at both ends.
        /// </summary>
        public DateTime DateEffective
        {
            get
            {
                return mDateEffective;
            }
            set
            {
                mDateEffective = value;
            }
        }

        /// <summary>
        /// Written with its time by Save. CancelTransaction stamps the current time on the
        /// reversing copy and, through its UPDATE, on the original.
        /// </summary>
        public DateTime DateChanged
        {
            get
            {
                return mDateChanged;
            }
            set
            {
                mDateChanged = value;
            }
        }

        /// <summary>
        /// Filled on cancellation, so both the reversing copy and the original carry the same
        /// reason text.
        /// </summary>
        public string ChangeReason
        {
            get
            {
                return mChangeReason;
            }
            set
            {
                mChangeReason = value;
            }
        }

        /// <summary>
        /// Line description. The charge methods build it from product names, head counts, nights
        /// and prices, and ChangeTransactionProduct rewrites the old product type name inside it.
        /// </summary>
        public string Comments
        {
            get
            {
                return mComments;
            }
            set
            {
                mComments = value;
            }
        }

        /// <summary>
        /// Loaded from the product's Code column through a subquery, with "Unknown" for a missing
        /// product. Save does not write it, so a value set here is not stored.
        /// </summary>
        public string ExtraProductName
        {
            get
            {
                return mExtraProductName;
            }
            set
            {
                mExtraProductName = value;
            }
        }

        /// <summary>
        /// Loaded from the product's Description column, with "Unknown" for a missing product. It
        /// is not part of the insert.
        /// </summary>
        public string ExtraProductDescription
        {
            get
            {
                return mExtraProductDescription;
            }
            set
            {
                mExtraProductDescription = value;
            }
        }

        /// <summary>
        /// Loaded from the product's Type column, with "Unknown" for a missing product. It is not
        /// part of the insert.
        /// </summary>
        public string ExtraProductTypeName
        {
            get
            {
                return mExtraProductTypeName;
            }
            set
            {
                mExtraProductTypeName = value;
            }
        }

        /// <summary>
        /// Signed currency total. Charges are positive; payments and commissions are negative; a
        /// reversing row is the negation of the row it cancels. The guest and company balances are
        /// plain sums of this column over the active rows.
        /// </summary>
        decimal mAmount = 0;
        public decimal Amount
        {
            get
            {
                return mAmount;
            }
            set
            {
                mAmount = value;
            }
        }

        /// <summary>
        /// Zero doubles as "unknown", so a genuine unit price of zero is recomputed from Amount and
        /// Quantity on the first read.
        /// </summary>
        decimal mUnitPrice = 0;
        public decimal UnitPrice
        {
            get
            {
                // A zero unit price is taken to mean "not yet set", so it is worked out from
                // Amount / Quantity on first read and then kept. For example, an amount of 300
                // with a quantity of 3 gives 100.
                if (mUnitPrice == 0)
                    mUnitPrice = mAmount / (decimal)mQuantity;

                return mUnitPrice;
            }
            set
            {
                mUnitPrice = value;
            }
        }

        /// <summary>
        /// Tax already contained in Amount, not added on top of it; see calcTax for the formula.
        /// </summary>
        decimal mTax = 0;
        public decimal Tax
        {
            get
            {
                // Zero also means "not yet worked out", so a stored tax of zero is worked out
                // again on each read. That again gives zero only when TaxPerc or the net amount is
                // zero.
                if (mTax == 0)
                    calcTax();

                return mTax;
            }
            set
            {
                mTax = value;
            }
        }

        /// <summary>
        /// A positive value marks an expense row such as a commission. The values match
        /// ExpenseTypes, and GetExpenseTypeText turns them into labels.
        /// </summary>
        public int ExpenseTypeID
        {
            get
            {
                return mExpenseTypeID;
            }
            set
            {
                mExpenseTypeID = value;
            }
        }

        /// <summary>
        /// Links a cancelled row and its reversing copy. The copy is saved with the original's id
        /// here, and the original is then updated to hold the copy's id, so both show IsCancelled.
        /// </summary>
        public int CancelTransactionID
        {
            get
            {
                return mCancelTransactionID;
            }
            set
            {
                mCancelTransactionID = value;
            }
        }

        /// <summary>
        /// Only the row that has been cancelled, and the reversing row that points back at it,
        /// carry this id. Rows still in force keep -1, which comes back as NULL from the load
        /// queries.
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                if (mCancelTransactionID > 0)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// The ids below use -1 for "not set". The load code turns database NULLs back into these
        /// values through SdlDB.SQLGetId.
        /// </summary>
        SdlTransaction.RateType mRatePriceType;
        /// <summary>
        /// Whole-number percentage. A value of 0 makes calcTax and the three levy tax properties
        /// return zero.
        /// </summary>
        double mTaxPerc;
        int mTransactionID = -1;
        int mChannelID = -1;
        int mRow_ReservationID = -1;
        int mOriginal_Row_ReservationID = -1;
        int mVenueID = -1;
        int mProductID = -1;
        int mPaymentTypeID = -1;
        int mUserID = -1;
        /// <summary>
        /// Starts at 1 so that a fresh instance's UnitPrice getter has a non-zero divisor.
        /// </summary>
        Int16 mQuantity = 1;
        /// <summary>
        /// These dates default to the moment the instance is built; initNew then sets them again in
        /// the constructor.
        /// </summary>
        DateTime mBankDate = DateTime.Now;
        DateTime mDateCreated = DateTime.Now;
        /// <summary>
        /// Only the date is kept, matching what Save stores for the effective date.
        /// </summary>
        DateTime mDateEffective = DateTime.Now.Date;
        DateTime mDateChanged = DateTime.Now;
        string mChangeReason = "";
        int mChangeByUserID = -1;
        string mExtraProductName = "";
        string mExtraProductDescription = "";
        string mExtraProductTypeName = "";
        string mComments = "";
        int mExpenseTypeID = -1;
        int mCancelTransactionID = -1;
        Int16 mAdults = 0;
        Int16 mChild1 = 0;
        Int16 mChild2 = 0;
        Int16 mChild3 = 0;
        Int16 mNights = 1;
        bool mIsAccommodation = false;
        /// <summary>
        /// Only LoadTransactions sets this, from the invoice subquery; there is no setter.
        /// </summary>
        int mInvoiceID = -1;
        decimal mLevy1Total = 0;
        decimal mLevy2Total = 0;
        int mRateNameID = -1;
        /// <summary>
        /// -1 defers to the venue setting in getLevyRateType. Any value of 0 or more is saved as it
        /// stands.
        /// </summary>
        int mLevyRule = -1;
        public int LevyRule
        {
            get { return mLevyRule; }
            set { mLevyRule = value; }
        }
        /// <summary>
        /// -1 lets Save look an id up from the product for non-accommodation product rows.
        /// ChargeIntegrators and the loaders may fill it directly.
        /// </summary>
        int mPMSProductID = -1;
        public int PMSProductID
        {
            get { return mPMSProductID; }
            set { mPMSProductID = value; }
        }
        /// <summary>
        /// Kept in memory only. Neither the load queries nor the insert read or write this column.
        /// </summary>
        string mEresTranNumber = string.Empty;
        public string EresTranNumber
        {
            get { return mEresTranNumber; }
            set { mEresTranNumber = value; }
        }

        /// <summary>
        /// Every new instance starts with the same defaults as the field initialisers. Callers rely
        /// on ids of -1, a quantity of 1 and a night count of 1.
        /// </summary>
        public SdlTransaction()
        {
            // initNew repeats the field initialisers and also sets PerUnit as the rate type, which
            // has no initialiser of its own.
            initNew();
        }

        /// <summary>
        /// Resets every field except CreditCardReference, which keeps whatever value it already
        /// had.
        /// </summary>
        private void initNew()
        {
            mTransactionID = -1;
            mRatePriceType = RateType.PerUnit;
            mChannelID = -1;
            mRow_ReservationID = -1;
            mOriginal_Row_ReservationID = -1;
            mVenueID = -1;
            mProductID = -1;
            mPaymentTypeID = -1;
            mUserID = -1;
            mOnAccount = false;
            mBankDate = DateTime.Now;
            mDateCreated = DateTime.Now;
            mDateEffective = DateTime.Now.Date ;
            mDateChanged = DateTime.Now;
            mChangeReason = "";
            mChangeByUserID = -1;
            mComments = "";
            mExtraProductName = "";
            mExtraProductDescription = "";
            mExtraProductTypeName = "";
            mQuantity = 1;
            mAmount = 0;
            mUnitPrice = 0;
            mTax = 0;
            mExpenseTypeID = -1;
            mCancelTransactionID = -1;
            mAdults = 0;
            mChild1 = 0;
            mChild2 = 0;
            mChild3 = 0;
            mNights = 1;
            mIsAccommodation = false;
            mInvoiceID = -1;
            mLevy1Total = 0;
            mLevy2Total = 0;
            mRateNameID = -1;
            mLevyRule = -1;
            mPMSProductID = -1;
            mEresTranNumber = string.Empty;
        }

        /// <summary>
        /// Fills this instance with the row's values and reports whether the row exists. The
        /// returned array is thrown away because LoadTransactions leaves the last row it read in
        /// this object.
        /// </summary>
        public bool Load(int pTranID)
        {
            // For example, Load(42) runs the select with WHERE SdTransactions.TransactionID=42. It
            // returns false when the count finds no such row, and this instance then keeps its
            // earlier values.
            return LoadTransactions("WHERE SdTransactions.TransactionID=" + pTranID.ToString()) != null;
        }

        public SdlTransaction[] LoadTransactions(string whereClause)
        {
            // An empty order string leaves the rows in whatever order the server returns them.
            return LoadTransactions(whereClause, "");
        }

        /// <summary>
        /// Returns null for an empty where clause or when no rows match. The caller supplies the
        /// where text, including its WHERE keyword, and the order text as raw SQL.
        /// </summary>
        public SdlTransaction[] LoadTransactions(string whereClause, string orderBy)
        {
            int x;
            SqlDataReader r;
            // The same connection object is handed to countRows and then opened for the select
            // below, and both use the same where clause.
            SqlConnection cnn = SdlDB.newConnection();

            // An empty filter returns null before any query runs; loadAllTransactions is the path
            // that reads a whole venue.
            if (whereClause.Length <= 0)
                return null;

            // The array is sized from a separate count made before the select. Rows added after
            // the count are dropped by the length check below, and rows removed leave trailing
            // default instances in the array.
            int transactionCount = SdlDB.countRows("SdTransactions", whereClause, cnn);
            // A count of zero or less also returns null, so callers cannot tell an empty filter
            // from no matching rows.
            if (transactionCount <= 0)
            {
                return null;
            }

            SdlTransaction[] SdlTrans = new SdlTransaction[transactionCount];
            for (x = 0; x < transactionCount; x++)
            {
                SdlTrans[x] = new SdlTransaction();
            }

            try
            {
                // The column positions in this select are used by number in the read loop below.
                // Columns 20 (LevyID) and 30 (Levy_SourceID) are selected but never read, so
                // adding or removing a column shifts every later index.
                string strSelect = "SELECT SdTransactions.TransactionID," +
                    "SdTransactions.RatePriceTypeID," +
                    "SdTransactions.ChannelID," +
                    "SdTransactions.Row_ReservationID," +
                    "SdTransactions.VenueID," +
                    "SdTransactions.ProductID," +
                    "SdTransactions.PaymentTypeID," +
                    "SdTransactions.UserID," +
                    "SdTransactions.OnAccount," +
                    "SdTransactions.BankDate," +
                    "SdTransactions.DateCreated," +
                    "SdTransactions.DateEffective," +
                    "SdTransactions.DateChanged," +
                    "SdTransactions.ChangeReason," +
                    "SdTransactions.Change_UserID," +
                    "SdTransactions.Comments," +
                    "SdTransactions.Quantity," +
                    "SdTransactions.Amount," +
                    "SdTransactions.UnitPrice," +
                    "SdTransactions.Tax," +
                    "SdTransactions.LevyID," +
                    "SdTransactions.ExpenseTypeID," +
                    "SdTransactions.Cancel_TransactionID," +
                    "SdTransactions.Adults," +
                    "SdTransactions.Child1," +
                    "SdTransactions.Child2," +
                    "SdTransactions.Child3," +
                    "SdTransactions.TaxPerc," +
                    "SdTransactions.IsAccommodation," +
                    "(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction AS sx WHERE sx.TransactionID = SdTransactions.TransactionID and sx.VenueID = SdTransactions.VenueID AND sx.InvoiceID IN (SELECT i.InvoiceID FROM SdInvoices AS i WHERE i.Cancel_UserID IS NULL and i.VenueID = SdTransactions.VenueID AND i.Row_ReservationID = SdTransactions.Row_ReservationID))," +
                    "SdTransactions.Levy_SourceID," +
                    "SdTransactions.Levy1Total," +
                    "SdTransactions.Levy2Total," +
                    "SdTransactions.Original_Row_ReservationID," +
                    "SdTransactions.RateNameID," +
                    "SdTransactions.Nights," +
                    "(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "SdTransactions.LevyRule," +
                    "SdTransactions.PMSProductID,SdTransactions.CreditCardReference " +
                    "FROM SdTransactions " + whereClause + " " + orderBy;

                // Opened only here; the catch block closes it on any failure that follows.
                cnn.Open();
                SqlCommand cmd = new SqlCommand(strSelect, cnn);
                // Runs with the default command timeout, unlike Save and CalcReservationBalance,
                // which set no limit at all.
                r = cmd.ExecuteReader();

                x = 0;
                while (r.Read())
                {
                    // Each row is read into this instance's own fields and then copied with
                    // MemberwiseClone. After the loop, this object holds the values of the last
                    // row.
                    mTransactionID = r.GetInt32(0);
                    // GetInt32 throws on NULL, so a row with no id or rate type raises the "Data
                    // is Null" failure that the catch block reports.
                    mRatePriceType = (SdlTransaction.RateType)r.GetInt32(1);
                    mChannelID = SdlDB.SQLGetId(r, 2);
                    mRow_ReservationID = SdlDB.SQLGetId(r, 3);
                    mVenueID = SdlDB.SQLGetId(r, 4);
                    mProductID = SdlDB.SQLGetId(r, 5);
                    mPaymentTypeID = SdlDB.SQLGetId(r, 6);
                    mUserID = SdlDB.SQLGetId(r, 7);
                    // NULL flags read as false here and in the IsAccommodation column further
                    // down.
                    mOnAccount = r.IsDBNull(8) ? false : r.GetBoolean(8);
                    // The four dates are read with typed getters without NULL checks, so a NULL
                    // date also raises the exception handled below.
                    mBankDate = r.GetDateTime(9);
                    mDateCreated = r.GetDateTime(10);
                    mDateEffective = r.GetDateTime(11);
                    mDateChanged = r.GetDateTime(12);
                    // Text columns are trimmed, and NULL becomes an empty string.
                    mChangeReason = r.IsDBNull(13) ? "" : r.GetString(13).Trim();
                    mChangeByUserID = SdlDB.SQLGetId(r, 14);
                    mComments = r.IsDBNull(15) ? "" : r.GetString(15).Trim();
                    // Quantity and Amount have no NULL guard; both must hold values.
                    mQuantity = r.GetInt16(16);
                    mAmount = r.GetDecimal(17);
                    // Unit price and levies go through SQLGetDecimal, while tax has its own NULL
                    // check that gives zero, which then triggers calcTax below.
                    mUnitPrice = SdlDB.SQLGetDecimal(r, 18);
                    mTax = r.IsDBNull(19) ? decimal.Zero : r.GetDecimal(19);
                    mExpenseTypeID = SdlDB.SQLGetId(r, 21);
                    mCancelTransactionID = SdlDB.SQLGetId(r, 22);
                    // Head counts are read as 16-bit values, with NULL becoming 0.
                    mAdults = Convert.ToInt16(r.IsDBNull(23) ? 0 : r.GetInt16(23));
                    mChild1 = Convert.ToInt16(r.IsDBNull(24) ? 0 : r.GetInt16(24));
                    mChild2 = Convert.ToInt16(r.IsDBNull(25) ? 0 : r.GetInt16(25));
                    mChild3 = Convert.ToInt16(r.IsDBNull(26) ? 0 : r.GetInt16(26));
                    // TaxPerc is read as a double. A NULL becomes 0, which turns off tax
                    // extraction for the row.
                    mTaxPerc = Convert.ToDouble(r.IsDBNull(27) ? 0.0 : r.GetDouble(27));
                    mIsAccommodation = r.IsDBNull(28) ? false : r.GetBoolean(28);
                    // Column 29 is the invoice subquery. It gives -1 when no uncancelled invoice
                    // of the same venue and reservation links this row.
                    mInvoiceID = SdlDB.SQLGetId(r, 29);
                    mLevy1Total = SdlDB.SQLGetDecimal(r, 31);
                    mLevy2Total = SdlDB.SQLGetDecimal(r, 32);
                    mOriginal_Row_ReservationID = SdlDB.SQLGetId(r, 33);
                    mRateNameID = SdlDB.SQLGetId(r, 34);
                    // Missing night counts default to 1, in line with the constructor, and missing
                    // product names become "Unknown" so the comment text is never null.
                    mNights = Convert.ToInt16(r.IsDBNull(35) ? 1 : r.GetInt16(35));
                    // Product columns come from subqueries on SdProducts, so a row without a
                    // product reads "Unknown" in all three.
                    mExtraProductName = r.IsDBNull(36) ? "Unknown" : r.GetString(36).Trim();
                    mExtraProductDescription = r.IsDBNull(37) ? "Unknown" : r.GetString(37).Trim();
                    mExtraProductTypeName = r.IsDBNull(38) ? "Unknown" : r.GetString(38).Trim();
                    mLevyRule = SdlDB.SQLGetId(r, 39);
                    mPMSProductID = SdlDB.SQLGetId(r, 40);
                    // The last column of the select.
                    CreditCardReference = SdlDB.SQLGetString(r, 41);

                    // Rows saved before the originating reservation was recorded are treated as
                    // belonging to the reservation they are charged to.
                    if (mOriginal_Row_ReservationID <= 0)
                        mOriginal_Row_ReservationID = mRow_ReservationID;
                    // A zero stored unit price is filled in from the amount. For example, an
                    // amount of 450 with a quantity of 3 gives 150.
                    if (mUnitPrice == 0) mUnitPrice = mAmount / (decimal)mQuantity;
                    // Works out the tax from the stored Amount, TaxPerc and levies whenever the
                    // stored tax is zero.
                    if (mTax == 0) calcTax();
                    // Stops before writing past the pre-counted array when more rows come back
                    // than were counted.
                    if (x >= SdlTrans.Length) break;
                    // The clone copies every field as it stands at this point, including the
                    // invoice id and the unit price and tax worked out above.
                    SdlTrans[x] = (SdlTransaction)this.MemberwiseClone();
                    x++;
                }
                // Reader and connection are closed here only on success; on failure the catch
                // block closes the connection.
                r.Close();
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                // The connection is closed, the error is logged against the venue of the last row
                // read (or -1), and the exception is rethrown wrapped.
                cnn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // A "Data is Null" failure comes from reading a NULL with a typed getter. Logging
                // the last ids read points to the row that failed.
                if (!string.IsNullOrEmpty(ex.Message) && ex.Message.Contains("Data is Null"))
                {
                    SdlDB.WriteLog("TransactionID = " + mTransactionID.ToString() + " RatePriceType = " + mRatePriceType.ToString() + " ChannelID = " + mChannelID.ToString(), mVenueID, SdlDB.LogType.System, false);
                }
                // The partly filled array is discarded; callers get only the wrapped exception.
                throw new System.Exception("Could not load the transactions", ex);
            }

            // Holds one entry per counted row, in the order given by orderBy.
            return SdlTrans;
        }

        /// <summary>
        /// This will load all transactions for a venue...beware it could be huge
        /// </summary>
        public static bool loadAllTransactions(int pVenueID, ref SdlTransaction[] pTransLoad)
        {
            int x;
            SqlDataReader r;
            SqlConnection cnn = SdlDB.newConnection();

            // Replaced straight away by an array sized from the count, so the method returns true
            // whenever it does not throw.
            pTransLoad = null;

            // The venue filter has no table prefix and is used for both the count and the select.
            string whereClause = "WHERE VenueID=" + pVenueID.ToString();
            int transactionCount = SdlDB.countRows("SdTransactions", whereClause, cnn);

            // Every slot is pre-filled with a default instance, so slots without a matching row
            // still hold defaults.
            pTransLoad = new SdlTransaction[transactionCount];
            for (x = 0; x < transactionCount; x++)
            {
                pTransLoad[x] = new SdlTransaction();
            }

            try
            {
                // This select has no invoice or Levy_SourceID columns, so from Levy1Total onward
                // its indexes are two lower than in LoadTransactions.
                string strSelect = "SELECT SdTransactions.TransactionID," +
                    "SdTransactions.RatePriceTypeID," +
                    "SdTransactions.ChannelID," +
                    "SdTransactions.Row_ReservationID," +
                    "SdTransactions.VenueID," +
                    "SdTransactions.ProductID," +
                    "SdTransactions.PaymentTypeID," +
                    "SdTransactions.UserID," +
                    "SdTransactions.OnAccount," +
                    "SdTransactions.BankDate," +
                    "SdTransactions.DateCreated," +
                    "SdTransactions.DateEffective," +
                    "SdTransactions.DateChanged," +
                    "SdTransactions.ChangeReason," +
                    "SdTransactions.Change_UserID," +
                    "SdTransactions.Comments," +
                    "SdTransactions.Quantity," +
                    "SdTransactions.Amount," +
                    "SdTransactions.UnitPrice," +
                    "SdTransactions.Tax," +
                    "SdTransactions.LevyID," +
                    "SdTransactions.ExpenseTypeID," +
                    "SdTransactions.Cancel_TransactionID," +
                    "SdTransactions.Adults," +
                    "SdTransactions.Child1," +
                    "SdTransactions.Child2," +
                    "SdTransactions.Child3," +
                    "SdTransactions.TaxPerc," +
                    "SdTransactions.IsAccommodation," +
                    "SdTransactions.Levy1Total," +
                    "SdTransactions.Levy2Total," +
                    "SdTransactions.Original_Row_ReservationID," +
                    "SdTransactions.RateNameID," +
                    "SdTransactions.Nights," +
                    "(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdTransactions.ProductID)," +
                    "SdTransactions.LevyRule,SdTransactions.PMSProductID,SdTransactions.CreditCardReference " +
                    "FROM SdTransactions " + whereClause;

                cnn.Open();
                SqlCommand cmd = new SqlCommand(strSelect, cnn);
                r = cmd.ExecuteReader();

                x = 0;
                // Each row goes into its own pre-built instance, so no instance is shared between
                // rows.
                while (r.Read())
                {
                    // Rows are written through the public setters into separate instances, not
                    // cloned from a shared one.
                    pTransLoad[x].TransactionID = r.GetInt32(0);
                    pTransLoad[x].RatePriceType = (SdlTransaction.RateType)r.GetInt32(1);
                    // Read with GetInt32, so this loader needs ChannelID to hold a value, whereas
                    // LoadTransactions maps a NULL to -1.
                    pTransLoad[x].ChannelID = r.GetInt32(2);
                    pTransLoad[x].Row_ReservationID = SdlDB.SQLGetId(r, 3);
                    pTransLoad[x].VenueID = SdlDB.SQLGetId(r, 4);
                    pTransLoad[x].ProductID = SdlDB.SQLGetId(r, 5);
                    pTransLoad[x].PaymentTypeID = SdlDB.SQLGetId(r, 6);
                    pTransLoad[x].UserID = SdlDB.SQLGetId(r, 7);
                    pTransLoad[x].OnAccount = r.IsDBNull(8) ? false : r.GetBoolean(8);
                    pTransLoad[x].BankDate = r.GetDateTime(9);
                    pTransLoad[x].DateCreated = r.GetDateTime(10);
                    pTransLoad[x].DateEffective = r.GetDateTime(11);
                    pTransLoad[x].DateChanged = r.GetDateTime(12);
                    pTransLoad[x].ChangeReason = r.IsDBNull(13) ? "" : r.GetString(13).Trim();
                    pTransLoad[x].ChangeByUserID = SdlDB.SQLGetId(r, 14);
                    pTransLoad[x].Comments = r.IsDBNull(15) ? "" : r.GetString(15).Trim();
                    // Quantity and Amount are read without NULL guards, as in LoadTransactions.
                    pTransLoad[x].Quantity = r.GetInt16(16);
                    pTransLoad[x].Amount = r.GetDecimal(17);
                    pTransLoad[x].UnitPrice = SdlDB.SQLGetDecimal(r, 18);
                    // Assigning zero here does not store a computed tax. The Tax getter works it
                    // out later from the loaded amount, rate and levies.
                    pTransLoad[x].Tax = r.IsDBNull(19) ? decimal.Zero : r.GetDecimal(19);
                    pTransLoad[x].ExpenseTypeID = SdlDB.SQLGetId(r, 21);
                    pTransLoad[x].CancelTransactionID = SdlDB.SQLGetId(r, 22);
                    pTransLoad[x].Adults = Convert.ToInt16(r.IsDBNull(23) ? 0 : r.GetInt16(23));
                    pTransLoad[x].Child1 = Convert.ToInt16(r.IsDBNull(24) ? 0 : r.GetInt16(24));
                    pTransLoad[x].Child2 = Convert.ToInt16(r.IsDBNull(25) ? 0 : r.GetInt16(25));
                    pTransLoad[x].Child3 = Convert.ToInt16(r.IsDBNull(26) ? 0 : r.GetInt16(26));
                    pTransLoad[x].TaxPerc = Convert.ToDouble(r.IsDBNull(27) ? 0.0 : r.GetDouble(27));
                    pTransLoad[x].IsAccommodation = r.IsDBNull(28) ? false : r.GetBoolean(28);
                    pTransLoad[x].Levy1Total = SdlDB.SQLGetDecimal(r, 29);
                    pTransLoad[x].Levy2Total = SdlDB.SQLGetDecimal(r, 30);
                    pTransLoad[x].Original_Row_ReservationID = SdlDB.SQLGetId(r, 31);
                    pTransLoad[x].RateNameID = SdlDB.SQLGetId(r, 32);
                    // Missing night counts become 1, matching the constructor.
                    pTransLoad[x].Nights = Convert.ToInt16(r.IsDBNull(33) ? 1 : r.GetInt16(33));
                    pTransLoad[x].ExtraProductName = r.IsDBNull(34) ? "Unknown" : r.GetString(34).Trim();
                    pTransLoad[x].ExtraProductDescription = r.IsDBNull(35) ? "Unknown" : r.GetString(35).Trim();
                    pTransLoad[x].ExtraProductTypeName = r.IsDBNull(36) ? "Unknown" : r.GetString(36).Trim();
                    pTransLoad[x].LevyRule = SdlDB.SQLGetId(r, 37);
                    pTransLoad[x].PMSProductID = SdlDB.SQLGetId(r, 38);
                    pTransLoad[x].CreditCardReference = SdlDB.SQLGetString(r, 39);

                    // Same fallback as LoadTransactions: a missing originating reservation becomes
                    // the charged one.
                    if (pTransLoad[x].Original_Row_ReservationID <= 0)
                        pTransLoad[x].Original_Row_ReservationID = pTransLoad[x].Row_ReservationID;
                    // Only the unit price is filled in here. Tax is left for the Tax getter to
                    // work out when it is first read.
                    if (pTransLoad[x].UnitPrice == 0) pTransLoad[x].UnitPrice = pTransLoad[x].Amount / (decimal)pTransLoad[x].Quantity;
                    if (x >= pTransLoad.Length) break;
                    x++;
                }
                r.Close();
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                // Errors are logged against the requested venue and rethrown wrapped.
                cnn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not load the transactions", ex);
            }
            return pTransLoad != null;
        }

        /// <summary>
        /// Returns every active commission row for the originating reservation. pTranID only has to
        /// be positive; it is not used to narrow down the rows.
        /// </summary>
        public static SdlTransaction[] GetTranCommissionAndLevies(int pTranID, int pOriginal_Row_ReservationID)
        {
            SdlTransaction[] Trans = null;

            string strWhere = "";
            if (pTranID <= 0)
                return Trans;

            // Selects active commission rows whose originating reservation matches, whichever
            // reservation they are charged to.
            strWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Original_Row_ReservationID=" + pOriginal_Row_ReservationID.ToString() + " AND SdTransactions.ExpenseTypeID = " + ((int)SdlTransaction.ExpenseTypes.Commissions).ToString() + ")";

            SdlTransaction sdlTrans = new SdlTransaction();
            // Orders by charged reservation, then the OnAccount flag, then product, payment and
            // expense ids descending, then effective date. In SQL Server NULLs sort last in
            // descending order, so rows with a product id come before those without.
            string order = "ORDER BY SdTransactions.Row_ReservationID," +
                "SdTransactions.OnAccount," +
                "SdTransactions.ProductID DESC," +
                "SdTransactions.PaymentTypeID DESC," +
                "SdTransactions.ExpenseTypeID DESC," +
                "SdTransactions.DateEffective";
            // LoadTransactions is an instance method, so a throwaway instance is used; it ends up
            // holding the last row read.
            Trans = sdlTrans.LoadTransactions(strWhere, order);

            return Trans;
        }

        public static SdlTransaction[] GetResTrans(int pRow_ReservationID)
        {
            // Rows charged to the reservation.
            return GetResTrans("Row_ReservationID", pRow_ReservationID);
        }

        public static SdlTransaction[] GetOriginalResTrans(int pRow_ReservationID)
        {
            // Rows that originated from the reservation, wherever they are charged.
            return GetResTrans("Original_Row_ReservationID", pRow_ReservationID);
        }

        /// <summary>
        /// Active rows only. pField is put into the SQL as it stands, so only the two column names
        /// passed by the public wrappers are valid.
        /// </summary>
        private static SdlTransaction[] GetResTrans(string pField, int pRow_ReservationID)
        {
            string strWhere = "";
            // For example, GetResTrans(1234) filters on Cancel_TransactionID IS NULL AND
            // SdTransactions.Row_ReservationID=1234.
            strWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions." + pField + "=" + pRow_ReservationID.ToString();

            SdlTransaction sdlTrans = new SdlTransaction();
            // Sorts first by the same column it filters on, then uses the shared ordering of the
            // other reservation loaders.
            string strOrder = "ORDER BY SdTransactions." + pField + "," +
                "SdTransactions.OnAccount," +
                "SdTransactions.ProductID DESC," +
                "SdTransactions.PaymentTypeID DESC," +
                "SdTransactions.ExpenseTypeID DESC," +
                "SdTransactions.DateEffective";
            return sdlTrans.LoadTransactions(strWhere, strOrder);
        }

        /// <summary>
        /// Covers the master reservation itself plus every reservation whose CRS_GroupReservationID
        /// points at it.
        /// </summary>
        public SdlTransaction[] GetResTransAll(int pCRS_GroupReservationID)
        {
            string strWhere = "";
            // Takes the reservation's own rows plus rows charged to any reservation whose
            // CRS_GroupReservationID is this id. Rows that originated here but are charged
            // elsewhere are not included.
            strWhere = "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.Row_ReservationID=" + pCRS_GroupReservationID.ToString() + " OR SdTransactions.Row_ReservationID IN (SELECT tmpR.Row_ReservationID FROM SdReservations AS tmpR WHERE tmpR.CRS_GroupReservationID=" + pCRS_GroupReservationID.ToString() + ")) ";

            string strOrder = "ORDER BY SdTransactions.Row_ReservationID," +
                "SdTransactions.OnAccount," +
                "SdTransactions.ProductID DESC," +
                "SdTransactions.PaymentTypeID DESC," +
                "SdTransactions.ExpenseTypeID DESC," +
                "SdTransactions.DateEffective";

            // The results come from a new instance, so this instance's own fields are not
            // overwritten by the load.
            SdlTransaction sdlTrans = new SdlTransaction();
            return sdlTrans.LoadTransactions(strWhere, strOrder);
        }

        /// <summary>
        /// Saves with the tax percentage already set on the transaction.
        /// </summary>
        public bool Save()
        {
            // Passes the stored double rate through a float cast; Save then assigns it back to
            // mTaxPerc.
            return Save((float)mTaxPerc);
        }

        public bool Save(float pTaxPerc, bool pCheckNegative = true)
        {
            // Keeps the defaults of updating balances and clearing the web-updated flag after the
            // insert.
            return Save(pTaxPerc, pCheckNegative, true, true);

        }


        /// <summary>
        /// Always inserts a new row; this method never updates an existing one. The transaction
        /// must be a payment, a product or an expense and must belong to a reservation, otherwise
        /// nothing is written and false is returned.
        /// </summary>
        public bool Save(float pTaxPerc, bool pCheckNegative, bool pUpdateBalances = true, bool pSetWebUpdated = true)
        {
            bool _saved = false;
            SqlCommand cmd;
            SqlConnection cnn = SdlDB.newConnection();

            // These checks return before the connection is opened, so no cleanup is needed on
            // these paths.
            if ((mPaymentTypeID <= 0) && (!IsProduct) && (mExpenseTypeID <= 0))
            {
                return false;
            }

            // A row must be charged to a reservation before it can be stored.
            if (mRow_ReservationID <= 0)
            {
                return false;
            }

            // Unattributed transactions are recorded against the system user.
            if (mUserID <= 0)
                mUserID = SdlDB.LordaliaUserID;

            // Applied before the insert so Original_Row_ReservationID is always written with a
            // value.
            if (mOriginal_Row_ReservationID <= 0)
                mOriginal_Row_ReservationID = mRow_ReservationID;

            try
            {
                // The tax rate passed in replaces any TaxPerc already set on the instance.
                mTaxPerc = pTaxPerc;

                // Payments are stored as negative amounts so that summing Amount gives the balance
                // still owed. For example, a payment of 500 is stored as -500. Reversing rows
                // (IsCancelled) are left alone because their sign was already flipped, and callers
                // pass false when a positive amount must stay positive.
                if ((mPaymentTypeID > 0 && mAmount > decimal.Zero && !IsCancelled) && pCheckNegative)
                    mAmount = -mAmount;

                // Quantity is forced to at least 1 before dividing. The unit price is then always
                // worked out again from the amount, replacing any value the caller set.
                if (mQuantity <= 0) mQuantity = 1;
                // Worked out after the sign flip. For example, a payment of 500 with quantity 1
                // stores -500 as its unit price.
                mUnitPrice = mAmount / (decimal)mQuantity;
                // Tax is always recomputed here from the final amount, levies and rate, replacing
                // any Tax the caller set.
                calcTax();
                // Cleared so that a failed insert never leaves the id of an earlier row in place.
                mTransactionID = -1;

                // OUTPUT inserted.TransactionID makes ExecuteScalar below return the new identity.
                // Ids, flags, counts and the tax rate go in as literals; amounts, dates, LevyRule
                // and PMSProductID go in as typed parameters.
                string strSQL = "INSERT INTO SdTransactions ( " +
                    "SdTransactions.RatePriceTypeID," +
                    "SdTransactions.ChannelID," +
                    "SdTransactions.Row_ReservationID," +
                    "SdTransactions.VenueID," +
                    "SdTransactions.ProductID," +
                    "SdTransactions.PaymentTypeID," +
                    "SdTransactions.UserID," +
                    "SdTransactions.OnAccount," +
                    "SdTransactions.BankDate," +
                    "SdTransactions.DateCreated," +
                    "SdTransactions.DateEffective," +
                    "SdTransactions.DateChanged," +
                    "SdTransactions.ChangeReason," +
                    "SdTransactions.Change_UserID," +
                    "SdTransactions.Comments," +
                    "SdTransactions.Quantity," +
                    "SdTransactions.Amount," +
                    "SdTransactions.UnitPrice," +
                    "SdTransactions.Tax," +
                    "SdTransactions.ExpenseTypeID," +
                    "SdTransactions.Cancel_TransactionID," +
                    "SdTransactions.Adults," +
                    "SdTransactions.Child1," +
                    "SdTransactions.Child2," +
                    "SdTransactions.Child3," +
                    "SdTransactions.TaxPerc," +
                    "SdTransactions.IsAccommodation," +
                    "SdTransactions.Original_Row_ReservationID," +
                    "SdTransactions.Levy1Total," +
                    "SdTransactions.Levy2Total," +
                    "SdTransactions.RateNameID," +
                    "SdTransactions.Nights," +
                    "SdTransactions.LevyRule," +
                    "SdTransactions.PMSProductID,SdTransactions.CreditCardReference) OUTPUT inserted.TransactionID VALUES (" +
                    SdlDB.SQLSetIdStr((int)mRatePriceType) + "," +
                    SdlDB.SQLSetIdStr(mChannelID) + "," +
                    SdlDB.SQLSetIdStr(mRow_ReservationID) + "," +
                    SdlDB.SQLSetIdStr(mVenueID) + "," +
                    SdlDB.SQLSetIdStr(mProductID) + "," +
                    SdlDB.SQLSetIdStr(mPaymentTypeID) + "," +
                    SdlDB.SQLSetIdStr(mUserID) + "," +
                    SdlDB.SQLBoolean(mOnAccount) + "," +
                    "@BankDate,GETDATE(),@DateEffective,@DateChanged," +
                    SdlDB.setString(mChangeReason, true) + "," +
                    SdlDB.SQLSetIdStr(mChangeByUserID) + "," +
                    SdlDB.setString(mComments, true) + "," +
                    mQuantity.ToString() + ",@Amount,@UnitPrice,@Tax," +
                    SdlDB.SQLSetIdStr(mExpenseTypeID) + "," +
                    SdlDB.SQLSetIdStr(mCancelTransactionID) + "," +
                    (mAdults >= 0 || mAdults == (int)(Products.CancellationFee) ? mAdults : 0).ToString() + "," +
                    (mChild1 >= 0 ? mChild1 : 0).ToString() + "," +
                    (mChild2 >= 0 ? mChild2 : 0).ToString() + "," +
                    (mChild3 >= 0 ? mChild3 : 0).ToString() + "," +
                    mTaxPerc.ToString(CultureInfo.InvariantCulture) + "," +
                    SdlDB.SQLBoolean(mIsAccommodation) + "," +
                    SdlDB.SQLSetIdStr(mOriginal_Row_ReservationID) + "," +
                    "@Levy1Total,@Levy2Total," +
                    SdlDB.SQLSetIdStr(mRateNameID) + "," +
                    (mNights > 0 ? mNights : 1).ToString() + "," +
                    "@LevyRule,@PMSProductID," +
                    SdlDB.setString(CreditCardReference, true) + ")";

                // This must run before the @PMSProductID parameter is added below, otherwise the
                // looked-up id is never sent.
                if (mPMSProductID <= 0 && ProductID > 0 && !IsAccommodation)
                {
                    mPMSProductID = SdlProduct.GetPMSPackageProductID(ProductID);
                }


                cmd = new SqlCommand(strSQL, cnn);
                // A timeout of zero removes the limit, so the insert waits as long as the server
                // needs.
                cmd.CommandTimeout = 0;

                // Only payments carry a real bank date. Every other row is banked on the day it is
                // saved.
                if (mPaymentTypeID <= 0)
                    cmd.Parameters.Add("@BankDate", SqlDbType.DateTime).Value = DateTime.Now.Date;
                else
                    cmd.Parameters.Add("@BankDate", SqlDbType.DateTime).Value = mBankDate.Date;

                // The effective date is stored without its time, which the CRS report relies on
                // when it compares it with date-only bounds.
                cmd.Parameters.Add("@DateEffective", SqlDbType.DateTime).Value = mDateEffective.Date;
                cmd.Parameters.Add("@DateChanged", SqlDbType.DateTime).Value = mDateChanged;
                // Money parameters hold the values at the four decimal places of SQL Server's
                // money type, so unrounded unit prices and taxes are kept to that precision.
                cmd.Parameters.Add("@Amount", SqlDbType.Money).Value = mAmount;
                cmd.Parameters.Add("@UnitPrice", SqlDbType.Money).Value = mUnitPrice;
                cmd.Parameters.Add("@Tax", SqlDbType.Money).Value = mTax;
                cmd.Parameters.Add("@Levy1Total", SqlDbType.Money).Value = mLevy1Total;
                cmd.Parameters.Add("@Levy2Total", SqlDbType.Money).Value = mLevy2Total;
                // An explicit LevyRule on the transaction wins over the venue's setting; see
                // getLevyRateType.
                cmd.Parameters.Add("@LevyRule", SqlDbType.Int).Value = getLevyRateType(VenueID);
                // Sends either the id set by the caller, the id looked up above, or -1 when
                // neither applies.
                cmd.Parameters.Add("@PMSProductID", SqlDbType.Int).Value = mPMSProductID;

                cnn.Open();
                lock (cnn)
                {
                    // The DateCreated column itself comes from the server's GETDATE(). This only
                    // refreshes the in-memory copy.
                    mDateCreated = DateTime.Now;
                    // The id from the OUTPUT clause becomes this instance's TransactionID.
                    // CancelTransaction reads it from the reversing copy to mark the original.
                    mTransactionID = (int)cmd.ExecuteScalar();
                    _saved = (mTransactionID > 0);
                }

                // Closed only on the success path here; the catch block handles failures.
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                // Closes only when Open had succeeded before the failure, then logs and rethrows
                // wrapped.
                if (cnn.State == System.Data.ConnectionState.Open)
                    cnn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new System.Exception("Error saving transactions", ex);
            }

            // Balances and the web flag are updated outside the try block. A failed insert has
            // already thrown by this point, so neither runs after a failure.
            if (pUpdateBalances)
                UpdateBalances(mRow_ReservationID);

            // Runs only after a successful insert, and only when the caller allows it;
            // ChargeIntegrators and ChargeAddonTrans still pass true.
            if (_saved && pSetWebUpdated)
            {
                SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
            }

            // True only when the insert returned a positive id.
            return _saved;
        }

        /// <summary>
        /// Holds the one fixed product id that the code tests for by value.
        /// </summary>
        public enum Products
        {
            /// <summary>
            /// A negative id, so it can never collide with a real product id.
            /// </summary>
            CancellationFee = -2,
        }

        /// <summary>
        /// Values match the ExpenseTypeID values stored with rows. GetExpenseTypeText maps each one
        /// to its display name, and the cancel filters test Refund and Commissions by number.
        /// </summary>
        public enum ExpenseTypes
        {
            Refund = 1,
            Commissions = 2,
            Promotions = 3,
            Staff = 4,
            Discount = 5,
            CommissionsPaid = 6,
            Purchases = 7,
            WriteOffCredit = 14,
            WriteOffDebit = 15,
            DepositBalanceDue = 21,
            Consumable = 23,
        }

        /// <summary>
        /// Ids stored in PaymentTypeID. PayOut has no case in GetPaymentTypeText, so it shows as
        /// "Cash".
        /// </summary>
        public enum PaymentTypes
        {
            Cash = 1,
            CreditCard = 2,
            Cheque = 3,
            BankTransfer = 4,
            DebitCard = 7,
            eCommerce = 11,
            InternetCC = 12,
            PayOut = 20,
        }

        /// <summary>
        /// Stored in RatePriceTypeID. Only PerUnit is set explicitly by this class; other values
        /// arrive from the database.
        /// </summary>
        public enum RateType
        {
            PerUnit = 1,
            PerPerson = 2,
            SingleAdult = 3,
            PerAdultSharing = 4,
            ExtraAdult = 5,
        }

        /// <summary>
        /// Any id without a case, including PayOut, falls back to "Cash".
        /// </summary>
        public static string GetPaymentTypeText(int pPaymentTypeID)
        {
            string strReturn = "Cash";
            switch (pPaymentTypeID)
            {
                case (int)(SdlTransaction.PaymentTypes.Cash):
                    strReturn = "Cash";
                    break;

                case (int)(SdlTransaction.PaymentTypes.CreditCard):
                    strReturn = "Credit Card";
                    break;

                case (int)(SdlTransaction.PaymentTypes.Cheque):
                    strReturn = "Cheque";
                    break;

                case (int)(SdlTransaction.PaymentTypes.BankTransfer):
                    strReturn = "Bank Transfer";
                    break;

                case (int)(SdlTransaction.PaymentTypes.DebitCard):
                    strReturn = "Debit Card";
                    break;

                case (int)(SdlTransaction.PaymentTypes.eCommerce):
                    strReturn = "eCommerce";
                    break;

                case (int)(SdlTransaction.PaymentTypes.InternetCC):
                    strReturn = "Internet Payment";
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// Returns an empty string for any id not in the switch.
        /// </summary>
        public static string GetExpenseTypeText(int pExpenseTypeID)
        {
            string strReturn = "";
            switch (pExpenseTypeID)
            {
                case (int)(SdlTransaction.ExpenseTypes.Refund):
                    strReturn = "Refund";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Commissions):
                    strReturn = "Commissions";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Promotions):
                    strReturn = "Promotions";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Staff):
                    strReturn = "Staff";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Discount):
                    strReturn = "Discount";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.CommissionsPaid):
                    strReturn = "Commissions Paid";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Purchases):
                    strReturn = "Purchases";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.WriteOffCredit):
                    strReturn = "Write Off - Credit";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.WriteOffDebit):
                    strReturn = "Write Off - Debit";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.DepositBalanceDue):
                    strReturn = "Deposit Balance Due";
                    break;

                case (int)(SdlTransaction.ExpenseTypes.Consumable):
                    strReturn = "Consumable";
                    break;
            }

            return strReturn;
        }

        /// <summary>
        /// pLevy1RateType chooses which of the venue's two levy settings is returned. Save calls it
        /// with the default, so only the Levy 1 setting is stored.
        /// </summary>
        private int getLevyRateType(int pVenueID, bool pLevy1RateType = true)
        {
            // Any LevyRule of 0 or more set on this transaction is used as it stands. Only -1
            // falls back to the venue setting.
            if (this.LevyRule > -1)
            {
                return this.LevyRule;
            }
            return SdlVenue.GetLevyRateType(pVenueID, pLevy1RateType);
        }

        /// <summary>
        /// Adds a negative "Trade Discount" commission row on account. Nothing is charged for a
        /// zero or negative base, or when the booking was made by the guest or has no agent name.
        /// </summary>
        public static void ChargeCommission(SdlReservation pRes, int pChargeTo_Row_ReservationID, decimal pAmount, float pCommTax, bool pIsLiteChannel)
        {
            // Returns before any lookup when the base is zero or negative.
            if (pAmount <= decimal.Zero)
                return;

            // A blank name or "<Guest>" marks a booking with no agent, and such bookings get no
            // commission row.
            if (pRes == null || pRes.BookedByName.Trim() == "" || pRes.BookedByName == "<Guest>")
                return;

            // For the venue's own website channel, commission is worked out on the deposit taken,
            // not on the amount passed in.
            if (SdlChannels.IsOwnWebsiteChannel(pRes.ChannelID))
            {
                // DepositTotal replaces whatever base was passed in, including the package and
                // room totals summed by generateRoomCharges.
                pAmount = pRes.DepositTotal;
                if (pAmount <= decimal.Zero)
                    return;
            }

            // Reads the commission settings for the originating reservation: a percentage, a fixed
            // amount and whether the channel deducts the commission itself.
            SdlReservation.CommDetails _comm = SdlReservation.GetCommDetails(pRes.Row_ReservationID);
            SdlTransaction sdlTran = new SdlTransaction();
            sdlTran.ChannelID = pRes.ChannelID;
            sdlTran.VenueID = pRes.VenueID;
            // Charged to the reservation the caller chose, often the group master, while the
            // originating id is kept so GetTranCommissionAndLevies can find the row later.
            sdlTran.Row_ReservationID = pChargeTo_Row_ReservationID;
            sdlTran.Original_Row_ReservationID = pRes.Row_ReservationID;
            sdlTran.Comments = "Trade Discount";
            sdlTran.Quantity = 1;
            sdlTran.ExpenseTypeID = (int)(SdlTransaction.ExpenseTypes.Commissions);
            // -1 lets Save substitute the system user.
            sdlTran.UserID = -1;
            // Commission sits on the company side of the balance.
            sdlTran.OnAccount = true;
            sdlTran.IsAccommodation = false;
            // Commission is dated on the departure day.
            sdlTran.DateEffective = pRes.DateDeparture.Date;

            // A percentage takes priority over a fixed amount. The result is stored as a negative,
            // so 10% of 1000 gives -100.00. When neither is set, the amount stays 0 and nothing is
            // saved.
            if (_comm.CommissionPerc != 0)
                sdlTran.UnitPrice = sdlTran.Amount = (decimal)((float)pAmount * _comm.CommissionPerc / 100f) * decimal.MinusOne;
            else if (_comm.CommissionAmount != decimal.Zero)
                sdlTran.UnitPrice = sdlTran.Amount = _comm.CommissionAmount * decimal.MinusOne;

            // For a Lordalia merchant, SdlDB.SAVATPercentage is added on top. For example, a
            // commission of -100.00 with 15 in that setting becomes -115.00.
            if (SdlChannels.IsOwnWebsiteChannel(pRes.ChannelID) && BankingDetails.IsLordaliaMerchant(sdlTran.VenueID, false))
            {
                sdlTran.Amount = sdlTran.Amount + (sdlTran.Amount * (decimal)(SdlDB.SAVATPercentage / 100f));
                sdlTran.UnitPrice = sdlTran.UnitPrice + (sdlTran.UnitPrice * (decimal)(SdlDB.SAVATPercentage / 100f));
            }

            // Rounding to cents happens after any surcharge, so -33.3333 becomes -33.33.
            sdlTran.Amount = Math.Round(sdlTran.Amount, 2, MidpointRounding.AwayFromZero); // Work on full increments of Cents
            sdlTran.UnitPrice = Math.Round(sdlTran.UnitPrice, 2, MidpointRounding.AwayFromZero);

            // A positive copy of the commission, used only to test for a non-zero charge.
            decimal tranAmount = sdlTran.Amount * decimal.MinusOne;
            if (tranAmount != decimal.Zero)
            {
                // The retained-amount row is considered only when the reservation has a deposit.
                if ((pRes.DepositTotal) != decimal.Zero)
                {
                    // The amount the channel retained is recorded only on the master or a
                    // standalone reservation, and only when the commission is deducted by the
                    // channel.
                    if (pRes.CRS_GroupID <= 0 || pRes.Row_ReservationID == pRes.CRS_GroupID)
                    {
                        // CommissionDeducted marks channels that keep the deposit and take their
                        // commission from it.
                        if (tranAmount != decimal.Zero && _comm.CommissionDeducted)
                        {
                            // Looks for an existing retained-amount row first, so running the
                            // charge again does not add a second one.
                            if (SdlDB.countRows("SdTransactions", "WHERE Cancel_TransactionID IS NULL AND OnAccount=" + SdlDB.SQLBoolean(true) + " AND Row_ReservationID=" + pChargeTo_Row_ReservationID.ToString() + " AND Original_Row_ReservationID=" + pRes.Row_ReservationID.ToString() + " AND PaymentTypeID=" + ((int)(SdlTransaction.PaymentTypes.InternetCC)).ToString(), SdlDB.newConnection()) <= 0)
                            {
                                SdlTransaction actualChargeTran = new SdlTransaction();
                                // Dated on arrival, whereas the commission row is dated on
                                // departure.
                                actualChargeTran.DateEffective = pRes.DateArrival;
                                actualChargeTran.ChannelID = pRes.ChannelID;
                                actualChargeTran.VenueID = pRes.VenueID;
                                actualChargeTran.Row_ReservationID = pChargeTo_Row_ReservationID;
                                actualChargeTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                                actualChargeTran.Comments = "Amount retained by " + SdlChannels.GetChannelName(pRes.ChannelID);
                                actualChargeTran.Quantity = 1;
                                // InternetCC on account is the combination that the duplicate
                                // check above searches for.
                                actualChargeTran.PaymentTypeID = (int)SdlTransaction.PaymentTypes.InternetCC;
                                actualChargeTran.UserID = -1;
                                actualChargeTran.OnAccount = true;
                                actualChargeTran.IsAccommodation = false;
                                actualChargeTran.UnitPrice = actualChargeTran.Amount = pRes.DepositTotal;
                                // pCheckNegative is false, so the full deposit stays positive on
                                // account. This makes up for the channel having kept the deposit.
                                actualChargeTran.Save(pCommTax, false);
                            }
                        }
                    }
                }

                // Saved with the normal sign check. The row has no payment type, so its negative
                // amount is kept as it is.
                sdlTran.Save(pCommTax);
            }
        }


        /// <summary>
        /// Charges every reservation in a group, the master first and then the others, so
        /// master-level charges exist before the member rooms are charged. Messages about blocked
        /// charges are not passed back.
        /// </summary>
        public static bool ChargeAccommodation(
            int pCRS_GroupID,
            bool pBookedByGuest,
            bool pOnAccount,
            bool pIsLiteChannel,
            int pVenueID,
            int pChannelID,
            int pUserID,
            float pCommTax,
            float pAccomTax,
            string pLevy1Name,
            string pLevy2Name,
            float pLevy1Percentage,
            float pLevy2Percentage,
            int pLevy1RateType,
            int pLevy2RateType,
            string pCurrSymbol)
        {
            // A non-positive group id returns false without loading anything.
            if (pCRS_GroupID <= 0)
            {
                return false;
            }

            // Reused for every call, so each message overwrites the last and none is returned.
            string _msg = "";
            // Loads every reservation in the group; a null result skips both passes.
            SdlReservation[] _reservations = SdlReservation.LoadGroup(pCRS_GroupID);
            if (_reservations != null)
            {
                foreach (SdlReservation res in _reservations)
                {
                    // First pass: the master, recognised by its own id equalling CRS_GroupID.
                    if (res.Row_ReservationID == res.CRS_GroupID)
                    {
                        // pDoGroup is true here, so accomReCharge inside cancels rows charged to
                        // each reservation rather than rows that originated from it.
                        generateRoomCharges(res,
                            pBookedByGuest,
                            pOnAccount,
                            pIsLiteChannel,
                            pVenueID,
                            pChannelID,
                            pUserID,
                            pCommTax,
                            pAccomTax,
                            pLevy1Name,
                            pLevy2Name,
                            pLevy1Percentage,
                            pLevy2Percentage,
                            pLevy1RateType,
                            pLevy2RateType,
                            pCurrSymbol,
                            true, out _msg);
                    }
                }

                foreach (SdlReservation res in _reservations)
                {
                    // Second pass: every other member, run after the master's charges exist.
                    if (res.Row_ReservationID != res.CRS_GroupID)
                    {
                        generateRoomCharges(res,
                            pBookedByGuest,
                            pOnAccount,
                            pIsLiteChannel,
                            pVenueID,
                            pChannelID,
                            pUserID,
                            pCommTax,
                            pAccomTax,
                            pLevy1Name,
                            pLevy2Name,
                            pLevy1Percentage,
                            pLevy2Percentage,
                            pLevy1RateType,
                            pLevy2RateType,
                            pCurrSymbol,
                            true, out _msg);
                    }
                }
            }

            // Returns true whenever the group id is positive, even when LoadGroup found nothing.
            return true;
        }

        public static bool ChargeAccommodation(
           SdlReservation pRes,
           bool pBookedByGuest,
           bool pOnAccount,
           bool pIsLiteChannel,
           int pVenueID,
           int pChannelID,
           int pUserID,
           float pCommTax,
           float pAccomTax,
           string pLevy1Name,
           string pLevy2Name,
           float pLevy1Percentage,
           float pLevy2Percentage,
           int pLevy1RateType,
           int pLevy2RateType,
           string pCurrSymbol,
           out string msg,
           string child1 = "",
           string child2 = "",
           string child3 = "")
        {
            // Shortcut that always charges the whole group when the reservation is part of one.
            return ChargeAccommodation(pRes, pBookedByGuest,
            pOnAccount,
            pIsLiteChannel,
            pVenueID,
            pChannelID,
            pUserID,
            pCommTax,
            pAccomTax,
            pLevy1Name,
            pLevy2Name,
            pLevy1Percentage,
            pLevy2Percentage,
            pLevy1RateType,
            pLevy2RateType,
            pCurrSymbol,
            true, out msg, child1, child2, child3);
        }

        public static bool ChargeAccommodation(
            SdlReservation pRes,
            bool pBookedByGuest,
            bool pOnAccount,
            bool pIsLiteChannel,
            int pVenueID,
            int pChannelID,
            int pUserID,
            float pCommTax,
            float pAccomTax,
            string pLevy1Name,
            string pLevy2Name,
            float pLevy1Percentage,
            float pLevy2Percentage,
            int pLevy1RateType,
            int pLevy2RateType,
            string pCurrSymbol,
            bool pDoGroup,
             out string msg,
            string child1,
            string child2,
            string child3)
        {
            msg = "";
            // Returns false only for an unsaved reservation; every other path returns true.
            if (pRes.Row_ReservationID <= 0)
            {
                return false;
            }

            // The first blocking message stops the run. A block on the master skips all member
            // rooms. The method still returns true, so callers must check msg.
            if (pDoGroup && pRes.CRS_GroupID > 0)
            {
                // The group is reloaded, so the stored values of each member are charged, not the
                // passed-in pRes.
                SdlReservation[] _reservations = SdlReservation.LoadGroup(pRes.CRS_GroupID);
                if (_reservations != null)
                {
                    // Set when the master's charge was blocked, which skips the member loop.
                    bool master = false;
                    foreach (SdlReservation res in _reservations)
                    {
                        if (res.Row_ReservationID == res.CRS_GroupID)
                        {
                            generateRoomCharges(res,
                                pBookedByGuest,
                                pOnAccount,
                                pIsLiteChannel,
                                pVenueID,
                                pChannelID,
                                pUserID,
                                pCommTax,
                                pAccomTax,
                                pLevy1Name,
                                pLevy2Name,
                                pLevy1Percentage,
                                pLevy2Percentage,
                                pLevy1RateType,
                                pLevy2RateType,
                                pCurrSymbol,
                                pDoGroup, out msg, child1, child2, child3);

                            if (!string.IsNullOrEmpty(msg))
                            {
                                master = true;
                                break;
                            }
                        }
                    }

                    // Members are charged only after the master went through without a message.
                    if (!master)
                    {
                        foreach (SdlReservation res in _reservations)
                        {
                            if (res.Row_ReservationID != res.CRS_GroupID)
                            {

                                generateRoomCharges(res,
                                    pBookedByGuest,
                                    pOnAccount,
                                    pIsLiteChannel,
                                    pVenueID,
                                    pChannelID,
                                    pUserID,
                                    pCommTax,
                                    pAccomTax,
                                    pLevy1Name,
                                    pLevy2Name,
                                    pLevy1Percentage,
                                    pLevy2Percentage,
                                    pLevy1RateType,
                                    pLevy2RateType,
                                    pCurrSymbol,
                                    pDoGroup, out msg, child1, child2, child3);

                                // Stops at the first member blocked by an invoice. Later members
                                // are not charged, and msg names the block.
                                if (!string.IsNullOrEmpty(msg))
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                // Reached for a standalone reservation or when pDoGroup is false. pDoGroup is
                // passed on, so accomReCharge cancels rows charged to pRes when it is true and
                // rows originating from it when it is false.
                generateRoomCharges(pRes,
                    pBookedByGuest,
                    pOnAccount,
                    pIsLiteChannel,
                    pVenueID,
                    pChannelID,
                    pUserID,
                    pCommTax,
                    pAccomTax,
                    pLevy1Name,
                    pLevy2Name,
                    pLevy1Percentage,
                    pLevy2Percentage,
                    pLevy1RateType,
                    pLevy2RateType,
                    pCurrSymbol,
                    pDoGroup, out msg, child1, child2, child3);
            }

            // The return value does not report blocks; callers read msg for that.
            return true;
        }

        /// <summary>
        /// Charges a booking that came in from an integrator. Every failure is logged and
        /// swallowed, and the balances are refreshed afterwards in every case.
        /// </summary>
        public static void ChargeIntegrators(SdlReservation pRes, SdlVenues.APIVenue pVenue, bool pIsFromPMS = false)
        {
            try
            {
                // _nights stays 1, so every rate entry is written as one night with quantity 1 and
                // an amount equal to its nightly price.
                int _nights = 1;


                // Bookings coming back from the PMS first cancel their existing accommodation and
                // package rows, so the rates below replace them instead of adding to them.
                if (pIsFromPMS)
                {
                    // GroupFolio > 0 makes accomReCharge cancel rows charged to this reservation;
                    // otherwise it cancels rows that originated from it.
                    accomReCharge(pRes.Row_ReservationID, SdlDB.LordaliaUserID, pRes.GroupFolio > 0);
                }


                // PMS recharges skip the deposit, the add-ons and the commission, and write only
                // the accommodation rows.
                if (!pIsFromPMS)
                {
                    // The deposit is recorded once, on the master or standalone reservation only,
                    // and is skipped when there is no accommodation charge.
                    if (pRes.CRS_GroupID <= 0 || pRes.Row_ReservationID == pRes.CRS_GroupID)
                    {
                        // No deposit row is written for a zero deposit or when the reservation has
                        // no accommodation total.
                        if (pRes.AccommodationTotal > decimal.Zero && (pRes.DepositTotal != decimal.Zero))
                        {
                            string _channel = SdlChannels.GetChannelName(pRes.ChannelID);

                            SdlTransaction _recTran = new SdlTransaction();
                            _recTran.DateEffective = pRes.DateArrival;
                            _recTran.ChannelID = pRes.ChannelID;
                            _recTran.VenueID = pRes.VenueID;
                            _recTran.Row_ReservationID = pRes.Row_ReservationID;
                            _recTran.PaymentTypeID = (int)SdlTransaction.PaymentTypes.InternetCC;
                            _recTran.OnAccount = false;
                            // The comment reads "Deposit - Internet Payment", with the channel
                            // name in brackets when one is known.
                            _recTran.Comments = "Deposit - " + SdlTransaction.GetPaymentTypeText((int)SdlTransaction.PaymentTypes.InternetCC);
                            if (!string.IsNullOrEmpty(_channel))
                                _recTran.Comments += " (" + _channel + ")";

                            // A positive deposit; Save negates it because the payment type is set,
                            // which gives the guest a credit.
                            _recTran.Amount = pRes.DepositTotal;
                            // The tax rate is 0 and balances are not updated per row; the single
                            // UpdateBalances at the end covers every row.
                            _recTran.Save(0, true, false, true);
                        }
                    }
                }

                // Without rate details nothing else is charged, including add-ons and commission.
                if (pRes.RateDetails != null && pRes.RateDetails.Count > 0)
                {
                    // Reloads the venue when the one passed in has no id.
                    if (pVenue.VenueID <= 0)
                        pVenue = SdlVenues.getAPIVenue(pRes.VenueID);

                    float taxPerc = 0;
                    // The room type name is looked up once and reused in every rate entry's
                    // description.
                    string prodDesc = SdlRoomType.getProductTypeName(pRes.ProductID, pRes.VenueID, -1);
                    // One accommodation row is written per rate entry, each for one night, so a
                    // stay of n nights needs n entries.
                    foreach (rateInfo ri in pRes.RateDetails)
                    {
                        taxPerc = 0;
                        // Tax applies only when the venue uses tax and the rate carries an
                        // after-tax price, because the stored amount is treated as tax-inclusive.
                        if (pVenue.UseTax && ri.AmountAfterTax > decimal.Zero)
                            taxPerc = (float)pVenue.TaxPercentage;

                        // The after-tax price wins when present; otherwise the before-tax price is
                        // charged with a tax rate of 0.
                        decimal amount = (ri.AmountAfterTax > decimal.Zero) ? ri.AmountAfterTax : ri.AmountBeforeTax;

                        SdlTransaction tran = new SdlTransaction();
                        tran.DateEffective = ri.EffectiveDate;
                        tran.ChannelID = pRes.ChannelID;
                        tran.VenueID = pRes.VenueID;
                        tran.Row_ReservationID = pRes.Row_ReservationID;
                        tran.Original_Row_ReservationID = pRes.Row_ReservationID;
                        // Builds text such as "Room for 1 night @ R450.00 pupn", using the venue's
                        // currency symbol.
                        tran.Comments = prodDesc + " for " +
                            _nights.ToString() + " " + (_nights > 1 ? "nights" : "night") +
                            " @ " + pVenue.CRSLITECurrencySymbol + amount.ToString("0.00") + " pupn";
                        tran.Quantity = (Int16)_nights;
                        tran.ProductID = pRes.ProductID;
                        tran.UnitPrice = amount;
                        tran.Amount = amount * (decimal)_nights;
                        tran.IsAccommodation = true;
                        // Guest-paid unless a payer other than "<Guest>" is named.
                        tran.OnAccount = (!string.IsNullOrEmpty(pRes.PayByName) && pRes.PayByName != "<Guest>");
                        // generateRoomTranLevies reads this venue rate, and Save then replaces it
                        // with taxPerc. An entry without an after-tax price is therefore saved at
                        // 0% even for a taxed venue.
                        tran.TaxPerc = pVenue.UseTax ? pVenue.TaxPercentage : 0f;
                        tran.RateNameID = pRes.RateNameID;
                        tran.Nights = (Int16)_nights;
                        // Stores the venue's Levy 1 rule on the row, so Save writes this value
                        // instead of looking it up.
                        tran.LevyRule = pVenue.Levy1RateType;
                        // -2 is a marker that Save lets through its clamp on head counts.
                        tran.Adults = -2;

                        // Levies use the venue's own names, percentages and rule types, not
                        // caller-supplied ones.
                        generateRoomTranLevies(ref tran, pVenue.Levy1Name, pVenue.Levy2Name, (float)pVenue.Levy1Percentage, (float)pVenue.Levy2Percentage, pVenue.Levy1RateType, pVenue.Levy2RateType);
                        // Balances wait for the single UpdateBalances at the end of the method.
                        tran.Save(taxPerc, true, false, true);
                    }

                    if (!pIsFromPMS)
                    {
                        // The add-on set is replaced only when the booking carries add-ons; an
                        // empty list leaves existing add-on rows alone.
                        if (pRes.AddOns != null && pRes.AddOns.Count > 0)
                        {
                            // Existing add-on rows are cancelled first, so a changed booking does
                            // not end up with two sets of add-ons.
                            SdlTransaction.CancelAddOnProducts(pRes.Row_ReservationID, pRes.VenueID);
                            // Each add-on is charged in turn by ChargeAddonTrans, which may write
                            // one row or one per night.
                            foreach (SdlReservation.AddOn _addOn in pRes.AddOns)
                            {
                                ChargeAddonTrans(pVenue, pRes, _addOn);
                            }
                        }
                    }

                    if (!pIsFromPMS)
                    {
                        // Commission is raised automatically only for these two channels.
                        if (pRes.ChannelID == (int)SdlDB.ChannelID.AirBNB || pRes.ChannelID == (int)SdlDB.ChannelID.BookingCom)
                        {
                            // Group bookings are charged to the group id. The base is the
                            // reservation's accommodation total, which ChargeCommission swaps for
                            // the deposit on the venue's own website channel.
                            ChargeCommission(pRes, (pRes.CRS_GroupID > 0) ? pRes.CRS_GroupID : pRes.Row_ReservationID, pRes.AccommodationTotal, pVenue.UseTax ? pVenue.TaxPercentage : 0f, false);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Logged and swallowed. A failure part-way through leaves every row already saved
                // in place.
                SdlDB.WriteLog(ex, pVenue.VenueID, SdlDB.LogType.System);
            }

            UpdateBalances(pRes.Row_ReservationID);
        }

        /// <summary>
        /// Writes the add-on rows for one add-on. An add-on whose name cannot be found is skipped.
        /// </summary>
        public static void ChargeAddonTrans(SdlVenues.APIVenue pVenue, SdlReservation pRes, SdlReservation.AddOn pAddOn)
        {
            // A positive productID on the add-on is used directly; otherwise the product is looked
            // up by the add-on's name for the venue.
            int productID = (pAddOn.productID > 0) ? pAddOn.productID : SdlProduct.GetAddOnProductID(pAddOn.name, pRes.VenueID);
            string _prodName = pAddOn.name;

            // An add-on with no name but a known product takes the product's name.
            if (string.IsNullOrEmpty(_prodName) && pAddOn.productID > 0)
            {
                _prodName = SdlProduct.GetAddOnProductName(pAddOn.productID, pRes.VenueID);
            }

            // Nothing is written when no name can be found.
            if (string.IsNullOrEmpty(_prodName))
            {
                return;
            }

            // Starts from the venue's tax setting; only Internet-type products can turn it off.
            bool taxed = pVenue.UseTax;
            if (taxed)
            {
                // A null product type leaves the add-on taxed exactly as the venue is.
                string prodType = SdlProduct.GetAddOnProductType(productID, pRes.VenueID);
                if (prodType != null)
                {
                    // Products of type "Internet" are taxed only when the venue sets
                    // SetIntCatTaxed.
                    taxed = (prodType != "Internet") || pVenue.SetIntCatTaxed;
                }
            }

            DateTime effectiveDate = pRes.DateArrival;
            // DateTime.MinValue marks an add-on with no date of its own, which then starts on the
            // arrival date.
            if (pAddOn.EffectiveDate > DateTime.MinValue)
                effectiveDate = pAddOn.EffectiveDate;

            // The loop runs once per night. Price modes 0, 1, 2 and 5 charge only on the first
            // night; modes 3, 4 and 6 charge every night; modes 2, 4 and 6 multiply by persons.
            // Any other mode charges every night with a quantity of 1.
            for (int i = 0; i < pAddOn.nights; i++)
            {
                SdlTransaction sdlTran = new SdlTransaction();
                // One row per night from the start date. For example, three nights from the 10th
                // give rows dated the 10th, 11th and 12th for the per-night modes.
                sdlTran.DateEffective = effectiveDate.AddDays(i).Date;
                sdlTran.ChannelID = pRes.ChannelID;
                sdlTran.VenueID = pRes.VenueID;
                // For this channel, add-ons of a group booking are charged to the group master.
                sdlTran.Row_ReservationID = ((pRes.ChannelID == (int)SdlDB.ChannelID.BookingCom) && pRes.CRS_GroupID > 0) ? pRes.CRS_GroupID : pRes.Row_ReservationID;
                // Keeps the booking's own id as the origin, which CancelAddOnProducts later
                // filters on.
                sdlTran.Original_Row_ReservationID = pRes.Row_ReservationID;
                sdlTran.Comments = _prodName;
                sdlTran.OnAccount = (!string.IsNullOrEmpty(pRes.PayByName) && pRes.PayByName != "<Guest>");
                sdlTran.TaxPerc = taxed ? pVenue.TaxPercentage : 0f;
                sdlTran.ProductID = productID;
                // The add-on's package id is stored as the rate name, so accomReCharge and the
                // transfer methods treat the row as a package row.
                sdlTran.RateNameID = pAddOn.PackageID;
                sdlTran.Quantity = 1;

                switch (pAddOn.price_mode)
                {
                    case 0:
                        // continue skips the rest of the loop body, including the save, for every
                        // night after the first.
                        if (i > 0)
                        {
                            continue;
                        }
                        sdlTran.Quantity = 1;
                        break;

                    case 1:
                        if (i > 0)
                        {
                            continue;
                        }
                        sdlTran.Quantity = 1;
                        break;

                    case 2:
                        if (i > 0)
                        {
                            continue;
                        }
                        // Mode 2 charges the person count once, on the first night only.
                        sdlTran.Quantity = (short)pAddOn.persons;
                        break;

                    case 3:
                        sdlTran.Quantity = 1;
                        break;

                    case 4:
                        sdlTran.Quantity = (short)pAddOn.persons;
                        break;

                    case 5:
                        if (i > 0)
                        {
                            continue;
                        }
                        sdlTran.Quantity = 1;
                        break;

                    case 6:
                        sdlTran.Quantity = (short)pAddOn.persons;
                        break;
                }

                // The add-on's price per unit is used as given; Save derives the tax from the
                // amount.
                sdlTran.UnitPrice = pAddOn.price_per_unit;
                // For example, 3 persons at 150 give an amount of 450 for that night.
                sdlTran.Amount = sdlTran.UnitPrice * sdlTran.Quantity;

                // Balances are not refreshed here; the caller refreshes them once afterwards.
                sdlTran.Save(taxed ? pVenue.TaxPercentage : 0f, true, pUpdateBalances: false, pSetWebUpdated: true);
            }
        }

        /// <summary>
        /// When pDoGroup is true, this cancels the rows charged to the reservation; otherwise it
        /// cancels the rows that originated from it. Accommodation rows and package rows
        /// (non-accommodation rows with a rate name) are both cancelled.
        /// </summary>
        private static void accomReCharge(int pRow_ResID, int pActiveUserID, bool pDoGroup)
        {
            // Loaded from either the charged or the originating reservation, as the summary above
            // describes.
            SdlTransaction[] _trans = null;
            if (pDoGroup)
            {
                _trans = SdlTransaction.GetResTrans(pRow_ResID);
            }
            else
            {
                _trans = SdlTransaction.GetOriginalResTrans(pRow_ResID);
            }

            if (_trans != null)
            {
                foreach (SdlTransaction _tran in _trans)
                {
                    // The IsAccommodation test inside the OR is always true where it is reached,
                    // so the condition picks accommodation rows or rows with a positive rate name.
                    if (_tran.IsAccommodation || (!_tran.IsAccommodation && _tran.RateNameID > 0))
                    {
                        // This overload also reverses commission and checks for invoices, so
                        // invoiced rows are left as they are and their cancel returns false.
                        _tran.CancelTransaction("Accommodation Recharged", pActiveUserID, true);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels every active commission row for the originating reservation, not only the rows
        /// linked to pTranID.
        /// </summary>
        private void reverseCommission(int pTranID, int pOriginal_Row_ReservationID, string pReason, int pActiveUserID, bool pSetWebUpdated)
        {
            // Loads every active commission row of the originating reservation; pTranID only has
            // to be positive.
            SdlTransaction[] _commTrans = SdlTransaction.GetTranCommissionAndLevies(pTranID, pOriginal_Row_ReservationID);
            if (_commTrans != null)
            {
                foreach (SdlTransaction _t in _commTrans)
                {
                    // Commission rows saved by ChargeCommission are not accommodation, so
                    // cancelling them does not reverse commission again.
                    _t.CancelTransaction(pReason, pActiveUserID, pSetWebUpdated);
                }
            }
        }

        /// <summary>
        /// Charges one reservation in a fixed order. It stops on invoiced accommodation, cancels
        /// earlier accommodation and package rows, saves package rows, saves room rows for the rate
        /// type, and then raises commission on the total of what was saved.
        /// </summary>
        private static void generateRoomCharges(SdlReservation pRes,
            bool pBookedByGuest,
            bool pOnAccount,
            bool pIsLiteChannel,
            int pVenueID,
            int pChannelID,
            int pUserID,
            float pCommTax,
            float pAccomTax,
            string pLevy1Name,
            string pLevy2Name,
            float pLevy1Percentage,
            float pLevy2Percentage,
            int pLevy1RateType,
            int pLevy2RateType,
            string pCurrSymbol,
            bool pDoGroup,
            out string msg,
            string child1 = "",
            string child2 = "",
            string child3 = "")
        {
            // msg stays empty unless the invoice check blocks the run.
            msg = "";
            bool _success = true;

            // Invoiced accommodation blocks recharging, because invoiced rows cannot be cancelled
            // and the recharge would then add duplicates.
            if (SdlReservation.AccommInvoiced(pRes.Row_ReservationID, true))
            {
                // The message names a group when the reservation belongs to one, otherwise the
                // single reservation.
                if (pRes.CRS_GroupID > 0)
                {
                    msg = "There are transactions that are invoiced for this group.\nPlease cancel invoice/s first...";
                    return;
                }
                else
                {
                    msg = "There are transactions that are invoiced for this reservation.\nPlease cancel invoice/s first...";
                    return;
                }
            }


            // Existing accommodation is cancelled before new charges are written, so running this
            // again replaces the charges instead of doubling them.
            accomReCharge(pRes.Row_ReservationID, pUserID, pDoGroup);

            // Defaults to the reservation's own row.
            int _chargeTo_Row_ReservationID = pRes.Row_ReservationID;
            // Group members that charge the master room have their rows written against the master
            // while keeping their own originating id.
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                _chargeTo_Row_ReservationID = pRes.CRS_GroupID;

            // Level 1 Charges
            decimal _total = 0;
            decimal _unitPrice = 0;

            // Package totals per guest band, kept so that a package-inclusive rate can take them
            // back off the room price.
            decimal _adultPkgTotals = 0;
            decimal _child1PkgTotals = 0;
            decimal _child2PkgTotals = 0;
            decimal _child3PkgTotals = 0;

            // Packages are looked for only when a rate name is set.
            if (pRes.RateNameID > 0)
            {
                // Rates are loaded for the arrival month only, and every price below is read at
                // the arrival day, so a stay crossing a month end still uses arrival-day prices.
                SdhRate rate = new SdhRate(pVenueID, pChannelID, pRes.DateArrival.Month, pRes.DateArrival.Year, pRes.RateNameID);
                // The first rate value decides whether the rate is a package rate at all; each
                // value is then checked again inside the loop.
                if (rate.mRateVals != null && rate.mRateVals[0].mIsPackage)
                {
                    decimal _pkgPrice = 0;
                    string _desc;
                    int _pkgQty;
                    // Only active package values with a product are charged.
                    foreach (SdhRate.RateValues rates in rate.mRateVals)
                    {
                        if (rates.mProductID > 0 && rates.mIsActive && rates.mIsPackage)
                        {
                            // Package prices and quantities are indexed by the arrival day of the
                            // month. A quantity of 0 means one per night. For example, arriving on
                            // the 5th reads index 4.
                            _pkgQty = (rates.mQuantity[pRes.DateArrival.Day - 1] == 0) ? (pRes.DateDeparture - pRes.DateArrival).Days : rates.mQuantity[pRes.DateArrival.Day - 1];
                            if (rates.mRateType == 0) //Per Unit
                            {
                                // Per-unit packages carry no head counts on the row.
                                _unitPrice = rates.mUnit[pRes.DateArrival.Day - 1];
                                _desc = "";
                                _adultPkgTotals += (_unitPrice * _pkgQty);
                                _pkgPrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                    _desc, _pkgQty, _unitPrice, rates.mProductID, 0, 0, 0, 0);
                            }
                            else
                            {
                                if (pRes.Adults > 0)
                                {
                                    _unitPrice = rates.mAdultpp[pRes.DateArrival.Day - 1];
                                    _desc = " - per Adult";
                                    // Per-person totals multiply by the head count. For example, 2
                                    // adults at 150 for 3 nights add 900.
                                    _adultPkgTotals += (_unitPrice * _pkgQty * pRes.Adults);
                                    _pkgPrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                        _desc, _pkgQty * pRes.Adults, _unitPrice, rates.mProductID, (Int16)pRes.Adults, 0, 0, 0);
                                }
                                if (pRes.Child1 > 0)
                                {
                                    _unitPrice = rates.mChild1pp[pRes.DateArrival.Day - 1];
                                    // Uses the caller's label for the child band when one is
                                    // given, else "child".
                                    _desc = " - per " + (string.IsNullOrEmpty(child1) ? "child" : child1);
                                    _child1PkgTotals += (_unitPrice * _pkgQty * pRes.Child1);
                                    _pkgPrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                        _desc, _pkgQty * pRes.Child1, _unitPrice, rates.mProductID, 0, (Int16)pRes.Child1, 0, 0);
                                }

                                if (pRes.Child2 > 0)
                                {
                                    _unitPrice = rates.mChild2pp[pRes.DateArrival.Day - 1];
                                    _desc = " - per " + (string.IsNullOrEmpty(child2) ? "child" : child2);
                                    _child2PkgTotals += (_unitPrice * _pkgQty * pRes.Child2);
                                    _pkgPrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                        _desc, _pkgQty * pRes.Child2, _unitPrice, rates.mProductID, 0, 0, (Int16)pRes.Child2, 0);
                                }

                                if (pRes.Child3 > 0)
                                {
                                    _unitPrice = rates.mChild3pp[pRes.DateArrival.Day - 1];
                                    _desc = " - per " + (string.IsNullOrEmpty(child3) ? "child" : child3);
                                    _child3PkgTotals += (_unitPrice * _pkgQty * pRes.Child3);
                                    _pkgPrice += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                        _desc, _pkgQty * pRes.Child3, _unitPrice, rates.mProductID, 0, 0, 0, (Int16)pRes.Child3);
                                }
                            }
                        }
                    }

                    // _success is never set to false, so package prices are always included in the
                    // commission base.
                    if (_success)
                        _total += _pkgPrice;
                }
            }

            // Nights are counted from the date parts only. For example, arriving on the 5th at
            // 14:00 and leaving on the 8th at 10:00 gives 3.
            int _nights = (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days;
            // The rate type chooses which of the three room-charge branches below runs.
            SdlDB.RateTypeConsts _rateType = SdhRate.getRateType(pRes.ProductTypeID, pRes.RateNameID, pRes.DateArrival, pVenueID, pChannelID, pIsLiteChannel);
            // Package-inclusive rates have the package totals worked out above taken off the room
            // price.
            bool isPackageInclusive = SdhRateNames.IsPackageInclusive(pVenueID, pRes.RateNameID);
            SdhRatePrices.RatePrices _prices = SdhRatePrices.getAveragePrice(pRes.DateArrival, pRes.DateDeparture, pRes.RateNameID, pVenueID, pChannelID, pRes.ProductTypeID, false, !isPackageInclusive);

            // With a per-unit rate type but no per-unit price, control falls through to the final
            // branch and charges adults from the per-adult prices, while children are still
            // skipped.
            if (_rateType == SdlDB.RateTypeConsts.perUnit && pRes.PricePerDayUnit > decimal.Zero)
            {
                if (isPackageInclusive)
                {
                    // A package-inclusive rate takes the nightly package cost out of the room
                    // price, so the guest is not charged twice. For example, an average of 1000
                    // with 600 of packages over 3 nights gives 800 per night.
                    _unitPrice = _prices.AdultAccomodationOnlyPrice - (_adultPkgTotals / (decimal)_nights);
                    if (pRes.Child1 > 0 && _child1PkgTotals > decimal.Zero)
                        _unitPrice = _unitPrice - (_child1PkgTotals / (decimal)_nights);

                    if (pRes.Child2 > 0 && _child2PkgTotals > decimal.Zero)
                        _unitPrice = _unitPrice - (_child2PkgTotals / (decimal)_nights);

                    if (pRes.Child3 > 0 && _child3PkgTotals > decimal.Zero)
                        _unitPrice = _unitPrice - (_child3PkgTotals / (decimal)_nights);
                }
                else
                {
                    // Without packages, the averaged adult price is charged as it stands.
                    _unitPrice = _prices.AdultAccomodationOnlyPrice;
                }

                // The returned amount includes any subtotal levy and is added to the commission
                // base.
                _total += saveRoomCharge(_unitPrice, 0, 0, 0, 0, _nights, true, pRes.DateArrival,
                   _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
            }
            else if (_rateType == SdlDB.RateTypeConsts.perPerson)
            {
                // No adults means no adult row for a per-person rate; children are handled further
                // down.
                if (pRes.Adults > 0)
                {
                    if (isPackageInclusive)
                    {
                        // Division runs before subtraction, so the nightly package cost is shared
                        // across the adults. For example, 600 over 3 nights for 2 adults takes 100
                        // off each person's nightly price.
                        _unitPrice = _prices.AdultAccomodationOnlyPrice - (_adultPkgTotals / (decimal)_nights) / (decimal)pRes.Adults;
                    }
                    else
                        _unitPrice = _prices.AdultAccomodationOnlyPrice;

                    _total += saveRoomCharge(_unitPrice, pRes.Adults, 0, 0, 0, _nights, false, pRes.DateArrival,
                   _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
                }
            }
            else
            {
                // The remaining rate types price by how many adults share, using the reservation's
                // own stored prices rather than the averaged ones.
                if (pRes.Adults > 0 && pRes.RateNameID > 0)
                {
                    // Prices are per person per night for the number of adults. Nine or more
                    // adults use the 9+ price.
                    switch (pRes.Adults)
                    {
                        case 1:
                            _unitPrice = pRes.PricePerDaySingle;
                            break;

                        case 2:
                            _unitPrice = pRes.PricePerDaySharing;
                            break;

                        case 3:
                            _unitPrice = pRes.PricePerDayExtraAdult;
                            break;

                        case 4:
                            _unitPrice = pRes.PricePerDayAdult4;
                            break;

                        case 5:
                            _unitPrice = pRes.PricePerDayAdult5;
                            break;

                        case 6:
                            _unitPrice = pRes.PricePerDayAdult6;
                            break;

                        case 7:
                            _unitPrice = pRes.PricePerDayAdult7;
                            break;

                        case 8:
                            _unitPrice = pRes.PricePerDayAdult8;
                            break;

                        default:
                            _unitPrice = pRes.PricePerDayAdult9p;
                            break;
                    }

                    if (isPackageInclusive)
                    {
                        // Same per-adult package deduction as in the per-person branch.
                        _unitPrice = _unitPrice - (_adultPkgTotals / (decimal)_nights) / (decimal)pRes.Adults;
                    }

                    _total += saveRoomCharge(_unitPrice, pRes.Adults, 0, 0, 0, _nights, false, pRes.DateArrival,
                    _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
                }
            }

            _unitPrice = 0;
            // Per-unit rates already cover children, so children are charged separately only on
            // per-person rates.
            if (_rateType != SdlDB.RateTypeConsts.perUnit)
            {
                // A child band is charged only when it has guests and a positive stored price, but
                // the amount comes from the averaged price.
                if (pRes.Child1 > 0 && pRes.PricePerDayChild1 > decimal.Zero)
                {
                    if (isPackageInclusive)
                    {
                        // For example, 300 of package over 3 nights for 2 children takes 50 off
                        // each child's nightly price.
                        _unitPrice = _prices.Child1AccomodationOnlyPrice - (_child1PkgTotals / (decimal)_nights) / (decimal)pRes.Child1;
                    }
                    else
                        _unitPrice = _prices.Child1AccomodationOnlyPrice;

                    _total += saveRoomCharge(_unitPrice, 0, pRes.Child1, 0, 0, _nights, false, pRes.DateArrival,
                       _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                }

                if (pRes.Child2 > 0 && pRes.PricePerDayChild2 > decimal.Zero)
                {
                    if (isPackageInclusive)
                    {
                        _unitPrice = _prices.Child2AccomodationOnlyPrice - (_child2PkgTotals / (decimal)_nights) / (decimal)pRes.Child2;
                    }
                    else
                        _unitPrice = _prices.Child2AccomodationOnlyPrice;

                    _total += saveRoomCharge(_unitPrice, 0, 0, pRes.Child2, 0, _nights, false, pRes.DateArrival,
                       _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                }

                if (pRes.Child3 > 0 && pRes.PricePerDayChild3 > decimal.Zero)
                {
                    if (isPackageInclusive)
                    {
                        _unitPrice = _prices.Child3AccomodationOnlyPrice - (_child3PkgTotals / (decimal)_nights) / (decimal)pRes.Child3;
                    }
                    else
                        _unitPrice = _prices.Child3AccomodationOnlyPrice;

                    _total += saveRoomCharge(_unitPrice, 0, 0, 0, pRes.Child3, _nights, false, pRes.DateArrival,
                       _chargeTo_Row_ReservationID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                }
            }

            // Level 2 Charges - Commissions
            ChargeCommission(pRes, _chargeTo_Row_ReservationID, _total, pCommTax, pIsLiteChannel);
        }

        /// <summary>
        /// Saves one package row and returns its amount, or 0 when the save fails.
        /// </summary>
        private static decimal chargePackageProduct(SdlReservation pRes,
            int pUserID,
            bool pOnAccount,
            float pTaxPerc,
            float pLevy1Percentage,
            float pLevy2Percentage,
            int pLevy1RateType,
            int pLevy2RateType,
            string pDescription,
            int pQuantity,
            decimal pPrice,
            int pProductID,
            Int16 pAdults,
            Int16 pChild1,
            Int16 pChild2,
            Int16 pChild3)
        {

            // The product's settings decide whether each levy applies and whether the package is
            // taxed.
            SdlProduct.PackageProduct _package = SdlProduct.GetPackageProduct(pProductID);

            int _chargeTo_Row_ReservationID = pRes.Row_ReservationID;
            // Same charge-to rule as the room rows.
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                _chargeTo_Row_ReservationID = pRes.CRS_GroupID;

            SdlTransaction _prodTran = new SdlTransaction();
            _prodTran.DateEffective = pRes.DateArrival;
            _prodTran.ChannelID = pRes.ChannelID;
            _prodTran.VenueID = pRes.VenueID;
            _prodTran.Comments = _package.Description + pDescription;
            _prodTran.Quantity = (Int16)pQuantity;
            _prodTran.ProductID = pProductID;
            _prodTran.UserID = pUserID;
            // Price × quantity, for example 150 × 6 = 900. UnitPrice is left for Save to derive.
            _prodTran.Amount = pPrice * (decimal)_prodTran.Quantity;
            _prodTran.OnAccount = pOnAccount;
            _prodTran.RateNameID = pRes.RateNameID;
            _prodTran.Adults = pAdults;
            _prodTran.Child1 = pChild1;
            _prodTran.Child2 = pChild2;
            _prodTran.Child3 = pChild3;
            _prodTran.Row_ReservationID = _chargeTo_Row_ReservationID;
            _prodTran.Original_Row_ReservationID = pRes.Row_ReservationID;

            // Zero amounts and rows without a product skip the levy work but still go to Save.
            if (_prodTran.Amount != decimal.Zero && _prodTran.ProductID > 0)
            {
                // calc levies
                if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                {
                    if (_package.Levy1Applied || _package.Levy2Applied)
                    {
                        // Tax takes part in the net step only for taxed packages.
                        float _taxPerc = (_package.Taxed) ? pTaxPerc : 0f;
                        double _levyPercTotal = 0;
                        if (pLevy1Percentage > 0 && _package.Levy1Applied && (_prodTran.Amount >= 0))
                        {
                            // The percentage is stored first and then replaced by the actual
                            // amount for the two rate types that work on the amount directly.
                            // Negative amounts carry no levy.
                            _prodTran.Levy1Total = (decimal)pLevy1Percentage;
                            switch (pLevy1RateType)
                            {
                                case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                                    // For example, 900 at 2% gives 18.
                                    _prodTran.Levy1Total = (_prodTran.Amount * _prodTran.Levy1Total) / 100;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                                    // The percentage is collected for the tax-inclusive net step
                                    // below.
                                    _levyPercTotal += pLevy1Percentage;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                                    _prodTran.Levy1Total = (_prodTran.Amount * _prodTran.Levy1Total) / 100;
                                    break;
                            }
                        }

                        if (pLevy2Percentage > 0 && _package.Levy2Applied && (_prodTran.Amount >= 0))
                        {
                            _prodTran.Levy2Total = (decimal)pLevy2Percentage;
                            switch (pLevy2RateType)
                            {
                                case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                                    _prodTran.Levy2Total = (_prodTran.Amount * _prodTran.Levy2Total) / 100;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                                    _levyPercTotal += pLevy2Percentage;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                                    _prodTran.Levy2Total = (_prodTran.Amount * _prodTran.Levy2Total) / 100;
                                    break;
                            }
                        }

                        // Only Levy 1's rate type selects the final step, so both levies follow
                        // it. A tax-inclusive amount is first reduced to its net value. For
                        // example, 1150 with a 1% levy and 14% tax: 1150 − 1150 × 15 / 115 = 1000,
                        // so Levy 1 is 10.00.
                        if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercUnitOffering)
                        {
                            decimal _taxNet = _prodTran.Amount;
                            _levyPercTotal += _taxPerc;
                            _taxNet = _prodTran.Amount - (_prodTran.Amount * Convert.ToDecimal(_levyPercTotal)) / Convert.ToDecimal(_levyPercTotal + 100.0);
                            if (pLevy1Percentage > 0 && _package.Levy1Applied)
                            {
                                _prodTran.Levy1Total = (_taxNet * (decimal)pLevy1Percentage) / 100;
                            }

                            if (pLevy2Percentage > 0 && _package.Levy2Applied)
                            {
                                _prodTran.Levy2Total = (_taxNet * (decimal)pLevy2Percentage) / 100;
                            }
                        }
                        else if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercSubTotal)
                        {
                            // For FlatPercSubTotal the levies are added on top of the amount. For
                            // example, 1000 with a levy of 10 becomes 1010.
                            _prodTran.Amount += _prodTran.LevyTotal;
                        }
                    }
                }
            }

            // Saved at the package's tax rate. Save then works out UnitPrice and tax from the
            // amount after levies.
            if (_prodTran.Save((_package.Taxed) ? pTaxPerc : 0f))
                return _prodTran.Amount;

            // Zero when Save returns false, so a refused package adds nothing to the commission
            // base.
            return 0;
        }

        /// <summary>
        /// Builds the same package row as chargePackageProduct but does not save it, and leaves the
        /// head counts unset.
        /// </summary>
        private static SdlTransaction getPackageProductTrans(SdlReservation pRes,
           int pUserID,
           bool pOnAccount,
           float pTaxPerc,
           float pLevy1Percentage,
           float pLevy2Percentage,
           int pLevy1RateType,
           int pLevy2RateType,
           string pDescription,
           int pQuantity,
           decimal pPrice,
           int pProductID)
        {
            // Repeats chargePackageProduct's lookup and levy rules line for line, so previews
            // match saved rows only while the two stay the same.
            SdlProduct.PackageProduct _package = SdlProduct.GetPackageProduct(pProductID);

            int _chargeTo_Row_ReservationID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                _chargeTo_Row_ReservationID = pRes.CRS_GroupID;

            SdlTransaction _prodTran = new SdlTransaction();
            _prodTran.DateEffective = pRes.DateArrival;
            _prodTran.ChannelID = pRes.ChannelID;
            _prodTran.VenueID = pRes.VenueID;
            _prodTran.Comments = _package.Description + pDescription;
            _prodTran.Quantity = (Int16)pQuantity;
            _prodTran.ProductID = pProductID;
            _prodTran.UserID = pUserID;
            _prodTran.Amount = pPrice * (decimal)_prodTran.Quantity;
            _prodTran.OnAccount = pOnAccount;
            _prodTran.RateNameID = pRes.RateNameID;
            // Charged to the master when the group charges the master room, as in
            // chargePackageProduct.
            _prodTran.Row_ReservationID = _chargeTo_Row_ReservationID;
            _prodTran.Original_Row_ReservationID = pRes.Row_ReservationID;

            if (_prodTran.Amount != decimal.Zero && _prodTran.ProductID > 0)
            {
                // calc levies
                if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                {
                    if (_package.Levy1Applied || _package.Levy2Applied)
                    {
                        float _taxPerc = (_package.Taxed) ? pTaxPerc : 0f;
                        double _levyPercTotal = 0;
                        if (pLevy1Percentage > 0 && _package.Levy1Applied && (_prodTran.Amount >= 0))
                        {
                            _prodTran.Levy1Total = (decimal)pLevy1Percentage;
                            switch (pLevy1RateType)
                            {
                                case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                                    _prodTran.Levy1Total = (_prodTran.Amount * _prodTran.Levy1Total) / 100;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                                    _levyPercTotal += pLevy1Percentage;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                                    _prodTran.Levy1Total = (_prodTran.Amount * _prodTran.Levy1Total) / 100;
                                    break;
                            }
                        }

                        if (pLevy2Percentage > 0 && _package.Levy2Applied && (_prodTran.Amount >= 0))
                        {
                            _prodTran.Levy2Total = (decimal)pLevy2Percentage;
                            switch (pLevy2RateType)
                            {
                                case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                                    _prodTran.Levy2Total = (_prodTran.Amount * _prodTran.Levy2Total) / 100;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                                    _levyPercTotal += pLevy2Percentage;
                                    break;

                                case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                                    _prodTran.Levy2Total = (_prodTran.Amount * _prodTran.Levy2Total) / 100;
                                    break;
                            }
                        }

                        if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercUnitOffering)
                        {
                            decimal _taxNet = _prodTran.Amount;
                            _levyPercTotal += _taxPerc;
                            _taxNet = _prodTran.Amount - (_prodTran.Amount * Convert.ToDecimal(_levyPercTotal)) / Convert.ToDecimal(_levyPercTotal + 100.0);
                            if (pLevy1Percentage > 0 && _package.Levy1Applied)
                            {
                                _prodTran.Levy1Total = (_taxNet * (decimal)pLevy1Percentage) / 100;
                            }

                            if (pLevy2Percentage > 0 && _package.Levy2Applied)
                            {
                                _prodTran.Levy2Total = (_taxNet * (decimal)pLevy2Percentage) / 100;
                            }
                        }
                        else if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercSubTotal)
                        {
                            _prodTran.Amount += _prodTran.LevyTotal;
                        }
                    }
                }
            }

            // Returned unsaved, with TransactionID -1 and UnitPrice derived only when it is first
            // read.
            return _prodTran;
        }

        /// <summary>
        /// Builds the row through getRoomCharge and saves it at the accommodation tax rate.
        /// </summary>
        private static decimal saveRoomCharge(decimal pUnitPrice, Int16 pAdults, Int16 pChild1, Int16 pChild2, Int16 pChild3, int pNights,
            bool pPerUnit, DateTime pDateArrival,
            int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax,
            string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol,
            string child1 = "",
            string child2 = "",
            string child3 = "")
        {
            // Returns the amount after levies. The amount is returned even when the save fails.
            SdlTransaction _tran = getRoomCharge(pUnitPrice, pAdults, pChild1, pChild2, pChild3, pNights,
            pPerUnit, pDateArrival,
            pChargeTo_Row_ReservationID, pOriginal_Row_ReservationID, pProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax,
            pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRateNameID, pCurrSymbol, child1, child2, child3);

            _tran.Save(pAccomTax);
            return _tran.Amount;
        }

        /// <summary>
        /// Builds an accommodation row without saving it. The amount is the unit price × persons ×
        /// nights, and the quantity is nights × persons. For example, 3 nights for 2 adults at 500
        /// gives 3000 with a quantity of 6. A per-unit row has a quantity of 0 here, which Save
        /// turns into 1.
        /// </summary>
        private static SdlTransaction getRoomCharge(decimal pUnitPrice, Int16 pAdults, Int16 pChild1, Int16 pChild2, Int16 pChild3, int pNights,
            bool pPerUnit, DateTime pDateArrival,
            int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax,
            string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol,
            string child1 = "",
            string child2 = "",
            string child3 = "")
        {
            // _suffix names who is charged and _suffix2 the pricing basis.
            string _suffix = "";
            string _suffix2 = "";
            decimal _total = pUnitPrice;
            // Per-unit rows keep the unit price as the nightly total.
            if (pPerUnit)
                _suffix2 = "pupn";
            else
            {
                // Only the first non-zero band is described and priced; the callers pass one band
                // per call.
                if (pAdults > 0)
                {
                    _total = (decimal)pAdults * pUnitPrice;
                    _suffix = " for " + pAdults.ToString() + " " + (pAdults > 1 ? "adults" : "adult");
                    // 1 adult is "single", 2 is "sharing", and 3 or more is plain.
                    if (pAdults == 1)
                        _suffix2 = "pppn single";
                    else if (pAdults == 2)
                        _suffix2 = "pppn sharing";
                    else if (pAdults >= 3)
                        _suffix2 = "pppn";
                }
                else if (pChild1 > 0)
                {
                    _total = (decimal)pChild1 * pUnitPrice;
                    _suffix = " for " + pChild1.ToString() + " " + (string.IsNullOrEmpty(child1) ? (pChild1 > 1 ? "children" : "child") : child1);
                    _suffix2 = "pppn";
                }
                else if (pChild2 > 0)
                {
                    _total = (decimal)pChild2 * pUnitPrice;
                    _suffix = " for " + pChild2.ToString() + " " + (string.IsNullOrEmpty(child2) ? (pChild2 > 1 ? "children" : "child") : child2);
                    _suffix2 = "pppn";
                }
                else if (pChild3 > 0)
                {
                    _total = (decimal)pChild3 * pUnitPrice;
                    _suffix = " for " + pChild3.ToString() + " " + (string.IsNullOrEmpty(child3) ? (pChild3 > 1 ? "children" : "child") : child3);
                    _suffix2 = "pppn";
                }
            }

            // Builds text such as " for 2 adults for 3 nights @ R500.00 pppn sharing".
            _suffix = _suffix + " for " + pNights.ToString() + " " + (pNights > 1 ? "nights" : "night") + " @ " + pCurrSymbol + pUnitPrice.ToString("0.00") + " " + _suffix2;
            // Nightly total × nights, for example 2 adults × 500 × 3 = 3000.
            _total *= pNights;

            SdlTransaction _tran = new SdlTransaction();
            _tran.DateEffective = pDateArrival;
            _tran.ChannelID = pChannelID;
            _tran.VenueID = pVenueID;
            _tran.Row_ReservationID = pChargeTo_Row_ReservationID;
            // The description starts with the room type name of the product.
            _tran.Comments = SdlRoomType.getProductTypeName(pProductID, pVenueID, -1) + _suffix;
            // Quantity counts person-nights, and is 0 when all head counts are zero.
            _tran.Quantity = (Int16)(pNights * (pAdults + pChild1 + pChild2 + pChild3));
            _tran.ProductID = pProductID;
            _tran.UserID = pUserID;
            _tran.UnitPrice = pUnitPrice;
            _tran.Amount = _total;
            _tran.IsAccommodation = true;
            _tran.OnAccount = pOnAccount;
            // Set before the levies are worked out, because their tax-inclusive step reads
            // TaxPerc.
            _tran.TaxPerc = pAccomTax;
            _tran.RateNameID = pRateNameID;
            _tran.Nights = (Int16)pNights;
            _tran.Adults = pAdults;
            _tran.Child1 = pChild1;
            _tran.Child2 = pChild2;
            _tran.Child3 = pChild3;

            // May raise Amount when Levy 1's rule is FlatPercSubTotal.
            generateRoomTranLevies(ref _tran, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType);

            // Set after the levies are worked out; the levy step does not use it.
            _tran.Original_Row_ReservationID = pOriginal_Row_ReservationID;

            return _tran;
        }

        /// <summary>
        /// Levies are always reset to zero first. They apply only to accommodation rows with a
        /// product and a non-zero amount. The rules follow chargePackageProduct, including the
        /// tax-inclusive net step when Levy 1's type is FlatPercUnitOffering.
        /// </summary>
        private static void generateRoomTranLevies(ref SdlTransaction pSourceTran, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType)
        {
            pSourceTran.Levy1Total = decimal.Zero;
            pSourceTran.Levy2Total = decimal.Zero;

            // A zero amount leaves both levies at zero.
            if (pSourceTran.Amount == decimal.Zero)
                return;

            if (pSourceTran.ProductID <= 0)
                return;

            // Zero percentages mean no levy.
            if (pLevy1Percentage <= 0 && pLevy2Percentage <= 0)
                return;

            // The row's own tax rate, used in the net step below.
            double _taxPerc = pSourceTran.TaxPerc;
            double _levyPercTotal = 0;
            // Only accommodation rows with a non-negative amount get Levy 1.
            if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation && (pSourceTran.Amount >= 0))
            {
                pSourceTran.Levy1Total = (decimal)pLevy1Percentage;
                switch (pLevy1RateType)
                {
                    case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                        // For example, 3000 at 1% gives 30.
                        pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
                        break;

                    case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                        _levyPercTotal += pLevy1Percentage;
                        break;

                    case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                        pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
                        break;
                }
            }

            if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation && (pSourceTran.Amount >= 0))
            {
                pSourceTran.Levy2Total = (decimal)pLevy2Percentage;
                switch (pLevy2RateType)
                {
                    case (int)SdlVenue.LevyRateType.ValueUnitOffering:
                        pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;
                        break;

                    case (int)SdlVenue.LevyRateType.FlatPercUnitOffering:
                        _levyPercTotal += pLevy2Percentage;
                        break;

                    case (int)SdlVenue.LevyRateType.FlatPercSubTotal:
                        pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;
                        break;
                }
            }

            if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercUnitOffering)
            {
                decimal _actualAmt = pSourceTran.Amount;
                // The transaction's own TaxPerc is part of the inclusive percentage, so TaxPerc
                // must be set before this is called.
                _levyPercTotal += _taxPerc;
                // For example, 3000 with a 1% levy and 15% tax: 3000 − 3000 × 16 / 116 ≈ 2586.21,
                // so Levy 1 ≈ 25.86.
                _actualAmt = pSourceTran.Amount - (pSourceTran.Amount * Convert.ToDecimal(_levyPercTotal)) / Convert.ToDecimal(_levyPercTotal + 100.0);
                if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation)
                {
                    pSourceTran.Levy1Total = (_actualAmt * (decimal)pLevy1Percentage) / 100;
                }

                if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation)
                {
                    pSourceTran.Levy2Total = (_actualAmt * (decimal)pLevy2Percentage) / 100;
                    return;
                }
            }
            else if (pLevy1RateType == (int)SdlVenue.LevyRateType.FlatPercSubTotal)
            {
                // For example, 3000 with a Levy 1 of 30 becomes 3030, and calcTax later takes the
                // 30 off again before extracting tax.
                pSourceTran.Amount += pSourceTran.LevyTotal;
            }
        }

        /// <summary>
        /// Builds preview rows for the given reservations without saving anything. Per-unit rows
        /// get -1 as the reservation they are charged to.
        /// </summary>
        public static SdlTransaction[] GetRateTransactions(SdlReservation[] pResers, int pUserID, float pCommTax, float pAccomTax,
            string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol)
        {
            // Collects every preview row; nothing is saved.
            List<SdlTransaction> _trans = new List<SdlTransaction>();

            // Reused for each built row; each builder call returns a new instance, so the list
            // holds distinct objects.
            SdlTransaction _tran = new SdlTransaction();
            foreach (SdlReservation _res in pResers)
            {
                int _nights = (_res.DateDeparture.Date - _res.DateArrival.Date).Days;
                // A positive per-unit price gives one per-unit row and skips adults and children;
                // no rate type lookup is done.
                if (_res.PricePerDayUnit > decimal.Zero)
                {
                    _trans.Add(getRoomCharge(_res.PricePerDayUnit, 0, 0, 0, 0, _nights,
                        true, _res.DateArrival, -1,
                        _res.Row_ReservationID, _res.ProductID, false, _res.VenueID, _res.ChannelID, pUserID, pAccomTax,
                        pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, _res.RateNameID, pCurrSymbol));
                }
                else
                {
                    // Same adult price table as generateRoomCharges, but with no package
                    // deduction.
                    if (_res.Adults > 0)
                    {
                        decimal _unitPrice = 0;
                        switch (_res.Adults)
                        {
                            case 1:
                                _unitPrice = _res.PricePerDaySingle;
                                break;

                            case 2:
                                _unitPrice = _res.PricePerDaySharing;
                                break;

                            case 3:
                                _unitPrice = _res.PricePerDayExtraAdult;
                                break;

                            case 4:
                                _unitPrice = _res.PricePerDayAdult4;
                                break;

                            case 5:
                                _unitPrice = _res.PricePerDayAdult5;
                                break;

                            case 6:
                                _unitPrice = _res.PricePerDayAdult6;
                                break;

                            case 7:
                                _unitPrice = _res.PricePerDayAdult7;
                                break;

                            case 8:
                                _unitPrice = _res.PricePerDayAdult8;
                                break;

                            default:
                                _unitPrice = _res.PricePerDayAdult9p;
                                break;
                        }

                        _tran = getRoomCharge(_unitPrice, _res.Adults, 0, 0, 0, _nights,
                            false, _res.DateArrival,
                            _res.Row_ReservationID, _res.Row_ReservationID, _res.ProductID, false, _res.VenueID, _res.ChannelID, pUserID, pAccomTax,
                            pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, _res.RateNameID, pCurrSymbol);

                        _trans.Add(_tran);
                    }

                    // Child rows use the reservation's stored child prices directly, with no
                    // package deduction.
                    if (_res.Child1 > 0)
                    {
                        _tran = getRoomCharge(_res.PricePerDayChild1, 0, _res.Child1, 0, 0, _nights,
                            false, _res.DateArrival,
                            _res.Row_ReservationID, _res.Row_ReservationID, _res.ProductID, false, _res.VenueID, _res.ChannelID, pUserID, pAccomTax,
                            pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, _res.RateNameID, pCurrSymbol);
                        _trans.Add(_tran);
                    }

                    if (_res.Child2 > 0)
                    {
                        _tran = getRoomCharge(_res.PricePerDayChild2, 0, 0, _res.Child2, 0, _nights,
                            false, _res.DateArrival,
                            _res.Row_ReservationID, _res.Row_ReservationID, _res.ProductID, false, _res.VenueID, _res.ChannelID, pUserID, pAccomTax,
                            pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, _res.RateNameID, pCurrSymbol);
                        _trans.Add(_tran);
                    }

                    if (_res.Child3 > 0)
                    {
                        _tran = getRoomCharge(_res.PricePerDayChild3, 0, 0, 0, _res.Child3, _nights,
                            false, _res.DateArrival,
                            _res.Row_ReservationID, _res.Row_ReservationID, _res.ProductID, false, _res.VenueID, _res.ChannelID, pUserID, pAccomTax,
                            pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, _res.RateNameID, pCurrSymbol);
                        _trans.Add(_tran);
                    }
                }

                // Package rows use the same arrival-day indexing as generateRoomCharges, with a
                // generic "child" label.
                if (_res.RateNameID > 0)
                {
                    SdhRate rate = new SdhRate(_res.VenueID, _res.ChannelID, _res.DateArrival.Month, _res.DateArrival.Year, _res.RateNameID);
                    if (rate.mRateVals != null && rate.mRateVals[0].mIsPackage)
                    {
                        decimal _pkgPrice;
                        string _desc;
                        int _pkgQty;
                        foreach (SdhRate.RateValues rates in rate.mRateVals)
                        {
                            if (rates.mProductID > 0 && rates.mIsActive && rates.mIsPackage)
                            {
                                // A quantity of 0 means one per night.
                                _pkgQty = (rates.mQuantity[_res.DateArrival.Day - 1] == 0) ? (_res.DateDeparture - _res.DateArrival).Days : rates.mQuantity[_res.DateArrival.Day - 1];
                                if (rates.mRateType == 0) //Per Unit
                                {
                                    _pkgPrice = rates.mUnit[_res.DateArrival.Day - 1];
                                    _desc = "";
                                    _tran = getPackageProductTrans(_res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                        _desc, _pkgQty, _pkgPrice, rates.mProductID);
                                    _trans.Add(_tran);
                                }
                                else
                                {
                                    if (_res.Adults > 0)
                                    {
                                        _pkgPrice = rates.mAdultpp[_res.DateArrival.Day - 1];
                                        _desc = " - per Adult";
                                        _tran = getPackageProductTrans(_res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                            _desc, _pkgQty * _res.Adults, _pkgPrice, rates.mProductID);
                                        _trans.Add(_tran);
                                    }
                                    if (_res.Child1 > 0)
                                    {
                                        _pkgPrice = rates.mChild1pp[_res.DateArrival.Day - 1];
                                        _desc = " - per child";
                                        _tran = getPackageProductTrans(_res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                            _desc, _pkgQty * _res.Child1, _pkgPrice, rates.mProductID);
                                        _trans.Add(_tran);
                                    }

                                    if (_res.Child2 > 0)
                                    {
                                        _pkgPrice = rates.mChild2pp[_res.DateArrival.Day - 1];
                                        _desc = " - per child";
                                        _tran = getPackageProductTrans(_res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                            _desc, _pkgQty * _res.Child2, _pkgPrice, rates.mProductID);
                                        _trans.Add(_tran);
                                    }

                                    if (_res.Child3 > 0)
                                    {
                                        _pkgPrice = rates.mChild3pp[_res.DateArrival.Day - 1];
                                        _desc = " - per child";
                                        _tran = getPackageProductTrans(_res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType,
                                            _desc, _pkgQty * _res.Child3, _pkgPrice, rates.mProductID);
                                        _trans.Add(_tran);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The returned array is in build order: room rows first, then package rows, per
            // reservation.
            return _trans.ToArray();
        }

        /// <summary>
        /// This will just update the guest and company balance on 
        /// </summary>
        public static void UpdateBalances(int pRow_ReservationID)
        {
            // Discards the computed balances and keeps only the database update.
            decimal guestBalance = 0, accountBalance = 0;
            UpdateBalances(pRow_ReservationID, out guestBalance, out accountBalance);
        }

        /// <summary>
        /// Saves the guest balance (rows not on account) and the company balance (rows on account)
        /// onto the reservation. A failed calculation throws; a failed update is only logged.
        /// </summary>
        public static void UpdateBalances(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = 0;
            accountBalance = 0;
            SqlConnection cnn = SdlDB.newConnection();

            CalcReservationBalance(pRow_ReservationID, out guestBalance, out accountBalance);

            try
            {
                // Both balances are overwritten. For example, guest rows of 3000 and -500 give a
                // BalanceGuest of 2500.
                string strUpdate = "UPDATE SdReservations SET" +
                    " BalanceGuest=@BalanceGuest," +
                    "BalanceCompany=@BalanceCompany" +
                    " WHERE Row_ReservationID=" + pRow_ReservationID.ToString();
                cnn.Open();
                SqlCommand cmd = new SqlCommand(strUpdate, cnn);

                cmd.Parameters.Add("@BalanceGuest", System.Data.SqlDbType.Money).Value = guestBalance;
                cmd.Parameters.Add("@BalanceCompany", System.Data.SqlDbType.Money).Value = accountBalance;

                // The number of updated rows is not checked.
                cmd.ExecuteNonQuery();

                cnn.Close();
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                // Logged with venue -1 because only the reservation id is known here.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
        }

        /// <summary>
        /// Only active rows charged to this reservation are summed. Reversed pairs are excluded
        /// because both rows carry a cancel id.
        /// </summary>
        public static void CalcReservationBalance(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = 0;
            accountBalance = 0;
            // A non-positive id returns both balances as 0 without querying.
            if (pRow_ReservationID <= 0)
            {
                return;
            }

            SqlDataReader r;
            SqlConnection cnn = SdlDB.newConnection();

            try
            {
                cnn.Open();

                // SUM returns NULL when no rows match; these columns are read through
                // SQLGetDecimal.
                string onResTran = "SELECT SUM(SdTransactions.Amount)" +
                       " FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" +
                       pRow_ReservationID.ToString() +
                       " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(false) +
                       " AND SdTransactions.Cancel_TransactionID IS NULL";

                string onAccTran = "SELECT SUM(SdTransactions.Amount)" +
                       " FROM SdTransactions WHERE SdTransactions.Row_ReservationID=" +
                       pRow_ReservationID.ToString() +
                       " AND SdTransactions.OnAccount=" + SdlDB.SQLBoolean(true) +
                       " AND SdTransactions.Cancel_TransactionID IS NULL";

                // Both sums come back in one row from a single query.
                string strSelect = "SELECT (" + onResTran + ") AS resBalance,(" + onAccTran + ") AS accBalance";

                SqlCommand cmd = new SqlCommand(strSelect, cnn);
                cmd.CommandTimeout = 0;
                r = cmd.ExecuteReader();

                // With no result row, both balances stay 0.
                if (r.Read())
                {
                    guestBalance = SdlDB.SQLGetDecimal(r, 0);
                    accountBalance = SdlDB.SQLGetDecimal(r, 1);
                }
                r.Close();
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Unlike UpdateBalances, a failure here is rethrown after logging.
                throw new System.Exception("Could not calculate balance", ex);
            }
        }

        /// <summary>
        /// Stores the unrounded result, unlike the levy tax properties, which round to cents.
        /// </summary>
        private void calcTax()
        {
            // Amount is treated as including tax, so the tax is taken out of the amount after
            // levies. For example, 230 at 15% with no levies gives 230 × 15 / 115 = 30.
            mTax = ((mAmount - this.LevyTotal) * (decimal)mTaxPerc) / (100 + (decimal)mTaxPerc);
        }

        /// <summary>
        /// Tries every transaction even after one fails, and returns false if any cancellation did
        /// not succeed.
        /// </summary>
        public static bool CancelTransactions(List<SdlTransaction> pTrans, string pReason, int pActiveUserID)
        {
            // Starts true, so an empty or null list returns true.
            bool ret = true;
            if (pTrans != null)
            {
                foreach (SdlTransaction _tran in pTrans)
                {
                    // Uses the overload that also reverses commission, checks invoices and flags
                    // the reservation for web update.
                    if (!_tran.CancelTransaction(pReason, pActiveUserID))
                        ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reverses commission and checks invoices.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pSetWebUpdated = true)
        {
            return CancelTransaction(pReason, pActiveUserID, true, pSetWebUpdated);
        }

        /// <summary>
        /// Checks invoices.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pSetWebUpdated = true)
        {
            return CancelTransaction(pReason, pActiveUserID, pReverseCommissions, true, pSetWebUpdated);
        }

        /// <summary>
        /// Cancels by inserting a reversing copy with Amount and Tax negated, then marking the
        /// original with the copy's id. Invoiced rows (when checked) and rows already cancelled
        /// return false.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced, bool pSetWebUpdated = true)
        {
            // An invoiced row returns false before anything is written.
            if (pCheckIfInvoiced && OnInvoice)
            {
                return false;
            }

            bool ret = false;
            try
            {
                // Already-cancelled rows, and reversing copies, which also carry a cancel id, are
                // left alone and return false.
                if (mCancelTransactionID <= 0)
                {
                    SqlConnection cnn;
                    // The copy keeps every field of this row, including ids, head counts, levies,
                    // and TransactionID until Save replaces it.
                    SdlTransaction cancelTran = (SdlTransaction)this.MemberwiseClone();
                    cancelTran.Amount = cancelTran.Amount * decimal.MinusOne;
                    // Save recomputes tax from the negated amount, so this value is replaced.
                    cancelTran.Tax = cancelTran.Tax * decimal.MinusOne;
                    cancelTran.DateChanged = DateTime.Now;
                    cancelTran.ChangeByUserID = pActiveUserID;
                    cancelTran.ChangeReason = pReason;
                    cancelTran.CancelTransactionID = mTransactionID;

                    // The copy's IsCancelled is true, so Save keeps the negated sign instead of
                    // negating it again.
                    if (cancelTran.Save((float)cancelTran.TaxPerc, true, true, pSetWebUpdated))
                    {
                        // A separate connection is opened only after the reversing row has been
                        // saved.
                        cnn = SdlDB.newConnection();
                        try
                        {
                            // The IS NULL guard means a row cancelled at the same moment by
                            // someone else is not marked twice; ret then stays false.
                            string strUpdate = "UPDATE SdTransactions SET " +
                                "Cancel_TransactionID=" + cancelTran.TransactionID.ToString() +
                                ",DateChanged=@DateChanged" +
                                ",Change_UserID=" + pActiveUserID.ToString() +
                                ",ChangeReason=" + SdlDB.setString(pReason, true) +
                                " WHERE TransactionID=" + mTransactionID.ToString() + " AND Cancel_TransactionID IS NULL";
                            cnn.Open();
                            SqlCommand cmd = new SqlCommand(strUpdate, cnn);
                            cmd.Parameters.Add("@DateChanged", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                            // ret is true only when this update marked the original.
                            ret = cmd.ExecuteNonQuery() > 0;

                            cnn.Close();

                            // Runs whether or not the original was marked, after the reversing row
                            // has already changed the sums.
                            UpdateBalances(mRow_ReservationID);

                            if (ret)
                            {
                                // Cancelling accommodation also cancels the reservation's
                                // commission, because commission is based on the accommodation.
                                if (mIsAccommodation && pReverseCommissions)
                                {
                                    // Uses the original's ids; the copy's ids are the same.
                                    reverseCommission(mTransactionID, mOriginal_Row_ReservationID, pReason, pActiveUserID, pSetWebUpdated);
                                }

                                if (pSetWebUpdated)
                                {
                                    SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
                                }
                            }
                        }
                        catch (System.Exception ex)
                        {
                            cnn.Close();
                            SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                            // Wrapped here, then wrapped again by the outer catch.
                            throw new System.Exception("Could not update the transaction", ex);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not cancel the transaction", ex);
            }

            return ret;
        }

        /// <summary>
        /// Cancels the add-on product rows that originated from the reservation, including
        /// payments, leaving other rows alone.
        /// </summary>
        public static bool CancelAddOnProducts(int pRow_ResID, int pVenueID)
        {
            // The venue's add-on product type is what identifies add-on rows.
            int _addOnTypeID = SdlProduct.GetAddOnProductTypeID(pVenueID);
            // No leading WHERE: CancelAllTransactions adds it.
            string whereClause = " Original_Row_ReservationID=" + pRow_ResID.ToString() + " AND ProductID IN (SELECT P.ProductID FROM SdProducts P WHERE P.ProductTypeID=" + _addOnTypeID.ToString() + " AND P.VenueID=" + pVenueID.ToString() + ")";
            // Cancellation fees are not excluded, and the web flag is set for each cancelled row.
            return CancelAllTransactions(pRow_ResID, "Reservation updated by integrator", SdlDB.LordaliaUserID, false, whereClause, true); 
        }

        public static bool CancelAllOriginalTransactions(int pRow_ResID, string pReason, int pActiveUserID)
        {
            // Every active row originating from the reservation, including payments.
            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, false, " Original_Row_ReservationID=" + pRow_ResID.ToString(), true);
        }

        /// <summary>
        /// Covers rows charged to or originating from the reservation. When pEntireGroup is set and
        /// the master does not pay, this switches to the rows of every active group member.
        /// </summary>
        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, bool pEntireGroup, bool pInclPayments = true, bool pSetWebUpdated = true)
        {
            // Covers rows charged to the reservation and rows that originated from it.
            string whereClause = " (Row_ReservationID=" + pRow_ResID.ToString() + " OR Original_Row_ReservationID=" + pRow_ResID.ToString() + ")";
            if (pEntireGroup && !SdlReservation.MasterPays(pRow_ResID))
            {
                // For example, for group 500 this takes rows charged to every active reservation
                // whose CRS_GroupReservationID is 500.
                whereClause = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID.ToString() + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
            }

            // Payments have a payment type, so IS NULL drops them.
            if (!pInclPayments)
                whereClause += " AND PaymentTypeID IS NULL";

            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, pExludingCancellationFees, whereClause, pSetWebUpdated);
        }

        /// <summary>
        /// pWhere is raw SQL without WHERE. Only active rows are loaded. A reservation id of 0 or
        /// less returns false; once rows are loaded, the method always returns true.
        /// </summary>
        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, string pWhere, bool pSetWebUpdated = true)
        {
            if (pRow_ResID <= 0)
            {
                return false;
            }

            // Throwaway instance for LoadTransactions; it ends up holding the last row read.
            SdlTransaction trans = new SdlTransaction();
            try
            {
                SdlTransaction[] transToDel;
                if (pExludingCancellationFees)
                {
                    // Keeps cancellation fee and refund rows while cancelling everything else.
                    pWhere += " AND ((ProductID IS NOT NULL AND ProductID<>" + ((int)(SdlTransaction.Products.CancellationFee)).ToString() + ") OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + ((int)(SdlTransaction.ExpenseTypes.Refund)).ToString() + "))";
                }

                // For example, " Original_Row_ReservationID=7" becomes " WHERE
                // Original_Row_ReservationID=7 AND Cancel_TransactionID IS NULL".
                transToDel = trans.LoadTransactions(" WHERE " + pWhere + " AND Cancel_TransactionID IS NULL");
                if (transToDel != null && transToDel.Length > 0)
                {
                    foreach (SdlTransaction _tran in transToDel)
                    {
                        // Each result is ignored; invoiced rows are skipped without notice.
                        _tran.CancelTransaction(pReason, pActiveUserID, pSetWebUpdated);
                    }
                }
            }
            catch (System.Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                // Load and cancel failures are logged and rethrown wrapped.
                throw new System.Exception("Could not cancel transactions", ex);
            }

            return true;
        }

        /// <summary>
        /// Moves rows between the guest and the company side by editing them, which cancels each
        /// row and saves a new copy. Invoiced rows are skipped.
        /// </summary>
        public static bool TransferAllTransactions(int pRow_ResID,
            int pActiveUserID,
            bool pToAccount,
            bool pAccomOnly,
            bool pIsLiteChannel,
            float pCommTax,
            bool pReverseCommissions)
        {
            // A non-positive id returns false without querying.
            if (pRow_ResID <= 0)
            {
                return false;
            }

            string strWhere = "";
            // When the master pays, only this reservation's rows move; otherwise the rows of every
            // active group member move.
            if (SdlReservation.MasterPays(pRow_ResID))
            {
                strWhere = " Row_ReservationID=" + pRow_ResID.ToString();
            }
            else
            {
                strWhere = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID.ToString() + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
            }

            if (pAccomOnly)
            {
                // Accommodation and package rows only.
                strWhere += " AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";
            }

            // Picks the rows currently on the opposite side; for example, pToAccount true selects
            // OnAccount false.
            string strSQL = "SELECT TransactionID FROM SdTransactions WHERE " + strWhere + " AND OnAccount=" + SdlDB.SQLBoolean(!pToAccount) + " AND Cancel_TransactionID IS NULL";

            // One instance is reloaded for each id, because Load reads the row into this same
            // instance.
            SdlTransaction sTran = new SdlTransaction();
            SqlConnection cnn = SdlDB.newConnection();
            try
            {
                cnn.Open();
                SqlCommand cmd = new SqlCommand(strSQL, cnn);
                // The reader stays open while each row is loaded and edited; those calls open
                // their own connections.
                SqlDataReader r = cmd.ExecuteReader();

                decimal bonusAmount = 0;
                while (r.Read())
                {
                    if (sTran.Load(SdlDB.SQLGetId(r, 0)))
                    {
                        if (!sTran.OnInvoice)
                        {
                            // Commission rows stay on account when rows are moved back to the
                            // guest.
                            if (pToAccount || sTran.ExpenseTypeID != (int)(SdlTransaction.ExpenseTypes.Commissions))
                            {
                                sTran.OnAccount = pToAccount;
                                // EditTransaction cancels the stored row and saves this one with
                                // the new side, and the moved amount adds to the commission base.
                                if (sTran.EditTransaction("Pay By Changed", pActiveUserID, pReverseCommissions))
                                    bonusAmount = bonusAmount + sTran.Amount;
                            }
                        }
                    }
                }
                r.Close();
                cnn.Close();

                // Commission is raised on the total newly moved to account, once, after the loop.
                if (pToAccount)
                {
                    // Commission is raised only when the moved total is positive.
                    if (bonusAmount > decimal.Zero)
                    {
                        SdlReservation sRes = new SdlReservation();
                        if (sRes.load(pRow_ResID))
                        {
                            // Commission is charged to the master when the group charges the
                            // master room.
                            int ChargeTo_Row_ReservationID = sRes.Row_ReservationID;
                            if (sRes.CRS_GroupID > 0 && sRes.ChargeMasterRoom)
                                ChargeTo_Row_ReservationID = sRes.CRS_GroupID;

                            // Uses the moved total as the commission base.
                            ChargeCommission(sRes, ChargeTo_Row_ReservationID, bonusAmount, pCommTax, pIsLiteChannel);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not transfer transactions", ex);
            }

            return true;
        }

        /// <summary>
        /// Sets ChargeMasterRoom for the whole group, then moves the accommodation, commission and
        /// package rows that are not invoiced, either to the master or back to their originating
        /// rooms.
        /// </summary>
        public static bool TransferGroupTransactions(int pCRS_GroupID, int pActiveUserID, bool pToMaster)
        {
            if (pCRS_GroupID <= 0)
            {
                return false;
            }

            string strSQL;
            SqlDataReader r;
            SqlConnection cnn = SdlDB.newConnection();
            try
            {
                // Sets the flag on every member whose CRS_GroupReservationID matches.
                strSQL = "UPDATE SdReservations SET ChargeMasterRoom = " + SdlDB.SQLBoolean(pToMaster) +
                    " WHERE CRS_GroupReservationID = " + pCRS_GroupID.ToString();

                SdlReservation.SetLastSaved(pCRS_GroupID);
                cnn.Open();
                // Rows move only when at least one reservation was updated.
                if (new SqlCommand(strSQL, cnn).ExecuteNonQuery() > 0)
                {
                    // Active accommodation, commission and package rows.
                    strSQL = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" +
                        SdlDB.SQLBoolean(true) +
                        " OR ExpenseTypeID=" + ((int)(SdlTransaction.ExpenseTypes.Commissions)).ToString() +
                        " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";
                    if (pToMaster)
                    {
                        // Towards the master: rows charged to any group member.
                        strSQL += " AND Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID.ToString() + ")";
                    }
                    else
                    {
                        // Back to the rooms: rows charged to the master.
                        strSQL += " AND Row_ReservationID = " + pCRS_GroupID.ToString();
                    }

                    SdlTransaction sTran = new SdlTransaction();
                    SqlCommand cmd = new SqlCommand(strSQL, cnn);
                    r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        if (sTran.Load(SdlDB.SQLGetId(r, 0)))
                        {
                            if (!sTran.OnInvoice)
                            {
                                if (pToMaster)
                                {
                                    if (sTran.Row_ReservationID != pCRS_GroupID)
                                    {
                                        sTran.Row_ReservationID = pCRS_GroupID;
                                        // Commission is not reversed, and the invoice check is on.
                                        sTran.EditTransaction("Group Allocation Changed", pActiveUserID, false);
                                    }
                                }
                                else
                                {
                                    if (sTran.Row_ReservationID != sTran.Original_Row_ReservationID)
                                    {
                                        // Restores the originating room; for example, a row from
                                        // room 502 charged to master 500 returns to 502.
                                        sTran.Row_ReservationID = sTran.Original_Row_ReservationID;
                                        sTran.EditTransaction("Group Allocation Changed", pActiveUserID, false);
                                    }
                                }
                            }
                        }
                    }
                    r.Close();
                }
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not transfer transactions", ex);
            }

            return true;
        }

        /// <summary>
        /// Switches accommodation rows to a new product and rewrites the old type name in their
        /// comments. The invoice check is skipped, so invoiced rows are edited too.
        /// </summary>
        public static bool ChangeTransactionProduct(int pRow_ReservationID, int pProductID, string pNewProductName, string pOldProductName, string pNewProductTypeName, string pOldProductTypeName, int pActiveUserID)
        {
            if (pRow_ReservationID <= 0)
            {
                return false;
            }

            if (pProductID <= 0)
            {
                return false;
            }

            // Both type names are needed for the comment rewrite.
            if (string.IsNullOrEmpty(pNewProductTypeName))
            {
                return false;
            }

            if (string.IsNullOrEmpty(pOldProductTypeName))
            {
                return false;
            }

            SqlDataReader r;
            SqlConnection cnn = SdlDB.newConnection();
            try
            {
                string strSQL;
                // Active accommodation rows charged to the reservation.
                strSQL = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND Row_ReservationID = " + pRow_ReservationID.ToString();
                cnn.Open();
                SqlCommand cmd = new SqlCommand(strSQL, cnn);
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    SdlTransaction sdlTran = new SdlTransaction();
                    if (sdlTran.Load(SdlDB.SQLGetId(r, 0)))
                    {
                        // Rows already on the new product are left alone.
                        if (sdlTran.ProductID != pProductID)
                        {
                            // String.Replace rewrites every occurrence and matches case exactly.
                            sdlTran.Comments = sdlTran.Comments.Replace(pOldProductTypeName, pNewProductTypeName);
                            sdlTran.ProductID = pProductID;
                            // The last false skips the invoice check, so EditTransaction moves any
                            // invoice link to the new row.
                            sdlTran.EditTransaction("Accomodation product changed", pActiveUserID, false, false);
                        }
                    }
                }
                r.Close();
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new System.Exception("Could not transfer transactions", ex);
            }

            return true;
        }

        public bool EditTransaction(string pReason, int pActiveUserID)
        {
            return EditTransaction(pReason, pActiveUserID, true);
        }

        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions)
        {
            return EditTransaction(pReason, pActiveUserID, pReverseCommissions, true);
        }

        /// <summary>
        /// Cancels the stored version of the row, then inserts this instance's current values as a
        /// new row. Returns false when the stored row cannot be loaded or cancelled.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced)
        {
            // A fresh instance holds the stored values, so this instance's edited fields are kept.
            SdlTransaction _cancTran = new SdlTransaction();
            if (_cancTran.Load(TransactionID))
            {
                // This instance's TransactionID still points to the old row until Save runs below.
                if (_cancTran.CancelTransaction(pReason, pActiveUserID, pReverseCommissions, pCheckIfInvoiced, true))
                {
                    // Saved at this instance's own TaxPerc; Save replaces TransactionID with the
                    // new row's id.
                    bool ret = Save((float)mTaxPerc);

                    // When the invoice check was skipped, the invoice link is moved to the new row
                    // so the invoice keeps its line.
                    if (ret && !pCheckIfInvoiced && InvoiceID > 0)
                    {
                        SqlConnection cnn = SdlDB.newConnection();
                        try
                        {
                            // For example, invoice 9 linked to old row 100 is relinked to new row
                            // 120.
                            string strUpdate = "UPDATE SxInvoiceTransaction SET TransactionID = " + this.TransactionID.ToString()
                                + " WHERE TransactionID = " + _cancTran.TransactionID.ToString() + " AND InvoiceID = " + this.InvoiceID.ToString() + " AND VenueID = " + this.VenueID.ToString();
                            cnn.Open();
                            new SqlCommand(strUpdate, cnn).ExecuteNonQuery();

                            cnn.Close();
                        }
                        catch (System.Exception ex)
                        {
                            cnn.Close();
                            // A relink failure is only logged; ret still reports the save.
                            SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                        }
                    }
                    return ret;
                }
            }

            return false;
        }

        /// <summary>
        /// Flat report row, filled only by GetCRSTransReport in column order.
        /// </summary>
        [Serializable]
        public struct CRSreportInfo
        {
            public int VenueID;
            public int mRow_ReservationID;
            public string mComments;
            public decimal mTax;
            public decimal mAmount;
            public DateTime mDateEffective;
            public DateTime mBankDate;
            public DateTime mDateCreated;
        }

        /// <summary>
        /// Payments are filtered by bank date and other rows by effective date, with both ends
        /// included. pSQLWhere is appended as raw SQL and must start with AND. Returns null when
        /// the start date is after the end date or when the query fails.
        /// </summary>
        public static System.Collections.ArrayList GetCRSTransReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere)
        {
            // A reversed range returns null without querying.
            if (pStartDate > pEndDate)
            {
                return null;
            }

            int i;
            CRSreportInfo reportInf;
            string strSQL = "";
            SqlDataReader r;
            SqlConnection cnn = SdlDB.newConnection();

            ArrayList _trans = new ArrayList();

            try
            {
                strSQL = "SELECT SdTransactions.VenueID " +
                     ",SdTransactions.Row_ReservationID " +
                     ",SdTransactions.Comments " +
                     ",SdTransactions.Tax " +
                     ",SdTransactions.Amount " +
                     ",SdTransactions.DateEffective " +
                     ",SdTransactions.BankDate " +
                     ",SdTransactions.DateCreated " +
                     "FROM SdTransactions " +
                     "WHERE SdTransactions.Cancel_TransactionID IS NULL " +
                     "AND ((SdTransactions.PaymentTypeID is not null and SdTransactions.BankDate>=@StartDate and SdTransactions.BankDate<=@EndDate) or " +
                     "(SdTransactions.PaymentTypeID is null and SdTransactions.DateEffective>=@StartDate and SdTransactions.DateEffective<=@EndDate))";

                // A positive venue restricts the report to that venue.
                if (pVenueID > 0)
                {
                    strSQL += " AND VenueID=" + pVenueID.ToString();
                }
                else
                {
                    // With no venue given, every venue on the channel is reported.
                    strSQL += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WHERE ChannelID=" + pChannelID.ToString() + ")";
                }

                if (pSQLWhere.Trim().Length > 0)
                {
                    strSQL += pSQLWhere;
                }


                cnn.Open();
                var cmd = new SqlCommand(strSQL, cnn);
                // Both bounds are dates at midnight. Save stores these two columns as dates only,
                // so rows on the end date match.
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    i = 0;

                    reportInf = new CRSreportInfo();
                    // The column counter follows the select order.
                    reportInf.VenueID = r.GetInt32(i++);
                    reportInf.mRow_ReservationID = SdlDB.SQLGetId(r, i++);
                    reportInf.mComments = SdlDB.SQLGetString(r, i++);
                    reportInf.mTax = SdlDB.SQLGetDecimal(r, i++);
                    reportInf.mAmount = SdlDB.SQLGetDecimal(r, i++);
                    reportInf.mDateEffective = r.GetDateTime(i++);
                    reportInf.mBankDate = r.GetDateTime(i++);
                    reportInf.mDateCreated = r.GetDateTime(i++);
                    _trans.Add(reportInf);
                }
                r.Close();
                cnn.Close();
            }
            catch (System.Exception ex)
            {
                cnn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Failures return null instead of throwing, unlike the loaders.
                return null;
            }

            return _trans;
        }
    }
}
