/*
 * Reads venue and channel display, tax and levy settings in one query and returns them as a single
 * SdlGlobalSettings object. LoadAll joins SdVenues with sdUsers on VenueID, lists SdChannels
 * alongside, and copies the first result row into the properties. String columns that are NULL
 * become empty strings. FirstName, LastName, UserId and HasAdminRights are never set here and keep
 * their defaults.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    public class SdlGlobalSettings
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int UserId { get; set; }
        public bool HasAdminRights { get; set; }
        public bool IsLiteChannel { get; set; }
        public bool ApplyLevy1OnPackageExtras { get; set; }
        public bool IsWhiteLabel { get; set; }
        public bool ApplyLevy2OnPackageExtras { get; set; }
        public string ContactTextLabel1 { get; set; }
        public string ContactTextLabel2 { get; set; }
        public string CurrencySymbol { get; set; }
        public string DefaultCountry { get; set; }
        public int DefaultRateNameID { get; set; }
        public int VenueId { get; set; }
        public string Levy1Name { get; set; }
        public string Levy2Name { get; set; }
        public string ReservationText1 { get; set; }
        public string ReservationText2 { get; set; }
        public string ReservationText3 { get; set; }
        public string ReservationText4 { get; set; }
        public bool UseTax { get; set; }
        public string VATRegNo { get; set; }
        public double TaxPercentage { get; set; }
        public string VenueName { get; set; }
        public string CompanyInvoiceName { get; set; }

        #region Get Set

        /// <summary>
        /// Returns a settings object even when no row is found, and its properties then keep their
        /// defaults of null strings, false and zero. Errors are logged under venueId and rethrown
        /// wrapped.
        /// </summary>
        public static SdlGlobalSettings LoadAll(int venueId, int channelId)
        {
            SdlGlobalSettings settings = new SdlGlobalSettings();
            string sql;
            SqlDataReader rd;
            var con = SdlDB.newConnection();

            try
            {
                sql = "SELECT sdc.IsLiteChannel,sdv.ApplyLevy1OnPackageExtras,sdv.ApplyLevy2OnPackageExtras,sdv.ContactTextLabel1,sdv.ContactTextLabel2,sdv.CurrencySymbol,sdv.DefaultCountry,"
                    + "sdv.DefaultRateNameID,sdv.Levy1Name,sdv.Levy2Name,"
                    + "sdv.ReservationText1,sdv.ReservationText2,sdv.ReservationText3,sdv.ReservationText4,sdv.UseTax,sdv.VATRegNo,sdc.IsWhiteLabel,sdv.Name,sdc.CompanyInvoiceName,sdv.TaxPercentage,"
                    + "sdv.VenueId FROM SdVenues sdv WITH (NOLOCK) INNER JOIN sdUsers sdu ON sdv.VenueID = sdu.VenueID, SdChannels sdc WITH (NOLOCK) WHERE ";
                // The venue and channel filter is appended only when both ids are positive.
                if (venueId > 0 && channelId > 0)
                {
                    sql += "sdv.VenueID=@venueId AND sdc.ChannelID=@channelId";
                }

                con.Open();
                var cmd = new SqlCommand(sql, con);
                cmd.Parameters.Add("@venueId", SqlDbType.Int).Value = venueId;
                cmd.Parameters.Add("@channelId", SqlDbType.Int).Value = channelId;
                rd = cmd.ExecuteReader();
                // Only the first row is read. Because the join spans users and channels, several
                // rows may match, and the rest are discarded.
                if (rd.Read())
                {
                    settings.IsLiteChannel = rd.GetBoolean(0);
                    settings.ApplyLevy1OnPackageExtras = rd.GetBoolean(1);
                    settings.ApplyLevy2OnPackageExtras = rd.GetBoolean(2);
                    settings.ContactTextLabel1 = (rd.IsDBNull(3) ? "" : rd.GetString(3));
                    settings.ContactTextLabel2 = (rd.IsDBNull(4) ? "" : rd.GetString(4));
                    settings.CurrencySymbol = (rd.IsDBNull(5) ? "" : rd.GetString(5));
                    settings.DefaultCountry = (rd.IsDBNull(6) ? "" : rd.GetString(6));
                    settings.DefaultRateNameID = SdlDB.SQLGetId(rd, 7);
                    settings.Levy1Name = (rd.IsDBNull(8) ? "" : rd.GetString(8));
                    settings.Levy2Name = (rd.IsDBNull(9) ? "" : rd.GetString(9));
                    settings.ReservationText1 = (rd.IsDBNull(10) ? "" : rd.GetString(10));
                    settings.ReservationText2 = (rd.IsDBNull(11) ? "" : rd.GetString(11));
                    settings.ReservationText3 = (rd.IsDBNull(12) ? "" : rd.GetString(12));
                    settings.ReservationText4 = (rd.IsDBNull(13) ? "" : rd.GetString(13));
                    settings.UseTax = rd.GetBoolean(14);
                    settings.VATRegNo = (rd.IsDBNull(15) ? "" : rd.GetString(15));
                    settings.IsWhiteLabel = rd.GetBoolean(16);
                    settings.VenueName = (rd.IsDBNull(17) ? "" : rd.GetString(17));
                    settings.CompanyInvoiceName = (rd.IsDBNull(18) ? "" : rd.GetString(18));
                    // GetFloat reads a single-precision value, which is widened to double for
                    // TaxPercentage. A NULL column gives 0.
                    settings.TaxPercentage = (rd.IsDBNull(19) ? 0.0f : rd.GetFloat(19));
                    settings.VenueId = SdlDB.SQLGetId(rd, 20);
                }
                // The reader is closed before its connection. On the exception path only the
                // connection is closed.
                rd.Close();
                con.Close();
            }
            catch (Exception ex)
            {
                con.Close();
                SdlDB.WriteLog(ex, venueId, SdlDB.LogType.System);
                throw new Exception("SdlGlobalSettings : Error loading Settings...", ex);
            }
            return settings;
        }

        #endregion
    }
}
