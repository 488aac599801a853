/*
 * Builds and runs SQL Server queries that report active reservations and their outstanding
 * amounts, either grouped by reservation status or listed one reservation at a time. The two
 * summary methods share one SQL builder, getVerificationTransStatusSQLString, and differ only in
 * output: a DataTable, or a list of structs in which the no-show groups are merged into a single
 * entry. The two detail methods build the same per-reservation query. One fills a DataTable; the
 * other rounds the amount and maps each row to a struct. Every method opens its own database
 * handler, runs the statement once and wraps any exception in a new Exception that carries a fixed
 * message.
 */
namespace BelraBex
{
	using DatabaseHandlers;
	using DatabaseHandlers.DatabaseInterface;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Linq;

	public partial class SdhDebtor
	{
		/// <summary>
		/// Returns the grouped per-status summary as the first table of the filled DataSet. If the
		/// adapter yields no tables, the caller gets an empty DataTable rather than null.
		/// </summary>
		public static DataTable GetAllReservationTransactionsDataTable()
		{
			DataTable dt = new DataTable();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			try
			{
				// With true and false, the builder returns the grouped, non-count query whose
				// filter has no parameters, so no parameters need to be added to the command.
				sb.Append(getVerificationTransStatusSQLString(true, false));

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(sb.ToString());

					DataSet ds = new DataSet();
					using (DbDataAdapter adapter = db.CreateAdapter())
					{
						adapter.Fill(ds);
					}

					// The starting empty DataTable is kept when the fill produces no tables.
					if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
					{
						dt = ds.Tables[0];
					}
				}
			}
			catch (Exception ex) { throw new Exception("BelraBex.SdhDebtors : Error getting Verification Transactions DataSet...", ex); }

			return dt;
		}

        private static string getVerificationTransStatusSQLString(bool pAllReservationsByStatus, bool pDoCount, bool pOnlyHistoric = false)
        {
            string sql = "";

            if (pDoCount)
            {
                sql += "SELECT COUNT (NoShow)";
            }
            else
            {
                // The columns, by index, are: 0 NoShow, 1 status ID, 2 description, 3 reservation
                // count, 4 balance. A no-show row reports status -2 and the label 'No Show'
                // whatever its real status. ROUND with a non-zero third argument truncates in SQL
                // Server, so 12.349 becomes 12.34.
                sql += "SELECT DISTINCT (NoShow),"
                + "case when NoShow = 1 then -2 else SdlReservationStatuses.ReservationStatusID end,"
                + "case when NoShow = 1 then 'No Show' else SdlReservationStatuses.Description end,"
                + "COUNT(ReservationID),"
                + "ROUND(SUM(BalanceCompany) + SUM(BalanceGuest), 2, 1)";
            }

            // Every variant keeps only active reservations and leaves out status 5. The alias R is
            // rewritten to the table name further down.
            string filter = " WHERE R.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND R.ReservationStatusID <> " + 5.ToString();

            if (pAllReservationsByStatus)
            {
                // In the all-reservations form, status 3 is also left out, and no-shows stay in.
                filter += " AND R.ReservationStatusID<>" + 3.ToString();
            }
            else
            {
                // The stricter form drops no-shows and complimentary or inactive reservation
                // types. It keeps a stay only if its number of nights is greater than its count of
                // non-zero, uncancelled accommodation transactions whose
                // TransferedFrom_ReservationID is this reservation. For example, 3 nights with 2
                // such charges is kept, and 3 nights with 3 such charges is dropped.
                filter += " AND R.NoShow=" + DatabaseHandler.SQLBoolean(false)
                    + " AND R.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes WHERE SdlReservationTypes.IsComplimentary=" + DatabaseHandler.SQLBoolean(false) + " AND SdlReservationTypes.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")"
                    + " AND (DATEDIFF(dd, R.DateArrival, R.DateDepart)  > (SELECT COUNT(*) FROM SdTransactions"
                    + " INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID"
                    + " INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID"
                    + " WHERE SdlProductTypes.ProductTypeType=" + (int)Enums.ProductTypeTypes.IsAccommodation + " AND SdTransactions.Amount<>0 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransferedFrom_ReservationID=R.ReservationID))";

                if (pOnlyHistoric)
                {
                    // Historic mode keeps stays that departed before @DateArrival.
                    filter += " AND R.DateDepart<@DateArrival";
                }
                else
                {
                    // Otherwise a stay is kept only if it arrived on or before @DateArrival and
                    // departs after @DateDepart.
                    filter += " AND R.DateDepart>@DateDepart AND R.DateArrival<=@DateArrival";
                }
            }

            // Every "R." in the filter becomes "SdReservations.", so the filter text must not
            // contain "R." anywhere else. Because the grouping includes the real status, no-shows
            // of different statuses come back as separate rows that all carry -2.
            sql += " FROM SdReservations " +
                    " INNER JOIN SdlReservationStatuses ON SdReservations.ReservationStatusID=SdlReservationStatuses.ReservationStatusID" +
                    filter.Replace("R.", "SdReservations.") +
                    " GROUP BY NoShow,SdlReservationStatuses.ReservationStatusID,SdlReservationStatuses.Description";

            return sql;
        }

		/// <summary>
		/// Reads the grouped summary into structs. When pFormTypeAllReservations is true, the
		/// separate -2 rows are collapsed into one "No Shows" entry placed at the end of the list.
		/// </summary>
		public static List<Structs.AllResersTransactionsStruct> GetAllWebReservationTransactions(bool pFormTypeAllReservations)
		{
			List<Structs.AllResersTransactionsStruct> resList = new List<Structs.AllResersTransactionsStruct>();
			Structs.AllResersTransactionsStruct _res = new Structs.AllResersTransactionsStruct();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Text.StringBuilder AllSpecificReservationsBy = new System.Text.StringBuilder();

			try
			{
				// Uses the same grouped query as the DataTable version, with no parameters to
				// bind.
				sb.Append(getVerificationTransStatusSQLString(true, false));

				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(sb.ToString());

					using (DbDataReader rdr = db.ExecuteReader())
					{
						while (rdr.Read())
						{
							// Column 0 (NoShow) is skipped. The status ID, name, count and balance
							// are read from columns 1 to 4.
							_res = new Structs.AllResersTransactionsStruct
							{
								ReservationStatusID = db.SQLGetId(rdr, 1),
								ReservationStatusName = db.SQLGetString(rdr, 2),
								ReservationsCount = db.SQLGetId(rdr, 3),
								AmountDuo = db.SQLGetDecimal(rdr, 4)
							};

							resList.Add(_res);
						}
					}
				}

				// With the flag false, the list keeps one -2 row for each underlying status.
				if (pFormTypeAllReservations == true)
				{
					int NoShowCount = 0;
					decimal balanceNS = 0;
					// NB // Merge NoShows into one entity
					List<Structs.AllResersTransactionsStruct> tempResListNS = new List<Structs.AllResersTransactionsStruct>();


					// Copy NoShow objects into new list and then delete For-Each-Group-Immediate-&-Permanent
					for (int x = 0; x < resList.Count; x++)
					{
						// The -2 rows are copied first, so their totals can still be added up
						// after they are removed from resList.
						if (resList[x].ReservationStatusID == -2)
						{
							tempResListNS.Add(resList[x]);
						}
					}

					for (int x = 0; x < resList.Count; x++)
					{
						if (resList[x].ReservationStatusID == -2)
						{
							// Remove drops the first element equal to the one at x.
							resList.Remove(resList[x]);
							// Removing an element shifts the later elements down by one, so x is
							// stepped back. Without this, the next element would be skipped and
							// two -2 rows in a row would leave one behind.
							x--;
						}
					}

					// Loop temp list and add up record values
					for (int x = 0; x < tempResListNS.Count; x++)
					{
						if (tempResListNS[x].ReservationStatusID == -2)
						{
							// For example, groups of (3, 100.50) and (2, 40.25) sum to a count of
							// 5 and a balance of 140.75.
							balanceNS = balanceNS + tempResListNS[x].AmountDuo;
							NoShowCount = NoShowCount + Convert.ToInt32(tempResListNS[x].ReservationsCount);

						}
					}

					//Merge NS Totals into one List Object
					Structs.AllResersTransactionsStruct _resNS = new Structs.AllResersTransactionsStruct();
					// The merged entry is added even when no -2 rows were read. In that case it
					// has a count of 0 and an amount of 0.
					_resNS.ReservationStatusID = -2;
					_resNS.ReservationStatusName = "No Shows";
					_resNS.ReservationsCount = NoShowCount;
					_resNS.AmountDuo = balanceNS;

					//Add merged NoShow entries to Out object
					resList.Add(_resNS);

				}

			}
			catch (Exception ex) { throw new Exception("BelraBex.SdhDebtors : Error getting Verification Transactions DataSet...", ex); }

			return resList;
		}

		/// <summary>
		/// Lists the reservations behind one summary row, or counts them when pDoCount is true.
		/// pReservationStatusID -2 selects no-shows. A pAccountID above zero limits the result to
		/// that agent. pVerifyZeroValueAccom, or a real date range, adds date filters that bind
		/// pStartDate and pEndDate.
		/// </summary>
		public static DataTable GetResDebtorsByResStatusDataTable(bool pDoCount, bool pVerifyZeroValueAccom, int pReservationStatusID, int pAccountID, DateTime pStartDate, DateTime pEndDate)
		{
			DataTable dt = new DataTable();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Text.StringBuilder sbP = new System.Text.StringBuilder();

			try
			{
				// This correlated subquery adds up allocated invoice lines that are marked as
				// payments and are not cancelled, on uncancelled invoices of the current
				// reservation whose transaction is not cancelled. Because AND binds tighter than
				// OR, the single OR splits it into two branches. One branch requires a
				// PaymentTypeID, the other an ExpenseTypeID. A line matching either branch is
				// counted once. ISNULL returns 0 when nothing matches.
				sbP.Append("(" +
								   "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction" +
								   " INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID" +
								   " INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID" +
								   " WHERE (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.PaymentTypeID IS NOT NULL) AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " OR (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ") AND (SdInvoices.AccountID IS NOT NULL)" +
								   " AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID) AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")" +
								   " AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ") AND (SdTransactions.ExpenseTypeID IS NOT NULL))");

				if (pDoCount)
				{
					// The count form returns a single column with no per-row detail.
					sb.Append("SELECT COUNT(SdReservations.ReservationID)");
				}
				else
				{
					sb.Append("SELECT SdReservations.ReservationID");
					// The guest name comes from the contacts table whose name SdlCache supplies. A
					// null first name becomes an empty string before the space and the last name.
					sb.Append(",(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=SdReservations.ContactID)");
					sb.Append(",(SELECT P.Name + ' - ' + P.Description FROM SdlProducts P WHERE P.ProductID=SdReservations.ProductID)");
					sb.Append(",SdReservations.DateArrival");
					sb.Append(",SdReservations.DateDepart");
					// Sums the uncancelled transactions of the reservation. When pAccountID is
					// above zero, only transactions posted to that account are included.
					string d = "SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID" + (pAccountID > 0 ? " AND SdTransactions.AccountID = " + pAccountID.ToString() : "");
					// Column 5 is the transaction total plus the allocated payments from the
					// subquery, unrounded in this DataTable version.
					sb.Append(",((" + d + ") + " + sbP.ToString() + ")");

					sb.Append(",SdReservations.ReservationStatusID");
				}

				sb.Append(" FROM SdReservations");
				sb.Append(" INNER JOIN SdlReservationStatuses ON SdReservations.ReservationStatusID=SdlReservationStatuses.ReservationStatusID");
				sb.Append(" WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true));

				// The -2 status from the summaries is turned back into "no-show and status not 3",
				// which matches the all-reservations grouping that also leaves out status 3.
				if (pReservationStatusID == -2)
				{
					sb.Append(" AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND SdlReservationStatuses.ReservationStatusID <>" + 3.ToString());
				}
				else
				{
					// Any other value selects that exact status, excluding no-shows, so the
					// no-show rows are not counted twice.
					sb.Append(" AND SdReservations.ReservationStatusID=" + pReservationStatusID.ToString() + " AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false));
				}

				if (pAccountID > 0)
				{
					// The same pAccountID also limits the transaction sum in column 5.
					sb.Append(" AND SdReservations.Agent_AccountID=" + pAccountID.ToString());
				}

				if (pVerifyZeroValueAccom)
				{
					// With the zero-value check on, both parameters are used and both are added
					// to the command.
					sb.Append(" AND SdReservations.DateDepart>@DateDepart AND SdReservations.DateArrival<=@DateArrival");
					sb.Append(" AND SdReservations.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes WHERE SdlReservationTypes.IsComplimentary=" + DatabaseHandler.SQLBoolean(false));
					sb.Append(" AND SdlReservationTypes.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")");
					// This keeps a stay only if its number of nights is greater than its count of
					// non-zero, uncancelled accommodation transactions transferred from it. For
					// example, a 4-night stay with 3 such charges is kept.
					sb.Append(" AND (DATEDIFF(dd, SdReservations.DateArrival, SdReservations.DateDepart) >");
					sb.Append(" (SELECT COUNT(*) FROM SdTransactions");
					sb.Append(" INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID");
					sb.Append(" INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID");
					sb.Append(" WHERE SdlProductTypes.ProductTypeType=" + (int)Enums.ProductTypeTypes.IsAccommodation);
					sb.Append(" AND SdTransactions.Amount<>0 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransferedFrom_ReservationID=SdReservations.ReservationID))");
				}
				else
				{
					// MinValue and MaxValue mean no bound. The range filter applies only when both
					// ends are real dates.
					if (pStartDate.Date != DateTime.MinValue.Date && pEndDate.Date != DateTime.MaxValue.Date)
					{
						// This is an overlap test. For a range from 1 to 5 March, a stay from 4 to
						// 6 March passes, because 6 is on or after 1 and 4 is before 5.
						sb.Append(" AND SdReservations.DateDepart >= @DateArrival AND SdReservations.DateArrival < @DateDepart");
						sb.Append(" AND SdReservations.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes WHERE SdlReservationTypes.IsComplimentary=" + DatabaseHandler.SQLBoolean(false));
						sb.Append(" AND SdlReservationTypes.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")");
					}
				}


				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(sb.ToString());

					// This condition must stay in step with the two branches above that write the
					// parameter names into the SQL. Otherwise the statement would name parameters
					// that were never added.
					if (pVerifyZeroValueAccom || (pStartDate.Date != DateTime.MinValue.Date && pEndDate.Date != DateTime.MaxValue.Date))
					{
						// Only the date part is sent, so any time of day in the arguments is
						// dropped.
						db.AddParameter("@DateArrival", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
						db.AddParameter("@DateDepart", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
					}

					DataSet ds = new DataSet();
					using (DbDataAdapter adapter = db.CreateAdapter())
					{
						adapter.Fill(ds);
					}

					// As with the summary, the result is an empty DataTable when the fill returns
					// no tables.
					if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
					{
						dt = ds.Tables[0];
					}
				}
			}
			catch (Exception ex) { throw new Exception("BelraBex.SdhDebtors : Error getting Res DebtorsBy Res Status DataTable...", ex); }

			return dt;
		}

		/// <summary>
		/// Builds the same reservation query as GetResDebtorsByResStatusDataTable, with the same
		/// filters and parameters. The amount column is truncated to two decimals, and each row is
		/// read into a DebtorReservationsByStatus struct.
		/// </summary>
		public static List<Structs.DebtorReservationsByStatus> GetWebResDebtorsByResStatus(bool pDoCount, bool pVerifyZeroValueAccom, int pReservationStatusID, int pAccountID, DateTime pStartDate, DateTime pEndDate)
		{
			List<Structs.DebtorReservationsByStatus> resList = new List<Structs.DebtorReservationsByStatus>();
			Structs.DebtorReservationsByStatus _res = new Structs.DebtorReservationsByStatus();

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			System.Text.StringBuilder sbP = new System.Text.StringBuilder();

			try
			{
				sbP.Append("(" +
								   "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction" +
								   " INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID" +
								   " INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID" +
								   " WHERE (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SdTransactions.PaymentTypeID IS NOT NULL) AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " OR (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID)" +
								   " AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ")" +
								   " AND (SdTransactions.Cancel_TransactionID IS NULL) AND (SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ") AND (SdInvoices.AccountID IS NOT NULL)" +
								   " AND (SdInvoices.AccountID IS NOT NULL) AND (SdInvoices.ReservationID IS NOT NULL) AND (SdInvoices.ReservationID = SdReservations.ReservationID) AND (SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")" +
								   " AND (SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") AND (SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + ") AND (SdTransactions.ExpenseTypeID IS NOT NULL))");

				if (pDoCount)
				{
					sb.Append("SELECT COUNT(SdReservations.ReservationID)");
				}
				else
				{
					sb.Append("SELECT SdReservations.ReservationID");
					sb.Append(",(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=SdReservations.ContactID)");
					sb.Append(",(SELECT P.Name + ' - ' + P.Description FROM SdlProducts P WHERE P.ProductID=SdReservations.ProductID)");
					sb.Append(",SdReservations.DateArrival");
					sb.Append(",SdReservations.DateDepart");

					string d = "SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID" + (pAccountID > 0 ? " AND SdTransactions.AccountID = " + pAccountID.ToString() : "");
					// ROUND(..., 2, 1) truncates rather than rounds. For example, 150.759 becomes
					// 150.75.
					sb.Append(",ROUND(((" + d + ") + " + sbP.ToString() + "), 2, 1)");

					sb.Append(",SdReservations.ReservationStatusID");
				}

				sb.Append(" FROM SdReservations");
				sb.Append(" INNER JOIN SdlReservationStatuses ON SdReservations.ReservationStatusID=SdlReservationStatuses.ReservationStatusID");
				sb.Append(" WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true));

				if (pReservationStatusID == -2)
				{
					// A status of -2 means no-shows of any status except 3, in the same way as the
					// DataTable version.
					sb.Append(" AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND SdlReservationStatuses.ReservationStatusID <>" + 3.ToString());
				}
				else
				{
					sb.Append(" AND SdReservations.ReservationStatusID=" + pReservationStatusID.ToString() + " AND SdReservations.NoShow=" + DatabaseHandler.SQLBoolean(false));
				}

				if (pAccountID > 0)
				{
					sb.Append(" AND SdReservations.Agent_AccountID=" + pAccountID.ToString());
				}

				if (pVerifyZeroValueAccom)
				{
					// @DateDepart is bound to pEndDate and @DateArrival to pStartDate, so this
					// keeps stays that arrive on or before the start date and depart after the end
					// date.
					sb.Append(" AND SdReservations.DateDepart>@DateDepart AND SdReservations.DateArrival<=@DateArrival");
					sb.Append(" AND SdReservations.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes WHERE SdlReservationTypes.IsComplimentary=" + DatabaseHandler.SQLBoolean(false));
					sb.Append(" AND SdlReservationTypes.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")");
					sb.Append(" AND (DATEDIFF(dd, SdReservations.DateArrival, SdReservations.DateDepart) >");
					sb.Append(" (SELECT COUNT(*) FROM SdTransactions");
					sb.Append(" INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID");
					sb.Append(" INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID");
					sb.Append(" WHERE SdlProductTypes.ProductTypeType=" + (int)Enums.ProductTypeTypes.IsAccommodation);
					sb.Append(" AND SdTransactions.Amount<>0 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransferedFrom_ReservationID=SdReservations.ReservationID))");
				}
				else
				{
					if (pStartDate.Date != DateTime.MinValue.Date && pEndDate.Date != DateTime.MaxValue.Date)
					{
						sb.Append(" AND SdReservations.DateDepart >= @DateArrival AND SdReservations.DateArrival < @DateDepart");
						sb.Append(" AND SdReservations.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes WHERE SdlReservationTypes.IsComplimentary=" + DatabaseHandler.SQLBoolean(false));
						sb.Append(" AND SdlReservationTypes.IsActive=" + DatabaseHandler.SQLBoolean(true) + ")");
					}
				}


				using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
				{
					db.CreateCommand(sb.ToString());

					// The parameters are added only when the SQL above has referenced them.
					if (pVerifyZeroValueAccom || (pStartDate.Date != DateTime.MinValue.Date && pEndDate.Date != DateTime.MaxValue.Date))
					{
						db.AddParameter("@DateArrival", DbType.DateTime, pStartDate.Date, ParameterDirection.Input);
						db.AddParameter("@DateDepart", DbType.DateTime, pEndDate.Date, ParameterDirection.Input);
					}


					using (DbDataReader rdr = db.ExecuteReader())
					{
						while (rdr.Read())
						{
							// The struct fields follow the seven columns of the non-count SELECT
							// in order, from ReservationID at index 0 to ReservationStatusID at
							// index 6.
							_res = new Structs.DebtorReservationsByStatus
							{
								ReservationID = db.SQLGetId(rdr, 0),
								GuestName = db.SQLGetString(rdr, 1),
								ProductName = db.SQLGetString(rdr, 2),
								DateArrival = db.SQLGetDateTime(rdr, 3),
								DateDepart = db.SQLGetDateTime(rdr, 4),
								Amount = db.SQLGetDecimal(rdr, 5),
								ReservationStatusID = db.SQLGetId(rdr, 6)
							};
								
							resList.Add(_res);
						}
					}
				}
			}
			catch (Exception ex) { throw new Exception("BelraBex.SdhDebtors : Error GetWebResDebtorsByResStatus()...", ex); }

			return resList;
		}
	}
}
