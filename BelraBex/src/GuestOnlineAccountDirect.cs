/*
 * Builds a guest-facing view of one reservation's account and records what that guest does online:
 * service requests, check-out, card payments and invoice choices. LoadClientAccount first passes
 * the reservation through allowed, then fills a ClientAccount from the cached venue, the contact,
 * the product and the guest's own transactions. getDisplayTrans takes those transactions from the
 * reservation group and narrows them to that contact. SaveServiceMessage, CheckOut and
 * SaveInvoiceOption all write through SaveRemarks, which stores the text twice and updates the
 * reservation's status flags; only SaveServiceMessage then texts the venue through notifyVenue.
 * SavePayment creates a separate income transaction, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using Newtonsoft.Json;
using System.Data;

namespace BelraBex
{
    public class GuestOnlineAccountDirect
    {
        #region STRUCTURES
        #region CLIENT ACCOUNT
            /// <summary>
            /// Result of LoadClientAccount, meaningful only when that method returns true; on false
            /// it may be empty or only partly filled.
            /// </summary>
            public struct ClientAccount
            {
                public int VenueID;
                public string VenueName;
                public string CurrencySymbol;
                public ClientInfo Client;
                public ReservationInfo Reservation;
                public List<AccountTransaction> Transactions;
                /// <summary>
                /// Taken from SdhTransaction.CalcReservationContactAccountBalance rather than
                /// summed from Transactions, so the two values come from separate calls.
                /// </summary>
                public decimal AccountBalance;
            }

            /// <summary>
            /// Filled from SdlContact; Title is resolved through getContactTitle rather than copied
            /// as an ID.
            /// </summary>
            public struct ClientInfo
            {
                public int ContactID;
                public string Title;
                public string Name;
                public string Email;
            }

            public struct ReservationInfo
            {
                public int ReservationID;
                public DateTime DateArrival;
                public DateTime DateDeparture;
                public int Nights;
                /// <summary>
                /// Filled from the reservation product's Name.
                /// </summary>
                public string RoomCode;
                public string RoomDescription;
                public int Adults;
                public int Children;
                /// <summary>
                /// True when the reservation is tentative, cancelled or checked out; a guest who
                /// used CheckOut always shows true, because SaveRemarks then sets either the
                /// CheckedOut status or IsTentative.
                /// </summary>
                public bool IsCheckedOut;
            }

            /// <summary>
            /// One display line, copied field for field from SdhTransaction.sTransDispInfo by
            /// getGOATransactions.
            /// </summary>
            public struct AccountTransaction
            {
                public int ProductID;
                public int LevyID;
                public int PaymentTypeID;
                public int ExpenseTypeID;
                public int Quantity;
                public decimal Amount;
                public string Description;
            }
        #endregion

            /// <summary>
            /// Input to SavePayment, which refuses a zero or negative Amount and an empty
            /// Reference.
            /// </summary>
            public struct PaymentData
            {
                public decimal Amount { get; set; }
                public string Reference { get; set; }
            }

        #endregion

            /// <summary>
            /// No setup is needed: every method reads what it needs from the database and the venue
            /// cache at call time.
            /// </summary>
            public GuestOnlineAccountDirect()
            {
            }



            /// <summary>
            /// Returns false with a default account when allowed rejects the reservation, and false
            /// after logging when any lookup or calculation throws; only a true result means
            /// account was fully filled.
            /// </summary>
            public bool LoadClientAccount(int pResID, int pContactID, out ClientAccount account)
            {
                account = new ClientAccount();

                try
                {
                    SdhReservation res = new SdhReservation(pResID);
                    if (!allowed(res, pContactID))
                    {
                        return false;
                    }

                    // The venue comes from the shared cache of the active venue, not from a venue
                    // field of the reservation.
                    SdlVenueInfo venue = SdlCache.ActiveVenueFromDB;
                    SdhProduct product = SdhProducts.GetProduct(res.ProductID);
                    SdlContact contact = new SdlContact(pContactID);

                    account.VenueID = venue.VenueID;
                    account.VenueName = venue.Name;
                    account.CurrencySymbol = venue.CurrencySymbol;

                    account.Client = new ClientInfo();
                    account.Client.ContactID = contact.ContactID;
                    account.Client.Title = getContactTitle(contact.TitleID);
                    // First and last name are joined by one space, so an empty first name leaves a
                    // leading space.
                    account.Client.Name = contact.Firstname + " " + contact.Lastname;
                    account.Client.Email = contact.EmailAddress;

                    account.Reservation = new ReservationInfo();
                    account.Reservation.ReservationID = res.ReservationID;
                    account.Reservation.DateArrival = res.DateArrival;
                    account.Reservation.DateDeparture = res.DateDeparture;
                    // TimeSpan.Days drops any part day: arrival on the 10th at 14:00 and departure
                    // on the 13th at 10:00 give 2 days 20 hours, so Nights is 2; with both times
                    // at midnight it would be 3.
                    account.Reservation.Nights = (res.DateDeparture - res.DateArrival).Days;
                    account.Reservation.RoomCode = product.Name;
                    account.Reservation.RoomDescription = product.Description;
                    account.Reservation.Adults = res.Adults;
                    // The three child counts are added into one figure, e.g. 1 + 0 + 2 gives
                    // Children = 3.
                    account.Reservation.Children = res.Child1 + res.Child2 + res.Child3;
                    account.Reservation.IsCheckedOut = res.IsTentative || (res.ReservationStatusID == (int)Enums.ReservationStatus.Cancelled || res.ReservationStatusID == (int)Enums.ReservationStatus.CheckedOut);

                    account.Transactions = new List<AccountTransaction>();
                    // Holds only this guest's lines of this reservation, in the order the invoice
                    // layout produced them.
                    account.Transactions = getGOATransactions(contact.ContactID, res);

                    // The -1 is the same account value that getDisplayTrans and SavePayment use
                    // for the guest's own lines.
                    account.AccountBalance = SdhTransaction.CalcReservationContactAccountBalance(pResID, pContactID, -1, true);
                }
                catch (Exception ex)
                {
                    // Errors are logged and turned into a false result, so callers never see the
                    // exception.
                    SBase.Utils.WriteLog(ex, Utils.LogType.SendReportOnFatalError);
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Checks run in order and stop at the first failure: a missing reservation or one with
            /// no guests, a cancelled status, a contact who is not among the reservation's guests,
            /// then an inactive product. Any false makes LoadClientAccount return false.
            /// </summary>
            private bool allowed(SdhReservation pRes, int pContactID)
            {
                //No reservation or no guests:
                if (pRes == null || pRes.Contacts == null || pRes.Contacts.Count <= 0)
                {
                    return false;
                }

                //Ensure not Cancelled:
                if (pRes.ReservationStatusID == (int)Enums.ReservationStatus.Cancelled)
                {
                    return false;
                }

                //Ensure guest is in reservaation:
                if (pRes.Contacts.Count(c => c.ContactID == pContactID) <= 0)
                {
                    return false;
                }

                //Block inactive products:
                if (!SdhProducts.GetProduct(pRes.ProductID).IsActive)
                {
                    return false;
                }

                //All ok:
                return true;
            }

            /// <summary>
            /// Looks the ID up in the cached list of active titles; an ID not in that list falls
            /// back to the first active title, and an empty list falls back to the literal "Mr".
            /// </summary>
            private string getContactTitle(int pTitleID)
            {
                if (SdlCache.LuLookupTitlesActive.list.Count <= 0)
                {
                    return "Mr";
                }



                foreach (SdlLookupElement title in SdlCache.LuLookupTitlesActive.list)
                {
                    if (title.ID == pTitleID)
                    {
                        return title.name;
                    }
                }

                

                return SdlCache.LuLookupTitlesActive.list.First().name;
            }

            /// <summary>
            /// Each display line from getDisplayTrans becomes one AccountTransaction with the same
            /// values and order; an empty input gives an empty list.
            /// </summary>
            private List<AccountTransaction> getGOATransactions(int pContactID, SdhReservation pRes)
            {
                List<SdhTransaction.sTransDispInfo> transList = getDisplayTrans(pRes, pContactID);
                List<AccountTransaction> goaTransactions = new List<AccountTransaction>();

                foreach (SdhTransaction.sTransDispInfo tr in transList)
                {
                    AccountTransaction tran = new AccountTransaction();
                    tran.ProductID = tr.mProductID;
                    tran.LevyID = tr.mLevyID;
                    tran.PaymentTypeID = tr.mPaymentTypeID;
                    tran.ExpenseTypeID = tr.mExpenseTypeID;
                    tran.Quantity = tr.mQuantity;
                    tran.Amount = tr.mAmount;
                    tran.Description = tr.mDescription;
                    goaTransactions.Add(tran);
                }

                return goaTransactions;
            }


            /// <summary>
            /// Loads the transactions of the whole group when GroupReservationFolio is above zero,
            /// otherwise of the reservation alone, then keeps this contact's uncancelled lines with
            /// AccountID -1. Those pass through the invoice layout, and its display lines are
            /// filtered again on account, reservation and contact, because the first filter does
            /// not check ReservationID. An empty result at any stage gives an empty list.
            /// </summary>
            private List<SdhTransaction.sTransDispInfo> getDisplayTrans(SdhReservation pRes, int pContactID)
            {
                //Load Transactions of whole group:
                //Get the transactions of all the reservations in one list - we assume here that the reservation is current
                List<SdhTransaction.sTransDispInfo> dispInfo = new List<SdhTransaction.sTransDispInfo>();
                // In LoadClientAccount this case has already been rejected by allowed.
                if (pRes == null || pRes.Contacts.Count <= 0)
                {
                    return dispInfo;
                }

                //Load List
                List<SdhTransaction> transList = SdhTransaction.GetResGroupTrans(pRes.ReservationID, (pRes.GroupReservationFolio > 0));               
                if (transList == null || transList.Count <= 0)
                {
                    return dispInfo;
                }

                //Only show the ones of the guest online:
                transList = transList.Where(T => T.ContactID == pContactID && !T.IsCancelled && T.AccountID == -1).ToList();  //no debtor here - should be same as pResId
                // The layout, built for the invoice view and tax-invoice document type, turns the
                // filtered transactions into display lines.
                if (transList != null)
                {
                    //Load HTML-Layout
                    SdhTransactionLayout translayout = new SdhTransactionLayout(Enums.TransactionViewConsts.Invoice, pRes, transList, Enums.HTMLDocType.TaxInvoice, true, false, false);
                    if (translayout != null && translayout.Transactions != null && translayout.Transactions.Count > 0)
                    {
                        foreach (SdhTransaction.sTransDispInfo dispLine in translayout.Transactions)
                        {
                            // The reservation check drops lines of other reservations that a group
                            // load brought in; account and contact are checked again on the
                            // display line itself.
                            if (dispLine.mAccountID == -1 && pRes.ReservationID == dispLine.mReservationID && pContactID == dispLine.mContactID)
                            {
                                dispInfo.Add(dispLine);
                            }
                        }
                    }
                }

                return dispInfo;
            }

        #region SAVE REMARKS

            //Save remarks - and decide if reservation should be tentative or checked out:
            private bool SaveRemarks(int pResID, int pContactID, string pRemarks, bool pSetTentative)
            {
                // Writes the text twice and independently: first as a new active row in
                // GuestOnlineComments, then prefixed onto the reservation's Remarks, so a failure
                // of one write does not stop the other. Each failure is logged, and the method
                // returns false only when the trimmed text is empty.
                string sql = string.Empty;

                //Trim and validate
                string remarks = pRemarks.Trim();
                // Whitespace-only text counts as empty, and nothing is written or logged.
                if (string.IsNullOrEmpty(remarks))
                {
                    return false;
                }

                //Insert line into table
                bool saved1 = false;
                bool saved2 = false;

                //Save into a guest online table:
                try
                {
                    // The comment row gets the next value of the GuestOnlineComments sequence as
                    // its ID and the database server's time via GETDATE(), while the reservation
                    // note below is stamped with the application's local clock.
                    sql = "INSERT INTO GuestOnlineComments (CommentID,IsActive, DateCreated, ContactID, ReservationID, Comments) VALUES ( " + SdlSequence.GetNextValue("GuestOnlineComments").ToString()
                                + "," + DatabaseHandler.SQLBoolean(true) + ", GETDATE()"
                                + "," + pContactID.ToString() + "," + pResID.ToString() + "," + Utils.SQLString(remarks, true) + ")";

                    // Each write opens and disposes its own database handler.
                    using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        dbh.CreateCommand(sql);
                        saved1 = dbh.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SendReportOnFatalError);
                }

                if (!saved1)
                {
                    Utils.WriteLog("Could not Save remarks to GuestOnlineComments", Utils.LogType.SendReportOnFatalError);
                }

                //Save into the reservation remarks:
                try
                {
                    // The note is stamped in day/month/year hour:minute form and wrapped in ** GOS
                    // ... ** markers.
                    remarks = "** GOS " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + ": " + remarks + " **";
                    // The new note goes in front of the old remarks with CR LF between; ISNULL
                    // turns missing remarks into an empty string, since adding to NULL in SQL
                    // Server yields NULL. With pSetTentative true and no open tabs the status
                    // becomes CheckedOut; with open tabs only IsTentative is set to true. With
                    // pSetTentative false, IsTentative is written as false, so every plain remark
                    // also clears the tentative flag.
                    sql = "UPDATE SdReservations SET " 
                                + " Remarks=" + Utils.SQLString(remarks, true) + " + CHAR(13)+CHAR(10) + ISNULL(Remarks,'')"
                                + (pSetTentative && !reservationHasInHouseTables(pResID) ? " ,ReservationStatusID=" + ((int)Enums.ReservationStatus.CheckedOut).ToString() : " ,IsTentative=" + DatabaseHandler.SQLBoolean(pSetTentative))
                                + " WHERE ReservationID=" + pResID.ToString();

                    using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        dbh.CreateCommand(sql);
                        saved2 = dbh.ExecuteNonQuery() > 0;
                    }
                }
                catch (Exception ex)
                {
                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SendReportOnFatalError);
                }

                if (!saved2)
                {
                    Utils.WriteLog("Could not Save remarks to Reservation", Utils.LogType.SendReportOnFatalError);
                }

                //Return
                return true;
            }

            //Service-request from guest:
            public bool SaveServiceMessage(int pResID, int pContactID, string pRemarks)
            {
                //Save request :
                bool saved = SaveRemarks(pResID, pContactID, pRemarks, false);
                // SaveRemarks reports true for any non-blank request; notifyVenue then decides for
                // itself whether an SMS goes out.
                if (saved)
                {
                    //Send SMS if configured in VENUE
                    notifyVenue(pResID, pContactID, pRemarks);
                }

                //Return
                return saved;
            }
            


            //Selected client has chosen to check out online:
            public bool CheckOut(int pResID, int pContactID)
            {
                //Save checkout as remarks and and tentative-status:
                return SaveRemarks(pResID, pContactID, "Guest has chosen to check out!", true);
            }

            /// <summary>
            /// Answers whether any guest of the reservation still has an unclosed row in SdPosTabs,
            /// which decides in SaveRemarks whether check-out may set the CheckedOut status. A
            /// non-positive ID returns true, so SaveRemarks falls back to only setting IsTentative.
            /// Only contacts with HaveAccount are queried, and the loop stops at the first open
            /// row.
            /// </summary>
            private bool reservationHasInHouseTables(int pResID)
            {
                //No reservation:
                if (pResID <= 0)
                {
                    //Don't change any status
                    return true;
                }

                //Get reservation (cannot use column ReservationStatusID as it also 'tentative' could be checked in)
                SdhReservation res = new SdhReservation(pResID);
                if (res != null && res.Contacts != null && res.Contacts.Count > 0)
                {
                    //HAS OPEN TABLES?
                    foreach (SdlContact c in res.Contacts)
                    {
                        // For example, with two guests of whom only the second has an account and
                        // one unclosed row, the first is skipped without a query and the second
                        // returns true.
                        if (c.HaveAccount && SBase.Utils.CountRows("SdPosTabs", string.Format("WHERE Closed={0} AND ContactID={1}", DatabaseHandler.SQLBoolean(false), c.ContactID)) > 0)
                        {
                            return true;
                        }
                    }
                }
                //No tables contained - can cahnge to tentative:
                return false;
            }
        
        #endregion

            #region NOTIFY VENUE

            //SMS to venue concerning a guest's service request
            private void notifyVenue(int pResID, int pContactID, string pRemarks)
            {
                #region DEFINE ACTUAL REFERENCE

                //Validate: We only have the SMS Gataway to notify with at the moment
                SdlVenueInfo venue = SdlCache.ActiveVenueFromDB;

                //Only if switched on for the venue
                if (!venue.AllowSMSWebservice)
                {
                    // With the SMS web service off, the request stays saved but no message is sent
                    // and nothing is logged.
                    return;
                }
                #endregion

                #region VALIDATE RECIPIENT MOBILE NUMBER
                //Save
                string guestName = string.Empty;
                // The venue's configured number is the target, and the venue's interface user ID
                // is passed both to SendSMS and to the activity log.
                string toMobile = venue.GOSMsgCellNo;
                int logInUserId = venue.InterfaceUserID;
                // A missing interface user is logged as an error, while a missing mobile number
                // below is skipped silently; because this check comes first, the error is logged
                // when both are missing.
                if (logInUserId <= 0)
                {
                    SBase.Utils.WriteLog("Could not Notify Venue of ServiceMessage: The InterfaceUserID is not Set", Utils.LogType.SendReportOnFatalError);
                    return;
                }

                if (string.IsNullOrEmpty(toMobile))
                {
                    return;
                }

                #endregion

                #region CAPTURE CONTACT NAME
                SdlContact c = new SdlContact(pContactID);
                guestName = (c == null ? "Unknown" : c.Firstname + " " + c.Lastname);
                #endregion

                #region PARAMETERIZED SMS SENDING (does not require iAPPS/Connector service access)

                //Send SMS
                LanteLio.SdlSMSService.SMSMessage sms = new LanteLio.SdlSMSService.SMSMessage();
                sms.CustomerID = "<SMS_CUSTOMER_ID>";
                sms.SenderName = "Lordalia - Guest Online Service";
                sms.SenderEMail = "guestservice@lordalia.example";
                sms.Password = "<SMS_PASSWORD>";
                sms.SenderID = "";
                sms.SMSCID = "";
                sms.AppName = "Lordalia CRM";
                sms.AppVersion = "1.0";
                sms.AppBuild = "199";
                sms.Type = 0;
                sms.ToSendDate.Add(new TimeSpan(0)); //Empty
                sms.DataHeader = "";
                sms.DataEncoding = "A";
                sms.DataClass = "1";
                sms.TTL = 6;
                // The body lists folio number, guest name, cell and email only when the contact
                // has them, and finally the trimmed request, one per line; a guest with no email
                // gets four lines.
                sms.Data = "Folio: " + pResID.ToString()
                        + "\nGuest: " + guestName
                        + (string.IsNullOrEmpty(c.TelNumberCell) ? "" : "\nCell:" + c.TelNumberCell)
                        + (string.IsNullOrEmpty(c.EmailAddress) ? "" : "\nEmail:" + c.EmailAddress)
                        + "\nRequest: " + pRemarks.Trim();

                // The message has a single recipient, named after the venue, with sequence number
                // 1.
                sms.Recipient = new LanteLio.SdlSMSService.SMSRecipient[1];
                sms.Recipient[0] = new LanteLio.SdlSMSService.SMSRecipient();
                sms.Recipient[0].Name = venue.Name;
                // Whitespace is removed only for the recipient field, e.g. "12 34 56" becomes
                // "123456"; SendSMS still receives the unmodified number as its last argument, and
                // the activity log records it too.
                sms.Recipient[0].Mobile = System.Text.RegularExpressions.Regex.Replace(toMobile, @"\s+", ""); //Removes any kind of whitespace
                sms.Recipient[0].Seq_No = 1;

                // The activity entry is written only when the send reports success.
                if (LANREVO.GuestOnlineAccount.SendSMS(sms, logInUserId, venue.Name, toMobile)) //Log:
                {
                    //Log
                    SdlActivityLog.AddActivity("Guest Online Service - Automatic SMS Message containing Guest Request Sent to " + toMobile + ", Guest: " + guestName, Enums.ActivityCategory.System, pResID, logInUserId);
                }

                #endregion
            }

            #endregion

            #region PAYMENT

            /// <param name="pResID"></param>
            /// <param name="pContactID"></param>
            /// <param name="pPaymentData">Positive Amount representing the deposit amount, will be transaled as a creditcard-income payment</param>
            public bool SavePayment(int pResID, int pContactID, PaymentData pPaymentData)
            {
                #region VALIDATE
                //Verify input
                if (pResID <= 0 || pContactID <= 0)
                {
                    // Non-positive IDs are rejected before any database access.
                    return false;
                }

                //Deposit and reference:
                if (pPaymentData.Amount <= 0 || string.IsNullOrEmpty(pPaymentData.Reference))
                {
                    // An Amount of 0 or a blank Reference returns false with nothing saved or
                    // logged.
                    return false;
                }
                #endregion

                #region SAVE

                SdlVenueInfo venueInfo = SdlCache.ActiveVenueFromDB;

                //Constrct CC-Payment Transaction
                SdhTransaction trans = new SdhTransaction(Enums.TransactionTypes.Income);
                // The payment is an income transaction of the Internet credit card type, with that
                // type's description as its comment and the card reference stored with it.
                trans.PaymentTypeID = (int)Enums.PaymentTypeConsts.InternetCC;
                trans.Comments = SdlPaymentTypes.GetPaymentTypeDescription((int)Enums.PaymentTypeConsts.InternetCC);
                trans.CreditCardReference = pPaymentData.Reference;
                // Stored with a negative sign, so a payment of 150.00 is saved as -150.00.
                trans.Amount = -Math.Abs(pPaymentData.Amount);
                trans.ContactID = pContactID;
                trans.ReservationID = pResID;
                trans.DateEffective = DateTime.Now;
                trans.BankDate = trans.DateEffective;
                trans.VenueID = venueInfo.VenueID;
                // AccountID -1 matches the filter getDisplayTrans uses, so the payment belongs to
                // the guest's own lines of this reservation.
                trans.AccountID = -1;
                trans.ProductID = -1;
                trans.IsCashSale = false;

                //Save
                SdhTransaction newTran = SdhTransaction.SaveNewTransaction(trans, trans.AccountID, trans.ReservationID, trans.ProductID, trans.PaymentTypeID, trans.IsCashSale, venueInfo.InterfaceUserID);
                // Success is read from the returned transaction's ID; an ID of zero or less is
                // logged with the IDs, amount and reference.
                if (newTran.TransactionID <= 0)
                {                    
                    SBase.Utils.WriteLog(string.Format("Could not save GOS Payment: (ResID:{0},ContactID:{1},Amount:{2},Ref:{3})", pResID, pContactID, pPaymentData.Amount, pPaymentData.Reference), Utils.LogType.SendReportOnFatalError);
                }

                return newTran.TransactionID > 0;

                #endregion
            }
            #endregion

            #region INVOICING

            /// <param name="pResID"></param>
            /// <param name="pContactID"></param>
            /// <param name="pEmailAddress">Empty IF ONLY PRINT OF INVOICE IS REQUIRED</param>
            public bool SaveInvoiceOption(int pResID, int pContactID, string pEmailAddress)
            {
                #region VALIDATE
                //Verify input
                if (pResID <= 0 || pContactID <= 0)
                {
                    // Past this check the method returns true, whatever SaveRemarks reports.
                    return false;
                }
                #endregion

                #region SAVE

                    //Capture name:
                    string guestname = SdlContact.GetContactDisplayNames(new List<int>() { pContactID });

                    // A null or empty address means print; otherwise the address is written into
                    // the remark. Both remarks pass false to SaveRemarks, so the tentative flag is
                    // cleared as well.
                    if (string.IsNullOrEmpty(pEmailAddress))
                    {
                        //Print:
                        string remarks = "PRINT FINAL INVOICE FOR GUEST - " + guestname;
                        SaveRemarks(pResID, pContactID, remarks, false);
                    }
                    else
                    {
                        //Email:
                        string remarks = "EMAIL FINAL INVOICE TO GUEST - " + guestname + " (" + pEmailAddress + ")";
                        SaveRemarks(pResID, pContactID, remarks, false);
                    }

                    //Return
                    return true;
                #endregion
            }
            #endregion

            #region DEBUG


            /// <summary>
            /// Writes two log entries: a header with the current time, component name and IDs, then
            /// the object serialised as indented JSON, with an empty string in place of a null
            /// result.
            /// </summary>
            public static void WriteDebugLog(int pResID, int pContactID, string pComponentName, string pMessage, object pObject)
            {
                SBase.Utils.WriteLog(string.Format("{0}\n{1} ResID:{2} ContID:{3}\n{4}", DateTime.Now.ToString(), pComponentName, pResID, pContactID, pMessage), Utils.LogType.SendReportOnFatalError);
                SBase.Utils.WriteLog(JsonConvert.SerializeObject(pObject, Formatting.Indented) ?? "", Utils.LogType.SendReportOnFatalError);
            }
            #endregion
    }
}
