/*
 * Reads, summarises and sends text messages. getSMSs builds one SELECT over the SMSs table, runs
 * it on a fresh OleDb connection and copies each row into a new SMS object. GetSMSsSummary counts
 * billable message segments per client between two dates. SendSMS is separate from the database:
 * it builds one message for one recipient and hands it to the SMS web service proxy. Each database
 * method opens and closes its own connection, logs any failure through DBCommands.WriteLog and
 * rethrows it wrapped as "Could not load SMSs".
 */
using System;
using System.Collections;
using System.Data.OleDb;
using LanteLio.SdlSMSService;

namespace LanteLio
{
    [Serializable]
	public class SMS
	{
		/// <summary>
		/// Account credentials copied into every message SendSMS builds, as SenderEMail and
		/// Password.
		/// </summary>
		private const string SMSPassword = "<SMS_PASSWORD>";
		private const string SMSUserName = "sms-account@example.com";

		//--------------------------------------------------------------------------
		private int mSMSID;
		private int mClientID;
		private string mGuestName;
		private string mTelNumber;
		private string mSMSData;
		private DateTime mDateSend;
		private DateTime mDateSaved;
		private DateTime mDateCreated;

		//--------------------------------------------------------------------------
		public int SMSID
		{
			get
			{
				return mSMSID;
			}
			set
			{
				mSMSID = value;
			}
		}
		//.....................................................................
		public int ClientID
		{
			get
			{
				return mClientID;
			}
			set
			{
				mClientID = value;
			}
		}

		//.....................................................................
		public string GuestName
		{
			get
			{
				return mGuestName;
			}
			set
			{
				mGuestName = value;
			}
		}

		//.....................................................................
		public string TelNumber
		{
			get
			{
				return mTelNumber;
			}
			set
			{
				mTelNumber = value;
			}
		}

		//.....................................................................
		public string SMSData
		{
			get
			{
				return mSMSData;
			}
			set
			{
				mSMSData = value;
			}
		}
		
		//.....................................................................
		public DateTime DateCreated
		{
			get
			{
				return mDateCreated;
			}
			set
			{
				mDateCreated = value;
			}
		}
		//.....................................................................
        public DateTime DateSend
		{
			get
			{
				return mDateSend;
			}
			set
			{
				mDateSend = value;
			}
		}

		//.....................................................................
		public DateTime DateSaved
		{
			get
			{
				return mDateSaved;
			}
			set
			{
				mDateSaved = value;
			}
		}

		//--------------------------------------------------------------------------
        public SMS()
        {
            initialise();
        }

        //--------------------------------------------------------------------------
		public void initialise()
		{
			// A fresh object gets IDs of -1, empty strings and the current time in all three
			// dates; getSMSs overwrites every field for each row it reads.
			mSMSID = -1;
			mClientID = -1;
			mGuestName = "";
			mTelNumber = "";
			mSMSData = "";
			mDateCreated = DateTime.Now;
			mDateSend = DateTime.Now;
			mDateSaved = DateTime.Now; 
		}

		//--------------------------------------------------------------------------
		private static string getSQLStr()
		{
			// Column order here fixes the reader indexes 0 to 7 used in getSMSs, so a column added
			// or moved here must be matched there.
			return "SELECT SMSs.SMSID,SMSs.ClientID,SMSs.Name,SMSs.TelNumber,SMSs.SMSData,SMSs.DateCreated,SMSs.DateSaved,SMSs.DateSend FROM SMSs";
		}

		//--------------------------------------------------------------------------
		public static SMS[] getSMSs(string filter)
		{
			// No date parameters are bound (hasDate is false), so the two Today values are ignored
			// and the filter alone limits the rows, ordered by SMSID.
			return getSMSs(filter, DateTime.Today, DateTime.Today, false, " ORDER BY SMSs.SMSID");
		}

		public static SMS[] getSMSs(string filter, DateTime pStartDate, DateTime pEndDate)
		{
			// Two date parameters are bound, start first and end second, so the filter must
			// contain exactly two ? placeholders in that order, for example " WHERE DateSend>=?
			// AND DateSend<=?"; results are ordered by ClientID.
			return getSMSs(filter, pStartDate, pEndDate, true, " ORDER BY SMSs.ClientID");
		}

        private static SMS[] getSMSs(string filter, DateTime pStartDate, DateTime pEndDate, bool hasDate, string orderBy)
        {
            string sqlWhere = "";
            OleDbCommand mCmd;
            OleDbDataReader mReader;
            SMS[] results = null;
            SMS s;
            ArrayList mList = new ArrayList();
            OleDbConnection mConnection = DBCommands.newConnection();

            try
            {
                // Widens the end to the last second of its day: any time on a given day becomes
                // 23:59:59 of that day, so messages sent late on the end date are still included.
                pEndDate = pEndDate.Date.AddDays(1);
                pEndDate = pEndDate.AddSeconds(-1);
                string sqlStr = getSQLStr();
                // The filter is appended verbatim between the SELECT and the ORDER BY, so it must
                // bring its own leading space and WHERE keyword; a null or blank filter returns
                // the whole table.
                if (filter != null && filter.Trim().Length > 0)
                {
                    sqlWhere = sqlWhere + filter;
                }

                string sqlStr1 = sqlStr + sqlWhere + orderBy;
                mConnection.Open();
                mCmd = new OleDbCommand(sqlStr1, mConnection);
                if (hasDate)
                {
                    // OleDb binds ? placeholders by position, not by name, so both parameters may
                    // share one name but must be added in start, end order.
                    mCmd.Parameters.Add("DateSend", OleDbType.Date).Value = pStartDate.Date;
                    mCmd.Parameters.Add("DateSend", OleDbType.Date).Value = pEndDate;
                }
                mReader = mCmd.ExecuteReader();
                while (mReader.Read())
                {
                    s = new SMS();
                    s.mSMSID = DBCommands.SQLGetId(mReader, 0);
                    s.mClientID = DBCommands.SQLGetId(mReader, 1);
                    s.mGuestName = DBCommands.SQLGetString(mReader, 2);
                    s.mTelNumber = DBCommands.SQLGetString(mReader, 3);
                    s.mSMSData = DBCommands.SQLGetString(mReader, 4);
                    // DateCreated is read without a null check; a null value throws, which the
                    // catch below logs and rethrows as "Could not load SMSs".
                    s.mDateCreated = mReader.GetDateTime(5);
                    // Null DateSaved or DateSend values fall back to the current time rather than
                    // DateTime.MinValue.
                    s.mDateSaved = mReader.IsDBNull(6) ? DateTime.Now : mReader.GetDateTime(6);
                    s.mDateSend = mReader.IsDBNull(7) ? DateTime.Now : mReader.GetDateTime(7);

                    mList.Add(s);
                }

                mReader.Close();
                mConnection.Close();

                // With no rows the method returns null, not an empty array, so callers must test
                // for null before using the result.
                if (mList.Count > 0)
                {
                    results = new SMS[mList.Count];
                    int cnt = 0;
                    foreach (SMS s1 in mList)
                    {
                        results[cnt++] = s1;
                    }
                }
            }
            catch (Exception E)
            {
                // The reader is not closed on this path; the connection is closed before the error
                // is logged with client ID -1 and rethrown wrapped.
                mConnection.Close();
                DBCommands.WriteLog(E, -1);
                throw new Exception("Could not load SMSs", E);
            }
            return results;
        }

        [Serializable]
        public struct SMSReportSummary{
            public int clientID;
            public string name;
            public int totalSMSs;
        }


        /// <summary>
        /// Returns an ArrayList of boxed SMSReportSummary values, one per client with messages sent
        /// between the two dates; callers must cast each item back to SMSReportSummary.
        /// </summary>
        public static ArrayList GetSMSsSummary(int pClientID, DateTime pStartDate, DateTime pEndDate)
        {
            ArrayList results = new ArrayList();
            SMSReportSummary rSummary;
            string sqlStr;
            OleDbDataReader mReader;

            OleDbConnection mConnection = DBCommands.newConnection();

            // Each message is counted in 160-character segments: dividing by 160.00 keeps the
            // fraction so CEILING rounds up, so 160 characters count 1, 161 count 2 and an empty
            // message counts 0. WITH (NOLOCK) is a SQL Server hint that reads without taking
            // shared locks.
            sqlStr = "SELECT SMSs.ClientID,"+
                    "(SELECT Name FROM Clients WITH (NOLOCK) WHERE ClientID=SMSs.ClientID),"+
                    "CAST(SUM(CEILING(LEN(SMSData)/160.00)) AS INT) "+
                    "FROM SMSs WITH (NOLOCK) WHERE DateSend>=? AND DateSend <=?";

            // A client ID of zero or less leaves the filter off and summarises every client.
            if (pClientID > 0)
            {
                sqlStr += " AND ClientID="+pClientID.ToString();
            }

            sqlStr += " GROUP BY ClientID ORDER BY ClientID";
            
            try
            {
                mConnection.Open();
                OleDbCommand mCmd = new OleDbCommand(sqlStr, mConnection);
                mCmd.Parameters.Add("DateSend", OleDbType.Date).Value = pStartDate.Date;
                // Only the start date is a bound parameter besides this end date; the end is
                // pushed to 23:59:59 of its day, as in getSMSs.
                mCmd.Parameters.Add("DateSend", OleDbType.Date).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
                mReader = mCmd.ExecuteReader();

                while(mReader.Read())
                {
                    rSummary = new SMSReportSummary();
                    rSummary.clientID = DBCommands.SQLGetId(mReader, 0);
                    // A client ID with no matching Clients row yields a null name from the
                    // subquery, shown as "Not Found".
                    rSummary.name = mReader.IsDBNull(1) ? "Not Found": mReader.GetString(1);
                    rSummary.totalSMSs = mReader.IsDBNull(2) ? 0 : mReader.GetInt32(2);

                    results.Add(rSummary);
                }

                mReader.Close();
                mConnection.Close();
        
            }
            catch (Exception E)
            {
                mConnection.Close();
                DBCommands.WriteLog(E, pClientID);
                throw new Exception("Could not load SMSs", E);
            }

            return results;
        }

		//--------------------------------------------------------------------------
        public static bool SendSMS(string pMessage, int pActiveUserID, string pName, string pNumber)
        {
            // Builds one message with fixed account, application and encoding settings; nothing
            // here catches errors, so a null number or a failed web call throws to the caller.
            SMSMessage message = new SMSMessage() {

                    CustomerID = "Lordalia SHD",
		            SenderEMail  = SMSUserName, 
		            Password     = SMSPassword, 
		            AppName      = "Lordalia SHD",
                    AppVersion   = "1.0", 
                    AppBuild     = "199", 
                    SenderName   = "On-line account activation",
                    SenderID     = "", 
                    SMSCID       = "", 
                    Type         = 0,
                    DataHeader   = "", 
                    DataEncoding = "A", 
                    DataClass    = "1", 
                    TTL          = 6
                };

            message.ToSendDate.Add(new TimeSpan(0, 0, 0));
		
            // Spaces are stripped from the number, so "082 555 1234" is sent as "0825551234"; the
            // recipient carries sequence number 1 and an empty name.
            SMSRecipient recipient = new SMSRecipient () { Name = "", Mobile = pNumber.Replace(" ", ""), Seq_No = 1 };
            SMSRecipient[] recipientTemp = { recipient };
        
            message.Recipient = recipientTemp;
            message.Data = pMessage;

            for (int i = 0; i < message.Recipient.Length; i++)
            {
                message.Recipient[i].Mobile = message.Recipient[i].Mobile.Replace(" ", "");
            }

            NuxSMSWebService webSrv = new NuxSMSWebService();

            //To send 
            SMSServerResponse MessageResponse = webSrv.SendSMS(message);

            // Success is judged only by the first entry of ResultList, which matches the single
            // recipient; an empty result list throws here.
            if (MessageResponse.ResultList[0].OK) 
            { 
                return true;
            }
            return false;
        }

	}
}
