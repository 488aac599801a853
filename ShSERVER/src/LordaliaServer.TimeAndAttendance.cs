using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using BelraBex;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace ShSERVER
{
    /// <summary>
    /// Time and attendance (SdTimeAndAttendance, one row per clocking). The client's markers: a shift still open has
    /// DateTimeClockout = SqlDateTime.MaxValue, OriginalClockInDate stays SqlDateTime.MinValue and OriginalClockOutDate
    /// SqlDateTime.MaxValue until a supervisor changes a time (WelroVex FennolioTimeAndAttendance, SharedUtils SuhCashUp).
    /// </summary>
    public partial class LordaliaServer
    {
        private const string TimeAndAttendanceColumns = "TimeAndAttendanceID,UserID,DateTimeClockin,DateTimeClockout,ClockOutUserID,OriginalClockInDate,OriginalClockOutDate,ChangedClockInUserID,ChangedClockOutUserID,Rate";

        private static TimeAndAttendance ReadTimeAndAttendance(DbDataReader pReader)
        {
            return new TimeAndAttendance
            {
                TimeAndAttendanceID = pReader.GetInt32(0),
                UserID = pReader.GetInt32(1),
                DateTimeClockin = pReader.GetDateTime(2),
                DateTimeClockout = pReader.GetDateTime(3),
                ClockOutUserID = pReader.GetInt32(4),
                OriginalClockInDate = pReader.GetDateTime(5),
                OriginalClockOutDate = pReader.GetDateTime(6),
                ChangedClockInUserID = pReader.GetInt32(7),
                ChangedClockOutUserID = pReader.GetInt32(8),
                Rate = pReader.GetDecimal(9)
            };
        }

        /// <summary>A time the client left unset (below the datetime range) takes the column's marker.</summary>
        private static DateTime TimeOrMarker(DateTime pTime, SqlDateTime pMarker)
        {
            return pTime < SqlDateTime.MinValue.Value ? pMarker.Value : pTime;
        }

        /// <summary>
        /// The user's latest clocking; a user who never clocked in gets an empty one (DateTimeClockin = DateTime.MinValue),
        /// which the cash-up reads as "not clocked in".
        /// </summary>
        public TimeAndAttendance GetClockInOutPerUser(int p1)
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT TOP 1 " + TimeAndAttendanceColumns + " FROM SdTimeAndAttendance WHERE UserID=@UserID ORDER BY DateTimeClockin DESC, TimeAndAttendanceID DESC");
                lDB.AddParameter("@UserID", DbType.Int32, p1, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    return lReader.Read() ? ReadTimeAndAttendance(lReader) : new TimeAndAttendance { UserID = p1 };
                }
            }
        }

        /// <summary>The clockings that began on the days from p1 to p2 (both whole days), in clock-in order.</summary>
        public List<TimeAndAttendance> LoadAllClockedInUsers(DateTime p1, DateTime p2)
        {
            List<TimeAndAttendance> lList = new List<TimeAndAttendance>();
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT " + TimeAndAttendanceColumns + " FROM SdTimeAndAttendance WHERE DateTimeClockin>=@From AND DateTimeClockin<@To ORDER BY DateTimeClockin, TimeAndAttendanceID");
                lDB.AddParameter("@From", DbType.DateTime, p1.Date, ParameterDirection.Input);
                lDB.AddParameter("@To", DbType.DateTime, p2.Date.AddDays(1), ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lList.Add(ReadTimeAndAttendance(lReader));
                    }
                }
            }
            return lList;
        }

        /// <summary>The cash-up's clock-out (or a clock-in, a clocking with no ID yet).</summary>
        public void SaveUserTimeAndAttendance(TimeAndAttendance p1)
        {
            SaveUserTimeAndAttendance(p1, false);
        }

        /// <summary>
        /// Stores the clocking: a new one (TimeAndAttendanceID 0) gets the next ID and, when it carries no rate, the
        /// user's hourly rate (SdUsers.PerHourRate); an existing one is written as the client changed it (the time and
        /// attendance form passes p2 = true for its supervisor's changes: the same columns). True when a row was written.
        /// </summary>
        public bool SaveUserTimeAndAttendance(TimeAndAttendance p1, bool p2)
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                if (p1.TimeAndAttendanceID <= 0)
                {
                    if (p1.Rate == 0)
                    {
                        lDB.CreateCommand("SELECT PerHourRate FROM SdUsers WHERE UserID=@UserID");
                        lDB.AddParameter("@UserID", DbType.Int32, p1.UserID, ParameterDirection.Input);
                        object lRate = lDB.ExecuteScalar();
                        p1.Rate = lRate == null || lRate == DBNull.Value ? 0 : Convert.ToDecimal(lRate);
                    }
                    p1.TimeAndAttendanceID = SdlSequence.GetNextValue("SdTimeAndAttendance", lDB);
                    lDB.CreateCommand("INSERT INTO SdTimeAndAttendance (" + TimeAndAttendanceColumns + ") VALUES (@TimeAndAttendanceID,@UserID,@DateTimeClockin,@DateTimeClockout,@ClockOutUserID,@OriginalClockInDate,@OriginalClockOutDate,@ChangedClockInUserID,@ChangedClockOutUserID,@Rate)");
                }
                else
                {
                    lDB.CreateCommand("UPDATE SdTimeAndAttendance SET UserID=@UserID,DateTimeClockin=@DateTimeClockin,DateTimeClockout=@DateTimeClockout,ClockOutUserID=@ClockOutUserID,OriginalClockInDate=@OriginalClockInDate,OriginalClockOutDate=@OriginalClockOutDate,ChangedClockInUserID=@ChangedClockInUserID,ChangedClockOutUserID=@ChangedClockOutUserID,Rate=@Rate WHERE TimeAndAttendanceID=@TimeAndAttendanceID");
                }
                lDB.AddParameter("@TimeAndAttendanceID", DbType.Int32, p1.TimeAndAttendanceID, ParameterDirection.Input);
                lDB.AddParameter("@UserID", DbType.Int32, p1.UserID, ParameterDirection.Input);
                lDB.AddParameter("@DateTimeClockin", DbType.DateTime, TimeOrMarker(p1.DateTimeClockin, SqlDateTime.MinValue), ParameterDirection.Input);
                lDB.AddParameter("@DateTimeClockout", DbType.DateTime, TimeOrMarker(p1.DateTimeClockout, SqlDateTime.MaxValue), ParameterDirection.Input);
                lDB.AddParameter("@ClockOutUserID", DbType.Int32, p1.ClockOutUserID, ParameterDirection.Input);
                lDB.AddParameter("@OriginalClockInDate", DbType.DateTime, TimeOrMarker(p1.OriginalClockInDate, SqlDateTime.MinValue), ParameterDirection.Input);
                lDB.AddParameter("@OriginalClockOutDate", DbType.DateTime, TimeOrMarker(p1.OriginalClockOutDate, SqlDateTime.MaxValue), ParameterDirection.Input);
                lDB.AddParameter("@ChangedClockInUserID", DbType.Int32, p1.ChangedClockInUserID, ParameterDirection.Input);
                lDB.AddParameter("@ChangedClockOutUserID", DbType.Int32, p1.ChangedClockOutUserID, ParameterDirection.Input);
                lDB.AddParameter("@Rate", DbType.Decimal, p1.Rate, ParameterDirection.Input);
                return lDB.ExecuteNonQuery() == 1;
            }
        }
    }
}
