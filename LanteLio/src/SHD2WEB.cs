/*
 * Exposes help desk operations as SOAP web methods, each a thin wrapper that hands its arguments
 * to another LanteLio class and returns that class's answer. Methods marked with SoapHeader call
 * checkHeader first, so a refused call stops before any database work. Object arguments and
 * results travel as byte arrays: FromBytes turns an incoming buffer back into a list or object
 * that the method casts to the expected type, and report runs a query and packs its rows with
 * ToBytes. The licence region returns false, null or an empty string after the credential check
 * and does no work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace LanteLio
{
    /// <summary>
    /// The help desk's web service (SHD2Web/SHD2Web.asmx) that the PMS server and desk call through their SHD2WEB
    /// proxies: each operation is done by the LanteLio class it names, over the help desk's database. Byte buffers
    /// are BinaryFormatter streams of LanteLio types, as the proxies' callers write and read them. The operations
    /// that hand out or change licence data (the serial, its products and device counts, a client's serial inputs)
    /// are a licence server's and refuse, as its stand-in: no serial is made here.
    /// </summary>
    [WebService(Namespace = "http://internal.lordalia.co.za/")]
    [WebServiceBinding(Name = "SHD2WEBSoap", Namespace = "http://internal.lordalia.co.za/")]
    public class SHD2WEB : WebService
    {
        /// <summary>
        /// The credentials the calls carry in their SOAP header (the PMS sends UserID 1234 and the password "1234"
        /// in base 64).
        /// </summary>
        public class AuthenticationHeader : SoapHeader
        {
            /// <summary>
            /// Filled in by the SOAP runtime from the request's header element; both stay at their
            /// defaults when the caller sends no header.
            /// </summary>
            public int UserID;
            public string Password;
        }

        /// <summary>
        /// The SOAP runtime assigns this field per request for each method whose SoapHeader
        /// attribute names it, so the attribute's string must match this field name exactly.
        /// </summary>
        public AuthenticationHeader AuthenticationHeaderValue;

        /// <summary>
        /// Refuses a call without the PMS's credentials: the same for every vendor service the PMS calls (LANREVO's too).
        /// </summary>
        public static void CheckCredentials(int? pUserID, string pPassword)
        {
            // With no header, pUserID arrives as null, which never equals the fixed ID, so the
            // call is refused. The password is compared with the Base64 text of a fixed string's
            // UTF-8 bytes, so a caller must send the encoded form and not the plain one.
            if (pUserID != 1234 || pPassword != Convert.ToBase64String(Encoding.UTF8.GetBytes("1234")))
            {
                // ClientFaultCode tells the caller the fault lies in its request and not in the
                // server.
                throw new SoapException("Not authorised", SoapException.ClientFaultCode);
            }
        }

        private void checkHeader()
        {
            // The null-conditional reads turn a missing header into two nulls instead of a
            // NullReferenceException, so CheckCredentials reports it as an ordinary refusal.
            CheckCredentials(AuthenticationHeaderValue?.UserID, AuthenticationHeaderValue?.Password);
        }

        /// <summary>A BinaryFormatter stream of an object, as the services hand their buffers over.</summary>
        public static byte[] ToBytes(object pObject)
        {
            // ToArray copies the stream's contents, so the returned array stays usable after the
            // using block disposes the stream.
            using (MemoryStream lStream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(lStream, pObject);
                return lStream.ToArray();
            }
        }

        /// <summary>
        /// The caller casts the result. A buffer holding another type throws InvalidCastException
        /// at that cast, and a null buffer throws from the MemoryStream constructor; either one
        /// escapes the web method as a SOAP fault.
        /// </summary>
        public static object FromBytes(byte[] pBuffer)
        {
            using (MemoryStream lStream = new MemoryStream(pBuffer))
            {
                // The binder decides which type each type name in the stream resolves to before
                // any object is built.
                return new BinaryFormatter { Binder = new ServiceBufferBinder() }.Deserialize(lStream);
            }
        }

        /// <summary>
        /// A report's rows in pDetails and true; false and none when the report could not be made.
        /// </summary>
        private static bool report(Func<object> pReport, out byte[] pDetails)
        {
            // pReport runs inside the try block, so a failing query and a failing serialization
            // both end up in the same false answer.
            try
            {
                pDetails = ToBytes(pReport());
                return true;
            }
            catch (Exception)
            {
                // An out parameter must be assigned on every path, and null tells the caller there
                // are no rows to read.
                pDetails = null;
                return false;
            }
        }

        #region Users

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public void SendHTMLEmail(string pEmailBody, string pSubject, string[] pTo, string[] pCC, string[] pBCC)
        {
            checkHeader();
            PMS2EMAIL.MailAttributes lMail = new PMS2EMAIL.MailAttributes();
            // A null address array is treated as empty, so that list gets no entries instead of
            // throwing.
            foreach (string lTo in pTo ?? new string[0]) lMail.ToAddresses.Add(new PMS2EMAIL.Address { EmailAddress = lTo });
            foreach (string lCC in pCC ?? new string[0]) lMail.CcAddresses.Add(new PMS2EMAIL.Address { EmailAddress = lCC });
            foreach (string lBCC in pBCC ?? new string[0]) lMail.BccAddresses.Add(new PMS2EMAIL.Address { EmailAddress = lBCC });
            lMail.Subject = pSubject;
            lMail.Body = pEmailBody;
            lMail.IsBodyHtml = true;
            // The send goes through the PMS2EMAIL proxy held by DBCommands, whose address comes
            // from the application settings.
            DBCommands.PMS2EMAIL.SendEmail(lMail);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool IsAdministrator(int pUserID)
        {
            checkHeader();
            // The Users instance is created before the lookup and not kept; only its construction
            // runs.
            new Users();
            return LanteLio.User.isAdministrator(pUserID);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool IsAgent(int pUserID)
        {
            checkHeader();
            new Users();
            return LanteLio.User.isAgent(pUserID);
        }

        [WebMethod]
        public bool LoadUserStatuses()
        {
            return Users.loadStatuses();
        }

        #endregion

        #region Reports

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool TicketsReport(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, DateTime pDateAmended, bool pHasDateAmended, DateTime pDateCreatedStart, DateTime pDateCreatedEnd, bool pHasDateCreated, string[] pHandledProducts, out byte[] pTicketsDetails)
        {
            checkHeader();
            new Users();
            // A null product array is passed on as null, not as an empty list, so
            // Reports.TicketsReport can tell the two cases apart.
            return report(() => Reports.TicketsReport(pClientID, pActiveUserID, pResponsibleUserID, pCreatedUserID, pTicketPriorityID, pTicketStatusID, pContactMethodID, pDateAmended, pHasDateAmended,
                pDateCreatedStart, pDateCreatedEnd, pHasDateCreated, pHandledProducts == null ? null : new List<string>(pHandledProducts)), out pTicketsDetails);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SRSReport(DateTime pStart, out byte[] pSRSDetails)
        {
            checkHeader();
            return report(() => Reports.SRSReport(pStart), out pSRSDetails);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool InvoiceReport(int pReportType, int pClientID, string filter, out byte[] pInvoiceDetails)
        {
            checkHeader();
            new Users();
            return report(() => Reports.InvoiceReport(pReportType, pClientID, filter), out pInvoiceDetails);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool AccountReport(int pAreaID, DateTime effiveDate, string filter, out byte[] pAccountsDetails)
        {
            checkHeader();
            return report(() => Reports.AccountReport(pAreaID, effiveDate, filter), out pAccountsDetails);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool ProductsSalesReport(int pAreaID, DateTime startDate, DateTime endDate, string filter, out byte[] pAccountsDetails)
        {
            checkHeader();
            return report(() => Reports.ProductSalesReport(pAreaID, startDate, endDate, filter), out pAccountsDetails);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool ClientByDateReport(bool pIsSummary, DateTime pDate, out byte[] reportInfo)
        {
            checkHeader();
            return report(() => Reports.ClientByDateReport(pIsSummary, pDate), out reportInfo);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool AnnualIncreaseReport(int pAreaID, out byte[] reportInfo)
        {
            checkHeader();
            return report(() => Reports.AnnualIncreaseReport(pAreaID), out reportInfo);
        }

        #endregion

        #region Clients

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public string GetClientsWCFConnectionString(int pVenueID)
        {
            checkHeader();
            return Client.GetWCFURL(pVenueID);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetClientBackupsFileNames(int pVenueID, out byte[] pBackupsFileNamesList)
        {
            checkHeader();
            // The file names are serialized as a single object, and a failure of the lookup shows
            // up only as false with a null buffer.
            return report(() => Client.GetClientBackupFileNames(pVenueID), out pBackupsFileNamesList);
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetClientBackupsFileDetails(int pVenueID, out byte[] pBackupDetailsList)
        {
            checkHeader();
            return report(() => Client.GetClientBackupDetails(pVenueID), out pBackupDetailsList);
        }

        /// <summary>
        /// The venue's rooms, program version, web site and interfaces written to its client (Client.updateFromPMS).
        /// The serial step of Client.saveFromPMS that follows (the SMS module's licence and the serial) is a licence
        /// server's and refuses: the answer is false.
        /// </summary>
        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateClientFromPMS(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface)
        {
            checkHeader();
            // The update runs, and its outcome is not read.
            Client.updateFromPMS(VenueID, Rooms, VersionMajor, VersionMinor, VersionBuild, VersionRevision, Website, AllowSMSService, ActivateSurveyInterface, ActivateMajesticInterface, -1);
            // The answer is false on every path, even when the update above succeeded.
            return false;
        }

        #endregion

        #region Product leads, products, prospects and remarks

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveNewProductLead(int pVenueID, byte[] pProductCode)
        {
            checkHeader();
            // The two-argument overload passes an empty email body. pVenueID is only checked to be
            // positive, and each row is inserted under its own ClientID.
            return ProductLeads.SaveNewProducts(pVenueID, (List<ProductLead>)FromBytes(pProductCode));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateProductLeads(int pVenueID, byte[] pProductCode)
        {
            checkHeader();
            // The answer is the outcome of the last product in the list; a list whose last row
            // matched nothing gives false even when earlier rows were updated.
            return ProductLeads.UpdateProducts(pVenueID, (List<ProductLead>)FromBytes(pProductCode));
        }

        [WebMethod]
        public bool DeleteProductLeads(int VenueID, byte[] pProductCode)
        {
            // Rows are deleted by each lead's own ClientID and ProductCode, and VenueID only has
            // to be positive.
            return ProductLeads.DeleteProducts(VenueID, (List<ProductLead>)FromBytes(pProductCode));
        }

        [WebMethod]
        public bool DeleteProspectProducts(int ProspectID, byte[] pProductCode)
        {
            return ProspectProducts.DeleteProducts(ProspectID, (List<ProspectProduct>)FromBytes(pProductCode));
        }

        [WebMethod]
        public bool DeleteSHDProducts(byte[] pProductsList)
        {
            return Product.DeleteProducts((List<Product>)FromBytes(pProductsList));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveCreatedProduct(byte[] pProductCode)
        {
            checkHeader();
            return Product.SaveProductNew((List<Product>)FromBytes(pProductCode));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateSHDProducts(byte[] pProductsList)
        {
            checkHeader();
            return Product.UpdateProducts((List<Product>)FromBytes(pProductsList));
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveProspect(byte[] pProspect)
        {
            checkHeader();
            // The deserialized prospect saves itself, and its save result is returned unchanged.
            return ((Prospect)FromBytes(pProspect)).save();
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveRemark(byte[] pRemarks)
        {
            checkHeader();
            return ((Remarks)FromBytes(pRemarks)).Save();
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveProspectRemarks(byte[] pRemarks)
        {
            checkHeader();
            return ((ProspectRemarks)FromBytes(pRemarks)).Save();
        }

        #endregion

        #region Licence data: a licence server's, refused

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool GetClientsActiveSHDProducts(int pVenueID, out byte[] pProductsList)
        {
            checkHeader();
            // The out buffer is set to null so that callers never read stale data alongside the
            // false answer.
            pProductsList = null;
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public SdlSerialProductsDTO GetProductsForSerial(int VenueID)
        {
            checkHeader();
            // Callers get null instead of a DTO and must handle that.
            return null;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public string UpdateClientFromPMS1(int VenueID, int Rooms, int VersionMajor, int VersionMinor, int VersionBuild, int VersionRevision, string Website, bool AllowSMSService, bool ActivateSurveyInterface, bool ActivateMajesticInterface, int pConfRooms, byte[] pProductsList)
        {
            checkHeader();
            // An empty string is returned rather than null.
            return "";
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateProducts(int ClientID, byte[] pProductCode)
        {
            checkHeader();
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool UpdateAllowedDevices(int ClientID, byte[] pProductCode)
        {
            checkHeader();
            return false;
        }

        [WebMethod]
        public bool DeleteProducts(int ClientID, byte[] pProductCode)
        {
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool SaveClient(byte[] pClient)
        {
            checkHeader();
            return false;
        }

        [WebMethod, SoapHeader("AuthenticationHeaderValue")]
        public bool ConvertProspect(int pProspectID, byte[] pClient)
        {
            checkHeader();
            return false;
        }

        #endregion
    }
}
