/*
 * Reverses and edits rows in the transactions table. CancelReservationTransactions loads a batch
 * of transactions and sorts each one: it is refused because a tip was paid, refused because it was
 * exported, refused because it was invoiced, or cancelled. It then recalculates balances for the
 * affected reservations and builds a message listing what was refused. EditTransaction first
 * reloads the stored copy of this instance. Payment rows whose dates and amounts are unchanged go
 * to updatePayment, which overwrites the row in place inside a database transaction. Other edits
 * cancel the stored copy and create a new row through CreateFromEdit, then move modifier and
 * recipe data to the new ID. UpdateID rewrites one foreign key and, for products, renames the levy
 * rows derived from that transaction.
 */
using DatabaseHandlers.DatabaseInterface;
using Newtonsoft.Json;
using SBase;
using BelraBex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using static BelraBex.Enums;
using static BelraBex.Structs;
using static BelraBex.Tables;
using Environment = System.Environment;

namespace BelraBex
{
    public partial class SdhTransaction
    {
        #region Transaction Reversal
        /// <summary>
        /// Checks each loaded transaction in a fixed order: tip paid, then exported, then invoiced.
        /// The first check that matches decides which refusal list the row's Comments go into, and
        /// the row is skipped. A row that passes all checks is cancelled. Reservations are
        /// collected for the balance update even when CancelTransaction returns false, so balances
        /// are still recalculated. Only IDs that actually cancelled go into CanceledTransactionIDs.
        /// </summary>
        public static Structs.ReservationTransCanceledStruct CancelReservationTransactions(List<int> pTranIDs, string pReason, int pReservationID, int pActiveUserID)
        {
            bool hasDepositPLU = false;
            List<int> canceledTransactionIDs = new List<int>();
            List<int> cancelReservationIds = new List<int>();
            List<string> notCanceledCommentsInvoiced = new List<string>();
            List<string> notCanceledCommentsNotInvoiced = new List<string>();
            List<string> hasTipPaid = new List<string>();
            try
            {
                // The IDs are joined straight into an IN clause, so [5, 9] becomes "IN (5, 9)".
                // Only IDs that exist in the table come back.
                List<SdhTransaction> trans = new SdhTransaction().LoadTransactions("WHERE SdTransactions.TransactionID IN (" + string.Join(", ", pTranIDs.Select(x => x.ToString()).ToArray()) + ")");
                bool multiCurrencyActive = GarletorCache.UserMayExecute(pActiveUserID, 113);
                foreach (SdhTransaction t in trans)
                {
                    // Each refusal list is deduplicated by comment text. Two tip-paid rows that
                    // both say "Dinner" produce a single message line.
                    if (t.TipPaid)
                    {
                        if (!hasTipPaid.Contains(t.Comments))
                        {
                            hasTipPaid.Add(t.Comments);
                        }
                        continue;
                    }

                    if (t.IsExported())
                    {
                        if (!notCanceledCommentsNotInvoiced.Contains(t.Comments))
                        {
                            notCanceledCommentsNotInvoiced.Add(t.Comments);
                        }
                        continue;
                    }

                    // Operator precedence makes this condition ((credit note && ESD active &&
                    // permission 113) || not invoiced). A credit-note expense row can be reversed
                    // even when invoiced, but only when both the ESD interface and the user
                    // permission are on. Every other row must be uninvoiced.
                    bool isCnExpense = t.ExpenseTypeID == 24 && t.CreditNote_InvoiceID > 0;
                    if (((isCnExpense && GarletorCache.Interfaces.ESDActive) && multiCurrencyActive) || !IsInvoiced(t.TransactionID))
                    {
                        if (isCnExpense)
                        {
                            // Marks the allocated invoice-transaction link for this credit note as
                            // cancelled before the transaction itself is cancelled. It runs on its
                            // own handler, so it is not rolled back if the later cancel fails.
                            string sqlCnInvoiceTrans = "UPDATE " + GarletorCache.GetSharedTableName("SxInvoiceTransaction") + " SET IsCancelled=" +
                                DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " WHERE InvoiceID=" + t.CreditNote_InvoiceID + " AND IsAllocated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                " AND TransactionID = " + t.TransactionID;
                            using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                            {
                                db.CreateCommand(sqlCnInvoiceTrans);
                                db.ExecuteNonQuery();
                            }
                        }
                        if (t.CancelTransaction(pReason, pActiveUserID))
                        {
                            canceledTransactionIDs.Add(t.TransactionID);
                        }
                        if (!hasDepositPLU)
                        {
                            hasDepositPLU = t.IsDeposit && t.PaymentTypeID > 0;
                        }
                        if (isCnExpense)
                        {
                            SdlActivityLog.AddActivity("User reversed Credit Note", Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                        }

                        // Builds a distinct reservation list, so UpdateBalances processes each
                        // reservation once, after the loop.
                        if (!cancelReservationIds.Contains(t.ReservationID))
                        {
                            cancelReservationIds.Add(t.ReservationID);
                        }
                    }
                    else
                    {
                        if (!notCanceledCommentsInvoiced.Contains(t.Comments))
                        {
                            notCanceledCommentsInvoiced.Add(t.Comments);
                        }
                    }
                }
                UpdateBalances(cancelReservationIds);

                // Logged against pReservationID on every call, even when every row was refused.
                SdlActivityLog.AddActivity("User reversed transaction(s)", Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);

                // The message lists tip-paid rows first, then exported rows as "closed", then
                // invoiced rows. Each row gets its own line. For example, a tip-paid "Dinner" and
                // an invoiced "Room" give "'Dinner' has been processed", a new line, "'Room' has
                // been invoiced", then two line breaks and " and may not be reversed."
                var msg = string.Empty;
                if (hasTipPaid != null && hasTipPaid.Count > 0)
                {
                    for (int i = 0; i < hasTipPaid.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(msg)) { msg += Environment.NewLine; }
                        msg += "'" + hasTipPaid[i] + "' has been processed";
                    }
                }
                if (notCanceledCommentsNotInvoiced != null && notCanceledCommentsNotInvoiced.Count > 0)
                {
                    for (int i = 0; i < notCanceledCommentsNotInvoiced.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(msg)) { msg += Environment.NewLine; }
                        msg += "'" + notCanceledCommentsNotInvoiced[i] + "' has been closed";
                    }
                }
                if (notCanceledCommentsInvoiced != null && notCanceledCommentsInvoiced.Count > 0)
                {
                    for (int i = 0; i < notCanceledCommentsInvoiced.Count; i++)
                    {
                        if (!string.IsNullOrEmpty(msg)) { msg += Environment.NewLine; }
                        msg += "'" + notCanceledCommentsInvoiced[i] + "' has been invoiced";
                    }
                }

                // The trailer is appended once, and only when at least one row was refused.
                if (!string.IsNullOrEmpty(msg)) { msg += Environment.NewLine + Environment.NewLine + " and may not be reversed."; }
                Structs.ReservationTransCanceledStruct result = new Structs.ReservationTransCanceledStruct();
                // Canceled is true whenever no exception occurred, even if nothing was reversed.
                // Callers must inspect CanceledTransactionIDs and Message to see the real outcome.
                result.Canceled = true;
                result.CanceledTransactionIDs = canceledTransactionIDs;
                result.Message = msg;
                return result;

            }
            catch (Exception ex)
            {
                // Any failure, including one partway through the loop, is wrapped. Rows cancelled
                // before the failure stay cancelled.
                throw new Exception("Error reversing reservation transactions", ex);
            }
        }
        #endregion

        /// <summary>
        /// Puts pTotalQty back into goods-received stock at this transaction's cost price. For a
        /// small product the master product's record is used. It returns immediately when the
        /// product has no goods-received detail rows. Any exception, including division by a zero
        /// SalesQuantity, is swallowed by the empty catch, so the caller never learns of a failure.
        /// </summary>
        private void reEnterCostPrice(SdhProduct pProduct, decimal pTotalQty)
        {
            try
            {
                if (Utils.CountRows("SdlGoodsReceivedDetail", "WHERE ProductId=" + Utils.SQLSetIdStr((pProduct.IsSmallProduct) ? pProduct.MasterProductID : pProduct.ProductID)) <= 0)
                {
                    return;
                }
                List<Structs.DetailsStruct> Details = new List<Structs.DetailsStruct>();
                Structs.DetailsStruct details = new Structs.DetailsStruct();
                decimal CostPrice = mCostPrice;
                string sql;
                using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // Converts mCostPrice from the small product's unit to the master product's
                    // unit. For a bulk master, volume scales by 1000 / SalesQuantity: 250 and cost
                    // 2 give (1000 / 250) * 2 = 8. Weight uses 1000000 instead. A non-bulk master
                    // scales by master SalesQuantity / small SalesQuantity: 24 and 6 with cost 3
                    // give 12.
                    if (pProduct.IsSmallProduct && pProduct.MasterProductID > 0)
                    {
                        var masterProduct = SdhProducts.GetProduct(pProduct.MasterProductID);
                        if (masterProduct.IsBulkProduct)
                        {
                            switch ((MeasurementTypes)masterProduct.MeasurementTypeID)
                            {
                                case MeasurementTypes.Volume:
                                    CostPrice = (1000m / pProduct.SalesQuantity) * CostPrice;
                                    break;
                                case MeasurementTypes.Weight:
                                    CostPrice = (1000000m / pProduct.SalesQuantity) * CostPrice;
                                    break;
                            }
                        }
                        else
                        {
                            if (masterProduct.SalesQuantity > 0)
                            {
                                CostPrice = (masterProduct.SalesQuantity / pProduct.SalesQuantity) * CostPrice;
                            }
                        }
                    }

                    // Matching needs the exact converted price, formatted in the invariant culture
                    // so the decimal point is a dot. If a row matches, the quantity is added to
                    // it. Otherwise a new detail row is saved.
                    if (Utils.CountRows("SdlGoodsReceivedDetail", "WHERE ProductId=" + Utils.SQLSetIdStr((pProduct.IsSmallProduct) ? pProduct.MasterProductID : pProduct.ProductID) + " AND UnitPrice=" + CostPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)) > 0)
                    {
                        // UPDATE TOP (1) adds the quantity to only one of the rows with that
                        // price, even when several match.
                        sql = "UPDATE TOP (1) SdlGoodsReceivedDetail" +
                            " SET GoodsOnHand=(GoodsOnHand + @QtyUnits)" +
                            " WHERE ProductId=" + Utils.SQLSetIdStr((pProduct.IsSmallProduct) ? pProduct.MasterProductID : pProduct.ProductID) + " AND UnitPrice=@CostPrice";
                        db.CreateCommand(sql);
                        db.AddParameter("@QtyUnits", DbType.Decimal, pTotalQty, ParameterDirection.Input);
                        db.AddParameter("@CostPrice", DbType.Decimal, CostPrice, ParameterDirection.Input);
                        db.ExecuteNonQuery();
                    }
                    else
                    {
                        details.ProductID = (pProduct.IsSmallProduct) ? pProduct.MasterProductID : pProduct.ProductID;
                        details.TaxPercentage = mTax1Perc;
                        details.TotalGoodsOnHand = pTotalQty;
                        details.UnitPrice = CostPrice;
                        // Convert.ToInt32 rounds a decimal to the nearest even integer, so 2.5
                        // becomes 2 and 3.5 becomes 4.
                        details.TotalUnits = Convert.ToInt32(pTotalQty);
                        details.UnitsReceived = mQuantity;
                        // MeasurementID comes from the first cached weight or volume whose amount
                        // equals SalesQuantity. If none matches, it keeps the struct's default
                        // value.
                        if (pProduct.MeasurementTypeID == 2)
                        {
                            foreach (ProductWeight w in GarletorCache.ProductWeights.Where(a => a.AmountInMG == pProduct.SalesQuantity)) { details.MeasurementID = w.WeightID; break; }
                        }
                        else if (pProduct.MeasurementTypeID == 1)
                        {
                            foreach (ProductVolume v in GarletorCache.ProductVolumes.Where(a => a.AmountInML == pProduct.SalesQuantity)) { details.MeasurementID = v.VolumeID; break; }
                        }
                        else if (pProduct.MeasurementTypeID == 0) { details.MeasurementID = 0; }
                        Details.Add(details);
                        GoodsReceived.GoodsReceivedDetails.Save(Details);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Rewrites one column of a transaction: ProductID, PaymentTypeID, or ReservationID for
        /// UpdateType.Folio. Product and PaymentType changes also replace Comments with the new
        /// item's description. When pOriginalReservationID is positive, the previous reservation is
        /// recorded too. The method returns false without touching the database for a non-positive
        /// pTranID. Database errors are wrapped and rethrown.
        /// </summary>
        public static bool UpdateID(UpdateType pType, int pTranID, int pNewID, int pOriginalReservationID = -1)
        {
            bool success = false;
            if (pTranID <= 0) { return success; }

            try
            {                
                string sql = "UPDATE " + Sdd.sdTransactions;
                switch (pType)
                {
                    case UpdateType.Product:
                        sql += " SET ProductID=" + Utils.SQLSetIdStr(pNewID) + ",Comments = " + SQLString(Sdd.sdTransactions, Sdd.fComments, SdhProducts.GetProductDescription(pNewID), true);
                        break;
                    case UpdateType.PaymentType:
                        sql += " SET PaymentTypeID=" + Utils.SQLSetIdStr(pNewID) + ",Comments = " + SQLString(Sdd.sdTransactions, Sdd.fComments, SdlPaymentTypes.GetPaymentTypeDescription(pNewID), true);
                        break;
                    case UpdateType.Folio:
                        sql += " SET ReservationID=" + Utils.SQLSetIdStr(pNewID);
                        break;
                }

                if (pOriginalReservationID > 0)
                {
                    // Appended with a leading comma, so it relies on the SET clause written by the
                    // switch above.
                    sql += "," + Sdd.fTransferedFrom_ReservationID + "=" + Utils.SQLSetIdStr(pOriginalReservationID);
                }

                sql += " WHERE " + Sdd.fTransactionID + "=@TranId";

                using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql);
                    db.AddParameter("@TranId", DbType.Int32, pTranID, ParameterDirection.Input);
                    success = db.ExecuteNonQuery() > 0;
                }

                // Levy rows are renamed only after the product change actually updated a row.
                if (success && pType == UpdateType.Product)
                {
                    // Get levy source transactions and update their comments with the new product name
                    updateLevySourceTrans(pTranID, pNewID);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not update transaction", ex);
            }
            return success;
        }

        /// <summary>
        /// Finds the uncancelled levy transactions whose levy source is pTranID. Each one's
        /// Comments is rewritten as the levy name followed by the new product name in brackets, for
        /// example "Tourism(Burger)". Each update reuses the same handler while the reader is still
        /// looping.
        /// </summary>
        private static bool updateLevySourceTrans(int pTranID, int pNewProductID)
        {
            bool result = false;
            if (pTranID <= 0) { return result; }

            try
            {
                string sql = "SELECT TransactionID" +
                                "," + Sdd.fLevyID +
                                " FROM " + Sdd.sdTransactions +
                                " WHERE " + Sdd.fLevySource_TransactionID + "=" + pTranID +
                                " AND " + Sdd.fCancel_TransactionID + " IS NULL";
                using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql);
                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            int dbID = db.SQLGetId(dr, 0);
                            if (dbID > 0)
                            {
                                int levyID = db.SQLGetId(dr, 1);
                                sql = "UPDATE " + Sdd.sdTransactions +
                                      " SET " + Sdd.fComments + "=" + SQLString(Sdd.sdTransactions, Sdd.fComments, SdhLevies.GetLevyName(levyID) + "(" + SdhProducts.GetProductName(pNewProductID) + ")", true) +
                                      " WHERE " + Sdd.fTransactionID + "=" + dbID;
                                db.CreateCommand(sql);
                                db.ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not change transactions", ex);
            }
            return result;
        }

        /// <summary>
        /// Uses the defaults: stock is updated and levies are not excluded.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID)
        {
            return EditTransaction(pReason, pActiveUserID, true);
        }
        public bool EditTransaction(string pReason, int pActiveUserID, bool pUpdateStock, int pSuperVisorUserID = -1)
        {
            return this.EditTransaction(pReason, pActiveUserID, pUpdateStock, false, pSuperVisorUserID);
        }
        /// <summary>
        /// Editing works by cancel and recreate. The stored row is reloaded, and this instance
        /// holds the edited values. Payment rows whose key fields are unchanged are updated in
        /// place and skip all the checks below. Invoiced or exported rows are refused. Otherwise
        /// the stored copy is cancelled with pReason, and a new row is created from this instance's
        /// fields. The return value is false whenever the load, the cancel or the create fails.
        /// </summary>
        public bool EditTransaction(string pReason, int pActiveUserID, bool pUpdateStock, bool pExcludeLevies, int pSuperVisorUserID = -1, bool pSkipStockLoss = false)
        {
            bool success = false;

            SdhTransaction sourceTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            if (sourceTrans.Load(TransactionID))
            {
                // Amounts are compared after formatting to two decimals, so sub-cent differences
                // do not count as a change. For example, 10.001 and 10.004 both format to "10.00".
                ValueChanged = (Quantity != sourceTrans.Quantity || (Amount.ToString("0.00") != sourceTrans.Amount.ToString("0.00")) || (AmountInclLevies.ToString("0.00") != sourceTrans.AmountInclLevies.ToString("0.00")));
                // This is checked before the invoice and export guard, so a matching payment row
                // can be overwritten even when it is invoiced or exported.
                if (mustEditPayment())
                {
                    success = updatePayment();
                    return success;
                }

                if (sourceTrans.IsInvoiced() || sourceTrans.IsExported())
                {
                    return false;
                }

                // The new row is created only after the cancellation succeeds, so a failed cancel
                // never leaves two live copies. Terminal IDs are copied from the stored row only
                // when it has them, so the edited row keeps its own values otherwise.
                if (sourceTrans.cancelTransaction(pReason, true, pActiveUserID, pUpdateStock, pSuperVisorUserID, pSkipStockLoss))
                {
                    if (!string.IsNullOrEmpty(sourceTrans.POSTerminalID))
                    {
                        POSTerminalID = sourceTrans.POSTerminalID;
                    }
                    if (!string.IsNullOrEmpty(sourceTrans.TerminalID))
                    {
                        TerminalID = sourceTrans.TerminalID;
                    }
                    // Expense type 2 has its CommissionPaid flag cleared on the recreated row.
                    if (ExpenseTypeID == 2)
                    {
                        CommissionPaid = false;
                    }
                    // Make adjustements to the tax
                    if (ProductID > 0 && GarletorCache.IsNonAccommodation(ProductID))
                    {
                        string taxlabel = TaxLabel;
                        bool allTaxIncl;
                        // Tax is recalculated from the edited Amount and Quantity only for
                        // non-accommodation products. Other rows keep the tax they already carry.
                        mTax1 = CalcTax(Amount, Tax1ID, ProductID, RateNameID, DateEffective, out allTaxIncl, ref taxlabel, Quantity);
                        TaxLabel = taxlabel;
                    }

                    // When no original reservation is recorded, the current reservation is passed
                    // in that position.
                    success = CreateFromEdit(mAccountID, mReservationID, ((mOriginalReservationID <= 0) ? mReservationID : mOriginalReservationID),
                                             mProductID, mPaymentTypeID, IsCashSale, false, IsTransferred, false, pActiveUserID, pExcludeLevies);
                    if (success && PosTabID > 0)
                    {
                        // On a POS tab, if this row is not marked stock processed, the cancelling
                        // transaction created by cancelTransaction is flagged as processed
                        // instead.
                        if (!IsStockProcessed)
                        {
                            using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                            {
                                db.CreateCommand("UPDATE " + Sdd.sdTransactions + " SET " + Sdd.fIsStockProcessed + "=" + 
                                                 DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " WHERE " + 
                                                 Sdd.fTransactionID + "=" + sourceTrans.CancelTransactionID);
                                db.ExecuteNonQuery();
                            }
                        }
                        // Re-allocate modifiers from Edited PLUs
                        ReAllocateModifierTransactions(PosTabID, TransactionID, sourceTrans.CancelTransactionID);
                    }

                    // Links recipe sales data to both the new TransactionID and the cancelled
                    // source ID.
                    if (success && sourceTrans.ProductID > 0 && Recipes.IsProductRecipe(sourceTrans.ProductID))
                    {
                        Recipes.SaveRecipeProductSalesData(TransactionID, sourceTrans.TransactionID);
                    }

                    return success;
                }
            }
            return false;
        }

        /// <summary>
        /// Points modifier rows on the same POS tab from the cancelled transaction to its
        /// replacement. It returns false for any non-positive ID, when there are no such rows, or
        /// on a database error. The error is logged, not thrown.
        /// </summary>
        private bool ReAllocateModifierTransactions(int pPosTabID, int pTransactionID, int pCancelledTransactionID)
        {
            if (pPosTabID <= 0 || pTransactionID <= 0 || pCancelledTransactionID <= 0) { return false; }

            string cond = " WHERE " + Sdd.fModifier_TransactionID + "=" + pCancelledTransactionID +
                          " AND " + Sdd.fPosTabID + "=" + pPosTabID;

            if (Utils.CountRows(Sdd.sdTransactions, cond) <= 0) { return false; }

            string sql = "UPDATE " + Sdd.sdTransactions + " SET " + Sdd.fModifier_TransactionID + "=" + pTransactionID + " " + cond;
            bool success = false;
            try
            {
                using (IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(sql);
                    success = db.ExecuteNonQuery() > 0;
                }

            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.DataBase);
                return false;
            }
            return success;
        }

        /// <summary>
        /// Overwrites every column of the existing row with this instance's fields in a single
        /// UPDATE. The row keeps its ID and no reversal is created. The method refuses rows without
        /// a transaction ID or a payment type. ExportDate is always reset to NULL.
        /// </summary>
        private bool updatePayment()
        {
            if (mTransactionID <= 0) { return false; }

            if (mPaymentTypeID <= 0) { return false; }

            bool success = false;
            string sql;
            DbTransaction dbTransaction = null;
            IDatabase db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler();
            try
            {
                // Updating of a transaction
                sql = "UPDATE " + Sdd.sdTransactions +
                      " SET TransactionID=" + Utils.SQLSetIdStr(mTransactionID) +
                      ",ReservationID=" + Utils.SQLSetIdStr(mReservationID) +
                      ",PosTabID=" + Utils.SQLSetIdStr(mPosTabID) +
                      ",VenueID=" + Utils.SQLSetIdStr(mVenueID) +
                      ",ProductID=" + Utils.SQLSetIdStr(mProductID) +
                      ",UserID=" + Utils.SQLSetIdStr(mUserID) +
                      ",AccountID=" + Utils.SQLSetIdStr(mAccountID) +
                      ",ContactID=" + Utils.SQLSetIdStr(mContactID) +
                      ",TransferedFrom_ReservationID=" + Utils.SQLSetIdStr(mOriginalReservationID) +
                      ",Original_AccountID=" + Utils.SQLSetIdStr(mOriginalAccountID) +
                      ",BankDate=@BankDate" +
                      ",DateCreated=@DateCreated" +
                      ",DateEffective=@DateEffective" +
                      ",DateChanged=@DateChanged" +
                      ",ExportDate=@ExportDate" +
                      ",ChangeReason=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fChangeReason, mChangeReason, true) +
                      ",Comments=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fComments, mComments, true) +
                      ",Quantity=" + mQuantity.ToString() +
                      ",Amount=@Amount" +
                      ",InvRecp=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fInvRecp, mInvRecp, true) +
                      ",IsCashSale=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsCashSale) +
                      ",IsTransferred=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsTransferred) +
                      ",IsIncome=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTransactionType == Enums.TransactionTypes.Income) +
                      ",PaymentTypeID=" + Utils.SQLSetIdStr(mPaymentTypeID) +
                      ",Tax1_TaxID=" + Utils.SQLSetIdStr(mTax1ID) +
                      ",Tax1=@Tax1" +
                      ",AmountInclLevies=@AmountInclLevies" +
                      ",Tomsa_TransactionID=" + Utils.SQLSetIdStr(mTomsaTransID) +
                      ",Comm_TransactionID=" + Utils.SQLSetIdStr(mCommTransID) +
                      ",Package_RateNameID=" + Utils.SQLSetIdStr(mPackageID) +
                      ",CreditNoteID=" + Utils.SQLSetIdStr(mCreditNoteID) +
                      ",Refund_TransactionID=" + Utils.SQLSetIdStr(mRefundID) +
                      ",LevyID=" + Utils.SQLSetIdStr(mLevyID) +
                      ",ExpenseTypeID=" + Utils.SQLSetIdStr(mExpenseTypeID) +
                      ",CommissionPaid=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mCommissionPaid) +
                      ",IsOpenBalance=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsOpenBalance) +
                      ",Change_UserID=" + Utils.SQLSetIdStr(mChangeByUserID) +
                      ",Conf_ReservationID=" + Utils.SQLSetIdStr(mConfResID) +
                      ",IsPOSPrinted=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsPOSPrinted) +
                      ",POSComment=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fPOSComment, mPOSComment, true) +
                      ",Cancel_TransactionID=" + Utils.SQLSetIdStr(mCancelTransactionID) +
                      ",UnitPrice=@UnitPrice" +
                      ",Tax1Perc=" + mTax1Perc.ToString(System.Globalization.CultureInfo.InvariantCulture) +
                      ",CRSPaymentNo=" + Utils.SQLSetIdStr(mCRSPaymentNo) +
                      ",CRSChargeNo=" + Utils.SQLSetIdStr(mCRSChargeNo) +
                      ",POSRevenueID=" + Utils.SQLSetIdStr(mPOSRevenueID) +
                      ",TipPaid=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mTipPaid) +
                      ",TipPaid_TransactionID=" + Utils.SQLSetIdStr(mTipPaid_TransactionID) +
                      ",PackageGroupID=" + Utils.SQLSetIdStr(mPackageGroupID) +
                      ",POSReceipt=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fPOSReceipt, mPOSReceipt, true) +
                      ",Tip_UserID=" + Utils.SQLSetIdStr(mTip_UserID) +
                      ",Tip_TransactionID=" + Utils.SQLSetIdStr(mTip_TransactionID) +
                      ",Adults=" + (mAdults >= 0 || mAdults == -2 ? mAdults : 0).ToString() +
                      ",Child1=" + (mChild1 >= 0 ? mChild1 : 0).ToString() +
                      ",Child2=" + (mChild2 >= 0 ? mChild2 : 0).ToString() +
                      ",Child3=" + (mChild3 >= 0 ? mChild3 : 0).ToString() +
                      ",ForexCurrencyID=" + Utils.SQLSetIdStr(mForexCurrencyID) +
                      ",ForexAmount=@ForexAmount" +
                      ",ForexExchangeRate=@ForexExchangeRate" +
                      ",ForexSymbol=" + Tables.SQLString(Sdd.sdTransactions, Sdd.fForexSymbol, mForexSymbol, true) +
                      ",Change_TransactionID=" + Utils.SQLSetIdStr(mChangeTransactionID) +
                      ",LevySource_TransactionID=" + Utils.SQLSetIdStr(mLevySource_TransactionID) +
                      ",RateNameID=" + Utils.SQLSetIdStr(mRateNameID) +
                      ",CRS_TransactionID=" + Utils.SQLSetIdStr(mCRS_TransactionID) +
                      ",CRS_DateCreated=@CRS_DateCreated" +
                      ",POSTerminalIDs=" + Utils.SQLString(mPOSTerminalID, true) +
                      ",SalesDepartmentID=" + Utils.SQLSetIdStr(mSalesDepartmentID) +
                      ",StorageAreaID=" + Utils.SQLSetIdStr(mStorageAreaID) +
                      ",StockUpdated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mStockUpdated) +
                      ",StockExcluded=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mStockExcluded) +
                      ",Room_ProductID=" + Utils.SQLSetIdStr(mRoom_ProductID) +
                      ",CostPrice=@CostPrice" +
                      ",IsPrePaid=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsPrePaid) +
                      ",CreditNote_InvoiceID=" + Utils.SQLSetIdStr(mCreditNote_InvoiceID) +
                      ",WriteOff_InvoiceID=" + Utils.SQLSetIdStr(mWriteOff_InvoiceID) +
                      ",IsLongStay=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsLongStay) +
                      ",CashChangeAmount=@CashChangeAmount" +
                      ",Modifier_TransactionID=" + Utils.SQLSetIdStr(mModifier_TransactionID) +
                      ",CategoryID=" + Utils.SQLSetIdStr(mCategoryID) +
                      ",ConsumedIndicator=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mConsumedIndicator) +
                      ",PayoutReason=" + Utils.SQLString(mPayoutReason, true) +
                      ",ChargedByUserID=" + Utils.SQLSetIdStr(mChargedByUserID) +
                      ",HasBeenPlated=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mHasBeenPlated) +
                      ",Barcode=" + Utils.SQLString(mBarcode, true) +
                      ",Tip_AccountID=" + Utils.SQLSetIdStr(mTip_AccountID) +
                      ",SubCategoryID=" + Utils.SQLSetIdStr(mSubCategoryID) +
                      ",ProductTypeType=" + (int)mProductTypeType;

                sql += " WHERE TransactionID=" + Utils.SQLSetIdStr(mTransactionID);
                // The database transaction starts only after the SQL is built. It is committed
                // after the UPDATE, or rolled back on failure before the error is logged and
                // rethrown wrapped. The handler is disposed in finally on both paths.
                dbTransaction = db.BeginTransaction();
                db.CreateCommand(sql, dbTransaction);
                // Only the date part of BankDate is stored, so any time of day is dropped.
                db.AddParameter("@BankDate", DbType.DateTime, mBankDate.Date, ParameterDirection.Input);
                db.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                db.AddParameter("@DateEffective", DbType.DateTime, mDateEffective, ParameterDirection.Input);
                db.AddParameter("@DateChanged", DbType.DateTime, mDateChanged, ParameterDirection.Input);
                db.AddParameter("@ExportDate", DbType.DateTime, DBNull.Value, ParameterDirection.Input);
                db.AddParameter("@Amount", DbType.Currency, mAmount, ParameterDirection.Input);
                db.AddParameter("@Tax1", DbType.Currency, mTax1, ParameterDirection.Input);
                db.AddParameter("@AmountInclLevies", DbType.Currency, mAmountInclLevies, ParameterDirection.Input);
                db.AddParameter("@UnitPrice", DbType.Currency, mUnitPrice, ParameterDirection.Input);
                db.AddParameter("@ForexAmount", DbType.Currency, mForexAmount, ParameterDirection.Input);
                db.AddParameter("@ForexExchangeRate", DbType.Currency, mForexExchangeRate, ParameterDirection.Input);
                db.AddParameter("@CRS_DateCreated", DbType.DateTime, mCRS_DateCreated, ParameterDirection.Input);
                db.AddParameter("@CostPrice", DbType.Currency, mCostPrice, ParameterDirection.Input);
                db.AddParameter("@CashChangeAmount", DbType.Currency, mCashChangeAmount, ParameterDirection.Input);
                success = db.ExecuteNonQuery() > 0;
                dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                if (dbTransaction != null)
                {
                    dbTransaction.Rollback();
                }
                Utils.WriteLog(ex, Utils.LogType.DataBase);
                throw new Exception("Error saving transactions", ex);
            }
            finally
            {
                db.Dispose();
            }
            return success;
        }

        /// <summary>
        /// Returns true when this is a saved payment row and none of the six checked fields differ
        /// from the stored copy. In that case EditTransaction overwrites the row in place. Amount
        /// is compared exactly here, not to two decimals as in ValueChanged. If the stored row
        /// cannot be loaded, the method also returns true.
        /// </summary>
        private bool mustEditPayment()
        {
            if (TransactionID <= 0) { return false; }

            if (PaymentTypeID <= 0) { return false; }

            SdhTransaction sourceTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            if (sourceTrans.Load(TransactionID))
            {
                if (DateCreated != sourceTrans.DateCreated || DateEffective != sourceTrans.DateEffective || BankDate != sourceTrans.BankDate ||
                    Quantity != sourceTrans.Quantity || Amount != sourceTrans.Amount || UnitPrice != sourceTrans.UnitPrice)
                {
                    return false;
                }
            }
            return true;
        }


    }
}
