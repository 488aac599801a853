/*
 * Builds the cash-up report's data: an employee commission block written to the Excel sheet, and
 * SQL filter strings that select transactions for the detail views of returns, charges, expenses,
 * gratuities, commissions and payments. Each public-facing getter first calls
 * getCashupStrInclAltered, which also resets the shared mCurrentCashUpIDs list. The getter then
 * adds a posted or not-posted condition based on the linked POS tab, reservation and account. It
 * hands the result to a builder that adds the type filter, GROUP BY and ORDER BY before passing
 * everything to cashupDetails. expandALL separately drives printCashupData until every list row
 * has been expanded or collapsed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using DorraVan;

namespace SharedUtils
{
    public partial class SuhCashUp : JalvaVel.FormTemplate
    {
        #region private methods

        /// <summary>
        /// Writes up to three commission blocks (POS, reservations, conference) starting one row
        /// below pRow and returns the row after the last one written. Each block is written only
        /// when the user's percentage for that area is above zero and getEmployeeCommissions
        /// returns true. For example, with pRow 10 a printed block puts its bold header on row 11
        /// and its six values on rows 12 to 17, and the method returns 18.
        /// </summary>
        private int printEmployeeCommissions(int pRow, int pUserID, int pCashUpID)
        {
            // An unknown user or a non-positive ID writes nothing and hands back pRow unchanged,
            // so the caller's row position stays valid.
            BelraBex.SdlUser lUser = JalvaVel.SdlDB.DBServer.LoadUser(pUserID);

            if (lUser == null || lUser.UserID <= 0)
            {
                return pRow;
            }

            //POS
            if (lUser.CommPercOnPosSales > 0)
            {
                // The new instance is replaced by the out argument. Amounts are written as
                // two-decimal strings, and the currency format is then applied to column 2.
                EmployeeCommStruct lEmpStruct = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, lUser,BelraBex.Enums.ExpenseTypeConsts.POSCommission, out lEmpStruct))
                {
                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Employee Commission - POS");
                    mExcel.setRowFontBold(pRow);
                    pRow++;
                    // The label shows whether tax was taken out of sales, matching the "- Tax1"
                    // term that getEmployeeCommissions adds to the query for the same flag.
                    mExcel.setCellValue(pRow, 1, "Total Sales " + (lUser.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Expenses.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    // The percentage shown in the label comes from the user record, not from the
                    // computed block.
                    mExcel.setCellValue(pRow, 1, "Commission at " + lUser.CommPercOnPosSales.ToString() + "%");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    // The extra increment leaves the returned row just past "Total Commission
                    // Due", so a following block starts after one blank row.
                    pRow++;
                }
            }

            //ACCOM
            if (lUser.CommPercOnAccomSales > 0)
            {
                // getEmployeeCommissions returns false for the reservations type, so this block is
                // not printed as the code stands.
                EmployeeCommStruct lEmpStruct = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, lUser, BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission, out lEmpStruct))
                {
                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Employee Commission - Reservations");
                    mExcel.setRowFontBold(pRow);
                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Sales " + (lUser.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Expenses.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Commission at " + lUser.CommPercOnAccomSales.ToString() + "%");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow++;
                }
            }

            //CONF
            if (lUser.CommPercOnConfSales > 0)
            {
                // As with reservations, getEmployeeCommissions returns false for the conference
                // type, so nothing is written here.
                EmployeeCommStruct lEmpStruct = new EmployeeCommStruct();
                if (getEmployeeCommissions(pCashUpID, lUser, BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission, out lEmpStruct))
                {
                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Employee Commission - Conference");
                    mExcel.setRowFontBold(pRow);
                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Sales " + (lUser.CommCalculateExclTaxes ? "(excl.)" : "(incl.)"));
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Sales.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Expenses");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Expenses);
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commissionable Amount");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commissionable.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Commission at " + lUser.CommPercOnConfSales.ToString() + "%");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.Commission.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Less Credit Card fees");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CCFees.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());

                    pRow++;
                    mExcel.setCellValue(pRow, 1, "Total Commission Due");
                    mExcel.setCellValue(pRow, 2, lEmpStruct.CommissionDue.ToString("0.00"));
                    mExcel.setCellFormat(pRow, 2, mExcel.getCurrencyFormat());
                    pRow++;
                }
            }
            
            // If no block was printed, this is the same row the caller passed in.
            return pRow;
        }

        /// <summary>
        /// Runs one aggregate query over the cash-up's transactions and derives the commission
        /// figures for one user. Returns false, with an empty struct, for reservation or conference
        /// types, a null user, a non-positive user ID or an empty result table.
        /// </summary>
        private bool getEmployeeCommissions(int pCashUpID, BelraBex.SdlUser pUser, BelraBex.Enums.ExpenseTypeConsts pExpenseType, out EmployeeCommStruct outEmpStruct)
        {
            // The out parameter is assigned up front so that every early return leaves the caller
            // a default struct.
            outEmpStruct = new EmployeeCommStruct();

            // Only POSCommission gets past this guard, which is why the printer shows only the POS
            // block.
            if (pExpenseType == BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission || pExpenseType == BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission)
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

            // Four conditional sums are taken in one pass. Sales counts product or levy rows,
            // optionally net of Tax1. Discount counts rows of the Discount expense type, and
            // Expenses counts every other expense type; both have mExcludeEmployeeCommissionStr
            // appended to their condition. CCPayments counts credit-card payment rows. A positive
            // cash-up ID filters by CashUpNumber; otherwise getNewCashupString supplies the WHERE
            // clause.
            string lSQL = "SELECT " +
                 "SUM(CASE WHEN(" +
                    "ProductID IS NOT NULL OR LevyID IS NOT NULL" +
                    ") THEN Amount" + (pUser.CommCalculateExclTaxes ? " - Tax1" : "") + 
                    " ELSE 0 END) as Sales " +
                 ",SUM(CASE WHEN(" +
                    "ExpenseTypeID IS NOT NULL AND ExpenseTypeID=" + ((int)BelraBex.Enums.ExpenseTypeConsts.Discount).ToString() + mExcludeEmployeeCommissionStr +
                    ") THEN Amount ELSE 0 END) as Discount " +
                 ",SUM(CASE WHEN(" +
                    "ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + ((int)BelraBex.Enums.ExpenseTypeConsts.Discount).ToString() + mExcludeEmployeeCommissionStr +
                    ") THEN Amount ELSE 0 END) as Expenses " +
                 ",SUM(CASE WHEN(" +
                    "PaymentTypeID IS NOT NULL AND PaymentTypeID=" + ((int)BelraBex.Enums.PaymentTypeConsts.CreditCard).ToString() +
                    ") THEN Amount ELSE 0 END) as CCPayments " +
             "FROM SdTransactions" +
             (pCashUpID > 0 ? " WHERE SdTransactions.CashUpNumber=" + pCashUpID.ToString() :
             getNewCashupString("WHERE", "SdTransactions", pUser.UserID, TranType.Active));

            // Every appended filter begins with " AND", so it relies on the clause above having
            // already opened the WHERE.
            switch (pExpenseType)
            {
                // POS commission counts only rows attached to a POS tab.
                case BelraBex.Enums.ExpenseTypeConsts.POSCommission:
                    lSQL += " AND PosTabID IS NOT NULL";
                    break;
                // Reservation rows are those with a reservation, no tab and no conference
                // reservation. Unless extras are included, they are also limited to products whose
                // type is flagged as accommodation.
                case BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission:
                    lSQL += " AND PosTabID IS NULL AND ReservationID IS NOT NULL AND Conf_ReservationID IS NULL";
                    if (!pUser.CommInclResExtras)
                    {
                        lSQL += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" +
                            (int)BelraBex.Enums.ProductTypeTypes.IsAccommodation + "))";
                    }
                    break;
                // Conference rows need a conference reservation and no tab. Without extras, they
                // are limited to conference-type products.
                case BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission:
                    lSQL += " AND PosTabID IS NULL AND Conf_ReservationID IS NOT NULL";
                    if (!pUser.CommInclConfExtras)
                    {
                        lSQL += " AND SdTransactions.ProductID IN (SELECT ProductID FROM SdlProducts WHERE ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes WHERE SdlProductTypes.ProductTypeType=" +
                            (int)BelraBex.Enums.ProductTypeTypes.IsConference + "))";
                    }
                    break;
            }

            DataTable lTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(lSQL));
            // An aggregate with no GROUP BY comes back as one row even when nothing matches, so
            // the false return at the end is reached only on an empty table.
            if (lTable.Rows.Count > 0)
            {
                decimal lSales = JalvaVel.SdlDB.SQLGetDecimal(lTable.Rows[0].ItemArray[0]);
                decimal lDiscount = JalvaVel.SdlDB.SQLGetDecimal(lTable.Rows[0].ItemArray[1]);
                decimal lExpenses = JalvaVel.SdlDB.SQLGetDecimal(lTable.Rows[0].ItemArray[2]);
                decimal lCCPayments = JalvaVel.SdlDB.SQLGetDecimal(lTable.Rows[0].ItemArray[3]);
                // Discounts and other expenses are combined into one deduction, and this combined
                // figure is what the sheet shows as "Less Expenses".
                decimal lTExp = lDiscount + lExpenses;
                // Math.Abs makes the deduction reduce sales whatever sign the stored expense
                // amounts carry. Example: sales 1000, discount -50 and expenses -100 give a total
                // of -150, so the commissionable amount is 850.
                decimal lCommissionAble = lSales - Math.Abs(lTExp);
                // The POS percentage is applied whatever the expense type; with the guard above,
                // POS is the only type that gets this far. Continuing the example at 10%, 850
                // gives a commission of 85.
                decimal lCommission = lCommissionAble * Convert.ToDecimal(pUser.CommPercOnPosSales) / 100;
                decimal lCCFees = 0;
                // A fee is deducted only when the credit-card total is below zero and the user has
                // a positive deduction percentage. Example: -400 at 3% gives a fee of -12.
                if (lCCPayments < 0 && pUser.CommDeductCCPerc > 0)
                {
                    lCCFees = lCCPayments * Convert.ToDecimal(pUser.CommDeductCCPerc) / 100;
                }
                // Math.Abs again makes the fee reduce the commission: 85 minus 12 leaves 73 due.
                decimal lCommissionDue = lCommission - Math.Abs(lCCFees);

                // Only the combined expense figure is exposed; the separate discount and
                // credit-card totals are not kept in the struct.
                outEmpStruct = new EmployeeCommStruct
                {
                    Sales = lSales,
                    Expenses = lTExp,
                    Commissionable = lCommissionAble,
                    Commission = lCommission,
                    CCFees = lCCFees,
                    CommissionDue = lCommissionDue
                };

                return true;
            }

            // This is reached only if the query table has no rows, and the out struct stays at its
            // defaults.
            return false;
        }

        /// <summary>
        /// Repeatedly expands (true) or collapses (false) list rows until none is left with the "+"
        /// or "-" marker in its first cell. Each pass handles one row, because printCashupData
        /// produces a new item list that replaces mItems.
        /// </summary>
        private void expandALL(bool pExpand)
        {
            // Starts true so the scan runs at least once; the loop ends only after a full pass
            // finds no row with the marker.
            bool lExpanded = true;
            while (lExpanded)
            {
                lExpanded = false;
                List<ListViewItem> lSubs;
                for (int i = 0; i < mItems.Length; i++)
                {
                    // A "+" prefix marks a row that can be expanded and a "-" prefix marks one
                    // that can be collapsed; which marker is searched for depends on pExpand.
                    if ((pExpand && mItems[i].SubItems[0].Text.StartsWith("+")) || (!pExpand && mItems[i].SubItems[0].Text.StartsWith("-")))
                    {
                        lExpanded = true;
                        // printCashupData returns the rebuilt item list through lSubs for the
                        // clicked row.
                        printCashupData(mItems[i], out lSubs);
                        // The list is copied into a new array before lSubs is cleared, so clearing
                        // does not empty mItems.
                        mItems = new ListViewItem[lSubs.Count];
                        lSubs.CopyTo(mItems);
                        lSubs.Clear();
                        // The scan must restart because mItems was just replaced and the index i
                        // no longer refers to the same rows.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Compile where clause to include altered transactions
        /// </summary>
        /// <param name="pCashUpID"></param>
        /// <param name="pIsConsolidated"></param>
        /// <param name="pUserID"></param>
        /// <returns></returns>
        private string getCashupStrInclAltered(int pCashUpID, bool pIsConsolidated, int pUserID)
        {
            string lCashupStr = string.Empty;
            // Each call rebuilds the shared list of cash-up IDs in use. It stays empty when the
            // clause comes from getNewCashupString.
            mCurrentCashUpIDs = new List<int>();

            // The clause has no leading WHERE or AND; each caller decides what goes in front of
            // it.
            if (!pIsConsolidated)
            {
                // For a single cash-up, rows belong to it, or they are cancelled rows reversed
                // into it by the same user. Example: ID 12 and user 3 give
                // "(SdTransactions.CashUpNumber=12 OR (Cancel_TransactionID IS NOT NULL AND
                // Reversed_CashUpNumber=12 AND Change_UserID=3))".
                if (pCashUpID > 0)
                {
                    mCurrentCashUpIDs.Add(pCashUpID);
                    lCashupStr = " (";
                    lCashupStr += string.Format("SdTransactions.CashUpNumber={0}", pCashUpID);
                    lCashupStr += " OR ";
                    lCashupStr += " ( SdTransactions.Cancel_TransactionID IS NOT NULL";
                    lCashupStr += string.Format(" AND SdTransactions.Reversed_CashUpNumber={0}", pCashUpID);
                    lCashupStr += string.Format(" AND SdTransactions.Change_UserID={0}", pUserID);
                    lCashupStr += ")";
                    lCashupStr += ")";
                }
                else
                {
                    // A non-positive ID means there is no closed cash-up yet, so the clause comes
                    // from getNewCashupString for this user with the Active type and an empty
                    // prefix.
                    lCashupStr = getNewCashupString("", "SdTransactions", pUserID, TranType.Active);
                }
            }
            else
            {
                // Consolidated views use every cash-up ID from getConsCashUpIDs. Reversed rows are
                // matched by cash-up alone, without the user check used for a single cash-up.
                List<int> lConsCashUpIDs = getConsCashUpIDs(pCashUpID);
                if (lConsCashUpIDs.Count > 0)
                {
                    mCurrentCashUpIDs.AddRange(lConsCashUpIDs);
                    string lCashUpIds = "";
                    for (int i = 0; i < lConsCashUpIDs.Count; i++)
                    {
                        lCashUpIds += lConsCashUpIDs[i].ToString() + " ,";
                    }

                    // The loop leaves a trailing comma, and removing the last character drops it.
                    // For IDs 5 and 7, "5 ,7 ," becomes "5 ,7 ", which is still valid inside
                    // IN(...). The Count check above keeps the list from being empty.
                    lCashUpIds = lCashUpIds.Remove(lCashUpIds.Length - 1, 1);

                    lCashupStr = " (";
                    lCashupStr += "SdTransactions.CashUpNumber IN (" + lCashUpIds + ")";
                    lCashupStr += " OR ";
                    lCashupStr += " ( SdTransactions.Cancel_TransactionID IS NOT NULL";
                    lCashupStr += " AND SdTransactions.Reversed_CashUpNumber IN (" + lCashUpIds + "))";//for consolidation
                    lCashupStr += ")";
                }
                else
                {
                    // With nothing to consolidate, the clause falls back to getNewCashupString
                    // with user -1.
                    lCashupStr = getNewCashupString("", "SdTransactions", -1, TranType.Active);
                }
            }
            return lCashupStr;
        }
        #region Returns
        ///<see cref="TransactionTypes.Return"/>
        private DataModel getReturnsDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            DataModel lDataModel;
            try
            {
                string lCashupStr = getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);

                // In the non-posted case, rows count only if they are returned product or levy
                // rows. They must also not be tied to a reservation or account while on a tab, and
                // their tab must have no external reservation or account. A ReturnedDate later
                // than 1753-01-01, SQL Server's minimum datetime, marks a row as returned.
                if (!pPosted)
                {
                    lDataModel = cashupReturns(lCashupStr + " AND SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME) AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND (SdTransactions.PosTabID IS NULL OR SdTransactions.ReservationID IS NULL) AND (SdTransactions.PosTabID IS NULL OR SdTransactions.AccountID IS NULL) AND((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)", pPosted);
                }
                else
                {
                    // Posted returns are rows on a tab where the tab has an external reservation
                    // or account, or where the row itself has a reservation or account. This is
                    // the complement of the non-posted tab condition.
                    lDataModel = cashupReturns(lCashupStr + " AND SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME) AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))", pPosted);
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return lDataModel;
        }
        /// <summary>
        /// Adds the expense-type name column, grouping and ordering to the caller's clause and
        /// passes both to cashupDetails. Because the clause starts with the cash-up condition, no
        /// leading AND is needed.
        /// </summary>
        private DataModel cashupReturns(string pCashupWhereStr, bool pPosted)
        {
            string lSelectStr = "";
            string lWhereStr = "";
            lSelectStr = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes" +
                " WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";

            if (!pPosted)
            {
                lWhereStr = pCashupWhereStr;
            }
            else
            {
                // For posted data, the posted-tab condition is put in front of the caller's clause
                // and joined with AND.
                lWhereStr = " SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL))) AND "
                    + pCashupWhereStr;
            }

            // Grouping includes TransactionID, so rows from different transactions are never
            // merged into one line.
            lWhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective," +
                " SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, " +
                " SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            // Ordering by user and then expense type keeps each user's rows together in the view.
            lWhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(lSelectStr, lWhereStr, "");
        }
        #endregion Returns
        #region Charges
        ///<see cref="TransactionTypes.Charge"/>
        private DataModel getChargeDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            // For each charge row this picks a category name. Without a CategoryID, it takes the
            // top active product type matching any of the product's five type or category slots.
            // With a CategoryID, it takes the type that matches that ID, and only if it is active.
            mChargesCategoryString = ",(Select CASE WHEN SdTransactions.CategoryID IS NULL THEN" +
    " (Select Top 1 PT.Name From SdlProductTypes PT INNER JOIN SdlProducts P ON" +
                    " (PT.ProductTypeID = P.ProductTypeID OR " +
                    " PT.ProductTypeID = P.CategoryID2 OR" +
                    " PT.ProductTypeID = P.CategoryID3 OR" +
                    " PT.ProductTypeID = P.CategoryID4 OR" +
                    " PT.ProductTypeID = P.CategoryID5 )" +
                    " WHERE SdTransactions.ProductID = P.ProductID" +
                    " AND PT.IsActive = " + JalvaVel.SdlDB.SQLBoolean(true) + ")" +
                    " ELSE" +
                    " (Select Top 1 PT.Name From SdlProductTypes PT INNER JOIN SdlProducts P ON" +
                    " (PT.ProductTypeID = P.ProductTypeID OR " +
                    " PT.ProductTypeID = P.CategoryID2 OR" +
                    " PT.ProductTypeID = P.CategoryID3 OR" +
                    " PT.ProductTypeID = P.CategoryID4 OR" +
                    " PT.ProductTypeID = P.CategoryID5 )" +
                    " WHERE (SdTransactions.ProductID = P.ProductID AND" +
                    " SdTransactions.CategoryID = PT.ProductTypeID ) AND PT.IsActive = " + JalvaVel.SdlDB.SQLBoolean(true) + ")  END) AS CategoryID" +
                    "";
            // These fields are set before the query is built and are not reset anywhere in this
            // file.
            mAddChargesCategorySQL = true;
            DataModel lDataModel;
            try
            {
                // Charges are the counterpart of returns. ReturnedDate must be null or equal to
                // the 1753-01-01 sentinel, so a product row falls into exactly one of the two
                // lists.
                string lCashupStr = getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    // The appended text starts with "AND" directly after the cash-up clause. The
                    // posted and non-posted tab conditions are the same as in the returns query.
                    lDataModel = cashupCharges(lCashupStr + "AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate = CAST('1753-1-1' AS DATETIME)) AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND (SdTransactions.PosTabID IS NULL OR SdTransactions.ReservationID IS NULL) AND (SdTransactions.PosTabID IS NULL OR SdTransactions.AccountID IS NULL) AND((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL)", pPosted);
                }
                else
                {
                    lDataModel = cashupCharges(lCashupStr + "AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate = CAST('1753-1-1' AS DATETIME)) AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))", pPosted);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return lDataModel;
        }

        /// <summary>
        /// Adds the product name and description, groups by product and category as well, and
        /// orders rows by user and then product.
        /// </summary>
        private DataModel cashupCharges(string pCashupWhereStr, bool pPosted)
        {
            string lSelectStr = "";
            string lWhereStr = "";

            lSelectStr = " (SELECT (SdlProducts.Name + ' - ' + SdlProducts.Description) FROM SdlProducts" +
        " WHERE SdlProducts.ProductID = SdTransactions.ProductID) AS AccProduct , ";

            lWhereStr = pCashupWhereStr;

            lWhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective," +
                " SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ProductID, SdTransactions.Cancel_TransactionID, " +
                " SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID,SdTransactions.CategoryID";

            lWhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ProductID";

            return cashupDetails(lSelectStr, lWhereStr, "");
        }
        #endregion Charges
        #region Expenses
        ///<see cref="TransactionTypes.Expense"/>
        private DataModel getExpenseDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            // Here the cash-up clause is prefixed with " AND " because cashupExpenses puts its own
            // expense-type condition first.
            DataModel lDataModel;
            try
            {
                string lCashupStr = " AND " + getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    // The non-posted case keeps rows with no tab, or rows on a tab linked to no
                    // reservation or account directly or through the tab's external IDs.
                    lDataModel = cashupExpenses(lCashupStr + " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND SdTransactions.AccountID IS NULL)))", false);
                }
                else
                {
                    // The posted tab condition is not added here; cashupExpenses adds it in its
                    // posted branch.
                    lDataModel = cashupExpenses(lCashupStr, pPosted);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return lDataModel;
        }

        /// <summary>
        /// Selects expense rows while leaving out rounding, the three commission types and the four
        /// gratuity types. Those types are listed by the gratuity and commission views instead. Any
        /// new type added to those views must also be added to this exclusion list, or it will
        /// appear twice.
        /// </summary>
        private DataModel cashupExpenses(string pCashupWhereStr, bool pPosted)
        {
            string lSelectStr = "";
            string lWhereStr = "";

            lSelectStr = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes" +
                " WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";
            if (!pPosted)
            {
                lWhereStr = " SdTransactions.ExpenseTypeID IS NOT NULL AND" +
                    " SdTransactions.ExpenseTypeID NOT IN (" + ((int)BelraBex.Enums.ExpenseTypeConsts.Rounding).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.POSCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.PosGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.AccommodationGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.GratuityThresholdPOS).ToString() + ")" +
                    pCashupWhereStr;
            }
            else
            {
                // This is the same exclusion list as the non-posted branch, with the posted-tab
                // condition placed before the caller's clause.
                lWhereStr = "SdTransactions.ExpenseTypeID IS NOT NULL AND" +
                    " SdTransactions.ExpenseTypeID NOT IN (" + ((int)BelraBex.Enums.ExpenseTypeConsts.Rounding).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.POSCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.PosGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.AccommodationGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.GratuityThresholdPOS).ToString() + ") AND" +
                    " SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))"
                    + pCashupWhereStr;
            }

            lWhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective," +
                " SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, " +
                " SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            lWhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(lSelectStr, lWhereStr, "");
        }
        #endregion Expenses
        #region Gratuities
        ///<see cref="TransactionTypes.Expense"/>
        private DataModel getGratuitiesDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, bool pIsConsolidated = false)
        {
            // This uses the same not-posted and posted tab conditions as the expense view. Here
            // both are added in this method, before calling the string overload.
            DataModel lDataModel;
            try
            {
                string lCashupStr = " AND " + getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                if (!pPosted)
                {
                    lDataModel = getGratuitiesDataForCashUpView(lCashupStr + " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND SdTransactions.AccountID IS NULL)))");
                }
                else
                {
                    lDataModel = getGratuitiesDataForCashUpView(lCashupStr + " AND SdTransactions.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NOT NULL) OR (SdTransactions.ReservationID IS NOT NULL OR SdTransactions.AccountID IS NOT NULL)))");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return lDataModel;
        }

        /// <summary>
        /// This overload takes a finished cash-up clause and selects only the four gratuity expense
        /// types, which are the same four the expense view leaves out.
        /// </summary>
        private DataModel getGratuitiesDataForCashUpView(string pCashupWhereStr)
        {
            string lSelectStr = "";
            string lWhereStr = "";

            lSelectStr = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes" +
                " WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";
            lWhereStr = " SdTransactions.ExpenseTypeID IS NOT NULL AND" +
                    " ((SdTransactions.ExpenseTypeID IN (" +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.PosGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.AccommodationGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceGratuity).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.GratuityThresholdPOS).ToString() +
                    ")))" + pCashupWhereStr;

            lWhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective," +
                " SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, " +
                " SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            lWhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(lSelectStr, lWhereStr, "");
        }
        #endregion Gratuities
        #region EmployeeCommissions
        ///<see cref="TransactionTypes.Expense"/>
        private DataModel getEmployeeCommissionsDataForCashUpView(int pUserID, int pCashUpID, bool pIsConsolidated = false)
        {
            // Commissions have no posted switch; they always use the non-posted tab condition.
            DataModel lDataModel;
            try
            {
                string lCashupStr = " AND " + getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);

                lDataModel = getEmployeeCommissionsDataForCashUpView(lCashupStr + " AND (SdTransactions.PosTabID IS NULL OR (SdTransactions.PosTabID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = SdTransactions.PosTabID) IS NULL) AND SdTransactions.AccountID IS NULL)))");
            }
            catch (Exception e)
            {
                throw e;
            }
            return lDataModel;
        }

        private DataModel getEmployeeCommissionsDataForCashUpView(string pCashupWhereStr)
        {
            string lSelectStr = "";
            string lWhereStr = "";

            lSelectStr = "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes" +
                " WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID) As Expense, ";
            // Only the three commission expense types are selected. The expense view leaves out
            // these same types, so the two lists do not overlap.
            lWhereStr = " SdTransactions.ExpenseTypeID IS NOT NULL AND" +
                    " ((SdTransactions.ExpenseTypeID  IN (" +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.POSCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ConferenceCommission).ToString() + "," +
                    ((int)BelraBex.Enums.ExpenseTypeConsts.ReservationsCommission).ToString() +
                    ")))" + pCashupWhereStr;

            lWhereStr += " GROUP BY SdTransactions.DateCreated, SdTransactions.ReservationID, SdTransactions.DateEffective," +
                " SdTransactions.AccountID, SdTransactions.Comments, SdTransactions.UserID, SdTransactions.ExpenseTypeID, SdTransactions.Cancel_TransactionID, " +
                " SdTransactions.ForexCurrencyID,SdTransactions.PosTabID,SdTransactions.TransactionID,SdTransactions.ChargedByUserID";

            lWhereStr += " ORDER BY SdTransactions.UserID,SdTransactions.ExpenseTypeID";

            return cashupDetails(lSelectStr, lWhereStr, "");
        }
        #endregion EmployeeCommissions
        #region Payments
        /// <see cref="TransactionTypes.Payment"/>
        private DataModel getPaymentDataForCashUpView(int pUserID, int pCashUpID, bool pPosted, PaymentTranType pPaymentType, bool pIsConsolidated = false)
        {
            // The cash-up clause, prefixed with " AND ", is passed to cashupPayments along with
            // pPosted and pPaymentType unchanged.
            DataModel lDataModel;
            try
            {
                string lCashupStr = " AND " + getCashupStrInclAltered(pCashUpID, pIsConsolidated, pUserID);
                lDataModel = cashupPayments(lCashupStr, pPosted, pPaymentType);
            }
            catch (Exception e)
            {
                throw e;
            }
            return lDataModel;
        }
        #endregion Payments
        #endregion private methods
    }
}
