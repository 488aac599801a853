/*
 * Adds the report catalogue, a small product record and a header writer to the report form.
 * HouseListCustomHeader writes one header block into the spreadsheet view at the shared row cursor
 * mRow, then moves the cursor on. Its dates come from mStartDate, and the shift used depends on
 * mActiveVenue. The caller must set mRow before calling and must carry on from wherever the method
 * leaves it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;

using LanteLio;
using DorraVan;
using JalvaVel;
using BelraBex;
using Newtonsoft.Json.Linq;

using SharedUtils;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhHouseList : FormTemplate
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so inserting one mid-list
        /// renumbers every later member.
        /// </summary>
        public enum ReportName
        {
            HouseList,
            ArrivalsDepartures,
            GroupArrivalsDepartures,
            HousekeepingDetailed,
            HousekeepingSummarised,
            GroupList,
            HousekeepingDetailedRemarks,
            HouseListCustomOne,
            HousekeepingCustom,
            HouseListCustomTwo,
            HouseListSummarised,
            ArrivalsDeparturesCustom,
            DailyReservations
        }


        #region  struct

        public struct ProductDetailsStruct
        {

            public int mRespUserID;
            public string mProdName;
            public string mProdDesc;
        }
        #endregion
        /// <summary>
        /// The stayover value has no case in the switch, so for it the header method only styles
        /// the current row and leaves mRow unchanged.
        /// </summary>
        private enum CustomType
        {
            arrive = 0,
            depart = 1,
            stayover = 2
        }
        /// <summary>
        /// Arrive leaves mRow one past the header row. Depart moves once, then styles and labels
        /// the next row without moving again.
        /// </summary>
        private void HouseListCustomHeader(CustomType type)
        {
            // The thin box covers columns 1 to 13 of the current row only, and only for arrive and
            // depart.
            if (type == CustomType.depart || type == CustomType.arrive)
                mExcelView.setBorderOutsideThin(mRow, 1, mRow, 13, Color.Black);
            mExcelView.setRowHeight(mRow, 16);
            mExcelView.setRowFontSize(mRow, 14);
            mExcelView.setRowFontBold(mRow);
            switch (type)
            {
                case CustomType.arrive:
                    mExcelView.setCellValue(mRow, 7, "ARRIVE:");
                    mExcelView.setCellAlignment(mRow, 7, HorizontalAlignment.Left);
                    mExcelView.setCellAlignment(mRow, 8, HorizontalAlignment.Center);
                    mExcelView.setCellFormat(mRow, 8, "dd MMMM yyyy");
                    // For venue IDs 17290 and 15891 the shown date is the day after mStartDate.
                    // For example, a start of 3 March 2024 prints "04 March 2024".
                    if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                        mExcelView.setCellValue(mRow, 8, mStartDate.AddDays(1).ToString("dd MMMM yyyy"));
                    else
                        mExcelView.setCellValue(mRow, 8, mStartDate.ToString("dd MMMM yyyy"));
                    mRow++;
                    break;
                case CustomType.depart:
                    mExcelView.setCellValue(mRow, 7, "DEPART:");
                    mExcelView.setCellAlignment(mRow, 7, HorizontalAlignment.Left);
                    mExcelView.setCellAlignment(mRow, 8, HorizontalAlignment.Center);
                    mExcelView.setCellFormat(mRow, 8, "dd MMMM yyyy");
                    if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                        mExcelView.setCellValue(mRow, 8, mStartDate.AddDays(1).ToString("dd MMMM yyyy"));
                    else
                        mExcelView.setCellValue(mRow, 8, mStartDate.ToString("dd MMMM yyyy"));
                    mExcelView.setCellValue(mRow, 9, "DINNER: ");
                    mExcelView.mergeAndCenter(mRow, 9, mRow, 10);
                    mExcelView.setCellFormat(mRow, 11, "dd MMMM yyyy");
                    // The dinner date is always one day before the depart date shown. For the two
                    // listed venues that is mStartDate itself, and for all others it is mStartDate
                    // minus one day.
                    if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891)
                        mExcelView.setCellValue(mRow, 11, mStartDate.ToString("dd MMMM yyyy"));
                    else
                        mExcelView.setCellValue(mRow, 11, mStartDate.AddDays(-1).ToString("dd MMMM yyyy"));
                    mExcelView.mergeAndCenter(mRow, 11, mRow, 13);
                    mRow++;
                    mExcelView.setRowHeight(mRow, 11.25);
                    mExcelView.setRowFontBold(mRow);
                    // The column labels for 8 to 13 go on this row. Because the method ends
                    // without incrementing mRow, the caller's next write lands on this same row
                    // unless it advances the cursor first.
                    mExcelView.setCellValue(mRow, 8, "Notes: ");
                    mExcelView.setCellValue(mRow, 9, "Restaurant: ");
                    mExcelView.setCellValue(mRow, 10, "Pax: ");
                    mExcelView.setCellValue(mRow, 11, "Times: ");
                    mExcelView.setCellValue(mRow, 12, "Taxi: ");
                    mExcelView.setCellValue(mRow, 13, "Time in: ");
                    break;
            }
        }


    }
}
