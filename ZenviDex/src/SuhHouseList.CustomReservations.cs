/*
 * Builds Excel house-list reports from reservation data. GenerateButton_Click creates a ClosedXML
 * workbook, reads the date range from the pickers, runs the builder chosen by mReportName and then
 * shows the workbook. getReservationsCustom queries the active venue's reservations and writes one
 * sheet row per guest, advancing the shared mRow cursor and adding adults into mealAdults across
 * calls. For venues 15891 and 17290 it finds columns by header name in mStayColumns,
 * mArriveColumns and mDepartColumns, so setLayout must fill those lists first.
 * getSelectedParametersString turns the selected product types into a SQL product filter.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public partial class SuhHouseList : JalvaVel.FormTemplate
	{
		#region Excel printing

		//CURRENTLY THIS ONLY RETRIEVES GUEST AND MAKES NECESSARY CELLS
		private void getReservationsCustom(DateTime pDate1, DateTime pDate2, bool pIsActive, System.String pWhereStr, System.String pOrderByStr, CustomType pType) 
		{
			// Adults are counted for this call only; the running total across the arrive, stayover
			// and depart calls is kept in mealAdults.
			int adultSum = 0;
			// Any exception is written to the log and swallowed, so rows already written before
			// the failure stay in the sheet.
			try
			{
				// Rows are read by position, so the column order here is fixed: 0 ReservationID, 1
				// ProductID, 2 Adults, 3 arrival, 4 departure, 5 reason, 6 ContactID, 7 referral
				// name, 8 Remarks, 9 market category, 10 ETA or start time, 11 text3 name, 12 ETD
				// or end time. Inserting a column shifts every later index.
				string selectClause	=	"SELECT SdReservations.ReservationID,SdReservations.ProductID,SdReservations.Adults,SdReservations.DateArrival,SdReservations.DateDepart,"+
					"(SELECT TOP 1 reason.Description FROM SdlReservationReasons AS reason (NOLOCK) WHERE reason.ReservationReasonID=SdReservations.ReservationReasonID) AS ResReason,"+
					"SdReservations.ContactID,"+
					"(SELECT TOP 1 SdlReferals.Name FROM SdlReferals (NOLOCK) WHERE SdlReferals.ReferalID = SdReservations.ReferalID AND SdReservations.ReferalID IS NOT NULL ) AS ReservationStatus ,"+
					"SdReservations.Remarks,"+
					"(SELECT TOP 1 Name FROM SdlMarketCategories WITH (NOLOCK) WHERE SdlMarketCategories.MarketCategoryID = SdReservations.MarketCategoryID AND SdReservations.MarketCategoryID IS NOT NULL ) AS MarketCat,"+
					"CASE WHEN Is24Hours="+SdlDB.SQLBoolean(true)+" THEN ETA ELSE SdReservations.StartTime END,"+
					"(SELECT T.Name FROM SdlReservationText3s T (NOLOCK) WHERE T.ReservationText3ID=SdReservations.ReservationText3ID),"+
					"CASE WHEN Is24Hours="+SdlDB.SQLBoolean(true)+" THEN ETD ELSE SdReservations.EndTime END";
				// SdlProducts is joined so that an ORDER BY such as " Order By
				// SdlProducts.DispSequence" can refer to it; the LEFT join keeps reservations
				// whose product has no match.
				string fromClause = " FROM SdReservations WITH (NOLOCK)"+
					" LEFT OUTER JOIN SdlProducts (NOLOCK) ON SdReservations.ProductID = SdlProducts.ProductID";
				// pWhereStr is appended as raw SQL after the fixed filters, so it must start with
				// " AND". These fixed clauses do not use @Date1 or @Date2; any date condition has
				// to come in through pWhereStr.
				string whereClause = " WHERE " +
					" SdReservations.IsActive= "+SdlDB.SQLBoolean(pIsActive) +
					" AND SdReservations.NoShow= " + SdlDB.SQLBoolean(false) +
					" AND SdReservations.VenueID= " + mActiveVenue.VenueID.ToString() +
					" AND SdReservations.ReservationStatusID<>" + ((int)BelraBex.Enums.ReservationStatusConsts.Blocked).ToString() +
					" AND SdReservations.ProductID IS NOT NULL " + pWhereStr;
				// The ORDER BY text is appended directly, so it needs its own leading space and
				// keyword, or it can be empty.
				string orderByClause = pOrderByStr;

				string query = selectClause + fromClause + whereClause + orderByClause;

				DBParam p;
				List<DBParam> lstDBParams = new List<DBParam>();
				p = new DBParam();
				p.Name="@Date1";
				p.DBType = DbType.DateTime;
				// For venues 17290 and 15891 both bound dates move forward one day before being
				// cut to midnight. For example, a pDate1 of the 10th at 14:00 binds as the 11th at
				// 00:00. Other venues bind the 10th at 00:00.
				if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891){
					p.Value=pDate1.AddDays(1).Date;
				} else { 
					p.Value=pDate1.Date;
				}
				lstDBParams.Add(p);
				p = new DBParam();
				p.Name="@Date2";
				p.DBType = DbType.DateTime;
				if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891){
					p.Value=pDate2.AddDays(1).Date;
				} else { 
					p.Value=pDate2.Date;
				}
				lstDBParams.Add(p);

				DataTable theTable;
				DataSet theSet;

				theSet = SdlDB.DBServer.GetDataSet2(query,lstDBParams);
				theTable = SdlDB.GetDataSetTable(theSet);
				foreach (DataRow dr in theTable.Rows)
				{
					// Column 0 holds the reservation ID, which is used to load the guests attached
					// to it.
					int resID = SdlDB.SQLGetId(dr[0]);

					// Keeps the first sheet row of this reservation so the border can span all of
					// its guest rows.
					int currentRow = mRow;

					// Each contact gets its own sheet row. A reservation with no contacts writes
					// nothing and leaves mRow unchanged.
					List<GuestInfo> contArray = SdlDB.DBServer.GetContactsArray(resID);

					// mRow advances once per guest, so after the loop it points one past this
					// reservation's last row.
					for (int i = 0;i<contArray.Count;i++,mRow++)
					{
						mExcelView.setRowWrapText(mRow);
						mExcelView.setCellValue(mRow,2,contArray[i].Name);

						// Only the first guest row carries the reservation fields, and the adults
						// are counted once per reservation. Later guests get just their name in
						// column 2.
						if (i==0)
						{
							mExcelView.setCellValue(mRow,1,SdlCache.GetProductName(SdlDB.SQLGetId(dr[1])));
							// Convert.ToInt16 throws on a DBNull Adults value, and the outer catch
							// then ends the whole report section.
							adultSum += Convert.ToInt16(dr[2]);
							mExcelView.setCellValue(mRow,3,Convert.ToInt16(dr[2]));

							switch(pType)
							{
								case CustomType.stayover:
									// Columns are looked up by header name, plus one, because
									// IndexOf is zero-based and sheet columns are one-based. For
									// example, "Arrival" at index 3 goes to column 4. The names
									// must match the strings setLayout adds.
									if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891) {
										mExcelView.setCellValue(mRow, mStayColumns.IndexOf("Arrival") + 1, SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow, mStayColumns.IndexOf("Departure") + 1, SdlDB.SQLGetDateTime(dr[4]).ToString("dd/MM/yyyy"));
										// Nights is the whole-day difference of the dates, so
										// arriving on the 3rd and departing on the 7th gives 4.
										mExcelView.setCellValue(mRow, mStayColumns.IndexOf("Nights") + 1, (SdlDB.SQLGetDateTime(dr[4]).Date - SdlDB.SQLGetDateTime(dr[3]).Date).Days);
										mExcelView.setCellValue(mRow, mStayColumns.IndexOf("Car Reg1 No.") + 1, contArray[i].CarReg1No);
										// The cell is set to text format "@" before the remarks
										// are written, so Excel keeps the value as typed.
										mExcelView.setCellFormat(mRow, mStayColumns.IndexOf("Notes") + 1, "@");
										mExcelView.setCellValue(mRow, mStayColumns.IndexOf("Notes") + 1, SdlDB.SQLGetString(dr[8]).Trim());
									} else {
										// Other venues use fixed column numbers instead of the
										// header lists.
										mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow,6,(SdlDB.SQLGetDateTime(dr[4]).Date - SdlDB.SQLGetDateTime(dr[3]).Date).Days);
										mExcelView.setCellValue(mRow,7,SdlDB.SQLGetString(dr[5]).Trim());
										// The visit count makes a separate database call for every
										// reservation row.
										mExcelView.setCellValue(mRow,8,SdlDB.DBServer.CountReservationsForContact(SdlDB.SQLGetId(dr[6])).ToString());
										mExcelView.setCellValue(mRow,9,SdlDB.SQLGetString(dr[7]).Trim());
										mExcelView.setCellValue(mRow,10,contArray[i].CarReg1No);
										mExcelView.setCellFormat(mRow,10,"@");
										mExcelView.setCellValue(mRow,11,SdlDB.SQLGetString(dr[8]).Trim());
									}
									break;
								case CustomType.depart:
									if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891) {
										// The header name comes from the venue setting
										// ReservationText3, which sits at index 3 of
										// mDepartColumns. The fixed column 4 on the next line is
										// therefore the same cell.
										mExcelView.setCellValue(mRow, mDepartColumns.IndexOf(mActiveVenue.ReservationText3) + 1, SdlDB.SQLGetString(dr[11]).Trim());
										mExcelView.setCellFormatText(mRow, 4);
										mExcelView.setCellValue(mRow, mDepartColumns.IndexOf("ETD") + 1, SdlDB.SQLGetString(dr[12]).Trim());
										// The ETD value is a string from column 12, and "HH:mm"
										// only sets how the cell is shown.
										mExcelView.setCellFormat(mRow, mDepartColumns.IndexOf("ETD") + 1, "HH:mm");
										mExcelView.setCellValue(mRow, mDepartColumns.IndexOf("Nights") + 1, (SdlDB.SQLGetDateTime(dr[4]).Date - SdlDB.SQLGetDateTime(dr[3]).Date).Days);
										mExcelView.setCellValue(mRow, mDepartColumns.IndexOf("Car Reg1 No.") + 1, contArray[i].CarReg1No);
										mExcelView.setCellValue(mRow, mDepartColumns.IndexOf("Notes") + 1, SdlDB.SQLGetString(dr[8]).Trim());
									} else {
										mExcelView.setCellValue(mRow,4,SdlDB.SQLGetString(dr[11]).Trim());
										mExcelView.setCellFormatText(mRow,4);
										mExcelView.setCellValue(mRow,5,SdlDB.SQLGetString(dr[12]).Trim());
										mExcelView.setCellFormat(mRow,5,"HH:mm");
										// On the depart section, notes are added only when the
										// active sheet is named "Meals".
										if (mExcelView.getActiveSheetName()== "Meals") {
											mExcelView.setCellValue(mRow,11,SdlDB.SQLGetString(dr[8]).Trim());
										}
									}
									break;
								case CustomType.arrive:
									if (mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891) {
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("Departure") + 1,SdlDB.SQLGetDateTime(dr[4]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("Nights") + 1,(SdlDB.SQLGetDateTime(dr[4]).Date - SdlDB.SQLGetDateTime(dr[3]).Date).Days);
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("Reason") + 1,SdlDB.SQLGetString(dr[5]).Trim());
										mExcelView.setCellFormat(mRow,mArriveColumns.IndexOf("Notes") + 1,"@");
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("Notes") + 1,SdlDB.SQLGetString(dr[8]).Trim());
										// Headers taken from venue settings are found by IndexOf,
										// which returns the first match. If a setting's text
										// equals another header, both values go to that first
										// column.
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf(SdlCache.ActiveVenueContactText2) + 1,contArray[i].ContactText2);
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf(mActiveVenue.ReservationText1) + 1,SdlDB.SQLGetString(dr[9]).Trim());
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("ETA") + 1,SdlDB.SQLGetString(dr[10]).Trim());
										mExcelView.setCellFormat(mRow,mArriveColumns.IndexOf("ETA") + 1,"HH:mm");
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf(mActiveVenue.ReservationText3) + 1,SdlDB.SQLGetString(dr[11]).Trim());
										mExcelView.setCellValue(mRow,mArriveColumns.IndexOf("ETD") + 1,SdlDB.SQLGetString(dr[12]).Trim());
										mExcelView.setCellFormat(mRow,mArriveColumns.IndexOf("ETD") + 1,"HH:mm");
									} else {
										mExcelView.setCellValue(mRow,4,SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow,5,SdlDB.SQLGetDateTime(dr[4]).ToString("dd/MM/yyyy"));
										mExcelView.setCellValue(mRow,6,(SdlDB.SQLGetDateTime(dr[4]).Date - SdlDB.SQLGetDateTime(dr[3]).Date).Days);
										mExcelView.setCellValue(mRow,7,SdlDB.SQLGetString(dr[5]).Trim());
										mExcelView.setCellValue(mRow,8,SdlDB.DBServer.CountReservationsForContact(SdlDB.SQLGetId(dr[6])).ToString());
										mExcelView.setCellValue(mRow,9,SdlDB.SQLGetString(dr[7]).Trim());
										mExcelView.setCellValue(mRow,10,contArray[i].CarReg1No);
										mExcelView.setCellFormat(mRow,10,"@");
										mExcelView.setCellValue(mRow,11,SdlDB.SQLGetString(dr[8]).Trim());
										mExcelView.setCellValue(mRow,12,contArray[i].ContactText1);
										mExcelView.setCellValue(mRow,13,contArray[i].ContactText2);
										// Column 9 is the market category and column 10 is ETA, or
										// StartTime when Is24Hours is not true.
										mExcelView.setCellValue(mRow,14,SdlDB.SQLGetString(dr[9]).Trim());
										mExcelView.setCellValue(mRow,15,SdlDB.SQLGetString(dr[10]).Trim());
										mExcelView.setCellFormat(mRow,15,"HH:mm");
										mExcelView.setCellValue(mRow,16,SdlDB.SQLGetString(dr[11]).Trim());
										mExcelView.setCellValue(mRow,17,SdlDB.SQLGetString(dr[12]).Trim());
										mExcelView.setCellFormat(mRow,17,"HH:mm");
									}
									break;
							}
						}
					}
					// For other venues the border width depends on the section: 17 columns for the
					// CustomType member with value zero, 5 for depart and 11 for stayover.
					if (mActiveVenue.VenueID != 17290 && mActiveVenue.VenueID != 15891) {
						if (pType == 0)
						{
							mExcelView.setBordersThin(currentRow,1,mRow-1,17,Color.Black);
						}
						else if (pType == CustomType.depart)
						{
							mExcelView.setBordersThin(currentRow,1,mRow-1,5,Color.Black);
						}
						else if (pType == CustomType.stayover)
						{
							mExcelView.setBordersThin(currentRow,1,mRow-1,11,Color.Black);
						}
					} else { 
						 // For the two listed venues every section uses mStayColumns.Count.
						 // setLayout gives all three lists 13 entries for these venues, so the
						 // widths agree.
						 mExcelView.setBordersThin(currentRow,1,mRow-1,mStayColumns.Count,Color.Black);
					}
				}

				//Meal report sums adults for the day
				if ((mActiveVenue.VenueID == 17290 || mActiveVenue.VenueID == 15891) && mReportName == ReportName.HouseListCustomOne) {
					// mealAdults carries across calls, and the grand total is written when the
					// depart call runs. For example, 10 arriving, 6 staying over and 4 departing
					// adults show 20 in bold under the last depart row.
					mealAdults += adultSum;
					if (pType == CustomType.depart) {
						mExcelView.setRowFontBold(mRow);
						mExcelView.setCellAlignment(mRow,2,HorizontalAlignment.Right);
						mExcelView.setCellValue(mRow,3,mealAdults);
					}
				} else if (mExcelView.getActiveSheetName() == "Meals") {
					// On a "Meals" sheet the per-call total goes in the row after the last guest.
					// On the depart call the grand total goes two rows lower, leaving one blank
					// row between them.
					mExcelView.setRowFontSize(2,16);
					mealAdults += adultSum;
					mExcelView.setCellValue(mRow,2,"Total:");
					mExcelView.setCellValue(mRow,3,adultSum);
					if (pType == CustomType.depart) {
						mExcelView.setRowFontBold(mRow+2);
						mExcelView.setRowFontSize(mRow+2,16);
						mExcelView.setCellValue(mRow+2,2,"Total:");
						mExcelView.setCellValue(mRow+2,3,mealAdults);
					}
					// The page margins are set again after each section is written.
					mExcelView.SetMargins(1,0,0.0,0.0);
				}
			}
			catch(Exception ex)
			{
				// Errors are logged and not shown to the user.
				SdlDB.WriteLog(ex);
			}

		}
		
		/// <summary>
		/// Writes the group list: the establishment header, the report title, an optional note on
		/// the accommodation value dates and a blank row, then the house-list header and the
		/// group's reservations sorted by product display order.
		/// </summary>
		private void GroupListDetails()
		{
			string			whereStr	=	"";
			string			orderByStr	=	"";

			printEstHeaderInfo();
			printReportName("Group List for "+mGroupReserName);

			if(AccomValCheckBox.Checked)
			{
				mExcelView.setRowFontBold(mRow);
				// The post-increment writes the note into the current row and then moves the
				// cursor below it.
				mExcelView.setCellValue(mRow++,1,@"The ""Accom Value"" column includes accommodation values for "+mStartDate.ToString("dd/MM/yyyy")+" to  "+mEndDate.ToString("dd/MM/yyyy"));				
			}

			mRow++;
			mCol = 1;

			// The filter starts with " AND", the same shape getReservationsCustom expects for
			// pWhereStr, and restricts rows to the selected group reservation.
			whereStr	=	"  AND SdReservations.Group_ReservationID = "+mGroupReserID.ToString();
			orderByStr	=	" Order By SdlProducts.DispSequence";
			printHouseListHeader();					
			getReservations(mStartDate,mEndDate,true,whereStr,orderByStr);
			mRow++;
			mCol=1;

		}

		/// <summary>
		/// Does nothing unless SdlDB.Active is set. Otherwise it builds a new workbook on every
		/// click, so no rows from an earlier report remain.
		/// </summary>
		private void GenerateButton_Click(object sender, System.EventArgs e)
		{						
			if(SdlDB.Active)
			{						
				Cursor oldCursor = this.Cursor;
				this.Cursor = Cursors.WaitCursor;

				// The sheet name depends on the venue, and getReservationsCustom later compares
				// the active sheet name with "Meals".
				if (mActiveVenue.VenueID == 15891) {
					mExcelView = new ClosedXML("Meals");
				} else if (mActiveVenue.VenueID == 17290) {
					mExcelView = new ClosedXML("1MD Daily Sheet");
				} else { 
					mExcelView = new ClosedXML(mReportName.ToString());
				}
				// The shared row and column cursors start at 1,1 because the workbook is new.
				mCol = mRow = 1;

				mStartDate = StartDateTimePicker.Value.Date; 
				
				// When the end picker is hidden the report covers the start date alone.
				if (EndDateTimePicker.Visible) 
				{
					mEndDate = EndDateTimePicker.Value.Date; 
				} 
				else 
				{
					mEndDate = mStartDate;
				}

				// The portrait radio button maps to setPageOrientation(false), so true means
				// landscape.
				if (fennolioPageOrientation1.radioButtonPortriat.Checked)
					mExcelView.setPageOrientation(false);
				else
					mExcelView.setPageOrientation(true);

				switch(mReportName)
				{
					case ReportName.GroupList:
						GroupListDetails();
						break;

					case ReportName.HouseList:
					case ReportName.HouseListCustomTwo:
						DailyReservations(false);
						break;

					// For venues 15891 and 17290, setLayout runs first because it fills the column
					// lists that getReservationsCustom indexes by header name. Other venues run
					// DailyReservations twice, with the custom header written between the two
					// runs.
					case ReportName.HouseListCustomOne:
						if (mActiveVenue.VenueID == 15891) {
							setLayout();
							HouseListCustomHeader(false);
							DailyReservations(false);
						} else if (mActiveVenue.VenueID == 17290) {
							setLayout();
							HouseListCustomHeader(false);
							DailyReservations(false);
						} else { 
							DailyReservations(false);
							HouseListCustomHeader(false);
							DailyReservations(true);
						}
					break;

					case ReportName.ArrivalsDepartures:
						ArrivalsDepartures();
						break;
                    case ReportName.GroupArrivalsDepartures:
                        GroupArrivalsDepartures();
                        break;
					case ReportName.HousekeepingDetailed:
						HouseKeeping(false);
						break;
					case ReportName.HousekeepingDetailedRemarks:
					case ReportName.HousekeepingCustom:
						HouseKeeping(true);
						break;
					case ReportName.HousekeepingSummarised:
						HouseKeepingSumarised();
						break;
					case ReportName.HouseListSummarised:
						HouseKeeping(true);
						break;
					case ReportName.ArrivalsDeparturesCustom:
						ArrivalsDeparturesCustom();
						break;
				}				
				// The workbook is shown only after the selected builder has finished, and then the
				// cursor is restored.
				mExcelView.showExcel();
				this.Cursor = oldCursor;
			}
		}

		#region Columns and layout
		/// <summary>
		/// Rebuilds the three header lists used by the custom report for the active venue. Clearing
		/// them first matters because another click appends again, and mStayColumns.Count sets the
		/// border width for two venues.
		/// </summary>
		private void setLayout() {
			mStayColumns.Clear();
			mDepartColumns.Clear();
			mArriveColumns.Clear();
			if (mActiveVenue.VenueID == 15891) {
				mExcelView.setAllContentAlignment(ContentAlignment.MiddleLeft);
				// columns formats first
				mExcelView.setColFormat(1, "@");
				mExcelView.setColFormat(2, "@");
				mExcelView.setColFormat(3, "0");
				mExcelView.setColFormat(4, "dd/MM/yyyy");
				mExcelView.setColFormat(5, "dd/MM/yyyy");
				mExcelView.setColFormat(6, "0");
				mExcelView.setColFormat(7, "@");
				mExcelView.setColFormat(8, "@");
				mExcelView.setColFormat(9, "@");
				mExcelView.setColFormat(10, "@");
				mExcelView.setColFormat(11, "@");
				mExcelView.setColFormat(12, "@");
				mExcelView.setColFormat(13, "@");
				mStayColumns.Add("Product");
				mStayColumns.Add("Guest");
				mStayColumns.Add("Adults");
				mStayColumns.Add("Arrival");
				mStayColumns.Add("Departure");
				mStayColumns.Add("Nights");
				mStayColumns.Add("Car Reg1 No.");
				mStayColumns.Add("Notes");
				mStayColumns.Add("Restaurant:");
				mStayColumns.Add("Pax:");
				mStayColumns.Add("Times:");
				mStayColumns.Add("Taxi:");
				mStayColumns.Add("Time in:");
				mArriveColumns.Add("Product");
				mArriveColumns.Add("Guest");
				mArriveColumns.Add("Adults");
				mArriveColumns.Add("Departure");
				mArriveColumns.Add("Reason");
				mArriveColumns.Add("Nights");
				mArriveColumns.Add(SdlCache.ActiveVenueContactText2);
				mArriveColumns.Add("Notes");
				mArriveColumns.Add(mActiveVenue.ReservationText1);
				mArriveColumns.Add("ETA");
				// The empty header keeps index 10, which is sheet column 11, free. ETA stays at
				// column 10, ReservationText3 at 12 and ETD at 13.
				mArriveColumns.Add("");
				mArriveColumns.Add(mActiveVenue.ReservationText3);
				mArriveColumns.Add("ETD");
				mDepartColumns.Add("Product");
				mDepartColumns.Add("Guest");
				mDepartColumns.Add("Adults");
				mDepartColumns.Add(mActiveVenue.ReservationText3);
				mDepartColumns.Add("ETD");
				mDepartColumns.Add("Nights");
				mDepartColumns.Add("Car Reg1 No.");
				mDepartColumns.Add("Notes");
				mDepartColumns.Add("Restaurant:");
				mDepartColumns.Add("Pax:");
				mDepartColumns.Add("Times:");
				mDepartColumns.Add("Taxi:");
				mDepartColumns.Add("Time in:");
				mExcelView.setColWidth(1,8);
				mExcelView.setColWidth(2,30.83);
				mExcelView.setColWidth(3,6);
				mExcelView.setColWidth(4,13);
				mExcelView.setColWidth(5,13);
				mExcelView.setColWidth(6,5);
				mExcelView.setColWidth(7,13);
				mExcelView.setColWidth(8,37.5);
				mExcelView.setColWidth(9,31.83);
				mExcelView.setColWidth(10,10);
				mExcelView.setColWidth(11,10);
				mExcelView.setColWidth(12,15);
				mExcelView.setColWidth(13,10);
			} else if (mActiveVenue.VenueID == 17290) {
				// Venue 17290 fits the sheet to the page width and sets margins instead of
				// per-column formats. Its header lists match those of 15891.
				mExcelView.FitToPagesWide();
				mExcelView.SetMargins(1,0,0.0,0.0);
				mExcelView.setAllContentAlignment(ContentAlignment.MiddleLeft);
				mExcelView.setColWidth(1,13);
				mExcelView.setColWidth(2,30.83);
				mExcelView.setColWidth(3,6);
				mExcelView.setColWidth(4,13);
				mExcelView.setColWidth(5,13);
				mExcelView.setColWidth(6,5);
				mExcelView.setColWidth(7,13);
				mExcelView.setColWidth(8,32.5);
				mExcelView.setColWidth(9,31.83);
				mExcelView.setColWidth(10,10);
				mExcelView.setColWidth(11,10);
				mExcelView.setColWidth(12,15);
				mExcelView.setColWidth(13,10);
				mStayColumns.Add("Product");
				mStayColumns.Add("Guest");
				mStayColumns.Add("Adults");
				mStayColumns.Add("Arrival");
				mStayColumns.Add("Departure");
				mStayColumns.Add("Nights");
				mStayColumns.Add("Car Reg1 No.");
				mStayColumns.Add("Notes");
				mStayColumns.Add("Restaurant:");
				mStayColumns.Add("Pax:");
				mStayColumns.Add("Times:");
				mStayColumns.Add("Taxi:");
				mStayColumns.Add("Time in:");
				mArriveColumns.Add("Product");
				mArriveColumns.Add("Guest");
				mArriveColumns.Add("Adults");
				mArriveColumns.Add("Departure");
				mArriveColumns.Add("Reason");
				mArriveColumns.Add("Nights");
				mArriveColumns.Add(SdlCache.ActiveVenueContactText2);
				mArriveColumns.Add("Notes");
				mArriveColumns.Add(mActiveVenue.ReservationText1);
				mArriveColumns.Add("ETA");
				mArriveColumns.Add("");
				mArriveColumns.Add(mActiveVenue.ReservationText3);
				mArriveColumns.Add("ETD");
				mDepartColumns.Add("Product");
				mDepartColumns.Add("Guest");
				mDepartColumns.Add("Adults");
				mDepartColumns.Add(mActiveVenue.ReservationText3);
				mDepartColumns.Add("ETD");
				mDepartColumns.Add("Nights");
				mDepartColumns.Add("Car Reg1 No.");
				mDepartColumns.Add("Notes");
				mDepartColumns.Add("Restaurant:");
				mDepartColumns.Add("Pax:");
				mDepartColumns.Add("Times:");
				mDepartColumns.Add("Taxi:");
				mDepartColumns.Add("Time in:");
			} else {
				// Other venues fill the lists, but getReservationsCustom writes fixed column
				// numbers for them. The 17 arrive headers and 5 depart headers match the border
				// widths used there.
				mStayColumns.Add("Product");
				mStayColumns.Add("Guest");
				mStayColumns.Add("Adults");
				mStayColumns.Add("Arrival");
				mStayColumns.Add("Departure");
				mStayColumns.Add("Nights");
				mStayColumns.Add("Reason");
				mStayColumns.Add("Visits");
				mStayColumns.Add("Source");
				mStayColumns.Add("Car Reg1 No.");
				mStayColumns.Add("Notes");
				mStayColumns.Add("Restaurant:");
				mStayColumns.Add("Pax:");
				mStayColumns.Add("Times:");
				mStayColumns.Add("Taxi:");
				mStayColumns.Add("Time in:");
				mArriveColumns.Add("Product");
				mArriveColumns.Add("Guest");
				mArriveColumns.Add("Adults");
				mArriveColumns.Add("Arrival");
				mArriveColumns.Add("Departure");
				mArriveColumns.Add("Nights");
				mArriveColumns.Add("Reason");
				mArriveColumns.Add("Visits");
				mArriveColumns.Add("Source");
				mArriveColumns.Add("Car Reg1 No.");
				mArriveColumns.Add("Notes");
				mArriveColumns.Add(SdlCache.ActiveVenueContactText1);
				mArriveColumns.Add(SdlCache.ActiveVenueContactText2);
				mArriveColumns.Add(mActiveVenue.ReservationText1);
				mArriveColumns.Add("ETA");
				mArriveColumns.Add(mActiveVenue.ReservationText3);
				mArriveColumns.Add("ETD");
				mDepartColumns.Add("Product");
				mDepartColumns.Add("Guest");
				mDepartColumns.Add("Adults");
				mDepartColumns.Add(mActiveVenue.ReservationText3);
				mDepartColumns.Add("ETD");
			}
		}
		#endregion

		#region eventhandler
		private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// Keeps the end date from falling before the start by moving it up to the start.
			// Assigning an equal value does not change it, so the handler does not loop.
			if(EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}			
		}

		private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
		{
			// The same rule runs when the end date changes: an end before the start snaps back to
			// the start.
			if(EndDateTimePicker.Value <= StartDateTimePicker.Value)
			{
				EndDateTimePicker.Value = StartDateTimePicker.Value;
			}
		}

		private void SuhHouseList_Load(object sender, System.EventArgs e)
		{

		}
		#endregion

		/// <summary>
		/// Builds a SQL fragment from active accommodation or conference products whose type is
		/// selected. With alias "r" and products 5 and 9 it returns " AND (r.ProductID = 5 OR
		/// r.ProductID = 9)".
		/// </summary>
		private string getSelectedParametersString(string pTableAlias)
		{
			string TemporaryString = "";

			// For assuring that the selected parameter is not the empty string
			if(!string.IsNullOrEmpty(pTableAlias.Trim()))
			{
				// The dot is added only for a non-blank alias, so an empty alias gives a bare
				// "ProductID".
				pTableAlias += ".";
			}

			// With no product types selected the loop is skipped and the method falls through to
			// the IS NULL branch.
			if (AccProductTypes.AccProductTypes.Count > 0) {
				foreach(SdhProduct product in SdlCache.Products)
				{
					if(product.IsActive)
					{
						if(SdlCache.IsAccommodation(product.ProductID) || SdlCache.IsConference(product.ProductID))
						{
							if(AccProductTypes.AccProductTypes.Contains(product.ProductTypeID))
							{
								TemporaryString = TemporaryString +pTableAlias + "ProductID = "+product.ProductID.ToString()+" OR ";
							}
						}
					}
				}
			}

			// Chops off the OR at the end
			if(!string.IsNullOrEmpty(TemporaryString.Trim()))
			{
				// Removes the trailing " OR ", which is four characters, then wraps the terms in
				// parentheses so the ORs do not bind with the other AND conditions.
				TemporaryString = TemporaryString.Substring(0,TemporaryString.Length - 4);
				TemporaryString = " AND (" + TemporaryString + ")";
			}
			else
			{
				
				// When no product matches, the fragment matches only rows with no product.
				// Combined with the ProductID IS NOT NULL filter in getReservationsCustom, that
				// returns no rows.
				TemporaryString = " AND " + pTableAlias + "ProductID IS NULL";
			}

			return TemporaryString;
		}
		#endregion
	}
}
