/*
 * Supports the cash-up form: it sums closed-to-account, closed-to-reservation and float amounts
 * for one cash-up or a consolidated group, formats fixed-width 40-character lines for POS cash-up
 * slips, and declares the section, row and total shapes that hold cash-up report data.
 * getClosedToAmount turns a label into a SQL query, and GetCashupString supplies the ID list for
 * consolidated queries. In the transaction list, double-clicking a row whose first column starts
 * with "+" or "-" snapshots the list into mItems, rebuilds it through printCashupData, and
 * reselects the row whose marker flipped. The two date pickers keep the history range ordered and
 * copy it into mHistoryStartDate and mHistoryEndDate before the search button calls loadHistory.
 */
namespace SharedUtils
{
  using SdlCache = JalvaVel.SdlCache;
  using JalvaVel;
  using BelraBex;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Linq;
  using System.Windows.Forms;

  public partial class SuhCashUp : JalvaVel.FormTemplate
  {
        /// <summary>
        /// Returns the total for one of three labels ("Closed to Account", "Closed to Reservation",
        /// "Float Amount") and the given cash-up, or for every cash-up in its consolidated group
        /// when pConsolidated is true; any other label returns 0 because no query is built.
        /// </summary>
        private decimal getClosedToAmount(string pName, int cashupID, bool pConsolidated = false)
        {
            var strIDS = "";
            // Consolidated queries filter with CashUpNumber IN (...), using the comma-separated ID
            // string built from the group's cash-up IDs.
            if (pConsolidated)
            {
                strIDS = GetCashupString(getConsCashUpIDs(cashupID));
            }

            decimal amount;
            amount = 0;
            string sql = "";
            // Counts POS transactions (receipt or tab) with an account and no reservation, plus
            // transactions whose tab carries an external account but no external reservation.
            if (pName == "Closed to Account")
            {
                sql = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) ";
                if (pConsolidated)
                {
                    sql += " WHERE CashUpNumber in (" + strIDS + " )";
                }
                else
                {
                    sql += " WHERE CashUpNumber=" + cashupID;
                }
                sql += " AND ((T.AccountID IS NOT NULL AND T.ReservationID IS NULL " +
                    "AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                    "OR (T.POSTabID IS NOT NULL AND T.POSTabID " +
                    "IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID " +
                    "AND P.ExternalAccountID IS NOT NULL AND P.ExternalReservationID IS NULL)))";
                // Both transaction queries count only users flagged for float control.
                sql += " AND UserID IN (SELECT UserID FROM SdUsers (NOLOCK) WHERE FloatControl=" + SdlDB.SQLBoolean(true) +
                       ")";
            }
            else if (pName == "Closed to Reservation")
            {
                sql = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) ";
                if (pConsolidated)
                {
                    sql += " WHERE CashUpNumber in (" + strIDS + " )";
                }
                else
                {
                    sql += " WHERE CashUpNumber=" + cashupID;
                }
                // Counts POS transactions tied to a reservation, plus transactions whose tab
                // carries an external reservation.
                sql += "AND ((T.ReservationID IS NOT NULL AND " +
                    "(T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                    "OR (T.POSTabID IS NOT NULL AND T.POSTabID " +
                    "IN (SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID " +
                    "AND P.ExternalReservationID IS NOT NULL)))";
                sql += " AND UserID IN (SELECT UserID FROM SdUsers (NOLOCK) WHERE FloatControl=" + SdlDB.SQLBoolean(true) +
                       ")";
            }
            else if (pName == "Float Amount")
            {
                // The float comes from the cash-up rows themselves, not from transactions, so the
                // float-control user filter does not apply.
                sql = "SELECT SUM(FloatReceived) FROM SXCashUps ";
                if (pConsolidated)
                {
                    sql += " WHERE CashUpNumber in (" + strIDS + " )";
                }
                else
                {
                    sql += " WHERE CashUpNumber=" + cashupID;
                }
            }

            if (!string.IsNullOrEmpty(sql))
            {
                var dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                // SUM returns a single row, so this loop assigns that one value; if several rows
                // came back, the last would win.
                foreach (DataRow dr in dt.Rows)
                {
                    amount = SdlDB.SQLGetDecimal(dr[0]);
                }
            }
            // The float is returned negated, so a float of 500.00 received comes back as -500.00.
            if (pName == "Float Amount")
            {
                amount = amount * -1;
            }
            return amount;
        }
        /// <summary>
        /// Groups each cash-up report section as a list of rows with its total; all fields start
        /// unset until filled.
        /// </summary>
        public class DisplayData
        {
            public DataModel Sales;
            public DataModel Expenses;
            public DataModel Revenue;
            public DataModel PostedSales;
            public DataModel PostedExpenses;
            public DataModel Cash;
            public DataModel CreditCard;
            public DataModel Payout;
            public DataModel Transfer;
            public DataModel OtherTotalPayment;
            public DataModel PostedPayments;
            public DataModel Gratuities;
            public DataModel PostedGratuities;
            public DataModel EmployeeCommissions;
            public DataModel AlteredTransactions;
            public DataModel Returns;
            public DataModel PostedReturns;
        }

        /// <summary>
        /// As a struct, a default DataModel has a null Item list and a zero TotalAmount, so callers
        /// must create the list before adding rows.
        /// </summary>
        public struct DataModel
        {
            public List<CashupItem> Item { get; set; }

            public decimal TotalAmount { get; set; }
        }
        /// <summary>
        /// One report row; dates are held as display strings, while Amount and ForexAmount stay
        /// numeric for totalling.
        /// </summary>
        public struct CashupItem
        {
            public string CaptDate { get; set; }
            public string EffDate { get; set; }
            public string BankDate { get; set; }
            public string ReservationID { get; set; }
            public int AccountID { get; set; }
            public string Table { get; set; }
            public string ProductName { get; set; }
            public string DescriptionComments { get; set; }
            public decimal Amount { get; set; }
            public string ForexCurrSymbol { get; set; }
            public decimal ForexAmount { get; set; }
            public string Guest { get; set; }
            public string UserName { get; set; }
            public string OriginalUser { get; set; }
            public string Invoice { get; set; }
            public int TransactionID { get; set; }
            public string Category { get; set; }
            public bool IsReversal { get; set; }
        }
        /// <summary>
        /// Grand totals for each report section plus float, counted denominations, short/over and
        /// the final figure.
        /// </summary>
        public struct DisplayFinalTotal
        {
            public decimal TotalSales;
            public decimal TotalExpense;
            public decimal TotalRevenue;
            public decimal TotalPostedSales;
            public decimal TotalPostedExpenses;
            public decimal TotalCash;
            public decimal TotalCreditCard;
            public decimal TotalPayout;
            public decimal TotalTransfer;
            public decimal TotalOtherTotalPayment;
            public decimal totalPayment;
            public decimal TotalPostedPayments;
            public decimal TotalGratuities;
            public decimal TotalPostedGratuities;
            public decimal TotalEmployeeCommissions;
            public decimal TotalBalance;
            public decimal TotalReturns;
            public decimal TotalPostedReturns;
            public decimal FloatReceived;
            public decimal CashDenomination;
            public decimal ShortOver;
            public decimal GrandTotal;
        }

        /// <summary>
        /// Builds a 40-column slip line: the label is cut to 20 characters and padded right, then
        /// the venue currency symbol and the amount to two decimals are right-aligned in the next
        /// 20; a null or empty label yields an empty string rather than a line of spaces.
        /// </summary>
        private static string getPOSTotalCashupLine(string pText, decimal pAmount)
        {
            string summaryDescr = pText;
            if (string.IsNullOrEmpty(pText))
            {
                return string.Empty;
            }
            if (pText.Length > 20)
            {
                summaryDescr = pText.Substring(0, 20);
            }
            // For example, "Closed to Reservation" becomes "Closed to Reservatio" and 1234.5
            // becomes the currency symbol plus "1234.50" right-aligned; an amount string longer
            // than 20 characters would make the line wider.
            pText = summaryDescr.PadRight(20) +
                    (SdlCache.ActiveVenueCurrencySymbol + pAmount.ToString("0.00")).PadLeft(20);
            return pText;
        }

        /// <summary>
        /// Builds a three-column slip line from texts cut to 15, 10 and 10 characters; none of the
        /// three may be null, since Length is read before any check.
        /// </summary>
        private static string getPOSFloatCashupLine(string pText1, string pText2, string pText3)
        {
            if (pText1.Length > 15)
            {
                pText1 = pText1.Substring(0, 15);
            }

            if (pText2.Length > 10)
            {
                pText2 = pText2.Substring(0, 10);
            }

            if (pText3.Length > 10)
            {
                pText3 = pText3.Substring(0, 10);
            }
            // After truncation the widths 18 + 11 + 11 always total 40, so each column has at
            // least one space of left padding.
            return pText1.PadRight(18) + pText2.PadLeft(11) + pText3.PadLeft(11);
        }

        /// <summary>
        /// Row kind stored in TagStruct.pType on list items.
        /// </summary>
        private enum CashupTranType
        {
            Charge,
            Expense,
            Payment,
            AlteredTransactions,
            Returns,
            Receipt,
            Return,
            Reversal
        }

        private enum summaryReportTransType
        {
            Charges,
            Levies,
            Expenses,
            Gratuities,
            Payments,
            Reversed
        }


        /// <summary>
        /// Per-employee commission breakdown, from sales and expenses through card fees to the
        /// amount due.
        /// </summary>
        private struct EmployeeCommStruct
        {
            public decimal Sales;
            public decimal Expenses;
            public decimal Commissionable;
            public decimal Commission;
            public decimal CCFees;
            public decimal CommissionDue;
        }

        public struct OtherPayments
        {
            public int PaymentID;
            public string Description;
            public decimal Amount;
        }
        public enum PaymentTranType
        {
            Cash,
            CreditCard,
            Transfer,
            OtherTotalPayments,
            PayoutPayments,
            AllPayments
        }
        public struct Totals
        {
            public decimal TotalSales;
            public decimal TotalExpenses;
            public decimal TotalCash;
            public decimal TotalCreditCard;
            public decimal TotalBankTransfer;
            public decimal TotalCommissionDue;
            public decimal TotalPayOuts;
            public decimal TotalGratuities;
            public decimal Total;
            public decimal TotalOtherPayments;
            public decimal GrandTotal;
            public decimal TotalRevenue;
        }

        public enum TranType
        {
            All,
            Active,
            Reversals
        }

        /// <summary>
        /// Replaces all list rows in one batch; BeginUpdate and EndUpdate stop the control
        /// redrawing after the Clear and after each added item.
        /// </summary>
        private void transactionListView(ListViewItem[] pItems)
        {
            TransactionListView.BeginUpdate();
            TransactionListView.Items.Clear();
            TransactionListView.Items.AddRange(pItems);
            TransactionListView.EndUpdate();
        }

        /// <summary>
        /// Acts only when exactly one row is selected, it has a Tag, and its first column is not
        /// empty.
        /// </summary>
        private void TransactionListView_DoubleClick(object sender, EventArgs e)
        {
            if (TransactionListView.SelectedItems == null || TransactionListView.SelectedItems.Count != 1)
                return;
            if (TransactionListView.SelectedItems[0].Tag == null)
                return;
            if (string.IsNullOrEmpty(TransactionListView.SelectedItems[0].SubItems[0].Text))
                return;
            // The Tag must be a TagStruct; a Tag of any other type makes this cast throw.
            var ts = (TagStruct)TransactionListView.SelectedItems[0].Tag;

            // Only rows whose first column begins with a "+" or "-" marker rebuild the list; other
            // rows are ignored.
            if (TransactionListView.SelectedItems[0].SubItems[0].Text.StartsWith("+") ||
                TransactionListView.SelectedItems[0].SubItems[0].Text.StartsWith("-"))
            {
                // The selected row is cloned and the current rows are copied into mItems before
                // printCashupData builds the new row list.
                var uli = (ListViewItem)TransactionListView.SelectedItems[0].Clone();
                mItems = new ListViewItem[TransactionListView.Items.Count];
                TransactionListView.Items.CopyTo(mItems, 0);

                List<ListViewItem> results;
                printCashupData(uli, out results);

                ListViewItem lastSelected = null;
                // Finds the rebuilt row with the same Tag object reference and the marker flipped,
                // e.g. clicking "+ Sales" looks for "- Sales"; Replace swaps every "+" or "-" in
                // the text, not only the first.
                for (var i = 0; i < results.Count; i++)
                    if (results[i].Tag == uli.Tag)
                        if (results[i].SubItems[0].Text == uli.SubItems[0].Text.Replace("+", "-") ||
                            results[i].SubItems[0].Text == uli.SubItems[0].Text.Replace("-", "+"))
                        {
                            lastSelected = results[i];
                            break;
                        }

                transactionListView(results.ToArray());

                // The matched row is scrolled into view, selected and focused so the user keeps
                // their place after the rebuild.
                if (lastSelected != null)
                {
                    lastSelected.EnsureVisible();
                    lastSelected.Selected = true;
                    lastSelected.Focused = true;
                }
            }
        }

        /// <summary>
        /// Keeps the start date no later than the end date by moving the end date forward when
        /// needed, then stores both values for the history search.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // For example, moving the start to the 12th while the end is the 10th sets the end to
            // the 13th; that change raises the end picker's handler, which finds the range ordered
            // and leaves the start alone.
            if (StartDateTimePicker.Value > EndDateTimePicker.Value) EndDateTimePicker.Value = StartDateTimePicker.Value.AddDays(1);

            mHistoryStartDate = StartDateTimePicker.Value;
            mHistoryEndDate = EndDateTimePicker.Value;
        }

        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Mirror of the start handler: an end before the start pulls the start back to one day
            // before the end.
            if (EndDateTimePicker.Value < StartDateTimePicker.Value) StartDateTimePicker.Value = EndDateTimePicker.Value.AddDays(-1);

            mHistoryStartDate = StartDateTimePicker.Value;
            mHistoryEndDate = EndDateTimePicker.Value;
        }

        private void SearchHistoryButton_Click(object sender, EventArgs e) => loadHistory();

        private enum tranType
        {
            charges,
            levies,
            payments,
            expenses,
            forex
        }

        /// <summary>
        /// Joins the IDs into the text used inside a SQL IN clause; an empty list gives an empty
        /// string.
        /// </summary>
        public static string GetCashupString(List<int> pIDs)
        {
            var strIDS = "";
            if (pIDs.Count > 0)
            {
                for (var i = 0; i < (pIDs.Count); i++)
                {
                    strIDS += pIDs[i] + " ,";
                }
                // Only the trailing comma is removed, so [3, 7] builds "3 ,7 ," and returns "3 ,7
                // ", which SQL accepts.
                strIDS = strIDS.Remove((strIDS.Length - 1), 1);
            }
            return strIDS;
        }


        private enum transFilter
        {
            All,
            PostedToAccount,
            PostedToReservation,
            ChargesNotPosted,
            POS,
            Reservations,
            Conference,
            Accounts
        }
        /// <summary>
        /// Stored in each list row's Tag; the double-click handler casts it back and matches
        /// rebuilt rows by Tag reference.
        /// </summary>
        private struct TagStruct
        {
            public CashupTranType pType;
            public int AccountID;
            public string Description;
            public decimal Amount;
        }
    }
}
