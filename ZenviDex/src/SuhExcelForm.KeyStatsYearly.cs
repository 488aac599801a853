/*
 * Builds the yearly key operating statistics sheet in the form's Excel view and provides the query
 * helpers behind it. KeyStatsYearly walks twelve calendar months and, for each grouping
 * (nationality, business source, reservation type, pax per room, booked-by account and payment
 * account), writes one row per group member with room nights, bed nights and amount per month. For
 * each cell triple it sets the shared mStartDate/mEndDate and calls printSource, which runs the
 * SQL through getRNBN and getSourceDetails, writes the cells and adds into the shared mTotal*
 * accumulators. The caller copies those accumulators into per-month arrays and then resets them,
 * and printYKeyStatTotals writes the arrays as a bold totals row under each grouping.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SdlDB = JalvaVel.SdlDB;
using static BelraBex.Enums;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public partial class SuhExcelForm : JalvaVel.FormTemplate
	{
        #region Queries

        #region Key Statistics: Yearly

        /// <summary>
        /// Lays the report out top to bottom using the shared mRow/mCol cursor, so every section
        /// must leave mRow on the next free row. Each month occupies three columns (room nights,
        /// bed nights, amount) starting at column 2: month 0 uses columns 2 to 4 and month 11 uses
        /// columns 35 to 37. A month where printSource finds no room nights is filled with three
        /// zeros, so the cursor always advances by exactly three columns per month.
        /// </summary>
        private void KeyStatsYearly()
        {
            // Reused in the later sections to hold the distinct referral IDs and reservation type
            // IDs found in the period. It starts out empty.
            int[] lTotalRoomNights = new int[0];
            int[] xTotalBedNights = new int[12];
            int[] yTotalRoomNights = new int[12];
            decimal[] totalStatsAmount = new decimal[12];
            // The window is the past year ending today. The month loops below start at the month
            // containing fromDate and cover twelve whole calendar months, so the last column is
            // the month before today's month.
            var toDate = DateTime.Today;
            var fromDate = toDate.AddYears(-1);
            mCol = mRow = 1;
            printEstHeaderInfo();
            printReportName(string.Concat("Yearly Key Operating Statistics from " , fromDate.ToString("dd/MM/yyyy"),
                " to " , toDate.ToString("dd/MM/yyyy")));
            mExcelView.setCellValue(mRow, mCol, "Statistics are of past year");
            mRow++;
            mExcelView.setCellValue(mRow, mCol, "Statistics that includes pax information, bed nights, room nights and accommodation values for the user selection.");
            mRow += 2;
            mCol = 2;
            // Writes twelve month captions across the header row, each in "Mon yyyy" form. Each
            // caption is written by printMonthHeader, which is expected to advance mCol past that
            // month's columns.
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMM")+fromDate.AddMonths(i).ToString(" yyyy"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            // Clears the per-month total arrays before the section starts. Each later section
            // repeats this step so that its totals row does not include figures from the section
            // before it.
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            string whereCountryStr = "";
            List<int> selectedResIDs = null;
            string resIDsAsStr = "";
            // Only countries returned for the past-year window get a row, so nationalities with no
            // matching data in that period do not appear.
            CountryStruct[] countries = selectDistinctCountries(fromDate, toDate);
            // The section caption goes in the first column of the header row that was just
            // written, which is why it targets mRow - 1.
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Nationality");
            // The user's selection filter is built once and reused by every printSource call. This
            // stops printSource from rebuilding it for each cell.
            string selectedParametersString = getSelectedParametersString("SdReservations");
            for (int iCountry = 0; iCountry < countries.Length; iCountry++)
            {
                mCol = 1;
                mExcelView.setCellValue(mRow, 1, countries[iCountry].CountryName);
                mCol++;
                for (int m = 0; m < 12; m++)
                {
                    selectedResIDs = null;
                    resIDsAsStr = "";
                    string cancelledIDsAsStr = "";
                    // Restricts contacts to this country and appends the user's selection filter.
                    // The same string is passed to both folio lookups below.
                    whereCountryStr = " AND " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + countries[iCountry].CountryID.ToString() + selectedParametersString;
                    var selectMonth = fromDate.AddMonths(m);
                    // Only Year and Month of selectMonth are used, so the day clamping that
                    // AddMonths does (for example from the 31st into a shorter month) cannot shift
                    // the range. The end date is the last day of the month: for a February in a
                    // leap year, the start is the 1st and the end is the 29th.
                    mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                    mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                    // First lookup, with false as the last argument. Its IDs are joined into a
                    // comma-separated list such as "12,15," for the room and bed night filter.
                    selectedResIDs = getFoliosFromRes(mStartDate, mEndDate, true, whereCountryStr, false);
                    if (selectedResIDs.Count > 0)
                    {
                        foreach (int i in selectedResIDs)
                        {
                            resIDsAsStr += i + ",";
                        };
                    }

                    // Second lookup, with true as the last argument. Its IDs become the list that
                    // printSource uses only for the amount query (pAmountWhere).
                    selectedResIDs = getFoliosFromRes(mStartDate, mEndDate, true, whereCountryStr, true);
                    if (selectedResIDs.Count > 0)
                    {
                        foreach (int i in selectedResIDs)
                            cancelledIDsAsStr += i + ",";
                    }
                    // Both ID lists must be non-empty to query this cell. If either one is empty,
                    // the month is written as three zeros, which also avoids building an empty "in
                    // ( )" clause.
                    if (!string.IsNullOrEmpty(resIDsAsStr.Trim()) && !string.IsNullOrEmpty(cancelledIDsAsStr.Trim()))
                    {
                        // Drops the trailing comma so that "12,15," becomes "12,15" and is valid
                        // inside the SQL IN list.
                        resIDsAsStr = resIDsAsStr.Remove(resIDsAsStr.Length - 1, 1);
                        cancelledIDsAsStr = cancelledIDsAsStr.Remove(cancelledIDsAsStr.Length - 1, 1);
                        if (!printSource(true, "", "", countries[iCountry].CountryName, " AND SdReservations.ReservationID in ( " + resIDsAsStr + " )",
                                " AND SdReservations.ReservationID in ( " + cancelledIDsAsStr + " )", selectedParametersString))
                        {
                            for (int iFill = 0; iFill < 3; iFill++)
                            {
                                mExcelView.setCellValue(mRow, mCol,0);
                                mCol += 1;
                            }
                        }
                        // Moves this cell's figures from the shared accumulators into the month
                        // totals and resets them. If printSource found nothing, the accumulators
                        // are still zero, so adding them is harmless.
                        xTotalBedNights[m] += mTotalBedNights;
                        yTotalRoomNights[m] += mTotalRoomNights;
                        totalStatsAmount[m] += mTotalStatsAmount;
                        mTotalRoomNights = mTotalBedNights = 0;
                        mTotalStatsAmount = 0;
                    }
                    else
                    {
                        for (int iFill = 0; iFill < 3; iFill++)
                        {
                            mExcelView.setCellValue(mRow, mCol, 0);
                            mCol += 1;
                        }
                    }
                }
                mRow++;
            }
            // Writes the nationality totals row at the current mRow. The following mRow += 2
            // leaves one blank row before the next section header.
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);
            mRow += 2;
            //Business Source
            mCol = 2;
            // From this section on, the month captions use the full month name with no year.
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMMM"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            // Distinct referral IDs that occur in the window. A cached referral only gets a row if
            // its ID is in this set, and no rows are written when the lookup returns null.
            lTotalRoomNights = getDistinctIDs(fromDate, toDate, "SdReservations.ReferalID");
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Business Source");
            foreach (SdlReferal sdlReferals in SdlCache.Referals)
            {
                if (lTotalRoomNights != null && lTotalRoomNights.Contains(sdlReferals.ReferalID))
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, 1, sdlReferals.Name);
                    mCol++;
                    for (int m = 0; m < 12; m++)
                    {
                        DateTime selectMonth = fromDate.AddMonths(m);
                        mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                        mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                        // Passes an empty pWhere, so printSource builds the filter
                        // "SdReservations.ReferalID = <id>" from the field name and ID. It also
                        // passes an empty pAmountWhere, so the amount query uses that same filter.
                        if (!printSource(true, sdlReferals.ReferalID.ToString(), "ReferalID", sdlReferals.Name, "", "", selectedParametersString))
                        {
                            for (int iFill = 0; iFill < 3; iFill++)
                            {
                                mExcelView.setCellValue(mRow, mCol,0);
                                mCol += 1;
                            }
                        }
                        xTotalBedNights[m] += mTotalBedNights;
                        yTotalRoomNights[m] += mTotalRoomNights;
                        totalStatsAmount[m] += mTotalStatsAmount;
                        mTotalRoomNights = mTotalBedNights = 0;
                        mTotalStatsAmount = 0;
                    }
                    mRow++;
                }
            }
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);

            mRow += 2;
            //reservation Type
            mCol = 2;
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMMM"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            // Same pattern as business source, but keyed on ReservationTypeID. Each row is
            // labelled with the type's Code.
            lTotalRoomNights = getDistinctIDs(fromDate, toDate, "SdReservations.ReservationTypeID");
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Reservation Type");
            foreach (SdlReservationType reservationType in SdlCache.ResTypes)
            {
                if (lTotalRoomNights != null && lTotalRoomNights.Contains(reservationType.ReservationTypeID))
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, 1, reservationType.Code);
                    mCol++;
                    for (int m = 0; m < 12; m++)
                    {
                        DateTime selectMonth = fromDate.AddMonths(m);
                        mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                        mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                        if (!printSource(true, reservationType.ReservationTypeID.ToString(), "ReservationTypeID", reservationType.Code, "", "", selectedParametersString))
                        {
                            for (int iFill = 0; iFill < 3; iFill++)
                            {
                                mExcelView.setCellValue(mRow, mCol, 0);
                                mCol += 1;
                            }
                        }
                        xTotalBedNights[m] += mTotalBedNights;
                        yTotalRoomNights[m] += mTotalRoomNights;
                        totalStatsAmount[m] += mTotalStatsAmount;
                        mTotalRoomNights = mTotalBedNights = 0;
                        mTotalStatsAmount = 0;
                    }
                    mRow++;
                }
            }
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);
            mRow += 2;
            //Reservation Pax
            mCol = 2;
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMMM"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Reservation Pax");
            // Writes one row for each total pax per room from 0 to 5. A final row after the loop
            // catches reservations with 6 or more.
            for (int i = 0; i < 6; i++)
            {
                mCol = 1;
                mExcelView.setCellValue(mRow, 1, "Pax per Room  = " + i);
                mCol++;
                for (int m = 0; m < 12; m++)
                {
                    DateTime selectMonth = fromDate.AddMonths(m);
                    mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                    mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                    // Total pax is Adults + Child1 + Child2 + Child3. The same condition is passed
                    // as both pWhere and pAmountWhere, so the nights and the amount are filtered
                    // the same way.
                    string paxMonthStr = " AND (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)" +
                                         "  = " + i;
                    if (!printSource(true, "", "", "Pax per Room  = " + i, paxMonthStr, paxMonthStr, selectedParametersString))
                    {
                        for (int iFill = 0; iFill < 3; iFill++)
                        {
                            mExcelView.setCellValue(mRow, mCol,0);
                            mCol += 1;
                        }
                    }
                    xTotalBedNights[m] += mTotalBedNights;
                    yTotalRoomNights[m] += mTotalRoomNights;
                    totalStatsAmount[m] += mTotalStatsAmount;
                    mTotalRoomNights = mTotalBedNights = 0;
                    mTotalStatsAmount = 0;
                }
                mRow++;
            }
            mCol = 1;
            mExcelView.setCellValue(mRow, 1, "Pax per Room  >= 6");
            mCol++;

            // Catch-all row for reservations with six or more pax. It follows the same month
            // pattern, and mRow is advanced after it before the totals row.
            for (int m = 0; m < 12; m++)
            {
                DateTime selectMonth = fromDate.AddMonths(m);
                mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                string paxMonthStr = " AND (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3)" +
                                     " >= 6";
                if (!printSource(true, "", "", "Pax per Room >= 6", paxMonthStr, paxMonthStr, selectedParametersString))
                {
                    for (int iFill = 0; iFill < 3; iFill++)
                    {
                        mExcelView.setCellValue(mRow, mCol, 0);
                        mCol += 1;
                    }
                }
                xTotalBedNights[m] += mTotalBedNights;
                yTotalRoomNights[m] += mTotalRoomNights;
                totalStatsAmount[m] += mTotalStatsAmount;
                mTotalRoomNights = mTotalBedNights = 0;
                mTotalStatsAmount = 0;
            }
            mRow++;
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);
            mRow += 2;
            mCol = 2;
            //Booked By
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMMM"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            // The first row of this section counts reservations that have no Other_AccountID. It
            // is labelled "Guest" and uses an explicit IS NULL filter passed as pWhere.
            mCol = 1;
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Booked By");
            mExcelView.setCellValue(mRow, 1, "Guest");
            mCol++;
            for (int m = 0; m < 12; m++)
            {
                DateTime selectMonth = fromDate.AddMonths(m);
                mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                // Because pWhere is non-empty, printSource uses it and does not build the filter
                // from the " IS NULL " field ID. The field ID is still passed through to the
                // account number lookup.
                if (!printSource(true, " IS NULL ", "Other_AccountID", "Guest", "AND SdReservations.Other_AccountID IS NULL",
                        "AND SdReservations.Other_AccountID IS NULL", selectedParametersString))
                {
                    for (int iFill = 0; iFill < 3; iFill++)
                    {
                        mExcelView.setCellValue(mRow, mCol, 0);
                        mCol += 1;
                    }
                }
                xTotalBedNights[m] += mTotalBedNights;
                yTotalRoomNights[m] += mTotalRoomNights;
                totalStatsAmount[m] += mTotalStatsAmount;
                mTotalRoomNights = mTotalBedNights = 0;
                mTotalStatsAmount = 0;
            }
            mRow++;
            // Writes a row for each cached account with a positive ID, filtered by Other_AccountID
            // equal to that ID. Accounts with an ID of zero or less are skipped.
            for (int acc = 0; acc < SdlCache.Accounts.Count; acc++)
            {
                if (SdlCache.Accounts[acc].mAccountID > 0)
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, 1, SdlCache.Accounts[acc].mName);
                    mCol++;
                    for (int m = 0; m < 12; m++)
                    {
                        DateTime selectMonth = fromDate.AddMonths(m);
                        mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                        mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                        if (!printSource(true, SdlCache.Accounts[acc].mAccountID.ToString(), "Other_AccountID", SdlCache.Accounts[acc].mName,
                                "", "", selectedParametersString))
                        {
                            for (int iFill = 0; iFill < 3; iFill++)
                            {
                                mExcelView.setCellValue(mRow, mCol,0);
                                mCol += 1;
                            }
                        }
                        xTotalBedNights[m] += mTotalBedNights;
                        yTotalRoomNights[m] += mTotalRoomNights;
                        totalStatsAmount[m] += mTotalStatsAmount;
                        mTotalRoomNights = mTotalBedNights = 0;
                        mTotalStatsAmount = 0;
                    }
                    mRow++;
                }
            }
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);
            mRow += 2;
            mCol = 2;
            //Payment Responsibility
            for (int i = 0; i < 12; i++)
                printMonthHeader(fromDate.AddMonths(i).ToString("MMMM"));
            mRow++;
            mCol = 2;
            printYearlyStatsHeader();
            mRow++;
            for (int m = 0; m < 12; m++)
            {
                xTotalBedNights[m] = yTotalRoomNights[m] = 0;
                totalStatsAmount[m] = 0;
            }
            // Mirrors the booked-by section, but keyed on Agent_AccountID. It starts with a Guest
            // row for reservations where that column is null.
            mCol = 1;
            mExcelView.setRowFontBold(mRow - 1);
            mExcelView.setCellValue(mRow - 1, 1, "Payment Responsibility");
            mExcelView.setCellValue(mRow, 1, "Guest");
            mCol++;
            for (int m = 0; m < 12; m++)
            {
                DateTime selectMonth = fromDate.AddMonths(m);
                mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                if (!printSource(true, " IS NULL ", "Agent_AccountID", "Guest", "AND SdReservations.Agent_AccountID IS NULL",
                        "AND SdReservations.Agent_AccountID IS NULL", selectedParametersString))
                {
                    for (int iFill = 0; iFill < 3; iFill++)
                    {
                        mExcelView.setCellValue(mRow, mCol, 0);
                        mCol += 1;
                    }
                }
                xTotalBedNights[m] += mTotalBedNights;
                yTotalRoomNights[m] += mTotalRoomNights;
                totalStatsAmount[m] += mTotalStatsAmount;
                mTotalRoomNights = mTotalBedNights = 0;
                mTotalStatsAmount = 0;
            }
            mRow++;
            // Writes one row per cached account with a positive ID, filtered on Agent_AccountID.
            for (int acc = 0; acc < SdlCache.Accounts.Count; acc++)
            {
                if (SdlCache.Accounts[acc].mAccountID > 0)
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, 1, SdlCache.Accounts[acc].mName);
                    mCol++;
                    for (int m = 0; m < 12; m++)
                    {
                        DateTime selectMonth = fromDate.AddMonths(m);
                        mStartDate = new DateTime(selectMonth.Year, selectMonth.Month, 1);
                        mEndDate = new DateTime(selectMonth.Year, selectMonth.Month, 1).AddMonths(1).AddDays(-1);
                        if (!printSource(true, SdlCache.Accounts[acc].mAccountID.ToString(), "Agent_AccountID", SdlCache.Accounts[acc].mName,
                                "", "", selectedParametersString))
                        {
                            for (int iFill = 0; iFill < 3; iFill++)
                            {
                                mExcelView.setCellValue(mRow, mCol,0);
                                mCol += 1;
                            }
                        }
                        xTotalBedNights[m] += mTotalBedNights;
                        yTotalRoomNights[m] += mTotalRoomNights;
                        totalStatsAmount[m] += mTotalStatsAmount;
                        mTotalRoomNights = mTotalBedNights = 0;
                        mTotalStatsAmount = 0;
                    }
                    mRow++;
                }
            }
            printYKeyStatTotals(xTotalBedNights, yTotalRoomNights, totalStatsAmount);




        }


        #endregion //Key Statistics: Yearly
        /// <summary>
        /// Writes a bold "Totals" row at mRow from the three per-month arrays, which must each hold
        /// at least 12 entries. It writes room nights, then bed nights, then amount for each month,
        /// which is the same column order printSource uses, even though the parameters are in the
        /// order bed, room, amount. It leaves mCol past the last month and does not advance mRow.
        /// </summary>
        private void printYKeyStatTotals(int[] pTotalBedNights, int[] pTotalRoomNights, decimal[] pTotalStatsAmount)
        {
            mCol = 1;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Totals");
            mCol = 2;
            for (int yTotaling = 0; yTotaling < 12; yTotaling++)
            {
                mExcelView.setCellValue(mRow, mCol, pTotalRoomNights[yTotaling]);
                mCol += 1;
                mExcelView.setCellValue(mRow, mCol, pTotalBedNights[yTotaling]);
                mCol += 1;
                mExcelView.setCellValue(mRow, mCol, pTotalStatsAmount[yTotaling]);
                mCol += 1;
            }
        }
        /// <summary>
        /// Queries one report cell group for the period in mStartDate..mEndDate, writes it at the
        /// cursor and adds the results to the shared mTotal* accumulators. It returns true only
        /// when room nights are above zero. On false it writes nothing and leaves mCol unchanged,
        /// so the caller must fill the gap. When pIsYearlyReport is true it writes only room
        /// nights, bed nights and amount on the current row. Otherwise it writes a labelled row
        /// that includes the pax columns and moves to the next row.
        /// </summary>
        private bool printSource(bool pIsYearlyReport, string pFieldID, string pFieldDBName, string pFieldName, string pWhere,
            string pAmountWhere, string pSelectedParametersString = "")
        {
            bool printBool = false;
            int roomNights = 0, bedNights = 0, adults = 0, child1 = 0, child2 = 0, child3 = 0, returnBN = 0;
            decimal amount = 0;
            getDates(mStartDate, mEndDate);

            // Base filter for every query: active, not a no-show, not cancelled, and in the active
            // venue.
            string resWhereStr = " SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) +
                                 " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() +
                                 " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString();
            // Uses the caller's selection filter when one is given and builds it otherwise. An
            // empty string therefore always means the current selection is applied.
            string lParams = (string.IsNullOrEmpty(pSelectedParametersString) ? getSelectedParametersString("SdReservations") : pSelectedParametersString);
            // The amount filter is built from the base conditions plus pAmountWhere. It is used
            // instead of the nights filter only when pAmountWhere is non-empty.
            string amountWhereStr = resWhereStr + " " + pAmountWhere + lParams;
            // A non-empty pWhere replaces the generic field match. Otherwise the filter becomes
            // "SdReservations.<pFieldDBName> = <pFieldID>", so pFieldDBName and pFieldID must then
            // be a real column name and a value.
            if (pWhere.Length > 0)
            {
                resWhereStr += " " + pWhere + lParams;
            }
            else
            {
                resWhereStr += " AND SdReservations." + pFieldDBName + " = " + pFieldID + lParams;
            }
            // Room and bed nights decide whether anything is written. Amount and pax are only
            // queried when at least one room night exists.
            getRNBN(resWhereStr, out bedNights, out roomNights);
            if (roomNights > 0)
            {
                printBool = true;
                // Each filter is prefixed because getSourceDetails places the first two after an
                // existing condition and uses the third as a complete WHERE clause. The overlap
                // test keeps reservations whose stay overlaps the month, bound to the
                // @DateArrival/@DateDepart parameters.
                getSourceDetails(" AND " + (pAmountWhere.Length > 0 ? amountWhereStr : resWhereStr),
                        " AND " + resWhereStr + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)",
                    "WHERE " + resWhereStr + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)", pIsYearlyReport, out adults, out child1,
                     out child2, out child3, out returnBN, out amount);
                // Amounts come back including VAT. When the checkbox is cleared, the amount is
                // reduced in place.
                if (!checkBoxIncludeVAT.Checked)
                    returnAmountExclVat(ref amount);
                if (!pIsYearlyReport)
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol, pFieldName);
                    mCol++;
                }
                // The account columns get a text-formatted cell holding the account number, and
                // other fields get an empty cell. In the yearly report mCol is not advanced
                // afterwards, so the room nights value written next replaces that cell.
                if (pFieldDBName == "Other_AccountID" || pFieldDBName == "Agent_AccountID")
                {
                    mExcelView.setCellFormatText(mRow, mCol);
                    mExcelView.setCellValue(mRow, mCol, getAccountNumber(pFieldID));
                }
                else
                {
                    mExcelView.setCellValue(mRow, mCol, string.Empty);
                }
                if (mReportName != ReportName.KeyStatisticsYearly)
                    mCol++;
                mExcelView.setCellValue(mRow, mCol, roomNights);
                mCol++;
                mExcelView.setCellValue(mRow, mCol, bedNights);
                mCol++;
                if (!pIsYearlyReport)
                {
                    mExcelView.setCellValue(mRow, mCol, adults);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, child1);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, child2);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, child3);
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, returnBN);
                    mCol++;
                }
                mExcelView.setCellValue(mRow, mCol, amount);
                mCol++;
                if (!pIsYearlyReport)
                    mRow++;

                // Room nights, bed nights, amount and return bed nights always accumulate. The pax
                // counts only accumulate outside the yearly report, because they are left at zero
                // there.
                mTotalBedNights += bedNights;
                mTotalRoomNights += roomNights;
                if (!pIsYearlyReport)
                {
                    mTotalAdults += adults;
                    mTotalChild1 += child1;
                    mTotalChild2 += child2;
                    mTotalChild3 += child3;
                }
                mTotalStatsAmount += amount;
                mTotalReturnBN += returnBN;
            }
            return printBool;
        }

        /// <summary>
        /// Counts nights day by day across mStartDate..mEndDate. For each day, bed nights add the
        /// summed pax of stays covering that day, and room nights add the count of those stays.
        /// Conference reservations are excluded.
        /// </summary>
        private void getRNBN(string pWhereStr, out int bedNights, out int roomNights)
        {
            roomNights = bedNights = 0;
            try
            {
                var parameters = new List<DBParam>();
                DBParam param;
                param = new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = mStartDate.Date };
                parameters.Add(param);
                param = new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = mEndDate.Date };
                parameters.Add(param);
                // The range is processed in chunks of at most 101 days so that each recursive date
                // CTE stays within SQL Server's default recursion limit of 100. After a chunk,
                // @Date jumps to the day after @ToDate, and @ToDate becomes the earlier of @Date +
                // 100 days and @EndDate.
                string strSQL = "DECLARE @Date AS DATETIME; SET @Date = @StartDate; " +
                "DECLARE @ToDate AS DATETIME;" +
                "IF(@EndDate > DATEADD(DAY, 100, @StartDate)) set @ToDate = DATEADD(DAY, 100, @StartDate); ELSE set @ToDate = @EndDate;" +
                "WHILE(@Date <= @EndDate) BEGIN; WITH mycte AS (\t" +
                "SELECT CAST(@Date AS DATETIME) DateValue " +
                "UNION ALL " +
                "SELECT " +
                "DATEADD(DAY,1,DateValue) " +
                "FROM mycte " +
                "WHERE " +
                "DATEADD(DAY,1,DateValue) <= @ToDate) SELECT " +
                "(SELECT SUM( Adults + Child1 + Child2 + Child3 ) FROM SdReservations WITH (NOLOCK)" +
                    " WHERE " + pWhereStr + " AND SdReservations.IsConference=" +
                SdlDB.SQLBoolean(false) + " AND DateDepart> DateValue AND DateArrival<= DateValue)," +
                "(SELECT COUNT(*)  From SdReservations WITH (NOLOCK)" +
                   " WHERE  DateDepart> DateValue AND DateArrival<= DateValue AND " +
                      " IsActive=" + SdlDB.SQLBoolean(true) +
                      " AND NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " AND VenueID=" + SdlCache.ActiveVenueID.ToString() +
                      " AND " + pWhereStr + " AND SdReservations.IsConference=" + SdlDB.SQLBoolean(false) +
                " AND SdReservations.ReservationStatusID <> " + ((int)ReservationStatus.Cancelled).ToString() + ") FROM mycte; SET @Date = (@ToDate + 1); IF(@EndDate > DATEADD(DAY, 100, @Date)) set @ToDate = DATEADD(DAY, 100, @Date); ELSE set @ToDate = @EndDate; END;";
                // Each WHILE pass returns its own result set, so the data set can hold several
                // tables. Every row of every table is summed, and NULL sums on empty days count as
                // zero.
                DataSet ds = SdlDB.DBServer.GetDataSet2(strSQL, parameters);
                if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                {
                    foreach (DataTable dataTable in ds.Tables)
                    {
                        foreach (DataRow dataRow in dataTable.Rows)
                        {
                            bedNights = bedNights + ((dataRow[0] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[0]));
                            roomNights = roomNights + ((dataRow[1] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[1]));
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Runs one query whose first column is the accommodation amount and whose second is the
        /// return bed nights. When not yearly, four more columns give the summed Adults, Child1,
        /// Child2 and Child3. Each value is read by column position, so the SELECT order must match
        /// the reads below. NULL results count as zero, and all outputs are zero when no row is
        /// returned.
        /// </summary>
        private void getSourceDetails(string paccomAmountSumWhereStr, string pReturnBNWhere,
            string pPaxAllWhere, bool pIsYearlyReport, out int pAdults, out int pChild1, out int pChild2,
            out int pChild3, out int pReturnBN, out decimal pAmount)
        {
            pAdults = pChild1 = pChild2 = pChild3 = pReturnBN = 0;
            pAmount = 0;
            string accSqlStr = getAccomAmountSumSQLStr(mStartDate, mEndDate, paccomAmountSumWhereStr, false);
            string retBNSQLStr = getReturnBNSQLStr(pReturnBNWhere);
            getPaxAllSQLStr(pPaxAllWhere);
            try
            {
                var parameters = new List<DBParam>();
                DBParam param;
                // The same month bounds are bound under two pairs of names. The amount SQL and the
                // overlap filters use different parameter names, so both pairs are supplied.
                param = new DBParam { Name = "@DateArrival", DBType = DbType.DateTime, Value = mStartDate.Date };
                parameters.Add(param);
                param = new DBParam { Name = "@DateDepart", DBType = DbType.DateTime, Value = mEndDate.Date };
                parameters.Add(param);
                param = new DBParam { Name = "@StartDate", DBType = DbType.DateTime, Value = mStartDate.Date };
                parameters.Add(param);
                param = new DBParam { Name = "@EndDate", DBType = DbType.DateTime, Value = mEndDate.Date };
                parameters.Add(param);

                string strSQL = "Select (" + accSqlStr + ")," +
                                "(" + retBNSQLStr + ")";
                if (!pIsYearlyReport)
                {
                    strSQL += ",(SELECT SUM(Adults) FROM SdReservations WITH (NOLOCK) " + pPaxAllWhere +
                              "),(SELECT SUM(Child1) FROM SdReservations WITH (NOLOCK) " + pPaxAllWhere +
                              "),(SELECT SUM(Child2) FROM SdReservations WITH (NOLOCK) " + pPaxAllWhere +
                              "),(SELECT SUM(Child3) FROM SdReservations WITH (NOLOCK) " + pPaxAllWhere + ")";
                }
                DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL, parameters));
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    pAmount = pAmount + ((dataRow[0] == DBNull.Value) ? 0 : SdlDB.SQLGetDecimal(dataRow[0]));
                    pReturnBN = pReturnBN + ((dataRow[1] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[1]));
                    if (!pIsYearlyReport)
                    {
                        pAdults = pAdults + ((dataRow[2] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[2]));
                        pChild1 = pChild1 + ((dataRow[3] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[3]));
                        pChild2 = pChild2 + ((dataRow[4] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[4]));
                        pChild3 = pChild3 + ((dataRow[5] == DBNull.Value) ? 0 : Convert.ToInt32(dataRow[5]));
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        private int getReturnBN(DateTime pStartDate, DateTime pEndDate, string pWhere)
        {
            int returnBN = 0;
            string returnBNSQLStr = getReturnBNSQLStr(pWhere);
            try
            {
                var parameters = new List<DBParam>();
                DBParam param;
                param = new DBParam { Name = "@DateArrival", DBType = DbType.DateTime, Value = pStartDate.Date };
                parameters.Add(param);
                param = new DBParam { Name = "@DateDepart", DBType = DbType.DateTime, Value = pEndDate.Date };
                parameters.Add(param);
                DataTable dataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(returnBNSQLStr, parameters));
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    returnBN = returnBN + Convert.ToInt32(dataRow[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return returnBN;
        }


        #endregion //Queries

    }
}
