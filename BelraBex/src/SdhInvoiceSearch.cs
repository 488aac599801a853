/*
 * Finds invoices and turns them into rows for display. SearchInvoices and SearchCasualInvoices
 * build SQL against SdInvoices, joined to reservations and the shared contacts table, and read
 * back only invoice IDs. Each ID goes to buildInvArr, which loads the full SdhInvoice and appends
 * it to the result list. GetSearchInvoicesStruct then maps those loaded invoices to
 * SearchInvoicesStruct rows, adding a resolved "invoice to" name and the user's display name.
 * InitCriteria supplies a Criteria whose defaults switch every filter off, and database failures
 * are rethrown wrapped in a general exception.
 */
using System;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using System.Collections.Generic;

namespace BelraBex
{

    //used for advance search
    public class SdhInvoiceSearch
    {
        public SdhInvoiceSearch()
        {
            
        }

        /// <summary>
        /// Returns criteria that filter on nothing: -1 IDs fail the "&gt; 0" tests in
        /// SearchInvoices, empty names fail the trimmed-length tests, and mOnDate false makes the
        /// date range ignored.
        /// </summary>
        public static Structs.Criteria InitCriteria()
        {
            // The struct is declared without new, so C# requires every field to be assigned before
            // it is returned; a field added to Criteria must also be set here or this stops
            // compiling.
            Structs.Criteria newcriteria;
            newcriteria.mAccountID = -1;
            newcriteria.mInvoiceID = -1;
            newcriteria.mReservationID = -1;
            newcriteria.mFirstName = "";
            newcriteria.mLastName = "";
            newcriteria.mOnDate = false;
            // Both dates are placeholders; SearchInvoices reads them only when mOnDate is true.
            newcriteria.mFromDate = DateTime.Now;
            newcriteria.mToDate =  DateTime.Now;

            return newcriteria;
        }

        ///-----------------------------------------------
        /// <summary>	Search casual invoices. </summary>
        ///-----------------------------------------------
        /// <param name="start">	The start.</param>
        /// <param name="end">  	The end.</param>
        /// <returns>	null if it fails, else.</returns>
        public static List<SdhInvoice> SearchCasualInvoices(DateTime start, DateTime end)
        {
            // Stays null when the query returns no rows, so callers get null rather than an empty
            // list.
            List<SdhInvoice> ret = null;
            try
            {
                // Keeps only cash-sale invoices, those with neither an account nor a reservation,
                // issued inside the given range.
                string qrystr = "SELECT SdInvoices.InvoiceID "
                                + "FROM SdInvoices LEFT OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID " +
                                "LEFT OUTER JOIN " +
                                SdlCache.GetSharedTableName("SdContacts") +
                                " ON SdReservations.ContactID=" +
                                SdlCache.GetSharedTableName("SdContacts") +
                                ".ContactID  "
                                + "WHERE SdInvoices.InvoiceID IS NOT NULL AND SdInvoices.AccountID IS NULL AND SdInvoices.ReservationID IS NULL "
                                + "AND SdInvoices.IssueDate>=@FromDate AND SdInvoices.IssueDate<=@ToDate";

                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);

                    // The start is cut to midnight of its day, so a start at 14:30 still matches
                    // invoices issued earlier that day.
                    iDbase.AddParameter("@FromDate", System.Data.DbType.DateTime, start.Date, System.Data.ParameterDirection.Input);
                    // The end is used as given, with no rounding, so an end at 00:00 of a day
                    // excludes invoices issued later that day.
                    iDbase.AddParameter("@ToDate", System.Data.DbType.DateTime, end, System.Data.ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader cursor = (System.Data.Common.DbDataReader)iDbase.ExecuteReader())
                    {
                        while (cursor.Read())
                        {
                            // Each ID read here is loaded as a full invoice before the next row is
                            // read.
                            buildInvArr(iDbase.SQLGetId(cursor, 0), ref ret);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Could not search for invoices", exception);
            }

           
            return ret;
        }

        public static List<SearchInvoicesStruct> GetSearchInvoicesStruct(List<SdhInvoice> pInvoices)
        {
            List<SearchInvoicesStruct> listSearchStruct = new List<SearchInvoicesStruct>();
            // A null input yields an empty list, not null.
            if (pInvoices == null) return listSearchStruct;

            try
            {
                foreach (SdhInvoice inv in pInvoices)
                {
                    SearchInvoicesStruct structInv = new SearchInvoicesStruct();

                    string strInvTo = "";
                    // Picks the recipient in priority order: the account name when there is an
                    // account, else the guest name of the reservation, else the fixed cash-sale
                    // label.
                    if (inv.AccountID > 0)
                        strInvTo = SdlCache.GetAccountName(inv.AccountID);
                    else if (inv.AccountID <= 0 && inv.ReservationID > 0)
                        strInvTo = SdhReservation.GetGuestName(inv.ReservationID);
                    else
                        strInvTo = "Cash Sale Invoice";

                    bool blnIsCancelled = false;
                    if (inv.IsCancelled) blnIsCancelled = true; else blnIsCancelled = false;

                    // Resolved through the cache for each invoice; the struct stores names, not
                    // the raw user ID.
                    string strUser = SdlCache.UserDisplayName(inv.UserID);
                    structInv.InvoiceID = inv.InvoiceID;
                    structInv.InvoiceDate = inv.IssueDate;
                    structInv.Comments = inv.Comments;
                    structInv.InvoiceTo = strInvTo;
                    structInv.User = strUser;
                    structInv.IsCancelled = blnIsCancelled;
                    structInv.ReservationID = inv.ReservationID;
                    structInv.CreatedDate = inv.DateCreated;
                    structInv.CancelledDate = inv.CancelDate;
                    listSearchStruct.Add(structInv);
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Could not search for invoices", exception);
            }
            return listSearchStruct;
        }

        ///-----------------------------------------------
        /// <summary>	Search invoices. </summary>
        ///-----------------------------------------------
        /// <param name="pSearch">	The search criteria.</param>
        /// <returns>	null if it fails, else.</returns>
        public static List<SdhInvoice> SearchInvoices(Structs.Criteria pSearch)
        {
            // Null when nothing matches, as in SearchCasualInvoices.
            List<SdhInvoice> ret = null;
            try
            {
                string qrystr = "";

                //if the invoice ID is greater than 0 then search by invoice only.
                if (pSearch.mInvoiceID > 0)
                {
                    // A positive invoice ID overrides every other criterion; names, account,
                    // reservation and dates are all ignored.
                    qrystr = "SELECT SdInvoices.InvoiceID "
                                + "FROM SdInvoices "
                                + "WHERE SdInvoices.InvoiceID=" + pSearch.mInvoiceID.ToString();
                }
                else
                {
                    qrystr = "SELECT SdInvoices.InvoiceID "
                                        + "FROM SdInvoices LEFT OUTER JOIN SdReservations ON SdInvoices.ReservationID=SdReservations.ReservationID " +
                                        "LEFT OUTER JOIN " +
                                        SdlCache.GetSharedTableName("SdContacts") +
                                        " ON SdReservations.ContactID=" +
                                        SdlCache.GetSharedTableName("SdContacts") +
                                        ".ContactID  "
                                        + "WHERE SdInvoices.InvoiceID IS NOT NULL ";

                    // Each filter adds its own AND clause only when set, so unset fields widen the
                    // search rather than matching empty values. The name fields must not be null,
                    // since Trim is called on them.
                    if (pSearch.mFirstName.Trim().Length > 0)
                        qrystr += "AND " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname LIKE @FirstName ";
                    if (pSearch.mLastName.Trim().Length > 0)
                        qrystr += "AND " + SdlCache.GetSharedTableName("SdContacts") + ".LastName LIKE @LastName ";
                    // Account and reservation IDs are written into the SQL text, while names and
                    // dates go in as parameters below.
                    if (pSearch.mAccountID > 0)
                        qrystr += "AND SdInvoices.AccountID=" + pSearch.mAccountID.ToString() + " ";
                    if (pSearch.mReservationID > 0)
                        qrystr += "AND SdInvoices.ReservationID=" + pSearch.mReservationID.ToString() + " ";
                    if (pSearch.mOnDate)
                        qrystr += "AND SdInvoices.IssueDate>=@FromDate AND SdInvoices.IssueDate<=@ToDate ";


                }

                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);

                    // Parameters are added under the same conditions that added their placeholders
                    // above, so each placeholder in the SQL has a value and no parameter is added
                    // without one.
                    if (pSearch.mInvoiceID <= 0)
                    {
                        if (pSearch.mFirstName.Trim().Length > 0)
                            iDbase.AddParameter("@FirstName", System.Data.DbType.String, "%" + pSearch.mFirstName.Trim() + "%", System.Data.ParameterDirection.Input);
                        if (pSearch.mLastName.Trim().Length > 0)
                            iDbase.AddParameter("@LastName", System.Data.DbType.String, "%" + pSearch.mLastName.Trim() + "%", System.Data.ParameterDirection.Input);
                    }

                    // The date parameters exist only in the non-ID branch, so an invoice-ID search
                    // must not add them even when mOnDate is set.
                    if (pSearch.mOnDate && pSearch.mInvoiceID <= 0)
                    {
                        // As in SearchCasualInvoices, the from-date is cut to midnight and the
                        // to-date is used exactly.
                        iDbase.AddParameter("@FromDate", System.Data.DbType.DateTime, pSearch.mFromDate.Date, System.Data.ParameterDirection.Input);
                        iDbase.AddParameter("@ToDate", System.Data.DbType.DateTime, pSearch.mToDate, System.Data.ParameterDirection.Input);
                    }

                    using (System.Data.Common.DbDataReader cursor = (System.Data.Common.DbDataReader)iDbase.ExecuteReader())
                    {
                        while (cursor.Read())
                        {
                            buildInvArr(iDbase.SQLGetId(cursor, 0), ref ret);
                        }
                    }
                }
                
            }
            catch (Exception exception)
            {
                throw new Exception("Could not search for invoices", exception);
            }
            return ret;
        }


        ///-----------------------------------------------
        /// <summary>	Build invoice array. </summary>
        ///-----------------------------------------------
        /// <param name="pInvID">		  	Identifier for the invoice.</param>
        /// <param name="pInvArr">The invoice array.</param>
        private static void buildInvArr(int pInvID, ref List<SdhInvoice> pInvArr)
        {
            // Stays null when the incoming list is null; in that case the new list is created in
            // place below.
            List<SdhInvoice> newInvArr = null;

            SdhInvoice inv = new SdhInvoice();
            // Each matching row costs a full invoice load by ID.
            inv.Load(pInvID);

            // On the first result the list is created so that the caller's null reference becomes
            // a one-item list.
            if (pInvArr == null)
            {
                pInvArr = new List<SdhInvoice>();
                pInvArr.Add(inv);
            }
            else
            {
                // Later results copy the existing items into a new list with the new invoice at
                // the end, preserving query order.
                newInvArr = new List<SdhInvoice>();

                for (int i = 0; i < pInvArr.Count; i++)
                    newInvArr.Add(pInvArr[i]);

                newInvArr.Add(inv);

            }
            // The copy replaces the caller's list through the ref parameter.
            if (newInvArr != null)
                pInvArr = newInvArr;
        }

        
    }
}
