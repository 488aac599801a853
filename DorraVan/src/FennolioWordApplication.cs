/*
 * Merges reservation, quote or waitlist data into Word templates, then prints the result, shows it
 * on screen or e-mails it, and offers a picker of HTML documents and .doc templates for
 * interactive use. Every constructor loads the contact, the venue, the group reservations and a
 * transaction layout, then asks VariableClass for mWordArray, the placeholder and value pairs that
 * the merge uses. The two constructors that call InitializeComponent fill the picker through
 * loadReports and wait for ExecuteButton_Click. The others set mDocName and mSendFormat and call
 * doWordAppMerge at once, or hand a quote to another document class. doWordAppMerge reads
 * mDocName, mWordArray, mSendFormat and mForceDefaultPath, so these must be set before it runs,
 * and it shares the Word instance and the open document with Open, Save2PDF, closeWord and the
 * replace helpers through mWordApp and mOutput.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using static BelraBex.Enums;
using static BelraBex.Structs;
using Word1 = Microsoft.Office.Interop.Word;

namespace DorraVan
{
  public partial class FennolioWordApplication : JalvaVel.FormTemplate
  {
    #region Structs
    /// <summary>
    /// One row of the report picker, stored in ListViewItem.Tag and read back by a cast in the
    /// click handlers. mIsHTML decides which fields matter: HTML rows carry mHTMLDocID and
    /// mHTMLText and leave the file fields empty, while Word rows carry mFilename and mFullPath,
    /// with mHTMLDocID set to -1 and empty text.
    /// </summary>
    private struct ReportInfo
    {
      public bool mIsHTML;
      public string mName;
      public string mFilename;
      public string mFullPath;
      public string mHTMLText;
      public int mHTMLDocID;
    }
    #endregion
    
    #region Enums
    /// <summary>
    /// How a merged document leaves doWordAppMerge. Print either shows or prints, depending on
    /// showWord. Email saves the file and, when sending is requested, passes it to the mail client
    /// through sendClient. EmailDirect sends it through sendDirectOutlook instead, and only the
    /// direct e-mail constructor chooses it.
    /// </summary>
    enum SendFormatEnum
    {
      Print = 0,
      Email = 1,
      EmailDirect = 2
    }
    #endregion
    
    #region Private Declarations
    /// <summary>
    /// Venue settings read by the merge; ConvertCustomDocsPDF chooses between saving the merged
    /// copy as .doc and exporting it to PDF.
    /// </summary>
    private SdlVenueInfo mActiveVenue;
    private SendFormatEnum mSendFormat;
    private string mDocName;
    /// <summary>
    /// Timestamped name of the working copy, rebuilt by Open on every merge.
    /// </summary>
    private string mFinalFileName = "";
    /// <summary>
    /// When true, templates and the Temp working folder come from the general report path instead
    /// of the per-product path of mRes.ProductID; only the direct e-mail constructor sets it.
    /// </summary>
    private bool mForceDefaultPath = false;
    /// <summary>
    /// Placeholder and value pairs: nameString is the text searched for and valueObject the
    /// replacement. Bitmap values are inserted as pictures by FindAndReplaceImages; other non-null
    /// values become text through findAndReplaceSelection or FindAndReplaceHTML.
    /// </summary>
    private List<VariableClass.mergeStruct> mWordArray = new List<VariableClass.mergeStruct>();
    /// <summary>
    /// The working copy opened by Open; picture insertion searches its full character range.
    /// </summary>
    private Document mOutput = null;
    /// <summary>
    /// Word instance shared by the merge helpers. doWordAppMerge creates it when it is missing, and
    /// it is set back to null whenever Word is quit or handed to the user visible, so a null here
    /// means the next merge starts a fresh Word.
    /// </summary>
    private Microsoft.Office.Interop.Word.Application mWordApp = null;
    private SdhReservation mRes = null;

    private List<SdhTransaction.sTransDispInfo> mTrans = null;
    private List<SdhReservation> mReses = null;
    private SdlContact mContact = null;
    /// <summary>
    /// Optional second recipient, loaded only by the first constructor; while it is null, merged
    /// files go to mContact.
    /// </summary>
    private SdlContact mEmailContact = null;
    private WaitListTypeConsts mWaitlistType;
    private System.ComponentModel.Container components = null;
    #endregion
    
    #region Constructors
    /// <summary>
    /// Interactive constructor for a reservation with a separate e-mail contact. It returns early,
    /// leaving the picker empty and no merge data, when the database is not active, when pRes is
    /// null with a Reservation waitlist type, or when the main contact cannot be loaded. Before the
    /// layout is loaded, the supplied transactions are replaced by pro forma transactions for a
    /// bill account built from the agent and contact and dated at arrival.
    /// </summary>
    public FennolioWordApplication(SdhReservation pRes, int pContactID, int pEmailContactID, List<SdhTransaction> pTrans, List<SdhReservation> pReses, WaitListTypeConsts pWaitlistType)
    {
      InitializeComponent();
      if (SdlDB.Active == false)
      {
        return;
      }
      if (pRes == null &&
          pWaitlistType == WaitListTypeConsts.Reservation)
      {
        return;
      }
      mContact = SdlDB.DBServer.LoadContact(pContactID);
      mEmailContact = SdlDB.DBServer.LoadContact(pEmailContactID);
      if (mContact == null)
      {
        return;
      }
      mActiveVenue = SdlDB.DBServer.GetActiveVenue();
      mRes = pRes;
      mReses = pReses;
      mWaitlistType = pWaitlistType;
      BillAccount lBill = new BillAccount();
      lBill.AccountID = pRes.AgentID;
      lBill.ContactID = pContactID;
      lBill.DisplayText = "";
      pTrans = SdlDB.DBServer.GetProFormaTransactions(-1, pRes, pTrans, lBill, SdlCache.ActiveUserID, pRes.DateArrival);
      // Conference uses its own layout type; both give the Arrival view of the pro forma
      // transactions as mTrans.
      if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
      {
        ConfTransactionLayout lTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Arrival, mRes, pTrans, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      else
      {
        SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Arrival, mRes, pTrans, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      // loadReports must run after mRes is set, because it reads mRes.ProductID to find the
      // per-product template folder.
      loadReports();
      VariableClass lVariableClass = new VariableClass();
      mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
      // The eGuest button is shown only when the current app is Semper3.
      eGuestBtn.Visible = SdlDB.CurrentApp == SdlDB.SdlApps.Semper3;
    }
    /// <summary>
    /// Same flow as the constructor above but without an e-mail contact, so mEmailContact stays
    /// null and e-mail sent from the picker goes to the main contact.
    /// </summary>
    public FennolioWordApplication(SdhReservation pRes, int pContactID, List<SdhTransaction> pTrans, List<SdhReservation> pReses, WaitListTypeConsts pWaitlistType )
    {
      InitializeComponent();
      if (SdlDB.Active == false)
      {
        return;
      }
      if (pRes == null &&
          pWaitlistType == WaitListTypeConsts.Reservation)
      {
        return;
      }
      mContact = SdlDB.DBServer.LoadContact(pContactID);
      if (mContact == null)
      {
        return;
      }
      mActiveVenue = SdlDB.DBServer.GetActiveVenue();
      mRes = pRes;
      mReses = pReses;
      mWaitlistType = pWaitlistType;
      BillAccount lBill = new BillAccount();
      lBill.AccountID = pRes.AgentID;
      lBill.ContactID = pContactID;
      lBill.DisplayText = "";
      pTrans = SdlDB.DBServer.GetProFormaTransactions(-1, pRes, pTrans, lBill, SdlCache.ActiveUserID, pRes.DateArrival);
      if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
      {
        ConfTransactionLayout lTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Arrival, mRes, pTrans, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      else
      {
        SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Arrival, mRes, pTrans, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      loadReports();
      VariableClass lVariableClass = new VariableClass();
      mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
      eGuestBtn.Visible = SdlDB.CurrentApp == SdlDB.SdlApps.Semper3;
    }

    /// <summary>
    /// Non-interactive constructor. It loads the reservation by ID and that reservation's own
    /// contact, picks Email or Print from pIsEmail, and merges docName at once. showWord matters
    /// only for Print, where true shows the document and false prints it. An exception from the
    /// merge leaves the constructor after Word has been closed.
    /// </summary>
    public FennolioWordApplication(int pResID, string docName, bool pIsEmail, bool showWord)
    {
      if (SdlDB.Active == false)
      {
        return;
      }
      mRes = SdlDB.DBServer.LoadReservation1(pResID);
      if (mRes == null)
      {
        return;
      }
      mContact = SdlDB.DBServer.LoadContact(mRes.ContactID);
      if (mContact == null)
      {
        return;
      }
      mActiveVenue = SdlDB.DBServer.GetActiveVenue();
      if (pIsEmail)
      {
        mSendFormat = SendFormatEnum.Email;
      }
      else
      {
        mSendFormat = SendFormatEnum.Print;
      }
      // The group reservations share the reservation's GroupReservationFolio; they feed both the
      // merge variables and the bookmarks.
      mReses = SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
      mWaitlistType = WaitListTypeConsts.Reservation;
      // A room transaction loaded here is passed with the reservation ID to
      // GetReservationGroupTransactions to fetch the group's transactions.
      SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Room);
      List<SdhTransaction> lTranses = SdlDB.DBServer.GetReservationGroupTransactions(lTrans, mRes.ReservationID, false);

      if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
      {
        ConfTransactionLayout lTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      else
      {
        SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      VariableClass lVariableClass = new VariableClass();
      mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
      Cursor lOrigCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      mDocName = docName;
      doWordAppMerge(showWord);
      Cursor.Current = lOrigCursor;
    }
    /// <summary>
    /// Direct e-mail constructor. It needs a contact with an e-mail address and returns silently
    /// without one. It turns on PDF conversion in the venue object it loaded, chooses EmailDirect
    /// and forces the general report path, so pDocName must sit in that folder. The body is wrapped
    /// in an empty catch, so any failure, including one from the merge, ends the constructor
    /// without a message.
    /// </summary>
    public FennolioWordApplication(SdhReservation pRes, string pDocName)
    {
      try
      {
        if (SdlDB.Active == false)
        {
          return;
        }
        if (pRes == null)
        {
          return;
        }
        mRes = pRes;
        mContact = SdlDB.DBServer.LoadContact(mRes.ContactID);
        if (mContact == null)
        {
          return;
        }

        if (string.IsNullOrEmpty(mContact.EmailAddress))
        {
          return;
        }

        mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        // With ConvertCustomDocsPDF set, doWordAppMerge exports the copy to PDF and sends that
        // path; if the export fails the path is empty and no e-mail is sent.
        mActiveVenue.ConvertCustomDocsPDF = true;
        mSendFormat = SendFormatEnum.EmailDirect;
        mForceDefaultPath = true;
        mReses = SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
        mWaitlistType = WaitListTypeConsts.Reservation;
        SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Room);
        List<SdhTransaction> lTranses = SdlDB.DBServer.GetReservationGroupTransactions(lTrans, mRes.ReservationID, false);
        if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
        {
          ConfTransactionLayout lTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
          mTrans = lTransLayout.Transactions;
        }
        else
        {
          SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
          mTrans = lTransLayout.Transactions;
        }
        VariableClass lVariableClass = new VariableClass();
        mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
        Cursor lOrigCursor = Cursor.Current;
        Cursor.Current = Cursors.WaitCursor;
        mDocName = pDocName;
        // showWord is passed as true but is not read on the e-mail branch of doWordAppMerge.
        doWordAppMerge(true);
        Cursor.Current = lOrigCursor;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Non-interactive constructor like the one that takes only a reservation ID, except that a
    /// positive pContactID picks the contact; zero or a negative value falls back to the
    /// reservation's own contact.
    /// </summary>
    public FennolioWordApplication(int pResID, int pContactID, string docName, bool pIsEmail, bool showWord)
    {
      if (SdlDB.Active == false)
      {
        return;
      }
      mRes = SdlDB.DBServer.LoadReservation1(pResID);
      if (mRes == null)
      {
        return;
      }
      if (pContactID <= 0)
      {
        mContact = SdlDB.DBServer.LoadContact(mRes.ContactID);
      }
      else
      {
        mContact = SdlDB.DBServer.LoadContact(pContactID);
      }
      
      if (mContact == null)
      {
        return;
      }
      mActiveVenue = SdlDB.DBServer.GetActiveVenue();
      if (pIsEmail)
      {
        mSendFormat = SendFormatEnum.Email;
      }
      else
      {
        mSendFormat = SendFormatEnum.Print;
      }
      mReses = SdlDB.DBServer.GetGroupReservations(mRes.GroupReservationFolio);
      mWaitlistType = WaitListTypeConsts.Reservation;

      SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Room);
      List<SdhTransaction> lTranses = SdlDB.DBServer.GetReservationGroupTransactions(lTrans, mRes.ReservationID, false);

      if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
      {
        ConfTransactionLayout lTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      else
      {
        SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Arrival, mRes, lTranses, HTMLDocType.PreArrival, true);
        mTrans = lTransLayout.Transactions;
      }
      VariableClass lVariableClass = new VariableClass();
      mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
      Cursor lOrigCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      mDocName = docName;
      doWordAppMerge(showWord);
      Cursor.Current = lOrigCursor;
    }
    /// <summary>
    /// Quote or waitlist constructor. It builds a new reservation from LoadReservation and copies
    /// the quote's fields into it, using QuoteID as ReservationID and OtherAccID as both OtherAccID
    /// and AgentID, with no product and no guests. The venue's QuotationFormat (for a quote) or
    /// WaitlistFormat (for a waitlist) then chooses the output. 0 does nothing, 1 runs the Word
    /// merge here, and 2, 3 and 4 hand the data to FennolioVer6WordClass, FennolioHTMLDocumentClass
    /// and FennolioPDFApplication. Any other value ends the constructor with nothing produced.
    /// </summary>
    public FennolioWordApplication(SdhQuote pQuote, bool pIsQuote, bool pIsEmail)
    {
      if (SdlDB.Active == false)
      {
        return;
      }
      mActiveVenue = SdlDB.DBServer.GetActiveVenue();
      mRes = SdlDB.DBServer.LoadReservation();
      mReses = null;
      mRes.ReservationID = pQuote.QuoteID;
      mRes.ContactID = pQuote.ContactID;
      mRes.BookedByContactID = pQuote.BookedByContactID;
      mRes.OtherAccID = pQuote.OtherAccID;
      mRes.AgentID = pQuote.OtherAccID;
      mRes.RateNameID = pQuote.RateNameID;
      mRes.UserID = pQuote.UserID;
      mRes.GroupName = pQuote.GroupName;
      mRes.Remarks = pQuote.Remarks;
      mRes.DateArrival = pQuote.DateArrival;
      mRes.DateDeparture = pQuote.DateDeparture;
      mRes.ProductID = -1;
      mRes.Adults = 0;
      mRes.Child1 = 0;
      mRes.Child2 = 0;
      mRes.Child3 = 0;
      // A quote with a conference type is marked as a conference whose conference ID and group
      // folio are the quote ID; any other quote gets folio -1.
      if (pQuote.ConfTypeID > 0)
      {
        mRes.IsConference = true;
        mRes.ConfResID = mRes.ReservationID;
      }
      if (mRes.IsConference)
      {
        mRes.GroupReservationFolio = mRes.ReservationID;
      }
      else
      {
        mRes.GroupReservationFolio = -1;
      }
      // Semper3 takes the quote's CustomRateID; every other app takes ConfCustomRateID.
      if (SdlDB.CurrentApp == SdlDB.SdlApps.Semper3)
      {
        mRes.CustomRateID = pQuote.CustomRateID;
      }
      else
      {
        mRes.CustomRateID = pQuote.ConfCustomRateID;
      }
      if (mRes == null)
      {
        return;
      }
      // The booker is preferred: BookedByContactID -1 with ContactID 42 loads contact 42, while
      // BookedByContactID 7 loads contact 7.
      int lContactID = -1;
      if (pQuote.BookedByContactID < 0)
      {
        lContactID = pQuote.ContactID;
      }
      else
      {
        lContactID = pQuote.BookedByContactID;
      }
      mContact = SdlDB.DBServer.LoadContact(lContactID);
      if (mContact == null)
      {
        return;
      }
      // Each accommodation product on the quote becomes a new reservation with that product, its
      // adult and child counts and the main reservation's ContactID; with no products, mReses
      // stays null.
      if (pQuote.AccProducts != null)
      {
        if (pQuote.AccProducts.Count > 0)
        {
          mReses = new List<SdhReservation>();
          for (int i = 0; i < pQuote.AccProducts.Count; i++)
          {
            mReses.Add(SdlDB.DBServer.LoadReservation());
            mReses[i].ProductID = pQuote.AccProducts[i].ProductID;
            mReses[i].Adults = pQuote.AccProducts[i].Adults;
            mReses[i].Child1 = pQuote.AccProducts[i].Child1;
            mReses[i].Child2 = pQuote.AccProducts[i].Child2;
            mReses[i].Child3 = pQuote.AccProducts[i].Child3;
            mReses[i].ContactID = mRes.ContactID;
          }
        }
      }
      if (pIsEmail)
      {
        mSendFormat = SendFormatEnum.Email;
      }
      else
      {
        mSendFormat = SendFormatEnum.Print;
      }
      List<SdhTransaction> lTranses = SdlDB.DBServer.GetQuoteTransactions(pQuote.QuoteID);
      // For example, pIsQuote true reads QuotationFormat and false reads WaitlistFormat.
      int lQuotationFormat = (pIsQuote) ? mActiveVenue.QuotationFormat : mActiveVenue.WaitlistFormat;
      switch (lQuotationFormat)
      {
        case 0:
          return;
        // Format 1 uses the Reservation transaction view, not the Arrival view that the
        // reservation constructors use.
        case 1:
          mWaitlistType = WaitListTypeConsts.Reservation;
          if (SdlDB.CurrentApp == SdlDB.SdlApps.Conference)
          {
            ConfTransactionLayout lConfTransLayout = SdlDB.DBServer.LoadConfTransactionLayout(TransactionViewConsts.Reservation, mRes, lTranses, HTMLDocType.PreArrival, true);
            mTrans = lConfTransLayout.Transactions;
          }
          else
          {
            SdhTransactionLayout lTransLayout = SdlDB.DBServer.LoadTransactionLayout(TransactionViewConsts.Reservation, mRes, lTranses, HTMLDocType.PreArrival, true);
            mTrans = lTransLayout.Transactions;
          }
          VariableClass lVariableClass = new VariableClass();
          mWordArray = lVariableClass.LoadWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
          Cursor lOrigCursor = Cursor.Current;
          Cursor.Current = Cursors.WaitCursor;
          // The template depends on quote versus waitlist and on whether OtherAccID holds an
          // account. A quote with OtherAccID 0 merges QuoteGuest.doc; a waitlist with OtherAccID
          // 12 merges WaitlistAgent.doc. The template is read from the product path for
          // mRes.ProductID, which is -1 here.
          if (pIsQuote)
          {
            if (pQuote.OtherAccID > 0)
            {
              mDocName = "QuoteBooked.doc";
              doWordAppMerge(true);
            }
            else
            {
              mDocName = "QuoteGuest.doc";
              doWordAppMerge(true);
            }
          }
          else
          {
            if (pQuote.OtherAccID > 0)
            {
              mDocName = "WaitlistAgent.doc";
              doWordAppMerge(true);
            }
            else
            {
              mDocName = "WaitlistGuest.doc";
              doWordAppMerge(true);
            }
          }
          Cursor.Current = lOrigCursor;
          return;
        // Formats 3, 4 and 2 only choose the HTMLDocType, QuoteGuest for a quote and WaitListGuest
        // for a waitlist, then construct the matching class with the quote data and the agent
        // account; the new object is not stored.
        case 3:
          {
            HTMLDocType lHTMLDocType = HTMLDocType.QuoteGuest;
            if (!pIsQuote)
            {
              lHTMLDocType = HTMLDocType.WaitListGuest;
            }
            new FennolioHTMLDocumentClass(
              lHTMLDocType,
              -1,
              mRes,
              mReses,
              lTranses,
              mContact,
              SdlDB.DBServer.LoadAccount(mRes.AgentID),
              mSendFormat == SendFormatEnum.Email,
              false,
              true);
            return;
          }
        case 4:
          {
            HTMLDocType lHTMLDocType = HTMLDocType.QuoteGuest;
            if (!pIsQuote)
            {
              lHTMLDocType = HTMLDocType.WaitListGuest;
            }
            new FennolioPDFApplication(
              lHTMLDocType,
              -1,
              mRes,
              mReses,
              lTranses,
              mContact,
              SdlDB.DBServer.LoadAccount(mRes.AgentID),
              mSendFormat == SendFormatEnum.Email,
              false,
              true,
              true,
              false,
              -1,
              "");
            return;
          }
        case 2:
          {
            HTMLDocType lHTMLDocType = HTMLDocType.QuoteGuest;
            if (!pIsQuote)
            {
              lHTMLDocType = HTMLDocType.WaitListGuest;
            }
            new FennolioVer6WordClass(
              lHTMLDocType,
              -1,
              mRes,
              mReses,
              lTranses,
              mContact,
              SdlDB.DBServer.LoadAccount(mRes.AgentID),
              mSendFormat == SendFormatEnum.Email,
              false,
              true,
              true,
              "",
              "");
            return;
          }
      }
    }
    #endregion
    
    #region Override
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Designer layout: texts, sizes and positions come from the form's resources, and the handlers
    /// below are wired here. DisplayRadioButton starts checked, so ExecuteButton shows documents
    /// unless Email is picked.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioWordApplication));
      this.ExecuteButton = new System.Windows.Forms.Button();
      this.DisplayRadioButton = new System.Windows.Forms.RadioButton();
      this.EmailRadioButton = new System.Windows.Forms.RadioButton();
      this.groupBoxGenerate = new System.Windows.Forms.GroupBox();
      this.ReportListView = new System.Windows.Forms.ListView();
      this.FileNameHeader = (System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader());
      this.buttonAdd = new System.Windows.Forms.Button();
      this.buttonEdit = new System.Windows.Forms.Button();
      this.DeleteHtmlBtn = new System.Windows.Forms.Button();
      this.eGuestBtn = new System.Windows.Forms.Button();
      this.buttonClose = new System.Windows.Forms.Button();
      this.groupBoxGenerate.SuspendLayout();
      this.SuspendLayout();
      // 
      // ExecuteButton
      // 
      resources.ApplyResources(this.ExecuteButton, "ExecuteButton");
      this.ExecuteButton.Name = "ExecuteButton";
      this.ExecuteButton.Click += new System.EventHandler(this.ExecuteButton_Click);
      // 
      // DisplayRadioButton
      // 
      resources.ApplyResources(this.DisplayRadioButton, "DisplayRadioButton");
      this.DisplayRadioButton.Checked = true;
      this.DisplayRadioButton.Name = "DisplayRadioButton";
      this.DisplayRadioButton.TabStop = true;
      this.DisplayRadioButton.UseVisualStyleBackColor = false;
      // 
      // EmailRadioButton
      // 
      resources.ApplyResources(this.EmailRadioButton, "EmailRadioButton");
      this.EmailRadioButton.Name = "EmailRadioButton";
      this.EmailRadioButton.UseVisualStyleBackColor = false;
      // 
      // groupBoxGenerate
      // 
      resources.ApplyResources(this.groupBoxGenerate, "groupBoxGenerate");
      this.groupBoxGenerate.Controls.Add(this.ExecuteButton);
      this.groupBoxGenerate.Controls.Add(this.DisplayRadioButton);
      this.groupBoxGenerate.Controls.Add(this.EmailRadioButton);
      this.groupBoxGenerate.Name = "groupBoxGenerate";
      this.groupBoxGenerate.TabStop = false;
      // 
      // ReportListView
      // 
      resources.ApplyResources(this.ReportListView, "ReportListView");
      this.ReportListView.CheckBoxes = true;
      this.ReportListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FileNameHeader});
      this.ReportListView.FullRowSelect = true;
      this.ReportListView.GridLines = true;
      this.ReportListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.ReportListView.MultiSelect = false;
      this.ReportListView.Name = "ReportListView";
      this.ReportListView.UseCompatibleStateImageBehavior = false;
      this.ReportListView.View = System.Windows.Forms.View.Details;
      this.ReportListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.ReportListView_ItemChecked);
      this.ReportListView.Click += new System.EventHandler(this.ReportListView_Click);
      this.ReportListView.Resize += new System.EventHandler(this.ReportListView_Resize);
      // 
      // FileNameHeader
      // 
      resources.ApplyResources(this.FileNameHeader, "FileNameHeader");
      // 
      // buttonAdd
      // 
      resources.ApplyResources(this.buttonAdd, "buttonAdd");
      this.buttonAdd.Name = "buttonAdd";
      this.buttonAdd.UseVisualStyleBackColor = true;
      this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
      // 
      // buttonEdit
      // 
      resources.ApplyResources(this.buttonEdit, "buttonEdit");
      this.buttonEdit.Name = "buttonEdit";
      this.buttonEdit.UseVisualStyleBackColor = true;
      this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
      // 
      // DeleteHtmlBtn
      // 
      resources.ApplyResources(this.DeleteHtmlBtn, "DeleteHtmlBtn");
      this.DeleteHtmlBtn.Name = "DeleteHtmlBtn";
      this.DeleteHtmlBtn.UseVisualStyleBackColor = true;
      this.DeleteHtmlBtn.Click += new System.EventHandler(this.DeleteHtmlBtn_Click);
      // 
      // eGuestBtn
      // 
      resources.ApplyResources(this.eGuestBtn, "eGuestBtn");
      this.eGuestBtn.Name = "eGuestBtn";
      this.eGuestBtn.UseVisualStyleBackColor = true;
      this.eGuestBtn.Click += new System.EventHandler(this.eGuestBtn_Click);
      // 
      // buttonClose
      // 
      resources.ApplyResources(this.buttonClose, "buttonClose");
      this.buttonClose.Name = "buttonClose";
      this.buttonClose.UseVisualStyleBackColor = true;
      this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
      // 
      // FennolioWordApplication
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.buttonClose);
      this.Controls.Add(this.eGuestBtn);
      this.Controls.Add(this.DeleteHtmlBtn);
      this.Controls.Add(this.buttonEdit);
      this.Controls.Add(this.buttonAdd);
      this.Controls.Add(this.ReportListView);
      this.Controls.Add(this.groupBoxGenerate);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FennolioWordApplication";
      this.Load += new System.EventHandler(this.FennolioWordApplication_Load);
      this.groupBoxGenerate.ResumeLayout(false);
      this.groupBoxGenerate.PerformLayout();
      this.ResumeLayout(false);

    }
    public System.Windows.Forms.Button ExecuteButton;
    private System.Windows.Forms.RadioButton DisplayRadioButton;
    private System.Windows.Forms.RadioButton EmailRadioButton;
    private System.Windows.Forms.GroupBox groupBoxGenerate;
    private System.Windows.Forms.ListView ReportListView;
    private System.Windows.Forms.ColumnHeader FileNameHeader;
    private System.Windows.Forms.Button buttonAdd;
    private System.Windows.Forms.Button buttonEdit;
    private System.Windows.Forms.Button DeleteHtmlBtn;
    private System.Windows.Forms.Button eGuestBtn;
    private System.Windows.Forms.Button buttonClose;
    /// <summary>
    /// Rebuilds the picker. It first adds a group of every stored HTML document not marked WebOnly,
    /// then adds the .doc files in the per-product report folder whose names contain an underscore.
    /// The part before the first underscore names the group and the rest is the item text, so
    /// Letters_Welcome.doc shows as Welcome under Letters; a file without an underscore is left
    /// out. New items start unchecked, so Execute and Edit end up disabled, and the result is
    /// always true.
    /// </summary>
    private bool loadReports()
    {
      ReportInfo lReportInfo;
      string lFileName = "";
      ListViewGroup lLvg = new ListViewGroup();
      ReportListView.BeginUpdate();
      ReportListView.Groups.Clear();
      ReportListView.Items.Clear();
      List<SdhHTMLDoc> lHTMLDocs = SdlDB.DBServer.LoadHTMLDocs(true);
      // Delete is enabled whenever any HTML document exists; ReportListView_ItemChecked narrows
      // this once the user checks rows.
      this.DeleteHtmlBtn.Enabled = (lHTMLDocs.Count > 0);

      if (lHTMLDocs.Count > 0)
      {
        lLvg = new ListViewGroup("HTML Documents");
        ReportListView.Groups.Add(lLvg);
        foreach (SdhHTMLDoc lHTMLDoc in lHTMLDocs)
        {
          if (lHTMLDoc.WebOnly == false)
          {
            lReportInfo = new ReportInfo();
            lReportInfo.mIsHTML = true;
            lReportInfo.mFilename = "";
            lReportInfo.mFullPath = "";
            lReportInfo.mName = lHTMLDoc.Name;
            lReportInfo.mHTMLDocID = lHTMLDoc.HTMLDocID;
            lReportInfo.mHTMLText = lHTMLDoc.HTMLText;
            ListViewItem lLvi = new ListViewItem(lReportInfo.mName);
            lLvi.Tag = lReportInfo;
            lLvi.Group = lLvg;
            ReportListView.Items.Add(lLvi);
          }
        }
      }
      // The folder is created when missing so that GetFiles has a directory to read.
      if (!Directory.Exists(SdlCache.GetReportPath(mRes.ProductID)))
      {
        Directory.CreateDirectory(SdlCache.GetReportPath(mRes.ProductID));
      }
      if (!Directory.Exists(SdlCache.GetReportPath(mRes.ProductID)))
      {
        Directory.CreateDirectory(SdlCache.GetReportPath(mRes.ProductID));
      }
      DirectoryInfo di = new DirectoryInfo(SdlCache.GetReportPath(mRes.ProductID));
      foreach (FileInfo fi in di.GetFiles("*.doc"))
      {
        // Drops the last four characters, the ".doc" extension, before the name is split at the
        // underscore.
        lFileName = fi.Name.Substring(0, fi.Name.Length - 4);
        if (lFileName.IndexOf("_") != -1)
        {
          lReportInfo = new ReportInfo();
          lReportInfo.mName = lFileName.Substring(0, lFileName.IndexOf("_"));
          // A new group starts only when the prefix differs from the last group made, which may be
          // the HTML group, so files are grouped in the order GetFiles returns them.
          if (lLvg.Header != lReportInfo.mName)
          {
            lLvg = new ListViewGroup(lReportInfo.mName);
            ReportListView.Groups.Add(lLvg);
          }
          lReportInfo.mIsHTML = false;
          // mFilename keeps the full file name, which ExecuteButton_Click copies into mDocName for
          // the merge.
          lReportInfo.mFilename = lFileName + ".doc";
          lReportInfo.mFullPath = fi.FullName;
          lReportInfo.mName = lFileName.Substring(lFileName.IndexOf("_") + 1);
          lReportInfo.mHTMLDocID = -1;
          lReportInfo.mHTMLText = "";
          ListViewItem lLvi = new ListViewItem(lReportInfo.mName);
          lLvi.Tag = lReportInfo;
          lLvi.Group = lLvg;
          ReportListView.Items.Add(lLvi);
        }
      }

      ReportListView.EndUpdate();
      ExecuteButton.Enabled = (ReportListView.CheckedItems.Count > 0);
      buttonEdit.Enabled = (ReportListView.CheckedItems.Count == 1);
      return true;
    }

    /// <summary>
    /// Single-argument form used by the constructors; it sends the e-mail itself whenever
    /// mSendFormat is an e-mail mode.
    /// </summary>
    private string doWordAppMerge(bool showWord)
    {
      return doWordAppMerge(showWord, true);
    }

    /// <summary>
    /// Merges mDocName for the reservation: a copy in the temp folder gets the merge fields, the
    /// pictures and the bookmarks filled. For e-mail the copy is saved (as PDF when the venue
    /// converts documents) and Word closed; with pSendEmail it is also sent to the e-mail contact
    /// (or the contact) here, otherwise the caller attaches the returned path. For print the
    /// document is shown (as PDF when converted) when showWord is set, or else printed. Returns
    /// the merged file's path.
    /// </summary>
    private string doWordAppMerge(bool showWord, bool pSendEmail)
    {
      string lPath = "";
      try
      {
        // The template must exist in getPath(). Otherwise a warning names the folder and the file,
        // Word is not started, and an empty path is returned.
        if (string.IsNullOrEmpty(mDocName) || !File.Exists(getPath() + mDocName))
        {
          MessageBox.Show(this, string.Format(SdlResources.getValue("strCustFileNotLoc"), getPath(), mDocName), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return lPath;
        }
        // An existing Word instance is reused, and it stays hidden while placeholders are
        // replaced.
        if (mWordApp == null)
        {
          mWordApp = new Microsoft.Office.Interop.Word.Application();
        }
        mWordApp.Visible = false;
        // Open copies the template into the Temp folder, opens the copy into mOutput and returns
        // its .doc path, which stays the result unless PDF export replaces it.
        lPath = Open();
        mOutput.Activate();
        // Selecting the whole document gives findAndReplaceSelection a selection to search. Text
        // is replaced before pictures, and the bookmarks come last, returning the Word instance
        // that is kept.
        mWordApp.ActiveDocument.Select();
        FindAndReplaceAll();
        FindAndReplaceImages();
        mWordApp = new BookmarkClass().LoadWordAppBookMarks(mWordApp, mTrans, mReses, mRes, mContact.ContactID);

        if (mSendFormat == SendFormatEnum.Email || mSendFormat == SendFormatEnum.EmailDirect)
        {
          if (mActiveVenue.ConvertCustomDocsPDF)
          {
            // Save2PDF sets lPath to the .pdf path, or to an empty string on failure, and closes
            // Word in both cases.
            Save2PDF(out lPath, false);
          }
          else
          {
            // Marking the document as saved stops Word from asking to save when closeWord closes
            // it.
            mWordApp.ActiveDocument.Save();
            mWordApp.ActiveDocument.Saved = true;
            closeWord();
          }
          if (pSendEmail && !string.IsNullOrEmpty(lPath))
          {
            // The e-mail contact is used only when it has an address; otherwise the main contact
            // receives the message.
            SdlContact lTo = (mEmailContact != null && !string.IsNullOrEmpty(mEmailContact.EmailAddress)) ? mEmailContact : mContact;
            string lMessage = "Dear " + SdlCache.DisplayName(lTo) + ",\n\nPlease review the attached file(s).";
            if (mSendFormat == SendFormatEnum.EmailDirect)
              new SdlMapiEmail().sendDirectOutlook(lMessage, lTo.EmailAddress, null, null, new[] { lPath });
            else
              new SdlMapiEmail().sendClient(lMessage, new[] { lTo.EmailAddress }, null, null, new[] { lPath });
          }
        }
        else if (showWord)
        {
          if (mActiveVenue.ConvertCustomDocsPDF)
          {
            Save2PDF(out lPath, true);
          }
          else
          {
            // Word is made visible and the reference is dropped, so later closeWord calls leave
            // this window open for the user.
            mWordApp.ActiveDocument.Save();
            mWordApp.Visible = true;
            mWordApp.Activate();
            mWordApp = null;
          }
        }
        else
        {
          // By position, the three false values turn off background printing, appending and
          // printing to a file; the other arguments keep Word's defaults.
          object lFalse = false;
          object lMissing = System.Reflection.Missing.Value;
          mWordApp.ActiveDocument.Save();
          // Alerts are switched off only for the print call and restored afterwards.
          WdAlertLevel lOldAlert = mWordApp.DisplayAlerts;
          mWordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
          mWordApp.ActiveDocument.PrintOutOld(ref lFalse, ref lFalse, ref lMissing, ref lMissing, ref lMissing, ref lMissing,
            ref lMissing, ref lMissing, ref lMissing, ref lMissing, ref lFalse, ref lMissing, ref lMissing, ref lMissing);
          mWordApp.DisplayAlerts = lOldAlert;
          // Word is polled every 250 milliseconds until no background print job remains, so it is
          // not quit while still printing.
          while (mWordApp.BackgroundPrintingStatus > 0)
          {
            System.Threading.Thread.Sleep(250);
          }
          closeWord();
        }
      }
      catch (Exception ex)
      {
        // Word is shut down before the exception is passed on, so no hidden Word stays open.
        closeWord();
        throw new Exception("Could not export to Microsoft Word", ex);
      }
      return lPath;
    }

    /// <summary>
    /// Working folder for merged copies, made by appending Temp\ to the same folder that getPath
    /// returns.
    /// </summary>
    private string getTempPath()
    {
      string lTempPath = SdlCache.GetReportPath();
      if (mForceDefaultPath == false)
      {
        lTempPath = SdlCache.GetReportPath(mRes.ProductID);
      }
      return lTempPath + "Temp\\";
    }
    /// <summary>
    /// Folder of the templates: the per-product report path for mRes.ProductID, or the general
    /// report path when mForceDefaultPath is set.
    /// </summary>
    private string getPath()
    {
      string lPath = SdlCache.GetReportPath();
      if (mForceDefaultPath == false)
      {
        lPath = SdlCache.GetReportPath(mRes.ProductID);
      }
      return lPath;
    }
    /// <summary>
    /// Drops the Word reference so the next merge creates a new instance instead of using a closed
    /// one.
    /// </summary>
    private void applicationEvents_Event_Quit()
    {
      mWordApp = null;
    }

    /// <summary>
    /// Closes every open document with Word's default save handling, then quits Word. The cast to
    /// _Application selects the Quit method, because Application also has a Quit event. The field
    /// is nulled afterwards, so a second call does nothing.
    /// </summary>
    private void closeWord()
    {
      if (mWordApp != null)
      {
        object oMissind = System.Reflection.Missing.Value;
        mWordApp.Documents.Close(ref oMissind, ref oMissind, ref oMissind);
        ((Microsoft.Office.Interop.Word._Application)mWordApp).Quit(ref oMissind, ref oMissind, ref oMissind);
        mWordApp = null;
      }
    }

    /// <summary>
    /// Builds the copy's name from the template name minus its last four characters, then the
    /// reservation ID, then the current day, month, year, hour, minute and second, all joined by
    /// underscores and not zero-padded. For example, Welcome.doc for reservation 1234 becomes
    /// Welcome_1234_ followed by those six numbers and .doc. A file with the same name from the
    /// same second is deleted before the template is copied over it.
    /// </summary>
    private string Open()
    {
      object oMissind = System.Reflection.Missing.Value;
      mFinalFileName = mDocName.Trim().Substring(0, mDocName.Trim().Length - 4) + "_";
      mFinalFileName = mFinalFileName + mRes.ReservationID.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Day.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Month.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Year.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Hour.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Minute.ToString() + "_";
      mFinalFileName = mFinalFileName + DateTime.Now.Second.ToString();
      mFinalFileName = mFinalFileName + ".doc";

      string lTempPath = getTempPath();
      object lFileName = lTempPath + mFinalFileName;
      if (!Directory.Exists(lTempPath))
      {
        Directory.CreateDirectory(lTempPath);
      }
      if (File.Exists(lFileName.ToString()))
      {
        File.Delete(lFileName.ToString());
      }


      string lPath = getPath();
      // The template's read-only flag is cleared before copying, because a copy that opens
      // read-only makes findAndReplaceSelection skip the document.
      SdlDB.SetFileReadonlyFalse(lPath + mDocName);
      File.Copy(lPath + mDocName, lFileName.ToString());
      // Word 9.0, 10.0 and 11.0 each get the open method with that version's argument list, and
      // any other version falls back to OpenOld. Only the file name is given; every other argument
      // takes Word's default.
      if (mWordApp.Version == "9.0")
      {
        mOutput = mWordApp.Documents.Open2000(ref lFileName, ref oMissind, ref oMissind, ref oMissind,
                                              ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                              ref oMissind, ref oMissind, ref oMissind, ref oMissind);
      }
      else if (mWordApp.Version == "10.0")
      {
        mOutput = mWordApp.Documents.Open2002(ref lFileName, ref oMissind, ref oMissind, ref oMissind,
                                              ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                              ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                              ref oMissind, ref oMissind, ref oMissind);
      }
      else if (mWordApp.Version == "11.0")
      {
        mOutput = mWordApp.Documents.Open(ref lFileName, ref oMissind, ref oMissind, ref oMissind,
                                          ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                          ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                          ref oMissind, ref oMissind, ref oMissind, ref oMissind);
      }
      else
      {
        mOutput = mWordApp.Documents.OpenOld(ref lFileName, ref oMissind, ref oMissind, ref oMissind,
                                          ref oMissind, ref oMissind, ref oMissind, ref oMissind,
                                          ref oMissind, ref oMissind);
      }
      // Switching to print layout can fail, for example when there is no active window, and the
      // failure is ignored.
      try
      {
        mWordApp.ActiveWindow.View.Type = WdViewType.wdPrintView;
      }
      catch
      {
      }
      return lFileName.ToString();
    }

    /// <summary>
    /// Exports the active document to PDF beside it, naming the file by replacing ".doc" with
    /// ".pdf" in its full name, and opens the PDF in its default viewer when pOpenfile is set. On
    /// any failure pPath is empty and the result is false. Word is closed either way, so showing a
    /// PDF leaves no Word running. doWordAppMerge reads pPath, not the return value.
    /// </summary>
    private bool Save2PDF(out string pPath, bool pOpenfile)
    {
      bool lOK = false;
      try
      {
        object oMissind = System.Reflection.Missing.Value;
        object oFileFormat = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatPDF;
        object lPath = mWordApp.ActiveDocument.FullName.Replace(".doc", ".pdf");
        pPath = lPath.ToString();
        mWordApp.ActiveDocument.SaveAs(ref lPath, ref oFileFormat, ref oMissind, ref oMissind,
          ref oMissind, ref oMissind, ref oMissind, ref oMissind, ref oMissind,
          ref oMissind, ref oMissind, ref oMissind, ref oMissind, ref oMissind,
          ref oMissind, ref oMissind);
        if (pOpenfile)
          System.Diagnostics.Process.Start(pPath);
        lOK = true;
      }
      catch
      {
        pPath = "";
      }
      closeWord();
      return lOK;
    }

    private void FindAndReplaceAll()
    {
      findAndReplaceSelection();
      findAndReplaceHeaderFooter();
    }
    
    /// <summary>
    /// Runs after the text pass, which skips Bitmap values, so their placeholders are still in the
    /// document. Only values whose runtime type is exactly Bitmap are inserted.
    /// </summary>
    private void FindAndReplaceImages()
    {
      for (int i = 0; i < mWordArray.Count; i++)
      {
        if (mWordArray[i].valueObject != null)
        {
          if (mWordArray[i].valueObject.GetType() == typeof(Bitmap))
          {
            InsertAPicture(mWordArray[i].nameString, (Bitmap)mWordArray[i].valueObject);
          }
        }
      }
    }
    /// <summary>
    /// Writes the bitmap to tmpImage.bmp in the Temp folder of the general report path, replacing
    /// any earlier file, then searches all of mOutput for pReplaceText. It returns at once for an
    /// empty placeholder or a null image.
    /// </summary>
    public void InsertAPicture(string pReplaceText, Bitmap pImage)
    {
      if (string.IsNullOrEmpty(pReplaceText) || pImage == null)
        return;
      pReplaceText.Replace("[", "").Replace("]", "");
      var tempFile = SdlCache.GetReportPath() + @"Temp\tmpImage.bmp";
      if (File.Exists(tempFile))
        File.Delete(tempFile);
      using (var fileStream = new FileStream(tempFile, FileMode.Create))
      {
        pImage.Save(fileStream, System.Drawing.Imaging.ImageFormat.Bmp);
      }
      object start = 0;
      object end = mOutput.Characters.Count;
      object missing = System.Type.Missing;
      var range = mOutput.Range(ref start, ref end);
      var find = range.Find;
      find.ClearFormatting();
      find.Forward = true;
      find.Text = pReplaceText;
      this.ExecuteFind(find, missing, missing);

      // Each match of the placeholder is blanked and replaced by the picture, then the search runs
      // again until nothing is found. With linkToFile false and saveWithDocument true, the picture
      // is stored in the document rather than linked to the temp file.
      while (find.Found == true)
      {
        range.Text = string.Empty;
        object linkToFile = false;
        object saveWithDocument = true;
        object missingRange = range;
        mWordApp.Selection.InlineShapes.AddPicture(tempFile, ref linkToFile, ref saveWithDocument, ref missingRange);
        this.ExecuteFind(find, missing, missing);
      }

    }
    /// <summary>
    /// Runs a Find that gives only Forward and Wrap, the seventh and eighth arguments of Execute.
    /// The other arguments are missing, so the Find object's own Text and settings apply. Callers
    /// here pass missing for both, which keeps the Forward already set on the Find. Returns true
    /// when a match is found.
    /// </summary>
    private bool ExecuteFind(Microsoft.Office.Interop.Word.Find find, object wrapFind, object forwardFind)
    {
      object missing = System.Type.Missing;
      object oForward = forwardFind;
      object oWrap = wrapFind;
      return find.Execute(ref missing, ref missing, ref missing, ref missing,
                          ref missing, ref missing, ref oForward, ref oWrap,
                          ref missing, ref missing, ref missing, ref missing, ref missing,
                          ref missing, ref missing);
    }

    /// <summary>
    /// Replaces each text placeholder in mWordArray through the selection's Find with replace-all.
    /// Line breaks become \r, Word's paragraph mark, and values are trimmed. Values over 200
    /// characters are split because Word limits the length of replacement text. The placeholder
    /// gets the first 197 characters plus the marker #|#, and each later pass swaps the marker for
    /// the next 197 characters plus a new marker until the rest fits. A 450-character value goes
    /// 197 plus marker, leaving 253; then 197 plus marker, leaving 56; then 56 replaces the last
    /// marker.
    /// </summary>
    private void findAndReplaceSelection()
    {
      bool lMore = false;
      string s = "";
      object findText = "";
      object replaceWithText = "";
      object wrap = 2;
      object falseValue = false;
      object trueValue = true;
      object replaceAll = 2;

      // A read-only document is left untouched.
      if (mOutput.ReadOnly == true)
        return;
      if (mWordArray == null)
      {
        return;
      }
      for (int i = 0; i < mWordArray.Count; i++)
      {
        if (mWordArray[i].valueObject == null)
        {
          replaceWithText = "";
        }
        else if (mWordArray[i].valueObject.GetType() != typeof(Bitmap))
        {
          replaceWithText = mWordArray[i].valueObject.ToString().Replace("\n", "\r").Trim();
          findText = mWordArray[i].nameString.Trim();
          s = "";
          // A value of exactly 200 characters is replaced in one pass; one of 201 characters is
          // split.
          lMore = (replaceWithText.ToString().Length > 200);
          if (lMore == true)
          {
            s = replaceWithText.ToString().Substring(197, replaceWithText.ToString().Length - 197);
            replaceWithText = replaceWithText.ToString().Substring(0, 197) + "#|#";
          }
          // By position, trueValue fills MatchWholeWord and Forward, wrap fills Wrap, and replaceAll fills
          // Replace, where 2 means replace every match. The marker passes only run when the first
          // replacement found something.
          if (mWordApp.Selection.Find.Execute
            (ref findText, ref falseValue, ref trueValue,           //replace all matches
            ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue,
            ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue,
            ref falseValue) && lMore == true)
          {
            // Every match of the placeholder received the marker, so replace-all on the marker
            // fills each copy with the same next piece.
            findText = "#|#";
            while (s.Length > 0)
            {
              if (s.Length > 200)
              {
                replaceWithText = s.ToString().Substring(0, 197) + "#|#";
                mWordApp.Selection.Find.Execute
                    (ref findText, ref falseValue, ref trueValue,           //replace all matches
                    ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue,
                    ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue,
                    ref falseValue);
                s = s.Substring(197, s.Length - 197);
              }
              else
              {
                replaceWithText = s.ToString();
                mWordApp.Selection.Find.Execute
                    (ref findText, ref falseValue, ref trueValue,           //replace all matches
                    ref falseValue, ref falseValue, ref falseValue, ref trueValue, ref wrap, ref falseValue,
                    ref replaceWithText, ref replaceAll, ref falseValue, ref falseValue, ref falseValue,
                    ref falseValue);
                s = "";
              }
            }
          }
        }
      }
      // Once all placeholders are done, the cursor returns to the start of the document without
      // extending the selection.
      object unit;
      object extend;
      unit = WdUnits.wdStory;
      extend = WdMovementType.wdMove;
      mWordApp.Selection.HomeKey(ref unit, ref extend);
    }
    private void findAndReplaceHeaderFooter()
    {
    }
    /// <summary>
    /// Does the same placeholder replacement for HTML text by plain string replacement, turning
    /// line breaks into &lt;br&gt;. Entries with a null value are skipped and their placeholders
    /// remain. The input is returned unchanged when mWordArray is null.
    /// </summary>
    private string FindAndReplaceHTML(string pHTML)
    {
      if (mWordArray == null)
        return pHTML;
      for (int i = 0; i < mWordArray.Count; i++)
      {
        if (mWordArray[i].valueObject != null)
        {
          pHTML = pHTML.Replace(mWordArray[i].nameString.Trim(), mWordArray[i].valueObject.ToString().Replace("\r\n", "<br>").Replace("\n", "<br>").Trim());
        }
      }
      return pHTML;
    }
    /// <summary>
    /// Builds a multi-line summary of a reservation. The ReservationText2 and ReservationText3
    /// lines appear only when the venue has a label for them. Nationality appears only when the
    /// main contact's postal country does not contain UNSPECIFIED in any letter case, and date of
    /// birth only when it is known. Nights is the whole-day count of departure minus arrival:
    /// arrival on the 10th and departure on the 13th gives 3. Returns an empty string when there is
    /// no reservation or no main contact.
    /// </summary>
    private string getResInfo(SdhReservation pRes)
    {
      if (pRes == null)
        return "";
      SdlContact lArrContact = SdlCache.GetReservationMainContact(pRes);
      if (lArrContact == null)
        return "";
      return ((string.IsNullOrEmpty(mActiveVenue.ReservationText2)) ? "" : mActiveVenue.ReservationText2 + ": " + pRes.UserText1 + "\n") +
             ((string.IsNullOrEmpty(mActiveVenue.ReservationText3)) ? "" : mActiveVenue.ReservationText3 + ": " + SdlCache.GetReservationText3Name(pRes.ReservationText3ID) + "\n") +
             ((lArrContact.AddressPostalCntry.ToUpper().Contains("UNSPECIFIED")) ? "" : "Nationality: " + SdlCache.CountryGet(lArrContact.CountryID).Name + "\n") +
             ((lArrContact.birthDateKnown) ? "Date of Birth: " + lArrContact.Birthdate.ToString("dd MMMM yyyy") + "\n" : "") +
             ("Accommodation: " + SdlCache.GetProductDescription(pRes.ProductID)) +
             "\nArrival Date: " + (pRes.DateArrival).ToString("dddd dd MMMM yyyy") +
             "\nDeparture Date: " + (pRes.DateDeparture).ToString("dddd dd MMMM yyyy") +
             "\nNights: " + (pRes.DateDeparture - pRes.DateArrival).Days.ToString();
    }
    #endregion

    #region Events
    /// <summary>
    /// Merges every checked row. HTML rows are filled by FindAndReplaceHTML and joined into one
    /// body. Before each Word row, mWordArray is reloaded with LoadCustomWordClassVariables, a
    /// different loader from the constructors' one, and the merge runs with pSendEmail false, so
    /// doWordAppMerge only returns paths. In Display mode each Word document is shown as it is
    /// merged. In Email mode all collected files go in one message: if any row is HTML, the joined
    /// HTML is the body and sendClientOutlook is used; otherwise a greeting is sent through
    /// sendClient.
    /// </summary>
    private void ExecuteButton_Click(object sender, EventArgs e)
    {
      if (ReportListView.CheckedItems.Count <= 0)
        return;
      if (EmailRadioButton.Checked == true)
      {
        mSendFormat = SendFormatEnum.Email;
      }
      else
      {
        mSendFormat = SendFormatEnum.Print;
      }
      string lFinalHTML = "";
      bool lIsHTML = false;
      ReportInfo lRI;
      Cursor lOrigCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      List<string> lStringList = new List<string>();

      foreach (ListViewItem lItem in ReportListView.CheckedItems)
      {
        lRI = (ReportInfo)lItem.Tag;
        if (lRI.mIsHTML)
        {
          lIsHTML = true;
          lFinalHTML += FindAndReplaceHTML(lRI.mHTMLText);
        }
        else
        {
          mDocName = lRI.mFilename;
          VariableClass lVariableClass = new VariableClass();
          mWordArray = lVariableClass.LoadCustomWordClassVariables(mRes, null, mContact, -1, mTrans, mReses);
          lStringList.Add(doWordAppMerge(true, false));
        }
      }

      if (EmailRadioButton.Checked == true)
      {
        string[] lFilenames = lStringList.ToArray();     
        SdlMapiEmail lMapiEmail = new SdlMapiEmail();
        // When the e-mail contact is loaded, it replaces the main contact as both recipient and
        // greeting.
        if (mEmailContact == null)
        {
          if (!lIsHTML)
          {
            lFinalHTML = "Dear " + SdlCache.DisplayName(mContact) + ",\n\nPlease review the attached file(s).";
          }
          if (!lIsHTML)
          {
            var _to = new[] { mContact.EmailAddress };
            lMapiEmail.sendClient(lFinalHTML, _to, null, null, lFilenames);
          }
          else
          {
            var _to = new[] { mContact.EmailAddress };
            lMapiEmail.sendClientOutlook(lFinalHTML, _to, null, null, lFilenames);
          }
        }
        else
        {
          if (!lIsHTML)
          {
            lFinalHTML = "Dear " + SdlCache.DisplayName(mEmailContact) + ",\n\nPlease review the attached file(s).";
          }
          if (!lIsHTML)
          {
            var _to = new[] { mEmailContact.EmailAddress };
            lMapiEmail.sendClient(lFinalHTML, _to, null, null, lFilenames);
          }
          else
          {
            var _to = new[] { mEmailContact.EmailAddress };
            lMapiEmail.sendClientOutlook(lFinalHTML, _to, null, null, lFilenames);
          }
        }
      }
      else if (DisplayRadioButton.Checked == true && lIsHTML == true)
      {
        // HTML rows cannot be shown; any Word rows checked with them were already shown in the
        // loop.
        MessageBox.Show(this, "Cannot Display an HTML Document!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      Cursor.Current = lOrigCursor;
    }

    /// <summary>
    /// The single column is sized to the list width minus a fixed margin, here and on every resize,
    /// so names use the full row.
    /// </summary>
    private void FennolioWordApplication_Load(object sender, EventArgs e)
    {
      FileNameHeader.Width = ReportListView.Width - 22;
    }

    private void ReportListView_Resize(object sender, EventArgs e)
    {
      FileNameHeader.Width = ReportListView.Width - 22;
    }

    private void ReportListView_Click(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Opens the HTML editor with -1, then reloads the picker so the new document appears.
    /// </summary>
    private void buttonAdd_Click(object sender, EventArgs e)
    {
      HTMLDocs.EditorForm lEditor = new HTMLDocs.EditorForm(-1);
      lEditor.ShowDialog(this);
      loadReports();
    }

    /// <summary>
    /// Needs the eEditReportDocs right. The first checked row is edited: an HTML document opens in
    /// the editor by ID, and a Word template opens with its associated program. The picker is
    /// reloaded afterwards, which also clears the checks.
    /// </summary>
    private void buttonEdit_Click(object sender, EventArgs e)
    {
      if (!SdlCache.ActiveUserMayExecute((int)UserAccess.eEditReportDocs, this ))
        return;
      if (ReportListView.CheckedItems.Count <= 0)
        return;

      ReportInfo lRI = (ReportInfo)ReportListView.CheckedItems[0].Tag;
      if (lRI.mIsHTML || lRI.mHTMLDocID > 0)
      {
        HTMLDocs.EditorForm lEditor = new HTMLDocs.EditorForm(lRI.mHTMLDocID);
        lEditor.ShowDialog(this);
      }
      else
      {
        Process.Start(lRI.mFullPath);
      }
      loadReports();
    }

    /// <summary>
    /// Execute needs at least one checked row, Edit exactly one, and Delete exactly one HTML row;
    /// with two or more rows checked, Edit and Delete are both off.
    /// </summary>
    private void ReportListView_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      this.ExecuteButton.Enabled = (ReportListView.CheckedItems.Count > 0);
      if (ReportListView.CheckedItems.Count == 1)
      {
        this.buttonEdit.Enabled = true;
        ReportInfo lRI = (ReportInfo)ReportListView.CheckedItems[0].Tag;
        this.DeleteHtmlBtn.Enabled = lRI.mIsHTML;
        return;
      }
      this.buttonEdit.Enabled = false;
      this.DeleteHtmlBtn.Enabled = false;
    }

    /// <summary>
    /// Needs the eDelReportDocs right and a Yes to the warning. The IDs of checked HTML rows that
    /// are above zero are joined with commas, so rows 4 and 9 give "4,9", and are deleted in one
    /// statement. Success means SetDataSet1 returned more than zero. The picker is reloaded either
    /// way before the result is shown.
    /// </summary>
    private void DeleteHtmlBtn_Click(object sender, EventArgs e)
    {
      if (!SdlCache.ActiveUserMayExecute((int)UserAccess.eDelReportDocs, this ))
        return;
      if (ReportListView.Items.Count <= 0 || ReportListView.CheckedItems.Count <= 0)
        return;
      if (MessageBox.Show("Are you sure you want to permanently delete all the selected HTML Documents ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
        return;

      List<int> lHTMLDocIds = new List<int>();
      foreach (ListViewItem li in ReportListView.CheckedItems)
      {
        ReportInfo ri = (ReportInfo)li.Tag;
        if (ri.mIsHTML)
        {
          lHTMLDocIds.Add(ri.mHTMLDocID);
        }
      }
      if(lHTMLDocIds.Count <= 0)
        return;

      string lIDs = string.Join(",", lHTMLDocIds.Where(n => n > 0).Select(n => n.ToString()).ToArray());
      string lComSel = "DELETE FROM SdHTMLDocs WHERE HTMLDocID IN (" + lIDs + ")";
      bool lRes = SdlDB.DBServer.SetDataSet1(lComSel) > 0;
      loadReports();
      MessageBox.Show("HTML Documents Removed " + ((lRes) ? "Successfully !" : "Unsuccessfully !"), "Lordalia", MessageBoxButtons.OK, (lRes) ? MessageBoxIcon.Information : MessageBoxIcon.Error);
    }

    /// <summary>
    /// Sends the guest online account notice to the reservation's own contact, found by
    /// mRes.ContactID. It stops, disabling the button, when the venue has no eGuest. It also stops
    /// when the contact ID is not positive, or when the contact has neither a cell number nor an
    /// e-mail address. Without the SMS web service, only e-mail is offered.
    /// </summary>
    private void eGuestBtn_Click(object sender, EventArgs e)
    {
      if (!SdlCache.ActiveVenueAllowEGuest)
      {
        MessageBox.Show(this, "You have not been activated for eGuest.", "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Information);
        eGuestBtn.Enabled = false;
        return;
      }

      int lContactID = mRes.ContactID;
      if (lContactID <= 0)
      {
        return;
      }
      SdlContact lCon = SdlCache.GetContact(lContactID);
      bool lHasCell = false;
      bool lHasEmail = false;

      lHasCell = lCon.TelNumberCell.Length > 0;
      lHasEmail = lCon.EmailAddress.Length > 0;
      if (!lHasCell && !lHasEmail)
      {
        MessageBox.Show(this, "The Selected Contact does not have any Cell Number or Email Address !", "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      if (SdlCache.ActiveVenueAllowSMSWebservice == false)
      {
        MessageBox.Show("Your SMS service has not been activated." +
                          "\nIn order to send SMS activations, please visit Venue Settings (system) found under Setup & Admin to activate.",
                          "eGuest",
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Information);
        if (MessageBox.Show(this, "Would you like to activate eGuest with Email?", "eGuest", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          sendEGuest(true, lContactID);
        return;
      }
      // The message box gets up to two choice buttons plus Cancel. A contact with both cell and
      // e-mail gets SMS and Email; one with e-mail only gets an empty button and Email; one with a
      // cell only gets an empty button and SMS. An empty result counts as cancel, SMS sends by
      // cell, and any other answer sends by e-mail.
      LordaliaMessageBox lMsg = new LordaliaMessageBox("Would you like to activate eGuest using " +
                                            ((lHasCell) ? "SMS" : "") +
                                            ((lHasEmail) ? ((lHasCell) ? " or " : "") + " Email" : "") + "?",
                                            "eGuest",
                                            (lHasEmail && lHasCell) ? "SMS" : "",
                                            (lHasEmail) ? "Email" : (lHasCell) ? "SMS" : "",
                                            "Cancel");
      lMsg.ShowDialog();
      if (lMsg.Result == "Cancel" || lMsg.Result == string.Empty)
        return;
      if (lMsg.Result == "SMS")
      {
        sendEGuest(false, lContactID);
      }
      else
      {
        sendEGuest(true, lContactID);
      }
    }
    /// <summary>
    /// Fills a GuestsStruct with the reservation ID, contact ID, e-mail and cell, then asks
    /// SendGOANotification, as the active user, to send by cell when pDoEmail is false and by
    /// e-mail otherwise. The server's error text comes back through lErrMsg and is shown on
    /// failure. Returns false at once when GetContact returns null.
    /// </summary>
    private bool sendEGuest(bool pDoEmail, int pContactID)
    {
      var lResult = false;
      var lCon = SdlCache.GetContact(pContactID);
      if (lCon == null)
        return lResult;
      LANREVO.GuestOnlineAccount.GuestsStruct lGuest = new LANREVO.GuestOnlineAccount.GuestsStruct();
      lGuest.ResID = mRes.ReservationID;
      lGuest.ContactID = pContactID;
      lGuest.Email = lCon.EmailAddress;
      lGuest.Cell = lCon.TelNumberCell;
      bool lIsCell = (pDoEmail == false);
      string lErrMsg = string.Empty;
      lResult = SdlDB.DBServer.SendGOANotification(ref lErrMsg, lGuest, lIsCell, SdlCache.ActiveUserID, true);
      if (lResult)
      {
        MessageBox.Show(this, ((lIsCell) ? "SMS" : "Email") + " has been generated for the guest and was sent automatically.", "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      else
      {
        MessageBox.Show(this, "The guest was un-successfully informed." + "\n" + lErrMsg + ".\n\nPlease try again..", "eGuest", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
      return lResult;
    }

    private void buttonClose_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    #endregion
  }
}
