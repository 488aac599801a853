#pragma warning disable 1591

namespace ZenviDex {
    /// <summary>
    ///SuhExcelForm
    ///</summary>
    public partial class SuhExcelForm : JalvaVel.FormTemplate {
        
        #region Report Deposit
        
        /// <summary>
        /// Gets the account deposits received between a user specified date(s)
        /// and prints these deposits out to an Excel Document.
        /// This method will thus call all the necessary methods to generate a deposits report between the times.
        /// </summary>
        private void getAccDepositsApplied() {
            string joinStr = "";
            string strWhere = "";
            
            //Display heading for account deposits received
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Account Deposits Received");
            // Leaves a blank row between the heading and the column headers.
            mRow += 1;
            
            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(true);
            
            //Setup Where string
            joinStr = " LEFT OUTER JOIN " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID  = SdTransactions.AccountID " + 
                " LEFT OUTER JOIN SdlAccountTypes ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            strWhere = " AND SdTransactions.AccountID IS NOT NULL " +
                " AND ( " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = " + ((int)(JalvaVel.SdlDB.SdAccountType.Agent)).ToString() +
                " OR " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = " + ((int)(JalvaVel.SdlDB.SdAccountType.WEB)).ToString() + " ) ";
                
            //Setup Date string
            strWhere += " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate ORDER BY SdlPaymentTypes.Name, SdTransactions.DateCreated";
            // Received deposits are limited to account transactions whose account type is Agent or
            // WEB. The strWhere text is appended after the base conditions in getDetails, so it
            // must begin with AND and end with the ORDER BY.
            this.getDepositDetails(this.mStartDate, this.mEndDate, joinStr, strWhere);
            
            //Add the totals and reset mCol
            this.mTotalReceived = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }
        
        /// <summary>
        /// Gets the account deposits applied between a user specified date(s)
        /// and prints these deposits out to an Excel Document.
        /// This method will thus call all the necessary methods to generate a deposits report between the times.
        /// </summary>
        private void getCompDepositsApplied() {
            string joinStr = "";
            string strWhere = "";
            
            //Display heading for account deposits applied
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Account Deposits Applied");
            mRow += 1;
            
            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(true);
            
            //Setup Where string
            joinStr = " LEFT OUTER JOIN " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID  = SdTransactions.AccountID " + 
                " LEFT OUTER JOIN SdlAccountTypes ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            // This is the opposite of the received section: account types other than Agent and
            // WEB. Because of the inner "<>" comparisons, transactions whose account row is
            // missing are left out as well.
            strWhere = " AND SdTransactions.AccountID IS NOT NULL " +
                " AND " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + ((int)(JalvaVel.SdlDB.SdAccountType.Agent)).ToString() +
                " AND " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  " + ((int)(JalvaVel.SdlDB.SdAccountType.WEB)).ToString();
                
            //Setup Date string
            strWhere += " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate ORDER BY SdlPaymentTypes.Name, SdTransactions.DateCreated";
            this.getDepositDetails(this.mStartDate, this.mEndDate, joinStr, strWhere);
            
            //Add the totals and reset mCol
            this.mTotalReceived = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }
        
        /// <summary>
        /// Gets the deposits that are applied between a user specified date(s)
        /// and prints these deposits out to an Excel Document.
        /// This method will thus call all the necessary methods to generate a deposits report between the times.
        /// </summary>
        private void getAllDepositsApplied(bool includeRefunds) {
            string strWhere = "";
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Deposits Applied");
            mRow++;
            
            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(includeRefunds);
            
            //Setup Where string
            strWhere = " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateEffective <= @EndDate";
            // Without refunds the rows come from getNoRefundsDetails. The header is built with the
            // same flag so its columns match the rows.
            if (includeRefunds) {
                this.getDepositDetails(this.mStartDate, this.mEndDate, "", strWhere);
            }
            else {
                this.getNoRefundsDetails(this.mStartDate, this.mEndDate, strWhere);
            }

            //Add the totals and reset mCol
            this.mTotalApplied = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }
        
        
        /// <summary>
        /// Gets the deposits that are refunded between a user specified date(s)
        /// and prints these deposits out to an Excel Document.
        /// This method will thus call all the necessary methods to generate a deposits report between the times.
        /// </summary>
        private void getDepositsRefunded() {
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Deposits Refunded");
            mRow++;
            
            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(true);
            
            //Print the refunded deposits
            this.setDepositsRefunded();
            
            //Add the totals and reset mCol
            this.mTotalRefunded = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Gets the deposits refunded between a user specified date(s).
        /// Unfortunately, this method is not using dimple-default protocols.
        /// It is doing this because refunds are stored like deposits, so have the same DepositID, and this fucntion needs to get ALL deposits
        /// (it was modified from getDepositDetails(). If this wasn't done, then some deposits are show two times on the deposits report
        /// even though refunds are not shown.
        /// </summary>
        private void setDepositsRefunded() {
            //Make the inputted end date to the last possible second of the day
            this.mEndDate = this.mEndDate.Date.AddDays(1).AddSeconds(-1);

            // Refunds share a DepositID with the deposit they refund, so this builds its own query
            // over all deposit transactions instead of going through getDepositDetails, where the
            // same deposit could be listed twice.
            string strSQL;
            try {
                //Get the deposits (having this select inside the long string makes it less intimidating)
                strSQL = "SELECT  SdTransactions.ReservationID, SdTransactions.DateCreated, SdTransactions.BankDate, SdTransactions.DateEffective, " +
                    "(SELECT " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID) AS AccountName, " +
                    "SdTransactions.Comments, SdTransactions.Amount, (SELECT (SdUsers.Firstname   + ' '" +
                    " + SdUsers.Lastname) FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID  ) AS UserName, (SELECT DateArrival FROM SdReservations WITH (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID), (SELECT DateDepart FROM SdReservations WITH (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID), (SELECT ContactID FROM SdReservations WITH (NOLOCK) WHERE SdTransactions.ReservationID=SdReservations.ReservationID) " +
                    "FROM SdTransactions WITH (NOLOCK) WHERE " +
                    "SdTransactions.Cancel_TransactionID IS NULL " +
                    "AND SdTransactions.Original_AccountID IS NULL " +
                    "AND SdTransactions.VenueID=" + JalvaVel.SdlCache.ActiveVenueID.ToString() +
                    " AND " + JalvaVel.SdlCache.GetIsDepositString("SdTransactions") + 
                    " AND SdTransactions.DateCreated >= @DateCreatedStart AND SdTransactions.DateCreated <= @DateCreatedEnd ORDER BY SdTransactions.DateEffective";


                // The created-date range is passed as parameters rather than joined into the SQL
                // text. The start is mStartDate as given; the end has already been pushed to
                // 23:59:59 of its day, so transactions created at any time on the last day are
                // counted.
                System.Collections.Generic.List<BelraBex.Structs.DBParam> aryDPs = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dbpTemp = new BelraBex.Structs.DBParam();
                dbpTemp.Name = "@DateCreatedStart";
                dbpTemp.DBType = System.Data.DbType.DateTime;
                dbpTemp.Value = this.mStartDate;
                aryDPs.Add(dbpTemp);
                dbpTemp = new BelraBex.Structs.DBParam();
                dbpTemp.Name = "@DateCreatedEnd";
                dbpTemp.DBType = System.Data.DbType.DateTime;
                dbpTemp.Value = this.mEndDate;
                aryDPs.Add(dbpTemp);
                System.Data.DataTable aRows = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(strSQL, aryDPs));

                //Loop through aRows and create the cell values for mExcelView
                this.mCol = 1;
                // Each row fills eleven columns in a fixed order: reservation, created, bank date,
                // effective date, account, guest, arrival, departure, comments, amount and user.
                // Skipped values still advance mCol so the columns line up with the header from
                // printDepositDetailsHeader.
                foreach (System.Data.DataRow row in aRows.Rows) {
                    //ReservationID
                    if (JalvaVel.SdlDB.SQLGetId(row[0]) > 0) {
                        mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.SQLGetId(row[0]));
                    }
                    else {
                        // A transaction with no reservation (id not above zero) leaves the
                        // ReservationID cell empty but still moves to the next column.
                        mCol++;
                    }

                    //DateCreUtc
                    mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.SQLGetDateTime(row[1]));
                    
                    //BankDateUTC
                    mExcelView.setCellValue(mRow, mCol++, "" + JalvaVel.SdlDB.SQLGetDateTime(row[2]));

                    //DateEffectiveUTC
                    mExcelView.setCellValue(mRow, mCol++, "" + JalvaVel.SdlDB.SQLGetDateTime(row[3]));

                    //AcctName
                    mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.SQLGetString(row[4]) == "" ? "Guest" : JalvaVel.SdlDB.SQLGetString(row[4]).Trim());

                    //If this is a reservation then get the guests name and arrival/departure date
                    if (JalvaVel.SdlDB.SQLGetId(row[0]) > 0) {
                        // Guest name comes from the ContactID in the query's eleventh column
                        // (row[10]); arrival and departure come from row[8] and row[9].
                        JalvaVel.SdlDB.DBServer.LoadReservation1(JalvaVel.SdlDB.SQLGetId(row[0]));
                        //Guestname
                        mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.DBServer.GetContactNameSurname(JalvaVel.SdlDB.SQLGetId(row[10])));
                        
                        mExcelView.setCellValue(mRow, mCol++, "" + JalvaVel.SdlDB.SQLGetDateTime(row[8]));
                        mExcelView.setCellValue(mRow, mCol++, "" + JalvaVel.SdlDB.SQLGetDateTime(row[9]));
                    }
                    else {
                        // Without a reservation there is no guest, arrival or departure, so those
                        // three columns are skipped.
                        mCol++;
                        mCol++;
                        mCol++;
                    }

                    //(PayType) Comments
                    mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.SQLGetString(row[5]).Trim());

                    //Amount
                    mTotalDepAmount += JalvaVel.SdlDB.SQLGetDecimal(row[6]);
                    // The amount is added to mTotalDepAmount as well as written to the cell, so
                    // printDepositTotals can report the section total afterwards.
                    mExcelView.setCellValue(mRow, mCol++, JalvaVel.SdlDB.SQLGetDecimal(row[6]));

                    //UserName
                    mExcelView.setCellValue(mRow++, mCol++, JalvaVel.SdlDB.SQLGetString(row[7]).Trim());
                    // mRow has already moved on in the call above; mCol goes back to the first
                    // column for the next row.
                    mCol = 1;
                }

            }
            catch (System.Exception ex) {
                throw new System.Exception(ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Gets the deposits brought forwards before a users inputted start time
        /// and prints these deposits out in an Excel Spreadhseet.
        /// This method will thus call all the necessary methods to generate this deposits brought forward list
        /// </summary>
        private void getDepositsBF(bool includeRefunds) {
            string strWhere = "";
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Deposits Brought Forward");
            mRow++;

            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(includeRefunds);

            //Setup Where string
            strWhere = " AND SdTransactions.DateEffective >= @StartDate";
            // Brought forward means created before the period start but effective on or after it.
            // The end date passed is one second before the start.
            strWhere += " AND SdTransactions.DateCreated < @StartDate";
            if (includeRefunds) {
                this.getDepositDetails(this.mStartDate, this.mStartDate.AddSeconds(-1), "", strWhere);
            }
            else {
                this.getNoRefundsStartDateDetails(this.mStartDate, this.mStartDate.AddSeconds(-1), strWhere);
            }
            
            //Add the totals and reset mCol
            this.mTotalBF = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Gets the deposits carried forwards after a users inputted end time
        /// and prints these deposits out in an Excel Spreadhseet.
        /// This method will thus call all the necessary methods to generate this deposits carried forward list
        /// </summary>
        private void getDepositsCF(bool includeRefunds) {
            string strWhere = "";
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Deposits Carried Forward");
            mRow++;
            
            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(includeRefunds);
            
            //Setup Where string
            strWhere = " AND SdTransactions.DateEffective > @EndDate";
            // Carried forward means created on or before the period end but effective after it.
            strWhere += " AND SdTransactions.DateCreated <= @EndDate";
            if (includeRefunds) {
                this.getDepositDetails(this.mEndDate, this.mEndDate, "", strWhere);
            }
            else {
                this.getNoRefundsDetails(this.mEndDate, this.mEndDate, strWhere);
            }

            //Add the totals and reset mCol
            this.mTotalCF = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }

        /// <summary>
        /// Prints the deposits out in an Excel Spreadhseet.
        /// This method will thus call all the necessary methods to generate the deposits list
        /// </summary>
        private void Deposits() {
            this.printEstHeaderInfo();
            this.printReportName("Deposit Details for " + mStartDate.ToString ("dd/MM/yyyy") + " to " + mEndDate.ToString ("dd/MM/yyyy"));
            
            //Setup the mCol
            mCol = 1;
            // The descriptive lines are written only for the DepositsAppliedReceived report. mCol
            // is reset because the detail sections start from column 1.
            if (this.mReportName == ReportName.DepositsAppliedReceived) {
                mExcelView.setCellValue(mRow, mCol, "This report generates a list of all applied and received deposits between a user specified time period.");
                mRow++;
                mExcelView.setCellValue(mRow, mCol, "Deposits are divided into applied and received sections and are listed in order of the deposits capture date.");
                mRow++;
                mExcelView.setCellValue(mRow++, mCol, "The report includes a description of each deposit as well as its amount and the entity who paid the deposit.");
                mRow++;
                
                //Setup the mCol
                mCol = 1;
            }

            this.getAllDepositsApplied(true);
            this.getAllDepositsReceived(true);
        }

        /// <summary>
        /// Handles getting the outstanding deposits
        /// </summary>
        private void getOutstandingDepositDetails(System.DateTime pStartDate, System.DateTime pEndDate) {
            //Make the inputted end date to the end long date so that correct dates are seen in the report
            if (pEndDate != System.DateTime.MaxValue) {
                // Moves the end date to 23:59:59 of its day, e.g. 31/03 00:00 becomes 31/03
                // 23:59:59. MaxValue is left as it is, because adding a day to it would overflow.
                pEndDate = pEndDate.Date.AddDays(1).AddSeconds(-1);
            }

            //Get the outstanding deposits
            try {
                // Get the outstanding deposits
                string strSQL = "SELECT  SdReservations.ReservationID, SdReservations.Group_ReservationID, " +
                //Account Name
                 " (SELECT " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdReservations.Agent_AccountID) AS AccountName, " +
                //Guestname
                 "(SELECT (" + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + ".Lastname) FROM "
                 + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + " WITH (NOLOCK) WHERE " + JalvaVel.SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AS Guest, "
                 + "SdReservations.GroupName, SdReservations.DateArrival, SdReservations.DateDepart, SdReservations.IsConference, " +
                 "SdReservations.DateCreated, SdReservations.Agent_AccountID, (SELECT SUM(SdTransactions.Amount) FROM SdTransactions  WITH (NOLOCK) WHERE " + JalvaVel.SdlCache.GetIsDepositString("SdTransactions") + " AND SdTransactions.Cancel_TransactionID IS NULL " +
                 "AND SdTransactions.ReservationID = SdReservations.ReservationID),SdReservations.DepositAmount,SdReservations.DepositDate " +
                 "FROM SdReservations  WITH (NOLOCK) WHERE SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) +
                 " AND SdReservations.DateArrival>=@DateArrival" ;
                // The Monthly option limits arrivals to before @DateArrivalEnd. Current and All
                // only set a lower bound, which is today's date.
                if (MonthlyRadioButton.Checked) {
                    strSQL += " AND SdReservations.DateArrival<@DateArrivalEnd";
                }
                // Only active, confirmed, non-conference-room reservations are taken. For groups,
                // only the master reservation that is the charge master, or members that are not
                // charge masters, are included, together with every reservation that has no group.
                strSQL += " AND SdReservations.ReservationStatusID=" + ((int)(JalvaVel.SdlDB.SdReservationStatus.Confirmed)).ToString() +
                " AND SdReservations.IsConfRoom=" + JalvaVel.SdlDB.SQLBoolean(false) +
                " AND ((SdReservations.Group_ReservationID IS NOT NULL AND SdReservations.Group_ReservationID=SdReservations.ReservationID AND ChargeMaster=" + JalvaVel.SdlDB.SQLBoolean(true) +
                ") OR (SdReservations.Group_ReservationID IS NULL) OR " +
                " (SdReservations.Group_ReservationID IS NOT NULL AND ChargeMaster=" + JalvaVel.SdlDB.SQLBoolean(false) + ")) ORDER BY SdReservations.ReservationID";

                System.Collections.Generic.List<BelraBex.Structs.DBParam> aryDPs = new System.Collections.Generic.List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam dbpTemp;
                // @DateArrivalEnd is added only for Monthly, matching the extra condition added to
                // the SQL above. Whichever option is checked must agree in both places or the
                // query gets a parameter it never uses, or lacks one it needs.
                if (CurrentRadioButton.Checked || AllRadioButton.Checked) {
                    dbpTemp = new BelraBex.Structs.DBParam();
                    dbpTemp.Name = "@DateArrival";
                    dbpTemp.DBType = System.Data.DbType.DateTime;
                    dbpTemp.Value = System.DateTime.Today.Date;
                    aryDPs.Add(dbpTemp);
                }
                else if (MonthlyRadioButton.Checked) {
                    dbpTemp = new BelraBex.Structs.DBParam();
                    dbpTemp.Name = "@DateArrival";
                    dbpTemp.DBType = System.Data.DbType.DateTime;
                    dbpTemp.Value = pStartDate.Date;
                    aryDPs.Add(dbpTemp);
                    dbpTemp = new BelraBex.Structs.DBParam();
                    dbpTemp.Name = "@DateArrivalEnd";
                    dbpTemp.DBType = System.Data.DbType.DateTime;
                    // This takes the start of the day after pEndDate, so with the strict "<"
                    // comparison arrivals at any time on the end day itself are included.
                    dbpTemp.Value = pEndDate.Date.AddDays(1);
                    aryDPs.Add(dbpTemp);
                }

                System.Data.DataTable aRows = JalvaVel.SdlDB.GetDataSetTable(JalvaVel.SdlDB.DBServer.GetDataSet2(strSQL, aryDPs));

                //Setup the local variable used in the loop below
                int intResID;
                int intGroupID;
                string strAccount;
                string strGuest;
                string strGroupName;
                string strDateArrival;
                string strDateDepart;
                System.DateTime dtDateDepDate;
                bool ysnIsConf;
                string strDateDateCreated;
                int intAccountID;
                decimal curTransTotal = System.Convert.ToDecimal(0.0);
                decimal curDepAmount = System.Convert.ToDecimal(0.0);
                decimal totalOutstanding = System.Convert.ToDecimal(0.0);
                decimal totalDeposits = System.Convert.ToDecimal(0.0);
                decimal outTotal;

                //Loop through aRows and print the respective values to the excel sheet
                foreach (System.Data.DataRow row in aRows.Rows) {
                    intResID = JalvaVel.SdlDB.SQLGetId(row[0]);
                    // A missing group id (-1) is shown as 0.
                    intGroupID = JalvaVel.SdlDB.SQLGetId(row[1]) == -1 ? 0 : JalvaVel.SdlDB.SQLGetId(row[1]);
                    strAccount = JalvaVel.SdlDB.SQLGetString(row[2]) == "" ? "Guest" : JalvaVel.SdlDB.SQLGetString(row[2]).Trim();
                    strGuest = JalvaVel.SdlDB.SQLGetString(row[3]) == "" ? "Unknown" : JalvaVel.SdlDB.SQLGetString(row[3]).Trim();
                    strGroupName = JalvaVel.SdlDB.SQLGetString(row[4]).Trim();
                    strDateArrival = JalvaVel.SdlDB.SQLGetDateTime(row[5]).ToString();
                    strDateDepart = JalvaVel.SdlDB.SQLGetDateTime(row[6]).ToString();
                    ysnIsConf = System.Convert.ToBoolean(row[7]);
                    strDateDateCreated = JalvaVel.SdlDB.SQLGetDateTime(row[8]).ToString();
                    intAccountID = JalvaVel.SdlDB.SQLGetId(row[9]);
                    // curTransTotal is the SUM of non-cancelled deposit transactions for the
                    // reservation. It can be negative, and it is taken as zero when nothing has
                    // been paid.
                    curTransTotal = JalvaVel.SdlDB.SQLGetDecimal(row[10]);
                    curDepAmount = JalvaVel.SdlDB.SQLGetDecimal(row[11]);
                    dtDateDepDate = JalvaVel.SdlDB.SQLGetDateTime(row[12]);
                    // Outside Monthly mode, only reservations whose deposit due date falls inside
                    // pStartDate..pEndDate are listed. In Monthly mode, the arrival range in the
                    // SQL has already done the filtering.
                    if (MonthlyRadioButton.Checked || (dtDateDepDate >= pStartDate && dtDateDepDate <= pEndDate)) {
                        // Outstanding is the required deposit plus the summed transactions. For
                        // example, a deposit of 500 with transactions totalling -200 gives 300
                        // still outstanding. Rows at zero or below are not printed.
                        outTotal = curDepAmount + curTransTotal;
                        if (outTotal > System.Convert.ToDecimal(0.0)) {
                            mExcelView.setCellValue(mRow, mCol++, intResID.ToString());
                            mExcelView.setCellValue(mRow, mCol++, intGroupID.ToString());
                            mExcelView.setCellValue(mRow, mCol++, strAccount);
                            mExcelView.setCellValue(mRow, mCol++, strGuest);
                            mExcelView.setCellValue(mRow, mCol++, strGroupName);
                            mExcelView.setCellValue(mRow, mCol++, strDateArrival.ToString());
                            mExcelView.setCellValue(mRow, mCol++, strDateDepart.ToString());
                            mExcelView.setCellValue(mRow, mCol++, dtDateDepDate.ToString());
                            
                            mExcelView.setCellValue(mRow, mCol++, curDepAmount);
                            mExcelView.setCellValue(mRow, mCol++, curTransTotal);
                            mExcelView.setCellValue(mRow, mCol++, (outTotal));
                            
                            // Deposits whose due date is now or already past are shown in red.
                            if (dtDateDepDate <= System.DateTime.Now) {
                                mExcelView.setRowFontColor(mRow, System.Drawing.Color.Red);                                
                            }
                            
                            //Totals
                            totalOutstanding += curTransTotal;
                            totalDeposits += curDepAmount;

                            mRow++;
                            mCol = 1;
                        }
                    }
                }
                // The totals row puts its numbers in the same last three columns as the detail
                // rows. The seven empty cells after the label keep that alignment.
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, mCol++, "Totals");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, "");
                mExcelView.setCellValue(mRow, mCol++, totalDeposits);
                mExcelView.setCellValue(mRow, mCol++, totalOutstanding);
                mExcelView.setCellValue(mRow, mCol++, (totalDeposits + totalOutstanding));
            }
            catch (System.Exception ex) {
                throw new System.Exception(ex.Message, ex);
            }
        }
        
        /// <summary>
        /// Gets the deposits held between 2 dates.
        /// </summary>
        private void getAllDepositsHeld() {
            string strWhere = "";
            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow++, mCol, "Deposits Held");
            mRow++;

            //Setup Deposit headers (and spot for the total)
            this.printDepositDetailsHeader(true);

            //Setup Where string
            strWhere = " AND SdTransactions.DateEffective >= @StartDate AND SdTransactions.DateCreated < @EndDate ORDER BY SdlPaymentTypes.Name, SdTransactions.DateEffective";
            // Both date arguments are mStartDate, so @EndDate in the filter also has the start
            // date's value, depending on how getDetails binds them.
            this.getDepositDetails(this.mStartDate, this.mStartDate, "", strWhere);
            
            //Add the totals and reset mCol
            this.mTotalApplied = this.printDepositTotals();
            mRow++;
            mCol = 1;
        }
        #endregion Report Deposit        
        
        /// <summary>
        /// Gets the deposits between a user specified date(s) for either an account, company, payment type or user
        /// and prints these deposits out to either an Excel Docmuent of the standard print documents
        /// </summary>
        private void getDepositDetails(System.DateTime pStartDate, System.DateTime pEndDate, System.DateTime pThirdDate, string pJoinStr, string pWhereStr) {
            this.getDetails(pStartDate, pEndDate, pThirdDate, pJoinStr, pWhereStr, true);
        }

        /// <summary>
        /// Gets the deposits between a user specified date(s) for either an account, company, payment type or user
        /// and prints these deposits out to either an Excel Docmuent of the standard print documents
        /// </summary>
        private void getDepositDetails(System.DateTime pStartDate, System.DateTime pEndDate, string pJoinStr, string pWhereStr) {
            // Delegates with today as the third date and the flag set to false. The five-argument
            // overload passes the caller's third date and true.
            this.getDetails(pStartDate, pEndDate, System.DateTime.Today, pJoinStr, pWhereStr, false);
        }
    }
}
