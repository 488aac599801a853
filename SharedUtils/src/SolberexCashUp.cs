/*
 * Builds a ListView of cash-up reconciliation figures for one user's cash-up, for all of a user's
 * transactions, or for a consolidated cash-up, using one aggregate SQL query over SdTransactions
 * and SXCashUps. loadPerUserCashUp first calls PrintCashUpDisplay. It then turns its arguments
 * into an outer WHERE filter on T and an optional comma list of cash-up numbers, and these decide
 * the form of every correlated subquery. The result has one row per cash-up number and user. Those
 * rows are either listed one item each or summed into a single item. Both paths add the same
 * sequence of sub-items and call getComputerUserValues for the computer-user and tax figures, so a
 * change to the column order must be made in both.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Windows.Forms;


using JalvaVel;
using BelraBex;

namespace SharedUtils
{
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhCashUp : FormTemplate
    {
        /// <summary>
        /// Returns a newly created ListView whose items each carry a KeyValuePair of cash-up number
        /// and user ID in Tag. An ID at or below zero changes the outer filter. pIsConsolidated
        /// switches both the filter and whether rows become separate items or one summed item.
        /// </summary>
        private ListView loadPerUserCashUp(int pCashUpID, int pUserID, bool pIsConsolidated = false)
        {
            // PrintCashUpDisplay runs before any query is built. In consolidated mode it receives
            // the mUserID member rather than pUserID.
            if (pIsConsolidated)
            {
                PrintCashUpDisplay(mUserID, pCashUpID, true);
            }
            else
            {
                PrintCashUpDisplay(pUserID, pCashUpID, false);
            }

            // lCashUpIDs becomes a comma list of cash-up numbers; while it stays empty, the
            // subqueries are built in their simpler form. lWhere becomes the outer filter on T.
            string lCashUpIDs = "";
            string lWhere = "";
            ListView lList = new ListView();


            if (!pIsConsolidated)
            {
                // Both IDs must be positive to filter by cash-up number. For example, pCashUpID 0
                // with pUserID 12 falls to the else branch and selects every transaction of user
                // 12.
                if (pCashUpID > 0 && pUserID > 0)
                {
                    //use cash up for sales taken up by specific user
                    lCashUpIDs = string.Format("{0}", pCashUpID);
                    lWhere += "CashUpNumber IS NOT NULL AND T.CashUpNumber=" + pCashUpID.ToString();
                }
                else 
                {
                    // This branch has no CashUpNumber IS NOT NULL test, so a user's rows with a
                    // NULL CashUpNumber form their own group. Since TT.CashUpNumber=T.CashUpNumber
                    // never matches NULL in SQL, that group's subquery sums come back NULL.
                    lWhere += "T.UserID=" + pUserID.ToString();
                }

            }
            else
            {
                List<int> lCashUpIDsInConsolidatedCashUp = getConsCashUpIDs(pCashUpID);
                // With no IDs in the consolidated cash-up, lWhere selects pCashUpID alone and lCashUpIDs stays
                // empty, so the query below falls back to the CashUpNumber-only subqueries.
                if (lCashUpIDsInConsolidatedCashUp.Count > 0)
                {
                    // Each ID is followed by " ,", so IDs 5 and 7 give "5 ,7 ,".
                    for (int x = 0; x < lCashUpIDsInConsolidatedCashUp.Count; x++)
                        lCashUpIDs += lCashUpIDsInConsolidatedCashUp[x] + " ,";

                    // Dropping the last character turns "5 ,7 ," into "5 ,7 ". The trailing space
                    // is still valid inside IN ( ... ), where the list is used both here and in
                    // every subquery.
                    lCashUpIDs = lCashUpIDs.Remove(lCashUpIDs.Length - 1, 1); //remove last comma

                    lWhere += "CashUpNumber IS NOT NULL AND T.CashUpNumber IN ( " + lCashUpIDs + " )";
                }
                else
                {
                    lWhere += "CashUpNumber IS NOT NULL AND T.CashUpNumber=" + pCashUpID.ToString();
                }
            }
            Cursor.Current = Cursors.WaitCursor;

            string lCashUpIDString = "";
            // Both forms end inside an open subquery and its WHERE clause. Each use below must
            // therefore append its own conditions, a closing parenthesis and an alias.
            if (string.IsNullOrEmpty(lCashUpIDs))
            {
                // Without an ID list, each subquery matches on the outer row's CashUpNumber and UserID only.
                // No reversal negation is applied.
                lCashUpIDString = ",(SELECT SUM(CAST(Amount AS DECIMAL(19,4))) FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber AND TT.UserID=T.UserID";
            }
            else
            {
                // In the ID-list form, a row counts for an outer group either through its own
                // CashUpNumber and UserID, or through Reversed_CashUpNumber and Change_UserID. Any
                // row with Reversed_CashUpNumber above zero is summed with its sign flipped, so an
                // Amount of 40 adds -40.
                lCashUpIDString = ",(SELECT SUM(CAST((CASE WHEN TT.Reversed_CashUpNumber > 0 THEN Amount * -1 ELSE Amount END) AS DECIMAL(19,4)))" +
                                  "  FROM SdTransactions TT " +
                                  " WHERE ((TT.CashUpNumber IN (" + lCashUpIDs + ") AND TT.CashUpNumber=T.CashUpNumber AND TT.UserID=T.UserID)" +
                                  " OR (TT.Reversed_CashUpNumber IN (" + lCashUpIDs + ") AND TT.Reversed_CashUpNumber=T.CashUpNumber AND TT.Change_UserID=T.UserID))";
            }

            // Result columns by index are 0 UserID, 1 CashUpNumber, 2 date, 3 CashedUpSales, 4
            // postings, 5 Expenses, 6 Cash, 7 CreditCard, 8 Transfer, 9 OtherPayments, 10
            // PayoutPayments, 11 Gratuities, 12 EmployeeComissions, 13 FloatReceived sum, 14
            // SXCashUps Total sum, 15 Expensepostings, 16 Paymentpostings and 17
            // GratuitiesPosting. Both readers below use these positions, so inserting a subquery
            // shifts every later index. GROUP BY gives one row per cash-up number and user,
            // ordered by cash-up number.
            string lSQL = "SELECT UserID,CashUpNumber,(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber)" +
                          lCashUpIDString +
                          " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND " +
										      " (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) AND " +
											    "((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL) AND " +
										    	"((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)) AS CashedUpSales" +

							      lCashUpIDString +
                          " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND " +
                          "TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                          "(((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                          "(TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS postings" +
                          //expenses
                          lCashUpIDString +
                          " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (" +
                                (int)Enums.ExpenseType.ChequePayment + "," +
                                (int)Enums.ExpenseType.AccountLoyaltyPoints + "," +
                                (int)Enums.ExpenseType.Breakages + "," +
                                (int)Enums.ExpenseType.VoucherPayments + "," +
                                (int)Enums.ExpenseType.VoucherRedeem + "," +
                                (int)Enums.ExpenseType.StaffFood + "," +
                                (int)Enums.ExpenseType.SalesRepresentative + "," +
                                (int)Enums.ExpenseType.ReplacedVoucher + ")) AS Expenses" +
                          //cash
                          lCashUpIDString +
                          " AND ((TT.PaymentTypeID=" + (int)Enums.PaymentType.Cash + "))) AS Cash" +
                          //Credit card
                          lCashUpIDString +
                          " AND ((TT.PaymentTypeID IN (" + (int)Enums.PaymentType.CreditCard + "," + (int)Enums.PaymentType.PartialCreditCard + ")))) AS CreditCard" +
                          //transfer
                          lCashUpIDString +
                          " AND ((TT.PaymentTypeID IN (" + (int)Enums.PaymentType.Chq + "," + (int)Enums.PaymentType.DirectoryTransfer + "," + (int)Enums.PaymentType.Nedbank + ")) OR (TT.ExpenseTypeID IN (" + (int)Enums.ExpenseType.ChequePayment + ")))) AS Transfer" +
                       
                          //other payment type id's
                          lCashUpIDString +
                          " AND TT.PaymentTypeID IS NOT NULL AND TT.PaymentTypeID NOT IN (" +
                              (int)Enums.PaymentType.Cash + "," +
                              (int)Enums.PaymentType.CreditCard + "," +
                              (int)Enums.PaymentType.PartialCreditCard + "," +
                              (int)Enums.PaymentType.Chq + "," +
                              (int)Enums.PaymentType.DirectoryTransfer + "," +
                              (int)Enums.PaymentType.Nedbank + "," +
                              (int)Enums.PaymentType.PartialCashPayment + ")) AS OtherPayments" +
                          //payout
                          lCashUpIDString +
                          " AND ((TT.PaymentTypeID IN (" + (int)Enums.PaymentType.PartialCashPayment + ")))) AS PayoutPayments " +
						              //Gratuities
                          lCashUpIDString +
                          " AND ((TT.ExpenseTypeID IN (" + (int)Enums.ExpenseType.VoucherRedeem + "," + (int)Enums.ExpenseType.StaffFood + "," + (int)Enums.ExpenseType.SalesRepresentative + "," + (int)Enums.ExpenseType.ReplacedVoucher + ")))) AS Gratuities " +
                          lCashUpIDString +
                          " AND ((TT.ExpenseTypeID  IN (" + (int)Enums.ExpenseType.AccountLoyaltyPoints + "," + (int)Enums.ExpenseType.VoucherPayments + "," + (int)Enums.ExpenseType.Breakages + "))))" +
                          " AS EmployeeComissions " +
                          //float received and totals from SXCashUps
                          ",(SELECT SUM(CAST(FloatReceived AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" +
                          ",(SELECT SUM(CAST(Total AS DECIMAL(19,4))) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" +
                          lCashUpIDString +
                          " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (" +
                              (int)Enums.ExpenseType.ChequePayment + "," +
                              (int)Enums.ExpenseType.AccountLoyaltyPoints + "," +
                              (int)Enums.ExpenseType.Breakages + "," +
                              (int)Enums.ExpenseType.VoucherPayments + "," +
                              (int)Enums.ExpenseType.VoucherRedeem + "," +
                              (int)Enums.ExpenseType.StaffFood + "," +
                              (int)Enums.ExpenseType.SalesRepresentative + "," +
                              (int)Enums.ExpenseType.ReplacedVoucher + ") AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                              "(((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                              "(TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Expensepostings" +

                          lCashUpIDString +
                          " AND TT.PaymentTypeID Is NOT NULL AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                          "(((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                          "(TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Paymentpostings" +

                          lCashUpIDString +
                          " AND TT.ExpenseTypeID IS NOT NULL AND ((TT.ExpenseTypeID IN (" +
                              (int)Enums.ExpenseType.VoucherRedeem + "," +
                              (int)Enums.ExpenseType.StaffFood + "," +
                              (int)Enums.ExpenseType.SalesRepresentative + "," +
                              (int)Enums.ExpenseType.ReplacedVoucher + "))) AND TT.PosTabID IS NOT NULL " +
                              "AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                              "(((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR " +
                              "(TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS GratuitiesPosting  " +
                          "FROM SdTransactions T WHERE " + lWhere + " GROUP BY CashUpNumber, UserID ORDER BY CashUpNumber";

            // Among product and levy rows, CashedUpSales leaves out exactly the tab rows that
            // postings takes in: those whose tab has an external reservation or account, or that
            // carry a ReservationID or AccountID. A ChequePayment expense counts under Transfer
            // rather than Expenses. A PartialCashPayment counts only under PayoutPayments, never
            // under OtherPayments.
            DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSQL));

            // In per-user mode each result row becomes one item. In consolidated mode every row is
            // summed into a single item.
            if (!pIsConsolidated)
            {            
                foreach (DataRow lDataRow in lTable.Rows)
                {
                    // The cash-up number is read from column 1. The same value is read again for
                    // the Tag further down.
                    int lCashUpNumber = SdlDB.SQLGetId(lDataRow[1]);
                    decimal lSalesAmount = SdlDB.SQLGetDecimal(lDataRow[3]); //cashedupsales
                    decimal lPostings = SdlDB.SQLGetDecimal(lDataRow[4]);
                    decimal lExpenses = SdlDB.SQLGetDecimal(lDataRow[5]);
                    decimal lCash = SdlDB.SQLGetDecimal(lDataRow[6]);
                    decimal lCreditCard = SdlDB.SQLGetDecimal(lDataRow[7]);
                    decimal lTransfer = SdlDB.SQLGetDecimal(lDataRow[8]);
                    decimal lOtherPayment = SdlDB.SQLGetDecimal(lDataRow[9]);
                    decimal lPayout = SdlDB.SQLGetDecimal(lDataRow[10]);

                    // Index 11 is the Gratuities column, held here under a commission name, and
                    // index 12 is EmployeeComissions.
                    decimal lComissionAmount = SdlDB.SQLGetDecimal(lDataRow[11]);
                    decimal lEmployeeComission = SdlDB.SQLGetDecimal(lDataRow[12]);
                    // The float is made non-positive whatever its stored sign, so 500 and -500
                    // both become -500.
                    decimal lFloatReceived = -System.Math.Abs(SdlDB.SQLGetDecimal(lDataRow[13]));
                    // Index 14 holds the SXCashUps Total sum. Indexes 15, 16 and 17 are the
                    // Expensepostings, Paymentpostings and GratuitiesPosting columns.
                    decimal lCashNeeded = SdlDB.SQLGetDecimal(lDataRow[14]);
                    decimal lCashOverUnder = SdlDB.SQLGetDecimal(lDataRow[15]);
                    decimal lCashUpTotals = SdlDB.SQLGetDecimal(lDataRow[16]);
                    decimal lGratuitiesPosted = SdlDB.SQLGetDecimal(lDataRow[17]);

                    // For example, CashedUpSales 1000 and postings 200 give lTotalSales 1200. An
                    // Expenses sum of -150 then gives lMinusExpenses 1050, since the expense sum
                    // is added rather than subtracted.
                    decimal lTotalSales = lSalesAmount + lPostings;
                    decimal lMinusExpenses = lTotalSales + lExpenses;
                    
                    // The item text is the user's name from column 0. The sub-items follow in
                    // fixed column order, starting with the cash-up number and only the time part
                    // of the date.
                    ListViewItem lItem = new ListViewItem(SdlCache.GetUserFirstLastName(SdlDB.SQLGetId(lDataRow[0])));
                    lItem.SubItems.Add(lCashUpNumber.ToString("0"));
                    lItem.SubItems.Add(SdlDB.SQLGetDateTime(lDataRow[2]).ToString("HH:mm:ss"));

                    lItem.SubItems.Add(lTotalSales.ToString("0.00"));
                    lItem.SubItems.Add(lExpenses.ToString("0.00"));
                    lItem.SubItems.Add(lMinusExpenses.ToString("0.00"));

                    // This column shows the postings figure, which is already included in the
                    // total-sales column above it.
                    lItem.SubItems.Add(lPostings.ToString("0.00"));
                    lItem.SubItems.Add(lCashOverUnder.ToString("0.00"));
                    lItem.SubItems.Add(lCash.ToString("0.00"));
                    lItem.SubItems.Add(lPayout.ToString("0.00"));
                    lItem.SubItems.Add(lCreditCard.ToString("0.00"));
                    lItem.SubItems.Add(lTransfer.ToString("0.00"));
                    lItem.SubItems.Add(lOtherPayment.ToString("0.00"));                    
                    // This is the sum of cash, credit card, transfer and other payments. The
                    // payout column is not part of it.
                    lItem.SubItems.Add((lOtherPayment + lCash + lTransfer + lCreditCard).ToString("0.00"));
                    lItem.SubItems.Add(lCashUpTotals.ToString("0.00"));
                    lItem.SubItems.Add(lComissionAmount.ToString("0.00"));
                    lItem.SubItems.Add(lGratuitiesPosted.ToString("0.00"));
                    // The difference column takes lMinusExpenses plus the four payment columns
                    // plus the index-11 amount, minus postings and the three posting columns. For
                    // example, 1050 + 1100 + 0 - (200 + 0 + 0 + 0) gives 1950.
                    lItem.SubItems.Add((lMinusExpenses + (lOtherPayment + lCash + lCreditCard + lTransfer) + lComissionAmount - (lPostings + lCashOverUnder + lCashUpTotals + lGratuitiesPosted)).ToString("0.00"));

                    lItem.SubItems.Add(lEmployeeComission.ToString("0.00"));

                    decimal lCashOverUnderCashOverUnderMinusComputerUser;
                    decimal lComputerUserCashOverUnder;
                    decimal lTaxCashUp;
                    decimal lTaxCashUpToComputerUser;

                    // The call uses pCashUpID rather than this row's own cash-up number, so every
                    // row in the loop passes the same arguments. All four outputs are read only
                    // after the call.
                    getComputerUserValues(pCashUpID, pIsConsolidated, out lCashOverUnderCashOverUnderMinusComputerUser, out lComputerUserCashOverUnder, out lTaxCashUp, out lTaxCashUpToComputerUser);

                    // The two computer-user out values are added to form the total column. The two
                    // tax outputs are combined separately below.
                    decimal lTotalUserCO = lCashOverUnderCashOverUnderMinusComputerUser + lComputerUserCashOverUnder;
                    lItem.SubItems.Add(lFloatReceived.ToString("0.00"));
                    lItem.SubItems.Add(lCashOverUnderCashOverUnderMinusComputerUser.ToString("0.00"));//CashOverUnderMinusComputerUser
                    lItem.SubItems.Add(lComputerUserCashOverUnder.ToString("0.00"));
                    lItem.SubItems.Add(lTotalUserCO.ToString("0.00"));//total

                    decimal lTotalTaxCashup = lTaxCashUp + lTaxCashUpToComputerUser;
                    // Signs are dropped before subtracting. For example, lTotalUserCO -30 and
                    // lTotalTaxCashup 10 give 30 - 10 = 20; lTotalUserCO 30 with lTotalTaxCashup
                    // -10 gives the same 20.
                    decimal lLocalCashOverUnder = System.Math.Abs(lTotalUserCO) - System.Math.Abs(lTotalTaxCashup);


                    lItem.SubItems.Add(lLocalCashOverUnder.ToString("0.00"));//local cashup
                    // The Tag pairs this row's CashUpNumber with its UserID, which is the key any
                    // later handler of the item reads.
                    lItem.Tag = new KeyValuePair<int, int>(SdlDB.SQLGetId(lDataRow[1]), SdlDB.SQLGetId(lDataRow[0]));
                    lList.Items.Add(lItem);
                }
           }else{
                // If the query returns no rows, the single item is still built, with zero totals
                // and the current time.
                DateTime lCashUpDate = DateTime.Now;
                // The consolidated item shows pCashUpID as its number, not any cash-up number
                // taken from the rows.
                int lCashUpNum = pCashUpID;

                decimal lSalesAmount = 0;
                decimal lCashedupSales = 0;
                decimal lExpenses = 0;
                decimal lCash = 0;
                decimal lCreditCard = 0;
                decimal lTransfer = 0;
                decimal lOtherPayment = 0;
                decimal lPayout = 0;
                decimal lGratuities = 0;
                decimal lEmployeeComission = 0;
                decimal lFloatReceived = 0;
                decimal lCashNeeded = 0;
                decimal lCashOverUnder = 0;
                decimal lCashUpTotals = 0;
                decimal lGratuitiesPosted = 0;

                foreach (DataRow lDataRow in lTable.Rows)
                {
                    // The date is overwritten on every row, so the time shown comes from the last
                    // row, which has the highest cash-up number.
                    lCashUpDate = SdlDB.SQLGetDateTime(lDataRow[2]);

                    // The indexes match the per-user path. Here index 4 (postings) is summed into
                    // lCashedupSales and index 11 into lGratuities.
                    lSalesAmount += SdlDB.SQLGetDecimal(lDataRow[3]); //cashedupsales
                    lCashedupSales += SdlDB.SQLGetDecimal(lDataRow[4]);
                    lExpenses += SdlDB.SQLGetDecimal(lDataRow[5]);
                    lCash += SdlDB.SQLGetDecimal(lDataRow[6]);
                    lCreditCard += SdlDB.SQLGetDecimal(lDataRow[7]);
                    lTransfer += SdlDB.SQLGetDecimal(lDataRow[8]);
                    lOtherPayment += SdlDB.SQLGetDecimal(lDataRow[9]);
                    lPayout += SdlDB.SQLGetDecimal(lDataRow[10]);
                    lGratuities += SdlDB.SQLGetDecimal(lDataRow[11]);
                    lEmployeeComission += SdlDB.SQLGetDecimal(lDataRow[12]);
                    // Each row's float is made non-positive before it is summed, so -500 and 300
                    // add up to -800.
                    lFloatReceived += -System.Math.Abs(SdlDB.SQLGetDecimal(lDataRow[13]));
                    lCashNeeded += SdlDB.SQLGetDecimal(lDataRow[14]);
                    lCashOverUnder += SdlDB.SQLGetDecimal(lDataRow[15]);
                    lCashUpTotals += SdlDB.SQLGetDecimal(lDataRow[16]);
                    lGratuitiesPosted += SdlDB.SQLGetDecimal(lDataRow[17]);
                }

                decimal lTotalSales = lSalesAmount + lCashedupSales;
                // The per-user formulas are applied to the summed values. For example, summed
                // sales of 1000, postings of 200 and expenses of -150 give 1200 and 1050.
                decimal lMinusExpenses = lTotalSales + lExpenses;

                        //User
                        ListViewItem lItem = new ListViewItem(SdlCache.GetUserFirstLastName(pUserID));
                        // The item text above comes from pUserID as passed, before any lookup of a
                        // negative user ID further down.
                        lItem.SubItems.Add(lCashUpNum.ToString("0"));
                        lItem.SubItems.Add(lCashUpDate.ToString("HH:mm:ss"));
                        lItem.SubItems.Add(lTotalSales.ToString("0.00"));
                        lItem.SubItems.Add(lExpenses.ToString("0.00"));
                        lItem.SubItems.Add(lMinusExpenses.ToString("0.00"));

                        lItem.SubItems.Add(lCashedupSales.ToString("0.00"));
                        lItem.SubItems.Add(lCashOverUnder.ToString("0.00"));
                        lItem.SubItems.Add(lCash.ToString("0.00"));
                        // As in the per-user rows, a payout sub-item is added here. Every later
                        // column sits in the same position as in a per-user row.
                        lItem.SubItems.Add(lPayout.ToString("0.00"));
                        lItem.SubItems.Add(lCreditCard.ToString("0.00"));
                        lItem.SubItems.Add(lTransfer.ToString("0.00"));
                        lItem.SubItems.Add(lOtherPayment.ToString("0.00"));
                        lItem.SubItems.Add((lOtherPayment + lCash + lTransfer + lCreditCard).ToString("0.00"));
                        lItem.SubItems.Add(lCashUpTotals.ToString("0.00"));
                        lItem.SubItems.Add(lGratuities.ToString("0.00"));
                        lItem.SubItems.Add(lGratuitiesPosted.ToString("0.00"));
                        // This is the same difference formula as in per-user mode, with
                        // lGratuities in the slot that lComissionAmount fills there.
                        lItem.SubItems.Add((lMinusExpenses + (lOtherPayment + lCash + lCreditCard + lTransfer) + lGratuities - (lCashedupSales + lCashOverUnder + lCashUpTotals + lGratuitiesPosted)).ToString("0.00"));

                        lItem.SubItems.Add(lEmployeeComission.ToString("0.00"));

                        decimal lCashOverUnderCashOverUnderMinusComputerUser;
                        decimal lComputerUserCashOverUnder;
                        decimal lTaxCashUp;
                        decimal lTaxCashUpToComputerUser;
                        // The consolidated flag is passed as true, so getComputerUserValues
                        // receives the consolidated cash-up number in pCashUpID.
                        getComputerUserValues(pCashUpID, pIsConsolidated, out lCashOverUnderCashOverUnderMinusComputerUser, out lComputerUserCashOverUnder, out lTaxCashUp, out lTaxCashUpToComputerUser);

                        decimal lTotalUserCO = lCashOverUnderCashOverUnderMinusComputerUser + lComputerUserCashOverUnder;

                        lItem.SubItems.Add(lFloatReceived.ToString("0.00"));
                        lItem.SubItems.Add(lCashOverUnderCashOverUnderMinusComputerUser.ToString("0.00"));//CashOverUnderMinusComputerUser

                        lItem.SubItems.Add(lComputerUserCashOverUnder.ToString("0.00"));
                        lItem.SubItems.Add(lTotalUserCO.ToString("0.00"));//total

                        decimal lTotalTaxCashup = lTaxCashUp + lTaxCashUpToComputerUser;
                        // The sign-dropping subtraction matches the per-user path. For example,
                        // -30 and 10 give 20.
                        decimal lLocalCashOverUnder = System.Math.Abs(lTotalUserCO) - System.Math.Abs(lTotalTaxCashup);
                        lItem.SubItems.Add(lLocalCashOverUnder.ToString("0.00"));//local cashup

                        // A negative pUserID is replaced by getUserID(pCashUpID, true). This
                        // affects only the Tag, because the item text was already built from the
                        // original value.
                        if (pUserID < 0)
                            pUserID = getUserID(pCashUpID, true);

                        // The Tag uses pCashUpID, which matches the number shown in the item's
                        // first sub-item.
                        lItem.Tag = new KeyValuePair<int, int>(pCashUpID, pUserID);
                        lList.Items.Add(lItem);
                }

            // In either mode the list is returned holding all items built above. With no result
            // rows, a per-user call returns it with no items.
            lList.EndUpdate();
            return lList;
        }
    }
}
