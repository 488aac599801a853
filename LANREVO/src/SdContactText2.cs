/*
 * Maps rows of SdContactText2s to objects with the same shape and rules as SdContactText1: ID,
 * channel, venue and name, plus load, save, delete and list. A -1 ID means not yet saved, so Save
 * inserts and keeps the new ID from the OUTPUT clause, and otherwise it updates. load and Delete
 * create their own connection, while Save and the list query share SdlDB.Connection, which throws
 * if it is opened while already open. Failures are logged and rethrown, except in Delete, which
 * reports them as false.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
	//
	// Table : SdContactText2s
	//
	[Serializable]
	public class SdContactText2
	{
	#region Fields
		private Int32 mContactText2ID;
        private Int32 mChannelID;
        private String mName;
		private Int32 mVenueID;
	#endregion 
	#region Default Properties
        public Int32 VenueID
		{
			get {return mVenueID;}
			set { mVenueID = value;}
		}
		public Int32 ContactText2ID
		{
			get {return mContactText2ID;}
			set { mContactText2ID = value;}
		}
        public Int32 ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }
		#endregion
		#region Constructor
		/// <summary>
		/// -1 marks the object as new, and Save compares mContactText2ID with exactly -1 to decide
		/// between INSERT and UPDATE.
		/// </summary>
		public SdContactText2()
		{
			mContactText2ID = -1;
			mChannelID = -1;
			mName = "";
			mVenueID = -1;
		}
		#endregion
		#region Methods
		/// <summary>
		/// IDs of 0 or less return false without a query, and an ID with no row returns false and
		/// leaves the fields as they were. A NULL Name is stored as an empty string.
		/// </summary>
		public bool load(int contactText2ID)
		{
			if (contactText2ID<=0) return false;
			bool mRes = false;
			SqlDataReader dr;
			SqlConnection conn = SdlDB.newConnection();
			try
			{
				String sql = "SELECT ContactText2ID,ChannelID,Name,VenueID " +
			"FROM SdContactText2s " + 
			"WHERE ContactText2ID= " + contactText2ID.ToString();
				conn.Open();
				SqlCommand cmd = new SqlCommand(sql,conn);
				dr = cmd.ExecuteReader(); 
				if (dr.Read())
				{
					mContactText2ID = SdlDB.SQLGetId(dr,0); 
					mChannelID = SdlDB.SQLGetId(dr,1); 
					this.mName = (dr.IsDBNull(2)) ? "" : dr.GetString(2);; 
					mVenueID = SdlDB.SQLGetId(dr,3); 
					mRes = true;
				}
				dr.Close();
				conn.Close();
			}
			catch (Exception ex)
			{
				conn.Close();
                // The log carries the object's current venue, which is -1 on a fresh instance.
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
				throw new Exception("Could not load Contact Text2s", ex);
			}
			return mRes;
		}
		/// <summary>
		/// Any ID other than -1, including 0, runs an UPDATE against that ID. The channel and venue
		/// IDs are placed in the SQL through SQLSetIdStr, while Name is bound as a parameter, with
		/// null becoming an empty string. Errors throw, so a normal return is always true.
		/// </summary>
		public bool Save()
		{
			String sql;
			SqlCommand cmd;
			bool mIsNew = false;
			if (mContactText2ID == -1)
			{
				mIsNew = true;
                sql = "INSERT INTO SdContactText2s" +
    "    (ChannelID,Name,VenueID) OUTPUT inserted.ContactText2ID " +
    " VALUES (" + SdlDB.SQLSetIdStr(mChannelID) + ",@Name," + SdlDB.SQLSetIdStr(mVenueID) + ")";
			}
			else
			{
				sql = "UPDATE SdContactText2s " +
    "SET " +
     " ChannelID =" + SdlDB.SQLSetIdStr(mChannelID) + "," + 
     " Name =@Name," + 
     " VenueID =" + SdlDB.SQLSetIdStr(mVenueID) + "" + 
            " WHERE ContactText2ID =" + mContactText2ID.ToString();
			}
			try
			{
				SdlDB.Connection.Open();
				cmd = new SqlCommand(sql,SdlDB.Connection);
				cmd.Parameters.AddWithValue("@Name", mName ?? "");
				if (mIsNew) 
				{
				// The OUTPUT clause makes ExecuteScalar return the new ID, and storing it turns
				// later Save calls into updates of this row.
				mContactText2ID = (int)cmd.ExecuteScalar(); 
				}
				else
				{
				    cmd.ExecuteNonQuery();
				}
				SdlDB.Connection.Close();
			}
			catch (Exception ex)
			{
				SdlDB.Connection.Close();
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
				throw new Exception("Could not save Contact Text2 " + mContactText2ID.ToString(), ex);
			}

			return true;
		}
		/// <summary>
		/// A missing ID still returns true; false means an exception was caught and logged.
		/// </summary>
		public static bool Delete(int contactText2ID)
		{
			try
			{
				SqlConnection conn = SdlDB.newConnection();
				SqlCommand cmd = new SqlCommand("DELETE FROM SdContactText2s WHERE ContactText2ID = " + contactText2ID.ToString(),conn);
				cmd.CommandType = CommandType.Text;
				conn.Open();
				cmd.ExecuteNonQuery();
				conn.Close();
				return true;
			}
			catch (Exception ex)
			{
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                return false;
			}
		}

        /// <summary>
        /// Channel-only lookup; passing -1 as the venue leaves the venue out of both queries.
        /// </summary>
        public static SdContactText2[] LoadAll(int pChannelID)
        {
            return LoadAll(pChannelID, -1);
        }
		/// <summary>
		/// First counts the matches, then allocates exactly that many slots and fills them in Name
		/// order. Gives null, not an empty array, for a channel ID of 0 or less or a zero count.
		/// Example: (4, 9) uses VenueID=9 AND ChannelID=4, (4, -1) uses ChannelID=4, and (-1, 9)
		/// returns null.
		/// </summary>
		public static SdContactText2[] LoadAll(int pChannelID, int pVenueID)
		{
			int iCount = 0;
			int rows = 0;
            String sql;
			SqlDataReader dr;
			SdContactText2[] mArr = null;
			rows = 0;
			try
			{
                if (pVenueID > 0 && pChannelID > 0)
                {
                    sql = "WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                    rows = SdlDB.countRows("SdContactText2s", sql, SdlDB.newConnection());
                }
                else if (pChannelID > 0) 
                {
                    sql = "WHERE ChannelID=" + pChannelID;
                    rows = SdlDB.countRows("SdContactText2s", sql, SdlDB.newConnection());
                }
                else return null;
				if (rows >0) 
				{
					mArr = new SdContactText2[rows];
					sql = "SELECT ContactText2ID,ChannelID,Name,VenueID FROM SdContactText2s WHERE";
					// Like the count above, this SELECT filters on venue and channel when a venue
					// is given. The break below keeps the array from
					// overrunning if more rows come back than were counted.
					if (pVenueID>0) sql = sql + " VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                    else if (pChannelID > 0) sql = sql + " ChannelID=" + pChannelID.ToString();
					sql = sql + " ORDER BY Name";
					SqlCommand cmd = new SqlCommand(sql,SdlDB.Connection);
					SdlDB.Connection.Open();
					dr = cmd.ExecuteReader(); 
					iCount = 0;
					// If the SELECT returns fewer rows than the count, the trailing slots in the
					// array remain null.
					while (dr.Read()) 
					{
						if (iCount >= rows) break;
						mArr[iCount] = new SdContactText2();
						mArr[iCount].ContactText2ID = SdlDB.SQLGetId(dr,0); 
						mArr[iCount].ChannelID = SdlDB.SQLGetId(dr,1); 
						mArr[iCount].Name = (dr.IsDBNull(2)) ? "" : dr.GetString(2);; 
						mArr[iCount].VenueID = SdlDB.SQLGetId(dr,3); 
						iCount = iCount + 1;
					}
					dr.Close();
					SdlDB.Connection.Close();
				}
			}
			catch (Exception ex)
			{
				// Closing the shared connection here lets the next Save or LoadAll open it again.
				SdlDB.Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
				throw new Exception("Could not load Contact Text2s", ex);
			}
			return mArr;
		}
		#endregion
	}
}
