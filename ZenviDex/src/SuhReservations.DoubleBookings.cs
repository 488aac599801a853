/*
 * Finds double bookings and writes them into the form's Excel view. For each active, 24-hour
 * accommodation product, it checks a date range one day at a time and counts the active
 * reservations at the active venue that overlap that day. Days with more than one overlapping
 * reservation are turned into a list of quoted date literals, and a second query uses that list to
 * fetch the matching reservations and write them as rows. The methods share the mExcelView, mRow
 * and mCol fields as a write cursor. The two header writers add bold caption blocks;
 * printBookingsHeaderInfo must run before printCancelledBookingsHeaderInfo because it sets
 * mCancelledRow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using JalvaVel;
using static BelraBex.Structs;
using DorraVan;



namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
	public partial class SuhReservations : JalvaVel.FormTemplate
	{
		// Functions
		private void printDoubleBookings(DateTime pStartDate, DateTime pEndDate)
		{
			// This list is replaced for every product that passes the filters, so it only ever
			// holds one product's double dates.
			List<DateTime> doubleDates = new List<DateTime>();
			string dateStr             = "";

			// A product is checked only if it passes all three filters: it is active, it is
			// accommodation and it is marked 24-hour.
			foreach(var product in SdlCache.Products)
			{
				if(product.IsActive == false)
					continue;

				if(SdlCache.IsAccommodation(product.ProductID) == false)
					continue;

				if(SdlCache.Is24Hours(product.ProductID) == false)
					continue;

				// Process Date Range
				doubleDates = getDoubleDates(product.ProductID, pStartDate, pEndDate);
				// A product with no double dates writes nothing, so the Excel view only gets rows
				// for products that have a clash.
				if(doubleDates.Count > 0)
				{
					// The string is reset for each product so that one product's dates do not
					// carry over into the next product's IN list.
					dateStr = "";
					foreach(var doubleDate in doubleDates)
						dateStr += "'" + Convert.ToDateTime(doubleDate).ToString("dd/MM/yyyy") + "',";

					// The trailing comma is dropped. The string cannot be empty here because Count
					// is above zero. For example, two dates give two quoted dd/MM/yyyy values
					// joined by a single comma.
					dateStr = dateStr.Remove(dateStr.Length - 1, 1);
					// The quoted list is placed directly into the IN clauses of the reservation
					// query, so its quoting and comma layout must stay as built above.
					getDoubleBookings(product.ProductID, dateStr);
				}
			}	
		}

		/// <summary>
		/// Returns, in ascending order, each day in the range on which more than one active
		/// reservation for the product at the active venue overlaps that day.
		/// </summary>
		private List<DateTime> getDoubleDates(int pProductID, DateTime pStartDate, DateTime pEndDate)
		{
			string statement     = "";
			int count            = 0;
			List<DateTime> dates = new List<DateTime>();

			// Walks every calendar day from pStartDate to pEndDate inclusive, one query per day,
			// starting at midnight of pStartDate's day. If pStartDate is later than pEndDate
			// no day is checked and the list comes back empty.
			for(DateTime date=pStartDate.Date; date<=pEndDate; date=date.AddDays(1))
			{
				// A reservation overlaps the day if it departs after the day's midnight and
				// arrives no later than 23:59:59. For example, stay A runs from day 3 to day 5 and
				// stay B from day 5 to day 7, both at midnight. On day 5, A's departure is not
				// after midnight, so only B counts and day 5 is not a double date.
				statement = 
					"SELECT COUNT(*) " + 
					"FROM SdReservations (NOLOCK) " +
					"WHERE " +
						"SdReservations.IsActive      = " + SdlDB.SQLBoolean(true) + " AND " +
						"SdReservations.VenueID   = " + SdlCache.ActiveVenueID.ToString() + " AND " +
						"SdReservations.ProductID = " + pProductID.ToString() + " AND " +
						"SdReservations.DateDepart>@DateArrival AND SdReservations.DateArrival<=@DateDepart";

				try
				{
					// The count is reset before each query so that if the query returns no row,
					// the previous day's count is not reused.
					count = 0;
					List<DBParam> parameters = new List<DBParam>();
					parameters.Add(new DBParam{ Name = "@DateArrival", DBType = DbType.DateTime, Value = date.Date});
					// The upper bound is one second before the next midnight, which keeps the
					// window inside the current day.
					parameters.Add(new DBParam{ Name = "@DateDepart", DBType = DbType.DateTime, Value = date.AddDays(1).AddSeconds(-1)});  


					// COUNT(*) gives a single row, and its first column becomes the count; if
					// several rows came back, the last one would win.
					foreach(DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(statement, parameters)).Rows)
						count = Convert.ToInt32(dr[0]);

					// Only a count of two or more marks a double date; a single reservation on the
					// day is normal.
					if(count > 1) dates.Add(date);
				}
				catch(Exception excp)
				{
					// The exception is rethrown with the same message and the original as
					// InnerException, which ends the day loop; no partial list is returned.
					throw new Exception(excp.Message, excp);
				}
			}    

			return dates;
		}	

		/// <summary>
		/// Writes one row per distinct matching reservation, starting at the current mRow, and
		/// leaves mRow one past the last row written.
		/// </summary>
		private void getDoubleBookings(int pProductID, string pDateStr)
		{
			try
			{
				// The contacts table name is resolved at run time and joined into the SQL text in
				// every place the contact subquery uses it.
				string contactTable = SdlCache.GetSharedTableName("SdContacts");

				// The product name and contact come from correlated subqueries. The contact is
				// "Lastname Firstname", and ISNULL turns a missing part into an empty string. A
				// reservation is selected if its arrival or its departure matches one of the
				// listed dates, and rows are ordered by arrival, departure, then contact.
				string statement    = 
					"SELECT DISTINCT " +
						"SdReservations.ReservationID, " +
						"(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdReservations.ProductID) AS ProductName, " +
						"SdReservations.DateArrival, " +
						"SdReservations.DateDepart, " +
						"(SELECT ( ISNULL("+ contactTable + ".Lastname,'') + ' ' + ISNULL(" + contactTable + ".Firstname,'')) FROM " + contactTable + " (NOLOCK) WHERE " + contactTable + ".ContactID = SdReservations.ContactID) AS Contact, " +
						"SdReservations.Adults, " +
						"(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) " +
					"FROM SdReservations (NOLOCK) " +
					" WHERE " +
						" SdReservations.IsActive      = " + SdlDB.SQLBoolean(true) + " AND " +
						" SdReservations.VenueID   = " + SdlCache.ActiveVenueID + " AND " +
						" SdReservations.ProductID = " + pProductID.ToString() + " AND " +
						" ( SdReservations.DateArrival IN (" + pDateStr + ") OR SdReservations.DateDepart IN (" + pDateStr + ")) " +
					"ORDER BY " +
						"SdReservations.DateArrival, SdReservations.DateDepart, Contact ";
						
				// GetDataSet1 is given only the statement, because every value in this query is
				// already part of the SQL text.
				foreach(DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(statement)).Rows)
				{
					// The column cursor is reset for each reservation so that the seven values
					// fill columns 1 to 7, lining up with the header captions Folio through
					// Children.
					mCol = 1;
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]).Trim());
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString("dd/MM/yyyy"));
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString("dd/MM/yyyy"));
					mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]).Trim());
					mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(dr[5]));
					// The last value is the sum of the three child columns, computed in SQL, and
					// written as a single Children figure.
					mExcelView.setCellValue(mRow, mCol++, Convert.ToInt16(dr[6]));
					mRow++;
				}
			}
			catch(Exception excp)
			{
				// Any failure in the query or while writing rows is rethrown, keeping the original
				// exception as InnerException. Rows already written stay in the sheet.
				throw new Exception(excp.Message, excp);
			}
		}	

		// Print Excel Header Fields
		private void printBookingsHeaderInfo()
		{
			// The cursor moves to a new row before writing, so the "Bookings" title goes one row
			// below wherever mRow was left.
			mCol = 1;
			mRow++;

			mExcelView.setCellBordersThin(mRow, mCol, Color.Black);
			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Bookings");
			mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);


			// The column captions go on the row below the title. Each caption sets its column
			// width, and mCol++ inside setCellAlignment moves across 17 columns.
			mRow++;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "Folio");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Room Description");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Arrival");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Departure");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Guest");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mRow);
			mExcelView.setColWidth(mCol, 7);
			mExcelView.setCellValue(mRow, mCol, "Adults");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Center);		

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 7);
			mExcelView.setCellValue(mRow, mCol, "Children");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Center);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Booked By");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Guest Balance");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Company Balance");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Username");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Business Source");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Date Created");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 12);
			mExcelView.setCellValue(mRow, mCol, "Accommodation Value");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mRow, mCol, "BN");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Conference Value");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mRow, mCol, "Extras Value");
			mExcelView.setCellAlignment(mRow, mCol++, HorizontalAlignment.Left);			
			
			// Store RowIns for next header
			mCancelledRow = mRow;
		}

		/// <summary>
		/// This writes at mCancelledRow rather than mRow, so it depends on printBookingsHeaderInfo
		/// having set mCancelledRow to the bookings caption row. It leaves mRow unchanged.
		/// </summary>
		private void printCancelledBookingsHeaderInfo()
		{
			mCol = 1;
			// The "Cancellations" title lands one row below the stored row, and its 19 captions go
			// on the row after that.
			mCancelledRow++;

			mExcelView.setCellBordersThin(mCancelledRow, 1, Color.Black);
			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mCancelledRow, mCol, "Cancellations");
			mExcelView.setCellAlignment(mCancelledRow, mCol, HorizontalAlignment.Left);


			mCancelledRow++;

			mExcelView.setRowFontBold(mCancelledRow);
			// Column widths apply to whole columns, so whichever header runs later sets the width
			// of any column both headers use. For example, column 14 is 12 wide in the bookings
			// header and 15 here.
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mCancelledRow, mCol, "Folio");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Room Description");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Arrival");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Departure");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Guest");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);

			mExcelView.setRowFontBold(mCancelledRow);
			mExcelView.setColWidth(mCol, 7);
			mExcelView.setCellValue(mCancelledRow, mCol, "Adults");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Center);		

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 7);
			mExcelView.setCellValue(mCancelledRow, mCol, "Children");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Center);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Booked By");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Guest Balance");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Company Balance");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Username");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			// From this column on, the captions differ from the bookings block: Date Cancelled and
			// Reason are added, and BN moves after Conference Value.
			mExcelView.setCellValue(mCancelledRow, mCol, "Date Cancelled");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Reason");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Business Source");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Date Created");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Accommodation Value");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Conference Value");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 10);
			mExcelView.setCellValue(mCancelledRow, mCol, "BN");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);	

			mExcelView.setRowFontBold(mCancelledRow);		
			mExcelView.setColWidth(mCol, 15);
			mExcelView.setCellValue(mCancelledRow, mCol, "Extras Value");
			mExcelView.setCellAlignment(mCancelledRow, mCol++, HorizontalAlignment.Left);			
		}
	}
}
