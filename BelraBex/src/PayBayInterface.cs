/*
 * Sends card-payment requests as JSON POSTs to a local service and looks up device models from the
 * cached payment device list. StartTransaction builds the request body and names the endpoint
 * after the lowercased transaction type. getWebResponse does the HTTP call and logging, and
 * returns true only when a non-empty body came back. A successful reply with rspCode 0 yields its
 * tranKey; any other outcome yields an empty string.
 */
using SBase;
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BelraBex
{
    public class PayBayInterface
    {

        private static string mBaseUrl = @"http://localhost:9991/api/";

        public static string StartTransaction(int pPaymentDeviceID, Enums.PayBayTransactionType pTransactionType, decimal pAmount, int pActiveUserID)
        {
            string tranID = string.Empty;
            // The amount is forced negative and then sent negated in cents, so 12.34 or -12.34
            // both become "1234"; ToString("0") rounds any fraction of a cent.
            if (pAmount > 0) pAmount = -pAmount;

            JObject data = new JObject();
            data["amount"] = (-pAmount * 100).ToString("0");
            data["tellerId"] = pActiveUserID;
            // The transaction key joins the device ID and the current UTC time with a hyphen.
            data["tranKey"] = pPaymentDeviceID.ToString() + "-" + DateTime.UtcNow.ToString();
            string response = "";

            if (getWebResponse(pTransactionType.ToString().ToLower(), data, ref response))
            {
                data = JObject.Parse(response);
                // Only a zero rspCode is treated as success; otherwise the empty tranID is
                // returned.
                if ((int)data["rspCode"] == 0)
                {
                    pAmount = (decimal)data["amount"];
                    pAmount = -(pAmount / 100);
                    tranID = ((object)data["tranKey"]).ToString();
                }
            }

            return tranID;
        }

        /// <summary>
        /// Returns true only when a non-empty body was read. On a WebException, pResponse receives
        /// the status description, status code or exception message instead, and false is returned;
        /// other exceptions reach the caller.
        /// </summary>
        private static bool getWebResponse(string pRequestUrl, JObject pData, ref string pResponse)
        {
            bool isError = true;
            pResponse = "";

            try
            {
                try
                {
                    // Log failures are swallowed so that logging can never stop the request.
                    if (pData != null) Utils.WriteLog("RequestData: " + pData, Utils.LogType.PayBay);
                }
                catch
                {
                }

                WebRequest request = WebRequest.Create(mBaseUrl + pRequestUrl);
                request.Method = "POST";

                if (pData != null)
                {
                    string strData = pData.ToString();
                    // Replaces each pair of spaces with one, which halves the indentation that
                    // JObject.ToString adds.
                    strData = strData.Replace("  ", " ");
                    var byteArray = new UTF8Encoding().GetBytes(strData);
                    request.ContentType = "application/json";
                    request.ContentLength = byteArray.Length;

                    var dataStream = request.GetRequestStream();
                    dataStream.Write(byteArray, 0, byteArray.Length);
                    dataStream.Close();
                }
                
                using (WebResponse response = request.GetResponse())
                {
                    if (response != null)
                    {
                        Stream responseStream = response.GetResponseStream();
                        if (responseStream != null)
                        {
                            using (StreamReader reader = new StreamReader(responseStream))
                            {
                                pResponse = reader.ReadToEnd();
                            }
                        }
                    }
                }
                try
                {
                    if (!string.IsNullOrEmpty(pResponse)) Utils.WriteLog("ResponseData: " + pResponse, Utils.LogType.PayBay);
                }
                catch
                {
                }

                isError = string.IsNullOrEmpty(pResponse);
            }
            catch(WebException web)
            {
                string err = "";

                Utils.WriteLog("RequestUrl: " + pRequestUrl, Utils.LogType.PayBay);

                if (web.Response != null)
                {
                    HttpWebResponse response = (HttpWebResponse)web.Response;

                    if (response != null)
                    {
                        if (string.IsNullOrEmpty(response.StatusDescription)) 
                        {
                            err = response.StatusCode.ToString();
                            Utils.WriteLog("StatusCode: " + response.StatusCode.ToString(), Utils.LogType.PayBay);
                        }
                        else
                        {
                            err = response.StatusDescription;
                            Utils.WriteLog("StatusDescription: " + response.StatusDescription, Utils.LogType.PayBay);
                        }
                    }
                    else if (!string.IsNullOrEmpty(web.Message)) 
                    {
                        err = web.Message;
                        Utils.WriteLog("ExceptionMessage: " + web.Message, Utils.LogType.PayBay);
                    }
                }
                else if (!string.IsNullOrEmpty(web.Message)) 
                    {
                        err = web.Message;
                        Utils.WriteLog("ExceptionMessage: " + web.Message, Utils.LogType.PayBay);
                    }

                if (pData != null)
                {
                    Utils.WriteLog("Data:\n" + pData, Utils.LogType.PayBay);
                }
                
                // Only logged when some response text was read before the exception.
                if (!string.IsNullOrEmpty(pResponse))
                {
                    Utils.WriteLog("Response:\n" + pResponse, Utils.LogType.PayBay);
                }

                pResponse = err;
            }

            return !isError;
        }

        /// <summary>
        /// Returns the ModelID of the first cached device with a matching ID, or 1 when the cache
        /// is null or no device matches.
        /// </summary>
        public static int GetPaymentDeviceType(int pPaymentDeviceID)
        {
            if (GarletorCache.PaymentDevices != null)
            {
                foreach (SdlPaymentDevices device in GarletorCache.PaymentDevices)
                {
                    if (device.PaymentDeviceID == pPaymentDeviceID) return device.ModelID;
                }
            }
            return 1;
        }
    }
}
