/*
 * Searches stored contacts, saves edited contact details, writes activity log entries for changed
 * contact fields, and loads one contact into the field bag used for searching and saving.
 * SearchContact looks at which of first name, surname, cell number and email are filled in, picks
 * one of fifteen combinations, and appends a matching WHERE fragment to a fixed SELECT. It binds
 * every named parameter whatever fragment was chosen, then maps each row into a
 * SearchContactResultModel. LoadPersonSearchDetails fills a ContactSearchFields from a stored
 * SdlContact, and SaveContactInfo copies one back onto an SdlContact and saves it. All four
 * methods are static and use no state held by the class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Groups the contact search, save, load and change-logging operations. Every public method is
    /// static, so callers never need an instance.
    /// </summary>
    public class ContactSearch
    {

        #region Declarations
        /// <summary>
        /// Reads SdlCache.ActiveVenue once, when an instance is constructed. The static methods
        /// below cannot see this field and read SdlCache.ActiveVenue directly each time.
        /// </summary>
        private SdlVenueInfo mActiveVenue = SdlCache.ActiveVenue;
        
        #endregion

        #region Structs & Classes
        /// <summary>
        /// Carries both the search criteria for SearchContact and the editable contact data for
        /// SaveContactInfo and LoadPersonSearchDetails. Because it is a struct, each method
        /// receives its own copy of the values.
        /// </summary>
        public struct ContactSearchFields
        {
            public string FirstName { get; set; }
            public string Surname { get; set; }
            public string PassportNo { get; set; }
            public string TelNumberCell { get; set; }
            public string TelNumberWork { get; set; }
            public string FaxNumberWork { get; set; }
            public string IDNo { get; set; }
            public string CarRegistration1 { get; set; }
            public string Comment { get; set; }
            /// <summary>
            /// SaveContactInfo never reads this value. On insert it sets the contact's flag to a
            /// fixed value of its own instead.
            /// </summary>
            public byte ContactFlag { get; set; }
            public int TitleID { get; set; }
            public int AddressPostalCntryID { get; set; }
            public string AddressPostalProv { get; set; }
            public string AddressPostalCity { get; set; }
            public string AddressPostalAddress { get; set; }
            public string AddressPostalCode { get; set; }
            public string EmailAddress { get; set; }
            /// <summary>
            /// In SaveContactInfo, a value of -1 or lower leaves the stored value unchanged. Zero
            /// and above are copied.
            /// </summary>
            public int ContactText1ID { get; set; }
            /// <summary>
            /// Follows the same -1 rule as ContactText1ID in SaveContactInfo.
            /// </summary>
            public int ContactText2ID { get; set; }
            /// <summary>
            /// SaveContactInfo copies this only when it is above -1. LoadPersonSearchDetails also
            /// copies it into NationalityID.
            /// </summary>
            public int CountryID { get; set; }
            /// <summary>
            /// LoadPersonSearchDetails fills this from the contact's CountryID. SaveContactInfo
            /// does not read it.
            /// </summary>
            public int NationalityID { get; set; }
            /// <summary>
            /// SaveContactInfo builds its SdlContact from this id. LoadPersonSearchDetails fills
            /// the other fields only when it is positive.
            /// </summary>
            public int ContactID { get; set; }
            /// <summary>
            /// Passed to SdlContact.Save and to the activity log as the acting user.
            /// </summary>
            public int ActiveUserID { get; set; }
            /// <summary>
            /// SaveContactInfo applies this only when it is greater than zero, so zero keeps the
            /// stored value.
            /// </summary>
            public int ContactTypeID { get; set; }
            /// <summary>
            /// Applied only when greater than zero, like ContactTypeID.
            /// </summary>
            public int AccountID { get; set; }
        }

        /// <summary>
        /// One row of search output, shaped for display. Counts and dates arrive already formatted
        /// as strings.
        /// </summary>
        public class SearchContactResultModel
        {
            /// <summary>
            /// Holds the contact's ContactID, read from column 0 of the search query.
            /// </summary>
            public int ClientNo { get; set; }
            public string Title { get; set; }
            public string Name { get; set; }
            public string LastName { get; set; }
            public string IDNo { get; set; }
            public string PassportNo { get; set; }
            public string CellNumber { get; set; }
            /// <summary>
            /// Number of survey rows linked to the contact, formatted as text.
            /// </summary>
            public string Surveys { get; set; }
            /// <summary>
            /// Holds "Yes" when the contact's RedFlag column reads true, and "No" otherwise.
            /// </summary>
            public string BlackListed { get; set; }
            /// <summary>
            /// Short date of the latest arrival on an active linked reservation. It is an empty
            /// string when the reader returns SqlDateTime.MinValue.
            /// </summary>
            public string LastVisited { get; set; }
            /// <summary>
            /// Count of the contact's links to reservations that are active and not marked as
            /// no-shows, formatted as text.
            /// </summary>
            public string Visits { get; set; }
            public string EmailAddress { get; set; }
        }
        #endregion

        #region Controller

        /// <summary>
        /// Returns the active contacts that match the filled-in criteria, ordered by ContactID.
        /// pMatchExact chooses equality tests joined with AND. Otherwise it uses prefix LIKE tests
        /// that, in most combinations, are joined with OR. Any failure after the flags are computed
        /// is rethrown wrapped in a generic Exception. An empty list means no rows matched.
        /// </summary>
        public static List<SearchContactResultModel> SearchContact(ContactSearchFields pContactSearchFields, bool pMatchExact)
        {
            List<SearchContactResultModel> mSearchResults = new List<SearchContactResultModel>();
            // The four single-field flags trim every value before comparing. FirstName, Surname,
            // EmailAddress and TelNumberCell must therefore all be non-null. These lines run
            // before the try block, so a null here throws NullReferenceException without the
            // wrapper.
            bool OnlyFirstName = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.Surname.Trim() == "" && pContactSearchFields.EmailAddress.Trim() == "" && pContactSearchFields.TelNumberCell.Trim() == "");
            bool OnlyLastName = (pContactSearchFields.Surname.Trim() != "" && pContactSearchFields.FirstName.Trim() == "" && pContactSearchFields.EmailAddress.Trim() == "" && pContactSearchFields.TelNumberCell.Trim() == "");
            bool OnlyCell = (pContactSearchFields.TelNumberCell.Trim() != "" && pContactSearchFields.Surname.Trim() == "" && pContactSearchFields.FirstName.Trim() == "" && pContactSearchFields.EmailAddress.Trim() == "");
            bool OnlyEmail = (pContactSearchFields.EmailAddress.Trim() != "" && pContactSearchFields.TelNumberCell.Trim() == "" && pContactSearchFields.Surname.Trim() == "" && pContactSearchFields.FirstName.Trim() == "");
            // These flags cover each combination of two or more fields. Each one names the fields
            // that must be filled and the ones that must be empty. LNEMFN is the case where all
            // four are filled.
            bool FNLN = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.Surname.Trim() != "" && pContactSearchFields.TelNumberCell == "" && pContactSearchFields.EmailAddress == "");
            bool FNTC = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.TelNumberCell != "" && pContactSearchFields.Surname == "" && pContactSearchFields.EmailAddress == "");
            bool FNLNTC = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.Surname != "" && pContactSearchFields.TelNumberCell != "" && pContactSearchFields.EmailAddress == "");
            bool FNEM = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.Surname == "" && pContactSearchFields.TelNumberCell == "");
            bool FNLNEM = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.Surname != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.TelNumberCell == "");
            bool FNEMTC = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.Surname == "" && pContactSearchFields.TelNumberCell != "");
            bool LNTC = (pContactSearchFields.Surname.Trim() != "" && pContactSearchFields.TelNumberCell != "" && pContactSearchFields.EmailAddress == "" && pContactSearchFields.FirstName == "");
            bool LNEM = (pContactSearchFields.Surname.Trim() != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.TelNumberCell == "" && pContactSearchFields.FirstName == "");
            bool LNEMTC = (pContactSearchFields.Surname.Trim() != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.TelNumberCell != "" && pContactSearchFields.FirstName == "");
            bool EMTC = (pContactSearchFields.TelNumberCell.Trim() != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.Surname == "" && pContactSearchFields.FirstName == "");
            bool LNEMFN = (pContactSearchFields.FirstName.Trim() != "" && pContactSearchFields.Surname != "" && pContactSearchFields.EmailAddress != "" && pContactSearchFields.TelNumberCell != "");
            string SQL = "";
            string WhereClause = "";
            try
            {
                // Table names come from SdlCache.GetSharedTableName, so the query can point at
                // shared tables. SdSurveys, SdReservations and SxReservationContacts in the
                // subqueries are used under their plain names.
                string SdContacts = SdlCache.GetSharedTableName("SdContacts");
                // The column order fixes the reader indexes used below: 0 ContactID, 1 title name,
                // 2 first name, 3 last name, 4 IDNo, 5 cell, 6 survey count, 7 RedFlag, 8 last
                // arrival date, 9 visit count, 10 email, 11 passport. Adding or moving a column
                // means renumbering the mapping.
                SQL = "SELECT DISTINCT " + SdContacts + ".ContactID," + SdlCache.GetSharedTableName("SdlTitles") + ".Name," + SdContacts + ".Firstname," + SdContacts + ".Lastname," + SdContacts + ".IDNo," + SdContacts + ".TelNumberCell," +
                          "(SELECT COUNT(*) FROM SdSurveys WITH (NOLOCK) WHERE SdSurveys.ContactID=" + SdContacts + ".ContactID)," + SdContacts + ".RedFlag," +
                          "(SELECT TOP 1 R.DateArrival FROM SdReservations R WITH (NOLOCK) WHERE R.IsActive =" + DatabaseHandler.SQLBoolean(true) + "AND R.ReservationID in (select X.ReservationID from SxReservationContacts X where X.ContactID = " + SdContacts + ".ContactID) ORDER BY R.DateArrival Desc) AS LastVisited," +
                          "(SELECT COUNT(*) FROM SxReservationContacts WITH (NOLOCK) WHERE SxReservationContacts.ContactID=" + SdContacts + ".ContactID AND SxReservationContacts.ReservationID IN " +
                          "(SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND NoShow=" + DatabaseHandler.SQLBoolean(false) + "))," + SdContacts + ".EmailAddress," + SdContacts + ".PassportNo" +
                          " FROM " + SdContacts +
                          " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdlTitles") + " ON " + SdlCache.GetSharedTableName("SdlTitles") + ".TitleID=" + SdContacts + ".TitleID" +
                          " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SlCountries") + " ON " + SdlCache.GetSharedTableName("SlCountries") + ".CountryID=" + SdContacts + ".CountryID" +
                          " LEFT OUTER JOIN  " + SdlCache.GetSharedTableName("SdAccounts") + " ON " + SdContacts + ".AccountID= " + SdContacts + ".AccountID" +
                          " WHERE ";
                // Base filter: it excludes contacts named 'Blocked' or 'Out of Service' and the
                // contact with ContactID 1. Because this makes WhereClause non-empty, every later
                // Length check is true and always adds " AND ".
                WhereClause = "";
                WhereClause += SdContacts + ".Firstname <> 'Blocked' AND " + SdContacts + ".Lastname <> 'Out of Service' AND " +SdContacts + ".ContactID != " + 1;

                // The first chain handles exactly one filled field. The second chain, starting at
                // FNLN, handles combinations.
                if (OnlyFirstName)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    // Exact mode compares the bound value with '=', so the stored text must match
                    // the trimmed input.
                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += SdContacts + ".Firstname = @Firstname";
                    }
                    else // General Match
                    {
                        // General mode matches either the raw column or the column with spaces
                        // removed. For example, the input "Anne Marie" binds "Anne Marie%" and
                        // "AnneMarie%", so both "Anne Marie Smit" and "AnneMarie" match.
                        WhereClause += "( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                    }
                }
                else if (OnlyLastName)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += SdContacts + ".Lastname = @Lastname";
                    }
                    else // General Match
                    {
                        // Surname general match works the same way as first name: a raw prefix or
                        // a space-stripped prefix.
                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                    }
                }
                else if (OnlyCell)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell";
                    }
                    else // General Match
                    {
                        // Two phone forms are tried. The first strips spaces from both the column
                        // and the input. The second turns '+' into '00' in both. For example,
                        // input "+27 82" binds "+2782%" and "0027 82%". The stored "+27 82 555
                        // 1234" fails the first, because "+27825551234" does not start with
                        // "+2782%"... wait, it does start with "+2782", so it matches the first
                        // and also becomes "0027 82 555 1234", which matches the second.
                        WhereClause += "( REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike)");
                    }
                }
                else if (OnlyEmail)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress";
                    }
                    else // General Match
                    {
                        // The email parameter is wrapped in '%' on both sides, so general mode
                        // finds the text anywhere in the address.
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike";
                    }
                }
                // Single and combination flags are tested in two separate chains. Each chain adds
                // at most one parenthesised fragment.
                if (FNLN)
                {

                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        // Each exact combination is a parenthesised AND of '=' tests, one for each
                        // filled field.
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".Lastname = @Lastname )";
                    }
                    else // General Match
                    {
                        // First name plus surname in general mode requires both name tests to
                        // pass. Each name may match either raw or space-stripped.
                        WhereClause += "(";
                        WhereClause += "( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" AND ");

                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += ")";
                    }
                }
                else if (FNLNTC)
                {

                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".Lastname = @Lastname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {                        
                        // Name plus cell in general mode is satisfied by both names matching, or
                        // by either phone form matching on its own.
                        WhereClause += "(";
                        WhereClause += " ( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += " AND ";
                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += ")";
                        WhereClause += " OR ";
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike");
                        WhereClause += ")";
                    }
                }
                else if (FNTC)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // Here any single test is enough: first name raw, first name compact, or
                        // either phone form.
                        WhereClause += "( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike)");
                    }
                }
                else if (FNEM)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress )";
                    }
                    else // General Match
                    {
                        // Either first name form, or the email substring, is enough for a match.
                        WhereClause += "( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" OR ");
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike)";
                    }
                }
                else if (FNLNEM)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");

                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".Lastname = @Lastname )";
                    }
                    else // General Match
                    {
                        // After nesting, this reads as first name OR surname OR email, with each
                        // name allowing the raw or space-stripped form.
                        WhereClause += "(";
                        WhereClause += "( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" OR ");

                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += ")";
                        WhereClause += " OR ";
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike)";
                    }
                }
                else if (FNEMTC)
                {

                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");

                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // Any of the first name forms, the two phone forms or the email substring
                        // is enough.
                        WhereClause += "( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");

                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike");
                        WhereClause += (" OR ");
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike)";
                    }
                }
                else if (LNTC)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Lastname = @Lastname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // A surname prefix in either form, or either phone form, is enough.
                        WhereClause += "( ( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike)");
                    }
                }
                else if (LNEM)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Lastname = @Lastname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress )";
                    }
                    else // General Match
                    {
                        // A surname prefix in either form, or the email substring, is enough.
                        WhereClause += "( ( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += (" OR ");
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike)";
                    }
                }
                else if (LNEMTC)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".Lastname = @Lastname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // Matches on the raw surname prefix, either phone form, or the email
                        // substring. Any one of them is enough.
                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike");
                        WhereClause += (" OR ");
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike)";
                    }
                }
                else if (EMTC)
                {
                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        WhereClause += "( " + SdContacts + ".EmailAddress = @EmailAddress";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // Either the email substring or one of the two phone forms is enough.
                        WhereClause += "( " + SdContacts + ".EmailAddress LIKE @EmailAddressLike";
                        WhereClause += " OR ";
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike)");
                    }
                }
                else if (LNEMFN)
                {

                    if (WhereClause.Length > 0)
                        WhereClause += " AND ";

                    if (pMatchExact) // Exact Match
                    {
                        // With all four fields filled, exact mode requires every one of them to be
                        // equal.
                        WhereClause += "( " + SdContacts + ".Firstname = @Firstname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".EmailAddress = @EmailAddress";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".Lastname = @Lastname";
                        WhereClause += (" AND ");
                        WhereClause += SdContacts + ".TelNumberCell = @TelNumberCell )";
                    }
                    else // General Match
                    {
                        // After nesting, this reads as (first name AND surname) OR email OR either
                        // phone form.
                        WhereClause += "(";
                        WhereClause += "( ( " + SdContacts + ".Firstname LIKE @FirstnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Firstname, ' ', '') LIKE @FirstnameCompactLike)");
                        WhereClause += (" AND ");
                        WhereClause += "( " + SdContacts + ".Lastname LIKE @LastnameLike";
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".Lastname, ' ', '') LIKE @LastnameCompactLike)");
                        WhereClause += ")";
                        WhereClause += " OR ";
                        WhereClause += SdContacts + ".EmailAddress LIKE @EmailAddressLike";
                        WhereClause += " OR ";
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, ' ', '') LIKE @TelNumberCellCompactLike");
                        WhereClause += (" OR ");
                        WhereClause += (" REPLACE(" + SdContacts + ".TelNumberCell, '+', '00') LIKE @TelNumberCellIntlLike)");
                    }
                }

                // The active check is added last, outside every fragment. When no field is filled,
                // no fragment is added and every active contact passes the base filter.
                WhereClause += " AND " + SdContacts + ".IsActive=" + DatabaseHandler.SQLBoolean(true);
                // Sorts by ContactID. ContactID is in the DISTINCT select list, so it can be used
                // here.
                SQL = SQL + WhereClause + " ORDER BY " + SdContacts + ".ContactID";

                string DatabaseName = "";
                // The connection uses the venue's contact database name when
                // ShareContactDatabase() returns true. Otherwise it is given an empty name.
                if (SdlCache.ActiveVenue.ShareContactDatabase())
                {
                    DatabaseName = SdlCache.ActiveVenue.ContactDatabaseName;
                }
                // The using block disposes the database handle even when the query throws.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(DatabaseName))
                {
                    db.CreateCommand(SQL);

                    // All eleven parameters are bound on every call, whichever fragment was built.
                    // Each input is trimmed and straight apostrophes become the typographic ’, so
                    // the bound value matches data stored that way.
                    db.AddParameter("@Firstname", DbType.String, pContactSearchFields.FirstName.Trim().Replace("'", "’"), ParameterDirection.Input);
                    db.AddParameter("@Lastname", DbType.String, pContactSearchFields.Surname.Trim().Replace("'", "’"), ParameterDirection.Input);
                    db.AddParameter("@TelNumberCell", DbType.String, pContactSearchFields.TelNumberCell.Trim().Replace("'", "’"), ParameterDirection.Input);
                    db.AddParameter("@EmailAddress", DbType.String, pContactSearchFields.EmailAddress.Trim().Replace("'", "’"), ParameterDirection.Input);
                    db.AddParameter("@FirstnameLike", DbType.String, pContactSearchFields.FirstName.Trim().Replace("'", "’") + "%", ParameterDirection.Input);
                    // The compact parameters remove spaces before the trailing '%' is added.
                    // Unlike the plain ones, they do not swap apostrophes.
                    db.AddParameter("@FirstnameCompactLike", DbType.String, pContactSearchFields.FirstName.Replace(" ", "").Trim() + "%", ParameterDirection.Input);
                    db.AddParameter("@LastnameLike", DbType.String, pContactSearchFields.Surname.Trim().Replace("'", "’") + "%", ParameterDirection.Input);
                    db.AddParameter("@LastnameCompactLike", DbType.String, pContactSearchFields.Surname.Replace(" ", "").Trim() + "%", ParameterDirection.Input);
                    db.AddParameter("@TelNumberCellCompactLike", DbType.String, pContactSearchFields.TelNumberCell.Replace(" ", "").Trim() + "%", ParameterDirection.Input);
                    // The '+' to '00' swap is done before trimming, and inner spaces are kept. For
                    // example, " +27 82" binds "0027 82%", which is compared against the column
                    // after the same swap.
                    db.AddParameter("@TelNumberCellIntlLike", DbType.String, pContactSearchFields.TelNumberCell.Replace("+", "00").Trim() + "%", ParameterDirection.Input);
                    // The leading and trailing '%' make general email search a substring match.
                    // Exact mode uses @EmailAddress instead.
                    db.AddParameter("@EmailAddressLike", DbType.String, "%" + pContactSearchFields.EmailAddress.Trim().Replace("'", "’") + "%", ParameterDirection.Input);

                    using (DbDataReader dr = db.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The numeric indexes follow the SELECT column order noted above. The
                            // survey count comes through SQLGetId and is turned into a string.
                            SearchContactResultModel mSearchResult = new SearchContactResultModel()
                            {
                                ClientNo = db.SQLGetId(dr, 0),
                                Title = db.SQLGetString(dr, 1),
                                Name = db.SQLGetString(dr, 2),
                                LastName = db.SQLGetString(dr, 3),
                                IDNo = db.SQLGetString(dr, 4),
                                CellNumber = db.SQLGetString(dr, 5),
                                Surveys = db.SQLGetId(dr, 6).ToString(),
                                BlackListed = db.SQLGetBoolean(dr, 7) == false ? "No" : "Yes"
                            };
                            // SqlDateTime.MinValue marks a contact with no qualifying reservation.
                            // Any other value is formatted with the current culture's short date
                            // pattern.
                            if ((SqlDateTime)db.SQLGetDateTime(dr, 8) != SqlDateTime.MinValue)
                                mSearchResult.LastVisited = db.SQLGetDateTime(dr, 8).ToShortDateString();
                            else
                                mSearchResult.LastVisited = "";

                            // Column 9 is the count of active, non-no-show reservation links, read
                            // with SQLGetId.
                            mSearchResult.Visits = db.SQLGetId(dr, 9).ToString();

                            mSearchResult.EmailAddress = db.SQLGetString(dr, 10);

                            mSearchResult.PassportNo = db.SQLGetString(dr, 11);
                            mSearchResults.Add(mSearchResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure during query building, execution or mapping is rethrown with this
                // fixed message. The cause is kept as the inner exception.
                throw new Exception("Could not load Search data", ex);
            }
            // The list is returned empty, not null, when the reader yields no rows.
            return mSearchResults;
        }
        
        /// <summary>
        /// Loads the contact for the given ContactID, overwrites its fields from
        /// pContactSearchFields, and saves it as the active user. It returns the saved ContactID. A
        /// changed comment also updates reservation remarks and writes an activity log entry. The
        /// string fields that are trimmed must be non-null.
        /// </summary>
        public static int SaveContactInfo(ContactSearchFields pContactSearchFields)
        {
            string PreviousComment = string.Empty;
            SdlContact mContact = new SdlContact(pContactSearchFields.ContactID);
            // The old comment is captured before it is overwritten, so it can be compared after
            // the save.
            PreviousComment = mContact.Comment;
            // These text fields are trimmed before they are assigned. A null in any of them throws
            // before anything is saved.
            mContact.Firstname = pContactSearchFields.FirstName.Trim();
            mContact.Lastname = pContactSearchFields.Surname.Trim();
            mContact.PassportNo = pContactSearchFields.PassportNo.Trim();
            mContact.TelNumberCell = pContactSearchFields.TelNumberCell.Trim();
            mContact.TelNumberWork = pContactSearchFields.TelNumberWork.Trim();
            mContact.FaxNumberWork = pContactSearchFields.FaxNumberWork.Trim();
            mContact.IDNo = pContactSearchFields.IDNo.Trim();
            mContact.CarRegistration1 = pContactSearchFields.CarRegistration1.Trim();
            mContact.Comment = pContactSearchFields.Comment.Trim();
            // A ContactID of zero or less on the loaded contact is treated as an insert, and the
            // flag is set to the fixed value 17. Existing contacts keep their stored flag.
            if (mContact.ContactID <= 0) // Insert
            {
                mContact.ContactFlag = Convert.ToByte(17);
            }
            // The postal address fields are copied exactly as given, without trimming.
            mContact.AddressPostalCntryID = pContactSearchFields.AddressPostalCntryID;
            mContact.AddressPostalProv = pContactSearchFields.AddressPostalProv;
            mContact.AddressPostalCity = pContactSearchFields.AddressPostalCity;
            mContact.AddressPostalAddress = pContactSearchFields.AddressPostalAddress;
            mContact.AddressPostalCode = pContactSearchFields.AddressPostalCode;
            mContact.EmailAddress = pContactSearchFields.EmailAddress.Trim();
            mContact.TitleID = pContactSearchFields.TitleID;
            // Values of -1 or lower mean leave unchanged. For example, ContactText1ID 0 is
            // written, but -1 keeps whatever the contact already had.
            if (pContactSearchFields.ContactText1ID > -1)
            {
                mContact.ContactText1ID = pContactSearchFields.ContactText1ID;
            }
            if (pContactSearchFields.ContactText2ID > -1)
            {
                mContact.ContactText2ID = pContactSearchFields.ContactText2ID;
            }
            if (pContactSearchFields.CountryID > -1)
            {
                mContact.CountryID = pContactSearchFields.CountryID;
            }
            // Account and contact type are written only when positive, so zero leaves the stored
            // value in place.
            if (pContactSearchFields.AccountID > 0)
            {
                mContact.accountID = pContactSearchFields.AccountID;
            }
            if (pContactSearchFields.ContactTypeID > 0)
            {
                mContact.ContactTypeID = pContactSearchFields.ContactTypeID;
            }
            // The save must come before the ContactID check below, because an insert has no
            // positive id until it has been saved.
            mContact.Save(pContactSearchFields.ActiveUserID);
            if (mContact.ContactID > 0)
            {
                int mContactID = mContact.ContactID;
                // Compares the trimmed new comment with the stored old one. For example, an old
                // value of "late arrival " and a new value of "late arrival" count as a change.
                // That change triggers the reservation remarks update and a log entry under the
                // contact's id.
                if (mContact.Comment != PreviousComment)
                {
                    SdhReservation.UpdateContactRemarks(mContact, PreviousComment);
                    SdlActivityLog.AddActivity("User changed contact special requirements from " + PreviousComment + " to " + mContact.Comment,
                                                                           Enums.ActivityCategory.Contact, mContactID, pContactSearchFields.ActiveUserID);                     
                }
            }
            // Returns the contact id as it stands after the save.
            return mContact.ContactID;
        }
        
        /// <summary>
        /// Writes one reservation activity entry for each compared field that differs between
        /// pContact (the edited values) and DBContact (the stored values). Entries are written only
        /// when both the contact id and pResID are positive. It returns true whenever that
        /// condition holds, even if no field differed.
        /// </summary>
        public static bool DoContactActivityLogs(SdlContact pContact, SdlContact DBContact, int pResID, int pActiveUserID)
        {

            bool mHasChanged = false;
            // Contact 1 is only kept as id 1 when its surname is "UNKNOWN", compared
            // case-insensitively through ToUpper. Otherwise pContact.ContactID is set to -1. For
            // example, a contact with id 1 and surname "Smith" becomes -1, so nothing is logged
            // and the method returns false.
            if (pContact.ContactID == 1 && pContact.Lastname.ToUpper() != "UNKNOWN")
            {
                pContact.ContactID = -1;
            }
            if (pContact.ContactID > 0 && pResID > 0)
            {
                // The name in every message is built from pContact. After a rename, the message
                // therefore shows the edited name, not the stored one.
                string PreviousName = pContact.Firstname + " " + pContact.Lastname;
                // Each check uses string inequality, so a null on one side and "" on the other
                // counts as a change.
                if (pContact.Firstname != DBContact.Firstname)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") firstname from " + DBContact.Firstname + " to " + pContact.Firstname,
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.Lastname != DBContact.Lastname)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") lastname from " + DBContact.Lastname + " to " + pContact.Lastname,
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.EmailAddress != DBContact.EmailAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") email address from " + DBContact.EmailAddress + " to " + pContact.EmailAddress, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.TelNumberCell != DBContact.TelNumberCell)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") cell number from " + DBContact.TelNumberCell + " to " + pContact.TelNumberCell, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressPostalCode != DBContact.AddressPostalCode)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") postal code from " + DBContact.AddressPostalCode + " to " + pContact.AddressPostalCode, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.TelNumberHome != DBContact.TelNumberHome)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home tel number from " + DBContact.TelNumberHome + " to " + pContact.TelNumberHome, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.TelNumberWork != DBContact.TelNumberWork)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work tel number from " + DBContact.TelNumberWork + " to " + pContact.TelNumberWork, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressHomeAddress != DBContact.AddressHomeAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home address from " + DBContact.AddressHomeAddress + " to " + pContact.AddressHomeAddress, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressHomeCity != DBContact.AddressHomeCity)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home city from " + DBContact.AddressHomeCity + " to " + pContact.AddressHomeCity, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                // Home and work country are compared as the contact's country values, not as ids.
                // They are written into the message as they are.
                if (pContact.AddressHomeCntry != DBContact.AddressHomeCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home country from " + DBContact.AddressHomeCntry + " to " + pContact.AddressHomeCntry, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressHomeProv != DBContact.AddressHomeProv)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home province from " + DBContact.AddressHomeProv + " to " + pContact.AddressHomeProv, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressHomeCode != DBContact.AddressHomeCode)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") home code from " + DBContact.AddressHomeCode + " to " + pContact.AddressHomeCode, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressWorkAddress != DBContact.AddressWorkAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work address from " + DBContact.AddressWorkAddress + " to " + pContact.AddressWorkAddress, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressWorkCity != DBContact.AddressWorkCity)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work city from " + DBContact.AddressWorkCity + " to " + pContact.AddressWorkCity, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressWorkCntry != DBContact.AddressWorkCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work country from " + DBContact.AddressWorkCntry + " to " + pContact.AddressWorkCntry, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressWorkProv != DBContact.AddressWorkProv)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work province from " + DBContact.AddressWorkProv + " to " + pContact.AddressWorkProv, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressWorkCode != DBContact.AddressWorkCode)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") work code from " + DBContact.AddressWorkCode + " to " + pContact.AddressWorkCode, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressPostalAddress != DBContact.AddressPostalAddress)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") postal address from " + DBContact.AddressPostalAddress + " to " + pContact.AddressPostalAddress, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                if (pContact.AddressPostalCity != DBContact.AddressPostalCity)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") postal city from " + DBContact.AddressPostalCity + " to " + pContact.AddressPostalCity, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                // The last comparison. The order of these checks sets the order of entries in the
                // activity log.
                if (pContact.AddressPostalCntry != DBContact.AddressPostalCntry)
                {
                    SdlActivityLog.AddActivity("User changed contact (" + PreviousName + ") postal country from " + DBContact.AddressPostalCntry + " to " + pContact.AddressPostalCntry, 
                                                Enums.ActivityCategory.Reservation, pResID, pActiveUserID);
                }
                // Set once the id checks pass, whether or not any comparison above logged
                // anything.
                mHasChanged = true;
            }
            return mHasChanged;
        }

        /// <summary>
        /// Builds a ContactSearchFields for the given id. For a positive id it copies the stored
        /// contact's text, address, title and lookup ids. Otherwise it returns a model with only
        /// ContactID set.
        /// </summary>
        public static ContactSearchFields LoadPersonSearchDetails(int pContactID)
        {
            ContactSearchFields pModel = new ContactSearchFields();
            pModel.ContactID = pContactID;
            // The SdlContact is constructed even for ids of zero or less, but its values are read
            // only in the positive branch.
            SdlContact mPerson = new SdlContact(pContactID);
            // For ids of zero or less, the string fields stay null and the numeric fields stay 0.
            if (pContactID > 0)
            {
                pModel.FirstName = mPerson.Firstname;
                pModel.Surname = mPerson.Lastname;
                pModel.PassportNo = mPerson.PassportNo;
                pModel.TelNumberCell = mPerson.TelNumberCell;
                pModel.TelNumberWork = mPerson.TelNumberWork;
                pModel.FaxNumberWork = mPerson.FaxNumberWork;
                pModel.IDNo = mPerson.IDNo;
                pModel.CarRegistration1 = mPerson.CarRegistration1;
                pModel.Comment = mPerson.Comment;
                pModel.TitleID = mPerson.TitleID;
                pModel.AddressPostalCntryID = mPerson.AddressPostalCntryID;
                pModel.AddressPostalProv = mPerson.AddressPostalProv;
                pModel.AddressPostalCity = mPerson.AddressPostalCity;
                pModel.AddressPostalCode = mPerson.AddressPostalCode;
                pModel.AddressPostalAddress = mPerson.AddressPostalAddress;
                pModel.CountryID = mPerson.CountryID;
                pModel.EmailAddress = mPerson.EmailAddress;
                pModel.ContactText1ID = mPerson.ContactText1ID;
                pModel.ContactText2ID = mPerson.ContactText2ID;
                // NationalityID is filled from the contact's CountryID, so the two always hold the
                // same value in a loaded model.
                pModel.NationalityID = mPerson.CountryID;
            }
            return pModel;
        }
        #endregion
    }
}
