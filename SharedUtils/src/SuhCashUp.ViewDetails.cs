/*
 * Builds and runs the SQL that loads transactions for a cash-up screen and turns each returned row
 * into a CashupItem with a running total. cashupPayments puts together a WHERE, GROUP BY and ORDER
 * BY text from the posted flag and payment category, then hands it to cashupDetails. That method
 * wraps the text in a fixed column list, reads the rows by position, resolves names through
 * SdlCache and SdlDB, and flags or negates reversals using mCurrentCashUpIDs. The fields
 * mChargesCategoryString and mAddChargesCategorySQL are read once per load and cleared afterwards,
 * so they must be set before each call that needs them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    public partial class SuhCashUp : FormTemplate
    {
        /// <summary>
        /// Loads payment rows for a cash-up. pCashupWhereStr is added straight after the base
        /// filter, so it must begin with its own AND. The result is the DataModel built by
        /// cashupDetails.
        /// </summary>
        private DataModel cashupPayments(string pCashupWhereStr, bool pPosted, PaymentTranType pPaymentType)
        {
            string tempSqlDaysSelect = "";
            string tempSqlWhere = "";
            // This adds exactly one column to the SELECT, at position 4. The name comes from the
            // payment type, or from the expense type when there is no payment type.
            tempSqlDaysSelect = "isnull((SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID), (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID)) AS Payment, ";
            // Adds BankDate as column 16, so cashupDetails formats a bank date for each row.
            string pBankdateStr = ",SdTransactions.BankDate";

            //Only grab generic payments if not a posted Cash Up Screen
            if (!pPosted)
            {
                // The text from SdlCache.GetExpensePayments() is placed directly after IN, so it
                // has to be a bracketed SQL list.
                tempSqlWhere = string.Concat(new string[] { " (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN ", SdlCache.GetExpensePayments(), "))", pCashupWhereStr });
            }
            else
            {
                //If pPosted need PosTab with valid Account or Reservation
                tempSqlWhere = "(SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL))))" + pCashupWhereStr;
            }

            // Each branch appends one more filter on raw type IDs. PaymentTranType values not
            // listed here add no extra filter.
            if (pPaymentType == PaymentTranType.Cash)
            {
                tempSqlWhere = tempSqlWhere + "AND ((SdTransactions.PaymentTypeID=" + Convert.ToString(1) + "))";
            }
            else if (pPaymentType == PaymentTranType.PayoutPayments)
            {
                tempSqlWhere = tempSqlWhere + "AND ((SdTransactions.PaymentTypeID IN (" + Convert.ToString(20) + ")))";
            }
            else if (pPaymentType == PaymentTranType.CreditCard)
            {
                tempSqlWhere = tempSqlWhere + "AND ((SdTransactions.PaymentTypeID IN (" + Convert.ToString(2) + "," + Convert.ToString(17) + ")))";
            }
            else if (pPaymentType == PaymentTranType.Transfer)
            {
                // The OR sits inside the outer brackets, so rows with ExpenseTypeID 6 still have
                // to pass the base filter above.
                tempSqlWhere = tempSqlWhere + "AND ((SdTransactions.PaymentTypeID IN (" + Convert.ToString(4) + "," + Convert.ToString(8) + "," + Convert.ToString(9) + ")) OR (SdTransactions.ExpenseTypeID IN (" + Convert.ToString(6) + ")))";
            }
            else if (pPaymentType == PaymentTranType.OtherTotalPayments)
            {
                // Rows with a NULL PaymentTypeID fail NOT IN in SQL, so expense-only rows never
                // appear in this category.
                tempSqlWhere = tempSqlWhere + "AND (SdTransactions.PaymentTypeID NOT IN (" + Convert.ToString(1) + "," + Convert.ToString(2) + "," + Convert.ToString(17) + "," + Convert.ToString(4) + "," + Convert.ToString(8) + "," + Convert.ToString(9) + "," + Convert.ToString(20) + "))";
            }
            // Amount and ForexAmount are summed per group. TransactionID is one of the grouped
            // columns, so sums only merge rows that share it along with every other listed column.
            tempSqlWhere += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.ChargedByUserID";
            // ORDER BY is appended to the WHERE text because cashupDetails puts pWhereStr at the
            // very end of the statement.
            tempSqlWhere += " ORDER BY SdTransactions.UserID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID";
            return cashupDetails(tempSqlDaysSelect, tempSqlWhere, true, pBankdateStr);
        }

        /// <summary>
        /// Shorthand for non-payment queries that passes false for pIsPayment.
        /// </summary>
        private DataModel cashupDetails(string pSelectStr, string pWhereStr, string pBankDateStr = "")
        {
            return cashupDetails(pSelectStr, pWhereStr, false, pBankDateStr);
        }

        /// <summary>
        /// Reads the result columns by position. The indices below assume pSelectStr adds exactly
        /// one column, which makes Comments column 5 and the summed Amount column 6. The incoming
        /// pReversals value is overwritten for every row.
        /// </summary>
        private DataModel cashupDetails(string pSelectStr, string pWhereStr, bool pIsPayment, string pBankDateStr, bool pReversals = false)
        {
            int tempReservationID = -1;
            int tempCreditCardID = -1;
            int tempAccountID = -1;
            string tempComments = "";

            DateTime tempCaptDate = DateTime.Now;
            DateTime tempEffDate = DateTime.Now;
            string bankDate = "";
            decimal pCashUpTotal = 0;
            decimal pReversalTotal = 0;
            string tempAmount = "";
            string tempGuest = "";
            string tempSqlStr = "";
            string pDescription = string.Empty;
            string tempSqlTables = "";
            int pInvoiceID = -1;
            string tempChargedByUserName = string.Empty;
            int tempExternalReservationID = -1;
            string tempCategory = string.Empty;
            DataModel results = new DataModel();

            List<CashupItem> items = new List<CashupItem>();
            CashupItem item;

            try
            {
                // The column order fixes every tempRow index used below. When no bank-date or
                // category text is given, an empty literal keeps positions 16 and 17 in place.
                // Column 18 is the Reversed_CashUpNumber of the same transaction.
                tempSqlStr = "SELECT SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.ReservationID,SdTransactions.AccountID," +
                                pSelectStr +
                                "SdTransactions.Comments,SUM(SdTransactions.Amount),SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.ForexCurrencyID,SUM(SdTransactions.ForexAmount),(SELECT Name FROM SdPosTabs WHERE SdPosTabs.PosTabID=SdTransactions.PosTabID),(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" +
                                SdlDB.SQLBoolean(false) + "), SdTransactions.ChargedByUserID,(SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID),SdTransactions.TransactionID" +
                                (string.IsNullOrEmpty(pBankDateStr) ? ",''" : pBankDateStr) +
                                (string.IsNullOrEmpty(mChargesCategoryString) ? ",''" : mChargesCategoryString) +
                                ",(SELECT tmpT.Reversed_CashUpNumber FROM SdTransactions tmpT WHERE tmpT.TransactionID=SdTransactions.TransactionID) FROM SdTransactions WHERE "
                                + pWhereStr;
                DataTable tempTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tempSqlStr));
                // Currencies are loaded once per call and reused for every row's forex symbol
                // lookup.
                List<BelraBex.SdhCurrency> tempCurrList = SdlDB.DBServer.LoadAllCurrencies();
                foreach (DataRow tempRow in tempTable.Rows)
                {
                    tempChargedByUserName = string.Empty;
                    item = new CashupItem();
                    tempCaptDate = SdlDB.SQLGetDateTime(tempRow[0]);
                    tempEffDate = SdlDB.SQLGetDateTime(tempRow[1]);
                    tempReservationID = SdlDB.SQLGetId(tempRow[2]);
                    tempAccountID = SdlDB.SQLGetId(tempRow[3]);
                    item.AccountID = SdlDB.SQLGetId(tempRow[3]);
                    tempComments = SdlDB.SQLGetString(tempRow[4]);
                    // Despite its name, this holds column 5, the transaction comments, which ends
                    // up in DescriptionComments.
                    tempAmount = SdlDB.SQLGetString(tempRow[5]);
                    int tempCancelTranId = SdlDB.SQLGetId(tempRow[18]);
                    // A row counts as reversed into one of the currently open cash-ups when its
                    // Reversed_CashUpNumber is in mCurrentCashUpIDs. Its summed amount is then
                    // negated. For example, 150 becomes -150 and lowers the total by that amount.
                    pReversals = tempCancelTranId > 0 && mCurrentCashUpIDs != null && mCurrentCashUpIDs.Contains(tempCancelTranId);
                    item.Amount = pReversals ? SdlDB.SQLGetDecimal(tempRow[6]) * -1 : SdlDB.SQLGetDecimal(tempRow[6]);
                    // Column 7 is UserID; its display name becomes item.UserName.
                    tempSqlTables = SdlCache.DisplayName(SdlDB.SQLGetId(tempRow[7]));
                    tempGuest = SdlDB.SQLGetString(tempRow[11]);
                    pInvoiceID = SdlDB.SQLGetId(tempRow[12]);
                    tempCreditCardID = SdlDB.SQLGetId(tempRow[13]);
                    tempExternalReservationID = SdlDB.SQLGetId(tempRow[14]);
                    item.TransactionID = SdlDB.SQLGetId(tempRow[15]);
                    if (!string.IsNullOrEmpty(pBankDateStr))
                    {
                        // Without a bank-date column, bankDate keeps its previous value. It starts
                        // empty, and the condition does not change during the loop, so every row
                        // gets an empty string.
                        bankDate = SdlDB.SQLGetDateTime(tempRow[16]).ToString("yyyy/MM/dd");
                    }

                    if (tempCreditCardID > 0)
                    {
                        // Column 13 is ChargedByUserID. Its display name is stored as
                        // OriginalUser.
                        tempChargedByUserName = SdlCache.DisplayName(tempCreditCardID);
                    }
                    item.CaptDate = tempCaptDate.ToString();
                    item.EffDate = tempEffDate.Date.ToLongDateString();
                    item.BankDate = bankDate;
                    if (tempReservationID > 0)
                    {
                        item.ReservationID = tempReservationID.ToString();
                    }
                    else
                    {
                        item.ReservationID = "";
                    }
                    item.Table = tempGuest.Trim();
                    item.Invoice = pInvoiceID > 0 ? pInvoiceID.ToString() : "";
                    item.ProductName = tempComments.Trim();
                    item.DescriptionComments = tempAmount;
                    if (!string.IsNullOrEmpty(mChargesCategoryString) && mAddChargesCategorySQL)
                    {
                        // A category is read only when the caller supplied the category SQL and
                        // set the flag. Empty values fall back to "Levies".
                        tempCategory = SdlDB.SQLGetString(tempRow[17]);
                        if (string.IsNullOrEmpty(tempCategory))
                        {
                            tempCategory = "Levies";
                        }
                    }
                    item.Category = tempCategory;
                    // Forex fields are filled only when the summed forex amount is non-zero.
                    // Otherwise they keep their defaults, and an unknown currency ID gives an
                    // empty symbol.
                    if (SdlDB.SQLGetDecimal(tempRow[10]) != 0)
                    {
                        BelraBex.SdhCurrency tmpCurr = SdlCache.GetCurrency(SdlDB.SQLGetId(tempRow[9]), tempCurrList);
                        string currSymbol = (tmpCurr != null ? tmpCurr.Symbol : "");
                        item.ForexCurrSymbol = currSymbol;
                        item.ForexAmount = SdlDB.SQLGetDecimal(tempRow[10]);
                    }
                    pDescription = string.Empty;
                    // Which guest description is used depends on the IDs. With no reservation,
                    // account or external reservation, it is "Casual Sale". A reservation without
                    // an external one uses the contact's title and surname. Any external
                    // reservation uses the POS tab name. Otherwise, such as reservation 0, account
                    // 12 and external 0, it uses the account name.
                    if (tempReservationID <= 0 && tempAccountID <= 0 && tempExternalReservationID <= 0)
                    {
                        pDescription = "Casual Sale";
                    }
                    else if ((tempReservationID > 0 && tempExternalReservationID <= 0))
                    {
                        pDescription = SdlDB.DBServer.GetContactTitleSurname(SdlDB.DBServer.GetContactID(tempReservationID));
                    }
                    else if (tempExternalReservationID > 0)
                    {
                        pDescription = tempGuest.Trim();
                    }
                    else if (tempAccountID > 0)
                    {
                        pDescription = SdlDB.DBServer.GetAccountName(tempAccountID);
                    }
                    item.Guest = pDescription;

                    item.UserName = tempSqlTables;
                    item.OriginalUser = tempChargedByUserName;
                    item.IsReversal = false;
                    // Column 8 (Cancel_TransactionID) or a Reversed_CashUpNumber marks the item as
                    // a reversal. Only the latter adds to pReversalTotal.
                    if (SdlDB.SQLGetId(tempRow[8]) > 0 || tempCancelTranId > 0)
                    {
                        if (tempCancelTranId > 0)
                        {
                            pReversalTotal = pReversalTotal + item.Amount;
                            // For cash-up reversals with no charged-by user, the capturing user is
                            // moved into OriginalUser and UserName is blanked.
                            if (string.IsNullOrEmpty(item.OriginalUser))
                            {
                                item.OriginalUser = item.UserName;
                                item.UserName = "";
                            }
                        }
                        item.IsReversal = true;
                    }
                    // The total includes reversal rows at their possibly negated amounts.
                    pCashUpTotal = pCashUpTotal + item.Amount;
                    items.Add(item);
                }
                results.TotalAmount = pCashUpTotal;
                results.Item = items;
                // The category settings are cleared only after a successful load. If the load
                // throws, they stay set for the next call.
                mAddChargesCategorySQL = false;
                mChargesCategoryString = "";
            }
            catch (Exception ex)
            {
                // Any failure in the query or in reading a row is rethrown with the original
                // exception as the inner exception.
                throw new Exception("Could not load cashup transactions", ex);
            }
            return results;
        }
    }
}
