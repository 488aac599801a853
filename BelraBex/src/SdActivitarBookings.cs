/*
 * Turns a booking from the Activitar service into an income transaction on a reservation, and can
 * later detach a transaction from such a booking. ProcessAndSaveNewBooking first makes sure there
 * is an active Activities product category and an active product named after the service, creating
 * or reactivating them. It then either updates the transaction given by TransactionID or saves a
 * new one, with the amount and the first tax taken from the booking. UnlinkTransaction clears the
 * three Activitar fields again. Category and product changes are saved before the transaction, so
 * they remain even when the transaction save fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdActivitarBookings
    {
        /// <summary>
        /// Booking data passed in by the caller; a TransactionID above zero selects updating that
        /// transaction, otherwise a new one is made for ReservationID and ContactID.
        /// </summary>
        public struct BookingInfo
        {
            public int ReservationID { get; set; }
            public int ContactID { get; set; }
            public int TransactionID { get; set; }

            public string SemperIntegratorReference { get; set; }
            public string BasketToken { get; set; }
            public string BookingToken { get; set; }

            // http://partner-docs.activitar.com/service_bundle_availability.html
            public string ServiceName { get; set; }

            // http://partner-docs.activitar.com/object_basket.html
            public decimal TotalAmount { get; set; }

            // http://partner-docs.activitar.com/service_bundle_availability.html
            public DateTime ActivityDate { get; set; }
            /// <summary>
            /// Start and end times are used as text and only in the transaction comments.
            /// </summary>
            public string StartTime { get; set; }
            public string EndTime { get; set; }
        }

        /// <summary>
        /// Compared against product type names without regard to case, so an existing category
        /// called activities is reused.
        /// </summary>
        public static string ACTIVITIES_CATEGORY_NAME { get { return "Activities"; } }

        public static bool ProcessAndSaveNewBooking(BookingInfo pBookingData, int pActiveUserID)
        {
            SdhProductType vActivitiesCategory = getActivitiyCategory();
            // The product name drops everything from " with " on, so sessions of one service led
            // by different instructors share one product.
            SdhProduct vServiceProduct = getActivitiyServiceProduct(getProductServiceName(pBookingData.ServiceName), vActivitiesCategory.ProductTypeID);

            SdhTransaction vTran = new SdhTransaction(Enums.TransactionTypes.Income);
            // Existing transaction?
            if (pBookingData.TransactionID > 0)
            {
                vTran.Load(pBookingData.TransactionID);
                vTran.ActivitarIntegratorReference = pBookingData.SemperIntegratorReference;
                vTran.ActivitarBasketToken = pBookingData.BasketToken;
                vTran.ActivitarBookingToken = pBookingData.BookingToken;
                vTran.Comments = getTranCommentsFromService(pBookingData);
                vTran.DateEffective = pBookingData.ActivityDate;

                // Transactions that belong to a package keep their own amount, product, category
                // and tax; only their Activitar fields, comments and date change.
                if (vTran.PackageID <= 0)
                {
                    // Add / update the amount with the service product
                    vTran.Quantity = 1;
                    vTran.Amount = pBookingData.TotalAmount;
                    vTran.ProductID = vServiceProduct.ProductID;
                    vTran.CategoryID = vActivitiesCategory.ProductTypeID;

                    List<Structs.TaxInfo> vTaxInfos = SdhTaxes.GetTaxInfos(vActivitiesCategory.ProductTypeID, pBookingData.ReservationID);
                    int vTax1ID = -1;
                    decimal vTax1 = 0;
                    // Tax 1
                    double vTax1Perc = 0;
                    string vTaxLabel = "";
                    bool vIsLongStay = false;
                    // Only the first tax entry is applied, and only when it is active; otherwise
                    // Tax1ID stays -1 and the tax 0. CalcTax returns the tax and sets the
                    // long-stay flag and label, and that flag picks the rule percentage over the
                    // normal one.
                    if (vTaxInfos != null && vTaxInfos.Count > 0 && vTaxInfos[0].mIsActive)
                    {
                        vTax1ID = vTaxInfos[0].mTaxID;
                        vTax1 = SdhTransaction.CalcTax(vTran.Amount, vTaxInfos[0].mTaxID, vTran.ProductID, vTran.RateNameID, vTran.DateEffective, out vIsLongStay, ref vTaxLabel, vTran.Quantity);
                        vTax1Perc = vIsLongStay ? vTaxInfos[0].mRulePercentage : vTaxInfos[0].mPercentage;
                    }
                    vTran.Tax1 = vTax1;
                    vTran.Tax1ID = vTax1ID;
                    vTran.Tax1Perc = vTax1Perc;
                    vTran.TaxLabel = vTaxLabel;
                    vTran.IsLongStay = vIsLongStay;
                }
                // Returns true only when the edit succeeds; a failed edit falls through to false.
                if (vTran.EditTransaction(string.Format("Linking transaction to Activitar booking '{0}'", vTran.Comments), pActiveUserID))
                    return true;
            }
            // New transaction
            else
            {
                // IDs of -1 mark a new transaction with no account.
                vTran.TransactionID = -1;
                vTran.AccountID = -1;
                vTran.ReservationID = pBookingData.ReservationID;
                vTran.ContactID = pBookingData.ContactID;
                vTran.ActivitarIntegratorReference = pBookingData.SemperIntegratorReference;
                vTran.ActivitarBasketToken = pBookingData.BasketToken;
                vTran.ActivitarBookingToken = pBookingData.BookingToken;
                vTran.Comments = getTranCommentsFromService(pBookingData);
                vTran.DateEffective = pBookingData.ActivityDate;

                vTran.Quantity = 1;
                vTran.Amount = pBookingData.TotalAmount;
                vTran.ProductID = vServiceProduct.ProductID;
                vTran.CategoryID = vActivitiesCategory.ProductTypeID;

                List<Structs.TaxInfo> vTaxInfos = SdhTaxes.GetTaxInfos(vActivitiesCategory.ProductTypeID, pBookingData.ReservationID);
                int vTax1ID = -1;
                decimal vTax1 = 0;
                // Tax 1
                double vTax1Perc = 0;
                string vTaxLabel = "";
                bool vIsLongStay = false;
                // Same tax steps as for an existing transaction.
                if (vTaxInfos != null && vTaxInfos.Count > 0 && vTaxInfos[0].mIsActive)
                {
                    vTax1ID = vTaxInfos[0].mTaxID;
                    vTax1 = SdhTransaction.CalcTax(vTran.Amount, vTaxInfos[0].mTaxID, vTran.ProductID, vTran.RateNameID, vTran.DateEffective, out vIsLongStay, ref vTaxLabel, vTran.Quantity);
                    vTax1Perc = vIsLongStay ? vTaxInfos[0].mRulePercentage : vTaxInfos[0].mPercentage;
                }
                vTran.Tax1 = vTax1;
                vTran.Tax1ID = vTax1ID;
                vTran.Tax1Perc = vTax1Perc;
                vTran.TaxLabel = vTaxLabel;
                vTran.IsLongStay = vIsLongStay;

                // Only a successful save writes the activity log entry; the edit path records its
                // note through the EditTransaction message instead.
                if (vTran.SaveNew(-1, pBookingData.ReservationID, vServiceProduct.ProductID, -1, false, pActiveUserID))
                {
                    SdlActivityLog.AddActivity(string.Format("Activitar booking '{0}' created", vTran.Comments), Enums.ActivityCategory.Transaction, pBookingData.ReservationID, pActiveUserID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Example: "Kayaking with guide" becomes "Kayaking"; only the first " with " counts, the
        /// match is case-sensitive so " With " stays, and a null name throws.
        /// </summary>
        private static string getProductServiceName(string pServiceName)
        {
            // To stop creation of product names from an activity with an instructor
            if (pServiceName.Contains(" with "))
                pServiceName = pServiceName.Substring(0, pServiceName.IndexOf(" with "));
            return pServiceName;
        }

        /// <summary>
        /// Gives text such as Kayaking (day/month/year 09:00-10:00) from the full service name,
        /// including any " with " part; the / in the format is replaced by the current culture's
        /// date separator.
        /// </summary>
        private static string getTranCommentsFromService(BookingInfo pBookingData)
        {
            return string.Format("{0} ({1:dd/MM/yyyy} {2}-{3})", pBookingData.ServiceName, pBookingData.ActivityDate, pBookingData.StartTime, pBookingData.EndTime);
        }

        /// <summary>
        /// Takes the first product type named Activities in any case and reactivates and saves it
        /// if it is inactive, or else creates and saves a new one for the active venue; either
        /// change is logged under the venue's interface user.
        /// </summary>
        private static SdhProductType getActivitiyCategory()
        {
            SdhProductType vActivitiesCategory = null;
            foreach (SdhProductType vProductType in GarletorCache.ProductTypes)
            {
                if (vProductType.Name.ToLower().Equals(ACTIVITIES_CATEGORY_NAME.ToLower()))
                {
                    vActivitiesCategory = vProductType;
                    break;
                }
            }
            if (vActivitiesCategory != null)
            {
                if (!vActivitiesCategory.IsActive)
                {
                    vActivitiesCategory.IsActive = true;
                    vActivitiesCategory.Save();
                    SdlActivityLog.AddActivity(string.Format("Reactivated product category '{0}' for activitar", vActivitiesCategory.Name), Enums.ActivityCategory.Products, -1, GarletorCache.ActiveVenue.InterfaceUserID);
                }
            }
            else
            {
                SdhProductType vProdType = new SdhProductType();
                vProdType.ProductTypeID = -1;
                vProdType.Name = ACTIVITIES_CATEGORY_NAME;
                vProdType.Description = ACTIVITIES_CATEGORY_NAME;
                vProdType.VenueID = GarletorCache.ActiveVenue.VenueID;
                vProdType.Save();
                SdlActivityLog.AddActivity(string.Format("Created product category '{0}' for activitar", vProdType.Name), Enums.ActivityCategory.Products, -1, GarletorCache.ActiveVenue.InterfaceUserID);
                vActivitiesCategory = vProdType;
            }
            return vActivitiesCategory;
        }

        /// <summary>
        /// The first cached product whose name matches the service name in any case is used; an
        /// inactive match is reactivated with MaySwopForActivity set, and an active match is
        /// returned unchanged. With no match, a new product is created under the Activities
        /// category. An empty name throws.
        /// </summary>
        private static SdhProduct getActivitiyServiceProduct(string pServiceName, int pActivitiesProductTypeID)
        {
            if (string.IsNullOrEmpty(pServiceName))
                throw new Exception("pServiceName may not be empty");

            SdhProduct vServiceProduct = null;
            foreach (SdhProduct vProduct in GarletorCache.Products)
            {
                if (vProduct.Name.ToLower().Equals(pServiceName.ToLower()))
                {
                    vServiceProduct = vProduct;
                    break;
                }
            }
            if (vServiceProduct != null)
            {
                if (!vServiceProduct.IsActive)
                {
                    vServiceProduct.IsActive = true;
                    vServiceProduct.MaySwopForActivity = true;
                    vServiceProduct.Save();
                    SdlActivityLog.AddActivity(string.Format("Reactivated product '{0}' for activitar", vServiceProduct.Name), Enums.ActivityCategory.Products, vServiceProduct.ProductID, GarletorCache.ActiveVenue.InterfaceUserID);
                }
            }
            else
            {
                SdhProduct vProduct = new SdhProduct();
                vProduct.ProductID = -1;
                vProduct.ProductTypeID = pActivitiesProductTypeID;
                vProduct.Name = pServiceName;
                vProduct.Description = pServiceName;
                vProduct.VenueID = GarletorCache.ActiveVenue.VenueID;
                vProduct.MaySwopForActivity = true;
                vProduct.Save();
                SdlActivityLog.AddActivity(string.Format("Created product '{0}' for activitar", vProduct.Name), Enums.ActivityCategory.Products, vProduct.ProductID, GarletorCache.ActiveVenue.InterfaceUserID);
                vServiceProduct = vProduct;
            }

            return vServiceProduct;
        }

        /// <summary>
        /// Returns false when no transaction with that ID is loaded or it has no booking token;
        /// otherwise clears the integrator reference and both tokens, leaves amount, product and
        /// tax as they were, and returns the edit result.
        /// </summary>
        public static bool UnlinkTransaction(int pTransactionID, int pActiveUserID)
        {
            SdhTransaction vTransaction = new SdhTransaction(Enums.TransactionTypes.Income);
            vTransaction.Load(pTransactionID);
            if (vTransaction == null || vTransaction.TransactionID <= 0)
                return false;
            // The old token and comments are kept so the edit message can still name the booking
            // after the fields are cleared.
            string tmpToken = vTransaction.ActivitarBookingToken;
            string tmpComments = vTransaction.Comments;
            // Does not appear to be that is a/c to Activiar system
            if (string.IsNullOrEmpty(tmpToken))
                return false;
            // Remove links
            vTransaction.ActivitarIntegratorReference = string.Empty;
            vTransaction.ActivitarBasketToken = string.Empty;
            vTransaction.ActivitarBookingToken = string.Empty;
            return vTransaction.EditTransaction(string.Format("Removing links to the Activitar booking '{0}', '{1}'", tmpToken, tmpComments), pActiveUserID);
        }
    }
}
