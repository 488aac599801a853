/*
 * Stores document templates in SdCustomDocuments per venue or per channel, and emails one document
 * rendered as a PDF. Loading filters by channel when a channel ID is given and by venue otherwise.
 * Saving updates when DocumentId is positive and inserts otherwise, and deleting works by ID. Each
 * database method closes its connection on failure, logs the error and rethrows it wrapped.
 * EmailDocument creates a PDF file, has a Reporting Services report render the document for a
 * reservation, writes the output into that file, then reads it back and mails it as an attachment.
 */
using LanteLio.PMS2EMAIL;
using PMS2EMAIL = LanteLio.PMS2EMAIL;
using Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Web.Services.Protocols;
using System.IO;
using sharpPDF;
namespace LANREVO
{
        /// <summary>
        /// One row of SdCustomDocuments; the five boolean flags map to bit columns.
        /// </summary>
        [Serializable]
    public class CustomDocuments
    {

        public int VenueId { get; set; }
        public int ChannelId { get; set; }
        public int DocumentId { get; set; }
        public String Name { get; set; }
        public String Body { get; set; }
        public bool GuestTransactions { get; set; }
        public bool BookCompanyTransactions { get; set; }
        public bool PayCompanyTransactions { get; set; }
        public bool AllTransactions { get; set; }
        public bool GroupDetails { get; set; }

        /// <summary>
        /// A positive pChannelId takes precedence, and the venue ID is then ignored: (5, 12)
        /// selects ChannelId=12, while (5, 0) selects VenueId=5. Returns an empty list when no rows
        /// match.
        /// </summary>
        public static List<CustomDocuments> LoadCustomDocuments(int pVenueId, int pChannelId)
        {
            SqlDataReader dr;
            SqlConnection conn = SdlDB.newConnection();
            List<CustomDocuments> customDocumentsList = new List<CustomDocuments>();
            CustomDocuments customDocuments;
            String sql = "SELECT DocumentId,VenueId,ChannelId,Name,Body,GuestTransactions,BookCompanyTransactions,PayCompanyTransactions,AllTransactions,GroupDetails FROM SdCustomDocuments WITH (NOLOCK) WHERE ";
            if(pChannelId > 0)
                sql += "ChannelId=" + SdlDB.SQLSetIdParm(pChannelId)?.ToString(); 
            else
                sql += "VenueId=" + SdlDB.SQLSetIdParm(pVenueId)?.ToString(); 
            try
            {                
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Reader ordinals 0 to 9 follow the SELECT column order, so the two must
                    // change together. The flag columns are read with GetBoolean and no null
                    // check, so a NULL there throws into the catch below.
                    customDocuments = new CustomDocuments()
                    {
                        DocumentId = SdlDB.SQLGetId(dr, 0), VenueId = SdlDB.SQLGetId(dr, 1), ChannelId = SdlDB.SQLGetId(dr, 2),
                        Name = SdlDB.SQLGetString(dr, 3), Body = SdlDB.SQLGetString(dr, 4), GuestTransactions = dr.GetBoolean(5),
                        BookCompanyTransactions = dr.GetBoolean(6), PayCompanyTransactions = dr.GetBoolean(7),
                        AllTransactions = dr.GetBoolean(8), GroupDetails = dr.GetBoolean(9)
                    };
                    customDocumentsList.Add(customDocuments);
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                // The original error is kept as InnerException of the rethrown one.
                conn.Close();
                SdlDB.WriteLog(ex, pVenueId, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not load custom documents details...", ex);
            }
            return customDocumentsList; 
        }



        /// <summary>
        /// Returns true when at least one row was affected; failures are logged under the
        /// document's venue and rethrown.
        /// </summary>
        public static bool SaveCustomDocument(CustomDocuments doc)
        {
            SqlConnection conn = SdlDB.newConnection();
            bool result;
            string sql = "";

            if (doc.DocumentId > 0)
            {
                 sql += "UPDATE SdCustomDocuments SET Name=@Name,Body=@Body,GuestTransactions=@GuestTransactions,BookCompanyTransactions=@BookCompanyTransactions,PayCompanyTransactions=@PayCompanyTransactions,AllTransactions=@AllTransactions,GroupDetails=@GroupDetails WHERE DocumentId=" + SdlDB.SQLSetIdParm(doc.DocumentId)?.ToString();
            }
            else
            {
                // With no column list, the values bind to the table's columns in declared order,
                // so these nine parameters must follow that order.
                sql += "INSERT INTO SdCustomDocuments VALUES (@VenueId, @ChannelId, @Name, @Body, @GuestTransactions, @BookCompanyTransactions, @PayCompanyTransactions, @AllTransactions, @GroupDetails)";

            }
            try
            {
                conn.Open();
                SqlCommand command = new SqlCommand(sql, conn);
                // All nine parameters are added for both statements, but the UPDATE text does not
                // reference @VenueId or @ChannelId, so an update never moves a document to another
                // venue or channel.
                command.Parameters.Add("@VenueId", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(doc.VenueId);
                command.Parameters.Add("@ChannelId", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(doc.ChannelId);
                command.Parameters.Add("@Name", System.Data.SqlDbType.NChar).Value = SdlDB.setStringPar(doc.Name, false);
                command.Parameters.Add("@Body", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(doc.Body, false);
                command.Parameters.Add("@GuestTransactions", System.Data.SqlDbType.Bit).Value = doc.GuestTransactions;
                command.Parameters.Add("@BookCompanyTransactions", System.Data.SqlDbType.Bit).Value = doc.BookCompanyTransactions;
                command.Parameters.Add("@PayCompanyTransactions", System.Data.SqlDbType.Bit).Value = doc.PayCompanyTransactions;
                command.Parameters.Add("@AllTransactions", System.Data.SqlDbType.Bit).Value = doc.AllTransactions;
                command.Parameters.Add("@GroupDetails", System.Data.SqlDbType.Bit).Value = doc.GroupDetails;
                result = command.ExecuteNonQuery() > 0;
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, doc.VenueId, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not save custom document...", ex);
            }
            return result;
        }

        /// <summary>
        /// Returns false when no row has that ID; errors are logged with venue -1 and rethrown.
        /// </summary>
        public static bool DeleteCustomDocument(int pDocumentId)
        {
            SqlConnection conn = SdlDB.newConnection();
            bool result = false;
            string sql = "DELETE FROM SdCustomDocuments WHERE DocumentId=" + SdlDB.SQLSetIdParm(pDocumentId)?.ToString();
            try
            {
                conn.Open();
                result =  new SqlCommand(sql, conn).ExecuteNonQuery() > 0;
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not delete custom document...", ex);
            }
            return result;
        }


        /// <summary>
        /// Returns the mail service's success flag, or false if building or sending the mail
        /// throws. Failures in PDF creation, report loading, rendering or file writing are not
        /// caught here and reach the caller.
        /// </summary>
        public static bool EmailDocument(string pVenueName,string pFrom, string pTo,string pRowReservationId,string pDocId,string pDocName,string pUserName,bool pIsDevelopment,string pEmailBody, bool pIsDebug)
        {
            //Create the report as a PDF
            string fileName = pVenueName + "_" + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + "_" + DateTime.Now.Millisecond + ".pdf";
            // The file name joins the venue name and the current time down to milliseconds with
            // underscores, without zero padding. For the folder, pIsDevelopment wins over
            // pIsDebug: true/any gives the DEV folder, false/true the DEBUG folder, false/false
            // the base folder.
            string filePath = @"C:\LordaliaServices\LITE2WEBNEW" + (pIsDevelopment ? "DEV" : pIsDebug ? "DEBUG" : "") + @"\Email Documents\" + fileName;
            // An empty one-page PDF is created at the target path before the report is rendered
            // into the same file.
            pdfDocument tempDocument = new pdfDocument("Lordalia", "Lordalia");
            tempDocument.addPage();
            tempDocument.createPDF(filePath);

            ReportExecutionService rs = new ReportExecutionService();
            string format = "PDF";
            // Picks the report folder with the same development-over-debug precedence as the file
            // path.
            string reportPath = "/CustomDocument" + (pIsDevelopment ? "Dev"  : pIsDebug ? "Debug" : "") +  @"/CustomDocument";

            string mimeType;
            // The report takes three parameters: rid (reservation), did (document) and un (user
            // name), all passed as strings.
            ParameterValue[] rptParameter = new ParameterValue[3];
            rptParameter[0] = new ParameterValue { Name = "rid", Value = pRowReservationId };
            rptParameter[1] = new ParameterValue { Name = "did", Value = pDocId };
            rptParameter[2] = new ParameterValue { Name = "un", Value = pUserName };

            // The report server is called under the process's default Windows credentials.
            rs.Credentials = System.Net.CredentialCache.DefaultCredentials;
            rs.Url = "http://reports.example//ReportServer_LORDALIA/ReportExecution2005.asmx";
            string historyID = null;
            string deviceInfo = string.Empty;
            string extension = string.Empty;
            string fileNameOut = string.Empty;

            // LoadReport starts the execution that SetExecutionParameters and Render then act on,
            // so it must come first.
            rs.LoadReport(reportPath, historyID);

            rs.SetExecutionParameters(rptParameter, "en-us");
            Warning[] warnings;
            string[] streamIDs;

            // Rendering
            byte[] reportBytes = rs.Render(format, deviceInfo, out extension, out mimeType, out fileNameOut, out warnings, out streamIDs);

            // The rendered bytes are written to the file and the stream is closed before the file
            // is read back for the attachment.
            FileStream stream = File.OpenWrite(filePath);
            stream.Write(reportBytes, 0, reportBytes.Length);
            stream.Close();

            //Send the pdf to the customer (file path)
            try
            {
                PMS2EMAIL.MailAttributes mailAttrib = new MailAttributes();
                mailAttrib.Subject = pDocName;
                mailAttrib.Body = pEmailBody;
                mailAttrib.IsBodyHtml = true;
                mailAttrib.ToAddresses.Add(new PMS2EMAIL.Address() { EmailAddress = pTo });
                // The sender is copied on the message, and the venue name is shown as the sender's
                // name.
                mailAttrib.CcAddresses.Add(new PMS2EMAIL.Address() { EmailAddress = pFrom });
                mailAttrib.Sender = new PMS2EMAIL.Address() { Name = pVenueName, EmailAddress = pFrom };
                // filePath is built from a fixed folder prefix, so it is never empty here and the
                // attachment is always added.
                if (!string.IsNullOrEmpty(filePath))
                {
                    string filename = Path.GetFileName(filePath);
                    Byte[] data = SdlDB.GetDocumentBytes(filePath);
                    PMS2EMAIL.Attachment emailattachment = new PMS2EMAIL.Attachment() { Filename = filename, Data = data };
                    mailAttrib.Attachments.Add(emailattachment);
                }
                PMS2EMAIL.SendResponse resp = SdlDB.PMS2EMAIL.SendEmail(mailAttrib);


                return resp.Success;
            }
            catch(Exception)
            { 
                return false;
            }
        }

    }
}
