/*
 * Loads, saves and deletes rows of the SdEvents table as SdlEvent objects. Each event is tied to a
 * venue and a product, and holds a date range, display text, colours and one flag per weekday.
 * Each method creates its own connection through SdlDB.newConnection, opens it, runs one
 * parameterised command and then closes it. On any exception a method closes the connection,
 * writes the error to the SdlDB log and rethrows it wrapped in a new Exception. Save picks insert
 * or update from EventId, so an object read by LoadAll updates its row, while a new object with
 * EventId 0 is inserted and receives its generated key.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LANREVO
{
    /// <summary>
    /// Maps one SdEvents row; the properties mirror the table's columns and are filled either by
    /// LoadAll from a reader or by callers before Save.
    /// </summary>
    public class SdlEvent
    {
        public int EventId { get; set; }
        public int VenueId { get; set; }
        public int ProductId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string InfoText { get; set; }
        public string BackColor { get; set; }
        public string FrontColor { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// One flag per weekday, read and written as bit columns of the same name.
        /// </summary>
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Sunday { get; set; }

        /// <summary>
        /// A positive venueId, eventId or both narrows the result; for example venueId 3 with
        /// eventId 0 returns every event of venue 3, ordered by StartDate.
        /// </summary>
        public static List<SdlEvent> LoadAll(int venueId, int eventId)
        {
            SqlConnection conn = SdlDB.newConnection();
            List<SdlEvent> events = new List<SdlEvent>();
            string SqlStr;
            SqlDataReader reader;

            // NOLOCK lets the read run without waiting on locks held by writers, so rows being
            // changed may be seen uncommitted. The column order here fixes the ordinal indexes
            // used when reading each row below.
            SqlStr = "SELECT EventId,StartDate,EndDate,InfoText,BackColor,FrontColor,Name,VenueId,ProductId,Monday,Tuesday,Wednesday,Thursday,Friday,Saturday,Sunday " +
                     "FROM SdEvents WITH (NOLOCK) WHERE ";
            if (venueId > 0 && eventId > 0)
            {
                SqlStr += "VenueId=@venueId AND EventId=@eventId";
            }
            else if (venueId > 0)
            {
                SqlStr += "VenueId=@venueId";
            }
            else if (eventId > 0)
            {
                SqlStr += "EventId=@eventId";
            }
            SqlStr += " ORDER BY StartDate";

            try
            {
                conn.Open();
                SqlCommand cmd = new SqlCommand(SqlStr, conn);
                // Both parameters are always added; the query ignores whichever one the WHERE
                // clause does not name.
                cmd.Parameters.Add("@venueId", SqlDbType.Int).Value = venueId;
                cmd.Parameters.Add("@eventId", SqlDbType.Int).Value = eventId;
                reader = cmd.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Indexes 0 to 15 follow the SELECT list, so reordering the columns there
                        // needs the same change here. Ids are read through SdlDB.SQLGetId rather
                        // than GetInt32.
                        events.Add(new SdlEvent()
                        {
                            EventId = SdlDB.SQLGetId(reader, 0),
                            StartDate = reader.GetDateTime(1),
                            EndDate = reader.GetDateTime(2),
                            InfoText = reader.GetString(3),
                            BackColor = reader.GetString(4),
                            FrontColor = reader.GetString(5),
                            Name = reader.GetString(6),
                            VenueId = SdlDB.SQLGetId(reader, 7),
                            ProductId = SdlDB.SQLGetId(reader, 8),
                            Monday = reader.GetBoolean(9),
                            Tuesday = reader.GetBoolean(10),
                            Wednesday = reader.GetBoolean(11),
                            Thursday = reader.GetBoolean(12),
                            Friday = reader.GetBoolean(13),
                            Saturday = reader.GetBoolean(14),
                            Sunday = reader.GetBoolean(15)
                        });
                    }
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, venueId, SdlDB.LogType.System);
                // The caught exception becomes the InnerException, so callers still see the
                // database error behind the generic message.
                throw new Exception("SdEvents : Error loading Events...", e);
            }
            return events;
        }

        /// <summary>
        /// Returns true when the command ran; failures throw instead of returning false.
        /// </summary>
        public bool Save()
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                string SqlStr;
                // An EventId of zero or below marks an object not yet stored.
                if (EventId <= 0)
                {
                    // The VALUES list names no columns, so its order must match the table's column
                    // order after EventId; OUTPUT returns the key generated for the new row.
                    SqlStr = "INSERT INTO SdEvents OUTPUT inserted.EventId VALUES (@StartDate,@EndDate,@InfoText,@BackColor,@FrontColor,@Name,@VenueId,@ProductId,@Monday,@Tuesday,@Wednesday,@Thursday,@Friday,@Saturday,@Sunday)";
                }
                else
                {
                    SqlStr = "UPDATE SdEvents SET StartDate = @StartDate,EndDate = @EndDate,InfoText = @InfoText,BackColor = @BackColor,FrontColor = @FrontColor,Name = @Name,VenueId = @VenueId,ProductId = @ProductId,Monday = @Monday,Tuesday = @Tuesday,Wednesday = @Wednesday,Thursday = @Thursday,Friday = @Friday,Saturday = @Saturday,Sunday = @Sunday " +
                             "WHERE EventId = @EventId";
                }

                // Connect to DB
                conn.Open();
                // Save Events
                SqlCommand cmd = new SqlCommand(SqlStr, conn);

                // add parameters
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = EndDate;
                cmd.Parameters.Add("@InfoText", SqlDbType.VarChar).Value = SdlDB.setStringPar(InfoText, true);
                cmd.Parameters.Add("@BackColor", SqlDbType.VarChar).Value = SdlDB.setStringPar(BackColor, false);
                cmd.Parameters.Add("@FrontColor", SqlDbType.VarChar).Value = SdlDB.setStringPar(FrontColor, false);
                cmd.Parameters.Add("@Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(Name, false);
                cmd.Parameters.Add("@VenueId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueId);
                cmd.Parameters.Add("@ProductId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ProductId);
                // Added for both statements, though only the UPDATE references it.
                cmd.Parameters.Add("@EventId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(EventId);
                cmd.Parameters.Add("@Monday", SqlDbType.Bit).Value = Monday;
                cmd.Parameters.Add("@Tuesday", SqlDbType.Bit).Value = Tuesday;
                cmd.Parameters.Add("@Wednesday", SqlDbType.Bit).Value = Wednesday;
                cmd.Parameters.Add("@Thursday", SqlDbType.Bit).Value = Thursday;
                cmd.Parameters.Add("@Friday", SqlDbType.Bit).Value = Friday;
                cmd.Parameters.Add("@Saturday", SqlDbType.Bit).Value = Saturday;
                cmd.Parameters.Add("@Sunday", SqlDbType.Bit).Value = Sunday;
                // Execute Insert/Update
                if (EventId <= 0)
                {
                    // ExecuteScalar yields the OUTPUT value, which is written back so that a later
                    // Save on the same object updates the row instead of inserting it again.
                    EventId = (int)cmd.ExecuteScalar();
                }
                else
                {
                    cmd.ExecuteNonQuery();
                }

                // close connection
                SdlDB.Connection.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                SdlDB.WriteLog(e, VenueId, SdlDB.LogType.System);
                // For a failed insert the message shows the still unassigned EventId, zero or
                // below, because the assignment happens only after ExecuteScalar succeeds.
                throw new Exception("Error saving Event ID " + EventId, e);
            }
            return true;
        }

        public static bool Delete(int eventId)
        {
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // A non-positive id returns false before the connection is opened. A positive id
                // with no matching row still returns true, since the affected-row count from
                // ExecuteNonQuery is not checked.
                if (eventId <= 0)
                {
                    return false;
                }

                string SqlStr = "DELETE FROM SdEvents WHERE EventId = @eventId";

                // Connect to DB
                conn.Open();
                // Delete Event
                SqlCommand cmd = new SqlCommand(SqlStr, conn);
                // Set Parms
                cmd.Parameters.Add("@eventId", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(eventId);
                // Execute
                cmd.ExecuteNonQuery();
                // Close connection
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                // Passes -1 where the other methods pass a venue id; only the event id is known
                // here.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Error deleting Referral \n", e);
            }
            return true;
        }
    }
}
