/*
 * Records payment transactions in the BankingTransactions table and reads them back for download
 * and reconciliation. Save inserts a new transaction. It first redirects VenueID to
 * BankingDetails.LordaliaVenueID when BankingDetails.IsLordaliaMerchant says so, and takes
 * TransactionID from Sequence. LoadAllVenueIDs and LoadAll then find rows not yet downloaded, and
 * MarkDownloaded flags each one once handled. Search and Exist match on Amount as a negative
 * value, and LoadAll turns every positive stored amount negative, so callers see amounts with a
 * negative sign. Database failures are logged through DBCommands.WriteLog and rethrown wrapped in
 * a new Exception.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections.Generic;

namespace LanteLio
{
    public class BankingTransaction
    {
        public int TransactionID { get; set; }
        public int AccountID { get; set; }
        public int ReservationID { get; set; }
        public int ContactID { get; set; }
        public int VenueID { get; set; }
        public int Source_VenueID { get; set; }
        public decimal Amount { get; set; }
        public string CreditCardReference { get; set; }
        public string VenueName { get; set; }
        public DateTime DateCreated { get; set; }
        public string Comments { get; set; }
        public float LordaliaPerc { get; set; }
        public string CurrencyCode { get; set; }
        public decimal ExchangeRate { get; set; }
        public Boolean Downloaded { get; set; }
        public int BankingProductID { get; set; }

        public BankingTransaction()
        {
            Initialise();
        }
        /// <summary>
        /// Sets -1 for ids; Save checks TransactionID to decide whether the row is new. DateCreated
        /// starts as the current time, which Save overwrites anyway.
        /// </summary>
        public void Initialise()
        {
            TransactionID = -1;
            AccountID = -1;
            ReservationID = -1;
            ContactID = -1;
            VenueID = -1;
            Source_VenueID = -1;
            Amount = 0;
            CreditCardReference = "";
            DateCreated = DateTime.Now;
            Comments = "";
            LordaliaPerc = 0;
            CurrencyCode = "";
            ExchangeRate = 0;
            Downloaded = false;
            BankingProductID = -1;
        }


        /// <summary>
        /// Lists each distinct Source_VenueID that still has undownloaded transactions linked to at
        /// least one account, reservation or contact. This is the same filter LoadAll applies when
        /// pCheckDownloaded is true.
        /// </summary>
        public static List<int> LoadAllVenueIDs()
        {
            OleDbDataReader someReader;

            var vIDs = new List<int>();
            string SELECT = "SELECT DISTINCT(Source_VenueID) " +
                                  "FROM BankingTransactions WITH (NOLOCK) " +
                                  "WHERE Downloaded = " + DBCommands.SQLSetBoolean(false) + " and (AccountID > 0 or ReservationID > 0 or ContactID > 0)";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                conn.Open();
                OleDbCommand someCommand = new OleDbCommand(SELECT, conn);
                someReader = someCommand.ExecuteReader();

                while (someReader.Read())
                {
                    vIDs.Add(DBCommands.SQLGetId(someReader, 0));
                }
                someReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load Clients", ex);
            }

            return vIDs;
        }

        /// <summary>
        /// Loads a venue's transactions with the given Downloaded state, restricted to rows linked
        /// to an account, reservation or contact. The extra clause is empty, so the two
        /// DateTime.Now values are not referenced by the SQL.
        /// </summary>
        public static List<BankingTransaction> LoadAll(int pVenueID, bool pDownloaded)
        {
            return LoadAll(pVenueID, pDownloaded, "", DateTime.Now, DateTime.Now, true);
        }

        /// <summary>
        /// Matches a venue's transactions on the optional fields given, without filtering on
        /// Downloaded. A non-zero Amount is negated before comparison: Amount 25 adds " AND
        /// Amount=-25", so only rows stored as -25 match. pDate1 and pDate2 are bound only to ?
        /// markers that filter contains.
        /// </summary>
        public static List<BankingTransaction> Search(int pVenueID,decimal Amount,string CreditCardReference,string CurrencyCode,string filter,
            DateTime pDate1, DateTime pDate2)
        {
            var vWhere = "";
            if (Amount != 0)
            {
                vWhere += " AND Amount=" + (Amount * -1).ToString();
            }
            if (!string.IsNullOrEmpty(CreditCardReference))
            {
                vWhere += " AND CreditCardReference=" + DBCommands.SQLSetString(CreditCardReference, false);
            }
            if (!string.IsNullOrEmpty(CurrencyCode))
            {
                vWhere += " AND CurrencyCode=" + DBCommands.SQLSetString(CurrencyCode, false);
            }
            // Appended after the built clauses and, in LoadAll, after an existing WHERE condition.
            // It therefore has to continue that condition, for example by starting with AND.
            vWhere += filter;

            return LoadAll(pVenueID, false, vWhere, pDate1, pDate2, false);
        }
        /// <summary>
        /// Builds the query by string concatenation in this order: a venue filter, an optional
        /// Downloaded filter, the caller's extra clause, then ORDER BY client name and DateCreated.
        /// </summary>
        static List<BankingTransaction> LoadAll(int pVenueID, bool pDownloaded, string pWhere, DateTime pDate1, DateTime pDate2,bool pCheckDownloaded)
        {
            OleDbDataReader someReader;
            var vTransactions = new List<BankingTransaction>();

            string SELECT = " SELECT (SELECT C.Name FROM Clients C WHERE C.ClientID = BankingTransactions.Source_VenueID) AS Name,VenueID,Amount,CreditCardReference,DateCreated,Comments,LordaliaPerc,CurrencyCode,ExchangeRate,Downloaded,AccountID,ReservationID,ContactID,Source_VenueID,BankingProductID,TransactionID " +
                              "FROM BankingTransactions WITH (NOLOCK)";

            if (pVenueID > 0)
            {
                // The merchant venue id selects by VenueID, which Save sets for merchant
                // transactions. Any other positive id selects by Source_VenueID. Zero or negative
                // ids return every row that has a Source_VenueID.
                if (pVenueID == BankingDetails.LordaliaVenueID)
                {
                    SELECT += " WHERE VenueID = " + pVenueID.ToString();
                }
                else
                {
                    SELECT += " WHERE Source_VenueID = " + pVenueID.ToString();
                }
            }
            else
            {
                SELECT += " WHERE Source_VenueID IS NOT NULL";
            }

            if (pCheckDownloaded)
            {
                // When the Downloaded state is checked, only rows tied to an account, reservation
                // or contact (id above zero) are returned.
                SELECT += " AND Downloaded=" + DBCommands.SQLSetBoolean(pDownloaded) + " and (AccountID > 0 or ReservationID > 0 or ContactID > 0)";
            }
           
            SELECT += " " + pWhere;

            // Name is the Clients.Name whose ClientID equals Source_VenueID, so results are
            // grouped by that client.
            SELECT += " ORDER BY Name, DateCreated";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                conn.Open();
                OleDbCommand someCommand = new OleDbCommand(SELECT, conn);
                // These are positional parameters. The fixed SQL has no ? markers, so they only
                // take effect when pWhere supplies two.
                someCommand.Parameters.Add("Date1", OleDbType.Date).Value = pDate1;
                someCommand.Parameters.Add("Date2", OleDbType.Date).Value = pDate2;

                someReader = someCommand.ExecuteReader();

                while (someReader.Read())
                {
                    var vTran = new BankingTransaction();

                    vTran.VenueName       = (someReader.IsDBNull(0) ? "" : someReader.GetString(0));
                    vTran.VenueID         = DBCommands.SQLGetId(someReader, 1);
                    vTran.Amount          = someReader.GetDecimal(2);
                    // CreditCardReference, CurrencyCode, Amount, DateCreated, LordaliaPerc,
                    // ExchangeRate and Downloaded are read without null checks. A NULL in any of
                    // them raises an exception, which the catch wraps.
                    vTran.CreditCardReference    = someReader.GetString(3);
                    vTran.DateCreated     = someReader.GetDateTime(4);
                    vTran.Comments        = (someReader.IsDBNull(5) ? "" : someReader.GetString(5));
                    vTran.LordaliaPerc      = someReader.GetFloat(6);
                    vTran.CurrencyCode    = someReader.GetString(7);
                    vTran.ExchangeRate    = someReader.GetDecimal(8);
                    vTran.Downloaded      = someReader.GetBoolean(9);
                    vTran.AccountID       = DBCommands.SQLGetId(someReader, 10);
                    vTran.ReservationID   = DBCommands.SQLGetId(someReader, 11);
                    vTran.ContactID       = DBCommands.SQLGetId(someReader, 12);
                    vTran.Source_VenueID       = DBCommands.SQLGetId(someReader, 13);
                    vTran.BankingProductID = DBCommands.SQLGetId(someReader, 14);
                    vTran.TransactionID   = DBCommands.SQLGetId(someReader, 15);

                    // Normalises the sign: a stored 12.50 is returned as -12.50, while negative
                    // and zero amounts are kept as they are.
                    if (vTran.Amount > 0)
                    {
                        vTran.Amount = vTran.Amount * -1;
                    }

                    vTransactions.Add(vTran);
                }
                someReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load transactions", ex);
            }
            return vTransactions;
        }

        /// <summary>
        /// Returns true when at least one transaction has this reference, source venue and amount,
        /// plus the currency if one is given. A positive amount is negated first, so 40 and -40
        /// both look for Amount=-40.
        /// </summary>
        public static Boolean Exist(int pSource_VenueID,string pCreditCardReference,decimal pAmount,string pCurrencyCode="")
        {
            try
            {
                if (pAmount > 0)
                {
                    pAmount *= -1;
                }
                string vWhere = "WHERE CreditCardReference=" + DBCommands.SQLSetString(pCreditCardReference, false) +
                    " AND Source_VenueID=" + pSource_VenueID.ToString()
                    + " AND Amount=" + pAmount.ToString();

                if (!string.IsNullOrEmpty(pCurrencyCode))
                {
                    vWhere += " AND CurrencyCode=" + DBCommands.SQLSetString(pCurrencyCode, false);
                }

                // countRows takes the table name and the complete WHERE text, which is why vWhere
                // begins with WHERE.
                return (DBCommands.countRows("BankingTransactions", vWhere) > 0);
            }
            catch (Exception ex)
            {
                DBCommands.WriteLog(ex, pSource_VenueID);
                throw new Exception("Could not check transactions", ex);
            }
        }

        /// <summary>
        /// Flags one transaction as downloaded. Ids at or below zero return false without touching
        /// the database; otherwise it returns true when at least one row was updated.
        /// </summary>
        public static Boolean MarkDownloaded(int pTranID)
        {
            if (pTranID <= 0)
            {
                return false;
            }

            var vResult = false;

            var conn = DBCommands.newConnection();
            try
            {
                conn.Open();
                OleDbCommand someCommand = new OleDbCommand("UPDATE BankingTransactions SET Downloaded=? WHERE TransactionID=" + pTranID.ToString(), conn);

                someCommand.Parameters.Add("@Downloaded", OleDbType.Boolean).Value = true;

                vResult = (someCommand.ExecuteNonQuery() > 0);

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not update Transaction", ex);
            }
            return vResult;
        }

        /// <summary>
        /// Inserts only new transactions: any TransactionID above zero returns false, so Save never
        /// updates an existing row. Returns true when exactly one row was inserted.
        /// </summary>
        public Boolean Save(bool pIsMoto)
        {
            if (TransactionID > 0)
            {
                return false;
            }

            var vResult = false;

            //insert
            const string INSERT = "INSERT INTO BankingTransactions (TransactionID,VenueID,Source_VenueID,DateCreated,Amount,CreditCardReference,Comments,LordaliaPerc,CurrencyCode,ExchangeRate,Downloaded,AccountID,ReservationID,ContactID,BankingProductID ) " +
                                   "VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)";

            var conn = DBCommands.newConnection();
            try
            {
                // Must run before GetBankingType below, because the product type is derived from
                // the possibly replaced VenueID.
                if (BankingDetails.IsLordaliaMerchant(Source_VenueID,pIsMoto))
                {
                    VenueID = BankingDetails.LordaliaVenueID;
                }

                // The id is taken before the insert and stays on the object. If the insert throws,
                // a later Save call returns false at the TransactionID check.
                TransactionID = Sequence.getNextValue("BankingTransactions");
                // DateCreated is always the save time, whatever the caller set.
                DateCreated = DateTime.Now;

                // A BankingProductID already above zero is kept; otherwise it is derived from the
                // venue and pIsMoto.
                if (BankingProductID <= 0)
                {
                    BankingProductID = (int)BankingDetails.GetBankingType(VenueID, pIsMoto);
                }

                conn.Open();

                // OLE DB binds the ? markers by position, so the Add order must match the column
                // order of INSERT.
                OleDbCommand someCommand = new OleDbCommand(INSERT, conn);
                someCommand.Parameters.Add("@TransactionID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(TransactionID);
                someCommand.Parameters.Add("@VenueID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(VenueID);
                someCommand.Parameters.Add("@Source_VenueID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(Source_VenueID);
                someCommand.Parameters.Add("@DateCreated", OleDbType.Date).Value = DateCreated;
                // Amount is written with the caller's sign; LoadAll reports positive stored
                // amounts as negative.
                someCommand.Parameters.Add("@Amount", OleDbType.Currency).Value = Amount;
                someCommand.Parameters.Add("@CreditCardReference", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(CreditCardReference,false);
                someCommand.Parameters.Add("@Comments", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(Comments,false);
                someCommand.Parameters.Add("@LordaliaPerc", OleDbType.Double).Value = LordaliaPerc;
                someCommand.Parameters.Add("@CurrencyCode", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(CurrencyCode,false);
                someCommand.Parameters.Add("@ExchangeRate", OleDbType.Currency).Value = ExchangeRate;
                someCommand.Parameters.Add("@Downloaded", OleDbType.Boolean).Value = Downloaded;
                someCommand.Parameters.Add("@AccountID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(AccountID);
                someCommand.Parameters.Add("@ReservationID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(ReservationID);
                someCommand.Parameters.Add("@ContactID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(ContactID);
                someCommand.Parameters.Add("@BankingProductID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(BankingProductID);
                
                vResult = (someCommand.ExecuteNonQuery() == 1);

                conn.Close();

                if (vResult)
                {
                    // Success is logged against VenueID, which may be the merchant venue set
                    // above. Errors below are logged against Source_VenueID.
                    DBCommands.WriteLog("Payment Successful.\nReference: " + CreditCardReference + "\nAmount: " + Amount.ToString("0.00"),VenueID,false);
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex, Source_VenueID);
                throw new Exception("Error saving Transaction", ex);
            }
            return vResult;
        }
    }
}
