/*
 * Writes the returns section of a day-end spreadsheet. It builds a SQL query over SdTransactions
 * limited to returned charges for the current export, runs it, and writes the rows followed by a
 * bold total row into mExcelView, starting at the shared row cursor mRow. Summarised mode writes
 * one row per product; detailed mode writes one row per transaction. Reversals can be included,
 * and those booked against mExport.RecondID count as negatives. The section totals are then added
 * to the report-wide running totals shared with the other sections.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using SharedUtils;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhDayEndAnalysis : FormTemplate
    {
        /// <summary>
        /// pSummarised chooses grouped or per-transaction output, and pInclReversals widens the
        /// filter to include reversals. On return mRow points at this section's total row, so the
        /// next writer must advance it first.
        /// </summary>
        private void getReturns(bool pSummarised, bool pInclReversals)
        {
            // Section accumulators, reset on each call. Quantity only grows in summarised mode, so
            // detailed mode adds zero to mTotalQty.
            int Quantity = 0;
            decimal Excl = 0.0M;
            decimal Tax = 0.0M;
            decimal Total = 0.0M;

            try
            {
                string Query = "";
                string sectionTitle;

                if (pSummarised)
                {
                    // With reversals, a quantity whose Reversed_SalesReconID matches the current
                    // recon is negated. For example, 3 charged and 1 reversed in this recon sum to
                    // 3 + (-1) = 2. ISNULL turns an all-null group into 0.
                    Query = "SELECT  (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product, ISNULL(SUM(" + (pInclReversals ? "CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Quantity * -1) ELSE SdTransactions.Quantity END" : "SdTransactions.Quantity") + "), 0)";
                    
                    if (pInclReversals)
                    {
                        // Excl is Amount minus Tax1, and the sign is flipped for reversals in this
                        // recon. For example, Amount 115 with Tax1 15 reversed gives Excl -100,
                        // Tax -15 and Incl -115.
                        Query = Query + ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN ((SdTransactions.Amount - SdTransactions.Tax1) * -1) ELSE (SdTransactions.Amount - SdTransactions.Tax1) END) AS Excl"
                                      + ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Tax1 * -1) ELSE SdTransactions.Tax1 END) AS Tax"
                                      + ", SUM(CASE WHEN SdTransactions.Reversed_SalesReconID=" + mExport.RecondID + " THEN (SdTransactions.Amount * -1) ELSE SdTransactions.Amount END) AS Incl" + " FROM SdTransactions";
                        // Removing the WHERE keyword from both filter texts lets them be joined
                        // with OR inside one WHERE, and the reversal branch is further limited to
                        // rows with a product. The ReturnedDate test keeps only rows dated after
                        // 1753-01-01, the lowest value of SQL Server's datetime type. A NULL date
                        // never satisfies the comparison, so those rows drop out too.
                        Query = Query + " WHERE ((" + SdlDB.DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + ")"
                                      + " OR (SdTransactions.ProductID IS NOT NULL AND " + SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))"
                                      + " AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)";
                    }
                    else
                    {
                        // GetChargesSQL is appended unchanged and directly followed by AND, so its
                        // text has to supply the WHERE clause itself.
                        Query = Query + ", SUM(SdTransactions.Amount - SdTransactions.Tax1), SUM(SdTransactions.Tax1), SUM(SdTransactions.Amount) FROM SdTransactions";
                        Query = Query + SdlDB.DBServer.GetChargesSQL(mExport) + " AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)"; ;
                    }

                    // One output row per ProductID, in ProductID order.
                    Query = Query + " GROUP BY SdTransactions.ProductID ORDER BY SdTransactions.ProductID";

                    DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Query));

                    // The section title goes on a new bold row before any product rows.
                    mRow += 1;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Returns (Charges)");

                    foreach (DataRow row in dataTable.Rows)
                    {
                        // Columns are read by position: 0 product, 1 quantity, 2 excl, 3 tax, 4
                        // incl. Reordering the SELECT would shift every index here.
                        string product = SdlDB.SQLGetString(row[0]).Trim();

                        int quantity = SdlDB.SQLGetId(row[1]);
                        decimal amountExcl = SdlDB.SQLGetDecimal(row[2]);
                        decimal taxAmount = SdlDB.SQLGetDecimal(row[3]);
                        decimal amountIncl = SdlDB.SQLGetDecimal(row[4]);

                        // Each product row restarts at column 1, and mCol++ walks across the five
                        // columns.
                        mRow += 1;
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, product);
                        mExcelView.setCellValue(mRow, mCol++, quantity);
                        mExcelView.setCellValue(mRow, mCol++, amountExcl);
                        mExcelView.setCellValue(mRow, mCol++, taxAmount);
                        mExcelView.setCellValue(mRow, mCol++, amountIncl);

                        Quantity += quantity;
                        Excl += amountExcl;
                        Tax += taxAmount;
                        Total += amountIncl;
                    }

                    // The bold total row reuses the same five columns as the product rows.
                    mRow += 1;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total Returns (Charges)");
                    mExcelView.setCellValue(mRow, 2, Quantity);
                    mExcelView.setCellValue(mRow, 3, Excl);
                    mExcelView.setCellValue(mRow, 4, Tax);
                    mExcelView.setCellValue(mRow, 5, Total);

                    // Adds to the report-wide totals that the other day-end sections also
                    // accumulate into.
                    mTotalQty += Quantity;
                    mTotalExcl += Excl;
                    mTotalTax += Tax;
                    mTotal += Total;
                }
                else
                {
                    // Column order matters because rows are read by index: 0 TransactionID, 1
                    // DateCreated, 2 DateEffective, 3 Product, 4 Comments, 5 ReservationID, 6
                    // Guest, 7 Grp, 8 Account, 9 Tax1, 10 Amount, 11 UserName, 12 EditUser, 13
                    // ChangeReason, 14 Cancel_TransactionID, 15 Amount minus Tax1, 16 the
                    // SalesReconID of the cancelling transaction, 17 DateChanged, 18
                    // Reversed_SalesReconID. Contact and account tables are named through
                    // SdlCache.GetSharedTableName.
                    Query = "SELECT "
                         + " SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.DateEffective, (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product, SdTransactions.Comments,"
                        + " SdTransactions.ReservationID, (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " INNER JOIN SdReservations ON " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID WHERE SdReservations.ReservationID = SdTransactions.ReservationID "
                         + " AND SdTransactions.ReservationID IS NOT NULL) AS Guest, (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, "
                         + " (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, (SdTransactions.Tax1), "
                         + " SdTransactions.Amount, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID "
                         + " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, SdTransactions.ChangeReason, SdTransactions.Cancel_TransactionID, (SdTransactions.Amount - SdTransactions.Tax1),(SELECT R.SalesReconID FROM SdTransactions R WHERE R.TransactionID = SdTransactions.Cancel_TransactionID),DateChanged,SdTransactions.Reversed_SalesReconID"
                         + " FROM SdTransactions";

                    // Uses the same filter as the summarised branch.
                    if (pInclReversals)
                    {
                        Query = Query + " WHERE ((" + SdlDB.DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + ")"
                                      + " OR (SdTransactions.ProductID IS NOT NULL AND " + SdlDB.DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + "))"
                                      + " AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)";
                    }
                    else
                    {
                        Query = Query + SdlDB.DBServer.GetChargesSQL(mExport) + " AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)";
                    }
                    Query = Query + " ORDER BY SdTransactions.DateCreated";

                    DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(Query));
                    mRow += 1;
                    mExcelView.setRowFontBold(mRow);
                    sectionTitle = "Returns (Charges)";
                    // The post-increment leaves mRow on the row after the title when createHeader
                    // runs. The loop then increments again before each data row.
                    mExcelView.setCellValue(mRow++, 1, sectionTitle);
                    createHeader(false, pInclReversals);
                    foreach (DataRow row in dataTable.Rows)
                    {
                        mRow += 1;
                        mCol = 1;

                        // Here sums are not computed by SQL, so the negation for reversals is done
                        // in code below.
                        decimal amountExcl = SdlDB.SQLGetDecimal(row[15]);
                        decimal taxAmount = SdlDB.SQLGetDecimal(row[9]);
                        decimal amountIncl = SdlDB.SQLGetDecimal(row[10]);
                        // Despite its name, this holds Cancel_TransactionID from index 14. A value
                        // of -1 is treated as empty when it is written.
                        int actualReversedSalesReconID = SdlDB.SQLGetId(row[14]); 
                        int reversedSalesReconID = SdlDB.SQLGetId(row[18]);
                        
                        // A reversal booked in the current recon flips all three amounts. For
                        // example, Amount 50 with Tax1 5 becomes Excl -45, Tax -5 and Incl -50.
                        if (reversedSalesReconID == mExport.RecondID)
                        {
                            amountExcl = amountExcl * -1;
                            taxAmount = taxAmount * -1;
                            amountIncl = amountIncl * -1;
                        }

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(row[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(row[1]).ToString());
                        // The dd/MM/yyyy cell format is set on column 3 before its value is
                        // written.
                        mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(row[2]).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[4]).Trim());
                        // An id of -1 is written as a blank cell rather than "-1".
                        mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(row[5]) != -1) ? SdlDB.SQLGetId(row[5]).ToString() : "");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, amountExcl);
                        mExcelView.setCellValue(mRow, mCol++, taxAmount);
                        mExcelView.setCellValue(mRow, mCol++, amountIncl);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(row[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, actualReversedSalesReconID != -1 ? actualReversedSalesReconID.ToString() : "");
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(row[16]) != -1 ? SdlDB.SQLGetId(row[16]).ToString() : "");

                        // The extra DateChanged column is written only for reversals in this recon
                        // when reversals are included. For all other rows the cell is left
                        // untouched. SqlDateTime.MinValue is shown as blank.
                        if(pInclReversals)
                        {
                            if (reversedSalesReconID == mExport.RecondID)
                            {
                                mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(row[17]) != SqlDateTime.MinValue ? SdlDB.SQLGetDateTime(row[17]).ToString() : "");
                            }
                        }

                        // Rows carrying a cancelling transaction id are coloured red.
                        if (actualReversedSalesReconID > 0)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                        }

                        // Only money columns are summed; Quantity stays at zero in this branch.
                        Excl += amountExcl;
                        Tax += taxAmount;
                        Total += amountIncl;
                    }

                    // The label goes in column 9 and the totals in columns 10 to 12, which line up
                    // with the excl, tax and incl cells that mCol reached in each data row.
                    mRow += 1;
                    mExcelView.setRowFontBold(mRow);
                    sectionTitle = "Returns Sales (Charges)";
                    mExcelView.setCellValue(mRow, 9, sectionTitle);
                    mExcelView.setCellValue(mRow, 10, Excl);
                    mExcelView.setCellValue(mRow, 11, Tax);
                    mExcelView.setCellValue(mRow, 12, Total);

                    // Quantity is still zero here, so mTotalQty does not change.
                    mTotalQty += Quantity;
                    mTotalExcl += Excl;
                    mTotalTax += Tax;
                    mTotal += Total;
                }
            }
            catch (Exception e)
            {
                // Any failure, including query or conversion errors, is rethrown with the original
                // as the inner exception. Rows already written stay in the sheet, but shared
                // totals are only updated once a branch finishes.
                throw new Exception("Could not get transactions", e);
            }
        }
    }
}
