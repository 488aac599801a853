/*
 * Only the contract is declared here. A WebServiceHost maps each operation to an HTTP route from
 * its attributes: WebGet binds GET, and WebInvoke binds the method it names. The UriTemplate is
 * matched against the path after the base address. Query values are converted to the parameter's
 * type, and JSON bodies are deserialised into the parameter, before the implementing class runs.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using static BelraBex.Structs;

namespace PMSAPI
{
    /// <summary>
    /// The REST contract of the PMS API for POS and spa systems, served by a WebServiceHost (see Program).
    /// Replies are JSON; the text operations answer the socket protocol's strings ("&lt;GST&gt;...&lt;EOF&gt;") as JSON
    /// strings, and the batch operations take their text as a JSON string body. OPTIONS answers the CORS preflight.
    /// </summary>
    [ServiceContract]
    public interface IPMSAPI
    {
        /// <summary>
        /// The empty template catches a preflight sent to the base address itself. GetOptions1,
        /// with {e}, catches one sent to any single path segment, such as SaveBatch.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "")]
        void GetOptions();

        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "{e}")]
        void GetOptions1(string e);

        /// <summary>
        /// The host reads pDate from the query string and converts it to DateTime; a text it cannot
        /// parse fails the request before GetGuests runs.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetGuests?pDate={pDate}", ResponseFormat = WebMessageFormat.Json)]
        List<APIInfo> GetGuests(DateTime pDate);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SearchGuests", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        List<APIInfo> SearchGuests(APIInfo pInfo);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveGuests", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        bool SaveGuests(List<APIInfo> pInfoList);

        /// <summary>
        /// The reply is one JSON string that wraps the protocol text, so a client must decode the
        /// JSON before it reads the text.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetInHouseGuests", ResponseFormat = WebMessageFormat.Json)]
        String GetInHouseGuests();

        [OperationContract]
        [WebGet(UriTemplate = "GetDebtorAccounts", ResponseFormat = WebMessageFormat.Json)]
        String GetDebtorAccounts();

        [OperationContract]
        [WebGet(UriTemplate = "GetPaymentTypes", ResponseFormat = WebMessageFormat.Json)]
        String GetPaymentTypes();

        [OperationContract]
        [WebGet(UriTemplate = "GetVersion", ResponseFormat = WebMessageFormat.Json)]
        String GetVersion();

        /// <summary>
        /// With the default bare body style, the body is a single JSON string literal, quotes and
        /// escapes included.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveBatch", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        String SaveBatch(String pData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReverseBatch", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        String ReverseBatch(String pData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveGuestTransactionSummarised", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        String SaveGuestTransactionSummarised(String pData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveAccountTransactionSummarised", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        String SaveAccountTransactionSummarised(String pData);
    }
}
