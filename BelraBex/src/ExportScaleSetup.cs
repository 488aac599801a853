/*
 * Saves scale settings from a list of setup rows onto cached products and, when asked, writes them
 * as rows of a scale CSV file. Export clears every file in the export folder and opens
 * ScaleSetup.csv there. For each row it then finds the product in GarletorCache.Products, updates
 * and saves it, puts it back into the cache and optionally appends a CSV line. DownloadCSVFile
 * reads that file back through the same ScaleSetupExport and then clears the folder again, so it
 * has to follow Export and only the first download gets the bytes. SaveScaleSetup runs the same
 * product update without any file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelraBex
{
    /// <summary>
    /// One instance serves one export and its download, sharing the writer and the file handler
    /// between Export and DownloadCSVFile.
    /// </summary>
    public class ExportScaleSetup
    {
        /// <summary>
        /// Writer for ScaleSetup.csv; each Export call opens it, and the writer is closed on every
        /// path the try block ends by, including after a failed save stops the loop.
        /// </summary>
        private StreamWriter mScaleSR;
        private ScaleSetupExport mExportCSVFileHandler = new ScaleSetupExport();


        /// <summary>
        /// Construction runs the whole export at once, so a new instance has already saved the
        /// products and, when pGenerateCSV is set, written the file.
        /// </summary>
        public ExportScaleSetup(int pEANCode, bool pGenerateCSV, List<Structs.ScaleSetupListItem> pScaleSetupList)
        {
            Export(pEANCode, pGenerateCSV, pScaleSetupList);
        }


        /// <summary>
        /// pEANCode becomes the leading digits of each EAN column value; with pGenerateCSV false,
        /// products are still updated and saved but the file stays empty. Any failure inside the
        /// try is rethrown wrapped as "Error saving Scale setup".
        /// </summary>
        public void Export(int pEANCode, bool pGenerateCSV, List<Structs.ScaleSetupListItem> pScaleSetupList)
        {
            string lvRecord = string.Empty;
            string vExportFolder = mExportCSVFileHandler.GetExportPath();
            if (!Directory.Exists(vExportFolder))
            {
                Directory.CreateDirectory(vExportFolder);
            }
            // Removes every top-level file in the export folder before the writer opens, so
            // opening in append mode still starts an empty ScaleSetup.csv.
            mExportCSVFileHandler.DeleteExportFiles();
            mScaleSR = new StreamWriter(vExportFolder + "ScaleSetup.csv", true);

            try
            {
                if (pScaleSetupList != null && pScaleSetupList.Count > 0)
                {
                    if (pGenerateCSV)
                    {
                        // Header with 18 columns; each data row written below also has exactly 18
                        // fields.
                        lvRecord = "Ind,PLU #,Department,Bar Format,EAN #,Price,Shelf Life,Best By,Wt/Qty,CDV,Font Line 1,Description Line 1,Font Line 2,Description Line 2,Font Line 3,Description Line 3,Font Line 4,Description Line 4";
                        if (!Directory.Exists(vExportFolder))
                        {
                            Directory.CreateDirectory(vExportFolder);
                        }
                        mScaleSR.WriteLine(lvRecord);
                    }

                    foreach (var vRecord in pScaleSetupList)
                    {
                        // The row's ProductCode is matched against ScaleProductID, not ProductID,
                        // and the object returned is the one held in the cache.
                        SdhProduct vProduct = getProductFromCache(Convert.ToInt32(vRecord.ProductCode));

                        vProduct.Description = vRecord.Description;
                        vProduct.ScaleProductPrice = vRecord.Price;
                        vProduct.ScaleFont1 = vRecord.FontSizeLine1 > 0 ? vRecord.FontSizeLine1 : 7;
                        vProduct.ScaleFont2 = vRecord.FontSizeLine2 > 0 ? vRecord.FontSizeLine2 : 3;
                        // A failed save stops the loop without an exception: rows already handled
                        // stay saved and written, later rows are skipped, and the writer is still
                        // closed below.
                        if (!vProduct.Save())
                        {
                            break;
                        }

                        bool vExistInCache = false;
                        // The saved product replaces the cache entry with the same ProductID, or
                        // is appended when none matches.
                        for (int i = 0; i < GarletorCache.Products.Count; i++)
                        {
                            if (GarletorCache.Products[i].ProductID == vProduct.ProductID)
                            {
                                GarletorCache.Products[i] = vProduct;
                                vExistInCache = true;
                                break;
                            }
                        }

                        if (!vExistInCache)
                        {
                            GarletorCache.Products.Add(vProduct);
                        }

                        if (pGenerateCSV)
                        {
                            lvRecord = "0";
                            lvRecord += "," + vProduct.ScaleProductID.ToString();
                            lvRecord += ",all";
                            lvRecord += ",F1F2 CCCC XXXXXX CD";
                            lvRecord += ("," + pEANCode.ToString() + vProduct.ScaleProductID.ToString() + "");
                            lvRecord += ("," + vProduct.ScaleProductPrice.ToString("0.00") + "");
                            lvRecord += ",0";
                            lvRecord += ",0";
                            lvRecord += ("," + (vProduct.MeasurementTypeID == 2 ? 0 : 1).ToString() + "");
                            lvRecord += ",0";
                            lvRecord += ("," + vProduct.ScaleFont1.ToString());
                            // A description holding a comma, a quote or a line break is written
                            // quoted, with its quotes doubled, so it stays in its own column.
                            lvRecord += ("," + (vProduct.Description != null && vProduct.Description.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + vProduct.Description.Replace("\"", "\"\"") + "\"" : vProduct.Description) + "");
                            lvRecord += ("," + vProduct.ScaleFont2.ToString());
                            lvRecord += ",";
                            lvRecord += ",0";
                            lvRecord += ",";
                            lvRecord += ",0";
                            lvRecord += ",";
                            mScaleSR.WriteLine(lvRecord);
                        }
                    }
                    mScaleSR.Close();
                }
                else
                {
                    mScaleSR.Close();
                }
            }
            catch (Exception vException)
            {
                mScaleSR.Close();
                throw new Exception("Error saving Scale setup", vException);
            }
        }

        /// <summary>
        /// Linear search of the cache for the first product whose ScaleProductID matches; returns
        /// null for IDs of zero or below, for a null cache list, or when nothing matches.
        /// </summary>
        public static SdhProduct getProductFromCache(int pScaleProductID)
        {
            if (pScaleProductID <= 0 || GarletorCache.Products == null)
                return null;

            foreach (var prod in GarletorCache.Products)
            {
                if (prod.ScaleProductID == pScaleProductID)
                    return prod;
            }

            return null;
        }

        /// <summary>
        /// Returns the bytes of ScaleSetup.csv and then deletes all files in the export folder, so
        /// a second call finds no file and gets null.
        /// </summary>
        public byte[] DownloadCSVFile()
        {
            return mExportCSVFileHandler.GetExportAsCSVFileBytes("ScaleSetup.csv");
        }



        /// <summary>
        /// save scale setups for operator mode
        /// </summary>
        public static bool SaveScaleSetup(int pEANCode, List<Structs.ScaleSetupListItem> pScaleSetupList)
        {
            try
            {
                // Each row gets the same update as in Export: look up by ScaleProductID, copy
                // description and price, default the fonts to 7 and 3, save, then refresh the
                // cache.
                if (pScaleSetupList != null && pScaleSetupList.Count > 0)
                {
                    foreach (var vRecord in pScaleSetupList)
                    {
                        SdhProduct vProduct = getProductFromCache(Convert.ToInt32(vRecord.ProductCode));

                        vProduct.Description = vRecord.Description;
                        vProduct.ScaleProductPrice = vRecord.Price;
                        vProduct.ScaleFont1 = vRecord.FontSizeLine1 > 0 ? vRecord.FontSizeLine1 : 7;
                        vProduct.ScaleFont2 = vRecord.FontSizeLine2 > 0 ? vRecord.FontSizeLine2 : 3;
                        // Returns false on the first failed save, while products saved earlier in
                        // the loop keep their changes.
                        if (!vProduct.Save())
                        {
                            return false;
                        }

                        bool vExistInCache = false;
                        for (int i = 0; i < GarletorCache.Products.Count; i++)
                        {
                            if (GarletorCache.Products[i].ProductID == vProduct.ProductID)
                            {
                                GarletorCache.Products[i] = vProduct;
                                vExistInCache = true;
                                break;
                            }
                        }

                        if (!vExistInCache)
                        {
                            GarletorCache.Products.Add(vProduct);
                        }
                    }
                }
                // A null or empty list counts as success.
                return true;
            }
            catch (Exception)
            {
                // Any exception is reported only as false; this includes a row with no matching
                // cached product, whose lookup returns null.
                return false;
            }
            
        }

    }
}
