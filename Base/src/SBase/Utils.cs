using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using Ionic.Zip;
using Microsoft.Win32;

namespace SBase
{
    /// <summary>
    /// This is the main class for Utils mehtods
    /// All common mehtods are here for use all over the entire system
    /// </summary>
    public class Utils
    {
        public const string Version = "05.00.00";

        public static bool AutoSave { get; set; }
        private static bool mActive = false;
        public static bool Active { get { return mActive; } set { mActive = value; } }
        
                     
        public const string SupportEmail = "support@lordalia.example";
        private static string mConnectionStr = "";

        private static string mReportsPath = "";
        public const string SMSPassword = "<sms-password>";
        public const string SMSUserName = "sms.user@lordalia.example";
        public const string SystemOrderNumber = "LORDALIA VARIANCE";
        public const int intNegOne = -1;
        /// <summary>
        /// Marks an id that has no database row yet. SQLObjectGetId returns the same -1 for NULL
        /// fields, and SQLSetIdParm and SQLSetIdStr turn any negative id back into NULL, so the
        /// value round-trips between code and database.
        /// </summary>
        public const int cNewRecord = -1;

        // closing types of the accounting close date (the int callers pass 3 for expenses)
        public static class CloseType
        {
            public const int Expense = 3;
        }



        // If using guest surveys
        private static bool mSurveyActive = false;
        public static bool SurveyActive { get { return mSurveyActive; } set { mSurveyActive = value; } }

        /// <summary>
        /// Returns true only when a handler for the given database name, or for the default
        /// database when the name is empty, can open and close a connection. Any exception along
        /// the way gives false instead of being thrown.
        /// </summary>
        public static bool CheckSQLConnection(string pSharedDBName = "")
        {
            IDatabase lTempDB = null;
            try
            {
                if (!string.IsNullOrEmpty(pSharedDBName))
                {
                    lTempDB = DatabaseHandler.GetDatabaseHandler(pSharedDBName);
                }
                else
                {
                    lTempDB = DatabaseHandler.GetDatabaseHandler("");
                }
                // Opening and then closing at once only proves that a connection can be made; no
                // command is run.
                lTempDB.OpenConnection();
                lTempDB.CloseConnection();
            }
            catch
            {
                // The handler is still null when GetDatabaseHandler itself threw, hence the
                // null-conditional close.
                lTempDB?.CloseConnection();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Asks a default handler for the name of the database it points to. DataBaseRestore calls
        /// this again for every statement that names the database.
        /// </summary>
        public static string DatabaseName()
        {
            using (var lDBB = DatabaseHandler.GetDatabaseHandler(""))
            {
                return lDBB.Database();
            }
        }

        /// <summary>
        /// Gives the data source of the default handler; DataBaseRestore builds its connection
        /// string to the master database from this server name.
        /// </summary>
        public static string DatabaseServerName()
        {
            using (var lDBB = DatabaseHandler.GetDatabaseHandler(""))
            {
                return lDBB.DataSource();
            }
        }

        private static string mBaseDirectory = "";
        /// <summary>
        /// The name of a parent folder derived from the application base directory is worked out
        /// once, cached in mBaseDirectory, and checked for the text Hosted_Servers.
        /// </summary>
        public static bool IsHostedByLordalia()
        {
            if (string.IsNullOrEmpty(mBaseDirectory))
            {
                try
                {
                    mBaseDirectory = new FileInfo(AppDomain.CurrentDomain.BaseDirectory).Directory.Parent.Name;
                }
                catch
                {
                    // An empty cache is not remembered as a result, so a failed lookup is tried
                    // again on the next call and returns false until it succeeds.
                    mBaseDirectory = "";
                }
            }
            return mBaseDirectory.Contains("Hosted_Servers");
        }

        /// <summary>
        /// Lazily reads ReportsPath from the first AppSettings row of the config file in the base
        /// directory; a later call to the setter replaces the cached value.
        /// </summary>
        public static string DefaultReportsPath
        {
            get
            {
                if (string.IsNullOrEmpty(mReportsPath))
                {
                    Config lConfig = new Config();
                    lConfig.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config");
                    // A null ReportsPath leaves an empty string, which the next step turns into a
                    // lone backslash.
                    mReportsPath = lConfig.AppSettings[0].IsReportsPathNull() ? "" : lConfig.AppSettings[0].ReportsPath.Trim();
                }
                // This runs on every get, so a path given through the setter without a trailing
                // backslash also gains one before it is returned.
                if (!mReportsPath.EndsWith("\\"))
                {
                    mReportsPath += "\\";
                }
                return mReportsPath;
            }
            set
            {
                mReportsPath = value;
            }
        }

        public static bool SurveyManualControl
        {
            get { return mSurveyManualControl; }
            set { mSurveyManualControl = value; }
        }
        private static bool mSurveyManualControl = false;

        /// <summary>
        /// Only a DNS lookup of one fixed host name is made; success of that lookup is taken as
        /// internet access, and no connection is opened.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            try
            {
                Dns.GetHostEntry("services.lordalia.example");
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Returns false for null or empty text, for text that is not an absolute URI, for a URI
        /// without a host, or when the host name cannot be resolved.
        /// </summary>
        public static bool CanConnectToHost(string pUrl)
        {
            try
            {
                if (pUrl == null || pUrl.Length <= 0)
                {
                    return false;
                }
                // Malformed or relative text makes the Uri constructor throw, which the catch
                // turns into false.
                var uri = new Uri(pUrl);
                if (uri == null || uri.Host == null || uri.Host.Length <= 0)
                {
                    return false;
                }
                // Only the name is resolved; no port is contacted, so a host that resolves but
                // refuses connections still gives true.
                Dns.GetHostEntry(uri.Host);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the SMTP port from the name of a marker file in the base directory, falling back
        /// to 587 when there is none or it cannot be read.
        /// </summary>
        public static int EmailAPIPort()
        {
            int lPortNumber = 587;
            try
            {
                // Get the port number from the App port files
                DirectoryInfo MyDirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // If several .port files exist, whichever GetFiles lists first wins; its order is
                // not specified.
                FileInfo[] MyFileInfo = MyDirInfo.GetFiles("*.port");
                if (MyFileInfo != null)
                {
                    if (MyFileInfo.Length > 0)
                    {
                        // TryParse sets lPortNumber to 0 when it fails, so the default is put
                        // back. A file named 2525.port gives 2525, while mail.port gives 587.
                        if (!int.TryParse(MyFileInfo[0].Name.Replace(".port", ""), out lPortNumber))
                        {
                            lPortNumber = 587;
                        }
                    }
                }
            }
            catch
            {
                lPortNumber = 587;
            }
            return lPortNumber;
        }

        private static void KillProcess(string processName)
        {
            try
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    if (!process.CloseMainWindow())
                    {
                        process.Kill();
                    }
                }
            }
            catch
            {

            }
        }

        public static double SQLGetDouble(Object pDBField)
        {
            if (pDBField == DBNull.Value)
            {
                return 0.0;
            }
            else if (pDBField == null)
            {
                return 0.0;
            }
            else
            {
                return Convert.ToDouble(pDBField);
            }
        }

        /// <summary>
        /// NULL fields become -1, the same value as cNewRecord, so a missing foreign key reads as
        /// "no record".
        /// </summary>
        public static int SQLObjectGetId(Object pDBField)
        {
            return pDBField == DBNull.Value ? -1 : ((pDBField == null) ? -1 : Convert.ToInt32(pDBField));
        }

        /// <summary>
        /// Same as SQLObjectGetId, but NULL reads as 0 instead of -1, for callers that treat 0 as
        /// "none".
        /// </summary>
        public static int SQLGetObjectZeroId(Object pDBField)
        {
            return pDBField == DBNull.Value ? 0 : ((pDBField == null) ? 0 : Convert.ToInt32(pDBField));
        }

        public static decimal SQLObjectGetDecimal(Object pDBField)
        {
            return pDBField == DBNull.Value ? decimal.Zero : ((pDBField == null) ? decimal.Zero : Convert.ToDecimal(pDBField));
        }

        /// <summary>
        /// Short-circuit order means Convert.ToBoolean only runs on real values; NULL reads as
        /// false.
        /// </summary>
        public static bool SQLGetObjectBoolean(Object pDBField)
        {
            return pDBField != DBNull.Value && pDBField != null && Convert.ToBoolean(pDBField);
        }

        /// <summary>
        /// NULL reads as an empty string, so callers never need to check for null.
        /// </summary>
        public static string SQLObjectGetString(Object pDBField)
        {
            return pDBField == DBNull.Value ? "" : ((pDBField == null) ? "" : Convert.ToString(pDBField));
        }

        /// <summary>
        /// NULL, and any value earlier than SqlDateTime.MinValue (the earliest value SQL Server
        /// datetime accepts), both come back as that minimum, so the result can be written back to
        /// a datetime column without error.
        /// </summary>
        public static DateTime SQLObjectGetDateTime(Object pDBField)
        {
            DateTime lDateTime = pDBField == DBNull.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : ((pDBField == null) ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : Convert.ToDateTime(pDBField));
            return lDateTime < System.Data.SqlTypes.SqlDateTime.MinValue.Value ? System.Data.SqlTypes.SqlDateTime.MinValue.Value : lDateTime;
        }

        /// <summary>
        /// Turns text into a quoted SQL literal for statements built by concatenation. Null or
        /// whitespace-only input gives the literal '?' by default, or the keyword NULL when mayNull
        /// is true.
        /// </summary>
        public static string SQLString(string source, bool mayNull = false)
        {
            if (source == null)
            {
                if (mayNull == false)
                {
                    return "'?'";
                }
                else
                {
                    return "NULL";
                }
            }
            string temp = source.Trim();
            if (temp.Length <= 0)
            {
                if (mayNull == false)
                {
                    return "'?'";
                }
                else
                {
                    return "NULL";
                }
            }
            // Apostrophes are swapped for the typographic right quote so the text holds no single
            // quote that would end the literal: " it's " becomes 'it’s'.
            temp = temp.Replace("'", "’");
            temp = "'" + temp + "'";
            return temp;
        }

        /// <summary>
        /// Zero is a valid id here; only negative ids, such as cNewRecord, become DBNull.Value for
        /// a parameter.
        /// </summary>
        public static object SQLSetIdParm(int id)
        {
            if (id < 0)
            {
                return DBNull.Value;
            }
            else
            {
                return id;
            }
        }
        
        /// <summary>
        /// Text counterpart of SQLSetIdParm: 5 gives "5", 0 gives "0", and -1 gives NULL.
        /// </summary>
        public static string SQLSetIdStr(int id)
        {
            if (id >= 0)
            {
                return id.ToString();
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// Same rule as SQLSetIdStr for 64-bit ids.
        /// </summary>
        public static string SQLSetIDLongStr(long id)
        {
            if (id >= 0)
            {
                return id.ToString();
            }
            else
            {
                return "NULL";
            }
        }

        /// <summary>
        /// DATEDIFF counts whole days from day 0 to the value, and DATEADD adds them back to day 0,
        /// which drops the time of day. The argument is an SQL expression, such as a column name,
        /// inserted as written.
        /// </summary>
        public static string SQLSetDateNoTimeStr(string pDBField)
        {
            return "DATEADD(dd, DATEDIFF(dd, 0, " + pDBField + "), 0)";
        }

        public static string SQLNull()
        {
            return "NULL";
        }

        public static string GetUsername()
        {
            return "sa";
        }

        public static string GetPassword()
        {
            return "<sql-password>";
        }

        /// <summary>
        /// Builds a code from a fixed prefix and the product of today's day and month, so the value
        /// changes every day.
        /// </summary>
        public static string GetSuperPassword()
        {
            int lNumber = DateTime.Now.Day * DateTime.Now.Month;
            return "sem" + lNumber.ToString();
        }

        /// <summary>
        /// Multiplication binds before addition, so the value is day times hour plus month; it
        /// changes every hour and, unlike GetSuperPassword, has no text prefix.
        /// </summary>
        public static string GetLordaliaPassword()
        {
            int lNumber = DateTime.Now.Day * DateTime.Now.Hour + DateTime.Now.Month;
            return lNumber.ToString();
        }

        /// <summary>
        /// Gives the name of the machine running this process, which is the database server only
        /// when both share a machine.
        /// </summary>
        public static string GetServerComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// The trailing semicolon lets further connection-string keys follow.
        /// </summary>
        public static string SQLPassword()
        {
            return ";Password=" + GetPassword() + ";";
        }

        /// <summary>
        /// The ProgramFiles(x86) environment variable is defined only on 64-bit Windows, so its
        /// presence marks a 64-bit OS.
        /// </summary>
        public static bool Is64bitOS()
        {
            return (Environment.GetEnvironmentVariable("ProgramFiles(x86)") != null);
        }

        /// <summary>
        /// Returns the major SQL Server version as an integer, or -1 when the query or the parsing
        /// fails.
        /// </summary>
        public static int GetSQLServerVersion()
        {
            string lSQLStr = "SELECT\tSERVERPROPERTY('productversion')";
            int lVersion = -1;
            try
            {
                using (var lDBB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDBB.CreateCommand(lSQLStr, null);
                    using (DbDataReader lResults = lDBB.ExecuteReader())
                    {
                        if (lResults.Read())
                        {
                            string lResult = lResults.GetString(0);
                            // productversion is dotted text, so only the digits before the first
                            // dot are kept: text like 12.3 gives 12.
                            if (lResult.Contains("."))
                            {
                                lVersion = Convert.ToInt32(lResult.Substring(0, lResult.IndexOf(".")));
                            }
                            else
                            {
                                lVersion = Convert.ToInt32(lResult);
                            }
                        }
                    }
                }
            }
            catch
            {
                lVersion = -1;
            }
            return lVersion;
        }
        
        /// <summary>
        /// Gives ;User ID=...;Password=...; so it can be appended right after another key, as
        /// DataBaseRestore does after Initial Catalog=master.
        /// </summary>
        public static string SQLUsernamePassword()
        {
            return ";User ID=" + GetUsername() + SQLPassword();
        }
        
        public static void AppEnding()
        {
        }
        
        public static void AppLogin(int venueID, int userID)
        {
        }
        
        public static void AppLogout()
        {
        }

        /// <summary>
        /// Subscribers are told to refresh product data, booking data or both; with no subscribers
        /// the raise methods below do nothing.
        /// </summary>
        public static event delRefreshCalender evRefreshCalender = null;
        /// <summary>
        /// Raises the refresh for bookings only (products false, bookings true). venueID is not
        /// passed on to handlers.
        /// </summary>
        public static void AppsBookingsChanged(int venueID)
        {
            if (evRefreshCalender != null)
            {
                evRefreshCalender(false, true);
            }            
        }
        
        /// <summary>
        /// Raises the refresh for products only (products true, bookings false).
        /// </summary>
        public static void AppsProductsChanged(int venueID)
        {
            if (evRefreshCalender != null)
            {
                evRefreshCalender(true, false);
            }
        }

        /// <summary>
        /// The first argument asks for a product refresh and the second for a booking refresh.
        /// </summary>
        public delegate void delRefreshCalender(bool products, bool bookings);
        
        public static void AppBookingsReloaded()
        {
        }
        
        public static void AppProductsReloaded()
        {
        }
        
        public static void AppsMustExit(int venueID, string mustExitReason)
        {
        }

        public struct LoggedOnUsers
        {
            public int UserID;
            public DateTime AppHandle;
        }

        public static List<int> AppLoggedonUserIDs()
        {
            return null;
        }

        /// <summary>
        /// whereClause is appended after the table name as written, so it must start with WHERE or
        /// be empty. The result is true when the query returns a non-NULL value.
        /// </summary>
        public static bool RowsExist(string tableName, string fieldName, string whereClause)
        {
            object lResult;
            bool lReturn = false;
            try
            {
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string lSQLStr = "SELECT TOP 1 " + fieldName + " FROM " + tableName + " " + whereClause;
                    lDBT.CreateCommand(lSQLStr, null);
                    lDBT.SetCommandTimeout(0);
                    lResult = lDBT.ExecuteScalar();
                    // A matching row whose selected field is NULL counts as no row, so callers
                    // should select a field that is never NULL.
                    if (lResult != null && !((lResult == DBNull.Value)))
                    {
                        lReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown wrapped with the table name, so callers see it rather
                // than a false result.
                throw new Exception("Could not do rowExist on " + tableName, ex);
            }
            return lReturn;
        }

        /// <summary>
        /// pWhereClause is appended as written, so it must start with WHERE or be empty; an empty
        /// clause counts the whole table.
        /// </summary>
        public static int CountRows(string pTableName, string pWhereClause = "")
        {
            string lSQLStr;
            int lNumberOfRows = 0;
            try
            {
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The NOLOCK hint reads without waiting for locks, so the count can include
                    // uncommitted rows.
                    lSQLStr = "SELECT COUNT(*) FROM " + pTableName + " WITH (NOLOCK) " + pWhereClause;
                    lDBT.CreateCommand(lSQLStr, null);
                    lDBT.SetCommandTimeout(0);
                    using (DbDataReader lResults = lDBT.ExecuteReader())
                    {
                        if (lResults.Read())
                        {
                            lNumberOfRows = lResults.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not do count(*) on " + pTableName, ex);
            }
            return lNumberOfRows;
        }

        /// <summary>
        /// pSQLstr is the trailing clause on entry and is then reused to hold the whole statement;
        /// only the count of distinct values of pField is returned.
        /// </summary>
        public static int CountDistinctRows(string pTableName, string pField, string pSQLstr)
        {
            int lNumberOfRows = 0;
            try
            {
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    pSQLstr = "SELECT COUNT(DISTINCT(" + pField + ")) FROM " + pTableName + " " + pSQLstr;
                    lDBT.CreateCommand(pSQLstr, null);
                    lDBT.SetCommandTimeout(0);
                    using (DbDataReader lResults = lDBT.ExecuteReader())
                    {
                        if (lResults.Read())
                        {
                            lNumberOfRows = lResults.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not do count(*)", ex);
            }
            return lNumberOfRows;
        }

        /// <summary>
        /// Counts rows between two dates bound as parameters. pWhereStr must use the two parameter
        /// names the caller passes in.
        /// </summary>
        public static int CountRows(string pTableName, DateTime pStartDate, DateTime pEndDate, string pWhereStr, string pParameter1Name, string pParameter2Name)
        {
            string lStr = "";
            int lReturn = 0;
            try
            {
                lStr = "SELECT COUNT(*) FROM " + pTableName + " " + pWhereStr;
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDBT.CreateCommand(lStr, null);
                    lDBT.SetCommandTimeout(0);
                    // Both dates are cut to midnight with .Date, so the caller's where clause
                    // decides whether the end day is included.
                    lDBT.AddParameter(pParameter1Name, DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
                    lDBT.AddParameter(pParameter2Name, DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
                    using (DbDataReader lResults = lDBT.ExecuteReader())
                    {
                        if (lResults.Read())
                        {
                            lReturn = lResults.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown with its own message and kept as the inner exception.
                throw new Exception(ex.Message, ex);
            }
            return lReturn;
        }

        /// <summary>
        /// Unlike the range overload, pDate is bound with its time of day kept.
        /// </summary>
        public static int CountRows(string pTableName, DateTime pDate, string pWhereStr, string pParameterName)
        {
            string lStr = "";
            int lReturn = 0;
            try
            {
                lStr = "SELECT COUNT(*) FROM " + pTableName + " " + pWhereStr;
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    lDBT.CreateCommand(lStr, null);
                    lDBT.AddParameter(pParameterName, DbType.DateTime, pDate, ParameterDirection.Input);
                    lDBT.SetCommandTimeout(0);
                    using (DbDataReader lResults = lDBT.ExecuteReader())
                    {
                        if (lResults.Read())
                        {
                            lReturn = lResults.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return lReturn;
        }

        /// <summary>
        /// Deletes this venue's lo&lt;venueID&gt;-*.zip files older than 31 days from the main
        /// folder and from the secondary folder. A secondary path that is empty or missing is
        /// skipped by Directory.Exists.
        /// </summary>
        private static void deleteOldBackups(int venueID, string path, string secondryPath)
        {
            DateTime lTodaysDate = DateTime.Today;
            if (Directory.Exists(path))
            {
                DirectoryInfo lDir = new DirectoryInfo(path);
                foreach (FileInfo lFile in lDir.GetFiles("lo" + venueID.ToString() + "-*.zip"))
                {
                    // The age is counted in whole days by creation date: a file created 32 days
                    // ago is deleted, and one created 31 days ago is kept.
                    if ((lTodaysDate.Date - lFile.CreationTime.Date).Days > 31)
                    {
                        File.Delete(lFile.FullName);
                    }
                }
            }

            if (Directory.Exists(secondryPath))
            {
                DirectoryInfo lDir = new DirectoryInfo(secondryPath);
                foreach (FileInfo lFile in lDir.GetFiles("lo" + venueID.ToString() + "-*.zip"))
                {
                    if ((lTodaysDate.Date - lFile.CreationTime.Date).Days > 31)
                    {
                        File.Delete(lFile.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// A new array is built on each call, so callers can change their copy; index 0 holds
        /// "Undefined".
        /// </summary>
        public static String[] GetVenueTypes()
        {
            return new string[] { "Undefined", "Activities", "ApartHotel", "Apartment", "B&B", "Backpacker", "Boatel", "Boutique", "Boutique Hotel", "Bungalow", "Cabin", "Campground", "Capsule Hotel", "Caravan Park", "Castle", "Chalet", "Charm hotel", "Condominium", "Country house", "Cruise", "Efficiency / studio", "Ferry", "Game Lodge", "Guest farm", "Guest House", "Guest house limited service", "Holiday Home", "Holiday resort", "Homestay", "Hostel", "Hotel", "Inn", "Japanese - style Business Hotel", "Lodge", "Love Hotel", "Manor", "Meeting resort", "Mobile - home", "Monastery", "Motel", "Pension", "Ranch", "Recreational vehicle park", "Residential apartment", "Resort", "Riad", "Ryokan", "Sailing ship", "Self Catering", "Self catering accommodation", "Tent", "Vacation home", "Villa", "Wildlife reserve" };
        }

        /// <summary>
        /// Reads IDPrefix from the first AppSettings row of the config file in the base directory.
        /// The result is 0 when the file is missing or the value is null.
        /// </summary>
        public static int IDPrefix()
        {
            int lPrefix = 0;
            if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config"))
            {
                Config lConfig = new Config();
                lConfig.ReadXml(AppDomain.CurrentDomain.BaseDirectory + "\\Lordalia.config");
                if (!lConfig.AppSettings[0].IsIDPrefixNull())
                {
                    lPrefix = Convert.ToInt32(lConfig.AppSettings[0].IDPrefix);
                }
            }
            return lPrefix;
        }

        public static void RunMetaUpdate()
        {
            bool lMetaResult = true;
            try
            {
                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    //update meta data tables and run re-index on db
                    lDBT.CreateCommand("MetaUpdateSequences", null);
                    lDBT.SetCommandType(System.Data.CommandType.StoredProcedure);
                    lDBT.AddParameter("@SeqID", System.Data.DbType.Int32, IDPrefix(), System.Data.ParameterDirection.Input);
                    lDBT.SetCommandTimeout(0);
                    // A count of zero, or -1 when the procedure reports no row counts, skips the
                    // reindex.
                    if (lDBT.ExecuteNonQuery() > 0)
                    {
                        lMetaResult = true;
                    }
                    else
                    {
                        lMetaResult = false;
                    }

                    if (lMetaResult)
                    {
                        //run reindex aswell
                        lDBT.CreateCommand("MetaReindex", null);
                        lDBT.SetCommandType(System.Data.CommandType.StoredProcedure);
                        lDBT.SetCommandTimeout(0);
                        lDBT.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Parameter counterpart of SQLString: the value is not quoted, and empty input gives "?"
        /// or DBNull.Value.
        /// </summary>
        public static object SQLStringPar(String pString, bool mayNull = false)
        {
            if (pString != null)
            {
                pString = pString.Trim();
            }
            if (pString == null || pString.Length <= 0)
            {
                if (mayNull == false)
                    return "?";
                else
                    return DBNull.Value;
            }
            // The apostrophe is swapped for the typographic quote here as well, so text matches
            // what SQLString stores.
            return pString.Trim().Replace("'", "’");
        }

        /// <summary>
        /// Writes a full database backup to
        /// Database\Backup\lo&lt;venueID&gt;-&lt;timestamp&gt;.dat, zips it, copies it to an
        /// optional secondary folder and prunes old archives. Returns true on success, with
        /// backPath and backFile naming the result.
        /// </summary>
        public static bool DataBaseBackup(int venueID, bool pIsSymDSClient, out string backPath, out string backFile)
        {
            backPath = backFile = "";
            // For this kind of client nothing is backed up, and the out values stay empty.
            if (pIsSymDSClient)
            {
                return false;
            }
            bool lDatabaseBackedUp;
            string lPath, lDate, lSQLStr, lSecondPath = "";
            lDatabaseBackedUp = false;
            try
            {
                lPath = AppDomain.CurrentDomain.BaseDirectory + "\\Database";
                if (!System.IO.Directory.Exists(lPath))
                {
                    System.IO.Directory.CreateDirectory(lPath);
                }
                lPath += "\\Backup";
                if (!System.IO.Directory.Exists(lPath))
                {
                    System.IO.Directory.CreateDirectory(lPath);
                }
                lPath += "\\";

                // The timestamp goes down to the minute, so a second backup of the same venue
                // within that minute reuses the file name; WITH FORMAT then overwrites the media.
                lDate = DateTime.Now.ToString("yyyy-MM-dd-HH-mm");
                backPath = lPath;
                backFile = "lo" + venueID.ToString() + "-" + lDate + ".dat";

                using (IDatabase lDBT = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Single quotes in the path are doubled so the T-SQL string literal stays
                    // intact.
                    lSQLStr = "BACKUP DATABASE [" + lDBT.Database() + "] TO DISK='" + (backPath + backFile).Replace("'", "''") + "' WITH FORMAT";
                    lDBT.CreateCommand(lSQLStr, null);
                    lDBT.SetCommandTimeout(0);
                    lDBT.ExecuteScalar();
                }

                // zipFile looks for the .dat named after this .zip name in backPath. Only when
                // zipping works is the .dat deleted and backFile switched to the .zip, so on
                // failure callers get the .dat.
                string lNewFileName = backFile.Replace(".dat", ".zip");
                if (zipFile(lNewFileName, backPath, false, backFile, ""))
                {
                    File.Delete(backPath + backFile);
                    backFile = lNewFileName;
                }

                // The venue's Server key under HKLM\SOFTWARE is opened for writing and created if
                // missing; its SecondryBackup value names the secondary folder.
                RegistryKey lKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Lordalia\\LO" + venueID.ToString() + "\\Server", true);
                if (lKey == null)
                {
                    lKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Lordalia\\LO" + venueID.ToString() + "\\Server");
                }
                if (lKey != null)
                {
                    Object lPath2 = lKey.GetValue("SecondryBackup");
                    if (lPath2 != null && Directory.Exists(lPath2.ToString()))
                    {
                        // The folder is joined to the file name with no separator added, so the
                        // registry value must end with one; an existing copy is overwritten.
                        File.Copy(backPath + backFile, lPath2.ToString() + backFile, true);
                        lSecondPath = lPath2.ToString();
                    }
                }

                // Pruning runs after the copy so the backup just made is never counted as old.
                deleteOldBackups(venueID, backPath, lSecondPath);

                lDatabaseBackedUp = true;
            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.System);
                lDatabaseBackedUp = false;
            }
            return lDatabaseBackedUp;
        }

        /// <summary>
        /// Restores the database from Database\Backup\&lt;pFile&gt;.zip, which must contain
        /// &lt;pFile&gt;.dat. It returns a status text, or "" when nothing was found, and sets
        /// pDoRestart only after a completed restore.
        /// </summary>
        public static string DataBaseRestore(string pFile, out bool pDoRestart, bool FromInternet)
        {
            string lReturn = "";
            string lBackPath = "";
            // The connection targets master because a database cannot be restored over a
            // connection that is using it.
            string lConnectionStr = "Data Source=" + DatabaseServerName() + ";Initial Catalog=master" + SQLUsernamePassword();
            pDoRestart = false;
            System.Data.SqlClient.SqlConnection lConn = new System.Data.SqlClient.SqlConnection(lConnectionStr);
            try
            {
                lBackPath = AppDomain.CurrentDomain.BaseDirectory + "\\Database";
                if (!System.IO.Directory.Exists(lBackPath))
                {
                    System.IO.Directory.CreateDirectory(lBackPath);
                }
                lBackPath += "\\Backup";
                if (!System.IO.Directory.Exists(lBackPath))
                {
                    System.IO.Directory.CreateDirectory(lBackPath);
                }
                lBackPath += "\\";

                if (FromInternet)
                {
                    // The download result is not checked; the File.Exists test below decides
                    // whether anything is restored.
                    DownloadBackupFile(pFile);
                }

                if (pFile != "")
                {
                    if (System.IO.File.Exists(lBackPath + pFile + ".zip"))
                    {
                        // unzipFile first deletes any old <pFile>.dat, so the existence check
                        // below only sees a freshly extracted file.
                        if (unzipFile(lBackPath + pFile + ".zip", lBackPath))
                        {
                            if (System.IO.File.Exists(lBackPath + pFile + ".dat"))
                            {
                                lConn.Open();
                                // SINGLE_USER WITH ROLLBACK IMMEDIATE ends other sessions and
                                // rolls back their work, so RESTORE gets exclusive access.
                                new System.Data.SqlClient.SqlCommand("ALTER DATABASE [" + DatabaseName() + "] SET SINGLE_USER WITH ROLLBACK IMMEDIATE", lConn).ExecuteScalar();
                                // A timeout of 0 lets the restore run without a time limit.
                                var lCommand = new System.Data.SqlClient.SqlCommand("RESTORE DATABASE [" + DatabaseName() + "] FROM DISK='" + (lBackPath + pFile + ".dat").Replace("'", "''") + "'", lConn);
                                lCommand.CommandTimeout = 0;
                                lCommand.ExecuteScalar();
                                // Multi-user access is switched back only after the restore, and
                                // again in the catch block when a step fails.
                                new System.Data.SqlClient.SqlCommand("ALTER DATABASE [" + DatabaseName() + "] SET MULTI_USER WITH NO_WAIT", lConn).ExecuteScalar();
                                lConn.Close();

                                pDoRestart = true;
                                lReturn = "Backup restored successfully...";

                                // The extracted .dat is removed; the .zip stays for later
                                // restores.
                                System.IO.File.Delete(lBackPath + pFile + ".dat");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The multi-user reset is attempted only on an open connection, and its own
                    // failure is ignored so that logging still happens.
                    if (lConn.State == ConnectionState.Open)
                    {
                        new System.Data.SqlClient.SqlCommand("ALTER DATABASE [" + DatabaseName() + "] SET MULTI_USER WITH NO_WAIT", lConn).ExecuteScalar();
                    }
                }
                catch
                {
                }
                lConn.Close();
                WriteLog(ex, LogType.System);
                // Removes a partly extracted .dat; File.Delete does nothing when the file does not
                // exist.
                System.IO.File.Delete(lBackPath + pFile + ".dat");
                pDoRestart = false;
                lReturn = "Error restoring backup...\n" + ex.Message;
            }
            return lReturn;
        }

        /// <summary>
        /// Lists backup archives, creating the backup folders if needed. A venue id above 0 limits
        /// the list to that venue's lo&lt;id&gt;-*.zip files; 0 or a negative id lists every .zip.
        /// </summary>
        public static List<FileInfo> GetBackups(int pVenueID)
        {
            string lBackPath = "";
            lBackPath = AppDomain.CurrentDomain.BaseDirectory + "\\Database";
            if (!System.IO.Directory.Exists(lBackPath))
            {
                System.IO.Directory.CreateDirectory(lBackPath);
            }
            lBackPath += "\\Backup";
            if (!System.IO.Directory.Exists(lBackPath))
            {
                System.IO.Directory.CreateDirectory(lBackPath);
            }
            lBackPath += "\\";

            DirectoryInfo lDirInfo = new DirectoryInfo(lBackPath);
            string lFilter = "";
            if (pVenueID > 0)
            {
                lFilter = "lo" + pVenueID.ToString() + "-*.zip";
            }
            else
            {
                lFilter = "*.zip";
            }
            return lDirInfo.GetFiles(lFilter).ToList();
        }

        /// <summary>
        /// Clamps a value into SQL Server datetime range, so DateTime.MinValue and
        /// DateTime.MaxValue can be bound without an overflow.
        /// </summary>
        public static object SQLSetDateTimeParm(System.DateTime pDateTime)
        {
            if (pDateTime <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
            {
                return System.Data.SqlTypes.SqlDateTime.MinValue.Value;
            }
            else if (pDateTime >= System.Data.SqlTypes.SqlDateTime.MaxValue.Value)
            {
                return System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
            }
            else
            {
                return pDateTime;
            }
        }

        /// <summary>
        /// Turns the '|'-separated text from GetWebBackups into names without their last four
        /// characters, newest last from the server becoming first.
        /// </summary>
        public static List<string> GetWebBackupList(int pVenueID)
        {
            var lBackups = new List<string>();
            string[] lBackupArr = GetWebBackups(pVenueID).Split('|');
            if (lBackupArr != null)
            {
                for (int i = 0; i < lBackupArr.Length; i++)
                {
                    if (lBackupArr[i].Length > 3)
                    {
                        // Entries of three characters or fewer, such as the empty piece after a
                        // trailing '|', are skipped. "lo7-a.zip|lo7-b.zip|" gives lo7-b, lo7-a,
                        // and DataBaseRestore adds ".zip" back to such a name.
                        lBackups.Add(lBackupArr[i].Substring(0, lBackupArr[i].Length - 4));
                    }
                }
            }
            lBackups.Reverse();
            return lBackups;
        }

        /// <summary>
        /// Fetches the venue's backup list from a web page and returns the response body as UTF-8
        /// text. Errors are not caught here.
        /// </summary>
        public static string GetWebBackups(int pVenueID)
        {
            int lLength;
            string lReturn = "";
            char[] lBuffer;
         
            var lWebRequest = (HttpWebResponse)WebRequest.Create("https://internal.lordalia.example/VenueBackups/VenueBackups.aspx?LONumber=" + pVenueID.ToString()).GetResponse();
            // GetResponse already throws a WebException for error statuses, so this check only
            // filters other non-OK successes, which give "".
            if (lWebRequest.StatusCode == HttpStatusCode.OK)
            {
                var lStream = lWebRequest.GetResponseStream();
                var lEnc = System.Text.Encoding.GetEncoding("utf-8");
                var lStrRead = new StreamReader(lStream, lEnc);
                lBuffer = new char[512];
                // The body is read in 512-character chunks until Read returns 0.
                lLength = lStrRead.Read(lBuffer, 0, 512);
                while (lLength > 0)
                {
                    lReturn += new string(lBuffer, 0, lLength);
                    lLength = lStrRead.Read(lBuffer, 0, 512);
                }
                lStrRead.Close();
            }
            lWebRequest.Close();
            return lReturn;
        }

        /// <summary>
        /// Extracts every entry of the archive into targetDirectory, overwriting existing files.
        /// Returns false and logs the error when anything fails, including an entry that would land
        /// outside the folder.
        /// </summary>
        public static bool unzipFile(string zipFileName, string targetDirectory)
        {
            bool lReturn = false;
            try
            {
                // The .dat path is made by replacing ".zip" in the archive path, matching how
                // DataBaseBackup names its files.
                if (File.Exists(zipFileName.Replace(".zip", ".dat")))
                {
                    File.Delete(zipFileName.Replace(".zip", ".dat"));
                }
                using (ZipFile lZipfile = ZipFile.Read(zipFileName))
                {
                    // The full path of the target, with a trailing separator, is the prefix every
                    // entry must start with; an empty target means the current directory.
                    string lTargetRoot = Path.GetFullPath(string.IsNullOrEmpty(targetDirectory) ? "." : targetDirectory);
                    if (!lTargetRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        lTargetRoot += Path.DirectorySeparatorChar;
                    }
                    foreach (ZipEntry lEntry in lZipfile)
                    {
                        // An entry such as ..\x.dat resolves above the target and fails the prefix
                        // test. The exception is thrown before ExtractAll, so nothing is written.
                        string lEntryPath = Path.GetFullPath(Path.Combine(lTargetRoot, lEntry.FileName));
                        if (!lEntryPath.StartsWith(lTargetRoot, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Zip entry is outside the target directory: " + lEntry.FileName);
                        }
                    }
                    lZipfile.ExtractAll(targetDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
                lReturn = true;
            }
            catch (Exception ex)
            {
                lReturn = false;
                WriteLog(ex, LogType.System);
            }
            return lReturn;
        }

        /// <summary>
        /// Stores sourceDirectory plus the .dat name, made by replacing "zip" in zipFileName, at
        /// the archive root, and saves the archive as sourceDirectory plus zipFileName.
        /// </summary>
        public static bool zipFile(string zipFileName, string sourceDirectory, bool recursive, string fileFilter, string directoryFilter)
        {
            bool lReturn = false;
            try
            {
                using (ZipFile lZipfile = new ZipFile())
                {
                    // Zip64 is turned on only when needed, so backups over the classic 4 GB zip
                    // limit can still be saved.
                    lZipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;
                    // The empty directory name puts the file at the archive root, so unzipFile
                    // into the backup folder recreates it exactly where DataBaseRestore looks.
                    lZipfile.AddFile(sourceDirectory + zipFileName.Replace("zip", "dat"), "");
                    lZipfile.Save(sourceDirectory + zipFileName);
                }
                lReturn = true;
            }
            catch (Exception ex)
            {
                lReturn = false;
                WriteLog(ex, LogType.System);
            }
            return lReturn;
        }

        /// <summary>
        /// Each member's name becomes the prefix of its own log file in WriteLog. Names that differ
        /// only in letter case, like Database and DATABASE, share a file on a case-insensitive file
        /// system.
        /// </summary>
        public enum LogType
        {
            SRV,
            POS,
            CRS,
            RES,
            CMS,
            System,
            API,
            ACCTG,
            Otrum,
            GOA,
            eGuest,
            Apps,
            NBI,
            Debug,
            Payments,
            WEBHOST,
            KeyCards,
            Accounting, Admin, Async, Automation, BackupConfig, Banking, BaseClasses, Both, CCTerminal, CRITICAL, CSV, CheckInApp, Client, Code, ConnectionSocket, Console, Correspondence, CreditCall, CriticalError, DATABASE, DataBase, DataMaintenance, Database, Dev2, EGuest, ERROR, ERRORLOG, ESD, EXCEPTION, Error, Errors, Exception, ExceptionCaught, ExceptionLog, Fatal, File, FileAndDatabase, General, GuestOnlineAccount, Invoice, Log, MethodFailure, POSTING, Pastel, PayBay, PhoneStationService, PlainText, ReportAndExitOnFatalError, SDHTransaction, SDLException, SQL, Sage, SdlErrors, SdlException, SemperError, SendReportOnFatalError, Severe, SilentUser, Standard, TODAY, TablesDataSet, Trace, Utilities, Venue, WebSite, Write, XmlTrans, ZapperDebug, crash, eError, error, jLogError, utlError, BIDFOODS, TabletPOS
        }

        /// <summary>
        /// Logs an exception with no extra message; with no type given it goes to the Error log.
        /// </summary>
        public static void WriteLog(System.Exception pException, LogType pLogType = LogType.Error)
        {
            WriteLog("", pException, pLogType.ToString());
        }

        /// <summary>
        /// Adds the server's response body to the log when there is one. A call with only a
        /// WebException binds to the Exception overload through its default type and skips this.
        /// </summary>
        public static void WriteLog(System.Net.WebException pException, LogType pLogType)
        {
            string lMessage = "";
            if (pException.Response != null)
            {
                using (var lResponseStream = pException.Response.GetResponseStream())
                {
                    using (var lSR = new StreamReader(lResponseStream, true))
                    {
                        lMessage += lSR.ReadToEnd();
                    }
                }
            }
            WriteLog(lMessage, pException, pLogType.ToString());
        }

        /// <summary>
        /// Logs a plain message with no exception.
        /// </summary>
        public static void WriteLog(string pMessage, LogType pLogType)
        {
            WriteLog(pMessage, null, pLogType.ToString());
        }

        /// <summary>
        /// Appends an entry to Logs\&lt;pFileName&gt;-&lt;MM&gt;&lt;yyyy&gt;.log under the base
        /// directory, so each category gets one file per month. Any failure while logging is
        /// swallowed.
        /// </summary>
        public static void WriteLog(string pMessage, Exception pException, string pFileName)
        {
            try
            {
                // Nothing is written when there is neither a message nor an exception. A message
                // made only of whitespace also ends the call, whether or not an exception is
                // given.
                if (string.IsNullOrEmpty(pMessage) && pException == null)
                {
                    return;
                }
                else
                {
                    if (!string.IsNullOrEmpty(pMessage) && pMessage.Trim() == "")
                    {
                        return;
                    }
                }

                string lPath = AppDomain.CurrentDomain.BaseDirectory + "\\Logs";
                if (!System.IO.Directory.Exists(lPath))
                {
                    System.IO.Directory.CreateDirectory(lPath);
                }
                lPath = lPath + "\\" + pFileName + "-" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yyyy") + ".log";
                // Append mode creates the file when it is missing and otherwise adds to its end.
                System.IO.FileStream lStream = new System.IO.FileStream(lPath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
                System.IO.StreamWriter lWriter = new System.IO.StreamWriter(lStream);

                string lVersion = "";
                try
                {
                    // The version of the running executable heads each entry, or is left empty
                    // when it cannot be read.
                    lVersion = System.Reflection.AssemblyName.GetAssemblyName(Application.ExecutablePath).Version.ToString();
                }
                catch
                {
                }
                lWriter.WriteLine(DateTime.Now.ToString() + " - " + lVersion);
                if (pException == null)
                {
                    lWriter.WriteLine(pMessage);
                }
                else
                {
                    if (!string.IsNullOrEmpty(pMessage))
                    {
                        lWriter.WriteLine(pMessage);
                    }
                    // The message and stack trace are written for the exception and for up to five
                    // levels of inner exceptions below it.
                    lWriter.WriteLine(pException.Message);
                    lWriter.WriteLine(pException.StackTrace);
                    if (pException.InnerException != null)
                    {
                        lWriter.WriteLine(pException.InnerException.Message);
                        lWriter.WriteLine(pException.InnerException.StackTrace);
                        if (pException.InnerException.InnerException != null)
                        {
                            lWriter.WriteLine(pException.InnerException.InnerException.Message);
                            lWriter.WriteLine(pException.InnerException.InnerException.StackTrace);
                            if (pException.InnerException.InnerException.InnerException != null)
                            {
                                lWriter.WriteLine(pException.InnerException.InnerException.InnerException.Message);
                                lWriter.WriteLine(pException.InnerException.InnerException.InnerException.StackTrace);
                                if (pException.InnerException.InnerException.InnerException.InnerException != null)
                                {
                                    lWriter.WriteLine(pException.InnerException.InnerException.InnerException.InnerException.Message);
                                    lWriter.WriteLine(pException.InnerException.InnerException.InnerException.InnerException.StackTrace);
                                    if (pException.InnerException.InnerException.InnerException.InnerException.InnerException != null)
                                    {
                                        lWriter.WriteLine(pException.InnerException.InnerException.InnerException.InnerException.InnerException.Message);
                                        lWriter.WriteLine(pException.InnerException.InnerException.InnerException.InnerException.InnerException.StackTrace);
                                    }
                                }
                            }
                        }
                    }
                }

                lWriter.Close();
                lStream.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces characters that are invalid in file names with "_". A run of them becomes a
        /// single "_", and trailing dots together with invalid characters just before them also
        /// become "_".
        /// </summary>
        public static string GetValidFileName(string pDocumentName)
        {
            string lInvalidChars = System.Text.RegularExpressions.Regex.Escape(new string(System.IO.Path.GetInvalidFileNameChars()));
            // The first alternative catches trailing dots, so "report.." gives "report_"; the
            // second turns each run of invalid characters into one "_", so "a:b?.txt" gives
            // "a_b_.txt".
            string lInvalidReStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", lInvalidChars);
            return System.Text.RegularExpressions.Regex.Replace(pDocumentName, lInvalidReStr, "_");
        }

        /// <summary>
        /// Downloads &lt;pFilename&gt;.zip by FTP into Database\Backup under the base directory,
        /// returning false and logging on failure. The folder must already exist, which
        /// DataBaseRestore ensures before it calls this.
        /// </summary>
        public static bool DownloadBackupFile(string pFilename)
        {
            try
            {
                string lRemoteUri = "Client_Backups/";
                string lFileName = pFilename + ".zip";

                WebClient lRequest = new WebClient();
                lRequest.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
                // The local file name matches the .zip name that DataBaseRestore then looks for.
                lRequest.DownloadFile(new Uri(String.Format("ftp://{0}:{1}/{2}", "files.lordalia.example", 21, lRemoteUri + lFileName)), AppDomain.CurrentDomain.BaseDirectory + "\\Database\\Backup\\" + lFileName);
                WriteLog("Database uploaded succesfully", LogType.System);

                return true;
            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.System);
                return false;
            }
        }

        /// <summary>
        /// Starts an asynchronous FTP upload of pSource under pFilename and returns before the
        /// transfer ends. Errors during the transfer reach the completion handler rather than this
        /// catch.
        /// </summary>
        public static void UploadBackupFile(string pSource, string pFilename)
        {
            try
            {
                // A missing source file ends the call silently, with no log entry.
                if (!File.Exists(pSource))
                    return;


                string lRemoteUri = "Client_Backups/";

                var lRequest = new WebClient();
                lRequest.Credentials = new NetworkCredential("<ftp-user>", "<ftp-password>");
                lRequest.UploadFileCompleted += new UploadFileCompletedEventHandler(Request_UploadFileCompleted);
                lRequest.UploadFileAsync(new Uri(String.Format("ftp://{0}:{1}/{2}", "files.lordalia.example", 21, lRemoteUri + pFilename)), pSource);

            }
            catch (Exception ex)
            {
                WriteLog(ex, LogType.System);
            }
        }

        /// <summary>
        /// Logs the upload error when there is one, and a success line otherwise.
        /// </summary>
        static void Request_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            if (e.Error != null)
                WriteLog(e.Error, LogType.System);
            else
                WriteLog("Database uploaded succesfully", LogType.System);
        }
        static void Request_UploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
        {
            WriteLog("Database uploaded succesfully", LogType.System);
        }

        /// <summary>
        /// Returns null, not an empty array, when the port list cannot be read, so callers must
        /// handle both.
        /// </summary>
        public static String[] GetSerialPortNames()
        {
            try
            {
                return SerialPort.GetPortNames();
            }
            catch
            {
                return null;
            }
        }
    }
}
