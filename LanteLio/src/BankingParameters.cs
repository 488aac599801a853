/*
 * Persists and retrieves rows of the BankingParameters table, each keyed by a GUID generated on
 * insert. A caller fills the properties and calls Save, which always inserts a new row with a
 * fresh BankingGuid. SessionID is not part of that insert; the static UpdateSessionID writes it
 * afterwards, and GetVenueID then uses it to map a session back to its VenueID. Load and
 * LoadByReference reset the instance with Initialise before reading, so a miss leaves every
 * property at its default. Each database failure is logged through DBCommands.WriteLog and
 * rethrown wrapped in a new Exception.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace LanteLio
{
    public class BankingParameters
    {
        public Guid BankingGuid { get; set; }
        public int VenueID { get; set; }
        public int Source_VenueID { get; set; }
        public string IDs { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public string ResponseURL { get; set; }
        public string Email { get; set; }
        public decimal Amount { get; set; }
        public Boolean Book { get; set; }
        public Boolean Download { get; set; }
        public Boolean IsRefund { get; set; }
        public string SessionID { get; set; }

        /// <summary>
        /// Starts every instance in the same blank state that Load and LoadByReference restore
        /// before they read.
        /// </summary>
        public BankingParameters()
        {
            Initialise();
        }

        /// <summary>
        /// Sets the not-set defaults: Guid.Empty for the key, -1 for venue ids, empty strings, zero
        /// amount and false flags. Load's return value relies on BankingGuid staying Guid.Empty
        /// when no row is read.
        /// </summary>
        public void Initialise()
        {
            BankingGuid = Guid.Empty;
            VenueID = -1;
            Source_VenueID = -1;
            IDs = "";
            Reference = "";
            Description = "";
            ResponseURL = "";
            Email = "";
            Amount = 0;
            Book = false;
            Download = false;
            IsRefund = false;
            SessionID = "";
        }

        /// <summary>
        /// Returns true only when a row with this GUID was found. An empty GUID returns false
        /// without opening a connection.
        /// </summary>
        public Boolean Load(Guid pBankingGuid)
        {
            if (pBankingGuid == Guid.Empty)
            {
                return false;
            }


            const string SELECT = "SELECT BankingGuid,VenueID,Source_VenueID,IDs,Reference,Description,ResponseURL,Email,Amount,Book,Download,IsRefund,SessionID " +
                                  "FROM BankingParameters WITH (NOLOCK) WHERE BankingGuid = ?";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                // Resetting first means a missing row cannot leave values from an earlier load.
                // BankingGuid then stays Guid.Empty and the method returns false.
                Initialise();

                conn.Open();
                OleDbCommand someCommand = new OleDbCommand(SELECT, conn);
                someCommand.Parameters.Add("@BankingGuid", OleDbType.Guid).Value = pBankingGuid;
                var someReader = someCommand.ExecuteReader();
                // Only the first matching row is used.
                if (someReader.Read())
                {
                    BankingGuid = (someReader.IsDBNull(0) ? Guid.Empty : someReader.GetGuid(0));
                    VenueID = DBCommands.SQLGetId(someReader, 1);
                    Source_VenueID = DBCommands.SQLGetId(someReader, 2);
                    IDs = (someReader.IsDBNull(3) ? "" : someReader.GetString(3));
                    Reference = (someReader.IsDBNull(4) ? "" : someReader.GetString(4));
                    Description = (someReader.IsDBNull(5) ? "" : someReader.GetString(5));
                    ResponseURL = (someReader.IsDBNull(6) ? "" : someReader.GetString(6));
                    Email = (someReader.IsDBNull(7) ? "" : someReader.GetString(7));
                    // Amount and the three flags are read without a null check. A NULL in those
                    // columns raises an exception, which the catch logs and wraps.
                    Amount = (someReader.GetDecimal(8));
                    Book = (someReader.GetBoolean(9));
                    Download = (someReader.GetBoolean(10));
                    IsRefund = (someReader.GetBoolean(11));
                    SessionID = (someReader.IsDBNull(12) ? "" : someReader.GetString(12));
                }
                someReader.Close();

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load banking parameters", ex);
            }
            // BankingGuid comes from the row's own column. A found row whose BankingGuid column is
            // NULL therefore also yields false.
            return BankingGuid != Guid.Empty;
        }
        /// <summary>
        /// Resolves Reference to a BankingGuid with a separate query, then reads the full row
        /// through Load on a new connection. Returns false for a null or empty reference, or when
        /// no row matches.
        /// </summary>
        public Boolean LoadByReference(string pReference)
        {
            var vBankingGuid = Guid.Empty;
            if (string.IsNullOrEmpty(pReference))
            {
                return false;
            }

            const string SELECT = "SELECT BankingGuid " +
                                  "FROM BankingParameters WITH (NOLOCK) WHERE Reference = ?";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                // Clears the instance up front, so a reference that matches nothing leaves all
                // properties at their defaults.
                Initialise();

                conn.Open();
                OleDbCommand someCommand = new OleDbCommand(SELECT, conn);
                someCommand.Parameters.Add("@Reference", OleDbType.VarChar).Value = pReference;
                var someReader = someCommand.ExecuteReader();
                if (someReader.Read())
                {
                    vBankingGuid = (someReader.IsDBNull(0) ? Guid.Empty : someReader.GetGuid(0));
                }
                someReader.Close();
                // The connection is closed before Load is called, because Load opens its own.
                conn.Close();

                if (vBankingGuid == Guid.Empty)
                {
                       return false;
                }

                // Load's result is not checked here, so true is returned once a non-empty GUID was
                // found.
                Load(vBankingGuid);
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load banking parameters", ex);
            }
            return true;
        }
        /// <summary>
        /// Always inserts, and BankingGuid is replaced with a new GUID on every call, so calling
        /// Save twice writes two rows. Returns true when exactly one row was inserted. The new key
        /// is left in BankingGuid for UpdateSessionID or Load.
        /// </summary>
        public Boolean Save()
        {
            var vResult = false;

            //insert
            string INSERT = "INSERT INTO BankingParameters (BankingGuid,VenueID,Source_VenueID,IDs,Reference,Description,ResponseURL,Email,Amount,Book,Download,IsRefund ) " +
                            "VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                // Assigned before the insert, so BankingGuid holds the new value even if the
                // insert then throws.
                BankingGuid = Guid.NewGuid(); 


                conn.Open();

                // OLE DB binds the ? markers by position, so the Add order must match the column
                // list in INSERT. SessionID is left out here and set later by UpdateSessionID.
                OleDbCommand someCommand = new OleDbCommand(INSERT, conn);
                someCommand.Parameters.Add("@BankingGuid", OleDbType.Guid).Value = BankingGuid;
                someCommand.Parameters.Add("@VenueID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(VenueID);
                someCommand.Parameters.Add("@Source_VenueID", OleDbType.Integer).Value = DBCommands.SQLSetIdParm(Source_VenueID);
                someCommand.Parameters.Add("@IDs", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(IDs,true);
                someCommand.Parameters.Add("@Reference", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(Reference,true);
                someCommand.Parameters.Add("@Description", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(Description, true);
                someCommand.Parameters.Add("@ResponseURL", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(ResponseURL, true);
                someCommand.Parameters.Add("@Email", OleDbType.VarChar).Value = DBCommands.SQLSetStringParm(Email, true);
                someCommand.Parameters.Add("@Amount", OleDbType.Currency).Value = Amount;
                someCommand.Parameters.Add("@Book", OleDbType.Boolean).Value = Book;
                someCommand.Parameters.Add("@Download", OleDbType.Boolean).Value = Download;
                someCommand.Parameters.Add("@IsRefund", OleDbType.Boolean).Value = IsRefund;

                vResult = (someCommand.ExecuteNonQuery() == 1);

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                // Errors here are logged with Source_VenueID, unlike the loaders, which log
                // without a venue.
                DBCommands.WriteLog(ex, Source_VenueID);
                throw new Exception("Error saving banking parameters", ex);
            }

            return vResult;
        }
        /// <summary>
        /// Writes the session id onto an existing row. Returns true when at least one row was
        /// updated, and false for an empty GUID or no match.
        /// </summary>
        public static Boolean UpdateSessionID(Guid pBankingGuid, string pSessionID)
        {
            if (pBankingGuid == Guid.Empty)
            {
                return false;
            }

            var vResult = false;

            var conn = DBCommands.newConnection();
            try
            {
                conn.Open();
                OleDbCommand someCommand = new OleDbCommand("UPDATE BankingParameters SET SessionID=? WHERE BankingGuid=?", conn);

                // Added as SessionID then BankingGuid to match the order of the two ? markers in
                // the statement.
                someCommand.Parameters.Add("@SessionID", OleDbType.VarChar).Value = pSessionID;
                someCommand.Parameters.Add("@BankingGuid", OleDbType.Guid).Value = pBankingGuid;

                vResult = (someCommand.ExecuteNonQuery() > 0);

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not update SessionID", ex);
            }
            return vResult;
        }

        /// <summary>
        /// Returns the VenueID of the first row whose SessionID matches, as read through
        /// DBCommands.SQLGetId. Returns -1 when the session id is null or empty, or when no row
        /// matches.
        /// </summary>
        public static int GetVenueID(string pSessionID)
        {
            var vResult = -1;

            if (string.IsNullOrEmpty(pSessionID))
            {
                return vResult;
            }

            const string SELECT = "SELECT VenueID " +
                                  "FROM BankingParameters WITH (NOLOCK) WHERE SessionID = ?";

            OleDbConnection conn = DBCommands.newConnection();
            try
            {
                conn.Open();
                OleDbCommand someCommand = new OleDbCommand(SELECT, conn);
                someCommand.Parameters.Add("@SessionID", OleDbType.VarChar).Value = pSessionID;
                var someReader = someCommand.ExecuteReader();
                if (someReader.Read())
                {
                    vResult = DBCommands.SQLGetId(someReader, 0);
                }
                someReader.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();
                DBCommands.WriteLog(ex);
                throw new Exception("Could not load banking parameter", ex);
            }
            return vResult;
        }

    }
}
