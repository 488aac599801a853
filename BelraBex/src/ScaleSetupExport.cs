/*
 * Manages the folder that the scale setup CSV file is written to: it works out that folder, clears
 * it, and reads a finished file back as bytes. GetExportPath also keeps the active venue's
 * ExportPath setting normalised. Every other method calls it first, so any call may update that
 * setting. Reading a file clears the whole folder afterwards.
 */
using System;
using System.IO;
using SBase;

namespace BelraBex
{
    public class ScaleSetupExport
    {
        private readonly string mAppendedName = "Export";

        public ScaleSetupExport()
        {

        }

        public void ExportCSVFile()
        {

        }

        /// <summary>
        /// Always returns the StockControl\Reports\ folder under the application base directory,
        /// creating it if needed; the venue's ExportPath may be given a trailing backslash or reset
        /// along the way, but that setting is not what is returned.
        /// </summary>
        public string GetExportPath()
        {
            string vExportPath = AppDomain.CurrentDomain.BaseDirectory + "StockControl\\Reports\\";

            if (!GarletorCache.ActiveVenue.ExportPath.Trim().EndsWith(@"\"))
                GarletorCache.ActiveVenue.UpdateExportPath(GarletorCache.ActiveVenue.ExportPath.Trim() + @"\");

            if (GarletorCache.ActiveVenue.ExportPath.Trim() == "" || GarletorCache.ActiveVenue.ExportPath.Trim() == AppDomain.CurrentDomain.BaseDirectory + @"\")
                GarletorCache.ActiveVenue.UpdateExportPath(vExportPath);

            if (!Directory.Exists(vExportPath))
            {
                Directory.CreateDirectory(vExportPath);
            }
            return vExportPath;
        }

        /// <summary>
        /// Deletes every file directly in the export folder, whatever its name, and leaves
        /// subfolders alone.
        /// </summary>
        public void DeleteExportFiles()
        {
            FileInfo[] vFileInfos = getExportFiles();

            if (vFileInfos == null)
                return;

            foreach (FileInfo fi in vFileInfos)
            {
                fi.Delete();
            }
        }

        /// <summary>
        /// The name check is case-sensitive, so ScaleSetup.CSV is rejected with an exception.
        /// </summary>
        public byte[] GetExportAsCSVFileBytes(string pCSVFileName)
        {
            if (string.IsNullOrEmpty(pCSVFileName))
                throw new Exception("CSV file name is required");

            if (!pCSVFileName.EndsWith(".csv"))
                throw new Exception("CSV file name must end with .csv");

            byte[] vBytes = null;

            string vFile_Path = GetExportPath();

            if (string.IsNullOrEmpty(vFile_Path))
                return null;

            try
            {
                if (!Directory.Exists(vFile_Path))
                    return null;

                Directory.CreateDirectory(vFile_Path);

                // A missing file raises FileNotFoundException, which is an IOException, so it is
                // logged and null is returned; other exceptions pass to the caller.
                if (Directory.Exists(vFile_Path))
                    vBytes = File.ReadAllBytes(vFile_Path + pCSVFileName);
                else
                    throw new Exception("CSV file not created");
                
                    



            }
            catch (IOException vException)
            {
                //No action on failure
                vBytes = null;
                Utils.WriteLog(vException, Utils.LogType.Error);
            }
            finally
            {
                if (File.Exists(vFile_Path))
                    File.Delete(vFile_Path);
                // Runs after success and failure alike, so a file can be read only once.
                DeleteExportFiles();
            }

            return vBytes;
        }

        private FileInfo[] getExportFiles()
        {
            string lvFile_Path = GetExportPath();
            if (string.IsNullOrEmpty(lvFile_Path))
                return null;
            DirectoryInfo di = new DirectoryInfo(lvFile_Path );
            return di.GetFiles();
        }

    }
}
