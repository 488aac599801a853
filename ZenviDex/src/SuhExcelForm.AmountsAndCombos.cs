/*
 * Builds the money sections of a spreadsheet report and keeps the form's filter controls in step.
 * Amount and folio queries read the active venue's data and stretch the end date to its last
 * second. getCompaniesPayments and getAccountPayments split account transactions by account type.
 * They call getBankDateDetailsAmount once per cached payment type, which writes a titled block of
 * rows into mExcelView and returns its subtotal for a grand total. Writing moves the shared
 * cursors mRow and mCol, so sections must run one after another. Radio buttons, check boxes and
 * date pickers refill TransComboBox, enable controls and keep the end date from falling before the
 * start, and the chosen combo ID is kept in mTransComboBoxID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class SuhExcelForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Sums Amount over uncancelled transactions of the active venue whose effective date falls
        /// in the day range. pWhere is appended as raw text after the venue filter, so it must
        /// begin with a connector such as AND. Returns 0 when the query yields no rows.
        /// </summary>
        private decimal getEffectiveDateAmount(DateTime pStartDate, DateTime pEndDate, string pWhere)
        {
            decimal lResult;
            lResult = 0;
            string lSqlStr;

            // We are creating a boundary between the last second of the end date and the first second of the current day. Thus the date end to the second.
            pEndDate = pEndDate.Date.AddDays(1);
            // Example: an end value at noon first becomes midnight at the start of the next day,
            // then one second less gives 23:59:59 of the picked day, so the <= test takes in the
            // whole day.
            pEndDate = pEndDate.AddSeconds(-1);

            try
            {
                lSqlStr = "SELECT SUM(Amount) FROM SdTransactions (NOLOCK) " +
                          " WHERE SdTransactions.DateEffective >= @StartDate" +
                          " AND SdTransactions.DateEffective <= @EndDate" +
                          " AND SdTransactions.Cancel_TransactionID IS NULL" +
                          " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID + " " + pWhere;

                List<BelraBex.Structs.DBParam> lDBParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lParam = new BelraBex.Structs.DBParam();

                lParam.Name = "@StartDate";
                lParam.DBType = DbType.DateTime;
                // Only the date part is sent, so the range starts at midnight whatever time the
                // picker held.
                lParam.Value = pStartDate.Date;
                lDBParams.Add(lParam);

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@EndDate";
                lParam.DBType = DbType.DateTime;
                lParam.Value = pEndDate;
                lDBParams.Add(lParam);

                DataSet lDS = SdlDB.DBServer.GetDataSet2(lSqlStr, lDBParams);
                DataTable lDBRes = SdlDB.GetDataSetTable(lDS);

                // SUM yields a single row, so the loop runs once and lRow[0] carries the total;
                // SQLGetDecimal turns that database value into a decimal.
                foreach (DataRow lRow in lDBRes.Rows)
                {
                    lResult = SdlDB.SQLGetDecimal(lRow[0]);
                }
            }
            catch (Exception lException)
            {
                // Rethrows with the same message and the original exception as InnerException, so
                // callers see the database error text and can still reach its stack.
                throw new Exception(lException.Message, lException);
            }

            return lResult;
        }

        /// <summary>
        /// Returns, as strings ordered by departure date, the ReservationIDs of reservations that
        /// have the given IsActive flag, belong to the active venue, and arrive or depart in the
        /// day range. Returns null rather than an empty array when none match. A count query runs
        /// first to size the array, then the IDs are read with the same filter.
        /// </summary>
        private string[] getFoliosFromResTurnOver(DateTime pStartDate, DateTime pEndDate, bool pIsActive)
        {
            int iTotal = 0;
            string[] lResult = null;
            int r = 0;
            string sqlStr = "";
            string whereStr = "";

            pEndDate = pEndDate.Date.AddDays(1);
            pEndDate = pEndDate.AddSeconds(-1);
          
            // The table hint must follow the table name in both queries, which is why the shared
            // whereStr starts with WITH (NOLOCK) rather than just WHERE.
            whereStr = " WITH (NOLOCK) WHERE ";

            // radioButtonArrival decides which column is range-tested. The parameters keep the
            // names @DateArrival and @DateDepart either way and act only as the lower and upper
            // bound.
            if (radioButtonArrival.Checked == true)
               whereStr += " (DateArrival >= @DateArrival AND DateArrival <= @DateDepart) ";
            else
               whereStr += " (DateDepart >= @DateArrival AND DateDepart <= @DateDepart) ";

            // The flag and venue are concatenated into the text; only the two dates travel as
            // parameters.
            whereStr += " AND IsActive=" + SdlDB.SQLBoolean(pIsActive) + " AND VenueID=" + SdlCache.ActiveVenueID;
            sqlStr = "SELECT COUNT(*) From SdReservations" + whereStr;

            try
            {
                List<BelraBex.Structs.DBParam> lDBParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lParam = new BelraBex.Structs.DBParam();

                lParam.Name = "@DateArrival";
                lParam.DBType = DbType.DateTime;
                lParam.Value = pStartDate.Date;
                lDBParams.Add(lParam);

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@DateDepart";
                lParam.DBType = DbType.DateTime;
                lParam.Value = pEndDate;
                lDBParams.Add(lParam);

                DataSet lDS = SdlDB.DBServer.GetDataSet2(sqlStr, lDBParams);
                DataTable lDBRes = SdlDB.GetDataSetTable(lDS);

                foreach (DataRow lRow in lDBRes.Rows)
                {
                    // If COUNT(*) comes back as anything other than a boxed int, iTotal stays 0
                    // and the method returns null.
                    if (lRow[0].GetType() == typeof(int))
                    {
                        iTotal = (int)lRow[0];
                    }
                }

            }
            catch (Exception lException)
            {
                throw new Exception(lException.Message, lException);
            }

            // Example: a count of 3 allocates three slots, and the second query fills lResult[0]
            // through lResult[2] in the order its rows arrive.
            if (iTotal > 0)
            {
                lResult = new string[iTotal];

                sqlStr = "SELECT ReservationID From SdReservations " + whereStr + " ORDER BY DateDepart";

                try
                {
                    // The parameter list is rebuilt because the second query reuses the
                    // @DateArrival and @DateDepart placeholders through whereStr.
                    List<BelraBex.Structs.DBParam> lDBParams = new List<BelraBex.Structs.DBParam>();
                    BelraBex.Structs.DBParam lParam = new BelraBex.Structs.DBParam();

                    lParam.Name = "@DateArrival";
                    lParam.DBType = DbType.DateTime;
                    lParam.Value = pStartDate.Date;
                    lDBParams.Add(lParam);

                    lParam = new BelraBex.Structs.DBParam();
                    lParam.Name = "@DateDepart";
                    lParam.DBType = DbType.DateTime;
                    lParam.Value = pEndDate;
                    lDBParams.Add(lParam);

                    DataSet lDS = SdlDB.DBServer.GetDataSet2(sqlStr, lDBParams);
                    DataTable lDBRes = SdlDB.GetDataSetTable(lDS);

                    foreach (DataRow lRow in lDBRes.Rows)
                    {
                        // r walks the array sized by the earlier count; SQLGetId reads the ID
                        // column before it is turned into text.
                        lResult[r] = Convert.ToString(SdlDB.SQLGetId(lRow[0]));
                        r = r + 1;
                    }

                }
                catch (Exception lException)
                {
                    throw new Exception(lException.Message, lException);
                }

            }

            return lResult;
        }

        /// <summary>
        /// Writes one block per cached payment type for transactions tied to an account whose
        /// AccountTypeID is neither 2 nor 7. A bold Grand Total row follows if their sum is
        /// non-zero. Does nothing when SdlCache.Payments is null.
        /// </summary>
        private void getCompaniesPayments()
        {
            decimal psTotal = 0;
            string joinStr = "";
            string whereStr = "";

            // The joins bring in the shared accounts table, named through
            // SdlCache.GetSharedTableName, so the filter and ORDER BY below can use its columns.
            joinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") +
                      " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID " +
                      " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";

            // whereStr ends with ORDER BY, so it must be the last text in the query; that is why
            // the payment filter is placed before it in the call below.
            whereStr = " AND SdTransactions.AccountID IS NOT NULL " +
                       " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <> 2" +
                       " AND " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID <>  7" +
                       " ORDER BY " + SdlCache.GetSharedTableName("SdAccounts") + ".Name ";

            if (SdlCache.Payments == null) return;
            foreach (BelraBex.SdlPaymentType lPayment in SdlCache.Payments)
            {
                string lWhereStr = " AND SdTransactions.PaymentTypeID = " + lPayment.PaymentTypeID;
                // Each call writes its own rows and returns its subtotal; a payment type with no
                // matching rows adds 0 and writes nothing.
                psTotal = psTotal + getBankDateDetailsAmount(mStartDate, mEndDate, joinStr, lWhereStr + whereStr, lPayment.Name);
            }

            // The label goes in column 1 and the sum in column 7, the Amount column of the blocks
            // above; the second increment leaves a blank row after it.
            if (psTotal != 0)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1 , "Grand Total");

                mExcelView.setCellValue(mRow++, 7, psTotal);
                mRow++;
            }
 
        }

        /// <summary>
        /// Like getCompaniesPayments, but keeps only accounts whose AccountTypeID is 2 or 7, so the
        /// two methods split account transactions into sets that do not overlap.
        /// </summary>
        private void getAccountPayments()
        {
            decimal psTotal = 0;
            string joinStr = "";
            string whereStr = "";

            joinStr = " LEFT OUTER JOIN " + SdlCache.GetSharedTableName("SdAccounts") +
                      " (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID " +
                      " LEFT OUTER JOIN SdlAccountTypes (NOLOCK) ON " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = SdlAccountTypes.AccountTypeID ";

            // The parentheses keep the OR inside the AND chain; without them a type 7 row would
            // bypass the date, venue and payment filters.
            whereStr = " AND SdTransactions.AccountID IS NOT NULL " +
                       " AND ( " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID = 2" +
                       " OR " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountTypeID    = 7" + " )" +
                       " ORDER BY " + SdlCache.GetSharedTableName("SdAccounts") + ".Name ";

            if (SdlCache.Payments == null) return;
            foreach (BelraBex.SdlPaymentType lPayment in SdlCache.Payments)
            {
                string lWhereStr = " AND SdTransactions.PaymentTypeID = " + lPayment.PaymentTypeID;
                psTotal = psTotal + getBankDateDetailsAmount(mStartDate, mEndDate, joinStr, lWhereStr + whereStr, lPayment.Name);
            }

            // Same Grand Total layout as in getCompaniesPayments: label in column 1, sum in column
            // 7, then a blank row.
            if (psTotal != 0)
            {
                mExcelView.setRowFontBold(mRow);
                mExcelView.setCellValue(mRow, 1 , "Grand Total");

                mExcelView.setCellValue(mRow++, 7, psTotal);
                mRow++;
            }
        }

        /// <summary>
        /// Queries uncancelled transactions of the active venue that have a payment type and a
        /// BankDate in the range, narrowed by pJoinStr and pWhereStr. It writes them from mRow as a
        /// bold title row with pPaymentName, a bold header row, one row per transaction, then a
        /// bold Total row and a blank row. Nothing is written when no rows match. Returns the sum
        /// of Amount and leaves mRow below the block.
        /// </summary>
        public decimal getBankDateDetailsAmount(DateTime pStartDate,
                                                DateTime pEndDate,
                                                string pJoinStr,
                                                string pWhereStr,
                                                string pPaymentName)
        {

            decimal lResult;
            lResult = 0;
            string lSqlStr;
            decimal psTotal = 0;
            // Despite the name, IsFirstRecord becomes true once any data row is written and
            // decides whether the Total row appears.
            Boolean IsFirstRecord=false;
            // newPaymentName lets the title and header rows appear once, just before the first
            // data row, and only when a row exists.
            Boolean newPaymentName = true;

            pEndDate = pEndDate.Date.AddDays(1);
            pEndDate = pEndDate.AddSeconds(-1);

            try
            {
                // The SELECT order fixes the lRow indexes used below: 0 ReservationID, 1
                // DateEffective, 2 DateCreated, 3 BankDate, 4 AccountName, 5 Comments, 6 Amount, 7
                // UserName. Account and user names come from correlated subqueries, so a missing
                // account or user yields NULL instead of dropping the row.
                lSqlStr = "SELECT  SdTransactions.ReservationID, " +
                  "SdTransactions.DateEffective, " +
                  "SdTransactions.DateCreated, " +
                  "SdTransactions.BankDate, " +
                  "(SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID) AS AccountName, " +
                  "SdTransactions.Comments, " +
                  "SdTransactions.Amount, " +
                  "(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WITH (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID  ) AS UserName" +
                  " FROM SdTransactions WITH (NOLOCK) LEFT OUTER JOIN SdlPaymentTypes WITH (NOLOCK) ON SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID " + pJoinStr +
                  " WHERE SdTransactions.BankDate >= @StartDate AND SdTransactions.BankDate <= @EndDate" +
                  " AND SdTransactions.Cancel_TransactionID IS NULL" +
                  " AND SdTransactions.VenueID=" + SdlCache.ActiveVenueID +
                  " AND SdTransactions.PaymentTypeID IS NOT NULL " +
                  pWhereStr;

                List<BelraBex.Structs.DBParam> lDBParams = new List<BelraBex.Structs.DBParam>();
                BelraBex.Structs.DBParam lParam = new BelraBex.Structs.DBParam();

                lParam.Name = "@StartDate";
                lParam.DBType = DbType.DateTime;
                // Unlike getEffectiveDateAmount, the start value keeps its time of day here; only
                // the end is stretched to 23:59:59.
                lParam.Value = pStartDate;
                lDBParams.Add(lParam);

                lParam = new BelraBex.Structs.DBParam();
                lParam.Name = "@EndDate";
                lParam.DBType = DbType.DateTime;
                lParam.Value = pEndDate;
                lDBParams.Add(lParam);

                DataSet lDS = SdlDB.DBServer.GetDataSet2(lSqlStr, lDBParams);
                DataTable lDBRes = SdlDB.GetDataSetTable(lDS);

                foreach (DataRow lRow in lDBRes.Rows)
                {
                    lResult = 0;
                    // Each data row starts at column 1; the header block also resets mCol when it
                    // finishes.
                    mCol = 1;


                    if (newPaymentName == true)
                    {
                        // Formats, widths and alignment are set per column along with the
                        // captions. The layout is 1 Folio, 2 Effective, 3 Captured, 4 Bank Date, 5
                        // Company, 6 Comment, 7 Amount, 8 User.
                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow++, mCol, pPaymentName);

                        mExcelView.setRowFontBold(mRow);
                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        // The header captions share one row below the title; mRow only advances
                        // after the User caption is written.
                        mExcelView.setCellValue(mRow, mCol++, "Folio");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 10);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Effective");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 18);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy  HH:mm:ss");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Captured");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColWidth(mCol, 18);
                        mExcelView.setColFormat(mCol, "dd/MM/yyyy  HH:mm:ss");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Bank Date");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColWidth(mCol, 16);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Company");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColWidth(mCol, 16);
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow, mCol++, "Comment");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
                        mExcelView.setCellValue(mRow, mCol++, "Amount");

                        mExcelView.setColFontSize(mCol, 8);
                        mExcelView.setColFormat(mCol, "@");
                        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
                        mExcelView.setCellValue(mRow++, mCol++, "User");

                        mCol = 1;
                        newPaymentName = false;
                    }


                    // When the reservation ID is not positive, mCol is still advanced so the later
                    // values stay under their headers.
                    if (SdlDB.SQLGetId(lRow[0]) > 0)
                        mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetId(lRow[0]));
                    else
                        mCol += 1;
                    // Effective and Bank Date are passed as strings from ToString, while Captured
                    // is passed as a DateTime value.
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[1]).ToString());
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[2]));
                    mExcelView.setCellValue(mRow, mCol++, SdlDB.SQLGetDateTime(lRow[3]).ToString());
                    // An empty account name is shown as Guest.
                    mExcelView.setCellValue(mRow, mCol++, ((SdlDB.SQLGetString(lRow[4]) == "") ? "Guest" : SdlDB.SQLGetString(lRow[4]).Trim()));
                    mExcelView.setCellValue(mRow, mCol++, (SdlDB.SQLGetString(lRow[5])).Trim());

                    // lResult holds only this row's amount, and psTotal adds it into the block
                    // total that is returned.
                    lResult = SdlDB.SQLGetDecimal(lRow[6]);
                    psTotal = psTotal + lResult;

                    mExcelView.setCellValue(mRow, mCol++, lResult);
                    mExcelView.setCellValue(mRow++, mCol++, (SdlDB.SQLGetString(lRow[7]).Trim()));

                    IsFirstRecord = true;

                }

                // Total goes in column 7 under Amount, and the extra increment leaves a blank row
                // before the next block.
                if (IsFirstRecord == true)
                {
                    mExcelView.setRowFontBold(mRow);
                    mExcelView.setCellValue(mRow, 1, "Total");
                    mExcelView.setCellValue(mRow++, 7, psTotal);
                    mRow++;
                }

            }
            catch (Exception lException)
            {
                throw new Exception(lException.Message, lException);
            }

            return psTotal;
        }

        /// <summary>
        /// CheckedChanged fires when a button is checked and when it is unchecked. The guard lets
        /// only the newly checked button reload TransComboBox, and each such choice forces
        /// EffectiveRadioButton on.
        /// </summary>
        private void PayTypesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (PayTypesRadioButton.Checked)
            {
                EffectiveRadioButton.Checked = true;
                loadPaymentTypesInCombo();
            }
        }

        private void ProductsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (ProductsRadioButton.Checked)
            {
                EffectiveRadioButton.Checked = true;
                loadProductsInCombo();
            }
        }

        private void ProdTypesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (ProdTypesRadioButton.Checked)
            {
                EffectiveRadioButton.Checked = true;
                loadProductTypesInCombo();
            }

            // For the Transactions report, UseMainCategoryCheckBox can be used only while product
            // types are chosen and is cleared on every change of this button.
            if (mReportName == ReportName.Transactions)
            {
                UseMainCategoryCheckBox.Enabled = ProdTypesRadioButton.Checked;
                UseMainCategoryCheckBox.Checked = false;
            }
        }

        private void ExpenseTypesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (ExpenseTypesRadioButton.Checked)
            {
                EffectiveRadioButton.Checked = true;
                loadExpenseTypesInCombo();
            }
        }

        /// <summary>
        /// Stores the chosen entry's ID in mTransComboBoxID, where the &lt; ALL &gt; entry gives
        /// -1. With no selection the field keeps its previous value.
        /// </summary>
        private void TransComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TransComboBox.SelectedItem != null)
            {
                SdlCache.ComboStruct net = (SdlCache.ComboStruct)TransComboBox.SelectedItem;
                mTransComboBoxID = net.mID;
            }
        }

        /// <summary>
        /// The combo filter can be used only while the detailed option is checked.
        /// </summary>
        private void DetailedCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (DetailedCheckBox.Checked)
            {
                TransComboBox.Enabled = true;
            }
            else
            {
                TransComboBox.Enabled = false;
            }
        }

        /// <summary>
        /// Both pickers keep the end from being left before the start, so moving the start past the
        /// end pulls the end along.
        /// </summary>
        private void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value;
            }
        }

        /// <summary>
        /// Moving the end before the start snaps it back to the start value.
        /// </summary>
        private void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
            {
                EndDateTimePicker.Value = StartDateTimePicker.Value;
            }
        }

        /// <summary>
        /// Fills pComboBox with &lt; ALL &gt; (ID -1) followed by active accounts with a positive
        /// AccountID sorted by name, then selects &lt; ALL &gt;.
        /// </summary>
        private void loadCompanyComboBox(ComboBox pComboBox)
        {
            SdlCache.ComboStruct lCompanyStruct = new SdlCache.ComboStruct();
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            lCompanyStruct.mID = -1;
            lCompanyStruct.mDesc = "< ALL >";
            pComboBox.Items.Add(lCompanyStruct);

            foreach (BelraBex.Structs.AccountsStruct lAccount in (from A in SdlCache.Accounts where A.mIsActive == true && A.mAccountID>0 orderby A.mName select A).ToList())
            {
                // These checks repeat the query's own filter, so they skip nothing the query kept.
                if (lAccount.mIsActive == false) continue;
                if (lAccount.mAccountID <= 0) continue;
                lCompanyStruct.mID = lAccount.mAccountID;
                lCompanyStruct.mDesc = lAccount.mName;
                pComboBox.Items.Add(lCompanyStruct);
            }

            pComboBox.EndUpdate();
            pComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Fills pComboBox with &lt; ALL &gt; (ID -1), then active users ordered by trimmed first
        /// name and labelled by SdlCache.DisplayName. &lt; ALL &gt; is selected before the users
        /// are added.
        /// </summary>
        private void loadUserComboBox(ComboBox pComboBox)
        {
            SdlCache.ComboStruct lUser = new SdlCache.ComboStruct();
            pComboBox.BeginUpdate();
            pComboBox.Items.Clear();
            lUser.mID = -1;
            lUser.mDesc = "< ALL >";
            pComboBox.Items.Add(lUser);
            pComboBox.SelectedIndex = 0;

            foreach (BelraBex.SdlUser lUser2 in (from U in SdlCache.Users where U.IsActive == true orderby U.Firstname.Trim() select U).ToList())
            {
                if (lUser2.IsActive == true)
                {
                    // A fresh ComboStruct is created for each user before it is added.
                    lUser = new SdlCache.ComboStruct();
                    lUser.mID = lUser2.UserID;
                    lUser.mDesc = SdlCache.DisplayName(lUser2.UserID);
                    pComboBox.Items.Add(lUser);
                }
            }
            pComboBox.EndUpdate();
        }

        /// <summary>
        /// Rebuilds TransComboBox with &lt; ALL &gt; selected first, then products, or selling
        /// options when ModifiersRadioButton is checked. Inactive entries are left out unless
        /// InactiveCheckBox is checked.
        /// </summary>
        private void loadProductsInCombo()
        {
            List<SdlCache.ComboStruct> lCompanies = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct lCombo = new SdlCache.ComboStruct();
            TransComboBox.BeginUpdate();
            TransComboBox.Items.Clear();
            lCombo = new SdlCache.ComboStruct();
            lCombo.mDesc = "< ALL >";
            lCombo.mID = -1;
            TransComboBox.Items.Add(lCombo);
            TransComboBox.SelectedItem = lCombo;


            if (!ModifiersRadioButton.Checked)
            {
                foreach (BelraBex.SdhProduct lProduct in SdlCache.Products)
                {
                    if (!InactiveCheckBox.Checked)
                    {
                        if (!lProduct.IsActive)
                        {
                            continue;
                        }
                    }
                    lCombo = new SdlCache.ComboStruct();
                    lCombo.mDesc = lProduct.Name + " - " + lProduct.Description;
                    lCombo.mID = lProduct.ProductID;
                    lCompanies.Add(lCombo);
                }
            }
            else
            {
                foreach (BelraBex.SellingOptions selling in SdlCache.SellingOptions)
                {
                    if (!InactiveCheckBox.Checked)
                    {
                        if (!selling.IsActive)
                        {
                            continue;
                        }
                    }
                    lCombo = new SdlCache.ComboStruct();
                    lCombo.mDesc = selling.Comment;
                    lCombo.mID = selling.CommentID;
                    lCompanies.Add(lCombo);
                }
            }

            // Only the collected entries are sorted, so < ALL > stays at the top; string CompareTo
            // orders by the current culture.
            lCompanies.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct lCombo2 in lCompanies)
            {
                TransComboBox.Items.Add(lCombo2);
            }
            TransComboBox.EndUpdate();


        }

        /// <summary>
        /// Rebuilds TransComboBox with &lt; ALL &gt; and every cached levy, labelled name -
        /// description and sorted. Unlike the other loaders it applies no active filter.
        /// </summary>
        private void loadLeviesInCombo()
        {
            List<SdlCache.ComboStruct> lCompanies = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct lCombo = new SdlCache.ComboStruct();
            TransComboBox.BeginUpdate();
            TransComboBox.Items.Clear();
            lCombo = new SdlCache.ComboStruct();
            lCombo.mDesc = "< ALL >";
            lCombo.mID = -1;
            TransComboBox.Items.Add(lCombo);
            TransComboBox.SelectedItem = lCombo;
            foreach (BelraBex.Structs.LevyInfo levy in SdlCache.Levies)
            {
                lCombo = new SdlCache.ComboStruct();
                lCombo.mDesc = levy.mName + " - " + levy.mDescription;
                lCombo.mID = levy.mLevyID;
                lCompanies.Add(lCombo);
            }
            lCompanies.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct lCombo2 in lCompanies)
            {
                TransComboBox.Items.Add(lCombo2);
            }
            TransComboBox.EndUpdate();


        }

        /// <summary>
        /// Rebuilds TransComboBox with &lt; ALL &gt; and the product types labelled name -
        /// description and sorted, skipping inactive ones unless InactiveCheckBox is checked.
        /// </summary>
        private void loadProductTypesInCombo()
        {
            List<SdlCache.ComboStruct> lCompanies = new List<SdlCache.ComboStruct>();
            SdlCache.ComboStruct lCombo = new SdlCache.ComboStruct();
            SdlCache.ComboStruct lCompany = new SdlCache.ComboStruct();
            TransComboBox.BeginUpdate();
            TransComboBox.Items.Clear();
            lCombo = new SdlCache.ComboStruct();
            lCombo.mDesc = "< ALL >";
            lCombo.mID = -1;
            TransComboBox.Items.Add(lCombo);
            TransComboBox.SelectedItem = lCombo;
            foreach (BelraBex.SdhProductType type in SdlCache.ProductTypes)
            {
                if (!InactiveCheckBox.Checked)
                {
                    if (!type.IsActive)
                    {
                        continue;
                    }
                }
                lCombo = new SdlCache.ComboStruct();
                lCombo.mDesc = type.Name + " - " + type.Description;
                lCombo.mID = type.ProductTypeID;
                lCompanies.Add(lCombo);
            }
            lCompanies.Sort((x, y) => x.mDesc.CompareTo(y.mDesc));
            foreach (SdlCache.ComboStruct lCombo2 in lCompanies)
            {
                TransComboBox.Items.Add(lCombo2);
            }
            TransComboBox.EndUpdate();
            if (lCompany.mID > 0)
            {
                TransComboBox.SelectedItem = lCompany;
            }
        }
    }
}
