using Newtonsoft.Json;
using RestSharp;
using JalvaVel;
using System;
using System.Collections.Generic;
using System.Net;

namespace POSPrintingQueue.Communication
{
    /// <summary>
    /// Class used to wrap details required to communicate with Lordalia API endpoints 
    /// </summary>
    public class CommunicationWrapper
    {
        /// <summary>
        /// One client and one request per wrapper. Every call changes the shared request's
        /// resource, method and timeout, so a wrapper is not meant for concurrent calls.
        /// </summary>
        private RestClient _client;
        private RestRequest _request;
        private string _UndefinedErrorText = "Unable to connect to Lordalia server";

        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="pURL">Endpoint base url (For Example: http://localhost:49696/api/ )</param>
        public CommunicationWrapper(string pURL)
        {
            _client = new RestClient(pURL);
            // Sets the client-wide timeout to 20 minutes. A per-request Timeout set by some
            // overloads takes its place for that request.
            setClientTimeout(_client);

            /// Set json as standard header type
            _request = new RestRequest();
            _request.AddHeader("Content-Type", "application/json; charset=utf-8");
            _request.RequestFormat = RestSharp.DataFormat.Json;
        }
        /// <summary>
        /// Constructor with option to define headers that are set with all requests that are then sent through that CommunicationWrapper instance
        /// </summary>
        /// <param name="pURL">Endpoint base url (For Example: http://localhost:49696/api/ )</param>
        /// <param name="pCommonHeaders">Common headers sent with all requests, this is optional.</param>
        public CommunicationWrapper(string pURL, Dictionary<string, string> pCommonHeaders = null)
        {
            _client = new RestClient(pURL);
            setClientTimeout(_client);

            _request = new RestRequest();
            if (pCommonHeaders != null)
            {
                foreach (var key in pCommonHeaders.Keys)
                {
                    string value = string.Empty;
                    if (pCommonHeaders.TryGetValue(key, out value))
                    {
                        _request.AddHeader(key, value);
                    }
                }
            }
            _request.AddHeader("Content-Type", "application/json; charset=utf-8");
            _request.RequestFormat = RestSharp.DataFormat.Json;
        }

        /// <summary>
        /// Set client timeout as 20 minutes
        /// </summary>
        /// <param name="pClient"></param>
        private void setClientTimeout(RestClient pClient)
        {
            pClient.Timeout = 1200000; /// 20 mins
        }

        /// <summary>
        /// Get request against defined endpoint on a timeout of 100 seconds
        /// </summary>
        /// <typeparam name="T">Return type.</typeparam>
        /// <param name="endpoint">Request endpoint</param>
        /// <returns>Return type.</returns>
        public T Get<T>(string endpoint)
        {
            _request.Resource = endpoint;
            // Get without an explicit timeout always uses 100 seconds, overwriting any earlier
            // value on the shared request.
            _request.Timeout = 100000; // 100 seconds

            return Get<T>();
        }
        /// <summary>
        /// Get request against defined endpoint with defined timeout
        /// </summary>
        /// <typeparam name="T">Return Type</typeparam>
        /// <param name="endpoint">Request endpoint</param>
        /// <param name="timeout">Request timeout</param>
        /// <returns>Return type.</returns>
        public T Get<T>(string endpoint, int timeout)
        {
            _request.Resource = endpoint;
            _request.Timeout = timeout;
            return Get<T>();
        }

        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable)
        /// </summary>
        /// <typeparam name="T">Return type</typeparam>
        /// <param name="pEndpoint">Request endpoint</param>
        /// <param name="pData">Object serialized as the body of the request</param>
        /// <returns>Return type</returns>
        public T Post<T>(string pEndpoint, object pData)
        {
            // This overload leaves the request timeout as it was set by earlier calls on the same
            // wrapper, or unset.
            _request.Resource = pEndpoint;
            return Post<T>(pData);
        }

        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable) and request timeout
        /// </summary>
        /// <typeparam name="T">Return type</typeparam>
        /// <param name="pEndpoint">Request endpoint</param>
        /// <param name="pData">Object serialized as the body of the request</param>
        /// <param name="timeout">Timeout of the request in milliseconds</param>
        /// <returns>Return type</returns>
        public T Post<T>(string pEndpoint, object pData, int timeout)
        {
            _request.Resource = pEndpoint;
            _request.Timeout = timeout;
            return Post<T>(pData);
        }
        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable)
        /// </summary>
        /// <typeparam name="T">Return type</typeparam>
        /// <param name="pEndpoint">Request endpoint</param>
        /// <param name="pData">List of Objects serialized as the body of the request</param>
        /// <returns>Return type</returns>
        public T Post<T>(string pEndpoint, List<object> pData)
        {
            _request.Resource = pEndpoint;
            return Post<T>(pData);
        }

        /// <summary>
        /// Get request to specific endpoint without waiting for a response
        /// </summary>
        /// <param name="pEndpoint">Request endpoint</param>
        public void GetAsync(string pEndpoint)
        {
            // The response is ignored. Errors, status codes and content from the server never
            // reach the caller.
            _request.Resource = pEndpoint;
            GetAsync();
        }

        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable) without waiting for a response
        /// </summary>
        /// <param name="pEndpoint">Request endpoint</param>
        /// <param name="pData">Object serialized as the body of the request</param>
        public void PostAsync(string pEndpoint, object pData)
        {
            _request.Resource = pEndpoint;
            PostAsync(pData);
        }
        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable) without waiting for a response
        /// </summary>
        /// <param name="pEndpoint">Request endpoint</param>
        /// <param name="pData">Object list serialized as the body of the request</param>
        public void PostAsync(string pEndpoint, List<object> pData)
        {
            _request.Resource = pEndpoint;
            PostAsync(pData);
        }

        /// <summary>
        /// Function to perform a delete request
        /// </summary>
        /// <typeparam name="T">Generic serializable type</typeparam>
        /// <param name="toDelete">Generic serializable object to be deleted</param>
        private void Delete<T>(object toDelete)
        {
            _request.Method = RestSharp.Method.DELETE;
            Parameter paramObject = CreateParameter(toDelete);
            _request.AddParameter(paramObject);
            var retVal = _client.Execute(_request);
            // A status code of 0 means no HTTP response was received, so it is treated as a
            // connection failure. Other failure statuses are not checked here.
            if (Convert.ToInt32(retVal.StatusCode) == 0)
            {
                throw new EntryPointNotFoundException(_UndefinedErrorText);
            }
        }

        /// <summary>
        /// Function to perform a get request
        /// </summary>
        /// <typeparam name="T">Generic serializable type</typeparam>
        /// <returns>Json Object</returns>
        private T Get<T>()
        {
            _request.Method = RestSharp.Method.GET;
            var response = _client.Execute(_request);

            ValidateResponseStatus(response);

            // A null or empty body deserializes to null or the type's default, and the caller
            // receives that value as is.
            var returnVal = JsonConvert.DeserializeObject<T>(response.Content);
            return returnVal;
        }

        /// <summary>
        /// Function to perform a post request
        /// </summary>
        /// <typeparam name="T">Generic serializable type</typeparam>
        /// <param name="toPost">Generic serializable object to be posted</param>
        /// <returns>Json Object</returns>
        private T Post<T>(object toPost)
        {
            _request.Method = RestSharp.Method.POST;
            Parameter paramObject = CreateParameter(toPost);
            // AddParameter appends to the shared request, so any earlier body parameter is
            // removed first.
            _request.Parameters.RemoveAll(p => p.Type == ParameterType.RequestBody);
            _request.AddParameter(paramObject);

            var response = _client.Execute(_request);
            ValidateResponseStatus(response);
            T output = JsonConvert.DeserializeObject<T>(response.Content);
            return output;
        }

        /// <summary>
        /// Function to perform a post request
        /// </summary>
        /// <typeparam name="T">Generic serializable type</typeparam>
        /// <param name="toPost">Generic serializable object list to be posted</param>
        /// <returns>Json Object</returns>
        private T Post<T>(List<object> toPost)
        {
            _request.Method = RestSharp.Method.POST;
            Parameter paramObject = CreateParameter(toPost);
            _request.Parameters.RemoveAll(p => p.Type == ParameterType.RequestBody);
            _request.AddParameter(paramObject);

            var response = _client.Execute(_request);
            ValidateResponseStatus(response);
            T output = JsonConvert.DeserializeObject<T>(response.Content);
            return output;
        }

        /// <summary>
        /// Function to Perform A Put Request
        /// </summary>
        /// <typeparam name="T">Generic serializable type</typeparam>
        /// <param name="toPut">Generic serializable object to be updated</param>
        private void Put<T>(object toPut)
        {
            _request.Method = RestSharp.Method.PUT;
            Parameter paramObject = CreateParameter(toPut);
            _request.AddParameter(paramObject);
            var response = _client.Execute(_request);
            ValidateResponseStatus(response);
        }

        /// <summary>
        /// Create parameter object to be assigned to a request.
        /// </summary>
        /// <typeparam name="T">Generic serializable type.</typeparam>
        /// <param name="paramObject">Generic serializable object to be added to be added to parameter payload.</param>
        /// <returns>Parameter object containing object as payload.</returns>
        private Parameter CreateParameter<T>(T paramObject)
        {
            // The parameter name is used as the content type for a RequestBody parameter. The
            // value is the object already serialized to JSON, so RestSharp sends it unchanged.
            return new Parameter(null, null, ParameterType.RequestBody)
            {
                Name = "application/json",
                Type = ParameterType.RequestBody,
                Value = JsonConvert.SerializeObject(paramObject)
            };
        }

        /// <summary>
        /// Get request against defined endpoint on a timeout of 100 seconds
        /// </summary>
        private void GetAsync()
        {
            _request.Method = RestSharp.Method.GET;
            // Fixed at 100 seconds. This applies before the request is handed off, and the empty
            // callback discards the result.
            _request.Timeout = 100000;
            _client.ExecuteAsync(_request, response => { });
        }

        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable)
        /// </summary>
        /// <param name="toPost">Object serialized as the body of the request</param>
        private void PostAsync(object toPost)
        {
            _request.Method = RestSharp.Method.POST;
            Parameter paramObject = CreateParameter(toPost);
            _request.Parameters.RemoveAll(p => p.Type == ParameterType.RequestBody);
            _request.AddParameter(paramObject);

            // No timeout is set here, so the request uses whatever timeout an earlier call left on
            // the shared request, or the 20-minute client default.
            _client.ExecuteAsync(_request, response => { });
        }

        /// <summary>
        /// Post request to specific endpoint with defined body (body must be JSON serializable)
        /// </summary>
        /// <param name="toPost">List of objects serialized as the body of the request</param>
        private void PostAsync(List<object> toPost)
        {
            _request.Method = RestSharp.Method.POST;
            // Unlike the single-object version, the list version always sets 100 seconds.
            _request.Timeout = 100000;
            Parameter paramObject = CreateParameter(toPost);
            _request.Parameters.RemoveAll(p => p.Type == ParameterType.RequestBody);
            _request.AddParameter(paramObject);

            _client.ExecuteAsync(_request, response => { });
        }

        /// <summary>
        /// Validate a response against known errors and throw specific exception 
        /// </summary>
        /// <param name="pResponse">Executed response</param>
        private void ValidateResponseStatus(IRestResponse pResponse)
        {
            // Success requires both status 200 and a completed transport. Other 2xx codes, such as
            // 204, are still handled as errors.
            if (pResponse.StatusCode == HttpStatusCode.OK && RestClientExtensions.IsSuccessful(pResponse))
            {
                /// No error and no error status
                return;
            }

            LordaliaExceptionDetails details = new LordaliaExceptionDetails();

            /// No status sent back --> not connected to web api
            if ((int)pResponse.StatusCode == 0)
            {
                LordaliaException ex = new LordaliaException();

                /// Set error message
                ex.Message = String.IsNullOrEmpty(pResponse.ErrorMessage) ? _UndefinedErrorText : pResponse.ErrorMessage;

                details = new LordaliaExceptionDetails { Exception = ex, Type = HttpStatusCode.BadRequest.ToString(), Code = 400 };
            }
            /// Error or warning extablished by endpoint --> connected to web api
            else if (!RestClientExtensions.IsSuccessful(pResponse) || pResponse.StatusCode != HttpStatusCode.OK)
            {
                LordaliaException ex = new LordaliaException();
                try
                {
                    /// Try parse error details into exception class
                    if (pResponse.Content.Contains("Message"))
                    {
                        ex = JsonConvert.DeserializeObject<LordaliaException>(pResponse.Content);
                    }
                }
                catch (Exception)
                {
                    /// Throw whole response if unable to parse exception data
                    throw new Exception(pResponse.Content);
                }
                details = new LordaliaExceptionDetails { Exception = ex, Type = pResponse.StatusCode.ToString(), Code = (int)pResponse.StatusCode };
            }
            // Every failure path ends here with the details as JSON in the message. Callers look
            // for status names such as "ServiceUnavailable" in this text.
            throw new Exception(JsonConvert.SerializeObject(details));
        }
        #region Test

        public class LordaliaExceptionDetails
        {
            public LordaliaException Exception;
            public string Type;
            public int Code;
        }

        /// <summary>
        /// Used to deserialize error details from a response
        /// </summary>
        public class LordaliaException
        {
            public string Message;
            public string ExceptionMessage;
            public string ExceptionType;
            public string StackTrace;
            public LordaliaException InnerException;
        }

        #endregion Test
    }

    /// <summary>
    /// Status check used by ValidateResponseStatus. It requires a 2xx code and a completed response
    /// status.
    /// </summary>
    internal static class RestClientExtensions
    {
        /// <summary>
        /// Check if response was successful based on response code
        /// </summary>
        /// <param name="pResponse"></param>
        /// <returns>If successful or not</returns>
        public static bool IsSuccessful(this RestSharp.IRestResponse pResponse)
        {
            // A completed transport with a non-2xx code is a failure, and so is any transport that
            // did not complete, whatever its code.
            return (((int)pResponse.StatusCode >= 200) && ((int)pResponse.StatusCode <= 299)) && ((int)pResponse.ResponseStatus == (int)ResponseStatus.Completed);
        }
    }
}
