/*
 * Builds worksheet reports of a venue's reservations: a combined arrivals and departures list, and
 * several housekeeping layouts. Every method writes cells through mExcelView at the shared cursor
 * mRow/mCol and moves it as it writes, so sections stack one below another in the order they run.
 * Each section's filter is an SQL fragment built from checkbox state and appended to a base query
 * inside the fetch method, with @Date1 and @Date2 bound to the report dates.
 * getHKeepingReservations writes one block per reservation with a row for each guest, while
 * getHKeepingReservationsCustom writes one row per reservation tagged with the section name; both
 * return adult and child totals through ref parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using LanteLio;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhHouseList : FormTemplate
    {
        /// <summary>
        ///     ******************************* ARRIVALS / DEPARTURES CUSTOM HOUSE LIST ******************
        /// </summary>
        private void ArrivalsDeparturesCustom()
        {
            // Each section below overwrites both strings; the empty starting values are never sent
            // to a query.
            var selectionStr = "";
            var sortStr = "";

            // Header and title start at the current mRow; the title shows the full mStartDate to
            // mEndDate range.
            printEstHeaderInfo();
            printReportName("Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to  " +
                            mEndDate.ToString("dd/MM/yyyy"));

            // The optional bold note takes one row; the post-increment inside setCellValue moves
            // mRow past it.
            if (AccomValCheckBox.Checked)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, 1,
                    "The \"Accom Value\" column includes accommodation values for " +
                    mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
            }
            // Leaves one blank row between the heading block and the first section.
            mRow++;

            mCol = 1;
            if (ArrivalsCheckBox.Checked)
            {
                // Arrivals are reservations whose arrival date lies in the inclusive range @Date1
                // to @Date2, ActiveOut excluded. Example: with a range of the 10th to the 12th, an
                // arrival on the 12th is listed and one on the 13th is not.
                selectionStr = " AND SdReservations.DateArrival>=@Date1 AND SdReservations.DateArrival<=@Date2" +
                               " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut;
                // With status checking on, only reservations whose status ID is numerically below
                // InHouse are kept.
                if (UseStatusCheckBox.Checked)
                {
                    selectionStr += " AND SdReservations.ReservationStatusID<" + (int)ReservationStatusConsts.InHouse;
                }
                // Grouping and ordering both travel in this one string, passed as the sort
                // argument of getReservations; the departures section repeats the same text, so a
                // column change must be made in both.
                sortStr =
                    " Group by SdReservations.GroupName,SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.ProductID, SdReservations.ContactID, SdReservations.ReservationID, SdReservations.Adults " +
                    " , SdReservations.Child1, SdReservations.Child2, SdReservations.Child3, SdReservations.StartTime, SdReservations.ETA, SdReservations.Is24Hours, SdReservations.ETD, SdReservations.EndTime " +
                    " , SdReservations.RateNameID, SdReservations.Other_AccountID,SdReservations.Agent_AccountID " +
                    " , SdReservations.UserField1, SdReservations.ReservationText3ID, SdReservations.UserField3,SdReservations.Remarks,SdReservations.BalanceGuest,SdReservations.BalanceCompany,SdReservations.Responsible_UserID " +
                    " , SdReservations.ReservationStatusID,SdReservations.MarketCategoryID,SdReservations.ReservationReasonID,SdReservations.DateCreated,SdReservations.Conf_ReservationID,SdReservations.IsConfRoom " +
                    " Order By SdReservations.DateArrival ASC, SdReservations.DateDepart ASC";

                // Bold section label on its own row, followed by the column header row from
                // printHouseListHeader.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Arrivals");
                printHouseListHeader();
                // Both sections pass the same start and end dates; only the filter string tells
                // arrivals from departures.
                getReservations(mStartDate, mEndDate, true, selectionStr, sortStr);
                // Steps back one row so the totals land just above where getReservations left
                // mRow; tmpAdults and tmpChildren are read as they stand after that call.
                mRow--;
                mExcelView.setRowFontBold(mRow);
                // Totals label in column 5, adults in column 6, children in column 7.
                mExcelView.setCellValue(mRow, 5, "Totals");
                mExcelView.setCellValue(mRow, 6, tmpAdults);
                mExcelView.setCellValue(mRow, 7, tmpChildren);
                // Moves below the totals row and resets the column so the next section starts at
                // column 1.
                mRow++;
                mCol = 1;
            }

            if (DeparturesCheckBox.Checked)
            {
                // Departures test the departure date instead, in the same inclusive range,
                // ActiveOut excluded.
                selectionStr = " AND SdReservations.DateDepart>=@Date1 AND SdReservations.DateDepart<=@Date2" +
                               " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut;
                if (UseStatusCheckBox.Checked)
                {
                    // With status checking, only reservations whose status equals InHouse are
                    // listed as departures, an exact match rather than a range.
                    selectionStr += " AND SdReservations.ReservationStatusID=" + (int)ReservationStatusConsts.InHouse;
                }
                sortStr =
                    " Group by SdReservations.GroupName,SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.ProductID, SdReservations.ContactID, SdReservations.ReservationID, SdReservations.Adults " +
                    " , SdReservations.Child1, SdReservations.Child2, SdReservations.Child3, SdReservations.StartTime, SdReservations.ETA, SdReservations.Is24Hours, SdReservations.ETD, SdReservations.EndTime " +
                    " ,SdReservations.RateNameID, SdReservations.Other_AccountID,SdReservations.Agent_AccountID " +
                    " , SdReservations.UserField1, SdReservations.ReservationText3ID, SdReservations.UserField3,SdReservations.Remarks,SdReservations.BalanceGuest,SdReservations.BalanceCompany,SdReservations.Responsible_UserID " +
                    " , SdReservations.ReservationStatusID,SdReservations.MarketCategoryID,SdReservations.ReservationReasonID,SdReservations.DateCreated,SdReservations.Conf_ReservationID,SdReservations.IsConfRoom " +
                    " Order By SdReservations.DateArrival ASC, SdReservations.DateDepart ASC";

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Departures");
                printHouseListHeader();
                // Same sequence as arrivals: label, header, fetch, then totals written one row up.
                getReservations(mStartDate, mEndDate, true, selectionStr, sortStr);
                mRow--;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 5, "Totals");
                mExcelView.setCellValue(mRow, 6, tmpAdults);
                mExcelView.setCellValue(mRow, 7, tmpChildren);
                mRow++;
                mCol = 1;
            }
        }

        /// <summary>
        /// Writes the housekeeping report: intro text chosen by mReportName, then either the
        /// meal-plan summary (HouseListSummarised only) or, in fixed order, stay-overs, arrivals,
        /// departures and available products, each gated by its checkbox. showRemarks is passed
        /// through to the headers and fetch methods.
        /// </summary>
        private void HouseKeeping(bool showRemarks)
        {
            string selectStr = "";
            string orderByStr = "";
            // Shared by all sections, but each fetch method resets them to zero, so they hold only
            // the latest section's counts.
            var totalAdults = 0;
            var totalChildren = 0;

            List<AvailableProductType> tmpList;
            string tmpColumnName = "";

            printEstHeaderInfo();
            // The title shows only the start date, though the sections still bind mEndDate as
            // @Date2.
            printReportName("Housekeeping Report for " + mStartDate.ToString("dd/MM/yyyy"));
            mCol = 1;
            // Each intro block ends with an mRow++ inside the call plus a separate mRow++, leaving
            // one blank row before the first section.
            if (mReportName == ReportName.HousekeepingDetailed)
            {
                mExcelView.setCellValue(mRow, mCol, "This is a combined list of the arrivals, departures, stayovers and available products where the arrival date falls on or after the user specified starting date.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "The report is based on reservation statuses.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "If the 'Check Reservation Statuses' check box is ticked, the report will only display in house arrivals and departures.");
                mRow++;
            }
            if (mReportName == ReportName.HousekeepingDetailedRemarks)
            {
                mExcelView.setCellValue(mRow, mCol, "This is a combined list of the arrivals, departures, stayovers and available products where the arrival date falls on or after the user specified starting date.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "The Report is based on reservation statuses.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "If the 'Check Reservation Statuses' check box is ticked, the report will only display in house arrivals and departures.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "Remarks on the reservations are included on this report.");
                mRow++;
            }
            // The custom layout prints the same four lines as the remarks variant; mReportName
            // holds one value, so only one of these blocks runs.
            if (mReportName == ReportName.HousekeepingCustom)
            {
                mExcelView.setCellValue(mRow, mCol, "This is a combined list of the arrivals, departures, stayovers and available products where the arrival date falls on or after the user specified starting date.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "The Report is based on reservation statuses.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "If the 'Check Reservation Statuses' check box is ticked, the report will only display in house arrivals and departures.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "Remarks on the reservations are included on this report.");
                mRow++;
            }
            // Summarised intro: one line, then one blank row.
            if (mReportName == ReportName.HouseListSummarised)
            {
                mExcelView.setCellValue(mRow, mCol, "This report lists all the arrivals, departures, stay overs where the bookings date falls on the specified starting date. Meal Plans per reservation are displayed on this report.");
                mRow++;
                mRow++;
            }

            // The custom layout prints its single header once here; its sections write no labels
            // or headers of their own and are told apart by the activity column.
            if (mReportName == ReportName.HousekeepingCustom)
            {
                printHouseCustomKeepingHeader();
            }

            if (mReportName == ReportName.HouseListSummarised)
            {
                // Meal categories come back in MealCategoryID order, and the same list instance
                // goes to both the header and HouseListSumarised.
                var mMealList = new List<TypeStruct>();
                string tmpSelectStr = "SELECT MealCategoryID,Description FROM SdlMealCategory ORDER BY MealCategoryID";
                DataTable QueryTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tmpSelectStr));
                // A null or empty result leaves mMealList empty, and it is still passed on.
                if ((QueryTable != null) && (QueryTable.Rows.Count > 0))
                {
                    foreach (DataRow NextRow in QueryTable.Rows)
                    {
                        mMealList.Add(new TypeStruct
                        {
                            TypeID = SdlDB.SQLGetId(NextRow[0]),
                            TypeName = SdlDB.SQLGetString(NextRow[1])
                        });
                    }
                }
                printHouseCustomSummarisedHeader(mMealList);
                // selectStr, orderByStr and tmpColumnName are all still empty at this point;
                // totals come back through the ref arguments.
                HouseListSumarised(mStartDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren, tmpColumnName, mMealList);
                selectStr += getSelectedParametersString("SdReservations");
            }


            // Stay-overs are reservations spanning the day without arriving on it. Example with
            // @Date1 and @Date2 both the 10th: arrival on the 9th and departure on the 11th passes
            // (11 > 10, 9 < 10); departure on the 10th fails DateDepart > @Date1; arrival on the
            // 10th fails unless status checking switches the test to <=.
            if (HouseListCheckBox.Checked && mReportName != ReportName.HouseListSummarised)   // HouseList -STAYOVERS
            {
                selectStr = " AND SdReservations.DateDepart>@Date1 AND SdReservations.DateArrival" +
                            (UseStatusCheckBox.Checked ? "<=" : "<") + "@Date2 AND SdReservations.ReservationStatusID<>" +
                            (int)ReservationStatusConsts.ActiveOut;
                // With status checking, only InHouse reservations remain, so a guest who arrived
                // and checked in on the day also counts as a stay-over.
                if (UseStatusCheckBox.Checked)
                {
                    selectStr += " AND SdReservations.ReservationStatusID=" + (int)ReservationStatusConsts.InHouse;
                }
                // Every housekeeping section sorts by the product display sequence.
                orderByStr = " Order By SdlProducts.DispSequence";
                // The custom layout passes the section name as the activity label instead of
                // writing a label row and header.
                if (mReportName == ReportName.HousekeepingCustom)
                {
                    tmpColumnName = "Stay Overs";
                    getHKeepingReservationsCustom(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren, tmpColumnName);
                }
                else
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol, "Stay Overs");
                    mRow++;
                    printHouseKeepingHeader(showRemarks, true);
                    getHKeepingReservations(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren);
                    // Totals go on the row where the fetch left mRow, in columns 10 and 11, which
                    // are the adults and children columns of getHKeepingReservations. mRow is not
                    // advanced afterwards, so the next section's bold label lands on this same row
                    // in column 1.
                    mExcelView.setCellValue(mRow, 10, totalAdults);
                    mExcelView.setCellValue(mRow, 11, totalChildren);
                    mExcelView.setRowFontBold(mRow);
                }
                // Resets the column so the next section starts at column 1.
                mCol = 1;
            }

            // Arrival date in the inclusive range; with status checking, only statuses numerically
            // below InHouse, the same rule as the arrivals in ArrivalsDeparturesCustom.
            if (ArrivalsCheckBox.Checked && mReportName != ReportName.HouseListSummarised)   // HouseList ARRIVALS
            {
                selectStr = " AND SdReservations.DateArrival>=@Date1 AND SdReservations.DateArrival<=@Date2" +
                             " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut;
                if (UseStatusCheckBox.Checked)
                {
                    selectStr += " AND SdReservations.ReservationStatusID<" + (int)ReservationStatusConsts.InHouse;
                }
                orderByStr = " Order By SdlProducts.DispSequence";
                if (mReportName == ReportName.HousekeepingCustom)
                {
                    tmpColumnName = "Arrivals";
                    getHKeepingReservationsCustom(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren, tmpColumnName);
                }
                else
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol, "Arrivals");
                    mRow++;
                    printHouseKeepingHeader(showRemarks, true);
                    getHKeepingReservations(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren);
                    mExcelView.setCellValue(mRow, 10, totalAdults);
                    mExcelView.setCellValue(mRow, 11, totalChildren);
                    mExcelView.setRowFontBold(mRow);
                }
                mCol = 1;
            }
            if (DeparturesCheckBox.Checked && mReportName != ReportName.HouseListSummarised)  // HouseList - DEPARTURES
            {
                // Departure date in the inclusive range; with status checking, statuses at or
                // below InHouse, so reservations with a lower status ID that depart in the range
                // also qualify.
                selectStr = " AND SdReservations.DateDepart>=@Date1 AND SdReservations.DateDepart<=@Date2" +
                             " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut;
                if (UseStatusCheckBox.Checked)
                {
                    selectStr += " AND SdReservations.ReservationStatusID<=" + (int)ReservationStatusConsts.InHouse;
                }
                orderByStr = " Order By SdlProducts.DispSequence";
                if (mReportName == ReportName.HousekeepingCustom)
                {
                    tmpColumnName = "Departures";
                    getHKeepingReservationsCustom(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren, tmpColumnName);
                }
                else
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol, "Departures");
                    mRow++;
                    printHouseKeepingHeader(showRemarks, true);
                    getHKeepingReservations(mStartDate, mEndDate, true, selectStr, orderByStr, showRemarks, ref totalAdults, ref totalChildren);
                    mExcelView.setCellValue(mRow, 10, totalAdults);
                    mExcelView.setCellValue(mRow, 11, totalChildren);
                    mExcelView.setRowFontBold(mRow);
                }
                mCol = 1;
            }
            if (AvailProdCheckBox.Checked && mReportName != ReportName.HouseListSummarised)   // HouseList - AvailableProducts
            {
                // Bold label row for the section; the custom layout relies on the header it
                // already printed.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, "Available Products");
                mRow++;
                if (mReportName != ReportName.HousekeepingCustom)
                {
                    printHouseKeepingHeader(showRemarks, false);
                }
                // The end bound passed is one day after mEndDate; for example, with start and end
                // both the 10th, the range passed runs from the 10th to the 11th.
                tmpList = SdlDB.DBServer.GetReservationsOnAllProducts(mStartDate, mEndDate.AddDays(1), "", "", -1);
                if ((tmpList != null) && (tmpList != null))
                {
                    // An entry is listed only when it has at least one ProductID and its Count is
                    // zero; only the first ProductID is looked up.
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        if (!SdlCache.ListIsNullOrEmpty(tmpList[i].ProductID))
                        {
                            if (tmpList[i].Count == 0)
                            {
                                SdhProduct mProduct = SdlCache.GetProduct(tmpList[i].ProductID[0]);
                                // Non-accommodation product types and inactive products are
                                // skipped.
                                if (!SdlCache.IsTypeNonAccommodation(mProduct.ProductTypeID) && (mProduct.IsActive))
                                {
                                    // Writing starts in column 2 when the folio box is ticked or
                                    // for the custom layout, leaving column 1 empty; otherwise it
                                    // starts in column 1.
                                    if (FolioCheckBox.Checked || (mReportName == ReportName.HousekeepingCustom))
                                    {
                                        mCol = 2;
                                    }
                                    else
                                    {
                                        mCol = 1;
                                    }
                                    // The name is written only for ProdNameCheckBox or the two
                                    // detailed variants, and the description then moves one column
                                    // right. Example: custom layout without ProdNameCheckBox puts
                                    // the description in column 2.
                                    if (ProdNameCheckBox.Checked ||
                                        (mReportName == ReportName.HousekeepingDetailed) ||
                                        (mReportName == ReportName.HousekeepingDetailedRemarks))
                                    {
                                        mExcelView.setCellValue(mRow, mCol++, mProduct.Name);
                                    }
                                    mExcelView.setCellValue(mRow, mCol, mProduct.Description);
                                    mRow++;
                                }
                            }
                        }
                    }
                }
             }
        }


        /// <summary>
        /// Writes one block per reservation starting at mRow and leaves mRow on the row after the
        /// last block; the totals are reset to zero and then accumulated. pWhereStr and pOrderByStr
        /// are concatenated directly after the fixed conditions, so the filter must begin with "
        /// AND" and the sort with an Order By clause.
        /// </summary>
        private void getHKeepingReservations(DateTime pDate1, DateTime pDate2, bool pIsActive, string pWhereStr
                                            , string pOrderByStr, bool showRemarks, ref int totalAdults, ref int totalChildren)
        {
            totalAdults = 0;
            totalChildren = 0;
            mCol = 1;

            try
            {
                // Result columns by index: 0 product, 1 arrival, 2 departure, 3 reservation, 4
                // adults, 5 to 7 children, 8 product status code, 9 the product's responsible user
                // name, 10 remarks. The fixed filters keep active-flag matches only and drop
                // no-shows, other venues, ActiveOut, rows without a product and conference
                // bookings.
                var mSqlStr = "SELECT SdReservations.ProductID,SdReservations.DateArrival,SdReservations.DateDepart" +
                          ",SdReservations.ReservationID,SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3" +
                          ",(SELECT SdlProductStatuses.Code FROM SdlProductStatuses (NOLOCK) WHERE SdlProducts.ProductStatusID = SdlProductStatuses.ProductStatusID)" +
                          ", (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdlProducts.Responsible_UserID) AS UserName" +
                          ",SdReservations.Remarks " +
                          " FROM SdReservations (NOLOCK)  " +
                           "LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID " +
                          " WHERE  SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive) +
                          " AND SdReservations.NoShow= " + SdlDB.SQLBoolean(false) +
                          " AND SdReservations.VenueID= " + mActiveVenue.VenueID +
                          " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut +
                          " AND SdReservations.ProductID IS NOT NULL " +
                          " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false) +
                          pWhereStr + pOrderByStr;

                // Only the two dates are parameters; .Date drops the time, so a start of the 10th
                // at 14:30 is bound as the 10th at midnight.
                var tmpParamList = new List<DBParam>();
                var mParam = new DBParam();
                mParam.Name = "@Date1";
                mParam.DBType = DbType.DateTime;
                mParam.Value = pDate1.Date;
                tmpParamList.Add(mParam);
                mParam = new DBParam();
                mParam.Name = "@Date2";
                mParam.DBType = DbType.DateTime;
                mParam.Value = pDate2.Date;
                tmpParamList.Add(mParam);

                DataTable QueryTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mSqlStr, tmpParamList));
                foreach (DataRow NextRow in QueryTable.Rows)
                {
                    // Columns 1 to 4 hold product name, product description, arrival date and
                    // departure date.
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(SdlDB.SQLGetId(NextRow[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(SdlDB.SQLGetId(NextRow[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(NextRow[1]).ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(NextRow[2]).ToString("dd/MM/yyyy"));

                    // Guests go on consecutive rows from mRow in columns 5 to 9 (name, cell, tel
                    // and two contact texts), while tmpRow tracks the next free row.
                    var tmpRow = mRow;
                    var guests = SdlDB.DBServer.GetContactsArray(SdlDB.SQLGetId(NextRow[3]));
                    foreach (var guest in guests)  // Contact Name
                    {
                        mExcelView.setCellValue(tmpRow, mCol, guest.Name);
                        mExcelView.setCellValue(tmpRow, mCol + 1, guest.Cell);
                        mExcelView.setCellValue(tmpRow, mCol + 2, guest.Tel);
                        mExcelView.setCellValue(tmpRow, mCol + 3, guest.ContactText1);
                        mExcelView.setCellValue(tmpRow++, mCol + 4, guest.ContactText2);
                    }

                    // Five increments move past the guest columns to column 10, whatever the
                    // number of guests.
                    mCol++;
                    mCol++;
                    mCol++;
                    mCol++;
                    mCol++;


                    // Convert.ToInt16 throws on a DBNull value. Children are the sum of the three
                    // child columns; for example adults 2 and children 1, 0, 1 give 2 and 2.
                    var tmpAdults1 = Convert.ToInt16(NextRow[4]);
                    var tmpChildren1 = Convert.ToInt16(NextRow[5]) + Convert.ToInt16(NextRow[6]) + Convert.ToInt16(NextRow[7]);
                    totalAdults += tmpAdults1;
                    totalChildren += tmpChildren1;

                    // Adults in column 10 and children in column 11, on the first row of the
                    // block.
                    mExcelView.setCellValue(mRow, mCol++, tmpAdults1);
                    mExcelView.setCellValue(mRow, mCol++, tmpChildren1);
                    // Column 12 holds the product status code and column 13 the user name, both
                    // trimmed; remarks go to column 14 only when showRemarks is set.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(NextRow[8]).Trim());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(NextRow[9]).Trim());
                    if (showRemarks)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(NextRow[10]).Trim()); // Remarks
                    }


                    // Moves the next reservation below the last guest line written. If the
                    // reservation has no guests, tmpRow equals mRow and nothing advances, so the
                    // next reservation overwrites this row.
                    mRow = tmpRow;
                    mCol = 1;
                }
            }
            catch (Exception exc)
            {
                // The exception is rewrapped with the same message and kept as InnerException;
                // rows already written stay in the sheet and the remaining rows are not written.
                throw new Exception(exc.Message, exc);
            }

        }


        /// <summary>
        /// Writes one row per reservation and labels it with activity; totals are reset to zero and
        /// then accumulated, and pWhereStr and pOrderByStr follow the same concatenation rule as in
        /// getHKeepingReservations.
        /// </summary>
        private void getHKeepingReservationsCustom(DateTime pDate1, DateTime pDate2, bool pIsActive, string pWhereStr
                                                    , string pOrderByStr, bool showRemarks, ref int totalAdults, ref int totalChildren, string activity)
        {
            totalAdults = 0;
            totalChildren = 0;
            mCol = 1;

            try
            {
                // Index 8 is the reservation status ID and index 9 the remarks; this query has no
                // product-status or user subqueries.
                var mSqlStr = "SELECT SdReservations.ProductID,SdReservations.DateArrival,SdReservations.DateDepart" +
                          ",SdReservations.ReservationID,SdReservations.Adults,SdReservations.Child1,SdReservations.Child2,SdReservations.Child3" +
                          ",SdReservations.ReservationStatusID,SdReservations.Remarks " +
                          " FROM SdReservations (NOLOCK)  " +
                           "LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID " +
                          " WHERE  SdReservations.IsActive= " + SdlDB.SQLBoolean(pIsActive) +
                          " AND SdReservations.NoShow= " + SdlDB.SQLBoolean(false) +
                          " AND SdReservations.VenueID= " + mActiveVenue.VenueID +
                          " AND SdReservations.ReservationStatusID<>" + (int)ReservationStatusConsts.ActiveOut +
                          " AND SdReservations.ProductID IS NOT NULL " +
                          " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false) +
                          pWhereStr + pOrderByStr;

                var tmpParamList = new List<DBParam>();
                var mParam = new DBParam();
                mParam.Name = "@Date1";
                mParam.DBType = DbType.DateTime;
                mParam.Value = pDate1.Date;
                tmpParamList.Add(mParam);
                mParam = new DBParam();
                mParam.Name = "@Date2";
                mParam.DBType = DbType.DateTime;
                mParam.Value = pDate2.Date;
                tmpParamList.Add(mParam);

                DataTable QueryTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mSqlStr, tmpParamList));
                foreach (DataRow NextRow in QueryTable.Rows)
                {
                    // Only the first guest's name is written, in column 1; with no guests, column
                    // 1 stays empty but the row is still written.
                    var guests = SdlDB.DBServer.GetContactsArray(SdlDB.SQLGetId(NextRow[3]));
                    foreach (var guest in guests)  // Contact Name
                    {
                        mExcelView.setCellValue(mRow, mCol, guest.Name);
                        break;
                    }
                    // Moves to column 2 whether or not a name was written.
                    mCol++;

                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductName(SdlDB.SQLGetId(NextRow[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(SdlDB.SQLGetId(NextRow[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(NextRow[1]).ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(NextRow[2]).ToString("dd/MM/yyyy"));
                    // Remarks in column 6 shift everything after it one column right. Example:
                    // with remarks off, adults, children, status and activity fill columns 6 to 9;
                    // with remarks on, they fill columns 7 to 10.
                    if (showRemarks)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(NextRow[9]).Trim());
                    }


                    // Same rule as the guest-block layout: Convert.ToInt16 throws on DBNull, and
                    // the three child columns are summed.
                    var tmpAdults1 = Convert.ToInt16(NextRow[4]);
                    var tmpChildren1 = Convert.ToInt16(NextRow[5]) + Convert.ToInt16(NextRow[6]) + Convert.ToInt16(NextRow[7]);
                    totalAdults += tmpAdults1;
                    totalChildren += tmpChildren1;

                    mExcelView.setCellValue(mRow, mCol++, tmpAdults1);
                    mExcelView.setCellValue(mRow, mCol++, tmpChildren1);
                    // The status description comes from a cache lookup by the status ID.
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.GetReservationStatus(SdlDB.SQLGetId(NextRow[8])).Description);
                    // The last column carries the section name passed in, such as "Arrivals".
                    mExcelView.setCellValue(mRow, mCol++, activity.ToString());

                    // Advances exactly one row per reservation, unlike the guest-block layout.
                    mRow++;
                    mCol = 1;
                }
            }
            catch (Exception exc)
            {
                // Rewrapped the same way as in getHKeepingReservations, with the original
                // exception kept as InnerException.
                throw new Exception(exc.Message, exc);
            }

        }



    }
}
