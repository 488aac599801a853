/*
 * Builds one of three balance reports as a spreadsheet: reservations with status ID 2 that carry a
 * guest or company balance, reservations and accounts with credit balances, or past functions with
 * credit balances. The report kind is fixed when the dialog is constructed and also sets the
 * dialog's label. Pressing Generate creates a new ClosedXML workbook named after the kind, fills
 * it through runReport, and then shows it. runReport writes a banner, a description block and a
 * formatted header row, then runs a single SQL query and writes one sheet row per result row,
 * using mRow and mCol as a shared write cursor. The first data row for each kind is hard-coded and
 * must stay in step with how many banner and description lines are written above it.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using JalvaVel;
using static BelraBex.Structs;
using DorraVan;

#endregion

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhBalancesReports : FormTemplate
    {

        /// <summary>
        /// Created anew on every Generate click, so each click builds its own workbook and earlier
        /// ones are not reused.
        /// </summary>
        private DorraVan.ClosedXML mExcelView;
        /// <summary>
        /// mCol and mRow form the write cursor that runReport moves as it fills cells; both are
        /// 1-based, and row 1, column 1 is the top-left cell.
        /// </summary>
        private int mCol;
        private int mRow;
        private ReportName mReportName;

        private String mReportDisplayName = "";
        private String mFieldName = "";


        /// <summary>
        /// The explicit values matter because the parameterless constructor leaves mReportName at
        /// 0, which selects DebtorCreditBalance. ToString() of a member also becomes the workbook
        /// name, so renaming a member changes that name.
        /// </summary>
        public enum ReportName
        {
            DebtorCreditBalance = 0,
            FunctionsCreditBalance = 1,
            InHouseGuestBalance = 2,
        }

        public SuhBalancesReports(ReportName pReportName)
        {
            // mReportName must be set before setReportName runs, and InitializeComponent must run
            // first because it creates ReportNameLabl, which setReportName writes to.
            mReportName = pReportName;
            InitializeComponent();
            setReportName();
        }

        private void setReportName()
        {
            mReportDisplayName = "";
            // A value outside the three cases leaves the display name empty, so the label shows
            // blank text.
            switch (mReportName)
            {
                case ReportName.InHouseGuestBalance:
                    mReportDisplayName = "In House Guests with Balances";
                    mFieldName = "InhouseGuest";
                    break;

                case ReportName.DebtorCreditBalance:
                    mReportDisplayName = "Debtors with Credit Balances";
                    mFieldName = "DebtorCredit";
                    break;

                case ReportName.FunctionsCreditBalance:
                    mReportDisplayName = "Functions with Credit Balances";
                    mFieldName = "FunctionsCredit";
                    break;

            }
            ReportNameLabl.Text = mReportDisplayName;
        }


        /// <summary>
        /// Without a report kind this keeps the designer's "Report Name" label, and Generate then
        /// produces the DebtorCreditBalance report, because the field defaults to 0.
        /// </summary>
        public SuhBalancesReports()
        {
            InitializeComponent();
        }

        void buttonGenerate_Click(object sender, EventArgs e)
        {
            // The workbook is named after the enum member, for example "InHouseGuestBalance".
            mExcelView = new ClosedXML(mReportName.ToString());

            // The current cursor is saved so it can be put back once the workbook has been filled
            // and shown.
            Cursor vCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            // An exception from runReport leaves this handler before showExcel, so no workbook is
            // shown.
            runReport();
            mExcelView.showExcel();

            this.Cursor = vCursor;
        }

        void runReport()
        {
            String vSql;
            // The banner always takes rows 1 and 2 in column 1: the venue name on row 1 (bold,
            // size 10) and the generation timestamp on row 2.
            mCol = 1;
            mRow = 1;

            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setRowFontSize(mRow, 10);
            mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);

            mRow++;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));

            // The description block starts on row 3. Each setCellValue(mRow++, ...) writes a line
            // and then moves down, and the extra mRow++ leaves one blank row before the header
            // row.
            mRow++;
            // Trace: the title goes on row 3 and the two description lines on rows 4 and 5; the
            // final increment then puts the header row on 7, so data starts on row 8.
            if (mReportName == ReportName.InHouseGuestBalance)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "In-House Guest Balance Report");
                mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all reservations where the status of ");
                mExcelView.setCellValue(mRow++, mCol, "the reservation is in-house and the reservation has a balance.");
                mRow++;
            }

            // Trace: the title goes on row 3 and the single description line on row 4; the final
            // increment then puts the header row on 6, so data starts on row 7.
            if (mReportName == ReportName.DebtorCreditBalance)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Debtor Credit Balance Report");
                mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all debtors that have a credit balance.");
                mRow++;
            }

            // Same layout as the debtor block: the header row lands on 6 and data starts on row 7.
            if (mReportName == ReportName.FunctionsCreditBalance)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow++, mCol, "Functions Credit Balance Report");
                mExcelView.setCellValue(mRow++, mCol, "This report generates a list of all functions with credit balances where the functions date is in the past.");
                mRow++;
            }

            // Each column's format, font size, alignment and width are set before its header text,
            // and mCol++ moves to the next column. For this report that gives seven columns, 1 to
            // 7, matching the indexes used when the data rows are written.
            if (mReportName == ReportName.InHouseGuestBalance)
            {
                mExcelView.setRowFontBold(mRow);
                // "@" is Excel's text format, so folio and room values are kept as typed and are
                // not turned into numbers.
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, "Folio");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, "Room");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Room Description");

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Arrival Date");

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Departure Date");

                // The currency format is taken from the workbook wrapper rather than written here
                // as a literal.
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Guest Balance");

                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Company Balance");
            }

            // Three columns: folio, account name and balance, matching indexes 1 to 3 of the data
            // rows.
            if (mReportName == ReportName.DebtorCreditBalance)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 10);
                mExcelView.setCellValue(mRow, mCol++, "Folio");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Account Name");

                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Balance");
            }

            // Five columns, which match data columns 1 to 5: folio, function name, start date, end
            // date and balance.
            if (mReportName == ReportName.FunctionsCreditBalance)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setCellValue(mRow, mCol++, "Folio");

                mExcelView.setColFormat(mCol, "@");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Function Name");

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "Start Date");

                mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol, 17);
                mExcelView.setCellValue(mRow, mCol++, "End Date");

                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColFontSize(mCol, 8);
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol, 15);
                mExcelView.setCellValue(mRow, mCol++, "Balance");
            }

            if (mReportName == ReportName.InHouseGuestBalance)
            {
                try
                {
                    // Picks reservations with status ID 2 where either balance is non-zero and
                    // Conf_ReservationID is null. The room name and description come from
                    // SdlProducts through correlated subqueries, and rows are ordered by arrival,
                    // then departure.
                    vSql = "SELECT ReservationID, (SELECT RM.Name FROM SdlProducts RM WHERE RM.ProductID=SdReservations.ProductID), " +
                                "(SELECT Description from SdlProducts (NOLOCK) where ProductID = SdReservations.ProductID) as Description, DateArrival, DateDepart, BalanceGuest, BalanceCompany " +
                            "FROM SdReservations  " +
                            "WHERE ReservationStatusID = 2 AND (BalanceGuest != 0 OR BalanceCompany != 0) AND Conf_ReservationID IS NULL ORDER BY DateArrival, DateDepart";

                    List<DBParam> parameters = new List<DBParam>();
                    DataTable tblReservation = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql.ToString(), parameters));

                    // Row 8 is the row just below the header row on 7. If the description block
                    // above changes length, this start row has to change with it.
                    mRow = 8;
                    // A null table writes no data rows and leaves the sheet with its banner and
                    // headers only.
                    if (tblReservation != null)
                    {

                        foreach (DataRow drReservation in tblReservation.Rows)
                        {
                            mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetId(drReservation[0]));
                            mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetString(drReservation[1]));
                            mExcelView.setCellValue(mRow, 3, SdlDB.SQLGetString(drReservation[2]));
                            // Dates are written as the default string form of the DateTime values
                            // rather than as date values.
                            mExcelView.setCellValue(mRow, 4, SdlDB.SQLGetDateTime(drReservation[3]).ToString() );
                            mExcelView.setCellValue(mRow, 5, SdlDB.SQLGetDateTime(drReservation[4]).ToString() );
                            mExcelView.setCellValue(mRow, 6, SdlDB.SQLGetDecimal(drReservation[5]));
                            mExcelView.setCellValue(mRow, 7, SdlDB.SQLGetDecimal(drReservation[6]));
                            mRow++;

                        }
                    }

                }
                catch (Exception e)
                {
                    // The exception is rewrapped with the same message and the original kept as
                    // the inner exception. It then propagates out of buttonGenerate_Click.
                    throw new Exception(e.Message, e);
                }
            }

            if (mReportName == ReportName.DebtorCreditBalance)
            {
                try
                {
                    // The first branch sums unaccounted transactions (AccountID null) for each
                    // reservation and contact, and shows the contact's first and last name. The
                    // second branch sums transactions for each AccountID, using -1 as ResID and
                    // the account's name. Both branches ignore cancelled transactions and count a
                    // reservation's transactions only once its departure date is at or before the
                    // current time. Both keep only groups whose total is below zero, and the
                    // ascending sort on ResID puts the -1 account rows ahead of positive
                    // reservation IDs.
                    vSql = "SELECT SdTransactions.ReservationID as ResID " +
                              ",(SELECT ISNULL(Firstname, '') + ' ' + ISNULL(Lastname, '') " +
                                    "FROM SdContacts WITH (NOLOCK) " +
                                    "WHERE SdContacts.ContactID = SxReservationContacts.ContactID)" +
                                ",SUM(amount) " +
                            "FROM SdTransactions WITH (NOLOCK)" +
                            "INNER JOIN SxReservationContacts" +
                            "    ON SdTransactions.ReservationID = SxReservationContacts.ReservationID" +
                            "    AND SdTransactions.ContactID = SxReservationContacts.ContactID " +
                            "WHERE SdTransactions.ReservationID IS NOT NULL" +
                                "    AND Cancel_TransactionID IS NULL and AccountID IS NULL" +
                                "    AND ((SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID) <= GETDATE()) " +
                            "GROUP BY SdTransactions.ReservationID,SxReservationContacts.ContactID " +
                            "HAVING(SUM(amount) < 0.00)" +
                            "UNION ALL" +
                            "    SELECT -1 as ResID, (SELECT name" +
                                                    "    FROM SdAccounts WITH (NOLOCK)" +
                                                    "    WHERE SdAccounts.AccountID = SdTransactions.AccountID)," +
                                                    "SUM(amount) " +
                                    "FROM SdTransactions" +
                                    "    WHERE AccountID IS NOT NULL AND Cancel_TransactionID IS NULL " +
                                    "    AND ((SdTransactions.ReservationID IS NULL) OR ((SdTransactions.ReservationID IS NOT NULL) AND ((SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID=SdTransactions.ReservationID) <= GETDATE())))" +
                                "    GROUP BY SdTransactions.AccountID" +
                                "    HAVING(SUM(amount) < 0.00)" +
                            "ORDER BY ResID";

                    List<DBParam> parameters = new List<DBParam>();
                    DataTable tblAccount = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql.ToString(), parameters));

                    // Row 7 is the row just below the header row on 6.
                    mRow = 7;
                    if (tblAccount != null)
                    {
                        // The running total covers only the rows actually written. For example,
                        // rows of -50.00 and -20.00 on rows 7 and 8 give a bold "Total" of -70.00
                        // on row 9. With no rows, a total of 0 is written on row 7.
                        Decimal totAmount = 0M;
                        totAmount = 0.00M;
                        foreach (DataRow drAccount in tblAccount.Rows)
                        {
                            // Rows whose sum SdlCache.IsZero treats as zero are skipped, and they
                            // neither take a row nor add to the total.
                            if (!SdlCache.IsZero(SdlDB.SQLGetDecimal(drAccount[2])))
                            {
                                int resId = SdlDB.SQLGetId(drAccount[0]);
                                // Account rows from the second query part carry ResID -1 and get a
                                // blank folio; only positive reservation IDs are shown.
                                mExcelView.setCellValue(mRow, 1, (resId > 0 ? resId.ToString() : ""));
                                mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetString(drAccount[1]));
                                mExcelView.setCellValue(mRow, 3, SdlDB.SQLGetDecimal(drAccount[2]));
                                totAmount += SdlDB.SQLGetDecimal(drAccount[2]);
                                mRow++;
                            }
                        }
                        // The total row goes on the first row after the last data row, with its
                        // label in column 2 under the names and the amount in column 3 under the
                        // balances.
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setCellValue(mRow, 2, "Total" );
                        mExcelView.setCellValue(mRow, 3, totAmount );
                    }

                }
                catch (Exception e)
                {
                    throw new Exception(e.Message, e);
                }

            }

            if (mReportName == ReportName.FunctionsCreditBalance)
            {
                try
                {
                    // Groups transactions by reservation, counting only those with a
                    // Conf_ReservationID that are not cancelled, have an amount and have a
                    // reservation. It keeps negative totals and pulls group name, arrival and
                    // departure through correlated subqueries, ordered by arrival.
                    vSql = "SELECT ReservationID " +
                               ",(SELECT GroupName " +
                                    "FROM SdReservations " +
                                    "WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Grp " +
                               ",(SELECT DateArrival " +
                                    "FROM SdReservations " +
                                    "WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Arrival " +
                               ",(SELECT DateDepart " +
                                    "FROM SdReservations " +
                                    "WHERE SdReservations.ReservationID = SdTransactions.ReservationID AND SdTransactions.ReservationID IS NOT NULL) AS Depart, SUM(amount) " +
                            "FROM SdTransactions " +
                            "WHERE Conf_ReservationID IS NOT NULL AND Amount IS NOT NULL AND Cancel_TransactionID IS NULL AND ReservationID IS NOT NULL " +
                            "GROUP BY SdTransactions.ReservationID " +
                            "HAVING(SUM(amount) < 0.00) " +
                            "ORDER BY Arrival";

                    List<DBParam> parameters = new List<DBParam>();
                    DataTable tblAccount = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSql.ToString(), parameters));
                    // The current time is captured once, so every row is compared against the same
                    // instant.
                    DateTime Now = DateTime.Now;

                    mRow = 7;
                    if (tblAccount != null)
                    {
                        foreach (DataRow drAccount in tblAccount.Rows)
                        {
                            // As in the debtor report, rows whose total counts as zero are skipped
                            // before the date test.
                            if (!SdlCache.IsZero(SdlDB.SQLGetDecimal(drAccount[4])))
                            {
                                DateTime arrDate = SdlDB.SQLGetDateTime(drAccount[2]);
                                // Only functions whose arrival date is already past are written, a
                                // filter applied here rather than in the SQL. For example, a
                                // function arriving tomorrow is left out even if it has a negative
                                // total.
                                if (Now > arrDate)
                                {
                                    // Unlike the other reports, the folio is read as a string
                                    // rather than through SQLGetId.
                                    mExcelView.setCellValue(mRow, 1, SdlDB.SQLGetString(drAccount[0]));
                                    mExcelView.setCellValue(mRow, 2, SdlDB.SQLGetString(drAccount[1]));
                                    mExcelView.setCellValue(mRow, 3, SdlDB.SQLGetDateTime( drAccount[2]).ToString() );
                                    mExcelView.setCellValue(mRow, 4, SdlDB.SQLGetDateTime( drAccount[3]).ToString() );
                                    mExcelView.setCellValue(mRow, 5, SdlDB.SQLGetDecimal(drAccount[4]));
                                    mRow++;
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    throw new Exception(e.Message, e);
                }

            }
        }

        void buttonClose_Click(object sender, EventArgs e)
        {
            // Closing the dialog has no effect on any workbook already shown.
            Close();
        }
    }
}
