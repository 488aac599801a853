/*
 * Lists month-end records with formatted balances, computes and stores each month-end's opening
 * and closing balances, checks conditions before a month-end runs, and creates new month-end
 * records. GenerateBalances takes the opening balance from the nearest earlier month-end that has
 * transactions and the month's movement from calculateClosingBalance, which sums transaction
 * amounts under WHERE clauses supplied by GarletorPastelExport; the stored close is opening plus
 * movement. The two allowMonthEnd checks return a ResponseStruct whose Result false blocks the
 * month-end. doMonthEnd runs CheckReversals and then allocates a month-end ID when none is given.
 * Most methods wrap database failures in an exception with a short message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class MonthEndAnalysisClass
    {
        /// <summary>
        /// One display row per month-end; every figure is pre-formatted text, and Tag carries the
        /// MonthEndID so a selected row can be mapped back.
        /// </summary>
        public struct MonthEndDataTableModel
        {
            public string Details { get; set; }
            public string OpeningBalance { get; set; }
            public string MonthTotal { get; set; }
            public string CloseBalance { get; set; }
            public string DateExported { get; set; }
            public int Tag { get; set; }
        }
        private static decimal mTotal;


        /// <summary>
        /// With pFrom zero or more, returns a window of up to 30 rows counted from the newest
        /// MonthEndDate. RowNum starts at 1, so pFrom 1 gives rows 1–30, pFrom 31 gives rows 31–60
        /// and pFrom 0 gives rows 1–29. A negative pFrom returns every row, newest first.
        /// </summary>
        public static List<MonthEndDataTableModel> loadMonthEnds(int pFrom)
        {
            int MonthEndId = -1;
            decimal OpenBalance = 0, CloseBalance = 0, glOpenBalance = 0, glCloseBalance = 0;
            string User = "";
            try
            {
                string SQL = "SELECT MonthEndID,MonthEndDate,DateCreated,UserID,OpenBalance,CloseBalance,GLOpenBalance,GLCloseBalance,DateExported";
                if (pFrom >= 0)
                {
                    SQL += " FROM(SELECT ROW_NUMBER() OVER(ORDER BY MonthEndDate DESC) AS RowNum, * FROM SdlMonthEnds) AS MonthEnds ";
                    SQL += " WHERE RowNum >= " + pFrom + " AND RowNum < " + (pFrom + 30) + " ORDER BY RowNum";
                }
                else
                {
                    SQL += " FROM SdlMonthEnds ORDER BY MonthEndDate DESC";
                }
                List<MonthEndDataTableModel> check = new List<MonthEndDataTableModel>();
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        while (RdrData.Read())
                        {
                            MonthEndDataTableModel dataItem = new MonthEndDataTableModel();
                            // Column indexes follow the order of the SELECT list; changing that
                            // list means changing these indexes.
                            MonthEndId = DB.SQLGetId(RdrData, 0);
                            OpenBalance = DB.SQLGetDecimal(RdrData, 4);
                            CloseBalance = DB.SQLGetDecimal(RdrData, 5);
                            glOpenBalance = DB.SQLGetDecimal(RdrData, 6);
                            glCloseBalance = DB.SQLGetDecimal(RdrData, 7);
                            User = SdlCache.GetUserFirstLastName(DB.SQLGetId(RdrData, 3));
                            // Reads as the ID, the month and year of MonthEndDate, the user, then
                            // the full creation date.
                            dataItem.Details = MonthEndId + " - " + DB.SQLGetDateTime(RdrData, 1).ToString("MMMM yyyy") + "    /    " + User + "  -  " + DB.SQLGetDateTime(RdrData, 2).ToString("dd MMMM yyyy");
                            dataItem.OpeningBalance = OpenBalance.ToString("0.00");
                            // The month total is derived here as close minus open; it is not a
                            // stored column.
                            dataItem.MonthTotal = (CloseBalance - OpenBalance).ToString("0.00");
                            dataItem.CloseBalance = CloseBalance.ToString("0.00");
                            DateTime Exported = DB.SQLGetDateTime(RdrData, 8);
                            // A value at or before SqlDateTime.MinValue counts as never exported
                            // and shows blank.
                            if (Exported > SqlDateTime.MinValue.Value)
                            {
                                dataItem.DateExported = Exported.ToString();
                            }
                            else
                            {
                                dataItem.DateExported = "";
                            }
                            dataItem.Tag = MonthEndId;
                            check.Add(dataItem);
                        }
                    }
                }
                return check;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not load Month-ends", Ex);
            }
        }
        /// <summary>
        /// Computes both sides: the opening balance is the earlier month-end's stored close, and
        /// the movement comes from calculateClosingBalance.
        /// </summary>
        public static bool GenerateBalances(int pMonthEndID)
        {
            decimal OpenBalance = getPreviousClosingBalance(pMonthEndID), CloseBalance = calculateClosingBalance(pMonthEndID);
            return GenerateBalances(pMonthEndID, OpenBalance, CloseBalance);
        }
        /// <summary>
        /// pIsOpenBalance says which side pBalance supplies; the other side is computed. With
        /// false, pBalance fills the close slot and is still added to the earlier closing balance
        /// when saved.
        /// </summary>
        public static bool GenerateBalances(int pMonthEndID, decimal pBalance, bool pIsOpenBalance = false)
        {
            if (pIsOpenBalance)
            {
                return GenerateBalances(pMonthEndID, pBalance, calculateClosingBalance(pMonthEndID));
            }
            else
            {
                return GenerateBalances(pMonthEndID, getPreviousClosingBalance(pMonthEndID), pBalance);
            }
        }
        /// <summary>
        /// Writes both balances to the month-end row; the stored CloseBalance is the opening
        /// balance plus pCloseBalance.
        /// </summary>
        private static bool GenerateBalances(int pMonthEndID, decimal pOpenBalance, decimal pCloseBalance)
        {
            string SQL;
            bool Result = false;
            try
            {
                SQL = "UPDATE SdlMonthEnds SET OpenBalance=@OpenBalance,";
                SQL += "CloseBalance=@CloseBalance";
                SQL += " WHERE MonthEndID=" + pMonthEndID;
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    // Both values are rounded to two places with midpoints away from zero, so
                    // 10.005 becomes 10.01 rather than the banker's 10.00.
                    DB.AddParameter("@OpenBalance", DbType.Decimal, Math.Round(pOpenBalance, 2, MidpointRounding.AwayFromZero), ParameterDirection.Input);
                    // Opening 1000.00 and movement 250.50 store a CloseBalance of 1250.50.
                    DB.AddParameter("@CloseBalance", DbType.Decimal, Math.Round(pOpenBalance + pCloseBalance, 2, MidpointRounding.AwayFromZero), ParameterDirection.Input);
                    DB.ExecuteNonQuery();
                    Result = true;
                }
                return Result;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not save balances", Ex);
            }
        }
        /// <summary>
        /// Returns 0 when no earlier month-end has transactions or its row cannot be read.
        /// </summary>
        private static decimal getPreviousClosingBalance(int pMonthEndID)
        {
            decimal Result = 0;
            try
            {
                int Id = getPreviousMonthEndID(pMonthEndID);
                if (Id <= 0)
                {
                    return Result;
                }
                string SQL = "SELECT CloseBalance FROM SdlMonthEnds WHERE MonthEndID=" + Id;
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            Result = DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get closing balance", Ex);
            }
            return Result;
        }
        /// <summary>
        /// Finds the nearest lower MonthEndID that at least one SdTransactions row points at;
        /// month-ends with no transactions are skipped. With IDs 3, 5 and 6 where only 3 and 6 are
        /// used by transactions, asking for 6 gives 3. Returns -1 when there is none.
        /// </summary>
        private static int getPreviousMonthEndID(int pMonthEndID)
        {
            int Result = -1;
            try
            {
                string SQL = "SELECT MonthEndID FROM SdlMonthEnds WHERE MonthEndID<" + pMonthEndID
                    + " AND MonthEndID IN (SELECT MonthEndID FROM SdTransactions) ORDER BY MonthEndID DESC";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            Result = DB.SQLGetId(RdrData, 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not load Month-end ID", Ex);
            }
            return Result;
        }
        /// <summary>
        /// Sums SdTransactions.Amount under five WHERE clauses from GarletorPastelExport for this
        /// month-end and its date: charges and levies are pooled, expenses and payments are added
        /// and reversals subtracted. Charges 500, levies 50, expenses 20, payments −400 and
        /// reversals 30 give 500 + 50 + 20 − 400 − 30 = 140. Each sum runs on its own connection.
        /// </summary>
        private static decimal calculateClosingBalance(int pMonthEndID)
        {
            decimal Result = 0, TotalRoomCharges = 0, TotalCharges = 0, TotalPayments = 0, TotalReverseValues = 0;
            GarletorPastelExport Export = new GarletorPastelExport();
            string SQL = "";
            try
            {
                // The month-end's stored date drives both the export's clauses and the
                // @DateChanged parameter bound below.
                DateTime DateChanged = getMonthEndDate(pMonthEndID);
                Export = new GarletorPastelExport(pMonthEndID, DateChanged, false);
                string SQLOne = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
                SQL = SQLOne + Export.GetChargesSQLWhere() + "";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            TotalRoomCharges = DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
                SQL = SQLOne + Export.GetLeviesSQLWhere() + "";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            TotalRoomCharges += DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
                SQL = SQLOne + Export.GetExpensesSQLWhere() + "";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            TotalCharges = DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
                SQL = SQLOne + Export.GetPaymentsSQLWhere() + "";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            TotalPayments = DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
                SQL = SQLOne + Export.GetReversalsSQLWhere() + "";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    // The other four sums run with no parameters bound; only the reversals query
                    // gets @DateChanged.
                    DB.AddParameter("@DateChanged", DbType.DateTime, DateChanged, ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            TotalReverseValues = DB.SQLGetDecimal(RdrData, 0);
                        }
                    }
                }
                // The reversal total is subtracted, while payments are added with whatever sign
                // their Amount values carry.
                Result = TotalRoomCharges + TotalCharges + TotalPayments + (TotalReverseValues * -1);
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get closing balance", Ex);
            }
            return Result;
        }
        /// <summary>
        /// Returns 23:59:59 on the last day of last month, one second before this month starts.
        /// </summary>
        public static DateTime getCurrentMonthEndDate()
        {
            DateTime Result;
            // Starting from day 1 of the previous month makes the result independent of how long
            // that month is.
            Result = new DateTime(DateTime.Today.AddMonths(-1).Year, DateTime.Today.AddMonths(-1).Month, 1);
            Result = Result.AddMonths(1);
            Result = Result.AddSeconds(-1);
            return Result;
        }
        /// <summary>
        /// Returns the last second of pDate's month whatever its time of day; a date anywhere in
        /// April gives the last day of April at 23:59:59.
        /// </summary>
        public static DateTime getMonthEndDateTime(DateTime pDate)
        {
            pDate = new DateTime(pDate.Year, pDate.Month, DateTime.DaysInMonth(pDate.Year, pDate.Month));
            pDate = pDate.AddDays(1);
            pDate = pDate.AddSeconds(-1);
            return pDate;
        }
        /// <summary>
        /// Returns DateTime.Now when no row matches; if several rows came back, the last one read
        /// would win.
        /// </summary>
        private static DateTime getMonthEndDate(int pMonthEndID)
        {
            DateTime Result = DateTime.Now;
            try
            {
                string SQL = "SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID=" + pMonthEndID;
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        while (RdrData.Read())
                        {
                            Result = DB.SQLGetDateTime(RdrData, 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get Month-end Date", Ex);
            }
            return Result;
        }
        /// <summary>
        /// Returns the date of the highest MonthEndID, which need not be the latest date, or
        /// SqlDateTime.MinValue when the table is empty.
        /// </summary>
        public static DateTime GetLastMonthEndDate()
        {
            DateTime Result = SqlDateTime.MinValue.Value;
            string SQL;
            try
            {
                SQL = "SELECT MonthEndDate FROM SdlMonthEnds ORDER BY MonthEndID DESC";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            Result = DB.SQLGetDateTime(RdrData, 0);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not load Month-end Date", Ex);
            }
            return Result;
        }
        /// <summary>
        /// Blocks a month-end on two checks that run only when preCheck is true; with preCheck
        /// false the response is Result true with empty text. Column 0 sums uncancelled
        /// transactions linked to reservations on the active venue's account; column 1 counts
        /// uncancelled, unpaid gratuity transactions, by product or expense type, effective on or
        /// before pCompareMonthDate.
        /// </summary>
        public static Structs.ResponseStruct allowMonthEndPreCheckLoadData(DateTime pCompareMonthDate, bool preCheck)
        {
            Structs.ResponseStruct DataModel = new Structs.ResponseStruct { ID = 1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
            try
            {
                string SQL;
                SdlVenueInfo Venue = BelraBex.SdlCache.ActiveVenue;
                SQL = "SELECT";
                SQL += " (SELECT ISNULL(SUM(SdTransactions.Amount), 0)";
                SQL += " FROM SdTransactions INNER JOIN SdReservations AS SdReservations ON SdReservations.ReservationID=SdTransactions.ReservationID";
                SQL += " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.AccountID=" + Venue.AccountID + ")";
                SQL += ",(SELECT COUNT(TransactionID) FROM SdTransactions WHERE ((SdTransactions.ProductID = " + (int)Enums.Product.Gratuities + ") OR (SdTransactions.ExpenseTypeID = " + ((int)Enums.ExpenseType.Gratuities) + "))";
                SQL += " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TipPaid=" + DatabaseHandler.SQLBoolean(false) + " AND DateEffective <= @StartDate)";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    DB.AddParameter("@StartDate", DbType.DateTime, pCompareMonthDate, ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                    {
                        if (RdrData.Read())
                        {
                            if (preCheck)
                            {
                                // Only a positive sum blocks; zero or a negative sum lets the
                                // checks continue.
                                if (DB.SQLGetDecimal(RdrData, 0) > 0)
                                {
                                    DataModel.MessageText = "Please process all refunds before closing the month";
                                    DataModel.CaptionText = "Error";
                                    DataModel.Result = false;
                                    return DataModel;
                                }
                                Int32 TotalCheck = 0;
                                // A -1 from SQLGetId is treated as a count of zero.
                                if (DB.SQLGetId(RdrData, 1) == -1)
                                {
                                    TotalCheck = 0;
                                }
                                else
                                {
                                    TotalCheck = Convert.ToInt32(DB.SQLGetId(RdrData, 1));
                                }

                                if (TotalCheck > 0)
                                {
                                    DataModel.MessageText = "Please process all gratuities before closing the month";
                                    DataModel.Result = false;
                                    DataModel.CaptionText = "Error";
                                    return DataModel;
                                }
                            }
                        }
                    }
                }
                return DataModel;
            }
            catch (Exception Ex)
            {
                SBase.Utils.WriteLog(DataModel.MessageText, SBase.Utils.LogType.crash);
                throw new Exception("Could not check Month-end", Ex);

            }
        }
        /// <summary>
        /// Returns Result false only for open POS tabs; outstanding reservations give an
        /// Information prompt with Result still true, so a caller must read MessageText to tell
        /// that case from a plain pass.
        /// </summary>
        public static Structs.ResponseStruct allowMonthEndNotPreCheckLoadData(DateTime pCompareMonthDate, bool preCheck)
        {
            SdlVenueInfo Venue = BelraBex.SdlCache.ActiveVenue;
            string SQL;
            Structs.ResponseStruct DataModel = new Structs.ResponseStruct { ID = 1, Result = true, MessageText = string.Empty, CaptionText = string.Empty };
            try
            {
                // Counts tabs still open that were created before one month later minus one day;
                // for a date on the 1st that is the last day of the same month, at the same time
                // of day.
                if (SBase.Utils.CountRows("SdPosTabs", pCompareMonthDate.AddMonths(1).AddDays(-1), "WHERE DateCreated < @Date AND Closed=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false), "@Date") > 0)
                {
                    DataModel.MessageText = "Please close all open POS tables before closing the month !";
                    DataModel.CaptionText = "Error";
                    DataModel.Result = false;
                    return DataModel;
                }
                // Adds three counts of active reservations arriving by @EndDate: confirmed or
                // provisional and not no-show, confirmed or provisional and no-show, and no-show
                // with any status other than checked out or no-show. A reservation can fall in
                // both of the last two, which only affects the total, and only whether it is above
                // zero is used.
                SQL = "SELECT (SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + (int)Enums.ReservationStatus.Confirmed + " OR ReservationStatusID = " + (int)Enums.ReservationStatus.Provisional + ")) +";
                SQL += "(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND DateArrival<=@EndDate AND (ReservationStatusID = " + (int)Enums.ReservationStatus.Confirmed + " OR ReservationStatusID = " + (int)Enums.ReservationStatus.Provisional + "))";
                SQL += "+(SELECT COUNT(ReservationID) FROM SdReservations WHERE IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(true) + " AND DateArrival<=@EndDate AND ReservationStatusID <> " + (int)Enums.ReservationStatus.CheckedOut + " AND ReservationStatusID <> " + (int)Enums.ReservationStatus.NoShow + ")";
         using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
            {
                DB.CreateCommand(SQL, null); 
                DateTime BomthStart = new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, 1);
                var lastDay = new DateTime(pCompareMonthDate.Year, pCompareMonthDate.Month, DateTime.DaysInMonth(pCompareMonthDate.Year, pCompareMonthDate.Month));
                lastDay = lastDay.AddDays(1);
                // @EndDate is the last second of pCompareMonthDate's month, built the same way as
                // in getMonthEndDateTime.
                DateTime BomthEnd = lastDay.AddSeconds(-1);
                DB.AddParameter("@StartDate", DbType.DateTime, BomthStart, ParameterDirection.Input);
                DB.AddParameter("@EndDate", DbType.DateTime, BomthEnd, ParameterDirection.Input);

                using (System.Data.Common.DbDataReader RdrData = DB.ExecuteReader())
                {
                    if (RdrData.Read())
                    {
                        if (Convert.ToInt32(DB.SQLGetId(RdrData, 0)) > 0)
                        {

                            DataModel.MessageText = "There are Provisional, Confirmed and/or No-show reservation that will be included in this month-end (" + pCompareMonthDate.ToString("MMMM yyyy") + ").\n\nWould you like to process these reservations now ? ";
                            DataModel.CaptionText = "Information";
                            DataModel.Result = true;
                            return DataModel;
                        }
                    }
                }
            }
            return DataModel;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not check Month-end", Ex);
            }
        }
        /// <summary>
        /// A pMonthEndID of zero or less is replaced by a new sequence ID, recorded through
        /// SdlMonthEnds.UpdateMonthEndID and returned to the caller through ref; an existing ID
        /// only reruns CheckReversals. Any failure is logged and rethrown, so the activity entry is
        /// written only after success.
        /// </summary>
        public static bool doMonthEnd(ref int pMonthEndID, DateTime pMonthEndDate, bool pDetailedRadioButton, Enums.MonthEndFilter pMonthEndFilter, bool pAccountSummaryButton, int pActiveUserID)
        {
            DateTime DateChanged;
            try
            {
                DateChanged = getMonthEndDateTime(pMonthEndDate);
                // If loading the user throws, neither the reversal update nor the ID allocation
                // runs.
                SdlUser MyUser = new SdlUser(pActiveUserID);

                CheckReversals();
                if (pMonthEndID <= 0)
                {
                    pMonthEndID = SdlSequence.GetNextValue("SdlMonthEnds");
                    SdlMonthEnds.UpdateMonthEndID(pMonthEndID, DateChanged, MyUser);
                }

            }
            catch (Exception Ex)
            {
                SBase.Utils.WriteLog(Ex, SBase.Utils.LogType.crash); 
                throw new Exception("Could not run Month-end", Ex);
            }
            SdlActivityLog.AddActivity("User performed Month-end", Enums.ActivityCategory.System, -1, pActiveUserID);
            return true;
        }
        /// <summary>
        /// Where more than one row cancels the same transaction, every such row except the one that
        /// the cancelled transaction names in its own Cancel_TransactionID gets zero amount and
        /// taxes and is flagged ExcludeMonthEnds. If T1 points to R2, and R2 and R3 both point to
        /// T1, R3 is zeroed and R2 is kept. When T1's Cancel_TransactionID is null the &lt;&gt;
        /// comparison is unknown, so none of its rows change.
        /// </summary>
        public static void CheckReversals()
        {
            string SQL = "";
            try
            {
                SQL = "UPDATE SdTransactions SET Amount=0,Tax=0,Tax1=0,Tax2=0,Tax3=0,Tax4=0,Tax5=0,";
                SQL += "ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(true) + " WHERE Cancel_TransactionID IN ";
                SQL += "(SELECT x.Cancel_TransactionID FROM SdTransactions x WHERE x.Cancel_TransactionID IS NOT NULL ";
                SQL += "GROUP BY x.Cancel_TransactionID HAVING (count(*)>1)) AND TransactionID <> ";
                SQL += "(SELECT t.Cancel_TransactionID FROM SdTransactions t WHERE t.TransactionID = SdTransactions.Cancel_TransactionID)";
                using (IDatabase DB = DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(SQL, null);
                    DB.ExecuteNonQuery();
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not verify Month-end reversals", Ex);
            }
        }
    }
}
