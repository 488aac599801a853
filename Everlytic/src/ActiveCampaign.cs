/*
 * Pushes a list of guest reservation records to an ActiveCampaign account as contacts, each
 * carrying its reservation details as custom field values. UploadActiveCampaign first stores the
 * account's base address and API token in the two static fields that every request helper reads,
 * so all other methods must run after that assignment. It then builds the fixed set of custom
 * field definitions, matches them by title against the fields already on the account (fetched page
 * by page) and creates any that are missing, so each definition carries a field ID. Each record
 * with an email is then matched to an existing contact by email if it has no stored ID, and either
 * posted as a new contact or put over the existing one, with the returned ID written back into the
 * caller's list. A failed request, an error reply or any exception stops the run and returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using System.Data;

using Newtonsoft.Json.Linq;

using SBase;

using static SBase.Utils;
using static SBase.DBUtils;
using static SBase.WebRequests;
using static Everlytic.Everlytic;

namespace Everlytic
{
    /// <summary>
    /// Holds only static members, so the two static fields are shared by every call in the process
    /// rather than kept per upload.
    /// </summary>
    public class ActiveCampaign
    {
        /// <summary>
        /// Base address for every request; at the start of each upload it is replaced with the
        /// https address built from the account name, and every helper below builds its URL from
        /// it.
        /// </summary>
        private static string mBaseUrl = ".api-us1.com/api/3";
        /// <summary>
        /// Sent as the Api-Token header on every request; overwritten with the caller's key at the
        /// start of each upload.
        /// </summary>
        private static string mAPIKey = "YOUR_API_KEY";

        /// <summary>
        /// Returns true only when every record with an '@' in its email was sent and accepted. It
        /// returns false on a null or empty list, a missing key or account name, a failed field
        /// setup, the first rejected or unreadable reply, or any exception. Records handled before
        /// a failure stay updated both in the list and on the service.
        /// </summary>
        public static bool UploadActiveCampaign(int pVenueID, ref List<SurveyInfo> pSurveyInfo, string pAPIKey, string pAccountName)
        {
            try
            {
                // These inputs are checked before any request is made or either shared field is
                // changed.
                if (pSurveyInfo == null ||
                    pSurveyInfo.Count <= 0 ||
                    string.IsNullOrEmpty(pAPIKey) ||
                    string.IsNullOrEmpty(pAccountName))
                    return false;

                // These assignments must come before any helper call, since the helpers read
                // mBaseUrl and mAPIKey instead of taking them as arguments.
                mAPIKey = pAPIKey;
                mBaseUrl = "https://" + pAccountName + ".api-us1.com/api/3";

                // Builds a fresh array of definitions without IDs. createUpdateCustomFields fills
                // in each id in place, and getFieldID later reads the ids from this same array.
                JArray fields = loadCustomFields();

                // If any definition can't be matched or created, the whole upload stops before any
                // contact is sent.
                if (!createUpdateCustomFields(ref fields))
                    return false;

                // Indexes by position because each updated record is written back into the same
                // slot.
                for (int i = 0; i < pSurveyInfo.Count; i++)
                {
                    // Records whose email has no '@' are skipped without failing the run and keep
                    // whatever ID they had.
                    if (pSurveyInfo[i].Email.Contains("@"))
                    {
                        SurveyInfo si = pSurveyInfo[i];

                        // With no stored ID, the contact is looked up by email, so an existing
                        // contact is updated and no duplicate is created.
                        if (string.IsNullOrEmpty(si.ActiveCampaignID))
                        {
                            JArray acs = getContacts(si.Email);

                            // Only the first contact the search returns is used.
                            if (!acs.IsNullOrEmpty() && !acs[0]["id"].IsNullOrEmpty())
                            {
                                si.ActiveCampaignID = acs[0]["id"].GetValue<string>();
                                // SaveActiveCampaignID marks that the ID was obtained during this
                                // run. It is left untouched for records that already had an ID.
                                si.SaveActiveCampaignID = !string.IsNullOrEmpty(si.ActiveCampaignID);
                            }
                        }

                        // Counts calendar dates, ignoring the time of day. For example, arriving on
                        // the 10th at 14:00 and leaving on the 12th at 10:00 gives 2.
                        int nights = (si.Departure.Date - si.Arrival.Date).Days;

                        // Contact body: first name, last name, email and a fieldValues array in
                        // which each entry pairs a field key with its value as a string.
                        JObject ac = new JObject();
                        ac["firstName"] = si.FirstName;
                        ac["lastName"] = si.LastName;
                        ac["email"] = si.Email.Contains("@") ? si.Email : "";

                        // Dates are sent as eight digits: year, then month, then day. A birth or
                        // anniversary date at or below the smallest SQL Server datetime value,
                        // such as DateTime.MinValue, is sent as an empty string. RATE_AMOUNT is a
                        // per-night figure: a RateTotal of 300 over 2 nights gives "150.00". With
                        // 0 nights, or a departure before arrival, the total is sent unchanged.
                        JArray procFields = new JArray()
                        {
                            new JObject()
                            {
                                // Each field key comes from getFieldID, which returns the ID
                                // resolved during field setup, or the title itself when no ID was
                                // found. The titles used here must match those in
                                // loadCustomFields.
                                ["field"] = getFieldID(fields, "GUEST_NAME_ID"),
                                ["value"] = si.ContactID.ToString()
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "LANGUAGE"),
                                ["value"] = si.Language
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "TITLE"),
                                ["value"] = si.Title
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "COUNTRY"),
                                ["value"] = si.Nationality
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "BIRTHDAY"),
                                ["value"] = si.BirthDate <= SqlDateTime.MinValue.Value ? "" : si.BirthDate.ToString("yyyyMMdd")
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "WEDDING_ANNIVERSARY"),
                                ["value"] = si.AnniversaryDate <= SqlDateTime.MinValue.Value ? "" : si.AnniversaryDate.ToString("yyyyMMdd")
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "GUEST_PHONE"),
                                ["value"] = si.Mobile
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "CONFIRMATION_NO"),
                                ["value"] = si.ReservationID.ToString()
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "TRAVEL_AGENT"),
                                ["value"] = si.BookedBy
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "CONTACT_NAME"),
                                ["value"] = si.BookedByContact
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "ARRIVAL"),
                                ["value"] = si.Arrival.ToString("yyyyMMdd")
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "DEPART"),
                                ["value"] = si.Departure.ToString("yyyyMMdd")
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "NIGHTS"),
                                ["value"] = nights.ToString()
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "ADULTS"),
                                ["value"] = si.Adults.ToString()
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "CHILDREN"),
                                ["value"] = si.Children.ToString()
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "RATE_CODE"),
                                ["value"] = si.RateName
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "ROOM_CLASS"),
                                ["value"] = si.RoomType
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "RATE_AMOUNT"),
                                ["value"] = (nights > 0 ? si.RateTotal / nights : si.RateTotal).ToString("0.00")
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "RESERVATION_STATUS"),
                                ["value"] = si.ReservationStatus
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "MARKET_CODE"),
                                ["value"] = si.ReservationReason
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "SOURCE"),
                                ["value"] = si.BusinessSource
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "SPECIAL_REQUESTS"),
                                ["value"] = si.ContactRequests
                            },
                            new JObject()
                            {
                                ["field"] = getFieldID(fields, "BOOKING_NOTES"),
                                ["value"] = si.Remarks
                            }
                        };

                        ac["fieldValues"] = procFields;

                        // The contact is nested under a top-level "contact" key, and the reply is
                        // read back from the same key further down.
                        JObject rec = new JObject()
                        {
                            ["contact"] = ac
                        };

                        // A record without an ID is created with POST to /contacts. A record with
                        // an ID, whether stored earlier or found by the email lookup, is sent with
                        // PUT to /contacts/{id}.
                        string urlOut = DoWebRequest(new RequestStruct()
                        {
                            Data = rec.ConvertJsonToString(),
                            URL = mBaseUrl + "/contacts" + (string.IsNullOrEmpty(si.ActiveCampaignID) ? "" : "/" + si.ActiveCampaignID),
                            Method = string.IsNullOrEmpty(si.ActiveCampaignID) ? "POST" : "PUT",
                            ContentType = "application/json",
                            LogType = LogType.Debug,
                            ExtraHeaders = new List<ExtraHeader>()
                            {
                                new ExtraHeader("Api-Token", mAPIKey)
                            }
                        });


                        // A reply that is empty or doesn't start with '{' counts as failure and
                        // ends the run.
                        if (!string.IsNullOrEmpty(urlOut) && urlOut.StartsWith("{"))
                        {
                            // Malformed JSON after the '{' check throws here, and the exception
                            // reaches the catch below.
                            JObject acResult = JObject.Parse(urlOut);

                            // An errors or message key in the reply is treated as rejection, even
                            // though the call returned a JSON body.
                            if (acResult.IsNullOrEmpty() || !acResult["errors"].IsNullOrEmpty() || !acResult["message"].IsNullOrEmpty())
                                return false;

                            if (string.IsNullOrEmpty(si.ActiveCampaignID))
                            {
                                // Only new contacts take their ID from the reply. A missing
                                // contact or id key throws here, and the catch below turns that
                                // into false.
                                si.ActiveCampaignID = acResult["contact"]["id"].GetValue<string>();
                                si.SaveActiveCampaignID = !string.IsNullOrEmpty(si.ActiveCampaignID);
                            }

                            // Writes si back into its list slot, so the caller sees the new ID and
                            // flag through the list it passed.
                            pSurveyInfo[i] = si;
                        }
                        else
                            return false;
                    }
                }
            }

            catch
            {
                // Any exception ends the run with false, whether it comes from a request, from
                // JSON parsing or from a missing key. Nothing is logged here.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Finds the definition whose title matches pTitle, ignoring case, and returns its id. For
        /// example, given "nights" and a definition titled NIGHTS with id 42, it returns "42". With
        /// no match, an empty array or an empty id, it returns pTitle unchanged, so the value is
        /// then sent keyed by the title.
        /// </summary>
        private static string getFieldID(JArray fields, string pTitle)
        {
            if (fields.IsNullOrEmpty())
                return pTitle;

            JObject oFields = (JObject)fields.FirstOrDefault((F) =>
            {
                // Definitions without a title are passed over rather than throwing.
                return !F["title"].IsNullOrEmpty() && F["title"].ToString().ToUpper() == pTitle.ToUpper();
            });

            if (oFields.IsNullOrEmpty() || oFields["id"].IsNullOrEmpty() || string.IsNullOrEmpty(oFields["id"].ToString()))
                return pTitle;

            return oFields["id"].ToString();
        }

        /// <summary>
        /// Gives every definition in pFields an id, taken either from the account's existing field
        /// with the same title (ignoring case) or from a newly created field. Returns false at the
        /// first creation that fails; definitions handled before then keep the ids they were given.
        /// </summary>
        private static bool createUpdateCustomFields(ref JArray pFields)
        {
            // Fetched once, before the loop, so fields created below don't appear in this list.
            // The titles from loadCustomFields are distinct, so none is created twice in one pass.
            JArray dbFields = getCustomFields();

            foreach (JObject fields in pFields)
            {
                bool found = false;

                if (!dbFields.IsNullOrEmpty())
                {
                    foreach (JObject df in dbFields)
                    {
                        // An existing field without a title throws here, and
                        // UploadActiveCampaign's catch turns that into false.
                        if (df["title"].ToString().ToUpper() == fields["title"].ToString().ToUpper())
                        {
                            // Sets id on the definition object itself, which is the object held in
                            // the caller's array, so getFieldID sees it later.
                            fields["id"] = df["id"].ToString();
                            found = true;
                            break;
                        }
                    }
                }

                if (!found)
                {
                    // The whole definition, with its title, type, descript, defval, visible and
                    // isrequired keys, is posted under a "field" key.
                    JObject fieldJson = new JObject()
                    {
                        ["field"] = fields,
                    };

                    string urlOut = DoWebRequest(new RequestStruct()
                    {
                        Data = fieldJson.ConvertJsonToString(),
                        URL = mBaseUrl + "/fields",
                        Method = "POST",
                        ContentType = "application/json",
                        LogType = LogType.Debug,
                        ExtraHeaders = new List<ExtraHeader>()
                        {
                            new ExtraHeader("Api-Token", mAPIKey)
                        }
                    });

                    if (!string.IsNullOrEmpty(urlOut) && urlOut.StartsWith("{"))
                    {
                        JObject acResult = JObject.Parse(urlOut);

                        // The new field's ID is read from a top-level id key in the reply. A reply
                        // without it, or with errors or message, fails the setup.
                        if (acResult.IsNullOrEmpty() || !acResult["errors"].IsNullOrEmpty() || !acResult["message"].IsNullOrEmpty() || acResult["id"].IsNullOrEmpty())
                            return false;

                        // Stored as a string, the same form as ids copied from existing fields.
                        fields["id"] = acResult["id"].ToString();
                    }
                    else
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns a new array on each call, so ids written into it during one upload never carry
        /// into the next. Every definition is a text field. Only the first four are marked required
        /// and have a non-empty default value.
        /// </summary>
        private static JArray loadCustomFields()
        {
            return new JArray()
            {
                new JObject()
                {
                    // Titles are the keys used both by getFieldID and by the match against
                    // existing fields, so renaming one here needs the same change in
                    // UploadActiveCampaign.
                    ["title"] = "GUEST_NAME_ID",
                    ["type"] = "text",
                    ["descript"] = "Language",
                    ["defval"] = "English",
                    ["visible"] = 1,
                    ["isrequired"] = 1
                },
                new JObject()
                {
                    ["title"] = "LANGUAGE",
                    ["type"] = "text",
                    ["descript"] = "Language",
                    ["defval"] = "English",
                    ["visible"] = 1,
                    ["isrequired"] = 1
                },
                new JObject()
                {
                    ["title"] = "TITLE",
                    ["type"] = "text",
                    ["descript"] = "Title",
                    ["defval"] = "Mr",
                    ["visible"] = 1,
                    ["isrequired"] = 1
                },
                new JObject()
                {
                    ["title"] = "COUNTRY",
                    ["type"] = "text",
                    ["descript"] = "Country",
                    ["defval"] = "South Africa",
                    ["visible"] = 1,
                    ["isrequired"] = 1
                },
                new JObject()
                {
                    ["title"] = "BIRTHDAY",
                    ["type"] = "text",
                    ["descript"] = "Birthday",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "WEDDING_ANNIVERSARY",
                    ["type"] = "text",
                    ["descript"] = "Wedding Anniversary",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "GUEST_PHONE",
                    ["type"] = "text",
                    ["descript"] = "Guest Phone",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "CONFIRMATION_NO",
                    ["type"] = "text",
                    ["descript"] = "Confirmation no",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "TRAVEL_AGENT",
                    ["type"] = "text",
                    ["descript"] = "Travel Agent",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "CONTACT_NAME",
                    ["type"] = "text",
                    ["descript"] = "Travel Agent contact",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "ARRIVAL",
                    ["type"] = "text",
                    ["descript"] = "Arrival date",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "DEPART",
                    ["type"] = "text",
                    ["descript"] = "Departure date",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "NIGHTS",
                    ["type"] = "text",
                    ["descript"] = "Nights",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "ADULTS",
                    ["type"] = "text",
                    ["descript"] = "Adults",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "CHILDREN",
                    ["type"] = "text",
                    ["descript"] = "Children",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "RATE_CODE",
                    ["type"] = "text",
                    ["descript"] = "Rate Name",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "ROOM_CLASS",
                    ["type"] = "text",
                    ["descript"] = "Room",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "RATE_AMOUNT",
                    ["type"] = "text",
                    ["descript"] = "Rate Amount",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "RESERVATION_STATUS",
                    ["type"] = "text",
                    ["descript"] = "Reservation Status",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "MARKET_CODE",
                    ["type"] = "text",
                    ["descript"] = "Market Code",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "SOURCE",
                    ["type"] = "text",
                    ["descript"] = "Source",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "SPECIAL_REQUESTS",
                    ["type"] = "text",
                    ["descript"] = "Special Request",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                },
                new JObject()
                {
                    ["title"] = "BOOKING_NOTES",
                    ["type"] = "text",
                    ["descript"] = "Booking Notes",
                    ["defval"] = "",
                    ["visible"] = 1,
                    ["isrequired"] = 0
                }
            };
        }

        /// <summary>
        /// Reads every custom field on the account, one page of up to 100 at a time, and keeps only
        /// the first field seen for each title, ignoring case. An empty or non-JSON reply ends
        /// paging with whatever was gathered so far. A failed first request therefore gives an
        /// empty array, and every definition is then created.
        /// </summary>
        private static JArray getCustomFields()
        {
            JArray cfArr = new JArray();

            // Example with 230 fields on the service: the requests use offsets 0, 100 and 200, and
            // paging stops once 230 fields have been received.
            int limit = 100;
            int offset = 0;

            while (true)
            {
                // Only the offset changes between requests; the limit stays at 100.
                string urlOut = DoWebRequest(new RequestStruct()
                {
                    URL = string.Format("{0}/fields?limit={1}&offset={2}", mBaseUrl, limit, offset),
                    Method = "GET",
                    LogType = LogType.Debug,
                    ExtraHeaders = new List<ExtraHeader>()
                    {
                        new ExtraHeader("Api-Token", mAPIKey)
                    }
                });

                // A failed or non-JSON page ends paging rather than failing the caller.
                if (string.IsNullOrEmpty(urlOut) || !urlOut.StartsWith("{"))
                    break;

                // A malformed page throws here. This method doesn't catch it, so the caller's
                // upload ends with false.
                JObject cfJson = JObject.Parse(urlOut);

                if (!cfJson.IsNullOrEmpty() && !cfJson["fields"].IsNullOrEmpty())
                {
                    JArray cfFields = (JArray)cfJson["fields"];

                    if (!cfFields.IsNullOrEmpty())
                    {
                        foreach (JObject value in cfFields)
                        {
                            // Titles are compared in upper case, so 'Nights' and 'NIGHTS' count as
                            // the same field, and only the first is kept.
                            bool exists = cfArr.Any((F) =>
                            {
                                return F["title"].ToString().ToUpper() == value["title"].ToString().ToUpper();
                            });

                            if (!exists)
                            {
                                cfArr.Add(value);
                            }

                            // The offset counts every field received, including skipped
                            // duplicate titles.
                            offset++;
                        }
                    }
                }

                // Paging stops once the service's reported total is no greater than the number
                // received.
                if (cfJson.IsNullOrEmpty() || cfJson["meta"]["total"].IsNullOrEmpty() || cfJson["meta"]["total"].GetValue<int>() <= offset)
                    break;
            }

            return cfArr;
        }

        /// <summary>
        /// Searches contacts by email and returns the contacts array from the reply. It returns
        /// null for an empty email, an empty or non-JSON reply, or a reply without contacts.
        /// </summary>
        private static JArray getContacts(string pEmail)
        {
            if (string.IsNullOrEmpty(pEmail))
                return null;

            // The email is percent-encoded, so characters such as '+' and '@' stay part of a
            // single query value.
            string urlOut = DoWebRequest(new RequestStruct()
            {
                URL = mBaseUrl + "/contacts?email=" + Uri.EscapeDataString(pEmail),
                Method = "GET",
                LogType = LogType.Debug,
                ExtraHeaders = new List<ExtraHeader>()
                {
                    new ExtraHeader("Api-Token", mAPIKey)
                }
            });

            if (!string.IsNullOrEmpty(urlOut) && urlOut.StartsWith("{"))
            {
                JObject json = JObject.Parse(urlOut);

                // The caller reads only the first element's id from this array.
                if (!json.IsNullOrEmpty() && !json["contacts"].IsNullOrEmpty())
                {
                    JArray contacts = (JArray)json["contacts"];

                    return contacts;
                }
            }

            return null;
        }
    }
}
