/*
 * Runs card payments against a local HTTP payment service. StartTransaction shows a wait dialog,
 * posts the amount in cents with the teller and a transaction key as JSON, and reads back the
 * approved amount and reference. getWebResponse performs the POST, writes request and response to
 * the payments log, and turns web errors into a message. GetPaymentDeviceType looks up a device's
 * model in the cached payment devices.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Net;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace JalvaVel
{
    using JalvaVel.LordaliaWCF;
    public class PayBayInterface
    {
        /// <summary>
        /// Base address of the payment service; the transaction type's lower-cased name is appended
        /// to it, so each type posts to its own endpoint.
        /// </summary>
        private static string mBaseUrl = @"http://localhost:9991/api/";

        /// <summary>
        /// Returns true only when the service answers with rspCode 0. pAmount may arrive in either
        /// sign and always comes back negative: on success it holds the amount the service
        /// approved, otherwise the sent amount negated. pCreditCardReference stays empty unless the
        /// payment is approved.
        /// </summary>
        public static bool StartTransaction(int pPaymentDeviceID, PayBayTransactionType pTransactionType, ref decimal pAmount, out string pCreditCardReference)
        {
            bool lRetVal = false;
            pCreditCardReference = string.Empty;
            // A zero amount is refused before any dialog or request, so pAmount stays zero and the
            // reference stays empty.
            if (pAmount == 0)
                return lRetVal;

            FennolioWaitDiag lWaitDiag = new FennolioWaitDiag("Please check payment device for further instructions...", "");
            // The amount is made negative here so the next step can always negate it into a
            // positive figure for the device.
            if (pAmount > 0)
                pAmount = -pAmount;

            JObject lRequestData = new JObject();
            // Sent in whole cents: 12.50 becomes -12.50 above and is posted as "1250". The "0"
            // format rounds away any fraction of a cent.
            lRequestData["amount"] = (-pAmount * 100).ToString("0");
            lRequestData["tellerId"] = SdlCache.ActiveUserID;
            // The key is the device id, a dash and the current UTC time as text.
            lRequestData["tranKey"] = pPaymentDeviceID + "-" + DateTime.UtcNow;
            string lResponse = "";
            // The lower-cased name of the transaction type is the endpoint path under mBaseUrl.
            if (getWebResponse(pTransactionType.ToString().ToLower(), lRequestData, ref lResponse))
            {
                lRequestData = JObject.Parse(lResponse);
                // Only rspCode 0 counts as approval; any other code leaves lRetVal false and the
                // reference empty.
                if ((int)(lRequestData["rspCode"]) == 0)
                {
                    pAmount = (decimal)lRequestData["amount"];
                    // The service answers in cents, so 1250 becomes -12.50, which keeps the
                    // negative sign of the out value.
                    pAmount = -(pAmount/100);
                    pCreditCardReference = lRequestData["tranKey"].ToString();
                    lRetVal = true;
                }
            }

			// The dialog is closed whether or not the transaction was approved.
			if (lWaitDiag != null)
			{
				lWaitDiag.kill();
			}
			// Keeps the result negative even when the service returned a negative amount: -1250
			// becomes 12.50 above and -12.50 here.
			if (pAmount > 0)
				pAmount = -pAmount;
			return lRetVal;
        }

        /// <summary>
        /// Posts pData as JSON to mBaseUrl plus pRequestUrl and returns true only when a non-empty
        /// body was read. On a WebException it returns false, and pResponse holds the status
        /// description, the status code or the exception message instead of a body. Exceptions of
        /// other types are not caught here and reach the caller.
        /// </summary>
        private static bool getWebResponse(string pRequestUrl, JObject pData, ref string pResponse)
        {
            // Starts true so that a WebException, which skips the assignment below, ends in a
            // false return.
            bool lRetVal = true;
            pResponse = "";
            try
            {
                try
                {
                    if (pData != null)
                        SdlDB.WriteLog("RequestData: " + pData, SdlDB.LogType.Payments);
                }
                catch
                {
                    //Ignore any exceptions; logging shouldn't break the function
                }

                WebRequest lWebRequest = WebRequest.Create(mBaseUrl + pRequestUrl);
                lWebRequest.Method = "POST";
                if (pData != null)
                {
                    string lPostData = pData.ToString();
                    // JObject.ToString indents with pairs of spaces. Each pair, including any
                    // inside string values, becomes one space, so a four-space indent shrinks to
                    // two.
                    lPostData = lPostData.Replace("  ", " ");
                    byte[] lByteArray = new UTF8Encoding().GetBytes(lPostData);
                    lWebRequest.ContentType = "application/json";
                    // ContentLength must be the encoded byte count, not the character count,
                    // because a UTF-8 character may take several bytes.
                    lWebRequest.ContentLength = lByteArray.Length;
                    Stream lDataStream = lWebRequest.GetRequestStream();
                    lDataStream.Write(lByteArray, 0, lByteArray.Length);
                    lDataStream.Close();
                }

                WebResponse lWebResponse = lWebRequest.GetResponse();
                if (lWebResponse != null)
                {
                    Stream lResponseStream = lWebResponse.GetResponseStream();
                    if (lResponseStream != null)
                    {
                        StreamReader lReader = new StreamReader(lResponseStream);
                        pResponse = lReader.ReadToEnd();
                    }
                }
                
                try
                {
                    if (!string.IsNullOrEmpty(pResponse))
                        SdlDB.WriteLog("ResponseData: " + pResponse, SdlDB.LogType.Payments);

                }
                catch
                {
                    //Ignore any exceptions; logging shouldn't break the function
                }

                // lRetVal now means the body is empty, so the negated return below is true exactly
                // when a body came back.
                lRetVal = string.IsNullOrEmpty(pResponse);
            }
            catch (WebException lWebException)
            {
                string lMessage = "";
                SdlDB.WriteLog("RequestUrl: " + pRequestUrl, SdlDB.LogType.Payments);
                if (lWebException.Response != null)
                {
                    // When a response is attached, its status description is preferred, and the
                    // status code name is used when the description is empty.
                    HttpWebResponse response = (HttpWebResponse)lWebException.Response;
                    if (response != null)
                    {
                        if (string.IsNullOrEmpty(response.StatusDescription))
                        {
                            lMessage = response.StatusCode.ToString(); 
                            SdlDB.WriteLog("StatusCode: " + response.StatusCode.ToString(), SdlDB.LogType.Payments);
                        }
                        else
                        {
                            lMessage = response.StatusDescription;
                            SdlDB.WriteLog("StatusDescription: " + response.StatusDescription, SdlDB.LogType.Payments);
                        }
                    }
                    else if (!string.IsNullOrEmpty(lWebException.Message))
                    {
                        lMessage = lWebException.Message;
                        SdlDB.WriteLog("ExceptionMessage: " + lWebException.Message, SdlDB.LogType.Payments);
                    }
                }
                else if (!string.IsNullOrEmpty(lWebException.Message))
                {
                    lMessage = lWebException.Message;
                    SdlDB.WriteLog("ExceptionMessage: " + lWebException.Message, SdlDB.LogType.Payments);
                }
                if (pData != null) SdlDB.WriteLog("Data:\n" + pData, SdlDB.LogType.Payments);
                if (!string.IsNullOrEmpty(pResponse))
                    SdlDB.WriteLog("Response:\n" + pResponse, SdlDB.LogType.Payments);
                // The caller gets the error text in place of a body; the false return tells it not
                // to parse that text as a response.
                pResponse = lMessage;
            }
            return !lRetVal;
        }

        /// <summary>
        /// Returns the ModelID of the first cached device whose id matches, and 1 when the cache is
        /// null or no device matches.
        /// </summary>
        public static int GetPaymentDeviceType(int pPaymentDeviceID)
        {
            if (SdlCache.PaymentDevices != null)
            {
                foreach (var device in SdlCache.PaymentDevices)
                    if (device.PaymentDeviceID == pPaymentDeviceID)
                        return device.ModelID;
            }
            
            return 1;
        }
    }
}
