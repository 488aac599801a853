/*
 * Finds active contacts whose anniversary falls between two dates, either testing whether any
 * exist or loading one row per contact. Both public methods run SQL against the shared contacts
 * table under alias C, using the same WHERE clause from getWhereSQLStr. Each binds @Start as given
 * and @End truncated to its date, and wraps any failure in a new exception that holds the
 * original.
 */
namespace BelraBex {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using DatabaseHandlers;
	using DatabaseHandlers.DatabaseInterface;
	using static BelraBex.Structs;

	public class SdlAnniversaries
	{
		public static bool Exist(DateTime pStartDate, DateTime pEndDate)
		{
			bool ret = false;
			try
			{
				var sqlStr = " SELECT COUNT(*) FROM " + SdlCache.GetSharedTableName("SdContacts") + " C " + getWhereSQLStr();

				using (var mDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					mDB.CreateCommand(sqlStr);
					mDB.AddParameter("@Start", DbType.DateTime, pStartDate, ParameterDirection.Input);
					// Only the end is truncated here, but the WHERE clause converts both bounds to
					// DATE, so the time of either has no effect on the match.
					mDB.AddParameter("@End", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
					using (var reader = mDB.ExecuteReader())
					{
						if (reader.Read())
						{
							// The single COUNT column is read as an id, so any count of one or
							// more returns true.
							ret = mDB.SQLGetId(reader, 0) > 0;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not check Anniversaries exist", ex);
			}

			return ret;
		}

		public static List<AnniversariesStruct> GetAnniversaries(DateTime pStartDate, DateTime pEndDate)
		{
			var ret = new List<AnniversariesStruct>();
			try
			{
				// The readers below depend on this column order. The subqueries supply the latest
				// arrival date and the count of active reservations for each contact. Rows are
				// sorted by anniversary year, so the oldest anniversaries come first.
				var sqlStr = " SELECT C.Firstname,C.Lastname,C.AnniversaryDate,C.EmailAddress,C.RedFlag,(SELECT TOP 1 DateArrival FROM SdReservations WHERE SdReservations.ContactID=C.ContactID ORDER BY DateArrival Desc),(SELECT COUNT(*) FROM SdReservations WHERE SdReservations.ContactID=C.ContactID AND SdReservations.IsActive= " + DatabaseHandler.SQLBoolean(true) + "),C.ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " C " + getWhereSQLStr() + " ORDER BY YEAR(C.AnniversaryDate) ASC";

				AnniversariesStruct item;
				using (var mDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					mDB.CreateCommand(sqlStr);
					mDB.AddParameter("@Start", DbType.DateTime, pStartDate, ParameterDirection.Input);
					mDB.AddParameter("@End", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
					using (var reader = mDB.ExecuteReader())
					{
						while (reader.Read())
						{
							item = new AnniversariesStruct();
							item.GuestName = mDB.SQLGetString(reader, 0) + " " + mDB.SQLGetString(reader, 1);
							DateTime myDate  = mDB.SQLGetDateTime(reader, 2);
							item.AnniversaryDate = myDate;
							// Age uses the current clock year, not the searched range. An
							// anniversary in year Y read in year Y+30 gives 30, whether or not the
							// date has passed yet.
							item.Age = DateTime.Now.Year - myDate.Year;
							item.EmailAddress = mDB.SQLGetString(reader, 3);
							// RedFlag is read directly as a boolean and shown as Yes or No.
							item.BlackListed = reader.GetBoolean(4) ? "Yes" : "No";
							item.LastVisitDate = mDB.SQLGetDateTime(reader, 5);
							// The reservation count is narrowed to a 16-bit value.
							item.Visits = Convert.ToInt16(mDB.SQLGetId(reader, 6));
							item.ContactID = mDB.SQLGetId(reader, 7);

							ret.Add(item);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception("Could not load Anniversaries", ex);
			}

			return ret;
		}

		private static string getWhereSQLStr()
		{
			var dateSubStr = "DATEPART(Year, @Start) - DATEPART(Year, C.AnniversaryDate)";
			var dateStr = "DATEADD(Year, " + dateSubStr + ", C.AnniversaryDate)";
			// Two shifts are needed for a range that crosses a year end. With a start in December
			// of year Y and an end in January of Y+1, a 5 January anniversary shifted into year Y
			// falls outside the range. Shifted into Y+1, it falls inside.
			var dateEndSubStr = "DATEPART(Year, @End) - DATEPART(Year, C.AnniversaryDate)";
			var dateEndStr = "DATEADD(Year, " + dateEndSubStr + ", C.AnniversaryDate)";
			// The anniversary is moved into the year of the start and the year of the end by
			// adding the difference in years, then each is compared as a date only.
			// A 29 February anniversary becomes 28 February in a non-leap year. ContactID 1 is
			// always excluded.
			var where = " WHERE C.AnniversaryDate IS NOT NULL AND C.ContactID<>" + 1.ToString() + " AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND ( CONVERT(DATE, " + dateStr + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End) OR CONVERT(DATE, " + dateEndStr + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End))";

			return where;
		}
	}
}
