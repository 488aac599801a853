/*
 * Builds tax-invoice messages from the app's invoice and transaction objects and posts them as
 * JSON to an ESD service. SignInvoice is the entry point: it calls logIn, then signInvoice for the
 * given invoice, which turns the transactions into goods, tax and payment arrays and sends them.
 * When that call returns true, SignInvoice also works through the backlog of unsigned invoices,
 * credit notes and write-offs since GarletorCache.Interfaces.ESDStartDate. Every outgoing message
 * passes through doRequest, which wraps it in a globalInfo envelope and posts it to the host and
 * port in GarletorCache.Interfaces. The class keeps no state of its own and reads configuration,
 * user names and tax data from GarletorCache. The remaining helpers look up interface codes,
 * serialise JSON, round amounts, compute a checksum and handle serial and socket I/O.
 */
namespace BelraBex
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using System.Net.NetworkInformation;
    using System.IO.Ports;
    using SBase;
    using System.Text;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;

    /// <summary>
    /// Summary description for EfrisESDInterface
    /// </summary>
    public class EfrisESDInterface
    {
        #region Enums

        /// <summary>
        /// Maps a zero-based position to a letter. signInvoice casts the current PayWay count to it
        /// and lower-cases the name, so payment entries are labelled "a", "b", "c" and so on; a
        /// count past 25 has no name and would print as its number.
        /// </summary>
        private enum Alphabet
        {
            A = 0,
            B = 1,
            C = 2,
            D = 3,
            E = 4,
            F = 5,
            G = 6,
            H = 7,
            I = 8,
            J = 9,
            K = 10,
            L = 11,
            M = 12,
            N = 13,
            O = 14,
            P = 15,
            Q = 16,
            R = 17,
            S = 18,
            T = 19,
            U = 20,
            V = 21,
            W = 22,
            X = 23,
            Y = 24,
            Z = 25
        }

        public enum ConnectionType
        {
            Serial = 0,
            Network = 1
        }

        /// <summary>
        /// Service operations. getInterfaceCode turns each one into the code string that goes in a
        /// request's globalInfo.
        /// </summary>
        private enum InterfaceCode
        {
            GetServerTime,
            ClientInitialize,
            LogIn,
            GetKeyAndSignature,
            ForgetPassword,
            InvoiceReceipt,
            QueryInvoiceReceipt,
            InvoiceDetails,
            BillingUpload,
            CreditApplication,
            CreditNoteAppList,
            CreditNoteAppDetail,
            CreditNoteAppIssueApproval,
            CreditNoteAppCancel,
            SysDictUpdate,
            ZreportUpload,
            InvReconciliation,
            QueryCreditNoteAppDetail,
            QueryTaxInfoByTIN,
            VoidCreditNoteApp,
            AcqExchangeRate,
            QueryCancelCreditNote,
            QueryCommodityCat,
            QueryCommodityCatPag,
            QueryExciseDuty,
            GetAllExchangeRates,
            GoodsEnquiry,
            QueryStockQtyByGoodsID,
            BatchInvUpload,
            GoodsUpload,
            GoodsStockMaintain,
            UplExcLog,
            TCSUpgrSysFileDownl,
            QueryComCatMainBy,
            GetTCSLatestVer,
            CertificatePubKeyUpload,
            CheckTypeOfTaxpayer,
            GetAllBranches,
            GoodsStockTransfer,
            GoodsInqByCode
        }

        private enum PaymentMode
        {
            Cash = 0,
            Card,
            Cheque,
            EFT
        }

        private enum SaleType
        {
            Cash,
            Credit
        }

        private enum TransactionType
        {
            Normal,
            CreditNote,
            DebitNote
        }
        #endregion Enums

        #region Public Functions

        /// <summary>
        /// Signs one invoice and, if that succeeds, retries every unsigned document since the
        /// configured ESD start date with the same venue and user.
        /// </summary>
        public static void SignInvoice(SdhInvoice pInvoice, int pExpTransID, SdhTransaction pTran, SdlVenueInfo pActiveVenue, int pActiveUserID)
        {
            // An invoice with no transactions is skipped before any login or network call.
            if (GarletorCache.ListIsNullOrEmpty<SdhTransaction>(pInvoice.Transactions))
            {
                return;
            }

            // Nothing is signed unless logIn reports success.
            if(logIn(pActiveVenue, pActiveUserID))
            {
                // The backlog pass below runs only when signInvoice returns true for the current
                // invoice. That happens on its save-only path, where the invoice has no goods
                // lines.
                if(signInvoice(pInvoice, pExpTransID, pTran, pActiveVenue, pActiveUserID))
                {
                    // Unsigned invoices are retried with credit-note ID -1 and no write-off
                    // transaction.
                    List<SdhInvoice> lUnsigneInvoices = SdhInvoice.getUnsignedESDInvoices(GarletorCache.Interfaces.ESDStartDate);
                    if(!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(lUnsigneInvoices))
                    {
                        foreach (SdhInvoice tInv in lUnsigneInvoices)
                        {
                            signInvoice(tInv, -1, null, pActiveVenue, pActiveUserID);
                        }
                    }

                    // Unsigned credit notes go through the same call but pass 1 as the credit-note
                    // transaction ID.
                    lUnsigneInvoices = SdhInvoice.getUnsignedESDCredNotes(GarletorCache.Interfaces.ESDStartDate);
                    if(!GarletorCache.ListIsNullOrEmpty<SdhInvoice>(lUnsigneInvoices))
                    {
                        foreach (SdhInvoice tInv in lUnsigneInvoices)
                        {
                            signInvoice(tInv, 1, null, pActiveVenue, pActiveUserID);
                        }
                    }

                    // Each unsigned write-off is wrapped in an SdhInvoice built from its
                    // WriteOff_InvoiceID. The transaction itself is passed along, which sends
                    // signInvoice down its write-off branch.
                    List<SdhTransaction> lUnsignedWOs = SdhInvoice.getUnsignedESDWriteOffs(GarletorCache.Interfaces.ESDStartDate);
                    if (!GarletorCache.ListIsNullOrEmpty<SdhTransaction>(lUnsignedWOs))
                    {
                        foreach (SdhTransaction tWO in lUnsignedWOs)
                        {
                            signInvoice(new SdhInvoice(tWO.WriteOff_InvoiceID), -1, tWO, pActiveVenue, pActiveUserID);
                        }
                    }
                }
            }
        }

        #endregion Public Functions

        #region Private Functions
        /// <summary>
        /// Determine the interface code based on the interface being accessed
        /// </summary>
        /// <param name="pCode"></param>
        /// <returns></returns>
        private static string getInterfaceCode(InterfaceCode pCode)
        {
            // Maps each InterfaceCode, in declaration order, to "T101" through "T139"; for
            // example, LogIn gives "T103". GoodsInqByCode is the exception and gets "T144". Any
            // value outside the enum falls to default and yields an empty string.
            switch (pCode)
            {
                case InterfaceCode.GetServerTime:
                    {
                        return "T101";
                    }
                case InterfaceCode.ClientInitialize:
                    {
                        return "T102";
                    }
                case InterfaceCode.LogIn:
                    {
                        return "T103";
                    }

                case InterfaceCode.GetKeyAndSignature:
                    {
                        return "T104";
                    }

                case InterfaceCode.ForgetPassword:
                    {
                        return "T105";
                    }

                case InterfaceCode.InvoiceReceipt:
                    {
                        return "T106";
                    }

                case InterfaceCode.QueryInvoiceReceipt:
                    {
                        return "T107";
                    }

                case InterfaceCode.InvoiceDetails:
                    {
                        return "T108";
                    }

                case InterfaceCode.BillingUpload:
                    {
                        return "T109";
                    }

                case InterfaceCode.CreditApplication:
                    {
                        return "T110";
                    }

                case InterfaceCode.CreditNoteAppList:
                    {
                        return "T111";
                    }

                case InterfaceCode.CreditNoteAppDetail:
                    {
                        return "T112";
                    }

                case InterfaceCode.CreditNoteAppIssueApproval:
                    {
                        return "T113";
                    }

                case InterfaceCode.CreditNoteAppCancel:
                    {
                        return "T114";
                    }

                case InterfaceCode.SysDictUpdate:
                    {
                        return "T115";
                    }
                case InterfaceCode.ZreportUpload:
                    {
                        return "T116";
                    }

                case InterfaceCode.InvReconciliation:
                    {
                        return "T117";
                    }

                case InterfaceCode.QueryCreditNoteAppDetail:
                    {
                        return "T118";
                    }

                case InterfaceCode.QueryTaxInfoByTIN:
                    {
                        return "T119";
                    }

                case InterfaceCode.VoidCreditNoteApp:
                    {
                        return "T120";
                    }

                case InterfaceCode.AcqExchangeRate:
                    {
                        return "T121";
                    }

                case InterfaceCode.QueryCancelCreditNote:
                    {
                        return "T122";
                    }

                case InterfaceCode.QueryCommodityCat:
                    {
                        return "T123";
                    }

                case InterfaceCode.QueryCommodityCatPag:
                    {
                        return "T124";
                    }

                case InterfaceCode.QueryExciseDuty:
                    {
                        return "T125";
                    }

                case InterfaceCode.GetAllExchangeRates:
                    {
                        return "T126";
                    }

                case InterfaceCode.GoodsEnquiry:
                    {
                        return "T127";
                    }

                case InterfaceCode.QueryStockQtyByGoodsID:
                    {
                        return "T128";
                    }

                case InterfaceCode.BatchInvUpload:
                    {
                        return "T129";
                    }

                case InterfaceCode.GoodsUpload:
                    {
                        return "T130";
                    }

                case InterfaceCode.GoodsStockMaintain:
                    {
                        return "T131";
                    }

                case InterfaceCode.UplExcLog:
                    {
                        return "T132";
                    }

                case InterfaceCode.TCSUpgrSysFileDownl:
                    {
                        return "T133";
                    }

                case InterfaceCode.QueryComCatMainBy:
                    {
                        return "T134";
                    }

                case InterfaceCode.GetTCSLatestVer:
                    {
                        return "T135";
                    }

                case InterfaceCode.CertificatePubKeyUpload:
                    {
                        return "T136";
                    }

                case InterfaceCode.CheckTypeOfTaxpayer:
                    {
                        return "T137";
                    }

                case InterfaceCode.GetAllBranches:
                    {
                        return "T138";
                    }

                case InterfaceCode.GoodsStockTransfer:
                    {
                        return "T139";
                    }

                case InterfaceCode.GoodsInqByCode:
                    {
                        return "T144";
                    }

                default:
                    {
                        return "";
                    }
            }
        }


        #region API Calls

        /// <summary>
        /// Login to the ESD interface
        /// </summary>
        /// <param name="pActiveVenue"></param>
        /// <param name="pActiveUserID"></param>
        /// <returns></returns>
        private static bool logIn(SdlVenueInfo pActiveVenue, int pActiveUserID)
        {
            // This codeType 0 / zipCode 0 block matches the DataDescription that signInvoice
            // sends.
            JObject lDataDescription = new JObject() { { "codeType", 0 }, { "zipCode", 0 } };
            // The POS serial number goes in the signature field, with empty content. The reply
            // string from doRequest is discarded, and doRequest logs and swallows its own
            // exceptions.
            doRequest(new JObject() { { "signature", GarletorCache.Interfaces.ESDPosSerialNumber }, { "content", "" }, { "dataDescription", lDataDescription } }, pActiveVenue, pActiveUserID);

            // Reports true once the request call returns, whatever the reply was.
            return true;
        }

        /// <summary>
        /// Invoice the transaction
        /// </summary>
        /// <param name="pInvoice"></param>
        /// <param name="pActiveVenue"></param>
        /// <returns></returns>
        private static bool signInvoice(SdhInvoice pInvoice, int pCreditNoteTransID, SdhTransaction pWriteOffTran, SdlVenueInfo pActiveVenue, int pActiveUserID)
        {
            // The full invoice is dumped to the Dev2 log only on machines where IsLordaliaPC is
            // true.
            if (GarletorCache.IsLordaliaPC())
            {
                Utils.WriteLog("pInvoice - " + GarletorCache.ConvertJsonToString(pInvoice), Utils.LogType.Dev2);
            }

            // The operator name has its spaces removed and is cut to its first 20 characters, so a
            // 25-character name without spaces keeps only its first 20. A null or empty name
            // passes through unchanged.
            string lFirstLastName = GarletorCache.GetUserFirstLastName(pActiveUserID);
            if (!string.IsNullOrEmpty(lFirstLastName))
            {
                lFirstLastName = lFirstLastName.Replace(" ", "");
                if (lFirstLastName.Length > 20)
                {
                    lFirstLastName = lFirstLastName.Substring(0, 20);
                }
            }

            // Takes the physical address of the first interface that is up and not loopback; the
            // result is null if none qualifies.
            String lMACAddress = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select((nic) => { return nic.GetPhysicalAddress().ToString(); }).FirstOrDefault();

            JArray lTaxDetails = new JArray();

            // Stays null until a payment row is found, so the PayWay key is added to the payload
            // only when payments exist.
            JArray lPayWay = null;

            // Replaces the invoice's own Transactions list with a copy sorted by ProductID,
            // highest first. The loop index below, and so each goods orderNumber, refers to this
            // sorted order.
            pInvoice.Transactions = pInvoice.Transactions.OrderByDescending(T => T.ProductID).ToList();

            // Tax IDs already summarised, so each Tax1ID yields exactly one taxDetails entry.
            List<int> lTaxIDs = new List<int>();

            // Running totals over goods lines only, with payment rows excluded. The summary's net
            // amount is derived later as gross minus tax.
            decimal lGrossAmount = 0m, lTaxAmt = 0m;

            // Counts only lines sent with qty and unitPrice, which are the positive-amount lines.
            int lItemCount = 0;

            SdhLevies.LoadAll(false);

            JArray lGoodsDetail = new JArray();
            // A write-off replaces the invoice's own lines entirely and becomes the single goods
            // line and the single tax entry.
            if (pWriteOffTran != null)
            {
                // Positive write-offs are not signed, and the caller gets false.
                if (pWriteOffTran.Amount > 0)
                    return false;

                lGrossAmount += pWriteOffTran.Amount;
                lTaxAmt += pWriteOffTran.Tax1;

                // A write-off that reaches here is zero or negative, so this flag stays 0. The
                // line is sent as a discount with the " (discount)" suffix, no qty or unitPrice,
                // and no itemCount increment.
                int lDiscountFlag = 0;
                if (pWriteOffTran.Amount > 0)
                {
                    lDiscountFlag = 2;
                }

                //goodsDetails
                JObject lGoodsWODtls = new JObject() { { "item", pWriteOffTran.Comments + (lDiscountFlag > 0 ? "": " (discount)")}, { "total", pWriteOffTran.Amount },
                { "taxRate", pWriteOffTran.Tax1Perc / 100 }, { "tax", pWriteOffTran.Tax1 }, { "orderNumber", 0 }, { "discountFlag", lDiscountFlag }, { "deemedFlag", 2},
                { "exciseFlag", 2}, { "goodsCategoryId", "" } };

                if (lDiscountFlag > 0)
                {
                    lGoodsWODtls["qty"] = pWriteOffTran.Quantity;
                    lGoodsWODtls["unitPrice"] = pWriteOffTran.UnitPrice;
                    lItemCount += 1;
                }

                lGoodsDetail.Add(lGoodsWODtls);

                //cumulativity of all transactions with the same tax rate multiple times in the tax list is not allowed
                Structs.TaxInfo lTaxInfo = GarletorCache.GetTaxInfo(pWriteOffTran.Tax1ID);
                // The tax entry's net is the amount less tax. For example, Amount -50 and Tax1 -8
                // give netAmount -42, grossAmount -50 and taxAmount -8.
                lTaxDetails.Add(new JObject()
                {
                    { "taxCategory", "standard" },
                    { "taxRateName", lTaxInfo.mName },
                    { "taxRate", lTaxInfo.mPercentage },
                    { "netAmount", pWriteOffTran.Amount - pWriteOffTran.Tax1},
                    { "grossAmount", pWriteOffTran.Amount},
                    { "taxAmount", pWriteOffTran.Tax1 }
                });
            }
            else
            {
                for (int T = 0; T < pInvoice.Transactions.Count; T++)
                {
                    // Rows with a payment type become PayWay entries; every other row becomes a
                    // goods line.
                    if (pInvoice.Transactions[T].PaymentTypeID > 0)
                    {
                        int lPaymentMode = 0;
                        // PaymentTypeID 1 and any unlisted ID map to 102, 3 maps to 103, 4, 8 and
                        // 12 map to 107, and 2 and 7 map to 106.
                        switch (pInvoice.Transactions[T].PaymentTypeID)
                        {
                            case 1:
                                lPaymentMode = 102;
                                break;
                            case 3:
                                lPaymentMode = 103;
                                break;
                            case 4:
                            case 8:
                            case 12:
                                lPaymentMode = 107;
                                break;
                            case 2:
                            case 7:
                                lPaymentMode = 106;
                                break;
                            default:
                                lPaymentMode = 102;
                                break;
                        }

                        if(lPaymentMode <= 0)
                        {
                            lPaymentMode = 102;
                        }

                        if(lPayWay == null)
                        {
                            lPayWay = new JArray();
                        }

                        // The stored payment amount is negated, so a row of -100 is sent as 100.
                        // orderNumber is the letter for the entry's position: "a" for the first
                        // payment, "b" for the second.
                        lPayWay.Add(new JObject() { 
                            { "paymentMode", lPaymentMode },
                            { "paymentAmount", -1 * pInvoice.Transactions[T].Amount },
                            { "orderNumber", ((Alphabet)lPayWay.Count).ToString().ToLower() }
                        });
                    }
                    else
                    {
                        lGrossAmount += pInvoice.Transactions[T].Amount;
                        lTaxAmt += pInvoice.Transactions[T].Tax1;

                        int lDiscountFlag = 0;
                        // Positive amounts are ordinary sales: flag 2, with qty and unitPrice,
                        // counted in itemCount. Zero or negative amounts are sent as discount
                        // lines with flag 0 and the " (discount)" suffix on the item text.
                        if (pInvoice.Transactions[T].Amount > 0)
                        {
                            lDiscountFlag = 2;
                        }

                        //goodsDetails
                        JObject lGoodsDtls = new JObject() { { "item", pInvoice.Transactions[T].Comments + (lDiscountFlag > 0 ? "": " (discount)")}, { "total", pInvoice.Transactions[T].Amount },
                        { "taxRate", pInvoice.Transactions[T].Tax1Perc / 100 }, { "tax", pInvoice.Transactions[T].Tax1 }, { "orderNumber", T }, { "discountFlag", lDiscountFlag },
                    { "deemedFlag", 2}, { "exciseFlag", 2}, { "goodsCategoryId", "" } };

                        if (lDiscountFlag > 0)
                        {
                            lGoodsDtls["qty"] = pInvoice.Transactions[T].Quantity;
                            lGoodsDtls["unitPrice"] = pInvoice.Transactions[T].UnitPrice;
                            lItemCount += 1;
                        }

                        // orderNumber is the index T in the sorted list, which also counts payment
                        // rows, so goods order numbers can skip values. taxRate is Tax1Perc
                        // divided by 100.
                        lGoodsDetail.Add(lGoodsDtls);

                        //cumulativity of all transactions with the same tax rate multiple times in the tax list is not allowed
                        if (!lTaxIDs.Contains(pInvoice.Transactions[T].Tax1ID))
                        {
                            // This Tax1ID is being seen for the first time, so its one summary
                            // entry is built now; later rows with the same ID are already included
                            // in it.
                            lTaxIDs.Add(pInvoice.Transactions[T].Tax1ID);
                            Structs.TaxInfo lTaxInfo = GarletorCache.GetTaxInfo(pInvoice.Transactions[T].Tax1ID);
                            JObject lTax = new JObject()
                            {
                                { "taxCategory", "standard" },
                                { "taxRateName", lTaxInfo.mName },
                                { "taxRate", lTaxInfo.mPercentage },
                            };

                            decimal lTaxRateAmt = 0m, lTaxRateGrossAmt = 0m;
                            // Sums Amount and Tax1 over every row in the whole list with this
                            // Tax1ID, payment rows included, not just rows from T onward. For
                            // example, lines of 118 and 59 with tax 18 and 9 give gross 177, tax
                            // 27 and net 150.
                            for (int i = 0; i < pInvoice.Transactions.Count; i++)
                            {
                                if (pInvoice.Transactions[T].Tax1ID == pInvoice.Transactions[i].Tax1ID)
                                {
                                    lTaxRateGrossAmt += pInvoice.Transactions[i].Amount;

                                    lTaxRateAmt += pInvoice.Transactions[i].Tax1;
                                }
                            }

                            lTax["netAmount"] = lTaxRateGrossAmt - lTaxRateAmt;
                            lTax["grossAmount"] = lTaxRateGrossAmt;
                            lTax["taxAmount"] = lTaxRateAmt;

                            lTaxDetails.Add(lTax);
                        }
                    }
                    
                }
            }

            // With no goods lines there is nothing to send, as with an invoice holding only
            // payment rows. The invoice is marked ESDPrinted and saved, and the save result
            // becomes the return value.
            if(lGoodsDetail == null || lGoodsDetail.Count <= 0)
            {
                pInvoice.ESDPrinted = true;
                string lError;
                return pInvoice.SaveInvoice(pInvoice.UserID, out lError);
            }

            // Seller data comes from the venue and buyer data from the invoice. The issue date is
            // formatted yyyy-MM-dd HH:mm:ss, and the summary net is gross minus tax, so gross 177
            // with tax 27 gives net 150.
            JObject lInvoice = new JObject()
            {
                {
                    "sellerDetails", new JObject()
                    {
                        { "tin", pActiveVenue.VATRegNo },
                        { "legalName", pActiveVenue.Name },
                        { "emailAddress", pActiveVenue.EmailManager }
                    }
                },
                {
                    "basicInformation", new JObject()
                    {
                        { "deviceNo", GarletorCache.Interfaces.ESDPosVendor },
                        { "issuedDate", pInvoice.IssueDate.ToString("yyyy-MM-dd HH:mm:ss") },
                        { "operator", lFirstLastName },
                        { "currency", pActiveVenue.CurrencySymbol },
                        { "invoiceType", 1 }, //1 - electronic invoice
                        { "invoiceKind", 1 }, //1 - invoice/receipt
                        { "dataSource", 106 },
                        { "buyerType", 2} //2 - B2C other
                    }
                },
                {
                    "buyerDetails", new JObject()
                    {
                        {"tin", pInvoice.BuyerTPIN },
                        {"legalName", pInvoice.BuyerRegName },
                        { "address" , pInvoice.BuyerAddress }
                    }
                },
                {
                    "goodsDetails", lGoodsDetail
                },
                {
                    "taxDetails", lTaxDetails
                },
                {
                    "summary", new JObject()
                    {
                        { "modeCode", 0 }, //from the device itself
                        { "netAmount", lGrossAmount - lTaxAmt },//must be excluding tax
                        { "grossAmount", lGrossAmount },
                        { "taxAmount", lTaxAmt },
                        { "itemCount", lItemCount },
                    }
                },
                {
                    "DataDescription", new JObject()
                    {
                        {"codeType", 0 },
                        { "zipCode",0 }
                    }
                }
            };

            // PayWay is attached only when at least one payment row was found.
            if (lPayWay != null)
            {
                lInvoice["PayWay"] = lPayWay;
            }

            // The reply is not parsed. The method returns false after sending, which SignInvoice
            // reads as not signed, so it skips its backlog pass.
            doRequest(lInvoice, pActiveVenue, pActiveUserID);

            return false;
        }

        #endregion API Calls

        #region Json Functions

        public static string ConvertJsonToString(object pValue)
        {
            // Serialises without indentation, using Newtonsoft settings that ignore null values
            // and missing members.
            return JsonConvert.SerializeObject(pValue, new JsonSerializerSettings { Formatting = Formatting.None, NullValueHandling = NullValueHandling.Ignore, MissingMemberHandling = MissingMemberHandling.Ignore });
        }

        private static decimal roundDecimal(decimal pAmount)
        {
            // Rounds to 2 decimal places, with midpoint values moving away from zero: 2.345
            // becomes 2.35 and -2.345 becomes -2.35.
            return Decimal.Round(pAmount, 2, MidpointRounding.AwayFromZero);
        }

        #endregion Json Functions

        #region Data Access

        /// <summary>
        /// Do a network request
        /// </summary>
        /// <param name="pData">Data to be communicated to the ESD</param>
        /// <param name="pActiveVenue">The current venue handling the transactionse</param>
        /// <returns></returns>
        private static string doRequest(JObject pData, SdlVenueInfo pActiveVenue, int pActiveUserID)
        {
            // Starts empty, so a failed request returns an empty string rather than null.
            string lResponse = string.Empty;
            try
            {
                // Uses the same operator-name rule as signInvoice: spaces removed, at most 20
                // characters.
                string lFirstLastName = GarletorCache.GetUserFirstLastName(pActiveUserID);
                if (!string.IsNullOrEmpty(lFirstLastName))
                {
                    lFirstLastName = lFirstLastName.Replace(" ", "");
                    if (lFirstLastName.Length > 20)
                    {
                        lFirstLastName = lFirstLastName.Substring(0, 20);
                    }
                }

                // Sends the address of the first up, non-loopback interface as deviceMAC; the
                // value is null if none qualifies.
                string lMACAddress = NetworkInterface.GetAllNetworkInterfaces().Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select((nic) => { return nic.GetPhysicalAddress().ToString(); }).FirstOrDefault();

                // The caller's payload goes under data, with request metadata in globalInfo and an
                // empty returnStateInfo. dataExchangeId is a new hyphen-free GUID of 32 hex
                // characters on each call. interfaceCode is always LogIn's "T103", whatever
                // payload is passed, and requestTime uses local time.
                JObject lJData = new JObject() 
                {
                    {"data", pData },
                    {"globalInfo", new JObject() 
                        {
                            { "appId", "AP01"},
                            { "version", "1.1.20191201"},
                            { "dataExchangeId", Guid.NewGuid().ToString().Replace("-", string.Empty) },
                            { "interfaceCode", getInterfaceCode(InterfaceCode.LogIn)},
                            { "requestCode", "TP"},
                            { "requestTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")},
                            { "responseCode", "TA"},
                            { "userName", lFirstLastName },
                            { "deviceMAC", lMACAddress },
                            { "deviceNo", GarletorCache.Interfaces.ESDPosVendor },
                            { "taxpayerID", pActiveVenue.VATRegNo },
                            { "longitude", pActiveVenue.Longitude },
                            { "latitude", pActiveVenue.Latitude },
                        } 
                    },
                    {
                        "returnStateInfo", new JObject() 
                        {
                            { "returnCode", "" },
                            { "returnMessage", "" }
                        } 
                    }
                };

                // Posts over plain HTTP to the configured host and port at the fixed
                // getInformation path, with the serialised envelope as the body.
                lResponse = WebRequests.DoWebRequest(new WebRequests.RequestStruct() {
                    URL = $"http://{GarletorCache.Interfaces.ESDHostName}:{GarletorCache.Interfaces.ESDPort}/efristcs/ws/tcsapp/getInformation",
                    Data = ConvertJsonToString(lJData),
                    Method = "POST",
                    ContentType = "application/json",
                    LogType = Utils.LogType.ESD});
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, and lResponse stays empty.
                Utils.WriteLog(ex, Utils.LogType.ESD);
            }

            if (!string.IsNullOrEmpty(lResponse))
            {
                // Only a non-empty reply is written to the ESD log.
                Utils.WriteLog(lResponse, Utils.LogType.ESD);
            }

            return lResponse;
        }

        #endregion Data Access

        #region COM PORT and Network communications

        /// <summary>
        /// Computes a 16-bit checksum over the first len bytes of ptr, bit by bit from the most
        /// significant bit. Each step shifts left, XORing 98309 in if bit 15 was set before the
        /// shift. It XORs the value in again when the current data bit is 1.
        /// </summary>
        private static byte[] cal_crc(byte[] ptr, int len)
        {
            byte i;
            int crc = 0;

            // len must not exceed ptr.Length, or indexing throws.
            for (int j = 0; j < len; ++j)
            {
                // i walks the mask 0x80, 0x40 down to 0x01, and shifting 0x01 right gives 0, which
                // ends the loop.
                for (i = 0x80; (byte)i != 0; i >>= 1)
                {
                    if ((crc & 0x8000) != 0)
                    {
                        crc <<= 1;
                        crc ^= 98309;
                    }
                    else
                    {
                        crc <<= 1;
                    }
                    if ((ptr[j] & i) != 0)
                    {
                        crc ^= 98309;  //0x18005;
                    }
                }
            }

            // crc is an int and can carry bits above 16, so only its low two bytes are returned.
            // They come in BitConverter's byte order, which puts the low byte first on
            // little-endian machines.
            byte[] lData = BitConverter.GetBytes(crc);
            byte[] outData = new byte[2] { 0, 0 };

            if (lData != null && lData.Length > 2)
            {// we need to just get the first 2 bytes
                for (int k = 0; k < 2; k++)
                {
                    outData[k] = lData[k];
                }
            }

            return outData;
        }

        /// <summary>
        /// Start listening to serial port communications
        /// </summary>
        /// <param name="pSerialPort"></param>
        private static void startListening(SerialPort pSerialPort)
        {
            // ASCII encoding is set before Open. The 3000 ms read timeout and the DataReceived
            // handler are attached after the port is open.
            pSerialPort.Encoding = Encoding.ASCII;
            pSerialPort.Open();
            pSerialPort.ReadTimeout = 3000;
            pSerialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
        }

        private static void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
        }

        /// <summary>
        /// Send data to the POS via a socket connection
        /// </summary>
        /// <param name="pSocket"></param>
        /// <param name="pData"></param>
        private static void sendSocketData(Socket pSocket, string pData)
        {
            try
            {
                // Text is encoded as ASCII, so characters outside that range are sent as '?'.
                pSocket.Send(Encoding.ASCII.GetBytes(pData));

            }
            catch (Exception ex)
            {
                // Send failures are logged and not rethrown.
                Utils.WriteLog(ex, Utils.LogType.ESD);
            }

            // The request text is logged even when sending failed.
            Utils.WriteLog("RequestData: " + pData, Utils.LogType.ESD);
        }

        /// <summary>
        /// Get ESD data via a socket
        /// </summary>
        /// <param name="pSocket"></param>
        /// <returns></returns>
        private static string getSocketData(Socket pSocket)
        {
            string lData = string.Empty;
            try
            {
                // Reads only what has already arrived. With nothing available, it returns an empty
                // string at once instead of waiting.
                if (pSocket.Available > 0)
                {
                    // A single Receive takes at most 1024 bytes; anything beyond that stays in the
                    // socket for a later call.
                    byte[] lReceived = new byte[1024];

                    pSocket.Receive(lReceived);

                    lData = Encoding.ASCII.GetString(lReceived);
                    Utils.WriteLog("ResponseData: " + lData, Utils.LogType.ESD);
                }
            }
            catch (Exception ex)
            {
                Utils.WriteLog(ex, Utils.LogType.ESD);
            }

            return lData;
        }
        #endregion COM PORT and Network communications
        #endregion Private Functions
    }
}
