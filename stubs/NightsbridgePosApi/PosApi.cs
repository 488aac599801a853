// Stands in for the NightsBridge POS API client (NightsbridgePosApi.Api.PosApi and its models), a commercial
// web-API client that can't be had here. It keeps one in-memory property per BBID: the in-house rooms that a run
// or test registers with AddInHouseGuest, and the extras and payments posted to their accounts, each given an id.
using System;
using System.Collections.Generic;
using System.Linq;
using NightsbridgePosApi.Models;

namespace NightsbridgePosApi.Api
{
    public class PosApi
    {
        private static readonly Dictionary<string, PosApi> mProperties = new Dictionary<string, PosApi>();
        private readonly string mBBID;
        private readonly List<HouseGuest> mHouseGuests = new List<HouseGuest>();
        private int mLastID;

        public List<Extra> Extras { get; } = new List<Extra>();
        public List<Payment> Payments { get; } = new List<Payment>();

        public PosApi(string pBBID)
        {
            mBBID = pBBID ?? string.Empty;
            lock (mProperties)
            {
                PosApi known;
                if (mProperties.TryGetValue(mBBID, out known))
                {
                    mHouseGuests = known.mHouseGuests; Extras = known.Extras; Payments = known.Payments;
                }
                else if (mBBID.Length > 0)
                    mProperties[mBBID] = this;
            }
        }

        /// <summary>Online when the venue has a BBID.</summary>
        public bool IsOnline()
        {
            return mBBID.Length > 0;
        }

        public void AddInHouseGuest(HouseGuest pGuest)
        {
            mHouseGuests.Add(pGuest);
        }

        /// <summary>The rooms in house on some day between pFrom and pTo.</summary>
        public InHouseGuests GetInHouseRooms(DateTime pFrom, DateTime pTo)
        {
            return new InHouseGuests
            {
                HouseGuests = mHouseGuests.Where(g => g.ArrivalDate.Date <= pTo.Date && g.DepartureDate.Date >= pFrom.Date).ToList()
            };
        }

        public PostResult CreateExtra(string pAccountID, Extra pExtra)
        {
            if (!IsOnline() || pExtra == null) return null;
            pExtra.ExtraID = ++mLastID;
            Extras.Add(pExtra);
            return new PostResult { AccountID = int.Parse(pAccountID), ExtraID = pExtra.ExtraID };
        }

        public PostResult CreatePayment(string pAccountID, Payment pPayment)
        {
            if (!IsOnline() || pPayment == null) return null;
            pPayment.ExtraID = ++mLastID;
            Payments.Add(pPayment);
            return new PostResult { AccountID = int.Parse(pAccountID), ExtraID = pPayment.ExtraID };
        }
    }
}

namespace NightsbridgePosApi.Models
{
    public class InHouseGuests
    {
        public List<HouseGuest> HouseGuests { get; set; }
    }

    public class HouseGuest
    {
        public int BookingID { get; set; }
        public int AccountID { get; set; }
        public int RoomID { get; set; }
        public string RoomName { get; set; }
        public DateTime ArrivalDate { get; set; }
        public DateTime DepartureDate { get; set; }
        public List<Client> Clients { get; set; }
    }

    public class Client
    {
        public int ClientID { get; set; }
        public string FirstName { get; set; }
        public string Lastname { get; set; }
        public string FullName { get; set; }
    }

    public class Extra
    {
        public int ExtraID { get; set; }
        public int AccountID { get; set; }
        public int RoomID { get; set; }
        public DateTime TranDate { get; set; }
        public string Reference { get; set; }
        public string StockCode { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class Payment
    {
        public enum PaymentTypes { Cash, Cheque, CreditCard, InternetTransfer, OtherFoodAndBev }

        public int ExtraID { get; set; }
        public int AccountID { get; set; }
        public DateTime TranDate { get; set; }
        public string Reference { get; set; }
        public decimal Amount { get; set; }
        public PaymentTypes TranType { get; set; }
    }

    /// <summary>What the API answers to a posted extra or payment.</summary>
    public class PostResult
    {
        public int AccountID { get; set; }
        public int ExtraID { get; set; }
    }
}
