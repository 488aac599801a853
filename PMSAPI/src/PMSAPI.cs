/*
 * Implements the service contract as a WCF web endpoint whose operations each make sure the shared
 * database server and cache exist, then hand the work to the static SdlDB.DBServer or to a fresh
 * APIFunctions instance. Replies for the text-based operations are plain strings framed by tag
 * markers such as <RESULT>…<EOF>, and incoming text uses the same kind of opening and closing
 * tags. SaveBatch is the main parser: it peels tagged blocks off the front of a batch string one
 * type at a time and routes each to a matching save method. Only ApplicationException is converted
 * into a SOAP-style fault; any other exception leaves the method unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace PMSAPI
{
    using JalvaVel.LordaliaWCF;
    public class PMSAPI : IPMSAPI
    {
        #region GetOptions

        /// <summary>
        /// Answers a CORS preflight request by adding headers that allow any origin, the listed
        /// HTTP methods, and the listed request headers, including the custom session-token and
        /// api-key headers, so browsers on other origins may go on to call the other operations.
        /// </summary>
        public void GetOptions()
        {            
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Methods", "OPTIONS, TRACE, GET, HEAD, POST, PUT");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Authorization, Accept, x-session-token, x-api-key");           
            
        }

        /// <summary>
        /// Sends the same three CORS headers as GetOptions, for the preflight route that carries a
        /// path segment.
        /// </summary>
        public void GetOptions1(string e)
        {

            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Methods", "OPTIONS, TRACE, GET, HEAD, POST, PUT");
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Headers", "Content-Type, Authorization, Accept, x-session-token, x-api-key");
        }

        #endregion

        #region BypassCrossDomain

        /// <summary>
        /// Adds only the allow-any-origin header to the current reply, without the method and
        /// header lists that GetOptions sends.
        /// </summary>
        private void BypassCrossDomain()
        {
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Access-Control-Allow-Origin", "*");
        }

        #endregion

        #region AddServer

        /// <summary>
        /// Each service instance makes sure the shared database objects exist as soon as it is
        /// built; every operation below calls createServer again before doing any work.
        /// </summary>
        public PMSAPI()
        {
           createServer();
        }

        /// <summary>
        /// Lazily sets up the process-wide database server and cache. The new objects are not kept
        /// in fields here; later calls reach the database only through the static SdlDB.DBServer,
        /// so once it is non-null this method does nothing and repeated calls are cheap.
        /// </summary>
        private void createServer()
        {
            if (SdlDB.DBServer == null)
            {
                var NewDB = new SdlDB(ShAppTypes.APIServer);
                // The Active flag is set right after the SdlDB constructor and before the cache is
                // built, so the cache is created with the database already marked active.
                SdlDB.Active = true;
                var NewCache = new SdlCache(false);
            }
        }

        #endregion

        #region GetGuests

        /// <summary>
        /// Returns the guest records the database layer holds for the given date, or an empty list
        /// when the date is not past the cutoff below.
        /// </summary>
        public List<APIInfo> GetGuests(DateTime pDate)
        {
            try
            {
                createServer();
                // Only dates strictly after the cutoff reach the database; the cutoff itself and
                // DateTime.MinValue, which is what an unset date holds, return an empty list
                // without any query.
                if (pDate > new DateTime(1753, 1, 1))
                {
                    return SdlDB.DBServer.GetESPGuests(pDate);
                }
                else
                {
                    return new List<APIInfo>();
                }
            }
            catch (ApplicationException appEx)
            {
                // Wraps the exception as a typed fault whose reason text is the exception message
                // and whose code is Sender, which labels the caller's input as the cause; other
                // operations in this class use the same conversion.
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region searchGuests

        /// <summary>
        /// Passes the caller's search record straight to the database layer and returns whatever
        /// matching guest records it gives back.
        /// </summary>
        public List<APIInfo> SearchGuests(APIInfo pInfo)
        {
            try
            {
                createServer();
                return SdlDB.DBServer.SearchESPGuests(pInfo);
            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region saveGuests

        /// <summary>
        /// Hands the whole list to the database layer in one call and returns its success flag
        /// unchanged.
        /// </summary>
        public bool SaveGuests(List<APIInfo> pInfoList)
        {
            try
            {
                createServer();                
                return SdlDB.DBServer.SaveESPGuests (pInfoList);
            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region GetInHouseGuests

        /// <summary>
        /// Builds the in-house guest reply through a new APIFunctions object, so nothing is cached
        /// between calls; the returned string is whatever that helper formats.
        /// </summary>
        public String GetInHouseGuests()
        {
            try
            {
                createServer();

                APIFunctions api = new APIFunctions();               
                return api.GetGuests();

            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region GetDebtorAccounts

        /// <summary>
        /// Returns the debtor account listing as text formatted by APIFunctions, using a new helper
        /// instance per call.
        /// </summary>
        public String GetDebtorAccounts()
        {
            try
            {
                createServer();

                APIFunctions api = new APIFunctions();               
                return api.getAccounts();

            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region GetPaymentTypes

        /// <summary>
        /// Returns the payment type listing as text formatted by APIFunctions; SaveBatch checks
        /// incoming payments against these types through paymentExist.
        /// </summary>
        public String GetPaymentTypes()
        {
            try
            {
                createServer();

                APIFunctions api = new APIFunctions();
                return api.getPaymentTypes();
            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region GetVersion

        /// <summary>
        /// Reports the server version in the tagged text format used by the other string
        /// operations.
        /// </summary>
        public String GetVersion()
        {
            try
            {
                createServer();

                Version verson = SdlDB.DBServer.GetServerVersion();
                string TmpStr = verson.Major.ToString()+"."+ verson.Minor.ToString() +"."+ verson.Build.ToString();

                return "<VERSION>" + TmpStr + "<EOF>";
            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region SaveBatch

        /// <summary>
        /// Parses a batch of tagged transaction blocks and saves each through the APIFunctions
        /// method for its tag. The reply is &lt;RESULT&gt;TRUE&lt;EOF&gt; when every save succeeds,
        /// otherwise &lt;RESULT&gt;FALSE, followed by the message held in TranStr.
        /// </summary>
        public String SaveBatch(String pData)
        {
            try
            {
                createServer();
                // The raw batch is logged before any parsing, so the log holds exactly what the
                // caller sent even if parsing later throws.
                SdlDB.WriteLog("Received - "+pData, SdlDB.LogType.API_WRITE);
                APIFunctions api = new APIFunctions();
                bool Status = true;
                // Replace removes every occurrence of the batch wrapper tags, not just the leading
                // and trailing ones, leaving only the transaction blocks.
                pData = pData.Replace("<BATCH>", "");
                if (pData.IndexOf("<BATCHEOF>") > -1)
                    pData = pData.Replace("<BATCHEOF>", "");
                int i = 0;
                string TranStr = "";
                String Data = "";
                // Before anything is saved, a batch holding any payment block is checked as a
                // whole through paymentExist; if that check fails, no block of any type is saved
                // and the loop below is skipped.
                if ((pData.ToUpper().Trim().Contains("<CASPAY>") || pData.ToUpper().Trim().Contains("<GSTPAY>") || pData.ToUpper().Trim().Contains("<ACCPAY>")) && !api.paymentExist(pData) )
                {
                    pData = "";
                    Status = false;
                    TranStr = "Payment type not found";
                }
                else
                {
                    // Each pass looks at the tag the remaining text starts with, cuts out the
                    // first block of that type, saves it, and removes it from pData, so the loop
                    // ends when the text is used up or when a branch clears pData.
                    while (pData.Trim().Length != 0)
                    {
                        // The start test runs on an upper-cased, trimmed copy, but IndexOf below
                        // is case-sensitive on the untrimmed text, so leading whitespace is
                        // tolerated while a tag in lower case passes this test yet is not found by
                        // IndexOf.
                        if (pData.ToUpper().Trim().StartsWith("<GSTTIP>"))
                        {
                            // The block runs from the opening tag to the first closing tag after
                            // it, with the closing tag added back. If the closing tag is missing,
                            // the length goes negative and Substring throws
                            // ArgumentOutOfRangeException, which the catch below does not turn
                            // into a fault.
                            Data = pData.Substring(pData.IndexOf("<GSTTIP>"), pData.IndexOf("<GSTTIPEOF>") - pData.IndexOf("<GSTTIP>")) + "<GSTTIPEOF>";
                            // Counts how many times this exact block text appears in the remaining
                            // batch. For <GSTTIP>a<GSTTIPEOF>x<GSTTIP>a<GSTTIPEOF> the count is 2,
                            // both copies are removed at once, and the save below runs twice with
                            // "a".
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<GSTTIP>", "");
                            Data = Data.Replace("<GSTTIPEOF>", "");
                            if (i > 0)
                            {
                                // The save method receives the block with its tags stripped; a
                                // failed save marks the batch as failed but the loop keeps going,
                                // and TranStr keeps whatever the last call wrote.
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveGSTTipTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<ACCTIP>"))
                        {
                            // Same extraction, counting and removal as the tip block above, for
                            // the account tip tag.
                            Data = pData.Substring(pData.IndexOf("<ACCTIP>"), pData.IndexOf("<ACCTIPEOF>") - pData.IndexOf("<ACCTIP>")) + "<ACCTIPEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<ACCTIP>", "");
                            Data = Data.Replace("<ACCTIPEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    // Each identical account tip block is saved once per copy
                                    // found in the batch, through the account tip save.
                                    if (!api.saveACCTipTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<CASPAY>"))
                        {
                            // Cash payment blocks reach this point only after the payment type
                            // check above has passed for the whole batch.
                            Data = pData.Substring(pData.IndexOf("<CASPAY>"), pData.IndexOf("<CASPAYEOF>") - pData.IndexOf("<CASPAY>")) + "<CASPAYEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<CASPAY>", "");
                            Data = Data.Replace("<CASPAYEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    // Every counted copy of the cash payment block is saved
                                    // separately, so duplicates in the batch become duplicate
                                    // transactions.
                                    if (!api.saveCASPayTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<GSTPAY>"))
                        {
                            // Guest payment blocks follow the same cut, count and remove steps;
                            // because all copies are removed in one go, identical blocks later in
                            // the batch are saved now, before any blocks that sit between them.
                            Data = pData.Substring(pData.IndexOf("<GSTPAY>"), pData.IndexOf("<GSTPAYEOF>") - pData.IndexOf("<GSTPAY>")) + "<GSTPAYEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");
                            Data = Data.Replace("<GSTPAY>", "");
                            Data = Data.Replace("<GSTPAYEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    // A failed guest payment save does not stop the remaining
                                    // copies or later blocks from being attempted.
                                    if (!api.saveGSTPayTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }

                        else if (pData.ToUpper().Trim().StartsWith("<ACCPAY>"))
                        {
                            // Account payment blocks are handled like the other payment types and
                            // were covered by the same paymentExist check.
                            Data = pData.Substring(pData.IndexOf("<ACCPAY>"), pData.IndexOf("<ACCPAYEOF>") - pData.IndexOf("<ACCPAY>")) + "<ACCPAYEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<ACCPAY>", "");
                            Data = Data.Replace("<ACCPAYEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveACCPayTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<CASTIP>"))
                        {
                            // Cash tip blocks are not part of the payment type check and are saved
                            // without it.
                            Data = pData.Substring(pData.IndexOf("<CASTIP>"), pData.IndexOf("<CASTIPEOF>") - pData.IndexOf("<CASTIP>")) + "<CASTIPEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<CASTIP>", "");
                            Data = Data.Replace("<CASTIPEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveCASTipTran(Data, ref TranStr))
                                        Status = false;

                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }

                        }
                        else if (pData.ToUpper().Trim().StartsWith("<CASSALE>"))
                        {
                            // Sale blocks use the longer tag names, so the substring and tag
                            // stripping lengths follow from the tag text itself rather than from
                            // fixed offsets.
                            Data = pData.Substring(pData.IndexOf("<CASSALE>"), pData.IndexOf("<CASSALEEOF>") - pData.IndexOf("<CASSALE>")) + "<CASSALEEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<CASSALE>", "");
                            Data = Data.Replace("<CASSALEEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    // Each copy of the cash sale block is passed to saveCASTran,
                                    // which may write a message into TranStr for the reply.
                                    if (!api.saveCASTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<GSTSALE>"))
                        {
                            // Guest sale blocks: same steps as the other branches, routed to
                            // saveGSTTran.
                            Data = pData.Substring(pData.IndexOf("<GSTSALE>"), pData.IndexOf("<GSTSALEEOF>") - pData.IndexOf("<GSTSALE>")) + "<GSTSALEEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<GSTSALE>", "");
                            Data = Data.Replace("<GSTSALEEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveGSTTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }

                        else if (pData.ToUpper().Trim().StartsWith("<ACCSALE>"))
                        {
                            // Account sale blocks: same steps as the other branches, routed to
                            // saveACCTran.
                            Data = pData.Substring(pData.IndexOf("<ACCSALE>"), pData.IndexOf("<ACCSALEEOF>") - pData.IndexOf("<ACCSALE>")) + "<ACCSALEEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<ACCSALE>", "");
                            Data = Data.Replace("<ACCSALEEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveACCTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<CASEXP>"))
                        {
                            // Cash expense blocks: same steps as the other branches, routed to
                            // saveCASExpTran.
                            Data = pData.Substring(pData.IndexOf("<CASEXP>"), pData.IndexOf("<CASEXPEOF>") - pData.IndexOf("<CASEXP>")) + "<CASEXPEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<CASEXP>", "");
                            Data = Data.Replace("<CASEXPEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveCASExpTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else if (pData.ToUpper().Trim().StartsWith("<GSTEXP>"))
                        {
                            // Guest expense blocks: same steps as the other branches, routed to
                            // saveGSTExpTran.
                            Data = pData.Substring(pData.IndexOf("<GSTEXP>"), pData.IndexOf("<GSTEXPEOF>") - pData.IndexOf("<GSTEXP>")) + "<GSTEXPEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<GSTEXP>", "");
                            Data = Data.Replace("<GSTEXPEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveGSTExpTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }

                        else if (pData.ToUpper().Trim().StartsWith("<ACCEXP>"))
                        {
                            // Account expense blocks: same steps as the other branches, routed to
                            // saveACCExpTran.
                            Data = pData.Substring(pData.IndexOf("<ACCEXP>"), pData.IndexOf("<ACCEXPEOF>") - pData.IndexOf("<ACCEXP>")) + "<ACCEXPEOF>";
                            i = System.Text.RegularExpressions.Regex.Matches(pData, System.Text.RegularExpressions.Regex.Escape(Data)).Count;
                            pData = pData.Replace(Data, "");

                            Data = Data.Replace("<ACCEXP>", "");
                            Data = Data.Replace("<ACCEXPEOF>", "");
                            if (i > 0)
                            {
                                for (int j = 0; j < i; j++)
                                {
                                    if (!api.saveACCExpTran(Data, ref TranStr))
                                        Status = false;
                                }
                            }
                            else
                            {
                                pData = "";
                                Status = false;
                                TranStr = "Could not save Transaction";
                            }
                        }
                        else
                        {
                            // Text starting with an unknown tag ends the loop at once with
                            // "Command not found"; blocks already handed to save methods in
                            // earlier passes are not undone here, and any text after the unknown
                            // tag is ignored.
                            pData = "";
                            Status = false;
                            TranStr = "Command not found";
                        }
                    }

                }
                // Status stays true only if no save failed and no branch cleared the batch, so a
                // single failed block makes the whole reply FALSE even when other blocks were
                // saved.
                if (Status)
                    return "<RESULT>TRUE<EOF>";
                else 
                    return "<RESULT>FALSE, " + TranStr + "<EOF>";


            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region ReverseBatch

        /// <summary>
        /// Reverses a previously sent batch by passing the untagged request body to reversePOSBatch
        /// and framing its result in the same RESULT format that SaveBatch uses.
        /// </summary>
        public String ReverseBatch(String pData)
        {
            try
            {
                createServer();

                // Replace removes every <EOF> marker in the text, not only a trailing one; the
                // guard only skips the call when none is present.
                if (pData.LastIndexOf("<EOF>") > -1)
                    pData = pData.Replace("<EOF>", "");
                string Data = pData.Replace("<REVERSEBATCH>", "");
                pData = "";
                string TranStr = "";
                APIFunctions api = new APIFunctions();

                // On failure TranStr carries the reason written by reversePOSBatch, which is
                // appended after FALSE in the reply.
                if (api.reversePOSBatch(Data, ref TranStr))
                    return "<RESULT>TRUE<EOF>";
                else
                    return "<RESULT>FALSE, " + TranStr + "<EOF>";


            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region SaveGuestTransactionSummarised

        /// <summary>
        /// Saves one summarised guest transaction: the body, with its framing tags removed, is
        /// parsed by getOldTranDetails and the result is passed to addGuestTransaction.
        /// </summary>
        public String SaveGuestTransactionSummarised(String pData)
        {
            try
            {
                createServer();
                string TranStr = "";
                // All <EOF> and <GSTTRN> markers are stripped before parsing, so getOldTranDetails
                // sees only the field text.
                if (pData.LastIndexOf("<EOF>") > -1)
                    pData = pData.Replace("<EOF>", "");
                pData = pData.Replace("<GSTTRN>", "");
                APIFunctions api = new APIFunctions();

                // A success reply echoes the TranStr output after a comma, for example
                // <GSTTRN>TRUE,value<EOF>; a failure reply carries no message.
                if (api.addGuestTransaction(api.getOldTranDetails(pData), out TranStr))
                    return "<GSTTRN>TRUE," + TranStr + "<EOF>";
                else
                    return "<GSTTRN>FALSE<EOF>";


            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion

        #region SaveAccountTransactionSummarised

        /// <summary>
        /// Same flow as SaveGuestTransactionSummarised, but for account postings framed by the
        /// ACCTRN tag and saved through addAccountTransaction.
        /// </summary>
        public String SaveAccountTransactionSummarised(String pData)
        {
            try
            {
                createServer();
                string TranStr = "";
                if (pData.LastIndexOf("<EOF>") > -1)
                    pData = pData.Replace("<EOF>", "");
                pData = pData.Replace("<ACCTRN>", "");
                APIFunctions api = new APIFunctions();

                // The parsed details go to the account save; as with guests, only a success reply
                // includes the TranStr text.
                if (api.addAccountTransaction(api.getOldTranDetails(pData), out TranStr))
                    return "<ACCTRN>TRUE," + TranStr + "<EOF>";
                else
                    return "<ACCTRN>FALSE<EOF>";


            }
            catch (ApplicationException appEx)
            {
                throw new FaultException<ApplicationException>(appEx, new FaultReason(appEx.Message), new FaultCode("Sender"));
            }
        }

        #endregion
    }
}
