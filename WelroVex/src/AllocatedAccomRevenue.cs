/*
 * Shows one row of SdlPOSRevenueCentres, picked by POSRevenueID, in a small fixed-size dialog and
 * writes changes back. On Load, RadioButtonLoad reads the allocation flags and getRevenueDetails
 * reads the name and active flag into fields. mAllocateID then picks which radio pair is shown and
 * which one is checked. Save & Close joins several UPDATE statements into one string, sends them
 * in a single call, then sets mSaved and IsActive for the caller to read. The Is Active box is
 * separate from this path: each toggle writes to the database at once.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;


namespace WelroVex
{
    public class AllocatedAccomRevenue : FormTemplate
    {
        /// <summary>
        /// Picks the dialog mode; only 1 and 2 are handled by Load and Save, and any other value
        /// leaves the radios at their designer defaults and the query empty.
        /// </summary>
        private int mAllocateID = -1;
        private int mPOSRevenueID = -1;
        private string mRevenueName = "";
        private bool mAccom = false;
        private bool mConf = false;
        private bool mPos = false;
        private bool mIsActive = false;
        /// <summary>
        /// Public so the caller can tell, once the form closes, whether Save &amp; Close or Close
        /// was used.
        /// </summary>
        public bool mSaved = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton AllToAccomConf;
        private System.Windows.Forms.Button SaveAndClose;
        private System.Windows.Forms.Button Close;
        private System.Windows.Forms.RadioButton AllToPOS;
        private System.Windows.Forms.RadioButton AllocateToConf;
        private System.Windows.Forms.RadioButton AllocateToAccom;
        private System.Windows.Forms.TextBox NameTxtBox;
        private System.Windows.Forms.CheckBox IsActiveCheckBox;

        /// <summary>
        /// Before Save this holds the value getRevenueDetails loaded; Save overwrites it with the
        /// checkbox state.
        /// </summary>
        public bool IsActive
        {
            get { return mIsActive; }
            private set { mIsActive = value; }
        }

        public AllocatedAccomRevenue(int pAllocateID , int pPosRevenueID)
        {
            mAllocateID = pAllocateID;
            mPOSRevenueID = pPosRevenueID;
            InitializeComponent();
        }

        private void AllocatedAccomRevenue_Load(object sender, EventArgs e)
        {
            RadioButtonLoad();
            getRevenueDetails();
            NameTxtBox.Text = mRevenueName;

            // Setting Checked to true raises IsActiveCheckBox_CheckedChanged, so loading an active
            // row writes IsActive = true back to the row.
            if (mIsActive)
            {
                IsActiveCheckBox.Checked = true;
            }
            else
            {
                IsActiveCheckBox.Checked = false;
            }

            // Mode 1 offers an either-or choice between accommodation and conference, with the
            // name locked. The POS option and the combined option are hidden because they share
            // screen positions with this pair.
            if (mAllocateID == 1)
            {
                NameTxtBox.Enabled = false;
                AllToPOS.Visible = false;
                AllToPOS.Checked = false;
                AllToAccomConf.Visible = false;
                AllToAccomConf.Enabled = false;
                AllToPOS.Enabled = false;
                AllToAccomConf.Checked = false;
                AllocateToAccom.Visible = true;
                AllocateToConf.Visible = true;
                // Accommodation is the default when neither flag is set and also wins when both
                // are set; for example, mAccom true and mConf true checks AllocateToAccom.
                if (mAccom == false && mConf == false)
                {

                    AllocateToAccom.Checked = true;
                }

                else if (mAccom == true)
                {
                    AllocateToAccom.Checked = true;
                }
                else
                {
                    AllocateToConf.Checked = true;

                }

            }


            else if (mAllocateID == 2)
            {
                // Mode 2 checks the combined option only when both flags are true; every other
                // combination, such as mAccom true with mConf false, checks POS.
                AllToPOS.Visible = true;
                AllToPOS.Enabled = true;
                AllocateToAccom.Visible = false;
                AllocateToConf.Visible = false;

                if (mAccom == true && mConf == true)
                {
                    AllToAccomConf.Checked = true;

                }

                else if (mAccom == false && mConf == false)
                {
                    AllToPOS.Checked = true;

                }

                else if (mAccom == true && mConf == false)
                {
                    AllToPOS.Checked = true;

                }
                else if (mAccom == false && mConf == true)
                {
                    AllToPOS.Checked = true;

                }
                else
                {
                    AllToPOS.Checked = true;

                }


            }

        }

        /// <summary>
        /// The loop keeps the last row returned; with no rows, the name stays "" and mIsActive
        /// keeps its prior value.
        /// </summary>
        private void getRevenueDetails()
        {
            string query = "SELECT Name,IsActive FROM SdlPOSRevenueCentres WHERE POSRevenueID = " + mPOSRevenueID.ToString();
            DataTable mt = new DataTable();
            mt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
            foreach (DataRow dr in mt.Rows)
            {
                mRevenueName = SdlDB.SQLGetString(dr[0]);
                mIsActive = SdlDB.SQLGetBoolean(dr[1]);
            }
        }

        /// <summary>
        /// Each scalar subquery returns its flag only when that flag is set; otherwise it yields
        /// NULL. The outer SELECT has no FROM, so it always returns exactly one row with three
        /// columns. mPos is filled here but Load only branches on mAccom and mConf.
        /// </summary>
        private void RadioButtonLoad()
        {
            string query = "";

            query = "SELECT (SELECT Accomodation FROM SdlPOSRevenueCentres WHERE POSRevenueID = " + mPOSRevenueID.ToString()
                                     + " AND Accomodation =" + SdlDB.SQLBoolean(true) + "),"
                                     + "(SELECT Conference FROM SdlPOSRevenueCentres WHERE POSRevenueID = " + mPOSRevenueID.ToString()
                                     + " AND Conference =" + SdlDB.SQLBoolean(true) + "),"
                                     + "(SELECT POS FROM SdlPOSRevenueCentres WHERE POSRevenueID = " + mPOSRevenueID.ToString()
                                     + " AND POS =" + SdlDB.SQLBoolean(true) + ")";
            DataTable dt = new DataTable();

            dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
            foreach (DataRow dr in dt.Rows)
            {
                mAccom = SdlDB.SQLGetBoolean(dr[0]);
                mConf = SdlDB.SQLGetBoolean(dr[1]);
                mPos = SdlDB.SQLGetBoolean(dr[2]);
            }
        }

        /// <summary>
        /// Statements are joined with a leading space and run as one batch through GetDataSet1. All
        /// of them target the same POSRevenueID.
        /// </summary>
        private void SaveClose_Click(object sender, EventArgs e)
        {
            string query = "";


            if (mAllocateID == 1)
            {
                // Mode 1 sets exactly one of Accomodation and Conference and leaves POS and Name
                // unchanged. If neither radio is checked, the query stays empty.
                if (AllocateToAccom.Checked == true)
                {
                    query = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + SdlDB.SQLBoolean(true)
                              + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET Conference = " + SdlDB.SQLBoolean(false)
                        + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                }
                else if (AllocateToConf.Checked == true)
                {
                    query = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + SdlDB.SQLBoolean(false)
                            + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET Conference = " + SdlDB.SQLBoolean(true)
                        + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();

                }

            }
            else if (mAllocateID == 2)
            {
                // Mode 2 treats the combined option as the opposite of POS. Choosing it sets
                // Accomodation and Conference and clears POS; any other state clears both and sets
                // POS.
                if (AllToAccomConf.Checked == true)
                {
                    query = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + SdlDB.SQLBoolean(true)
                              + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET Conference = " + SdlDB.SQLBoolean(true)
                        + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET POS = " + SdlDB.SQLBoolean(false)
                        + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                }
                else
                {
                    query = " UPDATE SdlPOSRevenueCentres SET Accomodation = " + SdlDB.SQLBoolean(false)
                                       + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET Conference = " + SdlDB.SQLBoolean(false)
                                    + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                    query = query + " UPDATE SdlPOSRevenueCentres SET POS = " + SdlDB.SQLBoolean(true)
                        + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                }





                // The name is written only when its text differs from the loaded value, and only
                // in mode 2, where the box is enabled.
                if (NameTxtBox.Text != mRevenueName)
                {
                    // Single quotes are doubled to form a SQL string literal; for example, Bob's
                    // Bar becomes 'Bob''s Bar'.
                    query = query + " UPDATE SdlPOSRevenueCentres SET Name = '" + NameTxtBox.Text.Replace("'", "''") + "'" + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
                }

            }


            DataTable mt = new DataTable();
            mt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
            // This only updates the property for the caller; the database row was already updated
            // by the checkbox handler.
            if (IsActiveCheckBox.Checked)
            {
                IsActive = true;
            }
            else
            {
                IsActive = false;
            }
            mSaved = true;
            base.Close();
        }

        /// <summary>
        /// The IsActive change written by the checkbox handler stays in the database after this
        /// close.
        /// </summary>
        private void Close_Click(object sender, EventArgs e)
        {
            mSaved = false;
            base.Close();
        }

        /// <summary>
        /// Runs on every toggle, including the one caused by Load. It writes straight to the row
        /// without waiting for Save.
        /// </summary>
        private void IsActiveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            string query = "";

            if (IsActiveCheckBox.Checked)
            {
                query = query + " UPDATE SdlPOSRevenueCentres SET IsActive = " + SdlDB.SQLBoolean(true)
                                 + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
            }

            else
            {
                query = query + " UPDATE SdlPOSRevenueCentres SET IsActive = " + SdlDB.SQLBoolean(false)
                                 + " WHERE POSRevenueID = " + mPOSRevenueID.ToString();
            }

            SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(query));
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when Dispose is called explicitly and it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AllToAccomConf and AllocateToAccom share location (11,39), and AllToPOS and
        /// AllocateToConf share (11,64). Load's Visible settings therefore decide which pair
        /// appears. All four radios sit directly on the form, so they form one mutually exclusive
        /// group.
        /// </summary>
        private void InitializeComponent()
        {
            this.AllToAccomConf = new System.Windows.Forms.RadioButton();
            this.SaveAndClose = new System.Windows.Forms.Button();
            this.Close = new System.Windows.Forms.Button();
            this.AllToPOS = new System.Windows.Forms.RadioButton();
            this.AllocateToConf = new System.Windows.Forms.RadioButton();
            this.AllocateToAccom = new System.Windows.Forms.RadioButton();
            this.NameTxtBox = new System.Windows.Forms.TextBox();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label nameLbl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // NameLbl
            // 
            nameLbl.AutoSize = true;
            nameLbl.Location = new System.Drawing.Point(8, 15);
            nameLbl.Name = "NameLbl";
            nameLbl.Size = new System.Drawing.Size(41, 13);
            nameLbl.TabIndex = 12;
            nameLbl.Text = "Name :";
            // 
            // AllToAccomConf
            // 
            this.AllToAccomConf.AutoSize = true;
            this.AllToAccomConf.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AllToAccomConf.Location = new System.Drawing.Point(11, 39);
            this.AllToAccomConf.Name = "AllToAccomConf";
            this.AllToAccomConf.Size = new System.Drawing.Size(248, 19);
            this.AllToAccomConf.TabIndex = 4;
            this.AllToAccomConf.Text = "Allocate to Accommodation  / Conference";
            this.AllToAccomConf.UseVisualStyleBackColor = true;
            // 
            // SaveAndClose
            // 
            this.SaveAndClose.Location = new System.Drawing.Point(105, 87);
            this.SaveAndClose.Name = "SaveAndClose";
            this.SaveAndClose.Size = new System.Drawing.Size(85, 29);
            this.SaveAndClose.TabIndex = 6;
            this.SaveAndClose.Text = "Save & Close";
            this.SaveAndClose.UseMnemonic = false;
            this.SaveAndClose.UseVisualStyleBackColor = true;
            this.SaveAndClose.Click += new System.EventHandler(this.SaveClose_Click);
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(196, 87);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(80, 29);
            this.Close.TabIndex = 7;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // AllToPOS
            // 
            this.AllToPOS.AutoSize = true;
            this.AllToPOS.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AllToPOS.Location = new System.Drawing.Point(11, 64);
            this.AllToPOS.Name = "AllToPOS";
            this.AllToPOS.Size = new System.Drawing.Size(109, 19);
            this.AllToPOS.TabIndex = 9;
            this.AllToPOS.Text = "Allocate to POS";
            this.AllToPOS.UseVisualStyleBackColor = true;
            // 
            // AllocateToConf
            // 
            this.AllocateToConf.AutoSize = true;
            this.AllocateToConf.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AllocateToConf.Location = new System.Drawing.Point(11, 64);
            this.AllocateToConf.Name = "AllocateToConf";
            this.AllocateToConf.Size = new System.Drawing.Size(147, 19);
            this.AllocateToConf.TabIndex = 10;
            this.AllocateToConf.Text = "Allocate to Conference";
            this.AllocateToConf.UseVisualStyleBackColor = true;
            // 
            // AllocateToAccom
            // 
            this.AllocateToAccom.AutoSize = true;
            this.AllocateToAccom.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AllocateToAccom.Location = new System.Drawing.Point(11, 39);
            this.AllocateToAccom.Name = "AllocateToAccom";
            this.AllocateToAccom.Size = new System.Drawing.Size(162, 19);
            this.AllocateToAccom.TabIndex = 11;
            this.AllocateToAccom.Text = "Allocate to Accomodation";
            this.AllocateToAccom.UseVisualStyleBackColor = true;
            // 
            // NameTxtBox
            // 
            this.NameTxtBox.BackColor = System.Drawing.Color.LightBlue;
            this.NameTxtBox.Location = new System.Drawing.Point(55, 12);
            this.NameTxtBox.Name = "NameTxtBox";
            this.NameTxtBox.Size = new System.Drawing.Size(149, 20);
            this.NameTxtBox.TabIndex = 13;
            // 
            // IsActiveCheckBox
            // 
            this.IsActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.IsActiveCheckBox.Location = new System.Drawing.Point(208, 12);
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.Size = new System.Drawing.Size(77, 20);
            this.IsActiveCheckBox.TabIndex = 74;
            this.IsActiveCheckBox.Text = "Is Active";
            this.IsActiveCheckBox.CheckedChanged += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // AllocatedAccomRevenue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(287, 125);
            this.ControlBox = false;
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.NameTxtBox);
            this.Controls.Add(nameLbl);
            this.Controls.Add(this.AllocateToAccom);
            this.Controls.Add(this.AllocateToConf);
            this.Controls.Add(this.AllToPOS);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.SaveAndClose);
            this.Controls.Add(this.AllToAccomConf);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximumSize = new System.Drawing.Size(293, 154);
            this.MinimumSize = new System.Drawing.Size(293, 154);
            this.Name = "AllocatedAccomRevenue";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Allocated Revenue";
            this.Load += new System.EventHandler(this.AllocatedAccomRevenue_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
