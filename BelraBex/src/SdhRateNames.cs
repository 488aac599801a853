/*
 * Loads the active venue's rate names from the database, keeps them in SdlCache.RateNames, and
 * answers lookups, lists and checks about them. LoadAll builds the rate objects and Reload puts
 * them in the cache. The lookup, package, list and SetIsActive methods scan that cached list, so
 * they return empty, null or false until Reload has run. GetRateNameIDs and the check methods
 * query the database directly instead. Almost every query is limited to SdlCache.ActiveVenue,
 * which must be set first. Rate ID 1 is handled apart from all others: lists leave it out, and its
 * package status and name come from SdhCustomRate.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Enums;
using SBase;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace BelraBex
{
	/// <summary>
	/// Holds only static members; the empty instance constructor keeps no state, and all shared
	/// data lives in SdlCache.
	/// </summary>
	public class SdhRateNames
	{
		public SdhRateNames()
		{
		}

        /// <summary>
        /// Fills the cache with every rate of the active venue, active or not, with no link filter.
        /// LoadAll either returns a list or throws, so a failure leaves the cache null and the
        /// exception reaches the caller.
        /// </summary>
        public static bool Reload()
        {
            SdlCache.RateNames = null;
            SdlCache.RateNames = SdhRateNames.LoadAll(false, -1);
            return SdlCache.RateNames != null;
        }

		/// <summary>
		/// Returns active rates that are not conference-only, with no link filter. The result is
		/// handed back to the caller and is not stored in the cache.
		/// </summary>
		public static List<SdhRateName> LoadAllActive()
		{
			List<SdhRateName> sdhRateNames = new List<SdhRateName>();
			return SdhRateNames.LoadAll(true, -1);
		}

		/// <summary>
		/// Reads rate names for the active venue, sorted by name, into new objects. The defaults
		/// (false, -1) return every rate. pIsActive also drops conference-only rates, and a
		/// positive pLinkedRateID keeps only rates linked to that parent.
		/// </summary>
		public static List<SdhRateName> LoadAll(bool pIsActive = false, int pLinkedRateID = -1)
		{
			int rateNameID;
			List<SdhRateName> sdhRateNames = new List<SdhRateName>();
			try
			{
				// The two subqueries give, for each rate, the highest year that has month rates
				// and then the highest month within that year. Columns 14 and 15 together mark the
				// last month the rate is priced for.
				string sql = string.Concat("SELECT RateNameID,VenueID,Name,IsActive,IsPackage,IsInternet,HasChanged,Description,PackageDetails,WebGUIDno,IsMonthRate,ConfOnlyRate,ProductIDs,ProductTypeIDs,(SELECT MAX(YearVal) FROM SdMonthRates with (nolock) WHERE SdMonthRates.RateNameID=SdlRateNames.RateNameID),(SELECT MAX(MonthVal) FROM SdMonthRates with (nolock) WHERE SdMonthRates.RateNameID=SdlRateNames.RateNameID AND YearVal=(SELECT MAX(YearVal) FROM SdMonthRates with (nolock) WHERE SdMonthRates.RateNameID=SdlRateNames.RateNameID)),LinkedRateID, LinkedWithRuleID,IsPackageInclusive,IsChargeMonthlyRate FROM SdlRateNames with (nolock) WHERE VenueID=", SdlCache.ActiveVenue.VenueID);
				if (pIsActive)
				{
					string activeOnlySql = string.Concat(sql, " AND IsActive = ", DatabaseHandler.SQLBoolean(true));
					activeOnlySql = string.Concat(new string[] { activeOnlySql, " AND ConfOnlyRate = ", DatabaseHandler.SQLBoolean(false) });
					sql = activeOnlySql;
				}
				// Zero or a negative ID means no link filter, so LoadChildMonthRates called with a
				// parent of 0 or less returns all active rates.
				if (pLinkedRateID > 0)
				{
					sql = string.Concat(sql, " AND LinkedRateID=", pLinkedRateID);
				}
				// The cache keeps this alphabetical order, and GetRateNames and the lists follow
				// it.
				sql = string.Concat(sql, " ORDER BY Name");
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					// The FixRates stored procedure runs first, on the same handler, and finishes
					// before the select is built. If it fails, the whole load fails through the
					// catch below.
					databaseHandler.CreateCommand("FixRates", null);
					databaseHandler.SetCommandType(CommandType.StoredProcedure);
					databaseHandler.SetCommandTimeout(0);
					databaseHandler.ExecuteNonQuery();
					databaseHandler.CreateCommand(sql, null);
					using (DbDataReader dataReader = databaseHandler.ExecuteReader())
					{
						while (dataReader.Read())
						{
							// The column indexes here and below must match the order of the select
							// list above; adding a column means shifting every later index.
							rateNameID = databaseHandler.SQLGetId(dataReader, 0);
							SdhRateName sdhRateName = new SdhRateName()
							{
								ProductIDs = new List<int>(),
								ProductTypeIDs = new List<int>(),
								RateNameID = rateNameID,
								VenueID = databaseHandler.SQLGetId(dataReader, 1),
								Name = databaseHandler.SQLGetString(dataReader, 2),
								IsActive = dataReader.GetBoolean(3),
								IsPackage = dataReader.GetBoolean(4),
								IsInternet = dataReader.GetBoolean(5),
								HasChanged = dataReader.GetBoolean(6)
							};
							// Null text columns become empty strings, so Description and
							// PackageDetails are never null on loaded rates.
							if (!dataReader.IsDBNull(7))
							{
								sdhRateName.Description = databaseHandler.SQLGetString(dataReader, 7);
							}
							else
							{
								sdhRateName.Description = "";
							}
							if (!dataReader.IsDBNull(8))
							{
								sdhRateName.PackageDetails = databaseHandler.SQLGetString(dataReader, 8);
							}
							else
							{
								sdhRateName.PackageDetails = "";
							}
							// A null GUID is stored as Guid.Empty rather than left unset.
							if (!dataReader.IsDBNull(9))
							{
								sdhRateName.WebGUID = dataReader.GetGuid(9);
							}
							else
							{
								sdhRateName.WebGUID = Guid.Empty;
							}
							sdhRateName.IsMonthRate = dataReader.GetBoolean(10);
							sdhRateName.ConfOnlyRate = dataReader.GetBoolean(11);
							// Product IDs are stored as comma-separated text, and empty pieces are
							// skipped, so "3,,7," gives [3, 7]. A non-numeric piece makes
							// Convert.ToInt32 throw, and the catch then fails the whole load.
							if (!dataReader.IsDBNull(12))
							{
								string productIDs = dataReader.GetString(12);
								char[] chrArray = new char[] { Convert.ToChar(",") };
								foreach (string productID in productIDs.Split(chrArray))
								{
									if (string.IsNullOrEmpty(productID))
									{
										continue;
									}
									sdhRateName.ProductIDs.Add(Convert.ToInt32(productID));
								}
							}
							// Product type IDs are parsed the same way as ProductIDs, including
							// the same failure on a non-numeric piece.
							if (!dataReader.IsDBNull(13))
							{
								string productTypeIDs = dataReader.GetString(13);
								char[] chrArray1 = new char[] { Convert.ToChar(",") };
								foreach (string productTypeID in productTypeIDs.Split(chrArray1))
								{
									if (string.IsNullOrEmpty(productTypeID))
									{
										continue;
									}
									sdhRateName.ProductTypeIDs.Add(Convert.ToInt32(productTypeID));
								}
							}
							// LastDate stays DateTime.MinValue when the rate has no month rates.
							// The year column is read as Int16 and the month column as a byte, so
							// the database types have to match those readers.
							sdhRateName.LastDate = DateTime.MinValue;
							int lastYear = (!dataReader.IsDBNull(14) ? dataReader.GetInt16(14) : -1);
							int lastMonth = (!dataReader.IsDBNull(15) ? dataReader.GetByte(15) : -1);
							if (lastYear > 0 && lastMonth > 0)
							{
								// LastDate is the last day of that month; for example, month 4
								// gives day 30, and February gives 28 or 29 depending on the year.
								sdhRateName.LastDate = new DateTime(lastYear, lastMonth, DateTime.DaysInMonth(lastYear, lastMonth));
							}
							sdhRateName.LinkedRateID = databaseHandler.SQLGetId(dataReader, 16);
							sdhRateName.LinkedWithRuleID = databaseHandler.SQLGetId(dataReader, 17);
							sdhRateName.IsPackageInclusive = databaseHandler.SQLGetBoolean(dataReader, 18);
							sdhRateName.IsChargeMonthlyRate = databaseHandler.SQLGetBoolean(dataReader, 19);
							sdhRateNames.Add(sdhRateName);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Any failure, from FixRates or from parsing, is wrapped in one generic message
				// with the cause kept as the inner exception, and no partial list is returned.
				throw new Exception("Could not load the Rate Names!", exception);
			}
			return sdhRateNames;
		}

		/// <summary>
		/// Scans the cache for the first match. An empty string comes back for an empty cache, an
		/// unknown ID or a rate whose name is empty, so callers cannot tell these cases apart.
		/// </summary>
		public static string GetRateName(int pRateNameID)
		{
			if (SdlCache.RateNames != null && SdlCache.RateNames.Count > 0)
			{
				for (int i = 0; i < SdlCache.RateNames.Count; i++)
				{
					if (SdlCache.RateNames[i].RateNameID == pRateNameID)
					{
						return SdlCache.RateNames[i].Name;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the cached object itself, not a copy, so changes made by the caller show up in
		/// SdlCache.RateNames. Null means the ID is not cached.
		/// </summary>
		public static SdhRateName LoadRateName(int pRateNameID)
		{
			if (SdlCache.RateNames != null && SdlCache.RateNames.Count > 0)
			{
				for (int i = 0; i < SdlCache.RateNames.Count; i++)
				{
					if (SdlCache.RateNames[i].RateNameID == pRateNameID)
					{
						return SdlCache.RateNames[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Scans the cache like GetRateName and returns the loaded description, which is "" when
		/// the database value was null.
		/// </summary>
		public static string getRateDescription(int pRateNameID)
		{
			if (SdlCache.RateNames != null && SdlCache.RateNames.Count > 0)
			{
				for (int i = 0; i < SdlCache.RateNames.Count; i++)
				{
					if (SdlCache.RateNames[i].RateNameID == pRateNameID)
					{
						return SdlCache.RateNames[i].Description;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// Passing DateTime.MinValue for both dates turns off the month filter in GetRateNameIDs.
		/// </summary>
		public static List<PosRateNames> GetRateNames(int pProductID, int pAccountID, RateConsts pRate, bool AccommodationOnly, bool pForConference, ShAppTypes pCurrentApp)
		{
			return SdhRateNames.GetRateNames(pProductID, pAccountID, pRate, AccommodationOnly, pForConference, pCurrentApp, DateTime.MinValue, DateTime.MinValue);
		}

		/// <summary>
		/// Gets the allowed IDs from the database, then walks the cache so the output keeps the
		/// cache's name order. Names come from the cache, so an ID missing from the cache is
		/// dropped. After that, the account's default reservation rate is moved to the front.
		/// </summary>
		public static List<PosRateNames> GetRateNames(int pProductID, int pAccountID, RateConsts pRate, bool AccommodationOnly, bool pForConference, ShAppTypes pCurrentApp, DateTime pStartDate, DateTime pEndDate)
		{
			List<PosRateNames> posRateNames = new List<PosRateNames>();
			List<int> rateNameIDs = SdhRateNames.GetRateNameIDs(pProductID, pAccountID, pRate, AccommodationOnly, pForConference, pCurrentApp, pStartDate, pEndDate);
			// The ID list is null when a non-accommodation product is asked for with
			// AccommodationOnly set, or when noRateReservation is asked for and the venue has no
			// default rate.
			if (rateNameIDs != null)
			{
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					if (sdlCache.RateNameID == 1 || !rateNameIDs.Contains(sdlCache.RateNameID))
					{
						continue;
					}
					posRateNames.Add(new PosRateNames()
					{
						RateName = sdlCache.Name,
						RateNameID = sdlCache.RateNameID
					});
				}
			}
			if (pAccountID > 0 && posRateNames.Count > 0)
			{
				int defaultReservationRateNameID = GarletorAccount.GetDefaultReservationRateNameID(pAccountID);
				if (defaultReservationRateNameID > 0)
				{
					// The rate moves only when it is present and not already first. For example,
					// [A, B, C] with default C becomes [C, A, B]; an index of 0 or -1 leaves the
					// list as it is.
					int index = posRateNames.FindIndex((PosRateNames x) => x.RateNameID == defaultReservationRateNameID);
					if (index > 0)
					{
						PosRateNames item = posRateNames[index];
						posRateNames.RemoveAt(index);
						posRateNames.Insert(0, item);
					}
				}
			}
			return posRateNames;
		}

		public static List<int> GetRateNameIDs(int pProductID, int pAccountID, RateConsts pRate, bool AccommodationOnly, bool pForConference, ShAppTypes pCurrentApp)
		{
			return SdhRateNames.GetRateNameIDs(pProductID, pAccountID, pRate, AccommodationOnly, pForConference, pCurrentApp, DateTime.MinValue, DateTime.MinValue);
		}

		/// <summary>
		/// Builds one DISTINCT select of rate IDs from joins and filters. It returns null in the
		/// two early cases and otherwise a list that may be empty. The venue's default rate ID is
		/// OR-ed into every join condition, so it passes the product and account match whenever the
		/// other filters allow it.
		/// </summary>
		public static List<int> GetRateNameIDs(int pProductID, int pAccountID, RateConsts pRate, bool AccommodationOnly, bool pForConference, ShAppTypes pCurrentApp, DateTime pStartDate, DateTime pEndDate)
		{
			int rateNameID = -1;
			bool isAccommodation = true;
			List<int> rateNameIDs = null;
			string sql = "";
			// Without a product, isAccommodation stays true, so the AccommodationOnly check below
			// cannot return early.
			if (pProductID > 0)
			{
				isAccommodation = !SdhProducts.IsNonAccommodation(pProductID);
			}
			if (!isAccommodation && AccommodationOnly)
			{
				return rateNameIDs;
			}
			// noRateReservation never reaches the database; the result is the venue default alone,
			// or null when the venue has none.
			if (pRate == RateConsts.noRateReservation)
			{
				if (SdlCache.ActiveVenue.DefaultRateNameID > 0)
				{
					rateNameIDs = new List<int>()
					{
						SdlCache.ActiveVenue.DefaultRateNameID
					};
				}
				return rateNameIDs;
			}
			// With neither product nor account, every active month rate qualifies. With only an
			// account, rates assigned to it through SdlAgentRates qualify. With only a product,
			// rates whose month rates cover its product type qualify for accommodation, and its
			// product ID otherwise.
			if (pProductID <= 0 || pAccountID <= 0)
			{
				sql = (pProductID <= 0 ? (pAccountID <= 0 ? string.Concat("WHERE SdlRateNames.IsActive=", DatabaseHandler.SQLBoolean(true), " AND SdlRateNames.IsMonthRate=", DatabaseHandler.SQLBoolean(true)) : string.Concat(sql, "INNER JOIN SdlAgentRates (NOLOCK) ON SdlRateNames.RateNameID=SdlAgentRates.RateNameID WHERE (SdlAgentRates.AccountID=", pAccountID, " OR SdlRateNames.RateNameID=", SdlCache.ActiveVenue.DefaultRateNameID, ") AND SdlRateNames.IsActive=", DatabaseHandler.SQLBoolean(true), " AND SdlRateNames.IsMonthRate=", DatabaseHandler.SQLBoolean(true))) : string.Concat(sql, "INNER JOIN SdMonthRates (NOLOCK) ON SdlRateNames.RateNameID=SdMonthRates.RateNameID WHERE SdlRateNames.IsActive=", DatabaseHandler.SQLBoolean(true), " AND SdlRateNames.IsMonthRate=", DatabaseHandler.SQLBoolean(true), " AND ", (isAccommodation ? string.Concat("(SdMonthRates.ProductTypeID=", SdhProducts.GetProductTypeID(pProductID), " OR SdlRateNames.RateNameID=") : string.Concat("(SdMonthRates.ProductID=", pProductID, " OR SdlRateNames.RateNameID=")), SdlCache.ActiveVenue.DefaultRateNameID, ")"));
			}
			else
			{
				// With both product and account, the agent assignment and the product match must
				// hold on the same rate, unless the rate is the venue default.
				sql = string.Concat("INNER JOIN SdlAgentRates (NOLOCK) ON SdlRateNames.RateNameID=SdlAgentRates.RateNameID INNER JOIN SdMonthRates (NOLOCK) ON SdlRateNames.RateNameID=SdMonthRates.RateNameID WHERE SdlRateNames.IsActive=", DatabaseHandler.SQLBoolean(true), " AND SdlRateNames.IsMonthRate=", DatabaseHandler.SQLBoolean(true), " AND ", (isAccommodation ? string.Concat("((SdlAgentRates.AccountID=", pAccountID, " AND SdMonthRates.ProductTypeID=", SdhProducts.GetProductTypeID(pProductID), ") OR SdlRateNames.RateNameID=", SdlCache.ActiveVenue.DefaultRateNameID, ")") : string.Concat("((SdlAgentRates.AccountID=", pAccountID, " AND SdMonthRates.ProductID=", pProductID, ") OR SdlRateNames.RateNameID=", SdlCache.ActiveVenue.DefaultRateNameID, ")")));
			}
			// Any RateConsts value other than these three adds no package or internet filter.
			if (pRate == RateConsts.rates)
			{
				sql = string.Concat(sql, " AND SdlRateNames.IsPackage=", DatabaseHandler.SQLBoolean(false));
			}
			else if (pRate == RateConsts.packages)
			{
				sql = string.Concat(sql, " AND SdlRateNames.IsPackage=", DatabaseHandler.SQLBoolean(true), " AND SdlRateNames.IsInternet=", DatabaseHandler.SQLBoolean(false));
			}
			else if (pRate == RateConsts.internet)
			{
				sql = string.Concat(sql, " AND SdlRateNames.IsInternet=", DatabaseHandler.SQLBoolean(true));
			}
			// Conference-only rates are offered only when the current app is CMS.
			if (pCurrentApp != ShAppTypes.CMS)
			{
				sql = string.Concat(sql, " AND SdlRateNames.ConfOnlyRate=", DatabaseHandler.SQLBoolean(false));
			}
			// This matches the cache-side skip of ID 1 in GetRateNames.
			sql = string.Concat(sql, " AND SdlRateNames.RateNameID <> ", 1);
			if (AccommodationOnly)
			{
				// Keeps rates that have active month rates on active product types of
				// ProductTypeType 2 when pForConference is set, or 0 otherwise. The bracket opened
				// here is closed at the end of this block, so the month conditions below sit
				// inside this subquery.
				sql = string.Concat(new object[] { sql, " AND SdlRateNames.RateNameID IN (SELECT RateNameID FROM SdMonthRates (NOLOCK) WHERE ProductTypeID IS NOT NULL AND IsActive=", DatabaseHandler.SQLBoolean(true), " AND ProductTypeID IN (SELECT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = ", (pForConference ? 2 : 0), " AND IsActive=", DatabaseHandler.SQLBoolean(true), ")" });
				if (pStartDate != DateTime.MinValue && pEndDate != DateTime.MinValue)
				{
					// When the dates fall in different months, only those two months match, not
					// the months between. For example, a stay from month 1 to month 3 of one year
					// matches rows for month 1 or month 3, but not month 2.
					if (pStartDate.Month != pEndDate.Month || pStartDate.Year != pEndDate.Year)
					{
						sql = string.Concat(new object[] { sql, " AND ((SdMonthRates.MonthVal = ", pStartDate.Month, " AND SdMonthRates.YearVal = ", pStartDate.Year, ") OR (SdMonthRates.MonthVal = " });
						sql = string.Concat(new object[] { sql, pEndDate.Month, " AND SdMonthRates.YearVal = ", pEndDate.Year, "))" });
					}
					else
					{
						sql = string.Concat(new object[] { sql, " AND (SdMonthRates.MonthVal = ", pStartDate.Month, " AND SdMonthRates.YearVal = ", pStartDate.Year, ")" });
					}
				}
				else if (pStartDate != DateTime.MinValue)
				{
					// With only one date given, that date's month and year are used on their own.
					sql = string.Concat(new object[] { sql, " AND (SdMonthRates.MonthVal = ", pStartDate.Month, " AND SdMonthRates.YearVal = ", pStartDate.Year, ")" });
				}
				else if (pEndDate != DateTime.MinValue)
				{
					sql = string.Concat(new object[] { sql, " AND (SdMonthRates.MonthVal = ", pEndDate.Month, " AND SdMonthRates.YearVal = ", pEndDate.Year, ")" });
				}
				sql = string.Concat(sql, ")");
			}
			// DISTINCT is needed because the agent and month-rate joins can return a rate once for
			// each matching row.
			sql = string.Concat("SELECT DISTINCT(SdlRateNames.RateNameID) FROM SdlRateNames (NOLOCK) ", sql);
			rateNameIDs = new List<int>();
			try
			{
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					databaseHandler.CreateCommand(sql, null);
					using (IDataReader dataReader = databaseHandler.ExecuteReader())
					{
						while (dataReader.Read())
						{
							rateNameID = dataReader.GetInt32(0);
							rateNameIDs.Add(rateNameID);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Query failures are wrapped with the cause kept as the inner exception; no
				// partial list is returned.
				throw new Exception("Could not load the Linked RateNames", exception);
			}
			return rateNameIDs;
		}

		/// <summary>
		/// Loads the rate's month values for the date range, and for each value tied to a product
		/// type finds that type in the cache. If it is an accommodation type, every active cached
		/// product of that type is added once. The break stops the type scan after the first
		/// matching type.
		/// </summary>
		public static List<int> GetAccommodationProducts(int pRateNameID, DateTime pStartDate, DateTime pEndDate)
		{
			List<int> productIDs = new List<int>();
			SdhMonthRates sdhMonthRate = new SdhMonthRates(pStartDate, pEndDate, pRateNameID);
			if (sdhMonthRate != null && sdhMonthRate.mRateVals != null)
			{
				for (int i = 0; i < sdhMonthRate.mRateVals.Count; i++)
				{
					if (sdhMonthRate.mRateVals[i].mProductTypeID > 0 && SdlCache.ProductTypes != null)
					{
						foreach (SdhProductType sdlCache in SdlCache.ProductTypes)
						{
							if (sdlCache.ProductTypeID != sdhMonthRate.mRateVals[i].mProductTypeID || !sdlCache.IsAccommodation)
							{
								continue;
							}
							if (SdlCache.Products != null)
							{
								foreach (SdhProduct product in SdlCache.Products)
								{
									if (product.ProductTypeID != sdlCache.ProductTypeID || !product.IsActive || productIDs.Contains(product.ProductID))
									{
										continue;
									}
									productIDs.Add(product.ProductID);
								}
							}
							break;
						}
					}
				}
			}
			// An empty result is returned as null rather than an empty list, so callers must check
			// for null.
			if (productIDs.Count <= 0)
			{
				return null;
			}
			return productIDs;
		}

		/// <summary>
		/// Works the same way as GetAccommodationProducts, but keeps product types flagged
		/// IsConference instead, and returns null when nothing is found.
		/// </summary>
		public static List<int> GetConferenceProducts(int pRateNameID, DateTime pStartDate, DateTime pEndDate)
		{
			List<int> productIDs = new List<int>();
			SdhMonthRates sdhMonthRate = new SdhMonthRates(pStartDate, pEndDate, pRateNameID);
			if (sdhMonthRate != null && sdhMonthRate.mRateVals != null)
			{
				for (int i = 0; i < sdhMonthRate.mRateVals.Count; i++)
				{
					if (sdhMonthRate.mRateVals[i].mProductTypeID > 0 && SdlCache.ProductTypes != null)
					{
						foreach (SdhProductType sdlCache in SdlCache.ProductTypes)
						{
							if (sdlCache.ProductTypeID != sdhMonthRate.mRateVals[i].mProductTypeID || !sdlCache.IsConference)
							{
								continue;
							}
							if (SdlCache.Products != null)
							{
								foreach (SdhProduct product in SdlCache.Products)
								{
									if (product.ProductTypeID != sdlCache.ProductTypeID || !product.IsActive || productIDs.Contains(product.ProductID))
									{
										continue;
									}
									productIDs.Add(product.ProductID);
								}
							}
							break;
						}
					}
				}
			}
			if (productIDs.Count <= 0)
			{
				return null;
			}
			return productIDs;
		}

		/// <summary>
		/// Uses the current month and year rather than a range, and reads only product-level values
		/// (mProductID above 0). Accommodation products are left out, and each product ID is added
		/// once.
		/// </summary>
		public static List<int> GetNonAccommodationProducts(int rateNameID)
		{
			List<int> productIDs = new List<int>();
			SdhMonthRates sdhMonthRate = new SdhMonthRates(DateTime.Now.Month, DateTime.Now.Year, rateNameID);
			if (sdhMonthRate != null && sdhMonthRate.mRateVals != null)
			{
				for (int i = 0; i < sdhMonthRate.mRateVals.Count; i++)
				{
					if (sdhMonthRate.mRateVals[i].mProductID > 0 && !SdhProducts.IsAccommodation(sdhMonthRate.mRateVals[i].mProductID) && !productIDs.Contains(sdhMonthRate.mRateVals[i].mProductID))
					{
						productIDs.Add(sdhMonthRate.mRateVals[i].mProductID);
					}
				}
			}
			if (productIDs.Count <= 0)
			{
				return null;
			}
			return productIDs;
		}

		/// <summary>
		/// Rate ID 1 defers to SdhCustomRate with the custom ID; other positive IDs use the cache.
		/// Unlike the one-argument overload, ID 1 is not automatically true here.
		/// </summary>
		public static bool IsPackage(int pRateNameID, int pCustom_RateNameID)
		{
			if (pRateNameID <= 0)
			{
				return false;
			}
			if (pRateNameID != 1)
			{
				return SdhRateNames.IsPackage(pRateNameID);
			}
			return SdhCustomRate.IsCustomPackage(pCustom_RateNameID);
		}

		/// <summary>
		/// ID 1 counts as a package with no lookup. Other IDs are checked against the cache, and an
		/// ID that is not cached gives false.
		/// </summary>
		public static bool IsPackage(int pRateNameID)
		{
			if (pRateNameID == 1)
			{
				return true;
			}
			if (pRateNameID <= 0)
			{
				return false;
			}
			if (SdlCache.RateNames == null)
			{
				return false;
			}
			if (SdlCache.RateNames.Count <= 0)
			{
				return false;
			}
			if (SdlCache.RateNames != null)
			{
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					if (pRateNameID != sdlCache.RateNameID)
					{
						continue;
					}
					return sdlCache.IsPackage;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads the flag from the cache only; an ID that is not cached, or an empty cache, gives
		/// false.
		/// </summary>
		public static bool IsPackageInclusive(int pRateNameID)
		{
			if (pRateNameID <= 0)
			{
				return false;
			}
			if (!SdlCache.ListIsNullOrEmpty<SdhRateName>(SdlCache.RateNames))
			{
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					if (pRateNameID != sdlCache.RateNameID)
					{
						continue;
					}
					return sdlCache.IsPackageInclusive;
				}
			}
			return false;
		}

		/// <summary>
		/// For cached rates this returns Description, not Name. ID 1 is checked before the range
		/// test, so it always goes to SdhCustomRate.
		/// </summary>
		public static string PackageName(int pRateNameID, int pCustomRateID)
		{
			if (pRateNameID == 1)
			{
				return SdhCustomRate.GetPackageName(pCustomRateID);
			}
			if (pRateNameID <= 0)
			{
				return "";
			}
			if (SdlCache.RateNames == null)
			{
				return "";
			}
			if (SdlCache.RateNames.Count <= 0)
			{
				return "";
			}
			if (SdlCache.RateNames != null)
			{
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					if (pRateNameID != sdlCache.RateNameID)
					{
						continue;
					}
					return sdlCache.Description;
				}
			}
			return "";
		}

		/// <summary>
		/// A positive rate passes only when no SdMonthRates row matches the clause built below, and
		/// charge-monthly rates are refused first. The base clause looks at package rows from the
		/// current month onward, using the database server's clock through GETDATE.
		/// </summary>
		public static bool IsValidChannelPackage(int pRateNameID, bool pOwnWebsiteChannel)
		{
			if (pRateNameID > 0)
			{
				if (IsChargeMonthlyRate(pRateNameID))
				{
					return false;
				}
				string whereClause = string.Empty;
				whereClause = string.Concat("WHERE RateNameID = ", pRateNameID, " AND IsPackage = ", DatabaseHandler.SQLBoolean(true), " AND (YearVal>DATEPART(YEAR, GETDATE()) OR (YearVal=DATEPART(YEAR, GETDATE()) AND MonthVal>= DATEPART(MONTH, GETDATE())))");
				if (!pOwnWebsiteChannel)
				{
					// For other channels, one row is enough to refuse the rate. That row can be
					// RateType 0 on a rate that is not package-inclusive. It can be a
					// product-level row whose Quantity differs from the zero string built below.
					// Or the rate's package rows can cover both products whose types are in
					// SxProductTypeTax and products whose types are not.
					whereClause = string.Concat(new object[] { whereClause, " AND (((RateType = ", 0, ") AND ((SELECT IsPackageInclusive FROM SdlRateNames R WITH (NOLOCK) WHERE R.RateNameID=SdMonthRates.RateNameID)=", DatabaseHandler.SQLBoolean(false), ")) OR (ProductTypeID IS NULL AND Quantity <> '" });
					// Builds the string "0,0,…,0" with 31 zeros and 30 commas, and closes the
					// quote that was opened above.
					for (int i = 0; i < 31; i++)
					{
						if (i > 0)
						{
							whereClause = string.Concat(whereClause, ",");
						}
						whereClause = string.Concat(whereClause, "0");
					}
					whereClause = string.Concat(new object[] { whereClause, "') OR (((SELECT COUNT(*) FROM SdlProducts P WITH (NOLOCK) INNER JOIN SdMonthRates M WITH (NOLOCK) ON ((M.ProductTypeID IS NOT NULL AND P.ProductTypeID = M.ProductTypeID) OR (M.ProductID IS NOT NULL AND P.ProductID = M.ProductID)) WHERE P.ProductTypeID IN (SELECT ProductTypeID FROM SxProductTypeTax WITH (NOLOCK)) AND M.RateNameID = ", pRateNameID, " and M.IsPackage = ", DatabaseHandler.SQLBoolean(true), ") <> 0) AND ((SELECT COUNT(*) FROM SdlProducts P WITH (NOLOCK) INNER JOIN SdMonthRates M WITH (NOLOCK) ON ((M.ProductTypeID IS NOT NULL AND P.ProductTypeID = M.ProductTypeID) OR (M.ProductID IS NOT NULL AND P.ProductID = M.ProductID)) WHERE P.ProductTypeID NOT IN (SELECT ProductTypeID FROM SxProductTypeTax WITH (NOLOCK)) AND M.RateNameID = ", pRateNameID, " and M.IsPackage = ", DatabaseHandler.SQLBoolean(true), ") <> 0)))" });
				}
				else
				{
					// For the own website, only the mix of listed and unlisted product types
					// counts, and here products are joined by ProductID alone.
					whereClause = string.Concat(new object[] { whereClause, " AND (((SELECT COUNT(*) FROM SdlProducts P (NOLOCK) INNER JOIN SdMonthRates M (NOLOCK) ON P.ProductID = M.ProductID WHERE P.ProductTypeID IN (SELECT ProductTypeID FROM SxProductTypeTax(NOLOCK)) AND M.RateNameID = ", pRateNameID, " and M.IsPackage = ", DatabaseHandler.SQLBoolean(true), ") <> 0) AND ((SELECT COUNT(*) FROM SdlProducts P (NOLOCK) INNER JOIN SdMonthRates M (NOLOCK) ON P.ProductID = M.ProductID WHERE P.ProductTypeID NOT IN (SELECT ProductTypeID FROM SxProductTypeTax (NOLOCK)) AND M.RateNameID = ", pRateNameID, " and M.IsPackage = ", DatabaseHandler.SQLBoolean(true), ") <> 0))" });
				}
				if (Utils.CountRows("SdMonthRates", whereClause) > 0)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true when the rate has no month rate on a product type other than
		/// ProductTypeType 2, including when it has no month rates at all. Rows with a null
		/// ProductTypeID make NOT IN unknown in SQL, so they never count against the rate.
		/// </summary>
		public static bool IsConfOnlyRate(int pRateNameID)
		{
			if (pRateNameID > 0)
			{
				string whereClause = string.Empty;
				whereClause = string.Concat("WHERE RateNameID = ", pRateNameID, " AND ProductTypeID NOT IN (SELECT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE ProductTypeType = ", 2, ")");
				if (Utils.CountRows("SdMonthRates", whereClause) > 0)
				{
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads the database rather than the cache, so it sees a package flag that the cache does
		/// not yet hold; ID 1 is still true without a query.
		/// </summary>
		public static bool IsPackageFromDB(int pRateNameID)
		{
			if (pRateNameID == 1)
			{
				return true;
			}
			if (pRateNameID <= 0)
			{
				return false;
			}
			string whereClause = string.Empty;
			whereClause = string.Concat("WHERE RateNameID = ", pRateNameID, " AND IsPackage=", DatabaseHandler.SQLBoolean(true));
			if (Utils.CountRows("SdlRateNames", whereClause) > 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Lists non-package month rates other than ID 1. The paired conditions give active rates
		/// when pViewDeleted is false and inactive rates when it is true. Product names are
		/// resolved for each stored product ID.
		/// </summary>
		public static List<ProductsRatesListItemStruct> LoadProductsRatesList(bool pViewDeleted)
		{
			List<ProductsRatesListItemStruct> productsRatesListItemStructs = new List<ProductsRatesListItemStruct>();
			if (SdlCache.RateNames != null)
			{
				ProductsRatesListItemStruct productsRatesListItemStruct = new ProductsRatesListItemStruct();
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					productsRatesListItemStruct = new ProductsRatesListItemStruct();
					if (sdlCache.RateNameID != 1 && !sdlCache.IsPackage && sdlCache.IsMonthRate && (!pViewDeleted || !sdlCache.IsActive) && (pViewDeleted || sdlCache.IsActive))
					{
						productsRatesListItemStruct.RateNameID = sdlCache.RateNameID;
						// The three default flags are compared with the active venue's current
						// defaults, not with anything stored on the rate.
						productsRatesListItemStruct.IsDefaultVenue = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultRateNameID;
						productsRatesListItemStruct.IsDefaultReservation = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultReservationRateNameID;
						productsRatesListItemStruct.IsDefaultConference = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultConferenceRateNameID;
						productsRatesListItemStruct.Name = sdlCache.Name;
						productsRatesListItemStruct.Description = sdlCache.Description;
						productsRatesListItemStruct.ExpiryDate = sdlCache.LastDate;
						productsRatesListItemStruct.Products = new List<string>();
						foreach (int productID in sdlCache.ProductIDs)
						{
							productsRatesListItemStruct.Products.Add(SdhProducts.GetProductName(productID));
						}
						productsRatesListItemStructs.Add(productsRatesListItemStruct);
					}
				}
			}
			return productsRatesListItemStructs;
		}

		/// <summary>
		/// Lists month rates other than ID 1, including packages, using the same active or inactive
		/// choice as the product list. The venue's channel list is fetched once for the whole loop.
		/// </summary>
		public static List<RoomRatesListItemStruct> LoadRoomRatesList(bool pViewDeleted)
		{
			List<RoomRatesListItemStruct> roomRatesListItemStructs = new List<RoomRatesListItemStruct>();
			if (SdlCache.RateNames != null)
			{
				RoomRatesListItemStruct roomRatesListItemStruct = new RoomRatesListItemStruct();
				List<string> rateChannels = new List<string>();
				try
				{
					string[] venueRateChannels = null;
					if (SdlCache.PMS2WEB.GetVenueRateChannels(SdlCache.ActiveVenue.VenueID, out venueRateChannels))
					{
						rateChannels = venueRateChannels.ToList<string>();
					}
				}
				catch (Exception exception)
				{
					// If the channel call fails, the error is logged and the list stays empty, so
					// every rate gets an empty Channels list and the page still loads.
					Utils.WriteLog(exception, Utils.LogType.PhoneStationService);
				}
				foreach (SdhRateName sdlCache in SdlCache.RateNames)
				{
					roomRatesListItemStruct = new RoomRatesListItemStruct();
					if (sdlCache.RateNameID == 1 || !sdlCache.IsMonthRate || pViewDeleted && sdlCache.IsActive || !pViewDeleted && !sdlCache.IsActive)
					{
						continue;
					}
					roomRatesListItemStruct.RateNameID = sdlCache.RateNameID;
					roomRatesListItemStruct.IsDefaultVenue = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultRateNameID;
					roomRatesListItemStruct.IsDefaultReservation = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultReservationRateNameID;
					roomRatesListItemStruct.IsDefaultConference = sdlCache.RateNameID == SdlCache.ActiveVenue.DefaultConferenceRateNameID;
					roomRatesListItemStruct.Name = sdlCache.Name;
					roomRatesListItemStruct.Description = sdlCache.Description;
					roomRatesListItemStruct.ExpiryDate = sdlCache.LastDate;
					roomRatesListItemStruct.RoomTypes = new List<string>();
					if (sdlCache.ProductTypeIDs.Count > 0)
					{
						foreach (int productTypeID in sdlCache.ProductTypeIDs)
						{
							roomRatesListItemStruct.RoomTypes.Add(SdhProductTypes.getName(productTypeID));
						}
					}
					roomRatesListItemStruct.Extras = new List<string>();
					// Product names are listed as extras only for package rates.
					if (sdlCache.IsPackage && sdlCache.ProductIDs.Count > 0)
					{
						foreach (int productID in sdlCache.ProductIDs)
						{
							roomRatesListItemStruct.Extras.Add(SdhProducts.GetProductName(productID));
						}
					}
					roomRatesListItemStruct.Channels = SdhRateNames.getChannelsForRate(rateChannels, sdlCache);
					roomRatesListItemStruct.LinkedRateID = sdlCache.LinkedRateID;
					roomRatesListItemStruct.RateRule = "";
					roomRatesListItemStruct.LinkedRateName = "";
					// The rule text and the linked name are filled only when both the linked rate
					// ID and the rule ID are positive. The linked name is "" when that rate is not
					// in the cache.
					if (roomRatesListItemStruct.LinkedRateID > 0 && sdlCache.LinkedWithRuleID > 0)
					{
						LinkedRateRule linkedRateRule = new LinkedRateRule(sdlCache.LinkedWithRuleID);
						roomRatesListItemStruct.RateRule = linkedRateRule.GetRuleDisplayString();
						roomRatesListItemStruct.LinkedRateName = SdlCache.RateNames.FirstOrDefault<SdhRateName>((SdhRateName r) => r.RateNameID == sdlCache.LinkedRateID)?.Name ?? "";
					}
					roomRatesListItemStruct.IsPackage = sdlCache.IsPackage;
					roomRatesListItemStructs.Add(roomRatesListItemStruct);
				}
			}
			return roomRatesListItemStructs;
		}

		/// <summary>
		/// Queries the database each time, not the cache, and returns active, non-conference-only
		/// rates linked to the given parent.
		/// </summary>
		internal static List<SdhRateName> LoadChildMonthRates(int pParentRateNameID)
		{
			return SdhRateNames.LoadAll(true, pParentRateNameID);
		}

		/// <summary>
		/// Each channel entry reads "rateID-channel,channel". For rate 12, the entry "12-A, B"
		/// gives ["A", " B"], because the pieces are not trimmed one by one. A later matching entry
		/// replaces an earlier one, and text after a second '-' is ignored.
		/// </summary>
		private static List<string> getChannelsForRate(List<string> pChannelRates, SdhRateName pRateName)
		{
			List<string> channels = new List<string>();
			try
			{
				if (pChannelRates != null && pChannelRates.Count > 0)
				{
					for (int i = 0; i < pChannelRates.Count; i++)
					{
						string[] parts = pChannelRates[i].Split(new char[] { '-' });
						if (parts != null && parts.Length > 1)
						{
							int rateNameID = 0;
							string str = parts[1] == null ? "" : parts[1].Trim();
							if (!string.IsNullOrEmpty(str) && int.TryParse(parts[0], out rateNameID) && rateNameID > 0 && pRateName.RateNameID == rateNameID)
							{
								channels = ((IEnumerable<string>)str.Split(new char[] { ',' })).ToList<string>();
							}
						}
					}
				}
			}
			catch (Exception exception)
			{
				// Parse errors are logged and whatever was gathered so far is returned, so a bad
				// entry never fails the list.
				Utils.WriteLog(exception, Utils.LogType.General);
			}
			return channels;
		}

		/// <summary>
		/// The response starts as a success and is switched to a failure with a message only on the
		/// refusals below. If the ID is not cached, nothing changes and success is still returned.
		/// Save's result only decides whether the activity is logged.
		/// </summary>
		public static ResponseStruct SetIsActive(int pRateNameID, bool pIsActive, int pActiveUserID)
		{
			ResponseStruct response = new ResponseStruct()
			{
				ID = pRateNameID,
				Result = true,
				CaptionText = string.Empty,
				MessageText = string.Empty
			};
			if (pRateNameID <= 0)
			{
				response.Result = false;
				response.CaptionText = SdlResources.getValue("strRate");
				response.MessageText = SdlResources.getValue("strHighRate");
				return response;
			}
			// The channel-link check runs only when the PMS2WEB host can be reached; if it cannot,
			// deactivation goes ahead without that check.
			if (Utils.CanConnectToHost(SdlCache.PMS2WEB.Url))
			{
				try
				{
					if (!pIsActive && SdlCache.PMS2WEB.IsRateLinkedToChannel(SdlCache.ActiveVenue.VenueID, -1, pRateNameID))
					{
						response.Result = false;
						response.CaptionText = SdlResources.getValue("strRate");
						response.MessageText = "This Rate has been uploaded, you cannot deactivate this rate.";
						return response;
					}
				}
				catch (Exception exception)
				{
					Utils.WriteLog(exception, Utils.LogType.PhoneStationService);
					response.Result = false;
					response.CaptionText = SdlResources.getValue("strRate");
					response.MessageText = "Could not check if rate is linked to channel, please try again later.";
					return response;
				}
			}
			if (SdlCache.RateNames != null)
			{
				for (int i = 0; i < SdlCache.RateNames.Count; i++)
				{
					if (SdlCache.RateNames[i].RateNameID == pRateNameID)
					{
						// None of the venue's three default rates can be deactivated, though they
						// can be activated.
						if ((SdlCache.ActiveVenue.DefaultRateNameID == pRateNameID || SdlCache.ActiveVenue.DefaultReservationRateNameID == pRateNameID || SdlCache.ActiveVenue.DefaultConferenceRateNameID == pRateNameID) && !pIsActive)
						{
							response.Result = false;
							response.CaptionText = SdlResources.getValue("strRate");
							response.MessageText = SdlResources.getValue("strDADefRate");
							return response;
						}
						// The cached entry is changed in place before Save, so the cache holds the
						// new state whatever Save returns. Deactivating a rate also clears its
						// link to a parent rate and rule.
						SdlCache.RateNames[i].IsActive = pIsActive;
						if (!pIsActive)
						{
							SdlCache.RateNames[i].LinkedRateID = -1;
							SdlCache.RateNames[i].LinkedWithRuleID = -1;
						}
						SdhRateName item = SdlCache.RateNames[i];
						if (item.Save() && pActiveUserID > 0)
						{
							if (!pIsActive)
							{
								SdlActivityLog.AddActivity(string.Concat("User deactivated rate '", item.Name, "'"), ActivityCategory.Rates, pRateNameID, pActiveUserID);
							}
							else
							{
								SdlActivityLog.AddActivity(string.Concat("User activated rate '", item.Name, "'"), ActivityCategory.Rates, pRateNameID, pActiveUserID);
							}
						}
						SdlCache.RateNames[i] = item;
						break;
					}
				}
			}
			return response;
		}

		/// <summary>
		/// Takes the rule ID from the cache, deletes that rule, and only then clears both link
		/// columns in the database. The cached entry keeps its old link values. The method returns
		/// true only when the update changed at least one row.
		/// </summary>
		public static bool UnLinkRate(int pRateNameID)
		{
			bool unlinked = false;
			SdhRateName sdhRateName = SdhRateNames.LoadRateName(pRateNameID);
			if (sdhRateName == null)
			{
				return false;
			}
			if (LinkedRateRule.Delete(sdhRateName.LinkedWithRuleID))
			{
				try
				{
					string sql = string.Concat("UPDATE SdlRateNames SET  LinkedRateID=", Utils.SQLSetIdStr(-1), ", LinkedWithRuleID=", Utils.SQLSetIdStr(-1), " WHERE RateNameID=", pRateNameID);
					using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
					{
						databaseHandler.CreateCommand(sql, null);
						unlinked = databaseHandler.ExecuteNonQuery() > 0;
					}
				}
				catch (Exception exception)
				{
					Utils.WriteLog(exception, Utils.LogType.General);
					// Database errors are logged and then rethrown with the cause attached, so
					// callers still see the failure.
					throw new Exception(string.Concat("Error UnLinking Rate. ", exception.Message), exception);
				}
			}
			return unlinked;
		}

		/// <summary>
		/// Queries the database, not the cache, so it reflects links made or removed since the
		/// cache was loaded; it is limited to the active venue.
		/// </summary>
		public static bool HasLinkedRateID(int pRateNameID)
		{
			try
			{
				string sql = string.Concat("SELECT RateNameID FROM SdlRateNames WITH (NOLOCK) WHERE VenueID=", SdlCache.ActiveVenue.VenueID, " AND (LinkedRateID IS NOT NULL AND LinkedRateID > 0) AND RateNameID=", pRateNameID);
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					databaseHandler.CreateCommand(sql, null);
					using (DbDataReader dataReader = databaseHandler.ExecuteReader())
					{
						return dataReader.HasRows;
					}
				}
			}
			catch (Exception exception)
			{
				Utils.WriteLog(exception, Utils.LogType.General);
				throw new Exception("Could not Check if rate name is linked !", exception);
			}
		}

		/// <summary>
		/// Returns -1 when the rate has no positive link or does not belong to the active venue.
		/// </summary>
		public static int GetLinkedRateID(int pRateNameID)
		{
			int linkedRateID = -1;
			try
			{
				string sql = string.Concat("SELECT LinkedRateID FROM SdlRateNames WITH (NOLOCK) WHERE VenueID=", SdlCache.ActiveVenue.VenueID, " AND (LinkedRateID IS NOT NULL AND LinkedRateID > 0) AND RateNameID=", pRateNameID);
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					databaseHandler.CreateCommand(sql, null);
					using (DbDataReader dataReader = databaseHandler.ExecuteReader())
					{
						if (dataReader.Read())
						{
							linkedRateID = databaseHandler.SQLGetId(dataReader, 0);
						}
					}
				}
			}
			catch (Exception exception)
			{
				Utils.WriteLog(exception, Utils.LogType.General);
				throw new Exception("Could not Check if rate name is linked !", exception);
			}
			return linkedRateID;
		}

		/// <summary>
		/// Counts rates of the active venue with this exact name, inactive ones included; how case
		/// is compared depends on the database collation. On error it returns true, so a failed
		/// check is treated as a duplicate name.
		/// </summary>
		public static bool NameExists(string pName)
		{
			bool exists = false;
			try
			{
				string sql = string.Concat("SELECT COUNT(R.RateNameID) FROM SdlRateNames AS R WITH (NOLOCK) WHERE R.VenueID=", SdlCache.ActiveVenue.VenueID, " AND R.Name=@Name");
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					databaseHandler.CreateCommand(sql, null);
					databaseHandler.AddParameter("@Name", DbType.String, pName, ParameterDirection.Input);
					using (IDataReader dataReader = databaseHandler.ExecuteReader())
					{
						if (dataReader.Read())
						{
							exists = dataReader.GetInt32(0) > 0;
						}
					}
				}
			}
			catch (Exception exception)
			{
				Utils.WriteLog(exception, Utils.LogType.General);
				exists = true;
			}
			return exists;
		}

		/// <summary>
		/// Returns false when the rate is not found or when the query fails; the error is logged,
		/// not thrown.
		/// </summary>
		internal static bool IsChargeMonthlyRate(int pRateNameID)
		{
			bool isChargeMonthly = false;
			try
			{
				string sql = string.Concat("SELECT IsChargeMonthlyRate FROM SdlRateNames AS R WITH (NOLOCK) WHERE R.VenueID=", SdlCache.ActiveVenue.VenueID, " AND R.RateNameID=@RateNameID");
				using (IDatabase databaseHandler = DatabaseHandler.GetDatabaseHandler())
				{
					databaseHandler.CreateCommand(sql, null);
					databaseHandler.AddParameter("@RateNameID", DbType.Int32, pRateNameID, ParameterDirection.Input);
					using (IDataReader dataReader = databaseHandler.ExecuteReader())
					{
						if (dataReader.Read())
						{
							isChargeMonthly = dataReader.GetBoolean(0);
						}
					}
				}
			}
			catch (Exception exception)
			{
				Utils.WriteLog(exception, Utils.LogType.General);
				return false;
			}
			return isChargeMonthly;
		}
	}
}
