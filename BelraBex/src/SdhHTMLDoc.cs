using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// An HTML document template of SdHTMLDocs (confirmations, invoices, statements, receipts,
    /// self-service forms). The Add...Variables methods fill HTMLBody from HTMLText through the
    /// bookmarks of BookmarkClass.
    /// </summary>
    public class SdhHTMLDoc
    {
        /// <summary>
        /// Current shows what is open now; Custom shows the entries of a date range.
        /// </summary>
        public enum StatementType
        {
            Current = 0,
            Custom
        }

        #region Properties

        public int HTMLDocID { get; set; }
        public string Name { get; set; }
        public Enums.HTMLDocType HTMLDocType { get; set; }
        /// <summary>
        /// The template with its bookmarks.
        /// </summary>
        public string HTMLText { get; set; }
        /// <summary>
        /// The document with the bookmarks filled in; the template until variables are added.
        /// </summary>
        public string HTMLBody { get; set; }
        /// <summary>
        /// A document only for the web (eGuest/self-service); the client's document list leaves it out.
        /// </summary>
        public bool WebOnly { get; set; }

        #endregion

        #region Constructors

        public SdhHTMLDoc(int pHTMLDocID)
        {
            HTMLDocID = pHTMLDocID;
            Name = "";
            HTMLText = "";
            HTMLBody = "";
            if (pHTMLDocID > 0)
            {
                load(pHTMLDocID);
            }
        }

        #endregion

        #region Load

        private void load(int pHTMLDocID)
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT Name,HTMLText,HTMLDocType FROM SdHTMLDocs WHERE HTMLDocID=@HTMLDocID", null);
                lDB.AddParameter("@HTMLDocID", DbType.Int32, pHTMLDocID, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        Name = lDB.SQLGetString(lReader, 0);
                        HTMLText = lDB.SQLGetString(lReader, 1);
                        HTMLDocType = (Enums.HTMLDocType)lDB.SQLGetZeroId(lReader, 2);
                        HTMLBody = HTMLText;
                    }
                }
            }
        }

        /// <summary>
        /// The first template of this document type; -1 when there is none.
        /// </summary>
        public static int GetHTMLDocID(Enums.HTMLDocType pHTMLDocType)
        {
            int lHTMLDocID = -1;
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand("SELECT MIN(HTMLDocID) FROM SdHTMLDocs WHERE HTMLDocType=@HTMLDocType", null);
                lDB.AddParameter("@HTMLDocType", DbType.Int32, (int)pHTMLDocType, ParameterDirection.Input);
                using (DbDataReader lReader = lDB.ExecuteReader())
                {
                    if (lReader.Read())
                    {
                        lHTMLDocID = lDB.SQLGetId(lReader, 0);
                    }
                }
            }
            return lHTMLDocID;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Fills the document for a reservation: its transactions (the whole group's for a group
        /// folio), the group list when group pax are used, and the payment links for the account
        /// or the contact.
        /// </summary>
        public void AddVariables(int pHTMLDocID, int pReservationID, int pContactID, int pAccountID, int pInvoiceID, int pActiveUserID,
            Enums.HTMLDocType pHTMLDocType, Enums.InvoiceType pInvoiceType = Enums.InvoiceType.Guest, bool pUseGroupPax = false, bool pEmail = false)
        {
            loadTemplate(pHTMLDocID);
            SdhReservation lRes = pReservationID > 0 ? new SdhReservation(pReservationID) : new SdhReservation();
            List<SdhTransaction.sTransDispInfo> lTrans = pReservationID > 0 ? SdhTransaction.GetPackedTransactions(lRes) : new List<SdhTransaction.sTransDispInfo>();
            List<SdhReservation> lGroupList = null;
            if (pUseGroupPax && lRes.GroupReservationFolio > 0)
            {
                lGroupList = SdhGroupReservation.GetGroupResers(lRes.GroupReservationFolio);
            }
            string lBody = HTMLText;
            BookmarkClass lBookmarks = new BookmarkClass();
            lBody = lBookmarks.DoBookmarks(lBody, pHTMLDocType, lRes, lTrans, lGroupList, pAccountID, pContactID, pInvoiceID, ref lBody);
            HTMLBody = lBody;
        }

        /// <summary>
        /// Fills a statement of the account (or of the reservation's guest when there is no
        /// account) up to pEndDate.
        /// </summary>
        public void AddStatementVariables(int pHTMLDocID, int pReservationID, int pContactID, int pAccountID, int pInvoiceID, int pActiveUserID,
            Enums.HTMLDocType pHTMLDocType, Enums.InvoiceType pInvoiceType, bool pUseGroupPax, bool pEmail, StatementType pStatementType, DateTime pEndDate)
        {
            loadTemplate(pHTMLDocID);
            SdhReservation lRes = pReservationID > 0 ? new SdhReservation(pReservationID) : new SdhReservation();
            List<SdhTransaction.sTransDispInfo> lTrans = pReservationID > 0 ? SdhTransaction.GetPackedTransactions(lRes) : new List<SdhTransaction.sTransDispInfo>();
            SdhDebtor lDebtor = new SdhDebtor(pAccountID, pReservationID);
            decimal lBalance = 0;
            foreach (SdhTransaction.sTransDispInfo lTran in lTrans)
            {
                lBalance += lTran.mAmount;
            }
            BookmarkClass lBookmarks = new BookmarkClass();
            HTMLBody = lBookmarks.DoStatementBookmarks(HTMLText, pHTMLDocType, lRes, lTrans, lBalance, 0, lDebtor, DateTime.MinValue, pEndDate, pStatementType);
        }

        /// <summary>
        /// Fills a receipt of one payment of the reservation.
        /// </summary>
        public void AddPaymentVariables(int pHTMLDocID, int pReservationID, int pContactID, int pAccountID, int pInvoiceID, int pActiveUserID,
            Enums.HTMLDocType pHTMLDocType, Enums.InvoiceType pInvoiceType, bool pUseGroupPax, bool pEmail, int pTranID)
        {
            loadTemplate(pHTMLDocID);
            SdhReservation lRes = pReservationID > 0 ? new SdhReservation(pReservationID) : new SdhReservation();
            List<SdhTransaction.sTransDispInfo> lTrans = new List<SdhTransaction.sTransDispInfo>();
            if (pReservationID > 0)
            {
                foreach (SdhTransaction.sTransDispInfo lTran in SdhTransaction.GetPackedTransactions(lRes))
                {
                    if (lTran.mTransactionID == pTranID)
                        lTrans.Add(lTran);
                }
            }
            string lBody = HTMLText;
            BookmarkClass lBookmarks = new BookmarkClass();
            lBody = lBookmarks.DoBookmarks(lBody, pHTMLDocType, lRes, lTrans, null, pAccountID, pContactID, pInvoiceID, ref lBody);
            HTMLBody = lBody;
        }

        /// <summary>
        /// A template ID other than this document's loads that template first.
        /// </summary>
        private void loadTemplate(int pHTMLDocID)
        {
            if (pHTMLDocID > 0 && pHTMLDocID != HTMLDocID)
            {
                HTMLDocID = pHTMLDocID;
                load(pHTMLDocID);
            }
        }

        #endregion

        #region Saving and e-mail fields

        /// <summary>
        /// Keeps the filled document as an attachment of the reservation, contact and account (the
        /// self-service forms as a file of the contact only). The document keeps its HTML form.
        /// </summary>
        public static bool SaveToPDF(SdhHTMLDoc pDoc, int pContactID, int pAccountID, int pReservationID, bool pIsPreCheckIn, bool pIsEGuest, bool pContactOnly)
        {
            if (pDoc == null || string.IsNullOrEmpty(pDoc.HTMLBody))
                return false;

            string lName = string.IsNullOrEmpty(pDoc.Name) ? "Document" : pDoc.Name;
            if (pIsEGuest)
                lName = "eGuest - " + lName;
            else if (pIsPreCheckIn)
                lName = "Pre Check-In - " + lName;

            SdlAttachment lAttachment = new SdlAttachment();
            lAttachment.FileName = lName + " " + DateTime.Now.ToString("yyyyMMddHHmmss") + ".html";
            lAttachment.FileData = Encoding.UTF8.GetBytes(pDoc.HTMLBody);
            lAttachment.FileDataLength = lAttachment.FileData.Length;
            lAttachment.ContactID = pContactID;
            lAttachment.AccountID = pContactOnly ? -1 : pAccountID;
            lAttachment.ReservationID = pReservationID;
            lAttachment.UserID = SdlCache.ActiveVenue.InterfaceUserID;
            return SdlAttachment.Save(lAttachment);
        }

        /// <summary>
        /// Marks on the reservation that the document was sent (or received); a pre-check-in form
        /// is marked on the booker's contact link.
        /// </summary>
        public static bool UpdateEmailedHTMLDocFields(int pBookerID, int pReservationID, Enums.HTMLDocType pHTMLDocType, Enums.UpdateDocsFieldsEnums pField, int pActiveUserID, SdhHTMLDoc pDoc = null)
        {
            if (pReservationID <= 0)
                return false;
            switch (pField)
            {
                case Enums.UpdateDocsFieldsEnums.Deposit:
                    return ReservationDocuments.SetDepositInvoiceSent(pReservationID);
                case Enums.UpdateDocsFieldsEnums.Confirmation:
                    return ReservationDocuments.SetConfirmationSent(pReservationID);
                case Enums.UpdateDocsFieldsEnums.PreCheckIn:
                    return SdlContact.UpdatePreCheckInSentDate(pBookerID, pReservationID, pActiveUserID);
                case Enums.UpdateDocsFieldsEnums.EGuestSent:
                    return ReservationDocuments.SetEGuestSent(pReservationID);
                case Enums.UpdateDocsFieldsEnums.EGuestReceive:
                    return ReservationDocuments.SetEGuestRecieved(pReservationID);
                case Enums.UpdateDocsFieldsEnums.AutoCancelSent:
                    return ReservationDocuments.SetAutoCancelSent(pReservationID);
            }
            return false;
        }

        #endregion
    }
}
