/*
 * Sends a batch of guest stays to a data-import REST endpoint as a single JSON POST. UploadTorque
 * accepts only three venue ids, turns each SurveyInfo into a flat record of booking fields and
 * collects the records in a JArray. getWebResponse wraps that array together with the API secret,
 * authenticates with network credentials plus a key header, logs the request and the reply, and
 * returns the body through a ref string. The endpoint and credentials sit in static fields that
 * are read on every call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using SBase;

// ReSharper disable once CheckNamespace
namespace Everlytic
{
    public class Torque
    {
        private static string mBaseUrl = "https://gofetch.online/api_rest/datavault/import";
        private static string mAPIKey = "YOUR_API_KEY";
        private static string mAPIUsername = "YOUR_API_USERNAME";
        private static string mAPIPassword = "YOUR_API_PASSWORD";
        private static string mAPISecret = "YOUR_API_SECRET";

        /// <summary>
        /// Returns false for a null or empty list, for a venue id that is not listed, or for any
        /// exception while building or sending. Otherwise it returns true without checking whether
        /// the post succeeded. All records are built before the single post, so a throw on any one
        /// record, such as a null Email, means nothing is sent.
        /// </summary>
        public static bool UploadTorque(int pVenueID, List<Everlytic.SurveyInfo> pSurveyInfo)
        {
            try
            {
                if (pSurveyInfo == null || pSurveyInfo.Count <= 0)
                    return false;

                //setup request header and data
                switch (pVenueID)
                {
                    // Only these venue ids are handled. Any other id falls to the default branch
                    // and returns false.
                    case 9464:
                    case 15837:
                    case 15904:
                    var vData = new JArray();
                    var vResponse = "";

                    foreach (var tSurveyInfo in pSurveyInfo)
                    {
                        // Counts calendar dates, ignoring the time of day. Arriving at 14:00 and
                        // leaving at 10:00 three dates later gives 3.
                        var tNights = (tSurveyInfo.Departure.Date - tSurveyInfo.Arrival.Date).Days;

                        var item = new JObject();
                        item["RESORT"] = pVenueID;
                        item["GUEST_NAME_ID"] = tSurveyInfo.ContactID;
                        item["GUEST_SURNAME"] = tSurveyInfo.LastName;
                        item["GUEST_FIRST_NAME"] = tSurveyInfo.FirstName;
                        item["LANGUAGE"] = tSurveyInfo.Language;
                        item["TITLE"] = tSurveyInfo.Title;
                        item["COUNTRY"] = tSurveyInfo.Nationality;
                        // Dates not later than the SqlDateTime minimum, including an unset
                        // DateTime, are sent as an empty string. Other dates are sent as yyyyMMdd,
                        // a four-digit year followed by a two-digit month and day.
                        item["BIRTHDAY"] = tSurveyInfo.BirthDate > SqlDateTime.MinValue.Value
                            ? tSurveyInfo.BirthDate.ToString("yyyyMMdd")
                            : "";
                        item["WEDDING_ANNIVERSARY"] = tSurveyInfo.AnniversaryDate > SqlDateTime.MinValue.Value
                            ? tSurveyInfo.AnniversaryDate.ToString("yyyyMMdd")
                            : "";
                        // An email without @ is sent as empty. Unlike the contacts upload in the
                        // Everlytic class, spaces are not stripped here.
                        item["GUEST_EMAIL"] = !tSurveyInfo.Email.Contains("@") ? "" : tSurveyInfo.Email;
                        item["GUEST_PHONE"] = tSurveyInfo.Mobile;
                        item["CONFIRMATION_NO"] = tSurveyInfo.ReservationID;
                        item["TRAVEL_AGENT"] = tSurveyInfo.BookedBy;
                        item["CONTACT_NAME"] = tSurveyInfo.BookedByContact;
                        // Arrival and departure have no minimum-date check and are always
                        // formatted.
                        item["ARRIVAL"] = tSurveyInfo.Arrival.ToString("yyyyMMdd");
                        item["DEPART"] = tSurveyInfo.Departure.ToString("yyyyMMdd");
                        item["NIGHTS"] = tNights;
                        item["ADULTS"] = tSurveyInfo.Adults;
                        item["CHILDREN"] = tSurveyInfo.Children;
                        item["RATE_CODE"] = tSurveyInfo.RateName;
                        item["ROOM_CLASS"] = tSurveyInfo.RoomType;
                        // Average nightly rate from the stay total, using tNights from above. For
                        // example, 4500 over 3 nights gives "1500.00"; a zero-night stay sends the total.
                        item["RATE_AMOUNT"] = (tNights > 0 ? tSurveyInfo.RateTotal / tNights : tSurveyInfo.RateTotal).ToString("0.00");
                        item["RESERVATION_STATUS"] = tSurveyInfo.ReservationStatus;
                        item["MARKET_CODE"] = tSurveyInfo.ReservationReason;
                        item["SOURCE"] = tSurveyInfo.BusinessSource;
                        item["SPECIAL_REQUESTS"] = tSurveyInfo.ContactRequests;
                        item["BOOKING_NOTES"] = tSurveyInfo.Remarks;
                        vData.Add(item);
                    }

                    // The post runs once for the whole batch, and neither its return value nor its
                    // reply is used.
                    if (vData.Count > 0)
                        getWebResponse(vData, ref vResponse);
                    break;

                    default:
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts pData wrapped as an object holding api_secret and data to the fixed endpoint. It
        /// returns true only when a non-empty reply body was read. Only WebException is handled
        /// here, and other exceptions reach the catch in UploadTorque.
        /// </summary>
        private static bool getWebResponse(JArray pData, ref string pResponse)
        {
            try
            {
                pResponse = "";
                var tRequestData = new JObject();
                tRequestData["api_secret"] = mAPISecret;
                tRequestData["data"] = pData;

                // Logging sits in its own try block, so a failure to write the log cannot stop the
                // upload.
                try
                {
                    if (pData != null)
                        Utils.WriteLog("RequestData: " + pData, Utils.LogType.General);
                }
                catch
                {
                }

                WebRequest vRequest = WebRequest.Create(mBaseUrl);
                vRequest.Method = "POST";
                // Authentication works in three layers: user name and password as network
                // credentials, the key in an X-API-KEY header, and the secret inside the JSON
                // body.
                vRequest.Credentials = new NetworkCredential(mAPIUsername, mAPIPassword);
                vRequest.Headers.Add("X-API-KEY", mAPIKey);

                if (tRequestData != null)
                {
                    var tData = tRequestData.ToString();
                    // Halves the two-space indentation of the ToString output, as the Everlytic
                    // sender does, which also narrows any double spaces inside values.
                    tData = tData.Replace("  ", " ");
                    var vBytes = new UTF8Encoding().GetBytes(tData);
                    vRequest.ContentType = "application/json";
                    vRequest.ContentLength = vBytes.Length;
                    var tStream = vRequest.GetRequestStream();

                    tStream.Write(vBytes, 0, vBytes.Length);
                    tStream.Close();
                }

                var vWebResponse = vRequest.GetResponse();
                if (vWebResponse != null)
                {
                    var tQueryData = vWebResponse.GetResponseStream();
                    if (tQueryData != null)
                    {
                        pResponse = new StreamReader(tQueryData).ReadToEnd();
                    }
                }

                // The reply is logged only when pData is not null, matching the request log above.
                try
                {
                    if (pData != null)
                        Utils.WriteLog("Response: " + pResponse, Utils.LogType.General);
                }
                catch
                {
                }
            }
            catch (WebException e)
            {
                var tLogData = "";
                // Summarises the failure as a status description, a status code or the exception
                // message, then appends the data and any reply text already read.
                if (e.Response != null)
                {
                    var vWebResponse = (HttpWebResponse) e.Response;
                    if (vWebResponse != null)
                    {
                        if (string.IsNullOrEmpty(vWebResponse.StatusDescription))
                            tLogData = "StatusCode: " + vWebResponse.StatusCode.ToString();
                        else
                            tLogData = "StatusDescription: " + vWebResponse.StatusDescription;
                    }
                    else if (!string.IsNullOrEmpty(e.Message))
                        tLogData = "ExceptionMessage: " + e.Message;
                }
                else if (!string.IsNullOrEmpty(e.Message))
                    tLogData = "ExceptionMessage: " + e.Message;

                if (pData != null)
                    tLogData += "\n\nData:\n" + pData;

                if (!string.IsNullOrEmpty(pResponse))
                    tLogData += "\n\nResponse:\n" + pResponse;

                // Clearing the buffer makes every WebException return false below.
                pResponse = "";
            }
            if (string.IsNullOrEmpty(pResponse))
                return false;
            return true;
        }
    }
}
