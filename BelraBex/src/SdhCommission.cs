/*
 * Works out, saves and reverses commission expense transactions owed to a reservation's other
 * account (OtherAccID), and adds tax to commission transactions that were stored without it.
 * CheckCommissionForReservation loads the reservation's transaction list, finds any existing
 * commission with commissionTranExist and recomputes the value through SetCommissionValues.
 * SetCommissionValues uses either getDayRateCommissions or getBookingCommissions, and both sum
 * amounts through getCommissionableAmount. The result is then updated, saved or cancelled through
 * removeCommIfExist. RemoveCommIfExist runs the same cycle for every line of a conference
 * reservation. Transaction lists are passed by ref and are changed in place or replaced, so
 * callers must use the list they get back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;
using DatabaseHandlers;
using System.Data.Common;

namespace BelraBex
{
    /// <summary>
    /// Has only static members and keeps no state between calls; every method works on the
    /// reservations and transaction lists passed to it.
    /// </summary>
    public class SdhCommission
    {

        /// <summary>
        /// Adds commission tax to one stored transaction. It loads the transaction by ID, computes
        /// Tax1 from the first commission tax entry, adds Tax1 to Amount and saves the change with
        /// an edit log entry. It returns one "Updated : comments" line, or an empty string when
        /// mAmount is zero or there is no tax list.
        /// </summary>
        public static string FixTax(Structs.CommFixTax comm, int pActiveUserID)
        {
            const string LBreak = "\n";
            var wReturnText = "";
            // A zero amount from GetCommissionTrans means there is nothing to tax, so the
            // transaction is not loaded or edited.
            if (comm.mAmount != 0)
            {
                // Create the transaction bject
                var loTran = new SdhTransaction(Enums.TransactionTypes.Expense);
                //  Load in the transaction data 
                loTran.Load(comm.mTransactionID);
                // Add the tax info -
                var wTaxes = SdhTaxes.GetExpenseTaxInfos((short)Enums.ExpenseType.Commission);
                // With no tax list nothing is edited. When the tax list exists but its first entry
                // is inactive, the loaded Tax1 is still added to Amount and the transaction is
                // saved.
                if (wTaxes != null)
                {
                    for (var n = 0; n < wTaxes.Count; n++)
                    {
                        if (!wTaxes[n].mIsActive)
                            continue;

                        // Only the entry at index 0 is ever applied, so Tax1 holds at most one tax
                        // whatever the list length.
                        if (n != 0 || !wTaxes[n].mIsActive)
                            continue;

                        {
                            loTran.Tax1ID = wTaxes[n].mTaxID;
                            bool isLongStay;
                            // A property cannot be passed by ref, so the label is copied to a
                            // local here, handed to CalcTax and written back after the call.
                            var LTaxLabel = loTran.TaxLabel;
                            // The tax is based on the transaction's own amount, rate name and
                            // quantity; CalcTax also reports whether the long-stay rule applied.
                            loTran.Tax1 =
                                SdhTransaction.CalcTax(loTran.Amount, wTaxes[n].mTaxID, loTran.RateNameID, out isLongStay,
                                                       ref LTaxLabel, loTran.Quantity);
                            loTran.Tax1Perc = wTaxes[n].mPercentage;
                            loTran.IsLongStay = isLongStay;
                            loTran.TaxLabel = LTaxLabel;
                        }

                    }
                    // Add the tax to the amount
                    loTran.Amount = loTran.Amount + loTran.Tax1;
                    // Update the transaction
                    loTran.EditTransaction("Amount changed to " + loTran.Amount.ToString("0.00"), pActiveUserID);
                    // Add the log message
                    wReturnText = wReturnText + "Updated : " + loTran.Comments + LBreak;
                }
            }
            // Holds at most one line, since each call handles a single transaction.
            return wReturnText;
        }

        /// <summary>
        /// Lists uncancelled transactions with Tax1 = 0 and ExpenseTypeID 2 or 6 that belong to
        /// accounts marked Taxed in the shared accounts table, as input for FixTax. Returns null,
        /// not an empty list, when no row qualifies, and wraps any failure in an exception with a
        /// fixed message.
        /// </summary>
        public static List<Structs.CommFixTax> GetCommissionTrans()
        {
            List<Structs.CommFixTax> commArr = null;
            try
            {
                // The accounts table name comes from SdlCache.GetSharedTableName, so the join and
                // the Taxed filter both use that table. The Taxed value is written with the
                // handler's SQL boolean literal.
                var wCmd =
                    "SELECT SdTransactions.TransactionID,SdTransactions.AccountID,"
                    + "SdTransactions.Comments,SdTransactions.Amount "
                    + "FROM SdTransactions INNER JOIN " + SdlCache.GetSharedTableName("SdAccounts")
                    + " ON SdTransactions.AccountID=" + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID "
                    + "WHERE SdTransactions.Cancel_TransactionID IS NULL AND (Tax1=0) "
                    + "AND " + SdlCache.GetSharedTableName("SdAccounts") + ".Taxed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                    + " AND (SdTransactions.ExpenseTypeID=" + 2 + " OR SdTransactions.ExpenseTypeID=" + 6 + ")";

                // The handler and the reader are both disposed by their using blocks, even if a
                // row fails to convert.
                using (var wDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    wDatabase.CreateCommand(wCmd, null);
                    using (var wReader = wDatabase.ExecuteReader())
                    {
                        while (wReader.Read())
                        {
                            // Rows with a NULL Amount are skipped, so every returned entry carries
                            // a real amount.
                            if (wReader.IsDBNull(3))
                                continue;

                            {
                                // Starts from initFixTax defaults, so the fields not read from the
                                // row keep their -1 or empty values.
                                var loAddComm = initFixTax();
                                loAddComm.mTransactionID = wDatabase.SQLGetId(wReader, 0);
                                loAddComm.mAccountID = wDatabase.SQLGetId(wReader, 1);
                                loAddComm.mComments = wDatabase.SQLGetString(wReader, 2);
                                loAddComm.mAmount = wReader.IsDBNull(3) ? 0 : wReader.GetDecimal(3);
                                // addComm creates the list on the first row; until then commArr
                                // stays null.
                                addComm(loAddComm, ref commArr);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get commission transaction IDs", ex);
            }

            // Null here means the query returned no usable rows.
            return commArr;
        }

        /// <summary>
        /// Reconciles commission for every non-conference line of conference reservation pConfResID
        /// against the conference's transaction list. A line with an other account and a nonzero
        /// commission gets its existing commission updated (when it differs at the cent) or a new
        /// one saved. A line with zero commission or no other account has its commission cancelled.
        /// Returns the updated list, which removeCommIfExist may have replaced or set to null.
        /// </summary>
        public static List<SdhTransaction> RemoveCommIfExist(int pConfResID, int pActiveUserID)
        {
            // A null list ends the call at once; reservations are not read and nothing is
            // cancelled.
            var wTranArray = SdhTransaction.GetConfTrans(pConfResID);

            if (wTranArray == null)
                return null;

            var wConfResers = SdhReservation.GetConfResers(pConfResID, true);

            if (wConfResers == null)
                return wTranArray;

            if (wConfResers.Count <= 0)
                return wTranArray;

            foreach (var wRes in wConfResers)
            {
                // The conference line itself never earns commission here; only the lines booked
                // under it do.
                if (wRes.IsConference)
                    continue;

                if (wRes.OtherAccID > 0)
                {
                    var wTran = new SdhTransaction(Enums.TransactionTypes.Expense);
                    wTran.AccountID = wRes.OtherAccID;
                    // SetCommissionValues resets and recomputes the amount and tax, and returns
                    // the terminal ID of the first commissionable transaction. The assignments
                    // below run after it, so they replace the ReservationID and DateEffective it
                    // set: the commission is filed under the conference, while
                    // OriginalReservationID keeps the line it came from.
                    wTran.TerminalID = SetCommissionValues(ref wTran, wRes, wTranArray);
                    wTran.ExpenseTypeID = (short)Enums.ExpenseType.Commission;
                    wTran.DateEffective = wRes.DateDeparture;
                    wTran.OriginalReservationID = wRes.ReservationID;
                    wTran.ReservationID = pConfResID;

                    if (wTran.Amount == 0)
                    {
                        removeCommIfExist(ref wTranArray, wRes.ReservationID, pActiveUserID);
                    }
                    else
                    {
                        // A nonzero result is treated as "a commission already exists for this
                        // line". Zero leads to the else branch, which saves a new transaction.
                        var wNewAmt = SdlCache.CommissionTranExist(ref wTran, wTranArray, wRes.ReservationID);

                        if (wNewAmt != 0)
                        {
                            // Both values are rounded to two decimals before comparing, so
                            // sub-cent drift does not cause an update; for example -12.341 and
                            // -12.344 both become -12.34.
                            if (decimal.Parse(wTran.Amount.ToString("0.00")) != decimal.Parse(wNewAmt.ToString("0.00")))
                            {
                                wTran.UpdateCommissionAmount(pActiveUserID);

                                if (wTranArray != null)
                                {
                                    // Only the first commission entry in the list that belongs to
                                    // this reservation is replaced. If that entry is
                                    // invoiced, nothing is replaced.
                                    for (var Cnt = 0; Cnt < wTranArray.Count; Cnt++)
                                    {
                                        // An entry belongs to a line through OriginalReservationID
                                        // when that is positive, and otherwise through
                                        // ReservationID. The same matching rule is used throughout
                                        // this class.
                                        if (wTranArray[Cnt].ExpenseTypeID == (short)Enums.ExpenseType.Commission
                                            && ((wTranArray[Cnt].OriginalReservationID > 0 && wTranArray[Cnt].OriginalReservationID == wRes.ReservationID)
                                                || (wTranArray[Cnt].OriginalReservationID <= 0 && wTranArray[Cnt].ReservationID == wRes.ReservationID)))
                                        {
                                            // The database update above has already run; this
                                            // check only decides whether the in-memory entry is
                                            // swapped for wTran.
                                            if (SdhTransaction.IsInvoiced(wTranArray[Cnt].TransactionID))
                                                break;

                                            wTranArray[Cnt] = wTran;

                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (wTran.Amount != 0)
                        {
                            // The new commission is linked to the conference before it is saved,
                            // so later conference loads include it.
                            wTran.ConfResID = wRes.ConfResID;
                            SdhTransaction.SaveReservationTransaction(ref wTran, pActiveUserID);

                            if (wTranArray != null)
                            {
                                SdlCache.AddTranToTranArray(wTran, ref wTranArray);
                            }
                        }
                    }
                }
                else
                {
                    // A line with no other account owes no commission, so any earlier commission
                    // for it is cancelled.
                    removeCommIfExist(ref wTranArray, wRes.ReservationID, pActiveUserID);
                }
            }

            return wTranArray;
        }

        /// <summary>
        /// Cancels uninvoiced commission for pReservationID inside tranArray. If the list is a
        /// single commission entry for that reservation, the entry is cancelled unless invoiced,
        /// and the list is set to null even when the invoiced entry was kept. Otherwise every
        /// matching uninvoiced commission is cancelled and the whole list is refreshed. A
        /// single-entry list whose commission belongs to another reservation is left untouched and
        /// is not refreshed.
        /// </summary>
        private static void removeCommIfExist(ref List<SdhTransaction> tranArray, int pReservationID, int pActiveUserID)
        {
            const string wLogMsg = "Commission reversed due to change in account.";

            if (tranArray != null)
            {
                // If there is only 1 transaction and it's commission
                if (tranArray.Count == 1 && tranArray[0].ExpenseTypeID == (short)Enums.ExpenseType.Commission)

                {
                    // And it equals the Res ID - then null the tran array
                    if ((tranArray[0].OriginalReservationID > 0 && tranArray[0].OriginalReservationID == pReservationID)
                        || (tranArray[0].OriginalReservationID <= 0 && tranArray[0].ReservationID == pReservationID))
                    {
                        if (!tranArray[0].IsInvoiced())
                        {
                            tranArray[0].CancelTransaction(wLogMsg, pActiveUserID);
                        }
                        // The caller's reference becomes null, so RemoveCommIfExist goes on with
                        // null and returns null.
                        tranArray = null;
                        return;
                    }
                }
                else
                {
                    // Cancel all commission transactions for the reservation
                    for (var wCnt = 0; wCnt < tranArray.Count; wCnt++)
                    {
                        if ((tranArray[wCnt].OriginalReservationID > 0 && tranArray[wCnt].OriginalReservationID == pReservationID)
                            || (tranArray[wCnt].OriginalReservationID <= 0 && tranArray[wCnt].ReservationID == pReservationID))
                        {
                            if (tranArray[wCnt].ExpenseTypeID == (short)Enums.ExpenseType.Commission && !tranArray[wCnt].IsInvoiced())
                            {
                                tranArray[wCnt].CancelTransaction(wLogMsg, pActiveUserID);
                            }
                        }
                    }
                    // Refresh the whole transaction array
                    SdhTransaction.RefreshTranArray(ref tranArray);
                }
            }
        }

        /// <summary>
        /// Cancels every uninvoiced commission entry matching res. Only when at least one was
        /// cancelled is the list reloaded from the database, the same way loadTranArray does. If
        /// nothing was cancelled, resTranArray is returned as it was, which includes null.
        /// </summary>
        private static void removeCommIfExist(ref List<SdhTransaction> resTranArray, SdhReservation res, int pActiveUserID)
        {
            var wProcessed = false;
            const string wLogMsg = "Commission reversed due to change in account.";
            if (resTranArray != null)
            {
                // Cancel all commission transactions for the reservation
                for (var wCnt = 0; wCnt < resTranArray.Count; wCnt++)
                {
                    if ((resTranArray[wCnt].OriginalReservationID > 0
                         && resTranArray[wCnt].OriginalReservationID == res.ReservationID)
                        || (resTranArray[wCnt].OriginalReservationID <= 0
                            && resTranArray[wCnt].ReservationID == res.ReservationID))
                    {
                        if (resTranArray[wCnt].ExpenseTypeID == (short)Enums.ExpenseType.Commission
                            && !resTranArray[wCnt].IsInvoiced())
                        {
                            resTranArray[wCnt].CancelTransaction(wLogMsg, pActiveUserID);
                            wProcessed = true;
                        }
                    }
                }
                // Refresh the whole transaction array
            }
            // Skipping the reload when nothing changed avoids replacing the caller's list without
            // need.
            if (!wProcessed)
                return;

            // Group lines reload the whole group folio (flag true); single reservations reload by
            // their own ID (flag false).
            if (res.GroupReservationFolio > 0)
            {
                resTranArray = SdhTransaction.GetResGroupTrans(res.GroupReservationFolio, true);
                return;
            }

            resTranArray = SdhTransaction.GetResGroupTrans(res.ReservationID, false);
        }

        /// <summary>
        /// Loads the reservation and its transaction list, then runs the full check. The updated
        /// list is not returned, so callers see the result only in the database. Exceptions are
        /// logged before being rethrown.
        /// </summary>
        public static void CheckCommissionForReservation(int pResID, int pActiveUserID)
        {
            try
            {
                var wRes = new SdhReservation(pResID);
                var wTranArray = loadTranArray(wRes);

                CheckCommissionForReservation(ref wTranArray, wRes, pActiveUserID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Log);
                throw ex;
            }
        }

        /// <summary>
        /// Brings one reservation's commission in line with its transactions and keeps pTranArray
        /// in step. Inactive reservations and those with status Original are left alone.
        /// ExcludeCommission, or having no other account, cancels existing commission. Otherwise
        /// the commission is recomputed, then updated, saved or removed as described below.
        /// </summary>
        public static void CheckCommissionForReservation(ref List<SdhTransaction> pTranArray, SdhReservation pRes, int pActiveUserID)
        {
            try
            {
                if (!pRes.IsActive)
                {
                    return;
                }
                if (pRes.ReservationStatusID == (short)Enums.ReservationSatus.Original)
                {
                    return;
                }

                if (pRes.ExcludeCommission)
                {
                    removeCommIfExist(ref pTranArray, pRes, pActiveUserID);
                    return;
                }

                if (pRes.OtherAccID > 0)
                {
                    var transactionID = -1;
                    var wTran = new SdhTransaction(Enums.TransactionTypes.Expense);
                    // Returns the sum of the matching commission amounts, which is later used as
                    // the old amount. transactionID stays -1 when no commission exists; otherwise
                    // wTran is the last matching entry.
                    decimal wOldAmt = commissionTranExist(pRes, out transactionID, ref wTran, pTranArray);

                    // An existing commission is only recalculated when the recalc flag is set, it
                    // is not yet paid and it is not on an invoice; any of these checks failing
                    // ends the call with nothing changed.
                    if (transactionID > 0)
                    {
                        if (!pRes.CommissionRecalc)
                        {
                            return;
                        }

                        if (wTran.CommissionPaid)
                        {
                            return;
                        }

                        if (SdhTransaction.IsOnInvoice(transactionID))
                        {
                            return;
                        }
                    }
                    // Check for web res, has commission on an increase
                    else if (string.IsNullOrEmpty(pRes.WebResNumber) && !pRes.CommissionRecalc)
                    {
                        pRes.CommissionRecalc = true;
                        SdhReservation.SetCommissionRecalc(pRes.ReservationID, pRes.CommissionRecalc);
                    }
                    // Check if web res with bool changed
                    if (pRes.CommissionRecalc && SdlCache.ActiveVenue.FixCommission && !string.IsNullOrEmpty(pRes.WebResNumber))
                    {
                        pRes.CommissionRecalc = false;
                        SdhReservation.SetCommissionRecalc(pRes.ReservationID, pRes.CommissionRecalc);
                    }

                    // wTran is either the existing commission found above or a fresh expense
                    // transaction; SetCommissionValues overwrites its amount and tax in both
                    // cases.
                    wTran.AccountID = pRes.OtherAccID;
                    wTran.TerminalID = SetCommissionValues(ref wTran, pRes, pTranArray);


                    // A zero result cancels any earlier commission instead of saving a zero
                    // transaction.
                    if (wTran.Amount == 0)
                    {
                        removeCommIfExist(ref pTranArray, pRes, pActiveUserID);
                    }
                    else
                    {
                        // Commission amounts are stored negative, so negating gives a positive
                        // figure for the nonzero test. When there is an online deposit and the
                        // account rate deducts commission, the commission is dated today instead
                        // of the departure date.
                        var wNego = wTran.Amount * -1;
                        var wCommDeducted = SdhAccountRates.GetCommDeducted(pRes.OtherAccID, pRes.RateNameID);
                        if (pRes.OnlineDepositTotal != 0 && wNego != 0 && wCommDeducted)
                        {
                            wTran.DateEffective = DateTime.Now.Date;
                        }

                        // Add the tax information (if wo is 0 then there is no tran in the database to save and tax info will be added automatically)
                        if (transactionID > 0)
                        {
                            // An existing commission is written only when its rounded amount
                            // differs from the old one; new commissions are always saved.
                            if (decimal.Parse(wTran.Amount.ToString("0.00")) != decimal.Parse(wOldAmt.ToString("0.00")))
                            {
                                wTran.UpdateCommissionAmount(pActiveUserID);
                            }
                        }
                        else
                        {
                            wTran.SaveResTran(pActiveUserID, true);
                        }
                        // Records the online deposit as an income transaction of payment type 12,
                        // dated at departure, for the same account. This is done only once: the
                        // InternetCCExist check stops a second entry when a matching one is
                        // already in the list.
                        if (pRes.OnlineDepositTotal != 0 && wNego != 0 && wCommDeducted && !InternetCCExist(pTranArray, pRes.ReservationID, pRes.OtherAccID))
                        {
                            var wNewTran = new SdhTransaction(Enums.TransactionTypes.Income) {PaymentTypeID = 12,
                                                                                             ReservationID = pRes.ReservationID,
                                                                                             AccountID = pRes.OtherAccID,
                                                                                             UserID = pRes.UserID
                                                                                         };

                            wNewTran.Comments = SdlPaymentTypes.GetPaymentTypeDescription(12) + " on Folio: " + pRes.ReservationID.ToString();
                            wNewTran.Amount = pRes.OnlineDepositTotal;
                            wNewTran.DateEffective = pRes.DateDeparture;
                            wNewTran.SaveResTran(pActiveUserID, false);
                            SdhTransaction.AddTranToTranArray(wNewTran, ref pTranArray);
                        }
                        // Keeps the in-memory list in line with the database. The first matching
                        // commission entry is replaced when one existed; otherwise the new
                        // transaction is appended.
                        if (pTranArray != null)
                        {
                            if (transactionID > 0)
                            {
                                for (var cnt = 0; cnt < pTranArray.Count; cnt++)
                                {
                                    if (pTranArray[cnt].ExpenseTypeID == (short)Enums.ExpenseType.Commission)
                                    {
                                        if ((pTranArray[cnt].OriginalReservationID > 0 && pTranArray[cnt].OriginalReservationID == pRes.ReservationID)
                                            || (pTranArray[cnt].OriginalReservationID <= 0 && pTranArray[cnt].ReservationID == pRes.ReservationID))
                                        {
                                            pTranArray[cnt] = wTran;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                SdhTransaction.AddTranToTranArray(wTran, ref pTranArray);
                            }
                        }
                    }
                }
                else
                {
                    // Without an other account no commission is owed, so an existing one is
                    // cancelled.
                    removeCommIfExist(ref pTranArray, pRes, pActiveUserID);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Log);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true when the list holds a payment type 12 transaction for the given reservation
        /// and account. Returns false for a null list.
        /// </summary>
        private static bool InternetCCExist(List<SdhTransaction> pTranArray, int pResID, int pAccID)
        {
            if (pTranArray != null)
            {
                for (var i = 0; i < pTranArray.Count; i++)
                {
                    if (pTranArray[i].PaymentTypeID == 12 && pTranArray[i].ReservationID == pResID && pTranArray[i].AccountID == pAccID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// IDs of -1 mark a record that has not yet been filled from the database.
        /// </summary>
        private static Structs.CommFixTax initFixTax()
        {
            Structs.CommFixTax returnVal = default(Structs.CommFixTax);
            returnVal.mTransactionID = -1;
            returnVal.mAccountID = -1;
            returnVal.mComments = "";
            returnVal.mAmount = 0;

            return returnVal;
        }

        /// <summary>
        /// On the first call this creates the list. On later calls it copies the existing entries
        /// into a new list, appends comm and points the caller's reference at the copy, so any
        /// other reference to the old list does not see the new entry.
        /// </summary>
        private static void addComm(Structs.CommFixTax comm, ref List<Structs.CommFixTax> commArr)
        {
            List<Structs.CommFixTax> newCommArr = null;
            if (commArr == null)
            {
                commArr = new List<Structs.CommFixTax>();
                commArr.Add(comm);
            }
            else
            {
                newCommArr = new List<Structs.CommFixTax>();
                for (var cnt = 0; cnt < commArr.Count; cnt++)
                {
                    newCommArr.Add(commArr[cnt]);
                }
                newCommArr.Add(comm);
            }
            if (newCommArr != null)
            {
                commArr = newCommArr;
            }
        }

        /// <summary>
        /// A group line loads every transaction of its group folio (flag true); any other
        /// reservation loads by its own ID (flag false). The empty list created first is always
        /// replaced by the call's result.
        /// </summary>
        private static List<SdhTransaction> loadTranArray(SdhReservation pRes)
        {
            var result = new List<SdhTransaction>();
            if (pRes.GroupReservationFolio > 0)
            {
                result = SdhTransaction.GetResGroupTrans(pRes.GroupReservationFolio, true);
            }
            else
            {
                result = SdhTransaction.GetResGroupTrans(pRes.ReservationID, false);
            }
            return result;
        }

        /// <summary>
        /// Sums the Amount of every commission entry that belongs to res. For a charge master group
        /// line every commission entry in the list counts; otherwise only those matching by the
        /// OriginalReservationID or ReservationID rule. pTran and transactionID end at the last
        /// match: entries of -10 and -5 return -15 with pTran on the -5 one. With no match it
        /// returns 0, sets transactionID to -1 and leaves pTran unchanged.
        /// </summary>
        public static decimal commissionTranExist(SdhReservation res, out int transactionID, ref SdhTransaction pTran, List<SdhTransaction> tranArray)
        {
            var wReturnAmount = 0.0m;
            transactionID = -1;

            if (tranArray != null)
            {
                for (var Cnt = 0; Cnt < tranArray.Count; Cnt++)
                {
                    if (tranArray[Cnt].ExpenseTypeID == (short)Enums.ExpenseType.Commission)
                    {
                        if (res.ChargeMaster &&  res.GroupReservationFolio > 0)
                        {
                            pTran = tranArray[Cnt];
                            wReturnAmount += tranArray[Cnt].Amount;
                            transactionID = tranArray[Cnt].TransactionID;
                        }
                        else if ((tranArray[Cnt].OriginalReservationID > 0 && tranArray[Cnt].OriginalReservationID == res.ReservationID)
                            || (tranArray[Cnt].OriginalReservationID <= 0 && tranArray[Cnt].ReservationID == res.ReservationID))
                        {
                            pTran = tranArray[Cnt];
                            wReturnAmount += tranArray[Cnt].Amount;
                            transactionID = tranArray[Cnt].TransactionID;
                        }
                    }
                }
            }

            return wReturnAmount;
        }
        
        /// <summary>
        /// Works out a commission amount without saving anything. With a quote ID it uses the
        /// quote's transactions; otherwise it uses the reservation's own or group transactions.
        /// Returns the computed Amount, which is negative when commission is owed.
        /// </summary>
        public static decimal SetCommissionValues(int pQuoteID, SdhReservation pRes)
        {
            try
            {
                var wTran = new SdhTransaction(Enums.TransactionTypes.Income);
                var wRes = pRes;
                var wTranArray = new List<SdhTransaction>();
                if (pQuoteID > 0)
                {
                    wTran.AccountID = wRes.OtherAccID;
                    wTranArray = SdhTransaction.GetQuoteTransactions(pQuoteID);
                }
                else
                {
                   // Chooses between group folio and reservation ID in the same way as
                   // loadTranArray.
                   wTranArray = SdhTransaction.GetResGroupTrans(((wRes.GroupReservationFolio > 0) ? wRes.GroupReservationFolio : wRes.ReservationID), ((wRes.GroupReservationFolio > 0) ? true : false));
                }

                SetCommissionValues(ref wTran, wRes, wTranArray);

                return wTran.Amount != 0 ? wTran.Amount : 0;

            }

            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Log);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the tax on a quoted commission amount. The result is zero unless both the
        /// account and the commission expense type are taxable, and the first commission tax entry
        /// is active. The tax is computed for a quantity of 1, and the label CalcTax returns is not
        /// used.
        /// </summary>
        public static decimal GetQuoteCommissionTaxAmount(decimal pAmount, SdhReservation pRes)
        {
            var wIsTaxable = GarletorAccount.IsTaxable(pRes.OtherAccID);
            var commType = SdlExpenseTypes.GetExpenseType((short)Enums.ExpenseType.Commission);

            if (!wIsTaxable || !commType.IsTaxable)
                return 0m;

            var wTaxes = SdhTaxes.GetExpenseTaxInfos((short)Enums.ExpenseType.Commission);
            if (wTaxes != null && wTaxes[0].mIsActive)
            {
                var wTaxLabel = "";
                bool wIsLongStay;
                return SdhTransaction.CalcTax(pAmount, wTaxes[0].mTaxID, pRes.RateNameID, out wIsLongStay, ref wTaxLabel, 1);
            }

            return 0;
        }

        /// <summary>
        /// Fills pTran as a commission transaction for pRes and returns the terminal ID found while
        /// summing. The amount comes from every group line for a charge master group line, or from
        /// pRes alone otherwise. Tax comes from the first active commission tax entry. When there
        /// is no other account, the amount stays zero but the date, comments, reservation and
        /// expense type are still set.
        /// </summary>
        public static string SetCommissionValues(ref SdhTransaction pTran, SdhReservation pRes, List<SdhTransaction> pTranArray)
        {
            try
            {
                var wTerminalID = "";
                var commType = SdlExpenseTypes.GetExpenseType((short)Enums.ExpenseType.Commission);
                // The helpers add to pTran.Amount with +=, so it must start at zero; otherwise an
                // existing commission's old amount would be counted again.
                pTran.Amount = 0;
                pTran.Tax1 = 0;
                pTran.Tax1ID = -1;
                pTran.Tax1Perc = 0;


                if (pRes.OtherAccID > 0)
                {
                    var wIsTaxable = GarletorAccount.IsTaxable(pRes.OtherAccID);
                    var wReservations = new List<SdhReservation>();
                    var wTArray = new List<SdhTransaction>();
                    var isGrpResLine = false;

                    isGrpResLine = pRes.GroupReservationFolio > 0;

                    // A charge master line on a group carries the commission for every line in the
                    // group, so all group reservations are summed into one transaction.
                    if (isGrpResLine && pRes.ChargeMaster)
                    {
                        // Get all group res lines
                        wReservations = SdhGroupReservation.GetGroupResers(pRes.GroupReservationFolio);
                    }
                    else
                    {
                        // Create a new list containing only the res line
                        wReservations.Add(pRes);
                    }

                    // Without a usable list, wTArray keeps the list as passed, which may be null
                    // or empty.
                    wTArray = pTranArray;
                    foreach (var wRes in wReservations)
                    {
                        // If we're updating an existing charge master line which isn't showing
                        // or we're looping through the list we don't want to look for transactions
                        // twice
                        if ((pRes.ChargeMaster && pRes.ConfResID <= 0) || wRes.ReservationID == pRes.ReservationID)
                        {
                            if (pTranArray != null && pTranArray.Count > 0)
                            {
                                if (isGrpResLine)
                                {
                                    // loop through the whole tran array and only add the 
                                    // transactions that are associated with the res line
                                    wTArray = pTranArray.Where(t => t.OriginalReservationID == wRes.ReservationID).ToList();
                                }
                                else
                                {
                                    wTArray = pTranArray;
                                }
                            }

                            // Lines with per-day rates get a commission percentage per day; others
                            // use one percentage for the whole booking.
                            if (wRes.ReservationRates != null && wRes.ReservationRates.Count > 0)
                            {
                                // wTerminalID is overwritten for each processed line, so the value
                                // returned comes from the last line processed, even when that
                                // value is empty.
                                getDayRateCommissions(wRes, wTArray, wIsTaxable, out wTerminalID, ref pTran);
                            }
                            else
                            {
                                // Calculate the total possible commission
                                getBookingCommissions(wRes, wTArray, wIsTaxable, out wTerminalID, ref pTran);
                            }
                        }
                    }

                    // Calculate the tax amount on commission
                    if (pTran.Amount != 0)
                    {
                        // Tax is added only when both the account and the commission expense type
                        // are taxable.
                        if (wIsTaxable && commType.IsTaxable)
                        {
                            var wTaxes = SdhTaxes.GetExpenseTaxInfos((short)Enums.ExpenseType.Commission);
                            if (wTaxes != null)
                            {
                                for (var n = 0; n < wTaxes.Count; n++)
                                {
                                    if (!wTaxes[n].mIsActive)
                                        continue;

                                    // As in FixTax, only the entry at index 0 is used.
                                    if (n != 0)
                                        continue;
                                    {
                                        pTran.Tax1ID = wTaxes[n].mTaxID;
                                        bool isLongStay;
                                        // A local copy is needed because a property cannot be
                                        // passed by ref.
                                        var wTaxLabel = pTran.TaxLabel;
                                        pTran.Tax1 = SdhTransaction.CalcTax(pTran.Amount, wTaxes[n].mTaxID,
                                                                            pTran.RateNameID, out isLongStay, ref wTaxLabel,
                                                                            pTran.Quantity);
                                        pTran.Tax1Perc = wTaxes[n].mPercentage;
                                        pTran.IsLongStay = isLongStay;
                                        pTran.TaxLabel = wTaxLabel;
                                    }
                                }
                            }
                        }
                    }
                }
               
                    // These fields are set even when there is no other account, so a zero
                    // transaction still has its folio details.
                    pTran.DateEffective = pRes.DateDeparture;
                    pTran.Comments = commType.Description + " on Folio: " + pRes.ReservationID;

                // Charge master group commission is filed under the group folio; other commission
                // is filed under the reservation itself.
                if (pRes.ChargeMaster && pRes.GroupReservationFolio > 0)
                {
                    pTran.ReservationID = pRes.GroupReservationFolio;
                }
                else
                {
                    pTran.ReservationID = pRes.ReservationID;
                }

                pTran.ExpenseTypeID = (short)Enums.ExpenseType.Commission;

                return wTerminalID;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Log);
                throw ex;
            }
        }

        /// <summary>
        /// Adds the booking's commission to pTran.Amount as a negative value. A positive
        /// OnlineCommissionAmount is used as the amount directly. When OnlineCommissionAmount is
        /// zero, the account's percentage for the rate is applied to the commissionable total:
        /// 500.00 at 10 adds -50.00. A negative OnlineCommissionAmount skips the percentage lookup,
        /// so nothing is added.
        /// </summary>
        private static void getBookingCommissions(SdhReservation pRes, List<SdhTransaction> pTranArray, bool pIsTaxable, out string pTerminalID, ref SdhTransaction pTran)
        {
            var wComm = 0.0;
            decimal wTotAmt = 0;
            var wTerm = "";
            pTerminalID = wTerm;

            // Calc the total eligible amount for commission
            wTotAmt = getCommissionableAmount(pTranArray, pRes, pIsTaxable, out wTerm);
            pTerminalID = wTerm;

            if(SdlCache.IsZero(pRes.OnlineCommissionAmount))
                wComm = SdhAccountRates.GetCommPercentage(pRes.OtherAccID, pRes.RateNameID);
            // Work out the price
            if (wComm > 0 || pRes.OnlineCommissionAmount > 0)
            {
                if(pRes.OnlineCommissionAmount > 0)
                {
                    pTran.Amount += pRes.OnlineCommissionAmount * -1;
                }
                else
                {
                    // The multiplication is done in floating point and the result is converted
                    // back to decimal.
                    pTran.Amount += (decimal) (((float) (float) wTotAmt*wComm)/100)*-1;
                }
            }
        }

        /// <summary>
        /// Adds commission day by day. For each day rate, the percentage is looked up with that
        /// day's RateNameID and applied to the transactions whose effective date equals the day's
        /// date. For example, 200 at 10% on the first day and 300 at 5% on the second adds -20 and
        /// -15, a total of -35. Days with no transactions add nothing. pTerminalID comes from the
        /// last day that had transactions.
        /// </summary>
        private static void getDayRateCommissions(SdhReservation pRes, List<SdhTransaction> pTranArray, bool pIsTaxable, out string pTerminalID, ref SdhTransaction pTran)
        {
            var wComm = 0.0;
            decimal wTotAmt = 0;
            var wTerm = "";
            pTerminalID = wTerm;

            if (pRes.ReservationRates != null && pRes.ReservationRates.Count > 0)
            {
                List<SdhTransaction> wDayTrans = null;
                foreach (var dayRate in pRes.ReservationRates)
                {
                    if(SdlCache.IsZero(pRes.OnlineCommissionAmount))
                        wComm = SdhAccountRates.GetCommPercentage(pRes.OtherAccID, dayRate.RateNameID);

                    if (pTranArray != null && pTranArray.Count > 0)
                    {
                        wDayTrans = pTranArray.Where(T => T.DateEffective.Date == dayRate.Date).ToList();

                        if (wDayTrans.Count > 0)
                        {
                            wTotAmt = getCommissionableAmount(wDayTrans, pRes, pIsTaxable, out wTerm);
                            pTerminalID = wTerm;

                            // Work out the price
                            if (wComm > 0 || pRes.OnlineCommissionAmount > 0)
                            {
                                if (pRes.OnlineCommissionAmount > 0)
                                {
                                    pTran.Amount += pRes.OnlineCommissionAmount * -1;
                                }
                                else
                                {
                                    pTran.Amount += (decimal) (((float) (float) wTotAmt*wComm)/100)*-1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums the amounts that earn commission. These are accommodation products, plus levies of
        /// type Accommodation or Value on the reservation's rate. When the venue's CommOnAccomOnly
        /// setting is off, products or levies of the reservation's package rate also count. The
        /// terminal ID is taken from the first counted transaction. For an account that is not
        /// taxable, the summed Tax1 is subtracted: 110 + 55 with tax 10 + 5 gives 150.
        /// </summary>
        private static decimal getCommissionableAmount(List<SdhTransaction> pTranArray, SdhReservation pRes, bool pIsTaxable, out string pTerminalID)
        {
            var wTotAmt = 0.0m;
            var wTotTax = 0.0m;
            var wTerm = "";
            pTerminalID = wTerm;
            if (pTranArray != null)
            {
                // Get all the Levies for the rate
                var wLevies = SdhLevies.GetLevies(pRes.RateNameID);
                var wAll = new List<int>();
                // Add levy ID's to exclude these if found with products
                if (wLevies != null)
                {
                    foreach (var L2 in wLevies)
                    {
                        var wLevR = L2;
                        // Levies can appear more than once in the rate's list, so each ID is kept
                        // only once.
                        if (wAll.Contains(wLevR.mLevyInfo.mLevyID))
                            continue;

                        if (wLevR.mLevyRateType != (short)Enums.RateLevyType.Accommodation
                            && wLevR.mLevyRateType != (short)Enums.RateLevyType.Value)
                            continue;

                        wAll.Add(wLevR.mLevyInfo.mLevyID);
                    }
                }
                for (var wCnt = 0; wCnt < pTranArray.Count; wCnt++)
                {
                    // We only want res line trans if it's a booking 
                    // and the line is not a conference room line
                    // OR the Charge Master ARD system trans 
                    // OR its a conference line
                    // OR its a charge master conference line
                    // OR its from the booking and not conferencing
                    if (pRes.IsConference
                            || (pRes.ChargeMaster && pRes.GroupReservationFolio > 0 && !pRes.IsConfRoom && pRes.ConfResID <= 0)
                            || (((pTranArray[wCnt].OriginalReservationID <= 0)
                                || (pTranArray[wCnt].OriginalReservationID == pRes.ReservationID))
                                && ((pTranArray[wCnt].OriginalReservationID > 0)
                                || (pTranArray[wCnt].ReservationID == pRes.ReservationID))))
                    {
                        if ((pTranArray[wCnt].ProductID > 0 && !SdhProducts.IsNonAccommodation(pTranArray[wCnt].ProductID))
                            || (pTranArray[wCnt].LevyID >= 0 && wAll.Contains(pTranArray[wCnt].LevyID)))
                        {
                            // Only the first counted transaction sets the terminal ID; later ones
                            // leave it unchanged.
                            if (string.IsNullOrEmpty(pTerminalID))
                            {
                                pTerminalID = pTranArray[wCnt].TerminalID;
                            }

                            wTotAmt += pTranArray[wCnt].Amount;
                            wTotTax += pTranArray[wCnt].Tax1;
                        }
                        // Only accommodation and value levies by default, or all levies/prods 
                        // (even non - package/room) if commission setting turned off
                        else if (!SdlCache.ActiveVenue.CommOnAccomOnly
                                 && pTranArray[wCnt].PackageID == pRes.RateNameID
                                 && SdhRateNames.IsPackage(pRes.RateNameID, pRes.CustomRateID))
                        {
                            if (pTranArray[wCnt].ProductID > 0 || pTranArray[wCnt].LevyID > 0)
                            {
                                if (string.IsNullOrEmpty(pTerminalID))
                                {
                                    pTerminalID = pTranArray[wCnt].TerminalID;
                                }

                                wTotAmt += pTranArray[wCnt].Amount;
                                wTotTax += pTranArray[wCnt].Tax1;
                            }
                        }
                    }
                }
            }

            // Make the amount tax excl if non-taxable acc
            if (!pIsTaxable)
            {
                // Subtracting the summed tax makes the base tax-exclusive, so non-taxable accounts
                // earn commission on the net amount.
                wTotAmt -= wTotTax;
            }
            return wTotAmt;
        }
    }
}
