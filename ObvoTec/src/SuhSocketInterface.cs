/*
 * Runs a background TCP listener for a point-of-sale client. It takes one connection at a time,
 * reads ASCII text until a <BATCHEOF> or <EOF> marker arrives, and answers with a tagged ASCII
 * reply on the same socket. Query commands return guest, account, balance, payment-type and
 * version text built from database queries. <GSTTRN> and <ACCTRN> post one legacy transaction,
 * <REVERSEBATCH> cancels every live transaction for a receipt, and <BATCH> carries a sequence of
 * tagged sale, tip, payment, expense and levy records, each parsed into NewTranStruct and written
 * through saveTran. Per-batch caches of employees, reservations and remote-to-local transaction
 * ids are cleared before each batch and after each connection, and after a batch reply is sent,
 * cash-sale and debtor invoices are generated on a background task.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using System.Net;
using System.Net.Sockets;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using static BelraBex.Enums;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SharedUtils;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace ObvoTec
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    using PMSAPI;

    /// <summary>
    /// One instance serves every connection in turn on its own listener thread. The m-prefixed
    /// fields are therefore shared working state that is reused from one request to the next, not
    /// allocated per message.
    /// </summary>
    public class SuhSocketInterface
    {
        #region Declarations

        /// <summary>
        /// Signature of the static exception event; handlers receive plain text only, either the
        /// exception's message or the caller's own text as chosen in doException.
        /// </summary>
        public delegate void delOnException(string exMsg);
        /// <summary>
        /// Static, so handlers attached through any instance are raised for all instances; it is
        /// invoked on whichever thread calls doException, normally the listener thread.
        /// </summary>
        public static event delOnException evOnException;

        /// <summary>
        /// Loaded during field initialisation, before the constructor body runs. InterfaceUserID is
        /// the fallback user for saved transactions and the user for invoices, and
        /// AutoInvPostedDebtorsFromPOS gates generateAutoDebtorInvoice.
        /// </summary>
        private SdlVenueInfo mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// Caches waiter name to employee id for getEmployeeID. The default string comparer is
        /// case-sensitive, so "Ann" and "ANN" are looked up and stored separately. Cleared by
        /// resetDictionary.
        /// </summary>
        private Dictionary<string, int> mEmployeesDictionary = new Dictionary<string, int>();
        /// <summary>
        /// Caches reservation folio to loaded reservation for getReservation, so a batch with many
        /// records on one folio loads it once; cleared by resetDictionary.
        /// </summary>
        private Dictionary<int, SdhReservation> mReserDictionary = new Dictionary<int, SdhReservation>();

        /// <summary>
        /// Lazily filled by getPOSProductType; any value of zero or below means "not loaded yet",
        /// so the database is asked again on the next call. resetDictionary does not touch it, so a
        /// loaded value lasts for the life of the instance.
        /// </summary>
        private int mPOSProductTypeID = -1;
        /// <summary>
        /// Blank income template loaded once; getNewIncomeTran hands out deep clones of it, so the
        /// template itself is never edited by the save paths.
        /// </summary>
        private readonly SdhTransaction mNewIncomeTran = JalvaVel.SdlDB.DBServer.LoadTransaction(TransactionTypes.Income);
        /// <summary>
        /// Blank expense template, cloned by getNewExpenseTran for tips and expenses in saveTran.
        /// </summary>
        private readonly SdhTransaction mNewExpenseTran = JalvaVel.SdlDB.DBServer.LoadTransaction(TransactionTypes.Expense);
        // key = remote transaction id, value = new transaction id
        private Dictionary<int, int> mSavedProdTranIDMappings = new Dictionary<int, int>();

        #endregion

        #region Constructor
        /// <summary>
        /// Order matters here: mPosInfo and mPosTerminals must be loaded before
        /// startListenerThread, because StartListening reads mPosInfo.Port straight away and the
        /// save paths read terminal names and revenue groups from mPosTerminals.
        /// </summary>
        public SuhSocketInterface()
        {
            // mRes and mTran are shared working objects; later code reloads or replaces them per
            // record rather than creating new locals.
            mRes = JalvaVel.SdlDB.DBServer.LoadReservation();
            mTran = getNewIncomeTran();
            mPosInfo = new PosInfo();
            mPosTerminals = new SdlPosTerminals();
            mPosInfo.LoadAll();
            mPosTerminals.LoadAll();
            startListenerThread();
        }

        /// <summary>
        /// Also called from StartListening's catch block to restart after a failure, so each
        /// restart creates a new thread and replaces mThread; the old thread returns as soon as its
        /// catch block ends.
        /// </summary>
        private void startListenerThread()
        {
            mThread = new Thread(StartListening);
            mThread.Priority = ThreadPriority.BelowNormal;
            // As a background thread it does not keep the process alive when foreground threads
            // end.
            mThread.IsBackground = true;
            mThread.Start();
        }


        #endregion

        #region Socket Listening

        /// <summary>
        /// The client socket of the connection being served; overwritten on every accept and closed
        /// at the end of each loop pass or in the catch block.
        /// </summary>
        private Socket mHandler;
        /// <summary>
        /// Created once and kept across restarts; StartListening stops and restarts it instead of
        /// creating a new one.
        /// </summary>
        private TcpListener mListener;
        /// <summary>
        /// With mReceiptExist, holds the one-per-message duplicate receipt check made by
        /// receiptExist; both are reset for every received message.
        /// </summary>
        private bool mReceiptChecked;
        private bool mReceiptExist;

        private Thread mThread = null;
        private SdhReservation mRes;
        private SdhTransaction mTran;
        private PosInfo mPosInfo;
        private SdlPosTerminals mPosTerminals;

        /// <summary>
        /// Does nothing when no thread was created; otherwise resumes a listener paused by
        /// suspendThread.
        /// </summary>
        public void resumeThread()
        {
            if (mThread == null) return;
            mThread.Resume();                                                               //Start service

        }

        /// <summary>
        /// Pauses the listener thread wherever it is, including inside AcceptSocket or a save;
        /// pending clients wait in the listener backlog until resumeThread.
        /// </summary>
        public void suspendThread()
        {
            if (mThread == null) return;
            mThread.Suspend();

        }

        /// <summary>
        /// Abort raises ThreadAbortException on the listener thread; the catch block in
        /// StartListening recognises that type and does not start a replacement thread.
        /// </summary>
        public void stopThread()
        {
            if (mThread == null) return;
            mThread.Abort();                                                                //Stop service
        }
        #endregion

        #region Start Listening
        /// <summary>
        /// Accepts a client, reads one message, dispatches on its leading tag, writes one reply,
        /// waits, closes the socket and loops. Any exception anywhere in that loop, including a
        /// parse error inside a command, lands in the catch block, which drops the current client
        /// without a reply and restarts listening on a new thread.
        /// </summary>
        private void StartListening()
        {
            int ret;
            // A 1024-byte buffer reused for every Receive; longer messages are built up across
            // several reads by the do-while loop below.
            Byte[] bytes = new Byte[1024];
            String data = null;
            //Prepare Socket
            if (mListener == null)
            {
                // Binds to every local interface on the port from the POS settings.
                mListener = new TcpListener(IPAddress.Any, mPosInfo.Port);
            }
            else
            {
                // On a restart the existing listener is stopped; Stop leaves it with an unbound
                // server socket, so the IsBound check below starts it again.
                mListener.Stop();
            }

            try
            {
                //Start TCP listener

                if (!mListener.Server.IsBound)
                    mListener.Start();

                JalvaVel.SdlDB.WriteLog("Start Listening", JalvaVel.SdlDB.LogType.Info);
                // Connections are served strictly one after another; a second client waits in the
                // listener backlog until the current socket is closed.
                while (true)
                {
                    //Check for connection
                    mHandler = mListener.AcceptSocket();
                    // Cleared per connection so text from the previous client is never prefixed to
                    // the new one.
                    data = null;
                    if (mHandler.Connected)
                    {
                        // Reads until the text holds <BATCHEOF> or <EOF>. Batch record end tags
                        // such as <CASSALEEOF> do not contain the literal "<EOF>", so a batch
                        // keeps reading until <BATCHEOF>. Example: "<GST>" then "<EOF>" in two
                        // reads gives "<GST><EOF>".
                        do
                        {
                            // Receive blocks until bytes arrive; a return of 0 means the peer
                            // closed its side.
                            ret = mHandler.Receive(bytes);
                            // On a closed peer all text read so far is discarded, so the empty
                            // string matches no command and reaches the final "Command not found"
                            // reply.
                            if (ret == 0) { data = ""; break; }
                            // ASCII decoding turns any byte above 127 into '?', so names sent with
                            // accented characters arrive changed.
                            data = data + Encoding.ASCII.GetString(bytes, 0, ret);
                        } while ((data.Length > 0) && ((data.IndexOf("<BATCHEOF>") <= -1) && (data.LastIndexOf("<EOF>") <= -1)));

                        //Log text received
                        JalvaVel.SdlDB.WriteLog("Received - " + data, JalvaVel.SdlDB.LogType.Info);

                        // Replace removes every occurrence of each marker, not just the trailing
                        // one.
                        if (data.IndexOf("<BATCHEOF>") > -1) data = data.Replace("<BATCHEOF>", "");
                        if (data.LastIndexOf("<EOF>") > -1) data = data.Replace("<EOF>", "");
                        // Resetting both flags makes receiptExist query the database again for the
                        // first record of this message; within one message it only queries once.
                        mReceiptChecked = false;
                        mReceiptExist = false;



                        // Commands match case-insensitively after trimming. The five list commands
                        // need the whole text to equal the tag, while the rest only need the text
                        // to start with their tag.
                        if (data.ToUpper().Trim() == "<GSTACC>")
                        {
                            data = getResGuestsAndAccounts();
                            sendSocketData(mHandler, data);
                        }

                        else if (data.ToUpper().Trim() == "<GSTP>")
                        {
                            // Same guest list as <GST> but each guest is wrapped in <G>...<GEOF>
                            // with stay dates and unprocessed products appended.
                            data = getGuests(true);
                            sendSocketData(mHandler, data);
                        }

                        else if (data.ToUpper().Trim() == "<GST>")
                        {
                            data = getGuests();
                            sendSocketData(mHandler, data);
                        }
                        else if (data.ToUpper().Trim() == "<ACC>")
                        {
                            data = getAccounts();
                            sendSocketData(mHandler, data);
                        }
                        else if (data.ToUpper().Trim() == "<ACCB>")
                        {
                            data = getAccounts(true);
                            sendSocketData(mHandler, data);
                        }
                        else if (data.ToUpper().Trim().StartsWith("<ACCB1>"))
                        {
                            // Replace is case-sensitive while the check above is not, so
                            // "<accb1>12" passes the check, keeps its tag, fails TryParse and is
                            // answered "<ACCB1>0<EOF>".
                            data = data.Replace("<ACCB1>", "");
                            int AccID;

                            if (!int.TryParse(data, out AccID))
                            {
                                // A non-numeric id is answered with a zero balance, not with a
                                // FALSE result.
                                sendSocketData(mHandler, "<ACCB1>0<EOF>");
                            }
                            else
                            {
                                data = getAccountBalance(AccID);
                                sendSocketData(mHandler, data);
                            }
                        }
                        else if (data.ToUpper().Trim().StartsWith("<GSTTRN>"))
                        {
                            // folio is echoed in the TRUE reply; addGuestTransaction may change it
                            // to a group folio.
                            string folio = "";
                            data = data.Replace("<GSTTRN>", "");
                            // getOldTranDetails throws on fewer than nine fields or a non-numeric
                            // amount; that exception goes to the outer catch, so the client gets
                            // no reply at all rather than FALSE.
                            if (addGuestTransaction(getOldTranDetails(data),out folio))
                            {
                                sendSocketData(mHandler, "<GSTTRN>TRUE," + folio + "<EOF>");
                            }
                            else
                            {
                                sendSocketData(mHandler, "<GSTTRN>FALSE<EOF>");
                            }
                        }
                        else if (data.ToUpper().Trim().StartsWith("<ACCTRN>"))
                        {
                            string folio = "";
                            data = data.Replace("<ACCTRN>", "");
                            // The reply echoes the account id as addAccountTransaction normalised
                            // it, for example " 0042 " comes back as "42".
                            if (addAccountTransaction(getOldTranDetails(data),out folio))
                            {
                                sendSocketData(mHandler, "<ACCTRN>TRUE," + folio + "<EOF>");
                            }
                            else
                            {
                                sendSocketData(mHandler, "<ACCTRN>FALSE<EOF>");
                            }
                        }
                        else if (data.ToUpper().Trim().StartsWith("<PAYMENTS>"))
                        {
                            // Any text after <PAYMENTS> is ignored; the reply is built from the
                            // cached payment types.
                            data = getPaymentTypes();
                            sendSocketData(mHandler, data);
                        }
                        else if (data.ToUpper().Trim().StartsWith("<VERSION>"))
                        {
                            data = data.Replace("<VERSION>", "");
                            // Reads the version of the running executable file and sends only
                            // major.minor.build, for example "<VERSION>4.2.118<EOF>".
                            AssemblyName aName = AssemblyName.GetAssemblyName(Application.ExecutablePath);
                            string data1 = aName.Version.Major + "." + aName.Version.Minor + "." + aName.Version.Build;
                            sendSocketData(mHandler, "<VERSION>" + data1 + "<EOF>");
                        }
                        else if (data.ToUpper().Trim().StartsWith("<REVERSEBATCH>"))
                        {
                            // Everything after the tag is taken as the receipt number;
                            // reversePOSBatch trims it.
                            string revReceipt = data.Replace("<REVERSEBATCH>", "");
                            data = "";
                            string revReason = "";
                            if (reversePOSBatch(revReceipt, ref revReason))
                            {
                                sendSocketData(mHandler, "<RESULT>TRUE<EOF>");
                            }
                            else
                            {
                                sendSocketData(mHandler, "<RESULT>FALSE, " + revReason + "<EOF>");
                            }
                        }
                        else if (data.ToUpper().Trim().StartsWith("<BATCH>"))
                        {
                            // Clears cached employees, reservations and product id mappings so
                            // nothing cached by an earlier batch is reused in this one.
                            resetDictionary();

                            // casRec keeps the receipt of the last saved <CASPAY> record; debRecs
                            // collects receipts of every saved account-linked record for
                            // generateAutoDebtorInvoice.
                            string casRec = "";
                            List<string> debRecs = new List<string>();

                            data = data.Replace("<BATCH>", "");
                            int cnt = 0;
                            string errorText = "";
                            bool isOk = true;
                            string tranString;

                            // Payment types are checked before any record is saved. If any is
                            // unknown, data is emptied so the record loop never runs, nothing from
                            // the batch is saved and the reply is "<RESULT>FALSE, Payment type not
                            // found<EOF>".
                            if (data.ToUpper().Trim().Contains("<CASPAY>") || data.ToUpper().Trim().Contains("<GSTPAY>") || data.ToUpper().Trim().Contains("<ACCPAY>"))
                            {
                                if (!paymentExist(data))
                                {
                                    //Payment type not found
                                    data = "";
                                    isOk = false;
                                    errorText = "Payment type not found";
                                }

                            }

                            if (isOk)
                            {
                                // Refreshes the product and product type caches used by
                                // getProductTypeForProduct and GetPOSProductID, so products added
                                // since the last batch are recognised.
                                SdlCache.Products = JalvaVel.SdlDB.DBServer.LoadAllProducts();
                                SdlCache.ProductTypes = JalvaVel.SdlDB.DBServer.LoadAllProductTypes1();
                            }


                            // Each pass handles the record at the front of the remaining text. The
                            // first full record including its tags becomes tranString, identical
                            // copies are counted, all copies are removed, and the record is saved
                            // once per copy. A failed record sets isOk false but the loop goes on,
                            // and records already saved stay saved.
                            while (data.Trim().Length > 0)
                            {
                                if (data.ToUpper().Trim().StartsWith("<GSTTIP>"))
                                {
                                    // Takes the text from the start tag up to the end tag and
                                    // re-appends the end tag. A missing end tag gives IndexOf -1,
                                    // a negative length and an exception that reaches the outer
                                    // catch without a reply.
                                    tranString = data.Substring(data.IndexOf("<GSTTIP>"), data.IndexOf("<GSTTIPEOF>") - data.IndexOf("<GSTTIP>")) + "<GSTTIPEOF>";
                                    // Regex.Escape treats the record text literally. Example:
                                    // "<GSTTIP>a<GSTTIPEOF><CASSALE>b<CASSALEEOF><GSTTIP>a<GSTTIPEOF>"
                                    // gives 2 here, so both tips are saved on this pass before the
                                    // sale.
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<GSTTIP>", "");
                                    tranString = tranString.Replace("<GSTTIPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveGSTTipTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<ACCTIP>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<ACCTIP>"), data.IndexOf("<ACCTIPEOF>") - data.IndexOf("<ACCTIP>")) + "<ACCTIPEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<ACCTIP>", "");
                                    tranString = tranString.Replace("<ACCTIPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // A successful account tip contributes its receipt,
                                            // parsed again from the same text, to the debtor
                                            // invoice list.
                                            if (!saveACCTipTran(tranString, ref errorText)) isOk = false;
                                            else debRecs.Add(getNewTranDetails(tranString).Receipt);
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<CASPAY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<CASPAY>"), data.IndexOf("<CASPAYEOF>") - data.IndexOf("<CASPAY>")) + "<CASPAYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<CASPAY>", "");
                                    tranString = tranString.Replace("<CASPAYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // Each successful cash payment overwrites casRec, so
                                            // only the last one decides which receipt
                                            // generateCasualSaleInvoice looks up.
                                            if (!saveCASPayTran(tranString, ref errorText)) isOk = false;
                                            else casRec = getPayDetails(tranString).Receipt;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<GSTPAY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<GSTPAY>"), data.IndexOf("<GSTPAYEOF>") - data.IndexOf("<GSTPAY>")) + "<GSTPAYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<GSTPAY>", "");
                                    tranString = tranString.Replace("<GSTPAYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveGSTPayTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<ACCPAY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<ACCPAY>"), data.IndexOf("<ACCPAYEOF>") - data.IndexOf("<ACCPAY>")) + "<ACCPAYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<ACCPAY>", "");
                                    tranString = tranString.Replace("<ACCPAYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // Account payments also feed debRecs so the debtor
                                            // invoice covers both the sale and its settlement
                                            // under the same receipt.
                                            if (!saveACCPayTran(tranString, ref errorText)) isOk = false;
                                            else debRecs.Add(getPayDetails(tranString).Receipt);
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<CASTIP>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<CASTIP>"), data.IndexOf("<CASTIPEOF>") - data.IndexOf("<CASTIP>")) + "<CASTIPEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<CASTIP>", "");
                                    tranString = tranString.Replace("<CASTIPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveCASTipTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<CASSALE>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<CASSALE>"), data.IndexOf("<CASSALEEOF>") - data.IndexOf("<CASSALE>")) + "<CASSALEEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<CASSALE>", "");
                                    tranString = tranString.Replace("<CASSALEEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveCASTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<GSTSALE>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<GSTSALE>"), data.IndexOf("<GSTSALEEOF>") - data.IndexOf("<GSTSALE>")) + "<GSTSALEEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<GSTSALE>", "");
                                    tranString = tranString.Replace("<GSTSALEEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveGSTTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<ACCSALE>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<ACCSALE>"), data.IndexOf("<ACCSALEEOF>") - data.IndexOf("<ACCSALE>")) + "<ACCSALEEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<ACCSALE>", "");
                                    tranString = tranString.Replace("<ACCSALEEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // Account sales are the main source of debRecs;
                                            // getNewTranDetails is called again only to read the
                                            // receipt.
                                            if (!saveACCTran(tranString, ref errorText)) isOk = false;
                                            else debRecs.Add(getNewTranDetails(tranString).Receipt);
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                #region Expenses
                                else if (data.ToUpper().Trim().StartsWith("<CASEXP>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<CASEXP>"), data.IndexOf("<CASEXPEOF>") - data.IndexOf("<CASEXP>")) + "<CASEXPEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<CASEXP>", "");
                                    tranString = tranString.Replace("<CASEXPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveCASExpTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<GSTEXP>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<GSTEXP>"), data.IndexOf("<GSTEXPEOF>") - data.IndexOf("<GSTEXP>")) + "<GSTEXPEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<GSTEXP>", "");
                                    tranString = tranString.Replace("<GSTEXPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveGSTExpTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<ACCEXP>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<ACCEXP>"), data.IndexOf("<ACCEXPEOF>") - data.IndexOf("<ACCEXP>")) + "<ACCEXPEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<ACCEXP>", "");
                                    tranString = tranString.Replace("<ACCEXPEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // Account expenses use the expense parser again, so
                                            // the receipt comes from the same field position as in
                                            // saveACCExpTran.
                                            if (!saveACCExpTran(tranString, ref errorText)) isOk = false;
                                            else debRecs.Add(getNewExpTranDetails(tranString).Receipt);
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                #endregion
                                #region Levies
                                else if (data.ToUpper().Trim().StartsWith("<GSTLVY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<GSTLVY>"), data.IndexOf("<GSTLVYEOF>") - data.IndexOf("<GSTLVY>")) + "<GSTLVYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<GSTLVY>", "");
                                    tranString = tranString.Replace("<GSTLVYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveGSTLevyTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<ACCLVY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<ACCLVY>"), data.IndexOf("<ACCLVYEOF>") - data.IndexOf("<ACCLVY>")) + "<ACCLVYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<ACCLVY>", "");
                                    tranString = tranString.Replace("<ACCLVYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            // Account levies add their receipts from the levy
                                            // parser.
                                            if (!saveACCLevyTran(tranString, ref errorText)) isOk = false;
                                            else debRecs.Add(getLevyDetails(tranString).Receipt);
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                else if (data.ToUpper().Trim().StartsWith("<CASLVY>"))
                                {
                                    tranString = data.Substring(data.IndexOf("<CASLVY>"), data.IndexOf("<CASLVYEOF>") - data.IndexOf("<CASLVY>")) + "<CASLVYEOF>";
                                    cnt = Regex.Matches(data, Regex.Escape(tranString)).Count;

                                    data = data.Replace(tranString, "");
                                    tranString = tranString.Replace("<CASLVY>", "");
                                    tranString = tranString.Replace("<CASLVYEOF>", "");
                                    if (cnt > 0)
                                    {
                                        for (int i = 0; i < cnt; i++)
                                        {
                                            if (!saveCASLevyTran(tranString, ref errorText)) isOk = false;
                                        }
                                    }
                                    else
                                    {
                                        isOk = false;
                                        errorText = "Could not save Transaction";
                                    }
                                }
                                #endregion

                                else
                                {
                                    // An unknown record tag empties the rest of the batch, so the
                                    // records after it are skipped while the ones before it stay
                                    // saved.
                                    data = "";
                                    isOk = false;
                                    errorText = "Command not found";
                                }



                            }

                            // The reply reflects every record of the batch: one failure makes it
                            // FALSE with the error text of the last failing record.
                            if (isOk)
                            {
                                sendSocketData(mHandler, "<RESULT>TRUE<EOF>");
                            }
                            else
                            {
                                sendSocketData(mHandler, "<RESULT>FALSE, " + errorText + "<EOF>");
                            }
                            // Invoice generation runs on the thread pool after the reply is sent,
                            // so its outcome is only logged and never reaches the client. It can
                            // overlap the listener's handling of the next connection.
                            Task.Run(() => {
                                generateCasualSaleInvoice(casRec);
                                generateAutoDebtorInvoice(debRecs);
                            });
                            
                        }
                        else
                        {
                            // Any message whose tag matched none of the commands, including an
                            // empty one from a closed peer.
                            sendSocketData(mHandler, "<RESULT>FALSE, Command not found<EOF>");
                        }
                    }

                    //Disconnect socket connection
                    Thread.Sleep(750);
                    mHandler.Shutdown(SocketShutdown.Both);
                    mHandler.Close();
                    // Clears the caches once more so nothing from this connection is carried into
                    // the next, including after non-batch commands.
                    resetDictionary();
                }
            }
            catch (Exception ex)
            {
                // Logs the failure, tells event subscribers, stops the listener and closes the
                // client socket.
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);

                doException("", ex);
                if (mListener != null) mListener.Stop();
                if (mHandler != null)
                {
                    // Shutdown can throw on a socket the peer has already closed or that is
                    // already disposed; both are ignored so Close still runs.
                    try
                    {
                        mHandler.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException) { }
                    catch (ObjectDisposedException) { }
                    mHandler.Close();
                }
                // Any failure other than an abort from stopThread restarts listening on a new
                // thread, which first stops the listener before starting it again.
                if (!(ex is ThreadAbortException))
                    startListenerThread();
            }
        }
        #endregion

        /// <summary>
        /// Builds one invoice from the non-cancelled cash-sale transactions of a receipt that carry
        /// no reservation or account. The payment, product and zero-balance checks only write log
        /// entries; the invoice save is still attempted after them. Returns true only when
        /// SaveInvoice succeeds.
        /// </summary>
        private bool generateCasualSaleInvoice(string pReceipt)
        {
            // An empty receipt means the batch had no successful <CASPAY> record, so no invoice is
            // tried.
            if (string.IsNullOrEmpty(pReceipt))
                return false;

            var tran = getNewIncomeTran();
            string filter = "WHERE POSReceipt=" + JalvaVel.SdlDB.SQLString(pReceipt, true) + " AND ReservationID IS NULL AND AccountID IS NULL AND IsCashSale=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND Cancel_TransactionID IS NULL";
            var tranList = JalvaVel.SdlDB.DBServer.LoadTransactions(tran, filter);

            if(tranList != null && tranList.Count > 0)
            {
                if (!tranList.Any(T => T.PaymentTypeID > 0))
                    JalvaVel.SdlDB.WriteLog("Could not save Casual Sale Invoice: \nNo Payment exists for Receipt " + pReceipt, JalvaVel.SdlDB.LogType.Info);
                if (!tranList.Any(T => T.ProductID > 0))
                    JalvaVel.SdlDB.WriteLog("Could not save Casual Sale Invoice: \nNo Products exist for Receipt " + pReceipt, JalvaVel.SdlDB.LogType.Info);

                // saveTran stores payments as negative amounts, so a settled receipt sums to zero,
                // for example a 100.00 sale plus a -100.00 payment.
                if (!JalvaVel.SdlCache.IsZero(tranList.Sum(T => T.Amount)))
                    JalvaVel.SdlDB.WriteLog("Could not save Casual Sale Invoice: \nBalance is not Zero for Receipt " + pReceipt, JalvaVel.SdlDB.LogType.Info);

                var inv = JalvaVel.SdlDB.DBServer.LoadInvoice();
                inv.Comments = "Cash Sale (Interface Receipt - " + pReceipt + ")";
                inv.Transactions = tranList;
                if (inv.Transactions != null && inv.Transactions.Count > 0)
                {
                    string invResult = null;
                    // The invoice is saved under the venue's interface user; on failure the text
                    // in invResult is logged.
                    if (JalvaVel.SdlDB.DBServer.SaveInvoice(ref inv, ref invResult, mActiveVenue.InterfaceUserID))
                        return true;
                    else
                        JalvaVel.SdlDB.WriteLog("Could not save Casual Sale Invoice: \n" + invResult, JalvaVel.SdlDB.LogType.Info);
                }
            }

            return false;
        }

        /// <summary>
        /// Only runs when the venue enables auto-invoicing of POS debtors. Empty receipts are
        /// dropped and only the first remaining receipt is used, so a batch spanning several
        /// receipts produces at most one invoice.
        /// </summary>
        private bool generateAutoDebtorInvoice(List<string> pReciepts)
        {
            string pReceipt = "";

            if (!mActiveVenue.AutoInvPostedDebtorsFromPOS)
                return false;

            // Example: ["", "R7", "R7"] becomes ["R7", "R7"] and "R7" is used.
            pReciepts = pReciepts.Where(s => !String.IsNullOrEmpty(s)).ToList();
            if (pReciepts.Count <= 0)
                return false;

            pReceipt = pReciepts.First();

            var tran = getNewIncomeTran();
            // Selects non-cancelled account-linked transactions of the receipt that are not on a
            // reservation.
            string filter = "WHERE POSReceipt=" + JalvaVel.SdlDB.SQLString(pReceipt, true) + " AND ReservationID IS NULL AND AccountID IS NOT NULL AND Cancel_TransactionID IS NULL";
            var tranList = JalvaVel.SdlDB.DBServer.LoadTransactions(tran, filter);
            
            if (tranList != null && tranList.Count > 0)
            {
                var inv = JalvaVel.SdlDB.DBServer.LoadInvoice();              
                inv.Comments = "Cash Sale (Interface Receipt - " + pReceipt + ")";
                inv.Transactions = tranList;

                // The invoice account is taken from the first transaction with a positive
                // AccountID in load order.
                foreach (var T in tranList)
                {
                    if(T.AccountID > 0)
                    {
                        inv.AccountID = T.AccountID;
                        break;
                    }
                }
                

                if (inv.Transactions != null && inv.Transactions.Count > 0)
                {
                    string invResult = null;
                    if (JalvaVel.SdlDB.DBServer.SaveInvoice(ref inv, ref invResult, mActiveVenue.InterfaceUserID))
                        return true;
                    else
                        JalvaVel.SdlDB.WriteLog("Could not save Invoice: \n" + invResult, JalvaVel.SdlDB.LogType.Info);
                }
                   
            }

            return false;
        }

        #region Paymnets

        /// <summary>
        /// Works on its own copy of the batch text. For every &lt;CASPAY&gt;, &lt;GSTPAY&gt; and
        /// &lt;ACCPAY&gt; record, field 0 must be the id of a cached payment type. Returns false as
        /// soon as one is unknown, when the cache is null, or when parsing throws, for example on a
        /// non-numeric id.
        /// </summary>
        private bool paymentExist(string pData)
        {
            if (pData == null)
                return false;
            if (pData.Length <= 0)
                return false;
            if (SdlCache.Payments == null)
                return false;

            try
            {
                // The check is case-insensitive but IndexOf is not, so a lowercase tag gives -1,
                // Substring throws and the catch returns false.
                while (pData.ToUpper().Trim().Contains("<CASPAY>"))
                {
                    string tranString = pData.Substring(pData.IndexOf("<CASPAY>"), pData.IndexOf("<CASPAYEOF>") - pData.IndexOf("<CASPAY>")) + "<CASPAYEOF>";
                    // Replace removes every identical copy of the record, so duplicates are
                    // checked once.
                    pData = pData.Replace(tranString, "");
                    tranString = tranString.Replace("<CASPAY>", "");
                    tranString = tranString.Replace("<CASPAYEOF>", "");
                    NewTranStruct tranStruct = getPayDetails(tranString);

                    bool found = false;
                    // getPayDetails puts the payment type id text into Product; Convert.ToInt32
                    // throws on non-numeric text, which the catch turns into false.
                    int payTypeID = Convert.ToInt32(tranStruct.Product);
                    foreach (SdlPaymentType PT in SdlCache.Payments)
                    {
                        if (PT.PaymentTypeID == payTypeID)
                        {
                            found = true;
                            break;
                        }
                    }

                    if(!found)
                        return false;
                }

                while (pData.ToUpper().Trim().Contains("<GSTPAY>"))
                {
                    string tranString = pData.Substring(pData.IndexOf("<GSTPAY>"), pData.IndexOf("<GSTPAYEOF>") - pData.IndexOf("<GSTPAY>")) + "<GSTPAYEOF>";
                    pData = pData.Replace(tranString, "");
                    tranString = tranString.Replace("<GSTPAY>", "");
                    tranString = tranString.Replace("<GSTPAYEOF>", "");
                    NewTranStruct tranStruct = getPayDetails(tranString);

                    bool found = false;
                    int payTypeID = Convert.ToInt32(tranStruct.Product);
                    foreach (SdlPaymentType PT in SdlCache.Payments)
                    {
                        if (PT.PaymentTypeID == payTypeID)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        return false;
                }

                while (pData.ToUpper().Trim().Contains("<ACCPAY>"))
                {
                    string tranString = pData.Substring(pData.IndexOf("<ACCPAY>"), pData.IndexOf("<ACCPAYEOF>") - pData.IndexOf("<ACCPAY>")) + "<ACCPAYEOF>";
                    pData = pData.Replace(tranString, "");
                    tranString = tranString.Replace("<ACCPAY>", "");
                    tranString = tranString.Replace("<ACCPAYEOF>", "");
                    NewTranStruct tranStruct = getPayDetails(tranString);

                    bool found = false;
                    int payTypeID = Convert.ToInt32(tranStruct.Product);
                    foreach (SdlPaymentType PT in SdlCache.Payments)
                    {
                        if (PT.PaymentTypeID == payTypeID)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        return false;
                }

            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Logs the message and exception, then raises evOnException with the exception's message
        /// when one is given, otherwise with pMessage.
        /// </summary>
        private void doException(string pMessage, Exception pException)
        {
            JalvaVel.SdlDB.WriteLog(pMessage, pException, JalvaVel.SdlDB.LogType.Info);
            if (pException != null) pMessage = pException.Message;
            if (evOnException != null) evOnException(pMessage);
        }

        #region Get Payments
        /// <summary>
        /// Builds "&lt;PAYMENTS&gt;id,name,id,name&lt;EOF&gt;" from the cached payment types, for
        /// example "&lt;PAYMENTS&gt;1,Cash,2,Card&lt;EOF&gt;". "&lt;PAYMENTS&gt;" is 10 characters,
        /// so the trailing comma is removed only when at least one type was appended.
        /// </summary>
        private string getPaymentTypes()
        {
            StringBuilder sbuilder = new StringBuilder();

            sbuilder.Append("<PAYMENTS>");
            if(SdlCache.Payments != null)
            {
                foreach(SdlPaymentType payType in SdlCache.Payments)
                {
                    sbuilder.Append(payType.PaymentTypeID.ToString() + "," + payType.Name.Trim() + ",");
                }
            }
            if (sbuilder.Length > 10)
                sbuilder.Length = sbuilder.Length - 1;
            sbuilder.Append("<EOF>");

            return sbuilder.ToString();
        }
        #endregion

        #region Get Guest List

        /// <summary>
        /// Lists reservations that are in house, or also active-out when the venue shows those in
        /// POS, and that are active, not conference rooms, not blocked for POS and not no-shows,
        /// ordered by guest last name. Each guest gives room or product name, reservation id, group
        /// reservation id, guest full name, a fixed "0.00" and status text.
        /// </summary>
        private string getGuests(bool pInclProducts = false)
        {
            string qry;
            StringBuilder data = new StringBuilder();
            try
            {
                if (SdlCache.ActiveVenueActiveOutsInPOS)
                    qry = "SELECT Name,ReservationID,Group_ReservationID,(SELECT (ISNULL(Firstname,'') + ' ' + Lastname)),SdlReservationStatuses.Description,GroupName,DateArrival, DateDepart FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID INNER JOIN SdlReservationStatuses ON SdlReservationStatuses.ReservationStatusID=SdReservations.ReservationStatusID WHERE (SdReservations.ReservationStatusID=" + ((int)ReservationStatusConsts.InHouse).ToString() + " OR SdReservations.ReservationStatusID=" + ((int)ReservationStatusConsts.ActiveOut).ToString() + ") AND SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.POSBlock=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) + " ORDER BY Lastname";
                else
                    qry = "SELECT Name,ReservationID,Group_ReservationID,(SELECT (ISNULL(Firstname,'') + ' ' + Lastname)),SdlReservationStatuses.Description,GroupName,DateArrival, DateDepart FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID INNER JOIN SdlReservationStatuses ON SdlReservationStatuses.ReservationStatusID=SdReservations.ReservationStatusID WHERE SdReservations.ReservationStatusID=" + ((int)ReservationStatusConsts.InHouse).ToString() + " AND SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.POSBlock=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND SdReservations.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false) + " ORDER BY Lastname";

                // Both query variants share one column order, which the dr[n] indexes below depend
                // on: 0 product name, 1 reservation id, 2 group reservation id, 3 full name, 4
                // status, 5 group name, 6 arrival, 7 departure.
                DataTable tb = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));

                string resName = "";

                data.Append("<GST>");
                foreach (DataRow dr in tb.Rows)
                {
                    if (pInclProducts) data.Append("<G>");
                    // When the reservation has no product name, the group name takes its place in
                    // the first field.
                    if (dr[0] == DBNull.Value) //no name
                        resName = getNoCommaString(dr[5]).Trim();
                    else
                        resName = getNoCommaString(dr[0]).Trim();

                    // Any negative id from SQLGetId is sent as 0, so the client never sees a
                    // negative reservation or group id.
                    data.Append(resName + "," +
                                ((JalvaVel.SdlDB.SQLGetId(dr[1]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[1])).ToString() + "," +
                                ((JalvaVel.SdlDB.SQLGetId(dr[2]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[2])).ToString() + "," +
                                getNoCommaString(dr[3]).Trim() + "," +
                                "0.00" + "," +
                                getNoCommaString(dr[4]).Trim() + ",");

                    if(pInclProducts)
                    {
                        // Dates are fixed to day/month/year regardless of culture, for example
                        // 03/11/2024.
                        data.Append(JalvaVel.SdlDB.SQLGetDateTime(dr[6]).ToString("dd/MM/yyyy") + "," +
                            JalvaVel.SdlDB.SQLGetDateTime(dr[7]).ToString("dd/MM/yyyy") + ",");
                        // One extra database call per guest; the block is empty when the
                        // reservation id is not positive.
                        string prods = getGuestProducts(JalvaVel.SdlDB.SQLGetId(dr[1]));
                        data.Append(prods).Append("<GEOF>");
                    }

                    
                }

                // "<GST>" is 5 characters, so the trailing comma is removed only when at least one
                // guest was appended. With products each guest already ends in <GEOF>, so nothing
                // is trimmed.
                if (!pInclProducts && data.Length > 5)
                    data.Length--; //remove last ","

                data.Append("<EOF>");
            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                doException("Could not find guests", null);
            }

            return data.ToString();
        }

        /// <summary>
        /// Lists unprocessed products of one reservation as "&lt;GSTP&gt;...&lt;GSTPEOF&gt;". The
        /// account and contact ids, -1 by default, are passed on to narrow the list; a reservation
        /// id of zero or below gives an empty string instead of an empty block.
        /// </summary>
        private string getGuestProducts(int pResID, int pAccID = -1, int pContID = -1)
        {
            StringBuilder builder = new StringBuilder();

            List<BelraBex.Structs.ReservationProductDetails> prodList = new List<BelraBex.Structs.ReservationProductDetails>();

            if (pResID <= 0)
                return string.Empty;

            prodList = JalvaVel.SdlDB.DBServer.GetReservationsUnProcessedProducts(pResID, pAccID, pContID);

            builder.Append("<GSTP>");

            // Each product adds twelve comma-separated fields: transaction id, effective date,
            // product id, product name, product type name, quantity, unit price, total price,
            // reservation id, room name, account id and contact id.
            foreach (var prod in prodList)
            {
                builder.Append(prod.TransactionID).Append(",");
                builder.Append(prod.EffectiveDate.ToShortDateString()).Append(",");
                builder.Append(prod.ProductID).Append(",");
                builder.Append(prod.ProductName).Append(",");
                builder.Append(prod.ProductTypeName).Append(",");
                builder.Append(prod.Quantity).Append(",");
                builder.Append(prod.UnitPrice).Append(",");
                builder.Append(prod.TotalPrice).Append(",");

                builder.Append(prod.ReservationID).Append(",");
                builder.Append(prod.RoomName).Append(",");
                builder.Append(prod.AccountID).Append(",");
                builder.Append(prod.ContactID).Append(",");


            }

            // The last comma goes only when products were added; an empty list gives
            // "<GSTP><GSTPEOF>".
            if (prodList.Count > 0)
                builder.Length--; //remove last ","
            


            builder.Append("<GSTPEOF>");


            return builder.ToString();
        }

        /// <summary>
        /// One row of the &lt;GSTACC&gt; reply. Either a reservation contact, with ContactID set
        /// and AccountID 0, or the reservation's agent account, with AccountID set and ContactID 0.
        /// </summary>
        struct ResGuestOrAccount
        {
            public string ProductName { get; set; }
            public int ReservationID { get; set; }
            public int GroupReservationID { get; set; }
            public string Name { get; set; }
            public string StatusDescription { get; set; }
            public string GroupName { get; set; }
            public int ContactID { get; set; }
            public int AccountID { get; set; }

            public DateTime DateArrival { get; set; }
            public DateTime DateDeparture { get; set; }
        }

        /// <summary>
        /// Runs two queries under the same reservation filter, reservation contacts flagged as
        /// having an account and reservation agent accounts, and merges them. Each account row is
        /// placed before the first contact row of its reservation, and a reservation with no listed
        /// contact gets no account row.
        /// </summary>
        private string getResGuestsAndAccounts()
        {
            string qry = string.Empty;

            StringBuilder data = new StringBuilder();

            List<ResGuestOrAccount> resAcc = new List<ResGuestOrAccount>();
            try
            {
                string whereTxt = string.Empty;

                // The shared filter is the same set of conditions getGuests uses, written against
                // the alias R so both queries below can reuse it.
                whereTxt = " WHERE R.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + 
                    " AND R.IsConfRoom=" + JalvaVel.SdlDB.SQLBoolean(false) + 
                    " AND R.POSBlock=" + JalvaVel.SdlDB.SQLBoolean(false) +
                    " AND R.NoShow=" + JalvaVel.SdlDB.SQLBoolean(false);

                if (SdlCache.ActiveVenueActiveOutsInPOS)
                    whereTxt += " AND (R.ReservationStatusID=" + ((int)ReservationStatusConsts.InHouse).ToString() + " OR R.ReservationStatusID=" + ((int)ReservationStatusConsts.ActiveOut).ToString() + ")";
                else
                    whereTxt += " AND R.ReservationStatusID=" + ((int)ReservationStatusConsts.InHouse).ToString();
                

                // =========== Get "Reservation Contacts"
                qry = "SELECT P.Name, R.ReservationID, R.Group_ReservationID, RC.ContactID, (SELECT (ISNULL(C.Firstname,'') + ' ' + C.Lastname)), RS.Description, R.GroupName, R.DateArrival, R.DateDepart" +
                " FROM SdReservations R INNER JOIN SxReservationContacts RC ON RC.ReservationID=R.ReservationID" +
                " INNER JOIN SdContacts C ON C.ContactID=RC.ContactID " +
                " FULL OUTER JOIN SdlProducts P ON P.ProductID=R.ProductID " +
                " INNER JOIN SdlReservationStatuses RS ON RS.ReservationStatusID=R.ReservationStatusID " +
                 whereTxt + " AND RC.HaveAccount=" + JalvaVel.SdlDB.SQLBoolean(true) + " ORDER BY R.ReservationID ASC, C.Lastname ASC";
                // Rows come ordered by reservation id then contact last name; FindIndex below
                // relies on same-reservation rows being grouped, so the account lands ahead of all
                // of them.
                DataTable resCTable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));


                // ========= Get "ReservationAccounts"
                qry = "SELECT R.ReservationID, A.AccountID, A.Name FROM SdReservations R INNER JOIN SdAccounts A ON A.AccountID=R.Agent_AccountID " +
                    whereTxt + " AND R.Agent_AccountID IS NOT NULL ORDER BY R.ReservationID, A.Name";
                // Agent accounts come from the reservation's Agent_AccountID, one row per
                // reservation that has one.
                DataTable resATable = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));

                foreach (DataRow dr in resCTable.Rows)
                {
                    ResGuestOrAccount resGust = new ResGuestOrAccount();

                    if (dr[0] == DBNull.Value) //no name
                        resGust.ProductName = getNoCommaString(dr[5]).Trim();
                    else
                        resGust.ProductName = getNoCommaString(dr[0]).Trim();

                    resGust.ReservationID = (JalvaVel.SdlDB.SQLGetId(dr[1]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[1]);
                    resGust.GroupReservationID = (JalvaVel.SdlDB.SQLGetId(dr[2]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[2]);
                    resGust.ContactID = (JalvaVel.SdlDB.SQLGetId(dr[3]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[3]);
                    resGust.AccountID = 0;
                    resGust.Name = getNoCommaString(dr[4]).Trim();
                    resGust.StatusDescription = getNoCommaString(dr[5]).Trim();
                    resGust.GroupName = getNoCommaString(dr[6]).Trim();

                    resGust.DateArrival = JalvaVel.SdlDB.SQLGetDateTime(dr[7]);
                    resGust.DateDeparture = JalvaVel.SdlDB.SQLGetDateTime(dr[8]);

                    resAcc.Add(resGust);
                }

                foreach (DataRow dr in resATable.Rows)
                {
                    ResGuestOrAccount resGust = new ResGuestOrAccount();

                    // A reservation id not matched by any contact row gives FindIndex -1 and the
                    // account row is skipped.
                    int resID = (JalvaVel.SdlDB.SQLGetId(dr[0]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[0]);

                    int insAtIdx = resAcc.FindIndex(i => i.ReservationID == resID);
                    if (insAtIdx <= -1)
                        continue;
                    
                    // The account row copies its product name, group, status and dates from the
                    // first contact row of its reservation.
                    var resRef = resAcc[insAtIdx];

                    resGust.ProductName = resRef.ProductName;
                    resGust.ReservationID = resID;
                    resGust.GroupReservationID = resRef.GroupReservationID;
                    resGust.ContactID = 0;
                    resGust.AccountID = (JalvaVel.SdlDB.SQLGetId(dr[1]) < 0) ? 0 : JalvaVel.SdlDB.SQLGetId(dr[1]);
                    resGust.Name = getNoCommaString(dr[2]).Trim();
                    resGust.StatusDescription = resRef.StatusDescription;
                    resGust.GroupName = resRef.GroupName;
                    resGust.DateArrival= resRef.DateArrival;
                    resGust.DateDeparture = resRef.DateDeparture;


                    // Example: [R5 Ann, R5 Ben, R7 Cy] with an agent on R5 becomes [R5 agent, R5
                    // Ann, R5 Ben, R7 Cy].
                    resAcc.Insert(insAtIdx, resGust);

                }

                #region Build string
                data.Append("<GSTACC>");
                foreach (var resGuestOrAcc in resAcc)
                {
                    data.Append("<G>");

                    // Field order per row: product name, reservation id, group reservation id,
                    // name, fixed "0.00", status, contact id, account id, arrival, departure, then
                    // the product block.
                    data.Append(resGuestOrAcc.ProductName + "," +
                    resGuestOrAcc.ReservationID.ToString() + "," +
                    resGuestOrAcc.GroupReservationID.ToString() + "," +
                    resGuestOrAcc.Name + "," +
                    "0.00" + "," +
                    resGuestOrAcc.StatusDescription + "," +
                    resGuestOrAcc.ContactID.ToString() + "," +
                    resGuestOrAcc.AccountID.ToString() + "," +
                    resGuestOrAcc.DateArrival.ToString("dd/MM/yyyy") + "," +
                    resGuestOrAcc.DateDeparture.ToString("dd/MM/yyyy") + ",");

                    // Products are fetched per row, narrowed by that row's contact or account, so
                    // a reservation with three rows makes three calls.
                    data.Append(getGuestProducts(resGuestOrAcc.ReservationID, resGuestOrAcc.AccountID, resGuestOrAcc.ContactID));


                    data.Append("<GEOF>");
                }
                data.Append("<EOF>");
                #endregion

            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                doException("Could not load res guests and accounts", null);
            }

            return data.ToString();
        }

        /// <summary>
        /// Turns null or DBNull into "" and commas into periods, because the comma is the field
        /// separator in every reply; for example "Smith, J" becomes "Smith. J".
        /// </summary>
        private string getNoCommaString(object pDBField)
        {
            string ret = (pDBField == DBNull.Value || pDBField == null ? "" : pDBField.ToString());
            return ret.Replace(",", ".");
        }

        #endregion

        #region Get Accounts
        /// <summary>
        /// Lists active accounts not blocked for POS whose type value is at least Customer but not
        /// Supplier, ordered by name. Each account gives four fields, or five when pDoBalance is
        /// set; the credit limit and balance stay 0.00 unless the account has a credit limit.
        /// </summary>
        private string getAccounts(bool pDoBalance = false)
        {
            string qry;
            int AccID;
            StringBuilder data = new StringBuilder();
            try
            {
                qry = "SELECT AccountID,Name,AccountNumber,HasCreditLimit,CreditLimit FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountTypeID>=" + ((int)AccountType.Customer).ToString() + "  AND AccountTypeID<>" + ((int)AccountTypeConsts.Supplier).ToString() + " AND BlockPos=" + JalvaVel.SdlDB.SQLBoolean(false) + " AND IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + "" + " AND AccountID IS NOT NULL ORDER BY Name";
                DataTable tb = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));

                if (pDoBalance)
                    data.Append("<ACCB>");
                else
                    data.Append("<ACC>");

                string accNum = "";
                string accDesc = "";
                decimal accCred = 0;
                decimal accBalance = 0;
                foreach (DataRow dr in tb.Rows)
                {
                    // The per-row values are reset inside the loop so an account without a credit
                    // limit never shows the previous account's figures.
                    AccID = JalvaVel.SdlDB.SQLGetId(dr[0]);
                    accNum = getNoCommaString(dr[1]).Trim();
                    accDesc = "";
                    accCred = 0;
                    accBalance = 0;
                    if (JalvaVel.SdlDB.SQLGetBoolean(dr[3]))
                    {
                        accCred = JalvaVel.SdlDB.SQLGetDecimal(dr[4]);
                        if (pDoBalance)
                        {
                            // The ageing balance is asked for only when a balance is requested and
                            // the account has a credit limit, one query per such account.
                            accBalance = JalvaVel.SdlDB.DBServer.GetDebtorAgeingDebtorBalance(AccID);
                        }
                    }

                    data.Append(accNum + "," +
                        accDesc + "," +
                        AccID + "," +
                        accCred.ToString("0.00") + "," +
                        (pDoBalance ? accBalance.ToString("0.00") + "," : ""));
                }

                if (data.Length > 5)
                    data.Length--; //remove last ","

                data.Append("<EOF>");
            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                doException("Could not find accounts", null);
            }

            return data.ToString();
        }

        /// <summary>
        /// Returns "&lt;ACCB1&gt;balance&lt;EOF&gt;" using the decimal's default text, for example
        /// "&lt;ACCB1&gt;1250.50&lt;EOF&gt;"; any failure keeps the "&lt;ACCB1&gt;0&lt;EOF&gt;"
        /// default after logging.
        /// </summary>
        private string getAccountBalance(int pAccID)
        {
            string retVal = "<ACCB1>0<EOF>";
            try
            {
                decimal accBalance = JalvaVel.SdlDB.DBServer.GetDebtorAgeingDebtorBalance(pAccID);

                retVal = string.Format("<ACCB1>{0}<EOF>", accBalance);

            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                doException("Could not get account balance", null);
            }

            return retVal;
        }

        #endregion

        #region Add Guest/Account Transactions
        
        /// <summary>
        /// Posts one legacy record to a reservation folio. A receipt already posted today makes it
        /// return true without saving, so the client sees TRUE either way. The amount is exclusive
        /// amount plus VAT plus tip, taxed from the first tax rate of the configured POS product's
        /// type.
        /// </summary>
        private bool addGuestTransaction(OldTranStruct tranStruct, out string folio)
        {
            
            folio = tranStruct.Reference;

            if(dailyReceiptExist(tranStruct.Receipt))
                return true;

            string posName = getPosName(tranStruct.TermNo);

            // Convert.ToInt32 throws on a non-numeric reference, which StartListening's catch
            // handles without a reply; an unknown folio just returns false.
            if(JalvaVel.SdlDB.DBServer.LoadReservation3(ref mRes, Convert.ToInt32(tranStruct.Reference)))
            {
                //group resrvation and main folio
                if(mRes.GroupReservationFolio > 0 && tranStruct.Split != 0)
                    tranStruct.Reference = mRes.GroupReservationFolio.ToString();

                JalvaVel.SdlDB.DBServer.InitialiseTransaction(ref mTran, TransactionTypes.Income);
                mTran.UserID = mActiveVenue.InterfaceUserID;
                mTran.DateEffective = DateTime.Now;
                mTran.Comments = posName + " - " + tranStruct.Receipt + " - " + DateTime.Now.ToString();
                // Example: ExclVAT 100.00, VAT 15.00 and Tip 10.00 give Amount 125.00.
                mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT + tranStruct.Tip;

                // The conference reservation id is only set when the possibly redirected reference
                // equals the reservation's ConfResID.
                if (Convert.ToInt32(tranStruct.Reference) == mRes.ConfResID)
                    mTran.ConfResID = mRes.ConfResID;

                mTran.POSRevenueID = getPosRevenueGroupID(tranStruct.TermNo);
                mTran.POSReceipt = tranStruct.Receipt;

                //-----Tax-------
                var taxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(mPosInfo.ProductID), -1);
                if (taxInfos != null)
                {
                    for (int i = 0; i < taxInfos.Count; i++)
                    {
                        if (!taxInfos[i].mIsActive)
                            continue;

                        // Only the first tax entry can set tax. If it is inactive, later active
                        // entries are skipped, so the tax fields keep what InitialiseTransaction
                        // gave them.
                        if (i == 0) // First rate account only
                        {
                            if (taxInfos[i].mIsActive)
                            {
                                mTran.Tax1ID = taxInfos[i].mTaxID;
                                mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxInfos[i].mTaxID);
                                mTran.Tax1Perc = taxInfos[i].mPercentage;
                            }
                        }
                    }
                }

                folio = tranStruct.Reference;
                // Saves against the reservation's agent and the folio, under the configured POS
                // product.
                if (JalvaVel.SdlDB.DBServer.SaveInterface(ref mTran, mRes.AgentID, Convert.ToInt32(tranStruct.Reference), mPosInfo.ProductID))
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Posts one legacy record to an account. The reference must be a positive account id, not
        /// an account number, and accNum is normalised to its integer text. A receipt already
        /// posted today returns true without saving.
        /// </summary>
        private bool addAccountTransaction(OldTranStruct tranStruct, out string accNum)
        {
            accNum = tranStruct.Reference.Trim();
            if (dailyReceiptExist(tranStruct.Receipt))
                return true;

            int accountID = -1;
            bool retVal = false;

            try
            {

                string posName = getPosName(tranStruct.TermNo);
                if (int.TryParse(accNum, out accountID) && accountID > 0)
                {
                    accNum = accountID.ToString();
                }
                else
                {
                    // Returning inside the try still yields false; a zero, negative or non-numeric
                    // reference never reaches the save.
                    return false;
                }

                if (accountID > 0)
                {
                    JalvaVel.SdlDB.DBServer.InitialiseTransaction(ref mTran, TransactionTypes.Income);
                    mTran.UserID = mActiveVenue.InterfaceUserID;
                    mTran.DateEffective = DateTime.Now;
                    mTran.Comments = posName + " - " + tranStruct.Receipt + " - " + DateTime.Now.ToString();
                    mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT + tranStruct.Tip;
                    mTran.POSRevenueID = getPosRevenueGroupID(tranStruct.TermNo);
                    mTran.POSReceipt = tranStruct.Receipt;

                    //-----Tax-------
                    var taxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(mPosInfo.ProductID), -1);
                    if (taxInfos != null)
                    {
                        for (int i = 0; i < taxInfos.Count; i++)
                        {
                            if (!taxInfos[i].mIsActive)
                                continue;

                            if (i == 0) // First rate account only
                            {
                                if (taxInfos[i].mIsActive)
                                {
                                    mTran.Tax1ID = taxInfos[i].mTaxID;
                                    mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxInfos[i].mTaxID);
                                    mTran.Tax1Perc = taxInfos[i].mPercentage;
                                }
                            }
                        }
                    }

                    // The account id takes the place of the agent id and -1 the folio, so the
                    // posting is not tied to a reservation.
                    if (JalvaVel.SdlDB.DBServer.SaveInterface(ref mTran, accountID, -1, mPosInfo.ProductID))
                        retVal = true;

                }

            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Looks up the id of an active account by its account number, trimmed; returns -1 when
        /// none matches or the query throws.
        /// </summary>
        private int getAccountID(string accNum)
        {
            int accountID = -1;
            try
            {

                string qry = "SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE AccountNumber=" + JalvaVel.SdlDB.SQLString(accNum.Trim(), true) + " AND IsActive=" + JalvaVel.SdlDB.SQLBoolean(true);
                DataTable tbl = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));

                if (tbl.Rows.Count > 0)
                    accountID = JalvaVel.SdlDB.SQLGetId(tbl.Rows[0].ItemArray[0]);

            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
            }


            return accountID;
        }

        #endregion

        #region Parse Data
        /// <summary>
        /// Splits on both ';' and ',', so no field, amounts included, can contain a comma. Uses
        /// fields 0 reference, 3 receipt, 4 exclusive amount, 5 VAT, 7 tip, 8 terminal and optional
        /// 9 split. Example "12;a;b;R9;100;15;c;10;T1;1" gives reference 12, receipt R9, tip 10,
        /// terminal T1 and split 1.
        /// </summary>
        private OldTranStruct getOldTranDetails(string tranString)
        {
            OldTranStruct tranStruct = new OldTranStruct();
            string[] fields = tranString.Split(';', ',');
            tranStruct.Reference = fields[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = fields[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(fields[4]);
            tranStruct.VAT = Convert.ToDecimal(fields[5]);
            tranStruct.Tip = Convert.ToDecimal(fields[7]);
            tranStruct.TermNo = fields[8].Trim();
            tranStruct.Split = 0;
            // The split field is optional; when missing or empty it stays 0, so no group folio
            // redirect happens.
            if (fields.Length >= 10) { if (fields[9].Length > 0) tranStruct.Split = Convert.ToInt32(fields[9]); }
            return tranStruct;
        }

        /// <summary>
        /// Parses sale and tip records. Fields: 0 reference, 3 receipt, 4 exclusive amount, 5 VAT,
        /// 6 terminal, 7 split, 8 waiter, 9 optional prefix, 10 product, then optional 11 swop id,
        /// 12 quantity, 13 remote transaction id, 15 contact id and 16 account id. Fewer than 11
        /// fields throws.
        /// </summary>
        private NewTranStruct getNewTranDetails(string tranString)
        {
            NewTranStruct tranStruct = new NewTranStruct();
            string[] fields = tranString.Split(';', ',');
            // The same reference serves as folio for reservation records and account id for
            // account records; saveTran reads whichever applies.
            tranStruct.GstRef = fields[0].Trim();
            tranStruct.AccRef = fields[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = fields[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(fields[4]);
            tranStruct.VAT = Convert.ToDecimal(fields[5]);
            tranStruct.TermNo = fields[6].Trim();
            tranStruct.Split = Convert.ToInt32(fields[7]);
            tranStruct.WaiterName = fields[8].Trim();
            // Example: fields 9 "Bar" and 10 "Lager" give "Bar - Lager", while an empty field 9
            // gives "Lager"; this whole text is what getProductTypeForProduct and GetPOSProductID
            // match on.
            tranStruct.Product = ((fields[9].Trim().Length > 0) ? fields[9].Trim() + " - " : "");
            tranStruct.Product += fields[10].Trim();
            tranStruct.SwopForResTransactionID = 0;
            if (11 < fields.Length)
                tranStruct.SwopForResTransactionID = Convert.ToInt32(fields[11]);

            // Quantity defaults to 1 when field 12 is absent.
            tranStruct.Qty = 1;
            if (12 < fields.Length)
                tranStruct.Qty = Convert.ToInt32(fields[12]);

            tranStruct.RemoteTransactionID = -1;
            if (13 < fields.Length)
                tranStruct.RemoteTransactionID = Convert.ToInt32(fields[13]);


            tranStruct.ResContactID = -1;
            if (15 < fields.Length)
                tranStruct.ResContactID = Convert.ToInt32(fields[15]);

            tranStruct.ResAccountID = -1;
            if (16 < fields.Length)
                tranStruct.ResAccountID = Convert.ToInt32(fields[16]);

            return tranStruct;
        }

        /// <summary>
        /// Same layout as getNewTranDetails for expense records, but Product ends up as field 10
        /// alone and the swop and remote transaction ids are not read.
        /// </summary>
        private NewTranStruct getNewExpTranDetails(string tranString)
        {
            NewTranStruct tranStruct = new NewTranStruct();
            string[] fields = tranString.Split(';', ',');
            tranStruct.GstRef = fields[0].Trim();
            tranStruct.AccRef = fields[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = fields[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(fields[4]);
            tranStruct.VAT = Convert.ToDecimal(fields[5]);
            tranStruct.TermNo = fields[6].Trim();
            tranStruct.Split = Convert.ToInt32(fields[7]);
            tranStruct.WaiterName = fields[8].Trim();
            tranStruct.Product = ((fields[9].Trim().Length > 0) ? fields[9].Trim() + " - " : "");
            tranStruct.Product = fields[10].Trim();
            tranStruct.SwopForResTransactionID = 0;

            tranStruct.Qty = 1;
            if (12 < fields.Length)
                tranStruct.Qty = Convert.ToInt32(fields[12]);

            tranStruct.ResContactID = -1;
            if (15 < fields.Length)
                tranStruct.ResContactID = Convert.ToInt32(fields[15]);

            tranStruct.ResAccountID = -1;
            if (16 < fields.Length)
                tranStruct.ResAccountID = Convert.ToInt32(fields[16]);

            return tranStruct;
        }


        /// <summary>
        /// Parses payment records with their own layout: 0 payment type id, 3 receipt, 4 terminal,
        /// 5 amount, 6 waiter, then optional 7 reference, 8 quantity, 9 contact id and 10 account
        /// id. Example "3;a;b;R9;T1;250.00;Ann;42" gives type "3", receipt R9, amount 250.00 and
        /// reference 42.
        /// </summary>
        private NewTranStruct getPayDetails(string tranString)
        {
            NewTranStruct tranStruct = new NewTranStruct();
            string[] fields = tranString.Split(';', ',');

            tranStruct.GstRef = "";
            tranStruct.AccRef = "";
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = fields[3].Trim();
            // The whole paid amount goes into ExclVAT with VAT 0, so saveTran's Amount is just
            // this figure.
            tranStruct.ExclVAT = Convert.ToDecimal(fields[5]);
            tranStruct.VAT = 0;
            tranStruct.TermNo = fields[4].Trim();
            tranStruct.Split = 0;
            tranStruct.WaiterName = fields[6].Trim();
            tranStruct.Product = fields[0].Trim();
            tranStruct.SwopForResTransactionID = 0;
            if (fields.Length > 7)
            {
                tranStruct.GstRef = fields[7].Trim();
                tranStruct.AccRef = fields[7].Trim();
            }

            tranStruct.Qty = 1;
            if (8 < fields.Length)
                tranStruct.Qty = Convert.ToInt32(fields[8]);


            tranStruct.ResContactID = -1;
            if (9 < fields.Length)
                tranStruct.ResContactID = Convert.ToInt32(fields[9]);

            tranStruct.ResAccountID = -1;
            if (10 < fields.Length)
                tranStruct.ResAccountID = Convert.ToInt32(fields[10]);

            return tranStruct;
        }

        /// <summary>
        /// Parses levy records with the sale layout, except that field 10 holds "source|name" and
        /// optional field 14 holds the remote id of the product sale the levy belongs to. Qty is
        /// not read and stays 0, which saveTran turns into 1.
        /// </summary>
        private NewTranStruct getLevyDetails(string tranString)
        {
            NewTranStruct tranStruct = new NewTranStruct();
            string[] fields = tranString.Split(';', ',');
            tranStruct.GstRef = fields[0].Trim();
            tranStruct.AccRef = fields[0].Trim();
            tranStruct.Date = DateTime.Now.ToShortDateString();
            tranStruct.Time = DateTime.Now.ToShortTimeString();
            tranStruct.Receipt = fields[3].Trim();
            tranStruct.ExclVAT = Convert.ToDecimal(fields[4]);
            tranStruct.VAT = Convert.ToDecimal(fields[5]);
            tranStruct.TermNo = fields[6].Trim();
            tranStruct.Split = Convert.ToInt32(fields[7]);
            tranStruct.WaiterName = fields[8].Trim();
            tranStruct.Product = fields[10].Trim();

            tranStruct.RemoteLevySource_TransactionID = -1;
            if (14 < fields.Length)
                tranStruct.RemoteLevySource_TransactionID = Convert.ToInt32(fields[14]);

            tranStruct.ResContactID = -1;
            if (15 < fields.Length)
                tranStruct.ResContactID = Convert.ToInt32(fields[15]);

            tranStruct.ResAccountID = -1;
            if (16 < fields.Length)
                tranStruct.ResAccountID = Convert.ToInt32(fields[16]);

            return tranStruct;
        }
        #endregion

        #region Save Guest/Account Transactions
        /// <summary>
        /// The three expense wrappers parse with the expense layout and pass pIsExpense, so
        /// saveTran uses the expense template and resolves an expense type from the product text.
        /// </summary>
        public bool saveGSTExpTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewExpTranDetails(tranText);

            return saveTran(tranSctruct, "GST", false, false, ref errorText, true);
        }
        public bool saveACCExpTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewExpTranDetails(tranText);
            return saveTran(tranSctruct, "ACC", false, false, ref errorText, true);

        }
        public bool saveCASExpTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewExpTranDetails(tranText);
            return saveTran(tranSctruct, "CAS", false, false, ref errorText, true);
        }


        /// <summary>
        /// Tip wrappers use the sale layout; pIsTip selects the expense template, the fixed tip
        /// expense type and Tip_UserID.
        /// </summary>
        private bool saveGSTTipTran(string tranText, ref string errorText)
        {

            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "GST", true, false, ref errorText, false);
        }

        private bool saveACCTipTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "ACC", true, false, ref errorText, false);
        }

        /// <summary>
        /// Plain sale wrappers set no flags, so saveTran resolves a product and its type from the
        /// product text.
        /// </summary>
        private bool saveGSTTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "GST", false, false, ref errorText, false);
        }

        private bool saveACCTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "ACC", false, false, ref errorText, false);
        }

        private bool saveCASTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "CAS", false, false, ref errorText, false);
        }

        private bool saveCASTipTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getNewTranDetails(tranText);
            return saveTran(tranSctruct, "CAS", true, false, ref errorText, false);
        }

        /// <summary>
        /// Payment wrappers use the payment layout; pIsPayment makes saveTran parse a payment type
        /// id and store the amount as negative.
        /// </summary>
        private bool saveCASPayTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getPayDetails(tranText);
            return saveTran(tranSctruct, "CAS", false, true, ref errorText, false);
        }

        private bool saveGSTPayTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getPayDetails(tranText);
            return saveTran(tranSctruct, "GST", false, true, ref errorText, false);
        }

        private bool saveACCPayTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getPayDetails(tranText);
            return saveTran(tranSctruct, "ACC", false, true, ref errorText, false);
        }

        /// <summary>
        /// Levy wrappers use the levy layout and pass pIsLevy, so the VAT sent is used as the tax
        /// and the source transaction mapping is looked up.
        /// </summary>
        private bool saveCASLevyTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getLevyDetails(tranText);
            return saveTran(tranSctruct, "CAS", false, false, ref errorText, false, true);
        }
        private bool saveACCLevyTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getLevyDetails(tranText);
            return saveTran(tranSctruct, "ACC", false, false, ref errorText, false, true);
        }

        private bool saveGSTLevyTran(string tranText, ref string errorText)
        {
            NewTranStruct tranSctruct = getLevyDetails(tranText);
            return saveTran(tranSctruct, "GST", false, false, ref errorText, false, true);
        }




        /// <summary>
        /// Saves one batch record. Flow: duplicate receipt check, transaction template, user,
        /// amounts and tax, then reservation, cash or account target by pRef, then the id for the
        /// record kind, then SaveInterface1. Returns true also when the receipt already exists or a
        /// tip or payment is zero, without saving anything.
        /// </summary>
        private bool saveTran(NewTranStruct tranStruct, string pRef, bool pIsTip, bool pIsPayment, ref string errorText, bool pIsExpense, bool pIsLevy = false)
        {
            // Only the first non-empty receipt in a message queries the database. If it already
            // exists, every record in the message returns true unsaved, so a resent batch is
            // answered TRUE and nothing is posted twice.
            receiptExist(tranStruct.Receipt);
            if (mReceiptExist)
            {
                JalvaVel.SdlDB.WriteLog("Receipt already exist (" + tranStruct.Receipt + ")", JalvaVel.SdlDB.LogType.Info);
                return true;
            }

            int resID = -1;
            int resFolio = -1;
            bool cash = false;
            string posName = getPosName(tranStruct.TermNo);

            int prodTypeID = -1;
            // Only plain sales look the product type up by name; everything else, and any sale
            // whose name is not found, falls back to the POS product type.
            if (!pIsTip && !pIsExpense && !pIsPayment && !pIsLevy)
            {
                prodTypeID = getProductTypeForProduct(tranStruct.Product);
            }

            if (prodTypeID <= 0)
            {
                prodTypeID = getPOSProductType();
            }

            // Tips and expenses start from the expense template; sales, payments and levies from
            // the income template.
            if (pIsTip || pIsExpense)
                mTran = getNewExpenseTran();
            else
                mTran = getNewIncomeTran();

            // getEmployeeID already returns the interface user for an empty name; this second
            // fallback covers names the database resolves to zero or below.
            int employeeID = getEmployeeID(tranStruct.WaiterName);
            if (employeeID <= 0)
                employeeID = mActiveVenue.InterfaceUserID;

            mTran.UserID = employeeID;
            mTran.DateEffective = DateTime.Now;
            // A quantity of zero or below is stored as 1.
            mTran.Quantity = (short)((tranStruct.Qty > 0) ? tranStruct.Qty : 1);
            // The amount includes VAT; levy tax percentages below are derived from this inclusive
            // figure.
            mTran.Amount = tranStruct.ExclVAT + tranStruct.VAT;
            mTran.ConfResID = -1;
            mTran.Tax1 = 0;
            mTran.Tax1ID = -1;
            mTran.Tax1Perc = 0;
            mTran.POSRevenueID = getPosRevenueGroupID(tranStruct.TermNo);
            mTran.POSTerminalID = tranStruct.TermNo;
            // The internal terminal field gets the enum member's name as text, while the POS
            // terminal number goes into POSTerminalID.
            mTran.TerminalID = DefaultTerminalNo.NoAllocation.ToString();
            mTran.POSReceipt = tranStruct.Receipt;

            if (pIsTip || pIsPayment)
            {
                // A zero tip or payment is treated as done and reported as success without a save.
                if (mTran.Amount == decimal.Zero)
                    return true;
            }
            else
            {
                // Tax
                if (pIsLevy)
                {
                    // Levies take their VAT as sent and only borrow the tax id from the first
                    // entry, provided it is active. Example: ExclVAT 100 and VAT 15 give Amount
                    // 115, Tax1 15 and a 15.0 percent rate.
                    if (tranStruct.VAT > decimal.Zero)
                    {
                        var taxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(prodTypeID, -1);
                        if(taxInfos != null && taxInfos.Count > 0)
                        {
                            var taxInfo = taxInfos[0];

                            if (taxInfo.mIsActive)
                            {
                                mTran.Tax1ID = taxInfo.mTaxID;
                                mTran.Tax1 = tranStruct.VAT;
                                mTran.Tax1Perc = calcTaxPercentage(mTran.Tax1, mTran.Amount);
                            }
                        }
                    }
                }
                else
                {
                    // Other income and expenses compute tax from the inclusive amount with the
                    // first tax entry, and only when that entry is active.
                    var taxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(prodTypeID, -1);
                    if (taxInfos != null)
                    {
                        for (int i = 0; i < taxInfos.Count; i++)
                        {
                            var taxInfo = taxInfos[i];
                            if (taxInfo.mIsActive && i == 0)
                            {
                                if (taxInfo.mIsActive)
                                {
                                    mTran.Tax1ID = taxInfo.mTaxID;
                                    mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxInfo.mTaxID);
                                    mTran.Tax1Perc = taxInfo.mPercentage;
                                }
                            }
                        }
                    }
                }
            }

            // Cash records carry no reservation or folio and set the cash flag for SaveInterface1.
            if (pRef == "CAS")
            {
                resID = -1;
                resFolio = -1;
                cash = true;
            }
            else if (pRef == "GST")
            {
                // A non-numeric reference throws here and reaches StartListening's catch; zero or
                // a negative folio returns false with an error text.
                int resfol = Convert.ToInt32(tranStruct.GstRef);
                if (resfol <= 0)
                {
                    errorText = "Could not find Reservation for Folio " + resfol.ToString();
                    return false;
                }
                else
                {
                    if (!getReservation(ref mRes, resfol))
                    {
                        errorText = "Could not find Reservation for Folio " + resfol.ToString();
                        return false;
                    }
                    else
                    {
                        // A conference reservation posts to its agent id. Otherwise a record
                        // naming a contact sets ContactID and leaves resID at -1, and a record
                        // naming an account sets both the transaction's AccountID and resID to
                        // that account.
                        if (mRes.IsConference) resID = mRes.AgentID;
                        else
                        {
                            resID = -1;
                            if (tranStruct.ResContactID > 0 || tranStruct.ResAccountID > 0)
                            {
                                if (tranStruct.ResContactID > 0)
                                    mTran.ContactID = tranStruct.ResContactID;
                                else
                                    resID = mTran.AccountID = tranStruct.ResAccountID;
                            }
                        }
                    }
                }

                // The folio is the reservation id, or the group's main folio when the reservation
                // has one and the split field is nonzero.
                resFolio = mRes.ReservationID;
                mTran.ConfResID = mRes.ConfResID;

                if (mRes.GroupReservationFolio > 0 && tranStruct.Split != 0)
                    resFolio = mRes.GroupReservationFolio;
            }
            else if (pRef == "ACC")
            {
                // An account reference that is not a positive integer returns false without
                // setting errorText, so the batch reply carries whatever text an earlier record
                // left.
                if (!int.TryParse(tranStruct.AccRef, out resID) || resID <= 0)
                {
                    return false;
                }
                resFolio = -1;
            }

            int prodID = -1;
            int expTypeID = -1;
            int payTypeID = -1;
            int levyTypeID = -1;

            if (pIsTip)
            {
                expTypeID = 26; // ("Guest Tips");
            }
            else if (pIsExpense)
            {
                // The expense type is looked up from the product text; a throw or a result of zero
                // or below ends with "Could not find Expense Type".
                try { expTypeID = SdlCache.GetPOSExpenseTypeID(tranStruct.Product); }
                catch (Exception ex)
                {
                    JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                    expTypeID = -1;
                }

                if (expTypeID <= 0)
                {
                    errorText = "Could not find Expense Type";
                    return false;
                }

            }
            else if (pIsPayment)
            {
                try { payTypeID = Convert.ToInt32(tranStruct.Product); }
                catch (Exception ex)
                {
                    JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                    payTypeID = -1;
                }

                if (payTypeID <= 0)
                {
                    errorText = "Could not find Payment Type";
                    return false;
                }

                // Payments are stored as negative amounts, for example 250.00 becomes -250.00, so
                // a receipt's sales and payments add up to zero; an amount already negative is
                // left as it is.
                if (mTran.Amount > decimal.Zero)
                    mTran.Amount = mTran.Amount * decimal.MinusOne;
            }
            else if (pIsLevy)
            {
                try
                {
                    // The product text must be "source|name", for example "Room|City levy". Text
                    // without '|' throws on levPar[1] and leads to the "Could not find Levy Type"
                    // error.
                    string[] levPar = tranStruct.Product.Split('|');
                    string levSource = levPar[0].Trim();
                    tranStruct.Product = levPar[1].Trim();

                    levyTypeID = SdlCache.GetLevyID(levSource);
                }
                catch (Exception ex) { JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error); levyTypeID = -1; }

                if (levyTypeID <= 0)
                {
                    errorText = "Could not find Levy Type ('" + tranStruct.Product + "')";
                    return false;
                }

                try
                {
                    // The remote id is mapped to a local transaction saved earlier in the same
                    // batch; mappings are cleared per batch, so a levy whose product sale came in
                    // another batch is saved without a source link.
                    if (tranStruct.RemoteLevySource_TransactionID > 0)
                    {
                        // find the local id of the remote transaction
                        int transID = getMappedLevySourceTransactionID(tranStruct.RemoteLevySource_TransactionID);
                        if (transID > 0)
                        {
                            mTran.LevySource_TransactionID = transID;
                        }
                    }
                }
                catch (Exception ex)
                {
                    JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                }
            }
            else
            {
                // A sale's product id is resolved only when a product type was found; CategoryID
                // records the type used for tax.
                if (prodTypeID > 0)
                {
                    prodID = SdlCache.GetPOSProductID(tranStruct.Product);
                    mTran.CategoryID = prodTypeID;
                }
            }
            // Default comment; the branches below replace it with the expense, payment, product or
            // levy name followed by the revenue group name.
            mTran.Comments = posName + " - " + tranStruct.Receipt + " - " + DateTime.Now.ToString();


            string posRevName = getPosRevenueGroupName(mTran.POSRevenueID);
            posRevName = (!String.IsNullOrEmpty(posRevName) ? " - " + posRevName : "");

            if (expTypeID > 0)
                mTran.Comments = SdlCache.GetExpenseTypeName(expTypeID) + posRevName;
            else if (payTypeID > 0)
                mTran.Comments = SdlCache.GetPaymentTypeName(payTypeID) + posRevName;
            else if (prodID > 0)
                mTran.Comments = SdlCache.GetProductName(prodID) + posRevName;
            else if (levyTypeID > 0)
                mTran.Comments = tranStruct.Product + posRevName;

            if (pIsTip)
                mTran.Tip_UserID = employeeID;

            if (employeeID > 0)
            {
                // At least one target id must have resolved; for example a sale whose product name
                // matches nothing ends with "Could not save Transaction".
                if (prodID > 0 || expTypeID > 0 || payTypeID > 0 || levyTypeID > 0)
                {
                    if (JalvaVel.SdlDB.DBServer.SaveInterface1(ref mTran, resID, resFolio, prodID, expTypeID, payTypeID, levyTypeID, cash, employeeID))
                    {
                        // save special product mapping - e.g. local product sale tran id \n remote product sale tran id
                        //  that will be referenced later when setting the levy source id pointing to a product sale transaction
                        //  needed when saving the levy transaction
                        if (prodID > 0 && tranStruct.RemoteTransactionID > 0 && mTran.TransactionID > 0)
                        {
                            // Dictionary.Add throws if the same remote id is saved twice in one
                            // batch, and that exception reaches StartListening's catch.
                            mSavedProdTranIDMappings.Add(tranStruct.RemoteTransactionID, mTran.TransactionID);
                        }

                        // Runs after the save because it needs the saved transaction's reservation
                        // and product ids.
                        checkSwopTransaction(tranStruct.SwopForResTransactionID, mTran);
                        return true;
                    }
                }
            }

            errorText = "Could not save Transaction";
            return false;

        }

        /// <summary>
        /// Replaces a pre-charged reservation product with the POS sale. Needs a positive swop id
        /// and a saved sale with product, reservation and user. The original transaction is
        /// cancelled unless already cancelled, its package, account, contact, reservation and date
        /// are copied onto the sale, and the sale is edited in place.
        /// </summary>
        private void checkSwopTransaction(int pTranIDToSwopOnRes, SdhTransaction pSocketTran)
        {
            if (pTranIDToSwopOnRes <= 0)
                return;
            if (pSocketTran.ProductID <= 0 || pSocketTran.ReservationID <= 0 || pSocketTran.UserID <= 0)
                return;

            var tran = getNewIncomeTran();
            JalvaVel.SdlDB.DBServer.LoadTransaction1(ref tran, pTranIDToSwopOnRes);            
            // An already-cancelled original skips the cancel and still goes through the copy; a
            // failed cancel leaves the new sale as saved.
            if (tran.CancelTransactionID > 0 || JalvaVel.SdlDB.DBServer.CancelTransaction(tran, "Transaction swopped in POS", pSocketTran.UserID))
            {
                pSocketTran.ConsumedIndicator = true;
                pSocketTran.PackageID = tran.PackageID;
                pSocketTran.AccountID = tran.AccountID;
                pSocketTran.ContactID = tran.ContactID;
                pSocketTran.ReservationID = tran.ReservationID;
                pSocketTran.ConfResID = tran.ConfResID;
                pSocketTran.DateEffective = tran.DateEffective;
                pSocketTran.IsCashSale = false;


                // For a package item the sale takes the original amount, and the unit price is
                // that amount over the quantity, for example 300.00 over 2 gives 150.00; tax is
                // then recalculated for the reservation.
                if (tran.PackageID > 0)
                {
                    pSocketTran.Amount = tran.Amount;
                    pSocketTran.UnitPrice = tran.Amount / (pSocketTran.Quantity > 0 ? pSocketTran.Quantity : 1);

                    //-----Tax-------
                    var taxInfos = JalvaVel.SdlDB.DBServer.GetTaxInfos(pSocketTran.CategoryID > 0 ? pSocketTran.CategoryID : SdlCache.GetProductTypeID(pSocketTran.ProductID), pSocketTran.ReservationID);
                    if (taxInfos != null)
                    {
                        for (int i = 0; i < taxInfos.Count; i++)
                        {
                            if (!taxInfos[i].mIsActive)
                                continue;

                            if (i == 0) // First rate account only
                            {
                                if (taxInfos[i].mIsActive)
                                {
                                    pSocketTran.Tax1ID = taxInfos[i].mTaxID;
                                    bool islgst = false;
                                    string lab = pSocketTran.TaxLabel;
                                    pSocketTran.Tax1 = SdlCache.CalculateTax(ref islgst, pSocketTran.Amount, taxInfos[i].mTaxID, pSocketTran.ProductID, pSocketTran.DateEffective, pSocketTran.RateNameID, ref lab, pSocketTran.Quantity);
                                    pSocketTran.Tax1Perc = taxInfos[i].mPercentage;
                                    pSocketTran.IsLongStay = islgst;
                                    pSocketTran.TaxLabel = lab;
                                }
                            }
                        }
                    }
                }

                // The edit is recorded under the active application user, not the interface user.
                JalvaVel.SdlDB.DBServer.EditTransaction3(ref pSocketTran, "Swopped for Pre-Charged Reservation Product in POS API", SdlCache.ActiveUserID, false);
            }
        }

        /// <summary>
        /// Sets mReceiptExist from a count of non-cancelled transactions with this receipt on any
        /// date. An empty receipt returns before the flag is set, so the next record with a receipt
        /// still performs the check.
        /// </summary>
        private void receiptExist(string pReceipt)
        {
            if (mReceiptChecked) return;
            if (String.IsNullOrEmpty(pReceipt)) return;
            mReceiptChecked = true;
            if (JalvaVel.SdlDB.DBServer.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND POSReceipt=" + JalvaVel.SdlDB.SQLString(pReceipt, true)) > 0)
                mReceiptExist = true;
            else
                mReceiptExist = false;
        }

        /// <summary>
        /// Counts only non-cancelled transactions created today with this receipt, so a receipt
        /// number reused on another day is not treated as already posted.
        /// </summary>
        private bool dailyReceiptExist(string pReceipt)
        {
            if (String.IsNullOrEmpty(pReceipt)) return false;

            if (JalvaVel.SdlDB.DBServer.CountRows1("SdTransactions", DateTime.Today, " WHERE Cancel_TransactionID IS NULL AND CONVERT(DateTime, DateCreated) >= CONVERT(DateTime, @Date) AND CONVERT(DateTime, DateCreated) < DATEADD(day, 1, CONVERT(DateTime, @Date)) AND POSReceipt=" + JalvaVel.SdlDB.SQLString(pReceipt, true), "@Date") > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Terminal numbers match exactly and case-sensitively; an unknown terminal is named "POS
        /// Sale".
        /// </summary>
        private string getPosName(string pTermNo)
        {
            string retVal = "POS Sale";
            if (mPosTerminals != null)
            {
                if (mPosTerminals.PosTerminals != null)
                {
                    foreach (SdlPosTerminal posTerm in mPosTerminals.PosTerminals)
                    {
                        if (posTerm.TermNo == pTermNo)
                        {
                            retVal = posTerm.TermName;
                            break;
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reloads the revenue group list on every call and returns the name for the id, or "" when
        /// the id is zero or below or not found.
        /// </summary>
        private string getPosRevenueGroupName(int pPOSRevenueID)
        {
            if(pPOSRevenueID > 0)
            {
                var rg = SdlPosTerminals.LoadPOSRevenues();
                foreach (var item in rg)
                {
                    if (item.ID == pPOSRevenueID)
                        return item.name;
                }
            }

            return "";
        }

        /// <summary>
        /// Returns the revenue group of the first terminal whose number matches exactly, or -1 when
        /// none does.
        /// </summary>
        private int getPosRevenueGroupID(string pTermNo)
        {
            if (mPosTerminals != null)
            {
                if (mPosTerminals.PosTerminals != null)
                {
                    foreach (SdlPosTerminal posTerm in mPosTerminals.PosTerminals)
                    {
                        if (posTerm.TermNo == pTermNo)
                        {
                            return posTerm.RevGroup;
                        }
                    }
                }
            }

            return -1;
        }

        #endregion

        #region Reverse POS Batch
        /// <summary>
        /// Cancels every non-cancelled transaction carrying the receipt, from any date. Loading
        /// stops at the first failure. Nothing is cancelled if any transaction is invoiced or
        /// already has an export id. Cancelling goes on after a failure, so a false result can
        /// follow a partial reversal.
        /// </summary>
        private bool reversePOSBatch(string pReceipt, ref string pReason)
        {
            pReason = "";
            if (pReceipt == null)
            {
                pReason = "No receipt specified";
                return false;
            }
            if (pReceipt.Trim() == "")
            {
                pReason = "No receipt specified";
                return false;
            }

            bool loadOk = true;
            List<SdhTransaction> batchTranArray = null;

            try
            {
                string qry = "SELECT TransactionID FROM SdTransactions WHERE Cancel_TransactionID IS NULL AND POSReceipt=" + JalvaVel.SdlDB.SQLString(pReceipt.Trim(), true);
                DataTable tbl = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet1(qry));

                foreach(DataRow dr in tbl.Rows)
                {
                    var tran = getNewIncomeTran();
                    if (JalvaVel.SdlDB.DBServer.LoadTransaction1(ref tran, JalvaVel.SdlDB.SQLGetId(dr[0])))
                        SdlCache.AddTranToTranArray(tran, ref batchTranArray);
                    else
                    {
                        loadOk = false;
                        pReason = "Could not load one or more transaction";
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                JalvaVel.SdlDB.WriteLog(ex, JalvaVel.SdlDB.LogType.Error);
                loadOk = false;
                pReason = "Could not load one or more transaction";
            }
            // Whatever the failure point, the reason sent is the same generic load message.
            if (!loadOk)
            {
                pReason = "Could not load one or more transaction";
                return false;
            }
            else
            {
                // A receipt with no live transactions is answered FALSE with "No transactions
                // found".
                if (batchTranArray == null || batchTranArray.Count <= 0)
                {
                    pReason = "No transactions found";
                    return false;
                }
                else
                {
                    // All checks finish before the first cancel, so a refused reversal leaves
                    // every transaction untouched.
                    foreach (SdhTransaction tran in batchTranArray)
                    {
                        if (JalvaVel.SdlDB.DBServer.IsInvoiced(tran.TransactionID))
                        {
                            pReason = "One or more transaction is on a invoice";
                            return false;
                        }
                        if (JalvaVel.SdlDB.DBServer.CountRows("SdTransactions", "WHERE Pastel_ExportID IS NOT NULL AND TransactionID = " + tran.TransactionID.ToString()) > 0)
                        {
                            pReason = "One or more transaction has been closed";
                            return false;
                        }
                    }
                    bool cancelOk = true;
                    // Cancellations are recorded under the active application user.
                    foreach (SdhTransaction tran in batchTranArray)
                        if (!JalvaVel.SdlDB.DBServer.CancelTransaction(tran, "Reversed by the POS system", SdlCache.ActiveUserID)) cancelOk = false;
                    if (!cancelOk) pReason = "Could not reverse one or more transaction";
                    return cancelOk;
                }

            }
        }
        #endregion

        #region Shared
        /// <summary>
        /// Sends the whole reply as ASCII on the blocking socket and logs it only after Send
        /// returns; a send failure throws into StartListening's catch.
        /// </summary>
        private void sendSocketData(Socket pHandler, string pData)
        {
            pHandler.Send(Encoding.ASCII.GetBytes(pData));
            JalvaVel.SdlDB.WriteLog("Sent - " + pData, JalvaVel.SdlDB.LogType.Info);
        }

        // pAmountIncl must include tax!!
        private double calcTaxPercentage(decimal pTax, decimal pAmountIncl)
        {
            // Returns tax as a percentage of the exclusive amount, rounded to one decimal with
            // halves away from zero. The zero guards return 0 rather than divide by zero. Example:
            // tax 15 on 115 gives 15.0, and tax 1 on 7 gives 1/6, or 16.7.
            if (pAmountIncl == decimal.Zero) return 0;
            if (pTax == decimal.Zero) return 0;
            if ((pAmountIncl - pTax) == decimal.Zero) return 0;
            return (double)Math.Round(100M * (pTax / (pAmountIncl - pTax)), 1, MidpointRounding.AwayFromZero);

        }

        #region undo inefficient objects creation..
        /// <summary>
        /// Hands out a deep copy of the income template with every date stamp set to now, so each
        /// record starts from the same blank state.
        /// </summary>
        private SdhTransaction getNewIncomeTran()
        {
            SdhTransaction result = Clone(mNewIncomeTran);

            result.CRS_DateCreated = DateTime.Now;
            result.BankDate = DateTime.Now;
            result.DateCreated = DateTime.Now;
            result.DateEffective = DateTime.Now;
            result.DateChanged = DateTime.Now;

            return result;
        }
        /// <summary>
        /// Expense counterpart of getNewIncomeTran, cloned from the expense template.
        /// </summary>
        private SdhTransaction getNewExpenseTran()
        {
            SdhTransaction result = Clone(mNewExpenseTran);
            result.CRS_DateCreated = DateTime.Now;
            result.BankDate = DateTime.Now;
            result.DateCreated = DateTime.Now;
            result.DateEffective = DateTime.Now;
            result.DateChanged = DateTime.Now;
            return result;
        }
        /// <summary>
        /// Asks the database only while the cached value is zero or below; a positive value is kept
        /// for the life of the instance.
        /// </summary>
        private int getPOSProductType()
        {
            if (mPOSProductTypeID <= 0)
                mPOSProductTypeID = JalvaVel.SdlDB.DBServer.GetPOSProductType();
            return mPOSProductTypeID;
        }
        /// <summary>
        /// Returns the type of the first cached product whose trimmed name matches
        /// case-insensitively, or -1 when there is no match, the name is empty or the cache is
        /// null. Null input throws on Trim.
        /// </summary>
        private int getProductTypeForProduct(string pProdName)
        {
            pProdName = pProdName.Trim();

            if(!String.IsNullOrEmpty(pProdName) && SdlCache.Products != null)
            {
                foreach(SdhProduct P in SdlCache.Products)
                {
                    if (P.Name.Trim().ToUpper() == pProdName.Trim().ToUpper())
                    {
                        return P.ProductTypeID;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Empty names give the interface user. Otherwise the cache is tried first, then the
        /// database, and the result, even zero or below, is cached so an unknown waiter is queried
        /// once per batch.
        /// </summary>
        private int getEmployeeID(string pWaiterName)
        {
            int retVal = mActiveVenue.InterfaceUserID;
            if (!String.IsNullOrEmpty(pWaiterName))
            {
                bool foundInDict = false;
                if (mEmployeesDictionary != null)
                {
                    if (mEmployeesDictionary.Count > 0)
                    {
                        if (mEmployeesDictionary.TryGetValue(pWaiterName, out retVal))
                            foundInDict = true;
                    }
                }
                if (!foundInDict)
                {
                    retVal = JalvaVel.SdlDB.DBServer.GetEmployeeID(pWaiterName);
                    // The name is known to be absent here, so Add cannot meet a duplicate key.
                    mEmployeesDictionary.Add(pWaiterName, retVal);
                }


            }
            return retVal;
        }
        /// <summary>
        /// Returns a cached reservation for the folio when there is one; otherwise loads it into
        /// pRes and caches it. Folios of zero or below return false without a lookup.
        /// </summary>
        private bool getReservation(ref SdhReservation pRes, int pFolio)
        {
            if (pFolio <= 0)
                return false;

            if (mReserDictionary != null)
            {
                if (mReserDictionary.Count > 0)
                {
                    if (mReserDictionary.TryGetValue(pFolio, out pRes))
                        return true;
                }
            }
            if (JalvaVel.SdlDB.DBServer.LoadReservation3(ref pRes, pFolio))
            {
                mReserDictionary.Add(pFolio, pRes);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Maps a remote product sale id to the local id saved earlier in this batch, or -1 when
        /// unmapped or the id is not positive.
        /// </summary>
        private int getMappedLevySourceTransactionID(int pRemoteLevySource_TransactionID)
        {
            int retVal;
            if (pRemoteLevySource_TransactionID > 0 && mSavedProdTranIDMappings != null)
            {
                if (mSavedProdTranIDMappings.Count > 0)
                {
                    if (mSavedProdTranIDMappings.TryGetValue(pRemoteLevySource_TransactionID, out retVal))
                        return retVal;
                }
            }
            return -1;
        }
        /// <summary>
        /// Called at the start of each batch and after each connection; mPOSProductTypeID and the
        /// receipt flags are left alone.
        /// </summary>
        private void resetDictionary()
        {
            if (mEmployeesDictionary != null)
                mEmployeesDictionary.Clear();
            if (mReserDictionary != null)
                mReserDictionary.Clear();
            if (mSavedProdTranIDMappings != null)
                mSavedProdTranIDMappings.Clear();
        }
        #endregion

        /// <summary>
        /// Deep-copies through BinaryFormatter, so T must be marked serializable, including
        /// everything it references. The type check runs before the null check, so a null of a
        /// non-serializable type still throws ArgumentException.
        /// </summary>
        private T Clone<T>(T source)
        {
            if (!typeof(T).IsSerializable)
                throw new ArgumentException("The type must be serializable.", "source");

            //Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null)) return default(T);

            BinaryFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
        #endregion

        #region Structs

        /// <summary>
        /// Holds one parsed batch record. The sale, expense, payment and levy parsers each fill a
        /// different subset, and unset numeric fields stay 0, which saveTran treats as absent.
        /// </summary>
        private struct NewTranStruct
        {
            /// <summary>
            /// Folio text for reservation records; saveTran converts it with Convert.ToInt32.
            /// </summary>
            public string GstRef;
            /// <summary>
            /// Account id text for account records; saveTran requires a positive integer.
            /// </summary>
            public string AccRef;
            public string Date;
            public string Time;
            public string Receipt;
            public string TermNo;
            public decimal ExclVAT;
            public decimal VAT;
            public int Split;
            public string WaiterName;
            /// <summary>
            /// Product name, expense type text, payment type id or "source|name" levy text,
            /// depending on which parser filled the struct.
            /// </summary>
            public string Product;
            /// <summary>
            /// Id of a reservation transaction that the sale replaces; checkSwopTransaction ignores
            /// values of zero or below.
            /// </summary>
            public int SwopForResTransactionID;
            public int Qty;
            /// <summary>
            /// Remote id of a product sale, mapped to the local id once saved so later levies can
            /// point at it.
            /// </summary>
            public int RemoteTransactionID;
            /// <summary>
            /// Remote id of the product sale a levy belongs to, read only by getLevyDetails.
            /// </summary>
            public int RemoteLevySource_TransactionID;
            /// <summary>
            /// With ResAccountID, picks the contact or account the reservation charge is tied to;
            /// the contact is used when both are positive.
            /// </summary>
            public int ResContactID;
            public int ResAccountID;
        }

        /// <summary>
        /// Holds one legacy &lt;GSTTRN&gt; or &lt;ACCTRN&gt; record from getOldTranDetails;
        /// Reference is the folio or the account id.
        /// </summary>
        private struct OldTranStruct
        {
            public string Reference;
            public string Date;
            public string Time;
            public string Receipt;
            public string TermNo;
            public decimal ExclVAT;
            public decimal VAT;
            /// <summary>
            /// Nonzero redirects a guest posting to the group's main folio.
            /// </summary>
            public int Split;
            public decimal Tip;
        }

        #endregion

    }
}
