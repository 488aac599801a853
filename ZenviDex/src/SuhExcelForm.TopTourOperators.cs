/*
 * Builds the Top Tour Operators workbook. One SQL query returns a row for each active reservation
 * that overlaps the date range, joined to its account through Other_AccountID, with company,
 * agent, pax, revenue and bednights. The rows are folded into one TopTourOperatorStruct per
 * company. The list is then re-sorted and written three times, on sheets ranked by beds, revenue
 * and yield. The method reads shared form state: mStartDate and mEndDate for the range,
 * checkBoxInclCompTypes and AccProductTypes as filters, and mExcelView with the mRow/mCol cursor,
 * which each sheet resets.
 */
using DorraVan;
using Newtonsoft.Json.Linq;
using JalvaVel;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	// Report Name : "Top Tour Operators"
	public partial class SuhExcelForm : JalvaVel.FormTemplate
	{

		/// <summary>
		/// Runs the query, groups the rows by company and draws three sheets; when the query yields
		/// no rows, nothing is written to the workbook.
		/// </summary>
		private void printTopTourOperators()
		{
			List<TopTourOperatorStruct> topTourOperatorsList = new List<TopTourOperatorStruct>();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			// Each result row has five columns, read by index below: 0 company name; 1 agent,
			// which is the account's contact when ContactID > 0 and otherwise the reservation's
			// first contact; 2 pax; 3 the sum of uncancelled transactions, filtered by product
			// type; 4 bednights, which is pax times nights over the whole stay. The range test
			// keeps stays that arrive on or before the end date and depart after the start date.
			sb.Append("SELECT A.Name,(case when (A.ContactID > 0) then  (SELECT ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname,'') + ' ' + ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,'') from " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=A.ContactID) else (SELECT ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname,'') + ' ' + ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,'') from " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=(SELECT TOP 1 (ContactID) FROM SxReservationContacts X WITH (NOLOCK) WHERE X.ReservationID = R.ReservationID )) end) AS Agent,(R.Adults + R.Child1 + R.Child2 + R.Child3) ,(SELECT SUM(Amount) FROM SdTransactions T WITH (NOLOCK) WHERE T.ReservationID = R.ReservationID AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType <> " + 1.ToString() + "))),((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY,R.DateArrival,R.DateDepart)) FROM SdReservations R WITH (NOLOCK) INNER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A WITH (NOLOCK) on A.AccountID = R.Other_AccountID WHERE R.DateArrival <= @EndDate AND R.DateDepart > @StartDate AND R.IsActive = " + SdlDB.SQLBoolean(true));

			// When the box is clear, reservations of type 1 are dropped; when it is ticked, no
			// type filter is added.
			if (!checkBoxInclCompTypes.Checked)
			{
				sb.Append(" AND R.ReservationTypeID <>" + 1.ToString());
			}

			sb.Append(" AND R.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (");

			// The IDs are written into the IN list, separated by commas; for example, [3, 7] gives
			// "IN (3 , 7 ))" once the closing brackets are appended.
			if (!SdlCache.ListIsNullOrEmpty<Int32>(AccProductTypes.AccProductTypes))
			{
				for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
				{
					if (i != 0)
					{
						sb.Append(" , ");
					}
					sb.Append(AccProductTypes.AccProductTypes[i]);
				}
			}
			else
			{
				// A null or empty list still needs one value so the IN clause stays valid SQL.
				sb.Append(" 0");
			}

			sb.Append(" ))");

			// Sorting by company name lets the loop group rows by comparing each row with the
			// previous one; without it, one company would be split into several entries.
			sb.Append(" ORDER BY A.Name,Agent");

			List<DBParam> acclist = new List<DBParam>();

			// Both dates are passed as parameters with the time of day removed.
			DBParam dbParam = new DBParam();
			dbParam.Name = @"@StartDate";
			dbParam.DBType = DbType.DateTime;
			dbParam.Value = mStartDate.Date;
			acclist.Add(dbParam);

			dbParam = new DBParam();
			dbParam.Name = @"@EndDate";
			dbParam.DBType = DbType.DateTime;
			dbParam.Value = mEndDate.Date;
			acclist.Add(dbParam);

			DataTable table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sb.ToString(), acclist));

			if (table != null && table.Rows != null && table.Rows.Count > 0)
			{
				string prevCompanyName = string.Empty;
				string prevAgent = string.Empty;
				// Running totals for the current company; rooms sold counts reservation rows, so
				// each reservation counts as one room.
				int totPax = 0;
				int totBedsSold = 0;
				int totRoomsSold = 0;
				decimal totAmount = 0;
				foreach (DataRow iRow in table.Rows)
				{
					// A change of name closes the previous company, and the empty check stops the
					// first row from emitting an empty entry. Yield is revenue per bednight, set
					// to 0 when there are no bednights. Example: 2 pax for 3 nights at 600 plus 1
					// pax for 2 nights at 200 gives Pax 3, Beds 8, Rooms 2, Revenue 800, Yield
					// 100.
					if (!string.IsNullOrEmpty(prevCompanyName) && prevCompanyName != SdlDB.SQLGetString(iRow[0]))
					{
						topTourOperatorsList.Add(new TopTourOperatorStruct
						{
							CompanyName = prevCompanyName,
							Pax = totPax,
							Beds = totBedsSold,
							Rooms = totRoomsSold,
							Revenue = totAmount,
							Yield = totBedsSold == 0 ? totBedsSold : totAmount / totBedsSold,
						});
						// The reset happens before the current row is added, so the row that
						// triggered the flush starts the next company's totals.
						totRoomsSold = totPax = totBedsSold = 0;
						totAmount = 0;
					}
					totBedsSold += SdlDB.SQLGetId(iRow[4]);
					prevCompanyName = SdlDB.SQLGetString(iRow[0]);
					prevAgent = SdlDB.SQLGetString(iRow[1]);
					totPax += SdlDB.SQLGetId(iRow[2]);
					totAmount += SdlDB.SQLGetDecimal(iRow[3]);
					totRoomsSold++;
				}
				// lasts
				if (!string.IsNullOrEmpty(prevCompanyName))
				{
					// Flushes the final company after the loop, on the same terms as the earlier
					// companies; this is the only place AgentName is set, and it
					// holds the agent of the last row read.
					topTourOperatorsList.Add(new TopTourOperatorStruct
					{
						AgentName = prevAgent,
						CompanyName = prevCompanyName,
						Pax = totPax,
						Beds = totBedsSold,
						Rooms = totRoomsSold,
						Revenue = totAmount,
						Yield = totBedsSold == 0 ? totBedsSold : totAmount / totBedsSold,
					});
				}
			}

			// No sheet is drawn when no company was collected.
			if (!SdlCache.ListIsNullOrEmpty<TopTourOperatorStruct>(topTourOperatorsList))
			{
				// The loop index picks the sort key, the sheet, and the column highlighted later:
				// 3 for beds, 5 for revenue, 6 for yield.
				for (int Sheet = 0; Sheet < 3; Sheet++)
				{
					// Each data row overwrites this with the revenue column, 5. That column holds
					// the Average Rate p/p label, and the formula goes one column right, in yield.
					// The 7 would only remain if no data row were written.
					int borderUpTo = 7;

					switch (Sheet)
					{
						case 0:
							// Each sort works on the list left by the previous sheet;
							// OrderByDescending is stable, so ties keep that earlier order.
							topTourOperatorsList = topTourOperatorsList.OrderByDescending(D => D.Beds).ToList();
							mExcelView.setActiveSheetName("TOP BEDNIGHT PERFORMING TOUR OPERATOR");
							break;
						case 1:
							topTourOperatorsList = topTourOperatorsList.OrderByDescending(D => D.Revenue).ToList();
							mExcelView.addSheet("TOP REVENUE PERFORMING TOUR OPERATOR");
							// The first sheet reuses and renames the active sheet; later sheets
							// are added and then selected by number so drawing goes to them.
							mExcelView.setActiveSheet(2);
							break;
						case 2:
							topTourOperatorsList = topTourOperatorsList.OrderByDescending(D => D.Yield).ToList();
							mExcelView.addSheet("TOP YIELD PERFORMING TOUR OPERATOR");
							mExcelView.setActiveSheet(3);
							break;
					}

					// The cursor restarts at the top of each sheet before the header helpers,
					// which share mRow and mCol.
					mRow = 1; mCol = 1;
					printEstHeaderInfo();
					printReportName("Top Tour Operators for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));

					mExcelView.setCellValue(mRow, mCol, "This report displays a total of all accommodation income for a selected period for selected criteria based on the Booked By company and works out the contribution of each company’s value to the total. As an example, you can now measure the effect a certain Booked By company has on your overall income over a period of time.");
					// Leaves one blank row under the description, above the column headers.
					mRow++; mRow++;
					mCol = 1;

					// Header row of six columns, each with a width, caption and alignment; revenue
					// and yield also get the currency format for the whole column. Afterwards mCol
					// is 7, so mCol - 1 below means column 6.
					mExcelView.setRowFontSize(mRow, 12);
					mExcelView.setRowHeight(mRow, 30);
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColWidth(mCol, 39.50);
					mExcelView.setCellValue(mRow, mCol, @"BOOKING COMPANY");
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
					mCol++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColWidth(mCol, 13.50);
					mExcelView.setCellValue(mRow, mCol, @"PAX");
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mCol++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColWidth(mCol, 16.33);
					mExcelView.setCellValue(mRow, mCol, @"BEDS SOLD");
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mCol++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColWidth(mCol, 16.50);
					mExcelView.setCellValue(mRow, mCol, @"ROOMS SOLD");
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mCol++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColWidth(mCol, 27.33);
					mExcelView.setCellValue(mRow, mCol, @"TOTAL REVENUE");
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mCol++;
					mExcelView.setRowFontBold(mRow);
					mExcelView.setColWidth(mCol, 21.83);
					mExcelView.setCellValue(mRow, mCol, @"YIELD / ACHIEVED RATE PER PERSON");
					mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
					mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
					mExcelView.setCellWrapText(mRow, mCol);
					mExcelView.setRangeRowColor(mRow, 1, mCol, Color.FromArgb(216, 216, 216));
					mExcelView.setBordersThin(mRow, 1, mRow, mCol, Color.Black, ClosedXML.BorderSide.Bottom);
					mExcelView.setBorderOutside(mRow, 1, mRow, mCol, Color.Black);
					mCol++;

					// First data row, used by the borders, the column highlight and the SUM and
					// AVERAGE ranges.
					int firsRow = mRow + 1;

					for (int i = 0; i < topTourOperatorsList.Count; i++)
					{
						mRow++; mCol = 1;

						mExcelView.setRowHeight(mRow, 15.75);
						mExcelView.setRowFontSize(mRow, 12);
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].CompanyName);
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].Pax);
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].Beds);
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].Rooms);
						borderUpTo = mCol;
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].Revenue.ToString("0.00"));
						// The top-ranked company is filled green from column 2 to 6; mCol is 6
						// here, after the revenue cell.
						if (i == 0)
						{
							mExcelView.setRangeRowColor(mRow, 2, mCol, Color.FromArgb(197, 224, 178));
						}
						mExcelView.setCellValue(mRow, mCol++, topTourOperatorsList[i].Yield.ToString("0.00"));
					}
					int lastRow = mRow;

					mExcelView.setBordersThin(firsRow, 1, lastRow, mCol - 1, Color.Black, ClosedXML.BorderSide.Bottom);
					mExcelView.setBorderOutside(firsRow, 1, lastRow, mCol - 1, Color.Black);

					// Highlights the data rows of the column this sheet is ranked by.
					switch (Sheet)
					{
						case 0:
							mExcelView.setRangeColColor(3, firsRow, lastRow, Color.FromArgb(197, 224, 178));
							break;
						case 1:
							mExcelView.setRangeColColor(5, firsRow, lastRow, Color.FromArgb(197, 224, 178));
							break;
						case 2:
							mExcelView.setRangeColColor(6, firsRow, lastRow, Color.FromArgb(197, 224, 178));
							break;
					}

					// Totals row directly under the data: SUM formulas over the data rows for
					// columns 2 to 5 (pax, beds, rooms, revenue); yield gets no total.
					mRow++; mCol = 2;
					mExcelView.setRowHeight(mRow, 15.75);
					mExcelView.setRowFontSize(mRow, 12);
					string sumCell = mExcelView.getCellName(mRow, mCol);
					mExcelView.setCellSumFormula(mRow, mCol, firsRow, mCol, lastRow, mCol);
					mCol++;
					mExcelView.setCellSumFormula(mRow, mCol, firsRow, mCol, lastRow, mCol);
					mCol++;
					mExcelView.setCellSumFormula(mRow, mCol, firsRow, mCol, lastRow, mCol);
					mCol++;
					mExcelView.setCellSumFormula(mRow, mCol, firsRow, mCol, lastRow, mCol);
					mCol++;

					mExcelView.setBordersThin(mRow, 2, mRow, mCol - 1, Color.Black, ClosedXML.BorderSide.Bottom);
					mExcelView.setBorderOutside(mRow, 2, mRow, mCol - 1, Color.Black);
					mRow++;
					// Skips a blank row, then puts the label and an AVERAGE of the yield column.
					// This is a plain mean of each company's yield, not total revenue divided by
					// total beds.
					mRow++;
					mExcelView.setRowHeight(mRow, 15.75);
					mExcelView.setRowFontSize(mRow, 12);
					mExcelView.setCellFontBold(mRow, borderUpTo);
					mExcelView.setCellValue(mRow, borderUpTo, @"Average Rate p/p");

					string firstrow = mExcelView.getCellName(firsRow, borderUpTo + 1);
					string lastrow = mExcelView.getCellName(lastRow, borderUpTo + 1);
					mExcelView.setCellFormula1(mRow, borderUpTo + 1, "=AVERAGE(" + firstrow + ":" + lastrow + ")");

					mExcelView.setBordersThin(mRow, borderUpTo, mRow, borderUpTo + 1, Color.Black, ClosedXML.BorderSide.Bottom);
					mExcelView.setBorderOutside(mRow, borderUpTo, mRow, borderUpTo + 1, Color.Black);
				}
			}
		}
	}
}
