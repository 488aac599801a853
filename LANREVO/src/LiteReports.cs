/*
 * Builds the DataSets behind a venue's reports by running SQL against the reservation,
 * transaction, contact, room, account and invoice tables and copying each result table into a new
 * DataSet. Most public methods follow one path: get a connection from SdlDB.newConnection, build a
 * SQL string with flag literals from SdlDB.SQLBoolean and status or type codes from SdlDB enums,
 * bind venue and date values as parameters, fill a scratch DataSet, then set a Namespace naming
 * the section on each filled table and add a copy of it to the result. Methods that run several
 * queries use one connection and tell the copied tables apart only by Namespace. Failures go to
 * SdlDB.WriteLog; most methods then rethrow them wrapped in a new Exception, but
 * GetReservationReport returns null instead. The class has no fields, so its methods can be called
 * in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace LANREVO
{
    /// <summary>
    /// Holds static report queries only. Each public method builds and returns a new DataSet from
    /// its own connection, so the caller owns the result and nothing is kept between calls.
    /// </summary>
    public class LiteReports
    {
        /// <summary>
        /// Report identifiers with explicit integer values from 1 to 17. Because each value is
        /// written out, a member keeps its number even if members are reordered or new ones are
        /// inserted.
        /// </summary>
        public enum Reports
        {
            ArrivalsDepartures = 1,
            BusinessSource = 2,
            Cancelled = 3,
            CashFlow = 4,
            CommissionsDue = 5,
            CompanyIncome = 6,
            OutstandingBalances = 7,
            PaymentReceived = 8,
            ReservationsIncome = 9,
            Invoices = 10,
            Reservations = 11,
            ReservationsAnalysis = 12,
            ReservationsByStatus = 13,
            CommissionsPaid = 14,
            DepositsDue = 15,
            CRSReservations = 16,
            CRSBookedBy = 17
        }

        //########################################################
        //#################   ARRIVALS & DEPARTURES   ############
        //########################################################
        public static DataSet ArrivalsDepartures(int pVenueID, DateTime pDate)
        {
            // Collects one day's room movements for a venue as three tables, in this order:
            // Arrivals, StayOvers, Departures. All three use the same SELECT and ORDER BY and
            // differ only in the date test added between them, so a column change made in tmpSQL
            // reaches every section at once.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";
            // Receives each section's extra date condition. It is placed after the base WHERE
            // conditions and before tmpOrderby when each command is built.
            string tmpWhere = "";
            // Added after whichever date filter is in use. It has to stay last in the built
            // statement, because an ORDER BY cannot come before further WHERE conditions.
            string tmpOrderby = " ORDER BY res.DateArrival, res.ReservationID";

            // The connection is created outside the try so the catch block can close it. Calling
            // Close on a connection that never opened does nothing, so a failure before Open is
            // still handled.
            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // Each money column is a correlated subquery over the reservation's transactions
                // that leaves out rows with Cancel_TransactionID set. The inner ISNULL counts a
                // missing Amount as 0, and the outer ISNULL turns an empty sum into 0 instead of
                // NULL. TransAccom and TransExtra take only charge rows (no expense type and no
                // payment type), split on IsAccommodation. TransExpense and TransPay take any row
                // with an expense type or a payment type. Children is NULL if any child count is
                // NULL. The room subqueries are scalar, so more than one SdRooms row for a product
                // and venue makes the statement fail.
                tmpSQL = "SELECT" +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\t(SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName," +
                    "\tres.Row_ReservationID," +
                    "\tres.ReservationStatusID," +
                    "\tres.DateArrival," +
                    "\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName," +
                    "\tres.GroupName," +
                    "\tres.Adults," +
                    "\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay," +
                    "\t(SELECT con.UserText1 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText1," +
                    "\t(SELECT con.UserText2 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText2," +
                    "\tres.Remarks" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail);
                //Arrivals

                tmpConn.Open();

                // Arrivals match when DateArrival equals pDate at midnight, because the parameter
                // drops pDate's time of day. A stored arrival that carries a time of day would
                // therefore not match.
                tmpWhere = " AND res.DateArrival=@Date";
                // The command is the shared text plus this section's filter plus the ordering.
                // @VenueID appears in the outer WHERE and also inside both room subqueries, so one
                // bound value serves all three places.
                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // Binding the date as a parameter keeps its format out of the SQL text, and .Date
                // makes a caller's time of day irrelevant to the match.
                tmpCmdNew.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                // The connection is already open, so Fill uses it and leaves it open for the two
                // queries that follow. It creates a table named Table in tmpReservations and loads
                // the rows into it.
                tmpAdapter.Fill(tmpReservations);

                // Copies every table the query produced. A single SELECT produces one table.
                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // All three sections are filled into tables named Table. A DataSet rejects
                        // two tables that share both name and namespace, so the Namespace must be
                        // set before the copy is added. The namespace is also the label a consumer
                        // uses to find each section.
                        tmpTableIn.Namespace = "Arrivals";
                        // A DataTable can belong to only one DataSet, so the copy goes into
                        // tmpResult, not tmpTableIn itself. The copy carries the namespace just
                        // set.
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Stay Overs
                tmpWhere = " AND res.DateDeparture>@Date AND res.DateArrival<@Date";
                // Stay overs arrived before pDate and depart after it, so guests arriving or
                // leaving on pDate are never counted here. Example: arrival on day 4 and departure
                // on day 7 lands here for pDate day 5, in Arrivals only for day 4, and in
                // Departures only for day 7.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                // The parameters are added again because each SqlCommand has its own parameter
                // collection. Nothing from the arrivals command carries over.
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                // A new DataSet is needed here. Reusing the previous one would add this section's
                // rows to the table that still holds the arrivals rows.
                tmpReservations = new DataSet();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "StayOvers";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Departures
                tmpWhere = " AND res.DateDeparture=@Date";
                // Departures match when DateDeparture equals pDate's midnight. A reservation that
                // arrives and departs on the same day would appear in both Arrivals and
                // Departures.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@Date", SqlDbType.DateTime).Value = pDate.Date;

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpReservations = new DataSet();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // This third copy is also named Table; only this namespace keeps it apart
                        // from the other two.
                        tmpTableIn.Namespace = "Departures";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }


                // Closed only after all three sections have run, one after another, on the same
                // open connection.
                tmpConn.Close();
            }
            catch (Exception ex)
            {
                // Closing happens before logging, so the connection is released even if WriteLog
                // itself throws.
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows with the original exception as InnerException, so the underlying SQL
                // error stays available to the caller. No partly built tmpResult is returned.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            // Reached only when all three queries succeeded. The tables are always in the order
            // Arrivals, StayOvers, Departures.
            return tmpResult;
        }



        //#########################################################################
        //#################   BUSINESS SOURCE(single day or mth)    ###############
        //#########################################################################
        public static DataSet BusinessSource(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Totals net revenue by referral source for reservations that overlap the period. The
            // result is one table with a row per Referral value, ordered by Referral.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // The derived table innerTrans gives one row per non-cancelled transaction
                // effective in the period, grouped by reservation and TransactionID. It spreads
                // the transaction's Amount less Tax over four buckets: accommodation charges,
                // other charges, expenses without a payment type, and payments without an expense
                // type. Each bucket subquery passes the value only when the transaction meets its
                // flag test. The outer query sums these per Referral, and NULL referrals are
                // grouped as Unspecified. The select columns have no aliases, so the filled table
                // gets generated column names and readers work by position.
                tmpSQL = "SELECT ISNULL(res.Referral,'Unspecified'), SUM(ISNULL(tmpTransAccom,0)), SUM(ISNULL(tmpTransExtra,0)), SUM(ISNULL(tmpTransExpense,0)), SUM(ISNULL(tmpTransPay,0)) FROM SdReservations AS res INNER JOIN (SELECT " +
                    " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) FROM SdTransactions as accom  WHERE accom.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransAccom, " +
                    " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) FROM SdTransactions as accom  WHERE accom.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransExtra, " +
                    " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) FROM SdTransactions as accom  WHERE accom.ExpenseTypeID IS NOT NULL AND accom.PaymentTypeID IS NULL AND accom.TransactionID = trans.TransactionID) as tmpTransExpense, " +
                    " (SELECT ISNULL(SUM(ISNULL(trans.Amount,0) - ISNULL(trans.Tax,0)),0) FROM SdTransactions as accom  WHERE accom.ExpenseTypeID IS NULL AND accom.PaymentTypeID IS NOT NULL AND accom.TransactionID = trans.TransactionID) as tmpTransPay, " +
                    " trans.Row_ReservationID as transRowResID FROM SdTransactions as trans " +
                    " WHERE trans.Cancel_TransactionID IS NULL AND trans.DateEffective >= @startDate AND trans.DateEffective <=@endDate " +
                    " GROUP BY trans.Row_ReservationID, trans.TransactionID) AS innerTrans ON innerTrans.transRowResID = res.Row_ReservationID " +
                    " WHERE res.VenueID = @VenueID AND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) + 
                    " AND res.DateDeparture>@startDate AND res.DateArrival<=@endDate GROUP BY res.Referral ORDER BY res.Referral";

                // Reservations with no transaction effective in the period drop out of the report
                // completely, because the join to innerTrans is an inner join.
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // @startDate is used for two tests: transactions effective from that midnight
                // onward, and reservations departing after that midnight.
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The end bound becomes the last second of pEndDate's day, so transactions
                // effective at any time that day count. Example: pEndDate at 15:30 on day 9
                // becomes day 9 at 23:59:59, and reservations arriving up to that moment still
                // qualify.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                // Closed right after Fill and before the copy loop, because no further query needs
                // the connection.
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // The single table is labelled BusinessSource for the consumer.
                        tmpTableIn.Namespace = "BusinessSource";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Wraps the failure with the report's name and keeps the original as
                // InnerException.
                throw new Exception("Could not load Business Source", ex);
            }

            return tmpResult;
        }



        //########################################################
        //#################   CANCELLATIONS    ###################
        //########################################################
        public static DataSet Cancelled(int pVenueID, DateTime pStartDate)
        {
            // Lists inactive reservations (IsActive false) that depart after pStartDate. Each row
            // shows an estimated accommodation value and the cancellation fee, refund and payment
            // amounts recorded against the reservation.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            // The statement sums payments (TransPay) per reservation, leaving out cancelled
            // transaction rows. It also sums rows for product SdlDB.NightAuditProductID
            // (TransCancel) and rows of expense type SdlDB.RefundExpenseType (TransRefund), each
            // split by OnAccount into a guest part and an ...Account part. Those two ids are
            // written into the SQL text, not bound as parameters.
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // AccomTotal estimates the stay from stored rates, with nights taken as DATEDIFF
                // in days. A positive unit rate times nights is used first. Otherwise one adult
                // uses the single rate, two adults use twice the sharing rate, and more than two
                // use the extra-adult rate times all adults, each times nights, plus every child
                // rate times its child count. Example: 2 adults, sharing 100, 3 nights, one Child1
                // at 40 gives 100*2*3 + 40 = 640. Zero or NULL adults give 0.
                tmpSQL = "SELECT\tres.Row_ReservationID,\tres.DateArrival,\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName,'') + ' ' + ISNULL(con.LastName,''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest,"+
                    "\tres.BookedByName, res.GroupName," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\tres.Adults,\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(CASE WHEN (res.PricePerDayUnit > 0) THEN (res.PricePerDayUnit *  DATEDIFF(DAY, res.DateArrival, res.DateDeparture))" +
                    "\tELSE " +
                    "\t(CASE WHEN (res.Adults = 1) THEN (((res.PricePerDaySingle * DATEDIFF(DAY, res.DateArrival, res.DateDeparture))) + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2)" +
                    "\t+ (res.PricePerDayChild3 * res.Child3)) " +
                    "\tELSE" +
                    "\t(CASE WHEN (res.Adults = 2) THEN (((res.PricePerDaySharing * 2) * DATEDIFF(DAY, res.DateArrival, res.DateDeparture)) " +
                    "\t + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2) + (res.PricePerDayChild3 * res.Child3)) " +
                    "\tELSE" +
                    "\t(CASE WHEN (res.Adults > 2) THEN (((res.PricePerDayExtraAdult * res.Adults) * DATEDIFF(DAY, res.DateArrival, res.DateDeparture))" +
                    "\t + (res.PricePerDayChild1 * res.Child1) + (res.PricePerDayChild2 * res.Child2) + (res.PricePerDayChild3 * res.Child3)) " +
                    "\tELSE 0" +
                    "\tend)" +
                    "\tend)" +
                    "\tend)" +
                    "\tend)" +
                    "\tAS AccomTotal, " +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ProductID IS NOT NULL AND trans.ProductID=" + SdlDB.NightAuditProductID + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransCancel," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.ExpenseTypeID=" + SdlDB.RefundExpenseType + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransRefund," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ProductID IS NOT NULL AND trans.ProductID=" + SdlDB.NightAuditProductID + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransCancelAccount," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.ExpenseTypeID=" + SdlDB.RefundExpenseType + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransRefundAccount," +
                    "\tres.PayByName"+
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID=@VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(false) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                    "\tAND res.DateDeparture>@startDate" +
                    ((pStartDate.Date < DateTime.Now.Date) ? " AND res.DateArrival<GETDATE()" : "") +
                    " ORDER BY res.DateArrival";
                    

                // Opened only after the SQL text is complete; the single query runs on it.
                tmpConn.Open();

                
                // Date rule: departure must be after pStartDate's midnight. When pStartDate is
                // before today, arrival must also be before the database server's current time.
                // The choice is made with this machine's clock (DateTime.Now), while GETDATE()
                // uses the server's, so the two can differ. Example: pStartDate yesterday adds the
                // arrival test; pStartDate today or later leaves it out.
                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // Only @startDate is bound; the arrival test uses GETDATE() in the text and needs
                // no parameter.
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // The table is labelled Cancelled, the section name the consumer looks
                        // for.
                        tmpTableIn.Namespace = "Cancelled";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException for the caller.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //########################################################
        //#################   CASH FLOW  #########################
        //########################################################
        public static DataSet CashFlow(int pVenueID, DateTime pStartDate)
        {
            // Reports one month's payment transactions in three tables, split by where BankDate
            // and DateEffective fall relative to that month: CashFlowCurrent, CashFlowFuture and
            // CashFlowPrevious.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";
            // Holds the ORDER BY clause, which goes last in every slice's query.
            string tmpWhere = " ORDER BY trans.DateEffective, res.Row_ReservationID";
            // Receives each slice's bracketed date condition. It goes between the base WHERE and
            // the ordering.
            string tmpWhereIn = "";

            SqlConnection tmpConn = SdlDB.newConnection();

            // Any day in a month selects that whole month: pStartDate is moved to day 1 of its
            // month, which also drops its time of day.
            pStartDate = new DateTime(pStartDate.Year, pStartDate.Month, 1);
            // The end is the month's last day at 23:59:59. Example: for a 30-day month DaysInMonth
            // gives 30, so day 30 at 00:00 plus one day minus one second is day 30 at 23:59:59.
            // February in a leap year gives 29.
            DateTime tmpEndDate = new DateTime(pStartDate.Year, pStartDate.Month, DateTime.DaysInMonth(pStartDate.Year, pStartDate.Month)).AddDays(1).AddSeconds(-1);

            try
            {

                // Only payment rows (PaymentTypeID set) that are not cancelled are selected, each
                // joined to its reservation at the venue. No reservation status or IsActive test
                // applies here.
                tmpSQL = "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName,\tres.GroupName, trans.Comments,\ttrans.Amount, trans.DateCreated, trans.BankDate, trans.DateEffective FROM SdTransactions AS trans" +
                    "\tINNER JOIN SdReservations as res ON trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tWHERE trans.PaymentTypeID IS NOT NULL AND trans.Cancel_TransactionID IS NULL" +
                    "\tAND res.VenueID=@VenueID";

                


                // Opened once for all three slices, which run one after another.
                tmpConn.Open();
                SqlCommand tmpCmdNew;
                SqlDataAdapter tmpAdapter = null;


                //Current Month
                tmpWhereIn = " AND (trans.BankDate>=@startDate AND trans.BankDate<=@endDate" +
                    "\tAND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate" +
                    ")";

                // Current slice: payments both banked and effective within the month. A payment
                // with a NULL BankDate or DateEffective fails every comparison, so it appears in
                // none of the three slices.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhereIn + tmpWhere, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // tmpEndDate is already the month's last second, so it is bound without further
                // adjustment.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = tmpEndDate;

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                // Clear removes the rows but keeps the Table, so this Fill reloads into the same
                // table. On later passes it removes the previous slice's rows, which have already
                // been copied out.
                tmpReservations.Clear();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Setting the namespace before copying gives each slice's copy a distinct
                        // label. All three copies are still named Table.
                        tmpTableIn.Namespace = "CashFlowCurrent"; 
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Future Month
                tmpWhereIn = " AND (trans.BankDate>=@startDate AND trans.BankDate<=@endDate" +
                    "\tAND trans.DateEffective>@endDate" +
                    ")";

                // Future slice: payments banked during the month but effective after it.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhereIn + tmpWhere, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = tmpEndDate;

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                // Clears the current-month rows so the future slice's copy holds only its own
                // rows.
                tmpReservations.Clear();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "CashFlowFuture"; 
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Previous Month
                tmpWhereIn = " AND (trans.BankDate<@startDate" +
                    "\tAND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate" +
                    ")";

                // Previous slice: payments banked before the month but effective in it. Payments
                // banked after the month, or banked before it and effective after it, match no
                // slice.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhereIn + tmpWhere, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = tmpEndDate;

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpReservations.Clear();
                // Reloads the same cleared table with the previous-month rows.
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "CashFlowPrevious";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            



                // Closed after the third slice; all three queries shared this connection.
                tmpConn.Close();
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //########################################################
        //#################   COMPANY COMMISSION  ################
        //########################################################
        public static DataSet Commissions(int pVenueID, DateTime pStartDate, DateTime pEndDate, bool pPaid)
        {
            // Lists reservations with account commission. When pPaid is false it reports the owed
            // AccountCommission expense rows. When pPaid is true it reports AccountCommissionPaid
            // rows, and only for reservations that had such a payment effective in the date range.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL;
            SqlCommand tmpCmd;

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // CommAmount sums the non-cancelled on-account rows of the one expense type chosen
                // by pPaid, over the whole reservation and ignoring dates. BookedBy shows Guest
                // when BookedByName is NULL. The expense type numbers come from SdlDB.ExpenseTypes
                // and are written into the text.
                tmpSQL = "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture"
                    + ",\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))"
                    + "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest"
                    + ",\tISNULL(res.BookedByName, 'Guest') AS BookedBy,\tres.GroupName"
                    + ",\t(SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0)"
                    + "\t FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL"
                    + "\tAND comm.ExpenseTypeID = " + ((pPaid) ? Convert.ToInt32(SdlDB.ExpenseTypes.AccountCommissionPaid) : Convert.ToInt32(SdlDB.ExpenseTypes.AccountCommission)) + ") AS CommAmount"
                    + ", res.BalanceCompany FROM SdReservations AS res WHERE res.VenueID = @VenueID"
                    + " AND res.ProductID IS NOT NULL"
                    + "\tAND res.IsActive=" + SdlDB.SQLBoolean(true);
                // Owed commissions need three things: a stay-over status; a booker that is set and
                // differs from the payer (a NULL payer compares as an empty string); and a
                // negative company balance.
                if (!pPaid)
                {
                    tmpSQL = tmpSQL + "\tAND res.ReservationStatusID = " + Convert.ToInt32(SdlDB.ReservationStatus.StayOver)
                        + "\tAND res.BookedByName IS NOT NULL AND (res.BookedByName != ISNULL(res.PayByName,''))"
                        + "\tAND res.BalanceCompany < 0";
                }
                  
                // Paid mode: the reservation qualifies when its paid-commission rows effective
                // between @StartDate and @EndDate sum to something other than zero. A payment
                // cancelled out by an equal negative row therefore drops the reservation.
                if (pPaid)
                {
                    tmpSQL = tmpSQL + "\tAND ((SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0)"
                        + "\t FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL"
                        + "\tAND comm.DateEffective >= @StartDate"
                        + "\tAND comm.DateEffective <= @EndDate"
                        + "\tAND comm.ExpenseTypeID = " + Convert.ToInt32(SdlDB.ExpenseTypes.AccountCommissionPaid) + ") != 0)";
                }
                else
                {
                    // Unpaid mode: any nonzero total of AccountCommission rows qualifies, with no
                    // date window, so pStartDate and pEndDate have no effect in this mode.
                    tmpSQL = tmpSQL + "\tAND ((SELECT ISNULL(SUM(ISNULL(comm.Amount,0)),0)"
                        + "\t FROM SdTransactions AS comm WHERE comm.Row_ReservationID = res.Row_ReservationID AND comm.OnAccount=" + SdlDB.SQLBoolean(true) + " AND comm.Cancel_TransactionID IS NULL"
                        + "\tAND comm.ExpenseTypeID = " + Convert.ToInt32(SdlDB.ExpenseTypes.AccountCommission) + ") != 0)";
                }

                 
                // Rows are grouped by booker, then by arrival within each booker.
                tmpSQL = tmpSQL + " ORDER BY res.BookedByName, res.DateArrival";
                tmpConn.Open();

                tmpCmd = new SqlCommand(tmpSQL, tmpConn);
                tmpCmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // The date parameters are bound only for the paid query, the only text that names
                // them. @EndDate is pEndDate's midnight, not its last second, so on the final day
                // only rows effective exactly at midnight count.
                if (pPaid)
                {
                    tmpCmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                    tmpCmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                }

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmd);
                tmpAdapter.Fill(tmpReservations);
                // Closed straight after Fill, before the copy loop.
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled CompanyIncome, the same label CompanyIncome gives its table.
                        tmpTableIn.Namespace = "CompanyIncome";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //#########################################################################
        //#################   COMPANY INCOME(single day or mth)    ################
        //#########################################################################
        public static DataSet CompanyIncome(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Lists reservations that overlap the period with their full charge, expense and
            // payment totals and their company balance, ordered by booker and then arrival.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // The transaction sums have no date test, so they cover the reservation's whole
                // life even when only part of the stay falls in the period. Overlap is strict at
                // both ends: departure must be after pStartDate's midnight and arrival before
                // pEndDate's 23:59:59. Example: a stay departing exactly at pStartDate's midnight
                // is left out.
                tmpSQL = "SELECT res.Row_ReservationID, res.ReservationStatusID, res.DateArrival, res.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName, res.GroupName," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\tres.Adults,\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay, res.BalanceCompany" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                    " AND res.DateDeparture>@startDate AND res.DateArrival<@endDate ORDER BY res.BookedByName, res.DateArrival";
                    
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The end bound is the last second of pEndDate's day, so arrivals any time before
                // then on that day qualify.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled CompanyIncome for the consumer.
                        tmpTableIn.Namespace = "CompanyIncome";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //##################################################################
        //#################   OUTSTANDING BALANCES (Current)  ##############
        //##################################################################
        public static DataSet OutstandingBalances(int pVenueID)
        {
            // Finds reservations still in house, or with an unsettled balance after departure.
            // Guest-paid and account-paid totals are shown separately, with contact details for
            // the guest and the booking company.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // Each total is split by OnAccount: false gives the ...Guest column and true the
                // ...Company column, using the same charge, expense and payment tests as the other
                // reports. Company contact data is looked up in SdAccounts by CompanyName equal to
                // BookedByName. TOP 1 without ORDER BY means duplicate company names give
                // whichever row the server returns first, and no match gives NULL.
                tmpSQL = "SELECT\tres.Row_ReservationID," +
                    "\tres.ReservationStatusID,\tres.DateArrival,\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName,\tres.GroupName," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\tres.Adults,\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\tres.BalanceGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest, res.BalanceCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany," +
                    "\t(SELECT con.TellWork FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestTell, (SELECT con.Cell FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestCell, (SELECT con.Email FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS GuestEmail," +
                    "\t(SELECT TOP 1 (ISNULL(compCon.FirstName,'') + ' ' + ISNULL(compCon.LastName, '')) FROM SdContacts as compCon WHERE compCon.CompanyID = (SELECT TOP 1 acc.Row_AccountID FROM SdAccounts AS acc WHERE acc.CompanyName = res.BookedByName)) AS CompanyContact, (SELECT TOP 1 Tell FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompTell, (SELECT TOP 1 Cell FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompCell, (SELECT TOP 1 Email FROM SdAccounts WHERE CompanyName = res.BookedByName) AS CompEmail" +
                    "\tFROM SdReservations AS res WHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND (res.ReservationStatusID = " + Convert.ToInt32(SdlDB.ReservationStatus.StayOver) + " OR ((res.BalanceGuest != 0 OR res.BalanceCompany != 0) AND res.DateDeparture < GETDATE()))" +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                    " ORDER BY res.Row_ReservationID";

                // Selection: status StayOver whatever the balance, or any nonzero guest or company
                // balance with departure before the server's current time. Example: a departed
                // reservation with BalanceGuest 0 and BalanceCompany -50 appears; with both at 0
                // it does not.
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                // Only the venue is bound; the date test uses GETDATE() on the server.
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // Zero removes the command time limit, so Fill waits however long the query runs
                // instead of failing after the default 30 seconds.
                tmpCmdNew.CommandTimeout = 0;

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled OutstandingBalances for the consumer.
                        tmpTableIn.Namespace = "OutstandingBalances";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }

        //##################################################################
        //#################   PAYMENT RECEIVED    ##############
        //##################################################################
        public static DataSet PaymentReceived(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Lists non-cancelled payments banked within the period at the venue, one row per
            // payment, joined to the reservation for guest and booker names.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // Selection is by BankDate only; DateEffective is returned but not tested. Rows
                // are ordered by creation time, so a payment entered late is placed by when it was
                // created, not when it was banked.
                tmpSQL = "SELECT res.Row_ReservationID, res.DateArrival, res.DateDeparture,"
                    + "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))"
                    + "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest, res.BookedByName,"
                    + "trans.Comments, trans.Amount, trans.DateCreated, trans.BankDate, trans.DateEffective FROM SdTransactions AS trans"
                    + "\tINNER JOIN SdReservations as res ON trans.Row_ReservationID = res.Row_ReservationID " 
                    + "\tWHERE trans.PaymentTypeID IS NOT NULL AND trans.Cancel_TransactionID IS NULL"
                    + "\tAND (trans.BankDate >= @startDate AND trans.BankDate <= @endDate)"
                    + "\tAND res.VenueID = @VenueID ORDER BY trans.DateCreated, res.Row_ReservationID";
                    
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // Extending the end to 23:59:59 lets payments banked at any time on the last day
                // count.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled PaymentReceived for the consumer.
                        tmpTableIn.Namespace = "PaymentReceived";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }

        //#########################################################
        //#################   RESERVATIONS INCOME   ###############
        //#########################################################
        public static DataSet ReservationsIncome(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Lists reservations that overlap the period, with income for that period only, split
            // between guest and company.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {

                // Shared filter for every sum: the reservation's non-cancelled transactions
                // effective between @startDate and @endDate. This limits income to the period even
                // when the stay runs past it.
                string transWhere = "trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate";

                // Charge columns require a ProductID and are split on IsAccommodation. Expense and
                // payment columns require their type id. Every column is split by OnAccount into
                // Guest and Company. The reservation filter includes both ends, unlike
                // CompanyIncome's, so a stay departing at pStartDate's midnight still appears.
                tmpSQL = "SELECT" +
                    "\tres.Row_ReservationID," +
                    "\tres.ReservationStatusID," +
                    "\tres.DateArrival," +
                    "\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName," +
                    "\tres.GroupName," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\tres.Adults," +
                    "\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) + " AND res.DateDeparture>=@startDate AND res.DateArrival<=@endDate ORDER BY res.DateArrival,res.Row_ReservationID";


                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The same end bound serves both the transaction filter and the reservation
                // overlap test.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled ReservationsIncome for the consumer.
                        tmpTableIn.Namespace = "ReservationsIncome";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //######################################################
        //#################   INVOICES    ###################
        //######################################################
        public static DataSet Invoices(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Lists invoices created in the period, or cancelled with a reason in the period, with
            // totals of the transactions linked to each invoice.
            DataSet tmpResult = new DataSet();
            DataSet tmpInvoices = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {
                // Linked transactions are found through SxInvoiceTransaction rows that match both
                // InvoiceID and VenueID. Sales counts rows with neither an expense nor a payment
                // type; Expenses and Payments count rows with each type. Levies adds Levy1Total
                // and Levy2Total, and Tax sums Tax, over all linked rows. Company is an empty
                // string when the invoice has no matching account.
                tmpSQL = "SELECT inv.InvoiceID, inv.DateCreated," +
                    "\t(SELECT (ISNULL(u.Firstname, '') + ' ' + ISNULL(u.Lastname, ''))" +
                    "\tFROM SdUsers as u WHERE u.UserID = inv.UserID) as UserName," +
                    
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID" +
                    "\tFROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)" +
                    "\tAND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS Sales," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID" +
                    "\tFROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)" +
                    "\tAND trans.ExpenseTypeID IS NOT NULL) AS Expenses," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID" +
                    "\tFROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)" +
                    "\tAND trans.PaymentTypeID IS NOT NULL) AS Payments," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0) + ISNULL(trans.Levy2Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID" +
                    "\tFROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)) AS Levies," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.TransactionID in (SELECT sx.TransactionID" +
                    "\tFROM SxInvoiceTransaction as sx WHERE sx.InvoiceID = inv.InvoiceID and sx.VenueID = inv.VenueID)) AS Tax,"+
                    "(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = inv.ContactID) AS Guest,"+
                    "\tISNULL((SELECT a.CompanyName FROM SdAccounts as a WHERE a.Row_AccountID = inv.AccountID), '') as Company," +
                    "\t(SELECT (ISNULL(u.Firstname, '') + ' ' + ISNULL(u.Lastname, ''))" +
                    "\tFROM SdUsers as u WHERE u.UserID = inv.Cancel_UserID) as CancelUser," +
                    "\tinv.Cancel_Date, inv.Cancel_Reason," +
                    "\tinv.Row_ReservationID" +
                    "\tFROM SdInvoices as inv" +
                    "\tWHERE (((inv.DateCreated>= @startDate AND inv.DateCreated <= @endDate) OR (inv.Cancel_Date>= @startDate AND inv.Cancel_Date <= @endDate AND Cancel_Reason IS NOT NULL)))" +
                    "\tAND inv.VenueID = @VenueID ORDER BY inv.DateCreated, inv.InvoiceID";

                // An invoice created and cancelled in the same period comes back once, because the
                // two date tests are ORed on one row per invoice. A cancel date without a
                // Cancel_Reason does not qualify on its own.
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@startDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The end bound is pEndDate's last second, applied to both the creation and the
                // cancellation dates.
                tmpCmdNew.Parameters.Add("@endDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpInvoices);
                tmpConn.Close();

                if (tmpInvoices != null && tmpInvoices.Tables != null && tmpInvoices.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpInvoices.Tables)
                    {
                        // Labelled Invoices for the consumer.
                        tmpTableIn.Namespace = "Invoices";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }


        //########################################################
        //#################   RESERVATIONS    ####################
        //########################################################
        public static DataSet Reservations(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Works like ArrivalsDepartures over a date range: same columns, but the three
            // sections are arrivals within the range, stays spanning the whole range, and
            // departures within it.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";
            string tmpWhere = "";
            // Applied after each section's date filter, as in ArrivalsDepartures.
            string tmpOrderby = " ORDER BY res.DateArrival, res.ReservationID";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {
                
                // Same SELECT as ArrivalsDepartures. The transaction sums have no date test, so
                // they cover the whole reservation.
                tmpSQL = "SELECT\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"+
                    "\t(SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName," +
                    "\tres.Row_ReservationID," +
                    "\tres.ReservationStatusID," +
                    "\tres.DateArrival," +
                    "\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName," +
                    "\tres.GroupName," +
                    "\tres.Adults," +
                    "\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) +
                    "\tAND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransAccom," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) +
                    "\tAND trans.ExpenseTypeID IS NULL AND trans.PaymentTypeID IS NULL) AS TransExtra," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.ExpenseTypeID IS NOT NULL) AS TransExpense," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE trans.Row_ReservationID = res.Row_ReservationID" +
                    "\tAND trans.Cancel_TransactionID IS NULL AND trans.PaymentTypeID IS NOT NULL) AS TransPay," +
                    "\t(SELECT con.UserText1 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText1,"+
                    "\t(SELECT con.UserText2 FROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS ContactText2,"+
                    "\tres.Remarks" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail);
                //Arrivals

                tmpConn.Open();

                // Arrivals: arrival between pStartDate's midnight and pEndDate's 23:59:59. Example
                // with a range of days 10 to 12: arrival on day 11 and departure on day 13 appears
                // here only.
                tmpWhere = " AND res.DateArrival>=@StartDate AND res.DateArrival<=@EndDate";
                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // Each of the three commands binds the same three values; only the SQL text
                // differs.
                tmpCmdNew.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);

                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "Arrivals";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Stayovers
                tmpWhere = " AND res.DateDeparture>@EndDate AND res.DateArrival<@StartDate";
                // StayOvers: arrived before the range and departing after it. A guest who arrived
                // before the range but leaves inside it is listed only under Departures, and a
                // stay wholly inside the range appears under both Arrivals and Departures.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                tmpCmdNew.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                // A new DataSet keeps the arrivals rows out of this section's table.
                tmpReservations = new DataSet();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "StayOvers";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                //Departures
                tmpWhere = " AND res.DateDeparture<=@EndDate AND res.DateDeparture>=@StartDate";
                // Departures: departure inside the range, whatever the arrival date.
                tmpCmdNew = new SqlCommand(tmpSQL + tmpWhere + tmpOrderby, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                tmpCmdNew.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpReservations = new DataSet();
                tmpAdapter.Fill(tmpReservations);

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "Departures";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }

                // Closed after the third section; all three shared this connection.
                tmpConn.Close();
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }

        //######################################################
        //#################   RESERVATIONS    ##################
        //######################################################
        public static DataSet ReservationsAnalysis(int pVenueID, DateTime pStartDate, DateTime pEndDate)
        {
            // Gives per-reservation income for the period like ReservationsIncome, plus Tax,
            // Levy1Total and Levy2Total sums for each charge category, split between guest and
            // company.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {
                // Same period filter as ReservationsIncome, with leading and trailing spaces so it
                // fits between keywords when inserted.
                string transWhere = " trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL AND trans.DateEffective>=@startDate AND trans.DateEffective<=@endDate ";

                // Tax and both levies are summed for accommodation and for other charges. Expenses
                // get only a Tax column, and payment rows get no tax or levy columns. The
                // reservation overlap test includes both ends.
                tmpSQL = "SELECT" +
                    "\tres.Row_ReservationID," +
                    "\tres.ReservationStatusID," +
                    "\tres.DateArrival," +
                    "\tres.DateDeparture," +
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.BookedByName," +
                    "\tres.GroupName," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum," +
                    "\tres.Adults," +
                    "\t(res.Child1 + res.Child2 + res.Child3) AS Children," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere +" AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestTax," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestLevy1," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuestLevy2," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestTax," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestLevy1," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuestLevy2," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuestTax," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyTax," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyLevy1," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompanyLevy2," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyTax," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy1Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyLevy1," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Levy2Total,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompanyLevy2," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Tax,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompanyTax" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) + " AND res.DateDeparture>=@StartDate AND res.DateArrival<=@EndDate ORDER BY res.DateArrival,res.Row_ReservationID";

                
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The end bound is the last second of pEndDate's day, for both the transaction
                // sums and the overlap test.
                tmpCmdNew.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date.AddDays(1).AddSeconds(-1);

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled ReservationsAnalysis for the consumer.
                        tmpTableIn.Namespace = "ReservationsAnalysis";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Arrivals and Departures", ex);
            }

            return tmpResult;
        }

        /// <summary>
        /// Returns active reservations that are not no-shows or temporary and that overlap the
        /// period, with raw rates and amounts, in a table labelled CRSReservations. Returns null
        /// when the start is after the end or when any step fails.
        /// </summary>
        public static DataSet GetReservationReport(DateTime pStartDate, DateTime pEndDate, int pVenueID, string pSQLWhere)
        {
            string sqlCommandText = "";
            SqlConnection sqlConnect = SdlDB.newConnection();
            DataSet returnDataSet = new DataSet();
            DataSet pvDataSet = new DataSet();

            // Checked before any query runs. Callers must handle null, which is also the result on
            // failure.
            if (pStartDate > pEndDate) { return null; }

            try
            {

                // Subquery columns have no aliases, so the filled table gets generated column
                // names for them and readers go by position. The extras sum is NULL when a
                // reservation has no SdExtraProducts rows. pVenueID is an int written into the
                // text, while the dates stay parameters. @EndDate is pEndDate's midnight, so
                // arrivals later that day are excluded.
                sqlCommandText = "SELECT ReservationID,Row_ReservationID,"
                    + "(SELECT TOP 1 ProductName FROM SdRooms WHERE ProductID=SdReservations.ProductID AND VenueID=" + pVenueID.ToString() + "),"
                    + "(SELECT TOP 1 ProductTypeName FROM SdRooms WHERE ProductID=SdReservations.ProductID AND VenueID=" + pVenueID.ToString() + "),"
                    + "(SELECT ISNULL(SdContacts.FirstName, ' ') + ' ' + ISNULL(SdContacts.LastName, ' ') FROM SdContacts WHERE SdContacts.Row_ContactID = SdReservations.CRSContactID),"
                    + "BookedByName,PayByName,DateArrival,DateDeparture,"
                    + "ReservationStatusID,Adults,Child1,Child2,Child3,"
                    + "PricePerDaySingle,PricePerDaySharing,PricePerDayExtraAdult,PricePerDayUnit,"
                    + "PricePerDayChild1,PricePerDayChild2,PricePerDayChild3,"
                    + "(SELECT SUM((Price * Quantity)) FROM SdExtraProducts WHERE Row_ReservationID=SdReservations.Row_ReservationID),"
                    + "Payment1Amount,Payment2Amount,AccommodationTotal"
                    + " FROM SdReservations WHERE DateDeparture>@StartDate AND DateArrival<=@EndDate AND IsActive="
                    + SdlDB.SQLBoolean(true) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " AND IsTempStorage=" + SdlDB.SQLBoolean(false)
                    + " AND VenueID=" + pVenueID.ToString();

                //Check for SQL Where clause
                if (pSQLWhere.Trim().Length > 0)
                {
                    // pSQLWhere is appended exactly as given, right after the VenueID test, so it
                    // must start with a joining keyword such as AND and be complete SQL. A blank
                    // string adds nothing. A null pSQLWhere makes Trim throw inside the try, which
                    // ends in the catch with a null result.
                    sqlCommandText += pSQLWhere;
                }

                //Always ordby ReservationID
                sqlCommandText += " ORDER BY ReservationID";

                sqlConnect.Open();
                SqlCommand sqlComm = new SqlCommand(sqlCommandText, sqlConnect);
                sqlComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                // The end is midnight of pEndDate, not its last second as in most other reports
                // here.
                sqlComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate.Date;
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlComm);
                // The connection was opened just above, so Fill runs on it and leaves it open
                // until the Close that follows.
                sqlAdapter.Fill(pvDataSet);
                sqlConnect.Close();


                if (pvDataSet != null && pvDataSet.Tables != null && pvDataSet.Tables.Count > 0)
                {
                    foreach (DataTable tableIn in pvDataSet.Tables)
                    {
                        // Labelled CRSReservations for the consumer.
                        tableIn.Namespace = "CRSReservations";
                        returnDataSet.Tables.Add(tableIn.Copy());
                    }
                }

            }
            catch (Exception ex)
            {
                sqlConnect.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Logs and returns null instead of rethrowing, so the caller gets no exception
                // detail.
                return null;
            }


            return returnDataSet;
        }
        /// <summary>
        /// Estimates the accommodation value for the part of a stay inside the period, using the
        /// rates in pInfo. It first counts nights in the overlap, then prices them. Nights come
        /// from the first matching case: a stay covering pStartDate counts from pStartDate to
        /// departure; a stay inside the period counts the full stay; a stay running past pEndDate
        /// counts arrival to pEndDate plus one. No match gives 0 nights and a value of 0. Example,
        /// period days 10 to 20: arrival 8, departure 12 gives 2; arrival 12, departure 14 gives 2;
        /// arrival 15, departure 25 gives 6.
        /// </summary>
        private static decimal getReportAccomAmount(SdlReservation.reportInfo pInfo, DateTime pStartDate, DateTime pEndDate)
        {

            decimal accomAmount = 0;
            int nights = 0;

            // The tests compare full date-times while the subtraction uses whole dates. Times of
            // day can change which case applies, but not the day count within a case.
            if (pInfo.ArrivalDate <= pStartDate && pInfo.DepartureDate > pStartDate) { nights = (pInfo.DepartureDate.Date - pStartDate.Date).Days; }
            else if (pInfo.ArrivalDate >= pStartDate && pInfo.DepartureDate <= pEndDate) { nights = (pInfo.DepartureDate.Date - pInfo.ArrivalDate.Date).Days; ; }
            else if (pInfo.ArrivalDate <= pEndDate && pInfo.DepartureDate > pEndDate) { nights = (pEndDate.Date - pInfo.ArrivalDate.Date).Days + 1; ; }
            else if (pInfo.ArrivalDate < pStartDate && pInfo.DepartureDate > pEndDate) { nights = (pEndDate.Date - pStartDate.Date).Days + 1; ; }


            // A positive unit rate prices the room per night whatever the number of occupants.
            // Otherwise the first positive rate among single, sharing and extra is charged per
            // adult, and child rates are added on top. Example: sharing 100, 2 adults, 3 nights,
            // one Child1 at 50 gives 100*2*3 + 50*1*3 = 750.
            if (pInfo.UnitRate > 0)
            {
                accomAmount = pInfo.UnitRate * nights;
            }
            else
            {
                // Only one adult rate is ever used; if all three are zero, the adults add nothing
                // and only children are charged.
                if (pInfo.SingleRate > 0)
                {
                    accomAmount = (pInfo.SingleRate * pInfo.Adults) * nights;
                }
                else if (pInfo.SharingRate > 0)
                {
                    accomAmount = (pInfo.SharingRate * pInfo.Adults) * nights;
                }
                else if (pInfo.ExtraRate > 0)
                {
                    accomAmount = (pInfo.ExtraRate * pInfo.Adults) * nights;
                }

                // Child charges apply only in the per-person branch; a stay priced by unit rate
                // includes none.
                accomAmount = accomAmount + (pInfo.Child1Rate * pInfo.Child1) * nights;
                accomAmount = accomAmount + (pInfo.Child2Rate * pInfo.Child2) * nights;
                accomAmount = accomAmount + (pInfo.Child3Rate * pInfo.Child3) * nights;

            }

            return accomAmount;

        }
        /// <summary>
        /// Returns 14/114 of the amount, with decimal arithmetic keeping the fraction. Example:
        /// 1140 gives 1140*14/114 = 140.
        /// </summary>
        private static decimal getReportVATAmount(decimal pAccomTotal)
        {
            return pAccomTotal * 14 / 114;

        }
        //#################################################################
        //############## RESERVATIONS BY STATUS ######################
        //#######################################################################
        public static DataSet ReservationsByStatus(int pVenueID, int pStatusID)
        {
            // Lists every active reservation with one status, with all-time guest and company
            // totals and no date filter.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            string tmpSQL = "";

            SqlConnection tmpConn = SdlDB.newConnection();
            try
            {
                // Unlike the period reports, this filter has no date test, so the sums cover every
                // non-cancelled transaction on the reservation.
                string transWhere = " trans.Row_ReservationID = res.Row_ReservationID AND trans.Cancel_TransactionID IS NULL ";

                // The status is bound as @StatusID, but the NoAvail exclusion still applies, so
                // asking for that status returns an empty table.
                tmpSQL = "SELECT" +
                    "\tres.Row_ReservationID," +
                    "\tres.DateArrival," +
                    "\tres.DateDeparture," +
                    "\t(SELECT room.ProductName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomNum,"+
                    "\t(SELECT room.ProductTypeName FROM SdRooms AS room WHERE room.ProductID = res.ProductID AND room.VenueID = @VenueID) AS RoomName,"+
                    "\t(SELECT (ISNULL(con.FirstName, '') + ' ' + ISNULL(con.LastName, ''))" +
                    "\tFROM SdContacts AS con WHERE con.Row_ContactID = res.CRSContactID) AS Guest," +
                    "\tres.GroupName," +
                    "\tres.BookedByName," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransAccomGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExtraGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransExpenseGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(false) + ") AS TransPayGuest," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(true) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransAccomCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ProductID IS NOT NULL" +
                    "\tAND trans.IsAccommodation = " + SdlDB.SQLBoolean(false) + " AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExtraCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.ExpenseTypeID IS NOT NULL AND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransExpenseCompany," +
                    "\t(SELECT ISNULL(SUM(ISNULL(trans.Amount,0)),0)" +
                    "\tFROM SdTransactions as trans WHERE " + transWhere + " AND trans.PaymentTypeID IS NOT NULL" +
                    "\tAND trans.OnAccount = " + SdlDB.SQLBoolean(true) + ") AS TransPayCompany" +
                    "\tFROM SdReservations AS res" +
                    "\tWHERE res.VenueID = @VenueID AND res.ReservationStatusID = @StatusID" +
                    "\tAND res.ProductID IS NOT NULL" +
                    "\tAND res.IsActive=" + SdlDB.SQLBoolean(true) +
                    "\tAND res.ReservationStatusID <> " + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) + " ORDER BY res.Row_ReservationID,res.DateArrival";

                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                // The status is bound as an int; the caller supplies the numeric status id.
                tmpCmdNew.Parameters.Add("@StatusID", SqlDbType.Int).Value = pStatusID;

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        // Labelled ReservationByStatus for the consumer.
                        tmpTableIn.Namespace = "ReservationByStatus";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Reservations", ex);
            }

            return tmpResult;
        }

        //##############################################
        //############## DEPOSIT DUE ###################
        //##############################################
        public static DataSet DepositsDue(int pVenueID, int pChannelID, float pVenueDepositPerc, bool pIsLiteChannel)
        {
            // Runs the DepositReport stored procedure and copies each table it returns into the
            // result, labelled DepositsDue. The selection and the deposit calculation happen
            // inside the procedure.
            DataSet tmpResult = new DataSet();
            DataSet tmpReservations = new DataSet();
            // Holds a procedure name, not SQL text. It works only because CommandType is set to
            // StoredProcedure before Fill.
            string tmpSQL = "DepositReport";

            SqlConnection tmpConn = SdlDB.newConnection();

            try
            {
                tmpConn.Open();

                SqlCommand tmpCmdNew = new SqlCommand(tmpSQL, tmpConn);
                tmpCmdNew.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                tmpCmdNew.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                // pVenueDepositPerc and pIsLiteChannel are passed through unchanged; the procedure
                // decides how they are used.
                tmpCmdNew.Parameters.Add("@VenueDepositPerc", SqlDbType.Float).Value = pVenueDepositPerc;
                tmpCmdNew.Parameters.Add("@IsLiteChannel", SqlDbType.Bit).Value = pIsLiteChannel;
                tmpCmdNew.CommandType = CommandType.StoredProcedure;

                SqlDataAdapter tmpAdapter = new SqlDataAdapter(tmpCmdNew);
                tmpAdapter.Fill(tmpReservations);
                tmpConn.Close();

                // A procedure can return several result sets. Each becomes its own table (Table,
                // Table1 and so on), and all are labelled DepositsDue.
                if (tmpReservations != null && tmpReservations.Tables != null && tmpReservations.Tables.Count > 0)
                {
                    foreach (DataTable tmpTableIn in tmpReservations.Tables)
                    {
                        tmpTableIn.Namespace = "DepositsDue";
                        tmpResult.Tables.Add(tmpTableIn.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                tmpConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not load Reservations", ex);
            }

            return tmpResult;
        }


        //GetCRSBookedBy
        public static DataSet GetCRSBookedBy(DateTime pStartDate, DateTime pEndDate, int pVenueID, int pChannelID, string pProductString, bool isDetailed)
        {
            // Builds room-night and bed-night figures and takings per booker for a venue in a
            // channel. Non-detailed mode returns two tables: blocked totals, then a summary per
            // booker. Detailed mode returns one row per reservation. The connection is created but
            // never opened here; Fill opens a closed connection itself and closes it when done, so
            // the Close calls find it already closed.
            DataSet reportDataSet = new DataSet(); SqlConnection sqlConnect = SdlDB.newConnection(); string sqlCommandText = string.Empty;
            string productsSql = string.Empty;
            // A zero or negative venue returns the empty DataSet without running any query.
            if (pVenueID <= 0)
            { return reportDataSet; }

            // A non-blank pProductString is wrapped as AND(...) and inserted into every query as
            // raw SQL, so it must be a valid condition on alias R. A blank string limits results
            // to reservations with no ProductID. This runs before the try, so a null
            // pProductString throws NullReferenceException straight to the caller, with no log
            // entry.
            productsSql = (!string.IsNullOrEmpty(pProductString.Trim()) ? " AND(" + pProductString + ")" : " AND R.ProductID IS NULL");

            try
            {
                if (!isDetailed)
                {

                    // singleRN counts nights inside the window, checking cases in order. A stay
                    // inside the window counts the whole stay. A window inside the stay counts the
                    // window's days plus one. An arrival on or after @StartDate counts arrival to
                    // @EndDate plus one. Otherwise the guest arrived before @StartDate, and it
                    // counts @StartDate to departure. singleBN is the same count times adults plus
                    // children. Example, window days 1 to 10: arrive 3, leave 6 gives 3; arrive 8,
                    // leave 14 gives 3; arrive before day 1, leave 4 gives 3; two guests double
                    // each.
                    sqlCommandText = " SELECT ISNULL(SUM(singleRN),0) AS TotalBlockedRoomNights, ISNULL(SUM(singleBN),0) AS TotalBlockedBedNights " +
                        "FROM SdReservations AS R INNER JOIN ( " +
                        "SELECT rnR.Row_ReservationID, " +
                        "CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture )) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture )) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDeparture )) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) end end end end AS singleRN, " +
                        "CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture )) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) ELSE CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture )) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) ELSE CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDeparture )) ELSE SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture )) end end end end AS singleBN " +
                        "FROM SdReservations AS rnR INNER JOIN " +
                        " (" +
                        "   SELECT SdRooms.ProductID " +
                        " ,SdRooms.MaxPax" +
                        "  FROM SdRooms" +
                        "  WHERE SdRooms.VenueID = @venueID" +
                        " ) AS Room " +
                        " ON rnR.ProductID = Room.ProductID" +
                        " GROUP BY rnR.DateArrival, rnR.DateDeparture , rnR.Row_ReservationID" +
                        " ) AS rnR ON rnR.Row_ReservationID=R.Row_ReservationID WHERE R.DateArrival <= @EndDate" +
                        " AND R.DateDeparture >= @StartDate AND R.ReservationStatusID <>" + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                        " AND R.IsActive=" + SdlDB.SQLBoolean(true) +
                        " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) +
                        " AND R.VenueID=@venueID" +
                        " AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID) " +
                        productsSql;


                    // The inner join to the venue's SdRooms keeps only reservations on one of its
                    // rooms, and grouping by reservation makes each SUM cover a single row.
                    // @EndDate takes pEndDate as given, time included, while @StartDate drops the
                    // time. DATEDIFF(DAY) counts date boundaries, so the time affects only the
                    // comparisons.
                    SqlCommand sqlComm = new SqlCommand(sqlCommandText, sqlConnect);
                    sqlComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                    sqlComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate;
                    sqlComm.Parameters.Add("@venueID", SqlDbType.Int).Value = pVenueID;
                    sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                    DataSet pvDataSet = new DataSet();
                    SqlDataAdapter sqlAdapter = new SqlDataAdapter(sqlComm);
                    // The aggregate has no GROUP BY, so it returns exactly one row, with zeros
                    // from ISNULL when nothing matches.
                    sqlAdapter.Fill(pvDataSet);
                    sqlConnect.Close();

                    if (pvDataSet != null && pvDataSet.Tables != null && pvDataSet.Tables.Count > 0)
                    {
                        // Only the first table is kept and labelled; this query produces just one.
                        DataTable tableIn = pvDataSet.Tables[0];
                        tableIn.Namespace = "RNBlockedBNBlocked";
                        reportDataSet.Tables.Add(tableIn.Copy());
                    }

                    // Removes rows from the scratch DataSet only; the copy already in
                    // reportDataSet is not affected.
                    pvDataSet.Clear();
                    //Booked BY Data
                    sqlCommandText = string.Empty;

                    // One row per BookedByName, with NULL shown as Guest. Accommodation takings
                    // are transactions effective in the window on the venue's channel rooms,
                    // matched through Original_Row_ReservationID. Other takings are channel
                    // products matched through Row_ReservationID. Averages divide by room or bed
                    // nights and give 0 when those are zero. Example: 3000 accommodation, 600
                    // other, 6 room nights gives an average room rate of 500, turnover of 3600 and
                    // avgSpentRoom of 600.
                    sqlCommandText = " SELECT ISNULL( (SELECT R.BookedByName), 'Guest') AS AccName, " +
                        "ISNULL(SUM(singleAccomAmount), 0) AS totalAccomAmount, " +
                        "ISNULL(SUM(singleNonAccomAmount), 0) AS totalNonAccomAmount, " +
                        "ISNULL(SUM(singleRN), 0) AS totalRN, " +
                        "ISNULL(SUM(singleBN), 0) AS totalBN, " +
                        "( CASE WHEN (ISNULL(SUM(singleRN), 0) = 0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount), 0) / SUM(singleRN)) END) AS totalAvgRoomRate, " +
                        "( CASE WHEN (ISNULL(SUM(singleBN), 0) = 0) THEN 0 ELSE (ISNULL(SUM(singleAccomAmount), 0) / SUM(singleBN)) END) AS totalAvgBedRate, " +
                        "( ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) AS turnOver, " +
                        "( CASE WHEN (ISNULL(SUM(singleRN), 0) = 0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) / SUM(singleRN)) END) AS avgSpentRoom, " +
                        "( CASE WHEN (ISNULL(SUM(singleBN), 0) = 0) THEN 0 ELSE ((ISNULL(SUM(singleAccomAmount), 0) + ISNULL(SUM(singleNonAccomAmount), 0)) / SUM(singleBN)) END) AS avgSpentBed " +
                        " FROM SdReservations AS R INNER JOIN ( " +
                        "SELECT rnR.Row_ReservationID, " +
                        "(SELECT SUM(T.Amount)AS Accom FROM SdTransactions AS T WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WHERE SdRooms.VenueID = @venueID AND SdRooms.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)) AND T.Cancel_TransactionID IS NULL AND T.Original_Row_ReservationID = rnR.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND T.VenueID = @venueID) AS singleAccomAmount, " +
                        "(SELECT SUM(T.Amount) AS NonAccom FROM SdTransactions AS T WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdProducts.ProductID FROM SdProducts WHERE SdProducts.ChannelID=@ChannelID) AND T.Cancel_TransactionID IS NULL AND T.Row_ReservationID = rnR.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND T.VenueID = @venueID ) AS singleNonAccomAmount, " +
                        "(CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture)) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) ELSE (CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture)) THEN SUM(DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE (CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1) ELSE (CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM(DATEDIFF(DAY, @StartDate, rnR.DateDeparture)) ELSE SUM(DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) END)  END)  END)  END) AS singleRN, " +
                        "(CASE WHEN ((@StartDate <= rnR.DateArrival) AND (@EndDate >= rnR.DateDeparture)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) ELSE (CASE WHEN ((@StartDate > rnR.DateArrival) AND (@EndDate < rnR.DateDeparture)) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE (CASE WHEN (@StartDate <= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * (DATEDIFF(DAY, rnR.DateArrival, @EndDate) + 1)) ELSE (CASE WHEN (@EndDate >= rnR.DateArrival) THEN SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, @StartDate, rnR.DateDeparture)) ELSE SUM((rnR.Adults + rnR.Child1 + rnR.Child2 + rnR.Child3) * DATEDIFF(DAY, rnR.DateArrival, rnR.DateDeparture)) END) END) END)  END )AS singleBN " +
                        "FROM SdReservations AS rnR GROUP BY rnR.DateArrival, rnR.DateDeparture, rnR.Row_ReservationID) " +
                        "AS rnR ON rnR.Row_ReservationID = R.Row_ReservationID WHERE R.DateArrival <= @EndDate AND R.DateDeparture >= @StartDate " +
                        "AND R.ReservationStatusID <>" + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                        " AND R.IsActive=" + SdlDB.SQLBoolean(true) +
                        " AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) +
                        " AND R.VenueID = @venueID" +
                        " AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)" +
                        productsSql +
                        " GROUP BY R.BookedByName";


                    // The same four parameters are bound again, because this is a new command with
                    // its own collection.
                    SqlCommand sqlComm2 = new SqlCommand(sqlCommandText, sqlConnect);
                    sqlComm2.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                    sqlComm2.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate;
                    sqlComm2.Parameters.Add("@venueID", SqlDbType.Int).Value = pVenueID;
                    sqlComm2.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                    DataSet pvDataSet2 = new DataSet();
                    SqlDataAdapter sqlAdapter2 = new SqlDataAdapter(sqlComm2);
                    sqlAdapter2.Fill(pvDataSet2);
                    sqlConnect.Close();

                    if (pvDataSet2 != null && pvDataSet2.Tables != null && pvDataSet2.Tables.Count > 0)
                    {
                        DataTable tableIn2 = pvDataSet2.Tables[0];
                        // Added second, after the RNBlockedBNBlocked table, so consumers can rely
                        // on that order in non-detailed mode.
                        tableIn2.Namespace = "BookedByOtherData";
                        reportDataSet.Tables.Add(tableIn2.Copy());
                    }

                }
                else
                {
                    // One row per reservation. Names fall back to ??, none or <Guest> when
                    // missing. Name is Lastname and Firstname joined, and becomes empty if either
                    // is NULL. TellWork, Cell and Email come from the guest contact when
                    // BookedByName matches no SdAccounts company in the channel, otherwise from
                    // the matching account's contact. Each SdAccounts subquery must return at most
                    // one row or the statement fails. singleRN, singleBN and takings follow the
                    // same rules as the summary.
                    sqlCommandText = " SELECT  R.Row_ReservationID, " +
                    "ISNULL( (SELECT RM.ProductName FROM SdRooms AS RM WHERE RM.ProductID = R.ProductID AND RM.ProductTypeID = R.ProductTypeID AND RM.VenueID=@VenueID AND RM.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)), '??') AS RoomName, " +
                    "ISNULL( (SELECT RT.ProductTypeName FROM SdRoomTypes AS RT WHERE RT.ProductTypeID = R.ProductTypeID AND RT.VenueID=@VenueID AND RT.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)), '??') AS RoomTypeName, " +
                    "ISNULL( (SELECT R.GroupName), 'none') AS GroupName, " +
                    "ISNULL( (SELECT R.BookedByName), '<Guest>') AS BookedByName, " +
                    "ISNULL( (SELECT R.PayByName), '<Guest>') AS PayByName, " +
                    "R.DateCreated, R.DateArrival, R.DateDeparture, " +
                    "ISNULL(( SELECT TOP 1( SdContacts.Lastname + ' ' + SdContacts.Firstname) FROM SdContacts WHERE SdContacts.Row_ContactID = R.CRSContactID) ,'' )AS Name, " +
                    "(SELECT TOP 1 SdContacts.TellWork FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID = (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL))AS TellWork, " +
                    "(SELECT TOP 1 SdContacts.Cell FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID = (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL) )AS Cell, " +
                    "(SELECT TOP 1 SdContacts.Email FROM SdContacts WHERE ((SdContacts.Row_ContactID = R.CRSContactID) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NULL) OR ((SdContacts.Row_ContactID = (SELECT Row_ContactID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID)) AND (SELECT Row_AccountID FROM SdAccounts WHERE CompanyName = R.BookedByName AND R.ChannelID=@ChannelID) IS NOT NULL ) )AS Email, " +
                    "CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDeparture)) THEN (DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) ELSE CASE WHEN ((@StartDate > R.DateArrival) AND (@EndDate < R.DateDeparture)) THEN (DATEDIFF(DAY, @StartDate, @EndDate) + 1) ELSE CASE WHEN (@StartDate <= R.DateArrival) THEN (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1) ELSE CASE WHEN (@EndDate >= R.DateArrival) THEN (DATEDIFF(DAY, @StartDate, R.DateDeparture)) ELSE (DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) end end end end AS singleRN, " +
                    "CASE WHEN ((@StartDate <= R.DateArrival) AND (@EndDate >= R.DateDeparture)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) ELSE CASE WHEN ((@StartDate > R.DateArrival) AND (@EndDate < R.DateDeparture)) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, @StartDate, @EndDate) + 1)) ELSE CASE WHEN (@StartDate <= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * (DATEDIFF(DAY, R.DateArrival, @EndDate) + 1)) ELSE CASE WHEN (@EndDate >= R.DateArrival) THEN ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, @StartDate, R.DateDeparture)) ELSE ((R.Adults + R.Child1 + R.Child2 + R.Child3) * DATEDIFF(DAY, R.DateArrival, R.DateDeparture)) end end end end AS singleBN, " +
                    "(R.Adults + R.Child1 + R.Child2 + R.Child3) AS Pax,  " +
                    "(SELECT SUM(T.Amount)AS Accom FROM SdTransactions AS T WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WHERE SdRooms.VenueID = @venueID AND SdRooms.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID)) AND T.Cancel_TransactionID IS NULL AND T.Original_Row_ReservationID = R.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(true) + " AND T.VenueID = @venueID) AS singleAccomAmount, " +
                    "(SELECT SUM(T.Amount) AS NonAccom FROM SdTransactions AS T WHERE (T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate) AND T.ProductID IN (SELECT SdProducts.ProductID FROM SdProducts WHERE SdProducts.ChannelID=@ChannelID) AND T.Cancel_TransactionID IS NULL AND T.Row_ReservationID = R.Row_ReservationID AND T.IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND T.VenueID = @venueID) AS singleNonAccomAmount " +
                    "FROM SdReservations AS R WHERE R.DateArrival <= @EndDate AND R.DateDeparture >=@StartDate AND R.ReservationStatusID <>" + Convert.ToInt32(SdlDB.ReservationStatus.NoAvail) +
                    "  AND R.IsActive=" + SdlDB.SQLBoolean(true) +
                    "  AND R.IsTempStorage=" + SdlDB.SQLBoolean(false) +
                    "  AND R.VenueID = @venueID" +
                    "  AND R.VenueID IN(SELECT VenueID FROM SdVenueChannels WHERE ChannelID=@ChannelID) " + productsSql + " ORDER BY R.BookedByName";
                    // Rows are ordered by booker so each company's reservations sit together.
                    SqlCommand sqlComm = new SqlCommand(sqlCommandText, sqlConnect);
                    sqlComm.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pStartDate.Date;
                    sqlComm.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pEndDate;
                    sqlComm.Parameters.Add("@venueID", SqlDbType.Int).Value = pVenueID;
                    sqlComm.Parameters.Add("@ChannelID", SqlDbType.Int).Value = pChannelID;
                    DataSet pvDataSet3 = new DataSet();
                    SqlDataAdapter sqlAdapter3 = new SqlDataAdapter(sqlComm);
                    sqlAdapter3.Fill(pvDataSet3);
                    sqlConnect.Close();

                    if (pvDataSet3 != null && pvDataSet3.Tables != null && pvDataSet3.Tables.Count > 0)
                    {
                        DataTable tableIn3 = pvDataSet3.Tables[0];
                        // The detailed table is the only table returned in this mode.
                        tableIn3.Namespace = "BookedByDetailed";
                        reportDataSet.Tables.Add(tableIn3.Copy());
                    }
                }
            }
            catch (Exception ex)
            {
                sqlConnect.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // Rethrows wrapped, with the original kept as InnerException.
                throw new Exception("Could not query CRS Booked By Report Data", ex);
            }



            // Detailed mode returns one table, BookedByDetailed. Otherwise it returns
            // RNBlockedBNBlocked and then BookedByOtherData. The DataSet is empty for a
            // non-positive venue.
            return reportDataSet;
        }
    }
}
