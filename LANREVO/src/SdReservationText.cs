/*
 * Maps rows of the SdReservationTexts table to objects holding an ID, channel, venue and name, and
 * reads and writes them through SQL Server. A new instance has -1 IDs and an empty name. load
 * fills an instance from one row by ID. Save inserts the row while the ID is still -1, taking the
 * new key from the OUTPUT clause, and updates it otherwise. The static LoadAll first counts
 * matching rows to size its array, then reads them ordered by name; failures are logged through
 * SdlDB and rethrown, while Delete returns false instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web.Services.Protocols;
using System.Web;
namespace LANREVO
{
    [Serializable]
    public class SdReservationText
    {
        /// <summary>
        /// -1 marks a record not yet stored; Save relies on this value to choose INSERT over
        /// UPDATE.
        /// </summary>
        private int mReservationTextID = -1;
        private int mChannelID;
        private string mName;
        private int mVenueID;


        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ReservationTextID
        {
            get { return mReservationTextID; }
            set { mReservationTextID = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public SdReservationText()
        {
            mReservationTextID = -1;
            mChannelID = -1;
            mName = "";
            mVenueID = -1;
        }

        public bool load(int reservationTextID)
        {
            // Non-positive IDs return false without opening a connection, leaving every field as
            // it was.
            if (reservationTextID <= 0) return false;
            bool lsuccess = false;
            SqlDataReader dr;
            SqlConnection con = SdlDB.newConnection();
            try
            {
                string sql = "SELECT ReservationTextID,ChannelID,Name,VenueID FROM SdReservationTexts WITH (NOLOCK) WHERE ReservationTextID= " + reservationTextID.ToString();

                con.Open();
                SqlCommand Sqlcmd = new SqlCommand(sql, con);
                dr = Sqlcmd.ExecuteReader();
                // Only the first row is read; when no row matches, the result stays false and the
                // fields keep their earlier values.
                if (dr.Read())
                {
                    mReservationTextID = SdlDB.SQLGetId(dr, 0);
                    mChannelID = SdlDB.SQLGetId(dr, 1);
                    // A NULL name becomes "" so Name is never null after a successful load.
                    mName = dr.IsDBNull(2) ? "" : dr.GetString(2);
                    mVenueID = SdlDB.SQLGetId(dr, 3);
                    lsuccess = true;
                }
                dr.Close();
                con.Close();
            }
            catch (Exception e)
            {
                con.Close();
                // The venue logged is whatever mVenueID held when the failure happened, which may
                // still be the value from before this call.
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not load ReservationTexts", e);
            }
            return lsuccess;
        }

        // Save the current data
        public bool Save()
        {

            string sql;
            SqlCommand Sqlcmd;
            bool pNew = false;
            // Only the exact value -1 leads to an insert; any other value, including 0, runs an
            // UPDATE against that ID.
            if (mReservationTextID == -1)
            {
                pNew = true;
                sql =
                    @"INSERT INTO SdReservationTexts
                    (ChannelID,Name,VenueID)
OUTPUT inserted.ReservationTextID
                    VALUES (" + SdlDB.SQLSetIdStr(mChannelID) + ",@Name," + SdlDB.SQLSetIdStr(mVenueID) + ")";
            }
            else
            {
                sql = "UPDATE SdReservationTexts SET " +
                " ChannelID =" + SdlDB.SQLSetIdStr(mChannelID) +
                ",Name =@Name" +
                ",VenueID =" + SdlDB.SQLSetIdStr(mVenueID) +
                " WHERE ReservationTextID =" + mReservationTextID.ToString();
            }
            try
            {
                // The shared SdlDB.Connection is opened here and closed on both the success and
                // the failure path, so it is not left open between calls.
                SdlDB.Connection.Open();
                Sqlcmd = new SqlCommand(sql, SdlDB.Connection);
                // Name goes in as a parameter, with null sent as "", while the two IDs are written
                // into the SQL text by SdlDB.SQLSetIdStr.
                Sqlcmd.Parameters.AddWithValue("@Name", mName ?? "");
                if (pNew)
                {
                    // The OUTPUT clause returns the generated key as a single scalar; storing it
                    // means a second Save updates this row instead of inserting another.
                    mReservationTextID = (int)Sqlcmd.ExecuteScalar();
                }
                else
                {
                    Sqlcmd.ExecuteNonQuery();
                }
                SdlDB.Connection.Close();
            }
            catch (Exception e)
            {
                SdlDB.Connection.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not save Reservation Text " + mReservationTextID.ToString(), e);
            }
            return true;
        }

        // Delete non transactional record 
        public static bool Delete(int reservationTextID)
        {
            try
            {
                SqlConnection conn = SdlDB.newConnection();
                SqlCommand sqlCmd = new SqlCommand("DELETE FROM SdReservationTexts WHERE ReservationTextID = " + reservationTextID.ToString(), conn);
                sqlCmd.CommandType = CommandType.Text;
                conn.Open();
                sqlCmd.ExecuteNonQuery();
                conn.Close();
                return true;
            }
            catch (Exception e)
            {
                // There is no instance venue here, so -1 is logged; callers learn of failure only
                // through the false result.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                return false;
            }
        }


        // return all rows
        public static SdReservationText[] LoadAll(int pChannelID)
        {
            // Passing venue -1 makes the overload below filter by channel alone.
            return LoadAll(pChannelID, -1);
        }


        public static SdReservationText[] LoadAll(int pChannelID, int pVenueID)
        {
            int count, ndx, lidx;
            String SQLstr;
            SqlDataReader dr;
            SdReservationText[] buf = null;
            lidx = 0;
            try
            {
                // For example, channel 5 with venue 2 counts rows matching both; channel 5 with
                // venue -1 counts by channel only; a channel of 0 or less returns null whatever
                // the venue.
                if (pVenueID > 0 && pChannelID > 0)
                    lidx = SdlDB.countRows("SdReservationTexts", "WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString(), SdlDB.newConnection());
                else if (pChannelID > 0)
                    lidx = SdlDB.countRows("SdReservationTexts", "WHERE ChannelID=" + pChannelID.ToString(), SdlDB.newConnection());
                else
                    return null;

                // A count of zero skips the query and returns null rather than an empty array.
                if (lidx > 0)
                {
                    buf = new SdReservationText[lidx];
                    SQLstr = "SELECT ReservationTextID,ChannelID,Name,VenueID FROM SdReservationTexts WITH (NOLOCK) WHERE";
                    // Only the venue needs testing here, because a non-positive channel has
                    // already returned above.
                    if (pVenueID > 0)
                        SQLstr += " VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                    else if (pChannelID > 0)
                        SQLstr += " ChannelID=" + pChannelID.ToString();
                    SQLstr += " ORDER BY Name";
                    SqlCommand cmd = new SqlCommand(SQLstr, SdlDB.Connection);
                    SdlDB.Connection.Open();
                    dr = cmd.ExecuteReader();
                    count = 0;
                    while (dr.Read())
                    {
                        // The array size comes from the earlier count, so extra rows beyond it are
                        // skipped, and if fewer rows come back the trailing slots stay null.
                        if (count >= lidx) break;
                        buf[count] = new SdReservationText();
                        buf[count].ReservationTextID = SdlDB.SQLGetId(dr, 0);
                        buf[count].ChannelID = SdlDB.SQLGetId(dr, 1);
                        buf[count].Name = dr.IsDBNull(2) ? "" : dr.GetString(2);
                        buf[count].VenueID = SdlDB.SQLGetId(dr, 3);
                        count++;
                    }
                    dr.Close();
                    SdlDB.Connection.Close();
                }
            }
            catch (Exception e)
            {
                SdlDB.Connection.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new System.Exception("Could not load Reservation Texts", e);
            }
            return buf;
        }
    }
}
