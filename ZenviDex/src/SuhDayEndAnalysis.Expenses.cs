/*
 * Writes the "Cost of Sales (Expenses)" section of the day-end analysis into mExcelView, either as
 * one row per expense type or as one row per transaction. It builds SQL text around the filters
 * returned by SdlDB.DBServer.GetExpensesSQL and, when reversals are included, GetReversalsSQL. It
 * runs the query and writes rows from the shared row cursor mRow, leaving mRow on the bold total
 * row. Rows whose Reversed_SalesReconID equals mExport.RecondID have their amounts negated. The
 * section totals are then added into the form-level grand totals mTotalQty, mTotalExcl, mTotalTax
 * and mTotal.
 */
#region Imports

using System;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

#endregion

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        #region Private Methods
        /// <summary>
        /// Advances mRow for every line it writes, so the caller must have set mRow to the row
        /// above where the section should start. pSummarised picks the grouped or the detail
        /// layout, and pInclReversals widens the filter to take in reversals.
        /// </summary>
        private void getExpenses(bool pSummarised, bool pInclReversals)
        {
            // These totals are local and start at zero on each call. Only the summarised branch
            // adds to totalQty, so the detail layout always adds 0 to mTotalQty.
            int totalQty = 0;
            decimal totalExcl = 0, totalTax = 0, total = 0;
            try
            {
                string strSQL = "";
                // The summarised query returns five columns in this order: expense name, quantity,
                // excl, tax and incl. The loop below reads them by position 0 to 4.
                if (pSummarised)
                {
                    // get expenses
                    strSQL = "SELECT " +
                        " (SELECT SdlExpenseTypes.Name " +
                        "FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID " +
                        "AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense, " +
                        "ISNULL(SUM(" + (pInclReversals ? "CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Quantity * -1) ELSE SdTransactions.Quantity END" : "SdTransactions.Quantity") + "), 0)";

                    // if including reversals then take ReconID into account, swap the amounts of the reversal and customize the filter
                    if (pInclReversals)
                    {
                        // Excl is Amount minus Tax1, negated for reversal rows. For example,
                        // Amount 115 and Tax1 15 give 100, or -100 on a row whose
                        // Reversed_SalesReconID matches RecondID.
                        strSQL += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN ((SdTransactions.Amount - SdTransactions.Tax1) * -1) ELSE (SdTransactions.Amount - SdTransactions.Tax1) END) AS Excl", mExport.RecondID);
                        strSQL += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN (SdTransactions.Tax1 * -1) ELSE SdTransactions.Tax1 END) AS Tax", mExport.RecondID);
                        strSQL += string.Format(", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID={0} THEN (SdTransactions.Amount * -1) ELSE SdTransactions.Amount END) AS Incl", mExport.RecondID);
                        strSQL += " FROM SdTransactions";
                        // Replace strips the WHERE keyword from each returned filter so that both
                        // fit inside one clause: (expense filter) OR (has an expense type AND
                        // reversal filter).
                        strSQL += " WHERE ((";
                        strSQL += SdlDB.DBServer.GetExpensesSQL(mExport).Replace("WHERE", "");
                        strSQL += ") OR (SdTransactions.ExpenseTypeID IS NOT NULL AND ";
                        strSQL += SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "");
                        strSQL += "))";
                    }
                    else
                    {
                        strSQL += ", SUM(SdTransactions.Amount - SdTransactions.Tax1), SUM(SdTransactions.Tax1), SUM(SdTransactions.Amount)";
                        strSQL += " FROM SdTransactions";
                        // Without reversals, the filter text is appended unchanged, so it carries
                        // its own WHERE keyword.
                        strSQL += SdlDB.DBServer.GetExpensesSQL(mExport);
                    }

                    // group and order by
                    strSQL += " GROUP BY SdTransactions.ExpenseTypeID";
                    // Ordering by ExpenseTypeID keeps the rows in the same order as the grouping,
                    // not sorted by the displayed name.
                    strSQL += " ORDER BY SdTransactions.ExpenseTypeID";

                    // Writes a bold section title row before the data rows.
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Cost of Sales (Expenses)");

                    foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL)).Rows)
                    {
                        mRow++;
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[0]).Trim());
                        // The quantity sum is read with SQLGetId, so it is handled as an int, the
                        // same type as totalQty.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[1]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[2]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[3]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[4]));

                        // The totals add the same converted values that were just written, so the
                        // total row matches the sum of the visible rows.
                        totalQty += SdlDB.SQLGetId(dr[1]);
                        totalExcl += SdlDB.SQLGetDecimal(dr[2]);
                        totalTax += SdlDB.SQLGetDecimal(dr[3]);
                        total += SdlDB.SQLGetDecimal(dr[4]);
                    }

                    // display totals
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Cost of Sales (Expenses)");
                    // The total row uses columns 1 to 5, matching the per-type rows.
                    mExcelView.setCellValue(mRow, 2, totalQty);
                    mExcelView.setCellValue(mRow, 3, totalExcl);
                    mExcelView.setCellValue(mRow, 4, totalTax);
                    mExcelView.setCellValue(mRow, 5, total);

                    // add to grand totals
                    mTotalQty += totalQty;
                    // The section result is added into the running grand totals, which span more
                    // than this one section.
                    mTotalExcl += totalExcl;
                    mTotalTax += totalTax;
                    mTotal += total;
                }
                else
                {
                    // get exepenses
                    strSQL = "SELECT " +
                        " SdTransactions.TransactionID, " +
                        "SdTransactions.DateCreated, " +
                        "SdTransactions.DateEffective, " +
                        "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense, " +
                        "SdTransactions.Comments, " +
                        "SdTransactions.ReservationID, " +
                        "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") +
                        " INNER JOIN SdReservations ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Guest, " +
                        "(SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM "+ SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        "(SdTransactions.Tax1), " + 
                        " SdTransactions.Amount, " +
                        "(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        "(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        "SdTransactions.ChangeReason, " +
                        "SdTransactions.Cancel_TransactionID, " +
                        "(SdTransactions.Amount - SdTransactions.Tax1)," +
                        "(SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID)," +
                        "DateChanged," +
                        "SdTransactions.Reversed_SalesReconID" +
                        " FROM SdTransactions";

                    // if including reversals then customize filter, else standard expenses
                    if (pInclReversals)
                    {
                        // This is the same combined filter as the summarised branch, so both
                        // layouts select the same transactions.
                        strSQL += " WHERE ((";
                        strSQL += SdlDB.DBServer.GetExpensesSQL(mExport).Replace("WHERE", "");
                        strSQL += ") OR (SdTransactions.ExpenseTypeID IS NOT NULL AND ";
                        strSQL += SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "");
                        strSQL += "))";
                    }
                    else
                    {
                        strSQL += SdlDB.DBServer.GetExpensesSQL(mExport);
                    }

                    // Detail rows are grouped visually by expense type through the ordering alone;
                    // the query has no GROUP BY.
                    strSQL += " ORDER BY SdTransactions.ExpenseTypeID";

                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    // The post-increment moves mRow one row below the title before createHeader
                    // runs.
                    mExcelView.setCellValue(mRow++, 1, "Cost of Sales (Expenses)");
                    createHeader(false, pInclReversals);
                    foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL)).Rows)
                    {
                        mRow++;
                        mCol = 1;

                        // Query positions: 9 is Tax1, 10 is Amount, 14 is Cancel_TransactionID, 15
                        // is Amount minus Tax1, 16 is the SalesReconID of the cancelling
                        // transaction, 17 is DateChanged, and 18 is Reversed_SalesReconID.
                        decimal dcExcl = SdlDB.SQLGetDecimal(dr[15]);
                        decimal dcTax = SdlDB.SQLGetDecimal(dr[9]);
                        decimal dcIncl = SdlDB.SQLGetDecimal(dr[10]);
                        // reconId actually holds Cancel_TransactionID (position 14), not a recon
                        // ID.
                        int reconId = SdlDB.SQLGetId(dr[14]);
                        int revSalesReconId = SdlDB.SQLGetId(dr[18]);

                        // salesRecon id for the reversed transactions
                        // swap the sign of the reversed values
                        if (revSalesReconId == mExport.RecondID)
                        {
                            dcExcl = dcExcl * -1;
                            dcTax = dcTax * -1;
                            dcIncl = dcIncl * -1;
                        }

                        // Writes seventeen columns in query order. The excl, tax and incl values
                        // in columns 10 to 12 use the possibly negated amounts.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                        // DateCreated is written with the default date format, while DateEffective
                        // gets a dd/MM/yyyy cell format set before its value.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[1]).ToString());
                        mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]).Trim());
                        // A reservation ID of -1 is written as an empty cell; the same rule
                        // applies to the other ID columns.
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(dr[5]) != -1) ? SdlDB.SQLGetId(dr[5]).ToString() : "");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, dcExcl);
                        mExcelView.setCellValue(mRow, mCol++, dcTax);
                        mExcelView.setCellValue(mRow, mCol++, dcIncl);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, (reconId != -1) ? reconId.ToString() : "");
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(dr[16]) != -1) ? SdlDB.SQLGetId(dr[16]).ToString() : "");

                        // add reversal date
                        if (pInclReversals && revSalesReconId == mExport.RecondID)
                        {
                            mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetDateTime(dr[17]) != SqlDateTime.MinValue) ? SdlDB.SQLGetDateTime(dr[17]).ToString() : "");
                        }

                        // change color if reversal
                        if (reconId > 0)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                        }

                        // Totals add the signed values, so reversals reduce the section total.
                        totalExcl += dcExcl;
                        totalTax += dcTax;
                        total += dcIncl;
                    }

                    // display totals
                    mRow++;
                    // The label goes in column 9 so that the three totals sit under the excl, tax
                    // and incl columns 10 to 12.
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 9, "Total Cost of Sales (Expenses)");
                    mExcelView.setCellValue(mRow, 10, totalExcl);
                    mExcelView.setCellValue(mRow, 11, totalTax);
                    mExcelView.setCellValue(mRow, 12, total);

                    // add to grand totals
                    mTotalQty += totalQty;
                    // totalQty is still zero here, so mTotalQty is unchanged by the detail layout.
                    mTotalExcl += totalExcl;
                    mTotalTax += totalTax;
                    mTotal += total;
                }
            }
            catch (Exception ax)
            {
                // Any failure, whether building SQL, querying or writing cells, is rethrown with
                // the original exception kept as the inner exception.
                throw new Exception("Could not get transactions", ax);
            }
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Forwards to the three-argument getPayments with false as the third argument.
        /// </summary>
        private void getPayments(bool pSummarised, bool pIsSupplierPayment)
        {
            getPayments(pSummarised, pIsSupplierPayment, false);
        }
        #endregion
    }
}
