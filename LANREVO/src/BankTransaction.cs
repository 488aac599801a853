/*
 * Stores card payment records in SdBankTransactions and sends a receipt once a new one is written.
 * Load reads one row by TransactionID, Exist counts rows matching reference, client and amount,
 * and Save inserts the current object and takes the generated ID back. Save then builds a
 * plain-text receipt that sendEmail and sendSMS both deliver. Both helpers log their own failures,
 * so a notification problem never fails or undoes a completed insert.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Net.Mail;
using System.Windows.Forms;
using LanteLio.PMS2EMAIL;
using LanteLio.SdlSMSService;
using LanteLio;

namespace LANREVO
{
	public class BankTransaction
	{
		/// <summary>
		/// Zero means not yet stored: Save inserts only while this is zero or below, and Load
		/// leaves it at zero when no row is found.
		/// </summary>
		public int TransactionID { get; set; }
		public int ClientID { get; set; }
		public DateTime DateCreated { get; set; }
		public decimal Amount { get; set; }
		public string Reference { get; set; }
		public string HolderCell { get; set; }
		public string HolderEmail { get; set; }
		public string CardNumber { get; set; }

		/// <summary>
		/// Returns a blank object rather than null when the ID is not positive or no row matches,
		/// so callers test TransactionID &gt; 0 to tell a hit from a miss.
		/// </summary>
		public static BankTransaction Load(int pTranID)
		{
			BankTransaction l = new BankTransaction();
			if (pTranID <= 0)
			{
				return l;
			}
			SqlDataReader dr;
			SqlConnection con = SdlDB.newConnection();
			try
			{
				string query = "SELECT ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber FROM SdBankTransactions WHERE TransactionID = " + pTranID;
				SqlCommand cmd = new SqlCommand(query, con);
				con.Open();
				dr = cmd.ExecuteReader();
				if (dr.Read())
				{
					l.ClientID = SdlDB.SQLGetId(dr, 0);
					l.DateCreated = dr.GetDateTime(1);
					l.Amount = dr.GetDecimal(2);
					l.Reference = dr.IsDBNull(3) ? "" : dr.GetString(3);
					l.HolderCell = dr.IsDBNull(4) ? "" : dr.GetString(4);
					l.HolderEmail = dr.IsDBNull(5) ? "" : dr.GetString(5);
					l.CardNumber = dr.IsDBNull(6) ? "" : dr.GetString(6);
					l.TransactionID = pTranID;
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc)
			{
				// The normal close above is skipped when a read throws, so the connection is
				// closed here before the error is logged and rethrown wrapped.
				con.Close();
				SdlDB.WriteLog(exc, -1, SdlDB.LogType.System);
				throw new Exception("Could not load transaction", exc);
			}
			return l;
		}

		/// <summary>
		/// Reference goes through the same setStringPar conversion that Save applies, so lookups
		/// compare against the stored form. Any exception, including a connection failure, yields
		/// false, so false means either no match or a failed query.
		/// </summary>
		public static bool Exist(int pVenueID, string pReference, decimal pAmount, string pEmail = "")
		{
			try
			{
				string filter = "WHERE Reference=@Reference AND ClientID=@ClientID AND Amount=@Amount";
				if (!string.IsNullOrEmpty(pEmail))
				{
					filter += " AND HolderEmail=@HolderEmail";
				}
				using (SqlConnection con = SdlDB.newConnection())
				{
					using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM SdBankTransactions " + filter, con))
					{
						cmd.Parameters.Add("@Reference", SqlDbType.VarChar).Value = SdlDB.setStringPar(pReference, false);
						cmd.Parameters.Add("@ClientID", SqlDbType.Int).Value = pVenueID;
						cmd.Parameters.Add("@Amount", SqlDbType.Money).Value = pAmount;
						if (!string.IsNullOrEmpty(pEmail))
						{
							cmd.Parameters.Add("@HolderEmail", SqlDbType.VarChar).Value = pEmail;
						}
						con.Open();
						return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
					}
				}
			}
			catch { return false; }
		}

		/// <summary>
		/// Insert-only: an object that already has a positive TransactionID returns false without
		/// touching the database.
		/// </summary>
		public bool Save()
		{
			if (TransactionID > 0)
			{
				return false;
			}
			bool savedOK = false;
			try
			{
				string query = "INSERT INTO SdBankTransactions (ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber ) OUTPUT inserted.TransactionID VALUES (@ClientID,@DateCreated,@Amount,@Reference,@HolderCell,@HolderEmail,@CardNumber)";
				DateCreated = DateTime.Now;
				using (SqlConnection con = SdlDB.newConnection())
				{
					con.Open();
					using (SqlCommand cmd = new SqlCommand(query, con))
					{
						cmd.Parameters.Add("@ClientID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(ClientID);
						cmd.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = DateCreated;
						cmd.Parameters.Add("@Amount", SqlDbType.Money).Value = Amount;
						cmd.Parameters.Add("@Reference", SqlDbType.VarChar).Value = SdlDB.setStringPar(Reference, false);
						cmd.Parameters.Add("@HolderCell", SqlDbType.VarChar).Value = SdlDB.setStringPar(HolderCell, true);
						cmd.Parameters.Add("@HolderEmail", SqlDbType.VarChar).Value = SdlDB.setStringPar(HolderEmail, true);
						cmd.Parameters.Add("@CardNumber", SqlDbType.VarChar).Value = SdlDB.setStringPar(CardNumber, true);
						// OUTPUT inserted.TransactionID makes ExecuteScalar return the new
						// identity. Writing it back means a second Save call on this object is
						// refused.
						TransactionID = (int)cmd.ExecuteScalar();
						savedOK = TransactionID > 0;
					}
				}
				if (savedOK)
				{
					string MerchantName = Client.getClientName(ClientID);
					// The receipt stamps a fresh DateTime.Now rather than DateCreated, and Amount
					// is fixed to two decimals, so 150.5 prints as "R 150.50". The same text
					// becomes the SMS body.
					string emailText = "Merchant Receipt" +
										"\r\n" + "Venue : " + MerchantName +
										"\r\n" + "Date : " + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") +
										"\r\n" + "Amount : R " + Amount.ToString("0.00") +
										"\r\n" + "Reference : " + Reference +
										"\r\n" + "Status : Processed Successfully" +
										"\r\n\r\n\r\n\r\n_______________________________" +
										"\r\n\r\nGuest Signature";
					sendEmail(HolderEmail, emailText, ClientID);
					sendSMS(MerchantName, HolderCell, emailText);
				}
			}
			catch (Exception exc)
			{
				SdlDB.WriteLog(exc, ClientID, SdlDB.LogType.System);
				throw new Exception("Error saving Transaction", exc);
			}
			return savedOK;
		}

		/// <summary>
		/// The holder address goes in To and the venue address in Cc; with no holder address the
		/// venue address moves to To. SdlDB.APIEmail is always added as Bcc. With neither address
		/// set, only a log entry is written.
		/// </summary>
		private void sendEmail(string pEmail, string pText, int pVenueID)
		{
			try
			{
				string lEmail = SdlVenues.getEmail(pVenueID);
				if (string.IsNullOrEmpty(pEmail) && string.IsNullOrEmpty(lEmail))
				{
					SdlDB.WriteLog("Could not sent notification email, no email address specified.", pVenueID, SdlDB.LogType.AutoPay, false);
					return;
				}
				MailAttributes ma = new MailAttributes();
				ma.BccAddresses.Add(new Address { EmailAddress = SdlDB.APIEmail });
				if (!string.IsNullOrEmpty(pEmail))
				{
					ma.ToAddresses.Add(new Address { EmailAddress = pEmail });
				}
				if (!string.IsNullOrEmpty(lEmail))
				{
					if (!string.IsNullOrEmpty(pEmail))
					{
						ma.CcAddresses.Add(new Address { EmailAddress = lEmail });
					}
					else
					{
						ma.ToAddresses.Add(new Address { EmailAddress = lEmail });
					}
				}
				ma.IsBodyHtml = false;
				ma.Subject = "Payment Receipt";
				ma.Body = pText;
				SendResponse sr = SdlDB.PMS2EMAIL.SendEmail(ma);
				if (!sr.Success)
				{
					// An unsuccessful send response is turned into an exception so that the catch
					// below logs it against the venue.
					throw new Exception(sr.ErrorMessage);
				}
			}
			catch (Exception exc)
			{
				SdlDB.WriteLog(exc, pVenueID, SdlDB.LogType.System);
			}
		}

		/// <summary>
		/// Returns without sending when there is no cell number; otherwise sends the trimmed text
		/// to that single recipient. Errors are logged, not rethrown.
		/// </summary>
		private void sendSMS(string pMerchant, string pCell, string pText)
		{
			try
			{
				if (string.IsNullOrEmpty(pCell))
				{
					return;
				}
				SMSMessage sm = new SMSMessage();
				sm.CustomerID = pMerchant;
				sm.SenderName = "Lordalia";
				sm.SenderEMail = SdlDB.SMSUserName;
				sm.SenderID = "";
				sm.SMSCID = "";
				sm.Password = SdlDB.SMSPassword;
				sm.AppName = "Lordalia Banking";
				sm.AppVersion = "1.0";
				sm.AppBuild = "199";
				sm.Type = 0;
				sm.ToSendDate.Add(new TimeSpan(0));
				sm.DataHeader = "";
				sm.DataEncoding = "A";
				sm.DataClass = "1";
				sm.TTL = 6;
				sm.Data = pText.Trim();
				sm.Recipient = new SMSRecipient[1];
				sm.Recipient[0] = new SMSRecipient();
				sm.Recipient[0].Name = "";
				sm.Recipient[0].Mobile = pCell;
				sm.Recipient[0].Seq_No = 1;
				NuxSMSWebService ws = new NuxSMSWebService();
				ws.SendSMS(sm);
			}
			catch (Exception exc) { SdlDB.WriteLog(exc, -1, SdlDB.LogType.System); }
		}
	}
}
