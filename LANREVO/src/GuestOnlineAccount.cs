/*
 * Keeps a per-venue request queue in a Downloads table and carries guest details back through the
 * Response and ResponseTransactions tables, with a helper that sends an SMS. The public Save
 * methods each fill a DownloadStruct with one RequestType and pass it to saveRequest, which
 * inserts the row and returns its new RequestID. DownloadRequests lists a venue's queued rows and
 * RemoveRequest deletes one by ID. SaveResponse writes a Response row keyed by RequestID and then
 * writes its transactions. GetResponse waits on the server for that row, reads it together with
 * its transactions and deletes both, so each response can be read only once. The database methods
 * each open their own connection and close it in finally.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;

using System;

namespace LANREVO
{
    [Serializable]
    public class GuestOnlineAccount
    {
        /// <summary>
        /// Stored in Downloads.RequestTypeID as its int value, which follows declaration order:
        /// RequestUpload 0, SavePayment 1, SaveRemarks 2, MakeBackup 3, ChargeProduct 4. Reordering
        /// or inserting members changes what rows already in the table mean.
        /// </summary>
        public enum RequestType : int
        {
            RequestUpload,
            SavePayment,
            SaveRemarks,
            MakeBackup,
            ChargeProduct
        }
        /// <summary>
        /// The private constructor stops instances from being created, so the class is used only
        /// through its static methods and nested types.
        /// </summary>
        private GuestOnlineAccount() { }

        /// <summary>
        /// Sends a message the caller has built (recipients included) through the SMS web service. True only when
        /// the service reports the first recipient OK; a failure is logged for the venue, user and number and gives false.
        /// </summary>
        public static bool SendSMS(LanteLio.SdlSMSService.SMSMessage pMessage, int pUserID, string pVenueName, string pNumber)
        {
            try
            {
                // Only the first entry of ResultList is checked. An empty list makes the index
                // throw, which lands in the catch below and gives false like any other send
                // failure.
                return SdlSMS.sendSMSMessage(pMessage).ResultList[0].OK;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog("SMS could not be sent! | " + pVenueName + " | user " + pUserID + " | " + pNumber + " | " + ex.Message, -1, SdlDB.LogType.System, false);
                return false;
            }
        }

        /// <summary>
        /// One in-house guest offered an online-account notification: who, where, how to reach them, and which
        /// channels the operator ticked.
        /// </summary>
        [Serializable]
        public struct GuestsStruct
        {
            public int ContactID;
            public int ResID;
            public string Room;
            public string Name;
            public string Email;
            public string Cell;
            public bool SendEmail;
            public bool SendSMS;
            public bool LinkIsActive;
        }

        #region Downloads table

        /// <summary>
        /// One Downloads row. RequestTypeID decides which fields matter: uploads use only venue,
        /// reservation and contact; payments add the Payment fields; remarks add Remarks,
        /// IsServiceMessage and SetTentative; product charges add the Product fields; backups set
        /// only VenueID. Fields a request type does not use keep their defaults and are still
        /// written to the row.
        /// </summary>
        [Serializable]
        public struct DownloadStruct
        {
            /// <summary>
            /// ID of the generated download. Assigned upon inserting into the local database
            /// </summary>
            public int RequestID;
            /// <summary>
            /// ID of the venue performing the GOA processing
            /// </summary>
            public int VenueID;
            /// <summary>
            /// Type of GOA request.
            /// </summary>
            public int RequestTypeID;
            /// <summary>
            /// Reservation ID
            /// </summary>
            public int ReservationID;
            /// <summary>
            /// SaveProduct always stores -1 here, whatever contact the caller passed.
            /// </summary>
            public int ContactID;
            /// <summary>
            /// Holds operator remarks, or service messages input by the guest
            /// </summary>
            public string Remarks;
            /// <summary>
            /// Indicates if the important remark tick-box has been ticked
            /// </summary>
            public bool IsServiceMessage;
            /// <summary>
            /// Indicates if the guest has checked out of the hotel
            /// </summary>
            public bool SetTentative;
            /// <summary>
            /// The guest satisfaction rating. A number between 1-3
            /// </summary>
            public int GuestSatisfaction;
            /// <summary>
            /// The payment type for the saved payment
            /// </summary>
            public int PaymentTypeID;
            /// <summary>
            /// The payment amount for the saved payment
            /// </summary>
            public decimal PaymentAmount;
            /// <summary>
            /// The payment date of the saved payment. This may be different to the created date of the payment, i.e a deferred EFT
            /// </summary>
            public DateTime PaymentDateEffective;
            /// <summary>
            /// Product whose transactions need to be charged
            /// </summary>
            public int ProductID;
            /// <summary>
            /// Quantity of items to charge if the upload is a product charge request
            /// </summary>
            public int ProductQty;
            /// <summary>
            /// Indicates if the product is to be charged daily, or once
            /// </summary>
            public bool ProductChargeDaily;
            /// <summary>
            /// Overridden unit price for the product in a chage request
            /// </summary>
            public decimal ProductUnitPrice;
        }
        /// <summary>
        /// The Save methods copy lo into VenueID, resid into ReservationID and contid into
        /// ContactID.
        /// </summary>
        [Serializable]
        public struct ParametersStruct
        {
            public int lo;
            public int resid;
            public int contid;
        }
        #endregion
        /// <summary>
        /// Returns a list of Upload Requests
        /// </summary>
        /// <param name="pVenueID">VenueID requests are for</param>
        public static List<DownloadStruct> DownloadRequests( int pVenueID )
        {
            // The column order must match the ordinals 0 to 15 read below. The ProductPrice column
            // is read into ProductUnitPrice. The query has no ORDER BY, so the order of the rows
            // in the list is not set by this query. NOLOCK lets the read go ahead without waiting
            // for locks on the table.
            string sqlSelect = "SELECT RequestID, VenueID, RequestTypeID, ReservationID, ContactID, " +
                "Remarks, GuestSatisfaction, " +
                "PaymentTypeID, PaymentAmount, PaymentDateEffective, " +
                "ProductID, ProductQty, ProductPrice, ProductChargeDaily, " +
                "SetTentative, IsServiceMessage " +
                "FROM Downloads (NOLOCK) WHERE VenueID=" + pVenueID.ToString();

            SqlDataReader rdr;
            SqlConnection conn = SdlDB.newConnection();
            List<DownloadStruct> sqlList = new List<DownloadStruct>();

            try
            {
                SqlCommand cmd = new SqlCommand( sqlSelect, conn );
                conn.Open();
                rdr = cmd.ExecuteReader();
                // When the venue has no queued rows, the method returns an empty list, not null.
                if ( rdr.HasRows )
                {
                    while ( rdr.Read() )
                    {
                        // A NULL in any of the three bit columns (13 to 15) reads as false.
                        sqlList.Add( new DownloadStruct
                            {
                                RequestID = SdlDB.SQLGetId( rdr, 0 ),
                                VenueID = SdlDB.SQLGetId( rdr, 1 ),
                                RequestTypeID = SdlDB.SQLGetId( rdr, 2 ),

                                ReservationID = SdlDB.SQLGetId( rdr, 3 ),
                                ContactID = SdlDB.SQLGetId( rdr, 4 ),

                                Remarks = SdlDB.SQLGetString( rdr, 5 ),
                                GuestSatisfaction = SdlDB.SQLGetId( rdr, 6 ),

                                PaymentTypeID = SdlDB.SQLGetId( rdr, 7 ),
                                PaymentAmount = SdlDB.SQLGetDecimal( rdr, 8 ),
                                PaymentDateEffective = SdlDB.SQLGetDateTime( rdr[ 9 ] ),

                                ProductID = SdlDB.SQLGetId( rdr, 10 ),
                                ProductQty = SdlDB.SQLGetId( rdr, 11 ),
                                ProductUnitPrice = SdlDB.SQLGetDecimal( rdr, 12 ),
                                ProductChargeDaily = !rdr.IsDBNull( 13 ) && rdr.GetBoolean( 13 ),

                                SetTentative = !rdr.IsDBNull( 14 ) && rdr.GetBoolean( 14 ),
                                IsServiceMessage = !rdr.IsDBNull( 15 ) && rdr.GetBoolean( 15 )
                            } );
                    }
                }
            }
            catch ( Exception ex )
            {
                // The rethrown Exception carries the original message and the original's
                // InnerException, not the original exception itself, so callers cannot catch by
                // the original exception type.
                conn.Close();
                throw new Exception( ex.Message, ex.InnerException );
            }
            finally
            {
                // This closes the connection on the success path. The catch has already closed it
                // on the failure path.
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close();
            }

            return sqlList;
        }
        /// <summary>
        /// Saves a request
        /// </summary>
        /// <param name="pData">A structure holding the request</param>
        /// <returns>Returns RequestID</returns>
        private static int saveRequest( DownloadStruct pData )
        {
            string sqlStr = string.Empty;
            int insertedID = -1;
            SqlCommand cmd;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // OUTPUT inserted.RequestID returns the new row's ID as a one-row result for
                // ExecuteScalar. The integer and bit values are written into the text. Remarks,
                // both money amounts and the payment date go in as parameters. A
                // PaymentDateEffective at or below SqlDateTime.MinValue becomes a NULL literal.
                // For example, SaveRemarks leaves the date at default(DateTime), which is earlier
                // than 1753-01-01, so the column gets NULL.
                cmd = new SqlCommand( "INSERT INTO Downloads (VenueID, RequestTypeID, ReservationID, ContactID," +
                                    "Remarks, GuestSatisfaction, " +
                                    "PaymentTypeID, PaymentAmount, PaymentDateEffective, " +
                                    "ProductID, ProductQty, ProductPrice, ProductChargeDaily, " +
                                    "SetTentative, IsServiceMessage) " +
                                    "OUTPUT inserted.RequestID " +
                                    "VALUES ( " + pData.VenueID.ToString( ) + "," + pData.RequestTypeID.ToString( ) + ", " +
                                    pData.ReservationID.ToString( ) + "," + pData.ContactID.ToString( ) + "," +
                                    "@Remarks," + pData.GuestSatisfaction.ToString( ) + "," +
                                    pData.PaymentTypeID.ToString( ) + ",@PaymentAmount," + ( pData.PaymentDateEffective <= SqlDateTime.MinValue.Value ? "CAST(NULL AS DATETIME)" : "@PaymentDateEffective" ) + "," +
                                    pData.ProductID.ToString( )+ "," + pData.ProductQty.ToString( ) + ",@ProductPrice," +
                                    SdlDB.SQLBoolean( pData.ProductChargeDaily ) + "," +
                                    SdlDB.SQLBoolean( pData.SetTentative ) + "," + SdlDB.SQLBoolean( pData.IsServiceMessage ) + ")" , conn );

                // A null or empty Remarks value is stored as NULL.
                cmd.Parameters.Add( "@Remarks", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pData.Remarks, true );
                // This test must stay the exact opposite of the one that chose the placeholder
                // above. Otherwise the text names @PaymentDateEffective without the parameter, or
                // adds a parameter the text does not use.
                if ( pData.PaymentDateEffective > SqlDateTime.MinValue.Value )
                    cmd.Parameters.Add( "@PaymentDateEffective", System.Data.SqlDbType.DateTime ).Value = pData.PaymentDateEffective;
                // Both money parameters are always sent and hold 0 for request types that do not
                // use them.
                cmd.Parameters.Add( "@PaymentAmount", System.Data.SqlDbType.Money ).Value = pData.PaymentAmount;
                cmd.Parameters.Add( "@ProductPrice", System.Data.SqlDbType.Money ).Value = pData.ProductUnitPrice;

                conn.Open();
                // The cast unboxes the value, so the OUTPUT value must come back as an int.
                insertedID = ( int ) cmd.ExecuteScalar();
                conn.Close();
            }
            catch ( Exception ex )
            {
                conn.Close();
                throw new Exception( ex.Message, ex.InnerException );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close();
            }
            return insertedID;
        }
        /// <summary>
        /// Removes a request from the database
        /// </summary>
        /// <param name="pRequestID">ID of request to remove. This ID was returned from upon saving the request</param>
        public static bool RemoveRequest( int pRequestID )
        {
            // IDs from saveRequest are positive, so a zero or negative ID is rejected without a
            // database call.
            if ( pRequestID <= 0 )
                return false;

            // executeSQLStr gives false when no row was deleted, for example when the ID was
            // already removed, and that case is logged here. A database error throws out of this
            // method instead.
            if ( !executeSQLStr( "DELETE FROM Downloads WHERE RequestID=" + pRequestID.ToString() ) )
            {
                SdlDB.WriteLog( "Could not Remove RequestID:" + pRequestID.ToString(), null, SdlDB.LogType.GuestAPI, "" );
                return false;
            }

            return true;
        }
        /// <summary>
        /// Saves an upload request
        /// </summary>
        /// <param name="pParameters">Parameters of request</param>
        /// <param name="requestID">Request ID of the saved request</param>
        /// <returns>True/False to indicate success</returns>
        public static bool SaveUploadRequest( ParametersStruct pParameters, out int requestID )
        {
            // Only the three identifying fields are set. Everything else is stored as 0, NULL or
            // false.
            DownloadStruct req = new DownloadStruct
            {
                RequestTypeID = ( int ) RequestType.RequestUpload,
                VenueID = pParameters.lo,
                ReservationID = pParameters.resid,
                ContactID = pParameters.contid
            };

            requestID = saveRequest( req );

            // requestID is assigned even when the method returns false.
            return requestID > 0;
        }
        /// <summary>
        /// Saves a GOA response in the database
        /// </summary>
        /// <param name="pGuestInfo">GOA response object</param>
        /// <returns>True/False to indicate saved state</returns>
        public static bool SaveResponse( ResponseStruct pGuestInfo )
        {
            bool saved = false;
            SqlConnection conn = SdlDB.newConnection();
            try
            {
                // CheckedOut is written into the text as a literal. Every other value goes in as a
                // parameter. RequestID is stored so GetResponse can find the row by it.
                SqlCommand cmd = new SqlCommand(
                   "INSERT INTO Response (RequestID, VenueID, ReservationID, ContactID, DateArrival, DateDeparture, RoomCode, RoomDescription, Adults, Children, GuestTitle, GuestName, GuestEmail, GuestBalance, CheckedOut, CurrencySymbol" +
                   ", IDNumber, PassportNumber, HomeTelNumber, CellNumber, Nationality, VehicleRegNumber, PostalAddress, PostalCode, BirthDate, ETA" +
                   ") VALUES " +
                    "( @RequestID,@VenueID,@ReservationID,@ContactID,@DateArrival,@DateDeparture," +
                    "@RoomCode,@RoomDescription," +
                    "@Adults,@Children," +
                    "@GuestTitle,@GuestName,@GuestEmail," +
                    "@Balance," + SdlDB.SQLBoolean( pGuestInfo.CheckedOut ) + ",@CurrencySymbol" +
                    ",@IDNumber,@PassportNumber,@HomeTelNumber,@CellNumber,@Nationality,@VehicleRegNumber,@PostalAddress,@PostalCode," +
                    "@GuestBirthDate,@GuestResETA)",
                   conn );
                cmd.Parameters.Add( "@RequestID", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.RequestID );
                cmd.Parameters.Add( "@VenueID", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.VenueID );

                cmd.Parameters.Add( "@ReservationID", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.ReservationID );
                cmd.Parameters.Add( "@ContactID", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.ContactID );
                cmd.Parameters.Add( "@Adults", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.Adults );
                cmd.Parameters.Add( "@Children", System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( pGuestInfo.Children );
                // These three dates are passed as they are. Unlike saveRequest, there is no NULL
                // fallback, so they must fall within the SQL datetime range.
                cmd.Parameters.Add( "@DateArrival", System.Data.SqlDbType.DateTime ).Value = pGuestInfo.DateArrival;
                cmd.Parameters.Add( "@DateDeparture", System.Data.SqlDbType.DateTime ).Value = pGuestInfo.DateDeparture;
                cmd.Parameters.Add( "@Balance", System.Data.SqlDbType.Money ).Value = pGuestInfo.GuestBlance;
                cmd.Parameters.Add( "@GuestBirthDate", System.Data.SqlDbType.DateTime ).Value = pGuestInfo.BirthDate;
                // A null ETA becomes NULL. An empty string is sent as an empty string, unlike the
                // string fields that go through toSQLStringParm with pAllowNull set to true.
                cmd.Parameters.Add( "@GuestResETA", System.Data.SqlDbType.NChar, 5 ).Value = ( object ) pGuestInfo.ETA ?? DBNull.Value;
                // RoomCode, RoomDescription and GuestName pass false, so null or empty values are
                // stored as empty strings. The other text fields pass true and are stored as NULL.
                cmd.Parameters.Add( "@RoomCode", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.RoomCode, false );
                cmd.Parameters.Add( "@RoomDescription", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.RoomDescription, false );
                cmd.Parameters.Add( "@GuestTitle", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.Title, true );
                cmd.Parameters.Add( "@GuestName", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.GuestName, false );
                cmd.Parameters.Add( "@GuestEmail", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.GuestEmail, true );
                cmd.Parameters.Add( "@CurrencySymbol", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.CurrencySymbol, true );
                cmd.Parameters.Add( "@IDNumber", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.IDNumber, true );
                cmd.Parameters.Add( "@PassportNumber", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.PassportNumber, true );
                cmd.Parameters.Add( "@HomeTelNumber", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.HomeTelNumber, true );
                cmd.Parameters.Add( "@CellNumber", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.CellNumber, true );
                cmd.Parameters.Add( "@Nationality", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.Nationality, true );
                cmd.Parameters.Add( "@VehicleRegNumber", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.VehicleRegNumber, true );
                cmd.Parameters.Add( "@PostalAddress", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.PostalAddress, true );
                cmd.Parameters.Add( "@PostalCode", System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( pGuestInfo.PostalCode, true );
                conn.Open();
                // The Response row is already committed when the transactions are written on a new
                // connection. If that second insert throws, the exception reaches the caller and
                // the Response row stays. The return value reflects only the Response insert.
                saved = ( cmd.ExecuteNonQuery() > 0 );
                conn.Close();
                if ( saved )
                    saveResponseTransactions( pGuestInfo, pGuestInfo.RequestID );
            }
            catch ( Exception ex )
            {
                conn.Close();
                throw new Exception( ex.Message, ex.InnerException );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close();
            }
            return saved;
        }
        /// <summary>
        /// Builds one statement of the form INSERT ... SELECT row UNION ALL SELECT row. The
        /// ResponseID column receives the request ID, which is the key getGuestTransactions later
        /// searches by. GuestTransactions must not be null, because Count is read first.
        /// </summary>
        private static bool saveResponseTransactions( ResponseStruct pGuestInfo, int pRequestID )
        {
            // An empty list counts as success and touches no database.
            if ( pGuestInfo.GuestTransactions.Count <= 0 )
                return true;

            SqlCommand cmd;
            SqlConnection conn = SdlDB.newConnection();

            string sqlSelect = "";
            bool saved = false;
            // Suffix that gives each row its own parameter names (@Name0, @Name1 and so on). The
            // second loop must produce the same names.
            int ix = 0;
            try
            {
                sqlSelect = "INSERT INTO ResponseTransactions (" +
                                    " ResponseID," +
                                    "DateEffective," +
                                    "DateCapture," +
                                    "BankDate," +
                                    "Name," +
                                    "Description," +
                                    "Invoice," +
                                    "Quantity," +
                                    "ReservationID," +
                                    "TransactionID," +
                                    "AccountID," +
                                    "ContactID," +
                                    "ProductID," +
                                    "LevyID," +
                                    "PaymentTypeID," +
                                    "ExpenseTypeID," +
                                    "Amount," +
                                    "UnitPrice," +
                                    "VenueID)";

                foreach ( var item in pGuestInfo.GuestTransactions )
                {
                    // Dates are written as quoted literals through toSQLDateTime, IDs through
                    // SQLSetIdStr, and Quantity and VenueID as plain numbers. The three strings
                    // and two money values are bound as parameters. Every row, including the last,
                    // is followed by " UNION ALL ".
                    sqlSelect += " SELECT " + pRequestID.ToString( ) + "," +
                        toSQLDateTime( item.DateEffective ) + "," + toSQLDateTime( item.DateCapture ) + "," + toSQLDateTime( item.BankDate ) + "," +
                        "@Name" + ix.ToString() + ",@Description" + ix.ToString() + ",@Invoice" + ix.ToString() + "," +
                        item.Quantity + "," + SdlDB.SQLSetIdStr( item.ReservationID ) + "," + SdlDB.SQLSetIdStr( item.TransactionID ) + "," +
                        SdlDB.SQLSetIdStr( item.AccountID ) + "," + SdlDB.SQLSetIdStr( item.ContactID ) + "," + SdlDB.SQLSetIdStr( item.ProductID ) + "," +
                        SdlDB.SQLSetIdStr( item.LevyID ) + "," + SdlDB.SQLSetIdStr( item.PaymentTypeID ) + "," + SdlDB.SQLSetIdStr( item.ExpenseTypeID ) + ",@Amount" + ix.ToString() + ",@UnitPrice" + ix.ToString() + "," +
                        item.VenueID + " UNION ALL ";

                    ix++;
                }
                // The separator " UNION ALL " is 11 characters, so removing 10 leaves a single
                // trailing space after the last row's VenueID. SQL ignores that space.
                sqlSelect = sqlSelect.Substring(0, sqlSelect.Length - 10);

                conn.Open( );
                cmd = new SqlCommand( sqlSelect, conn );
                // The counter restarts so that, walking the same list in the same order, each
                // parameter matches the placeholder created for that row.
                ix = 0;
                foreach ( var item in pGuestInfo.GuestTransactions )
                {
                    // Name and Description store empty strings for null or empty values. Invoice
                    // stores NULL.
                    cmd.Parameters.Add( "@Amount" + ix.ToString(), System.Data.SqlDbType.Money ).Value = item.Amount;
                    cmd.Parameters.Add( "@UnitPrice" + ix.ToString(), System.Data.SqlDbType.Money ).Value = item.UnitPrice;
                    cmd.Parameters.Add( "@Name" + ix.ToString(), System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( item.Name, false );
                    cmd.Parameters.Add( "@Description" + ix.ToString(), System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( item.Description, false );
                    cmd.Parameters.Add( "@Invoice" + ix.ToString(), System.Data.SqlDbType.NVarChar ).Value = toSQLStringParm( item.Invoice, true );
                    ix++;
                }

                // The affected count equals the number of transactions inserted, so saved is true
                // whenever at least one row went in.
                saved = ( cmd.ExecuteNonQuery() > 0 );
                conn.Close( );
            }
            catch ( Exception ex )
            {
                conn.Close( );
                throw new Exception( "Could Save GOA Response Transactions ! " + ex.Message, ex.InnerException );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close( );
            }

            return saved;
        }
        /// <summary>
        /// Gets a GOA response based on a specific request ID
        /// </summary>
        /// <param name="pRequestID">RequestID to lookup</param>
        /// <param name="outSuccess">Was the request successful</param>
        public static ResponseStruct GetResponse( int pRequestID, out bool outSuccess )
        {
            // The defaults, outSuccess false and an empty ResponseStruct, are what the caller gets
            // for a bad ID or when no response arrives in time.
            outSuccess = false;
            ResponseStruct guestInfo = new ResponseStruct( );
            if ( pRequestID <= 0 )
                return guestInfo;

            string sqlStr = string.Empty;
            string condition = " (NOLOCK) WHERE RequestID=" + pRequestID.ToString();
            // Number of one-second polls made on the server, 10 when the TimeOut setting is
            // absent.
            int timeOut = AppSettings.Get<int>( "TimeOut", 10 );

            // The loop runs on the server. @i starts at 1. Each pass checks for the Response row:
            // if it is there, the pass selects it and breaks; if not, it waits one second and
            // increments @i. With TimeOut 10 that means up to 10 checks and about 10 seconds of
            // waiting before the reader comes back empty. The wait must stay under the command
            // timeout, left here at the SqlCommand default of 30 seconds. The selected ordinals 11
            // and 12 are not read below.
            sqlStr = "WHILE (@i <= " + timeOut.ToString() + ") BEGIN " +
                        " IF EXISTS (SELECT ReservationID FROM Response " + condition + ") BEGIN " +
                        "SELECT RequestID, DateArrival, DateDeparture, RoomCode, RoomDescription, Adults, Children, GuestTitle, GuestName, GuestEmail, GuestBalance, ePayID, VCSId, CheckedOut, CurrencySymbol" +
                            ", IDNumber, PassportNumber, HomeTelNumber, CellNumber, Nationality, VehicleRegNumber, PostalAddress, PostalCode, BirthDate, ETA FROM Response " + condition +
                        " BREAK END ELSE BEGIN WAITFOR DELAY '00:00:01' SET @i = @i + 1 END END";

            SqlDataReader rdr;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                SqlCommand cmd = new SqlCommand( sqlStr, conn );
                cmd.Parameters.Add( "@i", System.Data.SqlDbType.Int ).Value = 1;
                conn.Open();
                rdr = cmd.ExecuteReader();

                // Rows appear only when the loop found the response, which is the point where the
                // call counts as a success.
                if ( rdr.HasRows )
                {
                    outSuccess = true;
                    // The Response row is deleted as soon as it is found. A second call for the
                    // same RequestID therefore waits out the full timeout and reports failure.
                    executeSQLStr( "DELETE FROM Response WHERE RequestID=" + pRequestID.ToString( )  );

                    while ( rdr.Read() )
                    {
                        // Ordinal 0 is the RequestID column. Transactions were saved with it as
                        // their ResponseID, which is why it keys the lookup below. It is kept in a
                        // local, and guestInfo.RequestID, VenueID, ReservationID and ContactID
                        // stay 0.
                        int responseID = SdlDB.SQLGetId( rdr, 0 );
                        guestInfo.DateArrival = SdlDB.SQLGetDateTime( rdr[ 1 ] );
                        guestInfo.DateDeparture = SdlDB.SQLGetDateTime( rdr[ 2 ] );
                        guestInfo.RoomCode = SdlDB.SQLGetString( rdr, 3 );
                        guestInfo.RoomDescription = SdlDB.SQLGetString( rdr, 4 );
                        guestInfo.Adults = SdlDB.SQLGetId( rdr, 5 );
                        guestInfo.Children = SdlDB.SQLGetId( rdr, 6 );
                        guestInfo.Title = SdlDB.SQLGetString( rdr, 7 );
                        guestInfo.GuestName = SdlDB.SQLGetString( rdr, 8 );
                        guestInfo.GuestEmail = SdlDB.SQLGetString( rdr, 9 );
                        guestInfo.GuestBlance = SdlDB.SQLGetDecimal( rdr, 10 );

                        // Read from ordinal 13 because ordinals 11 and 12 are skipped. A NULL
                        // reads as false.
                        guestInfo.CheckedOut = ( !rdr.IsDBNull( 13 ) && rdr.GetBoolean( 13 ) );
                        guestInfo.CurrencySymbol = SdlDB.SQLGetString( rdr, 14 );
                        guestInfo.IDNumber = SdlDB.SQLGetString( rdr, 15 );
                        guestInfo.PassportNumber = SdlDB.SQLGetString( rdr, 16 );
                        guestInfo.HomeTelNumber = SdlDB.SQLGetString( rdr, 17 );
                        guestInfo.CellNumber = SdlDB.SQLGetString( rdr, 18 );
                        guestInfo.Nationality = SdlDB.SQLGetString( rdr, 19 );
                        guestInfo.VehicleRegNumber = SdlDB.SQLGetString( rdr, 20 );
                        guestInfo.PostalAddress = SdlDB.SQLGetString( rdr, 21 );
                        guestInfo.PostalCode = SdlDB.SQLGetString( rdr, 22 );
                        guestInfo.BirthDate = SdlDB.SQLGetDateTime( rdr[ 23 ] );
                        guestInfo.ETA = SdlDB.SQLGetString( rdr, 24 );
                        // This runs on its own connection while this reader is still open, and it
                        // deletes the transactions it returns.
                        guestInfo.GuestTransactions = getGuestTransactions( responseID );

                        // Whole days between the two DateTimes, with hours dropped. For example,
                        // arrival at 14:00 and departure at 10:00 two days later is 1 day 20
                        // hours, so Nights is 1.
                        guestInfo.Nights = ( guestInfo.DateDeparture - guestInfo.DateArrival ).Days;
                        // Only the first row is used.
                        break;
                    }
                }
            }
            catch ( Exception ex )
            {
                conn.Close();
                throw new Exception( ex.Message, ex.InnerException );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close();
            }

            return guestInfo;
        }
        /// <summary>
        /// Gets GOA transactions associated withg a response
        /// </summary>
        /// <param name="pResponseID">ResponseID to neighbour transactions by</param>
        private static List<ResponseTransaction> getGuestTransactions( int pResponseID )
        {
            List<ResponseTransaction> guestTransactions = new List<ResponseTransaction>();
            // The column order must match the ordinals 0 to 17 read below.
            string sqlStr = "SELECT DateEffective ,DateCapture ,BankDate ,Name ,Description ,Invoice ,Quantity ,ReservationID ,TransactionID ,AccountID, ContactID " +
                ",ProductID ,LevyID ,PaymentTypeID ,ExpenseTypeID ,Amount ,UnitPrice ,VenueID FROM ResponseTransactions WHERE ResponseID=" + pResponseID.ToString( );

            SqlDataReader rdr;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                SqlCommand cmd = new SqlCommand( sqlStr, conn );
                conn.Open( );
                rdr = cmd.ExecuteReader( );

                if ( rdr.HasRows )
                {
                    // The transactions are deleted after the rows are copied out and the reader is
                    // closed, so they can be fetched only once per response.
                    while ( rdr.Read( ) )
                    {
                        ResponseTransaction transaction = new ResponseTransaction( );

                        transaction.DateEffective = SdlDB.SQLGetDateTime( rdr[ 0 ] );
                        transaction.DateCapture = SdlDB.SQLGetDateTime( rdr[ 1 ] );
                        transaction.BankDate = SdlDB.SQLGetDateTime( rdr[ 2 ] );
                        transaction.Name = SdlDB.SQLGetString( rdr, 3 );
                        transaction.Description = SdlDB.SQLGetString( rdr, 4 );
                        transaction.Invoice = SdlDB.SQLGetString( rdr, 5 );
                        // Values of zero or less become 0. For example, a stored -2 gives 0 and a
                        // stored 3 gives 3. The result is then narrowed to short.
                        transaction.Quantity = (short)( SdlDB.SQLGetId( rdr, 6 ) <= 0 ? 0 : SdlDB.SQLGetId( rdr, 6 ) );
                        transaction.ReservationID = SdlDB.SQLGetId( rdr, 7 );
                        transaction.TransactionID = SdlDB.SQLGetId( rdr, 8 );
                        transaction.AccountID = SdlDB.SQLGetId( rdr, 9 );
                        transaction.ContactID = SdlDB.SQLGetId( rdr, 10 );
                        transaction.ProductID = SdlDB.SQLGetId( rdr, 11 );
                        transaction.LevyID = SdlDB.SQLGetId( rdr, 12 );
                        transaction.PaymentTypeID = SdlDB.SQLGetId( rdr, 13 );
                        transaction.ExpenseTypeID = SdlDB.SQLGetId( rdr, 14 );
                        transaction.Amount = SdlDB.DataSetGetDecimal( rdr[ 15 ] );
                        transaction.UnitPrice = SdlDB.DataSetGetDecimal( rdr[ 16 ] );
                        transaction.VenueID = SdlDB.SQLGetId( rdr, 17 );

                        guestTransactions.Add( transaction );
                    }
                    // The reader is closed before the delete. The delete runs only when rows were
                    // read, so an empty result deletes nothing.
                    rdr.Close( );
                    executeSQLStr( "DELETE FROM ResponseTransactions WHERE ResponseID=" + pResponseID.ToString() );
                }
            }
            catch ( Exception ex )
            {
                conn.Close( );
                // Unlike the other methods, this keeps the original exception as the inner
                // exception.
                throw new Exception( "Could not get Guest Transactions", ex );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close( );
            }

            return guestTransactions;
        }
        /// <summary>
        /// Saves a payment. Used when the payment is deferred, and not part of the SH payment process. For example a EFT paym,ent entered the next morning, after the GOA
        /// has already been called
        /// </summary>
        /// <param name="pDateEffective">Date payment effective</param>
        /// <param name="pAmount">POS Payment Amount</param>
        /// <param name="pContactID">Contact ID</param>
        /// <param name="pResid">Reservaiton ID</param>
        /// <param name="pVenueID">Venue ID</param>
        /// <param name="pPaymentTypeID">Custom POS payment property payment ID to upload</param>
        /// <returns>True/False to indicate saved state</returns>
        public static bool SavePayment( string pDateEffective, decimal pAmount, int pContactID, int pResid, int pVenueID, int pPaymentTypeID)
        {
            // The string is parsed with Convert.ToDateTime under the current culture, and this
            // happens before the payment-type check. A malformed string therefore throws
            // FormatException even when PaymentTypeID is 0. A null string gives DateTime.MinValue,
            // which saveRequest stores as NULL.
            bool saved = false;
            DownloadStruct Download = new DownloadStruct
            {
                RequestTypeID = ( int ) RequestType.SavePayment,
                VenueID = pVenueID,
                ReservationID = pResid,
                ContactID = pContactID,
                PaymentTypeID = pPaymentTypeID,
                PaymentAmount = pAmount,
                PaymentDateEffective = Convert.ToDateTime( pDateEffective )
            };


            // A zero or negative payment type saves nothing and returns false.
            if ( Download.PaymentTypeID > 0 )
                saved = ( saveRequest( Download ) > 0 );

            return saved;
        }
        /// <summary>
        /// Upload remarks and checkout. Note, if checkout is true, remarks/service messages must be set as well
        /// </summary>
        /// <param name="pParameters">Venue, reservation and contact the remarks are for</param>
        /// <param name="pCheckOut">Indicate if guest is checking out</param>
        /// <param name="pRemarks">Remarks or service messages to upload</param>
        /// <param name="pIsServiceMessage">Indicator if the message is a service message or regular remarks</param>
        /// <returns>True/False to indicate saved state</returns>
        public static bool SaveRemarks( ParametersStruct pParameters, bool pCheckOut, string pRemarks, bool pIsServiceMessage )
        {
            // The check-out flag is stored in SetTentative. The other payment and product fields
            // stay at their defaults.
            return ( saveRequest( new DownloadStruct
            {
                RequestTypeID = ( int ) RequestType.SaveRemarks,
                VenueID = pParameters.lo,
                ReservationID = pParameters.resid,
                ContactID = pParameters.contid,
                Remarks = pRemarks,
                IsServiceMessage = pIsServiceMessage,
                SetTentative = pCheckOut
            } ) > 0 );
        }
        /// <summary>
        /// Creates a product charge request. It is uploaded the next time the GOA is processed.
        /// </summary>
        /// <param name="pParameters">Venue and reservation the charge is for</param>
        public static bool SaveProduct( ParametersStruct pParameters, int pProductID, int pProductQty, bool pProductChargeDaily, decimal pProductUnitPrice )
        {
            // The contid value in pParameters is ignored, and ContactID is fixed at -1.
            return ( saveRequest( new DownloadStruct
            {
                RequestTypeID = ( int ) RequestType.ChargeProduct,
                ProductID = pProductID,
                ProductQty = pProductQty,
                ProductChargeDaily = pProductChargeDaily,
                ProductUnitPrice = pProductUnitPrice,
                VenueID = pParameters.lo,
                ReservationID = pParameters.resid,
                ContactID = -1
            } ) > 0 );
        }
        /// <summary>
        /// Creates a backup (a normal in/out within SmartPOS followed by an SmartHotel image processing) request
        /// </summary>
        /// <param name="pVenueID">Venue ID</param>
        /// <returns>True/False indicates saved state</returns>
        public static bool SaveBackupRequest( int pVenueID )
        {
            // Only VenueID is set, so ReservationID and ContactID are stored as 0.
            return ( saveRequest( new DownloadStruct
            {
                RequestTypeID = ( int )RequestType.MakeBackup,
                VenueID = pVenueID
            } ) > 0 );
        }
        /// <summary>
        /// Executes a given SQL string
        /// </summary>
        /// <param name="pSQLStr">SQL string to execute</param>
        /// <returns>True/False to mean success</returns>
        private static bool executeSQLStr( string pSQLStr )
        {
            // A null or empty statement returns false without opening a connection.
            if ( string.IsNullOrEmpty( pSQLStr ) )
                return false;

            bool success = false;
            SqlConnection conn = SdlDB.newConnection();

            try
            {
                SqlCommand cmd = new SqlCommand( pSQLStr, conn );
                conn.Open();
                // True only when at least one row was affected. A DELETE that matches nothing
                // returns false, and RemoveRequest relies on this.
                success = ( cmd.ExecuteNonQuery() > 0 );
                conn.Close();
            }
            catch ( Exception ex )
            {
                conn.Close();
                // The full SQL text is included in the exception message.
                throw new Exception( "Could NOT execute SQL string: " + pSQLStr, ex );
            }
            finally
            {
                if ( conn.State == System.Data.ConnectionState.Open )
                    conn.Close();
            }

            return success;
        }
        /// <summary>
        /// Returns DBNull for null or empty input when pAllowNull is true, an empty string when it
        /// is false, and otherwise the value unchanged.
        /// </summary>
        private static object toSQLStringParm( string pValue, bool pAllowNull )
        {
            if ( string.IsNullOrEmpty( pValue ) )
                return pAllowNull ? ( object ) DBNull.Value : string.Empty;
            return pValue;
        }
        /// <summary>
        /// Formats a date as a quoted ISO 8601 literal for inline SQL, using the invariant culture
        /// so the text does not depend on the current culture or server date settings. Seconds
        /// are kept and fractions are dropped.
        /// </summary>
        private static string toSQLDateTime( DateTime pDateTime )
        {
            return "'" + pDateTime.ToString( "yyyy-MM-dd'T'HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture ) + "'";
        }
        #region Response Table

        /// <summary>
        /// A GOA response object holds guest information
        /// </summary>
        [Serializable]
        public struct ResponseStruct
        {
            /// <summary>
            /// GetResponse does not fill RequestID, VenueID, ReservationID or ContactID, so after a
            /// read they stay 0. SaveResponse needs them set.
            /// </summary>
            public int RequestID;
            public int VenueID;
            public int ReservationID;
            public int ContactID;

            public DateTime DateArrival;
            public DateTime DateDeparture;
            /// <summary>
            /// Not stored in the database. GetResponse works it out from the two dates.
            /// </summary>
            public int Nights;

            public string RoomCode;
            public string RoomDescription;

            public int Adults;
            public int Children;

            public string Title;
            public string GuestName;
            public string GuestEmail;

            /// <summary>
            /// Stored in the GuestBalance column.
            /// </summary>
            public decimal GuestBlance;

            /// <summary>
            /// Must be non-null before SaveResponse. GetResponse fills it from ResponseTransactions
            /// and leaves an empty list when none exist.
            /// </summary>
            public List<ResponseTransaction> GuestTransactions;

            public bool CheckedOut;
            public string CurrencySymbol;

            public string IDNumber;
            public string PassportNumber;
            public string HomeTelNumber;
            public string CellNumber;
            public string Nationality;
            public string VehicleRegNumber;
            public string PostalAddress;
            public string PostalCode;
            public DateTime BirthDate;
            /// <summary>
            /// Sent as NChar with size 5.
            /// </summary>
            public string ETA;
        }
        /// <summary>
        /// Guest Transactions
        /// </summary>
        [Serializable]
        public struct ResponseTransaction
        {
            /// <summary>
            /// Each field matches a ResponseTransactions column. saveResponseTransactions writes
            /// these values and getGuestTransactions reads them back.
            /// </summary>
            public int TransactionID;
            public int VenueID;
            public int ReservationID;
            public int ContactID;
            public int AccountID;
            public int ProductID;
            public int LevyID;
            public int PaymentTypeID;
            public int ExpenseTypeID;

            public DateTime DateEffective;
            public DateTime DateCapture;
            public DateTime BankDate;

            public string Name;
            public string Description;
            public string Invoice;

            /// <summary>
            /// Values of zero or less come back as 0 when read from the database.
            /// </summary>
            public short Quantity;
            public decimal Amount;
            public decimal UnitPrice;
        }
        #endregion
    }
}
