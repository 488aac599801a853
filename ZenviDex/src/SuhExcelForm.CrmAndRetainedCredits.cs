/*
 * Builds two spreadsheet reports on the form's shared mExcelView grid, using mRow and mCol as a
 * cursor that advances as cells are written. The CRM report loads one row per qualifying
 * reservation for the active venue and date range. It writes rows without an email one per line,
 * and merges rows that share an email (ignoring case) into one summed line. The retained credits
 * report loads unallocated retained-credit transactions, splits them into a Guest and a Company
 * section, and totals each; getGuest supplies guest names. Both read data through SdlDB, with SQL
 * built as strings.
 */
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Writes a header row at the current mRow, queries reservations, then writes the
        /// per-reservation and merged lines. The merge depends on the SQL ORDER BY Email placing
        /// rows that share an email next to each other. Afterwards mRow points at the row after the
        /// last line written.
        /// </summary>
        private void CRMReport()
        {
            string strEmail = string.Empty;
            int rNights = 0;
            DateTime dtArrival;
            DateTime dtDepart;
            // listCRMReportData starts with every query row and ends as the list that is written
            // out; listCRMReportDatacombined receives one merged entry per email group.
            List<CRMReportData> listCRMReportData = new List<CRMReportData>();
            List<CRMReportData> listCRMReportDatacombined = new List<CRMReportData>();

            //Headers
            mCol = 1;
            // mRow is not reset here, so the table starts on whatever row the cursor already
            // points at; mCol restarts at column 1.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Guest First Name");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Guest Last name");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Email");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Booked By");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Room Nights");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "No of Reservations");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Total Spent");
            // The currency format covers the whole Total Spent column, so the decimal TotalSpent
            // values written later display as currency.
            mExcelView.setColFormat(mCol, this.mExcelView.getCurrencyFormat());
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            // The last header cell advances the row rather than the column. The data rows use
            // fixed column numbers 1 to 7, not mCol.
            ++mRow;

            try
            {
                // Rows are read by position, so the column order matters: 0 first name, 1 last
                // name, 2 email, 3 booking account name, 5 total spent, 6 arrival, 7 departure, 8
                // contact ID. TotalSpent adds two sums. The first is payments on the reservation,
                // matched through Conf_ReservationID when set and otherwise through ReservationID.
                // The second is allocated invoice payments on the reservation's invoices whose
                // transaction has no ReservationID. ISNULL turns each empty sum into 0.
                string sql = "SELECT" +

                        " (SELECT TOP 1(SdContacts.Firstname)" +
                        "   FROM SdContacts(NOLOCK)" +
                        "   WHERE SdContacts.ContactID = SdReservations.ContactID) as Firstname," +

                        " (SELECT TOP 1(SdContacts.Lastname)" +
                        "   FROM SdContacts(NOLOCK)" +
                        "  WHERE SdContacts.ContactID = SdReservations.ContactID) as Lastname," +

                        " (SELECT TOP 1 SdContacts.EmailAddress" +
                        "  FROM SdContacts(NOLOCK)" +
                        " WHERE(SdContacts.ContactID = SdReservations.ContactID)) as Email," +

                        " (SELECT SdAccounts.Name" +
                        "  FROM SdAccounts(NOLOCK)" +
                        " WHERE SdAccounts.AccountID = SdReservations.Other_AccountID) as BookedBy," +

                        " (SELECT SdReservations.ReservationID) as NoOfReservations ," +


                        " (SELECT" +
                        "   isnull(SUM(SdTransactions.Amount), 0)" +
                        "   FROM SdTransactions AS SdTransactions(NOLOCK)" +
                        " WHERE SdTransactions.VenueID =" + SdlCache.ActiveVenueID.ToString() +
                        "  AND SdTransactions.Cancel_TransactionID IS NULL" +
                        "  AND SdTransactions.PaymentTypeID IS NOT NULL" +
                        "  AND((SdTransactions.Conf_ReservationID IS NULL" +
                        "  AND SdTransactions.ReservationID = SdReservations.ReservationID)" +
                        "     OR(SdTransactions.Conf_ReservationID IS NOT NULL" +
                        "  AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID))" +
                        "  AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID.ToString() +
                        "  ) +(SELECT" +
                        "   isnull(SUM(SxInvoiceTransaction.Amount), 0)" +
                        "   FROM SxInvoiceTransaction" +
                        "   INNER JOIN SdInvoices" +
                        "    ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID" +
                        "   INNER JOIN SdTransactions" +
                        "    ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID" +
                        " WHERE SdInvoices.AccountID IS NOT NULL" +
                        "  AND SdInvoices.AccountID IS NOT NULL" +
                        "  AND SdInvoices.ReservationID IS NOT NULL" +
                        "  AND SdInvoices.ReservationID = SdReservations.ReservationID" +
                        "  AND SdInvoices.IsCancelled = " + SdlDB.SQLBoolean(false) +
                        "  AND SxInvoiceTransaction.IsCancelled = " + SdlDB.SQLBoolean(false) +
                        "  AND SxInvoiceTransaction.IsPayment = " + SdlDB.SQLBoolean(true) +
                        "  AND SdTransactions.Cancel_TransactionID IS NULL" +
                        "  AND(SdTransactions.PaymentTypeID IS NOT NULL" +
                        "   OR SdTransactions.ExpenseTypeID IS NOT NULL)" +
                        "  AND IsAllocated = " + SdlDB.SQLBoolean(true) +
                        "  AND SdInvoices.AccountID IS NOT NULL" +
                        "  AND SdInvoices.AccountID IS NOT NULL" +
                        "  AND SdInvoices.ReservationID IS NOT NULL" +
                        "  AND SdInvoices.ReservationID = SdReservations.ReservationID" +
                        "  AND SdInvoices.IsCancelled = " + SdlDB.SQLBoolean(false) +
                        "  AND SxInvoiceTransaction.IsCancelled = " + SdlDB.SQLBoolean(false) +
                        "  AND SxInvoiceTransaction.IsPayment = " + SdlDB.SQLBoolean(true) +
                        "  AND SdTransactions.ReservationID IS NULL) as TotalSpent,"+
                        " SdReservations.DateArrival,"+
                        " SdReservations.DateDepart " +
                        "  , (" +
                        "   SELECT " +
                        "   TOP 1(SdContacts.ContactID) " +
                        "   FROM SdContacts(NOLOCK)" +
                        "  WHERE SdContacts.ContactID = SdReservations.ContactID) AS ContactID" +
                        "  FROM SdReservations(NOLOCK)" +
                        " WHERE SdReservations.DateDepart >= @StartDate" +
                        "  AND SdReservations.DateDepart < @EndDate" +
                        "  AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true) +
                        "  AND SdReservations.NoShow = " + SdlDB.SQLBoolean(false) +
                        "  AND SdReservations.TempStorage = " + SdlDB.SQLBoolean(false) +
                        "  AND SdReservations.VenueID =" + SdlCache.ActiveVenueID.ToString() +
                        " ORDER BY Email, TotalSpent";

                // Only the two dates are passed as parameters; the venue ID and boolean flags are
                // concatenated into the SQL text.
                List<BelraBex.Structs.DBParam> p = new List<BelraBex.Structs.DBParam>();
                DBParam paramstartdate = new DBParam();
                paramstartdate.Name = "@StartDate";
                paramstartdate.DBType = System.Data.DbType.DateTime;
                // Only the date part is passed. The end bound is the midnight after the end date,
                // so the whole end day is covered.
                paramstartdate.Value = this.mStartDate.Date;
                p.Add(paramstartdate);

                DBParam paramenddate = new DBParam();
                paramenddate.Name = "@EndDate";
                paramenddate.DBType = System.Data.DbType.DateTime;
                paramenddate.Value = this.mEndDate.Date.AddDays(1);
                p.Add(paramenddate);


                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, p));

                // With no rows, nothing after the header is written.
                if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        strEmail = SdlDB.SQLGetString(dr[2]);
                        dtArrival = SdlDB.SQLGetDateTime(dr[6]);
                        dtDepart = SdlDB.SQLGetDateTime(dr[7]);

                        // Both dates are cut to midnight before subtracting, so nights count
                        // calendar days. Arriving at 23:00 and leaving at 08:00 the next day gives
                        // 1; a same-day stay gives 0.
                        TimeSpan ts = dtDepart.Date - dtArrival.Date;
                        rNights = ts.Days;

                        CRMReportData dd = new CRMReportData();
                        dd.Firstname = SdlDB.SQLGetString(dr[0]);
                        dd.Lastname = SdlDB.SQLGetString(dr[1]);
                        dd.Email = strEmail;
                        dd.Bookedby = SdlDB.SQLGetString(dr[3]);
                        dd.RoomNights = rNights;
                        // Each row counts as one reservation. The count is kept as a string and is
                        // parsed back with Convert.ToInt32 when rows are summed, so it must stay a
                        // plain integer string.
                        dd.NoOfRes = dd.NoOfRes + 1.ToString();
                        dd.TotalSpent = SdlDB.SQLGetDecimal(dr[5]);
                        dd.DateArrival = SdlDB.SQLGetDateTime(dr[6]);
                        dd.DateDepart = SdlDB.SQLGetDateTime(dr[7]);
                        dd.ContactID = SdlDB.SQLGetId(dr[8]);
                        listCRMReportData.Add(dd);
                    }

                    //filter out the data where email is not empty

                    List<CRMReportData> filteredArrayNotEmptyEmail = listCRMReportData.Where(x => !string.IsNullOrEmpty(x.Email)).ToList();
                    // result keeps every row whose email matches, ignoring case, some non-empty
                    // email, which amounts to every row with a non-empty email. Where preserves
                    // order, so the ORDER BY Email sequence survives into the grouping loop.
                    List<CRMReportData> result = listCRMReportData.Where(x => filteredArrayNotEmptyEmail.Any(y => y.Email.ToUpper() == x.Email.ToUpper())).ToList();

                    // Rows taken into result are removed so they are not written twice. Looping
                    // from the end keeps the indexes of unvisited items valid as RemoveAt shifts
                    // the list. What remains are the rows without an email, each written as its
                    // own line.
                    for (int i = listCRMReportData.Count - 1; i >= 0; i--)
                    {
                        if (result.Contains(listCRMReportData[i]))
                        {
                            listCRMReportData.RemoveAt(i);
                        }
                    }
                    // c1 is the merged record being built, and roomNights, noOfRes and
                    // sumTotalSpent are its running sums. emailp is the current group's email. A
                    // merged line takes its names and booker from the group's first row.
                    bool isFirst = true;
                    CRMReportData c1 = new CRMReportData();
                    int roomNights = 0;
                    int noOfRes = 0;
                    decimal sumTotalSpent = 0;
                    string email = "";
                    string emailp = "";

                    // reportFinal is the last row of result. Reaching it flushes the group in
                    // progress, because no later change of email will.
                    CRMReportData reportFinal = new CRMReportData();
                    if(result.Count > 0)
                    {
                        reportFinal = result.Last();
                    }
                   
                    foreach (CRMReportData res in result)
                    {
                        email = res.Email;
                        // Seeding emailp from the first row makes the first comparison always
                        // match.
                        if (isFirst)
                        {
                            emailp = res.Email;
                        }
                        if (emailp.ToUpper() == email.ToUpper())
                        {
                            // The first row starts c1 and its sums, then the loop moves on. A
                            // one-row result must be flushed here, because the continue would
                            // otherwise skip the final-row check below.
                            if (isFirst)
                            {
                                c1.Firstname = res.Firstname;
                                c1.Lastname = res.Lastname;
                                c1.Email = res.Email;
                                c1.Bookedby = res.Bookedby;
                                roomNights = roomNights + res.RoomNights;
                                noOfRes = noOfRes + Convert.ToInt32(res.NoOfRes);
                                sumTotalSpent = sumTotalSpent + res.TotalSpent;
                                emailp = res.Email;
                                isFirst = false;
                                if (result.Count == 1)
                                {
                                    c1.RoomNights = roomNights;
                                    c1.NoOfRes = noOfRes.ToString();
                                    c1.TotalSpent = sumTotalSpent;
                                    listCRMReportDatacombined.Add(c1);
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            // A row with the same email as the current group only adds to the
                            // running sums.
                            roomNights = roomNights + res.RoomNights;
                            noOfRes = noOfRes + Convert.ToInt32(res.NoOfRes);
                            sumTotalSpent = sumTotalSpent + res.TotalSpent;
                        }
                        // When the email changes, the finished group is added to the combined
                        // list, and c1 and the sums restart from this row. Example: emails A, A, B
                        // add the A group (2 reservations, nights and spend summed) here when B
                        // arrives. The B group is then added by the final-row check.
                        if (emailp.ToUpper() != email.ToUpper())
                        {
                            c1.RoomNights = roomNights;
                            c1.NoOfRes = noOfRes.ToString();
                            c1.TotalSpent = sumTotalSpent;
                            listCRMReportDatacombined.Add(c1);
                            c1 = new CRMReportData();
                            roomNights = 0;
                            noOfRes = 0;
                            sumTotalSpent = 0;
                            c1.Firstname = res.Firstname;
                            c1.Lastname = res.Lastname;
                            c1.Email = res.Email;
                            c1.Bookedby = res.Bookedby;
                            roomNights = roomNights + res.RoomNights;
                            noOfRes = noOfRes + Convert.ToInt32(res.NoOfRes);
                            sumTotalSpent = sumTotalSpent + res.TotalSpent;
                            emailp = res.Email;
                            isFirst = false;
                        }
                        // On the last row of result, the group in progress, which already includes
                        // this row, is added and the loop stops.
                        if (res.Equals(reportFinal))
                        {
                            c1.RoomNights = roomNights;
                            c1.NoOfRes = noOfRes.ToString();
                            c1.TotalSpent = sumTotalSpent;
                            listCRMReportDatacombined.Add(c1);
                            break;
                        }
                        
                    }
                    // The output order is the rows without an email first, then one merged line
                    // per email, in email order.
                    listCRMReportData.AddRange(listCRMReportDatacombined);
                    if (listCRMReportData != null)
                    {

                        // Each line uses fixed column numbers that match the header. Room nights
                        // is written as text, and total spent as a decimal so the column's
                        // currency format applies.
                        foreach (CRMReportData reportdata in listCRMReportData)
                        {
                            mExcelView.setCellValue(mRow, 1, reportdata.Firstname);
                            mExcelView.setCellValue(mRow, 2, reportdata.Lastname);
                            mExcelView.setCellValue(mRow, 3, reportdata.Email);
                            mExcelView.setCellValue(mRow, 4, reportdata.Bookedby);
                            mExcelView.setCellValue(mRow, 5, reportdata.RoomNights.ToString());
                            mExcelView.setCellValue(mRow, 6, reportdata.NoOfRes);
                            mExcelView.setCellValue(mRow, 7, reportdata.TotalSpent);
                            ++mRow;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The new exception keeps the message and carries the original as InnerException;
                // callers catching by the original type will not match it.
                throw new Exception(e.Message, e);
            }
        }

        #region Retained Credits Report
        /// <summary>
        /// Restarts the sheet at row 1, column 1 and writes the venue header, the title and a
        /// description line. It then lists unallocated retained credits in a Guest section and a
        /// Company section, each with its own column headers and total.
        /// </summary>
        private void RetainedCreditsReport() {
            mRow = 1;
            mCol = 1;
            printEstHeaderInfo();
            printReportName("Retained Credits");
            mExcelView.setCellValue(mRow, mCol, "This report displays all unprocessed retained credits that can still be allocated from a debtor (venue or company) to a reservation.");
            mRow++;
            mRow++;
            mCol = 1;

            // The guest and company sections are totalled separately. The query takes only
            // negative amounts, so both totals are zero or negative.
            decimal balance = 0;
            decimal balanceCompany = 0;
            List<UnprocessedRetainedCredits> unProcessRetCreditsList = new List<UnprocessedRetainedCredits>();
            // Selects retained-credit transactions held on an account that are not marked as paid
            // by credit note, have a negative amount, are not cancelled, have no reservation, and
            // are not linked through a non-cancelled SxInvoiceTransaction row. Columns by index
            // are: 0 transaction ID, 1 source transaction ID, 2 effective date, 3 comments, 4
            // account name, 5 amount, 6 account ID. The accounts table name comes from
            // SdlCache.GetSharedTableName.
            string sql = "SELECT TransactionID,  RetainedCreditSource_TransactionID,  DateEffective, Comments, (SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdTransactions.AccountID), Amount, AccountID FROM SdTransactions " +
                    "	WHERE CreditNotePaid =" + SdlDB.SQLBoolean(false) +
                    "	AND Amount < 0" +
                    "	AND AccountID IS NOT NULL" +
                    "	AND Cancel_TransactionID IS NULL" +
                    "	AND ReservationID IS NULL" +
                    "	AND ExpenseTypeID = " + (int)ExpenseTypeConsts.RetainedCredit +
                    "	AND TransactionID not in (select T.TransactionID from SxInvoiceTransaction T where T.IsCancelled = 0 and T.TransactionID = TransactionID)";
            DataTable dtMain = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
                        foreach(DataRow row in dtMain.Rows) {
                UnprocessedRetainedCredits unPrCr = new UnprocessedRetainedCredits();
                unPrCr.TransactionID = SdlDB.SQLGetId(row[0]);
                unPrCr.RetainedCreditSrcTransID = SdlDB.SQLGetId(row[1]);
                unPrCr.Date = SdlDB.SQLGetDateTime(row[2]);
                unPrCr.Description = SdlDB.SQLGetString(row[3]);
                unPrCr.Guest = SdlDB.SQLGetString(row[4]);
                unPrCr.Amount = SdlDB.SQLGetDecimal(row[5]);
                // A credit is a guest credit only if it has a source transaction and sits on the
                // active venue's own account. Every other credit goes to the Company section; for
                // example, a venue-account credit with source ID 0 gets IsGuest false.
                if (unPrCr.RetainedCreditSrcTransID > 0 && SdlDB.SQLGetId(row[6]) == SdlCache.ActiveVenueAccountID) {
                    unPrCr.IsGuest = true;
                } else {
                    unPrCr.IsGuest = false;
                }
                unProcessRetCreditsList.Add(unPrCr);
            }

            // A section label row "Guest" comes first, then the column header row below it; both
            // set column 1's width to 15.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Guest");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Date");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            // This date format applies to the whole first column, so the company rows below use it
            // too.
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            ++mCol;

            mExcelView.setColWidth(mCol, 30);
            mExcelView.setCellValue(mRow, mCol, "Description");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setCellValue(mRow, mCol, "Guest");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Amount");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, this.mExcelView.getCurrencyFormat());
            ++mCol;

            // Moves past the header row to the first guest data row.
            ++mRow;

            //For Guest
            if (unProcessRetCreditsList.Count > 0) {
                // The guest total row is written whenever there is any credit at all. A report
                // with only company credits therefore still shows a guest total of 0.
                foreach (UnprocessedRetainedCredits unprocessRetCrd in unProcessRetCreditsList) {
                    if (unprocessRetCrd.IsGuest) {
                        // The guest name comes from the contact on the source transaction, using
                        // one extra query per guest credit, rather than from the account name in
                        // the main query.
                        String guest = getGuest(unprocessRetCrd.RetainedCreditSrcTransID);
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Date);
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Description);
                        mExcelView.setCellValue(mRow, mCol++, guest);
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Amount);
                        mRow++;
                        balance += unprocessRetCrd.Amount;
                    }
                }
                // The total goes in columns 3 and 4, under Guest and Amount. It is written as text
                // from decimal.ToString(), unlike the row amounts, which are passed as decimals.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 3, "Total");
                mExcelView.setCellValue(mRow, 4, balance.ToString());
                mRow++;
            }

            //For Company
            #region Header
            mCol = 1;
            // The company header is always written, but its total row, like the guest one, appears
            // only when the list has at least one credit.
            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Company");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mRow++;

            mExcelView.setRowFontBold(mRow);
            mExcelView.setColWidth(mCol, 15);
            mExcelView.setCellValue(mRow, mCol, "Date");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            mExcelView.setColFormat(mCol, "dd/MM/yyyy");
            ++mCol;

            mExcelView.setColWidth(mCol, 30);
            mExcelView.setCellValue(mRow, mCol, "Description");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 25);
            mExcelView.setCellValue(mRow, mCol, "Company");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
            ++mCol;

            mExcelView.setColWidth(mCol, 20);
            mExcelView.setCellValue(mRow, mCol, "Amount");
            mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
            mExcelView.setColFormat(mCol, this.mExcelView.getCurrencyFormat());
            ++mCol;

            mRow++;
            #endregion Header

            if (unProcessRetCreditsList.Count > 0)
            {
                foreach (UnprocessedRetainedCredits unprocessRetCrd in unProcessRetCreditsList)
                {
                    if (!unprocessRetCrd.IsGuest)
                    {
                        mCol = 1;
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Date);
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Description);
                        // Company lines put the account name from the main query in the Company
                        // column.
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Guest);
                        mExcelView.setCellValue(mRow, mCol++, unprocessRetCrd.Amount);
                        mRow++;
                        balanceCompany += unprocessRetCrd.Amount;
                    }
                }
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 3, "Total");
                mExcelView.setCellValue(mRow, 4, balanceCompany.ToString());
                mRow++;
            }
        }

        /// <summary>
        /// Returns the full name of the contact on the given transaction, or an empty string when
        /// no transaction matches. Each returned row overwrites guestName, so the last row's name
        /// is the one kept.
        /// </summary>
        private String getGuest(int retainedCreditSrcID) {
            String guestName = "";
            String sql = "SELECT ContactID FROM SdTransactions WHERE TransactionID = " + retainedCreditSrcID.ToString();
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
            foreach (DataRow row in dt.Rows) {
                guestName = SdlDB.DBServer.GetContactNameSurname(SdlDB.SQLGetId(row[0]));
            }
            return guestName;
        }
        #endregion Retained Credits Report
    }
}
