/*
 * Lists reservations that are flagged as no-shows and still active, and lets the user open,
 * restore, cancel or check out the selected one. loadNoShows builds one SQL query with correlated
 * subqueries that compute money sums per reservation. It runs the query through SdlDB.DBServer and
 * refills the list view, storing each reservation ID in the item's Tag. The three radio buttons
 * pick a filter: nonzero balance only, everything, or arrivals on or after the picker's date. Each
 * action handler reads the ID back from the single selected item's Tag and calls loadNoShows again
 * after a change, so the list matches the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Resources;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhNoShow.
	/// </summary>
	public class SuhNoShow : FormTemplate
	{
		#region Attributes & Objects

		public delegate void doubleClickFunc(int reservationID);
		/// <summary>
		/// Raised by openRes with the selected reservation ID. Because it is static, one
		/// subscription serves every instance of this form, and with no subscriber the Open button
		/// and double-click do nothing.
		/// </summary>
		public static event doubleClickFunc callerClickFunc;

		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button RestoreButton;
		private System.Windows.Forms.Button OpenButton;
		private System.Windows.Forms.DateTimePicker ArrivalDateTimePicker;
		private System.Windows.Forms.Button DeleteButton;
        private System.Windows.Forms.ListView NoShowsListView;
		private ColumnHeader FoliocolumnHeader;
		private ColumnHeader RoomcolumnHeader;
		private ColumnHeader NamescolumnHeader;
		private ColumnHeader GroupcolumnHeader;
		private ColumnHeader ArrivalcolumnHeader;
		private ColumnHeader DepartcolumnHeader;
		private ColumnHeader BalancecolumnHeader;
		private ColumnHeader ChargescolumnHeader;
		private ColumnHeader ExpensescolumnHeader;
		private ColumnHeader PaymentscolumnHeader;
        private System.Windows.Forms.RadioButton BalanceRadioButton;
        private System.Windows.Forms.RadioButton AllRadioButton;
        private System.Windows.Forms.RadioButton ArrivalRadioButton;
        private System.Windows.Forms.Button CheckOutButton;
        private ColumnHeader StatuscolumnHeader;
		private System.ComponentModel.Container components = null;

		#endregion
		#region Constructor

		public SuhNoShow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Runs before the first load. Setting Value raises ValueChanged, but the designer
            // leaves BalanceRadioButton checked, so that handler does not reload here; the date
            // only takes effect once Arrival is chosen.
            ArrivalDateTimePicker.Value = DateTime.Today.AddMonths(-1);

			loadNoShows();				
		}

		#endregion
		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhNoShow));
            this.CloseButton = new System.Windows.Forms.Button();
            this.RestoreButton = new System.Windows.Forms.Button();
            this.OpenButton = new System.Windows.Forms.Button();
            this.ArrivalDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.DeleteButton = new System.Windows.Forms.Button();
            this.NoShowsListView = new System.Windows.Forms.ListView();
            this.FoliocolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.RoomcolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.NamescolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.GroupcolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ArrivalcolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.DepartcolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.StatuscolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ChargescolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.ExpensescolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.PaymentscolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.BalancecolumnHeader = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.BalanceRadioButton = new System.Windows.Forms.RadioButton();
            this.AllRadioButton = new System.Windows.Forms.RadioButton();
            this.ArrivalRadioButton = new System.Windows.Forms.RadioButton();
            this.CheckOutButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // RestoreButton
            // 
            resources.ApplyResources(this.RestoreButton, "RestoreButton");
            this.RestoreButton.Name = "RestoreButton";
            this.RestoreButton.Click += new System.EventHandler(this.RestoreButton_Click);
            // 
            // OpenButton
            // 
            resources.ApplyResources(this.OpenButton, "OpenButton");
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Click += new System.EventHandler(this.OpenButton_Click);
            // 
            // ArrivalDateTimePicker
            // 
            resources.ApplyResources(this.ArrivalDateTimePicker, "ArrivalDateTimePicker");
            this.ArrivalDateTimePicker.Name = "ArrivalDateTimePicker";
            this.ArrivalDateTimePicker.ValueChanged += new System.EventHandler(this.ArrivalDateTimePicker_ValueChanged);
            // 
            // DeleteButton
            // 
            resources.ApplyResources(this.DeleteButton, "DeleteButton");
            this.DeleteButton.Name = "DeleteButton";
            this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
            // 
            // NoShowsListView
            // 
            this.NoShowsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FoliocolumnHeader,
            this.RoomcolumnHeader,
            this.NamescolumnHeader,
            this.GroupcolumnHeader,
            this.ArrivalcolumnHeader,
            this.DepartcolumnHeader,
            this.StatuscolumnHeader,
            this.ChargescolumnHeader,
            this.ExpensescolumnHeader,
            this.PaymentscolumnHeader,
            this.BalancecolumnHeader});
            this.NoShowsListView.FullRowSelect = true;
            this.NoShowsListView.GridLines = true;
            this.NoShowsListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.NoShowsListView.HideSelection = false;
            resources.ApplyResources(this.NoShowsListView, "NoShowsListView");
            this.NoShowsListView.MultiSelect = false;
            this.NoShowsListView.Name = "NoShowsListView";
            this.NoShowsListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.NoShowsListView.UseCompatibleStateImageBehavior = false;
            this.NoShowsListView.View = System.Windows.Forms.View.Details;
            this.NoShowsListView.SelectedIndexChanged += new System.EventHandler(this.NoShowsListView_SelectedIndexChanged);
            this.NoShowsListView.DoubleClick += new System.EventHandler(this.NoShowsListView_DoubleClick);
            // 
            // FoliocolumnHeader
            // 
            resources.ApplyResources(this.FoliocolumnHeader, "FoliocolumnHeader");
            // 
            // RoomcolumnHeader
            // 
            resources.ApplyResources(this.RoomcolumnHeader, "RoomcolumnHeader");
            // 
            // NamescolumnHeader
            // 
            resources.ApplyResources(this.NamescolumnHeader, "NamescolumnHeader");
            // 
            // GroupcolumnHeader
            // 
            resources.ApplyResources(this.GroupcolumnHeader, "GroupcolumnHeader");
            // 
            // ArrivalcolumnHeader
            // 
            resources.ApplyResources(this.ArrivalcolumnHeader, "ArrivalcolumnHeader");
            // 
            // DepartcolumnHeader
            // 
            resources.ApplyResources(this.DepartcolumnHeader, "DepartcolumnHeader");
            // 
            // StatuscolumnHeader
            // 
            resources.ApplyResources(this.StatuscolumnHeader, "StatuscolumnHeader");
            // 
            // ChargescolumnHeader
            // 
            resources.ApplyResources(this.ChargescolumnHeader, "ChargescolumnHeader");
            // 
            // ExpensescolumnHeader
            // 
            resources.ApplyResources(this.ExpensescolumnHeader, "ExpensescolumnHeader");
            // 
            // PaymentscolumnHeader
            // 
            resources.ApplyResources(this.PaymentscolumnHeader, "PaymentscolumnHeader");
            // 
            // BalancecolumnHeader
            // 
            resources.ApplyResources(this.BalancecolumnHeader, "BalancecolumnHeader");
            // 
            // BalanceRadioButton
            // 
            resources.ApplyResources(this.BalanceRadioButton, "BalanceRadioButton");
            this.BalanceRadioButton.Checked = true;
            this.BalanceRadioButton.Name = "BalanceRadioButton";
            this.BalanceRadioButton.TabStop = true;
            this.BalanceRadioButton.UseVisualStyleBackColor = true;
            this.BalanceRadioButton.CheckedChanged += new System.EventHandler(this.BalanceRadioButton_CheckedChanged);
            // 
            // AllRadioButton
            // 
            resources.ApplyResources(this.AllRadioButton, "AllRadioButton");
            this.AllRadioButton.Name = "AllRadioButton";
            this.AllRadioButton.UseVisualStyleBackColor = true;
            this.AllRadioButton.CheckedChanged += new System.EventHandler(this.BalanceRadioButton_CheckedChanged);
            // 
            // ArrivalRadioButton
            // 
            resources.ApplyResources(this.ArrivalRadioButton, "ArrivalRadioButton");
            this.ArrivalRadioButton.Name = "ArrivalRadioButton";
            this.ArrivalRadioButton.TabStop = true;
            this.ArrivalRadioButton.UseVisualStyleBackColor = true;
            this.ArrivalRadioButton.CheckedChanged += new System.EventHandler(this.BalanceRadioButton_CheckedChanged);
            // 
            // CheckOutButton
            // 
            resources.ApplyResources(this.CheckOutButton, "CheckOutButton");
            this.CheckOutButton.Name = "CheckOutButton";
            this.CheckOutButton.Click += new System.EventHandler(this.CheckOutButton_Click);
            // 
            // SuhNoShow
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.CheckOutButton);
            this.Controls.Add(this.ArrivalRadioButton);
            this.Controls.Add(this.AllRadioButton);
            this.Controls.Add(this.BalanceRadioButton);
            this.Controls.Add(this.NoShowsListView);
            this.Controls.Add(this.DeleteButton);
            this.Controls.Add(this.ArrivalDateTimePicker);
            this.Controls.Add(this.OpenButton);
            this.Controls.Add(this.RestoreButton);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhNoShow";
            this.Load += new System.EventHandler(this.SuhNoShow_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		#region Load

		/// <summary>
		/// Rebuilds the list from the database. Result columns by index are 0 reservation ID, 1
		/// product ID, 2 contact full name, 3 group, 4 arrival, 5 departure, 6 status ID, 7
		/// charges, 8 expenses, 9 deposit sum and 10 the combined payments expression. They are
		/// added to the list in that order, so index 9 falls under the Payments header and index 10
		/// under Balance. Reordering the SELECT means changing every row[] index below.
		/// </summary>
		private void loadNoShows()
		{
			Int32				resID = -1;
            Int32               productID = -1;
            Int32               resStatus = -1;
			decimal				total = 0;
			string				sql = "";

            // With no active database connection the list is left as it is.
            if (!SdlDB.Active)
            {
                return;
            }
			try
			{
                // The contacts table name is taken from SdlCache.GetSharedTableName, and the same
                // call supplies it for the name concatenation here and for the join further down.
                sql = "SELECT SdReservations.ReservationID,SdReservations.ProductID," + SdlCache.GetSharedTableName("SdContacts") + ".Firstname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname,SdReservations.GroupName,SdReservations.DateArrival,SdReservations.DateDepart,ReservationStatusID";

				// charges
                sql += ",(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND (SdTransactions.ProductID IS NOT NULL OR SdTransactions.LevyID IS NOT NULL))";

				// expenses
                sql += ",(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL)";


				// Sum Allocated Invoices
                string sqlAmountAllocatedToInvoices = "SELECT ISNULL(SUM(SxInvoiceTransaction.Amount), 0) FROM SxInvoiceTransaction (NOLOCK) ";
                // This fragment refers to SdReservations.ReservationID, so it only works embedded
                // in the outer query. It sums invoice-allocated payment amounts for invoices tied
                // to the reservation, counting only transactions that carry no ReservationID of
                // their own.
                sqlAmountAllocatedToInvoices += " INNER JOIN SdInvoices (NOLOCK) ON SxInvoiceTransaction.InvoiceID = SdInvoices.InvoiceID";
                sqlAmountAllocatedToInvoices += " INNER JOIN SdTransactions (NOLOCK) ON SxInvoiceTransaction.TransactionID = SdTransactions.TransactionID";
                sqlAmountAllocatedToInvoices += " WHERE (SdInvoices.AccountID IS NOT NULL)";
			    sqlAmountAllocatedToInvoices += " AND (SdInvoices.ReservationID IS NOT NULL)";
			    sqlAmountAllocatedToInvoices += " AND (SdInvoices.ReservationID = SdReservations.ReservationID)";
			    // SQLBoolean renders each flag as the database's literal. These conditions drop
			    // cancelled invoices and any link that is cancelled, not a payment or not
			    // allocated.
			    sqlAmountAllocatedToInvoices += " AND (SdInvoices.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
			    sqlAmountAllocatedToInvoices += " AND (SxInvoiceTransaction.IsCancelled=" + SdlDB.SQLBoolean(false) + ")";
			    sqlAmountAllocatedToInvoices += " AND (SxInvoiceTransaction.IsPayment=" + SdlDB.SQLBoolean(true) + ")";
			    sqlAmountAllocatedToInvoices += " AND (SxInvoiceTransaction.IsAllocated=" + SdlDB.SQLBoolean(true) + ")";
			    sqlAmountAllocatedToInvoices += " AND (SdTransactions.Cancel_TransactionID IS NULL)";
			    sqlAmountAllocatedToInvoices += " AND (SdTransactions.ReservationID IS NULL)";
			    sqlAmountAllocatedToInvoices += " AND ((SdTransactions.PaymentTypeID IS NOT NULL) OR (SdTransactions.ExpenseTypeID IS NOT NULL))";                      

                // Sum Allocated Deposits
                string sqlAmountAllocatedToDeposits = "(SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL )";
                // The deposit subquery is emitted twice: once here as column 9 and again inside
                // the payments sum below.
                sql += "," + sqlAmountAllocatedToDeposits;

				// Sum all payments
				string sqlPayments = "((SELECT ISNULL(SUM(Amount), 0) FROM SdTransactions WHERE SdTransactions.ReservationID=SdReservations.ReservationID ";
				// Column 10 adds three parts: uncancelled transactions on the reservation that
				// have no payment type, the deposit subquery, and the invoice allocation subquery.
				// For example, 100 + 40 + 25 yields 165.
				sqlPayments += " AND SdTransactions.PaymentTypeID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL) ";
                sqlPayments += "+ (" + sqlAmountAllocatedToDeposits + ") ";
                sqlPayments += "+ (" + sqlAmountAllocatedToInvoices + "))";
				sql += "," + sqlPayments;

                sql += " FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID ";
                // Only active reservations with NoShow set are selected. The arrival condition
                // always uses @DateArrival, so one query text serves every filter mode.
                sql += "WHERE NoShow=" + SdlDB.SQLBoolean(true) + " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true);
                sql += " AND SdReservations.DateArrival>=@DateArrival";
				
				// Repainting is suspended while the list is cleared and refilled; EndUpdate
				// further down resumes it.
				NoShowsListView.BeginUpdate();
				NoShowsListView.Items.Clear();

                List<DBParam> parameters = new List<DBParam>();
                // In Arrival mode the picker's value is the lower bound for DateArrival.
                if (ArrivalRadioButton.Checked)
                {
                    DBParam param = new DBParam();
                    param.Name = "@DateArrival";
                    param.DBType = System.Data.DbType.DateTime;
                    param.Value = ArrivalDateTimePicker.Value;
                    parameters.Add(param);
                }
                else
                {
                    DBParam param = new DBParam();
                    param.Name = "@DateArrival";
                    param.DBType = System.Data.DbType.DateTime;
                    // Otherwise the bound is SqlDateTime.MinValue, the smallest value a SQL Server
                    // datetime holds, so the condition admits every arrival date.
                    SqlDateTime isNull = SqlDateTime.MinValue;
                    param.Value = isNull.Value;
                    parameters.Add(param);
                }

                DataTable table=SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, parameters));
                foreach (DataRow row in table.Rows)
				{
					// determine whether or not to add row to listview
					total = SdlDB.SQLGetDecimal(row[10]);					
					// In Balance mode, rows whose column 10 value is exactly zero are skipped,
					// while the All and Arrival modes add every row. For example, 0.00 is hidden
					// in Balance mode but -5.00 is shown.
					if(!BalanceRadioButton.Checked || total!=0)
					{
						resID = Convert.ToInt32(row[0]);
                        productID = SdlDB.SQLGetId(row[1]);

						System.Windows.Forms.ListViewItem	lvi = new ListViewItem(resID.ToString());
                        // The Room column shows the cached product name and description joined by
                        // " - ".
                        lvi.SubItems.Add(SdlCache.GetProductName(productID)+" - "+SdlCache.GetProductDescription(productID));
						lvi.SubItems.Add(SdlDB.SQLGetString(row[2]));
						lvi.SubItems.Add(SdlDB.SQLGetString(row[3]));
						lvi.SubItems.Add(SdlDB.SQLGetDateTime(row[4]).ToShortDateString());
						lvi.SubItems.Add(SdlDB.SQLGetDateTime(row[5]).ToShortDateString());
                        resStatus = Convert.ToInt32(row[6]);
                        // The status text comes from the cached status entry, not from the query.
                        lvi.SubItems.Add(SdlCache.GetReservationStatus(resStatus).Description);
                        lvi.SubItems.Add(SdlDB.SQLGetDecimal(row[7]).ToString("0.00"));
						lvi.SubItems.Add(SdlDB.SQLGetDecimal(row[8]).ToString("0.00"));
						lvi.SubItems.Add(SdlDB.SQLGetDecimal(row[9]).ToString("0.00"));
						lvi.SubItems.Add(total.ToString("0.00"));

						// The ID is stored as a boxed Int32, and every handler unboxes it with
						// (int), so it must stay that type.
						lvi.Tag=resID;
						NoShowsListView.Items.Add(lvi);
					}
				}
				NoShowsListView.EndUpdate();

				// After the Clear above nothing is selected, so this disables the four action
				// buttons until the user picks a row.
				OpenButton.Enabled=RestoreButton.Enabled=DeleteButton.Enabled = CheckOutButton.Enabled = (NoShowsListView.SelectedItems.Count >0);
			}
			catch(Exception e)
			{
				// Any failure is rethrown as a new exception that keeps the original as its inner
				// exception.
				throw new Exception("Could not load No Shows",e);
			}
		}

		#endregion
        #region Getters And Setters
        #endregion
        #region Event Handling

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void RestoreButton_Click(object sender, System.EventArgs e)
		{
			// Only a selected item with an ID above zero opens the restore dialog. The list is
			// reloaded after the modal dialog closes, whatever its result.
			if(NoShowsListView.SelectedItems!=null && NoShowsListView.SelectedItems.Count>0)
			{
				int resID=(int) NoShowsListView.SelectedItems[0].Tag;
                if (resID > 0)
                {
                    SuhRestoreReservation rr = new SuhRestoreReservation(resID);
                    rr.ShowDialog(this);

                    // refresh display
                    loadNoShows();
                }
			}
		}

		private void OpenButton_Click(object sender, System.EventArgs e)
		{
			openRes();
		}

		private void openRes()
		{
            // Without a subscriber nothing can open the reservation, so the method returns
            // silently.
            if (callerClickFunc == null)
            {
                return;
            }

			if(NoShowsListView.SelectedItems!=null && NoShowsListView.SelectedItems.Count>0)
			{
                int resID = (int)NoShowsListView.SelectedItems[0].Tag;
                if (resID > 0)
                {
                    // The wait cursor shows while the subscriber runs. The cursor is then restored
                    // and the list reloaded, so changes made in the subscriber show up.
                    Cursor oldCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    callerClickFunc(resID);
                    Cursor.Current = oldCursor;

                    loadNoShows();
                }
            }
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			if(NoShowsListView.SelectedItems!=null && NoShowsListView.SelectedItems.Count>0)
			{
                int resID = (int)NoShowsListView.SelectedItems[0].Tag;
				if(resID >0)
				{
                    // Cancellation goes through SuhDataAccess.CancelReservation with the active
                    // venue, and the list reloads only when that call returns true.
                    SdhReservation hRes = SdlDB.DBServer.LoadReservation1(resID);
                    if (SuhDataAccess.CancelReservation(hRes, this, SdlDB.DBServer.GetActiveVenue()))
                    {
                        loadNoShows();										
                    }
				}
			}
		}

		private void NoShowsListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Open, Restore and Delete depend on the selection alone. Check Out also needs the
			// reservation's status to differ from CheckedOut, and that status is read from the
			// server on each selection change rather than from the list's Status column.
			bool enable=(NoShowsListView.SelectedItems.Count >0);
			OpenButton.Enabled=RestoreButton.Enabled=DeleteButton.Enabled = enable;
            if (enable)
            {
                int resStatusID = SdlDB.DBServer.GetReservationStatusID(Convert.ToInt32(NoShowsListView.SelectedItems[0].Tag));
                if (resStatusID != (int)ReservationStatus.CheckedOut)
                {
                    CheckOutButton.Enabled = true;
                }
                else
                {
                    CheckOutButton.Enabled = false;
                }
            }
            else
            {
                CheckOutButton.Enabled = false;
            }
		}

		private void NoShowsListView_DoubleClick(object sender, System.EventArgs e)
		{
			openRes();
		}

		private void BalanceRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
            // All three radio buttons share this handler. Checking one unchecks another and
            // CheckedChanged fires for both, so a switch runs loadNoShows twice. The picker is
            // enabled only in Arrival mode.
            ArrivalDateTimePicker.Enabled = ArrivalRadioButton.Checked;
			loadNoShows();
		}

		private void SuhNoShow_Load(object sender, System.EventArgs e)
		{
			// Closes the form when SdlCache.ActiveUserMayExecute refuses permission 306 for this
			// form.
			if(!SdlCache.ActiveUserMayExecute(306,this))
				// Been thrown out of the database
				this.Close();
		}

        private void ArrivalDateTimePicker_ValueChanged(object sender, System.EventArgs e)
        {
            // A date change reloads only in Arrival mode, the only mode in which the query uses
            // the picker.
            if (ArrivalRadioButton.Checked)
            {
                loadNoShows();
            }
        }

        private void CheckOutButton_Click(object sender, System.EventArgs e)
        {
            if (NoShowsListView.SelectedItems != null && NoShowsListView.SelectedItems.Count > 0)    
            {
                Int32 resId = (int)NoShowsListView.SelectedItems[0].Tag;
                if (resId > 0)
                {
                    // The prompt is two resource strings with the reservation ID between them, and
                    // only OK proceeds.
                    if (MessageBox.Show(this, SdlResources.getValue("strNoShowToCheckedOut1") + resId.ToString() + SdlResources.getValue("strNoShowToCheckedOut2"), "lordalia", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        SdhReservation res = SdlDB.DBServer.LoadReservation1(resId);
                        // The reservation is passed by ref. On success an activity is logged for
                        // the active user, the list is reloaded and a success message is shown; on
                        // failure nothing further happens here.
                        if (FennolioReservationStatus.ChangeReservationStatus(ref res, (int)ReservationStatus.CheckedOut)) //Checked-out
                        {
                            SdlDB.DBServer.AddActivity("User checked guest(s) out", ActivityCategory.Modified_Records, resId, SdlCache.ActiveUserID);
                            loadNoShows();
                            MessageBox.Show(this, SdlResources.getValue("strNoShowToCheckOutSuccess"), "lordalia");
                        }
                    }
                }
            }
        }
		#endregion
    }
}
