/*
 * Keeps a cached list of room statuses and applies them to accommodation products.
 * SdhProductStatuses loads rows of SdlProductStatuses into SdlCache.ProductStatuses. Its static
 * helpers read that cache together with SdlCache.Products to do three things: set a product's
 * status on check-in or check-out, reset rooms each day, and build RoomStatusStruct values with
 * names and colours for display. SdhProductStatus holds one row. Its Save writes the row back,
 * clears the check-in, check-out and daily-reset flags from every other row when this row sets
 * them, and then reloads the cache. Most helpers return early or give empty results while the
 * caches are null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

using Base;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>
    /// Static helpers over the status and product caches; instances hold no state.
    /// </summary>
    public class SdhProductStatuses
    {
        public SdhProductStatuses()
        {

        }

        /// <summary>
        /// Replaces the cached statuses with a fresh read of every row, active or not. The cache is
        /// set to null first, so if LoadAll throws, the assignment never happens and the cache
        /// stays null instead of keeping the old list. LoadAll returns an empty list rather than
        /// null for an empty table, so an empty table still returns true.
        /// </summary>
        public static bool Reload()
        {
            SdlCache.ProductStatuses = null;
            SdlCache.ProductStatuses = SdhProductStatuses.LoadAll(false);
            if (SdlCache.ProductStatuses != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Activate the automatiuc status change on checkin for product
        /// </summary>
        /// <param name="pProductID"></param>
        /// <returns></returns>
        public static bool ActivateCheckInStatusOnProduct(int pProductID)
        {
            // Passing true selects the status flagged OnCheckIn.
            return activateStatusOnProduct(pProductID, true);
        }

        /// <summary>
        /// Activate the automatiuc status change on checkout for product
        /// </summary>
        /// <param name="pProductID"></param>
        /// <returns></returns>
        public static bool ActivateCheckOutStatusOnProduct(int pProductID)
        {
            // Passing false selects the status flagged OnCheckOut.
            return activateStatusOnProduct(pProductID, false);
        }

        /// <summary>
        /// Reset the product statuses using altenative statuses setup
        /// </summary>
        public static void DailyReset()
        {
            // Products are only changed when both caches are loaded and an active status flagged
            // ResetDaily exists.
            SdhProductStatus status;

            if (SdlCache.ProductStatuses == null)
                return;
            if (SdlCache.Products == null)
                return;

            // Takes the first cached status flagged ResetDaily. Save clears the flag from every
            // other row whenever it sets it on one, so normally only one row matches.
            status = SdlCache.ProductStatuses.FirstOrDefault(ps => ps.ResetDaily == true);

            if (status == null)
                return;

            // An inactive reset status turns the daily reset off altogether.
            if (!status.IsActive || !status.ResetDaily)
                return;

            // Only active products of an accommodation type that are not already in the reset
            // status are changed. ToList takes a snapshot before any Save runs. For example, with
            // three active rooms where one already has the status, two products are saved.
            foreach (SdhProduct P in (from p in SdlCache.Products
                                          where p.IsActive
                                                && p.ProductStatusID != status.ProductStatusID
                                                && SdlCache.IsTypeAccommodation(p.ProductTypeID)
                                      select p).ToList())
            {
                P.ProductStatusID = status.ProductStatusID;
                P.Save();
            }

            // Reloads the product cache from the database so it shows the statuses just saved.
            SdlCache.Products = SdhProducts.LoadAll(false);

            // Activity
            SdlActivityLog.AddActivity("Automatic daily housekeeping status reset performed",
                                       Enums.ActivityCategory.Housekeeping,
                                       -1,
                                       SdlCache.ActiveVenue.InterfaceUserID);
        }

        /// <summary>
        /// Builds one entry per active product that SdlCache.IsAccommodation accepts, in cache
        /// order. Returns an empty list when products are not cached.
        /// </summary>
        public static List<Structs.RoomStatusStruct> LoadRoomStatuses()
        {
            List<Structs.RoomStatusStruct> list = new List<Structs.RoomStatusStruct>();

            if (SdlCache.Products != null)
            {
                foreach (SdhProduct P in SdlCache.Products)
                {
                    if (P.IsActive && SdlCache.IsAccommodation(P.ProductID))
                    {
                        list.Add(SdhProductStatuses.LoadRoomStatus(P));
                    }
                }
            }

            return list;
        }
        /// <summary>
        /// Finds the active accommodation product with this ID and hands it to the overload that
        /// takes a product.
        /// </summary>
        public static Structs.RoomStatusStruct LoadRoomStatus(int pProductID)
        {
            if (SdlCache.Products != null)
            {
                foreach (SdhProduct P in SdlCache.Products)
                {
                    if (P.IsActive && pProductID == P.ProductID && SdlCache.IsAccommodation(P.ProductID))
                    {
                        return SdhProductStatuses.LoadRoomStatus(P);
                    }
                }
            }

            // When no product matches or products are not cached, returns an otherwise empty
            // struct with white text on a black background.
            Structs.RoomStatusStruct rs = new Structs.RoomStatusStruct();
            rs.ProductStatusBackColor = System.Drawing.Color.FromArgb(0, 0, 0);
            rs.ProductStatusForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            return rs;
        }
        /// <summary>
        /// Fills the struct only when the product's type is an accommodation type; any other
        /// product gets the struct back unfilled.
        /// </summary>
        public static Structs.RoomStatusStruct LoadRoomStatus(SdhProduct pProduct)
        {
            Structs.RoomStatusStruct rs = new Structs.RoomStatusStruct();

            if (SdlCache.IsTypeAccommodation(pProduct.ProductTypeID))
            {
                rs.ProductID = pProduct.ProductID;
                rs.ProductName = pProduct.Name;
                rs.ProductDescription = pProduct.Description;

                // Status
                SdhProductStatus s = new SdhProductStatus();
                // s stays a new status (ID -1, empty name, white on black) when the product has a
                // negative status ID, the status cache is null, or the ID is not found in the
                // cache.
                if (pProduct.ProductStatusID > -1 && SdlCache.ProductStatuses != null)
                {
                    for (int i = 0; i < SdlCache.ProductStatuses.Count; i++)
                    {
                        if (SdlCache.ProductStatuses[i].ProductStatusID == pProduct.ProductStatusID)
                        {
                            s = SdlCache.ProductStatuses[i];
                            break;
                        }
                    }
                }
                rs.ProductStatusID = s.ProductStatusID;
                rs.ProductStatusName = s.Name;
                // Each channel is a byte, so FromArgb builds an opaque colour. With the defaults,
                // the back colour is 0,0,0 and the fore colour is 255,255,255, which gives white
                // text on black.
                rs.ProductStatusBackColor = System.Drawing.Color.FromArgb(s.BackColorR, s.BackColorG, s.BackColorB);
                rs.ProductStatusForeColor = System.Drawing.Color.FromArgb(s.ForeColorR, s.ForeColorG, s.ForeColorB);

                // Type
                SdhProductType pt = new SdhProductType();
                // The type lookup runs only for positive type IDs; otherwise pt stays a newly
                // constructed SdhProductType.
                if (pProduct.ProductTypeID > 0)
                {
                    for (int i = 0; i < SdlCache.ProductTypes.Count; i++)
                    {
                        if (SdlCache.ProductTypes[i].ProductTypeID == pProduct.ProductTypeID)
                        {
                            pt = SdlCache.ProductTypes[i];
                            break;
                        }
                    }
                }

                rs.ProductTypeName = pt.Name;
                rs.ProductTypeDescription = pt.Description;
            }

            return rs;
        }

        /// <summary>
        /// Finds the product by ID in the cache and gives it the first cached status whose
        /// OnCheckIn flag is set, or whose OnCheckOut flag is set when pCheckIn is false, then
        /// saves the product. Returns false when either cache is null, the product is not cached,
        /// or no status has the flag. Otherwise it returns what P.Save reports.
        /// </summary>
        private static bool activateStatusOnProduct(int pProductID, bool pCheckIn)
        {
            bool updated = false;

            if (SdlCache.ProductStatuses == null)
                return updated;
            if (SdlCache.Products == null)
                return updated;

            foreach (SdhProduct P in SdlCache.Products)
            {
                if (P.ProductID == pProductID)
                {
                    foreach (SdhProductStatus S in SdlCache.ProductStatuses)
                    {
                        if (pCheckIn)
                        {
                            if (S.OnCheckIn)
                            {
                                P.ProductStatusID = S.ProductStatusID;
                                updated = P.Save();
                                break;
                            }
                        }

                        else
                        {
                            if (S.OnCheckOut)
                            {
                                P.ProductStatusID = S.ProductStatusID;
                                updated = P.Save();
                                break;
                            }
                        }
                    }
                    // Stops after the first product with this ID, whether or not a status was
                    // applied.
                    break;
                }
            }

            return updated;
        }

        /// <summary>
        /// Load all occurrences.
        /// Throws exceptions
        /// </summary>
        public static List<SdhProductStatus> LoadAll(bool pOnlyActive = false)
        {
            String msql;
            List<SdhProductStatus> list = new List<SdhProductStatus>();

            // Reads every row, or only active rows when pOnlyActive is true, ordered by Code. The
            // Code column becomes the Name property.
            try
            {
                // SQL
                msql = "SELECT ProductStatusID,"
                     + "IsActive,"
                     + "Code,"
                     + "Description,"
                     + "ColForeR,"
                     + "ColForeG,"
                     + "ColForeB,"
                     + "ColBackR,"
                     + "ColBackG,"
                     + "ColBackB,"
                     + "OnCheckIn,"
                     + "OnCheckOut,"
                     + "ResetDaily"
                     + " FROM SdlProductStatuses"
                     + (pOnlyActive ? " WHERE IsActive=" + DatabaseHandler.SQLBoolean(pOnlyActive) : "")
                     + " ORDER BY Code";

                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(msql);
                    using (DbDataReader reader = db.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            SdhProductStatus P = new SdhProductStatus();
                            // Column ordinals follow the order of the SELECT list, so adding a
                            // column anywhere but the end shifts every index below.
                            P.ProductStatusID = db.SQLGetId(reader, 0);
                            P.IsActive = reader.GetBoolean(1);
                            // A NULL Code or Description becomes an empty string, and text values
                            // are trimmed.
                            P.Name = reader.IsDBNull(2) ? "" : reader.GetString(2).Trim();
                            P.Description = reader.IsDBNull(3) ? "" : reader.GetString(3).Trim();
                            // Each colour channel is read as a single byte, 0 to 255.
                            P.ForeColorR = reader.GetByte(4);
                            P.ForeColorG = reader.GetByte(5); ;
                            P.ForeColorB = reader.GetByte(6); ;
                            P.BackColorR = reader.GetByte(7);
                            P.BackColorG = reader.GetByte(8);
                            P.BackColorB = reader.GetByte(9);
                            // These three flags are the ones Save keeps on at most one row each.
                            P.OnCheckIn = reader.GetBoolean(10);
                            P.OnCheckOut = reader.GetBoolean(11);
                            P.ResetDaily = reader.GetBoolean(12);
                            list.Add(P);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // exception.
                throw new Exception(ex.Message, ex);
            }

            return list;
        }
    }

    ////////////////////////////////
    public class SdhProductStatus
    {
        /// <summary>
        /// -1 marks a row that is not yet stored; Save inserts when it sees this value.
        /// </summary>
        int mProductStatusID = -1;
        string mName = "";
        string mDescription = "";
        bool mIsActive = true;

        bool mOnCheckIn = false;
        bool mOnCheckOut = false;
        bool mResetDaily = false;

        /// <summary>
        /// The colour defaults give white text on a black background.
        /// </summary>
        byte mColorForeR = 255;
        byte mColorForeG = 255;
        byte mColorForeB = 255;
        byte mColorBackR = 0;
        byte mColorBackG = 0;
        byte mColorBackB = 0;

        #region Properties

        /// <summary>
        /// Auto-Generated = -1
        /// </summary>
        public int ProductStatusID
        {
            get { return this.mProductStatusID; }
            set { this.mProductStatusID = value; }
        }
        public bool IsActive
        {
            get { return this.mIsActive; }
            set { this.mIsActive = value; }
        }
        public bool OnCheckIn
        {
            get { return this.mOnCheckIn; }
            set { this.mOnCheckIn = value; }
        }
        public bool OnCheckOut
        {
            get { return this.mOnCheckOut; }
            set { this.mOnCheckOut = value; }
        }
        public string Name
        {
            get { return this.mName; }
            set { this.mName = value; }
        }
        public string Description
        {
            get { return this.mDescription; }
            set { this.mDescription = value; }
        }
        public byte ForeColorR
        {
            get { return this.mColorForeR; }
            set { this.mColorForeR = value; }
        }
        public byte ForeColorG
        {
            get { return this.mColorForeG; }
            set { this.mColorForeG = value; }
        }
        public byte ForeColorB
        {
            get { return this.mColorForeB; }
            set { this.mColorForeB = value; }
        }
        public byte BackColorR
        {
            get { return this.mColorBackR; }
            set { this.mColorBackR = value; }
        }
        public byte BackColorG
        {
            get { return this.mColorBackG; }
            set { this.mColorBackG = value; }
        }
        public byte BackColorB
        {
            get { return this.mColorBackB; }
            set { this.mColorBackB = value; }
        }
        public string ForeColorStr
        {
            // Returns Color.ToString for the opaque foreground colour built from the three bytes.
            get { return System.Drawing.Color.FromArgb(this.ForeColorR, this.ForeColorG, this.ForeColorB).ToString(); }
        }
        public string BackColorStr
        {
            // Same as ForeColorStr, for the background bytes.
            get { return System.Drawing.Color.FromArgb(this.BackColorR, this.BackColorG, this.BackColorB).ToString(); }
        }
        public bool ResetDaily
        {
            get { return this.mResetDaily; }
            set { this.mResetDaily = value; }
        }
        #endregion

        public SdhProductStatus()
        {
            // Starts from the same defaults as the field initialisers.
            this.initialise();
        }
        public void initialise()
        {
            // Resets every field to its default. Setting the ID back to -1 makes the next Save
            // insert a new row.
            this.mProductStatusID = -1;
            this.mName = "";
            this.mDescription = "";
            this.mIsActive = true;
            this.mOnCheckIn = false;
            this.mOnCheckOut = false;
            this.mResetDaily = false;
            this.mColorForeR = 255;
            this.mColorForeG = 255;
            this.mColorForeB = 255;
            this.mColorBackR = 0;
            this.mColorBackG = 0;
            this.mColorBackB = 0;
        }
        /// <summary>
        /// Inserts when the ID is -1, otherwise updates the row with this ID. Returns true only if
        /// the main statement affected exactly one row. The flag-clearing updates and the cache
        /// reload do not change the result.
        /// </summary>
        public bool Save()
        {
            bool saved = false;
            string sql;

            // Insert
            if (this.mProductStatusID == -1)
            {
                // The ID is taken from SdlSequence before the INSERT so it can go into the
                // statement and into the flag-clearing WHERE clauses. The field keeps this value
                // even if the insert later fails.
                this.mProductStatusID = SdlSequence.GetNextValue("SdlProductStatuses");
                // Name is written to the Code column, matching LoadAll, which reads Code back into
                // Name.
                sql = "INSERT INTO SdlProductStatuses ( "
                    + "ProductStatusID,"
                    + "Code,"
                    + "IsActive,"
                    + "Description,"
                    + "ColForeR,"
                    + "ColForeG,"
                    + "ColForeB,"
                    + "ColBackR,"
                    + "ColBackG,"
                    + "ColBackB,"
                    + "OnCheckIn,"
                    + "OnCheckOut,"
                    + "ResetDaily)"
                    + " VALUES ("
                    + Utils.SQLSetIdStr(this.mProductStatusID)
                    + "," + Tables.SQLString("SdlProducts", "Name", this.mName, false)
                    + "," + DatabaseHandler.SQLBoolean(this.mIsActive)
                    + "," + Tables.SQLString("SdlProducts", "Description", this.mDescription, true)
                    + "," + this.mColorForeR.ToString()
                    + "," + this.mColorForeG.ToString()
                    + "," + this.mColorForeB.ToString()
                    + "," + this.mColorBackR.ToString()
                    + "," + this.mColorBackG.ToString()
                    + "," + this.mColorBackB.ToString()
                    + "," + DatabaseHandler.SQLBoolean(this.mOnCheckIn)
                    + "," + DatabaseHandler.SQLBoolean(this.mOnCheckOut)
                    + "," + DatabaseHandler.SQLBoolean(this.mResetDaily)
                    + ")";
            }
            // Update

            else
            {
                // The update writes every column except the ID, which selects the row.
                sql = "UPDATE SdlProductStatuses"
                    + " SET IsActive=" + DatabaseHandler.SQLBoolean(this.mIsActive)
                    + ",Code=" + Utils.SQLString(this.mName, false)
                    + ",Description=" + Utils.SQLString(this.mDescription, true)
                    + ",ColForeR=" + this.mColorForeR.ToString()
                    + ",ColForeG=" + this.mColorForeG.ToString()
                    + ",ColForeB=" + this.mColorForeB.ToString()
                    + ",ColBackR=" + this.mColorBackR.ToString()
                    + ",ColBackG=" + this.mColorBackG.ToString()
                    + ",ColBackB=" + this.mColorBackB.ToString()
                    + ",OnCheckIn=" + DatabaseHandler.SQLBoolean(this.mOnCheckIn)
                    + ",OnCheckOut=" + DatabaseHandler.SQLBoolean(this.mOnCheckOut)
                    + ",ResetDaily=" + DatabaseHandler.SQLBoolean(this.mResetDaily)
                    + " WHERE ProductStatusID=" + this.mProductStatusID.ToString();
            }

            try
            {
                using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
                {
                    // Save
                    db.CreateCommand(sql);
                    // A count other than one, for example zero when no row has this ID, returns
                    // false without throwing.
                    saved = (db.ExecuteNonQuery() == 1);

                    // Fix Auto CheckIn status
                    if (this.mOnCheckIn)
                    {
                        // Only one status may carry OnCheckIn. When this row has it, every other
                        // row loses it, which is why activateStatusOnProduct takes the first
                        // match.
                        sql = "UPDATE SdlProductStatuses"
                            + " SET OnCheckIn=" + DatabaseHandler.SQLBoolean(false)
                            + " WHERE ProductStatusID<>" + this.mProductStatusID.ToString();
                        db.CreateCommand(sql);
                        // The clearing update's row count does not change the result.
                        db.ExecuteNonQuery();
                    }

                    // Fix Auto CheckOut status
                    if (this.mOnCheckOut)
                    {

                        // Same rule for OnCheckOut: every other row has it cleared.
                        sql = "UPDATE SdlProductStatuses"
                            + " SET OnCheckOut=" + DatabaseHandler.SQLBoolean(false)
                            + " WHERE ProductStatusID<>" + this.mProductStatusID.ToString();
                        db.CreateCommand(sql);
                        db.ExecuteNonQuery();
                    }

                    // Fix ResetDaily status
                    if (this.mResetDaily)
                    {

                        // Same rule for ResetDaily, which DailyReset relies on when it takes the
                        // first flagged status.
                        sql = "UPDATE SdlProductStatuses"
                            + " SET ResetDaily=" + DatabaseHandler.SQLBoolean(false)
                            + " WHERE ProductStatusID<>" + this.mProductStatusID.ToString();
                        db.CreateCommand(sql);
                        db.ExecuteNonQuery();
                    }
                }

                // Refreshes SdlCache.ProductStatuses so the helpers see the new values and flags.
                // It is skipped when a database step throws.
                SdhProductStatuses.Reload();
            }
            catch (Exception ex)
            {
                // Any failure, including one during the reload, is rethrown with this row's ID.
                // For a new row, that is the sequence value already assigned.
                throw new Exception("Could not save Product StatusID=" + this.mProductStatusID.ToString(), ex);
            }

            return saved;
        }

        /// <summary>
        /// Uses Utils.CountRows to count rows of SdlProducts that are active and have this status
        /// ID. Returns true only when the count is zero or less.
        /// </summary>
        public static bool MayDeactivate(int pProductStatusID)
        {
            string whr = "WHERE IsActive=" + DatabaseHandler.SQLBoolean(true);
            whr += " AND ProductStatusID=" + pProductStatusID.ToString();
            return (Utils.CountRows("SdlProducts", whr) <= 0);
        }
    }
}
