/*
 * Does for SdlProductWeights what ProductVolume does for volumes, with AmountInMG in place of
 * AmountInML. LoadAll fills a list from every row. Save writes one object with INSERT or UPDATE
 * and then reloads GarletorCache.ProductWeights, so the cache keeps the same ordering as LoadAll.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using DatabaseHandlers;
using System.Data.Common;
namespace BelraBex
{
    public class ProductWeight
    {
        private int mWeightID;
        private string mName;
        private bool mIsActive;
        private int mAmountInMG;

        public int WeightID
        {
            get { return mWeightID; }
            set { mWeightID = value; }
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

        public int AmountInMG
        {
            get { return mAmountInMG; }
            set { mAmountInMG = value; }
        }

        public static List<ProductWeight> LoadAll()
        {
            List<ProductWeight> lstProductWeights = new List<ProductWeight>();

            try
            {
                // The CASE puts non-negative AmountInMG values before negative ones, sorting
                // within each group; 1000, -5, 200 load as 200, 1000, -5.
                string strSQL = "SELECT WeightID,Name,IsActive,AmountInMG FROM SdlProductWeights ORDER BY CASE WHEN AmountInMG >= 0 THEN 1 ELSE 2 END,AmountInMG";

                using (var db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    using (DbDataReader rdr = db.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            ProductWeight oPW = new ProductWeight();
                            // The reader indexes must match the SELECT column order.
                            oPW.mWeightID = db.SQLGetId(rdr, 0);
                            oPW.mName = db.SQLGetString(rdr, 1);
                            // GetBoolean expects a non-NULL bit value in IsActive; anything else
                            // throws and is wrapped below.
                            oPW.mIsActive = rdr.GetBoolean(2);
                            oPW.mAmountInMG = Convert.ToInt32(rdr[3]);
                            lstProductWeights.Add(oPW);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The original exception is kept as InnerException.
                throw new Exception("Could not load Product Weights!", e);
            }

            return lstProductWeights;
        }

        public bool Save()
        {
            bool bRes = false;
            string strSQL;

            // Any WeightID of zero or less triggers an insert with a fresh sequence value,
            // assigned to the field before the statement is built.
            if (mWeightID <= 0)
            {
                mWeightID = SdlSequence.GetNextValue("SdlProductWeights");
                // The VALUES order follows this column list, which differs from the SELECT order
                // in LoadAll.
                strSQL = "INSERT INTO SdlProductWeights "
                        + "( "
                        + "WeightID,Name,AmountInMG,IsActive"
                        + ") VALUES ("
                        + Utils.SQLSetIdParm(mWeightID) + ","
                        + Utils.SQLString(mName) + ","
                        + mAmountInMG.ToString() + ","
                        + DatabaseHandler.SQLBoolean(mIsActive)
                        + ")";
            }
            else
            {
                strSQL = "UPDATE SdlProductWeights SET "
                        + "Name=" + Utils.SQLString(mName) + ","
                        + "AmountInMG=" + mAmountInMG.ToString() + ","
                        + "IsActive=" + DatabaseHandler.SQLBoolean(mIsActive)
                        + " WHERE WeightID=" + mWeightID.ToString();
            }
            try
            {
                using (var db = DatabaseHandler.GetDatabaseHandler())
                {
                    db.CreateCommand(strSQL);
                    // A zero row count, as for an UPDATE of a missing WeightID, yields false
                    // rather than an exception.
                    bRes = db.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Error saving WeightID " + mWeightID.ToString(), e);
            }

            // Update the cache for product weights
            GarletorCache.ProductWeights = ProductWeight.LoadAll();
            // The cache has been replaced by a full reload at this point, which also picks up rows
            // changed elsewhere since the last load.
            return bRes;
        }
    }
}
