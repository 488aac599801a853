/*
 * Builds the summarised housekeeping and house-list sections of a report on the form's mExcelView
 * grid, moving the shared row and column cursors mRow and mCol as it writes. HouseKeepingSumarised
 * writes a header row of responsible users, then for each ticked section (Stay Overs, Arrivals,
 * Departures) passes a date filter to printHouseKeepingSum, which reads products through
 * getHouseKeepingDetails and places them one column per user; an Available Products list follows.
 * HouseListSumarised writes one row per reservation present on a date, with meal markers taken
 * from getMealCategoriesOnReservations. Caller fragments are spliced into the SQL text, while
 * dates travel as parameters that those fragments refer to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using JalvaVel;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System.Data;
using DorraVan;
using BelraBex;
 
namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
    public partial class SuhHouseList : JalvaVel.FormTemplate
    {
        #region private functions


        ProductDetailsStruct[] getHouseKeepingDetails(DateTime pDate1, DateTime pDate2, string pWhereStr, string pOrderByStr)
        {
            ProductDetailsStruct[] xList = null;
            ProductDetailsStruct xProductDetailsStruct;
           
            String xSql;
            DBParam xDBParam;
            List<DBParam> xParameters = new List<DBParam>();
            int xProductCount = 0;
            int i = 0;

            // Sizes the result array by counting the active products of active Accommodation or
            // Ground types in the cache. The array is grown when the query below returns more rows
            // than this count, because rows are stored by index into the array.
            foreach (SdhProductType productType in SdlCache.ProductTypes)
            {
                if (productType.IsActive)
                {
                    switch (productType.ProductTypeType)
                    {
                        case ProductTypeTypes.Accommodation:
                        case ProductTypeTypes.Ground:
                            foreach (SdhProduct xProduct in SdlCache.Products)
                            {
                                if (xProduct.IsActive && xProduct.ProductTypeID == productType.ProductTypeID)
                                    xProductCount++;
                            }
                            break;
                    }
                }
            }

            // When the query returns fewer rows than this count, the trailing slots keep default
            // struct values. Their responsible user ID is zero, which matches neither a positive
            // user nor -1, so printHouseKeepingSum writes nothing for them.
            xList = new ProductDetailsStruct[xProductCount];
            try
            {

                // pWhereStr is appended right after the last condition, so it must begin with "
                // AND"; pOrderByStr follows it. The WHERE conditions on SdReservations drop
                // products with no matching reservation, and a product appears once for every
                // reservation that matches.
                xSql = "SELECT SdlProducts.Name,SdlProducts.Description,SdlProducts.Responsible_UserID " +
                       " FROM SdlProducts (NOLOCK) " +
                       " LEFT OUTER JOIN SdReservations (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID" +
                       " WHERE " + 
                       " SdlProducts.IsActive= " + SdlDB.SQLBoolean(true) +
                       " AND SdReservations.IsActive= " + SdlDB.SQLBoolean(true) +
                       " AND SdReservations.VenueID= " + mActiveVenue.VenueID.ToString() +
                       " AND SdReservations.ReservationStatusID<>" + ((int)ReservationStatusTypes.Cancelled).ToString() +
                       " AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
                       pWhereStr + pOrderByStr;

                xDBParam = new DBParam();
                xDBParam.Name = "@Date1";
                xDBParam.DBType = DbType.DateTime;
                // Only the date part is sent, so fragments such as DateArrival=@Date1 compare
                // against midnight of the chosen day.
                xDBParam.Value = pDate1.Date;
                xParameters.Add(xDBParam);

                xDBParam = new DBParam();
                xDBParam.Name = "@Date2";
                xDBParam.DBType = DbType.DateTime;
                xDBParam.Value = pDate2.Date;
                xParameters.Add(xDBParam);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(xSql, xParameters)).Rows)
                {
                    xProductDetailsStruct.mProdName = SdlDB.SQLGetString(dr[0]).Trim();
                    xProductDetailsStruct.mProdDesc = SdlDB.SQLGetString(dr[1]).Trim();
                    xProductDetailsStruct.mRespUserID= SdlDB.SQLGetId(dr[2]);
                    // The array grows one slot at a time, only once the counted size is used up.
                    if (i >= xList.Length) Array.Resize(ref xList, i + 1);
                    xList[i] = xProductDetailsStruct;
                    i++;
                }
            }
            catch (Exception ex)
            {
                // The rethrown exception keeps the message and carries the original as its
                // InnerException.
                throw new Exception(ex.Message, ex);
            }

            return xList;
        }

        /// <summary>
        /// Returns the IDs of users responsible for active products that have an active reservation
        /// at the active venue spanning mStartDate, ordered by the users' names. The order of this
        /// array sets the column order of the summarised housekeeping report.
        /// </summary>
        int[] getDistinctRespUsers(string pWhereStr)
        {
            String xSql;
            int i = 0;
            // The array is sized to the number of cached users, and slots beyond the rows returned
            // stay zero. Callers skip them through their respUsers > 0 checks.
            int[] xIntArr = new int[SdlCache.Users.Count];

            try
            {

                // UserName joins Lastname and Firstname with no separator and is used only for
                // sorting; just column 0 is read back.
                xSql = "SELECT DISTINCT SdlProducts.Responsible_UserID, (SELECT (SdUsers.Lastname + SdUsers.Firstname) " +
                       "FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdlProducts.Responsible_UserID) AS UserName FROM SdlProducts (NOLOCK)  " +
                       "LEFT OUTER JOIN SdReservations (NOLOCK) ON SdReservations.ProductId = SdlProducts.ProductID WHERE  " +
                       "SdlProducts.IsActive= " + SdlDB.SQLBoolean(true) + " AND SdReservations.IsActive= " + SdlDB.SQLBoolean(true) + 
                       " AND SdReservations.VenueID= " + mActiveVenue.VenueID.ToString() + 
                       " AND SdReservations.DateArrival <= @Date1 AND SdReservations.DateDepart >= @Date2" + pWhereStr + " ORDER BY UserName";

                List<DBParam> xParameters = new List<DBParam>();
                DBParam xDBParam = new DBParam();
                xDBParam.Name = "@Date1";
                xDBParam.DBType = DbType.DateTime;
                xDBParam.Value = mStartDate.Date;
                xParameters.Add(xDBParam);

                xDBParam = new DBParam();
                xDBParam.Name = "@Date2";
                xDBParam.DBType = DbType.DateTime;
                // Both parameters hold mStartDate, so the filter keeps reservations that arrive on
                // or before the start date and depart on or after it.
                xDBParam.Value = mStartDate.Date;
                xParameters.Add(xDBParam);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(xSql, xParameters)).Rows)
                {
                    xIntArr[i] = SdlDB.SQLGetId(dr[0]);
                    i++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            return xIntArr;
        }

        /// <summary>
        /// Writes one grid row per reservation in the venue that is present on pDate, from mRow
        /// onward, and returns adult and child head counts through the ref totals. pIsActive
        /// chooses active or inactive reservations, and the meal category columns come in the order
        /// of pMealCategories.
        /// </summary>
        private void HouseListSumarised(DateTime pDate, bool pIsActive, string pWhereStr, string pOrderByStr, bool showRemarks, ref int totalAdults, ref int totalChildren, string activity, List<TypeStruct> pMealCategories)
        {
            // The selection filter for the alias R is appended after the fixed conditions and the
            // product ID limits.
            string pSelectedParams  = getSelectedParametersString("R");
            string xSql             = "";
            // The same WHERE clause goes to getMealCategoriesOnReservations, so the meal markers
            // are built from the very reservations listed here.
            string xSql1            = " WHERE " +
                                      " R.IsActive= " + SdlDB.SQLBoolean(pIsActive) +
                                      " AND R.NoShow= " + SdlDB.SQLBoolean(false) +
                                      " AND R.VenueID= " + mActiveVenue.VenueID.ToString() +
                                      " AND R.ReservationStatusID<>" + ((int)ReservationStatusTypes.Cancelled).ToString() +
                                      " AND R.DateArrival <= @Date AND R.DateDepart >= @Date";
            // The totals are reset here, so the values passed in are discarded.
            totalAdults = 0;
            totalChildren = 0;

            try
            {

                // Column order read below: 0 room code, 1 reservation ID, 2 status ID, 3 guest
                // name, 4 to 6 arrival, stayover and departure flags ('X' or empty), 7 and 8
                // dates, 9 nights, 10 adults, 11 to 13 child counts, 14 market category name, 15
                // group reservation ID.
                xSql = "SELECT P.Name AS RoomCode,R.ReservationID,R.ReservationStatusID AS ReservationStatus,(SELECT " +
                       "SdContacts.Firstname + ' ' + SdContacts.Lastname FROM SdContacts WHERE SdContacts.ContactID = R.ContactID) " +
                       "AS GuestName,(CASE WHEN R.DateArrival = @Date THEN 'X' ELSE '' END) AS IsArrival,(CASE WHEN R.DateArrival < @Date AND R.DateDepart > @Date " +
                       "THEN 'X' ELSE '' END) AS IsStayover,(CASE WHEN R.DateDepart = @Date THEN 'X' ELSE '' END) AS IsDeparture,R.DateArrival,R.DateDepart,DATEDIFF(DAY, R.DateArrival, R.DateDepart) As Nights,R.Adults,R.Child1,R.Child2," +
                       "R.Child3,(SELECT TOP 1 Name FROM SdlMarketCategories WHERE SdlMarketCategories.MarketCategoryID = R.MarketCategoryID AND R.MarketCategoryID IS NOT NULL ) AS ReservationText3, R.Group_ReservationID " +
                       " FROM SdReservations R (NOLOCK) " +
                       " LEFT JOIN SdlProducts P(NOLOCK) ON R.ProductID = P.ProductID AND P.ProductTypeID IN (SELECT ProductTypeID FROM " +
                       "SdlProductTypes PT WHERE PT.ProductTypeType= " + ((int)ProductTypeTypes.Accommodation).ToString() + " OR PT.ProductTypeType= " + ((int)ProductTypeTypes.Ground).ToString() + ") " +
                       xSql1 + " AND P.ProductID >= 1000 AND P.ProductTypeID >= 1000 " + pSelectedParams;

                List<DBParam> xParameters = new List<DBParam>();
                DBParam xDBParam = new DBParam();
                xDBParam.Name = "@Date";
                xDBParam.DBType = DbType.DateTime;
                xDBParam.Value = pDate.Date;
                xParameters.Add(xDBParam);

                // Both queries share one parameter list because each one refers to @Date.
                Dictionary<int, List<int>> xMealCats = getMealCategoriesOnReservations(xSql1, xParameters);
                var table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(xSql, xParameters));
               
                // Each reservation row starts at column 1, and the cursor is set back to 1 after
                // every row.
                mCol = 1;
                if ((table.Rows != null))
                {
                    foreach (DataRow xRow in table.Rows)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(xRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, SdlCache.GetReservationStatus(SdlDB.SQLGetId(xRow[2])).Description);

                        // Colour and alignment are set after mCol++ and so apply to the next
                        // column: from mCol 1, the guest name lands in column 4 and green goes to
                        // column 5, the arrival flag. Blue then marks column 6 (stayover) and red
                        // marks column 7 (departure).
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[3])); mExcelView.setCellFontColor(mRow, mCol, Color.Green); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[4])); mExcelView.setCellFontColor(mRow, mCol, Color.Blue); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[5])); mExcelView.setCellFontColor(mRow, mCol, Color.Red); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[6]));
                       
                        // Arrival and departure are written as dd/MM/yyyy text rather than as date
                        // values.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(xRow[7]).ToString("dd/MM/yyyy"));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(xRow[8]).ToString("dd/MM/yyyy")); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(xRow[9])); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(xRow[10])); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(xRow[11])); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(xRow[12])); mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                        mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(xRow[13]));
                        // Children add up all three child columns; for example, 1, 2 and 0 add 3
                        // to totalChildren.
                        totalAdults += Convert.ToInt16(xRow[10]);
                        totalChildren += Convert.ToInt16(xRow[11]) + Convert.ToInt16(xRow[12]) + Convert.ToInt16(xRow[13]);

                        foreach (var cat in pMealCategories)
                        {
                            // Every TypeID in pMealCategories must be a key returned by
                            // getMealCategoriesOnReservations, because the dictionary indexer
                            // throws on a missing key.
                            List<int> mealList = xMealCats[cat.TypeID];

                            mExcelView.setCellFontColor(mRow, mCol, Color.Orange);
                            mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                            
                            // A reservation is also marked when its meal was booked on the
                            // reservation named in Group_ReservationID.
                            if (mealList.Contains(SdlDB.SQLGetId(xRow[1])) || mealList.Contains(SdlDB.SQLGetId(xRow[15])))
                            {
                                mExcelView.setCellValue(mRow, mCol++, "X");
                            }
                            else
                            {
                                // An unmarked meal column is still skipped, so later columns stay
                                // lined up with their headers.
                                mCol++;
                            }
                        }

                        // The market category name goes into the last column, after all the meal
                        // columns.
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(xRow[14]).ToString());
                        mRow += 1;
                        mCol = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Maps every meal category ID to the reservations that have transactions for food products
        /// in that category, limited to reservations that match pWhereStr. pWhereStr must be a
        /// complete WHERE clause on the alias R, and pParamList must supply the parameters it uses.
        /// </summary>
        Dictionary<int, List<int>> getMealCategoriesOnReservations(string pWhereStr, List<DBParam> pParamList)
        {
            var dic = new Dictionary<int, List<int>>();
            // FOR XML PATH('') joins the distinct reservation IDs of each category into a single
            // string, each ID followed by a comma, or gives NULL when there are none.
            string xSql = "SELECT MealCategoryID," +
                          "(SELECT DISTINCT CAST(T.ReservationID AS nvarchar) +',' as [text()] FROM SdTransactions T " +
                          "WHERE SdlMealCategory.MealCategoryID IN ((SELECT SdlProducts.MealCategoryID FROM SdlProducts WHERE " +
                          "T.ProductID = SdlProducts.ProductID AND SdlProducts.ProductID >= 1000 AND SdlProducts.ProductTypeID >= 1000 " +
                          "AND SdlProducts.MealCategoryID IS NOT NULL AND SdlProducts.ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes PT " +
                          "WHERE PT.ProductTypeType= " + ((int)ProductTypeTypes.Food).ToString() + ")))" +
                          "  AND T.ReservationID IN (SELECT R.ReservationID FROM SdReservations R " + pWhereStr + ") FOR XML PATH('')) " +
                          "FROM SdlMealCategory";

            DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(xSql, pParamList));

            // This resets the shared column cursor; HouseListSumarised sets mCol again after
            // calling here.
            mCol = 1;
            if (table != null && table.Rows != null)
            {
                int mealCategoryId = -1;
                foreach (DataRow xRow in table.Rows)
                {
                    mealCategoryId = SdlDB.SQLGetId(xRow[0]);
                    List<Int32> mealList = new List<int>();
                    string mealsToAdd = SdlDB.SQLGetString(xRow[1]);
                    if (!string.IsNullOrEmpty(mealsToAdd))
                    {
                        // The trailing comma is cut before splitting: "12,15," becomes "12,15" and
                        // then the list [12, 15].
                        mealsToAdd = mealsToAdd.Substring(0, mealsToAdd.Length - 1);
                        mealList = mealsToAdd.Split(',').Select(int.Parse).ToList();
                    }

                    // Categories without transactions still get an empty list, so lookups for them
                    // succeed and produce no marks.
                    dic.Add(mealCategoryId, mealList);
                }
            }

            return dic;
        }

        /// <summary>
        /// Writes the summarised housekeeping report for mStartDate. A bold header row names one
        /// column per responsible user from column 2 onward, column 1 holds the section labels, and
        /// every ticked section writes its products below the user columns. Products with no
        /// responsible user go into one extra column after them.
        /// </summary>
        private void HouseKeepingSumarised()
        {

            string xSqlData         = "";
            string xOrderByStr      = "";
            int xRow                = 0;
            int xProdId             = 0;
            // The fragment keeps only users who are set, so the header lists named users only.
            int[] respUsers         = getDistinctRespUsers(" AND SdlProducts.Responsible_UserID IS NOT NULL ");
            List<int> mUseStatusSum = null;

            printEstHeaderInfo();
            printReportName("Sumarised Housekeeping Report for " + mStartDate.ToString("dd/MM/yyyy"));
            mCol = 2;

            if (mReportName == ReportName.HousekeepingSummarised)
            {
                mCol = 1;
                mExcelView.setCellValue(mRow, mCol, "This is a combined list of the arrivals, departures, stayovers and available products based on a user name.");
                mRow += 1;
                mExcelView.setCellValue(mRow++, mCol, "The report is based on reservation statuses.");
                mRow += 1;
                mCol = 2;
            }

            // Column 1 carries the section labels and the Available Products names.
            mExcelView.setColWidth(1, 20);
            mExcelView.setRowFontBold(mRow);

            // Header columns are written in respUsers order, and printHouseKeepingSum walks the
            // same order, which keeps products under the right user name.
            if (respUsers != null)
            {
                for (int idx = 0; idx < respUsers.Length; idx++)
                {
                    if (respUsers[idx] > 0)
                    {
                        foreach (SdlUser user in SdlCache.Users)
                        {
                            if (respUsers[idx] == user.UserID)
                            {
                                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                                mExcelView.setColFontSize(mCol, 8);
                                mExcelView.setColWidth(mCol, 20);
                                mExcelView.setCellValue(mRow, mCol, SdlCache.DisplayName(user.UserID));
                                mCol += 1;
                            }
                        }
                    }
                }
            }

            if (HouseListCheckBox.Checked)
            {
                mCol = 2;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Stay Overs");
                mRow += 1;

                // Stay-overs depart after @Date1 (mStartDate) and arrive before @Date2 (mEndDate).
                // With UseStatusCheckBox ticked, arrival on @Date2 also counts, but only
                // checked-in reservations qualify.
                xSqlData = " AND SdReservations.DateDepart>@Date1 AND SdReservations.DateArrival" + (UseStatusCheckBox.Checked ? "<=" : "<") + "@Date2";
                xSqlData = xSqlData + (UseStatusCheckBox.Checked ? " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatusTypes.CheckedIn).ToString() : "");
                xOrderByStr = " Order By SdlProducts.DispSequence";
                // printHouseKeepingSum returns the last row it wrote, not the next free one, so
                // one row is added before the next section.
                xRow = printHouseKeepingSum(mRow, respUsers, xSqlData, xOrderByStr);
                mRow = xRow;
                mRow += 1;
            }

            if (ArrivalsCheckBox.Checked)
            {
                mCol = 2;
                mRow += 1;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setCellValue(mRow, 1, "Arrivals");
                mRow += 1;

                xSqlData = " AND SdReservations.DateArrival=@Date1";
                // With the status option, arrivals are limited to statuses whose numeric value is
                // below CheckedIn, which depends on the order of the enum values.
                xSqlData = xSqlData + (UseStatusCheckBox.Checked ? " AND SdReservations.ReservationStatusID<" + ((int)ReservationStatusTypes.CheckedIn).ToString() : "");
                xOrderByStr = " Order By SdlProducts.DispSequence";
                xRow = printHouseKeepingSum(mRow, respUsers, xSqlData, xOrderByStr);
                mRow = xRow;
                mRow += 1;
            }

            if (DeparturesCheckBox.Checked)
            {
                mCol = 2;
                mRow += 1;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setCellValue(mRow, 1, "Departures");
                mRow += 1;

                // Departures leave on @Date2 (mEndDate); with the status option they must still be
                // checked in.
                xSqlData = " AND SdReservations.DateDepart=@Date2";
                xSqlData = xSqlData + (UseStatusCheckBox.Checked ? " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatusTypes.CheckedIn).ToString() : "");
                xOrderByStr = " Order By SdlProducts.DispSequence";
                xRow = printHouseKeepingSum(mRow, respUsers, xSqlData, xOrderByStr);
                mRow = xRow;
                mRow += 1;
                // The second increment leaves a blank row, because the Available Products block
                // writes its label at the current row without moving down first.
                mRow += 1;
            }

            if (AvailProdCheckBox.Checked)
            {
                mCol = 1;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setCellValue(mRow, 1, "Available Products");
                mRow += 1;

                // The count window runs from mStartDate to the day after mEndDate, and -1 is
                // passed as the last argument.
                mUseStatusSum = SdlDB.DBServer.CountReservationsOnAllProducts(mStartDate, mEndDate.AddDays(1), "", "", -1);

                if (mUseStatusSum != null)
                {
                    for (int x = 0; x < mUseStatusSum.Count; x++)
                    {
                        // Count x is paired with SdlCache.Products[x], so the list is taken to
                        // follow the cache's product order; counts past the end of the cache are
                        // ignored.
                        if (x < SdlCache.Products.Count)
                        {
                            xProdId = SdlCache.Products[x].ProductID;
                            // Only active accommodation products with a zero count are listed,
                            // with the name in column 1 and the description in column 2.
                            if ((mUseStatusSum[x] == 0) && (SdlCache.IsAccommodation(xProdId)) && (SdlCache.Products[x].IsActive))
                            {
                                mCol = 1;
                                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                                mExcelView.setColFontSize(mCol, 8);
                                mExcelView.setCellValue(mRow, mCol++, SdlCache.Products[x].Name);
                                mExcelView.setCellValue(mRow++, mCol, SdlCache.Products[x].Description);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the products from getHouseKeepingDetails as columns starting at mCol and
        /// pStartRow, one column per positive ID in pRespUsers, followed by one column for products
        /// whose responsible user ID is -1. It returns the lowest row used, and pStartRow must
        /// equal mRow when it is called.
        /// </summary>
        private int printHouseKeepingSum(int pStartRow, int[] pRespUsers, string pWhereStr, string pOrderByStr)
        {
            // xRow1 keeps the highest row number written. If nothing is written, it stays at the
            // starting row.
            int xRow1 = mRow;
            int xStayOvers = 0;
            ProductDetailsStruct[] prodDetStruct = null;

            prodDetStruct = getHouseKeepingDetails(mStartDate, mEndDate, pWhereStr, pOrderByStr);


            if (pRespUsers != null)
            {
                xStayOvers = 0;
                for (; xStayOvers < pRespUsers.Length; xStayOvers++)
                {
                    if (pRespUsers[xStayOvers] > 0)
                    {
                        // For each user, matching products fill the column downward from pStartRow
                        // in the order set by pOrderByStr.
                        foreach (ProductDetailsStruct pdStruct in prodDetStruct)
                        {
                            if (pRespUsers[xStayOvers] == pdStruct.mRespUserID)
                            {
                                mExcelView.setCellValue(mRow, mCol, pdStruct.mProdName + " - " + pdStruct.mProdDesc);
                                if (xRow1 < mRow) xRow1 = mRow;
                                mRow += 1;
                            }
                        }

                        mCol += 1;
                        // The row is rewound so each user's column starts on the same row. For
                        // example, from row 10, three products for the first user fill rows 10 to
                        // 12 and one for the second fills row 10, so 12 is returned.
                        mRow = pStartRow;
                    }
                }

                // This column has no header in the user row and holds products whose responsible
                // user ID is -1.
                foreach (ProductDetailsStruct pdStruct in prodDetStruct)
                {
                    if (pdStruct.mRespUserID == -1)
                    {
                        mExcelView.setCellValue(mRow, mCol, pdStruct.mProdName + " - " + pdStruct.mProdDesc);
                        if (xRow1 < mRow) xRow1 = mRow;
                        mRow += 1;
                    }
                }


                // mCol is left past the last column used, which is why each section in
                // HouseKeepingSumarised sets it back to 2.
                mCol += 1;
                mRow = pStartRow;
            }

            return xRow1;
        }


        #endregion
    }
}
