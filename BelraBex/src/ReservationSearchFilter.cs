/*
 * Searches reservations in the active venue by building one SQL SELECT whose WHERE clause comes
 * from a SearchFields value, then turns each returned row into a SearchResultsModel. Search gets
 * the clause text from getFilterString and then binds the named parameters that clause refers to.
 * The two methods must stay in step: a parameter named in the filter has to be bound by Search
 * under the same conditions. Person text is split by getPersonWords in both places so the numbered
 * parameter names line up. Each row is completed from GarletorCache lookups and a per-row
 * pay-responsibility call before it is added to the list.
 */
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace BelraBex
{
    public class ReservationSearchFilter
    {
        #region << Structures >>
        /// <summary>
        /// Flags decide which parts of the filter apply: ResStatus gates ReserStatusID, and the Add
        /// flags gate their dates. ProductID and UserID filter when they are zero or more, so a
        /// default SearchFields, which holds 0 in both, filters on them. AccountID and the two
        /// decimal amounts apply only when above zero.
        /// </summary>
        public struct SearchFields
        {
            public bool ResStatus { get; set; }
            public int ReserStatusID { get; set; }
            public bool AddArrival { get; set; }
            public bool AddDeparture { get; set; }
            public bool AddCreated { get; set; }

            public DateTime ArrivalDate { get; set; }
            public DateTime DepartureDate { get; set; }
            public DateTime CreatedDate { get; set; }
            public bool ExcludeCancelledBookings { get; set; }
            public string ReservationText { get; set; }
            public string PersonText { get; set; }
            public decimal AmountText { get; set; }
            public decimal DepositDueAmount { get; set; }

            public int UserID { get; set; }
            public int ProductID { get; set; }
            public int AccountID { get; set; }
        }

        /// <summary>
        /// UserName, ProductDescription, ReservationStatus and CRSFolio fall back to an empty
        /// string when no match or value is found, and PayResponsibility falls back to
        /// "&lt;Guest&gt;".
        /// </summary>
        public class SearchResultsModel
        {
            public string ProductDescription { get; set; }
            public int ReservationID { get; set; }
            public string Invoice { get; set; }
            public DateTime ArrivalDate { get; set; }
            public DateTime DepartureDate { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string GroupName { get; set; }
            public int GroupFolio { get; set; }
            public DateTime DateCreated { get; set; }
            public decimal DepositDueAmount { get; set; }
            public string Vehicle1RegNo { get; set; }
            public string Vehicle2RegNo { get; set; }
            public string UserName { get; set; }
            public string PayResponsibility { get; set; }
            public string Bookby { get; set; }
            public string ReservationStatus { get; set; }
            public string WebReference { get; set; }
            public string CRSFolio { get; set; }
            public bool IsActive { get; set; }
        }
        #endregion

        /// <summary>
        /// Returns an empty list, never null, when nothing matches. Any failure, including one
        /// while building the filter, is wrapped in a single exception.
        /// </summary>
        public static List<SearchResultsModel> Search(SearchFields pSearchFields)
        {
            var serachResult = new List<SearchResultsModel>();
            string shiftDescription;
            SdlReservationStatus garletorReservationStatus; 
            try
            {
                using (var db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string query = @"SELECT DISTINCT(A.ReservationID),A.ProductID,(SELECT CAST(IV.InvoiceID AS nvarchar) + ', ' as [text()] FROM SdInvoices IV (NOLOCK) WHERE ((IV.ContactID = X.ContactID AND IV.ReservationID = A.ReservationID) OR (IV.AccountID = A.Other_AccountID AND IV.ReservationID = A.ReservationID)) FOR XML PATH('')) AS Invoices,A.DateArrival,A.DateDepart,C.Firstname,C.Lastname,A.GroupName,A.Group_ReservationID,A.DateCreated,A.DepositAmount,C.CarRegistration1,C.CarRegistration2,A.UserID,A.IsActive,ISNULL((SELECT Name FROM SdAccounts Ac (NOLOCK) WHERE Ac.AccountID=A.Other_AccountID),'<Guest>'),A.ReservationStatusID,A.WebResNumber,A.CRSFolio FROM SdReservations A (NOLOCK)  INNER JOIN SxReservationContacts X (NOLOCK) ON A.ReservationID = X.ReservationID  INNER JOIN SdContacts C (NOLOCK) ON X.ContactID = C.ContactID LEFT JOIN SdInvoices I (NOLOCK) ON (X.ContactID = I.ContactID AND I.ReservationID = A.ReservationID) OR (I.AccountID = A.Other_AccountID AND I.ReservationID = A.ReservationID)" + 
                                (getFilterString(pSearchFields));

                    db.CreateCommand(query);
                    // These branches mirror the date branches in getFilterString. .Date drops the
                    // time of day, so a search value of 14:30 on some day is bound as that day's
                    // midnight.
                    if (pSearchFields.AddArrival && pSearchFields.AddDeparture)
                    {
                        db.AddParameter("@DateArrival", DbType.DateTime, pSearchFields.ArrivalDate.Date, ParameterDirection.Input);
                        db.AddParameter("@DateDepart", DbType.DateTime, pSearchFields.DepartureDate.Date, ParameterDirection.Input);
                    }
                    else if (pSearchFields.AddArrival)
                    {
                        db.AddParameter("@DateArrival", DbType.DateTime, pSearchFields.ArrivalDate.Date, ParameterDirection.Input);
                    }
                    else if (pSearchFields.AddDeparture)
                    {
                        db.AddParameter("@DateDepart", DbType.DateTime, pSearchFields.DepartureDate.Date, ParameterDirection.Input);
                    }

                    if (pSearchFields.AddCreated)
                    {
                        db.AddParameter("@DateCreated1", DbType.DateTime, pSearchFields.CreatedDate.Date, ParameterDirection.Input);
                        // The created window is half open: for a CreatedDate on day D it covers D
                        // 00:00 up to, but not including, D+1 00:00.
                        db.AddParameter("@DateCreated2", DbType.DateTime, pSearchFields.CreatedDate.Date.AddDays(1), ParameterDirection.Input);
                    }

                    // All three text parameters are bound whenever reservation text is present,
                    // even when the numeric branch of the filter writes the text inline and names
                    // none of them. @GroupNameLike wraps the untrimmed text, so surrounding spaces
                    // become part of that pattern.
                    if (!string.IsNullOrEmpty(pSearchFields.ReservationText))
                    {
                        db.AddParameter("@ReservationText", DbType.String, pSearchFields.ReservationText.Trim(), ParameterDirection.Input);
                        db.AddParameter("@ReservationTextLike", DbType.String, "%" + pSearchFields.ReservationText.Trim() + "%", ParameterDirection.Input);
                        db.AddParameter("@GroupNameLike", DbType.String, "%" + pSearchFields.ReservationText + "%", ParameterDirection.Input);
                    }

                    if (!string.IsNullOrEmpty(pSearchFields.PersonText))
                    {
                        // The phone pattern removes every space from the whole person text and
                        // matches as a prefix, in line with the REPLACE on the phone columns in
                        // the filter. For "082 555 1234" the pattern is "0825551234%".
                        db.AddParameter("@PersonPhone", DbType.String, pSearchFields.PersonText.Replace(" ", "").Trim() + "%", ParameterDirection.Input);

                        // Word n here must match index n in the filter string, which is why both
                        // sides split the same text with getPersonWords.
                        string[] personWords = getPersonWords(pSearchFields);
                        for (int n = 0; n < personWords.Length; n++)
                        {
                            string word = personWords[n];
                            db.AddParameter("@PersonWord" + n, DbType.String, word, ParameterDirection.Input);
                            db.AddParameter("@PersonWordStart" + n, DbType.String, word + "%", ParameterDirection.Input);
                            db.AddParameter("@PersonEmailStart" + n, DbType.String, word.Trim() + "%", ParameterDirection.Input);
                            db.AddParameter("@PersonWordLike" + n, DbType.String, "%" + word + "%", ParameterDirection.Input);
                        }
                    }

                    using (var reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            ReservationSearchFilter.SearchResultsModel srm = new ReservationSearchFilter.SearchResultsModel();
                            srm.UserName = "";
                            // Column 13 is the reservation's UserID. A linear scan of the cached
                            // users finds its display name, and the name stays empty when none
                            // matches.
                            foreach (SdlUser item in GarletorCache.Users)
                            {
                                if (item.UserID == db.SQLGetId(reader, 13))
                                {
                                    srm.UserName = GarletorCache.UserDisplayName(item);
                                    break;
                                }
                            }
                            srm.ReservationID = db.SQLGetId(reader, 0);

                            srm.ProductDescription = "";
                            foreach (SdhProduct item in GarletorCache.Products)
                            {
                                // The description is set only for a cached product that has this
                                // ID, belongs to the active venue and counts as accommodation;
                                // otherwise it stays empty.
                                if (item.ProductID == db.SQLGetId(reader, 1) && item.VenueID == GarletorCache.ActiveVenue.VenueID && GarletorCache.IsAccommodation(item.ProductID))
                                {
                                    srm.ProductDescription = item.Name + " - " + item.Description;
                                    break;
                                }
                            }

                            // After trimming, the last character is dropped to remove the trailing
                            // comma. "101, 102, " trims to "101, 102," and becomes "101, 102".
                            shiftDescription = db.SQLGetString(reader, 2).Trim();
                            if (!string.IsNullOrEmpty(shiftDescription))
                                shiftDescription = shiftDescription.Remove(shiftDescription.Length - 1);
                            srm.Invoice = shiftDescription;
                            srm.ArrivalDate = db.SQLGetDateTime(reader, 3);
                            srm.DepartureDate = db.SQLGetDateTime(reader, 4);

                            srm.FirstName = db.SQLGetString(reader, 5);
                            srm.LastName = db.SQLGetString(reader, 6);
                            srm.GroupName = db.SQLGetString(reader, 7);
                            // A group reservation ID of zero or less is normalised to -1.
                            srm.GroupFolio = (db.SQLGetId(reader, 8) <= 0 ? -1 : db.SQLGetId(reader, 8));
                            srm.DateCreated = db.SQLGetDateTime(reader, 9);
                            srm.DepositDueAmount = db.SQLGetDecimal(reader, 10);
                            srm.Vehicle1RegNo = db.SQLGetString(reader, 11);
                            srm.Vehicle2RegNo = db.SQLGetString(reader, 12);
                            srm.IsActive = db.SQLGetBoolean(reader, 14);
                            // Column 15 is the account name from SdAccounts, or the literal
                            // "<Guest>" when the reservation has no matching account.
                            srm.Bookby = db.SQLGetString(reader, 15);

                            // This is one extra call for every result row; an empty name from it
                            // is shown as "<Guest>".
                            string pay_responsibility = SdhReservation.GetPayRespName(srm.ReservationID);
                            srm.PayResponsibility = (string.IsNullOrEmpty(pay_responsibility) ? "<Guest>" : pay_responsibility);

                            // An unknown status ID gives an empty status text rather than an
                            // error.
                            garletorReservationStatus = GarletorCache.GetReservationStatus(db.SQLGetId(reader, 16));
                            srm.ReservationStatus = (garletorReservationStatus != null ? garletorReservationStatus.Description : "");
                            srm.WebReference = db.SQLGetString(reader, 17);
                            // A CRS folio of zero or less is shown as an empty string.
                            srm.CRSFolio = (db.SQLGetId(reader, 18) > 0 ? db.SQLGetId(reader, 18).ToString() : "");

                            serachResult.Add(srm);
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Search data", ex);
            }
            return serachResult;
        }
        /// <summary>
        /// Apostrophes become a typographic right quote before the text is split on single spaces.
        /// Two spaces in a row yield an empty word, which still gets numbered parameters, and its
        /// start pattern is just "%".
        /// </summary>
        private static string[] getPersonWords(SearchFields pSearchFields)
        {
            return (pSearchFields.PersonText.Replace("'", "’")).Trim().Split(' ');
        }
        /// <summary>
        /// Builds the text that follows the joins. It always starts with the active venue condition
        /// and adds each active criterion with AND. Some values are written inline as literals,
        /// while others are left as @ parameters for Search to bind.
        /// </summary>
        private static string getFilterString(SearchFields pSearchFields)
        {
            string filter = "";
            try
            {
                int outInt = -1;
                

                // A negative status ID turns the status filter off even when ResStatus is set.
                if (pSearchFields.ResStatus)
                {
                    int id = pSearchFields.ReserStatusID;
                    if (id >= 0)
                        filter += " AND A.ReservationStatusID=" + id.ToString();
                }
                //Search filter Reservation text field
                if (!string.IsNullOrEmpty(pSearchFields.ReservationText))
                {
                    //Search filter Person text field
                    if (!string.IsNullOrEmpty(pSearchFields.PersonText))
                    {
                        // Text that parses as an int is compared directly with the numeric
                        // columns, and also as quoted text with WebResNumber, Voucher and
                        // GroupName. The opening " AND((" is closed only after the person-word
                        // group below, so reservation text and person text are joined by OR: a row
                        // matching either one is returned.
                        if (Int32.TryParse(pSearchFields.ReservationText, out outInt))
                        {
                            filter += " AND((A.ReservationID=" + pSearchFields.ReservationText +
                            " OR I.InvoiceID=" + pSearchFields.ReservationText +
                            " OR A.Group_ReservationID=" + pSearchFields.ReservationText +
                            " OR A.WebResNumber= '" + pSearchFields.ReservationText.Trim() + "'" +
                            " OR A.Voucher LIKE '%" + pSearchFields.ReservationText.Trim() + "%'" +
                            " OR A.CRSFolio=" + pSearchFields.ReservationText +
                            " OR A.GroupName= '" + pSearchFields.ReservationText.Trim() + "')";
                        }
                        else
                        {
                            filter += " AND (A.GroupName LIKE @GroupNameLike" +
                            " OR A.WebResNumber= @ReservationText" +
                            " OR A.Voucher LIKE @ReservationTextLike";
                        }

                        // Same split as Search uses, so each index here has its bound parameters.
                        string[] Words = getPersonWords(pSearchFields);
                        filter += " OR (";

                        for (int n = 0; n < Words.Length; n++)
                        {
                            // Each word adds a block of OR conditions. Names and email are prefix
                            // matches, ID and passport numbers are exact, and registrations are
                            // substring matches. The three phone checks repeat in every block with
                            // the same whole-text @PersonPhone. For "Ann Smith" the blocks use
                            // indices 0 and 1.
                            filter += ((n == 0 ? "" : " OR")) +
                            " C.Firstname LIKE @PersonWordStart" + n +
                            " OR C.Lastname LIKE @PersonWordStart" + n +
                            " OR C.EmailAddress LIKE @PersonEmailStart" + n +
                            " OR (C.IDno=@PersonWord" + n + " OR C.PassportNo=@PersonWord" + n + ")" +
                            " OR REPLACE(C.TelNumberWork, ' ', '') LIKE @PersonPhone" +
                            " OR REPLACE(C.TelNumberHome, ' ', '') LIKE @PersonPhone" +
                            " OR REPLACE(C.TelNumberCell, ' ', '') LIKE @PersonPhone" +
                            " OR C.CarRegistration1 LIKE @PersonWordLike" + n +
                            " OR C.CarRegistration2 LIKE @PersonWordLike" + n;
                        }
                        // Closes both the person group and the still-open reservation group from
                        // either branch above.
                        filter += "))";
                    }
                    else
                    {
                        // Without person text, each branch closes its own parenthesis.
                        if (Int32.TryParse(pSearchFields.ReservationText, out outInt))
                        {
                            filter += " AND (A.ReservationID=" + pSearchFields.ReservationText +
                            " OR I.InvoiceID=" + pSearchFields.ReservationText +
                            " OR A.Group_ReservationID=" + pSearchFields.ReservationText +
                            " OR A.WebResNumber= '" + pSearchFields.ReservationText.Trim() + "'" +
                            " OR A.Voucher LIKE '%" + pSearchFields.ReservationText.Trim() + "%'" +
                            " OR A.CRSFolio=" + pSearchFields.ReservationText +
                            " OR A.GroupName= '" + pSearchFields.ReservationText.Trim() + "')";
                        }
                        else
                        {
                            filter += " AND (A.GroupName LIKE @GroupNameLike" +
                                    " OR A.WebResNumber= @ReservationText" +
                                    " OR A.Voucher LIKE @ReservationTextLike)";
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(pSearchFields.PersonText))
                {
                    // Person text on its own gives the same per-word OR blocks inside a single AND
                    // group.
                    string[] Words = getPersonWords(pSearchFields);
                    filter += " AND (";

                    for (int n = 0; n < Words.Length; n++)
                    {
                        filter += ((n == 0 ? "" : " OR")) +
                        " C.Firstname LIKE @PersonWordStart" + n +
                        " OR C.Lastname LIKE @PersonWordStart" + n +
                        " OR C.EmailAddress LIKE @PersonEmailStart" + n +
                        " OR (C.IDno=@PersonWord" + n + " OR C.PassportNo=@PersonWord" + n + ")" +
                        " OR REPLACE(C.TelNumberWork, ' ', '') LIKE @PersonPhone" +
                        " OR REPLACE(C.TelNumberHome, ' ', '') LIKE @PersonPhone" +
                        " OR REPLACE(C.TelNumberCell, ' ', '') LIKE @PersonPhone" +
                        " OR C.CarRegistration1 LIKE @PersonWordLike" + n +
                        " OR C.CarRegistration2 LIKE @PersonWordLike" + n;
                    }
                    filter += ")";
                }

                //Search filter Deposit Due Amount field
                if (pSearchFields.DepositDueAmount > 0)
                    filter += " AND A.DepositAmount=" + pSearchFields.DepositDueAmount.ToString(CultureInfo.InvariantCulture);

               
                // Matches reservations with any transaction of exactly this amount. The invariant
                // culture keeps "." as the decimal separator, so 12.50 is written as 12.50
                // whatever the locale.
                if (pSearchFields.AmountText > 0)
                    filter += " AND A.ReservationID IN (SELECT ReservationID FROM SdTransactions WHERE Amount=" + pSearchFields.AmountText.ToString(CultureInfo.InvariantCulture) + ")";

                // Two dates give an overlap test: a stay matches when it departs after the
                // searched arrival and arrives before the searched departure. A search from the
                // 3rd to the 5th finds a stay from the 1st to the 4th, but not one from the 5th to
                // the 7th. A single date is an exact equality instead.
                if (pSearchFields.AddArrival && pSearchFields.AddDeparture)
                {
                    filter += " AND A.DateDepart>@DateArrival" +
                                " AND A.DateArrival<@DateDepart";

                    pSearchFields.AddArrival=pSearchFields.AddDeparture = true;
                }
                else if (pSearchFields.AddArrival)
                {
                    filter += " AND A.DateArrival=@DateArrival";

                    pSearchFields.AddArrival = true;
                }
                else if (pSearchFields.AddDeparture)
                {
                    filter += " AND A.DateDepart=@DateDepart";

                    pSearchFields.AddDeparture = true;
                }

                //Search filter Date Created field
                if (pSearchFields.AddCreated)
                {
                    // Pairs with the half-open window that Search binds from CreatedDate.
                    filter += " AND (A.DateCreated>=@DateCreated1";
                    filter += " AND A.DateCreated<@DateCreated2)";
                    pSearchFields.AddCreated = true;
                }

                //Search filter Product Type field
                if (pSearchFields.ProductID >= 0)
                    filter += " AND A.ProductID=" + pSearchFields.ProductID.ToString();

                // Search filter User name

                if (pSearchFields.UserID >= 0)
                    filter += " and a.userid=" + pSearchFields.UserID.ToString();

                //Search filter on Accommodation Account
                if (pSearchFields.AccountID > 0)
                    filter += " AND A.Other_AccountID=" + pSearchFields.AccountID.ToString();

                //Search filter Exclude Cancelled Bookings field
                if (pSearchFields.ExcludeCancelledBookings == true)
                    filter += " AND A.IsActive=" + DatabaseHandler.SQLBoolean(true);
                else
                    filter += " AND A.IsActive >=" + DatabaseHandler.SQLBoolean(false);

                // The venue condition is always present, so every search is limited to
                // GarletorCache.ActiveVenue.
                return " WHERE A.VenueID=" + GarletorCache.ActiveVenue.VenueID.ToString() + filter;
            }
            catch (Exception ex)
            {
                // Errors here are wrapped once, and Search wraps them again.
                throw new Exception("Could not load data", ex);
            }
        }
    }
}
