/*
 * Reads and writes the SdActivities log table and shapes its rows for display. GetActivities
 * builds a SELECT whose WHERE clause depends on which filter is set: a reservation id, a table
 * name, or only a date range. It then reads each row and looks up the user's name.
 * ActivitiesLoadWeb filters that list again in memory by user and category and adds a category
 * label. AddActivity and AddGroupActivity both go through the private addActivity, which takes the
 * next id from SdlSequence and inserts one row stamped with the current time. The category ids and
 * names in LoadCategories are repeated in ActivitiesLoadWeb, so the two lists must be changed
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using SBase;
using static SBase.Utils;

namespace BelraBex
{
    public class SdlActivityLog
    {
        /// <summary>
        /// Holds the values one log entry needs; its members match the parameters that AddActivity
        /// takes.
        /// </summary>
        public struct AddActivityData
        {
            public string Description { get; set; }
            public Enums.ActivityCategory Category { get; set; }
            public int Tag { get; set; }
            public int ActiveUserID { get; set; }
        }

        /// <summary>
        /// One display row built by ActivitiesLoadWeb. Tag is typed object, and ActivitiesLoadWeb
        /// leaves the integer tag in it.
        /// </summary>
        public struct ActivityDatatableView
        {
            public int UserID;
            public string Description;
            public DateTime ActionDate;
            public string UserName;
            public int Category;
            public string CategoryName;
            public object Tag;
        }

        /// <summary>
        /// An id/name pair returned by LoadCategories. CategoryID uses the same numbers that are
        /// stored in SdActivities.Category and tested in ActivitiesLoadWeb.
        /// </summary>
        public struct Categories
        {
            public int CategoryID;
            public string CategoryName;
        }

        /// <summary>
        /// Only one filter mode applies. A positive pResID wins over pTableName, and when neither
        /// is set only the date range filters. pSearchDates matters only in the reservation and
        /// table modes, because the plain mode always limits by date. A pSelectedCategory or
        /// pUserID of zero or less adds no filter. Any failure is rethrown wrapped in a general
        /// exception.
        /// </summary>
        public static List<Structs.ActivityDetails> GetActivities(DateTime pStart, DateTime pEnd, int pResID, string pTableName, bool pSearchDates, int pSelectedCategory = -1, int pUserID = -1)
        {
            var lActivities = new List<Structs.ActivityDetails>();
            Structs.ActivityDetails lActivity = new Structs.ActivityDetails();
            try
            {
                string lComm = "SELECT UserID, Description, ActionDate, Category, Tag FROM SdActivities";
                // Reservation mode matches entries in the Reservation or Conference category whose
                // Tag holds this reservation id, which is how addActivity records the reservation.
                if (pResID > 0)
                {
                    lComm += " WHERE ((Category=@Category OR Category=@CategoryConf) AND Tag=@ResID)";                    
                    if (pSearchDates)
                        lComm += " AND (ActionDate >= @Start AND ActionDate <= @End)";
                }
                else if (!string.IsNullOrEmpty(pTableName))
                {
                    // Table mode searches the description for the table label in two spellings,
                    // "Table : name" and "Table: name", so entries written with either spacing are
                    // found.
                    lComm += " WHERE (Description LIKE @TableFilter OR Description LIKE @TableFilterNoSpace AND Category=@Category)";
                    if (pSearchDates)
                        lComm += " AND (ActionDate >= @Start AND ActionDate <= @End)";

                }
                else
                    lComm += " WHERE (ActionDate >= @Start AND ActionDate <= @End)";
                
                // The extra filters start with AND. That works because each branch above has
                // already opened a WHERE clause.
                if(pSelectedCategory > 0)
                {
                    lComm += " AND Category = " + pSelectedCategory;
                }

                if(pUserID > 0)
                {
                    lComm += " AND UserID = " + pUserID;
                }

                // DESC applies only to Tag. The output is ordered by user, then date and category
                // ascending.
                lComm += " ORDER BY UserID,ActionDate,Category,Tag DESC";

                using (var lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    // Parameters are added only for the placeholders that the chosen mode put into
                    // the text.
                    lDb.CreateCommand(lComm);
                    if (pResID > 0)
                    {
                        lDb.AddParameter("@Category", DbType.Int32, (int)Enums.ActivityCategory.Reservation, ParameterDirection.Input);
                        lDb.AddParameter("@CategoryConf", DbType.Int32, (int)Enums.ActivityCategory.Conference, ParameterDirection.Input);
                        lDb.AddParameter("@ResID", DbType.Int32, pResID, ParameterDirection.Input);
                    }
                    else if (!string.IsNullOrEmpty(pTableName))
                    {
                        lDb.AddParameter("@Category", DbType.Int32, (int)Enums.ActivityCategory.POS, ParameterDirection.Input);
                        lDb.AddParameter("@TableFilter", DbType.String, "%Table : " + pTableName + "%", ParameterDirection.Input);
                        lDb.AddParameter("@TableFilterNoSpace", DbType.String, "%Table: " + pTableName + "%", ParameterDirection.Input);
                    }
                    // The date parameters are added in every mode, whether or not the query text
                    // uses them. The start is cut to midnight of pStart's day.
                    lDb.AddParameter("@Start", DbType.DateTime, pStart.Date, ParameterDirection.Input);
                    // The end moves to the last millisecond of pEnd's day. Any time on that day
                    // becomes 23:59:59.999, so the whole end day is included.
                    lDb.AddParameter("@End", DbType.DateTime, pEnd.Date.AddDays(1).AddMilliseconds(-1), ParameterDirection.Input);

                    using (var lReader = lDb.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lActivity = new Structs.ActivityDetails();
                            lActivity.UserID = lDb.SQLGetId(lReader, 0);
                            // The user name is looked up separately for each row read.
                            lActivity.UserName = SdlUsers.getUserFirstLastName(lActivity.UserID);
                            lActivity.Description = lDb.SQLGetString(lReader, 1);
                            lActivity.ActionDate = lDb.SQLGetDateTime(lReader, 2);
                            lActivity.Category = lDb.SQLGetId(lReader, 3);
                            lActivity.Tag = lDb.SQLGetId(lReader, 4);
                            lActivities.Add(lActivity);
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                throw new Exception("Could not load activity details", lException);
            }
            // The list is empty, not null, when no rows match.
            return lActivities;
        }

        /// <summary>
        /// Add a activity to the log.
        /// </summary>
        /// <param name="pDescription">The description.</param>
        /// <param name="pCategory">The category.</param>
        /// <param name="pTag">The primary selector (Res ID).</param>
        /// <param name="pUserID">The user ID.</param>
        public static void AddActivity(string pDescription, Enums.ActivityCategory pCategory, int pTag, int pUserID)
        {
            // Entries whose user id is zero or less are skipped without error inside addActivity.
            addActivity(pDescription, pCategory, pTag, pUserID);
        }

        /// <summary>
        /// pTag is passed to SdhGroupReservation.GetGroupResIDs. One entry is written for each id
        /// returned, tagged with that id so that GetActivities' reservation mode finds it. A null
        /// result writes nothing.
        /// </summary>
        public static void AddGroupActivity(string pDescription, Enums.ActivityCategory pCategory, int pTag, int pUserID)
        {
            var lResIDs = SdhGroupReservation.GetGroupResIDs(pTag);
            if(lResIDs != null)
            foreach (int pResID in lResIDs)
            {
                addActivity(pDescription, pCategory, pResID, pUserID);
            }
        }

        /// <summary>
        /// Add a activity to the log.
        /// </summary>
        /// <param name="pDescription">The description.</param>
        /// <param name="pCategory">The category.</param>
        /// <param name="pTag">The primary selector (Res ID).</param>
        /// <param name="pUserID">The user ID.</param>
        private static void addActivity(string pDescription, Enums.ActivityCategory pCategory, int pTag, int pUserID)
        {
            try
            {
                // Without a positive user id nothing is written and no error is raised.
                if (pUserID <= 0)
                    return;

                // The id comes from the sequence before the insert, so each entry gets its own
                // ActivityID.
                int lActivityID = SdlSequence.GetNextValue("SdActivities");
                // Every value except ActionDate is put straight into the SQL text through
                // SQLSetIdStr and Tables.SQLString. Only ActionDate is passed as a parameter.
                string lComm = "INSERT INTO SdActivities (ActivityID,UserID,Description,ActionDate,Category,Tag) " +
                               "VALUES(" + SQLSetIdStr(lActivityID) + "," + SQLSetIdStr(pUserID) + "," + Tables.SQLString("SdActivities", "Description", pDescription) + ",@ActionDate," + SQLSetIdStr((int)pCategory) + "," + SQLSetIdStr(pTag) + ")";

                using (var lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    lDb.CreateCommand(lComm);
                    lDb.SetCommandTimeout(0);
                    // The entry is stamped with the local time on this machine.
                    lDb.AddParameter("@ActionDate", DbType.DateTime, DateTime.Now, ParameterDirection.Input);
                    lDb.ExecuteNonQuery();
                }

            }
            catch (Exception lException)
            {
                // The error is logged first and then rethrown, so the caller still sees the
                // failure.
                SBase.Utils.WriteLog(lException, LogType.Error);
                throw new Exception("Could not save activity details in class SdlActivityLog", lException);
            }
        }

 
        /// <summary>
        /// Loads available categories
        /// </summary>
        /// <returns>A list of all available activitiy Categories</returns>
        public static List<Categories> LoadCategories(Enums.ShAppTypes pCurrentApp)
        {
            // Returns a fixed list. "All" with id -1 comes first, and passing -1 on to
            // GetActivities adds no category clause because it is not positive. POSAdmin leaves
            // out Conference and Reservation, so its list keeps 14 of the 16 entries.
            var lList = new List<Categories>();
            try
            {
                Categories lCat = new Categories();
                lCat.CategoryID = -1;
                lCat.CategoryName = "All";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 6;
                lCat.CategoryName = "POS";
                lList.Add(lCat);

                // Conference and Reservation are offered only outside the POSAdmin app.
                if (pCurrentApp != Enums.ShAppTypes.POSAdmin)
                {
                    lCat = new Categories();
                    lCat.CategoryID = 7;
                    lCat.CategoryName = "Conference";
                    lList.Add(lCat);

                    lCat = new Categories();
                    lCat.CategoryID = 1;
                    lCat.CategoryName = "Reservation";
                    lList.Add(lCat);
                }

                lCat = new Categories();
                lCat.CategoryID = 2;
                lCat.CategoryName = "System";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 3;
                lCat.CategoryName = "Transaction";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 4;
                lCat.CategoryName = "Contact";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 5;
                lCat.CategoryName = "Invoice";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 8;
                lCat.CategoryName = "Stock";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 9;
                lCat.CategoryName = "Rates";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 10;
                lCat.CategoryName = "Account";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 11;
                lCat.CategoryName = "Reviews";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 12;
                lCat.CategoryName = "Housekeeping";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 13;
                lCat.CategoryName = "Automated Correspondence";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 14;
                lCat.CategoryName = "Custom Documents";
                lList.Add(lCat);

                lCat = new Categories();
                lCat.CategoryID = 15;
                lCat.CategoryName = "Products";
                lList.Add(lCat);

                return lList;
            }
            catch(Exception lException)
            {
                throw new Exception("Could not load Catagories", lException);
            }
        }

        
        /// <summary>
        /// Filters an already loaded list in memory. A pUserID of zero or less keeps every user,
        /// and a negative pCategoryID keeps every category. For example, pUserID 0 with pCategoryID
        /// 6 keeps the POS entries of all users. A category of 0 counts as a real filter here,
        /// unlike in GetActivities.
        /// </summary>
        public static List<ActivityDatatableView> ActivitiesLoadWeb(List<Structs.ActivityDetails> pActivities, int pCategoryID, int pUserID)
        {
            try
            {
                var lActivityList = new List<ActivityDatatableView>();
                ActivityDatatableView lObject;

                foreach (Structs.ActivityDetails lActivity in pActivities)
                {
                    lObject = new ActivityDatatableView();
                    if (lActivity.UserID == pUserID || pUserID <= 0)
                    {
                        if (lActivity.Category == pCategoryID || pCategoryID < 0)
                        {
                            lObject.UserName = lActivity.UserName;
                            lObject.ActionDate = lActivity.ActionDate;
                            lObject.Tag = lActivity.Tag > 0 ? lActivity.Tag.ToString() : "";

                            // These labels repeat the LoadCategories names. An id outside 1 to 15
                            // leaves CategoryName null.
                            if (lActivity.Category == 6)
                                lObject.CategoryName = "POS";
                            else if (lActivity.Category == 1)
                                lObject.CategoryName = "Reservation";
                            else if (lActivity.Category == 2)
                                lObject.CategoryName = "System";
                            else if (lActivity.Category == 3)
                                lObject.CategoryName = "Transaction";
                            else if (lActivity.Category == 4)
                                lObject.CategoryName = "Contact";
                            else if (lActivity.Category == 5)
                                lObject.CategoryName = "Invoice";
                            else if (lActivity.Category == 7)
                                lObject.CategoryName = "Conference";
                            else if (lActivity.Category == 8)
                                lObject.CategoryName = "Stock";
                            else if (lActivity.Category == 9)
                                lObject.CategoryName = "Rates";
                            else if (lActivity.Category == 10)
                                lObject.CategoryName = "Account";
                            else if (lActivity.Category == 11)
                                lObject.CategoryName = "Reviews";
                            else if (lActivity.Category == 12)
                                lObject.CategoryName = "Housekeeping";
                            else if (lActivity.Category == 13)
                                lObject.CategoryName = "Automated Correspondence";
                            else if (lActivity.Category == 14)
                                lObject.CategoryName = "Custom Documents";
                            else if (lActivity.Category == 15)
                                lObject.CategoryName = "Products";
                            lObject.Description = lActivity.Description;
                            lObject.Category = lActivity.Category;
                            lObject.Tag = lActivity.Tag;

                            // Only entries that pass both filters are added. The input list is not
                            // changed.
                            lActivityList.Add(lObject);
                        }
                    }
                }
                return lActivityList;
            }
            catch(Exception lException)
            {
                throw new Exception("Could not load list", lException);
            }
        }
    }
}
