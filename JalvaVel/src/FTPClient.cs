using System;
using System.IO;
using System.Net;
using BelraBex;

namespace JalvaVel
{
    /// <summary>
    /// Downloads a file from the vendor's FTP server as SdlDB.DownloadBackupFile does: backups from Client_Backups,
    /// the help documents from Documentation.
    /// </summary>
    public static class FTPClient
    {
        public static void DownloadFile(string pRemoteFile, string pLocalFile, Enums.FTPFileType pType)
        {
            string lFolder = pType == Enums.FTPFileType.Backup ? "Client_Backups/" : pType == Enums.FTPFileType.Documentation ? "Documentation/" : "";
            Directory.CreateDirectory(Path.GetDirectoryName(pLocalFile));
            using (WebClient lClient = new WebClient())
            {
                lClient.Credentials = new NetworkCredential("FTP_USER_PLACEHOLDER", "FTP_PASSWORD_PLACEHOLDER");
                lClient.DownloadFile(new Uri(string.Format("ftp://{0}:{1}/{2}", "files.vendor.example", 21, lFolder + pRemoteFile.Replace('\\', '/'))), pLocalFile);
            }
        }
    }
}
