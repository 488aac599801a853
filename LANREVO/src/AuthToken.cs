/*
 * Keeps an access token and a refresh token for each venue, channel and hotel code in the
 * AuthToken table. Save checks the fields and uses getAuthTokenID to choose between INSERT and
 * UPDATE. In the same transaction, it also copies HotelCode onto the matching SdChannelProperties
 * row. Every Load overload goes through Load(string), which runs a SELECT with a WHERE clause
 * supplied by the caller. For each row it fills this instance's own properties, then adds a
 * shallow copy to the result. Database errors are logged through SdlDB.WriteLog and not thrown, so
 * callers see false, -1, an empty list or a fresh AuthToken.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace LANREVO
{
    public class AuthToken
    {
        public int AuthTokenID { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public int VenueID { get; set; }
        public int ChannelID { get; set; }
        public string HotelCode { get; set; }
        public int ChannelPropertyID { get; set; }

        public AuthToken()
        {
            initialise();
        }

        /// <summary>
        /// Fills this instance through Load(int,string), which writes each matching row into these
        /// properties; the value it returns is not used. If no row matches, initialise is not run
        /// on this path, so the properties keep their C# defaults of 0 and null instead of -1 and
        /// empty.
        /// </summary>
        public AuthToken(int pVenueID, string pHotelCode)
        {
            if (pVenueID > 0 && !string.IsNullOrEmpty(pHotelCode))
                Load(pVenueID, pHotelCode);
            else
                initialise();
        }

        private void initialise()
        {
            AuthTokenID = -1;
            AccessToken = "";
            RefreshToken = "";
            VenueID = -1;
            ChannelID = -1;
            HotelCode = "";
            ChannelPropertyID = -1;
        }

        /// <summary>
        /// Returns false without touching the database unless both tokens and HotelCode are
        /// non-empty and VenueID and ChannelID are positive.
        /// </summary>
        public bool Save()
        {
            if (string.IsNullOrEmpty(AccessToken) || string.IsNullOrEmpty(RefreshToken) || 
                string.IsNullOrEmpty(HotelCode) ||
                VenueID <= 0 || ChannelID <= 0)
            {
                return false;
            }

            bool retVal = false;

            // With no ID yet, the venue/channel/hotel code key is looked up first, so saving a
            // second object for the same key updates the existing row. Example: AuthTokenID is -1,
            // the lookup returns 42, and the UPDATE below targets row 42.
            if (AuthTokenID <= 0)
                AuthTokenID = getAuthTokenID(VenueID, ChannelID, HotelCode);

            string sql;
            // The new row's ID is not read back after the INSERT, so AuthTokenID stays at or below
            // zero and a later Save finds the row again through getAuthTokenID.
            if (AuthTokenID <= 0)
            {
                sql = "INSERT INTO AuthToken " +
                             "(AccessToken," +
                             "RefreshToken," +
                             "VenueID," +
                             "ChannelID," +
                             "HotelCode) " +
                          "VALUES (@AccessToken," +
                                  "@RefreshToken," +
                                  "@VenueID," +
                                  "@ChannelID," +
                                  "@HotelCode)";
            }
            else
            {
                // Update
                sql = "UPDATE AuthToken SET " +
                            "AccessToken=@AccessToken," +
                            "RefreshToken=@RefreshToken," +
                            "VenueID=@VenueID," +
                            "ChannelID=@ChannelID," +
                            "HotelCode=@HotelCode " +
                       "WHERE AuthTokenID=@AuthTokenID";
            }

            try
            {
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    SqlTransaction trans = null;

                    try
                    {
                        conn.Open();
                        trans = conn.BeginTransaction();
                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            cmd.Parameters.Add("@AuthTokenID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(AuthTokenID);
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelID);
                            cmd.Parameters.Add("@AccessToken", SqlDbType.NVarChar).Value = SdlDB.setStringPar(AccessToken, false);
                            cmd.Parameters.Add("@RefreshToken", SqlDbType.NVarChar).Value = SdlDB.setStringPar(RefreshToken, false);
                            cmd.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(HotelCode, true);

                            cmd.Transaction = trans;
                            cmd.ExecuteNonQuery();
                        }

                        // Runs in the same transaction as the token write, so both rows change
                        // together or not at all. ChannelPropertyID is never read by Load and
                        // comes only from the caller. If it matches no row, this UPDATE affects
                        // nothing and Save still returns true.
                        using (SqlCommand cmdln = new SqlCommand("UPDATE SdChannelProperties SET HotelCode=@HotelCode " +
                                                            "WHERE VenueID=@VenueID AND ChannelPropertyID=@ChannelPropertyID", conn))
                        {
                            cmdln.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ChannelPropertyID);
                            cmdln.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(VenueID);
                            cmdln.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(HotelCode, true);
                            cmdln.Transaction = trans;
                            cmdln.ExecuteNonQuery();
                        }

                        trans.Commit();
                        retVal = true;
                    }
                    catch (Exception ex)
                    {
                        // trans is still null if Open or BeginTransaction failed, so there is
                        // nothing to roll back.
                        if (trans != null)
                        {
                            trans.Rollback();
                        }

                        throw ex;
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
        /// Returns the ID of the first row matching all three keys. It returns -1 when an argument
        /// is empty or not positive, when no row matches, or when the query throws; in that last
        /// case the error is logged against pVenueID.
        /// </summary>
        public static int getAuthTokenID(int pVenueID, int pChannelID, string pHotelCode)
        {
            if (string.IsNullOrEmpty(pHotelCode) || pVenueID <= 0 || pChannelID <= 0)
                return -1;

            int retVal = -1;

            try
            {
                string sql = "SELECT AuthTokenID FROM AuthToken WITH (NOLOCK) " +
                            "WHERE HotelCode=@HotelCode AND ChannelID=@ChannelID AND VenueID=@VenueID";
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(sql, conn))
                    {
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                        cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        cmd.Parameters.Add("@HotelCode", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pHotelCode, false);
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
        /// Returns the first match as a separate copy, or a new AuthToken with -1 IDs when nothing
        /// is found. This instance also ends up holding the values of the last row read.
        /// </summary>
        public AuthToken Load(int pAuthTokenID)
        {
            List<AuthToken> result = Load(" WHERE AuthTokenID=" + pAuthTokenID.ToString());
            if (!SdlDB.ListIsNullOrEmpty(result))
                return result[0];

            return new AuthToken();
        }

        public AuthToken Load(int pVenueID, string pHotelCode)
        {
            // Quotes are doubled because the code is placed inside a quoted SQL literal, so A'B is
            // sent as 'A''B'. A null code becomes '' and matches only rows with an empty
            // HotelCode.
            string safeHotelCode = pHotelCode == null ? "" : pHotelCode.Replace("'", "''");
            List<AuthToken> result = Load(" WHERE VenueID=" + pVenueID.ToString() + " AND HotelCode='" + safeHotelCode + "'");
            if (!SdlDB.ListIsNullOrEmpty(result))
                return result[0];

            return new AuthToken();
        }

        /// <summary>
        /// pWhere is appended as it stands, so it must bring its own leading space; the empty
        /// default returns every row.
        /// </summary>
        public  List<AuthToken> Load(string pWhere = "")
        {
            List<AuthToken> retVal = new List<AuthToken>();
            try
            {
                string sql = "SELECT AuthTokenID,AccessToken,RefreshToken,VenueID,ChannelID,HotelCode FROM AuthToken WITH (NOLOCK) ";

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
                                // Each row overwrites this instance and a MemberwiseClone snapshot
                                // is stored, so the list entries stay distinct. ChannelPropertyID
                                // is not selected, so every entry carries this instance's current
                                // value of it.
                                AuthTokenID = SdlDB.SQLGetId(rdr, 0);
                                AccessToken = SdlDB.SQLGetString(rdr, 1);
                                RefreshToken = SdlDB.SQLGetString(rdr, 2);
                                VenueID = SdlDB.SQLGetId(rdr, 3);
                                ChannelID = SdlDB.SQLGetId(rdr, 4);
                                HotelCode = SdlDB.SQLGetString(rdr, 5);

                                retVal.Add((AuthToken)this.MemberwiseClone());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows read before an error stay in the list, so a failure partway through returns
                // a partial result.
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }

            return retVal;
        }
    }
}
