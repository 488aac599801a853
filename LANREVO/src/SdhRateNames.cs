/*
 * Reads rate-name rows from SdRateNames, and rate links from SxChannelRates, through static
 * methods that each get their own connection from SdlDB.newConnection, run one query built from
 * the arguments and close it again. No state is kept between calls, so the methods can be called
 * in any order. LoadAll and LoadAllSxChannelRates map the same fourteen columns, in the same
 * order, into SdhRateName objects; the other methods return one value or a list of strings. Each
 * failure is logged through SdlDB.WriteLog with the venue ID and rethrown wrapped in a new
 * Exception, so the database error is its InnerException.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace LANREVO
{
    public class SdhRateNames
    {        
        /// <summary>
        /// Returns the rate names of a venue or, when no venue is given, those tied to a channel.
        /// The venue wins: with pVenueID=4 and pChannelID=9 the channel is ignored. Returns null
        /// only when both IDs are zero or negative, and an empty array when the query finds no
        /// rows.
        /// </summary>
        public static SdhRateName[] LoadAll(int pVenueID, int pChannelID)
        {
            if (pVenueID <= 0 && pChannelID <= 0)
                return null;
            
            List<SdhRateName> aRates = new List<SdhRateName>();
            SdhRateName aRate = new SdhRateName();
            
            string SQLstr = "SELECT RateNameID,VenueID,Name,IsActive,IsPackage,IsInternet,HasChanged,Description,WebGUIDno,IsMonthRate,ConfOnlyRate,ChannelID,Row_RateNameID,IsPackageInclusive FROM SdRateNames";
            // With pVenueID=0 and pChannelID=7 the filter becomes RateNameID IN (rates linked to
            // channel 7 in SxChannelRates) OR ChannelID=7. A rate is found either through the link
            // table or through its own ChannelID column.
            if (pVenueID > 0)
                SQLstr += " WHERE VenueID=" + pVenueID.ToString();
            else
                SQLstr += " WHERE ((RateNameID IN (SELECT RateNameID FROM SxChannelRates X (NOLOCK) WHERE X.ChannelID=" + pChannelID.ToString() + ")) OR (ChannelID=" + pChannelID.ToString() + "))";
            SQLstr += " ORDER BY Name";

            SqlConnection myConnection = SdlDB.newConnection();
            try
            {
                SqlCommand aCommand = new SqlCommand(SQLstr, myConnection);
                myConnection.Open();
                SqlDataReader myReader = aCommand.ExecuteReader();
                while (myReader.Read())
                {
                    // A new object is needed for each row; reusing one instance would fill the
                    // list with references to the last row.
                    aRate = new SdhRateName();
                    aRate.RateNameID = SdlDB.SQLGetId(myReader,0);
                    aRate.VenueID = SdlDB.SQLGetId(myReader,1);
                    aRate.Name = SdlDB.SQLGetString(myReader,2);                    
                    // NULL flag columns are read as false, so a missing value does not throw here.
                    aRate.IsActive = (!myReader.IsDBNull(3) && myReader.GetBoolean(3));
                    aRate.IsPackage = (!myReader.IsDBNull(4) && myReader.GetBoolean(4));
                    aRate.IsInternet = (!myReader.IsDBNull(5) && myReader.GetBoolean(5));
                    aRate.HasChanged = (!myReader.IsDBNull(6) && myReader.GetBoolean(6));
                    aRate.Description = SdlDB.SQLGetString(myReader,7);
                    // A NULL WebGUIDno becomes Guid.Empty instead of throwing.
                    aRate.WebGUID = (!myReader.IsDBNull(8) ? myReader.GetGuid(8) : Guid.Empty);
                    aRate.IsMonthRate = (!myReader.IsDBNull(9) && myReader.GetBoolean(9));
                    aRate.ConfOnlyRate = (!myReader.IsDBNull(10) && myReader.GetBoolean(10));
                    aRate.ChannelID = SdlDB.SQLGetId(myReader,11);
                    aRate.Row_RateNameID = SdlDB.SQLGetId(myReader,12);
                    // Column 13 is read through SdlDB.SQLGetBoolean, while LoadAllSxChannelRates
                    // reads it with an inline NULL check. Every index here must follow the order
                    // of the SELECT list above.
                    aRate.IsPackageInclusive = SdlDB.SQLGetBoolean(myReader,13);
                    aRates.Add(aRate);
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                // The connection is closed before logging, so it is not left open when the wrapped
                // exception leaves the method.
                myConnection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the Rate Names!", ex);
            }
            
            return aRates.ToArray();
        }

        /// <summary>
        /// Matches on both RateNameID and VenueID, so a rate ID that belongs to another venue
        /// yields an empty string. An ID of zero or less returns an empty string without querying,
        /// and so does a missing row.
        /// </summary>
        public static string GetRateName(int pVenueID, int pRateNameID)
        {
            if (pVenueID <= 0 || pRateNameID <= 0)
                return string.Empty;

            SqlConnection myConnection = SdlDB.newConnection();
            string rateName = string.Empty;
            try
            {
                SqlCommand aCommand = new SqlCommand("SELECT Name FROM SdRateNames WHERE RateNameID=" + pRateNameID.ToString() + " AND VenueID=" + pVenueID.ToString(), myConnection);
                myConnection.Open();
                SqlDataReader myReader = aCommand.ExecuteReader();
                if (myReader.Read())
                    rateName = SdlDB.SQLGetString(myReader, 0);
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Rate Name.", ex);
            }
            return rateName;
        }

        /// <summary>
        /// Returns the Description of the rate that matches venue, channel and rate ID together.
        /// The guard does not check pChannelID, so with pChannelID=0 only rows whose ChannelID is 0
        /// can match. No matching row gives an empty string.
        /// </summary>
        public static string GetRateDescription(int pVenueID, int pChannelID, int pRateNameID)
        {
            if (pVenueID <= 0 || pRateNameID <= 0)
                return string.Empty;

            string description = "";
            string SQLstr = string.Format("SELECT Description FROM SdRateNames WHERE VenueID = {0} AND ChannelID = {1} AND RateNameID = {2}", pVenueID, pChannelID, pRateNameID);
            try
            {
                // The using blocks dispose the command and connection even when the query throws,
                // so the catch only logs and wraps.
                using(SqlConnection myConnection = SdlDB.newConnection())
                using(SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    myConnection.Open();
                    SqlDataReader myReader = aCommand.ExecuteReader();
                    if (myReader.Read())
                        description = SdlDB.SQLGetString(myReader, 0);
                    myReader.Close();
                    myConnection.Close();
                    myReader = null;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not get Rate Description.", ex);
            }
            return description;
        }

        /// <summary>
        /// Returns the names of the venue's channels whose OwnWebsiteChannel flag equals
        /// pOwnWebsite and whose name occurs anywhere inside pRateChannels. This is a substring
        /// test: with pRateChannels "Web,Phone", channels named Web and Phone both match, and so
        /// would any channel whose name is a part of that text. A venue ID of zero or less returns
        /// an empty list, never null.
        /// </summary>
        public static List<string> GetRatesLinkedToChannel(bool pOwnWebsite, int pVenueID, string pRateChannels)
        {
            List<string> channelsConfigured = new List<string>();
            if (pVenueID <= 0)
                return channelsConfigured;
            try
            {
                string SQLstr = " SELECT SdChannels.Name" +
                                " FROM  SdChannels WITH (NOLOCK)" +
                                " JOIN SdVenueChannels WITH (NOLOCK) ON SdVenueChannels.ChannelID = SdChannels.ChannelID" +
                                " WHERE SdVenueChannels.VenueID = " + pVenueID.ToString() +
                                " AND @RateChannels LIKE '%' + SdChannels.Name + '%'"  +
                                " AND SdChannels.OwnWebsiteChannel = " + (pOwnWebsite ? SdlDB.SQLBoolean(true) : SdlDB.SQLBoolean(false));
                using(SqlConnection myConnection = SdlDB.newConnection())
                using(SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    // AddWithValue with a null value would leave the parameter unsupplied, so null
                    // is sent as an empty string instead. That empty string matches only channels
                    // with an empty name.
                    aCommand.Parameters.AddWithValue("@RateChannels", pRateChannels ?? string.Empty);
                    myConnection.Open();
                    SqlDataReader myReader = aCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        channelsConfigured.Add(SdlDB.SQLGetString(myReader, 0));
                    }
                    myReader.Close();
                    myReader = null;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not GetRatesLinkedToChannel.", ex);
            }

            return channelsConfigured;
        }

        /// <summary>
        /// Reports whether at least one row has this rate and venue ID. The guard uses &amp;&amp;,
        /// so it returns false without a query only when both IDs are zero or negative. With
        /// pVenueID=5 and pRateNameID=0 the query still runs and looks for RateNameID=0.
        /// </summary>
        public static bool RateNameExists(int pVenueID, int pRateNameID)
        {
            if (pVenueID <= 0 && pRateNameID <= 0)
                return false;

            SqlConnection myConnection = SdlDB.newConnection();
            bool bExists = false;
            try
            {
                SqlCommand aCommand = new SqlCommand("SELECT COUNT(*) FROM SdRateNames WHERE RateNameID=" + pRateNameID.ToString() + " AND VenueID=" + pVenueID.ToString(), myConnection);
                myConnection.Open();
                SqlDataReader myReader = aCommand.ExecuteReader();
                if (myReader.Read())
                    bExists = SdlDB.SQLGetId(myReader, 0) > 0;
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                myConnection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could check if Rate Name Exists!", ex);
            }
            return bExists;
        }

        /// <summary>
        /// Reads the IsPackageInclusive flag of one rate of one venue; a missing row leaves the
        /// result false. As in RateNameExists, the query is skipped only when both IDs are zero or
        /// negative.
        /// </summary>
        public static bool IsPackageInclusive(int pVenueID, int pRateNameID)
        {
            if (pVenueID <= 0 && pRateNameID <= 0)
                return false;

            bool bIsPackageInclusive = false;
            try
            {
                string SQLstr = "SELECT IsPackageInclusive FROM SdRateNames WHERE RateNameID=" + pRateNameID.ToString() + " AND VenueID=" + pVenueID.ToString();
                using (SqlConnection myConnection = SdlDB.newConnection())
                using (SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    myConnection.Open();
                    using (SqlDataReader myReader = aCommand.ExecuteReader())
                    {
                        if (myReader.Read())
                            bIsPackageInclusive = SdlDB.SQLGetBoolean(myReader, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could check if Rate Name Exists!", ex);
            }

            return bIsPackageInclusive;
        }

        /// <summary>
        /// Lists the rates linked to one channel of one venue, returned as a List. Returns null
        /// when both IDs are zero or negative. Otherwise the query runs even if only one ID is
        /// positive: pVenueID=0 and pChannelID=3 filter on VenueID=0 AND ChannelID=3.
        /// </summary>
        public static List<SdhRateName> LoadAllSxChannelRates(int pVenueID, int pChannelID)
        {
            if (pVenueID <= 0 && pChannelID <= 0)
                return null;
            
            List<SdhRateName> aRates = new List<SdhRateName>();

            // The inner join keeps only link rows whose rate also exists in SdRateNames for the
            // same venue. Name comes from SxChannelRates.RateName, not SdRateNames.Name, and the
            // rows are ordered by it. The other columns come from SdRateNames in the order LoadAll
            // reads them.
            string SQLstr = " SELECT SxChannelRates.RateNameID, SxChannelRates.VenueID, SxChannelRates.RateName, SdRateNames.IsActive, SdRateNames.IsPackage, SdrateNames.IsInternet, SdRateNames.HasChanged, SdRateNames.Description, SdRateNames.WebGUIDno, SdRateNames.IsMonthRate, SdRateNames.ConfOnlyRate, SdRateNames.ChannelID, SdRateNames.Row_RateNameID, SdRateNames.IsPackageInclusive" +
                            " FROM  SxChannelRates WITH (NOLOCK)" +
                            " JOIN  SdRateNames WITH (NOLOCK) ON SdRateNames.RateNameID = SxChannelRates.RateNameID AND SdRateNames.VenueID = " + pVenueID.ToString() +
                            " WHERE SxChannelRates.VenueID = " + pVenueID.ToString() + " AND SxChannelRates.ChannelID = " + pChannelID.ToString() + 
                            " ORDER BY SxChannelRates.RateName";
            try
            {
                using (SqlConnection myConnection = SdlDB.newConnection())
                using (SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    myConnection.Open();
                    SqlDataReader myReader = aCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        // Column 13 is checked for NULL inline here, so NULL gives false.
                        aRates.Add(new SdhRateName()
                        {
                            RateNameID = SdlDB.SQLGetId(myReader, 0),
                            VenueID = SdlDB.SQLGetId(myReader, 1),
                            Name = SdlDB.SQLGetString(myReader, 2),
                            IsActive = (!myReader.IsDBNull(3) && myReader.GetBoolean(3)),
                            IsPackage = (!myReader.IsDBNull(4) && myReader.GetBoolean(4)),
                            IsInternet = (!myReader.IsDBNull(5) && myReader.GetBoolean(5)),
                            HasChanged = (!myReader.IsDBNull(6) && myReader.GetBoolean(6)),
                            Description = SdlDB.SQLGetString(myReader, 7),
                            WebGUID = (!myReader.IsDBNull(8) ? myReader.GetGuid(8) : Guid.Empty),
                            IsMonthRate = (!myReader.IsDBNull(9) && myReader.GetBoolean(9)),
                            ConfOnlyRate = (!myReader.IsDBNull(10) && myReader.GetBoolean(10)),
                            ChannelID = SdlDB.SQLGetId(myReader, 11),
                            Row_RateNameID = SdlDB.SQLGetId(myReader, 12),
                            IsPackageInclusive = (!myReader.IsDBNull(13) && myReader.GetBoolean(13))
                        });
                    }

                    myConnection.Close();
                    myReader.Close();
                    myReader = null;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the SxChannelRates.", ex);
            }

            return aRates;
        }


        /// <summary>
        /// Returns the linked RateNameIDs as strings, ordered by the linked rate name, without a
        /// join to SdRateNames. When both IDs are zero or negative it returns an empty list rather
        /// than null.
        /// </summary>
        public static List<string> LoadAllSxRateNameIDs(int pVenueID, int pChannelID)
        {
            List<string> aRateNames = new List<string>();
            if (pVenueID <= 0 && pChannelID <= 0)
                return aRateNames;
            try
            {
                string SQLstr = " SELECT SxChannelRates.RateNameID " +
                                " FROM  SxChannelRates WITH (NOLOCK) " +
                                " WHERE SxChannelRates.VenueID = " + pVenueID.ToString() + " AND SxChannelRates.ChannelID = " + pChannelID.ToString() +
                                " ORDER BY SxChannelRates.RateName";
                using (SqlConnection myConnection = SdlDB.newConnection())
                using (SqlCommand aCommand = new SqlCommand(SQLstr, myConnection))
                {
                    myConnection.Open();
                    SqlDataReader myReader = aCommand.ExecuteReader();
                    while (myReader.Read())
                        aRateNames.Add(SdlDB.SQLGetId(myReader, 0).ToString());

                    myReader.Close();
                    myReader = null;
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the SXChannelRateNameIDs.", ex);
            }

            return aRateNames;
        }
    }    
}
