/*
 * Builds the general-ledger section of a report in a spreadsheet view, and loads the reservation
 * data it draws on, through SQL run against the active venue. printGLHeader writes a bold title
 * row and a column-heading row. getString queries one GL account's transaction tax and amount sums
 * and writes them as a row. printGLTotals writes the running sums and clears them. These methods
 * share the form's cursor fields mRow and mCol and the sums mTotalTax and mTotalAmount, so a
 * totals row reports whatever getString added since the last totals call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;
using SharedUtils;




namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    using SdlCache = JalvaVel.SdlCache;
    public partial class SuhInvoices : FormTemplate
    {
        #region " Print Commands  "

        /// <summary>
        /// Writes the section title in column 1 and the four column headings on the next row, both
        /// bold, and leaves mRow on the first data row below them.
        /// </summary>
        private void printGLHeader(string pName)
        {
            mCol = 1;

            mExcelView.setRowFontBold(mRow);
            // The post-increment moves down to the headings row, while mCol stays 1, so the
            // headings start in the same column as the title.
            mExcelView.setCellValue(mRow++, mCol, pName);

            mExcelView.setRowFontBold(mRow);
            mExcelView.setCellValue(mRow, mCol++, "Name");


            mExcelView.setCellValue(mRow, mCol++, "Excluding Tax");
            mExcelView.setCellValue(mRow, mCol++, "Tax");
            mExcelView.setCellValue(mRow++, mCol++, "Amount");
        }

        /// <summary>
        /// Writes a bold Totals row, leaves one blank row and zeroes the tax and amount sums for
        /// the next section. The excluding-tax figure is derived as amount minus tax: for example,
        /// 230 amount and 30 tax give 200.
        /// </summary>
        private void printGLTotals()
        {
            var tExclamountWTax = this.mTotalAmount - this.mTotalTax;
            mCol = 1;
            mExcelView.setRowFontBold(mRow);

            // Right-aligns the label cell so it sits next to the figures.
            mExcelView.setCellAlignment(mRow,mCol , System.Windows.Forms.HorizontalAlignment.Right);
            mExcelView.setCellValue(mRow, mCol++, "Totals");
            mExcelView.setCellValue(mRow, mCol++, tExclamountWTax);
            mExcelView.setCellValue(mRow, mCol++, mTotalTax);
            mExcelView.setCellValue(mRow++, mCol++, mTotalAmount);
            // A second increment leaves an empty row between this section and whatever is written
            // next.
            mRow++;
            mTotalAmount = mTotalTax = 0;
           
        }

        /// <summary>
        /// Sums tax and amount over non-cancelled transactions on non-cancelled invoices of the
        /// active venue between mStartDate and mEndDate, for one GL account. It adds the sums to
        /// the running totals and writes a row when the amount is not zero. pFieldName names the
        /// column that links transactions to SdlGLCodes, and pIsSpecified picks whether to match
        /// the codes mapped to pGLName or the codes mapped to no account.
        /// </summary>
        private void getString(string pFieldName, string pGLName,bool pIsSpecified)
        {
            decimal tAmount = 0;
            decimal tTax1 = 0;
            decimal tExclamountWTax = 0;
            string tString = "";
            string tGLCheck = "";
            string dateFilter = "";

           
            // The effective-date option filters invoices by issue date; otherwise they are
            // filtered by creation date.
            if (this.rdoEffectiveDate.Checked == true )
            {
                dateFilter = " AND SdInvoices.IssueDate>=@StartDate AND SdInvoices.IssueDate<=@EndDate ";
            }
            else
            {
                dateFilter = " AND SdInvoices.DateCreated>=@StartDate AND SdInvoices.DateCreated<=@EndDate ";
            }

            if (pIsSpecified == true)
            {
                // Matches transactions whose code is among those mapped to @GLName.
                tGLCheck = " SdTransactions. " + pFieldName + " IN  (SELECT SdlGLCodes." + pFieldName + " FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.GLAccount = @GLName ) ";
            }
            else
            {
                // Catches transactions whose code is mapped to no GL account. The subquery drops
                // nulls because, in SQL, a NOT IN list holding a null matches no row. While the
                // list is not empty, a transaction whose own code is null also fails NOT IN and is
                // left out.
                tGLCheck = " SdTransactions." + pFieldName + " NOT IN  (SELECT SdlGLCodes." + pFieldName + " FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes." + pFieldName + " is not null AND SdlGLCodes.GLAccount IS NOT NULL) ";
            }


            try
            {
                // The invoice joins are outer joins, but the IsCancelled and InvoiceID IS NOT NULL
                // conditions keep only transactions linked to an invoice. Transactions with a
                // Cancel_TransactionID set are dropped.
                tString = "SELECT SUM(SdTransactions.Tax1), SUM(SdTransactions.Amount) "
                + " FROM SdTransactions (NOLOCK) "
                + " LEFT OUTER JOIN  SxInvoiceTransaction (NOLOCK) ON "
                    + " SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID"
                + " LEFT OUTER JOIN SdInvoices (NOLOCK) "
                + " ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID"
                + " WHERE " + tGLCheck 
                + dateFilter 
                + " AND SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) 
                + " AND SdInvoices.InvoiceID IS NOT NULL "
                + " AND SdInvoices.VenueID=" + SdlCache.ActiveVenueID
                + " AND SdTransactions.Cancel_TransactionID IS NULL"
                + " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID;

                List<BelraBex.Structs.DBParam> tParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam tParam = new BelraBex.Structs.DBParam();

                tParam.Name = "@StartDate";
                tParam.DBType = System.Data.DbType.DateTime;
                // The start is cut to midnight so the whole first day is included; the end value
                // is passed with whatever time mEndDate holds.
                tParam.Value = mStartDate.Date;
                tParams.Add(tParam);

                tParam = new BelraBex.Structs.DBParam();

                tParam.Name = "@EndDate";
                tParam.DBType = System.Data.DbType.DateTime;
                tParam.Value = mEndDate;
                tParams.Add(tParam);

                // @GLName is referenced only by the specified branch, so it is added only there; a
                // null name is sent as DBNull.
                if (pIsSpecified == true)
                {
                    tParam = new BelraBex.Structs.DBParam();

                    tParam.Name = "@GLName";
                    tParam.DBType = System.Data.DbType.String;
                    tParam.Value = (object)pGLName ?? DBNull.Value;
                    tParams.Add(tParam);
                }

                DataSet tDataSet2 = SdlDB.DBServer.GetDataSet2(tString, tParams);
                DataTable tDataTable2 = SdlDB.GetDataSetTable(tDataSet2);

                // With no GROUP BY, the query yields a single aggregate row, so this loop runs
                // once.
                for (int i = 0; i < tDataTable2.Rows.Count; i++)
                {
                    mCol = 1;
                    DataRow tRow = tDataTable2.Rows[i];
                    tTax1 = SdlDB.SQLGetDecimal(tRow.ItemArray[0]);
                    tAmount = SdlDB.SQLGetDecimal(tRow.ItemArray[1]);
                    // For example, Amount 115 and Tax1 15 give 100 excluding tax.
                    tExclamountWTax = tAmount - tTax1;

                    mTotalExclTax+= tExclamountWTax;
                    mTotalTax += tTax1;
                    mTotalAmount += tAmount;
                    // The totals are updated before this check, so a zero-amount result still adds
                    // its tax to the totals while printing no row, and mRow advances only when a
                    // row is written.
                    if (tAmount != 0)
                    {
                        mExcelView.setCellValue(mRow, mCol++, pGLName);
                        mExcelView.setCellValue(mRow, mCol++, tExclamountWTax);
                        mExcelView.setCellValue(mRow, mCol++, tTax1);
                        mExcelView.setCellValue(mRow++, mCol++, tAmount);
                    }

                }
            }
            catch (Exception ex)
            {
                // Rethrows with the same message, keeping the original as the inner exception.
                throw new Exception(ex.Message, ex);
            }



        }

        /// <summary>
        /// Returns the distinct GL account names that have a non-null value in column pFieldName,
        /// ordered and trimmed, or null when there are none. It counts first to size the array,
        /// then fills the array from a second query with the same filter, so both queries must
        /// yield the same number of rows.
        /// </summary>
        private string[] getDistinctGLArray(string pFieldName)
        {
            string[] tString = null;
            int tCounter = 0;
            int tTotalRows = 0;
            string tCmd;
            try
            {

                tCmd = " SELECT COUNT (DISTINCT  GLAccount)"
                    + " FROM SdlGLCodes (NOLOCK) "
                    + " WHERE " + pFieldName + " IS NOT NULL AND GLAccount IS NOT NULL ";
                DataTable tDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tCmd));

                // SQL Server's COUNT returns int; any other type leaves the count at zero, and the
                // method then returns null.
                if (tDataTable.Rows[0].ItemArray[0].GetType() == typeof(Int32))
                {
                    tTotalRows = System.Convert.ToInt32(tDataTable.Rows[0].ItemArray[0]);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }


            if (tTotalRows > 0)
            {
                try
                {
                    tCmd = " SELECT DISTINCT GLAccount"
                    + " FROM SdlGLCodes (NOLOCK) "
                        + " WHERE " + pFieldName + " IS NOT NULL AND GLAccount IS NOT NULL "
                    + " ORDER BY GLAccount ";

                    // The array length comes from the count above; tCounter indexes it in the
                    // order the rows arrive.
                    tString = new string[tTotalRows];
                    foreach (DataRow tRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(tCmd)).Rows)
                    {
                        tString[tCounter] = SdlDB.SQLGetString(tRow.ItemArray[0]).Trim();
                        tCounter++;
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message, ex);
                }

            }
            return tString;
        }

        #region " get data helper functions  "




        #endregion

        /// <summary>
        /// Lists id pairs for active, non-blocked, non-conference reservations of the active venue
        /// that have a product and whose arrival falls in the range, ordered by arrival. With
        /// isConf true, it takes reservations belonging to a conference and returns the conference
        /// reservation id; otherwise it takes standalone reservations and returns their own id.
        /// </summary>
        private List<FunctionIDProductID> getAccConfProdDetails(bool isConf, DateTime pStartDate, DateTime pEndDate)
        {
            List<FunctionIDProductID> tAccConfProdList = new List<FunctionIDProductID>();
            FunctionIDProductID tTempAcc = new FunctionIDProductID();
            string tString = "";
            try
            {
                if (isConf)
                {
                    tString = "SELECT SdReservations.Conf_ReservationID, SdReservations.ProductID "
                      + " FROM SdReservations (NOLOCK) "
                      + " INNER JOIN SdlProducts (NOLOCK) ON SdlProducts.ProductID =  SdReservations.ProductID "
                      + " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate ) "
                      +" AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true)
                      + " AND SdReservations.VenueID= " + SdlCache.ActiveVenueID
                      + " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false)
                      + " AND SdReservations.Conf_ReservationID IS NOT NULL "
                      + " AND SdReservations.ProductID IS NOT NULL "
                      + " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked
                      + " ORDER BY SdReservations.DateArrival";
                }
                else
                {
                    tString = "SELECT SdReservations.ReservationID, SdReservations.ProductID "
                       + " FROM SdReservations (NOLOCK) "
                       + " INNER JOIN SdlProducts (NOLOCK) ON SdlProducts.ProductID =  SdReservations.ProductID "
                       + " WHERE (SdReservations.DateArrival >= @StartDate AND SdReservations.DateArrival <= @EndDate ) "
                       + " AND SdReservations.IsActive = " + SdlDB.SQLBoolean(true)
                       + " AND SdReservations.VenueID = " + SdlCache.ActiveVenueID
                       + " AND SdReservations.IsConference = " + SdlDB.SQLBoolean(false)
                       + " AND SdReservations.Conf_ReservationID IS NULL "
                       + " AND SdReservations.ProductID IS NOT NULL "
                       + " AND SdReservations.ReservationStatusID <> " + (int)BelraBex.Enums.ReservationStatusConsts.Blocked
                       + " ORDER BY SdReservations.DateArrival";
                }

                List<BelraBex.Structs.DBParam> tParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam tParam = new BelraBex.Structs.DBParam();


                tParam.Name = "@StartDate";
                tParam.DBType = System.Data.DbType.DateTime;
                // The start is truncated to midnight and the end is passed unchanged, as in
                // getString.
                tParam.Value = pStartDate.Date;
                tParams.Add(tParam);

                tParam = new BelraBex.Structs.DBParam();

                tParam.Name = "@EndDate";
                tParam.DBType = System.Data.DbType.DateTime;
                tParam.Value = pEndDate;
                tParams.Add(tParam);

                DataSet tDataSet = SdlDB.DBServer.GetDataSet2(tString, tParams);
                DataTable tDataTable = SdlDB.GetDataSetTable(tDataSet);

                foreach (DataRow tRow in tDataTable.Rows)
                {
                    // Either the conference id or the reservation id, depending on isConf, goes
                    // into mFunctionID; the product id goes into mProductID.
                    tTempAcc.mFunctionID = SdlDB.SQLGetId(tRow.ItemArray[0]);
                    tTempAcc.mProductID = SdlDB.SQLGetId(tRow.ItemArray[1]);
                    tAccConfProdList.Add(tTempAcc);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
            return tAccConfProdList;
        }
        #endregion
    }
}
