/*
 * Reads accounts-receivable figures from the database: per-account ageing buckets, debtor and
 * guest balances, invoice totals with their commission and payments, and payments or expenses not
 * yet fully allocated to invoices. It can also insert a row that records a payment allocation.
 * Most methods open their own handler from DatabaseHandlers.DatabaseHandler inside a using block,
 * so they can be called independently. debtorAgeing calls getAgeing five times per account, and
 * GetInvoices calls the commission and payment lookups once per invoice row. Rows in
 * SxInvoiceTransaction link transactions to invoices, so most unallocated figures are a
 * transaction amount minus the sum of its links.
 */
using System.Collections.Generic;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
	/// <summary>
	/// Holds one receivable transaction's fields plus result collections that the query methods
	/// fill; failures in every query method surface as System.Exception wrapping the original
	/// error.
	/// </summary>
	public class SdhAccReceivable
	{
		/// <summary>
		/// Filled by debtorAgeing with one entry per active account other than the active venue's
		/// own account; replaced on each call.
		/// </summary>
		private Structs.mAgeing[] mDebtorAgeing;
		/// <summary>
		/// Rebuilt from scratch by each GetDebtors call, so earlier contents are dropped.
		/// </summary>
		private List<Structs.Debtors> mDebtors;
		/// <summary>
		/// Rebuilt by each GetGuestAgeing call with one entry per grouped reservation.
		/// </summary>
		private List<Structs.GuestAgeing> mGuestAgeing;

		private int mARTranID;
		private int mAccID;
		private int mInvID;
		private int mVenueID;
		private int mPayTypeID;
		private System.DateTime mDateCreated;
		private string mComments;
		private decimal mAmount;
		private decimal mResTotal;
		private decimal mDebtorTotal;
		private int mTranID;
		/// <summary>
		/// Set only by GetGuestBalance, and only when the sum is not NULL; otherwise it keeps its
		/// previous value, which is 0 after initialise.
		/// </summary>
		private decimal mGuestAmounts;

		public List<Structs.GuestAgeing> ReservationAgeing
		{
			get { return mGuestAgeing; }
			set { mGuestAgeing = value; }
		}

		public Structs.mAgeing[] DebtorAgeing
		{
			get { return mDebtorAgeing; }
			set { mDebtorAgeing = value; }
		}

		public List<Structs.Debtors> DebtorIDs
		{
			get { return mDebtors; }
			set { mDebtors = value; }
		}

		public int ARTranID
		{
			get { return mARTranID; }
			set { mARTranID = value; }
		}

		public int AccID
		{
			get { return mAccID; }
			set { mAccID = value; }
		}

		public int InvID
		{
			get { return mInvID; }
			set { mInvID = value; }
		}

		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value; }
		}

		public int PayTypeID
		{
			get { return mPayTypeID; }
			set { mPayTypeID = value; }
		}

		public decimal Amount
		{
			get { return mAmount; }
			set { mAmount = value; }
		}

		public decimal ResTotal
		{
			get { return mResTotal; }
			set { mResTotal = value; }
		}

		public decimal DebtorTotal
		{
			get { return mDebtorTotal; }
			set { mDebtorTotal = value; }
		}

		public string Comments
		{
			get { return mComments; }
			set { mComments = value; }
		}

		public int TranID
		{
			get { return mTranID; }
			set { mTranID = value; }
		}

		public decimal GuestAmount
		{
			get { return mGuestAmounts; }
			set { mGuestAmounts = value; }
		}


		/// <summary>
		/// Runs initialise so the identifier fields start at their "not set" values rather than the
		/// language defaults.
		/// </summary>
		public SdhAccReceivable()
		{
			initialise();
		}

		/// <summary>
		/// Uses -1 for ARTranID, PayTypeID and TranID and 0 for the other ids and the amount.
		/// ResTotal, DebtorTotal and the three result collections are left as they were.
		/// </summary>
		public void initialise()
		{
			mARTranID = -1;
			mAccID = 0;
			mInvID = 0;
			mVenueID = 0;
			mPayTypeID = -1;
			mAmount = 0;
			mDateCreated = System.DateTime.Now;
			mComments = "";
			mTranID = -1;
			mGuestAmounts = 0;
		}

		/// <summary>
		/// Sums invoice-linked transaction amounts for one ageing bucket, counting only invoices
		/// that are not cancelled and transactions that have not been cancelled. Each bucket is a
		/// window on SdInvoices.IssueDate measured back from now. An accountID of 0 or less leaves
		/// out the account filter, so the total covers all accounts.
		/// </summary>
		public void getAgeing(bool includeRes, int accountID, Enums.AgeingDays age, out decimal total)
		{
			// The out value must be assigned before anything can throw. A bucket with no matching
			// rows therefore reports 0.
			total = 0;
			try
			{
				System.DateTime startDate;
				System.DateTime endDate = System.DateTime.MinValue;
				string cmdText;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					// Windows used: current is IssueDate > now-30. days30 is now-60 < IssueDate <=
					// now-30, and days60 is now-90 < IssueDate <= now-60. The bounds are strict on
					// the older side and inclusive on the newer side, so an invoice falls into
					// exactly one of these windows.
					switch (age)
					{
						case Enums.AgeingDays.current:
							startDate = System.DateTime.Now;
							// Here endDate is the older bound, now minus 30 days. It is bound to
							// @IssueDate, so only invoices issued after that moment count.
							endDate = startDate.AddDays(-30);
							cmdText =
								"SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate>@IssueDate AND SdInvoices.IsCancelled=" +
								DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
							// The id is joined into the SQL text, so the clause only appears for
							// real accounts. An id of 0 or less gives a sum across every account.
							if (accountID > 0)
								cmdText = cmdText + " AND SdInvoices.AccountID=" + accountID;
							data.CreateCommand(cmdText);
							data.AddParameter("@IssueDate", System.Data.DbType.DateTime, endDate, System.Data.ParameterDirection.Input);
							break;
						case Enums.AgeingDays.days30:
							startDate = System.DateTime.Now.AddDays(-30);
							// Example: run at day 100 gives startDate day 70 and endDate day 40.
							// The query then keeps invoices issued after day 40 up to and
							// including day 70.
							endDate = startDate.AddDays(-30);
							cmdText =
								"SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=@StartDate AND SdInvoices.IssueDate>@EndDate AND SdInvoices.IsCancelled=" +
								DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
							if (accountID > 0)
								cmdText = cmdText + " AND SdInvoices.AccountID=" + accountID;
							data.CreateCommand(cmdText);
							data.AddParameter("@StartDate", System.Data.DbType.DateTime, startDate, System.Data.ParameterDirection.Input);
							data.AddParameter("@EndDate", System.Data.DbType.DateTime, endDate, System.Data.ParameterDirection.Input);
							break;
						case Enums.AgeingDays.days60:
							// The same two-bound pattern, shifted back by another 30 days: from
							// now-90 (exclusive) to now-60 (inclusive).
							startDate = System.DateTime.Now.AddDays(-60);
							endDate = startDate.AddDays(-30);
							cmdText =
								"SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=@StartDate AND SdInvoices.IssueDate>@EndDate AND SdInvoices.IsCancelled=" +
								DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
							if (accountID > 0)
								cmdText = cmdText + " AND SdInvoices.AccountID=" + accountID;
							data.CreateCommand(cmdText);
							data.AddParameter("@StartDate", System.Data.DbType.DateTime, startDate, System.Data.ParameterDirection.Input);
							data.AddParameter("@EndDate", System.Data.DbType.DateTime, endDate, System.Data.ParameterDirection.Input);
							break;
						// Covers every invoice issued on or before now-90, with no lower bound.
						case Enums.AgeingDays.days90plus:
							startDate = System.DateTime.Now.AddDays(-90);
							cmdText =
								"SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IssueDate<=@StartDate AND SdInvoices.IsCancelled=" +
								DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
							if (accountID > 0)
								cmdText = cmdText + " AND SdInvoices.AccountID=" + accountID;
							data.CreateCommand(cmdText);
							data.AddParameter("@StartDate", System.Data.DbType.DateTime, startDate, System.Data.ParameterDirection.Input);
							break;
						case Enums.AgeingDays.unallocPayments:
							startDate = System.DateTime.Now;
							break;
						// Total due has no date bound, so it covers every invoice of the account
						// whatever its age.
						case Enums.AgeingDays.totalDue:
							startDate = System.DateTime.Now;
							// In this text the cancellation checks sit in the ON clause of the
							// last join, not in a WHERE clause. That is why the account filter
							// below has to start with WHERE rather than AND.
							cmdText =
								"SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SdInvoices.IsCancelled=" +
								DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL";
							if (accountID > 0)
								cmdText = cmdText + " WHERE SdInvoices.AccountID=" + accountID;
							data.CreateCommand(cmdText);
							break;
					}

					// A SUM query yields a single row. The loop adds it, and a NULL sum (no
					// matching rows) counts as 0.
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							total += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}

						//// if this is for total due or current then include amounts due to on account reservations
						if ((age == Enums.AgeingDays.totalDue || age == Enums.AgeingDays.current) && includeRes)
							total += getResOnAccountAmount(accountID);
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not load AR Transactions", ex);
			}
		}

		/// <summary>
		/// Sums transaction amounts on the account that belong to reservations which are not
		/// cancelled and carry no payment type. getAgeing adds this to the total-due and current
		/// buckets when its includeRes argument is true.
		/// </summary>
		private decimal getResOnAccountAmount(int accountID)
		{
			decimal resTotal = 0;

			try
			{
				// PaymentTypeID IS NULL leaves payments out, so only charges from the reservation
				// count.
				string cmdText = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID WHERE SdTransactions.AccountID=" + accountID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdReservations.ReservationStatusID<>" + (int)Enums.ReservationStatusTypes.Cancelled + " AND PaymentTypeID IS NULL";

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);

					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							resTotal += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not load AR Transactions", ex);
			}

			return resTotal;
		}

		/// <summary>
		/// Returns an empty list, never null, when the account has no invoices. Every invoice row
		/// is loaded in full through SdhInvoice.Load, which means one extra load per invoice.
		/// </summary>
		public static List<SdhInvoice> GetDebtorInvoices(int accountID)
		{
			List<SdhInvoice> invoiceArray = new List<SdhInvoice>();
			SdhInvoice invoice;

			try
			{
				// Cancelled invoices are included here, because the query has no IsCancelled
				// filter.
				string cmdText = "SELECT InvoiceID FROM SdInvoices WHERE AccountID=" + accountID;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);

					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while(reader.Read())
						{
							invoice = new SdhInvoice();
							invoice.Load(data.SQLGetId(reader, 0));
							invoiceArray.Add(invoice);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				throw new System.Exception("Could not load AR Transactions", ex);
			}

			return invoiceArray;
		}

		/// <summary>
		/// Appends by building a new list that copies the existing items plus the new one, then
		/// points the ref argument at it. The list object the caller passed in is not modified. If
		/// the argument is null, a new one-item list is created.
		/// </summary>
		private void addInvoice(SdhInvoice invoice, ref List<SdhInvoice> invoiceArray)
		{
			List<SdhInvoice> newArray = null;

			if(invoiceArray == null)
			{
				invoiceArray = new List<SdhInvoice>();
				invoiceArray.Add(invoice);
			}
			else
			{
				newArray = new List<SdhInvoice>();

				for(int i = 0; i < invoiceArray.Count; i++)
				{
					newArray.Add(invoiceArray[i]);
				}
				
				newArray.Add(invoice);
			}

			if(newArray != null)
				invoiceArray = newArray;
		}

		/// <summary>
		/// Returns true when the account has at least one transaction that is not cancelled, not
		/// tied to a reservation, and not linked to any SxInvoiceTransaction row that is itself not
		/// cancelled.
		/// </summary>
		public static bool HasUnInvoicedTrans(int pAccountID)
		{
			bool unInvoiedTrans = false;
			int sumtransactions = 0;

			// NOT IN looks only at links with IsCancelled false. A transaction whose only links
			// are cancelled therefore counts as uninvoiced again.
			sumtransactions = Utils.CountRows("SdTransactions", " WHERE AccountID=" + pAccountID + " AND Cancel_TransactionID IS NULL AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + ") AND ReservationID IS NULL");

			if(sumtransactions > 0)
				unInvoiedTrans = true;

			return unInvoiedTrans;
		}

		/// <summary>
		/// Builds the debtor ageing table for every active account except account 0 and the active
		/// venue's own account. Each account gets five getAgeing calls, and pAddRes is passed
		/// through so reservation charges are added to the total-due and current columns.
		/// </summary>
		public void debtorAgeing(bool pAddRes)
		{
			int tot = 0;
			int i = 0;
			// The same filter text is used both for the count and for the select below, so the
			// array size and the rows read come from the same conditions.
			string cmdText = " WHERE AccountID<>0 AND AccountID<>" + SdlCache.ActiveVenue.AccountID + " AND IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

			tot = Utils.CountRows(SdlCache.GetSharedTableName("SdAccounts"), cmdText);
			// The array is sized from the count query, and the reader loop fills it by position i.
			// The select must therefore return no more rows than this count.
			mDebtorAgeing = new Structs.mAgeing[tot];

			try
			{
				cmdText = "SELECT AccountID,Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " " + cmdText;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);

					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							mDebtorAgeing[i].AccID = data.SQLGetId(reader, 0);
							mDebtorAgeing[i].AccName = data.SQLGetString(reader, 1);

							// The out arguments write the bucket sums straight into the fields of
							// the array element at index i. Each call opens its own database
							// handler.
							getAgeing(pAddRes, data.SQLGetId(reader, 0), Enums.AgeingDays.totalDue, out mDebtorAgeing[i].Total);
							getAgeing(pAddRes, data.SQLGetId(reader, 0), Enums.AgeingDays.current, out mDebtorAgeing[i].Current);
							getAgeing(pAddRes, data.SQLGetId(reader, 0), Enums.AgeingDays.days30, out mDebtorAgeing[i].Days30);
							getAgeing(pAddRes, data.SQLGetId(reader, 0), Enums.AgeingDays.days60, out mDebtorAgeing[i].Days60);
							getAgeing(pAddRes, data.SQLGetId(reader, 0), Enums.AgeingDays.days90plus, out mDebtorAgeing[i].Days90);

							i++;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not load Outstanding Amounts", ex);
			}
		}

		/// <summary>
		/// Loads debtor accounts whose AccountTypeID is at or above the operators value and whose
		/// IsDebtor flag is set. It returns true once all rows are read; any failure is rethrown
		/// with the original message and the error as inner exception.
		/// </summary>
		public bool GetDebtors()
		{
			string cmdText;
			bool ret = false;

			mDebtors = new List<Structs.Debtors>();

			try
			{
				cmdText = "SELECT AccountID,Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountTypeID>=" + ((int)Enums.AccountType.operators) + " AND IsDebtor=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);

					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							Structs.Debtors debtor;
							debtor.mAccountID = data.SQLGetId(reader, 0);
							// A NULL name becomes an empty string, so callers never see a null
							// mName.
							debtor.mName = reader.IsDBNull(1) ? "" : reader.GetString(1);
							mDebtors.Add(debtor);
						}
					}
				}

				ret = true;
			}
			catch (System.Exception ex)
			{
				ret = false;
				throw new System.Exception(ex.Message, ex);
			}

			return ret;
		}

		/// <summary>
		/// Totals all non-cancelled transactions at the active venue that have no account, which
		/// are guest-side amounts. The result is stored in mGuestAmounts, which the GuestAmount
		/// property exposes.
		/// </summary>
		public bool GetGuestBalance()
		{
			string cmdText;
			object transTotal;
			bool ret = false;
			string extraWhere = " WHERE AccountID IS NULL AND Cancel_TransactionID IS NULL AND VenueID = " + SdlCache.ActiveVenue.VenueID;

			try
			{
				cmdText = "SELECT SUM(Amount) FROM SdTransactions" + extraWhere;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
					
					transTotal = data.ExecuteScalar();
					// ExecuteScalar returns DBNull when no rows match the SUM. In that case the
					// field is left unchanged instead of being set to 0.
					if(transTotal != System.DBNull.Value)
						mGuestAmounts = (decimal)transTotal;
				}

				ret = true;
			}
			catch (System.Exception ex)
			{
				ret = false;
				throw new System.Exception(ex.Message, ex);
			}

			return ret;
		}

		/// <summary>
		/// Same sum as GetGuestBalance, but narrowed to one reservation. total stays 0 when the sum
		/// is NULL.
		/// </summary>
		public void getReservationTransactions(int pResID, out decimal total)
		{
			total = 0;
			object transTotal;
			string cmdText;
			string extraWhere = " WHERE AccountID IS NULL AND ReservationID=" + pResID + " AND Cancel_TransactionID IS NULL AND VenueID = " + SdlCache.ActiveVenue.VenueID;

			try
			{
				cmdText = "SELECT SUM(Amount) FROM SdTransactions" + extraWhere;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					transTotal = data.ExecuteScalar();
					if(transTotal != System.DBNull.Value)
						total = (decimal)transTotal;
				}
			}
			catch(System.Exception ex)
			{
				throw new System.Exception(ex.Message, ex);
			}
		}

		/// <summary>
		/// Produces one row per reservation with the guest's name and the sum of its income
		/// transactions. Cancelled reservations and cancelled transactions are left out, and only
		/// the active venue is included. Returns true whenever no exception is thrown.
		/// </summary>
		public bool GetGuestAgeing(int accountID)
		{
			string extraWhere;
			string cmdText;

			extraWhere = " INNER JOIN SdTransactions ON SdReservations.ReservationID=SdTransactions.ReservationID INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID WHERE SdReservations.ReservationStatusID<>" + (int)Enums.ReservationStatusTypes.Cancelled + " AND SdTransactions.Cancel_TransactionID IS NULL AND IsIncome=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.VenueID = " + SdlCache.ActiveVenue.VenueID;

			// A positive accountID limits rows to that account's transactions. Any other value
			// selects only transactions with no account, which are guest-paid.
			if(accountID > 0)
				extraWhere = extraWhere + " AND SdTransactions.AccountID=" + accountID;
			else
				extraWhere = extraWhere + " AND SdTransactions.AccountID IS NULL";

			// Every non-aggregated column in the select must appear in GROUP BY, so the contact
			// names and status are grouped along with the reservation id.
			extraWhere = extraWhere + " GROUP BY SdReservations.ReservationID," + SdlCache.GetSharedTableName("SdContacts") + ".LastName," + SdlCache.GetSharedTableName("SdContacts") + ".FirstName,SdReservations.ReservationStatusID";

			mGuestAgeing = new List<Structs.GuestAgeing>();

			try
			{
				cmdText = "SELECT SdReservations.ReservationID," + SdlCache.GetSharedTableName("SdContacts") + ".LastName," + SdlCache.GetSharedTableName("SdContacts") + ".FirstName,SUM(SdTransactions.Amount),SdReservations.ReservationStatusID FROM SdReservations" + extraWhere;
				
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							Structs.GuestAgeing guest;
							guest.mResID = data.SQLGetId(reader, 0);
							guest.mResName = data.SQLGetString(reader, 1);
							// The name is built as "LastName, FirstName"; for example "Smith" and
							// "Ann" give "Smith, Ann".
							guest.mResName += ", " + data.SQLGetString(reader, 2);
							guest.mTotal = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
							guest.mResStatus = data.SQLGetId(reader, 4);
							mGuestAgeing.Add(guest);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception(ex.Message, ex);
			}

			return true;
		}

		//****************************DEBTOR INVOICE***************************
		public Structs.DebtorInvoices initDebtorInvoice()
		{
			// Each field is assigned before the struct is returned, so callers get -1 ids, the
			// current time, an empty description and zero amounts.
			Structs.DebtorInvoices debtorInvoice;
			debtorInvoice.mAccountID = -1;
			debtorInvoice.mInvoiceID = -1;
			debtorInvoice.mDate = System.DateTime.Now;
			debtorInvoice.mDescription = "";
			debtorInvoice.mAmount = 0;
			debtorInvoice.mCommission = 0;
			debtorInvoice.mPayments = 0;
			return debtorInvoice;
		}

		/// <summary>
		/// Lists the account's invoices that are not cancelled. For each one it gives the sum of
		/// its non-payment links as the amount, plus separately queried commission and payments.
		/// Returns null, not an empty list, when the account has none.
		/// </summary>
		public List<Structs.DebtorInvoices> GetInvoices(int accountID)
		{
			List<Structs.DebtorInvoices> invoiceArray = null;

			try
			{
				// IsPayment false keeps only charge links in the amount. Payment links are summed
				// separately by getInvoicePayments.
				string cmdText = "SELECT SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments,SUM(SxInvoiceTransaction.Amount) FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdInvoices.AccountID=" + accountID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdInvoices.IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " GROUP BY SdInvoices.InvoiceID,SdInvoices.IssueDate,SdInvoices.Comments";
				Structs.DebtorInvoices invoice;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							// Starting from the default struct means any field not set below keeps
							// its initDebtorInvoice value.
							invoice = initDebtorInvoice();

							invoice.mAccountID = accountID;
							invoice.mInvoiceID = data.SQLGetId(reader, 0);
							invoice.mDate = reader.GetDateTime(1);
							invoice.mDescription = data.SQLGetString(reader, 2);
							invoice.mAmount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
							// Each invoice row triggers two more queries, each on its own handler.
							invoice.mCommission = getInvoiceCommission(data.SQLGetId(reader, 0));
							invoice.mPayments = getInvoicePayments(data.SQLGetId(reader, 0));

							// The struct is copied into the list, so reusing the invoice variable
							// on the next row does not change entries already added.
							addDebtorInvoice(invoice, ref invoiceArray);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Invoices", ex);
			}

			return invoiceArray;
		}

		/// <summary>
		/// Same copy-and-replace append as addInvoice, used for debtor invoice rows. It creates the
		/// list on the first call.
		/// </summary>
		private void addDebtorInvoice(Structs.DebtorInvoices invoice, ref List<Structs.DebtorInvoices> invoiceArray)
		{
			List<Structs.DebtorInvoices> newArray = null;

			if(invoiceArray == null)
			{
				invoiceArray = new List<Structs.DebtorInvoices>();
				invoiceArray.Add(invoice);
			}
			else
			{
				newArray = new List<Structs.DebtorInvoices>();

				for(int i = 0; i < invoiceArray.Count; i++)
				{
					newArray.Add(invoiceArray[i]);
				}
				
				newArray.Add(invoice);
			}

			if(newArray != null)
				invoiceArray = newArray;
		}

		/// <summary>
		/// Sums expense transactions (IsIncome false, not cancelled) whose Comm_TransactionID
		/// points to a transaction linked to this invoice. Returns 0 when there are none.
		/// </summary>
		private decimal getInvoiceCommission(int invoiceID)
		{
			string cmdText;
			decimal commission = 0;

			try
			{
				// The WHERE test on SxInvoiceTransaction.InvoiceID drops rows that have no link,
				// so this left join returns only matched rows, the same as an inner join.
				cmdText = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.Comm_TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.IsIncome=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SxInvoiceTransaction.InvoiceID=" + invoiceID;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while(reader.Read())
						{
							commission += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Invoices", ex);
			}

			return commission;
		}

		/// <summary>
		/// Sums the payment links on the invoice. These are rows with IsPayment true whose
		/// transaction has a payment type or a non-commission expense type.
		/// </summary>
		private decimal getInvoicePayments(int invoiceID)
		{
			string cmdText;
			decimal payments = 0;

			try
			{
				// AND binds tighter than OR in SQL, so the condition reads: PaymentTypeID IS NOT
				// NULL, OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID is not Commission).
				cmdText = "SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SxInvoiceTransaction.IsPayment=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + " AND (SdTransactions.PaymentTypeID IS NOT NULL OR SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>" + ((int)Enums.ExpenseTypes.Commission) + ") AND SxInvoiceTransaction.InvoiceID=" + invoiceID;
				
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							payments += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Payments", ex);
			}

			return payments;
		}

		/// <summary>
		/// Defaults to a payment with id -1, the current time, no comments and a zero amount.
		/// Callers overwrite the fields they need.
		/// </summary>
		public Structs.UnallocatedPayments initUnallocPaym()
		{
			Structs.UnallocatedPayments unallocPeyment;
			unallocPeyment.mTransactionID = -1;
			unallocPeyment.mIsPayment = true;
			unallocPeyment.mDateCreated = System.DateTime.Now;
			unallocPeyment.mComments = "";
			unallocPeyment.mAmount = 0;
			return unallocPeyment;
		}

		/// <summary>
		/// Returns SdhTransaction objects for the account's payments that are not tied to a
		/// reservation and not cancelled, with each Amount set to the part not yet linked to
		/// invoices. Non-commission expenses are included when pIncludeExpenses is true. Returns
		/// null when nothing is left to allocate.
		/// </summary>
		public static List<SdhTransaction> GetUnallocatedPaymentsArray(int pAccountID, bool pIncludeExpenses)
		{
			string cmdText;
			decimal diff = 0;
			decimal tranAmount = 0;
			decimal invoiceAmount = 0;
			List<SdhTransaction> tranArray = null;

			try
			{
				// The left join repeats a transaction's amount once for each link row.
				// SUM(DISTINCT) collapses those repeats back to the single amount, while SUM of
				// the link amounts gives the total already allocated.
				cmdText = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID=" + pAccountID + " AND (SdTransactions.PaymentTypeID IS NOT NULL";

				// Both branches close the parenthesis opened after AND above. The expense test,
				// when present, stays inside the same bracket as the payment-type test.
				if(pIncludeExpenses)
					cmdText += " OR SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>" + ((int)Enums.ExpenseTypes.Commission) + ")";
				else
					cmdText += ")";

				cmdText += " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments";
	
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while(reader.Read())
						{
							tranAmount = data.SQLGetDecimal(reader, 3);
							invoiceAmount = data.SQLGetDecimal(reader, 4);
							// Example: a payment of 500 with links of 200 and 100 gives 500 - 300
							// = 200 still to allocate. A fully linked payment gives 0 and is
							// skipped.
							diff = tranAmount - invoiceAmount;

							if(diff != 0)
							{
								SdhTransaction tran = new SdhTransaction(Enums.TransactionTypes.Income);
								tran.TransactionID = data.SQLGetId(reader, 0);
								tran.DateEffective = reader.GetDateTime(1);
								tran.Comments = data.SQLGetString(reader, 2);
								// DateEffective is taken from the DateCreated column, and Amount
								// holds only the remaining difference, not the original amount.
								tran.Amount = diff;
								SdhTransaction.AddTranToTranArray(tran, ref tranArray);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Invoices", ex);
			}

			return tranArray;
		}

		/// <summary>
		/// Lists the account's payments and then its non-commission expenses that still have an
		/// unallocated remainder, in that order. Reservation-linked and cancelled transactions are
		/// excluded, and the result is null when nothing remains.
		/// </summary>
		public List<Structs.UnallocatedPayments> GetUnallocatedPayments(int accountID)
		{
			Structs.UnallocatedPayments unallocPayment = initUnallocPaym();
			List<Structs.UnallocatedPayments> unallocArray = null;
			string cmdText;
			decimal totToAlloc = 0;
			decimal typeAmount = 0;
			decimal invAmount = 0;

			try
			{
				// Same amount-versus-links grouping as GetUnallocatedPaymentsArray, restricted to
				// payment-type transactions.
				cmdText = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID=" + accountID + " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments";
				
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							invAmount = 0;
							totToAlloc = typeAmount = invAmount = 0;
							typeAmount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
							invAmount = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4);
							// Both values are taken as absolute, so the sign stored in the data
							// does not matter. Example: amount -500 with links totalling -200
							// gives 500 - 200 = 300.
							totToAlloc = (typeAmount < 0 ? typeAmount * -1 : typeAmount) - (invAmount < 0 ? invAmount * -1 : invAmount);

							if(totToAlloc != 0)
							{
								unallocPayment.mTransactionID = data.SQLGetId(reader, 0);
								unallocPayment.mIsPayment = true;
								unallocPayment.mDateCreated = reader.GetDateTime(1);
								unallocPayment.mComments = data.SQLGetString(reader, 2);
								// The remainder is stored negated, so a 300 remainder becomes
								// -300. This is where payments differ from the expense rows added
								// later, which keep their sign.
								unallocPayment.mAmount = totToAlloc * -1;

								// UnallocatedPayments is a struct (its fields are assigned on an
								// unassigned local), so each add copies the current values.
								// Reusing the variable across rows is therefore harmless.
								addUnallocPaym(unallocPayment, ref unallocArray);
							}
						}
					}
				}

				// Runs after the payment reader has been disposed. Expense rows are appended to
				// the same list, or a new list is created if no payment had a remainder.
				getExpenseTypes(accountID, ref unallocArray);
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Invoices", ex);
			}

			return unallocArray;
		}

		/// <summary>
		/// Appends the account's non-commission expense transactions that still have an unallocated
		/// remainder to unallocArray. These entries have mIsPayment set to false.
		/// </summary>
		private void getExpenseTypes(int accountID, ref List<Structs.UnallocatedPayments> unallocArray)
		{
			Structs.UnallocatedPayments unallocPayment = initUnallocPaym();
			string cmdText;
			decimal totToAlloc = 0;
			decimal typeAmount = 0;
			decimal invAmount = 0;

			try
			{
				cmdText = "SELECT SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments,SUM(DISTINCT SdTransactions.Amount),SUM(SxInvoiceTransaction.Amount) FROM SdTransactions LEFT OUTER JOIN SxInvoiceTransaction ON SdTransactions.TransactionID=SxInvoiceTransaction.TransactionID WHERE SdTransactions.AccountID=" + accountID + " AND (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID<>" + ((int)Enums.ExpenseTypes.Commission) + ") AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL GROUP BY SdTransactions.TransactionID,SdTransactions.DateCreated,SdTransactions.Comments";
				
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						while (reader.Read())
						{
							invAmount = 0;
							totToAlloc = typeAmount = invAmount = 0;
							typeAmount = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3);
							invAmount = reader.IsDBNull(4) ? 0 : reader.GetDecimal(4);

							// The amount's sign is kept and moved toward zero by the absolute link
							// total. Example: -300 with 100 linked gives -200, and 300 with 100
							// linked gives 200.
							if(typeAmount < 0)
								totToAlloc = typeAmount + (invAmount < 0 ? invAmount * -1 : invAmount);
							else
								totToAlloc = typeAmount - (invAmount < 0 ? invAmount * -1 : invAmount);

							if(totToAlloc != 0)
							{
								unallocPayment.mTransactionID = data.SQLGetId(reader, 0);
								unallocPayment.mIsPayment = false;
								unallocPayment.mDateCreated = reader.GetDateTime(1);
								unallocPayment.mComments = data.SQLGetString(reader, 2);
								unallocPayment.mAmount = totToAlloc;

								addUnallocPaym(unallocPayment, ref unallocArray);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Invoices", ex);
			}
		}

		/// <summary>
		/// Same copy-and-replace append as addInvoice, used for unallocated payment entries. It
		/// creates the list on the first call.
		/// </summary>
		private void addUnallocPaym(Structs.UnallocatedPayments unallocPayment, ref List<Structs.UnallocatedPayments> unallocPaymentArray)
		{
			List<Structs.UnallocatedPayments> newArray = null;

			if(unallocPaymentArray == null)
			{
				unallocPaymentArray = new List<Structs.UnallocatedPayments>();
				unallocPaymentArray.Add(unallocPayment);
			}
			else
			{
				newArray = new List<Structs.UnallocatedPayments>();

				for(int i = 0; i < unallocPaymentArray.Count; i++)
				{
					newArray.Add(unallocPaymentArray[i]);
				}
				
				newArray.Add(unallocPayment);
			}

			if(newArray != null)
				unallocPaymentArray = newArray;
		}

		/// <summary>
		/// Reports whether the single transaction's Amount is below zero. A missing row or a NULL
		/// amount gives false.
		/// </summary>
		public static bool IsNegativeAmount(int pTranID)
		{
			string cmdText;
			bool isNegative = false;

			try
			{
				cmdText = "SELECT Amount FROM SdTransactions WHERE TransactionID=" + pTranID;

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						if (reader.Read())
						{
							if((reader.IsDBNull(0) ? 0 : reader.GetDecimal(0)) < 0)
								isNegative = true;
							else
								isNegative = false;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Payments", ex);
			}

			return isNegative;
		}

		/// <summary>
		/// Inserts one SxInvoiceTransaction row that links the transaction to the invoice for
		/// pAmount, flagged as payment, allocated and not cancelled. Returns true when the insert
		/// affected at least one row.
		/// </summary>
		public static bool SavePaymentAllocation(int pTransactionID, int pInvoiceID, decimal pAmount, System.DateTime pDateCreated)
		{
			bool ret = false;
			string cmdText;
			int linkID = -1;

			try
			{
				// The LinkID comes from the sequence before the insert, so the id is known without
				// reading it back.
				linkID = SdlSequence.GetNextValue("SxInvoiceTransaction");

				cmdText = "INSERT INTO SxInvoiceTransaction (LinkID,InvoiceID,TransactionID,Amount,IsPayment,IsAllocated,IsCancelled,DateCreated) VALUES (@LinkID,@InvoiceID,@TransactionID,@Amount,@IsPayment,@IsAllocated,@IsCancelled,@DateCreated)";

				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
				
					data.AddParameter("@LinkID", System.Data.DbType.Int32, linkID, System.Data.ParameterDirection.Input);
					data.AddParameter("@InvoiceID", System.Data.DbType.Int32, pInvoiceID, System.Data.ParameterDirection.Input);
					data.AddParameter("@TransactionID", System.Data.DbType.Int32, pTransactionID, System.Data.ParameterDirection.Input);
					data.AddParameter("@Amount", System.Data.DbType.Decimal, pAmount, System.Data.ParameterDirection.Input);
					data.AddParameter("@IsPayment", System.Data.DbType.Boolean, true, System.Data.ParameterDirection.Input);
					data.AddParameter("@IsAllocated", System.Data.DbType.Boolean, true, System.Data.ParameterDirection.Input);
					data.AddParameter("@IsCancelled", System.Data.DbType.Boolean, false, System.Data.ParameterDirection.Input);
					data.AddParameter("@DateCreated", System.Data.DbType.DateTime, pDateCreated, System.Data.ParameterDirection.Input);

					// Once this row exists, the link sums in GetUnallocatedPayments,
					// GetUnallocatedPaymentsArray and GetUnallocatedPaymentsTotal shrink by
					// pAmount, and getInvoicePayments includes it.
					ret = data.ExecuteNonQuery() > 0;
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not allocate payment", ex);
			}

			return ret;
		}

		/// <summary>
		/// Returns the account's total payment amount minus everything already linked to invoices
		/// from those payments, in one query. Unlike the per-transaction lists, it does not exclude
		/// reservation-linked payments.
		/// </summary>
		public static decimal GetUnallocatedPaymentsTotal(int pAccountID)
		{
			string cmdText;
			decimal payments = 0;

			try
			{
				// The subquery's sum is replaced by 0 when no links exist, so it cannot turn the
				// result NULL. Example: payments of -500 and -300 with links of -200 give -800 -
				// (-200) = -600. The @AccountID parameter is used in both the outer query and the
				// subquery.
				cmdText = "SELECT (SUM(SdTransactions.Amount) - ISNULL((SELECT SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction INNER JOIN SdTransactions as tr ON SxInvoiceTransaction.TransactionID=tr.TransactionID WHERE tr.PaymentTypeID IS NOT NULL AND tr.AccountID=@AccountID AND tr.Cancel_TransactionID IS NULL), 0)) as paym FROM SdTransactions WHERE SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.AccountID=@AccountID AND SdTransactions.Cancel_TransactionID IS NULL";
				
				using (IDatabase data = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
				{
					data.CreateCommand(cmdText);
					data.AddParameter("@AccountID", System.Data.DbType.Int32, pAccountID, System.Data.ParameterDirection.Input);

					using (System.Data.Common.DbDataReader reader = data.ExecuteReader())
					{
						if (reader.Read())
						{
							// With no payments at all, the outer SUM is NULL and the method
							// returns 0.
							payments = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				throw new System.Exception("Could not get Debtors Payments", ex);
			}

			return payments;
		}
	}
}
