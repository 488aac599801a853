/*
 * Manages product types (categories) held in SdlCache.ProductTypes: it loads them from the
 * SdlProductTypes table, reads single fields from the cached list by ID, and adds missing named
 * types by saving them, giving them the default tax and appending them to the cache. It also
 * builds display lists from other cached data for categories, subcategories, measurements,
 * terminal storage-area links and reservation summaries. Most lookups only read the cache, so
 * Reload or LoadAll must have filled SdlCache.ProductTypes first. Where the cache is null, most
 * reads return an empty string, -1, null or an empty list, but some methods enumerate it without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using DatabaseHandlers;
using SBase;
using DatabaseHandlers.DatabaseInterface;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelraBex
{
    public class SdhProductTypes
    {
        #region Constructor - Destructor
        /// <summary>
        /// Constructor of the class
        /// </summary>
        public SdhProductTypes()
        {
        }
        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns the ID of the cached type whose Name is exactly "Point of Sale", using
        /// case-sensitive equality. If none exists, it saves a new one for the active venue, gives
        /// it the default tax from SdhTaxes, and appends it to the cache. Returns -1 when the cache
        /// is null or the save fails.
        /// </summary>
        public static int GetPOSProductType()
        {
            SdhProductType pt;

            if (SdlCache.ProductTypes == null)
                return -1;

            foreach (SdhProductType rt in SdlCache.ProductTypes)
            {
                if (rt.Name == "Point of Sale")
                {
                    return rt.ProductTypeID;
                }
            }

            // The new type uses the ID it holds after Save; both the tax link and the cache entry
            // depend on that ID.
            pt = new SdhProductType();
            pt.Name = "Point of Sale";
            pt.Description = "Point of Sale";
            pt.VenueID = SdlCache.ActiveVenue.VenueID;
            if (pt.Save())
            {
                List<int> taxIDs = new List<int>();
                taxIDs.Add(SdhTaxes.GetDefaultTaxID());
                SdhTaxes.PutTaxes(pt.ProductTypeID, taxIDs);
                //add new product type to SdlCache.ProductTypes
                SdhProductType[] newProductTypes = new SdhProductType[SdlCache.ProductTypes.Count + 1];
                Array.Copy(SdlCache.ProductTypes.ToArray(), newProductTypes, SdlCache.ProductTypes.Count);
                newProductTypes[SdlCache.ProductTypes.Count] = pt;
                SdlCache.ProductTypes = newProductTypes.ToList();
                return pt.ProductTypeID;
            }

            return -1;
        }

        /// <summary>
        /// Works like GetPOSProductType for any name: a match on Name returns the existing ID,
        /// otherwise a new type named and described as pName is saved, linked to the default tax
        /// and appended to the cache. Unlike GetPOSProductType, the default tax ID comes from
        /// SdlCache rather than SdhTaxes.
        /// </summary>
        public static int CreateProductTypeID(string pName)
        {
            // Stays -1 when the cache is null or Save fails, so callers can treat any value of 0
            // or less as no type.
            int productTypeID = -1;

            if (SdlCache.ProductTypes == null)
                return productTypeID;

            foreach (SdhProductType rt in SdlCache.ProductTypes)
            {
                if (rt.Name == pName)
                {
                    return rt.ProductTypeID;
                }
            }

            SdhProductType pt = new SdhProductType();
            pt.Name = pName;
            pt.Description = pName;
            pt.VenueID = SdlCache.ActiveVenue.VenueID;
            if (pt.Save())
            {
                List<int> taxIDs = new List<int>();
                taxIDs.Add(SdlCache.GetDefaultTaxID());
                SdhTaxes.PutTaxes(pt.ProductTypeID, taxIDs);
                //add new product type to SdlCache.ProductTypes
                SdhProductType[] newProductTypes = new SdhProductType[SdlCache.ProductTypes.Count + 1];
                Array.Copy(SdlCache.ProductTypes.ToArray(), newProductTypes, SdlCache.ProductTypes.Count);
                newProductTypes[SdlCache.ProductTypes.Count] = pt;
                SdlCache.ProductTypes = newProductTypes.ToList();
                productTypeID = pt.ProductTypeID;
            }

            return productTypeID;

        }

        /// <summary>
        ///  loads all product types for specific terminal
        /// </summary>
        /// <param name="ternimalId"></param>
        /// <returns></returns>
        public static List<SdhProductType> LoadPosProductTypes(int ternimalId)
        {
            List<SdhProductType> productTypes = new List<SdhProductType>();

            // Each row of SxCategoryStorageArea links one category to one storage area and printer
            // for the given terminal. Column 0 is matched against cached ProductTypeIDs, so the
            // cache must already be loaded.
            string cmdString = "SELECT CategoryID,StorageAreaID,Printer FROM SxCategoryStorageArea WHERE TerminalID=" + Utils.SQLSetIdStr(ternimalId);
            try
            {
                // A failure here, including a null cache reaching FirstOrDefault, is rethrown as
                // one exception that keeps the cause as its inner exception.
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdString, null);
                    using (System.Data.Common.DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            int productType = db.SQLGetId(reader, 0);

                            var prodType = SdlCache.ProductTypes.FirstOrDefault(m => Convert.ToInt32(m.ProductTypeID) == productType);

                            // Links to categories that are missing from the cache, inactive, or
                            // blocked for POS are skipped.
                            if (prodType != null && prodType.IsActive && !prodType.BlockPOS)
                            {                                
                                // A copy of the cached object takes the link's storage area and
                                // printer, so the cache keeps its own. A category linked to two
                                // storage areas on one terminal is added twice, once per link.
                                prodType = prodType.Copy();
                                prodType.StorageAreas = new List<int>() { db.SQLGetId(reader, 1) };
                                prodType.Printer = db.SQLGetString(reader, 2);
                                productTypes.Add(prodType);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load terminal product types", ex);
            }

            return productTypes;
        }

        /// <summary>
        /// Appends the given type to the cache only, with nothing saved to the database and no
        /// check for an existing entry with the same ID. Returns false and changes nothing when the
        /// cache is null.
        /// </summary>
        public static bool addProductType(SdhProductType pProductType)
        {
            if (SdlCache.ProductTypes == null)
                return false;

            // As in GetPOSProductType, a new one-longer list replaces the cached list reference.
            SdhProductType[] newProductTypes = new SdhProductType[SdlCache.ProductTypes.Count + 1];
            Array.Copy(SdlCache.ProductTypes.ToArray(), newProductTypes, SdlCache.ProductTypes.Count);
            newProductTypes[SdlCache.ProductTypes.Count] = pProductType;
            SdlCache.ProductTypes = newProductTypes.ToList();

            return true;
        }

        /// <summary>
        /// Returns the Description of the first cached type with this ID. An ID of 0 or less, a
        /// null cache or no match all give an empty string.
        /// </summary>
        public static string getDescription(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.Description;
                }
            }
            return "";
        }
        /// <summary>
        /// Same lookup as getDescription, returning the eResRoomCode field, or an empty string when
        /// nothing matches.
        /// </summary>
        public static string geteResRoomCode(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.eResRoomCode;
                }
            }
            return "";
        }
        /// <summary>
        /// Same lookup as getDescription, returning the In1RoomCode field, or an empty string when
        /// nothing matches.
        /// </summary>
        public static string getIn1RoomCode(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.In1RoomCode;
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the MaxPax of the matching cached type, or 2 when nothing matches. This agrees
        /// with the default that LoadAll uses when the MaxPax column is null.
        /// </summary>
        public static int getMaxPax(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.MaxPax;
                }
            }
            return 2;
        }
        /// <summary>
        /// Returns one entry per cached type, including inactive ones, pairing each ProductTypeID
        /// with its MaxPax. The list is empty when the cache is null.
        /// </summary>
        public static List<Structs.RoomTypeMaxPax> GetMaxPaxPerProductType()
        {
            List<Structs.RoomTypeMaxPax> maxPaxTypes = new List<Structs.RoomTypeMaxPax>();
            if (SdlCache.ProductTypes != null)
            {
                Structs.RoomTypeMaxPax maxPax;
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    maxPax = new Structs.RoomTypeMaxPax();
                    maxPax.RoomTypeID = pt.ProductTypeID;
                    maxPax.MaxPax = pt.MaxPax;
                    maxPaxTypes.Add(maxPax);
                }
            }

            return maxPaxTypes;

        }
        public static string getName(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.Name;
                }
            }
            return "";
        }
        /// <summary>
        /// Builds one line per distinct product type among the reservations, in order of first
        /// appearance, giving the number of reservations of that type and the type's name. For
        /// example, two reservations of type 5 named "Double" and one of type 7 named "Single" give
        /// "2 x Double\n1 x Single". For each new type, the inner loop counts matches over the
        /// whole list again.
        /// </summary>
        public static string GetGroupProductTypes(List<SdhReservation> pResers)
        {
            int count = 0;
            int prodTypeID = -1;
            string summary = "";
            List<int> loggedTypes = new List<int>();

            if (pResers != null && pResers.Count > 0)
            {
                foreach (SdhReservation res in pResers)
                {
                    prodTypeID = SdhProducts.GetProductTypeID(res.ProductID);
                    // loggedTypes makes sure each type is counted and written only once, however
                    // many reservations share it.
                    if (!loggedTypes.Contains(prodTypeID))
                    {
                        count = 0;
                        loggedTypes.Add(prodTypeID);
                        foreach (SdhReservation res1 in pResers)
                        {
                            if (prodTypeID == SdhProducts.GetProductTypeID(res1.ProductID))
                                count++;
                        }

                        summary += "\n" + count.ToString() + " x " + getName(prodTypeID);
                    }

                }

                // Every line is built with a leading newline, and this step removes the first one.
                // The list is non-empty at this point, so at least one line exists.
                summary = summary.Substring(1);
            }

            return summary;
        }
        /// <summary>
        /// Returns the Printer of the matching cached type. LoadAll trims it and reads a null
        /// column as an empty string; an empty string is also returned when nothing matches.
        /// </summary>
        public static string getPrinter(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt.Printer;
                }
            }
            return "";
        }
        /// <summary>
        /// Returns the cached instance itself, not a copy, so changes made by the caller change the
        /// cache. Returns null when the ID is 0 or less, the cache is null, or nothing matches.
        /// </summary>
        public static SdhProductType getProductType(int prodTypeID)
        {
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                        return pt;
                }
            }
            return null;
        }
        /// <summary>
        /// Looks up the product type for product ID -1 through SdhProducts. When that lookup does
        /// not give a positive type ID, the result is the default reports path followed by
        /// "Custom\".
        /// </summary>
        public static string GetReportPath()
        {
            return GetReportPath(-1);
        }
        /// <summary>
        /// The product ID is first mapped to its type ID. The default reports path is then replaced
        /// only when the matching type has UseCustomReport set and a non-empty CustomReportPath.
        /// "Custom\" is always added directly at the end, with no separator inserted. For example,
        /// a custom path of "C:\R\" becomes "C:\R\Custom\".
        /// </summary>
        public static string GetReportPath(int prodID)
        {
            int prodTypeID = SdhProducts.GetProductTypeID(prodID);
            string path = Utils.DefaultReportsPath;
            if (SdlCache.ProductTypes != null && prodTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (prodTypeID == pt.ProductTypeID)
                    {
                        if (pt.UseCustomReport)
                            path = string.IsNullOrEmpty(pt.CustomReportPath) ? Utils.DefaultReportsPath : pt.CustomReportPath;
                        break;
                    }
                }
            }

            path = path + "Custom\\";

            return path;
        }
        /// <summary>
        /// Replaces the whole cache with a fresh load. If LoadAll throws, the exception passes on
        /// before the assignment and the old cache stays in place; otherwise the method returns
        /// true.
        /// </summary>
        public static bool Reload()
        {
            SdlCache.ProductTypes = LoadAll();
            return true;
        }
        /// <summary>
        /// Reads every row of SdlProductTypes, ordered by venue, ID and name, into new
        /// SdhProductType objects. Columns are read by position, so the select list and the
        /// numbered reads below must stay in the same order. Any failure, including a bad value in
        /// a comma list, is rethrown with the cause as its inner exception.
        /// </summary>
        public static List<SdhProductType> LoadAll()
        {
            List<SdhProductType> productTypes = new List<SdhProductType>();
            try
            {
                string cmdString = "SELECT  " +
                    "ProductTypeID," +
                    "VenueID," +
                    "Is24Hours," +//2
                    "IsActive," +//3
                    "ProductTypeType," +//4
                    "Printer," +//5
                    "Name," +//6
                    "Description," +//7
                    "ImageIndex," +//8
                    "DateCreated," +//9
                    "IntBlocked," +//10
                    "IntDesc," +//11
                    "BlockPOS," +//12
                    "WebGUIDno," +//13
                    "MaxPax," +//14
                    "Grading," +//15
                    "eResRoomCode," +//16
                    "In1RoomCode," +//17
                    "UseCustomReport," +//18
                    "CustomReportPath," +//19
                    "Image1ID," +//20
                    "Image2ID," +//21
                    "Image3ID," +//22
                    "Image4ID," +//23
                    "VideoLink," +//24
                    "AlwaysVisible," +//25
                    "DisplayDateTime," +//26
                    "SalesDepartments," +//27
                    "StorageAreas," + //28
                    "IsMiniBar," + //29
                    "PlateControl," + //30
                    "OnlineOrderingDisplayIndex," + //31
                    "IsGhostRoom,"+ //32
                    "IsConferenceRoom," + //33
                    "IsReturnedCategory" +    //34
                    " FROM SdlProductTypes " +
                    "ORDER BY VenueID,ProductTypeID,Name";
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler(""))
                {
                    db.CreateCommand(cmdString, null);
                    using (System.Data.Common.DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns read with a plain getter, such as ProductTypeID, Name, the
                            // flags in columns 2, 3, 10, 12 and 18, ImageIndex, DateCreated and
                            // OnlineOrderingDisplayIndex, cannot be null; a null in any of them
                            // throws. The other columns fall back to defaults when null.
                            byte tmpByte;
                            SdhProductType prodType = new SdhProductType();
                            prodType.ProductTypeID = reader.GetInt32(0);
                            prodType.VenueID = db.SQLGetId(reader, 1);
                            prodType.Is24Hours = reader.GetBoolean(2);
                            prodType.IsActive = reader.GetBoolean(3);
                            tmpByte = reader.GetByte(4);
                            // The stored byte is cast directly to the enum, so its numeric values
                            // must match the byte values stored in the database.
                            prodType.ProductTypeType = (Enums.ProductTypeTypes)tmpByte;
                            prodType.Printer = (reader.IsDBNull(5) ? "" : reader.GetString(5).Trim());
                            prodType.Name = reader.GetString(6).Trim();
                            prodType.Description = (reader.IsDBNull(7) ? "" : reader.GetString(7).Trim());
                            prodType.ImageIndex = reader.GetInt32(8);
                            prodType.DateCreated = reader.GetDateTime(9);
                            prodType.IsInternetBlocked = reader.GetBoolean(10);
                            prodType.InternetDescription = (reader.IsDBNull(11) ? "" : reader.GetString(11).Trim());
                            prodType.BlockPOS = reader.GetBoolean(12);
                            prodType.WebGUID = (reader.IsDBNull(13) ? Guid.Empty : reader.GetGuid(13));
                            prodType.MaxPax = (reader.IsDBNull(14) ? (short)2 : reader.GetInt16(14));
                            prodType.Grading = (reader.IsDBNull(15) ? 0 : reader.GetInt16(15));
                            prodType.eResRoomCode = (reader.IsDBNull(16) ? "" : reader.GetString(16).Trim());
                            prodType.In1RoomCode = (reader.IsDBNull(17) ? "" : reader.GetString(17).Trim());
                            prodType.UseCustomReport = reader.GetBoolean(18);
                            prodType.CustomReportPath = (reader.IsDBNull(19) ? "" : reader.GetString(19).Trim());
                            prodType.Image1ID = db.SQLGetId(reader, 20);
                            prodType.Image2ID = db.SQLGetId(reader, 21);
                            prodType.Image3ID = db.SQLGetId(reader, 22);
                            prodType.Image4ID = db.SQLGetId(reader, 23);
                            prodType.VideoLink = (reader.IsDBNull(24) ? "" : reader.GetString(24));
                            prodType.AlwaysVisible = !reader.IsDBNull(25) && reader.GetBoolean(25);
                            // When DisplayDateTime is null, it is set to 06:00 on the day of
                            // loading.
                            prodType.DisplayDateTime = (!reader.IsDBNull(26) ? reader.GetDateTime(26) : new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 06, 00, 00));

                            // SalesDepartments is stored as comma-separated IDs. Empty pieces are
                            // skipped, so "3,,7," gives [3, 7]. A piece that is not a number
                            // throws in Convert.ToInt32 and fails the whole load.
                            string[] departments = db.SQLGetString(reader, 27).Split(',');
                            List<int> lDepartments = new List<int>();
                            if (departments != null)
                            {
                                foreach (string s in departments)
                                {
                                    if (!string.IsNullOrEmpty(s))
                                        lDepartments.Add(Convert.ToInt32(s));
                                }
                            }
                            prodType.SalesDepartments = lDepartments;

                            // StorageAreas is parsed the same way as SalesDepartments.
                            // LoadPosProductTypes later replaces this list on copies with the
                            // single area from a terminal link.
                            string[] sAreas = db.SQLGetString(reader, 28).Split(',');
                            List<int> lAreas = new List<int>();
                            if (sAreas != null)
                            {
                                foreach (string s in sAreas)
                                {
                                    if (!string.IsNullOrEmpty(s))
                                        lAreas.Add(Convert.ToInt32(s));
                                }
                            }
                            prodType.StorageAreas = lAreas;
                            
                            prodType.IsMiniBar = !reader.IsDBNull(29) && reader.GetBoolean(29);                            
                            prodType.PlateControl = !reader.IsDBNull(30) && reader.GetBoolean(30);
                            prodType.OnlineOrderingDisplayIndex = reader.GetInt32(31);
                            prodType.IsGhostRoom = !reader.IsDBNull(32) && reader.GetBoolean(32);
                            prodType.IsConferenceRoom = !reader.IsDBNull(33) && reader.GetBoolean(33);
                            prodType.IsReturnedCategory = !reader.IsDBNull(34) && reader.GetBoolean(34);
                            productTypes.Add(prodType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load all the Product Types", ex);
            }
            return productTypes;
        }

        /// <summary>
        /// Returns all the active rooms types
        /// </summary>
        /// <param name="pAccomOnly">Mandatory parameter, decides from which list to load the room types</param>
        /// <returns>List of room types</returns>
        public static List<Structs.ProductTypeInfo> GetProductTypesInfo(bool pAccomOnly)
        {
            List<Structs.ProductTypeInfo> prodTypes = new List<Structs.ProductTypeInfo>();


            foreach (SdhProductType pt in SdlCache.ProductTypes)
            {
                if (pt.IsActive)
                {
                    if ((pAccomOnly == true && pt.IsAccommodation == true && pt.IsConference == false) || (pAccomOnly == false && (pt.IsAccommodation == true || pt.IsConference == true)))
                    {
                        Structs.ProductTypeInfo ptinf = new Structs.ProductTypeInfo();
                        ptinf.ProductTypeID = pt.ProductTypeID;
                        ptinf.Name = pt.Name;
                        ptinf.Description = pt.Description;

                        prodTypes.Add(ptinf);
                    }
                }
            }

            return prodTypes;
        }

        /// <summary>
        /// Returns cached instances, not copies, in cache order. pAccomOnly keeps only types whose
        /// ProductTypeType is Accommodation, and pExcludeInActive drops inactive types; both
        /// filters apply when both are set.
        /// </summary>
        public static List<SdhProductType> GetProductTypes(bool pAccomOnly = false, bool pExcludeInActive = false)
        {
            List<SdhProductType> prodTypes = new List<SdhProductType>();

            foreach (SdhProductType pt in SdlCache.ProductTypes)
            {
                if (pAccomOnly && (pt.ProductTypeType != Enums.ProductTypeTypes.Accommodation))
                {
                    continue;
                }

                if (pExcludeInActive && !pt.IsActive)
                {
                    continue;
                }

                prodTypes.Add(pt);
            }

            return prodTypes;
        }

        /// <summary>
        /// Turns active cached volumes or weights into measurement entries, with amounts in
        /// millilitres for volumes and milligrams for weights. Any other measurement type gives an
        /// empty list.
        /// </summary>
        public static List<Structs.Measurements> loadMeasurements(Enums.MeasurementTypes pMeasurementType, bool pIsBulk)
        {
            List<Structs.Measurements> measurements = new List<Structs.Measurements>();

            Structs.Measurements measurement = new Structs.Measurements();
            switch (pMeasurementType)
            {

                case Enums.MeasurementTypes.Volume:
                    foreach (ProductVolume pm in SdlCache.ProductVolumes)
                    {
                        measurement = new Structs.Measurements();
                        if (pm.IsActive)
                        {
                            // For bulk, only the first active entry named "Unspecified" is
                            // returned. The break leaves the foreach, not the switch. For
                            // non-bulk, every active entry except "Unspecified" is returned.
                            if (pIsBulk)
                            {
                                if (pm.Name == "Unspecified")
                                {
                                    measurement.Name = pm.Name;
                                    measurement.ID = pm.VolumeID;
                                    measurement.IsActive = pm.IsActive;
                                    measurement.Amount = pm.AmountInML;
                                    measurements.Add(measurement);
                                    break;
                                }
                            }
                            else
                            {
                                if (pm.Name != "Unspecified")
                                {
                                    measurement.Name = pm.Name;
                                    measurement.ID = pm.VolumeID;
                                    measurement.IsActive = pm.IsActive;
                                    measurement.Amount = pm.AmountInML;
                                    measurements.Add(measurement);
                                }
                            }
                        }
                    }
                    break;
                case Enums.MeasurementTypes.Weight:
                    foreach (ProductWeight pw in SdlCache.ProductWeights)
                    {
                        measurement = new Structs.Measurements();
                        if (pw.IsActive)
                        {
                            // Weights follow the same bulk and non-bulk rule as volumes above.
                            if (pIsBulk)
                            {
                                if (pw.Name == "Unspecified")
                                {
                                    measurement.Name = pw.Name;
                                    measurement.ID = pw.WeightID;
                                    measurement.IsActive = pw.IsActive;
                                    measurement.Amount = pw.AmountInMG;
                                    measurements.Add(measurement);
                                    break;
                                }
                            }
                            else
                            {
                                if (pw.Name != "Unspecified")
                                {
                                    measurement.Name = pw.Name;
                                    measurement.ID = pw.WeightID;
                                    measurement.IsActive = pw.IsActive;
                                    measurement.Amount = pw.AmountInMG;
                                    measurements.Add(measurement);
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
            return measurements;
        }

        /// <summary>
        /// Fills five combo lists from the active cached subcategories, one list for each of the
        /// five given parent IDs. Each list starts with a "&lt; None &gt;" entry whose IDs are -1,
        /// so the lists are never empty.
        /// </summary>
        public static Structs.ProductCategories GetAllMainAndSubCategories(int pProductTypeID, int pCategoryID2, int pCategoryID3, int pCategoryID4, int pCategoryID5)
        {
            Structs.ProductCategories categoryRet = new Structs.ProductCategories();
            List<Structs.CategoriesComboStructs> cat1 = new List<Structs.CategoriesComboStructs>();
            List<Structs.CategoriesComboStructs> cat2 = new List<Structs.CategoriesComboStructs>();
            List<Structs.CategoriesComboStructs> cat3 = new List<Structs.CategoriesComboStructs>();
            List<Structs.CategoriesComboStructs> cat4 = new List<Structs.CategoriesComboStructs>();
            List<Structs.CategoriesComboStructs> cat5 = new List<Structs.CategoriesComboStructs>();

            Structs.CategoriesComboStructs nullCat = new Structs.CategoriesComboStructs();
            nullCat.Text = "< None >";
            nullCat.CategoryID = -1;
            nullCat.ProductTypeID = -1;  
            nullCat.IsActive = true;
            cat1.Add(nullCat);
            cat2.Add(nullCat);
            cat3.Add(nullCat);
            cat4.Add(nullCat);
            cat5.Add(nullCat);

            Structs.CategoriesComboStructs c;

            foreach (SubCategory sc in SdlCache.SubCategories)
            {
                c = new Structs.CategoriesComboStructs();
                if (sc.IsActive)
                {
                    // Each subcategory goes only into the first list, in this else-if order, whose
                    // parent ID equals its ProductTypeID. For example, if pCategoryID2 equals
                    // pProductTypeID, the matching subcategories go only to MainCategory, and
                    // SubCategories2 holds just "< None >".
                    if (sc.ProductTypeID == pProductTypeID)
                    {
                        c.CategoryID = sc.SubCategoryID;
                        c.ProductTypeID = sc.ProductTypeID;
                        c.Text = sc.Name;
                        c.IsActive = sc.IsActive;
                        cat1.Add(c);
                    }
                    else if (sc.ProductTypeID == pCategoryID2)
                    {
                        c.CategoryID = sc.SubCategoryID;
                        c.ProductTypeID = sc.ProductTypeID;
                        c.Text = sc.Name;
                        c.IsActive = sc.IsActive;
                        cat2.Add(c);
                    }
                    else if (sc.ProductTypeID == pCategoryID3)
                    {
                        c.CategoryID = sc.SubCategoryID;
                        c.ProductTypeID = sc.ProductTypeID;
                        c.Text = sc.Name;
                        c.IsActive = sc.IsActive;
                        cat3.Add(c);
                    }
                    else if (sc.ProductTypeID == pCategoryID4)
                    {
                        c.CategoryID = sc.SubCategoryID;
                        c.ProductTypeID = sc.ProductTypeID;
                        c.Text = sc.Name;
                        c.IsActive = sc.IsActive;
                        cat4.Add(c);
                    }
                    else if (sc.ProductTypeID == pCategoryID5)
                    {
                        c.CategoryID = sc.SubCategoryID;
                        c.ProductTypeID = sc.ProductTypeID;
                        c.Text = sc.Name;
                        c.IsActive = sc.IsActive;
                        cat5.Add(c);
                    }
                }
            }

            categoryRet.MainCategory = cat1;
            categoryRet.SubCategories2 = cat2;
            categoryRet.SubCategories3 = cat3;
            categoryRet.SubCategories4 = cat4;
            categoryRet.SubCategories5 = cat5;

            return categoryRet;

        }

        /// <summary>
        /// Lists categories, meaning NonAccommodation types with IDs of 1000 or more, as combo
        /// entries sorted by name. Inactive ones are kept only when pIncludeInActive is set. A
        /// positive pForStorageAreaID also keeps only categories that SdlCache reports as linked to
        /// that storage area.
        /// </summary>
        public static List<Structs.ComboStruct> GetCategories(int pForStorageAreaID, bool pIncludeInActive = false)
        {
            List<Structs.ComboStruct> catList = new List<Structs.ComboStruct>();
            Structs.ComboStruct cStruct = new Structs.ComboStruct();

            foreach (SdhProductType cat in SdlCache.ProductTypes)
            {
                // With pIncludeInActive set, only the type and ID range filters apply. The next
                // check applies the same filters plus the active flag when it is not set.
                if (pIncludeInActive)
                {
                    if (cat.ProductTypeType != Enums.ProductTypeTypes.NonAccommodation)
                    {
                        continue;
                    }

                    if (cat.ProductTypeID < 1000)
                    {
                        continue;
                    }
                }

                if (!pIncludeInActive && (!cat.IsActive || cat.ProductTypeType != Enums.ProductTypeTypes.NonAccommodation || cat.ProductTypeID < 1000))
                {
                    continue;
                }

                if (pForStorageAreaID > 0 && !SdlCache.IsCategoryAndStorageLinkedToTerminal(cat.ProductTypeID, pForStorageAreaID))
                {
                    continue;
                }

                cStruct = new Structs.ComboStruct();
                cStruct.Text = cat.Name;
                cStruct.ID = cat.ProductTypeID;
                cStruct.IsActive = cat.IsActive;
                catList.Add(cStruct);
            }
            // Sorting happens after filtering, so the result order is by Text, not by cache order.
            catList = catList.OrderBy(i => i.Text).ToList();

            return catList;
        }

        /// <summary>
        /// Considers only active subcategories whose parent type is NonAccommodation. pLoadAll
        /// returns all of them; otherwise only those whose ProductTypeID equals pCategoryID are
        /// returned. The entry text is the subcategory's Description, not its Name.
        /// </summary>
        public static List<Structs.ComboStruct> GetSubCategories(int pCategoryID, bool pLoadAll)
        {
            List<Structs.ComboStruct> subCatList = new List<Structs.ComboStruct>();
            Structs.ComboStruct cStruct = new Structs.ComboStruct();
            foreach (SubCategory sbCat in SdlCache.SubCategories.Where(a => a.IsActive && SdhProducts.GetProductTypesType(a.ProductTypeID) == Enums.ProductTypeTypes.NonAccommodation))
            {
                if (!pLoadAll && (pCategoryID <= 0 || pCategoryID != sbCat.ProductTypeID))
                {
                    // Without pLoadAll, a pCategoryID of 0 or less stops the loop at the first
                    // candidate, so the result is empty.
                    if (pCategoryID <= 0)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                cStruct = new Structs.ComboStruct();
                cStruct.Text = sbCat.Description;
                cStruct.ID = sbCat.SubCategoryID;
                subCatList.Add(cStruct);
            }

            return subCatList;
        }

        /// <summary>
        /// Returns IsGhostRoom for the first type with this ID that is not NonAccommodation. It
        /// returns false for IDs of 0 or less, for NonAccommodation types and for unknown IDs.
        /// </summary>
        public static bool IsGhostHouseRoomType(int pProductTypeID, List<SdhProductType> pProductTypes = null)
        {
            if (pProductTypeID <= 0)
            {
                return false;
            }

            // When no list, or an empty list, is passed, the types are loaded fresh from the
            // database with LoadAll instead of being read from the cache, and the cache is left
            // unchanged. Callers that check many IDs can pass one loaded list to avoid a query per
            // call.
            if ((pProductTypes == null) || (pProductTypes.Count <= 0))
            {
                pProductTypes = SdhProductTypes.LoadAll();
            }

            foreach (SdhProductType pt in pProductTypes)
            {
                if (pt.ProductTypeType == Enums.ProductTypeTypes.NonAccommodation ||
                    pProductTypeID != pt.ProductTypeID)
                {
                    continue;
                }

                return pt.IsGhostRoom;
            }

            return false;
        }
        #endregion
    }
}
