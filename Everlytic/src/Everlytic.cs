/*
 * Pushes guest contact records to an email-marketing service's REST API. UploadEverlytic first
 * looks up the target mailing list by name with a GET on the lists endpoint. If no list matches,
 * it creates one with a POST. It then posts each usable contact to the contacts endpoint,
 * subscribed to that list. Every HTTP call goes through getWebResponse, which sends JSON with the
 * account credentials and hands the reply body back through a ref string. The base address is a
 * static field shared by all calls, so changing EverlyticBaseUrl redirects every later request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;

using SBase;
// ReSharper disable once CheckNamespace
// ReSharper disable InconsistentNaming
namespace Everlytic
{
    public class Everlytic
    {
        /// <summary>
        /// One guest stay with its contact and booking details, filled by the caller.
        /// UploadEverlytic reads only the names, email and mobile, while the Torque upload reads
        /// most of the booking fields.
        /// </summary>
        public struct SurveyInfo
        {
            public short Pax;
            public int Visits;
            public int Adults;
            public int Children;
            public string Email;
            public string Title;
            public string Mobile;
            public string WorkTel;
            public string Remarks;
            public string LastName;
            public string FirstName;
            public string Reference;
            public string Nationality;
            public string BusinessSource;
            public string ReservationType;
            public string ContactRequests;
            public string ReservationReason;
            public int ContactID;
            public int ReservationID;
            public string IDNo;
            public string BookedBy;
            public string BookedByContact;
            public string Room;
            public bool SurveyManualControl;
            public decimal RateTotal;
            public DateTime Arrival;
            public DateTime Departure;
            public DateTime BirthDate;
            public DateTime AnniversaryDate;
            public string RateName;
            public string RoomType;
            public string HomeAddress;
            public string HomeCity;
            public string HomeProvince;
            public string HomePostalCode;
            public string HomeCountry;
            public string Language;
            public string ContactNum;
            public string ReservationStatus;
            public int ReservationStatusID;
            public string ActiveCampaignID;
            public bool SaveActiveCampaignID;
        }

        private static string mEverlyticBaseUrl = "https://live.everlytic.net/api/2.0/";

        /// <summary>The API's base address (ending in '/'), which a setting may point at another server.</summary>
        public static string EverlyticBaseUrl { get { return mEverlyticBaseUrl; } set { mEverlyticBaseUrl = value; } }

        /// <summary>
        /// Returns false for a null or empty list, when no list id can be found or created, or when
        /// anything throws. Otherwise it returns true, even if some contact posts failed, because
        /// their results are never checked.
        /// </summary>
        public static bool UploadEverlytic(string pEverlyticUserName, string pEverlyticAPIKey, List<SurveyInfo> pSurveyInfo)
        {
            try
            {
                if (pSurveyInfo == null || pSurveyInfo.Count <= 0)
                    return false;

                //get main mailing list id
                var vListID = 0;
                // Every call below reuses this as the reply buffer, and getWebResponse resets it
                // to empty before each request.
                var vResponse = "";
                if (getWebResponse(false, "lists", null, ref vResponse, pEverlyticUserName, pEverlyticAPIKey))
                {
                    //check for existing list id
                    var vWebResponse = JObject.Parse(vResponse);
                    // If the reply has no collection key, this indexer yields null and the call
                    // throws, which the outer catch turns into false.
                    if (vWebResponse["collection"].HasValues)
                    {
                        foreach (JToken item in vWebResponse["collection"])
                        {
                            // The first list whose name matches exactly wins, since == compares
                            // strings ordinally and case-sensitively.
                            if (item["data"]["name"].ToString() == "Lordalia Import")
                            {
                                vListID = (int) item["data"]["id"];
                                break;
                            }
                        }
                    }

                    // A value of zero here means no list matched, so one is created under the same
                    // fixed name with the user name as owner. Its id is read from item.id in the
                    // POST reply.
                    if (vListID <= 0)
                    {
                        //create list
                        vWebResponse = new JObject();
                        vWebResponse["name"] = "Lordalia Import";
                        vWebResponse["owner_email"] = pEverlyticUserName;
                        if (getWebResponse(true, "lists", vWebResponse, ref vResponse, pEverlyticUserName, pEverlyticAPIKey))
                        {
                            vWebResponse = JObject.Parse(vResponse);
                            vListID = (int) vWebResponse["item"]["id"];
                        }
                    }
                }
                // The id is still zero when the lists GET failed or the create call returned no
                // body, and then no contacts are sent at all.
                if (vListID <= 0)
                    return false;
                
                // Maps the list id, as a string key, to subscribed, so list 42 gives {"42":
                // "subscribed"}. The same object is attached to every contact.
                var vList = new JObject();
                vList[vListID.ToString()] = "subscribed";

                foreach (var tSurveyInfo in pSurveyInfo)
                {
                    // Strips spaces from both values. A null Email or Mobile makes Replace throw,
                    // which ends the whole upload through the outer catch with false, so later
                    // contacts are not sent.
                    var tEmail = tSurveyInfo.Email.Replace(" ", "");
                    var tMobile = tSurveyInfo.Mobile.Replace(" ", "");

                    if (string.IsNullOrEmpty(tEmail) && string.IsNullOrEmpty(tMobile))
                        continue;

                    // Skips a contact that has no mobile and an email without @, so each contact
                    // that is sent has at least one channel worth using.
                    if (string.IsNullOrEmpty(tMobile) && !tEmail.Contains("@"))
                        continue;

                    var vData = new JObject();
                    vData["name"] = tSurveyInfo.FirstName;
                    vData["lastname"] = tSurveyInfo.LastName;
                    // An email without @ is sent as empty. For example, email "none" with mobile
                    // "082 123" goes out as email "" and mobile "082123".
                    vData["email"] = !tEmail.Contains("@") ? "" : tEmail;
                    vData["mobile"] = tMobile;
                    // Asks the service to update a contact that already exists instead of
                    // rejecting the duplicate.
                    vData["on_duplicate"] = "update";
                    vData["list_id"] = vList;

                    //send to everlytic
                    getWebResponse(true, "contacts", vData, ref vResponse, pEverlyticUserName, pEverlyticAPIKey);
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one GET or POST to the base address plus pRequestUrl. It returns true only when a
        /// non-empty body was read into pResponse. A WebException leaves pResponse empty and gives
        /// false, and any other exception propagates to the caller.
        /// </summary>
        private static bool getWebResponse(bool pPost, string pRequestUrl, JObject pData, ref string pResponse, string pEverlyticUserName, string pEverlyticAPIKey)
        {
            try
            {
                pResponse = "";

                WebRequest vRequest = WebRequest.Create(mEverlyticBaseUrl + pRequestUrl);
                // The account user name and API key are supplied as network credentials for the
                // server's authentication.
                vRequest.Credentials = new NetworkCredential(pEverlyticUserName, pEverlyticAPIKey);

                if (pPost)
                    vRequest.Method = "POST";
                else
                    vRequest.Method = "GET";

                // Only requests that carry data get a body. The lists lookup passes null and sends
                // none.
                if (pData != null)
                {
                    var tData = pData.ToString();
                    // ToString indents the JSON by two spaces per level, and halving each run of
                    // two spaces shrinks that, so a four-space indent becomes two. It also narrows
                    // any double space inside string values.
                    tData = tData.Replace("  ", " ");
                    var vBytes = new System.Text.UTF8Encoding().GetBytes(tData);
                    vRequest.ContentType = "application/json";
                    // ContentLength is the UTF-8 byte count, not the character count, and it has
                    // to be set before the request stream is opened.
                    vRequest.ContentLength = vBytes.Length;
                    var tStream = vRequest.GetRequestStream();
                    
                    tStream.Write(vBytes, 0, vBytes.Length);
                    tStream.Close();
                }

                // The using block disposes the response once the body has been read.
                using (var vWebResponse = vRequest.GetResponse())
                if (vWebResponse != null)
                {
                    var tQueryData = vWebResponse.GetResponseStream();
                    if (tQueryData != null)
                    {
                        using (var tReader = new StreamReader(tQueryData))
                            pResponse = tReader.ReadToEnd();
                    }
                }
            }
            catch (WebException e)
            {
                var tLogData = "";
                // When the server replied, its status description, or its status code if the
                // description is empty, is summarised and the reply is closed to release the
                // connection. Without a reply, the exception message is used instead.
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
                    e.Response.Close();
                }
                else if (!string.IsNullOrEmpty(e.Message))
                    tLogData = "ExceptionMessage: " + e.Message;

                if (pData != null)
                    tLogData += "\n\nData:\n" + pData.ToString();

                if (!string.IsNullOrEmpty(pResponse))
                    tLogData += "\n\nResponse:\n" + pResponse;

                // Clearing the buffer makes every failed request return false below.
                pResponse = "";
            }

            if (string.IsNullOrEmpty(pResponse))
                return false;

            return true;
        }
    }
}
