/*
 * Stores and changes the money rows of the SdWaitlistTransactions table, one object per row: room
 * charges, package products, commissions, payments and their reversals. Charging builds rows with
 * getRoomCharge and getPackageProductTrans, works out levies and tax on them, inserts them through
 * Save and then posts a commission on the summed amount. Amounts are never changed in place.
 * CancelTransaction inserts an offsetting row and links the two through Cancel_TransactionID, and
 * EditTransaction cancels the stored row before inserting the edited copy. Each successful insert
 * or cancellation ends by recomputing the reservation's guest and account balances through
 * UpdateBalances, and the loaders pass SQL WHERE clauses to each other as plain strings.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    /// <summary>
    /// Holds one transaction row. The instance loaders fill the object itself and hand back copies,
    /// while the static helpers create, transfer, cancel and report on rows.
    /// </summary>
    public class SdlWailtlistTransaction
    {
        #region Private member variables
        /// <summary>
        /// Row key. The value -1 marks an object that has not been saved; Save sets it back to -1
        /// before every insert and then replaces it with the key the database returns.
        /// </summary>
        private int mTransactionID = -1;
        /// <summary>
        /// Save refuses to write a row unless this is positive, so every builder that saves sets it
        /// to the reservation being charged.
        /// </summary>
        private int mWaitlistID = -1;
        private int mChannelID = -1;
        /// <summary>
        /// Reservation the row is charged to. For groups whose master room pays, the builders set
        /// it to the group key, while the reservation that caused the charge is kept in
        /// mOriginal_Row_ReservationID.
        /// </summary>
        private int mRow_ReservationID = -1;
        /// <summary>
        /// Reservation that caused the charge. Both loaders replace a value that is not positive
        /// with mRow_ReservationID, so loaded rows always name a source reservation when they name
        /// a charged one.
        /// </summary>
        private int mOriginal_Row_ReservationID = -1;
        private int mVenueID = -1;
        private int mProductID = -1;
        /// <summary>
        /// A positive value marks the row as a payment. Save then stores a positive amount as
        /// negative and keeps the given bank date instead of today's.
        /// </summary>
        private int mPaymentTypeID = -1;
        private int mUserID = -1;
        /// <summary>
        /// These initial values read the clock when the object is built; initNew sets the same
        /// values again, and mDateEffective keeps only the date part.
        /// </summary>
        private DateTime mBankDate = DateTime.Now;
        private DateTime mDateCreated = DateTime.Now;
        private DateTime mDateEffective = DateTime.Now.Date;
        private DateTime mDateChanged = DateTime.Now;
        private string mChangeReason = "";
        private int mChangeByUserID = -1;
        private string mExtraProductName = "";
        private string mExtraProductDescription = "";
        private string mExtraProductTypeName = "";
        private string mComments = "";
        /// <summary>
        /// Divides mAmount to give the unit price, so Save raises any value below one to one before
        /// dividing.
        /// </summary>
        private short mQuantity = 1;
        /// <summary>
        /// Signed amount: charges are positive, payments and commissions are negative, and a
        /// reversal row carries the opposite sign of the row it cancels. The balance sums in
        /// CalcReservationBalance depend on these signs.
        /// </summary>
        private decimal mAmount = 0;
        /// <summary>
        /// Zero means not set. The UnitPrice getter and both loaders then derive it as mAmount
        /// divided by mQuantity.
        /// </summary>
        private decimal mUnitPrice = 0M;
        /// <summary>
        /// Zero means not set. The Tax getter and LoadTransactions then compute it with calcTax.
        /// </summary>
        private decimal mTax = 0M;
        private int mExpenseTypeID = -1;
        /// <summary>
        /// Key of the partner row in a cancellation pair. It is positive on both the cancelled row
        /// and its reversal, so both rows drop out of every query that filters on
        /// Cancel_TransactionID IS NULL, the balance sums included.
        /// </summary>
        private int mCancelTransactionID = -1;
        private bool mOnAccount = false;
        private short mNights = 1;
        /// <summary>
        /// Only LoadTransactions fills this, from the first invoice that is not cancelled and links
        /// the row. There is no setter, so new rows and rows from loadAllTransactions report -1 and
        /// OnInvoice is false for them.
        /// </summary>
        private int mInvoiceID = -1;
        /// <summary>
        /// Has no initializer. initNew sets PerUnit, and the loaders cast the stored integer to the
        /// enum without checking that it is a defined member.
        /// </summary>
        private RateType mRatePriceType;
        private int mRateNameID = -1;
        private short mAdults;
        private short mChild1;
        private short mChild2;
        private short mChild3;
        /// <summary>
        /// Marks room-night rows. Only these get levies in generateRoomTranLevies, and cancelling
        /// one of them can also reverse the commissions of its source reservation.
        /// </summary>
        private bool mIsAccommodation = false;
        /// <summary>
        /// Tax rate in percent, applied as a tax-inclusive rate: the tax contained in a gross
        /// amount is amount × rate / (100 + rate).
        /// </summary>
        private double mTaxPerc;
        /// <summary>
        /// Levy amounts in money, not percentages, once the builders have finished. calcTax
        /// subtracts their sum from mAmount before taking out tax.
        /// </summary>
        private decimal mLevy1Total = 0;
        private decimal mLevy2Total = 0;
        #endregion

        #region Enumerators
        /// <summary>
        /// Stored as RatePriceTypeID. The charge builders in this class leave it at PerUnit; other
        /// values come only from stored rows or from callers of the setter.
        /// </summary>
        public enum RateType
        {
            PerUnit = 1
            , PerPerson = 2
            , SingleAdult = 3
            , PerAdultSharing = 4
            , ExtraAdult = 5
        }
        /// <summary>
        /// Values compared with ExpenseTypeID in queries. Commissions selects commission rows for
        /// reversal and group transfers, and Refund rows are kept back when cancellation fees are
        /// excluded.
        /// </summary>
        public enum ExpenseTypes : int
        {
            Refund = 1
            , Commissions = 2
            , CommissionsPaid = 6
            , WriteOffCredit = 14
            , WriteOffDebit = 15
        }
        /// <summary>
        /// Keys of the payment types that GetPaymentTypeText turns into labels. Two of the codes
        /// carry notes saying they are credit card kinds.
        /// </summary>
        public enum PaymentTypes : int
        {
            Cash = 1
            , CreditCard = 2
            , Cheque = 3
            , BankTransfer = 4
            , DebitCard = 7
            , eCommerce = 11 // Credit card
            , InternetCC = 12 // Credit card
        }
        /// <summary>
        /// A negative product key. IsProduct still counts it as a product, and
        /// CancelAllTransactions can leave it out.
        /// </summary>
        public enum Products : int
        {
            CancellationFee = -2
        }
        #endregion

        /// <summary>
        /// Turns a payment type key into its display label. Keys that are not listed, such as 5 or
        /// the -1 of rows that are not payments, keep the "Cash" default.
        /// </summary>
        public static string GetPaymentTypeText(int pPaymentTypeID)
        {
            string ret = "Cash";
            switch (pPaymentTypeID)
            {
                case 1:
                    ret = "Cash";
                    break;
                case 2:
                    ret = "Credit Card";
                    break;
                case 3:
                    ret = "Cheque";
                    break;
                case 4:
                    ret = "Bank Transfer";
                    break;
                case 7:
                    ret = "Debit Card";
                    break;
                case 11:
                    ret = "eCommerce";
                    break;
                case 12:
                    ret = "Internet Credit Card";
                    break;
            }

            return ret;
        }
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }

        public decimal Levy1Total
        {
            get { return mLevy1Total; }
            set { mLevy1Total = value; }
        }
        public decimal Levy2Total
        {
            get { return mLevy2Total; }
            set { mLevy2Total = value; }
        }
        /// <summary>
        /// Sum of both levy amounts. calcTax and the inclusive-levy step of the builders use it.
        /// </summary>
        public decimal LevyTotal { get { return mLevy1Total + mLevy2Total; } }
        /// <summary>
        /// Tax held in the first levy, treating the levy as tax-inclusive at mTaxPerc, rounded to
        /// cents with halves away from zero. A levy of 11.50 at 15 percent gives 11.50 × 15 / 115 =
        /// 1.50.
        /// </summary>
        public decimal Levy1Taxes { get { return decimal.Round(mLevy1Total * (decimal)mTaxPerc / (100M + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// Same as Levy1Taxes, for the second levy amount.
        /// </summary>
        public decimal Levy2Taxes { get { return decimal.Round(mLevy2Total * (decimal)mTaxPerc / (100M + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero); } }
        /// <summary>
        /// Rounds once on the summed levies, so it can differ by a cent from Levy1Taxes plus
        /// Levy2Taxes. Levies of 0.05 each at 15 percent give 0.01 here but 0.01 + 0.01 when taken
        /// separately.
        /// </summary>
        public decimal LevyTaxes { get { return decimal.Round((mLevy1Total + mLevy2Total) * (decimal)mTaxPerc / (100M + (decimal)mTaxPerc), 2, MidpointRounding.AwayFromZero); } }

        /// <summary>
        /// A row counts as invoiced when the invoice subquery in LoadTransactions found a key.
        /// CancelTransaction refuses such rows while its check is on, and TransferGroupTransactions
        /// leaves them where they are.
        /// </summary>
        public bool OnInvoice { get { return mInvoiceID > 0; } }
        public int InvoiceID { get { return mInvoiceID; } }
        public double TaxPerc { get { return mTaxPerc; } set { mTaxPerc = value; } }
        public bool IsAccommodation { get { return mIsAccommodation; } set { mIsAccommodation = value; } }
        public RateType RatePriceType { get { return mRatePriceType; } set { mRatePriceType = value; } }

        #region Customer functionality
        public int ChannelID { get { return mChannelID; } set { mChannelID = value; } }
        public short Adults { get { return mAdults; } set { mAdults = value; } }
        public short Child1 { get { return mChild1; } set { mChild1 = value; } }
        public short Child2 { get { return mChild2; } set { mChild2 = value; } }
        public short Child3 { get { return mChild3; } set { mChild3 = value; } }
        public short Nights { get { return mNights; } set { mNights = value; } }
        public int TransactionID { get { return mTransactionID; } set { mTransactionID = value; } }
        public int WaitlistID { get { return mWaitlistID; } set { mWaitlistID = value; } }
        public int ChangeByUserID { get { return mChangeByUserID; } set { mChangeByUserID = value; } }
        public int Row_ReservationID { get { return mRow_ReservationID; } set { mRow_ReservationID = value; } }
        public int Original_Row_ReservationID { get { return mOriginal_Row_ReservationID; } set { mOriginal_Row_ReservationID = value; } }
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
        /// <summary>
        /// True for positive product keys and for the cancellation fee key -2. The default -1 and
        /// every other negative value are not products.
        /// </summary>
        public bool IsProduct { get { if (mProductID > 0 || mProductID == (int)Products.CancellationFee) return true; else return false; } }
        public int ProductID { get { return mProductID; } set { mProductID = value; } }

        public int PaymentTypeID { get { return mPaymentTypeID; } set { mPaymentTypeID = value; } }
        public int UserID { get { return mUserID; } set { mUserID = value; } }
        public bool OnAccount { get { return mOnAccount; } set { mOnAccount = value; } }
        public short Quantity { get { return mQuantity; } set { mQuantity = value; } }
        public DateTime BankDate { get { return mBankDate; } set { mBankDate = value; } }
        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }
        public DateTime DateEffective { get { return mDateEffective; } set { mDateEffective = value; } }
        public DateTime DateChanged { get { return mDateChanged; } set { mDateChanged = value; } }
        public string ChangeReason { get { return mChangeReason; } set { mChangeReason = value; } }
        public string Comments { get { return mComments; } set { mComments = value; } }
        public string ExtraProductName { get { return mExtraProductName; } set { mExtraProductName = value; } }
        public string ExtraProductDescription { get { return mExtraProductDescription; } set { mExtraProductDescription = value; } }
        public string ExtraProductTypeName { get { return mExtraProductTypeName; } set { mExtraProductTypeName = value; } }
        public decimal Amount { get { return mAmount; } set { mAmount = value; } }
        /// <summary>
        /// Reading the unit price can change the object. A zero value is replaced by mAmount /
        /// mQuantity and kept, so Amount 300 with Quantity 6 reads as 50; a Quantity of zero makes
        /// the decimal division throw DivideByZeroException.
        /// </summary>
        public decimal UnitPrice
        {
            get
            {
                if (mUnitPrice == decimal.Zero)
                    mUnitPrice = mAmount / mQuantity;
                return mUnitPrice;
            }
            set { mUnitPrice = value; }
        }
        /// <summary>
        /// A zero tax is computed through calcTax on read and kept once it is non-zero. A row with
        /// a zero rate stays at zero and is computed again on every read.
        /// </summary>
        public decimal Tax
        {
            get
            {
                if (mTax == decimal.Zero)
                    calcTax();
                return mTax;
            }
            set { mTax = value; }
        }
        public int ExpenseTypeID { get { return mExpenseTypeID; } set { mExpenseTypeID = value; } }
        public int CancelTransactionID { get { return mCancelTransactionID; } set { mCancelTransactionID = value; } }
        /// <summary>
        /// True both for a cancelled row and for the reversal row that cancelled it, since each
        /// points at the other.
        /// </summary>
        public bool IsCancelled { get { return mCancelTransactionID > 0; } }
        #endregion

        /// <summary>
        /// A new object is an unsaved row holding the defaults of initNew.
        /// </summary>
        public SdlWailtlistTransaction() { initNew(); }

        /// <summary>
        /// Sets every field back to its unsaved default: -1 keys meaning none, empty texts, one
        /// unit, one night, zero money, zero guests and PerUnit pricing.
        /// </summary>
        void initNew()
        {
            mTransactionID = -1;
            mWaitlistID = -1;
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
            mDateEffective = DateTime.Now.Date;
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
        }

        public bool Load(int pTranID)
        {
            // Fills this object from the row with the given key and reports whether it was found.
            // LoadTransactions writes each row into this instance before copying it, so the single
            // match stays in these fields.
            return LoadTransactions("WHERE SdWaitlistTransactions.TransactionID=" + pTranID.ToString()) != null ? true : false;
        }
        /// <summary>
        /// Loads with no ordering.
        /// </summary>
        public SdlWailtlistTransaction[] LoadTransactions(string whereClause) { return LoadTransactions(whereClause, ""); }
        /// <summary>
        /// Returns one copy per row matched by the clause, which must include its own WHERE
        /// keyword, in the order given by orderBy. It returns null when the clause is empty or
        /// matches no rows, and wraps any database error after logging it.
        /// </summary>
        public SdlWailtlistTransaction[] LoadTransactions(string whereClause, string orderBy)
        {
            int i;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            if (whereClause.Length <= 0) return null;
            // The count sizes the array before the SELECT runs. Slots with no row read stay as
            // default objects, and rows beyond the count are cut off by the check inside the loop.
            int rowCount = SdlDB.countRows("SdWaitlistTransactions", whereClause, conn);
            if (rowCount <= 0) return null;
            SdlWailtlistTransaction[] trans = new SdlWailtlistTransaction[rowCount];
            // Filled ahead of time so that slots with no matching row hold default objects instead
            // of null.
            for (i = 0; i < rowCount; i++) trans[i] = new SdlWailtlistTransaction();
            try
            {
                // Columns are read by position below. Index 21 (LevyID) and index 31
                // (Levy_SourceID) are selected but never read. Index 30 is the key of the first
                // invoice that is not cancelled for the same venue and reservation and links this
                // row, and indexes 37 to 39 are the product's code, description and type.
                string sql =
                    "SELECT  SdWaitlistTransactions.TransactionID" +
                    ",SdWaitlistTransactions.WaitlistID" +
                    ",SdWaitlistTransactions.RatePriceTypeID" +
                    ",SdWaitlistTransactions.ChannelID" +
                    ",SdWaitlistTransactions.Row_ReservationID" +
                    ",SdWaitlistTransactions.VenueID" +
                    ",SdWaitlistTransactions.ProductID" +
                    ",SdWaitlistTransactions.PaymentTypeID" +
                    ",SdWaitlistTransactions.UserID" +
                    ",SdWaitlistTransactions.OnAccount" +

                    ",SdWaitlistTransactions.BankDate" +
                    ",SdWaitlistTransactions.DateCreated" +
                    ",SdWaitlistTransactions.DateEffective" +
                    ",SdWaitlistTransactions.DateChanged" +

                    ",SdWaitlistTransactions.ChangeReason" +
                    ",SdWaitlistTransactions.Change_UserID" +
                    ",SdWaitlistTransactions.Comments" +
                    ",SdWaitlistTransactions.Quantity" +
                    ",SdWaitlistTransactions.Amount" +
                    ",SdWaitlistTransactions.UnitPrice" +
                    ",SdWaitlistTransactions.Tax" +
                    ",SdWaitlistTransactions.LevyID" +
                    ",SdWaitlistTransactions.ExpenseTypeID" +

                    ",SdWaitlistTransactions.Cancel_TransactionID" +
                    ",SdWaitlistTransactions.Adults" +
                    ",SdWaitlistTransactions.Child1" +
                    ",SdWaitlistTransactions.Child2" +

                    ",SdWaitlistTransactions.Child3" +
                    ",SdWaitlistTransactions.TaxPerc" +
                    ",SdWaitlistTransactions.IsAccommodation" +
                    ",(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction AS sx WHERE sx.TransactionID = SdWaitlistTransactions.TransactionID and sx.VenueID = SdWaitlistTransactions.VenueID AND sx.InvoiceID IN (SELECT i.InvoiceID FROM SdInvoices AS i WHERE i.Cancel_UserID IS NULL and i.VenueID = SdWaitlistTransactions.VenueID AND i.Row_ReservationID = SdWaitlistTransactions.Row_ReservationID))" +
                    ",SdWaitlistTransactions.Levy_SourceID" +
                    ",SdWaitlistTransactions.Levy1Total" +
                    ",SdWaitlistTransactions.Levy2Total" +
                    ",SdWaitlistTransactions.Original_Row_ReservationID" +
                    ",SdWaitlistTransactions.RateNameID" +
                    ",SdWaitlistTransactions.Nights" +
                    ",(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +
                    ",(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +
                    ",(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +

                    " FROM SdWaitlistTransactions " + whereClause + " " + orderBy;
                conn.Open();
                SqlCommand comm = new SqlCommand(sql, conn);
                reader = comm.ExecuteReader();
                i = 0;
                while (reader.Read())
                {
                    // Each row is written into this instance's own fields and then copied, so the
                    // object the method runs on ends up holding the last row read.
                    mTransactionID = reader.GetInt32(0);
                    mWaitlistID = reader.GetInt32(1);
                    // These reads have no null check and throw on a NULL column. The catch block
                    // spots that case by the "Data is Null" text of the exception message.
                    mRatePriceType = (RateType)reader.GetInt32(2);
                    mChannelID = reader.GetInt32(3);
                    mRow_ReservationID = SdlDB.SQLGetId(reader, 4);
                    mVenueID = SdlDB.SQLGetId(reader, 5);
                    mProductID = SdlDB.SQLGetId(reader, 6);
                    mPaymentTypeID = SdlDB.SQLGetId(reader, 7);
                    mUserID = SdlDB.SQLGetId(reader, 8);
                    // A NULL flag reads as false.
                    mOnAccount = !reader.IsDBNull(9) && reader.GetBoolean(9);
                    mBankDate = reader.GetDateTime(10);
                    mDateCreated = reader.GetDateTime(11);
                    mDateEffective = reader.GetDateTime(12);
                    mDateChanged = reader.GetDateTime(13);
                    // Texts are trimmed, and NULL becomes an empty string.
                    mChangeReason = reader.IsDBNull(14) ? "" : reader.GetString(14).Trim();
                    mChangeByUserID = SdlDB.SQLGetId(reader, 15);
                    mComments = reader.IsDBNull(16) ? "" : reader.GetString(16).Trim();
                    mQuantity = reader.GetInt16(17);
                    mAmount = reader.GetDecimal(18);
                    mUnitPrice = SdlDB.SQLGetDecimal(reader, 19);
                    mTax = reader.IsDBNull(20) ? 0 : reader.GetDecimal(20);
                    mExpenseTypeID = SdlDB.SQLGetId(reader, 22);
                    mCancelTransactionID = SdlDB.SQLGetId(reader, 23);
                    // A NULL guest count reads as zero.
                    mAdults = Convert.ToInt16(!reader.IsDBNull(24) ? reader.GetInt16(24) : 0);
                    mChild1 = Convert.ToInt16(!reader.IsDBNull(25) ? reader.GetInt16(25) : 0);
                    mChild2 = Convert.ToInt16(!reader.IsDBNull(26) ? reader.GetInt16(26) : 0);
                    mChild3 = Convert.ToInt16(!reader.IsDBNull(27) ? reader.GetInt16(27) : 0);
                    // Stored as a floating-point column and kept as a double. NULL means the row
                    // is untaxed.
                    mTaxPerc = Convert.ToDouble(reader.IsDBNull(28) ? 0D : reader.GetDouble(28));
                    mIsAccommodation = !reader.IsDBNull(29) && reader.GetBoolean(29);
                    mInvoiceID = SdlDB.SQLGetId(reader, 30);
                    mLevy1Total = SdlDB.SQLGetDecimal(reader, 32);
                    mLevy2Total = SdlDB.SQLGetDecimal(reader, 33);
                    mOriginal_Row_ReservationID = SdlDB.SQLGetId(reader, 34);
                    mRateNameID = SdlDB.SQLGetId(reader, 35);
                    // A NULL night count defaults to one, as in initNew.
                    mNights = Convert.ToInt16(!reader.IsDBNull(36) ? reader.GetInt16(36) : 1);
                    // The product columns come back NULL when no product row matches ProductID,
                    // and then read as "Unknown".
                    mExtraProductName = reader.IsDBNull(37) ? "Unknown" : reader.GetString(37).Trim();
                    mExtraProductDescription = reader.IsDBNull(38) ? "Unknown" : reader.GetString(38).Trim();
                    mExtraProductTypeName = reader.IsDBNull(39) ? "Unknown" : reader.GetString(39).Trim();
                    // Rows saved without a source reservation are treated as coming from the
                    // reservation they are charged to.
                    if (mOriginal_Row_ReservationID <= 0)
                        mOriginal_Row_ReservationID = mRow_ReservationID;
                    // Unit price derived from the amount: Amount 300 over Quantity 6 gives 50.
                    if (mUnitPrice == decimal.Zero)
                        mUnitPrice = mAmount / mQuantity;
                    // Runs last because calcTax reads mTaxPerc and both levy amounts, all filled
                    // above. A row with Amount 1150, no levies and rate 15 gets Tax 1150 × 15 /
                    // 115 = 150.
                    if (mTax == decimal.Zero)
                        calcTax();

                    // Stops reading once the array is full, so rows beyond the earlier count are
                    // ignored.
                    if (i >= trans.Length) break;
                    // MemberwiseClone makes a shallow copy. Every field is a value type or a
                    // string, so later rows written into this instance do not change earlier
                    // entries.
                    trans[i] = (SdlWailtlistTransaction)this.MemberwiseClone();
                    i++;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                // The log entry uses the venue of the last row read. A NULL-column failure also
                // logs the key fields read so far, and the error is then thrown again, wrapped, so
                // callers never receive a partly filled array.
                conn.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                if (!string.IsNullOrEmpty(e.Message) && e.Message.Contains("Data is Null"))
                    SdlDB.WriteLog("TransactionID = " + mTransactionID.ToString() + " RatePriceType = " + mRatePriceType.ToString() + " ChannelID = " + mChannelID.ToString(), mVenueID, SdlDB.LogType.System, false);
                throw new Exception("Could not load the transactions", e);
            }
            return trans;
        }
        /// <summary>
        /// Static loader for every row of one venue, passed back through pTransLoad. It sets values
        /// through the properties instead of copying this instance, and returns true whenever no
        /// exception occurs, including when the venue has no rows and the array is empty.
        /// </summary>
        public static bool loadAllTransactions(int pVenueID, ref SdlWailtlistTransaction[] pTransLoad)
        {
            int i;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            pTransLoad = null;
            string whereClause = "WHERE VenueID=" + pVenueID.ToString();
            int rowCount = SdlDB.countRows("SdWaitlistTransactions", whereClause, conn);
            pTransLoad = new SdlWailtlistTransaction[rowCount];
            for (i = 0; i < rowCount; i++) pTransLoad[i] = new SdlWailtlistTransaction();
            try
            {
                // The column layout differs from LoadTransactions. WaitlistID, the invoice
                // subquery and Levy_SourceID are not selected, so WaitlistID and InvoiceID stay -1
                // on these objects and every index shifts; index 20 (LevyID) is skipped.
                string sql =
                    "SELECT SdWaitlistTransactions.TransactionID" +
                    ",SdWaitlistTransactions.RatePriceTypeID" +
                    ",SdWaitlistTransactions.ChannelID" +
                    ",SdWaitlistTransactions.Row_ReservationID" +
                    ",SdWaitlistTransactions.VenueID" +
                    ",SdWaitlistTransactions.ProductID" +
                    ",SdWaitlistTransactions.PaymentTypeID" +
                    ",SdWaitlistTransactions.UserID" +
                    ",SdWaitlistTransactions.OnAccount" +

                    ",SdWaitlistTransactions.BankDate" +
                    ",SdWaitlistTransactions.DateCreated" +
                    ",SdWaitlistTransactions.DateEffective" +
                    ",SdWaitlistTransactions.DateChanged" +

                    ",SdWaitlistTransactions.ChangeReason" +
                    ",SdWaitlistTransactions.Change_UserID" +
                    ",SdWaitlistTransactions.Comments" +
                    ",SdWaitlistTransactions.Quantity" +
                    ",SdWaitlistTransactions.Amount" +
                    ",SdWaitlistTransactions.UnitPrice" +
                    ",SdWaitlistTransactions.Tax" +
                    ",SdWaitlistTransactions.LevyID" +
                    ",SdWaitlistTransactions.ExpenseTypeID" +

                    ",SdWaitlistTransactions.Cancel_TransactionID" +
                    ",SdWaitlistTransactions.Adults" +
                    ",SdWaitlistTransactions.Child1" +
                    ",SdWaitlistTransactions.Child2" +

                    ",SdWaitlistTransactions.Child3" +
                    ",SdWaitlistTransactions.TaxPerc" +
                    ",SdWaitlistTransactions.IsAccommodation" +
                    ",SdWaitlistTransactions.Levy1Total" +
                    ",SdWaitlistTransactions.Levy2Total" +
                    ",SdWaitlistTransactions.Original_Row_ReservationID" +
                    ",SdWaitlistTransactions.RateNameID" +
                    ",SdWaitlistTransactions.Nights" +
                    ",(SELECT TOP 1 SdProducts.Code FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +
                    ",(SELECT TOP 1 SdProducts.Description FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +
                    ",(SELECT TOP 1 SdProducts.Type FROM SdProducts WHERE SdProducts.ProductID=SdWaitlistTransactions.ProductID)" +

                    " FROM SdWaitlistTransactions " + whereClause;
                conn.Open();
                SqlCommand comm = new SqlCommand(sql, conn);
                reader = comm.ExecuteReader();
                i = 0;
                while (reader.Read())
                {
                    // Rows fill the ready-made objects in reader order. There is no ORDER BY, so
                    // the order is whatever the database returns.
                    pTransLoad[i].TransactionID = reader.GetInt32(0);
                    pTransLoad[i].RatePriceType = (RateType)reader.GetInt32(1);
                    pTransLoad[i].ChannelID = reader.GetInt32(2);
                    pTransLoad[i].Row_ReservationID = SdlDB.SQLGetId(reader, 3);
                    pTransLoad[i].VenueID = SdlDB.SQLGetId(reader, 4);
                    pTransLoad[i].ProductID = SdlDB.SQLGetId(reader, 5);
                    pTransLoad[i].PaymentTypeID = SdlDB.SQLGetId(reader, 6);
                    pTransLoad[i].UserID = SdlDB.SQLGetId(reader, 7);
                    pTransLoad[i].OnAccount = !reader.IsDBNull(8) && reader.GetBoolean(8);
                    pTransLoad[i].BankDate = reader.GetDateTime(9);
                    pTransLoad[i].DateCreated = reader.GetDateTime(10);
                    pTransLoad[i].DateEffective = reader.GetDateTime(11);
                    pTransLoad[i].DateChanged = reader.GetDateTime(12);
                    pTransLoad[i].ChangeReason = reader.IsDBNull(13) ? "" : reader.GetString(13).Trim();
                    pTransLoad[i].ChangeByUserID = SdlDB.SQLGetId(reader, 14);
                    pTransLoad[i].Comments = reader.IsDBNull(15) ? "" : reader.GetString(15).Trim();
                    pTransLoad[i].Quantity = reader.GetInt16(16);
                    pTransLoad[i].Amount = reader.GetDecimal(17);
                    pTransLoad[i].UnitPrice = SdlDB.SQLGetDecimal(reader, 18);
                    // A NULL tax is stored as zero, which the Tax getter turns into a computed
                    // value on first read.
                    pTransLoad[i].Tax = reader.IsDBNull(19) ? 0 : reader.GetDecimal(19);
                    pTransLoad[i].ExpenseTypeID = SdlDB.SQLGetId(reader, 21);
                    pTransLoad[i].CancelTransactionID = SdlDB.SQLGetId(reader, 22);
                    pTransLoad[i].Adults = Convert.ToInt16(!reader.IsDBNull(23) ? reader.GetInt16(23) : 0);
                    pTransLoad[i].Child1 = Convert.ToInt16(!reader.IsDBNull(24) ? reader.GetInt16(24) : 0);
                    pTransLoad[i].Child2 = Convert.ToInt16(!reader.IsDBNull(25) ? reader.GetInt16(25) : 0);
                    pTransLoad[i].Child3 = Convert.ToInt16(!reader.IsDBNull(26) ? reader.GetInt16(26) : 0);
                    pTransLoad[i].TaxPerc = Convert.ToDouble(reader.IsDBNull(27) ? 0D : reader.GetDouble(27));
                    pTransLoad[i].IsAccommodation = !reader.IsDBNull(28) && reader.GetBoolean(28);
                    pTransLoad[i].Levy1Total = SdlDB.SQLGetDecimal(reader, 29);
                    pTransLoad[i].Levy2Total = SdlDB.SQLGetDecimal(reader, 30);
                    pTransLoad[i].Original_Row_ReservationID = SdlDB.SQLGetId(reader, 31);
                    pTransLoad[i].RateNameID = SdlDB.SQLGetId(reader, 32);
                    pTransLoad[i].Nights = Convert.ToInt16(!reader.IsDBNull(33) ? reader.GetInt16(33) : 1);
                    pTransLoad[i].ExtraProductName = reader.IsDBNull(34) ? "Unknown" : reader.GetString(34).Trim();
                    pTransLoad[i].ExtraProductDescription = reader.IsDBNull(35) ? "Unknown" : reader.GetString(35).Trim();
                    pTransLoad[i].ExtraProductTypeName = reader.IsDBNull(36) ? "Unknown" : reader.GetString(36).Trim();
                    // Same source-reservation fallback as LoadTransactions.
                    if (pTransLoad[i].Original_Row_ReservationID <= 0)
                        pTransLoad[i].Original_Row_ReservationID = pTransLoad[i].Row_ReservationID;
                    if (pTransLoad[i].UnitPrice == decimal.Zero)
                        pTransLoad[i].UnitPrice = pTransLoad[i].Amount / pTransLoad[i].Quantity;
                    if (i >= pTransLoad.Length) break;
                    pTransLoad[i] = (SdlWailtlistTransaction)pTransLoad[i];
                    i++;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the transactions", e);
            }
            return (pTransLoad != null);
        }

        /// <summary>
        /// Returns the active commission rows whose source reservation is
        /// pOriginal_Row_ReservationID. It returns null when pTranID is not positive or nothing
        /// matches; reverseCommission cancels whatever comes back.
        /// </summary>
        public static SdlWailtlistTransaction[] GetTranCommissionAndLevies(int pTranID, int pOriginal_Row_ReservationID)
        {
            SdlWailtlistTransaction[] trans = null;
            string whereClause = "";

            if (pTranID <= 0) return trans;

            // get the commission and levies - Where the current tran is not cancelled 
            whereClause = "WHERE SdWaitlistTransactions.Cancel_TransactionID IS NULL" +
                " AND (SdWaitlistTransactions.Original_Row_ReservationID=" + pOriginal_Row_ReservationID.ToString() +
                " AND SdWaitlistTransactions.ExpenseTypeID = " + ((int)ExpenseTypes.Commissions).ToString() + ")";

            // LoadTransactions is an instance method, so a throwaway object runs it.
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

            // Groups by charged reservation, puts guest rows before account rows, then lists
            // products, payments and expense rows by descending key and finally by effective date.
            string orderByClause = "ORDER BY SdWaitlistTransactions.Row_ReservationID,SdWaitlistTransactions.OnAccount,SdWaitlistTransactions.ProductID DESC,SdWaitlistTransactions.PaymentTypeID DESC,SdWaitlistTransactions.ExpenseTypeID DESC,SdWaitlistTransactions.DateEffective";
            trans = tran.LoadTransactions(whereClause, orderByClause);
            return trans;
        }
        /// <summary>
        /// Active rows of one waitlist.
        /// </summary>
        public static SdlWailtlistTransaction[] GetWaitlistTrans(int pWaitlistID)
        {
            return GetWaitlistTrans("WaitlistID", pWaitlistID);
        }
        /// <summary>
        /// Active rows whose Original_Row_ReservationID equals the given key.
        /// </summary>
        public static SdlWailtlistTransaction[] GetOriginalResTrans(int pWaitlistID)
        {
            return GetWaitlistTrans("Original_Row_ReservationID", pWaitlistID);
        }
        /// <summary>
        /// pField goes into the SQL as a column name, so it must be one of the two column names
        /// passed by the public wrappers. The ordering starts with that same column.
        /// </summary>
        private static SdlWailtlistTransaction[] GetWaitlistTrans(string pField, int pWaitlistID)
        {
            SdlWailtlistTransaction[] trans = null;
            string whereClause = "";

            // Where the current tran is not cancelled 
            whereClause = "WHERE SdWaitlistTransactions.Cancel_TransactionID IS NULL" +
                " AND SdWaitlistTransactions." + pField + "=" + pWaitlistID.ToString();

            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

            string orderByClause = "ORDER BY  SdWaitlistTransactions." + pField +
                ",SdWaitlistTransactions.OnAccount" +
                ",SdWaitlistTransactions.ProductID DESC" +
                ",SdWaitlistTransactions.PaymentTypeID DESC" +
                ",SdWaitlistTransactions.ExpenseTypeID DESC" +
                ",SdWaitlistTransactions.DateEffective";
            trans = tran.LoadTransactions(whereClause, orderByClause);
            return trans;
        }
        /// <summary>
        /// Active rows charged to the given key itself or to any reservation whose
        /// CRS_GroupReservationID equals it, which covers a whole group when given its group key.
        /// </summary>
        public SdlWailtlistTransaction[] GetWaitlistTransAll(int pCRS_GroupReservationID)
        {
            SdlWailtlistTransaction[] trans = null;
            string whereClause = "";

            // Where the current tran is not cancelled 
            whereClause = "WHERE SdWaitlistTransactions.Cancel_TransactionID IS NULL" +
                " AND (SdWaitlistTransactions.Row_ReservationID=" + pCRS_GroupReservationID.ToString() +
                " OR SdWaitlistTransactions.Row_ReservationID IN (SELECT tmpR.Row_ReservationID FROM SdReservations AS tmpR WHERE tmpR.CRS_GroupReservationID=" + pCRS_GroupReservationID.ToString() + ")) ";

            string orderByClause = "ORDER BY  SdWaitlistTransactions.Row_ReservationID" +
                ",SdWaitlistTransactions.OnAccount" +
                ",SdWaitlistTransactions.ProductID DESC" +
                ",SdWaitlistTransactions.PaymentTypeID DESC" +
                ",SdWaitlistTransactions.ExpenseTypeID DESC" +
                ",SdWaitlistTransactions.DateEffective";

            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();
            trans = tran.LoadTransactions(whereClause, orderByClause);

            return trans;
        }

        /// <summary>
        /// Inserts this object as a new row and never updates an existing one, which is why
        /// CancelTransaction and EditTransaction both work by inserting and linking. It returns
        /// false without writing when WaitlistID is not positive, and true when the database hands
        /// back a positive key.
        /// </summary>
        public bool Save(float pTaxPerc)
        {
            bool success = false;
            SqlCommand sqlComm;
            SqlConnection conn = SdlDB.newConnection();

            if (mWaitlistID <= 0) return false;
            // Rows with no user are credited to the system user SdlDB.LordaliaUserID.
            // ChargeCommission relies on this by passing -1.
            if (mUserID <= 0) mUserID = SdlDB.LordaliaUserID;

            try
            {
                // The rate passed in replaces the stored one before tax is computed again.
                mTaxPerc = pTaxPerc;
                // Make payments -ve
                if (mPaymentTypeID > 0 && mAmount > decimal.Zero && !IsCancelled)
                    mAmount = -mAmount;
                if (mQuantity <= 0) mQuantity = 1;
                // The unit price is always derived here, replacing any value a caller set. Amount
                // 300 with Quantity 6 gives 50, and a per-unit room row built with Quantity 0 is
                // first raised to 1, so its unit price equals its amount.
                mUnitPrice = mAmount / mQuantity;
                // Tax is always computed again from the final amount, the levies and the rate set
                // above.
                calcTax();

                // Clearing the key means a failed insert leaves the object marked as unsaved.
                mTransactionID = -1;
                mDateCreated = DateTime.Now;
                conn.Open();
                // Keys, flags and counts are written into the SQL text, while dates and money go
                // through typed parameters. Adults keeps its value when it is zero or more, or
                // exactly -2; negative child counts are stored as zero, nights below one as one,
                // and the OUTPUT clause returns the new TransactionID as the scalar result.
                string sql = "INSERT INTO SdWaitlistTransactions ( SdWaitlistTransactions.WaitlistID,SdWaitlistTransactions.RatePriceTypeID,SdWaitlistTransactions.ChannelID,SdWaitlistTransactions.Row_ReservationID,SdWaitlistTransactions.VenueID,SdWaitlistTransactions.ProductID,SdWaitlistTransactions.PaymentTypeID,SdWaitlistTransactions.UserID,SdWaitlistTransactions.OnAccount,SdWaitlistTransactions.BankDate,SdWaitlistTransactions.DateCreated,SdWaitlistTransactions.DateEffective,SdWaitlistTransactions.DateChanged,SdWaitlistTransactions.ChangeReason,SdWaitlistTransactions.Change_UserID,SdWaitlistTransactions.Comments,SdWaitlistTransactions.Quantity,SdWaitlistTransactions.Amount,SdWaitlistTransactions.UnitPrice,SdWaitlistTransactions.Tax,SdWaitlistTransactions.ExpenseTypeID,SdWaitlistTransactions.Cancel_TransactionID,SdWaitlistTransactions.Adults,SdWaitlistTransactions.Child1,SdWaitlistTransactions.Child2,SdWaitlistTransactions.Child3,SdWaitlistTransactions.TaxPerc,SdWaitlistTransactions.IsAccommodation,SdWaitlistTransactions.Original_Row_ReservationID,SdWaitlistTransactions.Levy1Total,SdWaitlistTransactions.Levy2Total,SdWaitlistTransactions.RateNameID,SdWaitlistTransactions.Nights) OUTPUT inserted.TransactionID VALUES (" +
                    SdlDB.SQLSetIdStr(mWaitlistID) +
                    "," + SdlDB.SQLSetIdStr((int)mRatePriceType) +
                    "," + SdlDB.SQLSetIdStr(mChannelID) +
                    "," + SdlDB.SQLSetIdStr(mRow_ReservationID) +
                    "," + SdlDB.SQLSetIdStr(mVenueID) +
                    "," + SdlDB.SQLSetIdStr(mProductID) +
                    "," + SdlDB.SQLSetIdStr(mPaymentTypeID) +
                    "," + SdlDB.SQLSetIdStr(mUserID) +
                    "," + SdlDB.SQLBoolean(mOnAccount) +
                    ",@BankDate" + // make this a date so no time
                    ",@DateCreated" +
                    ",@DateEffective" + // make this a date so no time
                    ",@DateChanged," +
                    SdlDB.setString(mChangeReason, true) +
                    "," + SdlDB.SQLSetIdStr(mChangeByUserID) +
                    "," + SdlDB.setString(mComments, true) +
                    "," + mQuantity.ToString() +
                    ",@Amount" +
                    ",@UnitPrice" +
                    ",@Tax," +
                    SdlDB.SQLSetIdStr(mExpenseTypeID) +
                    "," + SdlDB.SQLSetIdStr(mCancelTransactionID) +
                    "," + (mAdults >= 0 || mAdults == -2 ? mAdults : 0).ToString() +
                    "," + (mChild1 >= 0 ? mChild1 : 0).ToString() +
                    "," + (mChild2 >= 0 ? mChild2 : 0).ToString() +
                    "," + (mChild3 >= 0 ? mChild3 : 0).ToString() +
                    "," + mTaxPerc.ToString() +
                    "," + SdlDB.SQLBoolean(mIsAccommodation) +
                    "," + SdlDB.SQLSetIdStr(mOriginal_Row_ReservationID) +
                    ",@Levy1Total" +
                    ",@Levy2Total" +
                    "," + SdlDB.SQLSetIdStr(mRateNameID) +
                    "," + (mNights > 0 ? mNights : 1).ToString() +
                    ")";
                lock (conn)
                {
                    sqlComm = new SqlCommand(sql, conn);
                    // Rows that are not payments get today's bank date. Payments keep the date
                    // part of mBankDate, so a payment dated yesterday and entered today stays on
                    // yesterday's bank date.
                    if (mPaymentTypeID <= 0)
                        sqlComm.Parameters.Add("@BankDate", System.Data.SqlDbType.DateTime).Value = DateTime.Now.Date;
                    else
                        sqlComm.Parameters.Add("@BankDate", System.Data.SqlDbType.DateTime).Value = mBankDate.Date;
                    sqlComm.Parameters.Add("@DateCreated", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                    // Stored without a time so that date-range filters on it cover whole days.
                    sqlComm.Parameters.Add("@DateEffective", System.Data.SqlDbType.DateTime).Value = mDateEffective.Date;
                    sqlComm.Parameters.Add("@DateChanged", System.Data.SqlDbType.DateTime).Value = mDateChanged;
                    sqlComm.Parameters.Add("@Amount", System.Data.SqlDbType.Money).Value = mAmount;
                    sqlComm.Parameters.Add("@UnitPrice", System.Data.SqlDbType.Money).Value = mUnitPrice;
                    sqlComm.Parameters.Add("@Tax", System.Data.SqlDbType.Money).Value = mTax;
                    sqlComm.Parameters.Add("@Levy1Total", System.Data.SqlDbType.Money).Value = mLevy1Total;
                    sqlComm.Parameters.Add("@Levy2Total", System.Data.SqlDbType.Money).Value = mLevy2Total;

                    // Takes the key from the OUTPUT clause. An insert that fails raises an
                    // exception and goes to the catch block instead.
                    mTransactionID = (int)sqlComm.ExecuteScalar();
                    success = mTransactionID > 0;
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving transations", e);
            }
            // Balances are computed again even when success is false, and for the charged
            // reservation rather than the source one.
            UpdateBalances(mRow_ReservationID);
            if (success)
                SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);

            return success;
        }

        /// <summary>
        /// Posts a negative, account-side commission row against pChargeTo_Row_ReservationID for a
        /// booking made by a named party, using the reservation's commission percentage. Bookings
        /// recorded as "&lt;Guest&gt;" or with no booker name, and totals of zero or less, get no
        /// row.
        /// </summary>
        public static void ChargeCommission(SdlReservation pRes, int pChargeTo_Row_ReservationID, decimal pAmount, float pCommTax, bool pIsLiteChannel)
        {
            if (pAmount <= decimal.Zero) return;
            if (pRes == null || pRes.BookedByName.Trim() == "" || pRes.BookedByName == "<Guest>") return;//return it if no commission as to be charged - that is "Guest"

            SdlReservation.CommDetails comdetails = SdlReservation.GetCommDetails(pRes.Row_ReservationID);

            SdlWailtlistTransaction comTran = new SdlWailtlistTransaction();
            comTran.ChannelID = pRes.ChannelID;
            comTran.VenueID = pRes.VenueID;
            comTran.Row_ReservationID = pChargeTo_Row_ReservationID;
            comTran.WaitlistID = pChargeTo_Row_ReservationID;
            comTran.Original_Row_ReservationID = pRes.Row_ReservationID;
            comTran.Comments = "Trade Discount";
            comTran.Quantity = 1;
            comTran.ExpenseTypeID = (int)ExpenseTypes.Commissions;
            comTran.UserID = -1; // The system user this logged on user was responsible for it
            comTran.OnAccount = true;
            comTran.IsAccommodation = false;
            // The percentage is applied in floating point, then converted to decimal and negated:
            // a total of 1000 at a CommissionPerc of 10 gives -100. Save later derives the unit
            // price again and computes tax at pCommTax.
            comTran.UnitPrice = comTran.Amount = ((decimal)((float)pAmount * comdetails.CommissionPerc / 100)) * decimal.MinusOne;
            comTran.DateEffective = DateTime.Now.Date;
            // A zero percentage gives a zero amount, and then nothing is saved.
            if (comTran.Amount * decimal.MinusOne != decimal.Zero)
                comTran.Save(pCommTax);
        }

        /// <summary>
        /// Charges every reservation of a group, the master room (whose own key equals the group
        /// key) before the other rooms, passing pDoGroup true each time. It returns false only for
        /// a group key that is not positive and true otherwise, even when the group fails to load,
        /// and the messages produced are thrown away.
        /// </summary>
        public static bool ChargeAccommodation(int pCRS_GroupID, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol)
        {
            if (pCRS_GroupID <= 0) return false;
            string msg = "";

            SdlReservation[] reservations = SdlReservation.LoadGroup(pCRS_GroupID);
            if (reservations != null)
            {
                foreach (SdlReservation res in reservations)
                {
                    if (res.Row_ReservationID == res.CRS_GroupID)
                    {
                        generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out msg);
                    }
                }

                foreach (SdlReservation res in reservations)
                {
                    if (res.Row_ReservationID != res.CRS_GroupID)
                    {
                        generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out msg);
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Shortcut that always charges the whole group when the reservation belongs to one.
        /// </summary>
        public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, out string msg, string child1 = "", string child2 = "", string child3 = "")
        {
            return ChargeAccommodation(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, true, out msg, child1, child2, child3);
        }
        /// <summary>
        /// With pDoGroup set and a group present, charges the loaded group, master room first, and
        /// stops at the first reservation that reports a message. In that case pRes is charged only
        /// through its own entry in the group, and nothing is charged if the group cannot be
        /// loaded. Without a group only pRes is charged, and false is returned only when pRes has
        /// no positive key.
        /// </summary>
        public static bool ChargeAccommodation(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1, string child2, string child3)
        {
            msg = "";
            if (pRes.Row_ReservationID <= 0) return false;

            if (pDoGroup && pRes.CRS_GroupID > 0)
            {
                SdlReservation[] reservations = SdlReservation.LoadGroup(pRes.CRS_GroupID);
                if (reservations != null)
                {
                    bool ret = false;
                    foreach (SdlReservation res in reservations)
                    {
                        if (res.Row_ReservationID == res.CRS_GroupID)
                        {
                            generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
                            if (!String.IsNullOrEmpty(msg))
                            {
                                ret = true;
                                break;
                            }
                        }
                    }

                    // The other rooms are charged only when charging the master room produced no
                    // message.
                    if (!ret)
                    {
                        foreach (SdlReservation res in reservations)
                        {
                            if (res.Row_ReservationID != res.CRS_GroupID)
                            {
                                generateRoomCharges(res, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
                                if (!String.IsNullOrEmpty(msg))
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                generateRoomCharges(pRes, pBookedByGuest, pOnAccount, pIsLiteChannel, pVenueID, pChannelID, pUserID, pCommTax, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pCurrSymbol, pDoGroup, out msg, child1, child2, child3);
            }

            return true;
        }

        /// <summary>
        /// Cancel this reservation's accommodation transactions
        /// </summary>
        private static void accomReCharge(int pRow_ResID, int pActiveUserID, bool pDoGroup)
        {
            // pDoGroup picks rows by WaitlistID, otherwise by source reservation. Of these,
            // accommodation rows and rows priced from a rate name are cancelled with the default
            // options, so cancelling an accommodation row also reverses its commission.
            SdlWailtlistTransaction[] trans = null;
            if (pDoGroup)
                trans = GetWaitlistTrans(pRow_ResID);
            else
                trans = GetOriginalResTrans(pRow_ResID);

            if (trans != null)
                foreach (SdlWailtlistTransaction tran in trans)
                {
                    // The test comes down to being an accommodation row or having a positive
                    // RateNameID.
                    if (tran.IsAccommodation || (!tran.IsAccommodation && tran.RateNameID > 0))
                        tran.CancelTransaction("Accommodation Recharged", pActiveUserID);
                }
        }

        private void reverseCommission(int pTranID, int pOriginal_Row_ReservationID, string pReason, int pActiveUserID)
        {
            // Cancels each active commission row of the source reservation. Those rows are not
            // accommodation rows, so cancelling them does not start another reversal.
            SdlWailtlistTransaction[] trans = GetTranCommissionAndLevies(pTranID, pOriginal_Row_ReservationID);//commission and levies
            if (trans != null)
                foreach (SdlWailtlistTransaction tran in trans)
                    tran.CancelTransaction(pReason, pActiveUserID);
        }

        /// <summary>
        /// Saves the room and package rows of one reservation, then posts commission on their
        /// combined amount. All rows go to the group key when the group's master room pays,
        /// otherwise to the reservation itself.
        /// </summary>
        private static void generateRoomCharges(SdlReservation pRes, bool pBookedByGuest, bool pOnAccount, bool pIsLiteChannel, int pVenueID, int pChannelID, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol, bool pDoGroup, out string msg, string child1 = "", string child2 = "", string child3 = "")
        {
            msg = "";
            bool ret = true;
            int resERID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                resERID = pRes.CRS_GroupID;
            decimal total = default(decimal);

            // Counts calendar dates, so arriving one evening and leaving the next morning is one
            // night whatever the times.
            int nights = (pRes.DateDeparture.Date - pRes.DateArrival.Date).Days;

            // A positive per-unit price charges the room as a single unit in one row. Otherwise
            // adults and each child category get rows of their own.
            if (pRes.PricePerDayUnit > 0)
            {
                total += saveRoomCharge(pRes.PricePerDayUnit, 0, 0, 0, 0, nights, true, pRes.DateArrival, resERID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
            }
            else
            {
                if (pRes.Adults > 0)
                {
                    decimal price = default(decimal);
                    // The adult count picks the price tier: one adult pays the single rate, two
                    // the sharing rate, three the extra-adult rate, four to eight their own tiers,
                    // and nine or more the last tier. The price is per person per night, so two
                    // adults at 50 for three nights cost 300.
                    switch (pRes.Adults)
                    {
                        case 1:
                            price = pRes.PricePerDaySingle;
                            break;
                        case 2:
                            price = pRes.PricePerDaySharing;
                            break;
                        case 3:
                            price = pRes.PricePerDayExtraAdult;
                            break;
                        case 4:
                            price = pRes.PricePerDayAdult4;
                            break;
                        case 5:
                            price = pRes.PricePerDayAdult5;
                            break;
                        case 6:
                            price = pRes.PricePerDayAdult6;
                            break;
                        case 7:
                            price = pRes.PricePerDayAdult7;
                            break;
                        case 8:
                            price = pRes.PricePerDayAdult8;
                            break;
                        default:
                            price = pRes.PricePerDayAdult9p;
                            break;
                    }
                    total += saveRoomCharge(price, (short)pRes.Adults, Convert.ToInt16(0), Convert.ToInt16(0), Convert.ToInt16(0), nights, false, pRes.DateArrival, resERID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol);
                }

                // Child rows pass the caller's category labels for their descriptions.
                if (pRes.Child1 > 0)
                    total += saveRoomCharge(pRes.PricePerDayChild1, Convert.ToInt16(0), pRes.Child1, Convert.ToInt16(0), Convert.ToInt16(0), nights, false, pRes.DateArrival, resERID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                if (pRes.Child2 > 0)
                    total += saveRoomCharge(pRes.PricePerDayChild2, Convert.ToInt16(0), Convert.ToInt16(0), pRes.Child2, Convert.ToInt16(0), nights, false, pRes.DateArrival, resERID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
                if (pRes.Child3 > 0)
                    total += saveRoomCharge(pRes.PricePerDayChild3, Convert.ToInt16(0), Convert.ToInt16(0), Convert.ToInt16(0), pRes.Child3, nights, false, pRes.DateArrival, resERID, pRes.Row_ReservationID, pRes.ProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRes.RateNameID, pCurrSymbol, child1, child2, child3);
            }

            #region RATE PACKAGES
            // Packages add product rows only when the reservation has a rate name and the first
            // value of the rate loaded for the arrival month and year is marked as a package.
            if (pRes.RateNameID > 0)
            {
                SdhRate rate = new SdhRate(pVenueID, pChannelID, pRes.DateArrival.Month, pRes.DateArrival.Year, pRes.RateNameID);
                if (rate.mRateVals != null)
                    if (rate.mRateVals[0].mIsPackage)
                    {
                        string description = "";
                        decimal totalPackages = 0.0M;
                        int nightsPackage = 0;
                        foreach (SdhRate.RateValues rateV in rate.mRateVals)
                        {
                            // Only active package values that name a product produce rows.
                            if (rateV.mProductID > 0 && rateV.mIsActive && rateV.mIsPackage)
                            {
                                // Quantities come from per-day arrays indexed by the arrival day
                                // minus one. A zero means one per night of the stay, so arriving
                                // on the 5th with a zero at index 4 for a three-night stay gives
                                // 3, while a stored 2 gives 2.
                                nightsPackage = rateV.mQuantity[pRes.DateArrival.Day - 1] == 0 ? (pRes.DateDeparture - pRes.DateArrival).Days : rateV.mQuantity[pRes.DateArrival.Day - 1];
                                // Type 0 charges the package per unit. Any other type charges per
                                // person, one row per guest category, with quantity equal to
                                // nights times that category's count: two nights and three adults
                                // give 6.
                                if (rateV.mRateType == 0)//0=PerUnit
                                {
                                    decimal pack = rateV.mUnit[pRes.DateArrival.Day - 1];
                                    description = "";

                                    totalPackages += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax
                                        , pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType
                                        , description, nightsPackage, pack, rateV.mProductID);
                                }
                                else
                                {
                                    if (pRes.Adults > 0)
                                    {
                                        decimal pack = rateV.mAdultpp[pRes.DateArrival.Day - 1];
                                        int quantity = nightsPackage * (short)pRes.Adults;
                                        description = " - per Adult";

                                        totalPackages += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax
                                            , pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType
                                            , description, quantity, pack, rateV.mProductID);
                                    }
                                    if (pRes.Child1 > 0)
                                    {
                                        decimal pack = rateV.mChild1pp[pRes.DateArrival.Day - 1];
                                        int quantity = nightsPackage * (short)pRes.Child1;
                                        description = " - per " + (String.IsNullOrEmpty(child1) ? "child" : child1);

                                        totalPackages += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax
                                            , pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType
                                            , description, quantity, pack, rateV.mProductID);
                                    }
                                    if (pRes.Child2 > 0)
                                    {
                                        decimal pack = rateV.mChild2pp[pRes.DateArrival.Day - 1];
                                        int quantity = nightsPackage * (short)pRes.Child2;
                                        description = " - per " + (String.IsNullOrEmpty(child2) ? "child" : child2);

                                        totalPackages += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax
                                            , pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType
                                            , description, quantity, pack, rateV.mProductID);
                                    }
                                    if (pRes.Child3 > 0)
                                    {
                                        decimal pack = rateV.mChild3pp[pRes.DateArrival.Day - 1];
                                        int quantity = nightsPackage * (short)pRes.Child3;
                                        description = " - per " + (String.IsNullOrEmpty(child3) ? "child" : child3);

                                        totalPackages += chargePackageProduct(pRes, pUserID, pOnAccount, pAccomTax
                                            , pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType
                                            , description, quantity, pack, rateV.mProductID);
                                    }
                                }
                            }
                        }
                        // Package amounts, including any inclusive levy added on top, join the
                        // base used for commission.
                        if (ret)
                            total += totalPackages;
                    }
            }
            #endregion

            // Room amounts count as built, while package amounts count only when their save
            // succeeded.
            ChargeCommission(pRes, resERID, total, pCommTax, pIsLiteChannel);

        }

        /// <summary>
        /// Builds, levies and saves one package product row for pRes, returning its amount when
        /// saved and zero otherwise. It matches getPackageProductTrans except that it sets
        /// WaitlistID, which Save requires to be positive.
        /// </summary>
        private static decimal chargePackageProduct(SdlReservation pRes
            , int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType
            , string pDescription, int pQuantity, decimal pPrice, int pProductID)
        {
            SdlProduct.PackageProduct pack = SdlProduct.GetPackageProduct(pProductID);

            int resERID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                resERID = pRes.CRS_GroupID;

            SdlWailtlistTransaction packTrans = new SdlWailtlistTransaction();
            // Package rows take effect on the arrival date, like room rows.
            packTrans.DateEffective = pRes.DateArrival;
            packTrans.ChannelID = pRes.ChannelID;
            packTrans.VenueID = pRes.VenueID;
            packTrans.Comments = pack.Description + pDescription;
            packTrans.Quantity = (short)pQuantity;
            packTrans.ProductID = pProductID;
            packTrans.UserID = pUserID;
            // Amount is the price times the quantity, for example 25 × 6 = 150.
            packTrans.Amount = pPrice * (decimal)packTrans.Quantity;
            packTrans.OnAccount = pOnAccount;
            packTrans.RateNameID = pRes.RateNameID;
            packTrans.Row_ReservationID = resERID;
            packTrans.WaitlistID = resERID;
            packTrans.Original_Row_ReservationID = pRes.Row_ReservationID;

            //LEVIES ----
            if (packTrans.Amount != decimal.Zero && packTrans.ProductID > 0)
            {
                if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                {
                    if (pack.Levy1Applied || pack.Levy2Applied)
                    {
                        // The rate used to strip tax is zero for untaxed products, matching the
                        // rate passed to Save at the end.
                        float taxPerc = pack.Taxed ? pTaxPerc : 0;
                        double levyPercentageTotal = 0;

                        // First stage: a fixed (type 1) or inclusive (type 3) levy is its
                        // percentage of the amount, so 10 percent of 1000 is 100. An exclusive
                        // (type 2) levy only adds its percentage to the total used below, and
                        // negative amounts skip this stage.
                        if (pLevy1Percentage > 0 && pack.Levy1Applied)
                        {
                            if (packTrans.Amount >= decimal.Zero)
                            {
                                packTrans.Levy1Total = (decimal)pLevy1Percentage;
                                switch (pLevy1RateType)
                                {
                                    case 1://Fixed
                                        packTrans.Levy1Total = (packTrans.Amount * packTrans.Levy1Total) / 100;
                                        break;
                                    case 2://Tax Exclusive
                                        levyPercentageTotal += pLevy1Percentage;
                                        break;
                                    case 3://Tax Inclusive
                                        packTrans.Levy1Total = (packTrans.Amount * packTrans.Levy1Total) / 100;
                                        break;
                                }
                            }
                        }

                        if (pLevy2Percentage > 0 && pack.Levy2Applied)
                        {
                            if (packTrans.Amount >= decimal.Zero)
                            {
                                packTrans.Levy2Total = (decimal)pLevy2Percentage;
                                switch (pLevy2RateType)
                                {
                                    case 1://Fixed
                                        packTrans.Levy2Total = (packTrans.Amount * packTrans.Levy2Total) / 100;
                                        break;
                                    case 2://Tax Exclusive
                                        levyPercentageTotal += pLevy2Percentage;
                                        break;
                                    case 3://Tax Inclusive
                                        packTrans.Levy2Total = (packTrans.Amount * packTrans.Levy2Total) / 100;
                                        break;
                                }
                            }
                        }

                        // Second stage, chosen by the first levy's type alone. For exclusive
                        // levies the amount is treated as containing tax and the collected levy
                        // percentages: Amount 1100 with one 10 percent levy and no tax gives a net
                        // of 1100 − 1100 × 10/110 = 1000 and a levy of 100, and with 15 percent
                        // tax as well the net is 1100 − 1100 × 25/125 = 880 and the levy 88.
                        if (pLevy1RateType == 2)// Exclusive
                        {
                            decimal amount = packTrans.Amount;
                            levyPercentageTotal += taxPerc;
                            amount = packTrans.Amount - (packTrans.Amount * Convert.ToDecimal(levyPercentageTotal) / Convert.ToDecimal(levyPercentageTotal + 100));

                            if (pLevy1Percentage > 0 && pack.Levy1Applied)
                                packTrans.Levy1Total = (amount * (decimal)pLevy1Percentage) / 100;

                            if (pLevy2Percentage > 0 && pack.Levy2Applied)
                                packTrans.Levy2Total = (amount * (decimal)pLevy2Percentage) / 100;
                        }
                        else if (pLevy1RateType == 3)//inclusive
                        {
                            // An inclusive levy is added on top of the amount, so 1000 with a 10
                            // percent levy becomes 1100. calcTax takes the levy back out before
                            // extracting tax.
                            packTrans.Amount += packTrans.LevyTotal;
                        }
                    }
                }
            }
            // Taxed products are saved with the rate passed in, the others with zero.
            if (packTrans.Save(pack.Taxed ? pTaxPerc : 0))
                return packTrans.Amount;
            else
                return decimal.Zero;
        }

        /// <summary>
        /// Builds a package product row like chargePackageProduct but does not save it;
        /// GetRateTransactions uses it for previews. WaitlistID keeps its default.
        /// </summary>
        private static SdlWailtlistTransaction getPackageProductTrans(SdlReservation pRes
            , int pUserID, bool pOnAccount, float pTaxPerc, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType
            , string pDescription, int pQuantity, decimal pPrice, int pProductID)
        {
            SdlProduct.PackageProduct pack = SdlProduct.GetPackageProduct(pProductID);

            int resERID = pRes.Row_ReservationID;
            if (pRes.CRS_GroupID > 0 && pRes.ChargeMasterRoom)
                resERID = pRes.CRS_GroupID;

            SdlWailtlistTransaction packTrans = new SdlWailtlistTransaction();
            packTrans.DateEffective = pRes.DateArrival;
            packTrans.ChannelID = pRes.ChannelID;
            packTrans.VenueID = pRes.VenueID;
            packTrans.Comments = pack.Description + pDescription;
            packTrans.Quantity = (short)pQuantity;
            packTrans.ProductID = pProductID;
            packTrans.UserID = pUserID;
            packTrans.Amount = pPrice * (decimal)packTrans.Quantity;
            packTrans.OnAccount = pOnAccount;
            packTrans.RateNameID = pRes.RateNameID;
            packTrans.Row_ReservationID = resERID;
            packTrans.Original_Row_ReservationID = pRes.Row_ReservationID;

            //LEVIES ----
            if (packTrans.Amount != decimal.Zero && packTrans.ProductID > 0)
            {
                if (pLevy1Percentage > 0 || pLevy2Percentage > 0)
                {
                    if (pack.Levy1Applied || pack.Levy2Applied)
                    {
                        float taxPerc = pack.Taxed ? pTaxPerc : 0;
                        double levyPercentageTotal = 0;

                        if (pLevy1Percentage > 0 && pack.Levy1Applied)
                        {
                            if (packTrans.Amount >= decimal.Zero)
                            {
                                packTrans.Levy1Total = (decimal)pLevy1Percentage;
                                switch (pLevy1RateType)
                                {
                                    case 1://Fixed
                                        packTrans.Levy1Total = (packTrans.Amount * packTrans.Levy1Total) / 100;
                                        break;
                                    case 2://Tax Exclusive
                                        levyPercentageTotal += pLevy1Percentage;
                                        break;
                                    case 3://Tax Inclusive
                                        packTrans.Levy1Total = (packTrans.Amount * packTrans.Levy1Total) / 100;
                                        break;
                                }
                            }
                        }

                        if (pLevy2Percentage > 0 && pack.Levy2Applied)
                        {
                            if (packTrans.Amount >= decimal.Zero)
                            {
                                packTrans.Levy2Total = (decimal)pLevy2Percentage;
                                switch (pLevy2RateType)
                                {
                                    case 1://Fixed
                                        packTrans.Levy2Total = (packTrans.Amount * packTrans.Levy2Total) / 100;
                                        break;
                                    case 2://Tax Exclusive
                                        levyPercentageTotal += pLevy2Percentage;
                                        break;
                                    case 3://Tax Inclusive
                                        packTrans.Levy2Total = (packTrans.Amount * packTrans.Levy2Total) / 100;
                                        break;
                                }
                            }
                        }

                        if (pLevy1RateType == 2)// Exclusive
                        {
                            decimal amount = packTrans.Amount;
                            levyPercentageTotal += taxPerc;
                            amount = packTrans.Amount - (packTrans.Amount * Convert.ToDecimal(levyPercentageTotal) / Convert.ToDecimal(levyPercentageTotal + 100));

                            if (pLevy1Percentage > 0 && pack.Levy1Applied)
                                packTrans.Levy1Total = (amount * (decimal)pLevy1Percentage) / 100;

                            if (pLevy2Percentage > 0 && pack.Levy2Applied)
                                packTrans.Levy2Total = (amount * (decimal)pLevy2Percentage) / 100;
                        }
                        else if (pLevy1RateType == 3)//inclusive
                        {
                            packTrans.Amount += packTrans.LevyTotal;
                        }
                    }
                }
            }

            return packTrans;
        }

        /// <summary>
        /// Builds a room row with getRoomCharge, saves it at the accommodation rate and returns its
        /// amount, including any inclusive levy, whether or not the save succeeded.
        /// </summary>
        private static decimal saveRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1 = "", string child2 = "", string child3 = "")
        {
            SdlWailtlistTransaction tran = getRoomCharge(pUnitPrice, pAdults, pChild1, pChild2, pChild3, pNights, pPerUnit, pDateArrival, pChargeTo_Row_ReservationID, pOriginal_Row_ReservationID, pProductID, pOnAccount, pVenueID, pChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, pRateNameID, pCurrSymbol, child1, child2, child3);

            tran.Save(pAccomTax);

            return tran.Amount;
        }

        /// <summary>
        /// Builds one unsaved accommodation row for either a whole unit or a single guest category.
        /// The first positive count among adults and the three child categories decides which, so
        /// callers pass only one. Amount is count × unit price × nights, and the description names
        /// the product type, the guests, the nights and the nightly price.
        /// </summary>
        private static SdlWailtlistTransaction getRoomCharge(decimal pUnitPrice, short pAdults, short pChild1, short pChild2, short pChild3, int pNights, bool pPerUnit, DateTime pDateArrival, int pChargeTo_Row_ReservationID, int pOriginal_Row_ReservationID, int pProductID, bool pOnAccount, int pVenueID, int pChannelID, int pUserID, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, int pRateNameID, string pCurrSymbol, string child1 = "", string child2 = "", string child3 = "")
        {
            string comment = "";
            string perNight = "";
            decimal total = pUnitPrice;

            // Per-unit rows keep the unit price as the nightly total and are multiplied only by
            // nights.
            if (pPerUnit)
                perNight = "pupn";//per unit per night
            else if (pAdults > 0)
            {
                total = pAdults * pUnitPrice;
                comment = " for " + pAdults.ToString() + " " + (pAdults > 1 ? "adults" : "adult");

                // Adult labels follow the price tiers in the callers: single for one, sharing for
                // two, plain per person for three or more.
                if (pAdults == 1) perNight = "pppn single";//per adult per night
                else if (pAdults == 2) perNight = "pppn sharing";
                else if (pAdults >= 3) perNight = "pppn";
            }
            else if (pChild1 > 0)
            {
                total = pChild1 * pUnitPrice;
                comment = " for " + pChild1.ToString() + " " + (String.IsNullOrEmpty(child1) ? (pChild1 > 1 ? "children" : "child") : child1);
                perNight = "pppn";
            }
            else if (pChild2 > 0)
            {
                total = pChild2 * pUnitPrice;
                comment = " for " + pChild2.ToString() + " " + (String.IsNullOrEmpty(child2) ? (pChild2 > 1 ? "children" : "child") : child2);
                perNight = "pppn";
            }
            else if (pChild3 > 0)
            {
                total = pChild3 * pUnitPrice;
                comment = " for " + pChild3.ToString() + " " + (String.IsNullOrEmpty(child3) ? (pChild3 > 1 ? "children" : "child") : child3);
                perNight = "pppn";
            }
            // Two adults at 50 for three nights give " for 2 adults for 3 nights @ " followed by
            // the currency symbol and "50.00 pppn sharing", placed after the product type name.
            comment += " for " + pNights.ToString() + " " + (pNights > 1 ? "nights" : "night") + " @ " + pCurrSymbol + pUnitPrice.ToString("0.00") + " " + perNight;
            // Nights multiply last: 2 × 50 × 3 = 300.
            total *= (decimal)pNights;

            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();
            tran.DateEffective = pDateArrival;
            tran.ChannelID = pChannelID;
            tran.VenueID = pVenueID;
            tran.Row_ReservationID = pChargeTo_Row_ReservationID;
            tran.WaitlistID = pChargeTo_Row_ReservationID;
            tran.Comments = SdlRoomType.getProductTypeName(pProductID, pVenueID, -1) + comment;
            // Quantity counts person-nights, 6 in that example, and is zero for per-unit rows,
            // which Save raises to one.
            tran.Quantity = (short)(pNights * (pAdults + pChild1 + pChild2 + pChild3));
            tran.ProductID = pProductID;
            tran.UserID = pUserID;
            tran.UnitPrice = pUnitPrice;
            tran.Amount = total;
            tran.IsAccommodation = true;
            tran.OnAccount = pOnAccount;
            // Set before the levies because exclusive levies strip tax at this rate.
            tran.TaxPerc = pAccomTax;
            tran.RateNameID = pRateNameID;
            tran.Nights = (short)pNights;
            tran.Adults = pAdults;
            tran.Child1 = pChild1;
            tran.Child2 = pChild2;
            tran.Child3 = pChild3;
            // Runs after Amount, ProductID, IsAccommodation and TaxPerc are set, since all of them
            // control the levies, and may raise Amount for inclusive levies.
            generateRoomTranLevies(ref tran, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType);

            tran.Original_Row_ReservationID = pOriginal_Row_ReservationID;

            return tran;
        }

        /// <summary>
        /// Computes both levy amounts of an accommodation row from the venue percentages, using the
        /// same two stages as the package builders. Here the levies depend on IsAccommodation
        /// instead of product flags, and the tax rate comes from the row.
        /// </summary>
        private static void generateRoomTranLevies(ref SdlWailtlistTransaction pSourceTran, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType)
        {
            // Both amounts are cleared first, so a row that gets no levy, because of a zero
            // amount, no product or no percentage, keeps no earlier value.
            pSourceTran.Levy1Total = decimal.Zero;
            pSourceTran.Levy2Total = decimal.Zero;
            if (pSourceTran.Amount == decimal.Zero) return;
            if (pSourceTran.ProductID <= 0) return;
            if (pLevy1Percentage <= 0 && pLevy2Percentage <= 0) return;
            double taxPerc = pSourceTran.TaxPerc;
            double levyPercentageTotal = 0;

            if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation)
            {
                // Negative amounts skip the first stage.
                if (pSourceTran.Amount >= decimal.Zero)
                {
                    pSourceTran.Levy1Total = (decimal)pLevy1Percentage;
                    switch (pLevy1RateType)
                    {
                        case 1://Fixed
                            pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
                            break;
                        case 2://Tax Exclusive
                            levyPercentageTotal += pLevy1Percentage;
                            break;
                        case 3://Tax Inclusive
                            pSourceTran.Levy1Total = (pSourceTran.Amount * pSourceTran.Levy1Total) / 100;
                            break;
                    }
                }
            }

            if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation)
            {
                if (pSourceTran.Amount >= decimal.Zero)
                {
                    pSourceTran.Levy2Total = (decimal)pLevy2Percentage;
                    switch (pLevy2RateType)
                    {
                        case 1://Fixed
                            pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;
                            break;
                        case 2://Tax Exclusive
                            levyPercentageTotal += pLevy2Percentage;
                            break;
                        case 3://Tax Inclusive
                            pSourceTran.Levy2Total = (pSourceTran.Amount * pSourceTran.Levy2Total) / 100;
                            break;
                    }
                }
            }

            // With TaxPerc 15, Amount 1250 and one exclusive 10 percent levy, the total is 25 and
            // the net is 1250 − 1250 × 25/125 = 1000, so the levy is 100. On save, calcTax then
            // gives (1250 − 100) × 15/115 = 150.
            if (pLevy1RateType == 2)// Exclusive
            {
                decimal amount = pSourceTran.Amount;
                levyPercentageTotal += taxPerc;
                amount = pSourceTran.Amount - (pSourceTran.Amount * Convert.ToDecimal(levyPercentageTotal) / Convert.ToDecimal(levyPercentageTotal + 100));

                if (pLevy1Percentage > 0 && pSourceTran.IsAccommodation)
                    pSourceTran.Levy1Total = (amount * (decimal)pLevy1Percentage) / 100;

                if (pLevy2Percentage > 0 && pSourceTran.IsAccommodation)
                    pSourceTran.Levy2Total = (amount * (decimal)pLevy2Percentage) / 100;
            }
            else if (pLevy1RateType == 3)//inclusive
            {
                // The levies were computed on the amount before they were added, so 1000 with 10
                // percent ends as 1100 with a levy of 100.
                pSourceTran.Amount += pSourceTran.LevyTotal;
            }
        }

        /// <summary>
        /// Builds, without saving, the room and package rows that charging each reservation would
        /// create. No commission rows are produced, OnAccount is always false, and charging to the
        /// group master is not applied.
        /// </summary>
        public static SdlWailtlistTransaction[] GetRateTransactions(SdlReservation[] pResers, int pUserID, float pCommTax, float pAccomTax, string pLevy1Name, string pLevy2Name, float pLevy1Percentage, float pLevy2Percentage, int pLevy1RateType, int pLevy2RateType, string pCurrSymbol)
        {
            List<SdlWailtlistTransaction> ret = new List<SdlWailtlistTransaction>();
            // Only a placeholder, replaced by each row built.
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

            foreach (SdlReservation res in pResers)
            {
                int nights = (res.DateDeparture.Date - res.DateArrival.Date).Days;
                if (res.PricePerDayUnit > decimal.Zero)
                {
                    // Per-unit rows get -1 as the charged reservation, while per-person rows are
                    // charged to the reservation itself.
                    ret.Add(getRoomCharge(res.PricePerDayUnit, 0, 0, 0, 0, nights, true, res.DateArrival, -1, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol));
                }
                else
                {
                    if (res.Adults > 0)
                    {
                        decimal price = default(decimal);
                        switch (res.Adults)
                        {
                            case 1:
                                price = res.PricePerDaySingle;
                                break;
                            case 2:
                                price = res.PricePerDaySharing;
                                break;
                            case 3:
                                price = res.PricePerDayExtraAdult;
                                break;
                            case 4:
                                price = res.PricePerDayAdult4;
                                break;
                            case 5:
                                price = res.PricePerDayAdult5;
                                break;
                            case 6:
                                price = res.PricePerDayAdult6;
                                break;
                            case 7:
                                price = res.PricePerDayAdult7;
                                break;
                            case 8:
                                price = res.PricePerDayAdult8;
                                break;
                            default:
                                price = res.PricePerDayAdult9p;
                                break;
                        }

                        tran = getRoomCharge(price, (short)res.Adults, Convert.ToInt16(0), Convert.ToInt16(0), Convert.ToInt16(0), nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
                        ret.Add(tran);
                    }
                    if (res.Child1 > 0)
                    {
                        // Child rows here pass no category labels, so their descriptions say
                        // "child" or "children".
                        tran = getRoomCharge(res.PricePerDayChild1, Convert.ToInt16(0), res.Child1, Convert.ToInt16(0), Convert.ToInt16(0), nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
                        ret.Add(tran);
                    }
                    if (res.Child2 > 0)
                    {
                        tran = getRoomCharge(res.PricePerDayChild2, Convert.ToInt16(0), Convert.ToInt16(0), res.Child2, Convert.ToInt16(0), nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
                        ret.Add(tran);
                    }
                    if (res.Child3 > 0)
                    {
                        tran = getRoomCharge(res.PricePerDayChild3, Convert.ToInt16(0), Convert.ToInt16(0), Convert.ToInt16(0), res.Child3, nights, false, res.DateArrival, res.Row_ReservationID, res.Row_ReservationID, res.ProductID, false, res.VenueID, res.ChannelID, pUserID, pAccomTax, pLevy1Name, pLevy2Name, pLevy1Percentage, pLevy2Percentage, pLevy1RateType, pLevy2RateType, res.RateNameID, pCurrSymbol);
                        ret.Add(tran);
                    }
                }

                #region PACKAGES
                if (res.RateNameID > 0)
                {
                    SdhRate rate = new SdhRate(res.VenueID, res.ChannelID, res.DateArrival.Month, res.DateArrival.Year, res.RateNameID);
                    if (rate.mRateVals != null)
                        if (rate.mRateVals[0].mIsPackage)
                        {
                            string description = "";
                            int nightsPackage = 0;
                            foreach (SdhRate.RateValues rateV in rate.mRateVals)
                            {
                                if (rateV.mProductID > 0 && rateV.mIsActive && rateV.mIsPackage)
                                {
                                    // Same night and quantity rules as generateRoomCharges.
                                    // Package rows are built at the accommodation rate, and their
                                    // descriptions use "child" for every child category.
                                    nightsPackage = rateV.mQuantity[res.DateArrival.Day - 1] == 0 ? (res.DateDeparture - res.DateArrival).Days : rateV.mQuantity[res.DateArrival.Day - 1];
                                    if (rateV.mRateType == 0)//0=PerUnit
                                    {
                                        decimal pack = rateV.mUnit[res.DateArrival.Day - 1];
                                        description = "";

                                        tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage
                                            , pLevy1RateType, pLevy2RateType, description, nightsPackage, pack, rateV.mProductID);
                                        ret.Add(tran);
                                    }
                                    else
                                    {
                                        if (res.Adults > 0)
                                        {
                                            decimal pack = rateV.mAdultpp[res.DateArrival.Day - 1];
                                            int quantity = nightsPackage * (short)res.Adults;
                                            description = " - per Adult";

                                            tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage
                                                , pLevy1RateType, pLevy2RateType, description, quantity, pack, rateV.mProductID);
                                            ret.Add(tran);
                                        }

                                        if (res.Child1 > 0)
                                        {
                                            decimal pack = rateV.mChild1pp[res.DateArrival.Day - 1];
                                            int quantity = nightsPackage * (short)res.Child1;
                                            description = " - per child";

                                            tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage
                                                , pLevy1RateType, pLevy2RateType, description, quantity, pack, rateV.mProductID);
                                            ret.Add(tran);
                                        }
                                        if (res.Child2 > 0)
                                        {
                                            decimal pack = rateV.mChild2pp[res.DateArrival.Day - 1];
                                            int quantity = nightsPackage * (short)res.Child2;
                                            description = " - per child";

                                            tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage
                                                , pLevy1RateType, pLevy2RateType, description, quantity, pack, rateV.mProductID);
                                            ret.Add(tran);
                                        }
                                        if (res.Child3 > 0)
                                        {
                                            decimal pack = rateV.mChild3pp[res.DateArrival.Day - 1];
                                            int quantity = nightsPackage * (short)res.Child3;
                                            description = " - per child";

                                            tran = getPackageProductTrans(res, pUserID, false, pAccomTax, pLevy1Percentage, pLevy2Percentage
                                                , pLevy1RateType, pLevy2RateType, description, quantity, pack, rateV.mProductID);
                                            ret.Add(tran);
                                        }
                                    }
                                }
                            }
                        }
                }
                #endregion
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Computes and stores the balances, throwing the values away.
        /// </summary>
        public static void UpdateBalances(int pRow_ReservationID)
        {
            decimal guestBalance = default(decimal);
            decimal agencyBalance = default(decimal);
            UpdateBalances(pRow_ReservationID, out guestBalance, out agencyBalance);
        }
        /// <summary>
        /// Writes the guest and account balances from CalcReservationBalance onto the reservation
        /// row and also hands them back. Errors from this UPDATE are thrown on without being
        /// logged.
        /// </summary>
        public static void UpdateBalances(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = default(decimal);
            accountBalance = default(decimal);
            SqlConnection targetConn = SdlDB.newConnection();
            CalcReservationBalance(pRow_ReservationID, out guestBalance, out accountBalance);

            string sql =
                "UPDATE SdReservations SET BalanceGuest=@BalanceGuest,BalanceCompany=@BalanceCompany" +
                " WHERE Row_ReservationID=" + pRow_ReservationID.ToString();

            targetConn.Open();
            SqlCommand comm = new SqlCommand(sql, targetConn);
            comm.Parameters.Add("@BalanceGuest", System.Data.SqlDbType.Money).Value = guestBalance;
            comm.Parameters.Add("@BalanceCompany", System.Data.SqlDbType.Money).Value = accountBalance;
            comm.ExecuteNonQuery();
            targetConn.Close();
        }

        /// <summary>
        /// Sums the signed amounts of active rows charged to the reservation, split by OnAccount
        /// into guest and account balances, in one query. Because payments are negative, 300 in
        /// room charges and a -300 payment give a guest balance of 0; a key that is not positive
        /// returns zeros without a query.
        /// </summary>
        public static void CalcReservationBalance(int pRow_ReservationID, out decimal guestBalance, out decimal accountBalance)
        {
            guestBalance = default(decimal);
            accountBalance = default(decimal);
            SqlDataReader reader;
            string sqlGuest;
            string sqlAccount;
            SqlConnection conn = SdlDB.newConnection();

            if (pRow_ReservationID <= 0) return;
            try
            {
                conn.Open();
                sqlGuest = "SELECT SUM(SdWaitlistTransactions.Amount) FROM SdWaitlistTransactions WHERE SdWaitlistTransactions.Row_ReservationID="
                    + pRow_ReservationID.ToString() + " AND SdWaitlistTransactions.OnAccount=" + SdlDB.SQLBoolean(false)
                    + " AND SdWaitlistTransactions.Cancel_TransactionID IS NULL";
                sqlAccount = "SELECT SUM(SdWaitlistTransactions.Amount) FROM SdWaitlistTransactions WHERE SdWaitlistTransactions.Row_ReservationID="
                    + pRow_ReservationID.ToString() + " AND SdWaitlistTransactions.OnAccount=" + SdlDB.SQLBoolean(true)
                    + " AND SdWaitlistTransactions.Cancel_TransactionID IS NULL";
                string sql = "SELECT (" + sqlGuest + ") AS resBalance,(" + sqlAccount + ") AS accBalance";

                SqlCommand command = new SqlCommand(sql, conn);
                // A timeout of 0 lets the query wait without limit.
                command.CommandTimeout = 0;
                reader = command.ExecuteReader();
                if (reader.Read())
                {
                    guestBalance = SdlDB.SQLGetDecimal(reader, 0);
                    accountBalance = SdlDB.SQLGetDecimal(reader, 1);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not calculate balance", e);
            }
        }
        /// <summary>
        /// Extracts the tax held in a tax-inclusive amount after taking out the levies, without
        /// rounding. Amount 1150 with no levies at 15 percent gives 1150 × 15 / 115 = 150.
        /// </summary>
        private void calcTax()
        {
            mTax = (mAmount - LevyTotal) * (decimal)mTaxPerc / (100M + (decimal)mTaxPerc);
        }

        /// <summary>
        /// Tries every row even after a failure and returns false if any cancellation failed. A
        /// null list counts as success.
        /// </summary>
        public static bool CancelTransactions(List<SdlWailtlistTransaction> pTrans, string pReason, int pActiveUserID)
        {
            bool success = true;
            if (pTrans != null)
                foreach (SdlWailtlistTransaction tran in pTrans)
                {
                    if (!tran.CancelTransaction(pReason, pActiveUserID))
                        success = false;
                }
            return success;
        }
        /// <summary>
        /// By default it reverses commissions and refuses invoiced rows.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID) { return CancelTransaction(pReason, pActiveUserID, true); }
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions) { return CancelTransaction(pReason, pActiveUserID, pReverseCommissions, true); }
        /// <summary>
        /// Cancels by inserting a reversal row and pointing the stored row at it. A fresh copy is
        /// loaded so the stored state decides; nothing happens when this object or the stored row
        /// is already cancelled, when the invoice check refuses it, or when the reversal fails to
        /// save. It returns true only when the stored row was marked.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced)
        {
            if (pCheckIfInvoiced)
                if (OnInvoice) return false;
            bool success = false;
            SqlConnection conn;
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();
            if (mCancelTransactionID <= 0 && tran.Load(mTransactionID) && tran.CancelTransactionID <= 0)
            {
                // The reversal is the stored row with its amount negated, linked back to it. Save
                // keeps a reversed payment positive because IsCancelled is true, and computes the
                // tax again from the negated amount.
                tran.Amount = tran.Amount * decimal.MinusOne;
                tran.Tax = tran.Tax * decimal.MinusOne;
                tran.DateChanged = DateTime.Now;
                tran.ChangeByUserID = pActiveUserID;
                tran.ChangeReason = pReason;
                tran.CancelTransactionID = mTransactionID;
                // Saved at the stored row's own rate.
                if (tran.Save((float)tran.TaxPerc))
                {
                    conn = SdlDB.newConnection();
                    try
                    {
                        // The IS NULL condition stops a row already cancelled by another call from
                        // being linked again; success then stays false. Once linked, both rows
                        // drop out of balances and active-row queries.
                        string sql = "UPDATE SdWaitlistTransactions SET Cancel_TransactionID=" + tran.TransactionID.ToString()
                            + ",DateChanged=@DateChanged"
                            + ",Change_UserID=" + pActiveUserID.ToString()
                            + ",ChangeReason=" + SdlDB.setString(pReason, true)
                            + " WHERE TransactionID=" + mTransactionID.ToString()
                            + " AND Cancel_TransactionID IS NULL";
                        conn.Open();
                        SqlCommand comm = new SqlCommand(sql, conn);
                        comm.Parameters.Add("@DateChanged", System.Data.SqlDbType.DateTime).Value = DateTime.Now;
                        success = comm.ExecuteNonQuery() > 0;
                        conn.Close();
                        // Balances are refreshed whether or not the update matched.
                        UpdateBalances(mRow_ReservationID);
                        if (success)
                        {
                            // Cancelling an accommodation row also cancels the commissions of its
                            // source reservation unless the caller opts out.
                            // TransferGroupTransactions and ChangeTransactionProduct opt out
                            // through EditTransaction.
                            if (mIsAccommodation && pReverseCommissions)
                                reverseCommission(mTransactionID, mOriginal_Row_ReservationID, pReason, pActiveUserID);
                            SdlReservation.SetWebUpdatedToFalse(mRow_ReservationID, mOriginal_Row_ReservationID);
                        }
                    }
                    catch (Exception e)
                    {
                        conn.Close();
                        SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                        throw new Exception("Could not update the transaction", e);
                    }
                }
            }
            return success;
        }

        public static bool CancelAddOnProducts(int pRow_ResID, int pVenueID)
        {
            // Cancels, as the system user and without excluding cancellation fees, each active row
            // from the reservation whose product belongs to the venue's add-on product type.
            int productTypeID = SdlProduct.GetAddOnProductTypeID(pVenueID);
            string whereClause = " Original_Row_ReservationID=" + pRow_ResID.ToString()
                + " AND ProductID IN (SELECT P.ProductID FROM SdProducts P WHERE P.ProductTypeID=" + productTypeID.ToString() + " AND P.VenueID=" + pVenueID.ToString() + ")";
            return CancelAllTransactions(pRow_ResID, "Reservation updated by integrator", SdlDB.LordaliaUserID, false, whereClause);
        }

        public static bool CancelAllOriginalTransactions(int pRow_ResID, string pReason, int pActiveUserID)
        {
            // Cancels each active row whose source is the reservation.
            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, false, " Original_Row_ReservationID=" + pRow_ResID.ToString());
        }

        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, bool pEntireGroup)
        {
            // By default targets rows charged to or coming from the reservation. With
            // pEntireGroup, unless the master pays, it instead targets every row charged to an
            // active reservation of the group keyed by pRow_ResID.
            string whereClause = " (Row_ReservationID=" + pRow_ResID.ToString() + " OR Original_Row_ReservationID=" + pRow_ResID.ToString() + ")";
            if (pEntireGroup && !SdlReservation.MasterPays(pRow_ResID))
                whereClause = " Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WHERE R.CRS_GroupReservationID=" + pRow_ResID.ToString() + " AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";
            return CancelAllTransactions(pRow_ResID, pReason, pActiveUserID, pExludingCancellationFees, whereClause);
        }

        public static bool CancelAllTransactions(int pRow_ResID, string pReason, int pActiveUserID, bool pExludingCancellationFees, string pWhere)
        {
            // Cancels each matching active row with the default options, so invoiced rows are
            // skipped and accommodation cancellations reverse commissions. Single failures are
            // ignored and the result is true unless an exception occurs; pWhere must not include
            // WHERE, because the keyword is added here.
            if (pRow_ResID <= 0) return false;
            SqlDataReader reader;
            SqlConnection conn;
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

            conn = SdlDB.newConnection();
            try
            {
                // Keeps product rows other than the cancellation fee and expense rows other than
                // refunds. Under SQL null rules, a row whose ProductID and ExpenseTypeID are both
                // NULL matches neither branch and is left alone.
                if (pExludingCancellationFees)
                    pWhere += " AND ((ProductID IS NOT NULL AND ProductID<>" + ((int)SdlWailtlistTransaction.Products.CancellationFee).ToString() + ") OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + ((int)ExpenseTypes.Refund).ToString() + "))";
                conn.Open();
                SqlCommand comm = new SqlCommand("SELECT TransactionID FROM SdWaitlistTransactions WHERE " + pWhere + " AND Cancel_TransactionID IS NULL", conn);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    // One object is reused, and each Load overwrites it with the next row.
                    if (tran.Load(SdlDB.SQLGetId(reader, 0)))
                        tran.CancelTransaction(pReason, pActiveUserID);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not cancel transactions", e);
            }

            return true;
        }

        /// <summary>
        /// Transfers all transactions regardless
        /// </summary>
        public static bool TransferAllTransactions(int pRow_ResID, int pWaitlistID, int pActiveUserID, bool pToAccount, bool pIsLiteChannel, float pCommTax)
        {
            // Copies the waitlist's active rows whose OnAccount already equals pToAccount into new
            // SdlTransaction rows for the reservation pRow_ResID, credited to the active user; the
            // waitlist rows themselves are not cancelled here. Commission rows are copied only for
            // account-side transfers, and such a transfer with a positive total then posts
            // commission for the booking. Returns false only for a reservation key that is not
            // positive.
            if (pRow_ResID <= 0) return false;
            string sql;
            SqlDataReader reader;
            SqlConnection conn;
            string whereClause = "";
            whereClause = " WaitlistID=" + pWaitlistID.ToString();

            sql = "SELECT TransactionID FROM SdWaitlistTransactions WHERE " + whereClause + " AND OnAccount=" + SdlDB.SQLBoolean(pToAccount) + " AND Cancel_TransactionID IS NULL";
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

            conn = SdlDB.newConnection();
            try
            {
                conn.Open();
                SqlCommand comm = new SqlCommand(sql, conn);
                reader = comm.ExecuteReader();
                decimal total = decimal.Zero;
                while (reader.Read())
                {
                    if (tran.Load(SdlDB.SQLGetId(reader, 0)))
                    {
                        // Commission rows stay behind on guest-side transfers.
                        if (pToAccount || tran.ExpenseTypeID != (int)ExpenseTypes.Commissions)
                        {
                            tran.OnAccount = pToAccount;

                            SdlTransaction newTran = new SdlTransaction();

                            // the waitlist is not transferred, the reservations are rebooked
                            newTran.Row_ReservationID = pRow_ResID;
                            newTran.Original_Row_ReservationID = pRow_ResID;                            
                            newTran.VenueID = tran.VenueID;
                            newTran.ChannelID = tran.ChannelID;
                            newTran.Tax = tran.Tax;
                            newTran.Nights = tran.Nights;
                            newTran.Adults = tran.Adults;
                            newTran.Child1 = tran.Child1;
                            newTran.Child2 = tran.Child2;
                            newTran.Child3 = tran.Child3;
                            newTran.Amount = tran.Amount;
                            newTran.UserID = pActiveUserID;
                            newTran.TaxPerc = tran.TaxPerc;
                            newTran.Quantity = tran.Quantity;
                            newTran.Comments = tran.Comments;
                            newTran.UnitPrice = tran.UnitPrice;
                            newTran.OnAccount = tran.OnAccount;
                            newTran.ProductID = tran.ProductID;
                            newTran.Levy1Total = tran.Levy1Total;
                            newTran.Levy2Total = tran.Levy2Total;
                            newTran.RateNameID = tran.RateNameID;
                            newTran.IsAccommodation = tran.IsAccommodation;
                            newTran.Save((float)newTran.TaxPerc, true);
                            // The commission base is the sum of the copied amounts.
                            total += tran.Amount;
                        }
                    }
                }
                reader.Close();
                conn.Close();
                if (pToAccount && total > decimal.Zero)
                {
                    SdlReservation res = new SdlReservation();
                    if (res.load(pRow_ResID))
                    {
                        // Commission goes to the group key when the group's master room pays,
                        // otherwise to the reservation.
                        int resERID = res.Row_ReservationID;
                        if (res.CRS_GroupID > 0 && res.ChargeMasterRoom)
                            resERID = res.CRS_GroupID;
                        ChargeCommission(res, resERID, total, pCommTax, pIsLiteChannel);
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not Transfer Waitlist Transactions", e);
            }

            return true;
        }

        public static bool TransferGroupTransactions(int pCRS_GroupID, int pActiveUserID, bool pToMaster)
        {
            if (pCRS_GroupID <= 0) return false;
            string sql;
            SqlConnection conn = SdlDB.newConnection();


            try
            {
                // Switches a group between charging the master room and charging each room. It
                // sets ChargeMasterRoom on every reservation of the group, then moves the active
                // accommodation, commission and rate-linked rows. Moving to the master charges
                // rows of all group reservations to the group key; moving back returns rows on the
                // group key to their source reservation.
                sql = "UPDATE SdReservations SET ChargeMasterRoom = " + SdlDB.SQLBoolean(pToMaster) + " WHERE CRS_GroupReservationID = " + pCRS_GroupID.ToString();
                SdlReservation.SetLastSaved(pCRS_GroupID);
                conn.Open();
                // Rows are moved only when the flag update touched at least one reservation.
                if (new SqlCommand(sql, conn).ExecuteNonQuery() > 0)
                {
                    sql = "SELECT TransactionID FROM SdWaitlistTransactions"
                        + " WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + ((int)ExpenseTypes.Commissions).ToString() + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0) ))";
                    if (pToMaster)
                        sql += " AND Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID.ToString() + ")";
                    else
                        sql += " AND Row_ReservationID = " + pCRS_GroupID.ToString();

                    SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

                    SqlCommand comm = new SqlCommand(sql, conn);
                    SqlDataReader reader = comm.ExecuteReader();
                    while (reader.Read())
                    {
                        if (tran.Load(SdlDB.SQLGetId(reader, 0)))
                        {
                            // Invoiced rows stay where they are.
                            if (!tran.OnInvoice)
                                if (pToMaster)
                                {
                                    if (tran.Row_ReservationID != pCRS_GroupID)
                                    {
                                        tran.Row_ReservationID = pCRS_GroupID;
                                        // EditTransaction cancels the old row and inserts it again
                                        // with the new charged reservation, without reversing
                                        // commissions; its default invoice check stays on.
                                        tran.EditTransaction("Group Allocation Changed", pActiveUserID,false);
                                    }
                                }
                                else if (tran.Row_ReservationID != tran.Original_Row_ReservationID)
                                {
                                    tran.Row_ReservationID = tran.Original_Row_ReservationID;
                                    tran.EditTransaction("Group Allocation Changed", pActiveUserID,false);
                                }
                        }
                    }
                    reader.Close();
                }
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", e);
            }

            return true;
        }

        public static bool ChangeTransactionProduct(int pRow_ReservationID, int pProductID, string pNewProductName, string pOldProductName, string pNewProductTypeName, string pOldProductTypeName, int pActiveUserID)
        {
            // Moves the active accommodation rows of a reservation to another product, replacing
            // the old product type name in their descriptions with the new one. Rows already on
            // pProductID are left alone, and false is returned when a key or type name is missing.
            if (pRow_ReservationID <= 0) return false;
            if (pProductID <= 0) return false;
            if (String.IsNullOrEmpty(pNewProductTypeName)) return false;
            if (String.IsNullOrEmpty(pOldProductTypeName)) return false;
            
            string sql;
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                sql = "SELECT TransactionID FROM SdWaitlistTransactions"
                    + " WHERE Cancel_TransactionID IS NULL AND IsAccommodation=" + SdlDB.SQLBoolean(true)
                    + " AND Row_ReservationID = " + pRow_ReservationID.ToString();

                conn.Open();
                SqlCommand comm = new SqlCommand(sql, conn);
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    // A new object per row, since EditTransaction changes the object it runs on.
                    SdlWailtlistTransaction tran = new SdlWailtlistTransaction();

                    if (tran.Load(SdlDB.SQLGetId(reader, 0)) && tran.ProductID != pProductID)
                    {
                        tran.Comments = tran.Comments.Replace(pOldProductTypeName, pNewProductTypeName);

                        tran.ProductID = pProductID;
                        // Commissions are kept and the invoice check is off, so invoiced rows
                        // change too and EditTransaction repoints their invoice link.
                        tran.EditTransaction("Accomodation product changed", pActiveUserID,false,false);
                    }
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Could not transfer transactions", e);
            }

            return true;
        }

        /// <summary>
        /// By default it reverses commissions and refuses invoiced rows.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID) { return EditTransaction(pReason, pActiveUserID, true); }
        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions) { return EditTransaction(pReason, pActiveUserID, pReverseCommissions, true); }
        /// <summary>
        /// Applies this object's edited fields by cancelling the stored row and then inserting this
        /// object as a new row at its own rate. When the stored row cannot be loaded or cancelled,
        /// nothing is saved and false is returned.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID, bool pReverseCommissions, bool pCheckIfInvoiced)
        {
            SdlWailtlistTransaction tran = new SdlWailtlistTransaction();
            if (tran.Load(TransactionID)
                && tran.CancelTransaction(pReason, pActiveUserID, pReverseCommissions, pCheckIfInvoiced)
                )
            {
                // Save gives this object a new TransactionID, while tran keeps the old key for the
                // relinking below.
                bool res = Save((float)mTaxPerc);
                // With the invoice check off, an invoiced row's link in SxInvoiceTransaction moves
                // from the old key to the new one. Failures here are only logged, and the method
                // still returns the result of the save.
                if (res && !pCheckIfInvoiced && InvoiceID > 0)
                {
                    SqlConnection conn = SdlDB.newConnection();
                    try
                    {
                        string sql = "UPDATE SxInvoiceTransaction SET TransactionID = " + TransactionID.ToString() + " WHERE TransactionID = " + tran.TransactionID.ToString() + " AND InvoiceID = " + InvoiceID.ToString() + " AND VenueID = " + VenueID.ToString();
                        conn.Open();
                        new SqlCommand(sql, conn).ExecuteNonQuery();
                        conn.Close();
                    }
                    catch (Exception e)
                    {
                        conn.Close();
                        SdlDB.WriteLog(e, -1, SdlDB.LogType.System);                        
                    }
                }
                return res;
            }

            return false;
        }




        /// <summary>
        /// Plain, serializable report record for one transaction, filled column by column in
        /// GetCRSTransReport.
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
        /// Returns report rows for active transactions between two dates, both included: payments
        /// by bank date, other rows by effective date. It covers one venue when pVenueID is
        /// positive, otherwise every venue linked to pChannelID, and returns null when the start is
        /// after the end or the query fails.
        /// </summary>
        public static ArrayList GetCRSTransReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pSQLWhere)
        {
            int i;
            CRSreportInfo newRow;
            string sql = "";
            SqlDataReader reader;
            SqlConnection conn = SdlDB.newConnection();
            ArrayList ret = new ArrayList();

            if (pStartDate > pEndDate) return null;
            try
            {
                sql =
                    "SELECT SdWaitlistTransactions.VenueID " +
                    ",SdWaitlistTransactions.Row_ReservationID " +
                    ",SdWaitlistTransactions.Comments " +
                    ",SdWaitlistTransactions.Tax " +
                    ",SdWaitlistTransactions.Amount " +
                    ",SdWaitlistTransactions.DateEffective " +
                    ",SdWaitlistTransactions.BankDate " +
                    ",SdWaitlistTransactions.DateCreated " +

                    " FROM SdWaitlistTransactions " +
                    " WHERE SdWaitlistTransactions.Cancel_TransactionID IS NULL " +
                    " AND ((SdWaitlistTransactions.PaymentTypeID is not null and SdWaitlistTransactions.BankDate>=@StartDate and SdWaitlistTransactions.BankDate<=@EndDate)" +
                    " or (SdWaitlistTransactions.PaymentTypeID is null and SdWaitlistTransactions.DateEffective>=@StartDate and SdWaitlistTransactions.DateEffective<=@EndDate))";
                if (pVenueID > 0)
                    sql += " AND VenueID=" + pVenueID.ToString();
                else
                    sql += " AND VenueID IN (SELECT VenueID FROM SdVenueChannels WHERE ChannelID=" + pChannelID.ToString() + ")";
                // Added exactly as given, so it must start with its own AND.
                if (pSQLWhere.Trim().Length > 0) sql += pSQLWhere;
                conn.Open();
                SqlCommand comm = new SqlCommand(sql, conn);
                // Both bounds are cut to midnight, so a row timed after midnight on the end date
                // falls outside the range. The dates Save writes for BankDate and DateEffective
                // carry no time.
                comm.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = pStartDate.Date;
                comm.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = pEndDate.Date;
                reader = comm.ExecuteReader();
                while (reader.Read())
                {
                    // Column counter reset for each row, read in SELECT order.
                    i = 0;
                    newRow = new CRSreportInfo();
                    newRow.VenueID = reader.GetInt32(i++);
                    newRow.mRow_ReservationID = SdlDB.SQLGetId(reader, i++);
                    newRow.mComments = SdlDB.SQLGetString(reader, i++);
                    newRow.mTax = SdlDB.SQLGetDecimal(reader, i++);
                    newRow.mAmount = SdlDB.SQLGetDecimal(reader, i++);
                    newRow.mDateEffective = reader.GetDateTime(i++);
                    newRow.mBankDate = reader.GetDateTime(i++);
                    newRow.mDateCreated = reader.GetDateTime(i++);

                    // The ArrayList holds each record as a boxed struct.
                    ret.Add(newRow);
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                return null;
            }
            return ret;
        }


    }
}
