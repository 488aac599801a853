/*
 * Holds named SQL fragments in two dialects, MSSQL and Access, and returns the one that matches
 * the global Enums.GarletorDB setting, and reads every positive venue id from the SdVenues table.
 * Both the indexer and the query text depend on that setting, so it must be set before either is
 * used. Each id read becomes one SdlVenueInfo in the returned list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;

using DatabaseHandlers;


namespace BelraBex
{
	//----------------------------------------------------------------------
	public class GarletorSyntaxEntry
	{
		private string mSQL;
		private string mAccess;

		public GarletorSyntaxEntry(string sql, string access)
		{
			mSQL	= sql;
			mAccess	= access;
		}
		public GarletorSyntaxEntry()
		{}
		//------
		public string SQL
		{
			get {return mSQL;}
			set {mSQL = value;}
		}
		public string Access
		{
			get {return mAccess;}
			set {mAccess = value;}
		}
	}

	//----------------------------------------------------------------------
	public class GarletorSyntax
	{
		/// <summary>
		/// Keyed by fragment name. Hashtable.Add throws on a duplicate key, so adding "Today" again
		/// after construction fails.
		/// </summary>
		private Hashtable mValues;

		public GarletorSyntax()
		{
			mValues = new Hashtable();
            Add("Today", "GETDATE()", "NOW()");			
		}
		//------
		public void Add(string name, string MSSqlSyntax, string AccessSyntax)
		{
			 mValues.Add(name, new GarletorSyntaxEntry(MSSqlSyntax, AccessSyntax));
		}
		//------
		public string this [string name]
		{
			get
			{
                // An unknown name gives a null entry, so reading .SQL or .Access throws
                // NullReferenceException. A dialect other than the two handled falls through to
                // the ArgumentException.
                switch (Enums.GarletorDB)
				{
                    case Enums.GarletorDBName.MSSQL:  return ((GarletorSyntaxEntry)mValues[name]).SQL;
                    case Enums.GarletorDBName.Access: return ((GarletorSyntaxEntry)mValues[name]).Access;
				}

				throw new ArgumentException();
			}
		}
	}

	//----------------------------------------------------------------------
	public class SdlVenues
	{
		public SdlVenues()
		{}
		//-------

		//-----------------
		public static List<SdlVenueInfo> LoadAll ()
		{
			string					sql;
			List<SdlVenueInfo>		lV;

			lV = new List<SdlVenueInfo>();

			try
			{
			    // WITH (NOLOCK) is SQL Server syntax, so it is only added for the MSSQL dialect;
			    // VenueID>0 leaves out rows with a zero or negative id.
			    sql = "SELECT VenueID FROM SdVenues" + (Enums.GarletorDB == Enums.GarletorDBName.MSSQL ? " WITH (NOLOCK)" : "") + " WHERE VenueID>0";

				using (DatabaseInterface.IDatabase db = DatabaseHandler.GetDatabaseHandler (""))
				{
 					db.CreateCommand (sql, (DbTransaction)null);
					using (DbDataReader dr = db.ExecuteReader ())
					{
						while (dr.Read ())
						{
							// Only column 0, the VenueID, is read, giving one SdlVenueInfo per
							// row.
							lV.Add (new SdlVenueInfo (db.SQLGetId (dr, 0)));
						}
					}
				}
			}
			catch (Exception e)
			{
                // The error is logged and then rethrown wrapped, so the caller never receives a
                // partially filled list.
                SBase.Utils.WriteLog(e, SBase.Utils.LogType.Both);
                throw new Exception(@"GarletorVenue : Error in Venues table, could not read all Venues' details...", e);
            }
			return lV;
		}
	}
}
