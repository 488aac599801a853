/*
 * Loads, saves, voids and emails invoice records kept in the SdInvoices table, each linked to its
 * transactions through SxInvoiceTransaction rows. SdlInvoice holds one invoice row plus its
 * transactions. Load fills it for a given invoice and venue, then pulls the linked transactions
 * through GetTransactions. Save first recomputes Amount and Tax from those transactions, then
 * inserts or updates the row, and records the transaction links only after that write succeeds.
 * Static helpers change the date of a single invoice or void it, and SdlInvoices loads or voids
 * every invoice of a reservation. EmailDocument renders an invoice or pro forma report to a PDF
 * through a report server, mails it and then deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using Newtonsoft.Json;
using LANREVO;
using sharpPDF;
using LanteLio.PMS2EMAIL;
using Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution;

namespace LANREVO
{
    /// <summary>
    /// Serializable state for one invoice row. A value of -1 in an ID field marks it as not set,
    /// and Save relies on this: an mInvoiceID of zero or below selects an insert instead of an
    /// update.
    /// </summary>
    [Serializable()]
    public class SdlInvoice
    {
        #region Invoice Interface Stuff

        private int mInvoiceID;
        public int InvoiceID { get { return mInvoiceID; } set { mInvoiceID = value; } }

        private int mUserID;
        public int UserID { get { return mUserID; } set { mUserID = value; } }

        private int mCancel_UserID;
        public int Cancel_UserID { get { return mCancel_UserID; } set { mCancel_UserID = value; } }

        private int mRow_ReservationID;
        public int Row_ReservationID { get { return mRow_ReservationID; } set { mRow_ReservationID = value; } }

        private int mContactID;
        public int ContactID { get { return mContactID; } set { mContactID = value; } }

        private int mAccountID;
        public int AccountID { get { return mAccountID; } set { mAccountID = value; } }

        private int mVenueID;
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }

        private int mChannelID;
        public int ChannelID { get { return mChannelID; } set { mChannelID = value; } }

        private DateTime mDateCreated;
        public DateTime DateCreated { get { return mDateCreated; } set { mDateCreated = value; } }

        private DateTime mCancel_Date;
        public DateTime Cancel_Date { get { return mCancel_Date; } set { mCancel_Date = value; } }

        /// <summary>
        /// InvoiceTo is never written by Save. It is filled only by reads, from the contact's full
        /// name or else from the account's company name.
        /// </summary>
        private string mInvoiceTo = "";
        public string InvoiceTo { get { return mInvoiceTo; } set { mInvoiceTo = value; } }

        private string mCancel_Reason;
        public string Cancel_Reason { get { return mCancel_Reason; } set { mCancel_Reason = value; } }

        private decimal mAmount;
        public decimal Amount { get { return mAmount; } set { mAmount = value; } }

        private decimal mTax;
        public decimal Tax { get { return mTax; } set { mTax = value; } }

        /// <summary>
        /// Save depends on mTransactions in two ways: the totals are recomputed from it, and each
        /// element gets a link row. A null array means totals of zero and no links.
        /// </summary>
        private SdlTransaction[] mTransactions;
        public SdlTransaction[] Transactions { get { return mTransactions; } set { mTransactions = value; } }

        public SdlInvoice()
        {
            initNew();
        }

        /// <summary>
        /// Resets every field to its unset value, and both dates to the current time. Load calls
        /// this first so that an empty or failed lookup keeps no values from a previously loaded
        /// invoice.
        /// </summary>
        private void initNew()
        {
            mInvoiceID = -1;
            mUserID = -1;
            mCancel_UserID = -1;
            mRow_ReservationID = -1;
            mContactID = -1;
            mAccountID = -1;
            mVenueID = -1;
            mChannelID = -1;
            mDateCreated = DateTime.Now;
            mCancel_Date = DateTime.Now;
            mCancel_Reason = "";
            mAmount = 0;
            mTax = 0;
            mTransactions = null;
            mInvoiceTo = "";
        }

        #endregion

        /// <summary>
        /// Returns true only when the mail service reports success. Failures while building and
        /// sending the mail are logged and give false. Errors while rendering the report happen
        /// before the try block, so they reach the caller as exceptions. When both pIsDevelopment
        /// and pIsDebug are set, development wins in choosing both the folder and the report path.
        /// </summary>
        public bool EmailDocument(string pVenueName, string pFrom, string pTo, string pRowReservationId, string pInvoiceId, string pOnAccount, bool pIsInvoice, bool pIsDevelopment, string pEmailBody, bool pIsDebug)
        {
            // The parts are not zero-padded. For example, venue "Bay" on day 3 of month 3 of year
            // Y at 14:05:09.007 gives "Bay_3_3_Y_14_5_9_7.pdf". The milliseconds keep two files
            // made in the same second apart.
            string fileName = pVenueName + "_" + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" + DateTime.Now.Second + "_" + DateTime.Now.Millisecond + ".pdf";

            // The folder suffix is DEV for development, otherwise DEBUG for debug, otherwise
            // nothing.
            string filePath = @"C:\LordaliaServices\LITE2WEBNEW" + (pIsDevelopment ? "DEV" : pIsDebug ?  "DEBUG": "") + @"\Email Documents\" + fileName;

            #region Generate PDF

            // A blank one-page PDF is created at filePath first. The rendered report bytes are
            // then written to that same path further down.
            pdfDocument pdfDoc = new pdfDocument("Lordalia", "Lordalia");
            pdfDoc.addPage();
            pdfDoc.createPDF(filePath);

            #region Generate using RS.ASMX

            #region Variables

            Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ReportExecutionService rs = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ReportExecutionService();

            //Render arguments
            byte[] result = null;
            string format = "PDF" ;
            string devInfo = String.Empty;
            string historyID = null;
            //Prepare report parameter.
            string reportName = pIsInvoice ? "/InvoiceReport" + (pIsDevelopment ? "Dev" : pIsDebug ? "Debug" : "") + "/InvoiceReport" : "/ProFormaReport" + (pIsDevelopment ? "Dev" : pIsDebug ? "Debug" : "") + "/ProFormaReport";
            string encoding;
            string mimeType;
            string extension;
            string[] streamIDs;
            Warning[] warnings;

            #endregion

            #region Set Parameters, Url and Load Report

            // The array always has three slots. "rri" takes the reservation ID and "oa" the
            // on-account value. "iid" is filled only for invoices, so for a pro forma the third
            // element stays null.
            Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue[] parameters = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue[3];

            parameters[0] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
            parameters[0].Name = "rri";
            parameters[0].Value = pRowReservationId;

            parameters[1] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
            parameters[1].Name = "oa";
            parameters[1].Value = pOnAccount;

            if (pIsInvoice)
            {
                parameters[2] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
                parameters[2].Name = "iid";
                parameters[2].Value = pInvoiceId;
            }

            // The report server is called with the default credentials of the running process.
            rs.Credentials = System.Net.CredentialCache.DefaultCredentials;
            rs.Url = "http://internal.lordalia.example//ReportServer_LORDALIA/ReportExecution2005.asmx";

            //Load report execution and pass parms if any
            rs.LoadReport(reportName, historyID);

            // LoadReport starts the report execution on the service proxy, so the parameters must
            // be set after it, for that execution. Values are interpreted under the en-us culture.
            rs.SetExecutionParameters(parameters, "en-us");

            #endregion

            #region Render

            // Render returns the whole PDF as one byte array. An empty devInfo uses the default
            // device settings. The extension, encoding, MIME type, warnings and stream IDs it
            // returns are not used afterwards.
            result = rs.Render(format, devInfo, out extension, out encoding, out mimeType, out warnings, out streamIDs);

            // The rendered bytes are written over the blank PDF created above, starting at the
            // start of the file.
            FileStream stream = File.OpenWrite(filePath);
            //Writing the report into the file.
            stream.Write(result, 0, result.Length);
            stream.Close();

            #endregion

            #endregion

            #endregion

            #region Send Email

            try
            {
                #region Setup Email Information

                MailAttributes theEmail = new MailAttributes();
                // The sender's own address is added to the To list as well, so the sender receives
                // a copy of every mail.
                theEmail.ToAddresses.Add(new Address { EmailAddress = pTo });
                theEmail.ToAddresses.Add(new Address { EmailAddress = pFrom });
                theEmail.Sender = new Address { Name = pVenueName, EmailAddress = pFrom };
                // For example, venue "Bay" with invoice 42 gets the subject "Bay Invoice #42", and
                // a pro forma gets "Bay Proforma".
                theEmail.Subject = (pIsInvoice ? (pVenueName + " Invoice #" + pInvoiceId) : (pVenueName + " Proforma"));

                theEmail.Body = pEmailBody;
                theEmail.IsBodyHtml = true;
                SendResponse sendResponse;
                // filePath is always built above as a non-empty string, so this branch always
                // runs. The file is read back from disk and attached under its bare file name.
                if (!string.IsNullOrEmpty(filePath))
                {
                    string filename = Path.GetFileName(filePath);
                    byte[] fileData = SdlDB.GetDocumentBytes(filePath);
                    Attachment attachment = new Attachment { Filename = filename, Data = fileData };
                    theEmail.Attachments.Add(attachment);
                }

                sendResponse = SdlDB.PMS2EMAIL.SendEmail(theEmail);
                // A failed send becomes an exception, so it reaches the catch below and is logged
                // with the service's error message. The method then returns false, and the delete
                // below is skipped, so the file stays on disk.
                if (!sendResponse.Success)
                    throw new Exception(sendResponse.ErrorMessage);

                #endregion

                #region Remove Files

                // Runs only after a successful send.
                File.Delete(filePath);

                #endregion

                return sendResponse.Success;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("EmailDocument error : \n" + ex, -1, SdlDB.LogType.System, false);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// Returns true only when a row matches both the invoice ID and the venue ID. A
        /// non-positive ID returns false without touching the database. Database errors are logged
        /// and rethrown wrapped with the invoice ID.
        /// </summary>
        public bool Load(int pInvoiceID, int pVenueID)
        {
            initNew();

            if (pInvoiceID <= 0)
                return false;

            bool res = false;
            SqlDataReader dataReader;
            SqlConnection mSQLConn = SdlDB.newConnection();
            try
            {
                // The InvTo column holds the contact's "FirstName LastName" when ContactID is not
                // null, otherwise the account's CompanyName. All reads use NOLOCK.
                string sqlStr = "SELECT I.InvoiceID,I.UserID,I.Cancel_UserID,I.Row_ReservationID,I.ContactID,I.AccountID,I.VenueID,I.ChannelID,I.DateCreated,I.Cancel_Date,I.Cancel_Reason,I.Amount,I.Tax,(CASE WHEN (I.ContactID IS NOT NULL) " +
                                    "      THEN (SELECT (c.FirstName + ' ' + c.LastName) FROM SdContacts AS c (NOLOCK) WHERE c.Row_ContactID = I.ContactID) " +
                                    "      ELSE (SELECT a.CompanyName FROM SdAccounts AS a (NOLOCK) WHERE a.Row_AccountID = I.AccountID) end) as InvTo " +
                                    "FROM SdInvoices AS I (NOLOCK) " +
                                    "WHERE I.InvoiceID=@InvoiceID AND I.VenueID=@VenueID";
                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);
                dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = pInvoiceID;
                dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                dataReader = dataCommand.ExecuteReader();
                if (dataReader.Read())
                {
                    res = true;
                    mInvoiceID = SdlDB.SQLGetId(dataReader, 0);
                    mUserID = SdlDB.SQLGetId(dataReader, 1);
                    mCancel_UserID = SdlDB.SQLGetId(dataReader, 2);
                    mRow_ReservationID = SdlDB.SQLGetId(dataReader, 3);
                    mContactID = SdlDB.SQLGetId(dataReader, 4);
                    mAccountID = SdlDB.SQLGetId(dataReader, 5);
                    mVenueID = SdlDB.SQLGetId(dataReader, 6);
                    mChannelID = SdlDB.SQLGetId(dataReader, 7);
                    // Null dates fall back to the current time, the same default that initNew
                    // uses.
                    mDateCreated = dataReader.IsDBNull(8) ? DateTime.Now : dataReader.GetDateTime(8);
                    mCancel_Date = dataReader.IsDBNull(9) ? DateTime.Now : dataReader.GetDateTime(9);
                    mCancel_Reason = SdlDB.SQLGetString(dataReader, 10);
                    mAmount = SdlDB.SQLGetDecimal(dataReader, 11);
                    mTax = SdlDB.SQLGetDecimal(dataReader, 12);
                    mInvoiceTo = SdlDB.SQLGetString(dataReader, 13);
                }
                dataReader.Close();
                mSQLConn.Close();

                // This runs even when no row matched. In that case mInvoiceID is still -1 from
                // initNew, so GetTransactions returns null and Transactions stays null.
                mTransactions = GetTransactions(mInvoiceID, mVenueID);
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("SdlInvoice : Error in Invoice table, could not load Invoice (" + pInvoiceID.ToString() + ")'s details...", ex);
            }

            return res;
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE affects a row. Any error is logged and rethrown
        /// wrapped.
        /// </summary>
        public bool Save()
        {
            bool res = false;

            string sqlStr;
            SqlConnection mSQLConn = SdlDB.newConnection();
            try
            {
                // Totals are recomputed before the write, so Amount and Tax values set directly on
                // the object are overwritten by the sums over Transactions.
                setInvoiceAmounts();

                if (mInvoiceID <= 0)
                {
                    // A new ID comes from the per-venue sequence through SdlDB.getNextValue. It is
                    // stored on the object before the insert runs, so the object keeps that ID
                    // even if the insert then fails.
                    mInvoiceID = SdlDB.getNextValue(mSQLConn, "InvoiceID", "SdInvoices", this.mVenueID);

                    if (mInvoiceID < 0)
                        throw new Exception("SdInvoices : Error: InvoiceID Sequence returned -1");

                    // InvoiceID is supplied explicitly as a column value and is not generated by
                    // the table.
                    sqlStr = "INSERT INTO SdInvoices ( UserID,Cancel_UserID,Row_ReservationID,ContactID,AccountID,VenueID,ChannelID,DateCreated,Cancel_Date,Cancel_Reason,Amount,Tax,InvoiceID) " +
                             "VALUES (@UserID,@Cancel_UserID,@Row_ReservationID,@ContactID,@AccountID,@VenueID,@ChannelID,@DateCreated,@Cancel_Date,@Cancel_Reason,@Amount,@Tax,@InvoiceID)";
                }
                else
                {
                    // The update matches on both InvoiceID and VenueID. If VenueID is changed on a
                    // loaded invoice, no row matches and Save returns false.
                    sqlStr = "UPDATE SdInvoices SET " +
                             "UserID=@UserID,Cancel_UserID=@Cancel_UserID,Row_ReservationID=@Row_ReservationID,ContactID=@ContactID,AccountID=@AccountID,VenueID=@VenueID,ChannelID=@ChannelID,DateCreated=@DateCreated,Cancel_Date=@Cancel_Date,Cancel_Reason=@Cancel_Reason,Amount=@Amount,Tax=@Tax " +
                             "WHERE InvoiceID=@InvoiceID AND VenueID=@VenueID";
                }

                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);

                dataCommand.Parameters.Add("@UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mUserID);
                dataCommand.Parameters.Add("@Cancel_UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mCancel_UserID);
                dataCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRow_ReservationID);
                dataCommand.Parameters.Add("@ContactID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mContactID);
                dataCommand.Parameters.Add("@AccountID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mAccountID);
                dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                dataCommand.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mChannelID);
                // Only the date part is stored. For example, 14:30 on a given day is saved as
                // midnight of that day. ChangeInvoiceDate, by contrast, stores the full value.
                dataCommand.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = mDateCreated.Date;
                dataCommand.Parameters.Add("@Cancel_Date", SqlDbType.DateTime).Value = mCancel_Date.Date;
                dataCommand.Parameters.Add("@Cancel_Reason", SqlDbType.VarChar).Value = SdlDB.setStringPar(mCancel_Reason, true);
                dataCommand.Parameters.Add("@Amount", SqlDbType.Decimal).Value = mAmount;
                dataCommand.Parameters.Add("@Tax", SqlDbType.Decimal).Value = mTax;
                dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mInvoiceID);
                res = dataCommand.ExecuteNonQuery() > 0;
                mSQLConn.Close();

              // Link rows are written only once the invoice row exists, and are skipped when no
              // row was affected.
              if (res)
                  saveSXTableInfo();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                throw new Exception("Error saving SdlVenue ID " + mVenueID.ToString(), ex);
            }

            return res;
        }

        #region STATIC FUNCTIONS

        /// <summary>
        /// Updates only DateCreated, storing pDate with its time of day. Returns true when a row
        /// matched both the invoice and the venue.
        /// </summary>
        static public bool ChangeInvoiceDate(int pInvoiceID, DateTime pDate, int pVenueID)
        {
            SqlConnection mSQLConn = SdlDB.newConnection();
            bool res = false;

            try
            {
                string sqlStr = "UPDATE SdInvoices SET DateCreated=@DateCreated WHERE InvoiceID=@InvoiceID AND VenueID=@VenueID";

                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);
                dataCommand.Parameters.Add("@DateCreated", SqlDbType.DateTime).Value = pDate;
                dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pInvoiceID);
                dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                res = dataCommand.ExecuteNonQuery() > 0;
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not update Invoice", ex);
            }

            return res;
        }

        /// <summary>
        /// Marks the invoice cancelled by setting the cancel date to now, plus the reason and the
        /// user. The row itself is kept. Unlike VoidAllInvoicesOnReser, this also overwrites the
        /// cancel details of an invoice that was already voided.
        /// </summary>
        static public bool VoidInvoice(int pInoviceID, string pReason, int pUserID, int pVenueID)
        {
            SqlConnection mSQLConn = SdlDB.newConnection();
            bool res = false;

            try
            {
                string sqlStr = "UPDATE SdInvoices SET Cancel_Date=@Cancel_Date,Cancel_Reason=@Cancel_Reason,Cancel_UserID=@Cancel_UserID WHERE InvoiceID=@InvoiceID AND VenueID=@VenueID";

                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);
                dataCommand.Parameters.Add("@Cancel_Date", SqlDbType.DateTime).Value = DateTime.Now;
                dataCommand.Parameters.Add("@Cancel_Reason", SqlDbType.VarChar).Value = SdlDB.setStringPar(pReason, true);
                dataCommand.Parameters.Add("@Cancel_UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pUserID);
                dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pInoviceID);
                dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                res = dataCommand.ExecuteNonQuery() > 0;
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not cancel Invoice", ex);
            }

            return res;
        }

        /// <summary>
        /// Returns null for a non-positive ID, otherwise an array, which may be empty, ordered by
        /// DateEffective. Each transaction is loaded by its own SdlTransaction.Load call. A null
        /// result and an empty one both give totals of zero and no links in Save.
        /// </summary>
        static public SdlTransaction[] GetTransactions(int pInvoiceID, int pVenueID)
        {
            SqlDataReader dataReader;
            SqlConnection mSQLConn = SdlDB.newConnection();
            SdlTransaction ttran;
            List<SdlTransaction> retVal = new List<SdlTransaction>();

            if (pInvoiceID <= 0)
                return null;

            try
            {
                SqlCommand dataCommand = new SqlCommand("SELECT SdTransactions.TransactionID " +
                                                        "FROM SdTransactions (NOLOCK) " +
                                                        "WHERE SdTransactions.TransactionID IN (SELECT TransactionID FROM SxInvoiceTransaction (NOLOCK) WHERE InvoiceID=@InvoiceID AND VenueID=@VenueID) " +
                                                        "ORDER BY SdTransactions.DateEffective" , mSQLConn);
                dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = pInvoiceID;
                dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                mSQLConn.Open();
                dataReader = dataCommand.ExecuteReader();
                while (dataReader.Read())
                {
                    ttran = new SdlTransaction();
                    ttran.Load(SdlDB.SQLGetId(dataReader, 0));
                    retVal.Add(ttran);
                }
                dataReader.Close();
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Could not load the invoice transactions", ex);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// For example, transactions with amounts 100 and 50 and tax 10 and 5 give Amount 150 and
        /// Tax 15. A null array leaves both totals at 0.
        /// </summary>
        private void setInvoiceAmounts()
        {
            mAmount = 0;
            mTax = 0;

            if (mTransactions == null)
                return;

            foreach (SdlTransaction tran in mTransactions)
            {
                mAmount += tran.Amount;
                mTax += tran.Tax;                
            }
        }

        /// <summary>
        /// One SxInvoiceTransaction row is inserted per transaction not yet linked on every successful Save. The
        /// insert relies on the table's column order being InvoiceID, TransactionID, VenueID.
        /// </summary>
        private void saveSXTableInfo()
        {
            SqlConnection mSQLConn = SdlDB.newConnection();

            if (mTransactions == null)
                return;
            try
            {
                mSQLConn.Open();
                foreach (SdlTransaction tran in mTransactions)
                {
                    // A transaction without an ID stops the loop. Links already inserted for
                    // earlier elements remain, because each insert runs as its own command.
                    if (tran.TransactionID <= 0)
                        throw new Exception("Error updating Invoice Link : TransactionID was -1 for invoice ID " + mInvoiceID.ToString());
                    // The IF NOT EXISTS check keeps repeated Saves of the same invoice from
                    // creating duplicate link rows.
                    SqlCommand dataCommand = new SqlCommand("IF NOT EXISTS (SELECT 1 FROM SxInvoiceTransaction WHERE InvoiceID=@InvoiceID AND TransactionID=@TransactionID AND VenueID=@VenueID) " +
                                                            "INSERT INTO SxInvoiceTransaction VALUES (@InvoiceID,@TransactionID,@VenueID)", mSQLConn);
                    dataCommand.Parameters.Add("@InvoiceID", SqlDbType.Int).Value = mInvoiceID;
                    dataCommand.Parameters.Add("@TransactionID", SqlDbType.Int).Value = tran.TransactionID;
                    // The link's VenueID is taken from the transaction, not from the invoice.
                    dataCommand.Parameters.Add("@VenueID", SqlDbType.Int).Value = tran.VenueID;
                    dataCommand.ExecuteNonQuery();
                }
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, this.mVenueID, SdlDB.LogType.System);
                throw new Exception("Error updating Invoice Link" + mInvoiceID.ToString(), ex);
            }
        }

        #endregion
    }

    /// <summary>
    /// Static helpers that work on every invoice of one reservation, with no filter on venue.
    /// </summary>
    [Serializable()]
    public class SdlInvoices
    {
        #region STATIC FUNCTIONS

        static public SdlInvoice[] LoadAllOnReser(int pRow_ReservationID)
        {
            List<SdlInvoice> retVal = new List<SdlInvoice>();
            SdlInvoice ttran = null;

            SqlDataReader dataReader;
            SqlConnection mSQLConn = SdlDB.newConnection();
            try
            {
                string sqlStr = "SELECT I.InvoiceID,I.UserID,I.Cancel_UserID,I.Row_ReservationID,I.ContactID,I.AccountID,I.VenueID,I.ChannelID,I.DateCreated,I.Cancel_Date,I.Cancel_Reason,I.Amount,I.Tax,(CASE WHEN (I.ContactID IS NOT NULL) " +
                                    "      THEN (SELECT (c.FirstName + ' ' + c.LastName) FROM SdContacts AS c (NOLOCK) WHERE c.Row_ContactID = I.ContactID) " +
                                    "      ELSE (SELECT a.CompanyName FROM SdAccounts AS a (NOLOCK) WHERE a.Row_AccountID = I.AccountID) end) as InvTo " +
                                    "FROM SdInvoices AS I (NOLOCK) " +
                                    "WHERE I.Row_ReservationID=@Row_ReservationID";
                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);
                dataCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;
                dataReader = dataCommand.ExecuteReader();
                while (dataReader.Read())
                {
                    ttran = new SdlInvoice();
                    ttran.InvoiceID = SdlDB.SQLGetId(dataReader, 0);
                    ttran.UserID = SdlDB.SQLGetId(dataReader, 1);
                    ttran.Cancel_UserID = SdlDB.SQLGetId(dataReader, 2);
                    ttran.Row_ReservationID = SdlDB.SQLGetId(dataReader, 3);
                    ttran.ContactID = SdlDB.SQLGetId(dataReader, 4);
                    ttran.AccountID = SdlDB.SQLGetId(dataReader, 5);
                    ttran.VenueID = SdlDB.SQLGetId(dataReader, 6);
                    ttran.ChannelID = SdlDB.SQLGetId(dataReader, 7);
                    ttran.DateCreated = dataReader.IsDBNull(8) ? DateTime.Now : dataReader.GetDateTime(8);
                    ttran.Cancel_Date = dataReader.IsDBNull(9) ? DateTime.Now : dataReader.GetDateTime(9);
                    ttran.Cancel_Reason = SdlDB.SQLGetString(dataReader, 10);
                    ttran.Amount = SdlDB.SQLGetDecimal(dataReader, 11);
                    ttran.Tax = SdlDB.SQLGetDecimal(dataReader, 12);
                    ttran.InvoiceTo = SdlDB.SQLGetString(dataReader, 13);

                    // Each invoice's transactions are fetched through GetTransactions, which uses
                    // its own connection while this reader is still open.
                    ttran.Transactions = SdlInvoice.GetTransactions(ttran.InvoiceID, ttran.VenueID);

                    retVal.Add(ttran);
                }
                dataReader.Close();
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                // The log entry gets the venue of the last invoice built, or -1 if the failure
                // happened before the first row was read.
                SdlDB.WriteLog(ex, ttran != null ? ttran.VenueID : -1, SdlDB.LogType.System);
                throw new Exception("SdlInvoice : Error in Invoice table, could not load Invoices for Reservation (" + pRow_ReservationID.ToString() + ")'s details...", ex);
            }

            return retVal.ToArray();
        }

        /// <summary>
        /// Returns true only when at least one invoice of the reservation that had not yet been
        /// voided was updated.
        /// </summary>
        static public bool VoidAllInvoicesOnReser(int pRow_ReservationID, string pReason, int pUserID)
        {
            SqlConnection mSQLConn = SdlDB.newConnection();
            bool res = false;

            try
            {
                // The Cancel_UserID IS NULL filter skips invoices that are already voided, so they
                // keep their original cancel date, reason and user.
                string sqlStr = "UPDATE SdInvoices SET Cancel_Date=@Cancel_Date,Cancel_Reason=@Cancel_Reason,Cancel_UserID=@Cancel_UserID WHERE Row_ReservationID=@Row_ReservationID and Cancel_UserID is null";

                mSQLConn.Open();
                SqlCommand dataCommand = new SqlCommand(sqlStr, mSQLConn);
                dataCommand.Parameters.Add("@Cancel_Date", SqlDbType.DateTime).Value = DateTime.Now;
                dataCommand.Parameters.Add("@Cancel_Reason", SqlDbType.VarChar).Value = SdlDB.setStringPar(pReason, true);
                dataCommand.Parameters.Add("@Cancel_UserID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pUserID);
                dataCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_ReservationID);
                res = dataCommand.ExecuteNonQuery() > 0;
                mSQLConn.Close();
            }
            catch (Exception ex)
            {
                mSQLConn.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception("Could not cancel Invoice", ex);
            }

            return res;
        }


        #endregion
    }
}
