/*
 * Polls a tablet point-of-sale service for room-charge payments from yesterday and today, and
 * posts each one as a charge plus a gratuity against an in-house reservation or the venue's
 * account. The constructor picks the credentials and locations for one supported venue and starts
 * doTabletPOS on a background thread. For each room-charge payment not yet recorded, doTabletPOS
 * fetches the payment's account. It has saveTran add up the account's lines in the shared fields
 * mTableTotal and mTableTotalTax, then saves an income transaction and a gratuity expense.
 * getPosRevenueGroupID maps the account's device name to a revenue group, receiptExist keeps a
 * receipt from being posted twice, and callerFinishedFunc fires when a pass ends.
 */
using Newtonsoft.Json.Linq;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using static SBase.WebRequests;
using WebRequests = SBase.WebRequests;
using SharedUtils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;


namespace ObvoTec
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    using PMSAPI;
    public class TabletPOS
    {
        /// <summary>
        /// Signature of the handler that is raised once at the end of each doTabletPOS pass,
        /// whether the pass succeeded or failed.
        /// </summary>
        public delegate void finishedFunc();

        /// <summary>
        /// Raised from the finally block of doTabletPOS, so handlers run on the background polling
        /// thread rather than on the thread that built this object.
        /// </summary>
        public event TabletPOS.finishedFunc callerFinishedFunc;

        /// <summary>
        /// Credentials and locations to poll. If the constructor returns early for an unsupported
        /// venue ID, this stays the empty list from this initializer.
        /// </summary>
        private List<TabletPOS.Venue> mVenues = new List<TabletPOS.Venue>();

        /// <summary>
        /// Account a charge goes to when no reservation is found. It is set to the active venue's
        /// AccountID for each payment and cleared to -1 once an in-house reservation is loaded, so
        /// a positive value means the charge goes to the venue.
        /// </summary>
        private int mVenueAccountID = -1;

        /// <summary>
        /// Item SKUs whose own amounts saveTran leaves out of the totals. The constructor fills it
        /// with the text of 9907 through 9999, which is 93 codes.
        /// </summary>
        private List<string> mIgnored = new List<string>();

        /// <summary>
        /// Set while a pass runs, so a second call to doTabletPOS during a pass returns at once;
        /// the finally block clears it.
        /// </summary>
        private bool mIsBusy;

        /// <summary>
        /// Gratuity for the account being processed: the account's own gratuityAmount plus every
        /// payment line's gratuityAmount. It is reset to zero for each account.
        /// </summary>
        private decimal mGratuityTotal;

        /// <summary>
        /// Sum of the amounts of non-ignored lines and sublines for the current account, built up
        /// by saveTran. It is the divisor when the tax is split.
        /// </summary>
        private decimal mTableTotal;

        /// <summary>
        /// Tax contained in the tax-included lines counted in mTableTotal, worked out at the
        /// default tax rate.
        /// </summary>
        private decimal mTableTotalTax;

        /// <summary>
        /// Transaction being filled in. It is reloaded as a fresh Income or Expense transaction
        /// before each save and is passed by ref to SaveInterface1.
        /// </summary>
        private SdhTransaction mTran;

        /// <summary>
        /// Reservation that postings are recorded against: either the in-house reservation filled
        /// by LoadReservation3, or a fresh one from LoadReservation when no match was made.
        /// </summary>
        private SdhReservation mRes;

        /// <summary>
        /// Loaded at the start of each pass. It supplies the fallback AccountID and the
        /// InterfaceUserID written on every transaction.
        /// </summary>
        private SdlVenueInfo mActiveVenue;

        /// <summary>
        /// Terminal list that getPosRevenueGroupID searches; it is loaded once per pass.
        /// </summary>
        private SdlPosTerminals mPosTerminals;

        /// <summary>
        /// Tax whose ID and percentage are stamped on charges. saveTran also uses its rate for
        /// every tax-included line.
        /// </summary>
        private TaxInfo mDefaultTax;

        /// <summary>
        /// A pVenueID of -1 means SdlCache.ActiveVenueID is used instead. Any ID other than the
        /// four handled ones ends construction before a thread starts, so no pass runs and
        /// callerFinishedFunc never fires.
        /// </summary>
        public TabletPOS(int pVenueID = -1)
        {
            // When an ID is given, only that ID is checked here; the active venue is checked only
            // when none was given.
            if (pVenueID != -1)
            {
                if (pVenueID != 18322 && pVenueID != 18323 && pVenueID != 18354 && pVenueID != 5)
                {
                    return;
                }
            }
            else if (SdlCache.ActiveVenueID != 18322 && SdlCache.ActiveVenueID != 18323 && SdlCache.ActiveVenueID != 18354 && SdlCache.ActiveVenueID != 5)
            {
                return;
            }
            this.mVenues = new List<TabletPOS.Venue>();
            // Exactly one venue entry is added. Each branch accepts either the active venue or the
            // given ID, and the first match wins. For example, given 18354 while the active venue
            // is 18322, the second branch matches first and the 18322 entry is added.
            if (SdlCache.ActiveVenueID == 5 || pVenueID == 5)
            {
                // The key and auth pair become the user name and password for every request this
                // venue makes. Each restaurant's code is sent as the businessLocationId, and its
                // name appears in transaction comments.
                this.mVenues.Add(new TabletPOS.Venue
                {
                    TabletPOSKey = "<TABLETPOS_KEY_1>",
                    TabletPOSAuth = "<TABLETPOS_AUTH_1>",
                    Restaurants = new List<TabletPOS.Restaurant>
                    {
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Test Cafe",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_1>"
                        }
                    }
                });
            }
            else if (SdlCache.ActiveVenueID == 18322 || pVenueID == 18322)
            {
                // All three locations share this venue's single key and auth pair, so they are
                // polled with the same credentials.
                this.mVenues.Add(new TabletPOS.Venue
                {
                    TabletPOSKey = "<TABLETPOS_KEY_2>",
                    TabletPOSAuth = "<TABLETPOS_AUTH_2>",
                    Restaurants = new List<TabletPOS.Restaurant>
                    {
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant One",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_2>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Two",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_3>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Three",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_4>"
                        }
                    }
                });
            }
            else if (SdlCache.ActiveVenueID == 18323 || pVenueID == 18323)
            {
                // Five locations are polled under this venue's credentials, one payments request
                // each.
                this.mVenues.Add(new TabletPOS.Venue
                {
                    TabletPOSKey = "<TABLETPOS_KEY_3>",
                    TabletPOSAuth = "<TABLETPOS_AUTH_3>",
                    Restaurants = new List<TabletPOS.Restaurant>
                    {
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Four",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_5>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Five",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_6>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Six",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_7>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Seven",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_8>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Eight",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_9>"
                        }
                    }
                });
            }
            else if (SdlCache.ActiveVenueID == 18354 || pVenueID == 18354)
            {
                // Five locations again, all sharing one key and auth pair.
                this.mVenues.Add(new TabletPOS.Venue
                {
                    TabletPOSKey = "<TABLETPOS_KEY_4>",
                    TabletPOSAuth = "<TABLETPOS_AUTH_4>",
                    Restaurants = new List<TabletPOS.Restaurant>
                    {
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Nine",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_10>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Ten",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_11>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Eleven",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_12>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Twelve",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_13>"
                        },
                        new TabletPOS.Restaurant
                        {
                            TabletPOSName = "Restaurant Thirteen",
                            TabletPOSCode = "<BUSINESS_LOCATION_ID_14>"
                        }
                    }
                });
            }
            this.mIgnored = new List<string>();
            // The bounds are inclusive. saveTran compares each line's itemSku text exactly against
            // these strings, so only plain decimal text such as "9950" matches.
            for (int i = 9907; i <= 9999; i++)
            {
                this.mIgnored.Add(i.ToString());
            }
            // The pass starts before the constructor returns. As a background thread, it does not
            // keep the process alive once the foreground threads end.
            new Thread(new ThreadStart(this.doTabletPOS))
            {
                Priority = ThreadPriority.Normal,
                IsBackground = true
            }.Start();
        }

        /// <summary>
        /// Runs one polling pass over every location. It fetches the payments, keeps the room
        /// charges not yet posted, and resolves the room's in-house reservation. It then fetches
        /// the account, requires it to be closed, totals its lines, and posts the charge and the
        /// gratuity. Any exception abandons the rest of the pass, including the remaining
        /// locations.
        /// </summary>
        private void doTabletPOS()
        {
            // A call made while a pass is running does nothing at all, not even raising
            // callerFinishedFunc, because the finally block sits inside this check.
            if (!this.mIsBusy)
            {
                try
                {
                    this.mIsBusy = true;
                    // With no venues, the pass only logs this and then goes on to the finally
                    // block.
                    if (this.mVenues == null || this.mVenues.Count<TabletPOS.Venue>() <= 0)
                    {
                        SdlDB.WriteLog("No Venues found.", SdlDB.LogType.TabletPOS);
                    }
                    else
                    {
                        PosInfo posInfo = new PosInfo();
                        // The POS product is the product every room charge is posted under.
                        // Without one, no request is made.
                        posInfo.LoadAll();
                        if (posInfo.ProductID <= 0)
                        {
                            SdlDB.WriteLog("No POS product defined.", SdlDB.LogType.TabletPOS);
                        }
                        else
                        {
                            // These are loaded once per pass; mTran and mRes are reloaded later
                            // for each payment.
                            this.mActiveVenue = SdlDB.DBServer.GetActiveVenue();
                            this.mTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Income);
                            this.mDefaultTax = SdlCache.GetTaxInfo(SdlCache.GetDefaultTaxID());
                            this.mRes = SdlDB.DBServer.LoadReservation();
                            this.mPosTerminals = new SdlPosTerminals();
                            this.mPosTerminals.LoadAll();
                            // Both endpoints used below hang off this base: the payments list and
                            // the account by ID.
                            string baseUrl = "https://integration.ikentoo.com/integration/1/";
                            // The window covers yesterday and today, so a payment shows up in
                            // passes on two consecutive days. receiptExist stops the second pass
                            // from posting it again.
                            DateTime startDate = DateTime.Today.AddDays(-1.0);
                            DateTime endDate = DateTime.Today;
                            string data = "";
                            foreach (TabletPOS.Venue venue in this.mVenues)
                            {
                                // A venue without locations is logged and skipped, and the loop
                                // moves on to the next venue.
                                if (venue.Restaurants == null || venue.Restaurants.Count<TabletPOS.Restaurant>() <= 0)
                                {
                                    SdlDB.WriteLog("No Restaurants found.", SdlDB.LogType.TabletPOS);
                                }
                                else
                                {
                                    foreach (TabletPOS.Restaurant restaurant in venue.Restaurants)
                                    {
                                        // A fresh struct for each request, so no field carries
                                        // over from an earlier request.
                                        RequestStruct requestStruct = default(RequestStruct);
                                        requestStruct.UserName = venue.TabletPOSKey;
                                        requestStruct.Password = venue.TabletPOSAuth;
                                        // Produces a URL of the form base +
                                        // "payments?businessLocationId=CODE&startDate=...&endDate=...",
                                        // with both dates formatted as yyyy-MM-dd.
                                        requestStruct.URL = string.Concat(new string[]
                                        {
                                            baseUrl,
                                            "payments?businessLocationId=",
                                            restaurant.TabletPOSCode,
                                            "&startDate=",
                                            startDate.ToString("yyyy-MM-dd"),
                                            "&endDate=",
                                            endDate.ToString("yyyy-MM-dd")
                                        });
                                        requestStruct.AuthorizeHeader = true;
                                        requestStruct.Method = "GET";
                                        requestStruct.ContentType = "application/json";
                                        requestStruct.LogType = SBase.Utils.LogType.TabletPOS;
                                        requestStruct.Data = "";
                                        // An empty response skips this location without logging.
                                        data = WebRequests.DoWebRequest(requestStruct);
                                        if (!string.IsNullOrEmpty(data))
                                        {
                                            // The body is parsed as a JSON array. Only payments
                                            // whose paymentMethodCode contains "chargeroom" in any
                                            // letter case are kept, for example "ChargeRoom12".
                                            // Payments without that field are dropped.
                                            List<JObject> roomChargePayments = (from o in JArray.Parse(data)
                                                                  where o["paymentMethodCode"] != null && o["paymentMethodCode"].ToString().ToLower().Contains("chargeroom")
                                                                  select (JObject)o).ToList<JObject>();
                                            if (roomChargePayments != null)
                                            {
                                                foreach (JObject payment in roomChargePayments)
                                                {
                                                    // Reset for each payment so that a reservation
                                                    // matched for an earlier payment does not carry
                                                    // over.
                                                    this.mVenueAccountID = this.mActiveVenue.AccountID;
                                                    // If accountId or receiptNumber is missing, this
                                                    // throws and the pass ends in the general catch.
                                                    string accountId = payment["accountId"].ToString().Trim();
                                                    string receiptNumber = payment["receiptNumber"].ToString().Trim();
                                                    // The room code is whatever remains once
                                                    // "chargeroom" is removed: "ChargeRoom 204" becomes
                                                    // "204". Any letters in the room code are lowercased
                                                    // as well.
                                                    string roomCode = payment["paymentMethodCode"].ToString().ToLower().Replace("chargeroom", "").Trim();
                                                    // The payment is skipped unless it has a room code
                                                    // and neither its receipt number nor its account ID
                                                    // is already stored as POSReceipt. Because
                                                    // receiptExist returns true for empty or "null"
                                                    // text, such payments are skipped too.
                                                    if (!string.IsNullOrEmpty(roomCode) && !this.receiptExist(receiptNumber) && !this.receiptExist(accountId))
                                                    {
                                                        // The room code is looked up as a product. A value
                                                        // of 0 or less means no room was found, and the
                                                        // charge stays aimed at the venue account.
                                                        int id = Convert.ToInt32(SdlCache.GetProductID(roomCode));
                                                        if (0 < id)
                                                        {
                                                            int reservationID = -1;
                                                            // Matches only active reservations with in-house
                                                            // status on that product. The product and status are
                                                            // integers, so they go into the SQL text directly.
                                                            string sQLCommand = "SELECT ReservationID FROM SdReservations WHERE ProductID=" + id.ToString() + " AND ReservationStatusID=" + ((int)ReservationStatusConsts.InHouse).ToString() + " AND IsActive=" + SdlDB.SQLBoolean(true);
                                                            DataTable dataSetTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sQLCommand));
                                                            if (dataSetTable.Rows.Count > 0)
                                                            {
                                                                // When several reservations match, the first row
                                                                // returned is taken.
                                                                reservationID = SdlDB.SQLGetId(dataSetTable.Rows[0].ItemArray[0]);
                                                                // LoadReservation3 fills mRes by ref. Only when it
                                                                // succeeds is the venue account cleared, so that the
                                                                // charge lands on the reservation.
                                                                if (0 < reservationID && SdlDB.DBServer.LoadReservation3(ref this.mRes, reservationID))
                                                                {
                                                                    this.mVenueAccountID = -1;
                                                                }
                                                            }
                                                        }
                                                        // A positive value here means no reservation was
                                                        // loaded, so mRes is replaced with a fresh
                                                        // reservation. This keeps an earlier payment's
                                                        // reservation from being used.
                                                        if (0 < this.mVenueAccountID)
                                                        {
                                                            this.mRes = SdlDB.DBServer.LoadReservation();
                                                        }
                                                        // Second request: fetch the whole account behind the
                                                        // payment, with its lines, gratuity and device name.
                                                        requestStruct = default(RequestStruct);
                                                        requestStruct.UserName = venue.TabletPOSKey;
                                                        requestStruct.Password = venue.TabletPOSAuth;
                                                        requestStruct.URL = baseUrl + "accounts/" + accountId;
                                                        requestStruct.AuthorizeHeader = true;
                                                        requestStruct.Method = "GET";
                                                        requestStruct.ContentType = "application/json";
                                                        requestStruct.LogType = SBase.Utils.LogType.TabletPOS;
                                                        requestStruct.Data = "";
                                                        data = WebRequests.DoWebRequest(requestStruct);
                                                        if (!string.IsNullOrEmpty(data))
                                                        {
                                                            // A body containing "error" or "no such account" in
                                                            // any case skips the payment without logging.
                                                            // Nothing is stored for it, so a later pass inside
                                                            // the date window can try again.
                                                            if (!data.ToLower().Contains("no such account") && !data.ToLower().Contains("error"))
                                                            {
                                                                JObject jObject = JObject.Parse(data);
                                                                // Only closed accounts are posted. Any other status
                                                                // leaves the payment for a later pass while it is
                                                                // still inside the window.
                                                                if (!(jObject["status"].ToString() != "closed"))
                                                                {
                                                                    this.getPosRevenueGroupID(jObject["deviceName"].ToString().Trim());
                                                                    // Totals restart for each account before saveTran
                                                                    // adds to them.
                                                                    this.mTableTotal = 0M;
                                                                    this.mTableTotalTax = 0M;
                                                                    this.mGratuityTotal = 0M;
                                                                    List<JToken> transactionLines = jObject["transactionLines"].ToList<JToken>();
                                                                    if (transactionLines != null)
                                                                    {
                                                                        // saveTran walks each top-level line together with
                                                                        // all of its nested sublines.
                                                                        foreach (JToken transactionLine in transactionLines)
                                                                        {
                                                                            this.saveTran(transactionLine);
                                                                        }
                                                                    }
                                                                    // Gratuity is taken from the account itself and from
                                                                    // each payment line, and all of these amounts are
                                                                    // summed.
                                                                    this.mGratuityTotal += (decimal)jObject["gratuityAmount"];
                                                                    List<JToken> paymentLines = jObject["paymentLines"].ToList<JToken>();
                                                                    if (paymentLines != null)
                                                                    {
                                                                        foreach (JToken paymentLine in paymentLines)
                                                                        {
                                                                            this.mGratuityTotal += (decimal)paymentLine["gratuityAmount"];
                                                                        }
                                                                    }
                                                                    // The charge is posted only when the non-ignored
                                                                    // lines add up to something other than zero.
                                                                    if (this.mTableTotal != 0m)
                                                                    {
                                                                        // A fresh Income transaction, so nothing from the
                                                                        // previous save remains on mTran.
                                                                        this.mTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Income);
                                                                        int chargeAccountID = -1;
                                                                        int chargeReservationID = -1;
                                                                        this.mTran.DateEffective = DateTime.Now;
                                                                        this.mTran.Quantity = 1;
                                                                        this.mTran.ConfResID = -1;
                                                                        // The amount is this payment's amount, not
                                                                        // mTableTotal, so an account settled by several
                                                                        // room-charge payments posts each one separately.
                                                                        this.mTran.Amount = (decimal)payment["amount"];
                                                                        this.mTran.POSReceipt = receiptNumber;
                                                                        this.mTran.POSRevenueID = this.getPosRevenueGroupID(jObject["deviceName"].ToString().Trim());
                                                                        this.mTran.UserID = this.mActiveVenue.InterfaceUserID;
                                                                        this.mTran.Tax1 = 0m;
                                                                        this.mTran.Tax1ID = -1;
                                                                        this.mTran.Tax1Perc = 0.0;
                                                                        // The tax ID and percentage always come from the
                                                                        // default tax, whatever tax the lines carried. Tax1
                                                                        // holds the room charge's share of the summed
                                                                        // tax-included amounts.
                                                                        if (this.mTableTotalTax != 0m)
                                                                        {
                                                                            // Example: lines totalling 100 carrying 15 of tax,
                                                                            // with a payment of 40, give Tax1 = 15 × 40 / 100 =
                                                                            // 6. mTableTotal cannot be zero here because of the
                                                                            // check above.
                                                                            this.mTran.Tax1 = this.mTableTotalTax * this.mTran.Amount / this.mTableTotal;
                                                                            this.mTran.Tax1ID = this.mDefaultTax.mTaxID;
                                                                            this.mTran.Tax1Perc = this.mDefaultTax.mPercentage;
                                                                        }
                                                                        // The account is -1 when a reservation was loaded. A
                                                                        // conference reservation charges its agent instead.
                                                                        chargeAccountID = this.mVenueAccountID;
                                                                        if (this.mRes.IsConference)
                                                                        {
                                                                            chargeAccountID = this.mRes.AgentID;
                                                                        }
                                                                        chargeReservationID = this.mRes.ReservationID;
                                                                        this.mTran.ConfResID = this.mRes.ConfResID;
                                                                        this.mTran.ProductID = posInfo.ProductID;
                                                                        // Reads as the location name followed by the
                                                                        // account's name and the receipt number in brackets,
                                                                        // for example "Restaurant One (Table 5 - 1234)".
                                                                        this.mTran.Comments = restaurant.TabletPOSName + " (" + jObject["name"].ToString().Trim() + " - " + receiptNumber + ")";
                                                                        // The charge is saved only with an interface user, a
                                                                        // POS product and a non-zero amount. Otherwise it is
                                                                        // dropped without logging, and since no transaction
                                                                        // carries this receipt, a later pass inside the
                                                                        // window can pick it up again.
                                                                        if (0 < this.mTran.UserID && 0 < this.mTran.ProductID && this.mTran.Amount != 0m)
                                                                        {
                                                                            // The POS product goes in as the product and -1 as
                                                                            // the expense type, which marks this as a sale line.
                                                                            SdlDB.DBServer.SaveInterface1(ref this.mTran, chargeAccountID, chargeReservationID, this.mTran.ProductID, -1, -1, -1, false, this.mTran.UserID);
                                                                        }
                                                                    }
                                                                    // The gratuity is posted even when mTableTotal was
                                                                    // zero and no charge was saved.
                                                                    if (this.mGratuityTotal != 0m)
                                                                    {
                                                                        // Fresh Expense transaction with no tax, posted to
                                                                        // the same account and reservation as the charge.
                                                                        this.mTran = SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
                                                                        int tipAccountID = -1;
                                                                        int tipReservationID = -1;
                                                                        this.mTran.DateEffective = DateTime.Now;
                                                                        this.mTran.Quantity = 1;
                                                                        this.mTran.ConfResID = -1;
                                                                        this.mTran.Amount = this.mGratuityTotal;
                                                                        this.mTran.POSReceipt = receiptNumber;
                                                                        this.mTran.POSRevenueID = this.getPosRevenueGroupID(jObject["deviceName"].ToString().Trim());
                                                                        this.mTran.UserID = this.mActiveVenue.InterfaceUserID;
                                                                        this.mTran.Tax1 = 0m;
                                                                        this.mTran.Tax1ID = -1;
                                                                        this.mTran.Tax1Perc = 0.0;
                                                                        tipAccountID = this.mVenueAccountID;
                                                                        if (this.mRes.IsConference)
                                                                        {
                                                                            tipAccountID = this.mRes.AgentID;
                                                                        }
                                                                        tipReservationID = this.mRes.ReservationID;
                                                                        this.mTran.ConfResID = this.mRes.ConfResID;
                                                                        // GratuityDebit is the expense type; the save below
                                                                        // needs it to be positive.
                                                                        this.mTran.ExpenseTypeID = (int)ExpenseTypeConsts.GratuityDebit;
                                                                        this.mTran.Comments = restaurant.TabletPOSName + " (" + jObject["name"].ToString().Trim() + " - " + receiptNumber + ")";
                                                                        // Same guard as the charge, but with the expense
                                                                        // type in place of the product.
                                                                        if (0 < this.mTran.UserID && 0 < this.mTran.ExpenseTypeID && this.mTran.Amount != 0m)
                                                                        {
                                                                            // Passes -1 as the product and the expense type in
                                                                            // its place, the reverse of the charge save.
                                                                            SdlDB.DBServer.SaveInterface1(ref this.mTran, tipAccountID, tipReservationID, -1, this.mTran.ExpenseTypeID, -1, -1, false, this.mTran.UserID);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (WebException ex)
                {
                    // The log text comes from the HTTP response when there is one, otherwise from
                    // the exception message.
                    string logText = "";
                    if (ex.Response != null)
                    {
                        HttpWebResponse httpWebResponse = (HttpWebResponse)ex.Response;
                        if (httpWebResponse != null)
                        {
                            // Prefers the status description and falls back to the status code
                            // name, such as "Unauthorized".
                            if (string.IsNullOrEmpty(httpWebResponse.StatusDescription))
                            {
                                logText = httpWebResponse.StatusCode.ToString();
                            }
                            else
                            {
                                logText = httpWebResponse.StatusDescription;
                            }
                        }
                        else if (!string.IsNullOrEmpty(ex.Message))
                        {
                            logText = ex.Message;
                        }
                    }
                    else if (!string.IsNullOrEmpty(ex.Message))
                    {
                        logText = ex.Message;
                    }
                    // When no text could be found, nothing is logged.
                    if (!string.IsNullOrEmpty(logText))
                    {
                        SdlDB.WriteLog(logText, SdlDB.LogType.TabletPOS);
                    }
                }
                catch (Exception e)
                {
                    // Any other failure, including JSON parse errors or a missing field, is logged
                    // in full. The rest of the pass is abandoned.
                    SdlDB.WriteLog(e, SdlDB.LogType.TabletPOS);
                }
                finally
                {
                    // Runs after every pass that got past the busy check, so callerFinishedFunc
                    // fires even when no venues or no POS product were found.
                    this.mIsBusy = false;
                    if (this.callerFinishedFunc != null)
                    {
                        this.callerFinishedFunc();
                    }
                }
            }
        }

        /// <summary>
        /// Adds one transaction line and then its sublines, depth-first, to the shared totals. An
        /// ignored SKU adds nothing itself, but its sublines are still visited. For example, a
        /// "9950" line of 5 with a subline of 3 adds only 3.
        /// </summary>
        private void saveTran(JToken pToken)
        {
            // itemSku is compared as text, and a line without itemSku throws.
            if (!this.mIgnored.Contains(pToken["itemSku"].ToString()))
            {
                decimal amount = (decimal)pToken["amount"];
                this.mTableTotal += amount;
                // Tax is counted only when activeTax is present, is not empty and has taxIncluded
                // set to true. The tax is worked out at the default tax rate, not at the line's
                // own rate.
                if (pToken["activeTax"] != null && !string.IsNullOrEmpty(pToken["activeTax"].ToString()) && (bool)pToken["activeTax"]["taxIncluded"])
                {
                    this.mTableTotalTax += SdlCache.CalculateTax(amount, this.mDefaultTax.mTaxID);
                }
            }
            // Recursion stops at lines whose subLines list is empty.
            List<JToken> subLines = pToken["subLines"].ToList<JToken>();
            if (subLines != null)
            {
                foreach (JToken subLine in subLines)
                {
                    this.saveTran(subLine);
                }
            }
        }

        /// <summary>
        /// Returns the revenue group of the first terminal whose TermNo exactly equals the device
        /// name; the caller trims the name first. It returns -1 when nothing matches or the
        /// terminals were not loaded.
        /// </summary>
        private int getPosRevenueGroupID(string pTermNo)
        {
            if (this.mPosTerminals != null && this.mPosTerminals.PosTerminals != null)
            {
                foreach (SdlPosTerminal sdlPosTerminal in this.mPosTerminals.PosTerminals)
                {
                    if (sdlPosTerminal.TermNo == pTermNo)
                    {
                        return sdlPosTerminal.RevGroup;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns true when the receipt should count as already posted. Empty text and the literal
        /// text "null" count as posted, so callers skip them.
        /// </summary>
        private bool receiptExist(string pReceipt)
        {
            bool result;
            if (string.IsNullOrEmpty(pReceipt))
            {
                result = true;
            }
            else if (pReceipt == "null")
            {
                result = true;
            }
            else
            {
                // Counts SdTransactions rows with this POSReceipt. The value is passed through
                // SdlDB.SQLString before it is placed in the WHERE clause.
                result = (SdlDB.DBServer.CountRows("SdTransactions", " WHERE POSReceipt=" + SdlDB.SQLString(pReceipt, true)) > 0);
            }
            return result;
        }

        /// <summary>
        /// One polled location: the name is used in transaction comments, and the code is sent as
        /// businessLocationId.
        /// </summary>
        private struct Restaurant
        {
            public string TabletPOSName;

            public string TabletPOSCode;
        }

        /// <summary>
        /// Credentials shared by a group of locations, plus the list of locations to poll with
        /// them.
        /// </summary>
        private struct Venue
        {
            public string TabletPOSKey;

            public string TabletPOSAuth;

            public List<TabletPOS.Restaurant> Restaurants;
        }
    }
}
