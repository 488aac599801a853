/*
 * Builds a pax list report in the shared spreadsheet view mExcelView as two tables, accommodation
 * then conference, each with one row per date between mStartDate and mEndDate. Every row holds
 * four blocks of counts: arrivals, stay-overs, departures and in-house. Each block has a rooms
 * column, an adults column and up to three child columns, and a child column appears only where
 * hasChild accepts the venue's child label from SdlCache. Accommodation counts come from getRooms
 * and getPax; conference counts come from getRooms with a true third argument and from getConfPax,
 * and people counts are filtered by SQL conditions on DateArrival and DateDepart. The method moves
 * the shared cursors mRow and mCol as it writes, starting at whatever row mRow holds on entry and
 * leaving mRow on the conference totals row.
 */
using System.Windows.Forms;
using SharedUtils;
using Newtonsoft.Json;
using System.Data.SqlClient;
using System.Collections.Concurrent;

using JalvaVel;
using DorraVan;

namespace ZenviDex {
    public partial class SuhReservations : JalvaVel.FormTemplate {


        #region " Functions " 


        /// <summary>
        /// Writes both tables and then formats the count columns. With k child columns enabled,
        /// each block is 2 + k columns wide and is followed by one blank column, so the blocks
        /// start at columns 2, 5 + k, 8 + 2k and 11 + 3k, and column 1 holds the date. For example,
        /// with k = 1 the blocks start at columns 2, 6, 10 and 14, and the In-House block ends at
        /// column 16. The title, header, data and totals rows of both tables all follow this
        /// layout, so a change to one block's columns must be made in every one of those rows.
        /// </summary>
        private void PaxList()
        {
            // Counts for the block being written on the current date. They are zeroed before each
            // block, so a child count whose column is off stays 0 and is neither written nor
            // added.
            int Pax = 0;
            int Adults = 0;
            int Child1 = 0;
            int Child2 = 0;
            int Child3 = 0;

            // Running totals for the Arrivals block, added in the first block of each data row and
            // written on the Totals row.
            int TotPax = 0;
            int TotAdults = 0;
            int TotChild1 = 0;
            int TotChild2 = 0;
            int TotChild3 = 0;

            // Stay-over totals, added in the second block of each data row.
            int STotPax=0;
            int STotAdults=0;
            int STotChild1=0;
            int STotChild2=0;
            int STotChild3=0;

            // Departure totals, added in the third block of each data row.
            int DTotPax = 0;
            int DTotAdults = 0;
            int DTotChild1 = 0;
            int DTotChild2 = 0;
            int DTotChild3 = 0;

            // In-house totals, added in the fourth block of each data row.
            int ITotPax = 0;
            int ITotAdults = 0;
            int ITotChild1 = 0;
            int ITotChild2 = 0;
            int ITotChild3 = 0;

            mExcelView.setPageOrientation(false);
            // Condition passed to getPax for arrivals: with both bounds on @Date, it matches
            // reservations whose DateArrival equals that date.
            string sArriveSql = " DateArrival>=@Date AND DateArrival<=@Date";
            // Stay-overs: arrived strictly before the date and departing strictly after it, so
            // neither the arrival day nor the departure day counts.
            string sStayoverSql = " DateDepart>@Date AND DateArrival<@Date";
            // Departures: DateDepart equal to the date.
            string sDepartSql = " DateDepart>=@Date AND DateDepart<=@Date";
            // In-house: arrived on or before the date and not yet departed, so every match is
            // either an arrival or a stay-over on that date. For a stay arriving on the 3rd and
            // departing on the 5th, the 3rd counts as arrival and in-house, the 4th as stay-over
            // and in-house, and the 5th only as departure.
            string sInHouseSql = "  DateArrival<=@Date AND DateDepart>@Date";

            // Column 1 holds the dates and the group titles, so it gets its own width, alignment
            // and date format here; columns from 2 onwards are formatted by the final loop.
            mCol = 1;
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // The title row is whatever row mRow points to on entry.
            mExcelView.setRowFontBold(mRow);
            // Uses the literal 1, which is the same column mCol points to here.
            mExcelView.setColFormat(1, "dd/MM/yyyy");


            //' TITLES

            mExcelView.setCellValue(mRow, mCol++, "Accommodation");
            // Each group label sits above its block's Rooms column, so Arrivals goes in column 2.
            mExcelView.setCellValue(mRow, mCol++, "Arrivals");
            // Steps over the Adults column of the block.
            mCol++;
            // Steps over each child column that the header and data rows will show. The three
            // tests run in the same order as in those rows, which keeps the labels aligned.
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            // Steps over the blank separator column, so StayOvers lands at column 5 + k.
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, "StayOvers");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            mCol++;
            // Departures lands at column 8 + 2k.
            mExcelView.setCellValue(mRow, mCol++, "Departures");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            mCol++;
            // In-House lands at column 11 + 3k. The post-increment writes on the title row and
            // then moves mRow to the header row.
            mExcelView.setCellValue(mRow++, mCol++, "In-House");
            // These increments only move mCol, which is reset to 1 before the header row, so they
            // write nothing.
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }




            mCol = 1;
            // The header row is set bold and passed to setRowFormatText before any label is
            // written.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFormatText(mRow);


            // Column 1 header; the data rows put each date's text here.
            mExcelView.setCellValue(mRow, mCol++, "Date");
            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                // Child columns are headed with the venue's own child label text.
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }
            // Blank column between blocks, matching the gap left in the title row.
            mCol++; //Skip column

            // Stay-over block headers, starting at column 5 + k.
            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }
            mCol++;//Skip column

            // Departure block headers, starting at column 8 + 2k.
            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }

            mCol++; //Skip column


            // In-house block headers, starting at column 11 + 3k.
            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }

            // First data row.
            mRow++;

            // getDates is called with the report bounds, and mDateArray is read next. When
            // mDateArray is null the loop is skipped, and the Totals row below still prints with
            // every total at 0.
            getDates(mStartDate, mEndDate);
            if (!(mDateArray == null))
            {
                // One spreadsheet row per date, in array order. The bound Length - 1 with <=
                // covers every element, and an empty array gives no rows.
                for (int loopDate = 0; loopDate <= mDateArray.Length - 1; loopDate++)
                {
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    // Rooms come from getRooms with a RoomType, not from the SQL conditions above.
                    // People counts come from getPax, given a column name and the matching
                    // condition.
                    Pax = getRooms(mDateArray[loopDate], RoomType.Arrive);
                    Adults = getPax("Adults", sArriveSql, mDateArray[loopDate]);
                    // Child counts are fetched only when their column is shown. Each table
                    // therefore makes 4 getRooms calls and 4 × (1 + k) people queries per date;
                    // with k = 3 that is 20 calls per date per table.
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getPax("Child1", sArriveSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getPax("Child2", sArriveSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getPax("Child3", sArriveSql, mDateArray[loopDate]);
                    }

                    // Each data row restarts at column 1.
                    mCol = 1;

                    // The date is written as its ToString text into the column set up with the
                    // date format.
                    mExcelView.setCellValue(mRow, mCol++, mDateArray[loopDate].ToString());
                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // Skips the separator so the stay-over block starts at column 5 + k.
                    mCol++;
                    // Totals add only the columns that are shown, using the same tests as the
                    // cells.
                    TotPax = TotPax + Pax;
                    TotAdults = TotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        TotChild1 = TotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        TotChild2 = TotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        TotChild3 = TotChild3 + Child3;
                    }



                    // Stay-over block, continuing from the column the previous skip left; mCol is
                    // not reset between blocks.
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.StayOver);
                    Adults = getPax("Adults", sStayoverSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getPax("Child1", sStayoverSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getPax("Child2", sStayoverSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getPax("Child3", sStayoverSql, mDateArray[loopDate]);
                    }

                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    mCol++;
                    // Stay-over totals for the second block.
                    STotPax = STotPax + Pax;
                    STotAdults = STotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        STotChild1 = STotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        STotChild2 = STotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        STotChild3 = STotChild3 + Child3;
                    }
                    // Departure block, starting at column 8 + 2k.
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.Depart);
                    Adults = getPax("Adults", sDepartSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getPax("Child1", sDepartSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getPax("Child2", sDepartSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getPax("Child3", sDepartSql, mDateArray[loopDate]);
                    }

                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    mCol++;
                    DTotPax = DTotPax + Pax;
                    DTotAdults = DTotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        DTotChild1 = DTotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        DTotChild2 = DTotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        DTotChild3 = DTotChild3 + Child3;
                    }

                    // In-house block, starting at column 11 + 3k. Its counts overlap the arrival
                    // and stay-over counts for the same date.
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.InHouse);
                    Adults = getPax("Adults", sInHouseSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getPax("Child1", sInHouseSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getPax("Child2", sInHouseSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getPax("Child3", sInHouseSql, mDateArray[loopDate]);
                    }

                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // Leaves mCol one past the last block; the next iteration resets it to 1.
                    mCol++;
                    ITotPax = ITotPax + Pax;
                    ITotAdults = ITotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        ITotChild1 = ITotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        ITotChild2 = ITotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        ITotChild3 = ITotChild3 + Child3;
                    }

                    // Moves to the next date's row. After the loop, mRow is the row below the last
                    // date, which is where Totals goes.
                    mRow++;
                } //'loop date
            } //'date array>>nothing


            // Totals row for the accommodation table, with the same block layout as the data rows.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Totals");
            mExcelView.setCellValue(mRow, mCol++, TotPax);
            mExcelView.setCellValue(mRow, mCol++, TotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild3);
            }
            // Separator column before each block's totals.
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, STotPax);
            mExcelView.setCellValue(mRow, mCol++, STotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild3);
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, DTotPax);
            mExcelView.setCellValue(mRow, mCol++, DTotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild3);
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, ITotPax);
            mExcelView.setCellValue(mRow, mCol++, ITotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild3);
            }


            // All totals are zeroed so the conference table's Totals row sums only conference
            // counts. Without this reset it would also include the accommodation figures.
            Pax = 0; Adults = 0; Child1 = 0; Child2 = 0; Child3 = 0;

            TotPax = 0; TotAdults = 0; TotChild1 = 0; TotChild2 = 0; TotChild3 = 0;

            STotPax = 0; STotAdults = 0; STotChild1 = 0; STotChild2 = 0; STotChild3 = 0;

            DTotPax = 0; DTotAdults = 0; DTotChild1 = 0; DTotChild2 = 0; DTotChild3 = 0;

            ITotPax = 0; ITotAdults = 0; ITotChild1 = 0; ITotChild2 = 0; ITotChild3 = 0;

            // Two row steps past the totals row leave one blank row before the conference title.
            mRow = mRow + 1;

            mRow = mRow + 1;

            //Conference
            mCol = 1;
            // Conference title row, with the same label positions as the accommodation title row.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Conference");

            mExcelView.setCellValue(mRow, mCol++, "Arrivals");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, "StayOvers");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, "Departures");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            mCol++;
            // The post-increment moves mRow to the conference header row after In-House is
            // written.
            mExcelView.setCellValue(mRow++, mCol++, "In-House");
            mCol++;
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mCol++;
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mCol++;
            }
            // Conference header row, with the same columns as the accommodation header.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFormatText(mRow);


            mExcelView.setCellValue(mRow, mCol++, "Date");
            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }
            mCol++; //Skip column

            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }
            mCol++;//Skip column

            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }

            mCol++; //Skip column


            mExcelView.setCellValue(mRow, mCol++, "Rooms");
            mExcelView.setCellValue(mRow, mCol++, "Adults");
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild1Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild2Text);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueChild3Text);
            }

            // First conference data row.
            mRow++;

            // Dates are fetched again with the same bounds before the second date loop, and
            // mDateArray is checked again.
            getDates(mStartDate, mEndDate);
            if (!(mDateArray == null))
            {
                for (int loopDate = 0; loopDate <= mDateArray.Length - 1; loopDate++)
                {
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    // Conference rooms come from getRooms with a third argument of true, and
                    // people counts from getConfPax. Both use the same four SQL conditions as the
                    // accommodation table.
                    Pax = getRooms(mDateArray[loopDate], RoomType.Arrive, true);
                    Adults = getConfPax("Adults", sArriveSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getConfPax("Child1", sArriveSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getConfPax("Child2", sArriveSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getConfPax("Child3", sArriveSql, mDateArray[loopDate]);
                    }

                    // Each conference data row restarts at column 1.
                    mCol = 1;

                    mExcelView.setCellValue(mRow, mCol++, mDateArray[loopDate].ToString());
                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // Separator after the arrival block, so stay-overs start at column 5 + k.
                    mCol++;
                    TotPax = TotPax + Pax;
                    TotAdults = TotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        TotChild1 = TotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        TotChild2 = TotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        TotChild3 = TotChild3 + Child3;
                    }



                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.StayOver, true);
                    Adults = getConfPax("Adults", sStayoverSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getConfPax("Child1", sStayoverSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getConfPax("Child2", sStayoverSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getConfPax("Child3", sStayoverSql, mDateArray[loopDate]);
                    }

                    // No separator follows this block; the departure block skips it before writing
                    // instead.
                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // Stay-over totals for the conference table.
                    STotPax = STotPax + Pax;
                    STotAdults = STotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        STotChild1 = STotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        STotChild2 = STotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        STotChild3 = STotChild3 + Child3;
                    }
                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.Depart, true);
                    Adults = getConfPax("Adults", sDepartSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getConfPax("Child1", sDepartSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getConfPax("Child2", sDepartSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getConfPax("Child3", sDepartSql, mDateArray[loopDate]);
                    }

                    // The separator is skipped before writing here, so departures still start at
                    // column 8 + 2k, as in the accommodation table.
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // Departure totals for the conference table.
                    DTotPax = DTotPax + Pax;
                    DTotAdults = DTotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        DTotChild1 = DTotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        DTotChild2 = DTotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        DTotChild3 = DTotChild3 + Child3;
                    }

                    Child3 = 0; Child2 = 0; Child1 = 0; Adults = 0; Pax = 0;
                    Pax = getRooms(mDateArray[loopDate], RoomType.InHouse, true);
                    Adults = getConfPax("Adults", sInHouseSql, mDateArray[loopDate]);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        Child1 = getConfPax("Child1", sInHouseSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        Child2 = getConfPax("Child2", sInHouseSql, mDateArray[loopDate]);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        Child3 = getConfPax("Child3", sInHouseSql, mDateArray[loopDate]);
                    }

                    // The same pre-write skip puts the in-house block at column 11 + 3k.
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol++, Pax);
                    mExcelView.setCellValue(mRow, mCol++, Adults);
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child1);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child2);
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        mExcelView.setCellValue(mRow, mCol++, Child3);
                    }
                    // In-house totals for the conference table.
                    ITotPax = ITotPax + Pax;
                    ITotAdults = ITotAdults + Adults;
                    if (hasChild(SdlCache.ActiveVenueChild1Text))
                    {
                        ITotChild1 = ITotChild1 + Child1;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild2Text))
                    {
                        ITotChild2 = ITotChild2 + Child2;
                    }
                    if (hasChild(SdlCache.ActiveVenueChild3Text))
                    {
                        ITotChild3 = ITotChild3 + Child3;
                    }

                    // Moves to the next date's row.
                    mRow++;
                } //'loop date
            } //'date array>>nothing




            // Conference Totals row. After it, mCol is one past the last In-House column, which
            // the formatting loop relies on.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Totals");
            mExcelView.setCellValue(mRow, mCol++, TotPax);
            mExcelView.setCellValue(mRow, mCol++, TotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, TotChild3);
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, STotPax);
            mExcelView.setCellValue(mRow, mCol++, STotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, STotChild3);
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, DTotPax);
            mExcelView.setCellValue(mRow, mCol++, DTotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, DTotChild3);
            }
            mCol++;
            mExcelView.setCellValue(mRow, mCol++, ITotPax);
            mExcelView.setCellValue(mRow, mCol++, ITotAdults);
            if (hasChild(SdlCache.ActiveVenueChild1Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild1);
            }
            if (hasChild(SdlCache.ActiveVenueChild2Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild2);
            }
            if (hasChild(SdlCache.ActiveVenueChild3Text))
            {
                mExcelView.setCellValue(mRow, mCol++, ITotChild3);
            }

            // Formats every count column, from 2 up to the last column written, using the mCol
            // left by the conference Totals row. With k = 2 the In-House block ends at column 20,
            // so the loop covers columns 2 to 20. Column 1 keeps the date setup made at the start.
            for (int colSet = 2; colSet <= mCol - 1; colSet++)
            {
                // In spreadsheet number-format notation, the @ code means text.
                mExcelView.setColFormat(colSet, "@");
                mExcelView.setColWidth(colSet, 7);
                mExcelView.setColAlignment(colSet, HorizontalAlignment.Left);
            }
        }
        #endregion // " Functions " 


    }

}
