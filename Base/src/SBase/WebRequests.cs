/*
 * Makes one synchronous HttpWebRequest call: RequestStruct carries everything about the request,
 * and DoWebRequest turns it into headers, credentials and an optional UTF-8 body, then reads the
 * whole response as UTF-8 text. No exception leaves DoWebRequest. An HTTP error status arrives as
 * a WebException, whose response body is logged with the URL and returned; any other failure is
 * logged and gives "". The return value alone does not tell a success body from an error body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace SBase
{
    /// <summary>
    /// HTTP calls of the server code to outside REST services (ActiveCampaign, Zapper...).
    /// </summary>
    public class WebRequests
    {
        /// <summary>
        /// Name/value pair written into the request's header collection; the parameterless
        /// constructor leaves both null.
        /// </summary>
        public class ExtraHeader
        {
            public string Name { get; set; }
            public string Value { get; set; }

            public ExtraHeader()
            {
            }

            public ExtraHeader(string name, string value)
            {
                Name = name;
                Value = value;
            }
        }

        /// <summary>
        /// As a struct it is copied into DoWebRequest, but ExtraHeaders still refers to the
        /// caller's list.
        /// </summary>
        public struct RequestStruct
        {
            public string URL { get; set; }
            public string Method { get; set; }
            public string ContentType { get; set; }
            public string Accept { get; set; }
            public string Data { get; set; }
            /// <summary>Sends UserName/Password as a Basic Authorization header.</summary>
            public bool AuthorizeHeader { get; set; }
            /// <summary>Sends UserName/Password as the request's network credentials.</summary>
            public bool DoCredentials { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public List<ExtraHeader> ExtraHeaders { get; set; }
            /// <summary>
            /// Chooses the log that failures of this request are written to.
            /// </summary>
            public Utils.LogType LogType { get; set; }
        }

        /// <summary>
        /// Sends the request and returns the response body. A failed request is logged under the request's
        /// LogType and gives the error response's body, or "" when there is none.
        /// </summary>
        public static string DoWebRequest(RequestStruct pRequest)
        {
            try
            {
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(pRequest.URL);
                // A null or empty Method means GET.
                lRequest.Method = string.IsNullOrEmpty(pRequest.Method) ? "GET" : pRequest.Method;
                if (!string.IsNullOrEmpty(pRequest.ContentType))
                {
                    lRequest.ContentType = pRequest.ContentType;
                }
                if (!string.IsNullOrEmpty(pRequest.Accept))
                {
                    lRequest.Accept = pRequest.Accept;
                }
                if (pRequest.AuthorizeHeader)
                {
                    // The header value is the Base64 of the UTF-8 bytes of UserName:Password; user
                    // "a" and password "b" give "Basic YTpi".
                    lRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(pRequest.UserName + ":" + pRequest.Password));
                }
                if (pRequest.DoCredentials)
                {
                    // Unlike the header above, these credentials are only sent after the server
                    // answers with an authentication challenge.
                    lRequest.Credentials = new NetworkCredential(pRequest.UserName, pRequest.Password);
                }
                if (pRequest.ExtraHeaders != null)
                {
                    foreach (ExtraHeader lHeader in pRequest.ExtraHeaders)
                    {
                        // The indexer sets rather than adds, so a later duplicate name overwrites
                        // an earlier one; restricted headers such as Content-Type throw
                        // ArgumentException, which the general catch logs.
                        lRequest.Headers[lHeader.Name] = lHeader.Value;
                    }
                }
                // HttpWebRequest throws ProtocolViolationException for a GET request stream, so
                // Data on a GET request is not sent.
                if (!string.IsNullOrEmpty(pRequest.Data) && lRequest.Method != "GET")
                {
                    byte[] lData = Encoding.UTF8.GetBytes(pRequest.Data);
                    // ContentLength counts bytes, not characters: "héllo" is 5 characters but 6
                    // UTF-8 bytes.
                    lRequest.ContentLength = lData.Length;
                    using (Stream lStream = lRequest.GetRequestStream())
                    {
                        lStream.Write(lData, 0, lData.Length);
                    }
                }
                // GetResponse throws WebException for 4xx and 5xx statuses, which sends those
                // cases to the first catch.
                using (WebResponse lResponse = lRequest.GetResponse())
                {
                    using (StreamReader lReader = new StreamReader(lResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        return lReader.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                string lBody = "";
                // Response is null when no HTTP answer came back, such as on a timeout or a failed
                // name lookup, so the body stays "".
                if (ex.Response != null)
                {
                    using (StreamReader lReader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                    {
                        lBody = lReader.ReadToEnd();
                    }
                }
                Utils.WriteLog(pRequest.URL + "\n" + lBody, ex, pRequest.LogType.ToString());
                return lBody;
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, pRequest.LogType);
                return "";
            }
        }
    }
}
