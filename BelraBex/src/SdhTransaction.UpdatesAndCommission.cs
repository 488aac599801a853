/*
 * Computes the tax inside tax-inclusive amounts and writes status and link changes for
 * transactions straight to the SdTransactions table. It also runs the multi-step flows for
 * commission reversal, credit-note transfer, reservation cancellation and gratuities, and saves
 * card payments through a payment terminal. Every CalcTax overload ends in the two-argument
 * formula. The reservation overload first derives stay dates and a forced long-stay flag, and the
 * main overload picks the percentage and the taxable base. Most database methods open their own
 * handler per call. The save paths finish in doPrivateSave or Create, so the fields must be set
 * before a save is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using System.Linq;
using SBase;

namespace BelraBex
{
    //*******************************************************************************************************//
    public partial class SdhTransaction
    {
        #region Static Methods 

        /// <summary>
        /// Quick tax for a sale that has no product. Product -1 makes GetRRPAmount return 0 and
        /// skips the long-stay rule. Passing DateTime.Now as both arrival and departure gives a
        /// stay of zero days.
        /// </summary>
        public static decimal CalcTax(decimal pAmount, int pTaxID, int pRateNameID, out bool pIsLongStay, ref string pTaxLabel, short pQuantity)
        {
            return CalcTax(pAmount, pTaxID, -1, pRateNameID, DateTime.Now, DateTime.Now, out pIsLongStay, false, ref pTaxLabel, pQuantity);
        }

        /// <summary>
        /// Records on the BPay transaction which transaction refunded it by writing pTranID into
        /// its Refund_TransactionID. Only that one row is touched.
        /// </summary>
        public static void SetBPayRefundIDOnTrans(int pBPayTranID, int pTranID)
        {
            string lCommand =
                        "UPDATE SdTransactions SET " +
                            " Refund_TransactionID=" + pTranID.ToString() +
                        " WHERE " +
                            "TransactionID=" + pBPayTranID.ToString();

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand, null);
                lDatabaseObject.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Asks the banking refund endpoint to refund pAmount for the card reference stored on
        /// pTranID. It returns the outcome and the server's message rather than throwing on a
        /// declined refund. If the reference lookup gives null or empty, nothing is sent and Result
        /// is false.
        /// </summary>
        public static Structs.MessagesResponseStruct RefundBPayPayment(int pTranID, decimal pAmount)
        {
            Structs.MessagesResponseStruct lResult = new Structs.MessagesResponseStruct();
            lResult.Messages = new List<string>();
            string lOrderNo = GetCreditCardReference(pTranID);
            if (String.IsNullOrEmpty(lOrderNo))
            {
                lResult.Messages.Add("Could not retrieve order ID !");
                lResult.Result = false;
                return lResult;
            }

            string lURL = SdlCache.GetBankingRefundUrl();
            StringBuilder sb = new StringBuilder();
            // The body is a form-urlencoded string of venueid, amount and reference, joined with
            // '&' and sent as a POST.
            sb.Append("venueid=" + SdlCache.ActiveVenue.VenueID + "&");
            // The amount uses the invariant culture's decimal format.
            sb.Append("amount=" + pAmount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "&");
            sb.Append("reference=" + lOrderNo);

            WebRequests.RequestStruct lReq = new WebRequests.RequestStruct();
            lReq.Data = sb.ToString();
            lReq.URL = lURL;
            lReq.Method = "POST";
            lReq.ContentType = "application/x-www-form-urlencoded";
            lReq.LogType = Utils.LogType.Banking;
            string lResponse = WebRequests.DoWebRequest(lReq);

            // The endpoint answers "true,<text>" or "false,<text>". For "true,Refund accepted",
            // Result is true and the single message is "Refund accepted".
            lResult.Result = lResponse.ToLower().StartsWith("true");
            lResponse = lResponse.Replace("true,", "");
            lResponse = lResponse.Replace("false,", "");
            lResult.Messages.Add(lResponse.Trim());
            return lResult;
        }

        // Version for reservations
        public static decimal CalcTax(decimal pAmount, int pTaxID, int pProductID, int pRateNameID, DateTime pDateEffective, out bool pIsLongStay, ref string pTaxLabel, short pQuantity)
        {
            DateTime tDateArrival = DateTime.Now;
            DateTime tDateDepart = DateTime.Now;
            bool lIsLongStayForced = false;

            //If Accommodation then get stay dates
            if (pProductID > 0 && SdhProducts.IsAccommodation(pProductID))
            {
                SdhReservation.GetArrivalDepartureDate(pProductID, pDateEffective, -1, out tDateArrival, out tDateDepart);
                // The forced flag makes the main overload use the long-stay percentage whatever
                // the stay length.
                lIsLongStayForced = SdhReservation.getForceLongStayRule(pProductID, pDateEffective);
            }

            return CalcTax(pAmount, pTaxID, pProductID, pRateNameID,
                tDateArrival, tDateDepart, out pIsLongStay, lIsLongStayForced, ref pTaxLabel, pQuantity);
        }


        /// <summary>
        /// Returns the tax component of the Amount
        /// </summary>
        /// <param name="pAmount">AmountInclusive</param>
        /// <param name="pTaxID">Tax ID</param>
        /// <param name="pProductID">Prod / Service ID</param>
        /// <param name="pRateNameID">Rate used for</param>
        /// <returns>The Tax only</returns>
        public static decimal CalcTax(decimal pAmount, int pTaxID, int pProductID, int pRateNameID, DateTime pDateArrival, DateTime pDateDeparture, out bool pIsLongStay, bool pForceLongStayRule, ref string pTaxLabel, short pQuantity, bool pNoLongStay = false)
        {
            // pIsLongStay is always assigned first, because it is an out parameter and most paths
            // leave it false.
            pIsLongStay = false;
            decimal lTaxAmount = 0;
            Structs.TaxInfo lTaxInfo = SdhTaxes.GetTaxInfo(pTaxID);

            decimal lPercentage = (decimal)lTaxInfo.mPercentage;
            // lRRP is the quantity times the product's RRP. For quantity 2 and RRP 50 it is 100.
            // It is 0 for any product id of 0 or below, or for a product missing from the cache.
            decimal lRRP = ((decimal)pQuantity * GetRRPAmount(pProductID));

            // FNB check for RRP if RRP > 0 / pAmount - RRP <> 0 / pAmount <> 0 "B"
            if (SdlCache.Interfaces.ESDDeviceID == (int)Enums.InterfacesESD.EASYPAY &&
                lRRP > 0 && pAmount > 0 && pAmount != lRRP)
                    pTaxLabel = Enums.TaxLabels.B.ToString();

            // A zero amount always yields zero tax, even when the product has an RRP.
            if (pAmount != 0)
            {
                // Long stay rule
                if (lTaxInfo.mRuleActive && pProductID > 0 && !pNoLongStay)
                {
                    // The stay rule counts whole days. Arrival on the 1st and departure on the
                    // 10th gives 9, so with mRuleDays 7 the rule applies. It does not apply at
                    // exactly 7.
                    if ((pForceLongStayRule) || (pDateDeparture - pDateArrival).Days > lTaxInfo.mRuleDays)
                    {
                        // apply to accommodation
                        if (SdhProducts.IsAccommodation(pProductID))
                        {
                            pIsLongStay = true;
                            lPercentage = (decimal)lTaxInfo.mRulePercentage;
                        }
                        // now apply to packages if setting is on and it is a package
                        else if (lTaxInfo.mRuleInclPackages && SdhProducts.IsNonAccommodation(pProductID) && SdhRateNames.IsPackage(pRateNameID))
                        {
                            pIsLongStay = true;
                            lPercentage = (decimal)lTaxInfo.mRulePercentage;
                        }
                    }
                }
                // The tax base is raised to lRRP when the product's RRP total exceeds the charged
                // amount. Selling 2 units of RRP 50 for 80 taxes 100, which at 15% gives
                // 100*15/115 ≈ 13.04.
                lTaxAmount = CalcTax((pProductID > 0 && lRRP > 0 && lRRP > pAmount) ? lRRP : pAmount, lPercentage);
            }
            return lTaxAmount;
        }


        /// <summary>
        /// Calculate tax using the number iot be used to divide up the tax amount
        /// </summary>
        /// <param name="pAmount"></param>
        /// <param name="pPercentage"></param>
        /// <returns></returns>
        public static decimal CalcTax(decimal pAmount, decimal pPercentage)
        {
            // Takes the tax out of a tax-inclusive amount instead of adding it on top. For 115 at
            // 15%, 115*15/115 = 15, leaving 100 net.
            return (pAmount * pPercentage) / (100 + pPercentage);
        }

        /// <summary>
        /// Looks up the unit RRP by walking the cached product list and returns the first match.
        /// Ids of 0 or below, and ids not in the cache, give 0.
        /// </summary>
        private static decimal GetRRPAmount(int pProdID)
        {
            if (pProdID <= 0) return 0;
            else
            {
                List<SdhProduct> lProds = SdlCache.Products;
                for (int l = 0; l < lProds.Count; l++)
                {
                    if (lProds[l].ProductID == pProdID) return lProds[l].RRP;
                }
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// Same as the full overload, with stock updated, levies included and no originator user
        /// (-1).
        /// </summary>
        public void UpdateAccountID(int pAccountID, int pActiveUserID)
        {
            UpdateAccountID(pAccountID, pActiveUserID, true, false);
        }

        /// <summary>
        /// Moves the transaction onto an account. It is no longer a cash sale. The change is
        /// persisted and logged by EditTransaction with a note naming the new account, so the
        /// fields must be set before that call.
        /// </summary>
        public void UpdateAccountID(int pAccountID, int pActiveUserID, bool pUpdateStock, bool pExcludeLevies, int pOriginator_UserID = -1)
        {
            mIsCashSale = false;
            mAccountID = pAccountID;
            mOriginator_UserID = pOriginator_UserID;
            
            EditTransaction("Account changed to " + GarletorAccount.GetName(pAccountID), pActiveUserID, pUpdateStock, pExcludeLevies);
        }

        /// <summary>
        /// Moves the transaction onto a reservation folio. It is no longer a cash sale, and the
        /// contact is replaced. It saves through EditTransaction with its default options.
        /// </summary>
        public void UpdateReservationID(int pResID, int pContactID, int pActiveUserID)
        {
            this.IsCashSale = false;
            mReservationID = pResID;
            mContactID = pContactID;
            EditTransaction("Folio changed to " + pResID.ToString(), pActiveUserID);
        }

        /// <summary>
        /// Goes thru all transactions in reservation and allocates the ACCOMMODATION to the Product in the reservation based on DateEffective
        /// </summary>
        public static bool AllocateAccommodation(int pReservationID, int pProductID, int pActiveUserID)
        {
            // Ids of 0 or below return false without touching the database. Every other path
            // returns true, even when no rows match, or throws.
            if (pReservationID <= 0)
            {
                return false;
            }

            string lCommand;
            // One instance is reused for every row, and each Load replaces what it holds before
            // the edit.
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    // Picks live transactions booked on the generic Accommodation product. That
                    // means rows of this reservation not transferred from elsewhere, plus rows
                    // transferred out of it. The second column is the target product's
                    // description.
                    lCommand =
                        "SELECT " +
                            "TransactionID, " +
                            "(" +
                                "SELECT " +
                                    "SdlProducts.Description " +
                                    "FROM SdlProducts (NOLOCK) " +
                                    "WHERE " +
                                        "SdlProducts.ProductID=" + pProductID.ToString() + " " +
                            ") " +
                        "FROM " +
                            "SdTransactions (NOLOCK) " +
                        "WHERE " +
                            "Cancel_TransactionID IS NULL AND " +
                            "(" +
                                "(ReservationID=" + pReservationID.ToString() + " AND TransferedFrom_ReservationID IS NULL) OR " +
                                "TransferedFrom_ReservationID=" + pReservationID.ToString() + " " +
                            ") AND " +
                            "ProductID=" + ((int)Enums.Product.Accommodation).ToString();

                    lDatabaseObject.CreateCommand(lCommand);
                    using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            if (lTran.Load(lDatabaseObject.SQLGetId(lReader, 0)))
                            {
                                // The comment becomes the allocated product's description, and the
                                // row is moved onto that product before the edit saves it.
                                lTran.Comments = lDatabaseObject.SQLGetString(lReader, 1);
                                lTran.ProductID = pProductID;

                                lTran.EditTransaction("Added to calendar", pActiveUserID, true, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one partway through the rows, is rethrown wrapped. Rows
                // already edited stay edited.
                throw new Exception("Could not allocate transactions", ex);
            }
            return true;
        }

        /// <summary>
        /// Goes thru all transactions in reservation and moves the Levies and Accommodation into new lines with a '0' Amount
        /// </summary>
        public static bool UnAllocateAccommodation(int pRreservationID, int pActiveUserID)
        {
            if (pRreservationID <= 0)
            {
                return false;
            }

            string lCommand;
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);

            try
            {
                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    // Adds the sum of the levies of the accommodation being unallocated
                    lCommand =
                        "SELECT " +
                             "SdTransactions.TransactionID " +
                            ",(" +
                                "SELECT " +
                                    "SUM(Amount) " +
                                "FROM " +
                                    "SdTransactions T " +
                                "WHERE " +
                                    "T.Cancel_TransactionID IS NULL AND " +
                                    "(" +
                                        "(ReservationID=" + pRreservationID.ToString() + " AND TransferedFrom_ReservationID IS NULL) OR " +
                                        "TransferedFrom_ReservationID=" + pRreservationID.ToString() + " " +
                                    ") AND " +
                                    "T.LevyID IS NOT NULL AND " +
                                    "T.LevySource_TransactionID = SdTransactions.TransactionID " +
                                    " AND ((SELECT TOP 1 (LevyRateType) FROM SxRateNameLevy (NOLOCK) WHERE SxRateNameLevy.LevyID = T.LevyID AND SxRateNameLevy.RateNameID = T.RateNameID) <> " +
                                    ((int)Enums.LevyRateTypes.Composite).ToString() + ")" +
                            ") " +
                        "FROM " +
                            "SdTransactions " +
                            "INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID " +
                            "INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
                        "WHERE " +
                            "SdTransactions.Cancel_TransactionID IS NULL AND " +
                            "(" +
                                "(ReservationID=" + pRreservationID.ToString() + " AND TransferedFrom_ReservationID IS NULL) OR " +
                                "TransferedFrom_ReservationID=" + pRreservationID.ToString() + " " +
                            ") AND " +
                            "SdlProductTypes.ProductTypeType=" +
                            ((int)Enums.ProductTypeTypes.Accommodation).ToString();

                    lDatabaseObject.CreateCommand(lCommand);

                    using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            if (lTran.Load(lDatabaseObject.SQLGetId(lReader, 0)))
                            {
                                lTran.Comments = "Unallocated";
                                lTran.ProductID = (int)Enums.Product.Accommodation;
                                // The levy total is added to the amount. For an accommodation row
                                // of 1000 with non-composite levies of 50 and 20, the amount
                                // becomes 1070.
                                lTran.Amount += lDatabaseObject.SQLGetDecimal(lReader, 1);


                                lTran.EditTransaction("Removed from calendar", pActiveUserID, true, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not un-allocate transactions", ex);
            }
            return true;
        }

        /// <summary>
        /// Sets the POSPrinted on all transactions assigned to a POS Tab
        /// </summary>
        public static void UpdatePOSPrinted(int pPosTabID, bool pMarkPaymentsLeviesExpencesOnly = false)
        {
            string lCommand =
                    "UPDATE SdTransactions SET " +
                        " IsPOSPrinted=" + DatabaseHandler.SQLBoolean(true) +
                    " WHERE " +
                        " PosTabID=" + pPosTabID.ToString() +
                        " AND Cancel_TransactionID IS NULL";


            if (pMarkPaymentsLeviesExpencesOnly)
            {
                lCommand += " AND ProductID IS NULL";
            }

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand);
                lDatabaseObject.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Flags the given transactions as plated. The tab id is also in the WHERE clause, so ids
        /// from another tab are not changed. An id of 0 or below, or a null or empty list, does
        /// nothing.
        /// </summary>
        public static void updatePOSPlated(int pPosTabID, List<SdhTransaction> pTrans)
        {
            if (pPosTabID <= 0 || pTrans == null || pTrans.Count <= 0)
            {
                return;
            }

            // The ids are joined into an IN list, so transactions 5 and 9 give "IN (5,9)".
            string lCommand =
                    "UPDATE SdTransactions SET HasBeenPlated=" + DatabaseHandler.SQLBoolean(true) +
                    " WHERE PosTabID=" + pPosTabID.ToString() + " AND TransactionID IN (" +
                        string.Join(",", pTrans.Select((SdhTransaction T) => T.TransactionID.ToString()).ToArray()) + ")";

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand);
                lDatabaseObject.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Marks a credit note transaction as paid
        /// </summary>
        public static void UpdateCreditNotePaid(int pTranID)
        {
            string lCommand =
                    "UPDATE SdTransactions SET " +
                        " CreditNotePaid=" + DatabaseHandler.SQLBoolean(true) + ", " +
                        "Pastel_ExportID=(CASE WHEN Pastel_ExportID = 0 THEN NULL ELSE Pastel_ExportID END) " +
                    " WHERE " +
                        "TransactionID=" + pTranID.ToString();

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand);
                lDatabaseObject.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Writes the commission-paid flag for this instance's mTransactionID, so it needs a loaded
        /// or saved transaction.
        /// </summary>
        public void UpdateCommPaid(bool pIsPaid)
        {
            string lCommand =
                "UPDATE SdTransactions SET " +
                    "CommissionPaid=" + DatabaseHandler.SQLBoolean(pIsPaid) + " " +
                "WHERE " +
                    "TransactionID=" + mTransactionID.ToString();

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand);
                lDatabaseObject.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Links this transaction, by its mTransactionID, to the invoice pInvID.
        /// </summary>
        public void UpdateCommInvoiceID(int pInvID)
        {
            string lCommand =
                "UPDATE SdTransactions SET " +
                        "InvoiceID=" + pInvID.ToString() + " " +
                "WHERE " +
                "TransactionID=" + mTransactionID.ToString();

            using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
            {
                lDatabaseObject.CreateCommand(lCommand);
                lDatabaseObject.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the first expense row linked to pTranID through Comm_TransactionID, or 0 when
        /// there is none. Cancelled rows are not filtered out here.
        /// </summary>
        private static int checkForCommission(int pTranID)
        {
            int lResult = 0;
            try
            {
                string lCommand =
                "SELECT " +
                    "TransactionID " +
                "FROM " +
                    "SdTransactions  " +
                "WHERE " +
                    "Comm_TransactionID=" + pTranID.ToString() + " AND " +
                    "IsIncome=" + DatabaseHandler.SQLBoolean(false);

                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabaseObject.CreateCommand(lCommand);

                    using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lResult = lDatabaseObject.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check value", ex);
            }
            return lResult;
        }

        /// <summary>
        /// Returns the first live commission expense on the reservation, or -1 when there is none.
        /// This differs from the 0 that checkForCommission uses for "none".
        /// </summary>
        public static int CheckCommission(int pResID)
        {
            int lResult = -1;
            try
            {
                string lCommand =
                    "SELECT " +
                        "TransactionID " +
                    "FROM " +
                        "SdTransactions  " +
                    "WHERE " +
                        "ReservationID=" + pResID.ToString() + " AND " +
                        "ExpenseTypeID=" + ((int)Enums.ExpenseType.Commission).ToString() + " AND " +
                        "Cancel_TransactionID IS NULL AND " +
                        "IsIncome=" + DatabaseHandler.SQLBoolean(false);

                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabaseObject.CreateCommand(lCommand);

                    using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lResult = lDatabaseObject.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not check value", ex);
            }
            return lResult;
        }

        /// <summary>
        /// Acts only for commission expense types, and returns quietly for any other. It cancels
        /// the first live transaction linked to pTransactionID through Comm_TransactionID.
        /// </summary>
        public static void ReverseCommPayment(int pActiveUserID, int pTransactionID, int pExpenseTypeID)
        {
            int lTranID = -1;

            if (pExpenseTypeID != ((int)Enums.ExpenseType.Commission))
            {
                return;
            }

            try
            {
                // Find Res TranID for comm refund
                string lCommand =
                    "SELECT " +
                        "TransactionID " +
                    "FROM " +
                        "SdTransactions  " +
                    "WHERE " +
                        "Comm_TransactionID=" + pTransactionID.ToString() + " AND " +
                        "Cancel_TransactionID IS NULL";

                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    // The lookup reader is closed before the cancel runs, so the cancel is never
                    // made while this query is still open.
                    lDatabaseObject.CreateCommand(lCommand);

                    using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lTranID = lDatabaseObject.SQLGetId(lReader, 0);
                        }
                    }
                }

                // Reverse res tran refund
                if (lTranID > 0)
                {
                    SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);

                    if (lTran.Load(lTranID))
                    {
                        lTran.CancelTransaction("Commission Updated", pActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not reverse commission paid", ex);
            }
        }

        /// <summary>
        /// Cancels pTranID with the note "Commission Updated" if it loads. A failed load does
        /// nothing.
        /// </summary>
        public static void ReverseComm(int pTranID, int pActiveUserID)
        {
            SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);

            if (lTran.Load(pTranID))
            {
                lTran.CancelTransaction("Commission Updated", pActiveUserID);
            }
        }

        /// <summary>
        /// Moves a credit note onto a reservation in two saves. First a reversing copy is saved
        /// with a transfer comment, and both transactions are marked paid. Then the original sign
        /// is restored and the transaction is saved against the reservation with its original
        /// comment. It returns true only when the second save succeeds.
        /// </summary>
        public static bool AllocateCreditNoteToReservation(int pResID, int pTranID, int pActiveUserID, string pTerminalID)
        {
            SdhTransaction lTran = null;

            if (lTran == null)
            {
                lTran = new SdhTransaction(Enums.TransactionTypes.Income);
            }

            if (lTran.Load(pTranID))
            {
                if (pResID > 0)
                {
                    // The sign is flipped for the reversing line. An amount X is saved as -X here
                    // and goes back to X at the second save.
                    lTran.Amount = lTran.Amount * -1;
                    // The original comment is kept so the reservation-side line can show it again
                    // after the transfer text is used.
                    string lComment = lTran.Comments;
                    lTran.Comments = SdlCache.GetExpenseTypeDescription((int)Enums.ExpenseType.Transfer) + " - (" + pResID.ToString() + " - " + SdhReservation.GetGuestName(pResID) + ")";
                    lTran.DateEffective = DateTime.Now;


                    if (SaveReservationTransaction(ref lTran, pActiveUserID))
                    {
                        // The loaded credit note and whatever id lTran holds after the save are
                        // both flagged paid, together with their export id handling.
                        UpdateCreditNotePaid(pTranID);
                        UpdateCreditNotePaid(lTran.TransactionID);

                        // Now do reservation tran.
                        string lCommand =
                        "SELECT DateArrival, Agent_AccountID, ContactID, Conf_ReservationID, IsConfRoom " +
                        "FROM " +
                            "SdReservations " +
                        "WHERE " +
                            "ReservationID= " + pResID.ToString();

                        using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                        {
                            lDatabaseObject.CreateCommand(lCommand);

                            using (DbDataReader lReader = lDatabaseObject.ExecuteReader())
                            {
                                if (lReader.Read())
                                {
                                    lTran.Amount = lTran.Amount * -1;

                                    // The reservation line is dated at the arrival date and
                                    // charged to the agent account. The contact is set only when
                                    // there is no agent.
                                    lTran.DateEffective = lDatabaseObject.SQLGetDateTime(lReader, 0);
                                    lTran.AccountID = lDatabaseObject.SQLGetId(lReader, 1);
                                    if (lTran.AccountID <= 0)
                                    {
                                        lTran.ContactID = lDatabaseObject.SQLGetId(lReader, 2);
                                    }
                                    // OriginalAccountID -1 means the original account is not
                                    // carried into the second save.
                                    lTran.OriginalAccountID = -1;
                                    lTran.ReservationID = pResID;
                                    lTran.ConfResID = lDatabaseObject.SQLGetId(lReader, 3);

                                    if (lTran.ConfResID > 0)
                                    {
                                         if (lDatabaseObject.SQLGetBoolean(lReader, 4) == true)
                                        {
                                            // Use the room conf folio instead of master 
                                            lTran.ReservationID = lTran.ConfResID;
                                        }
                                    }


                                    lTran.TerminalID = pTerminalID;
                                    lTran.ExpenseTypeID = (int)Enums.ExpenseType.Transfer;
                                    lTran.Comments = lComment;

                                    if (SaveReservationTransaction(ref lTran, pActiveUserID))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Updates a transaction as being exported, typicall implementation would be transaction exported to Pastel
        /// </summary>
        /// <param name="pTranID"></param>
        public static void MarkExported(int pTranID, DateTime pExportDate)
        {
            try
            {
                string lCommand =
                    "UPDATE SdTransactions SET " +
                    "ExportDate=@ExportDate " +
                    "WHERE TransactionID=" + pTranID.ToString();

                using (IDatabase lDatabaseObject = DatabaseHandler.GetDatabaseHandler())
                {
                    lDatabaseObject.CreateCommand(lCommand);
                    lDatabaseObject.AddParameter("@ExportDate", DbType.DateTime, pExportDate, ParameterDirection.Input);
                    lDatabaseObject.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating transaction as being exported", ex);
            }
        }

        public static int LoadCommTran(int pTransactionID)
        {
            return checkForCommission(pTransactionID);
        }

        /// <summary>
        /// Cancels a reservation's transactions, then books up to two refunds and two cancellation
        /// fees. Slot 1 has no account and slot 2 goes to the reservation's agent. Zero amounts are
        /// skipped by the helpers. Any exception is logged and gives false, and the steps already
        /// done stay done. The activity log entry is written only on success.
        /// </summary>
        public static bool ProcessCancellation(Structs.ProcessCancellationStruct pData)
        {
            try
            {
                // Cancel all res transactions
                if (pData.Res.ConfResID > 0 && pData.Res.ReservationID == pData.Res.ConfResID)
                {
                    CancelConferenceTransactions(pData.Res.ConfResID, pData.ActiveUserID, true);
                }
                else
                {
                    // Channel bookings are cancelled as the venue's interface user rather than the
                    // acting user.
                    CancelAllTransactions(pData.Res.ReservationID, false, pData.CancelReason, pData.Res.ChannelID > 0 ? SdlCache.ActiveVenue.InterfaceUserID : pData.ActiveUserID, true);
                }

                // The conference id is passed on to the refunds and fees only for conference
                // reservations, and -1 otherwise.
                int lConfID = pData.Res.IsConference ? pData.Res.ConfResID : -1;

                // Do Refund #1
                if (pData.PayNow1)
                {
                    createRefund(pData.Res.ReservationID, -1, pData.RefundAmmount1, pData.RefundTypeID1, pData.ActiveUserID, pData.TerminalID, lConfID);
                }

                // Do Refund #2
                if (pData.PayNow2)
                {
                    createRefund(pData.Res.ReservationID, pData.Res.AgentID, pData.RefundAmmount2, pData.RefundTypeID2, pData.ActiveUserID, pData.TerminalID, lConfID);
                }

                // Create Cancellation Fee for 1
                CreateCancellationFee(pData.Res.ReservationID, -1, pData.CancellationFee1, pData.ActiveUserID, pData.TerminalID, lConfID);

                // Create Cancellation Fee for 2
                CreateCancellationFee(pData.Res.ReservationID, pData.Res.AgentID, pData.CancellationFee2, pData.ActiveUserID, pData.TerminalID, lConfID);
            }
            catch (Exception ex)
            {
                Utils.WriteLog("ProcessCancellation() failed " + ex?.ToString(), Utils.LogType.Utilities);
                return false;
            }

            SdlActivityLog.AddActivity("User cancelled reservation", Enums.ActivityCategory.Reservation, pData.Res.ReservationID, pData.ActiveUserID);
            return true;
        }

        /// <summary>
        /// Books a refund as an expense of type pRefundTypeID on the reservation, with a comment
        /// naming the type, the reservation and the guest. A zero amount books nothing. The return
        /// value is true whatever SaveResTran reports.
        /// </summary>
        public static bool createRefund(int pResID, int pAccID, decimal pAmmount, int pRefundTypeID, int pActiveUserID, string pTerminalID, int pConfID)
        {
            if (pAmmount != 0)
            {
                SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Expense);

                lTran.Amount = pAmmount;
                lTran.AccountID = pAccID;
                lTran.OriginalAccountID = pAccID;
                lTran.ReservationID = pResID;
                lTran.ExpenseTypeID = pRefundTypeID;
                lTran.DateEffective = DateTime.Now;
                lTran.TerminalID = pTerminalID;
                lTran.Comments = SdlExpenseTypes.GetExpenseTypeDescription(pRefundTypeID) + " - (" +
                    pResID.ToString() + " - " + SdhReservation.GetGuestName(pResID) + ")";
                lTran.ConfResID = pConfID;

                lTran.SaveResTran(pActiveUserID);
            }
            return true;
        }

        /// <summary>
        /// Books an accommodation cancellation fee as income on the reservation. A zero amount
        /// books nothing.
        /// </summary>
        public static void CreateCancellationFee(int pResID, int pAccID, decimal pAmmount, int pActiveUserID, string pTerminalID, int pConfID)
        {
            if (pAmmount != 0)
            {
                SdhTransaction lTran = new SdhTransaction(Enums.TransactionTypes.Income);
                lTran.Amount = pAmmount;
                lTran.AccountID = pAccID;
                lTran.OriginalAccountID = pAccID;
                lTran.ReservationID = pResID;
                lTran.ProductID = (int)Enums.Product.AccommodationCancellationFee;
                lTran.TerminalID = pTerminalID;
                lTran.DateEffective = DateTime.Now;
                lTran.Comments = SdhProducts.GetProductDescription((int)Enums.Product.AccommodationCancellationFee);
                lTran.ConfResID = pConfID;

                // Only the first tax for the product type is used, and only if it is active. The
                // loop does nothing for later entries.
                List<Structs.TaxInfo> lTaxes = SdhTaxes.GetTaxInfos(SdhProducts.GetProductTypeID(lTran.ProductID), pResID);
                if (lTaxes != null)
                {
                    for (int x = 0; x < lTaxes.Count; x++)
                    {
                        if (x == 0 && lTaxes[x].mIsActive)
                        {
                            lTran.Tax1ID = lTaxes[x].mTaxID;
                            bool lIsLongStay;
                            string lTaxLabel = lTran.TaxLabel;
                            // The reservation CalcTax overload is given the fee's product and
                            // date, so accommodation stay dates and the forced long-stay rule come
                            // from that product.
                            lTran.Tax1 = SdhTransaction.CalcTax(lTran.Amount, lTaxes[x].mTaxID, lTran.ProductID, lTran.RateNameID,
                                lTran.DateEffective, out lIsLongStay, ref lTaxLabel, lTran.Quantity);
                            lTran.TaxLabel = lTaxLabel;
                            lTran.Tax1Perc = lTaxes[x].mPercentage;
                            lTran.IsLongStay = lIsLongStay;
                        }
                    }
                }

                lTran.SaveResTran(pActiveUserID);
            }
        }

        /// <summary>
        /// Collects all non accomodation products for the folio used by Checkin APP
        /// </summary>
        /// <param name="pResID"></param>
        /// <returns></returns>
        public static List<SdhReservationCheckIn.CheckInAppProducts> GetCheckInReservationExtras(int pResID)
        {
            List<SdhReservationCheckIn.CheckInAppProducts> lResult = new List<SdhReservationCheckIn.CheckInAppProducts>();

            List<SdhTransaction> lTrans = GetResGroupTrans(pResID, false);
            if (lTrans != null)
            {
                SdhTransactionLayout lLayout = new SdhTransactionLayout(Enums.TransactionViewConsts.Summary, new SdhReservation(pResID), lTrans, Enums.HTMLDocType.TaxInvoice, true, false, false);
                if (lLayout != null && lLayout.Transactions != null && lLayout.Transactions.Count > 0)
                {
                    foreach (sTransDispInfo lTran in lLayout.Transactions)
                    {
                        SdhReservationCheckIn.CheckInAppProducts aProd = new SdhReservationCheckIn.CheckInAppProducts();

                        // Lines with a package id are skipped, so products sold inside packages
                        // are not listed as separate extras.
                        if (lTran.mProductID > 0 && lTran.mPackageID <= 0)
                        {
                            SdhProduct lProd = SdhProducts.GetProduct(lTran.mProductID);

                            if (SdhProductTypes.getProductType(lProd.ProductTypeID).ProductTypeType == Enums.ProductTypeTypes.NonAccommodation)
                            {
                                aProd.ProductName = lProd.Name;
                                aProd.ProductDescription = lProd.Description;
                                aProd.Qty = lTran.mQuantity;
                                aProd.Price = lTran.mUnitPrice;
                                aProd.Total = lTran.mAmount;
                                lResult.Add(aProd);
                            }
                        }
                    }
                }
            }
           
            return lResult;
        }

        /// <summary>
        /// Saves a gratuity expense of pAmount built from the saved sale. The tip is credited to
        /// the sale's user and account. It returns false if the sale cannot be reloaded, or
        /// otherwise returns what SaveNew returns.
        /// </summary>
        public static bool AddGratuity(SdhTransaction pTran, decimal pAmount)
        {
            // The tip line is built on a copy of the saved transaction, so the caller's pTran
            // stays the original sale.
            SdhTransaction lNewTran = new SdhTransaction(pTran.TransactionType);
            if (!lNewTran.Load(pTran.TransactionID))
                return false;
            lNewTran.TransactionType = Enums.TransactionTypes.Expense;
            lNewTran.Comments = SdlCache.GetExpenseTypeDescription((int)Enums.ExpenseType.Gratuity);
            // The id is reset to -1 and the product, levy and payment-type links are cleared, so
            // the tip line does not carry the sale's identity or links.
            lNewTran.TransactionID = -1;
            lNewTran.ProductID = lNewTran.LevyID = lNewTran.PaymentTypeID = -1;
            lNewTran.ExpenseTypeID = (int)Enums.ExpenseType.Gratuity;
            lNewTran.AmountInclLevies = 0;
            lNewTran.Amount = pAmount;
            lNewTran.Quantity = 1;
            lNewTran.DateEffective = DateTime.Now;
            lNewTran.Tip_UserID = pTran.UserID;
            lNewTran.Tip_AccountID = pTran.AccountID;
            // The tip line starts out printed, so UpdatePOSPrinted-style reprints do not pick it
            // up as new.
            lNewTran.IsPOSPrinted = true;

            List<Structs.TaxInfo> lTaxInfo = SdlCache.GetExpenseTaxInfos((int)Enums.ExpenseType.Gratuity);
            if (lTaxInfo != null)
            {
                for (int l = 0; l < lTaxInfo.Count; l++)
                {
                    // Only the first gratuity tax is applied, and only if active. It is computed
                    // through SdlCache.CalculateTax for today's date.
                    if (l == 0 && lTaxInfo[l].mIsActive)
                    {
                        lNewTran.Tax1ID = lTaxInfo[l].mTaxID;
                        bool lIsLongStay;
                        string lTaxLabel = lNewTran.TaxLabel;
                        lNewTran.Tax1 = SdlCache.CalculateTax(out lIsLongStay, lNewTran.Amount, lTaxInfo[l].mTaxID,
                                                                lNewTran.ProductID, DateTime.Now.Date, ref lTaxLabel, lNewTran.Quantity, false, lNewTran.RateNameID);
                        lNewTran.TaxLabel = lTaxLabel;
                        lNewTran.Tax1Perc = lTaxInfo[l].mPercentage;
                        lNewTran.IsLongStay = lIsLongStay;
                    }
                }
            }

            return lNewTran.SaveNew(lNewTran.AccountID, lNewTran.ReservationID, lNewTran.ProductID, lNewTran.PaymentTypeID, lNewTran.IsCashSale, lNewTran.UserID);
        }

        /// <summary>
        /// True when the id is positive and some expense row is linked to it as a commission
        /// through Comm_TransactionID.
        /// </summary>
        public static bool CommissionOnTransaction(int pTransactionID)
        {
            if (pTransactionID <= 0)
            {
                return false;
            }
            if (checkForCommission(pTransactionID) <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Saves with the instance's own account, reservation, product and payment type, and all
        /// four boolean options off. Pass pCheckNegative false to let doPrivateSave accept what its
        /// negative check would stop.
        /// </summary>
        public bool SaveResTran(int pActiveUserID, bool pCheckNegative = true)
        {
            return this.doPrivateSave(mAccountID, mReservationID, mProductID, mPaymentTypeID, false, false, false, false, pActiveUserID, pCheckNegative);
        }


        /// <summary>
        /// Saves through Create with the reservation the transaction came from, using the current
        /// fields and the same four options off.
        /// </summary>
        public bool SaveResTran(int pOriginalReserID, int pActiveUserID)
        {
            return Create(mAccountID, mReservationID, pOriginalReserID, mProductID, mPaymentTypeID,
                false, false, false, false, pActiveUserID);
        }

        /// <summary>
        /// Saves pTran, not this instance. When ESD is active and pTran qualifies, the save is
        /// refused up front if the ESD device is disconnected. After a successful save, the invoice
        /// is printed to ESD on a separate thread.
        /// </summary>
        public bool SaveResTran(ref SdhTransaction pTran, int pActiveUserID)
        {
            if (SdlCache.Interfaces.ESDActive && canPrintToESD(pTran) && !InspurESDInterface.IsESDConnected())
            {
                return false;
            }

            if (pTran.SaveResTran(pActiveUserID))
            {
                int transID = pTran.TransactionID;
                if (SdlCache.Interfaces.ESDActive && canPrintToESD(pTran))
                {
                    // The transaction itself goes to the printer only for write-offs. Credit-note
                    // adjustments pass null.
                    SdhTransaction tran = pTran.ExpenseTypeID == (int)Enums.ExpenseType.WriteOffs ? pTran : null;

                    SdhInvoice inv = new SdhInvoice(pTran.CreditNote_InvoiceID > 0 ? pTran.CreditNote_InvoiceID : pTran.WriteOff_InvoiceID);

                    // The print runs on a below-normal-priority background thread, so the save
                    // returns true without waiting for it. The thread does not keep the process
                    // alive.
                    System.Threading.Thread lThread = new System.Threading.Thread(() =>
                    {
                        System.Threading.Thread.CurrentThread.IsBackground = true;
                        System.Threading.Thread.CurrentThread.Priority = System.Threading.ThreadPriority.BelowNormal;

                        inv.PrintToESD(pActiveUserID, transID, tran);
                    });
                    lThread.Start();
                }

                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Only credit-note adjustments with an invoice and write-offs with an invoice are sent to
        /// ESD.
        /// </summary>
        private bool canPrintToESD(SdhTransaction pTran)
        {
            if (pTran.CreditNote_InvoiceID > 0 && pTran.ExpenseTypeID == (int)Enums.ExpenseType.Adjustment)
            {
                return true;
            }
            else if (pTran.WriteOff_InvoiceID > 0 && pTran.ExpenseTypeID == (int)Enums.ExpenseType.WriteOffs)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Saves a new transaction. A sale linked to a payment device and payment type is run
        /// through the terminal first, unless the device is POS-integrated. Without a device, the
        /// card reference is cleared and the transaction is saved directly. It returns pTran in
        /// every path, including failed terminal sales that saved nothing. Exceptions are logged
        /// and rethrown wrapped.
        /// </summary>
        public static SdhTransaction SaveNewTransaction(SdhTransaction pTran, int pAccountID, int pResID, int pProductID, int pPaymentID, bool pIsCashSale, int pActiveUserID)
        {
            try
            {
                // A device id or payment type of 0 or below takes the direct-save branch further
                // down.
                if (pTran.PaymentDeviceID>0 && pTran.PaymentTypeID>0)
                {
                    if (SdlCache.GetPaymentDeviceType(pTran.PaymentDeviceID)==(int)Enums.PaymentDeviceType.POSIntergrated)
                        pTran.SaveNew(pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID);
                    else
                    {
                        String lCreditCardReference = String.Empty;
                        if (SdlCache.SocketConnections!=null && SdlCache.SocketConnections.Count>0)
                        {
                            // Every connection whose DeviceID matches the transaction's device is
                            // handled. A device with no matching connection saves nothing and logs
                            // nothing.
                            for (int i=0; i< SdlCache.SocketConnections.Count; i++)
                            {
                                if (SdlCache.SocketConnections[i].DeviceID == pTran.PaymentDeviceID)
                                {
                                    if (SdlCache.SocketConnections[i].Handler.Connected)
                                    {
                                        SuhPayBayInterface PaybayInterface=new SuhPayBayInterface(SdlCache.SocketConnections[i].Handler);
                                        decimal lNewAmount, lTipAmount;
                                        
                                        if (PaybayInterface.startTransaction(Enums.PayBayTransactionType.Sale, pTran, out lCreditCardReference,
                                            out lNewAmount, out lTipAmount))
                                        {
                                            // The amount is replaced with the one the terminal
                                            // returns, and the card reference is stored before the
                                            // save.
                                            pTran.Amount = lNewAmount;
                                            pTran.CreditCardReference = lCreditCardReference;
                                            if (pTran.SaveNew(pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID))
                                            {
                                                // A tip from the terminal is booked as a separate
                                                // gratuity line; the returned transaction stays the
                                                // sale.
                                                if (lTipAmount>0)
                                                    AddGratuity(pTran, lTipAmount);
                                            }
                                        }
                                        else                  
                                        {
                                            Utils.WriteLog("Trans Failed", Utils.LogType.Banking);

                                            // After a failed sale, the socket is restarted only if
                                            // the handler has dropped. A declined sale on a live
                                            // connection leaves it as it is.
                                            if (!PaybayInterface.Handler.Connected)
                                            {
                                                SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Utils.WriteLog("Handler NOT Connected", Utils.LogType.Banking);
                                        SdlCache.RestartSocketConection(SdlCache.SocketConnections[i]);
                                    }
                                }
                            }                    
                        }
                        else
                        {
                            Utils.WriteLog("NO Socket Connections", Utils.LogType.Banking);
                        }
                    }
                }
                else
                {
                    pTran.CreditCardReference = String.Empty;
                    pTran.SaveNew(pAccountID, pResID, pProductID, pPaymentID, pIsCashSale, pActiveUserID);
                }
                return pTran;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
                throw new Exception("Error saving transactions", ex);
            }
        }

        /// <summary>
        /// Saves with the given account, reservation, product and payment ids and the cash-sale
        /// flag, with the negative-amount check on.
        /// </summary>
        public bool SaveNew(int pAccID, int pResID, int pProdID, int pPayID, bool isCashSale, int pActiveUserID)
        {
            return doPrivateSave(pAccID, pResID, pProdID, pPayID, isCashSale, false, false, false, pActiveUserID, true);
        }
    }
    //*******************************************************************************************************//
}
