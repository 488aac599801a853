/*
 * Finds users whose transactions are waiting for a cash-up, stamps those transactions with a new
 * cash-up number, and builds the summary, report and drill-down lists for open, closed and
 * consolidated cash-ups. Filters come from two builders: getNewCashupString for rows still open,
 * and getCashupStrInclAltered for a cash-up's own rows plus rows reversed into it. The section
 * loaders add posted or unposted rules to those filters, and all of them feed cashupDetails, which
 * reads its columns by fixed position. A cash-up runs PerformCashup, then DoCashUp, which numbers
 * the rows and records the float in one database transaction, then saveEmpCommTrans, which posts
 * commission expenses after the commit and stamps them with the same number. LoadCashUpTransNew
 * must run before PrintCashupTransSubItemData, because the drill-down reads the static lists and
 * category names that the load leaves behind, and other static fields pass per-query switches from
 * one method to the next.
 */
using SBase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using static BelraBex.Structs;

namespace BelraBex
{
    using static BelraBex.Enums;

    /// <summary>
    /// Builds the cash-up views and performs the cash-up itself. Report state is kept in static
    /// fields, so one report load overwrites the previous one, and concurrent loads share the same
    /// data.
    /// </summary>
    public class Cashup
    {
        #region Structs And Enums

        /// <summary>
        /// One selectable row in the list of users who have open transactions.
        /// </summary>
        public struct UsersModel
        {
            /// <summary>
            /// Read from the grouped SdTransactions.UserID column. LoadCashUpUsers adds an entry
            /// only when this value is positive, and GetCashupMessage uses only this field of each
            /// entry it is given.
            /// </summary>
            public int UserID { get; set; }
            public string Username { get; set; }
            /// <summary>
            /// LoadCashUpUsers never sets this, so every loaded entry starts as false.
            /// GetCashupMessage takes the UserID of every entry in its list whatever this flag
            /// holds, so the list passed to it must already hold only the chosen users.
            /// </summary>
            public bool UserSelected { get; set; }
        }

        /// <summary>
        /// One line of the summary or detailed transaction list. The first entry of a list carries
        /// only UserLabel and acts as its heading.
        /// </summary>
        public struct TransactionModel
        {
            /// <summary>
            /// On detail rows LoadCashupTransactions stores the user ID here, not a product or type
            /// ID. The heading row and most total rows leave it at 0.
            /// </summary>
            public int Tag { get; set; }
            public string Product { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Quantity as text. Only detail rows of products and levies set it; summary rows,
            /// expense and payment rows and all total rows leave it null.
            /// </summary>
            public string Qty { get; set; }
            /// <summary>
            /// In detail mode this is the single transaction's amount. In summary mode it is the
            /// whole type's total from getTransactionTotal, and on total rows it is the running sum
            /// of the block.
            /// </summary>
            public decimal Amount { get; set; }
            public bool CodeReturned { get; set; }
            public string UserLabel { get; set; }
            /// <summary>
            /// Detail rows use charges, expenses, payments or alteredtransactions, and each total
            /// row uses its matching total member. This field alone therefore tells total rows
            /// apart from detail rows.
            /// </summary>
            public tranType TransTypeID { get; set; }
        }

        /// <summary>
        /// One entry in the cash-up history list. Tag holds the cash-up number.
        /// </summary>
        public struct HistoryCashupModel
        {
            public int Tag { get; set; }
            public int UserID { get; set; }
            /// <summary>
            /// Cash-up number and date-time text, for example "12 - &lt;date and time&gt;", with "
            /// (Consolidated - 3)" appended when the cash-up is linked to consolidated number 3.
            /// </summary>
            public string CashupText { get; set; }
            public string UserName { get; set; }
        }

        /// <summary>
        /// ID goes back into LoadHistoryCashups as pUserIDSearch, where only a positive value adds
        /// a user condition. The -1 entry therefore searches across all users.
        /// </summary>
        public struct SearchUserComboModel
        {
            public int ID { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// Pairs a cash-up number with whether it is ticked for the cash-up.
        /// </summary>
        public struct cashupcheckModel
        {
            public bool doCashupChecked { get; set; }
            public int cashUpID { get; set; }
        }

        /// <summary>
        /// One row of the cash-on-hand grid. A blank value means that column has no denomination at
        /// this row.
        /// </summary>
        public struct CashOnHandModel
        {
            public string NotesValue { get; set; }
            public string CoinsValue { get; set; }
        }

        /// <summary>
        /// Everything the cash-up view needs: detail lists, heading rows, totals and the charge
        /// category names used to match heading tags.
        /// </summary>
        public class CashUpContentModel
        {
            /// <summary>
            /// Set to the static mDisplayItems object itself, not a copy. A later
            /// LoadCashUpTransNew call therefore changes the lists that an earlier model points to.
            /// </summary>
            public Cashup.DisplayData DropDownItems;
            /// <summary>
            /// Heading rows in display order: Sales and its category rows, Expenses, Returns when
            /// there are any, Revenue, Posted Sales and its category rows, Posted Expenses, Cash,
            /// Payout, Credit Card, Transfer, Other Total Payment, Total, Posted Payments,
            /// Gratuities, Posted Gratuities, Balance and Employee Commissions.
            /// </summary>
            public List<CashUpHeadingModel> HeaderRows;
            /// <summary>
            /// A copy of the totals struct made when the load finishes. Later changes to
            /// mReportTotals do not reach it.
            /// </summary>
            public Cashup.DisplayFinalTotal ReportTotals;
            /// <summary>
            /// Category names that got an unposted sub-heading, in the order they were first met.
            /// PrintCashupTransSubItemData matches heading descriptions against the static list
            /// these names come from.
            /// </summary>
            public List<string> ChargesCategoriesNames;
            /// <summary>
            /// Names of the posted category sub-headings, each stored with the prefix "Posted ",
            /// for example "Posted Food" for a category called Food.
            /// </summary>
            public List<string> ChargesPostedCategoriesNames;
        }

        /// <summary>
        /// Detail lists per report section. Sales, Expenses, Returns and Gratuities also hold their
        /// posted rows once LoadCashUpTransNew has run.
        /// </summary>
        public class DisplayData
        {
            public DataModel Sales;
            public DataModel Expenses;
            public DataModel Revenue;
            /// <summary>
            /// Posted charge rows only. The load also appends these same rows to Sales, so each
            /// posted row sits in both lists.
            /// </summary>
            public DataModel PostedSales;
            public DataModel PostedExpenses;
            /// <summary>
            /// Filled by the payment query with the cash type filter and the unposted flag. In
            /// unposted mode that query adds no tab, reservation or account condition.
            /// </summary>
            public DataModel Cash;
            public DataModel CreditCard;
            /// <summary>
            /// Has its own heading and total, but LoadCashUpTransNew leaves it out of the Total
            /// Payments sum.
            /// </summary>
            public DataModel Payout;
            public DataModel Transfer;
            public DataModel OtherTotalPayment;
            /// <summary>
            /// Posted payments of every type: rows with a real payment type on a POS tab that is
            /// tied to a reservation, an account or an external link.
            /// </summary>
            public DataModel PostedPayments;
            public DataModel Gratuities;
            public DataModel PostedGratuities;
            /// <summary>
            /// Commission expense rows. They are excluded from the Expenses query and are not added
            /// into Revenue or Balance.
            /// </summary>
            public DataModel EmployeeCommissions;
            public DataModel AlteredTransactions;
            public DataModel Returns;
            public DataModel PostedReturns;
        }

        /// <summary>
        /// Rows of one report section and their summed amount. Item is a reference, so copying the
        /// struct still shares the list.
        /// </summary>
        public struct DataModel
        {
            public List<TransCashupItem> Item { get; set; }
            /// <summary>
            /// For Sales, Expenses, Returns and Gratuities the load later adds the posted total, so
            /// this value then covers both the unposted and the posted rows.
            /// </summary>
            public decimal TotalAmount { get; set; }
            public Cashup.TransTagStruct tag;
        }

        /// <summary>
        /// One transaction row as displayed. Dates and IDs are already formatted as strings, and an
        /// empty string means no value.
        /// </summary>
        public struct TransCashupItem
        {
            /// <summary>
            /// DateCreated formatted with DateTime.ToString, so the date and time follow the
            /// current culture.
            /// </summary>
            public string CaptDate { get; set; }
            /// <summary>
            /// DateEffective shown as a long date, with the time part dropped.
            /// </summary>
            public string EffDate { get; set; }
            /// <summary>
            /// Text in yyyy/MM/dd form on payment rows, which request the bank date column. Every
            /// other section leaves it empty.
            /// </summary>
            public string BankDate { get; set; }
            /// <summary>
            /// Empty when the row has no positive reservation ID; otherwise the ID as text.
            /// </summary>
            public string ReservationID { get; set; }
            public int AccountID { get; set; }
            public string Table { get; set; }
            /// <summary>
            /// Text of the caller's own select column. Depending on which section built the row,
            /// this is the product name, expense type, payment type or change reason.
            /// </summary>
            public string ProductName { get; set; }
            public string DescriptionComments { get; set; }
            /// <summary>
            /// Already signed for display. Rows reversed into a viewed cash-up arrive negated, and
            /// section totals add these signed values.
            /// </summary>
            public decimal Amount { get; set; }
            public string ForexCurrSymbol { get; set; }
            public decimal ForexAmount { get; set; }
            /// <summary>
            /// Chosen in cashupDetails: "Casual Sale", the reservation contact, the POS tab name or
            /// the account name.
            /// </summary>
            public string Guest { get; set; }
            public string UserName { get; set; }
            /// <summary>
            /// Name of the charged-by user. For a row reversed into a cash-up that has no
            /// charged-by user, the owner's name is moved here from UserName.
            /// </summary>
            public string OriginalUser { get; set; }

            /// <summary>
            /// ID of one non-cancelled invoice linked to the transaction, or empty when there is
            /// none.
            /// </summary>
            public string Invoice { get; set; }
            public int TransactionID { get; set; }
            public string Font { get; set; }
            /// <summary>
            /// Set only by PrintCashupTransSubItemData, as a colour name such as Green, Orange,
            /// Purple, Blue or Red.
            /// </summary>
            public string ForeColor { get; set; }
            /// <summary>
            /// Set only by PrintCashupTransSubItemData, which builds a per-row Description from the
            /// heading description and the transaction ID.
            /// </summary>
            public Cashup.TransTagStruct Tag { get; set; }
            /// <summary>
            /// Product category name on charge rows, with "Levies" when the row has none. Every
            /// other section leaves it empty.
            /// </summary>
            public string Category { get; set; }
            /// <summary>
            /// Drives the red colour and the AlteredTransactions kind that
            /// PrintCashupTransSubItemData gives a row.
            /// </summary>
            public bool IsReversal { get; set; }
        }

        /// <summary>
        /// A heading row of the cash-up view. Tag.Description is the key
        /// PrintCashupTransSubItemData uses to find the detail rows under the heading.
        /// </summary>
        public struct CashUpHeadingModel
        {
            /// <summary>
            /// Heading rows blank every text field and use only Amount. Some headings, such as
            /// Revenue and Balance, also set DescriptionComments.
            /// </summary>
            public TransCashupItem Row;
            /// <summary>
            /// Colour name as text. Category, Levies, Revenue, Total and Balance headings leave it
            /// null.
            /// </summary>
            public string BackColor;
            public string ForeColor;
            public bool FontBold;
            /// <summary>
            /// Display text only. A Levies heading always reads "Levies", while its Tag.Description
            /// holds the key that the drill-down matches.
            /// </summary>
            public string Header;
            public Cashup.TransTagStruct Tag;
        }

        /// <summary>
        /// Turnover amounts for a user's open, not yet cashed-up transactions.
        /// </summary>
        public struct CashUpTurnoverModel
        {
            public decimal Cash;
            public decimal CreditCard;
            /// <summary>
            /// Filled from the PayoutPayments filter and kept apart from Cash.
            /// </summary>
            public decimal Payout;
            /// <summary>
            /// Uses the turnover variant of the other-payments filter, which excludes Corp_Account
            /// instead of the three account payment types.
            /// </summary>
            public decimal OtherPayments;
            /// <summary>
            /// From getClosedToAmount with isClosedToAcc false, which is the reservation side.
            /// </summary>
            public decimal ClosedToRes;
            /// <summary>
            /// From getClosedToAmount with isClosedToAcc true, which is the account side.
            /// </summary>
            public decimal ClosedToAcc;
        }

        /// <summary>
        /// Kind carried by heading and row tags. Headings use Charge, Expense, Payment or Returns,
        /// and drill-down rows switch to AlteredTransactions when reversed. Revenue and Balance
        /// leave pType unset, so they read as Charge, the enum's zero value.
        /// </summary>
        public enum CashupTranType
        {
            Charge,
            Expense,
            Payment,
            AlteredTransactions,
            Returns
        }

        /// <summary>
        /// Selects which part of the cash-up filter getNewCashupString builds. All ORs Active and
        /// Reversals together.
        /// </summary>
        private enum TranType
        {
            All,
            Active,
            Reversals
        }

        /// <summary>
        /// Identifies a heading or detail row. Description must match the text
        /// PrintCashupTransSubItemData compares against.
        /// </summary>
        public struct TransTagStruct
        {
            /// <summary>
            /// The Sales drill-down lists rows only when this is Charge. A reversed row's copy
            /// changes to AlteredTransactions.
            /// </summary>
            public CashupTranType pType;
            /// <summary>
            /// Left at 0 on headings. Each drill-down row carries the AccountID of its transaction.
            /// </summary>
            public int AccountID;
            public string Description;
        }

        /// <summary>
        /// Selects the payment-type filter used in cashupPayments.
        /// </summary>
        private enum paymentTranType
        {
            Cash,
            CreditCard,
            Transfer,
            OtherTotalPayments,
            PayoutPayments,
            /// <summary>
            /// Adds no payment type condition. Only the Posted Payments section uses it.
            /// </summary>
            AllPayments
        }

        /// <summary>
        /// Report totals. FloatReceived and CashDenomination are filled only when a closed cash-up
        /// is viewed.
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
            /// <summary>
            /// Cash, card, transfer and other payments together. Payout is not included.
            /// </summary>
            public decimal totalPayment;
            public decimal TotalPostedPayments;
            public decimal TotalGratuities;
            public decimal TotalPostedGratuities;
            public decimal TotalEmployeeCommissions;
            public decimal TotalBalance;
            public decimal TotalReturns;
            public decimal TotalPostedReturns;
            /// <summary>
            /// For a consolidated cash-up this is summed over all linked cash-up numbers.
            /// </summary>
            public decimal FloatReceived;
            public decimal CashDenomination;
            public decimal ShortOver;
            public decimal GrandTotal;
        }

        /// <summary>
        /// Row kinds used by LoadCashupTransactions and getTransactionTotal. Only charges, levies,
        /// payments, forex and expenses select a column in getTransactionTotal; the total members
        /// only label total rows.
        /// </summary>
        public enum tranType
        {
            charges,
            levies,
            payments,
            expenses,
            forex,
            alteredtransactions,
            totalgratuities,
            totalpayments,
            totalalteredtransactions,
            totalsales,
            totalexpenses
        }

        #endregion Structs And Enums

        #region Private Variables

        /// <summary>
        /// Shared detail lists of the most recent LoadCashUpTransNew call, read later by
        /// PrintCashupTransSubItemData.
        /// </summary>
        public static DisplayData mDisplayItems = new DisplayData();
        /// <summary>
        /// Scratch space for getLastRowsData, and afterwards the final totals of the last report.
        /// LoadCashUpTransNew clears the float fields before each read and overwrites the whole
        /// struct at the end.
        /// </summary>
        private static DisplayFinalTotal mReportTotals;
        /// <summary>
        /// Extra category column for the next cashupDetails query. Set by
        /// getChargeDataForCashUpView and cleared after each successful read.
        /// </summary>
        private static string mChargesCategoryString = "";
        /// <summary>
        /// Paired with mChargesCategoryString: cashupDetails reads the category at column 17 only
        /// when this flag and that string are both set.
        /// </summary>
        private static bool mAddChargesCategorySQL = false;
        /// <summary>
        /// Category names that have an unposted sub-heading. Each report load replaces this with a
        /// new list.
        /// </summary>
        private static List<string> mChargesCategoriesNames = new List<string>();
        /// <summary>
        /// Posted counterparts of the category names, each stored with the "Posted " prefix.
        /// </summary>
        private static List<string> mChargesPostedCategoriesNames = new List<string>();
        /// <summary>
        /// Cash-up numbers of the report being built. cashupDetails negates a row's amount when the
        /// row's Reversed_CashUpNumber is in this list.
        /// </summary>
        private static List<int> mCurrentCashUpIDs = new List<int>();

        #endregion Private Variables

        #region Public Methods

        /// <summary>
        /// Lists users with open, uncashed and unreversed transactions. One row per user, and rows
        /// with no positive user ID are skipped.
        /// </summary>
        public static List<UsersModel> LoadCashUpUsers()
        {
            List<UsersModel> lstUsers = new List<UsersModel>();

            try
            {
                // The name subquery yields "first last", and a missing part is replaced by an
                // empty string. The result is trimmed below, so one missing part leaves no stray
                // space.
                string lSql = "SELECT  SdTransactions.UserID," +
                    "(SELECT ISNULL(U.Firstname,'') + ' ' + ISNULL(U.Lastname,'') FROM SdUsers U WITH (NOLOCK) WHERE U.UserID = SdTransactions.UserID) " +
                    "FROM SdTransactions WITH (NOLOCK) " +
                    Cashup.getNewCashupString("WHERE", "SdTransactions", -1, Cashup.TranType.Active) +
                    " GROUP BY SdTransactions.UserID";
                // getNewCashupString with user -1 and Active matches the open rows of every
                // SdUsers user, and the GROUP BY leaves one row per user ID.
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            UsersModel usr = new UsersModel();
                            usr.UserID = Convert.ToInt32(lContext.SQLGetId(lReader, 0));
                            // Groups whose ID is not positive are dropped, so the list has one
                            // entry per user with a positive ID.
                            if (usr.UserID > 0)
                            {
                                usr.Username = lContext.SQLGetString(lReader, 1).Trim();
                                lstUsers.Add(usr);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception, so its cause is still
                // available to the caller.
                throw new Exception("Could not load Users", ex);
            }

            return lstUsers;
        }

        /// <summary>
        /// True when the user has open transactions or alterations that still need to be cashed up.
        /// </summary>
        public static bool CashupButtonEnabled(int pUserID)
        {
            try
            {
                // All combines the user's own open rows with cancelled rows he changed that still
                // wait for a reversal cash-up, so pending reversals alone enable the button. With
                // an empty table name every column is unqualified except Reversed_CashUpNumber,
                // which names SdTransactions, the table counted here.
                return Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, Cashup.TranType.All)) > 0;
            }
            catch (Exception ex)
            {
                throw new Exception("cashupbutton", ex);
            }
        }

        /// <summary>
        /// True when this cash-up has a row in SxConsCashup, the table that addConsolidatedID
        /// writes when linking a cash-up into a consolidated one.
        /// </summary>
        public static bool HasCashupNumber(int pCashupID)
        {
            return Utils.CountRows("SxConsCashup", "WHERE CashUpNumber=" + pCashupID.ToString()) > 0;
        }

        /// <summary>
        /// Returns the consolidated number that holds this cash-up, or -1 when none. If there are
        /// several rows, the last one read wins.
        /// </summary>
        public static int GetConsCashUpID(int pCashUpID)
        {
            int consID = -1;
            string lSql = "";

            try
            {
                lSql = "SELECT ConsCashUpNumber FROM SxConsCashup WHERE CashUpNumber=" + pCashUpID.ToString();

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            consID = lContext.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get IDs", ex);
            }
            return consID;
        }

        /// <summary>
        /// Builds a bracketed filter for transactions still waiting for a cash-up. pWhere is
        /// prefixed, so it can be WHERE, AND or empty. Active means the user's own rows with no
        /// cash-up number, not reversed and not cancelled. Reversals means cancelled rows whose
        /// Change_UserID is the user, whose original cash-up is already set and which are not yet
        /// reversed into a cash-up. A pUserID of 0 or less matches every user in SdUsers. Example
        /// for user 7, Active, no table: " WHERE ((UserID = 7 AND CashUpNumber IS NULL AND
        /// SdTransactions.Reversed_CashUpNumber IS NULL AND Cancel_TransactionID IS NULL))".
        /// </summary>
        private static string getNewCashupString(string pWhere, string pTableName, int pUserID, TranType pTranType = TranType.Active)
        {
            string strReturn = " " + pWhere + " (";

            if (pUserID > 0)
            {
                // Active rows need a NULL CashUpNumber, so once DoCashUp stamps them they drop out
                // of this group.
                if (pTranType == TranType.All || pTranType == TranType.Active)
                {
                    // Reversed_CashUpNumber is always qualified with SdTransactions whatever
                    // pTableName is. The query must therefore expose the table under that name and
                    // not under an alias.
                    strReturn += "(" + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "UserID = " + pUserID.ToString() +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "CashUpNumber IS NULL" +
                        " AND SdTransactions.Reversed_CashUpNumber IS NULL" +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Cancel_TransactionID IS NULL)";
                }

                if (pTranType == TranType.All)
                {
                    // For All, the two groups are ORed. The outer bracket added at the start and
                    // end keeps the OR from escaping any AND written before the filter.
                    strReturn += " OR ";
                }

                if (pTranType == TranType.All || pTranType == TranType.Reversals)
                {
                    // Example for user 7, Reversals, table SdTransactions: " WHERE
                    // ((SdTransactions.Change_UserID = 7 AND SdTransactions.CashUpNumber IS NOT
                    // NULL AND SdTransactions.Reversed_CashUpNumber IS NULL AND
                    // SdTransactions.Cancel_TransactionID IS NOT NULL))".
                    strReturn += "(" +
                        (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Change_UserID = " + pUserID.ToString()
                        + " AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "CashUpNumber IS NOT NULL " +
                        "AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Cancel_TransactionID IS NOT NULL)";
                }
            }
            else
            {
                // The SdUsers subquery limits the match to user IDs found there. Under SQL null
                // rules, a row with a NULL UserID fails IN and is not matched.
                if (pTranType == TranType.All || pTranType == TranType.Active)
                {
                    strReturn += "(" + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK))" +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "CashUpNumber IS NULL" +
                        " AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Cancel_TransactionID IS NULL)";
                }

                if (pTranType == TranType.All)
                {
                    strReturn += " OR ";
                }

                // The reversal group for all users matches the cancelled row on Change_UserID, the
                // user who changed it, not on the user who created it.
                if (pTranType == TranType.All || pTranType == TranType.Reversals)
                {
                    strReturn += "(" + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Change_UserID IN (SELECT U2.UserID FROM SdUsers U2 WITH (NOLOCK))" +
                        " AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "CashUpNumber IS NOT NULL" +
                        " AND SdTransactions.Reversed_CashUpNumber IS NULL AND " + (string.IsNullOrEmpty(pTableName) ? "" : (pTableName + ".")) + "Cancel_TransactionID IS NOT NULL)";
                }
            }

            // Closes the bracket opened with pWhere. With neither branch taken, the result would
            // be the empty "()".
            strReturn += ")";

            return strReturn;
        }

        /// <summary>
        /// For a plain cash-up the user is read from its transactions, and for a consolidated one
        /// from SxConsCashup. If several rows come back, the last one read wins.
        /// </summary>
        public static int GetUserID(int pCashUpID, bool pConsolidated)
        {
            // Returned unchanged when the query finds no row.
            int userID = -1;
            string lSql = "";

            try
            {
                // Consolidated rows store, in CashUp_UserID, the active user that
                // addConsolidatedID recorded.
                if (pConsolidated)
                {
                    lSql = "SELECT CashUp_UserID FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
                }
                else
                {
                    // DISTINCT gives one row for each user who owns rows under this number.
                    lSql = "SELECT DISTINCT(UserID) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString();
                }
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            userID = lContext.SQLGetId(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get user", ex);
            }

            return userID;
        }

        /// <summary>
        /// Builds the summary or detailed list for one user. pCashUpID of 0 or less means the open
        /// transactions. pExcludeCheckBox limits the list to gratuities and payments. The detail
        /// flag adds per-row Amount and Quantity columns, which are read at positions 3 and 4. The
        /// summary flag groups by type and totals each group with getTransactionTotal.
        /// </summary>
        public static List<TransactionModel> LoadCashupTransactions(int pUserID, int pCashUpID, bool pExcludeCheckBox, bool pDetailRadioButton, bool pSummaryRadioButton)
        {
            decimal tmpAmount = 0;
            // Running sums, one per block. Each one is written into the total row that closes its
            // block.
            decimal totalOtherPmt = 0;
            decimal totalexpense = 0;
            decimal totalcharge = 0;
            decimal totalalterations = 0;
            // Employee commission expenses are left out of the expense block, so commissions
            // posted at cash-up do not show as ordinary expenses.
            string ExpenseTypesToBeIgnored = " AND SdTransactions.ExpenseTypeID NOT IN (" + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf).ToString() + ")";
            string addHeadingToList;
            string lSql = "";
            List<TransactionModel> transactionRows = new List<TransactionModel>();

            // With no user, or with no open transactions and no cash-up number, an empty list is
            // returned, without even a heading.
            if (pUserID <= 0)
            {
                return transactionRows;
            }
            // Active excludes reversals, so a user whose only pending work is reversals also gets
            // an empty list in open mode.
            if (pCashUpID <= 0 && Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, TranType.Active)) <= 0)
            {
                return transactionRows;
            }

            if (pCashUpID > 0)
            {
                // A closed cash-up heading reads, for example, "Cash-up 12 - <short date> - <user
                // name>". The date comes from GetCashUpDate with consolidated false.
                addHeadingToList = "Cash-up " + pCashUpID.ToString() + " - " + GetCashUpDate(pCashUpID, false).ToShortDateString() + " - " + SdlCache.UserDisplayName(pUserID);
            }
            else
            {
                // Open mode has no number or date, for example "Cash-up <user name>".
                addHeadingToList = "Cash-up " + SdlCache.UserDisplayName(pUserID);
            }

            // The first entry only carries the heading text in UserLabel.
            TransactionModel trans = new TransactionModel();
            trans.UserLabel = addHeadingToList;
            transactionRows.Add(trans);

            try
            {
                if (pExcludeCheckBox)
                {
                    // In exclude mode only gratuity expenses are listed, followed by their own
                    // total row.
                    lSql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" + (pDetailRadioButton ? ",SdTransactions.Amount" : "") + " FROM SdTransactions " +
                        "INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                        "WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN (" + ((int)SdlCache.ExpenseTypeConsts.Gratuities).ToString() + ")";
                    // A closed cash-up is filtered by its number alone, with no user condition,
                    // while open mode uses the user's Active filter. Every block below follows the
                    // same rule.
                    if (pCashUpID > 0)
                    {
                        lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    }
                    else
                    {
                        lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
                    }

                    // The detail and summary flags must not both be true, because the Amount
                    // column added by the detail flag is not part of this GROUP BY.
                    if (pSummaryRadioButton)
                    {
                        lSql += " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
                    }

                    using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        lContext.CreateCommand(lSql);
                        using (DbDataReader lReaderExpense = lContext.ExecuteReader())
                        {
                            while (lReaderExpense.Read())
                            {
                                trans = new TransactionModel();

                                if (pDetailRadioButton)
                                {
                                    // Column 3 exists only because the detail flag added
                                    // SdTransactions.Amount to the select list.
                                    tmpAmount = lContext.SQLGetDecimal(lReaderExpense, 3);
                                }
                                else
                                {
                                    // In summary mode the row carries only the type ID, so the
                                    // amount is summed again per expense type with the same
                                    // cash-up filter.
                                    tmpAmount = getTransactionTotal(tranType.expenses, pCashUpID, lContext.SQLGetId(lReaderExpense, 0), pUserID);
                                }

                                trans.Product = lContext.SQLGetString(lReaderExpense, 1).Trim();
                                trans.Description = lContext.SQLGetString(lReaderExpense, 2).Trim();
                                trans.Amount = tmpAmount;
                                trans.Tag = pUserID;
                                trans.TransTypeID = tranType.expenses;
                                transactionRows.Add(trans);

                                // The gratuity total adds each listed amount. In summary mode it
                                // is therefore the sum of the per-type totals.
                                totalexpense += tmpAmount;
                            }

                            trans = new TransactionModel();

                            trans.Product = "Expenses";
                            trans.Description = "Total Gratuities";
                            trans.Amount = totalexpense;
                            trans.TransTypeID = tranType.totalgratuities;
                            transactionRows.Add(trans);
                        }
                    }
                }
                else
                {
                    // Product block. The INNER JOIN keeps only rows whose ProductID matches
                    // SdlProducts, so levies and expenses are left to the later queries.
                    lSql = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description" + (pDetailRadioButton ? ",SdTransactions.Amount,SdTransactions.Quantity" : "") + " FROM SdTransactions " +
                        "INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID WHERE SdTransactions.ProductID IS NOT NULL";
                    if (pCashUpID > 0)
                    {
                        lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    }
                    else
                    {
                        lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
                    }

                    if (pSummaryRadioButton)
                    {
                        lSql += " GROUP BY SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description";
                    }

                    using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        lContext.CreateCommand(lSql);
                        using (DbDataReader lReaderProduct = lContext.ExecuteReader())
                        {
                            while (lReaderProduct.Read())
                            {
                                trans = new TransactionModel();

                                if (pDetailRadioButton)
                                {
                                    tmpAmount = lContext.SQLGetDecimal(lReaderProduct, 3);
                                }
                                else
                                {
                                    // In summary mode each product row costs one more query, so a
                                    // summary list of N products runs N + 1 queries.
                                    tmpAmount = getTransactionTotal(tranType.charges, pCashUpID, lContext.SQLGetId(lReaderProduct, 0), pUserID);
                                }

                                trans.Product = lContext.SQLGetString(lReaderProduct, 1).Trim();
                                trans.Description = lContext.SQLGetString(lReaderProduct, 2).Trim();
                                if (pDetailRadioButton)
                                {
                                    // Quantity is read as a 16-bit integer and exists only in
                                    // detail mode, where it is column 4.
                                    trans.Qty = lReaderProduct.GetInt16(4).ToString();
                                }
                                trans.Amount = tmpAmount;
                                trans.Tag = pUserID;
                                trans.TransTypeID = tranType.charges;
                                transactionRows.Add(trans);
                                totalcharge += tmpAmount;
                            }
                        }
                    }
                    // Levy block, shaped like the product block. Its rows follow the products and
                    // share the Total Sales row that closes this block.
                    lSql = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description" + (pDetailRadioButton ? ",SdTransactions.Amount,SdTransactions.Quantity" : "") + " FROM SdTransactions " +
                        "INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID WHERE SdTransactions.LevyID IS NOT NULL";
                    if (pCashUpID > 0)
                    {
                        lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    }
                    else
                    {
                        lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
                    }

                    if (pSummaryRadioButton)
                    {
                        lSql += " GROUP BY SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description";
                    }

                    using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        lContext.CreateCommand(lSql);
                        using (DbDataReader lReaderLevy = lContext.ExecuteReader())
                        {
                            while (lReaderLevy.Read())
                            {
                                trans = new TransactionModel();

                                if (pDetailRadioButton)
                                {
                                    tmpAmount = lContext.SQLGetDecimal(lReaderLevy, 3);
                                }
                                else
                                {
                                    tmpAmount = getTransactionTotal(tranType.levies, pCashUpID, lContext.SQLGetId(lReaderLevy, 0), pUserID);
                                }

                                trans.Product = lContext.SQLGetString(lReaderLevy, 1).Trim();
                                trans.Description = lContext.SQLGetString(lReaderLevy, 2).Trim();
                                if (pDetailRadioButton)
                                {
                                    trans.Qty = lReaderLevy.GetInt16(4).ToString();
                                }
                                trans.Amount = tmpAmount;
                                trans.Tag = pUserID;
                                // Levies are tagged as charges on purpose. They count toward the
                                // same Total Sales as products.
                                trans.TransTypeID = tranType.charges;
                                transactionRows.Add(trans);
                                totalcharge += tmpAmount;
                            }

                            trans = new TransactionModel();
                            trans.Product = "Sales";
                            trans.Description = "Total Sales ";
                            trans.Amount = totalcharge;
                            trans.TransTypeID = tranType.totalsales;
                            transactionRows.Add(trans);
                        }
                    }

                    // Ordinary expenses. Payment-like expense types are left to the payment block
                    // and commission types are removed by ExpenseTypesToBeIgnored. Gratuities are
                    // not excluded here, while the report view's expense section excludes them.
                    lSql = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description" + (pDetailRadioButton ? ",SdTransactions.Amount" : "") + " FROM SdTransactions " +
                        "INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                        "WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + SdlCache.GetExpensePayments() + ExpenseTypesToBeIgnored;
                    if (pCashUpID > 0)
                    {
                        lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                    }
                    else
                    {
                        lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
                    }

                    if (pSummaryRadioButton)
                    {
                        lSql += " GROUP BY SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";
                    }

                    using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                    {
                        lContext.CreateCommand(lSql);
                        using (DbDataReader lReaderExpense = lContext.ExecuteReader())
                        {
                            while (lReaderExpense.Read())
                            {
                                trans = new TransactionModel();

                                if (pDetailRadioButton)
                                {
                                    tmpAmount = lContext.SQLGetDecimal(lReaderExpense, 3);
                                }
                                else
                                {
                                    tmpAmount = getTransactionTotal(tranType.expenses, pCashUpID, lContext.SQLGetId(lReaderExpense, 0), pUserID);
                                }

                                trans.Product = lContext.SQLGetString(lReaderExpense, 1).Trim();
                                trans.Description = lContext.SQLGetString(lReaderExpense, 2).Trim();
                                trans.Amount = tmpAmount;
                                trans.Tag = pUserID;
                                trans.TransTypeID = tranType.expenses;
                                transactionRows.Add(trans);
                                // totalexpense starts at 0 in this branch, because only the
                                // exclude branch adds gratuities to it. Total Expenses therefore
                                // holds ordinary expenses only.
                                totalexpense += tmpAmount;
                            }

                            trans = new TransactionModel();
                            trans.Product = "Expenses";
                            trans.Description = "Total Expenses ";
                            trans.Amount = totalexpense;
                            trans.TransTypeID = tranType.totalexpenses;
                            transactionRows.Add(trans);
                        }
                    }
                }

                // Payment rows come from payment types plus the expense types that count as
                // payments. The name and description come from whichever of the two joins matched.
                lSql = "SELECT SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID, isnull(SdlPaymentTypes.Name,SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description) FROM SdTransactions " +
                        "LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID " +
                        "LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                        "WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))";

                if (pCashUpID > 0)
                {
                    lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
                }
                else
                {
                    lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
                }
                // Grouping by both type IDs and both sets of names gives one row per payment type
                // and one per payment-like expense type. These rows are grouped whether or not the
                // detail flag is set.
                lSql += " GROUP BY SdTransactions.PaymentTypeID, SdlPaymentTypes.Name, SdlPaymentTypes.Description" +
                    ", SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description";

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReaderPayment = lContext.ExecuteReader())
                    {
                        while (lReaderPayment.Read())
                        {
                            trans = new TransactionModel();
                            int PaymentTypeID = lContext.SQLGetId(lReaderPayment, 0);
                            int ExpenseTypeID = lContext.SQLGetId(lReaderPayment, 1);

                            // A positive payment type ID means a payment row. Otherwise the row
                            // comes from an expense type that counts as a payment, and it is
                            // totalled as an expense.
                            if (PaymentTypeID > 0)
                            {
                                tmpAmount = getTransactionTotal(tranType.payments, pCashUpID, PaymentTypeID, pUserID);
                            }
                            else
                            {
                                tmpAmount = getTransactionTotal(tranType.expenses, pCashUpID, ExpenseTypeID, pUserID);
                            }

                            trans.Product = lContext.SQLGetString(lReaderPayment, 2).Trim();
                            trans.Description = lContext.SQLGetString(lReaderPayment, 3).Trim();
                            trans.Amount = tmpAmount;
                            trans.Tag = pUserID;
                            // Both kinds are tagged as payments, so expense-based payment rows
                            // count toward Total Payments Received.
                            trans.TransTypeID = tranType.payments;
                            transactionRows.Add(trans);
                            totalOtherPmt += tmpAmount;
                        }

                        trans = new TransactionModel();

                        trans.Product = "Payments";
                        trans.Description = "Total Payments Received";
                        trans.Amount = totalOtherPmt;
                        trans.TransTypeID = tranType.totalpayments;
                        transactionRows.Add(trans);
                    }
                }

                // Altered transactions are summed as one value. For a closed cash-up this is the
                // rows reversed into it, otherwise the user's pending reversals.
                lSql = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";

                // A closed cash-up sums the rows whose Reversed_CashUpNumber is this number,
                // whoever changed them.
                if (pCashUpID > 0)
                {
                    lSql += " WHERE SdTransactions.Reversed_CashUpNumber = " + pCashUpID.ToString();
                }
                else
                {
                    // Open mode uses the Reversals filter: the user's cancelled rows that sit in
                    // an earlier cash-up and have not yet been reversed into one.
                    lSql += getNewCashupString("WHERE", "SdTransactions", pUserID, TranType.Reversals);
                }

                if (pExcludeCheckBox)
                {
                    // Appended after the bracketed filter, so it narrows the whole filter.
                    lSql += " AND SdTransactions.PaymentTypeID IS NOT NULL";
                }

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReaderAltered = lContext.ExecuteReader())
                    {
                        // SUM without GROUP BY always returns exactly one row, so this loop body
                        // runs once.
                        while (lReaderAltered.Read())
                        {
                            trans = new TransactionModel();
                            tmpAmount = lContext.SQLGetDecimal(lReaderAltered, 0);
                            // SUM over no rows returns NULL, which is read as zero here, so no
                            // detail row is added.
                            if (tmpAmount != 0)
                            {
                                trans.Product = "Altered Transactions";
                                trans.Description = "";
                                trans.Amount = tmpAmount;
                                trans.Tag = pUserID;
                                trans.TransTypeID = tranType.alteredtransactions;
                                transactionRows.Add(trans);
                                totalalterations += tmpAmount;
                            }
                        }

                        // The total row is always added, even when no altered amount was found.
                        trans.Product = "Altered Transactions";
                        trans.Description = "Total Altered Transactions";
                        trans.Amount = totalalterations;
                        trans.TransTypeID = tranType.totalalteredtransactions;
                        // TransactionModel is a struct, so changing trans does not alter the
                        // detail row already in the list. trans is the value built in the loop, so
                        // the total row keeps Tag equal to the user ID when an altered amount was
                        // found, and 0 otherwise.
                        transactionRows.Add(trans);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load transactions", ex);
            }

            return transactionRows;
        }

        /// <summary>
        /// Sums Amount for one product, levy, payment type or expense type, under either the
        /// cash-up number or the open filter. For forex, ForexAmount is summed by currency. A type
        /// not handled by the switch leaves the SQL starting with the filter only.
        /// </summary>
        private static decimal getTransactionTotal(tranType pType, int pCashUpID, int pTypeID, int pUserID)
        {
            string lSql = "";
            decimal discount = 0;

            // Each case ends its SQL with a WHERE on one type column, so the cash-up filter below
            // can start with AND.
            switch (pType)
            {
                case tranType.charges:
                    lSql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ProductID=" + pTypeID.ToString();
                    break;

                case tranType.levies:
                    lSql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.LevyID=" + pTypeID.ToString();
                    break;

                case tranType.payments:
                    lSql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.PaymentTypeID=" + pTypeID.ToString();
                    break;

                case tranType.forex:
                    lSql = "SELECT sum(SdTransactions.ForexAmount) FROM SdTransactions WHERE SdTransactions.ForexCurrencyID=" + pTypeID.ToString();
                    break;

                case tranType.expenses:
                    lSql = "SELECT sum(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ExpenseTypeID=" + pTypeID.ToString();
                    break;
            }

            // A closed cash-up total uses its number with no user condition. The open filter ties
            // the total to pUserID.
            if (pCashUpID > 0)
            {
                lSql += " AND SdTransactions.CashUpNumber=" + pCashUpID.ToString();
            }
            else
            {
                lSql += getNewCashupString("AND", "SdTransactions", pUserID, TranType.Active);
            }

            try
            {
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            discount = lContext.SQLGetDecimal(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get Cash-up transactions", ex);
            }

            return discount;
        }

        /// <summary>
        /// Date of a cash-up or of a consolidated cash-up. It defaults to the current time when no
        /// row is found.
        /// </summary>
        public static DateTime GetCashUpDate(int pCashUpID, bool consolidated)
        {
            DateTime cashupDate = DateTime.Now;
            string lSql = "";

            try
            {
                if (consolidated)
                {
                    lSql = "SELECT DateCashedUp FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
                }
                else
                {
                    // The batch in DoCashUp gives every row one @DateCashedUp value, and
                    // saveEmpCommTrans copies that date onto the rows it adds. Rows of one cash-up
                    // therefore share a date.
                    lSql = "SELECT DISTINCT(DateCashedUp) FROM SdTransactions WHERE CashUpNumber=" + pCashUpID.ToString();
                }

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // When several distinct dates come back, the last one read is
                            // returned.
                            cashupDate = lContext.SQLGetDateTime(lReader, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get date", ex);
            }

            return cashupDate;
        }

        /// <summary>
        /// Lists past cash-ups, newest number first, each labelled with its consolidated number if
        /// it has one. pIgnore returns an empty list without querying.
        /// </summary>
        public static List<HistoryCashupModel> LoadHistoryCashups(bool pIgnore, int pCashUpSearchID,
            int pUserIDSearch, DateTime pFromDate, DateTime pToDate)
        {
            List<HistoryCashupModel> historyCashups = new List<HistoryCashupModel>();
            if (pIgnore)
            {
                return historyCashups;
            }

            int cashupNr = -1;
            int tmpUserId = -1;
            int tmpConsNr = -1;
            string lSql = "";
            string addStrToCashUpList = "";
            string tmpUserName = "";

            try
            {
                // DISTINCT covers the whole row, so a cash-up is listed once for each user and
                // date among its rows. The subquery adds a consolidated number, using TOP 1 in
                // case the cash-up was linked more than once.
                lSql = "SELECT DISTINCT(CashUpNumber),DateCashedUp,UserID," +
                    "(SELECT TOP 1 SxConsCashup.ConsCashUpNumber FROM SxConsCashup (NOLOCK) WHERE SxConsCashup.CashUpNumber=SdTransactions.CashUpNumber) "
                    + "FROM SdTransactions (NOLOCK) WHERE " +
                    "CashUpNumber IS NOT NULL";
                // A number search ignores the date range and the user filter.
                if (pCashUpSearchID > 0)
                {
                    lSql += " AND CashUpNumber LIKE '" + SBase.Utils.SQLSetIdParm(pCashUpSearchID)?.ToString() + "'";
                }
                else
                {
                    // The date range binds to @FromDate and @ToDate, which are added below. A
                    // positive pUserIDSearch adds an exact match on UserID.
                    lSql += " AND DateCashedUp>=@FromDate AND DateCashedUp<=@ToDate " + (pCashUpSearchID > 0 ? " AND CashUpNumber LIKE '" + SBase.Utils.SQLSetIdParm(pCashUpSearchID)?.ToString() + "'" : "") +
                        (pUserIDSearch > 0 ? " AND UserID=" + SBase.Utils.SQLSetIdStr(pUserIDSearch) : "");
                }

                lSql += " ORDER BY CashUpNumber DESC";

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    // Both date parameters are added even for a number search, where the SQL does
                    // not use them.
                    lContext.AddParameter("@FromDate", DbType.DateTime, pFromDate, ParameterDirection.Input);
                    // The To date is pushed to one second before the next midnight, so that whole
                    // day is included. Example: a To date at midnight becomes 23:59:59 of the same
                    // day.
                    lContext.AddParameter("@ToDate", DbType.DateTime, pToDate.AddDays(1).AddSeconds(-1), ParameterDirection.Input);
                    // A timeout of 0 lets the history query run without a time limit.
                    lContext.SetCommandTimeout(0);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            HistoryCashupModel cashup = new HistoryCashupModel();
                            cashupNr = lContext.SQLGetId(lReader, 0);
                            // The date part uses DateTime.ToString, so its format follows the
                            // current culture.
                            addStrToCashUpList = cashupNr.ToString() + " - " + lContext.SQLGetDateTime(lReader, 1).ToString().Trim();
                            tmpUserId = lContext.SQLGetId(lReader, 2);

                            // Column 3 is the consolidated number or NULL. Only a positive value
                            // adds the suffix.
                            tmpConsNr = lContext.SQLGetId(lReader, 3);

                            if (tmpConsNr > 0)
                            {
                                addStrToCashUpList = addStrToCashUpList + " (Consolidated - " + tmpConsNr.ToString() + ")";
                            }

                            tmpUserName = "";
                            // The user name comes from the cached user list. A user missing from
                            // the cache leaves UserID at 0 and the name empty.
                            foreach (var user in SdlCache.Users)
                            {
                                if (user.UserID == tmpUserId)
                                {
                                    cashup.UserID = user.UserID;
                                    tmpUserName = SdlCache.UserDisplayName(user);
                                    break;
                                }
                            }

                            cashup.CashupText = addStrToCashUpList;
                            cashup.UserName = tmpUserName.Trim();
                            cashup.Tag = cashupNr;
                            historyCashups.Add(cashup);
                        }
                    }
                }

                return historyCashups;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load history", ex);
            }
        }

        /// <summary>
        /// User filter for the history search. The first entry, ID -1, stands for all users.
        /// </summary>
        public static List<SearchUserComboModel> loadCashupSearchUserComboBox()
        {
            List<SearchUserComboModel> model = new List<SearchUserComboModel>();
            SearchUserComboModel mod = new SearchUserComboModel();
            mod.ID = -1;
            mod.Description = "< ALL >";
            model.Add(mod);
            // Every cached user is listed, in cache order. Names are not trimmed, so an empty
            // first name leaves a leading space.
            foreach (var user in SdlCache.Users)
            {
                mod = new SearchUserComboModel();
                mod.ID = user.UserID;
                mod.Description = user.Firstname + " " + user.Lastname;
                model.Add(mod);
            }

            return model;
        }

        /// <summary>
        /// Works out which users will be cashed up and builds the confirmation text. An empty
        /// MessageText means no confirmation was built.
        /// </summary>
        public static CashUpResponseStruct GetCashupMessage(List<UsersModel> pUsersSelected
            , bool pSingleUser, int pActiveUserID, int pUserID)
        {
            try
            {
                List<int> lUserIDs = new List<int>();
                // Result is true on every return path and ID echoes pUserID, so neither field
                // signals a refusal.
                CashUpResponseStruct lReturn = new CashUpResponseStruct()
                {
                    ID = pUserID,
                    UserIDs = lUserIDs,
                    Result = true,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };

                //get list of user ids valid and able to cashup..
                //if multi user.. must check each user
                if (!pSingleUser && pUsersSelected.Count > 0)
                {
                    // In multi-user mode, only selected users with pending transactions or pending
                    // reversals are kept.
                    for (int x = 0; x < pUsersSelected.Count; x++)
                    {
                        if (Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "",
                            pUsersSelected[x].UserID, Cashup.TranType.All)) > 0)
                        {
                            lUserIDs.Add(pUsersSelected[x].UserID);
                            lReturn.UserIDs = lUserIDs;
                        }
                    }
                }

                //if single user input.. add user to the list of users to be cashup..
                if (pUserID > 0 && SdlCache.ListIsNullOrEmpty(lUserIDs))
                {
                    // Single-user mode, or a multi-user selection where nobody qualified, falls
                    // back to pUserID without checking for open rows.
                    lUserIDs.Add(pUserID);
                    lReturn.UserIDs = lUserIDs;
                }

                //build confirmation message..
                if (lUserIDs.Count > 0)
                {
                    List<string> lUserNames = new List<string>();
                    bool lOtherUsers = false;

                    if (lUserIDs.Count > 1)
                    {
                        // Cashing up more than one user, or a user other than the active one,
                        // needs permission 301. Without it the method returns with no message
                        // text.
                        if (!SdlCache.UserMayExecute(pActiveUserID, 301))
                        {
                            return lReturn;
                        }
                        lOtherUsers = true;
                    }

                    for (int x = 0; x < lUserIDs.Count; x++)
                    {
                        // With a single ID, permission 301 is checked only when that user is not
                        // the active one. lOtherUsers then stops the check from repeating.
                        if (!lOtherUsers && lUserIDs[x] != pActiveUserID)
                        {
                            if (!SdlCache.UserMayExecute(pActiveUserID, 301))
                            {
                                return lReturn;
                            }
                            lOtherUsers = true;
                        }

                        lUserNames.Add(SdlCache.UserDisplayName(lUserIDs[x]));
                    }

                    string lNames = string.Empty;

                    if (lUserNames.Count == 1)
                    {
                        // With one user the text is the singular heading, a line break and that
                        // user's name. With several users, each name gets its own line after the
                        // plural heading.
                        lNames = "The following user will now be cashed-up:" + "\r\n" + lUserNames[0];
                    }
                    else if (lUserNames.Count > 1)
                    {
                        lNames = "The following users will now be cashed-up:";
                        for (int y = 0; y < lUserNames.Count; y++)
                        {
                            lNames = lNames + "\r\n" + lUserNames[y];
                        }
                    }
                    else
                    {
                        return lReturn;
                    }

                    // MessageText is set only here. Every earlier return therefore hands back an
                    // empty message, even when UserIDs already holds users.
                    lReturn.MessageText = lNames + "\r\n\r\nNOTE: Once action is performed it cannot be reversed.";
                }

                return lReturn;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cashes up pUserID on behalf of pActiveUserID. Cashing up another user requires
        /// permission 301. Open POS tabs block the cash-up.
        /// </summary>
        public static ResponseStruct PerformCashup(int pActiveUserID, int pUserID, decimal pTotalCashOnHand)
        {
            try
            {
                ResponseStruct lReturn = new ResponseStruct()
                {
                    ID = -1,
                    Result = false,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };
                int lCashUpID = -1;

                // Cashing up oneself needs no permission at all. The 301 check runs only when
                // pUserID differs from the active user.
                if (pUserID != pActiveUserID && !SdlCache.UserMayExecute(pActiveUserID, 301))
                {
                    lReturn.Result = false;
                    lReturn.MessageText = "User May not Procceed Cashups";
                    lReturn.CaptionText = "User May not Procceed Cashups";
                    return lReturn;
                }

                // A user with open POS tables cannot be cashed up, so tabs are closed first.
                if (Utils.CountRows("SdPOSTabs", "WHERE UserID=" + SBase.Utils.SQLSetIdParm(pUserID)?.ToString() +
                    " AND Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false)) > 0)
                {
                    lReturn.MessageText = SdlCache.UserDisplayName(pUserID)
                        + "has open tables in POS.\nPlease close the tables before continuing.";
                    lReturn.CaptionText = "Please Close Open tables in pos";
                    lReturn.MessageText = "Please Close Open tables in pos";
                    lReturn.Result = false;
                    return lReturn;
                }

                // DoCashUp reports failure only through its return value. Errors inside it are
                // logged and do not reach the catch block below.
                if (DoCashUp(pUserID, pTotalCashOnHand, out lCashUpID))
                {
                    // Logged under the active user's ID, with the cashed-up user's display name in
                    // the text.
                    SdlActivityLog.AddActivity("User cashed up: " + SdlCache.UserDisplayName(pUserID),
                        Enums.ActivityCategory.System, -1, pActiveUserID);
                    lReturn.Result = true;
                    lReturn.ID = lCashUpID;
                    lReturn.MessageText = "User Successfully Cashed Up";
                }
                // Logged on both outcomes. After a failed DoCashUp the message is empty, Result is
                // false and ID is still -1.
                Utils.WriteLog(lReturn.MessageText, Utils.LogType.Trace);
                return lReturn;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                throw ex;
            }
        }

        /// <summary>
        /// Stamps all of the user's open transactions with a new cash-up number and marks pending
        /// reversals with it. It also records the float when the user has float control, then posts
        /// commissions. Returns false without throwing on any error.
        /// </summary>
        public static bool DoCashUp(int pUserID, decimal pTotalCashOnHand, out int pCashUpID)
        {
            // Declared before the try so that the catch can reach it for Rollback.
            DbTransaction trans = null;
            bool result = false;
            pCashUpID = -1;

            if (pUserID <= 0)
            {
                return result;
            }
            // pCashUpID was just set to -1, so only the open-transaction count decides here. The
            // method stops when there is nothing to cash up.
            if (pCashUpID <= 0 && SBase.Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, TranType.Active)) <= 0)
            {
                return result;
            }

            try
            {
                string lSql;
                // The cached user supplies the float settings. The filters below use its UserID
                // rather than pUserID.
                SdlUser lUser = SdlCache.GetUserFromUserID(pUserID);

                decimal lTotalCashOnHand = 0;
                // The counted cash is stored only for users under float control. Other users
                // record 0.
                if (lUser.FloatControl)
                {
                    lTotalCashOnHand = pTotalCashOnHand;
                    Utils.WriteLog(lTotalCashOnHand.ToString(), Utils.LogType.Trace);
                }

                // The new number is the highest existing cash-up number plus one, or 1 when none
                // exists. It is worked out inside the same batch as the updates that use it.
                lSql = " Declare @LatestCashupID int = (SELECT ISNULL(MAX(T.CashUpNumber + 1), 1) FROM SdTransactions T)";
                // The UPDATE names SdTransactions directly, which the filter's qualified
                // Reversed_CashUpNumber needs. The other filter columns are left unqualified
                // because the table name passed is empty.
                lSql += " UPDATE SdTransactions SET CashUpNumber=@LatestCashupID,DateCashedUp=@DateCashedUp"
                    + Cashup.getNewCashupString("WHERE", "", lUser.UserID, TranType.Active) + ";";

                // Reversals are tagged in Reversed_CashUpNumber so the new cash-up shows them.
                // Their own CashUpNumber is left unchanged.
                lSql += " UPDATE SdTransactions SET Reversed_CashUpNumber=@LatestCashupID"
                    + Cashup.getNewCashupString("WHERE", "", lUser.UserID, TranType.Reversals) + ";";

                if (lUser.FloatControl)
                {
                    // A float amount that is not positive is stored as 0. The sequence value is
                    // fetched while the SQL text is built, before the transaction starts.
                    lSql += " INSERT INTO SXCashUps ( LinkID, CashUpNumber, FloatReceived, Total ) VALUES ( " +
                         SdlSequence.GetNextValue("SXCashUps").ToString() + ", @LatestCashupID" +
                        ", " + (lUser.FloatAmount > 0 ? lUser.FloatAmount : 0).ToString(CultureInfo.InvariantCulture) + ", " + lTotalCashOnHand.ToString(CultureInfo.InvariantCulture) + ");";
                }

                // The final SELECT returns the number used, which becomes pCashUpID.
                lSql += " SELECT @LatestCashupID";
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    trans = lContext.BeginTransaction();
                    lContext.CreateCommand(lSql, trans);
                    // One value for the whole batch, so every row stamped here gets the same
                    // DateCashedUp.
                    lContext.AddParameter("@DateCashedUp", DbType.DateTime, DateTime.Now, ParameterDirection.Input);

                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        // If no row came back, pCashUpID would stay -1 and the method would report
                        // false, although the commit below would still run.
                        if (lReader.HasRows && lReader.Read())
                        {
                            // Example: with a highest existing cash-up number of 41, both UPDATEs
                            // and the INSERT use 42, and 42 is returned here.
                            pCashUpID = lContext.SQLGetId(lReader, 0);
                        }
                    }
                    // Float reset and commission posting below happen after the commit, outside
                    // the transaction. A failure there does not undo the cash-up.
                    trans.Commit();
                }

                result = pCashUpID > 0;

                // Runs whether or not a number came back, as long as nothing threw before this
                // point.
                if (lUser.FloatControl)
                {
                    // The float is cleared once it has been recorded against this cash-up.
                    lUser.FloatAmount = 0;
                    lUser.Save();
                }

                if (result)
                {
                    // Commission posting needs the new number, so it is skipped when none came
                    // back.
                    saveEmpCommTrans(pCashUpID, lUser);
                }
            }
            catch (Exception ex)
            {
                if (trans != null)
                {
                    trans.Rollback();
                }
                Utils.WriteLog(ex, Utils.LogType.Trace);
            }

            return result;
        }

        /// <summary>
        /// Next consolidated number: highest existing plus one, or 1 when the table is empty.
        /// </summary>
        public static int getNewConsID()
        {
            int nextID = 1;
            string lSql = "";

            try
            {
                lSql = "SELECT MAX(ConsCashUpNumber) FROM SxConsCashup";

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            nextID = lContext.SQLGetId(lReader, 0);
                            // Example: a highest consolidated number of 7 gives 8.
                            nextID++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get cashup numbers", ex);
            }
            // A result of 0 or less is replaced by 1, so the first consolidated cash-up gets
            // number 1.
            if (nextID <= 0)
            {
                nextID = 1;
            }
            return nextID;
        }

        /// <summary>
        /// Links one cash-up to a consolidated number. Any ID of 0 or less is ignored, and errors
        /// are logged, not thrown.
        /// </summary>
        public static void addConsolidatedID(int pConsCashUpID, int pCashUpID, int pActiveUserID)
        {
            int id = -1;
            if (pConsCashUpID <= 0)
            {
                return;
            }
            if (pCashUpID <= 0)
            {
                return;
            }
            try
            {
                // LinkID comes from the SxConsCashup sequence and is taken before the insert.
                id = SdlSequence.GetNextValue("SxConsCashup");
                // CashUp_UserID records pActiveUserID, the user doing the consolidation. GetUserID
                // returns that user for the consolidated number.
                string lSql = "INSERT INTO SxConsCashup (LinkID,ConsCashUpNumber,CashUpNumber," +
                    "CashUp_UserID,DateCashedUp) VALUES (" + Utils.SQLSetIdStr(id) + "," + Utils.SQLSetIdStr(pConsCashUpID) + "," +
                    Utils.SQLSetIdStr(pCashUpID) + "," + Utils.SQLSetIdStr(pActiveUserID) + ",@DateCashedUp)";

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    // DateCashedUp is the current time. GetCashUpDate reads it for a consolidated
                    // number.
                    lContext.AddParameter("@DateCashedUp", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lContext.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
            }
        }

        /// <summary>
        /// Posts employee commission expenses for a cash-up, then stamps every remaining open
        /// transaction of the user, including the new commission rows, with the same cash-up number
        /// and date.
        /// </summary>
        private static bool saveEmpCommTrans(int pCashUpID, SdlUser pUser)
        {
            try
            {
                if (pUser == null)
                {
                    return false;
                }
                if (pUser.UserID <= 0)
                {
                    return false;
                }

                // Replaced by each getEmployeeCommissions call through its out parameter.
                EmployeeCommStruct lEmpComm = new EmployeeCommStruct();
                string lUserName = SdlCache.UserDisplayName(pUser);

                //pos first
                if (pUser.CommPercOnPosSales > 0 &&
                    getEmployeeCommissions(pCashUpID, pUser, Enums.ExpenseTypeConsts.EmployeeCommissionPos, out lEmpComm)
                    && lEmpComm.CommissionDue > 0)
                {
                    // Saved as an Expense transaction owned by the user. The finally block below
                    // then stamps it with pCashUpID like any other open row.
                    SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Expense)
                    {
                        Amount = lEmpComm.CommissionDue,
                        ExpenseTypeID = (int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos,
                        Comments = "Employee Commission - POS - " + lUserName,
                        UserID = pUser.UserID
                    }, -1, -1, -1, -1, true, pUser.UserID);
                }

                //res second
                if (pUser.CommPercOnAccomSales > 0 &&
                    getEmployeeCommissions(pCashUpID, pUser, Enums.ExpenseTypeConsts.EmployeeCommissionRes, out lEmpComm)
                    && lEmpComm.CommissionDue > 0)
                {
                    // getEmployeeCommissions returns false for reservation and conference kinds,
                    // so this block and the conference block below never post.
                    SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Expense)
                    {
                        Amount = lEmpComm.CommissionDue,
                        ExpenseTypeID = (int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes,
                        Comments = "Employee Commission - Reservations - " + lUserName,
                        UserID = pUser.UserID
                    }, -1, -1, -1, -1, true, pUser.UserID);
                }

                //conf third
                if (pUser.CommPercOnConfSales > 0 &&
                    getEmployeeCommissions(pCashUpID, pUser, Enums.ExpenseTypeConsts.EmployeeCommissionConf, out lEmpComm)
                    && lEmpComm.CommissionDue > 0)
                {
                    SdhTransaction.SaveNewTransaction(new SdhTransaction(Enums.TransactionTypes.Expense)
                    {
                        Amount = lEmpComm.CommissionDue,
                        ExpenseTypeID = (int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf,
                        Comments = "Employee Commission - Conference - " + lUserName,
                        UserID = pUser.UserID
                    }, -1, -1, -1, -1, true, pUser.UserID);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                return false;
            }
            finally //update transactions
            {
                // DateCashedUp is copied from rows already holding this cash-up number, so new
                // rows get the same date as the rest of the cash-up. The @DateCashedUp parameter
                // is not referenced by this statement.
                string lSql = "UPDATE SdTransactions SET CashUpNumber=@CashUpNumber,DateCashedUp=(SELECT TOP 1 DateCashedUp" +
                        " FROM SdTransactions WHERE CashUpNumber=@CashUpNumber)" + Cashup.getNewCashupString("WHERE", "", pUser.UserID, TranType.Active);
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Without ORDER BY, TOP 1 may pick any row already stamped with this number.
                    // Any row is enough, because DoCashUp stamped them all with one @DateCashedUp
                    // value.
                    lContext.CreateCommand(lSql);
                    lContext.AddParameter("@CashUpNumber", DbType.Int32, pCashUpID, ParameterDirection.Input);
                    lContext.AddParameter("@DateCashedUp", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lContext.ExecuteNonQuery();

                    // Marks reversals made since the cash-up with the same number.
                    lSql = "UPDATE SdTransactions SET Reversed_CashUpNumber=@CashUpNumber" + Cashup.getNewCashupString("WHERE", "", pUser.UserID, TranType.Reversals);
                    // The command is recreated for the second statement, so both parameters are
                    // added again.
                    lContext.CreateCommand(lSql);
                    lContext.AddParameter("@CashUpNumber", DbType.Int32, pCashUpID, ParameterDirection.Input);
                    lContext.AddParameter("@DateCashedUp", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lContext.ExecuteNonQuery();
                }
            }

            // Reached only when the try completed. The early checks and the catch return false.
            return true;
        }

        /// <summary>
        /// Highest cash-up number plus one, or 1 when none exists.
        /// </summary>
        private static int getNewID()
        {
            int nextID = 1;
            string lSql = "";

            try
            {
                // Same pattern as getNewConsID, but over SdTransactions. DoCashUp works out its
                // own number inside its SQL batch.
                lSql = "SELECT MAX(CashUpNumber) FROM SdTransactions";
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            nextID = lContext.SQLGetId(lReader, 0);
                            nextID++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not set cashup numbers", ex);
            }
            if (nextID <= 0)
            {
                nextID = 1;
            }
            return nextID;
        }

        /// <summary>
        /// Computes commission for one kind of sale over a cash-up, or over the open transactions
        /// when pCashUpID is 0 or less. Example: sales 1000, discount -50, other expenses -30, so
        /// expenses total -80 and 920 is commissionable; at 5% that gives 46. Credit card payments
        /// of -400 at a 2% deduction give fees of -8, so 38 is due.
        /// </summary>
        private static bool getEmployeeCommissions(int pCashUpID, SdlUser pUser, Enums.ExpenseTypeConsts pExpenseType, out EmployeeCommStruct outEmpStruct)
        {
            try
            {
                // Commission expense types are kept out of the Discount and Expenses sums, so
                // earlier commission postings do not reduce a new commission.
                string ExpenseTypesToBeIgnored = " AND SdTransactions.ExpenseTypeID NOT IN (" + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos).ToString()
                        + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf).ToString() + ")";
                string lSql1;

                // Set first so that the out parameter has a value on every return path, as C#
                // requires.
                outEmpStruct = new EmployeeCommStruct();

                // Reservation and conference commission are never computed here. These kinds
                // always return false.
                if (pExpenseType == Enums.ExpenseTypeConsts.EmployeeCommissionRes
                    || pExpenseType == Enums.ExpenseTypeConsts.EmployeeCommissionConf)
                {
                    return false;
                }
                if (pUser == null)
                {
                    return false;
                }
                if (pUser.UserID <= 0)
                {
                    return false;
                }

                // Tax1 is subtracted per sale row when the user is paid commission on amounts
                // excluding tax. Expense type 5 is summed as Discount, and every expense type
                // except those and the excluded ones is summed as Expenses.
                lSql1 = "SELECT SUM(CASE WHEN(ProductID IS NOT NULL OR LevyID IS NOT NULL) THEN Amount"
                    + (pUser.CommCalculateExclTaxes ? " - Tax1" : "") +
                    " ELSE 0 END) as Sales ,SUM(CASE WHEN(ExpenseTypeID IS NOT NULL AND ExpenseTypeID="
                    + 5.ToString() + ExpenseTypesToBeIgnored +
                    ") THEN Amount ELSE 0 END) as Discount ,SUM(CASE WHEN(ExpenseTypeID IS NOT NULL AND ((SdTransactions.ExpenseTypeID NOT IN ("
                    + 19.ToString() + "," + 17.ToString()
                    + "," + 18.ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.Gratuities).ToString()
                    + "))) AND ExpenseTypeID<>" + 5.ToString() + ExpenseTypesToBeIgnored +
                    ") THEN Amount ELSE 0 END) as Expenses ,SUM(CASE WHEN(PaymentTypeID IS NOT NULL AND PaymentTypeID="
                    + ((int)SdlCache.PaymentTypeConsts.CreditCards).ToString() + ") THEN Amount ELSE 0 END) as CCPayments FROM SdTransactions";

                // A closed cash-up is filtered by its number only, with no user condition; open
                // mode uses the user's Active filter. Both forms end in a clause that the switch
                // below can extend with AND.
                lSql1 += (pCashUpID > 0 ? " WHERE SdTransactions.CashUpNumber=" + pCashUpID.ToString() : Cashup.getNewCashupString("WHERE", "SdTransactions", pUser.UserID, TranType.Active));

                switch (pExpenseType)
                {
                    case Enums.ExpenseTypeConsts.EmployeeCommissionPos:
                        // POS commission counts only rows linked to a POS tab.
                        lSql1 += " AND PosTabID IS NOT NULL";
                        break;

                    case Enums.ExpenseTypeConsts.EmployeeCommissionRes:
                        lSql1 += " AND PosTabID IS NULL AND ReservationID IS NOT NULL AND Conf_ReservationID IS NULL";
                        if (!pUser.CommInclResExtras)
                        {
                            lSql1 += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType="
                                + ((int)SdlCache.ProductTypeConsts.Product).ToString() + "))";
                        }
                        break;

                    case Enums.ExpenseTypeConsts.EmployeeCommissionConf:
                        lSql1 += " AND PosTabID IS NULL AND Conf_ReservationID IS NOT NULL";
                        if (!pUser.CommInclConfExtras)
                        {
                            lSql1 += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType="
                                + ((int)SdlCache.ProductTypeConsts.Venue).ToString() + "))";
                        }
                        break;
                }

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql1);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        // An aggregate without GROUP BY returns one row even when nothing matches,
                        // so this branch runs whenever the query succeeds.
                        if (lReader.Read())
                        {
                            decimal lSales = lContext.SQLGetDecimal(lReader, 0);
                            decimal lDiscount = lContext.SQLGetDecimal(lReader, 1);
                            decimal lExpenses = lContext.SQLGetDecimal(lReader, 2);
                            decimal lCCPayments = lContext.SQLGetDecimal(lReader, 3);

                            // Discount and the other expenses are added with their stored signs
                            // before the absolute value is taken.
                            decimal lTotExpenses = lDiscount + lExpenses;
                            // Expenses are subtracted by absolute value, so their sign in the data
                            // does not matter.
                            decimal lCommissionable = lSales - Math.Abs(lTotExpenses);
                            // The POS percentage is applied whatever kind was requested.
                            decimal lCommission = lCommissionable * Convert.ToDecimal(pUser.CommPercOnPosSales) / 100;
                            decimal lCCFees = 0;
                            // Card fees apply only when the card payment sum is negative and a
                            // deduction percentage is set.
                            if (lCCPayments < 0 && pUser.CommDeductCCPerc > 0)
                            {
                                // Fees keep the negative sign of the card sum. For example, a card
                                // sum of -1000 at 3% gives -30, and its absolute value is
                                // subtracted below.
                                lCCFees = lCCPayments * Convert.ToDecimal(pUser.CommDeductCCPerc) / 100;
                            }

                            // The amount due can be negative when fees exceed the commission.
                            // saveEmpCommTrans posts only positive amounts.
                            decimal lDue = lCommission - Math.Abs(lCCFees);

                            outEmpStruct = new EmployeeCommStruct()
                            {
                                Sales = lSales,
                                Expenses = lTotExpenses,
                                Commissionable = lCommissionable,
                                Commission = lCommission,
                                CCFees = lCCFees,
                                CommissionDue = lDue
                            };

                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Builds the notes and coins grid, each sorted by ascending value. It has as many rows as
        /// the longer list. Example: 5 notes and 8 coins give 8 rows, with the notes column blank
        /// from row 6 onward.
        /// </summary>
        public static List<CashOnHandModel> PopulateCashOnHand()
        {
            try
            {
                List<CashOnHandModel> lstFloat = new List<CashOnHandModel>();

                List<SdlCashDenominations> lstAllCashDemoninations = LoadAllCashDemoninations(false);
                List<SdlCashDenominations> lstCoins = new List<SdlCashDenominations>();
                List<SdlCashDenominations> lstCash = new List<SdlCashDenominations>();

                if (lstAllCashDemoninations != null)
                {
                    // Only denominations typed Coin or Note are kept. Any other type appears in
                    // neither column.
                    lstCoins = lstAllCashDemoninations.Where(D => D.CashDenominationType == (int)Enums.CashDenominationType.Coin).OrderBy(D => D.Value).ToList();
                    lstCash = lstAllCashDemoninations.Where(D => D.CashDenominationType == (int)Enums.CashDenominationType.Note).OrderBy(D => D.Value).ToList();
                }
                int totalNumberOfGrids = (lstCash != null ? lstCash.Count : 0);

                if (lstCoins != null)
                {
                    if (lstCoins.Count > totalNumberOfGrids)
                    {
                        totalNumberOfGrids = lstCoins.Count;
                    }
                }

                CashOnHandModel model;
                for (int i = 0; i < totalNumberOfGrids; i++)
                {
                    model = new CashOnHandModel();
                    model.NotesValue = lstCash.Count > i ? lstCash[i].Value.ToString() : string.Empty;
                    model.CoinsValue = lstCoins.Count > i ? lstCoins[i].Value.ToString() : string.Empty;

                    lstFloat.Add(model);
                }

                return lstFloat;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                throw ex;
            }
        }

        private static List<SdlCashDenominations> LoadAllCashDemoninations(bool pIncludeInActive)
        {
            try
            {
                // pIncludeInActive is passed on unchanged. Failures are logged and rethrown.
                return SdlCashDenominations.GetAllCashDenominations(pIncludeInActive);
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                throw ex;
            }
        }

        /// <summary>
        /// Tells the caller whether the user still has an open cash-up. Result is true only when
        /// open transactions exist.
        /// </summary>
        public static ResponseStruct doCashUp(int pUserID)
        {
            try
            {
                // ID echoes the user ID on every path, including the early return for a user ID of
                // 0 or less.
                ResponseStruct lCashUpResp = new ResponseStruct()
                {
                    ID = pUserID,
                    Result = false,
                    MessageText = string.Empty,
                    CaptionText = string.Empty
                };

                if (pUserID <= 0)
                {
                    return lCashUpResp;
                }

                // Only Active rows count, so pending reversals alone do not raise the prompt.
                // CashupButtonEnabled, by contrast, also counts them.
                if (Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, Cashup.TranType.Active)) > 0)
                {
                    lCashUpResp.MessageText = "You have an outstanding cashup" + "\n" + " Do you want to cashup now ?";
                    lCashUpResp.CaptionText = "Outstanding cashup";
                    lCashUpResp.Result = true;
                }
                else
                {
                    lCashUpResp.Result = false;
                }

                return lCashUpResp;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Trace);
                throw ex;
            }
        }

        /// <summary>
        /// The default of -1 checks open transactions for all users.
        /// </summary>
        public static bool AnyOutstandingCashups(int pUserID = -1)
        {
            // A positive pUserID narrows the check to that user's open rows.
            return Utils.CountRows("SdTransactions", getNewCashupString("WHERE", "", pUserID, Cashup.TranType.Active)) > 0;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Cash-up numbers that make up a consolidated cash-up. Empty when none are linked.
        /// </summary>
        private static List<int> getConsCashUpIDs(int pCashUpID)
        {
            List<int> consCashUpIDs = new List<int>();
            string lSql = "";
            try
            {
                // One row for each cash-up that addConsolidatedID linked to this consolidated
                // number.
                lSql = "SELECT CashUpNumber FROM SxConsCashup WHERE ConsCashUpNumber=" + pCashUpID.ToString();
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            consCashUpIDs.Add(Convert.ToInt32(lContext.SQLGetId(lReader, 0)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get IDs", ex);
            }
            return consCashUpIDs;
        }

        /// <summary>
        /// Returns a bracketed filter with no leading keyword for the report queries, and resets
        /// mCurrentCashUpIDs as a side effect. For a closed cash-up it takes the cash-up's rows
        /// plus cancelled rows this user reversed into it. With no cash-up number it takes the
        /// user's open rows. For a consolidated cash-up it covers all linked cash-ups.
        /// </summary>
        private static string getCashupStrInclAltered(int pCashUpID, bool pIsConsolidated, int pUserID)
        {
            string cashupItem = string.Empty;

            // Every section loader calls this before its query, so the list always matches the
            // filter of the query that cashupDetails is about to run.
            mCurrentCashUpIDs = new List<int>();
            if (!pIsConsolidated)
            {
                if (pCashUpID > 0)
                {
                    mCurrentCashUpIDs.Add(pCashUpID);
                    // Example for cash-up 12 and user 7: " (SdTransactions.CashUpNumber=12 OR (
                    // SdTransactions.Cancel_TransactionID IS NOT NULL AND
                    // SdTransactions.Reversed_CashUpNumber=12 AND
                    // SdTransactions.Change_UserID=7))".
                    cashupItem = " (";
                    cashupItem += string.Format("SdTransactions.CashUpNumber={0}", pCashUpID);
                    // Cancelled rows reversed into this cash-up belong to the report even though
                    // their own CashUpNumber points at an earlier cash-up.
                    cashupItem += " OR ( SdTransactions.Cancel_TransactionID IS NOT NULL" +
                        string.Format(" AND SdTransactions.Reversed_CashUpNumber={0}", pCashUpID) + string.Format(" AND SdTransactions.Change_UserID={0}", pUserID) + ")";
                    cashupItem += ")";
                }
                else
                {
                    // Open mode leaves mCurrentCashUpIDs empty, so cashupDetails flips the sign of
                    // no row.
                    cashupItem = getNewCashupString("", "SdTransactions", pUserID, TranType.Active);
                }
            }
            else
            {
                // The consolidated branch takes reversals made by any user, with no Change_UserID
                // condition.
                List<int> _cashUpIDs = getConsCashUpIDs(pCashUpID);
                if (_cashUpIDs.Count > 0)
                {
                    mCurrentCashUpIDs.AddRange(_cashUpIDs);

                    string _cashupStr = "";
                    for (int x = 0; x < _cashUpIDs.Count; x++)
                    {
                        // Builds "12 ,13 ," from the linked cash-up IDs. Removing the last
                        // character leaves "12 ,13 ", which is valid inside IN (...).
                        _cashupStr += _cashUpIDs[x].ToString() + " ,";
                    }

                    _cashupStr = _cashupStr.Remove((_cashupStr.Length - 1), 1);

                    // Example for linked cash-ups 12 and 13: " (SdTransactions.CashUpNumber IN (12
                    // ,13 ) OR ( SdTransactions.Cancel_TransactionID IS NOT NULL AND
                    // SdTransactions.Reversed_CashUpNumber IN (12 ,13 )))".
                    cashupItem = " (";
                    cashupItem += "SdTransactions.CashUpNumber IN (" + _cashupStr + ")";
                    cashupItem += " OR ( SdTransactions.Cancel_TransactionID IS NOT NULL AND SdTransactions.Reversed_CashUpNumber IN (" +
                        _cashupStr + "))";
                    cashupItem += ")";
                }
                else
                {
                    // A consolidated number with no linked cash-ups falls back to all users' open
                    // transactions.
                    cashupItem = getNewCashupString("", "SdTransactions", -1, TranType.Active);
                }
            }

            return cashupItem;
        }

        /// <summary>
        /// Returned items come from the returns query. Unposted means direct sales not tied to a
        /// reservation, account or external tab. Posted means POS rows that belong to a
        /// reservation, account or external tab. A ReturnedDate of 1753-01-01, the SQL Server
        /// datetime minimum, counts as not returned.
        /// </summary>
        private static DataModel getReturnsDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            DataModel returnsList;
            try
            {
                string cashupItem = Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    // Unposted returns use the same tab, reservation and account rules as unposted
                    // charges. Only the ReturnedDate test is inverted, so a row shows as either a
                    // charge or a return, never both.
                    returnsList = Cashup.cashupReturns(cashupItem +
                        " AND SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME) " +
                        "AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL)" +
                        " AND (SdTransactions.PosTabID IS NULL OR SdTransactions.ReservationID IS NULL)" +
                        " AND (SdTransactions.PosTabID IS NULL OR SdTransactions.AccountID IS NULL)" +
                        " AND((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                        " AND((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)"
                        , pPosted);
                }
                else
                {
                    returnsList = Cashup.cashupReturns(cashupItem +
                        " AND SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME) " +
                        "AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) " +
                        "AND SdTransactions.PosTabID IS NOT NULL" +
                        " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                        + " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                        + " OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))"
                        , pPosted);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnsList;
        }

        /// <summary>
        /// In the posted branch the posted condition is put in front of the filter passed in. The
        /// caller already includes it, so the two are ANDed.
        /// </summary>
        private static DataModel cashupReturns(string pCashupWhereStr, bool pPosted)
        {
            string strSQL = "";
            // The name falls back from product to levy, so returned levies are also named. This
            // becomes column 4 in cashupDetails.
            string strProductNameSelect = "ISNULL((SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID), (SELECT (SdlLevies.Name + ' - ' + SdlLevies.Description) FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID)) AS AccProduct, ";

            if (!pPosted)
            {
                strSQL = pCashupWhereStr;
            }
            else
            {
                strSQL = " SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)" +
                    " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL))) AND " + pCashupWhereStr;
            }

            // TransactionID is in the GROUP BY, so rows are never merged across transactions, and
            // each SUM in cashupDetails covers a single transaction.
            strSQL += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            // ProductID and LevyID must be grouped, because the name subqueries above refer to
            // them.
            strSQL += ", SdTransactions.ProductID, SdTransactions.LevyID";

            strSQL += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(strProductNameSelect, strSQL, "");
        }

        /// <summary>
        /// Sets the category column before the query, so this is the only report query that reads a
        /// category at column 17. Transactions without their own category take the first active
        /// product type linked to the product through any of its category slots.
        /// </summary>
        private static DataModel getChargeDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            DataModel chargesList = new DataModel();
            try
            {
                // When the row has its own CategoryID, the name is found only if that category is
                // one of the product's five slots and is active. Otherwise the subquery yields
                // NULL.
                mChargesCategoryString = ",(Select CASE WHEN SdTransactions.CategoryID IS NULL" +
                                         " THEN (Select Top 1 PT.Name From SdlProductTypes PT INNER JOIN SdlProducts P ON (PT.ProductTypeID = P.ProductTypeID OR " +
                                                                 " PT.ProductTypeID = P.CategoryID2 OR PT.ProductTypeID = P.CategoryID3 OR PT.ProductTypeID = P.CategoryID4 OR PT.ProductTypeID = P.CategoryID5 ) WHERE SdTransactions.ProductID = P.ProductID AND PT.IsActive = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                             ") ELSE " +
                                         "(Select Top 1 PT.Name From SdlProductTypes PT INNER JOIN SdlProducts P ON (PT.ProductTypeID = P.ProductTypeID OR " +
                                                                 " PT.ProductTypeID = P.CategoryID2 OR PT.ProductTypeID = P.CategoryID3 OR PT.ProductTypeID = P.CategoryID4 OR PT.ProductTypeID = P.CategoryID5 ) WHERE (SdTransactions.ProductID = P.ProductID AND " +
                                                                 "SdTransactions.CategoryID = PT.ProductTypeID ) AND PT.IsActive = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) +
                                              ")  END) AS CategoryID";

                mAddChargesCategorySQL = true;
                string cashupItem = Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    // The filter starts directly after cashupItem with "AND", which works because
                    // cashupItem ends with a closing bracket.
                    chargesList = Cashup.cashupCharges(cashupItem +
                    "AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate = CAST('1753-1-1' AS DATETIME)) " +
                    "AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL)" +
                    " AND (SdTransactions.PosTabID IS NULL OR SdTransactions.ReservationID IS NULL)" +
                    " AND (SdTransactions.PosTabID IS NULL OR SdTransactions.AccountID IS NULL)" +
                    " AND((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                    " AND((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)"
                    , pPosted);
                }
                else
                {
                    // Posted charges are POS tab rows whose tab has an external reservation or
                    // account, or which carry a reservation or account themselves.
                    chargesList = Cashup.cashupCharges(cashupItem +
                    "AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate = CAST('1753-1-1' AS DATETIME)) " +
                    "AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) " +
                    "AND SdTransactions.PosTabID IS NOT NULL" +
                    " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                    + " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                    + " OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))"
                    , pPosted);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return chargesList;
        }

        private static DataModel cashupCharges(string pCashupWhereStr, bool pPosted)
        {
            string strSQL = "";
            // Only the product name is looked up here, so levy rows get no name from this column,
            // unlike cashupReturns, which falls back to the levy.
            string strProductNameSelect = " (SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS AccProduct , ";

            strSQL = pCashupWhereStr;

            // CategoryID is grouped because the category column built in
            // getChargeDataForCashUpView refers to it.
            strSQL += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.ProductID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID" +
            ",SdTransactions.CategoryID";

            // Rows come out ordered by user, then by product. LoadCashUpTransNew meets the
            // categories in this order.
            strSQL += " ORDER BY SdTransactions.UserID,SdTransactions.ProductID";

            return cashupDetails(strProductNameSelect, strSQL, "");
        }

        /// <summary>
        /// Unposted expenses are non-POS rows or POS rows with no reservation, account or external
        /// link. Posted expenses rely on the posted condition inside cashupExpenses.
        /// </summary>
        private static DataModel getExpenseDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            DataModel expenseList;
            try
            {
                // The leading " AND " is what cashupExpenses expects, since it appends this text
                // after its own type condition.
                string cashupItem = " AND " + Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    expenseList = Cashup.cashupExpenses(cashupItem +
                    " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL" +
                    " AND SdTransactions.ReservationID IS NULL" +
                    " AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                    " AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                    " AND SdTransactions.AccountID IS NULL)))", false);
                }
                else
                {
                    expenseList = Cashup.cashupExpenses(cashupItem, pPosted);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return expenseList;
        }

        /// <summary>
        /// Transfers, employee commissions, gratuities and expense types 17, 18 and 19 are left
        /// out. Those types are reported in their own sections. pCashupWhereStr must begin with "
        /// AND ".
        /// </summary>
        private static DataModel cashupExpenses(string pCashupWhereStr, bool pPosted)
        {
            string strSQL = "";
            string strSQL2 = "";
            // Select column 4 is the expense type's name.
            strSQL = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";

            if (!pPosted)
            {
                // Unposted mode adds no posted condition here, because the caller's string already
                // carries the unposted rule.
                strSQL2 = " SdTransactions.ExpenseTypeID IS NOT NULL" +
                    " AND SdTransactions.ExpenseTypeID NOT IN (" + ((int)SdlCache.ExpenseTypeConsts.Transfer).ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes).ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf).ToString() + "," + 19.ToString() + ","
                    + 17.ToString() + "," + 18.ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.Gratuities).ToString() + ")" + pCashupWhereStr;
            }
            else
            {
                // The posted condition requires a POS tab tied to a reservation, an account or an
                // external link, the same rule as posted charges and returns.
                strSQL2 = "SdTransactions.ExpenseTypeID IS NOT NULL" +
                    " AND SdTransactions.ExpenseTypeID NOT IN (" + ((int)SdlCache.ExpenseTypeConsts.Transfer).ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes).ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf).ToString() + "," + 19.ToString() + ","
                    + 17.ToString() + "," + 18.ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.Gratuities).ToString() + ")"
                    + " AND SdTransactions.PosTabID IS NOT NULL" +
                    " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                    + " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)"
                    + " OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))"
                    + pCashupWhereStr;
            }

            strSQL2 += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            strSQL2 += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(strSQL, strSQL2, "");
        }

        #region Gratuities

        /// <summary>
        /// Gratuities are split into unposted and posted with the same tab, reservation and account
        /// rules as expenses.
        /// </summary>
        private static DataModel getGratuitiesDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            DataModel list;
            try
            {
                // Both modes share the cash-up filter; only the posted condition appended below
                // differs.
                string cashupItem = " AND " + Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);

                //Get Gratuities
                if (!pPosted)
                {
                    // Calls the string overload below, not this method again.
                    list = getGratuitiesDataForCashUpView(cashupItem +
                        " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL" +
                        " AND SdTransactions.ReservationID IS NULL" +
                        " AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                        " AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                        " AND SdTransactions.AccountID IS NULL)))");
                }
                else
                {
                    list = getGratuitiesDataForCashUpView(cashupItem +
                        " AND SdTransactions.PosTabID IS NOT NULL" +
                        " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)" +
                        " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)" +
                        " OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))"
                        );
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return list;
        }

        /// <summary>
        /// Expense types 17, 18 and 19 are listed here together with gratuities, which is the
        /// mirror image of their exclusion from ordinary expenses.
        /// </summary>
        private static DataModel getGratuitiesDataForCashUpView(string pCashupWhereStr)
        {
            string strSQL = "";
            string strSQL2 = "";
            strSQL = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";

            // Gratuities and types 17, 18 and 19 are matched here. The exclude mode of
            // LoadCashupTransactions lists only the gratuity type, so the two views can show
            // different gratuity totals.
            strSQL2 = " SdTransactions.ExpenseTypeID IS NOT NULL" +
                    " AND ((SdTransactions.ExpenseTypeID IN (" + 19.ToString() + "," + 17.ToString() + ","
                    + 18.ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.Gratuities).ToString() + ")))" + pCashupWhereStr;

            strSQL2 += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            strSQL2 += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(strSQL, strSQL2, "");
        }

        #endregion Gratuities

        #region Employee Commissions

        /// <summary>
        /// Commissions are listed only for the unposted side. No posted commission list is built.
        /// </summary>
        private static DataModel getEmployeeCommissionsDataForCashUpView(int pUserID, int pCashUpID, bool pIsConsolidated = false)
        {
            try
            {
                string cashupItem = " AND " + Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);

                //Get Employee Comms
                return Cashup.getEmployeeCommissionsDataForCashUpView(cashupItem +
                    " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL" +
                    " AND SdTransactions.ReservationID IS NULL" +
                    " AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                    " AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)" +
                    " AND SdTransactions.AccountID IS NULL)))");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static DataModel getEmployeeCommissionsDataForCashUpView(string pCashupWhereStr)
        {
            string strSQL = "";
            string strSQL2 = "";
            strSQL = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";

            // All three commission types are listed together, whichever kind a row was posted as.
            strSQL2 = " SdTransactions.ExpenseTypeID IS NOT NULL" +
                    " AND ((SdTransactions.ExpenseTypeID  IN (" + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionPos).ToString() + ","
                    + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionConf).ToString() + "," + ((int)SdlCache.ExpenseTypeConsts.EmployeeCommissionRes).ToString()
                    + ")))" + pCashupWhereStr;

            strSQL2 += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            strSQL2 += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(strSQL, strSQL2, "");
        }

        #endregion Employee Commissions

        #region Payments

        private static DataModel getPaymentDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, paymentTranType pPaymentType, bool pIsConsolidated = false, bool pIsCashupReport = false)
        {
            DataModel list;
            try
            {
                // pIsCashupReport is passed through only to choose the other-payments filter.
                string cashupItem = " AND " + Cashup.getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);

                //Get Payments
                list = cashupPayments(cashupItem, pPosted, pPaymentType, pIsCashupReport);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return list;
        }

        /// <summary>
        /// Unposted payments include expense types that count as payments. Posted payments need a
        /// payment type and a POS tab tied to a reservation, account or external link. AllPayments
        /// adds no payment type filter.
        /// </summary>
        private static DataModel cashupPayments(string pCashupWhereStr, bool pPosted, paymentTranType pPaymentType, bool pIsCashupReport)
        {
            string strSQL = "";
            string strSQL2 = "";
            string strDateField = ",SdTransactions.BankDate";
            strSQL = "isnull((SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID), (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID)) AS Payment, ";

            if (!pPosted)
            {
                // The expense types from GetExpensePayments count as payments here, as they do in
                // LoadCashupTransactions.
                strSQL2 = " (SdTransactions.PaymentTypeID IS NOT NULL" +
 " OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + SdlCache.GetExpensePayments() + "))" + pCashupWhereStr;
            }
            else
            {
                // Posted payments need a real payment type, so payment-like expense rows are never
                // posted payments.
                strSQL2 = "(SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PosTabID IS NOT NULL" +
                    " AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)" +
                    " OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL)" +
                    " OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL))))" + pCashupWhereStr;
            }

            if (pPaymentType == paymentTranType.Cash)
            {
                // pCashupWhereStr ends with a closing bracket, so this text can start with "AND"
                // and no space. Rows with a NULL PaymentTypeID fail the equality, so payment-like
                // expense rows never show under Cash.
                strSQL2 += "AND ((SdTransactions.PaymentTypeID=" + ((int)SdlCache.PaymentTypeConsts.Cash).ToString() + "))";
            }
            else if (pPaymentType == paymentTranType.PayoutPayments)
            {
                strSQL2 += "AND ((SdTransactions.PaymentTypeID IN (" + ((int)SdlCache.PaymentTypeConsts.PayOut).ToString() + ")))";
            }
            else if (pPaymentType == paymentTranType.CreditCard)
            {
                // Credit card covers both card payment type constants.
                strSQL2 += "AND ((SdTransactions.PaymentTypeID IN (" + ((int)SdlCache.PaymentTypeConsts.CreditCards).ToString() + "," +
                    ((int)SdlCache.PaymentTypeConsts.Washington).ToString() + ")))";
            }
            else if (pPaymentType == paymentTranType.Transfer)
            {
                // Transfer takes the three account payment types plus the Transfer expense type.
                // That expense type is left out of the expense section for this reason.
                strSQL2 += "AND ((SdTransactions.PaymentTypeID IN (" + ((int)SdlCache.PaymentTypeConsts.TransactionalAccount).ToString() + "," +
                    ((int)SdlCache.PaymentTypeConsts.InterDebtorAccount).ToString() + ","
                    + ((int)SdlCache.PaymentTypeConsts.MasterAccount).ToString() + ")) OR (SdTransactions.ExpenseTypeID IN (" +
                    ((int)SdlCache.ExpenseTypeConsts.Transfer).ToString() + ")))";
            }
            else if (pPaymentType == paymentTranType.OtherTotalPayments)
            {
                // The other-payments filter differs for the turnover report: account payment types
                // are excluded in the normal view, while the turnover report excludes Corp_Account
                // instead.
                if (!pIsCashupReport)
                {
                    // Under SQL null rules NOT IN is not true for a NULL PaymentTypeID, so
                    // expense-based payment rows fall out of Other Total Payment in both variants.
                    strSQL2 += "AND (SdTransactions.PaymentTypeID NOT IN (" +
                                    ((int)SdlCache.PaymentTypeConsts.Cash).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.CreditCards).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.Washington).ToString() + ","
                                    + ((int)SdlCache.PaymentTypeConsts.TransactionalAccount).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.InterDebtorAccount).ToString() + ","
                                    + ((int)SdlCache.PaymentTypeConsts.MasterAccount).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.PayOut).ToString() + "))";
                }
                else
                {
                    strSQL2 += "AND (SdTransactions.PaymentTypeID NOT IN (" +
                                    ((int)SdlCache.PaymentTypeConsts.Cash).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.CreditCards).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.Washington).ToString() + ","
                                    + ((int)SdlCache.PaymentTypeConsts.Corp_Account).ToString() + "," + ((int)SdlCache.PaymentTypeConsts.PayOut).ToString() + "))";
                }
            }

            // BankDate is grouped because it is selected as column 16.
            strSQL2 += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID" +
            ", SdTransactions.DateEffective, SdTransactions.AccountID, SdTransactions.Comments" +
            ", SdTransactions.UserID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID" +
            ", SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.ChargedByUserID";

            strSQL2 += " ORDER BY SdTransactions.UserID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID";

            // Passing a bank date column makes column 16 a date, which is read and formatted as
            // yyyy/MM/dd.
            return cashupDetails(strSQL, strSQL2, true, strDateField, false);
        }

        #endregion Payments

        #region Altered Trans

        /// <summary>
        /// Cancelled rows that this user reversed into the given cash-up, with the change reason as
        /// the selected column.
        /// </summary>
        private static DataModel getAlteredTransDataForCashUpView(int pUserID, int pCashUpID)
        {
            DataModel alteredList;
            try
            {
                string strSQL = "";
                string strSQL2 = "";
                strSQL = "SdTransactions.ChangeReason,";

                // ChangeReason is grouped because it is the selected column 4. This query has no
                // ORDER BY.
                strSQL2 = " SdTransactions.Cancel_TransactionID IS NOT NULL" +
                    " AND SdTransactions.Reversed_CashUpNumber = " + pCashUpID.ToString() + " AND " +
                    "SdTransactions.Change_UserID = " + pUserID.ToString() +
                    " GROUP BY SdTransactions.DateCreated,SdTransactions.ReservationID" +
                    ",SdTransactions.AccountID,SdTransactions.Comments" +
                    ",SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.DateEffective" +
                    ",SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID,SdTransactions.ChangeReason";
                alteredList = cashupDetails(strSQL, strSQL2, false, "", true);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return alteredList;
        }

        #endregion Altered Trans

        /// <summary>
        /// Overload without a bank date. Column 16 is then an empty string and is not read.
        /// </summary>
        private static DataModel cashupDetails(string pSelectStr, string pWhereStr, string pBankDateStr = "")
        {
            return cashupDetails(pSelectStr, pWhereStr, false, pBankDateStr, false);
        }

        /// <summary>
        /// Runs the shared report query and turns each row into a display item. pSelectStr must be
        /// exactly one column ending in a comma, because all later columns are read by fixed
        /// position: 6 amount, 8 cancel ID, 9 and 10 forex, 11 tab name, 12 invoice, 13 charged-by
        /// user, 14 external reservation, 15 transaction ID, 16 bank date, 17 category, 18
        /// Reversed_CashUpNumber. Every caller's WHERE must end with a GROUP BY that covers the
        /// plain columns.
        /// </summary>
        private static DataModel cashupDetails(string pSelectStr, string pWhereStr, bool pIsPayment, string pBankDateStr, bool pReversals = false)
        {
            string userName = "";
            int resNr = -1;
            int tableId = -1;
            int accountId = -1;
            string productList = "";
            DateTime captDate = DateTime.Now;
            DateTime effDate = DateTime.Now;
            // Not reset per row. Only the bank-date variant assigns it, and then it does so for
            // every row.
            string bankDate = "";
            decimal tmpAmount = 0;
            decimal cancelTotal = 0;
            string lSql = "";
            string _guest = string.Empty;
            string _comments = "";
            string _tableName = "";
            int _invoiceTranID = -1;
            string _origUserName = string.Empty;
            int _chargedByUserID = -1;
            // Kept across rows and reassigned for each row only when the category column is
            // active, so other sections keep it empty.
            string _tmpPosTranCategoryName = "";
            DataModel outList = new DataModel();
            List<TransCashupItem> cashupItems = new List<TransCashupItem>();
            TransCashupItem item;
            try
            {
                // Columns 0 to 3 come first, then the caller's single column at 4, so any change
                // to this column list shifts every index read below.
                lSql = "SELECT SdTransactions.DateCreated,SdTransactions.DateEffective,SdTransactions.ReservationID,SdTransactions.AccountID," + pSelectStr +
                    "SdTransactions.Comments,SUM(SdTransactions.Amount),SdTransactions.UserID,SdTransactions.Cancel_TransactionID,SdTransactions.ForexCurrencyID,SUM(SdTransactions.ForexAmount),(SELECT Name FROM SdPosTabs WHERE SdPosTabs.PosTabID=SdTransactions.PosTabID),(SELECT TOP 1 InvoiceID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID" +
                    " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + "), SdTransactions.ChargedByUserID,(SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID),SdTransactions.TransactionID" + (string.IsNullOrEmpty(pBankDateStr) ? ",''" : pBankDateStr) + (string.IsNullOrEmpty(mChargesCategoryString) ? ",''" : mChargesCategoryString) +
                    ",(SELECT tmpT.Reversed_CashUpNumber FROM SdTransactions tmpT WHERE tmpT.TransactionID=SdTransactions.TransactionID) "
                    + "FROM SdTransactions WHERE " + pWhereStr;

                // The currency list is fetched once and reused for each forex lookup in the loop.
                List<SdhCurrency> _currencies = SdlCache.Currencies;

                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            _origUserName = string.Empty;
                            item = new TransCashupItem();
                            captDate = lContext.SQLGetDateTime(lReader, 0);
                            effDate = lContext.SQLGetDateTime(lReader, 1);
                            resNr = lContext.SQLGetId(lReader, 2);
                            accountId = lContext.SQLGetId(lReader, 3);
                            item.AccountID = lContext.SQLGetId(lReader, 3);
                            productList = lContext.SQLGetString(lReader, 4);
                            _comments = lContext.SQLGetString(lReader, 5);
                            // _tranUserID receives column 18, the row's Reversed_CashUpNumber.
                            int _tranUserID = lContext.SQLGetId(lReader, 18);
                            // The incoming pReversals value is replaced per row. A row reversed
                            // into one of the cash-ups being viewed shows with its sign flipped,
                            // for example 50 becomes -50.
                            pReversals = _tranUserID > 0 && mCurrentCashUpIDs != null && mCurrentCashUpIDs.Contains(_tranUserID) ? true : false;
                            item.Amount = pReversals ? lContext.SQLGetDecimal(lReader, 6) * -1 : lContext.SQLGetDecimal(lReader, 6);
                            // Display name of the row's UserID, column 7.
                            userName = SdlCache.UserDisplayName(lContext.SQLGetId(lReader, 7));
                            _tableName = lContext.SQLGetString(lReader, 11);
                            _invoiceTranID = lContext.SQLGetId(lReader, 12);
                            _chargedByUserID = lContext.SQLGetId(lReader, 13);
                            // tableId receives column 14, the tab's ExternalReservationID. It
                            // decides the guest label below.
                            tableId = lContext.SQLGetId(lReader, 14);
                            item.TransactionID = lContext.SQLGetId(lReader, 15);
                            if (!string.IsNullOrEmpty(pBankDateStr))
                            {
                                // In a custom format the slash stands for the current culture's
                                // date separator, so the text shows slashes only where that
                                // separator is a slash.
                                bankDate = lContext.SQLGetDateTime(lReader, 16).ToString("yyyy/MM/dd");
                            }
                            if (_chargedByUserID > 0)
                            {
                                _origUserName = SdlCache.UserDisplayName(_chargedByUserID);
                            }
                            // CaptDate keeps date and time, while EffDate keeps only the date
                            // part.
                            item.CaptDate = captDate.ToString();
                            item.EffDate = effDate.Date.ToLongDateString();
                            item.BankDate = bankDate;
                            if (resNr <= 0)
                            {
                                item.ReservationID = "";
                            }
                            else
                            {
                                item.ReservationID = resNr.ToString();
                            }

                            item.Table = _tableName.Trim();
                            // Column 12 is one non-cancelled invoice link of the transaction, or
                            // NULL.
                            item.Invoice = _invoiceTranID > 0 ? _invoiceTranID.ToString() : "";
                            item.ProductName = productList.Trim();
                            item.DescriptionComments = _comments;
                            if (!string.IsNullOrEmpty(mChargesCategoryString) && mAddChargesCategorySQL)
                            {
                                // Column 17 is read only when the category column was requested.
                                // An empty category is shown as "Levies", since only products
                                // carry one.
                                _tmpPosTranCategoryName = lContext.SQLGetString(lReader, 17);
                                if (string.IsNullOrEmpty(_tmpPosTranCategoryName))
                                {
                                    _tmpPosTranCategoryName = "Levies";
                                }
                            }
                            item.Category = _tmpPosTranCategoryName;
                            // Forex is shown only for rows with a non-zero forex sum. A currency
                            // missing from the cache gives an empty symbol.
                            if (lContext.SQLGetDecimal(lReader, 10) != decimal.Zero)
                            {
                                SdhCurrency _currency = SdlCache.GetCurrency(lContext.SQLGetId(lReader, 9), _currencies);
                                string _currSymbol = _currency != null ? _currency.Symbol : "";
                                item.ForexCurrSymbol = _currSymbol;
                                item.ForexAmount = lContext.SQLGetDecimal(lReader, 10);
                            }

                            _guest = string.Empty;

                            // Guest text: no reservation, account or external tab means a casual
                            // sale. A reservation without an external tab takes the reservation
                            // contact, an external tab takes the tab name, and otherwise the
                            // account name is used.
                            if (resNr <= 0 && accountId <= 0 && tableId <= 0)//casual sales
                            {
                                _guest = "Casual Sale";
                            }
                            else if (resNr > 0 && tableId <= 0)//reservation
                            {
                                // The reservation ID is resolved to its contact, and that contact
                                // to a title and surname label.
                                _guest = SdlContact.GetTitleSurname(SdhReservation.GetContactID(resNr));
                            }
                            else if (tableId > 0)
                            {
                                _guest = _tableName.Trim();
                            }
                            else if (accountId > 0)//account
                            {
                                _guest = GarletorAccount.GetName(accountId);
                            }

                            item.Guest = _guest;
                            item.UserName = userName;
                            item.OriginalUser = _origUserName;
                            // A row counts as a reversal when it has a cancel ID or was reversed
                            // into a cash-up. For reversed rows the user is moved to OriginalUser
                            // when no charged-by user is known.
                            if (lContext.SQLGetId(lReader, 8) > 0 || _tranUserID > 0)
                            {
                                // Only rows reversed into a cash-up add to cancelTotal and have
                                // their user moved. Rows with just a cancel ID are marked as
                                // reversals but keep their user.
                                if (_tranUserID > 0)
                                {
                                    cancelTotal = cancelTotal + item.Amount;
                                    if (string.IsNullOrEmpty(item.OriginalUser))
                                    {
                                        item.OriginalUser = item.UserName;
                                        item.UserName = "";
                                    }
                                }

                                item.IsReversal = true;
                            }
                            else
                            {
                                item.IsReversal = false;
                            }
                            // Adds the signed amounts. For example, a 100 row plus a 40 row
                            // reversed into the viewed cash-up gives 100 + (-40) = 60.
                            tmpAmount = tmpAmount + item.Amount;
                            cashupItems.Add(item);
                        }
                    }
                }

                outList.TotalAmount = tmpAmount;

                outList.Item = cashupItems;
                // Clearing here stops the charge category column from leaking into the next report
                // query.
                mAddChargesCategorySQL = false;
                mChargesCategoryString = "";
            }
            catch (Exception ex)
            {
                // On failure the category flag and string are not cleared, because the reset above
                // is skipped.
                throw new Exception("Could not load cashup transactions", ex);
            }

            return outList;
        }

        /// <summary>
        /// Turnover of the user's open transactions by payment kind, plus the amounts closed to
        /// accounts and reservations.
        /// </summary>
        public static CashUpTurnoverModel LoadTurnOverAmounts(int pUserID)
        {
            CashUpTurnoverModel model = new CashUpTurnoverModel();
            // A cash-up ID of -1 selects the user's open rows. Each call also resets
            // mCurrentCashUpIDs to an empty list, leaving mDisplayItems as it was.
            DataModel cashTransList = getPaymentDataForCashUpView(pUserID, -1, false, paymentTranType.Cash, false, true);
            DataModel cashTransListPayout = getPaymentDataForCashUpView(pUserID, -1, false, paymentTranType.PayoutPayments, false, true);
            DataModel creditCardList = getPaymentDataForCashUpView(pUserID, -1, false, paymentTranType.CreditCard, false, true);
            // The last argument selects the turnover variant of the other-payments filter.
            DataModel otherPaymentList = getPaymentDataForCashUpView(pUserID, -1, false, paymentTranType.OtherTotalPayments, false, true);

            model.Cash = cashTransList.TotalAmount;
            model.Payout = cashTransListPayout.TotalAmount;
            model.CreditCard = creditCardList.TotalAmount;
            model.OtherPayments = otherPaymentList.TotalAmount;
            model.ClosedToAcc = getClosedToAmount(pUserID, true);
            model.ClosedToRes = getClosedToAmount(pUserID, false);

            return model;
        }

        /// <summary>
        /// Sums the user's open, uncancelled transactions that were closed from POS to an account,
        /// or to a reservation. An external account tab counts toward accounts only when it has no
        /// external reservation.
        /// </summary>
        private static decimal getClosedToAmount(int userID, bool isClosedToAcc)
        {
            decimal tmpAmount = 0;
            string lSql = "";

            if (isClosedToAcc)
            {
                // Uses its own open condition (no cash-up number and not cancelled) instead of
                // getNewCashupString, so Reversed_CashUpNumber is not checked here.
                lSql = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                    " WHERE UserID=" + userID.ToString() + " AND Cancel_TransactionID IS NULL " +
                    " AND CashUpNumber IS NULL " +
                    " AND ((T.AccountID IS NOT NULL AND T.ReservationID IS NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                    "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (" +
                    "SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalAccountID IS NOT NULL" +
                    " AND P.ExternalReservationID IS NULL)))";
            }
            else
            {
                // The reservation side takes any POS-linked row with a reservation, even one that
                // also has an account, plus tab rows whose tab has an external reservation.
                lSql = "SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) " +
                     " WHERE UserID=" + userID.ToString() + " AND Cancel_TransactionID IS NULL " +
                     " AND CashUpNumber IS NULL " +
                     " AND ((T.ReservationID IS NOT NULL AND (T.POSReceipt IS NOT NULL OR T.POSTabID IS NOT NULL))" +
                     "OR (T.POSTabID IS NOT NULL AND T.POSTabID IN (" +
                     "SELECT P.POSTabID FROM SdPosTabs P WITH (NOLOCK) WHERE P.POSTabID=T.POSTabID AND P.ExternalReservationID IS NOT NULL)))";
            }

            if (!string.IsNullOrEmpty(lSql))
            {
                using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    lContext.CreateCommand(lSql);
                    using (DbDataReader lReader = lContext.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            tmpAmount = lContext.SQLGetDecimal(lReader, 0);
                        }
                    }
                }
            }

            return tmpAmount;
        }

        /// <summary>
        /// Builds the whole cash-up view and fills the shared static lists used for later
        /// drill-down. The order matters: Sales and Expenses absorb their posted rows before
        /// Revenue is computed, and the float values come from getLastRowsData, which runs only for
        /// a closed cash-up.
        /// </summary>
        public static CashUpContentModel LoadCashUpTransNew(int pUserID, int pCashUpID, bool pIsConsolidated = false)
        {
            try
            {
                // New lists on every load, so names left from an earlier report do not suppress
                // headings in this one.
                mChargesCategoriesNames = new List<string>();
                mChargesPostedCategoriesNames = new List<string>();

                CashUpContentModel model = new CashUpContentModel();
                List<CashUpHeadingModel> cuList = new List<CashUpHeadingModel>();
                // Totals are collected in this local struct and copied into mReportTotals only at
                // the end, after the float reads have used mReportTotals as scratch.
                DisplayFinalTotal dft = new DisplayFinalTotal();

                #region Add Sales

                //Add the sales header
                CashUpHeadingModel cuRow = new CashUpHeadingModel();
                cuRow.Header = "Sales";
                TransTagStruct _tag = new TransTagStruct();
                _tag.Description = "Sales";
                _tag.pType = CashupTranType.Charge;
                cuRow.Tag = _tag;
                cuRow.FontBold = true;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Green";

                // Each section loader rebuilds mCurrentCashUpIDs first. The charge loader also
                // turns on the category column for its own query only.
                DataModel un = getChargeDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
                mDisplayItems.Sales = un;
                DataModel sPosted = getChargeDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedSales = sPosted;
                // un and mDisplayItems.Sales share one Item list, so un.Item now also holds the
                // posted rows. The category totals below are therefore worked out over both.
                mDisplayItems.Sales.Item.AddRange(sPosted.Item);
                // Only the copy in mDisplayItems gets the combined total; un.TotalAmount keeps the
                // unposted figure.
                mDisplayItems.Sales.TotalAmount = mDisplayItems.Sales.TotalAmount + sPosted.TotalAmount;
                dft.TotalPostedSales = sPosted.TotalAmount;
                // TotalSales includes posted sales. For example, 800 unposted plus 200 posted
                // gives 1000, while TotalPostedSales holds the 200 alone.
                dft.TotalSales = mDisplayItems.Sales.TotalAmount;

                // Heading rows blank the text columns and carry only the section amount. The same
                // pattern repeats for every heading below.
                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = mDisplayItems.Sales.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                // Amount per category. Each key appears once, so Single below always finds exactly
                // one entry.
                Dictionary<string, decimal> categoryTotals = un.Item.GroupBy(i => i.Category)
                    .ToDictionary(i => i.Key, i => i.Sum(categories => categories.Amount));

                // Rows are visited in list order, unposted rows by user and product and then the
                // posted rows, so sub-headings appear in the order the categories are first met.
                foreach (var i in un.Item)
                {
                    // Each category gets one sub-heading, named after the category and keyed by
                    // it. Levies and rows without a category share one "Levies" heading whose tag
                    // keeps the raw category.
                    if (!string.IsNullOrEmpty(i.Category) && i.Category != "Levies")
                    {
                        if (!mChargesCategoriesNames.Contains(i.Category))
                        {
                            // Taken from the precomputed totals, so the heading shows the whole
                            // category, including posted rows, not just this row.
                            decimal _categoryAmount = categoryTotals.Where(g => g.Key == i.Category).Select(g => g.Value).Single();

                            cuRow = new CashUpHeadingModel();
                            cuRow.Header = i.Category;
                            _tag = new TransTagStruct();
                            _tag.Description = i.Category;
                            _tag.pType = CashupTranType.Charge;
                            cuRow.Tag = _tag;
                            cuRow.FontBold = false;

                            cuRow.Row.CaptDate = string.Empty;
                            cuRow.Row.EffDate = string.Empty;
                            cuRow.Row.BankDate = string.Empty;
                            cuRow.Row.ReservationID = string.Empty;
                            cuRow.Row.Table = string.Empty;
                            cuRow.Row.Invoice = string.Empty;
                            cuRow.Row.ProductName = string.Empty;
                            cuRow.Row.DescriptionComments = string.Empty;
                            cuRow.Row.Amount = _categoryAmount;
                            cuRow.Row.ForexAmount = 0;
                            cuRow.Row.Guest = string.Empty;
                            cuRow.Row.UserName = string.Empty;
                            cuRow.Row.OriginalUser = string.Empty;

                            cuList.Add(cuRow);
                            // Recording the name stops later rows of the same category from adding
                            // a second heading.
                            mChargesCategoriesNames.Add(i.Category);
                        }
                    }
                    else if (!mChargesCategoriesNames.Contains(i.Category))
                    {
                        decimal _categoryAmount = categoryTotals.Where(g => g.Key == i.Category)
                            .Select(g => g.Value).Single();

                        cuRow = new CashUpHeadingModel();
                        cuRow.Header = "Levies";
                        _tag = new TransTagStruct();
                        _tag.Description = i.Category;
                        _tag.pType = CashupTranType.Charge;
                        cuRow.Tag = _tag;
                        cuRow.FontBold = false;

                        cuRow.Row.CaptDate = string.Empty;
                        cuRow.Row.EffDate = string.Empty;
                        cuRow.Row.BankDate = string.Empty;
                        cuRow.Row.ReservationID = string.Empty;
                        cuRow.Row.Table = string.Empty;
                        cuRow.Row.Invoice = string.Empty;
                        cuRow.Row.ProductName = string.Empty;
                        cuRow.Row.DescriptionComments = string.Empty;
                        cuRow.Row.Amount = _categoryAmount;
                        cuRow.Row.ForexAmount = 0;
                        cuRow.Row.Guest = string.Empty;
                        cuRow.Row.UserName = string.Empty;
                        cuRow.Row.OriginalUser = string.Empty;

                        cuList.Add(cuRow);
                        mChargesCategoriesNames.Add(i.Category);
                    }
                }
                #endregion Add Sales

                #region Add Expenses

                //Add the expenses headers
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Expenses";
                _tag = new TransTagStruct();
                _tag.Description = "Expenses";
                _tag.pType = CashupTranType.Expense;
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Orange";


                decimal total_expenses = 0;
                DataModel ExpensesData = getExpenseDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
                mDisplayItems.Expenses = ExpensesData;
                // total_expenses collects expenses, gratuities and commissions, but it does not
                // feed any total that is returned.
                total_expenses = ExpensesData.TotalAmount;//Added total for expenses
                DataModel PostedExpensesList = getExpenseDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedExpenses = PostedExpensesList;
                total_expenses = total_expenses + PostedExpensesList.TotalAmount;//Added total for expenses
                // ExpensesData shares its Item list with mDisplayItems.Expenses, so the posted
                // rows are appended to both.
                mDisplayItems.Expenses.Item.AddRange(PostedExpensesList.Item);
                mDisplayItems.Expenses.TotalAmount = mDisplayItems.Expenses.TotalAmount + PostedExpensesList.TotalAmount;
                // TotalExpense therefore includes posted expenses, while TotalPostedExpenses holds
                // those alone.
                dft.TotalExpense = mDisplayItems.Expenses.TotalAmount;
                dft.TotalPostedExpenses = PostedExpensesList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = mDisplayItems.Expenses.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                #endregion Add Expenses

                #region Add Returns

                // Returns are loaded and totalled in both modes, even when no heading is added
                // below.
                DataModel returnsList = getReturnsDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
                mDisplayItems.Returns = returnsList;
                decimal total_returns = returnsList.TotalAmount;//Added total for returns
                DataModel returnsPostedList = getReturnsDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedReturns = returnsPostedList;
                decimal returnsPosted = returnsPostedList.TotalAmount;//Added total for returns
                // returnsList.Item is the same list, so the emptiness check below also sees the
                // appended posted rows.
                mDisplayItems.Returns.Item.AddRange(mDisplayItems.PostedReturns.Item);
                mDisplayItems.Returns.TotalAmount = mDisplayItems.Returns.TotalAmount + returnsPostedList.TotalAmount;
                dft.TotalReturns = mDisplayItems.Returns.TotalAmount;
                dft.TotalPostedReturns = returnsPostedList.TotalAmount;

                // The Returns heading is added only when there are returns, so drill-down by
                // "Returns" works only when it exists.
                if ((returnsList.Item != null && returnsList.Item.Count > 0) || (returnsPostedList.Item != null && returnsPostedList.Item.Count > 0))
                {
                    //Add the returns headers
                    cuRow = new CashUpHeadingModel();
                    cuRow.Header = "Returns";
                    _tag = new TransTagStruct();
                    _tag.Description = "Returns";
                    _tag.pType = CashupTranType.Returns;
                    cuRow.Tag = _tag;
                    cuRow.FontBold = false;
                    cuRow.ForeColor = "White";
                    cuRow.BackColor = "Purple";

                    cuRow.Row.CaptDate = string.Empty;
                    cuRow.Row.EffDate = string.Empty;
                    cuRow.Row.BankDate = string.Empty;
                    cuRow.Row.ReservationID = string.Empty;
                    cuRow.Row.Table = string.Empty;
                    cuRow.Row.Invoice = string.Empty;
                    cuRow.Row.ProductName = string.Empty;
                    cuRow.Row.DescriptionComments = "";
                    cuRow.Row.Amount = mDisplayItems.Returns.TotalAmount;
                    cuRow.Row.ForexAmount = 0;
                    cuRow.Row.Guest = string.Empty;
                    cuRow.Row.UserName = string.Empty;
                    cuRow.Row.OriginalUser = string.Empty;

                    cuList.Add(cuRow);
                }

                #endregion Add Returns

                #region Add Revenue

                // Revenue adds the three totals as stored, so expense and return amounts carry
                // their own sign. Example: sales 1000, expenses -120 and returns -30 give 850.
                decimal total_revenue = mDisplayItems.Sales.TotalAmount + mDisplayItems.Expenses.TotalAmount + mDisplayItems.Returns.TotalAmount;
                dft.TotalRevenue = total_revenue;
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Revenue";
                _tag = new TransTagStruct();
                _tag.Description = "Revenue";
                // No pType is set, so it reads as Charge, the enum's zero value.
                // PrintCashupTransSubItemData has no Revenue block and returns an empty list for
                // it.
                cuRow.Tag = _tag;
                cuRow.FontBold = true;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Total Revenue";
                cuRow.Row.Amount = total_revenue;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                #endregion Add Revenue

                #region Add Posted Sales

                //Add the posted headings
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Posted Sales";
                _tag = new TransTagStruct();
                _tag.Description = "Posted Sales";
                _tag.pType = CashupTranType.Charge;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Green";
                cuRow.Tag = _tag;
                cuRow.FontBold = true;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Posted Sales";
                // Shows the posted part alone, although the Sales heading already includes it.
                cuRow.Row.Amount = sPosted.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                Dictionary<string, decimal> postedCategoryTotals = sPosted.Item.GroupBy(i => i.Category)
                    .ToDictionary(i => i.Key, i => i.Sum(categories => categories.Amount));

                // Posted rows were also counted in the unposted category totals above. A posted
                // row's amount therefore shows under both its plain and its Posted category
                // heading.
                foreach (var i in sPosted.Item)
                {
                    if (!string.IsNullOrEmpty(i.Category) && i.Category != "Levies")
                    {
                        // Posted category tags are prefixed with "Posted " to keep them apart from
                        // the unposted category tags of the same name.
                        if (!mChargesPostedCategoriesNames.Contains("Posted " + i.Category))
                        {
                            decimal _categoryAmount = postedCategoryTotals.Where(g => g.Key == i.Category).Select(g => g.Value).Single();

                            cuRow = new CashUpHeadingModel();
                            cuRow.Header = i.Category;
                            _tag = new TransTagStruct();
                            _tag.Description = "Posted " + i.Category;
                            _tag.pType = CashupTranType.Charge;
                            cuRow.Tag = _tag;
                            cuRow.FontBold = false;

                            cuRow.Row.CaptDate = string.Empty;
                            cuRow.Row.EffDate = string.Empty;
                            cuRow.Row.BankDate = string.Empty;
                            cuRow.Row.ReservationID = string.Empty;
                            cuRow.Row.Table = string.Empty;
                            cuRow.Row.Invoice = string.Empty;
                            cuRow.Row.ProductName = string.Empty;
                            cuRow.Row.DescriptionComments = string.Empty;
                            cuRow.Row.Amount = _categoryAmount;
                            cuRow.Row.ForexAmount = 0;
                            cuRow.Row.Guest = string.Empty;
                            cuRow.Row.UserName = string.Empty;
                            cuRow.Row.OriginalUser = string.Empty;

                            cuList.Add(cuRow);
                            mChargesPostedCategoriesNames.Add("Posted " + i.Category);
                        }
                    }
                    else if (!mChargesPostedCategoriesNames.Contains("Posted " + i.Category))
                    {
                        decimal _categoryAmount = postedCategoryTotals.Where(g => g.Key == i.Category)
                            .Select(g => g.Value).Single();

                        cuRow = new CashUpHeadingModel();
                        cuRow.Header = "Levies";
                        _tag = new TransTagStruct();
                        _tag.Description = "Posted " + i.Category;
                        _tag.pType = CashupTranType.Charge;
                        cuRow.Tag = _tag;
                        cuRow.FontBold = false;

                        cuRow.Row.CaptDate = string.Empty;
                        cuRow.Row.EffDate = string.Empty;
                        cuRow.Row.BankDate = string.Empty;
                        cuRow.Row.ReservationID = string.Empty;
                        cuRow.Row.Table = string.Empty;
                        cuRow.Row.Invoice = string.Empty;
                        cuRow.Row.ProductName = string.Empty;
                        cuRow.Row.DescriptionComments = string.Empty;
                        cuRow.Row.Amount = _categoryAmount;
                        cuRow.Row.ForexAmount = 0;
                        cuRow.Row.Guest = string.Empty;
                        cuRow.Row.UserName = string.Empty;
                        cuRow.Row.OriginalUser = string.Empty;

                        cuList.Add(cuRow);
                        mChargesPostedCategoriesNames.Add("Posted " + i.Category);
                    }
                }
                #endregion Add Posted Sales

                #region Add Posted Expenses

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Posted Expenses";
                _tag = new TransTagStruct();
                _tag.Description = "Posted Expenses";
                _tag.pType = CashupTranType.Expense;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Orange";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Posted Expenses";
                cuRow.Row.Amount = PostedExpensesList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                #endregion Add Posted Expenses

                #region Payments and Posted Payments
                //Payment items
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Cash";
                _tag = new TransTagStruct();
                _tag.Description = "Cash";
                _tag.pType = CashupTranType.Payment;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;

                // Cash and the other payment sections use the unposted flag, which adds no tab
                // condition. Only the Posted Payments query adds the posted rule.
                DataModel cashList = getPaymentDataForCashUpView(pUserID, pCashUpID, false, paymentTranType.Cash, pIsConsolidated);
                mDisplayItems.Cash = cashList;
                dft.TotalCash = cashList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = cashList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                //Payout
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Payout";
                _tag = new TransTagStruct();
                _tag.Description = "Payout";
                _tag.pType = CashupTranType.Payment;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;

                DataModel cashListPayout = getPaymentDataForCashUpView(pUserID, pCashUpID, false, paymentTranType.PayoutPayments, pIsConsolidated);
                mDisplayItems.Payout = cashListPayout;
                dft.TotalPayout = cashListPayout.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = cashListPayout.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                // Float and counted cash exist only for a closed cash-up.
                if (pCashUpID > 0)
                {
                    // A consolidated cash-up is read once per linked number and the results are
                    // summed. For example, floats of 500 and 300 give a FloatReceived of 800.
                    List<int> lastRowsIDs = pIsConsolidated ? getConsCashUpIDs(pCashUpID) : new List<int>() { pCashUpID };
                    foreach (int lastRowsID in lastRowsIDs)
                    {
                        // Cleared first, because getLastRowsData leaves these fields as they are
                        // when its query returns no row.
                        mReportTotals.FloatReceived = 0;
                        mReportTotals.CashDenomination = 0;
                        // pUserID is passed, but getLastRowsData filters on the cash-up number
                        // alone.
                        getLastRowsData(pUserID, lastRowsID);
                        dft.FloatReceived += mReportTotals.FloatReceived;
                        dft.CashDenomination += mReportTotals.CashDenomination;
                    }
                }

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Credit Card";
                _tag = new TransTagStruct();
                _tag.Description = "Credit Card";
                _tag.pType = CashupTranType.Payment;
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.Tag = _tag;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";

                DataModel creditCardList = getPaymentDataForCashUpView(pUserID, pCashUpID, false, paymentTranType.CreditCard, pIsConsolidated);
                mDisplayItems.CreditCard = creditCardList;
                dft.TotalCreditCard = creditCardList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = creditCardList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Transfer";
                _tag = new TransTagStruct();
                _tag.Description = "Transfer";
                _tag.pType = CashupTranType.Payment;
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";

                DataModel transferList = getPaymentDataForCashUpView(pUserID, pCashUpID, false, paymentTranType.Transfer, pIsConsolidated);
                mDisplayItems.Transfer = transferList;
                dft.TotalTransfer = transferList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = transferList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Other Total Payment";
                _tag = new TransTagStruct();
                _tag.Description = "Other Total Payment";
                _tag.pType = CashupTranType.Payment;
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";

                // pIsCashupReport stays false here, so this section excludes the three account
                // payment types that the Transfer section shows.
                DataModel otherPaymentList = getPaymentDataForCashUpView(pUserID, pCashUpID, false, paymentTranType.OtherTotalPayments, pIsConsolidated);
                mDisplayItems.OtherTotalPayment = otherPaymentList;
                dft.TotalOtherTotalPayment = otherPaymentList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = otherPaymentList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                //add cash, credit card, transfer and other payments for payments Total
                decimal Totalpayment = otherPaymentList.TotalAmount + cashList.TotalAmount + creditCardList.TotalAmount + transferList.TotalAmount;
                // Example: cash 500, card 300, transfer 100 and other 50 give 950. A payout of 80
                // changes nothing here.
                dft.totalPayment = Totalpayment;

                //Header payments Total
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Total";
                _tag = new TransTagStruct();
                // The tag reads "Total Payments" while the header reads "Total". No drill-down
                // block matches this description.
                _tag.Description = "Total Payments";
                _tag.pType = CashupTranType.Payment;
                cuRow.Tag = _tag;
                cuRow.FontBold = true;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Total Payments";
                cuRow.Row.Amount = Totalpayment;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Posted Payments";
                _tag = new TransTagStruct();
                _tag.Description = "Posted Payments";
                _tag.pType = CashupTranType.Payment;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Blue";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;

                // AllPayments adds no type filter, so every posted payment type lands in this one
                // section.
                DataModel postedPaymentList = getPaymentDataForCashUpView(pUserID, pCashUpID, true, paymentTranType.AllPayments, pIsConsolidated);
                mDisplayItems.PostedPayments = postedPaymentList;
                dft.TotalPostedPayments = postedPaymentList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Posted Payments";
                cuRow.Row.Amount = postedPaymentList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                #endregion Payments and Posted Payments

                #region Gratuity and Posted Gratuity
                //Add the gratuities headers
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Gratuities";
                _tag = new TransTagStruct();
                _tag.pType = CashupTranType.Expense;
                _tag.Description = "Gratuities";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Orange";

                DataModel gratuityList = getGratuitiesDataForCashUpView(pUserID, pCashUpID, false, pIsConsolidated);
                mDisplayItems.Gratuities = gratuityList;
                total_expenses = total_expenses + gratuityList.TotalAmount;

                //Add posted gratuities
                DataModel postedGratuitiesList = getGratuitiesDataForCashUpView(pUserID, pCashUpID, true, pIsConsolidated);
                mDisplayItems.PostedGratuities = postedGratuitiesList;
                dft.TotalPostedGratuities = postedGratuitiesList.TotalAmount;
                total_expenses = total_expenses + postedGratuitiesList.TotalAmount;

                // Posted gratuities are appended to the Gratuities list and total, so the
                // Gratuities heading and TotalGratuities cover both.
                mDisplayItems.Gratuities.Item.AddRange(postedGratuitiesList.Item);
                mDisplayItems.Gratuities.TotalAmount = mDisplayItems.Gratuities.TotalAmount + postedGratuitiesList.TotalAmount;
                dft.TotalGratuities = mDisplayItems.Gratuities.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = mDisplayItems.Gratuities.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                //Add posted gratuities header

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Posted Gratuities";
                _tag = new TransTagStruct();
                _tag.Description = "Posted Gratuities";
                _tag.pType = CashupTranType.Expense;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Orange";
                cuRow.Tag = _tag;
                cuRow.FontBold = false;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Posted Gratuities";
                cuRow.Row.Amount = postedGratuitiesList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);

                #endregion Gratuity and Posted Gratuity

                #region Balance

                // Balance is revenue plus payments plus gratuities, minus every posted amount.
                // Example: revenue 850, payments 700 and gratuities 50, minus posted total 200,
                // give 1400.
                decimal total_balance = total_revenue + Totalpayment + mDisplayItems.Gratuities.TotalAmount
                    - (sPosted.TotalAmount + PostedExpensesList.TotalAmount + postedPaymentList.TotalAmount + postedGratuitiesList.TotalAmount);
                dft.TotalBalance = total_balance;

                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Balance";
                _tag = new TransTagStruct();
                _tag.Description = "Balance";
                // No pType is set, so Charge applies by default. As with Revenue, the drill-down
                // returns no rows for Balance.
                cuRow.Tag = _tag;
                cuRow.FontBold = true;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = "Total Balance";
                cuRow.Row.Amount = total_balance;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                #endregion Balance

                #region Employee Commissions

                //Add the employee commissions headers
                cuRow = new CashUpHeadingModel();
                cuRow.Header = "Employee Commissions";
                _tag = new TransTagStruct();
                _tag.Description = "Employee Commissions";
                _tag.pType = CashupTranType.Expense;
                cuRow.Tag = _tag;
                cuRow.FontBold = false;
                cuRow.ForeColor = "White";
                cuRow.BackColor = "Orange";

                // Commission rows are listed after Balance and take no part in it or in
                // GrandTotal.
                DataModel employeeCommissioList = getEmployeeCommissionsDataForCashUpView(pUserID, pCashUpID, pIsConsolidated);
                mDisplayItems.EmployeeCommissions = employeeCommissioList;
                dft.TotalEmployeeCommissions = employeeCommissioList.TotalAmount;
                total_expenses = total_expenses + employeeCommissioList.TotalAmount;

                cuRow.Row.CaptDate = string.Empty;
                cuRow.Row.EffDate = string.Empty;
                cuRow.Row.BankDate = string.Empty;
                cuRow.Row.ReservationID = string.Empty;
                cuRow.Row.Table = string.Empty;
                cuRow.Row.Invoice = string.Empty;
                cuRow.Row.ProductName = string.Empty;
                cuRow.Row.DescriptionComments = string.Empty;
                cuRow.Row.Amount = employeeCommissioList.TotalAmount;
                cuRow.Row.ForexAmount = 0;
                cuRow.Row.Guest = string.Empty;
                cuRow.Row.UserName = string.Empty;
                cuRow.Row.OriginalUser = string.Empty;

                cuList.Add(cuRow);
                #endregion Employee Commissions

                // Uses the same formula as the balance, taken from the stored totals.
                dft.GrandTotal = total_revenue + dft.totalPayment + dft.TotalGratuities
                    - (dft.TotalPostedSales + dft.TotalPostedExpenses + dft.TotalPostedPayments + dft.TotalPostedGratuities);

                // Overwrites the scratch float values with the final totals; dft already holds the
                // summed float fields.
                mReportTotals = dft;

                model.DropDownItems = mDisplayItems;
                model.ReportTotals = mReportTotals;
                model.HeaderRows = cuList;
                model.ChargesCategoriesNames = mChargesCategoriesNames;
                model.ChargesPostedCategoriesNames = mChargesPostedCategoriesNames;

                return model;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Reads the float received and counted cash recorded for a cash-up into mReportTotals.
        /// When several users share the cash-up number, the last row read wins.
        /// </summary>
        private static void getLastRowsData(int pUserID, int pCashUpID)
        {
            string strSQL = "";
            // pCashUpID must be positive, because otherwise nothing follows the WHERE below.
            if (pCashUpID > 0)
            {
                strSQL = " T.CashUpNumber=" + pCashUpID.ToString();
            }
            // Both subqueries sum every SXCashUps row of the cash-up number, so each grouped row
            // carries the same two sums. For example, totals of 200 and 150 recorded for number 12
            // give 350 on every row.
            string strLastRow = "SELECT UserID,CashUpNumber,(SELECT SUM(CAST(FloatReceived AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber),(SELECT SUM(CAST(Total AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber) FROM SdTransactions T WHERE " + strSQL + " GROUP BY CashUpNumber, UserID ORDER BY CashUpNumber";

            using (var lContext = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
            {
                lContext.CreateCommand(strLastRow);
                using (DbDataReader lReader = lContext.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        decimal FloatReceived = lContext.SQLGetDecimal(lReader, 2);
                        decimal CashDenomination = lContext.SQLGetDecimal(lReader, 3);

                        // Assigned, not added, so the fields hold the sums for this number alone;
                        // LoadCashUpTransNew does the adding across numbers.
                        mReportTotals.FloatReceived = FloatReceived;
                        mReportTotals.CashDenomination = CashDenomination;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the detail rows under a heading by matching its tag description against the
        /// shared lists from the last LoadCashUpTransNew call. Unmatched descriptions give an empty
        /// list. Reversed rows are coloured red and tagged as altered.
        /// </summary>
        public static List<TransCashupItem> PrintCashupTransSubItemData(TransTagStruct pTag)
        {
            List<TransCashupItem> subItem = new List<TransCashupItem>();
            TransCashupItem _transcashupItem;
            TransTagStruct _tag = pTag;

            // pTag and _tag are the same value, so this block always runs.
            if (pTag.Description == _tag.Description)
            {
                // Sales lists unposted and posted charge rows, because the load appended the
                // posted ones to this list.
                if (mDisplayItems.Sales.Item != null && mDisplayItems.Sales.Item.Count > 0 && _tag.Description == "Sales")
                {
                    for (int x = 0; x < mDisplayItems.Sales.Item.Count; x++)
                    {
                        // Rows are listed only for a tag of kind Charge, which is the kind the
                        // Sales heading carries.
                        if (_tag.pType == CashupTranType.Charge)
                        {
                            _transcashupItem = new TransCashupItem();
                            _transcashupItem.CaptDate = "  " + (mDisplayItems.Sales.Item[x].CaptDate != "" ? mDisplayItems.Sales.Item[x].CaptDate : string.Empty);
                            TransTagStruct _tag2 = new TransTagStruct();
                            // Example: a row with transaction 1234 under the Sales heading gets
                            // the description "Sales - 1234".
                            _tag2.Description = _tag.Description + " - " + mDisplayItems.Sales.Item[x].TransactionID;
                            // Reversed rows change kind to AlteredTransactions, and the same rows
                            // get the red colour below.
                            _tag2.pType = (mDisplayItems.Sales.Item[x].IsReversal == false ? CashupTranType.Charge : CashupTranType.AlteredTransactions);
                            _tag2.AccountID = mDisplayItems.Sales.Item[x].AccountID;

                            _transcashupItem.Tag = _tag2;
                            // The empty-string checks copy the value either way, and a null value
                            // stays null. Every block below copies fields the same way.
                            _transcashupItem.EffDate = mDisplayItems.Sales.Item[x].EffDate != "" ? mDisplayItems.Sales.Item[x].EffDate : string.Empty;
                            _transcashupItem.BankDate = mDisplayItems.Sales.Item[x].BankDate != "" ? mDisplayItems.Sales.Item[x].BankDate : string.Empty;
                            _transcashupItem.ReservationID = mDisplayItems.Sales.Item[x].ReservationID != "" ? mDisplayItems.Sales.Item[x].ReservationID : string.Empty;
                            _transcashupItem.Table = mDisplayItems.Sales.Item[x].Table != "" ? mDisplayItems.Sales.Item[x].Table : string.Empty;
                            _transcashupItem.Invoice = mDisplayItems.Sales.Item[x].Invoice != "" ? mDisplayItems.Sales.Item[x].Invoice : string.Empty;
                            _transcashupItem.ProductName = mDisplayItems.Sales.Item[x].ProductName;
                            _transcashupItem.DescriptionComments = mDisplayItems.Sales.Item[x].DescriptionComments;
                            _transcashupItem.Amount = mDisplayItems.Sales.Item[x].Amount;
                            _transcashupItem.ForexCurrSymbol = mDisplayItems.Sales.Item[x].ForexCurrSymbol;
                            _transcashupItem.ForexAmount = mDisplayItems.Sales.Item[x].ForexAmount;
                            _transcashupItem.Guest = mDisplayItems.Sales.Item[x].Guest;
                            _transcashupItem.UserName = mDisplayItems.Sales.Item[x].UserName;
                            _transcashupItem.OriginalUser = mDisplayItems.Sales.Item[x].OriginalUser;
                            _transcashupItem.ForeColor = (mDisplayItems.Sales.Item[x].IsReversal == false ? "Green" : "Red");
                            subItem.Add(_transcashupItem);
                        }
                    }
                }

                // Category sub-headings are matched by their plain name against each row's
                // Category.
                foreach (string lst in mChargesCategoriesNames)
                {
                    // A category heading is matched by name alone, so both unposted and posted
                    // rows of that category are listed under it.
                    if (mDisplayItems.Sales.Item != null && mDisplayItems.Sales.Item.Count > 0 && _tag.Description == lst)
                    {
                        for (int x = 0; x < mDisplayItems.Sales.Item.Count; x++)
                        {
                            if (lst == mDisplayItems.Sales.Item[x].Category)
                            {
                                _transcashupItem = new TransCashupItem();
                                _transcashupItem.CaptDate = "  " + (mDisplayItems.Sales.Item[x].CaptDate != "" ? mDisplayItems.Sales.Item[x].CaptDate : string.Empty);
                                TransTagStruct _tag2 = new TransTagStruct();
                                _tag2.Description = _tag.Description + " - " + mDisplayItems.Sales.Item[x].TransactionID;
                                _tag2.pType = (mDisplayItems.Sales.Item[x].IsReversal == false ? CashupTranType.Charge : CashupTranType.AlteredTransactions);
                                _tag2.AccountID = mDisplayItems.Sales.Item[x].AccountID;
                                _transcashupItem.Tag = _tag2;
                                _transcashupItem.EffDate = mDisplayItems.Sales.Item[x].EffDate != "" ? mDisplayItems.Sales.Item[x].EffDate : string.Empty;
                                _transcashupItem.BankDate = mDisplayItems.Sales.Item[x].BankDate != "" ? mDisplayItems.Sales.Item[x].BankDate : string.Empty;
                                _transcashupItem.ReservationID = mDisplayItems.Sales.Item[x].ReservationID != "" ? mDisplayItems.Sales.Item[x].ReservationID : string.Empty;
                                _transcashupItem.Table = mDisplayItems.Sales.Item[x].Table != "" ? mDisplayItems.Sales.Item[x].Table : string.Empty;
                                _transcashupItem.Invoice = mDisplayItems.Sales.Item[x].Invoice != "" ? mDisplayItems.Sales.Item[x].Invoice : string.Empty;
                                _transcashupItem.ProductName = mDisplayItems.Sales.Item[x].ProductName;
                                _transcashupItem.DescriptionComments = mDisplayItems.Sales.Item[x].DescriptionComments;
                                _transcashupItem.Amount = mDisplayItems.Sales.Item[x].Amount;
                                _transcashupItem.ForexCurrSymbol = mDisplayItems.Sales.Item[x].ForexCurrSymbol;
                                _transcashupItem.ForexAmount = mDisplayItems.Sales.Item[x].ForexAmount;
                                _transcashupItem.Guest = mDisplayItems.Sales.Item[x].Guest;
                                _transcashupItem.UserName = mDisplayItems.Sales.Item[x].UserName;
                                _transcashupItem.OriginalUser = mDisplayItems.Sales.Item[x].OriginalUser;
                                _transcashupItem.ForeColor = (mDisplayItems.Sales.Item[x].IsReversal == false ? "Green" : "Red");
                                subItem.Add(_transcashupItem);
                            }
                        }
                    }
                }

                // Expenses also holds the posted expense rows that were appended during the load.
                if (mDisplayItems.Expenses.Item != null && mDisplayItems.Expenses.Item.Count > 0 && _tag.Description == "Expenses")
                {
                    for (int x = 0; x < mDisplayItems.Expenses.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Expenses.Item[x].CaptDate != "" ? mDisplayItems.Expenses.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Expenses.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.Expenses.Item[x].IsReversal == false ? CashupTranType.Expense : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.Expenses.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Expenses.Item[x].EffDate != "" ? mDisplayItems.Expenses.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Expenses.Item[x].BankDate != "" ? mDisplayItems.Expenses.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Expenses.Item[x].ReservationID != "" ? mDisplayItems.Expenses.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Expenses.Item[x].Table != "" ? mDisplayItems.Expenses.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Expenses.Item[x].Invoice != "" ? mDisplayItems.Expenses.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Expenses.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Expenses.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Expenses.Item[x].Amount;
                        _transcashupItem.ForexAmount = mDisplayItems.Expenses.Item[x].ForexAmount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Expenses.Item[x].ForexCurrSymbol;
                        _transcashupItem.Guest = mDisplayItems.Expenses.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Expenses.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Expenses.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Expenses.Item[x].IsReversal == false ? "Orange" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                // Returns holds unposted and posted returned rows. The heading exists only when
                // some were found.
                if (mDisplayItems.Returns.Item != null && mDisplayItems.Returns.Item.Count > 0 && _tag.Description == "Returns")
                {
                    for (int x = 0; x < mDisplayItems.Returns.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Returns.Item[x].CaptDate != "" ? mDisplayItems.Returns.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Returns.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.Returns.Item[x].IsReversal == false ? CashupTranType.Returns : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.Returns.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Returns.Item[x].EffDate != "" ? mDisplayItems.Returns.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Returns.Item[x].BankDate != "" ? mDisplayItems.Returns.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Returns.Item[x].ReservationID != "" ? mDisplayItems.Returns.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Returns.Item[x].Table != "" ? mDisplayItems.Returns.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Returns.Item[x].Invoice != "" ? mDisplayItems.Returns.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Returns.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Returns.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Returns.Item[x].Amount;
                        _transcashupItem.ForexAmount = mDisplayItems.Returns.Item[x].ForexAmount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Returns.Item[x].ForexCurrSymbol;
                        _transcashupItem.Guest = mDisplayItems.Returns.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Returns.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Returns.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Returns.Item[x].IsReversal == false ? "Purple" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                // Gratuities includes the posted gratuity rows that were appended during the load.
                if (mDisplayItems.Gratuities.Item != null && mDisplayItems.Gratuities.Item.Count > 0 && _tag.Description == "Gratuities")
                {
                    for (int x = 0; x < mDisplayItems.Gratuities.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Gratuities.Item[x].CaptDate != "" ? mDisplayItems.Gratuities.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Gratuities.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.Gratuities.Item[x].IsReversal == false ? CashupTranType.Expense : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.Gratuities.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Gratuities.Item[x].EffDate != "" ? mDisplayItems.Gratuities.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Gratuities.Item[x].BankDate != "" ? mDisplayItems.Gratuities.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Gratuities.Item[x].ReservationID != "" ? mDisplayItems.Gratuities.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Gratuities.Item[x].Table != "" ? mDisplayItems.Gratuities.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Gratuities.Item[x].Invoice != "" ? mDisplayItems.Gratuities.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Gratuities.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Gratuities.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Gratuities.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Gratuities.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.Gratuities.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.Gratuities.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Gratuities.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Gratuities.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Gratuities.Item[x].IsReversal == false ? "Orange" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                if (mDisplayItems.EmployeeCommissions.Item != null && mDisplayItems.EmployeeCommissions.Item.Count > 0 && _tag.Description == "Employee Commissions")
                {
                    for (int x = 0; x < mDisplayItems.EmployeeCommissions.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.EmployeeCommissions.Item[x].CaptDate != "" ? mDisplayItems.EmployeeCommissions.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.EmployeeCommissions.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.EmployeeCommissions.Item[x].IsReversal == false ? CashupTranType.Expense : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.EmployeeCommissions.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.EmployeeCommissions.Item[x].EffDate != "" ? mDisplayItems.EmployeeCommissions.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.EmployeeCommissions.Item[x].BankDate != "" ? mDisplayItems.EmployeeCommissions.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.EmployeeCommissions.Item[x].ReservationID != "" ? mDisplayItems.EmployeeCommissions.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.EmployeeCommissions.Item[x].Table != "" ? mDisplayItems.EmployeeCommissions.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.EmployeeCommissions.Item[x].Invoice != "" ? mDisplayItems.EmployeeCommissions.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.EmployeeCommissions.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.EmployeeCommissions.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.EmployeeCommissions.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.EmployeeCommissions.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.EmployeeCommissions.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.EmployeeCommissions.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.EmployeeCommissions.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.EmployeeCommissions.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.EmployeeCommissions.Item[x].IsReversal == false ? "Orange" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                //Posted Charges List
                if (mDisplayItems.PostedSales.Item != null && mDisplayItems.PostedSales.Item.Count > 0 && _tag.Description == "Posted Sales")
                {
                    // Posted Sales lists only the posted rows, which the Sales list also includes.
                    for (int x = 0; x < mDisplayItems.PostedSales.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.PostedSales.Item[x].CaptDate != "" ? mDisplayItems.PostedSales.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.PostedSales.Item[x].TransactionID;
                        // Top-level posted sales rows are always tagged as charges, even when
                        // reversed, unlike the posted category rows below.
                        _tag2.pType = CashupTranType.Charge;
                        _tag2.AccountID = mDisplayItems.PostedSales.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.PostedSales.Item[x].EffDate != "" ? mDisplayItems.PostedSales.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.PostedSales.Item[x].BankDate != "" ? mDisplayItems.PostedSales.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.PostedSales.Item[x].ReservationID != "" ? mDisplayItems.PostedSales.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.PostedSales.Item[x].Table != "" ? mDisplayItems.PostedSales.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.PostedSales.Item[x].Invoice != "" ? mDisplayItems.PostedSales.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.PostedSales.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.PostedSales.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.PostedSales.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.PostedSales.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.PostedSales.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.PostedSales.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.PostedSales.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.PostedSales.Item[x].OriginalUser;
                        // The colour still follows IsReversal, even though the kind above does
                        // not.
                        _transcashupItem.ForeColor = (mDisplayItems.PostedSales.Item[x].IsReversal == false ? "Green" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                foreach (string lst in mChargesPostedCategoriesNames)
                {
                    // lst carries the prefix, for example "Posted Food", which is the tag
                    // description the posted category headings use.
                    if (mDisplayItems.PostedSales.Item != null && mDisplayItems.PostedSales.Item.Count > 0 && _tag.Description == lst)
                    {
                        // Strips the "Posted " prefix added when the headings were built, to
                        // recover the category name stored on the rows.
                        string lstCategory = lst.Remove(0, "Posted ".Length);

                        for (int x = 0; x < mDisplayItems.PostedSales.Item.Count; x++)
                        {
                            // After stripping, "Posted Food" becomes "Food" and is compared with
                            // each posted row's Category.
                            if (lstCategory == mDisplayItems.PostedSales.Item[x].Category)
                            {
                                _transcashupItem = new TransCashupItem();
                                _transcashupItem.CaptDate = "  " + (mDisplayItems.PostedSales.Item[x].CaptDate != "" ? mDisplayItems.PostedSales.Item[x].CaptDate : string.Empty);
                                TransTagStruct _tag2 = new TransTagStruct();
                                _tag2.Description = _tag.Description + " - " + mDisplayItems.PostedSales.Item[x].TransactionID;
                                _tag2.pType = (mDisplayItems.PostedSales.Item[x].IsReversal == false ? CashupTranType.Charge : CashupTranType.AlteredTransactions);
                                _tag2.AccountID = mDisplayItems.PostedSales.Item[x].AccountID;
                                _transcashupItem.Tag = _tag2;
                                _transcashupItem.EffDate = mDisplayItems.PostedSales.Item[x].EffDate != "" ? mDisplayItems.PostedSales.Item[x].EffDate : string.Empty;
                                _transcashupItem.BankDate = mDisplayItems.PostedSales.Item[x].BankDate != "" ? mDisplayItems.PostedSales.Item[x].BankDate : string.Empty;
                                _transcashupItem.ReservationID = mDisplayItems.PostedSales.Item[x].ReservationID != "" ? mDisplayItems.PostedSales.Item[x].ReservationID : string.Empty;
                                _transcashupItem.Table = mDisplayItems.PostedSales.Item[x].Table != "" ? mDisplayItems.PostedSales.Item[x].Table : string.Empty;
                                _transcashupItem.Invoice = mDisplayItems.PostedSales.Item[x].Invoice != "" ? mDisplayItems.PostedSales.Item[x].Invoice : string.Empty;
                                _transcashupItem.ProductName = mDisplayItems.PostedSales.Item[x].ProductName;
                                _transcashupItem.DescriptionComments = mDisplayItems.PostedSales.Item[x].DescriptionComments;
                                _transcashupItem.Amount = mDisplayItems.PostedSales.Item[x].Amount;
                                _transcashupItem.ForexCurrSymbol = mDisplayItems.PostedSales.Item[x].ForexCurrSymbol;
                                _transcashupItem.ForexAmount = mDisplayItems.PostedSales.Item[x].ForexAmount;
                                _transcashupItem.Guest = mDisplayItems.PostedSales.Item[x].Guest;
                                _transcashupItem.UserName = mDisplayItems.PostedSales.Item[x].UserName;
                                _transcashupItem.OriginalUser = mDisplayItems.PostedSales.Item[x].OriginalUser;
                                _transcashupItem.ForeColor = (mDisplayItems.PostedSales.Item[x].IsReversal == false ? "Green" : "Red");
                                subItem.Add(_transcashupItem);
                            }
                        }
                    }
                }

                // Posted Expenses lists only the posted rows, which the Expenses list also holds.
                if (mDisplayItems.PostedExpenses.Item != null && mDisplayItems.PostedExpenses.Item.Count > 0 && _tag.Description == "Posted Expenses")
                {
                    for (int x = 0; x < mDisplayItems.PostedExpenses.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.PostedExpenses.Item[x].CaptDate != "" ? mDisplayItems.PostedExpenses.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.PostedExpenses.Item[x].TransactionID;
                        _tag2.AccountID = mDisplayItems.PostedExpenses.Item[x].AccountID;
                        _tag2.pType = (mDisplayItems.PostedExpenses.Item[x].IsReversal == false ? CashupTranType.Expense : CashupTranType.AlteredTransactions);
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.PostedExpenses.Item[x].EffDate != "" ? mDisplayItems.PostedExpenses.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.PostedExpenses.Item[x].BankDate != "" ? mDisplayItems.PostedExpenses.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.PostedExpenses.Item[x].ReservationID != "" ? mDisplayItems.PostedExpenses.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.PostedExpenses.Item[x].Table != "" ? mDisplayItems.PostedExpenses.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.PostedExpenses.Item[x].Invoice != "" ? mDisplayItems.PostedExpenses.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.PostedExpenses.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.PostedExpenses.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.PostedExpenses.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.PostedExpenses.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.PostedExpenses.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.PostedExpenses.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.PostedExpenses.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.PostedExpenses.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.PostedExpenses.Item[x].IsReversal == false ? "Orange" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                //Posted Payments List
                if (mDisplayItems.PostedPayments.Item != null && mDisplayItems.PostedPayments.Item.Count > 0 && _tag.Description == "Posted Payments")
                {
                    // Posted payments of every type, as fetched with AllPayments.
                    for (int x = 0; x < mDisplayItems.PostedPayments.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.PostedPayments.Item[x].CaptDate != "" ? mDisplayItems.PostedPayments.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.PostedPayments.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.PostedPayments.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.PostedPayments.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.PostedPayments.Item[x].EffDate != "" ? mDisplayItems.PostedPayments.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.PostedPayments.Item[x].BankDate != "" ? mDisplayItems.PostedPayments.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.PostedPayments.Item[x].ReservationID != "" ? mDisplayItems.PostedPayments.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.PostedPayments.Item[x].Table != "" ? mDisplayItems.PostedPayments.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.PostedPayments.Item[x].Invoice != "" ? mDisplayItems.PostedPayments.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.PostedPayments.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.PostedPayments.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.PostedPayments.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.PostedPayments.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.PostedPayments.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.PostedPayments.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.PostedPayments.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.PostedPayments.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.PostedPayments.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                //Posted Gratuities List
                if (mDisplayItems.PostedGratuities.Item != null && mDisplayItems.PostedGratuities.Item.Count > 0 && _tag.Description == "Posted Gratuities")
                {
                    for (int x = 0; x < mDisplayItems.PostedGratuities.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.PostedGratuities.Item[x].CaptDate != "" ? mDisplayItems.PostedGratuities.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.PostedGratuities.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.PostedGratuities.Item[x].IsReversal == false ? CashupTranType.Expense : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.PostedGratuities.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.PostedGratuities.Item[x].EffDate != "" ? mDisplayItems.PostedGratuities.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.PostedGratuities.Item[x].BankDate != "" ? mDisplayItems.PostedGratuities.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.PostedGratuities.Item[x].ReservationID != "" ? mDisplayItems.PostedGratuities.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.PostedGratuities.Item[x].Table != "" ? mDisplayItems.PostedGratuities.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.PostedGratuities.Item[x].Invoice != "" ? mDisplayItems.PostedGratuities.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.PostedGratuities.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.PostedGratuities.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.PostedGratuities.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.PostedGratuities.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.PostedGratuities.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.PostedGratuities.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.PostedGratuities.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.PostedGratuities.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.PostedGratuities.Item[x].IsReversal == false ? "Orange" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                // Cash and the payment sections that follow hold rows from the payment query run
                // without the posted condition.
                if (mDisplayItems.Cash.Item != null && mDisplayItems.Cash.Item.Count > 0 && _tag.Description == "Cash")
                {
                    for (int x = 0; x < mDisplayItems.Cash.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Cash.Item[x].CaptDate != "" ? mDisplayItems.Cash.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Cash.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.Cash.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.Cash.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Cash.Item[x].EffDate != "" ? mDisplayItems.Cash.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Cash.Item[x].BankDate != "" ? mDisplayItems.Cash.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Cash.Item[x].ReservationID != "" ? mDisplayItems.Cash.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Cash.Item[x].Table != "" ? mDisplayItems.Cash.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Cash.Item[x].Invoice != "" ? mDisplayItems.Cash.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Cash.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Cash.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Cash.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Cash.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.Cash.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.Cash.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Cash.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Cash.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Cash.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                if (mDisplayItems.Payout.Item != null && mDisplayItems.Payout.Item.Count > 0 && _tag.Description == "Payout")
                {
                    for (int x = 0; x < mDisplayItems.Payout.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Payout.Item[x].CaptDate != "" ? mDisplayItems.Payout.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Payout.Item[x].TransactionID;
                        _tag2.pType = (mDisplayItems.Payout.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _tag2.AccountID = mDisplayItems.Payout.Item[x].AccountID;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Payout.Item[x].EffDate != "" ? mDisplayItems.Payout.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Payout.Item[x].BankDate != "" ? mDisplayItems.Payout.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Payout.Item[x].ReservationID != "" ? mDisplayItems.Payout.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Payout.Item[x].Table != "" ? mDisplayItems.Payout.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Payout.Item[x].Invoice != "" ? mDisplayItems.Payout.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Payout.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Payout.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Payout.Item[x].Amount;
                        _transcashupItem.ForexAmount = mDisplayItems.Payout.Item[x].ForexAmount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Payout.Item[x].ForexCurrSymbol;
                        _transcashupItem.Guest = mDisplayItems.Payout.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Payout.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Payout.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Payout.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                if (mDisplayItems.CreditCard.Item != null && mDisplayItems.CreditCard.Item.Count > 0 && _tag.Description == "Credit Card")
                {
                    for (int x = 0; x < mDisplayItems.CreditCard.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.CreditCard.Item[x].CaptDate != "" ? mDisplayItems.CreditCard.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.CreditCard.Item[x].TransactionID;
                        _tag2.AccountID = mDisplayItems.CreditCard.Item[x].AccountID;
                        _tag2.pType = (mDisplayItems.CreditCard.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.CreditCard.Item[x].EffDate != "" ? mDisplayItems.CreditCard.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.CreditCard.Item[x].BankDate != "" ? mDisplayItems.CreditCard.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.CreditCard.Item[x].ReservationID != "" ? mDisplayItems.CreditCard.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.CreditCard.Item[x].Table != "" ? mDisplayItems.CreditCard.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.CreditCard.Item[x].Invoice != "" ? mDisplayItems.CreditCard.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.CreditCard.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.CreditCard.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.CreditCard.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.CreditCard.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.CreditCard.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.CreditCard.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.CreditCard.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.CreditCard.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.CreditCard.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                if (mDisplayItems.Transfer.Item != null && mDisplayItems.Transfer.Item.Count > 0 && _tag.Description == "Transfer")
                {
                    for (int x = 0; x < mDisplayItems.Transfer.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.Transfer.Item[x].CaptDate != "" ? mDisplayItems.Transfer.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.Transfer.Item[x].TransactionID;
                        _tag2.AccountID = mDisplayItems.Transfer.Item[x].AccountID;
                        _tag2.pType = (mDisplayItems.Transfer.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.Transfer.Item[x].EffDate != "" ? mDisplayItems.Transfer.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.Transfer.Item[x].BankDate != "" ? mDisplayItems.Transfer.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.Transfer.Item[x].ReservationID != "" ? mDisplayItems.Transfer.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.Transfer.Item[x].Table != "" ? mDisplayItems.Transfer.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.Transfer.Item[x].Invoice != "" ? mDisplayItems.Transfer.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.Transfer.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.Transfer.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.Transfer.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.Transfer.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.Transfer.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.Transfer.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.Transfer.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.Transfer.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.Transfer.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }

                if (mDisplayItems.OtherTotalPayment.Item != null && mDisplayItems.OtherTotalPayment.Item.Count > 0 && _tag.Description == "Other Total Payment")
                {
                    for (int x = 0; x < mDisplayItems.OtherTotalPayment.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.OtherTotalPayment.Item[x].CaptDate != "" ? mDisplayItems.OtherTotalPayment.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.OtherTotalPayment.Item[x].TransactionID;
                        _tag2.AccountID = mDisplayItems.OtherTotalPayment.Item[x].AccountID;
                        _tag2.pType = (mDisplayItems.OtherTotalPayment.Item[x].IsReversal == false ? CashupTranType.Payment : CashupTranType.AlteredTransactions);
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.OtherTotalPayment.Item[x].EffDate != "" ? mDisplayItems.OtherTotalPayment.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.OtherTotalPayment.Item[x].BankDate != "" ? mDisplayItems.OtherTotalPayment.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.OtherTotalPayment.Item[x].ReservationID != "" ? mDisplayItems.OtherTotalPayment.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.OtherTotalPayment.Item[x].Table != "" ? mDisplayItems.OtherTotalPayment.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.OtherTotalPayment.Item[x].Invoice != "" ? mDisplayItems.OtherTotalPayment.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.OtherTotalPayment.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.OtherTotalPayment.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.OtherTotalPayment.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.OtherTotalPayment.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.OtherTotalPayment.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.OtherTotalPayment.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.OtherTotalPayment.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.OtherTotalPayment.Item[x].OriginalUser;
                        _transcashupItem.ForeColor = (mDisplayItems.OtherTotalPayment.Item[x].IsReversal == false ? "Blue" : "Red");
                        subItem.Add(_transcashupItem);
                    }
                }
                // Nothing in this class fills AlteredTransactions or creates a heading with this
                // description.
                if (mDisplayItems.AlteredTransactions.Item != null && mDisplayItems.AlteredTransactions.Item.Count > 0 && _tag.Description == "Altered Transactions by User")
                {
                    for (int x = 0; x < mDisplayItems.AlteredTransactions.Item.Count; x++)
                    {
                        _transcashupItem = new TransCashupItem();
                        _transcashupItem.CaptDate = "  " + (mDisplayItems.AlteredTransactions.Item[x].CaptDate != "" ? mDisplayItems.AlteredTransactions.Item[x].CaptDate : string.Empty);
                        TransTagStruct _tag2 = new TransTagStruct();
                        _tag2.Description = _tag.Description + " - " + mDisplayItems.AlteredTransactions.Item[x].TransactionID;
                        _tag2.AccountID = mDisplayItems.AlteredTransactions.Item[x].AccountID;
                        _tag2.pType = CashupTranType.AlteredTransactions;
                        _transcashupItem.Tag = _tag2;
                        _transcashupItem.EffDate = mDisplayItems.AlteredTransactions.Item[x].EffDate != "" ? mDisplayItems.AlteredTransactions.Item[x].EffDate : string.Empty;
                        _transcashupItem.BankDate = mDisplayItems.AlteredTransactions.Item[x].BankDate != "" ? mDisplayItems.AlteredTransactions.Item[x].BankDate : string.Empty;
                        _transcashupItem.ReservationID = mDisplayItems.AlteredTransactions.Item[x].ReservationID != "" ? mDisplayItems.AlteredTransactions.Item[x].ReservationID : string.Empty;
                        _transcashupItem.Table = mDisplayItems.AlteredTransactions.Item[x].Table != "" ? mDisplayItems.AlteredTransactions.Item[x].Table : string.Empty;
                        _transcashupItem.Invoice = mDisplayItems.AlteredTransactions.Item[x].Invoice != "" ? mDisplayItems.AlteredTransactions.Item[x].Invoice : string.Empty;
                        _transcashupItem.ProductName = mDisplayItems.AlteredTransactions.Item[x].ProductName;
                        _transcashupItem.DescriptionComments = mDisplayItems.AlteredTransactions.Item[x].DescriptionComments;
                        _transcashupItem.Amount = mDisplayItems.AlteredTransactions.Item[x].Amount;
                        _transcashupItem.ForexCurrSymbol = mDisplayItems.AlteredTransactions.Item[x].ForexCurrSymbol;
                        _transcashupItem.ForexAmount = mDisplayItems.AlteredTransactions.Item[x].ForexAmount;
                        _transcashupItem.Guest = mDisplayItems.AlteredTransactions.Item[x].Guest;
                        _transcashupItem.UserName = mDisplayItems.AlteredTransactions.Item[x].UserName;
                        _transcashupItem.OriginalUser = mDisplayItems.AlteredTransactions.Item[x].OriginalUser;
                        // Every row here is red and tagged AlteredTransactions, with no check of
                        // IsReversal.
                        _transcashupItem.ForeColor = "Red";
                        subItem.Add(_transcashupItem);
                    }
                }
            }

            // Empty for headings that have no block, such as Revenue, Total Payments and Balance.
            return subItem;
        }
        #endregion Private Methods
    }
}
