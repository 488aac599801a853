/*
 * Loads unpaid commission expense transactions into a list and pays a single commission by saving
 * an offsetting transaction. The account constructor runs the query in getTransactions, which
 * starts each row from InitComm defaults and appends it through addCommTrans. AutoPayComms is
 * static and independent of any loaded list. It checks the stored CommissionPaid flag and loads
 * the original transaction. It then has createCommPayment save a negated payment or write-off and,
 * when the original is not yet invoiced, build and save an invoice. The original is marked paid
 * only after the payment saves.
 */
using System;
using System.Collections.Generic;

using SBase;
using DatabaseHandlers;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace BelraBex
{
    public class SdhCommissionTransactions
    {
        /// <summary>
        /// Stays null after the parameterless constructor, and also after a query that returns no
        /// rows, because getTransactions creates the list only when the first row arrives.
        /// </summary>
        private List<CommTransactions> mCommissionTransactions; 

        public List<CommTransactions> CommissionTransactions
        {
            get { return mCommissionTransactions; }
            set { mCommissionTransactions = value; }
        }

        /// <summary>
        /// A positive pAccID limits the load to that account; zero or a negative value loads unpaid
        /// commissions for every account.
        /// </summary>
        public SdhCommissionTransactions(int pAccID)
	    {
            mCommissionTransactions = getTransactions(pAccID); 
        }

        public SdhCommissionTransactions()
        {
        }

        /// <summary>
        /// Gives a record with -1 in each id field, an empty name, the current time and a zero
        /// amount, so any field a caller does not set still has a defined value.
        /// </summary>
        public CommTransactions InitComm()
        {
            CommTransactions lCommTransactions = new CommTransactions();

            lCommTransactions.mTransactionID = -1;
            lCommTransactions.mReservationID = -1;
            lCommTransactions.mAccountID = -1;
            lCommTransactions.mAccountName = "";
            lCommTransactions.mEffectiveDate = DateTime.Now;
            lCommTransactions.mAmount = 0;
            return lCommTransactions;
        }

        private List<CommTransactions> getTransactions(int pAccID)
        {
            // Left null until addCommTrans receives the first row, so an empty result returns null
            // rather than an empty list.
            List<CommTransactions> lCommTransactionArray = null;
            CommTransactions lTransaction = InitComm();
            string lSql = "";

             try
             {
                 // Selects expense rows of the commission type that are unpaid, not cancelled and
                 // not on any non-cancelled invoice. The reservation's other account must differ
                 // from its agent account; both are mapped to -1 when null, so a reservation with
                 // neither is excluded. A row must also either have no account, or have a
                 // reservation with a rate name where that account's agent rate does not deduct
                 // commission (a missing rate counts as not deducted), or belong to a reservation
                 // with no web reservation number.
                 lSql = "SELECT " +
                             "SdTransactions.TransactionID,SdTransactions.ReservationID,SdTransactions.AccountID," +
                             "(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)," +
                             "SdTransactions.DateEffective,SdTransactions.Amount" +
                        " FROM SdTransactions" +
                        " WHERE SdTransactions.IsIncome=" + DatabaseHandler.SQLBoolean(false) +
                                " AND SdTransactions.ExpenseTypeID=" + ((int)ExpenseTypes.Commission).ToString() +
                                " AND SdTransactions.CommissionPaid=" + DatabaseHandler.SQLBoolean(false) +
                                " AND (SELECT isnull(Other_AccountID, -1) FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)" +
                                "<>(SELECT isnull(Agent_AccountID, -1) FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID)" +
                                " AND (SdTransactions.AccountID IS NULL OR (SdTransactions.AccountID IS NOT NULL" +
                                " AND ((SELECT RateNameID FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID) IS NOT NULL) AND (ISNULL((SELECT TOP 1 "
                                + "SdlAgentRates.CommDeducted FROM SdlAgentRates WHERE SdlAgentRates.AccountID=SdTransactions.AccountID AND " +
                                "SdlAgentRates.RateNameID=(SELECT RateNameID FROM "
                                + "SdReservations WHERE ReservationID=SdTransactions.ReservationID)), 0)="
                                + DatabaseHandler.SQLBoolean(false) + " OR ((SELECT WebResNumber FROM SdReservations WHERE ReservationID=SdTransactions.ReservationID) IS NULL))))" +
                                "  AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransactionID NOT IN" +
                                " (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction" +
                                " WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";

                if (pAccID > 0)
                {
                    lSql += " AND SdTransactions.AccountID=" + pAccID.ToString();
                }
                // Rows come back grouped by account, then by reservation, and in date order within
                // each reservation, and the list keeps that order.
                lSql += " ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.DateEffective";
                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDb.CreateCommand(lSql, null);
                    using (System.Data.Common.DbDataReader lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lTransaction = InitComm();

                            lTransaction.mTransactionID = lDb.SQLGetId(lReader, 0);
                            lTransaction.mReservationID = lDb.SQLGetId(lReader, 1);
                            lTransaction.mAccountID = lDb.SQLGetId(lReader, 2);
                            lTransaction.mAccountName = lDb.SQLGetString(lReader, 3);
                            lTransaction.mEffectiveDate = lReader.GetDateTime(4);
                            // A null amount is read as 0, while the effective date is read without
                            // a null check.
                            lTransaction.mAmount = lReader.IsDBNull(5) ? 0 : lReader.GetDecimal(5);
                            addCommTrans(lTransaction, ref lCommTransactionArray);
                        }
                    }
                }
            }
            catch (Exception lEx)
             {
                 // Any query or read failure surfaces as one exception, with the cause kept as the
                 // inner exception.
                 throw new Exception("Could not get commission transactions", lEx);
             }

            return lCommTransactionArray;
        }

        /// <summary>
        /// Because the list is passed by ref, the first call creates it and the caller's null
        /// variable receives it. Later calls build a copy with the new item at the end and replace
        /// the caller's reference with that copy.
        /// </summary>
        private void addCommTrans(CommTransactions pTransaction, ref List<CommTransactions> pTranArray)
        {
            List<CommTransactions> lTmpTrans = null;

            if (pTranArray == null)
            {
                pTranArray = new List<CommTransactions>();
                pTranArray.Add(pTransaction);
            }
            else
            {
                lTmpTrans = new List<CommTransactions>();
                for (int i = 0; i < pTranArray.Count; i++)
                {
                    lTmpTrans.Add(pTranArray[i]);
                }
                lTmpTrans.Add(pTransaction);
            }
            if (lTmpTrans != null)
            {
                pTranArray = lTmpTrans;
            }
        }

        //this function auto pays commissions for pTransactionID, if the transaction has been included into an invoice it will be included into the same invoice
        public static SdhTransaction AutoPayComms(int pTransactionID, string pReferenceText, bool pIsWriteOff, int pActiveUserID, int pDepBalDueID)
        {
            // Returns null for a non-positive id, an already paid commission or a failed payment
            // save; otherwise returns the newly saved payment or write-off.
            if (pTransactionID <= 0) return null;

            // Reading the stored flag first keeps a repeated call for the same transaction from
            // saving a second payment.
            if (checkIfCommissionIsPaid(pTransactionID)) return null;


            SdhTransaction lOriginalCommTran = new SdhTransaction(TransactionTypes.Expense);
            lOriginalCommTran.Load(pTransactionID);

            if (lOriginalCommTran != null)
            {
                SdhTransaction resultTran = null;
                if (createCommPayment(lOriginalCommTran, pReferenceText, pIsWriteOff, out resultTran, pActiveUserID, pDepBalDueID))
                {

                    // This runs only after the payment saved, so a failed save leaves the
                    // commission unpaid and still matched by getTransactions.
                    lOriginalCommTran.UpdateCommPaid(true);
                    return resultTran;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns true only when the row exists and CommissionPaid is non-null and true; a missing
        /// row or a null flag counts as unpaid.
        /// </summary>
        private static bool checkIfCommissionIsPaid(int pTransactionID)
        {

            bool lIsCommPaid = false;

            try
            {
                string lSql;

                using (DatabaseInterface.IDatabase lDb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lSql = "SELECT CommissionPaid FROM SdTransactions" +
                                " WHERE TransactionID=" + pTransactionID;

                    lDb.CreateCommand(lSql, null);

                    using (System.Data.Common.DbDataReader lReader = lDb.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lIsCommPaid = (!lReader.IsDBNull(0) && lReader.GetBoolean(0));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not update the transaction amounts", ex);
            }

            return lIsCommPaid;
        }


        /// <summary>
        /// Saves the offsetting row under the original's account, reservation, product and payment
        /// type, with CommTransID linking back to it. For example, a 150.00 commission yields
        /// -150.00 on the same effective date. The return value reflects only that save, not the
        /// invoice step.
        /// </summary>
        private static bool createCommPayment(SdhTransaction pTran, string refTxt, bool pIsWriteOff, out SdhTransaction pRefTran, int pActiveUserID, int pDepBalDueID)
        {
            pRefTran = new SdhTransaction(TransactionTypes.Expense);
            if (pIsWriteOff)
            {
                pRefTran.ExpenseTypeID = (int)ExpenseTypes.Write_Off;
            }
            else
            {
                pRefTran.ExpenseTypeID = (int)ExpenseTypes.Commission_Payment;
            }

            pRefTran.CommissionPaid = true;
            pRefTran.Amount = pTran.Amount * -1;
            pRefTran.CommTransID = pTran.TransactionID;
            pRefTran.DateEffective = pTran.DateEffective;
            pRefTran.Comments = refTxt;
            pRefTran.ContactID = pTran.ContactID;
            bool isSaveSuccess = pRefTran.SaveNew(pTran.AccountID, pTran.ReservationID, pTran.ProductID, pTran.PaymentTypeID, false, pActiveUserID);

            //pay the comm immediately and it creates an invoice if one does not already exist
            if (isSaveSuccess && !pTran.IsInvoiced())
            {
                // An invoice is built only when the payment saved and the original was not already
                // invoiced. It lists the original commission under its reservation, account and
                // contact, with the folio number in its comments.
                string msg;
                SdhInvoice lNewInv = new SdhInvoice();
                lNewInv.ReservationID = pTran.ReservationID;
                lNewInv.AccountID = pTran.AccountID;
                lNewInv.ContactID = pTran.ContactID;
                lNewInv.Comments = "Folio: " + pTran.ReservationID.ToString();
                lNewInv.AddTransaction(pTran);
                // A write-off is not added as an invoice line; once the invoice saves, it is
                // instead allocated against that invoice for its negative amount.
                if (!pIsWriteOff)
                    lNewInv.AddTransaction(pRefTran);

                // A positive pDepBalDueID loads that transaction and places it on the same
                // invoice.
                if (pDepBalDueID > 0)
                {
                    SdhTransaction depBalDue = new SdhTransaction();
                    depBalDue.Load(pDepBalDueID);
                    lNewInv.AddTransaction(depBalDue);
                }

                if (lNewInv.SaveInvoice(pActiveUserID, out msg))
                {
                    if (pIsWriteOff)
                    {
                        SdhAccReceivable.SavePaymentAllocation(pRefTran.TransactionID, lNewInv.InvoiceID,
                                                         pRefTran.Amount, DateTime.Now);
                    }
                }
            }
            return isSaveSuccess;
        }

        /// <summary>
        /// Creates the list when the reference is null and appends in place; the ref parameter
        /// returns a newly created list to the caller.
        /// </summary>
        private void addTran(SdhTransaction pTran, ref List<SdhTransaction> pTranArr)
        {
            if (pTranArr == null)
            {
                pTranArr = new List<SdhTransaction>();
            }
            pTranArr.Add(pTran);
        }
    }
}
