/*
 * Reads and builds day-end (sales reconciliation) data. loadDayEnds turns SdSalesRecon rows into
 * display models whose amounts pass through formatStringForDayEnd, and the other readers fetch the
 * latest recon date and the ledger balances for a recon. DayEndGenTransButton posts charges for
 * in-house reservations through SdhTransactionGenerate. The predicates TransIsDepositReceived,
 * TransIsDepositApplied, IsFromDepositsLedger and IsFromGuestLedger sort accounting transactions
 * by recon ID and by the current and previous recon dates. DepositLedgerPrintReport sums
 * transactions with these predicates into summary rows, and DepositLedgerPrintReportSubItems lists
 * the transactions behind a row using the same predicates, so the totals and the detail lines
 * agree. Each database method opens its own IDatabase from AppGlobal.gConnectionSting and rethrows
 * failures wrapped in a new Exception that keeps the original as its inner exception.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using SBase;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using NReco.ImageGenerator;
using Size = System.Drawing.Size;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using System.Drawing;

namespace BelraBex
{
    public partial class DayEndAnalysisClass
    {
        private const string mSuppliersGLCode = "Suppliers";

        /// <summary>
        /// Formats an amount with the "N" format under a fixed en-US culture, so the group and
        /// decimal separators do not depend on the machine's regional settings. For example, 1234.5
        /// becomes "1,234.50" and -12 becomes "-12.00".
        /// </summary>
        public static string formatStringForDayEnd(decimal pInput)
        {
            try
            {
                return pInput.ToString("N", new System.Globalization.CultureInfo("en-US"));
            }
            catch (Exception ex)
            {
                throw new Exception("Could not format string", ex);
            }
        }

        /// <summary>
        /// Returns day-end rows newest first. A pFrom of zero or more selects one page of
        /// AppGlobal.mAcctDayEndCount rows starting at that 1-based row number, and a negative
        /// pFrom returns every row. pSpecialText replaces the marker that flags a day-end with a
        /// closing stock list.
        /// </summary>
        public static List<DayEndDataTableModel> loadDayEnds(int pFrom, string pSpecialText)
        {
            List<DayEndDataTableModel> DayEnds = new List<DayEndDataTableModel>();

            try
            {
                int i;
		        // The reader below reads these columns by position (0 to 16), so columns can only
		        // be added or reordered if those indexes change with them. Column 8 is the
		        // creator's first and last name joined by a space. Column 10 is 'X' when
		        // SdClosingStockList has rows for the recon and NULL otherwise.
		        string _SQL = "SELECT SalesReconID,SalesReconDate,OpeningBalance,ClosingBalance,TotalExpenses,TotalSales,TotalPayments,DayEndTotal,(SELECT (SdUsers.Username + ' ' +  SdUsers.Lastname) FROM SdUsers WHERE SdUsers.UserID=DayEnds.CreatedUserID),CreatedDate,(SELECT CASE WHEN EXISTS (SELECT SalesReconID FROM SdClosingStockList WHERE SalesReconID = DayEnds.SalesReconID) THEN 'X' END),TB_Opening,TB_Revenue,TB_NonRevenue,TB_Deposit,TB_Closing,DateExported";
                        

                if (pFrom >= 0)
                {
                    // ROW_NUMBER counts from 1 in descending SalesReconID order. With pFrom = 1
                    // and a page size of 20, the filter is RowNum >= 1 AND RowNum < 21, which
                    // gives the 20 newest day-ends.
                    _SQL = _SQL + " FROM(SELECT ROW_NUMBER() OVER(ORDER BY SalesReconID DESC) AS RowNum, * FROM SdSalesRecon) AS DayEnds WHERE RowNum >= " + pFrom.ToString() + " AND RowNum < " + (pFrom + AppGlobal.mAcctDayEndCount).ToString() + " ORDER BY RowNum";
                }
                else
                {
                    _SQL = _SQL + " FROM SdSalesRecon AS DayEnds ORDER BY SalesReconID DESC";
                }
                
		        using (IDatabase sqlConn = DatabaseHandler.GetDatabaseHandler(AppGlobal.gConnectionSting))
		        {
				    sqlConn.CreateCommand(_SQL);
				    using (System.Data.Common.DbDataReader sqlRead = sqlConn.ExecuteReader())
		 	        {
				        while (sqlRead.Read()) 
                        {
                            DayEndDataTableModel newDayEnd = new DayEndDataTableModel();

					        SqlDateTime _Date, _DateExported;
					        // Only rows whose ID is non-negative or equal to AppGlobal.SDDateTime
					        // are turned into models. Other rows are skipped without an error.
					        int _ID = sqlConn.SQLGetId(sqlRead, 0);

					        if (_ID >= 0 || _ID == AppGlobal.SDDateTime) 
                            {
                                // The comparison ignores case and surrounding spaces. Any other
                                // value, including an empty one, is shown unchanged.
                                String _StockClosed = sqlConn.SQLGetString(sqlRead, 10);
                                if (!string.IsNullOrEmpty(_StockClosed) && _StockClosed.ToLower().Trim() == "x")
                                {
                                    _StockClosed = pSpecialText;
                                }

						        _Date = sqlConn.SQLGetDateTime(sqlRead, 9);
                                _DateExported = sqlConn.SQLGetDateTime(sqlRead, 16);

						        // An ID equal to AppGlobal.SDDateTime is shown as "0".
						        // DepositLedgerPrintReport uses the same rule for its label.
						        i = (_ID == AppGlobal.SDDateTime) ? 0 : _ID;
                                newDayEnd.ID = i.ToString();
                                
						        newDayEnd.DateClosed = sqlConn.SQLGetDateTime(sqlRead, 1).ToString();
						        newDayEnd.OpeningBalance = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 2));
						        newDayEnd.totalsales = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 5));
						        newDayEnd.totalexpenses = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 4));
						        newDayEnd.totalpayments = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 6));
						        newDayEnd.dayendtotal = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 7));
						        newDayEnd.closingbalance = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 3));
						        newDayEnd.CreatedUser = sqlConn.SQLGetString(sqlRead, 8);
						        // A date equal to SqlDateTime.MinValue is treated as "no date" and
						        // shown as an empty string rather than that minimum date.
						        newDayEnd.dateCreated = (_Date != SqlDateTime.MinValue) ? _Date.Value.ToString() : "";
						        newDayEnd.dateExported = (_DateExported != SqlDateTime.MinValue) ? _DateExported.Value.ToString() : "";
						        newDayEnd.StockClosed = _StockClosed;
                                newDayEnd.TBOpeningBalance = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 11));
						        newDayEnd.Revenue = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 12));
						        newDayEnd.NonRevenue = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 13));
						        newDayEnd.DepositActivity = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 14));
						        newDayEnd.TBClosingBalance = formatStringForDayEnd(sqlConn.SQLGetDecimal(sqlRead, 15));
						
						        DayEnds.Add(newDayEnd);
					        }
                        }
				    }
			    }
			    return DayEnds;
		    }
		    catch (Exception ex)
		    {
			    throw new Exception("Could not load Day-ends", ex);
		    }
        }

       
        /// <summary>
        /// Returns the SalesReconDate of the day-end with the highest SalesReconID. If the table is
        /// empty, it returns SqlDateTime.MinValue.Value, which callers can compare against to
        /// detect that no day-end exists.
        /// </summary>
        public static DateTime getLastDayEndDate()
        {
            DateTime _Result = SqlDateTime.MinValue.Value;

            try
            {
                String _SQL = "SELECT SalesReconDate FROM SdSalesRecon ORDER BY SalesReconID DESC";
                using (IDatabase sqlConn = DatabaseHandler.GetDatabaseHandler(AppGlobal.gConnectionSting))
                {
                    sqlConn.CreateCommand(_SQL);
                    using (System.Data.Common.DbDataReader sqlRead = sqlConn.ExecuteReader())
                    {
                        if (sqlRead.Read())
                        {
                            _Result = sqlConn.SQLGetDateTime(sqlRead, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load Month-end Date", ex);
            }

            return _Result;
        }

        /// <summary>
        /// Loads the ledger figures for one recon. The deposit and in-house opening balances are
        /// the closing balances of the previous recon, meaning the highest SalesReconID below
        /// pAccountingLedgerReconID. The debtor opening and closing balances and OpeningBalance
        /// come from the recon itself. If the ID does not exist, no row is read and a default
        /// struct is returned.
        /// </summary>
        public static Structs.AccountingReconStruct GetAccountingLedgerBalances(int pAccountingLedgerReconID)
        {
            Structs.AccountingReconStruct result = new Structs.AccountingReconStruct();
            try
            {
                // Table names are resolved through SdlCache.GetSharedTableName. NOLOCK reads
                // without taking shared locks, so the balances can include data that other
                // transactions have not yet committed. For the first recon the two subqueries find
                // no earlier row and return NULL.
                string _SQLCom = "SELECT (SELECT DepositLedger_Closing FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = (SELECT TOP 1 (SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R2 (NOLOCK) WHERE R2.SalesReconID < " +
                                 pAccountingLedgerReconID.ToString() + " ORDER BY R2.SalesReconID DESC)), (SELECT InHouseLedger_Closing FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = (SELECT TOP 1 (SalesReconID) FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " R2 (NOLOCK) WHERE R2.SalesReconID < " +
                                 pAccountingLedgerReconID.ToString() + " ORDER BY R2.SalesReconID DESC)), DebtorLedger_Opening, DebtorLedger_Closing, OpeningBalance FROM " + SdlCache.GetSharedTableName("SdSalesRecon") + " (NOLOCK) WHERE SalesReconID = " + pAccountingLedgerReconID.ToString();

                using (IDatabase sqlConnection = DatabaseHandler.GetDatabaseHandler(AppGlobal.gConnectionSting))
                {
                    sqlConnection.CreateCommand(_SQLCom);
                    using (System.Data.Common.DbDataReader sqlRead = sqlConnection.ExecuteReader())
                    {
                        // Only the first row is used. The WHERE clause on SalesReconID is meant to
                        // match at most one recon.
                        if (sqlRead.Read())
                        {
                            result.DepositLedgerOpening = sqlConnection.SQLGetDecimal(sqlRead, 0);
                            result.InHouseLedgerOpening = sqlConnection.SQLGetDecimal(sqlRead, 1);
                            result.DebtorLedgerOpening = sqlConnection.SQLGetDecimal(sqlRead, 2);
                            result.DebtorLedgerClosing = sqlConnection.SQLGetDecimal(sqlRead, 3);
                            result.OpeningBalance = sqlConnection.SQLGetDecimal(sqlRead, 4);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and rethrown, so the caller never receives default values
                // that look like a day-end with zero balances.
                Utils.WriteLog(ex, Utils.LogType.utlError);
                throw new Exception("Could not load ledger balances", ex);
            }
            return result;
        }

        /// <summary>
        /// Finds reservations that still owe charges and charges each one through
        /// SdhTransactionGenerate as the given user. It returns true if at least one charge was
        /// made and false if no reservation qualified.
        /// </summary>
        public static bool DayEndGenTransButton(int pActiveUserID)
        {
            bool _Result = false;
            SdlVenueInfo _Venue = SdlCache.ActiveVenue;

            try
            {
                // Selects active reservations that arrived on or before today and are neither
                // checked out nor void, and whose stay length in days exceeds their count of
                // non-zero, uncancelled transactions with ProductTypeType 0. For example, a 3-day
                // stay with 2 such transactions is selected, but with 3 it is not. Column 14 is
                // the group reservation's agent account.
                string _SQL = "SELECT ProductID,RateNameID,Adults,Child1,Child2,Child3,Conf_ReservationID,CustomRateID,DateArrival,DateDepart,IsConfRoom,ReservationID,Group_ReservationID,ChargeMaster,(SELECT G.Agent_AccountID FROM SdReservations G WHERE G.ReservationID=SdReservations.Group_ReservationID),Agent_AccountID,TempStorage FROM SdReservations WHERE SdReservations.IsActive=" + DatabaseHandler.SQLBoolean(true) + " AND SdReservations.DateArrival<=@DateArrival AND SdReservations.ReservationStatusID<>" + ((int)AppGlobal.SDReservationStatus.CheckedOut).ToString()
                              + " AND SdReservations.ReservationStatusID<>" + ((int)AppGlobal.SDReservationStatus.Void).ToString()
                              + " AND (DATEDIFF(dd, SdReservations.DateArrival, SdReservations.DateDepart) > (SELECT COUNT(*) FROM SdTransactions INNER JOIN SdlProducts ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdlProductTypes.ProductTypeType=" + 0 + " AND SdTransactions.Amount<>0 AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.TransferedFrom_ReservationID=SdReservations.ReservationID))";

                int _ChargeTo_ReservationID;
                List<Structs.ChargeInfo> _Charges = new List<Structs.ChargeInfo>();
                Structs.ChargeInfo _Charge;
                SdhTransactionGenerate _SdhTransGen = new SdhTransactionGenerate(true);

                using (IDatabase sqlConn = DatabaseHandler.GetDatabaseHandler(AppGlobal.gConnectionSting))
                {
                    sqlConn.CreateCommand(_SQL);
                    // Today's date is passed as a parameter rather than built into the SQL text,
                    // so the comparison does not depend on date formatting.
                    sqlConn.AddParameter("@DateArrival", DbType.DateTime, DateTime.Today.Date, System.Data.ParameterDirection.Input);
                    using (System.Data.Common.DbDataReader sqlRead = sqlConn.ExecuteReader())
                    {
                        while (sqlRead.Read())
                        {
                            _Charge = new Structs.ChargeInfo();
                            _Charge.ProductID = sqlConn.SQLGetId(sqlRead, 0);
                            _Charge.RateNameID = sqlConn.SQLGetId(sqlRead, 1);
                            _Charge.Adults = Convert.ToInt16(sqlRead[2]);
                            _Charge.Child1 = Convert.ToInt16(sqlRead[3]);
                            _Charge.Child2 = Convert.ToInt16(sqlRead[4]);
                            _Charge.Child3 = Convert.ToInt16(sqlRead[5]);
                            _Charge.ConfResID = sqlConn.SQLGetId(sqlRead, 6);
                            _Charge.CustomRateID = sqlConn.SQLGetId(sqlRead, 7);
                            _Charge.DateArrival = sqlConn.SQLGetDateTime(sqlRead, 8);
                            _Charge.DateDeparture = sqlConn.SQLGetDateTime(sqlRead, 9);
                            _Charge.IsConfRoom = Convert.ToBoolean(sqlRead[10]);
                            _Charge.Original_ReservationID = sqlConn.SQLGetId(sqlRead, 11);
                            _ChargeTo_ReservationID = sqlConn.SQLGetId(sqlRead, 12);

                            // When the reservation belongs to a group and ChargeMaster is set, the
                            // charge goes to the group reservation and the group's agent account.
                            // Otherwise it stays on the reservation itself and its own agent
                            // account.
                            if (_ChargeTo_ReservationID > 0 && Convert.ToBoolean(sqlRead[13]))
                            {
                                _Charge.ChargeTo_ReservationID = _ChargeTo_ReservationID;
                                _Charge.ChargeTo_AccountID = sqlConn.SQLGetId(sqlRead, 14);
                            }
                            else
                            {
                                _Charge.ChargeTo_ReservationID = _Charge.Original_ReservationID;
                                _Charge.ChargeTo_AccountID = sqlConn.SQLGetId(sqlRead, 15);
                            }
                            _Charge.DoSave = true;
                            _Charge.IsQuote = false;
                            _Charge.IsTempStorage = Convert.ToBoolean(sqlRead[16]);

                            // A missing rate name (zero or negative) falls back to the active
                            // venue's default reservation rate. The venue is read once before the
                            // loop.
                            if (_Charge.RateNameID <= 0)
                            {
                                _Charge.RateNameID = _Venue.DefaultReservationRateNameID;
                            }

                            _Charges.Add(_Charge);
                        }
                    }
                }


           
                // Charges are posted only after the reader and connection above have been
                // disposed. All candidates are collected first, so the charging work does not
                // overlap the open reader.
                foreach (Structs.ChargeInfo charge in _Charges)
                {
                    _SdhTransGen.ChargeReservation(charge, pActiveUserID, true, false);
                    _Result = true;
                }

                return _Result;
            }

            catch (Exception ex)
            {
                throw new Exception("Could not generate transactions", ex);
            }
        }

        /// <summary>
        /// A deposit received in this recon is a payment on a reservation that was captured in this
        /// recon and takes effect after the recon date, meaning it is paid in advance for a later
        /// stay. Note that this method takes the recon date before the previous date, while
        /// IsFromDepositsLedger takes them the other way round.
        /// </summary>
        public static bool TransIsDepositReceived(Structs.AccountingTransStruct pTran, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
        {
            if (pTran.PaymentTypeID <= 0) return false;
            if (pTran.ReconID != pReconID) return false;
            if (IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate)) return false;
            if (pTran.ReservationID <= 0) return false;
            if (pTran.EffectiveDate <= pReconDate) return false;
            return true;
        }
        /// <summary>
        /// Accepts a reservation payment that was captured in an earlier recon, has DebtorsDayEnd
        /// equal to this recon, and passes TransIsDepositApplied. TransIsDepositReceived and
        /// IsFromGuestLedger use this check to exclude such transactions.
        /// </summary>
        public static bool IsFromDepositsLedger(Structs.AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
        {
            if (pTran.PaymentTypeID <= 0) return false;
            if (pTran.ReservationID <= 0) return false;
            if (pTran.ReconID >= pReconID) return false;
            if (pTran.DebtorsDayEnd != pReconID) return false;
            if (!TransIsDepositApplied(pTran, pReconID, pReconDate, pPrevReconDate)) return false;
            return true;
        }
        /// <summary>
        /// Only transactions that pass TransIsDebtor are considered. Payments count when they were
        /// captured in an earlier recon and are not deposits-ledger transfers. Non-payments count
        /// unless they are expenses marked as refunds.
        /// </summary>
        public static bool IsFromGuestLedger(Structs.AccountingTransStruct pTran, int pReconID, DateTime pPrevReconDate, DateTime pReconDate)
        {
            if (!TransIsDebtor(pTran, false, pReconID))
                return false;
            if (pTran.PaymentTypeID > 0)
            {
                if (pTran.ReconID >= pReconID) return false;
                if (!TransIsDebtor(pTran, false, pReconID)) return false;
                if (IsFromDepositsLedger(pTran, pReconID, pPrevReconDate, pReconDate)) return false;
                return true;
            }
            else
            {
                if (isExpenses(pTran) && pTran.IsReFund) return false;
                return true;
            }
        }
        /// <summary>
        /// Checks whether an earlier-captured reservation payment moves out of deposits in this
        /// recon. Payments captured in this recon are never counted here.
        /// </summary>
        public static bool TransIsDepositApplied(Structs.AccountingTransStruct pTran, int pReconID, DateTime pReconDate, DateTime pPrevReconDate)
        {
            if (pTran.PaymentTypeID <= 0) return false;
            if (pTran.ReservationID <= 0) return false;
            if (pTran.ReconID == pReconID) return false;
            // If the effective date is still after this recon's date, the payment counts only when
            // it is a reversal whose DebtorsDayEnd is this recon, a later one, or 0.
            if (pTran.EffectiveDate > pReconDate) return (pTran.IsReversal && ((pTran.DebtorsDayEnd >= pReconID) || (pTran.DebtorsDayEnd == 0)));
            // Otherwise the effective date must fall after the previous recon date and on or
            // before this recon's date, and the payment must have been captured in an earlier
            // recon. For example, with a previous recon date D-1 and a recon date D, a payment
            // captured in recon 5 and effective on D counts for recon 6, while one effective on
            // D-1 does not.
            if (pTran.EffectiveDate <= pPrevReconDate) return false;
            if (pTran.ReconID >= pReconID) return false;            
            return true;
        }

        /// <summary>
        /// Convenience overload that discards the movement total and keeps the MinReconID check
        /// turned on.
        /// </summary>
        public static DayEndAnalysisClass.DepositLedgerModel DepositLedgerPrintReport(Structs.AccountingReconStruct pReportData, int pReconID)
        {
            decimal pMovement = 0;
            return DepositLedgerPrintReport(pReportData, pReconID, out pMovement);
        }
        /// <summary>
        /// Builds the deposit ledger summary: opening balance, deposits received, deposits applied,
        /// movement, and closing balance. When the recon comes before the first recon that has
        /// opening balances, no rows are built and ErrorMessage explains why. pMovement returns
        /// received plus applied.
        /// </summary>
        public static DayEndAnalysisClass.DepositLedgerModel DepositLedgerPrintReport(Structs.AccountingReconStruct pReportData, int pReconID, out decimal pMovement, bool pCheckMinReconID = true)
        {
            // pMovement is set to zero first, so the early returns without rows also report no
            // movement.
            pMovement = 0;
            List<DayEndAnalysisClass.DepositLedgerRow> DepositLedgerRows = new List<DayEndAnalysisClass.DepositLedgerRow>();
            int _MinReconID = pReportData.MinReconID;
            DepositLedgerLabel Labels = new DepositLedgerLabel();
            Labels.Date = pReportData.ReconDate.ToShortDateString();
            Labels.DpLabel = (pReconID == AppGlobal.SDDateTime ? 0 : pReconID).ToString();

            try
            {
                // Rows are built only when the recon is at or after MinReconID and is not
                // AppGlobal.SDNotFound. Passing pCheckMinReconID = false skips both checks.
                if ((_MinReconID <= pReconID && pReconID != AppGlobal.SDNotFound) || !pCheckMinReconID)
                {
                    DepositLedgerRow openingRow = new DepositLedgerRow();
                    openingRow.OBHeader = "Opening Balance";
                    openingRow.Tag = new TagStruct { Description = "Opening Balance"};
                    openingRow.FontBold = true;
                    openingRow.Folio = string.Empty;
                    openingRow.EffectiveDate = string.Empty;
                    openingRow.CaptureDate = string.Empty;

                    // A positive opening balance is shown in the CR column. Zero or negative
                    // balances go in DR, so a zero opening shows "0.00" under DR.
                    if (pReportData.DepositLedgerOpening > 0)
                    {
                        openingRow.DR = string.Empty;
                        openingRow.CR = formatStringForDayEnd(pReportData.DepositLedgerOpening);
                    }
                    else
                    {
                        openingRow.DR = formatStringForDayEnd(pReportData.DepositLedgerOpening);
                    }                            
                    DepositLedgerRows.Add(openingRow);

                    DepositLedgerRow receivedRow = new DepositLedgerRow();
                    decimal receivedAmount = 0;
                    decimal appliedAmount = 0;

                    // Received and applied are summed in separate passes over the same list with
                    // their own predicates. A transaction can be counted in both only if both
                    // predicates accept it.
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pReportData.Transactions[i].PaymentTypeID > 0 && TransIsDepositReceived(pReportData.Transactions[i], pReconID, pReportData.ReconDate, pReportData.PrevReconDate))
                            {
                                receivedAmount = receivedAmount + pReportData.Transactions[i].Amount;
                            }
                        }
                    }
                    receivedRow.OBHeader = "Deposits Received";
                    TagStruct receivedTag = new TagStruct { Description = "Deposits Received", DepositsReceived = true };
                    receivedRow.FontBold = false;
                    receivedRow.Tag = receivedTag;
                    receivedRow.Folio = string.Empty;
                    receivedRow.EffectiveDate= string.Empty;
                    receivedRow.CaptureDate = string.Empty;
                    // The received total is always shown in DR and the applied total always in CR,
                    // whatever their sign. Movement and closing choose their column by sign.
                    receivedRow.DR = formatStringForDayEnd(receivedAmount);
                    DepositLedgerRows.Add(receivedRow);

                    DepositLedgerRow appliedRow = new DepositLedgerRow();
                    if (pReportData.Transactions != null && pReportData.Transactions.Count > 0)
                    {
                        for (int i = 0; i < pReportData.Transactions.Count; i++)
                        {
                            if (pReportData.Transactions[i].PaymentTypeID > 0 && TransIsDepositApplied(pReportData.Transactions[i], pReconID, pReportData.ReconDate, pReportData.PrevReconDate))
                            {
                                appliedAmount = appliedAmount + pReportData.Transactions[i].Amount;
                            }
                        }
                    }
                    appliedRow.OBHeader = "Deposits Applied";
                    TagStruct appliedTag = new TagStruct { Description = "Deposits Applied", DepositsApplied = true };
                    appliedRow.Tag = appliedTag;
                    appliedRow.Folio = string.Empty;
                    appliedRow.EffectiveDate = string.Empty;
                    appliedRow.CaptureDate = string.Empty;
                    appliedRow.FontBold = false;
                    appliedRow.DR = string.Empty;
                    appliedRow.CR = formatStringForDayEnd(appliedAmount);
                    DepositLedgerRows.Add(appliedRow);

                    DepositLedgerRow movementRow = new DepositLedgerRow();
                    movementRow.OBHeader = "Movement";
                    TagStruct movementTag = new TagStruct { Description = "Movement"};
                    movementRow.Tag = movementTag;
                    movementRow.FontBold = true;
                    movementRow.Folio = string.Empty;
                    movementRow.CaptureDate = string.Empty;
                    movementRow.EffectiveDate= string.Empty;

                    // Movement is received plus applied, and a total of zero or more goes in CR.
                    // For example, received 200 and applied -150 give a movement of 50, shown in
                    // CR.
                    if ((receivedAmount + appliedAmount) >= 0)
                    {
                        movementRow.DR = string.Empty;
                        movementRow.CR = formatStringForDayEnd(receivedAmount + appliedAmount);
                    }
                    else
                    {
                        movementRow.DR = formatStringForDayEnd(receivedAmount + appliedAmount);
                    }
                    DepositLedgerRows.Add(movementRow);

                    DepositLedgerRow closingRow = new DepositLedgerRow();
                    // This value is returned to the caller. It equals the movement shown in the
                    // row above.
                    pMovement = receivedAmount + appliedAmount;
                    closingRow.OBHeader = "Closing Balance";
                    TagStruct closingTag = new TagStruct { Description = "Closing Balance" };
                    closingRow.Tag = closingTag;
                    closingRow.FontBold = true;
                    closingRow.Folio = string.Empty;
                    closingRow.CaptureDate = string.Empty;
                    closingRow.EffectiveDate= string.Empty;

                    // The closing balance is the opening balance plus the movement. With an
                    // opening of 500 and a movement of 50, the closing balance is 550, shown in
                    // CR. A negative result is shown in DR.
                    if ((pReportData.DepositLedgerOpening + receivedAmount + appliedAmount) >= 0)
                    {
                        closingRow.DR = string.Empty;
                        closingRow.CR = formatStringForDayEnd(pReportData.DepositLedgerOpening + receivedAmount + appliedAmount);
                    }
                    else
                    {
                        closingRow.DR = formatStringForDayEnd(pReportData.DepositLedgerOpening + receivedAmount + appliedAmount);
                    }
                    DepositLedgerRows.Add(closingRow);

                }
                else if (_MinReconID > 0)
                {
                    // A positive MinReconID above the requested recon means opening balances start
                    // later. The model is returned with labels, an empty row list, and a message
                    // naming the first usable day-end.
                    DepositLedgerModel result = new DepositLedgerModel();
                    result.Labels = Labels;
                    result.Rows = DepositLedgerRows;
                    result.ErrorMessage = "No information for this day-end. opening balances start on day-end number" + _MinReconID.ToString();

                    return result;
                }
                else if (_MinReconID == AppGlobal.SDNotFound)
                {
                    // A MinReconID of AppGlobal.SDNotFound means no opening balance was ever
                    // recorded. Any other value that reaches this point falls through with empty
                    // rows and no error message.
                    return new DayEndAnalysisClass.DepositLedgerModel { Labels = Labels, Rows = DepositLedgerRows, ErrorMessage = "No opening balance is set" };
                }

                DepositLedgerModel result2 = new DepositLedgerModel();
                result2.Labels = Labels;
                result2.Rows = DepositLedgerRows;
                result2.ErrorMessage = string.Empty;

                return result2;
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get data for the deposit ledgers", ex);
            }
        }
        
        /// <summary>
        /// Expands a "Deposits Received" or "Deposits Applied" summary row into one row per
        /// transaction. The report data for pReconID is reloaded rather than taken from the caller.
        /// A row whose tag has neither flag set returns an empty list.
        /// </summary>
        public static List<DayEndAnalysisClass.DepositLedgerRow> DepositLedgerPrintReportSubItems(DayEndAnalysisClass.DepositLedgerRow pItem, int pReconID)
        {
            List<DayEndAnalysisClass.DepositLedgerRow> subItems = new List<DayEndAnalysisClass.DepositLedgerRow>();
            DayEndAnalysisClass.DepositLedgerRow item;

            Structs.AccountingReconStruct reportData = SdlMonthEnds.GetDepositLedgerReportData(pReconID, true);
            DayEndAnalysisClass.TagStruct tag = pItem.Tag;

            if (pItem.Tag.Description == tag.Description && reportData.Transactions != null && reportData.Transactions.Count > 0)
            {
                for (int i = 0; i < reportData.Transactions.Count; i++)
                {
                    // The tag flags decide which predicate is used. This matches the summation in
                    // DepositLedgerPrintReport, so the detail rows add up to the summary amount.
                    if ((tag.DepositsReceived && TransIsDepositReceived(reportData.Transactions[i], pReconID, reportData.ReconDate, reportData.PrevReconDate))
                        || (tag.DepositsApplied && TransIsDepositApplied(reportData.Transactions[i], pReconID, reportData.ReconDate, reportData.PrevReconDate)))
                    {
                        item = new DayEndAnalysisClass.DepositLedgerRow();
                        // The two leading spaces indent the detail rows beneath their parent row.
                        item.Description = "  " + reportData.Transactions[i].Description;
                        TagStruct item_tag = new TagStruct();
                        // Appending the TransactionID keeps each sub-row's tag description unique,
                        // for example "Deposits Applied - 1234".
                        item_tag.Description = tag.Description + " - " + reportData.Transactions[i].TransactionID.ToString();
                        item_tag.DepositsApplied = tag.DepositsApplied;
                        item_tag.DepositsReceived = tag.DepositsReceived;
                        item_tag.ReservationID = reportData.Transactions[i].ReservationID;
                        item_tag.AccountID = reportData.Transactions[i].AccountID;

                        item.Tag = item_tag;


                        item.FontBold = false;
                        string _RefNumber = string.Empty;
                        if (reportData.Transactions[i].ReservationID > 0)
                        {
                            _RefNumber = reportData.Transactions[i].ReservationID.ToString();
                        }
                        item.Folio = _RefNumber;
                        item.CaptureDate= reportData.Transactions[i].CreatedDate.ToShortDateString();
                        item.EffectiveDate= reportData.Transactions[i].EffectiveDate.ToShortDateString();
                        // Applied rows show their amount in CR and received rows in DR, the same
                        // columns as the parent summary rows.
                        if (tag.DepositsApplied)
                        {
                            item.DR = string.Empty;
                            item.CR = formatStringForDayEnd(reportData.Transactions[i].Amount);
                        }
                        else
                        {
                            item.DR = formatStringForDayEnd(reportData.Transactions[i].Amount);
                        }
                        item.TransTypeID = tranType.payments;
                        // SubRowDropDownName links each detail row back to its parent summary row
                        // through the parent's tag description.
                        item.SubRowDropDownName = pItem.Tag.Description;
                        subItems.Add(item);
                    }
                }
            }
            return subItems;
        }
        
        /// <summary>
        /// Convenience overload that discards the movement output and passes true as the final
        /// argument.
        /// </summary>
        public static DayEndAnalysisClass.GuestLedgerModel GuestLedgerPrintReport(Structs.AccountingReconStruct pReportData, int pReconID)
        {
            decimal pMovement = 0;
            return GuestLedgerPrintReport(pReportData, pReconID, out pMovement, true);
        }
    }
}
