/*
 * Stores sales departments in the SdlSalesDepartments table and keeps the shared
 * SdlCache.SalesDepartments list in step with it. A SalesDepartment holds one row in memory. Its
 * Save call writes the row as an INSERT when the ID is not yet positive, or as an UPDATE
 * otherwise. It then replaces the cached list with a fresh read from SalesDepartments.LoadAll, so
 * every successful save costs a full reload of the table. LoadAll builds a new list from every row
 * and wraps any database error in its own exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using SBase;

namespace BelraBex
{
    public class SalesDepartment
    {
        // Sales Department Properties
        private int mSalesDepartmentID = -1;
        /// <summary>
        /// Any value of zero or less, including the default -1, makes Save treat the object as a
        /// new record and draw a fresh ID.
        /// </summary>
        public int SalesDepartmentID
        {
            get { return mSalesDepartmentID; }
            set { mSalesDepartmentID = value; }
        }
        private string mName = "";
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }
        private string mDescription = "";
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        private string mLocation = "";
        public string Location
        {
            get { return mLocation; }
            set { mLocation = value; }
        }
        private string mPrinter = "";
        public string Printer
        {
            get { return mPrinter; }
            set { mPrinter = value; }
        }
        /// <summary>
        /// Defaults to -1 and is written through Utils.SQLSetIdStr, the same helper used for the
        /// department ID.
        /// </summary>
        private int mStorageAreaID = -1;
        public int StorageAreaID
        {
            get { return mStorageAreaID; }
            set { mStorageAreaID = value; }
        }
        private bool mIsActive = true;
        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }
        // Methods
        public SalesDepartment()
        {
            // Load default values
            mName = "";
            // Goes through the Location property, whose setter only assigns the field, so the
            // effect matches the direct field writes around it.
            Location = "";
            mPrinter = "";
            mIsActive = true;
            mDescription = "";
            mSalesDepartmentID = -1;
            mStorageAreaID = -1;
        }
        /// <summary>
        /// Returns true only when the statement changed at least one row, so an UPDATE whose WHERE
        /// finds nothing gives false without an error. Database failures come back as an exception
        /// that names the department ID.
        /// </summary>
        public bool Save()
        {
            bool retValue = false;
            string strSQL = string.Empty;

            // Assign a new ID if this is a new record and construct the Insert or Update SQL statement
            if (mSalesDepartmentID <= 0)
            {
                // The new ID is stored on the object before the INSERT runs. If the INSERT then
                // throws, the object keeps that ID and a later Save issues an UPDATE instead.
                mSalesDepartmentID = SdlSequence.GetNextValue("SdlSalesDepartments");
                strSQL = "INSERT INTO SdlSalesDepartments ( DepartmentID,Name,Description,Location,Printer,IsActive,StorageAreaID) VALUES (" + Utils.SQLSetIdStr(mSalesDepartmentID) + "," + Utils.SQLString(mName, false) + "," + Utils.SQLString(mDescription, true) + "," + Utils.SQLString(mLocation, true) + "," + Utils.SQLString(mPrinter, true) + "," + DatabaseHandler.SQLBoolean(mIsActive) + "," + Utils.SQLSetIdStr(mStorageAreaID) + ")";
            }
            else
                strSQL = "UPDATE SdlSalesDepartments SET DepartmentID=" + Utils.SQLSetIdStr(mSalesDepartmentID) + ",Name=" + Utils.SQLString(mName, false) + ",Description=" + Utils.SQLString(mDescription, true) + ",Location=" + Utils.SQLString(mLocation, true) + ",Printer=" + Utils.SQLString(mPrinter, true) + ",IsActive=" + DatabaseHandler.SQLBoolean(mIsActive) + ",StorageAreaID=" + Utils.SQLSetIdStr(mStorageAreaID) + " WHERE DepartmentID=" + mSalesDepartmentID.ToString();
            // Try to save the record
            try
            {
                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    // The connection from the using block is disposed as soon as the statement has
                    // run, before the cache reload opens its own.
                    retValue = (conn.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error saving SalesDepartmentID " + mSalesDepartmentID.ToString(), e);
            }
            // Reload the cache and return
            SdlCache.SalesDepartments = SalesDepartments.LoadAll();
            // The cache was reloaded just above even when no row changed. It is skipped only when
            // the save threw.
            return retValue;
        }
    }

    /// <summary>
    /// Read side of the table: LoadAll is the source that Save uses to refresh
    /// SdlCache.SalesDepartments.
    /// </summary>
    public class SalesDepartments
    {
        /// <summary>
        /// Each call builds a new list, so callers never share an instance with earlier results.
        /// </summary>
        public static System.Collections.Generic.List<SalesDepartment> LoadAll()
        {
            string strSQL;
            System.Collections.Generic.List<SalesDepartment> mSalesDepartments = new System.Collections.Generic.List<SalesDepartment>();

            // Check if there are any SalesDepartmentstypes
            try 
            {
                // When the count is zero no reader is opened, and the empty list is returned.
                if (Utils.CountRows("SdlSalesDepartments", "") > 0)
            {
                // Load all the SalesDepartmentstypes into a List
                strSQL = "SELECT DepartmentID,Name,Description,Location,Printer,IsActive,StorageAreaID FROM SdlSalesDepartments";
                using (IDatabase conn = DatabaseHandler.GetDatabaseHandler(""))
                {
                    conn.CreateCommand(strSQL);
                    using (DbDataReader rsData = conn.ExecuteReader())
                    {
                        while (rsData.Read())
                        {
                            // Starts from the constructor defaults; every column below then
                            // overwrites them.
                            SalesDepartment mSalesDepartment = new SalesDepartment();                            
                            mSalesDepartment.SalesDepartmentID = conn.SQLGetId(rsData, 0);
                            mSalesDepartment.Name = conn.SQLGetString(rsData, 1);
                            mSalesDepartment.Description = conn.SQLGetString(rsData, 2);
                            mSalesDepartment.Location = conn.SQLGetString(rsData, 3);
                            mSalesDepartment.Printer = conn.SQLGetString(rsData, 4);
                            // IsActive is read straight from the reader rather than through a
                            // connection helper. Any error here is wrapped by the catch below,
                            // like the rest of the load.
                            mSalesDepartment.IsActive = rsData.GetBoolean(5);
                            mSalesDepartment.StorageAreaID = conn.SQLGetId(rsData, 6);
                            mSalesDepartments.Add(mSalesDepartment);
                        }
                    }
                }
            }
            }catch (Exception e)
            {
                throw new Exception("Could not load the Sales Departments!", e);
            }
            // Return the results
            return mSalesDepartments;
        }
    }
}
