/*
 * Builds a month-end posting report as an Excel workbook from transaction rows, and can also store
 * the month's opening and closing balances. A constructor records the month end ID and reads its
 * date. RunReport then writes the headings, calls the section methods in turn, writes the month
 * total and shows the workbook. Each section queries its postings, writes rows below the shared
 * row cursor, writes its own total row and adds that total to the running month total. The layout
 * flags fix the SQL select list, the column indices read back and the columns the totals go in.
 * The balance methods read the previous month end's stored close balance and update this month
 * end's row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using static JalvaVel.SdlDB;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    /// <summary>
    /// All section methods share the row and column cursors, the running total, the export and the
    /// workbook held in the fields below. They therefore only work inside RunReport, after it has
    /// created the workbook and loaded the export, and they must run one after another. Each one
    /// continues from the row the previous one left.
    /// </summary>
    public class FennolioPostingReport
    {
        /// <summary>
        /// The payments split depends on this payment type. Rows of this type that have no invoice
        /// link go to the supplier section. All other payment rows go to receipts.
        /// </summary>
        private const int SupplierPaymentTypeID = 20;

        /// <summary>
        /// Running month total. RunReport sets it to 0, each section adds its own total, and
        /// RunReport writes the result as the month total. When asked to, RunReport also stores it
        /// as the movement.
        /// </summary>
        decimal mTotal = 0;
        /// <summary>
        /// One-based column cursor. Data rows reset it to 1 and post-increment it for each cell, so
        /// the order of the setCellValue calls must match the heading order exactly.
        /// </summary>
        int mCol = 1;
        /// <summary>
        /// One-based row cursor shared by the headings and every section. Each method leaves it on
        /// the last row it wrote, and the next writer increments it before writing, so a missed
        /// increment would overwrite a row.
        /// </summary>
        int mRow = 1;
        /// <summary>
        /// Position of the month end within the financial year. RunReport works it out from the
        /// venue's YearEnd month, and every summarised row writes it in the first column.
        /// </summary>
        int mPeriod = 1;
        /// <summary>
        /// Stays -1 when either constructor guard rejects the call. RunReport still passes this
        /// value on to LoadPastelExport and into the titles.
        /// </summary>
        int mMonthEndID = -1;
        DateTime mMonthEndDate;
        /// <summary>
        /// True groups postings by GL code and sums them. False lists each transaction in the
        /// detailed layout. The flag decides the SQL shape, the column indices read back and the
        /// columns that hold the totals.
        /// </summary>
        bool mSummarised = true;
        /// <summary>
        /// Only has an effect in the summarised layout. It adds an account-name subquery, an
        /// AccountID grouping and an Account column. That shifts every later summarised column
        /// right by one and moves the totals to columns 7 and 8.
        /// </summary>
        bool mGroupAccounts = false;
        /// <summary>
        /// Free text placed under the headings. When it is empty, no row is written for it.
        /// </summary>
        string mDescription = string.Empty;
        /// <summary>
        /// Export settings for a month end. Every DBServer filter fragment (charges, levies,
        /// expenses, payments, reversals) and the RecondID that flags reversed rows are built from
        /// it.
        /// </summary>
        SdlPastelExport mExport;
        /// <summary>
        /// Workbook being built. RunReport creates a new one on each run, and the section methods
        /// write into it.
        /// </summary>
        ClosedXML mExcelView;
        /// <summary>
        /// Chooses which sections RunReport writes. The short constructor never sets it, so it
        /// keeps the enum's default value.
        /// </summary>
        MonthEndFilter mMonthEndFilter;
        /// <summary>
        /// Read once, when the instance is created. Only its YearEnd month is used here, to work
        /// out mPeriod.
        /// </summary>
        readonly SdlVenueInfo mActiveVenue = DBServer.GetActiveVenue();

        /// <summary>
        /// When the database is not active or the ID is not positive, nothing is set: mMonthEndID
        /// stays -1 and the date stays at its default.
        /// </summary>
        public FennolioPostingReport(int pMonthEndID)
        {
            if (!SdlDB.Active) return;
            if (pMonthEndID <= 0) return;
            mMonthEndID = pMonthEndID;
            // The date is read straight away, so a failed lookup surfaces as an exception from the
            // constructor itself.
            mMonthEndDate = getMonthEndDate(mMonthEndID);
        }

        /// <summary>
        /// Same guards as the short constructor. The layout options and filter are only stored when
        /// both guards pass, so a rejected call keeps the summarised, ungrouped defaults.
        /// </summary>
        public FennolioPostingReport(int pMonthEndID, bool pSummarise, bool pGroupAccounts, MonthEndFilter pMonthEndFilter = MonthEndFilter.All, string pDescription = "")
        {
            if (!SdlDB.Active) return;
            if (pMonthEndID <= 0) return;
            mMonthEndFilter = pMonthEndFilter;
            mMonthEndID = pMonthEndID;
            mMonthEndDate = getMonthEndDate(mMonthEndID);
            mSummarised = pSummarise;
            mGroupAccounts = pGroupAccounts;
            // Stored even when empty. RunReport then skips the description row in both layouts.
            mDescription = pDescription;
        }

        /// <summary>
        /// Returns the date of the last row read. If no month end matches, it falls back to the
        /// current time, so the report would title and date itself with today.
        /// </summary>
        private DateTime getMonthEndDate(int pMonthEndID)
        {
            DateTime mDate = DateTime.Now;
            try
            {
                // pMonthEndID is an int, so the concatenated WHERE clause holds only its digits.
                string mySQL = "SELECT MonthEndDate FROM SdlMonthEnds WHERE MonthEndID=" + pMonthEndID.ToString();
                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                foreach (DataRow mRow in mTable.Rows)
                {
                    mDate = SQLGetDateTime(mRow[0]);
                }
            }
            catch (Exception Ex)
            {
                // Any failure in the query or conversion is rethrown wrapped, with the original
                // exception as the inner exception. Every other method in the class uses the same
                // pattern.
                throw new Exception("Could not get Month End Date", Ex);
            }
            return mDate;
        }

        /// <summary>
        /// Works out both halves: the opening balance is the previous month end's CloseBalance and
        /// the movement is recalculated from this month's postings.
        /// </summary>
        public void GenerateBalances(int pMonthEndID)
        {
            // C# evaluates arguments left to right. The previous close balance is therefore read
            // first, then the movement is calculated, and only then does the three-value overload
            // run the UPDATE. calculateClosingBalance also reassigns mExport on the way.
            GenerateBalances(pMonthEndID, getPreviousClosingBalance(pMonthEndID), calculateClosingBalance(pMonthEndID));
        }

        /// <summary>
        /// pBalance means the opening balance when pIsOpenBalance is true, and the movement
        /// otherwise. The missing half is worked out from the database.
        /// </summary>
        public void GenerateBalances(int pMonthEndID, decimal pBalance, bool pIsOpenBalance = false)
        {
            if (pIsOpenBalance)
            {
                // The caller supplies the opening balance, so only the movement is recalculated.
                // Example: opening 500.00 passed in with a calculated movement of 120.00 stores
                // OpenBalance 500.00 and CloseBalance 620.00.
                GenerateBalances(pMonthEndID, pBalance, calculateClosingBalance(pMonthEndID));
            }
            else
            {
                // RunReport calls this branch with mTotal. The stored close balance is then the
                // previous month end's close plus the report's total.
                GenerateBalances(pMonthEndID, getPreviousClosingBalance(pMonthEndID), pBalance);
            }
        }

        /// <summary>
        /// closeBalance is the month's movement, not a finished balance. The stored CloseBalance is
        /// opening plus movement. Example: opening 1000.00 with movement 250.00 stores OpenBalance
        /// 1000.00 and CloseBalance 1250.00.
        /// </summary>
        public void GenerateBalances(int pMonthEndID, decimal openBalance, decimal closeBalance)
        {
            try
            {
                // Both values are formatted with two decimals before going into the SQL text, so
                // extra precision is rounded away in the stored balances.
                string mySQL = "UPDATE SdlMonthEnds SET OpenBalance=" + openBalance.ToString("0.00", CultureInfo.InvariantCulture) + ",CloseBalance=" + (openBalance + closeBalance).ToString("0.00", CultureInfo.InvariantCulture)
                    + " WHERE MonthEndID=" + pMonthEndID.ToString();
                // The UPDATE matches on MonthEndID only. When no row has that ID, no balance is
                // stored.
                DBServer.SetDataSet1(mySQL);
            }
            catch (Exception Ex)
            {
                // Wraps any formatting or database failure so that callers see a single message,
                // with the cause kept as the inner exception.
                throw new Exception("Could not save balances", Ex);
            }
        }

        /// <summary>
        /// Opening balance for pMonthEndID is the stored CloseBalance of the previous month end
        /// with transactions. It is 0 when there is no earlier one or its row is missing.
        /// </summary>
        private decimal getPreviousClosingBalance(int pMonthEndID)
        {
            decimal openBalance = 0;
            try
            {
                // The earlier month end is chosen by its ID, not by its date, and only among month
                // ends that have at least one transaction.
                int mPrevMonthEndID = getPreviousMonthEndID(pMonthEndID);
                if (mPrevMonthEndID <= 0) return openBalance;
                string mySQL = "SELECT CloseBalance FROM SdlMonthEnds WHERE MonthEndID=" + mPrevMonthEndID.ToString();
                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                if (mTable.Rows.Count > 0)
                {
                    // MonthEndID selects one row, and the first column of that row is converted to
                    // a decimal.
                    openBalance = SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get closing balance", Ex);
            }
            return openBalance;
        }

        /// <summary>
        /// Same lookup as getPreviousClosingBalance but reads GLCloseBalance. It is static, so
        /// callers need no report instance.
        /// </summary>
        public static decimal GetPreviousGLClosingBalance(int pMonthEndID)
        {
            decimal openBalance = 0;
            try
            {
                // Uses the same previous-month-end rule as getPreviousClosingBalance, so the
                // posting balance and the GL balance chain through the same month ends.
                int prevMonthEnd = getPreviousMonthEndID(pMonthEndID);
                if (prevMonthEnd <= 0) return openBalance;
                string sql = "SELECT GLCloseBalance FROM SdlMonthEnds WHERE MonthEndID=" + prevMonthEnd.ToString();
                DataTable table = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sql));
                if (table.Rows.Count > 0)
                {
                    // Reads the GL close balance from the first row. If the table is empty, the 0
                    // set above is returned.
                    openBalance = SQLGetDecimal(table.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get closing balance", Ex);
            }
            return openBalance;
        }

        /// <summary>
        /// Returns the nearest lower month end that has at least one transaction, skipping empty
        /// month ends. Returns -1 when there is none, and callers then treat the opening balance as
        /// 0.
        /// </summary>
        private static int getPreviousMonthEndID(int pMonthEndID)
        {
            // Starts at -1. Both balance readers test the result with <= 0 and then fall back to
            // an opening balance of 0.
            int mID = -1;
            try
            {
                // Sorted descending, so the first row is the closest earlier month end with
                // postings.
                string mySQL = "SELECT MonthEndID FROM SdlMonthEnds WHERE MonthEndID<" + pMonthEndID.ToString()
                    + " AND MonthEndID IN (SELECT MonthEndID FROM SdTransactions) ORDER BY MonthEndID DESC";
                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                // Only the first row is needed. Any further earlier month ends in the result are
                // ignored.
                if (mTable.Rows.Count > 0)
                {
                    mID = SQLGetId(mTable.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not load Month End ID", Ex);
            }
            return mID;
        }

        /// <summary>
        /// Movement for the month: charges plus levies plus expenses plus payments, minus the
        /// reversals. Example: charges 500, levies 20, expenses -100, payments -300, reversals 30
        /// gives 500+20-100-300-30 = 90.
        /// </summary>
        private decimal calculateClosingBalance(int pMonthEndID)
        {
            // Starts as the charges sum and then has the levies sum added. Expenses, payments and
            // reversals are held in their own variables and combined in one step at the end.
            decimal closingBalance = 0;
            decimal charges = 0;
            decimal payments = 0;
            decimal reversals = 0;
            string sqlAmounts;
            DataTable mTable = null;
            try
            {
                // Reads the date for pMonthEndID rather than using mMonthEndDate. The movement can
                // therefore be calculated for a different month end from the one this instance
                // reports on, and the reversal parameter uses that month's date.
                DateTime mDate = getMonthEndDate(pMonthEndID);
                // Assigns the shared mExport as a side effect. RunReport reloads it for
                // mMonthEndID, so the report does not depend on this call.
                mExport = DBServer.LoadPastelExport(pMonthEndID, mDate, false);
                // Every query here sums Amount only. The fragment appended from DBServer supplies
                // the WHERE clause for each kind of posting.
                sqlAmounts = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions";
                // Returns get no sum of their own. getReturns uses this same charges filter with
                // an extra returned-date condition, so returned charges already fall inside this
                // sum.
                mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sqlAmounts + DBServer.GetChargesSQL(mExport)));
                if (mTable.Rows.Count > 0)
                {
                    closingBalance = SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
                mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sqlAmounts + DBServer.GetLeviesSQL(mExport)));
                if (mTable.Rows.Count > 0)
                {
                    closingBalance = closingBalance + SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
                // The variable is named charges but holds the expenses sum. Charges and levies are
                // already in closingBalance.
                mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sqlAmounts + DBServer.GetExpensesSQL(mExport)));
                if (mTable.Rows.Count > 0)
                {
                    charges = SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
                // Payments are summed here without the receipts and supplier split. In the report,
                // the two payment calls divide these rows between their two sections.
                mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(sqlAmounts + DBServer.GetPaymentsSQL(mExport)));
                if (mTable.Rows.Count > 0)
                {
                    payments = SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
                // The reversal filter runs through GetDataSet2 with @DateChanged bound to the
                // month-end date being calculated.
                var mParams = new List<DBParam>();
                DBParam mParam = new DBParam();
                mParam.Name = "@DateChanged";
                mParam.DBType = DbType.DateTime;
                mParam.Value = mDate;
                mParams.Add(mParam);
                // Only the reversals query is run with a parameter. The other four go through
                // GetDataSet1 with plain text.
                mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet2(sqlAmounts + DBServer.GetReversalsSQL(mExport), mParams));
               if (mTable.Rows.Count > 0)
                {
                    reversals = SQLGetDecimal(mTable.Rows[0].ItemArray[0]);
                }
                // Reversals are subtracted because they undo amounts posted at an earlier month
                // end.
                closingBalance = ((closingBalance + charges + payments + (reversals * -1)));
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get closing balance", Ex);
            }
            return closingBalance;
        }

        public void RunReport()
        {
            // Builds and shows the report without writing any balances.
            RunReport(false);
        }

        /// <summary>
        /// Builds the whole workbook in one pass: headings, then each section with its own total,
        /// then the month total, then opens Excel. When saveClosingBalance is true, every section
        /// is run whatever the filter, so the saved movement covers all postings, not just the
        /// filtered view.
        /// </summary>
        public void RunReport(bool saveClosingBalance)
        {
            try
            {

                // Cursor and running total are reset so the same instance can run the report again
                // without carrying over rows or totals.
                mRow = 1;
                mCol = 1;
                mTotal = 0;

                // The format type is static on the Excel helper, so it affects every report that
                // helper builds until it is set again.
                if (!mSummarised)
                {
                    // The detailed layout sets the Full format on the helper, and the summarised
                    // layout sets Summarised in the branch below.
                    DorraVan.FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Full;
                }
                else
                {
                    DorraVan.FennolioExcelApplication1.mReportFormatType = ReportFormatTypes.Summarised;
                }

                // Loaded before any section runs. Every section filter and every IsReversal test
                // reads from this export.
                mExport = DBServer.LoadPastelExport(mMonthEndID, mMonthEndDate, false);
                // The title joins the month end ID with the full month name and four-digit year of
                // its date.
                mExcelView = new ClosedXML("Month End " + mMonthEndID.ToString() + " - " + mMonthEndDate.ToString("MMMM yyyy"));
                // mPeriod is the month's position in the financial year that ends in month
                // YearEnd. Example with YearEnd 2: March gives 3-2 = 1, February gives 2+12-2 =
                // 12, January gives 1+12-2 = 11.
                if (mMonthEndDate.Month <= mActiveVenue.YearEnd)
                {
                    // Reached when the month is at or before YearEnd. Example with YearEnd 12, a
                    // common calendar year: December gives 12+12-12 = 12, and no month comes out
                    // as 0.
                    mPeriod = (mMonthEndDate.Month + 12) - mActiveVenue.YearEnd;
                }
                else
                {
                    // Reached for months after YearEnd. Example with YearEnd 6: July gives 7-6 = 1
                    // and December gives 12-6 = 6.
                    mPeriod = mMonthEndDate.Month - mActiveVenue.YearEnd;
                }

                //Headings and general layout
                mExcelView.setRowFontBold(mRow);
                mExcelView.setRowFontSize(mRow, 10);
                // Row 1 holds the venue name in column 1 in both layouts.
                mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
                // Summarised layout: Posting Month, GL Code, GL Description, optional Account,
                // Quantity, Amount less Tax, Tax, Amount including Tax, Tax %. Section and month
                // totals rely on these positions: with Account, the label goes in column 7 and the
                // value in 8; without it, columns 6 and 7, which is the Amount including Tax
                // column.
                if (mSummarised)
                {
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setRowFontSize(mRow, 8);
                    if (mGroupAccounts == true)
                    {
                        // The title text tells the reader whether account grouping was on.
                        mExcelView.setCellValue(mRow, mCol, "Accounting system posting report - Summarised by GL code – Account Summary");
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol, "Accounting system posting report - Summarised by GL code – Full Summary");
                    }
                    mRow++;
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setRowFontBold(mRow);
                    // The summarised stamp uses today's date in day/month/year form, followed by
                    // the month end ID and its month.
                    mExcelView.setCellValue(mRow, mCol, "Generated on: " + DateTime.Now.ToString("dd/MM/yyyy") + " using Month End " + mMonthEndID.ToString() + " - " + mMonthEndDate.ToString("MMMM yyyy"));
                    // After this step mRow is 4. Row 1 holds the venue name, row 2 the title and
                    // row 3 the stamp.
                    mRow++;
                    // A description adds one blank row and one text row, moving every later row
                    // down by two.
                    if (!String.IsNullOrEmpty(mDescription))
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, mDescription);
                    }
                    // Worked rows: row 4 is left blank, and the column headings go on row 5. With
                    // a description, the text goes on row 5 and the headings move to row 6.
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    // Width, alignment and format are set on whole sheet columns, so the data rows
                    // written later in each section take on these settings.
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    // The post-increment writes the heading and moves to the next column in the
                    // same call, so the headings fill columns 1, 2, 3 and so on in the order
                    // written.
                    mExcelView.setCellValue(mRow, mCol++, "Posting Month");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "GL Code");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "GL Description");
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setColWidth(mCol, 20);
                        // Inserting Account as column 4 shifts Quantity and every later heading
                        // right by one. For example, Amount including Tax moves from column 7 to
                        // column 8.
                        mExcelView.setCellValue(mRow, mCol++, "Account");
                    }
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                    mExcelView.setCellValue(mRow, mCol++, "Quantity");
                    mExcelView.setColWidth(mCol, 20);
                    // The three money columns (amount less tax, tax and amount including tax)
                    // share the helper's currency format.
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, "Amount less Tax");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, "Tax");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, "Amount including Tax");
                    // The Tax % column shows one decimal place, so a rate of 15 appears as 15.0.
                    mExcelView.setColFormat(mCol, "0.0");
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setCellValue(mRow, mCol++, "Tax %");

                    // mCol is reset so the data rows start at column 1. The heading row stays as
                    // mRow, and each section steps down from it.
                    mCol = 1;
                }
                else
                {
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setRowFontSize(mRow, 8);
                    // The detailed title holds only the month end ID and its month. Unlike the
                    // summarised title, it carries no layout text.
                    mExcelView.setCellValue(mRow, mCol, "Month End " + mMonthEndID.ToString() + " - " + mMonthEndDate.ToString("MMMM yyyy") + " ");
                    mRow++;
                    mExcelView.setRowFontSize(mRow, 8);
                    mExcelView.setRowFontBold(mRow);
                    // Shows the month-end date, not the date the workbook was made, unlike the
                    // summarised heading.
                    mExcelView.setCellValue(mRow, mCol, "Generated on " + mMonthEndDate.ToString("dd/MM/yyyy"));
                    mRow++;
                    if (!(String.IsNullOrEmpty(mDescription)))
                    {
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, mDescription);
                    }
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setColWidth(mCol, 8);
                    // Data rows fill the Folio column with the transaction's ReservationID.
                    mExcelView.setCellValue(mRow, mCol++, "Folio");
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setCellValue(mRow, mCol++, "Invoice #");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "Created");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setCellValue(mRow, mCol++, "Effective Date");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setCellValue(mRow, mCol++, "Bank Date");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setCellValue(mRow, mCol++, "GL Code");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setCellValue(mRow, mCol++, "Product Code");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setCellValue(mRow, mCol++, "Description");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "Guest");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "Group");
                    mExcelView.setColWidth(mCol, 20);
                    mExcelView.setCellValue(mRow, mCol++, "Account");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    // Tax sits in column 12 and Amount in column 13. Detailed totals put their
                    // label in column 11 (Account) and their value in column 13.
                    mExcelView.setCellValue(mRow, mCol++, "Tax");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Amount");
                    mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Created By");
                    mExcelView.setColWidth(mCol, 15);
                    mExcelView.setCellValue(mRow, mCol++, "Edit/Cancel By");
                    mExcelView.setColWidth(mCol, 18);
                    mExcelView.setCellValue(mRow, mCol++, "Edit/Cancel Reason");
                    mExcelView.setColWidth(mCol, 13);
                    mExcelView.setCellValue(mRow, mCol++, "Cancel LinkID");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, "0.0");
                    // Five rate and amount pairs fill columns 18 to 27. Charges and returns fill
                    // only the first pair, while levies, expenses and payments fill all five.
                    mExcelView.setCellValue(mRow, mCol++, "Tax % 1");
                    mExcelView.setColWidth(mCol, 11);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Tax Amount 1");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, "0.0");
                    mExcelView.setCellValue(mRow, mCol++, "Tax % 2");
                    mExcelView.setColWidth(mCol, 11);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Tax Amount 2");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, "0.0");
                    mExcelView.setCellValue(mRow, mCol++, "Tax % 3");
                    mExcelView.setColWidth(mCol, 11);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Tax Amount 3");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, "0.0");
                    mExcelView.setCellValue(mRow, mCol++, "Tax % 4");
                    mExcelView.setColWidth(mCol, 11);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Tax Amount 4");
                    mExcelView.setColWidth(mCol, 10);
                    mExcelView.setColFormat(mCol, "0.0");
                    mExcelView.setCellValue(mRow, mCol++, "Tax % 5");
                    mExcelView.setColWidth(mCol, 11);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow, mCol++, "Tax Amount 5");

                    // Leaves mRow on the detailed heading row. Sections step down from there.
                    mCol = 1;
                }

                //Get data
                bool pInclReversals = true;

                // With saveClosingBalance set, the filter is ignored and every section runs.
                // mTotal must include every posting type before GenerateBalances stores it as the
                // month's movement.
                if (((mMonthEndFilter == MonthEndFilter.All) | (saveClosingBalance == true)))
                {
                    // Each section starts after one blank row. The section methods then add their
                    // own heading row and a total row.
                    mRow++;
                    // Sections are written in this fixed order, each below the previous one.
                    // Reordering these calls changes the sheet order but not mTotal.
                    getCharges(pInclReversals);
                    mRow++;

                    getLevies(pInclReversals);
                    mRow++;

                    getReturns(pInclReversals);
                    mRow++;

                    getExpenses(pInclReversals);
                    mRow++;

                    // Receipts come first and supplier payments second. The two filters split the
                    // payment rows, so a typed payment is listed in only one of the two sections.
                    getPayments(false, pInclReversals);
                    mRow++;

                    getPayments(true, pInclReversals);
                    mRow++;

                    // pInclReversals is true in this method, so this call never runs. Reversed
                    // rows already appear red and negated inside their own sections, and running
                    // this section as well would list them in two places.
                    if (!pInclReversals) getReversals();
                }
                else if (mMonthEndFilter == MonthEndFilter.Charges)
                {
                    mRow++;
                    // A single-section filter runs only that section, so mTotal and the month
                    // total then cover just those postings.
                    getCharges(pInclReversals);
                }
                else if (mMonthEndFilter == MonthEndFilter.Levies)
                {
                    mRow++;
                    getLevies(pInclReversals);
                }
                else if (mMonthEndFilter == MonthEndFilter.Expenses)
                {
                    mRow++;
                    getExpenses(pInclReversals);
                }
                else if (mMonthEndFilter == MonthEndFilter.Payments)
                {
                    mRow++;
                    // The payments filter runs both halves of the split, each with its own heading
                    // and total row.
                    getPayments(false, pInclReversals);
                    mRow++;
                    getPayments(true, pInclReversals);
                }
                else if (mMonthEndFilter == MonthEndFilter.Reversals)
                {
                    mRow++;
                    // This is the only path that writes the separate reversals section. It covers
                    // every posting kind in one list with the figures negated.
                    getReversals();
                }


                //Show totals except for these venues
                if ((SdlCache.ActiveVenueID != 16981) && (SdlCache.ActiveVenueID != 16218) && (SdlCache.ActiveVenueID != 16082) && (SdlCache.ActiveVenueID != 17829))
                {
                    // Three increments leave two blank rows between the last section total and the
                    // month total.
                    mRow++;
                    mRow++;
                    mRow++;
                    mExcelView.setRowFontBold(mRow);
                    if (mSummarised)
                    {
                        if (mGroupAccounts == true)
                        {
                            // Same columns as the section totals, so the month total lines up with
                            // them.
                            mExcelView.setCellValue(mRow, 7, "Month End Total");
                            mExcelView.setCellValue(mRow, 8, mTotal);
                        }
                        else
                        {
                            mExcelView.setCellValue(mRow, 6, "Month End Total");
                            mExcelView.setCellValue(mRow, 7, mTotal);
                        }
                    }
                    else
                    {
                        // The detailed month total uses column 11 for the label and column 13
                        // (Amount) for the value, matching every detailed section total.
                        mExcelView.setCellValue(mRow, 11, "Month End Total");
                        mExcelView.setCellValue(mRow, 13, mTotal);
                    }
                }

                //Show Excel
                mExcelView.setPageOrientation(true);
                mExcelView.showExcel();
                // Runs after showExcel, so the workbook is already open when the balances are
                // written. mTotal is passed as the movement (pIsOpenBalance false), so the opening
                // balance comes from the previous month end.
                if (saveClosingBalance) GenerateBalances(mMonthEndID, mTotal, false);

            }
            catch (Exception Ex)
            {
                // Any failure from a section or from the workbook is wrapped with the report
                // message. A section failure therefore carries two levels of inner exception.
                throw new Exception("Could not run posting report", Ex);
            }
        }

        /// <summary>
        /// Zero or negative IDs show as an empty cell, which covers the -1 returned for a missing
        /// invoice.
        /// </summary>
        private string getInvoiceNumber(int invoiceID)
        {
            if (invoiceID <= 0) return "";
            return invoiceID.ToString();
        }

        /// <summary>
        /// Sales section: product charges that are not returned, plus, when pInclReversals is set,
        /// product rows reversed against this recon. Reversed rows are red, with their figures
        /// negated, so they reduce the section total.
        /// </summary>
        private void getCharges(bool pInclReversals = false)
        {
            // Both amount variables are overwritten on each row before they are used. Only
            // mSectionTotal carries over from one row to the next.
            decimal mAmount = 0;
            decimal mTax = 0;
            decimal mAmountExclTax = 0;
            decimal mSectionTotal = 0;

            try
            {
                string mySQL;

                //Select
                if (mSummarised)
                {
                    // COUNT gives the number of transactions with a quantity in each group, not
                    // the summed quantity.
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "SUM((SdTransactions.Tax1))," +
                        "SUM(SdTransactions.Amount),Tax1Perc";
                    // Summarised column indices: 0 GL code, 1 count, 2 summed Tax1, 3 summed
                    // Amount, 4 Tax1Perc. Then comes the account name when grouped, then
                    // GLAccountDescription, then IsReversal.
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";

                    // IsReversal is 1 when the row was reversed against this recon, so the group
                    // can be shown negated. It is read at index grpCol+1, straight after
                    // GLAccountDescription.
                    mySQL += ",SdlGLCodes.GLAccountDescription,(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal";
                    //From join
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.ProductID=SdlGLCodes.ProductID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.ProductID=SdTransactions.ProductID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";
                    // Both halves carry the not-returned test, so returned charges stay out of
                    // Sales whether or not they were reversed. getReturns lists them instead.
                    if (pInclReversals)
                    {
                        // Removing WHERE lets the charges filter be wrapped in brackets and joined
                        // by OR with the reversal filter. It relies on the filter text having
                        // WHERE only as its leading keyword, since every occurrence is removed.
                        string mySQL2 = "(" + DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)) )";
                        // ProductID IS NOT NULL keeps reversed levies, expenses and payments out
                        // of this section; their own sections pick them up.
                        string mySQL3 = "(SdTransactions.ProductID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)) )";
                        // The resulting clause has the shape WHERE ((charges filter AND not
                        // returned) OR (product set AND reversal filter AND not returned)).
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        // With no reversal OR group, the charges filter text supplies the WHERE
                        // itself.
                        mySQL += DBServer.GetChargesSQL(mExport) + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
                    }

                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    // Grouping by rate keeps transactions with different Tax1Perc apart, so each
                    // summarised row shows one rate.
                    mySQL += ",Tax1Perc";
                    // Grouping by Reversed_MonthEndID keeps reversed rows out of the groups of
                    // normal rows, so each group is either all reversal or none.
                    mySQL += ", SdTransactions.Reversed_MonthEndID";
                    // With Account grouping, each GL code and rate is split further per account.
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    // Ordering by GL code keeps each code's groups together, so a reversed group
                    // sits next to the normal group of the same code.
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    // Detailed column indices used below: 0 invoice, 1 created, 2 effective, 3
                    // product, 4 comments, 5 reservation, 6 guest, 7 group, 8 account, 9 Tax1, 10
                    // Amount, 11 user, 12 edit user, 13 reason, 14 cancel link, 15 GL code, 16
                    // Tax1Perc, 17 Tax1, 18 IsReversal. Adding a selected column shifts every
                    // index after it.
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description)" +
                        " FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1),  " +
                        " SdTransactions.Amount, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID,(SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.ProductID = SdTransactions.ProductID) AS GLAccount," +
                        "SdTransactions.Tax1Perc,SdTransactions.Tax1" +
                        ",(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal" +
                        " FROM SdTransactions";


                    if (pInclReversals)
                    {
                        // Same WHERE clause as the summarised branch. Only the selected columns
                        // and the ordering differ.
                        string mySQL2 = "(" + DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)) )";
                        string mySQL3 = "(SdTransactions.ProductID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME)) )";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        mySQL += DBServer.GetChargesSQL(mExport) + " AND (SdTransactions.ReturnedDate IS NULL OR SdTransactions.ReturnedDate <= CAST('1753-1-1' AS DATETIME))";
                    }

                    // Detailed rows come out ordered by ProductID, with no GL grouping.
                    mySQL += " ORDER BY SdTransactions.ProductID";
                }

                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                // The section heading goes on the row after the blank row RunReport left before
                // the call.
                mRow++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Sales (Charges)");
                // GLAccountDescription sits at 5, or at 6 when the account-name subquery is added
                // at index 5, and IsReversal follows it.
                int grpCol = mGroupAccounts ? 6 : 5;
                // For an empty result no data rows are written, and only the heading and a total
                // of 0 appear.
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;
                    if (mSummarised)
                    {
                        // Index 2 is the summed tax and index 3 the summed amount. The difference
                        // is the amount less tax, and the three cells are written in heading
                        // order: less tax, tax, including tax. Example: tax 15, amount 115 gives
                        // 100, 15, 115.
                        mAmount = SQLGetDecimal(mDataRow[2]);
                        mTax = SQLGetDecimal(mDataRow[3]);
                        mAmountExclTax = mTax - mAmount;
                        // Reversed groups are shown negated and red, so the section total goes
                        // down by their amount.
                        if (SQLGetBoolean(mDataRow[grpCol + 1]))
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                            mAmountExclTax = mAmountExclTax * -1;
                        }
                        // mPeriod is the same for every row of the report. It depends only on the
                        // month-end date and the venue's YearEnd.
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        // An empty GL code or description means the transaction matched no GL row
                        // and is labelled "Unspecified".
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // A row with no account is labelled "Guest".
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, (SQLGetString(mDataRow[5]) == "" ? "Guest" : SQLGetString(mDataRow[5]).Trim()));

                        // The COUNT column is converted directly with Convert.ToInt32, so it is
                        // written as a whole number.
                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, mAmountExclTax);
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        // The section total adds the amount including tax, the same column the
                        // total is written under.
                        mSectionTotal = mSectionTotal + mTax;

                        // Tax1Perc is a grouping column, so every transaction in the group shares
                        // the rate written here.
                        double mTax1Perc = SQLGetDouble(mDataRow[4]);
                        mExcelView.setCellValue(mRow, mCol++, mTax1Perc);

                    }
                    else
                    {
                        // Index 9 is Tax1 and index 10 is Amount. They go into the Tax and Amount
                        // columns in that order, and the total adds the amount.
                        mAmount = SQLGetDecimal(mDataRow[9]);
                        mTax = SQLGetDecimal(mDataRow[10]);

                        bool isReversal = SQLGetBoolean(mDataRow[18]);

                        if (isReversal)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                        }

                        // The Folio cell holds the ReservationID. The -1 check leaves the cell
                        // blank for that value.
                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[5]) != -1 ? SQLGetId(mDataRow[5]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        // Created shows the full date and time, while Effective shows only the
                        // short date.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        // Skips the Bank Date column, which only payments fill.
                        mCol++;
                        // The GL code comes from a TOP 1 subquery on the product, so a product
                        // with several GL rows shows only one code.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[15]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[4]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[8]).Trim());
                        // The Tax cell gets index 9 (Tax1) and the Amount cell gets index 10, both
                        // negated for reversals.
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[14]) != -1 ? SQLGetId(mDataRow[14]).ToString() : "");
                        // Reversal rows leave the tax breakdown cells empty.
                        if (!isReversal)
                        {
                            // Index 16 is the rate and index 17 the Tax1 amount. They fill the
                            // first Tax % and Tax Amount columns, and the other four pairs stay
                            // empty.
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[16]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[17]));
                        }
                        // Rows linked to a cancelled transaction are also shown red, even if they
                        // are not reversals, but their sign is not changed.
                        if (SQLGetId(mDataRow[14]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);
                        mSectionTotal += mTax;
                    }
                }
                // The section total row is written even when there are no rows, so an empty
                // section shows 0.
                mRow++;
                mExcelView.setRowFontBold(mRow);
                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Sales (Charges)");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Sales (Charges)");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Sales (Charges)");
                    // Detailed section totals use the same columns as the month total: label in
                    // column 11, value in column 13.
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // The section total feeds the month total that RunReport shows and may save as the
                // movement.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                // Every section method uses this message. The inner exception tells the sections
                // apart.
                throw new Exception("Could not get transactions", Ex);
            }
        }

        /// <summary>
        /// Levies section: levy postings plus, with pInclReversals, levy rows reversed against this
        /// recon. It follows the same sign and colour rules as the charges section.
        /// </summary>
        private void getLevies(bool pInclReversals = false)
        {
            decimal mAmount = 0;
            decimal mTax = 0;
            decimal mSectionTotal = 0;

            try
            {
                string mySQL;

                //Select
                if (mSummarised)
                {
                    // Summarised indices: 0 GL code, 1 count, 2 summed Tax1, 3 summed Amount, 4 to
                    // 8 the five rates. Then comes the account name at 9 when grouped, then
                    // GLAccountDescription, then IsReversal.
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "SUM((SdTransactions.Tax1))," +
                        "SUM(SdTransactions.Amount)";
                    // All five tax rates are selected and grouped, so the rate shown can fall back
                    // to the first one that is set.
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";

                    mySQL += ",SdlGLCodes.GLAccountDescription,(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal";
                    //From join
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.LevyID=SdlGLCodes.LevyID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.LevyID=SdTransactions.LevyID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";

                    if (pInclReversals)
                    {
                        // No returned-date split here; levies have no returns section.
                        string mySQL2 = "(" + DBServer.GetLeviesSQL(mExport).Replace("WHERE", "") + ")";
                        // LevyID IS NOT NULL keeps reversed products, expenses and payments out of
                        // the levies section.
                        string mySQL3 = "(SdTransactions.LevyID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        // With no OR group, the levies fragment supplies the WHERE clause itself.
                        mySQL += DBServer.GetLeviesSQL(mExport);
                    }
                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    // Grouping by all five rates splits a group whenever any one of the rates
                    // differs between transactions.
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    mySQL += ", SdTransactions.Reversed_MonthEndID";
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    // Detailed indices: 0-14 as for charges, 15 GL code, 16-25 the five rate/tax
                    // pairs, 26 IsReversal.
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1),  " +
                        " SdTransactions.Amount, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID,(SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.LevyID = SdTransactions.LevyID) AS GLAccount," +
                        "SdTransactions.Tax1Perc,SdTransactions.Tax1,SdTransactions.Tax2Perc,SdTransactions.Tax2,SdTransactions.Tax3Perc,SdTransactions.Tax3,"+
                        "SdTransactions.Tax4Perc,SdTransactions.Tax4,SdTransactions.Tax5Perc,SdTransactions.Tax5" +
                        ",(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal" +
                        " FROM SdTransactions";
                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetLeviesSQL(mExport).Replace("WHERE", "") + ")";
                        string mySQL3 = "(SdTransactions.LevyID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        mySQL += DBServer.GetLeviesSQL(mExport);
                    }
                    // Detailed rows come out ordered by LevyID.
                    mySQL += " ORDER BY SdTransactions.LevyID";
                }

                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                mRow++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Levies");
                // The five rate columns push GLAccountDescription to 9, or to 10 when the account
                // name sits at 9.
                int grpCol = mGroupAccounts ? 10 : 9;
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;

                    if (mSummarised)
                    {
                        // Index 2 sums Tax1 only. The Tax2 to Tax5 amounts are not summed in this
                        // query.
                        mAmount = SQLGetDecimal(mDataRow[2]);
                        mTax = SQLGetDecimal(mDataRow[3]);
                        // Amount less tax is index 3 minus index 2. Example: 230 and 30 give 200.
                        var amountExclTax = mTax - mAmount;
                        if (SQLGetBoolean(mDataRow[grpCol + 1]))
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                            amountExclTax = amountExclTax * -1;
                        }
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // The account name is at index 9, after the five rate columns.
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, (SQLGetString(mDataRow[9]) == "" ? "Guest" : SQLGetString(mDataRow[9]).Trim()));

                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, (amountExclTax));
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        // The section total adds the amount including tax, the value written in
                        // the column the total sits under.
                        mSectionTotal = mSectionTotal + mTax;

                        //Only 1 tax type - pick first available
                        double mTaxPerc = SQLGetDouble(mDataRow[4]);
                        // Example: rates 0, 0 and 14 give 14. If all five are zero or less, the
                        // value of the last one read (Tax5Perc) is written.
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[5]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[6]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[7]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[8]);
                        mExcelView.setCellValue(mRow, mCol++, mTaxPerc);
                    }
                    else
                    {
                        // IsReversal is at index 26, after the GL code and the five rate and
                        // amount pairs.
                        bool isReversal = SQLGetBoolean(mDataRow[26]);
                        if (isReversal)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                        }
                        // The sign is flipped inline instead of in a block, to the same effect as
                        // in the charges section.
                        decimal amount = SQLGetDecimal(mDataRow[9]) * (isReversal ? -1 : 1);
                        decimal tax = SQLGetDecimal(mDataRow[10]) * (isReversal ? -1 : 1);

                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[5]) != -1 ? SQLGetId(mDataRow[5]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        mCol++;
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[15]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[4]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, amount);
                        mExcelView.setCellValue(mRow, mCol++, tax);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[14]) != -1 ? SQLGetId(mDataRow[14]).ToString() : "");

                        if (!isReversal)
                        {
                            // Indices 16 to 25 alternate rate and amount, filling columns 18 to 27
                            // in pairs.
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[16]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[17]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[18]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[19]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[20]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[21]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[22]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[23]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[24]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[25]));
                        }

                        // A positive cancel link colours the row red without changing its sign, so
                        // it still counts in the total as shown.
                        if (SQLGetId(mDataRow[14]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);

                        mSectionTotal += tax;
                    }
                }
                mRow++;
                mExcelView.setRowFontBold(mRow);
                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Levies");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Levies");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Levies");
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // Levies are added to the month total after Sales.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get transactions", Ex);
            }
        }

        /// <summary>
        /// Returns section: product charges with a real ReturnedDate, after 1753-01-01. It is the
        /// exact complement of the Sales filter, so no charge appears in both.
        /// </summary>
        private void getReturns(bool pInclReversals = false)
        {
            decimal mAmount = 0;
            decimal mTax = 0;
            decimal mAmountExclTax = 0;
            decimal mSectionTotal = 0;
            try
            {
                string mySQL;
                //Select
                if (mSummarised)
                {
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "SUM((SdTransactions.Tax1))," +
                        "SUM(SdTransactions.Amount)";
                    mySQL += ",Tax1Perc";
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";

                    mySQL += ",SdlGLCodes.GLAccountDescription,(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal";
                    //From join
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.ProductID=SdlGLCodes.ProductID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.ProductID=SdTransactions.ProductID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";
                    if (pInclReversals)
                    {
                        // Both halves carry the returned test, so a reversed charge with a
                        // returned date after the cutoff is listed here rather than under Sales.
                        string mySQL2 = "(" + DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)) )";
                        string mySQL3 = "(SdTransactions.ProductID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)) )";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        // Without reversals, the charges fragment supplies the WHERE clause, and
                        // the returned test follows it with AND.
                        mySQL += DBServer.GetChargesSQL(mExport) + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME))";
                    }
                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    mySQL += ",Tax1Perc";
                    mySQL += ", SdTransactions.Reversed_MonthEndID";
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    // Grouping and ordering match the Sales section, so returns line up by the
                    // same GL codes and rates.
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description)" +
                        " FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1),  " +
                        " SdTransactions.Amount, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID,(SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.ProductID = SdTransactions.ProductID) AS GLAccount," +
                        "SdTransactions.Tax1Perc,SdTransactions.Tax1" +
                        ",(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal" +
                        " FROM SdTransactions";
                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetChargesSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)) )";
                        string mySQL3 = "(SdTransactions.ProductID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME)) )";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        mySQL += DBServer.GetChargesSQL(mExport) + " AND (SdTransactions.ReturnedDate IS NOT NULL AND SdTransactions.ReturnedDate > CAST('1753-1-1' AS DATETIME))";
                    }
                    mySQL += " ORDER BY SdTransactions.ProductID";
                }

                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));

                mRow++;

                mExcelView.setRowFontBold(mRow);
                // The heading goes on the row after the blank row RunReport left.
                mExcelView.setCellValue(mRow, 1, "Returns (Charges)");
                // Same positions as the charges query, since only Tax1Perc is selected.
                int grpCol = mGroupAccounts ? 6 : 5;
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;
                    if (mSummarised)
                    {
                        mAmount = SQLGetDecimal(mDataRow[2]);
                        mTax = SQLGetDecimal(mDataRow[3]);
                        // Index 3 minus index 2 gives the amount less tax, with the same sign
                        // handling as Sales.
                        mAmountExclTax = mTax - mAmount;
                        if (SQLGetBoolean(mDataRow[grpCol + 1]))
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                            mAmountExclTax = mAmountExclTax * -1;
                        }
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // The account name is at index 5, as in the charges query.
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[5]) == "" ? "Guest" : SQLGetString(mDataRow[5]).Trim());

                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, mAmountExclTax);
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mSectionTotal = mSectionTotal + mTax;

                        double mTax1Perc = SQLGetDouble(mDataRow[4]);
                        mExcelView.setCellValue(mRow, mCol++, mTax1Perc);
                    }
                    else
                    {
                        mAmount = SQLGetDecimal(mDataRow[9]);
                        mTax = SQLGetDecimal(mDataRow[10]);

                        // IsReversal is at index 18, because the detailed select list matches the
                        // charges one.
                        bool isReversal = SQLGetBoolean(mDataRow[18]);

                        if (isReversal)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                        }

                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[5]) != -1 ? SQLGetId(mDataRow[5]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        mCol++;
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[15]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[4]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[14]) != -1 ? SQLGetId(mDataRow[14]).ToString() : "");

                        if (!isReversal)
                        {
                            // Only the first rate and amount pair is filled, from indices 16 and
                            // 17.
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[16]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[17]));
                        }

                        if (SQLGetId(mDataRow[14]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);

                        mSectionTotal += mTax;
                    }
                }
                mRow++;
                mExcelView.setRowFontBold(mRow);
                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Returns (Charges)");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Returns (Charges)");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Returns (Charges)");
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // Returns are added to the month total after levies.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get transactions", Ex);
            }
        }

        /// <summary>
        /// Cost of Sales section: expense postings plus, with pInclReversals, expense rows reversed
        /// against this recon.
        /// </summary>
        private void getExpenses(bool pInclReversals = false)
        {
            decimal mAmount = 0;
            decimal mTax = 0;
            decimal mSectionTotal = 0;

            try
            {
                string mySQL;

                //Select
                if (mSummarised)
                {
                    // Same column layout as the levies query: count, summed Tax1, summed Amount,
                    // five rates, optional account name, description and IsReversal.
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "SUM((SdTransactions.Tax1))," +
                        "SUM(SdTransactions.Amount)";
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";

                    mySQL += ",SdlGLCodes.GLAccountDescription,(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal";
                    //From join
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.ExpenseTypeID=SdlGLCodes.ExpenseTypeID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";
                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetExpensesSQL(mExport).Replace("WHERE", "") + ")";
                        // ExpenseTypeID IS NOT NULL keeps reversed products, levies and payments
                        // out of the expenses section.
                        string mySQL3 = "(SdTransactions.ExpenseTypeID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        // With no OR group, the expenses fragment supplies the WHERE clause
                        // itself.
                        mySQL += DBServer.GetExpensesSQL(mExport);
                    }
                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    mySQL += ", SdTransactions.Reversed_MonthEndID";
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1),  " +
                        " SdTransactions.Amount, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID,(SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.ExpenseTypeID = SdTransactions.ExpenseTypeID) AS GLAccount" +
                        ",SdTransactions.Tax1Perc,SdTransactions.Tax1,SdTransactions.Tax2Perc,SdTransactions.Tax2,SdTransactions.Tax3Perc,SdTransactions.Tax3,SdTransactions.Tax4Perc,SdTransactions.Tax4,SdTransactions.Tax5Perc,SdTransactions.Tax5"+
                        ",(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal" +
                        " FROM SdTransactions";
                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetExpensesSQL(mExport).Replace("WHERE", "") + ")";
                        string mySQL3 = "(SdTransactions.ExpenseTypeID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                    }
                    else
                    {
                        mySQL += DBServer.GetExpensesSQL(mExport);
                    }
                    // Detailed rows come out ordered by ExpenseTypeID.
                    mySQL += " ORDER BY SdTransactions.ExpenseTypeID";
                }
                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));

                mRow++;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1, "Cost of Sales (Expenses)");
                // Same positions as the levies query: five rate columns, then the account name
                // when grouped, then the description.
                int grpCol = mGroupAccounts ? 10 : 9;
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;
                    if (mSummarised)
                    {
                        mAmount = SQLGetDecimal(mDataRow[2]);
                        mTax = SQLGetDecimal(mDataRow[3]);
                        var amountExclTax = mTax - mAmount;
                        if (SQLGetBoolean(mDataRow[grpCol + 1]))
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                            amountExclTax = amountExclTax * -1;
                        }
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // The account name is at index 9, after the five rates.
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, (SQLGetString(mDataRow[9]) == "" ? "Guest" : SQLGetString(mDataRow[9]).Trim()));

                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, amountExclTax);
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mSectionTotal = mSectionTotal + mTax;

                        //Only 1 tax type - pick first available
                        double mTaxPerc = SQLGetDouble(mDataRow[4]);
                        // Same first-set-rate fallback as levies. Rates 0 and 15 give 15.
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[5]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[6]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[7]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[8]);
                        mExcelView.setCellValue(mRow, mCol++, mTaxPerc);
                    }
                    else
                    {
                        mAmount = SQLGetDecimal(mDataRow[9]);
                        mTax = SQLGetDecimal(mDataRow[10]);

                        // IsReversal is at index 26, after the five rate and amount pairs.
                        bool isReversal = SQLGetBoolean(mDataRow[26]);

                        if (isReversal)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                        }

                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[5]) != -1 ? SQLGetId(mDataRow[5]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        mCol++;
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[15]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[4]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[14]) != -1 ? SQLGetId(mDataRow[14]).ToString() : "");
                        if (!isReversal)
                        {
                            // Indices 16 to 25 fill the five rate and amount pairs in columns 18
                            // to 27.
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[16]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[17]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[18]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[19]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[20]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[21]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[22]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[23]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[24]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[25]));
                        }
                       
                        if (SQLGetId(mDataRow[14]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);

                        mSectionTotal += mTax;
                    }
                }

                mRow++;
                mExcelView.setRowFontBold(mRow);
                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Cost of Sales (Expenses)");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Cost of Sales (Expenses)");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Cost of Sales (Expenses)");
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // Expenses are added to the month total after returns.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get transactions", Ex);
            }
        }

        /// <summary>
        /// Called twice: once for receipts (false) and once for supplier payments (true). The two
        /// filters split the payment rows between them, so each payment is counted once.
        /// </summary>
        private void getPayments(bool pIsSupplierPayment = false, bool pInclReversals = false)
        {
            decimal mAmount = 0;
            decimal mTax = 0;
            decimal mAmountExclTax = 0;
            decimal mSectionTotal = 0;
            try
            {
                string mySQL;

                //Select
                if (mSummarised)
                {
                    // Same column layout as levies and expenses, with the GL join made on
                    // PaymentTypeID.
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "SUM((SdTransactions.Tax1))," +
                        "SUM(SdTransactions.Amount)";
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";

                    mySQL += ",SdlGLCodes.GLAccountDescription,(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal";
                    //From join
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.PaymentTypeID=SdlGLCodes.PaymentTypeID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";

                    // The split condition starts with AND, so it has to follow a complete WHERE
                    // clause.
                    string mySQL4;
                    if (pIsSupplierPayment == false)
                    {
                        // Receipts are every payment type except SupplierPaymentTypeID, plus
                        // supplier-type payments that are linked to an invoice.
                        mySQL4 = " AND  ((SdTransactions.PaymentTypeID <> " + SupplierPaymentTypeID.ToString() + ") OR ((SdTransactions.PaymentTypeID = " + SupplierPaymentTypeID.ToString() + ") AND ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions.TransactionID) IS NOT NULL)))";
                    }
                    else
                    {
                        // Supplier payments are only SupplierPaymentTypeID rows with no invoice
                        // link, which is exactly what the receipts filter leaves out.
                        mySQL4 = " AND  ((SdTransactions.PaymentTypeID = " + SupplierPaymentTypeID.ToString() + ") AND ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions.TransactionID) IS NULL))";
                    }
                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetPaymentsSQL(mExport).Replace("WHERE", "") + ")";
                        // PaymentTypeID IS NOT NULL keeps reversed products, levies and expenses
                        // out of both payment sections.
                        string mySQL3 = "(SdTransactions.PaymentTypeID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                        // Added after the closing bracket of the OR group, so the supplier split
                        // applies to both normal and reversed payments.
                        mySQL += " " + mySQL4;
                    }
                    else
                    {
                        // Without reversals, the split is appended straight after the payments
                        // fragment's own WHERE clause.
                        mySQL += DBServer.GetPaymentsSQL(mExport) + mySQL4;
                    }
                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    mySQL += ",Tax1Perc,Tax2Perc,Tax3Perc,Tax4Perc,Tax5Perc";
                    mySQL += ", SdTransactions.Reversed_MonthEndID";
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    // The supplier split only filters rows, so grouping and ordering are the same
                    // for both calls.
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    // Detailed indices: 0-14 as for charges, 15 BankDate, 16 GL code, 17-26 the
                    // five rate/tax pairs, 27 IsReversal. BankDate is why every later index is one
                    // higher than in the other sections.
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1),  " +
                        " SdTransactions.Amount, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID, SdTransactions.BankDate" +
                        ",(SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes WHERE SdlGLCodes.PaymentTypeID = SdTransactions.PaymentTypeID) AS GLAccount" +
                        ",SdTransactions.Tax1Perc,SdTransactions.Tax1,SdTransactions.Tax2Perc,SdTransactions.Tax2,SdTransactions.Tax3Perc,SdTransactions.Tax3,SdTransactions.Tax4Perc,SdTransactions.Tax4,SdTransactions.Tax5Perc,SdTransactions.Tax5"+
                        ",(CASE WHEN SdTransactions.Reversed_MonthEndID=" + mExport.RecondID.ToString() + " THEN (SELECT 1) ELSE (SELECT 0) END) AS IsReversal" +
                        " FROM SdTransactions";

                    // Same split as in the summarised branch, with the two if-branches written in
                    // the opposite order.
                    string mySQL4 = "";
                    if (pIsSupplierPayment == true)
                    {
                        mySQL4 = " AND  ((SdTransactions.PaymentTypeID = " + SupplierPaymentTypeID.ToString() + ") AND" +
                            " ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions.TransactionID) IS NULL))";
                    }
                    else
                    {
                        mySQL4 = " AND  ((SdTransactions.PaymentTypeID <> " + SupplierPaymentTypeID.ToString() + ") OR" +
                            " ((SdTransactions.PaymentTypeID = " + SupplierPaymentTypeID.ToString() + ") AND" +
                            " ((SELECT TOP 1 X.InvoiceID FROM SxInvoiceTransaction X WHERE X.TransactionID = SdTransactions.TransactionID) IS NOT NULL)))";
                    }

                    if (pInclReversals)
                    {
                        string mySQL2 = "(" + DBServer.GetPaymentsSQL(mExport).Replace("WHERE", "") + ")";
                        string mySQL3 = "(SdTransactions.PaymentTypeID IS NOT NULL AND " + DBServer.GetReversalsSQL(mExport).Replace("WHERE", "") + ")";
                        mySQL += " WHERE (" + mySQL2 + " OR " + mySQL3 + ")";
                        // As in the summarised branch, the split follows the bracketed OR group,
                        // so it applies to reversed rows as well.
                        mySQL += " " + mySQL4;
                    }
                    else
                    {
                        mySQL += DBServer.GetPaymentsSQL(mExport) + mySQL4;
                    }
                    // Detailed rows come out ordered by PaymentTypeID.
                    mySQL += " ORDER BY SdTransactions.PaymentTypeID";
                }

                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet1(mySQL));
                mRow++;

                mExcelView.setRowFontBold(mRow);
                // The heading tells the two calls apart; both end with the same "Total Payments"
                // label.
                mExcelView.setCellValue(mRow, 1, pIsSupplierPayment ? "Payments (Suppliers)" : "Payments (Receipts)");
                // Same summarised positions as levies, because the payments select list has the
                // same shape.
                int grpCol = mGroupAccounts ? 10 : 9;
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;
                    if (mSummarised)
                    {
                        mAmount = SQLGetDecimal(mDataRow[2]);
                        mTax = SQLGetDecimal(mDataRow[3]);
                        mAmountExclTax = mTax - mAmount;
                        if (SQLGetBoolean(mDataRow[grpCol + 1]))
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                            mAmount = mAmount * -1;
                            mTax = mTax * -1;
                            mAmountExclTax = mAmountExclTax * -1;
                        }
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // The account name is at index 9, as for levies and expenses.
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[9]) == "" ? "Guest" : SQLGetString(mDataRow[9]).Trim());

                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        mExcelView.setCellValue(mRow, mCol++, mAmountExclTax);
                        mExcelView.setCellValue(mRow, mCol++, mAmount);
                        mExcelView.setCellValue(mRow, mCol++, mTax);
                        mSectionTotal = mSectionTotal + mTax;

                        //Only 1 tax type - pick first available
                        double mTaxPerc = SQLGetDouble(mDataRow[4]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[5]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[6]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[7]);
                        if (mTaxPerc <= 0) mTaxPerc = SQLGetDouble(mDataRow[8]);
                        mExcelView.setCellValue(mRow, mCol++, mTaxPerc);
                    }
                    else
                    {
                        // IsReversal is at index 27, one later than in levies and expenses because
                        // of the BankDate column.
                        bool isReversal = SQLGetBoolean(mDataRow[27]);

                        if (isReversal)
                        {
                            mExcelView.setRowFontColor(mRow, Color.Red);
                        }
                        // Index 9 (Tax1) and index 10 (Amount) are read and negated inline for
                        // reversals.
                        decimal amount = SQLGetDecimal(mDataRow[9])*(isReversal ? -1 : 1);
                        decimal tax = SQLGetDecimal(mDataRow[10])* (isReversal ? -1 : 1);

                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[5]) != -1 ? SQLGetId(mDataRow[5]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        // Only payments fill the Bank Date column; the other sections skip it.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[15]).ToShortDateString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[16]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[3]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[4]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[6]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[8]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, amount);
                        mExcelView.setCellValue(mRow, mCol++, tax);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[14]) != -1 ? SQLGetId(mDataRow[14]).ToString() : "");
                        if (!isReversal)
                        {
                            // The rate and amount pairs are read from indices 17 to 26.
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[17]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[18]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[19]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[20]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[21]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[22]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[23]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[24]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDouble(mDataRow[25]));
                            mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[26]));
                        }

                        // A positive cancel link colours the row red without changing its sign.
                        if (SQLGetId(mDataRow[14]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);

                        mSectionTotal += tax;

                    }
                }
                mRow++;
                mExcelView.setRowFontBold(mRow);

                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Payments");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Payments");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Payments");
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // Each of the two calls adds its own total, so receipts and supplier payments both
                // reach mTotal.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get transactions", Ex);
            }
        }

        /// <summary>
        /// Separate section for postings reversed against this recon, across products, levies,
        /// expenses and payments. The SQL negates the figures, so no IsReversal flag is needed and
        /// the section total reduces the month total.
        /// </summary>
        private void getReversals()
        {
            decimal mSectionTotal = 0;
            try
            {
                string mySQL;
                if (mSummarised)
                {
                    // The figures are negated in SQL. Summarised indices: 0 GL code, 1 count, 2
                    // negated Tax1, 3 negated Amount, 4 Tax1Perc. Then comes the account name when
                    // grouped, then GLAccountDescription.
                    mySQL = "SELECT GLAccount,COUNT(SdTransactions.Quantity)," +
                        "(SUM(SdTransactions.Tax1) * -1)," +
                        "(SUM(SdTransactions.Amount) * -1)";
                    mySQL += ",Tax1Perc";
                    if (mGroupAccounts == true) mySQL += ",(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                        " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL)";
                    mySQL += ",SdlGLCodes.GLAccountDescription";
                    // One join covers all four posting kinds. Each kind uses the same POSRevenueID
                    // rule as its own section.
                    mySQL += " FROM SdTransactions FULL OUTER JOIN SdlGLCodes ON " +
                        "((SdTransactions.ProductID=SdlGLCodes.ProductID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.ProductID=SdTransactions.ProductID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL)" +
                        " OR (SdTransactions.LevyID = SdlGLCodes.LevyID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.LevyID=SdTransactions.LevyID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL)" +
                        " OR (SdTransactions.ExpenseTypeID = SdlGLCodes.ExpenseTypeID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL)" +
                         " OR (SdTransactions.PaymentTypeID = SdlGLCodes.PaymentTypeID AND SdlGLCodes.PosRevenueID = SdTransactions.POSRevenueID AND SdlGLCodes.PosRevenueID IS NOT NULL AND SdTransactions.POSRevenueID IS NOT NULL) OR " +
                        " (SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID  AND SdlGLCodes.PosRevenueID IS NULL AND SdTransactions.POSRevenueID IS NULL))";
                    // With no OR group here, the reversal filter text supplies the WHERE.
                    mySQL += DBServer.GetReversalsSQL(mExport);
                    //Order by
                    mySQL += " GROUP BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                    // There is no Reversed_MonthEndID grouping here, since every row that passes
                    // the reversal filter belongs to this section.
                    mySQL += ",Tax1Perc";
                    if (mGroupAccounts == true) mySQL += ",SdTransactions.AccountID";
                    // Rows are ordered by GL code and description, as in the other summarised
                    // sections.
                    mySQL += " ORDER BY SdlGLCodes.GLAccount,SdlGLCodes.GLAccountDescription";
                }
                else
                {
                    // Detailed indices: 0 invoice, 1 created, 2 effective, 3 product, 4 levy, 5
                    // payment, 6 expense, 7 comments, 8 reservation, 9 guest, 10 group, 11
                    // account, 12 negated tax, 13 negated amount, 14 user, 15 edit user, 16
                    // reason, 17 cancel link.
                    mySQL = "SELECT " +
                        " (SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices INNER JOIN SxInvoiceTransaction ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                        " WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                        " SdTransactions.DateCreated, " +
                        " SdTransactions.DateEffective, " +
                        " (SELECT (SdlProducts.Name + ' ' + SdlProducts.Description) FROM SdlProducts WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product, " +
                        " (SELECT SdlLevies.Name FROM SdlLevies WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy," +
                        " (SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment," +
                        " (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense," +
                        " SdTransactions.Comments, " +
                        " SdTransactions.ReservationID, " +
                        " (SELECT (ISNULL(con.Lastname, '') + ' ' + ISNULL(con.Firstname, '')) " +
                        " FROM " + SdlCache.GetSharedTableName("SdContacts") + " AS con WHERE con.ContactID=SdTransactions.ContactID AND SdTransactions.ContactID IS NOT NULL) AS Guest, " +
                        " (SELECT GroupName FROM SdReservations WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp, " +
                        " (SELECT acc.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " AS acc WHERE acc.AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, " +
                        " (SdTransactions.Tax1 * -1),  " +
                        " (SdTransactions.Amount * -1), " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, " +
                        " (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID = SdTransactions.Change_UserID " +
                        " AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, " +
                        " SdTransactions.ChangeReason, " +
                        " SdTransactions.Cancel_TransactionID " +
                        " FROM SdTransactions" +
                        DBServer.GetReversalsSQL(mExport) +
                        " ORDER BY SdTransactions.ProductID,SdTransactions.LevyID,SdTransactions.PaymentTypeID,SdTransactions.ExpenseTypeID";
                }

                // The reversal filter is run through GetDataSet2 with @DateChanged bound to this
                // report's month-end date.
                var mParams = new List<DBParam>();
                DBParam mParam = new DBParam();
                mParam.Name = "@DateChanged";
                mParam.DBType = DbType.DateTime;
                mParam.Value = mMonthEndDate;
                mParams.Add(mParam);
                // Both layouts embed the reversal fragment, so both go through the parameterised
                // GetDataSet2.
                DataTable mTable = SdlDB.GetDataSetTable(DBServer.GetDataSet2(mySQL, mParams));

                mRow++;

                mExcelView.setRowFontBold(mRow);
                // The section heading goes on the row after the blank row RunReport left.
                mExcelView.setCellValue(mRow, 1, "Corrections/Reversals for transactions recorded on previous month-end");
                // There is no IsReversal column here, so only the description position depends on
                // Account grouping.
                int grpCol = mGroupAccounts ? 6 : 5;
                foreach (DataRow mDataRow in mTable.Rows)
                {
                    mRow++;
                    mCol = 1;
                    if (mSummarised)
                    {
                        mExcelView.setCellValue(mRow, mCol++, mPeriod);
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[0]) == "" ? "Unspecified" : SQLGetString(mDataRow[0]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[grpCol]) == "" ? "Unspecified" : SQLGetString(mDataRow[grpCol]).Trim());
                        // The rate is read here but written last, into the Tax % column after the
                        // three amounts.
                        double mTax1Perc = SQLGetDouble(mDataRow[4]);
                        // The account name is at index 5, before the description at index 6.
                        if (mGroupAccounts == true) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[5]) == "" ? "Guest" : SQLGetString(mDataRow[5]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, System.Convert.ToInt32(mDataRow[1]));
                        // Index 2 is the negated tax and index 3 the negated amount, so the
                        // difference is the negated amount less tax. Example: tax 15, amount 115
                        // gives -100, -15, -115.
                        mExcelView.setCellValue(mRow, mCol++, (SQLGetDecimal(mDataRow[3]) - SQLGetDecimal(mDataRow[2])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[2]));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDecimal(mDataRow[3]));
                        mExcelView.setCellValue(mRow, mCol++, mTax1Perc);
                        // Index 3 is the negated amount, so adding it lowers the total. A reversed
                        // amount of 115 adds -115.
                        mSectionTotal += SQLGetDecimal(mDataRow[3]);
                    }
                    else
                    {
                        // The Folio cell comes from index 8, the ReservationID, because the four
                        // name subqueries come before it.
                        mExcelView.setCellValue(mRow, mCol++, (SQLGetId(mDataRow[8]) != -1 ? SQLGetId(mDataRow[8]).ToString() : ""));
                        mExcelView.setCellValue(mRow, mCol++, getInvoiceNumber(SQLGetId(mDataRow[0])));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[1]).ToString());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetDateTime(mDataRow[2]).ToShortDateString());
                        // Skips Bank Date and GL Code; this query selects no GL code for detailed
                        // rows.
                        mCol++;
                        mCol++;
                        // The product, levy, payment and expense names are joined into one Product
                        // Code cell. Whichever one the posting has is shown there.
                        if (mDataRow[3] != null) mExcelView.setCellValue(mRow, mCol++, (SQLGetString(mDataRow[3]) + SQLGetString(mDataRow[4]) + SQLGetString(mDataRow[5]) + SQLGetString(mDataRow[6])).Trim());
                        // The comments at index 7 go in the Description column.
                        if (mDataRow[4] != null) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[7]).Trim());
                        // Index 9 is the guest name and index 10 the group name. They fill the
                        // Guest and Group columns.
                        if (mDataRow[5] != null) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[9]).Trim());
                        if (mDataRow[6] != null) mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[10]).Trim());
                        // The account name at index 11 goes in the Account column.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[11]).Trim());
                        // Index 12 is the negated tax and index 13 the negated amount. Both are
                        // written through SQLGetString into the Tax and Amount columns.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[12]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[13]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[14]).Trim());
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[15]));
                        mExcelView.setCellValue(mRow, mCol++, SQLGetString(mDataRow[16]));
                        // The cancel link at index 17 is shown blank for -1. A positive link
                        // colours the row red.
                        mExcelView.setCellValue(mRow, mCol++, SQLGetId(mDataRow[17]) != -1 ? SQLGetId(mDataRow[17]).ToString() : "");
                        if (SQLGetId(mDataRow[17]) > 0) mExcelView.setRowFontColor(mRow, Color.Red);
                        // Index 13 is the negated amount, so the section total is already
                        // subtracted.
                        mSectionTotal += SQLGetDecimal(mDataRow[13]);
                    }
                }
                mRow++;
                mExcelView.setRowFontBold(mRow);
                if (mSummarised)
                {
                    if (mGroupAccounts == true)
                    {
                        mExcelView.setCellValue(mRow, 7, "Total Corrections/Reversals");
                        mExcelView.setCellValue(mRow, 8, mSectionTotal);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, 6, "Total Corrections/Reversals");
                        mExcelView.setCellValue(mRow, 7, mSectionTotal);
                    }
                }
                else
                {
                    mExcelView.setCellValue(mRow, 11, "Total Corrections/Reversals");
                    mExcelView.setCellValue(mRow, 13, mSectionTotal);
                }
                // The section total is built from negated figures, so adding it lowers mTotal by
                // the reversed amounts.
                mTotal += mSectionTotal;
            }
            catch (Exception Ex)
            {
                throw new Exception("Could not get transactions", Ex);
            }
        }
    }
}
