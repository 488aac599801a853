/*
 * Builds the header row of a spreadsheet report of conference or group bookings and supplies the
 * per-reservation totals and counts such a report needs. printConfDetailsHeader writes column
 * titles left to right through the shared mRow and mCol cursor fields and the mExcelView object,
 * setting each column's font, width, format, colour and alignment as it goes. Which columns appear
 * depends on isConf, on the active cached products, on the caller's list of non-accommodation
 * product IDs and on the chbCostOfSales checkbox. The query methods each build SQL limited to
 * SdlCache.ActiveVenueID, run it through SdlDB, and rethrow any failure as a new Exception that
 * keeps the original message and holds the original as its inner exception.
 */
using System;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using LanteLio;
using DorraVan;
using System.Drawing;
using static BelraBex.Enums;



namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// Expects mRow to point at the header row on entry and leaves it one row lower. Example
        /// with isConf false, the checkbox clear, two active accommodation products and one matched
        /// non-accommodation ID: ten fixed columns end with Employee in column 10, the products
        /// take 11 and 12, then Pax 13, Days 14, Levy 15, Acc 16, the product 17 and Totals 18.
        /// </summary>
        private void printConfDetailsHeader(bool isConf, int[] pNonAccProductIDsArray)
        {
            // Cyan is used to shade the money columns and yellow the cost columns that the
            // checkbox adds.
            Color yellow = System.Drawing.Color.LightYellow;
            Color cyan = System.Drawing.Color.LightCyan;

            //create header
            mCol = 1;

            //set page orientation
            mExcelView.setPageOrientation(true);

            // Bold and the row height of 30 apply only to the current row, which is the header
            // row.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowHeight(mRow, 30);

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 15);
            // The date format is set on the whole column, so cells written below the header in
            // this column show as day/month/year.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            mExcelView.setColFontSize(mCol, 8);
            // The "@" format string marks the column as text in spreadsheet number-format
            // notation, so values such as folio numbers are kept as typed.
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // isConf only changes this title; the column keeps the same position in both modes.
            if (isConf)
                mExcelView.setCellValue(mRow, mCol++, "Function Name");
            else
                mExcelView.setCellValue(mRow, mCol++, "Group Name");


            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Booked By");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "BB Contact");


            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "BB Work Tel");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "BB Email");


            // In conference mode this extra column shifts every later column one place to the
            // right.
            if (isConf)
            {
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColWidth(mCol, 25);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Conference Type");
            }

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Status");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // As with the name column, only the title depends on isConf.
            if (isConf)
                mExcelView.setCellValue(mRow, mCol++, "Co-ordinator");
            else
                mExcelView.setCellValue(mRow, mCol++, "Employee");

            // Adds one integer-formatted column per active product, in the order of
            // SdlCache.Products, keeping conference products in conference mode and accommodation
            // products otherwise; inactive products get no column.
            foreach (SdhProduct p in SdlCache.Products)
            {
                if (p.IsActive == true)
                {
                    if (isConf)
                    {
                        if (SdlCache.IsConference(p.ProductID))
                        {
                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColFormat(mCol, "0");
                            mExcelView.setColWidth(mCol, 7);
                            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(mRow, mCol++, p.Name);
                        }
                    }
                    else
                        if (SdlCache.IsAccommodation(p.ProductID))
                        {
                            // Reached only when isConf is false: the else above belongs to the if
                            // (isConf) test, so group reports get accommodation product columns
                            // here.
                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColFormat(mCol, "0");
                            mExcelView.setColWidth(mCol, 7);
                            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                            mExcelView.setCellValue(mRow, mCol++, p.Name);
                        }

                }

            }
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Pax");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Days");

            // Rooms and Conf are added only in conference mode, so group reports have neither.
            if (isConf)
            {

                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setColWidth(mCol, 7);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Rooms");

                mExcelView.setColFontSize(mCol, 8);
                // Currency columns take their format string from mExcelView rather than a fixed
                // pattern.
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColColor(mCol, cyan);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Conf");
            }
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColColor(mCol, cyan);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Levy");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColColor(mCol, cyan);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Acc");

            // A Cost column follows Acc only while the cost-of-sales checkbox is ticked.
            if (chbCostOfSales.Checked)
            {
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColColor(mCol, yellow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Cost");
            }

            // Columns follow the order of the IDs passed in, not the cache order; an ID with no
            // cached product adds no column, and a repeated ID adds its columns again.
            foreach (int pid in pNonAccProductIDsArray)
            {
                foreach (SdhProduct pr in SdlCache.Products)
                {
                    if (pr.ProductID == pid)
                    {

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColWidth(mCol, 12);
                        mExcelView.setColColor(mCol, cyan);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, mCol++, pr.Name);


                        if (chbCostOfSales.Checked)
                        {
                            // Writes the product's CostPerc divided by 100 into the row above the
                            // header, in the column about to hold this product's Cost title, then
                            // restores mRow so the header writes continue on the same row.
                            mRow--;
                                mExcelView.setCellValue(mRow, mCol, pr.CostPerc/100);
                            mRow++;

                            mExcelView.setColFontSize(mCol, 8);
                            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                            mExcelView.setColWidth(mCol, 12);
                            mExcelView.setColColor(mCol, yellow);
                            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                            mExcelView.setCellValue(mRow, mCol++, "Cost");
                        }
                    }
                }
            }
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColColor(mCol, cyan);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Totals");
            // Total Cost, Nett Profit and Profit % appear only with the checkbox ticked, each
            // shaded in its own colour.
            if (chbCostOfSales.Checked)
            {
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColColor(mCol, System.Drawing.Color.LightYellow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Total Cost");

                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColColor(mCol, System.Drawing.Color.LightSkyBlue);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Nett Profit");

                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColColor(mCol, System.Drawing.Color.LightSeaGreen);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Profit %");

            }


            // Moves the cursor to the first row below the header.
            mRow++;
        }

        /// <summary>
        /// Returns an array parallel to pNonAccProductIDsArray: element i is the sum of amounts for
        /// the i-th product ID on non-cancelled invoices of the given reservation, skipping
        /// cancelled transactions. One query runs per ID, so IDs {12, 40} cost two round trips. A
        /// pConf_ResID that long.Parse cannot read makes the method throw through the outer catch.
        /// </summary>
        private decimal[] getAmounts(string pConf_ResID, int[] pNonAccProductIDsArray)
        {
            decimal[] result = new decimal[pNonAccProductIDsArray.Length];
            decimal ibTTL = 0;
            int rarr = 0;

            try
            {
                foreach (int pid in pNonAccProductIDsArray)
                {
                    // Reset for each product so an ID with no amount reports 0 rather than the
                    // previous product's total.
                    ibTTL = 0;
                    string sql = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions (NOLOCK) " +
                    "INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
                    "INNER JOIN SdInvoices (NOLOCK) ON SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID " +
                    "WHERE SdTransactions.ProductID = " + pid.ToString() +
                    " AND SdInvoices.IsCancelled =  " + SdlDB.SQLBoolean(false) + " AND SdInvoices.ReservationID = " + long.Parse(pConf_ResID).ToString() +
                    " AND SdTransactions.Cancel_TransactionID IS NULL" +
                    " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;
                    // A SUM without GROUP BY returns exactly one row, so Rows[0] exists even when
                    // nothing matches.
                    DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                    // When nothing matches, the cell holds DBNull.Value rather than null, so this
                    // test passes; Convert.ToDecimal then throws, the empty catch swallows it, and
                    // ibTTL stays 0.
                    if (dt.Rows[0].ItemArray[0] != null)
                    {
                        try
                        {
                            ibTTL = Convert.ToDecimal(dt.Rows[0].ItemArray[0]);
                        }
                        catch
                        {
                        }
                    }
                    // rarr advances once per ID, including IDs that summed to 0, which keeps
                    // result aligned with the input array.
                    result[rarr++] = ibTTL;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);

            }
            return result;
        }

        /// <summary>
        /// Counts active reservations attached to the given conference reservation whose product
        /// type is accommodation, at the active venue. Although the joins are LEFT OUTER, the WHERE
        /// test on ProductTypeType drops reservations without a matching product type.
        /// </summary>
        private int getNoAccRooms(int pConfResID)
        {
            int result = 0;
            string sql = "";
            sql = " SELECT COUNT(*) " +
                " FROM SdReservations (NOLOCK) " +
                " LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdlProducts.ProductID = SdReservations.ProductID " +
                " LEFT OUTER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID" +
                " WHERE " +
                " SdReservations.Conf_ReservationID = " + pConfResID.ToString() +
               " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
                " AND SdlProductTypes.ProductTypeType = " + (int)eProductType.Accommodation + " " +
                " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID;
            try
            {
                DataTable dtbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

                foreach (DataRow dr in dtbl.Rows)
                {
                    // COUNT(*) yields a single row, so the loop makes one assignment; a -1 from
                    // SQLGetId is turned into 0, otherwise the cell is converted to int.
                    result = SdlDB.SQLGetId(dr[0]) == -1 ? 0 : System.Convert.ToInt32(dr[0]);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return result;
        }

        /// <summary>
        /// Sums transaction amounts for reservations that are not sharer reservations, for products
        /// of conference type when pConfVenue is true and accommodation type otherwise, with
        /// ProductID above 1, and for transactions neither cancelled nor transferred. isConf
        /// decides whether pConfResID is matched against Conf_ReservationID, covering every
        /// reservation under a conference, or against a single ReservationID.
        /// </summary>
        private decimal getAccValue(bool isConf, int pConfResID, bool pConfVenue)
        {
            decimal result = 0;
            string sql = "";
            sql = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
            " INNER JOIN SdReservations (NOLOCK) ON SdTransactions.ReservationID = SdReservations.ReservationID " +
            " AND SdReservations.ReservationStatusID <> " + (int)SdlCache.eReservationStatus.SharerResv + "" +
            " INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID " +
            " INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID " +
            " AND SdlProductTypes.ProductTypeType = " + ((pConfVenue) ? (int)eProductType.Conference : (int)eProductType.Accommodation) + "" +
            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL " +
            " AND SdTransactions.ProductID>1" +
            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
            " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;

            // The SQL has no WHERE clause, so this filter, like the earlier ones, extends the ON
            // clause of the last INNER JOIN; it limits the rows only while those joins stay INNER.
            if (isConf)
                sql += " AND SdReservations.Conf_ReservationID = " + pConfResID.ToString();
            else
                sql += " AND SdReservations.ReservationID = " + pConfResID.ToString();
            try
            {

                DataTable dtbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

                foreach (DataRow dr in dtbl.Rows)
                {
                    // The SUM query returns one row, whose value is passed through SQLGetDecimal
                    // and added to result.
                    result += SdlDB.SQLGetDecimal(dr[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);

            }

            return result;
        }

        /// <summary>
        /// Sums amounts of transactions that carry a LevyID, are neither cancelled nor transferred,
        /// and belong to the active venue. Unlike getAccValue, it has no product-type filter and
        /// does not exclude sharer reservations. isConf again chooses between matching on the
        /// conference reservation and on the single reservation.
        /// </summary>
        private decimal getLevyValue(bool isConf, int pConfResID)
        {
            decimal result = 0;
            string sql = "";
            sql = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
            "INNER JOIN SdReservations (NOLOCK) ON SdTransactions.ReservationID =SdReservations.ReservationID " +
            " AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.LevyID IS NOT NULL " +
            " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.IsTransferred=" + SdlDB.SQLBoolean(false) +
            " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;
            // The appended condition joins the ON clause of the INNER JOIN, which is why the query
            // works without a WHERE keyword.
            if (isConf)
                sql += " AND SdReservations.Conf_ReservationID = " + pConfResID.ToString();
            else
                sql += " AND SdReservations.ReservationID = " + pConfResID.ToString();
            try
            {

                DataTable dtbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));

                foreach (DataRow dr in dtbl.Rows)
                {
                    // As in getAccValue, only the single SUM row is read, through SQLGetDecimal.
                    result += SdlDB.SQLGetDecimal(dr[0]);
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);

            }

            return result;
        }




    }
}
