/*
 * Maps rows of the SdlProductVolumes table to ProductVolume objects and writes them back. LoadAll
 * opens a handler from DatabaseHandler.GetDatabaseHandler, reads every row, and wraps any failure
 * in a single exception. Save chooses INSERT or UPDATE from the ID, runs the statement, then
 * refreshes GarletorCache.ProductVolumes with a fresh LoadAll.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using DatabaseHandlers;
using System.Data.Common;
namespace BelraBex
{
    public class ProductVolume
    {
        private int mVolumeID;
        private string mName;
        private bool mIsActive;
        private int mAmountInML;

        public int VolumeID
        {
            get { return mVolumeID; }
            set { mVolumeID = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        public bool IsActive
        {
            get { return mIsActive; }
            set { mIsActive = value; }
        }

        public int AmountInML
        {
            get { return mAmountInML; }
            set { mAmountInML = value; }
        }

        public static List<ProductVolume> LoadAll()
        {
            List<ProductVolume> lstProductVolumes = new List<ProductVolume>();

            try
            {
                // Rows with a non-negative AmountInML come first and negative ones last, each
                // group ascending, so amounts 500, -1 and 250 come back as 250, 500, -1.
                string strSQL = "SELECT VolumeID,Name,IsActive,AmountInML FROM SdlProductVolumes ORDER BY CASE WHEN AmountInML >= 0 THEN 1 ELSE 2 END,AmountInML";

                using (var db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    using (DbDataReader rdr = db.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            ProductVolume oPV = new ProductVolume();
                            // Ordinals 0 to 3 follow the SELECT column order, so a reordered query
                            // needs these indexes changed too.
                            oPV.mVolumeID = db.SQLGetId(rdr, 0);
                            oPV.mName = db.SQLGetString(rdr, 1);
                            oPV.mIsActive = rdr.GetBoolean(2);
                            // A NULL amount makes Convert.ToInt32 throw, and the catch below wraps
                            // that like any other read error.
                            oPV.mAmountInML = Convert.ToInt32(rdr[3]);
                            lstProductVolumes.Add(oPV);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not load Product Volumes!", e);
            }

            return lstProductVolumes;
        }

        public bool Save()
        {
            bool bRes = false;
            string strSQL;

            // An ID of zero or less marks an unsaved object; the new ID from SdlSequence is stored
            // in the field before the INSERT runs, so the caller can read it afterwards.
            if (mVolumeID <= 0)
            {
                mVolumeID = SdlSequence.GetNextValue("SdlProductVolumes");
                strSQL = "INSERT INTO SdlProductVolumes "
                        + "( "
                        + "VolumeID,Name,AmountInML,IsActive"
                        + ") VALUES ("
                        + Utils.SQLSetIdParm(mVolumeID) + ","
                        + Utils.SQLString(mName) + ","
                        + mAmountInML.ToString() + ","
                        + DatabaseHandler.SQLBoolean(mIsActive)
                        + ")";
            }
            else
            {
                strSQL = "UPDATE SdlProductVolumes SET "
                        + "Name=" + Utils.SQLString(mName) + ","
                        + "AmountInML=" + mAmountInML.ToString() + ","
                        + "IsActive=" + DatabaseHandler.SQLBoolean(mIsActive)
                        + " WHERE VolumeID=" + mVolumeID.ToString();
            }
            try
            {
                using (var db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    // True only when at least one row changed, so an UPDATE whose VolumeID matches
                    // no row returns false without throwing.
                    bRes = db.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error saving VolumeID " + mVolumeID.ToString(), e);
            }

            // Update the cache for product volumes
            GarletorCache.ProductVolumes = ProductVolume.LoadAll();
            // The cache reload just above runs only if the write did not throw; if that reload
            // fails, its exception escapes even though the row is already written.
            return bRes;
        }
    }
}
