using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using DorraVan;
using SharedUtils;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    using ClosedXML = DorraVan.ClosedXML;
    /// <summary>
    /// Summary description for SuhGLCodes.
    /// </summary>
    public class SuhGLCodes : FormTemplate
    {//===============

        #region attributes
        /// <summary>
        /// Row index of the last cell the user entered. CopyDownButton_Click uses it as the source
        /// row, and -1 means no row has been chosen yet.
        /// </summary>
        private int mCurrentRowNumber = -1;
        /// <summary>
        /// Values stored in the FilterTag column. Other covers both non-accommodation products and
        /// levies; the GL type column (1 or 2) tells them apart. The numbers are written into the
        /// grid as plain ints in loadCodes and AddRevCentresButton_Click, so they must stay in step
        /// with this enum.
        /// </summary>
        private enum RowFilter
        {
            Accom = 1, // 1
            /// <summary>
            /// Members after Accom count up from 1, so Other is 2, Payment 3, Expense 4, Purchases
            /// 5, RCProducts 6 and RCAccomConf 7. These are the same numbers loadCodes and
            /// AddRevCentresButton_Click write as literals, and doSort, getRows and checkCodes
            /// compare the FilterTag cell with them after casting to int.
            /// </summary>
            Other,
            Payment,
            Expense,
            Purchases,
            RCProducts,
            RCAccomConf
        }

        /// <summary>
        /// Loaded in the constructor only when SdlDB.Active is true. getCodeInfo, okClicked,
        /// checkCodes, SuhGLCodes_Load and the purchases checks read it without a null check, so
        /// they depend on the constructor having loaded it.
        /// </summary>
        private SdlVenueInfo mActiveVenue;
        /// <summary>
        /// Shared empty template returned by getGLCode when no saved code matches. It is only read
        /// from, never added to the saved list, because okClicked loads a fresh instance for each
        /// row.
        /// </summary>
        private SdlGLCode mNewGLCode = SdlDB.DBServer.LoadGLCode1();
        /// <summary>
        /// Saved mappings read from the server. getGLCode searches it for each row,
        /// populateCodesComboBox adds its codes and descriptions to the drop-downs, and
        /// UpdateAccountingButton_Click reloads it after a sync. Grid edits do not change it; saved
        /// values only come back into it through a reload.
        /// </summary>
        private List<SdlGLCode> mGLCodes;
        /// <summary>
        /// Code and name pairs behind the drop-downs. populateCodesComboBox replaces it with the
        /// list it is given and appends saved codes, and CodesDataGrid_CellValidating looks typed
        /// values up in it to fill the paired column.
        /// </summary>
        private List<FennolioXeroInterface.Account> mAccounts = new List<FennolioXeroInterface.Account>();
        #endregion

        #region controls
        /// <summary>
        /// Holds twelve columns in the order passed to Columns.AddRange in InitializeComponent.
        /// That order gives the fixed cell positions 0 to 11 that okClicked, checkCodes,
        /// InsertCategoriesButton_Click and CopyDownButton_Click index by number.
        /// </summary>
        private System.Windows.Forms.DataGridView CodesDataGrid;
        private System.Windows.Forms.Button CopyButton;
        private System.Windows.Forms.CheckBox AccCheckBox;
        private System.Windows.Forms.CheckBox OtherCheckBox;
        private System.Windows.Forms.CheckBox ExpCheckBox;
        private System.Windows.Forms.CheckBox PayCheckBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox GuestAccountTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox DebtorAccountTextBox;
        private System.Windows.Forms.Button UpdateAccountingButton;
        private System.Windows.Forms.Button InsertCategoriesButton;
        private System.Windows.Forms.Button ClearsAllButton;
        private System.Windows.Forms.Button buttonSaveClose;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TextBox textBoxDepositDesc;
        private System.Windows.Forms.Label labelDepositCode;
        private System.Windows.Forms.TextBox textBoxDepositCode;
        private System.Windows.Forms.Label labelDepositDesc;
        private System.Windows.Forms.Button CopyDownButton;
        private System.Windows.Forms.CheckBox checkBoxPurchases;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label labelSuppPrefix;
        private System.Windows.Forms.TextBox textBoxSuppPrefix;
        private System.Windows.Forms.Button buttonConnectXero;
        private System.Windows.Forms.Button AddRevCentresButton;
        private System.Windows.Forms.Button ExportButton;
        private System.Windows.Forms.Button ImportButton;
        private System.Windows.Forms.ComboBox revCentreComboBox;
        private System.Windows.Forms.DataGridViewTextBoxColumn SemperProductCode;
        private System.Windows.Forms.DataGridViewComboBoxColumn GLAccountCode;
        private System.Windows.Forms.DataGridViewComboBoxColumn GLAccountDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn AccountingSystem;
        private System.Windows.Forms.DataGridViewTextBoxColumn EnforcedAccount;
        private System.Windows.Forms.DataGridViewCheckBoxColumn GenerateReversal;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReverseAccount;
        private System.Windows.Forms.DataGridViewTextBoxColumn JalvaVelSemperWCFGLType;
        /// <summary>
        /// ID of the entity the row maps: a product, levy, payment type or expense type ID.
        /// okClicked stores it in the SdlGLCode field picked by the GL type, and addRow and
        /// updateRowsList use it with the filter tag to tell rows apart.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn Tag;
        /// <summary>
        /// Holds a RowFilter value as a boxed int. doSort, updateRowsList, getRows and checkCodes
        /// unbox it with (int), so any code that builds rows has to put an int here, not a string
        /// or a long.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn FilterTag;
        /// <summary>
        /// Filled only on rev centre rows, with the name shown in the filter combo;
        /// updateRevCentreComboBox takes the entry text from it.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn RevCentreName;
        /// <summary>
        /// Rev centre ID, filled only on rev centre rows. A null here is read as -1 by okClicked
        /// and addRow, which is the value getGLCode matches for a product's base mapping.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn PosRevenueID;
        /// <summary>
        /// Snapshot of every row, including the ones hidden by the check boxes or the rev centre
        /// filter. Filters rebuild the grid from this array, so edits to visible rows must be
        /// written back here (updateRowsList) before a filter hides them.
        /// </summary>
        private System.Windows.Forms.DataGridViewRow[] mRows;
        private System.Windows.Forms.Label RevenueCentresLbl;
        private System.Windows.Forms.TextBox textBoxSupDiscDesc;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBoxSupDiscCode;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBoxSupDelDesc;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxSupDelCode;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxRCDepositDesc;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxRCDepositCode;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Set when any row still has error text after validation. buttonSaveClose only closes the
        /// form when this is false, even if the save itself returned true.
        /// </summary>
        private bool mErrorExist;
        #endregion

        #region constructor
        /// <summary>
        /// Nothing is loaded when SdlDB.Active is false: the grid stays empty, the combo columns
        /// have no items and mActiveVenue stays null, which SuhGLCodes_Load then reads.
        /// </summary>
        public SuhGLCodes()
        {
            // Must come first, because every statement below touches a control or column that
            // InitializeComponent creates.
            this.InitializeComponent();

            // Hidden before the venue is known, so the button stays hidden when the database is
            // not active.
            this.buttonConnectXero.Visible = false;

            if (SdlDB.Active)
            {
                // The venue fetched here is the object the text boxes bind to and the one
                // okClicked later saves.
                this.mActiveVenue = SdlDB.DBServer.GetActiveVenue();

                // An AccountingSystem value of 2 is Xero elsewhere in this file; the connect
                // button only applies to that system.
                this.buttonConnectXero.Visible = this.mActiveVenue.AccountingSystem == 2;

                // Two-way bindings to the venue object. okClicked still copies each visible box
                // back to the venue by hand before SaveVenueInfo, so hidden boxes keep their
                // stored values.
                this.DebtorAccountTextBox.DataBindings.Add("Text", mActiveVenue, "PastelDebtorControlAccount");
                this.GuestAccountTextBox.DataBindings.Add("Text", mActiveVenue, "PastelGuestControlAccount");
                this.textBoxDepositCode.DataBindings.Add("Text", mActiveVenue, "PastelDepositCode");
                this.textBoxDepositDesc.DataBindings.Add("Text", mActiveVenue, "PastelDepositDescription");

                // The supplier discount, delivery and rev centre deposit boxes are bound in the
                // same way; whether they are shown, and so whether okClicked writes them back, is
                // decided further down.
                this.textBoxSupDiscCode.DataBindings.Add("Text", mActiveVenue, "PastelSupDiscCode");
                this.textBoxSupDiscDesc.DataBindings.Add("Text", mActiveVenue, "PastelSupDiscDescription");
                this.textBoxSupDelCode.DataBindings.Add("Text", mActiveVenue, "PastelDeliveryCode");
                this.textBoxSupDelDesc.DataBindings.Add("Text", mActiveVenue, "PastelDeliveryDescription");
                this.textBoxRCDepositCode.DataBindings.Add("Text", mActiveVenue, "PastelRCDepositCode");
                this.textBoxRCDepositDesc.DataBindings.Add("Text", mActiveVenue, "PastelRCDepositDescription");

                // Starts as an empty list, so populateCodesComboBox still runs and still adds the
                // saved codes when no organisation is cached.
                List<FennolioXeroInterface.Account> lAccounts = new List<SharedUtils.FennolioXeroInterface.Account>();

                // The account list is only fetched when an organisation is cached; otherwise the
                // combo boxes are filled from the saved GL codes alone.
                if (!string.IsNullOrEmpty(SdlCache.XeroOrganisation))
                {
                    // The list is read from a new interface object; a null result is turned into
                    // an empty list by populateCodesComboBox.
                    lAccounts = new FennolioXeroInterface(this.Name, false, true).Accounts;
                }

                // mGLCodes must be loaded before populateCodesComboBox and loadCodes, since both
                // read it.
                mGLCodes = SdlDB.DBServer.LoadGLCodes();
                
                populateCodesComboBox(lAccounts);

                // These three handlers are attached here rather than in InitializeComponent.
                // CellValidating has to be in place before the user edits, because it is what lets
                // typed codes into the combo cells.
                this.CodesDataGrid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(CodesDataGrid_EditingControlShowing);
                this.CodesDataGrid.CurrentCellChanged += new EventHandler(CodesDataGrid_CurrentCellChanged);
                this.CodesDataGrid.CellValidating += new DataGridViewCellValidatingEventHandler(CodesDataGrid_CellValidating);
                // loadCodes fills the grid, takes the mRows snapshot and fills the rev centre
                // filter; the check box and filter handlers all rely on that snapshot existing.
                loadCodes();
                // Made visible here and hidden again below for systems other than Pastel and Xero.
                this.UpdateAccountingButton.Visible = true;

                // Only the accommodation box is disabled. It keeps the ticked state set in
                // InitializeComponent, so accommodation rows still show and the user cannot hide
                // them.
                if (SdlDB.CurrentApp == AppType.TouchPOS)
                {
                    this.AccCheckBox.Enabled = false;
                }

                // The control-account boxes are shown only when the venue posts summaries. Their
                // visibility also decides whether okClicked saves them and whether
                // checkGroupValues demands the guest account.
                label2.Visible = GuestAccountTextBox.Visible = mActiveVenue.PostSummary;
                label1.Visible = DebtorAccountTextBox.Visible = mActiveVenue.PostSummaryTotals;

                // The rev centre deposit fields apply only to Pastel venues.
                label7.Visible = label8.Visible = textBoxRCDepositDesc.Visible = textBoxRCDepositCode.Visible = mActiveVenue.AccountingSystem == (int)AccountingSystemType.Pastel ;
                // Supplier discount and delivery codes only matter when supplier GRVs are not
                // excluded, which matches the condition for building Purchases rows in loadCodes.
                label3.Visible = label4.Visible = label5.Visible = label6.Visible = textBoxSupDelCode.Visible = textBoxSupDelDesc.Visible = textBoxSupDiscCode.Visible = textBoxSupDiscDesc.Visible = !mActiveVenue.PastelExludeSuppliersGRVs;

                // Deposit fields are made visible only for Pastel and Xero. For other systems
                // their visibility is not changed here, and okClicked writes back only the boxes
                // that are visible.
                if (mActiveVenue.AccountingSystem == (int)AccountingSystemType.Pastel || mActiveVenue.AccountingSystem == (int)AccountingSystemType.Xero)
                {
                    this.labelDepositCode.Visible = this.labelDepositDesc.Visible = this.textBoxDepositCode.Visible = this.textBoxDepositDesc.Visible = UpdateAccountingButton.Visible = true;
                }
                else
                {
                    this.UpdateAccountingButton.Visible = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// The code and description columns are combo boxes that accept typed text. A combo cell
        /// rejects a value that is not in its Items, so any new text is added to Items before the
        /// commit. When the text is a known value, the paired column is filled from the account
        /// list. DisplayIndex is used as the column index, which holds while the columns are not
        /// reordered.
        /// </summary>
        private void CodesDataGrid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // GLAccountCode is the second column, so this branch handles edits to the code cell
            // and the next one edits to the description cell.
            if (e.ColumnIndex == this.GLAccountCode.DisplayIndex)
            {
                // Items.Contains compares objects with Equals, so the formatted text must match an
                // item exactly, including case and spaces; "4000 " is treated as a new code.
                if (!this.GLAccountCode.Items.Contains(e.FormattedValue))
                {
                    // A newly typed code does not fill the description, since there is no account
                    // to look it up in.
                    this.GLAccountCode.Items.Add(e.FormattedValue);
                }
                else
                {
                    // Account is read with .Name straight after Find, so it must be a value type:
                    // Find returns a default with a null Name when nothing matches, and the empty
                    // check then skips the update.
                    FennolioXeroInterface.Account lAccount = mAccounts.Find(A => A.Code == e.FormattedValue.ToString());
                    if (!string.IsNullOrEmpty(lAccount.Name))
                    {
                        this.CodesDataGrid.Rows[e.RowIndex].Cells[this.GLAccountDescription.DisplayIndex].Value = lAccount.Name;
                    }
                }
                // Writing the typed text straight to the cell keeps it in the row even when it was
                // only just added to Items.
                this.CodesDataGrid.CurrentCell.Value = e.FormattedValue;
            }
            else if (e.ColumnIndex == this.GLAccountDescription.DisplayIndex)
            {
                if (!this.GLAccountDescription.Items.Contains(e.FormattedValue))
                {
                    this.GLAccountDescription.Items.Add(e.FormattedValue);
                }
                else
                {
                    // Matching is by name; when two accounts share a name, Find returns the first
                    // one in list order and its code is used.
                    FennolioXeroInterface.Account lAccount = mAccounts.Find(A => A.Name == e.FormattedValue.ToString());
                    if (!string.IsNullOrEmpty(lAccount.Code))
                    {
                        this.CodesDataGrid.Rows[e.RowIndex].Cells[this.GLAccountCode.DisplayIndex].Value = lAccount.Code;
                    }
                }
                this.CodesDataGrid.CurrentCell.Value = e.FormattedValue;
            }
        }

        /// <summary>
        /// Builds the code and description drop-down items from the accounting-system accounts plus
        /// every saved GL code. This lets existing mappings display even when they are missing from
        /// the fetched list. A null list is treated as empty, and errors are only logged so the
        /// form still opens.
        /// </summary>
        private void populateCodesComboBox(List<FennolioXeroInterface.Account> pAccounts)
        {
            try
            {
                // The list passed in is kept as it is, not copied, so the saved codes appended
                // below also land in the caller's list.
                mAccounts = pAccounts;
                if (mAccounts == null)
                {
                    mAccounts = new List<FennolioXeroInterface.Account>();
                }

                if (!SdlCache.ListIsNullOrEmpty(mGLCodes))
                {
                    for (int x = 0; x < mGLCodes.Count; x++)
                    {
                        // A saved code is added when either its code or its description is
                        // unknown, so a code whose description differs from the fetched account
                        // still gets its own entry.
                        if (SdlCache.ListIsNullOrEmpty(mAccounts) || (!mAccounts.Any(A => A.Code == mGLCodes[x].GLAccount) || !mAccounts.Any(A => A.Name == mGLCodes[x].GLAccountDescription)))
                        {
                            // Example: a saved code 4000 described as Sales, when the fetched list
                            // holds 4000 named Revenue, adds a second 4000 entry named Sales, so
                            // both descriptions end up in the description drop-down.
                            mAccounts.Add(new FennolioXeroInterface.Account()
                            {
                                Code = mGLCodes[x].GLAccount,
                                Name = mGLCodes[x].GLAccountDescription
                            });
                        }
                    }
                }

                if (!SdlCache.ListIsNullOrEmpty(mAccounts))
                {
                    // Both loops skip values already in Items, so a code shared by two accounts
                    // appears once in the code list.
                    for (int x = 0; x < mAccounts.Count; x++)
                    {
                        // The code column has Sorted set in InitializeComponent, so the code
                        // drop-down shows in sorted order whatever the order of this loop; the
                        // description column keeps insertion order.
                        if (!GLAccountCode.Items.Contains(mAccounts[x].Code))
                        {
                            this.GLAccountCode.Items.Add(mAccounts[x].Code);
                        }
                        if (!GLAccountDescription.Items.Contains(mAccounts[x].Name))
                        {
                            this.GLAccountDescription.Items.Add(mAccounts[x].Name);
                        }
                    }
                }

                // The empty entry lets a cell be cleared (ClearsAllButton writes "") without the
                // combo cell rejecting the value.
                if (!GLAccountCode.Items.Contains(string.Empty))
                {
                    // Running populateCodesComboBox again, as UpdateGLMapping does, adds nothing
                    // twice thanks to these Contains checks.
                    this.GLAccountCode.Items.Add(string.Empty);
                }

                if (!GLAccountDescription.Items.Contains(string.Empty))
                {
                    this.GLAccountDescription.Items.Add(string.Empty);
                }
            }
            catch (Exception pEx)
            {
                // A failure part way leaves the items that were already added; the form still
                // opens with those.
                SdlDB.WriteLog(pEx, SdlDB.LogType.Admin);
            }
        }

        #region Combobox
        /// <summary>
        /// A DropDown style turns the combo editor into a free-text box, so users can type codes
        /// that are not in the list yet; CellValidating then adds them.
        /// </summary>
        private void CodesDataGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only combo editors are changed; text box editors for the other columns are left as
            // they are.
            if (e.Control is DataGridViewComboBoxEditingControl)
            {
                (e.Control as DataGridViewComboBoxEditingControl).DropDownStyle = ComboBoxStyle.DropDown;
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Designer-generated layout. The column order in Columns.AddRange fixes the cell positions
        /// that much of the code reads by number, and the check boxes start ticked, so every group
        /// is shown when the form opens.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhGLCodes));
            this.CodesDataGrid = new System.Windows.Forms.DataGridView();
            this.SemperProductCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GLAccountCode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.GLAccountDescription = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.AccountingSystem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EnforcedAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.GenerateReversal = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ReverseAccount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.JalvaVelSemperWCFGLType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FilterTag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RevCentreName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PosRevenueID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CopyButton = new System.Windows.Forms.Button();
            this.AccCheckBox = new System.Windows.Forms.CheckBox();
            this.OtherCheckBox = new System.Windows.Forms.CheckBox();
            this.PayCheckBox = new System.Windows.Forms.CheckBox();
            this.ExpCheckBox = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.GuestAccountTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.DebtorAccountTextBox = new System.Windows.Forms.TextBox();
            this.UpdateAccountingButton = new System.Windows.Forms.Button();
            this.InsertCategoriesButton = new System.Windows.Forms.Button();
            this.ClearsAllButton = new System.Windows.Forms.Button();
            this.buttonSaveClose = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.textBoxDepositDesc = new System.Windows.Forms.TextBox();
            this.labelDepositCode = new System.Windows.Forms.Label();
            this.textBoxDepositCode = new System.Windows.Forms.TextBox();
            this.labelDepositDesc = new System.Windows.Forms.Label();
            this.CopyDownButton = new System.Windows.Forms.Button();
            this.checkBoxPurchases = new System.Windows.Forms.CheckBox();
            this.labelSuppPrefix = new System.Windows.Forms.Label();
            this.textBoxSuppPrefix = new System.Windows.Forms.TextBox();
            this.buttonConnectXero = new System.Windows.Forms.Button();
            this.AddRevCentresButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.ImportButton = new System.Windows.Forms.Button();
            this.revCentreComboBox = new System.Windows.Forms.ComboBox();
            this.RevenueCentresLbl = new System.Windows.Forms.Label();
            this.textBoxSupDiscDesc = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.textBoxSupDiscCode = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxSupDelDesc = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxSupDelCode = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxRCDepositDesc = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBoxRCDepositCode = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.CodesDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // CodesDataGrid
            // 
            this.CodesDataGrid.AllowUserToAddRows = false;
            this.CodesDataGrid.AllowUserToDeleteRows = false;
            this.CodesDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.CodesDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.SemperProductCode,
            this.GLAccountCode,
            this.GLAccountDescription,
            this.AccountingSystem,
            this.EnforcedAccount,
            this.GenerateReversal,
            this.ReverseAccount,
            this.JalvaVelSemperWCFGLType,
            this.Tag,
            this.FilterTag,
            this.RevCentreName,
            this.PosRevenueID});
            resources.ApplyResources(this.CodesDataGrid, "CodesDataGrid");
            this.CodesDataGrid.Name = "CodesDataGrid";
            // 
            // SemperProductCode
            // 
            resources.ApplyResources(this.SemperProductCode, "SemperProductCode");
            this.SemperProductCode.Name = "SemperProductCode";
            this.SemperProductCode.ReadOnly = true;
            // 
            // GLAccountCode
            // 
            resources.ApplyResources(this.GLAccountCode, "GLAccountCode");
            this.GLAccountCode.Name = "GLAccountCode";
            this.GLAccountCode.Sorted = true;
            this.GLAccountCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // GLAccountDescription
            // 
            resources.ApplyResources(this.GLAccountDescription, "GLAccountDescription");
            this.GLAccountDescription.Name = "GLAccountDescription";
            // 
            // AccountingSystem
            // 
            resources.ApplyResources(this.AccountingSystem, "AccountingSystem");
            this.AccountingSystem.Name = "AccountingSystem";
            this.AccountingSystem.ReadOnly = true;
            // 
            // EnforcedAccount
            // 
            resources.ApplyResources(this.EnforcedAccount, "EnforcedAccount");
            this.EnforcedAccount.Name = "EnforcedAccount";
            // 
            // GenerateReversal
            // 
            resources.ApplyResources(this.GenerateReversal, "GenerateReversal");
            this.GenerateReversal.Name = "GenerateReversal";
            this.GenerateReversal.ReadOnly = true;
            // 
            // ReverseAccount
            // 
            resources.ApplyResources(this.ReverseAccount, "ReverseAccount");
            this.ReverseAccount.Name = "ReverseAccount";
            this.ReverseAccount.ReadOnly = true;
            // 
            // JalvaVelSemperWCFGLType
            // 
            resources.ApplyResources(this.JalvaVelSemperWCFGLType, "JalvaVelSemperWCFGLType");
            this.JalvaVelSemperWCFGLType.Name = "JalvaVelSemperWCFGLType";
            this.JalvaVelSemperWCFGLType.ReadOnly = true;
            // 
            // Tag
            // 
            resources.ApplyResources(this.Tag, "Tag");
            this.Tag.Name = "Tag";
            this.Tag.ReadOnly = true;
            // 
            // FilterTag
            // 
            resources.ApplyResources(this.FilterTag, "FilterTag");
            this.FilterTag.Name = "FilterTag";
            this.FilterTag.ReadOnly = true;
            // 
            // RevCentreName
            // 
            resources.ApplyResources(this.RevCentreName, "RevCentreName");
            this.RevCentreName.Name = "RevCentreName";
            this.RevCentreName.ReadOnly = true;
            // 
            // PosRevenueID
            // 
            resources.ApplyResources(this.PosRevenueID, "PosRevenueID");
            this.PosRevenueID.Name = "PosRevenueID";
            this.PosRevenueID.ReadOnly = true;
            // 
            // CopyButton
            // 
            resources.ApplyResources(this.CopyButton, "CopyButton");
            this.CopyButton.Name = "CopyButton";
            this.CopyButton.Click += new System.EventHandler(this.CopyButton_Click);
            // 
            // AccCheckBox
            // 
            resources.ApplyResources(this.AccCheckBox, "AccCheckBox");
            this.AccCheckBox.Checked = true;
            this.AccCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.AccCheckBox.Name = "AccCheckBox";
            this.AccCheckBox.UseVisualStyleBackColor = true;
            this.AccCheckBox.CheckedChanged += new System.EventHandler(this.AccCheckBox_CheckedChanged);
            // 
            // OtherCheckBox
            // 
            resources.ApplyResources(this.OtherCheckBox, "OtherCheckBox");
            this.OtherCheckBox.Checked = true;
            this.OtherCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OtherCheckBox.Name = "OtherCheckBox";
            this.OtherCheckBox.UseVisualStyleBackColor = true;
            this.OtherCheckBox.CheckedChanged += new System.EventHandler(this.OtherCheckBox_CheckedChanged);
            // 
            // PayCheckBox
            // 
            resources.ApplyResources(this.PayCheckBox, "PayCheckBox");
            this.PayCheckBox.Checked = true;
            this.PayCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PayCheckBox.Name = "PayCheckBox";
            this.PayCheckBox.UseVisualStyleBackColor = true;
            this.PayCheckBox.CheckedChanged += new System.EventHandler(this.PayExpCheckBox_CheckedChanged);
            // 
            // ExpCheckBox
            // 
            resources.ApplyResources(this.ExpCheckBox, "ExpCheckBox");
            this.ExpCheckBox.Checked = true;
            this.ExpCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ExpCheckBox.Name = "ExpCheckBox";
            this.ExpCheckBox.UseVisualStyleBackColor = true;
            this.ExpCheckBox.CheckedChanged += new System.EventHandler(this.ExpCheckBox_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // GuestAccountTextBox
            // 
            resources.ApplyResources(this.GuestAccountTextBox, "GuestAccountTextBox");
            this.GuestAccountTextBox.Name = "GuestAccountTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // DebtorAccountTextBox
            // 
            resources.ApplyResources(this.DebtorAccountTextBox, "DebtorAccountTextBox");
            this.DebtorAccountTextBox.Name = "DebtorAccountTextBox";
            // 
            // UpdateAccountingButton
            // 
            resources.ApplyResources(this.UpdateAccountingButton, "UpdateAccountingButton");
            this.UpdateAccountingButton.Name = "UpdateAccountingButton";
            this.UpdateAccountingButton.Click += new System.EventHandler(this.UpdateAccountingButton_Click);
            // 
            // InsertCategoriesButton
            // 
            resources.ApplyResources(this.InsertCategoriesButton, "InsertCategoriesButton");
            this.InsertCategoriesButton.Name = "InsertCategoriesButton";
            this.InsertCategoriesButton.Click += new System.EventHandler(this.InsertCategoriesButton_Click);
            // 
            // ClearsAllButton
            // 
            resources.ApplyResources(this.ClearsAllButton, "ClearsAllButton");
            this.ClearsAllButton.Name = "ClearsAllButton";
            this.ClearsAllButton.Click += new System.EventHandler(this.ClearsAllButton_Click);
            // 
            // buttonSaveClose
            // 
            resources.ApplyResources(this.buttonSaveClose, "buttonSaveClose");
            this.buttonSaveClose.Name = "buttonSaveClose";
            this.buttonSaveClose.Click += new System.EventHandler(this.buttonSaveClose_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // textBoxDepositDesc
            // 
            resources.ApplyResources(this.textBoxDepositDesc, "textBoxDepositDesc");
            this.textBoxDepositDesc.Name = "textBoxDepositDesc";
            // 
            // labelDepositCode
            // 
            resources.ApplyResources(this.labelDepositCode, "labelDepositCode");
            this.labelDepositCode.Name = "labelDepositCode";
            // 
            // textBoxDepositCode
            // 
            resources.ApplyResources(this.textBoxDepositCode, "textBoxDepositCode");
            this.textBoxDepositCode.Name = "textBoxDepositCode";
            // 
            // labelDepositDesc
            // 
            resources.ApplyResources(this.labelDepositDesc, "labelDepositDesc");
            this.labelDepositDesc.Name = "labelDepositDesc";
            // 
            // CopyDownButton
            // 
            resources.ApplyResources(this.CopyDownButton, "CopyDownButton");
            this.CopyDownButton.Name = "CopyDownButton";
            this.CopyDownButton.Click += new System.EventHandler(this.CopyDownButton_Click);
            // 
            // checkBoxPurchases
            // 
            resources.ApplyResources(this.checkBoxPurchases, "checkBoxPurchases");
            this.checkBoxPurchases.Checked = true;
            this.checkBoxPurchases.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxPurchases.Name = "checkBoxPurchases";
            this.checkBoxPurchases.UseVisualStyleBackColor = true;
            this.checkBoxPurchases.CheckedChanged += new System.EventHandler(this.checkBoxPurchases_CheckedChanged);
            // 
            // labelSuppPrefix
            // 
            resources.ApplyResources(this.labelSuppPrefix, "labelSuppPrefix");
            this.labelSuppPrefix.Name = "labelSuppPrefix";
            // 
            // textBoxSuppPrefix
            // 
            resources.ApplyResources(this.textBoxSuppPrefix, "textBoxSuppPrefix");
            this.textBoxSuppPrefix.Name = "textBoxSuppPrefix";
            // 
            // buttonConnectXero
            // 
            resources.ApplyResources(this.buttonConnectXero, "buttonConnectXero");
            this.buttonConnectXero.Name = "buttonConnectXero";
            this.buttonConnectXero.Click += new System.EventHandler(this.buttonConnectXero_Click);
            // 
            // AddRevCentresButton
            // 
            resources.ApplyResources(this.AddRevCentresButton, "AddRevCentresButton");
            this.AddRevCentresButton.Name = "AddRevCentresButton";
            this.AddRevCentresButton.Click += new System.EventHandler(this.AddRevCentresButton_Click);
            // 
            // ExportButton
            // 
            resources.ApplyResources(this.ExportButton, "ExportButton");
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // ImportButton
            // 
            resources.ApplyResources(this.ImportButton, "ImportButton");
            this.ImportButton.Name = "ImportButton";
            this.ImportButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // revCentreComboBox
            // 
            resources.ApplyResources(this.revCentreComboBox, "revCentreComboBox");
            this.revCentreComboBox.FormattingEnabled = true;
            this.revCentreComboBox.Name = "revCentreComboBox";
            this.revCentreComboBox.SelectedIndexChanged += new System.EventHandler(this.revCentreComboBox_SelectedIndexChanged);
            // 
            // RevenueCentresLbl
            // 
            resources.ApplyResources(this.RevenueCentresLbl, "RevenueCentresLbl");
            this.RevenueCentresLbl.Name = "RevenueCentresLbl";
            // 
            // textBoxSupDiscDesc
            // 
            resources.ApplyResources(this.textBoxSupDiscDesc, "textBoxSupDiscDesc");
            this.textBoxSupDiscDesc.Name = "textBoxSupDiscDesc";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // textBoxSupDiscCode
            // 
            resources.ApplyResources(this.textBoxSupDiscCode, "textBoxSupDiscCode");
            this.textBoxSupDiscCode.Name = "textBoxSupDiscCode";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBoxSupDelDesc
            // 
            resources.ApplyResources(this.textBoxSupDelDesc, "textBoxSupDelDesc");
            this.textBoxSupDelDesc.Name = "textBoxSupDelDesc";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // textBoxSupDelCode
            // 
            resources.ApplyResources(this.textBoxSupDelCode, "textBoxSupDelCode");
            this.textBoxSupDelCode.Name = "textBoxSupDelCode";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxRCDepositDesc
            // 
            resources.ApplyResources(this.textBoxRCDepositDesc, "textBoxRCDepositDesc");
            this.textBoxRCDepositDesc.Name = "textBoxRCDepositDesc";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // textBoxRCDepositCode
            // 
            resources.ApplyResources(this.textBoxRCDepositCode, "textBoxRCDepositCode");
            this.textBoxRCDepositCode.Name = "textBoxRCDepositCode";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // SuhGLCodes
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxRCDepositDesc);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.textBoxRCDepositCode);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textBoxSupDelDesc);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxSupDelCode);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxSupDiscDesc);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxSupDiscCode);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.RevenueCentresLbl);
            this.Controls.Add(this.revCentreComboBox);
            this.Controls.Add(this.ImportButton);
            this.Controls.Add(this.ExportButton);
            this.Controls.Add(this.AddRevCentresButton);
            this.Controls.Add(this.buttonConnectXero);
            this.Controls.Add(this.labelSuppPrefix);
            this.Controls.Add(this.textBoxSuppPrefix);
            this.Controls.Add(this.checkBoxPurchases);
            this.Controls.Add(this.CopyDownButton);
            this.Controls.Add(this.textBoxDepositDesc);
            this.Controls.Add(this.labelDepositCode);
            this.Controls.Add(this.textBoxDepositCode);
            this.Controls.Add(this.labelDepositDesc);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonSaveClose);
            this.Controls.Add(this.ClearsAllButton);
            this.Controls.Add(this.InsertCategoriesButton);
            this.Controls.Add(this.UpdateAccountingButton);
            this.Controls.Add(this.DebtorAccountTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.GuestAccountTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.PayCheckBox);
            this.Controls.Add(this.ExpCheckBox);
            this.Controls.Add(this.OtherCheckBox);
            this.Controls.Add(this.AccCheckBox);
            this.Controls.Add(this.CopyButton);
            this.Controls.Add(this.CodesDataGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhGLCodes";
            this.Load += new System.EventHandler(this.SuhGLCodes_Load);
            ((System.ComponentModel.ISupportInitialize)(this.CodesDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region methods

        /// <summary>
        /// Instantiate up grid columns.
        /// </summary>
        private void createCodesGridColumns()
        {
            //This is all done in the design view now.
        }

        /// <summary>
        /// Get the code info.
        /// </summary>
        /// <param name="pProductID">Product ID.</param>
        /// <param name="pPaymentID">Payment type ID.</param>
        /// <param name="pExpenseID">Expense type ID.</param>
        /// <param name="pLevyID">Levy ID.</param>
        /// <returns></returns>
        private object[] getCodeInfo(int pProductID, int pPaymentID, int pExpenseID, int pLevyID, int pPurchase_ProductID,int pPosRevenueID = -1)
        {
            // The result may be the shared mNewGLCode template. Its values are only copied into
            // the new array here and never changed.
            SdlGLCode lGLCode = this.getGLCode(pProductID, pPaymentID, pExpenseID, pLevyID, pPurchase_ProductID, pPosRevenueID);

            //setup new object
            object[] pCodeInfo = new object[this.CodesDataGrid.Columns.Count];
            // Tag is filled only for a saved product mapping. The rev centre loops in loadCodes
            // rely on a null Tag to skip rev centres that have no saved mapping.
            if (lGLCode.ProductID > 0)
            {
                pCodeInfo[Tag.DisplayIndex] = lGLCode.ProductID;
            }

            // Code, description and the fields below come from the match found by getGLCode, or
            // from the empty template when there is none, so the template's contents decide what
            // unmapped rows show.
            pCodeInfo[this.GLAccountCode.DisplayIndex] = lGLCode.GLAccount;
            pCodeInfo[this.GLAccountDescription.DisplayIndex] = lGLCode.GLAccountDescription;
            // Xero rows show the internal GUID and other systems show the numeric ID. An empty
            // GUID or a negative ID shows as "".
            pCodeInfo[this.AccountingSystem.DisplayIndex] = mActiveVenue.AccountingSystem == 2 ? (!SdlCache.GuidIsNullOrEmpty(lGLCode.InternalGUID) ? lGLCode.InternalGUID.ToString() : "") : (lGLCode.GLPastelID < 0 ? "" : lGLCode.GLPastelID.ToString());
            pCodeInfo[this.EnforcedAccount.DisplayIndex] = lGLCode.DefaultAccount;
            // Stored as the text "True" or "False". CodesDataGrid_CurrentCellChanged parses it
            // back with bool.TryParse, and Convert.ToBoolean in okClicked and checkReversals
            // accepts both this text and a bool.
            pCodeInfo[this.GenerateReversal.DisplayIndex] = lGLCode.GenerateReversal ? "True" : "False";
            pCodeInfo[this.ReverseAccount.DisplayIndex] = lGLCode.ReverseAccount;

            // The name, GL type, filter tag and rev centre cells are left for the caller to fill;
            // fillGrid turns a null name into "".
            return pCodeInfo;
        }

        /// <summary>
        /// Get the GLCode that is already set up, else return a new GLCode 
        /// </summary>
        /// <param name="pProductID">Product ID.</param>
        /// <param name="pPaymentID">Payment type ID.</param>
        /// <param name="pExpenseID">Expense type ID.</param>
        /// <param name="pLevyID">Levy ID.</param>
        /// <param name="pPosRevenueID"> Rev Centre ID </param>
        /// <returns></returns>
        private SdlGLCode getGLCode(int pProductID, int pPaymentID, int pExpenseID, int pLevyID, int pPurchase_ProductID, int pPosRevenueID)
        {
            //setup new object
            SdlGLCode lGLCode = this.mNewGLCode;

            //find default GL code to send back to grid if
            //no GL code has been setup for product. 
            if (pProductID > 0)
            {
                // Each check below overwrites the previous result, so if more than one ID were
                // positive the last one would win; every caller shown passes -1 for all but one. A
                // product call with pPosRevenueID -1 matches only the mapping saved with
                // PosRevenueID -1, so a rev centre mapping never fills a base row.
                lGLCode = mGLCodes.Find(G => G.ProductID == pProductID && G.PosRevenueID == pPosRevenueID);
            }
            if (pPaymentID > 0)
            {
                // Payments, expenses, levies and purchases are matched on their own ID only; the
                // rev centre argument plays no part.
                lGLCode = mGLCodes.Find(G => G.PaymentTypeID == pPaymentID);
            }
            if (pExpenseID > 0)
            {
                lGLCode = mGLCodes.Find(G => G.ExpenseTypeID == pExpenseID);
            }
            if (pLevyID > 0)
            {
                lGLCode = mGLCodes.Find(G => G.LevyID == pLevyID);
            }
            if (pPurchase_ProductID > 0)
            {
                // Purchase mappings are matched on Purchase_ProductID, so a product's sales
                // mapping and its purchases mapping are found separately.
                lGLCode = mGLCodes.Find(G => G.Purchase_ProductID == pPurchase_ProductID);
            }
            // When nothing matches, Find returns null and the shared empty template is used
            // instead.
            if (lGLCode != null)
            {
                // The returned object is the one held in mGLCodes, not a copy; getCodeInfo only
                // reads it.
                return lGLCode;
            }
            else
            {
                return this.mNewGLCode;
            }
        }

        /// <summary>
        /// Load the GL codes.
        /// </summary>
        private void loadCodes()
        {
            // Reused for every row; each getCodeInfo call returns a new array, so rows already
            // added to a list are not changed by later steps.
            object[] lCodeInfo = null;

            try
            {
                // The DataSource is cleared before the rows, because Rows.Clear is not allowed on
                // a bound grid. The finally block clears again in case the first clear threw.
                CodesDataGrid.DataSource = null;     //#1101
                // Rows.Clear removes all rows, so a reload after UpdateAccountingButton_Click
                // starts from an empty grid.
                CodesDataGrid.Rows.Clear();
            }
            catch (Exception)
            {
            }
            finally
            {
                CodesDataGrid.Rows.Clear();     //#1101
            }

            #region Populate Lists
            // Rows are collected per group and then added to the grid in a set order:
            // accommodation, other products, rev centre accommodation, rev centre products,
            // purchases, then levies, payments and expenses. doSort rebuilds the same order after
            // every filter change.
            List<object[]> accomList = new List<object[]>();
            List<object[]> otherList = new List<object[]>();

            List<object[]> purchaseList = new List<object[]>();
            List<object[]> rcaccomconfigList = new List<object[]>();
            List<object[]> rcproductsList = new List<object[]>();

            // Rev centre lookup list shared by both product branches; rev centre rows are only
            // built when it has entries.
            List<SdlLookupElement> revCentres = SdlCache.LuLookupPOSRevenueIDs.list;

            foreach (SdhProduct Prod in SdlCache.Products)
            {
                // The split decides the filter tag: non-accommodation products get 2 and may also
                // get rev centre and purchases rows, the rest get 1.
                if (SdlCache.IsNonAccommodation(Prod.ProductID))
                {
                    // Non-accommodation products are listed when they have transactions, or when
                    // they are active and can be sold.
                    if (Prod.TransExist || (Prod.IsActive && !Prod.NeverSold))
                    {
                        // Only the product ID is positive, so getGLCode looks up the product's
                        // base mapping, the one saved with PosRevenueID -1.
                        lCodeInfo = this.getCodeInfo(Prod.ProductID, -1, -1, -1, -1, -1);
                        lCodeInfo[SemperProductCode.DisplayIndex] = Prod.Name;
                        lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                        // Tag is set here even though getCodeInfo only sets it for saved mappings,
                        // so every base row carries its product ID whether or not it has a mapping
                        // yet.
                        lCodeInfo[Tag.DisplayIndex] = Prod.ProductID;
                        lCodeInfo[FilterTag.DisplayIndex] = 2;
                        otherList.Add(lCodeInfo);

                        //Rev Centre Others
                        if (mGLCodes.Any(G => G.ProductID == Prod.ProductID && G.PosRevenueID > 0) && !SdlCache.ListIsNullOrEmpty(revCentres))
                        {
                            // Only products with at least one saved rev centre mapping reach this
                            // loop, so products without one get no rev centre rows at all.
                            for (int i = 0; i < revCentres.Count; i++)
                            {
                                // Lookup entries with an ID of zero or less produce no row.
                                if (revCentres[i].ID > 0)
                                {
                                    lCodeInfo = this.getCodeInfo(Prod.ProductID, -1, -1, -1, -1, revCentres[i].ID);
                                    // getCodeInfo sets Tag only when a saved mapping for this
                                    // product and rev centre exists, so rev centres without one
                                    // are skipped.
                                    if (lCodeInfo[Tag.DisplayIndex] != null && Convert.ToInt32(lCodeInfo[Tag.DisplayIndex]) > 0)
                                    {
                                        // The "(RC name)" suffix is the same text ImportGlCodes
                                        // parses to find the rev centre, so the two formats must
                                        // change together.
                                        lCodeInfo[SemperProductCode.DisplayIndex] = Prod.Name + " (RC " + revCentres[i].name + ")";
                                        lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                                        lCodeInfo[Tag.DisplayIndex] = Prod.ProductID;
                                        lCodeInfo[FilterTag.DisplayIndex] = 6;
                                        lCodeInfo[this.RevCentreName.DisplayIndex] = revCentres[i].name;
                                        lCodeInfo[this.PosRevenueID.DisplayIndex] = revCentres[i].ID;
                                        rcproductsList.Add(lCodeInfo);
                                    }
                                }
                            }
                        }
                    }

                    // Purchase rows use the same product ID but store it as Purchase_ProductID.
                    // The " (Purchases)" suffix is what ImportGlCodes looks for.
                    if (!mActiveVenue.PastelExludeSuppliersGRVs && Prod.ProductID >= 1000 && (Prod.Purchased || (Prod.IsActive && Prod.CanBePurchased)))
                    {
                        // Example: an active product 1200 that can be purchased gets a purchases
                        // row on a venue that does not exclude supplier GRVs; product 900 never
                        // gets one, whatever its flags, because of the 1000 threshold.
                        lCodeInfo = this.getCodeInfo(-1, -1, -1, -1, Prod.ProductID, -1);
                        lCodeInfo[SemperProductCode.DisplayIndex] = Prod.Name + " (Purchases)";
                        lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                        lCodeInfo[Tag.DisplayIndex] = Prod.ProductID;
                        lCodeInfo[FilterTag.DisplayIndex] = 5;
                        purchaseList.Add(lCodeInfo);
                    }
                }
                else if (Prod.TransExist || Prod.IsActive)
                {
                    // Accommodation products only need transactions or the active flag; NeverSold
                    // is not looked at for them.
                    lCodeInfo = this.getCodeInfo(Prod.ProductID, -1, -1, -1, -1, -1);
                    lCodeInfo[SemperProductCode.DisplayIndex] = Prod.Name;
                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                    lCodeInfo[Tag.DisplayIndex] = Prod.ProductID;
                    lCodeInfo[FilterTag.DisplayIndex] = 1;
                    accomList.Add(lCodeInfo);

                    //Rev Centre Accommodation
                    if (mGLCodes.Any(G => G.ProductID == Prod.ProductID && G.PosRevenueID > 0) && !SdlCache.ListIsNullOrEmpty(revCentres))
                    {
                        // Same pattern as the non-accommodation branch, but the rows go to the rev
                        // centre accommodation list with filter tag 7.
                        for (int i = 0; i < revCentres.Count; i++)
                        {
                            if (revCentres[i].ID > 0)
                            {
                                lCodeInfo = this.getCodeInfo(Prod.ProductID, -1, -1, -1, -1, revCentres[i].ID);
                                if (lCodeInfo[Tag.DisplayIndex] != null && Convert.ToInt32(lCodeInfo[Tag.DisplayIndex]) > 0)
                                {
                                    lCodeInfo[SemperProductCode.DisplayIndex] = Prod.Name + " (RC " + revCentres[i].name + ")";
                                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                                    lCodeInfo[Tag.DisplayIndex] = Prod.ProductID;
                                    lCodeInfo[FilterTag.DisplayIndex] = 7;
                                    lCodeInfo[this.RevCentreName.DisplayIndex] = revCentres[i].name;
                                    lCodeInfo[this.PosRevenueID.DisplayIndex] = revCentres[i].ID;
                                    rcaccomconfigList.Add(lCodeInfo);
                                }
                            }
                        }
                    }
                }
            }
            #endregion

            #region Fill Grid
            // The empty-list checks only skip the loops; an empty group simply adds no rows.
            if (!SdlCache.ListIsNullOrEmpty(accomList))
            {
                for (int i = 0; i < accomList.Count; i++)
                {
                    this.fillGrid(accomList[i]);
                }
            }
            if (!SdlCache.ListIsNullOrEmpty(otherList))
            {
                for (int i = 0; i < otherList.Count; i++)
                {
                    this.fillGrid(otherList[i]);
                }
            }
            // Rev centre rows are added after all base product rows, not next to their product, so
            // a product and its rev centre rows are apart in the grid.
            if (!SdlCache.ListIsNullOrEmpty(rcaccomconfigList))
            {
                for (int i = 0; i < rcaccomconfigList.Count; i++)
                {
                    this.fillGrid(rcaccomconfigList[i]);
                }
            }
            if (!SdlCache.ListIsNullOrEmpty(rcproductsList))
            {
                for (int i = 0; i < rcproductsList.Count; i++)
                {
                    this.fillGrid(rcproductsList[i]);
                }
            }
            if (!SdlCache.ListIsNullOrEmpty(purchaseList))
            {
                for (int i = 0; i < purchaseList.Count; i++)
                {
                    this.fillGrid(purchaseList[i]);
                }
            }

            // Levies, payments and expenses go straight to fillGrid in cache order, after all
            // product groups.
            foreach (LevyInfo lLevy in SdlCache.Levies)
            {
                if (lLevy.mTransExist || lLevy.mIsActive)
                {
                    lCodeInfo = this.getCodeInfo(-1, -1, -1, lLevy.mLevyID, -1, -1);
                    lCodeInfo[SemperProductCode.DisplayIndex] = lLevy.mName;
                    // GL type 2 marks a levy; okClicked saves the tag as LevyID because of this
                    // value.
                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 2;
                    lCodeInfo[Tag.DisplayIndex] = lLevy.mLevyID;
                    // Levies share FilterTag 2 with other products; their GL type of 2 is what
                    // keeps them apart in doSort and in the save.
                    lCodeInfo[FilterTag.DisplayIndex] = 2;
                    this.fillGrid(lCodeInfo);
                }
            }

            foreach (SdlPaymentType lPaymentType in SdlCache.Payments)
            {
                if (lPaymentType.TransExist || lPaymentType.IsActive)
                {
                    lCodeInfo = this.getCodeInfo(-1, lPaymentType.PaymentTypeID, -1, -1, -1, -1);
                    lCodeInfo[SemperProductCode.DisplayIndex] = lPaymentType.Name;
                    // Payments use 3 for both GL type and filter tag, and expenses below use 4 for
                    // both.
                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 3;
                    lCodeInfo[Tag.DisplayIndex] = lPaymentType.PaymentTypeID;
                    lCodeInfo[FilterTag.DisplayIndex] = 3;
                    this.fillGrid(lCodeInfo);
                }
            }

            foreach (SdlExpenseType lExpense in SdlCache.ExpenseTypes)
            {
                if (lExpense.TransExist || lExpense.IsActive)
                {
                    lCodeInfo = this.getCodeInfo(-1, -1, lExpense.ExpenseTypeID, -1, -1, -1);
                    lCodeInfo[SemperProductCode.DisplayIndex] = lExpense.Name;
                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = 4;
                    lCodeInfo[Tag.DisplayIndex] = lExpense.ExpenseTypeID;
                    lCodeInfo[FilterTag.DisplayIndex] = 4;
                    this.fillGrid(lCodeInfo);
                }
            }

            //Copy rows
            mRows = new DataGridViewRow[CodesDataGrid.Rows.Count];
            // The snapshot is filled after every group is added, so it holds all rows whatever the
            // check boxes show.
            CodesDataGrid.Rows.CopyTo(mRows, 0);
            #endregion
            // Refilled last because it reads the new snapshot.
            this.updateRevCentreComboBox();
        }

        /// <summary>
        /// Rebuilds the rev centre filter from the rev centre rows in mRows, one entry per distinct
        /// ID greater than zero. "&lt;All&gt;" (ID -1) is always at index 0 and is selected before
        /// the others are added, so SelectedIndex &gt; 0 always means a specific rev centre.
        /// </summary>
        private void updateRevCentreComboBox()
        {
            this.revCentreComboBox.Items.Clear();
            this.revCentreComboBox.Items.Add(new SdlCache.ComboStruct() { mID = -1, mDesc = "<All>" });
            // After Items.Clear the index is -1, so selecting <All> changes it and raises
            // SelectedIndexChanged; revCentreComboBox_SelectedIndexChanged then rebuilds the grid
            // from mRows before the other entries are added.
            this.revCentreComboBox.SelectedIndex = this.revCentreComboBox.Items.Count - 1;
            if (this.mRows != null && this.mRows.Length > 0)
            {
                List<int> revCentreIDs = new List<int>();
                for (int i = 0; i < mRows.Length; i++)
                {
                    // Only rev centre rows have both cells filled, so base rows are passed over.
                    if (this.mRows[i].Cells[this.PosRevenueID.DisplayIndex] != null && this.mRows[i].Cells[this.PosRevenueID.DisplayIndex].Value != null &&
                        this.mRows[i].Cells[this.RevCentreName.DisplayIndex] != null && this.mRows[i].Cells[this.RevCentreName.DisplayIndex].Value != null)
                    {
                        int lID = Convert.ToInt32(this.mRows[i].Cells[this.PosRevenueID.DisplayIndex].Value);
                        if (lID > 0)
                        {
                            // Distinct by ID: a rev centre with ten product rows still gets one
                            // entry, named from the first of its rows in the snapshot.
                            if (!revCentreIDs.Contains(lID))
                            {
                                revCentreIDs.Add(lID);
                                this.revCentreComboBox.Items.Add(new SdlCache.ComboStruct() { mID = lID, mDesc = this.mRows[i].Cells[this.RevCentreName.DisplayIndex].Value.ToString() });
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fill the grid.
        /// </summary>
        /// <param name="pCodeInfo">Code info to be added to grid.</param>
        private void fillGrid(object[] pCodeInfo)
        {
            // The seven text columns are trimmed and turned to strings here, so a null becomes "".
            // The last five values keep their original object type, because filters and sorts
            // later cast them straight to int.
            string SemperProductCodeValue =pCodeInfo[SemperProductCode.DisplayIndex] == null ? "" : pCodeInfo[SemperProductCode.DisplayIndex].ToString().Trim();
            string GLAccountCodeValue = pCodeInfo[GLAccountCode.DisplayIndex] == null ? "" : pCodeInfo[GLAccountCode.DisplayIndex].ToString().Trim();
            string GLAccountDescriptionValue = pCodeInfo[GLAccountDescription.DisplayIndex] == null ? "" : pCodeInfo[GLAccountDescription.DisplayIndex].ToString().Trim();
            string AccountingSystemValue =  pCodeInfo[AccountingSystem.DisplayIndex] == null ? "" : pCodeInfo[AccountingSystem.DisplayIndex].ToString().Trim();
            string EnforcedAccountValue =  pCodeInfo[EnforcedAccount.DisplayIndex] == null ? "" : pCodeInfo[EnforcedAccount.DisplayIndex].ToString().Trim();
            string GenerateReversalValue = pCodeInfo[GenerateReversal.DisplayIndex] == null ? "" : pCodeInfo[GenerateReversal.DisplayIndex].ToString().Trim();
            string ReverseAccountValue = pCodeInfo[ReverseAccount.DisplayIndex] == null ? "" : pCodeInfo[ReverseAccount.DisplayIndex].ToString().Trim();

            // The order of this array must match the column order set in InitializeComponent:
            // product name, code, description, accounting system, enforced account, generate
            // reversal, reverse account, GL type, tag, filter tag, rev centre name, rev centre ID.
            // okClicked, checkCodes and the button handlers read cells by these fixed positions (1
            // is the code, 7 the GL type, 8 the tag, 9 the filter tag), so reordering the columns
            // breaks them all.
            object[] lArr = { SemperProductCodeValue, GLAccountCodeValue, GLAccountDescriptionValue, AccountingSystemValue, EnforcedAccountValue, GenerateReversalValue, ReverseAccountValue, pCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex],
                pCodeInfo[Tag.DisplayIndex], pCodeInfo[FilterTag.DisplayIndex], pCodeInfo[RevCentreName.DisplayIndex], pCodeInfo[PosRevenueID.DisplayIndex] };

            // The new row goes at the end of the grid, which updateDataGridView relies on when it
            // copies ErrorText to Rows[Count - 1].
            CodesDataGrid.Rows.Add(lArr);
        }

        /// <summary>
        /// Handel the ok button click.
        /// </summary>
        private bool okClicked(bool pCheckAccountingSystem)
        {
            // Reset on every call, so a clean save after an earlier failed one lets
            // buttonSaveClose_Click close the form.
            this.mErrorExist = false;

            // Xero requires the deposit code and description and the debtor control account before
            // anything else is checked.
            if (this.mActiveVenue.AccountingSystem == 2)//AccountingSystemType.Xero
            {
                // These checks run before any grid change, so a missing field leaves the check
                // boxes and the filter as they were.
                if (string.IsNullOrEmpty(this.textBoxDepositCode.Text))
                {
                    MessageBox.Show("Deposit GL Account code needs to be specified", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    textBoxDepositCode.Focus();
                    // The focused box shows the user which field is missing; nothing has been
                    // validated or saved yet.
                    return false;
                }
                if (string.IsNullOrEmpty(this.textBoxDepositDesc.Text))
                {
                    MessageBox.Show("Deposit GL Account description needs to be specified", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    textBoxDepositDesc.Focus();
                    return false;
                }
                if (string.IsNullOrEmpty(this.DebtorAccountTextBox.Text))
                {
                    MessageBox.Show("Debtor Control Account needs to be specified", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    DebtorAccountTextBox.Focus();
                    return false;
                }
            }

            // The rev centre filter is reset to <All> first so that its change handler puts every
            // rev centre row back in the grid.
            if (this.revCentreComboBox.SelectedIndex > 0)
            {
                this.revCentreComboBox.SelectedIndex = 0;
            }

            // group and groupTypeID are set again for each row in the save loop; -1 is only their
            // start value.
            int group = -1;
            int groupTypeID = -1;
            List<SdlGLCode> lGLCodes = null;

            // Each check box's current state is remembered, then all are ticked so the grid holds
            // every row during validation and save. doCheckBoxes unticks the remembered ones on
            // every exit path that returns a value.
            bool uncheckPayCheckBox = !PayCheckBox.Checked;
            bool uncheckExpCheckBox = !ExpCheckBox.Checked;
            bool uncheckAccCheckBox = !AccCheckBox.Checked;
            bool uncheckOtherCheckBox = !OtherCheckBox.Checked;
            bool uncheckcheckBoxPurchases = !checkBoxPurchases.Checked;
            // For every box that was unticked, setting Checked raises its CheckedChanged handler,
            // which brings that group's rows back from mRows into the grid.
            this.PayCheckBox.Checked = this.ExpCheckBox.Checked = this.AccCheckBox.Checked = this.OtherCheckBox.Checked = this.checkBoxPurchases.Checked = true;

            // An empty grid saves nothing, not even the venue fields, and returns false.
            if (CodesDataGrid.Rows.Count > 0)
            {
                // Blank enforced accounts in the snapshot also get their reversal flag cleared.
                checkValues();

                // A failure from checkGroupValues does not stop the save; only rows with error
                // text are skipped below.
                if (!checkGroupValues())
                {
                    // The message for this failure has already been shown by checkGroupValues;
                    // here it only stops buttonSaveClose_Click from closing.
                    this.mErrorExist = true;
                }
                // A reversal flag without a reverse account blocks the whole save.
                if (!checkReversals())
                {
                    // The boxes are restored before the message, so the grid is back to the user's
                    // view while the message shows.
                    doCheckBoxes(false, uncheckPayCheckBox, uncheckExpCheckBox, uncheckAccCheckBox, uncheckOtherCheckBox, uncheckcheckBoxPurchases);

                    MessageBox.Show(this, SdlResources.getValue("strRevAcc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The previous cursor is kept so it can be put back once the save finishes.
                Cursor lCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                lGLCodes = new List<SdlGLCode>();
                FennolioWaitDiag lWait = new FennolioWaitDiag("Saving GL Codes...", "Accounting");
                try
                {
                    for (int i = 0; i < CodesDataGrid.Rows.Count; i++)
                    {
                        // Rows flagged by checkCodes are left out of the list sent to the server,
                        // so the save goes ahead with only the rows that passed.
                        if (!string.IsNullOrEmpty(CodesDataGrid.Rows[i].ErrorText))
                        {
                            this.mErrorExist = true;
                        }
                        else
                        {
                            // Each row gets its own object from LoadGLCode1 on the next line, so
                            // no two rows share an instance and the shared template is not
                            // changed.
                            SdlGLCode lGLCode = this.mNewGLCode;

                            // A fresh object is loaded for every row so the rows do not share one
                            // instance. GLCodeID -1 marks each one as new, and all codes are then
                            // sent together to SaveAllGLCodes.
                            lGLCode = SdlDB.DBServer.LoadGLCode1();
                            lGLCode.GLCodeID = -1;
                            lGLCode.GLAccount = Convert.ToString(CodesDataGrid.Rows[i].Cells[1].Value);
                            lGLCode.GLAccountDescription = Convert.ToString(CodesDataGrid.Rows[i].Cells[2].Value);
                            lGLCode.AccountingSystem = Convert.ToString(CodesDataGrid.Rows[i].Cells[3].Value);
                            lGLCode.DefaultAccount = Convert.ToString(CodesDataGrid.Rows[i].Cells[4].Value);
                            // Convert.ToBoolean accepts the "True" or "False" text from
                            // getCodeInfo and the bool written by CurrentCellChanged or
                            // checkCodes.
                            lGLCode.GenerateReversal = Convert.ToBoolean(CodesDataGrid.Rows[i].Cells[5].Value);
                            lGLCode.ReverseAccount = Convert.ToString(CodesDataGrid.Rows[i].Cells[6].Value);
                            // Cell 7 is the GL type (1 product, 2 levy, 3 payment, 4 expense) and
                            // cell 8 is the ID of that entity.
                            group = Convert.ToInt32(CodesDataGrid.Rows[i].Cells[7].Value);
                            groupTypeID = Convert.ToInt32(CodesDataGrid.Rows[i].Cells[8].Value);
                            // The venue ID comes from the cache, not from mActiveVenue.
                            lGLCode.VenueID = SdlCache.ActiveVenueID;

                            // Example: a purchases row for product 1200 has GL type 1 and filter
                            // tag 5, so it is saved with Purchase_ProductID 1200 and ProductID is
                            // not set here; a normal sales row for the same product sets ProductID
                            // 1200 instead.
                            if (group == 1)//product
                            {
                                // Purchase rows carry the product ID in Tag, but it is saved as
                                // Purchase_ProductID so it does not clash with the sales mapping
                                // of the same product.
                                if (Convert.ToInt32(CodesDataGrid.Rows[i].Cells[9].Value) == (int)RowFilter.Purchases)
                                {
                                    // The rev centre ID below is still read for purchase rows;
                                    // they have none, so it is saved as -1.
                                    lGLCode.Purchase_ProductID = groupTypeID;
                                }
                                else
                                {
                                    lGLCode.ProductID = groupTypeID;
                                }
                                
                                // The other entity IDs are set to -1 so the saved row matches only
                                // through the product fields.
                                lGLCode.LevyID = -1;
                                lGLCode.PaymentTypeID = -1;
                                lGLCode.ExpenseTypeID = -1;

                                // A missing rev centre ID is saved as -1, which getGLCode treats
                                // as the non rev centre mapping.
                                lGLCode.PosRevenueID = CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex] == null || CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex].Value == null ? -1 : Convert.ToInt32(CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex].Value);
                            }
                            else if (group == 2)// Levy
                            {
                                // Levy, payment and expense rows set no PosRevenueID or
                                // Purchase_ProductID, so those keep the values LoadGLCode1 gave
                                // them.
                                lGLCode.ProductID = -1;
                                lGLCode.LevyID = groupTypeID;
                                lGLCode.PaymentTypeID = -1;
                                lGLCode.ExpenseTypeID = -1;
                            }
                            else if (group == 3)// Payment
                            {
                                lGLCode.ProductID = -1;
                                lGLCode.LevyID = -1;
                                lGLCode.PaymentTypeID = groupTypeID;
                                lGLCode.ExpenseTypeID = -1;
                            }
                            else if (group == 4)// Expense
                            {
                                lGLCode.ProductID = -1;
                                lGLCode.LevyID = -1;
                                lGLCode.PaymentTypeID = -1;
                                lGLCode.ExpenseTypeID = groupTypeID;
                            }

                            lGLCodes.Add(lGLCode);
                        }
                    }

                    // One call saves every collected code, even when some rows were skipped for
                    // errors.
                    SdlDB.DBServer.SaveAllGLCodes(ref lGLCodes);

                    // Only the boxes that are visible are copied into the venue below.
                    SdlVenueInfo lVenue = mActiveVenue;
                    // Only visible fields are written back, so settings hidden for this venue's
                    // configuration keep their stored values.
                    if (this.DebtorAccountTextBox.Visible)
                        lVenue.PastelDebtorControlAccount = this.DebtorAccountTextBox.Text;
                    if (this.textBoxDepositCode.Visible)
                        lVenue.PastelDepositCode = this.textBoxDepositCode.Text;
                    if (this.textBoxDepositDesc.Visible)
                        lVenue.PastelDepositDescription = this.textBoxDepositDesc.Text;
                    if (this.GuestAccountTextBox.Visible)
                        lVenue.PastelGuestControlAccount = this.GuestAccountTextBox.Text;
                    if (this.textBoxSupDiscCode.Visible)
                        lVenue.PastelSupDiscCode = this.textBoxSupDiscCode.Text;
                    if (this.textBoxSupDiscDesc.Visible)
                        lVenue.PastelSupDiscDescription = this.textBoxSupDiscDesc.Text;
                    if (this.textBoxSupDelCode.Visible)
                        lVenue.PastelDeliveryCode = this.textBoxSupDelCode.Text;
                    if (this.textBoxSupDelDesc.Visible)
                        lVenue.PastelDeliveryDescription = this.textBoxSupDelDesc.Text;
                    if (this.textBoxRCDepositCode.Visible)
                        lVenue.PastelRCDepositCode = this.textBoxRCDepositCode.Text;
                    if (this.textBoxRCDepositDesc.Visible)
                        lVenue.PastelRCDepositDescription = this.textBoxRCDepositDesc.Text;

                    // The venue is saved after the codes, so if the code save throws, the venue
                    // fields are not saved either.
                    SdlDB.DBServer.SaveVenueInfo(ref lVenue);

                    Cursor.Current = lCursor;
                    lWait.kill();
                    doCheckBoxes(false, uncheckPayCheckBox, uncheckExpCheckBox, uncheckAccCheckBox, uncheckOtherCheckBox, uncheckcheckBoxPurchases);
                    // True only means the save ran; rows skipped for errors are shown through
                    // mErrorExist, which callers check on their own.
                    return true;
                }
                catch (Exception ex)
                {
                    lWait.kill();
                    SdlDB.WriteLog(ex, SdlDB.LogType.Admin);
                    // The original exception is logged and wrapped. The check boxes are not
                    // restored on this path.
                    throw new Exception("Error saving GL Codes", ex);
                }
            }
            else
            {
                // An empty grid still restores the boxes the user had unticked.
                doCheckBoxes(false, uncheckPayCheckBox, uncheckExpCheckBox, uncheckAccCheckBox, uncheckOtherCheckBox, uncheckcheckBoxPurchases);

                return false;
            }
        }

        /// <summary>
        /// Sets pChecked on each check box whose flag is true. Callers pass false along with the
        /// "was unchecked" flags to restore the user's earlier filter choices.
        /// </summary>
        private void doCheckBoxes(bool pChecked, bool pUncheckPayCheckBox, bool pUncheckExpCheckBox, bool pUncheckAccCheckBox, bool pUncheckOtherCheckBox, bool pUncheckcheckBoxPurchases)
        {
            // Example: with Pay unticked before a save, pUncheckPayCheckBox is true and
            // PayCheckBox is set back to false, which raises its handler and hides the payment
            // rows again.
            if (pUncheckPayCheckBox)
            {
                PayCheckBox.Checked = pChecked;
            }
            if (pUncheckExpCheckBox)
            {
                ExpCheckBox.Checked = pChecked;
            }
            if (pUncheckAccCheckBox)
            {
                AccCheckBox.Checked = pChecked;
            }
            if (pUncheckOtherCheckBox)
            {
                OtherCheckBox.Checked = pChecked;
            }
            if (pUncheckcheckBoxPurchases)
            {
                checkBoxPurchases.Checked = pChecked;
            }
        }

        /// <summary>
        /// Returns false at the first row that has Generate Reversal set but a blank Reverse
        /// Account.
        /// </summary>
        private bool checkReversals()
        {
            bool lRet = true;
            string lReverseVal = "";

            if (this.CodesDataGrid.Rows.Count > 0)
            {
                for (int i = 0; i < this.CodesDataGrid.Rows.Count; i++)
                {
                    bool lCheckBoxValue;
                    // In okClicked this runs after checkGroupValues, whose checkCodes pass has
                    // already turned an empty reversal cell into false.
                    lCheckBoxValue = Convert.ToBoolean(this.CodesDataGrid.Rows[i].Cells[GenerateReversal.DisplayIndex].Value);
                    lReverseVal = Convert.ToString(this.CodesDataGrid.Rows[i].Cells[this.ReverseAccount.DisplayIndex].Value);
                    // Only rows in the grid are checked; okClicked ticks every box and resets the
                    // rev centre filter first, so the check covers all groups.
                    if (lCheckBoxValue && lReverseVal.Trim() == "")
                    {
                        lRet = false;
                        break;
                    }
                }
            }
            return lRet;
        }

        private void CopyButton_Click(object sender, System.EventArgs e)
        {
            // At least two rows must be selected. The last entry in SelectedRows is the source,
            // and its mapping columns are copied to every other selected row.
            if (this.CodesDataGrid.SelectedRows.Count > 1)       // there is a selected row.
            {
                // Needs at least two selected rows, so one row on its own is never overwritten by
                // itself.
                DataGridViewRow row = CodesDataGrid.SelectedRows[this.CodesDataGrid.SelectedRows.Count - 1];

                foreach (DataGridViewRow otherRow in this.CodesDataGrid.SelectedRows)
                {
                    if (row != otherRow)
                    {
                        // The name, GL type, tag, filter tag and rev centre columns are not
                        // copied, so each target row keeps its own identity and is still saved
                        // against its own entity.
                        otherRow.Cells[GLAccountCode.DisplayIndex].Value = row.Cells[GLAccountCode.DisplayIndex].Value;
                        otherRow.Cells[GLAccountDescription.DisplayIndex].Value = row.Cells[GLAccountDescription.DisplayIndex].Value;
                        otherRow.Cells[AccountingSystem.DisplayIndex].Value = row.Cells[AccountingSystem.DisplayIndex].Value;
                        otherRow.Cells[EnforcedAccount.DisplayIndex].Value = row.Cells[EnforcedAccount.DisplayIndex].Value;
                        otherRow.Cells[GenerateReversal.DisplayIndex].Value = row.Cells[GenerateReversal.DisplayIndex].Value;
                        otherRow.Cells[ReverseAccount.DisplayIndex].Value = row.Cells[ReverseAccount.DisplayIndex].Value;
                    }
                }
            }
        }

        /// <summary>
        /// The reversal column is read-only, so entering one of its cells toggles the value here.
        /// The Reverse Account cell of that row is made editable only while reversal is on. Because
        /// the toggle happens on entry, moving back into the same cell toggles it again.
        /// </summary>
        private void CodesDataGrid_CurrentCellChanged(object sender, System.EventArgs e)
        {
            DataGridView lGrid = (DataGridView)sender;
            if (lGrid == null || lGrid.CurrentCell == null) { return; }
            int rownumber = lGrid.CurrentCell.RowIndex;
            // Every move records the row, so CopyDownButton_Click uses the row last entered even
            // after the focus has left the grid.
            mCurrentRowNumber = rownumber;

            if (lGrid.CurrentCell.ColumnIndex == GenerateReversal.DisplayIndex)
            {
                bool b;
                // TryParse leaves b false when the text is not "True" or "False".
                bool.TryParse(this.CodesDataGrid.Rows[rownumber].Cells[GenerateReversal.DisplayIndex].Value.ToString(), out b);
                b = !b;
                this.CodesDataGrid.Rows[rownumber].Cells[GenerateReversal.DisplayIndex].Value = b;
                // Reverse Account is read-only in the column definition; it becomes editable for
                // this one row while reversal is on and is locked again when reversal is switched
                // off.
                this.CodesDataGrid.Rows[rownumber].Cells[this.ReverseAccount.DisplayIndex].ReadOnly = !b;
            }
        }
        #endregion

        #region Rows Check Methods
        /// <summary>
        /// Works on mRows rather than the grid, so rows hidden by a filter are also covered; mRows
        /// has to exist, which loadCodes makes sure of.
        /// </summary>
        private void checkValues()
        {
            // Reads the snapshot, so rows hidden by a filter are also cleaned.
            if (mRows.Length > 0)
            {
                for (int i = 0; i < mRows.Length; i++)
                {
                    // Only DBNull counts as blank here; a null or "" enforced account leaves the
                    // reversal flag as it is.
                    if (mRows[i].Cells[4].Value == DBNull.Value)
                    {
                        mRows[i].Cells[5].Value = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the checks pass. A posting-summary venue without a guest account
        /// fails at once. An empty grid also returns false.
        /// </summary>
        private bool checkGroupValues()
        {
            string errorMsg = "";

            // The guest account is only required when the venue posts summaries, which is also
            // when its box is visible.
            if (this.mActiveVenue.PostSummary && string.IsNullOrEmpty(GuestAccountTextBox.Text))
            {
                errorMsg = "Please fill in the Guest Account #.";
                MessageBox.Show(this, errorMsg, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                GuestAccountTextBox.Focus();
                return false;
            }
            else if (CodesDataGrid.Rows.Count > 0)
            {
                FennolioWaitDiag lWait = new FennolioWaitDiag("Checking Values...", "Accounting");
                try
                {
                    // checkCodes sets ErrorText on each failing row and returns false when any row
                    // failed.
                    bool lRet = checkCodes(lWait);

                    lWait.kill();
                    if (!lRet)
                    {
                        MessageBox.Show(this, "Please correct the items with errors.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return lRet;
                }
                catch (Exception ex)
                {
                    lWait.kill();
                    SdlDB.WriteLog(ex, SdlDB.LogType.Admin);
                    throw new Exception("Error saving GL Codes", ex);
                }
                finally
                {
                    // kill is called again only if the dialog has not been disposed yet.
                    if (lWait != null && !lWait.IsDisposed)
                    {
                        lWait.kill();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// lRet collects "an error was found", and the method returns its inverse. Every failing
        /// row gets ErrorText, and later checks skip rows that already have an error, so each row
        /// shows only its first problem. Cells 4 to 6 that are empty are normalised to "", false
        /// and "" so the comparisons below can call ToString safely.
        /// </summary>
        private bool checkCodes(FennolioWaitDiag pWait = null)
        {
            try
            {
                // lRet means "an error was found"; every check below only ever sets it to true.
                bool lRet = false;
                string lErrorMsg = string.Empty;
                string lPrevCode;
                object[] lRow = null;

                if (pWait != null)
                {
                    pWait.changeLabel("Checking for empty values");
                }

                foreach (DataGridViewRow dr in this.CodesDataGrid.Rows)
                {
                    // Error text is cleared first, so each validation run starts with no row
                    // errors left from the last one.
                    dr.ErrorText = string.Empty;
                    // A code made only of spaces counts as missing.
                    if (dr.Cells[1] == null || dr.Cells[1].Value == null || dr.Cells[1].Value == DBNull.Value || string.IsNullOrEmpty(dr.Cells[1].Value.ToString()) || string.IsNullOrEmpty(dr.Cells[1].Value.ToString().Trim()))
                    {
                        lRet = true;
                        lErrorMsg = "All the products must have a GL Account Code specified.";
                        dr.ErrorText = lErrorMsg;
                    }
                    // This check runs after the code check and overwrites its message, so a row
                    // missing both code and description shows the description message.
                    if (dr.Cells[2] == null || dr.Cells[2].Value == null || dr.Cells[2].Value == DBNull.Value || string.IsNullOrEmpty(dr.Cells[2].Value.ToString()) || string.IsNullOrEmpty(dr.Cells[2].Value.ToString().Trim()))
                    {
                        lRet = true;
                        lErrorMsg = "All the products must have a GL Account Description specified.";
                        dr.ErrorText = lErrorMsg;
                    }
                    if (dr.Cells[4] == null)
                    {
                        lRet = true;
                        lErrorMsg = "Enforced Account setting contains a invalid value.";
                        dr.ErrorText = lErrorMsg;
                    }
                    // Blank enforced accounts become "" here, so later comparisons can call
                    // ToString on them.
                    if (dr.Cells[4].Value == null || dr.Cells[4].Value == DBNull.Value)
                    {
                        dr.Cells[4].Value = "";
                    }
                    if (dr.Cells[5] == null)
                    {
                        lRet = true;
                        lErrorMsg = "Generate Reversal setting contains a invalid value.";
                        dr.ErrorText = lErrorMsg;
                    }
                    if (dr.Cells[5].Value == null || dr.Cells[5].Value == DBNull.Value)
                    {
                        dr.Cells[5].Value = false;
                    }
                    if (dr.Cells[6] == null)
                    {
                        lRet = true;
                        lErrorMsg = "The Reverse Account contains a invalid value.";
                        dr.ErrorText = lErrorMsg;
                    }
                    // A reverse account of spaces only is turned into "".
                    if (dr.Cells[6].Value == null || dr.Cells[6].Value == DBNull.Value || string.IsNullOrEmpty(dr.Cells[6].Value.ToString()) || string.IsNullOrEmpty(dr.Cells[6].Value.ToString().Trim()))
                    {
                        dr.Cells[6].Value = "";
                    }
                }

                #region Pastel GL Account Code check on 'Payment' and Pastel Account Deposit fields
                // Xero limits: codes may be up to 10 characters, except payment rows, which may be
                // up to 20. For example, a 15-character payment code passes and a 15-character
                // expense code fails.
                if (this.mActiveVenue.AccountingSystem == 2)//AccountingSystemType.Xero
                {
                    // These length and deposit checks only run for Xero venues.
                    foreach (DataGridViewRow dr in this.CodesDataGrid.Rows)
                    {
                        // Rows that failed the empty checks are left out of the Xero checks.
                        if (string.IsNullOrEmpty(dr.ErrorText))
                        {
                            if (dr.Cells[this.FilterTag.DisplayIndex] != null && dr.Cells[this.FilterTag.DisplayIndex].Value != null)
                            {
                                // A row with no error text has a non-empty code, so ToString is
                                // not called on null here.
                                if (dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString().Trim().Length > 10)
                                {
                                    // The (int) unboxing needs FilterTag to hold a boxed int,
                                    // which fillGrid keeps as it was given.
                                    if ((int)dr.Cells[this.FilterTag.DisplayIndex].Value == (int)RowFilter.Payment)
                                    {
                                        if (dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString().Trim().Length > 20)
                                        {
                                            lRet = true;
                                            lErrorMsg = "Payments GL Account codes may not exceed 20 characters.";
                                            dr.ErrorText = lErrorMsg;
                                        }
                                    }
                                    else
                                    {
                                        lRet = true;
                                        lErrorMsg = "GL Account codes may not exceed 10 characters.";
                                        dr.ErrorText = lErrorMsg;
                                        // continue skips the deposit comparison for a non-payment
                                        // row that is too long, while a payment row that is too
                                        // long still goes on to it.
                                        continue;
                                    }
                                }
                                // No code or description may equal the deposit code or
                                // description. The message is prefixed with the row's kind where
                                // it is known.
                                if (dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString() == textBoxDepositCode.Text ||
                                    dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString() == textBoxDepositDesc.Text ||
                                    dr.Cells[this.GLAccountDescription.DisplayIndex].Value.ToString() == textBoxDepositCode.Text ||
                                    dr.Cells[this.GLAccountDescription.DisplayIndex].Value.ToString() == textBoxDepositDesc.Text)
                                {
                                    // The prefix starts empty, so rows of other kinds get a
                                    // message that begins with a space.
                                    lErrorMsg = "";
                                    if ((int)dr.Cells[this.FilterTag.DisplayIndex].Value == (int)RowFilter.Payment)
                                    {
                                        lErrorMsg += "Payments";
                                    }
                                    else if ((int)dr.Cells[this.FilterTag.DisplayIndex].Value == (int)RowFilter.Expense)
                                    {
                                        if (dr.Cells[this.Tag.DisplayIndex] != null && dr.Cells[this.Tag.DisplayIndex].Value != null)
                                        {
                                            if ((int)dr.Cells[this.Tag.DisplayIndex].Value == (int)BelraBex.Enums.ExpenseTypeEnum.CommPaid)
                                            {
                                                lErrorMsg += "Commissions Paid";
                                            }
                                            else if ((int)dr.Cells[this.Tag.DisplayIndex].Value == (int)BelraBex.Enums.ExpenseTypeEnum.Cashup_Gratuity || (int)dr.Cells[this.Tag.DisplayIndex].Value == (int)BelraBex.Enums.ExpenseTypeEnum.Cashup_ServiceFee || (int)dr.Cells[this.Tag.DisplayIndex].Value == (int)BelraBex.Enums.ExpenseTypeEnum.Cashup_TradingFee)
                                            {
                                                lErrorMsg += "Gratuities";
                                            }
                                            else if (SdlCache.IsRefund((int)dr.Cells[this.Tag.DisplayIndex].Value))
                                            {
                                                lErrorMsg += "Refund";
                                            }
                                        }
                                    }
                                    // Only the first matching comparison is reported, in the order
                                    // code against deposit code, code against deposit description,
                                    // description against deposit code, description against
                                    // deposit description.
                                    if (dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString() == textBoxDepositCode.Text)
                                    {
                                        lRet = true;
                                        lErrorMsg += " GL Account codes may not match Deposit account code.";
                                        dr.ErrorText = lErrorMsg;
                                    }
                                    else if (dr.Cells[this.GLAccountCode.DisplayIndex].Value.ToString() == textBoxDepositDesc.Text)
                                    {
                                        lRet = true;
                                        lErrorMsg += " GL Account codes may not match Deposit account description.";
                                        dr.ErrorText = lErrorMsg;
                                    }
                                    else if (dr.Cells[this.GLAccountDescription.DisplayIndex].Value.ToString() == textBoxDepositCode.Text)
                                    {
                                        lRet = true;
                                        lErrorMsg += " GL Account descriptions may not match Deposit account code.";
                                        dr.ErrorText = lErrorMsg;
                                    }
                                    else if (dr.Cells[this.GLAccountDescription.DisplayIndex].Value.ToString() == textBoxDepositDesc.Text)
                                    {
                                        lRet = true;
                                        lErrorMsg += " GL Account descriptions may not match Deposit account description.";
                                        dr.ErrorText = lErrorMsg;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                if (pWait != null)
                {
                    pWait.changeLabel("Checking unique values");
                }

                // Pairwise check: each row is compared with every later row, so the outer loop
                // stops one row early. The first branch catches different codes that share a
                // description (Xero only). The else branch handles rows that share a code, where
                // some groups must keep their code to themselves.
                for (int j = 0; j < this.CodesDataGrid.Rows.Count - 1; j++)
                {
                    DataGridViewRow dr1 = this.CodesDataGrid.Rows[j];
                    if (string.IsNullOrEmpty(dr1.ErrorText))
                    {
                        #region Validate Unique/Matching GL Values
                        // getVals copies the cells into an array laid out like the columns, so
                        // lRow[1] is the code, lRow[7] the GL type, lRow[8] the tag and lRow[9]
                        // the filter tag.
                        lRow = getVals(this.CodesDataGrid.Rows[j].Cells);
                        // A row without both a code and a description was already flagged in the
                        // first pass, so it is not compared here.
                        if (lRow[1] != null && lRow[1] != DBNull.Value && !(string.IsNullOrEmpty(lRow[1].ToString().Trim())) &&
                            lRow[2] != null && lRow[2] != DBNull.Value && !(string.IsNullOrEmpty(lRow[2].ToString().Trim())))
                        {
                            for (int x = j + 1; x < this.CodesDataGrid.Rows.Count; x++)
                            {
                                DataGridViewRow dr2 = this.CodesDataGrid.Rows[x];
                                // This branch covers a later row whose code is blank or different;
                                // the else branch means both rows share the same trimmed code.
                                if (dr2.Cells[1] == null || dr2.Cells[1].Value == DBNull.Value || dr2.Cells[1].Value == null || string.IsNullOrEmpty(dr2.Cells[1].Value.ToString().Trim()) || lRow[1].ToString().Trim() != dr2.Cells[1].Value.ToString().Trim())
                                {
                                    // Example: on a Xero venue, codes A1 and B2 both described as
                                    // Sales mark both rows; on other systems the same pair passes
                                    // this check.
                                    if ((int)this.mActiveVenue.AccountingSystem == 2 && dr2.Cells[2] != null && dr2.Cells[2].Value != DBNull.Value && dr2.Cells[2].Value != null && !(string.IsNullOrEmpty(dr2.Cells[2].Value.ToString().Trim())) && lRow[2].ToString().Trim() == dr2.Cells[2].Value.ToString().Trim())
                                    {
                                        lRet = true;
                                        lErrorMsg = "Accounts with different GL Account Codes must have a unique GL Account Description!";
                                        dr1.ErrorText = lErrorMsg;
                                        dr2.ErrorText = lErrorMsg;
                                    }
                                }
                                else
                                {
                                    // An accommodation code may only be shared with other
                                    // accommodation rows.
                                    if (lRow[9].ToString() == ((int)RowFilter.Accom).ToString() && dr2.Cells[9].Value.ToString() != ((int)RowFilter.Accom).ToString() && lRow[0].ToString().Trim() != dr2.Cells[0].Value.ToString().Trim())
                                    {
                                        // Example: an accommodation row and a levy row both using
                                        // code 4000 are both marked; two accommodation rows with
                                        // 4000 pass, and rows with the same name are never
                                        // compared this way.
                                        lRet = true;
                                        lErrorMsg = "Accommodation must have a unique GL Account Code!";
                                        dr1.ErrorText = lErrorMsg;
                                        dr2.ErrorText = lErrorMsg;
                                    }
                                    else if (lRow[7].ToString() == 4.ToString() && lRow[8].ToString() == ((int)Enums.ExpenseTypeEnum.MisCharge).ToString() && lRow[0].ToString().Trim() != dr2.Cells[0].Value.ToString().Trim())
                                    {
                                        // Reached when the first row is an expense of type
                                        // MisCharge: it may not share its code with any row of
                                        // another name.
                                        lRet = true;
                                        lErrorMsg = lRow[0]?.ToString() + " must have a unique GL Account Code!";
                                        dr1.ErrorText = lErrorMsg;
                                        dr2.ErrorText = lErrorMsg;
                                    }
                                    else if (Convert.ToInt32(lRow[8]) != Convert.ToInt32(dr2.Cells[8].Value) && Convert.ToInt32(lRow[8]) == (int)Enums.ExpenseTypeEnum.CommPaid && Convert.ToInt32(lRow[7]) == 4)
                                    {
                                        // Only the later row is marked, and only when its tag
                                        // differs from the CommPaid row's tag.
                                        lRet = true;
                                        lErrorMsg = "Commission Paid GL Account Value must be unique. Please correct.";
                                        dr2.ErrorText = lErrorMsg;
                                    }
                                    else if ((lRow[9].ToString() == ((int)RowFilter.Purchases).ToString() && dr2.Cells[9].Value.ToString() == ((int)RowFilter.Other).ToString()) ||
                                        (lRow[9].ToString() == ((int)RowFilter.Other).ToString() && dr2.Cells[9].Value.ToString() == ((int)RowFilter.Purchases).ToString()))
                                    {
                                        // Purchases and Other rows may not share a code, whichever
                                        // of the two comes first.
                                        lRet = true;
                                        lErrorMsg = "The purchase GL Account Values may not be the same as the Other Sales GL Account Values. Please correct.";
                                        dr1.ErrorText = lErrorMsg;
                                        dr2.ErrorText = lErrorMsg;
                                    }

                                    // Credit notes, refunds or gratuities, and payouts each form
                                    // their own set, and a code may not be shared across the edge
                                    // of a set.
                                    if (Convert.ToInt32(lRow[7]) == 4)
                                    {
                                        //Expense
                                        if ((Convert.ToInt32(lRow[8]) == (int)Enums.ExpenseTypeEnum.MisCharge_C_N && Convert.ToInt32(dr2.Cells[8].Value) != (int)Enums.ExpenseTypeEnum.MisCharge_C_N) ||
                                            (Convert.ToInt32(lRow[8]) != (int)Enums.ExpenseTypeEnum.MisCharge_C_N && Convert.ToInt32(dr2.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.MisCharge_C_N))
                                        {
                                            // These set checks run even when a branch above
                                            // already fired, so a later message can overwrite an
                                            // earlier one. Example: a MisCharge_C_N row and a
                                            // different expense sharing a code both get the credit
                                            // note message, while two MisCharge_C_N rows pass.
                                            lRet = true;
                                            lErrorMsg = "Credit notes must have a unique GL Account Code!";
                                            dr1.ErrorText = lErrorMsg;
                                            dr2.ErrorText = lErrorMsg;
                                        }
                                        // Tests whether the later row is a refund or one of the
                                        // three gratuity types.
                                        if (SdlCache.IsRefund(Convert.ToInt32(dr2.Cells[8].Value)) || Convert.ToInt32(dr2.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.Cashup_Gratuity || Convert.ToInt32(dr2.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.Cashup_ServiceFee || Convert.ToInt32(dr2.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.Cashup_TradingFee)
                                        {
                                            //refunds and tips
                                            if (!SdlCache.IsRefund(Convert.ToInt32(lRow[8])) && Convert.ToInt32(lRow[8]) != (int)Enums.ExpenseTypeEnum.Cashup_Gratuity && Convert.ToInt32(lRow[8]) != (int)Enums.ExpenseTypeEnum.Cashup_ServiceFee && Convert.ToInt32(lRow[8]) != (int)Enums.ExpenseTypeEnum.Cashup_TradingFee)
                                            {
                                                // Here the later row is a refund or gratuity but the
                                                // first row is not: both are marked.
                                                lRet = true;
                                                lErrorMsg = "Refunds and gratuities must have a unique GL Account Code!";
                                                dr1.ErrorText = lErrorMsg;
                                                dr2.ErrorText = lErrorMsg;
                                                // continue goes to the next later row, so the else
                                                // branch below is not also checked for this pair.
                                                continue;
                                            }
                                        }
                                        else if ((SdlCache.IsRefund(Convert.ToInt32(lRow[8])) || Convert.ToInt32(lRow[8]) == (int)Enums.ExpenseTypeEnum.Cashup_Gratuity || Convert.ToInt32(lRow[8]) == (int)Enums.ExpenseTypeEnum.Cashup_ServiceFee || Convert.ToInt32(lRow[8]) == (int)Enums.ExpenseTypeEnum.Cashup_TradingFee) && (!SdlCache.IsRefund(Convert.ToInt32(dr2.Cells[8].Value)) && Convert.ToInt32(dr2.Cells[8].Value) != (int)Enums.ExpenseTypeEnum.Cashup_Gratuity && Convert.ToInt32(dr2.Cells[8].Value) != (int)Enums.ExpenseTypeEnum.Cashup_ServiceFee && Convert.ToInt32(dr2.Cells[8].Value) != (int)Enums.ExpenseTypeEnum.Cashup_TradingFee))
                                        {
                                            // The mirror case: the first row is a refund or
                                            // gratuity and the later row is not.
                                            lRet = true;
                                            lErrorMsg = "Refunds and gratuities must have a unique GL Account Code!";
                                            dr1.ErrorText = lErrorMsg;
                                            dr2.ErrorText = lErrorMsg;
                                        }
                                    }
                                    else if (Convert.ToInt32(lRow[7]) == 3)
                                    {
                                        //payment
                                        if ((Convert.ToInt32(lRow[8]) == (int)Enums.PaymentTypeEnum.PaymentType_PayOut_1 && Convert.ToInt32(dr2.Cells[8].Value) != (int)Enums.PaymentTypeEnum.PaymentType_PayOut_1) || (Convert.ToInt32(lRow[8]) != (int)Enums.PaymentTypeEnum.PaymentType_PayOut_1 && Convert.ToInt32(dr2.Cells[8].Value) == (int)Enums.PaymentTypeEnum.PaymentType_PayOut_1))
                                        {
                                            // A payout may share its code only with another row
                                            // that has the same payout payment type ID.
                                            lRet = true;
                                            lErrorMsg = "Payouts must have a unique GL Account Code!";
                                            dr1.ErrorText = lErrorMsg;
                                            dr2.ErrorText = lErrorMsg;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }

                // A second pass for rows that share a code: all of them must agree on description,
                // enforced account, reversal settings and GL type. lPrevCode skips scanning again
                // for a code that repeats in the row just before.
                lPrevCode = "";

                // The outer loop stops one row early; the last row is only ever compared as a
                // later row.
                for (int i = 0; i < this.CodesDataGrid.Rows.Count - 1; i++)
                {
                    if (pWait != null)
                    {
                        pWait.changeLabel("Checking Row " + (i + 1).ToString() + " of " + this.CodesDataGrid.Rows.Count);
                    }
                    DataGridViewRow dr = this.CodesDataGrid.Rows[i];
                    // Rows marked by earlier passes are not used as the first row here, but they
                    // can still be the later row and get a second message.
                    if (string.IsNullOrEmpty(dr.ErrorText))
                    {
                        lRow = getVals(dr.Cells);

                        // The result is discarded; the call runs a lookup for the row's tax ID.
                        TaxIDNumber(Convert.ToInt32(lRow[7]), Convert.ToInt32(lRow[8]));

                        // Example: with codes in the order 4000, 4000, 5000, row 0 scans for 4000,
                        // row 1 is not scanned again because lPrevCode is still 4000, and row 2
                        // scans for 5000. The skip only applies when the row just checked had the
                        // same code.
                        if (lPrevCode != lRow[1].ToString().Trim())
                        {
                            lPrevCode = lRow[1].ToString().Trim();
                            for (int j = i + 1; j < this.CodesDataGrid.Rows.Count; j++)
                            {
                                DataGridViewRow dr1 = this.CodesDataGrid.Rows[j];
                                if (dr1.Cells[1].Value != DBNull.Value
                                    && dr1.Cells[1].Value != null
                                    && !String.IsNullOrEmpty(dr1.Cells[1].Value.ToString().Trim())
                                    && lPrevCode == dr1.Cells[1].Value.ToString().Trim())
                                {
                                    // Only the first difference for each pair is reported, in the
                                    // order description, enforced account, reversal flag, reverse
                                    // account, GL type.
                                    if (lRow[2].ToString().Trim() != dr1.Cells[2].Value.ToString().Trim())
                                    {
                                        lRet = true;
                                        lErrorMsg = "GL Account Codes with the same value must all have the same description. Please correct.";
                                        dr.ErrorText = lErrorMsg;
                                        dr1.ErrorText = lErrorMsg;
                                    }
                                    else if (lRow[4].ToString().Trim() != dr1.Cells[4].Value.ToString().Trim())
                                    {
                                        lRet = true;
                                        lErrorMsg = "GL Account Codes with the same value must all have the same Enforced Account setting. Please correct.";
                                        dr.ErrorText = lErrorMsg;
                                        dr1.ErrorText = lErrorMsg;
                                    }
                                    else if (Convert.ToBoolean(lRow[5]) != Convert.ToBoolean(dr1.Cells[5].Value))
                                    {
                                        lRet = true;
                                        lErrorMsg = "When the Generate Reversal is set, then all GL Account Codes with the same value must also have the Generate Reversal set. Please correct.";
                                        dr.ErrorText = lErrorMsg;
                                        dr1.ErrorText = lErrorMsg;
                                    }
                                    else if (lRow[6].ToString().Trim() != dr1.Cells[6].Value.ToString().Trim())
                                    {
                                        lRet = true;
                                        lErrorMsg = "When the Reverse Account contains a value, then all GL Account Codes with the same value must also have the Reverse Account set to the same value. Please correct.";
                                        dr.ErrorText = lErrorMsg;
                                        dr1.ErrorText = lErrorMsg;
                                    }
                                    else if (Convert.ToInt32(lRow[7]) != Convert.ToInt32(dr1.Cells[7].Value))
                                    {
                                        lRet = true;
                                        lErrorMsg = "GL Account Codes with the same value must also be part of the same group. E.g. An Expense type and a Payment type may not have the same GL Account Value. Please correct.";
                                        dr.ErrorText = lErrorMsg;
                                        dr1.ErrorText = lErrorMsg;
                                    }
                                }
                            }
                        }
                    }
                }
                return !lRet;
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Admin);
                // Any exception, including a failed cast from a cell value, is logged and rethrown
                // wrapped with this message.
                throw new Exception("Error checking GL Codes", ex);
            }
        }

        /// <summary>
        /// Copies the cell values into an array with the same positions as the columns.
        /// </summary>
        private object[] getVals(DataGridViewCellCollection pCells)
        {
            // The array holds the cell value objects, so checkCodes compares them with the same
            // types the grid holds.
            object[] pRow = new object[pCells.Count];
            for (int icol = 0; icol < pRow.Length; icol++)
            {
                pRow[icol] = pCells[icol].Value;
            }
            return pRow;
        }

        /// <summary>
        /// Returns the tax ID for a product, levy or expense, or -1 for payments and for levies
        /// without tax info.
        /// </summary>
        private int TaxIDNumber(int type, int typeID)
        {
            int lIDNumber = -1;
            if (type == 1)//product
            {
                // Products read their tax ID from the server and expenses from the cache.
                lIDNumber = SdlDB.DBServer.GetProductTypeTaxIDNumber(typeID);
            }
            else if (type == 2)//levy
            {
                List<TaxInfo> list = SdlDB.DBServer.GetLevyTaxInfos(typeID);
                if (list != null && list.Count > 0)
                {
                    // Only the first tax info of a levy is used.
                    lIDNumber = list[0].mTaxID;
                }
            }
            else if (type == 4)//expense
            {
                // Payment rows reach none of these branches and keep -1.
                lIDNumber = SdlCache.GetExpenseType(typeID).TaxID;
            }

            return lIDNumber;
        }

        /// <summary>
        /// Follows the same GL type branches as TaxIDNumber, with payments never taxable; a levy
        /// counts as taxable whenever the server returns a list, even an empty one.
        /// </summary>
        private bool isTaxable(int type, int typeID)
        {
            bool lRet = false;
            if (type == 1)//product
            {
                lRet = SdlCache.GetProduct(typeID).IsTaxable;
            }
            else if (type == 2)//levy
            {
                lRet = SdlDB.DBServer.GetLevyTaxInfos(typeID) != null;
            }
            else if (type == 3)//payment
            {
                lRet = false;
            }
            else if (type == 4)//expense
            {
                lRet = SdlCache.GetExpenseType(typeID).IsTaxable;
            }
            return lRet;
        }

        /// <summary>
        /// When the box is unticked, the visible payment rows are first written back to mRows so
        /// their edits survive. When ticked, those rows are added back from mRows. The rows of the
        /// other ticked groups are taken from the grid as it is now.
        /// </summary>
        private void PayExpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged runs after the state has changed, so getRows already leaves out the
            // payment rows when the box has just been unticked.
            List<DataGridViewRow> lRows = getRows();
            if (!this.PayCheckBox.Checked)
            {
                // The payment rows are written to the snapshot before updateDataGridView drops
                // them from the grid.
                updateRowsList((int)RowFilter.Payment);
            }
            else
            {
                // Snapshot rows are merged in through addRow, which replaces a matching row
                // already in lRows or appends it.
                getRows(ref lRows, (int)RowFilter.Payment, true);
            }
            lRows = doSort(lRows);      //#1111
            updateDataGridView(lRows);
        }

        private void ExpCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            List<DataGridViewRow> lRows = getRows();
            if (!this.ExpCheckBox.Checked)
            {
                // Same pattern as the payment box, for expense rows.
                updateRowsList((int)RowFilter.Expense);
            }
            else
            {
                getRows(ref lRows, (int)RowFilter.Expense, true);
            }
            lRows = doSort(lRows);      //#1111
            updateDataGridView(lRows);
        }

        /// <summary>
        /// The Other and accommodation boxes also control their rev centre rows, so ticking them
        /// brings those back as well.
        /// </summary>
        private void OtherCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            List<DataGridViewRow> lRows = getRows();
            if (!OtherCheckBox.Checked)
            {
                updateRowsList((int)RowFilter.Other);
            }
            else
            {
                // Rev centre product rows are read into a separate list and appended without a
                // duplicate check against lRows.
                getRows(ref lRows, (int)RowFilter.Other, true);
                List<DataGridViewRow> lTempRows = new List<DataGridViewRow>();
                getRows(ref lTempRows, (int)RowFilter.RCProducts, true);
                lRows.AddRange(lTempRows);
            }
            lRows = doSort(lRows);      //#1111
            updateDataGridView(lRows);
        }

        private void AccCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            List<DataGridViewRow> lRows = getRows();
            if (!AccCheckBox.Checked)
            {
                updateRowsList((int)RowFilter.Accom);
            }
            else
            {
                // Ticking brings back both the accommodation rows and their rev centre rows from
                // the snapshot.
                getRows(ref lRows, (int)RowFilter.Accom, true);
                List<DataGridViewRow> lTempRows = new List<DataGridViewRow>();
                getRows(ref lTempRows, (int)RowFilter.RCAccomConf, true);
                lRows.AddRange(lTempRows);
            }
            lRows = doSort(lRows);      //#1111
            updateDataGridView(lRows);
        }

        private void checkBoxPurchases_CheckedChanged(object sender, EventArgs e)
        {
            List<DataGridViewRow> lRows = getRows();
            if (!this.checkBoxPurchases.Checked)
            {
                updateRowsList((int)RowFilter.Purchases);
            }
            else
            {
                getRows(ref lRows, (int)RowFilter.Purchases, true);
            }
            lRows = doSort(lRows);
            updateDataGridView(lRows);
        }

        /// <summary>
        /// Fixes the group order to match loadCodes. A row whose FilterTag/type pair is not listed
        /// here is dropped, so a new filter value has to be added here too.
        /// </summary>
        private List<DataGridViewRow> doSort(List<DataGridViewRow> pRows)
        {
            List<DataGridViewRow> lNewRows = new List<DataGridViewRow>();

            // Example: a levy row has filter tag 2 and GL type 2, so it lands after the purchases,
            // not next to the other products that share tag 2.
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Accom)).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Other) && ((int)R.Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value) == 1).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.RCAccomConf)).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.RCProducts)).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Purchases)).ToList());
            // The casts need both FilterTag and GL type to hold boxed ints on every row.
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Other) && ((int)R.Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value) == 2).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Payment)).ToList());
            lNewRows.AddRange(pRows.Where(R => ((int)R.Cells[this.FilterTag.DisplayIndex].Value) == ((int)RowFilter.Expense)).ToList());

            return lNewRows;
        }

        /// <summary>
        /// Rebuilds the grid from copies of the given rows' values. Error text is carried over,
        /// because the new rows would otherwise lose it.
        /// </summary>
        private void updateDataGridView(List<DataGridViewRow> pRows)
        {
            // The grid is cleared before the copy, so rows in pRows that came from the grid are no
            // longer in it while their values are read.
            CodesDataGrid.Rows.Clear();
            for (int i = 0; i < pRows.Count; i++)
            {
                try
                {
                    object[] lCodeInfo = new object[pRows[i].Cells.Count];
                    for (int x = 0; x < pRows[i].Cells.Count; x++)
                    {
                        lCodeInfo[x] = pRows[i].Cells[x].Value;
                    }
                    this.fillGrid(lCodeInfo);
                    if (!string.IsNullOrEmpty(pRows[i].ErrorText))
                    {
                        // Rows.Add in fillGrid appends, so the last row is the one just added.
                        CodesDataGrid.Rows[CodesDataGrid.Rows.Count - 1].ErrorText = pRows[i].ErrorText;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the current grid rows with this filter tag back into mRows, replacing the entry
        /// with the same tag (and, for rev centre products, the same rev centre), or appending it.
        /// Tags are compared as boxed objects, so only a stored value that is the same object
        /// counts as a match.
        /// </summary>
        private void updateRowsList(int pFilterTag)
        {
            for (int rownumber = 0; rownumber < CodesDataGrid.Rows.Count; rownumber++)
            {
                int indexval = CodesDataGrid.Rows[rownumber].Index;
                if (indexval >= 0 && (int)CodesDataGrid.Rows[indexval].Cells[this.FilterTag.DisplayIndex].Value == pFilterTag)
                {
                    // For RCProducts only rows with a positive rev centre ID are written back.
                    if (pFilterTag != (int)RowFilter.RCProducts || (CodesDataGrid.Rows[rownumber].Cells[this.PosRevenueID.DisplayIndex] != null && CodesDataGrid.Rows[rownumber].Cells[this.PosRevenueID.DisplayIndex].Value != null && Convert.ToInt32(CodesDataGrid.Rows[rownumber].Cells[this.PosRevenueID.DisplayIndex].Value) > 0))
                    {
                        bool exist = false;
                        for (int i = 0; i < mRows.Length; i++)
                        {
                            try
                            {
                                if ((int)mRows[i].Cells[this.FilterTag.DisplayIndex].Value == pFilterTag && mRows[i].Cells[this.Tag.DisplayIndex].Value == CodesDataGrid.Rows[indexval].Cells[this.Tag.DisplayIndex].Value)
                                {
                                    if (pFilterTag != (int)RowFilter.RCProducts || mRows[i].Cells[this.PosRevenueID.DisplayIndex].Value == CodesDataGrid.Rows[indexval].Cells[this.PosRevenueID.DisplayIndex].Value)
                                    {
                                        // The snapshot entry is replaced by the grid row object
                                        // itself.
                                        mRows[i] = CodesDataGrid.Rows[indexval];
                                        exist = true;
                                        break;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        if (!exist)
                        {
                            // A row with no match grows the snapshot by one through addToArray.
                            addToArray(CodesDataGrid.Rows[indexval]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the grid rows of every ticked group. Used before a filter change, so the groups
        /// that stay visible keep their current edits.
        /// </summary>
        private List<DataGridViewRow> getRows()
        {
            // Groups are gathered in the order accommodation, rev centre accommodation, other, rev
            // centre products, purchases, expenses, payments; callers put them in display order
            // with doSort afterwards.
            List<DataGridViewRow> lRows = new List<DataGridViewRow>();

            if (AccCheckBox.Checked)
            {
                List<DataGridViewRow> lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.Accom, false);
                lRows.AddRange(lRows1);
                lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.RCAccomConf, false);
                lRows.AddRange(lRows1);
            }
            if (OtherCheckBox.Checked)
            {
                List<DataGridViewRow> lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.Other, false);
                lRows.AddRange(lRows1);
                lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.RCProducts, false);
                lRows.AddRange(lRows1);
            }
            if (checkBoxPurchases.Checked)
            {
                List<DataGridViewRow> lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.Purchases, false);
                lRows.AddRange(lRows1);
            }
            if (ExpCheckBox.Checked)
            {
                List<DataGridViewRow> lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.Expense, false);
                lRows.AddRange(lRows1);
            }
            if (PayCheckBox.Checked)
            {
                List<DataGridViewRow> lRows1 = new List<DataGridViewRow>();
                getRows(ref lRows1, (int)RowFilter.Payment, false);
                lRows.AddRange(lRows1);
            }

            return lRows;
        }

        /// <summary>
        /// With pFromRowsList the rows come from the snapshot, otherwise from the grid. A specific
        /// rev centre in the filter keeps only rows with that ID; a pFilterTag of 0 or less takes
        /// every group from the grid.
        /// </summary>
        private void getRows(ref List<DataGridViewRow> pRows, int pFilterTag, bool pFromRowsList)
        {
            int lPosRevenueID = -1;
            // Index 0 is <All>, so only a specific rev centre sets lPosRevenueID.
            if (this.revCentreComboBox.SelectedIndex > 0)
            {
                lPosRevenueID = ((SdlCache.ComboStruct)this.revCentreComboBox.SelectedItem).mID;
            }

            if (pRows == null)
            {
                pRows = new List<DataGridViewRow>();
            }

            if (pFromRowsList)
            {
                for (int i = 0; i < this.mRows.Length; i++)
                {
                    // Snapshot rows are merged with addRow in update mode, so a row already in
                    // pRows is replaced instead of doubled.
                    if ((int)this.mRows[i].Cells[this.FilterTag.DisplayIndex].Value == pFilterTag)
                    {
                        // With a rev centre chosen, only rows with that ID pass; base rows have no
                        // ID and are left out.
                        if (lPosRevenueID <= 0 || (this.mRows[i].Cells[this.PosRevenueID.DisplayIndex] != null && this.mRows[i].Cells[this.PosRevenueID.DisplayIndex].Value != null && Convert.ToInt32(this.mRows[i].Cells[this.PosRevenueID.DisplayIndex].Value) == lPosRevenueID))
                        {
                            addRow(ref pRows, this.mRows[i], true);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < CodesDataGrid.Rows.Count; i++)
                {
                    // A pFilterTag of -1, as AddRevCentresButton_Click passes, takes every row in
                    // the grid.
                    if (pFilterTag <= 0 || Convert.ToInt32(CodesDataGrid.Rows[i].Cells[this.FilterTag.DisplayIndex].Value) == pFilterTag)
                    {
                        if (lPosRevenueID <= 0 || (CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex] != null && CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex].Value != null && Convert.ToInt32(CodesDataGrid.Rows[i].Cells[this.PosRevenueID.DisplayIndex].Value) == lPosRevenueID))
                        {
                            // The first row is added directly; later rows go through the
                            // two-argument addRow.
                            if (SdlCache.ListIsNullOrEmpty(pRows))
                            {
                                pRows.Add(CodesDataGrid.Rows[i]);
                            }
                            else
                            {
                                // addRow compares the row with the grid it came from, so it finds
                                // itself and is added.
                                addRow(ref pRows, CodesDataGrid.Rows[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With pAdd, the snapshot rows with this tag are added to the grid. Without it, the rows
        /// with this tag are saved to the snapshot (matched by name) and removed from the grid. The
        /// index steps back after each removal so no row is skipped.
        /// </summary>
        private void filter(int pFilterTag, bool pAdd)
        {
            // With pAdd the snapshot rows of this tag are appended to the end of the grid; nothing
            // here stops a row already on screen from being added a second time.
            if (pAdd)
            {
                for (int i = 0; i < mRows.Length; i++)
                {
                    try
                    {
                        if ((int)mRows[i].Cells[this.FilterTag.DisplayIndex].Value != pFilterTag)
                        {
                            continue;
                        }
                        object[] lCodeInfo = new object[mRows[i].Cells.Count];
                        for (int x = 0; x < mRows[i].Cells.Count; x++)
                        {
                            lCodeInfo[x] = mRows[i].Cells[x].Value;
                        }
                        // fillGrid turns the text values into strings and keeps the last five as
                        // they were.
                        this.fillGrid(lCodeInfo);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            else
            {
                for (int rownumber = 0; rownumber < CodesDataGrid.Rows.Count; rownumber++)
                {
                    int indexval = CodesDataGrid.Rows[rownumber].Index;
                    // A row whose Index is -1 is removed and the loop index steps back so the next
                    // row is not skipped.
                    if (indexval < 0)
                    {
                        CodesDataGrid.Rows.Remove(CodesDataGrid.Rows[rownumber]);
                        rownumber -= 1;
                        continue;
                    }

                    if (CodesDataGrid.Rows[indexval].Cells[this.FilterTag.DisplayIndex].Value != null && (int)CodesDataGrid.Rows[indexval].Cells[this.FilterTag.DisplayIndex].Value == pFilterTag)
                    {
                        bool exist = false;
                        for (int j = 0; j < mRows.Length; j++)
                        {
                            try
                            {
                                // Snapshot rows are matched by their displayed name here, unlike
                                // updateRowsList, which matches by filter tag and tag.
                                if (mRows[j].Cells[this.SemperProductCode.DisplayIndex].Value.ToString() == CodesDataGrid.Rows[indexval].Cells[this.SemperProductCode.DisplayIndex].Value.ToString())
                                {
                                    mRows[j] = CodesDataGrid.Rows[indexval];
                                    exist = true;
                                    break;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (!exist)
                        {
                            addToArray(CodesDataGrid.Rows[indexval]);
                        }
                        // Removing the row shifts every later row down by one, which is why the
                        // index steps back.
                        CodesDataGrid.Rows.Remove(CodesDataGrid.Rows[indexval]);
                        rownumber -= 1;
                    }
                }
                CodesDataGrid.Update();
            }
        }

        /// <summary>
        /// Copy to an empty DataGridViewRow array. Add 1 more row to the array and add the new row to the end of the array.
        /// </summary>
        /// <param name="pDataGridViewRow">DataGridView row to add.</param>
        private void addToArray(DataGridViewRow pDataGridViewRow)
        {
            // Arrays cannot grow, so a new array one longer is made. Example: a snapshot of 120
            // rows becomes 121, with the new row at index 120.
            DataGridViewRow[] pRows = new DataGridViewRow[mRows.Length];
            mRows.CopyTo(pRows, 0);
            mRows = new DataGridViewRow[pRows.Length + 1];
            pRows.CopyTo(mRows, 0);
            // mRows has to exist before this is called; loadCodes creates it.
            mRows[mRows.Length - 1] = pDataGridViewRow;
        }
        #endregion

        /// <summary>
        /// Checks the user's right to open this form and gives a Pastel venue a default guest
        /// account name.
        /// </summary>
        private void SuhGLCodes_Load(object sender, EventArgs e)
        {
            // Close is requested, but the rest of this handler still runs.
            if (!SdlCache.ActiveUserMayExecute(103, (IWin32Window)this))
            {
                // Close is asked for, but the venue checks below still run.
                this.Close();
            }

            // mActiveVenue is read without a null check, so this handler depends on the
            // constructor having loaded the venue.
            if (this.mActiveVenue.AccountingSystem == (int)AccountingSystemType.Pastel)
            {
                // A Pastel venue with no guest account gets a default name.
                if (string.IsNullOrEmpty(GuestAccountTextBox.Text))
                {
                    // Only an empty box is filled, so a saved guest account is kept.
                    GuestAccountTextBox.Text = "Guest Control";
                }
            }
        }

        /// <summary>
        /// Saves first; only a successful save goes on. Xero opens its own sync dialog, and other
        /// systems update the accounting tables on the server. Both paths then reload the codes and
        /// rebuild the grid and snapshot.
        /// </summary>
        private void UpdateAccountingButton_Click(object sender, EventArgs e)
        {
            // okClicked's result decides whether the sync runs; a save that skipped rows with
            // errors still returns true and goes on.
            if (this.okClicked(false))
            {
                string lResult;
                bool lOK = false;
                FennolioWaitDiag lWait = null;

                try
                {
                    if (this.mActiveVenue.AccountingSystem == (int)AccountingSystemType.Xero)
                    {
                        // The Xero path shows no message of its own after the dialog.
                        new FennolioXeroInterface(this.Name, false, false).ShowDialog();
                    }
                    else
                    {
                        lWait = new FennolioWaitDiag("Updating Accounting Tables...", "Accounting");
                        // lResult is an out value; on failure an empty text is replaced by a
                        // generic message.
                        if (!SdlDB.DBServer.UpdateGLMapping(out lResult, SdlCache.ActiveUserID))
                        {
                            if (string.IsNullOrEmpty(lResult))
                            {
                                lResult = "An error occured while trying to update the Accounting Tables !";
                            }
                        }
                        else
                        {
                            lResult = "The Accounting Tables were successfully updated !";
                            lOK = true;
                        }

                        lWait.kill();

                        MessageBox.Show(this, lResult, "Semper", MessageBoxButtons.OK, (lOK ? MessageBoxIcon.Information : MessageBoxIcon.Error));
                    }

                    lWait = new FennolioWaitDiag("Loading GL Codes...", "Accounting");

                    mGLCodes = SdlDB.DBServer.LoadGLCodes();
                    // mRows is cleared first, and loadCodes then recreates it from the reloaded
                    // codes.
                    this.mRows = null;
                    loadCodes();
                    lWait.kill();
                }
                catch (Exception ex)
                {
                    lWait.kill();
                    SdlDB.WriteLog(ex, SdlDB.LogType.Write_PreserveException);
                    throw new Exception("An error occured while trying to update the Accounting Tables", ex);
                }
            }
        }

        /// <summary>
        /// Fills only rows that lack a code or description. Products get their product type name,
        /// purchase rows get the supplier prefix, payments get "&lt;name&gt; control", and the rest
        /// copy the row name. New values are added to the combo items so the cells accept them.
        /// </summary>
        private void InsertCategoriesButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in this.CodesDataGrid.Rows)
            {
                // A row is filled when either cell is empty, and then both cells are overwritten,
                // so an existing code is replaced when only the description was blank.
                if ((dr.Cells[1].Value == null || string.IsNullOrEmpty(dr.Cells[1].Value.ToString())) ||
                    (dr.Cells[2].Value == null || string.IsNullOrEmpty(dr.Cells[2].Value.ToString())))
                {
                    object lCell;
                    // The (int) unboxing relies on cells 7, 8 and 9 holding ints, as fillGrid
                    // leaves them.
                    if ((int)dr.Cells[7].Value == 1)//product
                    {
                        // Code and description get the same text, so every product of one product
                        // type ends up with the same code.
                        dr.Cells[2].Value = dr.Cells[1].Value = lCell = SdlCache.GetProductTypeNameFromProductID((int)dr.Cells[8].Value);

                        if ((int)dr.Cells[9].Value == (int)RowFilter.Purchases)
                        {
                            SdhProduct lProd = SdlCache.GetProduct((int)dr.Cells[8].Value);
                            if (!mActiveVenue.PastelExludeSuppliersGRVs && lProd.ProductID >= 1000 && (lProd.Purchased || lProd.IsActive && lProd.CanBePurchased))
                            {
                                // Example: prefix "SUP " and type name Beverages give "SUP
                                // Beverages" for both code and description.
                                dr.Cells[1].Value = textBoxSuppPrefix.Text + dr.Cells[1].Value?.ToString();
                                dr.Cells[2].Value = textBoxSuppPrefix.Text + dr.Cells[2].Value?.ToString();
                            }
                        }
                    }
                    else if ((int)dr.Cells[7].Value == 3)//payment
                    {
                        // Example: a payment row named Cash becomes "Cash control" for both code
                        // and description.
                        dr.Cells[2].Value = dr.Cells[1].Value = lCell = dr.Cells[0].Value?.ToString() + " control";
                    }
                    else
                    {
                        // Levy and expense rows use their own name as both code and description.
                        dr.Cells[2].Value = dr.Cells[1].Value = dr.Cells[0].Value;
                    }

                    if (dr.Cells[1].Value != null && !GLAccountCode.Items.Contains(dr.Cells[1].Value.ToString()))
                    {
                        this.GLAccountCode.Items.Add(dr.Cells[1].Value.ToString());
                    }
                    if (dr.Cells[2].Value != null && !this.GLAccountDescription.Items.Contains(dr.Cells[2].Value.ToString()))
                    {
                        this.GLAccountDescription.Items.Add(dr.Cells[2].Value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Clears code, description and reverse account only; the empty string is in the combo
        /// items, so the cells accept it.
        /// </summary>
        private void ClearsAllButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow dr in this.CodesDataGrid.Rows)
            {
                // Only rows in the grid are cleared; rows hidden by a filter keep their values in
                // the snapshot.
                dr.Cells[1].Value = "";
                dr.Cells[2].Value = "";
                dr.Cells[6].Value = "";
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs the save without closing the form and does not look at the result.
        /// </summary>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            okClicked(true);
        }

        private void buttonSaveClose_Click(object sender, EventArgs e)
        {
            // Closes only when the save ran and no row was skipped for errors.
            if (okClicked(true) && !this.mErrorExist)
            {
                Close();
            }
        }

        /// <summary>
        /// Copies the current row's code and description to every later row with the same GL type
        /// and filter tag. Between different expense types where commission paid or a miscellaneous
        /// charge is involved, the whole mapping is copied instead.
        /// </summary>
        private void CopyDownButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The bounds check covers -1, when no cell has been entered yet, and a grid that
                // has since become shorter.
                if (this.mCurrentRowNumber >= 0 && this.mCurrentRowNumber < CodesDataGrid.Rows.Count)
                {
                    DataGridViewRow lRow = CodesDataGrid.Rows[this.mCurrentRowNumber];

                    for (int i = 0; i < CodesDataGrid.Rows.Count; i++)
                    {
                        // Only later rows with the same GL type and filter tag are changed; the
                        // loop starts at 0 and skips earlier rows through the i check.
                        if (i > this.mCurrentRowNumber && (int)CodesDataGrid.Rows[i].Cells[7].Value == (int)lRow.Cells[7].Value && (int)CodesDataGrid.Rows[i].Cells[9].Value == (int)lRow.Cells[9].Value)
                        {
                            // Example: copying from a CommPaid expense row to a different expense
                            // row copies all six mapping columns; between two other expense types
                            // only code and description change.
                            if (Convert.ToInt32(CodesDataGrid.Rows[i].Cells[7].Value) == 4 && ((int)CodesDataGrid.Rows[i].Cells[8].Value != (int)lRow.Cells[8].Value) &&
                                (
                                Convert.ToInt32(CodesDataGrid.Rows[i].Cells[8].Value) == (int)Enums.ExpenseTypeEnum.CommPaid ||
                                Convert.ToInt32(lRow.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.CommPaid ||
                                Convert.ToInt32(CodesDataGrid.Rows[i].Cells[8].Value) == (int)Enums.ExpenseTypeEnum.MisCharge ||
                                Convert.ToInt32(lRow.Cells[8].Value) == (int)Enums.ExpenseTypeEnum.MisCharge
                                ))
                            {
                                CodesDataGrid.Rows[i].Cells[GLAccountCode.DisplayIndex].Value = lRow.Cells[GLAccountCode.DisplayIndex].Value;
                                CodesDataGrid.Rows[i].Cells[GLAccountDescription.DisplayIndex].Value = lRow.Cells[GLAccountDescription.DisplayIndex].Value;
                                CodesDataGrid.Rows[i].Cells[AccountingSystem.DisplayIndex].Value = lRow.Cells[AccountingSystem.DisplayIndex].Value;
                                CodesDataGrid.Rows[i].Cells[EnforcedAccount.DisplayIndex].Value = lRow.Cells[EnforcedAccount.DisplayIndex].Value;
                                CodesDataGrid.Rows[i].Cells[GenerateReversal.DisplayIndex].Value = lRow.Cells[GenerateReversal.DisplayIndex].Value;
                                CodesDataGrid.Rows[i].Cells[ReverseAccount.DisplayIndex].Value = lRow.Cells[ReverseAccount.DisplayIndex].Value;
                                continue;
                            }

                            // Values are copied as strings.
                            CodesDataGrid.Rows[i].Cells[1].Value = lRow.Cells[1].Value.ToString();
                            CodesDataGrid.Rows[i].Cells[2].Value = lRow.Cells[2].Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, SdlDB.LogType.Admin);
            }
        }

        /// <summary>
        /// The flag passed to the interface comes from the button's current text, so it follows the
        /// cached organisation.
        /// </summary>
        private void buttonConnectXero_Click(object sender, EventArgs e)
        {
            // The flag passed depends on the current button text, which doButtonConnectXeroText
            // keeps in step with the cached organisation.
            FennolioXeroInterface lXeroInterface = new FennolioXeroInterface(this.Name, this.buttonConnectXero.Text == "Disconnect from Xero", false);
            lXeroInterface.ShowDialog();
            // The account list is read after the dialog closes and passed to populateCodesComboBox
            // through UpdateGLMapping.
            List<FennolioXeroInterface.Account> lAccounts = lXeroInterface.Accounts;
            this.UpdateGLMapping(lAccounts);
        }

        /// <summary>
        /// Refreshes the connect button and title from the cached organisation, then merges the
        /// accounts into the drop-downs; items already there are kept, since populateCodesComboBox
        /// only adds.
        /// </summary>
        public void UpdateGLMapping(List<FennolioXeroInterface.Account> pAccounts)
        {
            this.doButtonConnectXeroText();

            this.populateCodesComboBox(pAccounts);
        }

        private void doButtonConnectXeroText()
        {
            // Both texts depend only on whether an organisation name is cached.
            this.buttonConnectXero.Text = !string.IsNullOrEmpty(SdlCache.XeroOrganisation) ? "Disconnect from Xero" : "Connect to Xero";
            this.Text = !string.IsNullOrEmpty(SdlCache.XeroOrganisation) ? "GL Account Codes - Connected to Organisation : " + SdlCache.XeroOrganisation : "GL Account Codes";
        }

        /// <summary>
        /// Adds grid rows for rev centre mappings from the server that are not on screen yet, with
        /// all groups shown. It then rebuilds the grid in group order, retakes the snapshot and
        /// restores the user's check boxes.
        /// </summary>
        private void AddRevCentresButton_Click(object sender, EventArgs e)
        {
            // Nothing happens, not even a message, when the server returns no rev centre codes.
            List<SdlGLCode> glList = SdlDB.DBServer.GetRevCentreGLCodes();

            if (!SdlCache.ListIsNullOrEmpty(glList))
            {
                bool lUncheckPayCheckBox = !this.PayCheckBox.Checked;
                bool lUncheckExpCheckBox = !this.ExpCheckBox.Checked;
                bool lUncheckAccCheckBox = !this.AccCheckBox.Checked;
                bool lUncheckOtherCheckBox = !this.OtherCheckBox.Checked;
                bool lUncheckcheckBoxPurchases = !checkBoxPurchases.Checked;

                // Ticking every box first brings all hidden rows back from mRows, so the existence
                // check below sees them.
                this.OtherCheckBox.Checked = this.checkBoxPurchases.Checked = this.AccCheckBox.Checked = this.ExpCheckBox.Checked = this.PayCheckBox.Checked = true;

                for (int i = 0; i < glList.Count; i++)
                {
                    // Only codes with a positive rev centre ID are rev centre mappings; the rest
                    // are ignored.
                    if (glList[i].PosRevenueID > 0)
                    {
                        if (this.CodesDataGrid.Rows != null && this.CodesDataGrid.Rows.Count > 0)
                        {
                            bool exist = false;
                            for (int x = 0; x < this.CodesDataGrid.Rows.Count; x++)
                            {
                                // A row already exists when it has the same product, is a rev
                                // centre row and has the same rev centre ID.
                                if (this.CodesDataGrid.Rows[x].Cells[this.Tag.DisplayIndex] != null && this.CodesDataGrid.Rows[x].Cells[this.Tag.DisplayIndex].Value != null && Convert.ToInt32(this.CodesDataGrid.Rows[x].Cells[this.Tag.DisplayIndex].Value) == glList[i].ProductID && this.CodesDataGrid.Rows[x].Cells[this.FilterTag.DisplayIndex] != null && this.CodesDataGrid.Rows[x].Cells[this.FilterTag.DisplayIndex].Value != null)
                                {
                                    if (Convert.ToInt32(this.CodesDataGrid.Rows[x].Cells[this.FilterTag.DisplayIndex].Value) == (int)RowFilter.RCProducts || Convert.ToInt32(this.CodesDataGrid.Rows[x].Cells[this.FilterTag.DisplayIndex].Value) == (int)RowFilter.RCAccomConf)
                                    {
                                        if (this.CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex] != null && this.CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex].Value != null && Convert.ToInt32(this.CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex].Value) == glList[i].PosRevenueID)
                                        {
                                            exist = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (exist)
                            {
                                continue;
                            }
                        }
                        // getCodeInfo finds the saved mapping for this product and rev centre, so
                        // the new row shows its stored code.
                        object[] lCodeInfo = this.getCodeInfo(glList[i].ProductID, -1, -1, -1, -1, glList[i].PosRevenueID);
                        // The name comes from RCProdName as the server gives it, not built as in
                        // loadCodes.
                        lCodeInfo[this.SemperProductCode.DisplayIndex] = glList[i].RCProdName;
                        lCodeInfo[this.JalvaVelSemperWCFGLType.DisplayIndex] = 1;
                        lCodeInfo[this.Tag.DisplayIndex] = glList[i].ProductID;
                        // 6 is RCProducts and 7 is RCAccomConf.
                        if (glList[i].IsNonAccom)
                        {
                            lCodeInfo[this.FilterTag.DisplayIndex] = 6;
                        }
                        else
                        {
                            lCodeInfo[this.FilterTag.DisplayIndex] = 7;
                        }
                        lCodeInfo[this.RevCentreName.DisplayIndex] = glList[i].RevCentreName;
                        lCodeInfo[this.PosRevenueID.DisplayIndex] = glList[i].PosRevenueID;
                        this.fillGrid(lCodeInfo);
                    }
                }
                List<DataGridViewRow> lRows = new List<DataGridViewRow>();
                // -1 takes every row now in the grid, including the ones just added.
                getRows(ref lRows, -1, false);
                lRows = doSort(lRows);      //#1111
                updateDataGridView(lRows);

                //Copy rows
                mRows = new DataGridViewRow[CodesDataGrid.Rows.Count];
                // The snapshot is retaken while every box is ticked, so it holds all rows before
                // doCheckBoxes hides some again.
                CodesDataGrid.Rows.CopyTo(mRows, 0);

                this.doCheckBoxes(false, lUncheckPayCheckBox, lUncheckExpCheckBox, lUncheckAccCheckBox, lUncheckOtherCheckBox, lUncheckcheckBoxPurchases);

                // Refilled last so new rev centres appear in the filter; it also resets the filter
                // to <All>.
                this.updateRevCentreComboBox();
            }
        }

        /// <summary>
        /// Exports name, code, description and GL type. Values made only of digits and spaces get a
        /// leading apostrophe so Excel keeps them as text. ImportGlCodes reads these same four
        /// columns back.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            // ClosedXML here is the alias declared at the top of the file.
            ClosedXML cls = new ClosedXML("GlCodes");
            int row = 1;
            int column = 1;
            cls.setCellValue(row, column, "Semper Product Code");
            cls.setColWidth(column, 35);
            // column++ sets width and alignment on the current column and then moves to the next.
            cls.setColAlignment(column++, HorizontalAlignment.Left);
            cls.setCellValue(row, column, "GL Account Code");
            cls.setColWidth(column, 20);
            cls.setColAlignment(column++, HorizontalAlignment.Left);
            cls.setCellValue(row, column, "GL Account Description");
            cls.setColWidth(column, 20);
            cls.setColAlignment(column++, HorizontalAlignment.Left);
            cls.setCellValue(row, column, "GL Account Type");
            cls.setColWidth(column, 10);
            cls.setColAlignment(column++, HorizontalAlignment.Center);
            // Only rows in the grid are exported, so groups hidden by the check boxes or the rev
            // centre filter are left out of the file.
            for (int x = 0; x < CodesDataGrid.Rows.Count; x++)
            {
                column = 1;
                row++;
                // Example: code 4000 is written with a leading apostrophe, while 40-00 is written
                // as it is.
                if (isAllNumbers(CodesDataGrid.Rows[x].Cells[SemperProductCode.DisplayIndex].Value.ToString()))
                {
                    cls.setCellValue(row, column++, "'" + CodesDataGrid.Rows[x].Cells[SemperProductCode.DisplayIndex].Value.ToString());
                }
                else
                {
                    cls.setCellValue(row, column++, CodesDataGrid.Rows[x].Cells[SemperProductCode.DisplayIndex].Value.ToString());
                }
                if (isAllNumbers(CodesDataGrid.Rows[x].Cells[GLAccountCode.DisplayIndex].Value.ToString()))
                {
                    cls.setCellValue(row, column++, "'" + CodesDataGrid.Rows[x].Cells[GLAccountCode.DisplayIndex].Value.ToString());
                }
                else
                {
                    cls.setCellValue(row, column++, CodesDataGrid.Rows[x].Cells[GLAccountCode.DisplayIndex].Value.ToString());
                }
                if (isAllNumbers(CodesDataGrid.Rows[x].Cells[GLAccountDescription.DisplayIndex].Value.ToString()))
                {
                    cls.setCellValue(row, column++, "'" + CodesDataGrid.Rows[x].Cells[GLAccountDescription.DisplayIndex].Value.ToString());
                }
                else
                {
                    cls.setCellValue(row, column++, CodesDataGrid.Rows[x].Cells[GLAccountDescription.DisplayIndex].Value.ToString());
                }
                // The GL type is written without the apostrophe; the import reads it back with
                // Convert.ToInt32.
                cls.setCellValue(row, column++, CodesDataGrid.Rows[x].Cells[JalvaVelSemperWCFGLType.DisplayIndex].Value.ToString());
            }
            cls.showExcel();
        }

        /// <summary>
        /// Spaces count as digits, so an empty or all-space string returns true.
        /// </summary>
        private bool isAllNumbers(string pValue)
        {
            char[] chars = pValue.ToCharArray();

            bool lIsAllNumbers = true;

            for (int i = 0; i < chars.Length; i++)
            {
                // Char.IsNumber also accepts other Unicode number characters, not only 0 to 9.
                if (chars[i] != ' ' && !Char.IsNumber(chars[i]))
                {
                    lIsAllNumbers = false;
                    break;
                }
            }

            return lIsAllNumbers;
        }

        private void ImportButton_Click(object sender, EventArgs e)
        {
            String szSelectedImage = String.Empty;
            // The dialog result is not checked; a cancel leaves FileName empty, and nothing is
            // imported.
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Multiselect = false;
                openFileDialog.Title = "Select an image file.";
                openFileDialog.Filter = "Excel Files|*.xls;*.xlsx;*.xlsm";
                openFileDialog.ShowDialog(this);
                szSelectedImage = openFileDialog.FileName;
            }

            if (!string.IsNullOrEmpty(szSelectedImage))
            {
                ImportGlCodes(szSelectedImage);
            }
        }

        /// <summary>
        /// Edits to the visible rev centre rows are saved to the snapshot before the grid is
        /// rebuilt. A specific rev centre shows only its rev centre rows; &lt;All&gt; brings back
        /// every ticked group from the snapshot.
        /// </summary>
        private void revCentreComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // lRows is taken before the rev centre rows are written back; in the <All> branch it
            // is the base the snapshot rows are merged into.
            List<DataGridViewRow> lRows = getRows();
            updateRowsList((int)RowFilter.RCProducts);
            updateRowsList((int)RowFilter.RCAccomConf);
            
            // When neither Other nor accommodation is ticked, lRows is shown as gathered, since no
            // rev centre rows are shown.
            if (OtherCheckBox.Checked || AccCheckBox.Checked)
            {
                if (this.revCentreComboBox.SelectedIndex > 0)
                {
                    // A specific rev centre replaces the list, so base, purchases, payment and
                    // expense rows are hidden while it is selected.
                    lRows = new List<DataGridViewRow>();
                    if (OtherCheckBox.Checked)
                    {
                        getRows(ref lRows, (int)RowFilter.RCProducts, true);
                    }
                    if (AccCheckBox.Checked)
                    {
                        getRows(ref lRows, (int)RowFilter.RCAccomConf, true);
                    }
                }
                else
                {
                    List<DataGridViewRow> lTempRows;
                    if (AccCheckBox.Checked)
                    {
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.RCAccomConf, true);
                        // addRows appends only rows with no match in lRows, so rows already in the
                        // grid keep their current values.
                        addRows(ref lRows, lTempRows);
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.Accom, true);
                        addRows(ref lRows, lTempRows);
                    }

                    if (OtherCheckBox.Checked)
                    {
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.RCProducts, true);
                        addRows(ref lRows, lTempRows);
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.Other, true);
                        addRows(ref lRows, lTempRows);
                    }

                    if (checkBoxPurchases.Checked)
                    {
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.Purchases, true);
                        addRows(ref lRows, lTempRows);
                    }

                    if (ExpCheckBox.Checked)
                    {
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.Expense, true);
                        addRows(ref lRows, lTempRows);
                    }
                    if (PayCheckBox.Checked)
                    {
                        lTempRows = new List<DataGridViewRow>();
                        getRows(ref lTempRows, (int)RowFilter.Payment, true);
                        addRows(ref lRows, lTempRows);
                    }
                }
            }

            lRows = doSort(lRows);
            updateDataGridView(lRows);
        }

        /// <summary>
        /// Appends each row of pRows1 that has no match (type, filter, tag, rev centre) in pRows.
        /// </summary>
        private void addRows(ref List<DataGridViewRow> pRows, List<DataGridViewRow> pRows1)
        {
            if (!SdlCache.ListIsNullOrEmpty(pRows1))
            {
                for (int i = 0; i < pRows1.Count; i++)
                {
                    // addRow with pUpdate false only reports whether a match exists; the append is
                    // done here.
                    if (this.addRow(ref pRows, pRows1[i], false))
                    {
                        pRows.Add(pRows1[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Looks for a row with the same type, filter tag, tag and rev centre. With pUpdate, the
        /// match is replaced, or the row is added if there is none. Returns true when there was no
        /// match.
        /// </summary>
        private bool addRow(ref List<DataGridViewRow> pRows, DataGridViewRow pRow, bool pUpdate)
        {
            int lFilterTag = Convert.ToInt32(pRow.Cells[this.FilterTag.DisplayIndex].Value);
            // A missing rev centre cell or value counts as -1, so a base row and a rev centre row
            // of the same product do not match.
            int lRev = pRow.Cells[this.PosRevenueID.DisplayIndex] == null || pRow.Cells[this.PosRevenueID.DisplayIndex].Value == null ? -1 : Convert.ToInt32(pRow.Cells[this.PosRevenueID.DisplayIndex].Value);
            int lTag = Convert.ToInt32(pRow.Cells[this.Tag.DisplayIndex].Value);
            int lType = Convert.ToInt32(pRow.Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value);
            bool exist = false;
            for (int x = 0; x < pRows.Count; x++)
            {
                if (Convert.ToInt32(pRows[x].Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value) == lType && Convert.ToInt32(pRows[x].Cells[this.FilterTag.DisplayIndex].Value) == lFilterTag && Convert.ToInt32(pRows[x].Cells[this.Tag.DisplayIndex].Value) == lTag)
                {
                    int lCheckRev = pRows[x].Cells[this.PosRevenueID.DisplayIndex] == null || pRows[x].Cells[this.PosRevenueID.DisplayIndex].Value == null ? -1 : Convert.ToInt32(pRows[x].Cells[this.PosRevenueID.DisplayIndex].Value);
                    if (lCheckRev == lRev)
                    {
                        if (pUpdate)
                        {
                            pRows[x] = pRow;
                        }
                        exist = true;
                        break;
                    }
                }
            }
            // The non-short-circuit & gives the same result as && here, since both sides are plain
            // bools.
            if (!exist & pUpdate)
            {
                pRows.Add(pRow);
            }
            // Example: with pUpdate false and no match, nothing is added and true is returned,
            // which addRows then acts on.
            return !exist;
        }

        /// <summary>
        /// Adds pRow only when an equal row is already in the grid, and returns whether it was
        /// found.
        /// </summary>
        private bool addRow(ref List<DataGridViewRow> pRows, DataGridViewRow pRow)
        {
            int lFilterTag = Convert.ToInt32(pRow.Cells[this.FilterTag.DisplayIndex].Value);
            int lRev = pRow.Cells[this.PosRevenueID.DisplayIndex] == null || pRow.Cells[this.PosRevenueID.DisplayIndex].Value == null ? -1 : Convert.ToInt32(pRow.Cells[this.PosRevenueID.DisplayIndex].Value);
            int lTag = Convert.ToInt32(pRow.Cells[this.Tag.DisplayIndex].Value);
            int lType = Convert.ToInt32(pRow.Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value);
            bool exist = false;
            // Compares with the live grid, not with pRows, so a row already in pRows can be added
            // again.
            for (int x = 0; x < CodesDataGrid.Rows.Count; x++)
            {
                if (Convert.ToInt32(CodesDataGrid.Rows[x].Cells[this.JalvaVelSemperWCFGLType.DisplayIndex].Value) == lType && Convert.ToInt32(CodesDataGrid.Rows[x].Cells[this.FilterTag.DisplayIndex].Value) == lFilterTag && Convert.ToInt32(CodesDataGrid.Rows[x].Cells[this.Tag.DisplayIndex].Value) == lTag)
                {
                    int lCheckRev = CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex] == null || CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex].Value == null ? -1 : Convert.ToInt32(CodesDataGrid.Rows[x].Cells[this.PosRevenueID.DisplayIndex].Value);
                    if (lCheckRev == lRev)
                    {
                        exist = true;
                        break;
                    }
                }
            }
            if (exist)
            {
                pRows.Add(pRow);
            }
            return exist;
        }

        /// <summary>
        /// Replaces the grid with the rows from the file. Data starts at table row 1, after the
        /// header. Rows are matched to products, levies, payments and expenses by name; rows that
        /// do not match are logged and skipped, and the user gets a single summary message. Unknown
        /// group values are skipped without a log.
        /// </summary>
        public void ImportGlCodes(string pFilePath)
        {
            FennolioWaitDiag lWait = new FennolioWaitDiag("Opening Document\n\nPlease wait...", "");
            try
            {
                // The grid is cleared before the file is read, so rows missing from the file are
                // not shown after the import; the mRows snapshot is not changed here.
                CodesDataGrid.Rows.Clear();
                // A null table skips the row loop, and the rebuild below then finds an empty grid.
                DataTable lTable = new ClosedXML("Import").ImportGlCodes(pFilePath);

                if (lTable != null)
                {
                    List<SdlLookupElement> revCentres = SdlCache.LuLookupPOSRevenueIDs.list;

                    bool errorExist = false;
                    object[] lCodeInfo = null;
                    for (int i = 1; i < lTable.Rows.Count; i++)
                    {
                        // Progress shows i of Count - 1, the number of data rows.
                        lWait.changeLabel("Importing GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + "\n\nPlease wait...");
                        try
                        {
                            // An empty name cell is logged and the row skipped.
                            string semperCode = lTable.Rows[i].ItemArray[0] == null ? "" : lTable.Rows[i].ItemArray[0].ToString();
                            if (string.IsNullOrEmpty(semperCode))
                            {
                                SdlDB.WriteLog(new Exception("Could not import GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + " -  No Semper Code specified"), SdlDB.LogType.Admin);
                                errorExist = true;
                                continue;
                            }
                            // A null type cell gives -1 and falls to default; a DBNull or
                            // non-number cell makes Convert.ToInt32 throw, and the per-row catch
                            // reports it.
                            int group = lTable.Rows[i].ItemArray[3] == null ? -1 : Convert.ToInt32(lTable.Rows[i].ItemArray[3]);
                            switch (group)
                            {
                                case 1://product
                                    SdlLookupElement lRev = null;
                                    string lSemperCode = semperCode;
                                    // Reverses the "(RC name)" and " (Purchases)" suffixes added
                                    // in loadCodes so the product name can be matched. The full
                                    // text is kept for display.
                                    if (semperCode.Contains("(RC "))
                                    {
                                        // Example: "Burger (RC Bar)" gives tmp "Bar", which is
                                        // looked up by name in the rev centre list, and semperCode
                                        // "Burger".
                                        string tmp = semperCode.Substring(semperCode.IndexOf("(RC ") + 4);
                                        tmp = tmp.Substring(0, tmp.IndexOf(")"));
                                        // An unknown rev centre name leaves lRev null, so the row
                                        // is imported as a base product row.
                                        lRev = revCentres.Find(R => R.name == tmp);
                                        semperCode = semperCode.Substring(0, semperCode.IndexOf("(RC "));
                                        semperCode = semperCode.Trim();
                                    }
                                    else if (semperCode.Contains("(Purchases)"))
                                    {
                                        semperCode = semperCode.Replace("(Purchases)", string.Empty).Trim();
                                    }
                                    // Product names are matched exactly, case included, and the
                                    // first match wins.
                                    SdhProduct lProduct = SdlCache.Products.Find(P => P.Name == semperCode);
                                    if (lProduct == null || lProduct.ProductID <= 0)
                                    {
                                        SdlDB.WriteLog(new Exception("Could not import GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + " -  No product found matching name - " + lSemperCode), SdlDB.LogType.Admin);
                                        errorExist = true;
                                        continue;
                                    }
                                    // A row without a rev centre passes -1, the value getGLCode
                                    // matches for base mappings.
                                    int lRevVal = lRev == null ? -1 : lRev.ID;
                                    lCodeInfo = this.getCodeInfo(lProduct.ProductID, -1, -1, -1, -1, lRevVal);
                                    // lSemperCode keeps the full text with its suffix for display.
                                    lCodeInfo[this.SemperProductCode.DisplayIndex] = lSemperCode;
                                    lCodeInfo[this.GLAccountCode.DisplayIndex] = (lTable.Rows[i].ItemArray[1] == null ? "" : lTable.Rows[i].ItemArray[1].ToString()).Trim();
                                    lCodeInfo[this.GLAccountDescription.DisplayIndex] = (lTable.Rows[i].ItemArray[2] == null ? "" : lTable.Rows[i].ItemArray[2].ToString()).Trim();
                                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = group;
                                    lCodeInfo[this.Tag.DisplayIndex] = lProduct.ProductID;
                                    // The filter tag is taken from the suffix; a rev centre row
                                    // counts as accommodation or non-accommodation according to
                                    // the product.
                                    if (lRevVal <= 0)
                                    {
                                        if (lSemperCode.Contains("(Purchases)"))
                                        {
                                            lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.Purchases;
                                        }
                                        else
                                        {
                                            lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.Other;
                                        }
                                    }
                                    else
                                    {
                                        if (SdlCache.IsNonAccommodation(lProduct.ProductID))
                                        {
                                            lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.RCProducts;
                                        }
                                        else
                                        {
                                            lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.RCAccomConf;
                                        }
                                        // The rev centre name and ID cells are filled only for rev
                                        // centre rows, as in loadCodes.
                                        lCodeInfo[this.RevCentreName.DisplayIndex] = lRev == null ? "" : lRev.name;
                                        lCodeInfo[this.PosRevenueID.DisplayIndex] = lRevVal;
                                    }
                                    break;
                                case 2://levy
                                    // Only active levies match by name.
                                    LevyInfo lLevy = SdlCache.Levies.Find(L => L.mName == semperCode && L.mIsActive);
                                    // The Find result is read without a null check here, unlike
                                    // the product case above.
                                    if (lLevy.mLevyID <= 0)
                                    {
                                        SdlDB.WriteLog(new Exception("Could not import GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + " -  No Levy found matching name - " + semperCode), SdlDB.LogType.Admin);
                                        errorExist = true;
                                        continue;
                                    }
                                    lCodeInfo = this.getCodeInfo(-1, -1, -1, lLevy.mLevyID, -1, -1);
                                    lCodeInfo[this.SemperProductCode.DisplayIndex] = semperCode;
                                    lCodeInfo[this.GLAccountCode.DisplayIndex] = (lTable.Rows[i].ItemArray[1] == null ? "" : lTable.Rows[i].ItemArray[1].ToString()).Trim();
                                    lCodeInfo[this.GLAccountDescription.DisplayIndex] = (lTable.Rows[i].ItemArray[2] == null ? "" : lTable.Rows[i].ItemArray[2].ToString()).Trim();
                                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = group;
                                    lCodeInfo[this.Tag.DisplayIndex] = lLevy.mLevyID;
                                    // Levies share filter tag Other with non-accommodation
                                    // products; the GL type of 2 tells them apart.
                                    lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.Other;
                                    break;
                                case 3://payment
                                    // Payment types are matched by name alone, with no active
                                    // check.
                                    SdlPaymentType lPaymentType = SdlCache.Payments.Find(P => P.Name == semperCode);
                                    if (lPaymentType.PaymentTypeID <= 0)
                                    {
                                        SdlDB.WriteLog(new Exception("Could not import GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + " -  No PaymentType found matching name - " + semperCode), SdlDB.LogType.Admin);
                                        errorExist = true;
                                        continue;
                                    }
                                    lCodeInfo = this.getCodeInfo(-1, lPaymentType.PaymentTypeID, -1, -1, -1, -1);
                                    lCodeInfo[this.SemperProductCode.DisplayIndex] = semperCode;
                                    lCodeInfo[this.GLAccountCode.DisplayIndex] = (lTable.Rows[i].ItemArray[1] == null ? "" : lTable.Rows[i].ItemArray[1].ToString()).Trim();
                                    lCodeInfo[this.GLAccountDescription.DisplayIndex] = (lTable.Rows[i].ItemArray[2] == null ? "" : lTable.Rows[i].ItemArray[2].ToString()).Trim();
                                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = group;
                                    lCodeInfo[this.Tag.DisplayIndex] = lPaymentType.PaymentTypeID;
                                    lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.Payment;
                                    break;
                                case 4://expense
                                    // Expense types are matched by name alone, with no active
                                    // check.
                                    SdlExpenseType lExpense = SdlCache.ExpenseTypes.Find(E => E.Name == semperCode);
                                    if (lExpense.ExpenseTypeID <= 0)
                                    {
                                        SdlDB.WriteLog(new Exception("Could not import GlCode " + (i).ToString() + " of " + (lTable.Rows.Count - 1).ToString() + " -  No ExpenseType found matching name - " + semperCode), SdlDB.LogType.Admin);
                                        errorExist = true;
                                        continue;
                                    }
                                    lCodeInfo = this.getCodeInfo(-1, -1, lExpense.ExpenseTypeID, -1, -1, -1);
                                    lCodeInfo[this.SemperProductCode.DisplayIndex] = semperCode;
                                    lCodeInfo[this.GLAccountCode.DisplayIndex] = (lTable.Rows[i].ItemArray[1] == null ? "" : lTable.Rows[i].ItemArray[1].ToString()).Trim();
                                    lCodeInfo[this.GLAccountDescription.DisplayIndex] = (lTable.Rows[i].ItemArray[2] == null ? "" : lTable.Rows[i].ItemArray[2].ToString()).Trim();
                                    lCodeInfo[JalvaVelSemperWCFGLType.DisplayIndex] = group;
                                    lCodeInfo[this.Tag.DisplayIndex] = lExpense.ExpenseTypeID;
                                    lCodeInfo[this.FilterTag.DisplayIndex] = (int)RowFilter.Expense;
                                    break;
                                default:
                                    // continue moves to the next table row, so an unknown group
                                    // adds nothing and is not counted as an error.
                                    continue;
                            }

                            #region Add Account and Description to Account Combobox
                            // Imported codes are added to the combo items so the cells accept
                            // them.
                            if (!GLAccountCode.Items.Contains(lCodeInfo[this.GLAccountCode.DisplayIndex].ToString()))
                            {
                                this.GLAccountCode.Items.Add(lCodeInfo[this.GLAccountCode.DisplayIndex].ToString());
                            }
                            if (!this.GLAccountDescription.Items.Contains(lCodeInfo[this.GLAccountDescription.DisplayIndex].ToString()))
                            {
                                this.GLAccountDescription.Items.Add(lCodeInfo[this.GLAccountDescription.DisplayIndex].ToString());
                            }
                            #endregion

                            // Rows are added in file order; the rebuild below sorts them into
                            // groups.
                            this.fillGrid(lCodeInfo);
                        }
                        catch (Exception pEx1)
                        {
                            // A row that throws is reported and logged straight away, and the loop
                            // goes on with the next row.
                            lWait.kill();
                            MessageBox.Show("There was a problem importing the GlCode", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            SdlDB.WriteLog(pEx1, SdlDB.LogType.Admin);
                        }
                    }
                    // errorExist covers only rows skipped for a missing name or no match; rows
                    // that threw were reported on their own.
                    if (errorExist)
                    {
                        MessageBox.Show("There was a problem importing some GlCodes", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        MessageBox.Show("GlCodes imported successfully", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                // The grid is rebuilt in group order, so imported rows go into their normal
                // places.
                List<DataGridViewRow> lRows = getRows();
                lRows = doSort(lRows);      //#1111
                // The rebuild only uses rows of ticked groups, so imported rows of unticked groups
                // are dropped from the grid.
                updateDataGridView(lRows);
            }
            catch (Exception pEx1)
            {
                lWait.kill();
                MessageBox.Show("There was a problem opening the document", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                SdlDB.WriteLog(pEx1, SdlDB.LogType.Admin);
            }
            lWait.kill();
        }
    }
}//eof namespace
