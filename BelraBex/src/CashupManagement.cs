/*
 * Builds the data for a cash-up management view from the transaction tables: a user picker, a
 * per-day or range-wide count of cash-ups, per-cash-up figures for one day or a date range, and a
 * breakdown of one cash-up into charges, expenses and payments. The Employees list from the two
 * list loaders has the same shape as the pUsers argument of LoadPerUserCashUp and
 * LoadSummarizedUserCashUps, which only report rows whose user is in that list. Amounts come from
 * correlated SQL subselects and are returned as strings with two decimals. Over/short compares
 * user-declared cash and payouts with system totals from getComputerUserValues and
 * getPaymentAmount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using BaseClasses;
using SBase;
using static BelraBex.Structs;
using BelraBex;

namespace BelraBex
{
    /// <summary>
    /// Every member is static, so the class holds no per-instance state; the static fields are
    /// shared by all callers in the process.
    /// </summary>
    public class CashupManagement
    {
        /// <summary>
        /// Starts false and is set to true on each call to loadSummarizedCashUps; no other method
        /// shown here writes it.
        /// </summary>
        static bool mSummarizeCashups = false;
        private static DateTime mCashupDate;
        private static int mUserID;
        private static string mCashupID;

        #region "Structs" -----------------------------------------------------------------------

        /// <summary>
        /// One entry of the user picker: a user ID with its display name, or ID -1 with the "&lt;
        /// ALL &gt;" text for the all-users choice.
        /// </summary>
        public struct SearchUserComboModel
        {
            public int ID { get; set; }
            public string Description { get; set; }
        }

        /// <summary>
        /// One row of the cash-up list. Date is "yyyy/MM/dd" for a per-day row or "dd/MM/yyyy -
        /// dd/MM/yyyy" for the range-wide row. EmployeeCount is a string: the number of cash-ups on
        /// that day in the per-day list, or the number of distinct users in the summarized row.
        /// </summary>
        public struct CashupManagementUsers
        {
            public string Date { get; set; }
            public List<int> Employees { get; set; }
            public string EmployeeCount { get; set; }
        }

        /// <summary>
        /// Filter input for the two list loaders. The four Enabled flags must all be true, and
        /// ShowAllChecked false, before the Accom, Conf and POS checkboxes filter anything;
        /// otherwise every row is kept.
        /// </summary>
        public struct CashUpManagementData
        {
            public string UserDesc { get; set; }
            public int UserID { get; set; }
            public DateTime FromDate { get; set; }
            public DateTime ToDate { get; set; }
            public bool ShowAllChecked { get; set; }
            public bool AccomChecked { get; set; }
            public bool ConfChecked { get; set; }
            public bool POSChecked { get; set; }
            public bool ShowAllEnabled { get; set; }
            public bool AccomEnabled { get; set; }
            public bool ConfEnabled { get; set; }
            public bool POSEnabled { get; set; }
        }

        /// <summary>
        /// One display row of cash-up figures. Every amount is already a string formatted with
        /// "0.00", so callers cannot sum these fields without parsing them again.
        /// </summary>
        public struct ManagementUsersData
        {
            public string User { get; set; }
            public int UserID { get; set; }
            /// <summary>
            /// Set on per-cash-up rows; left at 0 on the summed rows, which use CashupNumberIDs
            /// instead.
            /// </summary>
            public int CashupNumberID { get; set; }
            /// <summary>
            /// Comma-separated cash-up numbers, filled only on summed rows, for example "101, 102".
            /// </summary>
            public string CashupNumberIDs { get; set; }
            public string CashupDate { get; set; }
            public string Sales { get; set; }
            public string Posting { get; set; }
            public string Returns { get; set; }
            public string Expenses { get; set; }
            public string Revenue { get; set; }
            public string Cash { get; set; }
            public string CreditCard { get; set; }
            public string Transfer { get; set; }
            public string OtherTotalPayment { get; set; }
            public string Payout { get; set; }
            public string Grautities { get; set; }
            public string Balance { get; set; }
            public string EmployeeCommissions { get; set; }
            /// <summary>
            /// In LoadPerUserCashUp this is the float made negative; in LoadSummarizedUserCashUps
            /// it is the stored value, so the two reports can show different signs for the same
            /// cash-up.
            /// </summary>
            public string floatReceived { get; set; }
            public string cashupTotal { get; set; }
            public string Over { get; set; }
            public string PostedExpenses { get; set; }
            public string CashOnHand { get; set; }
            public string TotalPayments { get; set; }
            public string PostedPayments { get; set; }
            public string GratuitiesPosted { get; set; }
            /// <summary>
            /// True for per-cash-up detail rows under a user total; false for the user total rows
            /// in LoadSummarizedUserCashUps; left false in LoadPerUserCashUp.
            /// </summary>
            public bool SubRow { get; set; }
        }

        /// <summary>
        /// Running totals for one user across many cash-ups. As a struct created with new, every
        /// decimal starts at zero, and displayName and cashupNumbers start null until the loop
        /// fills them.
        /// </summary>
        public struct DisplaySummarizedCashupModel
        {
            public string displayName { get; set; }
            public int userID { get; set; }
            public List<int> cashupNumbers { get; set; }
            public string time { get; set; }
            public decimal salesIncl { get; set; }
            public decimal returns { get; set; }
            public decimal expenses { get; set; }
            public decimal revenue { get; set; }
            public decimal postedSales { get; set; }
            public decimal postedExpense { get; set; }
            public decimal cash { get; set; }
            public decimal payoutPayments { get; set; }
            public decimal cashOnHand { get; set; }
            public decimal creditCard { get; set; }
            public decimal transfers { get; set; }
            public decimal otherPayments { get; set; }
            public decimal totalPayments { get; set; }
            public decimal postedPayments { get; set; }
            public decimal gratuities { get; set; }
            public decimal gratuitiesPosted { get; set; }
            public decimal Balance { get; set; }
            public decimal employeeCommissions { get; set; }
            public decimal floatReceived { get; set; }
            public decimal shortOver { get; set; }
            public decimal cashupTotal { get; set; }
        }

        /// <summary>
        /// One row of the single cash-up breakdown: a line item or a group total, told apart by
        /// TransTypeID.
        /// </summary>
        public struct CashUpManagementDetailedModel
        {
            public string Product { get; set; }
            public string Description { get; set; }
            public decimal Amount { get; set; }
            public Cashup.tranType TransTypeID { get; set; }
        }

        #endregion

        #region "Methods" -----------------------------------------------------------------------

        // Requiment:  If All Users - list all active users

        public static List<SearchUserComboModel> loadCashupUsers()
        {
            // "< ALL >" with ID -1 comes first; other methods compare the description text to this
            // exact string to detect the all-users choice.
            List<SearchUserComboModel> cashupUsers = new List<SearchUserComboModel>();

            // The struct is reset with default before each entry so no field carries over from the
            // previous one.
            SearchUserComboModel item = default(SearchUserComboModel);
            item.ID = -1;
            item.Description = "< ALL >";
            cashupUsers.Add(item);

            // Only users flagged active in the cache are offered; inactive users cannot be picked
            // here.
            foreach (SdlUser user in GarletorCache.Users.Where(U => U.IsActive))
            {
                item = default(SearchUserComboModel);
                item.ID = user.UserID;
                item.Description = GarletorCache.UserDisplayName(user.UserID);
                cashupUsers.Add(item);
            }

            return cashupUsers;
        }

        /// <summary>
        /// Lists, per day, how many cash-ups fall in the range. Rows arrive ordered by day, so a
        /// day's count is closed off when the date changes.
        /// </summary>
        public static List<CashupManagementUsers> loadCashUpManagement(CashUpManagementData pData)
        {
            // Created before the try so the catch path can still return it, empty or partly
            // filled.
            List<CashupManagementUsers> lsCashUps = new List<CashupManagementUsers>();

            try
            {
                // lCount counts rows for the current day. The query groups by day, CashUpNumber
                // and UserID, so each row is one cash-up by one user on one day and lCount is the
                // day's cash-up count.
                int lCount = 0;
                DateTime oldDate = DateTime.MinValue;
                DateTime newDate = DateTime.MinValue;
                List<int> intEmployee = new List<int>();
                bool lCanShow = false;

                // Declarations
                CashupManagementUsers lModel = default(CashupManagementUsers);

                // SQL string
                string mStrSQL = "SELECT CAST(datediff(d,0,DateCashedUp) as datetime),(SELECT AuthApps FROM SdUsers WHERE SdUsers.UserID=SdTransactions.UserID),UserID FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND DateCashedUp >= @DateStart AND DateCashedUp <= @EndDate" + ((pData.UserDesc != "< ALL >") ? " AND UserID=" + SBase.Utils.SQLSetIdParm(pData.UserID) : "") + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CAST(datediff(d,0,DateCashedUp) as datetime)";

                // Create Database Object using the helper class
                using (DatabaseHandlers.DatabaseInterface.IDatabase mDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    // The SQL is built by string concatenation; only the two dates are passed as
                    // parameters, while the user ID is placed in the text when a single user is
                    // chosen.
                    mDB.CreateCommand(mStrSQL, null);
                    // FromDate is passed with whatever time part it carries, unlike
                    // loadSummarizedCashUps, which truncates it to the day first.
                    mDB.AddParameter("@DateStart", System.Data.DbType.DateTime, pData.FromDate, System.Data.ParameterDirection.Input);
                    // The end bound covers the whole of ToDate in the same way as in
                    // loadSummarizedCashUps.
                    mDB.AddParameter("@EndDate", System.Data.DbType.DateTime, pData.ToDate.Date.AddDays(1).AddMilliseconds(-1), System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while (drow.Read())
                        {
                            // Reset per row; the model is only filled and added when a day is
                            // closed off.
                            lModel = default(CashupManagementUsers);

                            // Module filtering applies only when "show all" is off and every
                            // checkbox is enabled; bits 2, 128 and 2048 of the user's AuthApps
                            // select accommodation, conference and POS respectively.
                            if (!pData.ShowAllChecked && pData.AccomEnabled && pData.ConfEnabled && pData.POSEnabled && pData.ShowAllEnabled)
                            {
                                // Column 1 is the user's AuthApps value from SdUsers, read as an
                                // integer so single bits can be tested.
                                int ii = mDB.SQLGetId(drow, 1);
                                lCanShow = false;

                                // A user passes if any one checked module matches a set bit.
                                // Example: AuthApps 130 has bits 2 and 128, so with only the
                                // conference box checked the row is kept, and with only POS
                                // checked it is skipped.
                                if ((ii & 2) != 0 && pData.AccomChecked)
                                {
                                    lCanShow = true;
                                }

                                if ((ii & 128) != 0 && pData.ConfChecked)
                                {
                                    lCanShow = true;
                                }

                                if ((ii & 2048) != 0 && pData.POSChecked)
                                {
                                    lCanShow = true;
                                }

                                // A skipped row neither adds its user to the employee list nor
                                // counts towards its day, and it does not change newDate.
                                if (!lCanShow)
                                {
                                    continue;
                                }
                            }

                            // Column 2 is the transaction's UserID, one of the grouping keys.
                            int lUser = mDB.SQLGetId(drow, 2);

                            // The employee list is shared by every day row, so each row ends up
                            // holding all users seen in the whole range, not just that day's.
                            if (!intEmployee.Contains(lUser))
                            {
                                intEmployee.Add(lUser);
                            }

                            // Column 0 is DateCashedUp truncated to midnight, so all cash-ups of
                            // one calendar day compare equal here.
                            newDate = mDB.SQLGetDateTime(drow, 0);

                            // DateTime.MinValue marks that no row has been kept yet.
                            if (oldDate == DateTime.MinValue)
                            {
                                // First kept row: start counting its day.
                                oldDate = newDate;
                                lCount++;
                            }
                            else
                            {
                                if (newDate == oldDate)
                                {
                                    // Same day as the previous kept row: only the count grows.
                                    oldDate = newDate;
                                    lCount++;
                                }
                                else
                                {
                                    // The date changed, so the previous day is complete and is
                                    // written out with the count gathered so far. Example: kept
                                    // rows for 1, 1 and 2 March give a row for 1 March with count
                                    // 2 here, and 2 March is written after the loop.
                                    lModel.Employees = intEmployee;
                                    lModel.EmployeeCount = lCount.ToString();
                                    lModel.Date = oldDate.ToString("yyyy/MM/dd");
                                    lsCashUps.Add(lModel);

                                    oldDate = newDate;
                                    // The count restarts at 1, not 0, because the current row
                                    // already belongs to the new day.
                                    lCount = 1;
                                }
                            }
                        }

                        // The last day is flushed after the loop; an empty result adds no row.
                        if (newDate != DateTime.MinValue)
                        {
                            // Add last set
                            lModel = default(CashupManagementUsers);
                            lModel.Employees = intEmployee;
                            lModel.EmployeeCount = lCount.ToString();
                            lModel.Date = newDate.ToString("yyyy/MM/dd");
                            lsCashUps.Add(lModel);
                        }
                    }
                }

                // Returns from inside the try on success; the return after the catch only runs
                // when an error was logged.
                return lsCashUps;
            }
            catch (Exception ex)
            {
                // Errors are logged and an empty or partial list is returned instead of throwing.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ERROR);
            }

            return lsCashUps;
        }

        /// <summary>
        /// Returns a single row covering the whole range with the count of distinct users; sets the
        /// class-wide summarize flag.
        /// </summary>
        public static List<CashupManagementUsers> loadSummarizedCashUps(CashUpManagementData pData)
        {
            List<CashupManagementUsers> lsCashUps = new List<CashupManagementUsers>();

            // Set before the try, so the flag is true even if the query then fails.
            mSummarizeCashups = true;
            try
            {
                // Grows together with intEmployees, so it always equals the number of distinct
                // users kept.
                int mUserCount = 0;
                List<int> intEmployees = new List<int>();

                // Declarations
                CashupManagementUsers lModel = default(CashupManagementUsers);

                // SQL string
                string mStrSQL = "SELECT CAST(datediff(d,0,DateCashedUp) as datetime),(SELECT AuthApps FROM SdUsers WHERE SdUsers.UserID=SdTransactions.UserID),UserID FROM SdTransactions WHERE DateCashedUp IS NOT NULL AND DateCashedUp >= @DateStart AND DateCashedUp <= @EndDate" + ((pData.UserDesc != "< ALL >") ? " AND UserID=" + SBase.Utils.SQLSetIdParm(pData.UserID) : "") + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CAST(datediff(d,0,DateCashedUp) as datetime)";

                // Create Database Object using the helper class
                using (DatabaseHandlers.DatabaseInterface.IDatabase mDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    mDB.CreateCommand(mStrSQL, null);
                    // Truncated to midnight, so a FromDate with a time still includes earlier
                    // cash-ups of that same day.
                    mDB.AddParameter("@DateStart", System.Data.DbType.DateTime, pData.FromDate.Date, System.Data.ParameterDirection.Input);
                    // The end is moved to the last millisecond of ToDate so the whole final day is
                    // included. Example: ToDate 5 March becomes 5 March 23:59:59.999.
                    mDB.AddParameter("@EndDate", System.Data.DbType.DateTime, pData.ToDate.Date.AddDays(1).AddMilliseconds(-1), System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while (drow.Read())
                        {
                            // Same module test as in loadCashUpManagement, reading AuthApps from
                            // column 1.
                            if (!pData.ShowAllChecked && pData.AccomEnabled && pData.ConfEnabled && pData.POSEnabled && pData.ShowAllEnabled)
                            {
                                int ii = mDB.SQLGetId(drow, 1);
                                bool canShow = false;

                                if ((ii & 2) != 0 && pData.AccomChecked)
                                {
                                    canShow = true;
                                }
                                if ((ii & 128) != 0 && pData.ConfChecked)
                                {
                                    canShow = true;
                                }
                                if ((ii & 2048) != 0 && pData.POSChecked)
                                {
                                    canShow = true;
                                }

                                if (!canShow)
                                {
                                    continue;
                                }
                            }

                            int lUser = mDB.SQLGetId(drow, 2);

                            // Contains keeps each user once, however many cash-ups or days they
                            // have in the range.
                            if (!intEmployees.Contains(lUser))
                            {
                                intEmployees.Add(lUser);
                                mUserCount++;
                            }
                        }

                        // The row's Date holds the whole requested range, not a single day, in
                        // day-first order.
                        string date = pData.FromDate.Date.ToString("dd/MM/yyyy") + " - " + pData.ToDate.Date.ToString("dd/MM/yyyy");

                        lModel = default(CashupManagementUsers);
                        lModel.Employees = intEmployees;
                        lModel.EmployeeCount = mUserCount.ToString();
                        lModel.Date = date;
                        // One row is added even when no cash-ups were found, with a count of 0.
                        lsCashUps.Add(lModel);
                    }
                }

                // Returns a list with exactly one row on success, or an empty list if an error was
                // logged.
                return lsCashUps;
            }
            catch (Exception ex)
            {
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ERROR);
            }

            return lsCashUps;
        }

        /// <summary>
        /// Lists one row per cash-up on the given day, with all figures formatted to two decimals.
        /// </summary>
        public static List<ManagementUsersData> LoadPerUserCashUp(int pUserID, string pUserDesc, DateTime pDate, List<int> pUsers)
        {
            // Unlike the two list loaders, this method does not swallow errors; they reach the
            // caller.
            try
            {
                List<ManagementUsersData> lManModel = new List<ManagementUsersData>();

                ManagementUsersData lModel = default(ManagementUsersData);

                // Each column reuses this subselect: reversed transactions count negatively, and
                // cancellations booked to another cash-up are pulled back in via
                // Reversed_CashUpNumber. The caller appends its filter and the closing
                // parenthesis.
                string subselect = ",(SELECT CAST(SUM(CASE WHEN TT.Reversed_CashUpNumber IS NOT NULL THEN TT.Amount*(-1) ELSE TT. Amount END) AS DECIMAL(19,4)) FROM SdTransactions TT WHERE (TT.CashUpNumber=T.CashUpNumber OR ( TT.Cancel_TransactionID IS NOT NULL AND T.CashUpNumber = TT.Reversed_CashUpNumber))";

                // Column order is fixed: 0 user, 1 cash-up, 2 time, 3-12 sales to commissions, 13
                // float, 14 cash-up total, 15-18 posted expenses, posted payments, posted
                // gratuities, returns. The reads below depend on these indexes.
                string mStrSQL = "SELECT UserID,CashUpNumber,(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber)" + subselect + " AND (TT.ReturnedDate IS NULL OR TT.ReturnedDate = CAST('1753-1-1' AS DATETIME)) AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL) AND ((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)) AS CashedUpSales" + subselect + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS postings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26)) AS Expenses" + subselect + " AND ((TT.PaymentTypeID=1))) AS Cash" + subselect + " AND ((TT.PaymentTypeID IN (2,17)))) AS CreditCard" + subselect + " AND ((TT.PaymentTypeID IN (4,8,9)) OR (TT.ExpenseTypeID IN (6)))) AS Transfer" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PaymentTypeID NOT IN (1,2,17,4,8,9,20)) AS OtherPayments" + subselect + " AND ((TT.PaymentTypeID IN (20)))) AS PayoutPayments " + subselect + " AND ((TT.ExpenseTypeID IN (19,17,18,26)))) AS Gratuities " + subselect + " AND ((TT.ExpenseTypeID  IN (27,29,28)))) AS EmployeeComissions ,(SELECT SUM(FloatReceived) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber),(SELECT SUM(Total) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Expensepostings" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Paymentpostings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND ((TT.ExpenseTypeID IN (19,17,18,26))) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS GratuitiesPosting " + subselect + " AND TT.PosTabID IS NOT NULL AND TT.ReturnedDate IS NOT NULL AND TT.ReturnedDate > CAST('1753-1-1' AS DATETIME)) AS ReturnsAmount  FROM SdTransactions T WHERE CashUpNumber IS NOT NULL AND CAST(datediff(d,0,DateCashedUp) as datetime)=@Date" + ((pUserDesc != "< ALL >") ? " AND T.UserID=" + SBase.Utils.SQLSetIdParm(pUserID) : "") + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CashUpNumber";

                // Create Database Object using the helper class
                using (DatabaseHandlers.DatabaseInterface.IDatabase mDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    // The query groups by day, CashUpNumber and UserID, so each row read below is
                    // one cash-up, ordered by cash-up number.
                    mDB.CreateCommand(mStrSQL, null);
                    // @Date is compared for equality with DateCashedUp truncated to midnight, so
                    // pDate must be a midnight value; a date with a time part matches no row.
                    mDB.AddParameter("@Date", System.Data.DbType.DateTime, pDate, System.Data.ParameterDirection.Input);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while (drow.Read())
                        {
                            // Reset per row so a skipped user leaves nothing behind in the model.
                            lModel = default(ManagementUsersData);

                            // Rows are fetched for all users of the day and then filtered to the
                            // users the caller kept after the module filter.
                            if (pUsers.Contains(mDB.SQLGetId(drow, 0)))
                            {
                                // Column 1 is the cash-up number; columns 3 to 18 are the
                                // subselect sums in their SELECT order.
                                int intCashUpID = mDB.SQLGetId(drow, 1);
                                decimal cashedUpSales = mDB.SQLGetDecimal(drow, 3);
                                decimal postings = mDB.SQLGetDecimal(drow, 4);
                                decimal expenses = mDB.SQLGetDecimal(drow, 5);
                                decimal cash = mDB.SQLGetDecimal(drow, 6);
                                decimal creditCard = mDB.SQLGetDecimal(drow, 7);
                                decimal transfers = mDB.SQLGetDecimal(drow, 8);
                                decimal others = mDB.SQLGetDecimal(drow, 9);
                                decimal payout = mDB.SQLGetDecimal(drow, 10);
                                decimal gratuities = mDB.SQLGetDecimal(drow, 11);
                                decimal commissions = mDB.SQLGetDecimal(drow, 12);
                                // The float is forced negative whatever sign it is stored with, so
                                // cash on hand below reads as float plus cash plus payouts against
                                // a negative starting amount. Example: a stored float of 500 and
                                // cash of 1200 with no payouts give -500 + 1200 = 700.
                                decimal floatAmount = -Math.Abs(mDB.SQLGetDecimal(drow, 13));
                                // Column 14 is the summed Total from SXCashUps for this cash-up,
                                // reported as is without taking part in any derived figure.
                                decimal cashupTotal = mDB.SQLGetDecimal(drow, 14);
                                decimal postedExpenses = mDB.SQLGetDecimal(drow, 15);
                                decimal postedPayments = mDB.SQLGetDecimal(drow, 16);
                                decimal gratuitiesPosted = mDB.SQLGetDecimal(drow, 17);
                                decimal returnsAmount = mDB.SQLGetDecimal(drow, 18);

                                // Sales include both cashed-up sales and amounts posted to
                                // reservations or accounts; revenue then adds expenses. Example:
                                // 1000 cashed up, 200 posted and -50 expenses give sales 1200 and
                                // revenue 1150.
                                decimal salesIncl = cashedUpSales + postings;
                                decimal revenue = salesIncl + expenses;
                                // Cash on hand adds the negative float to cash and payouts.
                                // Example: float -500, cash 1200 and payouts 100 give 800.
                                decimal cashonhand = (floatAmount + cash + payout);

                                lModel.UserID = mDB.SQLGetId(drow, 0);
                                // The name comes from the cache, not from the query, so it
                                // reflects the cache's current display name for that ID.
                                lModel.User = GarletorCache.UserDisplayName(mDB.SQLGetId(drow, 0));
                                lModel.CashupNumberID = intCashUpID;
                                // Only the time of day is shown, because every row of this report
                                // falls on the same pDate.
                                lModel.CashupDate = mDB.SQLGetDateTime(drow, 2).ToString("HH:mm:ss");
                                lModel.Sales = salesIncl.ToString("0.00");
                                lModel.Expenses = expenses.ToString("0.00");
                                lModel.Returns = returnsAmount.ToString("0.00");
                                lModel.Revenue = revenue.ToString("0.00");
                                lModel.PostedExpenses = postedExpenses.ToString("0.00");
                                lModel.Posting = postings.ToString("0.00");
                                lModel.Cash = cash.ToString("0.00");
                                lModel.Payout = payout.ToString("0.00");
                                lModel.CashOnHand = cashonhand.ToString("0.00");
                                lModel.CreditCard = creditCard.ToString("0.00");
                                lModel.Transfer = transfers.ToString("0.00");
                                lModel.OtherTotalPayment = others.ToString("0.00");
                                // Total payments are others, cash, card and transfers; payouts and
                                // gratuities are not part of it. Example: 10 + 100 + 50 + 40 =
                                // 200. The same sum feeds Balance, so with revenue 1150,
                                // gratuities 20 and 200 posted it is 1150 + 200 + 20 - 200 = 1170.
                                lModel.TotalPayments = (others + cash + creditCard + transfers).ToString("0.00");
                                lModel.PostedPayments = postedPayments.ToString("0.00");
                                lModel.Grautities = gratuities.ToString("0.00");
                                lModel.GratuitiesPosted = gratuitiesPosted.ToString("0.00");
                                // Balance = revenue + payments + gratuities minus everything
                                // posted to reservations or accounts, since posted amounts are not
                                // settled in this cash-up.
                                lModel.Balance = (revenue + (others + cash + creditCard + transfers) + gratuities - (postings + postedExpenses + postedPayments + gratuitiesPosted)).ToString("0.00");
                                lModel.EmployeeCommissions = commissions.ToString("0.00");
                                // The already negative float is shown here, so this column is
                                // never positive in this report.
                                lModel.floatReceived = floatAmount.ToString("0.00");
                                lModel.cashupTotal = cashupTotal.ToString("0.00");

                                //Cash was used in the computeruser field 'Total Cash Received'
                                decimal uCash, uPayout, compCash, compPayout;
                                // The consolidated flag is passed as false, so the user-declared
                                // payments are loaded for this single cash-up.
                                getComputerUserValues(intCashUpID, false, out uCash, out uPayout, out compCash, out compPayout);
                                // Here the float is used as read from the row column 13, which
                                // this method has already made negative, as the summarized
                                // report also does for over/short.
                                decimal useramount = floatAmount + uCash + uPayout;
                                // Uses the system totals from getPaymentAmount, where cash is made
                                // negative; the user side on the previous line uses the declared
                                // amounts as loaded.
                                decimal cashamount = floatAmount + compCash + compPayout;
                                // Over/short compares magnitudes, not signed amounts: both sides
                                // share the same float, so the result is how far the user's
                                // declared cash and payouts differ from the system totals.
                                // Example: float -500, user cash -1250 and system cash -1200 give
                                // 1750 - 1700 = 50.
                                decimal overshort = Math.Abs(useramount) - Math.Abs(cashamount);

                                lModel.Over = overshort.ToString("0.00");

                                // Only rows whose user is in pUsers reach the list, so an empty
                                // pUsers gives an empty result.
                                lManModel.Add(lModel);
                            }
                        }
                    }
                }

                return lManModel;
            }
            catch (Exception ex)
            {
                // Rethrowing with throw ex resets the stack trace to this method.
                throw ex;
            }
        }

        /// <summary>
        /// Returns the user-declared and system-recorded cash and payout totals for one cash-up;
        /// all four outputs start at zero so callers always get defined values.
        /// </summary>
        private static void getComputerUserValues(int pCashUpID, bool pIsConsolidated, out decimal userCashAmount, out decimal userPayoutAmount, out decimal computerCashAmount, out decimal computerPayoutAmount)
        {
            // The outputs are zeroed first because out parameters must be assigned on every path,
            // including when no payments load.
            userCashAmount = 0;
            userPayoutAmount = 0;
            computerCashAmount = 0;
            computerPayoutAmount = 0;

            // Loads the payments the user declared for this cash-up; the rest of the method
            // depends on whether this returns null.
            List<UserCashupPayments> lCUPayments = CashupPayments.LoadUserCashPayments(pCashUpID, pIsConsolidated);

            // When no user payments are loaded, all four outputs stay zero and the system totals
            // are not queried either, so over/short becomes the float difference alone.
            if (lCUPayments != null)
            {
                // The PaymentTypeID > 0 test is redundant with the equality but keeps the filter
                // to real payment types.
                userCashAmount = lCUPayments.Sum(p => (p.PaymentTypeID > 0 && p.PaymentTypeID == 1 ? p.Amount : 0));
                // Payment type 20 is summed as the payout amount, the same type the SQL reports as
                // PayoutPayments.
                userPayoutAmount = lCUPayments.Sum(p => (p.PaymentTypeID > 0 && p.PaymentTypeID == 20 ? p.Amount : 0));

                // The system totals are fetched only when user payments exist, with one database
                // query per payment type.
                computerCashAmount = getPaymentAmount(1, Convert.ToInt32(pCashUpID), pIsConsolidated);
                computerPayoutAmount = getPaymentAmount(20, Convert.ToInt32(pCashUpID), pIsConsolidated);
            }
        }

        /// <summary>
        /// Sums one payment type for a cash-up and returns it with the sign convention used by the
        /// over/short comparison.
        /// </summary>
        private static decimal getPaymentAmount(int payTypeID, int cashupID, bool pConsolidated = false)
        {
            // Stays 0 if the reader yields no row.
            decimal payAmount = 0;
            // Only transactions by users with float control enabled are summed, so a cash-up by a
            // user without it yields zero for the system side.
            string mStrSQL = "SELECT SUM (Amount) FROM SdTransactions WHERE PaymentTypeID=" + payTypeID.ToString() + " AND UserID IN (SELECT UserID FROM SdUsers (NOLOCK) WHERE FloatControl=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + ")";

            // The cash-up filter is appended as literal text after the user filter.
            mStrSQL += " AND CashUpNumber=" + cashupID.ToString();

            // Each call opens its own database handler, so one report row leads to two extra
            // connections through getComputerUserValues.
            using (DatabaseHandlers.DatabaseInterface.IDatabase mDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
            {
                mDB.CreateCommand(mStrSQL, null);
                using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                {
                    // The query is a single aggregate, so at most one row is read; a SUM over no
                    // rows leaves whatever SQLGetDecimal returns for a null.
                    while ((drow.Read()))
                    {
                        // Column 0 is the SUM; if several rows came back, the last one would win.
                        payAmount = mDB.SQLGetDecimal(drow, 0);
                    }
                }
            }
            // Cash amounts are made negative so they share a sign with the negative float; payouts
            // (type 20) keep their sign. A zero or negative total is left as it is.
            if (payAmount > 0 && payTypeID != 20)
            {
                // Example: a cash total of 1200 becomes -1200, while a payout total of 300 stays
                // 300.
                payAmount = payAmount * -1;//All payments are positive here so making it negative to be compared with Float (the negative ammount)
            }
            // A cash result is zero or negative; a payout result keeps the stored sign.
            return payAmount;

        }

        /// <summary>
        /// With "&lt; ALL &gt;" it builds, for each user in pUsers, detail sub-rows per cash-up
        /// followed by one summed row; for a single user it returns only the summed row.
        /// </summary>
        public static List<ManagementUsersData> LoadSummarizedUserCashUps(int pUserID, string pUserDesc, DateTime pFromDate, DateTime pToDate, List<int> pUsers)
        {
            // Errors are rethrown to the caller, as in LoadPerUserCashUp.
            try
            {
                // Rows are appended in order: for each user, their detail sub-rows followed by
                // their total row.
                List<ManagementUsersData> lManModel = new List<ManagementUsersData>();

                //Models
                ManagementUsersData lModel = new ManagementUsersData();

                //Sql string
                string subselect = ",(SELECT CAST(SUM(CASE WHEN TT.Reversed_CashUpNumber IS NOT NULL THEN TT.Amount*(-1) ELSE TT. Amount END) AS DECIMAL(19,4)) FROM SdTransactions TT WHERE (TT.CashUpNumber=T.CashUpNumber OR ( TT.Cancel_TransactionID IS NOT NULL AND T.CashUpNumber = TT.Reversed_CashUpNumber))";
                // Filled only for a single chosen user; the else branch then uses it and the
                // inline check, which add the same condition.
                string userSQL = pUserDesc != "< ALL >" ? " AND T.UserID=" + SBase.Utils.SQLSetIdParm(pUserID) : "";
                string mStrSQL = "";

                // An empty userSQL means no specific user was chosen; each loop pass then sets its
                // own user filter.
                if (userSQL == "") //If summed cashups with all users we need a line for each user also
                {
                    // One query runs per user in pUsers, in list order, so the output groups rows
                    // by user.
                    foreach (int item in pUsers)
                    {
                        // Reset per user so each total row lists only that user's cash-up numbers.
                        string lCashupIDs = "";
                        // Overwrites userSQL with this pass's user ID; the inline user check in
                        // the query adds nothing here because pUserDesc is "< ALL >" in this
                        // branch.
                        userSQL = " AND T.UserID=" + item.ToString();
                        mStrSQL = "SELECT UserID,CashUpNumber,(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber)" + subselect + " AND (TT.ReturnedDate IS NULL OR TT.ReturnedDate = CAST('1753-1-1' AS DATETIME)) AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL) AND ((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)) AS CashedUpSales" + subselect + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS postings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26)) AS Expenses" + subselect + " AND ((TT.PaymentTypeID=1))) AS Cash" + subselect + " AND ((TT.PaymentTypeID IN (2,17)))) AS CreditCard" + subselect + " AND ((TT.PaymentTypeID IN (4,8,9)) OR (TT.ExpenseTypeID IN (6)))) AS Transfer" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PaymentTypeID NOT IN (1,2,17,4,8,9,20)) AS OtherPayments" + subselect + " AND ((TT.PaymentTypeID IN (20)))) AS PayoutPayments " + subselect + " AND ((TT.ExpenseTypeID IN (19,17,18,26)))) AS Gratuities " + subselect + " AND ((TT.ExpenseTypeID  IN (27,29,28)))) AS EmployeeComissions ,(SELECT SUM(FloatReceived) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber),(SELECT SUM(Total) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Expensepostings" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Paymentpostings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND ((TT.ExpenseTypeID IN (19,17,18,26))) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS GratuitiesPosting " + subselect + " AND TT.PosTabID IS NOT NULL AND TT.ReturnedDate IS NOT NULL AND TT.ReturnedDate > CAST('1753-1-1' AS DATETIME)) AS ReturnsAmount  FROM SdTransactions T WHERE CashUpNumber IS NOT NULL AND (CAST(datediff(d,0,DateCashedUp) as datetime)BETWEEN @FromDate AND @ToDate)" + userSQL + ((pUserDesc != "< ALL >") ? " AND T.UserID=" + SBase.Utils.SQLSetIdParm(pUserID) : "") + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CashUpNumber";

                        // A fresh model per user keeps one user's totals from flowing into the
                        // next.
                        var model = new DisplaySummarizedCashupModel();
                        List<int> intCashup = new List<int>();

                        // Create Database Object using the helper class
                        using (DatabaseInterface.IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                        {
                            mDB.CreateCommand(mStrSQL, null);
                            // The date range is compared against DateCashedUp truncated to the
                            // day, so both bounds are treated as whole days through BETWEEN.
                            mDB.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate, System.Data.ParameterDirection.Input);
                            // Both bounds are compared against days, so a time part on pToDate
                            // later than midnight does not widen the range beyond that day's
                            // cash-ups.
                            mDB.AddParameter("@ToDate", System.Data.DbType.DateTime, pToDate, System.Data.ParameterDirection.Input);

                            using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                            {
                                while (drow.Read())
                                {
                                    // The query already filters to this user, so this check only
                                    // matters if item and the row's UserID differ.
                                    if (pUsers.Contains(mDB.SQLGetId(drow, 0)))
                                    {
                                        int intCashUpID = mDB.SQLGetId(drow, 1);
                                        decimal cashedUpSales = mDB.SQLGetDecimal(drow, 3);
                                        decimal postings = mDB.SQLGetDecimal(drow, 4);
                                        decimal expenses = mDB.SQLGetDecimal(drow, 5);
                                        decimal cash = mDB.SQLGetDecimal(drow, 6);
                                        decimal creditCard = mDB.SQLGetDecimal(drow, 7);
                                        decimal transfers = mDB.SQLGetDecimal(drow, 8);
                                        decimal others = mDB.SQLGetDecimal(drow, 9);
                                        decimal payout = mDB.SQLGetDecimal(drow, 10);
                                        decimal gratuities = mDB.SQLGetDecimal(drow, 11);
                                        decimal commissions = mDB.SQLGetDecimal(drow, 12);
                                        // Unlike the per-user report, the float is kept with its
                                        // stored sign; the cash-on-hand figure and the over/short
                                        // apply -Math.Abs, while floatReceived uses
                                        // the raw value.
                                        decimal floatAmount = mDB.SQLGetDecimal(drow, 13);
                                        // Column 14, the SXCashUps Total, kept here only to be
                                        // summed into cashupTotal.
                                        decimal cashbalance = mDB.SQLGetDecimal(drow, 14);
                                        decimal postedExpenses = mDB.SQLGetDecimal(drow, 15);
                                        decimal postedPayments = mDB.SQLGetDecimal(drow, 16);
                                        decimal gratuitiesPosted = mDB.SQLGetDecimal(drow, 17);
                                        decimal returnsAmount = mDB.SQLGetDecimal(drow, 18);

                                        decimal salesIncl = cashedUpSales + postings;
                                        decimal revenue = salesIncl + expenses;
                                        // Same cash-on-hand rule as the per-user report, applying
                                        // -Math.Abs here instead of when the float is read.
                                        decimal cashonhand = (-Math.Abs(floatAmount) + cash + payout);

                                        // Collects this user's cash-up numbers in query order for
                                        // the total row.
                                        intCashup.Add(intCashUpID);

                                        //Rows per user line
                                        lModel = new ManagementUsersData();
                                        lModel.UserID = mDB.SQLGetId(drow, 0);
                                        lModel.User = GarletorCache.UserDisplayName(mDB.SQLGetId(drow, 0));
                                        lModel.CashupNumberID = intCashUpID;
                                        // Only the time of day is shown; sub-rows span several
                                        // days, so the date itself is not shown.
                                        var d = mDB.SQLGetDateTime(drow, 2);
                                        lModel.CashupDate = d.ToString("HH:mm:ss");
                                        lModel.Sales = salesIncl.ToString("0.00");
                                        lModel.Expenses = expenses.ToString("0.00");
                                        lModel.Returns = returnsAmount.ToString("0.00");
                                        lModel.Revenue = revenue.ToString("0.00");
                                        lModel.Posting = postings.ToString("0.00");
                                        lModel.Cash = cash.ToString("0.00");
                                        lModel.Payout = payout.ToString("0.00");
                                        lModel.CashOnHand = cashonhand.ToString("0.00");
                                        lModel.CreditCard = creditCard.ToString("0.00");
                                        lModel.Transfer = transfers.ToString("0.00");
                                        lModel.OtherTotalPayment = others.ToString("0.00");
                                        // totalPayment first holds the payment total and is then
                                        // reused for the balance before the row is finished.
                                        var totalPayment = others + cash + creditCard + transfers;
                                        lModel.TotalPayments = totalPayment.ToString("0.00");
                                        lModel.PostedExpenses = postedExpenses.ToString("0.00");
                                        lModel.PostedPayments = postedPayments.ToString("0.00");
                                        lModel.Grautities = gratuities.ToString("0.00");
                                        lModel.GratuitiesPosted = gratuitiesPosted.ToString("0.00");
                                        totalPayment = revenue + (others + cash + creditCard + transfers) + gratuities - (postings + postedExpenses + postedPayments + gratuitiesPosted);
                                        lModel.Balance = totalPayment.ToString("0.00");
                                        lModel.EmployeeCommissions = commissions.ToString("0.00");
                                        // Here the stored float sign is shown, unlike the negated
                                        // float in LoadPerUserCashUp.
                                        lModel.floatReceived = floatAmount.ToString("0.00");

                                        //Cash was used in the computeruser field 'Total Cash Received'
                                        decimal uCash, uPayout, compCash, compPayout;
                                        getComputerUserValues(intCashUpID, false, out uCash, out uPayout, out compCash, out compPayout);
                                        // The float is negated here as in the per-user report, so
                                        // over/short for the same cash-up matches it
                                        // whatever sign the stored float has.
                                        decimal useramount = -Math.Abs(floatAmount) + uCash + uPayout;
                                        decimal cashamount = -Math.Abs(floatAmount) + compCash + compPayout;
                                        // Example: float -500, declared cash -1250 and system cash
                                        // -1200 give 1750 - 1700 = 50, the same result as the
                                        // per-user report.
                                        decimal overshort = Math.Abs(useramount) - Math.Abs(cashamount);
                                        lModel.Over = overshort.ToString("0.00");
                                        // Sub-rows are marked so the caller can tell detail rows
                                        // from the user total row added after the loop.
                                        lModel.SubRow = true;
                                        lManModel.Add(lModel);


                                        // Set on every row; all rows in one pass share the same
                                        // user, so the last write equals the first.
                                        model.userID = mDB.SQLGetId(drow, 0);
                                        model.displayName = GarletorCache.UserDisplayName(mDB.SQLGetId(drow, 0));
                                        // Summed rows show "N/A" because they span many cash-up
                                        // times.
                                        model.time = "N/A";
                                        // Each running total adds the same per-cash-up value shown
                                        // in the sub-row just built.
                                        model.salesIncl = model.salesIncl + salesIncl;
                                        model.expenses = model.expenses + expenses;
                                        model.returns = model.returns + returnsAmount;
                                        model.revenue = model.revenue + revenue;
                                        model.postedSales = model.postedSales + postings;
                                        model.postedExpense = model.postedExpense + postedExpenses;
                                        model.cash = model.cash + cash;
                                        model.payoutPayments = model.payoutPayments + payout;
                                        // Cash on hand is summed from per-row values that each
                                        // already include their own negative float.
                                        model.cashOnHand = model.cashOnHand + cashonhand;
                                        model.creditCard = model.creditCard + creditCard;
                                        model.transfers = model.transfers + transfers;
                                        model.otherPayments = model.otherPayments + others;
                                        // Adds the four payment kinds directly rather than reusing
                                        // totalPayment, which by now holds the balance.
                                        model.totalPayments = model.totalPayments + others + cash + creditCard + transfers;
                                        model.postedPayments = model.postedPayments + postedPayments;
                                        model.gratuities = model.gratuities + gratuities;
                                        model.gratuitiesPosted = model.gratuitiesPosted + gratuitiesPosted;
                                        // Example: two cash-ups with balances 1170 and -30 give a
                                        // total balance of 1140.
                                        model.Balance = model.Balance + (revenue + (others + cash + creditCard + transfers) + gratuities - (postings + postedExpenses + postedPayments + gratuitiesPosted));
                                        model.employeeCommissions = model.employeeCommissions + commissions;
                                        // The raw float values are summed, so the total keeps the
                                        // stored signs.
                                        model.floatReceived = model.floatReceived + floatAmount;
                                        model.cashupTotal = model.cashupTotal + cashbalance;
                                        // Over/short values are summed signed, so an over of 50
                                        // and a short of -20 show as 30.
                                        model.shortOver = model.shortOver + overshort;
                                    }
                                }

                                // The list is attached after the loop so the join below sees every
                                // collected number.
                                model.cashupNumbers = intCashup;

                                // Batch numbers
                                for (int intCount = 0; intCount < model.cashupNumbers.Count; intCount++)
                                {
                                    // The last number gets no trailing separator. Example: 101,
                                    // 102 and 103 give "101, 102, 103"; an empty list gives "".
                                    if (intCount == model.cashupNumbers.Count - 1)
                                    {
                                        lCashupIDs += model.cashupNumbers[intCount];
                                    }
                                    else
                                    {
                                        lCashupIDs += model.cashupNumbers[intCount] + ", ";
                                    }
                                }
                            }

                        }
                        // A summary row is added for every user in pUsers even when none of their
                        // cash-ups matched, giving a row of zeros with default user ID and name.
                        lModel = new ManagementUsersData();
                        lModel.UserID = model.userID;
                        lModel.User = model.displayName;
                        // CashupNumberID stays 0 on this row; the list of numbers is carried as
                        // text instead.
                        lModel.CashupNumberIDs = lCashupIDs;
                        // model.time is "N/A" once any cash-up matched, or null when none did.
                        lModel.CashupDate = model.time;
                        decimal dSales = model.salesIncl;
                        lModel.Sales = dSales.ToString("0.00");
                        decimal dExpenses = model.expenses;
                        lModel.Expenses = dExpenses.ToString("0.00");
                        decimal dReturns = model.returns;
                        lModel.Returns = dReturns.ToString("0.00");
                        decimal dRevenue = model.revenue;
                        lModel.Revenue = dRevenue.ToString("0.00");
                        decimal dPostedExpenses = model.postedExpense;
                        lModel.PostedExpenses = dPostedExpenses.ToString("0.00");
                        decimal dPosting = model.postedSales;
                        lModel.Posting = dPosting.ToString("0.00");
                        decimal dCash = model.cash;
                        lModel.Cash = dCash.ToString("0.00");
                        decimal dpayoutPayments = model.payoutPayments;
                        lModel.Payout = dpayoutPayments.ToString("0.00");
                        decimal dCashOnHand = model.cashOnHand;
                        lModel.CashOnHand = dCashOnHand.ToString("0.00");
                        decimal dCreditCard = model.creditCard;
                        lModel.CreditCard = dCreditCard.ToString("0.00");
                        decimal dTransfers = model.transfers;
                        lModel.Transfer = dTransfers.ToString("0.00");
                        decimal dOtherPayment = model.otherPayments;
                        lModel.OtherTotalPayment = dOtherPayment.ToString("0.00");
                        decimal dTotalPayments = model.totalPayments;
                        lModel.TotalPayments = dTotalPayments.ToString("0.00");
                        decimal dPostedPayments = model.postedPayments;
                        lModel.PostedPayments = dPostedPayments.ToString("0.00");
                        decimal dGrautities = model.gratuities;
                        lModel.Grautities = dGrautities.ToString("0.00");
                        decimal dgratuitesPosted = model.gratuitiesPosted;
                        lModel.GratuitiesPosted = dgratuitesPosted.ToString("0.00");
                        decimal dBalance = model.Balance;
                        lModel.Balance = dBalance.ToString("0.00");
                        decimal dEmployeeComms = model.employeeCommissions;
                        lModel.EmployeeCommissions = dEmployeeComms.ToString("0.00");
                        decimal dFloatRec = model.floatReceived;
                        lModel.floatReceived = dFloatRec.ToString("0.00");
                        decimal dCashupTotal = model.cashupTotal;
                        lModel.cashupTotal = dCashupTotal.ToString("0.00");
                        decimal dOver = model.shortOver;
                        lModel.Over = dOver.ToString("0.00");
                        // Marks this as the user's total row, after that user's detail sub-rows.
                        lModel.SubRow = false;

                        lManModel.Add(lModel);
                    }
                }
                else //If only summing the selected user...
                {
                    // Single-user branch: one query, no sub-rows, only one total row.
                    string lCashupIDs = "";
                    // The user filter may be appended twice here, once from userSQL and once from
                    // the inline check; both add the same condition.
                    mStrSQL = "SELECT UserID,CashUpNumber,(SELECT TOP 1 DateCashedUp FROM SdTransactions TT WHERE TT.CashUpNumber=T.CashUpNumber)" + subselect + " AND (TT.ReturnedDate IS NULL OR TT.ReturnedDate = CAST('1753-1-1' AS DATETIME)) AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND  (TT.PosTabID IS NULL OR TT.ReservationID IS NULL) AND (TT.PosTabID IS NULL OR TT.AccountID IS NULL) AND ((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL) AND ((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NULL)) AS CashedUpSales" + subselect + " AND (TT.ProductID IS NOT NULL OR TT.LevyID IS NOT NULL) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS postings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26)) AS Expenses" + subselect + " AND ((TT.PaymentTypeID=1))) AS Cash" + subselect + " AND ((TT.PaymentTypeID IN (2,17)))) AS CreditCard" + subselect + " AND ((TT.PaymentTypeID IN (4,8,9)) OR (TT.ExpenseTypeID IN (6)))) AS Transfer" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PaymentTypeID NOT IN (1,2,17,4,8,9,20)) AS OtherPayments" + subselect + " AND ((TT.PaymentTypeID IN (20)))) AS PayoutPayments " + subselect + " AND ((TT.ExpenseTypeID IN (19,17,18,26)))) AS Gratuities " + subselect + " AND ((TT.ExpenseTypeID  IN (27,29,28)))) AS EmployeeComissions ,(SELECT SUM(FloatReceived) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber),(SELECT SUM(Total) FROM SXCashUps (NOLOCK) WHERE CashUpNumber=T.CashUpNumber)" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND TT.ExpenseTypeID NOT IN (6,27,28,29,19,17,18,26) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Expensepostings" + subselect + " AND TT.PaymentTypeID IS NOT NULL AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS Paymentpostings" + subselect + " AND TT.ExpenseTypeID IS NOT NULL AND ((TT.ExpenseTypeID IN (19,17,18,26))) AND TT.PosTabID IS NOT NULL AND (((SELECT SdPosTabs.ExternalReservationID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (((SELECT SdPosTabs.ExternalAccountID FROM SdPosTabs WHERE SdPosTabs.PosTabID = TT.PosTabID) IS NOT NULL) OR (TT.ReservationID IS NOT NULL OR TT.AccountID IS NOT NULL)))) AS GratuitiesPosting " + subselect + " AND TT.PosTabID IS NOT NULL AND TT.ReturnedDate IS NOT NULL AND TT.ReturnedDate > CAST('1753-1-1' AS DATETIME)) AS ReturnsAmount  FROM SdTransactions T WHERE CashUpNumber IS NOT NULL AND (CAST(datediff(d,0,DateCashedUp) as datetime)BETWEEN @FromDate AND @ToDate)" + userSQL + ((pUserDesc != "< ALL >") ? " AND T.UserID=" + SBase.Utils.SQLSetIdParm(pUserID) : "") + " GROUP BY CAST(datediff(d,0,DateCashedUp) as datetime), CashUpNumber, UserID ORDER BY CashUpNumber";

                    //Models
                    DisplaySummarizedCashupModel model = new DisplaySummarizedCashupModel();
                    // Collects every cash-up number across the range for the single total row.
                    List<int> intCashup = new List<int>();

                    // Create Database Object using the helper class
                    using (DatabaseInterface.IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        mDB.CreateCommand(mStrSQL, null);
                        mDB.AddParameter("@FromDate", System.Data.DbType.DateTime, pFromDate, System.Data.ParameterDirection.Input);
                        // Same whole-day BETWEEN comparison as in the all-users branch.
                        mDB.AddParameter("@ToDate", System.Data.DbType.DateTime, pToDate, System.Data.ParameterDirection.Input);

                        using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                        {
                            while (drow.Read())
                            {
                                // The query already filters to the chosen user, so with pUsers
                                // lacking that user the result is a zero total row.
                                if (pUsers.Contains(mDB.SQLGetId(drow, 0)))
                                {

                                    int intCashUpID = mDB.SQLGetId(drow, 1);
                                    decimal cashedUpSales = mDB.SQLGetDecimal(drow, 3);
                                    decimal postings = mDB.SQLGetDecimal(drow, 4);
                                    decimal expenses = mDB.SQLGetDecimal(drow, 5);
                                    decimal cash = mDB.SQLGetDecimal(drow, 6);
                                    decimal creditCard = mDB.SQLGetDecimal(drow, 7);
                                    decimal transfers = mDB.SQLGetDecimal(drow, 8);
                                    decimal others = mDB.SQLGetDecimal(drow, 9);
                                    decimal payout = mDB.SQLGetDecimal(drow, 10);
                                    decimal gratuities = mDB.SQLGetDecimal(drow, 11);
                                    decimal commissions = mDB.SQLGetDecimal(drow, 12);
                                    // The float is kept as stored; only the cash-on-hand and
                                    // over/short values negate it.
                                    decimal floatAmount = mDB.SQLGetDecimal(drow, 13);
                                    decimal cashbalance = mDB.SQLGetDecimal(drow, 14);
                                    decimal postedExpenses = mDB.SQLGetDecimal(drow, 15);
                                    decimal postedPayments = mDB.SQLGetDecimal(drow, 16);
                                    decimal gratuitiesPosted = mDB.SQLGetDecimal(drow, 17);
                                    decimal returnsAmount = mDB.SQLGetDecimal(drow, 18);

                                    decimal salesIncl = cashedUpSales + postings;
                                    decimal revenue = salesIncl + expenses;
                                    decimal cashonhand = (-Math.Abs(floatAmount) + cash + payout);

                                    // Numbers are gathered for the CashupNumberIDs text built
                                    // after the loop.
                                    intCashup.Add(intCashUpID);

                                    // Without any matching row these stay at their defaults, 0 and
                                    // null, in the returned total row.
                                    model.userID = mDB.SQLGetId(drow, 0);
                                    model.displayName = GarletorCache.UserDisplayName(mDB.SQLGetId(drow, 0));
                                    model.time = "N/A";
                                    model.salesIncl = model.salesIncl + salesIncl;
                                    model.expenses = model.expenses + expenses;
                                    model.returns = model.returns + returnsAmount;
                                    model.revenue = model.revenue + revenue;
                                    model.postedSales = model.postedSales + postings;
                                    model.postedExpense = model.postedExpense + postedExpenses;
                                    model.cash = model.cash + cash;
                                    model.payoutPayments = model.payoutPayments + payout;
                                    model.cashOnHand = model.cashOnHand + cashonhand;
                                    model.creditCard = model.creditCard + creditCard;
                                    model.transfers = model.transfers + transfers;
                                    model.otherPayments = model.otherPayments + others;
                                    model.totalPayments = model.totalPayments + others + cash + creditCard + transfers;
                                    model.postedPayments = model.postedPayments + postedPayments;
                                    model.gratuities = model.gratuities + gratuities;
                                    model.gratuitiesPosted = model.gratuitiesPosted + gratuitiesPosted;
                                    // Same balance formula as the sub-rows in the all-users
                                    // branch, summed per cash-up.
                                    model.Balance = model.Balance + (revenue + (others + cash + creditCard + transfers) + gratuities - (postings + postedExpenses + postedPayments + gratuitiesPosted));
                                    model.employeeCommissions = model.employeeCommissions + commissions;
                                    model.floatReceived = model.floatReceived + floatAmount;
                                    model.cashupTotal = model.cashupTotal + cashbalance;
                                    decimal uCash, uPayout, compCash, compPayout;
                                    // One extra payments load and up to two extra queries run per
                                    // cash-up in the range.
                                    getComputerUserValues(intCashUpID, false, out uCash, out uPayout, out compCash, out compPayout);
                                    decimal useramount = -Math.Abs(floatAmount) + uCash + uPayout;
                                    decimal cashamount = -Math.Abs(floatAmount) + compCash + compPayout;
                                    // Computed per cash-up and summed, so a large over in one
                                    // cash-up can hide a short in another.
                                    decimal overshort = Math.Abs(useramount) - Math.Abs(cashamount);
                                    model.shortOver = model.shortOver + overshort;
                                }
                            }

                            // Attached after the loop so the join sees all numbers.
                            model.cashupNumbers = intCashup;

                            // Batch numbers
                            for (int intCount = 0; intCount < model.cashupNumbers.Count; intCount++)
                            {
                                // Same join as in the all-users branch: items separated by ", "
                                // with none after the last.
                                if (intCount == model.cashupNumbers.Count - 1)
                                {
                                    lCashupIDs += model.cashupNumbers[intCount];
                                }
                                else
                                {
                                    lCashupIDs += model.cashupNumbers[intCount] + ", ";
                                }
                            }
                        }

                    }
                    // Exactly one row is added in this branch, with SubRow false.
                    lModel = new ManagementUsersData();
                    lModel.UserID = model.userID;
                    lModel.User = model.displayName;
                    lModel.CashupNumberIDs = lCashupIDs;
                    lModel.CashupDate = model.time;
                    decimal dSales = model.salesIncl;
                    lModel.Sales = dSales.ToString("0.00");
                    decimal dExpenses = model.expenses;
                    lModel.Expenses = dExpenses.ToString("0.00");
                    decimal dReturns = model.returns;
                    lModel.Returns = dReturns.ToString("0.00");
                    decimal dRevenue = model.revenue;
                    lModel.Revenue = dRevenue.ToString("0.00");
                    decimal dPostedExpenses = model.postedExpense;
                    lModel.PostedExpenses = dPostedExpenses.ToString("0.00");
                    decimal dPosting = model.postedSales;
                    lModel.Posting = dPosting.ToString("0.00");
                    decimal dCash = model.cash;
                    lModel.Cash = dCash.ToString("0.00");
                    decimal dpayoutPayments = model.payoutPayments;
                    lModel.Payout = dpayoutPayments.ToString("0.00");
                    decimal dCashOnHand = model.cashOnHand;
                    lModel.CashOnHand = dCashOnHand.ToString("0.00");
                    decimal dCreditCard = model.creditCard;
                    lModel.CreditCard = dCreditCard.ToString("0.00");
                    decimal dTransfers = model.transfers;
                    lModel.Transfer = dTransfers.ToString("0.00");
                    decimal dOtherPayment = model.otherPayments;
                    lModel.OtherTotalPayment = dOtherPayment.ToString("0.00");
                    decimal dTotalPayments = model.totalPayments;
                    lModel.TotalPayments = dTotalPayments.ToString("0.00");
                    decimal dPostedPayments = model.postedPayments;
                    lModel.PostedPayments = dPostedPayments.ToString("0.00");
                    decimal dGrautities = model.gratuities;
                    lModel.Grautities = dGrautities.ToString("0.00");
                    decimal dgratuitesPosted = model.gratuitiesPosted;
                    lModel.GratuitiesPosted = dgratuitesPosted.ToString("0.00");
                    decimal dBalance = model.Balance;
                    lModel.Balance = dBalance.ToString("0.00");
                    decimal dEmployeeComms = model.employeeCommissions;
                    lModel.EmployeeCommissions = dEmployeeComms.ToString("0.00");
                    decimal dFloatRec = model.floatReceived;
                    lModel.floatReceived = dFloatRec.ToString("0.00");
                    decimal dCashupTotal = model.cashupTotal;
                    lModel.cashupTotal = dCashupTotal.ToString("0.00");
                    decimal dOver = model.shortOver;
                    lModel.Over = dOver.ToString("0.00");
                    lModel.SubRow = false;

                    lManModel.Add(lModel);
                }

                // The all-users branch returns two or more rows per user with cash-ups, and one
                // zero row per user without any.
                return lManModel;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Breaks one cash-up into charges, levies, expenses and payments, each group followed by
        /// its total row. A non-positive ID returns an empty list.
        /// </summary>
        public static List<CashUpManagementDetailedModel> loadDetailedCashUpManagement(int pcashUpID)
        {
            // Rows are appended group by group, so the list order is charges and levies, total
            // sales, expenses, expense total, payments, payment total.
            List<CashUpManagementDetailedModel> lCashUpModels = new List<CashUpManagementDetailedModel>();

            decimal dAmount = 0;
            // Running total of payment rows, which also include expense types listed by
            // GetExpensePayments.
            decimal dpAmount = 0;
            // Running total of expense rows, excluding the expense types counted as payments.
            decimal deAmount = 0;
            // Shared running total for charges and levies, written out as the Total Sales row.
            decimal dTaxTotalSales = 0;

            string mStrSQL = "";

            //Models
            CashUpManagementDetailedModel lModel;
            // The ID is placed directly into each query's text as a number.
            int mCashUpID = pcashUpID;

            // Zero or negative IDs return before any database work, and the empty list carries no
            // total rows.
            if (mCashUpID <= 0)
            {
                return lCashUpModels;
            }

            // Any database error is wrapped with the message "Could not load transactions".
            try
            {
                //Chargetypes
                mStrSQL = "SELECT SdlProducts.ProductID, SdlProducts.Name, SdlProducts.Description,SdTransactions.Amount " +
                          "FROM SdTransactions INNER JOIN SdlProducts ON SdlProducts.ProductID=SdTransactions.ProductID " +
                          "WHERE SdTransactions.ProductID IS NOT NULL AND SdTransactions.CashUpNumber=" + mCashUpID.ToString() + " ORDER BY SdlProducts.Name";


                // One handler serves all four queries; each reader is disposed before the next
                // CreateCommand reuses it.
                using (DatabaseInterface.IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(mStrSQL, null);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while ((drow.Read()))
                        {
                            lModel = new CashUpManagementDetailedModel();
                            // Column 3 is the transaction amount; each row is one transaction, not
                            // a sum per product.
                            dAmount = mDB.SQLGetDecimal(drow, 3);

                            // Columns 1 and 2 are the product name and description, trimmed for
                            // display.
                            lModel.Product = mDB.SQLGetString(drow, 1).Trim();
                            lModel.Description = mDB.SQLGetString(drow, 2).Trim();
                            lModel.Amount = dAmount;
                            lModel.TransTypeID = Cashup.tranType.charges;
                            lCashUpModels.Add(lModel);

                            // Charge amounts add into the same running total that levies add into
                            // next.
                            dTaxTotalSales = dTaxTotalSales + dAmount;
                        }
                    }

                    //Levies
                    mStrSQL = "SELECT SdlLevies.LevyID, SdlLevies.Name, SdlLevies.Description,SdTransactions.Amount " +
                              "FROM SdTransactions INNER JOIN SdlLevies ON SdlLevies.LevyID=SdTransactions.LevyID " +
                              "WHERE SdTransactions.LevyID IS NOT NULL AND SdTransactions.CashUpNumber=" + mCashUpID.ToString() + " ORDER BY SdlLevies.Name";

                    // Charges and levies share one running total, so the "Total Sales" row covers
                    // both.
                    mDB.CreateCommand(mStrSQL, null);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while ((drow.Read()))
                        {
                            //Reset fields
                            lModel = new CashUpManagementDetailedModel();

                            //Amounts
                            dAmount = mDB.SQLGetDecimal(drow, 3);

                            //Model
                            lModel.Product = mDB.SQLGetString(drow, 1).Trim();
                            lModel.Description = mDB.SQLGetString(drow, 2).Trim();
                            lModel.Amount = dAmount;
                            // Levies are tagged as charges too, so consumers cannot tell them
                            // apart by TransTypeID alone.
                            lModel.TransTypeID = Cashup.tranType.charges;
                            lCashUpModels.Add(lModel);

                            dTaxTotalSales = dTaxTotalSales + dAmount;
                        }

                        // The Total Sales row is added even when no charges or levies were found,
                        // with amount 0.
                        lModel = new CashUpManagementDetailedModel();

                        lModel.Product = "Sales";
                        lModel.Description = "Total Sales";
                        lModel.Amount = dTaxTotalSales;
                        // The totalsales type marks this row as a group total rather than a line
                        // item.
                        lModel.TransTypeID = Cashup.tranType.totalsales;
                        lCashUpModels.Add(lModel);
                    }

                    //Expense
                    mStrSQL = "SELECT SdTransactions.ExpenseTypeID, SdlExpenseTypes.Name, SdlExpenseTypes.Description,SdTransactions.Amount " +
                              "FROM SdTransactions INNER JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                              "WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN " + GarletorCache.GetExpensePayments() + " AND SdTransactions.CashUpNumber=" + mCashUpID.ToString() + " ORDER BY SdlExpenseTypes.Name";
                    // Expense types returned by GetExpensePayments are excluded here and are
                    // picked up by the payments query instead.
                    mDB.CreateCommand(mStrSQL, null);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while ((drow.Read()))
                        {
                            //Reset fields
                            lModel = new CashUpManagementDetailedModel();

                            //Amounts
                            dAmount = mDB.SQLGetDecimal(drow, 3);

                            //Model
                            lModel.Product = mDB.SQLGetString(drow, 1).Trim();
                            lModel.Description = mDB.SQLGetString(drow, 2).Trim();
                            lModel.Amount = dAmount;
                            lModel.TransTypeID = Cashup.tranType.expenses;
                            lCashUpModels.Add(lModel);

                            // Each expense amount is summed into the running expense total.
                            deAmount = deAmount + dAmount;
                        }

                        // The expense total row is added even when the group is empty, with amount
                        // 0.
                        lModel = new CashUpManagementDetailedModel();

                        lModel.Product = "Expenses";
                        lModel.Description = "Expenses Made";
                        lModel.Amount = deAmount;
                        lModel.TransTypeID = Cashup.tranType.totalexpenses;
                        lCashUpModels.Add(lModel);
                    }

                    //Payment types plus Expense Payments
                    mStrSQL = "SELECT SdTransactions.PaymentTypeID, isnull(SdlPaymentTypes.Name,SdlExpenseTypes.Name), isnull(SdlPaymentTypes.Description,SdlExpenseTypes.Description),SdTransactions.Amount " +
                              "FROM SdTransactions LEFT JOIN SdlPaymentTypes ON SdlPaymentTypes.PaymentTypeID=SdTransactions.PaymentTypeID " +
                              "LEFT JOIN SdlExpenseTypes ON SdlExpenseTypes.ExpenseTypeID=SdTransactions.ExpenseTypeID " +
                              "WHERE (SdTransactions.PaymentTypeID IS NOT NULL OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID IN " + GarletorCache.GetExpensePayments() + "))" +
                              " AND SdTransactions.CashUpNumber=" + mCashUpID.ToString() + " ORDER BY SdlPaymentTypes.Name,SdlExpenseTypes.Name";
                    // Both joins are LEFT so rows with only a payment type or only an expense type
                    // survive; isnull takes the payment type name and falls back to the expense
                    // type name.
                    mDB.CreateCommand(mStrSQL, null);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while ((drow.Read()))
                        {
                            //Reset fields
                            lModel = new CashUpManagementDetailedModel();

                            //Amounts
                            dAmount = mDB.SQLGetDecimal(drow, 3);

                            //Model
                            lModel.Product = mDB.SQLGetString(drow, 1).Trim();
                            lModel.Description = mDB.SQLGetString(drow, 2).Trim();
                            lModel.Amount = dAmount;
                            lModel.TransTypeID = Cashup.tranType.payments;
                            lCashUpModels.Add(lModel);

                            // Payment and expense-payment amounts sum into one total.
                            dpAmount = dpAmount + dAmount;
                        }

                        // The payment total row is added even when no payment rows were found,
                        // with amount 0.
                        lModel = new CashUpManagementDetailedModel();

                        lModel.Product = "Payments";
                        lModel.Description = "Total Payments Received";
                        lModel.Amount = dpAmount;
                        lModel.TransTypeID = Cashup.tranType.totalpayments;
                        lCashUpModels.Add(lModel);
                    }
                }

                // On success the list holds at least the three total rows.
                return lCashUpModels;
            }
            catch (Exception ex)
            {
                // The original error is kept as the inner exception.
                throw new Exception("Could not load transactions", ex);
            }
        }

        #endregion

        /// <summary>
        /// Nested helper that lists day-end reconciliations for picking one.
        /// </summary>
        public class DayEndPicker
        {


            /// <summary>
            /// One reconciliation: its ID and the date stored with it.
            /// </summary>
            public struct DayEndInfo
            {
                public int SalesReconID;
                public DateTime SalesReconDate;
            }

            /// <summary>
            /// Lists day-end reconciliations newest first; rows with a non-positive ID are skipped.
            /// </summary>
            public static List<DayEndInfo> GetDayEndList()
            {
                // Unlike the cash-up loaders, this method has no try/catch, so database errors
                // reach the caller.
                List<DayEndInfo> dayEnds = new List<DayEndInfo>();
                // Ordered by ID descending, so the highest ID comes first.
                string strSQL = "SELECT SalesReconID, SalesReconDate FROM SdSalesRecon ORDER BY SalesReconID DESC";
                int id = 0;
                DateTime date;

                // Create Database Object using the helper class
                using (DatabaseInterface.IDatabase mDB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDB.CreateCommand(strSQL, null);

                    using (System.Data.Common.DbDataReader drow = mDB.ExecuteReader())
                    {
                        while ((drow.Read()))
                        {

                            // Column 0 is the ID; only positive IDs produce an entry.
                            id = mDB.SQLGetId(drow, 0);
                            if (id > 0)
                            {
                                // The date is read only for rows that pass the ID check.
                                date = mDB.SQLGetDateTime(drow, 1);
                                dayEnds.Add(new DayEndInfo() { SalesReconID = id, SalesReconDate = date });
                            }
                        }
                    }
                }

                // An empty table, or one with only non-positive IDs, gives an empty list.
                return dayEnds;


            }

           
        }

    }
}
