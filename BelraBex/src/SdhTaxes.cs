/*
 * Reads and writes tax definitions and the links that attach taxes to product types, reservations,
 * quote products and levies, and works out which tax percentage applies. Tax rows are read from
 * SdlTaxes by LoadAll and are looked up afterwards through the in-memory list SdlCache.Taxes,
 * which Save keeps in step after each insert or update. Link lookups query a link table for tax
 * IDs and then resolve those IDs against that cached list through the private GetTaxInfos, so an
 * ID that is not in the cache is left out of the result. GetTaxPercentage switches to a tax's
 * long-stay percentage when the tax's rule is active and the stay length or the rate qualifies.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.Common;
using SBase;
using DatabaseHandlers.DatabaseInterface;
using System.Collections.Generic;
using System.Linq;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace BelraBex
{
    public class SdhTaxes
    {
        /// <summary>
        /// Pairs the tax and the product of one SdQuoteProducts row, as read by
        /// GetQuoteTaxIDs(int); rows without a tax still produce an entry.
        /// </summary>
        public struct QuoteTaxModel
        {
            public int TaxID { get; set; }
            public int ProductID { get; set; }
        }

        #region Load All
        /// <summary>
        /// Builds a fresh list with one TaxInfo per SdlTaxes row, ordered by TaxID, so the list's
        /// order matches the order Save keeps when it appends to the cache.
        /// </summary>
        public static List<TaxInfo> LoadAll()
        {
            List<TaxInfo> list = null;
            try
            {
                string stm;
                list = new List<TaxInfo>();
                // The reader below reads by column position, so the order of this column list must
                // stay in step with the indexes 0 to 11 used there.
                stm = "SELECT  TaxID,"
                    + "VenueID,"
                    + "Name,"
                    + "Description,"
                    + "RefNumber,"
                    + "Percentage,"
                    + "IsActive,"
                    + "RuleDays,"
                    + "RuleActive,"
                    + "RulePercentage,"
                    + "RuleRefNumber,"
                    + "RuleInclPackages "
                    + "FROM SdlTaxes ORDER BY TaxID";

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            TaxInfo rec = new TaxInfo();
                            rec.mTaxID = R.GetInt32(0);
                            rec.mVenueID = R.GetInt32(1);
                            rec.mName = R.GetString(2).Trim();
                            // Only Description and RefNumber are checked for DBNull and mapped to
                            // an empty string; a NULL in any other column makes its typed getter
                            // throw, which the catch below wraps.
                            rec.mDescription = R.IsDBNull(3) ? "" : R.GetString(3).Trim();
                            rec.mTaxNumber = R.IsDBNull(4) ? "" : R.GetString(4).Trim();
                            rec.mPercentage = R.GetDouble(5);
                            rec.mIsActive = R.GetBoolean(6);
                            rec.mRuleDays = R.GetInt32(7);
                            rec.mRuleActive = R.GetBoolean(8);
                            rec.mRulePercentage = R.GetDouble(9);
                            rec.mRuleRefNumber = R.GetInt32(10);
                            rec.mRuleInclPackages = R.GetBoolean(11);
                            list.Add(rec);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, including a connection error or a NULL in a non-nullable column, is
                // rethrown with the original exception kept as the inner exception.
                throw new Exception("Could not load all the Taxes", ex);
            }
            return list;
        }
        #endregion

        #region Save
        /// <summary>
        /// Inserts the tax when its mTaxID is zero or negative, otherwise updates the row with that
        /// TaxID, then mirrors the change into SdlCache.Taxes. Returns true only when the statement
        /// affected exactly one row. The pTaxID argument is not read; the ID always comes from
        /// pTaxInfo.
        /// </summary>
        public static bool Save(int pTaxID, TaxInfo pTaxInfo)
        {
            bool bRes = false;
            string stm;

            // A new tax takes the active venue, is always stored as active, and gets its TaxID
            // from the SdlTaxes sequence before the INSERT text is built, so the new ID is both
            // written to the row and used for the cache lookup below.
            if (pTaxInfo.mTaxID <= 0)
            {
                pTaxInfo.mVenueID = SdlCache.ActiveVenue.VenueID;
                pTaxInfo.mIsActive = true;
                pTaxInfo.mTaxID = SdlSequence.GetNextValue("SdlTaxes");
                // The INSERT lists RuleInclPackages before RulePercentage, unlike the SELECT in
                // LoadAll; the values that follow use the same order as this column list.
                stm = "INSERT INTO SdlTaxes (TaxID,VenueID,Name,Description,RefNumber,Percentage,IsActive,RuleDays,RuleActive,RuleInclPackages,RulePercentage,RuleRefNumber) VALUES ("
                    + Utils.SQLSetIdStr(pTaxInfo.mTaxID) + ","
                    + Utils.SQLSetIdStr(pTaxInfo.mVenueID) + ","
                    + Utils.SQLString(pTaxInfo.mName, false) + ","
                    + Utils.SQLString(pTaxInfo.mDescription, true) + ","
                    + Utils.SQLString(pTaxInfo.mTaxNumber, true) + ","
                    + pTaxInfo.mPercentage.ToString(CultureInfo.InvariantCulture) + ","
                    + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mIsActive) + ","
                    + pTaxInfo.mRuleDays.ToString() + ","
                    + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mRuleActive) + ","
                    + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mRuleInclPackages) + ","
                    + pTaxInfo.mRulePercentage.ToString(CultureInfo.InvariantCulture) + ","
                    + pTaxInfo.mRuleRefNumber.ToString() + ")";
            }
            else
            {
                // The UPDATE rewrites every column except TaxID, including VenueID and IsActive,
                // so the caller's values for those fields replace what is stored.
                stm = "UPDATE SdlTaxes SET "
                    + " VenueID=" + Utils.SQLSetIdStr(pTaxInfo.mVenueID)
                    + ",Name=" + Utils.SQLString(pTaxInfo.mName, false)
                    + ",Description=" + Utils.SQLString(pTaxInfo.mDescription, true)
                    + ",RefNumber=" + Utils.SQLString(pTaxInfo.mTaxNumber, true)
                    + ",Percentage=" + pTaxInfo.mPercentage.ToString(CultureInfo.InvariantCulture)
                    + ",IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mIsActive)
                    + ",RuleDays=" + pTaxInfo.mRuleDays.ToString()
                    + ",RuleActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mRuleActive)
                    + ",RuleInclPackages=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(pTaxInfo.mRuleInclPackages)
                    + ",RulePercentage=" + pTaxInfo.mRulePercentage.ToString(CultureInfo.InvariantCulture)
                    + ",RuleRefNumber=" + pTaxInfo.mRuleRefNumber.ToString()
                    + " WHERE TaxID=" + pTaxInfo.mTaxID.ToString();
            }

            try
            {
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    // Exactly one affected row counts as success; zero rows, for example when no
                    // row has that TaxID, gives false but does not throw.
                    bRes = pDB.ExecuteNonQuery() == 1;
                }
                // Update the cache
                bool bFound = false;
                // The cache is updated whether or not the row count matched; only an exception
                // from the database step skips this part.
                for (int i = 0; i < SdlCache.Taxes.Count; i++)
                    if (SdlCache.Taxes[i].mTaxID == pTaxInfo.mTaxID)
                    {
                        bFound = true;
                        SdlCache.Taxes[i] = pTaxInfo;
                        break;
                    }
                // A TaxID not yet in the cache is appended, and the list is then re-sorted by
                // TaxID into a new list, which replaces SdlCache.Taxes.
                if (!bFound)
                {
                    SdlCache.Taxes.Add(pTaxInfo);
                    SdlCache.Taxes = SdlCache.Taxes.OrderBy(T => T.mTaxID).ToList();
                }
            }
            catch (Exception ex)
            {
                // Wraps the failure with the TaxID, which for a new tax is the sequence value
                // already assigned above.
                throw new Exception("Could not save TaxID=" + pTaxInfo.mTaxID.ToString(), ex);
            }

            return bRes;
        }

        /// <summary>
        /// Returns the Number of visit (days) required to apply a long stay rule
        /// </summary>
        public static int GetRuleDays(int pTaxID)
        {
            // Returns 0 when the cache is null or empty, when no tax has this ID, or when the
            // tax's long-stay rule is inactive; only an active rule returns its mRuleDays.
            int iRuleDays = 0;

            if (SdlCache.Taxes != null && SdlCache.Taxes.Count > 0)
            {
                for (int i = 0; i < SdlCache.Taxes.Count; i++)
                {
                    if (SdlCache.Taxes[i].mTaxID == pTaxID)
                    {
                        if (!SdlCache.Taxes[i].mRuleActive)
                            break;
                        iRuleDays = SdlCache.Taxes[i].mRuleDays;
                        break;
                    }
                }
            }

            return iRuleDays;
        }

        #endregion

        /// <summary>
        /// Runs the ChangeVat stored procedure with the old and new standard and long-stay
        /// percentages from pDate on. It returns false only when the procedure reports "No Tax";
        /// any other reply leaves the result true.
        /// </summary>
        public static bool UpdateTaxPercentages(DateTime pDate, string pOldTaxPercentage, string pNewTaxPercentage,
                                string pOldLongTaxPercentage, string pNewLongTaxPercentage, int pActiveUserID)
        {
            bool pResult = true;
            try
            {
                double pOldVatPerc = Convert.ToDouble(pOldTaxPercentage);
                double pVatPerc = Convert.ToDouble(pNewTaxPercentage);
                double pOldVatPercInterStay = Convert.ToDouble(pOldLongTaxPercentage);
                double pVatPercInterStay = Convert.ToDouble(pNewLongTaxPercentage);
                DataSet ds;

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand("ChangeVat");
                    pDB.SetCommandTimeout(0);
                    pDB.SetCommandType(CommandType.StoredProcedure);

                    pDB.AddParameter("@Date", DbType.DateTime, pDate, ParameterDirection.Input);
                    pDB.AddParameter("@OldTaxPerc", DbType.Double, pOldVatPerc, ParameterDirection.Input);
                    pDB.AddParameter("@TaxPerc", DbType.Double, pVatPerc, ParameterDirection.Input);
                    pDB.AddParameter("@OldLongTaxPerc", DbType.Double, pOldVatPercInterStay, ParameterDirection.Input);
                    pDB.AddParameter("@LongTaxPerc", DbType.Double, pVatPercInterStay, ParameterDirection.Input);
                    // @ReturnValue is passed as an input parameter holding an empty string; the
                    // procedure's outcome is read from the result sets filled below, not from this
                    // parameter.
                    pDB.AddParameter("@ReturnValue", DbType.String, "", ParameterDirection.Input);

                    using (DbDataAdapter da = pDB.CreateAdapter())
                    {
                        ds = new DataSet();
                        // Fill turns each result set returned by the procedure into a table in ds,
                        // and every table is checked the same way below.
                        da.Fill(ds);
                        if (ds != null && ds.Tables != null && ds.Tables.Count > 0)
                        {
                            foreach (DataTable dt in ds.Tables)
                            {
                                // Only the first column of the first row of each table is
                                // examined, and it must be non-null before it is compared with the
                                // reply texts.
                                if (dt.Rows != null && dt.Rows.Count > 0 && dt.Rows[0].ItemArray != null && dt.Rows[0].ItemArray.Length > 0 && dt.Rows[0].ItemArray[0] != null)
                                {
                                    // Every table whose first value is "Success" adds one
                                    // activity-log entry for pActiveUserID, so several such tables
                                    // give several entries.
                                    if (Convert.ToString(dt.Rows[0].ItemArray[0]) == "Success")
                                    {
                                        //Give the acitvity log...
                                        SdlActivityLog.AddActivity("User executed VAT change to the system as of " + pDate.ToLongDateString(), Enums.ActivityCategory.System, -1, pActiveUserID);
                                    }
                                    else if (Convert.ToString(dt.Rows[0].ItemArray[0]) == "No Tax")
                                    {
                                        pResult = false;
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception pEx)
            {
                // The message includes the full text of the inner exception and the inner
                // exception is also kept.
                throw new Exception("Error updating tax Perc :" + pEx.ToString(), pEx);
            }
            return pResult;
        }

        /// <summary>
        /// Returns the name of the first active tax with a non-null name in cache order, or "Vat"
        /// when the cache is null or holds no such tax. Because the cache is kept sorted by TaxID,
        /// this is normally the active tax with the lowest ID.
        /// </summary>
        public static string GetDefaultTaxName()
        {
            string taxName = "Vat"; //Default Name;
            if (SdlCache.Taxes != null)
            {
                foreach (TaxInfo taxInfo in SdlCache.Taxes)
                {
                    if (taxInfo.mIsActive && taxInfo.mName != null)
                    {
                        return taxInfo.mName;
                    }
                }
            }
            return taxName;
        }
        /// <summary>
        /// Uses the same test and the same cache order as GetDefaultTaxName, so both methods pick
        /// the same tax; returns -1 when none qualifies.
        /// </summary>
        public static int GetDefaultTaxID()
        {
            int taxID = -1;
            if (SdlCache.Taxes != null)
            {
                foreach (TaxInfo taxInfo in SdlCache.Taxes)
                {
                    if (taxInfo.mIsActive && taxInfo.mName != null)
                    {
                        return taxInfo.mTaxID;
                    }
                }
            }
            return taxID;
        }

        /// <summary>
        /// Looks the tax up in the cache but returns it only if it is active. An inactive or
        /// unknown ID gives a newly constructed TaxInfo, so callers such as GetTaxPercentage get
        /// its default field values instead of an error.
        /// </summary>
        public static TaxInfo GetTaxInfo(int pTaxID)
        {
            TaxInfo taxInfo = new TaxInfo();

            if (SdlCache.Taxes != null)
            {
                foreach (TaxInfo ti in SdlCache.Taxes)
                {
                    if (ti.mIsActive && ti.mTaxID == pTaxID)
                    {
                        return ti;
                    }
                }
            }

            return taxInfo;
        }

        #region GetTaxPercentage
        /// <summary>
        /// Passing -1 as the product ID makes the long-stay branch of the full overload skip, so
        /// this form always returns the tax's base percentage, or the default of an empty TaxInfo
        /// when the tax is not active.
        /// </summary>
        public static decimal GetTaxPercentage(int pTaxID, int pRateNameID)
        {
            return GetTaxPercentage(pTaxID, -1, pRateNameID, DateTime.Now, DateTime.Now, false);
        }

        /// <summary>
        /// Get the Tax percentage for the given product in pDateEffective.
        /// </summary>
        public static decimal GetTaxPercentage(int pTaxID, int pProductID, int pRateNameID, DateTime pDateEffective)
        {
            // Arrival and departure both default to now, giving a zero-day stay; for a product
            // that is not accommodation, the day-count test below can therefore only pass when
            // RuleDays is negative, so in practice the base percentage is returned.
            DateTime pDateArrival = DateTime.Now;
            DateTime pDateDeparture = DateTime.Now;
            bool pLongStay = false;

            if (pProductID > 0 && SdhProducts.IsAccommodation(pProductID))
            {
                // For accommodation, the stay dates and any forced long-stay flag come from the
                // reservation data for this product on pDateEffective.
                SdhReservation.GetArrivalDepartureDate(pProductID, pDateEffective, -1, out pDateArrival, out pDateDeparture);
                pLongStay = SdhReservation.getForceLongStayRule(pProductID, pDateEffective);
            }

            return GetTaxPercentage(pTaxID, pProductID, pRateNameID, pDateArrival, pDateDeparture, pLongStay);
        }

        /// <summary>
        /// Starts from the tax's base percentage and switches to mRulePercentage when the tax's
        /// rule is active, a real product is given and pNoLongStay is false, and the stay
        /// qualifies. Accommodation always qualifies then; any other product qualifies only when
        /// the rule includes packages and the rate name is a package.
        /// </summary>
        public static decimal GetTaxPercentage(int pTaxID, int pProductID, int pRateNameID, DateTime pDateArrival, DateTime pDateDeparture, bool pForceLongStayRule, bool pNoLongStay = false)
        {
            TaxInfo pTax = GetTaxInfo(pTaxID);
            decimal pTaxPerc = (decimal)pTax.mPercentage;

            // If it is a long stay, check if the reservation qualifies and set the percentage
            if (pTax.mRuleActive && pProductID > 0 && !pNoLongStay)
            {
                // TimeSpan.Days counts whole days and the test is strictly greater. With RuleDays
                // 28, a 30-day stay qualifies (30 > 28), but a stay of exactly 28 days, or 28 days
                // and some hours, does not. pForceLongStayRule bypasses the count.
                if (pForceLongStayRule || (pDateDeparture - pDateArrival).Days > pTax.mRuleDays)
                {
                    if (SdhProducts.IsAccommodation(pProductID))
                    {
                        // Double to decimal conversion of the stored percentage; the value is not
                        // rounded here.
                        pTaxPerc = (decimal)pTax.mRulePercentage;
                    }
                    // If the Rule includes packages, check if so
                    else if (pTax.mRuleInclPackages && SdhProducts.IsNonAccommodation(pProductID) && SdhRateNames.IsPackage(pRateNameID))
                    {
                        pTaxPerc = (decimal)pTax.mRulePercentage;
                    }
                }
            }
            return pTaxPerc;
        }
        #endregion

        #region GetTaxes
        /// <summary>
        /// Returns null unless the quote ID is positive, the product's type is accommodation, and
        /// the quote has at least one row for that product. Otherwise each TaxID read for the quote
        /// and product is resolved against the cache.
        /// </summary>
        public static List<TaxInfo> GetQuoteAccomTaxInfos(int pQuoteID, int pProductID)
        {
            List<int> taxIDs = null;
            int productTypeID = SdlCache.GetProductTypeID(pProductID);

            if (pQuoteID > 0 && SdhProducts.IsTypeAccommodation(productTypeID))
            {
                taxIDs = GetQuoteTaxIDs(pQuoteID, pProductID);
            }
            if (taxIDs == null)
            {
                return null;
            }
            return GetTaxInfos(taxIDs);
        }

        /// <summary>
        /// Chooses the tax IDs for an accommodation reservation. If the reservation belongs to a
        /// conference, the conference's reservation-level taxes are used instead of its own. If
        /// that gives nothing, or the product type is not accommodation, or no reservation is
        /// given, the product type's default taxes are used.
        /// </summary>
        public static List<TaxInfo> GetTaxInfos(int pProductTypeID, int pReservationID)
        {
            List<int> taxIDs = null;

            if (pReservationID > 0 && SdhProducts.IsTypeAccommodation(pProductTypeID))
            {
                // A positive conference ID is looked up in SxReservationTax as a reservation ID,
                // so the conference's own link rows decide the taxes for all reservations in it.
                int conferenceID = SdhReservation.GetConferenceID(pReservationID);
                if (conferenceID > 0)
                {
                    taxIDs = GetReservationTaxIDs(conferenceID);
                }
                else
                {
                    taxIDs = GetReservationTaxIDs(pReservationID);
                }
            }

            if (taxIDs != null)
            {
                // Get the taxes for the ProductType if the reservation is empty...
                if (taxIDs.Count <= 0)
                {
                    taxIDs = GetTaxIDs(pProductTypeID);
                }
            }
            else
            {
                // Get the taxes for the ProductType if the reservation is empty...
                taxIDs = GetTaxIDs(pProductTypeID);
            }
            // Null here means that neither the reservation nor the product type has any tax
            // linked.
            if (taxIDs == null)
            {
                return null;
            }

            return GetTaxInfos(taxIDs);
        }

        /// <summary>
        /// Returns null for a non-positive levy ID. Because GetLevyTaxIDs returns an empty list
        /// rather than null when a levy has no links, a levy without taxes gives an empty list
        /// here.
        /// </summary>
        public static List<TaxInfo> GetLevyTaxInfos(int pLevyID)
        {
            List<int> taxIDs = GetLevyTaxIDs(pLevyID);
            if (taxIDs == null)
            {
                return null;
            }
            return GetTaxInfos(taxIDs);
        }

        /// <summary>
        /// Maps IDs to cached TaxInfo entries in the order of taxIDs. An ID not in the cache is
        /// dropped, a repeated ID is added twice, and inactive taxes are kept. The result can be an
        /// empty list; null comes only from a null cache or a null input.
        /// </summary>
        private static List<TaxInfo> GetTaxInfos(List<int> taxIDs)
        {
            List<TaxInfo> taxes = null;
            int i;

            if (SdlCache.Taxes == null)
            {
                return null;
            }
            if (taxIDs == null)
            {
                return null;
            }
            taxes = new List<TaxInfo>(taxIDs.Count);

            foreach (int id in taxIDs)
            {
                for (i = 0; i < SdlCache.Taxes.Count; i++)
                {
                    if (SdlCache.Taxes[i].mTaxID == id)
                    {
                        taxes.Add(SdlCache.Taxes[i]);
                        break;
                    }
                }
            }
            return taxes;
        }

        /// <summary>
        /// Returns the TaxIDs linked to a product type in SxProductTypeTax, or null for a
        /// non-positive ID or when the type has no links, never an empty list.
        /// </summary>
        public static List<int> GetTaxIDs(int productTypeID)
        {
            List<int> taxIDs = null;

            if (productTypeID <= 0)
            {
                return null;
            }
            taxIDs = new List<int>();
            try
            {
                string stm;
                string Where = "WHERE ProductTypeID=" + productTypeID.ToString();
                stm = "SELECT TaxID FROM SxProductTypeTax " + Where;
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            taxIDs.Add(R.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Taxes on a ProductTypeID=" + productTypeID.ToString(), ex);
            }
            if (taxIDs.Count > 0)
            {
                return taxIDs;
            }
            return null;
        }

        /// <summary>
        /// True when the reservation has at least one row in SxReservationTax.
        /// </summary>
        public static bool ReservervationTaxIDsSelected(int pReservationID)
        {
            return Utils.CountRows("SxReservationTax", "WHERE ReservationID=" + pReservationID.ToString()) > 0;
        }

        public static bool QuoteTaxIDsSelected(int pQuoteID, int pProductID)
        {
            return Utils.CountRows("SdQuoteProducts", "WHERE TaxID IS NOT NULL AND QuoteID=" + pQuoteID.ToString() + "AND ProductID=" + pProductID.ToString()) > 0;
        }

        /// <summary>
        /// Reads every product row of a quote with its TaxID. SQLGetId is used so that a NULL TaxID
        /// can be read. Returns null for a non-positive quote ID or a quote with no rows.
        /// </summary>
        public static List<SdhTaxes.QuoteTaxModel> GetQuoteTaxIDs(int pQuoteID)
        {
            List<SdhTaxes.QuoteTaxModel> taxIDs = null;

            if (pQuoteID <= 0)
            {
                return null;
            }

            taxIDs = new List<SdhTaxes.QuoteTaxModel>();
            try
            {
                string stm;
                stm = "SELECT TaxID, ProductID FROM SdQuoteProducts WHERE QuoteID=" + pQuoteID.ToString();
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            SdhTaxes.QuoteTaxModel model = new SdhTaxes.QuoteTaxModel();
                            model.TaxID = pDB.SQLGetId(R, 0);
                            model.ProductID = pDB.SQLGetId(R, 1);
                            taxIDs.Add(model);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Taxes on a QuoteID=" + pQuoteID.ToString(), ex);
            }
            if (taxIDs.Count > 0)
            {
                return taxIDs;
            }
            return null;
        }

        /// <summary>
        /// Returns the TaxIDs of the quote rows for one product, or null when the quote ID is not
        /// positive or no rows match. The product ID itself is not range-checked.
        /// </summary>
        public static List<int> GetQuoteTaxIDs(int pQuoteID, int pProductID)
        {
            List<int> taxIDs = null;

            if (pQuoteID <= 0)
            {
                return null;
            }
            taxIDs = new List<int>();

            try
            {
                string stm;
                string Where = "WHERE QuoteID=" + pQuoteID.ToString() + "AND ProductID =" + pProductID.ToString();
                stm = "SELECT TaxID FROM SdQuoteProducts " + Where;

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            taxIDs.Add(pDB.SQLGetId(R, 0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Taxes on a QuoteID=" + pQuoteID.ToString(), ex);
            }
            if (taxIDs.Count > 0)
            {
                return taxIDs;
            }
            return null;
        }

        /// <summary>
        /// Returns null for a non-positive reservation ID or when no link rows exist, so callers
        /// that test Count for emptiness only see a non-empty list or null.
        /// </summary>
        public static List<int> GetReservationTaxIDs(int pReservationID)
        {
            List<int> taxIDs = null;

            if (pReservationID <= 0)
            {
                return null;
            }
            taxIDs = new List<int>();

            try
            {
                string stm;
                string Where = "WHERE ReservationID=" + pReservationID.ToString();
                stm = "SELECT TaxID FROM SxReservationTax " + Where;

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            taxIDs.Add(R.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Taxes on a RateNameID=" + pReservationID.ToString(), ex);
            }
            if (taxIDs.Count > 0)
            {
                return taxIDs;
            }
            return null;
        }

        /// <summary>
        /// Unlike the other ID readers, this one returns the list even when it is empty; only a
        /// non-positive levy ID gives null.
        /// </summary>
        public static List<int> GetLevyTaxIDs(int pLevyID)
        {
            List<int> taxIDs = null;

            if (pLevyID <= 0)
            {
                return null;
            }
            taxIDs = new List<int>();

            try
            {
                string stm;
                string Where = "WHERE LevyID=" + pLevyID.ToString();
                stm = "SELECT TaxID FROM SxLevyTax " + Where;

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        while (R.Read())
                        {
                            taxIDs.Add(R.GetInt32(0));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Taxes used by LevyID=" + pLevyID.ToString(), ex);
            }

            return taxIDs;
        }
        #endregion

        #region PutTaxes
        /// <summary>
        /// Replaces all tax links of a product type: the existing rows are deleted first, then one
        /// row is inserted per ID, each with its own LinkID from the sequence. A null list just
        /// clears the links. Returns false for a non-positive type ID or when any insert affects no
        /// row, but the loop goes on with the remaining IDs.
        /// </summary>
        public static bool PutTaxes(int pProductTypeID, List<int> pTaxIDs)
        {
            if (pProductTypeID <= 0)
            {
                return false;
            }
            int LinkID;
            bool bRes = true;
            try
            {
                string stm;
                stm = "DELETE FROM SxProductTypeTax WHERE ProductTypeID=" + pProductTypeID.ToString();
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    pDB.ExecuteNonQuery();

                    // insert new Tax id's
                    if (pTaxIDs != null)
                    {
                        for (int i = 0; i < pTaxIDs.Count; i++)
                        {
                            LinkID = SdlSequence.GetNextValue("SxProductTypeTax");
                            // The INSERT has no column list, so it depends on the table's column
                            // order being link ID, product type, tax.
                            stm = "INSERT INTO SxProductTypeTax VALUES (@LinkID,@ProductTypeID,@TaxID)";
                            pDB.CreateCommand(stm);
                            pDB.AddParameter("@LinkID", DbType.Int32, LinkID, ParameterDirection.Input);
                            pDB.AddParameter("@ProductTypeID", DbType.Int32, pProductTypeID, ParameterDirection.Input);
                            pDB.AddParameter("@TaxID", DbType.Int32, pTaxIDs[i], ParameterDirection.Input);
                            int res = pDB.ExecuteNonQuery();
                            if (res < 1)
                            {
                                bRes = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Taxes for ProductTypeID=" + pProductTypeID.ToString(), ex);
            }
            return bRes;
        }

        /// <summary>
        /// Follows product to product type to the first linked tax and returns that ID only if it
        /// still exists in SdlTaxes, otherwise -1. TOP 1 has no ORDER BY, so with several links the
        /// database chooses which one is used.
        /// </summary>
        public static int GetProductTypeTaxIDNumber(int pProductID)
        {
            if (pProductID <= 0)
            {
                return -1;
            }
            int taxid = -1;
            try
            {
                string stm;
                stm = "SELECT TaxID FROM SdlTaxes WHERE TaxID = (SELECT TOP 1 TaxID FROM SxProductTypeTax WHERE ProductTypeID = (SELECT ProductTypeID FROM SdlProducts WHERE ProductID = " + pProductID.ToString() + "))";

                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        if (R.Read())
                        {
                            taxid = pDB.SQLGetId(R, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the Tax ID Number on a ProductTypeID=" + pProductID.ToString(), ex);
            }

            return taxid;
        }

        /// <summary>
        /// Writes a tax onto quote product rows: only this product's rows, or every row of the
        /// quote when pSaveForGroup is true, in which case pProdID is not checked. SdQuoteProducts
        /// holds one TaxID per row, and the loop exits after the first ID, so only taxIDs[0] is
        /// written. A null or empty list changes nothing and returns true.
        /// </summary>
        public static bool SaveQuoteTaxes(int pQuoteID, int pProdID, List<int> taxIDs, bool pSaveForGroup)
        {
            bool bRes = true;
            if (pQuoteID <= 0 || (!pSaveForGroup && pProdID <= 0))
            {
                return false;
            }

            try
            {
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // insert new Tax id's
                    if (taxIDs != null)
                    {
                        for (int i = 0; i < taxIDs.Count; i++)
                        {
                            string stm;
                            stm = "UPDATE SdQuoteProducts SET TaxID = @TaxID WHERE QuoteID =" + pQuoteID.ToString();
                            if (!pSaveForGroup)
                            {
                                stm += " AND ProductID=" + pProdID.ToString();
                            }

                            pDB.CreateCommand(stm);
                            pDB.AddParameter("@TaxID", DbType.Int32, taxIDs[i], ParameterDirection.Input);
                            int res = pDB.ExecuteNonQuery();
                            // Success means at least one row was updated; when none match, the
                            // result is false.
                            if (res >= 1)
                            {
                                break;
                            }
                            bRes = false;
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Taxes for QuoteID=" + pQuoteID.ToString(), ex);
            }
            return bRes;
        }

        /// <summary>
        /// Replaces a reservation's tax links by deleting them and inserting one row per ID, in the
        /// same way PutTaxes does for product types. A null list just removes all links. A failed
        /// insert sets the result to false but does not stop the loop.
        /// </summary>
        public static bool SaveReservationTaxes(int pReservationID, List<int> taxIDs)
        {
            int LinkID;
            bool bRes = true;
            if (pReservationID <= 0)
            {
                return false;
            }

            try
            {
                string stm;
                stm = "DELETE FROM SxReservationTax WHERE ReservationID=" + pReservationID.ToString();
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    pDB.ExecuteNonQuery();

                    // insert new Tax id's
                    if (taxIDs != null)
                    {
                        for (int i = 0; i < taxIDs.Count; i++)
                        {
                            LinkID = SdlSequence.GetNextValue("SxReservationTax");
                            stm = "INSERT INTO SxReservationTax VALUES (@LinkID,@ReservationID,@TaxID)";
                            pDB.CreateCommand(stm);
                            pDB.AddParameter("@LinkID", DbType.Int32, LinkID, ParameterDirection.Input);
                            pDB.AddParameter("@ReservationID", DbType.Int32, pReservationID, ParameterDirection.Input);
                            pDB.AddParameter("@TaxID", DbType.Int32, taxIDs[i], ParameterDirection.Input);
                            int res = pDB.ExecuteNonQuery();
                            if (res < 1)
                            {
                                bRes = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error updating Taxes for ReservationID=" + pReservationID.ToString(), ex);
            }
            return bRes;
        }

        /// <summary>
        /// For a group, the links are written to each reservation that GetOtherReservations returns
        /// for pResID. A failure on one reservation marks the result false but the others are still
        /// saved.
        /// </summary>
        public static bool SaveReservationTaxes(int pResID, List<int> pTaxIDs, bool pIsGroup)
        {
            bool pRes = true;
            if (pIsGroup)
            {
                List<ResInfo> ris = SdhGroupReservation.GetOtherReservations(pResID, true);

                foreach (ResInfo ri in ris)
                {
                    if (!SaveReservationTaxes(ri.ResID, pTaxIDs)) pRes = false;
                }
            }
            else
            {
                pRes = SaveReservationTaxes(pResID, pTaxIDs);
            }

            return pRes;
        }
        #endregion

        /// <summary>
        /// Returns null when either cache is empty, when no expense type has this ID with a
        /// positive TaxID, or when that expense type is not taxable. Otherwise it returns a list
        /// holding that tax, which is empty if the tax is inactive or not in the cache.
        /// </summary>
        public static List<TaxInfo> GetExpenseTaxInfos(int pExpenseTypeID)
        {
            List<TaxInfo> pTaxes = new List<TaxInfo>();
            if (SdlCache.Taxes == null || SdlCache.ExpenseTypes == null || SdlCache.Taxes.Count <= 0 || SdlCache.ExpenseTypes.Count <= 0)
            {
                return null;
            }

            SdlExpenseType pCurrentExpenseType = null;
            foreach (SdlExpenseType et in SdlCache.ExpenseTypes)
            {
                // An expense type whose TaxID is zero or negative is skipped as if it did not
                // match, so such a type yields null below.
                if (et.ExpenseTypeID == pExpenseTypeID && et.TaxID > 0)
                {
                    if (!et.IsTaxable) return null;
                    pCurrentExpenseType = et;
                    break;
                }
            }

            if (pCurrentExpenseType == null) return null;

            foreach (TaxInfo taxInfo in SdlCache.Taxes)
            {
                if (taxInfo.mIsActive && pCurrentExpenseType.TaxID == taxInfo.mTaxID)
                {
                    pTaxes.Add(taxInfo);
                    break;
                }
            }

            return pTaxes;
        }

        /// <summary>
        /// Returns one TaxID linked to the product type, or -1 for a non-positive type ID or a type
        /// with no links. As in GetProductTypeTaxIDNumber, TOP 1 without ORDER BY leaves the choice
        /// among several links to the database.
        /// </summary>
        public static int GetTaxID(int productTypeID)
        {
            int taxID = -1;

            if (productTypeID <= 0)
            {
                return taxID;
            }
            try
            {
                string stm;
                string Where = "WHERE ProductTypeID=" + productTypeID.ToString();
                stm = "SELECT TOP 1 TaxID FROM SxProductTypeTax " + Where;
                using (IDatabase pDB = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    pDB.CreateCommand(stm);
                    using (DbDataReader R = pDB.ExecuteReader())
                    {
                        if (R.Read())
                        {
                            taxID = pDB.SQLGetId(R, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error getting the TaxID on a ProductTypeID=" + productTypeID.ToString(), ex);
            }
            return taxID;
        }

        /// <summary>
        /// Resolves the product's type first, so a product whose type ID is not positive gets -1
        /// from GetTaxID.
        /// </summary>
        public static int GetProductTaxID(int pProductID)
        {
            int productTypeID = SdhProducts.GetProductTypeID(pProductID);
            return GetTaxID(productTypeID);
        }
    }
}
