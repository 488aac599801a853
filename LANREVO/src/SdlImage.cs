/*
 * Stores venue images in a SQL Server database and reads them back. Single image columns on
 * various tables are updated in place, room-type images are read four to a row, and gallery images
 * are rows of SdGalleryImages. Bitmaps are encoded as JPEG before they are written, and getBitmap
 * decodes loaded bytes back into Bitmaps for ImageStruct, while GalleryImage keeps the raw bytes.
 * Each database call opens a connection of its own from SdlDB.newConnection. Most methods catch
 * errors: some log through SdlDB.WriteLog and return false, others wrap and rethrow. Gallery
 * methods treat a channel property id of zero or less as the NULL channel property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LANREVO
{
    /// <summary>
    /// Holds only static methods and two nested structs, so it keeps no state between calls; every
    /// call works from its arguments and the database.
    /// </summary>
    [Serializable]
    public class SdlImage
    {
        /// <summary>
        /// Describes one image slot for Save. TableName and the *FieldName members name the table
        /// and columns that the UPDATE text targets, and the ID members supply the key values. The
        /// gallery methods reuse the same struct, with TagID and Tag2ID carrying PMSImageID/ImageID
        /// and BDCTagID instead.
        /// </summary>
        [Serializable()]
        public struct ImageStruct
        {
            /// <summary>
            /// Encoded as JPEG when written; a null Image makes Save write NULL into the image
            /// column.
            /// </summary>
            public Bitmap Image;
            public string TableName;
            public string ImageFieldName;
            public int VenueID;
            /// <summary>
            /// Filters the update only when greater than zero, and then it needs TagFieldName to
            /// name the column it matches.
            /// </summary>
            public int TagID;
            public string TagFieldName;
            /// <summary>
            /// Written by Save only when it is greater than zero and Tag2FieldName is not empty;
            /// otherwise that column is left untouched.
            /// </summary>
            public int Tag2ID;
            public string Tag2FieldName;
            public bool IsMain;
            /// <summary>
            /// When empty, Save leaves the IsMain column out of the UPDATE, and IsMain is not
            /// written.
            /// </summary>
            public string IsMainFieldName;
            public string Amenity;
            public string Caption;
            /// <summary>
            /// A value greater than zero adds a ChannelID filter to every statement Save builds;
            /// zero (the default) applies no channel filter.
            /// </summary>
            public int ChannelID;
        }

        /// <summary>
        /// Wraps the arguments in an ImageStruct with Tag2 and IsMain switched off (Tag2ID -1 and
        /// empty field names), so only the image column is written. ChannelID stays 0, so no
        /// channel filter is added.
        /// </summary>
        public static Boolean Save(Bitmap pImage,string pTableName,string pImageFieldName,Int32 pVenueID,Int32 pTagID,string pTagFieldName)
        {
            return (Save(new ImageStruct() {Image = pImage,TableName= pTableName,ImageFieldName= pImageFieldName,VenueID= pVenueID,TagID= pTagID,TagFieldName= pTagFieldName,Tag2ID=-1,Tag2FieldName="",IsMain=false,IsMainFieldName="" }));
        }

        /// <summary>
        /// Counts the rows the key selects, then runs one UPDATE over them. When no row matches,
        /// nothing is written and the result is true only when the call was clearing the image. For
        /// the SdVenues table, success is confirmed by reading the column back after the update.
        /// Errors are logged against the venue and the method returns false.
        /// </summary>
        public static Boolean Save(ImageStruct pImage)
        {
            Boolean l_Return = false;

            try
            {
                String l_SQL;

                using (SqlConnection l_Connection = SdlDB.newConnection())
                {

                    // Table and column names are joined into the SQL text, and only the values
                    // travel as parameters. A table or field name that does not exist therefore
                    // fails at execution, and that error ends in the catch block.
                    l_SQL = "UPDATE " + pImage.TableName + " SET " + pImage.ImageFieldName + "=@Image";
                    // The @Tag2ID parameter further down is added under exactly this condition.
                    // The two tests must stay identical, or the command will reference a parameter
                    // that was never declared.
                    if (pImage.Tag2ID > 0 && ! String.IsNullOrEmpty(pImage.Tag2FieldName))
                    {
                        l_SQL += ", " + pImage.Tag2FieldName + "=@Tag2ID";
                    }
                    if (!String.IsNullOrEmpty(pImage.IsMainFieldName))
                    {
                        l_SQL += "," + pImage.IsMainFieldName + "=@IsMain";
                    }
                    // The count, the update and the SdVenues read-back all reuse this one WHERE
                    // clause, so all three address the same rows.
                    String l_Where = " WHERE VenueID=@VenueID";
                    // When TagID is zero or less, no tag filter is added, and the UPDATE changes
                    // that column in every row of the venue (within the channel, if one is given).
                    if (pImage.TagID > 0) l_Where += " AND " + pImage.TagFieldName + "=@TagID";
                    if (pImage.ChannelID > 0) l_Where += " AND ChannelID=@ChannelID";
                    int rcount = 0;
                    // The count is taken so that a missing row can be told apart from a failed
                    // write. Its parameters must match the placeholders that l_Where contains.
                    using (SqlCommand lc = new SqlCommand("SELECT COUNT(*) FROM " + pImage.TableName + l_Where, l_Connection))
                    {
                        lc.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
                        if (pImage.TagID > 0) lc.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
                        if (pImage.ChannelID > 0) lc.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);
                        // The connection is opened once here and stays open for the UPDATE and the
                        // read-back that follow within the same using block.
                        l_Connection.Open();
                        using (SqlDataReader read = lc.ExecuteReader())
                        {
                            // rcount stays 0 when the query returns no row.
                            if (read.Read()) rcount = SdlDB.SQLGetId(read, 0);
                        }
                    }
                    // For example, with no matching row and Image null the method returns true,
                    // because there was nothing to clear. With no matching row and an image to
                    // store it returns false.
                    if (rcount <= 0)
                        return pImage.Image == null;
                    using (SqlCommand l_Command = new SqlCommand(l_SQL + l_Where, l_Connection))
                    {
                        if (pImage.Image != null)
                        {
                            // The bitmap is re-encoded as JPEG into memory, and ToArray yields
                            // exactly the encoded bytes, whatever format the Bitmap was loaded
                            // from.
                            MemoryStream l_Data = new MemoryStream();
                            pImage.Image.Save(l_Data, ImageFormat.Jpeg);
                            Byte[] l_Image = new Byte[l_Data.Length];
                            l_Image = l_Data.ToArray();
                            l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = l_Image;
                        }
                        else
                            l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                        l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
                        // Added on every call. When IsMainFieldName is empty, the SQL text simply
                        // does not reference @IsMain.
                        l_Command.Parameters.Add("@IsMain", SqlDbType.Bit).Value = pImage.IsMain;
                        if (pImage.TagID > 0) l_Command.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
                        if (pImage.Tag2ID > 0 && !String.IsNullOrEmpty(pImage.Tag2FieldName)) l_Command.Parameters.Add("@Tag2ID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm( pImage.Tag2ID );
                        if (pImage.ChannelID > 0) l_Command.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);
                        // Success means at least one row was changed. With several matching rows,
                        // all of them receive the same bytes.
                        l_Return = l_Command.ExecuteNonQuery() > 0;
                    }
                    // For SdVenues, a positive row count alone is not taken as success. The result
                    // is reset and then set again only from what the column actually holds after
                    // the update.
                    if (l_Return && pImage.TableName == "SdVenues")
                    {
                        l_Return = false;
                        using (SqlCommand readcun = new SqlCommand("SELECT "+pImage.ImageFieldName+ " FROM " + pImage.TableName + l_Where, l_Connection))
                        {
                            readcun.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.VenueID);
                            if (pImage.TagID > 0) readcun.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.TagID);
                            if (pImage.ChannelID > 0) readcun.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pImage.ChannelID);
                            using (SqlDataReader read = readcun.ExecuteReader())
                            {
                                // A non-NULL column counts as success when it holds at least one
                                // byte. A NULL column counts only when the call was clearing the
                                // image (Image null). When no row comes back, the result stays
                                // false.
                                if (read.Read())
                                {
                                    if (!read.IsDBNull(0))
                                    {
                                        Byte[] l_Image = (Byte[])read.GetValue(0);
                                        l_Return = (l_Image != null && l_Image.Length != 0);
                                    }
                                    else if (pImage.Image == null)
                                        l_Return = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the venue id and are not rethrown, so the caller only
                // sees the boolean result.
                SdlDB.WriteLog(ex, pImage.VenueID, SdlDB.LogType.System);
            }
            return l_Return;
        }

        /// <summary>
        /// Returns four ImageStruct entries for each matching SxChannelRoomTypes row, in the order
        /// Image1 to Image4. TagID holds the row's ProductTypeID, and TagFieldName holds the image
        /// column name. Rows are matched by venue and channel property (IS NULL when zero or less),
        /// and optionally by channel and a list of room types. Errors are logged and then rethrown
        /// wrapped.
        /// </summary>
        public static List<ImageStruct> LoadChannelRoomTypeImages(int pVenueID, int pChannelID, int pChannelPropertyID, List<int> roomTypes)
        {
            List<ImageStruct> l_Return = new List<ImageStruct>();
            try
            {
                // Column layout: ProductTypeID at offset 0, then three columns for each image
                // number, so image n starts at offset 3n-2. For example, image 2 uses offsets 4, 5
                // and 6 for Image2, Image2TagID and IsMain2, which gives 13 columns in all.
                String l_SQL = "SELECT ProductTypeID" + getImageSelectSQLString(1) + getImageSelectSQLString(2) + getImageSelectSQLString(3) + getImageSelectSQLString(4) + " FROM SxChannelRoomTypes"
                             + " WHERE VenueID=" + pVenueID.ToString() + " AND ChannelPropertyID" + (pChannelPropertyID <= 0 ?  " IS NULL": "="+pChannelPropertyID.ToString());
                if (pChannelID > 0) l_SQL += " AND ChannelID=" + pChannelID.ToString();
                int i;
                // The IN filter is added only when ListIsNullOrEmpty returns false. For example,
                // [3, 7] appends " AND ProductTypeID IN (3 , 7)", while a null list returns every
                // room type of the venue and channel property.
                if (!SdlDB.ListIsNullOrEmpty <int>(roomTypes))
                {
                    l_SQL += " AND ProductTypeID IN (";
                    for (i = 0; i < roomTypes.Count; i++)
                    {
                        if (i > 0)
                            l_SQL += " , ";
                        l_SQL += roomTypes[i].ToString();
                    }
                    l_SQL += ")";
                }
               using (SqlConnection l_Connection = SdlDB.newConnection())
                {

                    using (SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection))
                    {
                        l_Connection.Open();
                        using (SqlDataReader l_read = l_Command.ExecuteReader())
                        {
                            while (l_read.Read())
                            {
                                // l_Ofs walks the columns in step with the layout built above.
                                // After the ProductTypeID at 0, each pass of the inner loop
                                // consumes exactly three columns.
                                Int32 l_Ofs = 0;
                                Int32 l_ProductTypeID = SdlDB.SQLGetId(l_read, l_Ofs++);
                                // j runs in lockstep with l_Img, so TagFieldName becomes "Image1"
                                // through "Image4".
                                int j = 1;
                                for (int l_Img = 1; l_Img <= 4; l_Img++)
                                {
                                    ImageStruct l_ImageStruct = new ImageStruct();
                                    l_ImageStruct.VenueID = pVenueID;
                                    l_ImageStruct.ChannelID = pChannelID;
                                    l_ImageStruct.TagID = l_ProductTypeID;
                                    l_ImageStruct.TagFieldName = "Image" + j++.ToString();
                                    // A NULL image column leaves Image null, but the entry is
                                    // still added, so each row always yields four entries.
                                    if (!l_read.IsDBNull(l_Ofs))
                                        l_ImageStruct.Image = getBitmap((Byte[])l_read.GetValue(l_Ofs));
                                    // The offset advances whether or not the image was read; this
                                    // keeps the tag and IsMain reads aligned with their columns.
                                    l_Ofs++;
                                    l_ImageStruct.Tag2ID = SdlDB.SQLGetId(l_read, l_Ofs++);
                                    l_ImageStruct.IsMain = SdlDB.SQLGetBoolean(l_read, l_Ofs++);
                                    l_Return.Add(l_ImageStruct);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                // After logging, the exception is rethrown wrapped, so callers must handle it;
                // this differs from the Save methods, which return false.
                throw new Exception("Could not load Image", ex);
            }
            return l_Return;
        }

        /// <summary>
        /// Builds the three column names for one image slot. For example, 3 gives
        /// ",Image3,Image3TagID,IsMain3", and the leading comma lets successive calls append after
        /// ProductTypeID.
        /// </summary>
        private static String getImageSelectSQLString(int pImageNumber)
        {
            return  ",Image" + pImageNumber.ToString() + ",Image" + pImageNumber.ToString() + "TagID,IsMain" + pImageNumber.ToString() ;
        }

        /// <summary>
        /// Returns the raw bytes of column Image{pImgID}. With pIsAccomm it reads
        /// SxChannelRoomTypes, where pFieldID is the ProductTypeID and the channel filter applies
        /// only when pChannelID is positive; otherwise it reads SdProducts, where pFieldID is the
        /// ProductID. The result is null when any of the first three ids is zero or less, when no
        /// row matches, or when the column is NULL. Errors are logged and rethrown wrapped.
        /// </summary>
        public static Byte[] LoadImage(Int32 pVenueID, Int32 pImgID, Int32 pFieldID, Boolean pIsAccomm,int pChannelID = -1)
        {
            if (pVenueID <= 0) return null;
            if (pImgID <= 0) return null;
            if (pFieldID <= 0) return null;
            Byte[] l_Return = null;
            // Created before the try block, so that the catch block can close it.
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                String l_SQL = "SELECT Image" + pImgID.ToString();
                if (pIsAccomm)
                {
                    l_SQL += " FROM SxChannelRoomTypes"
                           + " WHERE VenueID=" + pVenueID.ToString() + " AND ProductTypeID=" + pFieldID.ToString();
                    if (pChannelID > 0) l_SQL += " AND ChannelID=" + pChannelID.ToString();
                }
                else
                    l_SQL += " FROM SdProducts WHERE VenueID=" + pVenueID.ToString() + " AND ProductID=" + pFieldID.ToString();
                SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection);
                l_Connection.Open();
                SqlDataReader l_Read = l_Command.ExecuteReader();
                // Only the first row is read. With pChannelID not positive, several channel rows
                // can match, and which one comes first is up to the database.
                if (l_Read.Read())
                {
                    if (!l_Read.IsDBNull(0))
                    {
                        l_Return = (Byte[])l_Read.GetValue(0);
                    }
                }
                l_Read.Close();
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return l_Return;
        }

        /// <summary>
        /// Sets the image column to NULL on the venue's rows, narrowed by the tag column when
        /// pTagID is positive. Returns true when at least one row changed; errors are logged and
        /// give false.
        /// </summary>
        public static Boolean Delete(String pTableName, String pImageFieldName,Int32 pVenueID, Int32 pTagID,string pTagFieldName)
        {
            Boolean l_Return = false;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                String l_SQL;
                l_Connection.Open();
                l_SQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=NULL WHERE VenueID=@VenueID";
                // With pTagID zero or less, the column is cleared on every row of the venue.
                if (pTagID > 0) l_SQL += " AND " + pTagFieldName + "=@TagID";
                SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection);

                l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                if (pTagID > 0) l_Command.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                l_Return = l_Command.ExecuteNonQuery() > 0;
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return l_Return;
        }

        /// <summary>
        /// Works like Save, but takes the image as a base64 string. The string is decoded, loaded
        /// into a Bitmap and re-encoded as JPEG, so the stored bytes are JPEG whatever the input
        /// format was. A null string writes NULL. Invalid base64 or undecodable image data throws
        /// inside the try block, is logged, and gives false.
        /// </summary>
        public static Boolean SaveImage(string pImage, String pTableName, String pImageFieldName, Int32 pVenueID, Int32 pTagID,String pTagFieldName)
        {
            Boolean l_Return = false;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                String l_SQL;
                l_Connection.Open();
                l_SQL = "UPDATE " + pTableName + " SET " + pImageFieldName + "=@Image WHERE VenueID=@VenueID";
                if (pTagID > 0) l_SQL += " AND " + pTagFieldName + "=@TagID";
                SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection);
                if (pImage != null)
                {
                    
                    MemoryStream imgstream = new MemoryStream(System.Convert.FromBase64String(pImage));
                    Bitmap image = new Bitmap(imgstream);
                    MemoryStream l_Data = new MemoryStream();
                    image.Save(l_Data, ImageFormat.Jpeg);
                    Byte[] l_Image = new Byte[l_Data.Length];
                    l_Image = l_Data.ToArray();
                    imgstream.Close();
                    l_Data.Close();
                    l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = l_Image;
                }
                else
                    l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;

                l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                if (pTagID > 0) l_Command.Parameters.Add("@TagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pTagID);
                l_Return = l_Command.ExecuteNonQuery() > 0;
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
            }
            return l_Return;
        }
        /// <summary>
        /// Inserts one gallery row. pTagID is stored as PMSImageID, BDCTagID receives
        /// SQLSetIdParm(-1), and no channel property is given.
        /// </summary>
        public static Boolean SaveGalleryImage(Bitmap pImage, Int32 pVenueID,Int32 pTagID)
        {
            return SaveGalleryImage(new ImageStruct {Image=pImage,VenueID=pVenueID,TagID=pTagID,Tag2ID = -1 });
        }
        /// <summary>
        /// Inserts one SdGalleryImages row and returns true when it was written. It returns false
        /// without touching the database when VenueID is zero or less or Image is null. TagID fills
        /// PMSImageID and Tag2ID fills BDCTagID. Errors are logged and give false.
        /// </summary>
        public static Boolean SaveGalleryImage(ImageStruct pImageStruct, Int32 pChannelPropertyID = -1)
        {
            Boolean l_Return = false;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                if (pImageStruct.VenueID <= 0 || pImageStruct.Image == null) return false;
                // Every non-positive channel property is turned into -1, so 0 and -5 reach
                // SQLSetIdParm as the same value.
                if (pChannelPropertyID <= 0) pChannelPropertyID = -1;
                l_Connection.Open();
                String l_SQL;
                l_SQL = "INSERT INTO SdGalleryImages (FileData,FileSize,PMSImageID,VenueID,BDCTagID,IsMain,ChannelPropertyID,Amenity,Caption)"
                      + " VALUES (@Image,@FileSize,@PMSImageID,@VenueID,@BDCTagID,@IsMain,@ChannelPropertyID,@Amenity,@Caption)";
                SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection);
                Byte[] l_Image = new Byte[0];
                if (pImageStruct.Image != null)
                {
                    MemoryStream l_Data = new MemoryStream();
                    pImageStruct.Image.Save(l_Data, ImageFormat.Jpeg);
                    l_Image = new Byte[l_Data.Length];
                    l_Image = l_Data.ToArray();
                    l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = l_Image;
                    // FileSize records the length of the JPEG encoding, not of the Bitmap's
                    // original source data.
                    l_Command.Parameters.Add("@FileSize", SqlDbType.Int).Value = l_Image.Length;
                }
                else
                {
                    l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                    l_Command.Parameters.Add("@FileSize", SqlDbType.Int).Value = l_Image.Length;
                }
                // TagID maps to PMSImageID and Tag2ID maps to BDCTagID; the loaders read these
                // columns back under those names.
                l_Command.Parameters.Add("@PMSImageID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm (pImageStruct.TagID);
                l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm (pImageStruct.VenueID);
                l_Command.Parameters.Add("@BDCTagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm (pImageStruct.Tag2ID);
                l_Command.Parameters.Add("@IsMain", SqlDbType.Bit).Value = pImageStruct.IsMain;
                l_Command.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                l_Command.Parameters.Add("@Amenity", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pImageStruct.Amenity,true);
                l_Command.Parameters.Add("@Caption", SqlDbType.NVarChar).Value = SdlDB.setStringPar(pImageStruct.Caption, true);
                l_Return = (l_Command.ExecuteNonQuery() > 0);
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pImageStruct.VenueID, SdlDB.LogType.System);
            }
            return l_Return;
        }

        /// <summary>
        /// Replaces the whole gallery set of one venue and channel property: it deletes the
        /// existing rows, then inserts each image, all in one transaction. The venue comes from the
        /// first image, so every image is expected to share it. A null or empty list runs the
        /// DELETE for venue -1 and still commits and returns true. On any error the transaction is
        /// rolled back, the error is logged, and the method returns false.
        /// </summary>
        public static Boolean SaveGalleryImages(List<ImageStruct> images, Int32 pChannelPropertyID)
        {
            int l_VenueID = -1;
            try
            {
                if (pChannelPropertyID <= 0) pChannelPropertyID = -1;
                // must save in transaction
                SqlTransaction l_Transaction=null;
                using (SqlConnection l_Connection = SdlDB.newConnection())
                {
                    try
                    {
                        l_Connection.Open();
                        l_Transaction = l_Connection.BeginTransaction();

                        String l_SQL;
                        // The first image decides which venue's rows are deleted. Each inserted
                        // row still uses its own VenueID.
                        if (!SdlDB.ListIsNullOrEmpty(images)) l_VenueID = images[0].VenueID;
                        // delete all records for venue...chanelproperty
                        l_SQL = "DELETE FROM SdGalleryImages WHERE VenueID ="+l_VenueID.ToString()
                                                         + "AND " + (pChannelPropertyID > 0?"ChannelPropertyID="+pChannelPropertyID.ToString():"ChannelPropertyID IS NULL");
                        // The DELETE runs inside the transaction, so if an insert fails, the
                        // rollback restores the previous set.
                        using (SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection))
                        {
                            // SqlClient refuses to execute a command on a connection with a
                            // pending local transaction unless the command is enlisted in that
                            // transaction; every command here sets it.
                            l_Command.Transaction = l_Transaction;
                            l_Command.ExecuteNonQuery();
                        }
                        if (!SdlDB.ListIsNullOrEmpty(images))
                        {
                            l_VenueID = images[0].VenueID;
                            l_SQL = "INSERT INTO SdGalleryImages (FileData,FileSize,PMSImageID,VenueID,BDCTagID,IsMain,ChannelPropertyID,Amenity,Caption)"
                                  + " VALUES (@Image,@FileSize,@PMSImageID,@VenueID,@BDCTagID,@IsMain,@ChannelPropertyID,@Amenity,@Caption)";
                            for (int i = 0; i < images.Count; i++)
                            {
                                Byte[] l_Image = new Byte[0];
                                // A new command per image keeps each insert's parameter collection
                                // separate. Re-adding the same names to one command would fail.
                                using (SqlCommand l_Command = new SqlCommand(l_SQL, l_Connection))
                                {
                                    if (images[i].Image != null)
                                    {
                                        MemoryStream l_Data = new MemoryStream();
                                        images[i].Image.Save(l_Data, ImageFormat.Jpeg);
                                        l_Image = new Byte[l_Data.Length];
                                        l_Image = l_Data.ToArray();
                                        l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = l_Image;
                                        l_Command.Parameters.Add("@FileSize", SqlDbType.Int).Value = l_Image.Length;
                                    }
                                    else
                                    {
                                        l_Command.Parameters.Add("@Image", SqlDbType.VarBinary).Value = DBNull.Value;
                                        l_Command.Parameters.Add("@FileSize", SqlDbType.Int).Value = l_Image.Length;
                                    }
                                    l_Command.Parameters.Add("@PMSImageID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].TagID);
                                    l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].VenueID);
                                    l_Command.Parameters.Add("@BDCTagID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(images[i].Tag2ID);
                                    l_Command.Parameters.Add("@IsMain", SqlDbType.Bit).Value = images[i].IsMain;
                                    l_Command.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                                    l_Command.Parameters.Add("@Amenity", SqlDbType.NVarChar).Value = SdlDB.setStringPar( images[i].Amenity,true);
                                    l_Command.Parameters.Add("@Caption", SqlDbType.NVarChar).Value = SdlDB.setStringPar(images[i].Caption, true);
                                    l_Command.Transaction = l_Transaction;
                                    l_Command.ExecuteNonQuery();
                                }
                            }
                        }
                        // The commit happens only after every insert has succeeded, so readers
                        // never see a partly replaced set.
                        l_Transaction.Commit(); 
                    }
                    catch (Exception ex)
                    {
                        SdlDB.WriteLog(ex, l_VenueID, SdlDB.LogType.System);
                        // Rolling back undoes the DELETE as well as any inserts already made.
                        // l_Transaction is null only when opening the connection or beginning the
                        // transaction failed.
                        if (l_Transaction != null) l_Transaction.Rollback();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner block, such as newConnection throwing or
                // Rollback itself failing.
                SdlDB.WriteLog(ex, l_VenueID, SdlDB.LogType.System);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Deletes every gallery row of the venue for one channel property (IS NULL when zero or
        /// less). It returns false only for a venue id of zero or less, and true even when no row
        /// was deleted. Errors are rethrown wrapped, without logging.
        /// </summary>
        public static Boolean deleteGalleryImages(Int32 pVenueID, Int32 pChannelPropertyID = -1)
        {
            if (pVenueID <= 0) return false;
            Boolean l_Return = false;
            try
            {
                if (pChannelPropertyID <= 0) pChannelPropertyID = -1;
                using (SqlConnection l_Connection = SdlDB.newConnection())
                {
                    l_Connection.Open();
                    using (SqlCommand l_Command = new SqlCommand("DELETE FROM SdGalleryImages WHERE VenueID =" + pVenueID.ToString()
                      + "AND ChannelPropertyID" + (pChannelPropertyID > 0? "="+pChannelPropertyID.ToString():" IS NULL"), l_Connection))
                    {
                        l_Command.ExecuteNonQuery();
                    }
                    l_Return = true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not delete GalleryImages", ex);
            }
            return l_Return;
        }
        /// <summary>
        /// Removes the images of one guest photo gallery row of the venue (pGalleryID is their PMSImageID).
        /// </summary>
        public static Boolean deleteGalleryRowImages(Int32 pVenueID, Int32 pGalleryID)
        {
            // No catch: exceptions reach the caller unwrapped and unlogged. Otherwise the result
            // is true whether or not any row matched.
            using (SqlConnection l_Connection = SdlDB.newConnection())
            {
                l_Connection.Open();
                SqlCommand l_Command = new SqlCommand("DELETE FROM SdGalleryImages WHERE VenueID=@VenueID AND PMSImageID=@GalleryID", l_Connection);
                l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                l_Command.Parameters.Add("@GalleryID", SqlDbType.Int).Value = pGalleryID;
                l_Command.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// The venue's newest gallery image without a gallery row starts one: its own ImageID becomes the row's
        /// GalleryID (its PMSImageID), which is returned; -1 when there is none.
        /// </summary>
        public static Int32 setNewGalleryID(Int32 pVenueID)
        {
            using (SqlConnection l_Connection = SdlDB.newConnection())
            {
                l_Connection.Open();
                SqlCommand l_Command = new SqlCommand("SELECT MAX(ImageID) FROM SdGalleryImages WHERE VenueID=@VenueID AND PMSImageID IS NULL", l_Connection);
                l_Command.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                object l_ImageID = l_Command.ExecuteScalar();
                // MAX over no matching rows returns a single NULL, which arrives as DBNull. The
                // null test covers an empty result.
                if (l_ImageID == null || l_ImageID == DBNull.Value)
                {
                    return -1;
                }
                // The row is addressed by its ImageID alone. For example, if the newest untagged
                // ImageID is 42, its PMSImageID becomes 42 and 42 is returned.
                l_Command = new SqlCommand("UPDATE SdGalleryImages SET PMSImageID=ImageID WHERE ImageID=@ImageID", l_Connection);
                l_Command.Parameters.Add("@ImageID", SqlDbType.Int).Value = Convert.ToInt32(l_ImageID);
                l_Command.ExecuteNonQuery();
                return Convert.ToInt32(l_ImageID);
            }
        }

        /// <summary>
        /// Converts LoadGalleryImages rows into ImageStruct entries, decoding each image into a
        /// Bitmap. TagID receives ImageID, whereas the save methods write TagID into PMSImageID.
        /// Exceptions from the load propagate.
        /// </summary>
        public static List<ImageStruct> LoadGalleryImages1(Int32 pVenueID, Int32 pChannelPropertyID)
        {
            List<ImageStruct> l_Return = new List<ImageStruct>();
            List<GalleryImage> l_DBLoad = LoadGalleryImages(pVenueID, pChannelPropertyID);
            if (!SdlDB.ListIsNullOrEmpty(l_DBLoad))
            {
                for (int i  = 0; i < l_DBLoad.Count;i++)
                {
                    ImageStruct l_imgStruct = new ImageStruct() {Tag2ID  = l_DBLoad[i].BDCTagID,TagID = l_DBLoad[i].ImageID,VenueID = pVenueID
                                                                ,IsMain = l_DBLoad[i].IsMain,Amenity = l_DBLoad[i].Amenity, Caption = l_DBLoad[i].Caption};
                    l_imgStruct.Image = getBitmap(l_DBLoad[i].Image);
                    l_Return.Add(l_imgStruct);
                }
            }
            return l_Return;
        }
        /// <summary>
        /// Loads one gallery image by ImageID. LoadGalleryImage returns ImageID 0 when nothing is
        /// found, and then a default struct comes back with Image null. Amenity and Caption are not
        /// copied here.
        /// </summary>
        public static ImageStruct LoadGalleryImage1(Int32 pVenueID, Int32 pImageID)
        {
           ImageStruct l_Return = new ImageStruct();
            GalleryImage l_DBLoad = LoadGalleryImage(pVenueID, pImageID);
            if (l_DBLoad.ImageID > 0)
            {
                    l_Return = new ImageStruct() {Tag2ID  = l_DBLoad.BDCTagID,TagID = l_DBLoad.ImageID,VenueID = pVenueID
                                                                ,IsMain = l_DBLoad.IsMain};
                    l_Return.Image = getBitmap(l_DBLoad.Image);
            }
            return l_Return;
        }

        /// <summary>
        /// Decodes stored bytes into a Bitmap. The MemoryStream is left open, because GDI+ needs
        /// the source stream for as long as the image is in use. Null bytes throw from the
        /// MemoryStream constructor.
        /// </summary>
        static Bitmap getBitmap(Byte[] pBytes)
        {
            return (Bitmap)Image.FromStream(new MemoryStream(pBytes));
        }

        /// <summary>
        /// Tests whether the venue has any gallery row for the channel property (IS NULL when zero
        /// or less). The count is turned into a bool: 0 gives false and 3 gives true. NOLOCK reads
        /// without shared locks, so rows from uncommitted transactions can be counted. Errors are
        /// logged and rethrown wrapped.
        /// </summary>
        public static Boolean HasGalleryImages(Int32 pVenueID, Int32 pChannelPropertyID = -1)
        {
            Boolean l_Return = false;
            SqlDataReader l_Read;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                SqlCommand l_Command = new SqlCommand("SELECT COUNT(ImageID) FROM SdGalleryImages WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString()+"AND "
                                               + (pChannelPropertyID > 0 ? "ChannelPropertyID="+pChannelPropertyID.ToString():"ChannelPropertyID IS NULL"), l_Connection);
                l_Connection.Open();
                l_Read = l_Command.ExecuteReader();
                if (l_Read.Read())
                {
                    l_Return = (!l_Read.IsDBNull(0) && Convert.ToBoolean(l_Read.GetValue(0)));
                }
                l_Read.Close();
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not check for gallery Images", ex);
            }
            return l_Return;
        }
        /// <summary>
        /// Returns every gallery row of the venue for one channel property, in database order, or
        /// an empty list when pVenueID is zero or less. PMSImageID and BDCTagID become -1 when
        /// NULL. Errors are logged and rethrown wrapped.
        /// </summary>
        public static List<GalleryImage> LoadGalleryImages(Int32 pVenueID, Int32 pChannelPropertyID=-1)
        {
            List<GalleryImage> l_Return = new List<GalleryImage>();
            if (pVenueID <= 0) return l_Return;
            GalleryImage l_Image;
            SqlDataReader l_Read;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                SqlCommand l_Command = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID,IsMain,Amenity,Caption"
                                                    + " FROM SdGalleryImages WITH (NOLOCK) WHERE VenueID =" + pVenueID.ToString()
                                                    + "AND " + (pChannelPropertyID > 0 ? "ChannelPropertyID=" + pChannelPropertyID.ToString() : "ChannelPropertyID IS NULL"), l_Connection);
                l_Connection.Open();
                l_Read = l_Command.ExecuteReader();
                while (l_Read.Read())
                {
                    // Rows whose ImageID is NULL are skipped.
                    if (!l_Read.IsDBNull(0))
                    {
                        l_Image = new GalleryImage();
                        l_Image.ImageID = l_Read.GetInt32(0);
                        l_Image.Image = (Byte[])l_Read.GetValue(1);
                        l_Image.FileSize = l_Read.GetInt32(2);
                        // PMSImageID is read with GetString, so the column must come back as text.
                        // A value that is not numeric makes Convert.ToInt32 throw, and that aborts
                        // the whole load.
                        l_Image.PMSImageID = l_Read.IsDBNull(3) ? -1 : Convert.ToInt32(l_Read.GetString(3));
                        l_Image.BDCTagID = l_Read.IsDBNull(4) ? -1 : l_Read.GetInt32(4);
                        l_Image.VenueID = pVenueID;
                        l_Image.IsMain = (!l_Read.IsDBNull(5) && Convert.ToBoolean(l_Read.GetValue(5)));
                        l_Image.Amenity = SdlDB.SQLGetString(l_Read,6);
                        l_Image.Caption = SdlDB.SQLGetString(l_Read, 7);
                        // Clone is a memberwise copy, so the list entry shares the same Image byte
                        // array, not a duplicate.
                        l_Return.Add(l_Image.Clone());
                    }
                }
                l_Read.Close();
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return l_Return;
        }
        /// <summary>
        /// Loads one gallery row by venue and ImageID, whatever its channel property. A default
        /// GalleryImage (ImageID 0) comes back when pVenueID is zero or less or no row matches, and
        /// callers test ImageID &gt; 0 to detect a hit.
        /// </summary>
        public static GalleryImage LoadGalleryImage(Int32 pVenueID, Int32 pImageID)
        {
            GalleryImage l_Return = new GalleryImage();
            if (pVenueID <= 0) return l_Return;
            SqlDataReader l_Read;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                SqlCommand l_Command = new SqlCommand( "SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID,IsMain,Amenity,Caption FROM SdGalleryImages"
                                                     + " WHERE VenueID =" + pVenueID.ToString()+ " AND ImageID ="+pImageID.ToString(), l_Connection);
                l_Connection.Open();
                l_Read = l_Command.ExecuteReader();
                if (l_Read.Read())
                {
                    if (!l_Read.IsDBNull(0))
                    {
                        l_Return = new GalleryImage();
                        l_Return.ImageID = l_Read.GetInt32(0);
                        l_Return.Image = (Byte[])l_Read.GetValue(1);
                        l_Return.FileSize = l_Read.GetInt32(2);
                        l_Return.PMSImageID = l_Read.IsDBNull(3) ? -1 : Convert.ToInt32(l_Read.GetString(3));
                        l_Return.BDCTagID = l_Read.IsDBNull(4) ? -1 : l_Read.GetInt32(4);
                        l_Return.IsMain = (!l_Read.IsDBNull(5) && Convert.ToBoolean(l_Read.GetValue(5)));
                        l_Return.Amenity = SdlDB.SQLGetString(l_Read, 6);
                        l_Return.Caption = SdlDB.SQLGetString(l_Read, 7);
                        l_Return.VenueID = pVenueID;
                    }
                }
                l_Read.Close();
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return l_Return;
        }

        /// <summary>
        /// Returns every gallery row of the venue, across all channel properties. IsMain, Amenity
        /// and Caption are not selected, so they keep their defaults of false and null.
        /// </summary>
        public static List<GalleryImage> LoadProductImages(Int32 pVenueID)
        {
            List<GalleryImage> l_Return = new List<GalleryImage>();
            if (pVenueID <= 0) return l_Return;
            GalleryImage l_Image;
            SqlDataReader l_Read;
            SqlConnection l_Connection = SdlDB.newConnection();
            try
            {
                SqlCommand l_Command = new SqlCommand("SELECT ImageID,FileData,FileSize,PMSImageID,BDCTagID FROM SdGalleryImages WHERE VenueID =" + pVenueID.ToString(), l_Connection); 
                l_Connection.Open();
                l_Read = l_Command.ExecuteReader();
                while (l_Read.Read())
                {
                    if (!l_Read.IsDBNull(0))
                    {
                        l_Image = new GalleryImage();
                        l_Image.ImageID = l_Read.GetInt32(0);
                        l_Image.Image = (Byte[])l_Read.GetValue(1);
                        l_Image.FileSize = l_Read.GetInt32(2);
                        // A NULL PMSImageID is given as -1.
                        l_Image.PMSImageID = l_Read.IsDBNull(3) ? -1 : Convert.ToInt32(l_Read.GetString (3));
                        l_Image.BDCTagID = l_Read.IsDBNull(4) ? -1 : l_Read.GetInt32(4);
                        l_Image.VenueID = pVenueID;
                        l_Return.Add(l_Image);
                    }
                }
                l_Read.Close();
                l_Connection.Close();
            }
            catch (Exception ex)
            {
                l_Connection.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load Image", ex);
            }
            return l_Return;
        }
        /// <summary>
        /// Holds one SdGalleryImages row with the image as raw bytes. ImageID 0 marks a row that
        /// was not found, and -1 stands for a NULL PMSImageID or BDCTagID.
        /// </summary>
        public struct GalleryImage
        {
            public Int32 ImageID;
            public Byte[] Image;
            public Int32 FileSize;
            public Int32 PMSImageID;
            public Int32 VenueID;
            public Int32 BDCTagID;
            public Boolean IsMain;
            public String Amenity;
            public String Caption;
            /// <summary>
            /// Returns a shallow copy; the Image array and the strings are shared with the
            /// original.
            /// </summary>
            public GalleryImage Clone()
            {
                return (GalleryImage)this.MemberwiseClone();
            }
        }
    }
}
