/*
 * Builds the SQL text for debtor ageing statistics. There is one query per kind of outstanding
 * item: guest-debtor allocations, account charges, payments, expenses, invoice allocations and
 * guest balances. Each of these row queries returns the same fourteen columns in the same order
 * (AccountID, ReservationID, ContactID, account name, contact name, group name, arrival, comment,
 * remarks, Balance, AccountTypeID, InvoiceIDs, ReservationIDs, ContactInfo), so one reader can
 * consume any of them. They use @Date1 as the upper date bound and, unless the ageing is balance
 * or days120, @Date2 as the lower bound, and the caller must bind those parameters.
 * GetDebtorAlloctions runs the allocations query through getdebtors and adds up the balances.
 */
using System;
using System.Data;
using DatabaseHandlers;

namespace BelraBex
{
    public partial class SdhDebtor
    {
		#region statistics

		#region guest debtor

		/// <summary>
		/// Returns one row per account and reservation pair for transactions that carry both IDs
		/// and are linked to a non-cancelled, allocated invoice transaction. Balance is a
		/// correlated subquery, so the date window limits only the summed amount and not which
		/// pairs are listed.
		/// </summary>
		private static string guestDebtorsAllocationsSQL(Enums.totAgeing pAgeing, int pAccountID)
		{
			string sub = "";
			string sql = "";

			// This first filter uses the unqualified AccountID because it goes into the balance
			// subquery, where the inner SdTransactions is the unaliased table.
			if (pAccountID > 0)
			{
				sql = " AND AccountID = " + pAccountID + " ";
			}

			// The subquery re-applies the outer row's account and reservation, so each group sums
			// only its own transactions. Its upper bound is inclusive (<=@Date1), whereas the
			// charge, payment and expense queries use a strict bound.
			sub = "SELECT SUM(Amount) AS Expr1 FROM SdTransactions " +
					"WHERE Cancel_TransactionID IS NULL " +
					"AND AccountID IS NOT NULL " + sql + " " +
					"AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID " +
					"AND ReservationID=SdTransactions_1.ReservationID " +
					"AND TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ") AND DateEffective<=@Date1";
			// For balance and days120 only the @Date1 bound applies, so everything up to that date
			// counts. For other ageings, amounts on or before @Date2 are left out.
			if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
			{
				sub += " AND DateEffective>@Date2";
			}

			// Update string
			if (pAccountID > 0)
			{
				// The filter is rebuilt with the SdTransactions_1 alias for the outer WHERE. This
				// must come after sub is built, since sub has already taken the unqualified form.
				sql = " AND SdTransactions_1.AccountID = " + pAccountID + " ";
			}

			// NULL stands in the ContactID position so the column order matches the other queries.
			// The contact name comes from the reservation's contact, and no ISNULL guards
			// Firstname here.
			return "SELECT SdTransactions_1.AccountID,SdTransactions_1.ReservationID,NULL," +
						"(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID)," +
						"(SELECT Firstname + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID))," +
						"(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)," +
						"(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)," +
						"(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID)," +
						"(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)," +
						"(" + sub + ") AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID)" +
						getDebtorInvoicesSQLString("SdTransactions_1.AccountID", "NULL", "SdTransactions_1.ReservationID") +
						" AS InvoiceIDs" +
						getDebtorReservationSQLString("SdTransactions_1.AccountID", "SdTransactions_1.ReservationID") +
						" AS ReservationIDs,(CASE WHEN SdTransactions_1.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdTransactions_1.AccountID) END) AS ContactInfo " +
						"FROM SdTransactions AS SdTransactions_1 " +
						"WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) " +
						"AND (SdTransactions_1.AccountID IS NOT NULL) " + sql + " " +
						"AND (SdTransactions_1.ReservationID IS NOT NULL) " +
						"AND SdTransactions_1.TransactionID IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ") " +
						"GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID " +
						"ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";
		}

		/// <summary>
		/// Returns unallocated charges held at account level: rows with an account, no reservation,
		/// and a product or levy ID. They are summed per account, reservation and contact over
		/// DateEffective.
		/// </summary>
		private static string chargesSQL(Enums.totAgeing pAgeing, int pAccountID)
		{
			string sub = "";
			string sql = "";

			// A pAccountID of zero or less means no account filter, so every account with matching
			// transactions is listed.
			if (pAccountID > 0)
			{
				sql = " AND SdTransactions.AccountID = " + pAccountID + " ";
			}

			// ISNULL(Firstname,'') lets a contact with no first name still show ' ' plus the last
			// name. The upper bound here is strict, so transactions dated exactly @Date1 are left
			// out.
			sub = "SELECT SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SUM(Amount)) AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)" + getDebtorInvoicesSQLString("SdTransactions.AccountID", "SdTransactions.ContactID", "SdTransactions.ReservationID") + " AS InvoiceIDs" + getDebtorReservationSQLString("SdTransactions.AccountID", "SdTransactions.ReservationID") + " AS ReservationIDs,(CASE WHEN SdTransactions.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdTransactions.AccountID) END) AS ContactInfo " + "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL " + sql + " AND SdTransactions.ReservationID IS NULL AND DateEffective<@Date1";
			if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
			{
				sub += " AND DateEffective>@Date2";
			}

			// Any transaction linked to a non-cancelled invoice transaction is excluded, whether
			// allocated or not, so only charges not yet invoiced are summed.
			sub += " AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") " + "GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID " + "ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID";

			return sub;
		}

		private static string paymentsSQL(Enums.totAgeing pAgeing, int pAccountID)
		{
			string sub = "";
			string sql = "";

			if (pAccountID > 0)
			{
				sql = " AND SdTransactions.AccountID = " + pAccountID + " ";
			}

			sub = "SELECT SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SUM(Amount)) AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)" + getDebtorInvoicesSQLString("SdTransactions.AccountID", "SdTransactions.ContactID", "SdTransactions.ReservationID") + " AS InvoiceIDs" + getDebtorReservationSQLString("SdTransactions.AccountID", "SdTransactions.ReservationID") + " AS ReservationIDs,(CASE WHEN SdTransactions.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdTransactions.AccountID) END) AS ContactInfo " + "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL " + sql + " AND SdTransactions.ReservationID IS NULL AND BankDate<@Date1";
			if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
			{
				sub += " AND BankDate>@Date2";
			}

			// Only links that are both not cancelled and not allocated exclude a payment, so a
			// payment whose only live links are allocated still counts here.
			sub += " AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") " + "GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID " + "ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID";

			return sub;
		}

		/// <summary>
		/// Same shape as the payments query but selects expense rows (ExpenseTypeID set) and ages
		/// them on DateEffective.
		/// </summary>
		private static string expensesSQL(Enums.totAgeing pAgeing, int pAccountID)
		{
			string sub = "";
			string sql = "";

			if (pAccountID > 0)
			{
				sql = " AND SdTransactions.AccountID = " + pAccountID + " ";
			}

			sub = "SELECT SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID),(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID),(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions.ReservationID),(SUM(Amount)) AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions.AccountID)" + getDebtorInvoicesSQLString("SdTransactions.AccountID", "SdTransactions.ContactID", "SdTransactions.ReservationID") + " AS InvoiceIDs" + getDebtorReservationSQLString("SdTransactions.AccountID", "SdTransactions.ReservationID") + " AS ReservationIDs,(CASE WHEN SdTransactions.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdTransactions.AccountID) END) AS ContactInfo " + "FROM SdTransactions AS SdTransactions WHERE (SdTransactions.Cancel_TransactionID IS NULL) AND SdTransactions.AccountID IS NOT NULL " + sql + " AND SdTransactions.ReservationID IS NULL AND DateEffective<@Date1";
			if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
			{
				sub += " AND DateEffective>@Date2";
			}

			// The exclusion matches the payments query: only live, unallocated links remove an
			// expense from the sum.
			sub += " AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") " + "GROUP BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID " + "ORDER BY SdTransactions.AccountID, SdTransactions.ReservationID, SdTransactions.ContactID";

			return sub;
		}

		/// <summary>
		/// Sums allocated payment and expense amounts per invoice account, reservation and contact
		/// by joining invoice-transaction links to their invoices and transactions. Balance is the
		/// link Amount, not the transaction Amount.
		/// </summary>
		private static string allocationsSQL(Enums.totAgeing pAgeing, int pAccountID, int pResID)
		{
			string sql = "";
			string accountFilter = "";

			// With no account given, any invoice that has an account qualifies. If a reservation
			// is also given, the paying transaction's account must be one of that reservation's
			// other, agent or agent2 accounts, or one listed in SxReservationBillAccounts.
			if (pAccountID <= 0)
			{
				accountFilter = " AND SdInvoices.AccountID IS NOT NULL";
				if (pResID > 0)
				{
					accountFilter += " AND (SdTransactions.AccountID = (SELECT other_accountid FROM sdreservations where reservationid = " + pResID + ") OR" + " SdTransactions.AccountID = (SELECT agent_accountid FROM sdreservations where reservationid = " + pResID + ") OR" + " SdTransactions.AccountID = (SELECT agent2_accountid FROM sdreservations where reservationid = " + pResID + ") OR" + " SdTransactions.AccountID in (select X.AccountID from SxReservationBillAccounts X where X.ReservationID = " + pResID + "))";
				}
			}
			else
			{
				// With an account given, both the invoice and the paying transaction must belong
				// to it. For example, pAccountID 7 adds "SdInvoices.AccountID = 7 AND
				// SdTransactions.AccountID = 7".
				accountFilter = " AND SdInvoices.AccountID = " + pAccountID + " AND SdTransactions.AccountID = " + pAccountID + "";
			}
			// The reservation filter applies to the invoice, and it is added in both account
			// cases.
			if (pResID > 0)
			{
				accountFilter = accountFilter + " AND SdInvoices.ReservationID = " + pResID + " ";
			}

			// The paying transaction itself must have no reservation. Allocation date is taken
			// from BankDate with a strict @Date1 bound.
			sql = "SELECT SdInvoices.AccountID,SdInvoices.ReservationID,SdInvoices.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdInvoices.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdInvoices.ContactID),(SELECT GroupName FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdInvoices.AccountID),(SELECT Remarks FROM SdReservations WHERE ReservationID = SdInvoices.ReservationID),(SUM(SxInvoiceTransaction.Amount)) AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdInvoices.AccountID)" + getDebtorInvoicesSQLString("SdInvoices.AccountID", "SdInvoices.ContactID", "SdInvoices.ReservationID") + " AS InvoiceIDs" + getDebtorReservationSQLString("SdInvoices.AccountID", "SdInvoices.ReservationID") + " AS ReservationIDs,(CASE WHEN SdInvoices.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdInvoices.AccountID) END) AS ContactInfo " + "FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID " + "INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + "" + accountFilter + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND " + "SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NULL AND BankDate<@Date1";
			if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
			{
				sql = sql + " AND BankDate>@Date2";
			}
			// IsAllocated is unqualified and applies to the SxInvoiceTransaction link. Only links
			// that are not cancelled, are payments and are allocated are summed.
			sql = sql + " AND (SdTransactions.PaymentTypeID IS NOT NULL OR " + "SdTransactions.ExpenseTypeID IS NOT NULL) " + "AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " GROUP BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.ContactID ORDER BY SdInvoices.AccountID, SdInvoices.ReservationID, SdInvoices.ContactID";

			return sql;
		}

		/// <summary>
		/// Returns guest-level rows with no account but a reservation, grouped per reservation and
		/// contact. When pAgeAnalasys is false, the set of reservations included is wider than in
		/// age analysis.
		/// </summary>
		private static string guestDebtorsGuestsSQL(Enums.totAgeing pAgeing, bool pAgeAnalasys)
		{
			string sub = "";
			string balanceSql = "";

			// The guest balance has no date bound. It sums every non-cancelled transaction of that
			// reservation and contact, excluding those on live unallocated links, so ageing
			// decides only which reservations appear.
			balanceSql = "SELECT SUM(Amount) AS Expr1 FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND AccountID IS NULL AND ReservationID IS NOT NULL AND ReservationID=SdTransactions_1.ReservationID AND ContactID=SdTransactions_1.ContactID AND TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")";
            
			// AccountID is always NULL in these rows, so the helper columns take their
			// guest-invoice branches.
			sub = "SELECT SdTransactions_1.AccountID,SdTransactions_1.ReservationID,SdTransactions_1.ContactID,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID),(SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions_1.ContactID),(SELECT GroupName FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),(SELECT DateArrival FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),(SELECT Comment FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID),(SELECT Remarks FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID),(" + balanceSql + ") AS Balance,(SELECT AccountTypeID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountID = SdTransactions_1.AccountID)" + getDebtorInvoicesSQLString("SdTransactions_1.AccountID", "SdTransactions_1.ContactID", "SdTransactions_1.ReservationID") + " AS InvoiceIDs" + getDebtorReservationSQLString("SdTransactions_1.AccountID", "SdTransactions_1.ReservationID") + " AS ReservationIDs,(CASE WHEN SdTransactions_1.AccountID IS NOT NULL THEN (SELECT TOP 1 (Firstname + ' ' + Lastname + ' - ' + TelNumberWork + ' / ' + TelNumberCell) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE AccountID = SdTransactions_1.AccountID) END) AS ContactInfo FROM SdTransactions AS SdTransactions_1 WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) AND (SdTransactions_1.AccountID IS NULL) AND (SdTransactions_1.ReservationID IS NOT NULL) AND SdTransactions_1.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ")";

			// In age analysis a reservation is placed by its departure date: before @Date1 and,
			// for the bounded ageings, on or after @Date2. Note the inclusive lower bound, where
			// the other queries use a strict one.
			if (pAgeAnalasys)
			{
				sub += " AND ((SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)<@Date1";
				if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
				{
					sub += " AND (SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)>=@Date2";
				}
				sub += ")";
			}
			else
			{
				// Outside age analysis a row qualifies in any of three ways: its reservation has a
				// non-cancelled guest invoice for this contact, its departure falls in the window,
				// or the reservation is Confirmed or InHouse.
				sub = sub + " AND ((SdTransactions_1.ReservationID IN (SELECT SdInvoices.ReservationID FROM SdInvoices WHERE SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SdInvoices.ContactID = SdTransactions_1.ContactID AND SdInvoices.AccountID IS NULL AND SdInvoices.ReservationID IS NOT NULL";
				
				sub += ")) OR (((SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)<@Date1";

				if (pAgeing != Enums.totAgeing.balance && pAgeing != Enums.totAgeing.days120)
				{
					sub += " AND (SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)>=@Date2";
				}

				// The status constants are cast to int and written into the text. The closing
				// brackets close the nested OR group opened above, so the pieces must stay in this
				// order.
				sub += ") OR (((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + ((int)Enums.ReservationStatusConsts.Confirmed) + ") OR ((SELECT ReservationStatusID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID)=" + ((int)Enums.ReservationStatusConsts.InHouse) + "))))";

			}

			// The GROUP BY keys match the correlation keys of balanceSql, which keeps one balance
			// per group.
			sub += " GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID, SdTransactions_1.ContactID ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID, SdTransactions_1.ContactID";

			return sub;
		}

		#endregion /guest debtor

		#region get debtor allocation string

		/// <summary>
		/// Returns a scalar SQL expression summing allocated payment and expense amounts on account
		/// invoices for the reservation given by pReservationIDField. ISNULL yields 0 when nothing
		/// matches. The field, and both params, are SQL text inserted as written, such as a column
		/// name or a parameter name.
		/// </summary>
		public static string GetDebtorAlloctionSQL(bool pDoDates, string pParam1, string pParam2, string pReservationIDField)
		{
			string sql = "SELECT isnull(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction " +
						 "INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID " +
						 "INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE " +
						 "SdInvoices.AccountID IS NOT NULL AND SdInvoices.AccountID IS NOT NULL " +
						 "AND SdInvoices.ReservationID IS NOT NULL AND " +
						 "SdInvoices.ReservationID=" + pReservationIDField + " AND " +
						 "SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " " +
						 "AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND " +
						 "SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " " +
						 "AND SdTransactions.Cancel_TransactionID IS NULL";
			// With pDoDates the BankDate window is inclusive at both ends. For example, passing
			// "@Date2" and "@Date1" gives BankDate >= @Date2 AND BankDate <= @Date1.
			if (pDoDates)
			{
				sql = sql + " AND BankDate >= " + pParam1 + " AND BankDate <= " + pParam2;
			}

			// The paying transaction must carry no reservation of its own, and the link must be
			// allocated.
			sql = sql + " AND (SdTransactions.PaymentTypeID IS NOT NULL OR " +
						"SdTransactions.ExpenseTypeID IS NOT NULL) " +
						"AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND SdInvoices.AccountID IS NOT NULL AND SdInvoices.AccountID IS NOT NULL AND SdInvoices.ReservationID IS NOT NULL AND SdInvoices.ReservationID=" + pReservationIDField + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.ReservationID IS NULL";

			return sql;
		}

		#endregion /get debtor allocation string

		/// <summary>
		/// Builds the InvoiceIDs column, starting with the separating comma so callers can append
		/// it straight after the previous column. FOR XML PATH('') joins the IDs into one string
		/// with a trailing comma; invoices 12 and 15 give "12,15,".
		/// </summary>
		private static string getDebtorInvoicesSQLString(string pAccountIDStr, string pContactIDStr, string pReservationIDStr)
		{
			// With an account, all of that account's non-cancelled invoices are listed. Without
			// one, the guest invoices (AccountID NULL) are chosen by which of reservation and
			// contact are present. When both are absent, every non-cancelled guest invoice with no
			// reservation is listed.
			return
				",(CASE WHEN " + pAccountIDStr +
					" IS NULL THEN (CASE WHEN " + pReservationIDStr +
					" IS NOT NULL AND " + pContactIDStr +
					" IS NOT NULL " +
					"THEN (SELECT CAST(Inv.InvoiceID AS NVARCHAR) + ',' as [text()] " +
					" FROM SdInvoices Inv WHERE Inv.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND Inv.AccountID IS NULL AND Inv.ReservationID = " + pReservationIDStr +
					" AND Inv.ContactID = " + pContactIDStr + " FOR XML PATH('')) ELSE (CASE WHEN " + pReservationIDStr +
					" IS NOT NULL AND " + pContactIDStr +
					" IS NULL THEN (SELECT CAST(Inv.InvoiceID AS NVARCHAR) + ',' as [text()] FROM SdInvoices Inv WHERE " +
					" Inv.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND Inv.AccountID IS NULL AND Inv.ReservationID = " +
					pReservationIDStr +
					" FOR XML PATH('')) ELSE (CASE WHEN " + pReservationIDStr + " IS NULL AND " + pContactIDStr +
					" IS NOT NULL THEN (SELECT CAST(Inv.InvoiceID AS NVARCHAR) + ',' as [text()] FROM SdInvoices Inv WHERE Inv.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND Inv.AccountID IS NULL AND Inv.ReservationID IS NULL " +
					" AND Inv.ContactID = " + pContactIDStr +
					" FOR XML PATH('')) ELSE (SELECT CAST(Inv.InvoiceID AS NVARCHAR) + ',' as [text()] " +
					"FROM SdInvoices Inv WHERE Inv.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND Inv.AccountID IS NULL AND Inv.ReservationID IS NULL FOR XML PATH('')) END) END) END) ELSE (SELECT CAST(Inv.InvoiceID AS NVARCHAR) + ',' as [text()] FROM SdInvoices Inv WHERE Inv.IsCancelled = " + DatabaseHandler.SQLBoolean(false) + " AND Inv.AccountID = " + pAccountIDStr + " FOR XML PATH('')) END)";
		}

		/// <summary>
		/// Builds the ReservationIDs column. A row with no account gets just its own reservation ID
		/// plus a comma, while an account row lists every reservation whose agent or other account
		/// is that account, such as "40,41,".
		/// </summary>
		private static string getDebtorReservationSQLString(string pAccountIDStr, string pReservationIDStr)
		{
			return
				",(CASE WHEN " + pAccountIDStr +
					" IS NULL THEN (SELECT CAST(" + pReservationIDStr + " AS NVARCHAR) + ',' as [text()]) ELSE " +
					"(SELECT CAST(Res.ReservationID AS NVARCHAR) + ',' as [text()] FROM SdReservations Res WHERE ((Res.Agent_AccountID = " + pAccountIDStr + ") OR (Res.Other_AccountID = " + pAccountIDStr + ")) " +
					"FOR XML PATH('')) END)";
		}

		/// <summary>
		/// Passes -1 as the account so allocationsSQL takes its no-account branch and filters by
		/// the reservation's linked accounts.
		/// </summary>
		public static decimal GetDebtorAlloctions(int pResID)
		{
			return GetDebtorAlloctions(-1, pResID);
		}

		/// <summary>
		/// Returns the total allocated amount up to now for an account, a reservation, or both. It
		/// returns 0 when the query yields no rows.
		/// </summary>
		public static decimal GetDebtorAlloctions(int pAccountID, int pResID)
		{
			decimal dblBalance = 0;
			var pDebtors = new System.Collections.Generic.List<Structs.DebtorAgeing>();
			// Only @Date1 is bound, which is enough because the balance ageing never adds the
			// @Date2 condition.
			var pDateParam = new Structs.DBParam
			{
				Name = "@Date1",
				DBType = DbType.DateTime,
				Value = DateTime.Now
			};

			// getdebtors is given the allocations query and fills pDebtors with one entry per
			// invoice account, reservation and contact group.
			getdebtors(ref pDebtors, allocationsSQL(Enums.totAgeing.balance, pAccountID, pResID), pDateParam,
						Enums.totAgeing.balance);

			// The per-group balances are added up, so several contacts or accounts on the same
			// reservation give one combined total.
			foreach (var d in pDebtors)
			{
				dblBalance += d.balance;
			}

			return dblBalance;
		}

		#endregion
	}
}
