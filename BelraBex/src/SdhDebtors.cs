/*
 * Builds debtor summaries from the SdReservations and SdTransactions tables. An SdhDebtors
 * instance initialised with a positive account ID runs two queries for each of four reservation
 * statuses (checked in, confirmed, provisional, active out): a distinct reservation count and a
 * sum of uncancelled transactions posted to that account. Each pair is kept in a Structs.Function.
 * Three nested static report classes do not use that instance state. One lists open balances per
 * account and per guest as of a date, and two split reconciled transactions at a sales
 * reconciliation ID into those moved to debtors and those still in house.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    public class SdhDebtors
    {
        /// <summary>
        /// Stays -1 until initialise or the setter assigns it; it is the account matched against
        /// both Agent_AccountID and the transaction AccountID in the queries below.
        /// </summary>
        private int mAccountID = -1;
        /// <summary>
        /// These four totals are filled together by load, one per reservation status, and hold
        /// their default values until a load runs.
        /// </summary>
        private Structs.Function mInhouseRes;
        private Structs.Function mProvisionalRes;
        private Structs.Function mConfirmedRes;
        private Structs.Function mActiveoutRes;

        /// <summary>
        /// Loads all four totals straight away when accountID is positive, which costs eight
        /// database round trips.
        /// </summary>
        public SdhDebtors(int accountID)
        {
            initialise(accountID);
        }

        /// <summary>
        /// Leaves AccountID at -1 and the totals unloaded; call initialise with a positive ID
        /// before reading them.
        /// </summary>
        public SdhDebtors()
        {
        }

        /// <summary>
        /// Sets AccountID even when the value is zero or negative, but reloads only for a positive
        /// value. A non-positive call therefore changes the ID while keeping whatever totals an
        /// earlier load produced.
        /// </summary>
        public void initialise(int accountID)
        {
            mAccountID = accountID;
            if (accountID > 0)
            {
                load(accountID);
            }
        }

        public int AccountID
        {
            get
            {
                return mAccountID;
            }
            // Assigning here does not reload the totals, so they can describe a different account
            // until initialise is called.
            set
            {
                mAccountID = value;
            }
        }

        public Structs.Function InhouseRes
        {
            get
            {
                return mInhouseRes;
            }
            // Setters on the four totals overwrite the stored value only; nothing is written back
            // to the database.
            set
            {
                mInhouseRes = value;
            }
        }

        public Structs.Function ProvisionalRes
        {
            get
            {
                return mProvisionalRes;
            }
            set
            {
                mProvisionalRes = value;
            }
        }

        public Structs.Function ConfirmedRes
        {
            get
            {
                return mConfirmedRes;
            }
            set
            {
                mConfirmedRes = value;
            }
        }

        public Structs.Function ActiveoutRes
        {
            get
            {
                return mActiveoutRes;
            }
            set
            {
                mActiveoutRes = value;
            }
        }

        /// <summary>
        /// Supplies neutral starting values (Unspecified, empty description, zero count and amount)
        /// that each per-status builder then overwrites field by field.
        /// </summary>
        private Structs.Function initFunc()
        {
            Structs.Function item = new Structs.Function();
            item.mFunction = Enums.functions.Unspecified;
            item.mDescription = "";
            item.mCount = 0;
            item.mAmount = 0;

            return item;
        }

        /// <summary>
        /// Returns a Reservations value with ReservationID -1, empty name and product text, both
        /// dates set to the current local time and a zero amount.
        /// </summary>
        private Structs.Reservations initRes()
        {
            Structs.Reservations item = new Structs.Reservations();
            item.mReservationID = -1;
            item.mGuestName = "";
            item.mProductDetails = "";
            item.mArrival = DateTime.Now;
            item.mDeparture = DateTime.Now;
            item.mAmount = 0;

            return item;
        }

        private void load(int accountID)
        {
            // Repeats the positive-ID rule so this method cannot run the queries with a zero or
            // negative account.
            if (accountID <= 0)
            {
                return;
            }

            // Each builder runs its count and amount queries on separate connections, and any
            // failure propagates. If a later status throws, the statuses already assigned keep
            // their new values while the rest keep their old ones.
            mInhouseRes = inhouse(accountID);
            mConfirmedRes = confirmed(accountID);
            mProvisionalRes = provisional(accountID);
            mActiveoutRes = activeout(accountID);
        }

        /// <summary>
        /// The Inhouse function is counted with the Checkedin reservation status in getCount and
        /// getAmount; the other three map to the status of the same name.
        /// </summary>
        private Structs.Function inhouse(int accountID)
        {
            Structs.Function func = initFunc();

            func.mFunction = Enums.functions.Inhouse;
            func.mDescription = "Inhouse Structs.Reservations";
            func.mCount = getCount(accountID, Enums.functions.Inhouse);
            func.mAmount = getAmount(accountID, Enums.functions.Inhouse);
            return func;
        }

        private Structs.Function confirmed(int accountID)
        {
            Structs.Function func = initFunc();

            func.mFunction = Enums.functions.Confirmed;
            func.mDescription = "Confirmed Structs.Reservations";
            func.mCount = getCount(accountID, Enums.functions.Confirmed);
            func.mAmount = getAmount(accountID, Enums.functions.Confirmed);

            return func;
        }

        private Structs.Function provisional(int accountID)
        {
            Structs.Function func = initFunc();

            func.mFunction = Enums.functions.Provisional;
            func.mDescription = "Provisional Structs.Reservations";
            func.mCount = getCount(accountID, Enums.functions.Provisional);
            func.mAmount = getAmount(accountID, Enums.functions.Provisional);

            return func;
        }

        private Structs.Function activeout(int accountID)
        {
            Structs.Function func = initFunc();

            func.mFunction = Enums.functions.Activeout;
            func.mDescription = "Active Out Structs.Reservations";
            func.mCount = getCount(accountID, Enums.functions.Activeout);
            func.mAmount = getAmount(accountID, Enums.functions.Activeout);

            return func;
        }

        /// <summary>
        /// Counts distinct active reservations of the chosen status whose agent account is
        /// accountID; a reservation is counted once however many rows match it.
        /// </summary>
        private int getCount(int accountID, Enums.functions functionType)
        {
            int count = 0;
            string lcSql = "";

            switch (functionType)
            {
                case Enums.functions.Inhouse:
                    // Only the status ID differs between the four cases; IsActive is compared with
                    // the value DatabaseHandler.SQLBoolean gives for true.
                    lcSql = "SELECT COUNT(DISTINCT SdReservations.ReservationID) " +
                        "FROM SdReservations " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Checkedin) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Provisional:
                    lcSql = "SELECT COUNT(DISTINCT SdReservations.ReservationID) " +
                        "FROM SdReservations " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Provisional) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Confirmed:
                    lcSql = "SELECT COUNT(DISTINCT SdReservations.ReservationID) " +
                        "FROM SdReservations " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Confirmed) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Activeout:
                    lcSql = "SELECT COUNT(DISTINCT SdReservations.ReservationID) " +
                        "FROM SdReservations " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Activeout) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString();
                    break;
                    
            }

            // When the query returns no row or a NULL, count stays 0; any database error is
            // rethrown wrapped, with the original as the inner exception.
            try
            {
                using (IDatabase iDB = DatabaseHandler.GetDatabaseHandler())
                {
                    iDB.CreateCommand(lcSql, null);

                    using (var reader = iDB.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            count = reader.IsDBNull(0) ? 0 : reader.GetInt32(0); //count as INT 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Gould not do count", ex);
            }

            return count;
        }

        /// <summary>
        /// Sums uncancelled transactions on active reservations of the chosen status, taking only
        /// rows where both the reservation's agent and the transaction's AccountID equal accountID.
        /// For example, transactions of 100 and -30 on such reservations give 70.
        /// </summary>
        private decimal getAmount(int accountID, Enums.functions functionType)
        {
            decimal amount = 0;
            string lcSql = "";

            switch (functionType)
            {
                case Enums.functions.Inhouse:
                    // The inner join drops transactions without a matching reservation, and
                    // Cancel_TransactionID IS NULL leaves out rows that have been cancelled.
                    lcSql = "SELECT SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Checkedin) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString() +
                        " AND SdTransactions.AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Provisional:
                    lcSql = "SELECT SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Provisional) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString() +
                        " AND SdTransactions.AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Confirmed:
                    lcSql = "SELECT SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Confirmed) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString() +
                        " AND SdTransactions.AccountID=" + accountID.ToString();
                    break;
                case Enums.functions.Activeout:
                    lcSql = "SELECT SUM(SdTransactions.Amount) " +
                        "FROM SdTransactions " +
                        "INNER JOIN SdReservations ON SdTransactions.ReservationID=SdReservations.ReservationID " +
                        "WHERE SdReservations.ReservationStatusID=" + Convert.ToString((int)Enums.statuses.Activeout) +
                        " AND SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) +
                        " AND SdTransactions.Cancel_TransactionID IS NULL" +
                        " AND SdReservations.Agent_AccountID=" + accountID.ToString() +
                        " AND SdTransactions.AccountID=" + accountID.ToString();
                    break;
            }

            // SUM over no matching rows returns a single NULL row, which the IsDBNull check turns
            // into 0.
            try
            {
                using (IDatabase iDB = DatabaseHandler.GetDatabaseHandler())
                {
                    iDB.CreateCommand(lcSql, null);

                    using (var reader = iDB.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            amount = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Gould not do count", ex);
            }

            return amount;
        }

        /// <summary>
        /// Reports every debtor whose balance from transactions as of a date is not zero. Account
        /// balances come first, then guest balances for reservation transactions that carry no
        /// account.
        /// </summary>
        public class DebtorsBasedOnTransactions
        {
            /// <summary>
            /// Returns account rows ordered by name followed by guest rows ordered by reservation
            /// and name. On a database error the exception is logged, and the list holds whatever
            /// rows were read before it.
            /// </summary>
            public static List<Structs.DebtorsBasedOnTransactionsItem> GetReportData(DateTime pDate)
            {
                List<Structs.DebtorsBasedOnTransactionsItem> lRetval = new List<Structs.DebtorsBasedOnTransactionsItem>();

                // Sentinel dates from either DateTime or SqlDateTime are replaced by the current
                // time, so an unset date reports balances as of now.
                if ((pDate == SqlDateTime.MinValue.Value) || (pDate == SqlDateTime.MaxValue.Value) ||
                    (pDate == DateTime.MinValue) || (pDate == DateTime.MaxValue))
                {
                    pDate = DateTime.Now;
                }

                // Four running totals share the @Date cut-off. Charges (product or levy) and
                // Expenses (expense types with ShowRefund false) are cut off by DateEffective,
                // while Refunds (ShowRefund true) and Payments are cut off by DateCreated. ISNULL
                // turns a group with no matching rows into 0.
                string lSqlSelect = " , ISNULL(SUM(CASE WHEN (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL) AND T.DateEffective <= @Date THEN T.Amount END), 0) AS Charges " +
                    " , ISNULL(SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND ET.ShowRefund = " + DatabaseHandler.SQLBoolean(false) + " AND T.DateEffective <= @Date THEN T.Amount ELSE 0 END), 0) AS Expenses " +
                    " , ISNULL(SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND ET.ShowRefund = " + DatabaseHandler.SQLBoolean(true) + " AND T.DateCreated <= @Date THEN T.Amount ELSE 0 END), 0) AS Refunds " +
                    " , ISNULL(SUM(CASE WHEN T.PaymentTypeID IS NOT NULL AND T.DateCreated <= @Date THEN T.Amount END), 0) AS Payments";

                // Adds the same four totals and rounds to two decimals. For example, a sum of
                // 0.004 rounds to 0.00 and the group is dropped, while 0.006 rounds to 0.01 and is
                // kept.
                string lSqlHaving = " HAVING ROUND( ISNULL(SUM(CASE WHEN (T.ProductID IS NOT NULL OR T.LevyID IS NOT NULL) AND T.DateEffective <= @Date THEN T.Amount END), 0) " +
                    " + ISNULL(SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND ET.ShowRefund = " + DatabaseHandler.SQLBoolean(false) + " AND T.DateEffective <= @Date THEN T.Amount ELSE 0 END), 0) " +
                    " + ISNULL(SUM(CASE WHEN T.ExpenseTypeID IS NOT NULL AND ET.ShowRefund = " + DatabaseHandler.SQLBoolean(true) + " AND T.DateCreated <= @Date THEN T.Amount ELSE 0 END), 0) " +
                    " + ISNULL(SUM(CASE WHEN T.PaymentTypeID IS NOT NULL AND T.DateCreated <= @Date THEN T.Amount END), 0), 2) <> 0";

                // The left join keeps transactions without an expense type; for them ET.ShowRefund
                // is NULL, so neither expense condition matches and they only count as charges or
                // payments.
                string lSqlFrom = " FROM SdTransactions T" +
                    " LEFT JOIN SdlExpenseTypes ET ON ET.ExpenseTypeID = T.ExpenseTypeID" +
                    " LEFT JOIN SdlProducts P ON P.ProductID = T.ProductID" +
                    " WHERE T.Cancel_TransactionID IS NULL";

                // One row per account with transactions; the account name comes from the shared
                // SdAccounts table named by SdlCache.
                string lSQL = "SELECT " +
                    " T.AccountID" +
                    " , (SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID = T.AccountID) AS AccName" + lSqlSelect +
                    lSqlFrom + " AND T.AccountID IS NOT NULL" +
                    " GROUP BY T.AccountID" + lSqlHaving +
                    " ORDER BY AccName ASC";

                // The semicolon lets both statements run as one command, so a single reader
                // returns the account set and then the guest set.
                lSQL += ";";

                // Guest rows take only transactions with a reservation and a contact but no
                // account, grouped per reservation and contact. The name is first plus last name,
                // with 'Unknown' when the last name is NULL.
                lSQL += "SELECT " +
                    " T.ReservationID" +
                    " , T.ContactID" +
                    " , (SELECT (ISNULL(C.Firstname, '') + ' ' + ISNULL(C.Lastname, 'Unknown')) FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WHERE C.ContactID = T.ContactID) AS ContName" + lSqlSelect +
                    lSqlFrom + " AND T.ReservationID IS NOT NULL AND T.ContactID IS NOT NULL AND T.AccountID IS NULL" +
                    " GROUP BY T.ReservationID, T.ContactID" + lSqlHaving +
                    " ORDER BY T.ReservationID ASC, ContName ASC";

                try
                {
                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lDB.CreateCommand(lSQL);

                        // The single @Date parameter serves both statements in the batch.
                        lDB.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);

                        using (var lDbDataReader = lDB.ExecuteReader())
                        {
                            if (lDbDataReader.HasRows)
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.DebtorsBasedOnTransactionsItem lDebtor = new Structs.DebtorsBasedOnTransactionsItem();

                                    // Account rows get -1 for ReservationID and ContactID so
                                    // callers can tell them from guest rows, which instead get
                                    // AccountID -1.
                                    lDebtor.ReservationID = -1;
                                    lDebtor.ContactID = -1;
                                    // Columns are read by position, so they must follow the SELECT
                                    // order: ID, name, Charges, Expenses, Refunds, Payments.
                                    lDebtor.AccountID = lDB.SQLGetId(lDbDataReader, 0);
                                    lDebtor.Name = lDB.SQLGetString(lDbDataReader, 1);
                                    lDebtor.Charges = lDB.SQLGetDecimal(lDbDataReader, 2);
                                    lDebtor.Expenses = lDB.SQLGetDecimal(lDbDataReader, 3);
                                    lDebtor.Refunds = lDB.SQLGetDecimal(lDbDataReader, 4);
                                    lDebtor.Payments = lDB.SQLGetDecimal(lDbDataReader, 5);

                                    lRetval.Add(lDebtor);
                                }
                            }

                            // The guest result set is read whether or not the account set
                            // returned rows, because HasRows covers only the first set.
                            if (lDbDataReader.NextResult())
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.DebtorsBasedOnTransactionsItem lDebtor = new Structs.DebtorsBasedOnTransactionsItem();

                                    lDebtor.AccountID = -1;
                                    // In the guest set the positions shift by one: reservation,
                                    // contact, name, then the four totals.
                                    lDebtor.ReservationID = lDB.SQLGetId(lDbDataReader, 0);
                                    lDebtor.ContactID = lDB.SQLGetId(lDbDataReader, 1);
                                    lDebtor.Name = lDB.SQLGetString(lDbDataReader, 2);
                                    lDebtor.Charges = lDB.SQLGetDecimal(lDbDataReader, 3);
                                    lDebtor.Expenses = lDB.SQLGetDecimal(lDbDataReader, 4);
                                    lDebtor.Refunds = lDB.SQLGetDecimal(lDbDataReader, 5);
                                    lDebtor.Payments = lDB.SQLGetDecimal(lDbDataReader, 6);

                                    lRetval.Add(lDebtor);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and not rethrown, so the caller cannot tell a failed query
                    // from a report with no debtors.
                    Utils.WriteLog(ex, Utils.LogType.Database);
                }

                return lRetval;
            }
        }

        /// <summary>
        /// Totals reconciled transactions that had reached debtors by a given sales reconciliation:
        /// per account, per guest folio, and a remainder with no account, reservation or contact.
        /// </summary>
        public class DebtorsClosingBalance
        {
            public static Structs.AccountingReconStruct GetReportData(int pReconID)
            {
                // The three lists are created empty so callers never meet null lists; the
                // Transactions lists here and on each debtor are not filled by this method.
                Structs.AccountingReconStruct lRetval = new Structs.AccountingReconStruct();

                lRetval.Accounts = new List<Structs.AccountingDebtorStruct>();
                lRetval.Guests = new List<Structs.AccountingDebtorStruct>();
                lRetval.Transactions = new List<Structs.AccountingTransStruct>();

                try
                {
                    string lSelect = " SELECT SUM(Amount)";

                    // The DECLARE and SET return no result set, so the first result set the reader
                    // sees is the account sums. Guest names get the reservation ID appended as a
                    // folio, for example "Ann Lee (Folio123)".
                    string lSQL = "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=@SalesReconID);" +
                        lSelect + ",(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WITH (NOLOCK) WHERE A.AccountID = T.AccountID) AS ACCName" + FromSQL() + " AND T.AccountID IS NOT NULL" +
                        " GROUP BY T.AccountID" +
                        " ORDER BY ACCName;" +
                        lSelect + ",(SELECT (ISNULL(C.Firstname, '') + ' ' + ISNULL(C.Lastname, 'Unknown') + ' (Folio' + CAST(T.ReservationID AS VARCHAR) + ')') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = T.ContactID) AS Guest" + FromSQL() + " AND T.AccountID IS NULL AND T.ReservationID IS NOT NULL AND T.ContactID IS NOT NULL" +
                        " GROUP BY T.ContactID,T.ReservationID" +
                        " ORDER BY Guest;" +
                        lSelect + FromSQL() + " AND T.AccountID IS NULL AND T.ReservationID IS NULL AND T.ContactID IS NULL;";

                    // The reconciliation date is selected last, so it arrives as the fourth result
                    // set.
                    lSQL += "SELECT @SalesReconDate;";

                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lDB.CreateCommand(lSQL);

                        lDB.SetCommandTimeout(0);

                        // @SalesReconID is used both in the date lookup and in every FromSQL
                        // filter of the batch.
                        lDB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);

                        using (var lDbDataReader = lDB.ExecuteReader())
                        {
                            if (lDbDataReader.HasRows)
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.AccountingDebtorStruct lDebtor = new Structs.AccountingDebtorStruct
                                    {
                                        Transactions = new List<Structs.AccountingTransStruct>(),
                                        Balance = lDB.SQLGetDecimal(lDbDataReader, 0),
                                        Debtor = lDB.SQLGetString(lDbDataReader, 1)
                                    };

                                    lRetval.Accounts.Add(lDebtor);
                                }
                            }

                            if (lDbDataReader.NextResult())
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.AccountingDebtorStruct lDebtor = new Structs.AccountingDebtorStruct
                                    {
                                        Transactions = new List<Structs.AccountingTransStruct>(),
                                        Balance = lDB.SQLGetDecimal(lDbDataReader, 0),
                                        Debtor = lDB.SQLGetString(lDbDataReader, 1)
                                    };

                                    lRetval.Guests.Add(lDebtor);
                                }
                            }

                            // The ungrouped SUM yields one row, so this loop assigns
                            // ClosingBalance once.
                            if (lDbDataReader.NextResult())
                            {
                                while (lDbDataReader.Read())
                                {
                                    lRetval.ClosingBalance = lDB.SQLGetDecimal(lDbDataReader, 0);
                                }
                            }

                            if (lDbDataReader.NextResult())
                            {
                                if (lDbDataReader.Read())
                                {
                                    lRetval.ReconDate = lDB.SQLGetDateTime(lDbDataReader, 0);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex, Utils.LogType.Database);
                }

                return lRetval;
            }

            public static string FromSQL()
            {
                return " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WITH (NOLOCK)" +
                    " WHERE SalesReconID IS NOT NULL AND SalesReconID <= @SalesReconID" +
                    " AND ((Reversed_SalesReconID IS NULL) OR (Reversed_SalesReconID > @SalesReconID))" +
                    " AND ((Debtors_DayEnd <= @SalesReconID) AND (Debtors_DayEnd <> 0))";
            }
        }

        /// <summary>
        /// Totals reconciled reservation transactions that had not yet been moved to debtors at a
        /// given sales reconciliation, per account and per guest folio.
        /// </summary>
        public class InHouseClosingBalance
        {
            /// <summary>
            /// Same batch shape as the debtors report but without the unassigned total, so only
            /// three result sets come back and the date is the third. ClosingBalance is not
            /// assigned here.
            /// </summary>
            public static Structs.AccountingReconStruct GetReportData(int pReconID)
            {
                Structs.AccountingReconStruct lRetval = new Structs.AccountingReconStruct();

                lRetval.Accounts = new List<Structs.AccountingDebtorStruct>();
                lRetval.Guests = new List<Structs.AccountingDebtorStruct>();
                lRetval.Transactions = new List<Structs.AccountingTransStruct>();

                try
                {
                    string lSelect = " SELECT SUM(Amount)";

                    // FromSQL below refers to @SalesReconDate, so it must follow the DECLARE and
                    // SET at the start of this batch.
                    string lSQL = "DECLARE @SalesReconDate AS DATETIME; SET @SalesReconDate = (SELECT SalesReconDate FROM SdSalesRecon WITH (NOLOCK) WHERE SalesReconID=@SalesReconID);" +
                        lSelect + ",(SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WITH (NOLOCK) WHERE A.AccountID = T.AccountID) AS ACCName" + FromSQL() + " AND T.AccountID IS NOT NULL" +
                        " GROUP BY T.AccountID" +
                        " ORDER BY ACCName;" +
                        lSelect + ",(SELECT (ISNULL(C.Firstname, '') + ' ' + ISNULL(C.Lastname, 'Unknown') + ' (Folio' + CAST(T.ReservationID AS VARCHAR) + ')') FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = T.ContactID) AS Guest" + FromSQL() + " AND T.AccountID IS NULL AND T.ReservationID IS NOT NULL AND T.ContactID IS NOT NULL" +
                        " GROUP BY T.ContactID,T.ReservationID" +
                        " ORDER BY Guest;";

                    // Read as the third result set, after the account and guest sums.
                    lSQL += "SELECT @SalesReconDate;";

                    using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
                    {
                        lDB.CreateCommand(lSQL);

                        lDB.SetCommandTimeout(0);

                        lDB.AddParameter("@SalesReconID", DbType.Int32, pReconID, ParameterDirection.Input);

                        using (var lDbDataReader = lDB.ExecuteReader())
                        {
                            if (lDbDataReader.HasRows)
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.AccountingDebtorStruct lDebtor = new Structs.AccountingDebtorStruct
                                    {
                                        Transactions = new List<Structs.AccountingTransStruct>(),
                                        Balance = lDB.SQLGetDecimal(lDbDataReader, 0),
                                        Debtor = lDB.SQLGetString(lDbDataReader, 1)
                                    };

                                    lRetval.Accounts.Add(lDebtor);
                                }
                            }

                            if (lDbDataReader.NextResult())
                            {
                                while (lDbDataReader.Read())
                                {
                                    Structs.AccountingDebtorStruct lDebtor = new Structs.AccountingDebtorStruct
                                    {
                                        Transactions = new List<Structs.AccountingTransStruct>(),
                                        Balance = lDB.SQLGetDecimal(lDbDataReader, 0),
                                        Debtor = lDB.SQLGetString(lDbDataReader, 1)
                                    };

                                    lRetval.Guests.Add(lDebtor);
                                }
                            }

                            if (lDbDataReader.NextResult())
                            {
                                if (lDbDataReader.Read())
                                {
                                    lRetval.ReconDate = lDB.SQLGetDateTime(lDbDataReader, 0);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utils.WriteLog(ex, Utils.LogType.Database);
                }

                return lRetval;
            }

            public static string FromSQL()
            {
                return " FROM " + SdlCache.GetSharedTableName("SdTransactions") + " T WITH (NOLOCK)" +
                    " WHERE ReservationID IS NOT NULL AND SalesReconID IS NOT NULL AND SalesReconID <= @SalesReconID" +
                    " AND ((Reversed_SalesReconID IS NULL) OR (Reversed_SalesReconID > @SalesReconID))" +
                    " AND ((T.PaymentTypeID IS NULL) OR ((T.PaymentTypeID IS NOT NULL) AND (T.DateEffective <= @SalesReconDate)))" +
                    " AND ((Debtors_DayEnd > @SalesReconID) OR (Debtors_DayEnd = 0))";
            }
        }
    }
}
