/*
 * Decides, from billing, invoice and group data in the reservation tables, whether a reservation
 * or group may be checked out or cancelled, or has been invoiced. It also defines the value types
 * and enums that the reservation class exchanges with callers. Most query methods open their own
 * connection from SdlDB.newConnection and read a single result or a row set. The methods with a
 * try block log failures and then either rethrow a wrapped exception or return false.
 * AccountInvoiced calls MasterPays first to choose whose invoices to inspect. The bundling methods
 * merge availability entries or per-day free-room counts into date ranges per product type.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Data;
using System.Collections;
using System.Collections.Generic;

namespace LANREVO {
    public partial class SdlReservation {

        /// <summary>
        /// Builds one BillingAccountDetails per contact and per booked-by account of the
        /// reservation, or of every active reservation in its group, and turns their balances and
        /// invoicing state into a StatusChangeAllowed verdict. For a single reservation the reasons
        /// are appended to pMsg. For a group, the IDs of reservations that still hold money or
        /// uninvoiced charges are returned in pActiveOutFolios. Database errors are logged and
        /// rethrown wrapped.
        /// </summary>
        private static StatusChangeAllowed allowCheckOut(int pResID, bool pEntireGroup, ref string pMsg, out List<int> pActiveOutFolios) {
            StatusChangeAllowed ret = StatusChangeAllowed.None;
            // Assigned before anything can fail, so the out parameter is an empty list on every
            // return path, including the single-reservation and no-accounts cases.
            pActiveOutFolios = new List<int>();
            string sql;
            SqlConnection myCon = SdlDB.newConnection();
            SqlDataReader dr;
            BillingAccountDetails bAcc;
            ArrayList bAccDetails = new ArrayList();
            string balanceMsg = "";
            string invoiceMsg = "";
            string chgMsg = "";
            int tmpResID = -1;
            // Starts at -1 so the first row always counts as a new reservation and gets its
            // booked-by entry.
            int lastRes_ID = -1;
            try {
                // Selects columns by position: 0 contact name, 1 booked-by name, 2 non-account
                // transaction sum, 3 on-account sum, 4 and 5 counts of product, expense or
                // non-payment transactions not on any uncancelled invoice, and 6 the reservation
                // ID. The text from getStr is followed directly by AND conditions, so it must end
                // inside an open WHERE clause. Column 2 has no alias and is read only by index.
                sql = "SELECT " +
                "(SELECT ISNULL(tmp.FirstName, '') + ' ' + ISNULL(tmp.LastName, '') FROM SdContacts AS tmp WITH (NOLOCK) WHERE tmp.Row_ContactID=R.CRSContactID) AS ContactName," +
                "BookedByName," +
                "((ISNULL((" + getStr("SUM(T.Amount)") + " AND T.OnAccount=" + SdlDB.SQLBoolean(false) + "),0))),((ISNULL((" + getStr("SUM(T.Amount)") + " AND T.OnAccount=" + SdlDB.SQLBoolean(true) + "),0))) AS BookedByAmount," +
                "(" + getStr("COUNT(*)") + " AND ((T.ProductID IS NOT NULL AND T.ProductID > 0) OR ExpenseTypeID IS NOT NULL OR PaymentTypeID IS NULL) AND T.OnAccount=" + SdlDB.SQLBoolean(false) + " AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X WITH (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))) AS ContactIsInvoiced," +
                "(" + getStr("COUNT(*)") + " AND ((T.ProductID IS NOT NULL AND T.ProductID > 0) OR ExpenseTypeID IS NOT NULL OR PaymentTypeID IS NULL) AND T.OnAccount=" + SdlDB.SQLBoolean(true) + " AND T.TransactionID NOT IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X WITH (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))) AS BookedByIsInvoiced," +
                "R.Row_ReservationID " +
                "FROM SdReservations R WITH (NOLOCK) " +
                " WHERE ";
                // In group mode the reservation passed in may be the group master, whose own row
                // also matches, and only active reservations are included. The single mode does
                // not filter on IsActive.
                if (pEntireGroup) {
                    sql += " R.Row_ReservationID IN (SELECT Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE ((CRS_GroupReservationID IS NOT NULL AND CRS_GroupReservationID=@ResID) OR Row_ReservationID=@ResID) AND IsActive=" + SdlDB.SQLBoolean(true) + ")";
                } else {
                    sql += " R.Row_ReservationID=@ResID";
                }

                myCon.Open();
                SqlCommand myCom = new SqlCommand(sql, myCon);
                myCom.Parameters.Add("@ResID", SqlDbType.Int).Value = pResID;
                // A CommandTimeout of 0 lets the command run without a time limit, because this
                // query carries several nested subqueries per row.
                myCom.CommandTimeout = 0;
                dr = myCom.ExecuteReader();
                // Each row yields a contact entry unconditionally. A booked-by entry is added only
                // the first time a reservation ID is seen, and only if its name is not blank.
                while (dr.Read()) {
                    tmpResID = SdlDB.SQLGetId(dr, 6);
                    bAcc = new BillingAccountDetails();
                    bAcc.Name = SdlDB.SQLGetString(dr, 0);
                    bAcc.Balance = SdlDB.SQLGetDecimal(dr, 2);
                    // A count of zero for column 4 means every chargeable contact transaction sits
                    // on an uncancelled invoice.
                    bAcc.IsAllInvoiced = SdlDB.SQLGetId(dr, 4) <= 0;
                    bAcc.Row_ReservationID = tmpResID;
                    bAccDetails.Add(bAcc);
                    if (lastRes_ID != tmpResID) {
                        lastRes_ID = tmpResID;
                        bAcc = new BillingAccountDetails();
                        bAcc.Row_ReservationID = lastRes_ID;
                        bAcc.Name = SdlDB.SQLGetString(dr, 1).Trim();
                        bAcc.Balance = SdlDB.SQLGetDecimal(dr, 3);
                        bAcc.IsAllInvoiced = SdlDB.SQLGetId(dr, 5) <= 0;
                        // Contains on an ArrayList of structs compares every field by value, so an
                        // identical booked-by entry already present is not added twice.
                        if (!string.IsNullOrEmpty(bAcc.Name) && !bAccDetails.Contains(bAcc)) {
                            bAccDetails.Add(bAcc);
                        }
                    }
                }
                dr.Close();
                myCon.Close();

                // An empty list means the query returned no rows. That ends in None with the
                // message below, and pMsg is replaced rather than appended to.
                if (bAccDetails.Count > 0) {
                    // The checks are ordered by priority: a negative balance wins over a positive
                    // one, which wins over uninvoiced transactions. For example, one account at
                    // -50 and another at +20 produce only the outstanding-amount message. Any of
                    // the three cases yields ActiveOut, while none of them yields Allowed.
                    if (!pEntireGroup) {
                        foreach (BillingAccountDetails bDetail in bAccDetails) {
                            if (bDetail.Balance < 0) {
                                balanceMsg += bDetail.Name + "\n";
                            }
                            if (!bDetail.IsAllInvoiced) {
                                chgMsg += bDetail.Name + "\n";
                            }
                            if (bDetail.Balance > 0) {
                                invoiceMsg += bDetail.Name + "\n";
                            }
                        }
                        if (!string.IsNullOrEmpty(balanceMsg)) {
                            // pMsg is appended to with +=, so text the caller already put in it
                            // stays in front of this prompt.
                            pMsg += "The following accounts have an amount outstanding:\n\n";
                            pMsg += balanceMsg;
                            pMsg += "\nChange Status to Active Out ?";
                            ret = StatusChangeAllowed.ActiveOut;
                        } else if (!string.IsNullOrEmpty(invoiceMsg)) {
                            pMsg += "The following accounts have a credit amount outstanding:\n\n";
                            pMsg += invoiceMsg;
                            pMsg += "\nChange Status to Active Out ?";
                            ret = StatusChangeAllowed.ActiveOut;
                        } else if (!string.IsNullOrEmpty(chgMsg)) {
                            pMsg += "The following accounts have transactions that are not on an invoice:\n\n";
                            pMsg += chgMsg;
                            pMsg += "\nChange Status to Active Out ?";
                            ret = StatusChangeAllowed.ActiveOut;
                        } else {
                            ret = StatusChangeAllowed.Allowed;
                        }
                    } else {
                        // An entry counts against its reservation if its balance is non-zero in
                        // either direction or it has uninvoiced transactions. Each reservation ID
                        // is listed once, however many of its accounts match.
                        foreach (BillingAccountDetails bDetail in bAccDetails) {
                            if (bDetail.Balance != 0 || !bDetail.IsAllInvoiced) {
                                if (!pActiveOutFolios.Contains(bDetail.Row_ReservationID)) {
                                    pActiveOutFolios.Add(bDetail.Row_ReservationID);
                                }
                            }
                        }
                        // No message is built in group mode. The caller learns which folios block
                        // checkout only through pActiveOutFolios.
                        if (pActiveOutFolios.Count > 0) {
                            ret = StatusChangeAllowed.GroupActiveOut;
                        } else {
                            ret = StatusChangeAllowed.Allowed;
                        }
                    }
                } else {
                    pMsg = "No billing accounts were found for this reservation";
                    ret = StatusChangeAllowed.None;
                }

            } catch (Exception ex) {
                // The connection is closed before logging so it is not held while the exception
                // travels up. The original exception is kept as the inner exception.
                myCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not retrieve billing account details", ex);
            }
            return ret;
        }

        /// <summary>
        /// Checks only the reservation itself, not its group members.
        /// </summary>
        public static bool AllowCancel(int pRow_ResID) {
            return AllowCancel(pRow_ResID, false);
        }

        /// <summary>
        /// Returns true when nothing is invoiced. That means no uncancelled invoice belongs to the
        /// reservation, and none of its uncancelled transactions sits on an uncancelled invoice. In
        /// group mode, the transactions of active reservations whose group ID is pRow_ResID must
        /// also be free of uncancelled invoices.
        /// </summary>
        public static bool AllowCancel(int pRow_ResID, bool pEntireGroup) {
            bool ret = false;
            SqlConnection myCon = SdlDB.newConnection();
            try {
                SqlDataReader dr;
                // The nested CASE expressions stop at the first invoiced finding and yield 1,
                // otherwise 0. A transaction counts for the reservation when either its current or
                // its original reservation is @ResID.
                string sql =
                "DECLARE @invoiced AS bit; SET @invoiced = ( SELECT " +
                "CASE WHEN ((ISNULL((SELECT TOP 1 I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.Row_ReservationID = @ResID AND I.Cancel_UserID IS NULL), -1)) > 0 ) THEN 1 ELSE " +
                "CASE WHEN ((ISNULL((SELECT TOP 1 T.TransactionID FROM SdTransactions AS T WITH (NOLOCK) WHERE T.Cancel_TransactionID IS NULL AND (T.Row_ReservationID = @ResID OR T.Original_Row_ReservationID = @ResID) AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X WITH (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))), -1)) > 0 ) THEN 1 ELSE";
                // The group branch adds a third CASE, so it closes with three END keywords. The
                // single branch supplies the final 0 and closes two.
                if (pEntireGroup) {
                    sql += " CASE WHEN ((ISNULL((SELECT TOP 1 T.TransactionID FROM SdTransactions AS T WITH (NOLOCK) WHERE T.Cancel_TransactionID IS NULL AND (T.Row_ReservationID IN (SELECT res.Row_ReservationID FROM SdReservations AS res WITH (NOLOCK) WHERE res.IsActive = " + SdlDB.SQLBoolean(true) + " AND res.CRS_GroupReservationID = @ResID)) AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X WITH (NOLOCK) WHERE X.VenueID=T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.VenueID=T.VenueID AND I.Cancel_UserID IS NULL))), -1)) > 0 ) THEN 1 ELSE 0 END END END ) SELECT @invoiced";
                } else {
                    sql += " 0 END END ) SELECT @invoiced";
                }
                myCon.Open();
                SqlCommand myCom = new SqlCommand(sql, myCon);
                myCom.Parameters.Add("@ResID", SqlDbType.Int).Value = pRow_ResID;
                dr = myCom.ExecuteReader();
                if (dr.Read()) {
                    ret = dr.GetBoolean(0);
                }
                dr.Close();
                myCon.Close();
            } catch (Exception ex) {
                myCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get invoice details", ex);
            }
            // The query yields "is invoiced", so the result is inverted. If no row were read, ret
            // stays false and cancelling is allowed.
            return !ret;
        }

        /// <summary>
        /// True when at least one uncancelled accommodation-type transaction of the master room, or
        /// of the reservations in the group, appears on an uncancelled invoice. Accommodation-type
        /// means flagged as accommodation, of expense type 2, or a non-accommodation transaction
        /// with a positive RateNameID.
        /// </summary>
        public static bool AccommInvoiced(int pCRS_GroupID, bool pMasterRoomOnly) {
            string sql = " WHERE Cancel_TransactionID IS NULL AND (IsAccommodation=" + SdlDB.SQLBoolean(true) + " OR ExpenseTypeID=" + 2 + " OR (IsAccommodation=" + SdlDB.SQLBoolean(false) + " AND (ISNULL(RateNameID, -1) > 0)))";
            if (pMasterRoomOnly) {
                // The group ID is an int, so concatenating it into the SQL inserts only digits.
                // Master-only mode matches the current or the original reservation of each
                // transaction.
                sql += " AND (T.Row_ReservationID = " + pCRS_GroupID + " OR T.Original_Row_ReservationID = " + pCRS_GroupID + ")";
            } else {
                // Group mode checks member reservations by current or original reservation. It
                // does not filter on IsActive, unlike the other group checks in this class.
                sql += " AND (T.Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID + ") OR T.Original_Row_ReservationID IN (SELECT SdReservations.Row_ReservationID FROM SdReservations WITH (NOLOCK) WHERE SdReservations.CRS_GroupReservationID=" + pCRS_GroupID + "))";
            }
            sql += " AND T.TransactionID IN (SELECT X.TransactionID FROM SxInvoiceTransaction AS X WITH (NOLOCK) WHERE X.VenueID = T.VenueID AND X.InvoiceID IN (SELECT I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE I.Cancel_UserID IS NULL and I.VenueID = T.VenueID))";
            // countRows receives the table alias and the WHERE text separately, so the alias T
            // used above must match "SdTransactions AS T".
            return SdlDB.countRows("SdTransactions AS T", sql, SdlDB.newConnection()) > 0;
        }

        /// <summary>
        /// Reports whether any uncancelled invoice exists for the reservation or its group.
        /// pOnAccount selects invoices with an AccountID, and false selects invoices with a
        /// ContactID.
        /// </summary>
        public static bool AccountInvoiced(int pRow_ResID, bool pOnAccount) {
            bool ret = false;
            SqlConnection myCon = SdlDB.newConnection();
            try {
                SqlDataReader dr;
                string filter = "";
                // When the master pays, only the master's own invoices are relevant. Otherwise the
                // invoices of the active reservations whose group ID equals pRow_ResID are
                // checked.
                if (MasterPays(pRow_ResID)) filter = " I.Row_ReservationID = @ResID";
                else filter = " I.Row_ReservationID IN (SELECT R.Row_ReservationID FROM SdReservations R WITH (NOLOCK) WHERE R.CRS_GroupReservationID=@ResID AND R.IsActive=" + SdlDB.SQLBoolean(true) + ")";

                string sql =
                "DECLARE @invoiced AS bit; SET @invoiced = ( SELECT CASE WHEN ((ISNULL((SELECT TOP 1 I.InvoiceID FROM SdInvoices AS I WITH (NOLOCK) WHERE " + filter + " AND I.Cancel_UserID IS NULL";
                if (pOnAccount) {
                    sql += " AND I.AccountID IS NOT NULL";
                } else {
                    sql += " AND I.ContactID IS NOT NULL";
                }
                // TOP 1 with ISNULL(..., -1) turns "no invoice" into -1, so the CASE yields 0
                // unless a positive InvoiceID was found.
                sql += "), -1)) > 0 ) THEN 1 ELSE 0 END ) SELECT @invoiced";
                myCon.Open();
                SqlCommand myCom = new SqlCommand(sql, myCon);
                myCom.Parameters.Add("@ResID", SqlDbType.Int).Value = pRow_ResID;
                dr = myCom.ExecuteReader();
                if (dr.Read()) {
                    ret = dr.GetBoolean(0);
                }
                dr.Close();
                myCon.Close();
            } catch (Exception ex) {
                myCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get invoice details", ex);
            }
            return ret;
        }

        /// <summary>
        /// Decides whether charges go to the master room. Defaults to true if the query returns no
        /// row.
        /// </summary>
        public static bool MasterPays(int pRow_ResID) {
            bool retBln = true;
            SqlConnection myCon = SdlDB.newConnection();
            try {
                string sql =
                "DECLARE @mastarPays AS bit; SET @mastarPays = ( SELECT CASE WHEN ((ISNULL((SELECT R.CRS_GroupReservationID FROM SdReservations AS R WITH (NOLOCK) WHERE R.Row_ReservationID = @ResID), 0)) < 0 ) THEN 1 ELSE (SELECT R.ChargeMasterRoom FROM SdReservations AS R WITH (NOLOCK) WHERE R.Row_ReservationID = @ResID) END ) SELECT @mastarPays";

                myCon.Open();
                SqlCommand myCom = new SqlCommand(sql, myCon);
                myCom.Parameters.Add("@ResID", SqlDbType.Int).Value = pRow_ResID;
                SqlDataReader dr = myCom.ExecuteReader();
                if (dr.Read()) {
                    retBln = dr.GetBoolean(0);
                }
                dr.Close();
                myCon.Close();
            } catch (Exception ex) {
                myCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not get group details", ex);
            }
            return retBln;
        }

        /// <summary>
        /// Add-on items attached to the reservation. It starts empty rather than null.
        /// </summary>
        private List<SdlReservation.AddOn> mAddOns = new List<AddOn>();
        private string mReservationText1 = "";
        private string mReservationText2 = "";
        private string mReservationText3 = "";
        private string mReservationText4 = "";
        /// <summary>
        /// IDs and numbers in these fields start at -1 when nothing has been set, and text fields
        /// start as empty strings.
        /// </summary>
        private int mHeld_UserID = -1;
        private string mReferral = "";
        private int mCRS_GlobalGroupID = -1; //NOVA-Multi-room/property grouping
        private int mRow_ReservationID = -1; //DB MS SQL
        private int mReservationID = -1; //Folio number
        private int mVenueID = -1;
        private int mProductID = -1;
        private int mChannelID = -1;
        private int mGroupFolio = -1;
        private string mPayByName = "";
        private string mBookedByName = "";
        private string mBookedByTell = "";
        private string mBookedByEmail = "";
        private string mBookedByContactPerson = "";
        private int mPayByID = -1;
        private string mRemarks = "";
        private string mWebResNumber = "";
        private string mRoomReservationID = "";
        private string mRateName = "";
        private int mRateNameID = -1;
        private string mVoucher = "";
        private string mSourceCode = "";
        private string mMarketCode = "";
        /// <summary>
        /// Date fields start at the time the object is created, not at a fixed empty value.
        /// </summary>
        private DateTime mDateArrival = System.DateTime.Now;
        private DateTime mDateDeparture = System.DateTime.Now;
        private string mLocalGroundHandler = "";
        private string mInternationalGroundHandler = "";
        private DateTime mCancelAmendedDate = System.DateTime.Now;
        private int mCancelAmendedUserID = -1;
        private int mProductTypeID = -1;
        private string mProductTypeName = "";
        private string mCreatedBy = "";
        private DateTime mCreatedOn = System.DateTime.Now;
        private string mGroupName = "";
        /// <summary>
        /// Default check-in and check-out times are kept as text in hours:minutes form.
        /// </summary>
        private string mTimeArive = "12:00";
        private string mTimeDepart = "10:30";
        private int mCRS_GroupID = -1; // if masterfolio is -1, then CRS_GroupID is used for NOVA-Group
        /// <summary>
        /// DateTime.MinValue is the starting value for a reservation that has not been uploaded.
        /// </summary>
        private DateTime mUploadedBookingCom = DateTime.MinValue;
        private string mBookingComMarketCode = string.Empty;
        private ArrayList mRateDetails = new ArrayList();
        private List<SdlAccount.AccountInfo> mAccountInfos = new List<SdlAccount.AccountInfo>();
        private bool mIsActive = true; //For group res..
        private int mCRSContactID = -1;
        private int mPMSContactID = -1;
        private bool mChargeMasterRoom = true;
        private decimal mPayment1Amount = 0.00M;
        /// <summary>
        /// Payment bank dates start at today's date without a time part, unlike the other dates,
        /// which use Now.
        /// </summary>
        private DateTime mPayment1BankDate = System.DateTime.Today;
        private string mPayment1Type = "";
        private decimal mPayment2Amount = 0.00M;
        private DateTime mPayment2BankDate = System.DateTime.Today;
        private string mPayment2Type = "";
        private string mCancelReason = "";
        private string mCancelUser = "";
        private int mFromVenueID = -1;
        private int mFromChannelID = -1;
        private int mAccountID = -1;

        //Vcs Reference - used for synchronization with a VCS - Via Webservice
        private string mVCSReference = "";
        //Vcs confirmation  - used for synchronization with a VCS - Via Webservice
        private string mConfirmation = "";

        private string mHotelCode = "";
        private System.DateTime mLastModified = System.DateTime.MinValue;
        /// <summary>
        /// Starts true, so contact details are saved along with the reservation unless this is
        /// switched off.
        /// </summary>
        private bool mSaveContacts = true;

        /// <summary>
        /// Sync channel identifiers with explicit numeric values, so the numbers stay fixed if
        /// members are reordered or inserted.
        /// </summary>
        public enum SyncType {
            In1 = 0,
            eRes = 1,
            Staah = 2,
            JalvaNix = 3,
            BookingCom = 4,
            NBridge = 5,
            Expedia = 6,
            TripAdvisor = 7,
            Agoda = 8,
            BookingSuite = 9,
            Sabre = 10,
            MyAllocator = 11,
            TravelBook = 12,
            HostelWorld = 13,
            AirBNB = 14,
            Su = 15,
            Tourvest = 16,
            WebHotelier = 17,
        }

        [Serializable()]
        public struct AddOn {
            public string name;
            public int nights;
            public int persons;
            public int price_mode;
            public decimal price_per_unit;
            public decimal totalprice;
            public int type;
            public int productID;
            public int PackageID;
            public System.DateTime EffectiveDate;
            public bool IsExpense;
        }

        [Serializable()]
        public struct BundleMessage {
            public int TypeCount;
            public bool Closed;
            public decimal Unit;
            public decimal Single;
            public decimal Sharing;
            public decimal ExtraAdult;
            public decimal Adult4;
            public decimal Adult5;
            public decimal Adult6;
            public decimal Adult7;
            public decimal Adult8;
            public decimal Adultpp;
            public decimal Adult9p;
            public decimal[] mUnit;
            public decimal[] mSingle;
            public decimal[] mSharing;
            public decimal[] mExtraAdult;
            public decimal[] mAdult4;
            public decimal[] mAdult5;
            public decimal[] mAdult6;
            public decimal[] mAdult7;
            public decimal[] mAdult8;
            public decimal[] mAdultpp;
            public decimal[] mAdult9p;
            public System.DateTime StartDate;
            public System.DateTime EndDate;
            public int RateType;
            public int ProductTypeID;
            public int VenueID;
        }

        [Serializable()]
        public struct CalndrBooking {
            public int Row_ReservationID;
            public int ProductID;
            public int CRSContactID;
            public int CRS_GroupID;
            public int GroupFolio;
            public int VenueID;
            public int CRS_GlobalGroupID;
            public int ReservationStatusID;
            public short Adults;
            public short Child1;
            public short Child2;
            public short Child3;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public DateTime CancelAmendedDate;
            public string GroupName;
            public string CancelUser;
            public string CancelReason;
            public bool CRS_MustBeCanceled;
            public bool WebUpdated;
            public bool IsActive;
            public bool IsTempStorage;
            public CalndrContact[] Contacts;
        }

        [Serializable()]
        public struct CalndrContact {
            public int Row_ContactID;
            public string FirstName;
            public string LastName;
        }

        [Serializable()]
        public struct CancelledRes {
            public int Folio;
            public string Guest;
            public string Product;
            public DateTime Arrival;
            public DateTime Departure;
            public DateTime CancelDate;
            public string CancelReason;
            public string CancelledUser;
            public string Venue;
        }

        public struct CommDetails {
            public bool CommissionDeducted;
            public float CommissionPerc;
            public decimal CommissionAmount;
        }

        [Serializable()]
        public struct GroupReserStatus {
            public int Folio;
            public int ReservationStatusID;
            public bool IsActive;
        }

        [Serializable()]
        public struct HeldRes {
            public int Folio;
            public string Venue;
            public string Guest;
            public string Product;
            public string Group;
            public string HeldBy;
            public DateTime HeldFrom;
            public DateTime Arrival;
            public DateTime Departure;
        }

        public struct Inventory {
            public DateTime EffectiveDate;
            public int Physical;
            public int DefinitiveAvailability;
            public int TentativeAvailability;
            public int DefinitiveSold;
            public int TentativeSold;
            public int OutOfOrder;
        }

        public struct MyAllocatorQuery {
            public string UpdateID;
            public string HotelCode;
        }

        [Serializable()]
        public struct SearchResult {
            public int VenueID;
            public string VenueName;
            public string FirstName;
            public string LastName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public string ProductTypeName;
            public string GroupName;
            public int Row_ReservationID;
            public int ReservationID;
            public int CRS_GroupID;
            public string BookedBy;
            public decimal TotalPayments;
            public decimal TotalAccommodation;
            public decimal TotalExtras;
            public bool IsActive;
            public DateTime CancelDate;
            public string CancelReason;
            public string CancelledUser;
            public int StatusID;
        }

        /// <summary>
        /// Result of allowCheckOut. None means no billing accounts were found. ActiveOut is the
        /// single-reservation case with outstanding items. GroupActiveOut is the group case with a
        /// list of blocking folios.
        /// </summary>
        public enum StatusChangeAllowed {
            None = 0,
            Allowed = 1,
            ActiveOut = 2,
            GroupActiveOut = 3,
        }

        [Serializable()]
        public struct TempStorage {
            public int Folio;
            public string Guest;
            public string Product;
            public DateTime Arrival;
            public DateTime Departure;
            public string Venue;
        }

        /// <summary>
        /// Private per-account row used only inside allowCheckOut. Its value equality across all
        /// four fields is what lets ArrayList.Contains find duplicates.
        /// </summary>
        private struct BillingAccountDetails {
            public decimal Balance;
            public string Name;
            public bool IsAllInvoiced;
            public int Row_ReservationID;
        }

        /// <summary>
        /// Clears WebUpdated and stamps LastSaved on the reservation and its original reservation
        /// in one UPDATE. Returns true if at least one row changed. Failures are logged and give
        /// false instead of an exception.
        /// </summary>
        public static bool SetWebUpdatedToFalse(int row_ResID, int origRow_ResID) {
            // Inside a web request, a session value MayEditWebUpdated that is present and false
            // blocks the update. Outside a web request, or without that value, the update goes
            // ahead.
            if (System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Session != null && System.Web.HttpContext.Current.Session["MayEditWebUpdated"] != null && !Convert.ToBoolean(System.Web.HttpContext.Current.Session["MayEditWebUpdated"])) {
                return false;
            }
            // Stops only when both IDs are non-positive. If just one is valid, the other still
            // goes into the IN list, where it is compared like any other ID.
            if (row_ResID <= 0 && origRow_ResID <= 0) {
                return false;
            }
            bool ret = false;
            SqlConnection myCon = SdlDB.newConnection();
            try {
                string sql = "UPDATE SdReservations SET WebUpdated=" + SdlDB.SQLBoolean(false) + ",LastSaved=@LastSaved WHERE Row_ReservationID IN (" + row_ResID + "," + origRow_ResID + ")";
                myCon.Open();
                SqlCommand myCom = new SqlCommand(sql, myCon);
                myCom.Parameters.Add("@LastSaved", SqlDbType.DateTime).Value = DateTime.Now;
                ret = myCom.ExecuteNonQuery() > 0;
                myCon.Close();
            } catch (Exception ex) {
                myCon.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }
            return ret;
        }

        /// <summary>
        /// Merges runs of adjacent entries with the same ProductTypeID into one entry. Each merged
        /// entry keeps the first entry's fields and the latest DateDeparture of the run. For
        /// example, types [5,5,7] give two entries, and a later [5] after the 7 would start a new
        /// one. Null or empty input gives an empty list.
        /// </summary>
        public static List<availStruct> bundleReservations(List<availStruct> pReservations) {
            int ProductTypeID = -1;
            bool allDone = true;

            List<availStruct> retArray = new List<availStruct>();
            if (pReservations != null && pReservations.Count > 0) {
                availStruct info;
                info = new availStruct();
                for (int i = 0; i < pReservations.Count; i++) {
                    // allDone being true means the previous run was emitted, so entry i starts a
                    // new run.
                    if (allDone) { //// Start next iteration. 
                        info = new availStruct();
                        info = pReservations[i];
                        allDone = false;
                    }
                    // The loop either emits the current run, when the list ends or the next
                    // entry's type differs, or breaks to extend the run with entry i+1.
                    while (true) {
                        if (allDone) {
                            retArray.Add(info);
                            break;
                        }
                        // At the last entry there is no next one, so the run is closed and emitted
                        // on the next pass through the loop.
                        if (i + 1 >= pReservations.Count) {
                            allDone = true; //// but not done with entire reservation, i.e. we reached the end of list
                            continue;
                        }

                        //// find matching product type
                        ProductTypeID = pReservations[i + 1].ProductTypeID;
                        if (!(info.ProductTypeID == ProductTypeID)) {
                            //// iteration complete
                            allDone = true;
                            continue;
                        }
                        break;
                    }
                    // A run that was just emitted must not be extended from entry i+1, which
                    // belongs to the next run.
                    if (allDone) {
                        continue;
                    }
                    //// if new departure date > current departure date, update current departure date
                    if (info.DateDeparture < pReservations[i + 1].DateDeparture) {
                        info.DateDeparture = pReservations[i + 1].DateDeparture;
                    }
                }
            }
            return retArray;
        }

        /// <summary>
        /// Splits the stay of pRes into consecutive date ranges with equal available-room counts,
        /// capped at today plus the channel's maximum days. For counts [3,3,2] starting on day D,
        /// it returns {3, D..D+1} and {2, D+2..D+2}. It returns an empty list when arrival is past
        /// the cap or no counts are found.
        /// </summary>
        public static List<BundleMessage> bundleAvailability(availStruct pRes, int pChannelID, int pMaxDays = 0) {
            // A pMaxDays of 0 means "use the channel's rule", so an explicit 0 cannot be passed.
            if (pMaxDays == 0) {
                pMaxDays = RateRule.getMaxDays(pChannelID);
            }

            List<BundleMessage> retArray = new List<BundleMessage>();
            if (pRes.DateArrival > DateTime.Today.AddDays(pMaxDays)) {
                return retArray;
            }

            BundleMessage info = new BundleMessage();
            info = default(SdlReservation.BundleMessage);
            bool done = true;

            List<int> count = new List<int>();

            List<KeyValuePair<int, int>> rooms = GetActiveRooms(pRes.VenueID, GetSyncType(pChannelID));
            // Departure is clipped to today plus pMaxDays, so the counts never reach beyond the
            // booking window.
            if (pRes.DateDeparture > DateTime.Today.AddDays(pMaxDays)) {
                count = SdlVenues.CountAvailProducts(pRes.DateArrival, DateTime.Today.AddDays(pMaxDays), pRes.VenueID, pRes.ProductTypeID, pChannelID, rooms);
            } else {
                count = SdlVenues.CountAvailProducts(pRes.DateArrival, pRes.DateDeparture, pRes.VenueID, pRes.ProductTypeID, pChannelID, rooms);
            }

            if (count.Count <= 0) {
                return retArray;
            }

            // Index i stands for day arrival+i. Days before today are skipped, so the first day
            // from today onward opens the first range, because done starts true.
            for (int i = 0; i < count.Count; i++) {
                if (pRes.DateArrival.AddDays(i).Date < DateTime.Today.Date) {
                    continue;
                }
                int hasCount = count[i];
                // Negative counts are reported as 0 available.
                if (hasCount < 0) {
                    hasCount = 0;
                }
                // Opens a new range. A range on the very last day is emitted at once with equal
                // start and end.
                if (done) {
                    info.TypeCount = hasCount;
                    info.StartDate = pRes.DateArrival.AddDays(i);
                    done = false;
                    if (i + 1 >= count.Count) {
                        info.EndDate = pRes.DateArrival.AddDays(i);
                        info.ProductTypeID = pRes.ProductTypeID;
                        retArray.Add(info);
                    }
                } else {
                    if (i + 1 < count.Count) {//if not the last booking...
                        // For channel 512 only, a range longer than 360 days is closed at the
                        // previous day and a new one starts at day i, even if the count has not
                        // changed.
                        if (pChannelID == 512) {
                            if ((pRes.DateArrival.AddDays(i - 1) - info.StartDate).Days > 360) {
                                info.EndDate = pRes.DateArrival.AddDays(i - 1);
                                info.ProductTypeID = pRes.ProductTypeID;
                                retArray.Add(info);
                                info.TypeCount = hasCount;
                                info.StartDate = pRes.DateArrival.AddDays(i);
                                continue;
                            }
                        }
                        // An unchanged count extends the current range, and its end is fixed later
                        // when the count changes or the list ends.
                        if (info.TypeCount == hasCount) {
                            continue;
                        }
                        info.EndDate = pRes.DateArrival.AddDays(i - 1);
                    } else {//is last booking...
                        // On the last day an equal count just stretches the range to that day. A
                        // different count first emits the old range ending yesterday, then a
                        // one-day range for today, and both additions are needed.
                        if (info.TypeCount == hasCount) {//is the current day's bookings equal to last day's bookings
                            info.EndDate = pRes.DateArrival.AddDays(i);
                        } else {
                            info.EndDate = pRes.DateArrival.AddDays(i - 1);
                            info.ProductTypeID = pRes.ProductTypeID;
                            retArray.Add(info);
                            info.TypeCount = hasCount;
                            info.StartDate = pRes.DateArrival.AddDays(i);
                            info.EndDate = pRes.DateArrival.AddDays(i);
                        }
                    }
                    // BundleMessage is a struct, so Add stores a copy and the reassignments below
                    // do not alter entries already in the list.
                    info.ProductTypeID = pRes.ProductTypeID;
                    retArray.Add(info);
                    info.StartDate = pRes.DateArrival.AddDays(i);
                    info.TypeCount = hasCount;
                }
            }
            return retArray;
        }

        /// <summary>
        /// Normalises the name in place and rejects blank names or common placeholder words,
        /// ignoring case. The cleaned value is written back even when it is rejected. For example,
        /// " Guest? " becomes "Guest" and returns false.
        /// </summary>
        public static bool ValidateContactName(ref string pName) {
            if (pName == null) {
                return false;
            }
            // Removes every question mark, not only leading or trailing ones.
            pName = pName.Trim().Replace("?", "");
            if (string.IsNullOrEmpty(pName)) {
                return false;
            }
            var lcName = pName.ToLower();
            if (lcName == "guest" || lcName == "name" || lcName == "firstname" || lcName == "lastname" || lcName == "unknown") {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds a reservation in the venue that has a web reference, matched by folio number or,
        /// when pCreditCardRef is not empty, by a WebResNumber equal to the reference with or
        /// without an "S-" prefix. It returns the first matching row's reference and guest name. If
        /// nothing matches or an error is logged, both outputs stay empty and the result is false.
        /// </summary>
        public static bool GetResWebRefAndContactName(int pVenueID, int pReservationID, string pCreditCardRef, out string outGuestName, out string outResWebRef) {
            outResWebRef = string.Empty;
            outGuestName = string.Empty;

            try {
                // The query has no ORDER BY, so when several reservations match, which row is read
                // first is not fixed.
                string sql =
                    "SELECT R.WebResNumber, C.FirstName, C.LastName " +
                    "FROM SdReservations R " +
                    "INNER JOIN SdContacts C ON C.Row_ContactID=R.CRSContactID " +
                    "WHERE R.WebResNumber IS NOT NULL AND R.VenueID=@VenueID AND (R.ReservationID=@ReservationID OR (@CreditCardRef<>'' AND (R.WebResNumber=@CreditCardRefOwnWeb OR R.WebResNumber=@CreditCardRef)))";

                using (SqlConnection myCon = SdlDB.newConnection()) {
                    myCon.Open();
                    using (SqlCommand myCom = new SqlCommand(sql, myCon)) {
                        myCom.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                        myCom.Parameters.Add("@ReservationID", SqlDbType.Int).Value = pReservationID;
                        // String concatenation treats a null reference as empty, so a null
                        // pCreditCardRef gives "S-". The condition @CreditCardRef<>'' then
                        // disables both reference matches.
                        myCom.Parameters.Add("@CreditCardRefOwnWeb", SqlDbType.NVarChar, 50).Value = "S-" + pCreditCardRef;
                        myCom.Parameters.Add("@CreditCardRef", SqlDbType.NVarChar, 50).Value = pCreditCardRef ?? "";

                        using (SqlDataReader dr = myCom.ExecuteReader()) {
                            if (dr.HasRows && dr.Read()) {
                                outResWebRef = dr.IsDBNull(0) ? "" : dr.GetString(0);
                                string firstName = dr.IsDBNull(1) ? "" : dr.GetString(1);
                                string lastName = dr.IsDBNull(2) ? "" : dr.GetString(2);
                                // Trim removes the joining space when one of the names is missing.
                                outGuestName = (firstName + " " + lastName).Trim();
                                return true;
                            }
                        }
                    }
                }

            } catch (Exception ex) {
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
            }

            return false;
        }

        /// <summary>
        /// Returns true only when counts were found and every day in the range has at least one
        /// available room of the type. An empty result or an exception, which is logged against the
        /// venue, gives false.
        /// </summary>
        public static bool CheckPerDayAvailability(int pChannelID, int pProductTypeID, DateTime pDateArrival, DateTime pDateDepart, int pVenueID) {
            bool returnBln = false;
            try { //// check if returned array has any value less than 1, which means there was a day and product type without any rooms 
                  //// which was previously missed by CountAvailProducts
                List<KeyValuePair<int, int>> rooms = GetActiveRooms(pVenueID, GetSyncType(pChannelID));
                List<int> availCount = SdlVenues.CountAvailProducts(pDateArrival, pDateDepart, pVenueID, pProductTypeID, pChannelID, rooms);
                if (!SdlDB.ListIsNullOrEmpty(availCount)) {
                    returnBln = true;
                    for (int i = 0; i < availCount.Count; i++) {
                        // Any day with a zero or negative count makes the whole range unavailable,
                        // and the loop stops at the first such day.
                        if (availCount[i] <= 0) {
                            returnBln = false;
                            break;
                        }
                    }
                }
            } catch (Exception ex) {
                SdlDB.APIWriteLog(pVenueID, ex, SdlDB.LogType.System);
            }
            return returnBln;
        }
    }
}
