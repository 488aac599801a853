/*
 * Builds and runs one SQL query listing the active venue's transactions between the form's start
 * and end dates, with one result row per account, per cash sale or per reservation. Correlated
 * subqueries sum the package, accommodation, conference, other, payment, expense, refund, levy and
 * commission amounts for each row. Each row is written left to right into the shared spreadsheet
 * view at mRow, with mCol advancing cell by cell, so the three kinds of row line up under the same
 * money columns. The sums for this call feed a bold Total row and are also added to the form's
 * running mTotal fields, which carry over from call to call. An empty result writes neither a
 * header nor a Total row.
 */
using System;

using System.Collections.Generic;


using System.Data;






using System.Windows.Forms;

using System.Drawing.Printing;



using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



using System.Diagnostics.Eventing.Reader;






using JalvaVel;



using DorraVan;




using System.Data.SqlTypes;
















using static BelraBex.Structs;









namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
public partial class SuhCompanies : FormTemplate

{

    /// <summary>
    /// pFilterSQL is appended as is after the WHERE conditions. pOrderBy is used both as trailing
    /// select columns and as the ORDER BY list, and an empty pOrderBy adds neither. pGroupName only
    /// reaches printReportHeader. The order in which columns are read back from each DataRow is
    /// fixed by the order in which the SELECT list is built below, so a change to one must be
    /// mirrored in the other.
    /// </summary>
    private void printTransactionListData(string pFilterSQL, string pOrderBy, string pGroupName, dataType pDataType)
    {

        string conCompName = "", accCompName = "", othercompName = "", groupName = "";

        bool isActive = false, isNoShow = false;

        DateTime dateArr = DateTime.Today, dateDep = DateTime.Today;





        // totalAdults and totalChildren sum the per-row counts of this call; they feed the Total
        // row and the form-wide totals.
        int totalAdults = 0;

        int totalChildren = 0;

        int adults = 0;

        int child = 0;

        int reservationId = -1;

        decimal totalBeds = 0;

        decimal totalRooms = 0;

        bool rowHasData = false;

        // The tot fields are sums over every row of this call, while the underscore fields below
        // hold the current row's amounts.
        decimal totPackage = 0;

        decimal totAccomPkg = 0;

        decimal totAccom = 0;

        decimal totConf = 0;

        decimal totPayments = 0;

        decimal totCharges = 0;

        decimal totExpenses = 0;

        decimal totLevies = 0;

        decimal totCommissions = 0;









        decimal totRefund = 0;

        // _totPackage and _totPackageExtras are only read in the Reservation branch. For Accounts
        // and CasualSale calls they stay 0, so they add nothing to the totals or to the row sums.
        decimal _totPackage = 0;

        decimal _totPackageExtras = 0;

        decimal _totAccom = 0;

        decimal _totConf = 0;

        decimal _totCharges = 0;

        decimal _totPayments = 0;

        decimal _totExpenses = 0;

        decimal _totRefund = 0;

        decimal _totLevies = 0;

        decimal _totComm = 0;



        // transSql is appended to the filter of every amount subquery below, so every category sum
        // is narrowed in the same way.
        string transSql = getTranSQL(pDataType);



        try

        {

            // The contact and account table names come from SdlCache and are spliced straight into
            // the SQL text.
            string SHAREDContacts = SdlCache.GetSharedTableName("SdContacts");

            string SHAREDCompanies = SdlCache.GetSharedTableName("SdAccounts");



            string selectSql = "";

            // The leading columns depend on the data type. Accounts yields AccountID, name, work
            // phone, cell phone and email (5 columns). CasualSale yields only ReservationID.
            // Reservation yields 21 columns, ending with the package and package extras sums. The
            // reading loop depends on exactly these counts.
            if (pDataType == dataType.Accounts)
            {

                // TOP 1 keeps each scalar subquery to a single value when several rows share the
                // AccountID; SQL Server raises an error when a scalar subquery returns more than
                // one row.
                selectSql = "SELECT DISTINCT(SdTransactions_1.AccountID), "
                          + "(SELECT " + SHAREDCompanies + ".Name FROM " + SHAREDCompanies + " (NOLOCK) WHERE " + SHAREDCompanies + ".AccountID = SdTransactions_1.AccountID), "
                          + "(SELECT TOP 1 " + SHAREDCompanies + ".TelNumberWork FROM " + SHAREDCompanies + " (NOLOCK) WHERE " + SHAREDCompanies + ".AccountID = SdTransactions_1.AccountID), "
                          + "(SELECT TOP 1 " + SHAREDContacts + ".TelNumberCell FROM " + SHAREDContacts + " (NOLOCK) WHERE " + SHAREDContacts + ".AccountID = SdTransactions_1.AccountID), "
                          + "(SELECT TOP 1 " + SHAREDContacts + ".EmailAddress FROM " + SHAREDContacts + " (NOLOCK) WHERE " + SHAREDContacts + ".AccountID = SdTransactions_1.AccountID),";
            }
            else if (pDataType == dataType.CasualSale)
            {
                // The WHERE clause below requires ReservationID to be NULL for cash sales, so this
                // column holds NULL, and rows are told apart only by the other selected values.
                selectSql = " SELECT DISTINCT(SdTransactions_1.ReservationID),";
            }
            else if (pDataType == dataType.Reservation)
            {

                // The second column is the reservation's own ProductID. When that is NULL, it is
                // the ProductIDs of conference-room reservations linked through
                // Conf_ReservationID, concatenated by FOR XML PATH('') into text such as '12, 15,
                // ', whose trailing separator the reader strips. For a charge-master reservation
                // in a group, adults and children are the sums over the group's active
                // reservations; otherwise they are the reservation's own counts.
                selectSql = "SELECT DISTINCT(SdReservations.ReservationID)," + "ISNULL(CAST(SdReservations.ProductID AS NVARCHAR), (SELECT DISTINCT CAST(ProductID AS NVARCHAR) + ', ' AS[text()] FROM SdReservations (NOLOCK) WHERE IsConfRoom = " + SdlDB.SQLBoolean(true) + " AND Conf_ReservationID = SdTransactions_1.ReservationID FOR XML PATH(''))),"
                          + "SdReservations.GroupName,SdReservations.IsActive,SdReservations.NoShow," + "SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.IntTourOperatorID," + "SdReservations.DateArrival,SdReservations.DateDepart,"
                          + "(SELECT TOP 1 ( " + SHAREDContacts + ".Lastname + ' ' + " + SHAREDContacts + ".Firstname) FROM " + SHAREDContacts + " (NOLOCK) WHERE " + SHAREDContacts + ".ContactID = SdReservations.ContactID),"
                          + "(SELECT TOP 1 " + SHAREDContacts + ".TelNumberWork FROM " + SHAREDContacts + " (NOLOCK) WHERE ((" + SHAREDContacts + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SHAREDContacts + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL))),"
                          + "(SELECT TOP 1 " + SHAREDContacts + ".TelNumberCell FROM " + SHAREDContacts + " (NOLOCK) WHERE ((" + SHAREDContacts + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SHAREDContacts + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL))),"
                          + "(SELECT TOP 1 " + SHAREDContacts + ".EmailAddress FROM " + SHAREDContacts + " (NOLOCK) WHERE ((" + SHAREDContacts + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SHAREDContacts + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL))),"
                          + "(SELECT TOP 1 " + SHAREDContacts + ".EmailAddress FROM " + SHAREDContacts + " (NOLOCK) WHERE (" + SHAREDContacts + ".ContactID = SdReservations.ContactID))," +
            "(CASE WHEN SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true) + " AND SdReservations.Group_ReservationID IS NOT NULL THEN (SELECT SUM(S1.Adults) FROM SdReservations S1 (NOLOCK) WHERE S1.Group_ReservationID = SdReservations.Group_ReservationID AND S1.IsActive = " + SdlDB.SQLBoolean(true) + ") ELSE SdReservations.Adults END),"
                          + "(CASE WHEN SdReservations.ChargeMaster = " + SdlDB.SQLBoolean(true) + " AND SdReservations.Group_ReservationID IS NOT NULL THEN (SELECT SUM(S1.Child1 + S1.Child2 + S1.Child3) FROM SdReservations S1 (NOLOCK) WHERE S1.Group_ReservationID = SdReservations.Group_ReservationID AND S1.IsActive = " + SdlDB.SQLBoolean(true) + ") ELSE (SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3) END)," + "SdReservations.IsConference," +
                         "(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SdReservations.RateNameID AND SdReservations.RateNameID IS NOT NULL),";


                // Package sums non-cancelled product transactions tied to a package rate
                // (Package_RateNameID set), by DateEffective within the range. The filter sits in
                // the INNER JOIN's ON clause, which for an inner join filters the same way as
                // WHERE would.
                selectSql = selectSql /* Package */
                          + " (SELECT SUM(SdTransactions.Amount)  " +
                            "FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN " +
                            "SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
                            " AND SdTransactions.Package_RateNameID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL" + transSql + " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart),";



                // Package extras is the same sum limited to product types that are neither
                // accommodation nor conference, so it is a subset of Package.
                selectSql = selectSql /* Package extras */
                          + " (SELECT SUM(SdTransactions.Amount)  " +
                            "FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN " +
                            "SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID" +
                            " AND SdTransactions.Package_RateNameID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL" + transSql + " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart AND (SdlProductTypes.ProductTypeType<>" +
                            (int)ProductTypeTypes.IsAccommodation +
                            " AND SdlProductTypes.ProductTypeType<>" +
                            (int)ProductTypeTypes.IsConference +
                            ")),";

            }



            // Accommodation and Conference are built for every data type. Each sums non-cancelled
            // product transactions of that ProductTypeType by DateEffective within @DateArrival to
            // @DateDepart, whether or not the transaction belongs to a package.
            selectSql = selectSql /* Accommodation */
              + " (SELECT SUM(SdTransactions.Amount)  " +
            "FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN " +
            "SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN " +
            "SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL" + transSql + " AND SdTransactions.VenueID = "
              + SdlCache.ActiveVenueID + " " + "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart AND SdlProductTypes.ProductTypeType=" + (int)ProductTypeTypes.IsAccommodation + ") AS 'Accom',"

            /* Conference */
            + " (SELECT SUM(SdTransactions.Amount)  " +
            "FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN " +
            "SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN " +
            "SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL" + transSql + " AND SdTransactions.VenueID = " +
            SdlCache.ActiveVenueID + " " + "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart AND SdlProductTypes.ProductTypeType=" +
            (int)ProductTypeTypes.IsConference + ") AS 'Conf'";



            /* Other */
            selectSql += " ,(SELECT SUM(SdTransactions.Amount)  " +
                    "FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN " +
                    "SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID";

            // For cash sales, the Other sum also requires the transaction's UserID to equal the
            // outer row's UserID, joined through SdUsers.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " INNER JOIN SdUsers (NOLOCK) ON SdTransactions.UserID = SdUsers.UserID AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            // Other covers non-package product transactions that are neither accommodation nor
            // conference; the reader stores this column as _totCharges.
            selectSql += " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.Package_RateNameID IS NULL" +
                         " AND SdTransactions.ProductID IS NOT NULL"
                         + transSql + " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " " + "AND SdTransactions.DateEffective " +
                         ">= @DateArrival AND SdTransactions.DateEffective <= @DateDepart AND (SdlProductTypes.ProductTypeType<>" +
                         (int)ProductTypeTypes.IsAccommodation + " AND SdlProductTypes.ProductTypeType<>" + (int)ProductTypeTypes.IsConference + ")) AS 'Other',";



            /* Payments */
            selectSql += " (SELECT SUM(SdTransactions.Amount)  " +
            "FROM SdTransactions AS SdTransactions (NOLOCK)";

            // Payments picks transactions that have a PaymentTypeID. It is the only sum that
            // filters by BankDate rather than DateEffective.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " INNER JOIN SdUsers (NOLOCK) ON SdTransactions.UserID = SdUsers.UserID";
            }

            // Payments has no product joins, so its filters go in a WHERE clause, whereas the sums
            // above carry theirs in the last join's ON clause.
            selectSql += " WHERE SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL" + transSql;

            // As in the other cash-sale sums, this ties the sum to the outer row's UserID.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            selectSql += " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " AND SdTransactions.BankDate >= @DateArrival AND SdTransactions.BankDate <= @DateDepart) AS 'Payments' ";



            /* Expenses */
            selectSql +=
                ", (SELECT SUM(SdTransactions.Amount)  " +
                "FROM SdTransactions AS SdTransactions (NOLOCK) " +
                "WHERE SdTransactions.Cancel_TransactionID IS NULL " +
                "AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                "AND SdTransactions.ExpenseTypeID <> " + (int)ExpenseTypeConsts.Commissions +
                " AND SdTransactions.ExpenseTypeID <>" + (int)ExpenseTypeConsts.Refund +
                " AND SdTransactions.ExpenseTypeID <>" + (int)ExpenseTypes.Levy +
                " AND SdTransactions.ExpenseTypeID <>" + (int)ExpenseTypes.PABX +
                " AND SdTransactions.ExpenseTypeID <>" + (int)ExpenseTypes.Sundry + transSql;

            // Expenses, built just above, sums expense transactions other than the commission,
            // refund, levy, PABX and sundry types. Commissions go to Comms and the other four
            // types go to Refunds, so each expense type lands in exactly one column.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            selectSql += " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " " +
                                "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart) AS 'Expenses',";



            /* Refund */
            selectSql +=
                " (SELECT SUM(SdTransactions.Amount)  " +
                "FROM SdTransactions AS SdTransactions (NOLOCK) " +
                "WHERE SdTransactions.Cancel_TransactionID IS NULL " +
                "AND SdTransactions.ExpenseTypeID IS NOT NULL " +
                "AND SdTransactions.ExpenseTypeID <> " + (int)ExpenseTypeConsts.Commissions +
                " AND (SdTransactions.ExpenseTypeID = " + (int)ExpenseTypeConsts.Refund +
                " OR SdTransactions.ExpenseTypeID = " + (int)ExpenseTypes.Levy +
                " OR SdTransactions.ExpenseTypeID = " + (int)ExpenseTypes.PABX +
                " OR SdTransactions.ExpenseTypeID = " + (int)ExpenseTypes.Sundry
                + ")" + transSql;

            // Refunds, built above, takes the refund, levy, PABX and sundry expense types. The
            // levy here is an ExpenseTypeID, which is separate from the LevyID column summed next.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            selectSql += " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " " +
                                "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart) AS 'Refunds',";

            /* Levies */
            selectSql +=
                " (SELECT SUM(SdTransactions.Amount)  " +
                "FROM SdTransactions AS SdTransactions (NOLOCK) " +
                "WHERE SdTransactions.Cancel_TransactionID IS NULL " +
                "AND SdTransactions.LevyID IS NOT NULL" + transSql;

            // Levies sums transactions that have a LevyID, regardless of their ExpenseTypeID.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            selectSql += " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " " +
                                "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart) AS 'Levies',";



            /* Commissions */
            selectSql += " (SELECT SUM(SdTransactions.Amount)  " +
            "FROM SdTransactions AS SdTransactions (NOLOCK) " +
            "WHERE SdTransactions.Cancel_TransactionID IS NULL " +
            "AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID=" + (int)ExpenseTypeConsts.Commissions + transSql;

            // Comms sums only the commissions expense type.
            if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions.UserID = SdTransactions_1.UserID";
            }

            selectSql += " AND SdTransactions.VenueID = " + SdlCache.ActiveVenueID + " " +
                                "AND SdTransactions.DateEffective >= @DateArrival AND SdTransactions.DateEffective <= @DateDepart) AS 'Comms'";



            // This is the last fixed column: the booking user's name for reservations, or the
            // outer transaction's user for cash sales. Accounts rows get no user column. For
            // reservations, the optional columns from getExtraFiledsSQLStr follow it.
            if (pDataType == dataType.Reservation)
            {
                selectSql += ",(SELECT Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdReservations.UserID)" + getExtraFiledsSQLStr();
            }
            else if (pDataType != dataType.Accounts)
            {
                selectSql += ",(SELECT Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdTransactions_1.UserID)";
            }

            // With SELECT DISTINCT, SQL Server only allows ORDER BY items that appear in the
            // select list, so pOrderBy is also added as trailing columns; the reader never reads
            // them.
            if (pOrderBy != "")

                selectSql += ", " + pOrderBy;

            selectSql += " FROM SdTransactions AS SdTransactions_1 (NOLOCK)";

            // Only Reservation joins SdReservations, and the Reservation column subqueries refer
            // to that table.
            if (pDataType == dataType.Reservation)

                selectSql += " INNER JOIN SdReservations ON SdTransactions_1.ReservationID=SdReservations.ReservationID";



            // With the Reservation join above, this extends the join's ON condition so that only
            // conference reservations match the CMS report types.
            if (mReportName == ReportName.RevenueListCMS || mReportName == ReportName.RevenueListCMSCustom)

                selectSql += " AND SdReservations.IsConference=" + SdlDB.SQLBoolean(true) + "";



            // DISTINCT applies to the whole select list, not only the parenthesised first column,
            // so outer transactions collapse into one row only when every selected value is equal.
            selectSql += " WHERE SdTransactions_1.Cancel_TransactionID IS NULL " +
                                "AND SdTransactions_1.VenueID = " + SdlCache.ActiveVenueID;



            // Reservation rows need a ReservationID. Cash sales have neither a reservation nor an
            // account. Account rows have an account but no reservation.
            if (pDataType == dataType.Reservation)
            {
                selectSql += " AND SdTransactions_1.ReservationID IS NOT NULL";
            }
            else if (pDataType == dataType.CasualSale)
            {
                selectSql += " AND SdTransactions_1.ReservationID IS NULL AND SdTransactions_1.AccountID IS NULL";
            }
            else if (pDataType == dataType.Accounts)
            {
                selectSql += " AND SdTransactions_1.ReservationID IS NULL AND SdTransactions_1.AccountID IS NOT NULL";
            }

            // An outer transaction qualifies when it falls in the range by BankDate for payments,
            // or by DateEffective for everything else, which matches how the sums choose their
            // dates.
            selectSql += " AND ((SdTransactions_1.PaymentTypeID IS NOT NULL " +
                                "AND SdTransactions_1.BankDate >= @DateArrival AND SdTransactions_1.BankDate <= @DateDepart) " +
                        "OR (SdTransactions_1.PaymentTypeID IS NULL " +
                                "AND SdTransactions_1.DateEffective >= @DateArrival AND SdTransactions_1.DateEffective <= @DateDepart))";



            // The status filter is added only for reservation rows of RevenueList and
            // RevenueListCMS, not for the custom CMS report.
            if (mReportName == ReportName.RevenueListCMS && pDataType == dataType.Reservation || mReportName == ReportName.RevenueList && pDataType == dataType.Reservation)
            {
                selectSql += getStatusWhereString();
            }

            // pFilterSQL is appended directly after the last condition, so a non-empty filter has
            // to begin with its own connector, such as AND.
            selectSql += pFilterSQL;

            if (pOrderBy != "")

                selectSql += " ORDER BY " + pOrderBy;

            // The range runs from the start date at 00:00:00 to the end date at 23:59:59: one day
            // is added to the end date's midnight and one second is taken off. These form fields
            // are set before the query runs and bind to @DateArrival and @DateDepart.
            mStartDate = StartDateTimePicker.Value.Date;

            mEndDate = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

            List<DBParam> dbParams = new List<DBParam>();

            DBParam dbParam = new DBParam();

            dbParam.Name = "@DateArrival";

            dbParam.DBType = DbType.DateTime;

            dbParam.Value = mStartDate;

            dbParams.Add(dbParam);

            dbParam = new DBParam();

            dbParam.Name = "@DateDepart";

            dbParam.DBType = DbType.DateTime;

            dbParam.Value = mEndDate;

            dbParams.Add(dbParam);


            #region Iterate each row



            // Each row starts at sheet column 1 and result column 0. j walks the result columns in
            // SELECT order while mCol walks the sheet columns.
            foreach (System.Data.DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(selectSql, dbParams)).Rows)

            {

                mCol = 1;

                var j = 0;

                // On the first row only, a blank row is left and the group header is printed.
                if (!rowHasData)
                {

                    mRow++;

                    rowHasData = true;



                    printReportHeader(pGroupName, pDataType);

                }



                // Accounts rows skip 10 columns, or 11 for RevenueList, which has a status column,
                // so that the account name lands in the same column as a reservation's contact
                // name.
                if (pDataType == dataType.Accounts)
                {

                    int accountId = SdlDB.SQLGetId(dr[j++]);

                    mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; if (mReportName == ReportName.RevenueList) mCol++; mCol++; mCol++;



                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    // The next cell, which receives the work phone, is formatted as text before
                    // its value is written; the same is done for the cell phone.
                    mExcelView.setCellFormatText(mRow, mCol);



                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    mExcelView.setCellFormatText(mRow, mCol);



                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());



                    // This skips the second email, adults, children and rate-name columns so the
                    // money columns align with reservation rows.
                    mCol++; mCol++; mCol++; mCol++;

                }

                else if (pDataType == dataType.CasualSale)
                {

                    reservationId = SdlDB.SQLGetId(dr[j++]);



                    // This is the same 10 or 11 column skip as for accounts, so <Cash Sale> sits
                    // in the contact-name column.
                    mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; if (mReportName == ReportName.RevenueList) mCol++; mCol++; mCol++;



                    mExcelView.setCellValue(mRow, mCol++, "<Cash Sale>");



                    // This skips the seven columns that reservations fill with the two phones, two
                    // emails, adults, children and rate name.
                    mCol++; mCol++; mCol++; mCol++; mCol++; mCol++; mCol++;

                }

                else if (pDataType == dataType.Reservation)
                {
                    mExcelView.setRowWrapText(mRow);
                    reservationId = SdlDB.SQLGetId(dr[j++]);


                    // Example: '12, 15, ' is trimmed to '12, 15,', the trailing comma is cut, and
                    // the text splits into '12' and ' 15'; Convert.ToInt32 accepts the leading
                    // space. An empty column leaves no ids, so the three product cells show n/a.
                    string[] productIds = new string[0];

                    var products = SdlDB.SQLGetString(dr[j++]).Trim();

                    if (!string.IsNullOrEmpty(products))
                    {
                        if (products.EndsWith(","))
                        {
                            products = products.Substring(0, products.Length - 1);
                        }

                        productIds = products.Split(',');
                    }

                    groupName = SdlDB.SQLGetString(dr[j++]).Trim();

                    isActive = SdlDB.SQLGetBoolean(dr[j++]);

                    isNoShow = SdlDB.SQLGetBoolean(dr[j++]);

                    // The three name fields are filled, in that order, from Other_AccountID,
                    // Agent_AccountID and IntTourOperatorID, each through a separate
                    // GetAccountName lookup per row. An empty name is shown as <Guest> or
                    // <Unspecified> below.
                    conCompName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[j++]));

                    accCompName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[j++]));

                    othercompName = SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(dr[j++]));

                    dateArr = SdlDB.SQLGetDateTime(dr[j++]);

                    dateDep = SdlDB.SQLGetDateTime(dr[j++]);



                    products = "";
                    // Product names are joined with ' and ', while descriptions and type names
                    // below are joined with ', '.
                    for (var i = 0; i < productIds.Length; i++)
                    {
                        products += (productIds.Length > 0 && i > 0 ? " and " : "") + SdlCache.GetProductName(Convert.ToInt32(productIds[i]));
                    }

                    mExcelView.setCellValue(mRow, mCol++, !string.IsNullOrEmpty(products) ? products : "n/a");


                    products = "";
                    for (var i = 0; i < productIds.Length; i++)
                    {
                        products += (productIds.Length > 0 && i > 0 ? ", " : "") + SdlCache.GetProductDescription(Convert.ToInt32(productIds[i]));
                    }

                    mExcelView.setCellValue(mRow, mCol++, !string.IsNullOrEmpty(products) ? products : "n/a");

                    products = "";
                    for (var i = 0; i < productIds.Length; i++)
                    {
                        products += (productIds.Length > 0 && i > 0 ? ", " : "") + SdlCache.GetProductTypeNameFromProductID(Convert.ToInt32(productIds[i]));
                    }

                    mExcelView.setCellValue(mRow, mCol++, !string.IsNullOrEmpty(products) ? products : "n/a");

                    mExcelView.setCellValue(mRow, mCol++, groupName);

                    mExcelView.setCellValue(mRow, mCol++, conCompName == "" ? "<Guest>" : conCompName);

                    mExcelView.setCellValue(mRow, mCol++, accCompName == "" ? "<Guest>" : accCompName);

                    mExcelView.setCellValue(mRow, mCol++, othercompName == "" ? "<Unspecified>" : othercompName);

                    mExcelView.setCellValue(mRow, mCol++, reservationId);



                    // The status column exists only for RevenueList. An inactive reservation shows
                    // Cancelled whatever its no-show flag; an active one shows No Show or Active.
                    if (mReportName == ReportName.RevenueList)
                    {

                        if (isActive)
                        {
                            if (isNoShow)

                                mExcelView.setCellValue(mRow, mCol++, "No Show");

                            else

                                mExcelView.setCellValue(mRow, mCol++, "Active");

                        }

                        else
                        {

                            mExcelView.setCellValue(mRow, mCol++, "Cancelled");

                        }
                    }

                    // The column gets a day/month/year format before the arrival date is written
                    // into it, and the same is done for the departure date.
                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");

                    mExcelView.setCellValue(mRow, mCol++, dateArr.ToString());



                    mExcelView.setColFormat(mCol, "dd/MM/yyyy");

                    mExcelView.setCellValue(mRow, mCol++, dateDep.ToString());

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    mExcelView.setCellFormatText(mRow, mCol);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    mExcelView.setCellFormatText(mRow, mCol);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    // The first email comes from the account contact when Other_AccountID is set,
                    // otherwise from the guest contact; the second email always comes from the
                    // guest contact.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());



                    // Counts arrive as numbers and are narrowed to short; Convert.ToInt16 throws
                    // OverflowException above 32767, and the catch below rethrows it.
                    short rowAdults = Convert.ToInt16(SdlDB.SQLGetDouble(dr[j++])); adults = rowAdults; totalAdults = totalAdults + rowAdults;



                    short rowChildren = Convert.ToInt16(SdlDB.SQLGetDouble(dr[j++])); child = rowChildren; totalChildren = totalChildren + rowChildren;



                    // The converted IsConference value is discarded, and the j++ inside the call
                    // moves past its column. Convert.ToBoolean throws on a DBNull value.
                    Convert.ToBoolean(dr[j++]);

                    mExcelView.setCellValue(mRow, mCol++, adults);

                    mExcelView.setCellValue(mRow, mCol++, child);

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    // Package and package extras are the last Reservation-only columns. After
                    // them, j points at Accom for every data type: index 5 for Accounts, 1 for
                    // CasualSale and 21 for Reservation.
                    _totPackage = SdlDB.SQLGetDecimal(dr[j]); j++;

                    _totPackageExtras = SdlDB.SQLGetDecimal(dr[j]); j++;
                }

                _totAccom = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totConf = SdlDB.SQLGetDecimal(dr[j]); j++;

                // This is the Other column, kept as charges.
                _totCharges = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totPayments = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totExpenses = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totRefund = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totLevies = SdlDB.SQLGetDecimal(dr[j]); j++;

                _totComm = SdlDB.SQLGetDecimal(dr[j]); j++;



                // Row amounts are added to this call's sums before they are written, so the Total
                // row matches the rows shown.
                totPackage += _totPackage;

                totAccomPkg += _totPackageExtras;

                totAccom += _totAccom;

                totConf += _totConf;

                totCharges += _totCharges;

                totPayments += _totPayments;

                totExpenses += _totExpenses;

                totRefund += _totRefund;

                totLevies += _totLevies;

                totCommissions += _totComm;



                // Money cells follow a fixed order that differs from the SELECT order: Package,
                // Accom, Package extras, Conf, Other, Levies, Payments, Expenses, Refunds, Comms.
                // Non-reservation rows leave the two package cells empty.
                if (pDataType == dataType.Reservation)
                {

                    mExcelView.setCellValue(mRow, mCol++, _totPackage);

                }

                else
                {

                    mCol++;

                }

                mExcelView.setCellValue(mRow, mCol++, _totAccom);

                if (pDataType == dataType.Reservation)
                {

                    mExcelView.setCellValue(mRow, mCol++, _totPackageExtras);

                }

                else
                {

                    mCol++;

                }



                mExcelView.setCellValue(mRow, mCol++, _totConf);

                mExcelView.setCellValue(mRow, mCol++, _totCharges);

                mExcelView.setCellValue(mRow, mCol++, _totLevies);

                mExcelView.setCellValue(mRow, mCol++, _totPayments);

                mExcelView.setCellValue(mRow, mCol++, _totExpenses);

                mExcelView.setCellValue(mRow, mCol++, _totRefund);

                mExcelView.setCellValue(mRow, mCol++, _totComm);



                // There are two row totals, and neither includes Package: the first adds every
                // other amount, and the second leaves out Payments and Refunds. Example: Accom
                // 100, Other 20, Levies 5, Payments -125 and the rest 0 give 0 and 125.
                mExcelView.setCellValue(mRow, mCol++, (_totAccom + _totConf + _totCharges + _totPayments + _totLevies + _totComm + _totPackageExtras + _totExpenses + _totRefund));

                mExcelView.setCellValue(mRow, mCol++, (_totAccom + _totConf + _totCharges + _totComm + _totPackageExtras + _totLevies + _totExpenses));



                // Accounts rows have no user column, but j is advanced anyway; for reservations
                // this leaves it at the first extra field.
                if (pDataType != dataType.Accounts)

                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j]).Trim());

                j++;



                // One extra column is read per checked box, in this exact order, so the columns
                // from getExtraFiledsSQLStr must come in the same order and only for the same
                // checked boxes.
                if (pDataType == dataType.Reservation)
                {

                    if (NationalityCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());



                    }



                    if (BusinessCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (ProvinceStateCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }







                    if (CarRegCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (BookedByCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, dr[j] == null ? "Guest" : SdlDB.SQLGetString(dr[j]).Trim());

                        j++;

                    }



                    if (RespCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, dr[j] == null ? "Guest" : SdlDB.SQLGetString(dr[j]).Trim());

                        j++;

                    }



                    if (UserCatCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (UserCat2CheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (ResTypeCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (ResStatusCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (RemarksCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (DiscountCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (ETACheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }



                    if (ETDCheckBox.Checked)

                    {

                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetString(dr[j++]).Trim());

                    }









                }



                // mRow is shared form state, so after the loop it points at the row for the Total
                // line.
                mRow++;

            }

            #endregion







            // Only a call that printed rows adds to the form-level totals and writes a Total row.
            if (rowHasData)
            {

                mTotalPackage += totPackage;

                mTotalPackageExtras += totAccomPkg;

                mTotalAccom += totAccom;

                mTotalConf += totConf;

                mTotalCharges += totCharges;

                mTotalPayments += totPayments;

                mTotalExpenses += totExpenses;

                mTotalRefund += totRefund;

                mTotalLevies += totLevies;

                mTotalCommissions += totCommissions;

                mTotalBeds += totalBeds;

                mTotalRooms += totalRooms;

                mTotalAdults += totalAdults;

                mTotalChildren += totalChildren;



                mExcelView.setRowFontBold(mRow);

                // The label goes in the column from getTotalIndex. Three cells follow it: adults,
                // children and a blank for reservations, or all blank otherwise. The money columns
                // then follow in the same order as in the data rows.
                var z = getTotalIndex();

                mExcelView.setCellValue(mRow, z++, "Total");

                if (pDataType == dataType.Reservation)
                {

                    mExcelView.setCellValue(mRow, z++, totalAdults.ToString("0"));

                    mExcelView.setCellValue(mRow, z++, totalChildren.ToString("0"));

                    z++;

                }
                else
                {

                    z++; z++; z++;

                }





                // Package and package-extras totals are shown only for reservations; other types
                // get empty strings there.
                if (pDataType == dataType.Reservation)

                    mExcelView.setCellValue(mRow, z++, totPackage);

                else

                    mExcelView.setCellValue(mRow, z++, "");



                mExcelView.setCellValue(mRow, z++, totAccom);



                if (pDataType == dataType.Reservation)

                    mExcelView.setCellValue(mRow, z++, totAccomPkg);

                else

                    mExcelView.setCellValue(mRow, z++, "");





                mExcelView.setCellValue(mRow, z++, totConf);

                mExcelView.setCellValue(mRow, z++, totCharges);

                mExcelView.setCellValue(mRow, z++, totLevies);

                mExcelView.setCellValue(mRow, z++, totPayments);

                mExcelView.setCellValue(mRow, z++, totExpenses);

                mExcelView.setCellValue(mRow, z++, totRefund);

                mExcelView.setCellValue(mRow, z++, totCommissions);



                // These are the same two sums as on each row, taken over this call's totals.
                mExcelView.setCellValue(mRow, z++, (totAccom + totConf + totCharges + totPayments + totLevies + totCommissions + totAccomPkg + totExpenses + totRefund));

                mExcelView.setCellValue(mRow, z++, (totAccom + totConf + totCharges + totCommissions + totAccomPkg + totLevies + totExpenses));



                mRow++;
            }



        }

        catch (Exception ex)
        {

            // The error is rewrapped with the same message, and the original is kept as
            // InnerException.
            throw new Exception(ex.Message, ex);

        }

    }
}

}
