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

        public enum ConnectionType {
            Serial = 0,
            Network = 1
        }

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
        /// Signs the given invoice first. Only if that succeeds does it retry every unsigned
        /// invoice, credit note and write-off from the ESD start date onward, so a device that is
        /// down does not trigger the backlog pass. Returns early when the invoice has no
        /// transactions.
        /// </summary>
        public static void SignInvoice(SdhInvoice pInvoice, Int32 pExpTransID, SdhTransaction pTran, SdlVenueInfo pActiveVenue) {
            if (GarletorCache.ListIsNullOrEmpty<SdhTransaction>(pInvoice.Transactions))
                return;
            InspurESDInterface.ConnectionType esdConnectionType = ConnectionType.Network;
            if (signInvoice(pInvoice, pExpTransID, pTran, esdConnectionType)) {
                List<SdhInvoice> sdhInvoiceList;
                // Backlog invoices pass -1 as the credit-note id, so they go out as normal sales.
                if (!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(sdhInvoiceList = SdhInvoice.getUnsignedESDInvoices(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhInvoice pInvoice1 in sdhInvoiceList)
                        signInvoice(pInvoice1, -1, (SdhTransaction)null, esdConnectionType);
                }
                // A positive credit-note id marks the transaction type CreditNote and negates the
                // item prices.
                if (!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(sdhInvoiceList = SdhInvoice.getUnsignedESDCredNotes(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhInvoice pInvoice1 in sdhInvoiceList)
                        signInvoice(pInvoice1, 1, (SdhTransaction)null, esdConnectionType);
                }
                List<SdhTransaction> transactionList;
                if (!GarletorCache.ListIsNullOrEmpty<SdhTransaction>(transactionList = SdhInvoice.getUnsignedESDWriteOffs(GarletorCache.Interfaces.ESDStartDate))) {
                    foreach (SdhTransaction pWriteOffTran in transactionList)
                        signInvoice(new SdhInvoice(pWriteOffTran.WriteOff_InvoiceID), -1, pWriteOffTran, esdConnectionType);
                }
            }
        }

        /// <summary>
        /// Builds the device payload and sends it with command 2. A credit-note id above zero or a
        /// write-off transaction makes the request a credit note. Returns true only when the device
        /// returns a QR code, invoice code and invoice number and the confirmation is stored, or
        /// when there are no items and the invoice is simply marked as printed.
        /// </summary>
        private static bool signInvoice(SdhInvoice pInvoice, Int32 pCreditNoteTransID, SdhTransaction pWriteOffTran, InspurESDInterface.ConnectionType pConnectionType) {
            byte pCommandID = (byte)2;
            InspurESDInterface.TransactionType pTransactionType = (pCreditNoteTransID > 0 || pWriteOffTran != null) ? InspurESDInterface.TransactionType.CreditNote : InspurESDInterface.TransactionType.Normal;
            InspurESDInterface.SaleType pSaleType = InspurESDInterface.SaleType.Cash;
            InspurESDInterface.PaymentMode pPaymentMode = InspurESDInterface.PaymentMode.Cash;
            if (GarletorCache.IsLordaliaPC())
                Utils.WriteLog("pInvoice - " + GarletorCache.ConvertJsonToString((object)pInvoice), (Utils.LogType)13);
            JObject data = new JObject()
            {
                ["PosSerialNumber"] = (JToken)GarletorCache.Interfaces.ESDPosSerialNumber,
                ["PosVendor"] = (JToken)GarletorCache.Interfaces.ESDPosVendor,
                ["PosModel"] = (JToken)"1.0",
                ["PosSoftVersion"] = (JToken)"IS-100",
                ["IssueTime"] = (JToken)pInvoice.IssueDate.ToString("yyyyMMddHHmmss"),
                ["TransactionType"] = (JToken)(int)pTransactionType,
                ["PaymentMode"] = (JToken)(int)pPaymentMode,
                ["SaleType"] = (JToken)(int)pSaleType,
                ["LocalPurchaseOrder"] = (JToken)pInvoice.InvoiceID.ToString(),
                ["Cashier"] = (JToken)GarletorCache.UserDisplayName(pInvoice.UserID),
                ["BuyerName"] = (JToken)pInvoice.BuyerRegName,
                ["BuyerTPIN"] = (JToken)pInvoice.BuyerTPIN,
                ["BuyerTaxAccountName"] = (JToken)pInvoice.BuyerTaxAccName,
                ["BuyerAddress"] = (JToken)pInvoice.BuyerAddress,
                ["BuyerTel"] = (JToken)"",
                ["OriginalInvoiceCode"] = (JToken)"",
                ["OriginalInvoiceNumber"] = (JToken)"",
                ["Memo"] = (JToken)"",
                ["Currency-Type"] = (JToken)"",
                ["Conversion-Rate"] = (JToken)0
            };
            if (GarletorCache.ActiveVenue.ActivateForeignCurrency) {
                SdhCurrency venueAltCurrency = SdhCurrencies.GetVenueAltCurrency();
                if (venueAltCurrency != (SdhCurrency)null) {
                    data["Currency-Type"] = (JToken)venueAltCurrency.Symbol;
                    data["Conversion-Rate"] = (JToken)venueAltCurrency.ExchangeRate;
                }
            }
            // Credit notes must reference the device codes of the original invoice, so that
            // invoice has to have been signed first.
            if (pTransactionType == InspurESDInterface.TransactionType.CreditNote || pTransactionType == InspurESDInterface.TransactionType.DebitNote) {
                data["OriginalInvoiceCode"] = (JToken)pInvoice.ESDInvoiceCode;
                data["OriginalInvoiceNumber"] = (JToken)pInvoice.ESDInvoiceNumber;
                if (pWriteOffTran != null)
                    data["Memo"] = (JToken)("Write off of Invoice #" + pInvoice.InvoiceID.ToString());
                else
                    data["Memo"] = (JToken)("Credit Note of Invoice #" + pInvoice.InvoiceID.ToString());
            }
            List<Structs.LevyInfo> pLevyInfo = SdhLevies.LoadAll(false);
            JArray jarray = new JArray();
            if (pWriteOffTran != null) {
                // Only a zero or negative write-off amount is sent. A positive amount returns
                // false without contacting the device.
                if (pWriteOffTran.Amount > Decimal.Zero)
                    return false;
                JArray jarray1 = new JArray();
                if (pWriteOffTran.Tax1 == Decimal.Zero)
                    jarray1.Add((JToken)"D");
                else
                    jarray1.Add((JToken)"A");
                // The net line is amount minus tax. For example, -116.00 with tax -16.00 gives
                // -100.00.
                decimal num1 = roundDecimal(pWriteOffTran.Amount - pWriteOffTran.Tax1);
                decimal num2 = num1;
                JObject jobject = new JObject()
                {
                    ["ItemId"] = (JToken)pWriteOffTran.TransactionID,
                    ["Description"] = (JToken)pWriteOffTran.Comments,
                    ["BarCode"] = (JToken)"",
                    ["Quantity"] = (JToken)1,
                    ["UnitPrice"] = (JToken)num2,
                    ["Discount"] = (JToken)0,
                    ["TaxLabels"] = (JToken)jarray1,
                    ["TotalAmount"] = (JToken)num1,
                    ["isTaxInclusive"] = (JToken)false,
                    ["RRP"] = (JToken)0
                };
                jarray.Add((JToken)jobject);
            } else {
                for (int index = 0; index < pInvoice.Transactions.Count; ++index) {
                    // Levy lines are skipped here because they are folded into their source line
                    // below. Negative lines are sent only for credit notes, and on credit notes
                    // only lines that are zero or negative are sent.
                    if (pInvoice.Transactions[index].LevyID <= 0 && (pInvoice.Transactions[index].Amount >= Decimal.Zero || pTransactionType == InspurESDInterface.TransactionType.CreditNote) && (!(pInvoice.Transactions[index].Amount > Decimal.Zero) || pTransactionType != InspurESDInterface.TransactionType.CreditNote)) {
                        SdhProduct product = (SdhProduct)null;
                        if (pInvoice.Transactions[index].ProductID > 0)
                            product = GarletorCache.GetProduct(pInvoice.Transactions[index].ProductID);
                        decimal num1 = 0M;
                        decimal num2 = 0M;
                        decimal num3 = 0M;
                        // Totals the levy lines linked to this transaction, sorting each into
                        // insurance (num2), tourism (num1) or VAT (num3). A levy is matched by
                        // name or description, or by a percentage of 3, 1.5 or 16. Only the first
                        // levy definition that matches is used.
                        for (int pLevyID = 0; pLevyID < pInvoice.Transactions.Count; ++pLevyID) {
                            if (pInvoice.Transactions[pLevyID].LevyID > 0 && pInvoice.Transactions[pLevyID].LevySource_TransactionID == pInvoice.Transactions[index].TransactionID) {
                                for (int index1 = 0; index1 < pLevyInfo.Count; ++index1) {
                                    if (pLevyInfo[index1].mLevyID == pInvoice.Transactions[pLevyID].LevyID) {
                                        string lower1 = pLevyInfo[index1].mName.ToLower();
                                        string lower2 = pLevyInfo[index1].mDescription.ToLower();
                                        Enums.LevyAmountTypes? mAmountType;
                                        int num4;
                                        if (!(lower1.Contains("insurance") | lower2.Contains("insurance"))) {
                                            double mAmount = pLevyInfo[index1].mAmount;
                                            mAmountType = pLevyInfo[index1].mAmountType;
                                            Enums.LevyAmountTypes levyAmountType = Enums.LevyAmountTypes.Percentage;
                                            num4 = mAmountType.GetValueOrDefault() == levyAmountType & mAmountType.HasValue ? (mAmount == 3.0 ? 1 : 0) : 0;
                                        } else
                                            num4 = 1;
                                        if (num4 != 0) {
                                            num2 += pInvoice.Transactions[pLevyID].Amount;
                                            break;
                                        }
                                        if (!(lower1.Contains("tourism") | lower2.Contains("tourism"))) {
                                            double mAmount = pLevyInfo[index1].mAmount;
                                            mAmountType = pLevyInfo[index1].mAmountType;
                                            Enums.LevyAmountTypes levyAmountType = Enums.LevyAmountTypes.Percentage;
                                            num4 = mAmountType.GetValueOrDefault() == levyAmountType & mAmountType.HasValue ? (mAmount == 1.5 ? 1 : 0) : 0;
                                        } else
                                            num4 = 1;
                                        if (num4 != 0) {
                                            num1 += pInvoice.Transactions[pLevyID].Amount;
                                            break;
                                        }
                                        if ((lower1.Contains("vat") | lower2.Contains("vat")) || (pLevyInfo[index1].mAmount == 16.0 && pLevyInfo[index1].mAmountType == Enums.LevyAmountTypes.Percentage)) {
                                            num3 += pInvoice.Transactions[pLevyID].Amount;
                                            break;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        JArray jarray1 = new JArray();
                        if (num1 > Decimal.Zero)
                            jarray1.Add((JToken)"T");
                        if (num2 > Decimal.Zero)
                            jarray1.Add((JToken)"I");
                        // An explicit tax label on the transaction takes priority. Otherwise D is
                        // used when there is neither tax nor VAT, and A is used when there is.
                        if (!string.IsNullOrEmpty(pInvoice.Transactions[index].TaxLabel))
                            jarray1.Add((JToken)pInvoice.Transactions[index].TaxLabel);
                        else if (pInvoice.Transactions[index].Tax1 == Decimal.Zero && num3 == Decimal.Zero)
                            jarray1.Add((JToken)"D");
                        else
                            jarray1.Add((JToken)"A");
                        // A quantity of zero or less is forced to 1. This changes the loaded
                        // transaction object and prevents division by zero below.
                        if (pInvoice.Transactions[index].Quantity <= 0)
                            pInvoice.Transactions[index].Quantity = 1;
                        decimal num5 = pInvoice.Transactions[index].UnitPrice;
                        if (num5 < Decimal.Zero)
                            num5 *= Decimal.MinusOne;
                        // When no VAT levy line was found, the transaction's own Tax1 is used as
                        // the VAT amount.
                        if (pInvoice.Transactions[index].Tax1 != Decimal.Zero && num3 == Decimal.Zero)
                            num3 = pInvoice.Transactions[index].Tax1;
                        if (num3 < Decimal.Zero)
                            num3 *= Decimal.MinusOne;
                        // The net unit price is unit price minus VAT per unit. For example, a unit
                        // price of 116.00 with VAT 32.00 over 2 units gives 100.00.
                        decimal num6 = roundDecimal(num5 - num3 / (Decimal)pInvoice.Transactions[index].Quantity);
                        decimal num7 = num6;
                        // Each unit is sent as a separate item with quantity 1.
                        for (int index1 = 0; index1 < pInvoice.Transactions[index].Quantity; ++index1) {
                            JObject jobject = new JObject()
                            {
                                ["ItemId"] = (JToken)pInvoice.Transactions[index].TransactionID,
                                ["Description"] = (JToken)pInvoice.Transactions[index].Comments,
                                ["BarCode"] = (JToken)(product != (SdhProduct)null ? product.BarCode : ""),
                                ["Quantity"] = (JToken)1,
                                ["UnitPrice"] = (JToken)((pCreditNoteTransID > 0 ? -1M : 1M) * num6),
                                ["Discount"] = (JToken)0,
                                ["TaxLabels"] = (JToken)jarray1,
                                ["TotalAmount"] = (JToken)((pCreditNoteTransID > 0 ? -1M : 1M) * num7),
                                ["isTaxInclusive"] = (JToken)false,
                                ["RRP"] = (JToken)(product != (SdhProduct)null ? product.RRP : Decimal.Zero)
                            };
                            jarray.Add((JToken)jobject);
                        }
                    }
                }
            }
            data["Items"] = (JToken)jarray;
            // When nothing qualifies to be sent, the invoice is marked as printed and saved
            // without contacting the device, so it drops out of the unsigned lists.
            if (jarray == null || jarray.Count <= 0) {
                pInvoice.ESDPrinted = true;
                string pError;
                return pInvoice.SaveInvoice(pInvoice.UserID, out pError);
            }
            string request = doRequest(data, pConnectionType, pCommandID);
            // The reply may have framing bytes before the JSON, so the text from the first "{" to
            // the last "}" is taken. A reply that starts directly with "{" (index 0) is rejected
            // by this check.
            if (!string.IsNullOrEmpty(request) && request.IndexOf("{") > 0 && request.LastIndexOf("}") > request.IndexOf("{")) {
                int startIndex = request.IndexOf("{");
                request = request.Substring(startIndex);
                request = request.Substring(0, request.LastIndexOf("}") + 1);
                JObject jobject;
                try {
                    jobject = JObject.Parse(request);
                } catch (Exception ex) {
                    Utils.WriteLog(ex, (Utils.LogType)6);
                    return false;
                }
                if ((object)jobject["VerificationQRCode"] != null && (object)jobject["InvoiceCode"] != null && (object)jobject["InvoiceNumber"] != null) {
                    int pWriteOffTransactionId = pWriteOffTran != null ? pWriteOffTran.TransactionID : -1;
                    JToken jtoken = jobject["VerificationQRCode"];
                    string pVerificationQRCode = jtoken == null ? null : jtoken.ToString();
                    jtoken = jobject["InvoiceCode"];
                    string pESDInvoiceCode = jtoken == null ? null : jtoken.ToString();
                    jtoken = jobject["InvoiceNumber"];
                    string pESDInvoiceNumber = jtoken == null ? null : jtoken.ToString();
                    jtoken = jobject["FiscalCode"];
                    // FiscalCode may be missing from the reply, in which case no fiscal code is stored.
                    string pESDCode = jtoken == null ? null : jtoken.ToString();
                    int num = pCreditNoteTransID > 0 ? 1 : 0;
                    return SdhInvoice.UpdateESDConfirmation(pInvoice.InvoiceID, pVerificationQRCode, pESDInvoiceCode, pESDInvoiceNumber, pESDCode, num != 0, pWriteOffTransactionId);
                }
            }
            return false;
        }

        private static decimal roundDecimal(decimal pAmount) {
            // Money is rounded to 2 decimals with halves going away from zero. For example, 2.345
            // becomes 2.35.
            return Decimal.Round(pAmount, 2, MidpointRounding.AwayFromZero);
        }

        public static bool CheckESDStatus(out string pMessage) {
            pMessage = "Could not retrieve status from device";
            try {
                JObject esdStatus;
                if ((object)(esdStatus = getESDStatus(InspurESDInterface.ConnectionType.Network)) != null) {
                    List<string> stringList1 = new List<string>();
                    if ((object)esdStatus["TaxInfo"] != null) {
                        foreach (JToken jtoken1 in (IEnumerable<JToken>)esdStatus["TaxInfo"]) {
                            if ((object)jtoken1[(object)"Category"] != null) {
                                foreach (JToken jtoken2 in (IEnumerable<JToken>)jtoken1[(object)"Category"]) {
                                    string str = (object)jtoken2[(object)"TaxLabel"] == null ? "" : jtoken2[(object)"TaxLabel"].ToString();
                                    if (!string.IsNullOrEmpty(str) && !stringList1.Contains(str))
                                        stringList1.Add(str);
                                }
                            }
                        }
                    }
                    pMessage = string.Empty;
                    if (!stringList1.Contains("A")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Standard tax rate";
                    }
                    if (!stringList1.Contains("D")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Exempt tax rate";
                    }
                    if (!stringList1.Contains("I")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Insurance tax rate";
                    }
                    if (!stringList1.Contains("T")) {
                        if (!string.IsNullOrEmpty(pMessage))
                            pMessage += "\r\n";
                        pMessage += "Tourism tax rate";
                    }
                    if (!string.IsNullOrEmpty(pMessage))
                        pMessage = "Property not registered for the following tax rates:\r\n" + pMessage;
                }
            } catch (Exception ex) {
                Utils.WriteLog(ex, (Utils.LogType)5);
            }
            return string.IsNullOrEmpty(pMessage);
        }

        public static bool IsESDConnected() {
            // Devices other than id 2 are always treated as connected. Device 2 is connected only
            // if a status request gets a reply.
            return GarletorCache.Interfaces.ESDDeviceID != 2 || getESDStatus(InspurESDInterface.ConnectionType.Network) != (JObject)null;
        }

        private static JObject getESDStatus(InspurESDInterface.ConnectionType pConnectionType) {
            byte pCommandID = (byte)1;
            string request = doRequest(new JObject() {
                ["PosSerialNumber"] = (JToken)GarletorCache.Interfaces.ESDPosSerialNumber,
                ["PosVendor"] = (JToken)GarletorCache.Interfaces.ESDPosVendor,
                ["PosModel"] = (JToken)"1.0",
                ["PosSoftVersion"] = (JToken)"IS-100"
            }, pConnectionType, pCommandID);
            if (!string.IsNullOrEmpty(request) && request.IndexOf("{") > 0 && request.LastIndexOf("}") > request.IndexOf("{")) {
                int startIndex = request.IndexOf("{");
                request = request.Substring(startIndex);
                request = request.Substring(0, request.LastIndexOf("}") + 1);
                try {
                    return JObject.Parse(request);
                } catch (Exception ex) {
                    Utils.WriteLog(ex, (Utils.LogType)6);
                }
            }
            return (JObject)null;
        }

        /// <summary>
        /// Frames the request as two header bytes, the command id, a big-endian 4-byte payload
        /// length, the UTF-8 JSON payload, then a 2-byte CRC computed over everything before it.
        /// Only the network path sends anything; any other connection type returns an empty string.
        /// </summary>
        private static string doRequest(JObject pData, InspurESDInterface.ConnectionType pConnectionType, byte pCommandID) {
            string str = GarletorCache.ConvertJsonToString((object)pData);
            Utils.WriteLog(str, (Utils.LogType)6);
            string str1 = string.Empty;
            if (pConnectionType == InspurESDInterface.ConnectionType.Network) {
                try {
                    byte[] bytes1 = Encoding.UTF8.GetBytes(str);
                    byte[] bytes2 = BitConverter.GetBytes(bytes1.Length);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse((Array)bytes2);
                    List<byte> lstBytes = new List<byte>();
                    lstBytes.Add((byte)26);
                    lstBytes.Add((byte)93);
                    lstBytes.Add(pCommandID);
                    for (int index = 0; index < bytes2.Length; ++index)
                        lstBytes.Add(bytes2[index]);
                    for (int index = 0; index < bytes1.Length; ++index)
                        lstBytes.Add(bytes1[index]);
                    byte[] bytes3 = cal_crc(lstBytes.ToArray(), lstBytes.ToArray().Length);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse((Array)bytes3);
                    for (int index = 0; index < bytes3.Length; ++index)
                        lstBytes.Add(bytes3[index]);
                    IPAddress address = IPAddress.Parse(GarletorCache.Interfaces.ESDHostName);
                    IPEndPoint pEP = new IPEndPoint(address, GarletorCache.Interfaces.ESDPort);
                    using (Socket socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp)) {
                        socket.Connect((EndPoint)pEP);
                        socket.Send(lstBytes.ToArray());
                        // Busy-waits up to 120 seconds for the first data to arrive. It then
                        // sleeps 500 ms so more of the reply can arrive, and reads whatever is
                        // available in a single receive. A reply still arriving after that is cut
                        // short.
                        long num2 = 120000;
                        Stopwatch stopwatch = new Stopwatch();
                        stopwatch.Start();
                        while (stopwatch.ElapsedMilliseconds <= num2) {
                            if (socket.Available > 0) {
                                Thread.Sleep(500);
                                byte[] buffer = new byte[socket.Available];
                                socket.Receive(buffer);
                                str1 = Encoding.UTF8.GetString(buffer);
                                break;
                            }
                        }
                        stopwatch.Stop();
                        socket.Shutdown(SocketShutdown.Both);
                    }
                } catch (Exception ex) {
                    Utils.WriteLog(ex, (Utils.LogType)6);
                }
            }
            if (!string.IsNullOrEmpty(str1))
                Utils.WriteLog(str1, (Utils.LogType)6);
            return str1;
        }

        /// <summary>
        /// CRC over the first len bytes using the polynomial constant shown. The result is the low
        /// two bytes of the int in machine order, which the caller reverses on little-endian
        /// machines.
        /// </summary>
        private static byte[] cal_crc(byte[] ptr, int len) {
            int num = 0;
            for (int index1 = 0; index1 < len; ++index1) {
                for (byte index2 = 128; index2 > (byte)0; index2 /= (byte)2) {
                    if ((num & 32768) != 0) {
                        num = num * 2 ^ 98309;
                    } else {
                        num *= 2;
                    }
                    if (((int)ptr[index1] & (int)index2) != 0)
                        num ^= 98309;
                }
            }
            byte[] bytes = BitConverter.GetBytes(num);
            byte[] numArray = new byte[2];
            if (bytes != null && bytes.Length > 2) {
                for (int index = 0; index < 2; ++index)
                    numArray[index] = bytes[index];
            }
            return numArray;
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
                Utils.WriteLog(ex, (Utils.LogType)6);
            }
            Utils.WriteLog("RequestData: " + pData, (Utils.LogType)6);
        }

        private static string getSocketData(Socket pSocket) {
            string s = string.Empty;
            try {
                if (pSocket.Available > 0) {
                    byte[] buffer = new byte[1024];
                    // Reads at most 1024 bytes. The whole buffer is decoded, so unused bytes come
                    // through as NUL characters.
                    pSocket.Receive(buffer);
                    s = Encoding.ASCII.GetString(buffer);
                    Utils.WriteLog("ResponseData: " + s, (Utils.LogType)6);
                }
            } catch (Exception ex) {
                Utils.WriteLog(ex, (Utils.LogType)6);
            }
            return s;
        }
    }
}
