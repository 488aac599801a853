/*
 * Keeps one venue's telephone-file import settings in memory and moves them to and from an
 * SdTelSetup row keyed by the active venue. LoadAll fills the properties from that row. SaveInfo
 * writes them back, choosing INSERT or UPDATE by whether a row for the venue exists, then calls
 * LoadAll so the object holds what was stored. Both methods take the venue from
 * SdlCache.ActiveVenueID and return false without touching the database when SdlDB is not active.
 * Any failure is logged, then rethrown wrapped in a new exception.
 */
namespace ObvoTec
{
    using JalvaVel;
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Callers set the properties and then call SaveInfo. Each property maps onto one SdTelSetup
    /// column: FileTypeID is stored as PosFileType, TellephoneTypeID as TellePhoneType and
    /// BlockedFilePath as BlockedRoomPath, and the rest use their own names.
    /// </summary>
    public class TelInfo
    {
        private int mProductID;
        /// <summary>
        /// Set only when SaveInfo inserts a new row, from the SdTelSetup sequence. LoadAll never
        /// reads it back, so after an update or a plain load it keeps its previous value, which is
        /// 0 on a fresh object.
        /// </summary>
        private int mTelSetupID;
        /// <summary>
        /// Overwritten from SdlCache.ActiveVenueID at the start of each SaveInfo call; LoadAll
        /// leaves it alone and queries the active venue directly.
        /// </summary>
        private int mVenueID;
        private int mFileTypeID;
        /// <summary>
        /// Position and width settings are plain ints with no range check, and 0 is both their
        /// default and what an unset one is saved as.
        /// </summary>
        private int mDateCol;
        private int mNumberCol;
        private int mDurationCol;
        private int mCostCol;
        private int mExtentionCol;
        private int mTypeCol;
        private int mDateLen;
        private int mNumberLen;
        private int mDurationLen;
        private int mCostLen;
        private int mExtentionLen;
        private int mTypeLen;
        /// <summary>
        /// String settings start as empty strings rather than null, so the null checks in SaveInfo
        /// only matter when a caller assigns null.
        /// </summary>
        private string mUnUsedExts = "";
        private string mFileName = "";
        private string mDelimiter = "";
        private string mDialType = "";
        /// <summary>
        /// Loaded as false when the stored value is NULL.
        /// </summary>
        private bool mEnableRoomBlocking;
        private string mBlockedFilePath = "";
        /// <summary>
        /// Loaded as 0 when the stored value is NULL, but saved with ToString, so 0 is written
        /// rather than NULL.
        /// </summary>
        private int mTellephoneTypeID;

        public string BlockedFilePath
        {
            get
            {
                return this.mBlockedFilePath;
            }
            set
            {
                this.mBlockedFilePath = value;
            }
        }

        public int TellephoneTypeID
        {
            get
            {
                return this.mTellephoneTypeID;
            }
            set
            {
                this.mTellephoneTypeID = value;
            }
        }

        public bool EnableRoomBlocking
        {
            get
            {
                return this.mEnableRoomBlocking;
            }
            set
            {
                this.mEnableRoomBlocking = value;
            }
        }

        public int ProductID
        {
            get
            {
                return this.mProductID;
            }
            set
            {
                this.mProductID = value;
            }
        }

        public int TelSetupID
        {
            get
            {
                return this.mTelSetupID;
            }
        }

        public int VenueID
        {
            get
            {
                return this.mVenueID;
            }
        }

        public int FileTypeID
        {
            get
            {
                return this.mFileTypeID;
            }
            set
            {
                this.mFileTypeID = value;
            }
        }

        public string UnUsedExts
        {
            get
            {
                return this.mUnUsedExts;
            }
            set
            {
                this.mUnUsedExts = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.mFileName;
            }
            set
            {
                this.mFileName = value;
            }
        }

        public string Delimiter
        {
            get
            {
                return this.mDelimiter;
            }
            set
            {
                this.mDelimiter = value;
            }
        }

        public string DialType
        {
            get
            {
                return this.mDialType;
            }
            set
            {
                this.mDialType = value;
            }
        }

        public int DateCol
        {
            get
            {
                return this.mDateCol;
            }
            set
            {
                this.mDateCol = value;
            }
        }

        public int NumberCol
        {
            get
            {
                return this.mNumberCol;
            }
            set
            {
                this.mNumberCol = value;
            }
        }

        public int DurationCol
        {
            get
            {
                return this.mDurationCol;
            }
            set
            {
                this.mDurationCol = value;
            }
        }

        public int CostCol
        {
            get
            {
                return this.mCostCol;
            }
            set
            {
                this.mCostCol = value;
            }
        }

        public int ExtentionCol
        {
            get
            {
                return this.mExtentionCol;
            }
            set
            {
                this.mExtentionCol = value;
            }
        }

        public int TypeCol
        {
            get
            {
                return this.mTypeCol;
            }
            set
            {
                this.mTypeCol = value;
            }
        }

        public int DateLen
        {
            get
            {
                return this.mDateLen;
            }
            set
            {
                this.mDateLen = value;
            }
        }

        public int NumberLen
        {
            get
            {
                return this.mNumberLen;
            }
            set
            {
                this.mNumberLen = value;
            }
        }

        public int DurationLen
        {
            get
            {
                return this.mDurationLen;
            }
            set
            {
                this.mDurationLen = value;
            }
        }

        public int CostLen
        {
            get
            {
                return this.mCostLen;
            }
            set
            {
                this.mCostLen = value;
            }
        }

        public int ExtentionLen
        {
            get
            {
                return this.mExtentionLen;
            }
            set
            {
                this.mExtentionLen = value;
            }
        }

        public int TypeLen
        {
            get
            {
                return this.mTypeLen;
            }
            set
            {
                this.mTypeLen = value;
            }
        }

        /// <summary>
        /// Persists the current settings for the active venue and returns true, or returns false
        /// when the database is inactive. After a successful write the object is reloaded, so
        /// property values can change, for example trimmed strings. An exception raised by that
        /// reload surfaces with the load message, not the save message.
        /// </summary>
        public bool SaveInfo()
        {
            string sqlstring = "";
            // This runs before the Active check, so VenueID is updated even when the method then
            // returns false.
            this.mVenueID = SdlCache.ActiveVenueID;
            if (!SdlDB.Active)
            {
                return false;
            }
            try
            {
                // Stays 0 when no row matches, which steers the method to the INSERT branch.
                int mtelsetupid = 0;
                // The query only tests for an existing row. It returns the VenueID column, and
                // SQLGetId's result from row 0 decides the branch, so extra rows for the same
                // venue are not looked at.
                sqlstring = "SELECT VenueID FROM SdTelSetup WHERE VenueID=" + this.VenueID.ToString();
                System.Data.DataTable Tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlstring));
                if (Tbl.Rows.Count > 0)
                {
                    mtelsetupid = SdlDB.SQLGetId(Tbl.Rows[0].ItemArray[0]);
                }
                // A nonzero value means a row for the venue exists and is updated in place, so the
                // sequence is consumed only on the insert path.
                if (mtelsetupid == 0)
                {
                    // The new ID is drawn from the database sequence before the INSERT is built,
                    // so the object knows its TelSetupID without reading it back.
                    this.mTelSetupID = SdlDB.DBServer.GetnextValueSequence("SdTelSetup");
                    // Text settings other than the delimiter (which may be a tab or a space) are
                    // trimmed, and single quotes are doubled before being embedded. A null or blank
                    // value, or an empty delimiter, is stored as NULL. Column positions and
                    // widths are written as plain integers, so an unset one is stored as 0.
                    sqlstring = "INSERT INTO SdTelSetup (TelSetupID,VenueID,PosFileType,ProductID,FileName,Delimiter,DialType,DateCol,NumberCol,DurationCol,CostCol,ExtentionCol,TypeCol,DateLen,NumberLen,DurationLen,CostLen,ExtentionLen,TypeLen,UnUsedExts,TellePhoneType,BlockedRoomPath,EnableRoomBlocking) VALUES (" + SdlDB.SQLSetIdStr(this.TelSetupID) + "," + SdlDB.SQLSetIdStr(this.VenueID) + "," + SdlDB.SQLSetIdStr(this.FileTypeID) + "," + SdlDB.SQLSetIdStr(this.ProductID) + "," + ((this.FileName == null) || (this.FileName.Trim().Length == 0) ? "NULL" : ("'" + this.FileName.Trim().Replace("'", "''") + "'")) + "," + ((this.Delimiter == null) || (this.Delimiter.Length == 0) ? "NULL" : ("'" + this.Delimiter.Replace("'", "''") + "'")) + "," + ((this.DialType == null) || (this.DialType.Trim().Length == 0) ? "NULL" : ("'" + this.DialType.Trim().Replace("'", "''") + "'")) + "," + this.DateCol.ToString() + "," + this.NumberCol.ToString() + "," + this.DurationCol.ToString() + "," + this.CostCol.ToString() + "," + this.ExtentionCol.ToString() + "," + this.TypeCol.ToString() + "," + this.DateLen.ToString() + "," + this.NumberLen.ToString() + "," + this.DurationLen.ToString() + "," + this.CostLen.ToString() + "," + this.ExtentionLen.ToString() + "," + this.TypeLen.ToString() + "," + ((this.UnUsedExts == null) || (this.UnUsedExts.Trim().Length == 0) ? "NULL" : ("'" + this.UnUsedExts.Trim().Replace("'", "''") + "'")) + "," + this.TellephoneTypeID.ToString() + "," + ((this.BlockedFilePath == null) || (this.BlockedFilePath.Trim().Length == 0) ? "NULL" : ("'" + this.BlockedFilePath.Trim().Replace("'", "''") + "'")) + "," + SdlDB.SQLBoolean(this.mEnableRoomBlocking) + ")";
                }
                else
                {
                    // Formats each field the same way as the INSERT, but leaves TelSetupID
                    // untouched and matches on VenueID. Every row for the venue therefore receives
                    // the same values.
                    sqlstring = "UPDATE SdTelSetup SET VenueID=" + SdlDB.SQLSetIdStr(this.VenueID) + ",PosFileType=" + SdlDB.SQLSetIdStr(this.FileTypeID) + ",ProductID=" + SdlDB.SQLSetIdStr(this.ProductID) + ",FileName=" + ((this.FileName == null) || (this.FileName.Trim().Length == 0) ? "NULL" : ("'" + this.FileName.Trim().Replace("'", "''") + "'")) + ",Delimiter=" + ((this.Delimiter == null) || (this.Delimiter.Length == 0) ? "NULL" : ("'" + this.Delimiter.Replace("'", "''") + "'")) + ",DialType=" + ((this.DialType == null) || (this.DialType.Trim().Length == 0) ? "NULL" : ("'" + this.DialType.Trim().Replace("'", "''") + "'")) + ",DateCol=" + this.DateCol.ToString() + ",NumberCol=" + this.NumberCol.ToString() + ",DurationCol=" + this.DurationCol.ToString() + ",CostCol=" + this.CostCol.ToString() + ",ExtentionCol=" + this.ExtentionCol.ToString() + ",TypeCol=" + this.TypeCol.ToString() + ",DateLen=" + this.DateLen.ToString() + ",NumberLen=" + this.NumberLen.ToString() + ",DurationLen=" + this.DurationLen.ToString() + ",CostLen=" + this.CostLen.ToString() + ",ExtentionLen=" + this.ExtentionLen.ToString() + ",TypeLen=" + this.TypeLen.ToString() + ",UnUsedExts=" + ((this.UnUsedExts == null) || (this.UnUsedExts.Trim().Length == 0) ? "NULL" : ("'" + this.UnUsedExts.Trim().Replace("'", "''") + "'")) + ",TellePhoneType=" + this.TellephoneTypeID.ToString() + ",BlockedRoomPath=" + ((this.BlockedFilePath == null) || (this.BlockedFilePath.Trim().Length == 0) ? "NULL" : ("'" + this.BlockedFilePath.Trim().Replace("'", "''") + "'")) + ",EnableRoomBlocking=" + SdlDB.SQLBoolean(this.mEnableRoomBlocking) + " WHERE VenueID=" + this.VenueID.ToString();
                }
                // Exactly one statement runs, either the INSERT or the UPDATE built above.
                SdlDB.DBServer.SetDataSet1(sqlstring);
            }
            catch (Exception ex)
            {
                // The failure is logged first, then rethrown with a save-specific message and the
                // original exception as InnerException.
                SdlDB.WriteLog(ex, SdlDB.LogType.ChangeUserPassword);
                throw new Exception("Could not save telephone information", ex);
            }
            // A reload after saving replaces the in-memory values with what the database now
            // holds. For example, a file name " a.txt " comes back as "a.txt", a tab delimiter as
            // a tab, and a blank file name comes back as an empty string, assuming SQLGetString
            // maps NULL that way.
            this.LoadAll();
            // The return value of LoadAll is ignored, so this is true whenever the write and the
            // reload ran without throwing.
            return true;
        }

        /// <summary>
        /// Reads the active venue's row into the properties and returns true, or returns false with
        /// no changes when the database is inactive. When no row exists it still returns true,
        /// having reset only FileTypeID to 2, and every other property keeps its previous value.
        /// </summary>
        public bool LoadAll()
        {
            if (!SdlDB.Active)
            {
                return false;
            }
            // This default is set before the query. It lasts only when no row is found or when the
            // query fails before row 0 is read.
            this.FileTypeID = 2;
            try
            {
                // The indexes used below follow this column order, from 0 for PosFileType to 20
                // for EnableRoomBlocking.
                string sqlstring = "SELECT PosFileType,ProductID,FileName,Delimiter,DialType,DateCol,NumberCol,DurationCol,CostCol,ExtentionCol,TypeCol,DateLen,NumberLen,DurationLen,CostLen,ExtentionLen,TypeLen,UnUsedExts,TellePhoneType,BlockedRoomPath,EnableRoomBlocking FROM SdTelSetup WHERE VenueID=" + SdlCache.ActiveVenueID.ToString();
                System.Data.DataTable Tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sqlstring));
                // Only the first row is read when several match.
                if (Tbl.Rows.Count > 0)
                {
                    this.FileTypeID = SdlDB.SQLGetId(Tbl.Rows[0].ItemArray[0]);
                    this.ProductID = SdlDB.SQLGetId(Tbl.Rows[0].ItemArray[1]);
                    // The text columns go through SQLGetString, so how a NULL saved for blank
                    // input becomes a string is decided there.
                    this.FileName = SdlDB.SQLGetString(Tbl.Rows[0].ItemArray[2]);
                    this.Delimiter = SdlDB.SQLGetString(Tbl.Rows[0].ItemArray[3]);
                    this.DialType = SdlDB.SQLGetString(Tbl.Rows[0].ItemArray[4]);
                    // The position and width columns go through Convert.ToInt32 with no DBNull
                    // check. A NULL makes Convert throw InvalidCastException, which is caught
                    // below and rethrown as a load failure, while properties assigned before it
                    // keep their new values.
                    this.DateCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[5]);
                    this.NumberCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[6]);
                    this.DurationCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[7]);
                    this.CostCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[8]);
                    this.ExtentionCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[9]);
                    this.TypeCol = Convert.ToInt32(Tbl.Rows[0].ItemArray[10]);
                    this.DateLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[11]);
                    this.NumberLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[12]);
                    this.DurationLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[13]);
                    this.CostLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[14]);
                    this.ExtentionLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[15]);
                    // Index 0x10 is 16, the TypeLen column, the seventeenth entry in the SELECT
                    // list.
                    this.TypeLen = Convert.ToInt32(Tbl.Rows[0].ItemArray[0x10]);
                    // Index 0x11 is 17, UnUsedExts.
                    this.UnUsedExts = SdlDB.SQLGetString(Tbl.Rows[0].ItemArray[0x11]);
                    // Index 0x12 is 18, TellePhoneType. Unlike the other integers, it maps NULL to
                    // 0 instead of throwing, and it writes the field directly.
                    this.mTellephoneTypeID = (Tbl.Rows[0].ItemArray[0x12] == DBNull.Value) ? 0 : Convert.ToInt32(Tbl.Rows[0].ItemArray[0x12]);
                    // Index 0x13 is 19, BlockedRoomPath.
                    this.mBlockedFilePath = SdlDB.SQLGetString(Tbl.Rows[0].ItemArray[0x13]);
                    // Index 20 is EnableRoomBlocking. NULL gives false; otherwise
                    // Convert.ToBoolean turns a stored bit or number into a bool, with nonzero
                    // meaning true.
                    this.mEnableRoomBlocking = (Tbl.Rows[0].ItemArray[20] != DBNull.Value) && Convert.ToBoolean(Tbl.Rows[0].ItemArray[20]);
                }
            }
            catch (Exception ex)
            {
                // Logged and wrapped in the same way as in saving. A caller reaching this through
                // SaveInfo sees this load message even though its write already succeeded.
                SdlDB.WriteLog(ex, SdlDB.LogType.ChangeUserPassword);
                throw new Exception("Could not load telephone information", ex);
            }
            return true;
        }
    }
}
