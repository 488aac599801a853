/*
 * Writes accounting export files for one recon period as comma-separated, fully quoted lines.
 * Export reads reservations, accounts and transactions from the database and writes three files
 * (Debtors, Sales, Receipts) under the path that PastelSageFileHandler returns. Each row is first
 * filled into a reused cursor struct by addCustomer, addTransaction or addSummarisedTransaction,
 * then written out by writeCustomerFile or writeTransactionFile. Those writers are open only while
 * Export runs. The recon id, date and day-end flag, set through the constructor or the properties,
 * decide which transactions the shared WHERE builders select. Two further methods write one-off
 * Suppliers and Sales summary files from lists passed in, and the export can be fetched as zip
 * bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Each instance keeps per-run state: the recon settings, the three open writers, the two row
    /// cursors and the loaded GL code, contact and account helpers. Export reassigns the writer
    /// fields on every call, so two exports running at once on one instance would share them.
    /// </summary>
    public class GarletorPastelExport
    {
        #region Properties

        /// <summary>
        /// When true, the WHERE builders match transactions by SalesReconID. When false, they match
        /// on a MonthEndID range (Reversed_MonthEndID for reversals) whose two ends are both the
        /// recon id.
        /// </summary>
        public bool IsDayEnd
        {
            get { return mIsDayEnd; }
            set { mIsDayEnd = value; }
        }

        /// <summary>
        /// Reads and writes mReconID, the id that each instance WHERE builder and each customer
        /// query in Export compares against.
        /// </summary>
        public int RecondID
        {
            get { return mReconID; }
            set { mReconID = value; }
        }

        /// <summary>
        /// Sets the date and time stamp in the three file names and the MMMyyyy reference on charge
        /// rows. In summarised mode it also sets the period and the date of every transaction row.
        /// </summary>
        public DateTime ReconDate
        {
            get { return mReconDate; }
            set { mReconDate = value; }
        }

        #endregion

        #region Structs

        #region CustomerStruct

        /// <summary>
        /// One debtor row. addCustomer assigns every field and writeCustomerFile writes them in
        /// declaration order, each as a quoted column. The suffixed groups 031 to 035, 111 to 115
        /// and 211 to 215 are consecutive columns, which gives 54 columns in all.
        /// </summary>
        private struct CustomerStruct
        {
            public String tInfo01;
            public String tInfo02;
            public String tInfo031;
            public String tInfo032;
            public String tInfo033;
            public String tInfo034;
            public String tInfo035;
            public String tInfo04;
            public String tInfo05;
            public String tInfo06;
            public String tInfo07;
            public String tInfo08;
            public String tInfo09;
            public String tInfo10;
            public String tInfo111;
            public String tInfo112;
            public String tInfo113;
            public String tInfo114;
            public String tInfo115;
            public String tInfo12;
            public String tInfo13;
            public String tInfo14;
            public String tInfo15;
            public String tInfo16;
            public String tInfo17;
            public String tInfo18;
            public String tInfo19;
            public String tInfo20;
            public String tInfo211;
            public String tInfo212;
            public String tInfo213;
            public String tInfo214;
            public String tInfo215;
            public String tInfo22;
            public String tInfo23;
            public String tInfo24;
            public String tInfo25;
            public String tInfo26;
            public String tInfo27;
            public String tInfo28;
            public String tInfo29;
            public String tInfo30;
            public String tInfo31;
            public String tInfo32;
            public String tInfo33;
            public String tInfo34;
            public String tInfo35;
            public String tInfo36;
            public String tInfo37;
            public String tInfo38;
            public String tInfo39;
            public String tInfo40;
            public String tInfo41;
            public String tInfo42;
        }

        #endregion

        #region TransactionStruct

        /// <summary>
        /// One transaction row of 18 columns, written in declaration order by writeTransactionFile.
        /// tInfo01 holds the period and tInfo08 the tax code. tInfo13 to tInfo17 are numeric
        /// columns that both add methods set to 0. The decimals carry the amount (tInfo07 and
        /// tInfo18) and the VAT amount (tInfo09).
        /// </summary>
        private struct TransactionStruct
        {
            public Int32 tInfo01;
            public String tInfo02;
            public String tInfo03;
            public String tInfo04;
            public String tInfo05;
            public String tInfo06;
            public Decimal tInfo07;
            public Int32 tInfo08;
            public Decimal tInfo09;
            public String tInfo10;
            public String tInfo11;
            public String tInfo12;
            public Decimal tInfo13;
            public Decimal tInfo14;
            public Int32 tInfo15;
            public Int32 tInfo16;
            public Decimal tInfo17;
            public Decimal tInfo18;
        }

        #endregion

        #endregion

        #region Instantiation

        /// <summary>
        /// Stores the recon id, date and day-end flag that Export's queries, file names and row
        /// dates all read.
        /// </summary>
        public GarletorPastelExport(Int32 pReconID, DateTime pReconDate, Boolean pIsDayEnd)
        {
            mReconID = pReconID;
            mReconDate = pReconDate;
            mIsDayEnd = pIsDayEnd;

            if (mCustomer == null) { mCustomer = new SdlContact(-1); }
            if (mAccount == null) { mAccount = new GarletorAccount(); }
            if (mGLCode == null) { mGLCode = new GarletorGLCode(); }
        }

        /// <summary>
        /// Leaves the recon id at 0, the date at DateTime.MinValue and IsDayEnd false, so set the
        /// properties before calling Export. The two AccountingSummary methods and the static WHERE
        /// builders don't read these settings.
        /// </summary>
        public GarletorPastelExport()
        {
        }

        #endregion
        #region Members

        /// <summary>
        /// Loaded by GL code id in getTransactionInfo and getSummarisedTransactionInfo just before
        /// a row is added. addTransaction then reads DefaultAccount and GLCodeID from it, so it
        /// must be loaded first.
        /// </summary>
        private GarletorGLCode mGLCode = new GarletorGLCode();
        /// <summary>
        /// Reused for every reservation in Export. Each Load replaces its contents, and a
        /// reservation whose contact fails to load gets no debtor row.
        /// </summary>
        private SdlContact mCustomer = new SdlContact(-1);
        /// <summary>
        /// Reused for every numbered account in Export. Load is called with false as its second
        /// argument each time.
        /// </summary>
        private GarletorAccount mAccount = new GarletorAccount();
        /// <summary>
        /// Supplies the export folder path, removes earlier export files before a run and builds
        /// the zip returned by GetExportAsZipFileBytes.
        /// </summary>
        private PastelSageFileHandler mExportFileHandler = new PastelSageFileHandler();
        private Boolean mIsDayEnd;
        private Int32 mReconID;
        private DateTime mReconDate;
        /// <summary>
        /// Set from Export's arguments at its start. mSummarised chooses between per-transaction
        /// and totalled rows. mGroupAccounts also adds AccountID to the summarised SQL and changes
        /// which control account rows post to.
        /// </summary>
        private Boolean mSummarised;
        private Boolean mGroupAccounts;

        /// <summary>
        /// The ddMMyyyy and HHmmss stamps built from ReconDate that bracket each file kind in the
        /// file names.
        /// </summary>
        private String mDateStr;
        private String mTimeStr;
        /// <summary>
        /// Opened by Export and closed at its end or in its catch block. The add methods write
        /// through them, so they may run only while an export is in progress.
        /// </summary>
        private StreamWriter mCustomerSR;
        private StreamWriter mChargeSR;
        private StreamWriter mPaymentSR;
        /// <summary>
        /// Overwritten field by field for every row. Both add methods assign every field before
        /// writing, so no value carries over from the previous row.
        /// </summary>
        private CustomerStruct mCustomerCursor;
        private TransactionStruct mTransactionCursor;

        #endregion
        #region Methods

        #region Export

        /// <summary>
        /// Runs a full export. In summarised mode the venue must have the guest control account
        /// (when grouping) or the debtor control account. If it is missing, a message key comes
        /// back in pMessage and nothing is created or written. When pEmptyCodesContinue is false
        /// the method returns after those checks without writing anything. Otherwise it writes the
        /// debtor rows and then the transaction rows, and closes the writers. pMessage may then
        /// list accounts that lack a number. A failure closes the writers and rethrows, wrapped.
        /// </summary>
        public void Export(Boolean summarise, Boolean groupAccounts, ref String pMessage, Boolean pEmptyCodesContinue)
        {
            // The path is used as a plain prefix of the file names below. It needs a trailing
            // separator for the files to land inside the folder.
            var strWave = mExportFileHandler.GetExportPath();

            // Cleared first so that an empty message means no problem. It is later set to an error
            // key or to the list of accounts without numbers.
            pMessage = "";
            mSummarised = summarise;

            mGroupAccounts = groupAccounts;
            // Summarised rows post to a control account rather than to each customer's folio, so
            // the matching control account must be set before any file is touched.
            if (mSummarised)
            {
                if (mGroupAccounts)
                {
                    if (GarletorCache.ActiveVenue.PastelGuestControlAccount == String.Empty)
                    {
                        pMessage = "strErrGuestAccNo";
                        return;
                    }
                }
                else
                {
                    if (GarletorCache.ActiveVenue.PastelDebtorControlAccount == String.Empty)
                    { pMessage = "strErrDebtControlAccNo"; return; }
                }
            }


            //Continue even if there are empty GL codes
            if (!pEmptyCodesContinue) { return; }

            // If the directory does not exist, create it.
            if (!Directory.Exists(strWave))
            {
                // Created only when missing. The checks above return before this point, so a
                // failed check leaves the file system untouched.
                Directory.CreateDirectory(strWave);
            }

            // AlterDate pads day and month to two digits. Day 5 and month 3 give "0503", and the
            // year's digits follow.
            var strDay = AlterDate(mReconDate.Day);
            var strMonth = AlterDate(mReconDate.Month);
            var strYr = mReconDate.Year.ToString();
            mDateStr = strDay + strMonth + strYr;

            // DateTime.Hour runs from 0 to 23, so the stamp is HHmmss in 24-hour form: 14, 7 and 9
            // give "140709". The names read as ddMMyyyyDebtorsHHmmss.csv and likewise for the
            // other kinds.
            var strHour = AlterDate(mReconDate.Hour);
            var strMin = AlterDate(mReconDate.Minute);
            var strSec = AlterDate(mReconDate.Second);
            mTimeStr = strHour + strMin + strSec;

            // The handler removes earlier export files before the new writers open. The writers
            // below append, so a same-named file left in place would keep its earlier rows.
            mExportFileHandler.DeleteExportFiles();

            // Debtor rows go to Debtors, charge rows (pIsCharge true) to Sales and all other
            // transaction rows to Receipts. The writers open before the try, and both the normal
            // path and the catch close them.
            mCustomerSR = new StreamWriter(strWave + mDateStr.Trim() + "Debtors" + mTimeStr.Trim() + ".csv", true);
            mChargeSR = new StreamWriter(strWave + mDateStr.Trim() + "Sales" + mTimeStr.Trim() + ".csv", true);
            mPaymentSR = new StreamWriter(strWave + mDateStr.Trim() + "Receipts" + mTimeStr.Trim() + ".csv", true);

            try
            {
                // This connection serves only the customer queries. getTransactionInfo and
                // getSummarisedTransactionInfo open handlers of their own.
                using (var db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // Debtor rows are written for detailed exports and for grouped summaries. An
                    // ungrouped summary posts everything to the debtor control account and writes
                    // no debtor rows, which leaves the Debtors file empty.
                    if ((!mSummarised) || (mGroupAccounts))
                    {
                        String sql;

                        if (mSummarised && mGroupAccounts)
                        {
                            // Grouped summaries post rows without an account to the guest control
                            // account. That account therefore gets one debtor row instead of one
                            // row per reservation, and the empty strings become empty columns.
                            addCustomer(getSubstring(GarletorCache.ActiveVenue.PastelGuestControlAccount, 6), "Guest Account", "", "", "", "", "", "", "", "", "", "", "", false);
                        }
                        else
                        {
                            // Selects reservations that are active, belong to the active venue,
                            // have a contact and departed after the @DateDepart cut-off. Each must
                            // also have at least one transaction in this recon that is not on an
                            // account and not excluded from month ends. The reservation id becomes
                            // the debtor code, the same value that Reservation transaction rows
                            // use as their folio.
                            sql = "SELECT ReservationID,ContactID FROM SdReservations WHERE ReservationID IS NOT NULL AND DateDepart>@DateDepart AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND ContactID IS NOT NULL AND VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString() + " AND SdReservations.ReservationID IN (SELECT DISTINCT SdTransactions.ReservationID FROM SdTransactions WHERE SdTransactions.AccountID IS NULL AND SdTransactions.ReservationID IS NOT NULL AND SdTransactions.ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(false);
                            // Day-end matches the sales recon id. Month-end uses a MonthEndID
                            // range whose two ends are both the recon id, so it matches that one
                            // month end.
                            if (mIsDayEnd)
                            {
                                sql += " AND SdTransactions.SalesReconID=" + mReconID.ToString();
                            }
                            else
                            {
                                sql += " AND SdTransactions.MonthEndID>=" + mReconID.ToString() + " AND SdTransactions.MonthEndID <=" + mReconID.ToString();
                            }
                            sql += ")";
                            db.CreateCommand(sql);
                            // The cut-off is midnight of today's date three months back. It comes
                            // from the clock at run time, not from ReconDate.
                            db.AddParameter("@DateDepart", DbType.DateTime, DateTime.Today.AddMonths(-3).Date, ParameterDirection.Input);

                            using (var dr = db.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    var strFolio = dr.GetInt32(0).ToString();
                                    var intCustomerID = dr.GetInt32(1);

                                    // A reservation whose contact fails to load gets no debtor
                                    // row. Its transactions are still exported later under the
                                    // reservation id.
                                    if (mCustomer.Load(intCustomerID))
                                    {
                                        var strSurname = mCustomer.Lastname;
                                        var strTitle = GarletorCache.Search(mCustomer.TitleID, GarletorCache.LuLookupTitles.list);
                                        var strName = mCustomer.Firstname;
                                        var strAddress = mCustomer.AddressPostalAddress;
                                        var strCity = mCustomer.AddressPostalCity;
                                        var strCode = mCustomer.AddressPostalCode;
                                        var strProv = mCustomer.AddressPostalProv;
                                        var strCountry = mCustomer.AddressPostalCntry;
                                        var strTelNo = mCustomer.TelNumberHome;
                                        var strFaxNo = mCustomer.FaxNumberHome;
                                        var strCellNo = mCustomer.TelNumberCell;
                                        var strContactperson = "";
                                        var strTaxReg = "";
                                        var strEmail = mCustomer.EmailAddress;

                                        // The debtor code is the reservation id cut to 6
                                        // characters. The name column is surname (20), a comma,
                                        // title (9), a space and first name (9); addCustomer then
                                        // turns that comma into a space. Address parts are cut to
                                        // 30, phone-type fields to 16 and email to 50.
                                        addCustomer(getSubstring(strFolio, 6), getSubstring(strSurname, 20) + "," + getSubstring(strTitle, 9) + " " + getSubstring(strName, 9), getSubstring(strAddress, 30), getSubstring(strCity, 30), getSubstring(strCode, 30), getSubstring(strProv, 30), getSubstring(strCountry, 30), getSubstring(strTelNo, 16), getSubstring(strFaxNo, 16), getSubstring(strContactperson, 16), getSubstring(strTaxReg, 16), getSubstring(strCellNo, 16), getSubstring(strEmail, 50), false);
                                    }
                                }
                            }
                        }

                        // Second pass: active accounts of this venue that have an account number
                        // and a transaction in this recon. For month ends this query tests
                        // MonthEndID for equality, which selects the same rows as the single-value
                        // range used in the other queries.
                        sql = "SELECT AccountID,AccountNumber FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID IS NOT NULL AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND AccountNumber IS NOT NULL AND VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString() + " AND " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID IN (SELECT DISTINCT SdTransactions.AccountID FROM SdTransactions WHERE SdTransactions.AccountID IS NOT NULL  AND SdTransactions.ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(false);
                        if (mIsDayEnd)
                        {
                            sql += " AND SdTransactions.SalesReconID=" + mReconID.ToString();
                        }
                        else
                        {
                            sql += " AND SdTransactions.MonthEndID=" + mReconID.ToString();
                        }
                        sql += ")";
                        db.CreateCommand(sql);

                        using (var dr = db.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                var intAccID = dr.GetInt32(0);
                                // A null number becomes an empty code. The query already excludes
                                // null numbers.
                                var strAccNo = dr.IsDBNull(1) ? "" : dr.GetString(1).Trim();

                                if (mAccount == null)
                                { mAccount = new GarletorAccount(); }
                                // An account that fails to load gets no debtor row. Its
                                // transactions are still looked up later by account number.
                                if (mAccount.Load(intAccID, false))
                                {
                                    var strName = mAccount.name;
                                    var strTitle = "";
                                    var strAccom = "";
                                    var strAddress = mAccount.AddressPostalAddress;
                                    var strCity = mAccount.AddressPostalCity;
                                    var strCode = mAccount.AddressPostalCode;
                                    var strProv = mAccount.AddressPostalProv;
                                    var strCountry = mAccount.AddressPostalCntry;
                                    var strTelNo = mAccount.telNo;
                                    var strFaxNo = mAccount.faxNo;
                                    var strCellNo = "";
                                    var strTaxReg = mAccount.VATRegNumber;
                                    var strContactperson = "";
                                    var strEmail = mAccount.emailAddress;

                                    // Accounts are written with the company flag set, which makes
                                    // tInfo38 "N" instead of "Y". The name is cut to 40 characters
                                    // and the VAT registration number fills the tax column.
                                    addCustomer(getSubstring(strAccNo, 6), getSubstring(strName, 40), getSubstring(strAddress, 30), getSubstring(strCity, 30), getSubstring(strCode, 30), getSubstring(strProv, 30), getSubstring(strCountry, 30), getSubstring(strTelNo, 16), getSubstring(strFaxNo, 16), getSubstring(strContactperson, 16), getSubstring(strTaxReg, 16), getSubstring(strCellNo, 16), getSubstring(strEmail, 50), true);
                                }
                            }
                        }

                        // Third pass: active accounts without an account number that still have
                        // transactions in this recon. No debtor row is written for them; only
                        // their names are gathered into pMessage.
                        sql = "SELECT Name,AccountTypeID FROM " + GarletorCache.GetSharedTableName("SdAccounts") + " WHERE AccountID IS NOT NULL AND IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND AccountNumber IS NULL AND VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString() + " AND " + GarletorCache.GetSharedTableName("SdAccounts") + ".AccountID IN (SELECT DISTINCT SdTransactions.AccountID FROM SdTransactions WHERE SdTransactions.AccountID IS NOT NULL  AND SdTransactions.ExcludeMonthEnds=" + DatabaseHandler.SQLBoolean(false);
                        if (mIsDayEnd)
                        {
                            sql += " AND SdTransactions.SalesReconID=" + mReconID.ToString();
                        }
                        else
                        {
                            sql += " AND SdTransactions.MonthEndID>=" + mReconID.ToString() + " AND SdTransactions.MonthEndID<=" + mReconID.ToString();
                        }
                        sql += ")";
                        db.CreateCommand(sql);

                        using (var dr = db.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // An account is reported unless its AccountTypeID is 1 and the
                                // venue has an account number of its own. Only type-1 accounts at
                                // such a venue pass without a mention.
                                if ((dr.GetInt32(1) != 1) || String.IsNullOrEmpty(GarletorCache.ActiveVenue.AccountNumber))
                                {
                                    // The first name is preceded only by a newline and each later
                                    // one by a comma and a newline, so names A and B give
                                    // "\nA,\nB". A null name adds nothing.
                                    if (String.IsNullOrEmpty(pMessage))
                                    { pMessage = pMessage + (dr.IsDBNull(0) ? "" : "\n" + dr.GetString(0).Trim()); }
                                    else
                                    { pMessage = pMessage + (dr.IsDBNull(0) ? "" : ",\n" + dr.GetString(0).Trim()); }
                                }
                            }
                        }

                        // The list is wrapped in a full sentence for the caller, but the export
                        // still carries on. The files are written regardless, and the caller gets
                        // the message afterwards.
                        if (!String.IsNullOrEmpty(pMessage))
                        { pMessage = "The following accounts do not have an account number and will not be exported to pastel. " + pMessage + " . \n\nPlease correct this and try again."; }
                    }


                    // Detailed mode writes one row per transaction. The five kinds (sales, levies,
                    // expenses, payments, reversals) run for reservations, then accounts, then
                    // casual sales, and rows reach the files in that order.
                    if (!mSummarised)
                    {
                        getTransactionInfo(GetChargesSQLWhere(), Enums.transactionType.Reservations, Enums.incomeTypes.sales);
                        getTransactionInfo(GetLeviesSQLWhere(), Enums.transactionType.Reservations, Enums.incomeTypes.levies);
                        getTransactionInfo(GetExpensesSQLWhere(), Enums.transactionType.Reservations, Enums.incomeTypes.expenses);
                        getTransactionInfo(GetPaymentsSQLWhere(), Enums.transactionType.Reservations, Enums.incomeTypes.payments);
                        getTransactionInfo(GetReversalsSQLWhere(), Enums.transactionType.Reservations, Enums.incomeTypes.reversals);

                        getTransactionInfo(GetChargesSQLWhere(), Enums.transactionType.Accounts, Enums.incomeTypes.sales);
                        getTransactionInfo(GetLeviesSQLWhere(), Enums.transactionType.Accounts, Enums.incomeTypes.levies);
                        getTransactionInfo(GetExpensesSQLWhere(), Enums.transactionType.Accounts, Enums.incomeTypes.expenses);
                        getTransactionInfo(GetPaymentsSQLWhere(), Enums.transactionType.Accounts, Enums.incomeTypes.payments);
                        getTransactionInfo(GetReversalsSQLWhere(), Enums.transactionType.Accounts, Enums.incomeTypes.reversals);

                        getTransactionInfo(GetChargesSQLWhere(), Enums.transactionType.CasualSales, Enums.incomeTypes.sales);
                        getTransactionInfo(GetLeviesSQLWhere(), Enums.transactionType.CasualSales, Enums.incomeTypes.levies);
                        getTransactionInfo(GetExpensesSQLWhere(), Enums.transactionType.CasualSales, Enums.incomeTypes.expenses);
                        getTransactionInfo(GetPaymentsSQLWhere(), Enums.transactionType.CasualSales, Enums.incomeTypes.payments);
                        getTransactionInfo(GetReversalsSQLWhere(), Enums.transactionType.CasualSales, Enums.incomeTypes.reversals);
                    }
                    else
                    {
                        String pSQLStr;
                        // Summarised mode starts from SdlGLCodes and full-outer-joins the
                        // transactions on the column that links each kind to a GL code. The
                        // appended WHERE then limits the rows to this recon.
                        pSQLStr = " FULL OUTER JOIN SdTransactions ON SdlGLCodes.ProductID=SdTransactions.ProductID" + GetChargesSQLWhere();
                        getSummarisedTransactionInfo(pSQLStr, Enums.incomeTypes.sales);

                        pSQLStr = " FULL OUTER JOIN SdTransactions ON SdlGLCodes.LevyID=SdTransactions.LevyID" + GetLeviesSQLWhere();
                        getSummarisedTransactionInfo(pSQLStr, Enums.incomeTypes.levies);

                        pSQLStr = " FULL OUTER JOIN SdTransactions ON SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID" + GetExpensesSQLWhere();
                        getSummarisedTransactionInfo(pSQLStr, Enums.incomeTypes.expenses);

                        pSQLStr = " FULL OUTER JOIN SdTransactions ON SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID" + GetPaymentsSQLWhere();
                        getSummarisedTransactionInfo(pSQLStr, Enums.incomeTypes.payments);

                        // A reversal can be of any kind, so its join accepts a GL code that
                        // matches on any of the four link columns.
                        pSQLStr = " FULL OUTER JOIN SdTransactions ON SdlGLCodes.ProductID=SdTransactions.ProductID " +
                        "OR  SdlGLCodes.LevyID=SdTransactions.LevyID " +
                        "OR  SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID " +
                        "OR  SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID" + GetReversalsSQLWhere();
                        getSummarisedTransactionInfo(pSQLStr, Enums.incomeTypes.reversals);
                    }

                    // Closing flushes the buffered rows, so the files may be incomplete on disk
                    // until this point.
                    mCustomerSR.Close();
                    mChargeSR.Close();
                    mPaymentSR.Close();
                }
            }
            catch (Exception ex)
            {
                // The writers are closed before rethrowing so the files are released. The caught
                // exception is kept as InnerException of the new one.
                mCustomerSR.Close();
                mChargeSR.Close();
                mPaymentSR.Close();
                throw new Exception("Could not export details!", ex);
            }
        }

        /// <summary>
        /// Fills the customer cursor with one debtor row and writes it at once. The folio is
        /// upper-cased, and every comma in the name becomes a space. Callers pass the other inputs
        /// already trimmed and cut by getSubstring. The remaining columns are fixed values, except
        /// tInfo17, taken from the venue's PastelCategory, and tInfo38, which is "N" for companies
        /// and "Y" otherwise.
        /// </summary>
        private void addCustomer(String mFolio, String mCustDetails, String mAddress1,
            String mAddress2, String mAddress3, String mAddress4, String mAddress5,
            String mTelNo, String mFaxNo, String mContactPerson, String mVatno, String mCelno, String mEmail,
            Boolean pIsCompany)
        {
            mCustomerCursor.tInfo01 = mFolio.ToUpper();
            mCustomerCursor.tInfo02 = mCustDetails.Replace(",", " ");
            mCustomerCursor.tInfo031 = mAddress1;
            mCustomerCursor.tInfo032 = mAddress2;
            mCustomerCursor.tInfo033 = mAddress3;
            mCustomerCursor.tInfo034 = mAddress4;
            mCustomerCursor.tInfo035 = mAddress5;
            mCustomerCursor.tInfo04 = mTelNo;
            mCustomerCursor.tInfo05 = mFaxNo;

            mCustomerCursor.tInfo06 = mContactPerson;
            mCustomerCursor.tInfo07 = "0";
            mCustomerCursor.tInfo08 = "00";
            mCustomerCursor.tInfo09 = "1";
            mCustomerCursor.tInfo10 = "";
            mCustomerCursor.tInfo111 = "";
            mCustomerCursor.tInfo112 = "";
            mCustomerCursor.tInfo113 = "";
            mCustomerCursor.tInfo114 = "";
            mCustomerCursor.tInfo115 = "";
            mCustomerCursor.tInfo12 = "N";
            mCustomerCursor.tInfo13 = "0";
            mCustomerCursor.tInfo14 = "Y";
            mCustomerCursor.tInfo15 = "1";
            mCustomerCursor.tInfo16 = "Y";
            mCustomerCursor.tInfo17 = GarletorCache.ActiveVenue.PastelCategory.ToString();
            mCustomerCursor.tInfo18 = "00";
            mCustomerCursor.tInfo19 = "30";
            mCustomerCursor.tInfo20 = "999000";
            mCustomerCursor.tInfo211 = "";
            mCustomerCursor.tInfo212 = "";
            mCustomerCursor.tInfo213 = "";
            mCustomerCursor.tInfo214 = "";
            mCustomerCursor.tInfo215 = "";
            mCustomerCursor.tInfo22 = mVatno;
            mCustomerCursor.tInfo23 = "N";
            mCustomerCursor.tInfo24 = mCelno;
            mCustomerCursor.tInfo25 = mEmail;
            mCustomerCursor.tInfo26 = "3";
            mCustomerCursor.tInfo27 = "1";
            mCustomerCursor.tInfo28 = "";
            mCustomerCursor.tInfo29 = "";
            mCustomerCursor.tInfo30 = "";
            mCustomerCursor.tInfo31 = "0";
            mCustomerCursor.tInfo32 = "N";
            mCustomerCursor.tInfo33 = "N";
            mCustomerCursor.tInfo34 = "";
            mCustomerCursor.tInfo35 = "";
            mCustomerCursor.tInfo36 = "";
            mCustomerCursor.tInfo37 = "";
            mCustomerCursor.tInfo38 = pIsCompany ? "N" : "Y";
            mCustomerCursor.tInfo39 = "";
            mCustomerCursor.tInfo40 = "";
            mCustomerCursor.tInfo41 = "";
            mCustomerCursor.tInfo42 = "";

            // Writes immediately through mCustomerSR, which is open only during Export.
            writeCustomerFile();
        }

        /// <summary>
        /// Selects one kind of transaction (pSQLstr comes from a WHERE builder) for one owner type:
        /// accounts, casual sales or reservations. Each row is resolved to a GL code and written
        /// through addTransaction. A row whose GL code can't be found, or whose GL account is
        /// empty, is skipped without notice.
        /// </summary>
        private void getTransactionInfo(String pSQLstr, Enums.transactionType pTransactionType, Enums.incomeTypes pIncomeType)
        {
            String strSQL = "";
            // Casual sales keep "-1" as their account code. addTransaction replaces that value
            // with the CASH01 debtor code.
            String strAccount = "-1";
            String strDesc = "-1";
            var intFolio = -1;
            var intGLCodeId = -1;
            Double dblTaxPerc = 0;

            var intProductId = -1;
            var intLevyId = -1;
            var intPaymentTypeID = -1;
            var intExpenseTypeId = -1;
            var intTaxId = -1;
            var intProdPayExpId = -1;
            var intTranId = -1;
            var blnNegativePrice = false;
            var blnNonAccommodation = false;
            Decimal decAmount;
            decAmount = default(Decimal);
            Decimal decVatAmount;
            decVatAmount = default(Decimal);

            // The three SELECTs differ in their leading columns, so the reader indexes below
            // depend on the branch that built the query. Accounts put AccountID first and
            // ReservationID at 9. pSQLstr already starts with WHERE, so the owner filter is joined
            // with AND.
            if (pTransactionType == Enums.transactionType.Accounts)
            {
                // Reversals negate Amount and Tax1 in the SQL itself. A reversed charge of 100 is
                // read as -100 and written with the sign flipped.
                strSQL = "SELECT AccountID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID,"
                                 + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Amount * -1)" : "Amount")
                                 + ",DateEffective,DateCreated,TransactionID,ReservationID,Comments,"
                                 + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Tax1 * -1)" : "Tax1")
                                 + ",Tax1_TaxID,Tax1Perc"
                        + " FROM SdTransactions" + pSQLstr + " AND AccountID IS NOT NULL";
            }
            else if (pTransactionType == Enums.transactionType.CasualSales)
            {
                // Casual sales are on neither an account nor a reservation. Their columns start at
                // ProductID, one position earlier than for reservations.
                strSQL = "SELECT ProductID,LevyID,PaymentTypeID,ExpenseTypeID,"
                                + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Amount * -1)" : "Amount")
                                + ",DateEffective,DateCreated,TransactionID,Comments,"
                                + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Tax1 * -1)" : "Tax1")
                                + ",Tax1_TaxID,Tax1Perc"
                        + " FROM SdTransactions" + pSQLstr + " AND AccountID IS NULL AND ReservationID IS NULL";
            }
            else if (pTransactionType == Enums.transactionType.Reservations)
            {
                // Reservations are rows that are not on an account but are tied to a reservation.
                // The reservation id is read from column 0.
                strSQL = "SELECT ReservationID,ProductID,LevyID,PaymentTypeID,ExpenseTypeID,"
                                 + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Amount * -1)" : "Amount")
                                 + ",DateEffective,DateCreated,TransactionID,Comments,"
                                 + ((pIncomeType == Enums.incomeTypes.reversals) ? "(Tax1 * -1)" : "Tax1")
                                 + ",Tax1_TaxID,Tax1Perc"
                        + " FROM SdTransactions" + pSQLstr + " AND AccountID IS NULL AND ReservationID IS NOT NULL";
            }

            DateTime dteEffDate;
            DateTime dteCreationDate;

            using (var db = DatabaseHandler.GetDatabaseHandler(""))
            {
                db.CreateCommand(strSQL);
                db.AddParameter("@DateChanged", DbType.DateTime, mReconDate, ParameterDirection.Input);

                using (var dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Reset for every row, so a row that finds no GL code can't reuse the code
                        // resolved for the row before it.
                        intGLCodeId = -1;
                        intProdPayExpId = -1;

                        if (pTransactionType == Enums.transactionType.CasualSales)
                        {
                            strAccount = "-1";
                            intProductId = db.SQLGetId(dr, 0);
                            intLevyId = db.SQLGetId(dr, 1);
                            intPaymentTypeID = db.SQLGetId(dr, 2);
                            intExpenseTypeId = db.SQLGetId(dr, 3);
                            decAmount = dr.GetDecimal(4);
                            dteEffDate = dr.GetDateTime(5);
                            dteCreationDate = dr.GetDateTime(6);
                            intTranId = db.SQLGetId(dr, 7);
                            strDesc = db.SQLGetString(dr, 8);
                            decVatAmount = dr.GetDecimal(9);
                            intTaxId = db.SQLGetId(dr, 10);
                            // A null tax percentage is read as 0.
                            dblTaxPerc = Convert.ToDouble(dr.IsDBNull(11) ? 0 : dr.GetDouble(11));
                            // Casual sales have no folio, so the description column gets no folio
                            // prefix in addTransaction.
                            intFolio = -1;
                        }
                        else if (pTransactionType == Enums.transactionType.Reservations)
                        {
                            // The reservation id serves as both folio and account code, matching
                            // the debtor code written for that reservation.
                            intFolio = db.SQLGetId(dr, 0);
                            strAccount = intFolio.ToString();
                            intProductId = db.SQLGetId(dr, 1);
                            intLevyId = db.SQLGetId(dr, 2);
                            intPaymentTypeID = db.SQLGetId(dr, 3);
                            intExpenseTypeId = db.SQLGetId(dr, 4);
                            decAmount = dr.GetDecimal(5);
                            dteEffDate = dr.GetDateTime(6);
                            dteCreationDate = dr.GetDateTime(7);
                            intTranId = db.SQLGetId(dr, 8);
                            strDesc = db.SQLGetString(dr, 9);
                            decVatAmount = dr.GetDecimal(10);
                            intTaxId = db.SQLGetId(dr, 11);
                            dblTaxPerc = Convert.ToDouble(dr.IsDBNull(12) ? 0 : dr.GetDouble(12));
                        }
                        else
                        {
                            // Account rows post to the account's number. Their ReservationID, if
                            // set, fills intFolio and prefixes the description.
                            strAccount = GarletorAccount.GetAccountNumber(db.SQLGetId(dr, 0));
                            intProductId = db.SQLGetId(dr, 1);
                            intLevyId = db.SQLGetId(dr, 2);
                            intPaymentTypeID = db.SQLGetId(dr, 3);
                            intExpenseTypeId = db.SQLGetId(dr, 4);
                            decAmount = dr.GetDecimal(5);
                            dteEffDate = dr.GetDateTime(6);
                            dteCreationDate = dr.GetDateTime(7);
                            intTranId = db.SQLGetId(dr, 8);
                            intFolio = db.SQLGetId(dr, 9);
                            strDesc = db.SQLGetString(dr, 10);
                            decVatAmount = dr.GetDecimal(11);
                            intTaxId = db.SQLGetId(dr, 12);
                            dblTaxPerc = Convert.ToDouble(dr.IsDBNull(13) ? 0 : dr.GetDouble(13));
                        }
                        // A negative payment type id marks the row as a charge. The flag is later
                        // passed as pIsCharge and sends the row to the Sales file instead of
                        // Receipts.
                        blnNegativePrice = (intPaymentTypeID < 0);
                        // True only for a positive product id that the cache does not flag as
                        // non-accommodation. It is passed as pIsAccom and selects the
                        // accommodation tax codes.
                        blnNonAccommodation = ((intProductId > 0) && (!GarletorCache.IsNonAccommodation(intProductId)));
                        // A charge takes its GL code from the first positive id in the order
                        // product, levy, expense type. GetGLCodeID receives that id in its
                        // matching argument position and -1 in the others.
                        if (blnNegativePrice)
                        {
                            if (intProductId > 0)
                            {
                                // The id counts only if it appears in the cache. An id missing
                                // from the cache leaves intGLCodeId at -1, and the row is skipped.
                                foreach (SdhProduct ap in GarletorCache.Products)
                                {
                                    if (ap.ProductID == intProductId)
                                    {
                                        intGLCodeId = GarletorGLCode.GetGLCodeID(ap.ProductID, -1, -1, -1);
                                        intProdPayExpId = ap.ProductID;
                                        break;
                                    }
                                }
                            }
                            else if (intLevyId > 0)
                            {
                                foreach (Structs.LevyInfo ap in GarletorCache.Levies)
                                {
                                    if (ap.mLevyID == intLevyId)
                                    {
                                        intGLCodeId = GarletorGLCode.GetGLCodeID(-1, -1, -1, ap.mLevyID);
                                        intProdPayExpId = ap.mLevyID;
                                        break;
                                    }
                                }
                            }
                            else if (intExpenseTypeId > 0)
                            {
                                foreach (SdlExpenseType et in GarletorCache.ExpenseTypes)
                                {
                                    if (et.ExpenseTypeID == intExpenseTypeId)
                                    {
                                        intGLCodeId = GarletorGLCode.GetGLCodeID(-1, -1, et.ExpenseTypeID, -1);
                                        intProdPayExpId = et.ExpenseTypeID;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other rows resolve through the payment type alone. A payment type id
                            // of 0 finds no GL code, and the row is skipped.
                            if (intPaymentTypeID > 0)
                            {
                                foreach (SdlPaymentType pt in GarletorCache.PaymentTypes)
                                {
                                    if (pt.PaymentTypeID == intPaymentTypeID)
                                    {
                                        intGLCodeId = GarletorGLCode.GetGLCodeID(-1, pt.PaymentTypeID, -1, -1);
                                        intProdPayExpId = pt.PaymentTypeID;
                                        break;
                                    }
                                }
                            }
                        }

                        // The GL code loaded here is the state addTransaction reads for the
                        // default account and the GL account column.
                        if (intGLCodeId > 0)
                        {
                            mGLCode.Load(intGLCodeId);

                            if (mGLCode.GLAccount != string.Empty)
                            {
                                // Payments are dated by their creation date, other kinds by their
                                // effective date. The account code is cut to 7 characters before
                                // the call.
                                addTransaction(intTranId, intProdPayExpId, blnNegativePrice, intLevyId > 0, blnNonAccommodation, (intPaymentTypeID > 0) ? dteCreationDate : dteEffDate, getSubstring(strAccount, 7), decAmount, intTaxId, dblTaxPerc, decVatAmount, intFolio, strDesc);

                                // Some GL codes ask for an offsetting row. The same transaction is
                                // written again to the reverse account with amount and VAT
                                // negated, so 250 and 35 are followed by -250 and -35.
                                if (mGLCode.GenerateReversal)
                                {
                                    addTransaction(intTranId, intProdPayExpId, blnNegativePrice, intLevyId > 0, blnNonAccommodation, (intPaymentTypeID > 0) ? dteCreationDate : dteEffDate, getSubstring(mGLCode.ReverseAccount, 7), decAmount * -1, intTaxId, dblTaxPerc, decVatAmount * -1, intFolio, strDesc);
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Totals one kind of transaction for each combination of GL account, tax code, tax
        /// percentage and payment type (and account, when grouping). It writes one row per non-zero
        /// total through addSummarisedTransaction. Rows post to the venue's debtor control account.
        /// When grouping, they post instead to the transaction account's number, or to the guest
        /// control account if there is no account.
        /// </summary>
        private void getSummarisedTransactionInfo(String pSQLstr, Enums.incomeTypes pIncomeType)
        {
            var intGLCodeId = -1;
            var strSQL = "";
            var strAccount = "-1";
            var intTaxId = -1;
            Double dblTaxPerc = 0;

            var intProductId = -1;
            var intLevyId = -1;
            int intAccId;
            var blnNegativePrice = false;
            var blnNonAccommodation = false;
            Decimal decAmount;
            decAmount = default(Decimal);
            Decimal decVatAmount;
            decVatAmount = default(Decimal);

            // For each GL account the subqueries pick one GL code row's id, product id and levy
            // id. GL codes that share a GL account are therefore merged, and the product and levy
            // flags come from that one row.
            strSQL = "SELECT SdlGLCodes.GLAccount,(SELECT TOP 1 SdlGLCodes_5.GLCodeID FROM SdlGLCodes AS SdlGLCodes_5 WHERE (GLAccount = SdlGLCodes.GLAccount))" +
            ",(SELECT TOP 1 SdlGLCodes_1.ProductID FROM SdlGLCodes AS SdlGLCodes_1 WHERE (GLAccount = SdlGLCodes.GLAccount))" +
            ",(SELECT TOP 1 SdlGLCodes_2.LevyID FROM SdlGLCodes AS SdlGLCodes_2 WHERE (GLAccount = SdlGLCodes.GLAccount))"
             + ((pIncomeType == Enums.incomeTypes.reversals) ? ",(SUM(SdTransactions.Amount) * -1)" : ",SUM(SdTransactions.Amount)")
             + ((pIncomeType == Enums.incomeTypes.reversals) ? ",(SUM(SdTransactions.Tax1) * -1)" : ",SUM(SdTransactions.Tax1)")
             + ",SdTransactions.Tax1_TaxID,SdTransactions.Tax1Perc,SdTransactions.PaymentTypeID";
            // AccountID must be added both to the SELECT, where it becomes column 9, and to the
            // GROUP BY, which the matching block below does.
            if (mGroupAccounts)
            {
                strSQL += ",SdTransactions.AccountID";
            }
            strSQL += " FROM SdlGLCodes" + pSQLstr + " GROUP BY SdlGLCodes.GLAccount";
            if (mGroupAccounts)
            {
                strSQL += ",SdTransactions.AccountID";
            }
            strSQL += ",SdTransactions.Tax1_TaxID,SdTransactions.Tax1Perc,SdTransactions.PaymentTypeID";
            // A group whose amounts sum to zero, such as a charge fully reversed within the same
            // group, produces no row. The ordering keeps rows of one GL account together in the
            // files.
            strSQL += " HAVING (SUM(SdTransactions.Amount) <> 0) ORDER BY SdlGLCodes.GLAccount";

            using (var db = DatabaseHandler.GetDatabaseHandler(""))
            {
                db.CreateCommand(strSQL);
                db.AddParameter("@DateChanged", DbType.DateTime, mReconDate, ParameterDirection.Input);

                using (var dr = db.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Column 0, the GL account text, isn't read. The GL account is taken from
                        // mGLCode after it is loaded by the id in column 1.
                        intGLCodeId = db.SQLGetId(dr, 1);
                        intProductId = db.SQLGetId(dr, 2);
                        intLevyId = db.SQLGetId(dr, 3);
                        decAmount = dr.GetDecimal(4);
                        decVatAmount = dr.GetDecimal(5);
                        intTaxId = db.SQLGetId(dr, 6);
                        dblTaxPerc = Convert.ToDouble(dr.IsDBNull(7) ? 0 : dr.GetDouble(7));
                        var intPaymentTypeId = db.SQLGetId(dr, 8);
                        // When grouping, a positive AccountID posts to that account's number and
                        // any other row posts to the guest control account. Without grouping,
                        // every row posts to the debtor control account.
                        if (mGroupAccounts)
                        {
                            intAccId = db.SQLGetId(dr, 9);
                            if (intAccId > 0)
                            {
                                strAccount = GarletorAccount.GetAccountNumber(intAccId);
                            }
                            else
                            {
                                strAccount = GarletorCache.ActiveVenue.PastelGuestControlAccount;
                            }
                        }
                        else
                        {
                            strAccount = GarletorCache.ActiveVenue.PastelDebtorControlAccount;
                        }

                        // Same charge and accommodation tests as the detailed path, applied to the
                        // group's payment type id and its one product id.
                        blnNegativePrice = (intPaymentTypeId < 0);
                        blnNonAccommodation = ((intProductId > 0) && (!GarletorCache.IsNonAccommodation(intProductId)));

                        if (intGLCodeId > 0)
                        {
                            mGLCode.Load(intGLCodeId);

                            if (mGLCode.GLAccount != string.Empty)
                            {
                                addSummarisedTransaction(blnNegativePrice, intLevyId > 0, blnNonAccommodation, getSubstring(strAccount, 7), decAmount, intTaxId, dblTaxPerc, decVatAmount, mGLCode.GLAccount, mGLCode.GLAccountDescription, mGLCode.DefaultAccount);

                                // Offsetting total on the reverse account, with amount and VAT
                                // negated, as in the detailed path.
                                if (mGLCode.GenerateReversal)
                                {
                                    addSummarisedTransaction(blnNegativePrice, intLevyId > 0, blnNonAccommodation, getSubstring(mGLCode.ReverseAccount, 7), decAmount * -1, intTaxId, dblTaxPerc, decVatAmount * -1, mGLCode.GLAccount, mGLCode.GLAccountDescription, mGLCode.DefaultAccount);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a month into a period counted from the month after YearEnd. With YearEnd 2, March
        /// gives 3-2=1, February gives 2+12-2=12 and January gives 1+12-2=11. For YearEnd from 1 to
        /// 12 the result is always 1 to 12.
        /// </summary>
        private Int32 getPeriod(DateTime pEffDate)
        {
            var intPeriod = -1;
            if (pEffDate.Month <= GarletorCache.ActiveVenue.YearEnd)
            { intPeriod = (pEffDate.Month + 12) - GarletorCache.ActiveVenue.YearEnd; }
            else
            { intPeriod = (pEffDate.Month) - GarletorCache.ActiveVenue.YearEnd; }

            return intPeriod;
        }

        /// <summary>
        /// Builds one detailed transaction row in the cursor. Charges are written to the Sales file
        /// and other rows to the Receipts file. It relies on mGLCode having been loaded by the
        /// caller.
        /// </summary>
        private void addTransaction(Int32 pTranID, Int32 pProdPayExpID,
            Boolean pIsCharge, Boolean pIsLevy, Boolean pIsAccom,
        DateTime pEffDate, String pFolio, Decimal pAmount, Int32 pVatID, Double pVatPerc, Decimal pVatAmount, Int32 pFromFolio, String pDesc)
        {
            // A row without a tax id keeps the venue's zero-rated code.
            var intVatCode = GarletorCache.ActiveVenue.ZeroRatedTaxCode;

            // Casual sales arrive as "-1", which stays "-1" after the cut to 7, and post to the
            // CASH01 debtor instead.
            if (pFolio == "-1")
            {
                pFolio = "CASH01";
            }

            mTransactionCursor.tInfo01 = getPeriod(pEffDate);
            // Date column in dd/MM/yyyy form, built with AlterDate padding. Day 5 of month 3 gives
            // "05/03/" followed by the year.
            mTransactionCursor.tInfo02 = AlterDate(pEffDate.Day) + "/" + AlterDate(pEffDate.Month) + "/" + pEffDate.Year.ToString();
            mTransactionCursor.tInfo03 = GarletorCache.ActiveVenue.GDCCharacter;

            // A GL code with a default account posts there instead of to the folio. The code is
            // cut to 7 characters when the venue's GDC character is "G", and to 6 otherwise, the
            // same width as debtor codes in the Debtors file.
            if (mGLCode.DefaultAccount.Trim() != "")
            {
                if (mTransactionCursor.tInfo03 == "G")
                {
                    mTransactionCursor.tInfo04 = getSubstring(mGLCode.DefaultAccount, 7);
                }
                else
                {
                    mTransactionCursor.tInfo04 = getSubstring(mGLCode.DefaultAccount, 6);
                }
            }
            else
            {
                if (mTransactionCursor.tInfo03 == "G")
                {
                    mTransactionCursor.tInfo04 = getSubstring(pFolio.ToUpper(), 7);
                }
                else
                {
                    mTransactionCursor.tInfo04 = getSubstring(pFolio.ToUpper(), 6);
                }
            }

            // A charge carries the recon month as its reference, formatted MMMyyyy: the
            // abbreviated month name in the current culture followed by the four-digit year. Other
            // rows carry the folio cut to 8.
            if (pIsCharge)
            {
                mTransactionCursor.tInfo05 = mReconDate.ToString("MMMyyyy");
            }
            else
            {
                mTransactionCursor.tInfo05 = getSubstring(pFolio.ToUpper(), 8);
            }

            // A row with a folio gets it as a prefix to its description: folio 1234 and "Room"
            // give "1234 - Room", which is then cut to 36 characters.
            if (pFromFolio > 0)
            {
                var strOwner = pFromFolio.ToString() + " - " + pDesc;
                mTransactionCursor.tInfo06 = getSubstring(strOwner, 36);
            }
            else
            {
                mTransactionCursor.tInfo06 = getSubstring(pDesc, 36);
            }

            mTransactionCursor.tInfo07 = pAmount;

            // With a tax id, accommodation rows use the standard accommodation code. They switch
            // to the long-stay code when the row's percentage exactly equals the rule's or is 8.4.
            // Other rows use the rule's own reference number when the percentages match and that
            // number is positive, and otherwise the venue's primary code.
            if (pVatID > 0)
            {
                var tRateInfo = SdhTaxes.GetTaxInfo(pVatID);
                if (pIsAccom)
                {
                    intVatCode = GarletorCache.ActiveVenue.StandardAccommodationTaxCode;
                    if (tRateInfo.mRulePercentage == pVatPerc || pVatPerc == 8.4)
                    {
                        intVatCode = GarletorCache.ActiveVenue.LongStayTaxCode;
                    }
                }
                else
                {
                    if (tRateInfo.mRulePercentage == pVatPerc && tRateInfo.mRuleRefNumber > 0)
                    {
                        intVatCode = tRateInfo.mRuleRefNumber;
                    }
                    else
                    {
                        intVatCode = GarletorCache.ActiveVenue.PrimaryTaxCode;
                    }
                }
            }
            mTransactionCursor.tInfo08 = intVatCode;
            mTransactionCursor.tInfo09 = pVatAmount;

            mTransactionCursor.tInfo11 = "";
            // The GL account is read again by the loaded mGLCode's id and cut to 7 characters.
            mTransactionCursor.tInfo12 = getSubstring(GarletorGLCode.GetGLAccount(mGLCode.GLCodeID), 7);
            mTransactionCursor.tInfo13 = 0;
            mTransactionCursor.tInfo14 = 0;
            mTransactionCursor.tInfo15 = 0;
            mTransactionCursor.tInfo16 = 0;
            mTransactionCursor.tInfo17 = 0;
            // The amount appears twice, in tInfo07 and in the last column.
            mTransactionCursor.tInfo18 = pAmount;

            // Charges leave tInfo10 empty; other rows set it to "A".
            if (pIsCharge)
            {
                mTransactionCursor.tInfo10 = "";
            }
            else
            {
                mTransactionCursor.tInfo10 = "A";
            }

            if (pIsCharge)
            {
                writeTransactionFile(mChargeSR);
            }
            else
            {
                writeTransactionFile(mPaymentSR);
            }
        }

        /// <summary>
        /// Uses the same layout and tax-code rules as addTransaction for one summarised total, with
        /// some differences. Period and date come from ReconDate, and the description is the GL
        /// account description cut to 36. The GL account and default account arrive as arguments,
        /// not from mGLCode. There is no CASH01 substitution and no folio prefix.
        /// </summary>
        private void addSummarisedTransaction(Boolean pIsCharge, Boolean pIsLevy, Boolean pIsAccom,
           String pFolio, Decimal pAmount, Int32 pVatID, Double pVatPerc, Decimal pVatAmount, String pGLAccount, String pGLAccountDescription, String pGLDefaultAccount)
        {
            var intVatCode = GarletorCache.ActiveVenue.ZeroRatedTaxCode;

            mTransactionCursor.tInfo01 = getPeriod(mReconDate);
            mTransactionCursor.tInfo02 = AlterDate(mReconDate.Day) + "/" + AlterDate(mReconDate.Month) + "/" + mReconDate.Year.ToString();
            mTransactionCursor.tInfo03 = GarletorCache.ActiveVenue.GDCCharacter;

            if (pGLDefaultAccount.Trim() != "")
            {
                if (mTransactionCursor.tInfo03 == "G")
                {
                    mTransactionCursor.tInfo04 = getSubstring(pGLDefaultAccount, 7);
                }
                else
                {
                    mTransactionCursor.tInfo04 = getSubstring(pGLDefaultAccount, 6);
                }
            }
            else
            {
                if (mTransactionCursor.tInfo03 == "G")
                {
                    mTransactionCursor.tInfo04 = getSubstring(pFolio.ToUpper(), 7);
                }
                else
                {
                    mTransactionCursor.tInfo04 = getSubstring(pFolio.ToUpper(), 6);
                }
            }

            if (pIsCharge)
            {
                mTransactionCursor.tInfo05 = mReconDate.ToString("MMMyyyy");
            }
            else
            {
                mTransactionCursor.tInfo05 = getSubstring(pFolio.ToUpper(), 8);
            }
            mTransactionCursor.tInfo06 = getSubstring(pGLAccountDescription, 36);
            mTransactionCursor.tInfo07 = pAmount;

            if (pVatID > 0)
            {
                var tRateInfo = SdhTaxes.GetTaxInfo(pVatID);
                if (pIsAccom)
                {
                    intVatCode = GarletorCache.ActiveVenue.StandardAccommodationTaxCode;
                    if (tRateInfo.mRulePercentage == pVatPerc || pVatPerc == 8.4)
                    {
                        intVatCode = GarletorCache.ActiveVenue.LongStayTaxCode;
                    }
                }
                else
                {
                    if (tRateInfo.mRulePercentage == pVatPerc && tRateInfo.mRuleRefNumber > 0)
                    {
                        intVatCode = tRateInfo.mRuleRefNumber;
                    }
                    else
                    {
                        intVatCode = GarletorCache.ActiveVenue.PrimaryTaxCode;
                    }
                }
            }
            mTransactionCursor.tInfo08 = intVatCode;
            mTransactionCursor.tInfo09 = pVatAmount;

            mTransactionCursor.tInfo11 = "";
            mTransactionCursor.tInfo12 = getSubstring(pGLAccount, 7);
            mTransactionCursor.tInfo13 = 0;
            mTransactionCursor.tInfo14 = 0;
            mTransactionCursor.tInfo15 = 0;
            mTransactionCursor.tInfo16 = 0;
            mTransactionCursor.tInfo17 = 0;
            mTransactionCursor.tInfo18 = pAmount;

            if (pIsCharge)
            {
                mTransactionCursor.tInfo10 = "";
            }
            else
            {
                mTransactionCursor.tInfo10 = "A";
            }

            if (pIsCharge)
            {
                writeTransactionFile(mChargeSR);
            }
            else
            {
                writeTransactionFile(mPaymentSR);
            }
        }

        /// <summary>
        /// Joins the 54 cursor fields into one line, each wrapped in double quotes and separated by
        /// commas. StringNA maps null or empty address, phone and contact fields to "". Values are
        /// written without escaping.
        /// </summary>
        private void writeCustomerFile()
        {
            mCustomerSR.WriteLine("\"" + mCustomerCursor.tInfo01 + StringQuotes()
                + mCustomerCursor.tInfo02 + StringQuotes()
                + StringNA(mCustomerCursor.tInfo031) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo032) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo033) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo034) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo035) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo04) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo05) + StringQuotes()
                + StringNA(mCustomerCursor.tInfo06) + StringQuotes()
                + mCustomerCursor.tInfo07 + StringQuotes()
                + mCustomerCursor.tInfo08 + StringQuotes()
                + mCustomerCursor.tInfo09 + StringQuotes()
                + mCustomerCursor.tInfo10 + StringQuotes()
                + mCustomerCursor.tInfo111 + StringQuotes()
                + mCustomerCursor.tInfo112 + StringQuotes()
                + mCustomerCursor.tInfo113 + StringQuotes()
                + mCustomerCursor.tInfo114 + StringQuotes()
                + mCustomerCursor.tInfo115 + StringQuotes()
                + mCustomerCursor.tInfo12 + StringQuotes()
                + mCustomerCursor.tInfo13 + StringQuotes()
                + mCustomerCursor.tInfo14 + StringQuotes()
                + mCustomerCursor.tInfo15 + StringQuotes()
                + mCustomerCursor.tInfo16 + StringQuotes()
                + mCustomerCursor.tInfo17 + StringQuotes()
                + mCustomerCursor.tInfo18 + StringQuotes()
                + mCustomerCursor.tInfo19 + StringQuotes()
                + mCustomerCursor.tInfo20 + StringQuotes()
                + mCustomerCursor.tInfo211 + StringQuotes()
                + mCustomerCursor.tInfo212 + StringQuotes()
                + mCustomerCursor.tInfo213 + StringQuotes()
                + mCustomerCursor.tInfo214 + StringQuotes()
                + mCustomerCursor.tInfo215 + StringQuotes()
                + mCustomerCursor.tInfo22 + StringQuotes()
                + mCustomerCursor.tInfo23 + StringQuotes()
                + mCustomerCursor.tInfo24 + StringQuotes()
                + mCustomerCursor.tInfo25 + StringQuotes()
                + mCustomerCursor.tInfo26 + StringQuotes()
                + mCustomerCursor.tInfo27 + StringQuotes()
                + mCustomerCursor.tInfo28 + StringQuotes()
                + mCustomerCursor.tInfo29 + StringQuotes()
                + mCustomerCursor.tInfo30 + StringQuotes()
                + mCustomerCursor.tInfo31 + StringQuotes()
                + mCustomerCursor.tInfo32 + StringQuotes()
                + mCustomerCursor.tInfo33 + StringQuotes()
                + mCustomerCursor.tInfo34 + StringQuotes()
                + mCustomerCursor.tInfo35 + StringQuotes()
                + mCustomerCursor.tInfo36 + StringQuotes()
                + mCustomerCursor.tInfo37 + StringQuotes()
                + mCustomerCursor.tInfo38 + StringQuotes()
                + mCustomerCursor.tInfo39 + StringQuotes()
                + mCustomerCursor.tInfo40 + StringQuotes()
                + mCustomerCursor.tInfo41 + StringQuotes()
                + mCustomerCursor.tInfo42 + "\"");
        }

        /// <summary>
        /// Writes the 18 transaction fields to the given writer in the same quoted form. Numbers
        /// use their default ToString, so the decimal separator follows the current culture.
        /// </summary>
        private void writeTransactionFile(StreamWriter sr)
        {
            sr.WriteLine("\"" + mTransactionCursor.tInfo01.ToString() + StringQuotes()
            + mTransactionCursor.tInfo02 + StringQuotes()
            + mTransactionCursor.tInfo03 + StringQuotes()
            + mTransactionCursor.tInfo04 + StringQuotes()
            + mTransactionCursor.tInfo05 + StringQuotes()
            + mTransactionCursor.tInfo06 + StringQuotes()
            + mTransactionCursor.tInfo07.ToString() + StringQuotes()
            + mTransactionCursor.tInfo08.ToString() + StringQuotes()
            + mTransactionCursor.tInfo09.ToString() + StringQuotes()
            + mTransactionCursor.tInfo10 + StringQuotes()
            + mTransactionCursor.tInfo11 + StringQuotes()
            + mTransactionCursor.tInfo12 + StringQuotes()
            + mTransactionCursor.tInfo13.ToString() + StringQuotes()
            + mTransactionCursor.tInfo14.ToString() + StringQuotes()
            + mTransactionCursor.tInfo15.ToString() + StringQuotes()
            + mTransactionCursor.tInfo16.ToString() + StringQuotes()
            + mTransactionCursor.tInfo17.ToString() + StringQuotes()
            + mTransactionCursor.tInfo18.ToString() + "\"");
        }

        /// <summary>
        /// Trims, cuts to at most lenght characters, then trims again, so a space left at the cut
        /// end is removed: "AB CD" cut to 3 gives "AB". A null input throws NullReferenceException,
        /// so callers must pass a string.
        /// </summary>
        private String getSubstring(String tStr, Int32 lenght)
        {
            String strTemp;
            if (tStr.Trim().Length > lenght)
            {
                strTemp = tStr.Trim().Substring(0, lenght);
            }
            else
            {
                strTemp = tStr.Trim();
            }
            return strTemp.Trim();
        }

        /// <summary>
        /// Maps null or empty to "" and returns any other value unchanged.
        /// </summary>
        private String StringNA(String pString)
        {
            if (String.IsNullOrEmpty(pString)) { return ""; }
            else { return pString; }
        }

        /// <summary>
        /// The separator between two quoted values: a closing quote, a comma and an opening quote.
        /// Each writer adds the first opening and the last closing quote itself. Back-to-back
        /// separators produce empty columns.
        /// </summary>
        private String StringQuotes()
        {
            return "\",\"";
        }

        /// <summary>
        /// Pads values 0 to 9 with a leading zero: 7 gives "07" and 12 gives "12". Values of three
        /// or more digits, such as a year, pass through unchanged.
        /// </summary>
        private String AlterDate(Int32 pDte)
        {
            String strDate;
            if (pDte < 10)
            {
                strDate = "0" + pDte.ToString();
            }
            else
            {
                strDate = pDte.ToString();
            }

            return strDate;
        }

        /// <summary>
        /// The instance form uses the recon id as both ends of the range and follows the instance's
        /// day-end flag.
        /// </summary>
        public String GetChargesSQLWhere()
        {
            return getChargeSQLWhere(mReconID, mReconID, mIsDayEnd);
        }

        /// <summary>
        /// The static form is always month-end. It covers MonthEndID from pFromMonthEndID to
        /// pToMonthEndID inclusive and needs no instance state.
        /// </summary>
        public static String GetChargesSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID)
        {
            return getChargeSQLWhere(pFromMonthEndID, pToMonthEndID, false);
        }

        /// <summary>
        /// The string starts with a space and WHERE, so callers append it straight after a FROM or
        /// JOIN clause and may add further AND terms. In day-end mode only pFromMonthEndID is used,
        /// compared with SalesReconID. The filter selects rows with a ProductID.
        /// </summary>
        private static String getChargeSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID, Boolean pIsDayEnd)
        {
            var strSQL = " WHERE SdTransactions.ProductID IS NOT NULL AND ExcludeMonthEnds="
                    + DatabaseHandler.SQLBoolean(false);
            if (pIsDayEnd)
            {
                strSQL += " AND SdTransactions.SalesReconID=" + pFromMonthEndID.ToString();
            }
            else
            {
                strSQL += " AND SdTransactions.MonthEndID>=" + pFromMonthEndID.ToString()
                    + " AND SdTransactions.MonthEndID<=" + pToMonthEndID.ToString();
            }

            return strSQL;
        }

        /// <summary>
        /// Instance form for levies: recon id as both ends of the range and the instance's day-end
        /// flag.
        /// </summary>
        public String GetLeviesSQLWhere()
        {
            return getLeviesSQLWhere(mReconID, mReconID, mIsDayEnd);
        }

        /// <summary>
        /// Static month-end form for levies over an inclusive MonthEndID range.
        /// </summary>
        public static String GetLeviesSQL(Int32 pFromMonthEndID, Int32 pToMonthEndID)
        {
            return getLeviesSQLWhere(pFromMonthEndID, pToMonthEndID, false);
        }

        /// <summary>
        /// Same shape as the charge builder, but selects rows with a LevyID.
        /// </summary>
        private static String getLeviesSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID, Boolean pIsDayEnd)
        {
            var strSQL = " WHERE SdTransactions.LevyID IS NOT NULL AND ExcludeMonthEnds="
                    + DatabaseHandler.SQLBoolean(false);
            if (pIsDayEnd)
            {
                strSQL = strSQL + " AND SdTransactions.SalesReconID=" + pFromMonthEndID.ToString();
            }
            else
            {
                strSQL = strSQL + " AND SdTransactions.MonthEndID>=" + pFromMonthEndID.ToString()
                    + " AND SdTransactions.MonthEndID<=" + pToMonthEndID.ToString();
            }

            return strSQL;
        }

        /// <summary>
        /// Instance form for expenses: recon id as both ends of the range and the instance's
        /// day-end flag.
        /// </summary>
        public String GetExpensesSQLWhere()
        {
            return getExpensesSQLWhere(mReconID, mReconID, mIsDayEnd);
        }

        /// <summary>
        /// Static month-end form for expenses over an inclusive MonthEndID range.
        /// </summary>
        public static String GetExpensesSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID)
        {
            return getExpensesSQLWhere(pFromMonthEndID, pToMonthEndID, false);
        }

        /// <summary>
        /// Same shape as the charge builder, but selects rows with an ExpenseTypeID.
        /// </summary>
        private static String getExpensesSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID, Boolean pIsDayEnd)
        {
            var strSQL = " WHERE SdTransactions.ExpenseTypeID IS NOT NULL AND ExcludeMonthEnds="
                    + DatabaseHandler.SQLBoolean(false);
            if (pIsDayEnd)
            {
                strSQL = strSQL + " AND SdTransactions.SalesReconID=" + pFromMonthEndID.ToString();
            }
            else
            {
                strSQL = strSQL + " AND SdTransactions.MonthEndID>=" + pFromMonthEndID.ToString()
                    + " AND SdTransactions.MonthEndID<=" + pToMonthEndID.ToString();
            }

            return strSQL;
        }

        /// <summary>
        /// Instance form for payments: recon id as both ends of the range and the instance's
        /// day-end flag.
        /// </summary>
        public String GetPaymentsSQLWhere()
        {
            return getPaymentsSQLWhere(mReconID, mReconID, mIsDayEnd);
        }

        /// <summary>
        /// Static month-end form for payments over an inclusive MonthEndID range.
        /// </summary>
        public static String GetPaymentsSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID)
        {
            return getPaymentsSQLWhere(pFromMonthEndID, pToMonthEndID, false);
        }

        /// <summary>
        /// Same shape as the charge builder, but selects rows with a PaymentTypeID.
        /// </summary>
        private static String getPaymentsSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID, Boolean pIsDayEnd)
        {
            var strSQL = " WHERE SdTransactions.PaymentTypeID IS NOT NULL AND ExcludeMonthEnds="
                    + DatabaseHandler.SQLBoolean(false);
            if (pIsDayEnd)
            {
                strSQL = strSQL + " AND SdTransactions.SalesReconID=" + pFromMonthEndID.ToString();
            }
            else
            {
                strSQL = strSQL + " AND SdTransactions.MonthEndID>=" + pFromMonthEndID.ToString()
                    + " AND SdTransactions.MonthEndID<=" + pToMonthEndID.ToString();
            }

            return strSQL;
        }

        /// <summary>
        /// Instance form for reversals: recon id as both ends of the range and the instance's
        /// day-end flag.
        /// </summary>
        public String GetReversalsSQLWhere()
        {
            return getReversalsSQLWhere(mReconID, mReconID, mIsDayEnd);
        }

        /// <summary>
        /// Static month-end form for reversals over an inclusive Reversed_MonthEndID range.
        /// </summary>
        public static String GetReversalsSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID)
        {
            return getReversalsSQLWhere(pFromMonthEndID, pToMonthEndID, false);
        }

        /// <summary>
        /// Selects rows with a Cancel_TransactionID. They are matched on Reversed_SalesReconID or
        /// Reversed_MonthEndID instead of the recon columns the other builders use.
        /// </summary>
        private static String getReversalsSQLWhere(Int32 pFromMonthEndID, Int32 pToMonthEndID, Boolean pIsDayEnd)
        {
            var strSQL = " WHERE SdTransactions.Cancel_TransactionID IS NOT NULL AND ExcludeMonthEnds="
                    + DatabaseHandler.SQLBoolean(false);
            if (pIsDayEnd)
            {
                strSQL = strSQL + " AND SdTransactions.Reversed_SalesReconID=" + pFromMonthEndID.ToString();
            }
            else
            {
                strSQL = strSQL + " AND SdTransactions.Reversed_MonthEndID>=" + pFromMonthEndID.ToString()
                    + " AND SdTransactions.Reversed_MonthEndID<=" + pToMonthEndID.ToString();
            }

            return strSQL;
        }

        /// <summary>
        /// Writes a Suppliers file stamped with pDate: a header line, then lines for each GRV
        /// invoice whose Reference parses to a positive id found in pInvoices. Each distinct tax
        /// percentage yields up to two lines, first the general-expense total and then the rest,
        /// and a zero total gives no line. Returns false for a null or empty GRV list, or on any
        /// error, which is logged. Otherwise it returns true, even if no lines follow the header.
        /// </summary>
        public Boolean AccountingSummarySuppliersExport(List<Structs.AccountingGRVInvoices> pGRVInvoices, List<SdhInvoice> pInvoices, DateTime pDate)
        {
            if (pGRVInvoices == null || pGRVInvoices.Count <= 0)
            { return false; }
            try
            {
                var strWave = mExportFileHandler.GetExportPath();

                var strDay = AlterDate(pDate.Day);
                var strMonth = AlterDate(pDate.Month);
                var strYr = pDate.Year.ToString();
                var strDateStr = strDay + strMonth + strYr;

                var strHour = AlterDate(pDate.Hour);
                var strMin = AlterDate(pDate.Minute);
                var strSec = AlterDate(pDate.Second);
                var strTimeStr = strHour + strMin + strSec;

                if (!Directory.Exists(strWave)) { Directory.CreateDirectory(strWave); }

                // Any file with the same name and stamp is removed before writing. The writer
                // below creates a fresh file rather than appending.
                if (File.Exists(strWave + strDateStr.Trim() + "Suppliers" + strTimeStr.Trim() + ".csv"))
                { File.Delete(strWave + strDateStr.Trim() + "Suppliers" + strTimeStr.Trim() + ".csv"); }

                using (var sr = new StreamWriter(strWave + strDateStr.Trim() + "Suppliers" + strTimeStr.Trim() + ".csv"))
                {
                    // The header's fixed labels "1", "1", "0", "0", "0" sit in the same five
                    // columns that the data lines leave empty, so header and data line up column
                    // for column.
                    sr.WriteLine("\"Month"
                       + StringQuotes()
                       + "Date"
                       + StringQuotes()
                       + StringQuotes()
                       + "Inv nr"
                       + StringQuotes()
                       + "Supplier Code"
                       + StringQuotes()
                       + "Supplier name"
                       + StringQuotes()
                       + "Tax Incl"
                       + StringQuotes()
                       + "Tax %"
                       + StringQuotes()
                       + "Tax"
                       + StringQuotes()
                       + StringQuotes()
                       + StringQuotes()
                       + "GL Code"
                       + StringQuotes()
                       + "1"
                       + StringQuotes()
                       + "1"
                       + StringQuotes()
                       + "0"
                       + StringQuotes()
                       + "0"
                       + StringQuotes()
                       + "0"
                       + StringQuotes()
                       + "Tax Incl\"");

                    Decimal balance, taxBal;
                    balance = default(Decimal);
                    taxBal = default(Decimal);

                    for (var i = 0; i < pGRVInvoices.Count; i++)
                    {
                        // An empty or non-numeric Reference leaves gVoiceID at -1 or 0, and the
                        // invoice is skipped.
                        var gVoiceID = -1;
                        if (!String.IsNullOrEmpty(pGRVInvoices[i].Reference))
                        { Int32.TryParse(pGRVInvoices[i].Reference, out gVoiceID); }

                        if (gVoiceID > 0)
                        {
                            for (var j = 0; j < pInvoices.Count; j++)
                            {
                                if (gVoiceID == pInvoices[j].InvoiceID)
                                {
                                    // The distinct tax percentages among the invoice's
                                    // transactions, in first-seen order. Each one gets lines of
                                    // its own.
                                    var taxPerList = new List<Double>();
                                    for (var k = 0; k < pInvoices[j].Transactions.Count; k++)
                                    { if (!taxPerList.Contains(pInvoices[j].Transactions[k].Tax1Perc)) { taxPerList.Add(pInvoices[j].Transactions[k].Tax1Perc); } }

                                    for (var m = 0; m < taxPerList.Count; m++)
                                    {
                                        balance = default(Decimal);
                                        taxBal = default(Decimal);
                                        // First pass: totals only the general-expense transactions
                                        // at this percentage (pGenExpense true).
                                        getBalance(gVoiceID, pInvoices[j].Transactions, true, out balance, out taxBal, taxPerList[m]);

                                        if (balance != 0)
                                        {
                                            // The month column counts from March: month 3 gives 1,
                                            // 12 gives 10, 1 gives 11 and 2 gives 12. It uses the
                                            // pDate passed in, not the invoice date.
                                            sr.WriteLine("\"" + (pDate.Month > 2 ? pDate.Month - 2 : 10 + pDate.Month).ToString() + StringQuotes()
                                                + pGRVInvoices[i].InvoiceDate.ToShortDateString() + StringQuotes()
                                                + StringQuotes()
                                                + pGRVInvoices[i].Reference + StringQuotes()
                                                + pGRVInvoices[i].SupplierCode + StringQuotes()
                                                + pGRVInvoices[i].SupplierName + StringQuotes()
                                                + balance.ToString() + StringQuotes()
                                                + taxPerList[m].ToString("0.00") + StringQuotes()
                                                + taxBal.ToString() + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + pGRVInvoices[i].GLCode + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + balance.ToString() + "\"");
                                        }
                                    }

                                    // Second pass over the same percentages, for transactions that
                                    // are not general expenses.
                                    for (var l = 0; l < taxPerList.Count; l++)
                                    {
                                        balance = default(Decimal);
                                        taxBal = default(Decimal);
                                        getBalance(gVoiceID, pInvoices[j].Transactions, false, out balance, out taxBal, taxPerList[l]);

                                        if (balance != 0)
                                        {
                                            sr.WriteLine("\"" + (pDate.Month > 2 ? pDate.Month - 2 : 10 + pDate.Month).ToString() + StringQuotes()
                                                + pGRVInvoices[i].InvoiceDate.ToShortDateString() + StringQuotes()
                                                + StringQuotes()
                                                + pGRVInvoices[i].Reference + StringQuotes()
                                                + pGRVInvoices[i].SupplierCode + StringQuotes()
                                                + pGRVInvoices[i].SupplierName + StringQuotes()
                                                + balance.ToString() + StringQuotes()
                                                + taxPerList[l].ToString("0.00") + StringQuotes()
                                                + taxBal.ToString() + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + pGRVInvoices[i].GLCode + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + StringQuotes()
                                                + balance.ToString() + "\"");
                                        }
                                    }
                                    // Only the first invoice with a matching id is used.
                                    break;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Writes a Sales summary file stamped with pDate: a header, then one line for each
        /// distinct GL code and tax percentage among the non-payment transactions. Every line posts
        /// to the venue's debtor control account. Returns false on a null or empty list or on a
        /// logged error, and true otherwise.
        /// </summary>
        public Boolean AccountingSummarySalesExport(List<Structs.AccountingTransStruct> pTransactions, DateTime pDate)
        {
            if (pTransactions == null || pTransactions.Count <= 0)
            { return false; }

            try
            {
                var strWave = mExportFileHandler.GetExportPath();

                var strDay = AlterDate(pDate.Day);
                var strMonth = AlterDate(pDate.Month);
                var strYr = pDate.Year.ToString();
                var strDateStr = strDay + strMonth + strYr;

                var strHour = AlterDate(pDate.Hour);
                var strMin = AlterDate(pDate.Minute);
                var strSec = AlterDate(pDate.Second);
                var strTimeStr = strHour + strMin + strSec;

                if (!Directory.Exists(strWave)) { Directory.CreateDirectory(strWave); }

                // Any file with the same name and stamp is removed first. The writer below creates
                // a fresh file.
                if (File.Exists(strWave + strDateStr.Trim() + "Sales" + strTimeStr.Trim() + ".csv"))
                { File.Delete(strWave + strDateStr.Trim() + "Sales" + strTimeStr.Trim() + ".csv"); }

                using (var sr = new StreamWriter(strWave + strDateStr.Trim() + "Sales" + strTimeStr.Trim() + ".csv"))
                {
                    sr.WriteLine("\"Month"
                               + StringQuotes()
                               + "Date"
                               + StringQuotes()
                               + StringQuotes()
                               + "Debtor control account "
                               + StringQuotes()
                               + "Month"
                               + StringQuotes()
                               + "GL sales account description"
                               + StringQuotes()
                               + "Tax Incl"
                               + StringQuotes()
                               + "Tax %"
                               + StringQuotes()
                               + "Tax"
                               + StringQuotes()
                               + StringQuotes()
                               + StringQuotes()
                               + "Tax Excl"
                               + StringQuotes()
                               + "1"
                               + StringQuotes()
                               + "1"
                               + StringQuotes()
                               + "0"
                               + StringQuotes()
                               + "0"
                               + StringQuotes()
                               + "0"
                               + StringQuotes()
                               + "Tax Incl\"");

                    var glCodes = new List<String>();
                    for (var i = 0; i < pTransactions.Count; i++)
                    {
                        // Payments are left out. Each GL code and tax percentage pair produces a
                        // single line, taken from its first transaction.
                        if (pTransactions[i].PaymentTypeID <= 0
                            && !glCodes.Contains(pTransactions[i].GLCode + "|" + pTransactions[i].TaxPercentage.ToString()))
                        {
                            glCodes.Add(pTransactions[i].GLCode + "|" + pTransactions[i].TaxPercentage.ToString());

                            Decimal balance;
                            Decimal taxBal;
                            balance = default(Decimal);
                            taxBal = default(Decimal);
                            // The total covers only the transactions that share both this GL code
                            // and the tax percentage of that first transaction. Lines of the same
                            // GL code at other percentages get lines of their own.
                            getBalance(pTransactions[i], pTransactions, out balance, out taxBal);

                            // The tax-excluded column is balance minus tax, so a total of 115.00
                            // with 15.00 tax gives 100.00. Amounts here are formatted with two
                            // decimals, unlike the Suppliers file.
                            sr.WriteLine("\"" + (pDate.Month > 2 ? pDate.Month - 2 : 10 + pDate.Month).ToString() + StringQuotes()
                            + pDate.ToShortDateString() + StringQuotes()
                            + GarletorCache.ActiveVenue.GDCCharacter + StringQuotes()
                            + GarletorCache.ActiveVenue.PastelDebtorControlAccount + StringQuotes()
                            + StringQuotes()
                            + pTransactions[i].GLDescription + StringQuotes()
                            + balance.ToString("0.00") + StringQuotes()
                            + pTransactions[i].TaxPercentage.ToString("0.00") + StringQuotes()
                            + taxBal.ToString("0.00") + StringQuotes()
                            + StringQuotes()
                            + StringQuotes()
                            + (balance - taxBal).ToString("0.00") + StringQuotes()
                            + StringQuotes()
                            + StringQuotes()
                            + StringQuotes()
                            + StringQuotes()
                            + StringQuotes()
                            + balance.ToString("0.00") + "\"");
                        }
                    }
                }
                return true;
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Error); }
            return false;
        }

        /// <summary>
        /// Sums Amount and TaxAmount over every transaction in pTrans with the same GL code and
        /// exactly the same tax percentage as pTran, pTran included. Rows flagged
        /// AdjustNegativeAmount flip sign unless they are a refund or have ExpenseTypeID 6, so a
        /// flagged 50 adds -50. An error is logged and leaves the sums as far as they got.
        /// </summary>
        private void getBalance(Structs.AccountingTransStruct pTran, List<Structs.AccountingTransStruct> pTrans, out Decimal pBalance, out Decimal pTaxBalance)
        {
            pBalance = default(Decimal);
            pTaxBalance = default(Decimal);

            try
            {
                for (var i = 0; i < pTrans.Count; i++)
                {
                    if (pTran.GLCode == pTrans[i].GLCode && pTran.TaxPercentage == pTrans[i].TaxPercentage)
                    {
                        var price = pTrans[i].Amount;
                        var priceTax = pTrans[i].TaxAmount;
                        if (pTrans[i].AdjustNegativeAmount && !pTrans[i].IsReFund && pTrans[i].ExpenseTypeID != 6)
                        {
                            price = price * -1;
                            priceTax = priceTax * -1;
                        }

                        pBalance += price;
                        pTaxBalance += priceTax;
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Error); }
        }

        /// <summary>
        /// Sums Amount and Tax1 of transactions whose Tax1Perc exactly equals pTaxPerc and whose
        /// general-expense status matches pGenExpense. A transaction counts as a general expense
        /// only if it has a positive product id that the cache flags. A null or empty list gives
        /// zero totals.
        /// </summary>
        private void getBalance(Int32 pInvoiceID, List<SdhTransaction> pTrans, Boolean pGenExpense, out Decimal pBalance, out Decimal pTaxBalance, Double pTaxPerc)
        {
            pBalance = default(Decimal);
            pTaxBalance = default(Decimal);
            if (pTrans == null || pTrans.Count <= 0) { return; }

            try
            {
                for (var i = 0; i < pTrans.Count; i++)
                {
                    if (pTrans[i].Tax1Perc == pTaxPerc)
                    {
                        var isGeneralExpense = ((pTrans[i].ProductID > 0) && (GarletorCache.IsGeneralExpense(pTrans[i].ProductID)));
                        if ((isGeneralExpense && pGenExpense) || (!isGeneralExpense && !pGenExpense))
                        {
                            pBalance += pTrans[i].Amount;
                            pTaxBalance += pTrans[i].Tax1;
                        }
                    }
                }
            }
            catch (Exception ex) { Utils.WriteLog(ex, Utils.LogType.Error); }
        }

        /// <summary>
        /// Returns the file handler's zip of the export files as bytes, with PastelExport.zip
        /// passed as the archive name.
        /// </summary>
        public Byte[] GetExportAsZipFileBytes()
        {
            return mExportFileHandler.GetExportAsZipFileBytes("PastelExport.zip");
        }

        #endregion

        #endregion
    }
}
