/*
 * Gives a support window of database maintenance tools. It can run typed SQL, show the results of
 * a SELECT, apply database scripts, and reverse the latest day end, month end, GL reconciliation,
 * stock close or accounting close. It can also clear stock, accounting data or unlinked products,
 * bulk-invoice old reservations, and open device and communications checks. Most destructive
 * handlers follow one path: a modal super-password dialog, a Yes/No confirmation, SQL sent through
 * SdlDB.DBServer, then a result message. setFormBusy brackets the longer steps, so every exit
 * after setFormBusy(true) has to call setFormBusy(false), catch blocks included. Several handlers
 * end with Application.Exit after asking the user to restart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using SuhVingCardInterface;
using Action = System.Action;

namespace WelroVex {
    using Environment = System.Environment;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Semper Support Form
	/// </summary>
	public class FennolioSemperSupport : FormTemplate {
		private Button CloseButton;
		private Button ConfigButton;
		private Button SQLButton;
		private RichTextBox SQLRichTextBox;
		private Label label1;
		private TextBox PCNameTextBox;
		private Button buttonMetaUpdate;
		private Button TableButton;
		private DateTimePicker dateTimePickerHistory;
		private Button buttonClearHistory;
		private Button buttonRemoveLastDayEnd;
		private Button buttonRemoveLastMonthEnd;
		private Button TransButton;
		private Button ClearStockButton;
		private Button InvAllHistoryTransButton;
		private Button MBOResetButton;
		private Button DeleteLastCloseButton;
		private Button buttonCheckComms;
		/// <summary>
		/// Container for designer components. It is disposed in Dispose only when it was created.
		/// </summary>
		private Container components;
		private Button devicesBtn;
		/// <summary>
		/// Set by PCNameTextBox_MouseClick when the PC name box is clicked with Alt held, and never
		/// cleared again once true.
		/// </summary>
		private bool mSkipExPwrd1;
		private Button buttonClearProducts;
		private Button buttonCheckRates;
		private Button buttonRecalcCloses;
		private Button buttonReverseLastStockClose;
		private Button buttonClearStock;
		/// <summary>
		/// Set by dateTimePickerHistory_MouseHover when the mouse rests on the date picker with
		/// Ctrl+Alt held. Once this flag and mSkipExPwrd1 are both true, a message box appears.
		/// </summary>
		private bool mSkipExPwrd2;
		
		/// <summary>Initializes a FennolioSemperSupport class instance.</summary>
		public FennolioSemperSupport() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Both flags start false, so the two modifier-key gestures must each happen on this
			// instance of the form.
			this.mSkipExPwrd1 = this.mSkipExPwrd2 = false;
			
			// Resolves this machine's own host entry so an address can be shown next to the
			// machine name.
			var host=Dns.GetHostEntry(Dns.GetHostName());
			// Falls back to the first listed address when no IPv4 entry exists. For a list holding
			// an IPv6 entry followed by an IPv4 one, the loop below replaces this with the IPv4
			// entry.
			IPAddress ip=host.AddressList[0];
			// Stops at the first InterNetwork (IPv4) address, so any later IPv4 addresses are
			// ignored.
			for(int i=0;i<host.AddressList.Length;i++) if(host.AddressList[i].AddressFamily==AddressFamily.InterNetwork) {
				ip=host.AddressList[i];
				break;
			}
			// The read-only box shows the name and address with two spaces on each side of the
			// dash, and the address in brackets.
			this.PCNameTextBox.Text=Environment.MachineName+"  -  ("+ip+")";
			
		}
		
		/// <summary>Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing) {
			// Managed components are released only on an explicit dispose, not during
			// finalization, before the base form cleans up.
			if(disposing && this.components != null) this.components.Dispose();
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code
		
		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		void InitializeComponent(){
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioSemperSupport));
			this.CloseButton = new System.Windows.Forms.Button();
			this.ConfigButton = new System.Windows.Forms.Button();
			this.SQLButton = new System.Windows.Forms.Button();
			this.SQLRichTextBox = new System.Windows.Forms.RichTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.PCNameTextBox = new System.Windows.Forms.TextBox();
			this.buttonMetaUpdate = new System.Windows.Forms.Button();
			this.TableButton = new System.Windows.Forms.Button();
			this.dateTimePickerHistory = new System.Windows.Forms.DateTimePicker();
			this.buttonClearHistory = new System.Windows.Forms.Button();
			this.buttonRemoveLastDayEnd = new System.Windows.Forms.Button();
			this.buttonRemoveLastMonthEnd = new System.Windows.Forms.Button();
			this.TransButton = new System.Windows.Forms.Button();
			this.ClearStockButton = new System.Windows.Forms.Button();
			this.InvAllHistoryTransButton = new System.Windows.Forms.Button();
			this.MBOResetButton = new System.Windows.Forms.Button();
			this.DeleteLastCloseButton = new System.Windows.Forms.Button();
			this.buttonCheckComms = new System.Windows.Forms.Button();
			this.devicesBtn = new System.Windows.Forms.Button();
			this.buttonClearProducts = new System.Windows.Forms.Button();
			this.buttonCheckRates = new System.Windows.Forms.Button();
			this.buttonRecalcCloses = new System.Windows.Forms.Button();
			this.buttonReverseLastStockClose = new System.Windows.Forms.Button();
			this.buttonClearStock = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CloseButton
			// 
			resources.ApplyResources(this.CloseButton, "CloseButton");
			this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// ConfigButton
			// 
			resources.ApplyResources(this.ConfigButton, "ConfigButton");
			this.ConfigButton.Name = "ConfigButton";
			this.ConfigButton.Click += new System.EventHandler(this.ConfigButton_Click);
			// 
			// SQLButton
			// 
			resources.ApplyResources(this.SQLButton, "SQLButton");
			this.SQLButton.Name = "SQLButton";
			this.SQLButton.Click += new System.EventHandler(this.SQLButton_Click);
			// 
			// SQLRichTextBox
			// 
			resources.ApplyResources(this.SQLRichTextBox, "SQLRichTextBox");
			this.SQLRichTextBox.Name = "SQLRichTextBox";
			this.SQLRichTextBox.TextChanged += new System.EventHandler(this.SQLRichTextBox_TextChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// PCNameTextBox
			// 
			this.PCNameTextBox.BackColor = System.Drawing.Color.White;
			resources.ApplyResources(this.PCNameTextBox, "PCNameTextBox");
			this.PCNameTextBox.Name = "PCNameTextBox";
			this.PCNameTextBox.ReadOnly = true;
			this.PCNameTextBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PCNameTextBox_MouseClick);
			// 
			// buttonMetaUpdate
			// 
			resources.ApplyResources(this.buttonMetaUpdate, "buttonMetaUpdate");
			this.buttonMetaUpdate.Name = "buttonMetaUpdate";
			this.buttonMetaUpdate.Click += new System.EventHandler(this.buttonMetaUpdate_Click);
			// 
			// TableButton
			// 
			resources.ApplyResources(this.TableButton, "TableButton");
			this.TableButton.Name = "TableButton";
			this.TableButton.Click += new System.EventHandler(this.TableButton_Click);
			// 
			// dateTimePickerHistory
			// 
			resources.ApplyResources(this.dateTimePickerHistory, "dateTimePickerHistory");
			this.dateTimePickerHistory.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerHistory.Name = "dateTimePickerHistory";
			this.dateTimePickerHistory.MouseHover += new System.EventHandler(this.dateTimePickerHistory_MouseHover);
			// 
			// buttonClearHistory
			// 
			resources.ApplyResources(this.buttonClearHistory, "buttonClearHistory");
			this.buttonClearHistory.Name = "buttonClearHistory";
			this.buttonClearHistory.Click += new System.EventHandler(this.buttonClearHistory_Click);
			// 
			// buttonRemoveLastDayEnd
			// 
			resources.ApplyResources(this.buttonRemoveLastDayEnd, "buttonRemoveLastDayEnd");
			this.buttonRemoveLastDayEnd.Name = "buttonRemoveLastDayEnd";
			this.buttonRemoveLastDayEnd.UseVisualStyleBackColor = true;
			this.buttonRemoveLastDayEnd.Click += new System.EventHandler(this.buttonRemoveLastDayEnd_Click);
			// 
			// buttonRemoveLastMonthEnd
			// 
			resources.ApplyResources(this.buttonRemoveLastMonthEnd, "buttonRemoveLastMonthEnd");
			this.buttonRemoveLastMonthEnd.Name = "buttonRemoveLastMonthEnd";
			this.buttonRemoveLastMonthEnd.UseVisualStyleBackColor = true;
			this.buttonRemoveLastMonthEnd.Click += new System.EventHandler(this.buttonRemoveLastMonthEnd_Click);
			// 
			// TransButton
			// 
			resources.ApplyResources(this.TransButton, "TransButton");
			this.TransButton.Name = "TransButton";
			this.TransButton.Click += new System.EventHandler(this.TransButton_Click);
			// 
			// ClearStockButton
			// 
			resources.ApplyResources(this.ClearStockButton, "ClearStockButton");
			this.ClearStockButton.Name = "ClearStockButton";
			this.ClearStockButton.Click += new System.EventHandler(this.ClearStockButton_Click);
			// 
			// InvAllHistoryTransButton
			// 
			resources.ApplyResources(this.InvAllHistoryTransButton, "InvAllHistoryTransButton");
			this.InvAllHistoryTransButton.Cursor = System.Windows.Forms.Cursors.Default;
			this.InvAllHistoryTransButton.Name = "InvAllHistoryTransButton";
			this.InvAllHistoryTransButton.Click += new System.EventHandler(this.InvAllHistoryTransButton_Click);
			// 
			// MBOResetButton
			// 
			resources.ApplyResources(this.MBOResetButton, "MBOResetButton");
			this.MBOResetButton.Name = "MBOResetButton";
			this.MBOResetButton.UseVisualStyleBackColor = true;
			this.MBOResetButton.Click += new System.EventHandler(this.MBOResetButton_Click);
			// 
			// DeleteLastCloseButton
			// 
			resources.ApplyResources(this.DeleteLastCloseButton, "DeleteLastCloseButton");
			this.DeleteLastCloseButton.Name = "DeleteLastCloseButton";
			this.DeleteLastCloseButton.UseVisualStyleBackColor = true;
			this.DeleteLastCloseButton.Click += new System.EventHandler(this.DeleteLastCloseButton_Click);
			// 
			// buttonCheckComms
			// 
			resources.ApplyResources(this.buttonCheckComms, "buttonCheckComms");
			this.buttonCheckComms.Name = "buttonCheckComms";
			this.buttonCheckComms.Click += new System.EventHandler(this.buttonCheckComms_Click);
			// 
			// devicesBtn
			// 
			resources.ApplyResources(this.devicesBtn, "devicesBtn");
			this.devicesBtn.Name = "devicesBtn";
			this.devicesBtn.Click += new System.EventHandler(this.devicesBtn_Click);
			// 
			// buttonClearProducts
			// 
			resources.ApplyResources(this.buttonClearProducts, "buttonClearProducts");
			this.buttonClearProducts.Name = "buttonClearProducts";
			this.buttonClearProducts.UseVisualStyleBackColor = true;
			this.buttonClearProducts.Click += new System.EventHandler(this.buttonClearProducts_Click);
			// 
			// buttonCheckRates
			// 
			resources.ApplyResources(this.buttonCheckRates, "buttonCheckRates");
			this.buttonCheckRates.Name = "buttonCheckRates";
			this.buttonCheckRates.UseVisualStyleBackColor = true;
			this.buttonCheckRates.Click += new System.EventHandler(this.buttonCheckRates_Click);
			// 
			// buttonRecalcCloses
			// 
			resources.ApplyResources(this.buttonRecalcCloses, "buttonRecalcCloses");
			this.buttonRecalcCloses.Name = "buttonRecalcCloses";
			this.buttonRecalcCloses.UseVisualStyleBackColor = true;
			this.buttonRecalcCloses.Click += new System.EventHandler(this.buttonRecalcCloses_Click);
			// 
			// buttonReverseLastStockClose
			// 
			resources.ApplyResources(this.buttonReverseLastStockClose, "buttonReverseLastStockClose");
			this.buttonReverseLastStockClose.Name = "buttonReverseLastStockClose";
			this.buttonReverseLastStockClose.UseVisualStyleBackColor = true;
			this.buttonReverseLastStockClose.Click += new System.EventHandler(this.buttonReverseLastStockClose_Click);
			// 
			// buttonClearStock
			// 
			resources.ApplyResources(this.buttonClearStock, "buttonClearStock");
			this.buttonClearStock.Name = "buttonClearStock";
			this.buttonClearStock.Click += new System.EventHandler(this.buttonClearStock_Click);
			// 
			// FennolioSemperSupport
			// 
			this.CancelButton = this.CloseButton;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonClearStock);
			this.Controls.Add(this.buttonReverseLastStockClose);
			this.Controls.Add(this.buttonRecalcCloses);
			this.Controls.Add(this.buttonCheckRates);
			this.Controls.Add(this.buttonClearProducts);
			this.Controls.Add(this.devicesBtn);
			this.Controls.Add(this.buttonCheckComms);
			this.Controls.Add(this.DeleteLastCloseButton);
			this.Controls.Add(this.MBOResetButton);
			this.Controls.Add(this.InvAllHistoryTransButton);
			this.Controls.Add(this.ClearStockButton);
			this.Controls.Add(this.PCNameTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonRemoveLastDayEnd);
			this.Controls.Add(this.buttonRemoveLastMonthEnd);
			this.Controls.Add(this.ConfigButton);
			this.Controls.Add(this.TransButton);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.buttonClearHistory);
			this.Controls.Add(this.TableButton);
			this.Controls.Add(this.buttonMetaUpdate);
			this.Controls.Add(this.SQLButton);
			this.Controls.Add(this.dateTimePickerHistory);
			this.Controls.Add(this.SQLRichTextBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FennolioSemperSupport";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		#region Designer variables and methods.
		
		/// <summary>
		/// The designer sets this button's DialogResult to Cancel and makes it the form's
		/// CancelButton, so pressing Esc runs the same close.
		/// </summary>
		private void CloseButton_Click(object sender, EventArgs e) {
			this.Close();
		}
		
		/// <summary>
		/// Keeps the SQL and Table buttons enabled only while the box holds something other than
		/// whitespace. For example, typing three spaces leaves both buttons disabled.
		/// </summary>
		private void SQLRichTextBox_TextChanged(object sender, EventArgs e) {
			this.SQLButton.Enabled=this.TableButton.Enabled=this.SQLRichTextBox.Text.Trim().Length>0;
		}
		
		private void ConfigButton_Click(object sender, EventArgs e) {
			// Opens semper.config from the application's startup folder in Notepad. The file is
			// edited outside this form, and nothing here reloads it.
			System.Diagnostics.Process.Start("notepad.exe",Application.StartupPath+@"\semper.config");
		}
		
		/// <summary>
		/// Runs the box's text as a non-query command after the support-execute password check. Any
		/// SQL is sent as typed, including updates and deletes.
		/// </summary>
		private void SQLButton_Click(object sender, EventArgs e) {
			SupportExecutePassword sp=new SupportExecutePassword();
			// Creating SupportExecutePassword is all that happens before Accepted is read; the
			// handler stops when it is false.
			if(!sp.Accepted) return;
			string lSQL;
			// The text is trimmed and read again here, so whitespace-only input stops the handler
			// even if the button was enabled.
			if((lSQL=this.SQLRichTextBox.Text.Trim()).Length<=0) return;
			try{
				this.setFormBusy(true);
				SdlDB.DBServer.SetDataSet1(lSQL);
				// An activity entry is written only after SetDataSet1 returns without throwing. A
				// failed command reaches the catch block and is not logged.
				SdlDB.DBServer.AddActivity("SQL Command executed from Semper Support",ActivityCategory.Report,-1,SdlCache.ActiveUserID);
				this.setFormBusy(false);
				MessageBox.Show(this, SdlResources.getValue("strStateExeSucc"), SdlResources.getValue("strSQLCom"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}catch(Exception ex) {
				this.setFormBusy(false);
				// The exception message is shown with the same caption and icon as the success
				// message; only the text tells the two apart.
				MessageBox.Show(this, ex.Message, SdlResources.getValue("strSQLCom"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		/// <summary>
		/// Loads the database scripts and applies them through DoMetaUpdate. There is no Yes/No
		/// confirmation, only the super-password check.
		/// </summary>
		private void buttonMetaUpdate_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) return;
			
			SdlDBScripts lDBScripts=SdlDB.DBServer.LoadDBScripts();
			// Disables the form as a whole rather than using setFormBusy, so individual control
			// states are not changed.
			this.Enabled=false;
			this.Cursor=Cursors.WaitCursor;
			// Runs synchronously on the UI thread, so the window stays unresponsive until
			// DoMetaUpdate returns.
			SdlDB.DBServer.DoMetaUpdate(ref lDBScripts);
			this.Enabled=true;
			this.Cursor=Cursors.Default;
			MessageBox.Show(this, SdlResources.getValue("strMetaUpdate")+"\n\n"+SdlResources.getValue("strRestartSem"), "Semper");
			// The application is closed right after the message, so the user must start it again
			// before working on the updated database.
			Application.Exit();
		}
		
		/// <summary>
		/// Shows the result of the typed query in SuhTableForm, after a keyword screen and the
		/// support-execute password check.
		/// </summary>
		private void TableButton_Click(object sender, EventArgs e) {
			// Splits the trimmed text on single spaces only. Words joined by tabs, newlines or
			// punctuation stay in one piece.
			var words = SQLRichTextBox.Text.Trim().Split(' ').ToList();
			// Rejects the query if any piece equals DELETE, UPDATE or INSERT, ignoring case. For
			// example, "select * from x" passes, while "Delete from x" is refused before any
			// password is asked.
			if(words.Any(W=>string.Compare(W,"DELETE",StringComparison.CurrentCultureIgnoreCase)==0||string.Compare(W,"UPDATE",StringComparison.CurrentCultureIgnoreCase)==0||string.Compare(W,"INSERT",StringComparison.CurrentCultureIgnoreCase)==0)) {
				MessageBox.Show(this,"Only Select Statements are Allowed !!","Semper",MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			SupportExecutePassword sp=new SupportExecutePassword();
			if(!sp.Accepted) return;
			// Passes the untrimmed box text to the table form.
			SuhTableForm tf=new SuhTableForm(SQLRichTextBox.Text);
			tf.ShowDialog(this);
		}

		/// <summary>
		/// Undoes the newest day end: unlinks its transactions, deletes its records and rewinds its
		/// sequence so the same number is issued again.
		/// </summary>
		private void buttonRemoveLastDayEnd_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			if(MessageBox.Show(this,"Are you sure you want to permanently reverse the last day end ?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) {
				return;
			}
			this.setFormBusy(true);
			int lLastDayEndID=-1;
			string strSQL="";
			try{
				// The highest SalesReconID counts as the last day end.
				strSQL="SELECT TOP 1 SalesReconID FROM SdSalesRecon ORDER BY SalesReconID DESC";
				DataTable dtblLastSdSalesReconID = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));
				if(dtblLastSdSalesReconID.Rows.Count>0) {
					// If the table has no rows, the ID stays -1, which leads to the "No day ends
					// were found" branch.
					lLastDayEndID = (int)SdlDB.SQLGetId(dtblLastSdSalesReconID.Rows[0].ItemArray[0]);
				}
				if(lLastDayEndID>0){

					// The lookup is by primary key, so at most one row comes back. A non-null
					// DateExported on that row blocks the reversal.
					var dayEndExported = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT DateExported FROM SdSalesRecon WHERE SalesReconID="+lLastDayEndID)).Rows.Cast<DataRow>();
					if(dayEndExported.Any(D=>D.ItemArray[0]!=DBNull.Value)) {
						MessageBox.Show(this,"The last Day End can't be reversed because it has already been exported!","Semper",MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.setFormBusy(false);
						return;
					}
					
					// One parameter list carries the ID to each statement that follows.
					List<DBParam> lParams=new List<DBParam>();
					DBParam lparam=new DBParam();
					lparam.Name="@SalesReconID";
					lparam.DBType=DbType.Int32;
					lparam.Value=lLastDayEndID;
					lParams.Add(lparam);
					
					// Clears the day-end link from every transaction that carries it. The four
					// link columns are reset to different values: the two ID columns to NULL, the
					// two DayEnd columns to 0.
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET SalesReconID = NULL WHERE SalesReconID = @SalesReconID",lParams);
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Debtors_DayEnd = 0 WHERE Debtors_DayEnd = @SalesReconID",lParams);
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET InHouse_DayEnd = 0 WHERE InHouse_DayEnd = @SalesReconID",lParams);
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Reversed_SalesReconID = NULL WHERE Reversed_SalesReconID = @SalesReconID",lParams);
					// The recon row is deleted only after transactions stop referring to it.
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdSalesRecon WHERE SalesReconID = @SalesReconID", lParams);
					// Sets the next sequence value to the removed ID. For example, reversing day
					// end 17 makes the next day end number 17 again.
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = @SalesReconID WHERE TableName = 'SdSalesRecon'", lParams);
					// Closing stock rows linked to the reversed day end are removed as well.
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStock WHERE DayEndID = @SalesReconID",lParams);
					// When the very first day end is reversed, the same clean-up is repeated for
					// rows tagged with -2.
					if(lLastDayEndID==1){
						lParams = new List<DBParam>();
						lparam = new DBParam();
						lparam.Name = "@SalesReconID";
						lparam.DBType = DbType.Int32;
						lparam.Value = -2;
						lParams.Add(lparam);
						
						SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET SalesReconID = NULL WHERE SalesReconID = @SalesReconID", lParams);
						SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Debtors_DayEnd = 0 WHERE Debtors_DayEnd = @SalesReconID",lParams);
						SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET InHouse_DayEnd = 0 WHERE InHouse_DayEnd = @SalesReconID",lParams);
						SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Reversed_SalesReconID = NULL WHERE Reversed_SalesReconID = @SalesReconID", lParams);
						SdlDB.DBServer.SetDataSet2("DELETE FROM SdSalesRecon WHERE SalesReconID = @SalesReconID", lParams);
						SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStock WHERE DayEndID = @SalesReconID", lParams);
					}
					// The activity text records which day end number was reversed.
					SdlDB.DBServer.AddActivity("Day end #"+lLastDayEndID+" was reversed",ActivityCategory.Report,-1,SdlCache.ActiveUserID);
					this.setFormBusy(false);
					MessageBox.Show(this, "Last Day End successfully reversed ! ", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else {
					this.setFormBusy(false);
					MessageBox.Show(this, "No day ends were found", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}catch(Exception ex) {
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		/// <summary>
		/// Undoes the newest month end: unlinks transactions, deletes the month-end and suspense
		/// rows, and rewinds the sequence.
		/// </summary>
		private void buttonRemoveLastMonthEnd_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			if(MessageBox.Show(this,"Are you sure you want to permanently reverse the last month end ?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) {
				return;
			}
			this.setFormBusy(true);
			int lLastMonthEndID=-1;
			try{
				// The highest MonthEndID is taken as the last month end. An empty table leaves the
				// ID at -1.
				DataTable dtblLastMonthEndID = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT TOP 1 MonthEndID FROM SdlMonthEnds ORDER BY MonthEndID DESC"));
				if(dtblLastMonthEndID.Rows.Count>0){
					lLastMonthEndID = (int)SdlDB.SQLGetId(dtblLastMonthEndID.Rows[0].ItemArray[0]);
				}
				if(lLastMonthEndID>0){
					// A non-null DateExported on the latest month end stops the handler before any
					// change is made.
					var monthEndExported = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT DateExported FROM SdlMonthEnds WHERE MonthEndID="+lLastMonthEndID)).Rows.Cast<DataRow>();
					if(monthEndExported.Any(D=>D.ItemArray[0]!=DBNull.Value)) {
						MessageBox.Show(this,"The last month End can't be reversed because it has already been exported!","Semper",MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.setFormBusy(false);
						return;
					}
					
					List<DBParam> lParams=new List<DBParam>();
					DBParam lparam=new DBParam();
					lparam.Name="@MonthEndID";
					lparam.DBType=DbType.Int32;
					lparam.Value=lLastMonthEndID;
					lParams.Add(lparam);
					
					// Both the forward and the reversed month-end links on transactions are reset
					// to NULL.
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET MonthEndID = NULL WHERE MonthEndID = @MonthEndID",lParams);
					SdlDB.DBServer.SetDataSet2("UPDATE SdTransactions SET Reversed_MonthEndID = NULL WHERE Reversed_MonthEndID = @MonthEndID",lParams);
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdlMonthEnds WHERE MonthEndID = @MonthEndID",lParams);
					SdlDB.DBServer.SetDataSet2("UPDATE SdlMonthEnds SET GLOpenBalance = 0, GLCloseBalance = 0, GLDateCreated = NULL WHERE MonthEndID = @MonthEndID",lParams);
					// Suspense rows for the month are removed after the month-end row is deleted.
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdlMonthlySuspense WHERE MonthEndID = @MonthEndID",lParams);
					// Sets the next value to the removed ID. For example, reversing month end 5
					// makes the next month end number 5 again.
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = @MonthEndID WHERE TableName = 'SdlMonthEnds'",lParams);
					SdlDB.DBServer.AddActivity("Month end #"+lLastMonthEndID+" was reversed",ActivityCategory.Report,-1,SdlCache.ActiveUserID);
					this.setFormBusy(false);
					MessageBox.Show(this, "Last Month End successfully reversed ! ", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else {
					this.setFormBusy(false);
					MessageBox.Show(this, "No month ends were found", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}catch(Exception ex){
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		
		/// <summary>
		/// Shows the wait cursor and disables every top-level control, or enables all of them
		/// again. Re-enabling sets each control to Enabled regardless of how it was before.
		/// </summary>
		private void setFormBusy(bool pIsBusy) {
			if(pIsBusy) {
				this.Cursor=Cursors.WaitCursor;
				// Only direct children of the form are touched, which is every control this form
				// adds.
				foreach(Control c in this.Controls) c.Enabled=false;
			}else{
				foreach(Control c in this.Controls) c.Enabled=true;
				this.Cursor=Cursors.Default;
			}
		}

		/// <summary>
		/// Opens the active-transactions window modally over this form.
		/// </summary>
		private void TransButton_Click(object sender, EventArgs e) {
			SuhActiveTransInactiveRes frmActiveTrans = new SuhActiveTransInactiveRes();
			frmActiveTrans.ShowDialog(this);
		}

		/// <summary>
		/// Reverses the newest GL reconciliation, meaning the latest month end with a
		/// GLDateCreated. The month end itself is kept.
		/// </summary>
		private void buttonReverseLastGLRecon_Click(object sender, EventArgs e)	{
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			if(MessageBox.Show(this,"Are you sure you want to permanently reverse the last GL Reconciliation ?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) {
				return;
			}

			this.setFormBusy(true);
			int lLastMonthEndID = -1;
			try{
				// Month ends without a GL date are skipped, so this can pick an earlier month than
				// the last one.
				DataTable dtblLastMonthEndID = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT TOP 1 MonthEndID FROM SdlMonthEnds WHERE GLDateCreated IS NOT NULL ORDER BY MonthEndID DESC"));
				if(dtblLastMonthEndID.Rows.Count > 0) {
					lLastMonthEndID = (int)SdlDB.SQLGetId(dtblLastMonthEndID.Rows[0].ItemArray[0]);
				}
				if(lLastMonthEndID>0) {
					List<DBParam> lParams = new List<DBParam>();
					DBParam lparam = new DBParam();
					lparam.Name = "@MonthEndID";
					lparam.DBType = DbType.Int32;
					lparam.Value = lLastMonthEndID;
					lParams.Add(lparam);
					
					// Clears the GL balances and creation date on that month end, then deletes its
					// suspense rows.
					SdlDB.DBServer.SetDataSet2("UPDATE SdlMonthEnds SET GLOpenBalance = 0, GLCloseBalance = 0, GLDateCreated = NULL WHERE MonthEndID = @MonthEndID", lParams);
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdlMonthlySuspense WHERE MonthEndID = @MonthEndID", lParams);
				}
				else{
					// Nothing to reverse: the form is restored and the method returns before any
					// activity is logged.
					this.setFormBusy(false);
					MessageBox.Show(this, "No GL Reconciliation was found", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				SdlDB.DBServer.AddActivity("Last GL Reconciliation was reversed", ActivityCategory.Report, -1, SdlCache.ActiveUserID);
				this.setFormBusy(false);
				MessageBox.Show(this, SdlResources.getValue("strStateExeSucc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}catch(Exception ex){
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Clears all stock history, purchase orders and cost and sale prices, resets the
		/// closing-stock sequences to 1, logs the action and exits the application.
		/// </summary>
		private void ClearStockButton_Click(object sender, EventArgs e) {
			FennolioSuperPassword su = new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			if(MessageBox.Show(this, "Are you sure you want to clear all stock history ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
				return;
			}
			// All statements go in one SetDataSet1 call. Some are separated only by spaces and
			// others by semicolons. The four SsSequences updates restart numbering at 1 for the
			// emptied closing-stock tables.
			SdlDB.DBServer.SetDataSet1("DELETE FROM SdlGoodsReceivedheader DELETE FROM SdlGoodsReceivedDetail DELETE FROM SdlGoodsReturnedDetail DELETE FROM SdlGoodsOnHand DELETE FROM SdlIssuedStock DELETE FROM SdlStockSchedule DELETE FROM SdlStockTake DELETE FROM SdlStockTransfer DELETE FROM SdlPurchaseOrderDetail DELETE FROM SdlPurchaseOrderHeader UPDATE SdlProducts SET CostPrice = NULL UPDATE SdlProducts SET Price = NULL UPDATE SdlRecipeProductsQty SET CostPrice = NULL DELETE FROM SdlStockLoss DELETE FROM SdClosingStockList; UPDATE SsSequences SET NextValue = 1 WHERE TableName = 'SdClosingStockList'; DELETE FROM SdClosingStock; UPDATE SsSequences SET NextValue = 1 WHERE TableName = 'SdClosingStock'; DELETE FROM SdClosingStockData; UPDATE SsSequences SET NextValue = 1 WHERE TableName = 'SdClosingStockData'; DELETE FROM SdClosingStockOnHandData; UPDATE SsSequences SET NextValue = 1 WHERE TableName = 'SdClosingStockOnHandData'; ");
			SdlDB.DBServer.AddActivity("Stock history has been cleared", ActivityCategory.System, -1, SdlCache.ActiveUserID);
			MessageBox.Show(this, "All stock has been cleared successfully !\n\n"+SdlResources.getValue("strRestartSem"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			// The application exits after the confirmation message, so cached data from before the
			// clear is not used.
			Application.Exit();
		}

		/// <summary>
		/// Invoices every reservation older than the date chosen in the picker, using
		/// InvoiceAllHistoryTransactions.
		/// </summary>
		private void InvAllHistoryTransButton_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) return;
			// Drops the time part of the picker value. For example, a value at 14:30 becomes the
			// same day at 00:00.
			DateTime reservationDate=(new DateTime(dateTimePickerHistory.Value.Year,dateTimePickerHistory.Value.Month,dateTimePickerHistory.Value.Day)).Date;
			if(MessageBox.Show(this,"All reservations older than "+reservationDate.ToShortDateString()+" will be invoiced.\n\nContinue?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) return;

			// The wait dialog is closed on both the success and the failure result below.
			FennolioWaitDiag lDiag = new FennolioWaitDiag("Invoicing Transactions...", "");
			// The outcome comes from the boolean return value. No activity entry is written here.
			if(SdlDB.DBServer.InvoiceAllHistoryTransactions(reservationDate, SdlCache.ActiveUserID)){
				lDiag.kill();
				MessageBox.Show(this, "All transactions were succesfully invoiced!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else {
				lDiag.kill();
				MessageBox.Show(this, "There was an error invoicing all transactions!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		/// <summary>
		/// Clears all accounting data with ClearMBO, after a warning that the linked company on the
		/// external accounting service must be rebuilt by hand.
		/// </summary>
		private void MBOResetButton_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) return;
			if(MessageBox.Show(this, "This will clear ALL Accounting data.\n\nWARNING : Clearing all Accounting data will require you to manually clear your company on Sage One, create a new company and re-upload your GL Codes before being able to do a new create. \n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
				return;
			}

			FennolioWaitDiag lDiag = new FennolioWaitDiag("Clearing Accounting Data...", "");
			SdlDB.DBServer.ClearMBO();
			lDiag.kill();
			// The application exits after the message, so the user must restart it.
			MessageBox.Show(this, "Accounting cleared successfully !\n\n"+SdlResources.getValue("strRestartSem"), "Semper");
			Application.Exit();
		}

		/// <summary>
		/// Records an Alt-click only until it first succeeds. After that the early return keeps the
		/// flag true.
		/// </summary>
		private void PCNameTextBox_MouseClick(object sender, MouseEventArgs e) {
			if(this.mSkipExPwrd1) return;
			// Requires exactly Alt. For example, Ctrl+Alt held during the click leaves the flag
			// false.
			this.mSkipExPwrd1=Control.ModifierKeys==Keys.Alt;
			if(this.mSkipExPwrd1&&this.mSkipExPwrd2) MessageBox.Show("Easter Egg Accepted ! ｡◕‿◕｡","Success (•̀ᴗ•́)و",MessageBoxButtons.OK,MessageBoxIcon.None);
		}
		
		/// <summary>
		/// Records a hover with exactly Ctrl+Alt held, and keeps the flag once it is set.
		/// </summary>
		private void dateTimePickerHistory_MouseHover(object sender, EventArgs e) {
			if(this.mSkipExPwrd2) return;
			this.mSkipExPwrd2=Control.ModifierKeys==(Keys.Control|Keys.Alt);
			if(this.mSkipExPwrd1&&this.mSkipExPwrd2) MessageBox.Show("Easter Egg Accepted ! ｡◕‿◕｡","Success (•̀ᴗ•́)و",MessageBoxButtons.OK,MessageBoxIcon.None);
		}

		/// <summary>
		/// Deletes the latest accounting close, meaning the row with the highest
		/// AccountingExportID, but only when that row has no export date.
		/// </summary>
		private void DeleteLastCloseButton_Click(object sender, EventArgs e) {
			FennolioSuperPassword su = new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			// The subquery returns the maximum ID. An empty table gives no rows, which the next
			// check reports.
			DataTable dtblLastExportDate = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT DateExported FROM SdlAccountingExports WHERE AccountingExportID=(SELECT MAX(AccountingExportID) FROM SdlAccountingExports)"));
			if(dtblLastExportDate.Rows.Count<1) {
				MessageBox.Show(this, "No previous closes exist. Delete was unsuccessful!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			var dataDayEndExported = dtblLastExportDate.Rows.Cast<DataRow>();
			// A non-null DateExported means the close was already exported, and the handler stops
			// without asking for confirmation.
			if(dataDayEndExported.Any(D=>D.ItemArray[0]!=DBNull.Value)) {
				MessageBox.Show(this, "The last close can't be deleted because it has already been exported!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(MessageBox.Show(this, "This will delete the last accounting close.\n\nContinue ?", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
				return;
			}
			// ClearLastAccountingExport does the deletion. Its result is not checked, and the
			// success message follows whenever no exception is thrown.
			SdlDB.DBServer.ClearLastAccountingExport();
			MessageBox.Show(this, "The last accounting close was deleted !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Opens the communications check window modally over this form.
		/// </summary>
		private void buttonCheckComms_Click(object sender, EventArgs e) {
			SuhVerifyComms frmVerify = new SuhVerifyComms();
			frmVerify.ShowDialog(this);
		}

		/// <summary>
		/// Same flow as InvAllHistoryTransButton_Click, but it invoices cancellation fees through
		/// InvoiceAllHistoryCancellationFees. The messages still say "transactions".
		/// </summary>
		private void InvAllCancellationFeesButton_Click(object sender, EventArgs e) {
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) return;
			// Truncates the picker value to midnight of the chosen day, as the reservation
			// invoicing does.
			DateTime reservationDate=(new DateTime(dateTimePickerHistory.Value.Year,dateTimePickerHistory.Value.Month,dateTimePickerHistory.Value.Day)).Date;
			if(MessageBox.Show(this,"All cancellation fees older than "+reservationDate.ToShortDateString()+" will be invoiced.\n\nContinue?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) return;

			FennolioWaitDiag lDiag = new FennolioWaitDiag("Invoicing Cancellation Fees...", "");
			if(SdlDB.DBServer.InvoiceAllHistoryCancellationFees(reservationDate, SdlCache.ActiveUserID)){
				lDiag.kill();
				MessageBox.Show(this, "All transactions were succesfully invoiced!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			else {
				lDiag.kill();
				MessageBox.Show(this, "There was an error invoicing all transactions!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

		}

		/// <summary>
		/// Opens the devices window with no owner form, unlike the other dialogs here.
		/// </summary>
		private void devicesBtn_Click(object sender, EventArgs e)
		{
			FennolioDevices frmDevices = new FennolioDevices();
			frmDevices.ShowDialog();
		}

		/// <summary>
		/// Runs the DeleteProducts stored procedure to remove non-accommodation products with no
		/// transaction links. The prompt asks the user to clear stock first.
		/// </summary>
		private void buttonClearProducts_Click(object sender, EventArgs e)
		{
			FennolioSuperPassword su = new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) return;
			if(MessageBox.Show(this, "Are you sure you want to clear all your non-accommodation products not linked to any transactions ?\n\nPlease clear your stock before continuing.", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
				return;
			}
			try{
				this.setFormBusy(true);
				SdlDB.DBServer.SetDataSetStoredProcedure1("DeleteProducts");
				this.setFormBusy(false);
				// The restart message is shown before the activity entry is written, and the
				// application exits right after.
				MessageBox.Show(this, SdlResources.getValue("strStateExeSucc")+"\n\n"+SdlResources.getValue("strRestartSem"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				SdlDB.DBServer.AddActivity("User deleted all products not linked to transactions", ActivityCategory.System, -1, SdlCache.ActiveUserID);
				Application.Exit();
			}catch(Exception ex) {
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Runs the FixRates stored procedure with no password check or confirmation, unlike most
		/// handlers here.
		/// </summary>
		private void buttonCheckRates_Click(object sender, EventArgs e){
			try{
				this.setFormBusy(true);
				SdlDB.DBServer.SetDataSetStoredProcedure1("FixRates");
				this.setFormBusy(false);
				MessageBox.Show(this, SdlResources.getValue("strStateExeSucc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}catch(Exception ex){
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Recalculates accounting balances through RecalcAccountingBalances. Its boolean result
		/// picks between the logged success and the error message.
		/// </summary>
		private void buttonRecalcCloses_Click(object sender, EventArgs e){
			FennolioSuperPassword su = new FennolioSuperPassword();
			su.ShowDialog(this);
			if (!su.passwordAccepted) return;
			if(MessageBox.Show(this,"Are you sure you want to recalculate the accounting balances ?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) return;
			try {
				this.setFormBusy(true);
				if(SdlDB.DBServer.RecalcAccountingBalances()) {
					SdlDB.DBServer.AddActivity("Accounting balances recalculated",ActivityCategory.Report,-1,SdlCache.ActiveUserID);
					this.setFormBusy(false);
					MessageBox.Show(this, "Accounting balances recalculated successfully ! ", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else {
					this.setFormBusy(false);
					MessageBox.Show(this, "Could not recalculate accounting balances, check the logs for more info !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			} catch(Exception ex) {
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Undoes the newest stock close: deletes its rows from the four closing-stock tables and
		/// rewinds each table's sequence.
		/// </summary>
		private void buttonReverseLastStockClose_Click(object sender, EventArgs e){
			FennolioSuperPassword su=new FennolioSuperPassword();
			su.ShowDialog(this);
			if(!su.passwordAccepted) {
				return;
			}
			if(MessageBox.Show(this,"Are you sure you want to permanently reverse the last stock close ?","Semper",MessageBoxButtons.YesNo, MessageBoxIcon.Question)!=DialogResult.Yes) {
				return;
			}
			this.setFormBusy(true);
			int lLastclosingStockListID=-1;
			string strSQL="";
			try{
				// The highest ClosingStockListID is taken as the last stock close. An empty table
				// leaves the ID at -1.
				strSQL="SELECT TOP 1 ClosingStockListID FROM SdClosingStockList ORDER BY ClosingStockListID DESC";
				DataTable dtblLastSdClosingStockListID = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSQL));
				if(dtblLastSdClosingStockListID.Rows.Count>0) {
					lLastclosingStockListID = (int)SdlDB.SQLGetId(dtblLastSdClosingStockListID.Rows[0].ItemArray[0]);
				}
				if(lLastclosingStockListID>0){
					List<DBParam> lParams=new List<DBParam>();
					DBParam lparam=new DBParam();
					lparam.Name="@ClosingStockListID";
					lparam.DBType=DbType.Int32;
					lparam.Value=lLastclosingStockListID;
					lParams.Add(lparam);
					
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStockList WHERE ClosingStockListID = @ClosingStockListID", lParams);												
					// The list sequence is set back to the removed ID. For example, removing stock
					// close 9 makes the next one 9 again.
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = @ClosingStockListID WHERE TableName = 'SdClosingStockList'", lParams);
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStock WHERE ClosingStockListID = @ClosingStockListID", lParams);												
					// The detail sequences are rebuilt from the rows that remain: the highest
					// remaining ID plus one, or 1 if the table is now empty. For example, a
					// remaining maximum of 240 gives 241.
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = ISNULL((SELECT TOP 1 (ClosingStockID + 1) FROM SdClosingStock ORDER BY ClosingStockID DESC),1) WHERE TableName = 'SdClosingStock'", lParams);
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStockData WHERE ClosingStockListID = @ClosingStockListID", lParams);												
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = ISNULL((SELECT TOP 1 (ClosingStockDataID + 1) FROM SdClosingStockData ORDER BY ClosingStockDataID DESC),1) WHERE TableName = 'SdClosingStockData'", lParams);
					SdlDB.DBServer.SetDataSet2("DELETE FROM SdClosingStockOnHandData WHERE ClosingStockListID = @ClosingStockListID", lParams);												
					SdlDB.DBServer.SetDataSet2("UPDATE SsSequences SET NextValue = ISNULL((SELECT TOP 1 (ClosingStockDataID + 1) FROM SdClosingStockOnHandData ORDER BY ClosingStockDataID DESC),1) WHERE TableName = 'SdClosingStockOnHandData'", lParams);
					// Logs which stock close number was reversed once all eight statements have
					// run.
					SdlDB.DBServer.AddActivity("Stock Close #"+lLastclosingStockListID+" was reversed",ActivityCategory.Report,-1,SdlCache.ActiveUserID);
					this.setFormBusy(false);
					MessageBox.Show(this, "Last Stock Close successfully reversed ! ", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else {
					this.setFormBusy(false);
					MessageBox.Show(this, "No Stock Closes were found", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}catch(Exception ex){
				this.setFormBusy(false);
				MessageBox.Show(this, ex.Message, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}
		#endregion
		
		/// <summary>
		/// Only shows a message asking the user to contact support; no data is changed.
		/// </summary>
		private void buttonClearStock_Click(object sender, EventArgs e) {
			MessageBox.Show(this, "Please contact Semper support", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Only shows a message asking the user to contact support; the date picker value is not
		/// used here.
		/// </summary>
		private void buttonClearHistory_Click(object sender, EventArgs e) {
			MessageBox.Show(this, "Please contact Semper support", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
		
	}
}
