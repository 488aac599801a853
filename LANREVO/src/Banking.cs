/*
 * Lists stored bank transactions that match optional criteria, and passes banking-activation
 * checks on to BankingDetails. Search builds one SELECT whose WHERE clause always exists and
 * appends an AND term for each supplied criterion, then a caller-supplied fragment. It binds the
 * values and reads each row into a new BankTransaction.
 */
using System;
using System.Collections.Generic;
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
	public class Banking
	{
		public static List<BankTransaction> Search(int ClientID, decimal Amount, string Reference, string HolderCell, string HolderEmail, string CardNumber, string filter, DateTime pDate1, DateTime pDate2)
		{
			BankTransaction l;
			List<BankTransaction> transactions = new List<BankTransaction>();
			SqlDataReader dr;
			SqlConnection con = SdlDB.newConnection();

			try
			{
				string query = "SELECT ClientID,DateCreated,Amount,Reference,HolderCell,HolderEmail,CardNumber FROM SdBankTransactions";
				if (ClientID > 0)
				{
					// Either branch opens a WHERE clause, so every later term, filter included,
					// can begin with AND.
					query += " WHERE ClientID = " + ClientID;
				}
				else { query += " WHERE ClientID IS NOT NULL"; }
				// A zero amount means no amount filter.
				if (Amount != 0.00M)
				{
					query += " AND Amount=@Amount";
				}
				if (!string.IsNullOrEmpty(Reference))
				{
					query += " AND Reference=@Reference";
				}
				if (!string.IsNullOrEmpty(HolderCell))
				{
					query += " AND HolderCell=@HolderCell";
				}
				if (!string.IsNullOrEmpty(HolderEmail))
				{
					query += " AND HolderEmail=@HolderEmail";
				}
				if (!string.IsNullOrEmpty(CardNumber))
				{
					// A card number matches as a prefix or a suffix: "1234" gives @CardStart
					// "1234%" and @CardEnd "%1234".
					query += " AND (CardNumber LIKE @CardStart";
					query += " OR CardNumber LIKE @CardEnd)";
				}
				// filter is appended verbatim before ORDER BY, so it must start with " AND";
				// @Date1 and @Date2 are bound below for it to use.
				query += filter;
				query += " ORDER BY ClientID, DateCreated";
				SqlCommand cmd = new SqlCommand(query, con);

				// These five parameters are added whether or not the query text refers to them.
				cmd.Parameters.Add("@Date1", SqlDbType.DateTime).Value = pDate1;
				cmd.Parameters.Add("@Date2", SqlDbType.DateTime).Value = pDate2;
				cmd.Parameters.Add("@Amount", SqlDbType.Decimal).Value = Amount;
				cmd.Parameters.Add("@CardStart", SqlDbType.VarChar).Value = CardNumber + "%";
				cmd.Parameters.Add("@CardEnd", SqlDbType.VarChar).Value = "%" + CardNumber;
				if (!string.IsNullOrEmpty(Reference))
				{
					cmd.Parameters.Add("@Reference", SqlDbType.VarChar).Value = Reference;
				}
				if (!string.IsNullOrEmpty(HolderCell))
				{
					cmd.Parameters.Add("@HolderCell", SqlDbType.VarChar).Value = HolderCell;
				}
				if (!string.IsNullOrEmpty(HolderEmail))
				{
					cmd.Parameters.Add("@HolderEmail", SqlDbType.VarChar).Value = HolderEmail;
				}
				con.Open();
				dr = cmd.ExecuteReader();
				while (dr.Read())
				{
					// TransactionID is not selected, so each result keeps 0.
					l = new BankTransaction();
					l.ClientID = SdlDB.SQLGetId(dr, 0);
					l.DateCreated = dr.GetDateTime(1);
					l.Amount = SdlDB.SQLGetDecimal(dr, 2);
					l.Reference = dr.IsDBNull(3) ? "" : dr.GetString(3);
					l.HolderCell = dr.IsDBNull(4) ? "" : dr.GetString(4);
					l.HolderEmail = dr.IsDBNull(5) ? "" : dr.GetString(5);
					l.CardNumber = dr.IsDBNull(6) ? "" : dr.GetString(6);
					transactions.Add(l);
				}
				dr.Close();
				con.Close();
			}
			catch (Exception exc) { SdlDB.WriteLog(exc, -1, SdlDB.LogType.System); }
			return transactions;
		}

		public static bool BankingActive(int pVenueID)
		{
			return BankingDetails.BankingActive(pVenueID, false);
		}
	}
}
