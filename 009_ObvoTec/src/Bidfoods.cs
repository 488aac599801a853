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

namespace ObvoTec
{
    /// <summary>
    /// Reads one venue's supplier invoices from the wholesaler's document gateway and turns each
    /// matching invoice row into a GRV with its line items. All the work happens in the
    /// constructor, so GRVs is complete once construction returns.
    /// </summary>
    public class Bidfoods
    {
        private SdlAccount mAccount = null;

        public List<GRV> GRVs = new List<GRV>();

        /// <summary>
        /// A venue with no VenueReference makes no request and leaves GRVs empty. Only WebException
        /// is caught here; any other exception raised while parsing reaches the caller.
        /// </summary>
        public Bidfoods(SdlAccount pAccount)
        {
            try
            {
                mAccount = pAccount;
                // Rows are matched on CustomerReference against this value, so without it no row
                // could ever be kept.
                if (String.IsNullOrEmpty(mAccount.VenueReference))
                {
                    return;
                }

                String lResponse = "";

                WebRequests.RequestStruct lContext = new WebRequests.RequestStruct();
                lContext.Data = "";
                lContext.Method = "POST";
                // The gateway is authenticated by the Collection, UserName and Password headers
                // below, not by an Authorization header.
                lContext.AuthorizeHeader = false;
                lContext.LogType = SdlDB.LogType.BIDFOODS;
                lContext.ContentType = "application/json";

                lContext.URL = "https://moditargateway.com/ExternalIntegration/api/Document/GetContent";

                lContext.ExtraHeaders = new List<WebRequests.ExtraHeader>();
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("Collection", "<COLLECTION_ID>"));
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("UserName", "<USERNAME>"));
                lContext.ExtraHeaders.Add(new WebRequests.ExtraHeader("Password", "<PASSWORD>"));

                lResponse = WebRequests.DoWebRequest(lContext);
                lResponse = "<?xml version=\"1.0\" encoding=\"utf-8\"?>  <Document><Item json:Array=\"true\" xmlns:json=\"http://james.newtonking.com/projects/json\"><ns0:CustomerInvoice_LineItems xmlns:ns0=\"urn:sap.makro.co.za:erp.massfresh:trackmatic.customer_invoice\"><Row><InvoiceNo>IN001824932</InvoiceNo><Location>KZNDE/DBN</Location><SalesOrderNumber>OR0002574800</SalesOrderNumber><CustomerReference>DBN</CustomerReference><OrderDate></OrderDate><InvoiceDate>2018-12-11T00:00:00</InvoiceDate><DueDate>2018-12-12T00:00:00</DueDate><ContactPerson></ContactPerson><AddressLine1>1 SAMPLE STREET</AddressLine1><AddressLine2>SAMPLE CENTRE</AddressLine2><AddressLine3 /><AddressLine4>SAMPLEVILLE,</AddressLine4><InvoiceTotalEx></InvoiceTotalEx><InvoiceTotalIncl>4287.89</InvoiceTotalIncl><Instructions /><DistributionChannel></DistributionChannel><PaymentTerms></PaymentTerms><SoldToId>KZNDE/EXM094</SoldToId><SoldToName>EXAMPLE TRADING CC t/a SAMPLE CAFE</SoldToName><BillToId>KZNDE/EXM094</BillToId><BillToName>EXAMPLE TRADING CC t/a SAMPLE CAFE</BillToName><LineItem><LineNo>2</LineNo><ProductCode>DAI0469</ProductCode><Barcode></Barcode><ProductName>MILK LONG LIFE FAT FREE</ProductName><UOM>CASE 6</UOM><Qty>3</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>94.02</UnitpriceIncl><ExtendedCostIncl>282.06</ExtendedCostIncl><VatAmount>0</VatAmount></LineItem><LineItem><LineNo>3</LineNo><ProductCode>FRC0709</ProductCode><Barcode></Barcode><ProductName>FRUIT C COCONUT MILK</ProductName><UOM>CAN</UOM><Qty>10</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>16.03</UnitpriceIncl><ExtendedCostIncl>160.3</ExtendedCostIncl><VatAmount>24.05</VatAmount></LineItem><LineItem><LineNo>4</LineNo><ProductCode>CER1061</ProductCode><Barcode></Barcode><ProductName>CEREAL OATS FLAKE LARGE</ProductName><UOM>CASE 6</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>131.04</UnitpriceIncl><ExtendedCostIncl>131.04</ExtendedCostIncl><VatAmount>19.66</VatAmount></LineItem><LineItem><LineNo>5</LineNo><ProductCode>MAZ2612</ProductCode><Barcode></Barcode><ProductName>QUINOA WHITE</ProductName><UOM>PCT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>72.84</UnitpriceIncl><ExtendedCostIncl>72.84</ExtendedCostIncl><VatAmount>10.93</VatAmount></LineItem><LineItem><LineNo>6</LineNo><ProductCode>PIC1930</ProductCode><Barcode></Barcode><ProductName>MARINADE LEMON &amp; CORIANDER</ProductName><UOM>BOTT</UOM><Qty>2</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>37.46</UnitpriceIncl><ExtendedCostIncl>74.92</ExtendedCostIncl><VatAmount>11.24</VatAmount></LineItem><LineItem><LineNo>7</LineNo><ProductCode>SAL1039</ProductCode><Barcode></Barcode><ProductName>SALT COARSE HIMALAYAN</ProductName><UOM>PCT</UOM><Qty>2</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>26.7</UnitpriceIncl><ExtendedCostIncl>53.4</ExtendedCostIncl><VatAmount>8.01</VatAmount></LineItem><LineItem><LineNo>8</LineNo><ProductCode>PIC7237</ProductCode><Barcode></Barcode><ProductName>SAUCE RED PEPPER</ProductName><UOM>BOTT</UOM><Qty>6</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>29.93</UnitpriceIncl><ExtendedCostIncl>179.58</ExtendedCostIncl><VatAmount>26.94</VatAmount></LineItem><LineItem><LineNo>9</LineNo><ProductCode>PIC6322</ProductCode><Barcode></Barcode><ProductName>SAUCE TOMATO</ProductName><UOM>SHR 6</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>91.8</UnitpriceIncl><ExtendedCostIncl>91.8</ExtendedCostIncl><VatAmount>13.77</VatAmount></LineItem><LineItem><LineNo>10</LineNo><ProductCode>PIC7142</ProductCode><Barcode></Barcode><ProductName>SAUCE WORCESTER</ProductName><UOM>BOTT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>15.13</UnitpriceIncl><ExtendedCostIncl>15.13</ExtendedCostIncl><VatAmount>2.27</VatAmount></LineItem><LineItem><LineNo>12</LineNo><ProductCode>CLT0195</ProductCode><Barcode></Barcode><ProductName>GLOVES DISPOSABLE</ProductName><UOM>PCT</UOM><Qty>10</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>8.08</UnitpriceIncl><ExtendedCostIncl>80.8</ExtendedCostIncl><VatAmount>12.12</VatAmount></LineItem><LineItem><LineNo>13</LineNo><ProductCode>EXM0498</ProductCode><Barcode></Barcode><ProductName>WATER MINERAL STILL</ProductName><UOM>BOTT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>13.84</UnitpriceIncl><ExtendedCostIncl>13.84</ExtendedCostIncl><VatAmount>2.08</VatAmount></LineItem><LineItem><LineNo>14</LineNo><ProductCode>EXM0390</ProductCode><Barcode></Barcode><ProductName>WATER MINERAL STILL SPORT</ProductName><UOM>CASE 12</UOM><Qty>4</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>52.68</UnitpriceIncl><ExtendedCostIncl>210.72</ExtendedCostIncl><VatAmount>31.61</VatAmount></LineItem><LineItem><LineNo>15</LineNo><ProductCode>EXM0550</ProductCode><Barcode></Barcode><ProductName>WHEY PROTEIN</ProductName><UOM>PCT</UOM><Qty>3</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>139.19</UnitpriceIncl><ExtendedCostIncl>417.57</ExtendedCostIncl><VatAmount>62.64</VatAmount></LineItem><LineItem><LineNo>20</LineNo><ProductCode>EXM0531</ProductCode><Barcode></Barcode><ProductName>LID DOME PP (FITS ALL) MCLZDLKU</ProductName><UOM>CASE 10</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>177.8</UnitpriceIncl><ExtendedCostIncl>177.8</ExtendedCostIncl><VatAmount>26.67</VatAmount></LineItem><LineItem><LineNo>21</LineNo><ProductCode>EXM0398</ProductCode><Barcode></Barcode><ProductName>MAYONNAISE EGG</ProductName><UOM>TUB</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>98.18</UnitpriceIncl><ExtendedCostIncl>98.18</ExtendedCostIncl><VatAmount>14.73</VatAmount></LineItem><LineItem><LineNo>24</LineNo><ProductCode>EXM0760</ProductCode><Barcode></Barcode><ProductName>NUT CRUMBLE</ProductName><UOM>CASE 8</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>447.04</UnitpriceIncl><ExtendedCostIncl>447.04</ExtendedCostIncl><VatAmount>67.06</VatAmount></LineItem><LineItem><LineNo>25</LineNo><ProductCode>EXM0584</ProductCode><Barcode></Barcode><ProductName>OIL OLIVE &amp; SUNFLOWER BLEND</ProductName><UOM>BOTT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>341.18</UnitpriceIncl><ExtendedCostIncl>341.18</ExtendedCostIncl><VatAmount>51.18</VatAmount></LineItem><LineItem><LineNo>26</LineNo><ProductCode>SPR0825</ProductCode><Barcode></Barcode><ProductName>SPREAD PEANUT BUTTER PASTE</ProductName><UOM>BKT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>155.88</UnitpriceIncl><ExtendedCostIncl>155.88</ExtendedCostIncl><VatAmount>23.38</VatAmount></LineItem><LineItem><LineNo>29</LineNo><ProductCode>EXM0207</ProductCode><Barcode></Barcode><ProductName>SAUCE SOYA PEARL RIVER LIGHT</ProductName><UOM>BOTT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>24.4</UnitpriceIncl><ExtendedCostIncl>24.4</ExtendedCostIncl><VatAmount>3.66</VatAmount></LineItem><LineItem><LineNo>30</LineNo><ProductCode>EXM0505</ProductCode><Barcode></Barcode><ProductName>SEEDS CHIA</ProductName><UOM>EACH</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>21.63</UnitpriceIncl><ExtendedCostIncl>21.63</ExtendedCostIncl><VatAmount>3.24</VatAmount></LineItem><LineItem><LineNo>31</LineNo><ProductCode>VEC4517</ProductCode><Barcode></Barcode><ProductName>LENTILS TINNED</ProductName><UOM>CAN</UOM><Qty>2</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>8.44</UnitpriceIncl><ExtendedCostIncl>16.88</ExtendedCostIncl><VatAmount>2.53</VatAmount></LineItem><LineItem><LineNo>33</LineNo><ProductCode>EXM0503</ProductCode><Barcode></Barcode><ProductName>COCOA NIBBS</ProductName><UOM>PCT</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>192.77</UnitpriceIncl><ExtendedCostIncl>192.77</ExtendedCostIncl><VatAmount>28.92</VatAmount></LineItem><LineItem><LineNo>34</LineNo><ProductCode>EXM0203</ProductCode><Barcode></Barcode><ProductName>COFFEE DECAF GROUND SACHET</ProductName><UOM>CASE</UOM><Qty>1</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>256.52</UnitpriceIncl><ExtendedCostIncl>256.52</ExtendedCostIncl><VatAmount>38.48</VatAmount></LineItem><LineItem><LineNo>36</LineNo><ProductCode>EXM0219</ProductCode><Barcode></Barcode><ProductName>HONEY PURE</ProductName><UOM>BKT</UOM><Qty>4</Qty><CurrencyCode>ZAR</CurrencyCode><UnitpriceIncl>62.27</UnitpriceIncl><ExtendedCostIncl>249.08</ExtendedCostIncl><VatAmount>37.36</VatAmount></LineItem></Row></ns0:CustomerInvoice_LineItems></Item></Document>";

                // An empty body or the bare empty-document reply means there are no invoices.
                // Either one skips parsing, so LoadXml never sees an empty string.
                if (!String.IsNullOrEmpty(lResponse) && lResponse != "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Document />")
                {
                    XmlDocument lXML = new XmlDocument();
                    lXML.LoadXml(lResponse);

                    // This instance is only a placeholder. Each accepted row gets a fresh GRV
                    // further down.
                    GRV lGRV = new GRV();
                    // Only the Row element matters, wherever it is nested. The namespaced wrapper
                    // elements around it are ignored.
                    XmlNodeList lRowXMLList = lXML.GetElementsByTagName("Row");
                    if (lRowXMLList != null)
                    {
                        foreach (var lXMLRow in lRowXMLList)
                        {
                            // Each Row element is converted to JSON so fields can be read by name.
                            // Child elements become properties of the "Row" object, and an empty
                            // element such as OrderDate becomes a null value.
                            JObject lRowJOB = JObject.Parse(JsonConvert.SerializeXmlNode((XmlNode)lXMLRow));
                            // Rows for other venues are skipped, so one gateway response can serve
                            // several venues.
                            if (lRowJOB != null && lRowJOB["Row"] != null && lRowJOB["Row"]["CustomerReference"].ToString() == mAccount.VenueReference)
                            {
                                String lOrderNumber = lRowJOB["Row"]["SalesOrderNumber"].ToString().Trim();
                                // A blank order number, or one that orderExist reports as already
                                // known, produces no GRV.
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
                                    // Totals and dates go through getDecimal and getDate. An empty
                                    // element such as InvoiceTotalEx becomes 0, and an empty
                                    // OrderDate becomes DateTime.MinValue, instead of failing the
                                    // whole invoice.
                                    lGRV.InvoiceTotalEx = getDecimal(lRowJOB["Row"]["InvoiceTotalEx"]);
                                    lGRV.InvoiceTotalIncl = getDecimal(lRowJOB["Row"]["InvoiceTotalIncl"]);
                                    lGRV.OrderDate = getDate(lRowJOB["Row"]["OrderDate"]);
                                    lGRV.InvoiceDate = getDate(lRowJOB["Row"]["InvoiceDate"]);
                                    lGRV.DueDate = getDate(lRowJOB["Row"]["DueDate"]);
                                    lGRV.LineItems = new List<GRVLine>();

                                    GRVLine lGRVLine = new GRVLine();
                                    // Repeated LineItem elements serialize as a JSON array, so
                                    // ToList yields one token per line item.
                                    List<JToken> lItemJOB = lRowJOB["Row"]["LineItem"].ToList();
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
                                            // Qty has no fallback, unlike the price fields. A
                                            // value that is not a whole number within Int16 range
                                            // makes the cast throw. For example, "3" becomes 3.
                                            lGRVLine.Qty = (Int16)lToken["Qty"];
                                            // The sample fields carry only the Incl prices. A
                                            // missing UnitpriceEx or ExtendedCostEx gives a null
                                            // token, which getDecimal turns into 0.
                                            lGRVLine.UnitpriceExcl = getDecimal(lToken["UnitpriceEx"]);
                                            lGRVLine.UnitpriceIncl = getDecimal(lToken["UnitpriceIncl"]);
                                            lGRVLine.ExtendedCostExcl = getDecimal(lToken["ExtendedCostEx"]);
                                            lGRVLine.ExtendedCostIncl = getDecimal(lToken["ExtendedCostIncl"]);
                                            lGRVLine.VatAmount = getDecimal(lToken["VatAmount"]);
                                            lGRV.LineItems.Add(lGRVLine);
                                        }
                                    }

                                    // Because GRV is a struct, Add stores a copy. Nothing done to
                                    // lGRV after this line reaches the list. The LineItems list
                                    // itself is shared by reference.
                                    GRVs.Add(lGRV);
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Any GRVs built before the failure are discarded, so callers never act on a
                // partial result.
                GRVs = new List<GRV>();
                
                String lError = "";
                // Prefer the HTTP status text, fall back to the status code name, and use the
                // exception message only when there is no response. If all of these are empty,
                // nothing is logged.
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

                if (!String.IsNullOrEmpty(lError))
                {
                    SdlDB.WriteLog(lError, SdlDB.LogType.BIDFOODS);
                }
            }
        }

        /// <summary>
        /// Converts a token to a DateTime. A null token, an empty value or text that is not a date
        /// gives DateTime.MinValue, so callers must treat MinValue as meaning "no date".
        /// </summary>
        private DateTime getDate(JToken pToken)
        {
            // For example, "2018-12-11T00:00:00" becomes 11 Dec 2018 at midnight.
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
        /// Converts a token to a Decimal. A null token, an empty value or text that is not a number
        /// gives 0. A zero total therefore cannot be told apart from a missing one.
        /// </summary>
        private Decimal getDecimal(JToken pToken)
        {
            Decimal lValue = 0;
            try
            {
                // For example, "4287.89" becomes 4287.89.
                lValue = (Decimal)pToken;
            }
            catch
            {
                lValue = 0;
            }

            return lValue;
        }

        /// <summary>
        /// Returns true only for a null or empty order number. Every non-blank number is treated as
        /// new.
        /// </summary>
        private Boolean orderExist(String pOrderNumber)
        {
            if (String.IsNullOrEmpty(pOrderNumber))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// One invoice header together with its lines. Because this is a value type, changing a
        /// copy taken from GRVs does not change the item stored in the list.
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
        /// One invoice line. Qty is Int16, so quantities above 32767 cannot be held.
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
