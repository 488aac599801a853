/*
 * Builds occupancy and availability reports for the active venue into the spreadsheet view
 * mExcelView, reading SdReservations and stored procedures through SdlDB. The methods share the
 * form's cursor fields mRow and mCol. Each method writes from the current mRow and leaves it
 * advanced, so sections written one after another stack down the sheet. In this file only
 * ShowOnlyAvail assigns mStartDate and mEndDate (the end picker plus one day), and
 * ResersByProductType and getResersByDateArray read those fields for their date columns and
 * stored-procedure range. GroupPaxList reads the date pickers directly, and getPax, getConfPax and
 * getRooms each return one count for a single date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using Newtonsoft.Json;

namespace ZenviDex {
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhReservations : FormTemplate {

        #region Created Methods
        /// <summary>
        /// Lists, for each night in the picked range, every group staying at the venue with its
        /// guest count and room-night count. The rows are laid out in date blocks, each closed by a
        /// bold subtotal row and outlined, and a grand-total row follows at the end. If the query
        /// returns nothing, a single message row is written instead.
        /// </summary>
        private void GroupPaxList() {

            String mSelect = String.Empty;
            List<groupPaxDetails> mGroupPaxDetails = new List<groupPaxDetails>();
            // Seeded with SQL Server's minimum datetime so the first returned row's date differs
            // from it and opens the first date block.
            DateTime mCurrentGroup = System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            // mGroupPaxTotal and mGroupRNTotal run over the whole report for the final Totals row.
            // mPaxTotal and mRNTotal are reset at each new date for that date's subtotal row.
            int mGroupPaxTotal = 0;
            int mGroupRNTotal = 0;
            int mPaxTotal = 0;
            int mRNTotal = 0;
            // Sheet row of the current date's first detail row, used as the start of that date's
            // outline group.
            int mDateStartRow = 0;
            // Suppresses a subtotal row before the first date block, since there is no earlier
            // block to close.
            bool mIsFirst = true;

            try {

                // T-SQL loop that runs one SELECT per day while @Date <= @EndDate, so the batch
                // returns one result set per day. Each set lists the groups (Group_ReservationID)
                // with a reservation in house that night, meaning arrival on or before @Date and
                // departure after it. Reservations must be active, not conference, not conference
                // room and not no-show, at the active venue. Two correlated subqueries add the
                // group's adults plus children (GroupPax) and its reservation count (GroupRN) for
                // that night.
                mSelect = "DECLARE @Date AS DateTime " +
                       "SET @Date = @StartDate; " +
                       "WHILE (@Date <= @EndDate) BEGIN " +
                       "SELECT @Date AS [Date],R.GroupName," +
                       "(SELECT isnull(SUM(groupPax.Adults + groupPax.Child1 + groupPax.Child2 + groupPax.Child3),0) " +
                            "FROM SdReservations groupPax (NOLOCK) WHERE groupPax.Group_ReservationID = R.Group_ReservationID AND groupPax.DateDepart > @Date AND groupPax.DateArrival <= @Date AND " +
                                 "groupPax.Group_ReservationID = R.Group_ReservationID AND groupPax.IsActive=" + SdlDB.SQLBoolean(true) + " " +
                                 "AND groupPax.IsConference=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupPax.IsConfRoom=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupPax.NoShow=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupPax.VenueID=" + SdlCache.ActiveVenueID.ToString() + ") AS GroupPax," +
                        "(SELECT isnull(COUNT(groupRN.ReservationID),0) " +
                            "FROM SdReservations groupRN (NOLOCK) WHERE groupRN.Group_ReservationID = R.Group_ReservationID AND groupRN.DateDepart > @Date AND groupRN.DateArrival <= @Date AND " +
                                 "groupRN.Group_ReservationID = R.Group_ReservationID AND groupRN.IsActive=" + SdlDB.SQLBoolean(true) + " " +
                                 "AND groupRN.IsConference=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupRN.IsConfRoom=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupRN.NoShow=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND groupRN.VenueID=" + SdlCache.ActiveVenueID.ToString() + ") AS GroupRN " +
                       "FROM SdReservations R (NOLOCK) WHERE Group_ReservationID IS NOT NULL AND R.DateDepart > @Date AND R.DateArrival<=@Date AND IsActive=" + SdlDB.SQLBoolean(true) + " AND " +
                       "IsConference=" + SdlDB.SQLBoolean(false) + " AND " +
                       "IsConfRoom=" + SdlDB.SQLBoolean(false) + " " +
                       "AND NoShow=" + SdlDB.SQLBoolean(false) + " " +
                       "AND VenueID=" + SdlCache.ActiveVenueID.ToString() + " GROUP BY R.Group_ReservationID, R.GroupName " +
                       "SET @Date = (DATEADD(D, 1, @Date)) " +
                       "END";
                var mQueryList = new List<DBParam>();
                var mQuery = new DBParam();

                mQuery.Name = "@StartDate";
                mQuery.DBType = DbType.DateTime;
                // @StartDate takes the picker value as is, so @Date steps in whole days from that
                // time of day.
                mQuery.Value = StartDateTimePicker.Value;
                mQueryList.Add(mQuery);

                mQuery.Name = "@EndDate";
                mQuery.DBType = DbType.DateTime;
                // Adding one day minus one second keeps the end picker's own day inside the <=
                // test. Example: an end value of the 5th at 00:00 becomes the 5th at 23:59:59.
                mQuery.Value = EndDateTimePicker.Value.AddDays(1).AddSeconds(-1);
                mQueryList.Add(mQuery);

                // Every per-day result set is appended in turn, so the list is in day order. The
                // column positions Date, GroupName, GroupPax and GroupRN must match the SELECT.
                foreach (DataTable mDT in SdlDB.DBServer.GetDataSet2(mSelect, mQueryList).Tables) {
                    foreach (DataRow mDr in mDT.Rows) {
                        mGroupPaxDetails.Add(new groupPaxDetails {
                            CurrentDate = SdlDB.SQLGetDateTime(mDr[0]),
                            GroupName = SdlDB.SQLGetString(mDr[1]),
                            Pax = Convert.ToInt32(mDr[2]),
                            RN = Convert.ToInt32(mDr[3])
                        });
                    }
                }
            } catch (Exception mException) {
                // Rethrows with the same message and keeps the original as InnerException. Because
                // this happens before any cell is written, a failed query leaves the sheet
                // untouched.
                throw new Exception(mException.Message, mException);
            }

            // Only a non-empty list gets the header, detail and total rows.
            if (mGroupPaxDetails.Count > 0) {

                // Header row of four columns (Date, Group Name, Pax, RN), starting at the current
                // mCol, all 8-point and left-aligned. Only Date gets a date format; the other
                // columns use the text format "@".
                mExcelView.setRowFontBold(mRow);

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Date");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Group Name");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, "Pax");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, "RN");

                // Rows arrive grouped by day, so a change of date ends a block. Example starting
                // at mRow 1 with rows for the 1st (A, B) and the 2nd (C): A and B go to rows 2 and
                // 3, the 1st's subtotal goes to row 4 with rows 2-3 grouped, and row 5 stays
                // blank. C then goes to row 6 and its subtotal to row 7.
                foreach (groupPaxDetails Grp in mGroupPaxDetails) {

                    if (mCurrentGroup != Grp.CurrentDate) {

                        if (mIsFirst == false) {
                            //Add date summary row
                            mRow++;
                            // The subtotal row puts the date in column 1 and the totals in columns
                            // 3 and 4, under Pax and RN. It then groups the block's detail rows,
                            // which end just above it.
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, 1, mCurrentGroup.ToString());
                            mExcelView.setCellValue(mRow, 3, mPaxTotal);
                            mExcelView.setCellValue(mRow, 4, mRNTotal);
                            mExcelView.group(mDateStartRow, mRow - 1);

                            mRow++;
                        } else {
                            mIsFirst = false;
                        }
                        // The next detail row is written at mRow + 1, so that is where this date's
                        // outline group starts.
                        mDateStartRow = mRow + 1;

                        mCurrentGroup = Grp.CurrentDate;
                        mPaxTotal = 0;
                        mRNTotal = 0;
                    }

                    // Each detail row restarts at column 1 and fills columns 1 to 4 in order.
                    mCol = 1;
                    mRow++;

                    // Each row adds to both the report-wide total and the current date's subtotal.
                    mGroupPaxTotal += Grp.Pax;
                    mPaxTotal += Grp.Pax;

                    mGroupRNTotal += Grp.RN;
                    mRNTotal += Grp.RN;

                    mExcelView.setCellValue(mRow, mCol++, Grp.CurrentDate.ToString());
                    mExcelView.setCellValue(mRow, mCol++, Grp.GroupName);
                    mExcelView.setCellValue(mRow, mCol++, Grp.Pax);
                    mExcelView.setCellValue(mRow, mCol++, Grp.RN);
                }

                // The loop only closes a block when the date changes, so the last date's subtotal
                // is written here. One blank row and then the grand Totals row follow.
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, mCurrentGroup.ToString());
                mExcelView.setCellValue(mRow, 3, mPaxTotal);
                mExcelView.setCellValue(mRow, 4, mRNTotal);
                mExcelView.group(mDateStartRow, mRow - 1);

                mRow++;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 2, "Totals :");
                mExcelView.setCellValue(mRow, 3, mGroupPaxTotal);
                mExcelView.setCellValue(mRow, 4, mGroupRNTotal);

                // Collapses the outline groups created above.
                mExcelView.collapseRows();
            } else {
                // With no rows from the query, a single bold message row takes the table's place.
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "No groups were found for selected dates");
            }
        }

        /// <summary>
        /// Sums the given column over reservations that are not conference rooms for one date;
        /// getAllPax builds the query.
        /// </summary>
        private int getPax(string pDBFieldName, string pDateString, DateTime pDate) {
            return getAllPax(pDBFieldName, pDateString, pDate, false);
        }

        /// <summary>
        /// Counts active, non-conference, non-no-show reservations at the active venue that are not
        /// in Blocked status. pConference switches to conference-room reservations through
        /// IsConfRoom, and pRoomType picks the date test.
        /// </summary>
        private int getRooms(DateTime pDate, RoomType pRoomType, bool pConference = false) {
            int retVal = 0;

            try {
                string mSelect = "SELECT COUNT(ReservationID) FROM SdReservations (NOLOCK) WHERE IsActive=" + SdlDB.SQLBoolean(true) + " AND " +
                                 "IsConference=" + SdlDB.SQLBoolean(false) + " AND " +
                                 "IsConfRoom=" + SdlDB.SQLBoolean(pConference) + " " +
                                 "AND NoShow=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND VenueID=" + SdlCache.ActiveVenueID.ToString() + " " +
                                 "AND ReservationStatusID <>" + ((int)BelraBex.Enums.ReservationStatusConsts.Blocked).ToString();

                // Arrive and Depart need the date to equal @Date. InHouse counts anyone staying
                // that night, and StayOver is InHouse minus that day's arrivals. Example, for a
                // stay from the 3rd to the 5th: Arrive on the 3rd, InHouse on the 3rd and 4th,
                // StayOver only on the 4th, Depart on the 5th. A RoomType not listed here adds no
                // date filter.
                switch (pRoomType) {
                    case RoomType.Arrive:
                        mSelect += " AND DateArrival = @Date";
                        break;
                    case RoomType.Depart:
                        mSelect += " AND DateDepart = @Date";
                        break;
                    case RoomType.InHouse:
                        mSelect += " AND DateArrival <= @Date AND DateDepart > @Date ";
                        break;
                    case RoomType.StayOver:
                        mSelect += " AND DateArrival < @Date AND DateDepart > @Date ";
                        break;
                }
                var mQueryList = new List<DBParam>();
                var mQuery = new DBParam();

                mQuery.Name = "@Date";
                mQuery.DBType = DbType.DateTime;
                mQuery.Value = pDate;
                mQueryList.Add(mQuery);

                // COUNT yields a single SQL int row, which the direct cast reads.
                foreach (DataRow mDr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mSelect, mQueryList)).Rows) {
                    if (mDr[0] != DBNull.Value) {
                        retVal = (int)mDr[0];
                    }
                }
            } catch (Exception mException) {
                throw new Exception(mException.Message, mException);
            }

            return retVal;
        }

        /// <summary>
        /// Same as getPax, but summed over conference-room reservations (IsConfRoom true).
        /// </summary>
        private int getConfPax(string pDBFieldName, string pDateString, DateTime pDate) {
            return getAllPax(pDBFieldName, pDateString, pDate, true);
        }

        private int getAllPax(string pDBFieldName, string pDateString, DateTime pDate, bool pConference) {
            int retVal = 0;

            try {
                string mSelect = "SELECT SUM( " + pDBFieldName + " ) FROM SdReservations (NOLOCK) WHERE " +
                                 pDateString + " AND IsActive=" + SdlDB.SQLBoolean(true) + " AND " +
                                 "IsConference=" + SdlDB.SQLBoolean(false) + " AND " +
                                 "IsConfRoom=" + SdlDB.SQLBoolean(pConference) + " " +
                                 "AND NoShow=" + SdlDB.SQLBoolean(false) + " " +
                                 "AND VenueID=" + SdlCache.ActiveVenueID.ToString();

                var mQueryList = new List<DBParam>();
                var mQuery = new DBParam();

                mQuery.Name = "@Date";
                mQuery.DBType = DbType.DateTime;
                mQuery.Value = pDate;
                mQueryList.Add(mQuery);

                // SUM over no matching rows returns NULL, which the DBNull check turns into 0.
                foreach (DataRow mDr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mSelect, mQueryList)).Rows) {
                    if (mDr[0] != DBNull.Value) {
                        retVal = (int)mDr[0];
                    }
                }
            } catch (Exception mException) {
                throw new Exception(mException.Message, mException);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the calendar dates from pStartDate onward, one per day. The count is the days
        /// from the day before pStartDate to pEndDate, so both ends are included. Example: the 1st
        /// to the 4th gives 4 dates. When pEndDate is the day before pStartDate, a one-element
        /// array holding pStartDate is returned; any earlier end date gives null.
        /// </summary>
        private DateTime[] getDateArray(DateTime pStartDate, DateTime pEndDate) {
            int writecol;
            DateTime[] retVal = null;

            writecol = (pEndDate.Date - pStartDate.AddDays(-1).Date).Days;
            if (writecol >= 0) {
                if (writecol == 0) {
                    retVal = new DateTime[1];
                    retVal[0] = pStartDate.Date;
                } else {
                    retVal = new DateTime[writecol];
                    for (int x = 0; x < writecol; x++) {
                        retVal[x] = pStartDate.AddDays(x).Date;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Writes a date line with the start date and the departure date. Then, for each entry from
        /// GetAvailableProductTypes, it writes a bold "count X type name" line, a line listing its
        /// Rooms entries separated by commas, and a blank line.
        /// </summary>
        private void ShowOnlyAvail() {
            List<AvailableProductType> mAvailList;

            // mEndDate is one day past the last picked date and is shown as "Departing:". Both
            // fields are later read by ResersByProductType and getResersByDateArray.
            mStartDate = StartDateTimePicker.Value.Date;
            mEndDate = EndDateTimePicker.Value.Date.AddDays(1);

            mCol = 1;
            mExcelView.setPageOrientation(true);
            mExcelView.setRowFontBold(mRow);

            // Date Range
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Date Range:");

            // The label is written without advancing mCol. The format call then moves mCol onto
            // the value column, and the value call moves past it. The extra increment after the
            // start date leaves column 3 empty, so the row fills columns 1, 2, 4 and 5.
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellFormat(mRow, mCol++, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, mStartDate.ToString("dd/MM/yyyy"));

            mCol++;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol, "Departing:");

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellFormat(mRow, mCol++, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, mEndDate.ToString("dd/MM/yyyy"));

            // Thin inside borders across the five cells of the date line.
            mExcelView.setBordersThin(mRow, 1, mRow, 5, Color.Black, DorraVan.ClosedXML.BorderSide.inside);

            mRow++;
            mRow++;
            mCol = 1;

            // A null list writes nothing more, leaving only the date line.
            mAvailList = SdlDB.DBServer.GetAvailableProductTypes(mStartDate, mEndDate);

            if (mAvailList != null) {
                foreach (AvailableProductType mProdT in mAvailList) {
                    mExcelView.setRowFontBold(mRow);
                    // The mRow++ inside the call writes the title on the current row and steps
                    // down, so each product type takes three rows: title, room list, spacer.
                    mExcelView.setCellValue(mRow++, mCol, mProdT.Count.ToString() + " X " + SdlCache.GetProductTypeNameFromProductTypeID(mProdT.ProductTypeID));
                    // Marks the room-list cell as text before the comma-joined string is written
                    // into it.
                    mExcelView.setCellFormatText(mRow, mCol);
                    string mRooms = String.Empty;
                    // A comma is put before each entry only once the string is non-empty.
                    for (int x = 0; x < mProdT.Rooms.Count; x++) {
                        if (!String.IsNullOrEmpty(mRooms)) {
                            mRooms += ",";
                        }
                        mRooms += mProdT.Rooms[x].ToString();
                    }
                    mExcelView.setCellValue(mRow++, mCol, mRooms);
                    mRow++;
                }
            }
        }

        /// <summary>
        /// Fills an in-memory table and then draws it as a grid. Column 0 holds the row name,
        /// column 1 the number of products, and then there is one column per date from
        /// getDateArray(mStartDate, mEndDate). With pByProduct each active product gets its own
        /// row; otherwise each product type gets one row. pIsAvailableResers selects free counts
        /// (products minus booked) over booked counts and turns on the red fully-booked marking.
        /// </summary>
        private void ResersByProductType(bool pIsAvailableResers, bool pByProduct) {
            int writecol = 0;
            int mTotalRow = 0;
            int mTotalCol = 0;
            DateTime[] mDateArray = null;
            int[] mTotalArray = null;
            availStruct mOldVal = new availStruct();
            availStruct mNewVal = new availStruct();

            // Recreates the form's mDataSet with one table whose columns are typed object, so a
            // row can mix the name string with availStruct values.
            mDataSet = new DataSet();
            mDataSet.Clear();
            mDataSet.Tables.Add("DataTable");

            mDateArray = getDateArray(mStartDate, mEndDate);
            // Null means the end date is more than one day before the start date; nothing is
            // written in that case.
            if (mDateArray == null) {
                return;
            }

            // mDataRow is one buffer reused for every row. Rows.Add copies its values into a new
            // DataRow, and each availStruct is boxed as its own copy when stored, so reusing
            // mNewVal does not change earlier rows.
            mDataRow = new Object[mDateArray.Length + 2];
            for (int x = 0; x < mDataRow.Length; x++) {
                mDataSet.Tables["DataTable"].Columns.Add();
                mDataSet.Tables["DataTable"].Columns[x].DataType = typeof(object);
            }

            foreach (SdhProductType mProdType in SdlCache.ProductTypes) {
                int mProdCount = 0;
                int mRowCol = 0;
                if (mProdType.IsActive && mProdType.ProductTypeType == ProductTypeTypes.Hotel && mProdType.Is24Hours) { //we can ONLY count hotel product types with 24hour availability! The rest have a different system
                    if (pByProduct == true) {
                        // One row per active product of this type, with a Products value of 1, so
                        // free counts are 1 minus that product's bookings per date.
                        foreach (SdhProduct mProd in SdlCache.Products) {
                            if (mProdType.ProductTypeID == mProd.ProductTypeID && mProd.IsActive) {
                                mProdCount = 1;
                                mRowCol = 0;
                                mDataRow[mRowCol++] = mProd.Name + " - " + mProdType.Name;
                                mNewVal.newVal = mProdCount;
                                mNewVal.oldVal = mNewVal.newVal;
                                mDataRow[mRowCol++] = mNewVal;
                                // Passing -1 as the type id makes getResersByDateArray take the
                                // product branch. The returned list must hold no more values than
                                // there are date columns, or writing into mDataRow runs past its
                                // end.
                                List<availStruct> mNumList = getResersByDateArray(mProd.ProductID, -1, mProdCount, pIsAvailableResers);
                                foreach (availStruct mItem in mNumList) {
                                    mDataRow[mRowCol++] = mItem;
                                }
                                mDataSet.Tables["DataTable"].NewRow();
                                mDataSet.Tables["DataTable"].Rows.Add(mDataRow);
                            }
                        }
                    } else {
                        // Counts the type's active products. That count is both the Products cell
                        // and the capacity that bookings are subtracted from.
                        foreach (SdhProduct mProd in SdlCache.Products) {
                            if (mProdType.ProductTypeID == mProd.ProductTypeID && mProd.IsActive == true) {
                                mProdCount++;
                            }
                        }
                        if (mProdCount > 0) {   //don't show product types that have no products
                            mRowCol = 0;
                            mDataRow[mRowCol++] = mProdType.Name;
                            mNewVal.newVal = mProdCount;
                            mNewVal.oldVal = mNewVal.newVal;
                            mDataRow[mRowCol++] = mNewVal;
                            // A type id, being positive, selects the product-type report; the
                            // product id is passed as -1.
                            List<availStruct> mNumList = getResersByDateArray(-1, mProdType.ProductTypeID, mProdCount, pIsAvailableResers);
                            foreach (availStruct mItem in mNumList) {
                                mDataRow[mRowCol++] = mItem;
                            }
                            mDataSet.Tables["DataTable"].NewRow();
                            mDataSet.Tables["DataTable"].Rows.Add(mDataRow);
                        }
                    }
                }
            }

            #region Draw the Table

            // Drawing starts at the current mRow. mTotalRow and mTotalCol keep the header's
            // top-left cell for the outer border drawn after the Totals row.
            mCol = 1;
            mTotalRow = mRow;
            mTotalCol = mCol;

            mExcelView.setPageOrientation(true);

            mExcelView.setRowFontBold(mRow);

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            if (pByProduct) {
                mExcelView.setCellValue(mRow, mCol++, "Product / Product Type");
            } else {
                mExcelView.setCellValue(mRow, mCol++, "Product Type");
            }

            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Products");

            // One date-formatted heading per mDateArray entry, in the same order as the table's
            // date columns.
            for (writecol = 0; writecol < mDateArray.Length; writecol++) {
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                mExcelView.setCellValue(mRow, mCol++, mDateArray[writecol]);
            }

            mRow++;

            #region Output available rooms

            if (mDataSet.Tables["DataTable"].Rows.Count > 0) {
                // One total per table column. Column 0 holds text, so its slot is set to -1 as a
                // marker and is skipped when totals are written.
                mTotalArray = new int[mDataSet.Tables["DataTable"].Columns.Count];

                // The header row, used as the top of the red column marking.
                int mHeaderRow = mRow - 1;
                for (int x = 0; x < mDataSet.Tables["DataTable"].Rows.Count; x++) {
                    mCol = 1;
                    for (int y = 0; y < mDataSet.Tables["DataTable"].Columns.Count; y++) {
                        // Columns from 1 onward hold availStruct values (Products, then each
                        // date). newVal is written and summed per column. With the compare box
                        // checked, a cell whose newVal differs from its oldVal is painted lime.
                        if (y > 0) {
                            mOldVal = (availStruct)mDataSet.Tables["DataTable"].Rows[x].ItemArray[y];
                            mTotalArray[y] += mOldVal.newVal;
                            mExcelView.setCellValue(mRow, mCol++, mOldVal.newVal.ToString());
                            if (CompareDateTimePicker.Checked) {
                                if (mOldVal.newVal != mOldVal.oldVal) {
                                    mExcelView.setCellColor(mRow, mCol - 1, Color.Lime);
                                }
                            }
                        } else {
                            mTotalArray[y] = -1;
                            mExcelView.setCellValue(mRow, mCol++, mDataSet.Tables["DataTable"].Rows[x].ItemArray[y].ToString());
                        }
                    }
                    mRow++;
                    mExcelView.setRowFontSize(mRow, 8);
                }

                #endregion Output available rooms
                #region End of Table Totals
                mCol = 1;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");

                // "Totals" takes column 1. mCol advances only when a total is written, so skipping
                // column 0's marker puts the Products total in column 2 and the date totals from
                // column 3, under their data.
                foreach (int mCnt in mTotalArray) {
                    if (mCnt != -1) {
                        mExcelView.setCellValue(mRow, mCol++, mCnt.ToString());

                        // In the available report, a column total of zero or less paints that
                        // column red from the header row down to the Totals row. Example: two
                        // types with 1 and 0 free on a date total 1, so no red; with 0 and 0 the
                        // total is 0 and the column turns red.
                        if (pIsAvailableResers && mCnt <= 0) { //if even one product type has zero products available for these dates, we can't sell that segment of dates
                            for (int x = mHeaderRow; x <= mRow; x++) {
                                mExcelView.setCellColor(x, mCol - 1, Color.Red);
                            }
                        }
                    }
                }
                int mToRow;
                int mToCol;
                // The outer border spans from the header's first cell to the last cell written in
                // the Totals row.
                mToRow = mRow;
                mToCol = mCol - 1;

                mExcelView.setBorders(mTotalRow, mTotalCol, mToRow, mToCol, Color.Black, DorraVan.ClosedXML.BorderSide.outside);

                #endregion End of Table Totals
                #region Legend
                mRow++;
                mRow++;

                // The legend appears only for the available report; the lime key line is added
                // only when the compare box is checked.
                if (pIsAvailableResers) {
                    mExcelView.setCellValue(mRow, 1, "Table Key: ");
                    mExcelView.setCellAlignment(mRow, 1, HorizontalAlignment.Left);
                    mExcelView.setCellColor(mRow, 2, Color.Red);
                    mExcelView.setCellValue(mRow, 3, "Dates fully booked");
                    mExcelView.setCellAlignment(mRow, 3, HorizontalAlignment.Left);
                    mRow++;
                    mRow++;

                    if (CompareDateTimePicker.Checked == true) {
                        mExcelView.setCellColor(mRow, 2, Color.Lime);
                        mExcelView.setCellValue(mRow, 4, "Changes made since " + CompareDateTimePicker.Value.ToString("dd/MM/yyyy"));
                    }
                }

                mRow++;
                #endregion Legend
            }

            #endregion Draw the Table
        }

        /// <summary>
        /// Returns one availStruct per result row of a stored procedure run over the mStartDate to
        /// mEndDate range. In the available case newVal is pCount minus the first column. With the
        /// compare box checked, oldVal is pCount minus the sum of the second and third columns;
        /// otherwise it equals newVal. In the booked case both fields hold the first column as is.
        /// </summary>
        private List<availStruct> getResersByDateArray(int pProdID, int pProdTypeID, int pCount, bool pIsAvailableResers) {

            List<availStruct> lAvailStructArray = new List<availStruct>();
            // availStruct is a value type, since its fields are assigned on an unconstructed
            // local. Each Add therefore stores a separate copy, and mVal can be reused for every
            // row.
            availStruct mVal;

            mVal.newVal = 0;
            mVal.oldVal = 0;

            try {
                var lQueryList = new List<DBParam>();
                var mQuery = new DBParam();

                mQuery.Name = "@StartDate";
                mQuery.DBType = DbType.DateTime;
                mQuery.Value = mStartDate.Date;
                lQueryList.Add(mQuery);

                mQuery.Name = "@EndDate";
                mQuery.DBType = DbType.DateTime;
                mQuery.Value = mEndDate.Date;
                lQueryList.Add(mQuery);

                mQuery.Name = "@Avail";
                mQuery.DBType = DbType.Boolean;
                mQuery.Value = CompareDateTimePicker.Checked;
                lQueryList.Add(mQuery);

                mQuery.Name = "@ExcludeBlocked";
                mQuery.DBType = DbType.Boolean;
                mQuery.Value = !pIsAvailableResers && outOfServiceCheckbox.Checked; //if we're available, include ALL resers.. If we're not, then exclude blocked resers if the checkbox is checked
                lQueryList.Add(mQuery);

                mQuery.Name = "@CompareDate";
                mQuery.DBType = DbType.DateTime;
                mQuery.Value = mCompareDate.Date;
                lQueryList.Add(mQuery);


                // This local hides the form's mDataSet field, so the grid table built by
                // ResersByProductType is not touched.
                DataSet mDataSet = null;

                // Callers pass -1 for the id not in use. Only a positive type id selects the
                // product-type report, so a type id of 0 falls to the product branch.
                if (pProdTypeID > 0) {
                    mQuery.Name = "@ProdTypeID";
                    mQuery.DBType = DbType.Int32;
                    mQuery.Value = pProdTypeID;
                    lQueryList.Add(mQuery);
                    mDataSet = SdlDB.DBServer.GetDataSetStoredProcedure2("AvailProductTypesReport", lQueryList);
                } else {
                    mQuery.Name = "@ProdID";
                    mQuery.DBType = DbType.Int32;
                    mQuery.Value = pProdID;
                    lQueryList.Add(mQuery);
                    mDataSet = SdlDB.DBServer.GetDataSetStoredProcedure2("AvailProductsReport", lQueryList);
                }

                if (mDataSet != null && mDataSet.Tables.Count > 0) {
                    if (pIsAvailableResers) {
                        foreach (DataTable mDT in mDataSet.Tables) {
                            foreach (DataRow mDr in mDT.Rows) {
                                // Example: pCount 4 and a first column of 1 give newVal 3. With
                                // second and third columns of 1 and 1, oldVal is 2, so the grid
                                // later paints the cell lime.
                                mVal.newVal = pCount - Convert.ToInt32(mDr[0]);

                                if (CompareDateTimePicker.Checked == true) {
                                    mVal.oldVal = pCount - (Convert.ToInt32(mDr[1]) + Convert.ToInt32(mDr[2]));

                                } else {
                                    mVal.oldVal = mVal.newVal;
                                }
                                lAvailStructArray.Add(mVal);
                            }
                        }
                    } else {
                        foreach (DataTable mDT in mDataSet.Tables) {
                            foreach (DataRow mDr in mDT.Rows) {
                                // The direct cast unboxes, so the first column must come back as a
                                // SQL int. Any other type throws and is rewrapped below.
                                mVal.newVal = (int)mDr[0];
                                mVal.oldVal = mVal.newVal;
                                lAvailStructArray.Add(mVal);
                            }
                        }
                    }
                }
            } catch (Exception mException) {
                throw new Exception(mException.Message, mException);
            }

            return lAvailStructArray;
        }

        /// <summary>
        /// Writes seven bold headings, Folio through Children, into columns 1 to 7 of the current
        /// row, leaving mRow on that heading row.
        /// </summary>
        private void printHeader(bool pIsGrandTotalHeader) {
            mCol = 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setPageOrientation(true);

            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setCellValue(mRow, mCol++, "Room");
            mExcelView.setCellValue(mRow, mCol++, "Arrival");
            mExcelView.setCellValue(mRow, mCol++, "Departure");
            mExcelView.setCellValue(mRow, mCol++, "Guest");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            mExcelView.setCellValue(mRow, mCol++, "Children");
        }
        #endregion
    }
}
