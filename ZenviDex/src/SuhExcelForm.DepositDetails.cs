/*
 * Builds the deposit-detail and in-house-debtor sections of a spreadsheet report. Each part runs
 * SQL against the transaction tables and writes the result rows into mExcelView at the shared
 * cursor mRow/mCol. getDetails and getNoRefundsDetails build a deposit query from fixed text,
 * SdlCache table names and caller fragments, bind date parameters, write one sheet row per
 * transaction and add each amount to mTotalDepAmount. The two short wrappers only choose the
 * creation-date cutoff for the exclusion subquery. getInhouseDebtors and
 * getInhouseDebtorTransactions go through products, levies, payments and expenses in that order,
 * the latter printing a header block from printInhouseDebtorTransactionsHdr before each category's
 * rows.
 */
#pragma warning disable CA1416

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlClient;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;

using Newtonsoft.Json;
using DorraVan;
using LanteLio;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    //-------------------------------------------------------------
    public partial class SuhExcelForm : FormTemplate
    {
        //-------------------------------------------------------------
        private void getDetails(DateTime pStartDate, DateTime pEndDate, DateTime pThirdDate, string pJoinStr, string pWhereStr, bool pHasThirdDate)
        {
            // Resets the running total before any row is written, so after a successful call
            // mTotalDepAmount holds the sum of the Amount cells written here; getNoRefundsDetails
            // adds to it without resetting.
            mTotalDepAmount = 0;
            string        wSql;

            // Moves the end to the last second of its day so the whole end day is included: day D
            // at 14:00 becomes D 00:00, then D+1 00:00, then D 23:59:59. Any time part passed in
            // is discarded.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

            try
            {
                // The reader below takes result columns by index, so this select-list order is
                // fixed: 0 reservation, 1 created, 2 bank date, 3 effective, 4 account name, 5
                // comments, 6 amount, 7 user name, 8 arrival, 9 departure, 10 contact, 11
                // IsActive, 12 cancelling user, 13 and 14 ratios, 15 status. Inserting or
                // reordering a column shifts every dr[n] read.
                wSql  =        "SELECT  SdTransactions.ReservationID, SdTransactions.DateCreated, SdTransactions.BankDate, SdTransactions.DateEffective, (SELECT ";
                // The accounts table name is taken from SdlCache and inserted three times, because
                // the correlated subquery names it in its SELECT, FROM and WHERE parts.
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                wSql +=                                                                                                                                                                               ".Name FROM ";
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                wSql +=                                                                                                                                                                               " WITH (NOLOCK) WHERE ";
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                // Columns 13 and 14 each divide a per-reservation sum by that reservation's
                // uncancelled negative payments whose effective day is later than their created
                // day; DATEADD/DATEDIFF from 0 truncates both to midnight. Column 13's numerator
                // is uncancelled rows with product ID 3, column 14's is expenses whose type has
                // ShowRefund set. Charges of 300 over payments of -600 give -0.5. When no rows
                // match, SUM returns NULL and so does the ratio.
                wSql +=                                                                                                                                                                               ".AccountID = SdTransactions.AccountID) AS AccountName, SdTransactions.Comments, SdTransactions.Amount, (SELECT (SdUsers.Firstname   + ' ' + SdUsers.Lastname) FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID  ) AS UserName, (SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT ContactID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT IsActive FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT Cancel_UserID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID AND Cancel_UserID IS NOT NULL), ((SELECT SUM(t.Amount) FROM SdTransactions as t WITH (NOLOCK) WHERE t.ReservationID=SdTransactions.ReservationID AND Cancel_TransactionID IS NULL AND t.ProductID = " + 3 + ")/(SELECT SUM(t.Amount) FROM SdTransactions as t WITH (NOLOCK) WHERE t.ReservationID=SdTransactions.ReservationID AND Cancel_TransactionID IS NULL AND t.PaymentTypeID IS NOT NULL AND t.Amount < 0 AND DATEADD(dd, DATEDIFF(dd, 0, t.DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, t.DateCreated), 0))), ((SELECT SUM(t.Amount) FROM SdTransactions as t WITH (NOLOCK) WHERE t.ReservationID=SdTransactions.ReservationID AND Cancel_TransactionID IS NULL AND t.ExpenseTypeID IN (SELECT ExpenseTypeID FROM SdlExpenseTypes WHERE ShowRefund= " + SdlDB.SQLBoolean(true) + "))/(SELECT SUM(t.Amount) FROM SdTransactions as t WITH (NOLOCK) WHERE t.ReservationID=SdTransactions.ReservationID AND Cancel_TransactionID IS NULL AND t.PaymentTypeID IS NOT NULL AND t.Amount < 0 AND DATEADD(dd, DATEDIFF(dd, 0, t.DateEffective), 0)>DATEADD(dd, DATEDIFF(dd, 0, t.DateCreated), 0))), (SELECT ReservationStatusID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions WITH (NOLOCK) INNER JOIN SdlPaymentTypes WITH (NOLOCK) ON SdTransactions.PaymentTypeID = SdlPaymentTypes.PaymentTypeID ";
                // pJoinStr goes after the payment-type join and before WHERE, so it must be a
                // complete JOIN clause or empty.
                wSql +=                                                                                                                                                                               pJoinStr;
                wSql +=                                                                                                                                                                               " WHERE ";
                // The deposit test comes from SdlCache, qualified with the table name. The fixed
                // conditions then keep only uncancelled transactions for the active venue that
                // belong to a reservation.
                wSql += SdlCache.GetIsDepositString("SdTransactions");
                wSql +=                                                                                                                                                                               " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;
                wSql +=                                                                                                                                                                               " AND SdTransactions.ReservationID IS NOT NULL  ";
                // pWhereStr follows the fixed conditions directly, so it must start with AND or be
                // empty.
                wSql +=                                                                                                                                                                               pWhereStr ;

                // DBParam is filled field by field without new, so it is a value type and each Add
                // stores a copy; that is why one variable p can be refilled for the next
                // parameter. The fixed SQL text uses none of these names, so only pJoinStr and
                // pWhereStr can reference them.
                List<DBParam> pars = new List<DBParam>();
                DBParam p;

                p.Name    = "@StartDate";
                p.DBType  = System.Data.DbType.DateTime;
                p.Value   = pStartDate;
                pars.Add(p);

                p.Name    = "@EndDate";
                p.DBType  = System.Data.DbType.DateTime;
                p.Value   = pEndDate;
                pars.Add(p);

                // Callers whose fragments use @ThirdDate must pass pHasThirdDate true; otherwise
                // pThirdDate is ignored.
                if (pHasThirdDate)
                {
                    p.Name    = "@ThirdDate";
                    p.DBType  = System.Data.DbType.DateTime;
                    p.Value   = pThirdDate;
                    pars.Add(p);
                }

                System.Data.DataSet ds   = SdlDB.DBServer.GetDataSet2(wSql, pars);
                System.Data.DataTable dt = SdlDB.GetDataSetTable(ds);

                // Writing starts at column 1 of the current mRow. mRow is not reset, so output
                // continues below whatever the sheet already holds.
                mCol =  1;
                decimal wChargePct;
                decimal wdTotCharge;
                decimal wRefundPct;

                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    // A reservation ID above zero goes into column 1. Otherwise the cell is left
                    // empty but mCol still advances, so the later columns stay aligned.
                    if (SdlDB.SQLGetId(dr[0]) > 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                    }
                    else
                    {
                        mCol++;
                    }

                    // These are read before the writes because they feed the cancelled-reservation
                    // columns. wRefundPct takes result column 13 and wChargePct takes result
                    // column 14.
                    wChargePct = SdlDB.SQLGetDecimal(dr[14]);
                    wRefundPct = SdlDB.SQLGetDecimal(dr[13]);
                    wdTotCharge = SdlDB.SQLGetDecimal(dr[6]);

                    // The created, bank and effective dates go into columns 2 to 4 as
                    // DateTime.ToString text, so they follow the current culture rather than a
                    // sheet date format.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[1]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());
                    // Column 5 shows the account name, or Guest when SQLGetString returns an empty
                    // string for it.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]) == "" ? "Guest" : SdlDB.SQLGetString(dr[4]).Trim());

                    // Without a reservation, three increments skip the contact, arrival and
                    // departure columns 6 to 8, so the later columns keep their place.
                    if (SdlDB.SQLGetId(dr[0]) <= 0)
                    {
                        mCol++;
                        mCol++;
                        mCol++;
                    }
                    else
                    {
                        // LoadReservation1 runs before the contact lookup, once for every row that
                        // has a reservation. Arrival and departure are cut to their date part
                        // before formatting.
                        SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(dr[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.DBServer.GetContactTitleSurname(SdlDB.SQLGetId(dr[10])));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[8]).Date.ToString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[9]).Date.ToString());
                    }

                    // Columns 9 to 11 hold the comments, the amount (written as a decimal, unlike
                    // the dates) and the capturing user.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]).Trim());

                    // Every written row adds its amount, so the total equals the sum of column 10
                    // for this call.
                    mTotalDepAmount += SdlDB.SQLGetDecimal(dr[6]);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[6]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[7]).Trim());

                    // A reservation whose IsActive is false is shown as Cancelled, followed by the
                    // amount multiplied by each ratio. An amount of 200 with ratios -0.5 (column
                    // 13) and -0.25 (column 14) writes -100 into sheet column 13 and -50 into
                    // column 14. An active reservation gets only its status description, in column
                    // 12.
                    if (!SdlDB.SQLGetBoolean(dr[11]))
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Cancelled");
                        mExcelView.setCellValue(mRow, mCol++, (wdTotCharge * wRefundPct).ToString());
                        // Only the last write of each branch uses mRow++, so the cursor moves to
                        // the next sheet row once that row is complete.
                        mExcelView.setCellValue(mRow++, mCol++, (wdTotCharge * wChargePct).ToString());
                    }
                    else
                    {
                        // The status text comes from the SdlCache lookup of ReservationStatusID,
                        // result column 15.
                        mExcelView.setCellValue(mRow++, mCol++, SdlCache.GetReservationStatus(SdlDB.SQLGetId(dr[15])).Description);
                    }

                    // Sets mCol back to column 1 for the next row, because the branches above
                    // leave it at different positions.
                    mCol = 1;
                }

            }
            catch (Exception ex)
            {
                // Wraps the error in a plain Exception with the same message and the original as
                // InnerException, so callers lose the original exception type at the top level.
                throw new Exception(ex.Message, ex);
            }
        }
        //-------------------------------------------------------------
        private void getNoRefundsStartDateDetails(DateTime pStartDate, DateTime pEndDate, string pWhereStr)
        {
            // Asks for the exclusion cutoff before mStartDate. No third date is bound, so
            // DateTime.Today passed as pThirdDate has no effect.
            getNoRefundsDetails(pStartDate, pEndDate, DateTime.Today, pWhereStr, false, true);
        }
        //-------------------------------------------------------------
        private void getNoRefundsDetails(DateTime pStartDate, DateTime pEndDate, string pWhereStr)
        {
            // Same as the wrapper above, but the exclusion cutoff is on or before mEndDate.
            getNoRefundsDetails(pStartDate, pEndDate, DateTime.Today, pWhereStr, false, false);
        }
        //-------------------------------------------------------------
        private void getNoRefundsDetails(DateTime pStartDate, DateTime pEndDate, DateTime pThirdDate,
                                         string pWhereStr, bool pHasThirdDate, bool pUseStartDate)
        {
            // Writes the same first eleven columns as getDetails, without the status columns. It
            // drops transactions found by a subquery: uncancelled deposits on
            // mActiveVenue.AccountID with no Original_AccountID, created before the cutoff.
            // mTotalDepAmount is not reset, so amounts add onto the earlier running total.
            string        wSql;

            // As in getDetails, widens pEndDate to 23:59:59 of its day.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

            try
            {
                wSql  =        "SELECT  SdTransactions.ReservationID, SdTransactions.DateCreated, SdTransactions.BankDate, SdTransactions.DateEffective, (SELECT ";
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                wSql +=                                                                                                                                                                               ".Name FROM ";
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                wSql +=                                                                                                                                                                               " WITH (NOLOCK) WHERE ";
                wSql += SdlCache.GetSharedTableName("SdAccounts");
                // Only result columns 0 to 10 exist here, and they have the same meaning as in
                // getDetails. There is no join fragment; the venue condition ends with a space so
                // that pWhereStr can follow directly.
                wSql +=                                                                                                                                                                               ".AccountID = SdTransactions.AccountID) AS AccountName, SdTransactions.Comments, SdTransactions.Amount, (SELECT (SdUsers.Firstname   + ' ' + SdUsers.Lastname) FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID  ) AS UserName, (SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID), (SELECT ContactID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID) FROM SdTransactions INNER JOIN SdlPaymentTypes WITH (NOLOCK) ON SdTransactions.PaymentTypeID = SdlPaymentTypes.PaymentTypeID  WHERE ";
                wSql += SdlCache.GetIsDepositString("SdTransactions");
                wSql +=                                                                                                                                                                               " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID + " ";
                // pWhereStr comes before the NOT IN clause, so it must start with AND or be empty.
                wSql += pWhereStr;
	            // The NOT IN subquery is left open here. Whichever cutoff condition is appended
	            // next closes it, and both branches end with a closing parenthesis so the SQL
	            // stays balanced.
	            wSql +=                                                                                                                                                                               " AND SdTransactions.TransactionID NOT IN (SELECT TR.TransactionID FROM SdTransactions TR WITH (NOLOCK) WHERE TR.Cancel_TransactionID IS NULL AND TR.Original_AccountID IS NULL AND TR.AccountID=" + mActiveVenue.AccountID + " AND ";
                wSql += SdlCache.GetIsDepositString("TR");
                
                if (pUseStartDate)
                {
                    wSql +=                                                                                                                                                                               " AND TR.DateCreated < @DateCreatedStart)";
                }
                else
                {
                    wSql +=                                                                                                                                                                               " AND TR.DateCreated <= @DateCreatedEnd)";
                }

                List<DBParam> pars = new List<DBParam>();
                DBParam p;

                p.Name    = "@StartDate";
                p.DBType  = System.Data.DbType.DateTime;
                p.Value   = pStartDate;
                pars.Add(p);

                p.Name    = "@EndDate";
                p.DBType  = System.Data.DbType.DateTime;
                p.Value   = pEndDate;
                pars.Add(p);

                if (pHasThirdDate)
                {
                    p.Name    = "@ThirdDate";
                    p.DBType  = System.Data.DbType.DateTime;
                    p.Value   = pThirdDate;
                    pars.Add(p);
                }

                // The cutoff values come from the fields mStartDate and mEndDate, not from
                // pStartDate or pEndDate. mEndDate is used as stored, without the end-of-day
                // widening given to pEndDate.
                if (pUseStartDate)
                {
                    p.Name    = "@DateCreatedStart";
                    p.DBType  = System.Data.DbType.DateTime;
                    p.Value   = mStartDate;
                    pars.Add(p);
                }
                else
                {
                    p.Name    = "@DateCreatedEnd";
                    p.DBType  = System.Data.DbType.DateTime;
                    p.Value   = mEndDate;
                    pars.Add(p);
                }

                System.Data.DataSet ds   = SdlDB.DBServer.GetDataSet2(wSql, pars);
                System.Data.DataTable dt = SdlDB.GetDataSetTable(ds);

                // Rows start at column 1 of the current mRow, continuing below whatever the sheet
                // already holds.
                mCol =  1;

                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    if (SdlDB.SQLGetId(dr[0]) > 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(dr[0]));
                    }
                    else
                    {
                        mCol++;
                    }
                    // Column 2 is written as a DateTime value while columns 3 and 4 are strings,
                    // so only the created date reaches the sheet as a date value.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[1]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[2]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[3]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[4]) == "" ? "Guest" : SdlDB.SQLGetString(dr[4]).Trim());

                    if (SdlDB.SQLGetId(dr[0]) <= 0)
                    {
                        mCol++;
                        mCol++;
                        mCol++;
                    }
                    else
                    {
                        // As in getDetails, the reservation is loaded before the contact lookup,
                        // once per row with a reservation.
                        SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(dr[0]));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.DBServer.GetContactTitleSurname(SdlDB.SQLGetId(dr[10])));
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[8]).Date.ToString());
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(dr[9]).Date.ToString());
                    }

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[5]).Trim());

                    mTotalDepAmount += SdlDB.SQLGetDecimal(dr[6]);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(dr[6]));
                    // The user name in column 11 ends the row, so mRow advances here.
                    mExcelView.setCellValue(mRow++, mCol++, SdlDB.SQLGetString(dr[7]).Trim());
                    mCol = 1;
                }

            }
            catch (Exception ex)
            {
                // Wraps the error in a plain Exception with the same message and the original as
                // InnerException.
                throw new Exception(ex.Message, ex);
            }
        }
        //-------------------------------------------------------------
        private void getInhouseDebtors(DateTime pDate, out decimal pCharges,  out decimal pLevies,
                                                       out decimal pPayments, out decimal pExpenses)
        {
            // Zeroes all four totals first. Each is then passed as an out argument to
            // getInhouseDebtorDetails, with a filter that picks the category by which foreign key
            // is set.
            pCharges = pLevies = pPayments = pExpenses = decimal.Zero;

            getInhouseDebtorDetails(pDate, " SdTransactions.ProductID     IS NOT NULL ", out pCharges);
            getInhouseDebtorDetails(pDate, " SdTransactions.LevyID        IS NOT NULL ", out pLevies);
            getInhouseDebtorDetails(pDate, " SdTransactions.PaymentTypeID IS NOT NULL ", out pPayments);
            getInhouseDebtorDetails(pDate, " SdTransactions.ExpenseTypeID IS NOT NULL ", out pExpenses);
        }
        //-------------------------------------------------------------
        private void getInhouseDebtorTransactions(DateTime pDate)
        {
            // Each category writes its header block and then its rows. The second argument is a
            // select-list fragment ending in a comma that supplies the category's name column; the
            // third is the row filter.
            printInhouseDebtorTransactionsHdr("Products");
            printInhouseDebtorTransactions(pDate, " (SELECT Name FROM SdlProducts WITH (NOLOCK) WHERE SdTransactions.ProductID = SdlProducts.ProductID ), ", " SdTransactions.ProductID     IS NOT NULL ");

            printInhouseDebtorTransactionsHdr("Levies");
            printInhouseDebtorTransactions(pDate, " (SELECT Name FROM SdlLevies WITH (NOLOCK) WHERE SdTransactions.LevyID = SdlLevies.LevyID ),",         " SdTransactions.LevyID        IS NOT NULL ");

            printInhouseDebtorTransactionsHdr("Payments");
            printInhouseDebtorTransactions(pDate, " (SELECT Name FROM SdlPaymentTypes WITH (NOLOCK) WHERE SdTransactions.PaymentTypeID = SdlPaymentTypes.PaymentTypeID ),", " SdTransactions.PaymentTypeID IS NOT NULL ");

            printInhouseDebtorTransactionsHdr("Expenses");
            printInhouseDebtorTransactions(pDate, " (SELECT Name FROM SdlExpenseTypes WITH (NOLOCK) WHERE SdTransactions.ExpenseTypeID = SdlExpenseTypes.ExpenseTypeID ),", " SdTransactions.ExpenseTypeID IS NOT NULL ");
        }
        //-------------------------------------------------------------
        private void printInhouseDebtorTransactionsHdr(string pGLStr)
        {
            // Writes a bold title row in column 1, then a bold row of thirteen captions. Font
            // size, format, alignment and width are set per column index as each caption is
            // written, so repeating the header for every category re-applies the same settings.
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, pGLStr);
            // mRow has already moved past the title, so this bolds the caption row.
            mExcelView.setRowFontBold(mRow);

            mExcelView.setColFontSize(mCol, 8);
            // The "@" format makes the sheet treat folio values as text.
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 9);
            mExcelView.setCellValue(mRow, mCol++, "Folio");

            mExcelView.setColFontSize(mCol, 8);
            // Arrival, Departure and Effective use a day/month/year date format; Captured also
            // shows hours and minutes.
            mExcelView.setColFormat(mCol,    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setCellValue(mRow, mCol++, "Arrival");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColFormat(mCol,    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Departure");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Guest");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Pay Resp");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol++, "Effective");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "dd/MM/yyyy HH:mm");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 17);
            mExcelView.setCellValue(mRow, mCol++, "Captured");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 8);
            mExcelView.setCellValue(mRow, mCol++, "Name");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Description");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColWidth(mCol, 10);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setCellValue(mRow, mCol++, "Type");

            mExcelView.setColFontSize(mCol, 8);
            // Tax and Amount use the sheet's currency format and right alignment.
            mExcelView.setColFormat(mCol,    mExcelView.getCurrencyFormat());
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Tax");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "Amount");

            mExcelView.setColFontSize(mCol, 8);
            mExcelView.setColFormat(mCol,    "@");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(mCol, 12);
            mExcelView.setCellValue(mRow, mCol++, "User");

            // Leaves mRow on the first data row below the captions, with mCol at 14, one past the
            // last caption.
            mRow++;
        }
        //-------------------------------------------------------------
    }
}
#pragma warning restore CA1416
