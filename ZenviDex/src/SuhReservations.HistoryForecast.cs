/*
 * Writes a history-and-forecast room report into the form's spreadsheet view. It writes a header
 * row, then one row per date returned by the HistoryForecastReport stored procedure. Past dates
 * are grouped under a History heading and dates from today on are grouped under Forecast. Each
 * section ends in a Subtotal row, and a Total row follows the forecast section. The method works
 * through the shared mRow and mCol cursor fields of the partial class and continues below whatever
 * row mRow already points at. When checkBoxExclprovisional is ticked, the two provisional columns
 * are left out of the header and data rows, so the summary code picks its special columns by
 * different indexes in each state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;

using LanteLio;
using SharedUtils;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    public partial class SuhReservations : FormTemplate
	{
		/// <summary>
		/// Reads the date range and product type from mStartDate, mEndDate and mProductTypeID,
		/// which must be set before the call. Any exception is rethrown wrapped with the same
		/// message.
		/// </summary>
		private void roomTypeHF() {
			try {
                // Passes true to setPageOrientation and sets all four margins to 0.3 before any
                // cells are written.
                this.mExcelView.setPageOrientation(true);
                this.mExcelView.SetMargins(0.3, 0.3, 0.3, 0.3);

                // The header goes on the row after the current mRow. Each column block sets width,
                // caption and alignment, then advances mCol so the next block lands one column to
                // the right.
                mCol = 1;
                mRow++;
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 12);
                // Only the date column is formatted as text, so the date-and-weekday strings
                // written later keep their typed form.
                mExcelView.setColFormatText(mCol);
                mExcelView.setCellValue(mRow, mCol, "Date");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
                
                mExcelView.setColWidth(mCol, 5.86);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Sold Rooms");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
               
                mExcelView.setColWidth(mCol, 9.43);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Out Of Service Rooms");
				mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 9.43);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Available Rooms to sell");
				mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol,5.86);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Arrival Rooms");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 10.43);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Complimentary Rooms");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 12.65);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Single Confirmed");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
                
				// Both provisional columns exist only while provisional bookings are included.
				// Data rows check the same checkbox so their cells line up with these captions.
				if (!checkBoxExclprovisional.Checked){
                    mExcelView.setColWidth(mCol, 12.65);
                    mExcelView.setCellWrapText(mRow, mCol);
                    mExcelView.setCellValue(mRow, mCol, "Single Provisional");
                    mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
					}

                mExcelView.setColWidth(mCol, 12.65);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Group Confirmed");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                if (!checkBoxExclprovisional.Checked){
                    mExcelView.setColWidth(mCol, 12.65);
                    mExcelView.setCellWrapText(mRow, mCol);
                    mExcelView.setCellValue(mRow, mCol, "Group Provisional");
                    mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
					}

                // With provisional columns shown this is column 11, and without them it is column
                // 9. The subtotal and total loops use exactly those indexes to treat occupancy as
                // a ratio rather than a sum.
                mExcelView.setColWidth(mCol, 9);
                mExcelView.setCellValue(mRow, mCol, "Occupancy %");
                // This format displays a fraction such as 0.85 as 85.00%.
                mExcelView.setColFormat(mCol, "0.00%");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
              
                mExcelView.setColWidth(mCol, 10.71);
                mExcelView.setCellValue(mRow, mCol, "Room Revenue");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 14);
                mExcelView.setCellValue(mRow, mCol, "Room Revenue Excl.");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                // Average rate is column 14 with provisional columns and 12 without. The summary
                // rows compute it from revenue totals instead of summing the column.
                mExcelView.setColWidth(mCol, 14);
                mExcelView.setCellValue(mRow, mCol, "Average Rate (Excl.)");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 8.43);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Departure Rooms");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 7.86);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Adults");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 7.86);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Children");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);

                mExcelView.setColWidth(mCol, 12.14);
                mExcelView.setCellWrapText(mRow, mCol);
                mExcelView.setCellValue(mRow, mCol, "Adults & Children");
                mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
                
                // These address fixed cells in rows 1 and 3, column 8, not positions relative to
                // mRow.
                mExcelView.setCellAlignment(1, 8, HorizontalAlignment.Center);
                mExcelView.setCellAlignment(3, 8, HorizontalAlignment.Center);

                // Parameters for the stored procedure; the names must match what
                // HistoryForecastReport declares.
                DBParam param;
                List<DBParam> sqlParams = new List<DBParam>();

                param = new DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                // Only the date part of the range is passed, so any time of day on mStartDate or
                // mEndDate is dropped.
                param.Value = this.mStartDate.Date;
                sqlParams.Add(param);

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                param.Value = this.mEndDate.Date;
                sqlParams.Add(param);

                param = new DBParam();
                param.Name = "@ProdTypeID";
                param.DBType = DbType.Int32;
                param.Value = this.mProductTypeID;
                sqlParams.Add(param);

                // @Blocked, @Provisional and @Complimentary are fixed constants passed unchanged
                // on every call.
                param = new DBParam();
                param.Name = "@Blocked";
                param.DBType = DbType.Int32;
                param.Value = 5;
                sqlParams.Add(param);

                param = new DBParam();
                param.Name = "@Provisional";
                param.DBType = DbType.Int32;
                param.Value = 0;
                sqlParams.Add(param);

                param = new DBParam();
                // The same checkbox that hides the provisional columns also tells the procedure to
                // exclude provisional bookings.
                param.Name = "@ExclProvisional";
                param.DBType = DbType.Boolean;
                param.Value = checkBoxExclprovisional.Checked;
                sqlParams.Add(param);

                param = new DBParam();
                param.Name = "@Complimentary";
                param.DBType = DbType.Int32;
                param.Value = 1;
                sqlParams.Add(param);

                param = new DBParam();
                param.Name = "@InclGhostRooms";
                param.DBType = DbType.Boolean;
                param.Value = true;
                sqlParams.Add(param);
                DataSet dataSet;
                // The result may hold several tables. Each is laid out separately with its own
                // headings, subtotals and running totals.
                dataSet = SdlDB.DBServer.GetDataSetStoredProcedure2("HistoryForecastReport", sqlParams);
                // Width used for borders and the summary loops. It matches the full 18-column
                // layout even when the provisional columns are hidden.
                int intTotalCols = 18;
                if (dataSet != null && dataSet.Tables != null) {
                    foreach (DataTable dataTable in dataSet.Tables) {
                        // Null or empty tables are skipped and produce no headings.
                        if (dataTable != null && dataTable.Rows.Count > 0) { 
                            // blnFirstAdd becomes true once the loop is in the forecast section.
                            // intFirstRow is the first row a Subtotal sum formula covers.
                            bool blnFirstAdd = false;
                            int intFirstRow = 0;
                            // intSRTotal, intRRTotal and roomRev are per-section sums that are
                            // reset when forecast starts. intSRA, intRRA and totalROomR run over
                            // the whole table and feed the Total row.
                            int intSRTotal = 0;
                            int intSRA = 0;
                            int intRRTotal = 0;
                            int intRRA = 0;
                            decimal totalROomR = 0;
                            decimal roomRev = 0;

                            // Rows are taken in result order, and the history-to-forecast switch
                            // below assumes they ascend by date.
                            for (int intRowIndex = 0; intRowIndex < dataTable.Rows.Count; intRowIndex++) {
                        
                                // Each data row is written from column 1 again.
                                mCol = 1;
                                DataRow dr = dataTable.Rows[intRowIndex];
                                DateTime dtmDate = SdlDB.SQLGetDateTime(dr[0]);

                                // The first row decides which heading opens the table: a date of
                                // today or later means the table has no history part.
                                if (intRowIndex == 0) {

                                    if (dtmDate.Date >= DateTime.Now.Date) {
                                        // Draws a bottom border on the row above the heading,
                                        // which is the header row or the last row of the previous
                                        // table.
                                        mExcelView.setBordersThin(this.mRow, 1, this.mRow, intTotalCols, Color.Black, ClosedXML.BorderSide.Bottom);
                                        mRow++;
                                        mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                        mExcelView.setRowFontBold(mRow);
                                        mExcelView.setCellValue(mRow, mCol, "Forecast");
                                        // For forecast, the sum range starts at the heading row
                                        // itself. Its only content is the label in column 1, and
                                        // summary formulas start from column 2.
                                        intFirstRow = mRow;
                                        blnFirstAdd = true;
                                        }
                                    else {
                                        mExcelView.setBordersThin(this.mRow, 1, this.mRow, intTotalCols, Color.Black, ClosedXML.BorderSide.Bottom);
                                        mRow++;
                                        mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                        mExcelView.setRowFontBold(mRow);
                                        mExcelView.setCellValue(mRow, mCol, "History");
                                        // For history, the sum range starts at the first data row,
                                        // the row after the heading.
                                        intFirstRow = mRow + 1;      
                                        }
                                    }

                                // Each data row goes on the next sheet row below the heading or
                                // the previous data row.
                                mRow++;

                                // The procedure's columns are read by position, not by name, so
                                // their order in the result set must stay as assumed here.
                                int intOutOfService = SdlDB.SQLGetZeroId(dr[6]); 
                                int intGroupProvisional = SdlDB.SQLGetZeroId(dr[12]);
                                int intGroupConfirmed = SdlDB.SQLGetZeroId(dr[5]);

                                int intSingleProvisional = SdlDB.SQLGetZeroId(dr[11]);
                                int intSingleConfirmed = SdlDB.SQLGetZeroId(dr[4]);
                                int intArrivalRooms = SdlDB.SQLGetZeroId(dr[2]);
                                int intDepartureRooms = SdlDB.SQLGetZeroId(dr[3]);
                                int intComplimentary = SdlDB.SQLGetZeroId(dr[7]);
                                // Out-of-service rooms are taken off both the available count from
                                // column 13 and the sold count from column 1. For example, 120
                                // available, 90 sold and 5 out of service give 115 and 85.
                                int intAvailableRooms = SdlDB.SQLGetZeroId(dr[13]) - intOutOfService;

                                int intRoomProduced = SdlDB.SQLGetZeroId(dr[1]) - intOutOfService;
                                // The sold and available counts go into both the section sums and
                                // the whole-table sums.
                                intRRTotal = intRRTotal + intRoomProduced;
                                intRRA = intRRA + intRoomProduced;


                                intSRTotal = intSRTotal + intAvailableRooms;
                                intSRA = intSRA + intAvailableRooms;

                                // A Monday, for example, is written as its dd/MM/yyyy text
                                // followed by " Mon", the first three letters of the DayOfWeek
                                // name.
                                mExcelView.setCellValue(mRow, mCol++, dtmDate.ToString("dd/MM/yyyy") + " " + dtmDate.DayOfWeek.ToString().Substring(0,3));
                                mExcelView.setCellValue(mRow, mCol++, intRoomProduced); //Sold Rooms
                                mExcelView.setCellValue(mRow, mCol++, intOutOfService);
                                mExcelView.setCellValue(mRow, mCol++, intAvailableRooms);
                                mExcelView.setCellValue(mRow, mCol++, intArrivalRooms);
                                mExcelView.setCellValue(mRow, mCol++, intComplimentary);
                                mExcelView.setCellValue(mRow, mCol++, intSingleConfirmed);
                                if (!checkBoxExclprovisional.Checked)
                                    mExcelView.setCellValue(mRow, mCol++, intSingleProvisional);
                                
                                decimal dblRoomDepartRev = SdlDB.SQLGetDecimal(dr[10]);
                                decimal dblRevExcl = SdlDB.SQLGetDecimal(dr[14]);
                                // Average rate divides the column 14 revenue by sold rooms, so
                                // 9000 over 80 rooms gives 112.50. Zero sold rooms gives 0 instead
                                // of a division by zero.
                                decimal avgRate = intRoomProduced > 0 ? dblRevExcl / intRoomProduced : 0;
                                // Occupancy is sold over available as a fraction, so 85 over 115
                                // gives about 0.739. The cast to decimal keeps integer division
                                // from truncating it to 0.
                                decimal occupancyPer = intAvailableRooms > 0 ? intRoomProduced/(decimal)intAvailableRooms : 0;
                                // Only the column 14 revenue is accumulated. The column 10 revenue
                                // is shown per row but never added to the running totals.
                                roomRev = roomRev + dblRevExcl;
                                totalROomR = totalROomR + dblRevExcl;
                                mExcelView.setCellValue(mRow, mCol++, intGroupConfirmed);

                                // Writes the same provisional columns as the header so later cells
                                // stay aligned.
                                if (!checkBoxExclprovisional.Checked)
                                    mExcelView.setCellValue(mRow, mCol++, intGroupProvisional.ToString());

                                mExcelView.setCellValue(mRow, mCol++, occupancyPer.ToString());
                                mExcelView.setCellValue(mRow, mCol++, dblRoomDepartRev.ToString("0.00"));
                                mExcelView.setCellValue(mRow, mCol++, dblRevExcl.ToString("0.00"));
                                mExcelView.setCellValue(mRow, mCol++, avgRate.ToString("0.00"));
                                mExcelView.setCellValue(mRow, mCol++, intDepartureRooms);

                                decimal decAdult = SdlDB.SQLGetDecimal(dr[8]);
                                decimal decChildren = SdlDB.SQLGetDecimal(dr[9]);
                                // Negative adult or child counts count as zero in the combined
                                // total, yet are written unchanged in their own columns. For
                                // example, 2 adults and -1 children show 2, -1 and 2.
                                decimal decChildrenZero = decChildren < 0 ? 0 :decChildren;
                                decimal decAdultZero = decAdult < 0 ? 0: decAdult;
                                decimal totalGuest = decAdultZero + decChildrenZero;

                                mExcelView.setCellValue(mRow, mCol++, decAdult); //Adults
                                mExcelView.setCellValue(mRow, mCol++, decChildren); //Children
                                mExcelView.setCellValue(mRow, mCol++, totalGuest); //Adults & Children 

                                // After the last row of a table that ended in its forecast
                                // section, a forecast Subtotal row and then a Total row are added.
                                if (intRowIndex+1 >= dataTable.Rows.Count & blnFirstAdd){ //forecast subtotal
                                    mCol = 1;
                                    // Borders the last data row, then moves to a new row for the
                                    // subtotal.
                                    mExcelView.setBordersThin(this.mRow, 1, this.mRow, intTotalCols, Color.Black, ClosedXML.BorderSide.Bottom);
                                    mRow++;
                                    mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                    mExcelView.setRowFontBold(mRow);
                                    mExcelView.setCellValue(mRow, mCol, "Subtotal");

                                    // Fills columns 2 through 18. Occupancy and average rate are
                                    // recomputed from the section sums, and every other column
                                    // gets a sum formula over the section's rows.
                                    for (int a = 2; a <= intTotalCols; a++){
                                        if (checkBoxExclprovisional.Checked && a == 9 || !checkBoxExclprovisional.Checked && a == 11) {
                                            // Section occupancy is total sold over total
                                            // available, not the sum of daily ratios. For example,
                                            // 170 sold of 200 available gives 0.85.
                                            mExcelView.setCellValue(mRow, a, intSRTotal > 0 ? (intRRTotal / (decimal) intSRTotal).ToString() : "0");
                                             }

                                           else if (checkBoxExclprovisional.Checked && a == 12 || !checkBoxExclprovisional.Checked && a == 14){
                                           // Section average rate is section revenue over section
                                           // sold rooms, so 18000 over 170 gives 105.88. It is 0
                                           // when nothing was sold.
                                           mExcelView.setCellFormula1(mRow, a, intRRTotal > 0 ? (roomRev/intRRTotal).ToString("0.00"): "0");
                                           }

                                            else {
                                             // Sums the column from intFirstRow down to the last
                                             // data row just above this subtotal.
                                             mExcelView.setCellSumFormula(mRow, a, intFirstRow, a, mRow - 1, a, 0);
                                            }
                                        }

                                    //total
                                    mExcelView.setBordersThin(this.mRow, 1, this.mRow, intTotalCols, Color.Black, ClosedXML.BorderSide.Bottom);
                                    mRow++;
                                    mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                    mExcelView.setRowFontBold(mRow);
                                    mExcelView.setCellValue(mRow, mCol, "Total");

                                  // A start date before today is taken to mean a history subtotal
                                  // sits above, so the Total combines both sections. Otherwise the
                                  // Total just repeats the forecast subtotal.
                                  if ( mStartDate.Date < DateTime.Now.Date) {
                                        for (int a = 2; a <= intTotalCols; a++){
                                            if (checkBoxExclprovisional.Checked && a == 9 || !checkBoxExclprovisional.Checked && a == 11) {
                                                // Total occupancy and average rate use the
                                                // whole-table sums rather than adding the two
                                                // section ratios.
                                                mExcelView.setCellValue(mRow, a, intSRA > 0 ? (intRRA /(decimal) intSRA).ToString() : "0");
                                                }else if (checkBoxExclprovisional.Checked && a == 12 || !checkBoxExclprovisional.Checked && a == 14)
                                                {
                                            mExcelView.setCellFormula1(mRow, a, intRRA > 0 ? (totalROomR/intRRA).ToString("0.00"): "0");
                                            }
                                            else {
                                                // In a table with a history part, intFirstRow - 3 is
                                                // the history subtotal row. After that row the code
                                                // skipped one blank row, wrote the Forecast heading
                                                // and set intFirstRow to the next row. The formula
                                                // adds that cell to the forecast subtotal just
                                                // above.
                                                mExcelView.setCellSumFormula1(mRow, a,  "=SUM(" + mExcelView.getCellName(intFirstRow - 3, a) + "," + mExcelView.getCellName(mRow - 1, a) + ")");
                                            }
                                            
                                        }
                                  }
                                 else {
                                      for (int a = 2; a <= intTotalCols; a++)
                                      {
                                            // Each cell references the forecast subtotal on the
                                            // row above.
                                            mExcelView.setCellSumFormula1(mRow, a, "=" + mExcelView.getCellName(mRow - 1, a));
                                            }
                                      }
                                    }
                                // While still in history, a subtotal is written only after the
                                // last past date or the last row of the table.
                                if (!blnFirstAdd)
                                {
                                    // With rows one day apart, the subtotal comes after the row
                                    // whose next day is today. For rows for two days ago and
                                    // yesterday, the first continues and yesterday gets the
                                    // subtotal.
                                    if ((intRowIndex + 1) < dataTable.Rows.Count) {
                                        //next date still before today
                                        if (dtmDate.Date.AddDays(1) < DateTime.Now.Date)
                                            continue;
                                    }

                                   
                                    mCol = 1;
                                    mExcelView.setBordersThin(this.mRow, 1, this.mRow, intTotalCols, Color.Black, ClosedXML.BorderSide.Bottom);
                                    mRow++;
                                    mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                    mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                    mExcelView.setRowFontBold(mRow);
                                    mExcelView.setCellValue(mRow, mCol, "Subtotal");

                                    // Same layout as the forecast subtotal, using the history
                                    // section sums and the rows from intFirstRow.
                                    for (int a = 2; a <= intTotalCols; a++) //history
                                    {
                                        if (checkBoxExclprovisional.Checked && a == 9 || !checkBoxExclprovisional.Checked && a == 11) {
                                            mExcelView.setCellValue(mRow, a, intSRTotal > 0 ? (intRRTotal / (decimal)intSRTotal).ToString() : "0");
                                        } else if (checkBoxExclprovisional.Checked && a == 12 || !checkBoxExclprovisional.Checked && a == 14) {
                                            mExcelView.setCellFormula1(mRow, a, intRRTotal > 0 ? (roomRev / intRRTotal).ToString("0.00") : "0");
                                        } else {
                                            mExcelView.setCellSumFormula(mRow, a, intFirstRow, a, mRow - 1, a, 0);
                                        }
                                    }
                                    // When more rows follow, the forecast section opens here. When
                                    // history ran to the end of the table, no Forecast heading or
                                    // Total row is written.
                                    if ((intRowIndex + 1) < dataTable.Rows.Count) {
                                        // Leaves one blank row before the Forecast heading; the
                                        // Total formula's intFirstRow - 3 offset depends on this
                                        // gap.
                                        mRow = mRow + 2;
                                        mExcelView.setRowContentAlignment(mRow, System.Drawing.ContentAlignment.MiddleRight);
                                        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
                                        mExcelView.setRowFontBold(mRow);
                                        mExcelView.setCellValue(mRow, mCol, "Forecast");
                                        blnFirstAdd = true;
                                        // Unlike the first-row case, the forecast sum range here
                                        // starts at the first data row after the heading.
                                        intFirstRow = mRow + 1;
                                        // Section sums restart for the forecast subtotal, while
                                        // the whole-table sums keep running for the Total row.
                                        intRRTotal = 0;
                                        intSRTotal = 0;
                                        roomRev = 0;
                                    }

                                }

                            }
                        }
                    }
                }
				}
			catch (Exception ex) {
				// Rethrows with the original message and keeps the caught exception as the inner
				// exception, so callers always receive the plain Exception type.
				throw new Exception(ex.Message,ex);
				}
			}
		}
}
