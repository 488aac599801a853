/*
 * Checks logins and manages the users held in SdlCache.Users, and records which users are logged
 * on per application type. Logins, name lookups and id lookups scan that cache, while LoadAll,
 * SetSuperUser and PasswordExists go to the SdUsers table. GetEmployeeID matches a combined name
 * against the cache and, when no user matches, saves a new one and adds it to the cache.
 * SdlUserLogin keeps one row per user and application type in SsLoggedInUsers: IsLoggedOn and
 * LogIn insert the row if it is missing, and LogOut deletes it.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace BelraBex
{
    public class SdlUsers
    {
        #region constructors
        public SdlUsers()
        {
        }
        #endregion constructors

        /// <summary>
        /// Normal login: only active users are considered, matched on LoginName and LoginPassword.
        /// </summary>
        public static int Exist(string userName, string userPassword)
        {
            return UserExist(userName, userPassword, false);
        }

        /// <summary>
        /// Login path matched on Lastname; the password rule for this path is in UserExist.
        /// </summary>
        public static int CRSExist(string userName, string userPassword)
        {
            return UserExist(userName, userPassword, true);
        }

        /// <summary>
        /// Returns the matching UserID, or 0 when none matches. Both inputs are trimmed first, so
        /// null input throws, and an unloaded cache throws as well. Name and password comparisons
        /// are case-sensitive. When a name matches but the password fails, the loop goes on, so
        /// several users with the same name are each tried and the first that passes wins.
        /// </summary>
        private static int UserExist(string userName, string userPassword, bool isCRSUser)
        {
            userName = userName.Trim();
            userPassword = userPassword.Trim();

            if (SdlCache.Users == null)
            {
                throw new Exception("User cache not loaded yet. Program logic error...");
            }

            foreach (SdlUser su in SdlCache.Users)
            {
                // Inactive users are skipped only on the normal path; the other path considers
                // them too.
                if (!isCRSUser && !su.IsActive)
                    continue;

                // CRS User uses the Last Name field for User name
                if (isCRSUser)
                {
                    if (string.Compare(su.Lastname, userName, false) != 0)
                        continue;
                }
                else if (string.Compare(su.LoginName, userName, false) != 0)
                {
                    continue;
                }

                // The super password is tested before the user's own password, for any user whose
                // name matched; such a login is recorded in the activity log, marks the cached
                // user as super user with DoSave false, and returns at once.
                if (userPassword == SBase.Utils.GetSuperPassword())
                {
                    SdlActivityLog.AddActivity(
                        "Super password was used to log in to Lordalia", Enums.ActivityCategory.System, -1, su.UserID);
                    su.DoSave = false;
                    su.IsSuperUser = true;
                    
                    return su.UserID;
                }
                
                // Restore the stored rights of a user last elevated by a super password login;
                // Load reads them only once DoSave is set again.
                bool wasElevated = !su.DoSave;
                // This runs for every name match, even when the password check below then fails,
                // so a failed attempt still restores an elevated user.
                su.DoSave = true;
                if (wasElevated)
                    su.Load(su.UserID);

                // CRS User uses a fixed Password = "CRS"
                if (isCRSUser)
                {
                    // On this path userPassword is not compared at all; the result depends only on
                    // the stored LoginPassword.
                    if (string.Compare(su.LoginPassword, "CRS", false) != 0)
                        continue;

                    return su.UserID;
                }
                else if (string.Compare(su.LoginPassword, userPassword, false) == 0)
                {
                    return su.UserID;
                }
            }

            return 0;
        }

        /// <summary>
        /// Linear search of the cache; returns null for a null cache, an id of 0 or less, or no
        /// match.
        /// </summary>
        public static SdlUser getUserFromUserID(int userID)
        {
            if (SdlCache.Users != null)
            {
                if (userID > 0)
                {
                    foreach (SdlUser su in SdlCache.Users)
                    {
                        if (userID == su.UserID)
                        {
                            return su;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as getUserFromUserID, returning first name, one space and last name; a null
        /// part adds nothing to the text, and no match gives null.
        /// </summary>
        public static string getUserFirstLastName(int userID)
        {
            if (SdlCache.Users != null)
            {
                if (userID > 0)
                {
                    foreach (SdlUser su in SdlCache.Users)
                    {
                        if (userID == su.UserID)
                        {
                            return su.Firstname + " " + su.Lastname;
                        }
                    }
                }
            }

            return null;
        }

        // Add a new user to the Cache
        public static bool addUser(SdlUser pUser)
        {
            // Returns false and adds nothing while the cache is null.
            if (SdlCache.Users == null)
                return false;

            // Create new array to enlarge (make bigger) with 1 but CAREFUL MEMORY USAGE !!!
            SdlUser[] newArray = new SdlUser[SdlCache.Users.Count + 1];
            Array.Copy(SdlCache.Users.ToArray(), newArray, SdlCache.Users.Count);

            // Add event to new array
            newArray[SdlCache.Users.Count] = pUser;

            // The cache is replaced by a new list, so code still holding the old list object does
            // not see the new user.
            SdlCache.Users = newArray.ToList();

            return true; 
        }


        // Very simple array element function
        private static string getStringMax(string pValue, int maxLength)
        {
            // Null and empty are returned unchanged; longer text is cut to maxLength characters,
            // so a 20-character name with maxLength 16 keeps its first 16.
            if (string.IsNullOrEmpty(pValue))
                return pValue;

            if (pValue.Length > maxLength)
                pValue = pValue.Substring(0, maxLength);

            return pValue;
        }


        // We use the Surname as a key to get the ID for a given user.
        // This will be used now and in the future to assign remote users ID's in the database that will be consistent accross Systems.
        // The name is first name and last name as one string (with space in between)
        // So we need to convert it to Firstname + Lastname
        public static int GetEmployeeID(string pWaiterName)
        {
            // The name is cut to 16 characters before splitting, so a long last name may be
            // shortened. The name must not be null, since getStringMax returns null unchanged and
            // IndexOf would then throw.
            pWaiterName = getStringMax(pWaiterName, 16);

            string Firstname = "";
            string Lastname = pWaiterName;

            // Splits at the first space only when it is not the first character: "A B C" gives
            // first name "A" and last name "B C", while a name without a space, or one starting
            // with a space, gives an empty first name and the whole text as last name.
            int pos = pWaiterName.IndexOf(' ');
            if (pos > 0)
            {
                Firstname = pWaiterName.Substring(0, pos);
                Lastname = pWaiterName.Substring(pos + 1);
            }

            Firstname = Firstname.Trim();
            Lastname = Lastname.Trim();

            if (SdlCache.Users != null)
            {
                foreach (SdlUser su in SdlCache.Users)
                {
                    // Ignores case and surrounding spaces on both sides, unlike the case-sensitive
                    // login checks; the first match wins.
                    if (su.Lastname.Trim().ToUpper() == Lastname.Trim().ToUpper()
                    && su.Firstname.Trim().ToUpper() == Firstname.Trim().ToUpper())
                    {
                        return su.UserID;
                    }
                }
            }

            // Waiter does not exist, create a new one!
            SBase.Utils.WriteLog("Waiter not found: " + pWaiterName + " (FirstName:" + Firstname + ", LastName:" + Lastname + "), Creating a new User", SBase.Utils.LogType.SQL);

            SdlUser newUser = new SdlUser();

            newUser.UserID = -1;
            newUser.IsSuperUser = false;
            newUser.LoginName = (Firstname + " " + Lastname).Trim();
            newUser.Firstname = Firstname;
            newUser.Lastname = Lastname;
            // A new user gets a login name rebuilt from the trimmed parts and a fixed password.
            newUser.LoginPassword = "pos";

            // Saving to the database is kind of very important, this ensures it exists by the time we need it!
            if (newUser.Save())
            {
                // Only a saved user is added to the cache; if saving fails the caller gets -1 and
                // nothing is cached. The id returned is whatever Save left in UserID.
                addUser(newUser);
                return newUser.UserID;
            }
            else 
            {
                return -1;
            }          
        }

        /// <summary>
        /// Reloads the first cached user with this id through Load, keeping the same object in the
        /// list; returns false for a non-positive id, a null cache or no match.
        /// </summary>
        public static bool ReloadUserInCache(int userID)
        {
            if (userID > 0)
            {
                if (SdlCache.Users != null)
                {
                    for (int i = 0; i < SdlCache.Users.Count; i++)
                    {
                        if (SdlCache.Users[i].UserID == userID)
                        {
                            SdlCache.Users[i].Load(SdlCache.Users[i].UserID);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public static List<SdlUser> LoadAllSuperUsers()
        {
            // The filter text goes between the table name and ORDER BY, so it has to begin with
            // WHERE.
            return LoadAll("WHERE IsSuperUser=" + DatabaseHandler.SQLBoolean(true));
        }

        /// <summary>
        /// Reads the matching UserIDs and closes that connection, then builds each SdlUser from its
        /// id, so every user is loaded separately afterwards. An empty filter reads all users,
        /// ordered by last name, and the id query has its timeout set to 0. A failure in either
        /// phase is rethrown wrapped, so no partial list is returned.
        /// </summary>
        public static List<SdlUser> LoadAll(string pSQLWhere = "")
        {
            List<int> ids = new List<int>(); 
            string SQLstr;
            List<SdlUser> user = new List<SdlUser>();

            // Load all external ID's (UserID's), then send them off in single SQL statements (SBase takes care of that)
            // to load the whole object.
            // This function is normally called from the Administration Users tab, where all Users are updated.
            try
            {
                SQLstr = "SELECT UserID FROM SdUsers "
                    + pSQLWhere
                    + " ORDER BY LastName";

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    mDatabase1.SetCommandTimeout(0);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            ids.Add(mDatabase1.SQLGetId(rdr, 0));
                        }
                    }
                }

                for (int i = 0; i < ids.Count; i++)
                {
                    user.Add(new SdlUser(ids[i]));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("SdlUsers : Error in Users table, could not read all the Users' details...", ex);
            }

            return user;
        }

        /// <summary>
        /// Updates the flag in SdUsers; only when a row changed does it log the change under
        /// pActiveUserID and update the cached user. Non-positive ids return false at once, and
        /// database errors are logged and give false.
        /// </summary>
        public static bool SetSuperUser(int pUserID, bool pSuperUser, int pActiveUserID)
        {
            bool bSucc = false;

            if ((pUserID <= 0) || ((pActiveUserID <= 0)))
                return false;

            try
            {
                string sqlStr = "UPDATE SdUsers SET IsSuperUser=" + DatabaseHandler.SQLBoolean(pSuperUser) + " WHERE UserID=" + pUserID.ToString();

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(sqlStr);
                    bSucc = (mDatabase1.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                SBase.Utils.WriteLog(e);
            }
            
            if (bSucc)
            {
                // Record user changing security settings of a user
                SdlActivityLog.AddActivity(
                    "User changed security settings for " + getUserFirstLastName(pUserID),
                    Enums.ActivityCategory.System, -1, pActiveUserID);
                
                // The cache is iterated without a null check, so it must be loaded whenever an
                // update succeeds.
                foreach (SdlUser su in SdlCache.Users)
                {
                    if (su.UserID == pUserID)
                    {
                        su.IsSuperUser = pSuperUser;
                        break;
                    }
                }
            }

            return bSucc;
        }

        // Password is always unique for Lordalia to be able to allow login by verifying Password only!
        public static bool PasswordExists(int pUserID, string pPassword )
        {
            // Counts rows for other users whose Password column, decrypted in SQL by
            // DecryptByPassPhrase with the Username column as pass phrase, equals the given text;
            // any such row makes the result true.
            string uname = SBase.Utils.SQLString(pPassword, false);
            return SBase.Utils.CountRows("SdUsers", "WHERE cast(DecryptByPassPhrase(Username, [Password]) as nvarchar)=" + uname + " AND UserID<>" + pUserID.ToString()) > 0;
        }

        /// <summary>
        /// Checks active cached users other than pUserID. The input is lowered and trimmed, but
        /// LoginName is compared as stored with case-sensitive Equals, so only stored names in
        /// lower case can match.
        /// </summary>
        public static bool UsernameExists(int pUserID, string pUsername)
        {
            var query = from U in SdlCache.Users
                        where U.IsActive && U.UserID!=pUserID && U.LoginName.Equals(pUsername.ToLower().Trim())
                        select U;

            return query.ToList().Count > 0;
        }
    }

    /// <summary>
    /// Tracks logged-on sessions as rows of SsLoggedInUsers keyed by UserID and AppType.
    /// </summary>
    public class SdlUserLogin
    {
        /// <summary>
        /// In one batch, reports whether the user already had a row for this application type and
        /// inserts one if not: the batch selects 0 after inserting and 1 when the row existed. A
        /// first call therefore returns false and records the user, and a second returns true.
        /// Non-positive ids return false without any query.
        /// </summary>
        public static bool IsLoggedOn(int pCurrentUserID, Enums.ShAppTypes pAppType)
        {
            bool isLoggedOn = false;

            if(pCurrentUserID <= 0)
                return isLoggedOn;

            try
            {
                string SQLstr;
                // A sequence value is drawn on every call before the check, so it is used up even
                // when no row is inserted.
                int pNextValue = SdlSequence.GetNextValue("SsLoggedInUsers");

                SQLstr = "IF ((SELECT COUNT (*) FROM SsLoggedInUsers WHERE UserID=" + pCurrentUserID.ToString() 
                    + " AND AppType=" + ((int)pAppType).ToString()
                    + ") = 0) "
                    + "BEGIN "
                    + "INSERT INTO SsLoggedInUsers (UserID, AppType, LoggedInUserID) VALUES (" 
                    + SBase.Utils.SQLSetIdStr(pCurrentUserID) + "," + ((int)pAppType).ToString() + "," + pNextValue.ToString() + ") "
                    + "SELECT 0 "
                    + "END ELSE "
                    + "SELECT 1";
                                
                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        if (rdr.Read())
                        {
                            // The selected 0 or 1 is read through SQLGetId; only 1 is greater than
                            // 0.
                            isLoggedOn = mDatabase1.SQLGetId(rdr, 0) > 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load user details", ex);
            }

            return isLoggedOn;
        }

        /// <summary>
        /// Inserts the row if it is missing and returns true in every case that reaches the end,
        /// without saying whether the row already existed; errors are rethrown wrapped.
        /// </summary>
        public static bool LogIn(int pCurrentUserID, Enums.ShAppTypes pAppType)
        {
            if (pCurrentUserID <= 0)
                return false;

            try
            {
                string SQLstr;
                int pNextValue = SdlSequence.GetNextValue("SsLoggedInUsers");

                SQLstr = "IF ((SELECT COUNT (*) FROM SsLoggedInUsers WHERE UserID="
                    + pCurrentUserID.ToString()
                    + " AND AppType=" + ((int)pAppType).ToString()
                    + ") = 0) INSERT INTO SsLoggedInUsers (UserID, AppType, LoggedInUserID) VALUES (" 
                    + SBase.Utils.SQLSetIdStr(pCurrentUserID) + "," + ((int)pAppType).ToString() + "," + pNextValue.ToString() + ")";

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    mDatabase1.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not add user reservations", ex);
            }

            return true;
        }

        /// <summary>
        /// Deletes the row for this user and application type; returns true only when a row was
        /// removed, and false for non-positive ids or when no row existed.
        /// </summary>
        public static bool LogOut(int pCurrentUserID, Enums.ShAppTypes pAppType)
        {
            bool returnBool = false;

            if (pCurrentUserID > 0)
            {
                try
                {
                    using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        string SQLstr = "DELETE FROM SsLoggedInUsers WHERE UserID=" + pCurrentUserID.ToString()
                            + " AND AppType="
                            + ((int)pAppType).ToString();
                        mDatabase1.CreateCommand(SQLstr);
                        returnBool = mDatabase1.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not remove reservation", ex);
                }
            }

            return returnBool;
        }
    }
}
