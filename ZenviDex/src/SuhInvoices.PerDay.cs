/*
 * Builds spreadsheet report sections from invoiced transactions: a per-invoice tax listing, a grid
 * with one column per day of amounts by product or product type, levy, payment type and expense
 * type, and a section per GL category. Every method writes through mExcelView at the shared cursor
 * mRow/mCol and moves it on, so the caller's starting mRow and the order of calls decide the
 * layout. Amounts come from SQL over SdTransactions joined through SxInvoiceTransaction to
 * SdInvoices, with the date range passed as @StartDate/@EndDate and the end widened to the last
 * second of its day. The daily grid keeps running per-row sums in the m…Totals arrays, shared
 * between the day loop and the final Totals column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;

namespace ZenviDex
{
    public partial class SuhInvoices : JalvaVel.FormTemplate
    {
        void getTaxReturn(DateTime pStartDate, DateTime pEndDate, string pDateStr)
        {
            // Sums only the tax amounts of rows actually written, so it matches the tax column of
            // the listing.
            decimal lTaxTotal = 0;
            // Set by any returned row, even one skipped for zero tax, so a period with data but no
            // tax still prints a Total of 0 rather than the "No Values" message.
            bool isDataReturned = false;

            int lInvoiceID;
            DateTime lInvoiceIssueDate;
            DateTime lInvoiceCreateDate;
            string lInvoiceUserName;
            int lResvID;
            DateTime lResvDateArrival;
            DateTime lResvDateDepart;
            string lResvContactName;
            string lResvAccountName;

            int lProductID;
            int lLevyID;
            int lReservationExpenseTypeID;
            int lReservationPaymentTypeID;

            double lTaxPerc;
            decimal lTaxAmt;
            decimal lBalance;
            decimal lReservationCharges;
            decimal lReservationExpenses;
            decimal lReservationPayments;

            string lRmName = "";
            string lRmDesc = "";

            try
            {
                // Sub-selects add the user's first name, the reservation dates, the contact as
                // "Lastname - Firstname" and the account name, reading shared table names from the
                // cache. The GROUP BY also lists each transaction's Amount, Tax and link Amount
                // columns, so only lines that are identical in every grouped column merge: two
                // equal 100.00 charges on one invoice become one row with SUM 200.00. The column
                // order fixes the indexes read from the row below.
                string lSql = @" SELECT 
                                    SdInvoices.InvoiceID,
                                    SdInvoices.IssueDate,
                                    SdInvoices.DateCreated,
                                    (SELECT SdUsers.Firstname FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdInvoices.UserID),
                                    SdInvoices.ReservationID,

                                    (SELECT SdReservations.DateArrival FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID),
                                    (SELECT SdReservations.DateDepart FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID),
                                    (SELECT (" + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' - '  + " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + @" (NOLOCK) 
                                    WHERE " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + @".Contactid= (SELECT SdReservations.ContactID FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID)),
                                    (SELECT " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + @" (NOLOCK) WHERE " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + @".AccountID=SdInvoices.AccountID) AS Account,

                                    SdTransactions.ProductID,
                                    SdTransactions.LevyID,
                                    SdTransactions.ExpenseTypeID,
                                    SdTransactions.PaymentTypeID,
                                    SUM(SxInvoiceTransaction.Amount),
                                    SUM(SdTransactions.Amount),
                                    SUM(SdTransactions.Tax1),
                                    SUM(SdTransactions.Tax2),
                                    SUM(SdTransactions.Tax3),
                                    SUM(SdTransactions.Tax4),
                                    SUM(SdTransactions.Tax5),
                                    SdTransactions.Tax1Perc,
                                    SdTransactions.Tax2Perc,
                                    SdTransactions.Tax3Perc,
                                    SdTransactions.Tax4Perc,
                                    SdTransactions.Tax5Perc
                                FROM  SdTransactions (NOLOCK) INNER JOIN SxInvoiceTransaction (NOLOCK)
                                    ON SdTransactions.TransactionID = SxInvoiceTransaction.TransactionID INNER JOIN SdInvoices (NOLOCK)
                                    ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID
                                WHERE
                                    " + pDateStr + @"
                                AND SdTransactions.Cancel_TransactionID IS NULL
                                AND SxInvoiceTransaction.IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(false) +
                                @" AND SdInvoices.IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(false) +
                                @"GROUP BY
                                    SdInvoices.InvoiceID,
                                    SdInvoices.IssueDate,
                                    SdInvoices.DateCreated,
                                    SdInvoices.UserID,
                                    SdInvoices.ReservationID,
                                    SdInvoices.AccountID,
                                    SdTransactions.ProductID,
                                    SdTransactions.LevyID,
                                    SdTransactions.ExpenseTypeID,
                                    SdTransactions.PaymentTypeID,
                                    SxInvoiceTransaction.Amount, 
                                    SdTransactions.Amount,
                                    SdTransactions.Tax1Perc,
                                    SdTransactions.Tax2Perc,
                                    SdTransactions.Tax3Perc,
                                    SdTransactions.Tax4Perc,
                                    SdTransactions.Tax5Perc,
                                    SdTransactions.Tax1,
                                    SdTransactions.Tax2,
                                    SdTransactions.Tax3,
                                    SdTransactions.Tax4,
                                    SdTransactions.Tax5
                                ORDER BY
                                    SdInvoices.InvoiceID";

                // Both values are typed DateTime parameters, so the dates never become part of the
                // SQL text.
                List<BelraBex.Structs.DBParam> lParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lParam;

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@StartDate";
                lParam.DBType = System.Data.DbType.DateTime;
                lParam.Value = pStartDate.Date;
                lParams.Add(lParam);

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@EndDate";
                lParam.DBType = System.Data.DbType.DateTime;
                // Covers the whole end day: any time on the end date becomes 23:59:59 of that same
                // day, and the start is cut to midnight.
                lParam.Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
                lParams.Add(lParam);

                DataTable lTb = JalvaVel.SdlDB.GetDataSetTable(
                    JalvaVel.SdlDB.DBServer.GetDataSet2(lSql, lParams));

                // Rows arrive ordered by InvoiceID, so every line of one invoice is written
                // consecutively.
                foreach (DataRow lDrO in lTb.Rows)
                {
                    isDataReturned = true;
                    lInvoiceID = JalvaVel.SdlDB.SQLGetId(lDrO[0]);
                    lInvoiceIssueDate = JalvaVel.SdlDB.SQLGetDateTime(lDrO[1]);
                    lInvoiceCreateDate = JalvaVel.SdlDB.SQLGetDateTime(lDrO[2]);
                    lInvoiceUserName = JalvaVel.SdlDB.SQLGetString(lDrO[3]);
                    lResvID = JalvaVel.SdlDB.SQLGetId(lDrO[4]);
                    lResvDateArrival = JalvaVel.SdlDB.SQLGetDateTime(lDrO[5]);
                    lResvDateDepart = JalvaVel.SdlDB.SQLGetDateTime(lDrO[6]);
                    // An empty contact name is shown as "POS" and an empty account name as
                    // "Guest".
                    lResvContactName = JalvaVel.SdlDB.SQLGetString(lDrO[7]) == "" ? "POS" : JalvaVel.SdlDB.SQLGetString(lDrO[7]);
                    lResvAccountName = JalvaVel.SdlDB.SQLGetString(lDrO[8]) == "" ? "Guest" : JalvaVel.SdlDB.SQLGetString(lDrO[8]);

                    lProductID = JalvaVel.SdlDB.SQLGetId(lDrO[9]);
                    lLevyID = JalvaVel.SdlDB.SQLGetId(lDrO[10]);
                    lReservationExpenseTypeID = JalvaVel.SdlDB.SQLGetId(lDrO[11]);
                    lReservationPaymentTypeID = JalvaVel.SdlDB.SQLGetId(lDrO[12]);

                    // The balance is the summed invoice-link amount (column 13); the transaction
                    // amount (14) and taxes 2 to 5 (16–19) are read and discarded, so the listing
                    // reports Tax1 only.
                    lBalance = JalvaVel.SdlDB.SQLGetDecimal(lDrO[13]);
                    JalvaVel.SdlDB.SQLGetDecimal(lDrO[14]);
                    lTaxAmt = JalvaVel.SdlDB.SQLGetDecimal(lDrO[15]);
                    JalvaVel.SdlDB.SQLGetDecimal(lDrO[16]);
                    JalvaVel.SdlDB.SQLGetDecimal(lDrO[17]);
                    JalvaVel.SdlDB.SQLGetDecimal(lDrO[18]);
                    JalvaVel.SdlDB.SQLGetDecimal(lDrO[19]);

                    // Only Tax1Perc is kept; the other four percentages are read and dropped.
                    lTaxPerc = JalvaVel.SdlDB.SQLGetDouble(lDrO[20]);
                    JalvaVel.SdlDB.SQLGetDouble(lDrO[21]);
                    JalvaVel.SdlDB.SQLGetDouble(lDrO[22]);
                    JalvaVel.SdlDB.SQLGetDouble(lDrO[23]);
                    JalvaVel.SdlDB.SQLGetDouble(lDrO[24]);

                    // Reset for every row so a room name or amount from an earlier accommodation
                    // line cannot carry over to a later one.
                    lRmName = "";
                    lRmDesc = "";
                    lReservationCharges = 0;
                    lReservationExpenses = 0;
                    lReservationPayments = 0;

                    // The first positive ID decides the column: product, then levy, then expense
                    // type, then payment type. A line with ProductID 0 and LevyID 7 lands in
                    // charges; a line with no positive ID leaves all three at 0.
                    if (lProductID > 0)
                    {
                        lReservationCharges = lBalance;
                        // Room name and description are only looked up for venues in the custom
                        // list whose product the cache marks as accommodation.
                        if (this.isCustomReport() && JalvaVel.SdlCache.IsAccommodation(lProductID))
                        {
                            BelraBex.SdhProduct lRm = JalvaVel.SdlCache.GetProduct(lProductID);
                            lRmName = lRm.Name;
                            lRmDesc = lRm.Description;
                        }
                    }
                    else if (lLevyID > 0)
                    { lReservationCharges = lBalance; }
                    else if (lReservationExpenseTypeID > 0)
                    { lReservationExpenses = lBalance; }
                    else if (lReservationPaymentTypeID > 0)
                    { lReservationPayments = lBalance; }

                    // Lines with zero tax are neither written nor added to the total; negative tax
                    // amounts are kept.
                    if (lTaxAmt != 0)
                    {
                        this.addTaxRow(lInvoiceID, lInvoiceIssueDate,
                                 lInvoiceCreateDate, lInvoiceUserName,
                                 lResvID, lResvDateArrival, lResvDateDepart,
                                 lResvContactName, lResvAccountName, lRmName, lRmDesc,
                                 lReservationCharges, lReservationExpenses,
                                 lReservationPayments, lTaxPerc, lTaxAmt);

                        lTaxTotal += lTaxAmt;
                    }
                }

                if (isDataReturned)
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total");
                    // The tax column is 15 normally and 17 when addTaxRow inserts the two room
                    // columns. It counts as 10 fixed columns, then 2 optional ones, then charges,
                    // expenses, payments, percent and tax. This condition must stay the same as
                    // the one in addTaxRow.
                    mExcelView.setCellValue(mRow, (this.isCustomReport() && mReportName == ReportName.TaxReturn) ? 17 : 15, lTaxTotal.ToString());
                    mRow++;
                }
                else
                {
                    // With no rows at all, a single message row is written in place of the total.
                    mExcelView.setCellValue(mRow++, 1, "No Values were returned.");
                }
            }
            catch (Exception ex)
            {
                // Rewraps the error with the same message and keeps the original as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// True when the cache's active venue ID is one of the listed IDs; the list is rebuilt on
        /// each call and decides whether the room columns appear.
        /// </summary>
        private bool isCustomReport()
        {
            List<int> customVenues = new List<int>() { 5, 18237, 18506, 18524, 18516, 18495, 18507, 18509, 18508, 18525, 18494, 18514, 18537 };

            return customVenues.Contains(JalvaVel.SdlCache.ActiveVenueID);
        }

        /// <summary>
        /// Writes one tax row across the columns, starting at column 1 of mRow, and leaves mRow on
        /// the next row and mCol just past the last cell written.
        /// </summary>
        private void addTaxRow(int invoiceID, DateTime issueDate, DateTime dateCreated, string user,
                 int reservationID, DateTime dateArrival, DateTime dateDepart, string guest, string account, string rmName, string rmDesc,
                 decimal charges, decimal expenses, decimal payments, double taxPerc, decimal taxAmount)
        {
            mCol = 1;
            mExcelView.setCellValue(mRow, mCol++, invoiceID);
            mExcelView.setCellValue(mRow, mCol++, issueDate.ToString());
            mExcelView.setCellValue(mRow, mCol++, dateCreated.ToString());
            mExcelView.setCellValue(mRow, mCol++, user);
            // A reservation ID of zero or less is shown as a blank cell.
            mExcelView.setCellValue(mRow, mCol++, reservationID <= 0 ? "" : reservationID.ToString());

            // A date equal to SqlDateTime.MinValue counts as missing; if either date is missing,
            // all three date cells are written blank so the later columns keep their positions.
            if ((dateArrival != SqlDateTime.MinValue.Value) && (dateDepart != SqlDateTime.MinValue.Value))
            {
                mExcelView.setCellValue(mRow, mCol++, dateArrival.ToString());
                mExcelView.setCellValue(mRow, mCol++, dateDepart.ToString());
                // Counts whole days only: arriving at 14:00 on day 1 and departing at 10:00 on day
                // 3 is 1 day 20 hours, so Days is 1.
                mExcelView.setCellValue(mRow, mCol++, (dateDepart - dateArrival).Days.ToString());
            }
            else
            {
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
            }

            mExcelView.setCellValue(mRow, mCol++, guest);
            mExcelView.setCellValue(mRow, mCol++, account);
            // Adds two columns, which moves the tax amount from column 15 to 17; getTaxReturn
            // places its total with the same test.
            if (this.isCustomReport() && mReportName == ReportName.TaxReturn)
            {
                mExcelView.setCellValue(mRow, mCol++, rmName);
                mExcelView.setCellValue(mRow, mCol++, rmDesc);
            }
            mExcelView.setCellValue(mRow, mCol++, charges.ToString());
            mExcelView.setCellValue(mRow, mCol++, expenses.ToString());
            mExcelView.setCellValue(mRow, mCol++, payments.ToString());
            mExcelView.setCellValue(mRow, mCol++, taxPerc.ToString());
            // The post-increment on the last cell moves mRow to the next line for the following
            // call.
            mExcelView.setCellValue(mRow++, mCol++, taxAmount.ToString());
        }

        /// <summary>
        /// Builds the daily grid for both the by-product report and, otherwise, the by-product-type
        /// report. It prints a text header, row labels in column 1, one column per day and a final
        /// Totals column. Each day column stacks four sections separated by a blank row, and mRow
        /// returns to lHeight before the next column.
        /// </summary>
        private void DailyActiveInvoicesProd()
        {
            //-------- setup headings ---------------
            int lHeight;
            // Day cursor; it keeps any time of day that mStartDate carries.
            DateTime lDateTime = mStartDate;

            //-------- get result totals ---------------
            if (mReportName == ReportName.DailyActiveInvoicesProd)
            {

                // Each totals array gets one slot per row its per-day method writes plus a last
                // slot for the section total. Products counts every product, inactive ones too,
                // because printProductsPerDay writes a row for each. If a cache list is null the
                // array is never allocated, and the matching per-day method writes nothing either.
                if (JalvaVel.SdlCache.Products != null)
                {
                    int lProdCnt = JalvaVel.SdlCache.Products.ToList().Count();
                    mProductTotals = new decimal[lProdCnt + 1];
                }
            }
            else
            {
                if (JalvaVel.SdlCache.ProductTypes != null)
                {
                    // Only active product types get a slot, matching the rows
                    // printProductTypesPerDay writes.
                    int lProdCnt = JalvaVel.SdlCache.ProductTypes.Where(ProdT => ProdT.IsActive == true).ToList().Count();
                    mProductTypeTotals = new decimal[lProdCnt + 1];
                }
            }

            if (JalvaVel.SdlCache.Levies != null)
            {
                int lLevyCnt = JalvaVel.SdlCache.Levies.Where(L => L.mIsActive).ToList().Count();
                mLeviesTotals = new decimal[lLevyCnt + 1];
            }

            if (JalvaVel.SdlCache.Payments != null)
            {
                int lPaymentsCnt = JalvaVel.SdlCache.Payments.Where(L => L.IsActive).ToList().Count();
                mPaymentTotals = new decimal[lPaymentsCnt + 1];
            }

            if (JalvaVel.SdlCache.ExpenseTypes != null)
            {
                int lExpenseCnt = JalvaVel.SdlCache.ExpenseTypes.Where(L => L.IsActive).ToList().Count();
                mExpenseTotals = new decimal[lExpenseCnt + 1];
            }

            //-------- print report parameters ---------------
            mRow = 1;
            // The header always starts at row 1, whatever mRow held before.
            printEstHeaderInfo();
            if (mReportName == ReportName.DailyActiveInvoicesProd)
            { printReportName("Daily Invoices (by Product) for the period " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy")); }
            else
            { printReportName("Daily Invoices (by Product Type) for the period " + mStartDate.Date.ToString("dd/MM/yyyy") + " to " + mEndDate.Date.ToString("dd/MM/yyyy")); }

            mExcelView.setCellValue(mRow++, mCol, "");

            mExcelView.setCellValue(mRow++, mCol, "This report lists all invoiced transactions for the period selected.");
            if (mReportName == ReportName.DailyActiveInvoicesProd)
            {
                mExcelView.setCellValue(mRow++, mCol, "The effective date or capture  date can be used as the selection criteria.");
            }
            else
            {
                mExcelView.setCellValue(mRow++, mCol, "The effective or creation date can be used as the selection criteria.");
            }
            mExcelView.setCellValue(mRow++, mCol, "The effective date is the date that appears on the invoice. It is set as the creation date unless altered.");
            if (mReportName == ReportName.DailyActiveInvoicesProd)
            {
                mExcelView.setCellValue(mRow++, mCol, "The report displays all days within the period and all product transactions that appear on the invoice.");
            }
            else
            {
                mExcelView.setCellValue(mRow++, mCol, "The report displays all days within the period and a total per product type of all product types that appear on each invoice.");
            }
            mExcelView.setCellValue(mRow++, mCol, "A total for all Sales (charges) Expenses and Payments for each day is produced.");
            mRow++;

            //----------- print header ------------------
            lHeight = mRow;
            // lHeight is the row holding the day dates and the "Totals" label. With mIsCancelled
            // false, the per-day queries count only invoices and links that are not cancelled.
            mIsCancelled = false;

            // The labels start one row below lHeight with a blank row between sections, the same
            // gaps the day loop uses. Each header method must write as many rows as its per-day
            // counterpart, or labels and amounts fall out of line.
            mRow++;
            if (mReportName == ReportName.DailyActiveInvoicesProd)
            {
                printProductsPerDayHeader();
            }
            else
            {
                printProductTypesPerDayHeader();
            }
            mRow++;
            printLevyPerDayHeader();
            mRow++;
            printPaymentTypesPerDayHeader();
            mRow++;
            printExpenseTypesPerDayHeader();
            // Back to the date row so the first day column starts at the top.
            mRow = lHeight;

            // Day columns start at 2 because column 1 holds the labels.
            mCol = 2;
            mExcelView.setRowFontBold(lHeight);
            mExcelView.setColFontBold(1);

            // "@" formats column 1 as text so the labels are not read as numbers or dates.
            mExcelView.setColFormat(1, "@");
            mExcelView.setColWidth(1, 19);

            //------------- get the data sets ----------------
            for (; lDateTime <= mEndDate; lDateTime = lDateTime.AddDays(1))
            {
                // One column per day, from mStartDate while the cursor is not past mEndDate,
                // comparing full DateTime values. Each pass writes every section down column mCol
                // and adds into the totals arrays.
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                printPerDayDate(lDateTime);
                if (mReportName == ReportName.DailyActiveInvoicesProd)
                {
                    printProductsPerDay(lDateTime);
                }
                else
                {
                    printProductTypesPerDay(lDateTime);
                }
                mRow++;

                printLevyPerDay(lDateTime);
                mRow++;
                printPaymentTypesPerDay(lDateTime);
                mRow++;
                printExpenseTypesPerDay(lDateTime);
                // Back to the date row and on to the next column for the next day.
                mRow = lHeight;
                mCol++;
            }

            //------------------ print totals -------------------


            mExcelView.setColWidth(mCol, 12);
            // The Totals column is the one just after the last day.
            mExcelView.setColFontBold(mCol);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            // The label sits on the date row and mRow++ lines the first total up with the first
            // label row.
            mExcelView.setCellValue(mRow, mCol, "Totals");
            mRow++;

            if (mReportName == ReportName.DailyActiveInvoicesProd)
            {
                if ((mProductTotals != null) && (mProductTotals.Length > 0))
                {
                    // A zero total deletes its whole sheet row, labels and daily cells included,
                    // so items with no activity over the period disappear. mRow is not moved on,
                    // relying on the row below moving up into this position for the next total.
                    // The last slot is the section total and is deleted too when it is 0.
                    for (int i = 0; i < mProductTotals.Length; i++)
                    {
                        if (mProductTotals[i] == 0)
                        {
                            mExcelView.DeleteRow(mRow);
                        }
                        else
                        {
                            mExcelView.setCellValue(mRow, mCol, mProductTotals[i]);
                            mRow++;
                        }
                    }
                }
            }
            else
            {
                if ((mProductTypeTotals != null) && (mProductTypeTotals.Length > 0))
                {
                    for (int i = 0; i < mProductTypeTotals.Length; i++)
                    {
                        if (mProductTypeTotals[i] == 0)
                        {
                            mExcelView.DeleteRow(mRow);
                        }
                        else
                        {
                            mExcelView.setCellValue(mRow, mCol, mProductTypeTotals[i]);
                            mRow++;
                        }
                    }
                }
            }
            if ((mLeviesTotals != null) && (mLeviesTotals.Length > 0))
            {
                // Skips the blank gap row left between sections in the day columns.
                mRow++;
                for (int i = 0; i < mLeviesTotals.Length; i++)
                {
                    if (mLeviesTotals[i] == 0)
                    {
                        mExcelView.DeleteRow(mRow);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol, mLeviesTotals[i]);
                        mRow++;
                    }
                }
            }
            if ((mPaymentTotals != null) && (mPaymentTotals.Length > 0))
            {
                mRow++;
                for (int i = 0; i < mPaymentTotals.Length; i++)
                {
                    if (mPaymentTotals[i] == 0)
                    {
                        mExcelView.DeleteRow(mRow);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol, mPaymentTotals[i]);
                        mRow++;
                    }
                }
            }
            if ((mExpenseTotals != null) && (mExpenseTotals.Length > 0))
            {
                mRow++;
                for (int i = 0; i < mExpenseTotals.Length; i++)
                {
                    if (mExpenseTotals[i] == 0)
                    {
                        mExcelView.DeleteRow(mRow);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol, mExpenseTotals[i]);
                        mRow++;
                    }
                }
            }
        }

        /// <summary>
        /// Queries each product in cache order for one day and writes its amount down column mCol,
        /// then a bold section total. Slot i of mProductTotals matches the i-th product, so the
        /// cache order must not change during the report. This issues one query per product per
        /// day: 40 products over 7 days is 280 queries.
        /// </summary>
        private void printProductsPerDay(DateTime pDate)
        {
            int lI = 0;
            string lWhere = "";
            decimal lAmt = 0;
            decimal lTotal = 0;

            if (JalvaVel.SdlCache.Products != null)
            {
                foreach (var lPd in JalvaVel.SdlCache.Products)
                {
                    // The filter is built from the numeric product ID and passed as the extra "
                    // AND" condition.
                    lWhere = " AND SdTransactions.ProductID = " + lPd.ProductID.ToString();

                    // Passing the same date as start and end covers 00:00:00 to 23:59:59 of that
                    // day.
                    lAmt = getEffectiveInvDateAmount(pDate, pDate, mIsCancelled, false, lWhere);
                    mExcelView.setCellValue(mRow, mCol, lAmt);
                    mRow++;
                    mProductTotals[lI] += lAmt;
                    lI++;
                    lTotal += lAmt;

                }
                // lI now equals the product count, the extra slot allocated for the section total.
                mProductTotals[lI] += lTotal;
                lI++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, lTotal);
                mRow++;
            }
        }

        /// <summary>
        /// For each active product type, runs one query per product of that type and writes their
        /// sum as one row. Inactive types get neither a row nor a slot, matching how
        /// mProductTypeTotals was sized. A product whose type matches no active type adds to no row
        /// and not to the section total.
        /// </summary>
        private void printProductTypesPerDay(DateTime pDate)
        {
            int lI = 0;
            string lWhere = "";
            decimal lAmt = 0;
            decimal lTotal = 0;
            decimal lProdTypeTot;

            if (JalvaVel.SdlCache.ProductTypes != null)
            {
                foreach (var lPt in JalvaVel.SdlCache.ProductTypes)
                {
                    if (lPt.IsActive == true)
                    {
                        lProdTypeTot = 0;
                        foreach (var lPd in JalvaVel.SdlCache.Products)
                        {
                            if (lPt.ProductTypeID == lPd.ProductTypeID)
                            {
                                lWhere = " AND SdTransactions.ProductID = " + lPd.ProductID.ToString();
                                lAmt = getEffectiveInvDateAmount(pDate, pDate, mIsCancelled, false, lWhere);
                                lProdTypeTot += lAmt;
                                lTotal += lAmt;
                            }
                        }
                        mExcelView.setCellValue(mRow, mCol, lProdTypeTot);
                        mRow++;
                        mProductTypeTotals[lI] += lProdTypeTot;
                        lI++;
                    }
                }
                // The last slot takes the day's total over all active types.
                mProductTypeTotals[lI] += lTotal;
                lI++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, lTotal);
                mRow++;
            }
        }

        /// <summary>
        /// Same pattern for active levies: one row and slot per active levy, filtered on LevyID,
        /// then the bold day total.
        /// </summary>
        private void printLevyPerDay(DateTime pDate)
        {
            int lI = 0;
            string lWhere = "";
            decimal lAmt = 0;
            decimal lTotal = 0;

            if (JalvaVel.SdlCache.Levies != null)
            {
                foreach (var lLeviesArr in JalvaVel.SdlCache.Levies)
                {
                    if (lLeviesArr.mIsActive)
                    {
                        lWhere = " AND SdTransactions.LevyID = " + lLeviesArr.mLevyID.ToString();

                        lAmt = getEffectiveInvDateAmount(pDate, pDate, mIsCancelled, false, lWhere);
                        mExcelView.setCellValue(mRow, mCol, lAmt);
                        mRow++;
                        mLeviesTotals[lI] += lAmt;
                        lI++;
                        lTotal += lAmt;
                    }
                }
                mLeviesTotals[lI] += lTotal;
                lI++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, lTotal);
                mRow++;
            }
        }

        /// <summary>
        /// Same pattern for active payment types, filtered on PaymentTypeID; the slot index counts
        /// only active entries.
        /// </summary>
        private void printPaymentTypesPerDay(DateTime pDate)
        {
            int lI = 0;
            string lWhere = "";
            decimal lAmt = 0;
            decimal lTotal = 0;

            if (JalvaVel.SdlCache.Payments != null)
            {
                foreach (var lPayment in JalvaVel.SdlCache.Payments)
                {
                    if (lPayment.IsActive)
                    {
                        lWhere = " AND SdTransactions.PaymentTypeID = " + lPayment.PaymentTypeID.ToString();

                        lAmt = getEffectiveInvDateAmount(pDate, pDate, mIsCancelled, false, lWhere);
                        mExcelView.setCellValue(mRow, mCol, lAmt);
                        mRow++;
                        mPaymentTotals[lI] += lAmt;
                        lI++;
                        lTotal += lAmt;
                    }

                }
                mPaymentTotals[lI] += lTotal;
                lI++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, lTotal);
                mRow++;
            }
        }

        /// <summary>
        /// Same pattern for active expense types, filtered on ExpenseTypeID; the section total goes
        /// into the last slot of mExpenseTotals.
        /// </summary>
        private void printExpenseTypesPerDay(DateTime pDate)
        {
            int lI = 0;
            string lWhere = "";
            decimal lAmt = 0.0M;
            decimal lTotal = 0.0M;

            if (JalvaVel.SdlCache.ExpenseTypes != null)
            {
                foreach (var lExpense in JalvaVel.SdlCache.ExpenseTypes)
                {
                    if (lExpense.IsActive)
                    {
                        lWhere = " AND SdTransactions.ExpenseTypeID = " + lExpense.ExpenseTypeID.ToString();

                        lAmt = getEffectiveInvDateAmount(pDate, pDate, mIsCancelled, false, lWhere);
                        mExcelView.setCellValue(mRow, mCol, lAmt);
                        mRow++;
                        mExpenseTotals[lI] += lAmt;
                        lI++;
                        lTotal += lAmt;
                    }
                }
                mExpenseTotals[lI] += lTotal;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, lTotal);
                mRow++;
            }
        }

        /// <summary>
        /// Returns the summed transaction amount for invoices in the date range whose cancelled
        /// flag, and that of their invoice links, equals pIsCancelled, of reversed transactions
        /// only when pIsReversed is set and of the others otherwise, further narrowed by pWhere.
        /// pWhere must begin with " AND". The date column used depends on the radio button
        /// selection.
        /// </summary>
        private decimal getEffectiveInvDateAmount(DateTime pStartDate, DateTime pEndDate, bool pIsCancelled, bool pIsReversed, string pWhere)
        {
            decimal lAmt = 0;
            string lSql;
            string lDateSqlWhere = "";

            // The effective date is SdInvoices.IssueDate and the other choice is DateCreated; the
            // radio button is read on every call.
            if (rdoEffectiveDate.Checked)
            { lDateSqlWhere = @" AND SdInvoices.IssueDate  >=@StartDate AND SdInvoices.IssueDate  <=@EndDate "; }
            else
            { lDateSqlWhere = @" AND SdInvoices.DateCreated  >=@StartDate AND SdInvoices.DateCreated  <=@EndDate "; }

            try
            {

                // With no GROUP BY, SUM returns exactly one row, and its value is NULL when no
                // transaction matches; that value goes to SQLGetDecimal. The cancelled filter uses
                // the same flag for the invoice and for the invoice link.
                lSql = @"SELECT 
                            SUM(SdTransactions.Amount)
                         FROM 
                            SdTransactions (NOLOCK) 
                         INNER JOIN SxInvoiceTransaction (NOLOCK) 
                            ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID 
                         INNER JOIN SdInvoices (NOLOCK)
                            ON SdInvoices.InvoiceID         = SxInvoiceTransaction.InvoiceID 
                         
                         WHERE 
                            SdInvoices.IsCancelled =  " + JalvaVel.SdlDB.SQLBoolean(pIsCancelled) +
                          " AND SxInvoiceTransaction.IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(pIsCancelled) +
                          " AND SdTransactions.Cancel_TransactionID IS " + (pIsReversed ? "NOT NULL" : "NULL") +
                               lDateSqlWhere + pWhere;

                List<BelraBex.Structs.DBParam> lParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lParam;

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@StartDate";
                lParam.DBType = System.Data.DbType.DateTime;
                lParam.Value = pStartDate.Date;
                lParams.Add(lParam);

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@EndDate";
                lParam.DBType = System.Data.DbType.DateTime;
                // Same end-of-day widening as in getTaxReturn, so a single day passed as start and
                // end spans the whole day.
                lParam.Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                lParams.Add(lParam);

                DataTable lTb = JalvaVel.SdlDB.GetDataSetTable(
                    JalvaVel.SdlDB.DBServer.GetDataSet2(lSql, lParams));

                // The single aggregate row sets lAmt; if no row were returned, the result would
                // stay 0.
                foreach (DataRow lDR0 in lTb.Rows)
                {
                    lAmt = JalvaVel.SdlDB.SQLGetDecimal(lDR0[0]);
                }
            }
            catch (Exception ex)
            {
                // Rewraps with the same message, keeping the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }

            return lAmt;
        }

        /// <summary>
        /// Prints the GL sections in a fixed order: products, levies, expenses, payments. Each
        /// section has a header, one getString call per distinct value from getDistinctGLArray for
        /// that ID column, a final "Unspecified" call with the flag false, then printGLTotals. A
        /// category whose array is null is left out entirely.
        /// </summary>
        void getInvByGLCode()
        {
            string[] lProducts;
            string[] lLevies;
            string[] lExpenses;
            string[] lPayments;
            int lI;

            lProducts = getDistinctGLArray("ProductID");
            lLevies = getDistinctGLArray("LevyID");
            lExpenses = getDistinctGLArray("ExpenseTypeID");
            lPayments = getDistinctGLArray("PaymentTypeID");

            if (lProducts != null)
            {
                printGLHeader("Products");

                for (lI = 0; lI < lProducts.Length; lI++)
                { getString("ProductID", lProducts[lI], true); }

                getString("ProductID", "Unspecified", false);
                printGLTotals();
            }

            if (lLevies != null)
            {
                printGLHeader("Levies");
                for (lI = 0; lI < lLevies.Length; lI++)
                { getString("LevyID", lLevies[lI], true); }

                getString("LevyID", "Unspecified", false);
                printGLTotals();
            }

            if (lExpenses != null)
            {
                printGLHeader("Expenses");
                for (lI = 0; lI < lExpenses.Length; lI++)
                { getString("ExpenseTypeID", lExpenses[lI], true); }

                getString("ExpenseTypeID", "Unspecified", false);
                printGLTotals();
            }

            if (lPayments != null)
            {
                printGLHeader("Payments");
                for (lI = 0; lI < lPayments.Length; lI++)
                { getString("PaymentTypeID", lPayments[lI], true); }

                getString("PaymentTypeID", "Unspecified", false);
                printGLTotals();
            }
        }
    }


}
