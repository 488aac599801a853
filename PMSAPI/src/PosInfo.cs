/*
 * Holds one venue's point-of-sale setup: a directory, a delimiter, a port, a file type, a product
 * and a Col and Len integer pair for each of date, account, split, room, term, tip, vat, exc and
 * rec. LoadAll copies the SdPosSetup row for the active venue into the properties. SaveInfo writes
 * the current values back, inserting a row with a sequence-generated PosSetupID when the venue has
 * none and updating otherwise, then calls LoadAll to refresh. Both methods need SdlDB to be active
 * and key on SdlCache.ActiveVenueID. Both log a database failure and rethrow it wrapped.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.IO;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace PMSAPI
{
    using JalvaVel.LordaliaWCF;
    public class PosInfo
    {
        private int mProductID = 0;
        private int mPosSetupID = 0;
        private int mVenueID = 0;
        private int mPort = 0;
        private int mFileTypeID = 0;
        /// <summary>
        /// These two fields are public, so callers can set them without the properties; null is the
        /// default, and SaveInfo writes null or empty as SQL NULL.
        /// </summary>
        public string mDirectory = null;
        public string mDelimiter = null;
        /// <summary>
        /// Each Col and Len pair starts at 0 and has no range check; SaveInfo stores whatever
        /// integers are set, and LoadAll overwrites them only when a row is found.
        /// </summary>
        private int mDateCol = 0;
        private int mDateLen = 0;
        private int mAccountCol = 0;
        private int mAccountLen = 0;
        private int mSplitCol = 0;
        private int mSplitLen = 0;
        private int mRoomCol = 0;
        private int mRoomLen = 0;
        private int mTermCol = 0;
        private int mTermLen = 0;
        private int mTipCol = 0;
        private int mTipLen = 0;
        private int mVatCol = 0;
        private int mVatLen = 0;
        private int mExcCol = 0;
        private int mExcLen = 0;
        private int mRecCol = 0;
        private int mRecLen = 0;


        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }

        /// <summary>
        /// There is no setter; the value is assigned only when SaveInfo inserts a new row, so after
        /// loading an existing venue it stays 0.
        /// </summary>
        public int PosSetupID
        {
            get { return mPosSetupID; }
        }

        /// <summary>
        /// The value is assigned only at the start of SaveInfo, from SdlCache.ActiveVenueID;
        /// LoadAll reads the active venue directly and leaves this field alone.
        /// </summary>
        public int VenueID
        {
            get { return mVenueID; }
        }

        public int Port
        {
            get { return mPort; }
            set { mPort = value; }
        }

        public int FileTypeID
        {
            get { return mFileTypeID; }
            set { mFileTypeID = value; }
        }

        public string Directory
        {
            get { return mDirectory; }
            set { mDirectory = value; }
        }

        public string Delimiter
        {
            get { return mDelimiter; }
            set { mDelimiter = value; }
        }

        public int DateCol
        {
            get { return mDateCol; }
            set { mDateCol = value; }
        }

        public int DateLen
        {
            get { return mDateLen; }
            set { mDateLen = value; }
        }

        public int AccountCol
        {
            get { return mAccountCol; }
            set { mAccountCol = value; }
        }

        public int AccountLen
        {
            get { return mAccountLen; }
            set { mAccountLen = value; }
        }

        public int SplitCol
        {
            get { return mSplitCol; }
            set { mSplitCol = value; }
        }

         public int SplitLen
        {
            get { return mSplitLen; }
            set { mSplitLen = value; }
        }

        public int RoomCol
        {
            get { return mRoomCol; }
            set { mRoomCol = value; }
        }

        public int RoomLen
        {
           get { return mRoomLen; }
            set { mRoomLen = value; }
        }

        public int TermCol
        {
            get { return mTermCol; }
            set { mTermCol = value; }
        }

        public int TermLen
        {
            get { return mTermLen; }
            set { mTermLen = value; }
        }

        public int TipCol
        {
            get { return mTipCol; }
            set { mTipCol = value; }
        }

        public int TipLen
        {
            get { return mTipLen; }
            set { mTipLen = value; }
        }

        public int VatCol
        {
            get { return mVatCol; }
            set { mVatCol = value; }
        }

        public int VatLen
        {
            get { return mVatLen; }
            set { mVatLen = value; }
        }

        public int ExcCol
        {
            get { return mExcCol; }
            set { mExcCol = value; }
        }

        public int ExcLen
        {
            get { return mExcLen; }
            set { mExcLen = value; }
        }

        public int RecCol
        {
            get { return mRecCol; }
            set { mRecCol = value; }
        }

        public int RecLen
        {
            get { return mRecLen; }
            set { mRecLen = value; }
        }

        /// <summary>
        /// Returns false without touching the database when SdlDB is inactive, and true after a
        /// successful write and reload; a database error is thrown rather than returned as false.
        /// </summary>
        public bool SaveInfo()
        {
            // The venue is captured before the Active check, so VenueID is the active venue even
            // when the method returns false.
            mVenueID = SdlCache.ActiveVenueID;
            if (!SdlDB.Active)
                return false;
            try
            {
                int TempID = 0;
                // VenueID is an int, so the concatenation puts only digits into the query.
                string TmpStr = "SELECT VenueID FROM SdPosSetup WHERE VenueID=" + VenueID.ToString();
                DataTable DT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(TmpStr));
                // TempID stays 0 when no row exists, and also when SQLGetId maps the stored value
                // to 0; either case leads to an insert.
                if (DT.Rows.Count > 0)
                    TempID = SdlDB.SQLGetId(DT.Rows[0].ItemArray[0]);

                if (TempID == 0)
                {
                    // The insert supplies PosSetupID explicitly, so a fresh value is taken from
                    // the sequence first and kept in mPosSetupID.
                    mPosSetupID = SdlDB.DBServer.GetnextValueSequence("SdPosSetup");

                    // The column list puts Len before Col for split, room, exc and rec, and the
                    // VALUES list follows the same order, so each value lands in its named column.
                    // Directory is trimmed, and blank text becomes NULL. Single quotes are
                    // doubled, so O'Neil is written as 'O''Neil'. Delimiter is not trimmed, so a
                    // space or tab delimiter survives, and only an empty string becomes NULL.
                    TmpStr = "INSERT INTO SdPosSetup (PosSetupID,VenueID,PosFileType,ProductID,"
                        +"Directory,Delimiter,DateCol,DateLen,AccountCol,AccountLen,SplitLen,SplitCol,"
                        + "RoomLen,RoomCol,TermCol,TermLen,TipCol,TipLen,VatCol,VatLen,ExcLen,ExcCol,RecLen,RecCol,Port) "
                        + " VALUES ("
                        + SdlDB.SQLSetIdStr(PosSetupID) + ","
                        + SdlDB.SQLSetIdStr(VenueID) + ","
                        + SdlDB.SQLSetIdStr(FileTypeID) + ","
                        + SdlDB.SQLSetIdStr(ProductID) + ","
                        + ((Directory == null || Directory.Trim().Length == 0) ? "NULL" : ("'" + Directory.Trim().Replace("'", "''") + "'")) + ","
                        + ((Delimiter == null || Delimiter.Length == 0) ? "NULL" : ("'" + Delimiter.Replace("'", "''") + "'")) + ","
                        + DateCol.ToString() + ","
                        + DateLen.ToString() + ","
                        + AccountCol.ToString() + ","
                        + AccountLen.ToString() + ","
                        + SplitLen.ToString() + ","
                        + SplitCol.ToString() + ","
                        + RoomLen.ToString() + ","
                        + RoomCol.ToString() + ","
                        + TermCol.ToString() + ","
                        + TermLen.ToString() + ","
                        + TipCol.ToString() + ","
                        + TipLen.ToString() + ","
                        + VatCol.ToString() + ","
                        + VatLen.ToString() + ","                        
                        + ExcLen.ToString() + ","
                        + ExcCol.ToString() + ","
                        + RecLen.ToString() + ","
                        + RecCol.ToString() + ","
                        + Port.ToString() + ")";
                }
                else
                {                   
                    // The update is keyed by VenueID and leaves PosSetupID unchanged; any row for
                    // the venue receives the same values.
                    TmpStr = "UPDATE SdPosSetup SET "
                        + "VenueID=" + SdlDB.SQLSetIdStr(VenueID) + ","
                        + "PosFileType=" + SdlDB.SQLSetIdStr(FileTypeID) + ","
                        + "ProductID=" + SdlDB.SQLSetIdStr(ProductID) + ","
                        + "Directory=" + ((Directory == null || Directory.Trim().Length == 0) ? "NULL" : ("'" + Directory.Trim().Replace("'", "''") + "'")) + ","
                        + "Delimiter=" + ((Delimiter == null || Delimiter.Length == 0) ? "NULL" : ("'" + Delimiter.Replace("'", "''") + "'")) + ","
                        + "DateCol=" + DateCol.ToString() + ","
                        + "DateLen=" + DateLen.ToString() + ","
                        + "AccountCol=" + AccountCol.ToString() + ","
                        + "AccountLen=" + AccountLen.ToString() + ","
                        + "SplitLen=" + SplitLen.ToString() + ","
                        + "SplitCol=" + SplitCol.ToString() + ","
                        + "RoomLen=" + RoomLen.ToString() + ","
                        + "RoomCol=" + RoomCol.ToString() + ","
                        + "TermCol=" + TermCol.ToString() + ","
                        + "TermLen=" + TermLen.ToString() + ","
                        + "TipCol=" + TipCol.ToString() + ","
                        + "TipLen=" + TipLen.ToString() + ","
                        + "VatCol=" + VatCol.ToString() + ","
                        + "VatLen=" + VatLen.ToString() + ","
                        + "ExcLen=" + ExcLen.ToString() + ","
                        + "ExcCol=" + ExcCol.ToString() + ","
                        + "RecLen=" + RecLen.ToString() + ","
                        + "RecCol=" + RecCol.ToString()  + ","                       
                        + "Port=" + Port.ToString() 
                        + " WHERE VenueID=" + VenueID.ToString();
                }

                // This single call runs whichever statement was built above.
                SdlDB.DBServer.SetDataSet1(TmpStr);
            }
            catch (Exception ex)
            {
                // The error is logged, then rethrown with a prefix and the original as inner
                // exception; LoadAll is not reached in this case.
                SdlDB.WriteLog(ex, SdlDB.LogType.CTRL_WRITE);
                throw new Exception("Could not save info: " + ex.Message, ex);
            }

            // Reloading replaces the properties with the stored values. For example, a Directory
            // of "  C:\pos " comes back trimmed as "C:\pos".
            LoadAll();
            return true;
        }

        /// <summary>
        /// Returns false and leaves every property untouched when SdlDB is inactive. Otherwise it
        /// returns true, even when no row exists for the venue.
        /// </summary>
        public bool LoadAll()
        {
            if (!SdlDB.Active)
                return false;
            // FileTypeID is reset to 2 before the query, so a venue without a row ends with file
            // type 2 while every other property keeps its previous value.
            FileTypeID = 2;
            try
            {
               string TmpStr = "SELECT PosFileType,ProductID,"
                        + "Directory,Delimiter,DateCol,DateLen,"
                        + "AccountCol,AccountLen,SplitLen,SplitCol,RoomLen,RoomCol,"
                        + "TermCol,TermLen,TipCol,TipLen,VatCol,VatLen,ExcLen,ExcCol,RecLen,RecCol,Port "
                        + "FROM SdPosSetup WHERE VenueID=" + SdlCache.ActiveVenueID.ToString();

                DataTable DT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(TmpStr));
                if (DT.Rows.Count > 0)
                {
                    // Values are read by position in the select list: index 0 is PosFileType, and
                    // index 8 is SplitLen because the list names Len before Col. A NULL in any of
                    // the Col or Len columns would make Convert.ToInt32 throw, which lands in the
                    // catch below.
                    FileTypeID = SdlDB.SQLGetId(DT.Rows[0].ItemArray[0]);
                    ProductID = SdlDB.SQLGetId(DT.Rows[0].ItemArray[1]);
                    Directory = SdlDB.SQLGetString (DT.Rows[0].ItemArray[2]);
                    Delimiter = SdlDB.SQLGetString(DT.Rows[0].ItemArray[3]);
                    DateCol = Convert.ToInt32(DT.Rows[0].ItemArray[4]);
                    DateLen = Convert.ToInt32(DT.Rows[0].ItemArray[5]);
                    AccountCol = Convert.ToInt32(DT.Rows[0].ItemArray[6]);
                    AccountLen = Convert.ToInt32(DT.Rows[0].ItemArray[7]);
                    SplitLen = Convert.ToInt32(DT.Rows[0].ItemArray[8]);
                    SplitCol = Convert.ToInt32(DT.Rows[0].ItemArray[9]);
                    RoomLen = Convert.ToInt32(DT.Rows[0].ItemArray[10]);
                    RoomCol = Convert.ToInt32(DT.Rows[0].ItemArray[11]);
                    TermCol = Convert.ToInt32(DT.Rows[0].ItemArray[12]);
                    TermLen = Convert.ToInt32(DT.Rows[0].ItemArray[13]);
                    TipCol = Convert.ToInt32(DT.Rows[0].ItemArray[14]);
                    TipLen = Convert.ToInt32(DT.Rows[0].ItemArray[15]);
                    VatCol = Convert.ToInt32(DT.Rows[0].ItemArray[16]);
                    VatLen = Convert.ToInt32(DT.Rows[0].ItemArray[17]);
                    ExcLen = Convert.ToInt32(DT.Rows[0].ItemArray[18]);
                    ExcCol = Convert.ToInt32(DT.Rows[0].ItemArray[19]);
                    RecLen = Convert.ToInt32(DT.Rows[0].ItemArray[20]);
                    RecCol = Convert.ToInt32(DT.Rows[0].ItemArray[21]);
                    // Only the port column is checked for NULL. A missing port becomes 1600, and
                    // the next SaveInfo then stores 1600.
                    if (DT.Rows[0].ItemArray[22] == System.DBNull.Value)
                    {
                        Port = 1600;
                    }
                    else
                    {
                        Port = Convert.ToInt32(DT.Rows[0].ItemArray[22]);                      
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and wraps it the same way SaveInfo does. Properties assigned
                // before the failing column keep their new values.
                SdlDB.WriteLog(ex, SdlDB.LogType.CTRL_WRITE);
                throw new Exception("Could not load info: " + ex.Message, ex);
            }

            return true;
        }
    }

}
