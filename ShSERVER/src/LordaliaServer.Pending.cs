using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using BelraBex;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ShSERVER
{
    /// <summary>
    /// Operations with no server method of the contract's name: the ones whose job the server's code or data can do
    /// run it (Base's backups, BelraBex's classes, the PMS2WEB channel-manager proxy); where no code or data for the job
    /// exists anywhere (each says what is missing), the call fails with a fault that names the operation.
    /// </summary>
    public partial class LordaliaServer
    {
        public int UploadImageToCRS(int p1, int p2, int p3, int p4, SdlConstants.ImageSendType p5, byte[] p6)
        {
            // not here: no PMS2WEB operation returns the CRS image id this returns; the image-map store exists nowhere
            throw NotOnServer("UploadImageToCRS");
        }

        public bool PrintPosCashUp(SdhTerminal p1, List<string> p2)
        {
            // not here: server-side POS printing runs through the POS print queue (POSPrintingQueue pulls jobs from a POSApp/Slips API); no job store or API exists
            throw NotOnServer("PrintPosCashUp");
        }

        public decimal GetProductPriceWeb(int p1, int p2)
        {
            // the product's selling price on the rate today (one unit)
            List<SdhTransaction> lTrans = new SdhTransactionGenerate().getPriceWeb(p1, p2, DateTime.Today, 1, 0, 0, 0, 0, false, -1, -1, false);
            SdhTransaction lTran = lTrans == null ? null : lTrans.FirstOrDefault(t => t.ProductID == p2);
            return lTran == null ? 0 : lTran.Amount;
        }

        public bool SendGOANotification(ref string p1, LANREVO.GuestOnlineAccount.GuestsStruct p2, bool p3, int p4, bool p5)
        {
            // not here: no code, setting or web-service call gives the guest online-account page's address the invitation links to
            throw NotOnServer("SendGOANotification");
        }

        public void AddImagesMap(SdlImageMap p1)
        {
            // the CRS image id of the product's image slot (SdImagesMap); an uploaded slot uploaded again takes the new id
            List<DBParam> lParams = new List<DBParam>
            {
                new DBParam { Name = "@ProductID", DBType = DbType.Int32, Value = p1.ProductID },
                new DBParam { Name = "@ImageIndex", DBType = DbType.Int32, Value = p1.ImageIndex },
                new DBParam { Name = "@CRSImageID", DBType = DbType.Int32, Value = p1.CRSImageID }
            };
            if (Execute("UPDATE SdImagesMap SET CRSImageID=@CRSImageID WHERE ProductID=@ProductID AND ImageIndex=@ImageIndex", lParams, CommandType.Text) == 0)
            {
                Execute("INSERT INTO SdImagesMap (ProductID, ImageIndex, CRSImageID) VALUES (@ProductID, @ImageIndex, @CRSImageID)", lParams, CommandType.Text);
            }
        }

        public void AddInvoiceTransactions(ref SdhInvoice p1, List<int> p2)
        {
            p1.AddTransactions(p2);
        }

        public bool DataBaseBackup(out string p1, out string p2, int p3)
        {
            // a replication replica (SymDS client) makes no backup of its own
            return SBase.Utils.DataBaseBackup(p3, SdlCache.ActiveVenue.IsSymDSSlave, out p1, out p2);
        }

        public string GetExportedTaxInvoiceNumber(int p1, int p2)
        {
            // the accounting system's reference kept in the mappings (Xero: the invoice's Guid, by Post_InvoiceID)
            return SdlAccountingExports.TaxInvoiceNumber(p1, p2);
        }

        public SdlImage GetImage(string p1, int p2, int p3)
        {
            // not here: the product image slots by product type and index (the client's CRS product class) exist in no server code
            throw NotOnServer("GetImage");
        }

        public byte[] GetManageByDepartmentReportDayEnd(int p1, int p2, bool p3)
        {
            // not here: no code or definition of the manage-by-department workbook exists
            throw NotOnServer("GetManageByDepartmentReportDayEnd");
        }

        public bool PostToPastel(int p1)
        {
            // the close's debtors, sales, receipts and supplier files for Pastel (accounting system 4) under the venue's Accounting\Export
            return new GarletorPastelSageExport(p1).DoExport();
        }

        public void CancelChannelReservation(ref string p1, CancelChannelRes p2)
        {
            // the cancellation goes to the channel manager (PMS2WEB), binary-serialised as the proxy's other uploads
            using (MemoryStream lStream = new MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(lStream, p2);
                SdlCache.PMS2WEB.CancelChannelReservation(lStream.ToArray(), out p1);
            }
        }

        public void DeleteAllWebsiteRates(int p1)
        {
            // the venue's rates on the web site (the CRS, through PMS2WEB), uploaded afresh after
            SdlCache.PMS2WEB.DeleteVenueRates(p1);
        }

        public void FixTransactionTax(ref List<SdhTransaction> p1, int p2)
        {
            // the commission transactions without tax (GetTransactionTax) get the commission tax
            foreach (SdhTransaction lTran in p1)
            {
                SdhCommission.FixTax(new CommFixTax { mTransactionID = lTran.TransactionID, mAccountID = lTran.AccountID, mComments = lTran.Comments, mAmount = lTran.Amount }, p2);
            }
            p1 = GetTransactionTax();
        }

        public byte[] GenerateManageByDepartmentReport(DateTime p1, DateTime p2, bool p3)
        {
            // not here: no code or definition of the manage-by-department workbook exists
            throw NotOnServer("GenerateManageByDepartmentReport");
        }

        public byte[] GenerateProductMovementAnalysisReport(int p1, int p2, int p3, int p4, int p5)
        {
            // not here: no code or definition of the product-movement workbook exists
            throw NotOnServer("GenerateProductMovementAnalysisReport");
        }

        public List<AirbnbCancelReason> GetAirbnbCancelReasons(int p1, int p2, string p3)
        {
            // the channel manager's reasons for the booking (PMS2WEB, a binary-serialised list as the proxy's other lists)
            byte[] lBytes;
            if (!SdlCache.PMS2WEB.GetAirBNBCancelReasons(p1, p2, p3, out lBytes) || lBytes == null)
            {
                return null;
            }
            using (MemoryStream lStream = new MemoryStream(lBytes))
            {
                return (List<AirbnbCancelReason>)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new LanteLio.ServiceBufferBinder() }.Deserialize(lStream);
            }
        }

        public LANREVO.SdlProduct[] GetAllProducts()
        {
            // the venue's products on the web site (CRS), as the channel manager (PMS2WEB) sends them to the client's
            // internet form (WelroVex SuhInternetForm.loadProductsFromWeb): a binary-serialised SdlProduct[]
            byte[] lBytes;
            if (!SdlCache.PMS2WEB.DownloadVenueProducts(SdlCache.ActiveVenue.VenueID, out lBytes) || lBytes == null)
            {
                return null;
            }
            using (MemoryStream lStream = new MemoryStream(lBytes))
            {
                return (LANREVO.SdlProduct[])new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new LanteLio.ServiceBufferBinder() }.Deserialize(lStream);
            }
        }

        public List<FileInfo> GetBackups(int p1)
        {
            return SBase.Utils.GetBackups(p1);
        }

        public bool GetCommissionDeducted(int p1, int p2)
        {
            return SdhAccountRates.GetCommDeducted(p1, p2);
        }

        public double GetCommissionPercentage(int p1, int p2)
        {
            return SdhAccountRates.GetCommPercentage(p1, p2);
        }

        /// <summary>
        /// A sub-query (one amount, 0 when none) for the caller's SELECT: the account (debtor) payments and expenses
        /// allocated to the live invoices of the reservation in column p4 -- as SdhDebtor's allocationsSQL counts them
        /// (allocated payment lines, transactions on no reservation), banked up to the caller's parameter p3 and, with
        /// p1, from its parameter p2 on (p2/p3 are parameter names the caller binds, e.g. "@DateArrival").
        /// </summary>
        public string GetDebtorAllocationsSQL(bool p1, string p2, string p3, string p4)
        {
            string lFalse = DatabaseHandlers.DatabaseHandler.SQLBoolean(false);
            string lTrue = DatabaseHandlers.DatabaseHandler.SQLBoolean(true);
            return "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction (NOLOCK) " +
                "INNER JOIN SdInvoices (NOLOCK) ON SxInvoiceTransaction.InvoiceID=SdInvoices.InvoiceID " +
                "INNER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID=SdTransactions.TransactionID " +
                "WHERE SdInvoices.ReservationID=" + p4 + " AND SdInvoices.AccountID IS NOT NULL AND SdInvoices.IsCancelled=" + lFalse +
                " AND SxInvoiceTransaction.IsCancelled=" + lFalse + " AND SxInvoiceTransaction.IsPayment=" + lTrue + " AND SxInvoiceTransaction.IsAllocated=" + lTrue +
                " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ReservationID IS NULL" +
                " AND (SdTransactions.PaymentTypeID IS NOT NULL OR SdTransactions.ExpenseTypeID IS NOT NULL)" +
                " AND SdTransactions.BankDate<=" + p3 + (p1 ? " AND SdTransactions.BankDate>=" + p2 : "");
        }

        public GOSWebLinkData GetGOSWebLinkData(int p1, int p2, bool p3)
        {
            // not here: no code, setting or web-service call gives the guest online-service page's address (the WebLink)
            throw NotOnServer("GetGOSWebLinkData");
        }

        public string GetPaymentResponsibilityName(int p1)
        {
            // the folio's paying account (Agent_AccountID), else its guest
            PaymentResponsibility lResponsibility = SdhReservation.GetPaymentResponsibility(p1);
            return lResponsibility.PaymentResponsibilityID > 0 ? SdlCache.GetAccountName(lResponsibility.PaymentResponsibilityID) : SdlContact.GetTitleNameSurname(lResponsibility.ContactID);
        }

        public List<ReportInfo> GetReportsList(bool p1)
        {
            // the report menu's list (SdlReports), by header: the menu starts a new group where the header changes
            List<ReportInfo> lReports = new List<ReportInfo>();
            foreach (DataRow lRow in FillDataSet("SELECT ReportID, Name, Description, Header FROM SdlReports ORDER BY Header, Name", null, CommandType.Text).Tables[0].Rows)
            {
                lReports.Add(new ReportInfo { mReportID = Convert.ToInt32(lRow[0]), mName = Convert.ToString(lRow[1]), mDescription = Convert.ToString(lRow[2]), mHeader = Convert.ToString(lRow[3]) });
            }
            return lReports;
        }

        public List<SdhTransaction> GetTransactionTax()
        {
            // the commission transactions on taxed accounts that carry no tax yet
            List<CommFixTax> lComms = SdhCommission.GetCommissionTrans();
            if (lComms == null)
            {
                return null;
            }
            List<SdhTransaction> lTrans = new List<SdhTransaction>();
            foreach (CommFixTax lComm in lComms)
            {
                SdhTransaction lTran = new SdhTransaction(TransactionTypes.Expense);
                lTran.Load(lComm.mTransactionID);
                lTrans.Add(lTran);
            }
            return lTrans;
        }

        public List<WebRoomType> GetWebRoomTypes(int p1, int p2)
        {
            // the venue's room types on the CRS (PMS2WEB), in the channel manager's form the client shows them in
            byte[] lBytes;
            if (!SdlCache.PMS2WEB.DownloadRoomTypes(p1, p2, out lBytes) || lBytes == null)
            {
                return null;
            }
            using (MemoryStream lStream = new MemoryStream(lBytes))
            {
                return ((LANREVO.SdlRoomType[])new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new LanteLio.ServiceBufferBinder() }.Deserialize(lStream))
                    .Select(T => (WebRoomType)CopyMembers(T, typeof(WebRoomType))).ToList();
            }
        }

        /// <summary>
        /// A new object of pType with the members of pFrom of the same name (WebRoomType is the WCF copy of LANREVO's
        /// SdlRoomType): a list of other elements is copied element by element.
        /// </summary>
        private static object CopyMembers(object pFrom, Type pType)
        {
            object lTo = Activator.CreateInstance(pType);
            const System.Reflection.BindingFlags lPublic = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
            foreach (System.Reflection.PropertyInfo lProperty in pType.GetProperties(lPublic).Where(P => P.CanWrite))
            {
                System.Reflection.PropertyInfo lFromProperty = pFrom.GetType().GetProperty(lProperty.Name, lPublic);
                System.Reflection.FieldInfo lFromField = pFrom.GetType().GetField(lProperty.Name, lPublic);
                object lValue = lFromProperty != null ? lFromProperty.GetValue(pFrom) : lFromField != null ? lFromField.GetValue(pFrom) : null;
                if (lValue == null)
                {
                    continue;
                }
                if (lProperty.PropertyType.IsAssignableFrom(lValue.GetType()))
                {
                    lProperty.SetValue(lTo, lValue);
                }
                else if (lValue is System.Collections.IEnumerable && lProperty.PropertyType.IsGenericType)
                {
                    Type lElement = lProperty.PropertyType.GetGenericArguments()[0];
                    System.Collections.IList lList = (System.Collections.IList)Activator.CreateInstance(lProperty.PropertyType);
                    foreach (object lItem in (System.Collections.IEnumerable)lValue)
                    {
                        lList.Add(CopyMembers(lItem, lElement));
                    }
                    lProperty.SetValue(lTo, lList);
                }
            }
            foreach (System.Reflection.FieldInfo lField in pType.GetFields(lPublic))
            {
                System.Reflection.PropertyInfo lFromProperty = pFrom.GetType().GetProperty(lField.Name, lPublic);
                System.Reflection.FieldInfo lFromField = pFrom.GetType().GetField(lField.Name, lPublic);
                object lValue = lFromProperty != null ? lFromProperty.GetValue(pFrom) : lFromField != null ? lFromField.GetValue(pFrom) : null;
                if (lValue != null && lField.FieldType.IsAssignableFrom(lValue.GetType()))
                {
                    lField.SetValue(lTo, lValue);
                }
            }
            return lTo;
        }

        public List<ComboStruct> GetZapperCurrencies()
        {
            // the currencies Zapper takes; the venue stores the number (ZapperCurrencyID), SdlImage sends the name
            return Enum.GetValues(typeof(Zapper.QRCode.Enums.Currency)).Cast<Zapper.QRCode.Enums.Currency>()
                .Select(c => new ComboStruct { ID = (int)c, Text = c.ToString(), IsActive = true }).ToList();
        }

        public bool IsLordaliaBpayClient(int p1)
        {
            return LanteLio.BankingDetails.IsLordaliaBpayClient(p1);
        }

        public List<SdhBudget> LoadAllBudgets()
        {
            // not here: SdhBudget has no members on either side; nothing to load into it
            throw NotOnServer("LoadAllBudgets");
        }

        public List<SdhHTMLDoc> LoadHTMLDocs(bool p1)
        {
            // the venue's HTML documents; the self-service ones are for the web only (p1: with them)
            List<SdhHTMLDoc> lDocs = new List<SdhHTMLDoc>();
            foreach (DataRow lRow in FillDataSet("SELECT HTMLDocID FROM SdHTMLDocs ORDER BY Name", null, CommandType.Text).Tables[0].Rows)
            {
                SdhHTMLDoc lDoc = new SdhHTMLDoc(Convert.ToInt32(lRow[0]));
                lDoc.WebOnly = lDoc.HTMLDocType == HTMLDocType.SelfServiceCheckIn || lDoc.HTMLDocType == HTMLDocType.SelfServiceEGuest;
                if (p1 || !lDoc.WebOnly)
                {
                    lDocs.Add(lDoc);
                }
            }
            return lDocs;
        }

        public void PosPrintTransDetailDocket(List<SdhTransaction> p1, SdhTerminal p2, string p3, bool p4, string p5, string p6, int p7, long p8, bool p9, int p10, int p11)
        {
            // not here: server-side POS printing runs through the POS print queue (POSPrintingQueue); no job store or docket layout exists
            throw NotOnServer("PosPrintTransDetailDocket");
        }

        public string RestoreDatabase(out bool p1, string p2, bool p3)
        {
            return SBase.Utils.DataBaseRestore(p2, out p1, p3);
        }

        public bool TransferTransactionToPOS(List<int> p1, int p2, int p3)
        {
            return SdhTransaction.TransferTransToPOS(p1, p2, p3);
        }

        public bool UpdateGLMapping(out string p1, int p2)
        {
            // the accounting tables (Pastel / Sage mappings) brought up to date; the mapping data itself stays on the server
            string lMappingData = "";
            return SdlAccountingExports.UpdateMapping(p2, ref lMappingData, out p1);
        }

        public LANREVO.SdlProduct UpdateProduct(LANREVO.SdlProduct p1)
        {
            // not here: the client's CRS product (PMS2ProdID) exists in no server part
            throw NotOnServer("UpdateProduct");
        }

        public bool UploadRoomTypeInfo(out string p1, WebRoomType p2, int p3)
        {
            // the room type to the CRS (PMS2WEB) for the channel, as LANREVO's SdlRoomType
            using (MemoryStream lStream = new MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(lStream, CopyMembers(p2, typeof(LANREVO.SdlRoomType)));
                return SdlCache.PMS2WEB.UploadRoomTypeInfoFromChannel(lStream.ToArray(), p3, out p1);
            }
        }
    }
}
