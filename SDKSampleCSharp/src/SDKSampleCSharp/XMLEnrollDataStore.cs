/*
 * Stores the FPSDKDataSet as SDKFingerprintData.xml in an IntegratedBiometrics folder under common
 * application data. The static load and save methods share the path that DataSavePath builds.
 */
using System;
using System.IO; 
using System.Xml;
using System.Xml.Serialization;
using System.Data;
using System.Windows.Forms;

namespace SDKSampleCSharp
{
    class XMLEnrollDataStore
    {
        private const string DataSaveFilename = "SDKFingerprintData.xml";

        private static string DataSavePath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+"\\IntegratedBiometrics";
        }

        public static void LoadDataFromXMLFile(FPSDKDataSet ds)
        {
            String fn = DataSavePath()+"\\"+DataSaveFilename;
            // A missing file leaves ds unchanged.
            if (File.Exists(fn))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are rejected and no resolver is set, so the reader takes only the file's
                // own content.
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(fn, settings))
                {
                    ds.ReadXml(reader);
                }
            }
        }

        /// <summary>
        /// Creates the folder if needed and deletes any old file before writing. Errors are shown
        /// in a message box and are not passed to the caller.
        /// </summary>
        public static void SaveDatatoXMLfile(FPSDKDataSet ds)
        {
            try
            {
                String path = DataSavePath();
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);

                String filename = path+"\\"+DataSaveFilename;
                if (File.Exists(filename)) File.Delete(filename);
                
                // Serializes through the base DataSet type, not the derived one.
                XmlSerializer serializer = new XmlSerializer(typeof(DataSet));
                TextWriter writer = new StreamWriter(filename);
                serializer.Serialize(writer, ds);
                writer.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show("Error saving data: " + e.Message);
            }
        }
    }
}
