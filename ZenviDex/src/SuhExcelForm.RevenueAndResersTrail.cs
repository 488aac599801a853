/*
 * Writes two kinds of report section into the form's spreadsheet view: a revenue summary and a
 * reservations trial. The revenue path calls getTaxAmount or getBankDateTaxAmount once per report
 * line for each of five date windows. printRevenueValues writes each line and adds it into the
 * form's running totals (mCurrent, mCurrentLY, mMonthToDay, mYearToDay, mLYToDay).
 * printRevenueTotals writes those totals and clears them, so one section's sums never leak into
 * the next. The reservation path runs one SQL query per reservation status and writes the rows and
 * their totals. Every writer advances the shared mRow and mCol cursors, so sections stack down the
 * sheet in call order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Newtonsoft.Json;

using DorraVan;

using System.Data;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;


namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : FormTemplate
    {
        #region Revenue
        /// <summary>
        /// Fills one revenue block per category: products or product types (chosen by
        /// pIsByProduct), then levies, payment types and expenses. Each block is a header, one line
        /// per item and a totals row. Every line compares five windows: the start day, the same day
        /// last year, month to date, financial year to date and last financial year to date.
        /// </summary>
        private void Revenue(bool pIsByProduct)
        {
            // The four fields of each struct are all filled through out arguments before use.
            // Every item overwrites them, so no value carries over from one line to the next.
            TaxAmountStruct tCurTran;
            TaxAmountStruct tCurTranLY;

            TaxAmountStruct tRunningMonthTran;
            TaxAmountStruct tRunningYearTran;
            TaxAmountStruct tRunningLYTran;
            
            string tFilter = "";

            // tEndMonth is the last day of the venue's year-end month on or after the start month.
            // For example, with YearEnd 2 and a start of 15 May 2024, 2 < 5 gives 28 Feb 2025;
            // with YearEnd 6 it gives 30 Jun 2024. YearEnd must be 1 to 12 or the DateTime
            // constructor throws.
            DateTime tEndMonth;
            if (mActiveVenue.YearEnd >= mStartDate.Month)
            {
                tEndMonth = new DateTime(mStartDate.Year, mActiveVenue.YearEnd, 1).AddMonths(1).AddDays(-1);
            }
            else
            {
                tEndMonth = new DateTime(mStartDate.Year + 1, mActiveVenue.YearEnd, 1).AddMonths(1).AddDays(-1);
            }

            // The single-day window starts at mStartDate as given, time of day included, and ends
            // one second before the next midnight.
            DateTime tFromDate = mStartDate;
            DateTime tCurToDate = mStartDate.Date.AddDays(1).AddSeconds(-1);

            // AddYears clamps leap days, so a start of 29 Feb 2024 gives a last-year day of 28 Feb
            // 2023.
            DateTime tFromDateLY = mStartDate.AddYears(-1);
            DateTime tCurToDateLY = mStartDate.AddYears(-1).Date.AddDays(1).AddSeconds(-1);

            // The month-to-date window runs from the first of the start month to the end of the
            // start day.
            DateTime tFromDateMonth = new DateTime(mStartDate.Year, mStartDate.Month, 1);
            DateTime tToDateMonth = mStartDate.Date.AddDays(1).AddSeconds(-1);

            // The financial year starts on the day after tEndMonth, one year back. With tEndMonth
            // 28 Feb 2025 this gives 1 Mar 2024 to the end of 15 May 2024.
            DateTime tFromDateYear = tEndMonth.AddDays(1).AddYears(-1);
            DateTime tToDateYear = mStartDate.Date.AddDays(1).AddSeconds(-1);

            // This is the same year-to-date span shifted back one year, e.g. 1 Mar 2023 to the end
            // of 15 May 2023.
            DateTime tFromDateLYear = tEndMonth.AddDays(1).AddYears(-2);
            DateTime tToDateLYear = mStartDate.AddYears(-1).Date.AddDays(1).AddSeconds(-1);

            if (pIsByProduct)
            {
                printRevenueHeader("Products - By Effective Date");
                // Only active products are listed. Each gets an SQL fragment appended to the query
                // that getTaxAmount runs.
                foreach (SdhProduct vProduct in SdlCache.Products)
                {
                    if (vProduct.IsActive)
                    {
                        tFilter = " AND SdTransactions.ProductID = " + vProduct.ProductID.ToString();

                        // All five calls share one filter, so one line's columns always describe
                        // the same set of transactions.
                        getTaxAmount(tFromDate, tCurToDate, tFilter, out tCurTran.Quantity, out tCurTran.ExclTax, out tCurTran.Tax, out tCurTran.InclTax);
                        getTaxAmount(tFromDateLY, tCurToDateLY, tFilter, out tCurTranLY.Quantity, out tCurTranLY.ExclTax, out tCurTranLY.Tax, out tCurTranLY.InclTax);

                        getTaxAmount(tFromDateMonth, tToDateMonth, tFilter, out tRunningMonthTran.Quantity, out tRunningMonthTran.ExclTax, out tRunningMonthTran.Tax, out tRunningMonthTran.InclTax);
                        getTaxAmount(tFromDateYear, tToDateYear, tFilter, out tRunningYearTran.Quantity, out tRunningYearTran.ExclTax, out tRunningYearTran.Tax, out tRunningYearTran.InclTax);
                        getTaxAmount(tFromDateLYear, tToDateLYear, tFilter, out tRunningLYTran.Quantity, out tRunningLYTran.ExclTax, out tRunningLYTran.Tax, out tRunningLYTran.InclTax);
                        printRevenueValues(vProduct.Name, vProduct.Description, tCurTran, tCurTranLY, tRunningMonthTran, tRunningYearTran, tRunningLYTran);
                    }
                }
                // This closes the product block, writing its sums and resetting the accumulators
                // for the next block.
                printRevenueTotals();
            }
            else
            {
                // If the type list is null, the header and lines are skipped. The totals call
                // below sits outside this check, so a totals row is still written.
                if (SdlCache.ProductTypes != null)
                {
                    printRevenueHeader("Product Types - By Effective Date");
                    foreach (SdhProductType vType in SdlCache.ProductTypes)
                    {
                        if (vType.IsActive)
                        {
                            // A transaction counts for this type through its own CategoryID when
                            // one is set. Only when CategoryID is null does it fall back to the
                            // ProductTypeID of its product.
                            tFilter = " AND (((SdTransactions.CategoryID IS NULL) AND (SdlProducts.ProductTypeID = " + vType.ProductTypeID.ToString() + ")) OR " +
                                      "((SdTransactions.CategoryID IS NOT NULL) AND (SdTransactions.CategoryID = " + vType.ProductTypeID.ToString() + ")))";

                            getTaxAmount(tFromDate, tCurToDate, tFilter, out tCurTran.Quantity, out tCurTran.ExclTax, out tCurTran.Tax, out tCurTran.InclTax);
                            getTaxAmount(tFromDateLY, tCurToDateLY, tFilter, out tCurTranLY.Quantity, out tCurTranLY.ExclTax, out tCurTranLY.Tax, out tCurTranLY.InclTax);

                            getTaxAmount(tFromDateMonth, tToDateMonth, tFilter, out tRunningMonthTran.Quantity, out tRunningMonthTran.ExclTax, out tRunningMonthTran.Tax, out tRunningMonthTran.InclTax);
                            getTaxAmount(tFromDateYear, tToDateYear, tFilter, out tRunningYearTran.Quantity, out tRunningYearTran.ExclTax, out tRunningYearTran.Tax, out tRunningYearTran.InclTax);
                            getTaxAmount(tFromDateLYear, tToDateLYear, tFilter, out tRunningLYTran.Quantity, out tRunningLYTran.ExclTax, out tRunningLYTran.Tax, out tRunningLYTran.InclTax);
                            printRevenueValues(vType.Name, vType.Description, tCurTran, tCurTranLY, tRunningMonthTran, tRunningYearTran, tRunningLYTran);
                        }
                    }
                }
                printRevenueTotals();
            }

            // Levies use the same effective-date queries and the same active-only rule as
            // products.
            if (SdlCache.Levies != null)
            {
                printRevenueHeader("Levies - By Effective Date");
                foreach (LevyInfo vLevy in SdlCache.Levies)
                {
                    if (vLevy.mIsActive)
                    {
                        tFilter = " AND SdTransactions.LevyID = " + vLevy.mLevyID.ToString();

                        getTaxAmount(tFromDate, tCurToDate, tFilter, out tCurTran.Quantity, out tCurTran.ExclTax, out tCurTran.Tax, out tCurTran.InclTax);
                        getTaxAmount(tFromDateLY, tCurToDateLY, tFilter, out tCurTranLY.Quantity, out tCurTranLY.ExclTax, out tCurTranLY.Tax, out tCurTranLY.InclTax);

                        getTaxAmount(tFromDateMonth, tToDateMonth, tFilter, out tRunningMonthTran.Quantity, out tRunningMonthTran.ExclTax, out tRunningMonthTran.Tax, out tRunningMonthTran.InclTax);
                        getTaxAmount(tFromDateYear, tToDateYear, tFilter, out tRunningYearTran.Quantity, out tRunningYearTran.ExclTax, out tRunningYearTran.Tax, out tRunningYearTran.InclTax);
                        getTaxAmount(tFromDateLYear, tToDateLYear, tFilter, out tRunningLYTran.Quantity, out tRunningLYTran.ExclTax, out tRunningLYTran.Tax, out tRunningLYTran.InclTax);
                        printRevenueValues(vLevy.mName, vLevy.mDescription, tCurTran, tCurTranLY, tRunningMonthTran, tRunningYearTran, tRunningLYTran);
                    }
                }

                printRevenueTotals();
            }

            // Payment lines go through getBankDateTaxAmount, which takes the same windows. Unlike
            // products and levies, every payment type is listed, whether active or not.
            if (SdlCache.Payments != null)
            {
                printRevenueHeader("Payments - By Bank Date");
                foreach (SdlPaymentType vType in SdlCache.Payments)
                {
                    tFilter = " AND SdTransactions.PaymentTypeID = " + vType.PaymentTypeID.ToString();

                    getBankDateTaxAmount(tFromDate, tCurToDate, tFilter, out tCurTran.Quantity, out tCurTran.ExclTax, out tCurTran.Tax, out tCurTran.InclTax);
                    getBankDateTaxAmount(tFromDateLY, tCurToDateLY, tFilter, out tCurTranLY.Quantity, out tCurTranLY.ExclTax, out tCurTranLY.Tax, out tCurTranLY.InclTax);

                    getBankDateTaxAmount(tFromDateMonth, tToDateMonth, tFilter, out tRunningMonthTran.Quantity, out tRunningMonthTran.ExclTax, out tRunningMonthTran.Tax, out tRunningMonthTran.InclTax);
                    getBankDateTaxAmount(tFromDateYear, tToDateYear, tFilter, out tRunningYearTran.Quantity, out tRunningYearTran.ExclTax, out tRunningYearTran.Tax, out tRunningYearTran.InclTax);
                    getBankDateTaxAmount(tFromDateLYear, tToDateLYear, tFilter, out tRunningLYTran.Quantity, out tRunningLYTran.ExclTax, out tRunningLYTran.Tax, out tRunningLYTran.InclTax);
                    printRevenueValues(vType.Name, vType.Description, tCurTran, tCurTranLY, tRunningMonthTran, tRunningYearTran, tRunningLYTran);
                }
                printRevenueTotals();
            }

            // Every expense type is listed, with no active check, using the effective-date query.
            if (SdlCache.ExpenseTypes != null)
            {
                printRevenueHeader("Expenses - By Effective Date");
                foreach (SdlExpenseType vType in SdlCache.ExpenseTypes)
                {
                    tFilter = " AND SdTransactions.ExpenseTypeID = " + vType.ExpenseTypeID.ToString();

                    getTaxAmount(tFromDate, tCurToDate, tFilter, out tCurTran.Quantity, out tCurTran.ExclTax, out tCurTran.Tax, out tCurTran.InclTax);
                    getTaxAmount(tFromDateLY, tCurToDateLY, tFilter, out tCurTranLY.Quantity, out tCurTranLY.ExclTax, out tCurTranLY.Tax, out tCurTranLY.InclTax);

                    getTaxAmount(tFromDateMonth, tToDateMonth, tFilter, out tRunningMonthTran.Quantity, out tRunningMonthTran.ExclTax, out tRunningMonthTran.Tax, out tRunningMonthTran.InclTax);
                    getTaxAmount(tFromDateYear, tToDateYear, tFilter, out tRunningYearTran.Quantity, out tRunningYearTran.ExclTax, out tRunningYearTran.Tax, out tRunningYearTran.InclTax);
                    getTaxAmount(tFromDateLYear, tToDateLYear, tFilter, out tRunningLYTran.Quantity, out tRunningLYTran.ExclTax, out tRunningLYTran.Tax, out tRunningLYTran.InclTax);
                    printRevenueValues(vType.Name, vType.Description, tCurTran, tCurTranLY, tRunningMonthTran, tRunningYearTran, tRunningLYTran);
                }
                printRevenueTotals();
            }
        }

        /// <summary>
        /// Writes one report line of eleven cells starting at column 1: name and description, then
        /// the day's excl/tax/incl, last year's incl, month-to-date excl/tax/incl, year-to-date
        /// incl and last-year-to-date incl. Quantity is not shown but is still added to the totals.
        /// </summary>
        private void printRevenueValues(string pName, string pDescription, TaxAmountStruct pCurrent, TaxAmountStruct pCurrentLY, TaxAmountStruct pMonthToDay, TaxAmountStruct pYearToDay, TaxAmountStruct pLYToDay)
        {
            // The column cursor is reset so every line lines up under the same columns regardless
            // of what was written before.
            mCol = 1;

            mExcelView.setCellValue(mRow, mCol++, pName);
            mExcelView.setCellValue(mRow, mCol++, pDescription);

            //Last Night
            mExcelView.setCellValue(mRow, mCol++, pCurrent.ExclTax);
            mExcelView.setCellValue(mRow, mCol++, pCurrent.Tax);
            mExcelView.setCellValue(mRow, mCol++, pCurrent.InclTax);

            //Last Year
            mExcelView.setCellValue(mRow, mCol++, pCurrentLY.InclTax);

            //Month To Day
            mExcelView.setCellValue(mRow, mCol++, pMonthToDay.ExclTax);
            mExcelView.setCellValue(mRow, mCol++, pMonthToDay.Tax);
            mExcelView.setCellValue(mRow, mCol++, pMonthToDay.InclTax);

            //Year To Day
            mExcelView.setCellValue(mRow, mCol++, pYearToDay.InclTax);

            //LY To Day
            mExcelView.setCellValue(mRow, mCol++, pLYToDay.InclTax);

            // The row advances before the totals are updated. The caller must later call
            // printRevenueTotals to write and clear the sums.
            mRow++;

            addToRevenueTotals(pCurrent, pCurrentLY, pMonthToDay, pYearToDay, pLYToDay);
        }

        /// <summary>
        /// Adds every field of the five window structs, Quantity included, into the form-level
        /// accumulators. The sums keep growing until printRevenueTotals clears them.
        /// </summary>
        private void addToRevenueTotals(TaxAmountStruct pCurrent, TaxAmountStruct pCurrentLY, TaxAmountStruct pMonthToDay, TaxAmountStruct pYearToDay, TaxAmountStruct pLYToDay)
        {
            mCurrent.Quantity += pCurrent.Quantity;
            mCurrent.ExclTax += pCurrent.ExclTax;
            mCurrent.Tax += pCurrent.Tax;
            mCurrent.InclTax += pCurrent.InclTax;

            mCurrentLY.Quantity += pCurrentLY.Quantity;
            mCurrentLY.ExclTax += pCurrentLY.ExclTax;
            mCurrentLY.Tax += pCurrentLY.Tax;
            mCurrentLY.InclTax += pCurrentLY.InclTax;

            mMonthToDay.Quantity += pMonthToDay.Quantity;
            mMonthToDay.ExclTax += pMonthToDay.ExclTax;
            mMonthToDay.Tax += pMonthToDay.Tax;
            mMonthToDay.InclTax += pMonthToDay.InclTax;

            mYearToDay.Quantity += pYearToDay.Quantity;
            mYearToDay.ExclTax += pYearToDay.ExclTax;
            mYearToDay.Tax += pYearToDay.Tax;
            mYearToDay.InclTax += pYearToDay.InclTax;

            mLYToDay.Quantity += pLYToDay.Quantity;
            mLYToDay.ExclTax += pLYToDay.ExclTax;
            mLYToDay.Tax += pLYToDay.Tax;
            mLYToDay.InclTax += pLYToDay.InclTax;
        }

        /// <summary>
        /// Writes a bold totals row in the same eleven-column layout as printRevenueValues, so each
        /// sum sits under its own column.
        /// </summary>
        private void printRevenueTotals()
        {
            mCol = 1;

            mExcelView.setRowFontBold(mRow);

            mExcelView.setCellValue(mRow, mCol++, "Totals");
            mExcelView.setCellValue(mRow, mCol++, "");

            //Last Night
            mExcelView.setCellValue(mRow, mCol++, mCurrent.ExclTax);
            mExcelView.setCellValue(mRow, mCol++, mCurrent.Tax);
            mExcelView.setCellValue(mRow, mCol++, mCurrent.InclTax);

            //Last Year
            mExcelView.setCellValue(mRow, mCol++, mCurrentLY.InclTax);

            //Month To Day
            mExcelView.setCellValue(mRow, mCol++, mMonthToDay.ExclTax);
            mExcelView.setCellValue(mRow, mCol++, mMonthToDay.Tax);
            mExcelView.setCellValue(mRow, mCol++, mMonthToDay.InclTax);

            //Year To Day
            mExcelView.setCellValue(mRow, mCol++, mYearToDay.InclTax);

            //LY To Day
            mExcelView.setCellValue(mRow, mCol++, mLYToDay.InclTax);

            // Two row steps leave one blank row between this block and the next header.
            mRow++;
            mRow++;

            // Clearing all four fields of all five accumulators makes the next block start its
            // sums from zero.
            mCurrent.ExclTax = mCurrent.Tax = mCurrent.InclTax = mCurrent.Quantity = 0;
            mCurrentLY.ExclTax = mCurrentLY.Tax = mCurrentLY.InclTax = mCurrentLY.Quantity = 0;
            
            mMonthToDay.ExclTax = mMonthToDay.Tax = mMonthToDay.InclTax = mMonthToDay.Quantity = 0;
            mYearToDay.ExclTax = mYearToDay.Tax = mYearToDay.InclTax = mYearToDay.Quantity = 0;
            mLYToDay.ExclTax = mLYToDay.Tax = mLYToDay.InclTax = mLYToDay.Quantity = 0;
        }
        #endregion

        #region Reservations
        /// <summary>
        /// Writes a bold status label row, then a bold row of 14 column headings, leaving mRow on
        /// the first data row. Column 1 to 6 are text, 7 and 8 are dates, and 9 to 14 hold the six
        /// currency amounts. The format, width and alignment are set per column, so they also apply
        /// to the data rows written below.
        /// </summary>
        private void printResersTrailHeader(string pStatusStr)
        {
            mCol = 1;

            mExcelView.setPageOrientation(true);

            mExcelView.setRowFontBold(mRow);
            // The post-increment puts the label on its own row and the headings on the next one.
            mExcelView.setCellValue(mRow++, mCol, pStatusStr);
            mExcelView.setRowFontBold(mRow);

            // The "@" format keeps these columns as text.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 5);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 5);
            mExcelView.setCellValue(mRow, mCol++, "Room");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, "Description");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, "Guest");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, "Booked By");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol++, "Pay Respons.");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // Arrival and Departure are written as preformatted strings by printResersTrial; this
            // format is set for the column as a whole.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            // The currency format comes from the view, and the amount columns are right-aligned.
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow, mCol++, "Opening Bal");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow, mCol++, "Charges");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow, mCol++, "Payments");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow, mCol++, "Expenses");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow, mCol++, "Debtors");

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 11);
            mExcelView.setCellValue(mRow++, mCol++, "Closing Bal.");
        }

        /// <summary>
        /// Lists every active reservation of one status in the active venue whose stay includes
        /// pDate, with six balance figures per reservation, then a bold totals row. If the query
        /// returns no rows, nothing at all is written, not even the header.
        /// </summary>
        private void printResersTrial(DateTime pDate, ReservationStatusConsts pStatus)
        {
            // Column 9 is where the first amount heading (Opening Bal) sits, after the eight text
            // and date columns, so the totals line up under the amounts.
            int xSize = 9;
            bool xIsNull = false;
            // The header is written lazily on the first row. xIsNull then records that at least
            // one row exists, which enables the totals row.
            bool xHeader = true;

            // This shared condition ties each transaction subquery to the outer reservation,
            // limits it to the active venue and drops transactions with a Cancel_TransactionID.
            string xSQLAddOn = " WITH (NOLOCK) WHERE SdTransactions.ReservationID = SdReservations.ReservationID  AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                               " AND SdTransactions.Cancel_TransactionID IS NULL";

            // Both arrays follow the last six query columns in order: opening balance, charges,
            // payments, expenses, debtors, closing balance.
            decimal[] tTot = new decimal[6];

            decimal[] xAmounts = new decimal[6];
            // @Date is the start of pDate, so equality tests in the query compare against that
            // midnight value.
            DateTime xFromDate = pDate.Date;

            // The columns are the ID, product name and description, guest name, the BookedBy and
            // PayResp account names, arrival and departure, then six sums. Opening balance is
            // transactions effective before @Date that are not on a non-cancelled invoice issued
            // before it. Charges are product or levy transactions on @Date; payments and expenses
            // are filtered by their type IDs. Debtors are transactions on a non-cancelled invoice
            // issued at @Date. Closing balance is transactions effective up to @Date that are not
            // on such an invoice issued by then.
            string xSQL = "SELECT ReservationID, " +
             "(SELECT Name        FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName ,  " +
             "(SELECT Description FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductDesc ,  " +
             "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname   + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts") +
                             " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) " +
                                 "AS Guest, (SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                                 " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Other_AccountID) AS BookedBy, " +
                                   "(SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                                 " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID) AS PayResp, " +
             "DateArrival,  DateDepart,   " +
             "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn  + " AND SdTransactions.DateEffective < @Date " + 
                                                                                         " AND SdTransactions.TransactionID NOT IN " +
                                                                                         " (SELECT SxInvoiceTransaction.TransactionID " +
                                                                                         "FROM SxInvoiceTransaction WITH (NOLOCK) LEFT OUTER JOIN SdInvoices WITH (NOLOCK) ON SdInvoices.InvoiceID = " +
                                                                                         "SxInvoiceTransaction.InvoiceID WHERE SdInvoices.IssueDate < @Date AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")), " +
             "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn +
              " AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.DateEffective = @Date) , " +
              "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn +
              " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.DateEffective = @Date ), " +
             "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn +
             " AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.DateEffective = @Date ), " +
             "(SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn +
         " AND SdTransactions.TransactionID IN " +
                                                                                         " (SELECT SxInvoiceTransaction.TransactionID " +
                                                                                         "FROM SxInvoiceTransaction WITH (NOLOCK) LEFT OUTER JOIN SdInvoices " +
                                                                                         "WITH (NOLOCK) ON SdInvoices.InvoiceID = " +
                                                                                         "SxInvoiceTransaction.InvoiceID WHERE SdInvoices.IssueDate >= @Date AND SdInvoices.IssueDate <= @Date AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")) , " +
             " (SELECT SUM(SdTransactions.Amount) FROM SdTransactions " + xSQLAddOn + " AND SdTransactions.DateEffective <= @Date " +
                                                                                         " AND SdTransactions.TransactionID NOT IN " +
                                                                                         " (SELECT SxInvoiceTransaction.TransactionID " +
                                                                                         "FROM SxInvoiceTransaction WITH (NOLOCK) LEFT OUTER JOIN SdInvoices " +
                                                                                         "WITH (NOLOCK) ON SdInvoices.InvoiceID = " +
                                                                                         "SxInvoiceTransaction.InvoiceID WHERE SdInvoices.IssueDate <= @Date AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")) " +
             "FROM SdReservations  WITH (NOLOCK) WHERE SdReservations.ReservationStatusID =" + ((byte)pStatus).ToString() +
             " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
             " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() +
             " AND ((DateDepart >= @Date AND DateArrival<= @Date ) OR (DateDepart  = @Date AND DateArrival = @Date ))";

            try
            {
                // The date goes in as a typed DateTime parameter. Status, venue and booleans are
                // concatenated into the SQL text from numeric and library values.
                List<DBParam> tParams = new List<DBParam>();
                DBParam tParam = new DBParam();
                tParam.Name = "@Date";
                tParam.DBType = DbType.DateTime;
                tParam.Value = xFromDate;
                tParams.Add(tParam);

                // mRow is shared with the other writers, so rows continue directly under whatever
                // was written before this call.
                foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(xSQL, tParams)).Rows)
                {
                    if (xHeader)
                    {
                        printResersTrailHeader(pStatus.ToString());
                        xIsNull = true;
                        xHeader = false;
                    }
                    mCol = 1;

                    // An ID that SQLGetId reports as -1 is written as 0.
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(vRow[0]) == -1 ? 0 : SdlDB.SQLGetId(vRow[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[1]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[2]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[3]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[4]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(vRow[5]).Trim());
                    // Dates are written as "dd/MM/yyyy" strings rather than DateTime values.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(vRow[6]).ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(vRow[7]).ToString("dd/MM/yyyy"));

                    // Query column 8 + i feeds amount i. For example, i = 5 reads column 13, the
                    // closing balance, and writes it to sheet column 14.
                    for (int tSqlCol = 0; tSqlCol < xAmounts.Length; tSqlCol++)
                    {
                        xAmounts[tSqlCol] = SdlDB.SQLGetDecimal(vRow[8 + tSqlCol]);
                        tTot[tSqlCol] += xAmounts[tSqlCol];
                        mExcelView.setCellValue(mRow, mCol++, xAmounts[tSqlCol]);
                    }
                    mRow++;
                }

                // The totals row has no label; its six sums go into columns 9 to 14, under the
                // amount headings.
                mCol = xSize;

                if (xIsNull)
                {
                    mExcelView.setRowFontBold(mRow);
                    for (int xIdx = 0; xIdx < tTot.Length; xIdx++)
                    {
                        mExcelView.setCellValue(mRow, mCol++, tTot[xIdx]);
                    }
                    mRow++;
                }
            }
            catch (Exception ex)
            {
                // The rethrow keeps the original exception as InnerException and its message as
                // the new message.
                throw new Exception(ex.Message, ex);
            }
        }


        /// <summary>
        /// Writes one trial section per status in a fixed order, all for mStartDate. Statuses
        /// without matching reservations add nothing, and each section's totals are local to its
        /// own call.
        /// </summary>
        private void ResersTrail()
        {
            printResersTrial(mStartDate, ReservationStatusConsts.Option);
            printResersTrial(mStartDate, ReservationStatusConsts.Reservation);
            printResersTrial(mStartDate, ReservationStatusConsts.In_House);
            printResersTrial(mStartDate, ReservationStatusConsts.Departed);
            printResersTrial(mStartDate, ReservationStatusConsts.CheckedOut);
        }

        /// <summary>
        /// Builds the department form of the reservations trial: header info, a bold title with the
        /// start date, the tax header, then one product listing followed by levies, payment types
        /// and expenses. Each printer gets an empty filter.
        /// </summary>
        private void ResersTrailDept(bool pHasDetailedProd)
        {
            printEstHeaderInfo();

            // Columns 1 to 4 are set to 8-point font before any rows are written.
            for (int xSizeCol = 1; xSizeCol <= 4; xSizeCol++)
            {
                mExcelView.setColFontSize(xSizeCol, 8);
            }

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Reservations Trial for " + mStartDate.ToString("dd/MM/yyyy") + " - Payments by Capture Date");

            printTaxHeader();

            // pHasDetailedProd chooses per-product lines over per-product-type lines. Only one of
            // the two listings is written.
            if (!pHasDetailedProd)
            {
                printProductTypes("");
            }
            else
            {
                printProducts("");
            }

            printLevies("");
            printPaymentTypes("");
            printExpenses("");
        }
        #endregion

    }
}
