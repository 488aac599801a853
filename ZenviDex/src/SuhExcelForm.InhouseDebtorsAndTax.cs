/*
 * Queries the transactions table for the active venue and either writes rows to the Excel view or
 * returns totals, counts and ID lists to the rest of the form. Every query here leaves out rows
 * with a Cancel_TransactionID and rows from other venues. Callers pass SQL fragments that are
 * pasted verbatim into the statements. The methods share form state: mRow and mCol are the write
 * cursor in mExcelView, the three mIsBy… flags choose which transaction date column filters a
 * report, and selectDistinctIDs records a valid-entry count in mNonAccomProductArraySize. The
 * getDateEffective/BankDate/DateCreated wrappers set those flags for one getTaxAmount call and
 * then put back the caller's settings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalvaVel;
using static BelraBex.Structs;
using DorraVan;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SdlDB = JalvaVel.SdlDB;
using static BelraBex.Enums;


namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : FormTemplate
    {
        #region In-house debtor transaction report

        //******************************************************************
        //	In-house debtor info. Print query to excel
        //******************************************************************
        private void printInhouseDebtorTransactions(DateTime pDate, string pSelectStr, string pWhereStr)
        {
            // Running total of Row[10]; with the single column pSelectStr must add, this is Tax1,
            // and it is written under column 11 in the total row.
            decimal vAmount = 0;
            // Running total of Row[11], the Amount column, written under column 12 in the total
            // row.
            decimal vAmountInc = 0;

            // Rows start at column 1 but at whatever mRow the caller has reached, so this output
            // is appended below anything already written.
            mCol = 1;

            try
            {
                // pSelectStr goes straight after "DateCreated," and right before "
                // SdTransactions.Comments", so it must add exactly one column and end with a
                // comma. The row indexes below rely on that: 7 is the extra column, 8 Comments, 9
                // IsCashSale, 10 Tax1, 11 Amount, 12 user name. pWhereStr follows "WHERE " and is
                // followed by " AND", so it must be a complete, non-empty condition. The IN
                // subquery keeps only active reservations with the given status whose product type
                // is Accommodation.
                string vSqlStr = "SELECT  SdTransactions.ReservationID, " +
                    "(SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID) , " +
                    "(SELECT DateDepart  FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID) , " +
                    "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname   + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM " + SdlCache.GetSharedTableName("SdContacts")+ " WHERE " + SdlCache.GetSharedTableName("SdContacts") +".ContactID = (SELECT ContactID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.ReservationID = SdTransactions.ReservationID)), " +
                    "(SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID), " +
                    "SdTransactions.DateEffective, SdTransactions.DateCreated," + pSelectStr +
                    " SdTransactions.Comments, SdTransactions.IsCashSale, (SdTransactions.Tax1),  " +
                    " SdTransactions.Amount,  " +
                    " (SELECT (SdUsers.Firstname   + ' ' + SdUsers.Lastname) FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID ) " +
                    " FROM SdTransactions WHERE " + pWhereStr +
                    " AND SdTransactions.DateEffective <= @DateEffective " +
                    " AND SdTransactions.Cancel_TransactionID IS NULL " +
                    " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID +
                    " AND SdTransactions.ReservationID IN " +
                    " (SELECT ReservationID FROM SdReservations WITH (NOLOCK) WHERE " +
                    " IsActive = " + SdlDB.SQLBoolean(true) +
                    "     AND ReservationStatusID = " + 2 +
                    "     AND ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) " +
                    "                       RIGHT OUTER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID" +
                    "                       WHERE SdlProductTypes.ProductTypeType = " + (int)ProductType.Accommodation +
                    "                       AND SdlProducts.ProductID IS NOT NULL))";

                // The date goes in as a parameter rather than as text in the SQL. The empty
                // DBParam made here is replaced before use.
                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                param = new DBParam();
                param.Name = "@DateEffective";
                param.DBType = DbType.DateTime;
                // The time of day is dropped, so the cut-off is the start of pDate. A transaction
                // dated 09:00 on pDate is excluded, and one dated exactly midnight on pDate is
                // included.
                param.Value = pDate.Date;
                dbParams.Add(param);


                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSqlStr, dbParams)).Rows)
                {
                    vAmount += SdlDB.SQLGetDecimal(Row[10]);
                    vAmountInc += SdlDB.SQLGetDecimal(Row[11]);

                    // Where SQLGetId yields -1 the cell shows 0 and Convert is not called;
                    // otherwise the raw value is converted to int.
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetId(Row[0]) == -1 ? 0 : Convert.ToInt32(Row[0])));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(Row[1]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(Row[2]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[3]));
                    // An empty account name prints as "<Guest>" so that column is never blank.
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(Row[4]) == "" ? "<Guest>" : SdlDB.SQLGetString(Row[4])));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(Row[5]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(Row[6]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[7]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[8]));

                    // Convert.ToBoolean on Row[9] (IsCashSale) assumes the value is not DBNull,
                    // because the conversion fails on DBNull.
                    if (Convert.ToBoolean(Row[9]))
                    {
                        mExcelView.setCellValue(mRow, mCol++, "Casual Sales");
                    }
                    else
                    {
                        // For non-cash sales column 10 is skipped and left blank, so Tax1, Amount
                        // and the user name still land in columns 11, 12 and 13 on every row.
                        mCol++;
                    }

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(Row[10]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDecimal(Row[11]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(Row[12]));
                    mRow++;
                    // Reset for the next data row; mRow has already been advanced.
                    mCol = 1;

                }
                // The total row sits directly under the last data row, or at the starting row if
                // the query returned nothing. Its numbers line up with the data columns: label in
                // 10, tax in 11, amount in 12.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellAlignment(mRow, 10, HorizontalAlignment.Right);
                mExcelView.setCellValue(mRow, 10, "Total");
                mExcelView.setCellValue(mRow, 11, vAmount);
                // The post-increment here and the mRow++ that follows move the cursor two rows, so
                // one blank row separates this block from whatever is written next.
                mExcelView.setCellValue(mRow++, 12, vAmountInc);
                mRow++;
            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as
                // InnerException for the caller.
                throw new Exception(e.Message, e);
            }
        }

        //******************************************************************
        //	In-house debtor info. Details
        //******************************************************************
        private void getInhouseDebtorDetails(DateTime pDate, string pWhereStr, out decimal pAmount)
        {
            // Stays 0 when the query returns no row.
            pAmount = 0;

            try
            {
                // This is the same filter as printInhouseDebtorTransactions without the extra
                // columns. The figure it returns is the Amount total of the rows that report
                // lists. pWhereStr again must be a complete condition, because " AND" follows it.
                string vSqlStr = "SELECT SUM(SdTransactions.Amount) FROM SdTransactions WITH (NOLOCK) WHERE " + pWhereStr +
                    " AND SdTransactions.DateEffective <= @DateEffective " +
                    " AND SdTransactions.Cancel_TransactionID IS NULL " +
                    " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID +
                    " AND SdTransactions.ReservationID IN " +
                    " (SELECT ReservationID FROM SdReservations WITH (NOLOCK) WHERE " +
                    " IsActive = " + SdlDB.SQLBoolean(true) +
                    "     AND ReservationStatusID = " + 2 +
                    "     AND ProductID IN (SELECT ProductID FROM SdlProducts " +
                    "                       WITH (NOLOCK) RIGHT OUTER JOIN SdlProductTypes WITH (NOLOCK) ON SdlProducts.ProductTypeID = SdlProductTypes.ProductTypeID" +
                    "                       WHERE SdlProductTypes.ProductTypeType = " + (int)ProductType.Accommodation +
                    "                       AND SdlProducts.ProductID IS NOT NULL))";

                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                param = new DBParam();
                param.Name = "@DateEffective";
                param.DBType = DbType.DateTime;
                // Time is dropped, so only transactions on or before the start of pDate are
                // summed.
                param.Value = pDate.Date;
                dbParams.Add(param);


                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSqlStr, dbParams)).Rows)
                {
                    // An aggregate with no GROUP BY returns one row, so this runs once; how a NULL
                    // sum converts depends on SQLGetDecimal.
                    pAmount = SdlDB.SQLGetDecimal(Row[0]);
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }

        #endregion
        #region Funtions
        //******************************************************************
        //  Calulate roomnights between dateArrival and dateDepart
        //******************************************************************
        private int getRoomNight(string pTableName, DateTime pStartDate, DateTime pEndDate, bool pIsActive, string pWhere)
        {
            // Stays 0 if the query fails to return an int.
            int roomNight = 0;
            string sqlstr = "";

            // This counts rows whose stay overlaps the range: departing after the start and
            // arriving on or before the end. The result is a row count, not a sum of nights per
            // row. Suppose the start is day 10 and the end is day 12 at 23:59:59. A stay from day
            // 8 to day 10 is not counted, because its departure is not after day 10 00:00. A stay
            // from day 12 to day 14 is counted. pWhere is appended directly, so it must be empty
            // or begin with " AND".
            sqlstr = "SELECT COUNT(*)  From " + pTableName + " WITH (NOLOCK) WHERE " +
                        " DateDepart> @DateArrival AND DateArrival<= @DateDepart AND " +
                        " IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND NoShow=" + LANREVO.SdlDB.SQLBoolean(false) +
                        " AND VenueID=" + SdlCache.ActiveVenueID + pWhere;

            try
            {
                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                param = new DBParam();
                param.Name = "@DateArrival";
                param.DBType = DbType.DateTime;
                // Only the start is cut back to midnight.
                param.Value = pStartDate.Date;
                dbParams.Add(param);

                param = new DBParam();
                param.Name = "@DateDepart";
                param.DBType = DbType.DateTime;
                // The end is used as given, time included, so the caller decides how much of the
                // last day is covered.
                param.Value = pEndDate;
                dbParams.Add(param);

                foreach (DataRow Row in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlstr, dbParams)).Rows)
                {
                    // COUNT(*) comes back as int; any other type leaves roomNight at 0.
                    if (Row[0].GetType() == typeof(int)) roomNight = (int)Row[0];
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            return roomNight;
        }

        #endregion

        #region Details

        //******************************************************************
        //  Details amount   
        //******************************************************************
        private void getDetailsAmount(DateTime pStartDate, DateTime pEndDate, string pWhereStr)
        {
            String sqlstr;

            // Moves the end to the last second of its day. An end of 14:30 on some day becomes
            // 00:00 that day, then 00:00 the next day, then 23:59:59 on the original day.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

            try
            {
                // The column order of this SELECT is the column order of the DataTable handed to
                // printDetailedInfo, so inserting, removing or moving a column changes what that
                // method receives. The LEFT OUTER JOIN to SdlProducts keeps transactions with no
                // product, such as payments, and makes product columns available to pWhereStr.
                sqlstr = "SELECT " +
                " SdTransactions.ReservationID, " +
                 "(SELECT TOP 1 SdInvoices.InvoiceID FROM SdInvoices WITH (NOLOCK) INNER JOIN SxInvoiceTransaction WITH (NOLOCK) ON SdInvoices.InvoiceID=SxInvoiceTransaction.InvoiceID " +
                 "WHERE SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID AND SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ") AS InvoiceID, " +
                 "SdTransactions.DateEffective, SdTransactions.DateCreated, SdTransactions.BankDate," +
                 (ModifiersRadioButton.Checked ? "(CASE WHEN SdTransactions.Modifier_TransactionID IS NOT NULL THEN" +
                        "(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE ProductID = (SELECT ISNULL(ProductID,SdTransactions.ProductID) FROM SdTransactions SO (NOLOCK) WHERE SO.TransactionID = SdTransactions.Modifier_TransactionID))" +
                        "ELSE (SdTransactions.POSComment) END)," :
                                "(SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE ProductID = SdTransactions.ProductID),") +
                 "(SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes (NOLOCK) WHERE PaymentTypeID = SdTransactions.PaymentTypeID), " +
                 "(SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes (NOLOCK) WHERE ExpenseTypeID = SdTransactions.ExpenseTypeID), " +
                 "SdTransactions.Comments, SdTransactions.AccountID, " +
                 "(SELECT Other_AccountID FROM SdReservations WITH (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID), " +
                 "SdTransactions.IsCashSale, (SdTransactions.Tax1),  " +
                 " SdTransactions.Amount, SdTransactions.UserID,  " +
                 "(SELECT SdlLevies.Name FROM SdlLevies (NOLOCK) WHERE LevyID = SdTransactions.LevyID), " +
                 "(SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID) , " +
                  "(SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID), " +
                 "(SELECT ContactID FROM SdReservations WITH (NOLOCK) WHERE ReservationID=SdTransactions.ReservationID), " +
                  "SdTransactions.Quantity, (SELECT NoShow FROM SdReservations R WITH (NOLOCK) WHERE R.ReservationID = SdTransactions.ReservationID) AS NoShow, " +
                 "CASE WHEN SdlProducts.IsActive IS NOT NULL THEN SdlProducts.IsActive ELSE " +
                 " CASE WHEN SdTransactions.Cancel_TransactionID IS NULL THEN " + SdlDB.SQLBoolean(true) + " ELSE " + SdlDB.SQLBoolean(false) + " END " +
                 " END AS IsActive , CreditCardReference, PayoutReason," +
                 "(SELECT SdPosTabs.Name FROM SdPosTabs (NOLOCK) WHERE PosTabID = SdTransactions.PosTabID)," +
                 "SdTransactions.Pastel_ExportID," +
                 "(SELECT TOP 1 (IssueDate) FROM SdInvoices (NOLOCK) WHERE SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + " AND SdInvoices.InvoiceID IN (SELECT InvoiceID FROM SxInvoiceTransaction X (NOLOCK) WHERE X.TransactionID=SdTransactions.TransactionID AND X.IsCancelled=" + SdlDB.SQLBoolean(false) + ")) ," +
                 "(SELECT TOP 1 " + SdlCache.GetSharedTableName("SlCountries") + ".Name FROM " + SdlCache.GetSharedTableName("SlCountries") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID =" +
                            "(SELECT " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = (CASE WHEN SdTransactions.ContactID IS NULL THEN (SELECT SdReservations.ContactID from SdReservations where SdReservations.ReservationID = SdTransactions.ReservationID) ELSE SdTransactions.ContactID END))) AS Country" +
                " FROM SdTransactions LEFT OUTER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID " +
                " WHERE";
                // Only one date column filters the rows, checked in this order: effective,
                // capture, bank. The flags live on the form, so the same settings drive
                // getTaxAmount.
                if (mIsByEffectiveDate)
                {
                    sqlstr += " SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";
                }
                else if (mIsByCaptureDate)
                {
                    sqlstr += " SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate";
                }
                else if (mIsByBankDate)
                {
                    sqlstr += " SdTransactions.BankDate >= @StartDate AND SdTransactions.BankDate <= @EndDate";
                }
                // pWhereStr comes after a space and before the end of the statement, so it must be
                // empty or start with "AND".
                sqlstr += " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID + " " + pWhereStr;

                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                // Only effective-date reports move the start back to midnight. Capture-date and
                // bank-date reports keep the caller's time of day in the start bound.
                if (mIsByEffectiveDate)
                {
                    param = new DBParam();
                    param.Name = "@StartDate";
                    param.DBType = DbType.DateTime;
                    param.Value = pStartDate.Date;
                    dbParams.Add(param);
                }
                else
                {
                    param = new DBParam();
                    param.Name = "@StartDate";
                    param.DBType = DbType.DateTime;
                    param.Value = pStartDate;
                    dbParams.Add(param);
                }

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate;
                dbParams.Add(param);

                // The whole result is loaded into memory before printing. printDetailedInfo then
                // writes it.
                DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sqlstr, dbParams));

                printDetailedInfo(vTable);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

        }

        //**********************************************
        //  Details tax, amount base on DateEffective
        //**********************************************
        private void getDateEffectiveTaxAmount(DateTime pStartDate, DateTime pEndDate, string pWhereStr, out int quantity, out decimal amountExcl, out decimal tax, out decimal amountInc)
        {
            // Save the caller's flags, because getTaxAmount reads these fields rather than taking
            // the date column as an argument.
            bool vIsByEffectiveDate = mIsByEffectiveDate;
            bool vIsByCaptureDate = mIsByCaptureDate;
            bool vIsByBankDate = mIsByBankDate;

            // Force the effective-date branch in getTaxAmount.
            mIsByEffectiveDate = true;
            mIsByCaptureDate = false;
            mIsByBankDate = false;

            getTaxAmount(pStartDate, pEndDate, pWhereStr, out quantity, out amountExcl, out tax, out amountInc);

            // Restore the flags so later reports built on this form keep their own date column.
            mIsByEffectiveDate = vIsByEffectiveDate;
            mIsByCaptureDate = vIsByCaptureDate;
            mIsByBankDate = vIsByBankDate;
        }

        //**********************************************
        //  Details tax, amount base on BankDate
        //**********************************************
        private void getBankDateTaxAmount(DateTime pStartDate, DateTime pEndDate, string pWhereStr, out int quantity, out decimal amountExcl, out decimal tax, out decimal amountInc)
        {
            // Save the caller's date-column flags before they are forced below.
            bool vIsByEffectiveDate = mIsByEffectiveDate;
            bool vIsByCaptureDate = mIsByCaptureDate;
            bool vIsByBankDate = mIsByBankDate;

            // Force the bank-date branch in getTaxAmount.
            mIsByEffectiveDate = false;
            mIsByCaptureDate = false;
            mIsByBankDate = true;

            getTaxAmount(pStartDate, pEndDate, pWhereStr, out quantity, out amountExcl, out tax, out amountInc);

            // Put the caller's date mode back.
            mIsByEffectiveDate = vIsByEffectiveDate;
            mIsByCaptureDate = vIsByCaptureDate;
            mIsByBankDate = vIsByBankDate;
        }

        /// <summary>
        /// Same pattern as the effective-date and bank-date wrappers, but it forces the
        /// capture-date (DateCreated) branch for a single getTaxAmount call.
        /// </summary>
        private void getDateCreatedTaxAmount(DateTime pStartDate, DateTime pEndDate, string pWhereStr, out int quantity, out decimal amountExcl, out decimal tax, out decimal amountInc)
        {
            // Save the caller's date-column flags before they are forced below.
            bool vIsByEffectiveDate = mIsByEffectiveDate;
            bool vIsByCaptureDate = mIsByCaptureDate;
            bool vIsByBankDate = mIsByBankDate;

            // Only the capture-date flag is set, so getTaxAmount filters on DateCreated.
            mIsByEffectiveDate = false;
            mIsByCaptureDate = true;
            mIsByBankDate = false;

            getTaxAmount(pStartDate, pEndDate, pWhereStr, out quantity, out amountExcl, out tax, out amountInc);

            // Put the caller's flags back.
            mIsByEffectiveDate = vIsByEffectiveDate;
            mIsByCaptureDate = vIsByCaptureDate;
            mIsByBankDate = vIsByBankDate;
        }

        //**********************************************
        //  Details tax, amount   
        //**********************************************
        private void getTaxAmount(DateTime pStartDate, DateTime pEndDate, string pWhereStr, out Int32 quantity, out decimal amountExcl, out decimal tax, out decimal amountInc)
        {
            String vSqlStr;
            // Covers the whole end day up to 23:59:59, as in getDetailsAmount.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
            // All outputs start at zero, so an empty result yields 0 for each.
            quantity = 0;
            amountExcl = tax = amountInc = decimal.Zero;

            try
            {
                // Seven aggregates come back in one row: Amount, Tax1 to Tax5, then Quantity. The
                // product join lets pWhereStr test SdlProducts columns.
                vSqlStr = "SELECT SUM(SdTransactions.Amount)," +
                            "SUM(SdTransactions.Tax1),SUM(SdTransactions.Tax2)," +
                            "SUM(SdTransactions.Tax3),SUM(SdTransactions.Tax4)," +
                            "SUM(SdTransactions.Tax5)," +
                            "SUM(SdTransactions.Quantity) " +
                            "FROM SdTransactions WITH (NOLOCK) LEFT OUTER JOIN SdlProducts WITH (NOLOCK) ON SdTransactions.ProductID = SdlProducts.ProductID WHERE";
                if (mIsByEffectiveDate)
                {
                    vSqlStr += " SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";
                }
                else if (mIsByCaptureDate)
                {
                    vSqlStr += " SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate";
                }
                else if (mIsByBankDate)
                {
                    vSqlStr += " SdTransactions.BankDate >= @StartDate AND SdTransactions.BankDate <= @EndDate";
                }
                // pWhereStr is added after a space, so it must be empty or begin with "AND".
                vSqlStr += " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;
                vSqlStr += " " + pWhereStr;

                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                param = new DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                // Unlike getDetailsAmount, the start is cut back to midnight in every date mode.
                param.Value = pStartDate.Date;
                dbParams.Add(param);

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate;
                dbParams.Add(param);

                DataTable vTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSqlStr, dbParams));
                foreach (DataRow Row in vTable.Rows)
                {
                    // Amount is treated as the tax-inclusive figure. The five tax sums are added
                    // up and then subtracted. For example, Amount 115 with Tax1 10 and Tax2 5
                    // gives tax 15 and amountExcl 100.
                    amountInc = SdlDB.SQLGetDecimal(Row[0]);
                    tax = SdlDB.SQLGetDecimal(Row[1]);
                    tax += SdlDB.SQLGetDecimal(Row[2]);
                    tax += SdlDB.SQLGetDecimal(Row[3]);
                    tax += SdlDB.SQLGetDecimal(Row[4]);
                    tax += SdlDB.SQLGetDecimal(Row[5]);
                    amountExcl = amountInc - tax;
                    // Where SQLGetId yields -1 the quantity becomes 0; otherwise the summed
                    // Quantity is converted to int.
                    quantity = (SdlDB.SQLGetId(Row[6]) == -1 ? 0 : Convert.ToInt32(Row[6]));
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
        }


        //****************************************
        // Get Amount by ReservationsID and Where
        //****************************************
        private decimal getAmount(string pResID, string pWhere)
        {
            decimal vAmount = 0;

            try
            {
                // pResID is inserted as an IN list, such as "5 ,7", and pWhere must be a complete
                // condition. AND binds tighter than OR in SQL, so a row counts in either of two
                // cases. In the first, its ReservationID is in the list and it has no
                // TransferedFrom_ReservationID. In the second, its TransferedFrom_ReservationID is
                // in the list. A transferred charge therefore still counts toward the reservation
                // it came from.
                string vSqlStr = "SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) " +
                                 "WHERE " + pWhere + " AND " +
                                 "(ReservationID IN (" + pResID + ") AND TransferedFrom_ReservationID IS NULL OR " +
                                 "TransferedFrom_ReservationID IN (" + pResID + ") AND TransferedFrom_ReservationID IS NOT NULL) AND Cancel_TransactionID IS NULL AND VenueID=" + SdlCache.ActiveVenueID;

                foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSqlStr)).Rows)
                {
                    // SUM over no rows gives NULL, which is skipped, so the method returns 0.
                    if (vRow[0] != DBNull.Value)
                    {
                        vAmount = (decimal)vRow[0];
                    }
                }

            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }
            return vAmount;
        }

        //****************************************
        // Select Distinct values of Field
        //****************************************
        private Int32[] selectDistinctIDs(string pFieldName, string[] pFolios)
        {
            string vResIDs = "";
            int vCnt = 0;
            int vSize = 0;
            Int32[] vArrayIDs = null;

            for (int i = 0; i < pFolios.Length; i++)
            {
                // Each ID gets " ," after it, so {"5","7"} becomes "5 ,7 ,".
                vResIDs = vResIDs + pFolios[i] + " ,";
            }

            // Removing the last character leaves "5 ,7 ". pFolios must not be empty: with no
            // entries, vResIDs is "" and Remove is called with index -1, which throws.
            vResIDs = vResIDs.Remove(vResIDs.Length - 1, 1);

            // The first pass counts distinct values so the array can be sized before the rows are
            // read. Only positive values are counted, using the same reservation and transfer rule
            // as getAmount.
            string vSqlStr = "SELECT COUNT( DISTINCT " + pFieldName + ") " +
                            "FROM SdTransactions WITH (NOLOCK) WHERE " +
                            "(ReservationID IN (" + vResIDs + ") AND TransferedFrom_ReservationID IS NULL OR " +
                            "TransferedFrom_ReservationID IN (" + vResIDs + ") AND TransferedFrom_ReservationID IS NOT NULL) AND Cancel_TransactionID IS NULL AND VenueID=" + SdlCache.ActiveVenueID + " " +
                            "AND " + pFieldName + " > 0 AND " + pFieldName + " IS NOT NULL";

            try
            {
                foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSqlStr)).Rows)
                {
                    // vSize stays 0 unless the count comes back as an int, and then the method
                    // returns null.
                    if (vRow[0].GetType() == typeof(int)) vSize = (int)vRow[0];
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message, e);
            }

            if (vSize > 0)
            {
                vSqlStr = "SELECT DISTINCT " + pFieldName + " FROM SdTransactions WITH (NOLOCK) WHERE " +
                        "(ReservationID IN (" + vResIDs + ") AND TransferedFrom_ReservationID IS NULL OR " +
                        "TransferedFrom_ReservationID IN (" + vResIDs + ") AND TransferedFrom_ReservationID IS NOT NULL) AND Cancel_TransactionID IS NULL AND VenueID=" + SdlCache.ActiveVenueID + " " +
                        "AND " + pFieldName + " > 0 AND " + pFieldName + " IS NOT NULL";

                try
                {
                    // Sized to the full distinct count. When ProductID entries are skipped below,
                    // the unused slots at the end stay 0.
                    vArrayIDs = new Int32[vSize];
                    foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(vSqlStr)).Rows)
                    {
                        if (pFieldName == "ProductID")
                        {
                            // Accommodation products are left out of the ProductID list, so the
                            // array can hold fewer real entries than its length.
                            if (!SdlCache.IsAccommodation(SdlDB.SQLGetId(vRow[0])))
                            {
                                vArrayIDs[vCnt] = SdlDB.SQLGetId(vRow[0]);
                                vCnt++;
                            }
                        }
                        else
                        {
                            vArrayIDs[vCnt] = SdlDB.SQLGetId(vRow[0]);
                            vCnt++;
                        }
                    }

                    if (pFieldName == "ProductID")
                    {
                        // Records how many leading slots hold product IDs. Callers need it because
                        // the array length may be larger. It is set only when the count was above
                        // zero.
                        mNonAccomProductArraySize = vCnt;
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message, e);
                }
            }
            // This is null when nothing matched, and otherwise an array as long as the distinct
            // count.
            return vArrayIDs;
        }

        //****************************************
        // Get Amount by TransDateCreated and Where
        //****************************************
        private decimal getDateCreatedAmount(DateTime pStartDate, DateTime pEndDate, string pWhere)
        {
            decimal vAmount = 0;
            string vSqlStr;

            // Extends the end to 23:59:59 on its own day.
            pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);

            try
            {
                // The range is on DateCreated only and ignores the mIsBy… flags. pWhere is
                // appended with no space, so it must be empty or start with " AND".
                vSqlStr = "SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.DateCreated >= @StartDate AND SdTransactions.DateCreated <= @EndDate AND SdTransactions.Cancel_TransactionID IS NULL AND VenueID=" + SdlCache.ActiveVenueID + pWhere;

                List<DBParam> dbParams = new List<DBParam>();
                DBParam param = new DBParam();

                param = new DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                // The start keeps its time of day here, so anything created earlier on that day is
                // left out.
                param.Value = pStartDate;
                dbParams.Add(param);

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                param.Value = pEndDate;
                dbParams.Add(param);

                foreach (DataRow vRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(vSqlStr, dbParams)).Rows)
                {
                    // The single aggregate row sets the result; how a NULL sum maps depends on
                    // SQLGetDecimal.
                    vAmount = SdlDB.SQLGetDecimal(vRow[0]);
                }
            }
            catch (Exception e)
            {
                // Same wrap-and-rethrow as the other queries, keeping the original exception as
                // InnerException.
                throw new Exception(e.Message, e);
            }
            return vAmount;
        }
        #endregion
    }
}
