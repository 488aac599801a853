/*
 * Sends invoices, credit notes and write-offs to a fiscal signing device over TCP and stores the
 * signature data it returns. SignInvoice signs one invoice and, only if that succeeds, works
 * through the backlog of unsigned invoices, credit notes and write-offs from the configured start
 * date. signInvoice turns an invoice or write-off into a JSON request of line items with tax
 * labels, sends it through doRequest as command 2, and saves the QR code, invoice code, number and
 * fiscal code from the reply. doRequest frames the JSON with a header, length and checksum from
 * cal_crc. getESDStatus uses doRequest with command 1 to read the device state that CheckESDStatus
 * and IsESDConnected rely on.
 */
using Newtonsoft.Json.Linq;
using SBase;
using LANREVO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;


namespace BelraBex {
    public class InspurESDInterface {

        /// <summary>
        /// doRequest handles only Network; a Serial request sends nothing and yields an empty
        /// response.
        /// </summary>
        public enum ConnectionType {
            Serial = 0,
            Network = 1
        }

        /// <summary>
        /// The numeric values of these enums are what go into the request JSON, through int casts.
        /// </summary>
        private enum PaymentMode {
            Cash = 0,
            Card = 1,
            Cheque = 2,
            EFT = 3
        }

        private enum TransactionType {
            Normal = 0,
            CreditNote = 1,
            DebitNote = 2
        }

        private enum SaleType {
            Cash = 0,
            Credit = 1
        }

        /// <summary>
        /// Returns early when the invoice has no transactions. pExpTransID and pTran are passed
        /// straight through to signInvoice as the credit note transaction ID and the write-off
        /// transaction.
        /// </summary>
        public static void SignInvoice(SdhInvoice pInvoice, Int32 pExpTransID, SdhTransaction pTran, SdlVenueInfo pActiveVenue) {
            if (GarletorCache.ListIsNullOrEmpty<SdhTransaction>(pInvoice.Transactions))
                return;
            InspurESDInterface.ConnectionType esdConnectionType = ConnectionType.Network;
            // The backlog is retried only after the current document signs, so an unreachable
            // device is not contacted once per pending document. The results of the backlog calls
            // are ignored.
            if (signInvoice(pInvoice, pExpTransID, pTran, esdConnectionType)) {
                List<SdhInvoice> unsignedInvoices;
                if (!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(unsignedInvoices = SdhInvoice.getUnsignedESDInvoices(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhInvoice unsignedInvoice in unsignedInvoices)
                        signInvoice(unsignedInvoice, -1, null, esdConnectionType);
                }
                // Pending credit notes pass 1 as the credit note ID, which is enough to make
                // signInvoice treat them as credit notes and negate their line prices.
                if (!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(unsignedInvoices = SdhInvoice.getUnsignedESDCredNotes(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhInvoice unsignedInvoice in unsignedInvoices)
                        signInvoice(unsignedInvoice, 1, null, esdConnectionType);
                }
                List<SdhTransaction> unsignedWriteOffs;
                // Each pending write-off is signed against a freshly loaded copy of the invoice it
                // writes off, and the write-off transaction supplies the single line item.
                if (!GarletorCache.ListIsNullOrEmpty<SdhTransaction>(unsignedWriteOffs = SdhInvoice.getUnsignedESDWriteOffs(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhTransaction pWriteOffTran in unsignedWriteOffs)
                        signInvoice(new SdhInvoice(pWriteOffTran.WriteOff_InvoiceID), -1, pWriteOffTran, esdConnectionType);
                }
            }
        }

        private static bool signInvoice(SdhInvoice pInvoice, Int32 pCreditNoteTransID, SdhTransaction pWriteOffTran, InspurESDInterface.ConnectionType pConnectionType) {
            byte pCommandID = 2;
            // Any positive credit note ID or any write-off makes this a credit note; sale type and
            // payment mode are always sent as cash.
            InspurESDInterface.TransactionType pTransactionType = (pCreditNoteTransID > 0 || pWriteOffTran != null) ? InspurESDInterface.TransactionType.CreditNote : InspurESDInterface.TransactionType.Normal;
            InspurESDInterface.SaleType pSaleType = InspurESDInterface.SaleType.Cash;
            InspurESDInterface.PaymentMode pPaymentMode = InspurESDInterface.PaymentMode.Cash;
            if (GarletorCache.IsLordaliaPC())
                Utils.WriteLog("pInvoice - " + GarletorCache.ConvertJsonToString((object)pInvoice), Utils.LogType.Debug);
            // In the request body, the original-invoice fields, memo and currency fields start
            // empty or zero and are filled below only when they apply. IssueTime is the invoice
            // issue date as 14 digits from year down to second.
            JObject data = new JObject()
            {
                ["PosSerialNumber"] = GarletorCache.Interfaces.ESDPosSerialNumber,
                ["PosVendor"] = GarletorCache.Interfaces.ESDPosVendor,
                ["PosModel"] = "1.0",
                ["PosSoftVersion"] = "IS-100",
                ["IssueTime"] = pInvoice.IssueDate.ToString("yyyyMMddHHmmss"),
                ["TransactionType"] = (int)pTransactionType,
                ["PaymentMode"] = (int)pPaymentMode,
                ["SaleType"] = (int)pSaleType,
                ["LocalPurchaseOrder"] = pInvoice.InvoiceID.ToString(),
                ["Cashier"] = GarletorCache.UserDisplayName(pInvoice.UserID),
                ["BuyerName"] = pInvoice.BuyerRegName,
                ["BuyerTPIN"] = pInvoice.BuyerTPIN,
                ["BuyerTaxAccountName"] = pInvoice.BuyerTaxAccName,
                ["BuyerAddress"] = pInvoice.BuyerAddress,
                ["BuyerTel"] = "",
                ["OriginalInvoiceCode"] = "",
                ["OriginalInvoiceNumber"] = "",
                ["Memo"] = "",
                ["Currency-Type"] = "",
                ["Conversion-Rate"] = 0
            };
            // With foreign currency active and an alternate currency found, that currency's symbol
            // and exchange rate replace the empty defaults.
            if (GarletorCache.ActiveVenue.ActivateForeignCurrency) {
                SdhCurrency venueAltCurrency = SdhCurrencies.GetVenueAltCurrency();
                if (venueAltCurrency != null) {
                    data["Currency-Type"] = venueAltCurrency.Symbol;
                    data["Conversion-Rate"] = venueAltCurrency.ExchangeRate;
                }
            }
            // Credit notes refer back to the ESD code and number stored when the original invoice
            // was signed. The memo says whether the document is a write-off or a credit note of
            // that invoice.
            if (pTransactionType == InspurESDInterface.TransactionType.CreditNote || pTransactionType == InspurESDInterface.TransactionType.DebitNote) {
                data["OriginalInvoiceCode"] = pInvoice.ESDInvoiceCode;
                data["OriginalInvoiceNumber"] = pInvoice.ESDInvoiceNumber;
                if (pWriteOffTran != null)
                    data["Memo"] = "Write off of Invoice #" + pInvoice.InvoiceID.ToString();
                else
                    data["Memo"] = "Credit Note of Invoice #" + pInvoice.InvoiceID.ToString();
            }
            // Levy definitions are loaded once and used below to classify every levy transaction.
            List<Structs.LevyInfo> pLevyInfo = SdhLevies.LoadAll(false);
            JArray items = new JArray();
            // A write-off becomes a single line item, and a positive write-off amount is rejected
            // with false before anything is sent.
            if (pWriteOffTran != null) {
                if (pWriteOffTran.Amount > Decimal.Zero)
                    return false;
                JArray taxLabels = new JArray();
                if (pWriteOffTran.Tax1 == Decimal.Zero)
                    taxLabels.Add((JToken)"D");
                else
                    taxLabels.Add((JToken)"A");
                // The net amount is the amount less Tax1, rounded. For example, amount -116.00
                // with Tax1 -16.00 gives -100.00 with label A, while a Tax1 of zero gives label D.
                decimal netAmount = roundDecimal(pWriteOffTran.Amount - pWriteOffTran.Tax1);
                JObject lineItem = new JObject()
                {
                    ["ItemId"] = pWriteOffTran.TransactionID,
                    ["Description"] = pWriteOffTran.Comments,
                    ["BarCode"] = "",
                    ["Quantity"] = 1,
                    ["UnitPrice"] = netAmount,
                    ["Discount"] = 0,
                    ["TaxLabels"] = taxLabels,
                    ["TotalAmount"] = netAmount,
                    ["isTaxInclusive"] = false,
                    ["RRP"] = 0
                };
                items.Add((JToken)lineItem);
            } else {
                for (int index = 0; index < pInvoice.Transactions.Count; ++index) {
                    // Only non-levy transactions become items, and their sign must suit the
                    // document: a normal invoice takes amounts of zero or more, a credit note
                    // amounts of zero or less. For example, a 50.00 line is skipped on a credit
                    // note and a -50.00 line on a normal invoice, while a 0.00 line is kept in
                    // both.
                    if (pInvoice.Transactions[index].LevyID <= 0 && (pInvoice.Transactions[index].Amount >= Decimal.Zero || pTransactionType == InspurESDInterface.TransactionType.CreditNote) && (!(pInvoice.Transactions[index].Amount > Decimal.Zero) || pTransactionType != InspurESDInterface.TransactionType.CreditNote)) {
                        SdhProduct product = null;
                        if (pInvoice.Transactions[index].ProductID > 0)
                            product = GarletorCache.GetProduct(pInvoice.Transactions[index].ProductID);
                        decimal tourismLevy = 0M;
                        decimal insuranceLevy = 0M;
                        decimal vatAmount = 0M;
                        // Totals the levy lines linked to this transaction, sorting each into
                        // insurance, tourism or VAT. A levy is matched by
                        // name or description, or by a percentage of 3, 1.5 or 16. Only the first
                        // levy definition that matches is used.
                        for (int levyTranIndex = 0; levyTranIndex < pInvoice.Transactions.Count; ++levyTranIndex) {
                            // A levy transaction belongs to this line when its
                            // LevySource_TransactionID equals this line's TransactionID. Each such
                            // levy transaction adds its amount to one bucket at most.
                            if (pInvoice.Transactions[levyTranIndex].LevyID > 0 && pInvoice.Transactions[levyTranIndex].LevySource_TransactionID == pInvoice.Transactions[index].TransactionID) {
                                for (int levyInfoIndex = 0; levyInfoIndex < pLevyInfo.Count; ++levyInfoIndex) {
                                    if (pLevyInfo[levyInfoIndex].mLevyID == pInvoice.Transactions[levyTranIndex].LevyID) {
                                        string levyName = pLevyInfo[levyInfoIndex].mName.ToLower();
                                        string levyDescription = pLevyInfo[levyInfoIndex].mDescription.ToLower();
                                        Enums.LevyAmountTypes? mAmountType;
                                        int levyMatched;
                                        if (!(levyName.Contains("insurance") | levyDescription.Contains("insurance"))) {
                                            double mAmount = pLevyInfo[levyInfoIndex].mAmount;
                                            mAmountType = pLevyInfo[levyInfoIndex].mAmountType;
                                            Enums.LevyAmountTypes levyAmountType = Enums.LevyAmountTypes.Percentage;
                                            // A percentage levy of exactly 3 counts as insurance
                                            // even without the word in its name or description; a
                                            // levy with no amount type never matches by rate.
                                            levyMatched = mAmountType.GetValueOrDefault() == levyAmountType & mAmountType.HasValue ? (mAmount == 3.0 ? 1 : 0) : 0;
                                        } else
                                            levyMatched = 1;
                                        if (levyMatched != 0) {
                                            insuranceLevy += pInvoice.Transactions[levyTranIndex].Amount;
                                            break;
                                        }
                                        if (!(levyName.Contains("tourism") | levyDescription.Contains("tourism"))) {
                                            double mAmount = pLevyInfo[levyInfoIndex].mAmount;
                                            mAmountType = pLevyInfo[levyInfoIndex].mAmountType;
                                            Enums.LevyAmountTypes levyAmountType = Enums.LevyAmountTypes.Percentage;
                                            levyMatched = mAmountType.GetValueOrDefault() == levyAmountType & mAmountType.HasValue ? (mAmount == 1.5 ? 1 : 0) : 0;
                                        } else
                                            levyMatched = 1;
                                        if (levyMatched != 0) {
                                            tourismLevy += pInvoice.Transactions[levyTranIndex].Amount;
                                            break;
                                        }
                                        if ((levyName.Contains("vat") | levyDescription.Contains("vat")) || (pLevyInfo[levyInfoIndex].mAmount == 16.0 && pLevyInfo[levyInfoIndex].mAmountType == Enums.LevyAmountTypes.Percentage)) {
                                            vatAmount += pInvoice.Transactions[levyTranIndex].Amount;
                                            break;
                                        }
                                        // A matched levy definition that fits no bucket is
                                        // ignored, and the search stops either way.
                                        break;
                                    }
                                }
                            }
                        }
                        // Labels are added in the order T, I, then exactly one of the
                        // transaction's own TaxLabel, D or A. Levy totals of zero or below add no
                        // T or I. D is chosen only when there is no own label and both Tax1 and
                        // the VAT levy total are zero.
                        JArray taxLabels = new JArray();
                        if (tourismLevy > Decimal.Zero)
                            taxLabels.Add((JToken)"T");
                        if (insuranceLevy > Decimal.Zero)
                            taxLabels.Add((JToken)"I");
                        if (!string.IsNullOrEmpty(pInvoice.Transactions[index].TaxLabel))
                            taxLabels.Add((JToken)pInvoice.Transactions[index].TaxLabel);
                        else if (pInvoice.Transactions[index].Tax1 == Decimal.Zero && vatAmount == Decimal.Zero)
                            taxLabels.Add((JToken)"D");
                        else
                            taxLabels.Add((JToken)"A");
                        // A zero or negative quantity is replaced by 1 on the transaction object
                        // inside pInvoice, so the change stays on the invoice after this call.
                        if (pInvoice.Transactions[index].Quantity <= 0)
                            pInvoice.Transactions[index].Quantity = 1;
                        // The price and VAT are taken as absolute values here; the credit note
                        // sign is applied only when the line items are built.
                        decimal unitPrice = pInvoice.Transactions[index].UnitPrice;
                        if (unitPrice < Decimal.Zero)
                            unitPrice *= Decimal.MinusOne;
                        // When no VAT levy line was found, the transaction's Tax1 serves as its
                        // VAT.
                        if (pInvoice.Transactions[index].Tax1 != Decimal.Zero && vatAmount == Decimal.Zero)
                            vatAmount = pInvoice.Transactions[index].Tax1;
                        if (vatAmount < Decimal.Zero)
                            vatAmount *= Decimal.MinusOne;
                        // The VAT is spread over the units and removed from the gross unit price,
                        // then rounded to 2 places. For example, unit price 116.00, quantity 2 and
                        // VAT 32.00 give 116.00 - 16.00 = 100.00 per unit.
                        decimal netUnitPrice = roundDecimal(unitPrice - vatAmount / (Decimal)pInvoice.Transactions[index].Quantity);
                        // Each unit is sent as its own item with quantity 1 and the same net
                        // price. Prices are negated only when a positive credit note ID was given,
                        // so the example above becomes -100.00 per item on a credit note.
                        for (int unit = 0; unit < pInvoice.Transactions[index].Quantity; ++unit) {
                            JObject lineItem = new JObject()
                            {
                                ["ItemId"] = pInvoice.Transactions[index].TransactionID,
                                ["Description"] = pInvoice.Transactions[index].Comments,
                                ["BarCode"] = product != null ? product.BarCode : "",
                                ["Quantity"] = 1,
                                ["UnitPrice"] = (pCreditNoteTransID > 0 ? -1M : 1M) * netUnitPrice,
                                ["Discount"] = 0,
                                ["TaxLabels"] = taxLabels,
                                ["TotalAmount"] = (pCreditNoteTransID > 0 ? -1M : 1M) * netUnitPrice,
                                ["isTaxInclusive"] = false,
                                ["RRP"] = product != null ? product.RRP : Decimal.Zero
                            };
                            items.Add((JToken)lineItem);
                        }
                    }
                }
            }
            data["Items"] = items;
            // With no items to send, the invoice is marked as ESD printed and saved without
            // contacting the device, and the result of that save is returned.
            if (items == null || items.Count <= 0) {
                pInvoice.ESDPrinted = true;
                string pError;
                return pInvoice.SaveInvoice(pInvoice.UserID, out pError);
            }
            string request = doRequest(data, pConnectionType, pCommandID);
            // The JSON is cut from the first '{' to the last '}', dropping the bytes around it.
            // That '{' must not be the response's first character, and a missing or reversed pair
            // of braces gives false.
            if (!string.IsNullOrEmpty(request) && request.IndexOf("{") > 0 && request.LastIndexOf("}") > request.IndexOf("{")) {
                int startIndex = request.IndexOf("{");
                request = request.Substring(startIndex);
                request = request.Substring(0, request.LastIndexOf("}") + 1);
                JObject reply;
                try {
                    reply = JObject.Parse(request);
                } catch (Exception ex) {
                    Utils.WriteLog(ex, Utils.LogType.API);
                    return false;
                }
                // The reply counts as a signature only when the QR code, invoice code and invoice
                // number are all present; otherwise false is returned.
                if ((object)reply["VerificationQRCode"] != null && (object)reply["InvoiceCode"] != null && (object)reply["InvoiceNumber"] != null) {
                    int pWriteOffTransactionId = pWriteOffTran != null ? pWriteOffTran.TransactionID : -1;
                    JToken replyField = reply["VerificationQRCode"];
                    string pVerificationQRCode = replyField == null ? null : replyField.ToString();
                    replyField = reply["InvoiceCode"];
                    string pESDInvoiceCode = replyField == null ? null : replyField.ToString();
                    replyField = reply["InvoiceNumber"];
                    string pESDInvoiceNumber = replyField == null ? null : replyField.ToString();
                    replyField = reply["FiscalCode"];
                    // FiscalCode may be missing from the reply, in which case no fiscal code is stored.
                    string pESDCode = replyField == null ? null : replyField.ToString();
                    // The confirmation is stored with a flag that is set only for credit notes
                    // with a positive ID, and with the write-off transaction ID, or -1 when there
                    // is none.
                    return SdhInvoice.UpdateESDConfirmation(pInvoice.InvoiceID, pVerificationQRCode, pESDInvoiceCode, pESDInvoiceNumber, pESDCode, pCreditNoteTransID > 0, pWriteOffTransactionId);
                }
            }
            return false;
        }

        /// <summary>
        /// Rounds to 2 decimal places with halves away from zero, e.g. 2.345 gives 2.35 and -2.345
        /// gives -2.35.
        /// </summary>
        private static decimal roundDecimal(decimal pAmount) {
            return Decimal.Round(pAmount, 2, MidpointRounding.AwayFromZero);
        }

        public static bool CheckESDStatus(out string pMessage) {
            pMessage = "Could not retrieve status from device";
            try {
                JObject esdStatus;
                if ((object)(esdStatus = getESDStatus(InspurESDInterface.ConnectionType.Network)) != null) {
                    List<string> taxLabels = new List<string>();
                    // Labels are gathered without duplicates from every Category entry of every
                    // TaxInfo entry; a missing TaxInfo or Category contributes nothing.
                    if ((object)esdStatus["TaxInfo"] != null) {
                        foreach (JToken taxInfo in (IEnumerable<JToken>)esdStatus["TaxInfo"]) {
                            if ((object)taxInfo[(object)"Category"] != null) {
                                foreach (JToken category in (IEnumerable<JToken>)taxInfo[(object)"Category"]) {
                                    string taxLabel = (object)category[(object)"TaxLabel"] == null ? "" : category[(object)"TaxLabel"].ToString();
                                    if (!string.IsNullOrEmpty(taxLabel) && !taxLabels.Contains(taxLabel))
                                        taxLabels.Add(taxLabel);
                                }
                            }
                        }
                    }
                    // Each missing label adds one line. For example, a device reporting only A and
                    // D yields the header followed by 'Insurance tax rate' and 'Tourism tax rate'
                    // on separate lines.
                    pMessage = string.Empty;
                    if (!taxLabels.Contains("A")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Standard tax rate";
                    }
                    if (!taxLabels.Contains("D")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Exempt tax rate";
                    }
                    if (!taxLabels.Contains("I")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Insurance tax rate";
                    }
                    if (!taxLabels.Contains("T")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Tourism tax rate";
                    }
                    if (!string.IsNullOrEmpty(pMessage))
                        pMessage = "Property not registered for the following tax rates:\r\n" + pMessage;
                }
            } catch (Exception ex) {
                Utils.WriteLog(ex, Utils.LogType.System);
            }
            return string.IsNullOrEmpty(pMessage);
        }

        /// <summary>
        /// When a different ESD device is configured, this returns true without any request;
        /// otherwise it is true only when a status reply can be parsed.
        /// </summary>
        public static bool IsESDConnected() {
            return GarletorCache.Interfaces.ESDDeviceID != (int)Enums.ESDDevice.InspurIS100 || getESDStatus(InspurESDInterface.ConnectionType.Network) != null;
        }

        /// <summary>
        /// Command 1 carries only the POS identity fields. The reply is cut and parsed the same way
        /// as a signing reply, and null means no reply, no usable braces or unparseable JSON.
        /// </summary>
        private static JObject getESDStatus(InspurESDInterface.ConnectionType pConnectionType) {
            byte pCommandID = 1;
            string request = doRequest(new JObject() {
                ["PosSerialNumber"] = GarletorCache.Interfaces.ESDPosSerialNumber,
                ["PosVendor"] = GarletorCache.Interfaces.ESDPosVendor,
                ["PosModel"] = "1.0",
                ["PosSoftVersion"] = "IS-100"
            }, pConnectionType, pCommandID);
            if (!string.IsNullOrEmpty(request) && request.IndexOf("{") > 0 && request.LastIndexOf("}") > request.IndexOf("{")) {
                int startIndex = request.IndexOf("{");
                request = request.Substring(startIndex);
                request = request.Substring(0, request.LastIndexOf("}") + 1);
                try {
                    return JObject.Parse(request);
                } catch (Exception ex) {
                    Utils.WriteLog(ex, Utils.LogType.API);
                }
            }
            return null;
        }

        /// <summary>
        /// Only network requests are sent; for any other type the request is still logged and an
        /// empty string is returned. ESDHostName must parse as an IP address. Exceptions are caught
        /// and logged, so an empty result also covers connection and parse failures and a reply
        /// that never arrives.
        /// </summary>
        private static string doRequest(JObject pData, InspurESDInterface.ConnectionType pConnectionType, byte pCommandID) {
            string requestJson = GarletorCache.ConvertJsonToString((object)pData);
            Utils.WriteLog(requestJson, Utils.LogType.API);
            string response = string.Empty;
            if (pConnectionType == InspurESDInterface.ConnectionType.Network) {
                try {
                    byte[] payload = Encoding.UTF8.GetBytes(requestJson);
                    // The frame is two fixed header bytes, the command ID, the payload length as 4
                    // bytes big-endian, the UTF-8 JSON, then a 2-byte big-endian checksum. For
                    // example, a 300-byte payload gets length bytes 00 00 01 2C.
                    byte[] payloadLength = BitConverter.GetBytes(payload.Length);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse((Array)payloadLength);
                    List<byte> lstBytes = new List<byte>();
                    lstBytes.Add((byte)26);
                    lstBytes.Add((byte)93);
                    lstBytes.Add(pCommandID);
                    for (int index = 0; index < payloadLength.Length; ++index)
                        lstBytes.Add(payloadLength[index]);
                    for (int index = 0; index < payload.Length; ++index)
                        lstBytes.Add(payload[index]);
                    // The checksum is computed before it is appended, so it covers the header,
                    // command, length and payload.
                    byte[] crcBytes = cal_crc(lstBytes.ToArray(), lstBytes.ToArray().Length);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse((Array)crcBytes);
                    for (int index = 0; index < crcBytes.Length; ++index)
                        lstBytes.Add(crcBytes[index]);
                    IPAddress address = IPAddress.Parse(GarletorCache.Interfaces.ESDHostName);
                    IPEndPoint pEP = new IPEndPoint(address, GarletorCache.Interfaces.ESDPort);
                    using (Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp)) {
                        socket.Connect((EndPoint)pEP);
                        socket.Send(lstBytes.ToArray());
                        long timeoutMilliseconds = 120000;
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        // The socket is polled in a tight loop for up to 120000 ms. Once any data
                        // is waiting, a 500 ms pause lets more of the reply arrive, then
                        // everything available is read in one Receive; anything arriving later is
                        // not read.
                        while (stopwatch.ElapsedMilliseconds <= timeoutMilliseconds) {
                            if (socket.Available > 0) {
                                Thread.Sleep(500);
                                byte[] buffer = new byte[socket.Available];
                                socket.Receive(buffer);
                                response = Encoding.UTF8.GetString(buffer);
                                break;
                            }
                        }
                        stopwatch.Stop();
                        socket.Shutdown(SocketShutdown.Both);
                    }
                } catch (Exception ex) {
                    Utils.WriteLog(ex, Utils.LogType.API);
                }
            }
            if (!string.IsNullOrEmpty(response))
                Utils.WriteLog(response, Utils.LogType.API);
            return response;
        }

        /// <summary>
        /// Computes a bitwise checksum over the first len bytes, most significant bit first. For
        /// each bit, the register is shifted left and XORed with the constant when bit 15 was set
        /// before the shift, and also XORed with the constant when the data bit is 1. Bits above 15
        /// never feed back into the low 16, so only the low two bytes are returned, in host byte
        /// order from BitConverter. Callers reverse them to big-endian on little-endian hosts.
        /// </summary>
        private static byte[] cal_crc(byte[] ptr, int len) {
            int crc = 0;
            for (int byteIndex = 0; byteIndex < len; ++byteIndex) {
                for (byte bitMask = 128; bitMask > (byte)0; bitMask /= (byte)2) {
                    if ((crc & 32768) != 0) {
                        crc = crc * 2 ^ 98309;
                    } else {
                        crc *= 2;
                    }
                    if (((int)ptr[byteIndex] & (int)bitMask) != 0)
                        crc ^= 98309;
                }
            }
            byte[] bytes = BitConverter.GetBytes(crc);
            byte[] lowBytes = new byte[2];
            if (bytes != null && bytes.Length > 2) {
                for (int index = 0; index < 2; ++index)
                    lowBytes[index] = bytes[index];
            }
            return lowBytes;
        }

        private static void startListening(SerialPort pSerialPort) {
            pSerialPort.Encoding = Encoding.ASCII;
            pSerialPort.Open();
            pSerialPort.ReadTimeout = 3000;
            pSerialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
        }

        private static void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e) {
        }

        private static void sendSocketData(Socket pSocket, string pData) {
            try {
                pSocket.Send(Encoding.ASCII.GetBytes(pData));
            } catch (Exception ex) {
                Utils.WriteLog(ex, Utils.LogType.API);
            }
            Utils.WriteLog("RequestData: " + pData, Utils.LogType.API);
        }

        private static string getSocketData(Socket pSocket) {
            string s = string.Empty;
            try {
                if (pSocket.Available > 0) {
                    byte[] buffer = new byte[1024];
                    pSocket.Receive(buffer);
                    s = Encoding.ASCII.GetString(buffer);
                    Utils.WriteLog("ResponseData: " + s, Utils.LogType.API);
                }
            } catch (Exception ex) {
                Utils.WriteLog(ex, Utils.LogType.API);
            }
            return s;
        }
    }
}
