/*
 * Static helpers shared across a reservation and channel system. They cover fixed ids and enums
 * for channels, reservation states and log folders, and SQL Server connection strings built from
 * small config files beside the assembly, which are created with defaults when missing. They also
 * convert between database values and .NET values, using -1, "", 0 and SqlDateTime.MinValue for
 * NULL, hand out sequence numbers from the SsSequences table, and write log files split by LogType
 * and venue. Most database and network helpers catch failures, pass them to WriteLog(Exception,
 * ...) and rethrow them wrapped, while the logging methods swallow their own errors. State shared
 * between calls is the cached connection strings, the mLogs list that limits API exception emails
 * to one per venue and message every 30 minutes, and the lazily built PMS2EMAIL client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Serialization;
using LanteLio.PMS2EMAIL;

namespace LANREVO
{
    /// <summary>
    /// Every member is static and the constructor does nothing, so an instance carries no state and
    /// callers use the type name directly.
    /// </summary>
    public class SdlDB
    {
        #region Constants

        public static int LordaliaUserID => 1;

        /// <summary>
        /// Each read runs IsLordaliaPC, which performs a WMI query. Code that already knows its
        /// mode can call GetAirbnbUserAgent with a flag instead; both return the same two strings.
        /// </summary>
        public static string AirbnbUserAgent { get { return IsLordaliaPC() ? "Lordalia Test App" : "Lordalia"; } }

        public static string GetAirbnbUserAgent(bool pIsDebug)
        {
            return pIsDebug ? "Lordalia Test App" : "Lordalia";
        }

        /// <summary>
        /// D:\LordaliaServices\Logs\
        /// </summary>
        public static string LogFileDirectory => Path.GetDirectoryName(Assembly.GetAssembly(typeof(SdlDB)).CodeBase).Replace(@"file:\", string.Empty).Substring(0, 1) + @":\LordaliaServices\Logs\";

        /// <summary>
        /// D:\LordaliaServices\Logs\TraceFiles\
        /// </summary>
        public static string TraceFileDirectory => LogFileDirectory + @"TraceFiles\";

        /// <summary>
        /// Lordalia's PayGate ID
        /// </summary>
        public static long PayGateLordaliaID => -1;

        /// <summary>
        /// Lordalia's PayGate TEST ID
        /// </summary>
        public static long PayGateLordaliaTestID => 10011072130;

        /// <summary>
        /// Lordalia's PayGate TEST password
        /// </summary>
        public static string PayGateLordaliaTestPassword => "";

        /// <summary>
        /// Cache for the Connection property: empty means the config file has not been read yet,
        /// and the first read fills it for the rest of the process. newConnection does not consult
        /// it and rereads the file on every call.
        /// </summary>
        public static string mCRSConString = "";
        /// <summary>
        /// Same caching role for SHDConnection, filled from getConnString(false).
        /// </summary>
        public static string mSHDConString = "";
        /// <summary>
        /// Recipient of the plain-text API exception emails built in sendAPIExceptionEmail.
        /// </summary>
        public static string APIEmail = "api@vendor.example";

        /// <summary>
        /// Filled on the first read of the PMS2EMAIL property and reused by every later email send.
        /// </summary>
        private static LanteLio.PMS2EMAIL.PMS2EMAIL mPMS2EMAIL;

        #endregion

        #region Variables

        /// <summary>
        /// Exposed read-only through SAVATPercentage; there is no setter, so the value stays 15 for
        /// the life of the process.
        /// </summary>
        private static float mSAVATPercentage = 15;

        private static string mSMSPassword = "<SMS_PASSWORD>";

        /// <summary>
        /// Read through SMSUserName, which trims leading and trailing spaces on every read;
        /// SMSPassword does the same for the password field.
        /// </summary>
        private static string mSMSUserName = "sms.user@vendor.example";

        /// <summary>
        /// Throttle list for the APIWriteLog overloads, holding one entry per venue id and
        /// exception message whose email was handled in the last 30 minutes. It starts null and is
        /// created on first use. An expired entry is removed only when the same venue and message
        /// come up again.
        /// </summary>
        private static List<LogStruct> mLogs = null;

        #endregion

        #region Enums

        /// <summary>
        /// Values run from 0 in declaration order, so Provisional is 0, ActiveOut 4 and Blocked 5.
        /// ReservationStatus below reuses two of these numbers, so reordering members here changes
        /// those too.
        /// </summary>
        public enum ReservationStatusConsts
        {
            /// <summary>
            /// Res is provisional
            /// </summary>
            Provisional = 0,
            /// <summary>
            /// Res is Confirmed
            /// </summary>
            Confirmed,
            /// <summary>
            /// Res is checked in
            /// </summary>
            InHouse,
            /// <summary>
            /// Res is checked out
            /// </summary>
            CheckedOut,
            /// <summary>
            /// Res is checked out & still active
            /// </summary>
            ActiveOut,
            /// <summary>
            /// Res is blocked
            /// </summary>
            Blocked
        }

        /// <summary>
        /// Reservation states the Lite reports filter on: a blocked room (no availability), a stay
        /// checked out with money outstanding, and a cancelled row.
        /// </summary>
        public enum ReservationStatus
        {
            /// <summary>
            /// Takes Blocked's value 5, and StayOver takes ActiveOut's 4, so the two enums agree
            /// after an int cast. Cancelled is set to 6, the first number past the last
            /// ReservationStatusConsts member.
            /// </summary>
            NoAvail = ReservationStatusConsts.Blocked,
            StayOver = ReservationStatusConsts.ActiveOut,
            Cancelled = 6
        }

        /// <summary>
        /// Failed is 7, one past ReservationStatus.Cancelled, so the three status enums share one
        /// number space without overlapping.
        /// </summary>
        public enum ResStatusConsts
        {
            Failed = 7
        }

        /// <summary>
        /// Commission expense types of transactions charged to an account (SdlTransaction.ExpenseTypes).
        /// </summary>
        public enum ExpenseTypes
        {
            /// <summary>
            /// Both members take their numbers from SdlTransaction.ExpenseTypes, so the two enums
            /// stay in step when cast to int.
            /// </summary>
            AccountCommission = SdlTransaction.ExpenseTypes.Commissions,
            AccountCommissionPaid = SdlTransaction.ExpenseTypes.CommissionsPaid
        }

        /// <summary>
        /// A const int copy of the refund expense type, so it can be compared with integer values
        /// or used in constant expressions without a cast.
        /// </summary>
        public const int RefundExpenseType = (int)SdlTransaction.ExpenseTypes.Refund;

        /// <summary>
        /// The product the cancellation / no-show fee is posted on.
        /// </summary>
        public const int NightAuditProductID = (int)SdlTransaction.Products.CancellationFee;

        /// <summary>
        /// Values are implicit, from Admin 0 to ChannelManager 5, so inserting a member shifts the
        /// number of every member after it.
        /// </summary>
        public enum UserType
        {
            Admin,
            Venue,
            Channel,
            Integrator,
            LordaliaEmployee,
            ChannelManager
        }

        /// <summary>
        /// Implicit values 0 to 2 in declaration order.
        /// </summary>
        public enum RateTypeConsts
        {
            perUnit,
            perPerson,
            Sliding
        }

        /// <summary>
        /// Implicit values 0 to 4 in declaration order; all is 4.
        /// </summary>
        public enum RateConsts
        {
            standard,
            rates,
            packages,
            internet,
            all
        }

        /// <summary>
        /// Explicit, non-contiguous ids. IsOnlineChannel casts raw ints to this enum, so the
        /// numbers rather than the names must match stored channel ids.
        /// </summary>
        public enum ChannelID
        {
            Lordalia = 1,
            In1 = 11,
            eRes = 12,
            Staah = 42,
            JalvaNix = 52,
            BookVenues = 73,
            Lite = 76,
            BookingCom = 84,
            NBridge = 156,
            Expedia = 157,
            Agoda = 293,
            TripAdvisor = 494,
            Sabre = 493,
            MyAllocator = 492,
            TravelBook = 495,
            HostelWorld = 512,
            RoomPriceGenie = 535,
            IPMagix = 536,
            ExperienceHotel = 537,
            AirBNB = 545,
            LordaliaCRS = 548,
            Su = 549,
            NaturallyNamibiaReservations = 551,
            LordaliaCRSDemo = 552,
            Tourvest = 556,
            WebHotelier = 557,
            /// <summary>
            /// Not a channel: the id the SRS admin pages log under.
            /// </summary>
            SRS = 0
        }

        /// <summary>
        /// Non-positive ids, and channels not listed here such as Lordalia or AirBNB's sibling CRS
        /// ids, are not counted as online.
        /// </summary>
        public static bool IsOnlineChannel(int pChannelID)
        {
            // Rules out SRS (0) and negative sentinels such as -1 before the cast.
            if (pChannelID <= 0) { return false; }
            // Casting an int that matches no member is legal in C# and lands in default, so an
            // unknown id such as 100 gives false.
            switch ((ChannelID)pChannelID)
            {
                case ChannelID.eRes:
                case ChannelID.In1:
                case ChannelID.Staah:
                case ChannelID.BookingCom:
                case ChannelID.JalvaNix:
                case ChannelID.NBridge:
                case ChannelID.Expedia:
                case ChannelID.Agoda:
                case ChannelID.Sabre:
                case ChannelID.TripAdvisor:
                case ChannelID.TravelBook:
                case ChannelID.HostelWorld:
                case ChannelID.Tourvest:
                case ChannelID.AirBNB:
                case ChannelID.Su:
                // Sixteen ids return true. Others such as Lite, RoomPriceGenie, WebHotelier and
                // both CRS ids fall to default and give false.
                case ChannelID.MyAllocator: return true;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Numbered independently of ChannelID: eRes is 1 here but 12 there, so values of one enum
        /// must not be cast into the other.
        /// </summary>
        public enum IntegratorID
        {
            eRes = 1,
            Lordalia = 2,
            In1Solutions = 3
        }

        /// <summary>
        /// Explicit codes with gaps (there is no 2, 3, 6 or 11), so a value cannot be derived from
        /// a member's position; keep each number as given.
        /// </summary>
        public enum BDCRoomTypeCodes
        {
            Apartment = 1,
            Quadruple = 4,
            Suite = 5,
            Triple = 7,
            Twin = 8,
            Double = 9,
            Single = 10,
            Studio = 12,
            Family = 13,
            Dormitory_room = 25,
            Bed_in_Dormitory = 26,
            Bungalow = 27,
            Chalet = 28,
            Holiday_home = 29,
            Villa = 31,
            Mobile_home = 32,
            Tent = 33
        }

        /// <summary>
        /// Starts at 1, so default(LevyRateTypeEnum), which is 0, matches no member.
        /// </summary>
        public enum LevyRateTypeEnum
        {
            DeductLevyFromRatePrice = 1,
            DeductAllFromRatePrice = 2,
            AddToRatePrice = 3
        }

        /// <summary>
        /// These options will determines the channels a rate is closed for
        /// </summary>
        public enum RateRuleType
        {
            /// <summary>
            /// All channels
            /// </summary>
            Closed,
            /// <summary>
            /// All channels
            /// </summary>
            MinimumStay,
            /// <summary>
            /// All channels
            /// </summary>
            MaximumStay,
            /// <summary>
            /// All channels
            /// </summary>
            ClosedOnArrival,
            /// <summary>
            /// All channels
            /// </summary>
            ClosedOnDeparture,
            /// <summary>
            /// All channels
            /// </summary>
            MinAdvance,
            /// <summary>
            /// All channels
            /// </summary>
            MaxAdvance,
        }

        #endregion

        #region Structs

        /// <summary>
        /// [Serializable] lets DeepCopy's BinaryFormatter copy it. That also requires every field's
        /// type, such as SdlRestaurant and SdlRoomType, to be serializable.
        /// </summary>
        [Serializable]
        public struct PropertyInfoStruct
        {
            public ChannelProperty ChannelProperty;
            public SdlRestaurant Restaurant;
            public List<SdlRoomType> Rooms;
            public List<SdlRoomType.PolicySetup> RoomRateSetups;
            public List<SdlFeePolicies> FeePolicies;
        }

        /// <summary>
        /// Also [Serializable] for BinaryFormatter, with the same requirement on the types of its
        /// fields.
        /// </summary>
        [Serializable]
        public struct BDCUploadStruct
        {
            public int VenueID;
            public string GeneralFirstname;
            public string GeneralLastname;
            public List<string> PaymentTypes;
            public List<SdlRoomType.PolicySetup> RoomTypeRateSetup;
            public bool UploadInfoToBookingCom;
            public ChannelProperty ChannelProperty;
        }

        /// <summary>
        /// A struct rather than a class, so List.Find returns default(LogStruct) on no match
        /// instead of null: VenueID 0, Message null, Date DateTime.MinValue. That is why
        /// APIWriteLog re-checks the fields after Find.
        /// </summary>
        private struct LogStruct
        {
            public int VenueID;
            public string Message;
            public DateTime Date;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Nothing to initialise; all state lives in static fields.
        /// </summary>
        public SdlDB()
        {

        }

        #endregion

        #region Functions

        /// <summary>
        /// Truncates toward zero at two decimals, so amounts under one cent either way count as
        /// zero. 0.009 becomes 0.9, truncates to 0 and gives true; -0.004 also gives true; 0.01
        /// becomes 1 and gives false.
        /// </summary>
        public static bool IsZero(decimal pAmount)
        {
            return (System.Math.Truncate(pAmount * 100) / 100M) == 0;
        }

        /// <summary>
        /// Only a DNS lookup of one fixed host name, so it tests name resolution, not that the host
        /// answers. Any failure is logged to the System log under venue -1 and gives false.
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            try
            {
                System.Net.Dns.GetHostEntry("services.vendor.example");
            }
            catch (Exception ex)
            {
                WriteLog(ex, -1, LogType.System);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each element is cast to T inside foreach, so an element of another type throws
        /// InvalidCastException. The new list is presized to the ArrayList's count.
        /// </summary>
        public static List<T> ToList<T>(ArrayList pArrayList)
        {
            List<T> r = new List<T>(pArrayList.Count);

            foreach (T item in pArrayList)
            {
                r.Add(item);
            }
            return r;
        }

        /// <summary>
        /// The port comes from the name of a *.port file in the application's base directory. 587
        /// is the fallback for a missing file, an unparsable name or an I/O error.
        /// </summary>
        public static int EmailAPIPort()
        {
            int lPort = 587;
            try
            {
                System.IO.DirectoryInfo lDirInfo = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // When several *.port files exist, only the first one GetFiles returns is used,
                // and GetFiles does not promise any order.
                var lFileArr = lDirInfo.GetFiles(@"*.port");

                //try to read the port from the file
                //the file path can be 'C:\Temporary\587.port' or just '587.port'
                //it means check if any file names match, then remove the extention and try to parse it as an integer
                //when succeeding, the port is set
                //when a exception is detected, the port is set to default
                //( again the return value will default to 587 )
                if (lFileArr != null && lFileArr.Length > 0 && !int.TryParse(lFileArr[0].Name.Replace(".port", ""), out lPort))
                {
                    // TryParse sets lPort to 0 when it fails, so the default has to be restored
                    // here. For example, smtp.port gives 587 while 2525.port gives 2525.
                    lPort = 587;
                }
            }
            catch
            {
                lPort = 587;
            }

            return lPort;
        }

        /// <summary>
        /// Read-only view of mSAVATPercentage as a whole-number percentage (15 means 15%), the form
        /// CalcInclAmounts takes.
        /// </summary>
        public static float SAVATPercentage
        {
            get
            {
                return mSAVATPercentage;
            }
        }

        /// <summary>
        /// Trimmed on every read, so leading or trailing spaces in the field are not passed on.
        /// </summary>
        public static string SMSUserName
        {
            get
            {
                return mSMSUserName.Trim();
            }
        }

        public static string SMSPassword
        {
            get
            {
                return mSMSPassword.Trim();
            }
        }

        /// <summary>
        /// Returns a new, unopened connection on each call, built by getAuthConnString, which
        /// rereads the config file. The caller opens and disposes it.
        /// </summary>
        public static SqlConnection newAuthConnection()
        {
            return new SqlConnection(getAuthConnString());
        }

        /// <summary>
        /// Copies from the stream's current position to its end in 16 KB chunks until Read returns
        /// 0. The input is neither rewound nor disposed.
        /// </summary>
        public static byte[] SreamToByteArray(Stream input)
        {
            byte[] buffer = new byte[16 * 1024];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Read may return fewer bytes than requested before the end, so only the count
                // actually read is written.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }

        }

        /// <summary>
        /// Convert File to byteArray for email function
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static byte[] GetDocumentBytes(string filePath)
        {
            // Reads the whole file in one ReadBytes call sized from FileInfo.Length, which is cast
            // to int, so the size is bounded by the int range. A missing file throws
            // FileNotFoundException when Length is read.
            FileInfo file = new FileInfo(filePath);

            long numBytes = file.Length;
            FileStream fStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fStream);
            byte[] buff = br.ReadBytes((int)numBytes);

            br.Close();
            fStream.Close();
            fStream.Dispose();
            return buff;
        }

        /// <summary>
        /// Builds the connection string for the catalog named by AuthDBNAME= on the server named by
        /// SERVER=, both read from SemperCRS.config, the same file getConnString(true) reads. Only
        /// this method writes an AuthDBNAME line when it creates that file.
        /// </summary>
        public static string getAuthConnString()
        {
            string retv = "";

            string line = "";
            string server = "";
            string auth = "";

            // Path.GetDirectoryName on the CodeBase URI leaves a file:\ prefix, which the Replace
            // strips to give a plain directory. getConnString reaches the same directory through
            // Uri.LocalPath.
            string filePath = Path.GetDirectoryName(Assembly.GetAssembly(typeof(SdlDB)).CodeBase) + @"\SemperCRS.config";
            filePath = filePath.Replace(@"file:\", "");

            try
            {
                // A missing file is created with default lines and the method calls itself once.
                // The second call finds the file, so the recursion stops there.
                if (!File.Exists(filePath))
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine("SERVER=(local)\\lordalia");
                            sw.WriteLine("DBNAME=LordaliaCRS");
                            sw.WriteLine("LogsDBNAME=LordaliaLogs");
                            sw.WriteLine("AuthDBNAME=AuthDB");
                        }
                    }

                    return getAuthConnString();
                }

                using (StreamReader sr = new StreamReader(filePath))
                {
                    line = sr.ReadLine();
                    // Parsing stops at the first blank or whitespace-only line, so settings placed
                    // after a blank line are ignored. A later duplicate key overwrites an earlier
                    // one.
                    while (line != null && line.Trim() != "")
                    {
                        // Uses Contains rather than StartsWith, and the Replace removes the
                        // SERVER= or AuthDBNAME= text, leaving the value after it.
                        if (line.Contains("SERVER="))
                        {
                            server = line.Replace("SERVER=", "");
                        }
                        else if (line.Contains("AuthDBNAME="))
                        {
                            auth = line.Replace("AuthDBNAME=", "");
                        }
                        line = sr.ReadLine();
                    }
                }

                // Only the server and catalog come from the file; the rest of the string is fixed.
                retv = "Data Source=" + server + ";Initial Catalog=" + auth + ";User ID=sa;Password=<DB_PASSWORD>;";

            }
            catch (Exception ex)
            {
                // Any file or parse error is logged to the System log and rethrown with one fixed
                // message, keeping the original as InnerException.
                WriteLog(ex, -1, LogType.System);
                throw new Exception("Error reading / creating connection file", ex);
            }

            if (retv == "")
            {
                throw new Exception("connection file empty");
            }
            return retv;
        }

        /// <summary>
        /// Returns a new, unopened connection to the CRS catalog. It rereads the config file on
        /// each call, unlike the cached Connection property.
        /// </summary>
        public static SqlConnection newConnection()
        {
            return new SqlConnection(getConnString(true));
        }

        /// <summary>
        /// Same as newConnection but reads SemperSHD.config.
        /// </summary>
        public static SqlConnection newSHDConnection()
        {
            return new SqlConnection(getConnString(false));
        }

        /// <summary>
        /// Points at the fixed LordaliaLogs catalog on the server named in SemperCRS.config.
        /// </summary>
        public static SqlConnection NewLogConnection()
        {
            return new SqlConnection(getConnString(true, true));
        }

        /// <summary>
        /// Reads the config file once and caches the string in mCRSConString. Every get hands out a
        /// fresh, unopened SqlConnection, so each caller owns and must dispose its own connection.
        /// </summary>
        public static SqlConnection Connection
        {
            get
            {
                if (string.IsNullOrEmpty(mCRSConString))
                {
                    mCRSConString = getConnString(true);
                }

                return new SqlConnection() { ConnectionString = mCRSConString };
            }
        }

        /// <summary>
        /// Same pattern for the SHD string held in mSHDConString.
        /// </summary>
        public static SqlConnection SHDConnection
        {
            get
            {
                if (string.IsNullOrEmpty(mSHDConString))
                {
                    mSHDConString = getConnString(false);
                }

                return new SqlConnection() { ConnectionString = mSHDConString };
            }
        }

        /// <summary>
        /// pIsCRS chooses LordaliaCRS.config or LordaliaSHD.config. pIsLog ignores DBNAME and
        /// always uses the LordaliaLogs catalog on the same server.
        /// </summary>
        public static string getConnString(bool pIsCRS, bool pIsLog = false)
        {
            string retv = "";

            string line = "";
            string server = "";
            string db = "";
            string logs = "";

            // The file is SemperCRS.config when pIsCRS is true and SemperSHD.config otherwise, in
            // the assembly's directory. Uri.LocalPath turns the file URI into a normal path.
            string filePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetAssembly(typeof(SdlDB)).CodeBase).LocalPath), pIsCRS ? "SemperCRS.config" : "SemperSHD.config");

            try
            {
                // For a missing file, writes SERVER, DBNAME (LordaliaCRS or LordaliaWebHD, by
                // pIsCRS) and LogsDBNAME lines. It then calls itself once with the same arguments
                // to read them back.
                if (!File.Exists(filePath))
                {
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine("SERVER=(local)\\lordalia");
                            sw.WriteLine(pIsCRS ? @"DBNAME=LordaliaCRS" : @"DBNAME=LordaliaWebHD");
                            sw.WriteLine("LogsDBNAME=LordaliaLogs");
                        }
                    }

                    return getConnString(pIsCRS, pIsLog);
                }

                using (StreamReader sr = new StreamReader(filePath))
                {
                    line = sr.ReadLine();
                    // Stops at the first blank line or at end of file, as getAuthConnString does.
                    while (line != null && line.Trim() != "")
                    {
                        // Prefixes are matched with StartsWith, so a LogsDBNAME= line cannot be
                        // mistaken for DBNAME=.
                        if (line.StartsWith("SERVER="))
                        {
                            server = line.Replace("SERVER=", "");
                        }
                        else if (line.StartsWith("LogsDBNAME="))
                        {
                            logs = line.Replace("LogsDBNAME=", "");
                        }
                        else if (line.StartsWith("DBNAME="))
                        {
                            db = line.Replace("DBNAME=", "");
                        }
                        line = sr.ReadLine();
                    }
                }

                // Example: a file with SERVER=host\inst and DBNAME=LordaliaCRS gives Data
                // Source=host\inst;Initial Catalog=LordaliaCRS when pIsLog is false. When pIsLog
                // is true it gives the same server with the LordaliaLogs catalog.
                if (pIsLog == false)
                {
                    retv = "Data Source=" + server + ";Initial Catalog=" + db + ";User ID=sa;Password=<DB_PASSWORD>;";
                }
                else
                {
                    retv = "Data Source=" + server + ";Initial Catalog=LordaliaLogs;User ID=sa;Password=<DB_PASSWORD>;";
                }


            }
            catch (Exception ex)
            {
                // Logged and wrapped the same way as in getAuthConnString.
                WriteLog(ex, -1, LogType.System);
                throw new Exception("Error reading / creating connection file", ex);
            }

            if (retv == "")
            {
                throw new Exception("connection file empty");
            }
            return retv;
        }

        /// <summary>
        /// NULL (null or DBNull) becomes -1, the id sentinel that SQLSetLongIdParm turns back into
        /// DBNull. Any other value goes through Convert.ToInt64, so a numeric string also works.
        /// </summary>
        public static Int64 DataSetGetLongId(object val)
        {
            if (val == null || val == DBNull.Value)
            {
                return -1;
            }
            return Convert.ToInt64(val);
        }

        /// <summary>
        /// As DataSetGetLongId but with Convert.ToInt32, which throws OverflowException for values
        /// outside the int range.
        /// </summary>
        public static int DataSetGetId(object val)
        {
            if (val == null || val == DBNull.Value)
            {
                return -1;
            }
            return Convert.ToInt32(val);
        }

        /// <summary>
        /// NULL becomes the empty string rather than null.
        /// </summary>
        public static string DataSetGetString(object val)
        {
            if (val == null || val == DBNull.Value)
            {
                return "";
            }
            return Convert.ToString(val);
        }

        /// <summary>
        /// Unlike the other DataSet getters, this unboxes directly, so the value must be a boxed
        /// float (SQL real). A boxed double or decimal throws InvalidCastException, while NULL
        /// gives 0.
        /// </summary>
        public static float DataSetGetFloat(object val)
        {
            if (val == null || val == DBNull.Value)
            {
                return 0;
            }
            return (float)val;
        }

        /// <summary>
        /// NULL gives 0, so callers cannot tell a missing amount from a real zero.
        /// </summary>
        public static decimal DataSetGetDecimal(object val)
        {
            if (val == null || val == DBNull.Value)
            {
                return 0;
            }
            return Convert.ToDecimal(val);
        }

        /// <summary>
        /// GetInt64 does no conversion, so the column must be bigint; an int column throws
        /// InvalidCastException. NULL gives -1.
        /// </summary>
        public static Int64 SQLGetLongId(SqlDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return (Int64)(reader.GetInt64(readerIndex));
            }
            return -1;
        }

        /// <summary>
        /// The column must be SQL int, and NULL gives -1. getNextValue relies on this to turn an
        /// empty MAX() into -1.
        /// </summary>
        public static int SQLGetId(SqlDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return (int)(reader.GetInt32(readerIndex));
            }
            return -1;
        }

        /// <summary>
        /// NULL reads as false.
        /// </summary>
        public static bool SQLGetBoolean(SqlDataReader reader, int readerIndex)
        {
            return (!reader.IsDBNull(readerIndex) && reader.GetBoolean(readerIndex));
        }

        public static double SQLGetDouble(object pDBField)
        {
            if (pDBField != DBNull.Value && pDBField != null)
            {
                return Convert.ToDouble(pDBField);
            }
            return 0;
        }

        /// <summary>
        /// The column must be a string type; NULL gives "".
        /// </summary>
        public static string SQLGetString(SqlDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return (string)(reader.GetString(readerIndex));
            }
            return "";
        }

        /// <summary>
        /// The column must be decimal or numeric; NULL gives 0.
        /// </summary>
        public static decimal SQLGetDecimal(SqlDataReader reader, int readerIndex)
        {
            if (!reader.IsDBNull(readerIndex))
            {
                return (decimal)(reader.GetDecimal(readerIndex));
            }
            return 0;
        }

        /// <summary>
        /// Returns "1" or "0" for writing bit values into SQL text.
        /// </summary>
        public static string SQLBoolean(bool doTRUE)
        {
            if (!doTRUE)
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// NULL maps to SqlDateTime.MinValue, and any earlier date, such as DateTime.MinValue, is
        /// raised to it. The result therefore always fits a SQL datetime.
        /// </summary>
        public static DateTime SQLGetDateTime(object pDBField)
        {
            DateTime retv = (pDBField == DBNull.Value || pDBField == null) ? SqlDateTime.MinValue.Value : Convert.ToDateTime(pDBField);
            return (retv < SqlDateTime.MinValue.Value) ? SqlDateTime.MinValue.Value : retv;
        }

        /// <summary>
        /// Clamps to the SQL datetime range at both ends. It returns object so the result can be
        /// assigned straight to a parameter's Value.
        /// </summary>
        public static Object SQLSetDateTimeParm(DateTime pDateTime)
        {
            if (pDateTime <= SqlDateTime.MinValue.Value)
            {
                return SqlDateTime.MinValue.Value;
            }
            if (pDateTime >= SqlDateTime.MaxValue.Value)
            {
                return SqlDateTime.MaxValue.Value;
            }
            return pDateTime;
        }

        /// <summary>
        /// Passes -1 as the channel, meaning no channel scope.
        /// </summary>
        public static int getNextValue(SqlConnection conn, String fieldName, String tableName, int pVenueID)
        {
            return getNextValue(conn, fieldName, tableName, pVenueID, -1);
        }

        /// <summary>
        /// Returns the next id for a table and scope and advances the stored counter. The
        /// SsSequences row for TableName plus scope holds the value to hand out next; the method
        /// returns it and writes that value plus one back. The scope is channel and venue when both
        /// are positive, venue alone when only the venue is positive, and otherwise the row with
        /// both columns NULL.
        /// </summary>
        public static int getNextValue(SqlConnection conn, String pFieldName, String pTableName, int pVenueID, int pChannelID)
        {
            int retv = 0;
            int nv = 0;
            bool mustClose = false;

            SqlCommand cmd;
            SqlDataReader reader;
            string CRSstr;

            try
            {

                // Rejects the call only when both ids are non-positive. With a channel but no
                // venue, the lookups below fall to the both-NULL branch.
                if (pVenueID <= 0 && pChannelID <= 0)
                {
                    Exception ex = new Exception("Unknown Sequence " + pTableName);
                    WriteLog(ex, pVenueID, LogType.System);
                    throw ex;
                }

                // Opens the connection only if it is closed, and on success closes it only in that
                // case, so a connection the caller opened stays open.
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                    mustClose = true;
                }

                // retv is at least 1 by the end of the body, so the body runs once.
                do
                {

                    CRSstr = "SELECT NextValue FROM SsSequences WHERE TableName = @TableName";
                    if (pChannelID > 0 && pVenueID > 0)
                    {
                        CRSstr += " AND ChannelID=" + pChannelID + " AND VenueID=" + pVenueID;
                    }
                    else if (pVenueID > 0)
                    {
                        CRSstr += " AND ChannelID IS NULL AND VenueID=" + pVenueID;
                    }
                    else
                    {
                        CRSstr += " AND ChannelID IS NULL AND VenueID IS NULL";
                    }

                    cmd = new SqlCommand(CRSstr, conn);
                    cmd.Parameters.AddWithValue("@TableName", pTableName);
                    reader = cmd.ExecuteReader();

                    if (reader.Read())
                    {
                        retv = SQLGetId(reader, 0);
                    }
                    reader.Close();

                    // Covers both a missing row, where retv stays 0, and a NULL or non-positive
                    // NextValue, which SQLGetId turns into -1.
                    if (retv <= 0) // table not updated
                    {
                        // Seeds from the highest existing id in the same scope. An empty table
                        // gives NULL, which SQLGetId turns into -1, so the field must be an int
                        // column.
                        CRSstr = "SELECT MAX(" + pFieldName + ") FROM " + pTableName;
                        if (pChannelID > 0 && pVenueID > 0)
                        {
                            CRSstr += " WHERE ChannelID=" + pChannelID + " AND VenueID=" + pVenueID;
                        }
                        else if (pVenueID > 0)
                        {
                            CRSstr += " WHERE VenueID=" + pVenueID;
                        }

                        if (pFieldName == "RateNameID")
                        {
                            //ignore Package Packetised RateNameIDs - they start at formula rateid 1000
                            CRSstr += " AND RateNameID < 1000";
                        }

                        cmd = new SqlCommand(CRSstr, conn);
                        reader = cmd.ExecuteReader();

                        if (reader.Read())
                        {
                            retv = SQLGetId(reader, 0);
                        }
                        reader.Close();

                        // Starting values when the table has no ids: ExpenseTypeID starts at 1000,
                        // RateNameID at 2, and anything else at 1.
                        if (retv <= 0)
                        {
                            if (pFieldName == "ExpenseTypeID")
                            {
                                retv = 1000;
                            }
                            else if (pFieldName == "RateNameID")
                            {
                                retv = 2;
                            }
                            else
                            {
                                retv = 1;
                            }
                        }
                        else
                        {
                            // Next after the current maximum; for example, a MAX of 41 gives 42.
                            retv++;
                        }

                        CRSstr = "INSERT INTO SsSequences (TableName,NextValue,ChannelID,VenueID) ";
                        // SQLSetIdStr writes -1 as NULL, so the inserted row carries the same NULL
                        // scope columns that the lookup matches with IS NULL.
                        CRSstr += "VALUES (@TableName," + retv + "," + SQLSetIdStr(pChannelID) + "," + SQLSetIdStr(pVenueID) + ")";

                        cmd = new SqlCommand(CRSstr, conn);
                        cmd.Parameters.AddWithValue("@TableName", pTableName);
                        cmd.ExecuteNonQuery();
                    }

                    // Trace: on the first call for a venue whose table is empty, there is no row
                    // and MAX gives -1, so retv is 1 and a row with NextValue 1 is inserted. nv is
                    // 2 and the update moves the row to 2, returning 1. The next call reads 2,
                    // returns 2 and stores 3.
                    nv = retv + 1;

                } while (retv <= 0);

                // The NextValue=retv condition makes the update apply only while the stored value
                // is still the one read at the top.
                CRSstr = "UPDATE SsSequences SET NextValue = " + nv + " WHERE TableName=@TableName" +
                    " AND NextValue=" + retv;
                if (pChannelID > 0 && pVenueID > 0)
                {
                    CRSstr += " AND ChannelID=" + pChannelID + " AND VenueID=" + pVenueID;
                }
                else if (pVenueID > 0)
                {
                    CRSstr += " AND ChannelID IS NULL AND VenueID=" + pVenueID;
                }
                else
                {
                    CRSstr += " AND ChannelID IS NULL AND VenueID IS NULL";
                }

                cmd = new SqlCommand(CRSstr, conn);
                cmd.Parameters.AddWithValue("@TableName", pTableName);
                cmd.ExecuteNonQuery();

                if (mustClose)
                {
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // On any failure the connection is closed even if the caller opened it. The error
                // is then logged under the venue and rethrown wrapped.
                conn.Close();
                WriteLog(ex, pVenueID, LogType.System);
                throw new Exception("Error calculating next value", ex);
            }

            // If retv has not being set, then something is wrong
            if (retv == -1)
            {
                throw new Exception("Unknown Sequence " + pTableName);
            }

            return retv;
        }


        /// <summary>
        /// -2 passes through as a value, other negatives become DBNull, and values of 0 or more
        /// pass through. So -1 gives DBNull, -2 gives -2 and 7 gives 7.
        /// </summary>
        public static Object SQLSetLongIdParm(Int64 id)
        {
            if (id == -2)
            {
                return id;
            }
            if (id < 0)
            {
                return DBNull.Value;
            }

            return id;
        }

        /// <summary>
        /// Same mapping as SQLSetLongIdParm, for int ids.
        /// </summary>
        public static Object SQLSetIdParm(int id)
        {
            if (id == -2)
            {
                return id;
            }
            if (id < 0)
            {
                return DBNull.Value;
            }

            return id;
        }

        /// <summary>
        /// Same mapping as SQLSetIdParm but as SQL text, spelling out NULL for string-built
        /// statements such as the SsSequences insert.
        /// </summary>
        public static string SQLSetIdStr(int id)
        {
            if (id == -2)
            {
                return id.ToString();
            }
            if (id < 0)
            {
                return "NULL";
            }

            return id.ToString();
        }

        /// <summary>
        /// Only a value on DateTime.MinValue's day is replaced with SqlDateTime.MinValue. Other
        /// dates before the SQL range pass through unchanged, unlike in SQLSetDateTimeParm.
        /// </summary>
        public static DateTime setDatePar(DateTime pDate)
        {
            if (pDate.Date == System.DateTime.MinValue)
            {
                pDate = SqlDateTime.MinValue.Value;
            }
            return pDate;
        }

        /// <summary>
        /// Trims, then maps null or empty to DBNull, or to "?" when mayNull is false. Otherwise
        /// each straight apostrophe becomes a typographic one, so "  it's " becomes "it’s".
        /// </summary>
        public static Object setStringPar(string pString, bool mayNull = true)
        {
            if (pString != null)
            {
                pString = pString.Trim();
            }

            if (((pString == null) || (pString.Length <= 0)))
            {
                if (!mayNull)
                {
                    return "?";
                }
                return DBNull.Value;
            }
            else
            {
                return pString.Trim().Replace("'", "’");
            }
        }

        /// <summary>
        /// Same rules as setStringPar, but the result is SQL literal text: 'value' in single
        /// quotes, NULL, or '?' when mayNull is false. For example, "it's" becomes 'it’s'.
        /// </summary>
        public static string setString(string pString, bool mayNull = true)
        {
            if (pString != null)
            {
                pString = pString.Trim();
            }

            if (((pString == null) || (pString.Length <= 0)))
            {
                return !mayNull ? "'?'" : "NULL";
            }
            else
            {
                string newString = pString.Trim();

                newString = newString.Replace("'", "’");
                newString = "'" + newString + "'";

                return newString;
            }
        }

        /// <summary>
        /// whereClause is appended as-is after the table and the NOLOCK hint, so it must start with
        /// WHERE or be empty. The connection is opened and closed here only if it arrived closed.
        /// </summary>
        public static int countRows(string tableName, string whereClause, SqlConnection SQLcon)
        {
            bool mustClose = false;
            SqlCommand cmd;
            SqlDataReader reader;
            int count = 0;
            string query = "SELECT COUNT(*) FROM " + tableName + " (NOLOCK) " + whereClause;

            try
            {
                if (SQLcon.State == ConnectionState.Closed)
                {
                    SQLcon.Open();
                    mustClose = true;
                }

                cmd = new SqlCommand(query, SQLcon);
                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    count = reader.GetInt32(0);
                }
                reader.Close();

                if (mustClose)
                {
                    SQLcon.Close();
                }
            }
            catch (Exception ex)
            {

                // Closes the connection on failure even if the caller opened it, then logs and
                // rethrows with the table name in the message.
                SQLcon.Close();
                WriteLog(ex, -1, LogType.System);
                throw new Exception("Could not do count(*) on " + tableName, ex);
            }

            return count;
        }

        public static int countRows(string pTableName, System.DateTime pDate, string pWhereStr, string pParameter1Name)
        {
            int retv = 0;

            SqlDataReader reader;
            SqlConnection SQLcon = newConnection();

            try
            {
                string RE_STR = "SELECT COUNT(*) FROM " + pTableName + " (NOLOCK) " + pWhereStr;

                SQLcon.Open();
                SqlCommand cmd = new SqlCommand(RE_STR, SQLcon);
                cmd.Parameters.Add(pParameter1Name, SqlDbType.DateTime).Value = pDate;

                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    retv = reader.GetInt32(0);
                }
                reader.Close();



                SQLcon.Close();
            }
            catch (Exception ex)
            {
                SQLcon.Close();
                WriteLog(ex, -1, LogType.System);
                throw new Exception(ex.Message, ex);
            }
            return retv;
        }

        /// <summary>
        /// Chooses the debug payment form when the caller's URI contains "debug" or "dev" in any
        /// letter case. "dev" matches anywhere in the URI, including inside longer words.
        /// </summary>
        public static string GetBankingGETUrl(string AbsoluteUri)
        {
            string retv = "https://services.vendor.example/PaymentPortal/Gateway/PayForm";
            if (AbsoluteUri.ToLower().Contains("debug") || (AbsoluteUri.ToLower().Contains("dev")))
            {
                retv = "https://internal.vendor.example/PaymentPortalDebug/Gateway/PayForm";
            }

            return retv;
        }

        /// <summary>
        /// Both dates are cut to midnight with .Date before binding, so the where clause compares
        /// whole days. Connection handling follows the same caller-open rule as the first countRows
        /// overload.
        /// </summary>
        public static int countRows(string pTableName, DateTime pStartDate, DateTime pEndDate, string pWhereStr, string pParameter1Name, string pParameter2Name, SqlConnection SQLcon)
        {
            bool mustClose = false;
            int retv = 0;

            try
            {
                if (SQLcon.State == ConnectionState.Closed)
                {
                    SQLcon.Open();
                    mustClose = true;
                }

                SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM " + pTableName + " (NOLOCK) " + pWhereStr, SQLcon);
                cmd.Parameters.Add(pParameter1Name, SqlDbType.DateTime).Value = pStartDate.Date;
                cmd.Parameters.Add(pParameter2Name, SqlDbType.DateTime).Value = pEndDate.Date;

                SqlDataReader reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    retv = reader.GetInt32(0);
                }
                reader.Close();

                if (mustClose)
                {
                    SQLcon.Close();
                }
            }
            catch (Exception ex)
            {
                SQLcon.Close();
                WriteLog(ex, -1, LogType.System);
                throw new Exception(ex.Message, ex);
            }
            return retv;
        }

        /// <summary>
        /// Appends a readable block per reservation to Trace\{VenueID}.txt under LogFileDirectory,
        /// with pUpload choosing the direction label. Only the first contact is written, and every
        /// exception is swallowed so tracing does not interrupt the caller.
        /// </summary>
        public static void WriteTrace(bool pUpload, SdlReservation pRes)
        {
            try
            {
                if (pRes == null) { return; }

                if (!Directory.Exists(LogFileDirectory + @"Trace"))
                {
                    Directory.CreateDirectory(LogFileDirectory + @"Trace");
                }

                using (FileStream fs = new FileStream(LogFileDirectory + @"Trace\" + pRes.VenueID + ".txt", FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        sw.WriteLine(DateTime.Now.ToString());

                        sw.WriteLine(pUpload ? "PMS > CRS" : "CRS > PMS");
                        sw.WriteLine("CRS_ReservationID : " + pRes.Row_ReservationID);
                        sw.WriteLine("ReservationID : " + pRes.ReservationID);
                        sw.WriteLine("DateArrival : " + pRes.DateArrival.ToShortDateString());
                        sw.WriteLine("DateDeparture : " + pRes.DateDeparture.ToShortDateString());
                        sw.WriteLine("ProductID : " + pRes.ProductID);
                        sw.WriteLine("RateNameID : " + pRes.RateNameID);
                        sw.WriteLine("RateName : " + pRes.RateName);
                        sw.WriteLine("Commission Amount : " + pRes.CommissionAmount);
                        sw.WriteLine("Commission Perc : " + pRes.CommissionPerc);
                        sw.WriteLine("Commission Deducted : " + pRes.CommissionDeducted);
                        sw.WriteLine("Adults : " + pRes.Adults);
                        sw.WriteLine("Child1 : " + pRes.Child1);
                        sw.WriteLine("Child2 : " + pRes.Child2);
                        sw.WriteLine("Child3 : " + pRes.Child3);
                        if (pRes.Contacts != null && pRes.Contacts.Length > 0) { sw.WriteLine("Guest : " + pRes.Contacts[0].FirstName + " " + pRes.Contacts[0].LastName); }
                        sw.WriteLine("PayByName : " + pRes.PayByName);
                        sw.WriteLine("BookedByName : " + pRes.BookedByName);
                        sw.WriteLine("BookedByContactPerson : " + pRes.BookedByContactPerson);
                        sw.WriteLine("IsActive : " + pRes.IsActive);
                        sw.WriteLine("CRS_MustBeCanceled : " + pRes.CRS_MustBeCanceled);
                        sw.WriteLine("IsTempStorage : " + pRes.IsTempStorage);
                        sw.WriteLine("NoShow : " + pRes.NoShow);
                        sw.WriteLine("VenueID : " + pRes.VenueID);
                        sw.WriteLine("ChannelID : " + pRes.ChannelID);
                        sw.WriteLine("AccountID : " + pRes.AccountID);

                        sw.WriteLine("====================");
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Appends a timestamped entry to LogFileDirectory\{LogType}\{venue}.txt, or to its Errors
        /// subfolder when pIsException is set or IsErrorLog matches the text. For example,
        /// LogType.Expedia with venue 12 and a message containing "Bad Request" goes to
        /// Expedia\Errors\12.txt. Venue -1 gives a file named -1.txt.
        /// </summary>
        public static void WriteLog(string pMessage, int pVenueID, LogType pLogType, bool pIsException = false)
        {
            try
            {
                if (!Directory.Exists(LogFileDirectory + pLogType.ToString()))
                {
                    Directory.CreateDirectory(LogFileDirectory + pLogType.ToString());
                }
                if (IsErrorLog(pMessage) || pIsException)
                {
                    if (!Directory.Exists(LogFileDirectory + pLogType.ToString() + @"\Errors"))
                    {
                        Directory.CreateDirectory(LogFileDirectory + pLogType.ToString() + @"\Errors");
                    }
                    using (FileStream fs = new FileStream(LogFileDirectory + pLogType.ToString() + @"\Errors\" + pVenueID + ".txt", FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine(DateTime.Now.ToString());
                            sw.WriteLine(pMessage);
                            sw.WriteLine("====================");
                        }
                    }
                }
                else
                {
                    using (FileStream fs = new FileStream(LogFileDirectory + pLogType.ToString() + @"\" + pVenueID + ".txt", FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine(DateTime.Now.ToString());
                            sw.WriteLine(pMessage);
                            sw.WriteLine("====================");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If writing fails, the failure's own message and stack, not pMessage, go to a
                // fixed System\Errors\-1.txt on drive E, whatever drive LogFileDirectory uses.
                // Errors at this stage are dropped.
                try
                {
                    string lExceptionLogEntry = string.Empty;
                    if (!string.IsNullOrEmpty(ex.Message)) { lExceptionLogEntry += ex.Message; }
                    if (!string.IsNullOrEmpty(ex.StackTrace)) { lExceptionLogEntry += "\n" + ex.StackTrace; }

                    if (!Directory.Exists(@"E:\LordaliaServices\Logs\System\Errors")) { Directory.CreateDirectory(@"E:\LordaliaServices\Logs\System\Errors"); }
                    using (FileStream fs = new FileStream(@"E:\LordaliaServices\Logs\System\Errors\-1.txt", FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.WriteLine(DateTime.Now.ToString());
                            sw.WriteLine(lExceptionLogEntry);
                            sw.WriteLine("====================");
                        }
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Keyword test that routes log text to the Errors folder. Checks run in order and the
        /// first hit returns true; some are case-sensitive and others lowercase the text first.
        /// </summary>
        private static bool IsErrorLog(string pMessage)
        {
            if (pMessage.Contains("Not Found"))
            {
                return true;
            }
            if (pMessage.Contains("Not Found"))
            {
                return true;
            }
            // Lowercased, so "Unauthorised" and "UNAUTHORISED" both match; the next check is
            // case-sensitive.
            if (pMessage.ToLower().Contains("unauthorised"))
            {
                return true;
            }
            if (pMessage.Contains("not authorised"))
            {
                return true;
            }
            // "error" in any case counts unless the text also contains one of the empty-error
            // markers or "_error" anywhere. One such marker therefore exempts the whole message.
            // Spaces are removed before the JSON checks, so {"errors": []} still matches
            // "errors":[].
            if (pMessage.ToLower().Contains("error")
                && !pMessage.ToLower().Trim().Contains("\"error_code\":\"ok\"")
                && !pMessage.ToLower().Contains("_error")
                && !pMessage.ToLower().Contains("<error></error>")
                && !pMessage.ToLower().Replace(" ", string.Empty).Contains("\"error\":[]")
                && !pMessage.ToLower().Replace(" ", string.Empty).Contains("\"errors\":[]")
                )
            {
                return true;
            }
            // Any "default" in the text exempts it, even if a separate "fault" also appears.
            if (pMessage.ToLower().Contains("fault")
                && !pMessage.ToLower().Contains("default")
                )
            {
                return true;
            }
            // "invalid" in any case counts, except when one of the two card-report XML tags is
            // present.
            if (pMessage.ToLower().Contains("invalid")
                && !pMessage.ToLower().Contains("<report>cc_is_invalid</report>")
                && !pMessage.ToLower().Contains("<report>cancel_reservation_invalid_cc</report>")
                )
            {
                return true;
            }
            // The remaining phrases are matched case-sensitively, so "bad request" in lowercase
            // does not match here.
            if (pMessage.Contains("Bad Request"))
            {
                return true;
            }
            if (pMessage.Contains("Bad Gateway"))
            {
                return true;
            }
            if (pMessage.Contains("Timeout expired"))
            {
                return true;
            }
            if (pMessage.Contains("Server Unavailable"))
            {
                return true;
            }
            if (pMessage.Contains("Service Unavailable"))
            {
                return true;
            }
            if (pMessage.Contains("Unknown server host name"))
            {
                return true;
            }
            if (pMessage.Contains("The operation has timed out"))
            {
                return true;
            }
            if (pMessage.Contains("Closed for maintenance (503)"))
            {
                return true;
            }
            if (pMessage.Contains("Service Temporarily Unavailable"))
            {
                return true;
            }
            if (pMessage.Contains("The underlying connection was closed"))
            {
                return true;
            }
            if (pMessage.Contains("The remote name could not be resolved"))
            {
                return true;
            }
            if (pMessage.Contains("Unable to connect to the remote server"))
            {
                return true;
            }
            if (pMessage.Contains("Unable to write data to the transport connection"))
            {
                return true;
            }
            if (pMessage.Contains("The request was aborted: The request was canceled"))
            {
                return true;
            }
            if (pMessage.Contains("The timeout period elapsed prior to completion of the operation or the server is not responding."))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds one text from the exception and up to four nested inner exceptions, giving the
        /// message and then the stack trace for each. The text is prefixed with "venue - " when the
        /// venue id is positive, written to the Errors folder and returned, for example as the API
        /// email body. Deeper inner exceptions are left out.
        /// </summary>
        public static string WriteLog(Exception pException, int pVenueID, LogType pLogType)
        {
            string lExLogEntry = "";

            try
            {
                lExLogEntry = pVenueID > 0 ? pVenueID + " - " : "";
                if (pException == null)
                {
                    // For a null exception the flag passed on is false, so "Exception null" is
                    // classified by IsErrorLog and lands in the normal file.
                    lExLogEntry += "\n Exception null";
                    WriteLog(lExLogEntry, pVenueID, pLogType, pException != null);

                    return lExLogEntry;
                }

                if (!string.IsNullOrEmpty(pException.Message)) { lExLogEntry += pException.Message; }
                if (!string.IsNullOrEmpty(pException.StackTrace)) { lExLogEntry += "\n" + pException.StackTrace; }
                if (pException.InnerException != null)
                {
                    if (!string.IsNullOrEmpty(pException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.Message; }
                    if (!string.IsNullOrEmpty(pException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.StackTrace; }

                    if (pException.InnerException.InnerException != null)
                    {
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.Message; }
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.StackTrace; }

                        if (pException.InnerException.InnerException.InnerException != null)
                        {
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.Message; }
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.StackTrace; }

                            if (pException.InnerException.InnerException.InnerException.InnerException != null)
                            {
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.InnerException.Message; }
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.InnerException.StackTrace; }
                            }
                        }
                    }
                }

                // Passing pException != null, which is true here, forces the Errors folder
                // whatever IsErrorLog would say.
                WriteLog(lExLogEntry, pVenueID, pLogType, pException != null);
            }
            catch
            { }

            return lExLogEntry;
        }

        /// <summary>
        /// Like the Exception overload, but also reads the HTTP response body the server sent with
        /// the error and puts it right after the message. With doWriteLog false it builds and
        /// returns the text without writing it, as APIWriteLog uses it.
        /// </summary>
        public static string WriteLog(WebException pException, int pVenueID, LogType pLogType, bool doWriteLog = true)
        {
            string lExLogEntry = "";

            try
            {
                lExLogEntry = pVenueID > 0 ? pVenueID + " - " : "";
                if (pException == null)
                {
                    lExLogEntry += "\n Exception null";
                    WriteLog(lExLogEntry, pVenueID, pLogType, pException != null);

                    return lExLogEntry;
                }

                string lResponse = "";
                // Reading the body has its own catch, so a body that cannot be read is simply left
                // out of the entry.
                try
                {
                    if (pException.Response != null && !string.IsNullOrEmpty(pException.Response.ToString()))
                    {
                        using (Stream l_Stream = pException.Response.GetResponseStream())
                        {
                            using (StreamReader lObjStreamReader = new StreamReader(l_Stream, true))
                            {
                                lResponse += lObjStreamReader.ReadToEnd();
                            }
                        }
                    }
                }
                catch
                { }

                if (!string.IsNullOrEmpty(pException.Message)) { lExLogEntry += pException.Message; }
                if (!string.IsNullOrEmpty(lResponse)) { lExLogEntry += "\n" + lResponse; }
                if (!string.IsNullOrEmpty(pException.StackTrace)) { lExLogEntry += "\n" + pException.StackTrace; }
                if (pException.InnerException != null)
                {
                    if (!string.IsNullOrEmpty(pException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.Message; }
                    if (!string.IsNullOrEmpty(pException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.StackTrace; }

                    if (pException.InnerException.InnerException != null)
                    {
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.Message; }
                        if (!string.IsNullOrEmpty(pException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.StackTrace; }

                        if (pException.InnerException.InnerException.InnerException != null)
                        {
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.Message; }
                            if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.StackTrace; }

                            if (pException.InnerException.InnerException.InnerException.InnerException != null)
                            {
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.Message)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.InnerException.Message; }
                                if (!string.IsNullOrEmpty(pException.InnerException.InnerException.InnerException.InnerException.StackTrace)) { lExLogEntry += "\n" + pException.InnerException.InnerException.InnerException.InnerException.StackTrace; }
                            }
                        }
                    }
                }
            }
            catch
            { }

            // Outside the try, so the entry is still written when assembling it failed part way.
            if (doWriteLog)
            {
                WriteLog(lExLogEntry, pVenueID, pLogType, pException != null);
            }

            return lExLogEntry;
        }

        /// <summary>
        /// Writes the exception log and emails it on a background thread, at most once per venue
        /// and message every 30 minutes. A repeat inside the window returns before anything is
        /// written. For example, the same timeout at t=0 and t=20 min is logged once; at t=31 min
        /// the old entry is removed and it is logged again. Messages rejected by doSendAPIEmail are
        /// logged but not recorded, so they are logged every time.
        /// </summary>
        public static void APIWriteLog(int pVenueID, Exception pException, LogType pLogType)
        {
            try
            {
                // An empty list is also replaced, which has the same effect as keeping it.
                if (ListIsNullOrEmpty(mLogs))
                {
                    mLogs = new List<LogStruct>();
                }

                LogStruct lThisLog = mLogs.Find(delegate (LogStruct L)
                {
                    return L.VenueID == pVenueID && L.Message == pException.Message;
                });
                // Needed because Find returns default(LogStruct) when nothing matches; comparing
                // the fields tells a real match from the default.
                if ((lThisLog.VenueID == pVenueID && lThisLog.Message == pException.Message))
                {
                    if (lThisLog.Date <= DateTime.Now.AddMinutes(-30))
                    {
                        mLogs.Remove(lThisLog);
                    }
                    else
                    {
                        return;
                    }
                }

                string lMessageDetailEmail = WriteLog(pException, pVenueID, pLogType);

                if (!doSendAPIEmail(pLogType, lMessageDetailEmail))
                {
                    return;
                }

                // The email goes on its own thread so the caller does not wait for the web
                // service; sendAPIExceptionEmail catches and logs its own failures.
                Thread lEmailSendThread = new Thread(
                    () =>
                    {
                        sendAPIExceptionEmail(lMessageDetailEmail);
                    }
                );
                lEmailSendThread.Start();

                // Recorded after the thread starts, keyed on the bare exception message rather
                // than the full log text.
                mLogs.Add(new LogStruct { Date = DateTime.Now, VenueID = pVenueID, Message = pException.Message });
            }
            catch
            { }
        }

        /// <summary>
        /// Decides whether a logged message is worth emailing; empty text and several known noisy
        /// messages return false. WriteLog prefixes the text with "venue - " for positive venue
        /// ids, so the StartsWith checks only match entries logged without a venue.
        /// </summary>
        private static bool doSendAPIEmail(LogType pLogType, string pMessage)
        {
            if (string.IsNullOrEmpty(pMessage)) { return false; }

            //ignore GetBooking Unauthorisation as this is a temp problem with this function.
            if (pLogType == LogType.AirBNB && !string.IsNullOrEmpty(pMessage)
                && pMessage.Contains("(401) Unauthorized") && pMessage.Contains("Please login to continue"))
            {
                return false;
            }
            //ignore Lordalia errors that are caused by Azure
            if (pMessage.Contains("Could not get web reservations") && pMessage.Contains(
                "The query processor could not start the necessary thread resources for parallel query execution."))
            {
                return false;
            }
            if (pMessage.StartsWith("Error Getting Booking list")) { return false; }
            if (pMessage.StartsWith("Error retrieving Booking Details")) { return false; }
            if (pMessage.StartsWith("Payment Reference number")) { return false; }
            //ignore "409 - Conflicts detected" because these only confuse us
            if (pLogType == LogType.BookingCom && !string.IsNullOrEmpty(pMessage) && pMessage.Contains("(409) Conflict"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The steps run in a different order from the Exception overload. The text is built
        /// without writing, and it is written to the Errors folder only after it passes the
        /// 30-minute throttle and doSendAPIEmail, so throttled or filtered exceptions leave no file
        /// entry. The email is sent on the calling thread, and the text is returned in every case.
        /// </summary>
        public static string APIWriteLog(int pVenueID, WebException pException, LogType pLogType)
        {
            string lMessage = string.Empty;

            try
            {
                if (ListIsNullOrEmpty(mLogs))
                {
                    mLogs = new List<LogStruct>();
                }
                lMessage = WriteLog(pException, pVenueID, pLogType, false);

                LogStruct lThisLog = mLogs.Find(delegate (LogStruct L)
                {
                    return L.VenueID == pVenueID && L.Message == pException.Message;
                });
                if ((lThisLog.VenueID == pVenueID && lThisLog.Message == pException.Message))
                {
                    if (lThisLog.Date <= DateTime.Now.AddMinutes(-30))
                    {
                        mLogs.Remove(lThisLog);
                    }
                    else
                    {
                        return lMessage;
                    }
                }

                if (!doSendAPIEmail(pLogType, lMessage))
                {
                    return lMessage;
                }
                WriteLog(lMessage, pVenueID, pLogType, true);

                // sendAPIExceptionEmail returns its argument, so lMessage stays the same.
                lMessage = sendAPIExceptionEmail(lMessage);

                mLogs.Add(new LogStruct { Date = DateTime.Now, VenueID = pVenueID, Message = pException.Message });
            }
            catch
            { }

            return lMessage;
        }

        /// <summary>
        /// XML-serializes the object, removes every PaymentCard element from the text, then writes
        /// it to the Errors file if IsErrorLog matches or to the normal file otherwise. The normal
        /// entry puts the timestamp after the content, unlike the other overloads. A null object, a
        /// type XmlSerializer cannot handle, or a failed serialization writes nothing.
        /// </summary>
        public static void WriteLog(object pObject, int pVenueID, LogType pLogType)
        {
            try
            {
                if (!Directory.Exists(LogFileDirectory + pLogType.ToString()))
                {
                    Directory.CreateDirectory(LogFileDirectory + pLogType.ToString());
                }

                // XmlSerializer needs a public type with a parameterless constructor. If
                // construction throws, the outer catch ends the call silently.
                XmlSerializer serializer = new XmlSerializer(pObject.GetType());
                string lLogResult = "";
                try
                {
                    using (StringWriter textWriter = new StringWriter())
                    {
                        serializer.Serialize(textWriter, pObject);
                        lLogResult = textWriter.ToString();
                    }
                }
                catch
                { }


                if (!string.IsNullOrEmpty(lLogResult))
                {
                    while (lLogResult.Contains("PaymentCard"))
                    {
                        // Cuts from the first opening tag to the first closing tag and re-appends
                        // "</PaymentCard>" to rebuild the exact element text. Replace then removes
                        // every identical copy at once, and the loop repeats until no PaymentCard
                        // text remains.
                        string lCreditCardLogEntry = lLogResult.Substring(lLogResult.IndexOf("<PaymentCard"));
                        if (!string.IsNullOrEmpty(lCreditCardLogEntry))
                        {
                            lCreditCardLogEntry = lCreditCardLogEntry.Substring(0, lCreditCardLogEntry.IndexOf("</PaymentCard>")) + "</PaymentCard>";

                            lLogResult = lLogResult.Replace(lCreditCardLogEntry, string.Empty);
                        }
                    }

                    // Classified on the serialized XML, so words such as "Invalid" or "Error" in
                    // the object's data send it to the Errors file.
                    if (IsErrorLog(lLogResult))
                    {
                        if (!Directory.Exists(LogFileDirectory + pLogType.ToString() + @"\Errors"))
                        {
                            Directory.CreateDirectory(LogFileDirectory + pLogType.ToString() + @"\Errors");
                        }
                        using (FileStream fs = File.Open(LogFileDirectory + pLogType.ToString() + @"\Errors\" + pVenueID + ".txt", FileMode.Append, FileAccess.Write))
                        {
                            using (StreamWriter sw = new StreamWriter(fs))
                            {
                                sw.WriteLine(DateTime.Now.ToString());
                                sw.WriteLine(lLogResult);
                                sw.WriteLine("====================");
                            }
                        }
                    }
                    else
                    {
                        using (FileStream fs = File.Open(LogFileDirectory + pLogType.ToString() + @"\" + pVenueID + ".txt", FileMode.Append, FileAccess.Write))
                        {
                            using (StreamWriter sw = new StreamWriter(fs))
                            {
                                sw.WriteLine(lLogResult);
                                sw.WriteLine("");
                                sw.WriteLine(DateTime.Now.ToString());
                                sw.WriteLine("====================");
                            }
                        }
                    }

                }
            }
            catch
            { }
        }

        /// <summary>
        /// Appends to one file per month under the LogType folder, named month then four-digit year
        /// (MMyyyy.txt), so the same month in different years gets separate files. Returns at once
        /// when there is neither a message nor an exception.
        /// </summary>
        public static void WriteLog(string pMessage, Exception pException, LogType pLogType, string pURL)
        {
            try
            {
                if (string.IsNullOrEmpty(pMessage) && pException == null) { return; }

                string lLogDirectory = LogFileDirectory + pLogType.ToString();
                if (!Directory.Exists(lLogDirectory))
                {
                    Directory.CreateDirectory(lLogDirectory);
                }

                lLogDirectory += @"\" + DateTime.Now.ToString("MM") + DateTime.Now.ToString("yyyy") + ".txt";

                using (FileStream fs = new FileStream(lLogDirectory, FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        if (!string.IsNullOrEmpty(pMessage)) { sw.WriteLine(pMessage); }

                        if (!string.IsNullOrEmpty(pURL))
                        {
                            sw.WriteLine("URL:" + pURL);
                        }

                        // Only the exception line is timestamped. The chain goes four levels deep,
                        // the outer plus three inner, one fewer than the Exception and
                        // WebException overloads.
                        if (pException != null)
                        {
                            sw.WriteLine(DateTime.Now.ToString() + " - " + pException.Message);
                            sw.WriteLine(pException.StackTrace);
                            if (pException.InnerException != null)
                            {
                                sw.WriteLine(pException.InnerException.Message);
                                sw.WriteLine(pException.InnerException.StackTrace);

                                if (pException.InnerException.InnerException != null)
                                {
                                    sw.WriteLine(pException.InnerException.InnerException.Message);
                                    sw.WriteLine(pException.InnerException.InnerException.StackTrace);

                                    if (pException.InnerException.InnerException.InnerException != null)
                                    {
                                        sw.WriteLine(pException.InnerException.InnerException.InnerException.Message);
                                        sw.WriteLine(pException.InnerException.InnerException.InnerException.StackTrace);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With no exception, the method names on the current call stack are
                            // listed instead, starting with this WriteLog as frame 1 and followed
                            // by its callers.
                            sw.WriteLine("Error Trace:");
                            StackFrame[] lFrames = new StackTrace(true).GetFrames();

                            int lCount = 1;
                            foreach (StackFrame sf in lFrames)
                            {
                                sw.WriteLine((lCount++) + ": " + sf.GetMethod().Name);
                            }
                        }
                        sw.WriteLine("");
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Emails the message to APIEmail unless the machine name is one of three listed machines
        /// or the text contains one of the listed transient network or server phrases. The input is
        /// returned unchanged in every case. A send failure is logged to the System log with the
        /// message as the outer exception.
        /// </summary>
        private static string sendAPIExceptionEmail(string pMessage)
        {
            if (System.Environment.MachineName != "DEV1-PC" && System.Environment.MachineName != "DEV2-PC" && System.Environment.MachineName != "DEV2-LAPTOP")
            {
                try
                {
                    if (pMessage.Contains("Not Found")) { return pMessage; }
                    if (pMessage.Contains("Proxy Error")) { return pMessage; }
                    if (pMessage.Contains("Bad Gateway")) { return pMessage; }
                    if (pMessage.Contains("Timeout expired")) { return pMessage; }
                    if (pMessage.Contains("Server Unavailable")) { return pMessage; }
                    if (pMessage.Contains("Service Unavailable")) { return pMessage; }
                    if (pMessage.Contains("Internal Server Error")) { return pMessage; }
                    if (pMessage.Contains("Unknown server host name")) { return pMessage; }
                    if (pMessage.Contains("A fatal error has occurred")) { return pMessage; }
                    if (pMessage.Contains("Closed for maintenance (503)")) { return pMessage; }
                    if (pMessage.Contains("Service Temporarily Unavailable")) { return pMessage; }
                    if (pMessage.Contains("The underlying connection was closed")) { return pMessage; }
                    if (pMessage.Contains("The remote name could not be resolved")) { return pMessage; }
                    if (pMessage.Contains("Unable to connect to the remote server")) { return pMessage; }
                    if (pMessage.Contains("Network error IOException: Too many open files")) { return pMessage; }
                    if (pMessage.Contains("Unable to write data to the transport connection")) { return pMessage; }
                    if (pMessage.Contains("The request was aborted: The request was canceled")) { return pMessage; }
                    if (pMessage.Contains("The remote server returned an error: (504) Gateway Timeout")) { return pMessage; }
                    if (pMessage.Contains("The remote server returned an error: (408) Request Timeout.")) { return pMessage; }
                    if (pMessage.Contains("The timeout period elapsed prior to completion of the operation or the server is not responding.")) { return pMessage; }

                    LanteLio.PMS2EMAIL.MailAttributes lEmailWorkingCopy = new LanteLio.PMS2EMAIL.MailAttributes();
                    lEmailWorkingCopy.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address() { EmailAddress = APIEmail });
                    lEmailWorkingCopy.Subject = "API Exception";
                    // Converts \n line breaks to \r\n for the plain-text body.
                    lEmailWorkingCopy.Body = pMessage.Replace("\n", "\r\n");
                    lEmailWorkingCopy.IsBodyHtml = false;

                    // Uses the shared PMS2EMAIL client, so the authentication header set when the
                    // client was created goes with this call.
                    LanteLio.PMS2EMAIL.SendResponse lResponse = PMS2EMAIL.SendEmail(lEmailWorkingCopy);
                    if (!lResponse.Success)
                    {
                        throw new Exception(lResponse.ErrorMessage);
                    }
                }
                catch (Exception ex)
                {
                    WriteLog(new Exception(pMessage, ex), -1, LogType.System);
                }
            }

            return pMessage;
        }

        /// <summary>
        /// Appends the message and exception details (source, method, message, stack and one inner
        /// exception) under GuestAPI\GuestOnlineService or GuestAPI\eGuest, chosen by
        /// pUseGOSDirectory. The file is named after the venue id when positive, otherwise after
        /// the method that threw, otherwise Website. All errors are swallowed.
        /// </summary>
        public static void WriteGuestAPILog(string pMessage, Exception pEx, bool pUseGOSDirectory, int pVenueID = -1)
        {
            try
            {
                string lMessage = pMessage;

                string lMethodName = string.Empty;
                if (pEx != null)
                {
                    if (!string.IsNullOrEmpty(pEx.Source))
                    {
                        lMessage += Environment.NewLine + "Source: " + pEx.Source;
                    }
                    if (pEx.TargetSite != null && !string.IsNullOrEmpty(pEx.TargetSite.Name))
                    {
                        lMethodName = pEx.TargetSite.Name;
                        lMessage += Environment.NewLine + "MethodName: " + lMethodName;
                    }

                    if (!string.IsNullOrEmpty(pEx.Message))
                    {
                        lMessage += Environment.NewLine + "Message:\t" + pEx.Message;
                    }
                    if (!string.IsNullOrEmpty(pEx.StackTrace))
                    {
                        lMessage += Environment.NewLine + "StackTrace:\t" + pEx.StackTrace;
                    }
                    if (pEx.InnerException != null)
                    {
                        if (!string.IsNullOrEmpty(pEx.InnerException.Message))
                        {
                            lMessage += Environment.NewLine + "InnerExceptionMessage:\t" + pEx.InnerException.Message;
                        }
                        if (!string.IsNullOrEmpty(pEx.InnerException.StackTrace))
                        {
                            lMessage += Environment.NewLine + "InnerExceptionStackTrace:\t" + pEx.InnerException.StackTrace;
                        }
                    }
                }


                string lLogDirectory = LogFileDirectory + LogType.GuestAPI.ToString() + @"\" + (pUseGOSDirectory ? "GuestOnlineService" : "eGuest");
                if (!Directory.Exists(lLogDirectory))
                {
                    Directory.CreateDirectory(lLogDirectory);
                }

                string lFileName = "Website";
                if (pVenueID > 0)
                {
                    lFileName = pVenueID.ToString();
                }
                else if (!string.IsNullOrEmpty(lMethodName))
                {
                    lFileName = lMethodName;
                }

                using (FileStream lFileStream = new FileStream(string.Format(@"{0}\{1}.txt", lLogDirectory, lFileName), FileMode.Append, FileAccess.Write))
                {
                    using (StreamWriter lStreamWriter = new StreamWriter(lFileStream))
                    {
                        lStreamWriter.WriteLine(DateTime.Now.ToString());
                        lStreamWriter.WriteLine(lMessage);
                        lStreamWriter.WriteLine("====================");
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Uses WMI to check the Workgroup of the machine for "LORDALIA", ignoring case. Any WMI
        /// failure is logged and gives false.
        /// </summary>
        public static bool IsLordaliaPC()
        {
            try
            {
                ManagementObjectSearcher lSearcher = new ManagementObjectSearcher(new SelectQuery("Win32_ComputerSystem"));
                string lDomain = string.Empty;

                // Stops at the first instance whose Workgroup matches. If none does, lDomain holds
                // the last instance's value, which the check below then rejects.
                foreach (ManagementObject lObject in lSearcher.Get())
                {
                    lDomain = lObject["Workgroup"] as string;
                    if (!string.IsNullOrEmpty(lDomain) && lDomain.ToUpper() == "LORDALIA")
                    {
                        break;
                    }
                }

                // The test is repeated after the loop because the loop can also end without a
                // match; a null or empty Workgroup gives false.
                if (!string.IsNullOrEmpty(lDomain) && lDomain.ToUpper() == "LORDALIA") { return true; }
            }
            catch (Exception ex)
            {
                WriteLog(ex, -1, LogType.System);
            }

            return false;
        }

        /// <summary>
        /// The WriteLog overloads use each member's name as a folder name under LogFileDirectory,
        /// so renaming a member moves where its logs go.
        /// </summary>
        public enum LogType
        {
            System,
            eRes,
            In1,
            Staah,
            JalvaNix,
            BookingCom,
            NBridge,
            BookEngineExceptions,
            BookEngineErrors,
            BookActivityErrors,
            BookSaveErrors,
            Expedia,
            Trace,
            API,
            Debug,
            BookingEngine,
            Agoda,
            Teams,
            TripAdvisor,
            RateRules,
            GuestAPI,
            BookingSuite,
            Sabre,
            MyAllocator,
            TravelBook,
            LordaliaWeb,
            HostelWorld,
            ACCTG,
            Bidfoods,
            AutoPay,
            RoomPriceGenie,
            IPMagix,
            ExperienceHotel,
            BookingTrust,
            AirBNB,
            GoogleHotels,
            Su,
            Tourvest,
            WebHotelier
        }

        #endregion

        /// <summary>
        /// True for null and for a list with no items.
        /// </summary>
        public static bool ListIsNullOrEmpty<T>(List<T> pList)
        {
            return (pList == null || !(pList.Count > 0));
        }

        /// <summary>
        /// Copies by a BinaryFormatter round trip through memory, so every type in the object graph
        /// must be [Serializable] or Serialize throws SerializationException. References within the
        /// graph are rebuilt as new objects.
        /// </summary>
        public static T DeepCopy<T>(T pObject)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, pObject);
                memoryStream.Position = 0;
                return (T)binaryFormatter.Deserialize(memoryStream);
            }
        }

        /// <summary>
        /// Adds a percentage on top of an exclusive amount. 1 - p/(100+p) equals 100/(100+p), so
        /// the result is pAmountExcl*(100+p)/100; for example, 100 at 15 gives 100/(100/115) = 115.
        /// </summary>
        public static decimal CalcInclAmounts(decimal pAmountExcl, float pPerc)
        {
            return pAmountExcl / (1 - ((decimal)pPerc) / (100 + ((decimal)pPerc)));
        }

        /// <summary>
        /// Extracts the tax contained in an inclusive amount, the reverse of CalcInclAmounts: 115
        /// at 15% gives 115*15/115 = 15. A percentage of -100 divides by zero.
        /// </summary>
        public static decimal CalcTax(decimal pAmount, decimal pPercentage)
        {
            return (pAmount * pPercentage) / (100 + pPercentage);
        }

        /// <summary>
        /// Sends an HTML email only when at least one non-empty To address remains after empty
        /// entries are skipped, and adds CC and BCC only in that case. Returns true only on a
        /// successful send. Every failure, including a null body or an unsuccessful send response,
        /// is caught and gives false.
        /// </summary>
        public static bool SendHTMLEmail(string pEmailBody, string pHeader, string[] pTo, string[] pCC, string[] pBCC)
        {
            try
            {
                LanteLio.PMS2EMAIL.MailAttributes lEmailWorkingCopy = new LanteLio.PMS2EMAIL.MailAttributes();
                if (pTo != null && pTo.Length > 0)
                {
                    for (int i = 0; i < pTo.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(pTo[i]))
                        {
                            lEmailWorkingCopy.ToAddresses.Add(new LanteLio.PMS2EMAIL.Address() { EmailAddress = pTo[i] });
                        }
                    }

                    if (lEmailWorkingCopy.ToAddresses.Count > 0)
                    {
                        if (pCC != null && pCC.Length > 0)
                        {
                            for (int i = 0; i < pCC.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(pCC[i]))
                                {
                                    lEmailWorkingCopy.CcAddresses.Add(new LanteLio.PMS2EMAIL.Address() { EmailAddress = pCC[i] });
                                }
                            }
                        }
                        if (pBCC != null && pBCC.Length > 0)
                        {
                            for (int i = 0; i < pBCC.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(pBCC[i]))
                                {
                                    lEmailWorkingCopy.BccAddresses.Add(new LanteLio.PMS2EMAIL.Address() { EmailAddress = pBCC[i] });
                                }
                            }
                        }

                        lEmailWorkingCopy.Subject = pHeader;
                        lEmailWorkingCopy.IsBodyHtml = true;
                        lEmailWorkingCopy.Body = pEmailBody.ToString();

                        LanteLio.PMS2EMAIL.SendResponse lResponse = PMS2EMAIL.SendEmail(lEmailWorkingCopy);

                        if (!lResponse.Success)
                        {
                            // Thrown only to reach the catch below, which turns it into a false
                            // result.
                            throw new Exception(lResponse.ErrorMessage);
                        }
                        return lResponse.Success;
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
        #region WEB SERVICE

        /// <summary>
        /// Creates the web service client on first read, attaches an authentication header to it
        /// once, and returns the same instance afterwards, so every email send shares one client
        /// and header.
        /// </summary>
        public static LanteLio.PMS2EMAIL.PMS2EMAIL PMS2EMAIL
        {
            get
            {
                if (mPMS2EMAIL == null)
                {
                    mPMS2EMAIL = new LanteLio.PMS2EMAIL.PMS2EMAIL();

                    LanteLio.PMS2EMAIL.AuthenticationHeader lHeader = new LanteLio.PMS2EMAIL.AuthenticationHeader();
                    lHeader.UserID = 1234;
                    lHeader.Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("1234"));

                    mPMS2EMAIL.AuthenticationHeaderValue = lHeader;
                }

                return mPMS2EMAIL;
            }
        }

        #endregion
    }
}
