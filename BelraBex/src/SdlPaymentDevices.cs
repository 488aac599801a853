/*
 * Holds one payment device row (ID, model, name and port) and also loads and writes the
 * PaymentDevices table. Load(string) runs a query with a caller-supplied clause and returns one
 * copy of the instance per row, leaving the instance itself holding the last row read; Load(int)
 * and LoadAll build on it. Save inserts or updates through doSave with parameters and then
 * refreshes SdlCache.PaymentDevices from LoadAll. CountDevicePort lets callers check whether
 * another device already uses a port.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;


namespace BelraBex
{
    public class SdlPaymentDevices
    {
        #region declarations

        private int mPaymentDeviceID;
        private int mModelID;
        private string mName;
        private int mPortNumber;

        #endregion

        #region object declaration

        public int PaymentDeviceID
        {
            get
            {
                return mPaymentDeviceID;
            }
            set
            {
                mPaymentDeviceID = value;
            }
        }
        public int ModelID
        {
            get
            {
                return mModelID;
            }
            set
            {
                mModelID = value;
            }
        }
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }
        public int PortNumber
        {
            get
            {
                return mPortNumber;
            }
            set
            {
                mPortNumber = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SdlPaymentDevices"/> class.
        /// </summary>
        public SdlPaymentDevices()
        {
            initNew();
        }

        #endregion

        #region private data

        /// <summary>
        /// Defaults for a new device: ID -1 marks it unsaved, so doSave inserts it, and the model
        /// starts at 1.
        /// </summary>
        private void initNew()
        {
            PaymentDeviceID = -1;
            ModelID = 1;
            Name = "";
            PortNumber = 0;
        }

        #endregion

        #region external interface

        public bool Save()
        {
            return doSave();
        }

        /// <summary>
        /// Loads the specified payment device ID.
        /// </summary>
        /// <param name="pPaymentDeviceID">The payment device ID.</param>
        /// <returns></returns>
        public SdlPaymentDevices Load(int pPaymentDeviceID)
        {
            // For a positive ID this instance is filled from the matching row and returned; if no
            // row matches, its previous values stay. Zero or a negative ID resets it to the
            // new-device defaults.
            if (pPaymentDeviceID > 0)
            {
                Load(" WHERE PaymentDeviceID=" + pPaymentDeviceID.ToString());
            }
            else
            {
                initNew();
            }
            return this;
        }

        /// <summary>
        /// <b>Load</b> sets the object.
        /// </summary>
        /// <param name="pWhere">The where clause for the query.</param>
        public List<SdlPaymentDevices> Load(string pWhere)
        {
            //Initialize
            string sql = "SELECT PaymentDeviceID,ModelID,Name,PortNumber FROM PaymentDevices (NOLOCK) " + pWhere;
            // pWhere is appended after the table name as given, so it must start with WHERE or be
            // empty; an empty string returns every device.
            List<SdlPaymentDevices> devicesList = new List<SdlPaymentDevices>();

            try
            {
                using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
                {
                    dbh.CreateCommand(sql);
                    using (DbDataReader dr = dbh.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            mPaymentDeviceID = dbh.SQLGetId(dr, 0);
                            mModelID = dbh.SQLGetId(dr, 1);
                            mName = dbh.SQLGetString(dr, 2);
                            mPortNumber = dbh.SQLGetId(dr, 3);
                                                      
                            // Each row overwrites this instance's fields and a shallow copy is
                            // stored, so list items stay distinct while the instance ends up with
                            // the last row's values.
                            devicesList.Add((SdlPaymentDevices)this.MemberwiseClone());
                        }
                    }
                }
            }
            catch (Exception exc1)
            {
                // Errors are logged with ReportAndExitOnFatalError, and the rows read so far are
                // returned.
                Utils.WriteLog(exc1, Utils.LogType.ReportAndExitOnFatalError);
            }

            return devicesList;
        }

        /// <summary>
        /// A fresh instance is used, so no caller's object is overwritten by the load.
        /// </summary>
        public static List<SdlPaymentDevices> LoadAll()
        {
            SdlPaymentDevices paymentDevice = new SdlPaymentDevices();
            
            return paymentDevice.Load("");
        }

        public bool Delete(int pPaymentDeviceID)
        {
            bool success = false;
            // IDs of zero or less return false without a database call.
            if (pPaymentDeviceID <= 0) { return success; }

            try
            {
                string sql = "DELETE FROM PaymentDevices WHERE PaymentDeviceID=" + pPaymentDeviceID.ToString();
                using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
                {
                    dbh.CreateCommand(sql);
                    success = dbh.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception exc1)
            {
                Utils.WriteLog(exc1, Utils.LogType.ReportAndExitOnFatalError);
            }

            return success;
        }

        /// <summary>
        /// Checks whether a device using the port number has already been saved in the DB; returns the number of devices
        /// that already have this same port number;
        /// </summary>
        /// <param name="pPortNumber"></param>
        /// <param name="pPaymentDeviceID"></param>
        /// <returns></returns>
        public static int CountDevicePort(int pPortNumber, int pPaymentDeviceID)
        {
            // Counts devices on the same port other than the given one: device 5 on port 3 counts
            // 0 until another device also uses port 3. A new device can pass -1, the ID initNew
            // gives it.
            return Utils.CountRows("PaymentDevices", "WHERE PortNumber = " + pPortNumber.ToString()+ " AND PaymentDeviceID <> " + pPaymentDeviceID.ToString());
        }

        #endregion

        #region submethods

        /// <summary>
        /// <b>doSave</b> inserts a new device or updates an existing one
        /// </summary>
        /// <returns></returns>
        private bool doSave()
        {
            bool success = false;
            try
            {
                string sql = string.Empty;
                // An ID of zero or less means insert; a new ID is taken from the PaymentDevices
                // sequence and kept on the object before the statement runs.
                if (mPaymentDeviceID <= 0)
                {
                    mPaymentDeviceID = SdlSequence.GetNextValue("PaymentDevices");
                    sql = "INSERT INTO PaymentDevices ("
                         + "PaymentDeviceID,ModelID,Name,PortNumber"
                         + ") VALUES (@PaymentDeviceID,@ModelID,@Name,@PortNumber)";
                }
                else
                {
                    sql = "UPDATE PaymentDevices SET "
                        + "ModelID=@ModelID,Name=@Name,PortNumber=@PortNumber"
                        + " WHERE PaymentDeviceID=@PaymentDeviceID";
                }

                using (IDatabase dbh = DatabaseHandler.GetDatabaseHandler(""))
                {
                    dbh.CreateCommand(sql);
                    // The same four parameters serve both statements; the update uses
                    // PaymentDeviceID only in its WHERE clause.
                    dbh.AddParameter("@PaymentDeviceID", System.Data.DbType.Int32, Utils.SQLSetIdParm(mPaymentDeviceID), ParameterDirection.Input);
                    dbh.AddParameter("@ModelID", System.Data.DbType.Int32, Utils.SQLSetIdParm(mModelID), ParameterDirection.Input);
                    dbh.AddParameter("@Name", System.Data.DbType.String, Utils.SQLStringPar(mName,false), ParameterDirection.Input);
                    dbh.AddParameter("@PortNumber", System.Data.DbType.Int32, Utils.SQLSetIdParm(mPortNumber), ParameterDirection.Input);
                    success = dbh.ExecuteNonQuery() > 0;
                }

                // The cache reload runs after any completed statement, even one that changed no
                // row; an exception skips it.
                SdlCache.PaymentDevices = LoadAll();
            }
            catch (Exception exc1)
            {
                Utils.WriteLog(exc1, Utils.LogType.ReportAndExitOnFatalError);
            }

            return success;
        }

        #endregion
    }
}
