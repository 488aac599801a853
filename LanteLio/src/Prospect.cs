/*
 * Keeps one prospect record in memory with its contacts, and moves it to and from the Prospects
 * and ProspectContacts tables through OleDb. Static helpers each open their own connection and
 * read one of these: a single column, a list of prospects, a light id/name/area list, or agent
 * details. The instance methods load, save and loadContacts work on the fields of the current
 * object. load and getProspects both read the column list from getSQLStr by position and then
 * fetch contacts through loadContacts. save writes the prospect row and then calls saveContacts,
 * which reconciles the contact rows against the in-memory array. Products are one comma-separated
 * string in the database and a list of codes in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace LanteLio
{
    [Serializable]
    public class Prospect
    {
        /// <summary>
        /// Starts at DateTime.MinValue, and initialise resets it there. load and getProspects
        /// replace it with the stored DateSaved. save writes the current time to the database
        /// without changing this field.
        /// </summary>
        private DateTime mDateSaved = DateTime.MinValue;
        /// <summary>
        /// An id, name and support-area triple filled by getProspectStruct. As a value type, each
        /// Add into the ArrayList stores a boxed copy, so reusing one local in that loop does not
        /// overwrite earlier entries.
        /// </summary>
        [Serializable]
        public struct ProspectStruct
        {
            public string Name;
            public int ProspectID;
            public int SupportArea;
        }
        /// <summary>
        /// One row of ProspectContacts. Because it is a struct, loadContacts and saveContacts
        /// change elements in place through mContacts[i]. Copying an element into a local first
        /// would change only the copy.
        /// </summary>
        [Serializable]
        public struct Contact
        {
            public int ContactID;
            public int ContactTypeID;
            public string ContactTypeName;
            /// <summary>
            /// loadContacts reads only rows whose IsDeleted is false, and saveContacts sets it to
            /// false on every contact it writes.
            /// </summary>
            public bool IsDeleted;
            public bool Invoices;
            public string FirstName;
            public string LastName;
            public string Tel;
            public string Fax;
            public string Cell;
            public string Email;
            /// <summary>
            /// Joins the two names with one space, so FirstName "Ann" and LastName "Lee" give "Ann
            /// Lee". An empty FirstName leaves a leading space: " Lee".
            /// </summary>
            public string getDisplayName()
            {
                return FirstName + " " + LastName;
            }
        }
        private int mProspectID;
        private int mRooms;
        private int mConfRooms;
        private int mResponsibleUserID;
        private string mName;
        private string mWebsite;
        /// <summary>
        /// Filled only by load, through ProspectRemarks.GetRemarks; prospects built by getProspects
        /// keep the null set by initialise. mRemark below holds the single Remarks column text
        /// instead.
        /// </summary>
        private ProspectRemarks[] mRemarks;        
        private string mRemark;
        private DateTime mJoined;
        private Contact[] mContacts;
        private int mSupportAreaID;
        private string mIndustry;
        private string mCurrencySymbol;
        /// <summary>
        /// Holds product codes split from the comma-separated Products column. The product
        /// properties test it with List.Contains, which needs an exact, case-sensitive match. A
        /// stored value "POS, EPAY" yields " EPAY", so eCommerce stays false for it.
        /// </summary>
        private List<string> mProducts = new List<string>();
        private string mCreatedUser;
        private string mContactUpdated;
        private string mUserUpdated;
        private decimal mSupportAmount;        
        private bool mArchive;
        private int mProspectStatusID;
        private string mProspectStatusName;
        private string mSupportAreaName;
        private string mPhysicalAddress;
        private string mPhysicalProv;
        private string mPhysicalCode;
        private string mPhysicalCity;
        private int mPhysicalCountryID;
        private string mPostalAddress;
        private string mPostalProv;
        private string mPostalCode;
        private string mPostalCity;
        private int mPostalCountryID;
        /// <summary>
        /// Scratch buffer shared by load and save. load parses the stored Products string from it;
        /// save builds the joined Products string in it before binding it as a parameter.
        /// </summary>
        private string tmpStr = "";

        public bool SemperPOS
        {
            get
            {
                return mProducts.Contains("POS");
            }
        }

        public bool IntellimetrixxInterface
        {
            get
            {
                return mProducts.Contains("GREVUE");
            }
        }

        public bool MajesticInterface
        {
            get
            {
                return mProducts.Contains("MJEST");
            }
        }

        /// <summary>
        /// The setter stores the caller's list reference, so later edits through either reference
        /// are seen by both. save joins whatever the list holds when it runs.
        /// </summary>
        public List<string> Products
        {
            get { return mProducts; }
            set { mProducts = value; }
        }

        public DateTime DateSaved
        {
            get { return mDateSaved; }
            set { mDateSaved = value; }
        }
        
        public int SupportAreaID
        {
            get { return mSupportAreaID; }
            set { mSupportAreaID = value; }
        }
        public int ProspectID
        {
            get { return mProspectID; }
            set { mProspectID = value; }
        }
        public int Rooms
        {
            get { return mRooms; }
            set { mRooms = value; }
        }
        public int ConfRooms
        {
            get { return mConfRooms; }
            set { mConfRooms = value; }
        }       
        public int ResponsibleUserID
        {
            get { return mResponsibleUserID; }
            set { mResponsibleUserID = value; }
        }
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        public string Website
        {
            get { return mWebsite; }
            set { mWebsite = value; }
        }  
        public ProspectRemarks[] Remarks
        {
            get { return mRemarks; }
            set { mRemarks = value; }
        }
        public string Remark
        {
            get { return mRemark; }
            set { mRemark = value; }
        }
        public decimal SupportAmount
        {
            get { return mSupportAmount; }
            set { mSupportAmount = value; }
        }
        public DateTime Joined
        {
            get { return mJoined; }
            set { mJoined = value; }
        }
        public Contact[] Contacts
        {
            get { return mContacts; }
            set { mContacts = value; }
        }
        public string Industry
        {
            get { return mIndustry; }
            set { mIndustry = value; }
        }

        /// <summary>
        /// Like the other product flags, this is computed from mProducts on every read and has no
        /// setter; change the flag by editing Products.
        /// </summary>
        public bool eCommerce
        {
            get
            {
                return mProducts.Contains("EPAY");
            }
            
        }
        
        public bool BankingDevice
        {
            get
            {
                return mProducts.Contains("MPAY");
            }            
        }


        /// <summary>
        /// Upper-cases on read, so a stored "abc" is returned as "ABC", while the field and the
        /// saved value keep the original case. initialise sets the field to "" so the getter has a
        /// string to work on.
        /// </summary>
        public string CurrencySymbol
        {
            get { return mCurrencySymbol.ToUpper(); }
            set { mCurrencySymbol = value; }
        }
        public string CreatedUser
        {
            get { return mCreatedUser; }
            set { mCreatedUser = value; }
        }
        public string ContactUpdated
        {
            get { return mContactUpdated; }
            set { mContactUpdated = value; }
        }
        public string UserUpdated
        {
            get { return mUserUpdated; }
            set { mUserUpdated = value; }
        }
        //physical address
        public string PhysicalAddress
        {
            get { return mPhysicalAddress; }
            set { mPhysicalAddress = value; }
        }
        public string PhysicalProvince
        {
            get { return mPhysicalProv; }
            set { mPhysicalProv = value; }
        }
        public string PhysicalCode
        {
            get { return mPhysicalCode; }
            set { mPhysicalCode = value; }
        }
        public string PhysicalCity
        {
            get { return mPhysicalCity; }
            set { mPhysicalCity = value; }
        }
        public int PhysicalCountryID
        {
            get { return mPhysicalCountryID; }
            set { mPhysicalCountryID = value; }
        }
        //postal address
        public string PostalAddress
        {
            get { return mPostalAddress; }
            set { mPostalAddress = value; }
        }
        public string PostalProvince
        {
            get { return mPostalProv; }
            set { mPostalProv = value; }
        }
        public string PostalCode
        {
            get { return mPostalCode; }
            set { mPostalCode = value; }
        }
        public string PostalCity
        {
            get { return mPostalCity; }
            set { mPostalCity = value; }
        }
        public int PostalCountryID
        {
            get { return mPostalCountryID; }
            set { mPostalCountryID = value; }
        }
        public bool Archive
        {
            get { return mArchive; }
            set { mArchive = value; }
        }
        public int ProspectStatusID
        {
            get { return mProspectStatusID; }
            set { mProspectStatusID = value; }
        }
        public string ProspectStatusName
        {
            get { return mProspectStatusName; }
            set { mProspectStatusName = value; }
        }
        public string SupportAreaName
        {
            get { return mSupportAreaName; }
            set { mSupportAreaName = value; }
        }
        #region Constructor
        /// <summary>
        /// Builds an empty, unsaved prospect with ProspectID 0 through initialise. save refuses
        /// such an object until a positive ProspectID is assigned.
        /// </summary>
        public Prospect()
        {
            initialise();
        }
        /// <summary>
        /// A positive id loads that row; zero or a negative id gives the same empty state as the
        /// parameterless constructor. On the load path initialise does not run, so fields load does
        /// not assign keep their declaration defaults. A missing row leaves ProspectID at -1.
        /// </summary>
        public Prospect(int clientID)
        {
            if (clientID > 0)
            {
                load(clientID);
            }
            else
            {
                initialise();
            }
           
        }
        /// <summary>
        /// Resets the fields to empty defaults and replaces the product list with a new one, so an
        /// instance can be reused. Joined is set to the current time, DateSaved goes back to
        /// MinValue, and both country IDs start at 223.
        /// </summary>
        public void initialise()
        {
            mProspectID = 0;
            mRooms = 0;
            mConfRooms = 0;
            // These two IDs start at -1 while ProspectID and the room counts start at 0. save
            // writes whatever value they hold.
            mSupportAreaID = -1;
            mResponsibleUserID = -1;
            mName = "";
            mWebsite = "";
            mRemark = "";
            mRemarks = null;
            mSupportAmount = 0;
            mJoined = System.DateTime.Now;
            mContacts = null;
            mDateSaved = DateTime.MinValue;
            mIndustry = "";
            mCurrencySymbol = "";
            mProducts = new List<string>();
            mArchive = false;
            mProspectStatusID = 0;
            mProspectStatusName = "";
            mPhysicalAddress = "";
            mPhysicalProv = "";
            mPhysicalCode = "";
            mPhysicalCity = "";
            mPhysicalCountryID = 223;
            mPostalAddress = "";
            mPostalProv = "";
            mPostalCode = "";
            mPostalCity = "";
            mPostalCountryID = 223;
            mSupportAreaName = "";
        }
        #endregion
        #region Data
        /// <summary>
        /// Returns -1 without a query for a non-positive id, and also -1 when no row matches. With
        /// several rows the loop keeps the value of the last one read.
        /// </summary>
        public static int getProspectResponsibleUserID(int pProspectID)
        {
            int res = -1;
            OleDbDataReader rdr;
            // The connection object is created before the guard, so the early return leaves it
            // unopened; only the try block opens it. The other lookups below share this layout.
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pProspectID <= 0)
            {
                return res;
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Responsible_UserID FROM Prospects WHERE ProspectID=" + pProspectID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetId(rdr, 0);
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                // On failure the connection is closed, the error is logged against this prospect
                // id, and a wrapped exception carrying the original as inner exception is thrown.
                // So -1 never stands for a database error.
                dbConn.Close();
                DBCommands.WriteLog(oException, pProspectID);
                throw (new Exception("Could not load Responsible UserID", oException));
            }
            return res;
        }

        
        /// <summary>
        /// Returns an empty string for a non-positive id or a missing row; otherwise the Name of
        /// the last matching row, read through DBCommands.SQLGetString.
        /// </summary>
        public static string getProspectName(int pProspectID)
        {            
            string res = "";            
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pProspectID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Name FROM Prospects WHERE ProspectID=" + pProspectID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {                
                dbConn.Close();
                DBCommands.WriteLog(oException, pProspectID);
                throw (new Exception("Could not load Prospect Name", oException));
            }
            return res;            
        }
        /// <summary>
        /// Has three outcomes: -1 when pName is empty, 0 when no row has that exact name, otherwise
        /// the ID from the last matching row. With duplicate names, the result is whichever row the
        /// reader returns last. pName must not be null, because its Length is read before the try
        /// block.
        /// </summary>
        public static int getProspectID(string pName)
        {
            int res = 0;
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pName.Length <= 0)
            {
                return -1;
            }
            try
            {
                string strSQL;
                // The name goes into the SQL text through DBCommands.SQLSetString with true, the
                // same form save uses when it writes the Name column.
                strSQL = "SELECT ProspectID FROM Prospects WHERE Name=" + DBCommands.SQLSetString(pName, true);
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetId(rdr, 0);
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                // Unlike the id-based lookups, the log entry carries no prospect id, since only a
                // name is known here.
                DBCommands.WriteLog(oException);
                throw (new Exception("Could not load ProspectID", oException));
            }
            return res;
        }
        /// <summary>
        /// Returns an empty string for a non-positive ContactID or no row, else the Email of the
        /// last row read. Errors are logged with -1 as the id, because a contact id is not a
        /// prospect id.
        /// </summary>
        public static string getProspectContactEmail(int pContactID)
        {            
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pContactID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Email FROM ProspectContacts WHERE ContactID=" + pContactID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, -1);
                throw (new Exception("Could not load Contact email", oException));
            }
            return res;
        }


        /// <summary>
        /// Follows the same pattern as getProspectContactEmail, returning FirstName.
        /// </summary>
        public static string getProspectContactFirstname(int pContactID)
        {                        
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pContactID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT FirstName FROM ProspectContacts WHERE ContactID=" + pContactID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, -1);
                throw (new Exception("Could not load Contact Firstname", oException));
            }
            return res;
        }
        /// <summary>
        /// Follows the same pattern as getProspectContactEmail, returning LastName.
        /// </summary>
        public static string getProspectContactLastname(int pContactID)
        {            
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pContactID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT LastName FROM ProspectContacts WHERE ContactID=" + pContactID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, -1);
                throw (new Exception("Could not load Contact Lastname", oException));
            }
            return res;
        }
        /// <summary>
        /// Follows the same pattern, returning Tel. The reader is declared inside the try here,
        /// with the same effect.
        /// </summary>
        public static string getProspectContactTel(int pContactID)
        {            
            string res = "";
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pContactID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Tel FROM ProspectContacts WHERE ContactID=" + pContactID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                OleDbDataReader rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr,0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, -1);
                throw (new Exception("Could not load Contact Tel", oException));
            }
            return res;
        }

        /// <summary>
        /// Follows the same pattern, returning Fax as stored, without the SQLSetTelString
        /// formatting that saveContacts applies on write.
        /// </summary>
        public static string getProspectContactFax(int pContactID)
        {            
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pContactID <= 0)
            {
                return "";
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Fax FROM ProspectContacts WHERE ContactID=" + pContactID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, -1);
                throw (new Exception("Could not load Contact Fax", oException));
            }
            return res;
        }

        
        /// <summary>
        /// Uses if instead of while, so only the first returned row is read. Returns an empty
        /// string when the id is non-positive or no row exists.
        /// </summary>
        public static string getProspectWebsite(int pProspectID)
        {            
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pProspectID <= 0)
            {
                return res;
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Website FROM Prospects WHERE ProspectID=" + pProspectID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                if (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, pProspectID);
                throw (new Exception("Could not load Prospect Website", oException));
            }
            return res;
        }

        /// <summary>
        /// Finds the prospect that owns a message by joining ProspectMessages to Prospects on
        /// ProspectID, and returns its Name. The inner join drops unmatched rows, so a message with
        /// no prospect gives the same empty string as a non-positive id.
        /// </summary>
        public static string getMessageProspectName(int pMessageID)
        {            
            string res = "";
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pMessageID <= 0)
            {
                return res;
            }
            try
            {
                string strSQL;
                strSQL = "SELECT Prospects.Name FROM Prospects INNER JOIN ProspectMessages ON Prospects.ProspectID = ProspectMessages.ProspectID WHERE ProspectMessages.MessageID=" + pMessageID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                if (rdr.Read())
                {
                    res = DBCommands.SQLGetString(rdr, 0);                    
                }
                rdr.Close();
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException);
                throw (new Exception("Could not load Prospects Name", oException));
            }
            return res;
        }
        /// <summary>
        /// Provides the column list shared by load and getProspects, which read the result purely
        /// by position. Columns 0 (ProspectID) to 26 (ConfRooms) come first, then 27 and 28 hold
        /// the support area name and the status name from correlated subqueries. Change both
        /// readers together when a column is added or moved; appending at the end keeps existing
        /// indices. The text ends at FROM Prospects, so callers append their own WHERE and ORDER
        /// BY.
        /// </summary>
        private static string getSQLStr()
        {
            string strSQL;
            // DISTINCT applies to the whole selected row, not just ProspectID, despite the
            // parentheses. The text holds no ? placeholder, so any bound parameter must match one
            // in the appended filter.
            strSQL = "SELECT DISTINCT(ProspectID),Rooms,ProspectStatusID,Name,Website,Remarks,Responsible_UserID,SupportAmount,Joined,DateSaved,SupportAreaID,Industry,CurrencySymbol,CreatedUser,Products,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,Archive,ConfRooms,(SELECT Name FROM SupportAreas WHERE SupportAreas.SupportAreaID=Prospects.SupportAreaID),(SELECT Name FROM ProspectStatuses WHERE ProspectStatuses.ProspectStatusID=Prospects.ProspectStatusID) FROM Prospects";
            return strSQL;
        }


        /// <summary>
        /// The four short overloads all forward to the full version. Only the two that take a
        /// DateTime set hasDate; the others pass today's date, which is then ignored.
        /// </summary>
        public static Prospect[] getProspects(string filter)
        {
            return getProspects(filter, true, System.DateTime.Today, false);
        }

        public static Prospect[] getProspects(string filter, bool loadAdresses)
        {
            return getProspects(filter, loadAdresses, System.DateTime.Today, false);
        }

        public static Prospect[] getProspects(string filter, DateTime pDate)
        {
            return getProspects(filter, true, pDate, true);
        }
        public static Prospect[] getProspects(string filter, bool loadAdresses, DateTime pDate)
        {
            return getProspects(filter, loadAdresses, pDate, true);
        }

        /// <summary>
        /// Counts the matching prospects first, sizes the result array to that count, then runs the
        /// select and fills slots in Name order. Each filled prospect also loads its contacts
        /// through loadContacts, which opens a separate connection per row while this reader stays
        /// open. Returns null, not an empty array, when the count is zero.
        /// </summary>
        public static Prospect[] getProspects(string filter, bool loadAdresses, DateTime pDate, bool hasDate)
        {
            int i = 0;
            int arrSize = 0;
            string strSQL;
            string strFilter = "";
            OleDbCommand myCommand;
            OleDbDataReader rdr;
            Prospect[] res = null;            
            OleDbConnection dbConn = DBCommands.newConnection();
            try
            {
                strSQL = getSQLStr();
                // The filter is appended after one space to the select and passed unchanged to the
                // row count, so it must bring its own keyword, as in "WHERE ProspectStatusID=2". A
                // null or blank filter selects every prospect.
                if (filter != null && filter.Trim().Length > 0)
                {
                    strFilter += " " + filter;
                }
                // With a date, the count helper also receives pDate, and the same value is bound
                // below as the only OleDb positional parameter. getSQLStr contains no ?
                // placeholder, so the one it binds to can only come from the filter.
                if (hasDate)
                {
                    arrSize = DBCommands.countDistinctRows("Prospects", "ProspectID", pDate, strFilter);
                }
                else
                {
                   arrSize = DBCommands.countDistinctRows("Prospects","ProspectID", strFilter); 
                }
                strSQL = strSQL + strFilter + " ORDER BY Name";
                // A zero count skips the select entirely and leaves res null.
                if (arrSize > 0)
                {
                    res = new Prospect[arrSize];                    
                    dbConn.Open();
                    myCommand = new OleDbCommand(strSQL, dbConn);
                    if (hasDate)
                        myCommand.Parameters.Add("Date", OleDbType.Date).Value = pDate;
                    rdr = myCommand.ExecuteReader();
                    while (rdr.Read())
                    {
                        // The bound drops rows beyond the counted size. If fewer rows come back
                        // than were counted, the trailing slots stay null, so callers iterating
                        // the result may meet null entries.
                        if (i < res.Length)
                        {
                            // new Prospect() runs initialise, so fields not read below, such as
                            // Remarks, keep their empty defaults.
                            res[i] = new Prospect();
                            res[i].ProspectID = DBCommands.SQLGetId(rdr, 0);
                            res[i].Rooms = DBCommands.SQLGetId(rdr, 1);
                            res[i].ProspectStatusID = DBCommands.SQLGetId(rdr, 2);
                            res[i].Name = DBCommands.SQLGetString(rdr, 3);
                            res[i].Website = DBCommands.SQLGetString(rdr, 4);
                            res[i].Remark = DBCommands.SQLGetString(rdr, 5);
                            res[i].ResponsibleUserID = DBCommands.SQLGetId(rdr, 6);                            
                            res[i].SupportAmount = DBCommands.SQLGetDecimal(rdr, 7);
                            // Joined and DateSaved are read with GetDateTime directly rather than
                            // through a DBCommands helper, so the read succeeds only if these
                            // columns hold a value in every row.
                            res[i].Joined = rdr.GetDateTime(8);
                            res[i].DateSaved = rdr.GetDateTime(9);                            
                            res[i].SupportAreaID = DBCommands.SQLGetId(rdr, 10);
                            res[i].Industry = DBCommands.SQLGetString(rdr, 11);
                            res[i].CurrencySymbol = DBCommands.SQLGetString(rdr, 12);
                            res[i].CreatedUser = DBCommands.SQLGetString(rdr, 13);
                            string ProductString = "";
                            ProductString = DBCommands.SQLGetString(rdr, 14);
                            // Splits the stored string into product codes. For example, "POS,MPAY"
                            // becomes POS and MPAY, which makes SemperPOS and BankingDevice true.
                            // An empty or null string gives an empty list; otherwise AddRange
                            // appends to the fresh empty list made by initialise.
                            if (String.IsNullOrEmpty(ProductString))
                            {
                                res[i].Products = new List<string>();
                            }
                            else
                            {                                
                                res[i].Products.AddRange(ProductString.Split(','));
                            } 
                            // Contacts are loaded right after ProspectID is set, because
                            // loadContacts filters by it. A non-positive ID leaves Contacts null.
                            res[i].loadContacts();
                            //Physical Address                        
                            res[i].PhysicalAddress = DBCommands.SQLGetString(rdr, 15);
                            res[i].PhysicalProvince = DBCommands.SQLGetString(rdr, 16);
                            res[i].PhysicalCode = DBCommands.SQLGetString(rdr, 17);
                            res[i].PhysicalCity = DBCommands.SQLGetString(rdr, 18);
                            res[i].PhysicalCountryID = DBCommands.SQLGetId(rdr,19);
                            //Postal Address
                            res[i].PostalAddress = DBCommands.SQLGetString(rdr, 20);
                            res[i].PostalProvince = DBCommands.SQLGetString(rdr, 21);
                            res[i].PostalCode = DBCommands.SQLGetString(rdr, 22);
                            res[i].PostalCity = DBCommands.SQLGetString(rdr, 23);
                            res[i].PostalCountryID = DBCommands.SQLGetId(rdr, 24);
                            res[i].Archive = DBCommands.SQLGetBoolean(rdr, 25);
                            res[i].ConfRooms = DBCommands.SQLGetId(rdr, 26);
                            res[i].SupportAreaName = DBCommands.SQLGetString(rdr, 27);
                            res[i].ProspectStatusName = DBCommands.SQLGetString(rdr, 28);
                            i++;
                        }
                    }
                    rdr.Close();
                    dbConn.Close();
                }
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException);
                throw (new Exception("Could not load Prospects", oException));
            }
            return res;
        }
        /// <summary>
        /// Returns every prospect as a ProspectStruct sorted by name, with no filter and no
        /// contacts. The ArrayList holds boxed structs, so callers cast each item back to
        /// ProspectStruct. An empty table gives an empty list, not null.
        /// </summary>
        public static ArrayList getProspectStruct()
        {            
            OleDbDataReader rdr;
            ProspectStruct tmp;
            ArrayList ProspectList = new ArrayList();
            OleDbConnection dbConn = DBCommands.newConnection();            
            try
            {
                string strSQL;
                strSQL = "SELECT DISTINCT(ProspectID),Name,SupportAreaID FROM Prospects ORDER BY Name";
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    tmp.ProspectID = DBCommands.SQLGetId(rdr, 0);
                    tmp.Name = DBCommands.SQLGetString(rdr, 1);
                    tmp.SupportArea = DBCommands.SQLGetId(rdr,2);
                    ProspectList.Add(tmp);
                }
                rdr.Close();
                dbConn.Close();                 
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException);
                throw (new Exception("Could not load Prospects", oException));
            }
            return ProspectList;
        }
        /// <summary>
        /// Removes the dependent rows in ProspectContacts, ProspectRemarks, ProspectProducts and
        /// ProspectMessages before the Prospects row itself, all on one open connection. Each
        /// statement runs on its own, so if a later one throws, rows removed by earlier ones stay
        /// removed. Returns false for a non-positive id.
        /// </summary>
        public static bool Delete(int pProspectID)
        {            
            bool res = false;            
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pProspectID <= 0)
            {
                return false;
            }
            try
            {
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand("DELETE FROM ProspectContacts WHERE ProspectID = " + pProspectID.ToString(), dbConn);
                myCommand.ExecuteNonQuery();
                myCommand = new OleDbCommand("DELETE FROM ProspectRemarks WHERE ProspectID = " + pProspectID.ToString(), dbConn);
                myCommand.ExecuteNonQuery();
                myCommand = new OleDbCommand("DELETE FROM ProspectProducts WHERE ProspectID = " + pProspectID.ToString(), dbConn);
                myCommand.ExecuteNonQuery();
                myCommand = new OleDbCommand("DELETE FROM ProspectMessages WHERE ProspectID = " + pProspectID.ToString(), dbConn);
                myCommand.ExecuteNonQuery();
                myCommand = new OleDbCommand("DELETE FROM Prospects WHERE ProspectID = " + pProspectID.ToString(), dbConn);
                // Only this last count decides the result: true when exactly one Prospects row was
                // deleted. The child deletes may remove zero or many rows without affecting it.
                res = (myCommand.ExecuteNonQuery() == 1);
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, pProspectID);                
                throw (new Exception("Could not delete Prospect", oException));
            }
            return res;
        }
        /// <summary>
        /// Fills this object from the Prospects row with the given id and returns true only if a
        /// row was found. mProspectID is set to -1 before the query, so after a miss it stays -1
        /// and the contacts step leaves Contacts null. Other fields keep what they held before, and
        /// the remarks lookup still runs with -1.
        /// </summary>
        public bool load(int pProspectID)
        {            
            bool res = false;
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (pProspectID <= 0)
            {
                return false;
            }
            try
            {
                mProspectID = -1;
                string strSQL;                
                strSQL = getSQLStr() + " WHERE ProspectID=" + pProspectID.ToString();
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);                
                rdr = myCommand.ExecuteReader();
                // If more than one row came back, each pass overwrites the scalar fields, so
                // values from the last row read remain.
                while (rdr.Read())
                {
                    res = true;
                    mProspectID = DBCommands.SQLGetId(rdr, 0);
                    mRooms = DBCommands.SQLGetId(rdr, 1);
                    mProspectStatusID = DBCommands.SQLGetId(rdr, 2);
                    mName = DBCommands.SQLGetString(rdr, 3);
                    mWebsite = DBCommands.SQLGetString(rdr, 4);
                    mRemark = DBCommands.SQLGetString(rdr,5);
                    mResponsibleUserID = DBCommands.SQLGetId(rdr, 6);                    
                    mSupportAmount = DBCommands.SQLGetDecimal(rdr, 7);
                    mJoined = rdr.GetDateTime(8);
                    mDateSaved = rdr.GetDateTime(9);
                    mSupportAreaID = DBCommands.SQLGetId(rdr,10);
                    mIndustry = DBCommands.SQLGetString(rdr, 11);
                    mCurrencySymbol = DBCommands.SQLGetString(rdr, 12);
                    mCreatedUser = DBCommands.SQLGetString(rdr, 13);
                    tmpStr = "";
                    tmpStr = DBCommands.SQLGetString(rdr, 14);
                    // Parses the codes as getProspects does, but appends them to the list this
                    // object already holds. On the constructor path that list is the empty one
                    // from the field initializer.
                    if (String.IsNullOrEmpty(tmpStr))
                    {
                        mProducts = new List<string>();
                    }
                    
                    else
                    {                        
                        mProducts.AddRange(tmpStr.Split(','));
                    }
                    mPhysicalAddress = DBCommands.SQLGetString(rdr, 15);
                    mPhysicalProv = DBCommands.SQLGetString(rdr, 16);
                    mPhysicalCode = DBCommands.SQLGetString(rdr, 17);
                    mPhysicalCity = DBCommands.SQLGetString(rdr, 18);
                    mPhysicalCountryID = DBCommands.SQLGetId(rdr, 19);

                    mPostalAddress = DBCommands.SQLGetString(rdr, 20);
                    mPostalProv = DBCommands.SQLGetString(rdr, 21);
                    mPostalCode = DBCommands.SQLGetString(rdr, 22);
                    mPostalCity = DBCommands.SQLGetString(rdr, 23);
                    mPostalCountryID = DBCommands.SQLGetId(rdr, 24);
                    mArchive = DBCommands.SQLGetBoolean(rdr, 25);
                    mConfRooms = DBCommands.SQLGetId(rdr, 26);
                    mSupportAreaName = DBCommands.SQLGetString(rdr, 27);
                    mProspectStatusName = DBCommands.SQLGetString(rdr, 28);//ProspectStatusName
                }
                // The reader and connection are closed before loadContacts, which opens its own
                // connection, and before the remarks lookup.
                rdr.Close();
                dbConn.Close();
                loadContacts();
                mRemarks = ProspectRemarks.GetRemarks(mProspectID);                
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, pProspectID);
                throw (new Exception("Could not load Prospect", oException));
            }
            return res;
        }
        /// <summary>
        /// Writes this prospect under its already assigned ProspectID: inserts when no Prospects
        /// row has that id, otherwise updates, then saves the contacts. A non-positive ProspectID
        /// returns false with nothing written, since no id is generated here. The result reflects
        /// only whether the prospect statement affected exactly one row; saveContacts runs either
        /// way.
        /// </summary>
        public bool save()
        {
            bool res = false;
            string strSQL;            
            OleDbConnection dbConn = DBCommands.newConnection();
            if (mProspectID <= 0)
            {
                return false;
            }
            // Joins products with commas and drops the trailing one. For example, POS and MPAY
            // build "POS,MPAY," which becomes "POS,MPAY". An empty list leaves "" because the
            // length check skips the Substring.
            tmpStr = "";
            foreach (string x in mProducts)
            {
                tmpStr = tmpStr + x + ",";
            }
            if (tmpStr.Length >= 1)
            {
                tmpStr = tmpStr.Substring(0, tmpStr.Length - 1);
            }
            try
            {
                // countRows decides between INSERT and UPDATE. Its filter text carries its own
                // WHERE keyword, the same form getProspects filters use.
                if (DBCommands.countRows("Prospects", "WHERE ProspectID=" + mProspectID.ToString()) <= 0)
                {
                    // The five ? markers appear in the order SupportAmount, Joined, DateSaved,
                    // Products, ConfRooms, in both this INSERT and the UPDATE below. OleDb binds
                    // parameters by position, so this order must match the Parameters.Add calls
                    // that follow.
                    strSQL = "INSERT INTO Prospects (ProspectID,Rooms,Name,Website,Remarks,Responsible_UserID,SupportAmount,Joined,ProspectStatusID,DateSaved,SupportAreaID,CurrencySymbol,Industry,CreatedUser,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,Products,Archive,ConfRooms) VALUES (" + DBCommands.SQLSetId(mProspectID) + "," + DBCommands.SQLSetId(mRooms) + "," + DBCommands.SQLSetString(mName, true) + "," + DBCommands.SQLSetString(mWebsite, true) + "," + DBCommands.SQLSetString(mRemark, true) + "," + mResponsibleUserID.ToString() + ",?,?," + DBCommands.SQLSetId(mProspectStatusID) + ",?," + DBCommands.SQLSetId(mSupportAreaID) + "," + DBCommands.SQLSetString(mCurrencySymbol, true) + "," + DBCommands.SQLSetString(mIndustry, true) + "," + DBCommands.SQLSetString(mCreatedUser, true) + "," + DBCommands.SQLSetString(mPhysicalAddress, true) + "," + DBCommands.SQLSetString(mPhysicalProv, true) + "," + DBCommands.SQLSetString(mPhysicalCode, true) + "," + DBCommands.SQLSetString(mPhysicalCity, true) + "," + DBCommands.SQLSetId(mPhysicalCountryID) + "," + DBCommands.SQLSetString(mPostalAddress, true) + "," + DBCommands.SQLSetString(mPostalProv, true) + "," + DBCommands.SQLSetString(mPostalCode, true) + "," + DBCommands.SQLSetString(mPostalCity, true) + "," + DBCommands.SQLSetId(mPostalCountryID) + ",?," + DBCommands.SQLSetBoolean(mArchive) + ",?";                    
                    strSQL = strSQL + ")";
                }
                else
                {
                    // Rewrites every column, including ProspectID itself with the same value it is
                    // matched by, so the key does not change. CreatedUser is overwritten with the
                    // in-memory value as well.
                    strSQL = "UPDATE Prospects SET ProspectID=" + DBCommands.SQLSetId(mProspectID) + ",Rooms=" + DBCommands.SQLSetId(mRooms) + ",Name=" + DBCommands.SQLSetString(mName, true) + ",Website=" + DBCommands.SQLSetString(mWebsite, true) + ",Remarks=" + DBCommands.SQLSetString(mRemark, true) + ",Responsible_UserID=" + DBCommands.SQLSetId(mResponsibleUserID) + ",SupportAmount=?,Joined=?,ProspectStatusID=" + DBCommands.SQLSetId(mProspectStatusID) + ",DateSaved=?,SupportAreaID=" + DBCommands.SQLSetId(mSupportAreaID) + ",CurrencySymbol=" + DBCommands.SQLSetString(mCurrencySymbol, true) + ",CreatedUser=" + DBCommands.SQLSetString(mCreatedUser, true) + ",Industry=" + DBCommands.SQLSetString(mIndustry, true) + ",PhysicalAddress=" + DBCommands.SQLSetString(mPhysicalAddress, true) + ",PhysicalProv=" + DBCommands.SQLSetString(mPhysicalProv, true) + ",PhysicalCode=" + DBCommands.SQLSetString(mPhysicalCode, true) + ",PhysicalCity=" + DBCommands.SQLSetString(mPhysicalCity, true) + ",PhysicalCountryID=" + DBCommands.SQLSetId(mPhysicalCountryID) + ",PostalAddress=" + DBCommands.SQLSetString(PostalAddress, true) + ",PostalProv=" + DBCommands.SQLSetString(mPostalProv, true) + ",PostalCode=" + DBCommands.SQLSetString(mPostalCode, true) + ",PostalCity=" + DBCommands.SQLSetString(mPostalCity, true) + ",PostalCountryID=" + DBCommands.SQLSetId(mPostalCountryID) + ",Products=?,Archive=" + DBCommands.SQLSetBoolean(mArchive) + ",ConfRooms=? WHERE ProspectID=" + mProspectID.ToString();
                }
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                // Parameters are added in placeholder order. With positional OleDb binding, the
                // names given here only label them.
                myCommand.Parameters.Add("SupportAmount", OleDbType.Currency).Value = mSupportAmount;
                // Joined is stored as a date with the time cut off. DateSaved gets the current
                // time on every save, whatever the DateSaved property holds.
                myCommand.Parameters.Add("Joined", OleDbType.Date).Value = mJoined.Date;
                myCommand.Parameters.Add("DateSaved", OleDbType.Date).Value = DateTime.Now;
                myCommand.Parameters.Add("Products", OleDbType.VarWChar).Value = tmpStr;
                // ConfRooms is the only integer passed as a parameter, converted through
                // DBCommands.SQLSetIdParm. The other integers are written into the SQL text
                // through SQLSetId.
                myCommand.Parameters.Add("ConfRooms", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(mConfRooms);
                res = (myCommand.ExecuteNonQuery() == 1);
                dbConn.Close();
                // Contacts are written after the prospect row exists. A failure there is caught by
                // the handler below and rethrown as "Could not save Prospect", wrapping the
                // contact error.
                saveContacts();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException);                
                throw (new Exception("Could not save Prospect", oException));
            }
            return res;
        }
        /// <summary>
        /// Lists users with SupportOrder above zero who are linked through SxUserAreas to the
        /// support area of the prospect whose ProspectID equals pVenueID, ordered by SupportOrder.
        /// Errors are neither logged nor rethrown: the reader and connection are closed and the
        /// rows gathered so far are returned. An empty list can therefore mean either no agents or
        /// a failed query.
        /// </summary>
        public static List<AgentDetailsDTO> GetAgentsDetails(int pVenueID)
        {
            OleDbDataReader rdr = null;
            OleDbConnection dbConn = DBCommands.newConnection();
            List<AgentDetailsDTO> resultList = new List<AgentDetailsDTO>();            
            AgentDetailsDTO dataItem = null;
            try
            {
                // Builds the display name in SQL from first and last name joined by a space, with
                // ISNULL turning missing parts into ''. A user with neither name gives " ".
                OleDbCommand myCommand = new OleDbCommand("SELECT ISNULL(Users.FirstName, '') + ' ' + ISNULL(Users.LastName, '')," +
                        "Users.Tel ," +
                        "Users.Cell ," +
                        "Users.Email " +
                        "FROM Users WHERE Users.SupportOrder > 0 AND Users.Userid IN " +
                        "(SELECT SxUserAreas.UserID FROM SxUserAreas WHERE SxUserAreas.SupportAreaID IN " +
                        "(SELECT Prospects.SupportAreaID FROM Prospects WHERE Prospects.ProspectID = " + pVenueID.ToString() + ")) ORDER BY Users.SupportOrder ASC", dbConn);
                dbConn.Open();
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    dataItem = new AgentDetailsDTO();
                    dataItem.Name = DBCommands.SQLGetString(rdr, 0);
                    // Users.Tel fills the Number property of the DTO.
                    dataItem.Number = DBCommands.SQLGetString(rdr, 1);
                    dataItem.Cell = DBCommands.SQLGetString(rdr, 2);
                    dataItem.Email = DBCommands.SQLGetString(rdr, 3);
                    resultList.Add(dataItem);
                }
                rdr.Close();
                dbConn.Close();

            }
            catch
            {
                if (rdr != null)
                    rdr.Close();
                dbConn.Close();
            }

            return resultList;
        }

        /// <summary>
        /// Replaces Contacts with the prospect's live contacts: rows not flagged deleted that have
        /// at least a first name, last name or email. A separate countRows with the same filter
        /// sizes the array before the select runs, and rows fill it in reader order. A non-positive
        /// ProspectID leaves Contacts null, and no matching rows give an empty array.
        /// </summary>
        public void loadContacts()
        {
            int i = 0;
            mContacts = null;            
            OleDbDataReader rdr;
            OleDbConnection dbConn = DBCommands.newConnection();
            if (mProspectID <= 0)
            {
                return;
            }
            // For ProspectID 7 this gives " WHERE ProspectID=7 AND IsDeleted=" followed by the
            // false value from DBCommands.SQLSetBoolean, plus the name/email test. The same text
            // is used for the count and the select, so both see the same rows.
            string strFilter = " WHERE ProspectID=" + mProspectID.ToString() + " AND IsDeleted=" + DBCommands.SQLSetBoolean(false) + " AND (FirstName<>'' OR LastName<>'' OR Email<>'')";
            try
            {
                string strSQL;                
                strSQL = "SELECT ContactID,FirstName,LastName,Tel,Fax,Cell,Email,(SELECT Name FROM ContactTypes WHERE ContactTypes.ContactTypeID=ProspectContacts.ContactTypeID),ContactTypeID,IsDeleted FROM ProspectContacts" + strFilter;
                mContacts = new Contact[DBCommands.countRows("ProspectContacts", strFilter)];
                dbConn.Open();
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);                
                rdr = myCommand.ExecuteReader();
                while (rdr.Read())
                {
                    // Uses the same guard as getProspects: rows beyond the count are dropped.
                    // Unfilled elements stay default structs with ContactID 0 and null strings.
                    if (i < mContacts.Length)
                    {
                        mContacts[i].ContactID = DBCommands.SQLGetId(rdr, 0);
                        mContacts[i].FirstName = DBCommands.SQLGetString(rdr, 1);
                        mContacts[i].LastName = DBCommands.SQLGetString(rdr, 2);
                        mContacts[i].Tel = DBCommands.SQLGetString(rdr, 3);
                        mContacts[i].Fax = DBCommands.SQLGetString(rdr, 4);
                        mContacts[i].Cell = DBCommands.SQLGetString(rdr, 5);
                        mContacts[i].Email = DBCommands.SQLGetString(rdr, 6);
                        mContacts[i].ContactTypeName = DBCommands.SQLGetString(rdr, 7);
                        mContacts[i].ContactTypeID = DBCommands.SQLGetId(rdr, 8);
                        // IsDeleted is read with GetBoolean directly, so the column must hold a
                        // value; the filter already limits it to false.
                        mContacts[i].IsDeleted = rdr.GetBoolean(9);
                        // A zero or negative type becomes 1, so every loaded contact has a
                        // positive ContactTypeID. The ContactTypeName from the subquery is not
                        // adjusted to match.
                        if (mContacts[i].ContactTypeID < 1)
                        {
                            mContacts[i].ContactTypeID = 1;
                        }
                        i++;
                    }
                }
                rdr.Close();
                dbConn.Close();                
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, mProspectID);               
                throw (new Exception("Could not load Contacts", oException));
            }
        }
        /// <summary>
        /// Reconciles the ProspectContacts rows with mContacts. Rows of this prospect whose
        /// ContactID is not in the array are deleted, then each contact with a non-blank LastName
        /// is inserted or updated. A null array skips everything and leaves the table alone, while
        /// an empty array deletes all of the prospect's contacts. Only save calls it, after the
        /// prospect row is written.
        /// </summary>
        private void saveContacts()
        {
            string strSQL;            
            OleDbConnection dbConn = DBCommands.newConnection();
            if (mContacts == null)
            {
                return;
            }
            if (mProspectID <= 0)
            {
                return;
            }
            try
            {
                dbConn.Open();
                // For ProspectID 7 with contacts 12 and 15, the loop gives "DELETE FROM
                // ProspectContacts WHERE ProspectID=7 AND ContactID <> 12 AND ContactID <> 15".
                // The delete runs before any insert, so rows inserted below are never removed by
                // it.
                strSQL = "DELETE FROM ProspectContacts WHERE ProspectID=" + mProspectID.ToString();
                for (int i = 0; i < mContacts.Length; i++)
                {
                    strSQL = strSQL + " AND ContactID <> " + mContacts[i].ContactID.ToString();
                }
                OleDbCommand myCommand = new OleDbCommand(strSQL, dbConn);
                myCommand.ExecuteNonQuery();
                for (int i = 0; i < mContacts.Length; i++)
                {
                    // A contact with a blank LastName is neither inserted nor updated. Its id is
                    // in the exclusion list above, so an existing row for it stays unchanged,
                    // including first-name-only contacts that loadContacts admits. LastName must
                    // be non-null here, since Trim is called on it.
                    if (mContacts[i].LastName.Trim().Length > 0)
                    {
                        mContacts[i].IsDeleted = false;
                        // Existence is checked by ContactID alone, not by prospect. A row with
                        // that id under another prospect is updated and moved to this prospect by
                        // the UPDATE below.
                        if (DBCommands.countRows("ProspectContacts", "WHERE ContactID=" + mContacts[i].ContactID.ToString()) <= 0)
                        {
                            if (mContacts[i].ContactID <= 0)
                            {
                                // New contacts get an id from Sequence.getNextValue, written back
                                // into the array element, so a later save finds the row and
                                // updates it instead of inserting again. A positive ContactID with
                                // no row is inserted under that id as it stands.
                                mContacts[i].ContactID = Sequence.getNextValue("ProspectContacts");
                            }
                            // Phone fields go through DBCommands.SQLSetTelString, while names and
                            // email use SQLSetString; the UPDATE below uses the same helper for
                            // each column.
                            strSQL = "INSERT INTO ProspectContacts (ContactID,ProspectID,FirstName,LastName,Tel,Fax,Cell,Email,ContactTypeID,IsDeleted) VALUES (" + DBCommands.SQLSetId(mContacts[i].ContactID) + "," + DBCommands.SQLSetId(mProspectID) + "," + DBCommands.SQLSetString(mContacts[i].FirstName, true) + "," + DBCommands.SQLSetString(mContacts[i].LastName, true) + "," + DBCommands.SQLSetTelString(mContacts[i].Tel) + "," + DBCommands.SQLSetTelString(mContacts[i].Fax) + "," + DBCommands.SQLSetTelString(mContacts[i].Cell) + "," + DBCommands.SQLSetString(mContacts[i].Email, true) + "," + DBCommands.SQLSetId(mContacts[i].ContactTypeID) + "," + DBCommands.SQLSetBoolean(mContacts[i].IsDeleted) + ")";
                        }
                        else
                        {
                            strSQL = "UPDATE ProspectContacts SET ProspectID=" + DBCommands.SQLSetId(mProspectID) + ",FirstName=" + DBCommands.SQLSetString(mContacts[i].FirstName, true) + ",LastName=" + DBCommands.SQLSetString(mContacts[i].LastName, true) + ",Tel=" + DBCommands.SQLSetTelString(mContacts[i].Tel) + ",Fax=" + DBCommands.SQLSetTelString(mContacts[i].Fax) + ",Cell=" + DBCommands.SQLSetTelString(mContacts[i].Cell) + ",Email=" + DBCommands.SQLSetString(mContacts[i].Email, true) + ",ContactTypeID=" + DBCommands.SQLSetId(mContacts[i].ContactTypeID) + ",IsDeleted=" + DBCommands.SQLSetBoolean(mContacts[i].IsDeleted) + " WHERE ContactID=" + mContacts[i].ContactID.ToString();
                        }
                        myCommand = new OleDbCommand(strSQL, dbConn);
                        myCommand.ExecuteNonQuery();
                    }
                }                
                dbConn.Close();
            }
            catch (Exception oException)
            {
                dbConn.Close();
                DBCommands.WriteLog(oException, mProspectID);
                throw (new Exception("Could not save Contacts", oException));
            }
        }
        #endregion
    }
}
