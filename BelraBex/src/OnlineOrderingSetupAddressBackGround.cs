/*
 * Keeps the online ordering setup's background image in step between the database and a Base64
 * string. Building an instance reads the current image ID and encodes the full image. A save
 * copies the caller's ImageChanged flag and string onto a freshly loaded instance, writes or
 * deletes the image record, then stores the resulting ID on the setup table.
 */
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using System.Data;
using System;
using System.Data.Common;
using static LANREVO.ExtensionMethods;

namespace BelraBex
{
    /// <summary>
    /// Background image of the online ordering setup; the constructor already reads the stored
    /// image ID and full-size image from the database.
    /// </summary>
    public class OnlineOrderingSetupAddressBackGround
    {
        private int mBackGroundImageID;
        private string mBase64Image;
        private bool mImageChanged;

        public OnlineOrderingSetupAddressBackGround()
        {
            // Set before loading because the load only overwrites it when a row is read, so -1
            // remains the no-image marker if the table is empty or the query fails.
            BackGroundImageID = -1;
            LoadAddressBackGround();
        }
        public int BackGroundImageID
        {
            get { return mBackGroundImageID; }
            set { mBackGroundImageID = value; }
        }
        public string Base64Image
        {
            get { return mBase64Image; }
            set { mBase64Image = value; }
        }
        public bool ImageChanged
        {
            get { return mImageChanged; }
            set { mImageChanged = value; }
        }
        public void LoadAddressBackGround()
        {
            loadOnlineSetupAddressBackGround();
        }
        private void loadOnlineSetupAddressBackGround()
        {
            try
            {
                // Reads the first setup row only; with no rows the ID stays -1 and the image null.
                string s = "SELECT  S.BackGroundImageID FROM OnlineOrderingSetup AS S";
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    using (DbDataReader dr = tdbc.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            if (dr.Read())
                            {
                                BackGroundImageID = tdbc.SQLGetId(dr, 0);
                                SdlImage Image = new SdlImage(BackGroundImageID);
                                // Encodes the full-size Image rather than ImageThumb; a missing
                                // image leaves Base64Image null while BackGroundImageID keeps the
                                // stored value.
                                Base64Image = Image == null || Image.Image == null ? null : Image.Image.ToBase64String();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a caller cannot tell a failed load from an
                // empty setup table. If the image read fails after the ID was read, the ID stays
                // set and Base64Image keeps its earlier value.
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
        }

        /// <summary>
        /// Private, so the background can only be stored through
        /// SaveOnlineOrderingSetupAddressBackGround.
        /// </summary>
        private bool save()
        {
            return updateOnlineAddressBackGround();
        }

        private bool updateOnlineAddressBackGround()
        {
            bool lSaved = false;
            try
            {
                // Without ImageChanged the image record is left alone and the current ID is simply
                // written back.
                if (ImageChanged)
                {
                    if (!string.IsNullOrEmpty(Base64Image))
                    {
                        var image = new SdlImage(BackGroundImageID);
                        image.Image = Base64Image.Base64StringToBitmap();
                        image.Save();

                        // The ID is read back after Save, so whatever ID the image record ends
                        // with is the one stored on the setup row.
                        BackGroundImageID = image.ImageID;
                    }
                    else if (BackGroundImageID > 0)
                    {
                        // An empty string with a linked image means removal. The ID becomes -1 so
                        // the setup row no longer points at the deleted record. With no linked
                        // image nothing is deleted.
                        var image = new SdlImage(BackGroundImageID);
                        image.Delete();

                        BackGroundImageID = -1;
                    }
                }
                // No WHERE clause, so every setup row gets the same background ID. Errors are
                // logged and return false.
                string s = "UPDATE OnlineOrderingSetup SET "
                + " BackGroundImageID = @BackGroundImageID";
                using (IDatabase tdbc = DatabaseHandler.GetDatabaseHandler(""))
                {
                    tdbc.CreateCommand(s);
                    tdbc.AddParameter("@BackGroundImageID", DbType.Int32, BackGroundImageID, ParameterDirection.Input);
                    // Zero affected rows, as with an empty setup table, gives false even though no
                    // error occurred.
                    lSaved = tdbc.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            return lSaved;
        }
        /// <summary>
        /// Only ImageChanged and Base64Image are copied; the image ID comes from a fresh load, so
        /// the passed-in BackGroundImageID is ignored.
        /// </summary>
        public static bool SaveOnlineOrderingSetupAddressBackGround(OnlineOrderingSetupAddressBackGround pBackground)
        {
            bool lSaved = false;
            try
            {
                OnlineOrderingSetupAddressBackGround obj = new OnlineOrderingSetupAddressBackGround();
                obj.ImageChanged = pBackground.ImageChanged;
                obj.Base64Image = pBackground.Base64Image;
                lSaved = obj.save();
            }
            catch (Exception)
            {
                // Rethrown as is, such as when pBackground is null. Load and save errors are
                // already logged inside and reach the caller only as a false result.
                throw;
            }
            return lSaved;
        }
        public static OnlineOrderingSetupAddressBackGround LoadOnlineOrderingSetupAddressBackGround()
        {
       
            // Each call builds a new instance and so queries the database again.
            return new OnlineOrderingSetupAddressBackGround();
        }
    }
}
