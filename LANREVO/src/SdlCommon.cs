/*
 * Holds a restaurant record keyed by venue and channel property, and moves it to and from the
 * SdlRestaurants table. It also installs a process-wide certificate check for outgoing
 * connections. SdlRestaurant.load selects columns in the same order as the Restaurants enum, so
 * each enum value serves as the reader ordinal of its column. save looks for an existing row with
 * the same venue and channel property, then either updates that row or inserts a new one under the
 * next RestaurantID. Both methods open their own connection through SdlDB, log any failure through
 * SdlDB.WriteLog and rethrow it wrapped in a new Exception.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
	public static class SSLValidator
	{
		
		/// <summary>
		/// Accepts a server certificate only when the platform's own checks found no policy error;
		/// a name mismatch, a chain error or a missing certificate each make it return false, so
		/// the connection fails.
		/// </summary>
		private static bool OnValidateCertificate(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain,  System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}
		public static void OverrideValidation()
		{
			// Replaces any callback already set on ServicePointManager, and affects only
			// certificate validations done after this call.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = OnValidateCertificate;
			// With this set, requests that carry a body send an Expect: 100-continue header and
			// wait for the server's interim reply before sending the body.
			System.Net.ServicePointManager.Expect100Continue = true;
		}
	}

	/// <summary>
	/// Marked serializable so instances, including the cuisine list, can be serialized field by
	/// field.
	/// </summary>
	[Serializable()]
	public class SdlRestaurant

	{
		/// <summary>
		/// A value of -1 means no venue; load and save both treat any value at or below zero as
		/// missing.
		/// </summary>
		private int mVenueID = -1;
		/// <summary>
		/// The cuisines are held as strings here and stored in the table as one comma-separated
		/// column. save casts each element to string in its foreach, so a non-string element throws
		/// InvalidCastException there.
		/// </summary>
		private System.Collections.ArrayList mCuisinesProvided = new System.Collections.ArrayList();
		/// <summary>
		/// Stays -1 until load reads a row; save overwrites it in every run that passes its checks.
		/// </summary>
		private int mRestaurantID = -1;
		private string mName = "";
		private bool mOffersBreakfast = false;
		private bool mOffersDinner = false;
		/// <summary>
		/// Hours are kept as opaque strings and are never parsed or checked here.
		/// </summary>
		private string mMonHoursFrom = "";
		private string mMonHoursTo = "";
		private string mTueHoursFrom = "";
		private string mTueHoursTo = "";
		private string mWedHoursFrom = "";
		private string mWedHoursTo = "";
		private string mThurHoursFrom = "";
		private string mThurHoursTo = "";
		private string mFriHoursFrom = "";
		private string mFriHoursTo = "";
		private string mSatHoursFrom = "";
		private string mSatHoursTo = "";
		private string mSunHoursFrom = "";
		private string mSunHoursTo = "";

		/// <summary>
		/// Zero or a negative value means no channel property, and both queries then match rows
		/// with ChannelPropertyID IS NULL.
		/// </summary>
		public int ChannelPropertyID { get; set; }

		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}

		/// <summary>
		/// The setter swaps in the caller's list itself; a null list makes save's foreach throw
		/// NullReferenceException.
		/// </summary>
		public System.Collections.ArrayList CuisinesProvided
		{
			get { return mCuisinesProvided; }
			set { mCuisinesProvided = value; }
		}

		public int RestaurantID
		{
			get { return mRestaurantID; }
			set { mRestaurantID = value; }
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public bool OffersBreakfast
		{
			get { return mOffersBreakfast; }
			set { mOffersBreakfast = value; }
		}

		public bool OffersDinner
		{
			get { return mOffersDinner; }
			set { mOffersDinner = value; }
		}

		public string MonHoursFrom
		{
			get { return mMonHoursFrom; }
			set { mMonHoursFrom = value; }
		}

		public string MonHoursTo
		{
			get { return mMonHoursTo; }
			set { mMonHoursTo = value; }
		}

		public string TueHoursFrom
		{
			get { return mTueHoursFrom; }
			set { mTueHoursFrom = value; }
		}

		public string TueHoursTo
		{
			get { return mTueHoursTo; }
			set { mTueHoursTo = value; }
		}

		public string WedHoursFrom
		{
			get { return mWedHoursFrom; }
			set { mWedHoursFrom = value; }
		}

		public string WedHoursTo
		{
			get { return mWedHoursTo; }
			set { mWedHoursTo = value; }
		}

		public string ThurHoursFrom
		{
			get { return mThurHoursFrom; }
			set { mThurHoursFrom = value; }
		}

		public string ThurHoursTo
		{
			get { return mThurHoursTo; }
			set { mThurHoursTo = value; }
		}

		public string FriHoursFrom
		{
			get { return mFriHoursFrom; }
			set { mFriHoursFrom = value; }
		}

		public string FriHoursTo
		{
			get { return mFriHoursTo; }
			set { mFriHoursTo = value; }
		}

		public string SatHoursFrom
		{
			get { return mSatHoursFrom; }
			set { mSatHoursFrom = value; }
		}

		public string SatHoursTo
		{
			get { return mSatHoursTo; }
			set { mSatHoursTo = value; }
		}

		public string SunHoursFrom
		{
			get { return mSunHoursFrom; }
			set { mSunHoursFrom = value; }
		}

		public string SunHoursTo
		{
			get { return mSunHoursTo; }
			set { mSunHoursTo = value; }
		}


		public SdlRestaurant()
		{
		}


		/// <summary>
		/// Returns false without touching the database for a venue at or below zero, and false when
		/// no row matches. It returns true after copying the first matching row into this instance.
		/// </summary>
		public bool load(int pVenueID, int pChannelPropertyID)
		{
			if (pVenueID <= 0)
			{
				return false;
			}
			bool retValue = false;
			try
			{
				string stmtText = "SELECT VenueID,RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided,ChannelPropertyID FROM SdlRestaurants (NOLOCK) WHERE VenueID=" + pVenueID.ToString();
				// Example: venue 12 and channel 0 give "WHERE VenueID=12 AND ChannelPropertyID IS
				// NULL"; channel 7 gives "... AND ChannelPropertyID=7".
				stmtText += " AND ChannelPropertyID" + (pChannelPropertyID <= 0 ? " IS NULL" : "=" + pChannelPropertyID.ToString());
				using (SqlConnection conn = SdlDB.newConnection())
				{
					conn.Open();
					using (SqlCommand comm = new SqlCommand(stmtText, conn))
					{
						using (SqlDataReader dR = comm.ExecuteReader())
						{
							// Only the first row is read; any further rows for the same venue and
							// channel are ignored.
							if (dR.Read())
							{
								VenueID = SdlDB.SQLGetId(dR, (int) LANREVO.Restaurants.VenueID);
								RestaurantID = SdlDB.SQLGetId(dR, (int) LANREVO.Restaurants.RestaurantID);
								Name = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.Name);
								// GetBoolean throws on a NULL bit value, which ends up in the
								// catch below and is rethrown wrapped.
								OffersBreakfast = dR.GetBoolean((int) LANREVO.Restaurants.OffersBreakfast);
								OffersDinner = dR.GetBoolean((int) LANREVO.Restaurants.OffersDinner);
								MonHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.MonHoursFrom);
								MonHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.MonHoursTo);
								TueHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.TueHoursFrom);
								TueHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.TueHoursTo);
								WedHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.WedHoursFrom);
								WedHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.WedHoursTo);
								ThurHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.ThurHoursFrom);
								ThurHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.ThurHoursTo);
								FriHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.FriHoursFrom);
								FriHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.FriHoursTo);
								SatHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.SatHoursFrom);
								SatHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.SatHoursTo);
								SunHoursFrom = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.SunHoursFrom);
								SunHoursTo = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.SunHoursTo);
								string temp = "";
								temp = SdlDB.SQLGetString(dR, (int) LANREVO.Restaurants.CuisinesProvided);
								// Split turns "Thai,Sushi" into two entries, while an empty string
								// yields one empty entry. AddRange appends to the current list, so
								// loading twice into one instance accumulates entries.
								mCuisinesProvided.AddRange(temp.Split(','));
								ChannelPropertyID = SdlDB.SQLGetId(dR, (int) LANREVO.Restaurants.ChannelPropertyID);
								retValue = true;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// Logged with venue -1, then rethrown with the original exception as
				// InnerException.
				SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
				throw new System.Exception("SdlRestaurants : Error in Restaurants table, could not load Restaurant", e);
			}
			return retValue;
		}

		/// <summary>
		/// Returns false without database access when the venue or name is missing. Otherwise it
		/// returns true when the INSERT or UPDATE affected at least one row, and it throws on a
		/// database error.
		/// </summary>
		public bool save()
		{
			if (mVenueID <= 0 || string.IsNullOrEmpty(mName))
			{
				return false;
			}

			if (ChannelPropertyID <= 0)
			{
				// Normalising to -1 keeps the IS NULL branch below in step with the value passed
				// as @ChannelPropertyID.
				ChannelPropertyID = -1;
			}
			bool retValue = false;
			try
			{
				// Reset so that an ID left over from load cannot choose the update path; only the
				// lookup below decides.
				mRestaurantID = -1;
				using (SqlConnection conn = SdlDB.newConnection())
				{
					string stmt = string.Empty;
					conn.Open();
					// Uses the same venue and channel matching as load, so a row load can read is
					// the one save updates.
					stmt = "SELECT TOP 1 RestaurantID FROM SdlRestaurants WITH (NOLOCK) WHERE VenueID=" + mVenueID.ToString();
					stmt += " AND ChannelPropertyID" + (ChannelPropertyID <= 0 ? " IS NULL" : "=" + ChannelPropertyID.ToString());
					using (SqlCommand comm = new SqlCommand(stmt, conn))
					{
						using (SqlDataReader dR = comm.ExecuteReader())
						{
							// if this combination already exists.
							if (dR.Read())
							{
								mRestaurantID = SdlDB.SQLGetId(dR, 0);
							}
						}
					}
					// No row exists for this venue and channel, so the new ID is the highest
					// existing RestaurantID plus one. Example: a highest ID of 41 gives 42, and an
					// empty table gives 1.
					if (mRestaurantID <= 0)
					{
						mRestaurantID = 0;
						using (SqlCommand comm = new SqlCommand("SELECT TOP 1 RestaurantID FROM SdlRestaurants WITH (NOLOCK) ORDER BY RestaurantID DESC", conn))
						{
							using (SqlDataReader dR = comm.ExecuteReader())
							{
								if (dR.Read())
								{
									int nC = SdlDB.SQLGetId(dR, 0);
									if (nC > 0)
									{
										mRestaurantID = nC;
									}
								}
							}
						}
						mRestaurantID++;
						stmt = "INSERT INTO SdlRestaurants ( VenueID,RestaurantID,Name,OffersBreakfast,OffersDinner,MonHoursFrom,MonHoursTo,TueHoursFrom,TueHoursTo,WedHoursFrom,WedHoursTo,ThurHoursFrom,ThurHoursTo,FriHoursFrom,FriHoursTo,SatHoursFrom,SatHoursTo,SunHoursFrom,SunHoursTo,CuisinesProvided,ChannelPropertyID ) VALUES ( @VenueID,@RestaurantID,@Name,@OffersBreakfast,@OffersDinner,@MonHoursFrom,@MonHoursTo,@TueHoursFrom,@TueHoursTo,@WedHoursFrom,@WedHoursTo,@ThurHoursFrom,@ThurHoursTo,@FriHoursFrom,@FriHoursTo,@SatHoursFrom,@SatHoursTo,@SunHoursFrom,@SunHoursTo,@CuisinesProvided,@ChannelPropertyID)";
					}
					else
					{
						// The row is found by venue and channel. RestaurantID is written back with
						// the value just read, so it stays the same, and ChannelPropertyID is not
						// in the SET list.
						stmt = "UPDATE SdlRestaurants SET RestaurantID=@RestaurantID,Name=@Name,OffersBreakfast=@OffersBreakfast,OffersDinner=@OffersDinner,MonHoursFrom=@MonHoursFrom,MonHoursTo=@MonHoursTo,TueHoursFrom=@TueHoursFrom,TueHoursTo=@TueHoursTo,WedHoursFrom=@WedHoursFrom,WedHoursTo=@WedHoursTo,ThurHoursFrom=@ThurHoursFrom,ThurHoursTo=@ThurHoursTo,FriHoursFrom=@FriHoursFrom,FriHoursTo=@FriHoursTo,SatHoursFrom=@SatHoursFrom,SatHoursTo=@SatHoursTo,SunHoursFrom=@SunHoursFrom,SunHoursTo=@SunHoursTo,CuisinesProvided=@CuisinesProvided WHERE VenueID=@VenueID AND ChannelPropertyID" + (ChannelPropertyID <= 0 ? " IS NULL" : "=@ChannelPropertyID");
					}
					using (SqlCommand comm = new SqlCommand(stmt, conn))
					{
						// All parameters are added for both statements, including
						// @ChannelPropertyID when the UPDATE uses IS NULL and does not reference
						// it.
						comm.Parameters.Add("@ChannelPropertyID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelPropertyID);
						comm.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
						comm.Parameters.Add("@RestaurantID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRestaurantID);
						comm.Parameters.Add("@Name", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mName, false);
						comm.Parameters.Add("@OffersBreakfast", System.Data.SqlDbType.Bit).Value = mOffersBreakfast;
						comm.Parameters.Add("@OffersDinner", System.Data.SqlDbType.Bit).Value = mOffersDinner;
						comm.Parameters.Add("@MonHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mMonHoursFrom, false);
						comm.Parameters.Add("@MonHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mMonHoursTo, false);
						comm.Parameters.Add("@TueHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mTueHoursFrom, false);
						comm.Parameters.Add("@TueHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mTueHoursTo, false);
						comm.Parameters.Add("@WedHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mWedHoursFrom, false);
						comm.Parameters.Add("@WedHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mWedHoursTo, false);
						comm.Parameters.Add("@ThurHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mThurHoursFrom, false);
						comm.Parameters.Add("@ThurHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mThurHoursTo, false);
						comm.Parameters.Add("@FriHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mFriHoursFrom, false);
						comm.Parameters.Add("@FriHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mFriHoursTo, false);
						comm.Parameters.Add("@SatHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mSatHoursFrom, false);
						comm.Parameters.Add("@SatHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mSatHoursTo, false);
						comm.Parameters.Add("@SunHoursFrom", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mSunHoursFrom, false);
						comm.Parameters.Add("@SunHoursTo", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mSunHoursTo, false);

						// Joins the list with commas and trims the trailing one. Example:
						// ["Thai","Sushi"] becomes "Thai,Sushi," and then "Thai,Sushi", while an
						// empty list stays "".
						string cuisines = "";
						foreach (string s in mCuisinesProvided)
						{
							cuisines += s + ",";
						}
						if (cuisines.Length >= 1) {
							cuisines = cuisines.Substring(0, cuisines.Length - 1); //remove last comma
						}
						comm.Parameters.Add("@CuisinesProvided", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(cuisines, false);
						
						// Zero affected rows gives false, for example when an UPDATE finds its row
						// already gone.
						retValue = comm.ExecuteNonQuery() > 0;
					}
				}
			}
			catch (Exception e)
			{
				// Logged against the venue being saved, then rethrown wrapped like in load.
				SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
				throw new System.Exception("SdlRestaurants : Error in Restaurants table, could not save Restaurant", e);
			}
			return retValue;
		}
	}

	/// <summary>
	/// Column ordinals of the SdlRestaurants SELECT in SdlRestaurant.load, in its column order.
	/// </summary>
	public enum Restaurants
	{
		/// <summary>
		/// Values start at 0 and follow the SELECT list; inserting or moving a member without
		/// changing that SELECT shifts every later ordinal that load reads.
		/// </summary>
		VenueID,
		RestaurantID,
		Name,
		OffersBreakfast,
		OffersDinner,
		MonHoursFrom,
		MonHoursTo,
		TueHoursFrom,
		TueHoursTo,
		WedHoursFrom,
		WedHoursTo,
		ThurHoursFrom,
		ThurHoursTo,
		FriHoursFrom,
		FriHoursTo,
		SatHoursFrom,
		SatHoursTo,
		SunHoursFrom,
		SunHoursTo,
		CuisinesProvided,
		ChannelPropertyID
	}
}
