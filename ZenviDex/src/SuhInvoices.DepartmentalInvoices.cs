/*
 * Builds a spreadsheet report of invoices over the period from mStartDate to mEndDate. getInvoices
 * asks getAllDistinctArrays which product types, levies, expense types and payment types occur in
 * the period. It writes a bold header row of six fixed columns, then one amount column per item
 * and a Total column per group. Alongside that it builds a matching list of correlated SUM
 * subqueries, in the same left-to-right order. printInvoices embeds that list in a SELECT over
 * SdInvoices, writes one sheet row per invoice plus a bold row of column sums, and both methods
 * advance the shared mRow and mCol cursors on mExcelView. The getInvDepartmental methods instead
 * pass account-based where and join text to InvoiceDepartmentalTax.
 */
using static BelraBex.Enums;
namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using System.Data.SqlTypes;
    using JalvaVel;
    using static BelraBex.Structs;
    using DorraVan;

    /// <summary>
    /// This class contains the methods to produce the a full table of
    /// informations related to Invoices. In this report the emphasis is on 
    /// characteristics that are related to the Invoices.
    /// </summary>
    public partial class SuhInvoices : FormTemplate
    {
        // *******************************************
        // * Private local methodies.
        // *******************************************

        /// <summary>
        /// This method gets all invoices. With no report display name, the
        /// user has the possobility to select with which products the report 
        /// should be extracted.
        /// </summary>
        /// <param name="pWhereStr">SQL Where clausel</param>
        /// <param name="pJoinStr">SQL join string</param>
        private void getInvoices(string pWhereStr,string pJoinStr)
        {
            // Counts the amount columns: each non-null group adds its item count plus one for its
            // Total column. printInvoices uses the count both to size its sums array and to know
            // how many result fields follow the seven fixed ones.
            int INT_ArraySize = 0;
            // Collects one bracketed scalar subquery per amount column, each followed by a comma,
            // in exactly the order the header columns are written.
            string SqlStr = "";
            // At most one of ProductTypes and MyProductTypes is non-null once the switch below has
            // run, and every later branch tests ProductTypes first.
            myNameIDItem[] ProductTypes = null;
            myNameIDItem[] MyProductTypes = null;
            myNameIDItem[] Levies = null;
            myNameIDItem[] ExpenseTypes = null;
            myNameIDItem[] PaymentTypes = null;

            // First step is always to find out which departments are to be used.
            // One should bear in mind that if there are too many, the system 
            // wont be able to generate the SQL string.
            // Everything happens in the BusinessDate.
            getAllDistinctArrays(mStartDate,
                                 mEndDate,
                                 pWhereStr,
                                 pJoinStr,
                                 false,
                                 out ProductTypes,
                                 out Levies,
                                 out ExpenseTypes,
                                 out PaymentTypes);
            // Lets see if it is possible to print individual ProdTypes?
            if (ProductTypes != null)
            {
                // Beyond 200 individual items, or when the user has chosen the grouped option, the
                // product columns are built per group from getDistinctProdTypesArray instead of
                // per item.
                if (ProductTypes.Length > 200 ||
                    ProdTypesRadioButton.Checked)
                {
                    // Setting the radio button leaves the form showing the grouped option this run
                    // used. With 250 items it is switched on even if the user left it off.
                    ProdTypesRadioButton.Checked = true;
                    MyProductTypes = getDistinctProdTypesArray(ProductTypes);
                    // Clearing the individual list sends both the header code and the SQL code
                    // below into their MyProductTypes branches.
                    ProductTypes = null;
                }
            }

            // Print the Header.
            mCol = 1;
            // First maks the first row font bold.
            mExcelView.setRowFontBold(mRow);
            // Each fixed column is styled before its header text is written; the Invoice No.
            // column keeps the sheet's default width.
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // The mCol++ inside each setCellValue moves to the next column after writing. The six
            // fixed headers therefore fill columns 1 to 6 and the first amount column is 7, which
            // printInvoices relies on through IntColum.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Invoice No.");
            mExcelView.setColWidth(mCol,
                                   12);
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColFormat(mCol,
                                    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // Capture Date receives SdInvoices.DateCreated, result field 1 in printInvoices.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Capture Date");

            mExcelView.setColWidth(mCol,
                                   12);
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColFormat(mCol,
                                    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // Effective Date receives SdInvoices.IssueDate, the field the rdoEffectiveDate option
            // filters on.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Effective Date");

            mExcelView.setColWidth(mCol,
                                   12);
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColFormat(mCol,
                                    "dd/MM/yyyy");
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // Arrivals Date receives the reservation's arrival date; invoices with no arrival date
            // are left blank here.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Arrivals Date");

            mExcelView.setColWidth(mCol,
                                   8);
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // Folio receives the invoice's ReservationID, or a blank when there is none.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Folio");

            mExcelView.setColWidth(mCol,
                                   18);
            mExcelView.setColFontSize(mCol,
                                      8);
            mExcelView.setColAlignment(mCol,
                                       HorizontalAlignment.Left);
            // Payment Responsibility receives the account name, or the guest's contact name when
            // the invoice has no account name.
            mExcelView.setCellValue(mRow,
                                    mCol++,
                                    "Payment Responsibility");

            // Now create the table header.
            if (ProductTypes != null)
            {
                // One right-aligned, currency-formatted column per individual product type, headed
                // with that item's mName.
                for (int Comp = 0; Comp < ProductTypes.Length; Comp++)
                {
                    mExcelView.setColFontSize(mCol,
                                              8);
                    mExcelView.setColAlignment(mCol,
                                               HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol,
                                           12);
                    mExcelView.setColFormat(mCol,
                                            mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            ProductTypes[Comp].mName);
                }
                // Each group closes with a bold Total column. Its SQL counterpart sums every
                // non-cancelled transaction of the invoice whose key for that group is not null.
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol,
                                       12);
                mExcelView.setColFormat(mCol,
                                        mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Total");
                // Example: 3 product types take columns 7 to 10, including their Total, so
                // INT_ArraySize grows by 4.
                INT_ArraySize = INT_ArraySize + ProductTypes.Length + 1;
            }
            else if (MyProductTypes != null)
            {
                // Grouped mode writes one column per product type group name instead of per
                // product.
                for (int Comp = 0; Comp < MyProductTypes.Length; Comp++)
                {
                    mExcelView.setColFontSize(mCol, 8);
                    mExcelView.setColAlignment(mCol,
                                               HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol,
                                           12);
                    mExcelView.setColFormat(mCol,
                                            mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            MyProductTypes[Comp].mName);
                }
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol,
                                       12);
                mExcelView.setColFormat(mCol,
                                        mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Total");
                // Same count rule as the individual branch: group count plus one Total column.
                INT_ArraySize = INT_ArraySize + MyProductTypes.Length + 1;
            }
            // Levies, expense types and payment types follow in this fixed order, each in its own
            // block, so any of them can be absent without affecting the others.
            if (Levies != null)
            {
                for (int Comp = 0; Comp < Levies.Length; Comp++)
                {
                    mExcelView.setColFontSize(mCol,
                                              8);
                    mExcelView.setColAlignment(mCol,
                                               HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol,
                                           12);
                    mExcelView.setColFormat(mCol,
                                            mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            Levies[Comp].mName);
                }
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol,
                                       12);
                mExcelView.setColFormat(mCol,
                                        mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Total");
                // Example: with 3 product types and 2 levies, INT_ArraySize reaches 4 + 3 = 7
                // here, covering sheet columns 7 to 13.
                INT_ArraySize = INT_ArraySize + Levies.Length + 1;
            }
            if (ExpenseTypes != null)
            {
                for (int Comp = 0; Comp < ExpenseTypes.Length; Comp++)
                {
                    mExcelView.setColFontSize(mCol,
                                              8);
                    mExcelView.setColAlignment(mCol,
                                               HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol,
                                           12);
                    mExcelView.setColFormat(mCol,
                                            mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            ExpenseTypes[Comp].mName);
                }
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol,
                                       12);
                mExcelView.setColFormat(mCol,
                                        mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Total");
                // Expense columns continue straight after the levy Total column, or after
                // whichever earlier group was last present.
                INT_ArraySize = INT_ArraySize + ExpenseTypes.Length + 1;
            }
            if (PaymentTypes != null)
            {
                for (int Comp = 0; Comp < PaymentTypes.Length; Comp++)
                {
                    mExcelView.setColFontSize(mCol,
                                              8);
                    mExcelView.setColAlignment(mCol,
                                               HorizontalAlignment.Right);
                    mExcelView.setColWidth(mCol,
                                           12);
                    mExcelView.setColFormat(mCol,
                                            mExcelView.getCurrencyFormat());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            PaymentTypes[Comp].mName);
                }
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Right);
                mExcelView.setColWidth(mCol,
                                       12);
                mExcelView.setColFormat(mCol,
                                        mExcelView.getCurrencyFormat());
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Total");
                // After this, INT_ArraySize equals the total number of amount columns and the
                // number of subqueries added to SqlStr below.
                INT_ArraySize = INT_ArraySize + PaymentTypes.Length + 1;
            }
            // This text column sits after every amount column; printInvoices writes values under
            // it only when mReportDisplayName is "All Invoices" and this box is checked.
            if (RespEmployee.Checked)
            {
                mExcelView.setColFontBold(mCol);
                mExcelView.setColFontSize(mCol,
                                          8);
                mExcelView.setColAlignment(mCol,
                                           HorizontalAlignment.Left);
                mExcelView.setColWidth(mCol,
                                       18);
                mExcelView.setCellValue(mRow,
                                        mCol++,
                                        "Responsible Employee");
            }
            // The header takes a single row, and invoice rows start on the next one.
            mRow = mRow + 1;

            // Now work out the sql string.
            if (ProductTypes != null)
            {
                // After the per-item subqueries comes one total subquery using ProductID IS NOT
                // NULL, matching the Total header. It sums transactions carrying any product,
                // whichever items are listed.
                for (int Comp = 0; Comp < ProductTypes.Length; Comp++)
                {
                    // Each item becomes a subquery tied to the outer SdInvoices row by InvoiceID.
                    // It sums Amount over the invoice's non-cancelled SxInvoiceTransaction rows
                    // whose linked transaction has this ProductID, giving one result field per
                    // header column.
                    SqlStr = SqlStr + "( " +
                             "SELECT " +
                             "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                             "LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                             "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                             "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                             SdlDB.SQLBoolean(false) + " AND " +
                             "SdTransactions.ProductID = " + ProductTypes[Comp].mID.ToString() + " " +
                             "),";
                }
                // Add the total for all product types
                SqlStr = SqlStr + "( " +
                         "SELECT " +
                         "SUM (SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                         " LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                         "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                         "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                         SdlDB.SQLBoolean(false) + " AND " +
                         "SdTransactions.ProductID IS NOT NULL" +
                         "),";
            }
            else if (MyProductTypes != null)
            {
                for (int Comp = 0; Comp < MyProductTypes.Length; Comp++)
                {
                    // In grouped mode the filter matches any transaction whose product appears in
                    // SdlProducts under the product type with this mID, so several products roll
                    // into one column.
                    SqlStr = SqlStr + "( " +
                             "SELECT " +
                             "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                             "LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                             "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                             "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                             SdlDB.SQLBoolean(false) + " AND " +
                             "SdTransactions.ProductID IN (SELECT ProductId FROM SdlProducts WHERE SdlProducts.ProductTypeID = " +
                             MyProductTypes[Comp].mID.ToString() + ")" +
                             "),";
                }
                // Add the total for all product types
                SqlStr = SqlStr + "( " +
                         "SELECT " +
                         "SUM (SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                         " LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                         "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                         "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                         SdlDB.SQLBoolean(false) + " AND " +
                         "SdTransactions.ProductID IS NOT NULL" +
                         "),";
            }
            // Print the Charge Levies
            if (Levies != null)
            {
                for (int Comp = 0; Comp < Levies.Length; Comp++)
                {
                    // Same pattern keyed on SdTransactions.LevyID, one field per levy column.
                    SqlStr = SqlStr + "( " +
                             "SELECT " +
                             "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                             "LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                             "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                             "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                             SdlDB.SQLBoolean(false) + " AND " +
                             "SdTransactions.LevyID = " + Levies[Comp].mID.ToString() + " " +
                             "),";
                }
                // Add the total for all levies
                SqlStr = SqlStr + "(" +
                         "SELECT " +
                         "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                         " LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                         "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                         "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                         SdlDB.SQLBoolean(false) + " AND " +
                         "SdTransactions.LevyID IS NOT NULL " +
                         "),";
            }
            // Print the ExpenseTypes
            if (ExpenseTypes != null)
            {
                for (int Comp = 0; Comp < ExpenseTypes.Length; Comp++)
                {
                    // Same pattern keyed on SdTransactions.ExpenseTypeID, one field per expense
                    // type column.
                    SqlStr = SqlStr + "( " +
                             "SELECT " +
                             "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                             "LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                             "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                             "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                             SdlDB.SQLBoolean(false) + " AND " +
                             "SdTransactions.ExpenseTypeID = " + ExpenseTypes[Comp].mID.ToString() + " " +
                             "),";
                }
                // Add the total for all expense types
                SqlStr = SqlStr + "(" +
                         "SELECT " +
                         "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                         " LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                         "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                         "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                         SdlDB.SQLBoolean(false) + " AND " +
                         "SdTransactions.ExpenseTypeID IS NOT NULL " +
                         "),";
            }
            // Print the PaymentTypes
            if (PaymentTypes != null)
            {
                for (int Comp = 0; Comp < PaymentTypes.Length; Comp++)
                {
                    // Same pattern keyed on SdTransactions.PaymentTypeID, one field per payment
                    // type column.
                    SqlStr = SqlStr + "( " +
                             "SELECT " +
                             "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                             "LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                             "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                             "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                             SdlDB.SQLBoolean(false) + " AND " +
                             "SdTransactions.PaymentTypeID = " + PaymentTypes[Comp].mID.ToString() + " " +
                             "),";
                }
                // Add the total for all payment types
                SqlStr = SqlStr + "(" +
                         "SELECT " +
                         "SUM(SxInvoiceTransaction.Amount) FROM SxInvoiceTransaction (NOLOCK) " +
                         " LEFT OUTER JOIN SdTransactions (NOLOCK) ON " +
                         "SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID WHERE " +
                         "SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID  AND SxInvoiceTransaction.IsCancelled = " +
                         SdlDB.SQLBoolean(false) + " AND " +
                         "SdTransactions.PaymentTypeID IS NOT NULL " +
                         "),";
            }
            // Remove the las comma sign.
            if (SqlStr.Length > 0)
            {
                // Every subquery ends in a comma, so the last one is dropped to leave a valid
                // select list. When all four groups are null, SqlStr stays empty, printInvoices is
                // never called, and only the header row is written; the false passed below selects
                // non-cancelled invoices only.
                SqlStr = SqlStr.Remove(SqlStr.Length - 1,
                                       1);
                // And print the result.
                printInvoices(mStartDate,
                              mEndDate,
                              SqlStr,
                              pWhereStr,
                              pJoinStr,
                              false,
                              INT_ArraySize);
            }

        }

        /// <summary>
        /// This method prints the invoices.
        /// </summary>
        /// <param name="pStartDate">Start date</param>
        /// <param name="pEndDate">En date</param>
        /// <param name="pSqlString">Sql string, tjat prints different product types.</param>
        /// <param name="pWhereStr">SQL Where clausel</param>
        /// <param name="pJoinString">SQL join clausel</param>
        /// <param name="pIsCancelled">If there are cancelled row or not.</param>
        /// <param name="pArraySize">Array size.</param>
        private void printInvoices(DateTime pStartDate, 
                                   DateTime pEndDate,
                                   string pSqlString, 
                                   string pWhereStr,
                                   string pJoinString,
                                   bool pIsCancelled,
                                   int pArraySize)
        {
            decimal Amount = 0;
            string lcSQLString;
            // The query's fields 0 to 6 are fixed and the amount subqueries start at field 7.
            // Column 7 is also the first amount column on the sheet, so the totals row reuses this
            // value as a column number.
            int IntColum = 7;
            // Set once any invoice row has been written, so the totals row is skipped when the
            // query returns nothing.
            bool SuM = false;
            // Holds one running sum per amount column, Total columns included, indexed from 0 as
            // result field minus IntColum.
            decimal[] SumArr = new decimal[pArraySize];
            // Stays empty unless the employee field is requested; otherwise it holds a leading
            // comma and one extra subquery appended after pSqlString.
            string ResponsibleEmployee = "";
            string WhereDateString = "";

            // The date options decide which date the @StartDate to @EndDate range applies to:
            // issue date here, creation date by default, or a mix under rdoCancelled.
            if (rdoEffectiveDate.Checked)
            {
                WhereDateString =" AND SdInvoices.IssueDate  >=@StartDate AND SdInvoices.IssueDate  <=@EndDate ";
            }
            else if (rdoCancelled.Checked)
            {
                // Invoices with no reservation are matched by their creation date. All others are
                // matched when their reservation's arrival date lies in the range, whatever their
                // own creation date.
                WhereDateString = " AND ((ReservationID IS NULL AND SdInvoices.DateCreated  >=@StartDate AND SdInvoices.DateCreated  <=@EndDate) OR " +
                                  "SdInvoices.ReservationID in (Select ReservationID From SdReservations (NOLOCK) Where " +
                                  " SdReservations.DateArrival  >=@StartDate AND SdReservations.DateArrival  <=@EndDate)) ";
            }
            else
            {
                // Default filter on creation date, the value written in the Capture Date column.
                WhereDateString = " AND SdInvoices.DateCreated  >=@StartDate AND SdInvoices.DateCreated  <=@EndDate ";
            }
            // If it is all invoices then we need to add one more
            if (mReportDisplayName == "All Invoices" && RespEmployee.Checked)
            {
                // The responsible user's first and last name are joined with a space, and a
                // missing part becomes ''. The field lands at index IntColum + pArraySize, right
                // after the last amount field.
                ResponsibleEmployee = ",(SELECT ISNULL(SdUsers.Firstname, '') + ' ' + ISNULL(SdUsers.Lastname, '') FROM SdReservations (NOLOCK) " +
                                      "INNER JOIN SdUsers ON SdUsers.UserID = SdReservations.Responsible_UserID where SdInvoices.ReservationID = SdReservations.ReservationID)";
            }
            // The select list order is fixed: InvoiceID, DateCreated, IssueDate, arrival date,
            // ReservationID, account name, contact name, then pSqlString, then the optional
            // employee field. The loop below reads fields by position, so inserting a field shifts
            // every index. Account and contact table names come from SdlCache.GetSharedTableName.
            try
            {
                // Construct the Sql String
                lcSQLString = "SELECT " +
                              "SdInvoices.InvoiceID, " +
                              "SdInvoices.DateCreated , " +
                              "SdInvoices.IssueDate ," +
                              "(SELECT SdReservations.DateArrival FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = SdInvoices.ReservationID) AS Arrival," +
                              "SdInvoices.ReservationID, " +
                              "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") +
                              ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                              " (NOLOCK) WHERE SdInvoices.AccountID = " +
                              SdlCache.GetSharedTableName("SdAccounts") + ".AccountID AND SdInvoices.AccountID IS NOT NULL),  " +
                              "(SELECT ISNULL(Firstname, '') + ' ' + ISNULL(Lastname, '') From " +
                              SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ContactID =(Select ContactID From SdReservations (NOLOCK) Where ReservationID = SdInvoices.ReservationID)), " +
                              pSqlString + 
                              ResponsibleEmployee +
                              " FROM SdInvoices (NOLOCK) " +
                              pJoinString +
                              " WHERE " +
                              "SdInvoices.IsCancelled = " + SdlDB.SQLBoolean(pIsCancelled) + WhereDateString +
                              pWhereStr +
                              " ORDER BY SdInvoices.InvoiceID ";
                // Params to the Sp
                List<DBParam> params1 = new List<DBParam>();
                // Only the two dates travel as parameters; every other filter is already
                // concatenated into the statement text.
                DBParam param;

                param = new DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                // Truncating to midnight includes the whole first day.
                param.Value = pStartDate.Date;
                params1.Add(param);

                param = new DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                // Moving to the next midnight and stepping back one second makes the <= tests
                // include the whole last day. For example, any time on day D becomes D at
                // 23:59:59.
                param.Value = (pEndDate.Date.AddDays(1)).AddSeconds(-1);
                params1.Add(param);

                // Each row of the returned table is one invoice, in InvoiceID order, and becomes
                // one sheet row.
                foreach (DataRow iRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lcSQLString,
                                                                                          params1)).Rows)
                {

                    SuM = true;
                    // Resetting to column 1 on every row keeps the values aligned with the header
                    // written by getInvoices.
                    mCol = 1;
                    // The invoice number comes from field 0 through SQLGetId.
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            SdlDB.SQLGetId(iRow[0]));
                    // Creation and issue dates are written as their ToString text.
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            SdlDB.SQLGetDateTime(iRow[1]).ToString());
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            SdlDB.SQLGetDateTime(iRow[2]).ToString());
                    // Reservation Arrival Date.
                    mExcelView.setCellValue(mRow,
                                            mCol++,
                                            (SdlDB.SQLGetDateTime(iRow[3]) == SqlDateTime.MinValue) ? "" : SdlDB.SQLGetDateTime(iRow[3]).ToString());
                    // Folio nr.
                    mExcelView.setCellValue(mRow,
                            mCol++,
                            (SdlDB.SQLGetId(iRow[4])== -1)?"":SdlDB.SQLGetId(iRow[4]).ToString());
                    // Account name, otherwise the guest's full name
                    if (SdlDB.SQLGetString(iRow[5]) =="")
                    {
                        // With no account name, the contact's name is shown trimmed, or "Guest"
                        // when that field reads as empty.
                        mExcelView.setCellValue(mRow,
                                                mCol++,
                                                (SdlDB.SQLGetString(iRow[6])==""?"Guest":SdlDB.SQLGetString(iRow[6]).Trim()));
                    } 
                    else 
                    {
                        // The account name takes precedence over the contact name whenever it is
                        // present.
                        mExcelView.setCellValue(mRow,
                                                 mCol++,
                                                 SdlDB.SQLGetString(iRow[5]).Trim());
                    }
                    // Ends as the index of the last amount field read, so the employee field is
                    // found at DisplayCount + 1.
                    int DisplayCount = 0;
 
                    // Count walks result fields IntColum to IntColum + pArraySize − 1, for example
                    // 7 to 13 for 7 amount columns. Each value goes to the next sheet column and
                    // is added to SumArr[Count − IntColum].
                    for (int Count = IntColum; Count < pArraySize + IntColum; Count++)
                    {
                        Amount = SdlDB.SQLGetDecimal(iRow[Count]);
                        DisplayCount = Count;
                        SumArr[Count - IntColum] = SumArr[Count - IntColum] + Amount;
                        mExcelView.setCellValue(mRow,
                                                mCol++,
                                                Amount);
                    }
                    // Same test as the one that added the employee subquery, so the field is read
                    // only when it was actually selected.
                    if (mReportDisplayName == "All Invoices" && RespEmployee.Checked)
                    {
                        mExcelView.setCellValue(mRow,
                                                mCol++,
                                                SdlDB.SQLGetString(iRow[(DisplayCount)+1]).Trim());
                    }
                    // Moving the shared row cursor here also sets where the totals row lands after
                    // the loop.
                    mRow = mRow + 1;
                }
                if (SuM)
                {
                    // The totals row sits directly below the last invoice row and is bold.
                    mExcelView.setRowFontBold(mRow);
                    // The sums start at sheet column 7, the first amount column, and fill one
                    // column per SumArr entry; the six fixed columns stay empty on this row.
                    mCol = IntColum;
                    foreach (decimal Val in SumArr)
                    {
                        mExcelView.setCellValue(mRow,
                                                mCol++,
                                                Val);
                    }
                }
            }
            catch (Exception Exp)
            {
                // Any failure is rethrown as a new Exception carrying the same message, with the
                // original as InnerException, so its type and stack trace stay reachable.
                throw new Exception(Exp.Message,
                                    Exp);
            }
        }
        /// <summary>
        /// This method prints a report about all invoices.
        /// </summary>
        private void getInvDepartmentalAll()
        {
            // Both filters stay empty, so every invoice in the range goes to
            // InvoiceDepartmentalTax without an account restriction.
            string ExtraData = "";
            string JoinStr = "";

            InvoiceDepartmentalTax(mStartDate,
                                   mEndDate,
                                   ExtraData,
                                   JoinStr,
                                   false);
        }

        /// <summary>
        /// This method generates the invoice Departmental.
        /// </summary>
        private void getInvDepartmentalGuests()
        {

            string ExtraData = "";
            string JoinStr = "";
            // Restricts on SdTransactions.AccountID IS NULL with no extra join. The fragment is
            // only valid in a query where SdTransactions is already in scope.
            ExtraData = " AND SdTransactions.AccountID IS NULL ";

            InvoiceDepartmentalTax(mStartDate,
                                   mEndDate,
                                   ExtraData,
                                   JoinStr,
                                   false);
        }


        /// <summary>
        /// This method generates the invoice Departmental.
        /// </summary>
        private void getInvDepartmentalAccounts()
        {
            string ExtraData = "";
            string JoinStr = "";

            // Both joins are LEFT OUTER. The account filter below removes invoices without a
            // matching account, so only account-backed invoices remain.
            JoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") +
                      " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +
                      " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            // Keeps invoices that have an account whose type is Bank or Company; the enum values
            // are cast to int to match the stored AccountTypeID.
            ExtraData = " AND SdInvoices.AccountID IS NOT NULL " +
                        " AND ( " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = " + ((int)SdlEnums.AccountType.Bank).ToString() + " OR " + 
                        SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = " + ((int)SdlEnums.AccountType.Company).ToString() + " ) ";
            InvoiceDepartmentalTax(mStartDate,
                                   mEndDate,
                                   ExtraData,
                                   JoinStr,
                                   false);
        }

        /// <summary>
        /// This method generates the invoice Departmental.
        /// </summary>
        private void getInvDepartmentalCompanies()
        {
            string ExtraData = "";
            string JoinStr = "";

            // Same joins as getInvDepartmentalAccounts, so only the where text differs between the
            // two reports.
            JoinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +
                      " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            // Keeps invoices whose account type is neither Bank nor Company. A null AccountTypeID
            // fails both <> tests in SQL, so such invoices are dropped as well.
            ExtraData = " AND SdInvoices.AccountID IS NOT NULL " +
                        " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + ((int)SdlEnums.AccountType.Bank).ToString() + 
                        " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  " + ((int)SdlEnums.AccountType.Company).ToString();
            // The result is built by InvoiceDepartmentalTax from the same date range, with this
            // method's join and where text.
            InvoiceDepartmentalTax(mStartDate,
                                   mEndDate,
                                   ExtraData,
                                   JoinStr,
                                   false);
        }

    }
}
