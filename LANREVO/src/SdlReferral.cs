/*
 * Holds one referral row (its id, name, channel and venue) in memory and moves it to and from the
 * SdReferrals table. Load fills an instance from the row with a given id, and Save inserts or
 * updates depending on whether the id is positive. Delete removes a row by id, and LoadAll builds
 * an array of instances filtered by channel, venue and name prefix. Each database method opens its
 * own connection from SdlDB; on any exception it closes that connection, writes a log entry
 * through SdlDB and rethrows the error wrapped in a new Exception.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// A referral source belonging to a channel and venue.
    /// </summary>
    [Serializable()]
    public class SdlReferral
    {
        #region "Private variables"
        
        /// <summary>
        /// -1 marks an instance with no stored row; Save treats any id of zero or below as new and
        /// inserts it.
        /// </summary>
        private int mReferralID = -1;
        private string mName = "";
        private int mChannelID = -1;
        private int mVenueID = -1;

        #endregion

        #region "Properties"

        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }

        public int ReferralID
        {
            get { return mReferralID; }
            set { mReferralID = value; }
        }
        
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }

        #endregion

        #region "Class Methods"

        /// <summary>
        /// Initialises all variables
        /// </summary>
        public SdlReferral()
        {
            initNew();
        }

        /// <summary>
        /// Initialises all variables
        /// </summary>
        private void initNew()
        {
            mReferralID = -1;
            mName = "";
            mChannelID = -1;
            mVenueID = -1;
        }

        /// <summary>
        /// Returns a string value as the output for this class
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return mName;
        }

        /// <summary>
        /// Loads the referral for specified ID into the class
        /// returns true if succesful, false otherwise.
        /// </summary>
        /// <returns></returns>
        public bool Load(int pReferralID)
        {
            // Resetting first means a missing row or a non-positive id leaves the instance at its
            // defaults (id -1, empty name) instead of keeping values from an earlier load.
            initNew();

            //check if id exists and make query
            if (pReferralID <= 0) return false;

            //declare SQl classes
            SqlDataReader reader;
            SqlConnection lConnection = SdlDB.newConnection();

            //assume fail
            bool bRetVal = false;

            try
            {
                SqlCommand lQuery = new SqlCommand("SELECT ReferralID,Name,ChannelID,VenueID FROM SdReferrals " +
                                                    "WHERE ReferralID=" + pReferralID.ToString(), lConnection);
                lConnection.Open();
                
                //bind a reader to the SQl query
                reader = lQuery.ExecuteReader();
                //try to populate the instance var with data
                if (reader.Read())
                {
                    //if some data therein, return success
                    bRetVal = true;
                    // Column indexes 0 to 3 follow the order of the SELECT list, so changing the
                    // query's columns means changing these reads as well.
                    mReferralID = SdlDB.SQLGetId(reader, 0);
                    mName = SdlDB.SQLGetString(reader, 1);
                    mChannelID = SdlDB.SQLGetId(reader, 2);
                    mVenueID = SdlDB.SQLGetId(reader, 3);
                }
                //close the SQL connection 
                reader.Close();
                lConnection.Close();
            }
            catch (Exception e)
            {
                //failure writes log file
                lConnection.Close();
                // The venue logged is whatever had been read before the failure, or -1 if no row
                // was read.
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdReferrals : Error in Referrals table, could not load Referral (" + pReferralID.ToString() + ")'s details...", e);
            }

            //as long as we get one record from the query we can return true
            //otherwise it fails and returns false.
            return bRetVal;
        }

        /// <summary>
        /// Saves current data to the database
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            string q;
            bool bNew = false;
            SqlCommand lQuery;
            SqlConnection connection = SdlDB.newConnection();

            try
            {
                // For example, a new SdlReferral with id -1 takes the INSERT branch, while one
                // loaded with id 42 takes the UPDATE branch.
                if (mReferralID <= 0)
                {
                    bNew = true;
                    q = "INSERT INTO SdReferrals (Name,VenueID,ChannelID) "
                        + "OUTPUT inserted.ReferralID VALUES "
                        + "(@Name,@VenueID,@ChannelID)";
                }
                else
                {
                    // The row must match both the channel and the id, so the channel itself is
                    // never changed here; if no row matches, nothing is updated and Save still
                    // returns true.
                    q = "UPDATE SdReferrals SET Name=@Name, VenueID=@VenueID WHERE "
                        + "ChannelID=@ChannelID AND ReferralID=@ReferralID";
                }

                connection.Open();

                lQuery = new SqlCommand(q, connection);
                // All four parameters are added for either statement; the INSERT text does not use
                // @ReferralID.
                lQuery.Parameters.Add("@Name", System.Data.SqlDbType.VarChar).Value = SdlDB.setStringPar(mName, false);
                lQuery.Parameters.Add("@VenueID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mVenueID);
                lQuery.Parameters.Add("@ChannelID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mChannelID);
                lQuery.Parameters.Add("@ReferralID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(this.mReferralID);

                if (bNew)
                {
                    // The OUTPUT clause returns the new identity as a single value, which becomes
                    // this instance's id so that a later Save updates the row instead of inserting
                    // it again.
                    mReferralID = (int)lQuery.ExecuteScalar();
                }
                else
                {
                    lQuery.ExecuteNonQuery();
                }

                // close the SQL connection
                SdlDB.Connection.Close();
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                SdlDB.WriteLog(e, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdReferrals ID " + mReferralID.ToString(), e);
            }

            // True is returned on every path that does not throw, so callers see failures only as
            // exceptions.
            return true;
        }

        /// <summary>
        /// Deletes specified Referral record from the database
        /// </summary>
        /// <returns></returns>
        static public bool Delete(int pReferralID)
        {
            SqlConnection lConnection = SdlDB.newConnection();

            try
            {
                //check that an ID was supplied
                if (pReferralID <= 0)
                {
                    //if not then exit, nothing to delete!
                    return false;
                }
                string q = "DELETE FROM SdReferrals WHERE ReferralID = " + pReferralID.ToString();
                lConnection.Open();

                SqlCommand lQuery = new SqlCommand(q, lConnection);
                // The number of affected rows is not checked, so a positive id with no matching
                // row still returns true.
                lQuery.ExecuteNonQuery();

                // close the SQL connection
                lConnection.Close();
            }
            catch (Exception e)
            {
                //log all errors
                lConnection.Close();
                // A static delete has no instance venue, so -1 is logged in its place.
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("Error deleting Referral \n", e);
            }

            return true;
        }

        static public SdlReferral[] LoadAll(int pChannelID)
        {
            // A venue of -1 and an empty name leave only the channel filter, which applies when
            // the channel is positive.
            return LoadAll(pChannelID, -1, "");
        }
        static public SdlReferral[] LoadAll(int pChannelID, int pVenueID, string name = "")
        {
            int c = 0;
            int count = 0;
            SdlReferral[] l = null;
            SqlDataReader reader;
            SqlConnection connection = SdlDB.newConnection();

            try
            {
                // "1=1" lets every optional filter be appended with a leading AND. The venue
                // filter applies only when the channel is also positive; for example, channel 0
                // with venue 5 adds no venue filter at all.
                string w = " WHERE 1=1";
                if (pVenueID > 0 && pChannelID > 0)
                {
                    w += " AND VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                }
                else if (pChannelID > 0)
                {
                    w += " AND ChannelID=" + pChannelID.ToString();
                }
                // Single quotes are doubled and % is appended to match names that start with the
                // text; for example, O'Br becomes LIKE 'O''Br%'.
                w += string.IsNullOrEmpty(name) ? "" : " AND Name LIKE '" + name.Replace("'", "''") + "%'";

                // The count uses the same WHERE clause and runs before the select so that the
                // array can be sized in advance.
                count = SdlDB.countRows("SdReferrals", w, connection);

                // When no rows match, the method returns null rather than an empty array.
                if (count > 0)
                {
                    l = new SdlReferral[count];

                    string q = "SELECT ReferralID,Name,ChannelID,VenueID FROM SdReferrals" + w + " ORDER BY Name";

                    connection.Open();

                    SqlCommand lQuery = new SqlCommand(q, connection);

                    reader = lQuery.ExecuteReader();

                    c = 0;
                    while (reader.Read())
                    {
                        // This stops at the array size if rows were added between the count and
                        // the select. If rows were removed in that gap, the trailing elements stay
                        // null.
                        if (c >= count)
                        {
                            break; 
                        }

                        l[c] = new SdlReferral();
                        l[c].ReferralID = SdlDB.SQLGetId(reader, 0);
                        l[c].Name = SdlDB.SQLGetString(reader, 1);
                        l[c].ChannelID = SdlDB.SQLGetId(reader, 2);
                        l[c].VenueID = SdlDB.SQLGetId(reader, 3);
                        c++;
                    }

                    // close the SQL connection
                    reader.Close();
                    connection.Close();
                }
            }
            catch (Exception e)
            {
                connection.Close();
                SdlDB.WriteLog(e, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdReferrals : Error in Referrals table, could not load Referrals...", e);
            }
            return l;
        }
        #endregion
    }
}
