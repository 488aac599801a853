/*
 * Each class fills in the members of FennolioPeriodReport that define one report: a title, the
 * column headings, and either a ReportSQL query bounded by @StartDate and @EndDate or, for SMSs, a
 * getData override that builds the DataTable itself. AmountColumn is the zero-based index of the
 * Amount heading. GroupByFirstColumn is set only where the query sorts on its first column first,
 * so rows with the same first value arrive together. Every query uses the two date parameters, but
 * none of these classes adds them; only Gratuities adds parameters of its own, in AddParameters.
 */
using System.Collections.Generic;
using System.Data;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    /// <summary>
    /// Gratuities (report 168): the tipped product and gratuity expense rows of the period (as A_GLReport
    /// and the month-end's tip check find them), with the employee tipped and whether the tip is paid.
    /// </summary>
    public class FennolioGratuitiesReport : FennolioPeriodReport
    {
        protected override string ReportTitle { get { return "Gratuities"; } }
        /// <summary>
        /// The headings follow the SELECT's six columns in order, so AmountColumn 5 lands on
        /// T.Amount.
        /// </summary>
        protected override string[] Headings { get { return new[] { "Employee", "Date", "Folio Nr", "Comments", "Paid", "Amount" }; } }
        protected override int AmountColumn { get { return 5; } }
        protected override bool GroupByFirstColumn { get { return true; } }
        protected override string ReportSQL
        {
            get
            {
                // ISNULL turns a missing or unmatched Tip_UserID into '< None >', so those tips
                // still form a group. A row qualifies by matching either the product or the
                // expense type, cancelled rows (Cancel_TransactionID set) are left out, and both
                // date bounds are inclusive. ORDER BY 1 sorts on the computed employee name and
                // then the date, which keeps each employee's rows together for grouping.
                return "SELECT ISNULL((SELECT U.Username + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID = T.Tip_UserID), '< None >'),"
                    + " T.DateEffective, T.ReservationID, T.Comments, T.TipPaid, T.Amount FROM SdTransactions T"
                    + " WHERE (T.ProductID = @ProductID OR T.ExpenseTypeID = @ExpenseTypeID) AND T.Cancel_TransactionID IS NULL"
                    + " AND T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate"
                    + " ORDER BY 1, T.DateEffective";
            }
        }
        protected override void AddParameters(List<DBParam> pParams)
        {
            // The two enum members, cast to int, give the ids compared with T.ProductID and
            // T.ExpenseTypeID.
            pParams.Add(new DBParam() { Name = "@ProductID", DBType = DbType.Int32, Value = (int)Enums.Product.Gratuities });
            pParams.Add(new DBParam() { Name = "@ExpenseTypeID", DBType = DbType.Int32, Value = (int)Enums.ExpenseType.Gratuity });
        }
    }

    /// <summary>POS postings (report 266): the transactions the POS posted (SdPosTransactions) in the period.</summary>
    public class SuhPosPostings : FennolioPeriodReport
    {
        protected override string ReportTitle { get { return "POS Postings"; } }
        protected override string[] Headings { get { return new[] { "Date", "POS", "Reference", "Description", "Folio Nr", "Account", "Posted", "Tax", "Amount" }; } }
        /// <summary>
        /// Index 8 is the Amount heading, which the query fills from P.Cost, not from the tax
        /// column before it.
        /// </summary>
        protected override int AmountColumn { get { return 8; } }
        protected override string ReportSQL
        {
            get
            {
                // The accounts table name is resolved through SdlCache.GetSharedTableName when the
                // SQL is built, and the account subquery yields NULL when no account matches.
                return "SELECT P.EffDate, P.PosName, P.Reference, P.Description, P.ReservationID,"
                    + " (SELECT A.Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " A WHERE A.AccountID = P.AccountID), P.IsPosted, P.TaxAmount, P.Cost"
                    + " FROM SdPosTransactions P WHERE P.EffDate >= @StartDate AND P.EffDate <= @EndDate ORDER BY P.EffDate";
            }
        }
    }

    /// <summary>POS returns (report 267): the sales returned at the POS in the period, with their reason.</summary>
    public class SuhPosReturns : FennolioPeriodReport
    {
        protected override string ReportTitle { get { return "POS Returns"; } }
        protected override string[] Headings { get { return new[] { "Returned", "Product", "Quantity", "Reason", "User", "Amount" }; } }
        protected override int AmountColumn { get { return 5; } }
        protected override string ReportSQL
        {
            get
            {
                // A row is a transaction whose ReturnedDate falls in the inclusive range; the
                // product and user subqueries yield NULL when nothing matches, with no '< None >'
                // fallback.
                return "SELECT T.ReturnedDate, (SELECT P.Name FROM SdlProducts P WHERE P.ProductID = T.ProductID), T.Quantity, T.ReturnedReason,"
                    + " (SELECT U.Username + ' ' + U.Lastname FROM SdUsers U WHERE U.UserID = T.UserID), T.Amount"
                    + " FROM SdTransactions T WHERE T.ReturnedDate IS NOT NULL AND T.ReturnedDate >= @StartDate AND T.ReturnedDate <= @EndDate"
                    + " ORDER BY T.ReturnedDate";
            }
        }
    }

    /// <summary>Debtors by transactions (report 258): each debtor account's transactions in the period, with its total.</summary>
    public class DebtorsByTransactions : FennolioPeriodReport
    {
        protected override string ReportTitle { get { return "Debtors by Transactions"; } }
        protected override string[] Headings { get { return new[] { "Debtor", "Date", "Folio Nr", "Invoice Nr", "Comments", "Amount" }; } }
        protected override int AmountColumn { get { return 5; } }
        protected override bool GroupByFirstColumn { get { return true; } }
        protected override string ReportSQL
        {
            get
            {
                // The INNER JOIN drops transactions whose AccountID matches no account, and
                // cancelled ones are excluded. Sorting by A.Name and then date keeps each debtor's
                // rows together, so accounts that share one name fall into one group.
                return "SELECT A.Name, T.DateEffective, T.ReservationID, T.InvoiceID, T.Comments, T.Amount FROM SdTransactions T"
                    + " INNER JOIN " + SdlCache.GetSharedTableName("SdAccounts") + " A ON A.AccountID = T.AccountID"
                    + " WHERE T.Cancel_TransactionID IS NULL AND T.DateEffective >= @StartDate AND T.DateEffective <= @EndDate"
                    + " ORDER BY A.Name, T.DateEffective";
            }
        }
    }
}

namespace ZenviDex
{
    /// <summary>
    /// SMSs (report 230): the SMS messages the venue sent in the period, as the SMS service recorded them
    /// (LanteLio's SMSs list, where SdlSMS.SaveSMS stores them under the venue's id).
    /// </summary>
    public class SuhSMSs : FennolioPeriodReport
    {
        protected override string ReportTitle { get { return "SMSs Sent"; } }
        protected override string[] Headings { get { return new[] { "Date Sent", "Name", "Number", "Message" }; } }
        protected override DataTable getData()
        {
            // The four columns follow the order of Headings.
            DataTable lTable = new DataTable();
            lTable.Columns.Add("DateSend", typeof(System.DateTime));
            lTable.Columns.Add("Name", typeof(string));
            lTable.Columns.Add("Number", typeof(string));
            lTable.Columns.Add("Message", typeof(string));
            // The two ? placeholders take the start and end pickers' dates, each at midnight, in
            // that order.
            LanteLio.SMS[] lSMSs = LanteLio.SMS.getSMSs(" WHERE SMSs.DateSend>=? AND SMSs.DateSend<=?",
                StartDateTimePicker.Value.Date, EndDateTimePicker.Value.Date);
            // A null result leaves the table empty rather than failing.
            if (lSMSs != null)
            {
                foreach (LanteLio.SMS lSMS in lSMSs)
                {
                    // Only SMSs whose ClientID equals the active venue id are kept; the query
                    // itself does not filter by venue.
                    if (lSMS.ClientID == SdlCache.ActiveVenueID) lTable.Rows.Add(lSMS.DateSend, lSMS.GuestName, lSMS.TelNumber, lSMS.SMSData);
                }
            }
            return lTable;
        }
    }
}
