/*
 * Builds an Excel report of accommodation income, in one of two layouts chosen by mReportName: a
 * detailed listing of each reservation, or a summary with one row per product.
 * AccomIncomePerProduct writes the title and description lines and, for the summary, the column
 * header. It then picks the qualifying cached products and calls printAccomIncomePerProduct for
 * each one, and finishes with grand totals. printAccomIncomePerProduct queries the reservations
 * that overlap the period, gets each reservation's income through getAccomAmountSum, writes rows
 * and adds its counts to the shared fields mNoOfRes, mTotalPax and mTotalAccomIncomeAmount. Every
 * write goes through mExcelView at the cursor mRow/mCol, which each method moves forward, so the
 * order of calls decides the layout.
 */
using BelraBex;
namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;

    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using static BelraBex.Structs;
    using DorraVan;

    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes the five-column header used by the summary layout and sets each column's width,
        /// font size, number format and alignment as it goes. The columns are two text columns
        /// ("@"), two integer columns ("0") and one currency column. These match the order in which
        /// printAccomIncomePerProduct fills each summary row. On return mCol is 6 and mRow has
        /// moved to the first data row.
        /// </summary>
        private void printAccomIncomeSumHeader()
        {
            this.mCol = 1;

            this.mExcelView.setRowFontBold(this.mRow);

            this.mExcelView.setColWidth(this.mCol, 13);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol, "Product Name");
            this.mCol++;

            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(this.mRow, this.mCol, "Product Description");
            this.mCol++;

            this.mExcelView.setColWidth(this.mCol, 9);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColFormat(this.mCol, "0");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setCellValue(this.mRow, this.mCol, "Resers.");
            this.mCol++;

            this.mExcelView.setColWidth(this.mCol, 9);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColFormat(this.mCol, "0");
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setCellValue(this.mRow, this.mCol, "Pax");
            this.mCol++;

            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColFormat(this.mCol, this.mExcelView.getCurrencyFormat());
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setCellValue(this.mRow, this.mCol, "Income");
            this.mCol++;

            this.mRow++;
        }

        private void AccomIncomePerProduct()
        {
            // Only the income total is cleared here. mNoOfRes and mTotalPax are not reset in this
            // method, so the per-product calls add onto whatever values those fields hold on
            // entry.
            this.mTotalAccomIncomeAmount = 0;
            this.printEstHeaderInfo();
            this.mRow++;

            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setCellValue(
                this.mRow,
                this.mCol,
                (
                    "Accommodation Income per Room for Period " + this.mStartDate.ToString("dd/MM/yyyy") 
                    + " to " + this.mEndDate.ToString("dd/MM/yyyy")));

            this.mRow++;
            this.mExcelView.setRowFontBold(this.mRow);

            // The post-increment inside the call, followed by the next line, moves the cursor down
            // two rows, which leaves one blank row under the timestamp.
            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            this.mRow++;

            // The description text differs by layout. In each block the last line again uses a
            // post-increment followed by another increment, so a blank row separates the text from
            // the data.
            if (this.mReportName == ReportName.AccomIncomePerProduct)
            {
                this.mExcelView.setCellValue(
                    this.mRow,
                    this.mCol,
                    "This report generates a list of all accommodation income only, grouped together per rooms between and inclusive of the user specified time period.");
                this.mRow++;
                this.mExcelView.setCellValue(
                    this.mRow,
                    this.mCol,
                    "The report gives an indication of arrival & departure dates of each reservation as well as the pax and income for each one.");
                this.mRow++;
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Totals per room are included.");
                this.mRow++;
                this.mExcelView.setCellValue(
                    this.mRow++,
                    this.mCol,
                    "Items are ordered according to the reservations arrival dates. User is given the option of only displaying the needed product types.");
                this.mRow++;
            }

            if (this.mReportName == ReportName.AccomIncomePerProductSum)
            {
                this.mExcelView.setCellValue(
                    this.mRow,
                    this.mCol,
                    "This report generates a summary of all accommodation income only, grouped together per room  between and inclusive of the user specified time period.");
                this.mRow++;
                this.mExcelView.setCellValue(
                    this.mRow,
                    this.mCol,
                    "User is given the option of only displaying the needed product types.");
                this.mRow++;
                this.mExcelView.setCellValue(
                    this.mRow++,
                    this.mCol,
                    "The report shows the total reservations in each room between the user specified dates as well as the total pax per room and income per room.");
                this.mRow++;
            }

            // header start
            if (this.mReportName == ReportName.AccomIncomePerProductSum)
            {
                this.printAccomIncomeSumHeader();
            }

            // A product is reported only if it is active, is accommodation (or a conference
            // product when mIncludeConf is set), and its type is among the selected product types.
            // The amount each call returns is not used here; the totals reach this method through
            // the shared fields instead.
            foreach (SdhProduct product in SdlCache.Products)
            {
                if (product.IsActive)
            {
                if (SdlCache.IsAccommodation(product.ProductID) || (this.mIncludeConf && SdlCache.IsConference(product.ProductID)))
                {
                        if (this.AccProductTypes.AccProductTypes.Contains(product.ProductTypeID))
                        {
                        this.printAccomIncomePerProduct(this.mStartDate, this.mEndDate, product, true);
                        }
                    }
                }
            }

            // Totals
            if (this.mReportName == ReportName.AccomIncomePerProduct)
            {
                // The detailed totals start after a blank row. Each label goes in column 1 and its
                // value in column 3, skipping column 2.
                this.mRow++;
                this.mCol = 1;
                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Totals :");
                this.mRow++;
                this.mCol = 1;

                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "No. of Reservations ");
                this.mCol++;
                this.mCol++;
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellFormat(this.mRow, this.mCol, "0");
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mNoOfRes);
                this.mRow++;
                this.mCol = 1;


                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Total Pax");
                this.mCol++;
                this.mCol++;
                this.mExcelView.setCellFormat(this.mRow, this.mCol, "0");
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalPax);
                this.mRow++;
                this.mCol = 1;

                this.mExcelView.setRowFontBold(this.mRow);
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Left);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Total Income");
                this.mCol++;
                this.mCol++;
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellFormat(this.mRow, this.mCol, this.mExcelView.getCurrencyFormat());
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalAccomIncomeAmount);
            }

            // Totals
            if (this.mReportName == ReportName.AccomIncomePerProductSum)
            {
                // The summary totals go on the row after the last product row, because
                // printAccomIncomePerProduct has already moved mRow on. The values in columns 3 to
                // 5 line up under the Resers., Pax and Income headers.
                this.mExcelView.setRowFontBold(this.mRow);
                this.mCol = 1;
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, "Totals");

                this.mCol = 3;
                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mNoOfRes);
                this.mCol++;

                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalPax);
                this.mCol++;

                this.mExcelView.setCellAlignment(this.mRow, this.mCol, HorizontalAlignment.Right);
                this.mExcelView.setCellValue(this.mRow, this.mCol, this.mTotalAccomIncomeAmount);
                this.mCol++;
            }
        }

        /// <summary>
        /// Handles one product. It lists or summarises the reservations that overlap the period,
        /// adds their counts to the report-wide totals and returns the product's income total. The
        /// return value is 0 when mDateArray is null after getDates, because no query runs in that
        /// case.
        /// </summary>
        private decimal printAccomIncomePerProduct(DateTime pStartDate, DateTime pEndDate, SdhProduct pProduct, bool pIsActive)
        {
            string sqlStatement = string.Empty;
            string reservationIDCriteria = string.Empty;
            decimal mTotalConAmount = 0;
            decimal mAmount2 = 0;

            // mRes, mPax and mTotalConAmount are local to this product. They are added to the
            // report-wide fields only after every row has been handled.
            int mReservationID = -1;
            int mPax = 0;
            int mRes = 0;
            bool printOnce = false;
            bool dataExists = false;

            this.getDates(this.mStartDate, this.mEndDate);
            if (this.mDateArray != null)
            {
                this.mCol = 1;

                try
                {
                    // A reservation is included when it overlaps the period. Example, for 01/03 to
                    // 05/03: a stay from 28/02 to 02/03 is included, because 02/03 > 01/03 and
                    // 28/02 <= 05/03. A stay departing on 01/03 after arriving earlier is
                    // excluded. A same-day stay on 01/03 is included through the second branch.
                    // The fourth column is pax, calculated as adults plus the three child counts.
                    // Rows come in order of arrival date, then departure date.
                    sqlStatement = "SELECT SdReservations.ReservationID,SdReservations.DateArrival,SdReservations.DateDepart,"
                                   + "( SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 +SdReservations.Child3) FROM SdReservations "
                                   + " WITH (NOLOCK) WHERE "
                                   + " SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive)
                                   + " AND SdReservations.ReservationStatusID <> " + 5
                                   + " AND SdReservations.VenueID= " + SdlCache.ActiveVenueID
                                   + " AND SdReservations.ProductID= " + pProduct.ProductID
                                   + " AND ((DateDepart > @DateArrival AND DateArrival <= @DateDepart"
                                   + " ) OR (DateDepart  = @DateArrival AND DateArrival = @DateArrival"
                                   + " )) ORDER BY SdReservations.DateArrival, SdReservations.DateDepart ";

                    List<DBParam> dbParams = new List<DBParam>();

                    DBParam dbp = new DBParam();
                    dbp.Name = "@DateArrival";
                    dbp.DBType = DbType.DateTime;
                    // .Date removes the time of day, so both bounds compare against midnight.
                    dbp.Value = pStartDate.Date;
                    dbParams.Add(dbp);

                    dbp = new DBParam();
                    dbp.Name = "@DateDepart";
                    dbp.DBType = DbType.DateTime;
                    dbp.Value = pEndDate.Date;
                    dbParams.Add(dbp);

                    foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlStatement, dbParams)).Rows)
                    {
                        // printOnce makes sure the product heading is written only once, above its
                        // first reservation. Products with no matching reservations therefore get
                        // no heading in the detailed layout.
                        if (this.mReportName == ReportName.AccomIncomePerProduct && printOnce == false)
                        {
                            this.printAccomIncomeHeader(pProduct.Name, pProduct.Description);

                            printOnce = true;
                            dataExists = true;
                            this.mCol = 1;
                        }

                        mReservationID = SdlDB.SQLGetId(dr[0]);
                        // Counts transactions for this product that were posted directly to the
                        // reservation and never transferred. It also counts transactions that were
                        // transferred away from this reservation, so income that moved elsewhere
                        // is still credited to the reservation it came from.
                        reservationIDCriteria = " AND ((SdTransactions.ReservationID IN (" + mReservationID + ") AND SdTransactions.TransferedFrom_ReservationID IS NULL) OR (SdTransactions.TransferedFrom_ReservationID IN (" + mReservationID + ") AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL))" + " AND SdTransactions.ProductID=" + pProduct.ProductID;

                        mAmount2 = getAccomAmountSum(this.mStartDate, this.mEndDate, reservationIDCriteria, true);

                        if (this.mReportName == ReportName.AccomIncomePerProduct)
                        {
                            // Detailed row layout: column 1 holds the reservation id, columns 2
                            // and 3 the arrival and departure dates, column 4 pax and column 5 the
                            // amount. After writing, mRow moves down and mCol returns to 1.
                            this.mExcelView.setCellValue(this.mRow, this.mCol++, mReservationID);
                            this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
                            this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(dr[1]).ToString());
                            this.mExcelView.setCellFormat(this.mRow, this.mCol, "dd/MM/yyyy");
                            this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString());
                            this.mExcelView.setCellValue(this.mRow, this.mCol++, Convert.ToInt16(dr[3]));
                            this.mExcelView.setCellValue(this.mRow++, this.mCol, mAmount2);
                            this.mCol = 1;
                        }

                        mRes++;
                        // Pax is read as Int16 both for display and for the running count.
                        mPax += Convert.ToInt16(dr[3]);
                        mTotalConAmount += mAmount2;
                    }

                    // The summary row is written even when the query returned no rows, so every
                    // qualifying product gets a line, with zeros if it had no reservations.
                    if (this.mReportName == ReportName.AccomIncomePerProductSum)
                    {
                        this.mCol = 1;
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, pProduct.Name);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, pProduct.Description);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, mRes);
                        this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, mPax);
                        this.mExcelView.setCellValue(this.mRow, this.mCol++, mTotalConAmount);

                        this.mRow++;
                    }

                    // The product subtotal is written only when at least one reservation was
                    // listed. It goes in column 5 to sit under the amount column and is followed
                    // by two row advances, which leave a blank row before the next product.
                    if (this.mReportName == ReportName.AccomIncomePerProduct & dataExists)
                    {
                        this.mCol = 1;
                        this.mExcelView.setRowFontBold(this.mRow);
                        this.mExcelView.setCellValue(this.mRow, this.mCol, "Total Amount");
                        this.mCol = 5;
                        this.mExcelView.setCellValue(this.mRow, this.mCol, mTotalConAmount);
                        this.mRow++;
                        this.mRow++;
                    }

                    // These updates feed the grand totals that AccomIncomePerProduct writes after
                    // the product loop, so the loop must finish before those totals are printed.
                    this.mNoOfRes += mRes;
                    this.mTotalAccomIncomeAmount += mTotalConAmount;
                    this.mTotalPax += mPax;
                }
                catch (Exception ex)
                {
                    // Any failure is thrown again with the same message. The original exception is
                    // kept as the inner exception, so its stack trace is preserved.
                    throw new Exception(ex.Message, ex);
                }
            }

            return mTotalConAmount;
        }
    }
}
