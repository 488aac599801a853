/*
 * Looks up meal categories in the shared list held by SdlCache.MealCategories and loads that list
 * from the SdlMealCategory table. LoadAll reads every row, sorted by description, into new
 * SdlMealCategory objects. GetMealCategory first queries the product's category ID from
 * SdlProducts, then scans the cached list for an active match. Both lookups depend on the cache
 * having been filled beforehand; while it is null they return "" or null.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data.Common;
using System.Collections.Generic;


namespace BelraBex
{
	public class SdlMealCategories
	{
		public SdlMealCategories()
		{   }

		/// <summary>
		/// Returns "" when the cache is null, the ID is zero or negative, or no entry matches;
		/// unlike GetMealCategory it also finds inactive categories.
		/// </summary>
		public static string GetMealDescription(int mealCategoryID)
		{
			if ((SdlCache.MealCategories != null)&&(mealCategoryID > 0))
			{
				foreach (SdlMealCategory category in SdlCache.MealCategories)
				{
					if (mealCategoryID ==category.MealCategoryID)
					{
						return category.Description;
					}
				}
			}
			return "";
		}

		public static List<SdlMealCategory> LoadAll()
		{
			String Querry;
			List<SdlMealCategory> pMealCategoryList = new List<SdlMealCategory>();
			try
			{

				Querry = "SELECT MealCategoryID,Description,IsActive,ChargeOnArrival FROM SdlMealCategory ORDER BY Description";

				
				using (var pDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					pDB.CreateCommand(Querry, null);
					using (var pReader = pDB.ExecuteReader())
					{
						while (pReader.Read())
						{
							SdlMealCategory MealCategory = new SdlMealCategory();
							MealCategory.MealCategoryID = pDB.SQLGetId(pReader, 0);
							// Only Description is checked for NULL; the two flag columns are read
							// as booleans directly.
							MealCategory.Description = pReader.IsDBNull(1) ? "" : pReader.GetString(1);
							MealCategory.IsActive = pReader.GetBoolean(2);
							MealCategory.ChargeOnArrival = pReader.GetBoolean(3);
							pMealCategoryList.Add(MealCategory);

						}
					}
				}
				
			}
			catch (Exception e)
			{
				// Any database or read failure is rethrown wrapped, so callers never get a partly
				// filled list.
				throw new Exception("Could not load Meal Category's", e);
			}
			return pMealCategoryList;
		}
		/// <summary>
		/// Takes a product ID, not a category ID, and queries the database on every call; an
		/// inactive category gives null just as a missing one does.
		/// </summary>
		public static SdlMealCategory GetMealCategory(int pProductID)
		{
			if (SdlCache.MealCategories != null)
			{

				int mealCategoryId = GetMealCategoryID(pProductID);

				if (mealCategoryId > 0)
				{
					foreach (SdlMealCategory category in SdlCache.MealCategories)
					{
						if ((category.IsActive) && (category.MealCategoryID == mealCategoryId))
						{
							return category;
						}
					}
				}
			}

			return null;
		}

		public static int GetMealCategoryID(int pProductID)
		{
			// Stays -1 when the product has no row, which GetMealCategory treats as not found.
			int MealCategoryID = -1;
			String Querry=string.Empty;

			Querry = "SELECT MealCategoryID FROM SdlProducts (NOLOCK) WHERE ProductID=" + pProductID.ToString();
			try
			{
				using (var pDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					pDB.CreateCommand(Querry, null);

					using (DbDataReader pReader = pDB.ExecuteReader())
					{
						// Only the first row is used if several come back.
						if (pReader.HasRows)
							if (pReader.Read())
							{
								MealCategoryID = pDB.SQLGetId(pReader, 0);
							}
					}
				}
				
			}
			catch (Exception e)
			{
				throw new Exception("Could not Get meal category ID", e);
			}
			return MealCategoryID;
		}
	}
}
