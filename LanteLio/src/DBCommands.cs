/*
 * Static data-access and utility layer for a helpdesk application. newConnection and
 * newCRSConnection each build an OLE DB connection from getConnString, which reads a per-database
 * config file once and caches the result in a static field. The count and version queries open
 * their own connection, read one scalar value and close the connection. The SQLGet helpers turn
 * database nulls into fixed defaults, and the SQLSet helpers format values as SQL literals or
 * parameter values. Both WriteLog overloads append timestamped entries to per-venue text files,
 * sending error-like messages to a separate folder, and the PMS2EMAIL proxy is created lazily and
 * shared.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Net;
using System.IO;
using System.Reflection;
using LanteLio.PMS2EMAIL;
using System.Web.Services.Protocols;
using System.Web.Services;
using DatabaseHandlers;

namespace LanteLio
{
    public class DBCommands
    {
        /// <summary>
        /// Cached connection string for the main database, filled by getConnString on the first
        /// successful read; empty means it has not been built yet.
        /// </summary>
        private static string mConnString = "";
        /// <summary>
        /// Cached connection string for the CRS database, filled in the same way as mConnString but
        /// from the CRS config file.
        /// </summary>
        private static string mCRSConnString = "";
        /// <summary>
        /// Starts at -1 until a caller sets ActiveUserID; nothing in this class reads it.
        /// </summary>
        private static int mActiveUserID = -1;
        public static string APIEmail = "api@helpdesk.example";
        /// <summary>
        /// Backing field for the PMS2EMAIL property; it stays null until that getter first runs.
        /// </summary>
        private static PMS2EMAIL.PMS2EMAIL mPMS2EMAIL;

        /// <summary>
        /// Explicit values let the members be compared against stored integer user-type codes.
        /// </summary>
        public enum UserTypes
        {
            Administrator = 0,
            Agent = 1,
            Support = 2,
            Developer = 3
        }

        /// <summary>
        /// Numbered from 1, so a stored 0 matches no member.
        /// </summary>
        public enum VenueStatuses
        {
            Active = 1,
            SwitchOff = 2,
            NoSupport = 3,
            Cancelled = 4
        }

        /// <summary>
        /// Holds one display text per ticket status; its eleven fields carry the same names as the
        /// eleven TicketStatuses members.
        /// </summary>
        [Serializable]
        public struct TicketStatusDescriptions
        {
            public string Open;
            public string WaitingClient;
            public string ReAssigned;
            public string InProgress;
            public string Closed;
            public string FutureEnhancement;
            public string Bug;
            public string Installation;
            public string Integration;
            public string AccManage;
            public string IT;
        }

        /// <summary>
        /// Integer codes 1 to 11, which line up name for name with the fields of
        /// TicketStatusDescriptions.
        /// </summary>
        public enum TicketStatuses
        {
            Open = 1,
            WaitingClient = 2,
            ReAssigned = 3,
            InProgress = 4,
            Closed = 5,
            FutureEnhancement = 6,
            Bug = 7,
            Installation = 8,
            Integration = 9,
            AccManage = 10,
            IT = 11
        }

        /// <summary>
        /// Only Other is numbered explicitly, so Reception through Owner take 2 to 5 in declaration
        /// order; inserting a member in the middle would shift the later codes.
        /// </summary>
        public enum ContactTypes
        {
            Other = 1,
            Reception,
            Manager,
            Administrator,
            Owner
        }

        public enum ProspectStatuses
        {
            LeadContacted = 1,
            QualifiedInterested = 2,
            QuotedandPresented = 3,
            InstallScheduled = 4
        }

        /// <summary>
        /// Process-wide value shared by every caller because the backing field is static.
        /// </summary>
        public static int ActiveUserID
        {
            get { return mActiveUserID; }
            set { mActiveUserID = value; }
        }

        public static string LogFileDirectory
        {
            get
            {
                // CodeBase is a URI, so the directory that comes back can start with a file:\
                // prefix, which is removed below.
                string lLogDirectory = Path.GetDirectoryName(Assembly.GetAssembly(typeof(DBCommands)).CodeBase);

                if (lLogDirectory.Contains("file:\\"))
                {
                    lLogDirectory = lLogDirectory.Replace("file:\\", string.Empty);
                }

                // Only the drive letter of the assembly location is kept, so logs always go to the
                // same fixed folder at the root of whichever drive the assembly runs from.
                return lLogDirectory.Substring(0, 1) + @":\LordaliaServices\Logs\";
            }
        }

        #region Web Service Impementations

        /// <summary>
        /// Lazily creates a single shared proxy and attaches the authentication header once, so
        /// every later call made through this property sends the same credentials.
        /// </summary>
        public static PMS2EMAIL.PMS2EMAIL PMS2EMAIL
        {
            get
            {
                if (mPMS2EMAIL == null)
                {
                    mPMS2EMAIL = new PMS2EMAIL.PMS2EMAIL();
                    AuthenticationHeader lAuthenticationHeader = new AuthenticationHeader();
                    lAuthenticationHeader.UserID = 1234;
                    // The password is sent Base64-encoded from its UTF-8 bytes, not as plain text.
                    lAuthenticationHeader.Password = Convert.ToBase64String(Encoding.UTF8.GetBytes("1234"));
                    mPMS2EMAIL.AuthenticationHeaderValue = lAuthenticationHeader;
                }
                return mPMS2EMAIL;
            }
        }
        #endregion

        #region Connection String

        /// <summary>
        /// Returns the cached string for the requested database when one exists; otherwise it reads
        /// or creates that database's config file, builds the string and caches it, so later edits
        /// to the file take effect only in a new process.
        /// </summary>
        private static string getConnString(bool pIsCRS)
        {
            string lConnString = "";
            if (pIsCRS == true)
            {
                if (mCRSConnString != "")
                {
                    return mCRSConnString;
                }
            }
            else
            {
                if (mConnString != "")
                {
                    return mConnString;
                }
            }

            string lBuffer;
            string serverName = "";
            string databaseName = "";

            // Chooses SemperCRS.config or SemperSHD.config next to the assembly; LocalPath turns
            // the CodeBase URI into a file path.
            string configPath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(DBCommands)).CodeBase).LocalPath), pIsCRS == true ? "SemperCRS.config" : "SemperSHD.config");
            configPath = configPath.Replace("file:\\", "");
            try
            {
                // When the config file is missing, a default with a local server entry and the
                // matching database name is written first, so the read below always has a file to
                // parse.
                if (!File.Exists(configPath))
                {
                    FileStream lFileStream = new FileStream(configPath, FileMode.Create, FileAccess.Write);
                    StreamWriter lStreamWriter = new StreamWriter(lFileStream);
                    lStreamWriter.WriteLine(@"SERVER=(local)\semper");
                    lStreamWriter.WriteLine(pIsCRS == true ? "DBNAME=LordaliaCRS" : "DBNAME=LordaliaWebHD");
                    //Create the default config file
                    lStreamWriter.Close();
                    lFileStream.Close();
                }

                using (StreamReader s = new StreamReader(configPath))
                {
                    lBuffer = s.ReadLine();
                    // Reading stops at end of file or at the first blank line, so any SERVER= or
                    // DBNAME= line after a blank line is ignored.
                    while (lBuffer != null && lBuffer.Trim() != "")
                    {
                        // A repeated key overwrites the earlier value, so the last SERVER= or
                        // DBNAME= line before the stop wins.
                        if (lBuffer.StartsWith("SERVER="))
                        {
                            serverName = lBuffer.Replace("SERVER=", "");
                        }
                        else if (lBuffer.StartsWith("DBNAME="))
                        {
                            databaseName = lBuffer.Replace("DBNAME=", "");
                        }
                        lBuffer = s.ReadLine();
                    }
                }

                // the server and its provider are Lordalia.config's (DatabaseHandlers), the database this file's DBNAME
                lConnString = DatabaseHandler.GetConnectionString(DatabaseHandler.GetProviderFactory(), databaseName);
            }
            catch (Exception lEx)
            {
                // Any I/O or builder failure is wrapped with the original as the inner exception,
                // so the root cause reaches WriteLog's inner-exception walk.
                throw new Exception("Error reading / creating connection file", lEx);
            }

            // Nothing is cached when the built string is empty, so the next call tries the file
            // again.
            if (lConnString == "")
            {
                throw new Exception("connection file empty");
            }

            if (pIsCRS == true)
            {
                mCRSConnString = lConnString;
            }
            else
            {
                mConnString = lConnString;
            }

            return lConnString;
        }

        /// <summary>
        /// A successful DNS lookup of a fixed host name counts as being online; any exception,
        /// including a resolution failure, returns false, and no connection to the host is
        /// attempted.
        /// </summary>
        public static bool IsConnectedToInternet()
        {

            try
            {
                Dns.GetHostEntry("services.helpdesk.example");
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Takes the port from the name of a file ending in .port in the application base
        /// directory, for example a file named 2525.port gives 2525; a name such as abc.port, or
        /// any error, falls back to 587.
        /// </summary>
        public static int EmailAPIPort()
        {

            int port = 587;

            try
            {
                DirectoryInfo lDirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // When several .port files exist, only the first one in the array GetFiles returns
                // is used.
                FileInfo[] lFileInfos = lDirInfo.GetFiles("*.port");
                if (lFileInfos != null && lFileInfos.Length > 0)
                {
                    if (!int.TryParse(lFileInfos[0].Name.Replace(".port", ""), out port))
                    {
                        port = 587;
                    }
                }
            }
            catch
            {
                port = 587;
            }
            return port;
        }

        #endregion

        #region Logging

        /// <summary>
        /// Logs with venue -1, which WriteLog writes to a file named -1.txt.
        /// </summary>
        public static string WriteLog(Exception pException)
        {
            return WriteLog(pException, -1);
        }

        /// <summary>
        /// Flattens the exception and up to four levels of inner exceptions into one text, each
        /// level's message and stack trace on its own lines, logs it and returns the text to the
        /// caller.
        /// </summary>
        public static string WriteLog(Exception pException, int pVenueID)
        {
            string pMessage = "";
            try
            {
                // A positive venue ID prefixes the text, for example 42 gives "42 - " followed by
                // the message; zero or negative IDs add no prefix.
                pMessage = pVenueID > 0 ? pVenueID.ToString() + " - " : "";

                pMessage += pException.Message;

                if (!string.IsNullOrEmpty(pException.StackTrace))
                {
                    pMessage += "\n" + pException.StackTrace;
                }

                if (pException.InnerException != null)
                {
                    if (!string.IsNullOrEmpty(pException.InnerException.Message))
                    {
                        pMessage += "\n" + pException.InnerException.Message;
                    }
                    if (!string.IsNullOrEmpty(pException.InnerException.StackTrace))
                    {
                        pMessage += "\n" + pException.InnerException.StackTrace;
                    }

                    if (pException.InnerException.InnerException != null)
                    {
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.Message))
                        {
                            pMessage += "\n" + pException.InnerException.InnerException.Message;
                        }
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.StackTrace))
                        {
                            pMessage += "\n" + pException.InnerException.InnerException.StackTrace;
                        }

                        if (pException.InnerException.InnerException.InnerException != null)
                        {
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.Message))
                            {
                                pMessage += "\n" + pException.InnerException.InnerException.InnerException.Message;
                            }
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.StackTrace))
                            {
                                pMessage += "\n" + pException.InnerException.InnerException.InnerException.StackTrace;
                            }

                            if (pException.InnerException.InnerException.InnerException.InnerException != null)
                            {
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.Message))
                                {
                                    pMessage += "\n" + pException.InnerException.InnerException.InnerException.InnerException.Message;
                                }
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.StackTrace))
                                {
                                    pMessage += "\n" + pException.InnerException.InnerException.InnerException.InnerException.StackTrace;
                                }
                            }

                        }

                    }
                }

                // The exception flag sends the entry to the Errors folder whatever the message
                // says.
                WriteLog(pMessage, pVenueID, pException != null);


            }
            catch
            {
                // cant even write to the logs
            }
            // The built text is returned even if writing the log failed, because the catch only
            // swallows the error.
            return pMessage;
        }

        /// <summary>
        /// Appends a timestamp, the message and a separator line to a text file named after the
        /// venue ID, creating the SHD folder first when needed.
        /// </summary>
        public static void WriteLog(string pMessage, int pVenueID, bool pIsException = false)
        {
            try
            {

                if (!Directory.Exists(LogFileDirectory + "SHD"))
                {
                    Directory.CreateDirectory(LogFileDirectory + "SHD");
                }

                // Routes a message to the Errors folder when it contains any of these HTTP,
                // network, timeout or authorisation phrases, or when pIsException is true; error,
                // invalid and unauthorised match in any case, the rest only with the exact casing
                // shown.
                if (pMessage.Contains("Not Found") ||
                    pMessage.ToLower().Contains("unauthorised") ||
                    pMessage.Contains("not authorised") ||
                    pMessage.ToLower().Contains("error") ||
                    pMessage.ToLower().Contains("invalid") ||
                    pMessage.Contains("Bad Request") ||
                    pMessage.Contains("Bad Gateway") ||
                    pMessage.Contains("Timeout expired") ||
                    pMessage.Contains("Server Unavailable") ||
                    pMessage.Contains("Service Unavailable") ||
                    pMessage.Contains("Unknown server host name") ||
                    pMessage.Contains("The operation has timed out") ||
                    pMessage.Contains("Closed for maintenance (503)") ||
                    pMessage.Contains("Service Temporarily Unavailable") ||
                    pMessage.Contains("The underlying connection was closed") ||
                    pMessage.Contains("The remote name could not be resolved") ||
                    pMessage.Contains("Unable to connect to the remote server") ||
                    pMessage.Contains("Unable to write data to the transport connection") ||
                    pMessage.Contains("The request was aborted: The request was canceled") ||
                    pMessage.Contains("The timeout period elapsed prior to completion of the operation or the server is not responding.") ||
                    pIsException)
                {
                    // also write to the error log
                    if (!Directory.Exists(LogFileDirectory + @"SHD\Errors"))
                    {
                        // Error entries go only to SHD\Errors\<venue>.txt and are not copied into
                        // the normal venue log.
                        Directory.CreateDirectory(LogFileDirectory + @"SHD\Errors");
                    }
                    // FileMode.Append creates the file if it does not exist and otherwise adds to
                    // its end.
                    FileStream lFileStream = new FileStream(LogFileDirectory + @"SHD\Errors\" + pVenueID.ToString() + ".txt", FileMode.Append, FileAccess.Write);
                    StreamWriter lStreamWriter = new StreamWriter(lFileStream);
                    lStreamWriter.WriteLine(DateTime.Now.ToString());
                    lStreamWriter.WriteLine(pMessage);
                    lStreamWriter.WriteLine("====================");
                    lStreamWriter.Close();
                    lFileStream.Close();
                }
                else
                {
                    // Messages that match no phrase go to SHD\<venue>.txt.
                    FileStream lFileStream = new FileStream(LogFileDirectory + "SHD\\" + pVenueID.ToString() + ".txt", FileMode.Append, FileAccess.Write);
                    StreamWriter lStreamWriter = new StreamWriter(lFileStream);
                    lStreamWriter.WriteLine(DateTime.Now.ToString());
                    lStreamWriter.WriteLine(pMessage);
                    lStreamWriter.WriteLine("====================");
                    lStreamWriter.Close();
                    lFileStream.Close();
                }


            }
            catch
            {
                // cant even write to the logs
            }

        }
        #endregion

        #region Misc Shared

        public bool CheckVersion(System.Version pVersion)
        {
            string lVers = "";
            OleDbDataReader lReader;
            OleDbConnection lConnection = newConnection();
            try
            {
                lConnection.Open();

                OleDbCommand command = new OleDbCommand("SELECT AppVersion FROM SHDSystem", lConnection);
                lReader = command.ExecuteReader();

                if (lReader.Read())
                {
                    lVers = SQLGetString(lReader, 0);
                }

                lReader.Close();
                lConnection.Close();
            }
            catch
            {
                // On a query failure lVers stays empty, so the comparison below returns false and
                // no error is raised.
                lConnection.Close();
            }
            return string.Compare(pVersion.Major.ToString() + "." + pVersion.Minor.ToString() + "." + pVersion.Build.ToString(), lVers, true) == 0;
        }

        /// <summary>
        /// Returns the stored AppVersion trimmed, or an empty string when the table has no row, the
        /// value is null or the query fails.
        /// </summary>
        public string GetVersionNumber()
        {
            string lVers = "";
            OleDbDataReader lReader;
            OleDbConnection lConnection = newConnection();
            try
            {
                lConnection.Open();

                OleDbCommand command = new OleDbCommand("SELECT AppVersion FROM SHDSystem", lConnection);
                lReader = command.ExecuteReader();

                if (lReader.Read())
                {
                    lVers = SQLGetString(lReader, 0);
                }


                lReader.Close();
                lConnection.Close();
            }
            catch
            {
                lConnection.Close();
            }
            return lVers;
        }

        #endregion

        #region Database Count

        /// <summary>
        /// count unique rows !!! by pField !!!
        /// </summary>
        /// <param name="pTableName">table to be counted</param>
        /// <param name="pField">field with distinct</param>
        /// <param name="pWHEREstr">where</param>
        /// <returns>amount of rows</returns>
        public static int countDistinctRows(String pTableName, String pField, String pWHEREstr)
        {

            return countDistinctRows(pTableName, pField, DateTime.Now, pWHEREstr, false);
        }
        /// <summary>
        ///  count unique rows !!! by pField !!!
        /// </summary>
        /// <param name="pTableName">table to be counted</param>
        /// <param name="pField">field with distinct</param>
        /// <param name="pDate">date</param>
        /// <param name="pWHEREstr">extra where</param>
        /// <returns>amount of rows</returns>
        public static int countDistinctRows(String pTableName, String pField, DateTime pDate, String pWHEREstr)
        {

            return countDistinctRows(pTableName, pField, pDate, pWHEREstr, true);

        }

        /// <summary>
        /// The table, field and WHERE text are concatenated into the statement as given. When
        /// pHasDate is true, the WHERE text must hold one ? placeholder for the date, because OLE
        /// DB binds parameters by position and ignores the name.
        /// </summary>
        private static int countDistinctRows(String pTableName, String pField, DateTime pDate, String pWHEREstr, bool pHasDate)
        {

            OleDbCommand lOleDbCommand;
            OleDbDataReader lOleDbDataReader;
            int result = 0;
            OleDbConnection lOleDbConnection = newConnection();

            try
            {
                lOleDbConnection.Open();
                lOleDbCommand = new OleDbCommand("SELECT COUNT(DISTINCT(" + pField + ")) FROM " + pTableName + " " + pWHEREstr, lOleDbConnection);
                if (pHasDate)
                {
                    lOleDbCommand.Parameters.Add("DateField", OleDbType.Date).Value = pDate;
                }

                lOleDbDataReader = lOleDbCommand.ExecuteReader();
                if (lOleDbDataReader.Read())
                {
                    // GetInt32 expects the provider to return COUNT as a 32-bit integer.
                    result = lOleDbDataReader.GetInt32(0);
                }
                lOleDbDataReader.Close();
                lOleDbConnection.Close();

            }
            catch (Exception theException)
            {
                // The connection is closed and the error logged before a wrapping exception is
                // thrown, so callers see "Could not do count(*)" with the cause inside it.
                lOleDbConnection.Close();
                WriteLog(theException, -1);
                throw new Exception("Could not do count(*)", theException);

            }

            return result;
        }

        /// <summary>
        /// Counts all rows matched by the WHERE text, with no date parameters bound.
        /// </summary>
        public static int countRows(String tableName, String whereString)
        {
            return countRows(tableName, DateTime.Now, DateTime.Now, whereString, false, false);
        }

        /// <summary>
        /// Binds one date, so the WHERE text must contain exactly one ? placeholder.
        /// </summary>
        public static int countRows(String tableName, DateTime pDate, String whereString)
        {

            return countRows(tableName, pDate, DateTime.Now, whereString, true, false);
        }

       

        /// <summary>
        /// Binds the start date and then the end date, so the WHERE text needs two ? placeholders
        /// in that order.
        /// </summary>
        public static int countRows(String tableName, DateTime pStartDate, DateTime pEndDate, String whereString)
        {

            return countRows(tableName, pStartDate, pEndDate, whereString, true, true);
        }

        /// <summary>
        /// Shared body for the countRows overloads. Both dates are cut to midnight with .Date
        /// before binding, so any time of day passed in is dropped.
        /// </summary>
        private static int countRows(String pTableName, DateTime pStartDate, DateTime pEndDate, String pWhereStr, bool pHasDate, bool pHasEndDate)
        {


            string commandString = "";
            int result = 0;
            OleDbCommand slOleDbCommand;
            OleDbDataReader slOleDbDataReader;
            OleDbConnection lOleDbConnection = newConnection();

            commandString = "SELECT COUNT(*) FROM " + pTableName + " " + pWhereStr;

            try
            {
                lOleDbConnection.Open();

                slOleDbCommand = new OleDbCommand(commandString, lOleDbConnection);
                if (pHasDate)
                {
                    slOleDbCommand.Parameters.Add("DateArrival", OleDbType.Date).Value = pStartDate.Date;

                }
                // The end date is added only after the start date because OLE DB matches
                // parameters to placeholders in the order they are added.
                if (pHasEndDate)
                {
                    slOleDbCommand.Parameters.Add("DateDepart", OleDbType.Date).Value = pEndDate.Date;

                }

                slOleDbDataReader = slOleDbCommand.ExecuteReader();
                if (slOleDbDataReader.Read())
                {
                    result = slOleDbDataReader.GetInt32(0);
                }

                slOleDbDataReader.Close();
                lOleDbConnection.Close();

            }
            catch (Exception e)
            {
                lOleDbConnection.Close();
                WriteLog(e, -1);
                // Rethrows with the same message and the original as the inner exception after
                // logging it.
                throw new Exception(e.Message, e);

            }

            return result;
        }
        #endregion

        #region New Connection + static data helper functions
        /// <summary>
        /// Each call returns a new, unopened connection; the caller must open it and close it.
        /// </summary>
        public static OleDbConnection newConnection()
        {
            return new OleDbConnection(getConnString(false));
        }
        public static OleDbConnection newCRSConnection()
        {
            return new OleDbConnection(getConnString(true));
        }

        #region reader input

        /// <summary>
        /// Null columns become an empty string, and non-null values are trimmed, so trailing
        /// padding from fixed-width columns is dropped.
        /// </summary>
        public static string SQLGetString(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetString(readerIndex).Trim();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Null is read as false, so a null column cannot be told apart from a stored false.
        /// </summary>
        public static bool SQLGetBoolean(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetBoolean(readerIndex);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Null maps to 0, and GetDouble expects the column to already be a double.
        /// </summary>
        public static double SQLGetDouble(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetDouble(readerIndex);
            }
            else
            {
                return 0;
            }
        }

        public static short SQLGetInt16(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetInt16(readerIndex);
            }
            else
            {
                return Convert.ToInt16(0);
            }
        }

        public static float SQLGetFloat(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetFloat(readerIndex);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Null maps to zero, so callers cannot tell a null from a stored 0.
        /// </summary>
        public static decimal SQLGetDecimal(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetDecimal(readerIndex);
            }
            else
            {
                return Decimal.Zero;
            }
        }
        

        #endregion
        #region setData Commands
        /// <summary>
        /// Returns a quoted SQL literal for a phone number. Quotes become backticks, a leading 27
        /// becomes 0, one leading zero is dropped from 00, and spaces are removed; for example " 27
        /// 82 555 1234" becomes '0825551234'. Null or blank input gives ''.
        /// </summary>
        public static string SQLSetTelString(string source)
        {
            if (source == null)
            {
                return "''";
            }
            string result = source.Trim();
            if (result.Length <= 0)
            {
                return "''";
            }
            else
            {
                result = result.Replace("'", "`");
                // The 27 rule runs before the 00 rule, so "2700123" first becomes "000123" and
                // then "00123".
                if (result.StartsWith("27"))
                {
                    result = "0" + result.Substring(2);
                }
                if (result.StartsWith("00"))
                {
                    result = result.Substring(1);
                }
                result = result.Replace("\u00A0", "");	// Remove small spaces
                result = result.Replace(" ", "");	// Remove spaces
                result = "'" + result + "'";
                return result;
            }
        }

        /// <summary>
        /// Blank or null input gives NULL when mayNull is true and the literal '?' when it is
        /// false. Otherwise straight apostrophes become a typographic quote so the value cannot end
        /// the literal, for example O'Brien becomes 'O’Brien'.
        /// </summary>
        public static string SQLSetString(string source, bool mayNull)
        {
            if (source == null)
            {
                if (!mayNull)
                {
                    return "'?'";
                }
                else
                {
                    return "NULL";
                }
            }
            else
            {
                string result = source.Trim();
                if (result.Length <= 0)
                {
                    if (!mayNull)
                    {
                        return "'?'";
                    }
                    else
                    {
                        return "NULL";
                    }
                }
                else
                {
                    result = result.Replace("'", "’");
                    result = "'" + result + "'";
                    return result;
                }
            }
        }

        /// <summary>
        /// Parameter form of SQLSetString: it returns the raw trimmed string without surrounding
        /// quotes, DBNull.Value for blank input when mayNull is true, and "?" otherwise.
        /// </summary>
        public static object SQLSetStringParm(string pString, bool mayNull)
        {
            if (pString != null)
            {
                pString = pString.Trim();
            }

            if (pString == null || pString.Length <= 0)
            {
                if (!mayNull)
                {
                    return "?";
                }
                else
                {
                    return DBNull.Value;
                }
            }
            else
            {
                string result = pString.Trim();
                result = result.Replace("'", "’");
                return result;
            }
        }

        /// <summary>
        /// A null ID is read as -1, the same value that SQLSetId and SQLSetIdParm turn back into
        /// NULL.
        /// </summary>
        public static int SQLGetId(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetInt32(readerIndex);
            }
            return -1;
        }

        /// <summary>
        /// Zero is kept as a real ID, and only negative values become the NULL literal.
        /// </summary>
        public static string SQLSetId(int id)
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
        /// Negative IDs become DBNull.Value for a command parameter, so -1 from SQLGetId goes back
        /// as a database null.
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
        /// Returns the bit literal text "1" or "0" for direct inclusion in SQL.
        /// </summary>
        public static string SQLSetBoolean(bool doTRUE)
        {
            if (!doTRUE)
            {
                return "0";
            }
            else
            {
                return "1";
            }
        }

        /// <summary>
        /// A null column returns the current time rather than a sentinel, so each read of a null
        /// gives a different value and cannot be told apart from a stored date.
        /// </summary>
        public static DateTime SQLGetDateTime(OleDbDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return reader.GetDateTime(readerIndex);
            }
            return DateTime.Now;
        }
        #endregion
        #endregion
    }
}
