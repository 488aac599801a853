/*
 * Reads and writes point-of-sale terminal rows in the SdPosTerminals table and keeps an in-memory
 * list of them. SdlPosTerminal holds one row: Load fills it by ID, Save inserts it when its ID is
 * 0 or below and updates it otherwise, and Delete removes it. Its sales-department and
 * product-type lists are stored as comma-separated text. SdlPosTerminals loads the rows into a
 * static array shared by all instances and also offers a list of active revenue centres. Each
 * database method first checks that the database is active, except LoadPOSRevenues.
 */
namespace SharedUtils
{
    using System;
    using System.Collections.Generic;
    using System.Data;


    #region SdlPosTerminal
    /// <summary>
    /// A value type, so assigning it copies it, and the ID that Save assigns lands only on the
    /// variable Save was called on. Fields stay null or zero until Initialise or Load runs.
    /// </summary>
    public struct SdlPosTerminal
    {
        private int mPosTerminalID;
        private int mVenueID;
        private string mTermName;
        private string mTermNo;
        private int mRevGroup;
        /// <summary>
        /// Both lists round-trip through comma-separated text: Load and LoadAll parse it, and Save
        /// builds it.
        /// </summary>
        private List<int> mSalesDepartments;
        private List<int> mProductTypes;
        private Boolean mIsActive;
        private string mPrinter;

        #region Properties

        public int PosTerminalID
        {
            get
            {
                return mPosTerminalID;
            }
            set
            {
                mPosTerminalID = value;
            }
        }

        public int VenueID
        {
            get
            {
                return mVenueID;
            }
            set
            {
                mVenueID = value;
            }
        }
        /// <summary>
        /// The getters trim, so they need a non-null stored value, which Initialise or Load
        /// supplies; the setters store text as given.
        /// </summary>
        public string TermName
        {
            get
            {
                return mTermName.Trim();
            }
            set
            {
                mTermName = value;
            }
        }

        public string TermNo
        {
            get
            {
                return mTermNo.Trim();
            }
            set
            {
                mTermNo = value;
            }
        }

        public int RevGroup
        {
            get
            {
                return mRevGroup;
            }
            set
            {
                mRevGroup = value;
            }
        }

        public List<int> ProductTypes
        {
            get
            {
                return mProductTypes;
            }
            set
            {
                mProductTypes = value;
            }
        }

        public List<int> SalesDepartments
        {
            get
            {
                return mSalesDepartments;
            }
            set
            {
                mSalesDepartments = value;
            }
        }

        public Boolean IsActive
        {
            get
            {
                return mIsActive;
            }
            set
            {
                mIsActive = value;
            }
        }

        public string Printer
        {
            get
            {
                return mPrinter;
            }
            set
            {
                mPrinter = value;
            }
        }

        #endregion

        /// <summary>
        /// Resets to a new, unsaved terminal: an ID of -1 makes Save insert, and RevGroup defaults
        /// to 1.
        /// </summary>
        public void Initialise()
        {
			mPosTerminalID=-1;
            mVenueID= -1;
			mTermName = "";
            mTermNo = "";
			mRevGroup=1;
            mSalesDepartments = new List<int>();
            mIsActive = true;
			mPrinter = "";
        }

        /// <summary>
        /// Fills this terminal from the row with the given ID. It returns false only when the
        /// database is inactive. When no row matches it still returns true, and every field keeps
        /// its previous value.
        /// </summary>
        public bool Load(int TerminalID)
        {
            if (!JalvaVel.SdlDB.Active)
            {
                return false;
            }

            string lStr = "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,SalesDepartments,IsActive,ProductTypes,Printer " +
                            "FROM SdPosTerminals " +
                            "WHERE PosTerminalID=" + TerminalID.ToString();

            DataTable lTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(lStr));

            if (lTable.Rows.Count > 0)
            { 
                // ItemArray indexes follow the column order of the SELECT above, so the two must
                // change together.
                mPosTerminalID = JalvaVel.SdlDB.SQLGetId(lTable.Rows[0].ItemArray[0]);
                mVenueID = JalvaVel.SdlDB.SQLGetId(lTable.Rows[0].ItemArray[1]);
                mTermName = JalvaVel.SdlDB.SQLGetString(lTable.Rows[0].ItemArray[2]);
                mTermNo = JalvaVel.SdlDB.SQLGetString(lTable.Rows[0].ItemArray[3]);
                // A null RevGroup is read as 1.
                mRevGroup = lTable.Rows[0].ItemArray[4]==DBNull.Value ? 1 : Convert.ToInt32(lTable.Rows[0].ItemArray[4]);
				mPrinter = JalvaVel.SdlDB.SQLGetString(lTable.Rows[0].ItemArray[8]);

                // Example: "3,7,,12" splits into "3", "7", "" and "12"; the empty piece is
                // skipped, giving [3, 7, 12]. A piece that is not a whole number makes
                // Convert.ToInt32 throw.
                string[] tmpStr = JalvaVel.SdlDB.SQLGetString(lTable.Rows[0].ItemArray[5]).Split(Convert.ToChar(","));
                mSalesDepartments = new List<int>();
                foreach (string tmpStr2 in tmpStr)
                {
                    if (!string.IsNullOrEmpty(tmpStr2))
                    {
                        mSalesDepartments.Add(Convert.ToInt32(tmpStr2));
                    }
                }

                if (mSalesDepartments == null)
                {
                    mSalesDepartments = new List<int>();
                }

                mIsActive = Convert.ToBoolean(lTable.Rows[0].ItemArray[6]);

                tmpStr= JalvaVel.SdlDB.SQLGetString(lTable.Rows[0].ItemArray[7]).Split(Convert.ToChar(","));
                mProductTypes = new List<int>();
                foreach (string tmpStr2 in tmpStr)
                {
                    if (!string.IsNullOrEmpty(tmpStr2))
                    {
                        mProductTypes.Add(Convert.ToInt32(tmpStr2));
                    }
                }

                if (mProductTypes == null)
                {
                    mProductTypes = new List<int>();
                }
            }

            return true;
        }

        /// <summary>
        /// Validates and then writes this terminal. The venue is overwritten with the active venue
        /// before any check, even when a check later fails. A blank name or number returns false. A
        /// name or number already used by another row shows a message box and returns false.
        /// Otherwise the result is whether SetDataSet1 returns a positive value.
        /// </summary>
        public bool Save()
        {
			mVenueID = JalvaVel.SdlCache.ActiveVenueID;

            if (!JalvaVel.SdlDB.Active)
            {
                return false;
            }

            if (mTermNo == "" || mTermNo==null)
            {
                return false;
            }

            if (mTermName == "" || mTermName==null)
            {
                return false;
            }

            // PosTerminalID<> excludes this terminal's own row, so re-saving an unchanged terminal
            // does not clash with itself.
            if (JalvaVel.SdlDB.DBServer.CountRows("SdPosTerminals", "WHERE TerminalName=" + JalvaVel.SdlDB.SQLString(mTermName, false) + " AND PosTerminalID<>" + JalvaVel.SdlDB.SQLSetIdStr(mPosTerminalID)) != 0)
            {
                System.Windows.Forms.MessageBox.Show("Terminal name already exists !\nPlease change terminal name first !", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            if (JalvaVel.SdlDB.DBServer.CountRows("SdPosTerminals", "WHERE TerminalNo=" + JalvaVel.SdlDB.SQLString(mTermNo, false) + " AND PosTerminalID<>" + JalvaVel.SdlDB.SQLSetIdStr(mPosTerminalID)) != 0)
            {
                System.Windows.Forms.MessageBox.Show("Terminal number already exists !\nPlease change terminal number first !", "Semper", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }

            string lStr;

            //convert list to comma delimated string
            string tmpProductTypes = "";
            // Example: [3, 7, 12] builds "3,7,12,", and cutting the last character gives "3,7,12".
            // A single [5] gives "5," and then "5". An empty list stays "".
            if (mProductTypes != null)
            {
                foreach (int productType in mProductTypes)
                {
                    tmpProductTypes = tmpProductTypes + productType.ToString() + ",";
                }

                if (tmpProductTypes.Length > 1)
                {
                    tmpProductTypes = tmpProductTypes.Substring(0, tmpProductTypes.Length - 1);
                }
            }

            string tmpSalesDepartments = "";
            if (mSalesDepartments != null)
            {
                foreach (int salesDepartment in mSalesDepartments)
                {
                    tmpSalesDepartments = tmpSalesDepartments + salesDepartment.ToString() + ",";
                }
                // TrimEnd gives the same result as the Substring cut above, and an empty list
                // stays empty.
                tmpSalesDepartments = tmpSalesDepartments.TrimEnd(',');
            }

            // An ID of 0 or below means the terminal is not yet stored. A new ID is drawn from the
            // table's sequence and kept on this value before the INSERT, so a later Save on the
            // same variable updates that row.
            if (mPosTerminalID <= 0)
            {
                mPosTerminalID = JalvaVel.SdlDB.DBServer.GetnextValueSequence("SdPosTerminals");

                // SalesDepartments is written as the same comma-separated list that Load reads.
                lStr = "INSERT INTO SdPosTerminals (PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,SalesDepartments,IsActive,ProductTypes,Printer) " +
                        "VALUES (" + JalvaVel.SdlDB.SQLSetIdStr(mPosTerminalID) + ", " +
                        JalvaVel.SdlDB.SQLSetIdStr(mVenueID) + ", " +
                        JalvaVel.SdlDB.SQLString(mTermName, false) + ", " +
                        JalvaVel.SdlDB.SQLString(mTermNo, false) + ", " +
                        JalvaVel.SdlDB.SQLSetIdStr(mRevGroup) + ", " +
                        JalvaVel.SdlDB.SQLString(tmpSalesDepartments, true) + ", " +
                        JalvaVel.SdlDB.SQLBoolean(mIsActive) + ", " +
                        JalvaVel.SdlDB.SQLString(tmpProductTypes, true) + ", " +
						JalvaVel.SdlDB.SQLString(mPrinter, true) + ")";
            }
            else
            {
                // Writes every column except the ID, keyed on the current PosTerminalID.
                lStr = "UPDATE SdPosTerminals SET " +
                        "VenueID=" + JalvaVel.SdlDB.SQLSetIdStr(mVenueID) + ", " +
                        "TerminalName=" + JalvaVel.SdlDB.SQLString(mTermName, false) + ", " +
                        "TerminalNo=" + JalvaVel.SdlDB.SQLString(mTermNo, false) + ", " +
                        "RevGroup=" + JalvaVel.SdlDB.SQLSetIdStr(mRevGroup) + ", " +
                        "SalesDepartments=" + JalvaVel.SdlDB.SQLString(tmpSalesDepartments, true) + ", " +
                        "IsActive=" + JalvaVel.SdlDB.SQLBoolean(mIsActive) + ", " +
                        "ProductTypes=" + JalvaVel.SdlDB.SQLString(tmpProductTypes, true) + ", " +
                        "Printer=" + JalvaVel.SdlDB.SQLString(mPrinter, true) + " " +
                        "WHERE PosTerminalID=" + mPosTerminalID.ToString();
            }

            return (JalvaVel.SdlDB.DBServer.SetDataSet1(lStr) > 0);
        }

        /// <summary>
        /// Deletes the row for the current ID and returns true whenever the statement runs without
        /// throwing, whether or not a row existed. Database errors come back wrapped in an
        /// Exception with the original as the inner exception. The struct's fields are left as they
        /// were.
        /// </summary>
        public bool Delete()
        {
            if (!JalvaVel.SdlDB.Active)
            {
                return false;
            }

            try
            {
               string lStr2 = "DELETE FROM SdPosTerminals WHERE PosTerminalID=" + mPosTerminalID.ToString();
               JalvaVel.SdlDB.DBServer.SetDataSet1(lStr2);
            }

            catch (Exception ex)
            {
                throw new Exception("Could not delete values" , ex);
            }
            return true;
        }

    }
    #endregion

    #region SdlPosTerminals

    /// <summary>
    /// The loaded array is static and therefore shared by every instance, and Count is read from
    /// that array, so every instance sees the same terminals.
    /// </summary>
    public class SdlPosTerminals
    {

        /// <summary>
        /// Stays null when the database is inactive at first use or when the table is empty, and
        /// Count reports both cases as 0.
        /// </summary>
        private static SdlPosTerminal[] mPosTerminals;

        #region Properties

        public int Count
        {
            get 
            { return mPosTerminals == null ? 0 : mPosTerminals.Length; }
        }

        /// <summary>
        /// Returns the shared array itself, so setting a property on PosTerminals[i] changes the
        /// stored terminal for every instance. The array can be null.
        /// </summary>
        public SdlPosTerminal[] PosTerminals
        {
            get 
            { 
                return mPosTerminals; 
            }
        }

        #endregion

        #region Initizization

        /// <summary>
        /// Loads only while the shared array is null; later instances reuse it, and LoadAll must be
        /// called to pick up database changes.
        /// </summary>
        public SdlPosTerminals()
        {
            if (mPosTerminals == null)
            {
                LoadAll();
            }
        }

        /// <summary>
        /// Reloads the shared array: it clears it, counts the rows, sizes the array to that count
        /// and fills it from a second query ordered by TerminalName. It returns false only when the
        /// database is inactive, and in that case the previous array is kept.
        /// </summary>
        public bool LoadAll()
        {
            if (!JalvaVel.SdlDB.Active)
			{
				return false;
			}		

            int lItm;
            int lCount = 0;
          
            // Cleared first, so an empty table leaves Count at 0 instead of keeping the old
            // terminals.
            mPosTerminals = null;

            string lStr = "SELECT COUNT(*) " +
                            "FROM SdPosTerminals";

            DataTable lTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(lStr));

            if (lTable.Rows.Count > 0)
            {
                lCount = System.Convert.ToInt32(lTable.Rows[0].ItemArray[0]);
            }

            if (lCount > 0)
            {
                mPosTerminals = new SdlPosTerminal[lCount];

                // Printer is selected too, so terminals from this list keep their stored Printer.
                lStr = "SELECT PosTerminalID,VenueID,TerminalName,TerminalNo,RevGroup,SalesDepartments,IsActive,ProductTypes,Printer " +
                        "FROM SdPosTerminals " +
                        "ORDER BY TerminalName";

                lTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(lStr));

                lItm = 0;
                foreach (DataRow lTableRow in lTable.Rows)
                {
                    // The count and the rows come from separate queries. Rows added in between are
                    // dropped. If rows were removed, the trailing array entries keep default
                    // values: ID 0 and null text and lists.
                    if (lItm >= lCount)
                    {
                        break;
                    }

                    // Assigning through mPosTerminals[lItm] changes the array element in place,
                    // because indexing an array of structs yields the element itself rather than a
                    // copy.
                    mPosTerminals[lItm].PosTerminalID = JalvaVel.SdlDB.SQLGetId(lTableRow[0]);
                    mPosTerminals[lItm].VenueID = JalvaVel.SdlDB.SQLGetId(lTableRow[1]);
                    mPosTerminals[lItm].TermName = JalvaVel.SdlDB.SQLGetString(lTableRow[2]);
                    mPosTerminals[lItm].TermNo = JalvaVel.SdlDB.SQLGetString(lTableRow[3]);
                    mPosTerminals[lItm].Printer = JalvaVel.SdlDB.SQLGetString(lTableRow[8]);
                    // A null RevGroup is read as 0 here, while Load reads it as 1.
                    mPosTerminals[lItm].RevGroup = lTableRow[4]==DBNull.Value ? 0 : Convert.ToInt32(lTableRow[4]);
                           
                    // Parsed as in Load, so "3,7,,12" gives [3, 7, 12].
                    string[] tmpStr = JalvaVel.SdlDB.SQLGetString(JalvaVel.SdlDB.SQLGetString(lTableRow[5])).Split(Convert.ToChar(","));
                    mPosTerminals[lItm].SalesDepartments = new List<int>();
                    foreach (string tmpStr2 in tmpStr)
                    {
                        if (!string.IsNullOrEmpty(tmpStr2))
                        {
                            mPosTerminals[lItm].SalesDepartments.Add(Convert.ToInt32(tmpStr2));
                        }
                    }

                    if (mPosTerminals[lItm].SalesDepartments == null)
                    {
                        mPosTerminals[lItm].SalesDepartments = new List<int>();
                    }

                    mPosTerminals[lItm].IsActive = Convert.ToBoolean(lTableRow[6]);

                    tmpStr= JalvaVel.SdlDB.SQLGetString(JalvaVel.SdlDB.SQLGetString(lTableRow[7])).Split(Convert.ToChar(","));
                    mPosTerminals[lItm].ProductTypes = new List<int>();
                    foreach (string tmpStr2 in tmpStr)
                    {
                        if (!string.IsNullOrEmpty(tmpStr2))
                        {
                            mPosTerminals[lItm].ProductTypes.Add(Convert.ToInt32(tmpStr2));
                        }
                    }

                    if (mPosTerminals[lItm].ProductTypes == null)
                    {
                        mPosTerminals[lItm].ProductTypes = new List<int>();
                    }

                    lItm = lItm + 1;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the active revenue centres as ID and name pairs, in whatever order the query
        /// returns them. Unlike the other loaders, it does not check that the database is active.
        /// Failures are rethrown with the original message appended and the original as the inner
        /// exception.
        /// </summary>
        public static List<POSItem> LoadPOSRevenues()
        {
                POSItem item;
                List<POSItem> varLen = new List<POSItem>();

                string lStr = "SELECT POSRevenueID, Name FROM SdlPOSRevenueCentres WHERE IsActive=" + JalvaVel.SdlDB.SQLBoolean(true);

                try
                {
                    DataTable lTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(lStr));

                    foreach (DataRow row in lTable.Rows)
                    {
                        item = new POSItem();
                        item.ID = Convert.ToInt32(row[0]);
                        item.name = JalvaVel.SdlDB.SQLGetString(row[1]);
                        varLen.Add(item);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Could not load info: " + ex.Message, ex);
                }
                return varLen;
        }


        /// <summary>
        /// Display item for revenue centres; ToString returns the name, which list controls show.
        /// </summary>
        public struct POSItem
        {
            public int ID;
            public string name;

            public override string ToString()
            {
                return name;
            }
        };
        #endregion

    }
    #endregion
}
