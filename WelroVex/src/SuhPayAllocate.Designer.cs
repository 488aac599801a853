using System;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class SuhPayAllocate : FormTemplate
    {
        #region Constructors

        public SuhPayAllocate(int accountID)
        {
            InitializeComponent();

            mTag = new IDsStruct { AccountID = accountID };

            if (SdlDB.Active)
            {
                FennolioValidateText.initialise(AllocateAmountTextBox, SdlCache.UIColumnLength("SxInvoiceTransaction", "Amount"), "0-9,.", true);
                
                initialise();
            }
        }

        public SuhPayAllocate(int pResID, int pContactID, int pAccountID)
        {
            InitializeComponent();
    
            mTag = new IDsStruct { ReservationID = pResID, ContactID = pContactID, AccountID = pAccountID };

            if (SdlDB.Active)
            {
                FennolioValidateText.initialise(AllocateAmountTextBox, SdlCache.UIColumnLength("SxInvoiceTransaction", "Amount"), "0-9,.", true);
                
                initialise();
            }
        }

        private void initialise()
        {
            dateTimePickerCreated.Value = DateTime.Now;

            AllocateGroupBox.Enabled = false;

            if (mTag.AccountID > 0)
            {
                var maxDate = (DateTime)System.Data.SqlTypes.SqlDateTime.MaxValue;
                mDebtor = SdlDB.DBServer.LoadAllDebtors(mTag.AccountID, maxDate);
            }

            getUnallocatedPayments();
            
            loadInvoices();
        }

        #endregion

        #region IDsStruct

        private struct IDsStruct
        {
            public int AccountID;
            public int ReservationID;
            public int ContactID;
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhPayAllocate));
            this.UnallocatedGroupBox = new System.Windows.Forms.GroupBox();
            this.UnallocListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.AllocateGroupBox = new System.Windows.Forms.GroupBox();
            this.dateTimePickerCreated = new System.Windows.Forms.DateTimePicker();
            this.PayDateLabel = new System.Windows.Forms.Label();
            this.AllocateButton = new System.Windows.Forms.Button();
            this.AllocateAmountTextBox = new System.Windows.Forms.TextBox();
            this.AllocateLabel = new System.Windows.Forms.Label();
            this.PayBalanceTextBox = new System.Windows.Forms.TextBox();
            this.PayDescriptionLabel = new System.Windows.Forms.Label();
            this.InvListView = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader8 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.OKButton = new System.Windows.Forms.Button();
            this.UnallocatedGroupBox.SuspendLayout();
            this.AllocateGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // UnallocatedGroupBox
            // 
            this.UnallocatedGroupBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.UnallocatedGroupBox.Controls.Add(this.UnallocListView);
            this.UnallocatedGroupBox.Location = new System.Drawing.Point(246, 12);
            this.UnallocatedGroupBox.Name = "UnallocatedGroupBox";
            this.UnallocatedGroupBox.Size = new System.Drawing.Size(469, 135);
            this.UnallocatedGroupBox.TabIndex = 0;
            this.UnallocatedGroupBox.TabStop = false;
            this.UnallocatedGroupBox.Text = "Unallocated Payments && Expenses";
            // 
            // UnallocListView
            // 
            this.UnallocListView.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.UnallocListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.UnallocListView.FullRowSelect = true;
            this.UnallocListView.GridLines = true;
            this.UnallocListView.HideSelection = false;
            this.UnallocListView.Location = new System.Drawing.Point(6, 19);
            this.UnallocListView.Name = "UnallocListView";
            this.UnallocListView.Size = new System.Drawing.Size(457, 110);
            this.UnallocListView.TabIndex = 1;
            this.UnallocListView.UseCompatibleStateImageBehavior = false;
            this.UnallocListView.View = System.Windows.Forms.View.Details;
            this.UnallocListView.Click += new System.EventHandler(this.UnallocListView_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Date";
            this.columnHeader1.Width = 112;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Description";
            this.columnHeader2.Width = 259;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Amount";
            this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader3.Width = 80;
            // 
            // AllocateGroupBox
            // 
            this.AllocateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateGroupBox.Controls.Add(this.dateTimePickerCreated);
            this.AllocateGroupBox.Controls.Add(this.PayDateLabel);
            this.AllocateGroupBox.Controls.Add(this.AllocateButton);
            this.AllocateGroupBox.Controls.Add(this.AllocateAmountTextBox);
            this.AllocateGroupBox.Controls.Add(this.AllocateLabel);
            this.AllocateGroupBox.Controls.Add(this.PayBalanceTextBox);
            this.AllocateGroupBox.Controls.Add(this.PayDescriptionLabel);
            this.AllocateGroupBox.Controls.Add(this.InvListView);
            this.AllocateGroupBox.Enabled = false;
            this.AllocateGroupBox.Location = new System.Drawing.Point(12, 153);
            this.AllocateGroupBox.Name = "AllocateGroupBox";
            this.AllocateGroupBox.Size = new System.Drawing.Size(936, 537);
            this.AllocateGroupBox.TabIndex = 2;
            this.AllocateGroupBox.TabStop = false;
            this.AllocateGroupBox.Text = "Allocate Payment";
            // 
            // dateTimePickerCreated
            // 
            this.dateTimePickerCreated.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.dateTimePickerCreated.Location = new System.Drawing.Point(48, 509);
            this.dateTimePickerCreated.Name = "dateTimePickerCreated";
            this.dateTimePickerCreated.Size = new System.Drawing.Size(180, 20);
            this.dateTimePickerCreated.TabIndex = 56;
            // 
            // PayDateLabel
            // 
            this.PayDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.PayDateLabel.AutoSize = true;
            this.PayDateLabel.Location = new System.Drawing.Point(6, 512);
            this.PayDateLabel.Name = "PayDateLabel";
            this.PayDateLabel.Size = new System.Drawing.Size(36, 13);
            this.PayDateLabel.TabIndex = 57;
            this.PayDateLabel.Text = "Date :";
            this.PayDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AllocateButton
            // 
            this.AllocateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateButton.Location = new System.Drawing.Point(850, 506);
            this.AllocateButton.Name = "AllocateButton";
            this.AllocateButton.Size = new System.Drawing.Size(80, 25);
            this.AllocateButton.TabIndex = 6;
            this.AllocateButton.Text = "Allocate";
            this.AllocateButton.Click += new System.EventHandler(this.AllocateButton_Click);
            // 
            // AllocateAmountTextBox
            // 
            this.AllocateAmountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateAmountTextBox.Location = new System.Drawing.Point(724, 509);
            this.AllocateAmountTextBox.Name = "AllocateAmountTextBox";
            this.AllocateAmountTextBox.Size = new System.Drawing.Size(120, 20);
            this.AllocateAmountTextBox.TabIndex = 5;
            this.AllocateAmountTextBox.Text = "0.00";
            this.AllocateAmountTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // AllocateLabel
            // 
            this.AllocateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AllocateLabel.Location = new System.Drawing.Point(383, 508);
            this.AllocateLabel.Name = "AllocateLabel";
            this.AllocateLabel.Size = new System.Drawing.Size(335, 20);
            this.AllocateLabel.TabIndex = 3;
            this.AllocateLabel.Text = "Amount to Allocate to selected Invoice";
            this.AllocateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PayBalanceTextBox
            // 
            this.PayBalanceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.PayBalanceTextBox.Enabled = false;
            this.PayBalanceTextBox.Location = new System.Drawing.Point(803, 17);
            this.PayBalanceTextBox.Name = "PayBalanceTextBox";
            this.PayBalanceTextBox.Size = new System.Drawing.Size(127, 20);
            this.PayBalanceTextBox.TabIndex = 3;
            this.PayBalanceTextBox.Text = "0.00";
            this.PayBalanceTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // PayDescriptionLabel
            // 
            this.PayDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PayDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PayDescriptionLabel.Location = new System.Drawing.Point(6, 16);
            this.PayDescriptionLabel.Name = "PayDescriptionLabel";
            this.PayDescriptionLabel.Size = new System.Drawing.Size(791, 20);
            this.PayDescriptionLabel.TabIndex = 1;
            this.PayDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InvListView
            // 
            this.InvListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.InvListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6,
            this.columnHeader7,
            this.columnHeader8,
            this.columnHeader9,
            this.columnHeader10,
            this.columnHeader11});
            this.InvListView.FullRowSelect = true;
            this.InvListView.GridLines = true;
            this.InvListView.HideSelection = false;
            this.InvListView.Location = new System.Drawing.Point(6, 43);
            this.InvListView.Name = "InvListView";
            this.InvListView.Size = new System.Drawing.Size(924, 452);
            this.InvListView.TabIndex = 4;
            this.InvListView.UseCompatibleStateImageBehavior = false;
            this.InvListView.View = System.Windows.Forms.View.Details;
            this.InvListView.SelectedIndexChanged += new System.EventHandler(this.InvListView_SelectedIndexChanged);
            this.InvListView.Click += new System.EventHandler(this.InvListView_Click);
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Invoice #";
            this.columnHeader4.Width = 58;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Date";
            this.columnHeader5.Width = 63;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Description";
            this.columnHeader6.Width = 221;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Charges";
            this.columnHeader7.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader7.Width = 80;
            // 
            // columnHeader8
            // 
            this.columnHeader8.Text = "Expenses";
            this.columnHeader8.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader8.Width = 80;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Total";
            this.columnHeader9.Width = 80;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Amount Paid";
            this.columnHeader10.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader10.Width = 80;
            // 
            // columnHeader11
            // 
            this.columnHeader11.Text = "Balance";
            this.columnHeader11.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.columnHeader11.Width = 80;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OKButton.Location = new System.Drawing.Point(868, 696);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(80, 25);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // SuhPayAllocate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(960, 733);
            this.Controls.Add(this.AllocateGroupBox);
            this.Controls.Add(this.UnallocatedGroupBox);
            this.Controls.Add(this.OKButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 420);
            this.MinimizeBox= false;
            this.Name = "SuhPayAllocate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Debtor Payments";
            this.UnallocatedGroupBox.ResumeLayout(false);
            this.AllocateGroupBox.ResumeLayout(false);
            this.AllocateGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion


        #region Declarations

        private BelraBex.Structs.ReservationAllocateDetails mGuestPaymentsAndInvoices;
        private IDsStruct mTag;
        private BelraBex.SdhDebtor mDebtor;
        private System.Windows.Forms.GroupBox UnallocatedGroupBox;
        private GroupBox AllocateGroupBox;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader8;
        private ColumnHeader columnHeader9;
        private Label PayDescriptionLabel;
        private TextBox PayBalanceTextBox;
        private Label AllocateLabel;
        private TextBox AllocateAmountTextBox;
        private ColumnHeader columnHeader10;
        private ColumnHeader columnHeader11;
        private Button AllocateButton;
        private DateTimePicker dateTimePickerCreated;
        private ListView UnallocListView;
        private ListView InvListView;
        private Button OKButton;
        private Label PayDateLabel;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion
    }
    #endregion
}
