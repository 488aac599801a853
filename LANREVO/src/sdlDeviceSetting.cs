/*
 * Stores per-device, per-user display settings in the sdDeviceSettings table, keyed by DeviceId
 * and looked up by DeviceLinkId. CheckIfDeviceLinkIdExist tests for any row with a link id, and
 * GetDeviceSettings loads the row for a link id and user into an sdlDevice. SaveDeviceSettings
 * inserts or updates a row from an sdlDevice, and DeleteDeviceSettings removes rows by link id and
 * venue. Each method opens a new connection from SdlDB and closes it on both success and failure.
 * Errors are logged and rethrown wrapped in a new Exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    #region Class SdlDeviceSetting
    /// <summary>
    /// Holds only static methods, and the settings themselves travel in sdlDevice objects.
    /// </summary>
    public class sdlDeviceSetting
    {
        #region IslinkId

        /// <summary>
        /// Check if DeviceLinkId exist in the datatabase
        /// </summary>
        /// <param name="pDeviceLinkId"></param>
        /// <returns></returns>
        public static bool CheckIfDeviceLinkIdExist(string pDeviceLinkId)
        {
            string sql;
            var con = SdlDB.newConnection();
            bool isExist = false;
            sql = "SELECT DeviceId FROM sdDeviceSettings WITH (NOLOCK) WHERE ";
            sql += "DeviceLinkId=@deviceLinkId";

            // Created only so the catch block has a DeviceId to pass to the log. Nothing is loaded
            // into it.
            sdlDevice pDeviceSettings = new sdlDevice();

            try
            {
                con.Open();
                var cmd = new SqlCommand(sql, con);
                cmd.Parameters.Add("@deviceLinkId", SqlDbType.VarChar).Value = pDeviceLinkId;

                using (SqlDataReader rd = cmd.ExecuteReader())
                {
                    // HasRows is enough, so no row is read, and any number of matches gives true.
                    if (rd.HasRows)
                    {
                        isExist = true;
                    }
                }
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pDeviceSettings.DeviceId, SdlDB.LogType.System);
                throw new Exception("SdDevices : Error loading Device Settings...", ex);
            }
            return isExist;
        }
        #endregion

        #region Get Set Device Settings
        /// <summary>
        /// Get Device Settings From the Device Server
        /// </summary>
        /// <param name="pDeviceLinkId"></param>
        /// <param name="pUserId"></param>
        /// <returns></returns>
        public static sdlDevice GetDeviceSettings(string pDeviceLinkId, int pUserId)
        {
            string sql;
            SqlDataReader rd;
            var con = SdlDB.newConnection();
            sql = "SELECT DeviceId,ChannelId,VenueId,DaysVisibleOnCalendar,"
                + "HistoryDaysVisibleOnCalendar,RoomsVisibleOnCalendar,BookingAgentsExpanded,GuestsExpanded,LiteServerURL,PmsServerURL,"
                + "ReservationsExpanded,"
                + "TransactionsExpanded,"
                + "IsLiteChannel,"
                + "IsLoggedIn,"
                + "DeviceLinkId,"
                + "LastLogin,UserId"
                + " FROM sdDeviceSettings WITH (NOLOCK) WHERE ";
            // Both link id and user must match, so the same device used by another user is a
            // separate row.
            sql += "DeviceLinkId=@deviceLinkId AND UserId=@UserId";

            sdlDevice pDeviceSettings = new sdlDevice();

            try
            {
                con.Open();
                var cmd = new SqlCommand(sql, con);
                cmd.Parameters.Add("@deviceLinkId", SqlDbType.VarChar).Value = pDeviceLinkId;
                cmd.Parameters.Add("@userId", SqlDbType.Int).Value = pUserId;

                rd = cmd.ExecuteReader();
                if (rd.HasRows)
                {
                    // If several rows match, each overwrites the previous one and the last row
                    // read wins. With no match, the new sdlDevice is returned as created.
                    while (rd.Read())
                    {
                        pDeviceSettings.DeviceId = SdlDB.SQLGetId(rd, 0);
                        pDeviceSettings.ChannelId = SdlDB.SQLGetId(rd, 1);
                        pDeviceSettings.VenueId = SdlDB.SQLGetId(rd, 2);
                        pDeviceSettings.DaysVisibleOnCalendar = SdlDB.SQLGetId(rd, 3);
                        pDeviceSettings.HistoryDaysVisibleOnCalendar = SdlDB.SQLGetId(rd, 4);
                        pDeviceSettings.RoomsVisibleOnCalendar = SdlDB.SQLGetId(rd, 5);
                        pDeviceSettings.BookingAgentsExpanded = rd.GetBoolean(6);
                        pDeviceSettings.GuestsExpanded = rd.GetBoolean(7);
                        pDeviceSettings.LiteServerURL = rd.GetString(8);
                        pDeviceSettings.PMSServerURL = rd.GetString(9);
                        pDeviceSettings.ReservationsExpanded = rd.GetBoolean(10);
                        pDeviceSettings.TransactionsExpanded = rd.GetBoolean(11);
                        pDeviceSettings.IsLiteChannel = rd.GetBoolean(12);
                        pDeviceSettings.IsLoggedIn = rd.GetBoolean(13);
                        pDeviceSettings.DeviceLinkId = rd.GetString(14);
                        pDeviceSettings.LastLogin = rd.GetDateTime(15);
                        pDeviceSettings.UserId = SdlDB.SQLGetId(rd, 16);
                    }
                }
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pDeviceSettings.DeviceId, SdlDB.LogType.System);
                throw new Exception("SdDevices : Error loading Device Settings...", ex);
            }
            return pDeviceSettings;
        }

        /// <summary>
        /// Create a new record or updates the existing device settings
        /// </summary>
        /// <param name="deviceSettings"></param>
        /// <returns></returns>
        public static bool SaveDeviceSettings(sdlDevice deviceSettings)
        {
            string sql;
            SqlCommand cmd;
            var con = SdlDB.newConnection();

            try
            {
                // A DeviceId below 1 marks a device not yet stored. Otherwise the row with that id
                // is updated.
                if (deviceSettings.DeviceId < 1)
                {
                    // The insert has no column list, so the values bind by position to the table's
                    // columns and must stay in their order. OUTPUT returns the new DeviceId as a
                    // single value.
                    sql = "INSERT INTO SdDeviceSettings OUTPUT inserted.DeviceId VALUES (@ChannelId,@VenueId,@DaysVisibleOnCalendar,"
                        + "@HistoryDaysVisibleOnCalendar,@RoomsVisibleOnCalendar,@BookingAgentsExpanded,@GuestsExpanded,@LiteServerURL,"
                        + "@PmsServerURL,@ReservationsExpanded,@TransactionsExpanded,@IsLiteChannel,@IsLoggedIn,@DeviceLinkId,"
                        + "@LastLogin,@UserId)";
                }
                else
                {
                    // DeviceLinkId is not in the SET list, so an update never changes the link id
                    // even though its parameter is bound.
                    sql = "UPDATE SdDeviceSettings SET ChannelId = @ChannelId,VenueId = @VenueId,DaysVisibleOnCalendar = @DaysVisibleOnCalendar,"
                        + "HistoryDaysVisibleOnCalendar = @HistoryDaysVisibleOnCalendar,RoomsVisibleOnCalendar = @RoomsVisibleOnCalendar,"
                        + "BookingAgentsExpanded = @BookingAgentsExpanded,GuestsExpanded = @GuestsExpanded,LiteServerURL = @LiteServerURL,"
                        + "PmsServerURL = @PmsServerURL,ReservationsExpanded = @ReservationsExpanded,TransactionsExpanded = @TransactionsExpanded,"
                        + "IsLiteChannel = @IsLiteChannel,IsLoggedIn = @IsLoggedIn,LastLogin = @LastLogin,UserId = @UserId WHERE DeviceId = @DeviceId";
                }
                con.Open();
                cmd = new SqlCommand(sql, con);
                cmd.Parameters.Add("@ChannelId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.ChannelId);
                cmd.Parameters.Add("@VenueId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.VenueId);
                cmd.Parameters.Add("@DaysVisibleOnCalendar", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.DaysVisibleOnCalendar);
                cmd.Parameters.Add("@HistoryDaysVisibleOnCalendar", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.HistoryDaysVisibleOnCalendar);
                cmd.Parameters.Add("@RoomsVisibleOnCalendar", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.RoomsVisibleOnCalendar);
                cmd.Parameters.Add("@BookingAgentsExpanded", SqlDbType.Bit).Value = deviceSettings.BookingAgentsExpanded;
                cmd.Parameters.Add("@GuestsExpanded", SqlDbType.Bit).Value = deviceSettings.GuestsExpanded;
                cmd.Parameters.Add("@LiteServerURL", SqlDbType.VarChar).Value = SdlDB.setStringPar(deviceSettings.LiteServerURL, false);
                cmd.Parameters.Add("@PmsServerURL", SqlDbType.VarChar).Value = SdlDB.setStringPar(deviceSettings.PMSServerURL, false);
                cmd.Parameters.Add("@ReservationsExpanded", SqlDbType.Bit).Value = deviceSettings.ReservationsExpanded;
                cmd.Parameters.Add("@TransactionsExpanded", SqlDbType.Bit).Value = deviceSettings.TransactionsExpanded;
                cmd.Parameters.Add("@IsLiteChannel", SqlDbType.Bit).Value = deviceSettings.IsLiteChannel;
                cmd.Parameters.Add("@IsLoggedIn", SqlDbType.Bit).Value = deviceSettings.IsLoggedIn;
                cmd.Parameters.Add("@DeviceLinkId", SqlDbType.VarChar).Value = SdlDB.setStringPar(deviceSettings.DeviceLinkId, false);
                // Only the date part is kept, so a login at 14:30 is stored as midnight of the
                // same day.
                cmd.Parameters.Add("@LastLogin", SqlDbType.DateTime).Value = deviceSettings.LastLogin.Date;
                // Bound for both statements, but only the update refers to it.
                cmd.Parameters.Add("@DeviceId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.DeviceId);
                cmd.Parameters.Add("@UserId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(deviceSettings.UserId);

                if (deviceSettings.DeviceId > 0)
                {
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    // The id returned by OUTPUT is written back to the passed object. A second
                    // save of the same object therefore takes the update branch.
                    deviceSettings.DeviceId = (int)cmd.ExecuteScalar();
                }

                SdlDB.Connection.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, deviceSettings.DeviceId, SdlDB.LogType.System);
                throw new Exception("Error saving Device ", ex);
            }
            // Always true when no exception occurs, including an update that matches no row.
            return true;
        }
        #endregion

        #region Delete
        /// <summary>
        /// Delete a device from the Device Server
        /// </summary>
        /// <param name="pDeviceLinkId"></param>
        /// <param name="pVenueId"></param>
        /// <returns></returns>
        public static bool DeleteDeviceSettings(string pDeviceLinkId, int pVenueId)
        {
            bool result;
            var con = SdlDB.newConnection();
            // Matching on venue as well as link id limits the delete to that venue's rows, and
            // every matching row is removed.
            const string sql = "DELETE FROM SdDeviceSettings WHERE DeviceLinkId=@deviceLinkId AND VenueId=@venueId";

            try
            {
                con.Open();
                var cmd = new SqlCommand(sql, con);
                cmd.Parameters.Add("@deviceLinkId", SqlDbType.VarChar).Value = pDeviceLinkId;
                cmd.Parameters.Add("@venueId", SqlDbType.Int).Value = pVenueId;
                // False when nothing matched. The connection is closed before the result is
                // returned.
                result = (cmd.ExecuteNonQuery() > 0);
                con.Close();
                return result;
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, pVenueId, SdlDB.LogType.System);
                throw new Exception("SdDevices : Error deleting Device ...", ex);
            }
        }
        #endregion
    }
    #endregion
}
