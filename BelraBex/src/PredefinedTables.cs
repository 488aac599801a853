/*
 * Reads and writes rows of the [Pre-Defined Tables] table. PredefinedTables.LoadAll returns every
 * row, active or not, as PredefinedTable objects. PredefinedTable.Save inserts or updates one row
 * and then reloads the whole list into SdlCache.PredefinedTables.
 */
using System;
using System.Collections.Generic;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
	public class PredefinedTables
	{
		public static List<PredefinedTable> LoadAll()
		{
            //Init
			string sql;

            //Output
			List<PredefinedTable> pTables = new List<PredefinedTable>();

			try 
			{
				sql = "SELECT TableID,Name,IsActive FROM [Pre-Defined Tables]";
				using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
				{
					dbh.CreateCommand(sql);
					using (System.Data.Common.DbDataReader dr = dbh.ExecuteReader())
					{
						while (dr.Read())
						{
							PredefinedTable pTable = new PredefinedTable();
							// These indexes follow the column order of the SELECT above.
							pTable.TableID = dbh.SQLGetId(dr, 0);
							pTable.Name = dbh.SQLGetString(dr, 1);
							pTable.IsActive = Convert.ToBoolean(dr[2]);
							pTables.Add(pTable);
						}
					}
				}
			}
			catch (Exception exc1) 
			{
				// Any failure becomes a new exception with the original as its inner exception,
				// and callers get no partial list.
				throw new Exception("Could not load the Tables!", exc1);
			}

			return pTables;
		 }	
	}

	public class PredefinedTable
	{
		#region variable declaration

		private int mTableID = -1;
		public int TableID
		{
			get
			{
				return mTableID;
			}
			set
			{
				mTableID = value;
			}
		}

		private string mName = "";
		public string Name
		{
			get
			{
				return mName;
			}
			set
			{
				mName = value;
			}
		}

		private bool mIsActive = true;
		public bool IsActive
		{
			get
			{
				return mIsActive;
			}
			set
			{
				mIsActive = value;
			}
		}
		#endregion
		#region Constructors
		public PredefinedTable()
		{
			mName = "";
			mTableID = -1;
			mIsActive = true;
		}
		#endregion

		public bool Save()
		{
			bool success = false;
			string	sql;
			// A TableID of zero or less means a new row; the next sequence value is stored on the
			// object before the insert runs, so the object carries that ID from here on.
			if (mTableID <= 0) 
			{
				mTableID = SdlSequence.GetNextValue("[Pre-Defined Tables]");
				sql = "INSERT INTO [Pre-Defined Tables] ( TableID,Name,IsActive) "
                        + "VALUES (" + Utils.SQLSetIdStr(mTableID) + "," + Utils.SQLString(mName, false) + "," + DatabaseHandler.SQLBoolean(mIsActive) + ")";
			}
			else
			{
					// The update writes all three columns, keyed by the current TableID.
					sql = "UPDATE [Pre-Defined Tables] SET "
                        + "TableID=" + Utils.SQLSetIdStr(mTableID) 
                        + ",Name=" + Utils.SQLString(mName, false)
                        + ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive)
                        + " WHERE TableID=" + mTableID.ToString();
			}

			try 
			{
				using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
				{
					dbh.CreateCommand(sql);
					success = dbh.ExecuteNonQuery() > 0;
				}
			}
			catch (Exception exc1) 
			{
				// Here the original exception is appended to the message text instead of being
				// kept as the inner exception.
				throw new Exception("Error saving Table" + exc1);
			}

			// The cache is reloaded only when no exception was thrown, even when no row was
			// affected.
			SdlCache.PredefinedTables = PredefinedTables.LoadAll();
			return success;
		}			
	}
}
