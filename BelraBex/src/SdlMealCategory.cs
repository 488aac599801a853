/*
 * Holds one meal category row, with its ID, description and the active and charge-on-arrival
 * flags. A new instance has ID -1, which Save reads as not yet stored. Save builds an insert or an
 * update, runs it, and then reloads SdlCache.MealCategories through SdlMealCategories.LoadAll so
 * that later lookups see the change.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data.Common;

namespace BelraBex
{
	public class SdlMealCategory
	{
		private int mMealCategoryID;
		private bool mIsActive;
		private bool mChargeOnArrival;
		private String mDescription;

		#region Getters and Setters
		public int MealCategoryID
		{
			set
			{
				this.mMealCategoryID = value;
			}
			get
			{
				return this.mMealCategoryID;
			}
		}
		public bool IsActive
		{
			set
			{
				this.mIsActive = value;
			}
			get
			{
				return this.mIsActive;
			}
		}
		public String Description
		{
			set
			{
				this.mDescription = value;
			}
			get
			{
				return this.mDescription;
			}
		}
		public bool ChargeOnArrival
		{
			set
			{
				this.mChargeOnArrival = value;
			}
			get
			{
				return this.mChargeOnArrival;
			}
		}
		#endregion
		public SdlMealCategory()
		{
			 mMealCategoryID = -1;
			 mIsActive = true;
			 mChargeOnArrival = true;
			 mDescription = "";
		}

		public bool Save()
		{
			String pQuerry = null;
			// Single quotes are doubled so the text fits inside the SQL string literal, for
			// example "Chef's" becomes "Chef''s".
			String pDescription = (mDescription ?? "").Replace("'", "''");
			bool pIsNew = mMealCategoryID == -1;

			if (pIsNew)
			{
				// The ID is taken before the insert runs; if the insert fails the ID is set back
				// to -1 so a later Save inserts again.
				mMealCategoryID = SdlSequence.GetNextValue("SdlMealCategory");

				// A new row is always written as active, whatever IsActive holds; the update path
				// writes mIsActive.
				pQuerry =
					"INSERT INTO SdlMealCategory " +
					"(MealCategoryID,Description,IsActive,ChargeOnArrival)"+
					" VALUES (" +
					SBase.Utils.SQLSetIdStr(mMealCategoryID)		 		  	 + ",'" +
					pDescription +	
					"'," +
		            DatabaseHandler.SQLBoolean(true)		 		  	+ "," + 
					DatabaseHandler.SQLBoolean(mChargeOnArrival) + ")";

			}
			else
			{

				pQuerry = "UPDATE SdlMealCategory SET Description ='" + pDescription 
				            + "' ,IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + 
					        " ,ChargeOnArrival=" + DatabaseHandler.SQLBoolean(mChargeOnArrival) + 
					        " WHERE MealCategoryID =" + mMealCategoryID.ToString();

			}

			try
			{
				using (var pDB = DatabaseHandler.GetDatabaseHandler(""))
				{
					pDB.CreateCommand(pQuerry, null);
					pDB.ExecuteNonQuery();
				}
					 
				
			}
			catch (Exception e)
			{
				// The message is built before the ID is reset, so it names the ID that was tried.
				String pMessage = "Could not save Meal Category " + mMealCategoryID.ToString();
				if (pIsNew) mMealCategoryID = -1;
				throw new Exception(pMessage, e);
			}
			
			// reload the cache
			SdlCache.MealCategories = SdlMealCategories.LoadAll();

			// Failures throw rather than return false, so a returned value is always true.
			return true;
		}

	}
}
