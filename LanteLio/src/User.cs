/*
 * Models one user account stored in the Users table of an OLE DB database, along with the user's
 * support areas stored in SxUserAreas. load reads one row by ID using the column list from
 * getSQLStr and then the area rows. save inserts when the ID is not positive and updates
 * otherwise, then optionally rewrites the areas. Most static helpers answer questions by scanning
 * the shared Users.mUsers list instead of querying the database, and return a fixed fallback when
 * the list is null, the ID is not positive or nothing matches. Every database method logs failures
 * through DBCommands.WriteLog and rethrows them wrapped in a new Exception.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Security;
using System.Media;


namespace LanteLio
{
	/// <summary>
	/// Marked serializable, so every field, including the ArrayList contents and the picture bytes,
	/// must stay serializable for instances to be serialized.
	/// </summary>
	[Serializable()]
	public class User
	{
		/// <summary>
		/// A value of -1 or any non-positive value marks a user not yet stored; save uses this to
		/// choose INSERT over UPDATE.
		/// </summary>
		private int mUserID;
		private string mUsername;
		private string mPassword;
		private string mTel;
		private string mEmail;
		private string mFirstName;
		private string mLastName;
		private DateTime mDateSync;
		private DateTime mDateSaved;
		/// <summary>
		/// Compared by isDeveloper, isAdministrator and isAgent: 0 and 3 count as developer, 0 as
		/// administrator, 1 as agent.
		/// </summary>
		private int mUserTypeID;
		private bool mIsSuperUser;
        private bool mAllRegions;
        /// <summary>
        /// Exposed as UpdateMessage and stored in the UpdateMessage column.
        /// </summary>
        private bool mMessage;
		private bool mAccounting;
        private bool mProductAuth;
		/// <summary>
		/// No method in this class fills this list; initialise only resets it to an empty
		/// ArrayList.
		/// </summary>
		private ArrayList mUserCountries;
		/// <summary>
		/// Holds UserAreasStruct values; load fills it from SxUserAreas, and SaveUserAreas casts
		/// each element back to that struct.
		/// </summary>
		private ArrayList mUserAreas;
        private string mCell;
        private int mSupportOrder;
        private string mStatus;
        private string mStatusNotes;
        private DateTime mStatusDate;
        private DateTime mStatusExpire;
        private string mSkypeName;
        /// <summary>
        /// Raw bytes of the ProfilePic column; load reads them, but save never writes them, since
        /// only saveProfilePic updates that column.
        /// </summary>
        private byte[] mProfilePic;

		/// <summary>
		/// When false, save leaves the SxUserAreas rows untouched. Every constructor and initialise
		/// set it to true.
		/// </summary>
		public bool mSaveUserAreas;

		public int UserID
		{
			get { return(mUserID); }
			set { mUserID = value; }
		}
		public ArrayList UserAreas
		{
			get { return(mUserAreas); }
			set { mUserAreas = value; }
		}
        public ArrayList UserCountries
		{
			get { return(mUserCountries); }
			set { mUserCountries = value; }
		}
		public int UserTypeID
		{
			get { return(mUserTypeID); }
			set { mUserTypeID = value; }
		}
		public DateTime DateSync
		{
			get { return(mDateSync); }
			set { mDateSync = value; }
		}
		public DateTime DateSaved
		{
			get { return(mDateSaved); }
			set { mDateSaved = value; }
		}
		public string Username
		{
			get { return(mUsername); }
			set { mUsername = value; }
		}
		public string Password
		{
			get { return(mPassword); }
			set { mPassword = value; }
		}
		public string Tel
		{
			get { return(mTel); }
			set { mTel = value; }
		}
		public string FirstName
		{
			get { return(mFirstName); }
			set { mFirstName = value; }
		}
		public string LastName
		{
			get { return(mLastName); }
			set { mLastName = value; }
		}
		public string Email
		{
			get { return(mEmail); }
			set { mEmail = value; }
		}
		public bool IsSuperUser
		{
			get { return(mIsSuperUser); }
			set { mIsSuperUser = value; }
		}
		public bool AllRegions
		{
			get { return(mAllRegions); }
			set { mAllRegions = value; }
		}
		public bool UpdateMessage
		{
			get { return(mMessage); }
			set { mMessage = value; }
		}
		public bool Accounting
		{
			get { return(mAccounting); }
			set { mAccounting = value; }
		}
        public bool ProductAuth
		{
			get { return(mProductAuth); }
			set { mProductAuth = value; }
		}
        public string Cell
        {
            get { return(mCell); }
            set { mCell = value; }
        }
        public int SupportOrder
        {
            get { return (mSupportOrder); }
            set { mSupportOrder = value; }
        }
        public string Status
        {
            get { return (mStatus); }
            set { mStatus = value; }
        }
        public string StatusNotes
        {
            get { return (mStatusNotes); }
            set { mStatusNotes = value; }
        }
        public DateTime StatusDate
        {
            get { return (mStatusDate); }
            set { mStatusDate = value; }
        }
        public DateTime StatusExpire
        {
            get { return (mStatusExpire); }
            set { mStatusExpire = value; }
        }
        public string SkypeName
        {
            get { return (mSkypeName); }
            set { mSkypeName = value; }
        }
        public byte[] ProfilePic
        {
            get { return (mProfilePic); }
            set { mProfilePic = value; }
        }

		/// <summary>
		/// Leaves mUserTypeID at 0, the flags false, mSupportOrder 0 and both lists null; only
		/// initialise sets type 1 and creates empty lists.
		/// </summary>
		public User()
		{
			mUserID = -1;
            mUsername = "";
            mPassword = "";
            mTel = "";
            mEmail = "";
            mFirstName = "";
            mLastName = "";
            // SqlDateTime.MinValue is used instead of DateTime.MinValue because DateTime.MinValue
            // lies below the range a SQL Server datetime column accepts.
            mDateSync = SqlDateTime.MinValue.Value;
            mDateSaved = SqlDateTime.MinValue.Value;
            mCell = "";
            mStatus = "";
            mStatusNotes = "";
            // StatusDate defaults to the moment of construction, whereas the other dates default
            // to the SQL minimum.
            mStatusDate = DateTime.Now;
            mStatusExpire = SqlDateTime.MinValue.Value;
            mSkypeName = "";
			mSaveUserAreas = true;
		}

		/// <summary>
		/// After setting the same defaults as the parameterless constructor, a positive ID loads
		/// from the database and any other ID resets through initialise. For example, new User(0)
		/// ends with type 1 and empty area and country lists.
		/// </summary>
		public User(int pUserID)
		{
			mUserID = -1;
            mUsername = "";
            mPassword = "";
            mTel = "";
            mEmail = "";
            mFirstName = "";
            mLastName = "";
            mDateSync = SqlDateTime.MinValue.Value;
            mDateSaved = SqlDateTime.MinValue.Value;
            mCell = "";
            mStatus = "";
            mStatusNotes = "";
            mStatusDate = DateTime.Now;
            mStatusExpire = SqlDateTime.MinValue.Value;
            mSkypeName = "";
            mSaveUserAreas = true;
			if(pUserID <= 0)
            {
                initialise();
            }
			else
            {
				load(pUserID);
            }
		}

		/// <summary>
		/// Resets every field to the state of a new, unsaved user, including the type of 1, which
		/// makes isAgent true once the user is cached.
		/// </summary>
		public void initialise()
		{
            mUserTypeID = 1;
			mUserID = -1;
            mUsername = "";
            mPassword = "";
            mTel = "";
            mEmail = "";
            mFirstName = "";
            mLastName = "";
            mDateSync = SqlDateTime.MinValue.Value;
            mDateSaved = SqlDateTime.MinValue.Value;
			mIsSuperUser = false;
            mAllRegions = false;
            mMessage = false;
			mAccounting = false;
			mProductAuth = false;
			mUserAreas = new ArrayList();
            mUserCountries = new ArrayList();
			mSaveUserAreas = true;
			mCell = "";
			mSupportOrder = 0;
			mStatus = "";
			mStatusNotes = "";
			mStatusDate = DateTime.Now;
			mStatusExpire = SqlDateTime.MinValue.Value;
			mSkypeName = "";
			mProfilePic = null;
		}

		/// <summary>
		/// Linear scan of Users.mUsers. The first entry with a matching ID wins, and null entries
		/// are skipped. It returns "" when the cache is null, the ID is not positive or no user
		/// matches.
		/// </summary>
		public static string getUserTel(int userID)
		{
			if(Users.mUsers == null)
				return("");

			if(userID <= 0)
				return("");

			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
					return(user.Tel);
			}

			return("");
		}

		/// <summary>
		/// Always joins the two names with one space, so a user with both names empty yields " ".
		/// </summary>
		public string getDisplayName()
		{
			return(mFirstName + " " + mLastName);
		}

		/// <summary>
		/// Same scan and fallbacks as getUserTel, returning Email instead.
		/// </summary>
		public static string getUserEmail(int userID)
		{
			if(Users.mUsers == null)
			{
				return("");
			}

			if(userID <= 0)
			{
				return("");
			}

			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.Email);
				}
			}

			return("");
		}

		
		/// <summary>
		/// Same lookup pattern as getUserTel; returns "" when nothing is found.
		/// </summary>
		public static string getStatus(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return("");
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.Status);
				}
			}

			return("");
		}

		public static string getNotes(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return("");
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.StatusNotes);
				}
			}

			return("");
		}
        
		/// <summary>
		/// Falls back to the current time rather than a minimum date, so callers cannot tell a
		/// missing user from one whose status was just set.
		/// </summary>
		public static DateTime getStatusDate(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return(DateTime.Now);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.StatusDate);
				}
			}

			return(DateTime.Now);
		}

		/// <summary>
		/// Like getStatusDate, returns DateTime.Now when no user matches, even though a loaded user
		/// with no expiry holds SqlDateTime.MinValue instead.
		/// </summary>
		public static DateTime getStatusExpire(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return(DateTime.Now);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.StatusExpire);
				}
			}

			return(DateTime.Now);
		}

        /// <summary>
        /// Matches on username alone, because an empty password selects the name-only branch of the
        /// overload below.
        /// </summary>
        public static int Exist(string userName)
        {
            return Exist(userName, "");
        }

        /// <summary>
        /// Both inputs are trimmed first, so a null argument throws. If the cache is null it calls
        /// Users.loadAll and checks again. The username comparison ignores case and the password
        /// comparison does not. Returns the first matching UserID, or -1.
        /// </summary>
        public static int Exist(string userName, string userPassword)
        {
            userName = userName.Trim();
            userPassword = userPassword.Trim();
            if (Users.mUsers == null)
            {
                Users.loadAll();
            }
            if ((Users.mUsers != null))
            {
                foreach (User user in Users.mUsers)
                {
                    if (user == null) continue;
                    // An empty password after trimming, such as "   ", switches to a name-only
                    // match.
                    if (userPassword.Length > 0)
                    {
                        if (String.Compare(user.Username, userName, true) == 0 && String.Compare(user.Password, userPassword, false) == 0)
                        {
                            return user.UserID;
                        }
                    }
                    else
                    {
                        if (String.Compare(user.Username, userName, true) == 0)
                        {
                            return user.UserID;
                        }
                    }
                }
            }
            return -1;
        }

		/// <summary>
		/// Calls getUserType twice. An unknown or non-positive ID gets type 1, so it is never a
		/// developer.
		/// </summary>
		public static bool isDeveloper(int userID)
		{
			if(getUserType(userID) == 3 || getUserType(userID) == 0)
			{
				return(true);
			}

			return(false);
		}

		/// <summary>
		/// True only for type 0.
		/// </summary>
		public static bool isAdministrator(int userID)
		{
			if(getUserType(userID) == 0)
			{
				return(true);
			}

			return(false);
		}

		/// <summary>
		/// Because getUserType returns 1 for unknown IDs, isAgent(0) and isAgent of a missing user
		/// both return true.
		/// </summary>
		public static bool isAgent(int userID)
		{
			if(getUserType(userID) == 1)
			{
				return(true);
			}

			return(false);
		}
		/// <summary>
		/// Reads the field directly from the cached instance. Returns false on a null cache, a
		/// non-positive ID or no match.
		/// </summary>
		public static bool IsUserSuperUser(int pUserID)
		{
			if(Users.mUsers == null || pUserID <= 0)
			{
				return(false);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && pUserID == user.UserID)
				{
					return(user.mIsSuperUser);
				}
			}

			return(false);
		}

        /// <summary>
        /// Matches pName exactly and case-sensitively against "FirstName LastName" with one space.
        /// A null pName throws at the Length check.
        /// </summary>
        public static int getUserID(string pName)
        {

            if (Users.mUsers == null || pName.Length <= 0)
            {
                return(-1);
            }
            
            foreach(User user in Users.mUsers)
            {
                if(user != null && pName == user.FirstName +" "+ user.LastName)
                {
                    return(user.UserID);
                }
            }
            return(-1);
        }

        /// <summary>
        /// Same scan as IsUserSuperUser, returning the all-regions flag.
        /// </summary>
        public static bool AccessAllRegions(int pUserID)
		{
            if (Users.mUsers == null || pUserID <= 0)
			{
				return(false);
			}

			foreach(User user in Users.mUsers)
			{
				if(user != null && pUserID == user.UserID)
				{
					return(user.mAllRegions);
				}
			}

			return(false);
		}

        /// <summary>
        /// Same scan, returning the flag exposed as UpdateMessage.
        /// </summary>
        public static bool UpdateMessages(int pUserID)
        {
            if (Users.mUsers == null || pUserID <= 0)
            {
                return (false);
            }

            foreach (User user in Users.mUsers)
            {
                if (user != null && pUserID == user.UserID)
                {
                    return (user.mMessage);
                }
            }

            return (false);
        }
		/// <summary>
		/// Same scan, returning the accounting flag.
		/// </summary>
		public static bool AccessAccounting(int pUserID)
		{
		    if(Users.mUsers == null || pUserID <= 0)
			{
				return(false);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && pUserID == user.UserID)
				{
					return(user.mAccounting);
				}
			}

			return(false);
		}
        /// <summary>
        /// Same scan, returning the product-authorisation flag.
        /// </summary>
        public static bool AllowProductAuth(int pUserID)
		{
		    if(Users.mUsers == null || pUserID <= 0)
			{
				return(false);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && pUserID == user.UserID)
				{
					return(user.mProductAuth);
				}
			}

			return(false);
		}
		/// <summary>
		/// Returns the cached instance itself, so changes made by the caller are visible to every
		/// other lookup until the cache is replaced.
		/// </summary>
		public static User getUser(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return(null);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
                    return(user);
				}
			}

			return(null);
		}

		/// <summary>
		/// Type 1 is the fallback for a null cache, a non-positive ID or a missing user.
		/// </summary>
		public static int getUserType(int userID)
		{
			if(Users.mUsers == null || userID <= 0)
			{
				return(1);
			}
			
			foreach(User user in Users.mUsers)
			{
				if(user != null && userID == user.UserID)
				{
					return(user.UserTypeID);
				}
			}

			return(1);
		}

        /// <summary>
        /// Blank or whitespace input returns "ERROR" before any lookup. On a match it builds a
        /// JSON-like string by hand; the doubled braces produce literal braces, and the values are
        /// inserted without escaping. For example, UserID 12 with type 1 yields
        /// {"UserID":"12","Name":"&lt;first&gt; &lt;last&gt;","Type":"1"}.
        /// </summary>
        public static string LoginAuthenticate(string pUsername, string pPassword)
        {
            if (String.IsNullOrWhiteSpace(pUsername) || String.IsNullOrWhiteSpace(pPassword))
            {
                return ("ERROR");
            }
            int userID = Exist(pUsername, pPassword);
            if (userID > 0)
            {
                // The user is assumed to be found here, because Exist scans the same Users.mUsers
                // list that getUser searches.
                User user = getUser(userID);
                return String.Format("{{\"UserID\":\"{0}\",\"Name\":\"{1}\",\"Type\":\"{2}\"}}", user.UserID, user.FirstName+" "+user.LastName, user.UserTypeID);
            } 
            else
            {
                return ("ERROR");
            }
        }

        /// <summary>
        /// Returns "ERROR" for a non-positive ID or an uncached user.
        /// </summary>
        public static string GetUserDetails(int pUserID)
        {
            if (pUserID > 0)
            {
                User user = getUser(pUserID);
                if (user == null)
                {
                    return ("ERROR");
                }
                // Unlike LoginAuthenticate, Name here carries FirstName only.
                return String.Format("{{\"UserID\":\"{0}\",\"Name\":\"{1}\",\"Type\":\"{2}\",\"Email\":\"{3}\",\"Cell\":\"{4}\"}}", 
                    user.UserID, user.FirstName, user.UserTypeID, user.Email, user.Cell);
            }
            else
            {
                return ("ERROR");
            }
        }

		/// <summary>
		/// Counts IncomeSplits rows that name the user in any of the three agent slots. Returns 0
		/// for a non-positive ID.
		/// </summary>
		public static int linkedUserIncomeSplits(int pUserID)
		{
			int retInt = 0;

			if (pUserID <= 0)
			{
				return (retInt);
			}

			OleDbDataReader dr;
			OleDbConnection conn = DBCommands.newConnection();

			try 
			{
				string cmdStr = "SELECT COUNT(*) FROM IncomeSplits WHERE Agent1ID="+pUserID.ToString()+" OR Agent2ID="+pUserID.ToString()+" OR Agent3ID="+pUserID.ToString();
				conn.Open();
				OleDbCommand cmd = new OleDbCommand(cmdStr, conn);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					retInt = DBCommands.SQLGetId(dr,0);
				}
				dr.Close();
				conn.Close();

			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not count rows",e);
			}
	
			return retInt;
		}


		/// <summary>
		/// Returns without touching any field for a non-positive ID. If no row matches, the fields
		/// keep their earlier values, but the areas are still reloaded for the current mUserID.
		/// </summary>
		public void load(int pUserID)
		{
			if(pUserID <= 0)
			{
				return;
			}

			OleDbDataReader dr;
			OleDbConnection conn = DBCommands.newConnection();

			try 
			{
				conn.Open();
				// The reader indexes used below follow the column order of getSQLStr, so adding or
				// reordering a column there requires matching changes here.
				OleDbCommand cmd = new OleDbCommand(getSQLStr()+" WHERE UserID="+pUserID.ToString(), conn);
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					mUserID = DBCommands.SQLGetId(dr,0);
                    mUsername = DBCommands.SQLGetString(dr, 1);
                    mPassword = DBCommands.SQLGetString(dr, 2);
                    mTel = DBCommands.SQLGetString(dr, 3);
                    mEmail = DBCommands.SQLGetString(dr, 4);
                    mFirstName = DBCommands.SQLGetString(dr, 5);
                    mLastName = DBCommands.SQLGetString(dr, 6);
                    // A null DateSaved, DateSync or StatusDate becomes the current time, while a
                    // null StatusExpire becomes the SQL minimum.
                    mDateSaved = dr.IsDBNull(7) ? DateTime.Now : (DateTime)dr.GetDateTime(7);
                    mDateSync = dr.IsDBNull(8) ? DateTime.Now : (DateTime)dr.GetDateTime(8);
					mUserTypeID = DBCommands.SQLGetId(dr,9);
					mIsSuperUser = DBCommands.SQLGetBoolean(dr,10);
                    mAllRegions = DBCommands.SQLGetBoolean(dr, 11);
                    mMessage = DBCommands.SQLGetBoolean(dr, 12);
                    mCell = DBCommands.SQLGetString(dr, 13);
					mSupportOrder = DBCommands.SQLGetId(dr,14);
					mAccounting = DBCommands.SQLGetBoolean(dr,15);
					mProductAuth = DBCommands.SQLGetBoolean(dr,16);
					mStatus = DBCommands.SQLGetString(dr, 17);
					mStatusNotes = DBCommands.SQLGetString(dr, 18);
					mStatusDate = dr.IsDBNull(19) ? DateTime.Now : (DateTime)dr.GetDateTime(19);
					mStatusExpire = dr.IsDBNull(20) ? SqlDateTime.MinValue.Value : (DateTime)dr.GetDateTime(20);
					mSkypeName = DBCommands.SQLGetString(dr, 21);
					mProfilePic = dr.IsDBNull(22) ? null : (byte[])dr.GetValue(22);
				}
				dr.Close();
				conn.Close();

			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not load User from DataBase",e);
			}

			// Runs after the connection is closed and outside the try block, so it opens its own
			// connection.
			mUserAreas = LoadUserAreas(mUserID);
		}

		/// <summary>
		/// Returns one UserAreasStruct per SxUserAreas row for the user, or an empty list when
		/// there are none.
		/// </summary>
		public static ArrayList LoadUserAreas(int pUserID)
		{
			ArrayList retList = new ArrayList();

			OleDbDataReader dr;
			OleDbConnection conn = DBCommands.newConnection();
			try
			{
				conn.Open();
				OleDbCommand cmd = new OleDbCommand("SELECT SupportAreaID FROM SxUserAreas WHERE UserID="+pUserID.ToString(), conn);
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					UserAreasStruct usStruct = new UserAreasStruct();
					usStruct.SupportAreaID = DBCommands.SQLGetId(dr, 0);	
					retList.Add(usStruct);
				}
				dr.Close();
				conn.Close();

			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not load User Areas from DataBase",e);
			}


			return(retList);
		}
 
		/// <summary>
		/// Shared by load, which appends a WHERE clause and reads columns by position.
		/// </summary>
		public static string getSQLStr()
		{
			return ("SELECT UserID,Username,Password,Tel,Email,FirstName,LastName,DateSaved,DateSync"
                + ",UserTypeID,IsSuperUser,AllRegions,UpdateMessage,Cell,SupportOrder,Accounting,ProductAuth"
                + ",Status,StatusNotes,StatusDate,StatusExpire,SkypeName,ProfilePic FROM Users");
		}
		
		/// <summary>
		/// When mUserID is not positive, the method takes a new ID from Sequence and inserts;
		/// otherwise it updates. DateSync and ProfilePic are not written. The return value is true
		/// when exactly one row was affected, but when mSaveUserAreas is set, the result of
		/// SaveUserAreas replaces it.
		/// </summary>
		public bool save()
		{

			bool success = false;
			string cmdStr;
			OleDbConnection conn = DBCommands.newConnection();

			try
			{
				if(mUserID <= 0)
				{
					// The new ID is assigned to the object before the INSERT runs, so it stays set
					// even if the command then fails.
					mUserID = Sequence.getNextValue("Users");
                    cmdStr = "INSERT INTO Users (UserID,Username,Password,Tel,Email,FirstName,LastName"
                        + ",DateSaved,UserTypeID,IsSuperUser,AllRegions,UpdateMessage,Cell"
                        + ",SupportOrder,Accounting,ProductAuth,Status,StatusNotes,StatusDate,StatusExpire,SkypeName) VALUES ("
                        + mUserID.ToString() + ',' + DBCommands.SQLSetString(mUsername, false) + ',' + DBCommands.SQLSetString(mPassword, false) + ',' + DBCommands.SQLSetTelString(mTel) + ',' + DBCommands.SQLSetString(mEmail, true) + ',' + DBCommands.SQLSetString(mFirstName, true) + ',' + DBCommands.SQLSetString(mLastName, true)
                        + ",?" + ',' + DBCommands.SQLSetId(mUserTypeID) + ',' + DBCommands.SQLSetBoolean(mIsSuperUser) + ',' + DBCommands.SQLSetBoolean(mAllRegions) + ',' + DBCommands.SQLSetBoolean(mMessage) + ',' + DBCommands.SQLSetString(mCell, true)
                        + ',' + DBCommands.SQLSetId(mSupportOrder) + ',' + DBCommands.SQLSetBoolean(mAccounting) + ',' + DBCommands.SQLSetBoolean(mProductAuth) + ',' + DBCommands.SQLSetString(mStatus, false) + ',' + DBCommands.SQLSetString(mStatusNotes, false) + ",?,?,"
						+ DBCommands.SQLSetString(mSkypeName, false) + ")";
				}
				else
				{
					cmdStr = "UPDATE Users SET " 
						+ " Username=" + DBCommands.SQLSetString(mUsername,false) 	
						+ ",Password=" + DBCommands.SQLSetString(mPassword,false) 
						+ ",Tel=" + DBCommands.SQLSetTelString(mTel) 
						+ ",Email=" + DBCommands.SQLSetString(mEmail,true) 
						+ ",FirstName=" + DBCommands.SQLSetString(mFirstName,true) 
						+ ",LastName=" + DBCommands.SQLSetString(mLastName,true) 
						+ ",DateSaved=?" 
						+ ",UserTypeID=" + DBCommands.SQLSetId(mUserTypeID) 
						+ ",IsSuperUser=" + DBCommands.SQLSetBoolean(mIsSuperUser) 
                        + ",AllRegions=" + DBCommands.SQLSetBoolean(mAllRegions) 
						+ ",UpdateMessage=" + DBCommands.SQLSetBoolean(mMessage) 
						+ ",Cell=" + DBCommands.SQLSetString(mCell,true) 
						+ ",SupportOrder=" + DBCommands.SQLSetId(mSupportOrder) 
						+ ",Accounting=" + DBCommands.SQLSetBoolean(mAccounting) 
						+ ",ProductAuth=" + DBCommands.SQLSetBoolean(mProductAuth) 
						+ ",Status=" + DBCommands.SQLSetString(mStatus,true) 
						+ ",StatusNotes=" + DBCommands.SQLSetString(mStatusNotes,true) 
						+ ",StatusDate=?" 
						+ ",StatusExpire=?" 
						+ ",SkypeName=" + DBCommands.SQLSetString(mSkypeName,true) 
						+ " WHERE UserID="+mUserID.ToString();
				}	

				// Both SQL strings contain three positional ? markers in the same order,
				// DateSaved, StatusDate and StatusExpire. OLE DB binds parameters by position, so
				// the three Add calls must stay in this order.
				conn.Open();
				OleDbCommand cmd = new OleDbCommand(cmdStr, conn);
				// The first two parameters are both the current time, so DateSaved and StatusDate
				// are restamped on every save.
				cmd.Parameters.Add("?", OleDbType.Date).Value = DateTime.Now;
				cmd.Parameters.Add("?", OleDbType.Date).Value = DateTime.Now;
				cmd.Parameters.Add("?", OleDbType.Date).Value = mStatusExpire;
		
				if(cmd.ExecuteNonQuery() == 1)
				{
					success = true;
				}
				conn.Close();
				// Reached only when the command did not throw, so the shared cache is reloaded
				// only after a successful write.
				Users.loadAll();
			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not save User",e);
			}

			if(mSaveUserAreas)
			{
				success = SaveUserAreas(mUserID,mUserAreas);
			}

			return(success);
		}

		/// <summary>
		/// Decodes the Base64 text, loads it as a bitmap and re-encodes it as JPEG, so any format
		/// the framework can read is stored as JPEG. A null image sets the column to DBNull.
		/// Invalid Base64 or image data throws inside the try and is logged and wrapped.
		/// </summary>
		public static bool saveProfilePic(int pUserID, string pImage)
		{
			bool success = false;
			OleDbCommand cmd;
			OleDbConnection conn = DBCommands.newConnection();

			try
			{
				conn.Open();
				if (pUserID > 0)
				{
					cmd = new OleDbCommand("UPDATE Users SET ProfilePic=? WHERE UserID=" + pUserID.ToString(), conn);
				}
				else
				{
					return false;
				}

				if (pImage != null)
				{
					MemoryStream ms1 = new MemoryStream(Convert.FromBase64String(pImage));
					Image dstImage = new Bitmap(ms1);
					MemoryStream ms = new MemoryStream();
					dstImage.Save(ms, ImageFormat.Jpeg);
					byte[] ImageData = new byte[ms.Length];
					// ToArray returns a new array of the stream's full contents, replacing the
					// buffer allocated on the line before.
					ImageData = ms.ToArray();
					ms1.Close();
					ms.Close();

					cmd.Parameters.Add("?", OleDbType.VarBinary).Value = ImageData;
				}
				else
				{
					cmd.Parameters.Add("?", OleDbType.VarBinary).Value = DBNull.Value;
				}

				if(cmd.ExecuteNonQuery() > 0)
				{
					success = true;
				}
				conn.Close();
			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not save Profile Pic",e);
			}

			return(success);
		}

		/// <summary>
		/// Deletes every existing area row for the user first, so a null or empty list clears all
		/// areas. Then it inserts one row for each entry with a positive SupportAreaID, each with a
		/// new ID from Sequence. It returns true or throws.
		/// </summary>
		public static bool SaveUserAreas(int pUserID,  ArrayList pUserAreas)
		{
			OleDbConnection conn = DBCommands.newConnection();

			int userAreaID = -1;
			try
			{
				conn.Open();
				OleDbCommand cmd = new OleDbCommand("DELETE FROM SxUserAreas WHERE UserID = "+pUserID.ToString(), conn);
				cmd.ExecuteNonQuery();

				if(pUserAreas != null && pUserAreas.Count > 0)
				{
					// Each element is unboxed as UserAreasStruct, so any other element type throws
					// InvalidCastException.
					foreach( UserAreasStruct usStruct in pUserAreas )
					{
						if(usStruct.SupportAreaID > 0)
						{
							userAreaID = Sequence.getNextValue("SxUserAreas");
							
							OleDbCommand insCmd = new OleDbCommand("INSERT INTO SxUserAreas (UserID, SupportAreaID, UserAreaID) VALUES (?,?,?)", conn);
							insCmd.Parameters.Add("UserID", OleDbType.Integer).Value = pUserID;
							insCmd.Parameters.Add("SupportAreaID", OleDbType.Integer).Value = usStruct.SupportAreaID;
							insCmd.Parameters.Add("UserAreaID", OleDbType.Integer).Value = userAreaID;
							insCmd.ExecuteNonQuery();
						}
					}
				}
				conn.Close();

			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not save User Areas",e);
			}
			return(true);
		}
        
        
		/// <summary>
		/// Before deleting the user, it moves ticket, client and area references to the fixed user
		/// ID 81053 and deletes the user's messages. Success means exactly one Users row was
		/// removed.
		/// </summary>
		public static bool Delete(int userID)
		{
			bool success = false;
			OleDbConnection conn = DBCommands.newConnection();

			if(userID <= 0)
			{
				return(false);
			}

			try
			{
				conn.Open();
				// Dependent rows are handled before the Users row, so that no row still points at
				// the deleted ID.
				OleDbCommand cmd1 = new OleDbCommand("UPDATE Tickets SET CreatedUserID = 81053 WHERE CreatedUserID = " + userID.ToString(), conn);
				cmd1.ExecuteNonQuery();
				
                OleDbCommand cmd2 = new OleDbCommand("UPDATE Tickets SET Responsible_UserID = 81053 WHERE Responsible_UserID = " + userID.ToString(), conn);
				cmd2.ExecuteNonQuery();
				
                OleDbCommand cmd3 = new OleDbCommand("UPDATE Clients SET Responsible_UserID = 81053 WHERE Responsible_UserID = " + userID.ToString(), conn);
				cmd3.ExecuteNonQuery();
				
                OleDbCommand cmd4 = new OleDbCommand("UPDATE SxUserAreas SET UserID = 81053 WHERE UserID = " + userID.ToString(), conn);
				cmd4.ExecuteNonQuery();
				
                OleDbCommand cmd5 = new OleDbCommand("DELETE FROM Messages WHERE SavedUserID = " + userID.ToString(), conn);
				cmd5.ExecuteNonQuery();
				
                OleDbCommand cmd6 = new OleDbCommand("DELETE FROM Messages WHERE UserID = " + userID.ToString(), conn);
				cmd6.ExecuteNonQuery();
				
                OleDbCommand cmd7 = new OleDbCommand("DELETE FROM Users WHERE UserID = " + userID.ToString(), conn);
				
				if(cmd7.ExecuteNonQuery() == 1)
				{
					success = true;
				}
				conn.Close();
				Users.loadAll();
			}
			catch(Exception e)
			{
				conn.Close();
				DBCommands.WriteLog(e,-1);
				throw new Exception("Could not delete user",e);
			}
			return(success);
		}

		/// <summary>
		/// Serializable because these values sit in mUserAreas of a serializable User.
		/// </summary>
		[Serializable()]
		public struct UserAreasStruct
		{
			public int SupportAreaID;
		}

		/// <summary>
		/// Holds one country ID.
		/// </summary>
		public struct UserCountryStruct
		{
			public int UserCountryID;
		}
	}
}
