/*
 * Finds active contacts whose birthday, moved into this year or next year, falls in a date range,
 * reading the shared contacts table. Exist counts the matches. GetBirthdays loads each match with
 * its most recent arrival date and its number of active reservations. Both build the same
 * condition from getWhereSQLStr and bind @Start and @End the same way, so the count and the list
 * agree. Database errors come back wrapped in a new exception with the original as its inner
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;

namespace BelraBex
{
    /// <summary>
    /// Designed to handle information from the Sd_Contacts table.
    /// </summary>
    public class GarletorBirthdays
    {
        #region public static functions

        #region DATABASE
        /// <summary>
        /// True when at least one contact matches; the count is read from the first column of the
        /// single result row.
        /// </summary>
        public static bool Exist(DateTime pStartDate, DateTime pEndDate)
        {
            bool vExist = false;
            try
            {
                string vSql = " SELECT COUNT(*) " +
                              "FROM " + GarletorCache.GetSharedTableName("SdContacts") + " C " +
                              getWhereSQLStr();

                using (IDatabase vDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    vDatabase.CreateCommand(vSql, null);
                    vDatabase.AddParameter("@Start", DbType.DateTime, pStartDate, ParameterDirection.Input);
                    // Only the date part of the end is bound, and the condition converts both
                    // bounds to DATE, so times of day never narrow the range.
                    vDatabase.AddParameter("@End", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        if (vReader.Read())
                        {
                            vExist = vDatabase.SQLGetId(vReader, 0) > 0 ? true : false;
                        }
                    }
                }
            }
            catch (Exception vException)
            {
                throw new Exception("Could not check Birthdays exist", vException);
            }
            return vExist;
        }

        public static List<Structs.BirthdaysStruct> GetBirthdays(DateTime pStartDate, DateTime pEndDate)
        {
            List<Structs.BirthdaysStruct> vBirthdays = new List<Structs.BirthdaysStruct>();
            try
            {
                // Columns by index: names 0 and 1, birth date 2, email 3, red flag 4, latest
                // DateArrival 5, count of active reservations 6 and ContactID 7; rows come with
                // the earliest birth year first.
                string vSql = " SELECT C.Firstname,C.Lastname,C.Birthdate,C.EmailAddress,C.RedFlag,(SELECT TOP 1 DateArrival FROM SdReservations WHERE SdReservations.ContactID=C.ContactID ORDER BY DateArrival Desc),(SELECT COUNT(*) FROM SdReservations WHERE SdReservations.ContactID=C.ContactID AND SdReservations.IsActive= " + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + "),C.ContactID " +
                              "FROM " + GarletorCache.GetSharedTableName("SdContacts") + " C " +
                              getWhereSQLStr() +
                              " ORDER BY YEAR(C.Birthdate) ASC";

                using (IDatabase vDatabase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    vDatabase.CreateCommand(vSql, null);
                    vDatabase.AddParameter("@Start", DbType.DateTime, pStartDate, ParameterDirection.Input);
                    vDatabase.AddParameter("@End", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    using (DbDataReader vReader = vDatabase.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            Structs.BirthdaysStruct oBirthday = new Structs.BirthdaysStruct();
                            oBirthday.GuestName = vDatabase.SQLGetString(vReader, 0) + " " + vDatabase.SQLGetString(vReader, 1);
                            DateTime lvBirthDate = vDatabase.SQLGetDateTime(vReader, 2);
                            oBirthday.BirthDate = lvBirthDate;
                            // Age is the difference of calendar years, which is the age reached on
                            // this year's birthday whether or not that day has passed; a match
                            // found through next year's birthday still shows this year's age.
                            oBirthday.Age = DateTime.Now.Year - lvBirthDate.Year;

                            oBirthday.EmailAddress = vDatabase.SQLGetString(vReader, 3);
                            // The red flag column is shown as the text Yes or No.
                            oBirthday.BlackListed = vReader.GetBoolean(4) ? "Yes" : "No";
                            oBirthday.LastVisitDate = vDatabase.SQLGetDateTime(vReader, 5);
                            oBirthday.Visits = Convert.ToInt16(vDatabase.SQLGetId(vReader, 6));
                            oBirthday.ContactID = vDatabase.SQLGetId(vReader, 7);
                            vBirthdays.Add(oBirthday);
                        }
                    }
                }
            }
            catch (Exception vException)
            {
                throw new Exception("Could not load Birthdays", vException);
            }
            return vBirthdays;
        }

        /// <summary>
        /// Each birth date is moved to the current year and to the next year and compared with
        /// the range.
        /// </summary>
        private static string getWhereSQLStr()
        {
            // Adding the year difference to the birth date gives this year's birthday, and one
            // more year gives next year's, so a range that crosses the year end still catches a
            // birthday early in the new year; SQL Server's DATEADD turns a 29 February birthday
            // into 28 February in other years.
            string lvYears = @"DATEPART(Year, GETDATE()) - DATEPART(Year, C.Birthdate)";
            string lvNewDate = @"DATEADD(Year, " + lvYears + ", C.Birthdate)";
            string lvNextDate = @"DATEADD(Year, (" + lvYears + ") + 1, C.Birthdate)";

            // Leaves out ContactID 1, inactive contacts, contacts with no birth date, and those
            // whose birth year is this year or last year, where lvYears is 0 or 1.
            return " WHERE C.Birthdate IS NOT NULL AND C.ContactID<>" + 1 + " " +
                    "AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " " +
                    "AND ( (" + lvYears + " > 1) AND (CONVERT(DATE, " + lvNewDate + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End) " +
                    "OR CONVERT(DATE, " + lvNextDate + ") BETWEEN CONVERT(DATE, @Start) AND CONVERT(DATE, @End)))";
        }
        #endregion
        #endregion
    }
}
