#pragma warning disable IDE1006 // Naming Styles

using JalvaVel;
using SharedUtils;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static BelraBex.Structs;
using BelraBex;

namespace ZenviDex
{
    using JalvaVel.LordaliaWCF;
    public partial class AccountingSummaryExport : FormTemplate
    {
        /// <summary>
        /// Handlers this form can be given to open invoice, debtor and reservation screens.
        /// </summary>
        public delegate void openInvoices(int pInvoiceID, List<AccountingTransStruct> pTrans, string pFormName);
        public delegate void OpenDebtorDetailForm(int AccountID);
        public delegate void OpenResFunc(int reservationID);

        /// <summary>
        /// Per-row data kept with each list item so click handlers can act on the row without
        /// re-reading its text; being a struct, it is copied on read, so edits must be written
        /// back.
        /// </summary>
        private struct TagStruct
        {
            public bool CR;
            public int InvoiceID;
            public bool IsPayment;
            public bool IsPaymentMade;
            public bool IsInvoiced;
            public bool IsExpense;
            public bool IsExpenseSection;
            public bool IsCreditNote;
            public bool ExcludeOthers;
            public int TransactionID;
            public int ReservationID;
            public int AccountID;
            public string GLCode;
            public double TaxPercentage;
            public bool IsDeposit;
            public string SupplierName;
            public string Parent;
            public bool IsSalesSection;
            public bool IsReturnsSection;
        }

        /// <summary>
        /// Columns are added in display order; handlers reading subitems by index depend on this
        /// order.
        /// </summary>
        private void InitializeComponent()
        {
            this.ASEListView = new System.Windows.Forms.ListView();
            this.DebtorHeader = new System.Windows.Forms.ColumnHeader();
            this.SalesGLCodeHeader = new System.Windows.Forms.ColumnHeader();
            this.SalesGLDescHeader = new System.Windows.Forms.ColumnHeader();
            this.FolioColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DateEffective = new System.Windows.Forms.ColumnHeader();
            this.BankDateHeader = new System.Windows.Forms.ColumnHeader();
            this.CaptureDateHeader = new System.Windows.Forms.ColumnHeader();
            this.ExclTaxHeader = new System.Windows.Forms.ColumnHeader();
            this.TaxHeader = new System.Windows.Forms.ColumnHeader();
            this.InclTaxHeader = new System.Windows.Forms.ColumnHeader();
            this.TaxPercHeader = new System.Windows.Forms.ColumnHeader();
            this.TotalCreditHeader = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.CloseDateLabel = new System.Windows.Forms.Label();
            this.CloseNoLabel = new System.Windows.Forms.Label();
            this.OpenBalanceLabel = new System.Windows.Forms.Label();
            this.CloseBalanceLabel = new System.Windows.Forms.Label();
            this.ExportButton = new System.Windows.Forms.Button();
            this.DepositsOnHandButton = new System.Windows.Forms.Button();
            this.DepositsAppliedButton = new System.Windows.Forms.Button();
            this.buttonExportSummary = new System.Windows.Forms.Button();
            this.groupBoxExport = new System.Windows.Forms.GroupBox();
            this.groupBoxDeposits = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonPostToAccSys = new System.Windows.Forms.Button();
            this.buttonConnectXero = new System.Windows.Forms.Button();
            this.ViewOnAccSysButton = new System.Windows.Forms.Button();
            this.groupBoxExport.SuspendLayout();
            this.groupBoxDeposits.SuspendLayout();
            this.SuspendLayout();
            // 
            // ASEListView
            // 
            this.ASEListView.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Top)
            | AnchorStyles.Left)
            | AnchorStyles.Right;
            this.ASEListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.DebtorHeader,
            this.SalesGLCodeHeader,
            this.SalesGLDescHeader,
            this.FolioColumnHeader,
            this.DateEffective,
            this.BankDateHeader,
            this.CaptureDateHeader,
            this.ExclTaxHeader,
            this.TaxHeader,
            this.InclTaxHeader,
            this.TaxPercHeader,
            this.TotalCreditHeader});
            this.ASEListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ASEListView.FullRowSelect = true;
            this.ASEListView.GridLines = true;
            this.ASEListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ASEListView.HideSelection = false;
            this.ASEListView.Location = new System.Drawing.Point(12, 28);
            this.ASEListView.MaximumSize = new System.Drawing.Size(992, 666);
            this.ASEListView.MultiSelect = false;
            this.ASEListView.Name = "ASEListView";
            this.ASEListView.Size = new System.Drawing.Size(992, 638);
            this.ASEListView.TabIndex = 1;
            this.ASEListView.UseCompatibleStateImageBehavior = false;
            this.ASEListView.View = System.Windows.Forms.View.Details;
            this.ASEListView.Click += new System.EventHandler(this.ASEListView_Clicked);
            this.ASEListView.DoubleClick += new System.EventHandler(this.ASEListView_DoubleClick);
            // 
            // DebtorHeader
            // 
            this.DebtorHeader.Text = "Debtor";
            this.DebtorHeader.Width = 110;
            // 
            // SalesGLCodeHeader
            // 
            this.SalesGLCodeHeader.Text = "GL Code";
            this.SalesGLCodeHeader.Width = 67;
            // 
            // SalesGLDescHeader
            // 
            this.SalesGLDescHeader.Text = "GL Description";
            this.SalesGLDescHeader.Width = 107;
            // 
            // FolioColumnHeader
            // 
            this.FolioColumnHeader.Text = "Folio";
            this.FolioColumnHeader.Width = 44;
            // 
            // DateEffective
            // 
            this.DateEffective.Text = "Effective Date";
            this.DateEffective.Width = 100;
            // 
            // BankDateHeader
            // 
            this.BankDateHeader.Text = "Bank Date";
            this.BankDateHeader.Width = 78;
            // 
            // CaptureDateHeader
            // 
            this.CaptureDateHeader.Text = "Capture Date";
            this.CaptureDateHeader.Width = 96;
            // 
            // ExclTaxHeader
            // 
            this.ExclTaxHeader.Text = "Excl. Tax";
            this.ExclTaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ExclTaxHeader.Width = 75;
            // 
            // TaxHeader
            // 
            this.TaxHeader.Text = "Tax";
            this.TaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TaxHeader.Width = 75;
            // 
            // InclTaxHeader
            // 
            this.InclTaxHeader.Text = "Incl. Tax";
            this.InclTaxHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.InclTaxHeader.Width = 75;
            // 
            // TaxPercHeader
            // 
            this.TaxPercHeader.Text = "Tax %";
            this.TaxPercHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TaxPercHeader.Width = 51;
            // 
            // TotalCreditHeader
            // 
            this.TotalCreditHeader.Text = "Total Credit";
            this.TotalCreditHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.TotalCreditHeader.Width = 90;
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.CloseButton.Location = new System.Drawing.Point(924, 691);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(80, 25);
            this.CloseButton.TabIndex = 4;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // CloseDateLabel
            // 
            this.CloseDateLabel.AutoSize = true;
            this.CloseDateLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseDateLabel.Location = new System.Drawing.Point(15, 6);
            this.CloseDateLabel.Name = "CloseDateLabel";
            this.CloseDateLabel.Size = new System.Drawing.Size(91, 18);
            this.CloseDateLabel.TabIndex = 5;
            this.CloseDateLabel.Text = "Close date : ";
            // 
            // CloseNoLabel
            // 
            this.CloseNoLabel.AutoSize = true;
            this.CloseNoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseNoLabel.Location = new System.Drawing.Point(246, 6);
            this.CloseNoLabel.Name = "CloseNoLabel";
            this.CloseNoLabel.Size = new System.Drawing.Size(116, 18);
            this.CloseNoLabel.TabIndex = 6;
            this.CloseNoLabel.Text = "Close Number : ";
            // 
            // OpenBalanceLabel
            // 
            this.OpenBalanceLabel.AutoSize = true;
            this.OpenBalanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OpenBalanceLabel.Location = new System.Drawing.Point(481, 6);
            this.OpenBalanceLabel.Name = "OpenBalanceLabel";
            this.OpenBalanceLabel.Size = new System.Drawing.Size(130, 18);
            this.OpenBalanceLabel.TabIndex = 7;
            this.OpenBalanceLabel.Text = "Opening balance : ";
            // 
            // CloseBalanceLabel
            // 
            this.CloseBalanceLabel.AutoSize = true;
            this.CloseBalanceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CloseBalanceLabel.Location = new System.Drawing.Point(722, 6);
            this.CloseBalanceLabel.Name = "CloseBalanceLabel";
            this.CloseBalanceLabel.Size = new System.Drawing.Size(125, 18);
            this.CloseBalanceLabel.TabIndex = 8;
            this.CloseBalanceLabel.Text = "Closing balance : ";
            // 
            // ExportButton
            // 
            this.ExportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ExportButton.Location = new System.Drawing.Point(6, 19);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(80, 25);
            this.ExportButton.TabIndex = 147;
            this.ExportButton.Text = "Detail";
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // DepositsOnHandButton
            // 
            this.DepositsOnHandButton.AutoSize = true;
            this.DepositsOnHandButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DepositsOnHandButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DepositsOnHandButton.Location = new System.Drawing.Point(6, 19);
            this.DepositsOnHandButton.Name = "DepositsOnHandButton";
            this.DepositsOnHandButton.Size = new System.Drawing.Size(80, 25);
            this.DepositsOnHandButton.TabIndex = 148;
            this.DepositsOnHandButton.Text = "This Close";
            this.DepositsOnHandButton.Click += new System.EventHandler(this.DepositsOnHandButton_Click);
            // 
            // DepositsAppliedButton
            // 
            this.DepositsAppliedButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DepositsAppliedButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.DepositsAppliedButton.Location = new System.Drawing.Point(178, 19);
            this.DepositsAppliedButton.Name = "DepositsAppliedButton";
            this.DepositsAppliedButton.Size = new System.Drawing.Size(80, 25);
            this.DepositsAppliedButton.TabIndex = 149;
            this.DepositsAppliedButton.Text = "Applied";
            this.DepositsAppliedButton.Click += new System.EventHandler(this.DepositsAppliedButton_Click);
            // 
            // buttonExportSummary
            // 
            this.buttonExportSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonExportSummary.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonExportSummary.Location = new System.Drawing.Point(92, 19);
            this.buttonExportSummary.Name = "buttonExportSummary";
            this.buttonExportSummary.Size = new System.Drawing.Size(80, 25);
            this.buttonExportSummary.TabIndex = 150;
            this.buttonExportSummary.Text = "Summary";
            this.buttonExportSummary.Click += new System.EventHandler(this.buttonExportSummary_Click);
            // 
            // groupBoxExport
            // 
            this.groupBoxExport.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.groupBoxExport.Controls.Add(this.ExportButton);
            this.groupBoxExport.Controls.Add(this.buttonExportSummary);
            this.groupBoxExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxExport.Location = new System.Drawing.Point(12, 672);
            this.groupBoxExport.Name = "groupBoxExport";
            this.groupBoxExport.Size = new System.Drawing.Size(179, 53);
            this.groupBoxExport.TabIndex = 151;
            this.groupBoxExport.TabStop = false;
            this.groupBoxExport.Text = "Export";
            // 
            // groupBoxDeposits
            // 
            this.groupBoxDeposits.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.groupBoxDeposits.Controls.Add(this.button1);
            this.groupBoxDeposits.Controls.Add(this.DepositsOnHandButton);
            this.groupBoxDeposits.Controls.Add(this.DepositsAppliedButton);
            this.groupBoxDeposits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxDeposits.Location = new System.Drawing.Point(197, 672);
            this.groupBoxDeposits.Name = "groupBoxDeposits";
            this.groupBoxDeposits.Size = new System.Drawing.Size(268, 53);
            this.groupBoxDeposits.TabIndex = 152;
            this.groupBoxDeposits.TabStop = false;
            this.groupBoxDeposits.Text = "Deposits";
            // 
            // button1
            // 
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.button1.Location = new System.Drawing.Point(92, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.TabIndex = 150;
            this.button1.Text = "All On Hand";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonPostToAccSys
            // 
            this.buttonPostToAccSys.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.buttonPostToAccSys.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonPostToAccSys.Location = new System.Drawing.Point(471, 691);
            this.buttonPostToAccSys.Name = "buttonPostToAccSys";
            this.buttonPostToAccSys.Size = new System.Drawing.Size(148, 25);
            this.buttonPostToAccSys.TabIndex = 150;
            this.buttonPostToAccSys.Text = "Post To ";
            this.buttonPostToAccSys.Click += new System.EventHandler(this.buttonPostToAccSys_Click);
            // 
            // buttonConnectXero
            // 
            this.buttonConnectXero.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.buttonConnectXero.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonConnectXero.Location = new System.Drawing.Point(625, 691);
            this.buttonConnectXero.Name = "buttonConnectXero";
            this.buttonConnectXero.Size = new System.Drawing.Size(121, 25);
            this.buttonConnectXero.TabIndex = 153;
            this.buttonConnectXero.Text = "Connect to Xero";
            this.buttonConnectXero.Visible = false;
            this.buttonConnectXero.Click += new System.EventHandler(this.buttonConnectXero_Click);
            // 
            // ViewOnAccSysButton
            // 
            this.ViewOnAccSysButton.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.ViewOnAccSysButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ViewOnAccSysButton.Location = new System.Drawing.Point(752, 691);
            this.ViewOnAccSysButton.Name = "ViewOnAccSysButton";
            this.ViewOnAccSysButton.Size = new System.Drawing.Size(121, 25);
            this.ViewOnAccSysButton.TabIndex = 154;
            this.ViewOnAccSysButton.Text = "View on Xero";
            this.ViewOnAccSysButton.Visible = false;
            this.ViewOnAccSysButton.Click += new System.EventHandler(this.ViewOnAccSysButton_Click);
            // 
            // AccountingSummaryExport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 737);
            this.Controls.Add(this.ViewOnAccSysButton);
            this.Controls.Add(this.buttonConnectXero);
            this.Controls.Add(this.groupBoxDeposits);
            this.Controls.Add(this.groupBoxExport);
            this.Controls.Add(this.buttonPostToAccSys);
            this.Controls.Add(this.CloseBalanceLabel);
            this.Controls.Add(this.OpenBalanceLabel);
            this.Controls.Add(this.CloseNoLabel);
            this.Controls.Add(this.CloseDateLabel);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ASEListView);
            this.MaximumSize = new System.Drawing.Size(1024, 768);
            this.MinimumSize = new System.Drawing.Size(1024, 768);
            this.Name = "AccountingSummaryExport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Accounting Summary Export";
            this.groupBoxExport.ResumeLayout(false);
            this.groupBoxDeposits.ResumeLayout(false);
            this.groupBoxDeposits.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
