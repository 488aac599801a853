/*
 * Query helpers and header writers for spreadsheet reports on reservations, guests and
 * transactions of the active venue. The query helpers build SQL Server text with NOLOCK hints,
 * bind dates as @DateArrival/@DateDepart or @StartDate/@EndDate, and read the rows through SdlDB.
 * Several of them append a caller's SQL fragment verbatim, so that fragment has to fit where it
 * lands in the statement. The print methods share the row and column cursor fields mRow and mCol
 * with the rest of the class. Each one writes a header row through mExcelView and sets
 * whole-column width, number format and alignment, so the data rows written below take those
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using System.Data; 

namespace ZenviDex {
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : FormTemplate
    {
        private List<int> getFoliosFromRes(DateTime pStartDate, DateTime pEndDate, bool pIsActive, string pWhereStr, bool pDateEffective)
        {
            // Stretches the end to the last second of its day. An end of 15:30 becomes 23:59:59 on
            // that same day, so transactions or arrivals later on the final day still fall inside
            // the range.
            DateTime lEndDate = pEndDate.Date;
            lEndDate = lEndDate.AddDays(1);
            pEndDate = lEndDate.AddSeconds(-1);
            List<int> lReturnList = new List<int>();
            // The inner join to the shared contacts table leaves out any reservation whose
            // ContactID has no matching contact.
            string lSQLStr = "" +
                " SELECT " +
                " SdReservations.ReservationID" +
                " FROM " +
                " SdReservations  WITH (NOLOCK) " +
                " INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) ON " +
                " " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID";

            // In effective-date mode a reservation is picked by its transactions rather than by
            // its stay dates, so the transactions table is joined here.
            if (pDateEffective)
            {
                lSQLStr +=
                    " INNER JOIN SdTransactions WITH (NOLOCK) ON SdTransactions.ReservationID=SdReservations.ReservationID";
            }
            lSQLStr += " WHERE ";
            if (pDateEffective)
            {
                // Both bounds are inclusive. The upper bound is the 23:59:59 value built above, so
                // the whole final day counts.
                lSQLStr += " SdTransactions.DateEffective >= @DateArrival " +
                    " AND SdTransactions.DateEffective<= @DateDepart " +
                    " ";
            }
            else
            {
                // Overlap test on the stay. A reservation qualifies when it departs after the
                // start and arrives on or before the end, so stays that began earlier but are
                // still running are included. A departure exactly at the start's midnight is left
                // out.
                lSQLStr += " DateDepart > @DateArrival " +
                    " AND DateArrival<= @DateDepart " +
                    " ";
            }

            // Common filters: the requested active flag, not a conference room, not a no-show, not
            // temp storage, the active venue, and a status other than 5. pWhereStr is appended
            // verbatim after them, so it must begin with AND (or be empty) and must come before
            // the GROUP BY added next.
            lSQLStr += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(pIsActive) +
                    " AND IsConfRoom=" + SdlDB.SQLBoolean(false) +
                    " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) +
                    " AND SdReservations.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) +
                    " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                    " AND SdReservations.ReservationStatusID <> " + 5.ToString() +
                    " " + pWhereStr;

            // A reservation with several transactions in the range would appear once per
            // transaction, so grouping by ReservationID returns each folio only once.
            if (pDateEffective)
            {
                lSQLStr += " GROUP BY SdReservations.ReservationID";
            }
            // Any failure is rethrown as a new Exception with the same message and the original
            // kept as its inner exception.
            try
            {
                // Start is bound as midnight of pStartDate and end as the stretched value from
                // above. In stay mode the same two parameters hold the window bounds rather than
                // real arrival and departure dates.
                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@DateArrival";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pStartDate.Date;
                DBParamList.Add(dParam);
                dParam = new DBParam();
                dParam.Name = "@DateDepart";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pEndDate;
                DBParamList.Add(dParam);

                
                // Each returned row holds one ReservationID, read through SQLGetId. The list keeps
                // the order the server returns.
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList)).Rows)
                {
                    lReturnList.Add(SdlDB.SQLGetId(row[0]));
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
            return lReturnList;
        }

        /// <summary>
        /// Returns the distinct countries of guests whose active reservations at the active venue
        /// overlap pStartDate..pEndDate and whose status is not 5. Only contacts that have a
        /// CountryID matching SlCountries appear, because both joins are inner joins.
        /// </summary>
        private CountryStruct[] selectDistinctCountries(DateTime pStartDate, DateTime pEndDate)
        {
            string lSQLStr;
            List<CountryStruct> lReturnList = new List<CountryStruct>();
            string lContactTableName = SdlCache.GetSharedTableName("SdContacts");
            // The overlap test matches the one in getFoliosFromRes, but here the end is bound as
            // midnight of pEndDate. An arrival later than midnight on the final day therefore
            // falls outside the range.
            string lFromClauseStr = " FROM " + lContactTableName + "  WITH (NOLOCK) " +
                " INNER JOIN SdReservations WITH (NOLOCK) ON " +
                " " + lContactTableName + ".ContactID = SdReservations.ContactID" +
                " INNER JOIN SlCountries WITH (NOLOCK) ON " + lContactTableName + ".CountryID = SlCountries.CountryID" +
                " WHERE " +
                "  DateDepart > @DateArrival " +
                " AND DateArrival<= @DateDepart " +
                " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) +
                " AND SdReservations.ReservationStatusID <> " + 5.ToString() +
                " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                "";
            // DISTINCT over the ID and the name gives one entry per country, however many
            // reservations share it.
            lSQLStr = "SELECT DISTINCT " + lContactTableName + ".CountryID,SlCountries.Name" + lFromClauseStr;
            try
            {
                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@DateArrival";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pStartDate.Date;
                DBParamList.Add(dParam);
                dParam = new DBParam();
                dParam.Name = "@DateDepart";
                dParam.DBType = DbType.DateTime;
                // End bound is the date part only, with no stretch to the end of the day.
                dParam.Value = pEndDate.Date;
                DBParamList.Add(dParam);
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList)).Rows)
                {
                    lReturnList.Add(new CountryStruct { CountryID = SdlDB.SQLGetId(row[0]), CountryName = SdlDB.SQLGetString(row[1]) });
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
            return lReturnList.ToArray();
        }

        public static decimal getAccomAmountSum(DateTime pStartDate, DateTime pEndDate, string pWhereStr, bool pEffectiveDate)
        {
            decimal lReturnValue = 0;
            // The builder leaves @StartDate and @EndDate as placeholders, so they must be bound
            // below before the query runs.
            string lSQLStr = getAccomAmountSumSQLStr(pStartDate, pEndDate, pWhereStr, pEffectiveDate);
            try
            {
                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@StartDate";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pStartDate.Date;
                DBParamList.Add(dParam);
                dParam = new DBParam();
                dParam.Name = "@EndDate";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pEndDate.Date;
                DBParamList.Add(dParam);
                // The SUM with no GROUP BY yields one row. Adding each row's value keeps the total
                // correct even if pWhereStr introduced grouping.
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList)).Rows)
                {
                    lReturnValue += SdlDB.SQLGetDecimal(row[0]);
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
            return lReturnValue;
        }

        public static string getAccomAmountSumSQLStr(DateTime pStartDate, DateTime pEndDate, string pWhereStr, bool pEffectiveDate)
        {
            // The inner joins to products and product types drop any transaction without a product
            // row, in addition to the explicit ProductID checks.
            string lSQLStr = "" +
                " SELECT " +
                " SUM(Amount)" +
                " FROM " +
                " SdTransactions  WITH (NOLOCK) " +
                " INNER JOIN SdReservations WITH (NOLOCK) ON SdTransactions.TransferedFrom_ReservationID =" +
                " SdReservations.ReservationID" +
                " INNER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID" +
                " INNER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
                " WHERE " +
                " SdlProductTypes.ProductTypeType <> " + 1.ToString() +

                " AND SdTransactions.TransferedFrom_ReservationID IS NOT NULL" +
                " AND SdTransactions.ProductID IS NOT NULL " +
                " AND SdTransactions.ProductID>1" +
                " AND SdTransactions.Cancel_TransactionID IS NULL" +
                " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID.ToString() +
                " AND SdReservations.ReservationStatusID <> " + 5.ToString() +
                " " + pWhereStr +
                "";

            // The date range goes after pWhereStr, so pWhereStr must be plain AND conditions with
            // no GROUP BY or ORDER BY. Both bounds are inclusive on DateEffective.
            lSQLStr += " AND SdTransactions.DateEffective >= @StartDate" +
            " AND SdTransactions.DateEffective <= @EndDate";

            return lSQLStr;
        }

        /// <summary>
        /// Looks up the AccountNumber for an account ID given as text. It returns an empty string
        /// when the ID is missing, cannot be parsed, or matches no row.
        /// </summary>
        public static string getAccountNumber(string pAccountID)
        {
            string lReturnStr = string.Empty;
            // A null or empty value, or the literal text "IS NULL" (after trimming), means no
            // account, so no query is run.
            if (string.IsNullOrEmpty(pAccountID) || pAccountID.Trim() == "IS NULL")
            {
                return lReturnStr;
            }
            int lAccountID;
            // Text that is not a whole number, such as "12a", also yields an empty string.
            if (!int.TryParse(pAccountID.Trim(), out lAccountID))
            {
                return lReturnStr;
            }
            // All three references go through GetSharedTableName, so the lookup hits the same
            // shared accounts table the contacts queries use.
            string lSQLStr = "SELECT  " + SdlCache.GetSharedTableName("SdAccounts") +
                ".AccountNumber FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") +
                ".AccountID=@AccountID";

            try
            {
                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@AccountID";
                dParam.DBType = DbType.Int32;
                dParam.Value = lAccountID;
                DBParamList.Add(dParam);
                DataTable dTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList));
                if (dTable != null && dTable.Rows != null && dTable.Rows.Count > 0)
                {
                    // If several rows came back, the last one read would win; an AccountID lookup
                    // is expected to return at most one.
                    foreach (DataRow row in dTable.Rows)
                    {
                        lReturnStr = SdlDB.SQLGetString(row[0]);
                    }
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }

            return lReturnStr;
        }

        private int getPax(string pDBFieldName, DateTime pStartDate, DateTime pEndDate, string pWhereStr)
        {
            int lReturnValue = 0;
            try
            {
                // With no WHERE in the base text, an empty pWhereStr sums over every reservation.
                string lSQLStr = "SELECT SUM(" + pDBFieldName + ") FROM SdReservations WITH (NOLOCK) " + pWhereStr;
                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@DateArrival";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pStartDate.Date;
                DBParamList.Add(dParam);
                dParam = new DBParam();
                dParam.Name = "@DateDepart";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pEndDate.Date;
                DBParamList.Add(dParam);

                
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList)).Rows)
                {
                    // When no rows match, SUM returns NULL and the result stays 0. Otherwise the
                    // value is cast straight to int.
                    if (row[0] != DBNull.Value) { lReturnValue = (int)row[0]; }
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
            return lReturnValue;
        }

        /// <summary>
        /// Same pattern as getPax, but it fetches the adult count and the three child counts in one
        /// query. Each output stays 0 when its sum is NULL.
        /// </summary>
        private void getPaxAll(DateTime pStartDate, DateTime pEndDate, string pWhereStr, out int pAdults, out int pChild1, out int pChild2, out int pChild3)
        {
            pAdults = pChild1 = pChild2 = pChild3 = 0;
            try
            {
                string lSQLStr = "SELECT SUM(Adults),SUM(Child1),SUM(Child2),SUM(Child3) FROM SdReservations WITH (NOLOCK) " + pWhereStr;

                List<DBParam> DBParamList = new List<DBParam>();
                DBParam dParam = new DBParam();
                dParam.Name = "@DateArrival";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pStartDate.Date;
                DBParamList.Add(dParam);
                dParam = new DBParam();
                dParam.Name = "@DateDepart";
                dParam.DBType = DbType.DateTime;
                dParam.Value = pEndDate.Date;
                DBParamList.Add(dParam);


                // An aggregate without GROUP BY returns a single row. Each column is checked for
                // NULL separately, so one empty sum does not zero the others.
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQLStr, DBParamList)).Rows)
                {
                    if (row[0] != DBNull.Value) { pAdults = (int)row[0]; }
                    if (row[1] != DBNull.Value) { pChild1 = (int)row[1]; }
                    if (row[2] != DBNull.Value) { pChild2 = (int)row[2]; }
                    if (row[3] != DBNull.Value) { pChild3 = (int)row[3]; }
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
        }

        private string getPaxAllSQLStr(string pWhereStr)
        {
            string lSQLStr = "SELECT SUM(Adults),SUM(Child1),SUM(Child2),SUM(Child3) FROM SdReservations WITH (NOLOCK) " + pWhereStr;
            return lSQLStr;
        }

        /// <summary>
        /// Totals all guests (adults plus the three child counts) matching whereStr. The query runs
        /// without parameters, so whereStr must carry any values inline.
        /// </summary>
        private int getPaxSum(DateTime pDate, string whereStr)
        {
            int lReturnValue = 0;
            try
            {
                // There is no space after the table hint, so whereStr must begin with a space. In
                // SQL, a row where any of the four counts is NULL adds up to NULL, and SUM then
                // skips that whole row.
                string lSQLStr = "SELECT SUM(Adults+Child1+Child2+Child3) FROM SdReservations WITH (NOLOCK)" + whereStr;
                foreach (DataRow row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(lSQLStr)).Rows)
                {
                    // NULL (no matching rows) leaves the result at 0.
                    if (row[0] != DBNull.Value) { lReturnValue = (int)row[0]; }
                }
            }
            catch (Exception e) { throw new Exception(e.Message, e); }
            return lReturnValue;
        }

        /// <summary>
        /// Writes the active venue's name as a bold size-10 title in column 1, then moves to the
        /// next row with mCol left at 1.
        /// </summary>
        private void printEstHeaderInfo()
        {
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
            mRow++;
        }

        /// <summary>
        /// Writes a month label at the current cell as text and then steps three columns, one per
        /// RN/BN/Amount group from printYearlyStatsHeader. mRow is not advanced, so the next label
        /// goes on the same row.
        /// </summary>
        private void printMonthHeader(string pMonth)
        {
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellFormatText(mRow, mCol);
            mExcelView.setCellValue(mRow, mCol, pMonth);
            // The step stops once mCol reaches 35. If the first month is written at column 2, the
            // twelfth lands on 35 and the cursor stays there.
            if (mCol < 35)
            {
                mCol++;
                mCol++;
                mCol++;
            }
        }

        /// <summary>
        /// Writes twelve RN, BN and Amount groups, 36 columns in all, starting at the current mCol.
        /// The caller positions mCol beforehand.
        /// </summary>
        private void printYearlyStatsHeader()
        {
            // Each pass sets up three columns: two integer counts and one currency amount. mCol
            // ends one past the last group, and mRow is unchanged.
            for (int i = 0; i < 12; i++)
            {
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "RN");
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setColFormat(mCol, "0");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "BN");
                mExcelView.setColWidth(mCol, 12);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, mCol++, "Amount");
            }
        }

        /// <summary>
        /// Writes the header for the outstanding-deposit listing: folio and group folio numbers,
        /// text columns for account, guest and group name, three date columns, and deposit, paid
        /// and outstanding amounts.
        /// </summary>
        private void printDepositOutstandingDetailsHeader()
        {
            mExcelView.setPageOrientation(true);
            // Shrinks the font of columns 1 to 10 to size 8 for the whole sheet.
            for (int i = 1; i <= 10; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }
            //Setting the column widths and content below.
            mCol = 1;
            // Formats are set on whole columns, so the order here decides how each data column is
            // shown. Inserting a column shifts the format of every later one.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Group Folio");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Account");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Group Name");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Departure");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Due Date");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Deposit");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Paid");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Outstanding");
            mRow++;
        }

        /// <summary>
        /// Writes the deposit listing header: 12 columns, or 14 when includeRefunds adds the
        /// cancellation fee and refund amount. It ends with mRow on the first data row.
        /// </summary>
        private void printDepositDetailsHeader(bool includeRefunds)
        {
            mExcelView.setPageOrientation(true);
            for (int i = 1; i <= 10; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }
            //Setting the column widths and content below.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Capture Date");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Bank Date");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective Date");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Company");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Arrival Date");
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setCellValue(mRow, mCol++, "Departure Date");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Transaction Desc");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Amount");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Reservation Status");
            // The two refund columns come last, so the first 12 columns keep the same positions in
            // both layouts.
            if (includeRefunds)
            {
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Cancellation Fee");
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setCellValue(mRow, mCol++, "Refund Amount");
            }
            mRow++;
        }

        /// <summary>
        /// Writes the header for the reversed-transactions listing in 10 columns. The capture and
        /// reversal columns show time as well as date.
        /// </summary>
        private void printReversedTransactionsHeader()
        {
            for (int i = 1; i <= 10; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }

            //Setting the column widths and content below.
            mCol = 1;
            // The page orientation is set after the font sizes here, while the deposit headers set
            // it first. Both orders affect only sheet settings, not cell content.
            mExcelView.setPageOrientation(true);
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 7);
            mExcelView.setColFormat(mCol, "0");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Folio");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Account");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective");
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Capture");
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Reversed");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Name");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Transaction Desc");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Amount");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Reason");
            mRow++;
        }

        /// <summary>
        /// Writes the covers header with 11 columns: table, terminal, revenue centre, creation
        /// time, user, cover count, and five currency totals. It then resets mCol to 1 for the
        /// first data cell.
        /// </summary>
        private void printCoversHeader()
        {
            for (int i = 1; i <= 6; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }
            //Setting the column widths and content below.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Table Name");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Terminal");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Revenue Centre");
            mExcelView.setColWidth(mCol, 20);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Date Created");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            // The cover count column is text-formatted ("@") but right-aligned like the numeric
            // columns beside it.
            mExcelView.setCellValue(mRow, mCol++, "Number of Covers");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Total Sales (Incl.)");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Total Sales (Excl.)");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Total Expenses");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Total Payments");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Av. Income / Head");
            // Unlike the deposit headers, this one returns mCol to the first column, so data
            // writing can begin without repositioning.
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Writes the casual-sales header with 7 columns: effective date, capture time, product,
        /// description, amount, user and invoice number.
        /// </summary>
        private void printCasualSalesHeader()
        {
            for (int i = 1; i <= 6; i++)
            {
                mExcelView.setColFontSize(i, 8);
            }
            //Setting the column widths and content below.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Effective");
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setColFormat(mCol, "dd/Mm/yyyy HH:mm:ss");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Capture");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Product");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Transaction Desc");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Amount");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "User");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColFormat(mCol, "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Invoice Number");
            // Leaves the cursor at column 1 of the row under the header, ready for the first sale
            // line.
            mRow++;
            mCol = 1;
        }
    }
}
