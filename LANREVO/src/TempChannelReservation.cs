/*
 * Stores reservations in the TempChannelReservations table, keyed by venue, channel and
 * WebResNumber, and tracks a Saved flag for each row. Save checks the stay details and, through
 * the lookup in getTempReservationID, updates an existing row for the same key rather than
 * inserting a duplicate. LoadUnsaved lists rows whose Saved flag is false, and SetTempReserSaved
 * sets it for a key; Save itself never writes Saved. All reads go through the private
 * Load(string), which fills this instance row by row and returns shallow copies. Errors are
 * logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    public class TempChannelReservation
    {
        public int TempReservationID { get; set; }
        public int VenueID { get; set; }
        public int ChannelID { get; set; }
        public int ProductTypeID { get; set; }
        public DateTime DateArrival { get; set; }
        public DateTime DateDepart { get; set; }
        public Int16 Adults { get; set; }
        public Int16 Children { get; set; }
        public string WebResNumber { get; set; }

        public TempChannelReservation()
        {
            initialise();
        }

        /// <summary>
        /// Apart from Children, these defaults are all values Save rejects, so an object that was
        /// never filled in cannot be saved.
        /// </summary>
        private void initialise()
        {
            TempReservationID = -1;
            VenueID = -1;
            ChannelID = -1;
            ProductTypeID = -1;
            DateArrival = DateTime.MinValue;
            DateDepart = DateTime.MinValue;
            Adults = 0;
            Children = 0;
            WebResNumber = "";
        }

        /// <summary>
        /// Children may be zero, but Adults must be at least one. Both dates only need to differ
        /// from DateTime.MinValue.
        /// </summary>
        public bool Save()
        {
            if (DateArrival == DateTime.MinValue || DateDepart == DateTime.MinValue || string.IsNullOrEmpty(WebResNumber) || Adults <= 0 ||
                ProductTypeID <= 0 || VenueID <= 0 || ChannelID <= 0)
            {
                return false;
            }

            bool retVal = false;
            // Looks up an existing row for the same key, so a resent reservation updates that row.
            // Example: the ID is -1, the lookup finds 7, and the UPDATE below rewrites row 7.
            if (TempReservationID <= 0)
                TempReservationID = getTempReservationID(VenueID, ChannelID, WebResNumber);

            string sql;
            // Saved appears in neither statement, so an INSERT leaves it to the table and an
            // UPDATE keeps the row's current Saved value.
            if (TempReservationID <= 0)
            {
                sql = "INSERT INTO TempChannelReservations " +
                             "( VenueID," +
                             "ChannelID," +
                             "ProductTypeID," +
                             "DateArrival," +
                             "DateDepart," +
                             "WebResNumber," +
                             "Adults,"+
                             "Children) " +
                          "VALUES (@VenueID," +
                                  "@ChannelID," +
                                  "@ProductTypeID," +
                                  "@DateArrival," +
                                  "@DateDepart," +
                                  "@WebResNumber," +
                                  "@Adults," +
                                  "@Children)";
            }
            else
            {
                // Update
                sql = "UPDATE TempChannelReservations SET " +
                            "VenueID=@VenueID," +
                            "ChannelID=@ChannelID," +
                            "ProductTypeID=@ProductTypeID," +
                            "DateArrival=@DateArrival," +
                            "DateDepart=@DateDepart," +
                            "WebResNumber=@WebResNumber," +
                            "Adults=@Adults," +
                            "Children=@Children " +
                       "WHERE TempReservationID=@TempReservationID";
            }

            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                        cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelID);
                        cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ProductTypeID);
                        cmd.Parameters.Add("@TempReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(TempReservationID);
                        cmd.Parameters.Add("@DateArrival", SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(DateArrival);
                        cmd.Parameters.Add("@DateDepart", SqlDbType.DateTime).Value = SdlDB.SQLSetDateTimeParm(DateDepart);
                        cmd.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = SdlDB.setStringPar(WebResNumber, false);
                        cmd.Parameters.Add("@Adults", SqlDbType.SmallInt).Value = SdlDB.SQLSetIdStr(Adults);
                        cmd.Parameters.Add("@Children", SqlDbType.SmallInt).Value = SdlDB.SQLSetIdStr(Children);

                        // True only when at least one row was written. If the target row has since
                        // been deleted, the UPDATE affects zero rows and returns false without an
                        // exception.
                        retVal = (cmd.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, VenueID, SdlDB.LogType.System);
            }
            return retVal;
        }

        /// <summary>
        /// -1 stands for invalid arguments, no match and a logged database error alike. With
        /// duplicate keys, the first row the reader returns wins.
        /// </summary>
        public static int getTempReservationID(int pVenueID, int pChannelID, string pWebResNumber)
        {
            if (string.IsNullOrEmpty(pWebResNumber) || pVenueID <= 0 || pChannelID <= 0)
                return -1;

            int retVal = -1;

            try
            {
                string sql = "SELECT TempReservationID FROM TempChannelReservations WITH (NOLOCK) " +
                            "WHERE WebResNumber=@WebResNumber AND ChannelID=@ChannelID AND VenueID=@VenueID";
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                        cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        cmd.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pWebResNumber, false);
                        conn.Open();
                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            if (rdr.Read())
                            {
                                retVal = SdlDB.SQLGetId(rdr, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }

            return retVal;
        }

        /// <summary>
        /// Returns the first row matching all three keys as a copy, or a new object with -1 IDs
        /// when none match. This instance is also overwritten by the last row read.
        /// </summary>
        public TempChannelReservation Load(int pVenueID, int pChannelID, string pWebResNumber)
        {
            // Quotes are doubled because the value sits inside a SQL string literal, so A'B is
            // sent as 'A''B'; null becomes an empty string.
            string safeWebResNumber = pWebResNumber == null ? "" : pWebResNumber.Replace("'", "''");
            List<TempChannelReservation> result = Load(" WHERE WebResNumber='" + safeWebResNumber + 
                                                        "' AND ChannelID=" + pChannelID.ToString() +
                                                        " AND VenueID=" + pVenueID.ToString());
            if (!SdlDB.ListIsNullOrEmpty(result))
                return result[0];

            return new TempChannelReservation();
        }

        /// <summary>
        /// Takes the channel before the venue, the reverse of the other methods here. Load is a
        /// private instance method, so a throwaway instance runs it and the caller gets only the
        /// returned copies.
        /// </summary>
        public static List<TempChannelReservation> LoadUnsaved(int pChannelID, int pVenueID)
        {
            TempChannelReservation loader = new TempChannelReservation();
            // This filter is built as a string, so the false literal comes from SdlDB.SQLBoolean,
            // unlike the Bit parameter in SetTempReserSaved.
            return loader.Load(" WHERE Saved=" + SdlDB.SQLBoolean(false) + 
                            " AND ChannelID=" + pChannelID.ToString() +
                            " AND VenueID=" + pVenueID.ToString());
        }

        /// <summary>
        /// Sets Saved on every row with the key, so duplicates are all marked. Returns true when at
        /// least one row changed, and false when none matched or an error was logged.
        /// </summary>
        public static bool SetTempReserSaved(int pVenueID, int pChannelID, string pWebResNumber)
        {
            bool retVal = false;

            try
            {
                string sql = "UPDATE TempChannelReservations SET " +
                                 "Saved=@Saved " +
                            "WHERE VenueID=@VenueID AND ChannelID=@ChannelID AND WebResNumber=@WebResNumber";
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                        cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        cmd.Parameters.Add("@WebResNumber", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pWebResNumber, false);
                        cmd.Parameters.Add("@Saved", SqlDbType.Bit).Value = true;

                        retVal = (cmd.ExecuteNonQuery() > 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }

            return retVal;
        }

        /// <summary>
        /// pWhere is appended as it stands after the FROM clause, so it must supply its own leading
        /// space; an empty string returns every row.
        /// </summary>
        private List<TempChannelReservation> Load(string pWhere = "")
        {
            List<TempChannelReservation> retVal = new List<TempChannelReservation>();
            try
            {
                string sql = "SELECT TempReservationID,VenueID,ChannelID,ProductTypeID," +
                             "DateArrival,DateDepart,WebResNumber,Adults,Children " +
                             "FROM TempChannelReservations WITH (NOLOCK) ";

                sql = sql + pWhere;
                
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    conn.Open();
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        using (SqlDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                // Each row is written into this instance and a MemberwiseClone
                                // snapshot is added, so list entries are independent copies. This
                                // object is left holding the last row's values.
                                TempReservationID = SdlDB.SQLGetId(rdr, 0);
                                VenueID = SdlDB.SQLGetId(rdr, 1);
                                ChannelID = SdlDB.SQLGetId(rdr, 2);
                                ProductTypeID = SdlDB.SQLGetId(rdr, 3);
                                DateArrival = SdlDB.SQLGetDateTime(rdr[4]);
                                DateDepart = SdlDB.SQLGetDateTime(rdr[5]);
                                WebResNumber = SdlDB.SQLGetString(rdr, 6);
                                // NULL counts read as 0. GetInt16 throws InvalidCastException
                                // unless the column is a smallint, and that exception lands in the
                                // catch below.
                                Adults = rdr.IsDBNull(7) ? (short)0 : rdr.GetInt16(7);
                                Children = rdr.IsDBNull(8) ? (short)0 : rdr.GetInt16(8);

                                retVal.Add((TempChannelReservation)this.MemberwiseClone());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before a failure are kept, so the caller may get a partial list
                // rather than an empty one.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }

            return retVal;
        }
    }
}
