/*
 * Lists active accounts of the agent, system, product and tax types in a grid with an editable
 * Taxed column, and writes each account's Taxed flag back to the shared accounts table. The
 * constructor builds the columns once, loads the accounts into an in-memory DataTable and binds
 * the grid to a DataView over that table. Moving the current cell onto the Taxed column toggles
 * that row's flag, and All and None set every row. Save issues one UPDATE per row, shows a single
 * result message and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex {
    public class SuhAgentsTax : FormTemplate {
        /// <summary>
        /// View the grid is bound to. It is created in CreateGridColumns and allows no adds or
        /// deletes, and its rows map back to mDataTable through their Row property.
        /// </summary>
        private DataView mDataView;
        private DataGrid AccountDataGrid;
        private Button AllButton;
        private Button NoneButton;
        private Button SaveButton;
        private Button CloseButton;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Holds Taxed (bool), Account (string) and AccountID (int) in that order; the grid styles,
        /// toggle, doSelected and save all address the columns by position 0, 1 and 2, so the order
        /// must not change.
        /// </summary>
        private DataTable mDataTable = new DataTable();
        private DataGridTableStyle mTableStyle = new DataGridTableStyle();

        public SuhAgentsTax() {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // With no active database the form keeps only its designer layout: no columns, no
            // rows, no cell handler, and mDataView stays null.
            if (!SdlDB.Active) {
                return;
            }
            CreateGridColumns();
            AccountDataGrid.CurrentCellChanged += new EventHandler(AccountDataGrid_CurrentCellChanged);
            AccountDataGrid.DataSource = null;
            mDataTable.Rows.Clear();
            fillTable();
            // The table binding is replaced on the next line by the view, which wraps the same
            // table, so edits made in the grid land in mDataTable.
            AccountDataGrid.DataSource = mDataTable;
            AccountDataGrid.SetDataBinding(mDataView, "");
            SaveButton.Text = "Save & Close";
        }

        private void fillTable()
        {
            try {
                // The loop below reads the result by index, so the SELECT column order (ID, name,
                // Taxed) must match it.
                string sql = "SELECT AccountID,Name,Taxed FROM  " + SdlCache.GetSharedTableName("SdAccounts") + " WHERE (AccountTypeID=" + ((int)BelraBex.Enums.SdlConstants.AccountType.Agent).ToString() +
                    " OR AccountTypeID=" + ((int)BelraBex.Enums.SdlConstants.AccountType.System).ToString() + " OR AccountTypeID=" + ((int)BelraBex.Enums.SdlConstants.AccountType.Product).ToString() +
                    " OR AccountTypeID=" + ((int)BelraBex.Enums.SdlConstants.AccountType.Tax).ToString() + ") AND IsActive=" + SdlDB.SQLBoolean(true);
                
                foreach (DataRow accountrow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql)).Rows) {
                    int accountID = SdlDB.SQLGetId(accountrow[0]);
                    string name = SdlDB.SQLGetString(accountrow[1]).Trim();
                    // A null Taxed value loads as false, so the Boolean column gets no DBNull from
                    // the load and the casts in SaveButton_Click work on loaded rows.
                    Boolean isTaxed = accountrow[2] != DBNull.Value && Convert.ToBoolean(accountrow[2]);
                    fillGrid(isTaxed,name,accountID);
                }
            }
            catch (Exception ex) {
                // Any failure, including one from fillGrid, is wrapped with the original as inner
                // exception; the constructor does not catch it, so creating the form fails.
                throw new Exception("Could not load accounts", ex);
            }
        }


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

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAgentsTax));
            this.AccountDataGrid = new System.Windows.Forms.DataGrid();
            this.AllButton = new System.Windows.Forms.Button();
            this.NoneButton = new System.Windows.Forms.Button();
            this.SaveButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.AccountDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // AccountDataGrid
            // 
            resources.ApplyResources(this.AccountDataGrid, "AccountDataGrid");
            this.AccountDataGrid.CaptionVisible = false;
            this.AccountDataGrid.DataMember = "";
            this.AccountDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.AccountDataGrid.Name = "AccountDataGrid";
            // 
            // AllButton
            // 
            resources.ApplyResources(this.AllButton, "AllButton");
            this.AllButton.Name = "AllButton";
            this.AllButton.Click += new System.EventHandler(this.AllButton_Click);
            // 
            // NoneButton
            // 
            resources.ApplyResources(this.NoneButton, "NoneButton");
            this.NoneButton.Name = "NoneButton";
            this.NoneButton.Click += new System.EventHandler(this.NoneButton_Click);
            // 
            // SaveButton
            // 
            resources.ApplyResources(this.SaveButton, "SaveButton");
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SuhAgentsTax
            // 
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.NoneButton);
            this.Controls.Add(this.AllButton);
            this.Controls.Add(this.AccountDataGrid);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhAgentsTax";
            ((System.ComponentModel.ISupportInitialize)(this.AccountDataGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void CreateGridColumns() 
        {
            // Returns early if the columns already exist, so a second call cannot add duplicate
            // columns or a second table style.
            if (mDataTable.Columns.Count > 0) {
                return;
            }
            // The GridColumnStyles indexed below only exist after the table is bound to the grid,
            // with one style per table column in column order.
            mTableStyle.MappingName = this.AccountDataGrid.DataMember;
            AccountDataGrid.TableStyles.Add(mTableStyle);

            mDataTable.Columns.Add(new DataColumn("Taxed", typeof(Boolean)));
            mDataTable.Columns.Add(new DataColumn("Account", typeof(string)));
            mDataTable.Columns.Add(new DataColumn("AccountID", typeof(int)));

            AccountDataGrid.DataSource = mDataTable;
            AccountDataGrid.TableStyles[0].GridColumnStyles[0].Width = 60;
            AccountDataGrid.TableStyles[0].GridColumnStyles[1].Width = 230;
            // A width of 0 hides AccountID from the user while keeping it in each row for save.
            AccountDataGrid.TableStyles[0].GridColumnStyles[2].Width = 0;

            // Only the Taxed checkbox column can be edited; name and ID are display-only.
            AccountDataGrid.TableStyles[0].GridColumnStyles[0].ReadOnly = false;
            AccountDataGrid.TableStyles[0].GridColumnStyles[1].ReadOnly = true;
            AccountDataGrid.TableStyles[0].GridColumnStyles[2].ReadOnly = true;

            AccountDataGrid.TableStyles[0].GridColumnStyles[0].Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            AccountDataGrid.TableStyles[0].GridColumnStyles[1].Alignment = System.Windows.Forms.HorizontalAlignment.Left;
            AccountDataGrid.TableStyles[0].GridColumnStyles[2].Alignment = System.Windows.Forms.HorizontalAlignment.Left;
            
            // The view is created here, so it must exist before the constructor binds the grid to
            // it.
            mDataView = new DataView(mDataTable);
            mDataView.AllowDelete = false;
            mDataView.AllowNew = false;
        }

        /// <summary>
        /// Adds one row in the Taxed, Account, AccountID order that mDataTable's columns expect.
        /// </summary>
        private void fillGrid(Boolean isSelected, string accountName, int accountID) {
            mDataTable.Rows.Add(
                new object[] {
                                 isSelected, accountName.Trim(), accountID
                             });
        }
        private void AllButton_Click(object sender, System.EventArgs e) {
            doSelected(true);
        }

        private void NoneButton_Click(object sender, System.EventArgs e) {
            doSelected(false);
        }

        /// <summary>
        /// Sets Taxed on every row to the given value; a null or empty table is a no-op.
        /// </summary>
        private void doSelected(Boolean pIsSelected) 
        {
            object[] itemArray=null;

            if (mDataTable == null) {
                return;
            }
            if (mDataTable.Rows.Count <= 0) {
                return;
            }
            foreach (DataRow dt in mDataTable.Rows) {
                // The ItemArray getter returns a copy, so the changed array must be assigned back
                // for the row to change.
                itemArray = dt.ItemArray;
                itemArray[0] = pIsSelected;
                dt.ItemArray = itemArray;
            }
        }

        private void AccountDataGrid_CurrentCellChanged(object sender, System.EventArgs e) {
            DataGrid grd = (DataGrid)sender;
            
            Object[] dr=new object[3];
            // This is a position in the view, which can differ from the table order when the view
            // is sorted; it is turned into a table index below before the row is read.
            int rowNmber=grd.CurrentCell.RowNumber;
            
            //if any other column than Taxed(bool) just return
            if (grd.CurrentCell.ColumnNumber != 0) {
                return;
            }
            rowNmber = mDataTable.Rows.IndexOf(mDataView[rowNmber].Row);

            // A null value becomes true... no: null and true both become false, and false becomes
            // true, so a null flag counts as false.
            if (mDataTable.Rows[rowNmber].ItemArray[0] == DBNull.Value) 
            {
                dr[0] = false;
            }
            else if ((Boolean)mDataTable.Rows[rowNmber].ItemArray[0] == true) {
                dr[0] = false;
            }
            else if ((Boolean)mDataTable.Rows[rowNmber].ItemArray[0] == false) {
                dr[0] = true;
            }
            else {
                dr[0] = mDataTable.Rows[rowNmber].ItemArray[0];
            }

            dr[1] = mDataTable.Rows[rowNmber].ItemArray[1];
            dr[2] = mDataTable.Rows[rowNmber].ItemArray[2];

            // The whole ItemArray is written at once, with Account and AccountID copied unchanged.
            mDataTable.Rows[rowNmber].ItemArray = dr;
        }
        
        /// <summary>
        /// Saves every row, not only those changed; the message reports success only if every
        /// row was updated.
        /// </summary>
        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            Boolean updatedFinished = false;
            Boolean allSaved = true;
            Cursor preCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            foreach (DataRow dr in mDataTable.Rows)
            {
                // Reads AccountID and Taxed by position and casts them directly.
                updatedFinished = save((int)dr.ItemArray[2], (Boolean)dr.ItemArray[0]);
                // allSaved stays false once any row fails, while updatedFinished holds only the
                // last row's result; with no rows the loop never runs, updatedFinished stays false
                // and the failure message is shown.
                allSaved &= updatedFinished;
            }
            if (updatedFinished && allSaved) {
                MessageBox.Show(this, SdlResources.getValue("strAccUpdateSucc"), SdlResources.getValue("strSave"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else {
                MessageBox.Show(this, SdlResources.getValue("strCouldntUpdate"), SdlResources.getValue("strSave"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            Cursor.Current = preCursor;
            this.Close();
        }

	    /// <summary>
	    /// Sets Taxed for one account and returns true only when the UPDATE reports at least one
	    /// affected row; an activity entry is logged only on success.
	    /// </summary>
	    private Boolean save(int accountID, Boolean taxed) {
            Boolean updateSuccessful = false;

            try {
                //execute sql statement to update the account's Taxed status
                string sql = "UPDATE  " + SdlCache.GetSharedTableName("SdAccounts") + " SET Taxed=" + SdlDB.SQLBoolean(taxed)
                    + " WHERE AccountID =" + accountID.ToString();
                
                // An ID matching no row gives a count of 0 and returns false instead of throwing.
                if (SdlDB.DBServer.SetDataSet1(sql) > 0) {
                    updateSuccessful = true;
                }
                else {
                    updateSuccessful = false;
                }
                if (updateSuccessful) {
                    SdlDB.DBServer.AddActivity("User updated account tax details for: " + SdlDB.DBServer.GetAccountName(accountID), BelraBex.Enums.ActivityCategory.Misc, -1, SdlCache.ActiveUserID);
                }
            }
            catch (Exception ex) {
                // The wrapped exception leaves SaveButton_Click mid-loop, so rows already saved
                // stay saved and no result message appears.
                throw new Exception("Could not load accounts", ex);
            }
            return updateSuccessful;
	    }

    }
}
