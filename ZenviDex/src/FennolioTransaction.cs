/*
 * Builds several spreadsheet reports from one small dialog. The constructor takes the report kind,
 * then shows, hides, moves or relabels the pickers and combos to suit it and fills the lists that
 * kind needs; GenerateButton_Click later sends the same kind to one of four print routines, or to
 * SuhDayEndAnalysis.ManageByDept for the department report. Each print routine returns early
 * unless the database is active, reads the dates from the pickers into mStart and mEnd, runs its
 * SQL through SdlDB, writes cells into a fresh mExcelView while advancing the shared mRow and
 * mCol, and finally shows the sheet. The date handlers keep the end no earlier than the start, and
 * a category change reloads the product list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Enums;
using static BelraBex.Structs;
using SdlDB = JalvaVel;
using DorraVan;
using SharedUtils;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
  public class FennolioTransaction : FormTemplate
  {
    /// <summary>
    /// Shared write position on the sheet, both 1-based. Each print routine sets both to 1 before
    /// it writes and then moves them as it goes. mCol mostly steps through mCol++ inside
    /// setCellValue, so after a write it points at the next free column of the current row.
    /// </summary>
    private int mCol = 1, mRow = 1;

    /// <summary>
    /// Item type for the sales type list only; the category and product lists use
    /// SdlCache.ComboStruct instead. mID carries a SalesType value cast to int, and
    /// GenerateButton_Click casts it back.
    /// </summary>
    private struct ComboStruct
    {
      public int mID;
      public string mDesc;

      /// <summary>
      /// A ComboBox with no DisplayMember shows each item through ToString, so the user sees mDesc
      /// while mID stays hidden.
      /// </summary>
      public override string ToString()
      {
        return mDesc;
      }
    }

    /// <summary>
    /// Values are 0 to 3 in declaration order. The combo index matches the value only because
    /// loadSalesTypes adds them in numeric order, so reordering or renumbering here changes which
    /// item is preselected and which filter runs.
    /// </summary>
    public enum SalesType { All, SitDown, TakeOut, Cash};

    /// <summary>
    /// Set once in the constructor; it drives both the layout chosen there and the routine
    /// GenerateButton_Click calls.
    /// </summary>
    FennolioTransactionReportName mReportName;
    /// <summary>
    /// Replaced by a new sheet at the start of every print routine, so each Generate click builds a
    /// separate sheet named after the report label.
    /// </summary>
    ClosedXML mExcelView;
    /// <summary>
    /// Written by each print routine from the pickers. mStart is midnight of the start day and mEnd
    /// the last second of the end day, so picking day 5 to day 7 of a month gives day 5 at 00:00:00
    /// through day 7 at 23:59:59.
    /// </summary>
    private DateTime mStart, mEnd;

    private System.Windows.Forms.GroupBox ReportNameGroupBox;
    private System.Windows.Forms.Label ReportNameLabl;
    private System.Windows.Forms.Button CloseButton;
    private System.Windows.Forms.DateTimePicker EndDateTimePicker;
    private System.Windows.Forms.DateTimePicker StartDateTimePicker;
    private System.Windows.Forms.Label EndDateLabel;
    private System.Windows.Forms.Label StartDateLabel;
    private System.Windows.Forms.Button GenerateButton;
    private System.Windows.Forms.Label AccountLabel;
    /// <summary>
    /// Account picker. When its AccountID is above zero the transaction log is limited to that
    /// account and the rate report names it in its title; the rate report passes the id to its
    /// stored procedure in every case.
    /// </summary>
    private SharedUtils.FennolioAccounts fennolioAccounts;
    private System.Windows.Forms.Label RevCentreLabel;
    /// <summary>
    /// Does double duty: for the revenue centre report it holds POSItem values from
    /// loadRevenueCentres, and for the sales type report ComboStruct values from loadSalesTypes.
    /// Each print path casts SelectedItem to the type its own loader put in, so the two item types
    /// must not be mixed in one run of the form.
    /// </summary>
    private System.Windows.Forms.ComboBox RevCentreComboBox;
    /// <summary>
    /// Only the department report shows this pair, and GenerateButton_Click passes
    /// EffdateRadioBtn.Checked to ManageByDept. The designer checks this one by default, so the
    /// first run is by effective date.
    /// </summary>
    private System.Windows.Forms.RadioButton EffdateRadioBtn;
    private System.Windows.Forms.RadioButton BnkdtRadioBtn;
    private System.Windows.Forms.ComboBox CategoryComboBox;
    private System.Windows.Forms.Label CategoryLabel;
    private System.Windows.Forms.ComboBox ProductComboBox;
    private System.Windows.Forms.Label ProductLabel;
    private System.ComponentModel.Container components;

    // ***********************************************************************
    // Class FennolioTransaction  : Constructor
    // ***********************************************************************
    public FennolioTransaction(FennolioTransactionReportName pReportName)
    {
      // Must run first, since every branch below moves, hides or relabels controls it creates.
      InitializeComponent();
      mReportName = pReportName;
      // Each branch reshapes the designer layout for one report kind. A kind with no branch here
      // keeps the designer layout, with the account picker shown and initialised at the end.
      if (mReportName == FennolioTransactionReportName.TransactionLog)
      {
        // Each kind sets its own form height to fit the rows it shows.
        Height = 230;
        ReportNameLabl.Text = "Transaction Log";
      } else if (mReportName == FennolioTransactionReportName.RevenueCentre)
      {
        // The revenue centre combo takes the account picker's place, and the category and product
        // rows move up into the space it leaves.
        RevCentreComboBox.Location = fennolioAccounts.Location;
        // The label offsets are fixed pixel nudges so each label ends beside its moved combo: the
        // revenue centre label sits 45 left and 2 above the old account label, and the category
        // and product rows rise by roughly 30 and 40 pixels.
        RevCentreLabel.Location = new Point(AccountLabel.Location.X-45, AccountLabel.Location.Y-2);
        CategoryLabel.Location = new Point(CategoryLabel.Location.X + 37, CategoryLabel.Location.Y - 31);
        CategoryComboBox.Location = new Point(CategoryComboBox.Location.X, CategoryComboBox.Location.Y - 29);
        ProductLabel.Location = new Point(ProductLabel.Location.X + 45, ProductLabel.Location.Y - 41);
        ProductComboBox.Location = new Point(ProductComboBox.Location.X, ProductComboBox.Location.Y - 36);

        ReportNameLabl.Text = "Revenue Centres";
        RevCentreComboBox.Visible = RevCentreLabel.Visible = true;
        CategoryComboBox.Visible = CategoryLabel.Visible = true;
        ProductComboBox.Visible = ProductLabel.Visible = true;
        // Hidden here and, by the check at the end of the constructor, never initialised for this
        // kind.
        AccountLabel.Visible = fennolioAccounts.Visible = false;
        EffdateRadioBtn.Visible = false;
        BnkdtRadioBtn.Visible = false;

        // The order matters: loadCategoryList selects its ALL entry, which raises
        // CategoryComboBox_SelectedIndexChanged and fills the product list, so no separate product
        // load is needed here.
        loadRevenueCentres();
        loadCategoryList();
      }
      else if (mReportName == FennolioTransactionReportName.RatesForReservation)
      {
        ReportNameLabl.Text = "Occupancy By Rate";
        // The rate report covers twelve months from the chosen month, so the end picker is hidden
        // and the start picker shows only month and year.
        EndDateLabel.Visible = EndDateTimePicker.Visible = false;
        StartDateTimePicker.Format = DateTimePickerFormat.Custom;
        StartDateTimePicker.CustomFormat = "MMMM yyyy";
        // The account picker and its label move up into the row the hidden end date left.
        fennolioAccounts.Location = new Point(99, 100);
        AccountLabel.Location = new Point(40, 100);
        Height = 200;
      }
      else if (mReportName == FennolioTransactionReportName.RevenueBySalesTypes)
      {
        ReportNameLabl.Text = "Income by Sales Type";
        EndDateLabel.Visible = EndDateTimePicker.Visible = true;
        // The revenue centre combo is reused as the sales type list and the account label is
        // relabelled to sit beside it, so RevCentreLabel stays hidden for this kind.
        fennolioAccounts.Visible = false;
        fennolioAccounts.Enabled = false;
        RevCentreComboBox.Visible = true;
        RevCentreComboBox.Enabled = true;
        RevCentreComboBox.Location = new Point(99, 125);
        AccountLabel.Location = new Point(30, 125);
        AccountLabel.Text = "Sales Type:";
        Height = 240;
        // Fills the combo with one ComboStruct per SalesType value before index 0 is selected
        // below.
        loadSalesTypes();
        // loadSalesTypes adds the SalesType values in enum order, so index 0 is All. The Generate
        // handler casts mID back to SalesType.
        RevCentreComboBox.SelectedIndex = 0;
      }
      else if (mReportName == FennolioTransactionReportName.CashFlowForecast)
      {
        // The forecast needs only the two dates; the account picker is still initialised by the
        // check at the end, but stays hidden and disabled.
        fennolioAccounts.Visible = false;
        fennolioAccounts.Enabled = false;
        AccountLabel.Visible = false;
        Height = 200;
        ReportNameLabl.Text = "Cash Flow Forecast";
      }
      else if (mReportName == FennolioTransactionReportName.ManageDept)
      {
        fennolioAccounts.Visible = false;
        fennolioAccounts.Enabled = false;
        AccountLabel.Visible = false;
        // The pair picks which date ManageByDept filters on; both are moved from their designer
        // spot into the row below the dates.
        BnkdtRadioBtn.Visible = true;
        EffdateRadioBtn.Visible = true;
        EffdateRadioBtn.Location = new Point(50, 120);
        BnkdtRadioBtn.Location = new Point(180, 120);
        Height = 230;
        ReportNameLabl.Text = "Manage by Department";
      }
      // The account picker is not set up for the revenue centre report, which hides it.
      if(mReportName != FennolioTransactionReportName.RevenueCentre)
        this.fennolioAccounts.initialise(-1, true, false, false, true, false, mReportName == FennolioTransactionReportName.RatesForReservation);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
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
      this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
      this.ReportNameLabl = new System.Windows.Forms.Label();
      this.CloseButton = new System.Windows.Forms.Button();
      this.EndDateTimePicker = new System.Windows.Forms.DateTimePicker();
      this.StartDateTimePicker = new System.Windows.Forms.DateTimePicker();
      this.EndDateLabel = new System.Windows.Forms.Label();
      this.StartDateLabel = new System.Windows.Forms.Label();
      this.GenerateButton = new System.Windows.Forms.Button();
      this.AccountLabel = new System.Windows.Forms.Label();
      this.fennolioAccounts = new SharedUtils.FennolioAccounts();
      this.RevCentreLabel = new System.Windows.Forms.Label();
      this.RevCentreComboBox = new System.Windows.Forms.ComboBox();
      this.EffdateRadioBtn = new System.Windows.Forms.RadioButton();
      this.BnkdtRadioBtn = new System.Windows.Forms.RadioButton();
      this.CategoryComboBox = new System.Windows.Forms.ComboBox();
      this.CategoryLabel = new System.Windows.Forms.Label();
      this.ProductComboBox = new System.Windows.Forms.ComboBox();
      this.ProductLabel = new System.Windows.Forms.Label();
      this.ReportNameGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // ReportNameGroupBox
      // 
      this.ReportNameGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
      this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
      this.ReportNameGroupBox.Location = new System.Drawing.Point(11, 5);
      this.ReportNameGroupBox.Name = "ReportNameGroupBox";
      this.ReportNameGroupBox.Size = new System.Drawing.Size(261, 60);
      this.ReportNameGroupBox.TabIndex = 43;
      this.ReportNameGroupBox.TabStop = false;
      // 
      // ReportNameLabl
      // 
      this.ReportNameLabl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
      this.ReportNameLabl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
      this.ReportNameLabl.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.ReportNameLabl.Location = new System.Drawing.Point(5, 15);
      this.ReportNameLabl.Name = "ReportNameLabl";
      this.ReportNameLabl.Size = new System.Drawing.Size(251, 40);
      this.ReportNameLabl.TabIndex = 21;
      this.ReportNameLabl.Text = "Transaction Log";
      this.ReportNameLabl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // CloseButton
      // 
      this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.CloseButton.Location = new System.Drawing.Point(189, 192);
      this.CloseButton.Name = "CloseButton";
      this.CloseButton.Size = new System.Drawing.Size(83, 25);
      this.CloseButton.TabIndex = 3;
      this.CloseButton.Text = "Close";
      // 
      // EndDateTimePicker
      // 
      this.EndDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.EndDateTimePicker.Checked = false;
      this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
      this.EndDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.EndDateTimePicker.Location = new System.Drawing.Point(99, 99);
      this.EndDateTimePicker.Name = "EndDateTimePicker";
      this.EndDateTimePicker.Size = new System.Drawing.Size(173, 20);
      this.EndDateTimePicker.TabIndex = 1;
      this.EndDateTimePicker.ValueChanged += new System.EventHandler(this.EndDateTimePicker_ValueChanged);
      // 
      // StartDateTimePicker
      // 
      this.StartDateTimePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.StartDateTimePicker.Checked = false;
      this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
      this.StartDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.StartDateTimePicker.Location = new System.Drawing.Point(99, 73);
      this.StartDateTimePicker.Name = "StartDateTimePicker";
      this.StartDateTimePicker.Size = new System.Drawing.Size(173, 20);
      this.StartDateTimePicker.TabIndex = 0;
      this.StartDateTimePicker.ValueChanged += new System.EventHandler(this.StartDateTimePicker_ValueChanged);
      // 
      // EndDateLabel
      // 
      this.EndDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.EndDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.EndDateLabel.Location = new System.Drawing.Point(23, 98);
      this.EndDateLabel.Name = "EndDateLabel";
      this.EndDateLabel.Size = new System.Drawing.Size(70, 20);
      this.EndDateLabel.TabIndex = 40;
      this.EndDateLabel.Text = "End Date :";
      this.EndDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // StartDateLabel
      // 
      this.StartDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.StartDateLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.StartDateLabel.Location = new System.Drawing.Point(23, 73);
      this.StartDateLabel.Name = "StartDateLabel";
      this.StartDateLabel.Size = new System.Drawing.Size(70, 20);
      this.StartDateLabel.TabIndex = 39;
      this.StartDateLabel.Text = "Start Date :";
      this.StartDateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // GenerateButton
      // 
      this.GenerateButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.GenerateButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.GenerateButton.Location = new System.Drawing.Point(99, 192);
      this.GenerateButton.Name = "GenerateButton";
      this.GenerateButton.Size = new System.Drawing.Size(84, 25);
      this.GenerateButton.TabIndex = 2;
      this.GenerateButton.Text = "Generate";
      this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
      // 
      // AccountLabel
      // 
      this.AccountLabel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
      this.AccountLabel.AutoSize = true;
      this.AccountLabel.Location = new System.Drawing.Point(41, 128);
      this.AccountLabel.Name = "AccountLabel";
      this.AccountLabel.Size = new System.Drawing.Size(53, 13);
      this.AccountLabel.TabIndex = 45;
      this.AccountLabel.Text = "Account :";
      this.AccountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // fennolioAccounts
      // 
      fennolioAccounts.AccountEnabled = true;
      fennolioAccounts.AllowEvent = false;
      fennolioAccounts.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      fennolioAccounts.Location = new Point(98, 125);
      fennolioAccounts.Name = "fennolioAccounts";
      fennolioAccounts.NewAdded = false;
      fennolioAccounts.Size = new Size(174, 25);
      fennolioAccounts.TabIndex = 46;
      // 
      // RevCentreLabel
      // 
      this.RevCentreLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.RevCentreLabel.AutoSize = true;
      this.RevCentreLabel.Location = new System.Drawing.Point(0, 156);
      this.RevCentreLabel.Name = "RevCentreLabel";
      this.RevCentreLabel.Size = new System.Drawing.Size(94, 13);
      this.RevCentreLabel.TabIndex = 47;
      this.RevCentreLabel.Text = "Revenue  Centre :";
      this.RevCentreLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.RevCentreLabel.Visible = false;
      // 
      // RevCentreComboBox
      // 
      this.RevCentreComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.RevCentreComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.RevCentreComboBox.FormattingEnabled = true;
      this.RevCentreComboBox.Location = new System.Drawing.Point(98, 153);
      this.RevCentreComboBox.Name = "RevCentreComboBox";
      this.RevCentreComboBox.Size = new System.Drawing.Size(174, 21);
      this.RevCentreComboBox.TabIndex = 48;
      this.RevCentreComboBox.Visible = false;
      // 
      // EffdateRadioBtn
      // 
      this.EffdateRadioBtn.AutoSize = true;
      this.EffdateRadioBtn.Checked = true;
      this.EffdateRadioBtn.Location = new System.Drawing.Point(274, 211);
      this.EffdateRadioBtn.Name = "EffdateRadioBtn";
      this.EffdateRadioBtn.Size = new System.Drawing.Size(106, 17);
      this.EffdateRadioBtn.TabIndex = 49;
      this.EffdateRadioBtn.TabStop = true;
      this.EffdateRadioBtn.Text = "By Effective date";
      this.EffdateRadioBtn.UseVisualStyleBackColor = true;
      // 
      // BnkdtRadioBtn
      // 
      this.BnkdtRadioBtn.AutoSize = true;
      this.BnkdtRadioBtn.Location = new System.Drawing.Point(274, 211);
      this.BnkdtRadioBtn.Name = "BnkdtRadioBtn";
      this.BnkdtRadioBtn.Size = new System.Drawing.Size(91, 17);
      this.BnkdtRadioBtn.TabIndex = 50;
      this.BnkdtRadioBtn.Text = "By Bank Date";
      this.BnkdtRadioBtn.UseVisualStyleBackColor = true;
      // 
      // CategoryComboBox
      // 
      this.CategoryComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.CategoryComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.CategoryComboBox.FormattingEnabled = true;
      this.CategoryComboBox.Location = new System.Drawing.Point(98, 177);
      this.CategoryComboBox.Name = "CategoryComboBox";
      this.CategoryComboBox.Size = new System.Drawing.Size(174, 21);
      this.CategoryComboBox.TabIndex = 51;
      this.CategoryComboBox.Visible = false;
      this.CategoryComboBox.SelectedIndexChanged += new System.EventHandler(this.CategoryComboBox_SelectedIndexChanged);
      // 
      // CategoryLabel
      // 
      this.CategoryLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.CategoryLabel.AutoSize = true;
      this.CategoryLabel.Location = new System.Drawing.Point(0, 180);
      this.CategoryLabel.Name = "CategoryLabel";
      this.CategoryLabel.Size = new System.Drawing.Size(55, 13);
      this.CategoryLabel.TabIndex = 52;
      this.CategoryLabel.Text = "Category :";
      this.CategoryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.CategoryLabel.Visible = false;
      // 
      // ProductComboBox
      // 
      this.ProductComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ProductComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ProductComboBox.FormattingEnabled = true;
      this.ProductComboBox.Location = new System.Drawing.Point(98, 207);
      this.ProductComboBox.Name = "ProductComboBox";
      this.ProductComboBox.Size = new System.Drawing.Size(174, 21);
      this.ProductComboBox.TabIndex = 53;
      this.ProductComboBox.Visible = false;
      // 
      // ProductLabel
      // 
      this.ProductLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ProductLabel.AutoSize = true;
      this.ProductLabel.Location = new System.Drawing.Point(0, 213);
      this.ProductLabel.Name = "ProductLabel";
      this.ProductLabel.Size = new System.Drawing.Size(50, 13);
      this.ProductLabel.TabIndex = 54;
      this.ProductLabel.Text = "Product :";
      this.ProductLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.ProductLabel.Visible = false;
      // 
      // FennolioTransaction
      // 
      this.AcceptButton = this.GenerateButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.CancelButton = this.CloseButton;
      this.ClientSize = new System.Drawing.Size(294, 228);
      this.Controls.Add(this.ProductLabel);
      this.Controls.Add(this.ProductComboBox);
      this.Controls.Add(this.CategoryLabel);
      this.Controls.Add(this.CategoryComboBox);
      this.Controls.Add(this.BnkdtRadioBtn);
      this.Controls.Add(this.EffdateRadioBtn);
      this.Controls.Add(this.ReportNameGroupBox);
      this.Controls.Add(this.CloseButton);
      this.Controls.Add(this.GenerateButton);
      this.Controls.Add(this.fennolioAccounts);
      this.Controls.Add(this.StartDateTimePicker);
      this.Controls.Add(this.EndDateTimePicker);
      this.Controls.Add(this.AccountLabel);
      this.Controls.Add(this.EndDateLabel);
      this.Controls.Add(this.StartDateLabel);
      this.Controls.Add(this.RevCentreComboBox);
      this.Controls.Add(this.RevCentreLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(300, 257);
      this.MinimizeBox = false;
      this.Name = "FennolioTransaction";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Report";
      this.ReportNameGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    // ----------------------------------------------------------------------
    // loadSalesTypes Routine - Fill the sales type list
    // ----------------------------------------------------------------------
    private void loadSalesTypes()
    {
      // Enum.GetValues returns the values sorted by numeric value, so items go All, SitDown,
      // TakeOut, Cash and each item's index equals its mID.
      foreach (SalesType salesType in System.Enum.GetValues(typeof(SalesType)))
      {
        ComboStruct cs;
        cs.mID = (int) salesType;
        // GetSalesTypeString gives the label the user sees; the report itself filters on the enum
        // value, not on this text.
        cs.mDesc = GetSalesTypeString(salesType);
        RevCentreComboBox.Items.Add(cs);
      }
    }

    private void loadRevenueCentres()
    {
      // The centres are read before the two placeholders are added but listed after them, so index
      // 0 is ALL and index 1 is None.
      List<SdlPosTerminals.POSItem> rev = SdlPosTerminals.LoadPOSRevenues();
      // ID -1 stands for all centres and -2 for terminals with no revenue group.
      // printRevenueCentreReport depends on both of these values.
      SdlPosTerminals.POSItem pos = new SdlPosTerminals.POSItem { ID = -1, name = "< ALL >" };
      RevCentreComboBox.Items.Add(pos);
      RevCentreComboBox.Text = "< ALL >";

      pos = new SdlPosTerminals.POSItem { ID = -2, name = "< None >" };
      RevCentreComboBox.Items.Add(pos);
      
      foreach (SdlPosTerminals.POSItem p in rev)
      {
        // pos is reused for each item, which works only because Items.Add stores a copy when
        // POSItem is a struct.
        pos.ID = p.ID;
        pos.name = p.name;
        RevCentreComboBox.Items.Add(pos);
      }
    }

    private void loadCategoryList()
    {
      // Categories are gathered in a list first so they can be sorted, then added behind the ALL
      // entry, which stays at index 0.
      List<SdlCache.ComboStruct> loadCategory = new List<SdlCache.ComboStruct>();
      SdlCache.ComboStruct cs = new SdlCache.ComboStruct();
      // Repainting is held from here to EndUpdate at the end, so the clear and refill draw once.
      CategoryComboBox.BeginUpdate();
      CategoryComboBox.Items.Clear();
      cs = new SdlCache.ComboStruct();
      cs.mDesc = "< ALL >";
      cs.mID = -1;
      CategoryComboBox.Items.Add(cs);
      // Selecting the first item here raises CategoryComboBox_SelectedIndexChanged, which runs
      // loadProductList while only ALL is in the list, so the product list is filled for every
      // category.
      CategoryComboBox.SelectedItem = cs;

      foreach (SdhProductType pt in SdlCache.ProductTypes)
      {
        // Inactive types and accommodation or conference types never reach the list, so the
        // revenue report can't be filtered on them.
        if (pt.IsActive && !pt.IsAccommodation && !pt.IsConference)
        {
          cs = new SdlCache.ComboStruct();
          // Shown as name, dash, description; a type named Bar with description Drinks shows as
          // "Bar - Drinks", and the sort below orders on this text.
          cs.mDesc = pt.Name + " - " + pt.Description;
          cs.mID = pt.ProductTypeID;
          loadCategory.Add(cs);
        }
      }
      // string.CompareTo compares with the current culture's rules, so the order follows the
      // user's culture rather than raw character codes.
      loadCategory.Sort(delegate(SdlCache.ComboStruct x, SdlCache.ComboStruct y)
      {
        return x.mDesc.CompareTo(y.mDesc);
      });
      foreach (SdlCache.ComboStruct c in loadCategory)
        CategoryComboBox.Items.Add(c);
      // Leaves ALL chosen once the sorted categories are in place behind it.
      CategoryComboBox.SelectedIndex = 0;
      CategoryComboBox.EndUpdate();
    }

    private void loadProductList()
    {
      // Products are gathered and sorted the same way as categories, behind an ALL entry with ID
      // -1 that the report reads as no product filter.
      List<SdlCache.ComboStruct> loadProduct = new List<SdlCache.ComboStruct>();
      SdlCache.ComboStruct cs = new SdlCache.ComboStruct();
      ProductComboBox.BeginUpdate();
      ProductComboBox.Items.Clear();
      cs = new SdlCache.ComboStruct();
      cs.mDesc = "< ALL >";
      cs.mID = -1;
      ProductComboBox.Items.Add(cs);
      ProductComboBox.SelectedItem = cs;
      int iId = 0;
      // Index 0 is "< ALL >". With it selected, iId stays 0 and products from every category are
      // listed.
      if (CategoryComboBox.SelectedIndex > 0)
      {
        // The category combo holds only SdlCache.ComboStruct items, so this cast matches what
        // loadCategoryList added.
        cs = (SdlCache.ComboStruct)CategoryComboBox.SelectedItem;
        iId = cs.mID;
      }
      foreach (SdhProduct p in SdlCache.Products)
      {
        // Inactive products are never offered, whatever category is chosen.
        if(p.IsActive)
        {
          if (iId <= 0 || p.ProductTypeID == iId)
          {
            cs = new SdlCache.ComboStruct();
            cs.mDesc = p.Name + " - " + p.Description;
            cs.mID = p.ProductID;
            loadProduct.Add(cs);
          }
        }
      }
      loadProduct.Sort(delegate(SdlCache.ComboStruct x, SdlCache.ComboStruct y)
      {
        return x.mDesc.CompareTo(y.mDesc);
      });

      // AddRange takes object[], hence the Cast; the sorted products land after the ALL entry in
      // one call.
      ProductComboBox.Items.AddRange(loadProduct.Cast<object>().ToArray());
      // Index 0 resets the product choice to ALL every time the category changes.
      ProductComboBox.SelectedIndex = 0;
      ProductComboBox.EndUpdate();
    }
    
    // ***********************************************************************
    // StartDateTimePicker_ValueChanged
    // ***********************************************************************
    private void StartDateTimePicker_ValueChanged(object sender, System.EventArgs e)
    {
      // Keeps the end date from falling before the start date.
      if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
      {
        EndDateTimePicker.Value = StartDateTimePicker.Value;
      }
    }

    // ***********************************************************************
    // EndDateTimePicker_ValueChanged
    // ***********************************************************************
    private void EndDateTimePicker_ValueChanged(object sender, System.EventArgs e)
    {
      // Same rule when the end date is edited: picking an end before the start snaps it back, so a
      // start of day 10 and an end of day 8 leave both on day 10.
      if (EndDateTimePicker.Value <= StartDateTimePicker.Value)
      {
        EndDateTimePicker.Value = StartDateTimePicker.Value;
      }
    }

    // ***********************************************************************
    // printRevenueCentreReport Routine
    // ***********************************************************************
    private void printRevenueCentreReport()
    {
      // With the database not active the routine returns before changing the cursor or making a
      // sheet.
      if (!SdlDB.SdlDB.Active)
        return;

      Cursor oldCursor;
      // The cursor in use is saved so it can be put back after the sheet is shown.
      oldCursor = Cursor;
      Cursor = Cursors.WaitCursor;
      mExcelView = new ClosedXML(ReportNameLabl.Text);
      mRow = mCol = 1;
      // Time of day from the picker is dropped, so the range starts at midnight.
      mStart = StartDateTimePicker.Value.Date;
      // The end is stretched to the last second of the chosen day, so that day's transactions are
      // included.
      mEnd = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

      mCol = 1;
      // Rows 1 to 3 hold the venue name, the title with the date range and the time the sheet was
      // made.
      mExcelView.setRowFontBold(mRow);
      mExcelView.setRowFontSize(mRow, 10);
      mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
      mRow++;
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      
      // mEnd.Date turns the 23:59:59 end back into the chosen day for the title, so both dates
      // read as whole days.
      mExcelView.setCellValue(mRow, mCol, ReportNameLabl.Text + "  -  " + mStart.Date.ToString("dd/MM/yyyy") + " to " + mEnd.Date.ToString("dd/MM/yyyy"));
      mRow++;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
      mRow++;
      mRow++;
      // The post-increment writes the note on this row and steps down; with the next line one
      // blank row is left before the headings.
      mExcelView.setCellValue(mRow++, mCol, "This report displays a list of all sale transactions (excluding Accommodation and Conference charges) which are effective between the user specified dates per revenue centre (as set up per Terminal). Use this report to measure your revenue for revenue groups.");
      mRow++;
      #region Report Heading /Title
      // The heading row lays out 16 columns: 1 to 8 are text, from centre to product, and 9 to 16
      // are figures. Widths, alignments and formats are set on whole columns, so they also apply
      // to the data rows written later.
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 13);
      mExcelView.setCellValue(mRow, mCol++, "Revenue Centre");

      mExcelView.setColWidth(mCol, 13);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Terminal Id");

      mExcelView.setColWidth(mCol, 22);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "User");

      mExcelView.setColWidth(mCol, 12);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "dd/MM/yyyy");
      mExcelView.setCellValue(mRow, mCol++, "Effective Date");

      mExcelView.setColWidth(mCol, 10);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Folio");

      mExcelView.setColWidth(mCol, 20);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Category");

      mExcelView.setColWidth(mCol, 20);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Sub Category");

      mExcelView.setColWidth(mCol, 22);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Product");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 8);
      mExcelView.setCellValue(mRow, mCol++, "Quantity");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 15);
      mExcelView.setCellValue(mRow, mCol++, "Cost Price / Unit (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 12);
      mExcelView.setCellValue(mRow, mCol++, "Unit Price (Incl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 12);
      mExcelView.setCellValue(mRow, mCol++, "Unit Price (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow, mCol++, "Total Sales (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow, mCol++, "Total Sales (Incl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 20);
      mExcelView.setCellValue(mRow, mCol++, "Gross Profit (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "0.00");
      mExcelView.setColWidth(mCol, 14);
      // The post-increment moves mRow to the first data row once the last heading is written.
      mExcelView.setCellValue(mRow++, mCol++, "Gross Profit % (Excl.)");
      #endregion

      mCol = 1;
      string cmd;
      try
      {
        // Columns come back in a fixed order the loop reads by index: 0 centre, 1 terminal, 2
        // user, 3 effective date, 4 folio, 5 category, 6 sub category, 7 comments, 8 quantity, 9
        // unit price, 10 amount less Tax1, 11 cost price, 12 amount less Tax1 less cost times
        // quantity, 13 a markup text, 14 tax percentage, 15 taxable flag, 16 amount less Tax1 per
        // unit, 17 amount. The centre is the revenue group of the row's terminal, and the category
        // falls back to the product's type when CategoryID finds none.
        cmd = 
          "SELECT (SELECT Name FROM SdlPOSRevenueCentres PR (NOLOCK) WHERE PR.POSRevenueId = ((CASE WHEN T.POSTerminalIDs IS NULL THEN (SELECT RevGroup FROM SdPOSTerminals PTS WHERE PTS.TerminalNo = T.TerminalID) ELSE (SELECT RevGroup FROM SdPOSTerminals PTS WHERE PTS.TerminalNo = T.POSTerminalIDs) END))) AS RevenueCentre," +
          "T.POSTerminalIds," + 
          "LTRIM((SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM SdUsers U WITH (NOLOCK) WHERE U.UserId = T.UserId)) AS Users," +
          "T.DateEffective," +
          "T.ReservationId," +
          "ISNULL((SELECT Name FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = T.CategoryID), " +
          "(SELECT Name FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = (SELECT ProductTypeId FROM SdlProducts P WHERE P.ProductId=T.ProductId))) AS Category," +
          "(SELECT Name FROM SdlSubCategories SC WITH (NOLOCK) WHERE SC.SubCategoryID = T.SubCategoryID) AS SubCategory," +
          "T.Comments," +
          "T.Quantity," +
          "T.UnitPrice," +
          "(T.Amount - T.Tax1)," +
          "T.CostPrice," +
          "(T.Amount - T.Tax1) - (T.CostPrice * T.Quantity)," +
          "ISNULL(CAST((((T.Amount / NULLIF((T.CostPrice * T.Quantity), 0)) - 1) * 100) AS NVARCHAR) + '%', 'No Cost Price')," +
          "(SELECT tx.Percentage FROM SdlTaxes tx (NOLOCK) WHERE tx.TaxID = (SELECT pt.TaxID FROM SxProductTypeTax pt (NOLOCK) WHERE pt.ProductTypeID = T.CategoryID))," +
          "(SELECT p.IsTaxable FROM SdlProducts p (NOLOCK) WHERE p.ProductID = T.ProductID)," +
          "((T.Amount - T.Tax1) / NULLIF(T.Quantity, 0))," +
          "T.Amount " +
        "FROM SdTransactions T WITH (NOLOCK) " +
        "WHERE T.DateEffective>=@Start AND T.DateEffective<=@End AND T.ProductId IS NOT NULL AND T.Cancel_TransactionId IS NULL";

        // For this report the combo holds only POSItem values added by loadRevenueCentres, so this
        // cast matches.
        SharedUtils.SdlPosTerminals.POSItem pos = (SharedUtils.SdlPosTerminals.POSItem)RevCentreComboBox.SelectedItem;
        // IDs 1 and up select one revenue centre, -2 selects terminals with no revenue group
        // (RevGroup 0), and -1 ("< ALL >") adds no filter. A terminal is matched on
        // POSTerminalIds, or on TerminalID when that is null.
        if (pos.ID > 0)
        {
          // The centre's ID goes in twice, once for each way a row can name its terminal.
          cmd += " AND ((T.POSTerminalIds IS NULL AND T.TerminalID IN (SELECT TerminalNo FROM SdPOSTerminals (NOLOCK) WHERE RevGroup = " + SdlDB.SdlDB.SQLSetIdParm(pos.ID) + "))  OR (T.POSTerminalIds IN (SELECT TerminalNo FROM SdPOSTerminals (NOLOCK) WHERE RevGroup = " + SdlDB.SdlDB.SQLSetIdParm(pos.ID) + ")))" + " ";
        }
        else if(pos.ID == -2)
        {
          cmd = cmd + " AND ((T.POSTerminalIds IS NULL AND T.TerminalID IN (SELECT TerminalNo FROM SdPOSTerminals (NOLOCK) WHERE RevGroup = 0))  OR (T.POSTerminalIds IN (SELECT TerminalNo FROM SdPOSTerminals (NOLOCK) WHERE RevGroup = 0))) ";
        }
        // The category combo holds SdlCache.ComboStruct items, with -1 standing for ALL.
        SdlCache.ComboStruct cs = (SdlCache.ComboStruct)CategoryComboBox.SelectedItem;
        // A category or product ID of -1 stands for "< ALL >", so no filter is added.
        if (cs.mID > 0)
        {
          // The category filter goes through the product's ProductTypeID, while the Category
          // column prefers T.CategoryID, so the shown category comes from a different lookup than
          // the filter.
          cmd = cmd + " AND T.ProductID IN (SELECT P.ProductId FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeID = " + cs.mID + ")";
        }
        else
        {
          cmd = cmd + " AND T.ProductID IS NOT NULL";
        }
        cs = (SdlCache.ComboStruct)ProductComboBox.SelectedItem;
        if (cs.mID > 0)
        {
          // Product and category filters apply together; the product list is built from the chosen
          // category, so a product picked from it belongs to that category.
          cmd = cmd + " AND T.ProductID = " + cs.mID;
        }
        // Sorting by RevenueCentre first is what lets the loop close a subtotal each time the
        // centre name changes; the later keys only order rows within a centre.
        cmd = cmd + " ORDER BY RevenueCentre,T.POSTerminalIds,Category,SubCategory,T.Comments,T.DateEffective";

        // Starts empty so the first row always counts as a change of centre; a blank centre is
        // labelled "< None >", so no row's label is ever empty.
        string first = "";
        List<DBParam> dbps = new List<DBParam>();
        // Both bounds are inclusive, since the WHERE uses >= @Start and <= @End, which is why mEnd
        // stops at 23:59:59 of the end day.
        DBParam dbp = new DBParam { Name = "@Start", DBType = System.Data.DbType.DateTime, Value = mStart };
        dbps.Add(dbp);
        dbp = new DBParam { Name = "@End", DBType = System.Data.DbType.DateTime, Value = mEnd };
        dbps.Add(dbp);
        DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet2(cmd, dbps));

        // Grand totals take each group's figures when that group's subtotal is written, not row by
        // row.
        decimal quantityAll = 0;
        decimal costPriceAll = 0;
        decimal unitPriceInclAll = 0;
        decimal unitPriceExclAll = 0;
        decimal totalSalesExclAll = 0;
        decimal totalSalesInclAll = 0;
        decimal grossProfitAll = 0;

        // Running figures for the current centre, cleared after each subtotal.
        decimal quantity = 0;
        decimal costPrice = 0;
        decimal unitPriceIncl = 0;
        decimal unitPriceExcl = 0;
        decimal totalSalesExcl = 0;
        decimal totalSalesIncl = 0;
        decimal grossProfit = 0;

        // These are fixed column numbers for the total rows. They must stay in step with the
        // heading order above, where "Total:" sits in the Product column and the figures start at
        // Quantity.
        int TOTAL_CELL_VAL = 8;
        int FZ_QUANTITY_CELL_VAL = 9;
        int FZ_COSTPRICE_CELL_VAL = 10;
        int FZ_UNITPRICE_INCL_CELL_VAL = 11;
        int FZ_UNITPRICE_EXCL_CELL_VAL = 12;
        int FZ_SALES_CELL_VAL = 13;
        int FZ_SALES_TAX_CELL_VAL = 14;
        int FZ_GROSSPROFIT_CELL_VAL = 15;
        int FZ_GROSSPROFIT_PERCENT_CELL_VAL = 16;

        bool bFirstTime = false;
        foreach (DataRow r in dt.Rows)
        {
          mCol = 1;
          string revenueCentre = SdlDB.SdlDB.SQLGetString(r[0]) == "" ? "< None >" : SdlDB.SdlDB.SQLGetString(r[0]).Trim();
          // Rows arrive sorted by revenue centre. A change in centre closes the previous group
          // with a subtotal row, and bFirstTime stops a subtotal from being written before the
          // first group.
          if (revenueCentre != first)
          {
            if (bFirstTime)
            {
              // The subtotal goes on the current row, right under the group's last data row,
              // before this row's own data is written two rows lower.
              mExcelView.setRowFontBold(mRow);
              mExcelView.setCellAlignment(mRow, TOTAL_CELL_VAL, HorizontalAlignment.Right);
              mExcelView.setCellValue(mRow, TOTAL_CELL_VAL, "Total: ");
              mExcelView.setCellFormat(mRow, FZ_QUANTITY_CELL_VAL, "0");
              mExcelView.setColFormat(FZ_COSTPRICE_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setColFormat(FZ_UNITPRICE_INCL_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setColFormat(FZ_UNITPRICE_EXCL_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setColFormat(FZ_SALES_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setColFormat(FZ_SALES_TAX_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setColFormat(FZ_GROSSPROFIT_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellFormat(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, " 0.00 % ");

              mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_CELL_VAL, grossProfit);
              mExcelView.setCellValue(mRow, FZ_QUANTITY_CELL_VAL, quantity);
              mExcelView.setCellValue(mRow, FZ_COSTPRICE_CELL_VAL, costPrice);
              mExcelView.setCellValue(mRow, FZ_UNITPRICE_INCL_CELL_VAL, unitPriceIncl);
              mExcelView.setCellValue(mRow, FZ_UNITPRICE_EXCL_CELL_VAL, unitPriceExcl);
              mExcelView.setCellValue(mRow, FZ_SALES_CELL_VAL, totalSalesExcl);
              mExcelView.setCellValue(mRow, FZ_SALES_TAX_CELL_VAL, totalSalesIncl);
              mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, getGpPercentage(grossProfit, totalSalesExcl));

              // The closed group's figures roll into the grand totals, then the group figures are
              // cleared for the next centre.
              grossProfitAll += grossProfit;
              quantityAll += quantity;
              costPriceAll += costPrice;
              unitPriceInclAll += unitPriceIncl;
              unitPriceExclAll += unitPriceExcl;
              totalSalesExclAll += totalSalesExcl;
              totalSalesInclAll += totalSalesIncl;

              grossProfit = 0;
              quantity = 0;
              costPrice = 0;
              unitPriceIncl = 0;
              unitPriceExcl = 0;
              totalSalesExcl = 0;
              totalSalesIncl = 0;

              // Two steps leave one blank row between the subtotal and the next centre's first
              // row.
              mRow++;
              mRow++;
            }
            else
            {
              bFirstTime = true;
            }
            first = revenueCentre;
          }
          int value = SdlDB.SdlDB.SQLGetId(r[4]);
          // Worked row: amount 115.00, Tax1 15.00, quantity 2 and cost 30.00 give column 10 =
          // 100.00, column 17 = 115.00, column 12 = 100.00 - 60.00 = 40.00 and column 16 = 50.00;
          // the GP % cell then shows 40.00 / 100.00 * 100 = 40.
          decimal totalval = SdlDB.SdlDB.SQLGetDecimal(r[10]);
          decimal totalValIncl = SdlDB.SdlDB.SQLGetDecimal(r[17]);
          decimal grossProfitTotal = SdlDB.SdlDB.SQLGetDecimal(r[12]);
          decimal costVal = SdlDB.SdlDB.SQLGetDecimal(r[11]);
          decimal taxPercent = SdlDB.SdlDB.SQLGetDecimal(r[14]);
          bool taxable = SdlDB.SdlDB.SQLGetBoolean(r[15]);
          decimal unitval = SdlDB.SdlDB.SQLGetDecimal(r[16]);
          decimal quantityVal = SdlDB.SdlDB.SQLGetDecimal(r[8]);
          // The return value is not used, so this call changes none of the values written below.
          SdlCache.CalculateAmountsFromPriceExcl(totalval, costVal, taxPercent, taxable);

          mExcelView.setCellValue(mRow, mCol++, revenueCentre);
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[1]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[2]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[3]));
          // A folio id above zero is written as text; anything else leaves the Folio cell blank.
          mExcelView.setCellValue(mRow, mCol++, (value > 0) ? value.ToString() : "");
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[5]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[6]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[7]));
          mExcelView.setCellValue(mRow, mCol++, quantityVal);
          // Each figure column gets the sheet's currency format before its value, replacing the
          // 0.00 format the heading set; cost is column 10 and the money columns run to 15, while
          // GP % in column 16 keeps 0.00.
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, mCol++, costVal);
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          // Query column 9, T.UnitPrice, fills the Unit Price (Incl.) column; query column 16
          // fills Unit Price (Excl.) next to it.
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDecimal(r[9]));
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, mCol++, unitval);
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, mCol++, totalval);
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, mCol++, totalValIncl);
          mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, mCol++, grossProfitTotal);
          // Each row's GP is scaled by 100 here, but the subtotals below pass the raw fraction to
          // a cell with a % format.
          mExcelView.setCellValue(mRow, mCol++, getGpPercentage(grossProfitTotal, totalval) * 100);

          // Unit prices are added up like totals, so the unit price cells on a total row are sums
          // of the rows' prices, not averages.
          quantity += SdlDB.SdlDB.SQLGetDecimal(r[8]);
          costPrice += costVal;
          unitPriceIncl += SdlDB.SdlDB.SQLGetDecimal(r[9]);
          unitPriceExcl += SdlDB.SdlDB.SQLGetDecimal(r[16]);
          totalSalesExcl += totalval;
          totalSalesIncl += totalValIncl;
          grossProfit += grossProfitTotal;

          mRow++;
        }

        // The last group has no later change of centre to trigger its subtotal, so it is written
        // here. With no rows at all, only the grand total row is written.
        if (dt.Rows.Count > 0)
        {
          // mCol starts at the Product column, 8, and steps through 9 to 16 only to set formats;
          // the values go in by the fixed column numbers below.
          mCol = 8;
          mExcelView.setRowFontBold(mRow);
          mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
          mExcelView.setCellValue(mRow, mCol++, "Total: ");
          mExcelView.setCellFormat(mRow, mCol++, "0");
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
          mExcelView.setCellFormat(mRow, mCol++, "0.00 % ");

          mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_CELL_VAL, grossProfit);
          mExcelView.setCellValue(mRow, FZ_QUANTITY_CELL_VAL, quantity);
          mExcelView.setCellValue(mRow, FZ_COSTPRICE_CELL_VAL, costPrice);
          mExcelView.setCellValue(mRow, FZ_UNITPRICE_INCL_CELL_VAL, unitPriceIncl);
          mExcelView.setCellValue(mRow, FZ_UNITPRICE_EXCL_CELL_VAL, unitPriceExcl);
          mExcelView.setCellValue(mRow, FZ_SALES_CELL_VAL, totalSalesExcl);
          mExcelView.setCellValue(mRow, FZ_SALES_TAX_CELL_VAL, totalSalesIncl);
          mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, getGpPercentage(grossProfit, totalSalesExcl));

          grossProfitAll += grossProfit;
          quantityAll += quantity;
          costPriceAll += costPrice;
          unitPriceInclAll += unitPriceIncl;
          unitPriceExclAll += unitPriceExcl;
          totalSalesExclAll += totalSalesExcl;
          totalSalesInclAll += totalSalesIncl;
        }
        // With data this puts the grand total right under the last subtotal; with no rows it
        // leaves one empty row under the headings and shows zeros, since getGpPercentage(0, 0) is
        // 0.
        mRow++;
        mCol = 8;
        mExcelView.setRowFontBold(mRow);
        mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Right);
        mExcelView.setCellValue(mRow, mCol++, "Grand Total :");
        mExcelView.setCellFormat(mRow, mCol++, "0");
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setColFormat(mCol++, mExcelView.getCurrencyFormat());
        mExcelView.setCellFormat(mRow, mCol++, "0.00 % ");
        
        mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_CELL_VAL, grossProfitAll);
        mExcelView.setCellValue(mRow, FZ_QUANTITY_CELL_VAL, quantityAll);
        mExcelView.setCellValue(mRow, FZ_COSTPRICE_CELL_VAL, costPriceAll);
        mExcelView.setCellValue(mRow, FZ_UNITPRICE_INCL_CELL_VAL, unitPriceInclAll);
        mExcelView.setCellValue(mRow, FZ_UNITPRICE_EXCL_CELL_VAL, unitPriceExclAll);
        mExcelView.setCellValue(mRow, FZ_SALES_CELL_VAL, totalSalesExclAll);
        mExcelView.setCellValue(mRow, FZ_SALES_TAX_CELL_VAL, totalSalesInclAll);
        mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, getGpPercentage(grossProfitAll, totalSalesExclAll));
      }
      catch (Exception ex)
      {
        // Any failure is wrapped with a fixed message and thrown on to the caller, so the sheet is
        // not shown.
        throw new Exception("Could not run report", ex);
      }
      // Shown only after the whole sheet is written; the saved cursor is then put back.
      mExcelView.showExcel();
      Cursor = oldCursor;
    }

    // ***********************************************************************
    // getGpPercentage Routine
    // ***********************************************************************
    private decimal getGpPercentage(decimal pGpAmount, decimal pSalesExcl)
    {
      // A zero sales total gives a result of 0, which avoids dividing by zero.
      if (pGpAmount == 0 || pSalesExcl == 0)
        return 0;

      // Returns a fraction, not a percentage: a GP of 40 on sales of 100 gives 0.4, which a 0.00 %
      // cell format shows as 40.00 %.
      return pGpAmount / pSalesExcl;
    }

    // ***********************************************************************
    // printReport Routine
    // ***********************************************************************
    private void printReport()
    {
      // Same guard as the other print routines: nothing happens unless the database is active.
      if (!SdlDB.SdlDB.Active)
        return;

      Cursor oldCursor;
      oldCursor = Cursor;
      Cursor = Cursors.WaitCursor;
      mExcelView = new ClosedXML(ReportNameLabl.Text);
      mRow = mCol = 1;
      mStart = StartDateTimePicker.Value.Date;
      // Both the transaction log and the rate report read these; the rate report uses only mStart.
      mEnd = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setRowFontSize(mRow, 10);
      mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
      mRow++;
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      // The rate report's title names the account when one is chosen and shows no dates; every
      // other kind shows the date range.
      if (mReportName == FennolioTransactionReportName.RatesForReservation)
        mExcelView.setCellValue(mRow, mCol, ReportNameLabl.Text + (fennolioAccounts.AccountID>0? " for " +SdlCache.GetAccountName(fennolioAccounts.AccountID) : ""));
      else
        mExcelView.setCellValue(mRow, mCol, ReportNameLabl.Text + "  -  " + mStart.Date.ToString("dd/MM/yyyy") + " to " + mEnd.Date.ToString("dd/MM/yyyy"));
      mRow++;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
      mRow++; mRow++;
      // The transaction log adds a two-line note; the post-increment on the second line and the
      // mRow++ after it leave one blank row before the headings.
      if (mReportName == FennolioTransactionReportName.TransactionLog)
      {
        mExcelView.setCellValue(mRow, mCol, "This report generates a list of all the transactions that were created in the user specified time period.");
        mRow++;
        mExcelView.setCellValue(mRow++, mCol, "Cancelled or reversed transaction items are displayed in red on the report, all active transactions are displayed in black. ");
        mRow++;
      }

      if (mReportName == FennolioTransactionReportName.RatesForReservation)
      {
        mExcelView.setCellValue(mRow, mCol, "This report displays all rate tables that have been used on reservations and then calculates the percentage each contributed to the total income generated for a month.");
        mRow++;
        mExcelView.setCellValue(mRow, mCol, "Accommodation income was used as the only criteria when doing the calculation. The report produces a 12 month running figure starting from the month selected.");
        mRow++;
        mExcelView.setCellValue(mRow++, mCol, "Past and future performance can thus be measured.");
        mRow++;
        #region Rate Table
        mCol = 1;
        mExcelView.setColFontBold(mCol);
        mExcelView.setColWidth(mCol++, 25);
        mExcelView.setRowFontBold(mRow);
        // The header row gets a month-year format and each month is also written as text from
        // mStart.AddMonths, so a start in any month gives that month and the eleven after it.
        mExcelView.setRowFormat(mRow, "MMM yyyy");
        mExcelView.setRowAlignment(mRow, HorizontalAlignment.Center);
        // Twelve month columns, 2 to 13, follow the name column, and Total lands in column 14.
        for (int i = 0; i < 12; i++)
        {
          mExcelView.setColWidth(mCol, 10);
          mExcelView.setCellValue(mRow, mCol++, mStart.AddMonths(i).ToString("MMM yyyy"));
        }
        mExcelView.setColWidth(mCol, 10);
        mExcelView.setCellValue(mRow++, mCol, "Total");

        // With no rate names cached, only the header row is written and no query runs.
        if (SdlCache.RateNames != null)
        {
          List<rateInfo> rateArr = new List<rateInfo>();
          foreach (SdhRateName rateName in SdlCache.RateNames)
          {
            // Inactive rate names get no row of their own; their pax are counted in the Inactive
            // row.
            if (!rateName.IsActive)
              continue;
            rateInfo ri = new rateInfo();
            ri.Name = rateName.Name;
            ri.RatenameID = rateName.RateNameID;
            // Each rate starts with twelve zero slots, one per month offset.
            ri.Months = new List<int>();
            for (int i = 0; i < 12; i++)
              ri.Months.Add(0);
            rateArr.Add(ri);
          }
          // RatenameID 0 never equals an id that passes the > 0 test below, so this row fills only
          // through the not-found path.
          rateInfo inactive = new rateInfo();
          {
            inactive.Name = "Inactive";
            inactive.RatenameID = 0;
            inactive.Months = new List<int>();
          }
          for (int i = 0; i < 12; i++)
            inactive.Months.Add(0);
          rateArr.Add(inactive);
          try
          {
            List<DBParam> dbps = new List<DBParam>();
            // @Date is the picked day itself, which can fall mid-month.
            DBParam dbp = new DBParam() { Name = "@Date", DBType = System.Data.DbType.DateTime, Value = mStart.Date };
            dbps.Add(dbp);
            // The picker's AccountID is passed as is, even when no account is chosen.
            dbp = new DBParam() { Name = "@AccID", DBType = System.Data.DbType.Int32, Value = fennolioAccounts.AccountID };
            dbps.Add(dbp);
            DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSetStoredProcedure2("RateOccupancy", dbps));
            foreach (DataRow r in dt.Rows)
            {
              int rateNameId = SdlDB.SdlDB.SQLGetId(r[0]);
              // Rows with a rate name id of zero or less are ignored and count toward no month.
              if (rateNameId > 0)
              {
                // The stored procedure returns rate name id, month offset and pax. The offset is
                // used directly as an index into the 12 month slots, so it must fall between 0 and
                // 11.
                int iDate = Convert.ToInt32(r[1]);
                int iPax = Convert.ToInt32(r[2]);
                bool found = false;
                // Linear search; the Inactive row is last and has id 0, so it never matches here.
                for (int j = 0; j < rateArr.Count; j++)
                {
                  if (rateArr[j].RatenameID == rateNameId)
                  {
                    found = true;
                    // rateArr[j] hands back a copy of the struct, but that copy shares the same
                    // Months list, so the added pax stay in rateArr.
                    rateArr[j].Months[iDate] += iPax;
                    break;
                  }
                }
                // Pax for a rate name that is not among the active ones goes to the "Inactive"
                // row, which is always added last.
                if (!found)
                {
                  rateArr[rateArr.Count - 1].Months[iDate] += iPax;
                }
              }
            }
          }
          catch (Exception ex)
          {
            throw new Exception("Could not run report", ex);
          }
          List<int> totalPaxes = new List<int>();

          // totalPaxes[j] ends as the pax of all rows for month j, the Inactive row included;
          // these are the denominators of each share below.
          foreach (rateInfo ri in rateArr)
            for (int j = 0; j < 12; j++)
            {
              // totalPaxes grows on the first rate pass, which gives one slot per month, 12 in
              // all.
              if (totalPaxes.Count == j)
                totalPaxes.Add(0);
              totalPaxes[j] += ri.Months[j];
            }

          decimal value = 0;
          decimal totalPercentage = 0;
          foreach (rateInfo ri in rateArr)
          {
            mCol = 1;
            // Reset per rate so each Total cell averages only its own row.
            totalPercentage = 0;
            mExcelView.setCellValue(mRow, mCol++, ri.Name);
            for (int j = 0; j < 12; j++)
            {
              // A month with no pax at all divides by 1 in getPercentage, so every share that
              // month is 0 rather than an error.
              value = getPercentage(ri.Months[j], totalPaxes[j]);
              totalPercentage = totalPercentage + value;
              mExcelView.setCellValue(mRow, mCol++, value);
            }
            // The format and centring are set on the whole row after its values, so they cover the
            // name and Total cells as well.
            mExcelView.setRowFormat(mRow, "0.0%");
            mExcelView.setRowAlignment(mRow, HorizontalAlignment.Center);
            // The Total column is the plain mean of the 12 monthly shares, not a weighted one. For
            // example, 50% in one month and 0% in the other eleven gives about 4.2%.
            mExcelView.setCellValue(mRow, mCol, (totalPercentage / 12));
            mCol++;
            mRow++;
          }

          mExcelView.setColAlignment(1, HorizontalAlignment.Left);
        }
        #endregion
      }
      else
      {
        #region Report Heading /Title
        // The log lays out 16 columns, from TransactionID to GL Account, in the order the loop
        // below writes them.
        mCol = 1;
        mExcelView.setRowFontBold(mRow);
        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
        mExcelView.setColWidth(mCol, 13);
        mExcelView.setCellValue(mRow, mCol++, "TransactionID");

        mExcelView.setColWidth(mCol, 20);
        mExcelView.setColFormat(mCol, "dd/MM/yyyy HH:mm:ss");
        mExcelView.setCellValue(mRow, mCol++, "Created");

        mExcelView.setColWidth(mCol, 10);
        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
        mExcelView.setCellValue(mRow, mCol++, "Effective");

        mExcelView.setColWidth(mCol, 10);
        mExcelView.setColFormat(mCol, "dd/MM/yyyy");
        mExcelView.setCellValue(mRow, mCol++, "Bank Date");

        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
        mExcelView.setColWidth(mCol, 10);
        mExcelView.setCellValue(mRow, mCol++, "Code");

        mExcelView.setColWidth(mCol, 20);
        mExcelView.setCellValue(mRow, mCol++, "Comment");

        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
        mExcelView.setColWidth(mCol, 8);
        mExcelView.setCellValue(mRow, mCol++, "Folio");

        mExcelView.setColWidth(mCol, 20);
        mExcelView.setCellValue(mRow, mCol++, "Account");

        mExcelView.setColWidth(mCol, 10);
        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
        mExcelView.setCellValue(mRow, mCol++, "Tax");

        mExcelView.setColWidth(mCol, 10);
        mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
        mExcelView.setCellValue(mRow, mCol++, "Amount");

        mExcelView.setColWidth(mCol, 12);
        mExcelView.setCellValue(mRow, mCol++, "Forex Amount");

        mExcelView.setColWidth(mCol, 15);
        mExcelView.setCellValue(mRow, mCol++, "Created By");

        mExcelView.setColWidth(mCol, 15);
        mExcelView.setCellValue(mRow, mCol++, "Edit/Cancel By");

        mExcelView.setColWidth(mCol, 18);
        mExcelView.setCellValue(mRow, mCol++, "Edit/Cancel Reason");

        mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
        mExcelView.setColWidth(mCol, 13);
        mExcelView.setCellValue(mRow, mCol++, "Cancel LinkID");

        mExcelView.setColWidth(mCol, 15);
        mExcelView.setCellValue(mRow, mCol++, "GL Account");

        #endregion

        mRow++;

        mCol = 1;
        try
        {
          // Columns come back by index: 0 id, 1 created, 2 effective, 3 bank date, 4 to 7 the
          // product, levy, payment type and expense names, 8 comments, 9 folio, 10 account, 11
          // Tax1, 12 amount, 13 forex amount, 14 creator, 15 editor, 16 change reason, 17 cancel
          // link, 18 revenue centre, 19 POS receipt, 20 forex currency id, 21 to 24 the four
          // source ids and 25 to 28 their GL accounts. Rows are picked by creation time, not
          // effective date, and the account table name comes from GetSharedTableName.
          string cmd = "SELECT  SdTransactions.TransactionID, SdTransactions.DateCreated, SdTransactions.DateEffective, SdTransactions.BankDate, (SELECT SdlProducts.Name FROM SdlProducts (NOLOCK) WHERE SdlProducts.ProductID = SdTransactions.ProductID AND SdTransactions.ProductID IS NOT NULL) AS Product, (SELECT SdlLevies.Name FROM SdlLevies (NOLOCK) WHERE SdlLevies.LevyID = SdTransactions.LevyID AND SdTransactions.LevyID IS NOT NULL) AS Levy, (SELECT SdlPaymentTypes.Name FROM SdlPaymentTypes (NOLOCK) WHERE SdlPaymentTypes.PaymentTypeID = SdTransactions.PaymentTypeID AND SdTransactions.PaymentTypeID IS NOT NULL) AS Payment, (SELECT SdlExpenseTypes.Name FROM SdlExpenseTypes (NOLOCK) WHERE SdlExpenseTypes.ExpenseTypeID = SdTransactions.ExpenseTypeID AND SdTransactions.ExpenseTypeID IS NOT NULL) AS Expense, SdTransactions.Comments, SdTransactions.ReservationID, (SELECT " + SdlCache.GetSharedTableName("SdAccounts") + ".Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = SdTransactions.AccountID AND SdTransactions.AccountID IS NOT NULL ) AS Account, (SdTransactions.Tax1), SdTransactions.Amount, SdTransactions.ForexAmount, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdTransactions.UserID) AS UserName, (SELECT (SdUsers.Lastname + ' ' + SdUsers.Firstname) FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdTransactions.Change_UserID AND SdTransactions.Change_UserID IS NOT NULL) AS EditUser, SdTransactions.ChangeReason, SdTransactions.Cancel_TransactionID, (SELECT Name FROM SdlPOSRevenueCentres (NOLOCK) WHERE SdTransactions.POSRevenueID = SdlPOSRevenueCentres.POSRevenueID), SdTransactions.POSReceipt, ForexCurrencyID, SdTransactions.ProductID, SdTransactions.LevyID, SdTransactions.PaymentTypeID, SdTransactions.ExpenseTypeID, (SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.ProductID=SdTransactions.ProductID), (SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.LevyID=SdTransactions.LevyID), (SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.PaymentTypeID=SdTransactions.PaymentTypeID), (SELECT TOP 1 SdlGLCodes.GLAccount FROM SdlGLCodes (NOLOCK) WHERE SdlGLCodes.ExpenseTypeID=SdTransactions.ExpenseTypeID) FROM SdTransactions (NOLOCK) WHERE SdTransactions.DateCreated>=@Start AND SdTransactions.DateCreated<=@End";
          // An AccountID of zero or below adds no account filter, so every account is listed.
          if (fennolioAccounts.AccountID > 0)
            cmd += " AND SdTransactions.AccountID = " + SdlDB.SdlDB.SQLSetIdStr(fennolioAccounts.AccountID);
          // Rows come in creation order, matching the Created column.
          cmd += " ORDER BY SdTransactions.DateCreated";
          List<DBParam> dbps = new List<DBParam>();
          DBParam dbp = new DBParam { Name = "@Start", DBType = System.Data.DbType.DateTime, Value = mStart };
          dbps.Add(dbp);
          dbp = new DBParam { Name = "@End", DBType = System.Data.DbType.DateTime, Value = mEnd };
          dbps.Add(dbp);
          DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet2(cmd, dbps));
          // Currencies are loaded once before the loop and looked up per row by the id in column
          // 20.
          List<SdhCurrency> sdcc = SdlDB.SdlDB.DBServer.LoadAllCurrencies();
          foreach (DataRow r in dt.Rows)
          {
            mCol = 1;
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetId(r[0]));
            // Dates are written as already formatted strings in fixed day-month-year order.
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[1]).ToString("dd/MM/yyyy HH:mm:ss"));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[2]).ToString("dd/MM/yyyy"));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[3]).ToString("dd/MM/yyyy"));
            // Only non-empty names are written, so each row's Code column holds whichever of
            // product, levy, payment or expense is set. If more than one is set, the later columns
            // shift right.
            if (SdlDB.SdlDB.SQLGetString(r[4]) != "")
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[4]));
            if (SdlDB.SdlDB.SQLGetString(r[5]) != "")
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[5]));
            if (SdlDB.SdlDB.SQLGetString(r[6]) != "")
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[6]));
            if (SdlDB.SdlDB.SQLGetString(r[7]) != "")
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[7]));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[8]));
            // A folio id of -1 leaves the cell blank; any other value, 0 included, is written as
            // text.
            mExcelView.setCellValue(mRow, mCol++,SdlDB.SdlDB.SQLGetId(r[9]) != -1? SdlDB.SdlDB.SQLGetId(r[9]).ToString(): "");
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[10]));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDecimal(r[11]));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDecimal(r[12]));
            mExcelView.setCellValue(mRow, mCol, (SdlDB.SdlDB.SQLGetDecimal(r[13]) == 0) ? 0 : SdlDB.SdlDB.SQLGetDecimal(r[13]));
            SdhCurrency sdc = SdlCache.GetCurrency(SdlDB.SdlDB.SQLGetId(r[20]), sdcc);
            // mCol advances only after the format is applied, so the currency format lands on the
            // forex cell just written; a currency that isn't found gives an empty symbol.
            mExcelView.setCellFormat(mRow, mCol++, mExcelView.getCurrencyFormat(sdc != null ? sdc.Symbol : ""));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[14]));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[15]));
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[16]));
            // The cancel link uses the same -1 blank rule as the folio.
            mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetId(r[17]) != -1? SdlDB.SdlDB.SQLGetId(r[17]).ToString(): "");
            // The GL account shown is taken from the first of product, levy, payment type or
            // expense type that is set on the row.
            if (SdlDB.SdlDB.SQLGetId(r[21]) > 0)
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[25]));
            else if (SdlDB.SdlDB.SQLGetId(r[22]) > 0)
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[26]));
            else if (SdlDB.SdlDB.SQLGetId(r[23]) > 0)
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[27]));
            else if (SdlDB.SdlDB.SQLGetId(r[24]) > 0)
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[28]));
            // A row with a cancel link is shown in red.
            if (SdlDB.SdlDB.SQLGetId(r[17]) > 0)
              mExcelView.setRowFontColor(mRow, Color.Red);
            mRow++;
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Could not run report", ex);
        }
      }
      mExcelView.showExcel();
      Cursor = oldCursor;
    }

    private void printCashFlowForecastReport()
    {
      // Same active-database guard as the other print routines.
      if (!SdlDB.SdlDB.Active)
        return;

      Cursor oldCursor;
      oldCursor = Cursor;
      Cursor = Cursors.WaitCursor;
      mExcelView = new ClosedXML(ReportNameLabl.Text);
      mRow = mCol = 1;
      mStart = StartDateTimePicker.Value.Date;
      mEnd = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);
      mCol = 1;
      // This report marks its top rows with font size 11 rather than bold.
      mExcelView.setRowFontSize(mRow, 11);
      mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
      mRow++;
      mCol = 1;
      mExcelView.setRowFontSize(mRow, 11);
      mExcelView.setCellValue(mRow, mCol, ReportNameLabl.Text + " for period " + mStart.Date.ToString("dd/MM/yyyy") + " to " + mEnd.Date.ToString("dd/MM/yyyy"));
      mRow++;
      mExcelView.setRowFontSize(mRow, 11);
      mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
      mRow++; mRow++;
      mCol = 1;
      mExcelView.setRowFontSize(mRow, 11);

      // Add the date range
      if (mStart.Year == mEnd.Year)
      {
        // Same year
        if (mStart.Month == mEnd.Month)
          // Same Month
          mExcelView.setCellValue(mRow, mCol, mStart.ToString("dd") + " - " + mEnd.ToString("dd") + " " + mStart.ToString("MMM") + " " + mStart.ToString("yyyy"));
        else
          // Different Month
          mExcelView.setCellValue(mRow, mCol, mStart.ToString("dd") + " " + mStart.ToString("MMM") + " - " + mEnd.ToString("dd") + " " + mEnd.ToString("MMM") + " " + mStart.ToString("yyyy"));
      }
      else
      {
        // Different year
        mExcelView.setCellValue(mRow, mCol, mStart.ToString("dd") + " " + mStart.ToString("MMM") + " " + mStart.ToString("yyyy") + " - " + mEnd.ToString("dd") + " " + mEnd.ToString("MMM") + " " + mEnd.ToString("yyyy"));
      }

      try
      {
        List<DBParam> dbps = new List<DBParam>();
        // @EndDate is mEnd.Date, midnight at the start of the chosen end day, not the 23:59:59
        // bound the other reports pass.
        DBParam dbp = new DBParam() { Name = "@StartDate", DBType = System.Data.DbType.DateTime, Value = mStart.Date };
        dbps.Add(dbp);
        dbp = new DBParam() { Name = "@EndDate", DBType = System.Data.DbType.DateTime, Value = mEnd.Date };
        dbps.Add(dbp);
        string cmd = "";
        // Set to the first data row of each section before its rows are written; the section total
        // sums from here.
        int firstRow = 0;
        // Collects the row of each section's total cell in section order, for the grand total
        // formula.
        List<int> forTotalAmounts = new List<int>();
        // There are four sections in order: 0 deposits not yet paid, 1 outstanding bills on stays
        // in the period, 2 old debt on past stays, and 3 company debtor balances. Many expressions
        // below branch on i, so the order matters.
        for (int i = 0; i < 4; i++)
        {
          // Two steps leave a blank row before each section title.
          mRow++;
          mRow++;
          mCol = 1;
          mExcelView.setRowFontSize(mRow, 11);
          // The title spans columns 1 to 3 and is underlined.
          mExcelView.mergeAndCenter(mRow, mCol, mRow, mCol + 2);
          mExcelView.setRowFontUnderline(mRow);         
          if (i == 0)
          {
            mExcelView.setCellValue(mRow, mCol, "Monies receivable from confirmation deposits");
          }
          else if (i == 1)
          {
            mExcelView.setCellValue(mRow, mCol, "Monies receivable from settling of outstanding bill");
          }
          else if (i == 2)
          {
            mExcelView.setCellValue(mRow, mCol, "Monies receivable from old outstanding debt");
          }
          else if(i == 3)
          {
            mExcelView.setCellValue(mRow, mCol, "Company Debtors Balance");
          }
          mExcelView.setCellAlignment(mRow, mCol, HorizontalAlignment.Left);
          mRow++;
          mRow++;
          mExcelView.setRowFontBold(mRow);
          mExcelView.setRowFontSize(mRow, 11);
          mExcelView.setColWidth(mCol, 16);   
          // Each section repeats the same 11-column heading: folio, invoice, three dates, company,
          // guest, no show, accommodation or sales, payments received, and a last balance column
          // whose label depends on the section.
          mExcelView.setCellValue(mRow, mCol++, "Folio");

          mExcelView.setColWidth(mCol, 16);
          mExcelView.setCellValue(mRow, mCol++, "Invoice");
          
          mExcelView.setColWidth(mCol, 16);
          mExcelView.setColFormat(mCol, "dd.MM.yyy");
          mExcelView.setColAlignment(mCol,HorizontalAlignment.Left);
          mExcelView.setCellValue(mRow, mCol++, "Booking date");

          mExcelView.setColWidth(mCol, 16);
          mExcelView.setColFormat(mCol, "dd.MM.yyy");
          mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);  
          mExcelView.setCellValue(mRow, mCol++, "Arrival date");

          mExcelView.setColWidth(mCol, 16);
          mExcelView.setColFormat(mCol, "dd.MM.yyy");
          mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);          
          mExcelView.setCellValue(mRow, mCol++, "Departure date");

          mExcelView.setColWidth(mCol, 50);
          mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);    
          mExcelView.setCellValue(mRow, mCol++, "Company");

          mExcelView.setColWidth(mCol, 50); 
          mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
          mExcelView.setCellValue(mRow, mCol++, "Guest");

          mExcelView.setColWidth(mCol, 16); 
          mExcelView.setCellValue(mRow, mCol++, "No Show");

          mExcelView.setColWidth(mCol, 20.33); 
          mExcelView.setColFormat(mCol, "0.00");
          if (i == 0)
          {
            mExcelView.setCellValue(mRow, mCol++, "Accomodation");
          }
          else
          {
            mExcelView.setCellValue(mRow, mCol++, "Sales");
          }
          mExcelView.setColWidth(mCol, 16); 
          mExcelView.setColFormat(mCol, "0.00");
          mExcelView.setCellWrapText(mRow, mCol);
          mExcelView.setCellValue(mRow, mCol++, "Payments received");

          mExcelView.setColWidth(mCol, 27.83); 
          mExcelView.setColFormat(mCol, "0.00");
          // nCol is column 11, where each section total and the grand total go; section 3 keeps
          // the value from its own header pass.
          int nCol = mCol;

          if (i == 0)
          {
            mExcelView.setCellValue(mRow, mCol++, "Deposit due");
          }
          else if (i == 1)
          {
            mExcelView.setCellValue(mRow, mCol++, "Balance after deposit");
          }
          else
          {
            mExcelView.setCellValue(mRow, mCol++, "Balance");
          }
          
          mRow++;
          // For every section but 2, sums also count transactions posted to the same account as
          // the staged row. Section 2 joins straight to SdTransactions and has no staged account
          // to match on.
          string where = (i != 2) ? " OR (tmp.AccountID IS NOT NULL AND SdTransactions.AccountID = tmp.AccountID)" : "";
          string from = "";
       
          if(i!=2)
          {
            // The staging table holds reservation, payer account, payer contact, payment type and
            // amount for each staged row.
            from = "CREATE TABLE #Temp(ReservationID INT,AccountID INT,ContactID INT,PaymentTypeID INT,Amount MONEY)";
            // Sections 0 and 1 stage one row per reservation, payer and payment into #Temp;
            // section 0 keeps only rows with no payment type (charges), section 1 only rows with a
            // payment type. Reservations with status 3, 4 or 5, conference bookings and inactive
            // reservations are left out, and the stay must lie wholly inside the chosen dates.
            from += " INSERT INTO #Temp SELECT R.ReservationID,ST.AccountID,ST.ContactID,ST.PaymentTypeID,ISNULL(ST.Amount, 0) FROM SdReservations R WITH (NOLOCK) INNER JOIN SdTransactions ST WITH (NOLOCK) ON R.ReservationID = ST.ReservationID " +
                  "WHERE R.DateArrival >= @StartDate AND R.DateDepart <= @EndDate AND ST.PaymentTypeID IS" + ((i == 0) ? "" : " NOT") + " NULL AND R.ReservationStatusID <> 5" +
                 " AND R.ReservationStatusID <> 3 AND R.ReservationStatusID <> 4 AND R.IsConference = "  + SdlDB.SdlDB.SQLBoolean(false) + " AND R.IsActive = " + SdlDB.SdlDB.SQLBoolean(true) +
                 " AND ST.Cancel_TransactionId IS NULL AND" + ((i != 0)
                             ? " (ST.ProductID IN (SELECT ProductID FROM SdlProducts WITH(NOLOCK) WHERE SdlProducts.ProductTypeID in (SELECT ProductTypeID " +
                               "FROM SdlProductTypes WITH(NOLOCK) WHERE SdlProductTypes.ProductTypeType <> 2" +
                              ")) " +  
                              "OR ST.ProductID IS NULL)"
                             : " ST.ProductID IN (SELECT ProductID FROM SdlProducts WITH (NOLOCK) WHERE SdlProducts.ProductTypeID in " +
                               "(SELECT ProductTypeID FROM SdlProductTypes WITH (NOLOCK) WHERE SdlProductTypes.ProductTypeType = 0))") +
                 ((i == 0)
                             ? " AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL " +
                               "AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.ContactID = ST.ContactID AND SdTransactions.AccountID IS NULL AND ST.AccountID IS NULL) OR ( ST.AccountID IS NOT NULL AND SdTransactions.AccountID = ST.AccountID))) = 0 " +
                               "AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID " +
                               "AND SdTransactions.ProductID in (SELECT ProductID FROM SdlProducts WITH (NOLOCK)WHERE ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE ProductTypeType = 0)) AND Cancel_TransactionId IS NULL " +
                               "AND((SdTransactions.ContactID = ST.ContactID AND SdTransactions.AccountID is null AND ST.AccountID is null) OR(ST.AccountID IS NOT NULL AND SdTransactions.AccountID = ST.AccountID))) <> 0"
                             : " AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) \t" + 
                               "WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL " + 
                               "AND(SdTransactions.ProductID IN(SELECT ProductID FROM SdlProducts WITH(NOLOCK) " + 
                               "WHERE SdlProducts.ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE SdlProductTypes.ProductTypeType <> 2)) " + 
                               "OR SdTransactions.ProductID IS NULL) AND ((SdTransactions.ContactID = ST.ContactID AND SdTransactions.AccountID IS NULL AND ST.AccountID IS NULL) OR ( ST.AccountID IS NOT NULL AND SdTransactions.AccountID = ST.AccountID))) <> 0"
                             ) +
                 " GROUP BY R.ReservationID,ST.AccountID,ST.ContactID,ST.Amount,ST.PaymentTypeID ORDER BY R.ReservationID";
            // When a row has an account, the contact is cleared so that account rows group and
            // join by account only. The sums below then match on the account rather than on each
            // guest.
            from += " UPDATE #Temp SET ContactID = NULL WHERE AccountID IS NOT NULL";  
          }
          
          // Column order is fixed, and the row loop below reads by index: 0 folio, 1 invoice, 2 to
          // 4 dates, 5 company, 6 guest, 7 accommodation or charges, 8 balance, 9 allocated, 10
          // deposit amount, 11 deposit percentage, 12 no-show, and 13 payments (sections 1 and up
          // only).
          cmd = from + " " +
                       "SELECT R.ReservationID,(SELECT TOP 1 invoiceid FROM SxInvoiceTransaction WITH (NOLOCK) WHERE TransactionID IN (SELECT TransactionID FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID) AND IsCancelled = " + SdlDB.SdlDB.SQLBoolean(false) + ") AS 'InvoiceID'," +
                       "R.DateCreated,R.DateArrival,R.DateDepart,(SELECT Name FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdAccounts") + ".AccountID = tmp.AccountID) AS 'Company Name'," +
                       "(SELECT Firstname + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " C WITH (NOLOCK) WHERE C.ContactID = tmp.ContactID) AS 'Guest'" +
                       ((i == 0)
                             ? (",(SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID " + 
                                "AND SdTransactions.ProductID in (SELECT ProductID FROM SdlProducts WITH (NOLOCK)WHERE ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE ProductTypeType = 0)) AND Cancel_TransactionId IS NULL " +
                                "AND((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL)" + where + ")) AS 'Accommadation'")
                             : (",(SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) " +
                                "WHERE SdTransactions.ReservationID = R.ReservationID AND(SdTransactions.ProductID in (SELECT ProductID FROM SdlProducts WITH(NOLOCK) " +
                                "WHERE ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE ProductTypeType <> 2)) OR SdTransactions.ProductID IS NULL) AND SdTransactions.PaymentTypeID IS NULL AND Cancel_TransactionId IS NULL " +
                                "AND((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL)" + where + ")) AS 'Charges'")) +
                             ",(SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL AND ((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL)" + where + ")) AS 'Balance'," +
                             "(SELECT SUM(SXT.Amount) FROM SxInvoiceTransaction SXT WITH (NOLOCK) WHERE SXT.InvoiceID IN (SELECT SX.InvoiceID FROM SxInvoiceTransaction SX WITH (NOLOCK) WHERE SX.TransactionID IN (SELECT TransactionID FROM SdTransactions S WITH (NOLOCK) WHERE S.ReservationID = R.ReservationID) AND SX.IsCancelled = " + SdlDB.SdlDB.SQLBoolean(false) + " " +
                             "GROUP BY SX.InvoiceID) AND IsAllocated = " + SdlDB.SdlDB.SQLBoolean(true) + ") AS 'Allocated'," +
                             "DepositAmount,DepositPercentage,NoShow" +
                             ((i == 0) ? "" : ",(SELECT SUM(Amount) FROM SdTransactions WITH(NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL)" + where + ")) AS 'Payments'") +
                       " FROM SdReservations R WITH (NOLOCK) INNER JOIN " + ((i != 2) ? "#Temp" : "SdTransactions") + " tmp WITH (NOLOCK) ON R.ReservationID = tmp.ReservationID" +
                       ((i >= 2) ? " WHERE R.DateDepart <= GETDATE() AND (R.ReservationStatusID = 3 OR R.ReservationStatusID = 4) AND R.IsConference = " + SdlDB.SdlDB.SQLBoolean(false) : " WHERE R.DateArrival >= @StartDate AND R.DateDepart <= @EndDate AND tmp.PaymentTypeID IS" + ((i == 0) ? "" : " NOT") + " NULL AND R.ReservationStatusID <> 5 AND R.ReservationStatusID <> 3" +
                               " AND R.ReservationStatusID <> 4 AND R.IsConference = " + SdlDB.SdlDB.SQLBoolean(false)) +      
                       " AND R.IsActive = " + SdlDB.SdlDB.SQLBoolean(true) +
                       (
                         (i == 1) ? " AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) \t" +
                               "WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL " +
                               "AND(SdTransactions.ProductID IN(SELECT ProductID FROM SdlProducts WITH(NOLOCK) WHERE SdlProducts.ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE SdlProductTypes.ProductTypeType <> 2)) OR SdTransactions.ProductID IS NULL) AND ((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL) OR ( tmp.AccountID IS NOT NULL AND SdTransactions.AccountID = tmp.AccountID))) <> 0" :
                         ((i == 0) ? (
                         " AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID AND SdTransactions.Cancel_TransactionId IS NULL " +
                         "AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID IS NULL AND tmp.AccountID IS NULL) OR ( tmp.AccountID IS NOT NULL AND SdTransactions.AccountID = tmp.AccountID))) = 0 " +
                         "AND (SELECT isnull(SUM(Amount),0) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID " +
                         "AND SdTransactions.ProductID in (SELECT ProductID FROM SdlProducts WITH (NOLOCK)WHERE ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE ProductTypeType = 0)) AND Cancel_TransactionId IS NULL " +
                         "AND((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID is null AND tmp.AccountID is null)" + where + ")) <> 0"
                         ) : ("")))
                       + ((i == 2)
                             ? " GROUP BY R.ReservationID,R.DateCreated,R.DateArrival,R.DateDepart,tmp.AccountID,R.ContactID,tmp.ContactID,R.IsConference,R.DepositAmount,DepositPercentage,NoShow" +
                               " HAVING (SELECT SUM(Amount) FROM SdTransactions WITH (NOLOCK) WHERE SdTransactions.ReservationID = R.ReservationID AND(SdTransactions.ProductID in (SELECT ProductID " +
                               "FROM SdlProducts WITH(NOLOCK) WHERE ProductTypeID in (SELECT ProductTypeID FROM SdlProductTypes WITH(NOLOCK) WHERE ProductTypeType <> 2)) OR SdTransactions.ProductID IS NULL) " +
                               "AND Cancel_TransactionId IS NULL AND ((SdTransactions.ContactID = tmp.ContactID AND SdTransactions.AccountID is null " + 
                               "AND tmp.AccountID is null) OR (tmp.AccountID IS NOT NULL AND SdTransactions.AccountID = tmp.AccountID) OR (SdTransactions.AccountID IS NULL AND SdTransactions.ContactID IS NULL))) <> 0 " +
                               "ORDER BY R.ReservationID"
                             : " GROUP BY R.ReservationID,R.DateCreated,R.DateArrival,R.DateDepart,R.DepositAmount,DepositPercentage,NoShow,R.IsConference,tmp.AccountID,tmp.ContactID ORDER BY R.ReservationID");

          if (i != 2)
          {
            // The temp table is dropped in the same batch that made it, so the next pass of the
            // section loop can create #Temp again without a name clash.
            cmd += " Begin\tDrop Table #Temp End";
          }

          // Section 3 has its own query and layout below. This block covers sections 0 to 2 only.
          if (i < 3) //do not display no show in new arrival 
          {
            // Sections 0 and 1 send the staging statements and the select as one command; section
            // 2 sends only the select.
            DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet2(cmd, dbps));
            // firstRow marks the first data row of this section. The total formula below sums from
            // here to two rows above the total row.
            firstRow = mRow;
            foreach (DataRow r in dt.Rows)
            {
              // A row is skipped when its balance is zero, or when balance plus allocated comes to
              // zero. For example, a balance of 150.00 with 150.00 allocated against it sums to
              // zero and is skipped.
              if (SdlCache.IsZero(SdlDB.SdlDB.SQLGetDecimal(r[8])) || SdlDB.SdlDB.SQLGetDecimal(r[9]) + SdlDB.SdlDB.SQLGetDecimal(r[8]) == 0)
                continue;
              mExcelView.setRowFontSize(mRow, 11);
              mCol = 1;
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetId(r[0]));
              int id = SdlDB.SdlDB.SQLGetId(r[1]);
              // The invoice cell is blank unless the first invoice id found is above zero.
              mExcelView.setCellValue(mRow, mCol++, id > 0 ? id.ToString() : "" );
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[2]));
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[3]));
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[4]));
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[5]));
              mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[6]));
              // No Show, sheet column 8, comes from index 12; the figures after it go in as text
              // with two decimals.
              mExcelView.setCellValue(mRow, mCol++, (SdlDB.SdlDB.SQLGetBoolean(r[12]) ? "Yes" : "No"));
              mExcelView.setCellValue(mRow, mCol++, (SdlDB.SdlDB.SQLGetDecimal(r[7])).ToString("0.00"));
              // Section 0's query has no Payments column, so it writes a fixed 0.00; the other
              // sections read index 13.
              mExcelView.setCellValue(mRow, mCol++, ((i == 0) ? "0.00" : (SdlDB.SdlDB.SQLGetDecimal(r[13])).ToString("0.00")));

              if (i == 0)
              {
                decimal depositAmount = SdlDB.SdlDB.SQLGetDecimal(r[10]);
                decimal depositPercentage = SdlDB.SdlDB.SQLGetDecimal(r[11]);

                // A positive fixed deposit wins over the percentage.
                if (depositAmount > 0)
                {
                  mExcelView.setCellValue(mRow, mCol++, (depositAmount).ToString("0.00"));
                }
                else
                {
                  // With no fixed deposit amount, the deposit is a percentage of accommodation.
                  // For example, 2000.00 at 25 gives 500.00.
                  mExcelView.setCellValue(mRow, mCol++, (SdlDB.SdlDB.SQLGetDecimal(r[7]) * depositPercentage / 100).ToString("0.00"));
                }
              }
              else if (i == 2)
              {
                // Section 2 shows the Balance value from index 8 as its last column.
                mExcelView.setCellValue(mRow, mCol++, (SdlDB.SdlDB.SQLGetDecimal(r[8])).ToString("0.00"));
              }
              else
              {
                // In section 1 the last column is a formula over the two columns to its left,
                // which hold sales and payments received.
                mExcelView.setCellSumFormula(mRow,mCol,mRow,mCol-2,mRow,mCol-1,0);
              }
              mRow++;          
            }
            // Leaves one blank row between the last data row and the total.
            mRow++;

            mExcelView.setBorders(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Medium);
            mExcelView.setBordersThin(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Thin);
            mExcelView.setCellFontBold(mRow, nCol);
            mExcelView.setRowFontSize(mRow, 11);
            // The total sits one blank row below the data, so it sums firstRow to mRow - 2. If no
            // rows were written, this range runs backwards.
            mExcelView.setCellSumFormula(mRow, nCol, firstRow, nCol, mRow - 2, nCol, 0);
            // The row of each section total is kept so the grand total can refer to every
            // section's total cell.
            forTotalAmounts.Add(mRow);

          }
          if (i == 3)
          {
           // Shared tail of the three subqueries below. Each use ties T to the outer account A, so
           // the invoice list, the balance and the HAVING test all count the same transactions.
           string from1 = "WITH (NOLOCK) WHERE T.Cancel_TransactionID IS NULL and DateEffective <= GETDATE() and T.AccountID = A.AccountID AND (((SELECT IsActive FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = T.ReservationID) = 1 " +
                                "AND (SELECT DateDepart FROM SdReservations (NOLOCK) WHERE SdReservations.ReservationID = T.ReservationID) <= GETDATE()) OR T.ReservationID IS NULL)";                        
           // Finds company accounts with a nonzero balance, counting transactions up to now that
           // are not cancelled and that either belong to an active reservation that has departed
           // or have no reservation. It also lists up to ten of the account's most recent
           // non-cancelled invoice numbers. substring(..., 4, 1000) drops the leading " , "
           // separator.
           cmd = "SELECT A.Name AS 'Company Name'," +
                          "substring((Select ' , ' + cast(ST1.InvoiceID as varchar(50)) " +
                          " AS[text()] From SxInvoiceTransaction ST1 WITH (NOLOCK) Where ST1.InvoiceID is not null AND ST1.InvoiceID in (Select Top 10 InvoiceID From SxInvoiceTransaction SIT WITH (NOLOCK) Where InvoiceID is not null AND SIT.TransactionID in (select T.TransactionID from SdTransactions T "+from1+") AND SIT.IsCancelled = " + SdlDB.SdlDB.SQLBoolean(false) + " ORDER BY SIT.InvoiceID DESC) GROUP BY ST1.InvoiceID ORDER BY ST1.InvoiceID For XML PATH ('')), 4, 1000) [InvoiceID]," +
                          "(select ISNULL(SUM(T.Amount),0) from SdTransactions T " + from1 + ") AS 'Balance'" + 
                          "FROM " + SdlCache.GetSharedTableName("SdAccounts") +" A WITH (NOLOCK) group by A.AccountID, A.Name " +
                          "HAVING (select SUM(T.Amount) from SdTransactions T " + from1 + ")  <> 0 ORDER BY A.Name";

           // Runs the company query, which returns name, invoice list and balance at indices 0 to
           // 2.
           DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet2(cmd, dbps));
           // The section total sums from here, as in the other sections.
           firstRow = mRow;
           foreach (DataRow r in dt.Rows)
           {
              // Besides the HAVING test in SQL, balances that IsZero treats as zero are skipped
              // here.
              if (SdlCache.IsZero(SdlDB.SdlDB.SQLGetDecimal(r[2])))
                continue;
              mExcelView.setRowFontSize(mRow, 11);
              // The invoice cell is set to text so that a list such as "12 , 15" is never read as
              // a number.
              mExcelView.setCellFormatText(mRow, 2);
              mExcelView.setCellValue(mRow, 2, SdlDB.SdlDB.SQLGetString(r[1]));
              // Only three cells are filled per company: invoices in column 2, the name in the
              // Company column 6 and the balance in nCol.
              mExcelView.setCellValue(mRow, 6, SdlDB.SdlDB.SQLGetString(r[0]));
              mExcelView.setCellValue(mRow, nCol, (SdlDB.SdlDB.SQLGetDecimal(r[2])).ToString("0.00"));
              mRow++;
           }
            mRow++;

            mExcelView.setBorders(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Medium);
            mExcelView.setBordersThin(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Thin);
            mExcelView.setCellFontBold(mRow, nCol);
            mExcelView.setRowFontSize(mRow, 11);
            mExcelView.setCellSumFormula(mRow, nCol, firstRow, nCol, mRow - 2, nCol, 0);
            forTotalAmounts.Add(mRow);
            // Two steps leave one blank row before the grand total.
            mRow++; mRow++;
            {
              // The grand total adds up the section totals by cell reference, which gives a
              // formula such as =SUM( K10 , K25 , K40 , K52 ).
              string total = "=SUM( ";
              for (int i1 = 0; i1 < forTotalAmounts.Count; i1++)
              {
                if (i1 > 0)
                  total += " , ";
                // getCellName turns each stored total row and nCol into a cell name for the
                // formula.
                total += mExcelView.getCellName(forTotalAmounts[i1], nCol);
              }
              total += " )";
              mExcelView.setBorders(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Medium);
              mExcelView.setBordersThin(mRow, nCol, mRow, nCol, Color.Black, ClosedXML.BorderSide.Thin);
              mExcelView.setRowFontSize(mRow, nCol);
              mExcelView.setCellFontBold(mRow, nCol);
              // The finished text is written as a formula, so the grand total follows any edit to
              // a section total.
              mExcelView.setCellSumFormula1(mRow, nCol, total);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // As in the other reports, any failure is wrapped and thrown on, and the sheet is not
        // shown.
        throw new Exception("Could not run report", ex);
      }
      mExcelView.showExcel();
      Cursor = oldCursor;
    }

    private void printRevenueBySalesTypeReport(SalesType pType)
    {
      // Same active-database guard as the other print routines.
      if (!SdlDB.SdlDB.Active)
        return;

      Cursor oldCursor;
      oldCursor = Cursor;
      Cursor = Cursors.WaitCursor;
      mExcelView = new ClosedXML(ReportNameLabl.Text);
      mRow = mCol = 1;
      mStart = StartDateTimePicker.Value.Date;
      mEnd = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setRowFontSize(mRow, 10);
      mExcelView.setCellValue(mRow, mCol, SdlCache.ActiveVenueName);
      mRow++;
      mCol = 1;
      mExcelView.setRowFontBold(mRow);

      // Title with the chosen days; mEnd.Date drops the 23:59:59 so both read as whole days.
      mExcelView.setCellValue(mRow, mCol, ReportNameLabl.Text + "  -  " + mStart.Date.ToString("dd/MM/yyyy") + " to " + mEnd.Date.ToString("dd/MM/yyyy"));
      mRow++;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setCellValue(mRow, mCol, "Generated on " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
      mRow++;
      mRow++;
      mExcelView.setCellValue(mRow++, mCol, "This report displays a list of your POS income by Sales Type (Sit Downs, Take Outs or Cash Sales) which were created in between the user selected period. The report is ordered by date and then by table ID.");
      mRow++;
      #region Report Heading /Title
      // The heading lays out 16 columns: 1 to 9 are text, from sales type to product, and 10 to 16
      // are the figures.
      mCol = 1;
      mExcelView.setRowFontBold(mRow);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 13);
      mExcelView.setCellValue(mRow, mCol++, "Sales Type");

      mExcelView.setRowFontBold(mRow);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColWidth(mCol, 13);
      mExcelView.setCellValue(mRow, mCol++, "Table Name");

      mExcelView.setColWidth(mCol, 13);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Terminal Id");

      mExcelView.setColWidth(mCol, 22);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "User");

      mExcelView.setColWidth(mCol, 12);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setColFormat(mCol, "dd/MM/yyyy");
      mExcelView.setCellValue(mRow, mCol++, "Effective Date");

      mExcelView.setColWidth(mCol, 10);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setCellValue(mRow, mCol++, "Folio");

      mExcelView.setColWidth(mCol, 20);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Category");

      mExcelView.setColWidth(mCol, 20);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Sub Category");

      mExcelView.setColWidth(mCol, 22);
      mExcelView.setColAlignment(mCol, HorizontalAlignment.Left);
      mExcelView.setCellValue(mRow, mCol++, "Product");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Center);
      mExcelView.setColWidth(mCol, 8);
      mExcelView.setCellValue(mRow, mCol++, "Quantity");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColWidth(mCol, 15);
      mExcelView.setCellValue(mRow, mCol++, "Cost Price / Unit (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColWidth(mCol, 12);
      mExcelView.setCellValue(mRow, mCol++, "Unit Price");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow, mCol++, "Total Sales (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColWidth(mCol, 14);
      mExcelView.setCellValue(mRow, mCol++, "Total Sales (Incl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColFormat(mCol, mExcelView.getCurrencyFormat());
      mExcelView.setColWidth(mCol, 17);
      mExcelView.setCellValue(mRow, mCol++, " Gross Profit (Excl.)");

      mExcelView.setColAlignment(mCol, HorizontalAlignment.Right);
      mExcelView.setColWidth(mCol, 14);
      // The post-increment moves mRow to the first data row.
      mExcelView.setCellValue(mRow++, mCol++, "Gross Profit % (Excl.)");
      #endregion

      mCol = 1;

      try
      {
        // Columns come back by index: 0 sales type label, 1 terminal, 2 staff, 3 effective date, 4
        // folio, 5 category, 6 sub category taken from the product, 7 comments, 8 quantity, 9 unit
        // price, 10 amount, 11 cost price, 12 amount less cost, 13 a markup text, 14 tab name, 15
        // category id.
        StringBuilder cmd = new StringBuilder();
        cmd.Append("SELECT");
        // The sales type comes from the tab name: one containing "Take Out" is a take-out, one
        // containing "Sale" is a cash sale, and anything else is a sit-down. The filters below use
        // the same name matching.
        cmd.Append(" CASE WHEN tab.Name LIKE '%Take Out%' THEN 'Take Out' WHEN tab.Name LIKE '%Sale%' THEN 'Cash Sale' ELSE 'Sit Down' END  AS 'Sales Type'");
        cmd.Append(",T.POSTerminalIds");
        cmd.Append(",LTRIM((SELECT ISNULL(FirstName, '') + ' ' + ISNULL(LastName, '') FROM SdUsers U WITH (NOLOCK) WHERE U.UserId = T.UserId)) AS Staff");
        cmd.Append(",T.DateEffective");
        cmd.Append(",T.ReservationId");
        cmd.Append(",ISNULL((SELECT PT.Name FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = T.CategoryID),"
        + " (SELECT PT.Name FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = (SELECT ProductTypeId FROM SdlProducts P (NOLOCK) WHERE P.ProductId=T.ProductId))) AS Category");
        cmd.Append(",(SELECT Name FROM SdlSubCategories SC (NOLOCK) WHERE SC.SubCategoryID = (SELECT SubCategoryId FROM SdlProducts P (NOLOCK) WHERE P.ProductId=T.ProductId)) AS SubCategory");
        cmd.Append(",T.Comments");
        cmd.Append(",T.Quantity");
        cmd.Append(",T.UnitPrice");
        cmd.Append(",T.Amount");
        cmd.Append(",T.CostPrice");
        cmd.Append(",T.Amount - T.CostPrice");
        cmd.Append(",ISNULL(CAST((((T.Amount / NULLIF((T.CostPrice * T.Quantity), 0)) - 1) * 100) AS NVARCHAR) + '%', 'No Cost Price')");
        cmd.Append(",tab.Name");
        // Column 15 finds the category id by the same fallback as column 5, CategoryID first and
        // then the product's type, for the tax lookup.
        cmd.Append(",ISNULL((SELECT ProductTypeId FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = T.CategoryID), (SELECT ProductTypeId FROM SdlProductTypes PT (NOLOCK) WHERE PT.ProductTypeId = (SELECT ProductTypeId FROM SdlProducts P (NOLOCK) WHERE P.ProductId=T.ProductId))) AS Category");
        // The inner join keeps only transactions with a matching POS tab.
        cmd.Append(" FROM SdTransactions T WITH (NOLOCK) INNER JOIN SdPosTabs tab (NOLOCK) ON T.PosTabID = tab.PosTabID");
        cmd.Append(" WHERE T.DateEffective >= @Start AND T.DateEffective <= @End");
        cmd.Append(" AND T.ProductId IS NOT NULL");
        cmd.Append(" AND T.Cancel_TransactionId IS NULL");
      
        // Only product types with ProductTypeType 1 are included.
        cmd.Append(" AND T.ProductId IN (SELECT P.ProductId FROM SdlProducts P WITH (NOLOCK) WHERE P.ProductTypeId IN (SELECT PT.ProductTypeId FROM SdlProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeType=1))");

        // SalesType.All has no case, so no tab filter is added and every tab is listed.
        switch (pType)
        {
          case SalesType.Cash:
            cmd.Append(" AND T.PosTabID IN (SELECT tab.PosTabID FROM SdPosTabs tab (NOLOCK) WHERE tab.Name LIKE '%Sale%')");
            break;
          case SalesType.TakeOut:
            cmd.Append(" AND T.PosTabID IN (SELECT tab.PosTabID FROM SdPosTabs tab (NOLOCK) WHERE tab.Name LIKE '%Take Out%')");
            break;
          case SalesType.SitDown:
            // Sit down excludes both name patterns, the same rule as the CASE's else branch.
            cmd.Append(" AND T.PosTabID NOT IN (SELECT tab.PosTabID FROM SdPosTabs tab (NOLOCK) WHERE (tab.Name LIKE '%Sale%' OR tab.Name LIKE '%Take Out%'))");
            break;
        }

        // Rows come in tab creation order, then tab id. A subtotal group is a run of consecutive
        // rows with the same sales type, so with All chosen the same type can be closed and
        // reopened several times.
        cmd.Append(" ORDER BY tab.DateCreated ASC, tab.PosTabID");

        string first = "";
        List<DBParam> dbps = new List<DBParam>();
        DBParam dbp = new DBParam { Name = "@Start", DBType = System.Data.DbType.DateTime, Value = mStart };
        dbps.Add(dbp);
        dbp = new DBParam { Name = "@End", DBType = System.Data.DbType.DateTime, Value = mEnd };
        dbps.Add(dbp);
        DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet2(cmd.ToString(), dbps));

        // Running figures for the current group; this report writes no grand total.
        decimal costPrice = 0;
        decimal unitPrice = 0;
        decimal grossProfit = 0;
        decimal totalSalesExcl = 0;
        decimal totalSalesIncl = 0;

        // Totals go in fixed columns: the label under Product, 9, and figures from cost, 11,
        // through GP %, 16; quantity, column 10, gets no total.
        int TOTAL_CELL_VAL = 9;
        int FZ_COSTPRICE_CELL_VAL = 11;
        int FZ_UNITPRICE_CELL_VAL = 12;
        int FZ_SALES_CELL_VAL = 13;
        int FZ_SALES_TAX_CELL_VAL = 14;
        int FZ_GROSSPROFIT_CELL_VAL = 15;
        int FZ_GROSSPROFIT_PERCENT_CELL_VAL = 16;

        bool bFirstTime = false;
        foreach (DataRow r in dt.Rows)
        {
          mCol = 1;
          // The CASE always gives one of three labels, so the "< None >" branch does not come up
          // with this query.
          string salesType = SdlDB.SdlDB.SQLGetString(r[0]) == "" ? "< None >" : SdlDB.SdlDB.SQLGetString(r[0]).Trim();
          if (salesType != first)
          {
            if (bFirstTime)
            {
              mExcelView.setRowFontBold(mRow);
              mExcelView.setCellAlignment(mRow, TOTAL_CELL_VAL, HorizontalAlignment.Right);
              mExcelView.setCellValue(mRow, TOTAL_CELL_VAL, "Totals :");
              mExcelView.setColFormat(FZ_COSTPRICE_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellValue(mRow, FZ_COSTPRICE_CELL_VAL, costPrice);
              mExcelView.setColFormat(FZ_UNITPRICE_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellValue(mRow, FZ_UNITPRICE_CELL_VAL, unitPrice);
              mExcelView.setColFormat(FZ_SALES_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellValue(mRow, FZ_SALES_CELL_VAL, totalSalesExcl);
              mExcelView.setColFormat(FZ_SALES_TAX_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellValue(mRow, FZ_SALES_TAX_CELL_VAL, totalSalesIncl);
              mExcelView.setColFormat(FZ_GROSSPROFIT_CELL_VAL, mExcelView.getCurrencyFormat());
              mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_CELL_VAL, grossProfit);
              // A sales total of zero or less divides by 1, so the percentage is the raw GP times
              // 100.
              mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, (grossProfit / (totalSalesExcl <= 0 ? 1 : totalSalesExcl) * 100).ToString("0.00") + "%");

              costPrice = 0;
              unitPrice = 0;
              grossProfit = 0;
              totalSalesExcl = 0;
              totalSalesIncl = 0;

              mRow++;
              mRow++;
            }
            else
            {
              bFirstTime = true;
            }
            first = salesType;
          }

          // A folio id above zero is written; otherwise the cell is blank.
          int value = SdlDB.SdlDB.SQLGetId(r[4]);
          // Tax is taken out of the tax-inclusive amount using the rate of the row's category,
          // which is column 15. For example, 115.00 at 15% gives 100.00.
          decimal totalval = removeTax(SdlDB.SdlDB.SQLGetDecimal(r[10]), getTaxPercent(SdlDB.SdlDB.SQLGetId(r[15])));
          // GP is the tax-free total less cost times quantity: continuing the 115.00 example with
          // cost 40.00 and quantity 2, it gives 100.00 - 80.00 = 20.00.
          decimal grossProfitTotal = totalval - SdlDB.SdlDB.SQLGetDecimal(r[11]) * SdlDB.SdlDB.SQLGetDecimal(r[8]);
          decimal costVal = SdlDB.SdlDB.SQLGetDecimal(r[11]);
          decimal unitval = SdlDB.SdlDB.SQLGetDecimal(r[9]);
          decimal totalValIncl = SdlDB.SdlDB.SQLGetDecimal(r[10]);
          // That row's GP % is 20.00 / 100.00 * 100 = 20; a tax-free total of zero or less divides
          // by 1 instead.
          decimal grossProfitPercent = grossProfitTotal / (totalval <= 0 ? 1 : totalval) * 100;
            
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[0]));
          // Sheet column 2 is the tab name, index 14, ahead of the terminal from index 1.
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[14]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[1]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[2]));
          // The effective date is written with DateTime.ToString's default current-culture format.
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDateTime(r[3]).ToString());
          mExcelView.setCellValue(mRow, mCol++, (value > 0) ? value.ToString() : "");
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[5]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[6]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetString(r[7]));
          mExcelView.setCellValue(mRow, mCol++, SdlDB.SdlDB.SQLGetDecimal(r[8]));
          mExcelView.setCellValue(mRow, mCol++, costVal);
          mExcelView.setCellValue(mRow, mCol++, unitval);
          // The tax-free total and the GP % are written as text, while the other figures go in as
          // numbers.
          mExcelView.setCellValue(mRow, mCol++, totalval.ToString());
          mExcelView.setCellValue(mRow, mCol++, totalValIncl);
          mExcelView.setCellValue(mRow, mCol++, grossProfitTotal);
          mExcelView.setCellValue(mRow, mCol++, grossProfitPercent.ToString("0.00") + "%");

          // The unit price total is a sum of the rows' unit prices, not an average.
          costPrice += costVal;
          unitPrice += unitval;
          totalSalesExcl += totalval;
          totalSalesIncl += totalValIncl;
          // The subtotal adds up each row's GP with tax removed, so it matches the rows shown.
          grossProfit += grossProfitTotal;
          mRow++;
        }
				
        // With rows present, the last group's subtotal is written here in the same layout as the
        // others.
        if (dt.Rows.Count > 0)
        {
          mExcelView.setRowFontBold(mRow);
          mExcelView.setCellAlignment(mRow, TOTAL_CELL_VAL, HorizontalAlignment.Right);
          mExcelView.setCellValue(mRow, TOTAL_CELL_VAL, "Totals :");
          mExcelView.setColFormat(FZ_COSTPRICE_CELL_VAL, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, FZ_COSTPRICE_CELL_VAL, costPrice);
          mExcelView.setColFormat(FZ_UNITPRICE_CELL_VAL, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, FZ_UNITPRICE_CELL_VAL, unitPrice);
          mExcelView.setColFormat(FZ_SALES_CELL_VAL, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, FZ_SALES_CELL_VAL, totalSalesExcl);
          mExcelView.setColFormat(FZ_SALES_TAX_CELL_VAL, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, FZ_SALES_TAX_CELL_VAL, totalSalesIncl);
          mExcelView.setColFormat(FZ_GROSSPROFIT_CELL_VAL, mExcelView.getCurrencyFormat());
          mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_CELL_VAL, grossProfit);
          mExcelView.setCellValue(mRow, FZ_GROSSPROFIT_PERCENT_CELL_VAL, (grossProfit / (totalSalesExcl <= 0 ? 1 : totalSalesExcl) * 100).ToString("0.00") + "%");
        }
      }
      catch (Exception ex)
      {
        // Any failure is wrapped with a fixed message and thrown on, so the sheet is not shown.
        throw new Exception("Could not run report", ex);
      }
      mExcelView.showExcel();
      Cursor = oldCursor;
    }

    private decimal getTaxPercent(int productTypeID)
    {
      decimal taxPercentage = 0;
      // Runs one query per call, and printRevenueBySalesTypeReport calls it for every row.
      DataTable dt = SdlDB.SdlDB.GetDataSetTable(SdlDB.SdlDB.DBServer.GetDataSet1("SELECT Percentage FROM SdlTaxes sdt INNER JOIN SxProductTypeTax sxt ON sdt.TaxID = sxt.TaxID WHERE sxt.ProductTypeID = " + productTypeID));
      // A null Percentage arrives as DBNull, whose ToString is empty, and the length test turns
      // that into 0; otherwise ToString and Decimal.Parse both use the current culture, so the
      // value reads back as written.
      foreach (DataRow dr in dt.Rows)
      {
        // If several tax rows match the product type, the last one wins. A product type with no
        // tax row gives 0.
        taxPercentage = dr[0].ToString().Length > 0 ? Decimal.Parse(dr[0].ToString()) : 0;
      }
      return taxPercentage;
    }
    
    /// <summary>
    /// Examples: 115.00 at 15 gives 115.00 / 1.15 = 100.00, and a rate of 0 returns the amount
    /// unchanged.
    /// </summary>
    private decimal removeTax(decimal pAmmount, decimal pTaxPercentage)
    {
      // Tax is treated as included in the price: amount / (1 + rate/100).
      return pAmmount / (1 + (pTaxPercentage / 100));
    }

    // ***********************************************************************
    // GenerateButton_Click Routine
    // ***********************************************************************
    private void GenerateButton_Click(object sender, System.EventArgs e)
    {
      // Dispatch follows the same report kind as the constructor; the transaction log, the rate
      // report and any other kind go to printReport.
      if (mReportName == FennolioTransactionReportName.RevenueCentre)
        printRevenueCentreReport();
      else if (mReportName == FennolioTransactionReportName.RevenueBySalesTypes)
        printRevenueBySalesTypeReport((SalesType)((ComboStruct)RevCentreComboBox.SelectedItem).mID);
      else if (mReportName == FennolioTransactionReportName.CashFlowForecast)
        printCashFlowForecastReport();
      else if (mReportName == FennolioTransactionReportName.ManageDept)
      {
        // Passes the same day bounds the print routines build, midnight of the start to 23:59:59
        // of the end day, and true when By Effective date is chosen, false for By Bank Date.
        SuhDayEndAnalysis.ManageByDept(StartDateTimePicker.Value.Date, EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1), EffdateRadioBtn.Checked);
      }
      else
        printReport();

    }

    // ***********************************************************************
    // getPercentage Routine
    // ***********************************************************************
    private decimal getPercentage(int pVal, int pTotalVal)
    {
      // The return is in the unit the sheet's format expects: either a percentage, where 3 of 12
      // gives 25, or a fraction, where 3 of 12 gives 0.25. A zero or negative total divides by 1
      // instead.
      if (DorraVan.FennolioExcelApplication1.mReportFormatType == ReportFormatTypes.SingleDecimal)
      {
        // The cast to decimal comes before the division, so 3 of 12 gives 0.25 rather than integer
        // division's 0.
        return ((decimal)pVal / (pTotalVal <= 0 ? 1 : pTotalVal)) * 100;
      }
      else
      {
        return (decimal)pVal / (pTotalVal <= 0 ? 1 : pTotalVal);
      }
    }

    // ***********************************************************************
    // getTotal Routine
    // ***********************************************************************
    private int getTotal(List<int> pVals)
    {
      // Sums the list, so 3, 4 and 5 give 12; an empty list gives 0.
      int val = 0;
      foreach (int i in pVals)
        val += i;
      return val;
    }
    /// <summary>
    /// One row of the rate table: its label, the rate name id matched against the procedure's rows
    /// (0 for the Inactive row), and twelve monthly pax counts.
    /// </summary>
    private struct rateInfo
    {
      public string Name;
      public int RatenameID;
      public List<int> Months;
    }

    /// <summary>
    /// Labels for the sales type list; a value outside the four gives an empty string.
    /// </summary>
    public string GetSalesTypeString(SalesType type)
    {
      string val = "";
      switch (type)
      {
        case SalesType.All:
          val = "< ALL >";
          break;
        case SalesType.Cash:
          val = "Cash Sale";
          break;
        case SalesType.SitDown:
          val = "Sit Down";
          break;
        case SalesType.TakeOut:
          val = "Take out";
          break;
      }
      return val;
    }

    /// <summary>
    /// Changing the category reloads the product list, which resets the product choice to "&lt; ALL
    /// &gt;".
    /// </summary>
    private void CategoryComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      loadProductList();
    }
  }
}
