/*
 * Shows a dialog that moves one telephone or point-of-sale charge, identified by the ID given to
 * the constructor, onto either a guest reservation or a debtor account. The constructor looks up
 * the charge and fills two list views: reservations present around its effective date, and active
 * debtor accounts. A radio button switches which list is visible. Double-clicking a row re-reads
 * the charge and saves a new income transaction against the chosen reservation or account. It then
 * marks the source row as posted and linked to that target, and closes the form.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms;
using JalvaVel;
using Enums = BelraBex.Enums;
using Structs = BelraBex.Structs;
using SharedUtils;

namespace ObvoTec
{
	/// <summary>
	/// Selects a Debtor or Guest to transfer to
	/// </summary>
	public class SuhPostForm : JalvaVel.FormTemplate 
	{
		/// <summary>
		/// Reused income transaction, re-initialised by each double-click handler before it is
		/// filled and saved.
		/// </summary>
		private BelraBex.SdhTransaction mTran=null;
		/// <summary>
		/// Reservation used to pick up the agent and the conference reservation of the chosen
		/// guest; reassigned on each guest double-click.
		/// </summary>
		private BelraBex.SdhReservation mRes=null;
		/// <summary>
		/// Selects the source table in every query: SdTelTransactions when true, SdPosTransactions
		/// when false.
		/// </summary>
		private bool mIsTelephone=true;
		/// <summary>
		/// Row ID of the charge in whichever table mIsTelephone selects; -1 until the constructor
		/// sets it.
		/// </summary>
		private int mPosTelID=-1;
		// controls
		private System.Windows.Forms.ListView ReserListView;
		private System.Windows.Forms.ColumnHeader FolioHeader;
		private System.Windows.Forms.ColumnHeader FirstHeader;
		private System.Windows.Forms.ColumnHeader LastHeader;
		private System.Windows.Forms.ColumnHeader RoomHeader;
		private System.Windows.Forms.ColumnHeader ArriveHeader;
		private System.Windows.Forms.ColumnHeader DepartHeader;
        private System.Windows.Forms.ListView PosDebListView;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.GroupBox PostToGroupBox;
        private System.Windows.Forms.RadioButton GuestRadioButton;
        private System.Windows.Forms.RadioButton AccountRadioButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SuhPostForm(bool isTelephone,int pTranID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// check db
			if(!SdlDB.Active)
				return;
			// values
			mIsTelephone=isTelephone;
			mPosTelID=pTranID;

			// These sizes and positions replace the resource layout; both lists get the same
			// bounds, so they overlap and only the visibility toggle decides which one is seen.
			this.Size=new System.Drawing.Size(560,305);
			ReserListView.Size=new System.Drawing.Size(535,220);
            PosDebListView.Size = new System.Drawing.Size(535, 220);
            PostToGroupBox.Size=new System.Drawing.Size(170,40);
			ReserListView.Location=new System.Drawing.Point(10,50);
            PosDebListView.Location = new System.Drawing.Point(10,50);
            PostToGroupBox.Location = new System.Drawing.Point(192,5);
			// create
			mTran=SdlDB.DBServer.LoadTransaction(Enums.TransactionTypes.Income);
			mRes=SdlDB.DBServer.LoadReservation();

			// setup
			loadReservations();
            loadAccounts();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhPostForm));
            this.ReserListView = new System.Windows.Forms.ListView();
            this.FolioHeader = new System.Windows.Forms.ColumnHeader();
            this.FirstHeader = new System.Windows.Forms.ColumnHeader();
            this.LastHeader = new System.Windows.Forms.ColumnHeader();
            this.RoomHeader = new System.Windows.Forms.ColumnHeader();
            this.ArriveHeader = new System.Windows.Forms.ColumnHeader();
            this.DepartHeader = new System.Windows.Forms.ColumnHeader();
            this.PosDebListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.PostToGroupBox = new System.Windows.Forms.GroupBox();
            this.AccountRadioButton = new System.Windows.Forms.RadioButton();
            this.GuestRadioButton = new System.Windows.Forms.RadioButton();
            this.PostToGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReserListView
            // 
            this.ReserListView.AllowColumnReorder = true;
            resources.ApplyResources(this.ReserListView, "ReserListView");
            this.ReserListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.FolioHeader,
            this.FirstHeader,
            this.LastHeader,
            this.RoomHeader,
            this.ArriveHeader,
            this.DepartHeader});
            this.ReserListView.FullRowSelect = true;
            this.ReserListView.GridLines = true;
            this.ReserListView.HideSelection = false;
            this.ReserListView.MultiSelect = false;
            this.ReserListView.Name = "ReserListView";
            this.ReserListView.UseCompatibleStateImageBehavior = false;
            this.ReserListView.View = System.Windows.Forms.View.Details;
            this.ReserListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.ReserListView_ColumnClick);
            this.ReserListView.DoubleClick += new System.EventHandler(this.ReserListView_DoubleClick);
            // 
            // FolioHeader
            // 
            resources.ApplyResources(this.FolioHeader, "FolioHeader");
            // 
            // FirstHeader
            // 
            resources.ApplyResources(this.FirstHeader, "FirstHeader");
            // 
            // LastHeader
            // 
            resources.ApplyResources(this.LastHeader, "LastHeader");
            // 
            // RoomHeader
            // 
            resources.ApplyResources(this.RoomHeader, "RoomHeader");
            // 
            // ArriveHeader
            // 
            resources.ApplyResources(this.ArriveHeader, "ArriveHeader");
            // 
            // DepartHeader
            // 
            resources.ApplyResources(this.DepartHeader, "DepartHeader");
            // 
            // PosDebListView
            // 
            this.PosDebListView.AllowColumnReorder = true;
            resources.ApplyResources(this.PosDebListView, "PosDebListView");
            this.PosDebListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.PosDebListView.FullRowSelect = true;
            this.PosDebListView.GridLines = true;
            this.PosDebListView.HideSelection = false;
            this.PosDebListView.MultiSelect = false;
            this.PosDebListView.Name = "PosDebListView";
            this.PosDebListView.UseCompatibleStateImageBehavior = false;
            this.PosDebListView.View = System.Windows.Forms.View.Details;
            this.PosDebListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.PosDebListView_ColumnClick);
            this.PosDebListView.DoubleClick += new System.EventHandler(this.PosDebListView_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // PostToGroupBox
            // 
            this.PostToGroupBox.Controls.Add(this.AccountRadioButton);
            this.PostToGroupBox.Controls.Add(this.GuestRadioButton);
            resources.ApplyResources(this.PostToGroupBox, "PostToGroupBox");
            this.PostToGroupBox.Name = "PostToGroupBox";
            this.PostToGroupBox.TabStop = false;
            // 
            // AccountRadioButton
            // 
            resources.ApplyResources(this.AccountRadioButton, "AccountRadioButton");
            this.AccountRadioButton.Name = "AccountRadioButton";
            // 
            // GuestRadioButton
            // 
            this.GuestRadioButton.Checked = true;
            resources.ApplyResources(this.GuestRadioButton, "GuestRadioButton");
            this.GuestRadioButton.Name = "GuestRadioButton";
            this.GuestRadioButton.TabStop = true;
            this.GuestRadioButton.CheckedChanged += new System.EventHandler(this.GuestRadioButton_CheckedChanged);
            // 
            // SuhPostForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.PostToGroupBox);
            this.Controls.Add(this.ReserListView);
            this.Controls.Add(this.PosDebListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhPostForm";
            this.PostToGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Only the guest button has this handler, but selecting the account button in the same
        /// group unchecks it, so this one handler covers both directions.
        /// </summary>
        private void GuestRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (GuestRadioButton.Checked)
            {
                ReserListView.Visible = true;
                PosDebListView.Visible = false;
            }
            else
            {
                PosDebListView.Visible = true;
                ReserListView.Visible = false;
            }
        }
		/// <summary>
		/// Finds the charge's effective date and lists active, non-conference reservations that
		/// overlap a two-week window around it.
		/// </summary>
		private void loadReservations()
		{
			bool found=false;
			// Stays at the current time unless the lookup below finds the row; it is used only
			// when found is true.
			DateTime effDate=DateTime.Now;
		
			// find effective date
			try
			{
				string query;
				if(mIsTelephone)
					query="SELECT EffDate FROM SdTelTransactions WHERE TelTransactionID="+mPosTelID.ToString();
				else
					query="SELECT EffDate FROM SdPosTransactions WHERE PosTransactionID="+mPosTelID.ToString();

				DataTable dt=SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
				if(dt.Rows.Count>0)
				{
					// Only the first row is used.
					effDate=SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[0]);
					found=true;
				}		
			}
			catch(Exception exc)
			{
				throw(new Exception("Could not find transaction",exc));
			}
	
			// A missing charge shows a message instead of throwing, and the list is left as it
			// was.
			if(found)
			{
				try
				{
					// get all present, not including conference rooms
                    string query = "SELECT ReservationID,Firstname,Lastname,Name,DateArrival,DateDepart,GroupName " +
                                            "FROM SdReservations INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " ON SdReservations.ContactID=" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID " +
                                            "FULL OUTER JOIN SdlProducts ON SdlProducts.ProductID=SdReservations.ProductID " +
									        "WHERE DateArrival<=@DateArrival AND DateDepart>@DateDepart AND SdReservations.IsActive="+SdlDB.SQLBoolean(true)+
									        " AND SdReservations.IsConfRoom="+SdlDB.SQLBoolean(false)+" ORDER BY Lastname";
                    List<Structs.DBParam> param = new List<Structs.DBParam>();
                    Structs.DBParam addParam = new Structs.DBParam();
                    addParam.Name = "@DateArrival";
                    addParam.DBType = DbType.DateTime;
                    // Window edges are whole days. For example, an effective date of day 10 at
                    // 15:00 gives @DateArrival = day 17 at 00:00 and @DateDepart = day 3 at 00:00.
                    // A stay is listed when it arrives by day 17 and departs after day 3.
                    addParam.Value = effDate.AddDays(7.0).Date;
                    param.Add(addParam);
                    addParam = new Structs.DBParam();
                    addParam.Name = "@DateDepart";
                    addParam.DBType = DbType.DateTime;
                    addParam.Value = effDate.AddDays(-7.0).Date;
                    param.Add(addParam);
					DataTable dt=SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(query,param));
					
					ReserListView.BeginUpdate();
                    ReserListView.Items.Clear();
					int cnt=0;
					string name="";
					foreach(DataRow dr in dt.Rows)
					{
					    // Column 3 is the product Name from the outer join; when it is empty,
					    // GroupName (column 6) is shown in that column instead.
					    if(SdlDB.SQLGetString(dr[3])=="")
							name=SdlDB.SQLGetString(dr[6]).Trim();
						else
							name=SdlDB.SQLGetString(dr[3]).Trim();

						// The reservation ID is the item text, and ReserListView_DoubleClick reads
						// it back from there; cnt is passed as the item's image index.
						ListViewItem lvItem=new ListViewItem(SdlDB.SQLGetId(dr[0]).ToString(),cnt);
                  		lvItem.SubItems.Add(SdlDB.SQLGetString(dr[1]).Trim());
						lvItem.SubItems.Add(SdlDB.SQLGetString(dr[2]).Trim());
						lvItem.SubItems.Add(name);
						lvItem.SubItems.Add(SdlDB.SQLGetDateTime(dr[4]).ToShortDateString());
						lvItem.SubItems.Add(SdlDB.SQLGetDateTime(dr[5]).ToShortDateString());
						// Tag also holds the reservation ID, but the double-click handler parses
						// Text rather than reading this.
						lvItem.Tag=Convert.ToInt32(dr[0]);
						ReserListView.Items.Add(lvItem);
						cnt=cnt+1;
					}
					ReserListView.EndUpdate();
				}
				catch(Exception exc)
				{
					// could not find any guest reservations?
					throw(new Exception(SdlResources.getValue("strNotFindRes"),exc));
				}
			}
			else
			{
				// tell the user that no transaction was found
				MessageBox.Show(this,SdlResources.getValue("strErrNotFound"),
					"Semper",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
			}

		}
        /// <summary>
        /// Confirms the charge exists, then lists debtor accounts by account number and name. Each
        /// item's Tag holds the account ID that PosDebListView_DoubleClick posts against.
        /// </summary>
        private void loadAccounts()
        {
            bool found = false;

            // find transaction
            try
            {
                string query;
                if (mIsTelephone)
                    query = "SELECT TelTransactionID FROM SdTelTransactions WHERE TelTransactionID=" + mPosTelID.ToString();
                else
                    query = "SELECT PosTransactionID FROM SdPosTransactions WHERE PosTransactionID=" + mPosTelID.ToString();

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
                if (dt.Rows.Count > 0)
                {
                    found = true;
                }
            }
            catch (Exception exc)
            {

                throw (new Exception("Could not find transaction", exc));
            }

            if (found)
            {
                try
                {
                    // get all active debtor accounts not blocked for pos
                    string query = "SELECT AccountNumber,Name,AccountID FROM  "+ SdlCache.GetSharedTableName("SdAccounts") + 
                                    " WHERE BlockPos=" + SdlDB.SQLBoolean(false) + " AND IsDebtor=" + 
                                    SdlDB.SQLBoolean(true) + " AND IsActive=" + SdlDB.SQLBoolean(true) + " ORDER BY Name";

                    DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));

                    PosDebListView.BeginUpdate();
                    PosDebListView.Items.Clear();
                    int cnt = 0;
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListViewItem lvItem = new ListViewItem(SdlDB.SQLGetString(dr[0]).Trim(), cnt);
                        // name
                        lvItem.SubItems.Add(SdlDB.SQLGetString(dr[1]));
                        // tag - account id
                        lvItem.Tag = SdlDB.SQLGetId(dr[2]);
                        PosDebListView.Items.Add(lvItem);
                        cnt = cnt + 1;
                    }
                    PosDebListView.EndUpdate();
                }
                catch (Exception exc)
                {
                    // could not find any debtor accounts?
                    throw (new Exception(SdlResources.getValue("strNotFindAcc"), exc));
                }
            }
            else
            {
                // tell the user that no transaction was found
                MessageBox.Show(this, SdlResources.getValue("strErrNotFound"),
                    "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

        }
		/// <summary>
		/// Posts the charge to the focused reservation in three steps: it re-reads the charge,
		/// saves a new income transaction for that reservation, then updates the source row. It
		/// closes only after both the save and the update succeed.
		/// </summary>
		private void ReserListView_DoubleClick(object sender, System.EventArgs e)
		{
			int resID=-1,debtorAccID=-1,productID=-1;
			decimal amount=0;
			bool saved=false;
            string comment = "";
            string query = "";
			DateTime effDate=DateTime.Now;

			if(!SdlDB.Active)
				return;
            // The first column's text is the reservation ID that loadReservations wrote.
            resID = Convert.ToInt32(ReserListView.Items[ReserListView.FocusedItem.Index].Text);
			// find details of posted item
			try
			{
				if(mIsTelephone)
					query="SELECT TelTransactionID,Description,Cost,TaxAmount,EffDate FROM SdTelTransactions WHERE TelTransactionID="+mPosTelID.ToString();
				else
					query="SELECT PosTransactionID,Description,Cost,TaxAmount,EffDate FROM SdPosTransactions WHERE PosTransactionID="+mPosTelID.ToString();

				DataTable dt=SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
				if(dt.Rows.Count>0)
				{
					// Despite its name, debtorAccID receives the charge's own row ID here. The
					// posting block below runs only when it is positive, and the final UPDATE
					// targets that row.
					debtorAccID=SdlDB.SQLGetId(dt.Rows[0].ItemArray[0]);
					comment=SdlDB.SQLGetString(dt.Rows[0].ItemArray[1]).Trim();
					amount=SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[2]);
					decimal tax=SdlDB.SQLGetDecimal(dt.Rows[0].ItemArray[3]);
                    // SQLGetDateTime returning SqlDateTime.MinValue is treated as no stored date,
                    // and the current time is used instead.
                    if (SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[4]) != SqlDateTime.MinValue)
                        effDate = SdlDB.SQLGetDateTime(dt.Rows[0].ItemArray[4]);
                    else
                        effDate = DateTime.Now;
				}		
			}
			catch(Exception exc)
			{
				throw(new Exception("Could not find transaction",exc));
			}

			// post mirrored transaction
			if(debtorAccID>0)
			{
				// 
				// Start copy 
				//
				SdlDB.DBServer.InitialiseTransaction(ref mTran,Enums.TransactionTypes.Income);
				// mTran was just reset by InitialiseTransaction, so every field the save needs is
				// set again here.
				mTran.UserID=SdlCache.ActiveUser.UserID;
				mTran.DateEffective=effDate;
				mTran.Comments=comment.Trim();
				mTran.Amount=amount;
				// get correct product id dependant on type
				if(mIsTelephone)
					productID=SdlDB.DBServer.GetTELProductID();
				else
					productID=SdlDB.DBServer.GetPOSProductIDProduct();
      				
				// tax - do in server
                List<Structs.TaxInfo> taxInfos = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(productID), -1);
				if(taxInfos!=null)
				{
					// Only the first tax entry can set Tax1, and only when it is active. If entry
					// 0 is inactive, no tax is set even when a later entry is active.
					for(int t=0;t<taxInfos.Count;t++)
					{
						if(taxInfos[t].mIsActive && t==0)
						{
							if(taxInfos[t].mIsActive)
							{
								mTran.Tax1ID=taxInfos[t].mTaxID;
								mTran.Tax1=SdlCache.CalculateTax(mTran.Amount,taxInfos[t].mTaxID);
								mTran.Tax1Perc=taxInfos[t].mPercentage;
							}
						}
					}
				}

                // Stays -1 for telephone charges; for point-of-sale charges it takes the
                // reservation's agent.
                int agentID = -1;
				// res/conf res
				mRes=SdlDB.DBServer.LoadReservation1(resID);
				if(mRes!=null)
				{
                    if (!mIsTelephone)
                        agentID = mRes.AgentID;
					// Conference reservations also link the new transaction to their conference
					// reservation.
					if(mRes.IsConference)
						mTran.ConfResID=mRes.ConfResID;
				}

				// save
                if (SdlDB.DBServer.SaveNewTransaction(ref mTran, agentID, resID, productID, -1, false, SdlCache.ActiveUserID))
                    saved = true;
                else
                    saved = false;
				// post mirror
				if(saved)
				{	
					// set old pos transaction to posted - should be the max pos/tel pos id
					try
					{
						// Moves the source row to the reservation: AccountID is cleared through
						// SQLSetIdStr(-1), ReservationID is set, and IsPosted becomes true.
						if(mIsTelephone)
							query="UPDATE SdTelTransactions SET AccountID = "+SdlDB.SQLSetIdStr(-1)+
								",ReservationID="+SdlDB.SQLSetIdStr(resID)+",IsPosted="+SdlDB.SQLBoolean(true)+
								" WHERE TelTransactionID="+debtorAccID.ToString();
						else
							query="UPDATE SdPosTransactions SET AccountID="+SdlDB.SQLSetIdStr(-1)+
								",ReservationID="+SdlDB.SQLSetIdStr(resID)+",IsPosted="+SdlDB.SQLBoolean(true)+
								" WHERE PosTransactionID="+debtorAccID.ToString();
						SdlDB.DBServer.SetDataSet1(query);	
					}
					catch(Exception exc)
					{
						throw(new Exception("Could not delete values",exc));
					}
					// When SaveNewTransaction returns false, the form stays open with no message
					// and the source row is untouched.
					this.Close();
				}// end mirror post
			}// valid accid
	
		}
        /// <summary>
        /// Mirror of ReserListView_DoubleClick for debtor accounts: it saves the new income
        /// transaction against the account, with no reservation, and links the source row to the
        /// account.
        /// </summary>
        private void PosDebListView_DoubleClick(object sender, System.EventArgs e)
        {
            int resID = -1, debtorAccID = -1, productID = -1;
            decimal amount = 0;
            bool saved = false;
            string comment = "",query="";
            DateTime effDate = DateTime.Now;

            if (!SdlDB.Active)
                return;

            // The account ID comes from the Tag set in loadAccounts.
            debtorAccID = (int)PosDebListView.FocusedItem.Tag;

            // find details of posted item
            try
            {
                if (mIsTelephone)
                    query = "SELECT TelTransactionID,Description,Cost,TaxAmount,EffDate FROM SdTelTransactions WHERE TelTransactionID=" + mPosTelID.ToString();
                else
                    query = "SELECT PosTransactionID,Description,Cost,TaxAmount,EffDate FROM SdPosTransactions WHERE PosTransactionID=" + mPosTelID.ToString();

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
                // resID receives the charge's own row ID here, not a reservation. If several rows
                // come back, the last one's values win; if none do, resID stays -1 and nothing is
                // posted.
                foreach (DataRow dr in dt.Rows)
                {
                    resID = SdlDB.SQLGetId(dr[0]);
                    comment = SdlDB.SQLGetString(dr[1]);
                    amount = SdlDB.SQLGetDecimal(dr[2]);
                    decimal tax = SdlDB.SQLGetDecimal(dr[3]);
                    if (SdlDB.SQLGetDateTime(dr[4]) != SqlDateTime.MinValue)
                        effDate = SdlDB.SQLGetDateTime(dr[4]);
                    else
                        effDate = DateTime.Now;
                }
            }
            catch (Exception exc)
            {
                throw (new Exception("Could not find transaction", exc));
            }

            // post mirrored transaction
            if (resID > 0)
            {
                // 
                // Start copy 
                //
                SdlDB.DBServer.InitialiseTransaction(ref mTran, Enums.TransactionTypes.Income);
                mTran.UserID = SdlCache.ActiveUser.UserID;
                mTran.DateEffective = effDate;
                mTran.Comments = comment.Trim();
                mTran.Amount = amount;
                // get correct product id dependant on type
                if (mIsTelephone)
                    productID = SdlDB.DBServer.GetTELProductID();
                else
                    productID = SdlDB.DBServer.GetPOSProductIDProduct();

                // tax - do in server
                List<Structs.TaxInfo> taxInfos = SdlDB.DBServer.GetTaxInfos(SdlCache.GetProductTypeID(productID), -1);
                if (taxInfos != null)
                {
                    for (int t = 0; t < taxInfos.Count; t++)
                    {
                        if (taxInfos[t].mIsActive && t == 0)
                        {
                            if (taxInfos[t].mIsActive)
                            {
                                mTran.Tax1ID = taxInfos[t].mTaxID;
                                mTran.Tax1 = SdlCache.CalculateTax(mTran.Amount, taxInfos[t].mTaxID);
                                mTran.Tax1Perc = taxInfos[t].mPercentage;
                            }
                        }
                    }
                }

                // save
                if (SdlDB.DBServer.SaveNewTransaction(ref mTran, debtorAccID, -1, productID, -1, false, SdlCache.ActiveUserID))
                    saved = true;
                else
                    saved = false;
                // post mirror
                if (saved)
                {
                    // set old pos transaction to posted - should be the max pos/tel pos id
                    try
                    {
                        // Reverses the guest case: AccountID is set to the chosen account,
                        // ReservationID is cleared, and the row is marked posted.
                        if (mIsTelephone)
                            query = "UPDATE SdTelTransactions SET AccountID=" + SdlDB.SQLSetIdStr(debtorAccID) +
                                ",ReservationID=" + SdlDB.SQLSetIdStr(-1) + ",IsPosted=" + SdlDB.SQLBoolean(true) +
                                " WHERE TelTransactionID=" + resID.ToString();
                        else
                            query = "UPDATE SdPosTransactions SET AccountID=" + SdlDB.SQLSetIdStr(debtorAccID) +
                                ",ReservationID=" + SdlDB.SQLSetIdStr(-1) + ",IsPosted=" + SdlDB.SQLBoolean(true) +
                                " WHERE PosTransactionID=" + resID.ToString();
                        SdlDB.DBServer.SetDataSet1(query);
                    }
                    catch (Exception exc)
                    {
                        throw (new Exception("Could not delete values", exc));
                    }
                    this.Close();
                }// end mirror post
            }// valid accid

        }
		/// <summary>
		/// Every account column, including the account number, is sorted as text.
		/// </summary>
		private void PosDebListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.SortListView(sender,e.Column,
				SharedUtils.FennolioListViewSorterClass.dataType.typeString);
		}
		/// <summary>
		/// Picks the sort type for each column: column 0 is the numeric reservation ID, 4 and 5 are
		/// the short-date arrival and departure, and the rest sort as text.
		/// </summary>
		private void ReserListView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			SharedUtils.FennolioListViewSorterClass.dataType dt=SharedUtils.FennolioListViewSorterClass.dataType.typeString;
			if(e.Column==0)
				dt=SharedUtils.FennolioListViewSorterClass.dataType.typeNumeric;
			if(e.Column==4 || e.Column==5)
				dt=SharedUtils.FennolioListViewSorterClass.dataType.typeDate;
			SharedUtils.FennolioListViewSorterClass.SortListView(sender,e.Column,dt);
		}

	} // end of class
}
