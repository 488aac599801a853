/*
 * Supports a guest self-check-in flow against the reservation database. Static methods find
 * reservations to check in, either by folio, room product name or web reference, or by arrival
 * date. An instance filled with one guest's form details is written back by Save. Save either
 * builds a new contact and attaches it to the reservation or updates the existing contact row;
 * then, depending on the pre-check-in and eGuest flags, it records additional texts, special
 * requirements and extra guests, and may move the reservation to in-house. A configured product
 * list is kept per flow in its own table, and products a guest selects are charged to the
 * reservation as income transactions priced from that configuration.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using System.Data.SqlTypes;
using System.Data.Odbc;
using System.Data.Sql;
using System.Data.SqlClient;
using SBase;
using LANREVO;
using System.Data;
using System.Linq;
using Base;
using System.Text;
using Newtonsoft.Json;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Instances carry one guest's check-in form. Save copies the properties into an SdlContact or
    /// into SQL parameters, so a new property has no effect until Save maps it.
    /// </summary>
    public class SdhReservationCheckIn
    {
        /// <summary>
        /// Venue-level wording shown during check-in; GetCheckInTexts fills it from
        /// SdlCache.ActiveVenue.
        /// </summary>
        public struct CheckInTextsStruct
        {
            public string IndemnityText;
            public string PersonalInfoAuthText;
            public string MarketingAuthText;
        }
        
        /// <summary>
        /// One configured or selected check-in product. SaveCheckInAppProducts persists Qty, Price
        /// and ChargeDaily. SelectedQty is the count that chargeProduct multiplies by, and a value
        /// of 0 or less is treated as 1.
        /// </summary>
        public struct CheckInAppProducts
        {
            public int ProductID;
            public string ProductName;
            public string ProductDescription;
            public int Qty;
            public int SelectedQty;
            /// <summary>
            /// A price of 0 or less makes chargeProduct fall back to the product's price at the
            /// venue's default rate.
            /// </summary>
            public decimal Price;
            /// <summary>
            /// When true, chargeProduct posts one transaction per night of the stay instead of a
            /// single transaction dated now.
            /// </summary>
            public bool ChargeDaily;
            public decimal Total;
        }
        
        /// <summary>
        /// Image ID for the contact. Only values above 0 are written, so 0 leaves the stored image
        /// unchanged on update and unset on a new contact.
        /// </summary>
        public int Photo { get; set; }
        public string PhotoString { get; set; }
        /// <summary>
        /// Chooses Save's path. A value of 1 builds and attaches a new contact; any other value
        /// updates that SdContacts row and becomes Save's return value.
        /// </summary>
        public int ContactID { get; set; }
        public string CarRegistration1 { get; set; }
        public string EmailAddress { get; set; }
        public string AddressPostalAddress { get; set; }
        public string AddressPostalCode { get; set; }
        public int ContactText1ID { get; set; }
        public int ContactText2ID { get; set; }
        public string TelNumberCell { get; set; }
        public string TelNumberHome { get; set; }
        public int CountryID { get; set; }
        public int TitleID { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }
        /// <summary>
        /// On update only one of IDNo and PassportNo is written: a non-empty PassportNo writes
        /// PassportNo, otherwise IDNo is written.
        /// </summary>
        public string IDNo { get; set; }
        public string PassportNo { get; set; }
        /// <summary>
        /// Save sets this from the outcome of its last database step and returns -1 when it ends
        /// false.
        /// </summary>
        public bool Saved { get; set; }
        public int ReservationID { get; set; }
        /// <summary>
        /// Only a value of 2 lets Save run the reservation status and referral update; any other
        /// value skips that update and counts as saved.
        /// </summary>
        public int ReservationStatusID { get; set; }
        /// <summary>
        /// Dates at or before SqlDateTime.MinValue, including default(DateTime), are treated as
        /// unknown: the update writes null, and a new contact gets no birthdate.
        /// </summary>
        public DateTime BirthDate { get; set; }
        /// <summary>
        /// A value of -1 or below leaves the reservation's referral untouched during Save.
        /// </summary>
        public int ReferalID { get; set; }
        /// <summary>
        /// Null is written as DBNull on update.
        /// </summary>
        public Boolean? ResidentialStatus { get; set; }

        /// <summary>
        /// getContactFlag packs this together with MarketingBySMS into the contact flag byte.
        /// </summary>
        public Boolean MarketingByEmail { get; set; }
        public Boolean MarketingBySMS { get; set; }

        /// <summary>
        /// Ten free-text answers. Save copies them into an AdditionalTexts value on both the
        /// new-contact and the update path.
        /// </summary>
        public string Additional1 { get; set; }
        public string Additional2 { get; set; }
        public string Additional3 { get; set; }
        public string Additional4 { get; set; }
        public string Additional5 { get; set; }
        public string Additional6 { get; set; }
        public string Additional7 { get; set; }
        public string Additional8 { get; set; }
        public string Additional9 { get; set; }
        public string Additional10 { get; set; }

        /// <summary>
        /// Read only on the eGuest path, where saveEGuestFields writes them to the contact's
        /// eGuestSpecialReq columns.
        /// </summary>
        public string SpecialReq1 { get; set; }
        public string SpecialReq2 { get; set; }
        public string SpecialReq3 { get; set; }
        public string SpecialReq4  { get; set; }
        public string SpecialReq5  { get; set; }
        public string SpecialReq6  { get; set; }
        public string SpecialReq7  { get; set; }
        public string SpecialReq8  { get; set; }
        public string SpecialReq9  { get; set; }
        public string SpecialReq10  { get; set; }
 
        /// <summary>
        /// Extra people named on an eGuest form. When the list is non-empty,
        /// addAdditionalGuestsToRes matches them against the reservation's contacts or adds them.
        /// </summary>
        public List<EGuestAdditionalGuest> AdditionalGuests { get; set; }

        /// <summary>
        /// IDNumber is routed by its shape: more than 9 characters with no letters goes to IDNo, 9
        /// or fewer goes to PassportNo, and anything else is not stored.
        /// </summary>
        public struct EGuestAdditionalGuest
        {
            public int TitleID;
            public string Name;
            public string Surname;
            public string Email;
            public string IDNumber;
        }
        /// <summary>
        /// Returns reservations whose folio or group folio, room product name or web reference
        /// matches the search text. Results are limited to active, non-no-show reservations with
        /// status at most 2, and to today's arrivals unless the venue ignores dates. Any failure is
        /// logged and rethrown wrapped.
        /// </summary>
        public static List<SdhReservation> Search(string pSearchString)
        {
            string strSqlCommand;
            List<SdhReservation> retVal = new List<SdhReservation>();
            List<int> resIDs = new List<int>();

            Int32 intSearch = -1;
            Structs.ReservationCheckInOutSearchStruct reservationSearchStruct = new Structs.ReservationCheckInOutSearchStruct();
            // Non-numeric text becomes folio -1. Example: "1234" searches folio 1234 and also
            // product name and web reference "1234"; "A12" searches folio -1 and text "A12".
            reservationSearchStruct.FolioNumber = Int32.TryParse(pSearchString, out intSearch) ? intSearch : -1;
            // Both text criteria get the same trimmed string. The folio parse above uses the
            // untrimmed text, which Int32.TryParse still accepts with surrounding spaces.
            reservationSearchStruct.RoomNumber = reservationSearchStruct.WebReference = pSearchString.ToString().Trim();
            try
            {
                //Search Reservations
                strSqlCommand = "SELECT  ReservationID FROM SdReservations";
                // The room criterion is the ProductID of the product whose Name equals the text.
                // ReservationID and Group_ReservationID are both compared to the parsed folio.
                strSqlCommand += " WHERE (ReservationID=@ReservationID OR Group_ReservationID=@ReservationID OR ProductID = (SELECT ProductID FROM SdlProducts WHERE Name=@ProductID) OR WebResNumber=@WebResNumber) AND IsActive=@IsActive AND NoShow=@NoShow AND ReservationStatusID <= @StatusInHouse";                
                // DATEADD over DATEDIFF from day 0 strips the time from GETDATE(), so only
                // reservations arriving on the server's current date pass this filter.
                if (!SdlCache.ActiveVenue.IgnoreDatesOnCheckInAppSearch)
                    strSqlCommand += " AND DateArrival = (DATEADD(day, DATEDIFF(day, 0, GETDATE()), 0))";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    db.AddParameter("@ReservationID", DbType.Int32, SBase.Utils.SQLSetIdParm(reservationSearchStruct.FolioNumber));
                    db.AddParameter("@ProductID", DbType.String, reservationSearchStruct.RoomNumber);
                    db.AddParameter("@WebResNumber", DbType.String, reservationSearchStruct.WebReference);
                    db.AddParameter("@IsActive", DbType.String, DatabaseHandler.SQLBoolean(true));
                    db.AddParameter("@NoShow", DbType.String, DatabaseHandler.SQLBoolean(false));
                    // @StatusInHouse is 2 and the comparison is <=, so status-2 reservations are
                    // included here. GetArrivals uses < with the same value.
                    db.AddParameter("@StatusInHouse", DbType.Int32, 2);

                    using (DbDataReader read = db.ExecuteReader())
                    {
                        while (read.Read())
                            resIDs.Add(read.GetInt32(0));

                    }
                
                }

                if (resIDs.Count > 0)
                {
                    SdhReservation res;

                    // Each ID is loaded into a full SdhReservation only after the reader and
                    // handler above have been disposed.
                    foreach (int iD in resIDs)
                    {
                        res = new SdhReservation(iD); 
                        retVal.Add(res);
                    }
                }

            }
            catch (Exception exc)
            {
                // The full exception text goes to the check-in log, and callers get one fixed
                // message with the original exception as inner.
                string info = "Error while Searching Reservations for Check In App ! \n" + exc;
                SBase.Utils.WriteLog(info, SBase.Utils.LogType.CheckInApp);
                throw new Exception("Error while Searching Reservations for Check In App !", exc);
            }


            return retVal;
        }

        /// <summary>
        /// Writes the guest's details and returns the contact ID used, or -1 when Saved ends false.
        /// That ID is the booker ID from AddContactToReservation for a new contact, or ContactID
        /// for an update. Exceptions are logged and rethrown wrapped, so no value is returned in
        /// that case.
        /// </summary>
        public int Save(bool pPreCheckIn = false,bool pIsEGuest=false)
        {
            string strSqlCommand = string.Empty;
            SdlContact contact = null;
            int bookerid = -1;

            try
            {
                // ContactID 1 takes the new-contact path. pPreCheckIn and pIsEGuest are not
                // consulted here, and the reservation status is not changed.
                if (ContactID == 1)
                {
                    contact = new SdlContact();
                    contact.CountryID = this.CountryID;
                    contact.TitleID = this.TitleID;
                    contact.Lastname = this.Lastname;
                    contact.Firstname = this.Firstname;
                    contact.CarRegistration1 = this.CarRegistration1;
                    contact.TelNumberCell = this.TelNumberCell;
                    contact.TelNumberHome = this.TelNumberHome;
                    contact.AddressPostalAddress = this.AddressPostalAddress;
                    contact.AddressPostalCode = this.AddressPostalCode;
                    contact.ContactText1ID = this.ContactText1ID;
                    contact.ContactText2ID = this.ContactText2ID;
                    contact.EmailAddress = this.EmailAddress;

					// A value of 0 or less leaves ImageID at the new contact's default.
					if (Photo > 0)
						contact.ImageID = Photo;

                    var date = getBirthDate(this.BirthDate);

                    if (date != System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                    {
                        contact.Birthdate = date;
                        contact.birthDateKnown = true;
                    }

                    contact.IDNo = this.IDNo;
                    contact.PassportNo = this.PassportNo;
                    // Email marketing adds 1 and SMS marketing adds 16; see getContactFlag.
                    contact.ContactFlag = this.getContactFlag();
                    contact.ResidentialStatus = this.ResidentialStatus;
                    contact.HaveAccount = true;
                    contact.GuestConsent = true;
                    var addTexts = new AdditionalTexts 
                    { 
                        Additional1 = Additional1,
                        Additional2 = Additional2,
                        Additional3 = Additional3,
                        Additional4 = Additional4,
                        Additional5 = Additional5,
                        Additional6 = Additional6,
                        Additional7 = Additional7,
                        Additional8 = Additional8,
                        Additional9 = Additional9,
                        Additional10 = Additional10,
                    };
                    
                    // Saved comes from the call's result and bookerid from its out parameter. Only
                    // a positive bookerid continues into the cleanup below.
                    this.Saved = SdhReservation.AddContactToReservation(this.ReservationID, contact,out bookerid,addTexts);

                    if (bookerid > 0)
                    {
                        // ContactID is still 1 on this path, so the cleanup targets the contact
                        // with ID 1 on this reservation. It runs only when none of that contact's
                        // transactions has been invoiced on a bill account.
                        if (!SdhTransaction.TranInvoicedOnBillAccount(ReservationID, -1, ContactID))
                        {
                            var res = new SdhReservation(this.ReservationID);

                            res.RemoveContact(ContactID);

                            // If the removed contact was the reservation's main contact, the first
                            // remaining contact with HaveAccount takes over. If no contact has an
                            // account, ContactID keeps its old value.
                            if (ContactID == res.ContactID)
                            {
                                foreach (var c in res.Contacts)
                                {
                                    if (c.HaveAccount)
                                    {
                                        res.ContactID = c.ContactID;
                                        break;
                                    }
                                }
                            }

                            // Transactions are cancelled and charges regenerated only after the
                            // reservation saves; a failed save skips both.
                            if (res.Save(SdlCache.ActiveVenue.InterfaceUserID))
                            {
                                if (SdhTransaction.CheckTransactionsExist(ReservationID, -1, ContactID))
                                    SdhTransaction.CancelContactTransactions(ReservationID, ContactID, SdlCache.ActiveVenue.InterfaceUserID);

                                // Regeneration runs only when the venue's automation setting for
                                // this reservation isn't None. A reservation with
                                // GroupReservationFolio of 0 or less is charged alone at its
                                // RateNameID; otherwise the whole group is charged from its charge
                                // master.
                                if (SdlCache.ActiveVenue.AutomateTransactions(res) != Enums.AutomateTransConsts.None)
                                {
                                    SdhTransactionGenerate generate = new SdhTransactionGenerate();

                                    if (res.GroupReservationFolio <= 0)
                                        generate.ChargeReservation(res, true, res.RateNameID, SdlCache.ActiveVenue.InterfaceUserID, true);
                                    else
                                        generate.ChargeGroupReservations(res.GroupReservationFolio, res.ChargeMaster, SdlCache.ActiveVenue.InterfaceUserID, res.DateArrival);
                                }
                            }
                        }
                    }


                }
                else
                {

                    // SdlCache.GetSharedTableName resolves the contact table name. Birthdate is
                    // always in the SET list and becomes null for an unknown date.
                    strSqlCommand = "UPDATE " + SdlCache.GetSharedTableName("SdContacts") +
                        " SET CountryID=@CountryID,TitleID=@TitleID,Lastname=@Lastname,Firstname=@Firstname,CarRegistration1=@CarRegistration1,TelNumberCell=@TelNumberCell,TelNumberHome=@TelNumberHome,AddressPostalAddress=@AddressPostalAddress,AddressPostalCode=@AddressPostalCode,ContactText1ID=@ContactText1ID,ContactText2ID=@ContactText2ID,EmailAddress=@EmailAddress,Birthdate=@Birthdate";

                    // Only one identity column is written. A non-empty PassportNo updates
                    // PassportNo and leaves IDNo as stored; otherwise IDNo is updated and
                    // PassportNo is kept.
                    if (string.IsNullOrEmpty(PassportNo))
                        strSqlCommand += ",IDNo=@IDNo";
                    else
                        strSqlCommand += ",PassportNo=@PassportNo";
                    // ImageID joins the SET list only for a positive Photo, so 0 keeps the stored
                    // image.
                    if (Photo > 0)
                        strSqlCommand += ",ImageID=@ImageID";

                    strSqlCommand += ",ContactFlag=@ContactFlag,ResidentialStatus=@ResidentialStatus,GuestConsent=@GuestConsent" +
                                     " WHERE ContactID=@ContactID";


                    using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        if (ContactID != 1)
                        {
                            db.CreateCommand(strSqlCommand);
                            db.AddParameter("@CountryID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.CountryID));
                            db.AddParameter("@TitleID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.TitleID));
                            db.AddParameter("@Lastname", DbType.String, Tables.SQLStringParm("SdContacts", "Lastname", this.Lastname, false));
                            db.AddParameter("@Firstname", DbType.String, Tables.SQLStringParm("SdContacts", "Firstname", this.Firstname, false));
                            db.AddParameter("@CarRegistration1", DbType.String, Tables.SQLStringParm("SdContacts", "CarRegistration1", this.CarRegistration1, true));
                            db.AddParameter("@TelNumberCell", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberCell", this.TelNumberCell, true));
                            db.AddParameter("@TelNumberHome", DbType.String, Tables.SQLStringParm("SdContacts", "TelNumberHome", this.TelNumberHome, true));
                            db.AddParameter("@AddressPostalAddress", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalAddress", this.AddressPostalAddress, true));
                            db.AddParameter("@AddressPostalCode", DbType.String, Tables.SQLStringParm("SdContacts", "AddressPostalCode", this.AddressPostalCode, true));
                            db.AddParameter("@ContactText1ID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactText1ID));
                            db.AddParameter("@ContactText2ID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactText2ID));

                            db.AddParameter("@EmailAddress", DbType.String, Tables.SQLStringParm("SdContacts", "EmailAddress", this.EmailAddress, true));
                            db.AddParameter("@ImageID", DbType.Int32, SBase.Utils.SQLSetIdParm(Photo));
                            db.AddParameter("@ContactID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ContactID));

                            var date = getBirthDate(this.BirthDate);

                            if (date == System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                                db.AddParameter("@Birthdate", DbType.DateTime, DBNull.Value);
                            else
                                db.AddParameter("@Birthdate", DbType.DateTime, date);

                            db.AddParameter("@IDNo", DbType.String, Tables.SQLStringParm("SdContacts", "IDNo", this.IDNo, true));
                            db.AddParameter("@PassportNo", DbType.String, Tables.SQLStringParm("SdContacts", "PassportNo", this.PassportNo, true));
                            db.AddParameter("@ContactFlag", DbType.Byte, getContactFlag());
                            // The cast to object gives the conditional one type for both DBNull
                            // and the nullable bool.
                            db.AddParameter("@ResidentialStatus", DbType.Boolean, this.ResidentialStatus == null ? (object)DBNull.Value : this.ResidentialStatus);
                            db.AddParameter("@GuestConsent", DbType.Boolean, DatabaseHandler.SQLBoolean(true));
                            // Saved is true only if at least one row matched ContactID. A missing
                            // contact makes Save return -1 and skips the steps below.
                            Saved = db.ExecuteNonQuery() > 0;
                            bookerid = ContactID;
                        }

                        if (Saved)
                        {

                            // Pre-check-in records a completion date for this contact and
                            // reservation before the other follow-up writes.
                            if (pPreCheckIn)
                                SdhReservation.UpdatePreCheckInCompletedDate(bookerid, ReservationID);

                            var addTexts = new AdditionalTexts
                            {
                                Additional1 = Additional1,
                                Additional2 = Additional2,
                                Additional3 = Additional3,
                                Additional4 = Additional4,
                                Additional5 = Additional5,
                                Additional6 = Additional6,
                                Additional7 = Additional7,
                                Additional8 = Additional8,
                                Additional9 = Additional9,
                                Additional10 = Additional10,
                            };

                            // Plain check-ins store the additional texts through SdhReservation.
                            // eGuest saves instead mark the eGuest document as received, then
                            // write texts, special requirements and extra guests through
                            // saveEGuestFields.
                            if (!pIsEGuest)
                                SdhReservation.UpdateAdditionalFields(bookerid, ReservationID, addTexts);
                            else if (pIsEGuest)
                            {
                                SdhHTMLDoc.UpdateEmailedHTMLDocFields(bookerid, ReservationID, Enums.HTMLDocType.SelfServiceEGuest, Enums.UpdateDocsFieldsEnums.EGuestReceive, SdlCache.ActiveVenue.InterfaceUserID, null);
                                saveEGuestFields(bookerid, ReservationID, addTexts);
                            }


                            // Only reservations at status 2 are updated here; any other status
                            // counts as saved without touching the reservation. A plain check-in
                            // enters whenever the status is 2.
                            if (this.ReservationStatusID == 2 && (this.ReferalID > -1 || !(pPreCheckIn || pIsEGuest)))
                            {
                                // A pre-check-in or eGuest save with ReferalID -1 has nothing to
                                // update here and counts as saved.
                                if (pPreCheckIn || pIsEGuest)
                                {
                                    // Pre-check-in and eGuest saves change only the referral,
                                    // never the status.
                                    strSqlCommand = "UPDATE SdReservations SET ReferalID=@ReferalID";
                                }
                                else
                                {
                                    // A plain check-in sets the status to InHouse and also sets
                                    // the referral when one was given. Example: with ReferalID -1
                                    // only the status changes.
                                    strSqlCommand = "UPDATE SdReservations SET ReservationStatusID=" + ((int)Enums.ReservationStatus.InHouse).ToString();
                                    if (this.ReferalID > -1)
                                        strSqlCommand += ",ReferalID=@ReferalID";
                                }
                                // The reservation ID is appended to the SQL text; @ReferalID is
                                // the only bound parameter.
                                strSqlCommand += " WHERE ReservationID=" + ReservationID.ToString();

                                db.CreateCommand(strSqlCommand);
                                db.AddParameter("@ReferalID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.ReferalID));
                                // Saved now reflects this update, so a missing reservation row
                                // makes Save return -1 even though the contact row was updated.
                                this.Saved = db.ExecuteNonQuery() > 0; 
                            }
                            else
                                this.Saved = true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string info = "Error checking in Reservations for Check In App! " + exc;
                SBase.Utils.WriteLog(info, SBase.Utils.LogType.CheckInApp);
                throw new Exception("Error while checking in !", exc);
            }

            // -1 is the failure signal to callers; success returns the contact ID.
            if (!Saved)
                return -1;

            return bookerid;
        }

        /// <summary>
        /// Loads one document of the SelfServiceEGuest or SelfService type and saves a PDF for each
        /// contact ID, reusing the same SdhHTMLDoc. An empty list saves nothing and still returns
        /// true.
        /// </summary>
        public static bool GenerateGuestDetailsDocument(int pReservationID, List<int> pContactIDS, bool pIsPreCheckIn, bool pIsEGuest)
        {
            var docType = pIsEGuest ? Enums.HTMLDocType.SelfServiceEGuest : Enums.HTMLDocType.SelfService;
            var doc = new SdhHTMLDoc(SdhHTMLDoc.GetHTMLDocID(docType));

            try
            {
                foreach (int contactID in pContactIDS)
                {
                    // Variables are set for this contact just before its PDF is saved, so each PDF
                    // carries that contact's values.
                    doc.AddVariables(-1, pReservationID, contactID, -1, -1, -1, docType);
                    SdhHTMLDoc.SaveToPDF(doc, contactID, -1, pReservationID, pIsPreCheckIn, pIsEGuest, true);
                }
            }
            catch (ApplicationException exc)
            {
                // Only ApplicationException is caught here. It is logged and rethrown as a plain
                // Exception carrying its message and its inner exception; other exceptions pass
                // through unlogged.
                SBase.Utils.WriteLog(exc, SBase.Utils.LogType.General);
                throw new Exception(exc.Message, exc.InnerException);
            }

            return true;
        }

        /// <summary>
        /// Builds the marketing flag byte: 1 for email plus 16 for SMS. Both give 17, SMS alone
        /// gives 16, neither gives 0.
        /// </summary>
        private byte getContactFlag()
        {
            byte contactFlag = 0;

            if (this.MarketingByEmail)
                contactFlag++;

            if (this.MarketingBySMS)
                contactFlag += 16;

            return contactFlag;
        }

        /// <summary>
        /// Clamps any date at or before SqlDateTime.MinValue (1 January 1753) to that value, so
        /// callers test for an unknown date with a single equality check. Example:
        /// default(DateTime), year 1, returns the clamp value.
        /// </summary>
        private DateTime getBirthDate(DateTime pDate)
        {
            if (pDate <= System.Data.SqlTypes.SqlDateTime.MinValue.Value)
                return System.Data.SqlTypes.SqlDateTime.MinValue.Value;

            return pDate;
        }

        /// <summary>
        /// Charges each listed product to the reservation after repricing it from the configured
        /// lists. Entries with ProductID or pResID of 0 or less are skipped. A failed charge is
        /// logged inside chargeProduct and does not change the result, so true means only that no
        /// exception escaped.
        /// </summary>
        public static bool SaveCheckInAppProductsToReservation(List<CheckInAppProducts> pCheckInAppProducts,int pResID)
        {
            bool saved = true;

            try
            {
                // Check-in products come first, then eGuest products. When both tables hold a
                // product, applyConfiguredPricing's fallback therefore picks the check-in entry.
                List<CheckInAppProducts> configuredProducts = GetCheckInAppProducts(false).Concat(GetCheckInAppProducts(true)).ToList();

                foreach (CheckInAppProducts prod in pCheckInAppProducts)
                {
                    if (prod.ProductID > 0 && pResID>0)
                    {
                        // contid -1 makes chargeProduct bill the reservation's main contact.
                        chargeProduct(new LANREVO.GuestOnlineAccount.ParametersStruct { lo = SdlCache.ActiveVenue.VenueID, resid = pResID, contid = -1 }, applyConfiguredPricing(configuredProducts, prod));
                    }
                }
            }
            catch (Exception exc)
            {
                saved = false;
                throw new Exception("Error saving Check in products to reservation", exc);
            }

            return saved;
        }

        /// <summary>
        /// Returns the product with Price and ChargeDaily taken from configuration. All other
        /// fields, including SelectedQty, stay as passed.
        /// </summary>
        private static CheckInAppProducts applyConfiguredPricing(List<CheckInAppProducts> pConfigured, CheckInAppProducts pProduct)
        {
            CheckInAppProducts result = pProduct;
            List<CheckInAppProducts> matches = pConfigured.Where(p => p.ProductID == pProduct.ProductID).ToList();

            // For an unconfigured product the price becomes 0, which chargeProduct then replaces
            // with the default-rate price; ChargeDaily stays as passed.
            if (matches.Count == 0)
            {
                result.Price = 0;
                return result;
            }

            // An exact match on price and ChargeDaily wins. FirstOrDefault on a struct yields a
            // default value with ProductID 0 when nothing matches, and the ProductID check detects
            // that. Example: a product passed at 8.00 non-daily, configured at 12.00 daily and
            // 10.00 non-daily, gets the first entry, 12.00 daily.
            CheckInAppProducts configured = matches.FirstOrDefault(p => p.Price == pProduct.Price && p.ChargeDaily == pProduct.ChargeDaily);
            if (configured.ProductID != pProduct.ProductID)
                configured = matches[0];

            result.Price = configured.Price;
            result.ChargeDaily = configured.ChargeDaily;
            return result;
        }

        /// <summary>
        /// Posts one or more income transactions for a product and notes each one in the
        /// reservation's remarks. Every exception is logged to the guest online account log and
        /// swallowed, so the caller's loop carries on.
        /// </summary>
        private static void chargeProduct(LANREVO.GuestOnlineAccount.ParametersStruct pParams, CheckInAppProducts pProduct)
        {
            try
            {
                int qty = 0;
                decimal amount = 0;

                SdhProduct prod = SdhProducts.GetProduct(pProduct.ProductID);

                // An unknown product ID ends the charge silently.
                if (prod == null)
                    return;

                SdhReservation res = new SdhReservation(pParams.resid);

                if (res == null)
                    return;

                // Example: SelectedQty 0 charges 1 unit; SelectedQty 2 at price 50 gives an Amount
                // of 100 per transaction.
                qty = pProduct.SelectedQty > 0 ? pProduct.SelectedQty : 1;
                amount = pProduct.Price > 0 ? pProduct.Price : SdhProduct.GetProductPrice(prod.ProductID, SdlCache.ActiveVenue.DefaultRateNameID);

                // A daily product posts one transaction per night, dated from arrival. Arrival on
                // the 10th and departure on the 13th gives 3 transactions, dated the 10th, 11th
                // and 12th. A same-day stay gives 0 and posts nothing.
                int loop = pProduct.ChargeDaily ? (res.DateDeparture - res.DateArrival).Days : 1;

                for (int i = 0; i < loop; i++)
                {
                    SdhTransaction tran = new SdhTransaction(Enums.TransactionTypes.Income);
                    tran.DateEffective = pProduct.ChargeDaily ? res.DateArrival.AddDays(i) : DateTime.Now;
                    tran.ReservationID = pParams.resid;
                    // A contid of 0 or less, such as -1 from the caller, falls back to the
                    // reservation's main contact from SdlCache.
                    tran.ContactID = pParams.contid > 0 ? pParams.contid : SdlCache.GetReservationMainContact(res).ContactID;
                    tran.ProductID = pProduct.ProductID;
                    tran.RateNameID = SdlCache.ActiveVenue.DefaultRateNameID;
                    tran.Comments = prod.Description;
                    // The quantity is narrowed to short. Values above 32767 wrap in C#'s default
                    // unchecked context.
                    tran.Quantity = (short)qty;
                    tran.POSTerminalID = SdlCache.GetTerminalInfo(Enums.ShAppTypes.RES).TerminalNo;
                    tran.PackageID = -1;
                    tran.AccountID = -1;
                    tran.Amount = amount * qty;

                    List<Structs.TaxInfo> taxes = null;

                    // The tax category falls back to the product type when the transaction has no
                    // positive CategoryID.
                    if (tran.ProductID > 0)
                        taxes = SdhTaxes.GetTaxInfos(tran.CategoryID > 0 ? tran.CategoryID : SdlCache.GetProductTypeID(tran.ProductID),res.ReservationID);

                    // Only the first tax entry is applied, and only when it is active; any later
                    // entries are ignored.
                    if (taxes != null)
                    {
                        //Tax1
                        if (taxes.Count > 0 && taxes[0].mIsActive)
                        {
                            tran.Tax1ID = taxes[0].mTaxID;
                            bool isLongStay = false;
                            string taxLabel = tran.TaxLabel;
                            // CalculateTax fills the label by ref and reports a long stay through
                            // its out parameter; both are copied onto the transaction.
                            tran.Tax1 = SdlCache.CalculateTax(out isLongStay, tran.Amount, taxes[0].mTaxID, tran.ProductID, tran.DateEffective, ref taxLabel, tran.Quantity,false,-1);
                            tran.TaxLabel = taxLabel;
                            tran.Tax1Perc = taxes[0].mPercentage;
                            tran.IsLongStay = isLongStay;
                        }

                    }

                    // Each successful transaction prepends a remark and saves the reservation, so
                    // a 3-night daily charge adds three remark lines and performs three saves.
                    if (SdhTransaction.SaveReservationTransaction(ref tran, SdlCache.ActiveVenue.InterfaceUserID))
                    {
                        res.Remarks = "Product Charged: " + prod.Description + "(No stock was deducted)" + Environment.NewLine + res.Remarks;
                        res.Save(SdlCache.ActiveVenue.InterfaceUserID);
                    }
                    else
                        SBase.Utils.WriteLog("Could Save Reservation Transaction to ReservationID:" + tran.ReservationID.ToString() + ", Tran:" + tran.Comments + " Amount:" + tran.Amount.ToString() + " Qty:" + tran.Quantity.ToString(), SBase.Utils.LogType.GuestOnlineAccount);
                }
            }
            catch (Exception exc)
            {
                SBase.Utils.WriteLog("Could Not Charge Product " + pProduct.ProductID.ToString() + " | " + exc, SBase.Utils.LogType.GuestOnlineAccount);
            }
        }

        //Products
        public static bool SaveCheckInAppProducts(List<CheckInAppProducts> pCheckInAppProducts,bool pIsEGuest)
        {
            // Replaces the whole configured list for one flow. Every row of SdEGuestProducts or
            // SdCheckInProducts is deleted, then each entry is inserted in list order. A null or
            // empty list leaves the table empty and returns true.
            string strSqlCommand = string.Empty;
            try
            {
                var tableName = pIsEGuest ? "SdEGuestProducts" : "SdCheckInProducts";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    strSqlCommand = "DELETE FROM " + tableName;
                    db.CreateCommand(strSqlCommand);
                    db.ExecuteNonQuery();
                    
                    if(pCheckInAppProducts == null || pCheckInAppProducts.Count <= 0)
                        return true;

                    for (int i = 0; i < pCheckInAppProducts.Count;i++)
                    {
                        // Values are rendered into the SQL text through the SBase.Utils and
                        // DatabaseHandler helpers. A null ProductName or ProductDescription throws
                        // at ToString, and the catch below wraps that exception.
                        strSqlCommand = "INSERT INTO "+ tableName +" (ProductID,ProductName,ProductDescription,Qty,PricePerUnit,ChargeDaily) SELECT " +
                             SBase.Utils.SQLSetIdStr(pCheckInAppProducts[i].ProductID) + "," +
                             SBase.Utils.SQLString(pCheckInAppProducts[i].ProductName.ToString(), false) + "," +
                             SBase.Utils.SQLString(pCheckInAppProducts[i].ProductDescription.ToString(), false) + "," +
                             SBase.Utils.SQLSetIdStr(pCheckInAppProducts[i].Qty) + "," +
                             SBase.Utils.SQLObjectGetDecimal(pCheckInAppProducts[i].Price) + "," +
                             DatabaseHandler.SQLBoolean(pCheckInAppProducts[i].ChargeDaily);

                        db.CreateCommand(strSqlCommand);
                        db.ExecuteNonQuery();
                    }

                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not save contacts", ex);
            }
            return true;
        }

        /// <summary>
        /// Reads the configured products for one flow; SelectedQty and Total stay 0. A failure is
        /// logged and rethrown wrapped.
        /// </summary>
        public static List<CheckInAppProducts> GetCheckInAppProducts(bool pIsEGuest)
        {
            string strSqlCommand;
            var retVal = new List<CheckInAppProducts>();

            try
            {
                strSqlCommand = "SELECT ProductID,ProductName,ProductDescription,QTY,PricePerUnit,ChargeDaily FROM "+ (pIsEGuest ? "SdEGuestProducts" : "SdCheckInProducts");
                
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);

                    using (DbDataReader read = db.ExecuteReader())
                    {
                        if (read != null && read.HasRows)
                            while (read.Read())
                            {
                                CheckInAppProducts prod = new CheckInAppProducts();
                                prod.ProductID = read.GetInt32(0);
                                prod.ProductName = read.GetString(1);
                                prod.ProductDescription = read.GetString(2);
                                prod.Qty = read.GetInt32(3);
                                prod.Price = read.GetDecimal(4);
                                // The columns are read with non-null getters, so a NULL in any of
                                // them throws and ends in the catch.
                                prod.ChargeDaily = read.GetBoolean(5);

                                retVal.Add(prod);
                            }
                    }
                }
            }
            catch (Exception exc)
            {
                string info = "Error while Loading Products for Check In App ! \n" + exc;
                SBase.Utils.WriteLog(info, SBase.Utils.LogType.CheckInApp);
                throw new Exception("Error while Loading Products for Check In App !", exc);
            }

            return retVal;
        }
        //Chech in fields
        public struct AdditionalTexts
        {
            /// <summary>
            /// Ten additional check-in texts, passed as one value between Save, SdhReservation and
            /// the eGuest writers.
            /// </summary>
            public string Additional1;
            public string Additional2;
            public string Additional3;
            public string Additional4;
            public string Additional5;
            public string Additional6;
            public string Additional7;
            public string Additional8;
            public string Additional9;
            public string Additional10;
        }
        /// <summary>
        /// Returns the ten additional texts stored for a contact on a reservation, with NULL
        /// columns turned into empty strings. When no row exists, every field stays null rather
        /// than empty.
        /// </summary>
        public static AdditionalTexts GetReservationsCheckInAdditionalFields(int pContactID, int pReservationID)
        {
            string strSqlCommand = "";
            AdditionalTexts additionalFields = new AdditionalTexts();

            try
            {
                strSqlCommand = "SELECT Additional1,Additional2 ,Additional3 ,Additional4 ,Additional5 ,Additional6 ,Additional7 ,Additional8 ,Additional9 ,Additional10"
                            + "  FROM SxReservationContacts WHERE ContactID = @ContactID AND ReservationID = @ReservationID";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    db.AddParameter("@ContactID", DbType.Int32, pContactID);
                    db.AddParameter("@ReservationID", DbType.Int32, pReservationID);

                    using (DbDataReader read = db.ExecuteReader())
                    {
                        if (read.Read())
                        {
                            additionalFields.Additional1 = db.SQLGetString(read, 0) == null ? "" : db.SQLGetString(read, 0);
                            additionalFields.Additional2 = db.SQLGetString(read, 1) == null ? "" : db.SQLGetString(read, 1);
                            additionalFields.Additional3 = db.SQLGetString(read, 2) == null ? "" : db.SQLGetString(read, 2);
                            additionalFields.Additional4 = db.SQLGetString(read, 3) == null ? "" : db.SQLGetString(read, 3);
                            additionalFields.Additional5 = db.SQLGetString(read, 4) == null ? "" : db.SQLGetString(read, 4);
                            additionalFields.Additional6 = db.SQLGetString(read, 5) == null ? "" : db.SQLGetString(read, 5);
                            additionalFields.Additional7 = db.SQLGetString(read, 6) == null ? "" : db.SQLGetString(read, 6);
                            additionalFields.Additional8 = db.SQLGetString(read, 7) == null ? "" : db.SQLGetString(read, 7);
                            additionalFields.Additional9 = db.SQLGetString(read, 8) == null ? "" : db.SQLGetString(read, 8);
                            additionalFields.Additional10 = db.SQLGetString(read, 9) == null ? "" : db.SQLGetString(read, 9);
                        }
                    }
                }

                return additionalFields;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load reservations", ex);
            }
        }

        /// <summary>
        /// Ten eGuest special-requirement texts, mirrored in the contact's eGuestSpecialReq1 to
        /// eGuestSpecialReq10 columns.
        /// </summary>
        public struct SpecialRequirements
        {
            public string SpecialReq1;
            public string SpecialReq2;
            public string SpecialReq3;
            public string SpecialReq4;
            public string SpecialReq5;
            public string SpecialReq6;
            public string SpecialReq7;
            public string SpecialReq8;
            public string SpecialReq9;
            public string SpecialReq10;
        }
        /// <summary>
        /// Reads a contact's ten eGuest special requirements exactly as SQLGetString returns them,
        /// without the null-to-empty step used for additional texts. A missing contact leaves every
        /// field null.
        /// </summary>
        public static SpecialRequirements GetContactEGuestSpecialReqFields(int pContactID)
        {
            string strSqlCommand = "";
            SpecialRequirements specialRequirements = new SpecialRequirements();

            try
            {
                strSqlCommand = "SELECT  eGuestSpecialReq1, eGuestSpecialReq2, eGuestSpecialReq3, eGuestSpecialReq4, eGuestSpecialReq5, eGuestSpecialReq6, eGuestSpecialReq7, eGuestSpecialReq8, eGuestSpecialReq9, eGuestSpecialReq10"
                            + " FROM SdContacts WHERE ContactID = @ContactID";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    db.AddParameter("@ContactID", DbType.Int32, pContactID);

                    using (DbDataReader read = db.ExecuteReader())
                    {
                        if (read.Read())
                        {
                            specialRequirements.SpecialReq1 = db.SQLGetString(read, 0);
                            specialRequirements.SpecialReq2 = db.SQLGetString(read, 1);
                            specialRequirements.SpecialReq3 = db.SQLGetString(read, 2);
                            specialRequirements.SpecialReq4 = db.SQLGetString(read, 3);
                            specialRequirements.SpecialReq5 = db.SQLGetString(read, 4);
                            specialRequirements.SpecialReq6 = db.SQLGetString(read, 5);
                            specialRequirements.SpecialReq7 = db.SQLGetString(read, 6);
                            specialRequirements.SpecialReq8 = db.SQLGetString(read, 7);
                            specialRequirements.SpecialReq9 = db.SQLGetString(read, 8);
                            specialRequirements.SpecialReq10 = db.SQLGetString(read, 9);
                        }
                    }
                }

                return specialRequirements;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Contacts eGuest Special Requirements", ex);
            }
        }
        
        /// <summary>
        /// Performs the eGuest writes in order: additional texts into the reservation remarks,
        /// special requirements onto the contact, then extra guests. The first two steps wrap and
        /// throw any failure, which stops the later steps and surfaces through Save's catch.
        /// </summary>
        private void saveEGuestFields(int pContactID,int pReservationID,AdditionalTexts pAdditionalText)
        {
            var specialReq = new SpecialRequirements
            {
                SpecialReq1 = SpecialReq1,
                SpecialReq2 = SpecialReq2,
                SpecialReq3 = SpecialReq3,
                SpecialReq4 = SpecialReq4,
                SpecialReq5 = SpecialReq5,
                SpecialReq6 = SpecialReq6,
                SpecialReq7 = SpecialReq7,
                SpecialReq8 = SpecialReq8,
                SpecialReq9 = SpecialReq9,
                SpecialReq10 = SpecialReq10,
            };

            saveAdditionalFieldsToRes(pReservationID, pAdditionalText);
            updateContactEGuestSpecialReqFields(pContactID, specialReq);

            if (AdditionalGuests != null && AdditionalGuests.Count > 0)
                addAdditionalGuestsToRes(AdditionalGuests);
        }

        /// <summary>
        /// Prepends the non-empty additional texts to the reservation's Remarks under an eGuest
        /// header, one per line. Example: Additional1 "Late arrival" and Additional3 "Cot" give the
        /// header, "Late arrival", "Cot", a blank line, then CRLF and the old remarks. If every
        /// text is empty or whitespace, the reservation is left alone.
        /// </summary>
        private void saveAdditionalFieldsToRes(int pReservationID, AdditionalTexts pAdditionalText)
        {
            try
            {
                string remarks =  (!string.IsNullOrEmpty(pAdditionalText.Additional1) ? pAdditionalText.Additional1 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional2) ? pAdditionalText.Additional2 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional3) ? pAdditionalText.Additional3 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional4) ? pAdditionalText.Additional4 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional5) ? pAdditionalText.Additional5 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional6) ? pAdditionalText.Additional6 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional7) ? pAdditionalText.Additional7 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional8) ? pAdditionalText.Additional8 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional9) ? pAdditionalText.Additional9 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pAdditionalText.Additional10) ? pAdditionalText.Additional10 + Environment.NewLine : "");

                if (string.IsNullOrEmpty(remarks.Trim()))
                    return;

                remarks = "eGuest Remarks: " + Environment.NewLine + remarks + Environment.NewLine;
                
                // ISNULL keeps the concatenation from turning NULL when the reservation has no
                // remarks yet.
                string strSqlCommand = "UPDATE SdReservations SET Remarks=" + SBase.Utils.SQLString(remarks, true) + " + CHAR(13)+CHAR(10) + ISNULL(Remarks,'') WHERE ReservationID=@ReservationID";

                using (var db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    db.AddParameter("@ReservationID", DbType.Int32, pReservationID);
                    db.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Could not add additional fields to res", ex);
            }
        }

        /// <summary>
        /// Overwrites all ten eGuestSpecialReq columns and prepends a summary to the contact's
        /// Comment. When every requirement is empty or whitespace, it returns before the update, so
        /// previously stored requirements stay as they were.
        /// </summary>
        private static void updateContactEGuestSpecialReqFields(int pContactID, SpecialRequirements pSpecialReq)
        {
            string strSqlCommand;
            string specialReqComment = string.Empty;
            
            try
            {
                string specialRequirements =  (!string.IsNullOrEmpty(pSpecialReq.SpecialReq1) ? pSpecialReq.SpecialReq1 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq2) ? pSpecialReq.SpecialReq2 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq3) ? pSpecialReq.SpecialReq3 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq4) ? pSpecialReq.SpecialReq4 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq5) ? pSpecialReq.SpecialReq5 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq6) ? pSpecialReq.SpecialReq6 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq7) ? pSpecialReq.SpecialReq7 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq8) ? pSpecialReq.SpecialReq8 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq9) ? pSpecialReq.SpecialReq9 + Environment.NewLine : "")
                                + (!string.IsNullOrEmpty(pSpecialReq.SpecialReq10) ? pSpecialReq.SpecialReq10 + Environment.NewLine : "");

                if (string.IsNullOrEmpty(specialRequirements.Trim()))
                    return;

                specialReqComment = "eGuest Special Requirements: " + Environment.NewLine + specialRequirements + Environment.NewLine;

                strSqlCommand = "UPDATE SdContacts"
                        + " SET eGuestSpecialReq1=@SpecialReq1,eGuestSpecialReq2=@SpecialReq2,eGuestSpecialReq3=@SpecialReq3,"
                        + "eGuestSpecialReq4=@SpecialReq4,eGuestSpecialReq5=@SpecialReq5,eGuestSpecialReq6=@SpecialReq6,eGuestSpecialReq7=@SpecialReq7,"
                        + "eGuestSpecialReq8=@SpecialReq8,eGuestSpecialReq9=@SpecialReq9,eGuestSpecialReq10=@SpecialReq10,Comment=" + SBase.Utils.SQLString(specialReqComment, true) + " + CHAR(13)+CHAR(10) + ISNULL(Comment,'') WHERE ContactID=@ContactID";

                // Nulls are sent as empty strings. @SpecialReq1 to @SpecialReq10 are bound in
                // array order to match the SET list.
                string[] specialReqValues = { pSpecialReq.SpecialReq1, pSpecialReq.SpecialReq2, pSpecialReq.SpecialReq3, pSpecialReq.SpecialReq4, pSpecialReq.SpecialReq5,
                                              pSpecialReq.SpecialReq6, pSpecialReq.SpecialReq7, pSpecialReq.SpecialReq8, pSpecialReq.SpecialReq9, pSpecialReq.SpecialReq10 };

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    for (int i = 0; i < specialReqValues.Length; i++)
                        db.AddParameter("@SpecialReq" + (i + 1).ToString(), DbType.String, specialReqValues[i] ?? "");
                    db.AddParameter("@ContactID", DbType.Int32, pContactID);
                    db.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not add special requirement fields", ex);
            }
        }

        /// <summary>
        /// Matches each named extra guest to a contact already on the reservation or creates a new
        /// one, then saves it and logs the activity. Guests missing a first name or surname are
        /// skipped. The reservation object collects new contacts through AddContact and is saved
        /// once after the loop.
        /// </summary>
        private void addAdditionalGuestsToRes(List<EGuestAdditionalGuest> pAdditionalGuests)
        {
            if (AdditionalGuests == null || AdditionalGuests.Count <= 0)
                return;

            SdlVenueInfo venue = SdlCache.ActiveVenue;
            SdhReservation res = new SdhReservation(ReservationID);

            foreach (EGuestAdditionalGuest guest in pAdditionalGuests)
            {
                if (string.IsNullOrEmpty(guest.Name) || string.IsNullOrEmpty(guest.Surname))
                    continue;

                bool contactUpdated = false;
                SdlContact contact = new SdlContact(-1);

                foreach (SdlContact c in res.Contacts)
                {
                    // Matching ignores case but compares the guest's names untrimmed, while a new
                    // contact stores trimmed names. A guest whose names differ only in case
                    // matches; one with a leading space does not, and becomes a new contact.
                    if (string.Equals(c.Firstname, guest.Name, StringComparison.OrdinalIgnoreCase)
                            && string.Equals(c.Lastname, guest.Surname, StringComparison.OrdinalIgnoreCase))
                    {
                        contact = c;
                        contactUpdated = true;
                        break;
                    }
                }

                // A new extra guest gets HaveAccount false, unlike the contact built on Save's
                // new-contact path.
                if (!contactUpdated)
                {
                    contact.HaveAccount = false;
                    contact.Firstname = guest.Name.Trim();
                    contact.Lastname = guest.Surname.Trim();
                }

                // The title is reset to the venue default even for a matched contact. It is
                // replaced only when guest.TitleID equals an active title's ID.
                contact.TitleID = venue.DefaultTitleID;

                if (SdlCache.LuLookupTitlesActive.list.Count > 0)
                {
                    foreach (SdlLookupElement title in SdlCache.LuLookupTitlesActive.list)
                    {
                        if (title.ID == Convert.ToInt32(guest.TitleID))
                        {
                            contact.TitleID = title.ID;
                            break;
                        }
                    }
                }

                // Email is trimmed when given; otherwise the contact's address is left as it was.
                if (guest.Email != null)
                    contact.EmailAddress = guest.Email.Trim();

                if (!string.IsNullOrEmpty(guest.IDNumber))
                {
                    // An ID over 9 characters with no letters goes to IDNo; 9 characters or fewer
                    // go to PassportNo; a longer value containing a letter sets neither. Example:
                    // "1234567890123" sets IDNo, "X1234567" sets PassportNo, "AB123456789" sets
                    // nothing.
                    if ((guest.IDNumber.Length > 9) && (!guest.IDNumber.Any(x => Char.IsLetter(x))))
                        contact.IDNo = guest.IDNumber;

                    if (guest.IDNumber.Length <= 9)
                        contact.PassportNo = guest.IDNumber;
                }

                // Only a saved new contact is added to the reservation. A failed save is logged
                // and the loop continues with the next guest.
                if(contact.Save(venue.InterfaceUserID))
                {
                    if (!contactUpdated)
                    {
                        res.AddContact(contact.ContactID);
                        SdlActivityLog.AddActivity("Guest was added from eGuest form. Guest Name: \"" + contact.Firstname + " " + contact.Lastname + "\".", Enums.ActivityCategory.Contact, res.ReservationID, venue.InterfaceUserID);
                    }
                    else
                        SdlActivityLog.AddActivity("Guest was updated from eGuest form. Guest Name: \"" + contact.Firstname + " " + contact.Lastname + "\".", Enums.ActivityCategory.Contact, res.ReservationID, venue.InterfaceUserID);
                }
                else
                    SBase.Utils.WriteLog("eGuest - Could not Save Additional Guest, Guest Name: \"" + contact.Firstname + " " + contact.Lastname + "\" for ResrvationID=" + res.ReservationID.ToString(), SBase.Utils.LogType.EGuest);
            }

            // The single save after the loop persists the reservation; a failure is logged, not
            // thrown.
            if (!res.Save(venue.InterfaceUserID))
                SBase.Utils.WriteLog("Could not Save Guest Registration Form, ResrvationID=" + res.ReservationID.ToString(), SBase.Utils.LogType.EGuest);
        }
        /// <summary>
        /// Loads active, non-no-show reservations arriving on pDate with status below 2, so
        /// status-2 reservations appear in Search but not here. DateArrival is compared by
        /// equality, so a pDate with a time part only finds rows stored with that same time.
        /// </summary>
        public static List<SdhReservation> GetArrivals(DateTime pDate)
        {
            string strSqlCommand = "";
            List<SdhReservation> list = new List<SdhReservation>();

            try
            {
                strSqlCommand = "SELECT  ReservationID FROM SdReservations WHERE DateArrival=@Date AND IsActive=@IsActive AND NoShow=@NoShow AND ReservationStatusID < @StatusInHouse";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(strSqlCommand);
                    db.AddParameter("@Date", DbType.DateTime, pDate);
                    db.AddParameter("@IsActive", DbType.String, DatabaseHandler.SQLBoolean(true));
                    db.AddParameter("@NoShow", DbType.String, DatabaseHandler.SQLBoolean(false));
                    db.AddParameter("@StatusInHouse", DbType.Int32, 2);

                    using (DbDataReader read = db.ExecuteReader())
                    {
                        if (read != null && read.HasRows)
                            while (read.Read())
                                list.Add(new SdhReservation(read.GetInt32(0)));

                    }
                }

            }
            catch (Exception exc)
            {
                string info = "Error while Loading Arrival Reservations for Check In App ! \n" + exc;
                SBase.Utils.WriteLog(info, SBase.Utils.LogType.CheckInApp);
                throw new Exception("Error while Loading Arrival Reservations for Check In App !", exc);
            }

            return list;
        }

        /// <summary>
        /// Carries the same three venue texts as GetCheckInTexts, serialised as a JSON object keyed
        /// by the struct's field names.
        /// </summary>
        public static string GetCheckInTextsJSON()
        {
            return JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "IndemnityText", SdlCache.ActiveVenue.IndemnityText}, 
                { "PersonalInfoAuthText",  SdlCache.ActiveVenue.PersonalInfoAuthText},
                { "MarketingAuthText", SdlCache.ActiveVenue.MarketingAuthText}
            });
        }
        
        /// <summary>
        /// Reads the texts from the cached active venue on every call.
        /// </summary>
        public static CheckInTextsStruct GetCheckInTexts()
        {
            return new CheckInTextsStruct 
            { 
                IndemnityText = SdlCache.ActiveVenue.IndemnityText,
                PersonalInfoAuthText = SdlCache.ActiveVenue.PersonalInfoAuthText,
                MarketingAuthText = SdlCache.ActiveVenue.MarketingAuthText
            };
        }
    }
}
