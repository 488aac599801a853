/*
 * Agents who can log in and book are held in memory here and stored as rows of the SdAgents table.
 * The id constructor and Load fill one agent from its row. Save inserts the agent when Row_AgentID
 * is not positive and updates that row otherwise, and the new identity is written back so the next
 * Save updates the same row. LoadAll gathers agents by channel or by venue, and GetAgentLogin
 * searches those lists for an active agent whose user name and password match. Database errors are
 * logged through SdlDB.WriteLog and rethrown wrapped in a new Exception, so callers see exceptions
 * rather than false results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
namespace LANREVO
{
    /// <summary>
    ///	This defines each guest user who can make bookings using the web reservation engine.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class SdlAgent
    {
        /// <summary>
        /// Set to -1 by initialise and replaced by the row id on Load or on an inserting Save; any
        /// value &lt;= 0 makes Save insert a new row.
        /// </summary>
        private int mRow_AgentID;
        private string mName;
        private string mUserName;
        private string mPassword;
        /// <summary>
        /// Read with GetFloat in Load and LoadAll, so the column is read as a SQL real, and NULL
        /// becomes 0.
        /// </summary>
        private float mCommisionPerc;
        private float mDepositPerc;
        /// <summary>
        /// Set to -1 by initialise and passed through SQLSetIdParm on Save, like the other ids.
        /// </summary>
        private int mRateNameID;
        private string mAccountName;
        private string mAccountContact;
        /// <summary>
        /// Set to true by initialise; GetAgentLogin skips any agent where this is false, whatever
        /// the credentials.
        /// </summary>
        private bool mIsActive;
        /// <summary>
        /// Save refuses to write unless both this and mChannelID are positive.
        /// </summary>
        private int mVenueID;
        private int mChannelID;

        public int Row_AgentID
        {
            get { return mRow_AgentID; }
            set { mRow_AgentID = value; }
        }
        /// <summary>
        /// Agent's name.
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        /// <summary>
        /// Also their login name.
        /// </summary>
        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }
        /// <summary>
        /// Also their login password.
        /// </summary>
        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }
        /// <summary>
        /// Percentage of payable total, which goes into the OutstandingCommission table. Users can pay room later, when it is due to them.
        /// </summary>
        public float CommisionPerc
        {
            get { return mCommisionPerc; }
            set { mCommisionPerc = value; }
        }

        /// <summary>
        /// Percentage of payable total, which is to be paid by the agent at time of booking. 
        /// </summary>
        public float DepositPerc
        {
            get { return mDepositPerc; }
            set { mDepositPerc = value; }
        }

        /// <summary>
        /// ID from SdlRateTypes, which is the rate code used by this agent.
        /// </summary>
        public int RateNameID
        {
            get { return mRateNameID; }
            set { mRateNameID = value; }
        }
        /// <summary>
        /// If account is a payment account, the name of the company can be entered here.
        /// </summary>
        public string AccountName
        {
            get { return mAccountName; }
            set { mAccountName = value; }
        }
        /// <summary>
        /// If name of the account contact is entered here.
        /// </summary>
        public string AccountContact
        {
            get { return mAccountContact; }
            set { mAccountContact = value; }
        }
        /// <summary>
        /// Can be activated/deselected in the system to ensure expired contacts cannot login.
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        public int ChannelID
        {
            get { return mChannelID; }
            set { mChannelID = value; }
        }
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        /// <summary>
        /// Create a New Agent.
        /// </summary>
        public SdlAgent()
        {
            // Leaves the defaults from initialise: every id is -1, so a first Save inserts.
            initialise();
        }
        /// <summary>
        /// Create a New Agent.
        /// </summary>
        /// <param name="pAgentID"></param>
        public SdlAgent( int pAgentID)
        {
            // initialise runs first, so when no row matches, the agent keeps its defaults and
            // Row_AgentID stays -1. The bool result of Load is ignored, and that -1 is the only
            // sign that nothing was loaded.
            initialise();
            if( pAgentID > 0)
                Load(pAgentID);
        }
        /// <summary>
        /// Puts -1 in every id, empty strings in the text fields, 0 in both percentages and true in
        /// IsActive.
        /// </summary>
        private void initialise()
        {
            mRow_AgentID = -1;
            mName = "";
            mUserName = "";
            mPassword = "";
            mCommisionPerc = 0;
            mDepositPerc = 0;
            mRateNameID = -1;
            mAccountName = "";
            mAccountContact = "";
            mIsActive = true;
            mChannelID = -1;
            mVenueID = -1;
        }
        /// <summary>
        /// Load the object with values, if there is anything in the table.
        /// </summary>
        /// <param name="pAgentID"></param>
        /// <returns></returns>
        public bool Load( int pAgentID)
        {
            // Ids <= 0 return false without opening a connection.
            if(pAgentID <= 0)
                return false;
            bool bOK = false;
            StringBuilder sb = new StringBuilder();
            try
            {
                // The reader ordinals below follow this column order, not the field order: VenueID
                // is 7, ChannelID 8 and DepositPerc 9. Adding or moving a column here means
                // renumbering each SQLGet call in Load and LoadAll.
                sb.AppendLine( " SELECT");
                sb.AppendLine( " Row_AgentID");
                sb.AppendLine( ",Name");
                sb.AppendLine( ",UserName");
                sb.AppendLine( ",Password");
                sb.AppendLine( ",CommisionPerc");
                sb.AppendLine( ",RateNameID");
                sb.AppendLine( ",AccountName");
                sb.AppendLine(",VenueID");
                sb.AppendLine(",ChannelID");
                sb.AppendLine( ",DepositPerc");
                sb.AppendLine( ",AccountContact");
                sb.AppendLine( ",IsActive");
                sb.AppendLine( " FROM SdAgents (NOLOCK) WHERE Row_AgentID=" + pAgentID.ToString());
                using(SqlConnection conn = SdlDB.newConnection())
                {
                    using(SqlCommand comm = new SqlCommand(sb.ToString(), conn))
                    {
                        conn.Open();
                        using(SqlDataReader dr = comm.ExecuteReader())
                        {
                            // Only the first row is read. When none comes back, bOK stays false
                            // and every field keeps the value it had before the call.
                            if(dr.Read())
                            {
                                bOK = true;
                                mRow_AgentID = SdlDB.SQLGetId(dr, 0);
                                mName = SdlDB.SQLGetString(dr,1);
                                mUserName = SdlDB.SQLGetString(dr, 2);
                                mPassword = SdlDB.SQLGetString(dr, 3);
                                // NULL becomes 0; a non-NULL value goes through GetFloat.
                                mCommisionPerc = dr.IsDBNull(4) ? 0 : dr.GetFloat(4);
                                mRateNameID = SdlDB.SQLGetId(dr, 5);
                                mAccountName = SdlDB.SQLGetString(dr, 6);
                                mVenueID = SdlDB.SQLGetId(dr, 7);
                                mChannelID = SdlDB.SQLGetId(dr,8);
                                mDepositPerc = dr.IsDBNull(9) ? 0 : dr.GetFloat(9);
                                mAccountContact = SdlDB.SQLGetString(dr, 10);
                                mIsActive = SdlDB.SQLGetBoolean(dr, 11);
                            }
                            dr.Close();
                        }
                        conn.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                // Logs against the current mVenueID, which is still -1 on a freshly constructed
                // agent, then wraps the error so the caller gets an exception instead of false.
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdAgents : Error in Agents table, could not load Agent (" +
                    pAgentID.ToString() + ")'s details...",ex);
            }

            return bOK;
        }
        /// <summary>
        /// If Row_AgentID <= 0 then it's a new entry, otherwise just save all the details.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // A false return here means nothing was written. For example, an agent with VenueID 3
            // and ChannelID -1 returns false without any query.
            if (this.mVenueID <= 0 || this.mChannelID <= 0)
            {
                return false;
            }
            StringBuilder sb = new StringBuilder();
            try
            {
                // The same test chooses how the command runs further down, so the SQL text and the
                // execute call always agree.
                if( mRow_AgentID <= 0)
                {
                    //new entry..
                    sb.AppendLine( "INSERT INTO SdAgents (");
                    sb.AppendLine( " Name");
                    sb.AppendLine( ",UserName");
                    sb.AppendLine( ",Password");
                    sb.AppendLine( ",CommisionPerc");
                    sb.AppendLine( ",RateNameID");
                    sb.AppendLine( ",AccountName");
                    sb.AppendLine(",VenueID");
                    sb.AppendLine(",ChannelID");
                    sb.AppendLine( ",DepositPerc");
                    sb.AppendLine( ",AccountContact");
                    sb.AppendLine( ",IsActive");
                    // OUTPUT returns the new Row_AgentID as a one-column result, which
                    // ExecuteScalar reads below.
                    sb.AppendLine( ") OUTPUT inserted.Row_AgentID VALUES ");
                    sb.AppendLine( "(");
                    sb.AppendLine( " @Name");
                    sb.AppendLine( ",@UserName");
                    sb.AppendLine( ",@Password");
                    sb.AppendLine( ",@CommisionPerc");
                    sb.AppendLine( ",@RateNameID");
                    sb.AppendLine( ",@AccountName");
                    sb.AppendLine(",@VenueID");
                    sb.AppendLine(",@ChannelID");
                    sb.AppendLine( ",@DepositPerc");
                    sb.AppendLine( ",@AccountContact");
                    sb.AppendLine( ",@IsActive");
                    sb.AppendLine( ")");
                }
                else
                {
                    //existing entry..
                    sb.AppendLine( "UPDATE SdAgents SET ");
                    sb.AppendLine( " Name=@Name");
                    sb.AppendLine( ",UserName=@UserName");
                    sb.AppendLine( ",Password=@Password");
                    sb.AppendLine( ",CommisionPerc=@CommisionPerc");
                    sb.AppendLine( ",RateNameID=@RateNameID");
                    sb.AppendLine( ",AccountName=@AccountName");
                    sb.AppendLine(",VenueID=@VenueID");
                    sb.AppendLine(",ChannelID=@ChannelID");
                    sb.AppendLine( ",DepositPerc=@DepositPerc");
                    sb.AppendLine( ",AccountContact=@AccountContact");
                    sb.AppendLine( ",IsActive=@IsActive");
                    // The update keys only on Row_AgentID. VenueID and ChannelID are among the
                    // columns being set, so an update can move an agent to another venue or
                    // channel.
                    sb.AppendLine("WHERE Row_AgentID=@Row_AgentID");
                }
                using(SqlConnection conn = SdlDB.newConnection())
                {
                    using(SqlCommand comm = new SqlCommand( sb.ToString(), conn))
                    {
                        // Every parameter is added in both branches; only the UPDATE text refers
                        // to @Row_AgentID.
                        comm.Parameters.Add("@Row_AgentID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_AgentID);
                        // Each string parameter goes through setStringPar with false, while
                        // SdlAllocation passes true.
                        comm.Parameters.Add("@Name", SqlDbType.VarChar).Value = SdlDB.setStringPar(mName, false);
                        comm.Parameters.Add("@UserName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mUserName, false);
                        comm.Parameters.Add("@Password", SqlDbType.VarChar).Value = SdlDB.setStringPar(mPassword, false);
                        // The percentages are sent as SqlDbType.Real without conversion, which
                        // matches the GetFloat reads in Load.
                        comm.Parameters.Add("@CommisionPerc", SqlDbType.Real).Value = mCommisionPerc;
                        comm.Parameters.Add("@RateNameID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRateNameID);
                        comm.Parameters.Add("@AccountName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAccountName, false);
                        comm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                        comm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                        comm.Parameters.Add("@DepositPerc", SqlDbType.Real).Value = mDepositPerc;
                        comm.Parameters.Add("@AccountContact", SqlDbType.VarChar).Value = SdlDB.setStringPar(mAccountContact, false);
                        comm.Parameters.Add("@IsActive", SqlDbType.Bit).Value = mIsActive;
                        conn.Open();
                        // On insert, the scalar from OUTPUT is cast to int and stored, so later
                        // Saves on the same object update that row. A result that is not an int
                        // makes the cast throw, and the catch below wraps it.
                        if (this.mRow_AgentID <= 0)
                        {
                            this.mRow_AgentID = (int)comm.ExecuteScalar();
                        }
                        else
                        {
                            comm.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // On a failed insert, the message still shows the old id (-1 or 0).
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdAgents ID " + mRow_AgentID.ToString(), ex);
            }

            // Reached only on success; every database failure throws instead.
            return true;
        }
        /// <summary>
        /// Returns array of all Agents, or empty array if there are none.
        /// </summary>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static List<SdlAgent> LoadAll( int pVenueID, int pChannelID)
        {
            // Always returns a list, possibly empty, and never null.
            List<SdlAgent> aryAgents = new List<SdlAgent>();
            // Both ids must be non-positive to skip the query. For example, LoadAll(5, -1) still
            // queries by venue 5.
            if (pChannelID <= 0 && pVenueID <= 0)
            {
                return aryAgents;
            }
            StringBuilder sb = new StringBuilder();
            try
            {
                // When ShowMultipleVenues is false for this channel, the channel id becomes -1 and
                // the query falls through to the venue filter below.
                if (!SdlChannels.ShowMultipleVenues(pChannelID))
                {
                    pChannelID = -1;
                }
                sb.AppendLine( " SELECT");
                sb.AppendLine( " Row_AgentID");
                sb.AppendLine( ",Name");
                sb.AppendLine( ",UserName");
                sb.AppendLine( ",Password");
                sb.AppendLine( ",CommisionPerc");
                sb.AppendLine( ",RateNameID");
                sb.AppendLine( ",AccountName");
                sb.AppendLine(",VenueID");
                sb.AppendLine(",ChannelID");
                sb.AppendLine( ",DepositPerc");
                sb.AppendLine( ",AccountContact");
                sb.AppendLine( ",IsActive");
                sb.AppendLine( " FROM SdAgents (NOLOCK)");
                // Matches agents on the channel itself, and also agents on the
                // CompanySourceChannelID recorded in that channel's SdChannels row, when one is
                // set.
                if (pChannelID > 0)
                {
                    sb.AppendLine(" WHERE (ChannelID = @ChannelID)");
                    sb.AppendLine(" OR (ChannelID IN (SELECT C.CompanySourceChannelID FROM SdChannels C WHERE C.CompanySourceChannelID IS NOT NULL AND C.ChannelID = @ChannelID))");
                }
                else
                {
                    sb.AppendLine(" WHERE VenueID = @VenueID");
                }
                using (SqlConnection conn = SdlDB.newConnection())
                {
                    using (SqlCommand comm = new SqlCommand(sb.ToString(), conn))
                    {
                        // Both parameters are always added, though the text refers to only one of
                        // them.
                        comm.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                        comm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                        conn.Open();
                        using(SqlDataReader dr = comm.ExecuteReader())
                        {
                            while(dr.Read())
                            {
                                // The initializer sets private fields directly, which is allowed
                                // inside the class. The parameterless constructor has already run
                                // initialise, so no Load query is made.
                                SdlAgent newagent = new SdlAgent
                                {
                                    mRow_AgentID = SdlDB.SQLGetId(dr, 0),
                                    mName = SdlDB.SQLGetString(dr,1),
                                    mUserName = SdlDB.SQLGetString(dr, 2),
                                    mPassword = SdlDB.SQLGetString(dr, 3),
                                    mCommisionPerc = dr.IsDBNull(4) ? 0 : dr.GetFloat(4),
                                    mRateNameID = SdlDB.SQLGetId(dr, 5),
                                    mAccountName = SdlDB.SQLGetString(dr, 6),
                                    mVenueID = SdlDB.SQLGetId(dr,7),
                                    mChannelID = SdlDB.SQLGetId(dr,8),
                                    mDepositPerc = dr.IsDBNull(9) ? 0 : dr.GetFloat(9),
                                    mAccountContact = SdlDB.SQLGetString(dr, 10),
                                    mIsActive = SdlDB.SQLGetBoolean(dr, 11)
                                };
                                aryAgents.Add(newagent);
                            }
                            dr.Close();
                        }
                        conn.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                // The log is keyed by the pVenueID that was passed in, even when the query was
                // filtered by channel.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdAgents : Error in Agents table, could not load Agent details...",ex);
            }

            return aryAgents;
        }
        /// <summary>
        /// ! This method is very inefficient, saving /inserting one at a timea !
        /// </summary>
        /// <param name="pAgents"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static bool SaveAll(List<SdlAgent> pAgents, int pVenueID, int pChannelID)
        {
            try
            {
                // VenueID and ChannelID are overwritten on every agent before saving, so the
                // arguments win over whatever the agents held. Each Save uses its own connection,
                // so agents saved before a failure stay written.
                foreach (SdlAgent agent in pAgents)
                {
                    agent.VenueID = pVenueID;
                    agent.ChannelID = pChannelID;
                    if (!agent.Save())
                    {
                        // Stops at the first agent whose Save returns false; later agents are not
                        // saved.
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Exceptions from Save are swallowed and reported only as false.
                return false;
            }
        }

        /// <summary>
        /// Check against active accounts with matching venue ID.
        /// </summary>
        /// <param name="pUserName"></param>
        /// <param name="pPassword"></param>
        /// <param name="pVenueID"></param>
        /// <param name="pChannelID"></param>
        /// <returns></returns>
        public static SdlAgent GetAgentLogin(string pUserName, string pPassword, int pVenueID, int pChannelID)
        {
            // A null user name or password throws here, before any query runs.
            pUserName = pUserName.Trim();
            pPassword = pPassword.Trim();
            List<SdlAgent> aryagents = null;
            // The channel list is searched before the venue list, and the first match wins. User
            // names are compared ignoring case and passwords with case, so "Bob" matches "bob",
            // but "Pw" does not match "pw".
            if (pChannelID > 0)
            {
                aryagents = LoadAll(-1, pChannelID);
                if (aryagents != null)
                {
                    //see if there's a userid + password match...
                    foreach (SdlAgent agent in aryagents)
                    {
                        if (agent.IsActive && string.Compare(agent.UserName, pUserName, true) == 0 &&
                            string.Compare(agent.Password, pPassword) == 0
                            )
                        {
                            return agent;
                        }
                    }
                }
            }
            // Runs only when the channel search found nothing; a venue id alone is enough to reach
            // it.
            if (pVenueID > 0)
            {
                aryagents = LoadAll(pVenueID, -1);
                if (aryagents != null)
                {
                    //see if there's a userid + password match...
                    foreach (SdlAgent agent in aryagents)
                    {
                        if (agent.IsActive && string.Compare(agent.UserName, pUserName, true) == 0 &&
                            string.Compare(agent.Password, pPassword) == 0
                            )
                        {
                            return agent;
                        }
                    }
                }
            }

            // Null means no active agent matched in either list.
            return null;
        }
        /// <summary>
        /// Returns 0 for ids &lt;= 0, for ids with no row (the initialise default), and for any
        /// load error, which is swallowed here.
        /// </summary>
        public static float GetAgentDepositPercentage(int pAgentID)
        {
            float fDepositPercentage = 0;
            if (pAgentID <= 0)
            {
                return fDepositPercentage;
            }
            try
            {
                SdlAgent agent = new SdlAgent(pAgentID);
                fDepositPercentage = agent.DepositPerc;
            }
            catch(Exception)
            {
            }
            return fDepositPercentage;
        }
    }
}
