/*
 * Links the venue's point-of-sale tabs to a NightsBridge account: one call reads today's in-house
 * rooms from the remote API and copies them into local room and client objects, and another pushes
 * a tab's transactions to a chosen room. Posting loads the tab and skips any transaction whose
 * database row is already flagged. It sends each remaining transaction as an extra or a payment
 * and flags it after an accepted response. If at least one send was accepted, it then stores the
 * room's booking ID on the tab. The PosApi client is built once per instance from the active
 * venue, so GarletorCache.ActiveVenue must be set before construction.
 */
using NightsbridgePosApi.Api;
using NightsbridgePosApi.Models;
using SBase;
using static BelraBex.Structs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraBex
{
    public class NightsBridgePosAPI
    {        
        /// <summary>
        /// Remote client used by every call in this class; assigned only in the constructor.
        /// </summary>
        PosApi mNightsBridgeAPI;

        /// <summary>
        /// The venue's BBID is read once here, so a later change of active venue only takes effect
        /// in a new instance.
        /// </summary>
        public NightsBridgePosAPI() {
            string BBID = GarletorCache.ActiveVenue.NightsBridgeBBID;
            mNightsBridgeAPI = new PosApi(BBID);
        }

        public bool IsOnline()
        {
            return mNightsBridgeAPI.IsOnline();
        }

        /// <summary>
        /// Calls the NightsBridge webapi to get a list of inhouse guests for today
        /// </summary>
        public List<POSNightsBridgeInHouseRoom> GetInHouseReservations()
        {
            // Filled as rooms are mapped, but discarded if any exception occurs partway, so
            // callers get either every room or an empty list.
            List<POSNightsBridgeInHouseRoom> res = new List<POSNightsBridgeInHouseRoom>();
            try
            {
                // Today's date is passed as both the start and end of the range, asking only for
                // rooms occupied today.
                DateTime dl = DateTime.Today;
                dl = dl.Date;
                InHouseGuests inhouse = mNightsBridgeAPI.GetInHouseRooms(dl, dl);
                // A null response, a null guest list and an empty guest list all give the same
                // empty result as having no guests.
                if (inhouse == null || inhouse.HouseGuests == null || inhouse.HouseGuests.Count <= 0)
                    return new List<POSNightsBridgeInHouseRoom>();

                POSNightsBridgeInHouseRoom room = new POSNightsBridgeInHouseRoom();
                POSNightsBridgeClient guest = new POSNightsBridgeClient();
                foreach (var houseGuest in inhouse.HouseGuests)
                {
                    // A fresh object per guest entry keeps each list item distinct; reusing the
                    // one created above would make every entry point to the same room.
                    room = new POSNightsBridgeInHouseRoom();
                    room.BookingID = houseGuest.BookingID;
                    room.AccountID = houseGuest.AccountID;
                    room.RoomID = houseGuest.RoomID;
                    room.RoomName = houseGuest.RoomName;
                    room.ArrivalDate = houseGuest.ArrivalDate;
                    room.DepartureDate = houseGuest.DepartureDate;
                    
                    // Clients is always a non-null list, even when the remote entry has none, so
                    // callers can iterate it without a null check.
                    room.Clients = new List<POSNightsBridgeClient>();
                    if (houseGuest.Clients != null && houseGuest.Clients.Count > 0)
                    {
                        foreach (var client in houseGuest.Clients)
                        {
                            guest = new POSNightsBridgeClient();
                            guest.ClientID = client.ClientID;
                            guest.FirstName = client.FirstName;
                            guest.Lastname = client.Lastname;
                            guest.FullName = client.FullName;
                            room.Clients.Add(guest);
                        }
                    }

                    res.Add(room);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged here, not the full exception.
                Utils.WriteLog(ex.Message, Utils.LogType.Error);
                return new List<POSNightsBridgeInHouseRoom>();
            }
            return res;
        }

        /// <summary>
        /// Posts charges set against a POSTable to NightsBridge.
        /// </summary>
        public bool PostTable(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRoom, ref string pErrMessage) {

            // Connectivity is checked before the tab is loaded, so an offline server returns false
            // with a message and writes nothing.
            if (!IsOnline())
            {
                pErrMessage = "Could not connect to the remote NightsBridge server";
                return false;
            }

            // The private overload assigns the message through its out parameter on every path, so
            // the caller's previous value is always overwritten, with an empty string on success.
            SdhPosTab loadedTab = new SdhPosTab();
            loadedTab.Load(pPosTabID);   
            return postTable(loadedTab, pNightsBridgeRoom, out pErrMessage);
        }

        /// <summary>
        /// Returns true only when at least one transaction was accepted in this call. Transactions
        /// sent before an exception stay posted and flagged, but the tab's booking ID is then not
        /// stored.
        /// </summary>
        private bool postTable(SdhPosTab pPosTab, POSNightsBridgeInHouseRoom pNightsBridgeRoom, out string pErrMessage)
        {
            // Stays false when every transaction was already flagged or every send was rejected,
            // so those cases return false with an empty message.
            bool result = false;

            pErrMessage = string.Empty;
            if (pPosTab.Closed || pPosTab.IsDeleted)
            {
                pErrMessage = "Table is already Closed";
                return false;
            }
            // Both IDs are required because extras carry both; payments send only AccountID.
            if (pNightsBridgeRoom.RoomID <= 0 || pNightsBridgeRoom.AccountID <= 0)
            {
                pErrMessage = "NightsBridge Room is invalid";
                return false;
            }
            try
            {
                List<SdhTransaction> posTabTransactions = SdhTransaction.LoadPosTableTransactions(pPosTab.PosTabID);                
                // Looked up once per call and applied to every extra; payments do not carry a
                // currency code.
                string currencyCode = GarletorCache.CurrencyCodes.GetCode(GarletorCache.ActiveVenue.CurrencyNumber);
                // Each transaction takes exactly one branch, tested in order: product, payment
                // type, expense type, levy. One with none of these positive is skipped and never
                // flagged.
                foreach (var T in posTabTransactions)
                {
                    // A database check per transaction, so calling again after a partial failure
                    // sends only the unflagged ones.
                    if (isPostedToNightsBridge(T))
                        continue;

                    DateTime tranDate = T.DateCreated;
                    // Example: Comments "Lunch" and TransactionID 57 give "Lunch - (#57)".
                    string reference = string.Format("{0} - (#{1})", T.Comments, T.TransactionID);
                    if (T.ProductID > 0)
                    {
                        // First throws if no cached product has this ID, which lands in the catch
                        // below and stops the loop at this transaction.
                        string productName = GarletorCache.Products.First(pr => pr.ProductID == T.ProductID).Name;

                        var nbExtra = new NightsbridgePosApi.Models.Extra();
                        nbExtra.AccountID = pNightsBridgeRoom.AccountID;
                        nbExtra.RoomID = pNightsBridgeRoom.RoomID;
                        nbExtra.TranDate = tranDate;
                        nbExtra.Reference = reference;
                        nbExtra.StockCode = productName;
                        // Quantity is converted to decimal, and Price is the unit price rather
                        // than a line total.
                        nbExtra.Quantity = (decimal)T.Quantity;
                        nbExtra.Price = T.UnitPrice;
                        nbExtra.CurrencyCode = currencyCode;

                        // A response counts as accepted when it is non-null with a positive
                        // AccountID or ExtraID; anything else leaves the transaction unflagged, so
                        // a later call sends it again.
                        var resExtraPosted = mNightsBridgeAPI.CreateExtra(pNightsBridgeRoom.AccountID.ToString(), nbExtra);
                        if (resExtraPosted != null && (resExtraPosted.AccountID > 0 || resExtraPosted.ExtraID > 0))
                        {                            
                            markTranAsPosted(T, resExtraPosted.AccountID, resExtraPosted.ExtraID);
                            result = true;
                        }
                    }
                    else if (T.PaymentTypeID > 0)
                    {
                        var nbPayment = new NightsbridgePosApi.Models.Payment();
                        nbPayment.AccountID = pNightsBridgeRoom.AccountID;
                        nbPayment.TranDate = tranDate;
                        nbPayment.Reference = reference;
                        // Only UnitPrice is sent as the amount; the transaction's quantity is not
                        // part of a payment.
                        nbPayment.Amount = T.UnitPrice;
                        nbPayment.TranType = getPaymentTranType(T.PaymentTypeID);

                        var resPaymentPosted = mNightsBridgeAPI.CreatePayment(pNightsBridgeRoom.AccountID.ToString(), nbPayment);
                        if (resPaymentPosted != null && (resPaymentPosted.AccountID > 0 || resPaymentPosted.ExtraID > 0))
                        {                            
                            markTranAsPosted(T, resPaymentPosted.AccountID, resPaymentPosted.ExtraID);
                            result = true;
                        }
                    }
                    else if (T.ExpenseTypeID > 0)
                    {
                        // Expense transactions are sent as extras shaped like product ones, with
                        // the expense type name as the stock code.
                        string expenseTypeName = SdlExpenseTypes.GetExpenseTypeName(T.ExpenseTypeID);

                        var nbExtra = new NightsbridgePosApi.Models.Extra();
                        nbExtra.AccountID = pNightsBridgeRoom.AccountID;
                        nbExtra.RoomID = pNightsBridgeRoom.RoomID;
                        nbExtra.TranDate = tranDate;
                        nbExtra.Reference = reference;
                        nbExtra.StockCode = expenseTypeName;
                        nbExtra.Quantity = (decimal)T.Quantity;
                        nbExtra.Price = T.UnitPrice;
                        nbExtra.CurrencyCode = currencyCode;

                        var resExtraPosted = mNightsBridgeAPI.CreateExtra(pNightsBridgeRoom.AccountID.ToString(), nbExtra);
                        if (resExtraPosted != null && (resExtraPosted.AccountID > 0 || resExtraPosted.ExtraID > 0))
                        {                            
                            markTranAsPosted(T, resExtraPosted.AccountID, resExtraPosted.ExtraID);
                            result = true;
                        }
                    }
                    else if (T.LevyID > 0)
                    {
                        // Levies are also sent as extras, with the levy name as the stock code.
                        string levyName = SdhLevies.GetLevyName(T.LevyID);

                        var nbExtra = new NightsbridgePosApi.Models.Extra();
                        nbExtra.AccountID = pNightsBridgeRoom.AccountID;
                        nbExtra.RoomID = pNightsBridgeRoom.RoomID;
                        nbExtra.TranDate = tranDate;
                        nbExtra.Reference = reference;
                        nbExtra.StockCode = levyName;
                        nbExtra.Quantity = (decimal)T.Quantity;
                        nbExtra.Price = T.UnitPrice;
                        nbExtra.CurrencyCode = currencyCode;

                        var resExtraPosted = mNightsBridgeAPI.CreateExtra(pNightsBridgeRoom.AccountID.ToString(), nbExtra);
                        // Same acceptance test as the other branches, written as two nested
                        // checks.
                        if (resExtraPosted != null)
                        {
                            if (resExtraPosted.AccountID > 0 || resExtraPosted.ExtraID > 0)
                            {                                
                                markTranAsPosted(T, resExtraPosted.AccountID, resExtraPosted.ExtraID);
                                result = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Combines the tab ID, the exception message and, when present, the inner
                // exception's message; the same text is logged and returned to the caller.
                pErrMessage = string.Format("There was an error while trying to post the Table({0}) to NightsBridge", pPosTab.PosTabID)
                    + "\n\n" + ex.Message + "\n" + (ex.InnerException == null ? "" : ex.InnerException.Message);
                Utils.WriteLog(pErrMessage, Utils.LogType.Error);
                Utils.WriteLog(ex, Utils.LogType.Error);
                return false;
            }

            // The booking ID is written to the tab only when this call posted something.
            if (result)
            {
                setPosTabExternalResID(pPosTab.PosTabID, pNightsBridgeRoom);
            }

            return result;
        }                

        /// <summary>
        /// Maps local payment type IDs to remote types: 1 to Cash, 2 to Cheque, 4 to
        /// InternetTransfer; any other ID, for example 3 or 5, becomes OtherFoodAndBev.
        /// </summary>
        private NightsbridgePosApi.Models.Payment.PaymentTypes getPaymentTranType(int pPaymentTypeID)
        {
            switch (pPaymentTypeID)
            {
                case 1:
                   return NightsbridgePosApi.Models.Payment.PaymentTypes.Cash;
                case 2:
                   return NightsbridgePosApi.Models.Payment.PaymentTypes.Cheque;
                case 4:
                   return NightsbridgePosApi.Models.Payment.PaymentTypes.InternetTransfer;
                default:
                   return NightsbridgePosApi.Models.Payment.PaymentTypes.OtherFoodAndBev;
            }
        }

        /// <summary>
        /// Marks a tran as posted on our SD Transaction
        /// </summary>
        private void markTranAsPosted(SdhTransaction pTran, int pNBAccountID, int pNBExtraID)
        {            
            // Errors are logged and not rethrown, so the caller still counts the transaction as
            // accepted even if the flag was not written; without the flag, the next call sends it
            // again.
            try
            {
                // A transaction without a saved ID has no row to flag.
                if (pTran == null || pTran.TransactionID <= 0)
                    return;

                // At least one id must be positive, matching the caller's check, so a response
                // counted as success always leaves the transaction flagged.
                if (pNBAccountID <= 0 && pNBExtraID <= 0)
                    return;

                // Updates only the single row for this transaction; SQLBoolean renders true in the
                // database's boolean form.
                string sql = "UPDATE SdTransactions "
                    + " SET IsPostedToNightsBridge=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(true)
                    + " WHERE TransactionID IN(" + pTran.TransactionID.ToString() + ")";
                using (var db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);
                    int updres = db.ExecuteNonQuery();
                    // Zero affected rows, such as a missing row, is logged rather than raised.
                    if (updres <= 0)
                        Utils.WriteLog(string.Format("Transactions not marked as Posted To NightsBridge ({0})", pTran.TransactionID), Utils.LogType.Error);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(string.Format("Transactions not marked as Posted To NightsBridge ({0})", pTran.TransactionID), Utils.LogType.Error);
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
        }

        /// <summary>
        /// Stores the room's BookingID on the tab row as ExternalReservationID. A room with
        /// BookingID of zero or less leaves the tab unchanged, even though its charges were posted.
        /// </summary>
        private void setPosTabExternalResID(int pPosTabID, POSNightsBridgeInHouseRoom pNightsBridgeRoom)
        {
            try
            {
                if (pNightsBridgeRoom.BookingID <= 0)
                    return;

                string sql = "UPDATE SdPosTabs"                    
                    + " SET ExternalReservationID=" + pNightsBridgeRoom.BookingID.ToString()
                    + " WHERE PosTabID =" + pPosTabID.ToString();
                using (var db = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(sql, null);
                    int updres = db.ExecuteNonQuery();
                    // Zero affected rows is logged only; the caller's result is not changed.
                    if (updres <= 0)
                        Utils.WriteLog(string.Format("PosTab was not marked as posted to NightsBridge (PosTabID:{0}, ExternalReservationID:{1})",
                            pPosTabID, pNightsBridgeRoom.BookingID), Utils.LogType.Error);
                }
            }
            catch(Exception ex)
            {
                Utils.WriteLog(string.Format("PosTab was not marked as posted to NightsBridge (PosTabID:{0}, ExternalReservationID:{1})",
                            pPosTabID, pNightsBridgeRoom.BookingID), Utils.LogType.Error);
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
        }

        /// <summary>
        /// Returns true only when the transaction's row has the posted flag set. Unsaved
        /// transactions, with an ID of zero or less, count as not posted and are always sent.
        /// </summary>
        private bool isPostedToNightsBridge(SdhTransaction pTran) {

            if (pTran.TransactionID <= 0)
                return false;

            // Runs one count query per transaction against SdTransactions; any count above zero
            // means the row is already flagged.
            return Utils.CountRows("SdTransactions", string.Format("WHERE TransactionID={0} AND IsPostedToNightsBridge={1}", pTran.TransactionID, DatabaseHandlers.DatabaseHandler.SQLBoolean(true))) > 0;
        }
    }
}
