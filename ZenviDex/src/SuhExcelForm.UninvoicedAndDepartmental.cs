/*
 * Builds two spreadsheet sections through mExcelView: a list of uninvoiced transactions and a
 * day-by-day departmental report. A shared write cursor in mRow and mCol is moved by every method
 * here. UninvoicedTransactions and getActiveOutUninvoicedTransactions build SQL that skips
 * transactions linked in SxInvoiceTransaction with the given cancelled flag, and then write one
 * sheet row per result. DepartmentalPerDay resets the per-category totals, writes the header and
 * one date column per day, and then calls the per-day printers, which start from the cursor it
 * leaves. The header helpers write one label per cached item down the current column, followed by
 * a total label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Newtonsoft.Json;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    using static BelraBex.Enums;

    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes one row per uninvoiced transaction of the active venue from column 1 and returns
        /// true if at least one row was written. The reader expects twelve columns, so pSelectStr
        /// must supply exactly one column and end with a comma; that column lands in dr[6], which
        /// puts Comments at dr[7], AccountName at dr[8], Tax1 at dr[9], Amount at dr[10] and
        /// UserName at dr[11]. pWhereStr and pOrderStr are appended after getDateString(), in that
        /// order.
        /// </summary>
        private bool UninvoicedTransactions(DateTime pStartDate, DateTime pEndDate, String pSelectStr, String pWhereStr, String pJoinStr, String pOrderStr, bool pIsCancelledInv)
        {
            decimal lAmount = 0.0m;

            // Starting row, compared at the end to tell whether anything was written.
            int lOriginal = mRow;
            string lSqlCmd;

            // Moves the end to the last second of its day so that transactions during that day are
            // included, e.g. 15/03 00:00 becomes 15/03 23:59:59.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
            // Drops transactions that are linked to an invoice with a matching IsCancelled value,
            // that belong to another venue, or that have a Cancel_TransactionID. Guest comes from
            // the contact of the reservation, and contact and account table names are resolved
            // through SdlCache.GetSharedTableName.
            lSqlCmd = "SELECT " +
                                " SdTransactions.DateEffective, " +
                                " SdTransactions.DateCreated, " +
                                " SdTransactions.ReservationID, " +
                                " (SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL), " +
                                " (SELECT DateDepart  FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL), " +
                                " (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname   + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK)" +
                                    " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = (SELECT SdReservations.ContactID FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID)) AS Guest," +
                                pSelectStr +
                                " SdTransactions.Comments, " +
                                " (SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                                    " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID) AS AccountName, " +
                                " (SdTransactions.Tax1), SdTransactions.Amount, " +
                                " (SELECT (SdUsers.Firstname + ' ' + SdUsers.Lastname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName " +
                            "FROM SdTransactions WITH (NOLOCK) " + pJoinStr + 
                            " WHERE SdTransactions.TransactionID NOT IN ( SELECT TransactionID FROM SxInvoiceTransaction WITH (NOLOCK)" +
                                " WHERE IsCancelled = " + SdlDB.SQLBoolean(pIsCancelledInv) + " ) AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                            " AND SdTransactions.Cancel_TransactionID IS NULL" + getDateString() + pWhereStr + pOrderStr;

            try
            {
                // Only the two dates are bound as parameters; every other value is concatenated
                // into the text.
                List<DBParam> lParams = new List<DBParam>();
                DBParam lParam = new DBParam();

                lParam.Name = "@StartDate";
                lParam.DBType = DbType.DateTime;
                // The start is cut to midnight, so the whole first day is covered.
                lParam.Value = pStartDate.Date;
                lParams.Add(lParam);

                lParam = new DBParam();
                lParam.Name = "@EndDate";
                lParam.DBType = DbType.DateTime;
                lParam.Value = pEndDate;
                lParams.Add(lParam);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSqlCmd, lParams)).Rows)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol++, (SdlDB.SQLGetDateTime(dr[0])).ToString(""));
                    mExcelView.setCellValue(this.mRow, this.mCol++, (SdlDB.SQLGetDateTime(dr[1])).ToString(""));

                    // A reservation ID that is not positive, for example for a transaction with no
                    // reservation, leaves the cell blank.
                    mExcelView.setCellValue(this.mRow, this.mCol++, (SdlDB.SQLGetId(dr[2]) > 0 ? SdlDB.SQLGetId(dr[2]).ToString() : ""));

                    // When the date reads back as SqlDateTime.MinValue, the cell is skipped but
                    // the column still advances, so later values stay under their headings.
                    if ((SdlDB.SQLGetDateTime(dr[3]) != System.Data.SqlTypes.SqlDateTime.MinValue))
                        mExcelView.setCellValue(this.mRow, this.mCol++, (SdlDB.SQLGetDateTime(dr[3])).ToString(""));
                    else
                        mCol++;

                    if ((SdlDB.SQLGetDateTime(dr[4]) != System.Data.SqlTypes.SqlDateTime.MinValue))
                        mExcelView.setCellValue(this.mRow, this.mCol++, (SdlDB.SQLGetDateTime(dr[4])).ToString(""));
                    else
                        mCol++;

                    mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[5]).Trim());
                    mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[6]).Trim());
                    mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[7]).Trim());
                    mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[8]).Trim());

                    // Neither mTotalUnInvTax nor mTotalUnInvAmount is reset here, so both keep
                    // adding across calls until they are cleared elsewhere.
                    lAmount = SdlDB.SQLGetDecimal(dr[9]);
                    this.mTotalUnInvTax += lAmount;

                    mExcelView.setCellValue(this.mRow, this.mCol++, lAmount);

                    lAmount = SdlDB.SQLGetDecimal(dr[10]);
                    this.mTotalUnInvAmount += lAmount;

                    mExcelView.setCellValue(this.mRow, this.mCol++, lAmount);

                    mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[11]).Trim());

                    // Moves to the next row and returns to column 1 for the next transaction.
                    this.mRow++;
                    this.mCol = 1;
                }
            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }

            if (lOriginal == mRow)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Reports active-out reservations, counting as uninvoiced any transaction not linked to a
        /// non-cancelled invoice.
        /// </summary>
        private void ActiveOutUninvoicedTransactions()
        {
            getActiveOutUninvoicedTransactions((int) ReservationStatus.rsActiveOut, false);
        }

        /// <summary>
        /// Writes one row per reservation of the given status in the active venue that has positive
        /// uninvoiced sums. Those sums are product/levy, payment and expense amounts, and a bold
        /// totals row follows them. When no row qualifies, "No Values Found" is written under the
        /// header instead.
        /// </summary>
        private void getActiveOutUninvoicedTransactions(int pReservationStatus, bool pIsCancelledInv)
        {
            int lOriginal = this.mRow;
            string lJoinStr ="";
            decimal lProductsTotal= 0.0m,
                        lPaymentTotal= 0.0m,
                        lExpenseTotals= 0.0m;

            decimal lProdAmount = 0.0m,
                        lPymtAmount = 0.0m,
                        lExpAmount = 0.0m;
            string lSqlCmd;

            // Despite its name, this is the WHERE clause of each correlated SUM subquery. It ties
            // transactions to the outer reservation and applies the same uninvoiced, venue and
            // not-cancelled filter as UninvoicedTransactions.
            lJoinStr = " WHERE SdTransactions.ReservationID = SdReservations.ReservationID " +
                                " AND SdTransactions.TransactionID NOT IN      (SELECT TransactionID FROM SxInvoiceTransaction WITH (NOLOCK)" +
                                "    WHERE IsCancelled = " + SdlDB.SQLBoolean(pIsCancelledInv) + " ) AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                                " AND SdTransactions.Cancel_TransactionID IS NULL";

            // Column order read below: 0 ReservationID, 1 product name, 2 product description, 3
            // arrival, 4 departure, 5 guest, 6 agent account, 7 product and levy sum, 8 payment
            // sum, 9 expense sum.
            lSqlCmd = "SELECT ReservationID, " + 
                                "(SELECT Name " +
                                    "FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName ,  " +
                                "(SELECT Description " +
                                    "FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductDesc ,  " +
                                " DateArrival,  " +
                                " DateDepart,  " +
                                " (SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname   + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " +
                                    SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AS Guest, " +
                                " (SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) " +
                                    " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID) AS AccountName, " +
                                " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions WITH (NOLOCK) " + lJoinStr +
                                " AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL)), " +
                                " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions WITH (NOLOCK) " + lJoinStr +
                                " AND SdTransactions.PaymentTypeID IS NOT NULL), " +
                                " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions WITH (NOLOCK) " + lJoinStr +
                                " AND SdTransactions.ExpenseTypeID IS NOT NULL ) " +
                                "FROM SdReservations WITH (NOLOCK) " +
                                " WHERE SdReservations.ReservationStatusID =" + pReservationStatus + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString();

            try
            {
                // The header is written before the query runs, so it appears even when nothing
                // qualifies.
                printActiveOutUninvoicedHeader();

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSqlCmd)).Rows)
                {
                    lProdAmount = SdlDB.SQLGetDecimal(dr[7]);
                    lPymtAmount = SdlDB.SQLGetDecimal(dr[8]);
                    lExpAmount = SdlDB.SQLGetDecimal(dr[9]);

                    // A reservation is kept only if at least one sum is positive. For example,
                    // product 0, payment -50 and expense 0 is skipped, and its amounts stay out of
                    // the totals.
                    if ((lProdAmount > 0) || (lPymtAmount > 0) || (lExpAmount > 0))
                    {
                        lProductsTotal += lProdAmount;
                        lPaymentTotal += lPymtAmount;
                        lExpenseTotals += lExpAmount;

                        // An ID that reads back as -1 is shown as 0.
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetId(dr[0]) == -1 ? 0 : SdlDB.SQLGetId(dr[0]));
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[1]).Trim());
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[2]).Trim());
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(dr[4]).ToString());
                        // A blank guest name is shown as "Unknown" and a blank agent account as
                        // "Guest".
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[5]) == "" ? "Unknown" : SdlDB.SQLGetString(dr[5]) .Trim());
                        mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(dr[6]) == "" ? "Guest" : SdlDB.SQLGetString(dr[6]).Trim());
                        mExcelView.setCellValue(this.mRow, this.mCol++, lProdAmount);
                        mExcelView.setCellValue(this.mRow, this.mCol++, lPymtAmount);
                        mExcelView.setCellValue(this.mRow, this.mCol++, lExpAmount);

                        mRow++;
                        mCol = 1;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            // The row did not move, so no reservation qualified; the message goes at the current
            // column and no totals row is written.
            if (lOriginal == mRow)
            {
                mExcelView.setCellValue(this.mRow, this.mCol, "No Values Found");
                return;
            }

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(this.mRow, 1, "Totals");

            // Columns 1 to 7 hold ID through account, so the three sums start at column 8; writing
            // the totals there puts them under their columns.
            mCol = 8;
            mExcelView.setCellValue(this.mRow, this.mCol++, lProductsTotal);
            mExcelView.setCellValue(this.mRow, this.mCol++, lPaymentTotal);
            mExcelView.setCellValue(this.mRow, this.mCol++, lExpenseTotals);
        }

        /// <summary>
        /// Builds the by-day departmental sheet from mStartDate to mEndDate inclusive, grouped per
        /// product or per product type.
        /// </summary>
        private void DepartmentalPerDay(bool pIsPerProduct)
        {
            DateTime lDate;

            lDate = mStartDate;
            // Deposit totals always start at zero for each report.
            mDepositsAppliedTotals = mDepositsReceivedTotals = 0.0m;

            if (pIsPerProduct)
            {
                // Each totals array gets one slot more than its cached list. When a cache list is
                // null, the existing array is left as it was.
                if (SdlCache.Products != null)
                    mProductTotals = new decimal[SdlCache.Products.Count + 1];
            }
            else
            {
                if (SdlCache.ProductTypes != null)
                    mProductTypeTotals = new decimal[SdlCache.ProductTypes.Count + 1];
            }
            if (SdlCache.Levies != null)
                mLeviesTotals = new decimal[SdlCache.Levies.Count + 1];

            if (SdlCache.Payments != null)
                mPaymentTotals = new decimal[SdlCache.Payments.Count + 1];

            if (SdlCache.ExpenseTypes != null)
                mExpenseTotals = new decimal[SdlCache.ExpenseTypes.Count + 1];

            // Report header lines start at row 1, but the grid below always starts at row 7,
            // however many header lines were written.
            mRow = 1;
            printEstHeaderInfo();
            if (pIsPerProduct)
                printReportName("Departmental Report by Day (per Product) from " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
            else
                printReportName("Departmental Report by Day (per Product Type) from " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
            // The description line depends on mReportName, not on pIsPerProduct; if neither report
            // name matches, no description is written.
            if (mReportName == ReportName.DepartmentalPerDayByProduct)
            {
                mExcelView.setCellValue(this.mRow++, this.mCol, "Departmental values for Products (summarised daily by product), Payments, Expenses and Deposits Applied and Received." + (incInactiveCheckBox.Checked ? " (InActive products included)" : " (InActive products excluded)"));
                mRow++;
            }
            if (mReportName == ReportName.DepartmentalPerDayByProductType)
            {
                mExcelView.setCellValue(this.mRow++, this.mCol, "Departmental values for Products (summarised daily by product type), Payments, Expenses and Deposits Applied and Received." + (incInactiveCheckBox.Checked ? " (InActive products included)" : " (InActive products excluded)"));
                mRow++;
            }
            mRow = 7;

            mCol = 2;
            // Row 5 is bolded. Column 1 is bolded, set to text format and widened to 19, because
            // it holds the category labels.
            mExcelView.setRowFontBold(5);
            mExcelView.setColFontBold(1);
            mExcelView.setColFormat(1, "@");
            mExcelView.setColWidth(1, 19);
            // One date column per day from column 2. For 01/03 to 03/03, dates land in columns 2,
            // 3 and 4, and mCol ends at 5.
            while (lDate <= mEndDate)
            {
                printPerDayDate(lDate);

                lDate = lDate.AddDays(1);
            }
            // Holds a row number, the row the date columns were written on.
            int lSvCol = mRow;
            // The extra step leaves one column empty after the last date; in the three-day
            // example, "Totals" goes to column 6 and column 5 stays blank.
            mCol++;
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFontBold(mCol);
            mExcelView.setCellValue(mRow, mCol, "Totals");

            // Levy, payment and expense sections are printed only in the per-product-type layout;
            // deposits are printed in both layouts.
            if (pIsPerProduct)
                printProductsPerDay(mStartDate, mEndDate);
            else
            {
                printProductTypesPerDay(mStartDate, mEndDate);
                printLevyPerDay(mStartDate, mEndDate, pIsPerProduct);
                printPaymentTypesPerDay(mStartDate, mEndDate, pIsPerProduct);
                printExpenseTypesPerDay(mStartDate, mEndDate, pIsPerProduct);
            }

            printDepositsAppliedPerDay(mStartDate, mEndDate);
            printDepositsReceivedPerDay(mStartDate, mEndDate);
            // Moves the cursor back to the date row (per product) or row 7 (per type), one column
            // further right.
            if (pIsPerProduct)
                mRow = lSvCol;
            else
                mRow = 7;
            mCol++;
        }

        /// <summary>
        /// Writes each cached product as "Name - Description" down the current column and then a
        /// "Total Products" row, leaving mRow on the next free row. Nothing is written when the
        /// cache is null.
        /// </summary>
        private void printProductsPerDayHeader()
        {
            if (SdlCache.Products != null)
            {
                foreach (SdhProduct lProduct in SdlCache.Products)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol, lProduct.Name + " - " + lProduct.Description);
                    mRow++;
                }
                mExcelView.setCellValue(this.mRow, this.mCol, "Total Products");
                mRow++;
            }
        }

        /// <summary>
        /// Same layout as the product header, but it uses the product type name alone.
        /// </summary>
        private void printProductTypesPerDayHeader()
        {
            if (SdlCache.ProductTypes != null)
            {
                foreach (SdhProductType lProductType in SdlCache.ProductTypes)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol, lProductType.Name);
                    mRow++;
                }

                mExcelView.setCellValue(this.mRow, this.mCol, "Total Products");
                mRow++;
            }
        }

        /// <summary>
        /// Lists levy names and then a "Total Levies" row, starting at the cursor.
        /// </summary>
        private void printLevyPerDayHeader()
        {
            if (SdlCache.Levies != null)
            {
                foreach (LevyInfo lInfo in SdlCache.Levies)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol, lInfo.mName);
                    mRow++;
                }
                mExcelView.setCellValue(this.mRow, this.mCol, "Total Levies");
                mRow++;
            }
        }

        /// <summary>
        /// Lists payment type names and then a "Total Payments" row.
        /// </summary>
        private void printPaymentTypesPerDayHeader()
        {
            if (SdlCache.Payments != null)
            {
                foreach (SdlPaymentType lPayment in SdlCache.Payments)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol, lPayment.Name);
                    mRow++;                    
                }
                mExcelView.setCellValue(this.mRow, this.mCol, "Total Payments");
                mRow++;
            }
        }

        /// <summary>
        /// Lists expense type names and then a "Total Expenses " label, which keeps its trailing
        /// space.
        /// </summary>
        private void printExpenseTypesPerDayHeader()
        {
            if (SdlCache.ExpenseTypes != null)
            {
                foreach (SdlExpenseType lExpense in SdlCache.ExpenseTypes)
                {
                    mExcelView.setCellValue(this.mRow, this.mCol, lExpense.Name);
                    mRow++;
                }
                mExcelView.setCellValue(this.mRow, this.mCol, "Total Expenses ");
                mRow++;
            }
        }

        /// <summary>
        /// Single label row; it has no cache list and always writes.
        /// </summary>
        private void printDepositsAppliedPerDayHeader()
        {
            mExcelView.setCellValue(this.mRow, this.mCol, "Deposits Applied");
            mRow++;
        }

        private void printDepositsReceivedPerDayHeader()
        {
            mExcelView.setCellValue(this.mRow, this.mCol, "Deposits Received");
            mRow++;
        }

        /// <summary>
        /// Writes one bold, dd/MM/yyyy-formatted date cell at the cursor, sets that column's width
        /// to 10, and moves one column right for the next day.
        /// </summary>
        private void printPerDayDate(DateTime pDate)
        {
            mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
            mExcelView.setCellFontBold(this.mRow, this.mCol);
            mExcelView.setColWidth(this.mCol, 10);
            mExcelView.setCellValue(this.mRow, this.mCol, pDate.ToString());
            mCol++;
        }
    }
}
