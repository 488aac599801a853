/*
 * Shows a dialog for creating or editing a single expense type. The constructor loads the type,
 * locks controls according to its ID and name, binds the controls to that one object and hooks the
 * OK and Cancel delegates. OK runs doSave, which checks the fields, copies the unbound flags,
 * saves the type on the server, then reloads the shared SdlCache.ExpenseTypes and logs an
 * activity. The tax checkbox handler switches the tax combo box on and off and clears its
 * selection, which feeds the TaxID value that doSave stores.
 */
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;
namespace WelroVex
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    /// <summary>
    /// A fixed-size dialog whose work happens in initialise and in the doSave and doCancel
    /// delegates.
    /// </summary>
    public class SuhExpenseTypes : FormTemplate
    {

        #region Class Variables

        /// <summary>
        /// Every binding targets this object, and doSave passes it by ref. It is null when the
        /// database is inactive or the ID is not found.
        /// </summary>
        private SdlExpenseType mExpenseType;
        /// <summary>
        /// When true, unchecking the tax box leaves the combo box enabled and keeps its selection.
        /// </summary>
        private bool mIgnore;
        /// <summary>
        /// Its mOKFunc and mCancelFunc delegates are pointed at doSave and doCancel in initialise.
        /// </summary>
        private FennolioOkCancel FennolioOkCancel;
        private CheckBox IsActiveCheckBox;
        private TextBox DescTextBox;
        private TextBox NameTextBox;
        private Label DescLabel;
        private Label NameLabel;
        private CheckBox CreditCheckBox;
        private GroupBox grbReportBy;
        private RadioButton rdoEffective;
        private RadioButton rdoCapture;
        private CheckBox RefundCheckBox;
        private ComboBox TaxComboBox;
        private Label label1;
        private CheckBox TaxCheckBox;
        private GroupBox groupBoxCheckBoxes;
        private Container components;

        #endregion


        #region Constructors & Dispose

        /// <summary>
        /// Only expenseID reaches initialise.
        /// </summary>
        public SuhExpenseTypes(int typeID, int expenseID)
        {
            this.initialise(expenseID);
        }

        private void initialise(int expenseID)
        {
            this.mExpenseType = null;
            // Must run first because it creates every control used below. An early return after it
            // leaves the controls empty and the OK and Cancel delegates unset.
            this.InitializeComponent();
            if (!SdlDB.Active)
            {
                return;
            }
            // Zero or a negative ID loads a new type. Any other ID looks it up in a freshly
            // reloaded cache, and mExpenseType stays null when no type matches.
            if (expenseID <= 0)
            {
                this.mExpenseType = SdlDB.DBServer.LoadExpenseType();
            }
            else
            {
                SdlCache.ExpenseTypes = SdlDB.DBServer.LoadAllExpenseTypes();
                foreach (SdlExpenseType type in SdlCache.ExpenseTypes)
                {
                    if (type.ExpenseTypeID == expenseID)
                    {
                        this.mExpenseType = type;
                        break;
                    }
                }
            }
            this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.doSave);
            this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.doCancel);
            // Lets Enter and Esc press the same buttons whose delegates were just wired.
            base.AcceptButton = this.FennolioOkCancel.OKButton;
            base.CancelButton = this.FennolioOkCancel.CancelButton;
            // With no type loaded, the OK and Cancel handlers are still wired, but nothing is
            // bound and doSave only closes the dialog.
            if (this.mExpenseType == null)
            {
                return;
            }

            // These locks match the exact, case-sensitive stored name, so a type with a different
            // name keeps both controls enabled.
            if (this.mExpenseType.Name == "Credit Note Sales")
            {
                this.CreditCheckBox.Enabled = false;
            }

            if (this.mExpenseType.Name == "Bad Debt")
            { 
                this.IsActiveCheckBox.Enabled = false; 
            }
            // IDs 1 to 999 are built-in types, so their name, description, active, credit and
            // refund settings are locked. IDs of zero or less and IDs of 1000 and up stay
            // editable.
            if ((this.mExpenseType.ExpenseTypeID > 0) && (this.mExpenseType.ExpenseTypeID < 1000))
            {
                // A chained assignment, so all five controls receive false.
                this.NameTextBox.Enabled = this.DescTextBox.Enabled =  this.IsActiveCheckBox.Enabled =  this.CreditCheckBox.Enabled = this.RefundCheckBox.Enabled = false;
                // A built-in refund type also loses the choice of being taxed.
                if (this.mExpenseType.ShowAsRefund)
                {
                    this.TaxCheckBox.Enabled = false;
                }
            }
            // Type 6 is never taxable. The flag is cleared on the object before TaxCheckBox is set
            // from IsTaxable below, so the checkbox starts unchecked and locked.
            if (this.mExpenseType.ExpenseTypeID == (int)ExpenseTypeConsts.CommissionsPaid)
            {
                this.mExpenseType.IsTaxable = false;
               this.TaxCheckBox.Enabled = false;
            }

            // Must run before the Name, Description and flag bindings below are added, so TaxID is
            // already bound to the combo box before those controls bind to the same object.
            // Changing the order changes which binding pushes values first.
            this.loadTaxes();
            // These bindings fill the controls from the object now and, by default, write back
            // when each control validates.
            this.NameTextBox.DataBindings.Add("Text", this.mExpenseType, "Name");
            this.DescTextBox.DataBindings.Add("Text", this.mExpenseType, "Description");
            this.CreditCheckBox.DataBindings.Add("Checked", this.mExpenseType, "IsCredit");
            this.IsActiveCheckBox.DataBindings.Add("Checked", this.mExpenseType, "IsActive");
            // Only rdoEffective is bound. rdoCapture and its group box are hidden by the designer
            // code.
            this.rdoEffective.DataBindings.Add("Checked", this.mExpenseType, "RepByEffDate");
            this.RefundCheckBox.DataBindings.Add("Checked", this.mExpenseType, "ShowAsRefund");

            if (this.mExpenseType.ExpenseTypeID == (int)ExpenseTypeConsts.WriteOff)
            {
                // Type 14 is always taxed. The checkbox is set in code here, so its CheckedChanged
                // handler runs and enables the combo box; the next line then disables both
                // controls again.
                this.mExpenseType.IsTaxable = this.TaxCheckBox.Checked = true;
                this.TaxComboBox.Enabled = this.TaxCheckBox.Enabled = false;
                // Keeps an existing tax type and only falls back to the default tax when TaxID is
                // zero or negative, for example -1 after a save with no tax selected.
                this.mExpenseType.TaxID = this.mExpenseType.TaxID > 0 ? this.mExpenseType.TaxID : SdlCache.GetDefaultTaxID();
            }
            else
            {
                // Setting Checked raises CheckedChanged. For an untaxed type with mIgnore false,
                // the handler disables the combo box and sets SelectedIndex to -1, so the bound
                // TaxID is cleared as soon as the dialog opens.
                this.TaxCheckBox.Checked = this.mExpenseType.IsTaxable; 
            }

            this.NameTextBox.Focus();
            FennolioValidateText.initialise(this.NameTextBox, SdlCache.UIColumnLength("SdlExpenseTypes", "Name"), @"a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(this.DescTextBox, SdlCache.UIColumnLength("SdlExpenseTypes", "Description"), @"a-z,A-Z,0-9,"",/,\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
        }

        private void loadTaxes()
        {
            // Only active taxes are listed, so a type whose saved TaxID is inactive shows no
            // selection.
            this.TaxComboBox.DataSource = SdlCache.Taxes.Where(T => T.mIsActive).ToList();
            // SelectedValue reads and writes the item's mTaxID, which becomes the bound TaxID,
            // while mName is the text shown in the list.
            this.TaxComboBox.ValueMember = "mTaxID";
            this.TaxComboBox.DisplayMember = "mName";
            // Pushed as the choice changes, not on validation: with no tax chosen (an untaxed type, TaxID -1) Mono's
            // validation on close cannot push the empty choice and kept the dialog open.
            this.TaxComboBox.DataBindings.Add("SelectedValue", this.mExpenseType, "TaxID", true, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Nothing here assigns components, so the null check skips it and only the base dispose
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if( disposing && (this.components != null) )
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. TaxComboBox starts disabled, the report-by group is hidden, and equal
        /// minimum and maximum sizes keep the form fixed.
        /// </summary>
        private void InitializeComponent()
        {
            this.IsActiveCheckBox = new CheckBox();
            this.DescTextBox = new TextBox();
            this.NameTextBox = new TextBox();
            this.DescLabel = new Label();
            this.NameLabel = new Label();
            this.CreditCheckBox = new CheckBox();
            this.grbReportBy = new GroupBox();
            this.rdoEffective = new RadioButton();
            this.rdoCapture = new RadioButton();
            this.RefundCheckBox = new CheckBox();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.TaxComboBox = new ComboBox();
            this.label1 = new Label();
            this.TaxCheckBox = new CheckBox();
            this.groupBoxCheckBoxes = new GroupBox();
            this.grbReportBy.SuspendLayout();
            this.groupBoxCheckBoxes.SuspendLayout();
            this.SuspendLayout();
            // 
            // IsActiveCheckBox
            // 
            this.IsActiveCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.IsActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.ImeMode = ImeMode.NoControl;
            this.IsActiveCheckBox.Location = new System.Drawing.Point(278, 12);
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.Size = new System.Drawing.Size(78, 20);
            this.IsActiveCheckBox.TabIndex = 1;
            this.IsActiveCheckBox.Text = "Is Active";
            // 
            // DescTextBox
            // 
            this.DescTextBox.Location = new System.Drawing.Point(91, 41);
            this.DescTextBox.Name = "DescTextBox";
            this.DescTextBox.Size = new System.Drawing.Size(250, 20);
            this.DescTextBox.TabIndex = 2;
            // 
            // NameTextBox
            // 
            this.NameTextBox.Location = new System.Drawing.Point(91, 12);
            this.NameTextBox.MaxLength = 15;
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.Size = new System.Drawing.Size(165, 20);
            this.NameTextBox.TabIndex = 0;
            // 
            // DescLabel
            // 
            this.DescLabel.AutoSize = true;
            this.DescLabel.ImeMode = ImeMode.NoControl;
            this.DescLabel.Location = new System.Drawing.Point(19, 41);
            this.DescLabel.Name = "DescLabel";
            this.DescLabel.Size = new System.Drawing.Size(66, 13);
            this.DescLabel.TabIndex = 59;
            this.DescLabel.Text = "Description :";
            this.DescLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NameLabel
            // 
            this.NameLabel.AutoSize = true;
            this.NameLabel.ImeMode = ImeMode.NoControl;
            this.NameLabel.Location = new System.Drawing.Point(44, 15);
            this.NameLabel.Name = "NameLabel";
            this.NameLabel.Size = new System.Drawing.Size(41, 13);
            this.NameLabel.TabIndex = 58;
            this.NameLabel.Text = "Name :";
            this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CreditCheckBox
            // 
            this.CreditCheckBox.Location = new System.Drawing.Point(6, 10);
            this.CreditCheckBox.Name = "CreditCheckBox";
            this.CreditCheckBox.Size = new System.Drawing.Size(244, 18);
            this.CreditCheckBox.TabIndex = 3;
            this.CreditCheckBox.Text = "Credit (Amounts are by default negative)";
            // 
            // grbReportBy
            // 
            this.grbReportBy.Controls.Add(this.rdoEffective);
            this.grbReportBy.Controls.Add(this.rdoCapture);
            this.grbReportBy.Location = new System.Drawing.Point(92, 193);
            this.grbReportBy.Name = "grbReportBy";
            this.grbReportBy.Size = new System.Drawing.Size(260, 73);
            this.grbReportBy.TabIndex = 6;
            this.grbReportBy.TabStop = false;
            this.grbReportBy.Text = "Allocate to Dayend / Monthend using :";
            this.grbReportBy.Visible = false;
            // 
            // rdoEffective
            // 
            this.rdoEffective.AutoSize = true;
            this.rdoEffective.Location = new System.Drawing.Point(6, 19);
            this.rdoEffective.Name = "rdoEffective";
            this.rdoEffective.Size = new System.Drawing.Size(158, 17);
            this.rdoEffective.TabIndex = 7;
            this.rdoEffective.Text = "Effective date of transaction";
            // 
            // rdoCapture
            // 
            this.rdoCapture.AutoSize = true;
            this.rdoCapture.Location = new System.Drawing.Point(6, 42);
            this.rdoCapture.Name = "rdoCapture";
            this.rdoCapture.Size = new System.Drawing.Size(153, 17);
            this.rdoCapture.TabIndex = 8;
            this.rdoCapture.Text = "Capture date of transaction";
            this.rdoCapture.Visible = false;
            // 
            // RefundCheckBox
            // 
            this.RefundCheckBox.Location = new System.Drawing.Point(6, 34);
            this.RefundCheckBox.Name = "RefundCheckBox";
            this.RefundCheckBox.Size = new System.Drawing.Size(244, 18);
            this.RefundCheckBox.TabIndex = 5;
            this.RefundCheckBox.Text = "Refund (Will appear in the refund list)";
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(183, 231);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 9;
            // 
            // TaxComboBox
            // 
            this.TaxComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.TaxComboBox.Enabled = false;
            this.TaxComboBox.FormattingEnabled = true;
            this.TaxComboBox.Location = new System.Drawing.Point(91, 67);
            this.TaxComboBox.Name = "TaxComboBox";
            this.TaxComboBox.Size = new System.Drawing.Size(121, 21);
            this.TaxComboBox.TabIndex = 61;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 62;
            this.label1.Text = "Tax Type :";
            // 
            // TaxCheckBox
            // 
            this.TaxCheckBox.Location = new System.Drawing.Point(6, 55);
            this.TaxCheckBox.Name = "TaxCheckBox";
            this.TaxCheckBox.Size = new System.Drawing.Size(211, 34);
            this.TaxCheckBox.TabIndex = 4;
            this.TaxCheckBox.Text = "Taxed (Tax must be raised on amounts)";
            this.TaxCheckBox.CheckedChanged += TaxCheckBox_CheckedChanged;
            // 
            // groupBoxCheckBoxes
            // 
            this.groupBoxCheckBoxes.Controls.Add(this.CreditCheckBox);
            this.groupBoxCheckBoxes.Controls.Add(this.TaxCheckBox);
            this.groupBoxCheckBoxes.Controls.Add(this.RefundCheckBox);
            this.groupBoxCheckBoxes.Location = new System.Drawing.Point(91, 94);
            this.groupBoxCheckBoxes.Name = "groupBoxCheckBoxes";
            this.groupBoxCheckBoxes.Size = new System.Drawing.Size(260, 99);
            this.groupBoxCheckBoxes.TabIndex = 63;
            this.groupBoxCheckBoxes.TabStop = false;
            // 
            // SuhExpenseTypes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(370, 278);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.groupBoxCheckBoxes);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TaxComboBox);
            this.Controls.Add(this.grbReportBy);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.DescLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.IsActiveCheckBox);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(376, 306);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(376, 306);
            this.Name = "SuhExpenseTypes";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Expense Type";
            this.grbReportBy.ResumeLayout(false);
            this.grbReportBy.PerformLayout();
            this.groupBoxCheckBoxes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The checks run in order: name, then description, then tax type. The first failure shows
        /// a message, moves focus and returns, so the dialog stays open with the edits in place.
        /// </summary>
        private void doSave()
        {
            if (this.mExpenseType != null)
            {
                // Name and Description come through the bindings and are checked here before
                // anything is sent to the server.
                if (this.mExpenseType.Name.Length <= 0)
                {
                    MessageBox.Show(this, SdlResources.getValue("strMayNotEmpty"), SdlResources.getValue("strHExpType"));
                    this.NameTextBox.Focus();
                    return;
                }

                if (this.mExpenseType.Description.Length <= 0)
                {
                    MessageBox.Show(this, SdlResources.getValue("strDescNotEmpty"), SdlResources.getValue("strHExpType"));
                    this.DescTextBox.Focus();
                    return;
                }

                // A taxed type needs a tax type. The list is dropped down so one can be picked
                // straight away.
                if (this.TaxComboBox.SelectedIndex == -1 && this.TaxCheckBox.Checked)
                {
                    MessageBox.Show(this, "Please select a Tax Type.", SdlResources.getValue("strHExpType"));
                    this.TaxComboBox.DroppedDown = true;
                    return;
                }

                // TaxCheckBox is not bound, so its state is copied here. The radio value is copied
                // again even though it is also bound.
                this.mExpenseType.RepByEffDate = this.rdoEffective.Checked;
                this.mExpenseType.IsTaxable = this.TaxCheckBox.Checked;
                // No selected tax is stored as -1, even when the type is not taxed.
                if (this.TaxComboBox.SelectedIndex == -1)
                {
                    this.mExpenseType.TaxID = -1;
                }

                // SaveExpenseType may replace mExpenseType through ref, so the logged name is the
                // one that was saved. The cache is reloaded only when the save succeeds.
                if (SdlDB.DBServer.SaveExpenseType(ref this.mExpenseType))
                {
                    // The reload keeps the shared cache in step with what the server now holds.
                    SdlCache.ExpenseTypes = SdlDB.DBServer.LoadAllExpenseTypes();
                    SdlDB.DBServer.AddActivity("User added new expense type named " + this.mExpenseType.Name, ActivityCategory.PayIn, -1, SdlCache.ActiveUserID);
                }
                else
                {
                    MessageBox.Show(this, "The expense type could not be saved.", SdlResources.getValue("strHExpType"));
                    return;
                }
            }
            // The dialog stays open when the save fails.
            base.Close();
        }

        /// <summary>
        /// Closes without contacting the server. Values the bindings have already written into
        /// mExpenseType are not reset here.
        /// </summary>
        private void doCancel()
        {
            base.Close();
        }

        /// <summary>
        /// Runs both when the user clicks the box and when initialise sets Checked in code.
        /// </summary>
        private void TaxCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Checking only enables the list and keeps any earlier selection. For example, a TaxID
            // that is still bound becomes visible again.
            if (this.TaxCheckBox.Checked)
            {
                this.TaxComboBox.Enabled = true;
            }
            else if (!this.mIgnore)
            {
                this.TaxComboBox.Enabled = false;
                // Clearing the selection also clears the bound TaxID. In that case doSave stores
                // -1.
                this.TaxComboBox.SelectedIndex = -1;
            }
        }
    }
}
