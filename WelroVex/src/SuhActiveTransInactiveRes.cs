/*
 * Finds transactions that are still active on reservations marked inactive, lists them in a
 * two-sheet workbook and cancels them. The constructor calls checkTrans, which counts matching
 * rows with getSQLFilter(true) and enables the report and fix buttons when the count is positive.
 * ReportButton_Click creates a workbook. printCancResers then writes one row per affected
 * reservation on the first sheet, and printCancResersActiveTrans adds a second sheet with one row
 * per transaction plus a totals row. The print methods share mExcelView, the mRow/mCol cursor and
 * the two running totals, so each step starts where the previous one left the cursor.
 * FixTransButton_Click runs fixTrans, reports the outcome and calls checkTrans again to refresh
 * the label.
 */
using System.Resources;
using System.Data;
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using System.Text;
using DorraVan;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using ClosedXML = DorraVan.ClosedXML;
	/// <summary>
	/// Fix cancelled/inactive reservation with active transactions (FENNOLIO-198)
	/// </summary>
	public class SuhActiveTransInactiveRes : JalvaVel.FormTemplate
	{
		private System.Windows.Forms.Button Close_Button;
		private System.Windows.Forms.Label DescriptionLabel;
		private System.Windows.Forms.Button ReportButton;
		private System.Windows.Forms.Button FixTransButton;
		/// <summary>
		/// Workbook the report is written into. ReportButton_Click creates a new one on each click,
		/// and every print method writes through it.
		/// </summary>
		private ClosedXML mExcelView;
        /// <summary>
        /// One-based row and column cursor into the current sheet. Each print method writes at the
        /// cursor and advances it, so the order of the print calls decides where each block lands.
        /// </summary>
        private int mRow;
        private int mCol;
        /// <summary>
        /// Running sums of the Amount and Tax values of every transaction row printed by
        /// printDetailedInfo. ReportButton_Click resets them to zero before printing, and they are
        /// written on the final totals row.
        /// </summary>
        private decimal mTotalProducts;
        private decimal mTotalTax;
        /// <summary>
        /// Dispose disposes this container only when it is non-null; the shown InitializeComponent
        /// never assigns it.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// Field initializers run before the constructor body, so this database call happens when
        /// the form is built. printDetailedInfo later reassigns the field for each transaction row
        /// that has a positive reservation id.
        /// </summary>
        SdhReservation mReservation = SdlDB.DBServer.LoadReservation();

		public SuhActiveTransInactiveRes()
		{
            // Must run before checkTrans, because checkTrans writes to DescriptionLabel and the
            // two buttons, which are created here.
            InitializeComponent();
            checkTrans();
    	}

        /// <summary>
        /// This function will check if there are active transaction on cancelled reservation. 
        /// The description label will be updated accordingly 
        /// </summary>
        private void checkTrans()
        {
            // getSQLFilter returns only the conditions, so the WHERE keyword is added here.
            // Passing true includes the inactive-reservation subquery, so the count covers the
            // same rows that fixTrans would cancel.
            int lResult = SdlDB.DBServer.CountRows("SdTransactions", " WHERE " + getSQLFilter(true));
            if (lResult > 0)
            {
                // With a count of 3 the label starts "There are 3 active transactions on inactive
                // reservations." The chained assignment enables both the report and fix buttons.
                DescriptionLabel.Text = "There are " + lResult.ToString() + " active transactions on inactive reservations." + "\n\nPlease click the Generate Report button to print out the erroneous transactions, then click the Fix Transactions button.";
                ReportButton.Enabled = FixTransButton.Enabled = true;
            }
            else
            {
                // Only the label changes here, so the buttons keep whatever Enabled state they
                // already had, whether from the resources or from an earlier positive count.
                DescriptionLabel.Text = "There are no active transactions on inactive reservations.";
            }
        }

        /// <summary>
        /// This function returns processed SQL string as part of the WHERE clause to retrieve active transactions on inactive reservations
        /// </summary>
        /// <param name="pCheckResTable">Should the results be filtered according to reservation table as well (valid when used to fetch reservations)</param> 
        /// <returns>Processed SQL</returns>
        private static string getSQLFilter(bool pCheckResTable)
        {
            // A transaction matches when it is not cancelled, has no payment type and has a
            // reservation. It must also either have a product other than 3, or have an expense
            // type whose ShowRefund flag is not true. A row with ProductID 3 and no expense type
            // never matches. For example, ProductID 5, no expense type, no payment type,
            // ReservationID 10 and no cancel link does match.
            string SQLFilter = " SdTransactions.Cancel_TransactionID IS NULL " +
                               " AND ((SdTransactions.ProductID IS NOT NULL AND SdTransactions.ProductID<>" + 3.ToString() + ")" +
                               "        OR (SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID NOT IN (SELECT expType.ExpenseTypeID FROM SdlExpenseTypes AS expType WHERE expType.ShowRefund = " + SdlDB.SQLBoolean(true) + ")))" +
                               " AND SdTransactions.PaymentTypeID IS NULL " +
                               " AND SdTransactions.ReservationID IS NOT NULL";

            // Callers that already join SdReservations and test IsActive themselves pass false, so
            // the inactive check is not repeated. Callers that query SdTransactions alone pass
            // true to add it as a subquery.
            if (pCheckResTable)
            {
                SQLFilter += " AND SdTransactions.ReservationID IN (SELECT ReservationID FROM SdReservations WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(false) + ")";
            }
            return SQLFilter;
        }

        #region Component Designer generated code
		/// <summary>
		/// Disposes the component container, when one exists, before the base form releases its own
		/// resources.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) if (components != null) components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Reads almost every control and form property from the form's resource file by key.
		/// Names, ControlBox, ShowInTaskbar and SizeGripStyle are set directly. The three Click
		/// handlers are wired here. With ControlBox false the title bar has no close box, so the
		/// form is closed through Close_Button.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(SuhActiveTransInactiveRes));
			this.DescriptionLabel = new System.Windows.Forms.Label();
			this.Close_Button = new System.Windows.Forms.Button();
			this.ReportButton = new System.Windows.Forms.Button();
			this.FixTransButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// DescriptionLabel
			// 
			this.DescriptionLabel.AccessibleDescription = resources.GetString("DescriptionLabel.AccessibleDescription");
			this.DescriptionLabel.AccessibleName = resources.GetString("DescriptionLabel.AccessibleName");
			this.DescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("DescriptionLabel.Anchor")));
			this.DescriptionLabel.AutoSize = ((bool)(resources.GetObject("DescriptionLabel.AutoSize")));
			this.DescriptionLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("DescriptionLabel.Dock")));
			this.DescriptionLabel.Enabled = ((bool)(resources.GetObject("DescriptionLabel.Enabled")));
			this.DescriptionLabel.Font = ((System.Drawing.Font)(resources.GetObject("DescriptionLabel.Font")));
			this.DescriptionLabel.Image = ((System.Drawing.Image)(resources.GetObject("DescriptionLabel.Image")));
			this.DescriptionLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("DescriptionLabel.ImageAlign")));
			this.DescriptionLabel.ImageIndex = ((int)(resources.GetObject("DescriptionLabel.ImageIndex")));
			this.DescriptionLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("DescriptionLabel.ImeMode")));
			this.DescriptionLabel.Location = ((System.Drawing.Point)(resources.GetObject("DescriptionLabel.Location")));
			this.DescriptionLabel.Name = "DescriptionLabel";
			this.DescriptionLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("DescriptionLabel.RightToLeft")));
			this.DescriptionLabel.Size = ((System.Drawing.Size)(resources.GetObject("DescriptionLabel.Size")));
			this.DescriptionLabel.TabIndex = ((int)(resources.GetObject("DescriptionLabel.TabIndex")));
			this.DescriptionLabel.Text = resources.GetString("DescriptionLabel.Text");
			this.DescriptionLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("DescriptionLabel.TextAlign")));
			this.DescriptionLabel.Visible = ((bool)(resources.GetObject("DescriptionLabel.Visible")));
			// 
			// Close_Button
			// 
			this.Close_Button.AccessibleDescription = resources.GetString("Close_Button.AccessibleDescription");
			this.Close_Button.AccessibleName = resources.GetString("Close_Button.AccessibleName");
			this.Close_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("Close_Button.Anchor")));
			this.Close_Button.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Close_Button.BackgroundImage")));
			this.Close_Button.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("Close_Button.Dock")));
			this.Close_Button.Enabled = ((bool)(resources.GetObject("Close_Button.Enabled")));
			this.Close_Button.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("Close_Button.FlatStyle")));
			this.Close_Button.Font = ((System.Drawing.Font)(resources.GetObject("Close_Button.Font")));
			this.Close_Button.Image = ((System.Drawing.Image)(resources.GetObject("Close_Button.Image")));
			this.Close_Button.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Close_Button.ImageAlign")));
			this.Close_Button.ImageIndex = ((int)(resources.GetObject("Close_Button.ImageIndex")));
			this.Close_Button.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("Close_Button.ImeMode")));
			this.Close_Button.Location = ((System.Drawing.Point)(resources.GetObject("Close_Button.Location")));
			this.Close_Button.Name = "Close_Button";
			this.Close_Button.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("Close_Button.RightToLeft")));
			this.Close_Button.Size = ((System.Drawing.Size)(resources.GetObject("Close_Button.Size")));
			this.Close_Button.TabIndex = ((int)(resources.GetObject("Close_Button.TabIndex")));
			this.Close_Button.Text = resources.GetString("Close_Button.Text");
			this.Close_Button.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("Close_Button.TextAlign")));
			this.Close_Button.Visible = ((bool)(resources.GetObject("Close_Button.Visible")));
			this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
			// 
			// ReportButton
			// 
			this.ReportButton.AccessibleDescription = resources.GetString("ReportButton.AccessibleDescription");
			this.ReportButton.AccessibleName = resources.GetString("ReportButton.AccessibleName");
			this.ReportButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("ReportButton.Anchor")));
			this.ReportButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("ReportButton.BackgroundImage")));
			this.ReportButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("ReportButton.Dock")));
			this.ReportButton.Enabled = ((bool)(resources.GetObject("ReportButton.Enabled")));
			this.ReportButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("ReportButton.FlatStyle")));
			this.ReportButton.Font = ((System.Drawing.Font)(resources.GetObject("ReportButton.Font")));
			this.ReportButton.Image = ((System.Drawing.Image)(resources.GetObject("ReportButton.Image")));
			this.ReportButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ReportButton.ImageAlign")));
			this.ReportButton.ImageIndex = ((int)(resources.GetObject("ReportButton.ImageIndex")));
			this.ReportButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("ReportButton.ImeMode")));
			this.ReportButton.Location = ((System.Drawing.Point)(resources.GetObject("ReportButton.Location")));
			this.ReportButton.Name = "ReportButton";
			this.ReportButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("ReportButton.RightToLeft")));
			this.ReportButton.Size = ((System.Drawing.Size)(resources.GetObject("ReportButton.Size")));
			this.ReportButton.TabIndex = ((int)(resources.GetObject("ReportButton.TabIndex")));
			this.ReportButton.Text = resources.GetString("ReportButton.Text");
			this.ReportButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("ReportButton.TextAlign")));
			this.ReportButton.Visible = ((bool)(resources.GetObject("ReportButton.Visible")));
			this.ReportButton.Click += new System.EventHandler(this.ReportButton_Click);
			// 
			// FixTransButton
			// 
			this.FixTransButton.AccessibleDescription = resources.GetString("FixTransButton.AccessibleDescription");
			this.FixTransButton.AccessibleName = resources.GetString("FixTransButton.AccessibleName");
			this.FixTransButton.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("FixTransButton.Anchor")));
			this.FixTransButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("FixTransButton.BackgroundImage")));
			this.FixTransButton.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("FixTransButton.Dock")));
			this.FixTransButton.Enabled = ((bool)(resources.GetObject("FixTransButton.Enabled")));
			this.FixTransButton.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("FixTransButton.FlatStyle")));
			this.FixTransButton.Font = ((System.Drawing.Font)(resources.GetObject("FixTransButton.Font")));
			this.FixTransButton.Image = ((System.Drawing.Image)(resources.GetObject("FixTransButton.Image")));
			this.FixTransButton.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("FixTransButton.ImageAlign")));
			this.FixTransButton.ImageIndex = ((int)(resources.GetObject("FixTransButton.ImageIndex")));
			this.FixTransButton.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("FixTransButton.ImeMode")));
			this.FixTransButton.Location = ((System.Drawing.Point)(resources.GetObject("FixTransButton.Location")));
			this.FixTransButton.Name = "FixTransButton";
			this.FixTransButton.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("FixTransButton.RightToLeft")));
			this.FixTransButton.Size = ((System.Drawing.Size)(resources.GetObject("FixTransButton.Size")));
			this.FixTransButton.TabIndex = ((int)(resources.GetObject("FixTransButton.TabIndex")));
			this.FixTransButton.Text = resources.GetString("FixTransButton.Text");
			this.FixTransButton.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("FixTransButton.TextAlign")));
			this.FixTransButton.Visible = ((bool)(resources.GetObject("FixTransButton.Visible")));
			this.FixTransButton.Click += new System.EventHandler(this.FixTransButton_Click);
			// 
			// SuhActiveTransInactiveRes
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.ControlBox = false;
			this.Controls.Add(this.FixTransButton);
			this.Controls.Add(this.ReportButton);
			this.Controls.Add(this.Close_Button);
			this.Controls.Add(this.DescriptionLabel);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "SuhActiveTransIncativeRes";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Close the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void Close_Button_Click(object sender, System.EventArgs e)
		{
            // Closes this form; no state needs saving because every report and fix action has
            // already finished when its own button handler returned.
            this.Close();
		}

        /// <summary>
        /// This function will query inactive reservation with active transactions.
        /// The results are then printed in excel format
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReportButton_Click(object sender, EventArgs e)
        {
            // With no active database the handler returns before creating a workbook or changing
            // the cursor. The old cursor is saved so it can be restored after the workbook is
            // shown.
            if (!SdlDB.Active) return;
            Cursor lOldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            // The workbook starts with a sheet named "Reservations". mRow is set to 1 so the venue
            // header lands in the first row.
            this.mExcelView = new ClosedXML("Reservations");
            this.mRow = 1;
            // The header writes the venue name in row 1 column 1 and leaves mRow at 2 and mCol at
            // 1. The title below therefore goes into row 2, and mRow moves to 3.
            this.printEstHeaderInfo();

            this.mExcelView.setCellValue(this.mRow++, this.mCol, "Cancelled Reservations with Active Transactions");
            this.mCol = 1;

            // Both totals are reset so a second report on the same form does not add to the first
            // report's sums.
            this.mTotalProducts = this.mTotalTax = Decimal.Zero;
            // The reservation sheet must be printed first. printCancResersActiveTrans then adds
            // the transaction sheet and resets the cursor, and showExcel comes last so the
            // finished workbook is displayed.
            this.printCancResers();
            this.printCancResersActiveTrans();
            this.mExcelView.showExcel();
            this.Cursor = lOldCursor;             
        }

        /// <summary>
        /// This event will call function to fix the transactions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FixTransButton_Click(object sender, EventArgs e)
        {
            // fixTrans is static and returns true only when the whole loop finished without an
            // exception. The message shown is chosen from that result, and both messages use the
            // Information icon.
            if (fixTrans())
            {
                MessageBox.Show(this, SdlResources.getValue("strSuccessFixTrans"), SdlResources.getValue("strHFixTrans"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(this, SdlResources.getValue("strCouldntFixTrans"), SdlResources.getValue("strHFixTrans"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Recounts so the label reflects what is left after the fix. When the count drops to
            // zero only the label text changes.
            checkTrans();
        }

        /// <summary>
        /// This function will fix all transactions on cancelled reservation by cancelling them.
        /// </summary>
        /// <returns></returns>
        public static bool fixTrans()
        {
            // Selects only the ids of matching transactions, ordered by reservation, so
            // cancellations run reservation by reservation.
            string strSQL = "SELECT SdTransactions.TransactionID FROM SdTransactions WHERE " + getSQLFilter(true) + " ORDER BY SdTransactions.ReservationID";
            // Returns false before the wait dialog is created, so no dialog has to be closed on
            // this path.
            if (!SdlDB.Active) return false;
            // The wait dialog is killed on both the normal and the exception path, so it never
            // outlives this call.
            FennolioWaitDiag fennolioWaitDiag = new FennolioWaitDiag(SdlResources.getValue("strVerifyDB"), "");
            try
            {

                // One transaction object is loaded up front and then refilled by reference for
                // each id, instead of creating a new object per row.
                SdhTransaction lTrans = SdlDB.DBServer.LoadTransaction(0);

                foreach (DataRow lRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL)).Rows)
                {
                    // Rows whose transaction fails to load are skipped without error and do not
                    // change the returned result.
                    if (SdlDB.DBServer.LoadTransaction1(ref lTrans, SdlDB.SQLGetId(lRow[0])))
                    {
                        // Each transaction is cancelled with the fixed reason "Reservation
                        // Cancelled" and recorded against the active user. An exception here stops
                        // the loop, so later ids are not processed in that run.
                        SdlDB.DBServer.CancelTransaction(lTrans, "Reservation Cancelled", SdlCache.ActiveUserID);
                    }
                }
                fennolioWaitDiag.kill();
            }
            catch (Exception)
            {
                fennolioWaitDiag.kill();
                return false;
            }

            return true;
        }

        /// <summary>
        /// This function prints the heading in excel file
        /// </summary>
        private void printEstHeaderInfo()
        {
            // Starts at column 1 and formats the whole current row as bold size 10 before writing
            // the venue name. It then advances one row and does not reset mCol.
            this.mCol = 1;
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setRowFontSize(this.mRow, 10);
            this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.ActiveVenueName);
            this.mRow++;

        }

        /// <summary>
        /// This function prints the reservation header information
        /// </summary>
        private void printCancReserHeader()
        {
            // Writes thirteen header columns, each with a cell format, font size 8, an alignment,
            // a width and a title. The order must match the thirteen values printCancResers writes
            // per row. "@" is text, "0" is a whole number and "dd MMMM yy" is a date format.
            this.mCol = 1;
            this.mExcelView.setPageOrientation(true);
            this.mExcelView.setRowFontBold(this.mRow);

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 8);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Folio");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 14);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Product");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Arrival");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Departure");

            this.mExcelView.setColFormat(this.mCol, "0");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 8);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Adults");

            this.mExcelView.setColFormat(this.mCol, "0");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 8);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Children");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Rate");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Booked By");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Payment Resp.");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "User");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Cancel Date");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 25);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Cancel Reason");
            // Leaves the cursor at column 1 of the first data row, which is where printCancResers
            // starts writing.
            this.mRow++; this.mCol = 1;

        }

        /// <summary>
        /// This function prints the header information for transactions
        /// </summary>
        private void printTransDetailsHeader()
        {
            // Unlike printCancReserHeader, this does not reset mCol, so the caller must set it to
            // 1 first. It writes eleven columns, and Tax and Amount fall at columns 7 and 8.
            this.mExcelView.setPageOrientation(true);
            this.mExcelView.setRowFontBold(this.mRow);

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 8);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Folio");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Effective");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Capture");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Arrival");

            this.mExcelView.setColFormat(this.mCol, "dd MMMM yy");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Departure");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 20);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Transaction Desc");

            // Tax, Amount and Account use the two-decimal number format. Tax must stay column 7
            // and Amount column 8, because printDetailedInfo writes the totals to those fixed
            // column numbers.
            this.mExcelView.setColFormat(this.mCol, "0.00");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Tax");

            this.mExcelView.setColFormat(this.mCol, "0.00");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Amount");

            this.mExcelView.setColFormat(this.mCol, "0.00");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Right);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Account");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 15);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "Guest");

            this.mExcelView.setColFormat(this.mCol, "@");
            this.mExcelView.setColFontSize(this.mCol, 8);
            this.mExcelView.setColAlignment(this.mCol, HorizontalAlignment.Left);
            this.mExcelView.setColWidth(this.mCol, 12);
            this.mExcelView.setCellValue(this.mRow, this.mCol++, "User");

            this.mRow++; this.mCol = 1;
        }

        /// <summary>
        /// This functions prints rows of transaction details
        /// </summary>
        private void printCancResersActiveTrans()
        {
            this.mRow++; this.mRow++;
            // The transaction list gets its own sheet named "Transactions", so the cursor restarts
            // at row 1, column 1 for its header.
            this.mExcelView.addSheet("Transactions");
            this.mCol = 1; this.mRow = 1;
            this.printTransDetailsHeader();
            try
            {

                // Joins inactive reservations and uses getSQLFilter(false), giving the same
                // transactions that fixTrans cancels. printDetailedInfo reads the result by
                // position: 0 reservation id, 1 effective date, 2 created date, 4 comments, 5
                // account id, 6 cash-sale flag, 7 tax, 8 amount and 9 user id.
                string strSQL = "SELECT  SdTransactions.ReservationID, SdTransactions.DateEffective, " +
                                "SdTransactions.DateCreated, SdTransactions.ProductID, SdTransactions.Comments, SdTransactions.AccountID, " +
                                "SdTransactions.IsCashSale, (SdTransactions.Tax1),  SdTransactions.Amount, SdTransactions.UserID " +
                                "FROM SdReservations INNER JOIN SdTransactions ON SdReservations.ReservationID=SdTransactions.ReservationID " +
                                "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(false) + " AND " + getSQLFilter(false) + " " +
                                "ORDER BY SdTransactions.ReservationID";

                DataTable lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));
                this.printDetailedInfo(lDT);

            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }
        }

        /// <summary>
        /// This function pints information of cancelled reservation
        /// </summary>
        private void printCancResers()
        {
            // The header leaves mRow on the first data row, and mCol is set to 1 so the folio goes
            // in the first column.
            this.printCancReserHeader();
            this.mCol = 1;
            try
            {

                // Every selected column describes the reservation, not the transaction, so
                // DISTINCT yields one row per reservation however many matching transactions it
                // has. Guest and cancelling user are built as last name, a space and first name.
                // The child count is the sum of the three child fields, so 1, 2 and 0 give 3.
                // Contact and account table names come from GetSharedTableName.
                string strSQL = "SELECT DISTINCT SdTransactions.ReservationID," +
                                "(SELECT (SdlProducts.Description) FROM SdlProducts WHERE SdReservations.ProductID = SdlProducts.ProductID AND SdReservations.ProductID IS NOT NULL ) AS Product," +
                                "(SELECT (" + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") +
                                ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".Contactid=SdReservations.ContactID) AS Guest ,SdReservations.DateArrival,SdReservations.DateDepart," +
                                "SdReservations.Adults,(SdReservations.Child1 +  SdReservations.Child2 +  SdReservations.Child3 ),(SELECT SdlRateNames.Name FROM SdlRateNames WHERE SdlRateNames.RateNameID = SdReservations.RateNameID AND SdReservations.RateNameID IS NOT NULL)AS Ratename, (SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM  " +
                                SdlCache.GetSharedTableName("SdAccounts") + " WHERE  " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Other_AccountID) AS BookedBy ," +
                                "(SELECT  " + SdlCache.GetSharedTableName("SdAccounts") + ".Name " +
                                "FROM  " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE  " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID=SdReservations.Agent_AccountID) AS PayResp ," +
                                "(SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers WHERE SdUsers.UserID=SdReservations.Cancel_UserID) AS UserName," +
                                "SdReservations.CancelDate,SdReservations.CancelReason " +
                                "FROM SdReservations INNER JOIN SdTransactions ON SdReservations.ReservationID=SdTransactions.ReservationID " +
                                "WHERE SdReservations.IsActive=" + SdlDB.SQLBoolean(false) + " AND " + getSQLFilter(false) + " " +
                                "ORDER BY SdTransactions.ReservationID";

                DataTable lDT = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));

                // Values are written in the header's column order. A null rate prints
                // "Unspecified", a null booked-by or payment-responsible account prints "Guest",
                // and dates are written as short date strings.
                foreach (DataRow lRow in lDT.Rows)
                {
                    // folio
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetId(lRow[0]));
                    //product
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(lRow[1]).Trim());
                    //guest
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(lRow[2]).Trim());
                    //arrival
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(lRow[3]).ToShortDateString());
                    //departure
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(lRow[4]).ToShortDateString());
                    //adults
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, System.Convert.ToInt16(lRow[5]));
                    //child
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, System.Convert.ToInt16(lRow[6]));
                    //ratename
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, lRow[7] == DBNull.Value ? "Unspecified" : SdlDB.SQLGetString(lRow[7]).Trim());
                    //bookedbY
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, lRow[8] == DBNull.Value ? "Guest" : SdlDB.SQLGetString(lRow[8]).Trim());
                    //Payment Resp
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, lRow[9] == DBNull.Value ? "Guest" : SdlDB.SQLGetString(lRow[9]).Trim());
                    //username
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(lRow[10]).Trim());
                    //cancel
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetDateTime(lRow[11]).ToShortDateString());
                    //cancelreason
                    this.mExcelView.setCellValue(this.mRow, this.mCol++, SdlDB.SQLGetString(lRow[12]).Trim());
                    // Moves to the next row and back to column 1 after the thirteenth value.
                    this.mRow++; this.mCol = 1;

                }
            }
            catch (Exception e)
            {
                // Rethrows with the same message and keeps the original exception as the inner
                // exception.
                throw new Exception(e.Message, e);
            }

        }

        /// <summary>
        /// This function prints the Transaction Line details 
        /// </summary>
        /// <param name="pDT"></param>
        private void printDetailedInfo(DataTable pDT)
        {
            // Every branch advances mCol even when it writes nothing, so later values stay under
            // their header columns. For example, a row with no account leaves column 9 empty and
            // still puts the guest in column 10.
            foreach (DataRow lRow in pDT.Rows)
            {
                //ReservationID
                if (SdlDB.SQLGetId(lRow[0]) > 0)
                {
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetId(lRow[0]));
                    this.mCol++;
                }
                else
                {
                    this.mCol++;
                }

                //DateEffective
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(lRow[1]).ToShortDateString());
                this.mCol++;


                //DateCreated Capture
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDateTime(lRow[2]));
                this.mCol++;

                // Without a positive reservation id, both the Arrival and Departure columns are
                // skipped.
                if (SdlDB.SQLGetId(lRow[0]) <= 0)
                {
                    this.mCol++; this.mCol++;


                }
                else
                {
                    // Loads the reservation separately for each transaction row. The loaded object
                    // stays in mReservation and is read again for the Guest column.
                    this.mReservation = SdlDB.DBServer.LoadReservation1(SdlDB.SQLGetId(lRow[0]));
                    //DateArrival
                    this.mExcelView.setCellValue(this.mRow, this.mCol, this.mReservation.DateArrival.Date.ToShortDateString());
                    this.mCol++;

                    //DateDeparture
                    this.mExcelView.setCellValue(this.mRow, this.mCol, this.mReservation.DateDeparture.Date.ToShortDateString());
                    this.mCol++;
                }

                //Description
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetString(lRow[4]).Trim());
                this.mCol++;

                //Tax
                this.mTotalTax += SdlDB.SQLGetDecimal(lRow[7]);
                // The tax is added to the running total and also written as a number in the Tax
                // column.
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDecimal(lRow[7]));
                this.mCol++;

                //Amount
                this.mTotalProducts += SdlDB.SQLGetDecimal(lRow[8]);
                // The amount is added to the running product total and also written as a number in
                // the Amount column.
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.SQLGetDecimal(lRow[8]));
                this.mCol++;

                //Account
                if (SdlDB.SQLGetId(lRow[5]) > 0)
                {
                    // The account name is looked up by id only when the id is positive; otherwise
                    // the Account column is left empty.
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.DBServer.GetAccountName(SdlDB.SQLGetId(lRow[5])));
                    this.mCol++;
                }
                else
                {
                    this.mCol++;
                }

                //Guest
                if (System.Convert.ToBoolean(lRow[6]))
                {
                    // A cash sale always shows "Casual Sales", whatever reservation the row has.
                    this.mExcelView.setCellValue(this.mRow, this.mCol, "Casual Sales");
                    this.mCol++;
                }
                else if (SdlDB.SQLGetId(lRow[0]) >= 0)
                {
                    // For a positive reservation id, the guest name comes from the contact of the
                    // reservation loaded above for this row.
                    this.mExcelView.setCellValue(this.mRow, this.mCol, SdlDB.DBServer.GetContactTitleSurname(this.mReservation.ContactID));
                    this.mCol++;
                }
                else
                {
                    this.mCol++;
                }

                //User
                this.mExcelView.setCellValue(this.mRow, this.mCol, SdlCache.DisplayName(SdlDB.SQLGetId(lRow[9])));
                this.mCol++;
                // Moves to the next row and back to column 1 after the eleventh column.
                this.mRow++;
                this.mCol = 1;

            }
            // Totals go in columns 7 and 8, the Tax and Amount columns, so moving either header
            // column means moving these. For example, tax of 1.50 and 2.25 on two rows gives
            // "3.75" in column 7. The totals are written as formatted text, not as numbers.
            this.mCol = 1;
            // The totals row comes directly after the last transaction row. With no transactions
            // it lands on row 2, just below the header, and shows "0.00" for both totals.
            this.mExcelView.setRowFontBold(this.mRow);
            this.mExcelView.setCellValue(this.mRow, 1, "Totals");
            this.mExcelView.setCellValue(this.mRow, 7, this.mTotalTax.ToString("0.00"));
            this.mExcelView.setCellValue(this.mRow, 8, this.mTotalProducts.ToString("0.00"));
        }
    }
}
