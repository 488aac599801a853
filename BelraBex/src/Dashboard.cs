/*
 * Supplies the data behind dashboard widgets, reports and alerts. Most methods build SQL text,
 * bind date parameters, run it through an IDatabase handle from
 * DatabaseHandler.GetDatabaseHandler, and map the reader rows into the nested structs and models;
 * the handle is disposed before the method returns. IDs, products, product types, users and rates
 * come from SdlCache. Composite results are put together from private helpers that each own one
 * query: GetIncomeAnalysisData, GetRevenueSummaryReportData, GetManagementAlerts and the DashStats
 * constructor work this way. Most failures are rethrown as a new Exception with a prefixed message
 * and the original as inner exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using LanteLio;
using static LanteLio.Client;

namespace BelraBex
{
	/// <summary>
	/// Dashboard declares no fields of its own; every member is static or a nested type. Each query
	/// method opens its own database handle, so calls do not share a connection or a transaction.
	/// </summary>
	public class Dashboard
	{
		#region Basic CRUD

		/// <summary>
		/// Reads every dashboard widget definition in the catalogue. DisplayIndex is not selected,
		/// so it keeps its default value on each returned item.
		/// </summary>
		public static List<Structs.DashboardItem> LoadAllDashboardItems()
		{
			// An empty table gives an empty list, not null.
			List<Structs.DashboardItem> lstDashboardItems = new List<Structs.DashboardItem>();
			try
			{
				// The using block disposes the handle on both the normal and the exception path,
				// before the catch rewraps the error.
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					// There is no ORDER BY, so the rows come back in whatever order the database
					// picks.
					string SQLStr = "SELECT DashboardItemID,ItemName,ItemDescription FROM DashboardItems";

					// CreateCommand must run before ExecuteReader, because the reader executes the
					// command last set on this handle.
					db.CreateCommand(SQLStr);
					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							Structs.DashboardItem item = new Structs.DashboardItem();
							// Columns are read by position, so the order here must match the
							// SELECT list: 0 ID, 1 name, 2 description.
							item.DashboardItemID = db.SQLGetId(dr, 0);
							item.Name = db.SQLGetString(dr, 1);
							item.Description = db.SQLGetString(dr, 2);

							lstDashboardItems.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Every failure, including a failed connection, reaches the caller as this one
				// message; the cause is kept in InnerException.
				throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not load the dashboard Items...", ex);
			}

			return lstDashboardItems;
		}
		/// <summary>
		/// Loads one user's chosen widgets, sorted by DisplayIndex ascending. The name and
		/// description are looked up from DashboardItems for each row through correlated
		/// sub-selects.
		/// </summary>
		public static List<Structs.DashboardItem> LoadUsersDashboardSetup(int pUserID)
		{
			List<Structs.DashboardItem> lstDashboardItems = new List<Structs.DashboardItem>();
			try
			{
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					// pUserID is an int, so its text holds only digits and an optional minus sign.
					// A user with no rows gives an empty list.
					string SQLStr = "SELECT DashboardItemID,DisplayIndex,(SELECT DI.ItemName FROM DashboardItems DI WHERE DI.DashboardItemID=SxDashboardItems.DashboardItemID),(SELECT DI.ItemDescription FROM DashboardItems DI WHERE DI.DashboardItemID=SxDashboardItems.DashboardItemID) FROM SxDashboardItems WHERE UserID=" + pUserID.ToString() + " ORDER BY DisplayIndex ASC";

					db.CreateCommand(SQLStr);
					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							Structs.DashboardItem item = new Structs.DashboardItem();
							// The four columns are read by position: 0 widget ID, 1 display index,
							// 2 name sub-select, 3 description sub-select.
							item.DashboardItemID = db.SQLGetId(dr, 0);
							// DisplayIndex is read with the same ID helper as the key. The list
							// order already follows the ORDER BY, so callers need not sort it
							// again.
							item.DisplayIndex = db.SQLGetId(dr, 1);
							item.Name = db.SQLGetString(dr, 2);
							item.Description = db.SQLGetString(dr, 3);

							lstDashboardItems.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not load users dashboard Items...", ex);
			}

			return lstDashboardItems;
		}
		/// <summary>
		/// Replaces the user's whole widget setup: the old rows are deleted, and one new row is
		/// written for each item in pDashboardItems. The return value reports whether the insert
		/// batch changed any row.
		/// </summary>
		public static bool SaveUsersDashboardSetup(List<Structs.DashboardItem> pDashboardItems, int pUserID)
		{
			// An empty or null list just clears the user's setup.
			if (pDashboardItems == null || pDashboardItems.Count <= 0)
				return RemoveUsersDashboardItems(pUserID);

			// Stays false if ExecuteNonQuery reports zero or fewer affected rows.
			bool isSuccess = false;

			// Collects one INSERT per item, each ending in a semicolon. Two items give two
			// statements in a single command text.
			string SQLStr = "";
			try
			{
				// The existing rows are deleted first, then all inserts run as one batch. A fresh
				// sequence value is drawn for each row.
				RemoveUsersDashboardItems(pUserID);

				// Items are inserted in list order. Each row takes its DisplayIndex from the item,
				// not from its position in the list. Duplicate DashboardItemIDs are not filtered
				// out, so each one becomes its own row.
				foreach (Structs.DashboardItem item in pDashboardItems)
				{
					// One sequence value is drawn for each item, before the database handle for
					// the insert is opened.
					int UserDashbItemID = SdlSequence.GetNextValue("SxDashboardItems");

					// Every value joined into the statement is an int, so each VALUES list holds
					// only numbers.
					SQLStr += " INSERT INTO SxDashboardItems (LinkID,DashboardItemID,UserID,DisplayIndex) VALUES (" + UserDashbItemID.ToString() + "," + item.DashboardItemID.ToString() + "," + pUserID.ToString() + "," + item.DisplayIndex.ToString() + ");";
				}

				// The handle is opened only after the whole batch is built, and a single
				// ExecuteNonQuery then runs it.
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					// Success means at least one row was inserted.
					isSuccess = (db.ExecuteNonQuery() > 0);
				}
			}
			catch (Exception ex)
			{
				// The same wrapping covers the delete, the sequence calls and the insert batch.
				throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not save users dashboard Items...", ex);
			}

			return isSuccess;
		}
		/// <summary>
		/// Deletes all widget rows of the user. It returns true whenever no exception is thrown,
		/// whether or not any row existed. SaveUsersDashboardSetup uses it both to clear a setup
		/// and as the first step of a save.
		/// </summary>
		public static bool RemoveUsersDashboardItems(int pUserID)
		{
			// A non-positive user ID deletes nothing but still returns true.
			if (pUserID > 0)
			{
				try
				{
					string SQLStr = "DELETE FROM SxDashboardItems WHERE UserID=" + pUserID.ToString();
					using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
					{
						db.CreateCommand(SQLStr);
						// The affected-row count is ignored, so deleting zero rows still reports
						// true.
						db.ExecuteNonQuery();
					}
				}
				catch (Exception ex)
				{
					throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not remove users dashboard Items...", ex);
				}
			}

			return true;
		}
		#endregion Basic CRUD

		#region Dashboard Data Methods

		/// <summary>
		/// Forwards to LoadUsersDashboardSetup, with the same ordering and the same error message.
		/// </summary>
		public static List<Structs.DashboardItem> GetUserDashboardItems(int pUserID)
		{
			return LoadUsersDashboardSetup(pUserID);
		}

		/// <summary>
		/// One entry per reservation status: the status, its count and its cached colours,
		/// formatted as CSS rgba strings for display.
		/// </summary>
		public struct AllReservationsStruct
		{
			public int StatusID { get; set; }
			public string StatusName { get; set; }
			public int Count { get; set; }
			/// <summary>
			/// Holds a string such as "rgba(255,0,0,255)", built from the four byte components of
			/// the status colour. The alpha part is written as its 0 to 255 byte value.
			/// </summary>
			public string HtmlForeColor { get; set; }
			public string HtmlBackColor { get; set; }
		}
		/// <summary>
		/// Counts room-category reservations that overlap the range, for six statuses in a fixed
		/// order: provisional, confirmed, in-house, checked out, active out and blocked. Statuses
		/// with no rows are left out, so the list can hold anywhere from zero to six entries.
		/// </summary>
		public static List<AllReservationsStruct> GetAllReservationsSummary(DateTime pStartDate, DateTime pEndDate)
		{
			List<AllReservationsStruct> sum = new List<AllReservationsStruct>();
			string SQLStrs, SQLStr;
			try
			{
				// This shared WHERE fragment ends with "ReservationStatusID = ", so each statement
				// appends exactly one status ID. Overlap means arriving by the end and departing
				// on or after the start. Example: for the 10th to the 12th, a stay from the 5th to
				// the 10th and one from the 12th to the 15th are both counted.
				SQLStr = " R.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND R.NoShow = " + DatabaseHandler.SQLBoolean(false) + " AND R.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND (SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID = (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = R.ProductID))=" + ((int)Enums.RoomBookingType.RoomCategory).ToString() + " AND R.DateArrival <= @EndDate AND R.DateDepart >= @StartDate AND R.ReservationStatusID = ";
				// One statement per status. A status with no rows gives an empty result set, and
				// the loop skips it.
				SQLStrs = " SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusProvis + " GROUP BY R.ReservationStatusID; SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusConfirm + " GROUP BY R.ReservationStatusID; SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusInhouse + "  GROUP BY R.ReservationStatusID; SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusCheckedOut + " GROUP BY R.ReservationStatusID; SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusActiveOut + " GROUP BY R.ReservationStatusID; SELECT R.ReservationStatusID,COUNT(*) FROM SdReservations R WHERE " + SQLStr + SdlCache.myIDs.ResStatusBlocked + " GROUP BY R.ReservationStatusID;";
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStrs);
					// The start is cut to midnight, and the end comes from ToEndOfDay. The same
					// two parameters serve all six statements in the batch.
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						// do/while reads at most one row from each result set, and NextResult
						// moves on to the next statement, so the list keeps the statement order.
						do
						{
							if (dr.Read())
							{
								AllReservationsStruct resDetails = new AllReservationsStruct();
								// GROUP BY on a single status ID gives at most one row per set, so
								// the if(dr.Read()) above never loses a row.
								resDetails.StatusID = db.SQLGetId(dr, 0);
								resDetails.Count = db.SQLGetId(dr, 1);

								// Each status ID read must exist in the cached statuses, because
								// its colours are read from the match.
								SdlReservationStatus stat = SdlCache.ReservationStatuses.FirstOrDefault(S => S.ReservationStatusID == resDetails.StatusID);
								resDetails.StatusName = stat.Description;

								// Example: a font colour with R 255, G 0, B 0 and A 255 gives
								// "rgba(255,0,0,255)". The back colour on the next line is built
								// the same way from FillColor.
								resDetails.HtmlForeColor = "rgba(" + stat.FontColor.R.ToString() + "," + stat.FontColor.G.ToString() + "," + stat.FontColor.B.ToString() + "," + stat.FontColor.A.ToString() + ")";
								resDetails.HtmlBackColor = "rgba(" + stat.FillColor.R.ToString() + "," + stat.FillColor.G.ToString() + "," + stat.FillColor.B.ToString() + "," + stat.FillColor.A.ToString() + ")";
								sum.Add(resDetails);
							}
						} while (dr.NextResult());
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not GetAllReservationsSummary...", ex);
			}

			return sum;
		}

		/// <summary>
		/// One bucket of the arrivals and departures summary. StatusID holds the bucket code, not a
		/// real reservation status.
		/// </summary>
		public struct ArrivalsDeparturesStruct
		{
			public int StatusID { get; set; }
			public string StatusName { get; set; }
			public int Count { get; set; }
		}
		/// <summary>
		/// Returns up to three buckets (arrivals, stay-overs and departures) from one row of three
		/// scalar sub-selects. Buckets with a zero count are left out, so an idle range gives an
		/// empty list.
		/// </summary>
		public static List<ArrivalsDeparturesStruct> GetArrivalDeparturesSummary(DateTime pStartDate, DateTime pEndDate)
		{
			string SQLStr;
			ArrivalsDeparturesStruct resDetails;
			List<ArrivalsDeparturesStruct> sum = new List<ArrivalsDeparturesStruct>();

			try
			{
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					// The filter shared by all three counts: active, not a no-show, not temp
					// storage, a room-category product, and not blocked. Each sub-select adds its
					// own date condition.
					string tmp = " SdReservations.IsActive= " + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.NoShow= " + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND (SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID = (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = SdReservations.ProductID))=" + ((int)Enums.RoomBookingType.RoomCategory).ToString() + " AND SdReservations.ReservationStatusID<>" + SdlCache.myIDs.ResStatusBlocked.ToString();

					// Stay-overs exclude stays that arrive on the start date, which are counted as
					// arrivals.
					SQLStr = " SELECT (SELECT COUNT(*) FROM SdReservations WHERE" + tmp + " AND SdReservations.DateArrival>=@StartDate AND SdReservations.DateArrival<=@EndDate) AS Arrivals,(SELECT COUNT(*) FROM SdReservations WHERE" + tmp + "  AND SdReservations.DateDepart>@StartDate AND SdReservations.DateArrival<=@EndDate AND SdReservations.DateArrival<>@StartDate) AS StayOvers,(SELECT COUNT(*) FROM SdReservations WHERE" + tmp + " AND SdReservations.DateDepart>=@StartDate AND SdReservations.DateDepart<=@EndDate) AS Departures";

					db.CreateCommand(SQLStr);
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						// The query has no FROM at the outer level, so it returns exactly one row.
						// If that row is not read, the empty list is returned.
						if (dr.Read())
						{
							// Each count is read twice, once for the test and once for the value.
							// Both reads use the same column, so they give the same number.
							if (db.SQLGetId(dr, 0) > 0)
							{
								// IDs 6, 7 and 8 are fixed codes for the arrival, stay-over and
								// departure buckets. A bucket is only added when its count is
								// positive.
								resDetails = new ArrivalsDeparturesStruct
								{
									StatusID = 6,
									StatusName = Enums.ReservationBreakdownType.Arrivals.ToString(),
									Count = db.SQLGetId(dr, 0)
								};
								sum.Add(resDetails);
							}
							if (db.SQLGetId(dr, 1) > 0)
							{
								resDetails = new ArrivalsDeparturesStruct
								{
									StatusID = 7,
									StatusName = Enums.ReservationBreakdownType.StayOvers.ToString(),
									Count = db.SQLGetId(dr, 1)
								};
								sum.Add(resDetails);
							}
							if (db.SQLGetId(dr, 2) > 0)
							{
								resDetails = new ArrivalsDeparturesStruct
								{
									StatusID = 8,
									StatusName = Enums.ReservationBreakdownType.Departures.ToString(),
									Count = db.SQLGetId(dr, 2)
								};
								sum.Add(resDetails);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not GetArrivalDeparturesSummary...", ex);
			}

			return sum;
		}

		/// <summary>
		/// One deposit transaction linked to a reservation. Amount is rounded to two places, and
		/// Currency holds the active venue's symbol.
		/// </summary>
		public struct DepositAnalysisStruct
		{
			public int ReservationID { get; set; }
			public int PaymentTypeID { get; set; }
			public string Guest { get; set; }
			public string Company { get; set; }
			public decimal Amount { get; set; }
			public string Currency { get; set; }
		}
		/// <summary>
		/// Lists deposit transactions that have a ReservationID, together with the guest name and
		/// account name. Rows are selected either by one day-end or by creation date within the
		/// range.
		/// </summary>
		public static List<DepositAnalysisStruct> GetDepositAnalysisSummary(int pDayEndID, DateTime pStartDate, DateTime pEndDate)
		{
			List<DepositAnalysisStruct> analysisData = new List<DepositAnalysisStruct>();
			try
			{
				string SQLStr = string.Empty;
				// The currency symbol is read once from the cache and copied onto every row.
				string tmpCurSymbol = SdlCache.ActiveVenue.CurrencySymbol;

				// The deposit condition comes from SdlCache.GetIsDepositString and is placed first
				// in the WHERE clause. WITH (NOLOCK) is the SQL Server hint that reads without
				// waiting on row locks, so uncommitted rows can be included.
				SQLStr = "SELECT ReservationID,PaymentTypeID,(SELECT ISNULL(FirstName,'') + ' ' + ISNULL(LastName,'') FROM SdContacts WITH (NOLOCK) WHERE SdContacts.ContactID = SdTransactions.ContactID),(SELECT Name FROM SdAccounts WITH (NOLOCK) WHERE SdAccounts.AccountID = SdTransactions.AccountID),Amount FROM SdTransactions WITH (NOLOCK) WHERE " + SdlCache.GetIsDepositString() + " AND ReservationID IS NOT NULL";

				// A day-end ID selects by reconciliation and ignores the dates; both date
				// parameters are still supplied.
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else
				{
					SQLStr += " AND DateCreated >= @StartDate AND DateCreated <= @EndDate";
				}

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							DepositAnalysisStruct s = new DepositAnalysisStruct();

							s.ReservationID = db.SQLGetId(dr, 0);
							s.PaymentTypeID = db.SQLGetId(dr, 1);
							// The name is built as first name plus a space plus last name, with
							// ISNULL turning a missing part into ''. A missing first name
							// therefore leaves a leading space, which the Trim below removes.
							s.Guest = db.SQLGetString(dr, 2);
							if (!string.IsNullOrEmpty(s.Guest))
							{
								s.Guest = s.Guest.Trim();
							}
							// The account sub-select gives no name when the transaction has no
							// AccountID.
							s.Company = db.SQLGetString(dr, 3);
							s.Amount = db.SQLGetDecimal(dr, 4);
							// Amounts are rounded to two decimals, and every row takes the active
							// venue's currency symbol.
							s.Amount = Math.Round(s.Amount, 2);
							s.Currency = tmpCurSymbol;

							analysisData.Add(s);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Unlike most methods in this class, this one logs the error before wrapping and
				// rethrowing it.
				SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
				throw new Exception("BelraBex.Dashboard : Could not GetDepositAnalysisSummary...", ex);
			}

			return analysisData;
		}

		/// <summary>
		/// The single-day income, payment, room and bed summary filled by GetIncomeAnalysisData.
		/// Money values are rounded to two places, and the Rooms and Guests breakdowns give counts
		/// together with percentages.
		/// </summary>
		public class IncomeAnalysisModel
		{
			public bool IncludeComplimentaryTypes { get; set; }
			public decimal Accommodation { get; set; }
			public decimal Conference { get; set; }
			public decimal OtherSales { get; set; }
			public decimal TotalSales { get; set; }
			public decimal Expenses { get; set; }
			public decimal Cash { get; set; }
			public decimal CreditCard { get; set; }
			public decimal Forex { get; set; }
			public decimal Change { get; set; }
			public decimal OtherPayments { get; set; }
			public decimal BankTransfer { get; set; }
			public decimal TotalPayments { get; set; }
			/// <summary>
			/// RoomsDetail and GuestsDetail are null on a new instance; GetIncomeAnalysisData
			/// creates and fills them.
			/// </summary>
			public Rooms RoomsDetail { get; set; }
			public Guests GuestsDetail { get; set; }

			/// <summary>
			/// Room counts for one day. Each percentage is the count over Total, rounded to two
			/// places by getPercentage.
			/// </summary>
			public class Rooms
			{
				public int Total { get; set; }

				public int CheckingIn { get; set; }
				public decimal CheckingInPercentage { get; set; }
				public int InHouse { get; set; }
				public decimal InHousePercentage { get; set; }
				public int CheckingOut { get; set; }
				public decimal CheckingOutPercentage { get; set; }
				public int OutOfService { get; set; }
				public decimal OutOfServicePercentage { get; set; }

				public int Available { get; set; }
				public decimal AvailablePercentage { get; set; }

				/// <summary>
				/// Occupancy is worked out directly and not rounded, unlike the other percentages
				/// in this class.
				/// </summary>
				public decimal Occupancy { get; set; }
			}
			/// <summary>
			/// The same breakdown as Rooms, counted in beds. Each percentage is the count over
			/// MaximumBeds.
			/// </summary>
			public class Guests
			{
				public int MaximumBeds { get; set; }

				public int CheckingIn { get; set; }
				public decimal CheckingInPercentage { get; set; }
				public int InHouse { get; set; }
				public decimal InHousePercentage { get; set; }
				public int CheckingOut { get; set; }
				public decimal CheckingOutPercentage { get; set; }

				public int AvailableBeds { get; set; }
				public decimal AvailableBedsPercentage { get; set; }

				public decimal Occupancy { get; set; }
			}
		}
		/// <summary>
		/// Builds the whole income analysis for one day in a fixed order: resolve the day, read
		/// room and bed totals from the cache, then run the availability, blocked, reserved and
		/// financial helpers. Each helper runs its own query, and the results are combined into the
		/// rounded model.
		/// </summary>
		public static IncomeAnalysisModel GetIncomeAnalysisData(int pDayEndID, DateTime pStartDate, DateTime pEndDate, bool pIncludeCompTypes)
		{
			IncomeAnalysisModel model = new IncomeAnalysisModel();

			// For a day-end, its reconciliation date replaces the start date. If the day-end is
			// not found, the start date given by the caller is kept.
			if (pDayEndID > 0)
			{
				// getSalesReconDate swallows its own errors and returns DateTime.MinValue, which
				// is the not-found value checked here.
				DateTime salesReconDate = getSalesReconDate(pDayEndID);
				if (salesReconDate != DateTime.MinValue)
				{
					pStartDate = salesReconDate;
				}
			}

			int totalRooms;
			int totalSleeps;
			// Totals come from the cache and are not date dependent.
			getTotalRooms(out totalRooms, out totalSleeps);

			int availRooms;
			// Counts rooms that have no reservation on pStartDate, using the cache's per-product
			// counts and the same product filter that the SQL helpers use.
			getAvailStatistics(pStartDate, pIncludeCompTypes, out availRooms);

			int blockRoomsTotal;
			int blockGuestsTotal;
			int blockOFSRooms;
			int blockOFSGuests;
			// The out values arrive in getBlockedStatistics order: the first two count non-blocked
			// stays and guests, and the blockOFS pair counts blocked rooms and their maximum pax,
			// which become OutOfService.
			getBlockedStatistics(pStartDate, pIncludeCompTypes, out blockRoomsTotal, out blockGuestsTotal, out blockOFSRooms, out blockOFSGuests);

			int checkInResers;
			int checkInGuests;
			int inHouseResers;
			int inHouseGuests;
			int checkOutResers;
			int checkOutGuests;
			// The reservations are split into check-in, in-house and check-out, each counted both
			// as reservations and as guests.
			getReservedStatistics(pStartDate, pIncludeCompTypes, out checkInResers, out checkInGuests, out inHouseResers, out inHouseGuests, out checkOutResers, out checkOutGuests);

			decimal accomIncome, conferenceIncome, otherSales, expenses;
			decimal cash, card, forex, change, otherPayments, bankTrans;
			// This overload passes DateTime.MinValue as the end date, so every figure is taken for
			// the single day pStartDate, or for the day-end.
			getFinancialStats(pDayEndID, pStartDate, out accomIncome, out conferenceIncome, out otherSales, out expenses, out cash, out card, out forex, out change, out otherPayments, out bankTrans);

			// Beds free for sale = total sleeps - guests in non-blocked reservations - maximum pax
			// of blocked rooms. Example: 80 - 50 - 4 = 26.
			int availBeds = totalSleeps - blockGuestsTotal - blockOFSGuests;

			// decimal.Round rounds ties to even by default. Example: 2.345 gives 2.34 and 2.355
			// gives 2.36.
			model.Accommodation = decimal.Round(accomIncome, 2);
			model.Conference = decimal.Round(conferenceIncome, 2);
			model.OtherSales = decimal.Round(otherSales, 2);
			// The total is rounded from the unrounded sum, so it can differ from the sum of the
			// rounded parts. Example: three parts of 0.004 each round to 0.00, while their total
			// 0.012 rounds to 0.01.
			model.TotalSales = decimal.Round(accomIncome + conferenceIncome + otherSales, 2);

			model.Expenses = decimal.Round(expenses, 2);

			model.Cash = decimal.Round(cash, 2);
			model.CreditCard = decimal.Round(card, 2);
			model.Forex = decimal.Round(forex, 2);
			model.Change = decimal.Round(change, 2);
			model.OtherPayments = decimal.Round(otherPayments, 2);
			model.BankTransfer = decimal.Round(bankTrans, 2);
			// Change is added with whatever sign it has in the data, like the other payment
			// figures.
			model.TotalPayments = decimal.Round(cash + card + forex + change + otherPayments + bankTrans, 2);

			model.RoomsDetail = new IncomeAnalysisModel.Rooms();
			model.RoomsDetail.Total = totalRooms;

			model.RoomsDetail.CheckingIn = checkInResers;
			// Each percentage is taken of totalRooms. Example: 12 check-ins of 40 rooms give
			// 30.00.
			model.RoomsDetail.CheckingInPercentage = getPercentage(checkInResers, totalRooms);
			model.RoomsDetail.InHouse = inHouseResers;
			model.RoomsDetail.InHousePercentage = getPercentage(inHouseResers, totalRooms);
			model.RoomsDetail.CheckingOut = checkOutResers;
			model.RoomsDetail.CheckingOutPercentage = getPercentage(checkOutResers, totalRooms);
			model.RoomsDetail.OutOfService = blockOFSRooms;
			// Out of service counts the blocked rooms found by getBlockedStatistics.
			model.RoomsDetail.OutOfServicePercentage = getPercentage(blockOFSRooms, totalRooms);

			model.RoomsDetail.Available = availRooms;
			model.RoomsDetail.AvailablePercentage = getPercentage(availRooms, totalRooms);

			// blockRoomsTotal holds the first out value of getBlockedStatistics, which is the
			// count of non-blocked reservations. Example: 30 of 40 rooms gives 75. Decimal
			// division throws when totalRooms is zero.
			model.RoomsDetail.Occupancy = (decimal)(blockRoomsTotal) / (decimal)(totalRooms) * 100;

			model.GuestsDetail = new IncomeAnalysisModel.Guests();
			// MaximumBeds adds the MaxPax of every counted room's type, taken from the cache.
			model.GuestsDetail.MaximumBeds = totalSleeps;

			model.GuestsDetail.CheckingIn = checkInGuests;
			model.GuestsDetail.CheckingInPercentage = getPercentage(checkInGuests, totalSleeps);
			model.GuestsDetail.InHouse = inHouseGuests;
			model.GuestsDetail.InHousePercentage = getPercentage(inHouseGuests, totalSleeps);
			model.GuestsDetail.CheckingOut = checkOutGuests;
			model.GuestsDetail.CheckingOutPercentage = getPercentage(checkOutGuests, totalSleeps);

			model.GuestsDetail.AvailableBeds = availBeds;
			// availBeds can go below zero when the guest count and blocked pax together exceed the
			// total sleeps; the percentage is then negative too.
			model.GuestsDetail.AvailableBedsPercentage = getPercentage(availBeds, totalSleeps);

			// Guest occupancy is non-blocked guests over total sleeps. Decimal division throws
			// when totalSleeps is zero.
			model.GuestsDetail.Occupancy = (decimal)(blockGuestsTotal) / (decimal)(totalSleeps) * 100;

			return model;
		}

		/// <summary>
		/// Returns the reconciliation date of one day-end. If the row is missing or the query
		/// throws, it returns DateTime.MinValue, which the callers read as "keep the caller's start
		/// date".
		/// </summary>
		private static DateTime getSalesReconDate(int pDayEndID)
		{
			DateTime rdate = DateTime.MinValue;
			try
			{
				string SQLStr = "SELECT SalesReconDate FROM SdSalesRecon WHERE SalesReconID=" + pDayEndID.ToString();
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							// Only the first row is read, although SalesReconID selects at most
							// one row.
							rdate = db.SQLGetDateTime(dr, 0);
						}
					}
				}
			}
			catch
			{
			}

			return rdate;
		}

		/// <summary>
		/// Rounds to two places. Example: 12 of 40 gives 30.00. Decimal division throws when pTotal
		/// is zero.
		/// </summary>
		private static decimal getPercentage(decimal pVal, decimal pTotal)
		{
			return Math.Round(pVal / pTotal * 100, 2);
		}

		/// <summary>
		/// Gets the total number of rooms & max Sleeps from the active room products in the cache
		/// </summary>
		/// <param name="pTotalRooms"></param>
		/// <param name="pTotalMaxPax"></param>
		private static void getTotalRooms(out int pTotalRooms, out int pTotalMaxPax)
		{
			pTotalRooms = 0;
			pTotalMaxPax = 0;

			// If either cache list is null, both totals stay 0.
			if (SdlCache.Products != null && SdlCache.ProductTypes != null)
			{
				foreach (var prodType in SdlCache.ProductTypes)
				{
					// Only active, 24-hour room-category types count. Each visible active product
					// of such a type adds one room and that type's MaxPax in beds.
					if (prodType.IsActive && prodType.Is24Hours && prodType.ProductTypeType == Enums.RoomBookingType.RoomCategory)
					{
						foreach (var prod in SdlCache.Products)
						{
							if (prodType.ProductTypeID == prod.ProductTypeID)
							{
								if (prod.IsActive && !prod.IsHidden)
								{
									pTotalRooms += 1;
									pTotalMaxPax += prodType.MaxPax;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Counts rooms with no reservation on one day among active, visible products whose type is
		/// an active, 24-hour room category of the active venue.
		/// </summary>
		private static void getAvailStatistics(DateTime pForDate, bool pIncludeCompTypes, out int pRooms)
		{
			pRooms = 0;

			List<Int32> allreservations;
			// The window covers exactly one day, from midnight to the next midnight.
			DateTime AllResersDaySpanStart = pForDate.Date, AllResersDaySpanEnd = AllResersDaySpanStart.AddDays(1);
			// The filter string comes from getSelectedParametersString with alias "R", so
			// complimentary stays are left out unless pIncludeCompTypes is set. A null result
			// leaves pRooms at 0.
			if ((allreservations = SdlCache.ActiveVenue.CountReservationsOnAllProducts(AllResersDaySpanStart, AllResersDaySpanEnd, "", "", -1, getSelectedParametersString("R", pIncludeCompTypes))) != null)
			{
				for (int counter = 0; counter < allreservations.Count; counter++)
				{
					// Positions in the returned count list are matched to SdlCache.Products by
					// index, so both must be in the same order. A product with a zero count is
					// free for the day.
					if (allreservations[counter] == 0)
					{
						// The index into SdlCache.Products comes from the position in the count
						// list; see the ordering rule above.
						if (SdlCache.Products[counter].IsActive && !SdlCache.Products[counter].IsHidden)
						{
							foreach (var prodType in SdlCache.ProductTypes)
							{
								if (prodType.ProductTypeID == SdlCache.Products[counter].ProductTypeID)
								{
									if (prodType.IsActive && prodType.Is24Hours && prodType.ProductTypeType == Enums.RoomBookingType.RoomCategory && prodType.VenueID == SdlCache.ActiveVenue.VenueID)
									{
										pRooms += 1;
										// Stops after the matching type so a room is counted at
										// most once.
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Builds a SQL fragment that starts with " AND " and limits rows to the active, visible
		/// accommodation products in the cache. It can also exclude complimentary reservations.
		/// Callers append it straight after their own conditions.
		/// </summary>
		private static string getSelectedParametersString(string pTableAlias, bool pIncludeCompTypes)
		{
			string tmpOfStr = "";

			// With an alias, a dot is appended so column names become "alias.ProductID".
			if (!string.IsNullOrEmpty(pTableAlias.Trim()))
			{
				pTableAlias += ".";
			}

			foreach (var p in SdlCache.Products)
			{
				// Products for which SdlCache.IsNonAccommodation returns true are left out, as are
				// inactive or hidden ones.
				if (p.IsActive && !p.IsHidden && !SdlCache.IsNonAccommodation(p.ProductID))
				{
					// Each product ID is an int concatenated into the text, followed by " OR "
					// ready for the next term.
					tmpOfStr += pTableAlias + "ProductID = " + p.ProductID + " OR ";
				}
			}

			if (!string.IsNullOrEmpty(tmpOfStr.Trim()))
			{
				// Removes the trailing " OR " (4 characters). Example: "R.ProductID = 3 OR
				// R.ProductID = 5 OR " becomes "R.ProductID = 3 OR R.ProductID = 5".
				tmpOfStr = tmpOfStr.Substring(0, tmpOfStr.Length - 4);
				tmpOfStr = " AND (" + tmpOfStr + ")";
			}
			else
			{
				// With no qualifying products, the filter only matches rows without a product, so
				// the clause is never left empty.
				tmpOfStr = " AND " + pTableAlias + "ProductID IS NULL";
			}

			// Complimentary reservations are excluded unless they are asked for.
			if (!pIncludeCompTypes)
			{
				// Example: with alias "R." this adds " AND R.ReservationTypeID <>" followed by the
				// complimentary type ID from SdlCache.myIDs.
				tmpOfStr += " AND " + pTableAlias + "ReservationTypeID <>" + SdlCache.myIDs.ResTypeCOMP.ToString();
			}

			return tmpOfStr;
		}

		/// <summary>
		/// Reads every 24-hour, non-conference reservation that spans the whole day and splits it
		/// into non-blocked stays (counted as occupied) and blocked rooms (counted as out of
		/// service). The out values come back in that order.
		/// </summary>
		private static void getBlockedStatistics(DateTime pForDate, bool pIncludeCompTypes, out int pAllResers, out int pAllGuests, out int pBlockedRoomsTotal, out int pBlockedGuestsTotal)
		{
			pAllResers = 0;
			pAllGuests = 0;
			pBlockedRoomsTotal = 0;
			pBlockedGuestsTotal = 0;
			string SQLStr = "";

			try
			{
				// The window takes stays that arrived by the start of the day and depart after the
				// end of it.
				SQLStr = "SELECT ReservationStatusID,CAST((Adults+Child1+Child2+Child3) AS int) ,ProductID FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.DateArrival<=@DateArrival AND SdReservations.DateDepart>@DateDepart AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true) + getSelectedParametersString("SdReservations", pIncludeCompTypes);

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					db.AddParameter("@DateArrival", DbType.DateTime, pForDate.Date, ParameterDirection.Input);
					db.AddParameter("@DateDepart", DbType.DateTime, pForDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							// Blocked rows count as rooms out of service, with beds taken as the
							// type's maximum pax. All other rows count as occupied, with their
							// actual guests.
							if (db.SQLGetId(dr, 0) != SdlCache.myIDs.ResStatusBlocked)
							{
								pAllResers += 1;
								// A value of -1 for the guest sum adds nothing.
								pAllGuests += (db.SQLGetId(dr, 1) == -1 ? 0 : db.SQLGetId(dr, 1));
							}
							else
							{
								pBlockedRoomsTotal += 1;
								// A blocked room adds the MaxPax of its product's type, found from
								// column 2's ProductID through the cache.
								pBlockedGuestsTotal += SdlCache.GetMaxPax(SdlCache.GetProductTypeID(db.SQLGetId(dr, 2)));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not getBlockedStatistics...", ex);
			}
		}
		/// <summary>
		/// Sorts the day's non-blocked, 24-hour, non-conference reservations into check-ins,
		/// in-house stays and check-outs. Each bucket is counted both as reservations and as
		/// guests, and a row falls into at most one bucket.
		/// </summary>
		private static void getReservedStatistics(DateTime pForDate, bool pIncludeCompTypes, out int pCheckInResers, out int pCheckInGuests, out int pInHouseResers, out int pInHouseGuests, out int pCheckOutResers, out int pCheckOutGuests)
		{
			DateTime tmpArrivalDate, tmpDepartureDate;
			int tmpStatus = -1;
			// All six out values start at zero, so a query with no rows returns zeros.
			pCheckInResers = pCheckInGuests = pInHouseResers = pInHouseGuests = pCheckOutResers = pCheckOutGuests = 0;
			string SQLStr = "";

			try
			{
				SQLStr = "SELECT CAST((Adults+Child1+Child2+Child3) AS int), ReservationStatusID, DateArrival, DateDepart FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.DateArrival<=@DateArrival AND SdReservations.DateDepart>=@DateDepart and ReservationStatusID<>" + ((int)Enums.ReservationStatus.Blocked).ToString() + " AND SdReservations.Is24Hours=" + DatabaseHandler.SQLBoolean(true) + getSelectedParametersString("SdReservations", pIncludeCompTypes);

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					db.AddParameter("@DateArrival", DbType.DateTime, pForDate.Date, ParameterDirection.Input);
					// Both date parameters are midnight of the day, so stays departing that day
					// are included.
					db.AddParameter("@DateDepart", DbType.DateTime, pForDate.Date, ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							// Status and dates are read into locals first because they decide the
							// bucket; the guest sum in column 0 is read only inside the chosen
							// branch.
							tmpStatus = db.SQLGetId(dr, 1);
							tmpArrivalDate = db.SQLGetDateTime(dr, 2);
							tmpDepartureDate = db.SQLGetDateTime(dr, 3);

							//In House / Checking Out
							if (tmpStatus == SdlCache.myIDs.ResStatusInhouse)
							{
								// An in-house stay departing today counts as checking out, not as
								// in house.
								if (tmpDepartureDate.Date == pForDate.Date)
								{
									pCheckOutResers += 1;
									pCheckOutGuests += (db.SQLGetId(dr, 0) == -1 ? 0 : db.SQLGetId(dr, 0));
								}
								else
								{
									pInHouseResers += 1;
									pInHouseGuests += (db.SQLGetId(dr, 0) == -1 ? 0 : db.SQLGetId(dr, 0));
								}
							}
							//Check In
							else if (tmpArrivalDate.Date == pForDate.Date && tmpStatus < SdlCache.myIDs.ResStatusInhouse)
							{
								pCheckInResers += 1;
								pCheckInGuests += (db.SQLGetId(dr, 0) == -1 ? 0 : db.SQLGetId(dr, 0));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not getReservedStatistics...", ex);
			}
		}

		/// <summary>
		/// Single-day form, used by GetIncomeAnalysisData.
		/// </summary>
		private static void getFinancialStats(int pDayEndID, DateTime pStartDate, out decimal pAccom, out decimal pConf, out decimal pOtherSales, out decimal pExpenses, out decimal pCash, out decimal pCard, out decimal pForex, out decimal pChange, out decimal pOtherPayments, out decimal pBankTransfer)
		{
			// DateTime.MinValue as the end date selects the single-day branch in each sub-query.
			getFinancialStats(pDayEndID, pStartDate, DateTime.MinValue, out pAccom, out pConf, out pOtherSales, out pExpenses, out pCash, out pCard, out pForex, out pChange, out pOtherPayments, out pBankTransfer);
		}
		/// <summary>
		/// Returns ten totals from one row of scalar sub-queries: three sales groups by product
		/// type, expenses, and six payment groups. Each sub-query is filtered by the active venue
		/// and by one of three modes: day-end ID, date range, or single day (end date
		/// DateTime.MinValue).
		/// </summary>
		private static void getFinancialStats(int pDayEndID, DateTime pStartDate, DateTime pEndDate, out decimal pAccom, out decimal pConf, out decimal pOtherSales, out decimal pExpenses, out decimal pCash, out decimal pCard, out decimal pForex, out decimal pChange, out decimal pOtherPayments, out decimal pBankTransfer)
		{
			// All ten values start at zero, so they stay zero if the reader returns no row.
			pAccom = pConf = pOtherSales = pExpenses = pCash = pCard = pForex = pChange = pOtherPayments = pBankTransfer = decimal.Zero;
			string SQLStr = "";

			try
			{
				// Builds one SELECT with ten scalar sub-queries, read below by column position 0
				// to 9. The order of the appends must match those indexes.
				SQLStr = "SELECT";

				//Accom Income
				SQLStr += " ISNULL((SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.ProductID IS NOT NULL";
				// A day-end selects by reconciliation ID and does not exclude cancelled rows. A
				// date range or a single date excludes rows that have a cancelling transaction.
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					// Converting to varchar and keeping the first 11 characters drops the time of
					// day, so a transaction matches a midnight @StartDate on its calendar date.
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateEffective),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				// The accommodation column wraps ISNULL around the whole sub-select, while the
				// others wrap it around SUM. Both forms give 0 when no transaction matches.
				SQLStr += " AND SdlProductTypes.ProductTypeType=" + ((int)Enums.RoomBookingType.RoomCategory).ToString() + "),0.00)";

				//Conference Income
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.ProductID IS NOT NULL";
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateEffective),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				// Conference income is the sum over products whose type is a Venue type.
				SQLStr += " AND SdlProductTypes.ProductTypeType=" + ((int)Enums.RoomBookingType.Venue).ToString() + ")";

				//OtherSales Income
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.ProductID IS NOT NULL";
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateEffective),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				// Other sales is the sum over products whose type is Non_Accomodation.
				SQLStr += " AND SdlProductTypes.ProductTypeType=" + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + ")";

				//Expenses
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.ExpenseTypeID IS NOT NULL";
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateEffective),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";


				//Cash
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeCASH.ToString();
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					// Payment columns filter the single day on DateCreated, while the sales and
					// expense columns use DateEffective.
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				//Visa/Mastercard/ETC
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeCREDIT.ToString();
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				//Forex
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND (SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeFOREX.ToString() + " OR SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeFOREXPAYOUT.ToString() + ")";
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				//Change
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeCHANGE.ToString();
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				//Other Payments
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeCASH.ToString() + " AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeCREDIT.ToString() + " AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeFOREX.ToString() + " AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeFOREXPAYOUT.ToString() + " AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeCHANGE.ToString() + " AND SdTransactions.PaymentTypeID<>" + SdlCache.myIDs.PayTypeEFT.ToString();
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				//Bank Transfers / Electronic Payment
				SQLStr += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions WHERE SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID.ToString() + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.PaymentTypeID=" + SdlCache.myIDs.PayTypeEFT.ToString();
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else if (pEndDate != DateTime.MinValue)
				{
					SQLStr += " AND (SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate) AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				else
				{
					SQLStr += " AND CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SdTransactions.DateCreated),0,12)) = @StartDate AND SdTransactions.Cancel_TransactionID IS NULL";
				}
				SQLStr += ")";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					// Parameters are added only when the chosen branches refer to them.
					if (pDayEndID <= 0)
						db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);

					if (pEndDate != DateTime.MinValue)
						db.AddParameter("@EndDate", DbType.DateTime, pEndDate, ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							// These positions must follow the order in which the sub-queries were
							// appended above.
							pAccom = db.SQLGetDecimal(dr, 0);
							pConf = db.SQLGetDecimal(dr, 1);
							pOtherSales = db.SQLGetDecimal(dr, 2);
							pExpenses = db.SQLGetDecimal(dr, 3);
							pCash = db.SQLGetDecimal(dr, 4);
							pCard = db.SQLGetDecimal(dr, 5);
							pForex = db.SQLGetDecimal(dr, 6);
							pChange = db.SQLGetDecimal(dr, 7);
							pOtherPayments = db.SQLGetDecimal(dr, 8);
							pBankTransfer = db.SQLGetDecimal(dr, 9);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not getFinancialStats...", ex);
			}
		}

		/// <summary>
		/// The stock-oriented income summary: other sales, expenses and payments, plus sales per
		/// category. It has no accommodation or conference fields.
		/// </summary>
		public class IncomeAnalysisStockModel
		{
			public decimal OtherSales { get; set; }
			public decimal TotalSales { get; set; }
			public decimal Expenses { get; set; }
			public decimal Cash { get; set; }
			public decimal CreditCard { get; set; }
			public decimal Forex { get; set; }
			public decimal Change { get; set; }
			public decimal OtherPayments { get; set; }
			public decimal BankTransfer { get; set; }
			public decimal TotalPayments { get; set; }
			public List<Category> CategoryDetail { get; set; }

			public class Category
			{
				public string Name { get; set; }
				public decimal TotalSales { get; set; }
			}
		}
		/// <summary>
		/// Builds the stock income summary for a date range or a day-end. The financial totals come
		/// from the range overload of getFinancialStats, and the category list comes from
		/// getCategorySalesStatistics.
		/// </summary>
		public static IncomeAnalysisStockModel GetIncomeAnalysisStockData(int pDayEndID, DateTime pStartDate, DateTime pEndDate)
		{
			IncomeAnalysisStockModel model = new IncomeAnalysisStockModel();
			// The end date is moved to 23:59:59 of its day. A day-end ID still takes priority over
			// the date range in getFinancialStats.
			pEndDate = new DateTime(pEndDate.Year, pEndDate.Month, pEndDate.Day, 23, 59, 59);

			if (pDayEndID > 0)
			{
				DateTime salesReconDate = getSalesReconDate(pDayEndID);
				if (salesReconDate != DateTime.MinValue)
				{
					pStartDate = salesReconDate;
				}
			}

			decimal accomIncome, conferenceIncome, otherSales, expenses;
			decimal cash, card, forex, change, otherPayments, bankTrans;
			// With the range overload, payment columns also filter on DateEffective in range mode;
			// only single-day mode switches them to DateCreated.
			getFinancialStats(pDayEndID, pStartDate, pEndDate, out accomIncome, out conferenceIncome, out otherSales, out expenses, out cash, out card, out forex, out change, out otherPayments, out bankTrans);

			// Stock totals cover other sales only; accommodation and conference amounts are read
			// but not used.
			model.OtherSales = model.TotalSales = decimal.Round(otherSales, 2);

			model.Expenses = decimal.Round(expenses, 2);

			model.Cash = decimal.Round(cash, 2);
			model.CreditCard = decimal.Round(card, 2);
			model.Forex = decimal.Round(forex, 2);
			model.Change = decimal.Round(change, 2);
			model.OtherPayments = decimal.Round(otherPayments, 2);
			model.BankTransfer = decimal.Round(bankTrans, 2);
			model.TotalPayments = decimal.Round(cash + card + forex + change + otherPayments + bankTrans, 2);

			// The category list is always chosen by date, even for a day-end. In that case its
			// start is the reconciliation date found above.
			model.CategoryDetail = getCategorySalesStatistics(pStartDate, pEndDate);

			return model;
		}

		/// <summary>
		/// Sums non-cancelled transactions by CategoryID within the range. Each category's name is
		/// looked up in SdlProductTypes by matching CategoryID to ProductTypeID.
		/// </summary>
		private static List<IncomeAnalysisStockModel.Category> getCategorySalesStatistics(DateTime pStartDate, DateTime pEndDate)
		{
			List<IncomeAnalysisStockModel.Category> categoryStats = new List<IncomeAnalysisStockModel.Category>();
			try
			{
				// Extends the end date to 23:59:59 of its day, so the whole last day is included.
				pEndDate = new DateTime(pEndDate.Year, pEndDate.Month, pEndDate.Day, 23, 59, 59);

				string SQLStr = " SELECT T.CategoryID,(SELECT PT.Name FROM SdlProductTypes PT WHERE PT.ProductTypeID=T.CategoryID) AS CategoryName,SUM(T.Amount) AS SalesTotal FROM SdTransactions T RIGHT JOIN SdlProducts ON T.ProductID = SdlProducts.ProductID RIGHT JOIN SdlProductTypes ON SdlProductTypes.ProductTypeID = SdlProducts.ProductTypeID AND SdlProductTypes.ProductTypeType = " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + " WHERE(T.CategoryID IS NOT NULL) AND(T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND Cancel_TransactionID IS NULL GROUP BY T.CategoryID";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					// The start is cut to midnight; the end has already been moved to 23:59:59
					// above.
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate, ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							int categoryID = db.SQLGetId(dr, 0);
							IncomeAnalysisStockModel.Category stat = new IncomeAnalysisStockModel.Category
							{
								Name = db.SQLGetString(dr, 1),
								TotalSales = db.SQLGetDecimal(dr, 2)
							};
							categoryStats.Add(stat);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not getCategorySalesStatistics...", ex);
			}

			return categoryStats;
		}

		/// <summary>
		/// One row of the reservation list behind a summary bucket or a status, with contact
		/// details and the length of stay.
		/// </summary>
		public class ReservationsBreakdownModel
		{
			public int ReservationID { get; set; }
			public string FirstName { get; set; }
			public string LastName { get; set; }
			public string EmailAddress { get; set; }
			public string ContactNumber { get; set; }
			public string BookedBy { get; set; }
			public string GroupName { get; set; }
			public int Adults { get; set; }
			public int Children { get; set; }
			public DateTime ArrivalDate { get; set; }
			public DateTime DepartureDate { get; set; }
			public int NoOfDays { get; set; }
		}
		/// <summary>
		/// Lists the reservations behind one bucket of GetAllReservationsSummary or
		/// GetArrivalDeparturesSummary. The date condition comes from the breakdown type, and the
		/// shared room-category filters are appended after it.
		/// </summary>
		public static List<ReservationsBreakdownModel> GetReservationsBreakdownData(Enums.ReservationBreakdownType pResType, DateTime pStartDate, DateTime pEndDate)
		{
			List<ReservationsBreakdownModel> breakdownRows = new List<ReservationsBreakdownModel>();
			try
			{
				// ContactNo is the first non-empty number from cell, home and work, in that order;
				// NULLIF turns an empty string into NULL. Example: an empty cell number and a
				// filled home number give the home number.
				string SQLStr = "SELECT R.ReservationID,C.Firstname,C.Lastname,C.EmailAddress,(CASE WHEN(COALESCE(NULLIF(C.TelNumberCell, ''), NULL) IS NULL) THEN (CASE WHEN(COALESCE(NULLIF(C.TelNumberHome, ''), NULL) IS NULL) THEN (CASE WHEN(COALESCE(NULLIF(C.TelNumberWork, ''), NULL) IS NULL) THEN NULL ELSE C.TelNumberWork END) ELSE C.TelNumberHome END) ELSE C.TelNumberCell END) AS ContactNo,(SELECT Name FROM SdAccounts WHERE AccountID = R.Other_AccountID) AS BookedBy,R.GroupName,R.Adults,(R.Child1 + R.Child2 + R.Child3) AS Children,R.DateArrival,R.DateDepart FROM SdReservations R INNER JOIN SdContacts C ON C.ContactID = R.ContactID";

				switch (pResType)
				{
					case Enums.ReservationBreakdownType.Provisional:
					case Enums.ReservationBreakdownType.Confirmed:
					case Enums.ReservationBreakdownType.InHouse:
					case Enums.ReservationBreakdownType.CheckedOut:
					case Enums.ReservationBreakdownType.ActiveOut:
					case Enums.ReservationBreakdownType.Blocked:
						// The breakdown enum value is used directly as the reservation status ID
						// for these cases.
						SQLStr += " WHERE R.DateArrival <= @EndDate AND R.DateDepart >= @StartDate AND ReservationStatusID=" + ((int)pResType).ToString();
						break;
					case Enums.ReservationBreakdownType.Arrivals:
						// Arrivals are inclusive at both ends and leave out blocked reservations.
						SQLStr += " WHERE R.DateArrival >= @StartDate AND R.DateArrival <= @EndDate AND R.ReservationStatusID <> " + SdlCache.myIDs.ResStatusBlocked.ToString();
						break;
					case Enums.ReservationBreakdownType.StayOvers:
						// Stay-overs overlap the range with strict bounds at both ends.
						SQLStr += " WHERE R.DateArrival < @EndDate AND R.DateDepart > @StartDate AND R.ReservationStatusID <> " + SdlCache.myIDs.ResStatusBlocked.ToString();
						break;
					case Enums.ReservationBreakdownType.Departures:
						// Departures are inclusive at both ends and leave out blocked
						// reservations.
						SQLStr += " WHERE R.DateDepart>=@StartDate AND R.DateDepart<=@EndDate AND R.ReservationStatusID <> " + SdlCache.myIDs.ResStatusBlocked.ToString();
						break;
				}

				// The shared filters are appended after the switch, so every case must already
				// have opened the WHERE clause.
				SQLStr += " AND R.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND R.NoShow = " + DatabaseHandler.SQLBoolean(false) + " AND R.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND (SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID = (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = R.ProductID))=" + ((int)Enums.RoomBookingType.RoomCategory).ToString();

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					// The end date comes from ToEndOfDay, so the strict < @EndDate in the
					// stay-over case still reaches into the last day.
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							ReservationsBreakdownModel resBreakdown = new ReservationsBreakdownModel();
							resBreakdown.ReservationID = db.SQLGetId(dr, 0);
							resBreakdown.FirstName = db.SQLGetString(dr, 1);
							resBreakdown.LastName = db.SQLGetString(dr, 2);
							resBreakdown.EmailAddress = db.SQLGetString(dr, 3);
							resBreakdown.ContactNumber = db.SQLGetString(dr, 4);
							resBreakdown.BookedBy = db.SQLGetString(dr, 5);
							resBreakdown.GroupName = db.SQLGetString(dr, 6);
							// Adults and Children are read straight from the reader as 16-bit
							// integers, not through the database helper methods.
							resBreakdown.Adults = dr.GetInt16(7);
							resBreakdown.Children = dr.GetInt16(8);
							resBreakdown.ArrivalDate = db.SQLGetDateTime(dr, 9);
							resBreakdown.DepartureDate = db.SQLGetDateTime(dr, 10);
							// Nights are the whole-day difference between departure and arrival.
							// Example: the 1st to the 4th gives 3.
							resBreakdown.NoOfDays = Convert.ToInt16((resBreakdown.DepartureDate - resBreakdown.ArrivalDate).TotalDays);

							breakdownRows.Add(resBreakdown);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not GetReservationsBreakdownData...", ex);
			}

			return breakdownRows;
		}

		/// <summary>
		/// Day-by-day occupancy figures. Each Occupancy value is a guest count, not a percentage.
		/// </summary>
		public class OccupancyAnalysisModel
		{
			public DateTime Date { get; set; }
			public int Arrivals { get; set; }
			public int Departures { get; set; }
			public int Occupancy { get; set; }
			public int OccupancyMonthAgo { get; set; }
			public int OccupancyYearAgo { get; set; }
		}
		/// <summary>
		/// Returns one entry per calendar day from the start to the end date. Each entry holds the
		/// arrivals, departures and guests in house that day, and the guests in house one month and
		/// one year earlier.
		/// </summary>
		public static List<OccupancyAnalysisModel> GetOccupancyAnalysisData(DateTime pStartDate, DateTime pEndDate)
		{
			List<OccupancyAnalysisModel> opDetails = new List<OccupancyAnalysisModel>();
			OccupancyAnalysisModel opDetail = new OccupancyAnalysisModel();
			try
			{
				string SQLStr = "", tmp;
				// The shared filter for every count: active, not a no-show, not blocked, and no
				// Conf_ReservationID.
				tmp = " AND IsActive= " + DatabaseHandler.SQLBoolean(true) + " AND NoShow= " + DatabaseHandler.SQLBoolean(false) + " AND ReservationStatusID<>" + SdlCache.myIDs.ResStatusBlocked.ToString() + " AND Conf_ReservationID IS NULL";
				// The batch loops day by day on the server and produces one result set per day.
				// Each set holds the date, arrivals, departures and guest totals for that day, one
				// month earlier and one year earlier.
				SQLStr = " WHILE(@StartDate <= @EndDate) " +
						  "BEGIN " +
							"(SELECT @StartDate " +
							",(SELECT COUNT(ReservationID) FROM SdReservations WHERE DateArrival=@StartDate" + tmp + ") " +
							",(SELECT COUNT(ReservationID) FROM SdReservations WHERE DateDepart=@StartDate" + tmp + ")" +
							",( " +
							"(SELECT SUM(R.Adults + R.Child1 + R.Child2 + R.Child3) FROM SdReservations R WHERE R.DateArrival <= @StartDate AND R.DateDepart > @StartDate" + tmp + " AND R.ReservationID NOT IN(SELECT SxR.ReservationID FROM SxReservationRates SxR WHERE CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,@StartDate),0,12))))" +
							"+ " +
							"(SELECT SUM(SxR.Adults + SxR.Child1 + SxR.Child2 + SxR.Child3) FROM SxReservationRates SxR WHERE  CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12)) = CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,@StartDate),0,12))))" +
							",( " +
							"(SELECT SUM(R.Adults + R.Child1 + R.Child2 + R.Child3) FROM SdReservations R WHERE R.DateArrival <= DATEADD(MONTH, -1, @StartDate) AND R.DateDepart > DATEADD(MONTH, -1, @StartDate)" + tmp + " AND R.ReservationID NOT IN (SELECT SxR.ReservationID FROM SxReservationRates SxR WHERE CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12))=CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,DATEADD(MONTH, -1, @StartDate)),0,12))))" +
							"+ " +
							"(SELECT SUM(SxR.Adults + SxR.Child1 + SxR.Child2 + SxR.Child3) FROM SxReservationRates SxR WHERE  CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12))=CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,DATEADD(MONTH, -1, @StartDate)),0,12))))" +
							",( " +
							"(SELECT SUM(R.Adults + R.Child1 + R.Child2 + R.Child3) FROM SdReservations R WHERE R.DateArrival <= DATEADD(YEAR, -1, @StartDate) AND R.DateDepart > DATEADD(YEAR, -1, @StartDate)" + tmp + " AND R.ReservationID NOT IN (SELECT SxR.ReservationID FROM SxReservationRates SxR WHERE CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12))=CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,DATEADD(YEAR, -1, @StartDate)),0,12))))" +
							"+ " +
							"(SELECT SUM(SxR.Adults + SxR.Child1 + SxR.Child2 + SxR.Child3) FROM SxReservationRates SxR WHERE  CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,SxR.Date),0,12))=CONVERT(DATETIME,SUBSTRING(CONVERT(VARCHAR,DATEADD(YEAR, -1, @StartDate)),0,12))))" +
							" ) " +
						  "SET @StartDate = DATEADD(DAY, 1, @StartDate) " +
						  "END";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						do
						{
							if (dr.Read())
							{
								// A new model is made for each result set, so no entry shares an
								// object with another.
								opDetail = new OccupancyAnalysisModel();

								opDetail.Date = db.SQLGetDateTime(dr, 0);
								// COUNT returns int, so GetInt32 matches the type. A NULL in any
								// column reads as 0.
								opDetail.Arrivals = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
								opDetail.Departures = dr.IsDBNull(2) ? 0 : dr.GetInt32(2);
								opDetail.Occupancy = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
								opDetail.OccupancyMonthAgo = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
								opDetail.OccupancyYearAgo = dr.IsDBNull(5) ? 0 : dr.GetInt32(5);
								opDetails.Add(opDetail);
							}
						} while (dr.NextResult());
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not GetOccupancyAnalysisData...", ex);
			}

			// Result sets are sorted by date after reading.
			return opDetails.OrderBy(A => A.Date).ToList();
		}

		/// <summary>
		/// The three-month revenue report. FirstMonth is two months before the anchor month,
		/// SecondMonth is the previous month, ThirdMonth is the anchor month itself, and Totals
		/// adds the three together.
		/// </summary>
		public class RevenueReportModel
		{
			public string RoomTypeName { get; set; }
			public RevenueReportMonthData FirstMonth { get; set; }
			public RevenueReportMonthData SecondMonth { get; set; }
			public RevenueReportMonthData ThirdMonth { get; set; }
			public RevenueReportMonthData Totals { get; set; }
		}
		/// <summary>
		/// One month's figures, or the totals column. FirstMonthDate, SecondMonthDate and
		/// ThirdMonthDate are set only on the Totals instance, where they copy the three headings.
		/// </summary>
		public class RevenueReportMonthData
		{
			/// <summary>
			/// Holds the month as "MMMM yyyy" in the current culture, or "Totals".
			/// </summary>
			public string Headding { get; set; }
			public decimal OccupancyPercentage { get; set; }
			public int Available { get; set; }
			public int Occupied { get; set; }
			public int OutOfService { get; set; }
			public decimal TotalAccomRevenue { get; set; }
			public decimal RevenuePerAvailable { get; set; }
			public decimal AverageNightRate { get; set; }

			public string FirstMonthDate { get; set; }
			public string SecondMonthDate { get; set; }
			public string ThirdMonthDate { get; set; }
			public decimal TradeDiscount { get; set; }
			public decimal GeneralDiscount { get; set; }
			public decimal Revenue { get; set; }
		}
		/// <summary>
		/// AddSeconds(-1) after AddMonths(1) takes care of month lengths, so February of a leap
		/// year ends on the 29th at 23:59:59.
		/// </summary>
		private static void getStartEndOfMonth(DateTime pDate, out DateTime pStartOfMonth, out DateTime pEndOfMonth)
		{
			// Example: 15 Mar gives 1 Mar 00:00 to 31 Mar 23:59:59.
			DateTime monthStart = new DateTime(pDate.Year, pDate.Month, 1);
			DateTime monthEnd = monthStart.AddMonths(1).AddSeconds(-1);

			pStartOfMonth = monthStart;
			pEndOfMonth = monthEnd;
		}
		/// <summary>
		/// Builds the report for the month of pStartDate and the two months before it.
		/// getRevenueMonthData runs three times for each selected product type, the counts and
		/// revenue are summed, and the ratios are recomputed from the sums.
		/// </summary>
		public static RevenueReportModel GetRevenueSummaryReportData(int[] pProductTypeID, bool pGross, DateTime pStartDate, DateTime pEndDate)
		{
			RevenueReportModel rModel = new RevenueReportModel();
			RevenueReportModel revReport = new RevenueReportModel();
			int rAvail = 0, rOccu = 0, rOutOfServ = 0;
			decimal rTotalAccRev = 0;
			decimal rTotalRevAvail = 0;
			decimal rTotalAvgNightRate = 0;
			decimal rTotalRevenue = 0;
			decimal rTotalTradeDiscount = 0;
			decimal rTotalGeneralDiscount = 0;

			// The report is anchored on the month of pStartDate. The passed end date is replaced
			// by the end of that month.
			DateTime tmpStartDate = new DateTime(pStartDate.Year, pStartDate.Month, 1);
			DateTime tmpEndDate = tmpStartDate.AddMonths(1).AddSeconds(-1);

			pStartDate = tmpStartDate;
			pEndDate = tmpEndDate;

			// ThirdMonthStart and ThirdMonthEnd start as the anchor month. They are overwritten
			// below for the earlier months, after the anchor month has already been queried.
			DateTime ThirdMonthStart = pStartDate;
			DateTime ThirdMonthEnd = pEndDate;

			// Example: an anchor month of April gives March here and February for SecondMonthEnd.
			DateTime SecondMonthStart = pStartDate.AddMonths(-1);
			// SecondMonthEnd holds the date two months back, and it is used below to pick the
			// first month.
			DateTime SecondMonthEnd = pStartDate.AddMonths(-2);

			try
			{
				// An empty selection, or one that holds every type, becomes a single -1, which is
				// handled as "All".
				if (pProductTypeID.Length == 0 || pProductTypeID.Length == SdhProductTypes.GetProductTypes(true, true).Count)
				{
					pProductTypeID = new int[0];
					// Concatenating { -1 } onto an empty array gives the single-element array
					// [-1].
					pProductTypeID = pProductTypeID.Concat(new int[] { -1 }).ToArray();
				}

				// Each selected type is queried separately. The value -1 means no type filter,
				// because getRevenueMonthData adds the type condition only for IDs greater than 0.
				foreach (int ProductType in pProductTypeID)
				{
					if (ProductType > 0)
					{
						var prodTypes = SdlCache.ProductTypes.FirstOrDefault(PT => PT.ProductTypeID == ProductType);
						// Type names are appended with a trailing ", ".
						rModel.RoomTypeName += (prodTypes == null ? "" : prodTypes.Name + ", ");
					}
					else
					{
						// For -1 the name is replaced with "All" rather than appended to.
						rModel.RoomTypeName = "All";
					}

					revReport = new RevenueReportModel();
					// The anchor month uses pStartDate and pEndDate, which were reset above to the
					// first and last second of that month.
					revReport.ThirdMonth = getRevenueMonthData(ProductType, pGross, pStartDate, pEndDate, true);

					// The ThirdMonth variables are reused here to hold the range of each earlier
					// month.
					getStartEndOfMonth(SecondMonthStart, out ThirdMonthStart, out ThirdMonthEnd);
					revReport.SecondMonth = getRevenueMonthData(ProductType, pGross, ThirdMonthStart, ThirdMonthEnd, false);

					getStartEndOfMonth(SecondMonthEnd, out ThirdMonthStart, out ThirdMonthEnd);
					revReport.FirstMonth = getRevenueMonthData(ProductType, pGross, ThirdMonthStart, ThirdMonthEnd, false);

					// The discount queries in getRevenueMonthData carry no product-type filter, so
					// every type's pass returns the same discount sums. Taking them from the first
					// pass only keeps them from being counted once per type.
					if (rModel.FirstMonth == null)
					{
						rModel.FirstMonth = new RevenueReportMonthData();
						rModel.FirstMonth.Headding = revReport.FirstMonth.Headding;
						// Discounts come from the first type processed and are stored negated, so
						// adding them to revenue subtracts them.
						rModel.FirstMonth.TradeDiscount = revReport.FirstMonth.TradeDiscount * -1.0m;
						rModel.FirstMonth.GeneralDiscount = revReport.FirstMonth.GeneralDiscount * -1.0m;
					}
					// Per-type ratios are summed here only as a placeholder; they are recomputed
					// from the summed counts after the loop.
					rModel.FirstMonth.OccupancyPercentage += revReport.FirstMonth.OccupancyPercentage;
					rModel.FirstMonth.Available += revReport.FirstMonth.Available;
					rModel.FirstMonth.Occupied += revReport.FirstMonth.Occupied;
					rModel.FirstMonth.OutOfService += revReport.FirstMonth.OutOfService;
					rModel.FirstMonth.TotalAccomRevenue += revReport.FirstMonth.TotalAccomRevenue;
					rModel.FirstMonth.RevenuePerAvailable += revReport.FirstMonth.RevenuePerAvailable;
					rModel.FirstMonth.AverageNightRate += revReport.FirstMonth.AverageNightRate;
					rModel.FirstMonth.Revenue += revReport.FirstMonth.Revenue;


					if (rModel.SecondMonth == null)
					{
						rModel.SecondMonth = new RevenueReportMonthData();
						rModel.SecondMonth.Headding = revReport.SecondMonth.Headding;
						rModel.SecondMonth.TradeDiscount = revReport.SecondMonth.TradeDiscount * -1.0m;
						rModel.SecondMonth.GeneralDiscount = revReport.SecondMonth.GeneralDiscount * -1.0m;
					}
					rModel.SecondMonth.OccupancyPercentage += revReport.SecondMonth.OccupancyPercentage;
					rModel.SecondMonth.Available += revReport.SecondMonth.Available;
					rModel.SecondMonth.Occupied += revReport.SecondMonth.Occupied;
					rModel.SecondMonth.OutOfService += revReport.SecondMonth.OutOfService;
					rModel.SecondMonth.TotalAccomRevenue += revReport.SecondMonth.TotalAccomRevenue;
					rModel.SecondMonth.RevenuePerAvailable += revReport.SecondMonth.RevenuePerAvailable;
					rModel.SecondMonth.AverageNightRate += revReport.SecondMonth.AverageNightRate;
					rModel.SecondMonth.Revenue += revReport.SecondMonth.Revenue;


					if (rModel.ThirdMonth == null)
					{
						rModel.ThirdMonth = new RevenueReportMonthData();
						rModel.ThirdMonth.Headding = revReport.ThirdMonth.Headding;
						rModel.ThirdMonth.TradeDiscount = revReport.ThirdMonth.TradeDiscount * -1.0m;
						rModel.ThirdMonth.GeneralDiscount = revReport.ThirdMonth.GeneralDiscount * -1.0m;
					}
					rModel.ThirdMonth.OccupancyPercentage += revReport.ThirdMonth.OccupancyPercentage;
					rModel.ThirdMonth.Available += revReport.ThirdMonth.Available;
					rModel.ThirdMonth.Occupied += revReport.ThirdMonth.Occupied;
					rModel.ThirdMonth.OutOfService += revReport.ThirdMonth.OutOfService;
					rModel.ThirdMonth.TotalAccomRevenue += revReport.ThirdMonth.TotalAccomRevenue;
					rModel.ThirdMonth.RevenuePerAvailable += revReport.ThirdMonth.RevenuePerAvailable;
					rModel.ThirdMonth.AverageNightRate += revReport.ThirdMonth.AverageNightRate;
					rModel.ThirdMonth.Revenue += revReport.ThirdMonth.Revenue;
				}

				// Calc occupancy percentage now that we have loaded all the relevant product type ids
				rModel.FirstMonth.OccupancyPercentage = rModel.FirstMonth.Available > 0 ? ((decimal)rModel.FirstMonth.Occupied / (decimal)rModel.FirstMonth.Available) * 100.0m : 0.0m;
				// Revenue per available night: 30000 over 300 available gives 100. The average
				// night rate on the next line is 30000 over 240 occupied, which gives 125.
				rModel.FirstMonth.RevenuePerAvailable = rModel.FirstMonth.Available > 0 ? rModel.FirstMonth.TotalAccomRevenue / rModel.FirstMonth.Available : 0.0m;
				rModel.FirstMonth.AverageNightRate = rModel.FirstMonth.Occupied > 0 ? rModel.FirstMonth.TotalAccomRevenue / rModel.FirstMonth.Occupied : 0.0m;
				// Revenue = accommodation revenue plus the negated discounts. Example: 10000 +
				// (-500) + (-200) = 9300.
				rModel.FirstMonth.Revenue = (rModel.FirstMonth.TotalAccomRevenue + rModel.FirstMonth.TradeDiscount + rModel.FirstMonth.GeneralDiscount);

				rModel.SecondMonth.OccupancyPercentage = rModel.SecondMonth.Available > 0 ? ((decimal)rModel.SecondMonth.Occupied / (decimal)rModel.SecondMonth.Available) * 100.0m : 0.0m;
				rModel.SecondMonth.RevenuePerAvailable = rModel.SecondMonth.Available > 0 ? rModel.SecondMonth.TotalAccomRevenue / rModel.SecondMonth.Available : 0.0m;
				rModel.SecondMonth.AverageNightRate = rModel.SecondMonth.Occupied > 0 ? rModel.SecondMonth.TotalAccomRevenue / rModel.SecondMonth.Occupied : 0.0m;
				rModel.SecondMonth.Revenue = (rModel.SecondMonth.TotalAccomRevenue + rModel.SecondMonth.TradeDiscount + rModel.SecondMonth.GeneralDiscount);

				rModel.ThirdMonth.OccupancyPercentage = rModel.ThirdMonth.Available > 0 ? ((decimal)rModel.ThirdMonth.Occupied / (decimal)rModel.ThirdMonth.Available) * 100.0m : 0.0m;
				rModel.ThirdMonth.RevenuePerAvailable = rModel.ThirdMonth.Available > 0 ? rModel.ThirdMonth.TotalAccomRevenue / rModel.ThirdMonth.Available : 0.0m;
				rModel.ThirdMonth.AverageNightRate = rModel.ThirdMonth.Occupied > 0 ? rModel.ThirdMonth.TotalAccomRevenue / rModel.ThirdMonth.Occupied : 0.0m;
				rModel.ThirdMonth.Revenue = (rModel.ThirdMonth.TotalAccomRevenue + rModel.ThirdMonth.TradeDiscount + rModel.ThirdMonth.GeneralDiscount);

				// The totals column adds the three months' counts and revenue. The discounts were
				// already negated, so their totals are negative too.
				rAvail = rModel.FirstMonth.Available + rModel.SecondMonth.Available + rModel.ThirdMonth.Available;
				rOccu = rModel.FirstMonth.Occupied + rModel.SecondMonth.Occupied + rModel.ThirdMonth.Occupied;
				rOutOfServ = rModel.FirstMonth.OutOfService + rModel.SecondMonth.OutOfService + rModel.ThirdMonth.OutOfService;
				rTotalAccRev = rModel.FirstMonth.TotalAccomRevenue + rModel.SecondMonth.TotalAccomRevenue + rModel.ThirdMonth.TotalAccomRevenue;
				// The totals column adds the three monthly revenue-per-available and
				// average-night-rate values; it does not divide the totals.
				rTotalRevAvail = rModel.FirstMonth.RevenuePerAvailable + rModel.SecondMonth.RevenuePerAvailable + rModel.ThirdMonth.RevenuePerAvailable;
				rTotalAvgNightRate = rModel.FirstMonth.AverageNightRate + rModel.SecondMonth.AverageNightRate + rModel.ThirdMonth.AverageNightRate;
				rTotalRevenue = rModel.FirstMonth.Revenue + rModel.SecondMonth.Revenue + rModel.ThirdMonth.Revenue;
				rTotalTradeDiscount = rModel.FirstMonth.TradeDiscount + rModel.SecondMonth.TradeDiscount + rModel.ThirdMonth.TradeDiscount;
				rTotalGeneralDiscount = rModel.FirstMonth.GeneralDiscount + rModel.SecondMonth.GeneralDiscount + rModel.ThirdMonth.GeneralDiscount;
				rModel.Totals = new RevenueReportMonthData();
				// The literal "Totals" becomes this column's heading; the month headings are
				// copied into the three date fields below.
				rModel.Totals.Headding = "Totals";
				rModel.Totals.Available = rAvail;
				rModel.Totals.Occupied = rOccu;
				rModel.Totals.OutOfService = rOutOfServ;
				rModel.Totals.TotalAccomRevenue = rTotalAccRev;
				rModel.Totals.RevenuePerAvailable = rTotalRevAvail;
				rModel.Totals.AverageNightRate = rTotalAvgNightRate;
				// Total occupancy is recomputed from the summed counts, not from the monthly
				// percentages.
				rModel.Totals.OccupancyPercentage = rAvail > 0 ? ((decimal)rOccu / (decimal)rAvail) * 100.0m : 0.0m;
				rModel.Totals.Revenue = rTotalRevenue;
				rModel.Totals.FirstMonthDate = rModel.FirstMonth.Headding;
				rModel.Totals.SecondMonthDate = rModel.SecondMonth.Headding;
				rModel.Totals.ThirdMonthDate = rModel.ThirdMonth.Headding;
				rModel.Totals.TradeDiscount = rTotalTradeDiscount;
				rModel.Totals.GeneralDiscount = rTotalGeneralDiscount;
			}
			catch (Exception ex)
			{
				// Any failure from the queries or from this summing surfaces under one message.
				throw new Exception("BelraBex.Dashboard : Error in GetRevenueReportData(), could not get Data...", ex);
			}

			return rModel;
		}


		/// <summary>
		/// Gets one month's figures for one product type, or for all types when pProductTypeID is 0
		/// or less. A single batch is run, each result set is loaded into a DataSet table, and the
		/// tables are turned into night counts, revenue and discounts.
		/// </summary>
		private static RevenueReportMonthData getRevenueMonthData(int pProductTypeID, bool pGross, DateTime mStartDate, DateTime mEndDate, bool isThirdMonth)
		{
			StringBuilder sb;
			DataSet ds = new DataSet();
			RevenueReportMonthData rmData = new RevenueReportMonthData();

			try
			{
				// Without a specific type, reservations of every 24-hour, non-conference type are
				// included.
				string tmp = " AND R.IsActive= " + DatabaseHandler.SQLBoolean(true) + " AND R.NoShow= " + DatabaseHandler.SQLBoolean(false) + ((pProductTypeID > 0) ? (" AND (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = R.ProductID) = @ProductTypeID") : ("")) + " AND R.IsConference=" + DatabaseHandler.SQLBoolean(false) + " AND R.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND R.Is24Hours=" + DatabaseHandler.SQLBoolean(true);
				// A stay counts toward the month if it arrives by the month end and departs after
				// the month start.
				string tmpMonth = " AND R.DateArrival <= @EndDate AND R.DateDepart > @StartDate";

				sb = new StringBuilder();
				// Result set 0 is the count of visible active rooms. Sets 1 and 2 are the stays of
				// non-blocked and blocked rooms. Set 3 is accommodation revenue, set 4 is other
				// sales, set 5 is both discounts, set 6 is the trade discount and set 7 is the
				// general discount. The switch below reads them by these indexes.
				sb.Append("SELECT COUNT(*) FROM SdlProducts P WHERE P.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeType = " + ((int)Enums.RoomBookingType.RoomCategory).ToString() + " AND  PT.Is24Hours=" + DatabaseHandler.SQLBoolean(true) + " AND PT.IsActive=" + DatabaseHandler.SQLBoolean(true) + ") AND P.IsHidden=" + DatabaseHandler.SQLBoolean(false) + ((pProductTypeID > 0) ? (" AND P.ProductTypeID = @ProductTypeID") : ("")) + "");
				sb.Append(";");
				sb.AppendLine();
				// Non-blocked stays give occupied nights; the next statement gives blocked stays,
				// which count as out-of-service nights.
				sb.Append("SELECT R.DateArrival,R.DateDepart FROM SdReservations R WHERE R.ReservationStatusID <> " + SdlCache.myIDs.ResStatusBlocked.ToString());
				sb.Append(tmp);
				sb.Append(tmpMonth);
				sb.Append(";");
				sb.AppendLine();
				sb.Append("SELECT R.DateArrival,R.DateDepart FROM SdReservations R WHERE R.ReservationStatusID = " + SdlCache.myIDs.ResStatusBlocked.ToString());
				sb.Append(tmp);
				sb.Append(tmpMonth);
				sb.Append(";");
				sb.AppendLine();

				if (pGross)
				{
					// Gross sums Amount as stored; net subtracts Tax1 from each amount.
					sb.Append("SELECT SUM(T.Amount) FROM SdTransactions T WHERE");
				}
				else
				{
					// Net figures subtract Tax1 from each amount.
					sb.Append("SELECT SUM(T.Amount - T.Tax1) FROM SdTransactions T WHERE");
				}
				sb.Append(" (T.DateEffective >= @StartDate AND  T.DateEffective <= @EndDate)");
				sb.Append(" AND T.Cancel_TransactionID IS NULL");
				if (pProductTypeID > 0)
				{
					sb.Append(" AND (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = T.ProductID) = @ProductTypeID");
				}
				else
				{
					// With no specific type, accommodation revenue covers transactions on products
					// of any room-category type.
					sb.Append(" AND (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = T.ProductID) IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeType = " + ((int)Enums.RoomBookingType.RoomCategory).ToString() + ")");
				}
				//Accommodation
				sb.Append(";");

				if (pGross)
				{
					sb.Append("SELECT SUM(T.Amount) FROM SdTransactions T WHERE");
				}
				else
				{
					sb.Append("SELECT SUM(T.Amount - T.Tax1) FROM SdTransactions T WHERE");
				}
				sb.Append(" (T.DateEffective >= @StartDate AND  T.DateEffective <= @EndDate)");
				sb.Append(" AND T.Cancel_TransactionID IS NULL");
				// Other sales are summed over Non_Accomodation product types, without the
				// product-type filter used for accommodation.
				sb.Append(" AND (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = T.ProductID) IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WHERE PT.ProductTypeType = " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + ")");
				//Other Sales
				sb.Append(";");

				if (pGross)
				{
					sb.Append("SELECT SUM(T.Amount) FROM SdTransactions T WHERE");
				}
				else
				{
					sb.Append("SELECT SUM(T.Amount - T.Tax1) FROM SdTransactions T WHERE");
				}
				sb.Append(" (T.DateEffective >= @StartDate AND  T.DateEffective <= @EndDate)");
				sb.Append(" AND T.Cancel_TransactionID IS NULL");
				sb.Append(" AND T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID IN (" + SdlCache.myIDs.ExpTypeTRADEDISC.ToString() + "," + SdlCache.myIDs.ExpTypeGENDISC.ToString() + ")");
				//Trade and General Discount
				sb.Append(";");

				if (pGross)
				{
					sb.Append("SELECT SUM(T.Amount) FROM SdTransactions T WHERE");
				}
				else
				{
					sb.Append("SELECT SUM(T.Amount - T.Tax1) FROM SdTransactions T WHERE");
				}
				sb.Append(" (T.DateEffective >= @StartDate AND  T.DateEffective <= @EndDate)");
				sb.Append(" AND T.Cancel_TransactionID IS NULL");
				sb.Append(" AND T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID IN (" + SdlCache.myIDs.ExpTypeTRADEDISC.ToString() + ")");
				//Trade Discount
				sb.Append(";");

				if (pGross)
				{
					sb.Append("SELECT SUM(T.Amount) FROM SdTransactions T WHERE");
				}
				else
				{
					sb.Append("SELECT SUM(T.Amount - T.Tax1) FROM SdTransactions T WHERE");
				}
				sb.Append(" (T.DateEffective >= @StartDate AND  T.DateEffective <= @EndDate)");
				sb.Append(" AND T.Cancel_TransactionID IS NULL");
				sb.Append(" AND T.ExpenseTypeID IS NOT NULL AND T.ExpenseTypeID IN (" + SdlCache.myIDs.ExpTypeGENDISC.ToString() + ")");
				//General Discount
				sb.Append(";");

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(sb.ToString());
					// The month bounds are bound as passed, from the first second to the last
					// second of the month, and are not moved to day boundaries.
					db.AddParameter("@StartDate", DbType.DateTime, mStartDate, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, mEndDate, ParameterDirection.Input);
					// @ProductTypeID is always supplied, even when the query does not refer to it.
					db.AddParameter("@ProductTypeID", DbType.Int32, pProductTypeID, ParameterDirection.Input);

					using (System.Data.Common.DbDataAdapter da = db.CreateAdapter())
					{
						// DbDataAdapter.Fill adds one DataTable per result set, in statement
						// order, so Tables[i] lines up with the i-th statement.
						da.Fill(ds);
					}
				}

				// Example: a month starting in April gives "April" followed by the four-digit
				// year, in the current culture.
				rmData.Headding = mStartDate.ToString("MMMM yyyy");
				decimal tDiscount = 0, gDiscount = 0;

				if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
				{
					for (int tableCount = 0; tableCount < ds.Tables.Count; tableCount++)
					{
						// Scalar sets give one row, and the stay sets give one row per
						// reservation.
						foreach (DataRow dr in ds.Tables[tableCount].Rows)
						{
							switch (tableCount)
							{
								//Available
								case 0:
									// Example: 1 Apr 00:00 to 30 Apr 23:59:59 gives 29.99999 days,
									// which Convert.ToInt32 rounds to 30. Available = rooms x 30.
									int numOfDays = mStartDate.Date == mEndDate.Date ? 1 : Convert.ToInt32((mEndDate - mStartDate).TotalDays);
									// A NULL or missing count gives 0 products, so Available
									// becomes 0.
									int numOfProducts = dr[0] == null || dr[0] == DBNull.Value ? 0 : Convert.ToInt32(dr[0]);
									rmData.Available = (numOfProducts * numOfDays);
									break;
								//Occupied & OutOfService
								case 1:
								case 2:
									// A row is used when either date is present.
									if (dr[0] != null && dr[0] != DBNull.Value || dr[1] != null && dr[1] != DBNull.Value)
									{
										DateTime TmpMonthStartDate = Convert.ToDateTime(dr[0]);
										DateTime TmpMonthEndDate = Convert.ToDateTime(dr[1]);

										// The stay is clipped to the month, so only nights inside
										// the month are counted.
										if (TmpMonthStartDate.Date < mStartDate.Date)
										{
											TmpMonthStartDate = mStartDate;
										}
										if (TmpMonthEndDate.Date > mEndDate.Date)
										{
											TmpMonthEndDate = mEndDate;
										}

										// A stay that starts and ends on the same date counts as
										// one night.
										double nightsInMonth = TmpMonthEndDate.Date == TmpMonthStartDate.Date ? 1d : (TmpMonthEndDate - TmpMonthStartDate).TotalDays;
										if (tableCount == 1)
										{
											// Convert.ToInt32 rounds the double to the nearest
											// whole number, with ties to even.
											rmData.Occupied += Convert.ToInt32(nightsInMonth);
										}
										else
										{
											rmData.OutOfService += Convert.ToInt32(nightsInMonth);
										}
									}
									break;
								//Revenue - Total Accomodation
								case 3:
									// A NULL sum, when no transaction matched, adds 0.
									rmData.TotalAccomRevenue += dr[0] == null || dr[0] == DBNull.Value ? 0 : Convert.ToDecimal(dr[0]);
									break;
								//Trade Discount
								case 6:
									// Discounts are kept as positive amounts here and are negated
									// by the caller.
									tDiscount += Math.Abs(dr[0] == null || dr[0] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(dr[0]));
									break;
								//General Discount
								case 7:
									gDiscount += Math.Abs(dr[0] == null || dr[0] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(dr[0]));
									break;
							}
						}
					}

					// Out-of-service nights are taken off before the ratios, so the ratios use
					// sellable capacity.
					rmData.Available -= rmData.OutOfService;
					rmData.RevenuePerAvailable = rmData.Available > 0 ? rmData.TotalAccomRevenue / rmData.Available : 0.0m;
					rmData.AverageNightRate = rmData.Occupied > 0 ? rmData.TotalAccomRevenue / rmData.Occupied : 0.0m;
					// Example: 240 occupied of 300 available gives 80.
					rmData.OccupancyPercentage = rmData.Available > 0 ? ((decimal)rmData.Occupied / (decimal)rmData.Available) * 100.0m : 0.0m;
					// Revenue starts at 0, so here it equals TotalAccomRevenue. The caller adds
					// the negated discounts after summing.
					rmData.Revenue += rmData.TotalAccomRevenue;
					rmData.TradeDiscount += tDiscount;
					rmData.GeneralDiscount += gDiscount;
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error in getRevenueMonthData(), could not get Data...", ex);
			}

			return rmData;
		}

		#endregion Dashboard Data Methods

		#region Legacy Functions

		#region Management Alerts

		/// <summary>
		/// Alert figures for the dashboard. The dates are pre-formatted strings ("dd MMM yyyy",
		/// "Never" or "ERROR"), and the other fields are counts, apart from the zero-balance
		/// figure, which is kept as text.
		/// </summary>
		public class ManagementAlerts
		{
			public string LastBackupDate { get; set; }
			public string LastDayEnd { get; set; }
			public string LastStockClose { get; set; }
			public int UnInvoicedCheckedOut { get; set; }
			public int UnAllocatedPaymentsExpenses { get; set; } 
			public int UnprocessedConfirmedProvisional { get; set; } 
			public string ZeroAccomBalanceReservations { get; set; } 
			public int ActiveOutReservations { get; set; }
			public int OutOfDateNotes { get; set; } 
			public int SuperUserCount { get; set; }
			public int ExpiringRates { get; set; }
			public int IncompleteStockTakes { get; set; } 
			public int ProductsNoCostPrice { get; set; } 

			internal int GetTotal()
			{
				// The zero-balance count is carried as a string and converted here;
				// Convert.ToInt32 of a null string gives 0. SuperUserCount is not part of the
				// total.
				return this.UnInvoicedCheckedOut + this.UnAllocatedPaymentsExpenses + this.UnprocessedConfirmedProvisional + Convert.ToInt32(this.ZeroAccomBalanceReservations) +
					this.ActiveOutReservations + this.OutOfDateNotes + this.ExpiringRates + this.IncompleteStockTakes + this.ProductsNoCostPrice;
			}
		}
		/// <summary>
		/// Runs every alert count in parallel and copies the results into one model. Whatever goes
		/// wrong, it returns a model: on failure the catch logs the error and returns a new, empty
		/// one.
		/// </summary>
		public static ManagementAlerts GetManagementAlerts(DateTime pStartDate, DateTime pEndDate)
		{
			// The end is moved to the end of its day before any task captures it, so every task
			// sees the same value.
			pEndDate = pEndDate.ToEndOfDay();
			ManagementAlerts manA = new ManagementAlerts();

			try
			{
				// All alert queries start at once on the thread pool. The order of the waits below
				// only decides when each result is copied. The first waiting task that faulted
				// throws an AggregateException, and the catch then returns an empty model.
				Task<object> lastBackup = Task.Run(() =>
				{
					object cbd = null;
					try
					{
						cbd = BelraBex.SHD.PMS2SHD.GetLatestBackupDataFromLordalia(SdlCache.ActiveVenue.VenueID);
					}
					catch (Exception ex)
					{
						// Failures of the backup lookup are logged here and come back as null, so
						// they show as "ERROR" rather than failing the other alerts.
						SBase.Utils.WriteLog(ex, SBase.Utils.LogType.BackupConfig);
					}
					return cbd;
				});

				// In count mode each alert method returns a boxed int, which Convert.ToInt32
				// unboxes.
				Task<int> pne = Task.Run(() => { return Convert.ToInt32(GetProductsNoCostPrice(true, pStartDate)); });

				Task<int> upe = Task.Run(() => { return Convert.ToInt32(GetUnAllocatedPaymentsExpenses(true, pStartDate)); });
				Task<int> upcp = Task.Run(() => { return Convert.ToInt32(GetUnprocessedProvisionalConfirmed(true, pStartDate, pEndDate, -1)); });
				// The zero-balance count goes through Convert.ToString here and is converted back
				// to an int in GetTotal.
				Task<string> zab = Task.Run(() => { return Convert.ToString(GetZeroAccomBalanceReservations(true, pStartDate, pEndDate)); });

				Task<DateTime> lsc = Task.Run(() => { return GetStockCloseDate(); });
				Task<DateTime> lde = Task.Run(() => { return GetLastDayEndDate(); });
				Task<int> aor = Task.Run(() => { return Convert.ToInt32(GetActiveOutReservations(true, pStartDate, pEndDate)); });
				Task<int> oodnotes = Task.Run(() => { return Convert.ToInt32(GetOutOfDateNotes(true, pStartDate)); });
				Task<int> su = Task.Run(() => { return Convert.ToInt32(GetSuperUsers(true)); });
				Task<int> er = Task.Run(() => { return Convert.ToInt32(GetExpiryRates(true, pStartDate)); });
				Task<int> ist = Task.Run(() => { return Convert.ToInt32(GetIncompleteStockTakes(true, pStartDate)); });
				Task<int> uicoresers = Task.Run(() => { return Convert.ToInt32(SdhReservation.GetUnInvoicedCheckedOutResers(true, pStartDate, true, false, false)); });

				lsc.Wait();
				DateTime dtLastStockClose = lsc.Result;
				// DateTime.MinValue is the "no record" value and shows as "Never".
				manA.LastStockClose = (dtLastStockClose == DateTime.MinValue ? "Never" : dtLastStockClose.ToString("dd MMM yyyy"));

				lde.Wait();
				DateTime dtLastDayEnd = lde.Result;
				// The "dd MMM yyyy" format gives day, abbreviated month and year in the current
				// culture.
				manA.LastDayEnd = (dtLastDayEnd == DateTime.MinValue ? "Never" : dtLastDayEnd.ToString("dd MMM yyyy"));

				aor.Wait(); manA.ActiveOutReservations = aor.Result;
				oodnotes.Wait(); manA.OutOfDateNotes = oodnotes.Result;
				su.Wait(); manA.SuperUserCount = su.Result;
				er.Wait(); manA.ExpiringRates = er.Result;
				ist.Wait(); manA.IncompleteStockTakes = ist.Result;
				uicoresers.Wait(); manA.UnInvoicedCheckedOut = uicoresers.Result;
				pne.Wait(); manA.ProductsNoCostPrice = pne.Result;
				upe.Wait(); manA.UnAllocatedPaymentsExpenses = upe.Result;
				upcp.Wait(); manA.UnprocessedConfirmedProvisional = upcp.Result;
				zab.Wait(); manA.ZeroAccomBalanceReservations = zab.Result;

				lastBackup.Wait();
				if (lastBackup.Result == null)
					manA.LastBackupDate = "ERROR";
				else
				{
					// The task result is object-typed and is cast back to the backup details type.
					ClientBackupDetails cbd = (ClientBackupDetails)lastBackup.Result;
					// A backup record whose LastWriteTime is DateTime.MinValue shows as "Never",
					// the same way as the two dates above.
					manA.LastBackupDate = (cbd.LastWriteTime == DateTime.MinValue ? "Never" : cbd.LastWriteTime.ToString("dd MMM yyyy"));
				}
			}
			catch (Exception ex)
			{
				SBase.Utils.WriteLog("BelraBex.Dashboard : Error getting Management Alerts...", SBase.Utils.LogType.Error);
				SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
				// The replacement model has zero counts and null strings, so GetTotal on it
				// returns 0.
				manA = new ManagementAlerts();
			}

			return manA;
		}

		/// <summary>
		/// Returns the most recent reconciliation date, or DateTime.MinValue when SdSalesRecon is
		/// empty. Callers show MinValue as "Never".
		/// </summary>
		private static DateTime GetLastDayEndDate()
		{
			DateTime rDate = DateTime.MinValue;

			try
			{
				string SQLStr = "SELECT TOP 1 SalesReconDate FROM SdSalesRecon ORDER BY SalesReconDate DESC";
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						// TOP 1 limits the result to one row, so the loop body runs at most once.
						while (dr.Read())
						{
							rDate = db.SQLGetDateTime(dr, 0);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Last DayEnd Date...", ex);
			}

			return rDate;
		}

		/// <summary>
		/// Forwards to StockClose.GetLastStockCloseDate, so that it can run as its own task in
		/// GetManagementAlerts.
		/// </summary>
		private static DateTime GetStockCloseDate()
		{
			return StockClose.GetLastStockCloseDate();
		}

		/// <summary>
		/// Gets a list of Folios that have Unallocated Payments/Expenses
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pDate"></param>
		/// <returns></returns>
		public static object GetUnAllocatedPaymentsExpenses(bool pDoCount, DateTime pDate)
		{
			int rowCount = 0;
			DataTable tmpDataTable = new DataTable();
			Structs.UnAllocatedPayExp item = new Structs.UnAllocatedPayExp();
			List<Structs.UnAllocatedPayExp> lstItems = new List<Structs.UnAllocatedPayExp>();

			try
			{
				// The verification is set to payments and expenses only, with zero-value
				// accommodation checks off and the end date left at DateTime.MinValue.
				Structs.TransactionsVerifyStruct transSt = new Structs.TransactionsVerifyStruct()
				{
					pVerifyZeroValueAccom = false,
					pPayments = true,
					pExpenses = true,
					pStartDate = pDate,
					pEndDate = DateTime.MinValue
				};

				tmpDataTable = SdhDebtor.GetVerificationTransactionsDataTable(pDoCount, transSt);

				// In count mode the first cell of the first row holds the total.
				if (pDoCount)
				{
					if (tmpDataTable != null && tmpDataTable.Rows != null && tmpDataTable.Rows.Count > 0)
					{
						// In count mode, an empty or null table leaves the count at 0.
						rowCount = Convert.ToInt32(tmpDataTable.Rows[0][0]);
					}
				}
				else
				{
					foreach (DataRow dr in tmpDataTable.Rows)
					{
						// List mode reads the columns as 0 folio, 1 account, 2 type and 3 amount.
						item.Account = Convert.ToString(dr.ItemArray[1]);
						item.Folio = Convert.ToInt32(dr.ItemArray[0]);
						item.Type = Convert.ToString(dr.ItemArray[2]);
						item.Amount = Convert.ToDecimal(dr.ItemArray[3]);

						lstItems.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Un-Allocated Payments/Expenses...", ex);
			}

			if (pDoCount)
				return rowCount;
			else
				return lstItems;
		}
		/// <summary>
		/// Gets a list of Folios that are still Confirmed/Provisional that have checked out
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pStartDate"></param>
		/// <param name="pEndDate"></param>
		/// <param name="pReservationStatusID"></param>
		/// <returns></returns>
		public static object GetUnprocessedProvisionalConfirmed(bool pDoCount, DateTime pStartDate, DateTime pEndDate, int pReservationStatusID = -1)
		{
			DataTable tmpDataTable = new DataTable();
			Structs.UnprocessedConfirmedProvisional item = new Structs.UnprocessedConfirmedProvisional();
			List<Structs.UnprocessedConfirmedProvisional> lstItems = new List<Structs.UnprocessedConfirmedProvisional>();
			int rowCount = 0;

			try
			{
				// Count mode adds the provisional and confirmed counts. List mode loads only the
				// status that is asked for, and any other status gives an empty list.
				if (pDoCount)
				{
					//Load Provisional
					tmpDataTable = SdhDebtor.GetResDebtorsByResStatusDataTable(pDoCount, false, SdlCache.myIDs.ResStatusProvis, -1, pStartDate, pEndDate);
					// Each count table holds its total in the first cell; an empty table adds
					// nothing.
					if (tmpDataTable != null && tmpDataTable.Rows != null && tmpDataTable.Rows.Count > 0)
					{
						rowCount += Convert.ToInt32(tmpDataTable.Rows[0][0]);
					}

					//Load Confirmed
					tmpDataTable = SdhDebtor.GetResDebtorsByResStatusDataTable(pDoCount, false, SdlCache.myIDs.ResStatusConfirm, -1, pStartDate, pEndDate);
					if (tmpDataTable != null && tmpDataTable.Rows != null && tmpDataTable.Rows.Count > 0)
					{
						rowCount += Convert.ToInt32(tmpDataTable.Rows[0][0]);
					}
				}
				else
				{
					//Load Provisional
					if (pReservationStatusID == SdlCache.myIDs.ResStatusProvis)
					{
						tmpDataTable = SdhDebtor.GetResDebtorsByResStatusDataTable(pDoCount, false, SdlCache.myIDs.ResStatusProvis, -1, pStartDate, pEndDate);

						foreach (DataRow dr in tmpDataTable.Rows)
						{
							// Columns are read as 0 folio, 1 guest name, 2 room, 3 arrival, 4
							// departure and 5 amount.
							item.Folio = Convert.ToInt32(dr.ItemArray[0]);
							item.GuestName = Convert.ToString(dr.ItemArray[1]);
							item.Room = Convert.ToString(dr.ItemArray[2]);
							item.ArrivalDate = Convert.ToDateTime(dr.ItemArray[3]);
							item.DepartureDate = Convert.ToDateTime(dr.ItemArray[4]);
							item.Amount = Convert.ToDecimal(dr.ItemArray[5]);

							lstItems.Add(item);
						}
					}
					//Load Confirmed
					else if (pReservationStatusID == SdlCache.myIDs.ResStatusConfirm)
					{
						// The confirmed status loads its own rows with the same column layout as
						// the provisional rows.
						tmpDataTable = SdhDebtor.GetResDebtorsByResStatusDataTable(pDoCount, false, SdlCache.myIDs.ResStatusConfirm, -1, pStartDate, pEndDate);

						foreach (DataRow dr in tmpDataTable.Rows)
						{
							item.Folio = Convert.ToInt32(dr.ItemArray[0]);
							item.GuestName = Convert.ToString(dr.ItemArray[1]);
							item.Room = Convert.ToString(dr.ItemArray[2]);
							item.ArrivalDate = Convert.ToDateTime(dr.ItemArray[3]);
							item.DepartureDate = Convert.ToDateTime(dr.ItemArray[4]);
							item.Amount = Convert.ToDecimal(dr.ItemArray[5]);

							lstItems.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Unprocessed Confirmed/Provisional...", ex);
			}

			if (pDoCount)
				return rowCount;
			else
				return lstItems;
		}
		/// <summary>
		/// Gets a list of Folios that have a zero accom balance with occupied rooms
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pStartDate"></param>
		/// <param name="pEndDate"></param>
		/// <returns></returns>
		public static object GetZeroAccomBalanceReservations(bool pDoCount, DateTime pStartDate, DateTime pEndDate)
		{
			int zCount = 0;
			DataTable tmpDataTable = new DataTable();
			Structs.zeroAccomReservations zAccomRes = new Structs.zeroAccomReservations();
			List<Structs.zeroAccomReservations> zAccomResList = new List<Structs.zeroAccomReservations>();

			try
			{
				Structs.TransactionsVerifyStruct transSt = new Structs.TransactionsVerifyStruct()
				{
					pVerifyZeroValueAccom = true,
					pPayments = false,
					pExpenses = false,
					// The query keeps stays with DateArrival <= pStartDate and DateDepart > pEndDate,
					// so the range's end goes in pStartDate and its start in pEndDate: every stay
					// overlapping the range is listed.
					pStartDate = pEndDate.Date,
					pEndDate = pStartDate.Date
				};

				tmpDataTable = SdhDebtor.GetVerificationTransactionsDataTable(pDoCount, transSt);

				if (pDoCount)
				{
					if (tmpDataTable != null && tmpDataTable.Rows != null && tmpDataTable.Rows.Count > 0)
					{
						// Count mode adds the first column of every row.
						foreach (DataRow dr in tmpDataTable.Rows)
						{
							zCount += Convert.ToInt32(dr.ItemArray[0]);
						}
					}
				}
				else
				{
					foreach (DataRow dr in tmpDataTable.Rows)
					{
						// List mode reads columns 2 to 4. Convert.ToInt32 on a decimal TotalDue
						// rounds to the nearest whole number, with ties to even.
						zAccomRes.Name = Convert.ToString(dr.ItemArray[2]);
						zAccomRes.Reservations = Convert.ToInt32(dr.ItemArray[3]);
						zAccomRes.TotalDue = Convert.ToInt32(dr.ItemArray[4]);

						zAccomResList.Add(zAccomRes);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Un-Allocated Payments/Expenses...", ex);
			}

			if (pDoCount)
				return zCount;
			else
				return zAccomResList;
		}
		/// <summary>
		/// Gets a list of ActiveOut Reservations
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pStartDate"></param>
		/// <param name="pEndDate"></param>
		/// <returns></returns>
		public static object GetActiveOutReservations(bool pDoCount, DateTime pStartDate, DateTime pEndDate)
		{
			DataTable tmpDataTable = new DataTable();
			Structs.ActiveOutReservations item = new Structs.ActiveOutReservations();
			List<Structs.ActiveOutReservations> lstItems = new List<Structs.ActiveOutReservations>();
			int rowCount = 0;

			try
			{
				//Load ActiveOut Reservations
				tmpDataTable = SdhDebtor.GetResDebtorsByResStatusDataTable(pDoCount, false, SdlCache.myIDs.ResStatusActiveOut, -1, pStartDate, pEndDate);

				if (pDoCount)
				{
					if (tmpDataTable != null && tmpDataTable.Rows != null && tmpDataTable.Rows.Count > 0)
					{
						// The count is added to a zero start, so the result is just the first
						// cell.
						rowCount += Convert.ToInt32(tmpDataTable.Rows[0][0]);
					}
				}
				else
				{
					foreach (DataRow dr in tmpDataTable.Rows)
					{
						item.Folio = Convert.ToInt32(dr.ItemArray[0]);
						item.GuestName = Convert.ToString(dr.ItemArray[1]);
						item.Room = Convert.ToString(dr.ItemArray[2]);
						item.ArrivalDate = Convert.ToDateTime(dr.ItemArray[3]);
						item.DepartureDate = Convert.ToDateTime(dr.ItemArray[4]);
						item.Amount = Convert.ToDecimal(dr.ItemArray[5]);

						lstItems.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting ActiveOut Reservations...", ex);
			}

			if (pDoCount)
				return rowCount;
			else
				return lstItems;
		}
		/// <summary>
		/// Gets a list of Out of date notes
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pStartDate"></param>
		/// <returns></returns>
		public static object GetOutOfDateNotes(bool pDoCount, DateTime pStartDate)
		{
			List<GarletorNote> rList = new List<GarletorNote>();
			int iCount = 0;

			try
			{
				if (pDoCount)
				{
					// CAST AS DATE drops the time on both sides, so any due time during the day
					// matches.
					iCount = SBase.Utils.CountRows("SdNotes", pStartDate.Date, " WHERE Reminded = " + DatabaseHandler.SQLBoolean(false) + " AND CAST(DueDate AS DATE) <= CAST(@DueDate AS DATE)", "@DueDate");
				}
				else
				{
					rList = GarletorNote.LoadAllOverdue(-1, pStartDate);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Out Of Date Notes...", ex);
			}

			if (pDoCount)
				return iCount;
			else
				return rList;
		}
		/// <summary>
		/// Gets a list of SuperUsers
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <returns></returns>
		public static object GetSuperUsers(bool pDoCount)
		{
			List<SdlUser> rList = new List<SdlUser>();
			int iCount = 0;

			try
			{
				if (pDoCount)
				{
					// Only users who are both active and super users are counted.
					iCount = SdlCache.Users.Where(U => U.IsActive && U.IsSuperUser).ToList().Count;
				}
				else
				{
					// The list applies the same test as the count, written with explicit == true
					// comparisons.
					rList = SdlCache.Users.Where(U => U.IsActive == true && U.IsSuperUser == true).ToList();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Super Users...", ex);
			}

			if (pDoCount)
				return iCount;
			else
				return rList;
		}
		/// <summary>
		/// Gets a list of Expiring Rates
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pDate"></param>
		/// <returns></returns>
		public static object GetExpiryRates(bool pDoCount, DateTime pDate)
		{
			List<SdhRateName> rList = new List<SdhRateName>();
			int iCount = 0;

			try
			{
				if (pDoCount)
				{
					// Rates are expiring when their last date falls from today to one month ahead.
					// Only active rates with IDs of 1000 or more count.
					iCount = SdlCache.RateNames.Count(R => R.LastDate.Date <= pDate.Date.AddMonths(1).Date && R.LastDate.Date >= pDate.Date && R.RateNameID >= 1000 && R.IsActive);
				}
				else
				{
					rList = SdlCache.RateNames.Where(R => R.LastDate.Date <= pDate.Date.AddMonths(1).Date && R.LastDate.Date >= pDate.Date && R.RateNameID >= 1000 && R.IsActive).ToList();
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Expiry Rates...", ex);
			}

			if (pDoCount)
				return iCount;
			else
				return rList;
		}
		/// <summary>
		/// Gets a list of StockTakes that are still Active and not Completed/Txn'd off
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pDate"></param>
		/// <returns></returns>
		public static object GetIncompleteStockTakes(bool pDoCount, DateTime pDate)
		{
			DataTable tmpDataTable = new DataTable();
			int iCount = 0;

			Structs.IncompleteStockTakes item = new Structs.IncompleteStockTakes();
			List<Structs.IncompleteStockTakes> lstItems = new List<Structs.IncompleteStockTakes>();

			// This load runs outside the try, so its errors are not wrapped.
			tmpDataTable = StockTakeSchedule.LoadStockTakes(true, " AND IsCompleted=" + DatabaseHandler.SQLBoolean(true) + " AND ScheduledDateTime<=@Date AND ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=SdlStockSchedule.ScheduleID AND BalanceAvailable <> UnitsRecorded)," + DatabaseHandler.SQLBoolean(true) + ")<>" + DatabaseHandler.SQLBoolean(true), pDate);

			try
			{
				foreach (DataRow dr in tmpDataTable.Rows)
				{
					if (pDoCount)
					{
						// The count comes from a separate query run for each loaded row. With no
						// loaded rows the count stays 0.
						iCount = SBase.Utils.CountRows("SdlStockSchedule", pDate, " WHERE IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND IsCompleted=" + DatabaseHandler.SQLBoolean(true) + " AND ScheduledDateTime<=@Date AND ISNULL((SELECT TOP 1 IsTransCreated FROM SdlStockTake WHERE SdlStockTake.ScheduleID=SdlStockSchedule.ScheduleID AND BalanceAvailable <> UnitsRecorded)," + DatabaseHandler.SQLBoolean(true) + ")<>" + DatabaseHandler.SQLBoolean(true), "@Date");
					}
					else
					{
						// The list columns are 0 storage area, 1 scheduled date, 2 list created, 3
						// list employee, 4 stock take date and 5 stock take employee.
						item.StorageArea = Convert.ToString(dr.ItemArray[0]);
						item.ScheduledDate = Convert.ToDateTime(dr.ItemArray[1]);
						item.StockListCreatedDate = Convert.ToDateTime(dr.ItemArray[2]);
						item.StockListEmployee = Convert.ToString(dr.ItemArray[3]);
						item.StockTakeDate = Convert.ToDateTime(dr.ItemArray[4]);
						item.StockTakeEmployee = Convert.ToString(dr.ItemArray[5]);

						lstItems.Add(item);
					}
				}

			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Incomplete StockTakes...", ex);
			}

			if (pDoCount)
				return iCount;
			else
				return lstItems;
		}
		/// <summary>
		/// Gets a list of Products that have no cost price
		/// </summary>
		/// <param name="pDoCount"></param>
		/// <param name="pStartDate"></param>
		/// <returns></returns>
		public static object GetProductsNoCostPrice(bool pDoCount, DateTime pStartDate)
		{
			List<ProductNoCostPriceModel> itemList = new List<ProductNoCostPriceModel>();

			try
			{
				List<int> prodIDs = SdhProducts.GetProductsNoCostPrice(pDoCount);
				if (pDoCount)
				{
					// Count mode returns before any product details are built.
					return prodIDs.Count;
				}
				else
				{
					// Only cached products whose IDs are in the returned list are described.
					foreach (SdhProduct prod in SdlCache.Products.Where(P => prodIDs.Contains(P.ProductID)).ToList())
					{
						ProductNoCostPriceModel item = new ProductNoCostPriceModel();
						item.ProductName = prod.Name;
						item.ProductDescription = prod.Description;

						// Only active product types are matched, so a product with an inactive
						// type gets an empty category.
						var cat = SdlCache.ProductTypes.FirstOrDefault(PT => PT.IsActive && PT.ProductTypeID == prod.ProductTypeID);
						item.Category = cat == null ? "" : cat.Name;
						// The sub-category is found by comparing the product's SubCategoryID with
						// each sub-category's ProductTypeID.
						var subCat = SdlCache.SubCategories.FirstOrDefault(PT => PT.IsActive && PT.ProductTypeID == prod.SubCategoryID);
						// Products with no active sub-category show "< None >".
						item.SubCategory = subCat == null ? "< None >" : subCat.Name;

						itemList.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Error getting Products with Not CostPrice...", ex);
			}

			return itemList;
		}

		/// <summary>
		/// Management Alert Model
		/// </summary>
		public class ProductNoCostPriceModel
		{
			public string ProductName { get; set; }
			public string ProductDescription { get; set; }
			public string Category { get; set; }
			public string SubCategory { get; set; }
		}
		#endregion

		#region ProjectedTypes Data

		/// <summary>
		/// One row of the projected figures by GL code or GL category. AmountExcl is the amount
		/// less Tax1, and AmountIncl is the stored amount.
		/// </summary>
		public struct ProjectedTypesModel
		{
			public string ProjectedTypes { get; set; }
			public string GlCode { get; set; }
			public string GlCategory { get; set; }
			public decimal AmountExcl { get; set; }
			public decimal Tax { get; set; }
			public decimal AmountIncl { get; set; }
		}
		/// <summary>
		/// pTypeID 1 groups by GL code and 2 by GL category; pPeriodTypeID chooses the date window
		/// for those groups.
		/// </summary>
		public static List<ProjectedTypesModel> GetProjectedTypes(int pTypeID, DateTime pStartDate, DateTime pEndDate, int pPeriodTypeID)
		{
			List<ProjectedTypesModel> ptData = new List<ProjectedTypesModel>();
			// The unspecified row always comes first, whichever type is chosen. Unknown type IDs
			// return only that row.
			ptData.AddRange(GetGlUnspecified(pStartDate, pEndDate));

			switch (pTypeID)
			{
				//Select by GLCodes
				case 1:
					ptData.AddRange(GetGlCodes(pStartDate, pEndDate, pPeriodTypeID));
					break;
				//Select by GLCategories
				case 2:
					ptData.AddRange(GetGlCategorys(pStartDate, pEndDate, pPeriodTypeID));
					break;
				default:
					return ptData;
			}

			return ptData;
		}

		/// <summary>
		/// Sums non-cancelled transactions of the active venue by GL account, for products that
		/// have a GL code. Accounts whose total is zero are dropped.
		/// </summary>
		public static List<ProjectedTypesModel> GetGlCodes(DateTime pStartDate, DateTime pEndDate, int pPeriodTypeID)
		{
			ProjectedTypesModel ptData = new ProjectedTypesModel();
			List<ProjectedTypesModel> ptDataList = new List<ProjectedTypesModel>();

			try
			{
				string SQLStr = string.Empty;

				// The LEFT JOIN acts like an inner join, because the WHERE requires G.GLAccount to
				// be in the list of known accounts.
				SQLStr = "SELECT " +
								  " G.GLAccount" +
								  ",SUM(T.Amount - Tax1) AS AmountExcl" +
								  ",SUM(T.Tax1) AS Tax1" +
								  ",SUM(T.Amount) AS Amount " +
						  "FROM SdTransactions AS T (NOLOCK) " +
						  "LEFT JOIN SdlGLCodes AS G (NOLOCK) ON G.ProductID=T.ProductID " +
						  "WHERE G.GLAccount IN (SELECT DISTINCT GLAccount FROM SdlGLCodes WITH (NOLOCK) WHERE ProductID IS NOT NULL AND GLAccount IS NOT NULL) " +
						  "AND T.Cancel_TransactionID IS NULL " +
						  "AND T.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

				// Period 1 uses the given range. Periods 2 and 3 run six months or one year from
				// the start date and do not use @EndDate.
				switch (pPeriodTypeID)
				{
					// Selected day
					case 1:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective <= @EndDate";
						break;
					// To 6 months from selected date
					case 2:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective <= DATEADD(MONTH,6,@StartDate)";
						break;
					// To 1 year from selected date
					case 3:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective  <=  DATEADD(YEAR,1,@StartDate)";
						break;
				}

				SQLStr += " GROUP BY G.GLAccount ORDER BY G.GLAccount ASC";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					// @EndDate is bound only for period 1, the only branch that refers to it.
					if (pPeriodTypeID == 1)
					{
						db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);
					}

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr != null)
						{
							while (dr.Read())
							{
								ptData = new ProjectedTypesModel();
								ptData.GlCode = db.SQLGetString(dr, 0);
								ptData.AmountExcl = db.SQLGetDecimal(dr, 1);
								ptData.Tax = db.SQLGetDecimal(dr, 2);
								ptData.AmountIncl = db.SQLGetDecimal(dr, 3);
								// GL accounts whose total is zero are left out.
								if (ptData.AmountIncl != decimal.Zero)
								{
									ptDataList.Add(ptData);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("GlCodes Error", ex);
			}
			return ptDataList;
		}
		/// <summary>
		/// Sums transactions that have a GL code, grouped by product type name, for the venue of
		/// the GL code row. Unlike GetGlCodes, groups with a zero total are kept.
		/// </summary>
		public static List<ProjectedTypesModel> GetGlCategorys(DateTime pStartDate, DateTime pEndDate, int pPeriodTypeID)
		{
			ProjectedTypesModel ptData = new ProjectedTypesModel();
			List<ProjectedTypesModel> ptDataList = new List<ProjectedTypesModel>();

			try
			{
				string SQLStr = "SELECT " +
								  "PT.Name, " +
								  "SUM(T.Amount - T.Tax1) AS AmountExcl, " +
								  "SUM(T.Tax1) AS Tax, " +
								  "SUM(T.Amount) AS AmountIncl" +
						" FROM SdTransactions AS T (NOLOCK)" +
						" LEFT JOIN SdlGLCodes AS G (NOLOCK) ON T.ProductID=G.ProductID" +
						" LEFT JOIN SdlProducts AS P (NOLOCK) ON G.ProductID=P.ProductID" +
						" LEFT JOIN SdlProductTypes AS PT (NOLOCK) ON P.ProductTypeID=PT.ProductTypeID" +
						" WHERE T.ProductID IS NOT NULL" +
						" AND G.GLAccount IS NOT NULL" +
						" AND T.Cancel_TransactionID IS NULL" +
						" AND G.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString();

				// The period rules are the same as in GetGlCodes.
				switch (pPeriodTypeID)
				{
					// Selected day
					case 1:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective <= @EndDate";
						break;
					// To 6 months from selected date
					case 2:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective <= DATEADD(MONTH,6,@StartDate)";
						break;
					// To 1 year from selected date
					case 3:
						SQLStr += " AND DateEffective >= @StartDate AND DateEffective  <=  DATEADD(YEAR,1,@StartDate)";
						break;
				}

				SQLStr += " GROUP BY PT.Name";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					if (pPeriodTypeID == 1)
					{
						db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);
					}

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr != null)
						{
							while (dr.Read())
							{
								ptData = new ProjectedTypesModel();
								ptData.GlCategory = db.SQLGetString(dr, 0);
								ptData.AmountExcl = db.SQLGetDecimal(dr, 1);
								ptData.Tax = db.SQLGetDecimal(dr, 2);
								ptData.AmountIncl = db.SQLGetDecimal(dr, 3);
								ptDataList.Add(ptData);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("GlCodes Error", ex);
			}
			return ptDataList;
		}
		/// <summary>
		/// Selects Unspecified GLCodes
		/// </summary>
		/// <param name="pStartDate"></param>
		/// <param name="pEndDate"></param>
		/// <returns></returns>
		public static List<ProjectedTypesModel> GetGlUnspecified(DateTime pStartDate, DateTime pEndDate)
		{
			ProjectedTypesModel ptData = new ProjectedTypesModel();
			List<ProjectedTypesModel> ptDataList = new List<ProjectedTypesModel>();

			try
			{
				// Rows with a NULL ProductID drop out, because NOT IN on NULL does not evaluate to
				// true; payments and expenses without a product are therefore not counted.
				string SQLStr = " SELECT SUM(T.Amount - Tax1) AS Amount, SUM(T.Tax1),  SUM(T.Amount) " +
								"FROM SdTransactions T WITH (NOLOCK) " +
								"WHERE " +
								" T.ProductID NOT IN (SELECT SdlGLCodes.ProductID FROM SdlGLCodes WITH (NOLOCK) WHERE SdlGLCodes.ProductID is not null)" +
								" AND DateEffective >= @StartDate AND DateEffective <= @EndDate" +
								" AND Cancel_TransactionID IS NULL";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);

					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr != null)
						{
							// An aggregate with no GROUP BY returns exactly one row even when
							// nothing matches, so this list always holds one "< Unspecified >"
							// entry.
							while (dr.Read())
							{
								ptData = new ProjectedTypesModel();
								ptData.GlCategory = "< Unspecified >";
								ptData.AmountExcl = db.SQLGetDecimal(dr, 0);
								ptData.Tax = db.SQLGetDecimal(dr, 1);
								ptData.AmountIncl = db.SQLGetDecimal(dr, 2);
								ptDataList.Add(ptData);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("GlCodes Error", ex);
			}
			return ptDataList;
		}

		#endregion ProjectedTypes Data

		#region Employee Task Notes

		/// <summary>
		/// One note row for the task lists, with the creator's name looked up separately.
		/// </summary>
		public class EmployeeTaskNotesModel
		{
			public int NoteID { get; set; }
			public string Description { get; set; }
			public int UserID { get; set; }
			public DateTime DueDate { get; set; }
			public bool IsReminded { get; set; }
			public int EmployeeGroupID { get; set; }
			public int UserCreatedID { get; set; }
			public string CreatedByName { get; set; }
			public int NoteEntityID { get; set; }
			public string NoteEntityText { get; set; }
			public string FirstName { get; set; }
			public string LastName { get; set; }
			public bool Complete {get; set;}
		}
		/// <summary>
		/// One line of the task summary. TypeID is 1 for new tasks today, 2 for overdue personal
		/// tasks and 3 for overdue group tasks.
		/// </summary>
		public struct EmployeeTasksStruct
		{
			public int TypeID { get; set; }
			public string Name { get; set; }
			public int Total { get; set; }
		}
		/// <summary>
		/// Returns three counts of notes not yet reminded: due on the day, overdue without a group,
		/// and overdue with a group. The list always has three entries when the row is read.
		/// </summary>
		public static List<EmployeeTasksStruct> GetEmployeeTaskNotesSummary(DateTime pDate)
		{
			List<EmployeeTasksStruct> data = new List<EmployeeTasksStruct>();
			EmployeeTasksStruct tmpItem;
			string SQLStr;

			int tmpTotal = 0;
			string tmpNewTasksTodayName = "New tasks today";
			string tmpOverdueTasksName = "No. of overdue tasks";
			string tmpOverdueGroupTasksName = "No. of overdue group tasks";

			try
			{
				// Group means EmployeeGroupID is greater than 0; a NULL or non-positive ID counts
				// as a personal task.
				SQLStr = "SELECT (SELECT COUNT(NoteID) FROM SdNotes WHERE CAST(SdNotes.DueDate AS DATE) = CAST(@Date AS DATE) AND Reminded = " + DatabaseHandler.SQLBoolean(false) + ") AS NewTasksToday," +
				"(SELECT COUNT(NoteID) FROM SdNotes WHERE CAST(SdNotes.DueDate AS DATE) < CAST(@Date AS DATE) AND (EmployeeGroupID IS NULL OR EmployeeGroupID <= 0) AND Reminded = " + DatabaseHandler.SQLBoolean(false) + ") AS OverdueTasks," +
				"(SELECT COUNT(NoteID) FROM SdNotes WHERE CAST(SdNotes.DueDate AS DATE) < CAST(@Date AS DATE) AND (EmployeeGroupID IS NOT NULL AND EmployeeGroupID > 0) AND Reminded = " + DatabaseHandler.SQLBoolean(false) + ") AS OverdueGroupTasks";

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					db.AddParameter("@Date", DbType.DateTime, pDate.Date, ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							//Total Notes Today
							tmpTotal = db.SQLGetId(dr, 0);
							// Negative counts are shown as zero.
							tmpTotal = tmpTotal <= 0 ? 0 : tmpTotal;
							tmpItem = new EmployeeTasksStruct { Name = tmpNewTasksTodayName, Total = tmpTotal, TypeID = 1 };
							data.Add(tmpItem);

							//Total Overdue Tasks
							tmpTotal = db.SQLGetId(dr, 1);
							tmpTotal = tmpTotal <= 0 ? 0 : tmpTotal;
							tmpItem = new EmployeeTasksStruct { Name = tmpOverdueTasksName, Total = tmpTotal, TypeID = 2 };
							data.Add(tmpItem);

							//Total Overdue Group Tasks
							tmpTotal = db.SQLGetId(dr, 2);
							tmpTotal = tmpTotal <= 0 ? 0 : tmpTotal;
							tmpItem = new EmployeeTasksStruct { Name = tmpOverdueGroupTasksName, Total = tmpTotal, TypeID = 3 };
							data.Add(tmpItem);
						}
					}
				}
			}
			catch (Exception ex)
			{
				SBase.Utils.WriteLog(ex, SBase.Utils.LogType.Error);
				throw new Exception("BelraBex.Dashboard : Could not GetEmployeeTaskNotesSummary...", ex);
			}

			return data;
		}

		/// <summary>
		/// New loads the notes for the user and day. Any other type loads the overdue notes, which
		/// the switch then narrows to personal or group notes.
		/// </summary>
		public static List<EmployeeTaskNotesModel> EmployeeTaskNotes(int pUserID, Enums.NoteEntityStatusTypes pTypeID, DateTime pDate)
		{
			List<GarletorNote> lstNotes = new List<GarletorNote>();
			List<EmployeeTaskNotesModel> lstTaskNotes = new List<EmployeeTaskNotesModel>();

			try
			{
				//LoadNotes
				if (pTypeID == Enums.NoteEntityStatusTypes.New)
				{
					lstNotes = GarletorNote.LoadAllNotes(pUserID, pDate);
				}
				else
				{
					lstNotes = GarletorNote.LoadAllOverdue(pUserID, pDate);
				}


				switch (pTypeID)
				{
					case Enums.NoteEntityStatusTypes.OverdueSingle:
						// A type other than OverdueSingle or OverdueGroup keeps the whole loaded
						// list.
						lstNotes = lstNotes.Where(n => n.EmployeeGroupID <= 0).ToList();
						break;
					case Enums.NoteEntityStatusTypes.OverdueGroup:
						lstNotes = lstNotes.Where(n => n.EmployeeGroupID > 0).ToList();
						break;
				}

				//Populate EmployeeUserNotesList
				foreach (GarletorNote note in lstNotes)
				{
					EmployeeTaskNotesModel ix = new EmployeeTaskNotesModel();
					ix.Description = note.Description;
					ix.NoteID = note.NoteID;
					ix.IsReminded = note.IsReminded;
					ix.NoteEntityID = note.NoteEntityID;
					ix.NoteEntityText = note.EntityText;
					ix.UserID = note.UserID;
					ix.UserCreatedID = note.UserCreatedID;
					ix.EmployeeGroupID = note.EmployeeGroupID;
					ix.DueDate = note.DueDate;
					ix.FirstName = note.FirstName;
					ix.LastName = note.Lastname;
					// The creator's name is looked up once per note through SdlUsers.
					ix.CreatedByName = SdlUsers.getUserFirstLastName(note.UserCreatedID);

					lstTaskNotes.Add(ix);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("BelraBex.Dashboard : Could not load the notes out of the database...", ex);
			}

			return lstTaskNotes;
		}
		/// <summary>
		/// Passes the note IDs to GarletorNote.MarkCompleted and returns its result.
		/// </summary>
		public static bool CompleteEmployeeTaskNotes(List<int> pNoteIDs, int pActiveUserID)
		{
			return GarletorNote.MarkCompleted(pNoteIDs);
		}
		#endregion Employee Task Notes

		#region Room Types
		/// <summary>
		/// Room-category types from the cache as combo items. With pOnlyActive false, inactive
		/// types are included too.
		/// </summary>
		public static List<Structs.ComboStruct> GetRoomTypesSelection(bool pOnlyActive)
		{
			List<Structs.ComboStruct> rList = new List<Structs.ComboStruct>();
			Structs.ComboStruct structItem;

			foreach (var t in SdlCache.ProductTypes)
			{
				if (t.ProductTypeType == Enums.RoomBookingType.RoomCategory)
				{
					if (!pOnlyActive || t.IsActive)
					{
						structItem = new Structs.ComboStruct
						{
							ID = t.ProductTypeID,
							Text = t.Name
						};
						rList.Add(structItem);
					}
				}
			}

			return rList;
		}
		#endregion Room Types

		#region Stats
		/// <summary>
		/// Chart colours for the payment groups. FromArgb with three components gives full alpha,
		/// and ColorTranslator.ToHtml turns them into "#RRGGBB" strings.
		/// </summary>
		public static class Colors
		{
			public static System.Drawing.Color Cash = System.Drawing.Color.FromArgb(255, 206, 86);
			public static System.Drawing.Color CreditCard = System.Drawing.Color.FromArgb(54, 162, 235);
			public static System.Drawing.Color BankTransfers = System.Drawing.Color.FromArgb(38, 201, 1);
			public static System.Drawing.Color Other = System.Drawing.Color.FromArgb(255, 0, 13);
		}
		/// <summary>
		/// Cash-flow summary and detail queries over payment transactions, either for a day-end or
		/// for a date range.
		/// </summary>
		public class CashFlow
		{
			public struct Payment
			{
				public int TransactionID;
				public int PaymentTypeID;
				public int ReservationID;
				public int GuestContactID;
				public string GuestName;
				public int CompanyAccountID;
				public string CompanyName;
				public decimal Amount;
				/// <summary>
				/// Set by SQL: true when the effective day is later than the bank date's day.
				/// </summary>
				public bool IsDeposit;
			}
			/// <summary>
			/// One slice of the cash-flow chart: a payment type, or the merged "Other" entry, with
			/// its total and HTML colour.
			/// </summary>
			public struct SummaryData
			{
				public int PaymentTypeID;
				public string PaymentName;
				public decimal Total;
				public string Color;
			}

			/// <summary>
			/// pPaymentTypeStr is appended right after "PaymentTypeID IS NOT NULL ", so it must
			/// begin with AND. Example: "AND PaymentTypeID=3" narrows the rows to one type.
			/// </summary>
			private static string getPaymentWhereStr(string pPaymentTypeStr, int pDayEndID)
			{
				// Day-end mode selects by reconciliation ID. Date mode uses DateCreated and
				// excludes cancelled rows.
				string SQLStr = " WITH (NOLOCK) WHERE VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " AND PaymentTypeID IS NOT NULL " + pPaymentTypeStr;
				if (pDayEndID > 0)
				{
					SQLStr += " AND SalesReconID=" + pDayEndID.ToString();
				}
				else
				{
					SQLStr += " AND Cancel_TransactionID IS NULL AND (DateCreated >= @StartDate AND DateCreated <= @EndDate)";
				}

				return SQLStr;
			}
			/// <summary>
			/// Each call returns a complete statement that starts with a space. Several can be
			/// concatenated into one batch, where they run as separate statements with their own
			/// result sets.
			/// </summary>
			private static string getPaymentAmountSQL(string pPaymentTypeStr, int pDayEndID)
			{
				string SQLStr = " SELECT PaymentTypeID "
					+ ",ISNULL(SUM(Amount), 0) "
					+ ",(SELECT Name FROM SdlPaymentTypes WHERE PaymentTypeID=SdTransactions.PaymentTypeID) "
					+ "FROM SdTransactions" + getPaymentWhereStr(pPaymentTypeStr, pDayEndID);

				SQLStr += " GROUP BY PaymentTypeID ";

				return SQLStr;
			}
			/// <summary>
			/// The first batch gives the cash, card and EFT entries, and the second query merges
			/// all other payment types into one "Other" entry. Both use the same day-end or date
			/// mode.
			/// </summary>
			public static List<SummaryData> GetCashFlowSummary(int pDayEndID, DateTime pStartDate, DateTime pEndDate)
			{
				List<SummaryData> summaryList = new List<SummaryData>();
				string SQLStr = string.Empty;
				SummaryData tmpSum;

				// Three statements in one batch give one result set each for cash, card and EFT.
				SQLStr = getPaymentAmountSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeCASH.ToString(), pDayEndID);
				SQLStr += getPaymentAmountSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeCREDIT.ToString(), pDayEndID);
				SQLStr += getPaymentAmountSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeEFT.ToString(), pDayEndID);

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					// Both dates are bound in both modes; in day-end mode the WHERE text does not
					// refer to them.
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						do
						{
							// The inner while reads every row of a set, because GROUP BY
							// PaymentTypeID can return one row per type.
							while (dr.Read())
							{
								int tmpPayTypeID = db.SQLGetId(dr, 0);

								tmpSum = new SummaryData
								{
									PaymentTypeID = tmpPayTypeID,
									Total = db.SQLGetDecimal(dr, 1),
									PaymentName = db.SQLGetString(dr, 2),
									Color = getPaymentTypeColor(tmpPayTypeID)
								};

								summaryList.Add(tmpSum);
							}
						} while (dr.NextResult());
					}
				}

				// The other-types query excludes cash, card and EFT, so no payment row is counted
				// in two entries.
				SQLStr = getPaymentAmountSQL(" AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeCASH.ToString() + " AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeCREDIT.ToString() + " AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeEFT.ToString(), pDayEndID);

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						// All other payment types are merged into one "Other" entry, which is only
						// added when rows exist.
						bool exists = false;

						SummaryData io = new SummaryData
						{
							PaymentTypeID = -1,
							Total = decimal.Zero,
							PaymentName = "Other",
							Color = getPaymentTypeColor(-1)
						};

						do
						{
							while (dr.Read())
							{
								exists = true;
								io.Total += db.SQLGetDecimal(dr, 1);
							}
						} while (dr.NextResult());

						if (exists)
						{
							summaryList.Add(io);
						}
					}
				}

				return summaryList;
			}
			/// <summary>
			/// Maps a payment group key to its HTML colour; see the case list for the keys.
			/// </summary>
			private static string getPaymentTypeColor(int pPaymentTypeID)
			{
				string strColor = System.Drawing.ColorTranslator.ToHtml(Colors.Other);
				switch (pPaymentTypeID)
				{
					// The literal keys 1, 2 and 4 match the cases of GetCashFlowDetails; any other
					// key gets the "Other" colour.
					case 1:
						strColor = System.Drawing.ColorTranslator.ToHtml(Colors.Cash);
						break;
					case 2:
						strColor = System.Drawing.ColorTranslator.ToHtml(Colors.CreditCard);
						break;
					case 4:
						strColor = System.Drawing.ColorTranslator.ToHtml(Colors.BankTransfers);
						break;
					default:
						strColor = System.Drawing.ColorTranslator.ToHtml(Colors.Other);
						break;
				}

				return strColor;
			}

			/// <summary>
			/// Returns one row per payment. DATEADD(dd, DATEDIFF(dd, 0, x), 0) drops the time, so
			/// IsDeposit compares calendar days. Example: effective on the 12th with a bank date of
			/// the 10th gives 1, and a NULL bank date gives 0.
			/// </summary>
			private static string getPaymentDetailsSQL(string pPaymentTypeStr, int pDayEndID)
			{
				string SQLStr = " SELECT TransactionID "
					+ ",PaymentTypeID "
					+ ",ReservationID "
					+ ",ContactID "
					+ ",(SELECT ISNULL(Firstname, 'Unknown') + ' ' + ISNULL(Lastname, 'Unknown') FROM SdContacts WHERE ContactID=SdTransactions.ContactID) AS ContactName "
					+ ",AccountID "
					+ ",(SELECT ISNULL(Name, 'Unknown') + ' ' + ISNULL(CompanyName, '') FROM SdAccounts WHERE AccountID=SdTransactions.AccountID) AS AccountName "
					+ ",Amount "
					+ ",CAST((CASE WHEN DATEADD(dd, DATEDIFF(dd, 0, DateEffective), 0) > DATEADD(dd, DATEDIFF(dd, 0, BankDate), 0) THEN 1 ELSE 0 END) AS BIT) AS IsDeposit "
					+ "FROM SdTransactions" + getPaymentWhereStr(pPaymentTypeStr, pDayEndID) + " ";

				return SQLStr;
			}
			/// <summary>
			/// pPaymentTypeID 1, 2 or 4 selects cash, card or EFT; any other value selects all
			/// remaining payment types, matching the "Other" summary entry.
			/// </summary>
			public static List<Payment> GetCashFlowDetails(int pDayEndID, int pPaymentTypeID, DateTime pStartDate, DateTime pEndDate)
			{
				string sSQl = string.Empty;
				Payment payment = new Payment();
				List<Payment> paymentList = new List<Payment>();

				switch (pPaymentTypeID)
				{
					case 1:
						sSQl += getPaymentDetailsSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeCASH.ToString(), pDayEndID);
						break;
					case 2:
						sSQl += getPaymentDetailsSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeCREDIT.ToString(), pDayEndID);
						break;
					case 4:
						sSQl += getPaymentDetailsSQL("AND PaymentTypeID=" + SdlCache.myIDs.PayTypeEFT.ToString(), pDayEndID);
						break;
					default:
						sSQl += getPaymentDetailsSQL(" AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeCASH.ToString() + " AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeCREDIT.ToString() + " AND PaymentTypeID<>" + SdlCache.myIDs.PayTypeEFT.ToString(), pDayEndID);
						break;
				}

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(sSQl);
					db.AddParameter("@StartDate", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
					db.AddParameter("@EndDate", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							payment = new Payment();

							payment.TransactionID = db.SQLGetId(dr, 0);
							payment.PaymentTypeID = db.SQLGetId(dr, 1);
							payment.ReservationID = db.SQLGetId(dr, 2);
							payment.GuestContactID = db.SQLGetId(dr, 3);
							payment.GuestName = db.SQLGetString(dr, 4);
							payment.CompanyAccountID = db.SQLGetId(dr, 5);
							payment.CompanyName = db.SQLGetString(dr, 6);
							payment.Amount = db.SQLGetDecimal(dr, 7);
							payment.IsDeposit = db.SQLGetBoolean(dr, 8);

							// A payment with neither a contact nor an account is labelled as a
							// casual sale.
							if (payment.GuestContactID <= 0 && payment.CompanyAccountID <= 0)
							{
								payment.GuestName = "Casual Sale";
							}

							paymentList.Add(payment);
						}
					}
				}

				return paymentList;
			}
		}
		/// <summary>
		/// Booking analysis queries: daily reservation counts, the top groups by type, referral,
		/// reason or booked-by account, and the reservations behind one group.
		/// </summary>
		public class BookingAnalysis
		{
			#region BookingAnalysisCount
			public struct BookingAnalysisCount
			{
				public DateTime Date { get; set; }
				public int Reservations { get; set; }
			}
			/// <summary>
			/// Returns one entry per day from start to end, holding the count of room-category
			/// reservations in house that night.
			/// </summary>
			public static List<BookingAnalysisCount> GetBookingAnalysisCount(DateTime pStartDate, DateTime pEndDate)
			{
				string SQLStr;
				BookingAnalysisCount resDetails = new BookingAnalysisCount();
				List<BookingAnalysisCount> resCounts = new List<BookingAnalysisCount>();
				try
				{
					// The server loop adds one day to @DateArrival on each pass until it passes
					// @DateDepart at the end of the last day. Each pass counts stays with arrival
					// on or before the day and departure after it.
					SQLStr = "WHILE(@DateArrival <= @DateDepart) " +
								"BEGIN " +
									"SELECT @DateArrival, COUNT(R.ReservationID) " +
										"FROM SdReservations AS R (NOLOCK) " +
											"WHERE (SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID=(SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID=R.ProductID))=" + ((int)Enums.RoomBookingType.RoomCategory).ToString() + " AND R.IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND R.NoShow = " + DatabaseHandler.SQLBoolean(false) + " AND R.TempStorage = " + DatabaseHandler.SQLBoolean(false) + " AND R.ReservationStatusID<>" + SdlCache.myIDs.ResStatusBlocked.ToString() + " AND R.DateArrival <= @DateArrival AND R.DateDepart > @DateArrival " +
									"SET @DateArrival = DATEADD(DAY, 1, @DateArrival) " +
								"END";

					using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
					{
						db.CreateCommand(SQLStr);
						db.AddParameter("@DateArrival", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
						db.AddParameter("@DateDepart", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

						using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
						{
							if (dr != null)
							{
								do
								{
									if (dr.Read())
									{
										resDetails = new BookingAnalysisCount();

										resDetails.Date = db.SQLGetDateTime(dr, 0);
										// COUNT never returns NULL, so the IsDBNull test only
										// guards the read.
										resDetails.Reservations = dr.IsDBNull(1) ? 0 : dr.GetInt32(1);
										resCounts.Add(resDetails);
									}
								} while (dr.NextResult());
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw new Exception("Reservations Count Error", ex);
				}

				return resCounts;
			}
			#endregion

			#region Booking Analysis

			/// <summary>
			/// The values 1 to 4 match the case numbers in GetBookingAnalysis and
			/// GetReservationDetails; 0 matches that method's unfiltered case.
			/// </summary>
			public enum BookingAnalysisTypes
			{
				All = 0,
				ByType = 1,
				ByReferal = 2,
				ByReason = 3,
				ByBookedBy = 4
			}
			/// <summary>
			/// ID is the group's key value, TypeID holds the BookingAnalysisTypes value, and Name
			/// is the label.
			/// </summary>
			public struct BookingAnalysisType
			{
				public int ID { get; set; }
				public int TypeID { get; set; }
				public string Name { get; set; }
			}
			public struct BookingAnalysisModel
			{
				public BookingAnalysisType BookingAnalysisType { get; set; }
				public decimal AccomValue { get; set; }
				public decimal OtherSales { get; set; }
				public int Count { get; set; }
			}
			/// <summary>
			/// Unlike most methods here, an unknown type returns null rather than an empty list, so
			/// callers must check for null.
			/// </summary>
			public static List<BookingAnalysisModel> GetBookingAnalysis(int pTypeID, DateTime pStartDate, DateTime pEndDate)
			{
				// Type IDs 1 to 4 pick the grouping column and lookup table. Any other ID returns
				// null.
				switch (pTypeID)
				{
					case 1:
						return getBookingAnalysis(BookingAnalysisTypes.ByType, pStartDate, pEndDate, "RT.Code", "SdlReservationTypes AS RT", "ReservationTypeID", "RT.ReservationTypeID");
					case 2:
						return getBookingAnalysis(BookingAnalysisTypes.ByReferal, pStartDate, pEndDate, "RF.Name", "SdlReferals AS RF", "ReferalID", "RF.ReferalID");
					case 3:
						return getBookingAnalysis(BookingAnalysisTypes.ByReason, pStartDate, pEndDate, "RR.Description", "SdlReservationReasons AS RR", "ReservationReasonID", "RR.ReservationReasonID");
					case 4:
						// Booked-by groups join Other_AccountID to SdAccounts.
						return getBookingAnalysis(BookingAnalysisTypes.ByBookedBy, pStartDate, pEndDate, "A.Name", "SdAccounts AS A", "Other_AccountID", "A.AccountID");
					default:
						return null;
				}
			}
			#endregion Booking Analysis

			#region Reservation Details
			/// <summary>
			/// RoomCode holds the reservation's ProductID.
			/// </summary>
			public struct ReservationDetails
			{
				public int Folio { get; set; }
				public int RoomCode { get; set; }
				public DateTime ArrivalDate { get; set; }
				public DateTime DepartureDate { get; set; }
				public string GuestName { get; set; }
				public string CompanyName { get; set; }
				public decimal AccomValue { get; set; }
				public decimal OtherSales { get; set; }
			}
			/// <summary>
			/// Lists the reservations over the range that belong to one group of the booking
			/// analysis, with their accommodation and other sales totals. pTypeID chooses the
			/// column and pID its value.
			/// </summary>
			public static List<ReservationDetails> GetReservationDetails(DateTime pStartDate, DateTime pEndDate, int pTypeID, int pID)
			{
				List<ReservationDetails> detailList = new List<ReservationDetails>();
				string SQLStr = string.Empty;
				string SQLStr2 = string.Empty;
				switch (pTypeID)
				{
					case 1:
						// For types 1 and 2 a negative ID gives an empty list. For types 3 and 4 a
						// non-positive ID matches reservations with no value.
						if (pID < 0) { return detailList; }
						SQLStr2 = " AND R.ReservationTypeID = " + pID.ToString();
						break;
					case 2:
						if (pID < 0) { return detailList; }
						SQLStr2 = " AND R.ReferalID = " + pID.ToString();
						break;
					case 3:
						SQLStr2 = " AND R.ReservationReasonID " + (pID > 0 ? "=" + pID.ToString() : "IS NULL");
						break;
					case 4:
						SQLStr2 = " AND R.Other_AccountID " + (pID > 0 ? "=" + pID.ToString() : "IS NULL");
						break;
					case 0:
					default:
						SQLStr2 = "";
						break;
				}

				try
				{
					SQLStr = "SELECT R.ReservationID,R.ProductID,R.DateArrival,R.DateDepart,(ISNULL(C.Firstname, '') + ' ' + ISNULL(C.Lastname, '')),(SELECT Name FROM SdAccounts WHERE AccountID = R.Other_AccountID)";
					// Accommodation counts every product type except Non_Accomodation, and the
					// next column counts Non_Accomodation. Both are limited to this reservation
					// and to transactions effective within the range.
					SQLStr += " ,(SELECT ISNULL(SUM(T.Amount), 0)  FROM SdTransactions AS T (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON T.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType <> " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + " AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL AND T.DateEffective >= @DateArrival AND T.DateEffective <= @DateDepart AND T.ReservationID=R.ReservationID)";
					SQLStr += " ,(SELECT ISNULL(SUM(T.Amount), 0)  FROM SdTransactions AS T (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON T.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdlProductTypes.ProductTypeType = " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + " AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL AND T.DateEffective >= @DateArrival AND T.DateEffective <= @DateDepart AND T.ReservationID=R.ReservationID)";
					// Rows come sorted by arrival date.
					SQLStr += " FROM SdReservations R INNER JOIN SdContacts C ON C.ContactID = R.ContactID WHERE " + getResWhereStr("R") + SQLStr2 + " ORDER BY R.DateArrival ASC";

					using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
					{
						db.CreateCommand(SQLStr);
						db.AddParameter("@DateArrival", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
						db.AddParameter("@DateDepart", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

						using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
						{
							while (dr.Read())
							{
								ReservationDetails resDetails = new ReservationDetails();
								resDetails.Folio = db.SQLGetId(dr, 0);
								resDetails.RoomCode = db.SQLGetId(dr, 1);
								resDetails.ArrivalDate = db.SQLGetDateTime(dr, 2);
								resDetails.DepartureDate = db.SQLGetDateTime(dr, 3);
								resDetails.GuestName = db.SQLGetString(dr, 4);
								// Reservations with no booking account show "Guest".
								resDetails.CompanyName = (db.SQLGetString(dr, 5) == "" ? "Guest" : db.SQLGetString(dr, 5));
								resDetails.AccomValue = db.SQLGetDecimal(dr, 6);
								resDetails.OtherSales = db.SQLGetDecimal(dr, 7);
								detailList.Add(resDetails);
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw new Exception("BelraBex.Dashboard : Error in DashboardItems table, could not GetReservationsDetails...", ex);
				}

				return detailList;
			}
			#endregion

			#region Private
			/// <summary>
			/// The overlap rule: arrival on or before the end, and departure after the start.
			/// Example: for the 10th to the 12th, a stay from the 12th to the 13th counts, and one
			/// from the 8th to the 10th counts only if its departure time is after 00:00 on the
			/// 10th.
			/// </summary>
			private static string getResWhereStr(string pTableAlias = "SdReservations")
			{
				// The date conditions always use alias R, whatever alias is passed, so callers
				// must alias the reservations table as R.
				return pTableAlias + ".IsActive = " + DatabaseHandler.SQLBoolean(true) + " AND " + pTableAlias + ".NoShow = " + DatabaseHandler.SQLBoolean(false) + " AND " + pTableAlias + ".TempStorage = " + DatabaseHandler.SQLBoolean(false) + " AND " + pTableAlias + ".ReservationStatusID<>" + SdlCache.myIDs.ResStatusBlocked.ToString() + " AND R.DateArrival <= @DateDepart AND R.DateDepart > @DateArrival";
			}
			/// <summary>
			/// Groups the overlapping reservations by one column and joins its lookup table for the
			/// label. Each group's accommodation and other sales totals come from correlated
			/// sub-selects.
			/// </summary>
			private static List<BookingAnalysisModel> getBookingAnalysis(BookingAnalysisTypes pType, DateTime pStartDate, DateTime pEndDate, string pSelect, string pTableToJoin, string pOnResColumn, string pOnTableColumn)
			{
				string SQLStr;
				BookingAnalysisModel item = new BookingAnalysisModel();
				List<BookingAnalysisModel> items = new List<BookingAnalysisModel>();
				try
				{
					// Only the five groups with the most reservations are returned.
					SQLStr = "SELECT TOP 5 " + pOnTableColumn + ", ISNULL(" + pSelect + ", '< Unspecified >')" +
										",(SELECT ISNULL(SUM(T.Amount), 0)  FROM SdTransactions AS T (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON T.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL AND T.DateEffective >= @DateArrival AND T.DateEffective <= @DateDepart AND SdlProductTypes.ProductTypeType <> " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + " AND ((R." + pOnResColumn + " IS NOT NULL AND T.ReservationID IN (SELECT ReservationID FROM SdReservations RES (NOLOCK) WHERE RES." + pOnResColumn + "=R." + pOnResColumn + ")) OR (R." + pOnResColumn + " IS NULL AND T.ReservationID IN (SELECT ReservationID FROM SdReservations RES (NOLOCK) WHERE RES." + pOnResColumn + " IS NULL)))) AS Accom" +
										",(SELECT ISNULL(SUM(T.Amount), 0)  FROM SdTransactions AS T (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON T.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND T.Cancel_TransactionID IS NULL AND T.ProductID IS NOT NULL AND T.DateEffective >= @DateArrival AND T.DateEffective <= @DateDepart AND SdlProductTypes.ProductTypeType = " + ((int)Enums.RoomBookingType.Non_Accomodation).ToString() + " AND ((R." + pOnResColumn + " IS NOT NULL AND T.ReservationID IN (SELECT ReservationID FROM SdReservations RES (NOLOCK) WHERE RES." + pOnResColumn + "=R." + pOnResColumn + ")) OR (R." + pOnResColumn + " IS NULL AND T.ReservationID IN (SELECT ReservationID FROM SdReservations RES (NOLOCK) WHERE RES." + pOnResColumn + " IS NULL)))) AS Other" +
										",COUNT(R.ReservationID) AS ResCount FROM SdReservations AS R (NOLOCK) LEFT JOIN " + pTableToJoin + " (NOLOCK) ON R." + pOnResColumn + "=" + pOnTableColumn +
								" WHERE " + getResWhereStr("R") + " GROUP BY R." + pOnResColumn + ", " + pOnTableColumn + ", " + pSelect +
								" ORDER BY ResCount DESC";

					using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
					{
						db.CreateCommand(SQLStr);
						db.AddParameter("@DateArrival", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
						db.AddParameter("@DateDepart", DbType.DateTime, pEndDate.ToEndOfDay(), ParameterDirection.Input);

						using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
						{
							if (dr != null)
							{
								BookingAnalysisType bType = new BookingAnalysisType();
								bType.TypeID = (int)pType;

								while (dr.Read())
								{
									bType.ID = db.SQLGetId(dr, 0);
									bType.Name = db.SQLGetString(dr, 1);

									item = new BookingAnalysisModel();
									// bType is a struct, so each item gets its own copy even
									// though it is reused.
									item.BookingAnalysisType = bType;
									item.AccomValue = db.SQLGetDecimal(dr, 2);
									item.OtherSales = db.SQLGetDecimal(dr, 3);
									item.Count = db.SQLGetId(dr, 4);

									items.Add(item);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}

				return items;
			}
			#endregion
		}

		/// <summary>
		/// Supplies the day-end choices for the dashboard picker.
		/// </summary>
		public class DayEndPicker
		{
			public struct DayEndInfo
			{
				public int DayEndID;
				public DateTime Date;
			}
			/// <summary>
			/// Returns up to 15 day-ends, newest ID first, but only when at least one was
			/// reconciled recently; otherwise it returns an empty list.
			/// </summary>
			public static List<DayEndInfo> GetDashboardDayEnds()
			{
				List<DayEndInfo> dayends = new List<DayEndInfo>();
				string SQLStr = string.Empty;
				int dayEnd = 0;

				// The last 15 day-ends are returned only if one exists in the past 7 days.
				// Otherwise a single NULL row comes back and is skipped by the ID check.
				SQLStr += "IF ((SELECT COUNT(SalesReconID) FROM SdSalesRecon WHERE (DATEDIFF(DAY, SalesReconDate, GETDATE()) <= 7)) > 0) " +
							"BEGIN " +
							"SELECT TOP 15 SalesReconID, SalesReconDate FROM SdSalesRecon ORDER BY SalesReconID DESC " +
							"END " +
							"ELSE " +
							"SELECT NULL";

				DateTime sDate;
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(SQLStr);
					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						while (dr.Read())
						{
							dayEnd = db.SQLGetId(dr, 0);
							if (dayEnd > 0)
							{
								sDate = db.SQLGetDateTime(dr, 1);
								dayends.Add(new DayEndInfo() { DayEndID = dayEnd, Date = sDate });
							}
						}
					}
				}

				return dayends;
			}
		}

		#endregion Stats

		#region Dashboard Stats
		/// <summary>
		/// Each instance is one set of headline figures, computed in full by the constructor. Every
		/// item compares the current period, or day-end, with the one before it.
		/// </summary>
		public class DashStats
		{
			/// <summary>
			/// Value is the current figure. Percentage is its change against the previous figure,
			/// from getPercentageDifference.
			/// </summary>
			public struct DailyStatsItem
			{
				public decimal Value;
				public decimal Percentage;
			}

			public DailyStatsItem TotalRevenue { get; set; }
			public DailyStatsItem MoneyRecieved { get; set; }
			public DailyStatsItem CheckIn { get; set; }
			public DailyStatsItem ManagementAlerts { get; set; }
			/// <summary>
			/// The same six parameters are bound to every query, whether or not the query text
			/// refers to them.
			/// </summary>
			private List<Structs.DBParam> DBParameters { get; set; }
			private DateTime StartDate { get; set; }
			private DateTime EndDate { get; set; }
			private DateTime PreviousStartDate
			{
				get
				{
					// The previous period is shifted back by the number of days the current
					// period covers. Example: StartDate of the 10th at 00:00 and EndDate of the
					// 12th at end of day give .Days = 2, so 3 days, and the previous start is the 7th.
					return StartDate.AddDays(-((EndDate - StartDate).Days + 1));
				}
			}
			private DateTime PreviousEndDate
			{
				get
				{
					// The previous period ends one tick before StartDate, so it never overlaps the
					// current period. Example: a start of the 10th gives the 9th at
					// 23:59:59.9999999.
					return StartDate.Date.AddTicks(-1);
				}
			}

			/// <summary>
			/// Sets the dates, fills the parameter list, then runs either the general pair or the
			/// financial pair of queries. The parameters must be in place before any query method
			/// runs.
			/// </summary>
			public DashStats(int pDayEndID, DateTime pStartDate, DateTime pEndDate, bool pIsGeneral)
			{
				// The previous-period properties read StartDate and EndDate, so both are set
				// before those parameters are added below.
				StartDate = pStartDate.Date;
				// EndDate is extended to the end of its day so the whole day is included.
				EndDate = pEndDate.ToEndOfDay();

				TotalRevenue = new DailyStatsItem { Value = decimal.Zero, Percentage = decimal.Zero };
				MoneyRecieved = new DailyStatsItem { Value = decimal.Zero, Percentage = decimal.Zero };
				CheckIn = new DailyStatsItem { Value = decimal.Zero, Percentage = decimal.Zero };
				this.ManagementAlerts = new DailyStatsItem { Value = decimal.Zero, Percentage = decimal.Zero };

				DBParameters = new List<Structs.DBParam>();
				DBParameters.Add(new Structs.DBParam { Name = "@DayEndID", Value = pDayEndID, DBType = DbType.Int32 });
				// The previous day-end is taken as the ID just below this one. For IDs of 1 or
				// less the same ID is reused, so both columns compare a day-end with itself.
				DBParameters.Add(new Structs.DBParam { Name = "@PreviousDayEndID", Value = pDayEndID > 1 ? pDayEndID - 1 : pDayEndID, DBType = DbType.Int32 });
				DBParameters.Add(new Structs.DBParam { Name = "@StartDate", Value = StartDate, DBType = DbType.DateTime });
				DBParameters.Add(new Structs.DBParam { Name = "@EndDate", Value = EndDate, DBType = DbType.DateTime });
				DBParameters.Add(new Structs.DBParam { Name = "@PreviousStartDate", Value = PreviousStartDate, DBType = DbType.DateTime });
				DBParameters.Add(new Structs.DBParam { Name = "@PreviousEndDate", Value = PreviousEndDate, DBType = DbType.DateTime });

				// General mode fills only CheckIn and ManagementAlerts. Otherwise only
				// TotalRevenue and MoneyRecieved are filled, and the other items stay at zero.
				if (pIsGeneral)
				{
					getCheckIns();
					getManagementAlerts();
				}
				else
				{
					if (pDayEndID > 0)
					{
						// Both branches run the same two methods; only the day-end ID passed
						// differs.
						getTotalRevenue(pDayEndID);
						getMoneyRecieved(pDayEndID);
					}
					else
					{
						getTotalRevenue(-1);
						getMoneyRecieved(-1);
					}
				}
			}

			/// <summary>
			/// Revenue comes from two columns, current and previous. In date mode the previous
			/// column uses the shifted period; in day-end mode it uses the previous ID.
			/// </summary>
			private void getTotalRevenue(int pDayEndID)
			{
				string SQLStr = string.Empty;

				if (pDayEndID > 0)
				{
					SQLStr = "SELECT ";
					// Revenue is product, levy and non-refund expense amounts minus refund-type
					// expense amounts, all for the same day-end.
					SQLStr += "((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE (ProductID IS NOT NULL OR LevyID IS NOT NULL OR (ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + "))) AND SalesReconID=@DayEndID) - (SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") AND SalesReconID=@DayEndID)) AS FirstDayEnd";
					SQLStr += ",((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE (ProductID IS NOT NULL OR LevyID IS NOT NULL OR (ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + "))) AND SalesReconID=@PreviousDayEndID) - (SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") AND SalesReconID=@PreviousDayEndID)) AS PreviousDayEnd";
				}
				else
				{
					SQLStr = "SELECT ";
					SQLStr += "((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE (ProductID IS NOT NULL OR LevyID IS NOT NULL OR (ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + "))) AND DateEffective >= @StartDate AND DateEffective <= @EndDate AND Cancel_TransactionID IS NULL) - (SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") AND DateEffective >= @StartDate AND DateEffective <= @EndDate AND Cancel_TransactionID IS NULL)) AS First";
					SQLStr += ",((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE (ProductID IS NOT NULL OR LevyID IS NOT NULL OR (ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(false) + "))) AND DateEffective >= @PreviousStartDate AND DateEffective <= @PreviousEndDate AND Cancel_TransactionID IS NULL) - (SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE ExpenseTypeID IN (SELECT E.ExpenseTypeID FROM SdlExpenseTypes AS E WHERE E.ShowRefund=" + DatabaseHandler.SQLBoolean(true) + ") AND DateEffective >= @PreviousStartDate AND DateEffective <= @PreviousEndDate AND Cancel_TransactionID IS NULL)) AS Previous";
				}

				// getStatItem takes column 0 as the value and column 1 as the previous figure for
				// the percentage.
				TotalRevenue = getStatItem(SQLStr, DBParameters);
			}
			/// <summary>
			/// Sums all payments, by day-end ID or by creation date within the range. In date mode
			/// cancelled payments are excluded.
			/// </summary>
			private void getMoneyRecieved(int pDayEndID)
			{
				string SQLStr = string.Empty;

				SQLStr = "SELECT";

				//First
				SQLStr += "(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE PaymentTypeID IS NOT NULL" + (pDayEndID > 0 ? " AND SalesReconID=@DayEndID" : " AND DateCreated >= @StartDate AND DateCreated <= @EndDate AND Cancel_TransactionID IS NULL") + ") AS First";

				//Second
				if (pDayEndID > 1 || pDayEndID <= 0)
				{
					SQLStr += ",(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE PaymentTypeID IS NOT NULL" + (pDayEndID > 0 ? " AND SalesReconID=@PreviousDayEndID" : " AND DateCreated >= @PreviousStartDate AND DateCreated <= @PreviousEndDate AND Cancel_TransactionID IS NULL") + ") AS Previous";
				}

				MoneyRecieved = getStatItem(SQLStr, DBParameters);
			}
			/// <summary>
			/// Counts room-category, non-blocked arrivals in the current period and in the previous
			/// one. Both use an inclusive start and an exclusive end.
			/// </summary>
			private void getCheckIns()
			{
				string SQLStr = string.Empty;

				string tmp = " SdReservations.IsActive= " + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.NoShow= " + DatabaseHandler.SQLBoolean(false) + " AND SdReservations.TempStorage=" + DatabaseHandler.SQLBoolean(false) + " AND (SELECT PT.ProductTypeType FROM SdlProductTypes PT WHERE PT.ProductTypeID = (SELECT P.ProductTypeID FROM SdlProducts P WHERE P.ProductID = SdReservations.ProductID))=" + ((int)Enums.RoomBookingType.RoomCategory).ToString() + " AND SdReservations.ReservationStatusID<>" + SdlCache.myIDs.ResStatusBlocked.ToString();

				//First
				SQLStr = "SELECT (SELECT COUNT(ReservationID) FROM SdReservations WHERE " + tmp + " AND SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <  @EndDate) AS First";

				//Second
				SQLStr += ",(SELECT COUNT(ReservationID) FROM SdReservations WHERE " + tmp + " AND SdReservations.DateArrival >= @PreviousStartDate AND SdReservations.DateArrival <  @PreviousEndDate) AS Previous";

				CheckIn = getStatItem(SQLStr, DBParameters);
			}
			/// <summary>
			/// The alert total is worked out for the current and the previous period, and their
			/// difference gives the percentage.
			/// </summary>
			private void getManagementAlerts()
			{
				ManagementAlerts maToday = null;
				ManagementAlerts maYesterday = null;

				// Both alert sets are built on separate threads so the two periods load at the
				// same time. Each thread has to be joined before its result is read.
				Thread todayThread = new Thread(() =>
				{
					maToday = Dashboard.GetManagementAlerts(StartDate, EndDate);
				});
				Thread yesterdayThread = new Thread(() =>
				{
					maYesterday = Dashboard.GetManagementAlerts(PreviousStartDate, PreviousEndDate);
				});

				todayThread.Start();
				yesterdayThread.Start();
				todayThread.Join();

				// GetManagementAlerts returns a model even when it fails, so GetTotal always has
				// an object to read here.
				int first = maToday.GetTotal();

				yesterdayThread.Join();

				int second = maYesterday.GetTotal();

				// Example: 8 alerts now and 4 before give Value 8 and Percentage 100.00.
				this.ManagementAlerts = new DailyStatsItem { Value = first, Percentage = getPercentageDifference(first, second) };
			}
			/// <summary>
			/// Runs one query and reads its first row as current and previous values. With no row
			/// the default item is returned, with Value 0 and Percentage 0.
			/// </summary>
			private DailyStatsItem getStatItem(string pSQLStr, List<Structs.DBParam> pParameters = null)
			{
				DailyStatsItem stat;
				decimal currentVal, previousVal;

				if (string.IsNullOrEmpty(pSQLStr))
				{
					// An empty query yields a zero value with -100 percent, without touching the
					// database.
					return new DailyStatsItem { Value = decimal.Zero, Percentage = -100.0m };
				}


				stat = new DailyStatsItem();
				currentVal = decimal.Zero;
				previousVal = decimal.Zero;

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(pSQLStr);

					if (pParameters != null)
					{
						foreach(var p in pParameters)
						{
							// Parameters are added in list order; each keeps the name, type and
							// value given when the list was built.
							db.AddParameter(p.Name, p.DBType, p.Value, ParameterDirection.Input);
						}
					}

					using (System.Data.Common.DbDataReader dr = db.ExecuteReader())
					{
						if (dr.Read())
						{
							// A NULL in either column reads as zero before the percentage is
							// worked out.
							currentVal = Convert.ToDecimal(dr.IsDBNull(0) ? 0 : dr.GetValue(0));

							// The previous value is read only when the query returns a second
							// column.
							if (dr.FieldCount > 1)
							{
								previousVal = Convert.ToDecimal(dr.IsDBNull(1) ? 0 : dr.GetValue(1));
							}

							stat = new DailyStatsItem { Value = currentVal, Percentage = getPercentageDifference(currentVal, previousVal) };
						}
					}
				}

				return stat;
			}

			/// <summary>
			/// Returns the relative change from the previous value as a percentage, rounded to two
			/// places. Both values zero give 0. A zero current value gives -100 and a zero previous
			/// value gives 100, so there is never a division by zero. Example: current 150 and
			/// previous 120 give (150 - 120) / 120 * 100 = 25.00.
			/// </summary>
			private decimal getPercentageDifference(decimal pCurrent, decimal pPrevious)
			{
				if (pCurrent == decimal.Zero && pPrevious == decimal.Zero)
				{
					return decimal.Zero;
				}
				else if (pCurrent == decimal.Zero)
				{
					return -100;
				}
				else if (pPrevious == decimal.Zero)
				{
					return 100;
				}
				else
				{
					// A fall gives a negative result. Example: current 90 and previous 120 give
					// (90 - 120) / 120 * 100 = -25.00.
					return Math.Round(((pCurrent - pPrevious) / pPrevious) * 100, 2);
				}
			}
		}
		#endregion Dashboard Stats

		#endregion Legacy Functions
	}
}
