/*
 * Reads and writes records in SdBilkers, each tied to an SdContacts row that supplies names and
 * identity numbers, with up to two photos stored as image bytes. The three load overloads all end
 * in load(bilkerId, loadImages), which joins both tables. search builds a filtered query for
 * matching IDs, loads each one without photos and collects them with addBilkerToBilkerArray. save
 * inserts or updates only SdBilkers columns, and getBilkImages fetches just the two photos.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Web;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanteLio;

namespace LANREVO
{
	[Serializable]
	public class SdlBilkers
	{
		int mBilkerID;
		/// <summary>
		/// Holds SdContacts.Row_ContactID, the key that the load join uses; it is exposed as
		/// Row_ContactID.
		/// </summary>
		int mContactID;
		int mVenueID;

		string mCaseNumber;
		string mOffence;

		string mFirstName;
		string mLastName;
		string mIDNumber;
		string mPassPortNumber;

		/// <summary>
		/// Filled from SdVenues by load; save does not write it.
		/// </summary>
		string mVenueName;

		string mAlias1;
		string mAlias2;
		string mAlias3;
		string mAlias4;
		string mAlias5;

		DateTime mDateCreated;

		string mCategory;

		/// <summary>
		/// Decoded from stored bytes by load and re-encoded as JPEG by save.
		/// </summary>
		System.Drawing.Bitmap mPhoto1;
		System.Drawing.Bitmap mPhoto2;

		#region Properties

		public Bitmap Photo1
		{
			get { return mPhoto1; }
			set { mPhoto1 = value; }
		}

		public Bitmap Photo2
		{
			get { return mPhoto2; }
			set { mPhoto2 = value; }
		}

		/// <summary>
		/// Read-only here: only load sets it, and save does not write it.
		/// </summary>
		public DateTime DateCreated
		{
			get { return mDateCreated; }
		}

		public string Category
		{
			get { return mCategory; }
			set { mCategory = value; }
		}

		public string Alias1
		{
			get { return mAlias1; }
			set { mAlias1 = value; }
		}

		public string Alias2
		{
			get { return mAlias2; }
			set { mAlias2 = value; }
		}

		public string Alias3
		{
			get { return mAlias3; }
			set { mAlias3 = value; }
		}

		public string Alias4
		{
			get { return mAlias4; }
			set { mAlias4 = value; }
		}

		public string Alias5
		{
			get { return mAlias5; }
			set { mAlias5 = value; }
		}

		public string VenueName
		{
			get { return mVenueName; }
			set { mVenueName = value; }
		}

		public string FirstName
		{
			get { return mFirstName; }
			set { mFirstName = value; }
		}

		public string LastName
		{
			get { return mLastName; }
			set { mLastName = value; }
		}

		public string IDNumber
		{
			get { return mIDNumber; }
			set { mIDNumber = value; }
		}

		public string PassPortNumber
		{
			get { return mPassPortNumber; }
			set { mPassPortNumber = value; }
		}

		public int BilkerID
		{
			get { return mBilkerID; }
			set { mBilkerID = value; }
		}

		public int Row_ContactID
		{
			get { return mContactID; }
			set { mContactID = value; }
		}

		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}

		public string CaseNumber
		{
			get { return mCaseNumber; }
			set { mCaseNumber = value; }
		}

		public string Offence
		{
			get { return mOffence; }
			set { mOffence = value; }
		}
		#endregion


		public SdlBilkers() { }

		/// <summary>
		/// Returns null for a non-positive ID. Otherwise it returns a two-element array in which a
		/// slot stays null when its photo column is null or no row matches.
		/// </summary>
		public static Image[] getBilkImages(int pBilkerID)
		{
			Image[] lImages = null;
			Image l = null;

			if (pBilkerID <= 0) { return lImages; }

			lImages = new Image[2];

			SqlDataReader dr;
			SqlConnection con;
			con = SdlDB.newConnection();
			try
			{
				string query = "SELECT SdBilkers.Photo1,SdBilkers.Photo2 FROM SdBilkers WHERE BilkerID=" + pBilkerID.ToString();
				con.Open();
				SqlCommand cmd = new SqlCommand(query, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					if (!dr.IsDBNull(0))
					{
						l = new Bitmap(new MemoryStream((byte[])dr.GetValue(0)));
						lImages[0] = l;
					}
					else { l = null; }
					if (!dr.IsDBNull(1))
					{
						l = new Bitmap(new MemoryStream((byte[])dr.GetValue(1)));
						lImages[1] = l;
					}
					else { l = null; }
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc)
			{
				con.Close();
				SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
				throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker  (" + pBilkerID.ToString() + ")'s images...", exc);
			}
			return lImages;
		}

		/// <summary>
		/// Returns -1 when no SdBilkers row refers to the contact row or the ID is null; load then
		/// treats -1 as not found and returns false.
		/// </summary>
		private int getBilkerID(int pRow_ContactID)
		{
			int ibiker = -1;
			SqlDataReader dr;
			SqlConnection con;
			con = SdlDB.newConnection();
			try
			{
				string query = "SELECT BilkerID FROM SdBilkers WHERE ContactID = " + pRow_ContactID.ToString();
				con.Open();
				SqlCommand cmd = new SqlCommand(query, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					ibiker = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc)
			{
				con.Close();
				SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
				throw new Exception("SdlBilkers : Error in Bilkers table, could not load BilkerID from table...", exc);
			}
			return ibiker;
		}

		/// <summary>
		/// The argument is a contact row ID, not a bilker ID; photos are loaded.
		/// </summary>
		public bool load(int pRow_ContactID)
		{
			int iBilkerId = getBilkerID(pRow_ContactID);
			return load(iBilkerId, true);
		}

		/// <summary>
		/// Resolves the venue-specific contact row through SdlContact first, then follows the same
		/// path as the single-argument overload.
		/// </summary>
		public bool load(int pContactID, int pVenueID)
		{
			int Row_ContactID = SdlContact.getRow_ContactID(pContactID, pVenueID);
			int iBilkerId = getBilkerID(Row_ContactID);
			return load(iBilkerId, true);
		}

		/// <summary>
		/// Returns false for a non-positive ID or when the inner join finds no row, which also
		/// happens when the referenced contact row is missing. Fields are overwritten only when a
		/// row is read.
		/// </summary>
		public bool load(int pBilkerID, bool pLoadImages)
		{
			if (pBilkerID <= 0) { return false; }
			bool ok = false;
			string query;
			SqlDataReader dr;
			SqlConnection con;

			con = SdlDB.newConnection();
			try
			{
				// Quesry excludes the Images initially so that the big load does not happen unless needed.
				query = "SELECT SdBilkers.ContactID,SdBilkers.VenueID,(Select Name From SdVenues WHERE (VenueID = SdBilkers.VenueID)),SdContacts.FirstName, SdContacts.LastName, SdContacts.IdentityNumber, SdContacts.PassPortNumber,SdBilkers.CaseNumber,SdBilkers.Offence,SdBilkers.Alias1,SdBilkers.Alias2,SdBilkers.Alias3,SdBilkers.Alias4,SdBilkers.Alias5,SdBilkers.DateCreated,SdBilkers.Category";
				// Photo columns are requested only here, which gives them ordinals 16 and 17 after
				// the sixteen fixed columns.
				if (pLoadImages)
				{
					query += ",SdBilkers.Photo1,SdBilkers.Photo2";
				}
				query += " FROM SdBilkers INNER JOIN SdContacts ON SdBilkers.ContactID = SdContacts.Row_ContactID WHERE BilkerID=" + pBilkerID.ToString();

				con.Open();
				SqlCommand cmd = new SqlCommand(query, con);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					ok = true;
					mBilkerID = pBilkerID;
					mContactID = dr.IsDBNull(0) ? -1 : dr.GetInt32(0);
					mVenueID = dr.IsDBNull(1) ? -1 : dr.GetInt32(1);
					// A venue ID with no SdVenues row makes the subquery return null, which shows
					// as "Unspecified".
					mVenueName = dr.IsDBNull(2) ? "Unspecified" : dr.GetString(2);
					mFirstName = dr.IsDBNull(3) ? "" : dr.GetString(3);
					mLastName = dr.IsDBNull(4) ? "" : dr.GetString(4);
					mIDNumber = dr.IsDBNull(5) ? "" : dr.GetString(5);
					mPassPortNumber = dr.IsDBNull(6) ? "" : dr.GetString(6);
					mCaseNumber = dr.IsDBNull(7) ? "" : dr.GetString(7);
					mOffence = dr.IsDBNull(8) ? "" : dr.GetString(8);
					mAlias1 = dr.IsDBNull(9) ? "" : dr.GetString(9);
					mAlias2 = dr.IsDBNull(10) ? "" : dr.GetString(10);
					mAlias3 = dr.IsDBNull(11) ? "" : dr.GetString(11);
					mAlias4 = dr.IsDBNull(12) ? "" : dr.GetString(12);
					mAlias5 = dr.IsDBNull(13) ? "" : dr.GetString(13);
					// A null creation date falls back to the current time.
					mDateCreated = dr.IsDBNull(14) ? DateTime.Now : dr.GetDateTime(14);
					mCategory = dr.IsDBNull(15) ? "" : dr.GetString(15);
					// With pLoadImages false, the photo fields keep whatever they held before this
					// call.
					if (pLoadImages)
					{
						Bitmap l = null;
						if (!dr.IsDBNull(16))
						{
							l = new Bitmap(new MemoryStream((byte[])dr.GetValue(16)));
							mPhoto1 = l;
						}
						l = null;
						if (!dr.IsDBNull(17))
						{
							l = new Bitmap(new MemoryStream((byte[])dr.GetValue(17)));
							mPhoto2 = l;
						}
					}
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc)
			{
				con.Close();
				SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
				throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker  (" + pBilkerID.ToString() + ")'s details...", exc);
			}
			return ok;
		}

		// returns all Bilkers
		public static SdlBilkers[] loadAll()
		{
			// Blank strings skip every optional filter and leave only the join, so this returns
			// each bilker that has a matching contact row, or null when there are none.
			return search("", "", "", "", "", "", "", "");
		}

		// Search functions
		public static SdlBilkers[] search(string pFirstName, string pLastName, string pIDNumber, string pPassportNumber, string pNationality, string pOffenceDescription, string pCategory, string pCaseNumber)
		{
			// Every argument is trimmed, so none may be null. ID number, passport number and case
			// number are tested in that order, and the first non-blank one becomes the only
			// filter. Only when all three are blank do the name, nationality, offence and category
			// terms combine. Returns null, not an empty array, when nothing matches.
			SdlBilkers l = null;
			SdlBilkers[] lBilkers = null;
			string query;
			SqlDataReader dr;
			SqlConnection con;

			// This function joins the tables SdBilkers.Contacts into one procedure.
			con = SdlDB.newConnection();
			try
			{
				query = "SELECT BilkerID FROM SdBilkers, SdContacts";
				// Decides whether the next term starts with WHERE or AND.
				bool lHasCondition = false;
				if (pIDNumber.Trim() != "")
				{
					if (lHasCondition) { query += " AND"; }
					else { query += " WHERE"; }
					lHasCondition = true;
					query = query + " SdContacts.IdentityNumber=@IDNumber";
				}
				else if (pPassportNumber.Trim() != "")
				{
					if (lHasCondition) { query += " AND"; }
					else { query += " WHERE"; }
					lHasCondition = true;
					query = query + " SdContacts.PassPortNumber=@PassportNumber";
				}
				else if (pCaseNumber.Trim() != "")
				{
					if (lHasCondition) { query += " AND"; }
					else { query += " WHERE"; }
					lHasCondition = true;
					query = query + " CaseNumber=@CaseNumber";
				}
				else
				{
					if (pFirstName.Trim() != "")
					{
						if (lHasCondition) { query += " AND"; }
						else { query += " WHERE"; }
						lHasCondition = true;
						// Names match by prefix and offence by substring, so "Jo" binds as "Jo%"
						// and "theft" as "%theft%".
						query = query + " SdContacts.FirstName LIKE @FirstName";
					}
					if (pLastName.Trim() != "")
					{
						if (lHasCondition) { query += " AND"; }
						else { query += " WHERE"; }
						lHasCondition = true;
						query = query + " SdContacts.LastName LIKE @LastName";
					}
					// "<Unspecified>" for nationality and "All" for category count as no filter.
					// Nationality may match either the Nationality or the AddressCountry column.
					if ((pNationality.Trim() != "") && (pNationality.Trim() != "<Unspecified>"))
					{
						if (lHasCondition) { query += " AND"; }
						else { query += " WHERE"; }
						lHasCondition = true;
						query = query + " (SdContacts.Nationality=@Nationality OR SdContacts.AddressCountry=@Nationality)";
					}
					if (pOffenceDescription.Trim() != "")
					{
						if (lHasCondition) { query += " AND"; }
						else { query += " WHERE"; }
						lHasCondition = true;
						query = query + " Offence LIKE @Offence";
					}
					if ((pCategory.Trim() != "") && (pCategory.Trim() != "All"))
					{
						if (lHasCondition) { query += " AND"; }
						else { query += " WHERE"; }
						lHasCondition = true;
						query = query + " Category=@Category";
					}
				}
				if (lHasCondition) { query += " AND"; }
				else { query += " WHERE"; }
				// The join condition is always added last, which turns the comma join into an
				// inner join; with no filters it forms the whole WHERE clause.
				query += " SdBilkers.ContactID=SdContacts.Row_ContactID";

				con.Open();
				SqlCommand cmd = new SqlCommand(query, con);
				// All eight parameters are bound whether or not the query text uses them.
				cmd.Parameters.Add("@IDNumber", SqlDbType.VarChar).Value = pIDNumber;
				cmd.Parameters.Add("@PassportNumber", SqlDbType.VarChar).Value = pPassportNumber;
				cmd.Parameters.Add("@CaseNumber", SqlDbType.VarChar).Value = pCaseNumber;
				cmd.Parameters.Add("@FirstName", SqlDbType.VarChar).Value = pFirstName + "%";
				cmd.Parameters.Add("@LastName", SqlDbType.VarChar).Value = pLastName + "%";
				cmd.Parameters.Add("@Nationality", SqlDbType.VarChar).Value = pNationality;
				cmd.Parameters.Add("@Offence", SqlDbType.VarChar).Value = "%" + pOffenceDescription + "%";
				cmd.Parameters.Add("@Category", SqlDbType.VarChar).Value = pCategory;
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					l = new SdlBilkers();
					// Each ID is loaded by a separate query on its own connection while this
					// reader stays open, without photos to keep each load small.
					if (l.load(SdlDB.SQLGetId(dr, 0), false))
					{
						addBilkerToBilkerArray(l, ref lBilkers);
					}
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc)
			{
				con.Close();
				SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
				throw new Exception("SdlBilkers : Error in Bilkers table, could not load Bilker details...", exc);
			}
			return lBilkers;
		}

		/// <summary>
		/// Grows the array by one on every call by copying the existing entries: with three entries
		/// it builds a four-slot array and puts the new item at index 3. A null array becomes a
		/// one-element array.
		/// </summary>
		private static void addBilkerToBilkerArray(SdlBilkers pBilk, ref SdlBilkers[] pBilks)
		{
			SdlBilkers[] lBilks = null;
			if (pBilks == null)
			{
				pBilks = new SdlBilkers[1];
				pBilks[0] = pBilk;
			}
			else
			{
				lBilks = new SdlBilkers[pBilks.Length + 1];
				for (int i = 0; i < pBilks.Length; i++) { lBilks[i] = pBilks[i]; }
				lBilks[pBilks.Length] = pBilk;
			}
			if (lBilks != null) { pBilks = lBilks; }
		}

		/// <summary>
		/// Needs positive venue and contact IDs, otherwise returns false without touching the
		/// database. Names and identity numbers live in SdContacts and are not written here.
		/// </summary>
		public bool save()
		{
			if (mVenueID <= 0) { return false; }
			if (mContactID <= 0) { return false;}

			SqlConnection con = null;
			bool insert = false;
			try
			{
				con = SdlDB.newConnection();

				string query = "";

				// A BilkerID below 1 marks a new record; the INSERT returns the generated ID
				// through OUTPUT inserted.BilkerID, which is stored back.
				if (mBilkerID < 1)
				{
					insert = true;
					query = "Insert Into SdBilkers (ContactID,VenueID,CaseNumber,Offence,Alias1,Alias2,Alias3,Alias4,Alias5,Category,Photo1,Photo2) OUTPUT inserted.BilkerID Values (@ContactID,@VenueID,@CaseNumber,@Offence,@Alias1,@Alias2,@Alias3,@Alias4,@Alias5,@Category,@Photo1,@Photo2)";
				}
				else
				{
					query = "Update SdBilkers Set ContactID=@ContactID,VenueID=@VenueID,CaseNumber=@CaseNumber,Offence=@Offence,Alias1=@Alias1,Alias2=@Alias2,Alias3=@Alias3,Alias4=@Alias4,Alias5=@Alias5,Category=@Category,Photo1=@Photo1,Photo2=@Photo2 Where BilkerID=@BilkerID";
				}

				SqlCommand cmd = new SqlCommand(query, con);
				con.Open();

				cmd.Parameters.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mContactID);
				cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
				cmd.Parameters.Add("@CaseNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCaseNumber, true);
				cmd.Parameters.Add("@Offence", SqlDbType.VarChar).Value = SdlDB.setStringPar(mOffence, true);
				cmd.Parameters.Add("@Alias1", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias1, true);
				cmd.Parameters.Add("@Alias2", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias2, true);
				cmd.Parameters.Add("@Alias3", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias3, true);
				cmd.Parameters.Add("@Alias4", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias4, true);
				cmd.Parameters.Add("@Alias5", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAlias5, true);
				cmd.Parameters.Add("@Category", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCategory, true);

				// Photos are re-encoded as JPEG on every save, so an image loaded in another
				// format is stored back as JPEG; a null photo clears the column.
				if (Photo1 != null)
				{
					MemoryStream ms = new MemoryStream();
					this.Photo1.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
					byte[] data = new byte[ms.Length];
					data = ms.ToArray();
					cmd.Parameters.Add("@Photo1", SqlDbType.VarBinary).Value = data;
				}
				else { cmd.Parameters.Add("@Photo1", SqlDbType.VarBinary).Value = System.DBNull.Value; }
				if (Photo2 != null)
				{
					MemoryStream ms = new MemoryStream();
					this.Photo2.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
					byte[] data = new byte[ms.Length];
					data = ms.ToArray();
					cmd.Parameters.Add("@Photo2", SqlDbType.VarBinary).Value = data;
				}
				else { cmd.Parameters.Add("@Photo2", SqlDbType.VarBinary).Value = System.DBNull.Value; }

				// Bound for both statements, though the INSERT text does not refer to it.
				cmd.Parameters.Add("@BilkerID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mBilkerID);
				
				if (insert) { mBilkerID = (int)cmd.ExecuteScalar(); }
				else { cmd.ExecuteNonQuery(); }
				con.Close();
				return true;
			}
			catch (Exception exc)
			{
				// Errors are logged and reported as false instead of thrown, unlike load and
				// search.
				con.Close();
				SdlDB.WriteLog(exc, mVenueID, SdlDB.LogType.System);
				return false;
			}
		}
	}
}
