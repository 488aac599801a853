/*
 * Reads documents from a remote document service for one venue and turns each matching XML Row
 * into a GRV record with line items, gathered in the public GRVs list. All work happens in the
 * constructor: one POST request is made, the XML reply is split into Row elements, each Row is
 * converted to JSON and filtered by the account's VenueReference, then copied field by field into
 * GRV and GRVLine structs. getDecimal and getDate turn fields that are missing or can't be
 * converted into 0 or DateTime.MinValue. A WebException leaves GRVs empty and writes an error line
 * to the log; other exceptions leave the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using WebRequests = SBase.WebRequests;

namespace ObvoTec
{
    public class Bidfoods
    {
        /// <summary>
        /// Supplies the VenueReference that decides both whether a request is made at all and which
        /// Rows are kept.
        /// </summary>
        private SdlAccount mAccount = null;

        /// <summary>
        /// Filled only by the constructor; empty when the venue reference is blank, when the reply
        /// holds no matching Rows, or after a WebException.
        /// </summary>
        public List<GRV> GRVs = new List<GRV>();

        public Bidfoods(SdlAccount pAccount)
        {
            try
            {
                mAccount = pAccount;
                // With no venue reference there is nothing to match Rows against, so no request is
                // sent and GRVs stays empty.
                if (String.IsNullOrEmpty(mAccount.VenueReference))
                {
                    return;
                }

                String lResponse = "";

                WebRequests.RequestStruct lContext = new WebRequests.RequestStruct();
                lContext.Data = "";
                lContext.Method = "POST";
                lContext.AuthorizeHeader = false;
                lContext.LogType = SBase.Utils.LogType.BIDFOODS;
                lContext.ContentType = "application/json";

                lContext.URL = "https://moditargateway.com/ExternalIntegration/api/Document/GetContent";

                lContext.ExtraHeaders = new List<WebRequests.ExtraHeader>();
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("Collection", "<COLLECTION_ID>"));
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("UserName", "<USERNAME>"));
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("Password", "<PASSWORD>"));

                lResponse = WebRequests.DoWebRequest(lContext);

                // An empty reply, or one that is exactly an empty Document element, means no
                // documents; any other text must be valid XML or LoadXml throws, and that
                // exception is not caught here.
                if (!String.IsNullOrEmpty(lResponse) && lResponse != "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Document />")
                {
                    XmlDocument lXML = new XmlDocument();
                    lXML.LoadXml(lResponse);

                    GRV lGRV = new GRV();
                    XmlNodeList lRowXMLList = lXML.GetElementsByTagName("Row");
                    if (lRowXMLList != null)
                    {
                        foreach (var lXMLRow in lRowXMLList)
                        {
                            // SerializeXmlNode wraps the element in an object keyed by its own
                            // name, so each child element becomes a property under "Row" (for
                            // example lRowJOB["Row"]["InvoiceNo"]).
                            JObject lRowJOB = JObject.Parse(JsonConvert.SerializeXmlNode((XmlNode)lXMLRow));
                            // The match is an exact, case-sensitive string comparison; a Row that
                            // lacks a CustomerReference element makes the indexer return null and
                            // throws on ToString.
                            if (lRowJOB != null && lRowJOB["Row"] != null && lRowJOB["Row"]["CustomerReference"].ToString() == mAccount.VenueReference)
                            {
                                // The order number is trimmed only for this check;
                                // SalesOrderNumber is later stored untrimmed. Rows with a blank
                                // order number are skipped.
                                String lOrderNumber = lRowJOB["Row"]["SalesOrderNumber"].ToString().Trim();
                                if (!String.IsNullOrEmpty(lOrderNumber) && !orderExist(lOrderNumber))
                                {
                                    lGRV = new GRV();
                                    lGRV.InvoiceNo = lRowJOB["Row"]["InvoiceNo"].ToString();
                                    lGRV.Location = lRowJOB["Row"]["Location"].ToString();
                                    lGRV.SalesOrderNumber = lRowJOB["Row"]["SalesOrderNumber"].ToString();
                                    lGRV.CustomerReference = lRowJOB["Row"]["CustomerReference"].ToString();
                                    lGRV.ContactPerson = lRowJOB["Row"]["ContactPerson"].ToString();
                                    lGRV.AddressLine1 = lRowJOB["Row"]["AddressLine1"].ToString();
                                    lGRV.AddressLine2 = lRowJOB["Row"]["AddressLine2"].ToString();
                                    lGRV.AddressLine3 = lRowJOB["Row"]["AddressLine3"].ToString();
                                    lGRV.AddressLine4 = lRowJOB["Row"]["AddressLine4"].ToString();
                                    lGRV.Instructions = lRowJOB["Row"]["Instructions"].ToString();
                                    lGRV.DistributionChannel = lRowJOB["Row"]["DistributionChannel"].ToString();
                                    lGRV.PaymentTerms = lRowJOB["Row"]["PaymentTerms"].ToString();
                                    lGRV.SoldToId = lRowJOB["Row"]["SoldToId"].ToString();
                                    lGRV.SoldToName = lRowJOB["Row"]["SoldToName"].ToString();
                                    lGRV.BillToId = lRowJOB["Row"]["BillToId"].ToString();
                                    lGRV.BillToName = lRowJOB["Row"]["BillToName"].ToString();
                                    // Money and date fields go through the helpers so that a blank
                                    // or unparsable value yields 0 or DateTime.MinValue instead of
                                    // throwing; the string fields above have no such fallback.
                                    lGRV.InvoiceTotalEx = getDecimal(lRowJOB["Row"]["InvoiceTotalEx"]);
                                    lGRV.InvoiceTotalIncl = getDecimal(lRowJOB["Row"]["InvoiceTotalIncl"]);
                                    lGRV.OrderDate = getDate(lRowJOB["Row"]["OrderDate"]);
                                    lGRV.InvoiceDate = getDate(lRowJOB["Row"]["InvoiceDate"]);
                                    lGRV.DueDate = getDate(lRowJOB["Row"]["DueDate"]);
                                    lGRV.LineItems = new List<GRVLine>();

                                    GRVLine lGRVLine = new GRVLine();
                                    JToken lLineItemToken = lRowJOB["Row"]["LineItem"];
                                    // SerializeXmlNode gives a single object for one LineItem
                                    // child and an array for repeated ones, so both shapes are
                                    // turned into a list: three LineItem elements give three
                                    // tokens, one gives a list of one, and none gives an empty
                                    // list.
                                    List<JToken> lItemJOB = (lLineItemToken == null || lLineItemToken.Type == JTokenType.Null) ? new List<JToken>() : (lLineItemToken.Type == JTokenType.Array ? lLineItemToken.ToList() : new List<JToken> { lLineItemToken });
                                    if (lItemJOB != null)
                                    {
                                        foreach (JToken lToken in lItemJOB)
                                        {
                                            lGRVLine = new GRVLine();
                                            lGRVLine.ProductCode = lToken["ProductCode"].ToString();
                                            lGRVLine.Barcode = lToken["Barcode"].ToString();
                                            lGRVLine.ProductName = lToken["ProductName"].ToString();
                                            lGRVLine.UOM = lToken["UOM"].ToString();
                                            lGRVLine.CurrencyCode = lToken["CurrencyCode"].ToString();
                                            // The explicit Int16 cast converts numeric text such
                                            // as "12", but text that is not a number, a value
                                            // above 32767 or an empty element throws, and the
                                            // exception leaves the constructor.
                                            lGRVLine.Qty = (Int16)lToken["Qty"];
                                            // The source keys end in "Ex" (UnitpriceEx,
                                            // ExtendedCostEx) while the struct fields end in
                                            // "Excl".
                                            lGRVLine.UnitpriceExcl = getDecimal(lToken["UnitpriceEx"]);
                                            lGRVLine.UnitpriceIncl = getDecimal(lToken["UnitpriceIncl"]);
                                            lGRVLine.ExtendedCostExcl = getDecimal(lToken["ExtendedCostEx"]);
                                            lGRVLine.ExtendedCostIncl = getDecimal(lToken["ExtendedCostIncl"]);
                                            lGRVLine.VatAmount = getDecimal(lToken["VatAmount"]);
                                            lGRV.LineItems.Add(lGRVLine);
                                        }
                                    }

                                    // GRV is a struct, so the list holds a copy; the LineItems
                                    // list inside it is a reference shared with that copy.
                                    GRVs.Add(lGRV);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Whatever was gathered before the failure is discarded, so callers see either a
                // full result or an empty list.
                GRVs = new List<GRV>();
                
                String lError = "";
                // The log text is chosen in order: HTTP status description, then the status code
                // name (a 401 with a blank description logs "Unauthorized"), then the exception
                // message when no response came back.
                if (ex.Response != null)
                {
                    HttpWebResponse lErrorResponse = (HttpWebResponse)ex.Response;
                    if (lErrorResponse != null)
                    {
                        if (String.IsNullOrEmpty(lErrorResponse.StatusDescription))
                        {
                            lError = lErrorResponse.StatusCode.ToString();
                        }
                        else
                        {
                            lError = lErrorResponse.StatusDescription;
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(ex.Message))
                        {
                            lError = ex.Message;
                        }
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(ex.Message))
                    {
                        lError = ex.Message;
                    }
                }

                // Nothing is logged if every source of text was empty.
                if (!String.IsNullOrEmpty(lError))
                {
                    SdlDB.WriteLog(lError, SdlDB.LogType.BIDFOODS);
                }
            }
        }

        /// <summary>
        /// A missing field (null token), a JSON null or text that can't be parsed as a date all
        /// throw inside the cast and end up as DateTime.MinValue.
        /// </summary>
        private DateTime getDate(JToken pToken)
        {
            DateTime lValue = DateTime.MinValue;
            try
            {
                lValue = (DateTime)pToken;
            }
            catch
            {
                lValue = DateTime.MinValue;
            }

            return lValue;
        }

        /// <summary>
        /// Same pattern as getDate: any value the Decimal cast can't handle becomes 0, so a missing
        /// total can't be told apart from a real zero.
        /// </summary>
        private Decimal getDecimal(JToken pToken)
        {
            Decimal lValue = 0;
            try
            {
                lValue = (Decimal)pToken;
            }
            catch
            {
                lValue = 0;
            }

            return lValue;
        }

        private Boolean orderExist(String pOrderNumber)
        {
            // Returns true only for a null or empty order number; any other number counts as new.
            if (String.IsNullOrEmpty(pOrderNumber))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// One document Row; string fields hold the element text as read, while totals and dates
        /// hold the converted values or their fallbacks.
        /// </summary>
        public struct GRV
        {
            public String InvoiceNo;
            public String Location;
            public String SalesOrderNumber;
            public String CustomerReference;
            public String ContactPerson;
            public String AddressLine1;
            public String AddressLine2;
            public String AddressLine3;
            public String AddressLine4;
            public String Instructions;
            public String DistributionChannel;
            public String PaymentTerms;
            public String SoldToId;
            public String SoldToName;
            public String BillToId;
            public String BillToName;
            public Decimal InvoiceTotalEx;
            public Decimal InvoiceTotalIncl;
            public DateTime OrderDate;
            public DateTime InvoiceDate;
            public DateTime DueDate;

            public List<GRVLine> LineItems;
        }

        /// <summary>
        /// One LineItem under a Row, with quantity and amounts converted as in the constructor.
        /// </summary>
        public struct GRVLine
        {
            public String ProductCode;
            public String Barcode;
            public String ProductName;
            public String UOM;
            public String CurrencyCode;
            public Int16 Qty;
            public Decimal UnitpriceExcl;
            public Decimal UnitpriceIncl;
            public Decimal ExtendedCostIncl;
            public Decimal ExtendedCostExcl;
            public Decimal VatAmount;
        }
    }
}
