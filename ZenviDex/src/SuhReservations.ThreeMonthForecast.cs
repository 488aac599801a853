/*
 * Builds a three-month forecast sheet in mExcelView. It covers the three months starting at
 * mStartDate plus the whole year, and runs each of those periods twice: once as is and once
 * shifted one year later. Each run is a single SQL query returning one row per reservation type,
 * and the method writes room nights, revenue and average rate for each type down one column, then
 * a statistics block totalled over all types. The shared fields mRow and mCol act as the write
 * cursor. mRow is restored to aSaveRow before every pass, so the eight passes land side by side in
 * columns 3, 4, 6, 7, 9, 10, 12 and 13, with 5, 8 and 11 left as separators.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using System.Data;
using ZenviDex;
using DorraVan;
using static BelraBex.Enums;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhReservations : FormTemplate
    {
        /// <summary>
        /// Reads mStartDate, mEndDate and mThreeMonthForcastYear, and starts writing one row below
        /// wherever the caller left mRow.
        /// </summary>
        void ThreeMonthForecast()
        {
            try
            {
                mExcelView.setPageOrientation(true);
                mExcelView.SetMargins(0.3, 0.3, 0.3, 0.3);

                mCol = 1;
                mRow++;

                mExcelView.setColAlignment(1, HorizontalAlignment.Left);  //Market Group
                mExcelView.setColAlignment(2, HorizontalAlignment.Left);
                mExcelView.setColAlignment(3, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(4, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(6, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(7, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(9, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(10, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(12, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(13, HorizontalAlignment.Right); //Actual
                mExcelView.setColAlignment(15, HorizontalAlignment.Right);
                mExcelView.setColAlignment(16, HorizontalAlignment.Right);


                // These two calls use the fixed rows 1 and 3 rather than mRow, so they always
                // target column 6 of those rows, wherever the report itself begins.
                mExcelView.setCellAlignment(1, 6, HorizontalAlignment.Center);
                mExcelView.setCellAlignment(3, 6, HorizontalAlignment.Center);  

          
                // Top header row, used later as the upper end of the vertical separator borders
                // drawn in columns 5, 8 and 11.
                int aSave = mRow;

                mExcelView.setRowHeight(mRow, 15);

                // Each month heading is merged over three columns, which are its two value columns
                // plus the separator after them; the year heading covers 12 to 14 the same way.
                mExcelView.mergeAndCenter(mRow, 3, mRow, 5);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 3, mStartDate.ToString("MMMM"));
                mExcelView.mergeAndCenter(mRow, 6, mRow, 8);
                mExcelView.setCellValue(mRow, 6, mStartDate.AddMonths(1).ToString("MMMM"));
                mExcelView.mergeAndCenter(mRow, 9, mRow, 11);
                mExcelView.setCellValue(mRow, 9, mStartDate.AddMonths(2).ToString("MMMM"));
                mExcelView.mergeAndCenter(mRow, 12, mRow, 14);
                mExcelView.setCellValue(mRow, 12, "Year");


                mRow++;

                mExcelView.setRowFontBold(mRow);
                // Each value pair is the period's year and the next one. The first month and the
                // year block use mThreeMonthForcastYear, while the second and third months take
                // their year from mStartDate moved on one or two months, so a start in December
                // shows the next year over January and February.
                mExcelView.setCellValue(mRow, 3, mThreeMonthForcastYear.ToString());
                mExcelView.setCellValue(mRow, 4, (mThreeMonthForcastYear + 1).ToString());
                mExcelView.setCellValue(mRow, 6, mStartDate.AddMonths(1).Year.ToString());
                mExcelView.setCellValue(mRow, 7, mStartDate.AddMonths(1).AddYears(1).Year.ToString());
                mExcelView.setCellValue(mRow, 9, mStartDate.AddMonths(2).Year.ToString());
                mExcelView.setCellValue(mRow, 10, mStartDate.AddMonths(2).AddYears(1).Year.ToString());
                mExcelView.setCellValue(mRow, 12, mThreeMonthForcastYear.ToString());
                mExcelView.setCellValue(mRow, 13, (mThreeMonthForcastYear + 1).ToString());

                mRow++;
                // Column 1 gets a fixed width and text format for the market-group names written
                // under it.
                mExcelView.setColWidth(mCol, 16);
                mExcelView.setColFormatText(mCol);
                mExcelView.setRowHeight(mRow, 15);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, "Market Group");
                // Writes the label and leaves mCol at 2; the data loop resets it to 1 before use.
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);

                mExcelView.setCellValue(mRow, 3, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 4, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 6, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 7, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 9, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 10, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 12, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                mExcelView.setCellValue(mRow, 13, "Actual");
                mExcelView.setCellAlignment(mRow, 4, HorizontalAlignment.Center);

                // Thin borders on every side of each cell in columns 1 to 15 of this label row.
                mExcelView.setBordersThin(mRow, 1, mRow, 15, System.Drawing.Color.Black, ClosedXML.BorderSide.All);

                mRow++;

                // Becomes true after the first pass writes the statistics labels in column 1, so
                // later passes only write numbers.
                bool isViewFirstTime = false;
                // First data row; every pass returns here so its column sits next to the previous
                // one.
                int aSaveRow = mRow;
                mCol = 1;
                // iType 0 to 2 are the three months and 3 is the calendar year; iYear 0 is the
                // period itself and 1 the same period a year later, giving eight queries in all.
                for (int iType = 0; iType < 4; iType++)
                {
                    for (int iYear = 0; iYear < 2; iYear++)
                    {
                        List<BelraBex.Structs.DBParam> args = new List<BelraBex.Structs.DBParam>();
                        DateTime Dt;
                        DateTime Dt2;
                        if (iType < 3)
                        {
                            // Both ends move by whole years and then months. With a March start,
                            // iType 2 and iYear 1 give May of the following year.
                            Dt = mStartDate.AddYears(iYear).AddMonths(iType);
                            Dt2 = mEndDate.AddYears(iYear).AddMonths(iType);
                            // The end is pushed to the last day of its month, so a shifted end
                            // that falls in February gets 28 or 29 as DaysInMonth decides.
                            Dt2 = new DateTime(Dt2.Year, Dt2.Month, DateTime.DaysInMonth(Dt2.Year, Dt2.Month));
                        }
                        else
                        {
                            // The year pass spans 1 January to 31 December of mStartDate's year,
                            // plus one year when iYear is 1.
                            Dt = new DateTime(mStartDate.Year, 1, 1).AddYears(iYear);
                            Dt2 = new DateTime(mStartDate.Year, 12, 31).AddYears(iYear);
                        }

                        // Only the two dates go in as parameters; every other value in the SQL is
                        // concatenated into the text.
                        BelraBex.Structs.DBParam ValStart = new BelraBex.Structs.DBParam {Name = "@StartDate", DBType = DbType.DateTime, Value = Dt};
                        args.Add(ValStart);

                        BelraBex.Structs.DBParam ValEnd = new BelraBex.Structs.DBParam {Name = "@EndDate", DBType = DbType.DateTime, Value = Dt2};
                        args.Add(ValEnd);

                        // Shared filter for the night-based subqueries: no no-shows, active only,
                        // not cancelled, not conference bookings.
                        String Where = " AND NoShow = " + SdlDB.SQLBoolean(false) + " AND IsActive = " + SdlDB.SQLBoolean(true) + " AND ReservationStatusID <> " + (Int32)ReservationType.Cancelled + " AND IsConference=" + SdlDB.SQLBoolean(false);
                        StringBuilder sqlCmd = new StringBuilder();
                        sqlCmd.Append("SELECT SR.Description,");
                        // Revenue sums transaction amounts on hotel-type products linked to a
                        // reservation through TransferedFrom_ReservationID, skipping cancelled
                        // transactions and ProductID 1 or below, for the active venue and
                        // effective dates inside the range. When PackageRateRadioButton is
                        // checked, only transactions that carry a package rate count.
                        sqlCmd.Append("(SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) INNER JOIN SdReservations WITH (NOLOCK) ON SdTransactions.TransferedFrom_ReservationID = SdReservations.ReservationID INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID ");
                        sqlCmd.Append("WHERE SdlProductTypes.ProductTypeType = " + (Int32)ProductType.Hotel + " AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID > 1 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " AND SdReservations.ReservationStatusID <> " + (Int32)ReservationType.Cancelled + " ");
                        sqlCmd.Append("AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) + " AND SdReservations.NoShow = " + SdlDB.SQLBoolean(false) + " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate ");
                        sqlCmd.Append((PackageRateRadioButton.Checked ? "AND SdTransactions.Package_RateNameID IS NOT NULL" : "") + " AND SdReservations.IsConference= " + SdlDB.SQLBoolean(false));
                        sqlCmd.Append(" AND ReservationTypeID = SR.ReservationTypeID) AS 'Revenue',");
                        // Nights are clipped to the range from @StartDate up to the day after
                        // @EndDate. For example, a stay arriving two days before @StartDate and
                        // leaving three days after it counts three nights. Stays that overlap the
                        // range only partly still match the WHERE test.
                        sqlCmd.Append("(SELECT ISNULL(SUM((DATEDIFF(DAY,(CASE WHEN (DateArrival < @StartDate) THEN (@StartDate) ELSE (DateArrival) END),(CASE WHEN (DateDepart > DATEADD(DAY,1,@EndDate)) THEN (DATEADD(DAY,1,@EndDate)) ELSE (DateDepart) END)))),0) FROM SdReservations WITH (NOLOCK) WHERE DateArrival <= @EndDate AND DateDepart >= @StartDate AND ReservationTypeID = " + "SR.ReservationTypeID" + Where + ") AS 'Room Nights',");
                        // Guest nights: the sum of adults and the three child counts, times the
                        // clipped nights, leaving out reservations whose product belongs to a Pay
                        // product type.
                        sqlCmd.Append("(SELECT ISNULL(SUM((Adults + Child1 + Child2 + Child3) * (DATEDIFF(DAY,(CASE WHEN (DateArrival < @StartDate) THEN (@StartDate) ELSE (DateArrival) END),(CASE WHEN (DateDepart > DATEADD(DAY,1,@EndDate)) THEN (DATEADD(DAY,1,@EndDate)) ELSE (DateDepart) END)))),0) FROM SdReservations WITH (NOLOCK) WHERE DateArrival <= @EndDate AND DateDepart >= @StartDate" + Where + " AND ReservationTypeID = ");
                        sqlCmd.Append("SR.ReservationTypeID ");
                        sqlCmd.Append("AND ProductID NOT IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (Int32)ProductType.Pay + "))) AS 'total children', ");
                        // Non-deduct nights use their own status test instead of the shared
                        // filter, so the cancelled and conference conditions are not applied here.
                        sqlCmd.Append("(SELECT ISNULL(SUM((DATEDIFF(DAY,(CASE WHEN (DateArrival < @StartDate) THEN (@StartDate) ELSE (DateArrival) END),(CASE WHEN (DateDepart > DATEADD(DAY,1,@EndDate)) THEN (DATEADD(DAY,1,@EndDate)) ELSE (DateDepart) END)))),0) FROM SdReservations WITH (NOLOCK) WHERE DateArrival <= @EndDate AND DateDepart >= @StartDate AND ReservationStatusID = " + (Int32) ReservationType.NonDeduct + " AND NoShow = " +
                                 SdlDB.SQLBoolean(false) + " AND IsActive = " + SdlDB.SQLBoolean(true) + " AND ReservationTypeID = ");
                        sqlCmd.Append("SR.ReservationTypeID ");
                        sqlCmd.Append("AND ProductID NOT IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeType = " + (Int32)ProductType.Pay + "))) AS 'non-ded rooms',");
                        // Counts active hotel-type products; it does not depend on the reservation
                        // type, so every row returns the same number.
                        sqlCmd.Append("(SELECT COUNT(*) FROM sdlproducts WITH (NOLOCK) WHERE IsActive = " + SdlDB.SQLBoolean(true) +" AND producttypeid in (SELECT Producttypeid FROM sdlproducttypes WITH (NOLOCK) WHERE sdlproducts.producttypeid = sdlproducttypes.producttypeid AND sdlproducttypes.ProductTypeType = " + (Int32)ProductType.Hotel + ")) AS 'total Rooms',");
                        // Clipped nights of reservations with more than one guest, which feed the
                        // double-occupancy figure.
                        sqlCmd.Append("(SELECT ISNULL(SUM((DATEDIFF(DAY,(CASE WHEN (DateArrival < @StartDate) THEN (@StartDate) ELSE (DateArrival) END),(CASE WHEN (DateDepart > DATEADD(DAY,1,@EndDate)) THEN (DATEADD(DAY,1,@EndDate)) ELSE (DateDepart) END)))),0) FROM SdReservations WITH (NOLOCK) WHERE DateArrival <= @EndDate AND DateDepart >= @StartDate AND ((Adults + Child1 + Child2 + Child3) > 1) AND ReservationTypeID = " + "SR.ReservationTypeID" + Where + ") AS 'dbl OCC'");
                        // One row per reservation type in description order; the labels written on
                        // the first pass only line up with later passes because every query
                        // returns the types in this same order.
                        sqlCmd.Append(" FROM SdlReservationTypes SR WITH (NOLOCK) ORDER BY SR.Description");

                        DataSet rptDS = SdlDB.DBServer.GetDataSet2(sqlCmd.ToString(), args);

                        decimal mTotalRev = 0;
                        Int32 mTotalRoomNights = 0;
                        Int32 mTotalRoomsNightsComp = 0;
                        Int32 mTotalRoomChildren = 0;
                        Int32 mTotalCancelledNights = 0;
                        Int32 mTotalRooms = 0;
                        Int32 mTotalDoubleRooms = 0;
                        if (rptDS != null)
                        {
                            foreach (DataTable Dt3 in rptDS.Tables)
                            {
                                if (Dt3 != null && Dt3.Rows.Count > 0)
                                {
                                    for (int iLoop = 0; iLoop < Dt3.Rows.Count; iLoop++)
                                    {
                                        DataRow a = Dt3.Rows[iLoop];
                                        // mCol is 1 on the first row of the first pass and 3 after
                                        // each label block, so names and RN/REV/ADR labels are
                                        // written only during the first pass; later passes start
                                        // at column 4 or beyond and skip this block.
                                        if (mCol == 3 || mCol == 1)
                                        {
                                            mCol = 1;
                                            mExcelView.setCellFontBold(mRow, mCol);
                                            mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(a[0]));
                                            mCol++;
                                            mExcelView.setCellFontBold(mRow, mCol);
                                            mExcelView.setCellFontBold(mRow + 1, mCol);
                                            mExcelView.setCellFontBold(mRow + 2, mCol);
                                            mExcelView.setCellValue(mRow, mCol, "RN");
                                            // The REV and ADR rows get two-decimal formatting on
                                            // the whole row.
                                            mExcelView.setRowFormat(mRow + 1, "0.00");
                                            mExcelView.setCellValue(mRow + 1, mCol, "REV");
                                            mExcelView.setRowFormat(mRow + 2, "0.00");
                                            mExcelView.setCellValue(mRow + 2, mCol, "ADR");
                                            mCol++;
                                        }
                                        decimal RoomRevenue = SdlDB.SQLGetDecimal(a[1]);
                                        Int32 RoomNights = SdlDB.SQLGetZeroId(a[2]);
                                        mTotalRev += RoomRevenue;
                                        mTotalRoomNights += RoomNights;
                                        // Only the type described exactly as "Complimentary" feeds
                                        // the complimentary figure, and it is assigned rather than
                                        // summed.
                                        if (SdlDB.SQLGetString(a[0])=="Complimentary")
                                        {
                                            mTotalRoomsNightsComp = RoomNights;
                                        }
                                        mTotalRoomChildren += SdlDB.SQLGetZeroId(a[3]);
                                        mTotalCancelledNights += SdlDB.SQLGetZeroId(a[4]);
                                        // Assigned rather than summed, since every row carries the
                                        // same room count.
                                        mTotalRooms = SdlDB.SQLGetZeroId(a[5]);
                                        mTotalDoubleRooms += SdlDB.SQLGetZeroId(a[6]);
                                        // Each type takes three rows: nights, revenue, and nights
                                        // divided into revenue, with "0.00" when there are no
                                        // nights to avoid dividing by zero.
                                        mExcelView.setCellValue(mRow++, mCol, RoomNights);
                                        mExcelView.setCellValue(mRow++, mCol, RoomRevenue);
                                        mExcelView.setCellValue(mRow++, mCol, RoomNights > 0 ? (RoomRevenue / RoomNights).ToString("0.00") : "0.00");
                                    }
                                }
                            }
                        }
                        // Steps back to the last row written. If the query returned nothing, this
                        // lands on the label row above the data, so the statistics block starts
                        // directly under the headers.
                        mRow--;
                        int aSaveLast = mRow;
                        // On the first pass the statistics labels go in column 1, and mCol is then
                        // set back to 3 for the values.
                        if (!isViewFirstTime)
                        {
                            mCol = 1;
                            mExcelView.setBordersThin(mRow, mCol, mRow, 15, System.Drawing.Color.Black, ClosedXML.BorderSide.All);
                            mRow++;
                            mExcelView.setRowHeight(mRow, 15);
                            mExcelView.setCellFontBold(mRow, mCol);
                            mExcelView.setCellValue(mRow++, mCol, "STATISTICS");
                            mExcelView.setCellValue(mRow++, mCol, "Total Occ. Rooms");
                            mExcelView.setRowFormat(mRow, "0.00");
                            mExcelView.setCellValue(mRow++, mCol, "Total Room Revenue");
                            mExcelView.setRowFormat(mRow, "0.00");
                            mExcelView.setCellValue(mRow++, mCol, "Average Rate");
                            mExcelView.setRowFormat(mRow, "0.00");
                            mExcelView.setCellValue(mRow++, mCol, "Occupancy %");
                            mExcelView.setCellValue(mRow++, mCol, "No. of Guests");
                            mExcelView.setRowFormat(mRow, "0.00");
                            mExcelView.setCellValue(mRow++, mCol, "Dbl. Occupancy %");
                            mExcelView.setCellValue(mRow++, mCol, "Complimentary Rooms");
                            mExcelView.setCellValue(mRow++, mCol, "Non-Deduct Rooms");
                            mCol = 3;
                            isViewFirstTime = true;
                        }
                        // aSaveLast plus one holds the STATISTICS heading, so the values start on
                        // the row of "Total Occ. Rooms" and follow the label order.
                        mRow = aSaveLast + 2;
                        mExcelView.setCellValue(mRow++, mCol, mTotalRoomNights);
                        mExcelView.setCellValue(mRow++, mCol, mTotalRev.ToString("0.00"));
                        // Average rate is total revenue divided by total nights. For example, 9000
                        // over 60 nights gives 150.00, and zero nights give "0.00".
                        mExcelView.setCellValue(mRow++, mCol, Convert.ToDecimal(mTotalRoomNights) > 0 ? (Convert.ToDecimal(mTotalRev) / Convert.ToDecimal(mTotalRoomNights)).ToString("0.00") : "0.00");
                        decimal occ;
                        decimal doubleOcc;
                        if (iType < 3)
                        {
                            // Occupancy is nights times 100 divided by rooms times days in the
                            // month of Dt. With 20 rooms in a 30-day month and 300 nights, that is
                            // 30000 / 600 = 50.00. It is zero when no rooms exist.
                            occ = mTotalRooms > 0 ? Convert.ToDecimal(mTotalRoomNights) * 100 / (Convert.ToDecimal(mTotalRooms) * Convert.ToDecimal(DateTime.DaysInMonth(Dt.Year, Dt.Month))) : 0; 
                            doubleOcc = mTotalRooms > 0 ? Convert.ToDecimal(mTotalDoubleRooms) * 100 / (Convert.ToDecimal(mTotalRooms) * Convert.ToDecimal(DateTime.DaysInMonth(Dt.Year, Dt.Month))) : 0; 
                        }
                        else
                        {
                            // The year pass divides by 366 or 365 depending on whether Dt's year
                            // is a leap year.
                            if (DateTime.IsLeapYear(Dt.Year))
                            {
                                occ = mTotalRooms > 0 ? Convert.ToDecimal(mTotalRoomNights) * 100 / (Convert.ToDecimal(mTotalRooms) * 366) : 0; 
                                doubleOcc = mTotalRooms > 0 ? Convert.ToDecimal(mTotalDoubleRooms) * 100 / (Convert.ToDecimal(mTotalRooms) * 366) : 0; 
                            }
                            else
                            {
                                occ = mTotalRooms > 0 ? Convert.ToDecimal(mTotalRoomNights) * 100 / (Convert.ToDecimal(mTotalRooms) * 365) : 0; 
                                doubleOcc = mTotalRooms > 0 ? Convert.ToDecimal(mTotalDoubleRooms) * 100 / (Convert.ToDecimal(mTotalRooms) * 365) : 0; 
                            }
                        }
                        mExcelView.setCellValue(mRow++, mCol, occ.ToString("0.00"));
                        // This is the guest-night sum from the fourth query column, written
                        // against the "No. of Guests" label.
                        mExcelView.setCellValue(mRow++, mCol, mTotalRoomChildren);
                        mExcelView.setCellValue(mRow++, mCol, doubleOcc.ToString("0.00"));
                        mExcelView.setCellValue(mRow++, mCol, mTotalRoomsNightsComp);
                        // The last value leaves mRow on its own row, which becomes the lower end
                        // of the separator border below.
                        mExcelView.setCellValue(mRow, mCol, mTotalCancelledNights);


                        // Moving past a pair's second column lands on 5, 8 or 11. That column gets
                        // a left border from the top header row down to the last statistics row
                        // and is skipped, so the next pass writes into the following pair.
                        mCol++;
                        if (mCol == 5 || mCol == 8 || mCol == 11)
                        {
                            mExcelView.setBordersThin(aSave, mCol, mRow, mCol, System.Drawing.Color.Black, ClosedXML.BorderSide.Left);
                            mCol++;
                        }
                        // Rewinds to the first data row for the next pass.
                        mRow = aSaveRow;
                        mTotalDoubleRooms = mTotalRoomsNightsComp = mTotalRoomChildren = mTotalRoomNights = 0;
                        mTotalRev = 0;
                    }
                }
            
                // Leaves the column cursor at 1 for whatever writes next.
                mCol = 1;
             }
             catch (Exception X)
             {
                // Rethrows with the same message, keeping the caught exception as the inner
                // exception.
                throw new Exception(X.Message, X);
             }
        }
    }
}
