/*
 * Keeps the logo of the online ordering setup. Loading reads ImageID from the OnlineOrderingSetup
 * table and keeps a base64 copy of that image. Saving writes, replaces or deletes the image and
 * then writes its ID back to the table. The constructor loads at once, so every instance starts
 * from the stored row. SaveOnlineOrderingSetupLogo copies only the change flag and base64 text
 * from the caller's object onto a freshly loaded instance. The instance methods log and swallow
 * their exceptions, while the static ones let exceptions escape.
 */
using System;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using static LANREVO.ExtensionMethods;

namespace BelraBex
{
    public class OnlineOrderingSetupLogo
    {
        /// <summary>
        /// -1 means no image, and it stays -1 when the table has no row or loading fails.
        /// </summary>
        int mImageID;
        string mBase64Image;
        /// <summary>
        /// Unless this is true, saving leaves the image alone and only writes the current ImageID
        /// back to the table.
        /// </summary>
        bool mImageChanged;

        public OnlineOrderingSetupLogo()
        {
            mImageID = -1;

            LoadLogo();
        }

        public int ImageID
        {
            get { return mImageID; }
            set { mImageID = value; }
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

        public void LoadLogo()
        {
            this.loadOnlineSetupLogo();
        }

        void loadOnlineSetupLogo()
        {
            try
            {
                string sqlstr = "SELECT  S.ImageID"
                + " FROM OnlineOrderingSetup AS S";

                using(IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase.CreateCommand(sqlstr, (DbTransaction)null);
                    using (DbDataReader mRead = mDatabase.ExecuteReader())
                    {
                        // Only the first row is read, and any further rows are ignored.
                        if (mRead.HasRows && mRead.Read())
                        {
                            this.mImageID = mDatabase.SQLGetId(mRead, 0);

                            SdlImage mGarletorImage = new SdlImage(this.mImageID);

                            // The null checks leave Base64Image null when the loaded object holds
                            // no image.
                            this.mBase64Image = mGarletorImage == null || mGarletorImage.Image == null ? null : mGarletorImage.Image.ToBase64String();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Utils.WriteLog(e, Utils.LogType.error);
            }
        }

        /// <summary>
        /// Private, so it is reached only through SaveOnlineOrderingSetupLogo.
        /// </summary>
        bool save()
        {
            return updateOnlineLogo();
            
        }

        bool updateOnlineLogo()
        {
            bool lRtn = false;
            try
            {
                // With a change and non-empty base64, the bitmap is saved. With a change, empty
                // base64 and ImageID above 0, the image is deleted and the ID becomes -1. In every
                // other case the image is untouched.
                if (this.ImageChanged)
                {
                    if (!string.IsNullOrEmpty(this.Base64Image))
                    {
                        SdlImage mGarletorImage = new SdlImage(this.ImageID);
                        
                        mGarletorImage.Image = this.Base64Image.Base64StringToBitmap();

                        mGarletorImage.Save();

                        // The ID is read back after Save so that the table receives whatever ID
                        // the saved image now holds.
                        this.ImageID = mGarletorImage.ImageID;
                    }
                    //REMOVE
                    else if (this.ImageID > 0)
                    {
                        SdlImage mGarletorImage = new SdlImage(this.ImageID);

                        mGarletorImage.Delete();

                        this.ImageID = -1;
                    }
                }

                // The statement has no WHERE clause, so it sets ImageID on every row. It runs
                // whether or not ImageChanged is set.
                string sqlStr = "UPDATE OnlineOrderingSetup SET "
                + " ImageID = @ImageID";

                using (IDatabase mDatabase = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase.CreateCommand(sqlStr, (DbTransaction)null);
                    mDatabase.AddParameter("@ImageID", DbType.Int32, this.ImageID, ParameterDirection.Input);
                    // The result is true only if at least one row changed, so an empty table gives
                    // false.
                    lRtn = mDatabase.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                // After a logged failure the method returns false.
                Utils.WriteLog(e, Utils.LogType.error);
            }
            return lRtn;
        }

        #region Static Methods

        #region SetUp
        public static bool SaveOnlineOrderingSetupLogo(OnlineOrderingSetupLogo pLogo)
        {
            bool lRet = false;

            try
            {
                // The constructor loads the stored ImageID, so the save acts on the stored image
                // and ignores pLogo.ImageID.
                OnlineOrderingSetupLogo mOnlineOrderingLogo =
                    new OnlineOrderingSetupLogo()
                    {
                        ImageChanged = pLogo.ImageChanged,
                        Base64Image = pLogo.Base64Image
                    };

                lRet = mOnlineOrderingLogo.save();
            }
            catch (Exception)
            {
                throw;
            }
            return lRet;
        }

        public static string LoadOnlineOrderingWebsiteLogo(int pImageID)
        {
            string pImgBase64 = string.Empty;
            try
            {
                // A pImageID of 0 is still loaded, while -1 skips loading and returns an empty
                // string.
                if (pImageID > -1)
                {
                    var mGarletorImage = new SdlImage(pImageID);
                    pImgBase64 = Convert.ToBase64String(SdlImage.ConvertToByteArray(mGarletorImage.Image));   
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (!string.IsNullOrEmpty(pImgBase64))
            {
                // The result is returned as a data URI with a bmp media type.
                return "data:image/bmp;base64," + pImgBase64;
            }
            return "";
        }

        /// <summary>
        /// Method that creates and loads online logo into new object
        /// </summary>
        public static OnlineOrderingSetupLogo LoadOnlineOrderingSetupLogo()
        {
            return new OnlineOrderingSetupLogo();
        }
        #endregion
        #endregion
    }
}
