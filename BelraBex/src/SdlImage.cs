/*
 * Keeps one image row from the SdImages table in memory and moves it between the database, Bitmap
 * objects and base64 text. Instances are filled by Load or the static loaders, changed through
 * properties, and written back by Save, which inserts when ImageID is not positive and updates
 * otherwise. Gallery images are instead replaced as a whole set by SaveGalleryImages inside one
 * transaction. Images written by this class are JPEG-encoded first. GetZapperQRCode stands apart
 * from the table: it posts an invoice built from transactions to the Zapper API and renders the
 * returned SVG as a small image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Data;
using System.Data.Common;

using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using LANREVO;
using Newtonsoft.Json.Linq;
using Zapper.QRCode;
using NReco.ImageGenerator;
using Zapper.QRCode.Enums;

namespace BelraBex
{
    public class SdlImage
    {
        private Bitmap mImage;
        /// <summary>
        /// A value of -1, or any value not above zero, marks an image not yet stored; doSave then
        /// inserts instead of updating, and Delete does nothing.
        /// </summary>
        private int mImageID = -1;
        private Guid mWebGUID = Guid.Empty;
        private int mBDCTagID = -1;
        private bool mIsGalleryImage;

        public bool IsGalleryImage
        {
            get { return mIsGalleryImage; }
            set { mIsGalleryImage = value; }
        }

        public Guid WebGUID 
        {
            get { return mWebGUID; }
            set { mWebGUID = value; }
        }

        public int ImageID
        {
            get { return mImageID; }
            set { mImageID = value; }
        }

        public Bitmap Image
        {
            get { return mImage; }
            set { mImage = value; }
        }

        /// <summary>
        /// Builds a new thumbnail on each read, scaled by GetThumbnailSize so its longer side is 80
        /// pixels; callers own the returned Bitmap and should dispose it.
        /// </summary>
        public Bitmap ImageThumb
        {
            get
            {
                if (mImage == null)
                {
                    return null;
                }

                Bitmap bitmap = mImage;
                Size size = GetThumbnailSize(bitmap);

                return new Bitmap(bitmap.GetThumbnailImage(size.Width, size.Height, null, IntPtr.Zero));
            }
        }

        public int BDCTagID 
        {
            get { return mBDCTagID; }
            set { mBDCTagID = value; }
        }

        # region Utility functions

        public SdlImage()
        {
            Initialise();
        }

        /// <summary>
        /// A positive ID loads the row at once, so this constructor can throw the wrapped "Could
        /// not load image" exception; any other ID gives an empty instance.
        /// </summary>
        public SdlImage(int pImgID)
        {
            if (pImgID > 0)
            {
                Load(pImgID);
            }
            else
            {
                Initialise();
            }
        }

        /// <summary>
        /// Resets only the ID, the bitmap and the WebGUID; BDCTagID, IsMain, IsGalleryImage,
        /// Amenity and Caption keep whatever they held.
        /// </summary>
        public void Initialise()
        {
            this.mImageID = -1;
            this.mImage = null;
            this.mWebGUID = Guid.Empty;
        }

        /// <summary>
        /// Scales by the longer side, so 400x200 gives factor 0.2 and 80x40, and a square 100x100
        /// takes the height branch with factor 0.8 and gives 80x80; smaller images grow, so 40x20
        /// gives 80x40.
        /// </summary>
        private static Size GetThumbnailSize(Bitmap original)
        {
            // Maximum size of any dimension.
            const int maxPixels = 80;

            // Width and height.
            int originalWidth = original.Width;
            int originalHeight = original.Height;

            // Compute best factor to scale entire image based on larger dimension.
            double factor;

            if (originalWidth > originalHeight)
            {
                factor = (double)maxPixels / originalWidth;
            }
            else
            {
                factor = (double)maxPixels / originalHeight;
            }

            // Return thumbnail size.
            return new Size((int)(originalWidth * factor), (int)(originalHeight * factor));
        }

        public bool IsMain { get; set; }

        /// <summary>
        /// Returns true only when a row was found; a missing row or a non-positive ID leaves the
        /// instance reset by Initialise and returns false.
        /// </summary>
        public bool Load(int pImgID)
        {
            bool found = false;
            string sql;
            this.Initialise();

            if (pImgID <= 0)
            {
                return false;
            }

            try
            {
                sql = "SELECT TOP 1 ImageID,FileSize,FileData,WebGUIDno,BDCTagID,IsMain FROM SdImages WHERE ImageID=" + pImgID.ToString();

                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    idb.CreateCommand(sql, null);
                    using (var reader = idb.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            found = true;
                            mImageID = idb.SQLGetId(reader, 0);
                            // The buffer is sized from the FileSize column and filled from
                            // FileData, then decoded into a Bitmap.
                            int buflen = reader.IsDBNull(1) ? -1 : reader.GetInt32(1);
                            byte[] buffer = new byte[buflen];
                            reader.GetBytes(2, 0, buffer, 0, buflen);
                            // The stream is left open because a Bitmap built from a stream needs
                            // that stream for as long as the Bitmap lives.
                            MemoryStream ms = new MemoryStream(buffer);
                            mImage = new Bitmap(ms);
                            mWebGUID = reader.IsDBNull(3) ? Guid.Empty : reader.GetGuid(3);
                            mBDCTagID = idb.SQLGetId(reader, 4);
                            IsMain = idb.SQLGetBoolean(reader, 5);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ImageID goes back to -1 so a partly loaded instance is treated as unsaved before
                // the error is rethrown.
                ImageID = -1;
                throw new Exception("Could not load image", ex);
            }

            return found;
        }


        /// <summary>
        /// Returns one entry per ID that is not positive or that matches a row; an ID with no row
        /// adds nothing, so the output can be shorter than the input and positions need not line
        /// up.
        /// </summary>
        public static List<Structs.VenueImageStruct> LoadOnlineImages(List<int> pImgIDs)
        {
            string sql;
            List<Structs.VenueImageStruct> VenueImgs = new List<Structs.VenueImageStruct>();

            try
            {
                foreach (int ImgID in pImgIDs)
                {
                    if (ImgID <= 0)
                    {
                        // Placeholder entry for a non-positive ID, with an empty image string and
                        // -1 IDs.
                        Structs.VenueImageStruct o= new Structs.VenueImageStruct();
                        o.mImageID = -1;
                        o.mWebGUID = Guid.Empty;
                        o.mBDCTagID = -1;
                        o.mIsGalleryImage = false;
                        o.mImage = "";
                        VenueImgs.Add(o);
                        continue;
                    }

                    sql = "SELECT TOP 1 ImageID,FileSize,FileData,WebGUIDno,BDCTagID,IsMain FROM SdImages WHERE ImageID=" + ImgID.ToString();

                    using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                    {
                        idb.CreateCommand(sql, null);
                        using (var reader = idb.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                Structs.VenueImageStruct ImageArray = new Structs.VenueImageStruct();
                                ImageArray.mImageID = idb.SQLGetId(reader, 0);
                                ImageArray.mWebGUID = reader.IsDBNull(3) ? Guid.Empty : reader.GetGuid(3);
                                ImageArray.mBDCTagID = idb.SQLGetId(reader, 4);
                                ImageArray.mIsGalleryImage = false;
                                string ImgSTR = string.Empty;
                                // The row's FileData is not used here: the image is loaded again
                                // through the constructor in a second query and then JPEG-encoded
                                // to base64.
                                SdlImage sdImg = new SdlImage(ImageArray.mImageID);
                                ImgSTR = Convert.ToBase64String(SdlImage.ConvertToByteArray(sdImg.Image));
                                ImageArray.mImage = ImgSTR;
                                VenueImgs.Add(ImageArray);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load image", ex);
            }

            return VenueImgs;
        }
        # endregion Utility functions

        # region Database operations
        /// <summary>
        /// Removes every row flagged as a gallery image, wrapping any database error in a new
        /// exception.
        /// </summary>
        public static void DeleteGalleryImages()
        {
            try
            {
                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string sql = "DELETE FROM SdImages WHERE IsGalleryImage=" + DatabaseHandler.SQLBoolean(true);
                    idb.CreateCommand(sql, null);
                    idb.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete GalleryImages", ex);
            }
        }

        /// <summary>
        /// Replaces the whole gallery set in one transaction: the existing gallery rows are
        /// deleted, then each given image is inserted with its own ImageID and IsGalleryImage
        /// value. Returns true on commit; any failure rolls back, is logged and returns false
        /// instead of throwing.
        /// </summary>
        public static bool SaveGalleryImages(List<SdlImage> pImages)
        {
            string sql;
            DbTransaction transaction = null;

            using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
            {
                try
                {
                    transaction = idb.BeginTransaction();
                    sql = "DELETE FROM SdImages WHERE IsGalleryImage=" + DatabaseHandler.SQLBoolean(true);
                    idb.CreateCommand(sql, transaction);
                    idb.ExecuteNonQuery();

                    sql = "INSERT INTO SdImages (ImageID,FileSize,FileData,WebGUIDno,IsGalleryImage,BDCTagID,IsMain) " +
                            "VALUES (@ImageID,@FileSize,@FileData,@WebGUIDno,@IsGalleryImage,@BDCTagID,@IsMain)";

                    // No sequence is used here, so each image's existing mImageID becomes its row
                    // key.
                    for (int i = 0; i < pImages.Count; i++)
                    {
                        byte[] bytes = ConvertToByteArray(pImages[i].Image);

                        idb.CreateCommand(sql, transaction);
                        idb.AddParameter("@ImageID", DbType.Int32, SBase.Utils.SQLSetIdParm(pImages[i].mImageID), ParameterDirection.Input);
                        idb.AddParameter("@FileSize", DbType.Int32, bytes.Length, ParameterDirection.Input);
                        idb.AddParameter("@FileData", DbType.Binary, bytes, ParameterDirection.Input);
                        idb.AddParameter("@WebGUIDno", DbType.Guid, pImages[i].WebGUID, ParameterDirection.Input);
                        idb.AddParameter("@IsGalleryImage", DbType.Boolean, pImages[i].IsGalleryImage, ParameterDirection.Input);
                        idb.AddParameter("@BDCTagID", DbType.Int32, SBase.Utils.SQLSetIdParm(pImages[i].mBDCTagID), ParameterDirection.Input);
                        idb.AddParameter("@IsMain", DbType.Boolean, pImages[i].IsMain, ParameterDirection.Input);
                        idb.ExecuteNonQuery();
                    }

                    transaction.Commit();
                    return true;
                }
                catch (Exception ex)
                {
                    // The transaction is null only when BeginTransaction itself failed, so there
                    // is nothing to roll back.
                    if (transaction != null)
                    {
                        transaction.Rollback();
                    }

                    SBase.Utils.WriteLog(ex, SBase.Utils.LogType.SemperError);
                }
            }

            return false;
        }

        /// <summary>
        /// Copies a LANREVO image record into a new instance marked as a gallery image, taking
        /// ImageID from TagID and BDCTagID from Tag2ID.
        /// </summary>
        public static SdlImage Map(LANREVO.SdlImage.ImageStruct pImage)
        {
            return new SdlImage()
            {
                Image = pImage.Image,
                BDCTagID = pImage.Tag2ID,
                ImageID = pImage.TagID,
                IsMain = pImage.IsMain,
                IsGalleryImage = true,
                Amenity = pImage.Amenity,
                Caption = pImage.Caption
            };
        }


        public string Amenity { get; set; }
        public string Caption { get; set; }


        /// <summary>
        /// Reads every gallery row with a NOLOCK hint, so the read does not wait on locks held by
        /// other transactions. Amenity and Caption are not columns in the query, so they stay null
        /// on the loaded images.
        /// </summary>
        public static List<SdlImage> LoadGalleryImages()
        {
            string sql;
            List<SdlImage> images = new List<SdlImage>();

            try
            {

                sql = "SELECT ImageID,FileSize,FileData,WebGUIDno,BDCTagID,IsMain FROM SdImages (NOLOCK) WHERE IsGalleryImage= " + DatabaseHandler.SQLBoolean(true);

                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    idb.CreateCommand(sql, null);
                    using (var reader = idb.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A fresh instance per row, so no state carries over between rows.
                            SdlImage img = new SdlImage();
                            img.ImageID = idb.SQLGetId(reader, 0);
                            int buflen = reader.IsDBNull(1) ? -1 : reader.GetInt32(1);
                            byte[] buffer = new byte[buflen];
                            reader.GetBytes(2, 0, buffer, 0, buflen);
                            MemoryStream ms = new MemoryStream(buffer);
                            img.Image = new Bitmap(ms);
                            img.WebGUID = reader.IsDBNull(3) ? Guid.Empty : reader.GetGuid(3);
                            img.BDCTagID = idb.SQLGetId(reader, 4);
                            img.IsMain = idb.SQLGetBoolean(reader, 5);
                            images.Add(img);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Gallery Images", ex);
            }

            return images;
        }

        /// <summary>
        /// Saves the image in the database, without changing the WebGUID. This method should only be used by the web for resaving a downloaded image.
        /// </summary>
        public bool Save(bool pRresetOnWeb)
        {
            return this.doSave(pRresetOnWeb); 
        }

        /// <summary>
        /// Saves the image in the database, And clears the WebGUID
        /// </summary>
        public bool Save()
        {
            return this.doSave(true);
        }


        /// <summary>
        /// Returns false only when there is no bitmap; otherwise it JPEG-encodes the image and
        /// either inserts or updates, and database errors propagate to the caller.
        /// </summary>
        private bool doSave(bool pRresetOnWeb)
        {
            if (mImage == null)
            {
                return false;
            }

            string sql;
            MemoryStream ms = new MemoryStream();
            mImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            Byte[] bytes = new Byte[(int)ms.Length];
            bytes = ms.ToArray();

            // A new image always gets an empty WebGUID, whatever pRresetOnWeb says.
            if (mImageID <= 0)
            {
                this.mWebGUID = Guid.Empty; //reset the WebGUID 

                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The key comes from SdlSequence and is stored on the instance before the
                    // insert, so later saves of this object take the update branch.
                    mImageID = SdlSequence.GetNextValue("SdImages");
                    sql = "INSERT INTO SdImages (ImageID,FileSize,FileData,WebGUIDno,IsGalleryImage,BDCTagID,IsMain) VALUES (@ImageID,@FileSize,@FileData,@WebGUIDno,@IsGalleryImage,@BDCTagID,@IsMain)";
                    idb.CreateCommand(sql, null);
                    idb.AddParameter("@ImageID", DbType.Int32, SBase.Utils.SQLSetIdParm(mImageID), ParameterDirection.Input);
                    idb.AddParameter("@FileSize", DbType.Int32, bytes.Length, ParameterDirection.Input);
                    idb.AddParameter("@FileData", DbType.Binary, bytes, ParameterDirection.Input);
                    idb.AddParameter("@WebGUIDno", DbType.Guid, this.WebGUID, ParameterDirection.Input);
                    idb.AddParameter("@IsGalleryImage", DbType.Boolean, this.IsGalleryImage, ParameterDirection.Input);
                    idb.AddParameter("@BDCTagID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mBDCTagID), ParameterDirection.Input);
                    idb.AddParameter("@IsMain", DbType.Boolean, IsMain, ParameterDirection.Input);

                    idb.ExecuteNonQuery();
                }
            }
            else
            {
                // An existing image clears its WebGUID only when asked.
                if (pRresetOnWeb)
                {
                    this.mWebGUID = Guid.Empty; //reset the WebGUID 
                }

                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    // IsGalleryImage is not part of the update, so an existing row keeps its
                    // gallery flag.
                    sql = "UPDATE SdImages SET FileSize=@FileSize,FileData=@FileData,WebGUIDno=@WebGUIDno,BDCTagID=@BDCTagID,IsMain=@IsMain WHERE ImageID = " + mImageID.ToString();
                    idb.CreateCommand(sql, null);
                    idb.AddParameter("@FileSize", DbType.Int32, bytes.Length, ParameterDirection.Input);
                    idb.AddParameter("@FileData", DbType.Binary, bytes, ParameterDirection.Input);
                    idb.AddParameter("@WebGUIDno", DbType.Guid, this.WebGUID, ParameterDirection.Input);
                    idb.AddParameter("@BDCTagID", DbType.Int32, SBase.Utils.SQLSetIdParm(this.mBDCTagID), ParameterDirection.Input);
                    idb.AddParameter("@IsMain", DbType.Boolean, IsMain, ParameterDirection.Input);
                    idb.ExecuteNonQuery();
                }
            }

            return true;
        }

        /// <summary>
        /// Does nothing for an unsaved image and leaves ImageID and the bitmap unchanged after
        /// deleting, so a later Save would insert the row again under the same ID.
        /// </summary>
        public void Delete()
        {
            if (mImageID > 0)
            {
                using (IDatabase idb = DatabaseHandler.GetDatabaseHandler(""))
                {
                    string sql = "DELETE FROM SdImages WHERE ImageID=" + mImageID.ToString();
                    idb.CreateCommand(sql, null);
                    idb.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Returns null for a non-positive ID or a missing row; a database error still throws from
        /// Load.
        /// </summary>
        public static Bitmap GetBitmap(int pImgID)
        {
            if (pImgID <= 0)
            {
                return null;
            }

            SdlImage img = new SdlImage();
            img.Load(pImgID);

            return img.Image;
        }

        /// <summary>
        /// Encodes as JPEG, which is lossy, so saving and reloading gives back similar but not
        /// identical pixels.
        /// </summary>
        public static byte[] ConvertToByteArray(Bitmap pImage)
        {
            Byte[] bytes;

            using (var ms = new MemoryStream())
            {
                pImage.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                bytes = new Byte[(int)ms.Length];
                bytes = ms.ToArray();
            }

            return bytes;
        }

        /// <summary>
        /// The returned Bitmap is a copy that does not depend on the source stream, so the stream
        /// can be disposed right after it is made.
        /// </summary>
        public static Bitmap ConvertToBitmap(Byte[] pImageBytes)
        {
            Bitmap bitmap;

            using (var ms = new MemoryStream(pImageBytes))
            using (var source = new Bitmap(ms))
            {
                bitmap = new Bitmap(source);
            }

            return bitmap;

        }

        /// <summary>
        /// Returns null when nothing is owed. Otherwise it posts an invoice to the Zapper API and
        /// turns the returned SVG into a 200x200 image, and it returns null when the response is
        /// empty or when any step fails, including an empty pTrans list, since pTrans[0] supplies
        /// the references.
        /// </summary>
        public static Image GetZapperQRCode(List<SdhTransaction> pTrans, decimal pBalDue, long pSiteID)
        {
            Image image = null;

            if (pBalDue <= 0)
            {
                return image;
            }

            try
            {
                // Merchant ID, currency and API key come from the active venue in SdlCache.
                long MerchID = SdlCache.ActiveVenue.ZapperMerchantID;
                JArray LineItems = new JArray();

                for (int i = 0; i < pTrans.Count; i++)
                {
                    JObject Item = new JObject();
                    Item.Add("name", pTrans[i].Comments);
                    Item.Add("productCode", pTrans[i].ProductID.ToString());
                    Item.Add("quantity", pTrans[i].Quantity);
                    Item.Add("SKU", "");
                    // Amounts go out as whole cents rounded down, so a price of 12.345 is sent as
                    // 1234.
                    Item.Add("unitPrice", Convert.ToInt32(Math.Floor(pTrans[i].UnitPrice * 100)));
                    LineItems.Add(Item);
                }

                JObject Body = new JObject();
                Body.Add("amount", Convert.ToInt32(Math.Floor(pBalDue * 100)));

                // A transaction on a POS tab uses the tab name with spaces turned into
                // underscores; otherwise the reference is built from the reservation ID, e.g.
                // reservation 57 gives "RES_57".
                if (pTrans[0].PosTabID > 0)
                {
                    Body.Add("externalReference", SdhPosTab.GetName(pTrans[0].PosTabID).Replace(' ', '_'));
                    Body.Add("siteReference", SdhPosTab.GetName(pTrans[0].PosTabID).Replace(' ', '_'));
                }
                else
                {
                    Body.Add("externalReference", "RES_" + pTrans[0].ReservationID.ToString());
                    Body.Add("siteReference", "RES_" + pTrans[0].ReservationID.ToString());
                }

                Body.Add("lineItems", LineItems);
                // The venue's currency ID is cast to the Zapper Currency enum and sent as its
                // name; zero or less falls back to "ZAR".
                Body.Add("currencyISOCode", SdlCache.ActiveVenue.ZapperCurrencyID > 0 ? ((Zapper.QRCode.Enums.Currency)SdlCache.ActiveVenue.ZapperCurrencyID).ToString() : "ZAR");
                Body.Add("origin", "Semper");
                Body.Add("createdUTCDate", DateTime.UtcNow);

                List<SBase.WebRequests.ExtraHeader> ExtraHeaders = new List<SBase.WebRequests.ExtraHeader>()
                {
                    new SBase.WebRequests.ExtraHeader() { Name = "Representation-Type", Value = "triggercode/transient" }
                };
                // The headers are logged before the Authorization header is added, so the bearer
                // key does not reach the debug log.
                SBase.Utils.WriteLog(SdlCache.ConvertJsonToString(ExtraHeaders), SBase.Utils.LogType.ZapperDebug);
                // The venue key is sent with its hyphens removed.
                SBase.WebRequests.ExtraHeader ExtraHeakder = new SBase.WebRequests.ExtraHeader() { Name = "Authorization", Value = "Bearer " + SdlCache.ActiveVenue.ZapperKey.ToString().Replace("-", "") };
                ExtraHeaders.Add(ExtraHeakder);
                string result = SBase.WebRequests.DoWebRequest(new SBase.WebRequests.RequestStruct()
                {
                    AuthorizeHeader = false,
                    ContentType = "application/json",
                    Method = "POST",
                    LogType = SBase.Utils.LogType.ZapperDebug,
                    URL = string.Format("https://api.zapper.com/business/api/v1/merchants/{0}/sites/{1}/invoices", MerchID, pSiteID),
                    Accept = "image/svg+xml",
                    ExtraHeaders = ExtraHeaders,
                    Data = SdlCache.ConvertJsonToString(Body)
                });

                // An empty response yields no image rather than an exception.
                if (string.IsNullOrEmpty(result))
                {
                    return null;
                }

                // The SVG markup is rendered to a 962x962 bitmap, read back as an Image and then
                // reduced to 200x200.
                var Converter = new HtmlToImageConverter()
                {
                    Width = 962,
                    Height = 962
                };

                var jpegBytes = Converter.GenerateImage(result, "bmp");

                using (MemoryStream ms = new MemoryStream(jpegBytes, 0, jpegBytes.Length))
                {
                    image = System.Drawing.Image.FromStream(ms);
                    image = SdlCache.ResizeImage(image, 200, 200);
                }
            }
            catch (Exception ex)
            {               
                // Failures are logged rather than thrown; image is then null unless the failure
                // came after the rendered image was read.
                SBase.Utils.WriteLog(ex, SBase.Utils.LogType.ZapperDebug);
            }

            return image;
        }
        # endregion Database operations
    }
}
