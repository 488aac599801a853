/*
 * Builds a spreadsheet of reservation revenue for the selected date range. One SQL query returns
 * one or more rows per reservation: one per distinct payment type, bank date and expense type
 * combination. Group bookings appear only under their master reservation, with figures summed
 * across the group. A single pass over the rows ordered by reservation ID merges each
 * reservation's rows into one ReportRowStruct. The same pass collects every payment and expense
 * type seen, which become extra columns. The header, one data line per reservation and a totals
 * row are then written through mExcelView using the shared mRow/mCol cursor. Positional column
 * reads, header order, data writes and hard-coded total-row column numbers must all stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

// ReSharper disable once CheckNamespace
namespace ZenviDex
{
    public partial class SuhExcelForm : FormTemplate
    {
        /// <summary>
        /// Runs the query, merges its rows per reservation and writes the sheet; any exception is
        /// logged and the method returns with whatever has already been written to the sheet.
        /// </summary>
        private void ReservationsRevenueReport()
        {
            // Distinct payment type IDs across all reservations, in first-seen order; these decide
            // the dynamic payment columns and their order on every line.
            List<int> allPaymentTypes = new List<int>();
            // Distinct expense type IDs across all reservations, in first-seen order, driving the
            // expense columns after the payment columns.
            List<int> allExpenseTypes = new List<int>();

            try
            {
                // Both dates are passed with .Date, so any time of day on mStartDate or mEndDate
                // is dropped before the query compares them.
                List<BelraBex.Structs.DBParam> parameters = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam parameter = new BelraBex.Structs.DBParam();
                parameter.Name = "@StartDate";
                parameter.DBType = DbType.DateTime;
                parameter.Value = mStartDate.Date;
                parameters.Add(parameter);

                parameter = new BelraBex.Structs.DBParam();
                parameter.Name = "@EndDate";
                parameter.DBType = DbType.DateTime;
                parameter.Value = mEndDate.Date;
                parameters.Add(parameter);


                // A reusable FROM/WHERE fragment that correlates with the outer R. It selects
                // non-cancelled transactions on the reservation, or on the group master when R is
                // in a group, whose product's type has ProductTypeType Levy. It is wrapped in
                // SUM(T1.Amount) and SUM(T1.Tax1) to give columns 12 and 13.
                string SQLPartString = "FROM SdTransactions T1 WITH (NOLOCK) " +
                                    " WHERE ((R.Group_ReservationID IS NOT NULL AND T1.ReservationID = R.Group_ReservationID) OR " +
                                    " (R.Group_ReservationID IS NULL AND T1.ReservationID = R.ReservationID)) " +
                                    " AND T1.Cancel_TransactionID IS NULL " +
                                    " AND T1.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                                    " WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) " +
                                    " WHERE PT.ProductTypeType = " + (int) ProductTypeTypes.Levy + "))";

                // For this venue ID only, two product groups are taken out of the fragment above;
                // the same ID check adds four extra columns, two header columns and shifts the
                // totals-row skip, so all these checks must change together.
                if (SdlCache.ActiveVenueID == 16961)
                {
                    SQLPartString += " AND T1.ProductID NOT IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID = 1019)";

                    SQLPartString += " AND T1.ProductID NOT IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.SubCategoryID = 1000)";
                }

                // The column order of this SELECT is read back by position in the loop below. Any
                // column added, removed or moved here must be matched by the row[i++] reads.
                // Without the venue columns the order is: 0
                // booker, 1 guest, 2 agent, 3 arrival, 4 depart, 5 staff, 6 pax, 7 rooms, 8
                // lodging amount, 9 lodging tax, 10 rate name, 11 invoices, 12 levy amount, 13
                // levy tax, 14 bank date, 15 payment type, 16 levy-sourced amount, 17 levy-sourced
                // tax, 18 reservation ID, 19 payment sum.
                string strSQL = "SELECT (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=R.Other_AccountID)," +
                                "(SELECT ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".FirstName,'') + ' ' + ISNULL(" + SdlCache.GetSharedTableName("SdContacts") +
                                ".LastName,'') FROM " + SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID=R.ContactID)," +
                                "(CASE WHEN R.Other_AccountID IS NOT NULL THEN (SELECT ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Firstname,'') + ' ' + ISNULL(" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,'') FROM " +
                                SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".ContactID FROM " + SdlCache.GetSharedTableName("SdAccounts") +
                                " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = R.Other_AccountID)) ELSE (SELECT '') END)," +
                                "R.DateArrival,R.DateDepart," +
                                "R.Responsible_UserID," +
                                "(SELECT SUM(R1.Adults + R1.Child1 + R1.Child2 + R1.Child3) FROM SdReservations R1 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NULL AND " +
                                "R1.ReservationID = R.ReservationID) OR (R.Group_ReservationID IS NOT NULL AND R1.Group_ReservationID = R.Group_ReservationID)) AND R1.IsActive = " + SdlDB.SQLBoolean(true) + ")," +
                                "(CASE WHEN (R.Group_ReservationID IS NULL) THEN (SELECT 1) ELSE " +
                                "(SELECT COUNT(*) FROM SdReservations R1 WITH (NOLOCK) WHERE R1.Group_ReservationID = R.Group_ReservationID AND R1.IsActive = 1) END)," +
                                "(SELECT SUM(T.Amount) FROM SdTransactions T WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR " +
                                "(R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                                "WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType <> " + (int) (ProductTypeTypes.Levy) + "))),(SELECT SUM(T.Tax1) " +
                                "FROM SdTransactions T WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) " +
                                "AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) " +
                                "WHERE PT.ProductTypeType <> " + (int) (ProductTypeTypes.Levy) + "))),(SELECT Name FROM SdlRateNames WITH (NOLOCK) WHERE SdlRateNames.RateNameID=R.RateNameID),(SELECT " +
                                "SUBSTRING((SELECT ' , ' + CAST(ST1.InvoiceID AS VARCHAR(50))  AS[text()] FROM SxInvoiceTransaction ST1 WITH (NOLOCK) Where ST1.InvoiceID IS NOT NULL " +
                                " AND ST1.InvoiceID IN (SELECT Top 10 InvoiceID FROM SxInvoiceTransaction SIT WITH (NOLOCK) WHERE InvoiceID is not null " +
                                " AND SIT.TransactionID IN (SELECT T2.TransactionID FROM SdTransactions T2 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T2.ReservationID = R.Group_ReservationID) OR " +
                                "(R.Group_ReservationID IS NULL AND T2.ReservationID = R.ReservationID)) AND T2.Cancel_TransactionID IS NULL) AND SIT.IsCancelled = " + SdlDB.SQLBoolean(false) + " ORDER BY SIT.InvoiceID DESC) GROUP BY ST1.InvoiceID ORDER BY ST1.InvoiceID FOR XML PATH ('')), 4, 1000) [InvoiceID])," +             
                                "(SELECT SUM(T1.Amount) " + SQLPartString + ")," +
                                "(SELECT SUM(T1.Tax1) " + SQLPartString + ")," +
                                "T.BankDate,T.PaymentTypeID," +
                                "(SELECT SUM(T1.Amount) FROM SdTransactions T1 WITH (NOLOCK) WHERE T1.LevyID IS NOT NULL AND T1.LevySource_TransactionID IN (SELECT T2.TransactionID FROM SdTransactions T2 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T2.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T2.ReservationID = R.ReservationID)) AND T2.Cancel_TransactionID IS NULL AND T2.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType <> " + (int) (ProductTypeTypes.Levy) + ")))),(SELECT SUM(T1.Tax1) FROM SdTransactions T1 WITH (NOLOCK) WHERE T1.LevyID IS NOT NULL AND T1.LevySource_TransactionID IN (SELECT T2.TransactionID FROM SdTransactions T2 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T2.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T2.ReservationID = R.ReservationID)) AND T2.Cancel_TransactionID IS NULL AND T2.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (SELECT PT.ProductTypeID FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType <> " + (int) (ProductTypeTypes.Levy) + ")))),R.ReservationID," +
                                "(CASE WHEN (T.PaymentTypeID IS NOT NULL) THEN (SELECT SUM(Amount) FROM SdTransactions T1 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T1.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T1.ReservationID = R.ReservationID)) AND T1.Cancel_TransactionID IS NULL AND T1.PaymentTypeID=T.PaymentTypeID) ELSE (SELECT 0) END)";

                // Adds columns 20–23 (amount and Tax1 for one product type, then for one
                // subcategory) only for this venue, which pushes every later column index up by
                // four.
                if (SdlCache.ActiveVenueID == 16961)
                {
                    strSQL += ",(SELECT SUM(T.Amount) FROM SdTransactions T WITH (NOLOCK) " +
                              "WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                              "WHERE P.ProductTypeID = 1019))";

                    strSQL += ",(SELECT SUM(T.Tax1) FROM SdTransactions T WITH (NOLOCK) " +
                              "WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                              "WHERE P.ProductTypeID = 1019))";

                    strSQL += ",(SELECT SUM(T.Amount) FROM SdTransactions T WITH (NOLOCK) " +
                              "WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                              "WHERE P.SubCategoryID = 1000))";

                    strSQL += ",(SELECT SUM(T.Tax1) FROM SdTransactions T WITH (NOLOCK) " +
                              "WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) " +
                              "WHERE P.SubCategoryID = 1000))";
                }

                // Tax1 summed over every live transaction of the reservation or group, read into
                // vat.
                strSQL += ",(SELECT SUM(T.Tax1) FROM SdTransactions T WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL)";

                // Sum of live transactions whose expense type is Commissions; this becomes Comms
                // and is added into Total.
                strSQL += ",(SELECT SUM(T.Amount) FROM SdTransactions T WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T.ReservationID = R.ReservationID)) AND T.Cancel_TransactionID IS NULL AND T.ExpenseTypeID=" +
                          (int) ExpenseTypeConsts.Commissions + ")";

                strSQL += ",T.ExpenseTypeID AS ExpenseTypeID";

                // Per-type expense sum, the expense counterpart of column 19: the total of all
                // live transactions sharing this row's ExpenseTypeID, or 0 when the row has none.
                strSQL += ",(CASE WHEN (T.ExpenseTypeID IS NOT NULL) THEN (SELECT SUM(Amount) FROM SdTransactions T1 WITH (NOLOCK) WHERE ((R.Group_ReservationID IS NOT NULL AND T1.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND T1.ReservationID = R.ReservationID)) AND T1.Cancel_TransactionID IS NULL AND T1.ExpenseTypeID=T.ExpenseTypeID) ELSE (SELECT 0) END)";
               

                // Named column AllocatedPayments. It sums allocated, non-cancelled
                // invoice-transaction amounts on the reservation's invoices whose transaction has
                // this row's payment type. It is read by name, so its position does not matter.
                strSQL += ",(CASE WHEN (T.PaymentTypeID IS NOT NULL) THEN (SELECT SUM(sx.Amount) FROM SxInvoiceTransaction sx WITH (NOLOCK) "
                          + " WHERE sx.IsCancelled = " + SdlDB.SQLBoolean(false) + " and sx.IsAllocated = " + SdlDB.SQLBoolean(true) +
                          " AND sx.InvoiceID IN (Select I.InvoiceID from SdInvoices I WITH (NOLOCK) " +
                          " WHERE ((R.Group_ReservationID IS NOT NULL AND I.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND I.ReservationID = R.ReservationID)) AND ((R.ContactID IS NULL OR (R.ContactID IS NOT NULL AND I.ContactID = R.ContactID)) OR " +
                          "(R.Other_AccountID IS NULL OR (R.Other_AccountID IS NOT NULL AND I.AccountID = R.Other_AccountID))) AND sx.TransactionID IN (Select PT.TransactionID from SdTransactions PT With (NOLOCK) Where PT.Cancel_TransactionID IS NULL AND PT.PaymentTypeID = T.PaymentTypeID))) ELSE (SELECT 0) END) " +
                          " AS AllocatedPayments";

                // Named column ExpenseAllocated, the same allocated-invoice sum but matched on
                // this row's ExpenseTypeID.
                strSQL += ",(CASE WHEN (T.ExpenseTypeID IS NOT NULL) THEN (SELECT SUM(sx.Amount) FROM SxInvoiceTransaction sx WITH (NOLOCK) "
                          + " WHERE sx.IsCancelled = " + SdlDB.SQLBoolean(false) + " and sx.IsAllocated = " + SdlDB.SQLBoolean(true) +
                          " and sx.InvoiceID IN (Select I.InvoiceID from SdInvoices I WITH (NOLOCK) " +
                          " WHERE ((R.Group_ReservationID IS NOT NULL AND I.ReservationID = R.Group_ReservationID) OR (R.Group_ReservationID IS NULL AND I.ReservationID = R.ReservationID)) AND ((R.ContactID IS NULL OR (R.ContactID IS NOT NULL AND I.ContactID = R.ContactID)) OR " +
                          "(R.Other_AccountID IS NULL OR (R.Other_AccountID IS NOT NULL AND I.AccountID = R.Other_AccountID))) AND sx.TransactionID IN (Select PT.TransactionID from SdTransactions PT With (NOLOCK) " +
                          " WHERE PT.Cancel_TransactionID IS NULL AND PT.ExpenseTypeID = T.ExpenseTypeID))) ELSE (SELECT 0) END) AS ExpenseAllocated";

                // The LEFT JOIN brings in transactions on the reservation or its group master,
                // plus payment transactions allocated to the reservation's invoices. Unmatched
                // reservations survive the T.Cancel_TransactionID IS NULL test because that column
                // is NULL there. Only non-group or master rooms pass. The date test keeps stays
                // overlapping the range: with start and end both day D, arriving D and departing
                // D+1 is kept, departing on D is not.
                strSQL += " FROM SdReservations R WITH (NOLOCK) " +
                          " LEFT OUTER JOIN SdTransactions T on (T.ReservationID = R.ReservationID OR (R.Group_ReservationID IS NOT NULL AND T.ReservationID = R.Group_ReservationID)) OR T.TransactionID IN (SELECT sx.TransactionID FROM SxInvoiceTransaction sx WITH (NOLOCK) WHERE sx.IsCancelled =" +
                          SdlDB.SQLBoolean(false) + " AND sx.IsAllocated = " + SdlDB.SQLBoolean(true) + " AND sx.InvoiceID IN (Select I.InvoiceID from SdInvoices I WITH (NOLOCK) WHERE ( (R.Group_ReservationID IS NOT NULL AND I.ReservationID = R.Group_ReservationID) " +
                          " OR (R.Group_ReservationID IS NULL AND I.ReservationID = R.ReservationID)) AND ((R.ContactID IS NULL OR (R.ContactID IS NOT NULL AND I.ContactID = R.ContactID)) OR " +
                          "(R.Other_AccountID IS NULL OR (R.Other_AccountID IS NOT NULL AND I.AccountID = R.Other_AccountID))) AND sx.IsPayment = " + SdlDB.SQLBoolean(true) + ")) " +
                          " WHERE (R.Group_ReservationID IS NULL OR R.Group_ReservationID = R.ReservationID) AND R.NoShow=" + SdlDB.SQLBoolean(false) + " AND R.IsActive = " + SdlDB.SQLBoolean(true) +
                          " AND R.ReservationStatusID <> " + (int) ReservationStatus.Cancelled +
                          " AND T.Cancel_TransactionID IS NULL AND R.DateArrival <= @EndDate AND R.DateDepart > @StartDate";

                // Limits reservations to the configured accommodation product types, written as a
                // literal IN list such as "IN (3 , 5)".
                strSQL += " AND R.ProductID IN (SELECT P.ProductID FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID IN (";
                if (!SdlCache.ListIsNullOrEmpty(AccProductTypes.AccProductTypes))
                {
                    // Separators go before every element except the first, so no trailing comma is
                    // left.
                    for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
                    {
                        if (i != 0)
                        {
                            strSQL += " , ";
                        }

                        strSQL += AccProductTypes.AccProductTypes[i] ;
                    }
                }
                else
                {
                    // With no configured types, "0" keeps the IN list valid SQL.
                    strSQL += " 0 ";
                }

                strSQL += "))";
                // Grouping splits a reservation into one row per payment type, bank date and
                // expense type. The ORDER BY keeps all rows of one reservation together, which the
                // merge loop below depends on.
                strSQL += " GROUP BY T.PaymentTypeID,R.Group_ReservationID,R.ReservationID,R.Other_AccountID,R.ContactID,R.DateArrival,R.DateDepart,R.RateNameID,T.BankDate,T.ExpenseTypeID, R.Responsible_UserID" + 
                          " ORDER BY R.ReservationID,T.PaymentTypeID,T.ExpenseTypeID";

                // Every row is read by column position; the comment above the SELECT lists those
                // positions.
                DataTable tmpTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL, parameters));

                // -1 marks that no reservation has been read yet, so the first row never triggers
                // a flush.
                int currentResID = -1;


                // These hold values from the most recent row; each row overwrites them, so a
                // flushed reservation carries the values of its last row.
                int pax = 0;
                int roomsSold = 0;
                decimal totalAccom = 0;
                decimal totalAccomVAT = 0;
                decimal comms = 0;
                decimal vat = 0;
                string invoice = string.Empty;
                decimal totalExtras = 0;
                decimal totalExtrasVAT = 0;
                decimal totalLevies = 0;
                decimal totalLeviesVAT = 0;
                string guest = string.Empty;

                int responsibleEmployee = 0;
                string bookedBy = string.Empty;

                string bookedByAgent = string.Empty;
                DateTime dateArrival = DateTime.MinValue;
                DateTime dateDepart = DateTime.MinValue;
                string RateName = string.Empty;
                DateTime tmpDate = DateTime.MinValue;
                string paymentDate = string.Empty;

                // Payment and expense type IDs of the current row; only positive values are
                // treated as real types.
                int paymentTypeID = -1;
                int expenseTypeID = -1;
                decimal substantialLevies = 0;
                decimal substantialLeviesVAT = 0;
                decimal externalTransfers = 0;
                decimal externalTransfersVAT = 0;

                // Per-reservation payment and expense entries, at most one per type, replaced with
                // new lists after each flush.
                List<Payment> payments = new List<Payment>();
                List<Expense> expenses = new List<Expense>();

                // Finished report lines, one per reservation, in reservation ID order.
                List<ReportRowStruct> reportRows = new List<ReportRowStruct>();

                // Running sums of this reservation's payment and non-commission expense amounts,
                // added to Total for TotalOutstanding.
                decimal outstandingPayments = 0;
                decimal outstandingExpenses = 0;
                // Column index of ReservationID, reset to 18 on every row before the next row is
                // checked. Its starting value is never used to index, because currentResID is -1
                // on the first row and && stops evaluation.
                int expensePaymentIDType = 17;
                foreach (DataRow row in tmpTable.Rows)
                {

                    // A new reservation ID means the previous reservation's rows are complete, so
                    // its accumulated values are stored before this row overwrites them.
                    if (currentResID > 0 && currentResID != SdlDB.SQLGetId(row[expensePaymentIDType]))
                    {
                        //store 
                        ReportRowStruct rrStruct = new ReportRowStruct();

                        rrStruct.Pax = pax;
                        rrStruct.ResID = currentResID;
                        // Beds and rooms sold scale by nights: 2 pax staying from day 1 to day 4
                        // gives 3 days, so 6 beds; 1 room gives 3 rooms sold.
                        rrStruct.BedsSold = pax * (dateDepart - dateArrival).Days;
                        rrStruct.RoomsSold = roomsSold * (dateDepart - dateArrival).Days;

                        rrStruct.RateName = RateName;
                        // The Accom, Extras, Levies and venue figures are stored net of Tax1: an
                        // amount of 1150 with 150 tax is stored as 1000.
                        rrStruct.AccomTotal = totalAccom - totalAccomVAT;
                        rrStruct.BookedBy = bookedBy;
                        rrStruct.BookedByAgent = bookedByAgent;
                        rrStruct.DateArrival = dateArrival;
                        rrStruct.DateDepart = dateDepart;
                        rrStruct.Extras = totalExtras - totalExtrasVAT;
                        rrStruct.Guest = guest;
                        rrStruct.ResponsibleEmployee = responsibleEmployee;
                        rrStruct.Invoice = invoice;
                        rrStruct.Levies = totalLevies - totalLeviesVAT;
                        rrStruct.PaymentDate = paymentDate;
                        rrStruct.ExternalTransfers = externalTransfers - externalTransfersVAT;
                        rrStruct.SubStantialLevies = substantialLevies - substantialLeviesVAT;
                        rrStruct.VAT = vat;
                        rrStruct.Comms = comms;
                        // Total adds the gross amounts, including their tax, plus commissions;
                        // with 1150 accommodation and nothing else, Total is 1150.
                        rrStruct.Total = totalAccom + totalLevies + externalTransfers + substantialLevies + totalExtras + rrStruct.Comms;
                        // Adds the reservation's first-seen payment amounts and non-commission
                        // expense amounts to Total.
                        rrStruct.TotalOutstanding = rrStruct.Total + outstandingPayments + outstandingExpenses;

                        rrStruct.Payments = payments;

                        rrStruct.Expenses = expenses;
                        // Rate is gross accommodation per bed-night: 1150 over 6 beds gives
                        // 191.666…, printed as 191.67. The zero test covers zero pax or a same-day
                        // stay.
                        rrStruct.Rate = rrStruct.BedsSold == 0 ? decimal.Zero : totalAccom / rrStruct.BedsSold;

                        // The lists handed to this row are not reused, because payments and
                        // expenses get new instances just below.
                        reportRows.Add(SdlCache.DeepCopy(rrStruct));

                        // Clears the per-reservation accumulators so the next reservation starts
                        // fresh. The scalar fields are overwritten by the row read that follows
                        // anyway.
                        totalAccom = 0;
                        totalLevies = 0;
                        totalExtras = 0;
                        totalAccomVAT = 0;
                        externalTransfers = 0;
                        substantialLevies = 0;
                        paymentDate = string.Empty;
                        payments = new List<Payment>();
                        outstandingPayments = 0;
                        outstandingExpenses = 0;
                        expenses = new List<Expense>();
                    }
                    
                    // Reads columns 0 to 18 in SELECT order; a change to the SELECT that is not
                    // matched here shifts every following value.
                    int i = 0;
                    bookedBy = SdlDB.SQLGetString(row[i++]);
                    guest = SdlDB.SQLGetString(row[i++]);
                    bookedByAgent = SdlDB.SQLGetString(row[i++]).Trim();
                    dateArrival = SdlDB.SQLGetDateTime(row[i++]);
                    dateDepart = SdlDB.SQLGetDateTime(row[i++]);
                    responsibleEmployee = SdlDB.SQLGetId(row[i++]);
                    pax = SdlDB.SQLGetId(row[i++]);
                    roomsSold = SdlDB.SQLGetId(row[i++]);
                    totalAccom = SdlDB.SQLGetDecimal(row[i++]);
                    totalAccomVAT = SdlDB.SQLGetDecimal(row[i++]);
                    RateName = SdlDB.SQLGetString(row[i++]);
                    invoice = SdlDB.SQLGetString(row[i++]).Trim();
                    // Column 12, the levy-type sum built from SQLPartString, is read into
                    // totalExtras. Column 16, the levy-sourced sum, goes into totalLevies below.
                    totalExtras = SdlDB.SQLGetDecimal(row[i++]);
                    totalExtrasVAT = SdlDB.SQLGetDecimal(row[i++]);
                    tmpDate = SdlDB.SQLGetDateTime(row[i++]);
                    paymentTypeID = SdlDB.SQLGetId(row[i++]);
                    totalLevies = SdlDB.SQLGetDecimal(row[i++]);
                    totalLeviesVAT = SdlDB.SQLGetDecimal(row[i++]);
                    // Records where ReservationID sits so the next row's flush check reads the
                    // same column.
                    expensePaymentIDType = i;
                    currentResID = SdlDB.SQLGetId(row[i++]);
                    // Only rows whose joined transaction carries a payment type add a payment
                    // entry.
                    if (paymentTypeID > 0)
                    {
                        // The per-type sum in column 19 already covers every transaction of that
                        // type. Taking it only from the first row with that type avoids counting
                        // it again on rows that differ only by bank date or expense type.
                        if (!payments.Any(P => P.PaymentTypeID == paymentTypeID))
                        {
                            // When the per-type sum is NULL, the named allocated column is added
                            // in its place.
                            decimal allocatedAmount = 0;
                            // When the per-type sum is NULL, the allocated-payments column is used
                            // instead. That column is looked up by its name.
                            if (row[i] == DBNull.Value || row[i] == null)
                            {
                                allocatedAmount = SdlDB.SQLGetDecimal(row["AllocatedPayments"]);
                            }

                            payments.Add(new Payment() { PaymentTypeID = paymentTypeID, Amount = SdlDB.SQLGetDecimal(row[i]) + allocatedAmount });

                            // Bank dates are joined with commas, one per distinct payment type, in
                            // row order.
                            if (!string.IsNullOrEmpty(paymentDate))
                            {
                                paymentDate += ",";
                            }

                            paymentDate += tmpDate.ToString("dd/MM/yyyy");
                            // The same amount stored in the payment entry feeds the outstanding
                            // total.
                            outstandingPayments += SdlDB.SQLGetDecimal(row[i]) + allocatedAmount;
                        }

                        // Each new payment type found anywhere becomes a report column.
                        if (!allPaymentTypes.Contains(paymentTypeID))
                        {
                            allPaymentTypes.Add(paymentTypeID);
                        }
                    }

                    // Steps past column 19 even when the row has no payment type, keeping the
                    // later positional reads aligned.
                    i++;

                    // Reads columns 20–23 only where the SELECT added them, under the same venue
                    // check.
                    if (SdlCache.ActiveVenueID == 16961)
                    {
                        substantialLevies = SdlDB.SQLGetDecimal(row[i++]);
                        substantialLeviesVAT = SdlDB.SQLGetDecimal(row[i++]);
                        externalTransfers = SdlDB.SQLGetDecimal(row[i++]);
                        externalTransfersVAT = SdlDB.SQLGetDecimal(row[i++]);
                    }

                    // vat is the Tax1 total over all transactions; comms is the commissions sum.
                    vat = SdlDB.SQLGetDecimal(row[i++]);
                    comms = SdlDB.SQLGetDecimal(row[i++]);

                    // Next comes the expense type, then at i the per-type expense sum.
                    expenseTypeID = SdlDB.SQLGetId(row[i++]);

                    if (expenseTypeID > 0)
                    {
                        // Like payments, each expense type is taken once per reservation, because
                        // its sum already covers every row.
                        if (!expenses.Any(P => P.ExpenseTypeID == expenseTypeID))
                        {
                            decimal allocatedAmount = 0;
                            if (row[i] == DBNull.Value || row[i] == null)
                            {
                                // Falls back to the allocated-expenses column when the per-type
                                // sum is NULL. That column is looked up by its name.
                                allocatedAmount = SdlDB.SQLGetDecimal(row["ExpenseAllocated"]);
                            }

                            expenses.Add(new Expense() { ExpenseTypeID = expenseTypeID, Amount = SdlDB.SQLGetDecimal(row[i]) + allocatedAmount });
                            // Commissions are left out of outstandingExpenses because Comms is
                            // already part of Total, and adding it here would count it twice.
                            if (expenseTypeID != (int) ExpenseTypeConsts.Commissions)
                                outstandingExpenses += SdlDB.SQLGetDecimal(row[i]) + allocatedAmount;
                        }

                        // Each new expense type anywhere becomes a report column after the payment
                        // columns.
                        if (!allExpenseTypes.Contains(expenseTypeID))
                        {
                            allExpenseTypes.Add(expenseTypeID);
                        }
                    }
                }

                // The loop only flushes when the ID changes, so the last reservation is stored
                // here. An empty result leaves currentResID at -1 and stores nothing.
                if (currentResID > 0)
                {
                    //store 
                    ReportRowStruct rrStruct = new ReportRowStruct();

                    rrStruct.ResID = currentResID;
                    rrStruct.Pax = pax;
                    rrStruct.BedsSold = pax * (dateDepart - dateArrival).Days;
                    rrStruct.RoomsSold = roomsSold * (dateDepart - dateArrival).Days;
                    rrStruct.RateName = RateName;
                    rrStruct.AccomTotal = totalAccom - totalAccomVAT;
                    rrStruct.BookedBy = bookedBy;
                    rrStruct.BookedByAgent = bookedByAgent;
                    rrStruct.DateArrival = dateArrival;
                    rrStruct.DateDepart = dateDepart;
                    rrStruct.ResponsibleEmployee = responsibleEmployee;
                    rrStruct.Extras = totalExtras - totalExtrasVAT;
                    rrStruct.Guest = guest;
                    rrStruct.Invoice = invoice;
                    rrStruct.Levies = totalLevies - totalLeviesVAT;
                    rrStruct.PaymentDate = paymentDate;
                    rrStruct.ExternalTransfers = externalTransfers - externalTransfersVAT;
                    rrStruct.SubStantialLevies = substantialLevies - substantialLeviesVAT;
                    rrStruct.VAT = vat;
                    rrStruct.Comms = comms;
                    rrStruct.Total = totalAccom + totalLevies + externalTransfers + substantialLevies + totalExtras + rrStruct.Comms;
                    rrStruct.TotalOutstanding = rrStruct.Total + outstandingPayments + outstandingExpenses;
                    rrStruct.Payments = payments;
                    rrStruct.Expenses = expenses;
                    rrStruct.Rate = rrStruct.BedsSold == 0 ? decimal.Zero : totalAccom / rrStruct.BedsSold;

                    reportRows.Add(SdlCache.DeepCopy(rrStruct));
                }

                // The sheet is written only after the merge, because the payment and expense
                // columns are known only once every row has been seen.
                mRow = 1;
                mCol = 1;

                printEstHeaderInfo();
                printReportName("Reservations Revenue for " + mStartDate.ToString("dd/MM/yyyy") + " to " + mEndDate.ToString("dd/MM/yyyy"));

                // Three explanatory lines go above the header, each on its own row.
                mExcelView.setCellValue(mRow++, mCol, "This report selects all reservations that fall within the period selected and are related to reservations only. Both dates are inclusive. ");
                mExcelView.setCellValue(mRow++, mCol, "The figures displayed reflect the totals of ALL transactions recorded on the reservations.");
                mExcelView.setCellValue(mRow++, mCol, "Only the master room of group bookings will be displayed on the report. All charges and extras for all rooms in a group booking are added together and displayed on the report next to the master room.");

                mRow++;
                mCol = 1;
                #region Header Row

                #region Res ID
                // Header columns are written in the same order as the data writes below. Without
                // the venue columns, 1 Folio … 11 Rate, 12 Rate Name, 13 Invoice, 16 Extras, 17
                // Total and 18 Payment Date. The totals row relies on these numbers.
                mExcelView.setRowFontSize(mRow, 12);
                mExcelView.setRowHeight(mRow, 30);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 8);
                mExcelView.setCellValue(mRow, mCol, "Folio");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region BookedBy
                mExcelView.setRowFontSize(mRow, 12);
                mExcelView.setRowHeight(mRow, 30);
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 39.5);
                mExcelView.setCellValue(mRow, mCol, "Booking Company");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region Guest
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 26.17);
                mExcelView.setCellValue(mRow, mCol, "Guest Name");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region BookedByAgent
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 26.17);
                mExcelView.setCellValue(mRow, mCol, "Booking Agent");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion
                
                #region ResponsibleEmployee
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 26.17);
                mExcelView.setCellValue(mRow, mCol, "Responsible Employee");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region Arrival Date
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 26.17);
                mExcelView.setCellValue(mRow, mCol, "Arrival Date");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region Pax
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 13.5);
                mExcelView.setCellValue(mRow, mCol, "Pax");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mCol++;
                #endregion

                #region BedsSold
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 16.33);
                mExcelView.setCellValue(mRow, mCol, "Beds Sold");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mCol++;
                #endregion

                #region RoomsSold
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 16.5);
                mExcelView.setCellValue(mRow, mCol, "Rooms Sold");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
                mCol++;
                #endregion

                #region LodgeIncome
                mExcelView.setRowFontBold(mRow);
                // Currency format is set on whole columns, so the data cells written later as
                // strings like "12.50" pick it up.
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mExcelView.setColWidth(mCol, 27.33);
                mExcelView.setCellValue(mRow, mCol, "Lodge Income");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region Rate
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Rate");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region RateName
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Rate Name");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region Invoice
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Invoice");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region levies
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Tourism Levy");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region levies VAT
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "VAT");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region SubStantialLevies
                // Two extra headers for the venue whose data rows carry the four extra SQL
                // columns, placed before Extras to match the data write order.
                if (SdlCache.ActiveVenueID == 16961)
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setColWidth(mCol, 21.83);
                    mExcelView.setCellValue(mRow, mCol, "Sustainability Levies");
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mCol++;
                    #endregion

                    #region ExternalTransfers
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setColWidth(mCol, 21.83);
                    mExcelView.setCellValue(mRow, mCol, "External Transfers");
                    mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                    mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                    mCol++;
                    #endregion
                }

                #region Extras
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Extras");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region Total
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Total");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                #region Payment Date
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Payment Date");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                mCol++;
                #endregion

                #region Payments
                // One header per collected payment type, named by lookup, in allPaymentTypes
                // order; the data lines iterate the same list.
                if (!SdlCache.ListIsNullOrEmpty(allPaymentTypes))
                {
                    for (int i = 0; i < allPaymentTypes.Count; i++)
                    {
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setColWidth(mCol, 21.83);
                        mExcelView.setCellValue(mRow, mCol, SdlCache.GetPaymentTypeName(allPaymentTypes[i]));
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mCol++;
                    }
                }

                #endregion

                #region Expenses
                // One header per collected expense type, following the payment headers.
                if (!SdlCache.ListIsNullOrEmpty(allExpenseTypes))
                {
                    for (int i = 0; i < allExpenseTypes.Count; i++)
                    {
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setColWidth(mCol, 21.83);
                        mExcelView.setCellValue(mRow, mCol, SdlCache.GetExpenseTypeName(allExpenseTypes[i]));
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mCol++;
                    }
                }
                #endregion

                #region Total Outstanding
                mExcelView.setRowFontBold(mRow);
                mExcelView.setColWidth(mCol, 21.83);
                mExcelView.setCellValue(mRow, mCol, "Total Outstanding");
                mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                mCol++;
                #endregion

                // One past the last header column, Total Outstanding, used as the exclusive bound
                // of the totals loop.
                int maxCol = mCol;
                mExcelView.setRowAlignment(mRow, System.Windows.Forms.HorizontalAlignment.Left);
                #endregion

                // The row after the header stays blank because the data loop increments mRow
                // before writing, so the first data row is header + 2.
                mRow++;
                int startDataRow = mRow + 1;
                // Each reservation becomes one line starting at column 1; skipped cells advance
                // mCol so every value stays under its header.
                foreach (ReportRowStruct rrStruct in reportRows)
                {
                    mRow++;
                    mCol = 1;

                    mExcelView.setCellValue(mRow, mCol++, rrStruct.ResID);
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.BookedBy);
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Guest);
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.BookedByAgent);
                    // The employee ID is turned into a display name at write time.
                    mExcelView.setCellValue(mRow, mCol++, SdlCache.DisplayName(rrStruct.ResponsibleEmployee));
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.DateArrival.ToString("dd/MM/yyyy"));
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Pax.ToString());
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.BedsSold.ToString());
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.RoomsSold.ToString());
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.AccomTotal.ToString("0.00"));
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Rate.ToString("0.00"));
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.RateName);
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Invoice);
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Levies.ToString("0.00"));
                    // The column headed VAT shows vat, the Tax1 sum over all transactions of the
                    // reservation or group.
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.VAT.ToString("0.00"));

                    if (SdlCache.ActiveVenueID == 16961)
                    {
                        mExcelView.setCellValue(mRow, mCol++, rrStruct.SubStantialLevies.ToString("0.00"));
                        mExcelView.setCellValue(mRow, mCol++, rrStruct.ExternalTransfers.ToString("0.00"));

                    }

                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Extras.ToString("0.00"));
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.Total.ToString("0.00"));

                    // A single "dd/MM/yyyy" date is 10 characters and gets a date format; two
                    // joined dates run to 21 characters and stay plain text.
                    if (rrStruct.PaymentDate.Length <= 10)
                    {
                        mExcelView.setCellFormat(mRow, mCol, "dd/MM/yyyy");
                    }
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.PaymentDate);


                    // Walks the global payment type list rather than the reservation's own list,
                    // so each amount lands in its type's column.
                    foreach (int tmpInt in allPaymentTypes)
                    {
                        bool succeeded = false;
                        for (int i = 0; i < rrStruct.Payments.Count; i++)
                        {
                            if (rrStruct.Payments[i].PaymentTypeID == tmpInt)
                            {
                                mExcelView.setCellValue(mRow, mCol++, rrStruct.Payments[i].Amount.ToString("0.00"));
                                succeeded = true;
                                break;
                            }
                        }

                        // A reservation without this type leaves the cell empty but still moves to
                        // the next column.
                        if (!succeeded)
                        {
                            mCol++;
                        }
                    }

                    // Same column alignment for expense types.
                    foreach (int tmpInt in allExpenseTypes)
                    {
                        bool succeeded = false;
                        for (int i = 0; i < rrStruct.Expenses.Count; i++)
                        {
                            if (rrStruct.Expenses[i].ExpenseTypeID == tmpInt)
                            {
                                mExcelView.setCellValue(mRow, mCol++, rrStruct.Expenses[i].Amount.ToString("0.00"));
                                succeeded = true;
                                break;
                            }
                        }

                        if (!succeeded)
                        {
                            mCol++;
                        }
                    }

                    // Written last, at column maxCol - 1.
                    mExcelView.setCellValue(mRow, mCol++, rrStruct.TotalOutstanding.ToString("0.00"));
                }

                // The totals row sits directly under the last data line.
                mRow++;
                // The "Total:" label goes in column 6, and the sums start in column 7.
                mCol = 6;

                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Total:");

                // Sums every column from Pax up to and including Total Outstanding, except the
                // skipped ones.
                while (mCol < maxCol)
                {
                    // Columns 11, 12 and 13 and the payment date column get no sum formula.
                    if (mCol == 11 || mCol == 12 || mCol == 13 || mCol == (SdlCache.ActiveVenueID == 16961 ? 20 : 18))
                    {
                        mCol++;
                        continue;
                    }

                    // mRow is above startDataRow only when at least one data line was written.
                    // With no reservations the totals row falls on startDataRow itself, and a
                    // literal is written instead.
                    if (mRow > startDataRow)
                    {
                        // Sums the same column from the first data row down to the row just above
                        // the totals.
                        mExcelView.setCellSumFormula(mRow, mCol, startDataRow, mCol, mRow - 1, mCol);
                    }
                    else
                    {
                        mExcelView.setCellValue(mRow, mCol, "0.00");
                    }

                    mCol++;

                }
            }
            catch (Exception ex)
            {
                // Errors from the query, the positional reads or the sheet writes end the report
                // here and are only logged.
                SdlDB.WriteLog(ex);
            }
        }

    }
}
