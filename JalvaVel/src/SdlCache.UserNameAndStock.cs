using BelraBex;

namespace JalvaVel
{
    public partial class SdlCache
    {
        /// <summary>
        /// The user's display name (as DisplayName(int userID)); empty for no user.
        /// </summary>
        public static string DisplayName(SdlUser pUser)
        {
            return pUser == null ? "" : GetUserDisplayName(pUser.UserID);
        }

        /// <summary>
        /// The product's balance in the storage area (units on hand there).
        /// </summary>
        public static decimal getUnitsAvailableInStorageArea(SdhProduct pProduct, int pStorageAreaID)
        {
            return SdlDB.DBServer.GetProductBalanceInStorageArea(pProduct.ProductID, pStorageAreaID);
        }
    }
}
