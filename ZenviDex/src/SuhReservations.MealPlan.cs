/*
 * Writes three spreadsheet reports into the shared mExcelView grid: meal sales over a date range,
 * a day-by-day catering forecast, and the email addresses of guests who received quotes. Each
 * method sets column widths and a bold header row, then runs parameterized SQL through
 * SdlDB.DBServer.GetDataSet2 and writes one sheet row per result row. The class-level mRow cursor
 * only moves forward, and mCol is reused as the column cursor. Each method copies the picker dates
 * into mStartDate and mEndDate before querying, except QuoteEmails, which assigns only mStartDate
 * and reads mEndDate as it was last set. Any exception is rethrown wrapped with the same message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DorraVan;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

namespace ZenviDex {
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
	public partial class SuhReservations : FormTemplate	{
		#region UI Form

		/// <summary>
		/// Builds the meal-sales report in one of two layouts chosen by outOfServiceCheckbox. When
		/// checked, it writes a detail row per effective date, reservation and product, with guest
		/// names. When unchecked, it writes one row per product, grouped under meal-category
		/// headings with a subtotal after each group.
		/// </summary>
		private void MealPlan()
		{
			DateTime	date = DateTime.Today;
			int			productId = -1, mealCategoryId = -1, reservationId = -1, guestId = -1;
			string		roomNum = "";
			decimal		mAmount = 0, totalAmount = 0;
			// tempMealCategory starts at -1, so the first data row always counts as a new
			// category.
			int			quantity = 0, totalQuantity = 0, tempMealCategory = -1;
			// magic stays true until the first category heading is written, so that heading is not
			// preceded by a Totals row.
			bool		magic = true;

			mExcelView.setPageOrientation(false);

			mCol = 1;

			if (outOfServiceCheckbox.Checked == true) {

				// Sets up nine detail columns; only the ninth, Amount, gets currency format and
				// right alignment.
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 20); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 25); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 25); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
				// Advancing mRow before the header leaves the row the cursor was on unused.
				mRow++;

				mCol = 1;

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "EffectiveDate");
				mExcelView.setCellValue(mRow, mCol++, "Product Description");
				mExcelView.setCellValue(mRow, mCol++, "Meal Category");
				mExcelView.setCellValue(mRow, mCol++, "Room Number");
				mExcelView.setCellValue(mRow, mCol++, "Folio");
				mExcelView.setCellValue(mRow, mCol++, "First Name");
				mExcelView.setCellValue(mRow, mCol++, "Last Name");
				mExcelView.setCellValue(mRow, mCol++, "Quantity");
				mExcelView.setCellValue(mRow, mCol++, "Amount");
				mRow++;
			}
			else {
				// Sets up four summary columns; column 4 holds the currency amount, and columns 2
				// to 4 are reused for category headings and totals.
				mExcelView.setColWidth(mCol, 20); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 15); mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat()); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Right);
				mRow++;

				mCol = 1;

				mExcelView.setRowFontBold(mRow);
				mExcelView.setCellValue(mRow, mCol++, "Product Description");
				mExcelView.setCellValue(mRow, mCol++, "Category");
				mExcelView.setCellValue(mRow, mCol++, "Quantity");
				mExcelView.setCellValue(mRow, mCol++, "Amount");
				mRow++;
				// The second increment leaves a blank row between the header and the first
				// category heading.
				mRow++;
			}

			try {
				string		strSQL;
				// The detail query groups by date, the reservation's product, the transaction
				// product and the reservation, ordered by date. Its fifth column is the
				// reservation product's name, shown under Room Number. The summary query groups
				// only by product across the whole range and is ordered by mealcategory, so each
				// category's products arrive together, which the category-break logic below relies
				// on.
				if (outOfServiceCheckbox.Checked == true)
					strSQL = "SELECT " +
						" SdTransactions.ProductID," +
						" ( select MealCategoryID from SdlProducts (nolock) where SdTransactions.ProductID = SdlProducts.ProductID ) as mealCategory," +
						" SUM(SdTransactions.Amount)," +
						" SUM(SdTransactions.Quantity)," +
						" (SELECT RM.Name FROM SdlProducts RM WHERE RM.ProductID=SdReservations.ProductID)," +
						" SdTransactions.ReservationID," +
						" SdTransactions.DateEffective," +
						" (SELECT ContactID FROM SdReservations (nolock) WHERE ReservationID=SdTransactions.ReservationID) " +
						" FROM SdTransactions (nolock)" +
						" INNER JOIN SdlProducts (nolock) ON (SdTransactions.ProductID = SdlProducts.ProductID) " +
						" INNER JOIN SdReservations (nolock) ON SdReservations.ReservationID = SdTransactions.ReservationID " +
						" WHERE" +
						" SdTransactions.DateEffective>=@DateArrival" +
						" AND SdTransactions.DateEffective<=@DateDepart" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdlProducts.MealCategoryID > 0" +
						" GROUP BY SdTransactions.DateEffective,SdReservations.ProductID,SdTransactions.ProductID,SdTransactions.ReservationID" +
						" ORDER BY SdTransactions.DateEffective";
				else
					strSQL = "SELECT " +
						" SdTransactions.ProductID," +
						" ( select MealCategoryID from SdlProducts (nolock) where SdTransactions.ProductID = SdlProducts.ProductID ) as mealCategory," +
						" SUM(SdTransactions.Amount)," +
						" SUM(SdTransactions.Quantity)" +
						" FROM SdTransactions (nolock)" +
						" INNER JOIN SdlProducts (nolock) ON (SdTransactions.ProductID = SdlProducts.ProductID) " +
						" WHERE" +
						" SdTransactions.DateEffective>=@DateArrival" +
						" AND SdTransactions.DateEffective<=@DateDepart" +
						" AND SdTransactions.ProductID IS NOT NULL" +
						" AND SdTransactions.Cancel_TransactionID IS NULL" +
						" AND SdTransactions.ReservationID IS NOT NULL" +
						" AND SdlProducts.MealCategoryID > 0" +
						" GROUP BY SdTransactions.ProductID" +
						" ORDER BY mealcategory";
				
				mStartDate = StartDateTimePicker.Value.Date;
				// Moves the end to the last second of the chosen day. For example, an end of 5 Mar
				// becomes 5 Mar 23:59:59, so the <= test includes transactions from any time that
				// day.
				mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

				List<DBParam>	pList = new List<DBParam>();
				DBParam			pParam;

				pParam = new DBParam();
				pParam.Name = "@DateArrival";
				pParam.DBType = DbType.DateTime;
				pParam.Value = mStartDate;
				pList.Add(pParam);

				pParam = new DBParam();
				pParam.Name = "@DateDepart";
				pParam.DBType = DbType.DateTime;
				pParam.Value = mEndDate;
				pList.Add(pParam);

				// Values are read by position, so the col order below must match the SELECT list.
				DataTable	dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL, pList));
				foreach (DataRow dr in dt.Rows) {
					if (outOfServiceCheckbox.Checked == true) {
						int	col = 0;

						// Reads the eight SELECT columns in order; quantity is read as an int
						// through SQLGetId.
						productId = SdlDB.SQLGetId(dr[col++]);
						mealCategoryId = SdlDB.SQLGetId(dr[col++]);
						mAmount = SdlDB.SQLGetDecimal(dr[col++]);
						quantity = SdlDB.SQLGetId(dr[col++]);
						roomNum = SdlDB.SQLGetString(dr[col++]);
						reservationId = SdlDB.SQLGetId(dr[col++]);
						date = SdlDB.SQLGetDateTime(dr[col++]);
						guestId = SdlDB.SQLGetId(dr[col++]);

						totalAmount += mAmount;
						totalQuantity += quantity;

						mCol = 1;
						mExcelView.setRowWrapText(mRow);
						mExcelView.setCellValue(mRow, mCol++, date.ToString("dd/MM/yyyy"));
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(productId));
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetMealDescription(mealCategoryId));
						mExcelView.setCellValue(mRow, mCol++, roomNum.Trim());														// Room#
						// A reservation id of -1 is written as an empty cell.
						mExcelView.setCellValue(mRow, mCol++, reservationId == -1 ? "" : reservationId.ToString());
						// GetContact is looked up twice per row, once for each name part.
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetContact(guestId).Firstname);
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetContact(guestId).Lastname);
						mExcelView.setCellValue(mRow, mCol++, quantity.ToString());														// Quantity
						mExcelView.setCellValue(mRow, mCol++, mAmount);
						mRow++;
					}
					else {
						int	col = 0;

						productId = SdlDB.SQLGetId(dr[col++]);
						mealCategoryId = SdlDB.SQLGetId(dr[col++]);
						mAmount = SdlDB.SQLGetDecimal(dr[col++]);
						quantity = SdlDB.SQLGetId(dr[col++]);

						// Because rows are sorted by category, a change of id means the previous
						// category has ended. For categories 2, 2, 5, the output is heading 2, two
						// rows, Totals for 2, heading 5, one row, and the final Totals after the
						// loop.
						if (mealCategoryId != tempMealCategory) {
							// The first heading has no earlier group to close, so no Totals row is
							// written.
							if (magic) {
								magic = false;

								mExcelView.setRowFontBold(mRow);
								mExcelView.setCellColor(mRow, 2, Color.DodgerBlue);
								mExcelView.setCellColor(mRow, 3, Color.DodgerBlue);
								mExcelView.setCellColor(mRow, 4, Color.DodgerBlue);
								mExcelView.setCellValue(mRow, 2, SdlCache.GetMealDescription(mealCategoryId));

								mRow++;
								tempMealCategory = mealCategoryId;
							}
							else {
								// The previous group's Totals must be written before the sums are
								// reset below; reversing the order would print zeros.
								mExcelView.setRowFontBold(mRow);
								mExcelView.setCellValue(mRow, 2, "Totals");
								mExcelView.setCellValue(mRow, 3, totalQuantity);
								mExcelView.setCellValue(mRow, 4, totalAmount);
								mRow++;

								totalAmount = 0;
								totalQuantity = 0;
								mExcelView.setRowFontBold(mRow);
								mExcelView.setCellColor(mRow, 2, Color.DodgerBlue);
								mExcelView.setCellColor(mRow, 3, Color.DodgerBlue);
								mExcelView.setCellColor(mRow, 4, Color.DodgerBlue);
								mExcelView.setCellValue(mRow, 2, SdlCache.GetMealDescription(mealCategoryId));

								mRow++;
								tempMealCategory = mealCategoryId;
							}
						}

						// Sums are added after any heading change, so this row counts toward the
						// new group.
						totalAmount += mAmount;
						totalQuantity += quantity;

						mCol = 1;
						mExcelView.setRowWrapText(mRow);
						mExcelView.setCellValue(mRow, mCol++, SdlCache.GetProductDescription(productId));
						// The category cell is left blank because the heading row above already
						// names it.
						mExcelView.setCellValue(mRow, mCol++, "");
						mExcelView.setCellValue(mRow, mCol++, quantity.ToString());
						mExcelView.setCellValue(mRow, mCol++, mAmount);
						mRow++;
					}
				}

				// Writes the closing Totals. In the detail layout the label goes in column 7, with
				// quantity and amount under columns 8 and 9. In the summary layout it closes the
				// last group, or writes zero totals with no heading if no rows came back.
				if (outOfServiceCheckbox.Checked == true) {
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 7, "Totals");
					mExcelView.setCellValue(mRow, 8, totalQuantity);
					mExcelView.setCellValue(mRow, 9, totalAmount);
					mRow++;
				}
				else {
					mExcelView.setRowFontBold(mRow);
					mExcelView.setCellValue(mRow, 2, "Totals");
					mExcelView.setCellValue(mRow, 3, totalQuantity);
					mExcelView.setCellValue(mRow, 4, totalAmount);
					mRow++;
				}
			}
			catch (Exception ex) {
				// Rethrows with the same message, keeping the original exception as the inner
				// exception.
				throw new Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Builds a forecast with one row per day from the start to the end picker. Each row holds
		/// arrivals, departures, in-house reservations, vacant accommodation products and one
		/// quantity column per active meal category, followed by a totals row.
		/// </summary>
		private void CateringForecast()
		{
			DateTime		date = DateTime.Today;
			int				inhouse = 0, daysCount = 0;
			int				arrivals = 0, depatures = 0, vacant = 0;
			int				totalArrivals = 0, totalDepatures = 0, totalInhouses = 0;
			// count is the number of active meal categories; it fixes how many trailing columns
			// the header and each data row get.
			int				totalRowNum = 0, count = 0;
			DataSet			dSet = null;
			List<int>		IIDS = null;

			mExcelView.setPageOrientation(false);

			mCol = 1;

			// Width and alignment are set only for columns 1 to 8, whatever the number of
			// categories.
			mExcelView.setColFormat(mCol, "dd/MM/yyyy");
			mExcelView.setColWidth(mCol, 15); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mExcelView.setColWidth(mCol, 10); mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
			mRow++;

			mCol = 1;

			mExcelView.setRowFontBold(mRow);
			mExcelView.setCellValue(mRow, mCol++, "Effective Date");
			mExcelView.setCellValue(mRow, mCol++, "Arrivals");
			mExcelView.setCellValue(mRow, mCol++, "Departures");
			mExcelView.setCellValue(mRow, mCol++, "Inhouse");
			mExcelView.setCellValue(mRow, mCol++, "Vacant");

			// Headers follow the cache order and the IsActive filter; the SQL loop below uses the
			// same order and filter, so header and value columns line up.
			foreach (SdlMealCategory mc in SdlCache.MealCategory) {
				if (mc.IsActive) {
					mExcelView.setCellValue(mRow, mCol++, mc.Description.ToString());
					count++;
				}
			}

			mRow++;
			// totalRowNum marks the first data row, the top of each sum formula.
			totalRowNum = mRow;

			try {
				string		strSQL = null;

				// A T-SQL batch whose WHILE loop runs @tempDaysCount times; each pass runs its own
				// SELECT, so the result holds one table per day. Arrivals counts active,
				// non-no-show, non-quote reservations at the active venue whose DateArrival equals
				// @Date1 exactly.
				strSQL = "DECLARE @count AS int" +
						" SET @count=0" +
						" WHILE (@count < @tempDaysCount)" +
						" BEGIN" +
						" SELECT @Date1,(select COUNT(*)" +
						" FROM SdReservations (nolock)" +
						" WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
						"  AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
						" AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + 
						" AND SdReservations.DateArrival=@Date1" +
						" AND SdReservations.ReservationStatusID<>" + (int)SdlCache.eReservationStatus.Quote +
						") AS Arrivals,";

				// Departures uses the same filters, with DateDepart equal to @Date1.
				strSQL += "(select COUNT(*)" +
					" FROM SdReservations (nolock)" +
					" WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
					" AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
						" AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + 
					" AND SdReservations.ReservationStatusID<>" + (int)SdlCache.eReservationStatus.Quote +
					" AND SdReservations.DateDepart=@Date1" +
					") AS Depatures,";

				// In-house counts stays that arrived before @Date1 and depart after it, so that
				// day's arrivals and departures are not counted here.
				strSQL += "(select COUNT(*)" +
					" FROM SdReservations (nolock)" +
					" WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
					" AND SdReservations.NoShow=" + SdlDB.SQLBoolean(false) +
						" AND SdReservations.VenueID=" + SdlCache.ActiveVenueID + 
					" AND SdReservations.DateDepart>@Date1" +
					" AND SdReservations.DateArrival < @Date1" +
					" AND SdReservations.ReservationStatusID<>" + (int)SdlCache.eReservationStatus.Quote +
					") AS Inhouse,";
					

				foreach (SdlMealCategory mc in SdlCache.MealCategory) {
					if (mc.IsActive) {
						// Sums the quantity of non-cancelled transactions in this category
						// effective between @Date1 and @Date2; ISNULL turns an empty sum into 0.
						// Each subquery ends in a comma.
						strSQL += " (select ISNULL(SUM(Quantity), 0) FROM SdTransactions INNER JOIN SdlProducts (nolock) ON (SdTransactions.ProductID = SdlProducts.ProductID) WHERE SdTransactions.DateEffective>=@Date1 AND SdTransactions.DateEffective<=@Date2 AND SdTransactions.ProductID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdlProducts.MealCategoryID IS NOT NULL AND SdlProducts.MealCategoryID = " + mc.MealCategoryID + " ),";
					}
				}

				// Drops the trailing comma left by the last column before the loop tail is
				// appended.
				strSQL = strSQL.Remove(strSQL.Length - 1);

				// Steps the counter and shifts both bounds by one day; for a start of 1 Mar, the
				// first pass covers 1 Mar 00:00 to 23:59:59 and the second covers 2 Mar.
				strSQL += "SET @count = @count + 1; set @Date1 = DATEADD(DAY,1,@Date1) set @Date2 = DATEADD(DAY,1,@Date2) END";

				int dayDifference = (EndDateTimePicker.Value - StartDateTimePicker.Value).Days;
				// The range is inclusive: the same day gives 1, and 1 Mar to 3 Mar gives a
				// difference of 2, so 3 days.
				daysCount = dayDifference == 0 ? 1 : dayDifference + 1;

				mStartDate = StartDateTimePicker.Value.Date;
				mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

				List<DBParam>	pList = new List<DBParam>();
				DBParam			pParam;

				pParam = new DBParam();
				pParam.Name = "@tempDaysCount";
				pParam.DBType = DbType.Int32;
				pParam.Value = daysCount;
				pList.Add(pParam);

				pParam = new DBParam();
				pParam.Name = "@Date1";
				pParam.DBType = DbType.DateTime;
				pParam.Value = mStartDate;
				pList.Add(pParam);

				pParam = new DBParam();
				pParam.Name = "@Date2";
				pParam.DBType = DbType.DateTime;
				// @Date2 starts at the last second of the start day, the upper bound for the
				// meal-quantity subqueries.
				pParam.Value = mStartDate.Date.AddDays(1).AddSeconds(-1);
				pList.Add(pParam);

				dSet = (SdlDB.DBServer.GetDataSet2(strSQL, pList));
				if (dSet != null) {
					if (dSet.Tables.Count > 0) {
						// Iterates every table because the batch returns one result set per day.
						foreach (DataTable dTable in dSet.Tables) {
							foreach (DataRow dr in dTable.Rows) {
								int	col = 0;
								// Columns are the echoed @Date1, arrivals, departures and
								// in-house, followed by the category quantities from index 4.
								date = SdlDB.SQLGetDateTime(dr[col++]);
								arrivals = SdlDB.SQLGetId(dr[col++]);
								depatures = SdlDB.SQLGetId(dr[col++]);
								inhouse = SdlDB.SQLGetId(dr[col++]);
								totalArrivals += arrivals;
								totalDepatures += depatures;
								totalInhouses += inhouse;
								// Pairs IIDS[jj] with SdlCache.Products[jj] by position and counts
								// active accommodation products whose count for the day is 0 as
								// vacant; indexes past the product list are skipped.
								IIDS = SdlDB.DBServer.CountReservationsOnAllProducts(date, date.AddDays(1), "", "", -1);
								if (IIDS != null && IIDS != null) {
									for (int jj = 0; jj < IIDS.Count; jj++) {

										if ((jj < SdlCache.Products.Count)) {
											int productID = SdlCache.Products[jj].ProductID;
											if ((IIDS[jj] == 0 && SdlCache.IsAccommodation(productID)) && SdlCache.Products[jj].IsActive) {
												vacant++;
											}
										}
									}
								}

								mCol = 1;
								mExcelView.setRowWrapText(mRow);
								mExcelView.setCellValue(mRow, mCol++, date.ToString());
								mExcelView.setCellValue(mRow, mCol++, arrivals.ToString());
								mExcelView.setCellValue(mRow, mCol++, depatures.ToString());
								mExcelView.setCellValue(mRow, mCol++, inhouse.ToString());
								mExcelView.setCellValue(mRow, mCol++, vacant.ToString());
								for (int l = 0 ; l < count ; l++) {
									// Reads the category quantities in header order, converting
									// each through its string form.
									mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[col++].ToString()));
								}

								// vacant is reset because it is accumulated separately for each
								// day.
								vacant = 0;
								mRow++;
							}
						}

						// Arrivals, departures and in-house totals are written as values, and the
						// vacant column gets none. Each category column gets a sum formula from
						// totalRowNum to the last data row; with two categories, columns 6 and 7
						// are summed.
						mExcelView.setRowFontBold(mRow);
						mExcelView.setCellValue(mRow, 1, "Totals");
						mExcelView.setCellValue(mRow, 2, totalArrivals);
						mExcelView.setCellValue(mRow, 3, totalDepatures);
						mExcelView.setCellValue(mRow, 4, totalInhouses);

						for (int l = 0 ; l < count ; l++) {
							mExcelView.setCellSumFormula(
								mRow,
								6 + l,
								totalRowNum,
								6 + l,
								mRow - 1,
								6 + l,
								0
							);
						}
						mRow++;
					}
				}
			}
			catch (Exception ex) {
				throw new Exception(ex.Message, ex);
			}
		}
		
		/// <summary>
		/// Lists the name and email of contacts who have a non-empty email address and a quote
		/// created within the date range, sorted by the combined name.
		/// </summary>
		private void QuoteEmails()
		{													 
			try {
				mExcelView.setPageOrientation(false);

				mCol = 1;

				mRow++;

				mExcelView.setRowFontBold(mRow);
				mExcelView.setColWidth(mCol, 25);
				mExcelView.setCellValue(mRow, mCol, "Guest");
				mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mExcelView.setColWidth(mCol, 45);
				mExcelView.setCellValue(mRow, mCol, "Email Address");
				mExcelView.setColAlignment(mCol++, HorizontalAlignment.Left);
				mRow++;

				// The contacts table name comes from GetSharedTableName. A missing first or last
				// name becomes empty through ISNULL, so the name still concatenates instead of
				// yielding NULL.
				string strSQL = @"select isnull(firstname, '') + ' ' + ISNULL(lastname, '') as Guest,EmailAddress from "
					+ SdlCache.GetSharedTableName("SdContacts")
					+ " (nolock) where (isnull(EmailAddress, '') <> '') and ContactID in (select ContactID from SdQuotes (nolock) where DateCreated>=@Date1 AND DateCreated<=@Date2) order by Guest";
				
				// Only the start date is refreshed here; @Date2 takes mEndDate as it currently
				// holds.
				mStartDate = StartDateTimePicker.Value.Date;
				List<DBParam>	pList = new List<DBParam>();
				DBParam			pParam;

				pParam = new DBParam();
				pParam.Name = "@Date1";
				pParam.DBType = DbType.DateTime;
				pParam.Value = mStartDate;
				pList.Add(pParam);

				pParam = new DBParam();
				pParam.Name = "@Date2";
				pParam.DBType = DbType.DateTime;
				pParam.Value = mEndDate;
				pList.Add(pParam);

				DataTable	dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL, pList));
				if (dt != null) {
					foreach (DataRow dr in dt.Rows) {
						mCol = 1;
						// Column 0 is the combined guest name and column 1 is the email address,
						// as ordered in the SELECT.
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[0]));
						mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[1]));
						mRow++;
					}
				}
			}
			catch (Exception ex) {
				// Rethrows with the same message, keeping the original exception as the inner
				// exception.
				throw new Exception(ex.Message, ex);
			}
		}
		#endregion
	}
}
