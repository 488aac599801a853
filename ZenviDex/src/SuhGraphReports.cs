/*
 * Builds a spreadsheet report of accommodation statistics for the active venue over a date range,
 * grouped by one chosen criterion, with two area charts over the grouped rows. The public entry
 * point writes title and explanation rows. It then walks the lookup list that matches the chosen
 * option (business sources, reservation types, accounts, market categories, countries or pax
 * counts) and calls printSource once per group. printSource runs SQL aggregate queries for its
 * group, writes one row, and adds its values to instance totals, which printKeyStatTotals writes
 * and then clears. Every writer moves the shared mRow/mCol cursor, so each print method depends on
 * where the previous one left it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using SdlDB = JalvaVel.SdlDB;
using DorraVan;
using LanteLio;


namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// State lives in fields: the workbook, the cell cursor, the date range and filter options
    /// stored by KeyStatsOptionButtons, and the running totals of the section being printed.
    /// </summary>
    class SuhGraphReports
    {
        public enum ReportName
        {
            /// <summary>
            /// Only member; its name is also passed to the workbook constructor, and the value
            /// decides whether the explanation rows are written.
            /// </summary>
            KeyStatisticsOption = 30
        }

        /// <summary>
        /// Read once when the instance is created; only ReservationText1 is used, as the heading
        /// and group label for option 6.
        /// </summary>
        private SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// Every cell value, format and chart in the report goes through this workbook wrapper.
        /// </summary>
        private readonly DorraVan.ClosedXML mExcelView;
        /// <summary>
        /// Shared 1-based cell cursor; print methods write at mRow/mCol, advance mRow after each
        /// row and usually reset mCol to 1.
        /// </summary>
        private int mCol = 1;
        private int mRow = 1;
        /// <summary>
        /// Number of days from mStartDate to mEndDate, counting both ends, as set by getDates.
        /// </summary>
        private int mPeriod = -1;
        /// <summary>
        /// One entry per calendar day of the range; printSource queries each day separately so that
        /// stays are counted once per night.
        /// </summary>
        private DateTime[] mDateArray;
        private string mDateArrayString;
        private string mNamesCol = "A";
        private string mKeyStatsRoomCol = "B";
        private string mKeyStatsAccAmountCol = "I";
        /// <summary>
        /// Running totals for the current section; printSource adds to them and printKeyStatTotals
        /// writes them and sets them back to zero.
        /// </summary>
        private int mTotalBedNights = 0;
        private int mTotalRoomNights = 0;
        private int mTotalAdults = 0;
        private int mTotalChild1 = 0;
        private int mTotalChild2 = 0;
        private int mTotalChild3 = 0;
        private decimal mTotalStatsAmount = 0;
        private decimal mTotalReturnBN = 0;
        /// <summary>
        /// Selected product types; getSelectedParametersString reads this on every query, so it
        /// must be assigned before any print method runs.
        /// </summary>
        private FennolioProductTypeList AccProductTypes;
        /// <summary>
        /// When false, complimentary reservation types are left out of the filters.
        /// </summary>
        private bool mCheckBoxInclCompTypesChecked;
        /// <summary>
        /// When false, each group amount has accommodation tax taken off by returnAmountExclVat.
        /// </summary>
        private bool mCheckBoxIncludeVATChecked;
        private DateTime mStartDate;
        private DateTime mEndDate;
        ReportName mReportName;

        public SuhGraphReports(ReportName pReportName)
        {
            mReportName = pReportName;
            // The workbook is named after the report enum value's name.
            mExcelView = new DorraVan.ClosedXML((mReportName).ToString());
        }
        /// <summary>
        /// Entry point. pRadioChecked picks one section: 1 nationality, 2 business source, 3 pax
        /// per room, 4 Other_AccountID accounts, 5 Agent_AccountID accounts, 6 market categories, 7
        /// reservation types. Any other value leaves only the title and explanation rows. The
        /// workbook is shown at the end.
        /// </summary>
        public void KeyStatsOptionButtons(DateTime pStartDate, DateTime pEndDate, int pRadioChecked, FennolioProductTypeList pAccProductTypes, bool pCheckBoxIncludeVATChecked, bool pCheckBoxInclCompTypesChecked)
        {
            AccProductTypes = new FennolioProductTypeList();
            AccProductTypes = pAccProductTypes;
            this.mCheckBoxIncludeVATChecked = pCheckBoxIncludeVATChecked;
            this.mCheckBoxInclCompTypesChecked = pCheckBoxInclCompTypesChecked;
            mStartDate = pStartDate;
            mEndDate = pEndDate;
            int startRow = 0, endRow = 0;
            // Restart the cursor at A1 so the title block starts at the top of the sheet.
            mCol = mRow = 1;

            printEstHeaderInfo();
            printReportName("Key Operating Statistics for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));

            // Always true for an instance built with the enum's single member; the explanation
            // lines go in column A, one per row, followed by a blank row.
            if (mReportName == ReportName.KeyStatisticsOption)
            {
                mExcelView.setCellValue(mRow++, mCol, "This report generates graphs that show the statistics of room occupancy as well as accommodation value grouped by user specified criteria, between the user specified time period.");
                mExcelView.setCellValue(mRow++, mCol, "Statistics on the report includes pax information, bed nights, room nights and accommodation values per nationality.");
                mExcelView.setCellValue(mRow++, mCol, "The bed nights is calculated by the number of adults + number of children * the number of nights of the reservation.");
                mExcelView.setCellValue(mRow++, mCol, "Only those days that fall within the period selected will be calculated.");
                mExcelView.setCellValue(mRow++, mCol, "The Return Guests column gets calculated by adding the bed nights for all reservations where the main guest has visited the venue on at least one previous occasion.");
                mExcelView.setCellValue(mRow++, mCol, "The amount displayed is the accommodation total of all reservations and excludes taxes.");
                mRow++;
            }

            //generate the dates
            getDates(mStartDate, mEndDate);

            if (pRadioChecked == 1)
            {
                // Each section starts at the fixed row 64, whatever number of rows the explanation
                // above took.
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Nationality for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Nationality");
                // First detail row: the venue name, report name, timestamp, blank row and column
                // header come before it, so with mRow at 64 this is row 69.
                startRow = mRow;
                printNationality();
                printKeyStatTotals();
                // printKeyStatTotals leaves mRow two rows past the totals row, so subtracting
                // three gives the last detail row. Example: details on rows 69 to 71, totals on
                // 72, mRow ends at 74, endRow is 71. Groups with no room nights are not written,
                // so the range holds only printed rows.
                endRow = mRow - 3;
                printGraph("Nationality", startRow, endRow);
                mRow++;
                mCol = 1;
            }

            if (pRadioChecked == 2)
            {
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Business Source for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Business Source");
                startRow = mRow;
                // One row per cached business source that has room nights in the range.
                printReferal();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph("Business Source", startRow, endRow);
                mRow++;
                mCol = 1;
            }

            if (pRadioChecked == 7)
            {
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Reservation Types for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Reservation Types");
                startRow = mRow;
                // One row per cached reservation type, labelled by its code.
                printReservationType();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph("Reservation Types", startRow, endRow);
                mRow++;
                mCol = 1;
            }

            if (pRadioChecked == 3)
            {
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Reservation Adult Pax for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Reservation Adult Pax");
                startRow = mRow;
                // Groups by the sum of all four pax columns, despite the "Adult Pax" heading text.
                printReservationPax();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph("Reservation Adult Pax", startRow, endRow);
                mRow++;
                mCol = 1;
            }

            if (pRadioChecked == 4)
            {
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Booked By for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Booked By");
                startRow = mRow;
                // Groups by SdReservations.Other_AccountID, with a leading Guest row for
                // reservations where it is null.
                printBookedBy();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph("Booked By", startRow, endRow);
                mRow++;
                mCol = 1;
            }

            if (pRadioChecked == 5)
            {
                mRow = 64;
                printEstHeaderInfo();
                printReportName("Payment Responsibility for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader("Payment Responsibility");
                startRow = mRow;
                // Groups by SdReservations.Agent_AccountID, with a leading Guest row for
                // reservations where it is null.
                printPayResponsibility();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph("Payment Responsibility", startRow, endRow);
                mRow++;
                mCol = 1;
            }
            if (pRadioChecked == 6)
            {
                mRow = 64;
                printEstHeaderInfo();
                // Heading, column title and chart caption all use the venue's own trimmed
                // ReservationText1.
                printReportName(mActiveVenue.ReservationText1.Trim() + " for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));
                printStatsDetailedHeader(mActiveVenue.ReservationText1.Trim());
                startRow = mRow;
                printUserCats();
                printKeyStatTotals();
                endRow = mRow - 3;
                printGraph(mActiveVenue.ReservationText1.Trim(), startRow, endRow);
                mRow++;
                mCol = 1;
            }

            // Shown after a single section, so one call produces one grouped report.
            mExcelView.showExcel();
        }

        /*-------------------Functions for Key Stats Report-------------------*/
        private void printEstHeaderInfo()
        {
            // Writes the venue name in bold 10-point type in column A and moves down one row.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            //print the venue name
            mExcelView.setCellValue(mRow++, mCol, SdlCache.ActiveVenueName);
        }

        /// <summary>
        /// Uses three rows: the bold title, a bold generation timestamp taken from the local clock,
        /// and a blank row.
        /// </summary>
        private void printReportName(string pReportString)
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, pReportString);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
            mRow++;
        }

        private void getDates(DateTime pStartDate, DateTime pEndDate)
        {
            mDateArrayString = "";
            mStartDate = pStartDate;
            mEndDate = pEndDate;
            // Days from the day before the start to the end, so both ends count. Example: 1 to 3
            // March gives 3 minus 28 February, which is 3 days, and the array holds 1, 2 and 3
            // March.
            mPeriod = mEndDate.Date.Subtract(mStartDate.AddDays(-1).Date).Days;

            if (mPeriod >= 0)
            {
                // Zero only happens when the end date is the day before the start; a single day,
                // the start date, is then used.
                if (mPeriod == 0)
                {
                    mDateArray = new DateTime[1];
                    mDateArray[0] = mStartDate.Date;
                    mDateArrayString = mStartDate.ToString("dd/MM/yyyy");
                }
                else
                {
                    mDateArray = new DateTime[mPeriod];
                    for (int i = 0; i < mPeriod; i++)
                    {
                        mDateArray[i] = mStartDate.AddDays(i).Date;
                        // Each day is added as a quoted short date followed by a comma, e.g.
                        // '01/03/2024',.
                        mDateArrayString = mDateArrayString + "'" + mDateArray[i].ToShortDateString() + "',";
                    }
                }
            }
            //remove the last ,
            if (mDateArrayString.Length > 1)
            {
                mDateArrayString = mDateArrayString.Remove(mDateArrayString.Length - 1, 1);
            }
        }

        /// <summary>
        /// Writes the bold column header row at mRow and sets widths, alignment and formats for
        /// columns A to I, then moves the cursor to column A of the next row.
        /// </summary>
        private void printStatsDetailedHeader(string pSourceHeader)
        {
            for (int col = 1; col <= 8; col++)
            {
                mExcelView.setColFontSize(col, 8);
            }

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 25);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellFormatText(mRow, mCol);
            mExcelView.setCellValue(mRow, mCol++, pSourceHeader);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Room Nights");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Bed Nights");
            mExcelView.setColWidth(mCol, 10);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

            mExcelView.setCellValue(mRow, mCol++, "Adults");
            mExcelView.setColWidth(mCol, 10);

            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);

            // The three child columns take their captions from the venue's configured child
            // labels, each prefixed with an apostrophe.
            mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild1Text);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild2Text);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "'" + SdlCache.ActiveVenueChild3Text);
            mExcelView.setColWidth(mCol, 10);
            // Column H, Return Guests, gets text format "@".
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Return Guests");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            // Column I, Amount, is right aligned with the workbook's currency format.
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setCellValue(mRow, mCol++, "Amount");
            mRow++;
            mCol = 1;
        }

        private void printKeyStatTotals()
        {
            mCol = 2;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, mTotalRoomNights);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalBedNights);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalAdults);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild1);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild2);
            mCol++;
            mExcelView.setCellValue(mRow, mCol, mTotalChild3);
            mCol++;
            // Return bed nights are held as a decimal total even though printSource adds integer
            // values.
            mExcelView.setCellValue(mRow, mCol, mTotalReturnBN); //Return Guests
            mCol++;
            // The amount is written as text with the venue currency symbol, the same format
            // printSource uses for each group row.
            mExcelView.setCellValue(mRow, mCol, mTotalStatsAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + " ##,###0.00"));
            mCol++;

            // Zeroing here means the next section, or a second call, starts its totals from
            // nothing.
            mTotalBedNights = mTotalRoomNights = mTotalAdults = mTotalChild1 = mTotalChild2 = mTotalChild3 = 0;
            mTotalReturnBN = mTotalStatsAmount = 0;
            // Skips the totals row and one blank row; callers depend on this two-row step when
            // they compute endRow.
            mRow++;
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Adds two area charts over rows pStartRow to pEndRow, both labelled from column A: room
        /// nights from column B and accommodation value from column I. The numeric arguments fix
        /// each chart's position and size, with the second placed further down.
        /// </summary>
        private void printGraph(string pString, int pStartRow, int pEndRow)
        {
            mExcelView.CreateChart(1, 120, 475, 300, pStartRow.ToString(), pEndRow.ToString(), mNamesCol, mKeyStatsRoomCol,
            "Room Occupancy for " + mStartDate.ToString("dd MMMM yyyy") + " - " + mEndDate.ToString("dd MMMM yyyy") +
            " grouped by " + pString, DorraVan.ChartTypes.AreaChart);
            mExcelView.CreateChart(1, 400, 475, 300, pStartRow.ToString(), pEndRow.ToString(), mNamesCol, mKeyStatsAccAmountCol,
            "Accommodation Value for " + mStartDate.ToString("dd MMMM yyyy") + " - " + mEndDate.ToString("dd MMMM yyyy") +
            " grouped by " + pString, DorraVan.ChartTypes.AreaChart);
        }

        private void printReferal()
        {
            foreach (SdlReferal referal in SdlCache.Referals)
            {
                // An empty pWhere makes printSource filter on SdReservations.ReferalID equal to
                // this ID.
                printSource(false, referal.ReferalID.ToString(), "ReferalID", referal.Name, "");
            }
        }

        private void printReservationType()
        {
            foreach (SdlReservationType resType in SdlCache.ResTypes)
            {
                // Filters on SdReservations.ReservationTypeID; the row label is the type code.
                printSource(false, resType.ReservationTypeID.ToString(), "ReservationTypeID", resType.Code, "");
            }
        }

        /// <summary>
        /// Six rows for exact pax totals 0 to 5, then one catch-all row for 6 or more. The field
        /// arguments are empty because pWhere carries the whole condition.
        /// </summary>
        private void printReservationPax()
        {
            int pax = 0;
            for (; pax < 6; pax++)
            {
                printSource(false, "", "", "Pax per Room = " + pax.ToString(), " AND (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) = " + pax);
            } //using the same increment variable in the for and over loop on purpose
            // After the loop pax is 6, so the last row covers totals of 6 and above.
            printSource(false, "", "", "Pax per Room >= " + pax.ToString(), " AND (SdReservations.Adults + SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) >= " + pax);
        }

        private void printPayResponsibility()
        {
            // pFieldID and pFieldDBName are ignored here because pWhere is not empty; this Guest
            // row covers reservations with no agent account.
            printSource(false, " IS NULL ", "Agent_AccountID", "Guest", "AND SdReservations.Agent_AccountID IS NULL");
            for (int i = 0; i < SdlCache.Accounts.Count; i++)
            {
                // Accounts with ID 0 or less are skipped; each remaining account gets a row only
                // if it has room nights in the range.
                if (SdlCache.Accounts[i].mAccountID > 0)
                {
                    printSource(false, SdlCache.Accounts[i].mAccountID.ToString(), "Agent_AccountID", SdlCache.Accounts[i].mName, "");
                }
            }
        }

        private void printBookedBy()
        {
            // Same layout as printPayResponsibility but on Other_AccountID: a Guest row for null,
            // then one row per account with a positive ID.
            printSource(false, " IS NULL ", "Other_AccountID", "Guest", "AND SdReservations.Other_AccountID IS NULL");
            for (int i = 0; i < SdlCache.Accounts.Count; i++)
            {
                if (SdlCache.Accounts[i].mAccountID > 0)
                {
                    printSource(false, SdlCache.Accounts[i].mAccountID.ToString(), "Other_AccountID", SdlCache.Accounts[i].mName, "");
                }
            }
        }

        /// <summary>
        /// For each country found among overlapping reservations, collects the matching reservation
        /// IDs and prints one row filtered by that ID list, labelled with the cached country name.
        /// </summary>
        private void printNationality()
        {
            string whereStr = "";
            List<int> folios = null;
            string folioIDs = "";
            string countryName = "";
            // Distinct CountryID values of contacts with a reservation overlapping the range; an
            // empty array means no rows are printed.
            int[] countryIDs = selectDistinctCountryIDs(mStartDate, mEndDate);
            for (int i = 0; i < countryIDs.Length; i++)
            {
                folios = null;
                folioIDs = "";
                // The contacts table name comes from GetSharedTableName; the selected product and
                // complimentary filters are added here and added again inside printSource.
                whereStr = " AND " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + countryIDs[i].ToString() + getSelectedParametersString("SdReservations");
                folios = getFoliosFromRes(mStartDate, mEndDate, true, whereStr);
                if (folios != null)
                {
                    foreach (int folio in folios)
                    {
                        // Builds a comma-separated list, e.g. IDs 12 and 15 give "12,15," before
                        // the trailing comma is removed.
                        folioIDs = folioIDs + folio.ToString() + ",";
                    }
                    // A country whose reservations are all removed by the filters gives an empty
                    // list and no row.
                    if (!string.IsNullOrEmpty(folioIDs.Trim()))
                    {
                        folioIDs = folioIDs.Remove(folioIDs.Length - 1, 1);

                        // Linear search of the cached countries for the display name; the loop
                        // stops at the first match.
                        for (int j = 0; j < SdlCache.Countries.Count; j++)
                        {
                            if (countryIDs[i] == SdlCache.Countries[j].ID)
                            {
                                countryName = SdlCache.Countries[j].Name;
                                break;
                            }
                        }
                        // The reservation IDs go into an IN list, so printSource measures exactly
                        // these reservations.
                        printSource(false, "", "", countryName, " AND SdReservations.ReservationID in ( " + folioIDs + " )");
                    }
                }
            }
        }

        private void printUserCats()
        {
            // No row is printed when the market category cache is null.
            if (SdlCache.MarketCategories != null)
            {
                foreach (SdlMarketCategory category in SdlCache.MarketCategories)
                {
                    printSource(false, category.MarketCategoryID.ToString(), "MarketCategoryID", category.Name, "");
                }
            }
        }

        /// <summary>
        /// Returns the distinct country IDs of contacts with an active, non-blocked reservation at
        /// the active venue that overlaps the range; returns an empty array when none match.
        /// </summary>
        private int[] selectDistinctCountryIDs(DateTime pStartDate, DateTime pEndDate)
        {
            int itemCnt = 0;
            int[] countryIDs = new int[0];
            string strQuery = "";
            // Overlap test: the stay departs after the start date and arrives on or before the end
            // date, so a departure on the start date itself is excluded.
            string whereClause = " FROM " + SdlCache.GetSharedTableName("SdContacts") + "  INNER JOIN SdReservations ON  " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID WHERE  DateDepart > @DateArrival AND DateArrival<= @DateDepart  AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID;

            strQuery = "SELECT DISTINCT " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID " + whereClause;

            try
            {
                List<DBParam> myParamList = new List<DBParam>();
                DBParam param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                myParamList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate.Date;
                myParamList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strQuery, myParamList));

                if (myDT.Rows.Count > 0)
                {
                    // The array is sized to the row count, so each distinct ID fills one slot in
                    // query order.
                    countryIDs = new int[myDT.Rows.Count];
                }
                else
                {
                    return countryIDs;
                }
                foreach (DataRow myRow in myDT.Rows)
                {
                    countryIDs[itemCnt] = SdlDB.SQLGetId(myRow[0]);
                    itemCnt++;
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and the original exception as the inner
                // exception; the same pattern is used by every query method below.
                throw new Exception(ex.Message, ex);
            }
            return countryIDs;
        }

        /// <summary>
        /// Returns the ReservationID of each active, non-conference-room, non-no-show,
        /// non-temp-storage, non-blocked reservation at the active venue that overlaps the range
        /// and matches pWhereStr.
        /// </summary>
        private List<int> getFoliosFromRes(DateTime pStartDate, DateTime pEndDate, bool pIsActive, string pWhereStr)
        {
            List<int> myList;
            string strQuery;
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
            myList = new List<int>();
            strQuery = "SELECT ReservationID FROM SdReservations  INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON  " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID WHERE  DateDepart > @DateArrival  AND DateArrival<= @DateDepart  AND SdReservations.IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " AND SdReservations.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked + " " + pWhereStr;
            try
            {
                List<DBParam> myParamList = new List<DBParam>();
                DBParam param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                myParamList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate.Date;
                myParamList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strQuery, myParamList));
                foreach (DataRow myRow in myDT.Rows)
                {
                    myList.Add(SdlDB.SQLGetId(myRow[0]));
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return myList;
        }

        /// <summary>
        /// Measures one group and, when it has room nights, writes its row and adds it to the
        /// totals. The group is chosen either by pFieldDBName = pFieldID or, when pWhere is
        /// non-empty, by pWhere alone. Returns true only when a row was written; the callers here
        /// ignore the result.
        /// </summary>
        private bool printSource(bool pIsYearlyReport, string pFieldID, string pFieldDBName, string pFieldName, string pWhere) //pWhere: "" or " AND DateArrival>'2008/12/12 00:00:00' "
        {
            bool isResAlreadyInserted = false;
            int roomNights = 0;
            int bedNights = 0;
            int adults = 0;
            int child1 = 0;
            int child2 = 0;
            int child3 = 0;
            int returnBN = 0;
            decimal statsAmount = 0;
            DateTime currentDate;

            // Rebuilds the day list from the stored range before every group, so the group loop
            // below always uses the current dates.
            getDates(mStartDate, mEndDate);

            // Base filter shared by every query for this group: active, not no-show, not blocked,
            // active venue.
            string pWhereString = " SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID;

            if (pWhere.Length <= 0)
            {
                // The field ID is pasted into the SQL as-is, so callers pass a number or, with a
                // non-empty pWhere, a value that is never used.
                pWhereString = pWhereString + " AND SdReservations." + pFieldDBName + " = " + pFieldID + getSelectedParametersString("SdReservations");
            }
            else
            {
                pWhereString = pWhereString + " " + pWhere + getSelectedParametersString("SdReservations");
            }

            // Each day is queried with start and end set to that day, so a reservation counts once
            // for every night it is in house. Example: 2 adults and 1 child arriving 1 March and
            // leaving 3 March, range 1 to 5 March: it matches 1 and 2 March, giving 2 room nights
            // and 6 bed nights.
            for (int i = 0; i < mDateArray.Length; i++)
            {
                currentDate = mDateArray[i];
                bedNights += getPax("Adults + Child1 + Child2 + Child3", currentDate, currentDate, " WHERE " + pWhereString + " AND SdReservations.IsConference=0 AND DateDepart> @DateArrival AND DateArrival<= @DateDepart");
                roomNights += getRoomNight("SdReservations", currentDate, currentDate, true, " AND " + pWhereString + " AND SdReservations.IsConference=0 AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked);
            }
            // A group with no room nights prints nothing and adds nothing to the totals, so the
            // cursor stays on the same row.
            if (roomNights > 0)
            {
                isResAlreadyInserted = true;
                if (!pIsYearlyReport)
                {
                    // Pax columns are summed once per reservation that overlaps the whole range,
                    // not once per night, and unlike the per-day queries they do not exclude
                    // conferences.
                    adults = getPax("Adults", mStartDate, mEndDate, " WHERE " + pWhereString + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)");
                    child1 = getPax("Child1", mStartDate, mEndDate, " WHERE " + pWhereString + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)");
                    child2 = getPax("Child2", mStartDate, mEndDate, " WHERE " + pWhereString + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)");
                    child3 = getPax("Child3", mStartDate, mEndDate, " WHERE " + pWhereString + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)");
                }
                // Adults-times-nights for overlapping reservations whose contact is a return
                // guest; see getReturnBN.
                returnBN = getReturnBN(mStartDate, mEndDate, " AND " + pWhereString + " AND (DateDepart > @DateArrival AND DateArrival<= @DateDepart)");

                // Sum of the matching transactions with an effective date inside the range, taken
                // before any tax is removed.
                statsAmount = getAccomAmountSum(mStartDate, mEndDate, " AND " + pWhereString, false);

                if (!(mCheckBoxIncludeVATChecked))
                {
                    returnAmountExclVat(ref statsAmount);
                }

                // Every call in this class passes false, so the label, all nine columns and the
                // row advance are always written.
                if (!pIsYearlyReport)
                {
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol, pFieldName);
                    mCol++;
                }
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
                mExcelView.setCellValue(mRow, mCol, statsAmount.ToString(SdlCache.ActiveVenueCurrencySymbol + " ##,###0.00"));
                mCol++;
                if (!pIsYearlyReport)
                {
                    mRow++;
                }

                // Totals are added only after the row is written, so they equal the sum of the
                // printed rows.
                mTotalBedNights += bedNights;
                mTotalRoomNights += roomNights;
                if (!pIsYearlyReport)
                {
                    mTotalAdults += adults;
                    mTotalChild1 += child1;
                    mTotalChild2 += child2;
                    mTotalChild3 += child3;
                }
                mTotalStatsAmount += statsAmount;
                mTotalReturnBN = mTotalReturnBN + returnBN;
            }
            return isResAlreadyInserted;
        }

        /// <summary>
        /// Builds an extra SQL condition from the selected product types and the complimentary
        /// checkbox. Example: selected active accommodation products 5 and 7 give " AND
        /// (SdReservations.ProductID = 5 OR SdReservations.ProductID = 7)", and when complimentary
        /// types are excluded a ReservationTypeID &lt;&gt; condition follows.
        /// </summary>
        private string getSelectedParametersString(string pTableAlias)
        {
            string whereStr = "";

            if (!string.IsNullOrEmpty(pTableAlias.Trim()))
            {
                // A non-blank alias gets a trailing dot so it can be used as a column prefix.
                pTableAlias = pTableAlias + ".";
            }

            // With no types selected, or no active accommodation or conference product in a
            // selected type, the result is "ProductID IS NULL", which excludes reservations that
            // carry a product.
            if (AccProductTypes.AccProductTypes.Count > 0)
            {
                foreach (SdhProduct myProduct in SdlCache.Products)
                {
                    if (myProduct.IsActive)
                    {
                        if (SdlCache.IsAccommodation(myProduct.ProductID) || SdlCache.IsConference(myProduct.ProductID)) //Accommodation and Conference items
                        {
                            if (AccProductTypes.AccProductTypes.Contains(myProduct.ProductTypeID))
                            {
                                whereStr += pTableAlias + "ProductID = " + myProduct.ProductID + " OR ";
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(whereStr.Trim()))
            {
                // Cuts the final " OR " (four characters) before wrapping the list in brackets.
                whereStr = whereStr.Substring(0, whereStr.Length - 4);
                whereStr = " AND (" + whereStr + ")";
            }
            else
            {
                whereStr = " AND " + pTableAlias + "ProductID IS NULL";
            }

            // Because the alias has a dot by now, passing "SdTransactions" makes the contains test
            // true and skips the complimentary filter; callers in this class pass
            // "SdReservations".
            if ((!mCheckBoxInclCompTypesChecked) && (!pTableAlias.Contains("SdTransactions")))
            {
                whereStr += " AND " + pTableAlias + "ReservationTypeID <>" + (int)BelraBex.Enums.ReservationTypes.Complimentary;
            }

            return whereStr;
        }

        private int getPax(string pDBFieldName, DateTime pStartDate, DateTime pEndDate, string pWhereStr)
        {
            int retValue = 0;
            try
            {
                string query = "SELECT SUM( " + pDBFieldName + " ) FROM SdReservations (NOLOCK) " + pWhereStr;
                List<DBParam> paramList = new List<DBParam>();

                DBParam param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate.Date;
                paramList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query, paramList));

                foreach (DataRow myRow in myDT.Rows)
                {
                    if (myRow[0] != DBNull.Value)
                    {
                        // The direct cast needs the database to return an int; a SUM over integer
                        // columns does so.
                        retValue = (int)myRow[0];
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return retValue;
        }

        /// <summary>
        /// Counts reservations in pTableName that overlap the given dates and match pWhere, which
        /// must begin with " AND " because it is appended after the built-in conditions.
        /// </summary>
        private int getRoomNight(string pTableName, DateTime pStartDate, DateTime pEndDate, bool pIsActive, string pWhere)
        {
            int retValue = 0;
            string query = "";

            query = "SELECT COUNT(*)  From " + pTableName + " (NOLOCK) WHERE  DateDepart> @DateArrival AND DateArrival<= @DateDepart AND " + " IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " AND VenueID=" + SdlCache.ActiveVenueID + pWhere;

            try
            {
                List<DBParam> paramList = new List<DBParam>();

                DBParam param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate;
                paramList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query, paramList));

                foreach (DataRow myRow in myDT.Rows)
                {
                    // COUNT(*) comes back as Int32; any other type leaves the result at 0.
                    if (myRow[0].GetType() == typeof(System.Int32))
                    {
                        retValue = (int)myRow[0];
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return retValue;
        }

        /// <summary>
        /// Sums return-guest bed nights over the reservations that match the filters and overlap
        /// the range. A reservation counts only when its contact appears more than once in
        /// SxReservationContacts; otherwise it adds 0.
        /// </summary>
        private int getReturnBN(DateTime pStartDate, DateTime pEndDate, string pWhere)
        {
            int retValue = 0;
            string strQuery = "";
            // The Replace moves the caller's SdReservations conditions onto the outer alias R, so
            // they filter the reservations being counted.
            string whereClause = "WHERE R.IsActive=" + SdlDB.SQLBoolean(true) +
                " AND R.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked + " " +
                                 "AND R.VenueID=" + SdlCache.ActiveVenueID +
                                 " AND R.DateDepart > @DateArrival AND R.DateArrival <= @DateDepart " +
                                 pWhere.Replace("SdReservations.", "R.");


            // Nights inside the range per adult: fully inside uses depart minus arrive; spanning
            // the whole range uses end minus start plus one; arriving in the range uses end minus
            // arrive plus one; otherwise depart minus start. Example: range 1 to 5 March, 2 adults
            // arriving 4 March and leaving 8 March, the third case applies and gives 2 × (5 − 4 +
            // 1) = 4.
            strQuery = "SELECT CASE WHEN ((SELECT COUNT(*) FROM SxReservationContacts WHERE ContactID=(SELECT rc.ContactID FROM SdReservations AS rc (NOLOCK) WHERE rc.ReservationID=R.ReservationID)) > 1) THEN ( SELECT CASE WHEN ((@DateArrival <= y.DateArrival) AND (@DateDepart >= y.DateDepart)) THEN SUM((y.Adults) * DATEDIFF(DAY, y.DateArrival, y.DateDepart)) ELSE CASE WHEN ((@DateArrival > y.DateArrival) AND (@DateDepart < y.DateDepart)) THEN SUM((y.Adults) * (DATEDIFF(DAY, @DateArrival, @DateDepart) + 1)) ELSE CASE WHEN (@DateArrival <= y.DateArrival) THEN SUM((y.Adults) * (DATEDIFF(DAY, y.DateArrival, @DateDepart) + 1)) ELSE CASE WHEN (@DateDepart >= y.DateArrival) THEN SUM((y.Adults) * DATEDIFF(DAY, @DateArrival, y.DateDepart)) ELSE SUM((y.Adults) * DATEDIFF(DAY, y.DateArrival, y.DateDepart)) end end end end AS BedNights FROM SdReservations AS y (NOLOCK) WHERE y.ReservationID = R.ReservationID GROUP BY y.ReservationID, y.ProductID, y.DateArrival, y.DateDepart) ELSE 0 end AS ReturnBedNights FROM SdReservations AS R (NOLOCK) " + whereClause;

            try
            {
                List<DBParam> paramList = new List<DBParam>();

                DBParam param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate.Date;
                paramList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strQuery, paramList));

                foreach (DataRow myRow in myDT.Rows)
                {
                    // Each outer reservation gives one row, and the rows are added together.
                    retValue += Convert.ToInt32(myRow[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return retValue;
        }

        /// <summary>
        /// Sums Amount over non-cancelled transactions that came from a reservation, excluding
        /// service product types and ProductID 0 or 1, at the active venue. pWhereStr must start
        /// with AND and may name SdReservations columns through the join.
        /// </summary>
        public static decimal getAccomAmountSum(DateTime pStartDate, DateTime pEndDate, string pWhereStr, bool pEffectiveDate)
        {
            decimal myAmount = 0;
            string query = "";

            query = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                    " INNER JOIN SdReservations (NOLOCK) ON SdTransactions.TransferedFrom_ReservationID =SdReservations.ReservationID " +
                    " INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
                    " WHERE SdlProductTypes.ProductTypeType <> " + (int)ProductTypeTypes.Service +
                    " AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID>1 AND SdTransactions.Cancel_TransactionID IS NULL" +
                    " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID +
                    " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked + " " +
                    pWhereStr;

            // Both bounds are inclusive and bound to midnight of the given dates.
            query = query + " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";

            try
            {
                List<DBParam> paramList = new List<DBParam>();

                DBParam param = new DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                param.Value = pStartDate.Date;
                paramList.Add(param);

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate.Date;
                paramList.Add(param);
                DataTable myDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query, paramList));

                foreach (DataRow myRow in myDT.Rows)
                {
                    myAmount += SdlDB.SQLGetDecimal(myRow[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }

            return myAmount;
        }

        /// <summary>
        /// Replaces the amount with itself minus the accommodation tax that SdlCache.CalculateTax
        /// computes from the full amount.
        /// </summary>
        private void returnAmountExclVat(ref decimal pAmountInclVat)
        {
            List<TaxInfo> expTaxes = SdlCache.GetExpenseTaxInfos((int)ExpenseType.ApplyAccommodationTax);
            decimal myTotTaxes = 0;

            if (expTaxes != null)
            {
                for (int i = 0; i < expTaxes.Count; i++)
                {
                    if (expTaxes[i].mIsActive == true)
                    {
                        // Only the first entry of the tax list is used, and only when it is
                        // active; with no active first entry nothing is subtracted.
                        if (i == 0)
                        {
                            if (expTaxes[i].mIsActive)
                            {
                                myTotTaxes = SdlCache.CalculateTax(pAmountInclVat, expTaxes[i].mTaxID);
                            }
                        }
                    }
                }
            }

            pAmountInclVat -= myTotTaxes;
        }

    }
}
