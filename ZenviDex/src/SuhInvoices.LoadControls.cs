/*
 * Builds Excel report rows for invoice reports and sets up the report's parameter form. The
 * wrappers build SQL join and filter fragments, then pass them with the form's dates and a
 * cancelled flag to getInvTransactions. That method runs one parameterized query and writes one
 * block per invoice into mExcelView, moving the shared mRow/mCol cursor as it goes. loadControls
 * sizes the form and shows controls for mReportName, and loadMyComboBox fills the entity combo box
 * for aged analysis from SdlCache.Accounts. The aged-analysis helpers write a temporary sort-key
 * column, then sort on it and delete it, so both must choose the same column.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;

namespace ZenviDex
{
    using System.Data;

    public partial class SuhInvoices : FormTemplate
    {
        /// <summary>
        /// Copies the chosen item's ID and description into mMyComboBoxID and mMyComboBoxName. When
        /// the selection is cleared, SelectedItem is null and the old values are kept. The cast
        /// works because loadMyComboBox only adds myComboBoxItem objects.
        /// </summary>
        void MyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (MyComboBox.SelectedItem != null)
            {
                myComboBoxItem myItem; myItem = (myComboBoxItem)MyComboBox.SelectedItem;
                mMyComboBoxID = myItem.mID;
                mMyComboBoxName = myItem.mDesc;
            }
        }

        #region ExcelFunctions

        /// <summary>
        /// Active invoices need no extra join or filter. With pIsCancelled false,
        /// getInvTransactions also drops invoice-transaction links that are themselves flagged
        /// cancelled.
        /// </summary>
        private void ActiveInvoices()
        {
            string WhereStr = "";
            string JoinStr = "";
            getInvTransactions(mStartDate, mEndDate, WhereStr, JoinStr, false);
        }

        /// <summary>
        /// Same as ActiveInvoices, but selects invoices flagged cancelled. With pIsCancelled true,
        /// the filter on cancelled invoice-transaction links is not applied.
        /// </summary>
        private void CancelledInvoices()
        {
            string WhereStr = "";
            string JoinStr = "";
            getInvTransactions(mStartDate, mEndDate, WhereStr, JoinStr, true);
        }

        /// <summary>
        /// Keeps only invoices whose account type is Agent or TravelAgent. The fragments start with
        /// a space or " AND" because getInvTransactions pastes them straight after its own ON and
        /// date clauses.
        /// </summary>
        private void getDetailedAccountInvoices(bool pIsCancelled)
        {
            string WhereStr = "";
            string JoinStr = "";
            // The shared table name is looked up in SdlCache for each use, so the join and the
            // filter below name the same table.
            JoinStr = " LEFT OUTER JOIN " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +


                " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            // The OR is wrapped in brackets so it binds only the two type tests and not the date
            // clause it is appended to.
            WhereStr = " AND SdInvoices.AccountID IS NOT NULL " +
                " AND ( " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = " + ((int)BelraBex.Enums.AccountType.Agent).ToString() +
                " OR " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = " + ((int)BelraBex.Enums.AccountType.TravelAgent).ToString() + " ) ";
            getInvTransactions(mStartDate, mEndDate, WhereStr, JoinStr, pIsCancelled);
        }

        /// <summary>
        /// Complement of getDetailedAccountInvoices: keeps accounts of any type except Agent and
        /// TravelAgent. If the left join finds no account row, AccountTypeID is null and the SQL
        /// &lt;&gt; test is not true, so those invoices are dropped too.
        /// </summary>
        private void getDetailedCompanyInvoices(bool pIsCancelled)
        {
            string WhereStr = "";
            string JoinStr = "";
            JoinStr = " LEFT OUTER JOIN " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdInvoices.AccountID " +


                " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";
            WhereStr = " AND SdInvoices.AccountID IS NOT NULL " +
                " AND " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + ((int)BelraBex.Enums.AccountType.Agent).ToString() +
                " AND " + JalvaVel.SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> " + ((int)BelraBex.Enums.AccountType.TravelAgent).ToString() + "";

            getInvTransactions(mStartDate, mEndDate, WhereStr, JoinStr, pIsCancelled);
        }

        /// <summary>
        /// Writes one block per invoice into mExcelView, starting at the current mRow: a bold
        /// header with the invoice number, an info line, one row per transaction with its amount,
        /// and a bold Total row followed by a blank row. pWhereStr and pJoinStr must be empty or
        /// begin with a separator, because they are concatenated directly into the SQL.
        /// </summary>
        private void getInvTransactions(DateTime pStartDate, DateTime pEndDate, string pWhereStr, string pJoinStr, bool pIsCancelled)
        {
            decimal amount;
            amount = 0M;
            int invoiceID = 0;
            int currID = 0;
            decimal total;
            total = 0M;
            string sSQL;
            string _whereClause = "";
            // The date radio buttons choose which invoice date the range filters on: IssueDate for
            // effective date, DateCreated for capture date, and CancelDate for cancelled.
            if (rdoEffectiveDate.Checked)
            {
                _whereClause = " SdInvoices.IssueDate >=@StartDate AND SdInvoices.IssueDate <=@EndDate ";
            }
            else if (rdoCaptureDate.Checked)
            {
                _whereClause = " SdInvoices.DateCreated >=@StartDate AND SdInvoices.DateCreated  <=@EndDate ";
            }
            else if (rdoCancelled.Checked)
            {
                _whereClause = "SdInvoices.CancelDate >=@StartDate  AND SdInvoices.CancelDate <=@EndDate ";
            }
            try
            {
                // Rows are read by position below, so the column order is fixed: 0 id, 1 invoice
                // comments, 2 created, 3 creator, 4 cancel date, 5 canceller, 6 reason, 7
                // transaction comments, 8 amount. Both user columns are aliased UserName, which
                // does no harm because they are read by index. Ordering by InvoiceID first keeps
                // each invoice's rows together, and the grouping loop depends on that.
                sSQL = "SELECT SdInvoices.InvoiceID, SdInvoices.Comments, " +
                    "SdInvoices.DateCreated, " +
                    " (SELECT (SdUsers.Firstname + ' ' + SdUsers.LastName) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdInvoices.UserID) AS UserName, " +
                    "SdInvoices.CancelDate, " +
                    " (SELECT (SdUsers.Firstname + ' ' + SdUsers.LastName) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdInvoices.Cancel_UserID) AS UserName, " +
                    "SdInvoices.CancelReason, " +
                    " SdTransactions.Comments, SxInvoiceTransaction.Amount " +
                     "FROM SdTransactions  " +
                     "INNER JOIN SxInvoiceTransaction (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID " +
                     "INNER JOIN SdInvoices (NOLOCK) ON SdInvoices.InvoiceID = SxInvoiceTransaction.InvoiceID" + pJoinStr +
                    " WHERE SdInvoices.IsCancelled =  " + JalvaVel.SdlDB.SQLBoolean(pIsCancelled) + " AND " + _whereClause + pWhereStr +
                     (!pIsCancelled ? " AND SxInvoiceTransaction.IsCancelled = " + JalvaVel.SdlDB.SQLBoolean(false) : "") +
                       " ORDER BY SdInvoices.InvoiceID,SdTransactions.ProductID,SdTransactions.LevyID, " +
                     "SdTransactions.ExpenseTypeID,SdTransactions.PaymentTypeID";

                List<BelraBex.Structs.DBParam> dbParam = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam param;

                param = new BelraBex.Structs.DBParam();
                param.Name = "@StartDate";
                param.DBType = DbType.DateTime;
                // Time of day is dropped, so the range starts at midnight of the start date.
                param.Value = pStartDate.Date;
                dbParam.Add(param);

                param = new BelraBex.Structs.DBParam();
                param.Name = "@EndDate";
                param.DBType = DbType.DateTime;
                // Extends the end to the last second of its day. An end value of the 5th at 14:30
                // becomes the 5th at 23:59:59, so invoices from that whole day are included.
                param.Value = pEndDate.Date.AddDays(1).AddSeconds(-1);
                dbParam.Add(param);

                foreach (DataRow dr in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sSQL, dbParam)).Rows)
                {
                    // The loop detects a new invoice by comparing against currID. currID starts at
                    // 0, so the first row does not close a previous block. This only works while
                    // invoice ids are never 0.
                    invoiceID = SdlDB.SQLGetId(dr[0]);
                    if (invoiceID != currID)
                    {
                        if (currID != 0)
                        {
                            // Closes the previous invoice with a bold Total row in columns 1 and
                            // 2. It resets total and moves mRow down twice, which leaves one blank
                            // row between blocks.
                            mCol = 1;
                            mExcelView.setRowFontBold(mRow);
                            mExcelView.setCellValue(mRow, mCol, "Total");
                            mCol++;
                            mExcelView.setCellValue(mRow, mCol, total);
                            mCol++;
                            total = 0;
                            mRow++;
                            mRow++;
                        }
                        // The header row is bold at size 9. The next row joins the invoice
                        // comments, the creation date formatted dd/MM/yyyy and the creator's name.
                        mCol = 1;
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setRowFontSize(mRow, 9);
                        mExcelView.setCellValue(mRow, mCol, "Invoice No. " + invoiceID.ToString());
                        mRow++;
                        mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[1]).Trim() + " - Generated on : " + SdlDB.SQLGetDateTime(dr[2]).ToString("dd/MM/yyyy") + " - By: " +
                            SdlDB.SQLGetString(dr[3]).Trim());
                        mCol = 1;
                        mRow++;
                        // The cancellation line uses columns 4 to 6. It is shown only when the
                        // cancel-date radio is checked, not according to pIsCancelled.
                        if (rdoCancelled.Checked)
                        {
                            mCol = 1;
                            mExcelView.setCellValue(mRow, mCol, "Cancelled on : " + SdlDB.SQLGetDateTime(dr[4]).ToString("dd/MM/yyyy") + " - By: " +
                            SdlDB.SQLGetString(dr[5]).Trim() + " - Reason: " + SdlDB.SQLGetString(dr[6]).Trim());
                            mRow++;
                        }
                    }
                    // Each transaction row puts its comments in column 1 and its amount in column
                    // 2, and the amount is added to the running total. Example: invoice 7 with
                    // amounts 10 and 5, then invoice 9 with 3, writes: header, info, 10, 5, Total
                    // 15, blank, header, info, 3, Total 3, blank.
                    mCol = 1;
                    mExcelView.setCellValue(mRow, mCol, SdlDB.SQLGetString(dr[7]).Trim());
                    mCol++;
                    amount = SdlDB.SQLGetDecimal(dr[8]);
                    mExcelView.setCellValue(mRow, mCol, amount);
                    mCol++;
                    total += SdlDB.SQLGetDecimal(dr[8]);
                    mRow++;
                    currID = invoiceID;
                }//end dataset
                // The last invoice has no following id change, so its total is written here. On an
                // empty result currID stays 0, nothing is written and mRow is unchanged.
                if (currID != 0)
                {
                    mCol = 1;
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, mCol, "Total");
                    mCol++;
                    mExcelView.setCellValue(mRow, mCol, total);
                    mCol++;
                    total = 0;
                    mRow++;
                    mRow++;
                }
            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as
                // InnerException.
                throw new Exception(e.Message, e);
            }
        }

        #endregion ExcelFunctions


        #region SdBase functions

        /// <summary>
        /// Lays out the parameter form for mReportName. It first sets a default height of 255 and
        /// hides the summary group, the entity group and the cost-of-sales box. The switch then
        /// resizes the form and shows controls again. Reports not listed keep this default layout.
        /// </summary>
        private void loadControls()
        {
            this.Height = 255;
            SummarisedGroupBox.Visible = EntityGroupBox.Visible = this.chbCostOfSales.Visible = false;

            // These four cancelled-report types show the cancel-date option, so the range can be
            // filtered on CancelDate.
            if (mReportName == ReportName.CancelledInvoicesDetailed)
            {
                this.rdoCancelled.Visible = true;
            }
            if (mReportName == ReportName.DetailedCancelledCompanyInvoices)
            {
                this.rdoCancelled.Visible = true;
            }
            if (mReportName == ReportName.DetailedCancelledAccountInvoices)
            {
                this.rdoCancelled.Visible = true;
            }
            if (mReportName == ReportName.DetailedSumInvoicesCanc)
            {
                this.rdoCancelled.Visible = true;
            }
            switch (mReportName)
            {
                // Conference and reservation invoices hide the date-basis group but keep the start
                // and end pickers.
                case ReportName.ConferenceInvoices:
                case ReportName.ReservationInvoices:
                    this.Height = 220;
                    this.Width = 250;
                    this.grpDates.Visible = false;
                    this.chbCostOfSales.Top = 125;
                    this.chbCostOfSales.Left = -5;
                    this.chbCostOfSales.Visible = false;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                        = StartDateTimePicker.Visible = EndDateLabel.Visible = true;
                    break;
                // The detailed account, company and summary reports show the date-basis group,
                // because getInvTransactions reads which radio button is checked.
                case ReportName.DetailedActiveCompanyInvoices:
                case ReportName.DetailedCancelledCompanyInvoices:
                case ReportName.DetailedActiveAccountInvoices:
                case ReportName.DetailedCancelledAccountInvoices:
                case ReportName.DetailedSumInvoicesActive:
                case ReportName.DetailedSumInvoicesCanc:
                    this.Height = 260;
                    this.Width = 255;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                         = StartDateTimePicker.Visible = EndDateLabel.Visible = true;
                    this.grpDates.Visible = true;
                    break;
                case ReportName.ActiveInvoicesDetailed:
                case ReportName.DailyActiveInvoicesProd:
                case ReportName.DailyActiveInvoicesProdType:
                case ReportName.InvoiceByGLCode:
                case ReportName.CancelledInvoicesDetailed:
                    this.Height = 260;
                    this.Width = 255;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                        = StartDateTimePicker.Visible = EndDateLabel.Visible = true;
                    break;

                // Aged analysis has no date range. The entity group moves up to the date pickers'
                // position, All is preselected, the account option is hidden and the combo box
                // starts disabled.
                case ReportName.AgedAnalInvoices:
                    this.Height = 270;
                    this.Width = 280;
                    this.EntityGroupBox.Visible = true;
                    this.AllRadioButton.Checked = true;
                    this.EndDateLabel.Visible = EndDateTimePicker.Visible
                        = this.StartDateLabel.Visible = StartDateTimePicker.Visible = false;
                    this.EntityGroupBox.Top = this.StartDateTimePicker.Top;
                    this.AccountRadioButton.Visible = false;
                    grpDates.Visible = false;
                    this.MyComboBox.Enabled = false;
                    break;

                // Departmental reports show the dates and a shorter entity group without the combo
                // box, its label or contact details.
                case ReportName.InvDepartmental:
                    this.Height = 350;
                    this.Width = 250;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                        = StartDateTimePicker.Visible = EndDateLabel.Visible = EntityGroupBox.Visible = true;
                    EntityGroupBox.Height = 80;
                    this.MyComboBox.Visible = false;
                    this.EntityLabl.Visible = ContactDetailsCheckBox.Visible = false;
                    break;

                // Tax return preselects capture date, so its range filters on the date each record
                // was created.
                case ReportName.TaxReturn:
                    this.Height = 260;
                    this.Width = 250;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                        = StartDateTimePicker.Visible = EndDateLabel.Visible = true;
                    rdoCaptureDate.Checked = true;
                    this.grpDates.Visible = true;
                    break;

                // The general Invoices report reuses the cancelled radio button, relabelled
                // "Arrivals". The extra-fields group appears only when the display name is exactly
                // "All Invoices".
                case ReportName.Invoices:
                    this.Height = 455;
                    this.Width = 280;

                    EndDateTimePicker.Visible = StartDateLabel.Visible = StartDateTimePicker.Visible
                        = EndDateLabel.Visible = true;
                    SummarisedGroupBox.Visible = true;
                    this.SummarisedGroupBox.Location = new System.Drawing.Point(10, 270);
                    if (mReportDisplayName == "All Invoices")
                    {
                        this.additionalFields.Visible = true;
                        this.RespEmployee.Visible = true;
                        this.additionalFields.Location = new System.Drawing.Point(10, 330); ;
                    }
                    this.EntityGroupBox.Visible = true;
                    this.EntityGroupBox.Height = 75;
                    this.MyComboBox.Visible = false;
                    this.ContactDetailsCheckBox.Visible = false;
                    this.rdoCancelled.Text = "Arrivals";
                    this.rdoCancelled.Visible = true;
                    break;
                // These reports use a compact form with just the two date pickers and no
                // date-basis choice.
                case ReportName.InvoiceByProduct:
                case ReportName.InvoiceByGenJournal:
                case ReportName.RevenueRecon:
                case ReportName.SummarizedCompanyInvoices:
                case ReportName.SummarizedAccountInvoices:
                case ReportName.SummarizedInvoices:
                case ReportName.InvoiceQueryReport:
                case ReportName.NotPaidInvoices:
                case ReportName.CreditNotes:
                    this.Height = 200;
                    this.Width = 255;
                    EndDateTimePicker.Visible = StartDateLabel.Visible
                        = StartDateTimePicker.Visible = EndDateLabel.Visible = true;
                    grpDates.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Used only for aged analysis. The company option lists active accounts that are not Agent
        /// or TravelAgent, and the account option lists active Agent or TravelAgent accounts. If
        /// neither is checked, the list is left as it is.
        /// </summary>
        private void loadMyComboBox()
        {
            if (mReportName == ReportName.AgedAnalInvoices)
            {
                if (this.CompanyRadioButton.Checked == true)
                {
                    List<myComboBoxItem> myArr; myArr = new List<myComboBoxItem>();
                    myComboBoxItem myItem = new myComboBoxItem();
                    // BeginUpdate and EndUpdate stop the combo box repainting while items are
                    // cleared and added.
                    MyComboBox.BeginUpdate();
                    MyComboBox.Items.Clear();

                    // "< ALL >" with ID -1 is added first and selected. Selecting it raises
                    // SelectedIndexChanged, which sets mMyComboBoxID to -1 until the user chooses
                    // something else.
                    myItem = new myComboBoxItem();
                    myItem.mDesc = "< ALL >";
                    myItem.mID = -1;
                    MyComboBox.Items.Add(myItem);
                    MyComboBox.SelectedItem = myItem;

                    foreach (BelraBex.Structs.AccountsStruct acc in SdlCache.Accounts)
                    {
                        if (acc.mIsActive)
                        {
                            if (acc.mAccountTypeID != (int)BelraBex.Enums.AccountType.Agent && acc.mAccountTypeID != (int)BelraBex.Enums.AccountType.TravelAgent)
                            {
                                myItem = new myComboBoxItem();
                                myItem.mDesc = acc.mName;
                                myItem.mID = acc.mAccountID;
                                myArr.Add(myItem);
                            }
                        }
                    }
                    // sort
                    myArr.Sort(delegate (myComboBoxItem x, myComboBoxItem y) { return x.mDesc.CompareTo(y.mDesc); });
                    // Accounts are sorted by name in a separate list and added after "< ALL >", so
                    // that entry always stays at the top.
                    foreach (myComboBoxItem arrItem in myArr)
                    {
                        MyComboBox.Items.Add(arrItem);
                    }

                    MyComboBox.EndUpdate();
                }
                else if (this.AccountRadioButton.Checked == true)
                {
                    // Mirror of the company branch, with the type test reversed to keep only Agent
                    // and TravelAgent accounts.
                    List<myComboBoxItem> myArr; myArr = new List<myComboBoxItem>();
                    myComboBoxItem myItem = new myComboBoxItem();
                    MyComboBox.BeginUpdate();
                    MyComboBox.Items.Clear();

                    myItem = new myComboBoxItem();
                    myItem.mDesc = "< ALL >";
                    myItem.mID = -1;
                    MyComboBox.Items.Add(myItem);
                    MyComboBox.SelectedItem = myItem;

                    foreach (BelraBex.Structs.AccountsStruct acc in SdlCache.Accounts)
                    {
                        if (acc.mIsActive)
                        {
                            if (acc.mAccountTypeID == (int)BelraBex.Enums.AccountType.Agent || acc.mAccountTypeID == (int)BelraBex.Enums.AccountType.TravelAgent)
                            {
                                myItem = new myComboBoxItem();
                                myItem.mDesc = acc.mName;
                                myItem.mID = acc.mAccountID;
                                myArr.Add(myItem);
                            }
                        }
                    }//account loop
                     // sort
                    myArr.Sort(delegate (myComboBoxItem x, myComboBoxItem y) { return x.mDesc.CompareTo(y.mDesc); });
                    foreach (myComboBoxItem arrItem in myArr)
                    {
                        MyComboBox.Items.Add(arrItem);
                    }

                    MyComboBox.EndUpdate();
                }
            }
        }
        #endregion SdBase functions

        #region AgedAnal

        /// <summary>
        /// Writes a sort key into the current row, in column 18, or column 22 when contact details
        /// are checked. Accounts get "name.order". Other debtors get "name (reservationID.order)",
        /// for example name A, reservation 42, order 3 gives "A (42.3)".
        /// </summary>
        private void addAgedAnalInvoicesSortCol(BelraBex.Structs.DebtorAgeing pDebtor, int pOrder)
        {
            mExcelView.setCellValue(mRow, ((ContactDetailsCheckBox.Checked == false) ? 18 : 22),
               (pDebtor.accountID > 0 ? pDebtor.debtorName + "." + pOrder.ToString() :
                 pDebtor.debtorName + " (" + pDebtor.reservationID.ToString() + "." + pOrder.ToString() + ")"));
        }

        /// <summary>
        /// Sorts the rows from 10 to mRow on the key column written by addAgedAnalInvoicesSortCol,
        /// then deletes that column so it does not appear in the output. Both methods must pick the
        /// column with the same ContactDetailsCheckBox test.
        /// </summary>
        private void sortAgedAnalInvoices()
        {
            if (ContactDetailsCheckBox.Checked == false)
            {
                mExcelView.Sort(10, 1, mRow, 18, 18, true);
                mExcelView.DeleteCol(18);
            }
            else
            {
                mExcelView.Sort(10, 1, mRow, 22, 22, true);
                mExcelView.DeleteCol(22);
            }
        }

        #endregion AgedAnal

    }
}
