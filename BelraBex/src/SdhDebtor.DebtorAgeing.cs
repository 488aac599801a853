/*
 * Builds debtor reports from transaction, reservation, invoice-line and contact tables for the
 * SdhDebtor class. LoadDebtorUnInvoiced runs two queries for one account: first uninvoiced
 * reservation charges, then partly allocated invoiced transactions. It appends both to one list
 * and one running total. GetDepositsPaid collects reservation payments with a future effective
 * date and folds adjacent rows of one reservation together. The ageing path runs from the public
 * GetDebtorAgeing methods through getDebtorAgeing, which joins several SQL statements into one
 * batch, to getdebtors and getDebtors, which read every result set and merge rows per account or
 * per guest reservation and contact; the payment allocation methods read payments or allocation
 * lines into DebtorTrans values for per-instance collection methods.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Text;
using static BelraBex.Structs;
using static BelraBex.Enums;
using System.Data.SqlTypes;
using Base;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex {
    public partial class SdhDebtor {
        // Load debtors with unreconciled transactions on reservations + invoices 
        // Balance = 0  
        #region Debtor Uninvoiced Reservations

        public static DebtorUninvoicedReservationsStruct LoadDebtorUnInvoiced(int pAccountID, DateTime pStartDate, DateTime pEndDate, decimal pRunningTotal, bool pCustomChecked) {
            // For account pAccountID, collects reservation balances not yet on any live invoice
            // line, then transactions whose invoice allocations do not cover their amount. Every
            // row adds its balance to RunningTotal, which starts at pRunningTotal, so earlier
            // totals carry forward. Example: pRunningTotal 100 and balances 50 and -20 give
            // RunningTotal 130.
            DebtorUninvoicedReservationsStruct pDUR = new DebtorUninvoicedReservationsStruct();
            pDUR.RunningTotal = pRunningTotal;
            pDUR.DebtorReservations = new List<DebtorUninvoicedReservations>();
            // One pDebRes value is refilled and added for every row of both queries below.
            DebtorUninvoicedReservations pDebRes = new DebtorUninvoicedReservations();

            string sql;
            string uninvoicedSQL = "";

            // Correlated subquery used as the Balance column. It sums the non-cancelled amounts of
            // this account's transactions on the outer row's reservation that appear on no
            // non-cancelled invoice line. It refers to SdTransactions_1, so it only works when
            // embedded in the outer query.
            uninvoicedSQL = "SELECT SUM(Amount) AS Expr1 " +
                        "FROM SdTransactions " +
                        "WHERE Cancel_TransactionID IS NULL AND AccountID IS NOT NULL AND AccountID=" + pAccountID.ToString() + " AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID AND ReservationID=SdTransactions_1.ReservationID " +
                        "AND TransactionID NOT IN " +
                        "(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ")";


            // Returns one row per account and reservation, keeping only active reservations with
            // an uninvoiced transaction, and takes the name from the reservation's contact in the
            // shared contacts table. The <> 0 test sums all of the reservation's non-cancelled
            // transactions for the account, invoiced or not, so a reservation whose full total
            // nets to zero is dropped even when part of it is uninvoiced. Departure must be on or
            // before @EndDate.
            sql = "SELECT SdTransactions_1.ReservationID," +
                        "(SELECT isnull(Firstname,'') + ' ' + isnull(Lastname,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = (SELECT ContactID FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID))," +
                        "(" + uninvoicedSQL + ") AS Balance," +
                        "(SELECT SdReservations.DateArrival FROM SdReservations WHERE  SdReservations.ReservationID = SdTransactions_1.ReservationID) as Arrival " +
                        "FROM SdTransactions AS SdTransactions_1 " +
                        "WHERE (SdTransactions_1.Cancel_TransactionID IS NULL) " +
                        "AND ((SELECT IsActive FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) = " + DatabaseHandler.SQLBoolean(true) + ") AND (SdTransactions_1.AccountID IS NOT NULL) AND SdTransactions_1.AccountID=" + pAccountID.ToString() + " AND (SdTransactions_1.ReservationID IS NOT NULL) " +
                        "AND SdTransactions_1.TransactionID NOT IN " +
                        "(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + ") " +
                        "AND ((SELECT SUM(Amount) AS Expr1 FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND AccountID IS NOT NULL AND SdTransactions_1.AccountID=" + pAccountID.ToString() + " AND ReservationID IS NOT NULL AND AccountID=SdTransactions_1.AccountID AND ReservationID=SdTransactions_1.ReservationID) <> 0) " +
                        "AND ((SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) <= @EndDate)";
            // With a custom range, departure must also fall after @StartDate, giving the window
            // (StartDate, EndDate]. Without it, there is no lower bound.
            if (pCustomChecked) {
                sql += " AND ((SELECT DateDepart FROM SdReservations WHERE ReservationID = SdTransactions_1.ReservationID) > @StartDate)";
            }
            sql += " GROUP BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID " +
                "ORDER BY SdTransactions_1.AccountID, SdTransactions_1.ReservationID";


            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                DB.CreateCommand(sql, null);
                // Parameters must match the text, since @StartDate appears in the SQL only when
                // pCustomChecked is set. Custom dates are cut to midnight, so a departure with a
                // later time on the end day fails <= @EndDate. Without a custom range, the cut-off
                // is the current moment.
                if (pCustomChecked) {
                    DB.AddParameter("@StartDate", System.Data.DbType.DateTime, pStartDate.Date, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@EndDate", System.Data.DbType.DateTime, pEndDate.Date, System.Data.ParameterDirection.Input);
                }
                else {
                    DB.AddParameter("@EndDate", System.Data.DbType.DateTime, DateTime.Now, System.Data.ParameterDirection.Input);
                }
                using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                    while (pSQLdta.Read()) {
                        // Columns are read by position in select order: reservation, name,
                        // balance, arrival.
                        pDebRes.ResID = DB.SQLGetId(pSQLdta, 0);
                        pDebRes.DebtorName = DB.SQLGetString(pSQLdta, 1);
                        pDebRes.Balance = DB.SQLGetDecimal(pSQLdta, 2);
                        pDebRes.Arrival = DB.SQLGetDateTime(pSQLdta, 3);

                        // The balance column is read a second time for the total, so RunningTotal
                        // ends as pRunningTotal plus the sum of all balances added.
                        pDUR.RunningTotal += DB.SQLGetDecimal(pSQLdta, 2);

                        pDUR.DebtorReservations.Add(pDebRes);
                    }
                }
            }

            // Load debtors with unreconciled transactions on invoices ignoring reservations 
            // Balance = 0  
            #region Debtor  Unreconciled Invoices

            sql = " select SdTransactions.ReservationID," +
                        "(SELECT isnull(Firstname,'') + ' ' + isnull(Lastname,'') FROM  " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID = SdTransactions.ContactID)," +
                        "sum(SdTransactions.Amount) - (select SUM(SxInvoiceTransaction.amount) from SxInvoiceTransaction where " +
                        "SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and " +
                        "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and " +
                        "SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")," +
                        "(SELECT SdReservations.DateArrival FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID) as Arrival " +
                        "FROM SdTransactions AS SdTransactions " +
                        "WHERE SdTransactions.Cancel_TransactionID IS NULL ";

            // The second query reuses sql and pDebRes. Here the range tests each transaction's
            // DateEffective rather than the reservation's departure, and the name comes from the
            // transaction's own contact. No leading space is needed before AND because the base
            // text ends with one.
            if (pCustomChecked) {
                sql += "AND DateEffective>@StartDate";
            }

            // Keeps payments, plus expenses other than Levy and Change, on this account's
            // reservations while its shared account row is active, and only transactions on a live
            // allocated invoice line. Grouping includes TransactionID, so each row is one
            // transaction, and its balance is its amount less all live allocated line amounts.
            // HAVING drops exact matches. Example: a 500 transaction with 300 allocated yields a
            // row of 200.
            sql += " AND DateEffective<=@EndDate " +
                    "AND (PaymentTypeID IS NOT NULL OR (ExpenseTypeID IS NOT NULL AND ExpenseTypeID<>" + ((int)Enums.ExpenseTypes.Levy).ToString() + " AND ExpenseTypeID<>" + ((int)Enums.ExpenseTypes.Change).ToString() + ")) " +
                    "AND SdTransactions.ReservationID IS NOT NULL " +
                    "AND SdTransactions.AccountID=" + pAccountID.ToString() + " AND ((SELECT IsActive FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID) = " + DatabaseHandler.SQLBoolean(true) + ") " +
                    "AND SdTransactions.TransactionID IN " +
                    "(SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ") " +
                    "GROUP BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID,SdTransactions.DateEffective," +
                    "SdTransactions.TransactionID HAVING (sum(SdTransactions.Amount) - " +
                    "(select SUM(amount) from SxInvoiceTransaction where SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID and " +
                    "SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " and SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(true) + ")) <> 0 " +
                    "ORDER BY SdTransactions.AccountID,SdTransactions.ReservationID,SdTransactions.ContactID";


            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                DB.CreateCommand(sql, null);

                // Same parameter rules as the first query. These rows are appended after the first
                // query's rows.
                if (pCustomChecked) {
                    DB.AddParameter("@StartDate", System.Data.DbType.DateTime, pStartDate.Date, System.Data.ParameterDirection.Input);
                    DB.AddParameter("@EndDate", System.Data.DbType.DateTime, pEndDate.Date, System.Data.ParameterDirection.Input);
                }
                else {
                    DB.AddParameter("@EndDate", System.Data.DbType.DateTime, DateTime.Now, System.Data.ParameterDirection.Input);
                }

                using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                    while (pSQLdta.Read()) {
                        pDebRes.ResID = DB.SQLGetId(pSQLdta, 0); //resid
                        pDebRes.DebtorName = DB.SQLGetString(pSQLdta, 1); //DebtorName
                        pDebRes.Balance = DB.SQLGetDecimal(pSQLdta, 2); //Balance 
                        pDebRes.Arrival = DB.SQLGetDateTime(pSQLdta, 3); //Arrival

                        // Both queries feed the same total, so one reservation can contribute a
                        // row from each.
                        pDUR.RunningTotal += DB.SQLGetDecimal(pSQLdta, 2);

                        pDUR.DebtorReservations.Add(pDebRes);

                    }
                }
            }
            #endregion // Debtor Unreconciled Invoices  

            // An account with no matching rows gets an empty list and RunningTotal equal to
            // pRunningTotal.
            return pDUR;

        }

        #endregion  // DebtorUninvoicedReservations

        #region DepositsPaid
        /// <summary>
        /// Lists reservation payments banked before their effective date whose effective date is
        /// still in the future. It yields one entry per reservation, with guest name, stay dates,
        /// reservation sales and deposit total.
        /// </summary>
        public static List<DepositsPaid> GetDepositsPaid() {
            string sql;
            List<DepositsPaid> laDepositsPaid = new List<DepositsPaid>();

            // -1 marks that no row has been read yet.
            int lResID = -1;
            int lLastResID = -1;
            DepositsPaid huDepPaid = new DepositsPaid();

            // Sales sums non-cancelled product and levy transactions on the whole reservation, so
            // it is the same on every row of one reservation. DepositsPaid is the per-group sum of
            // payments. GETDATE() uses the database server clock, not the caller's.
            sql = "SELECT Trans.ReservationID,(SELECT (ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".FirstName,'') + ' ' + ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".LastName,'')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = Trans.ContactID) AS GuestName,(SELECT SdReservations.DateArrival FROM SdReservations WHERE SdReservations.ReservationID = Trans.ReservationID) AS DateArrival,(SELECT SdReservations.DateDepart FROM SdReservations WHERE SdReservations.ReservationID = Trans.ReservationID) as DateDepart,(SELECT SUM(SdTransactions.Amount) FROM SdTransactions WHERE SdTransactions.ReservationID = Trans.ReservationID AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL) AND SdTransactions.Cancel_TransactionID IS NULL) AS Sales,SUM(Trans.Amount) AS DepositsPaid,(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = Trans.AccountID) as AccountName FROM SdTransactions Trans WHERE Trans.ReservationID IS NOT NULL AND Trans.Cancel_TransactionID IS NULL AND Trans.PaymentTypeID IS NOT NULL AND Trans.BankDate < Trans.DateEffective AND Trans.DateEffective > GETDATE() GROUP BY Trans.ReservationID, Trans.ContactID, Trans.AccountID ORDER BY Trans.ReservationID";
            using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                DB.CreateCommand(sql, null);
                using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                    while (pSQLdta.Read()) {
                        lResID = DB.SQLGetId(pSQLdta, 0);
                        // Rows are grouped by reservation, contact and account, so a reservation
                        // can return several rows, ordered together. The first row is kept and
                        // the deposits of the rows after it are added to it.
                        if (lLastResID == lResID) {
                            // On a repeat row only the deposit is added. Name, dates, sales and
                            // company stay those of the first row, so Sales is not counted twice.
                            huDepPaid.DespositPaid += DB.SQLGetDecimal(pSQLdta, 5);
                            // The updated value is stored back into the last slot, which holds
                            // this reservation because rows arrive ordered by reservation.
                            laDepositsPaid[laDepositsPaid.Count - 1] = huDepPaid;
                            continue;
                        }
                        // A new reservation overwrites every field of huDepPaid before it is
                        // added.
                        huDepPaid.Folio = lResID;
                        huDepPaid.GuestName = DB.SQLGetString(pSQLdta, 1);
                        huDepPaid.ArrivalDate = DB.SQLGetDateTime(pSQLdta, 2);
                        huDepPaid.DepartureDate = DB.SQLGetDateTime(pSQLdta, 3);
                        huDepPaid.Sales = DB.SQLGetDecimal(pSQLdta, 4);
                        huDepPaid.DespositPaid = DB.SQLGetDecimal(pSQLdta, 5);
                        huDepPaid.CompanyName = DB.SQLGetString(pSQLdta, 6);
                        lLastResID = lResID;
                        laDepositsPaid.Add(huDepPaid);

                    }
                }
            }
            return laDepositsPaid;
        }
        #endregion // Deposits Paid

        #region DebtorAgeing Functions

        /// <summary>
        /// Covers all accounts plus guest balances, including uninvoiced reservations and charges,
        /// as of the current time.
        /// </summary>
        public static List<DebtorAgeing> GetDebtorAgeingDebtors() {
            return getDebtorAgeing(-1, true, true);
        }

        /// <summary>
        /// Covers one account only. Guest balances are left out because getDebtorAgeing adds them
        /// only when the account id is 0 or less.
        /// </summary>
        public static List<DebtorAgeing> GetDebtorAgeingDebtor(int pAccID) {
            return getDebtorAgeing(pAccID, true, false);
        }

        private static List<DebtorAgeing> getDebtorAgeing(int pAccountID, bool pIncludeUninvoiced, bool pIncludeGuests) {
            return getDebtorAgeing(pAccountID, pIncludeUninvoiced, pIncludeGuests, DateTime.Now);
        }

        private static List<DebtorAgeing> getDebtorAgeing(int pAccountID, bool pIncludeUninvoiced, bool pIncludeGuests, DateTime pDate) {
            string sql = "";
            DBParam par = new DBParam();
            List<DebtorAgeing> debtors = new List<DebtorAgeing>();

            // invoices
            sql += " " + invoicesSQL(totAgeing.balance, pAccountID);
            // debtor account wide payments and allocations
            sql += " " + guestDebtorsAllocationsSQL(totAgeing.balance, pAccountID);
            // uninvoiced charges and payments
            if (pIncludeUninvoiced) {
                // reservations
                sql += " " + reservationsSQL(totAgeing.balance, pAccountID);
                // charges
                sql += " " + chargesSQL(totAgeing.balance, pAccountID);
            }

            // Payments
            sql += " " + paymentsSQL(totAgeing.balance, pAccountID);

            // Expenses
            sql += " " + expensesSQL(totAgeing.balance, pAccountID);

            // guest balances
            if (pIncludeGuests && (pAccountID <= 0)) {
                sql += " " + guestDebtorsGuestsSQL(totAgeing.balance, false);
            }

            // parameters
            par.Name = "@Date1";
            // One parameter serves the whole batch, so every statement must refer to the date as
            // @Date1.
            par.DBType = System.Data.DbType.DateTime;
            par.Value = pDate;

            // get debtors
            getdebtors(ref debtors, sql, par, totAgeing.balance);

            return debtors;
        }

        /// <summary>
        /// Overload that reads rows without forcing them into guest entries.
        /// </summary>
        private static void getdebtors(ref List<DebtorAgeing> debtors, string pSQL, DBParam pPar, totAgeing pAgeing) { getdebtors(ref debtors, pSQL, pPar, pAgeing, false); }

        /// <summary>
        /// Runs pSQL with its single parameter and merges the rows of every result set into
        /// debtors, in batch order.
        /// </summary>
        private static void getdebtors(ref List<DebtorAgeing> debtors, string pSQL, DBParam pPar, totAgeing pAgeing, Boolean pForceGuest) {

            try {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler()) {
                    db.CreateCommand(pSQL, null);
                    db.SetCommandTimeout(0);

                    db.AddParameter(pPar.Name, pPar.DBType, pPar.Value, System.Data.ParameterDirection.Input);

                    using (DbDataReader pSQLdta = db.ExecuteReader()) {
                        // The first result set is read before NextResult, since NextResult moves
                        // past it. Each further statement's rows then go into the same list, so a
                        // debtor found by several statements ends up as one merged entry.
                        getDebtors(ref debtors, db, pSQLdta, pAgeing, pForceGuest);
                        while (pSQLdta.NextResult()) {
                            getDebtors(ref debtors, db, pSQLdta, pAgeing, pForceGuest);
                        }
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Reads one result set, turning each row into a DebtorAgeing whose amount lands only in
        /// the pAgeing bucket. Rows with a zero amount are skipped; others merge into a matching
        /// entry already in pDebtors or are appended.
        /// </summary>
        private static void getDebtors(ref List<DebtorAgeing> pDebtors, IDatabase DB, System.Data.Common.DbDataReader pSQLdta, totAgeing pAgeing, Boolean pForceGuest) {

            int accID = -1;
            int resID = -1;
            int conID = -1;
            // Set when the current row was merged into an existing entry.
            bool adj = false;
            while (pSQLdta.Read()) {
                // These are fixed column positions, so every statement in the batch must select
                // its columns in this order.
                const int CONST_ACCOUNT_ID = 0;
                const int CONST_RESERVATION_ID = 1;
                const int CONST_CONTACT_ID = 2;
                const int CONST_GUEST_NAME = 3;
                const int CONST_CONTACT_NAME = 4;
                const int CONST_GROUP_NAME = 5;
                const int CONST_ARRIVAL_DATE = 6;
                const int CONST_COMMENTS = 7;
                const int CONST_DESCRIPTION = 8;
                const int CONST_AMOUNT = 9;
                const int CONST_ACCOUNTTYPE_ID = 10;
                const int CONST_INVOICE_IDS = 11;
                const int CONST_RESERVATION_IDS = 12;
                const int CONST_ACCOUNT_COMPANY_NAME = 13;



                string lInvoiceIDs;
                string lResIDs;
                accID = DB.SQLGetId(pSQLdta, CONST_ACCOUNT_ID);
                resID = DB.SQLGetId(pSQLdta, CONST_RESERVATION_ID);
                conID = DB.SQLGetId(pSQLdta, CONST_CONTACT_ID);


                DebtorAgeing received;
                received = new DebtorAgeing();

                // pForceGuest also changes the group, arrival and merge rules below, because they
                // test received.accountID.
                if (pForceGuest) {
                    received.accountID = -1; // This is a guest and not a regular debtor even though they have an account ID       
                }
                else {
                    received.accountID = accID;
                }
                received.reservationID = resID;
                received.contactID = conID;
                // The name falls back from guest name to contact name to "Unspecified".
                received.debtorName = pSQLdta.IsDBNull(CONST_GUEST_NAME) ? (pSQLdta.IsDBNull(CONST_CONTACT_NAME) ? "Unspecified" : pSQLdta.GetString(CONST_CONTACT_NAME)) : pSQLdta.GetString(CONST_GUEST_NAME);
                // Account debtors get "n/a" as group and SqlDateTime.MinValue as arrival. Guests
                // get an empty group when it is null and SqlDateTime.MinValue when the arrival is
                // null.
                received.groupName = received.accountID <= 0 ? (pSQLdta.IsDBNull(CONST_GROUP_NAME) ? "" : pSQLdta.GetString(CONST_GROUP_NAME)) : "n/a";
                received.arrival = received.accountID > 0 ? SqlDateTime.MinValue.Value : (pSQLdta.IsDBNull(CONST_ARRIVAL_DATE) ? SqlDateTime.MinValue.Value : pSQLdta.GetDateTime(CONST_ARRIVAL_DATE));
                // Comments fall back to the description, then to an empty string.
                received.comments = pSQLdta.IsDBNull(CONST_COMMENTS) ? (pSQLdta.IsDBNull(CONST_DESCRIPTION) ? "" : pSQLdta.GetString(CONST_DESCRIPTION)) : pSQLdta.GetString(CONST_COMMENTS);

                // Only the bucket named by pAgeing is read from the amount column, and a null
                // amount becomes 0, which the zero test below then skips.
                switch (pAgeing) {
                    case totAgeing.balance:
                        received.balance = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.current:
                        received.current = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.days7:
                        received.days7 = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.days30:
                        received.days30 = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.days60:
                        received.days60 = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.days90:
                        received.days90 = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                    case totAgeing.days120:
                        received.days120 = pSQLdta.IsDBNull(CONST_AMOUNT) ? 0 : pSQLdta.GetDecimal(CONST_AMOUNT);
                        break;
                }
                received.accountTypeID = DB.SQLGetId(pSQLdta, CONST_ACCOUNTTYPE_ID);

                // get associated debtors invoices and reservations
                lInvoiceIDs = DB.SQLGetString(pSQLdta, CONST_INVOICE_IDS).Trim();
                if (!string.IsNullOrEmpty(lInvoiceIDs)) {
                    // The id list ends with a separator, so the last character is dropped before
                    // splitting. Example: "12,15," gives "12" and "15".
                    received.InvoiceIDs = lInvoiceIDs.Substring(0, lInvoiceIDs.Length - 1).Split(',');
                }
                lResIDs = DB.SQLGetString(pSQLdta, CONST_RESERVATION_IDS).Trim();
                if (!string.IsNullOrEmpty(lResIDs)) {
                    // Reservation ids follow the same trailing-separator rule.
                    received.ReservationIDs = lResIDs.Substring(0, lResIDs.Length - 1).Split(',');
                }

                // get contact name (child) of debtor account or reservation 
                if (accID > 0) {

                    string lCompanyName = DB.SQLGetString(pSQLdta, CONST_ACCOUNT_COMPANY_NAME);
                    lCompanyName = lCompanyName.Trim();
                    // Removes every "-  / ", turns a bare "-  /" into empty text, and cuts one
                    // trailing "/" or "-". Example: "-  / Acme" becomes "Acme", and "Acme -"
                    // becomes "Acme " with its space kept.
                    lCompanyName = lCompanyName.Replace("-  / ", "");
                    if (!String.IsNullOrEmpty(lCompanyName)) {
                        if (lCompanyName == "-  /") {
                            lCompanyName = "";
                        }
                        else if (lCompanyName.EndsWith("/") || lCompanyName.EndsWith("-")) {
                            lCompanyName = lCompanyName.Substring(0, lCompanyName.Length - 1);
                        }
                    }
                    received.ContactDisplayText = lCompanyName;
                }
                else {
                    // Guests show their trimmed contact name.
                    received.ContactDisplayText = DB.SQLGetString(pSQLdta, CONST_CONTACT_NAME).Trim();
                }

                // A continue inside this switch applies to the enclosing while loop. A row whose
                // bucket SdlCache.IsZero treats as zero is therefore dropped before the merge and
                // adds no entry.
                switch (pAgeing) {
                    case totAgeing.balance:
                        if (SdlCache.IsZero(received.balance)) {
                            continue;
                        }
                        break;
                    case totAgeing.current:
                        if (SdlCache.IsZero(received.current)) {
                            continue;
                        }
                        break;
                    case totAgeing.days7:
                        if (SdlCache.IsZero(received.days7)) {
                            continue;
                        }
                        break;
                    case totAgeing.days30:
                        if (SdlCache.IsZero(received.days30)) {
                            continue;
                        }
                        break;
                    case totAgeing.days60:
                        if (SdlCache.IsZero(received.days60)) {
                            continue;
                        }
                        break;
                    case totAgeing.days90:
                        if (SdlCache.IsZero(received.days90)) {
                            continue;
                        }
                        break;
                    case totAgeing.days120:
                        if (SdlCache.IsZero(received.days120)) {
                            continue;
                        }
                        break;
                }

                adj = false;
                // Linear search for an existing entry. Accounts match on account id alone, so all
                // rows of one account merge. Guests match on reservation and contact, and a guest
                // row without a positive reservation id never merges and is always appended.
                for (int t = 0; t < pDebtors.Count; t++) {
                    DebtorAgeing d = pDebtors[t];
                    if ((received.accountID > 0 && d.accountID == received.accountID) || (received.accountID <= 0 && d.accountID <= 0 && received.reservationID > 0 && d.reservationID == received.reservationID && d.contactID == received.contactID)) {
                        adj = true;
                        d.current += received.current;
                        d.days7 += received.days7;
                        d.days30 += received.days30;
                        d.days60 += received.days60;
                        d.days90 += received.days90;
                        d.days120 += received.days120;
                        d.balance += received.balance;
                        // d is assigned back to slot t so the sums reach the list even when d is a
                        // copy.
                        pDebtors[t] = d;
                        break;
                    }
                }
                if (!adj) {
                    pDebtors.Add(received);
                }
            }
        }

        #endregion // DebtorAgeing Functions

        #region Payment Allocations

        /// <summary>
        /// Loads payments posted to accountID with no reservation and not cancelled, oldest bank
        /// date first. It excludes transactions on a non-cancelled line flagged as not allocated
        /// and passes each remaining one to addPaymentToArray as a Pay DebtorTrans.
        /// </summary>
        private void GetUnprocessedReservations(int accountID) {
            string sql = "SELECT SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID FROM SdTransactions WHERE SdTransactions.AccountID=" + accountID.ToString() + 
                        " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY BankDate";
            try {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                    DB.CreateCommand(sql, null);
                    using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                        while (pSQLdta.Read()) {
                            DebtorTrans pTrans = initDebtorTrans();
                            pTrans.mTransactionID = DB.SQLGetId(pSQLdta, 0);
                            pTrans.mDate = pSQLdta.GetDateTime(1);
                            pTrans.mDescription = DB.SQLGetString(pSQLdta, 2);
                            pTrans.mAmount = DB.SQLGetDecimal(pSQLdta, 3);
                            pTrans.mReservationID = DB.SQLGetId(pSQLdta, 4);
                            pTrans.mType = TransType.Pay;
                            addPaymentToArray(pTrans);
                        }
                    }
                }
            }
            catch (Exception ex) {
                // Any failure, including one inside addPaymentToArray, is rethrown wrapped with
                // the original as inner exception.
                throw new Exception("Could not load payments", ex);
            }
        }

        /// <summary>
        /// Same selection as GetUnprocessedReservations, but it also reads PaymentTypeID into
        /// mPaymentTypeID.
        /// </summary>
        private void loadPayments(int accountID) {
            string sql = "SELECT SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID,SdTransactions.PaymentTypeID FROM SdTransactions Where SdTransactions.AccountID=" +
                accountID.ToString() + " AND SdTransactions.ReservationID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY BankDate";
            try {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                    DB.CreateCommand(sql, null);
                    using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                        while (pSQLdta.Read()) {
                            DebtorTrans pTrans = initDebtorTrans();
                            pTrans.mTransactionID = DB.SQLGetId(pSQLdta, 0);
                            pTrans.mDate = pSQLdta.GetDateTime(1);
                            pTrans.mDescription = DB.SQLGetString(pSQLdta, 2);
                            pTrans.mAmount = DB.SQLGetDecimal(pSQLdta, 3);
                            pTrans.mReservationID = DB.SQLGetId(pSQLdta, 4);
                            pTrans.mPaymentTypeID = DB.SQLGetId(pSQLdta, 5);
                            pTrans.mType = TransType.Pay;
                            addPaymentToArray(pTrans);
                        }
                    }
                }
            }
            catch (Exception ex) {
                throw new Exception("Could not load payments", ex);
            }
        }
        /// <summary>
        /// Uses the instance fields mAccID and mResID, so both must be set before the call. Unlike
        /// loadPayments, it takes payments on that reservation rather than those with no
        /// reservation, and it does not read the payment type.
        /// </summary>
        private void loadPaymentsAccOnRes()
        {
            string sql = "SELECT SdTransactions.TransactionID,SdTransactions.BankDate,SdTransactions.Comments,SdTransactions.Amount,SdTransactions.ReservationID FROM SdTransactions Where SdTransactions.AccountID=" +
                mAccID.ToString() + " AND SdTransactions.ReservationID=" + mResID.ToString() + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND SdTransactions.TransactionID NOT IN (SELECT SxInvoiceTransaction.TransactionID FROM SxInvoiceTransaction WHERE SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) +
                " AND SxInvoiceTransaction.IsAllocated=" + DatabaseHandler.SQLBoolean(false) + ") ORDER BY BankDate";
            try
            {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler())
                {
                    DB.CreateCommand(sql, null);
                    using (DbDataReader pSQLdta = DB.ExecuteReader())
                    {
                        while (pSQLdta.Read())
                        {
                            DebtorTrans pTrans = initDebtorTrans();
                            pTrans.mTransactionID = DB.SQLGetId(pSQLdta, 0);
                            pTrans.mDate = pSQLdta.GetDateTime(1);
                            pTrans.mDescription = DB.SQLGetString(pSQLdta, 2);
                            pTrans.mAmount = DB.SQLGetDecimal(pSQLdta, 3);
                            pTrans.mReservationID = DB.SQLGetId(pSQLdta, 4);
                            pTrans.mType = TransType.Pay;
                            addPaymentToArray(pTrans);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures carry their own message, so they can be told apart from the other
                // loaders.
                throw new Exception("Could not load account payments", ex);

            }

        }

        /// <summary>
        /// Loads the live allocation lines that apply payment or expense transactions to this
        /// account's live invoices. Each DebtorTrans takes the line's amount and creation date
        /// rather than the transaction's, plus the invoice id and the transaction comment, and is
        /// typed Pay even for expenses.
        /// </summary>
        private void loadPaymentAllocations(int accountID) {
            string sql = "SELECT SxInvoiceTransaction.TransactionID,SxInvoiceTransaction.InvoiceID,SxInvoiceTransaction.Amount,SdTransactions.Comments,SxInvoiceTransaction.DateCreated FROM SxInvoiceTransaction INNER JOIN SdInvoices ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID INNER JOIN SdTransactions ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID WHERE SdInvoices.AccountID=" + accountID.ToString() + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true) + " AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.PaymentTypeID IS NOT NULL OR  (SdTransactions.ExpenseTypeID IS NOT NULL)) AND IsAllocated=" + DatabaseHandler.SQLBoolean(true) + " AND SdInvoices.AccountID=" + accountID.ToString() + " AND SdInvoices.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsCancelled=" + DatabaseHandler.SQLBoolean(false) + " AND SxInvoiceTransaction.IsPayment=" + DatabaseHandler.SQLBoolean(true);
            try {
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler()) {
                    DB.CreateCommand(sql, null);
                    using (DbDataReader pSQLdta = DB.ExecuteReader()) {
                        while (pSQLdta.Read()) {
                            DebtorTrans pTrans = initDebtorTrans();
                            pTrans.mTransactionID = DB.SQLGetId(pSQLdta, 0);
                            pTrans.mInvoiceID = DB.SQLGetId(pSQLdta, 1);
                            pTrans.mAmount = DB.SQLGetDecimal(pSQLdta, 2);
                            pTrans.mDescription = DB.SQLGetString(pSQLdta, 3);
                            pTrans.mDate = DB.SQLGetDateTime(pSQLdta, 4);
                            pTrans.mType = TransType.Pay;
                            // Allocations go to their own collection, separate from the payments
                            // the loaders above add.
                            addPaymentAllocationToArray(pTrans);
                        }
                    }
                }
            }
            catch (Exception ex) {
                throw new Exception("Could not load payments", ex);
            }
        }
        #endregion // Payment Allocations   
    }
}
