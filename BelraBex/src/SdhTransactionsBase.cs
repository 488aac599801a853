/*
 * Saves one SdhTransaction as a row in SdTransactions, or as a quote line in SdQuoteTransactions,
 * and then runs the follow-up work that depends on the new row. It first works out the links and
 * defaults on the instance: cash sale, reservation, contact and account, venue, user, day-end
 * flags and a default comment. Next it applies tax rules for the configured ESD device (ISA RRP
 * pricing and C2 zero-tax lines, K3 labels), generates levies and turns payments negative. It then
 * builds one INSERT inside a database transaction, mixing inline values with parameters, and
 * commits it. After that it writes any receipt, updates balances, sends correspondence, saves the
 * levy rows against the new TransactionID and, for a retained deposit, adds an offsetting expense.
 * All steps share the instance's m-prefixed fields, so their order matters.
 */
using System;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

using SBase;
using DatabaseHandlers;
using static BelraBex.Enums;

using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        #region Private
        /// <summary>
        /// Returns false early when the links are missing (no reservation, contact or account, an
        /// income line with nothing to charge, or an opening balance without an account); otherwise
        /// it returns whether the INSERT changed a row. Any failure is logged and rethrown as
        /// "Error saving transactions". Setting pCheckNegative to false keeps a payment's amount
        /// positive.
        /// </summary>
        private bool saveTranQuote(bool pIsQuote, DateTime pDateCreated, int pAccntID, int pReserID,
            int pOriginalReserID, int pProductID, int pPaymentID, bool isaCashSale,
            bool isaReversal, bool isaTransfer, bool isRefund, int pUserID,
            bool pExcludeLevies, bool pCheckNegative = true)
        {
            // Reset first, so each early return and each failure report an unsaved transaction.
            Saved = false;
            string sql;
            // Amount and UnitPrice are captured before the ISA RRP adjustment below, so the ISA
            // product branch after the C2 checks can restore them.
            decimal amount = Amount;
            decimal unitPrice = UnitPrice;

            try
            {
                // Opening balances skip all the linking, defaulting, levy and sign logic; they
                // only need an account that is already set on the instance.
                if (TransactionType != TransactionTypes.OpenBalance)
                {
                    if (isaCashSale)
                    {
                        // A cash sale is detached from reservation, account and contact; -1 is the
                        // "no link" value used throughout.
                        pAccntID = -1;
                        pReserID = -1;
                        mContactID = -1;
                    }
                    else
                    {
                        // A non-cash transaction needs at least one positive link. The three ids
                        // are logged so a rejected save can be traced.
                        if (pReserID <= 0 && mContactID <= 0 && pAccntID <= 0)
                        {
                            Utils.WriteLog(pReserID.ToString(), Utils.LogType.SDHTransaction);
                            Utils.WriteLog(mContactID.ToString(), Utils.LogType.SDHTransaction);
                            Utils.WriteLog(pAccntID.ToString(), Utils.LogType.SDHTransaction);
                            return false;
                        }
                        else
                        {
                            if (pIsQuote)
                            {
                                // Quote - use Account instead of Contact if one is passed
                                mContactID = -1;
                            }
                            else
                            {
                                // Need to determine if it needs to be linked to a Contact
                                if (pReserID > 0 && (mContactID <= 0 && pAccntID <= 0))
                                {
                                    // The contact is looked up from the reservation only when
                                    // neither a contact nor an account was supplied, so an
                                    // explicit account or contact is never overridden.
                                    mContactID = SdhReservation.GetContactID(pReserID);
                                    Utils.WriteLog(pReserID.ToString(), Utils.LogType.SDHTransaction);
                                    Utils.WriteLog(mContactID.ToString(), Utils.LogType.SDHTransaction);
                                }
                            }
                        }
                    }

                    // An income line must charge something: a payment type, a product or a levy.
                    // Otherwise nothing is saved.
                    if (mTransactionType == TransactionTypes.Income && pPaymentID <= 0 && pProductID <= 0 && mLevyID <= 0)
                    {
                        return false;
                    }

                    mVenueID = GarletorCache.ActiveVenue.VenueID;
                    mAccountID = pAccntID;

                    // An account id of 0 is logged and normalised to -1, the same "no account"
                    // value that cash sales use. For example, pAccntID 0 is stored as AccountID
                    // -1.
                    if (mAccountID == 0)
                    {
                        Utils.WriteLog("AccountID is ZERO - Transaction #" + TransactionID.ToString(), Utils.LogType.SDHTransaction);
                        mAccountID = -1;
                    }

                    mReservationID = pReserID;
                    mProductID = pProductID;
                    mPaymentTypeID = pPaymentID;

                    mIsCashSale = isaCashSale;
                    mIsTransferred = isaTransfer;

                    // The day-end flags are written as raw numbers in the INSERT, so the unset
                    // value -1 becomes 0 before saving.
                    if (mInHouse_DayEnd == -1)
                    {
                        // Set to False
                        mInHouse_DayEnd = 0;
                    }

                    if (mDebtors_DayEnd == -1)
                    {
                        // Set to False
                        mDebtors_DayEnd = 0;
                    }

                    // intentionally using mUserID instead of mOriginator_UserID in case the originator is 0 (consolidation wrapper)
                    if (mUserID <= 0)
                    {
                        mUserID = pUserID;
                    }
                    else
                    {
                        // An existing user id is kept only while mCashUpNumber is 0 or less; once
                        // a cash-up number is set, the caller's pUserID replaces it.
                        mUserID = mCashUpNumber <= 0 ? mUserID : pUserID;
                    }

                    if (mTransactionType == TransactionTypes.Income)
                    {
                        // Income lines without a comment take one from the cache: the product's
                        // description for a product line, or else the payment type's description
                        // for a non-refund payment. The Name is used when the description is
                        // blank.
                        if (mComments == null || mComments.Trim().Length == 0)
                        {
                            if (mProductID > 0)
                            {
                                //load product comment
                                foreach (SdhProduct prod in GarletorCache.Products)
                                {
                                    if (prod.ProductID == mProductID)
                                    {
                                        if (prod.Description == null || prod.Description.Trim() == "")
                                        {
                                            mComments = prod.Name;
                                        }
                                        else
                                        {
                                            mComments = prod.Description;
                                        }

                                        break;
                                    }
                                }
                            }
                            else if (!isRefund)
                            {
                                //load payment comment
                                foreach (SdlPaymentType paymentType in GarletorCache.PaymentTypes)
                                {
                                    if (paymentType.PaymentTypeID == mPaymentTypeID)
                                    {
                                        if (paymentType.Description == null || paymentType.Description.Trim() == "")
                                        {
                                            mComments = paymentType.Name;
                                        }
                                        else
                                        {
                                            mComments = paymentType.Description;
                                        }

                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else // if expense
                    {
                        // Expense lines without a comment get one only for commission, which names
                        // the folio; other expense types keep an empty comment.
                        if (mComments == null || mComments.Trim().Length == 0)
                        {
                            switch (mExpenseTypeID)
                            {
                                // commission needs a commission explanation
                                case ((int)ExpenseTypes.Commission):
                                    // Eg. middleware sent 'Commission' leave as is incase they send something awesome 
                                    mComments = "Commission on Folio " + mReservationID.ToString();
                                        break;
                                default: 
                                    break;    
                            }
                        }
                    }

                    // The Contains check means " (Dbl)" is added only once to POS double product
                    // lines, even when the same instance is saved again.
                    if (!Comments.Contains("(Dbl)") && mProductID > 0 && mIsPOSDouble)
                    {
                        Comments += " (Dbl)";
                    }

                    // When the caller gives no original reservation, the current reservation is
                    // used, so TransferedFrom_ReservationID is always filled when a reservation
                    // exists.
                    mOriginalReservationID = pOriginalReserID > 0 ? pOriginalReserID : mReservationID;
                    
                    // check to see if this is a product sale
                    decimal rrpAmount = GetRRPAmount(ProductID);

                    // ISA only. When a product's RRP is above a positive unit price and the line
                    // is not already C2, the price is raised to the RRP and the tax is
                    // recalculated. For example, RRP 12, unit price 10 and quantity 3 give
                    // UnitPrice 12 and Amount 36.
                    if (GarletorCache.Interfaces.ESDDeviceID == ((int)ESDDeviceTypes.ISA))
                    {
                        if (ProductID > 0)
                        {
                            if ((rrpAmount > UnitPrice) && (UnitPrice > 0))
                            {
                                // Check that RRP tax code is assigned to product
                                if (TaxLabel != TaxLabels.C2.ToString())
                                {
                                    UnitPrice = rrpAmount;
                                    Amount = rrpAmount * Quantity;
                                    string tmplabel = TaxLabel;
                                    bool isIncl;
                                    mTax1 = CalcTax(Amount, Tax1ID, ProductID, RateNameID, DateEffective, out isIncl, ref tmplabel, Quantity);
                                    TaxLabel = tmplabel;
                                }
                            }
                        }
                    }

                    // K3 devices label each line A when it carries tax and B when Tax1 is 0.
                    if (GarletorCache.Interfaces.ESDDeviceID == ((int)ESDDeviceTypes.K3))
                    {
                        if (this.Tax1 != 0)
                        {
                            this.TaxLabel = TaxLabels.A.ToString();
                        }
                        else
                        {
                            this.TaxLabel = TaxLabels.B.ToString();
                        }
                    }

                    // Levies are generated only for non-refund income product lines that do not
                    // cancel another transaction. GenerateLevyTrans takes mAmount and mTax1 by
                    // ref, so it can change them before they are saved.
                    mLevyTrans = null;
                    if (mTransactionType == TransactionTypes.Income && !isRefund)
                    {
                        if (!pExcludeLevies && mProductID > 0 && CancelTransactionID <= 0)
                        {
                            mLevyTrans = GenerateLevyTrans(this, ref this.mAmount, ref this.mTax1);
                        }

                        // Payments with a positive amount are stored as negative values, unless
                        // they are deposits, vouchers, CampusVisa, cancelled or transferred. For
                        // example, a 100.00 payment is saved as -100.00 with its tax negated as
                        // well. On a POS tab the sign is flipped only when mReturnedType is not
                        // None.
                        if (pCheckNegative == true && IsDeposit == false && this.PaymentTypeID != (int)Enums.PaymentType.Voucher && mAmount > 0 && mPaymentTypeID > 0 && mAmount > 0 && IsCancelled == false && !mIsTransferred && this.PaymentTypeID != (int) Enums.PaymentType.CampusVisa)
                        {
                            if (this.mPosTabID > 0)
                            {
                                SdhPosTab tab = new SdhPosTab();
                                tab.Load(this.mPosTabID);
                                if (this.mReturnedType != Enums.ReturnedTypes.None)
                                {
                                    mAmount = -mAmount;
                                    mTax1 = -mTax1;
                                }
                            }
                            else
                            {
                                mAmount = -mAmount;
                                mTax1 = -mTax1;
                            }
                        }
                    }
                }
                else // Opening balance
                {
                    // An opening balance is saved only when the instance already has an account,
                    // and it is then flagged as such.
                    if (this.mAccountID > 0)
                    {
                        mIsOpenBalance = true;
                    }
                    else
                    {
                        return false;
                    }
                }

                // see if the table/bookings needs to have a label of 'C2'
                if (GarletorCache.Interfaces.ESDDeviceID == ((int)ESDDeviceTypes.ISA))
                {
                    // ISA only, for non-payment lines not already C2. If the POS tab, or else the
                    // account, or else the contact has a buyer LPO number, the tax is removed from
                    // the amount. For example, amount 115 with tax 15 becomes amount 100 with tax
                    // 0, and the line is labelled C2.
                    if (TaxLabel != TaxLabels.C2.ToString() && PaymentTypeID <= 0) // doesnt currently support payment line items
                    {
                        // The POS tab check only needs BuyerLPONumber to be non-null. If the tab
                        // has no LPO, the account is checked next because of the else-if chain.
                        if (PosTabID > 0 && SBase.Utils.CountRows("SdPosTabs", " WHERE BuyerLPONumber IS NOT NULL AND PosTabID=" + PosTabID.ToString()) > 0)
                        {
                            mAmount = mAmount - mTax1;
                            mTax1 = 0;
                            Tax1Perc = 0;
                            TaxLabel = TaxLabels.C2.ToString();
                        }
                        else if (mAccountID > 0)
                        {
                            // The account and contact checks also treat an empty BuyerLPONumber as
                            // none.
                            if (SBase.Utils.CountRows(GarletorCache.GetSharedTableName("SdAccounts"), " WHERE BuyerLPONumber IS NOT NULL AND BuyerLPONumber <> '' AND AccountID=" + mAccountID.ToString()) > 0)
                            {
                                mAmount = mAmount - mTax1;
                                mTax1 = 0;
                                Tax1Perc = 0;
                                TaxLabel = TaxLabels.C2.ToString();
                            }
                        }
                        else if (mContactID > 0)
                        {
                            if (SBase.Utils.CountRows(GarletorCache.GetSharedTableName("SdContacts"), " WHERE BuyerLPONumber IS NOT NULL AND BuyerLPONumber <> '' AND ContactID="
                                + mContactID.ToString()) > 0)
                            {
                                // ISA may send both the C2 and non C2 products so simply remove
                                // the tax from the amount instead of using min max
                                mAmount = mAmount - mTax1;
                                mTax1 = 0;
                                Tax1Perc = 0;
                                TaxLabel = TaxLabels.C2.ToString();
                            }
                        }
                    }
                }

                // ISA product lines get back the Amount and UnitPrice captured on entry, which
                // undoes the RRP raise. Any levies are then taken out of Amount. For example, an
                // amount of 110 with two levies of 5 at quantity 2 gives Amount 100 and UnitPrice
                // 50.
                if (GarletorCache.Interfaces.ESDDeviceID == ((int)ESDDeviceTypes.ISA) && ProductID > 0)
                {
                    // Undo the adjustment
                    Amount = amount;
                    UnitPrice = unitPrice;

                    if (!GarletorCache.ListIsNullOrEmpty(mLevyTrans))
                    {
                        // In isa install dont record UnitPrice but the Amount which is the unit price - levies
                        // remove the amount part of the Amount which constitutes the levy part
                        for (int i = 0; i < mLevyTrans.Count; i++)
                        {
                            Amount -= mLevyTrans[i].Amount;
                        }
                        UnitPrice = Amount / Quantity;
                    }
                }

                // set the product type
                if (mProductID < 0)
                {
                    // Only a negative product id means "no product type"; id 0 still goes through
                    // the cache lookup.
                    mProductTypeType = ProductTypeTypes.IsNone;
                }
                else
                {
                    mProductTypeType = GarletorCache.GetProductType(GarletorCache.getProductTypeID(mProductID)).ProductTypeType;
                }

                DbTransaction trans = null;
                // TerminalID is set from the revenue allocation before the INSERT, which writes
                // mTerminalID.
                TerminalID = getRevenueAllocationID();

                if (ProductID > 0)
                {
                    MainCategoryID = GarletorCache.getProductTypeID(ProductID);
                    MainSubCategoryID = GarletorCache.getSubCategoryID(ProductID);
                }

                // The sequence id, the INSERT and the commit all run within this handler. A
                // failure rolls back the database transaction and is rethrown wrapped.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    try
                    {
                        // The id stays -1 until the sequence gives a value, so an instance that
                        // fails to save keeps no stale id from an earlier save.
                        mTransactionID = -1;
                        mDateCreated = pDateCreated;
                        bool isNonAccommProduct = SdhProducts.IsNonAccommodation(mProductID);

                        // Accommodation products have DateEffective cut to midnight;
                        // non-accommodation products keep the time. The rate type below is
                        // calculated from the cut date.
                        if (mProductID > 0 && !isNonAccommProduct)
                        {
                            mDateEffective = new DateTime(mDateEffective.Year, mDateEffective.Month, mDateEffective.Day);
                        }

                        mRateType = (int)SdhMonthRates.GetRateType(mDateEffective, mRateNameID, SdhProducts.GetProductTypeID(mProductID), this.ReservationID);

                        trans = db.BeginTransaction();

                        #region insert
                        // The id comes from a per-table sequence. Only the first two column names
                        // differ between quotes and transactions; the rest of the column list and
                        // all values are shared, so a quote's QuoteID receives mReservationID.
                        if (pIsQuote)
                        {
                            mTransactionID = SdlSequence.GetNextValue("SdQuoteTransactions");
                            sql = "INSERT INTO SdQuoteTransactions (QuoteTransactionID,QuoteID,";
                        }
                        else
                        {
                            mTransactionID = SdlSequence.GetNextValue("SdTransactions");
                            sql = "INSERT INTO SdTransactions (TransactionID,ReservationID,";
                        }

                        // Quantity is forced to at least 1 before the division. UnitPrice is
                        // always recalculated from the final amount, for example -90 at quantity 3
                        // gives -30, which replaces any earlier UnitPrice.
                        if (mQuantity <= 0)
                        {
                            mQuantity = 1;
                        }

                        mUnitPrice = this.mAmount / mQuantity;

                        // The percentage is calculated after levies, sign changes and C2
                        // stripping, so it matches the tax and amount that are stored.
                        mTax1Perc = calcTaxPercentage(this.mTax1, this.mAmount);

                        // The column list and the values that follow are matched by position only.
                        // Adding or moving a column means changing both in the same place.
                        sql += "PosTabID,VenueID,ProductID,UserID,AccountID,ContactID,TransferedFrom_ReservationID," +
                            "Original_AccountID,BankDate,DateCreated,DateEffective,DateChanged,ExportDate,ChangeReason,Comments," +
                            "Quantity,Amount,InvRecp,IsCashSale,IsTransferred,IsIncome,PaymentTypeID,Tax1_TaxID,Tax1,Tomsa_TransactionID," +
                            "Comm_TransactionID,Package_RateNameID,CreditNoteID,Refund_TransactionID,LevyID,ExpenseTypeID,CommissionPaid," +
                            "IsOpenBalance,Change_UserID,Conf_ReservationID,IsPOSPrinted,POSComment,Cancel_TransactionID,UnitPrice,Tax1Perc," +
                            "CRSPaymentNo,CRSChargeNo,POSRevenueID,TipPaid,TipPaid_TransactionID,PackageGroupID,POSReceipt,Tip_UserID,Tip_TransactionID," +
                            "Adults,Child1,Child2,Child3,ForexCurrencyID,ForexAmount,ForexExchangeRate,ForexSymbol,Change_TransactionID,LevySource_TransactionID," +
                            "RateNameID,CRS_TransactionID,CRS_DateCreated,POSTerminalIDs,SalesDepartmentID,StorageAreaID,StockUpdated,StockExcluded," +
                            "Room_ProductID,CostPrice,IsPrePaid,CreditNote_InvoiceID,WriteOff_InvoiceID,IsLongStay,CashChangeAmount,Modifier_TransactionID," +
                            "CategoryID,AmountInclLevies,ConsumedIndicator,PayoutReason,ChargedByUserID,HasBeenPlated,Barcode,CreditCardReference,Originator_UserID," +
                            "Debtors_DayEnd,InHouse_DayEnd,IsPOSDouble,POSRateRuleID,TerminalID,ModifierRuleID,ModifierExpenseTranID,PosRuleCategoryID,ProcessMessage," +
                            "PromotionalValue,MealCategoryTimeID,POSRateRuleLinkID,RecipeCredit_TransactionID,RecipeExclusions,IsStockProcessed,ZapperID,ESDVerificationCode," +
                            "RetainedCreditSource_TransactionID,RateType,TaxLabel,Tip_AccountID,SubCategoryID,ReturnedDate,ReturnedReason,ProductTypeType,ReturnedType," +
                            "PosRateRuleApplied,Activitar_IntegratorReference,Activitar_BasketToken,Activitar_BookingToken,MainCategoryID,MainSubCategoryID) VALUES (";

                        // Ids are written inline through SQLSetIdStr. Dates, money and a few other
                        // fields are sent as @-parameters, which must be added after
                        // CreateCommand.
                        sql += Utils.SQLSetIdStr(mTransactionID) + ",";
                        sql += Utils.SQLSetIdStr(mReservationID) + ",";
                        sql += Utils.SQLSetIdStr(mPosTabID) + ",";
                        sql += Utils.SQLSetIdStr(mVenueID) + ",";
                        sql += Utils.SQLSetIdStr(mProductID) + ",";
                        sql += Utils.SQLSetIdStr(mUserID) + ",";
                        sql += Utils.SQLSetIdStr(mAccountID) + ",";
                        sql += Utils.SQLSetIdStr(mContactID) + ",";
                        sql += Utils.SQLSetIdStr(mOriginalReservationID) + ",";
                        sql += Utils.SQLSetIdStr(mOriginalAccountID) + ",";
                        sql += "@BankDate,@DateCreated,@DateEffective,@DateChanged,@ExportDate,";
                        sql += Tables.SQLString("SdTransactions", "ChangeReason", mChangeReason, true) + ",";
                        sql += Tables.SQLString("SdTransactions", "Comments", mComments, true) + ",";
                        sql += mQuantity.ToString() + ",@Amount," + Tables.SQLString("SdTransactions", "InvRecp", mInvRecp, true) + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsCashSale) + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsTransferred) + ",";
                        sql += DatabaseHandler.SQLBoolean(mTransactionType == TransactionTypes.Income) + ",";
                        sql += Utils.SQLSetIdStr(mPaymentTypeID) + ",";
                        sql += Utils.SQLSetIdStr(mTax1ID) + ",@Tax1,";
                        sql += Utils.SQLSetIdStr(mTomsaTransID) + ",";
                        sql += Utils.SQLSetIdStr(mCommTransID) + ",";
                        sql += Utils.SQLSetIdStr(mPackageID) + ",";
                        sql += Utils.SQLSetIdStr(mCreditNoteID) + ",";
                        sql += Utils.SQLSetIdStr(mRefundID) + ",";
                        sql += Utils.SQLSetIdStr(mLevyID) + ",";
                        sql += Utils.SQLSetIdStr(mExpenseTypeID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mCommissionPaid) + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsOpenBalance) + ",";
                        sql += Utils.SQLSetIdStr(mChangeByUserID) + ",";
                        sql += Utils.SQLSetIdStr(mConfResID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsPOSPrinted) + ",";
                        sql += Tables.SQLString("SdTransactions", "POSComment", mPOSComment, true) + ",";
                        // Tax1Perc is written with the invariant culture so the SQL literal always
                        // uses a dot as the decimal separator, whatever the machine's locale.
                        sql += Utils.SQLSetIdStr(mCancelTransactionID) + ",@UnitPrice," + mTax1Perc.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
                        sql += Utils.SQLSetIdStr(mCRSPaymentNo) + ",";
                        sql += Utils.SQLSetIdStr(mCRSChargeNo) + ",";
                        sql += Utils.SQLSetIdStr(mPOSRevenueID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mTipPaid) + ",";
                        sql += Utils.SQLSetIdStr(this.mTipPaid_TransactionID) + ",";
                        sql += Utils.SQLSetIdStr(this.mPackageGroupID) + ",";
                        sql += Tables.SQLString("SdTransactions", "POSReceipt", this.mPOSReceipt, true) + ",";
                        sql += Utils.SQLSetIdStr(this.mTip_UserID) + ",";
                        sql += Utils.SQLSetIdStr(this.mTip_TransactionID) + ",";
                        // A negative guest count is saved as 0, but an adult count of -2 is kept
                        // as it is.
                        sql += ((this.mAdults < 0 && this.mAdults != -2) ? 0 : this.mAdults) + ",";
                        sql += ((this.mChild1 < 0) ? 0 : this.mChild1) + ",";
                        sql += ((this.mChild2 < 0) ? 0 : this.mChild2) + ",";
                        sql += ((this.mChild3 < 0) ? 0 : this.mChild3) + ",";
                        sql += Utils.SQLSetIdStr(this.mForexCurrencyID) + ",@ForexAmount,@ForexExchangeRate,";
                        sql += Tables.SQLString("SdTransactions", "ForexSymbol", this.mForexSymbol, true) + ",";
                        sql += Utils.SQLSetIdStr(this.mChangeTransactionID) + ",";
                        sql += Utils.SQLSetIdStr(this.mLevySource_TransactionID) + ",";
                        sql += Utils.SQLSetIdStr(this.mRateNameID) + ",";
                        sql += Utils.SQLSetIdStr(this.mCRS_TransactionID) + ",@CRS_DateCreated,";
                        sql += SBase.Utils.SQLString(mPOSTerminalID, true) + ",";
                        sql += Utils.SQLSetIdStr(this.mSalesDepartmentID) + ",";
                        sql += Utils.SQLSetIdStr(this.mStorageAreaID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mStockUpdated) + ",";
                        sql += DatabaseHandler.SQLBoolean(mStockExcluded) + ",";
                        sql += Utils.SQLSetIdStr(this.mRoom_ProductID) + ",@CostPrice,";
                        sql += DatabaseHandler.SQLBoolean(mIsPrePaid) + ",";
                        sql += Utils.SQLSetIdStr(this.mCreditNote_InvoiceID) + ",";
                        sql += Utils.SQLSetIdStr(this.mWriteOff_InvoiceID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsLongStay) + ",@CashChangeAmount,";
                        sql += Utils.SQLSetIdStr(this.mModifier_TransactionID) + ",";
                        sql += Utils.SQLSetIdStr(this.mCategoryID) + ",@AmountInclLevies,";
                        sql += DatabaseHandler.SQLBoolean(this.mConsumedIndicator) + ",";
                        sql += Utils.SQLString(mPayoutReason, true) + ",";
                        sql += Utils.SQLSetIdStr(mChargedByUserID) + ",";
                        sql += DatabaseHandler.SQLBoolean(mHasBeenPlated) + ",";
                        sql += Utils.SQLString(mBarcode, true) + ",";
                        sql += Utils.SQLString(mCreditCardReference, true) + ",";
                        sql += Utils.SQLSetIdStr(mOriginator_UserID) + ",";
                        sql += mDebtors_DayEnd.ToString() + ",";
                        sql += mInHouse_DayEnd.ToString() + ",";
                        sql += DatabaseHandler.SQLBoolean(mIsPOSDouble) + ",";
                        sql += Utils.SQLSetIdStr(mPOSRateRuleID) + ",";
                        sql += Utils.SQLString(mTerminalID, true) + ",";
                        sql += Utils.SQLSetIdStr(mModifierRuleID) + ",";
                        sql += Utils.SQLSetIdStr(mModifierExpenseTranID) + ",";
                        sql += Utils.SQLSetIdStr(mPosRuleCategoryID) + ",";
                        sql += Utils.SQLString(mProcessMessage, true) + ",@PromotionalValue,";
                        sql += Utils.SQLSetIdStr(MealCategoryTimeID) + ",";
                        sql += Utils.SQLSetIdStr(mPOSRateRuleLinkID) + ",";
                        sql += Utils.SQLSetIdStr(RecipeCredit_TransactionID) + ",@RecipeExclusions,@IsStockProcessed,";
                        sql += Utils.SQLString(ZapperID, true) + ",";
                        sql += Utils.SQLString(this.ESDVerificationCode, true) + ",";
                        sql += Utils.SQLSetIdStr(this.RetainedCreditSource_TransactionID) + ",";
                        sql += Utils.SQLSetIdStr(mRateType) + ",";
                        sql += Utils.SQLString(this.TaxLabel, true) + ",";
                        sql += Utils.SQLSetIdStr(this.Tip_AccountID) + ",";
                        sql += Utils.SQLSetIdStr(this.mSubCategoryID) + ",@ReturnedDate,";
                        sql += Utils.SQLString(this.mReturnedReason, true) + ",";
                        sql += (int)this.mProductTypeType + ",";
                        sql += (int)this.mReturnedType + ",";
                        sql += DatabaseHandler.SQLBoolean(this.mPosRateRuleApplied) + ",";
                        sql += Utils.SQLString(this.ActivitarIntegratorReference, true) + ",";
                        sql += Utils.SQLString(this.ActivitarBasketToken, true) + ",";
                        sql += Utils.SQLString(this.ActivitarBookingToken, true) + ",";
                        sql += Utils.SQLSetIdStr(this.MainCategoryID) + ",";
                        sql += Utils.SQLSetIdStr(this.MainSubCategoryID);
                        sql += ")";

                        db.CreateCommand(sql, trans);

                        // Non-payment lines take the current time as BankDate; payments keep the
                        // bank date set on the instance.
                        if (pPaymentID <= 0)
                        {
                            db.AddParameter("@BankDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                        }
                        else
                        {
                            db.AddParameter("@BankDate", DbType.DateTime, mBankDate, ParameterDirection.Input);
                        }

                        db.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                        db.AddParameter("@DateEffective", DbType.DateTime, mDateEffective, ParameterDirection.Input);
                        db.AddParameter("@DateChanged", DbType.DateTime, mDateChanged, ParameterDirection.Input);
                        // Only Amount is rounded, to 2 places away from zero (10.005 becomes
                        // 10.01). Tax, UnitPrice and the other currency values are sent as they
                        // are.
                        db.AddParameter("@Amount", DbType.Currency, Math.Round(mAmount, 2, MidpointRounding.AwayFromZero), ParameterDirection.Input);
                        db.AddParameter("@Tax1", DbType.Currency, mTax1, ParameterDirection.Input);
                        db.AddParameter("@AmountInclLevies", DbType.Currency, mAmountInclLevies, ParameterDirection.Input);
                        db.AddParameter("@UnitPrice", DbType.Currency, mUnitPrice, ParameterDirection.Input);
                        db.AddParameter("@ForexAmount", DbType.Currency, mForexAmount, ParameterDirection.Input);
                        db.AddParameter("@ForexExchangeRate", DbType.Currency, mForexExchangeRate, ParameterDirection.Input);
                        db.AddParameter("@CRS_DateCreated", DbType.DateTime, mCRS_DateCreated, ParameterDirection.Input);
                        db.AddParameter("@CostPrice", DbType.Currency, mCostPrice, ParameterDirection.Input);
                        db.AddParameter("@CashChangeAmount", DbType.Currency, mCashChangeAmount, ParameterDirection.Input);
                        db.AddParameter("@PromotionalValue", DbType.Currency, this.PromotionalValue, ParameterDirection.Input);
                        db.AddParameter("@IsStockProcessed", DbType.Boolean, this.IsStockProcessed, ParameterDirection.Input);
                        db.AddParameter("@ReturnedDate", DbType.DateTime, mReturnedDate, ParameterDirection.Input);

                        string exclusions = string.Empty;

                        // An empty list leaves exclusions as an empty string, which then goes
                        // through SQLStringPar.
                        if (this.RecipeExclusions.Count > 0)
                        {
                            // Recipe exclusions are stored as one comma-separated string, such as
                            // "4,9,12"; an empty list stores NULL.
                            exclusions = string.Join(",", this.RecipeExclusions.Select(x => x.ToString()).ToArray());
                        }

                        db.AddParameter("@RecipeExclusions", DbType.String, Utils.SQLStringPar(exclusions, true), ParameterDirection.Input);

                        db.AddParameter("@ExportDate", DbType.DateTime, mExportDate, ParameterDirection.Input);

                        // Saved is true only when a row was inserted. The transaction is committed
                        // either way.
                        Saved = db.ExecuteNonQuery() > 0;

                        Utils.WriteLog(Saved.ToString(), Utils.LogType.SDHTransaction);

                        trans.Commit();
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // trans is null when the failure happens before BeginTransaction, for
                        // example in the rate type lookup, so there is nothing to roll back.
                        if (trans != null)
                        {
                            trans.Rollback();
                        }

                        Utils.WriteLog(ex, Utils.LogType.Error);

                        throw new Exception("Error saving transactions", ex);
                    }
                }

                // Non-quote payments that are not cancelled or refunded get a receipt. An existing
                // mReceiptID is reused; a new receipt's id is stored on the instance and written
                // back to the row through updateReceiptID.
                if (!pIsQuote && !IsCancelled && !isRefund && mPaymentTypeID > 0)
                {
                    string rmksp = "Payment Receipt on Folio " + mReservationID.ToString();

                    SdhReceipts rct = new SdhReceipts();
                    rct.Comments = rmksp;
                    rct.ReceiptID = mReceiptID;
                    rct.TransactionID = mTransactionID;
                    rct.Save(pUserID);
                    if (mReceiptID <= 0)
                    {
                        this.mReceiptID = rct.ReceiptID;
                        updateReceiptID(rct.ReceiptID);
                    }
                }
                // Balances are updated even when Saved is false.
                UpdateBalances(mReservationID);
                // Correspondence is skipped when the save comes from an edit, so editing a
                // transaction does not send it again.
                if (Saved && !mSaveIsCreateFromEdit)
                {
                    AutomateWebCorrespondence.DoAutomatedCorrespondence(Enums.AutomatedCorrespondenceType.Transactions, null, new SdhReservation(ReservationID), this);
                }
                // Levy rows are saved after the main row because they are linked to
                // mTransactionID. Saves from an edit keep the original creation date; new saves
                // use the current time.
                if (!pExcludeLevies && Saved)
                {
                    if (this.mSaveIsCreateFromEdit)
                    {
                        this.saveLevyTransactions(mTransactionID, isaCashSale, pIsQuote, pUserID, this.mTerminalID, POSTerminalID, pDateCreated);
                    }
                    else
                    {
                        this.saveLevyTransactions(mTransactionID, isaCashSale, pIsQuote, pUserID, this.mTerminalID, POSTerminalID, DateTime.Now);
                    }
                }

                // Both flags are cleared after a completed save, whether Saved ended up true or
                // false.
                this.ValueChanged = false;
                this.FromSplit = false;

                // A positive retained deposit on a reservation creates an offsetting expense with
                // the opposite sign on the account, or on the venue's default account when there
                // is none. For example, 200 is retained as -200 with no reservation, linked back
                // to this transaction through RetainedCreditSource_TransactionID.
                if (mAmount > 0 && this.mReservationID > 0 && mExpenseTypeID == (int)Enums.ExpenseTypes.DepositRetained)
                {
                    int _AccountID = mAccountID;
                    if (_AccountID <= 0)
                    {
                        _AccountID = GarletorCache.ActiveVenue.AccountID;
                    }

                    SdhTransaction tran = new SdhTransaction(TransactionTypes.Expense);

                    tran.Amount = mAmount * -1;
                    tran.AccountID = _AccountID;
                    tran.OriginalAccountID = _AccountID;
                    tran.ReservationID = -1;
                    tran.ExpenseTypeID = mExpenseTypeID;
                    tran.TerminalID = mTerminalID;
                    tran.DateEffective = DateTime.Now;
                    tran.Comments = SdlExpenseTypes.GetExpenseTypeDescription(mExpenseTypeID) + " - (" + mReservationID.ToString() + " - " + SdhReservation.GetGuestName(this.mReservationID) + ")";
                    tran.RetainedCreditSource_TransactionID = this.TransactionID;
                    tran.ConfResID = -1;
                    tran.SaveResTran(pUserID, true);
                }
            }
            catch (Exception ex)
            {
                // Errors from the insert block arrive here already wrapped, so they are logged and
                // wrapped again with the same message.
                Utils.WriteLog(ex, Utils.LogType.Error);

                throw new Exception("Error saving transactions", ex);
            }

            // Reports the INSERT's result. The later steps do not change Saved.
            return Saved;
        }
        #endregion
    }
}
