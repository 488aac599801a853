/*
 * Builds the daily and date-range reservation sections of an Excel house list by writing rows
 * through mExcelView, with shared mRow and mCol fields acting as a cursor that every method reads
 * and advances. DailyReservations is the entry point for the daily report: it writes the intro
 * text, then calls DailyRoomingList, DailyArrivals, DailyDepartures and DailyAvailRooms in an
 * order that depends on the venue. Each section method builds an SQL WHERE fragment and ORDER BY
 * clause from the report type and check boxes, prints a header row, then hands the strings to
 * getReservations or getReservationsCustom to fill in the rows. ArrivalsDepartures and
 * GroupArrivalsDepartures are separate entry points for range reports, and every section leaves
 * the cursor at column 1 on the next free row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VisualStyles = System.Windows.Forms.VisualStyles;

using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using SharedUtils;
using static BelraBex.Enums;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
    public partial class SuhHouseList : FormTemplate
    {
        /// <summary>
        /// Writes one bold header row at mRow for a stay-over, arrival or departure section of the
        /// custom house list, then moves the cursor to column 1 of the next row. Venues 15891 and
        /// 17290 take their header text from the prebuilt mStayColumns, mArriveColumns or
        /// mDepartColumns lists. Every other venue gets a fixed layout that also sets each column's
        /// width, font size, alignment and number format. A pType matching no branch still produces
        /// an empty bold row and advances mRow.
        /// </summary>
        void printHouseListHeaderCustom(CustomType pType)
        {
            if (mActiveVenue.VenueID == 15891)
            {
                mExcelView.setRowFontBold(mRow);
                if (pType == CustomType.stayover)
                {
                    // Sheet columns are 1-based, so list entry i is written to column i + 1; the
                    // header always starts at column 1, whatever mCol was.
                    for (int i = 0; i < mStayColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mStayColumns[i].ToString());
                    }
                }

                if (pType == CustomType.depart)
                {
                    for (int i = 0; i < mDepartColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mDepartColumns[i].ToString());
                    }
                }

                if (pType == CustomType.arrive)
                {
                    for (int i = 0; i < mArriveColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mArriveColumns[i].ToString());
                    }
                }
                mRow++;
                mCol = 1;
            }
            else if (mActiveVenue.VenueID == 17290)
            {
                mExcelView.setRowFontBold(mRow);
                // For venue 17290 the three types are checked separately, so exactly one list is
                // written for any single pType. Only the arrival and departure headers change the
                // row height.
                if (pType == CustomType.stayover)
                {
                    for (int i = 0; i < mStayColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mStayColumns[i].ToString());
                    }
                }

                if (pType == CustomType.arrive)
                {
                    for (int i = 0; i < mArriveColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mArriveColumns[i].ToString());
                    }

                    // Only column 13 of the arrival header wraps its text, and the taller row
                    // height leaves room for the wrapped second line.
                    mExcelView.setCellWrapText(mRow, 13);
                    mExcelView.setRowHeight(mRow, 22.5);
                }

                if (pType == CustomType.depart)
                {
                    mExcelView.setRowHeight(mRow, 14.5);
                    for (int i = 0; i < mDepartColumns.Count; i++)
                    {
                        mExcelView.setCellValue(mRow, (i + 1), mDepartColumns[i].ToString());
                    }
                }

                mRow++;
                mCol = 1;
            }
            else
            {
                // Each column below follows the same steps: set width, font size 8, left and
                // vertically centred alignment and a number format for the whole column, then
                // write the header cell and advance mCol. Because these are column-level settings,
                // a later section that puts a different heading into the same column index
                // restyles the whole column for every row already written.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                // "@" is Excel's text format, so values such as product codes are shown exactly as
                // written and not converted to numbers.
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Product");

                mExcelView.setColWidth(mCol, 18);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setCellValue(mRow, mCol++, "Guest");

                mExcelView.setColWidth(mCol, 6);
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                // Format "0" shows whole numbers with no decimal places, which is used for the
                // Adults, Nights and Visits counts.
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setCellValue(mRow, mCol++, "Adults");

                // Stay-over and arrival headers share these eight columns, Arrival through Notes,
                // so with the first three a stay-over header ends at column 11.
                if (pType == CustomType.stayover || pType == CustomType.arrive)
                {
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setCellValue(mRow, mCol++, "Arrival");

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                    mExcelView.setCellValue(mRow, mCol++, "Departure");

                    mExcelView.setColWidth(mCol, 5);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Nights");

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, "Reason");

                    mExcelView.setColWidth(mCol, 5);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "0");
                    mExcelView.setCellValue(mRow, mCol++, "Visits");

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, "Source");

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    // Unlike its neighbours, this column and the ETA column get no format call, so
                    // they keep the sheet's default number format.
                    mExcelView.setCellValue(mRow, mCol++, "Car Reg1 No.");

                    mExcelView.setColWidth(mCol, 42);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, "Notes");
                }

                // Arrivals add four more columns, two headed by venue contact labels from SdlCache
                // and one by the venue's ReservationText1. After this block an arrival header has
                // reached column 15.
                if (pType == CustomType.arrive)
                {
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueContactText1);

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.ActiveVenueContactText2);

                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setColFormat(mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText1);

                    mExcelView.setColWidth(mCol, 8);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setCellValue(mRow, mCol++, "ETA");
                }

                // Departures skip the stay-over columns, so here ReservationText3 lands in column
                // 4 and ETD in column 5. For arrivals the same headings fall in columns 16 and 17.
                if (pType == CustomType.depart || pType == CustomType.arrive)
                {
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    // Only this header cell is set to text format, not the whole column as in the
                    // other blocks.
                    mExcelView.setCellFormat(mRow, mCol, "@");
                    mExcelView.setCellValue(mRow, mCol++, mActiveVenue.ReservationText3);

                    // Only arrivals set the ETD width. A departure header leaves column 5 at
                    // whatever width an earlier call gave it, for example 13 from a stay-over's
                    // Departure column.
                    if (pType == CustomType.arrive)
                    {
                        mExcelView.setColWidth(mCol, 8);
                    }

                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setColAlignmentVertical(mCol, VisualStyles.VerticalAlignment.Center);
                    mExcelView.setCellValue(mRow, mCol++, "ETD");
                }

                mRow++;
                mCol = 1;
            }
        }

        /// <summary>
        /// Maps a rate-name id to its display name by scanning SdlCache.RateNames in order. The
        /// first entry with a matching id wins. Ids of zero or less, and ids with no match, both
        /// give "Unspecified". For example, -1 returns "Unspecified" without scanning, and 7
        /// returns the name of the first cached entry whose RateNameID is 7.
        /// </summary>
        private string getRateName(int pRateNameID)
        {
            if (pRateNameID <= 0)
            {
                return "Unspecified";
            }

            foreach (SdhRateName lRateName in SdlCache.RateNames)
            {
                if (lRateName.RateNameID == pRateNameID)
                {
                    return lRateName.Name;
                }
            }

            return "Unspecified";
        }

        /// <summary>
        /// Produces the Daily Reservations report, with customheaders choosing the custom header
        /// layout used by HouseListCustomOne. mTopRow carries the arrival header row from
        /// DailyArrivals to DailyDepartures, and stayover carries the row after the stay-over block
        /// from DailyRoomingList. Despite their m prefix, the three strings and row numbers here
        /// are locals.
        /// </summary>
        void DailyReservations(bool customheaders)
        {
            int mTopRow = 0;
            string mWhereStr = "";
            string mOrderByStr = "";
            // The venue header and report title are skipped when custom headers are requested and
            // for venues 17290 and 15891, so those outputs start directly with any description
            // lines.
            if (!customheaders && mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891)
            {
                printEstHeaderInfo();
                printReportName("Daily Reservations for " + mStartDate.ToLongDateString());
            }
            if (mReportName == ReportName.DailyReservations)
            {
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all Stay Overs, Arrivals, Departures and available products from the user specified starting date.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, " If the 'Check Reservation Status' Check box is selected, only in house reservations will display on the report.");
                mRow++;
                // mRow++ inside the call is a post-increment: the line is written to the current
                // row and the cursor moves down afterwards.
                mExcelView.setCellValue(mRow++, mCol, "User is given the option of what extra columns to include on the report.");
            }

            else if (mReportName == ReportName.HouseListCustomTwo)
            {
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all Stay Overs, Arrivals, Departures and available products from the user specified starting date.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "The Linen Date Change column will display every 2nd day after arrival remaining after the report start date.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "Staff Member, Housekeeping Checklist and Maintenance are used as custom user input fields and will always be blank by default.");
            }
            if (AccomValCheckBox.Checked)
            {
                mExcelView.setRowFontBold( mRow);
                // The note only covers mStartDate, so a reader knows Accom Value figures cover
                // that single day even if the report spans more.
                mExcelView.setCellValue(mRow++, 1, @"The ""Accom Value"" column includes accommodation values for " + mStartDate.ToString("dd/MM/yyyy") + " only.");
            }

            // Leaves one blank row before the first section and resets the column so each section
            // starts at column 1.
            mRow++;
            mCol = 1;
            int stayover = 0;

            // Venues 17290 and 15891 take departures before arrivals. DailyDepartures therefore
            // receives mTopRow still at 0, because only DailyArrivals assigns it. These venues
            // also return before the page fitting and margin calls below and never list available
            // products.
            if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
            {
                DailyRoomingList(mWhereStr, mOrderByStr, customheaders, ref stayover);
                DailyDepartures(mWhereStr, mOrderByStr, customheaders, mTopRow, stayover);
                DailyArrivals(mWhereStr, mOrderByStr, customheaders, ref mTopRow);
                return;
            }
            else
            {
                // Other venues list sections in the order stay overs, arrivals, departures, then
                // available products. This order lets DailyArrivals set mTopRow before
                // DailyDepartures reads it.
                DailyRoomingList(mWhereStr, mOrderByStr, customheaders, ref stayover);
                DailyArrivals(mWhereStr, mOrderByStr, customheaders, ref mTopRow);
                DailyDepartures(mWhereStr, mOrderByStr, customheaders, mTopRow, stayover);
                DailyAvailRooms();
            }

            // Scales the printout to one page wide and sets the page margins.
            mExcelView.FitToPagesWide();
            mExcelView.SetMargins(1, 0, 0, 0);
        }

        /// <summary>
        /// Lists active accommodation products with no reservations between mStartDate and the day
        /// after mEndDate, one product per row under an "Available Products" heading. The section
        /// is written only when the Available Products box is ticked, and never for
        /// HouseListCustomOne.
        /// </summary>
        void DailyAvailRooms()
        {
            List<AvailableProductType> mReservationsOnAllProductsList = new List<AvailableProductType>();
            if (mReportName != ReportName.HouseListCustomOne && AvailProdCheckBox.Checked)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol, "Available Products");
                mRow++;
                printHouseListHeader();

                // The end date is passed as mEndDate plus one day, so the query range runs past
                // the last report day. A null result leaves only the heading and header row.
                if ((mReservationsOnAllProductsList = SdlDB.DBServer.GetReservationsOnAllProducts(mStartDate, mEndDate.AddDays(1), "", "", -1)) != null)
                {
                    for (int i=0;i< mReservationsOnAllProductsList.Count;i++)
                    {
                        // Entries whose ProductID list is null or empty are skipped, and for the
                        // rest only the first id is looked up.
                        if (!SdlCache.ListIsNullOrEmpty<int>(mReservationsOnAllProductsList[i].ProductID))
                        {
                            // A Count of 0 is what qualifies a product as available here. Products
                            // with any count, and products that are inactive or of a
                            // non-accommodation type, are not listed.
                            if (mReservationsOnAllProductsList[i].Count == 0)
                            {
                                SdhProduct lTempProduct = SdlCache.GetProduct(mReservationsOnAllProductsList[i].ProductID[0]);
                                if (!SdlCache.IsTypeNonAccommodation(lTempProduct.ProductTypeID) && lTempProduct.IsActive)
                                {
                                    // With the Folio box ticked, output starts at column 2,
                                    // leaving column 1 empty.
                                    if (FolioCheckBox.Checked)
                                    {
                                        mCol = 2;
                                    }
                                    else
                                    {
                                        mCol = 1;
                                    }

                                    // The product name column appears when the Product Name box is
                                    // ticked or for the three housekeeping report types. Otherwise
                                    // the description is written in the first used column.
                                    if (ProdNameCheckBox.Checked || mReportName == ReportName.HousekeepingDetailed || mReportName == ReportName.HousekeepingDetailedRemarks || mReportName == ReportName.HousekeepingCustom)
                                    {
                                        mExcelView.setCellValue(mRow, mCol++, lTempProduct.Name);
                                    }

                                    mExcelView.setCellValue(mRow, mCol, lTempProduct.Description);
                                    mRow++;
                                }
                            }
                        }
                    }
                }
            }
        }

        void DailyDepartures(string pWhereStr, string pOrderByStr, bool pCustomheaders, int pTopRow, int pStayRow)
        {
            // The two custom house-list reports always include departures. Other reports include
            // them only when the Departures box is ticked.
            if (mReportName == ReportName.HouseListCustomOne || mReportName == ReportName.HouseListCustomTwo || DeparturesCheckBox.Checked)
            {
                pWhereStr = " AND SdReservations.DateDepart>=@Date1 AND SdReservations.DateDepart<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;

                // With Use Status ticked, departures are limited to reservations still in house,
                // so guests already checked out drop off the list. HouseListCustomOne ignores this
                // box for departures.
                if (mReportName != ReportName.HouseListCustomOne && UseStatusCheckBox.Checked)
                {
                    pWhereStr += " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatus.InHouse).ToString();
                }

                pOrderByStr = " Order By SdReservations.DateDepart,SdlProducts.DispSequence";
               
                mExcelView.setRowFontBold(mRow);

                if (mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891)
                {
                    mExcelView.setCellValue(mRow, mCol, "Departures");
                    mRow++;
                }


                // Custom report one appends the user's selected filter parameters to the WHERE
                // clause. For venues 17290 and 15891 it calls HouseListCustomHeader before
                // printing the header row.
                if (mReportName == ReportName.HouseListCustomOne)
                {
                    pWhereStr += getSelectedParametersString("SdReservations");

                    if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                    {
                        HouseListCustomHeader(CustomType.depart);
                        printHouseListHeaderCustom(CustomType.depart);
                        getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.depart);
                    }
                    else
                    {
                        printHouseListHeaderCustom(CustomType.depart);
                        getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.depart);
                    }

                    // In custom-header mode, bolds and right-aligns column 2 on the stay-over
                    // total row, the current row and two rows below. Then it draws thin black
                    // borders from column 1 to column 16, starting three rows below the arrival
                    // header row and ending at the last written row.
                    if (pCustomheaders)
                    {
                        mExcelView.setRowFontBold(pStayRow);
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellAlignment(pStayRow, 2, HorizontalAlignment.Right);
                        mExcelView.setCellAlignment(mRow, 2, HorizontalAlignment.Right);
                        mExcelView.setCellAlignment(mRow + 2, 2, HorizontalAlignment.Right);

                        // The border is drawn only when the range holds at least one row. With
                        // pTopRow 10 and mRow 20, rows 13 to 19 get borders. With mRow 13, the
                        // test 12 >= 13 fails and nothing is drawn.
                        if ((mRow - 1) >= (pTopRow + 3))
                        {
                            mExcelView.setBordersThin(pTopRow + 3, 1, mRow - 1, 16, Color.Black);
                        }
                    }
                }
                else
                {
                    printHouseListHeader();
                    getReservations(mStartDate, mEndDate, true, pWhereStr, pOrderByStr);
                }

                // Venues 17290 and 15891 get no blank spacer row after a section, so their
                // sections sit directly below each other.
                if (mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891)
                {
                    mRow++;
                }
                mCol = 1;
            }
        }

        void DailyRoomingList(string pWhereStr, string pOrderByStr, bool pCustomheaders, ref int pStayRow)
        {
            if (mReportName == ReportName.HouseListCustomOne || mReportName == ReportName.HouseListCustomTwo || HouseListCheckBox.Checked)
            {
                // For custom report one, or when Use Status is ticked, the filter keeps
                // reservations arriving on @Date1 and does not exclude cancel-pending ones. In the
                // other case, a reservation arriving on @Date1 is left out, so it appears only
                // under Arrivals, and cancel-pending reservations are excluded.
                if (mReportName == ReportName.HouseListCustomOne || UseStatusCheckBox.Checked)
                {
                    pWhereStr = " AND SdReservations.DateDepart>@Date1 AND SdReservations.DateArrival<=@Date2";
                }
                else
                {
                    pWhereStr = " AND SdReservations.DateDepart>@Date1 AND SdReservations.DateArrival<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending + " AND SdReservations.DateArrival<>@Date1";
                }

                // Unlike departures and arrivals, this in-house restriction also applies to custom
                // report one when Use Status is ticked.
                if (UseStatusCheckBox.Checked)
                {
                    pWhereStr += " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatus.InHouse).ToString();
                }

                pOrderByStr = " Order By SdReservations.DateArrival,SdlProducts.DispSequence";

                // Only venue 15891 drops the "Stay Overs" heading. Venue 17290 keeps it.
                if (mActiveVenue.VenueID != 15891)
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol, "Stay Overs");
                    mRow++;

                }

                if (mReportName == ReportName.HouseListCustomOne)
                {
                    pWhereStr += getSelectedParametersString("SdReservations");
                    printHouseListHeaderCustom(CustomType.stayover);

                    if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                    {
                        getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.stayover);
                    }
                    else
                    {
                        getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.stayover);
                    }

                    // Records the row where the stay-over rows end, which DailyDepartures later
                    // bolds and right-aligns.
                    if (pCustomheaders)
                    {
                        pStayRow = mRow;
                    }
                }
                else
                {
                    printHouseListHeader();
                    getReservations(mStartDate, mEndDate, true, pWhereStr, pOrderByStr);
                }

                if (mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891)
                {
                    mRow++;
                }
                mCol = 1;
            }
        }

        void DailyArrivals(string pWhereStr, string pOrderByStr, bool pCustomheaders, ref int pTopRow)
        {
            if (mReportName == ReportName.HouseListCustomOne || mReportName == ReportName.HouseListCustomTwo || ArrivalsCheckBox.Checked)
            {
                pWhereStr = " AND SdReservations.DateArrival>=@Date1 AND SdReservations.DateArrival<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;

                // With Use Status ticked, only reservations whose status id is below the in-house
                // value are kept. Guests already checked in are excluded, which is the opposite of
                // the departures filter.
                if (mReportName != ReportName.HouseListCustomOne && UseStatusCheckBox.Checked)
                {
                    pWhereStr += " AND SdReservations.ReservationStatusID<" + ((int)ReservationStatus.InHouse).ToString();
                }

                pOrderByStr = " Order By SdReservations.DateArrival,SdlProducts.DispSequence";

                // In custom-header mode no section heading is written, and mRow is not advanced
                // here.
                if (!pCustomheaders)
                {
                    mExcelView.setRowFontBold(mRow);

                    if (mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891)
                    {
                        mExcelView.setCellValue(mRow, mCol, "Arrivals");
                        mRow++;
                    }
                }

                if (mReportName == ReportName.HouseListCustomOne)
                {
                    if (!pCustomheaders)
                    {
                        pWhereStr += getSelectedParametersString("SdReservations");

                        if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                        {
                            HouseListCustomHeader(CustomType.arrive);
                            printHouseListHeaderCustom(CustomType.arrive);
                            getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.arrive);
                        }
                        else
                        {
                            printHouseListHeaderCustom(CustomType.arrive);
                            getReservationsCustom(mStartDate, mEndDate, true, pWhereStr, pOrderByStr, CustomType.arrive);
                        }
                    }
                    else
                    {
                        // pTopRow is read by DailyDepartures, which starts its border three rows
                        // below this point.
                        pTopRow = mRow;
                        HouseListCustomHeader(true);
                    }
                }
                else
                {
                    printHouseListHeader();
                    getReservations(mStartDate, mEndDate, true, pWhereStr, pOrderByStr);
                }
                // Unlike the other two daily sections, this adds a spacer row for every venue.
                mRow++;
                mCol = 1;
            }
        }

        /// <summary>
        /// Range version of the arrivals and departures report, covering mStartDate to mEndDate. It
        /// always prints the venue header and title and only uses the standard header layout. Each
        /// ticked section rebuilds mWhereStr and mOrderByStr before calling getReservations, so the
        /// two sections never share filters.
        /// </summary>
        void ArrivalsDepartures()
        {
            string mWhereStr = "";
            string mOrderByStr = "";
            printEstHeaderInfo();
            printReportName("Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
            if (AccomValCheckBox.Checked)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, 1, @"The ""Accom Value"" column includes accommodation values for " + mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
            }

            mRow++;
            mCol = 1;
            if (ArrivalsCheckBox.Checked)
            {
                mWhereStr = " AND SdReservations.DateArrival>=@Date1 AND SdReservations.DateArrival<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;

                // As in DailyArrivals, Use Status keeps only reservations whose status id is below
                // the in-house value.
                if (UseStatusCheckBox.Checked)
                {
                    mWhereStr += " AND SdReservations.ReservationStatusID<" + ((int)ReservationStatus.InHouse).ToString();
                }

                // Ordering by Group_ReservationID after arrival date places reservations of the
                // same group next to each other within each arrival day.
                mOrderByStr = " Order By SdReservations.DateArrival,SdReservations.Group_ReservationID,SdlProducts.DispSequence,SdReservations.DateDepart";
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Arrivals");
                printHouseListHeader();
                getReservations( mStartDate, mEndDate, true, mWhereStr, mOrderByStr);
        
                mRow++;
                mCol = 1;
            }

            if (DeparturesCheckBox.Checked)
            {
                mWhereStr = " AND SdReservations.DateDepart>=@Date1 AND SdReservations.DateDepart<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;

                if (UseStatusCheckBox.Checked)
                {
                    // As in DailyDepartures, Use Status limits departures to reservations still in
                    // house.
                    mWhereStr += " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatus.InHouse).ToString();
                }
               
                mOrderByStr = " Order By SdReservations.DateDepart,SdlProducts.DispSequence";
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Departures");
                printHouseListHeader();
                getReservations(mStartDate, mEndDate, true, mWhereStr, mOrderByStr);
                
                mRow++;
                mCol = 1;
            }
        }

        /// <summary>
        /// Group version of the range report. Both sections only include reservations with a
        /// Group_ReservationID. The status rules match ArrivalsDepartures: arrivals below in-house,
        /// departures in-house only.
        /// </summary>
        void GroupArrivalsDepartures()
        {
            string mWhereStr = "";
            string mOrderByStr = "";
            printEstHeaderInfo();
            printReportName("Group Reservations for " + mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
            mExcelView.setCellValue(mRow, mCol, "This report generates a list of all group reservations and their respective arrival/departure dates.");
            mRow++;
            mExcelView.setCellValue(mRow, mCol, "It includes all arrivals and departures where the arrival/departure date falls on or between the user specified dates.");
            mRow++;
            mExcelView.setCellValue(mRow++, mCol, @"As well as this,the report gives an indication as to how many adults & children arrived and departed between the user specified dates that were in a group booking/reservation.");
            if (AccomValCheckBox.Checked)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, 1, @"The ""Accom Value"" column includes accommodation values for " + mStartDate.ToString("dd/MM/yyyy") + " to  " + mEndDate.ToString("dd/MM/yyyy"));
            }
            mRow++;
            mCol = 1;

            if (ArrivalsCheckBox.Checked)
            {
                // The IS NOT NULL test on Group_ReservationID is what limits every row to group
                // bookings. The date and status conditions match the ungrouped report.
                mWhereStr = " AND SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.DateArrival>=@Date1 AND SdReservations.DateArrival<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;

                if (UseStatusCheckBox.Checked)
                {
                    mWhereStr += " AND SdReservations.ReservationStatusID<" + ((int)ReservationStatus.InHouse).ToString();
                }

                // Rows are grouped alphabetically by group name, then by arrival date.
                mOrderByStr = " Order By SdReservations.GroupName ASC, SdReservations.DateArrival ASC";
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Arrivals");
                printHouseListHeader();
                getReservations(mStartDate, mEndDate, true, mWhereStr, mOrderByStr);
               
                mRow++;
                mCol = 1;
            }

            if (DeparturesCheckBox.Checked)
            {
                mWhereStr = " AND SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.DateDepart>=@Date1 AND SdReservations.DateDepart<=@Date2 AND SdReservations.ReservationStatusID<>" + (int)ReservationStatus.CancelPending;
                if (UseStatusCheckBox.Checked)
                {
                    mWhereStr += " AND SdReservations.ReservationStatusID=" + ((int)ReservationStatus.InHouse).ToString();
                }

                // Departures use the same group-name and arrival-date order, not departure date,
                // so members of a group stay together even if they leave on different days.
                mOrderByStr = " Order By SdReservations.GroupName ASC, SdReservations.DateArrival ASC";
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Departures");
                printHouseListHeader();
                getReservations(mStartDate, mEndDate, true, mWhereStr, mOrderByStr);
              
                mRow++;
                mCol = 1;
            }
        }
    }
}
