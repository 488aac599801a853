/*
 * Builds and packages the accounting export folder. GetExportPath settles the venue's export path
 * and makes sure a subfolder named Export exists under it. GetExportAsZipFileBytes zips that
 * folder and returns the archive bytes. Each call to GetExportPath may rewrite the venue's stored
 * ExportPath through UpdateExportPath, and it creates the folder if it is missing. Zipping uses up
 * the export: the temporary zip and every top-level file in the folder are deleted afterwards,
 * whether or not zipping worked.
 */
using System;
using System.IO.Compression;
using System.IO;
using SBase;

namespace BelraBex
{
    public class PastelSageFileHandler
    {
        private readonly string mAppendedFolderName = "Export";

        public PastelSageFileHandler()
        {
        }

        public string GetExportPath()
        {
            string result = AppDomain.CurrentDomain.BaseDirectory + "\\Accounting\\";
            // Forces a trailing backslash and stores it back on the venue, so "D:\Out" becomes
            // "D:\Out\".
            if (!GarletorCache.ActiveVenue.ExportPath.Trim().EndsWith(@"\")) GarletorCache.ActiveVenue.UpdateExportPath(GarletorCache.ActiveVenue.ExportPath.Trim() + @"\");

            // A bare "\" or the application's own folder is replaced by the Accounting folder
            // under the application base directory.
            if ((GarletorCache.ActiveVenue.ExportPath.Trim() == @"\") || (GarletorCache.ActiveVenue.ExportPath.Trim().TrimEnd('\\') == AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\')))
            {
                GarletorCache.ActiveVenue.UpdateExportPath(result);
            }
            // With "D:\Out\" this gives "D:\Out\Export\" once the backslash below is added.
            result = Path.Combine(GarletorCache.ActiveVenue.ExportPath, mAppendedFolderName);

            result = result + @"\";

            if (Directory.Exists(result) == false)
            {
                Directory.CreateDirectory(result);
            }

            return result;
        }

        public void DeleteExportFiles()
        {
            FileInfo[] xmlFiles = getExportFiles();
            if (xmlFiles == null)
            {
                return;
            }

            foreach (FileInfo f in xmlFiles)
            {
                f.Delete();
            }
        }

        public byte[] GetExportAsZipFileBytes(string pZipFileName)
        {
            if (string.IsNullOrEmpty(pZipFileName))
            {
                throw new Exception("Zip file name is required");
            }
            // EndsWith is case-sensitive here, so "export.ZIP" is rejected.
            if (!pZipFileName.EndsWith(".zip"))
            {
                throw new Exception("Zip file name must end with .zip");
            }

            byte[] bytes = null;
            string sourceDirectoryPath = GetExportPath();
            if (string.IsNullOrEmpty(sourceDirectoryPath))
            {
                return null;
            }
            // The zip is written to the parent of the Export folder, so it is not inside the
            // directory being zipped.
            string destinationDirectoryPath = Path.GetFullPath(Path.Combine(sourceDirectoryPath, ".."));
            string destinationZipPath = Path.Combine(destinationDirectoryPath, pZipFileName);

            try
            {
                if (!Directory.Exists(sourceDirectoryPath))
                {
                    return null;
                }

                // CreateFromDirectory throws if the destination already exists, so a leftover zip
                // is removed first.
                if (File.Exists(destinationZipPath))
                {
                    File.Delete(destinationZipPath);
                }

                ZipFile.CreateFromDirectory(sourceDirectoryPath, destinationZipPath);
                if (File.Exists(destinationZipPath))
                {
                    bytes = File.ReadAllBytes(destinationZipPath);
                }
                else
                {
                    throw new Exception("Zip file not created");
                }
            }
            catch (IOException ex)
            {
                // Only IOException is caught and turned into a null result. Other exceptions,
                // including the one thrown when no zip appears, propagate after the finally block.
                bytes = null;

                Utils.WriteLog("Paths: " + sourceDirectoryPath + " => " + destinationZipPath, Utils.LogType.Error);
                Utils.WriteLog(ex, Utils.LogType.Error);
            }
            finally
            {
                // Runs on every path, so the export files are gone after this call even when no
                // bytes are returned.
                if (File.Exists(destinationZipPath))
                {
                    File.Delete(destinationZipPath);
                }
                DeleteExportFiles();
            }

            return bytes;
        }

        private FileInfo[] getExportFiles()
        {
            string xmlFilePath = GetExportPath();
            if (string.IsNullOrEmpty(xmlFilePath))
            {
                return null;
            }

            DirectoryInfo di = new DirectoryInfo(xmlFilePath);
            // GetFiles returns only top-level files, so DeleteExportFiles leaves subfolders and
            // their contents in place.
            return di.GetFiles();
        }
    }
}
