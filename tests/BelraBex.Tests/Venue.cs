using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers;
using static BelraBex.Structs;

namespace BelraBex.Tests
{
    /// <summary>
    /// The server's joining: DatabaseHandler on the SQL Server stand-in (scripts/start-db.sh), the server-side
    /// SdlCache on the seeded venue, and the setup the jobs need (a room, a stock product in a store, a guest),
    /// created once per run through the project's own Save methods, with fresh IDs from SsSequences.
    /// </summary>
    internal static class Venue
    {
        public const int User = 1;
        private static readonly object mLock = new object();
        private static bool mReady;
        public static int RoomID, StockProductID, StoreID;
        private static int mNextStay = 30;

        public static void Use()
        {
            lock (mLock)
            {
                if (mReady) return;
                TestDatabase.Use();

                RoomID = NewProduct(Enums.ProductTypeTypes.IsAccommodation, "Room " + Tag(), false);
                StockProductID = NewProduct(Enums.ProductTypeTypes.NonAccommodation, "Wine " + Tag(), true);
                StorageArea lStore = new StorageArea { Name = "Cellar " + Tag(), IsActive = true };
                if (!lStore.Save()) throw new Exception("storage area not saved");
                StoreID = lStore.AreaID;
                SdlCache.Products = null;
                SdlCache.ProductTypes = null;
                SdlCache.StorageAreas = null;
                mReady = true;
            }
        }

        public static string Tag()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        private static int NewProduct(Enums.ProductTypeTypes pType, string pName, bool pStock)
        {
            SdhProductType lType = new SdhProductType { VenueID = 1, ProductTypeType = pType, Name = pName + " type", IsActive = true, MaxPax = 2 };
            if (!lType.Save()) throw new Exception("product type not saved");
            SdhProduct lProduct = new SdhProduct { ProductTypeID = lType.ProductTypeID, VenueID = 1, Name = pName, IsActive = true, IsStockItem = pStock, Price = 100m };
            if (!lProduct.Save()) throw new Exception("product not saved");
            return lProduct.ProductID;
        }

        public static int NewContact(string pFirst, string pLast)
        {
            SdlContact lContact = new SdlContact { Firstname = pFirst, Lastname = pLast };
            if (!lContact.Save(User)) throw new Exception("contact not saved");
            return lContact.ContactID;
        }

        /// <summary>A one-room reservation made the way the new-reservation wizard makes it.</summary>
        public static int NewReservation(int pContactID, int pNights = 2)
        {
            // each stay takes its own dates, so the room is free for it
            int lFrom = System.Threading.Interlocked.Add(ref mNextStay, pNights + 5) - pNights - 5;
            NewReservationWizardDetails lDetails = new NewReservationWizardDetails
            {
                ReservationID = -1,
                ActiveUserID = User,
                ContactID = pContactID,
                StartDate = DateTime.Today.AddDays(lFrom),
                EndDate = DateTime.Today.AddDays(lFrom + pNights),
                Account = new AccountsStruct { mAccountID = -1 },
                PayByAccount = new AccountsStruct { mAccountID = -1 },
                GroupName = "",
                SelectedRooms = new List<SelectedRoomsDetails> { new SelectedRoomsDetails { ProductID = RoomID, Adults = 2 } },
                RateNameID = -1,
                CustomRateNameID = -1,
                Is24Hours = true
            };
            ResponseStruct lResult = SdhReservation.CreateNewReservation(lDetails, RoomID, "T1");
            if (lResult.ID <= 0) throw new Exception("reservation not created: " + lResult.MessageText);
            return lResult.ID;
        }
    }
}
