/*
 * Holds one support area (name, currency and last save time) and moves it to and from the
 * SupportAreas table. The constructor loads by ID or resets to defaults; save decides between
 * INSERT and UPDATE by checking whether the row exists, takes a new ID from Sequence when the
 * object has none, then calls SupportAreas.loadAll after the statement runs.
 */
using System;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable]
	public class SupportArea
	{
		//--------------------------------------------------------------------------
		private int mSupportAreaID;
		private string mName;
		/// <summary>
		/// Starts at MinValue, so it stays MinValue until a row is loaded; save writes the current
		/// time to the database without changing this field.
		/// </summary>
		private DateTime mDateSaved = System.DateTime.MinValue;
		private string mCurrency;

		//--------------------------------------------------------------------------
		public int SupportAreaID
		{
			get
			{
				return mSupportAreaID;
			}
			set
			{
				mSupportAreaID = value;
			}
		}
		//.....................................................................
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
		//.....................................................................
		public DateTime DateSaved
		{
			get
			{
				return mDateSaved;
			}
			set
			{
				mDateSaved = value;
			}
		}
		//.....................................................................
		public string Currency
		{
			get
			{
				return mCurrency;
			}
			set
			{
				mCurrency = value;
			}
		}

		//--------------------------------------------------------------------------
		public SupportArea(int pSupportAreaID)
		{
			// IDs of zero or less give a blank area with ID -1; a positive ID that has no row
			// leaves the fields at their type defaults, ID 0 and null strings, since initialise is
			// not called on that path.
			if (pSupportAreaID <= 0)
			{
				initialise();
			}
			else
			{
				load(pSupportAreaID);
			}
		}

		//--------------------------------------------------------------------------
		public void initialise()
		{
			mSupportAreaID = -1;
			mName = "";
			mDateSaved = System.DateTime.MinValue;
            mCurrency = "";
		}

		//--------------------------------------------------------------------------
		public void load(int pSupportAreaID)
		{
			OleDbDataReader mReader;
            OleDbConnection mConnection = DBCommands.newConnection();

			// Non-positive IDs return without touching the fields.
			if (pSupportAreaID <= 0)
				return;
			try
			{
				mConnection.Open();
				OleDbCommand mCmd = new OleDbCommand("SELECT Name,DateSaved,Currency FROM SupportAreas WHERE SupportAreaID="+pSupportAreaID.ToString(), mConnection);
				mReader = mCmd.ExecuteReader();
				// No matching row leaves every field as it was.
				if (mReader.Read())
				{
					mSupportAreaID = pSupportAreaID;
					mName = DBCommands.SQLGetString(mReader, 0);
					mDateSaved = mReader.GetDateTime(1);
                    mCurrency = DBCommands.SQLGetString(mReader, 2);
				}
				mReader.Close();
				mConnection.Close();
			}
			catch (Exception E)
			{
				mConnection.Close();
				DBCommands.WriteLog(E, -1);
				throw new Exception("Could not load Area from DataBase", E);
			}
		}

		//--------------------------------------------------------------------------
		public bool save()
		{
			bool result=false;
			string sqlStr;
			OleDbConnection mConnection = DBCommands.newConnection();

			try
			{
				// The row count decides INSERT or UPDATE, so a positive ID with no row is inserted
				// under that same ID.
				if (DBCommands.countRows("SupportAreas", "WHERE SupportAreaID="+mSupportAreaID.ToString()) <= 0)
				{
					if (mSupportAreaID <= 0)
					{
						// Only an ID of zero or less takes a new number from the "SupportAreas"
						// sequence, and it is stored back on the object.
						mSupportAreaID = Sequence.getNextValue("SupportAreas");
					}
                    sqlStr = "INSERT INTO SupportAreas (SupportAreaID,Name,DateSaved,Currency) VALUES (" + mSupportAreaID.ToString() + "," + DBCommands.SQLSetString(mName, false) + ",?," + DBCommands.SQLSetString(mCurrency, false) + ")";
				}
				else
				{
					sqlStr = "UPDATE SupportAreas SET " + 
                            " Name=" + DBCommands.SQLSetString(mName, false) + 
		                    ",DateSaved=?,Currency=" + DBCommands.SQLSetString(mCurrency, false) + " WHERE SupportAreaID=" + mSupportAreaID.ToString();
				}

				mConnection.Open();
				OleDbCommand mCmd = new OleDbCommand(sqlStr, mConnection);

                // Both statements hold exactly one ? placeholder, for DateSaved, so this single
                // parameter covers either case.
                mCmd.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
				// True only when exactly one row was affected.
				result = (mCmd.ExecuteNonQuery() == 1);
				mConnection.Close();
				// Runs only after the statement succeeds; any exception skips it, is logged with
				// ID -1 and is rethrown as "Could not save Area".
				SupportAreas.loadAll();
			}
			catch (Exception E)
			{
				mConnection.Close();
				DBCommands.WriteLog(E, -1);
				throw new Exception("Could not save Area", E);
			}
			return result;
		}
	}
}
