/*
 * Runs lookups over invoices, reservations, master reservations, contacts and cached accounts, all
 * driven by one search input given to the constructor. The constructor normalizes that input once:
 * a positive contact ID wins over an account ID, and otherwise the trimmed key is kept, cut to a
 * whole number when it parses as a decimal. Each public search method reads this shared state,
 * builds its own SQL text by string concatenation, or filters cached accounts in memory for
 * Company, and maps reader columns by ordinal into the nested structs. Database exceptions inside
 * the reading block are logged, and the rows gathered so far are returned.
 */
using DatabaseHandlers.DatabaseInterface;
using SBase;
using LANREVO;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;

namespace BelraBex
{
    /// <summary>
    /// Information on a general search is stored here. To get the results you will need to
    /// Call the individual functions based on the type of search you want to do.
    /// </summary>
    public class GeneralSearch
    {
        /// <summary>
        /// The initializers give 0, but the constructor resets both IDs to -1 before applying
        /// criteria. Only a positive value marks an ID search, so 0 and -1 both mean "not set".
        /// </summary>
        private int mContactID = 0;
        private int mAccountID = 0;

        /// <summary>
        /// True when either ID was accepted. setSearchCriteria assigns at most one ID, so a search
        /// is by ID or by key, never both.
        /// </summary>
        private bool mIsSearchByID
        {
            get
            {
                return mContactID > 0 || mAccountID > 0;
            }
        }
        /// <summary>
        /// Stays empty when an ID was given. Person, Company and MasterReservation still use it, so
        /// an empty key becomes a bare '%' pattern or an empty prefix there.
        /// </summary>
        private string mSearchKey = string.Empty;

        /// <summary>
        /// This will initialize the needed info to do a search.
        /// Call the type of search you need, such as Invoice() or Person(), which will return the necessary results.
        /// </summary>
        /// <param name="pKey">Search key</param>
        /// <param name="pContactID">ContactID to search, if any</param>
        /// <param name="pAccountID">AccountID to search, if any</param>
        public GeneralSearch(string pKey, int pContactID, int pAccountID)
        {
            mSearchKey = string.Empty;
            mContactID = -1;
            mAccountID = -1;

            if (!string.IsNullOrEmpty(pKey))
            {
                // Swapping ' for ’ keeps the key from closing the single-quoted SQL literals it is
                // later concatenated into. For example, O'Neil is searched as O’Neil. A null or
                // empty key skips this step and is passed on as is.
                pKey = pKey.Trim().Replace("'", "’");
            }

            setSearchCriteria(pKey, pContactID, pAccountID);
        }


        /// <summary>
        /// A contact ID takes priority. With contact 12 and account 7, only mContactID becomes 12,
        /// and mAccountID stays -1. The key is ignored whenever either ID is positive.
        /// </summary>
        private void setSearchCriteria(string pKey, int pContactID, int pAccountID)
        {

            if (pContactID > 0 || pAccountID > 0)
            {
                if (pContactID > 0)
                {
                    mContactID = pContactID;
                }
                else
                {
                    mAccountID = pAccountID;
                }
            }
            else
            {
                mSearchKey = pKey;
                // Numeric keys are reduced to whole numbers so they can be compared with integer
                // ID columns.
                if (isNumberSearckKey(pKey))
                {
                    decimal lValue;
                    decimal.TryParse(pKey, out lValue);
                    // Math.Floor rounds toward negative infinity. "123.7" becomes "123", and
                    // "-4.5" becomes "-5".
                    lValue = Math.Floor(lValue);
                    mSearchKey = lValue.ToString("0");
                }//pKey == number
            }//if lookup by accoutn id
        }//fcn setSearchCriteria

        /// <summary>
        /// decimal.TryParse with default styles accepts surrounding spaces, a leading sign, a
        /// decimal point and group separators of the current culture. Under a culture that groups
        /// with commas, "1,000" counts as a number and is stored as "1000".
        /// </summary>
        private bool isNumberSearckKey(string pKey)
        {
            decimal lValue;
            //if string is a nubmer, search on the whole number
            if (!string.IsNullOrEmpty(pKey) && decimal.TryParse(pKey, out lValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Return a list of invoices
        /// </summary>
        public List<GeneralSearchInvoice> Invoice()
        {
            // Returns only non-cancelled invoices, matched by contact, by account or by exact
            // invoice number.
            List<GeneralSearchInvoice> lResult = new List<GeneralSearchInvoice>();

            string lInvoiceSql = "SELECT InvoiceID "
                                 + ",Comments "
                                 + ",IssueDate "
                                 + " FROM SdInvoices "
                                 + "WHERE IsCancelled=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);

            // add additional criterias; now searching is made solely through IDs, not names

            if (mIsSearchByID)
            {
                if (mContactID > 0)
                {
                    // Only one branch applies because setSearchCriteria never sets both IDs.
                    lInvoiceSql += " AND ContactID=" + Utils.SQLSetIdStr(mContactID);
                }
                else
                {
                    lInvoiceSql += " AND AccountID=" + Utils.SQLSetIdStr(mAccountID);
                }
            }
            else
            {
                // This check sits outside the try block, so the exception reaches the caller
                // instead of being logged. A key such as "ABC" stops the search before any query
                // runs.
                if (!isNumberSearckKey(mSearchKey))
                {
                    throw new Exception("Expecting number but received a string");
                }
                lInvoiceSql += " AND InvoiceID = " + mSearchKey;

            }


            try
            {
                using (IDatabase DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(lInvoiceSql, null);
                    using (DbDataReader lReader = DB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            GeneralSearchInvoice lNextRow = new GeneralSearchInvoice();
                            // The InvoiceID column is exposed to callers as InvoiceNumber.
                            lNextRow.InvoiceNumber = DB.SQLGetId(lReader, 0);
                            lNextRow.Comments = DB.SQLGetString(lReader, 1);
                            lNextRow.IssueDate = DB.SQLGetDateTime(lReader, 2);
                            lResult.Add(lNextRow);
                        }//while
                    }//using lReader
                }//using DB
            }
            catch (Exception lEx)
            {
                // On a database error the list holds only the rows read before the failure, so an
                // empty result can also mean the query failed.
                Utils.WriteLog(lEx);
            }

            return lResult;
        }//fcn Invoice()

        /// <summary>
        /// Return a list of Reservations
        /// </summary>
        public List<GeneralSearchBooking> Reservation()
        {
            List<GeneralSearchBooking> lResult = new List<GeneralSearchBooking>();

            // The order of the selected columns must stay in step with the ordinals read below.
            // Rows are limited to the active venue, to a status other than 5 and to IsConfRoom
            // false.
            string lInvoiceSql = "SELECT DISTINCT(R.ReservationID) "
                                 + ",R.DateArrival "
                                 + ",R.DateDepart "
                                 + ",R.IsActive "
                                 + ",(R.Adults + R.Child1 + R.Child2 + R.Child3) AS Pax "
                                 + ",(R.BalanceGuest + R.BalanceCompany) AS Balance "
                                 + ", R.IsConference "
                                 + ",T.Name "
                                 + ",C.ContactID "
                                 + ",C.Firstname "
                                 + ",C.Lastname "
                                 + ",C.TelNumberCell "
                                 + ",C.EmailAddress "

                                 + " FROM SdReservations AS R "
                                 + " INNER JOIN SdContacts AS C ON R.ContactID=C.ContactID "
                                 + " LEFT OUTER JOIN SdlTitles AS T ON T.TitleID=C.TitleID"
                                
                                 + " WHERE R.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " "
                                  + " AND ReservationStatusID != " + 5.ToString() + " "
                                 + " AND R.IsConfRoom = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false);

            if (mIsSearchByID)
            {
                if (mContactID > 0)
                {
                    lInvoiceSql += " AND R.ContactID=" + Utils.SQLSetIdStr(mContactID);
                }
                else
                {
                    // An account ID matches a reservation where that account is either the other
                    // account or the agent account.
                    lInvoiceSql += " AND ( R.Other_AccountID=" + Utils.SQLSetIdStr(mAccountID)
                                    + " OR R.Agent_AccountID=" + Utils.SQLSetIdStr(mAccountID) + ")";
                }
            }
            else if (isNumberSearckKey(mSearchKey))
            {

                // A numeric key is tried against five reference columns at once. For key "123", a
                // reservation matches when its own, group or conference reservation ID is 123,
                // when its CRSFolio is 123, or when its WebResNumber is "123". LIKE without a
                // wildcard acts as an exact match unless the key itself contains % or _.
                lInvoiceSql += " AND ( R.ReservationID = " + mSearchKey + " OR R.Group_ReservationID = " + mSearchKey
                                    + " OR R.Conf_ReservationID = " + mSearchKey + " OR R.CRSFolio = " + mSearchKey
                                    + " OR R.WebResNumber LIKE '" + mSearchKey + "' )";
            }
            else
            {
                // Non-numeric keys can only match web reservation numbers.
                lInvoiceSql += " AND ( R.WebResNumber LIKE '" + mSearchKey + "' )";
            }
            
            try
            {
                using (IDatabase DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(lInvoiceSql, null);
                    using (DbDataReader lReader = DB.ExecuteReader())
                    {
                        int FieldCount = 0;
                        while (lReader.Read())
                        {
                            // The counter is reset for each row because every read after the first
                            // pre-increments it to the next ordinal.
                            FieldCount = 0;
                            GeneralSearchBooking lNextRow = new GeneralSearchBooking();
                            lNextRow.Folio = DB.SQLGetId(lReader, FieldCount); // 0
                            lNextRow.DateArrival = DB.SQLGetDateTime(lReader, ++FieldCount); // 1
                            lNextRow.DateDeparture = DB.SQLGetDateTime(lReader, ++FieldCount); // 2
                            // The result holds the inverse of IsActive, so an inactive reservation
                            // is reported as cancelled.
                            lNextRow.IsCancelled = !DB.SQLGetBoolean(lReader, ++FieldCount); // 3
                            // Pax is NULL in SQL when any of the four guest counts is NULL. That
                            // case is stored as -1, and other values are read as a 16-bit integer
                            // before widening to int.
                            lNextRow.Pax = (lReader.IsDBNull(++FieldCount) ? (short)-1 : lReader.GetInt16(FieldCount)); // 4
                            lNextRow.Balance = DB.SQLGetDecimal(lReader, ++FieldCount); // 5
                            lNextRow.IsConference = DB.SQLGetBoolean(lReader, ++FieldCount); // 6

                            // The struct is rebuilt per row, so each booking carries its own copy
                            // of the main contact's details.
                            lNextRow.MainContact = new GeneralSearchPerson();
                            lNextRow.MainContact.Title = DB.SQLGetString(lReader, ++FieldCount); // 7
                            lNextRow.MainContact.ContactID = DB.SQLGetId(lReader, ++FieldCount); // 8
                            lNextRow.MainContact.Name = DB.SQLGetString(lReader, ++FieldCount); // 9
                            lNextRow.MainContact.Surname = DB.SQLGetString(lReader, ++FieldCount); // 10
                            lNextRow.MainContact.CellNumber = DB.SQLGetString(lReader, ++FieldCount); // 11
                            lNextRow.MainContact.Email = DB.SQLGetString(lReader, ++FieldCount); //12
                            lResult.Add(lNextRow);
                        }//while
                    }//using lReader
                }//using DB
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx);
            }

            return lResult;
        }//fcn Reservation()

        /// <summary>
        /// Return a list of Persons
        /// </summary>
        public List<GeneralSearchPerson> Person()
        {
            List<GeneralSearchPerson> lResult = new List<GeneralSearchPerson>();

            // Table names come from SdlCache, so the SELECT, join and most filters are qualified
            // with whatever names it returns.
            string TBL_CONTACT = SdlCache.GetSharedTableName("SdContacts");
            string TBL_TITLE = SdlCache.GetSharedTableName("SdlTitles");

            string lPersonSql = "SELECT  DISTINCT " + TBL_CONTACT + ".ContactID," + TBL_TITLE + ".Name,Firstname,Lastname,"
                                + TBL_CONTACT + ".TelNumberCell," + TBL_CONTACT + ".EmailAddress "
                                + "FROM " + TBL_CONTACT + " "
                                + "LEFT OUTER JOIN " + TBL_TITLE + " ON " + TBL_TITLE + ".TitleID=" + TBL_CONTACT + ".TitleID";

            // The filter excludes rows with those placeholder names, ContactID 1 and inactive
            // contacts.
            lPersonSql += " WHERE Firstname <> 'Blocked'"
             + " AND Lastname <> 'Out of Service' "
              + " AND " + TBL_CONTACT + ".ContactID != " + 1.ToString()
             + " AND " + TBL_CONTACT + ".IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true);

            // This branch ignores the ID fields and matches by prefix only. For key "Jo", "John
            // Smith" matches on first name and "Ann Jones" on last name. Key "John S" matches only
            // through the combined "Firstname Lastname" text, where ISNULL turns a missing part
            // into an empty string. The results are sorted by first name, then last name.
            lPersonSql += " AND (" + TBL_CONTACT + ".Firstname LIKE '" + mSearchKey + "%' OR " + TBL_CONTACT + ".Lastname LIKE '" + mSearchKey + "%'"
                        + " OR ((ISNULL(SdContacts.Firstname, '') + ' ' + ISNULL(SdContacts.Lastname, '')) LIKE '" + mSearchKey + "%') "
                        + ") ORDER BY " + TBL_CONTACT + ".Firstname," + TBL_CONTACT + ".Lastname";

            try
            {
                using (IDatabase DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(lPersonSql, null);
                    using (DbDataReader lReader = DB.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            GeneralSearchPerson lNextRow;
                            // The counter is declared inside the loop, so it starts at ordinal 0
                            // for each row.
                            int FieldCount = 0;

                            lNextRow = new GeneralSearchPerson();
                            lNextRow.ContactID = DB.SQLGetId(lReader, FieldCount);
                            lNextRow.Title = DB.SQLGetString(lReader, ++FieldCount);
                            lNextRow.Name = DB.SQLGetString(lReader, ++FieldCount);
                            lNextRow.Surname = DB.SQLGetString(lReader, ++FieldCount);
                            lNextRow.CellNumber = DB.SQLGetString(lReader, ++FieldCount);
                            lNextRow.Email = DB.SQLGetString(lReader, ++FieldCount);
                            lResult.Add(lNextRow);
                        }//while
                    }//using lReader
                }//using DB
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx);
            }

            return lResult;
        }

        /// <summary>
        /// Return a list of Accounts
        /// </summary>
        public List<GeneralSearchPerson> Company()
        {
            List<GeneralSearchPerson> lResult = new List<GeneralSearchPerson>();

            // Filtering happens in memory over cached accounts, already sorted by name. No
            // database query is made, so no exception is caught or logged here.
            foreach (AccountsStruct lAcc in SdlCache.Accounts.OrderBy(A => A.mName))
            {
                // The match is a case-insensitive prefix test done by lower-casing both sides. For
                // key "be", the account "Belmont Hotel" matches. An empty key matches every active
                // account.
                if (lAcc.mIsActive && lAcc.mName.ToLower().StartsWith(mSearchKey.ToLower()))
                {
                    GeneralSearchPerson lNextRow = new GeneralSearchPerson();
                    lNextRow.Name = lAcc.mName;
                    // The Surname slot carries the account type's name. First throws
                    // InvalidOperationException if no cached account type has the account's type
                    // ID.
                    lNextRow.Surname = SdlCache.LuAccountTypes.First(b => b.AccountTypeID == lAcc.mAccountTypeID
                                                                           ).Name;
                    // Only AccountID and the two name fields are set, so ContactID stays 0 for
                    // company results.
                    lNextRow.AccountID = lAcc.mAccountID;
                    lResult.Add(lNextRow);
                }//if
            }//foreach Account lAcc

            return lResult;
        }//fcn Company()

        /// <summary>
        /// Return a Master Reservation
        /// </summary>
        public List<GeneralSearchBooking> MasterReservation()
        {
            List<GeneralSearchBooking> lResult = new List<GeneralSearchBooking>();

            // This query repeats the Reservation columns with GroupName added as ordinal 13. It
            // ignores the ID fields and keeps only rows whose Group_ReservationID equals their own
            // ReservationID, matched by a GroupName prefix.
            string lInvoiceSql = "SELECT DISTINCT(R.ReservationID) "
                                 + ",R.DateArrival "
                                 + ",R.DateDepart "
                                 + ",R.IsActive "
                                 + ",(R.Adults + R.Child1 + R.Child2 + R.Child3) AS Pax "
                                 + ",(R.BalanceGuest + R.BalanceCompany) AS Balance "
                                 + ", R.IsConference "
                                 + ",T.Name "
                                 + ",C.ContactID "
                                 + ",C.Firstname "
                                 + ",C.Lastname "
                                 + ",C.TelNumberCell "
                                 + ",C.EmailAddress "
                                 + ", R.GroupName "

                                 + " FROM SdReservations AS R "
                                 + " INNER JOIN SdContacts AS C ON R.ContactID=C.ContactID "
                                 + " LEFT OUTER JOIN SdlTitles AS T ON T.TitleID=C.TitleID"
                                 + " WHERE R.VenueID=" + SdlCache.ActiveVenue.VenueID.ToString() + " "
                                 + " AND ReservationStatusID != " + 5.ToString() + " "
                                + " AND R.IsConfRoom = " + DatabaseHandlers.DatabaseHandler.SQLBoolean(false)
                                + " AND R.Group_ReservationID=R.ReservationID"
                                + " AND (R.GroupName LIKE '" + mSearchKey + "%' )";
            try
            {
                using (IDatabase DB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DB.CreateCommand(lInvoiceSql, null);
                    using (DbDataReader lReader = DB.ExecuteReader())
                    {
                        int FieldCount = 0;
                        while (lReader.Read())
                        {
                            FieldCount = 0;
                            GeneralSearchBooking lNextRow = new GeneralSearchBooking();
                            lNextRow.Folio = DB.SQLGetId(lReader, FieldCount); // 0
                            lNextRow.DateArrival = DB.SQLGetDateTime(lReader, ++FieldCount); // 1
                            lNextRow.DateDeparture = DB.SQLGetDateTime(lReader, ++FieldCount); // 2
                            lNextRow.IsCancelled = !DB.SQLGetBoolean(lReader, ++FieldCount); // 3
                            lNextRow.Pax = (lReader.IsDBNull(++FieldCount) ? (short)-1 : lReader.GetInt16(FieldCount)); // 4
                            lNextRow.Balance = DB.SQLGetDecimal(lReader, ++FieldCount); // 5
                            lNextRow.IsConference = DB.SQLGetBoolean(lReader, ++FieldCount); // 6

                            lNextRow.MainContact = new GeneralSearchPerson();
                            lNextRow.MainContact.Title = DB.SQLGetString(lReader, ++FieldCount); // 7
                            lNextRow.MainContact.ContactID = DB.SQLGetId(lReader, ++FieldCount); // 8
                            lNextRow.MainContact.Name = DB.SQLGetString(lReader, ++FieldCount); // 9
                            lNextRow.MainContact.Surname = DB.SQLGetString(lReader, ++FieldCount); // 10
                            lNextRow.MainContact.CellNumber = DB.SQLGetString(lReader, ++FieldCount); // 11
                            lNextRow.MainContact.Email = DB.SQLGetString(lReader, ++FieldCount); //12

                            // Only this method fills GroupName. Bookings from Reservation leave it
                            // null.
                            lNextRow.GroupName = DB.SQLGetString(lReader, ++FieldCount);//13

                            lResult.Add(lNextRow);
                        }//while
                    }//using lReader
                }//using DB
            }
            catch (Exception lEx)
            {
                Utils.WriteLog(lEx);
            }

            return lResult;
        }//fcn MasterReservation()

        /// <summary>
        /// A flattened reservation row. Folio holds the ReservationID, Pax is -1 when the guest
        /// total is NULL, and IsCancelled is the inverse of IsActive.
        /// </summary>
        public struct GeneralSearchBooking
        {
            public int Folio;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public bool IsCancelled;
            public int Pax;
            public decimal Balance;
            public bool IsConference;
            public GeneralSearchPerson MainContact;

            public String GroupName; // master reservation
        }//struct GeneralSearchBooking


        /// <summary>
        /// Holds one invoice row from Invoice. InvoiceNumber is the InvoiceID column.
        /// </summary>
        public struct GeneralSearchInvoice
        {
            public int InvoiceNumber;
            public String Comments;
            public DateTime IssueDate;
        }//struct GeneralSearchInvoice

        /// <summary>
        /// Serves for both contacts and accounts. Company results set Name to the account name,
        /// Surname to the account type name and AccountID, while contact results set ContactID and
        /// leave AccountID 0.
        /// </summary>
        public struct GeneralSearchPerson
        {
            public int ContactID;
            public int AccountID;

            public string Title;
            public string Name;
            public string Surname;
            public string Email;
            public string CellNumber;
        }//struct GeneralSearchPerson

        /// <summary>
        /// The explicit values start at 1, so default(SearchType), which is 0, matches no named
        /// member.
        /// </summary>
        public enum SearchType
        {
            Invoice = 1,
            Person = 2,
            Company = 3,
            Reservation = 4,
            MasterReservation = 5
        }
    }//class GeneralSearch
}//namespace BelraBex
