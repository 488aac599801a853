/*
 * Handles the cancellation and date-correction side of transactions. It reads single columns of a
 * transaction by ID, moves the billing of a reservation's transactions between contact and
 * account, re-dates or cancels charges that fall outside changed arrival and departure dates, and
 * reverses accommodation charges. The bulk paths first choose a transaction list (conference
 * reservation, group folio or single reservation), then walk it and call EditTransaction,
 * UpdateAccountID or CancelTransaction on each row that qualifies. cancelTransaction is the core.
 * It cancels dependent rows, marks the row cancelled in SdTransactions, follows links to
 * commission, change and recipe-credit rows, refreshes balances and re-enters cost price. Invoiced
 * rows are left as they are and are reported through message lists.
 */
namespace BelraBex
{
    public partial class SdhTransaction
    {
        /// <summary>
        /// Returns true when the quote has at least one uncancelled transaction on the given day
        /// whose product type has ProductTypeType 0. The date is bound as pEffectiveDate.Date, so
        /// the time part is dropped before the equality test. Query failures are wrapped and
        /// rethrown rather than reported as false.
        /// </summary>
        public static bool QuoteAccomChargeExist(int pQuoteID, System.DateTime pEffectiveDate)
        {
            bool result = false;
            int count = 0;

            try
            {
                string SQL = "SELECT COUNT(*) " +
                             "FROM SdQuoteTransactions INNER JOIN SdlProducts ON SdQuoteTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes " +
                             "ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                             "WHERE SdQuoteTransactions.DateEffective=@DateEffective AND SdQuoteTransactions.Cancel_TransactionID IS NULL " +
                             "AND SdQuoteTransactions.QuoteID=" + pQuoteID.ToString() + " AND SdlProductTypes.ProductTypeType=0";
                System.Object oCount;

                // Each lookup creates its own handler and disposes it through the using block, so
                // no handler is shared between these static methods.
                using (var modP = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modP.CreateCommand(SQL);
                    modP.AddParameter("@DateEffective", System.Data.DbType.DateTime, pEffectiveDate.Date, System.Data.ParameterDirection.Input);
                    oCount = modP.ExecuteScalar();

                    // ExecuteScalar gives null when no row comes back and DBNull for a NULL
                    // column. The exact type test means a scalar of any type other than int leaves
                    // count at 0, so the method answers false.
                    if ((oCount != null) && oCount != System.DBNull.Value && oCount.GetType() == typeof(int))
                    {
                        count = (int)oCount;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not get rate name type", ex);
            }

            // Any positive count means the charge exists. For example, counts of 1 and 3 both give
            // true.
            if (count > 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Thin pass-through to SdlCache. The list is passed by ref, so the cache may hand the
        /// caller a different list instance.
        /// </summary>
        public static void RefreshTranArray(ref System.Collections.Generic.List<SdhTransaction> pTranArr)
        {
            SdlCache.RefreshTranArray(ref pTranArr);
        }

        /// <summary>
        /// Adds several transactions through SdlCache. The target list is passed by ref for the
        /// same reason as in RefreshTranArray.
        /// </summary>
        public static void AddTransToTranArray(System.Collections.Generic.List<SdhTransaction> pTrans, ref System.Collections.Generic.List<SdhTransaction> pTranArr)
        {
            SdlCache.AddTransToTranArray(pTrans, ref pTranArr);
        }

        /// <summary>
        /// Single-transaction counterpart of AddTransToTranArray.
        /// </summary>
        public static void AddTranToTranArray(SdhTransaction pTrans, ref System.Collections.Generic.List<SdhTransaction> pTranArr)
        {
            SdlCache.AddTranToTranArray(pTrans, ref pTranArr);
        }

        /// <summary>
        /// Persists the current Amount through EditTransaction and writes it into the change
        /// comment with two decimals. For example, an Amount of 12.5 is recorded as "Amount changed
        /// to 12.50".
        /// </summary>
        public void UpdateCommissionAmount(int pActiveUserID)
        {
            EditTransaction("Amount changed to " + Amount.ToString("0.00"), pActiveUserID);
        }

        /// <summary>
        /// Returns the ReceiptID linked to the transaction. It returns 0 when there is no receipt,
        /// the column is NULL or the value is not an int. If several receipts match, ExecuteScalar
        /// takes only the first column of the first row.
        /// </summary>
        public static int GetReceiptID(int pTranID)
        {
            int result = 0;

            try
            {
                string SQL = "SELECT ReceiptID FROM SdReceipts WHERE TransactionID=" + pTranID.ToString();
                System.Object oReceiptID;

                using (var modHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modHandler.CreateCommand(SQL);
                    oReceiptID = modHandler.ExecuteScalar();

                    if ((oReceiptID != null) && oReceiptID != System.DBNull.Value && oReceiptID.GetType() == typeof(int))
                    {
                        result = (int)oReceiptID;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not get receipt ID", ex);
            }

            return result;
        }

        /// <summary>
        /// Reads the expense type straight from SdTransactions rather than from a loaded object. A
        /// result of 0 covers a missing row, a NULL and a non-int value alike.
        /// </summary>
        public static int GetExpenseTypeID(int pTranID)
        {
            int result = 0;

            try
            {
                string SQL = "SELECT ExpenseTypeID FROM SdTransactions WHERE TransactionID=" + pTranID.ToString();
                System.Object oExpenseTypeID;

                using (var modHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modHandler.CreateCommand(SQL);
                    oExpenseTypeID = modHandler.ExecuteScalar();

                    if ((oExpenseTypeID != null) && oExpenseTypeID != System.DBNull.Value && oExpenseTypeID.GetType() == typeof(int))
                    {
                        result = (int)oExpenseTypeID;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not get expense type ID", ex);
            }

            return result;
        }

        /// <summary>
        /// Walks every returned row and keeps the value from the last one read. It returns an empty
        /// string when no row matches.
        /// </summary>
        public static string GetCreditCardReference(int pTranID)
        {
            string result = "";

            try
            {
                string SQL = "SELECT CreditCardReference FROM SdTransactions WHERE TransactionID=" + pTranID.ToString();

                using (var modP = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modP.CreateCommand(SQL);

                    using (var dbReader = modP.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            result = modP.SQLGetString(dbReader, 0);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not get credit card reference", ex);
            }

            return result;
        }

        /// <summary>
        /// Reads the product of any transaction from the database. CheckTransactionDates uses it to
        /// find the product of a levy's source transaction. It returns 0 when the row is missing,
        /// the column is NULL or the value is not an int.
        /// </summary>
        public static int GetProductID(int pTranID)
        {
            int result = 0;

            try
            {
                string SQL = "SELECT ProductID FROM SdTransactions WHERE TransactionID=" + pTranID.ToString();
                System.Object oProductID;

                using (var modHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modHandler.CreateCommand(SQL);
                    oProductID = modHandler.ExecuteScalar();

                    if ((oProductID != null) && oProductID != System.DBNull.Value && oProductID.GetType() == typeof(int))
                    {
                        result = (int)oProductID;
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not get product ID", ex);
            }

            return result;
        }

        /// <summary>
        /// True when any transaction of the reservation already has Cancel_TransactionID set, that
        /// is, at least one has been cancelled.
        /// </summary>
        public static bool ReversedExists(int pResID)
        {
            return SBase.Utils.CountRows("SdTransactions", " WHERE ReservationID=" + SBase.Utils.SQLSetIdStr(pResID) + " AND Cancel_TransactionID IS NOT NULL") > 0;
        }

        /// <summary>
        /// Picks the rows to re-bill. A reservation on a group folio loads the whole folio (second
        /// argument true); otherwise the rows are loaded by the reservation's own ID. The work then
        /// passes to changeTransResponsable.
        /// </summary>
        public static bool ChangeTransResponsable(int pOldAccountID, int pNewAccountID, SdhReservation pReser, int pActiveUserID)
        {
            System.Collections.Generic.List<SdhTransaction> transArr;

            if (pReser.GroupReservationFolio > 0)
            {
                transArr = GetResGroupTrans(pReser.GroupReservationFolio, true);
            }
            else
            {
                transArr = GetResGroupTrans(pReser.ReservationID, false);
            }

            return changeTransResponsable(pOldAccountID, pNewAccountID, pReser, transArr, pActiveUserID);
        }

        /// <summary>
        /// Moves billing of eligible rows from the old payer to the new one. An account ID of zero
        /// or below stands for the reservation's contact. The old payer is therefore matched by
        /// AccountID when pOldAccountID &gt; 0, and by ContactID otherwise. Each change is written
        /// at once through UpdateAccountID, and the in-memory AccountID and ContactID are set as
        /// well so the list matches the database. Returns false only for a null list.
        /// </summary>
        private static bool changeTransResponsable(int pOldAccountID, int pNewAccountID, SdhReservation pReser,
                                                   System.Collections.Generic.List<SdhTransaction> pTransList, int pActiveUserID)
        {
            // Holds -1 until the loop assigns it for each row.
            int rateNameID = -1;

            if (pTransList == null)
            {
                return false;
            }

            for (int i = 0; i < pTransList.Count; i++)
            {
                // Levy rows are never re-billed here.
                if (pTransList[i].LevyID > 0)
                {
                    continue;
                }

                // On conference reservations the rate is stored per transaction, so the row's own
                // rate name decides whether a package applies. Otherwise the reservation's rate
                // name is used for every row.
                if (pReser.IsConference)
                {
                    rateNameID = pTransList[i].mRateNameID;
                }
                else
                {
                    rateNameID = pReser.RateNameID;
                }

                // When billing moves from the contact to an account, non-accommodation rows stay
                // with the contact unless the rate is a package. For example, an extra on a
                // non-package rate keeps its ContactID and AccountID.
                if (pOldAccountID <= 0 && pNewAccountID > 0)
                {
                    if (SdhProducts.IsNonAccommodation(pTransList[i].ProductID) && !SdhRateNames.IsPackage(rateNameID))
                    {
                        continue;
                    }
                }
                // Commission rows ignore the old and new payer. They are pointed at the
                // reservation's OtherAccID whenever one is set and differs from the row's account,
                // provided the row is neither invoiced nor exported.
                if (pTransList[i].ExpenseTypeID == (int)Enums.ExpenseTypes.Commission)
                {
                    if (pReser.OtherAccID > 0 && pTransList[i].AccountID != pReser.OtherAccID && !IsInvoiced(pTransList[i].TransactionID) && !IsExported(pTransList[i].TransactionID))
                    {
                        pTransList[i].ContactID = -1;
                        pTransList[i].AccountID = pReser.OtherAccID;
                        pTransList[i].UpdateAccountID(pReser.OtherAccID, pActiveUserID);
                    }
                }
                else if ((pOldAccountID > 0 && pTransList[i].AccountID == pOldAccountID) || (pOldAccountID <= 0 && pTransList[i].ContactID == pReser.ContactID))
                {
                    // Only rows that are neither invoiced nor exported are re-billed. An invoiced
                    // row keeps its old payer without any message, and the method still returns
                    // true.
                    if (!IsInvoiced(pTransList[i].TransactionID) && !IsExported(pTransList[i].TransactionID))
                    {
                        // A new account ID of zero or below hands billing back to the
                        // reservation's contact; otherwise ContactID -1 marks the row as
                        // account-billed. Example with old 0 and new 57: a row billed to the
                        // contact becomes AccountID 57, ContactID -1.
                        if (pNewAccountID <= 0)
                        {
                            pTransList[i].ContactID = pReser.ContactID;
                        }
                        else
                        {
                            pTransList[i].ContactID = -1;
                        }

                        pTransList[i].AccountID = pNewAccountID;
                        pTransList[i].UpdateAccountID(pNewAccountID, pActiveUserID);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Convenience overload that discards the warning messages.
        /// </summary>
        public static bool CheckTransactionDates(SdhReservation pReser, int pActiveUserID, System.DateTime pOriginalDateArrival)
        {
            System.Collections.Generic.List<string> messages;

            return CheckTransactionDates(pReser, out messages, pActiveUserID, pOriginalDateArrival);
        }

        /// <summary>
        /// Chooses the list to check in this order: the conference reservation, then the group
        /// folio, then the reservation's own rows. The folio is used only when this reservation is
        /// the charge master. A folio member that is not the charge master is therefore checked
        /// against its own rows only, unlike in ChangeTransResponsable.
        /// </summary>
        public static bool CheckTransactionDates(SdhReservation pReser, out System.Collections.Generic.List<string> pMessages, int pActiveUserID, System.DateTime pOriginalDateArrival)
        {
            pMessages = null;
            System.Collections.Generic.List<SdhTransaction> transArr;

            if (pReser.ConfResID > 0)
            {
                transArr = GetResGroupTrans(pReser.ConfResID, false);
            }
            else if (pReser.GroupReservationFolio > 0 && pReser.ChargeMaster)
            {
                transArr = GetResGroupTrans(pReser.GroupReservationFolio, true);
            }
            else
            {
                transArr = GetResGroupTrans(pReser.ReservationID, false);
            }

            return CheckTransactionDates(pReser.ReservationID, pReser.Is24Hours, pReser.IsConfRoom, pReser.IsConference, pReser.DateArrival, pReser.DateDeparture,
                                         transArr, out pMessages, pActiveUserID, pOriginalDateArrival);
        }

        /// <summary>
        /// Overload for callers that already hold the transaction list. The messages are discarded.
        /// </summary>
        public static bool CheckTransactionDates(SdhReservation pReser, System.Collections.Generic.List<SdhTransaction> pTransList, int pActiveUserID, System.DateTime pOriginalDateArrival)
        {
            System.Collections.Generic.List<string> messages;

            return CheckTransactionDates(pReser.ReservationID, pReser.Is24Hours, pReser.IsConfRoom, pReser.IsConference, pReser.DateArrival, pReser.DateDeparture,
                                         pTransList, out messages, pActiveUserID, pOriginalDateArrival);
        }

        /// <summary>
        /// Brings a reservation's uncancelled, uninvoiced rows back inside the arrival-to-departure
        /// window after a date change. Expenses and payments are re-dated. Accommodation and
        /// package charges outside the stay are cancelled, with special rules for package items on
        /// 24-hour stays. Stand-alone extras are shifted by the number of days the arrival moved.
        /// Extras that would land past departure are named in pMessages instead. Returns false only
        /// for a null list.
        /// </summary>
        public static bool CheckTransactionDates(int pReservationID, bool pIs24Hours, bool pIsConfRoom, bool pIsConference, System.DateTime pDateArrival, System.DateTime pDateDeparture,
                                                 System.Collections.Generic.List<SdhTransaction> pTransList, out System.Collections.Generic.List<string> pMessages, int pActiveUserID, System.DateTime pOriginalDateArrival)
        {
            string comments = "The dates for this reservation were changed.";
            // The list is created before the null check, so callers always receive a non-null
            // list, even when false is returned.
            pMessages = new System.Collections.Generic.List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            if (pTransList == null)
            {
                return false;
            }

            bool reservationExist = false;

            foreach (var pTran in pTransList)
            {
                // Reset for every row so that a match on an earlier row does not carry over.
                reservationExist = false;

                if (pTran.CancelTransactionID <= 0)
                {
                    // When OriginalReservationID is set it takes precedence over ReservationID. A
                    // row whose current ReservationID differs is still checked if its original one
                    // matches, and a row whose original differs is skipped even if its current ID
                    // matches.
                    if (pTran.OriginalReservationID <= 0)
                    {
                        if (pTran.ReservationID == pReservationID)
                        {
                            reservationExist = true;
                        }
                    }
                    else
                    {
                        if (pTran.OriginalReservationID == pReservationID)
                        {
                            reservationExist = true;
                        }
                    }

                    if (reservationExist)
                    {
                        // Invoiced rows are never moved or cancelled here.
                        if (!pTran.IsInvoiced())
                        {
                            // Expenses other than gratuities and refunds, and any row with a
                            // payment type, are re-dated rather than cancelled. The comparison
                            // uses full date-times, so on the arrival day a row timed before the
                            // arrival time counts as outside.
                            if ((pTran.ExpenseTypeID > 0 && pTran.ExpenseTypeID != ((int)Enums.ExpenseTypes.Gratuities) && !SdlCache.IsRefund(pTran.ExpenseTypeID)) || pTran.PaymentTypeID > 0)
                            {
                                if (pTran.DateEffective < pDateArrival || pTran.DateEffective > pDateDeparture)
                                {
                                    // Commission goes to the departure date and everything else to
                                    // the arrival date, each with that value's time. For a stay
                                    // from the 10th to the 14th, a payment dated the 8th becomes
                                    // the 10th and a commission dated the 16th becomes the 14th.
                                    if (pTran.ExpenseTypeID == (int)Enums.ExpenseTypes.Commission)
                                    {
                                        pTran.DateEffective = pDateDeparture;
                                    }
                                    else
                                    {
                                        pTran.DateEffective = pDateArrival;
                                    }

                                    pTran.EditTransaction(comments, pActiveUserID);
                                }
                            }
                            else if (pTran.PackageID > 0 || (pTran.ProductID > 0 && !SdhProducts.IsNonAccommodation(pTran.ProductID)))
                            {
                                // Covers stays that are not 24-hour, conference rooms and
                                // conferences. A charge is cancelled only when its day lies
                                // outside arrival to departure inclusive, so a charge dated on the
                                // departure day survives.
                                if (!pIs24Hours || pIsConfRoom || pIsConference)
                                {
                                    if (pTran.DateEffective.Date < pDateArrival.Date || pTran.DateEffective.Date > pDateDeparture.Date)
                                    {
                                        pTran.CancelTransaction(comments, pActiveUserID);
                                    }
                                }
                                else
                                {
                                    // Reached only for 24-hour stays that are neither a conference
                                    // room nor a conference. Package rows that are
                                    // non-accommodation products are kept on the edge day their
                                    // charge rule names rather than being cancelled:
                                    // charged-on-arrival items belong on arrival, the others on
                                    // departure.
                                    if (pTran.PackageID > 0)
                                    {
                                        if (pTran.ProductID > 0 && SdhProducts.IsNonAccommodation(pTran.ProductID))
                                        {
                                            if (SdhProducts.IsChargedOnArrival(pTran.ProductID))
                                            {
                                                // A charged-on-arrival item found on the departure
                                                // day is moved to arrival. If PackageTranExist finds
                                                // the same package product already on that date, the
                                                // moved row is cancelled as a duplicate; otherwise
                                                // the move is saved. Either way the row needs no
                                                // further checks.
                                                if (pTran.DateEffective.Date == pDateDeparture.Date)
                                                {
                                                    pTran.DateEffective = pDateArrival;

                                                    if (pTran.PackageTranExist(pTran.ProductID, pTran.ReservationID, pTran.DateEffective, false, pTran.OriginalReservationID, pTran.PackageID))
                                                    {
                                                        pTran.CancelTransaction(comments, pActiveUserID);
                                                    }
                                                    else
                                                    {
                                                        pTran.EditTransaction("System reversed off departure date and recharged to arrival date, products meal category is charge on arrival", pActiveUserID);
                                                    }

                                                    continue;
                                                }
                                                else if (pTran.DateEffective.Date == pDateArrival.Date)
                                                {
                                                    // Already on the arrival day, so nothing moves.
                                                    // Skipping also bypasses the window checks below.
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // Charged-on-departure items work the opposite way.
                                                // Found on the arrival day, they move to departure,
                                                // with the same duplicate check.
                                                if (pTran.DateEffective.Date == pDateArrival.Date)
                                                {
                                                    pTran.DateEffective = pDateDeparture;

                                                    if (pTran.PackageTranExist(pTran.ProductID, pTran.ReservationID, pTran.DateEffective, false, pTran.OriginalReservationID, pTran.PackageID))
                                                    {
                                                        pTran.CancelTransaction(comments, pActiveUserID);
                                                    }
                                                    else
                                                    {
                                                        pTran.EditTransaction("System reversed off arrival date and recharged to departure date, products meal category is charge on departure.", pActiveUserID);
                                                    }

                                                    continue;
                                                }
                                                else if (pTran.DateEffective.Date == pDateDeparture.Date)
                                                {
                                                    // Already on the departure day. Skipping matters
                                                    // here, because the 24-hour check below cancels
                                                    // anything dated on or after departure.
                                                    continue;
                                                }
                                            }
                                        }

                                        // A package levy on the departure day is kept when its
                                        // source transaction is a non-accommodation product not
                                        // charged on arrival. The levy then stays on the same day
                                        // as the item that is kept there. The source product is
                                        // read from the database through LevySource_TransactionID.
                                        if (pTran.LevyID > 0)
                                        {
                                            if (pTran.DateEffective.Date == pDateDeparture.Date)
                                            {
                                                int productID = GetProductID(pTran.LevySource_TransactionID);

                                                if (productID > 0 && SdhProducts.IsNonAccommodation(productID) && !SdhProducts.IsChargedOnArrival(productID))
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                    }

                                    // For 24-hour stays the departure day is outside the window
                                    // because of the >= test. A stay from the 10th to the 12th
                                    // keeps charges of the 10th and 11th and cancels one dated the
                                    // 12th, unless a rule above already skipped it.
                                    if (pIs24Hours)
                                    {
                                        if (pTran.DateEffective.Date < pDateArrival.Date || pTran.DateEffective.Date >= pDateDeparture.Date)
                                        {
                                            pTran.CancelTransaction(comments, pActiveUserID);
                                        }
                                    }
                                    else
                                    {
                                        if (pTran.DateEffective < pDateArrival || pTran.DateEffective >= pDateDeparture)
                                        {
                                            pTran.CancelTransaction(comments, pActiveUserID);
                                        }
                                    }
                                }
                            }
                            else if (pTran.PackageID <= 0 && pTran.ProductID > 0 && SdhProducts.IsNonAccommodation(pTran.ProductID))
                            {
                                // Stand-alone extras are shifted only when the arrival date itself
                                // moved. A change to departure alone leaves them where they are,
                                // even if they now fall outside.
                                if (pDateArrival != pOriginalDateArrival)
                                {
                                    if (pTran.DateEffective < pDateArrival || pTran.DateEffective > pDateDeparture)
                                    {
                                        // The extra keeps its day offset from arrival. If arrival
                                        // moves from the 10th to the 15th, an extra dated the 12th
                                        // (offset 2) goes to the 17th. TimeSpan.Days truncates
                                        // partial days, and newDate takes the time of
                                        // pDateArrival.
                                        var newDate = pDateArrival.AddDays((pTran.DateEffective - pOriginalDateArrival).Days);

                                        // If the shifted day still falls on or before departure
                                        // the new date is saved. Otherwise the row stays as it is
                                        // and its Comments text is collected for the warning.
                                        if (newDate.Date <= pDateDeparture.Date)
                                        {
                                            if (!pTran.IsActivitarActivity()) // don't change dates of activities
                                            {
                                                pTran.DateEffective = newDate;
                                                pTran.EditTransaction(comments, pActiveUserID, true, false, -1, true);
                                            }
                                        }
                                        else
                                        {
                                            sb.Append(pTran.Comments);

                                            // A comma follows each collected text unless the row
                                            // is the last element of the whole list. The separator
                                            // therefore depends on list position, not on how many
                                            // texts were collected.
                                            if (pTran.TransactionID != pTransList[pTransList.Count - 1].TransactionID)
                                            {
                                                sb.Append(",");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // One combined warning is added only when at least one extra could not be moved. The
            // method still returns true.
            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                pMessages.Add("Extra products " + sb.ToString() + " effective dates falls outside the reservations dates. Please correct!");
            }

            return true;
        }

        /// <summary>
        /// Convenience overload that uses the conference, folio or reservation transaction set and
        /// discards the messages.
        /// </summary>
        public static bool ReverseAccom(SdhReservation pReser, string pReason, int pActiveUserID)
        {
            System.Collections.Generic.List<string> messages;

            return ReverseAccom(pReser, out messages, pReason, pActiveUserID, false);
        }

        /// <summary>
        /// pForceSingleRes limits the reversal to this reservation's own rows. Otherwise the
        /// conference reservation, then the group folio, then the reservation itself is used. Any
        /// folio member triggers a folio-wide reversal, not only the charge master.
        /// </summary>
        public static bool ReverseAccom(SdhReservation pReser, out System.Collections.Generic.List<string> pMessages, string pReason, int pActiveUserID, bool pForceSingleRes)
        {
            System.Collections.Generic.List<SdhTransaction> transArr;

            if (pForceSingleRes)
            {
                transArr = GetSingleResTrans(pReser.ReservationID);
            }
            else
            {
                if (pReser.ConfResID > 0)
                {
                    transArr = GetResGroupTrans(pReser.ConfResID, false);
                }
                else if (pReser.GroupReservationFolio > 0)
                {
                    transArr = GetResGroupTrans(pReser.GroupReservationFolio, true);
                }
                else
                {
                    transArr = GetResGroupTrans(pReser.ReservationID, false);
                }
            }

            return ReverseAccom(pReser, out pMessages, pReason, pActiveUserID, transArr);
        }

        /// <summary>
        /// Cancels each uncancelled, uninvoiced row that counts as accommodation: commission when
        /// the reservation asks for commission recalculation, package rows that are neither payment
        /// nor expense, and any accommodation product. Invoiced matches are left alone and produce
        /// a single warning. Returns false only for a null list.
        /// </summary>
        public static bool ReverseAccom(SdhReservation pReser, out System.Collections.Generic.List<string> pMessages, string pReason, int pActiveUserID, System.Collections.Generic.List<SdhTransaction> pTransList)
        {
            pMessages = new System.Collections.Generic.List<string>();
            bool foundInvoiced = false;

            if (pTransList == null)
            {
                return false;
            }

            foreach (SdhTransaction pTrans in pTransList)
            {
                if (pTrans.CancelTransactionID <= 0)
                {
                    if ((pTrans.ExpenseTypeID > 0 && pTrans.ExpenseTypeID == ((int)Enums.ExpenseTypes.Commission) && pReser.CommissionRecalc)
                        || (pTrans.PackageID > 0 && pTrans.PaymentTypeID <= 0 && pTrans.ExpenseTypeID <= 0)
                        || (pTrans.ProductID > 0 && !SdhProducts.IsNonAccommodation(pTrans.ProductID)))
                    {
                        if (!pTrans.IsInvoiced())
                        {
                            pTrans.CancelTransaction(pReason, pActiveUserID);
                        }
                        else
                        {
                            // pReason is the same for every row, so the flag ends up true exactly
                            // when some match is invoiced and the reason is neither "Pax was
                            // changed" nor "Tax was changed". For those two reasons invoiced rows
                            // are skipped without a warning.
                            foundInvoiced = pReason != "Pax was changed"
                                         && pReason != "Tax was changed";
                        }
                    }
                }
            }

            if (foundInvoiced)
            {
                pMessages.Add("One or more Transactions are on invoice.\nCannot reverse invoiced transactions!");
            }

            return true;
        }

        /// <summary>
        /// Runs a caller-built query whose first column is a transaction ID, then cancels each
        /// returned transaction. All IDs are read and the reader and handler disposed before any
        /// cancellation starts. The cancellations open their own handlers and can recurse into this
        /// method, so they never run while this query is open. One SdhTransaction instance is
        /// reused, with Load refilling it for each ID.
        /// </summary>
        private static bool CancelExtraTransactions(string pReason, string pSQLString, int pActiveUserID, System.Collections.Generic.List<Structs.DBParam> pSQLParamaters = null)
        {
            System.Collections.Generic.List<int> cancelTransIDs = new System.Collections.Generic.List<int>();
            string SQL = "";
            SdhTransaction cancelTran = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                SQL = pSQLString;

                using (var modHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    modHandler.CreateCommand(SQL);

                    // Parameters are bound only when a non-empty list is supplied. Without one the
                    // SQL text runs as given.
                    if (pSQLParamaters != null && pSQLParamaters.Count > 0)
                    {
                        foreach (var s in pSQLParamaters)
                        {
                            modHandler.AddParameter(s.Name, s.DBType, s.Value, System.Data.ParameterDirection.Input);
                        }
                    }

                    using (var dbReader = modHandler.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            cancelTransIDs.Add(modHandler.SQLGetId(dbReader, 0));
                        }
                    }
                }

                foreach (var id in cancelTransIDs)
                {
                    cancelTran.Load(id);
                    cancelTran.CancelTransaction(pReason, pActiveUserID);
                }
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("Could not load tip transactions", ex);
            }

            return true;
        }

        /// <summary>
        /// Cancels one reservation's accommodation charges dated on pForDate, comparing date parts
        /// only. A package charge pulls in every row of the same package dated that day or the
        /// next, and then ends the scan. Non-package charges are cancelled one at a time. Any
        /// exception is swallowed and reported as false.
        /// </summary>
        public static bool CancelDayRateTransactionsForDate(int pReservationID, System.DateTime pForDate, string pReason, int pActiveUserID)
        {
            bool result = false;

            try
            {
                var transArr = GetSingleResTrans(pReservationID);

                if (transArr != null)
                {
                    foreach (var trans in transArr)
                    {
                        if (trans.ProductID >= 0 && trans.CancelTransactionID <= 0 && !SdlCache.IsNonAccommodation(trans.ProductID))
                        {
                            if (trans.DateEffective.Date == pForDate.Date)
                            {
                                if (trans.PackageID > 0)
                                {
                                    // For pForDate on the 10th and package 4, every row of package
                                    // 4 dated the 10th or 11th is selected, whatever its product
                                    // type or cancel state.
                                    var pkgTransArr = System.Linq.Enumerable.ToList
                                                      (
                                                          System.Linq.Enumerable.Where(transArr, T => (T.PackageID == trans.PackageID && T.DateEffective.Date == pForDate.Date) ||
                                                                                                      (T.PackageID == trans.PackageID && T.DateEffective.Date == pForDate.Date.AddDays(1))
                                                         )
                                                     );

                                    if (pkgTransArr == null)
                                    {
                                        break;
                                    }

                                    foreach (var pkgTran in pkgTransArr)
                                    {
                                        pkgTran.CancelTransaction(pReason, pActiveUserID);
                                    }

                                    // This break ends the whole scan, so rows after the first
                                    // package charge on that date are not visited.
                                    break;
                                }
                                else
                                {
                                    trans.CancelTransaction(pReason, pActiveUserID);
                                }
                            }
                        }
                    }
                }

                result = true;
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Full cancellation with the edit flag off, so a linked change transaction is reversed
        /// too. A supervisor ID is written as Override_UserID; -1 means none.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, int pSuperVisorUserID = -1)
        {
            return cancelTransaction(pReason, false, pActiveUserID, false, pSuperVisorUserID);
        }

        /// <summary>
        /// Same as the first overload, but the caller decides whether StockExcluded is reset
        /// regardless of the POS tab condition.
        /// </summary>
        public bool CancelTransaction(string pReason, int pActiveUserID, bool pUpdateStock)
        {
            return cancelTransaction(pReason, false, pActiveUserID, pUpdateStock);
        }

        /// <summary>
        /// Order matters. Dependent rows are cancelled first; this row is then reloaded and marked
        /// cancelled, and its commission, change and recipe-credit rows are handled. Balances are
        /// refreshed and cost price re-entered last. Returns true only when the stored row was
        /// found uncancelled and was not blocked by invoicing.
        /// </summary>
        private bool cancelTransaction(string pReason, bool pFromEditTranFunction, int pActiveUserID, bool pUpdateStock,
                                       int pSuperVisorUserID = -1, bool pSkipStockLoss = false, bool pOnCreditNote = false)
        {
            string SQL = "";

            // Which dependents go depends on the kind of row. Product sales cancel levies raised
            // on them, plus tips for the gratuities product. Expenses cancel tips for gratuities,
            // or retained credit for a reservation deposit credit.
            if (mProductID > 0)
            {
                if (mProductID == ((int)Enums.SpecialProducts.Gratuities))
                {
                    // The TransactionID<> clause stops a row from matching itself, so the
                    // recursive cancellation cannot loop on the same transaction.
                    CancelExtraTransactions(pReason, "SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE TipPaid_TransactionID=" + TransactionID.ToString() + " AND TransactionID<>" + TransactionID.ToString(), pActiveUserID);
                }

                CancelExtraTransactions(pReason, "SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE LevySource_TransactionID=" + TransactionID.ToString() + " AND TransactionID<>" + TransactionID.ToString(), pActiveUserID);
            }
            else if (mExpenseTypeID > 0)
            {
                if (mExpenseTypeID == ((int)Enums.ExpenseTypes.Gratuities))
                {
                    CancelExtraTransactions(pReason, "SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE TipPaid_TransactionID=" + TransactionID.ToString() + " AND TransactionID<>" + TransactionID.ToString(), pActiveUserID);
                }
                else if (mReservationID > 0 && mExpenseTypeID == ((int)Enums.ExpenseTypes.CreditResDeposit))
                {
                    CancelExtraTransactions(pReason, "SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE RetainedCreditSource_TransactionID=" + TransactionID.ToString() + " AND TransactionID<>" + TransactionID.ToString(), pActiveUserID);
                }
            }

            SQL = "";
            // A separate instance loaded from the database, so the checks use stored state rather
            // than in-memory fields of this object. It is reused below to load the commission,
            // change and recipe-credit rows.
            SdhTransaction delTrans = new SdhTransaction(Enums.TransactionTypes.Income);

            if (delTrans.Load(TransactionID))
            {
                if (delTrans.CancelTransactionID <= 0)
                {
                    // Invoiced transactions are cancelled here only by a credit note on their
                    // invoice. Otherwise the caller gets false and nothing in this row changes.
                    if (!pOnCreditNote && delTrans.IsInvoiced())
                    {
                        return false;
                    }

                    string ErrMsg = "Could not update the transaction";

                    try
                    {
                        // A cancelled row points at itself through Cancel_TransactionID. The IS
                        // NULL guard lets the update match the row at most once. Only an update
                        // that changes exactly one row sets the in-memory CancelTransactionID and
                        // reverses payment allocations. StockExcluded is reset when pUpdateStock
                        // is set, or when a POS tab row billed to a reservation or account is
                        // cancelled without skipping stock loss.
                        SQL = "UPDATE SdTransactions SET Cancel_TransactionID=" + TransactionID.ToString() +
                              ",DateChanged=@DateChanged,Change_UserID=" + pActiveUserID.ToString() +
                              ",Override_UserID=" + pSuperVisorUserID.ToString() + ",ChangeReason=" + SBase.Utils.SQLString(pReason, true) +
                              (pUpdateStock || (mPosTabID > 0 && !pSkipStockLoss && (mReservationID > 0 || mAccountID > 0)) ? ",StockExcluded = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) : "") +
                              " WHERE TransactionID=" + TransactionID.ToString() + " AND Cancel_TransactionID IS NULL";

                        using (var modHandler = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                        {
                            modHandler.CreateCommand(SQL);
                            modHandler.AddParameter("@DateChanged", System.Data.DbType.DateTime, System.DateTime.Now, System.Data.ParameterDirection.Input);

                            if (modHandler.ExecuteNonQuery() == 1)
                            {
                                CancelTransactionID = TransactionID;
                                SdhInvoice.ReversePaymentAllocation(TransactionID, -1);
                            }
                        }

                        // Captured before delTrans is reloaded below, because each Load overwrites
                        // these fields.
                        var changeTransID = delTrans.ChangeTransactionID;
                        var recipeCreditTransID = delTrans.RecipeCredit_TransactionID;

                        // If this row links to a commission transaction, that row is only marked
                        // as not paid. Otherwise checkForCommission is asked for a commission ID,
                        // and any transaction it returns is cancelled in turn.
                        if (CommTransID > 0)
                        {
                            if (delTrans.Load(CommTransID))
                            {
                                delTrans.UpdateCommPaid(false);
                            }
                        }
                        else
                        {
                            int comTransID = checkForCommission(TransactionID);

                            if (comTransID > 0)
                            {
                                if (delTrans.Load(comTransID))
                                {
                                    delTrans.CancelTransaction(pReason, pActiveUserID);
                                }
                            }
                        }

                        // reverse the change transactions
                        if (!pFromEditTranFunction && changeTransID > 0)
                        {
                            if (delTrans.Load(changeTransID))
                            {
                                delTrans.CancelTransaction(pReason, pActiveUserID);
                            }
                        }

                        // reverse the employee recipe credit transaction
                        if (recipeCreditTransID > 0)
                        {
                            if (delTrans.Load(recipeCreditTransID))
                            {
                                delTrans.CancelTransaction(pReason, pActiveUserID);
                            }
                        }

                        // Balances are refreshed for this row's reservation. They are also
                        // refreshed for the reservation of whichever row delTrans last loaded,
                        // when that reservation differs.
                        UpdateBalances(mReservationID);

                        if (delTrans.ReservationID != mReservationID)
                        {
                            UpdateBalances(delTrans.mReservationID);
                        }

                        ErrMsg = "Error re-entering cost price";

                        // Cost price is re-entered only for non-accommodation products that carry
                        // a cost price. Plain products re-enter their own quantity; recipes
                        // re-enter each ingredient.
                        if (ProductID > 0 && SdhProducts.IsNonAccommodation(mProductID) && mCostPrice > 0)
                        {
                            var product = SdhProducts.GetProduct(ProductID);

                            if (!product.IsRecipe)
                            {
                                decimal newQty = mQuantity;

                                // Liquids are converted before re-entry. A bulk product measured
                                // in liters is multiplied by 1000, one in milliliters by 1000000,
                                // and non-bulk liquids by their SalesQuantity. For example, 2 of a
                                // non-bulk liter product with SalesQuantity 0.75 gives 1.5. Other
                                // measurement types use mQuantity as is.
                                switch ((Enums.MeasurementTypes)product.MeasurementTypeID)
                                {
                                    case Enums.MeasurementTypes.liters:
                                        {
                                            if (product.IsBulkProduct)
                                            {
                                                newQty = mQuantity * 1000;
                                            }
                                            else
                                            {
                                                newQty = mQuantity * product.SalesQuantity;
                                            }
                                            break;
                                        }
                                    case Enums.MeasurementTypes.mililiters:
                                        {
                                            if (product.IsBulkProduct)
                                            {
                                                newQty = mQuantity * 1000000;
                                            }
                                            else
                                            {
                                                newQty = mQuantity * product.SalesQuantity;
                                            }
                                            break;
                                        }
                                }

                                reEnterCostPrice(product, newQty);

                                // A stock-loss entry is saved under the same POS tab condition
                                // that reset StockExcluded, except that pUpdateStock alone does
                                // not trigger it. Its values are taken from delTrans.
                                if (mPosTabID > 0 && !pSkipStockLoss && (mReservationID > 0 || mAccountID > 0))
                                {
                                    StockLoss.Save(delTrans.TransactionID, delTrans.ProductID, delTrans.StorageAreaID, delTrans.SalesDepartmentID, delTrans.PosTabID, delTrans.Quantity, pReason);
                                }
                            }
                            else
                            {
                                // The recipe is looked up for the transaction's creation date,
                                // taken from delTrans.
                                System.Collections.Generic.List<Structs.RecipeProductDetails> recipeDetails = Recipes.GetRecipeProductsDetails(product.ProductID, delTrans.DateCreated);

                                for (int i = 0; i < recipeDetails.Count; i++)
                                {
                                    var addProd = SdhProducts.GetProduct(recipeDetails[i].ProductId);
                                    // Ingredient quantity scales with the quantity sold; 0.5 per
                                    // unit times 3 units gives 1.5. Milliliter ingredients are
                                    // then multiplied by 1000.
                                    decimal newQty = recipeDetails[i].Qty * mQuantity;

                                    if (addProd.MeasurementTypeID == ((int)Enums.MeasurementTypes.mililiters))
                                    {
                                        newQty = newQty * 1000;
                                    }

                                    // mCostPrice is overwritten with each ingredient's cost so
                                    // that reEnterCostPrice uses it. After the loop this object
                                    // holds the last ingredient's cost price.
                                    mCostPrice = recipeDetails[i].CostPrice;
                                    reEnterCostPrice(addProd, newQty);
                                }
                            }
                        }

                        return true;
                    }
                    catch (System.Exception ex)
                    {
                        // ErrMsg names the stage that failed: the update with its linked
                        // reversals, or the cost-price re-entry.
                        throw new System.Exception(ErrMsg, ex);
                    }
                }
                else
                {
                    // The row is already cancelled in the database. The in-memory object is synced
                    // to that state and false is returned, as it is when the row cannot be loaded
                    // at all.
                    CancelTransactionID = delTrans.CancelTransactionID;
                }
            }

            return false;
        }
    }
}
