/*
 * Stores file attachments linked to a reservation, account, contact or POS tab. Metadata lives in
 * SdFileAttachments. The bytes come from the row's Data column when DataLength is positive;
 * otherwise they come from a file named "<id>-<filename>" in an Attachments folder under the
 * startup path, which is what Save writes. Load fills an instance from one row, and if neither
 * source has data it deletes the row and resets the instance. LoadAttachments collects the ids for
 * one owner, loads each and keeps those with data. The static Save turns base64 image text into
 * PNG bytes before calling the instance Save, which inserts a new row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using DatabaseHandlers.DatabaseInterface;
using static SBase.Utils;
using SBase;
using System.Runtime.Serialization.Json;

namespace BelraBex
{
    public class SdlAttachment
    {
        /// <summary>
        /// Base64 image text. When it is not empty, the static Save replaces FileData with the PNG
        /// form of that image.
        /// </summary>
        private string mStringData = "";
        private string mFileName = "";
        /// <summary>
        /// -1 marks an unset id or link. The link ids pass through SQLSetIdParm when saved.
        /// </summary>
        private int mAttachmentID = -1;       
        private int mReservationID = -1;
        private int mPosTabID = -1;
        private int mAccountID = -1;
        private int mUserID = -1;
        private DateTime mDateCreated = DateTime.Now;
        private int mContactID = -1;
       
        /// <summary>
        /// LoadAttachments treats an attachment as present only when FileDataLength is above zero.
        /// </summary>
        private byte[] mFileData = null;
        private int mFileDataLength = 0;

        /// <summary>
        /// The result of the last instance Save. It is false before any save and when the insert
        /// changes no row.
        /// </summary>
        public bool Saved { get; set; }

        public int AccountID
        {
            get { return mAccountID; }
            set { mAccountID = value; }
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public int AttachmentID
        {
            get { return mAttachmentID; }
            set { mAttachmentID = value; }
        }

        public string StringData
        {
            get { return mStringData; }
            set { mStringData = value; }
        }

        public byte[] FileData
        {
            get { return mFileData; }
            set { mFileData = value; }
        }

        public int FileDataLength
        {
            get { return mFileDataLength; }
            set { mFileDataLength = value; }
        }

        public int ReservationID
        {
            get { return mReservationID; }
            set { mReservationID = value; }
        }

        public int PosTabID
        {
            get { return mPosTabID; }
            set { mPosTabID = value; }
        }

        public int ContactID
        {
            get { return mContactID; }
            set { mContactID = value; }
        }

        public int UserID
        {
            get { return mUserID; }
            set { mUserID = value; }
        }

        public DateTime DateCreated
        {
            get { return mDateCreated; }
            set { mDateCreated = value; }
        }

        /// <summary>
        /// One display row built by addItem. Tag holds the attachment itself, so a chosen row leads
        /// back to its data.
        /// </summary>
        public struct ResAttachmentsDatatableView
        {
            public string FileName { get; set; }
            public string UserName { get; set; }
            public string DateAdded { get; set; }
            public string TableName { get; set; }
            public SdlAttachment Tag { get; set; }
        }

        /// <summary>
        /// The property names are lowercase, so they bind to keys spelled that way.
        /// </summary>
        public struct UploadingAttachmentFile
        {
            public long lastmodified { get; set; }
            public string name { get; set; }
            public long size { get; set; }
            public string type { get; set; }
        }

        /// <summary>
        /// The input to the web upload method below; ContentLength becomes FileDataLength.
        /// </summary>
        public class PostedFile
        {
            public int ContentLength { get; set; }
            public string ContentType { get; set; }
            public string FileName { get; set; }
            public byte[] Data { get; set; }
        }
        /// <summary>
        /// Default constructor: performs initialisation
        /// </summary>
        public SdlAttachment()
        {
            Initialise();
        }

        /// <summary>
        /// A positive id loads that row from the database; any other id leaves the defaults.
        /// </summary>
        public SdlAttachment(int pAttachmentID)
        {
            if (pAttachmentID > 0)
                Load(pAttachmentID);
            else
                Initialise();
        }
        /// <summary>
        /// Resets all fields to their default values
        /// </summary>
        public void Initialise()
        {
            mFileData = null;
            mFileName = "";
            mAttachmentID = -1;           
            mFileDataLength = 0;
            mReservationID = -1;
            mPosTabID = -1;
            mContactID = -1;
            mUserID = -1;
            mDateCreated = DateTime.Now;
        }

        /// <summary>
        /// Only the first of pResID, pAccountID and pContactID that is zero or more is used,
        /// checked in that order, so unused owners must be given a negative value. For example,
        /// (-1, 12, 5) loads account 12 only, and all negatives return an empty list. Each id is
        /// then loaded by its own constructor call and its own query.
        /// </summary>
        public static List<SdlAttachment> LoadAttachments(int pResID, int pAccountID, int pContactID)
        {
            var lIDs = new List<int>();
            var lAttachments = new List<SdlAttachment>();
            // First Load All Id's
            if (pResID >= 0)
            {
                string lComm = "SELECT AttachmentID FROM SdFileAttachments WHERE ReservationID=" + pResID.ToString();
                try
                {
                    using (IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {
                        lDb.CreateCommand(lComm);
                        using (var lReader = lDb.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // A NULL id becomes -1. The constructor then keeps the defaults,
                                // and the length filter below drops that entry.
                                lIDs.Add((lReader.IsDBNull(0) ? -1 : lDb.SQLGetId(lReader, 0)));
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    throw new Exception("Could not load attachments", lException);
                }
                foreach (int id in lIDs)
                {
                    lAttachments.Add(new SdlAttachment(id));
                }
            }
            else if (pAccountID >= 0)
            {
                string lComm = "SELECT AttachmentID FROM SdFileAttachments WHERE AccountID=" + pAccountID.ToString();
                try
                {
                    using (IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {
                        lDb.CreateCommand(lComm);
                        using (var lReader = lDb.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                lIDs.Add((lReader.IsDBNull(0) ? -1 : lDb.SQLGetId(lReader, 0)));
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    throw new Exception("Could not load attachments", lException);
                }
                foreach (int id in lIDs)
                {
                    lAttachments.Add(new SdlAttachment(id));
                }
            }
            else if (pContactID >= 0)
            {
                string lComm = "SELECT AttachmentID FROM SdFileAttachments WHERE ContactID=" + pContactID.ToString();
                try
                {
                    using (IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {
                        lDb.CreateCommand(lComm);
                        using (var lReader = lDb.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                lIDs.Add((lReader.IsDBNull(0) ? -1 : lDb.SQLGetId(lReader, 0)));
                            }
                        }
                    }
                }
                catch (Exception lException)
                {
                    throw new Exception("Could not load attachments", lException);
                }
                foreach (int id in lIDs)
                {
                    lAttachments.Add(new SdlAttachment(id));
                }
            }
            // Attachments whose data could not be found were reset to length 0 by Load, so they
            // are removed here.
            return lAttachments.Where(a => a.FileDataLength > 0).ToList();
        }

        /// <summary>
        /// Deletes an attachment from reservation and filestore.
        /// </summary>
        /// <param name="pAttachmentID">The primary key of attachment to delete.</param>
        public static bool Delete(int pAttachmentID, int pReservationID, string pFileName, int pActiveUserID)
        {
            bool lSuccessful = false;

            try
            {
                // Makes sure the folder exists before the file step that follows.
                if (!Directory.Exists(Application.StartupPath + @"\Attachments"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\Attachments");
                }

                string lComm;
                using (var lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    lComm = "DELETE FROM SdFileAttachments WHERE AttachmentID=@AttachmentID";
                    lDb.CreateCommand(lComm);
                    lDb.AddParameter("@AttachmentID", DbType.Int32, SQLSetIdParm(pAttachmentID), ParameterDirection.Input);
                    lSuccessful = (lDb.ExecuteNonQuery() > 0);
                }

                if (lSuccessful)
                {
                    if (pActiveUserID > 0)
                        SdlActivityLog.AddActivity("Attachment deleted - Folio : " + pReservationID + " (" + pFileName + ")", Enums.ActivityCategory.System, -1, pActiveUserID);
                    File.Delete(Application.StartupPath + @"\Attachments\" + pAttachmentID.ToString() + "-" + Path.GetFileName(pFileName));
                }
            }
            catch (Exception lException)
            {
                throw new Exception("Could not delete attachment", lException);
            }

            return lSuccessful;
        }
        /// <summary>
        /// Loads an attachment from the supplied attachment id
        /// </summary>
        /// <param name="pAttachmentID">Attachment ID</param>
        public void Load(int pAttachmentID)
        {
            if (pAttachmentID >= 0)
            {
                bool lFetchFileFromDB = false;
                string lComm = "SELECT AttachmentID, FileName, ReservationID, AccountID, UserID, DateCreated, ContactID, PosTabID, DataLength, Data " +
                               "FROM SdFileAttachments " +
                               "WHERE AttachmentID = " + pAttachmentID.ToString();

                try
                {
                    if (!Directory.Exists(Application.StartupPath + @"\Attachments"))
                    {
                        Directory.CreateDirectory(Application.StartupPath + @"\Attachments");
                    }                   

                    using (IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                    {
                        lDb.CreateCommand(lComm);
                        using (var lReader = lDb.ExecuteReader())
                        {
                            if (lReader.Read())
                            {
                                mAttachmentID = lDb.SQLGetId(lReader, 0);
                                mFileName = (lReader.IsDBNull(1) ? "" : lReader.GetString(1));
                                mReservationID = lDb.SQLGetId(lReader, 2);
                                mAccountID = lDb.SQLGetId(lReader, 3);
                                mUserID = lDb.SQLGetId(lReader, 4);
                                mDateCreated = lReader.GetDateTime(5);
                                mContactID = lDb.SQLGetId(lReader, 6);
                                mPosTabID = lDb.SQLGetId(lReader, 7);
                                // A NULL DataLength counts as 0, which sends Load to the file on
                                // disk.
                                mFileDataLength = lReader.IsDBNull(8) ? 0 : lReader.GetInt32(8);
                                
                                if (mFileDataLength > 0)
                                {
                                    lFetchFileFromDB = true;
                                    mFileData = new byte[mFileDataLength];
                                    if (mFileDataLength > 0)
                                        lReader.GetBytes(9, 0, mFileData, 0, mFileDataLength);
                                }
                            }
                        }
                    }

                    
                    if (lFetchFileFromDB == false)
                    {
                        string lFilePath = Application.StartupPath + @"\Attachments\";
                        // On a machine that SdlCache flags as a development PC, a fixed folder is
                        // used instead of the startup path.
                        if(SdlCache.IsLordaliaDevelopmentPC())
                        {
                            lFilePath = @"C:\Program Files (x86)\IIS Express\Attachments" + @"\";
                        }

                        if (System.IO.File.Exists(lFilePath + mAttachmentID.ToString() + "-" + Path.GetFileName(mFileName)))
                        {
                            FileStream lStream = new FileStream(lFilePath + mAttachmentID.ToString() + "-" + Path.GetFileName(mFileName), FileMode.Open);
                            // The length is cast to int, and the whole file is read with one Read
                            // call into a buffer of that size.
                            mFileDataLength = (int)(lStream.Length);
                            mFileData = new byte[mFileDataLength];
                            
                            lStream.Read(mFileData, 0, mFileDataLength);
                            lStream.Close();
                        }
                        else
                        {
                            // When the file is missing, the row is deleted with user -2 so that no
                            // activity is logged. The instance is then reset, so callers see
                            // FileDataLength 0.
                            Delete(mAttachmentID, mReservationID, mFileName, -2);
                            Initialise();
                        }
                    }
                }
                catch (Exception lException)
                {
                    throw new Exception("Could not load attachment", lException);
                }
            }
        }

        /// <summary>
        /// A null attachment returns false. When StringData holds base64 image text, it is decoded,
        /// re-encoded as PNG, and replaces FileData and FileDataLength. DateCreated is set to the
        /// current time before the instance Save runs.
        /// </summary>
        public static bool Save(SdlAttachment pAttachment)
        {
            try
            {
                if (pAttachment == null)
                    return false;

                if (!string.IsNullOrEmpty(pAttachment.StringData))
                {
                    var ms = new MemoryStream(Convert.FromBase64String(pAttachment.StringData));
                    var img = new Bitmap(ms);
                    MemoryStream lMemoryStream = new MemoryStream();
                    img.Save(lMemoryStream, ImageFormat.Png);
                    byte[] lData = new Byte[(System.Int32)(lMemoryStream.Length)];
                    lData = lMemoryStream.ToArray();
                    pAttachment.FileData = lData;
                    pAttachment.FileDataLength = lData.Length;
                }
                pAttachment.DateCreated = DateTime.Now;
                return pAttachment.Save();
            }
            catch (Exception lException)
            {
                WriteLog(lException, LogType.System);
                throw new Exception("Could not save attachment static", lException);
            }
        }

        /// <summary>
        /// Saves an attachment to a reservation
        /// </summary>
        public bool Save()
        {
            Saved = false;
            try
            {
                if (!Directory.Exists(Application.StartupPath + @"\Attachments"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\Attachments");
                }               

                string lComm;                
                using (IDatabase lDb = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    if ((mAttachmentID = SdlSequence.GetNextValue("SdFileAttachments")) >= 0)
                    {
                        lComm = "INSERT INTO SdFileAttachments (FileName, AttachmentID, ReservationID, AccountID, UserID, DateCreated,ContactID,PosTabID) " +
                                " VALUES (@FileName,@AttachmentID,@ReservationID, @AccountID, @UserID, @DateCreated,@ContactID,@PosTabID)";

                        lDb.CreateCommand(lComm);

                        lDb.AddParameter("@FileName", DbType.String, mFileName, ParameterDirection.Input);
                        lDb.AddParameter("@AttachmentID", DbType.Int32, SQLSetIdParm(mAttachmentID), ParameterDirection.Input);
                        lDb.AddParameter("@ReservationID", DbType.Int32, SQLSetIdParm(mReservationID), ParameterDirection.Input);
                        lDb.AddParameter("@AccountID", DbType.Int32, SQLSetIdParm(mAccountID), ParameterDirection.Input);
                        lDb.AddParameter("@UserID", DbType.Int32, SQLSetIdParm(mUserID), ParameterDirection.Input);
                        lDb.AddParameter("@DateCreated", DbType.DateTime, mDateCreated, ParameterDirection.Input);
                        lDb.AddParameter("@ContactID", DbType.Int32, SQLSetIdParm(mContactID), ParameterDirection.Input);
                        lDb.AddParameter("@PosTabID", DbType.Int32, SQLSetIdParm(mPosTabID), ParameterDirection.Input);

                        Saved = (lDb.ExecuteNonQuery() > 0);
                        if (Saved)
                        {
                            // FileMode.Create replaces any file already at that path. mFileData
                            // must not be null here.
                            FileStream lStream = new FileStream(Application.StartupPath + @"\Attachments\" + mAttachmentID.ToString() + "-" + Path.GetFileName(mFileName), FileMode.Create);
                            lStream.Write(mFileData, 0, mFileData.Length);
                            lStream.Close();
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                throw new Exception("Could not save attachment", lException);
            }

            return Saved;
        }

        /// <summary>
        /// Checks res, then contact, then account, and requires ids above zero for the first two.
        /// This differs from LoadAttachments, which checks res, then account, then contact, and
        /// accepts zero. For example, Exist(0, 3, 4) checks contact 4.
        /// </summary>
        public static bool Exist(int pResID, int pAccountID, int pContactID)
        {
            if (pResID > 0)
                return RowsExist("SdFileAttachments", "AttachmentID", " WHERE ReservationID=" + pResID);
            else if (pContactID > 0)
                return RowsExist("SdFileAttachments", "AttachmentID", " WHERE ContactID=" + pContactID);
            else
                return RowsExist("SdFileAttachments", "AttachmentID", " WHERE AccountID=" + pAccountID);
        }

        /// <summary>
        /// The user name comes from SdlCache and becomes empty when none is found. A PosTabID above
        /// -1 loads that tab to get its name. DateAdded uses the default DateTime text format.
        /// </summary>
        private static ResAttachmentsDatatableView addItem(SdlAttachment pAtt)
        {
            ResAttachmentsDatatableView lItem;
            string lFirstName = SdlCache.GetUserFirstLastName(pAtt.UserID);
            lItem = new ResAttachmentsDatatableView();
            lItem.FileName = pAtt.FileName;
            lItem.UserName = (string.IsNullOrEmpty(lFirstName) ? "" : lFirstName);
            lItem.DateAdded = pAtt.DateCreated.ToString();
            if (pAtt.PosTabID > -1)
            {
                var lTable = new SdhPosTab();
                lTable.Load(pAtt.PosTabID);
                lItem.TableName = lTable.Name.ToString();
            }
            else
                lItem.TableName = "";
            
            lItem.Tag = pAtt;

            return lItem;
        }

        /// <summary>
        /// When pAttachmentIsNull is false, one row is built from pAtt and the owner ids are
        /// ignored. When it is true, every attachment of the owner is loaded through
        /// LoadAttachments.
        /// </summary>
        public static List<ResAttachmentsDatatableView> LoadLordaliaWebAttachments(int pResID, int pAccountID, int pContactID, bool pAttachmentIsNull, SdlAttachment pAtt = null)
        {
            var lResultsList = new List<ResAttachmentsDatatableView>();
            try
            {
                ResAttachmentsDatatableView lItem;
                if (!pAttachmentIsNull)
                {
                    lItem = new ResAttachmentsDatatableView();
                    lItem = addItem(pAtt);
                    lResultsList.Add(lItem);
                }
                else
                {
                    foreach (var lAtt in LoadAttachments(pResID, pAccountID, pContactID))
                    {
                        lItem = new ResAttachmentsDatatableView();
                        lItem = addItem(lAtt);
                        lResultsList.Add(lItem);
                    }
                }

                return lResultsList;
            }
            catch (Exception lException)
            {
                throw new Exception("Could not load Lordalia Web attachments", lException);
            }
        }

        /// <summary>
        /// Writes the bytes under the bare file name, without the "&lt;id&gt;-" prefix, replacing
        /// any earlier copy. It then starts that file through the shell so the default program
        /// opens it.
        /// </summary>
        public static void openAttachment(SdlAttachment pAtt)
        {
            try
            {
                if (!Directory.Exists(Application.StartupPath + @"\Attachments" + @"\"))
                {
                    Directory.CreateDirectory(Application.StartupPath + @"\Attachments" + @"\");
                }
                SdlAttachment lAttachment = pAtt;
                string lFileName = Path.GetFileName(lAttachment.FileName);
                FileStream lStream = new FileStream(Application.StartupPath + @"\Attachments\" + lFileName, FileMode.Create);
                lStream.Write(lAttachment.FileData, 0, lAttachment.FileData.Length);
                lStream.Close();

                if (File.Exists(Application.StartupPath + @"\Attachments" + @"\" + lFileName))
                {
                    System.Diagnostics.Process lProccess = new System.Diagnostics.Process();
                    lProccess.StartInfo = new System.Diagnostics.ProcessStartInfo(Application.StartupPath + @"\Attachments\" + lFileName);
                    lProccess.Start();
                }
            }
            catch (Exception lException)
            {
                throw new Exception("Could not load attachment!" + "\n\n" + lException.Message, lException);
            }
        }

        /// <summary>
        /// Builds a new attachment from the posted file and inserts it. After a successful save it
        /// logs a Reservation activity tagged with pReservationID, which is skipped when
        /// pActiveUserID is not positive. Returns false when the insert changed no row. Exceptions
        /// pass up unchanged.
        /// </summary>
        public static bool PostLordaliaWebAttachmentFile(int pAccountID,int pContactID, int pReservationID,int pActiveUserID, PostedFile pFile)
        {
            bool lResult = false;
            try
            {
                // -1 takes the constructor's default path, so no database read happens before the
                // values below are set.
                SdlAttachment lAtt = new SdlAttachment(-1);
                lAtt.FileData = pFile.Data;
                lAtt.FileDataLength = pFile.ContentLength;
                lAtt.FileName = pFile.FileName;
                lAtt.AttachmentID = -1;
                lAtt.ReservationID = pReservationID;
                lAtt.AccountID = pAccountID;
                lAtt.DateCreated = DateTime.Now;
                lAtt.UserID = pActiveUserID;
                lAtt.ContactID = pContactID;
                if (lAtt.Save())
                {
                    addItem(lAtt);
                    SdlActivityLog.AddActivity("User added an attachment to a reservation", Enums.ActivityCategory.Reservation, pReservationID, pActiveUserID);
                    lResult = true;
                }
                else
                    lResult = false;
            }
            catch (Exception)
            {
                throw;
            }

            return lResult;
        }
    }
}
