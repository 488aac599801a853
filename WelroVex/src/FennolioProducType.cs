/*
 * Edits one product-type record in a WinForms user control. An initialise overload chooses the
 * record (new, taken from the cache by ID, or passed in), then initProduct binds or copies its
 * fields into the controls, fills the grading list and sets which controls are enabled from the
 * record's kind and ID. Clicking a radio button changes the kind only after a supervisor password
 * and a confirmation, and mIgnoreEvents stops programmatic check changes from re-entering that
 * path. Save validates input and rejects a new name already in the cache. It then writes unbound
 * control values back into the record, persists the record and its taxes, and reloads the cached
 * lists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using SharedUtils;
using BelraBex;
using SdImages;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Summary description for FennolioProducType.
    /// </summary>
    public class FennolioProducType : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The record being edited. Most methods dereference it, so an initialise overload must run
        /// before the control is used.
        /// </summary>
        private BelraBex.SdhProductType mType;
        public String SelectedName
        {
            // Reads the name from the record; text typed into the name box reaches it through the
            // data binding set up in initProduct.
            get { return mType.Name; }
        }
        private System.Windows.Forms.TextBox PaxTextBox;
        private System.Windows.Forms.TextBox DescTextBox;
        private System.Windows.Forms.TextBox NameTextBox;
        private System.Windows.Forms.Label PaxLabel;
        private System.Windows.Forms.ComboBox ClassComboBox;
        private System.Windows.Forms.Label Prodlabel;
        private System.Windows.Forms.CheckBox BlockPosCheckBox;
        private System.Windows.Forms.RadioButton ConfRadioButton;
        private System.Windows.Forms.GroupBox TaxGroupBox;
        private System.Windows.Forms.RadioButton OtherRadioButton;
        private System.Windows.Forms.RadioButton AccomRadioButton;
        private System.Windows.Forms.Button Iconbutton;
        private System.Windows.Forms.CheckBox IsFullDayCheckBox;
        private System.Windows.Forms.CheckBox IsActiveCheckBox;
        private System.Windows.Forms.Label ClassLabel;
        private System.Windows.Forms.Label NameLabel;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.TextBox textBoxCustomReportPath;
        private System.Windows.Forms.CheckBox checkBoxUseCustomReport;
        private System.Windows.Forms.FolderBrowserDialog CustomReportPathBrowserDialog;
        private System.Windows.Forms.CheckBox checkBoxMiniBar;
        private System.Windows.Forms.CheckBox PlateControlCbx;
        private FennolioTaxes FennolioTaxes;

        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts true so the guarded handlers do nothing until initProduct finishes;
        /// productTypeTypeChecks and doPasswordCheck also raise it around programmatic radio
        /// changes so those are not treated as user choices.
        /// </summary>
        private bool mIgnoreEvents = true;

        /// <summary>
        /// Combo-box entry for a grading. ToString supplies the displayed text, and each entry's
        /// mClassID equals its position in the list, which is why Grading is used directly as
        /// SelectedIndex.
        /// </summary>
        struct TypeClassStruct
        { public int mClassID;
          public string mName;
          public override string ToString()
          {
              return mName;
          }
        }

        public FennolioProducType()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            bool dbinit = SdlDB.Active;
        }

        /// <summary>
        /// Starts a new record from the parameterless loader and leaves its kind as the loader set
        /// it.
        /// </summary>
        public void initialise()
        {
            mType = SdlDB.DBServer.LoadProductType();
            initProduct();
        }

        /// <summary>
        /// A pTypeID of zero or less starts a new record and applies prodType only for Accom or
        /// Conference; any other value keeps the kind the loader produced. A positive ID takes the
        /// record from the cache instead.
        /// </summary>
        public void initialise(int pID, int pTypeID, ProductTypeTypes prodType)
        {
            if (pTypeID <= 0)
            {
                mType = SdlDB.DBServer.LoadProductType();

                switch (prodType)
                {
                    case ProductTypeTypes.Accom: mType.ProductTypeType = ProductTypeTypes.Accom;
                        break;
                    case ProductTypeTypes.Conference: mType.ProductTypeType = ProductTypeTypes.Conference;
                        break;
                }
            }
            else
                mType = SdlCache.GetProductType(pTypeID);
            
            initProduct();
        }

        /// <summary>
        /// Edits the supplied record itself; a null record makes initProduct return false, leaving
        /// the controls unfilled.
        /// </summary>
        public void initialise(SdhProductType pType)
        {
            mType = pType;
            initProduct();
        }

        /// <summary>
        /// Returns false without touching the controls when the database is inactive or no record
        /// is set. Bindings are added rather than replaced, and WinForms rejects a second binding
        /// to the same property, so this should run once per control instance.
        /// </summary>
        public bool initProduct()
        {
            if (!SdlDB.Active)
                return false;
            if (mType == null)
                return false;

            // IDs 1 to 999 are system types; their activity, 24-hour, kind and custom-report
            // settings are locked.
            if (isSystemType())
            {
                IsActiveCheckBox.Enabled = false;
                IsFullDayCheckBox.Enabled = false;
                AccomRadioButton.Enabled = OtherRadioButton.Enabled = ConfRadioButton.Enabled = false;
                checkBoxUseCustomReport.Enabled = textBoxCustomReportPath.Enabled = buttonBrowse.Enabled = false;
            }            

            // Name, IsActive, BlockPOS and UseCustomReport are two-way bound; the other fields are
            // copied here and written back only by Save.
            NameTextBox.DataBindings.Add("Text", mType, "Name");
            DescTextBox.Text = mType.Description;
            IsFullDayCheckBox.Checked = mType.Is24Hours;
            checkBoxMiniBar.Checked = mType.IsMiniBar;
            PlateControlCbx.Checked = mType.PlateControl;
            IsActiveCheckBox.DataBindings.Add("Checked", mType, "IsActive");
            BlockPosCheckBox.DataBindings.Add("Checked", mType, "BlockPOS");
            checkBoxUseCustomReport.DataBindings.Add("Checked", mType, "UseCustomReport");
            textBoxCustomReportPath.Text = mType.CustomReportPath;

            ClassComboBox.BeginUpdate();
            ClassComboBox.Items.Clear();
            // TypeClassStruct is a value type, so each Add boxes a copy, and reusing Item does not
            // alter entries already added.
            TypeClassStruct Item = new TypeClassStruct();
            Item.mClassID = 0;
            Item.mName = "Doubles";
            ClassComboBox.Items.Add(Item);
            Item.mClassID = 1;
            Item.mName = "Twins";
            ClassComboBox.Items.Add(Item);
            Item.mClassID = 2;
            Item.mName = "Units";
            ClassComboBox.Items.Add(Item);
            Item.mClassID = 3;
            Item.mName = "Singles";
            ClassComboBox.Items.Add(Item);
            Item.mClassID = 4;
            Item.mName = "Suites";
            ClassComboBox.Items.Add(Item);
            Item.mClassID = 5;
            Item.mName = "SpecialSuites";
            ClassComboBox.Items.Add(Item);

            ClassComboBox.EndUpdate();
            
            if (SdlCache.ActiveVenueVenueType == "Activities")
                AccomRadioButton.Text = "Activity";

            PaxTextBox.Text = mType.MaxPax.ToString();
            // Grading must be 0 to 5 here: -1 clears the selection and any other value makes the
            // setter throw ArgumentOutOfRangeException.
            ClassComboBox.SelectedIndex = mType.Grading;
    
            FennolioValidateText.initialise(NameTextBox,
                SdlCache.UIColumnLength("SdlProductTypes","Name"),
                "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(DescTextBox,
                SdlCache.UIColumnLength("SdlProductTypes","Description"),
                "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(PaxTextBox, 
                SdlCache.UIColumnLength("SdlProductTypes","MaxPax"),
                "0-9", false);

            
            // Images
            Iconbutton.ImageList = SdlCache.ImageList;
            // The icon comes from the shared image list; Iconbutton_Click is the only place that
            // changes it afterwards.
            Iconbutton.ImageIndex = mType.ImageIndex;

            // Recomputed after the UseCustomReport binding has set the box, because that
            // checkbox's handler does not apply the system-type lock.
            buttonBrowse.Enabled = checkBoxUseCustomReport.Checked && !isSystemType();

            productTypeTypeChecks();
            // Tax loading runs with events ignored; a new record (ID zero or less) hides the
            // active box and calls checkAll, while an existing one loads the taxes for its ID.
            mIgnoreEvents = true;
            if (mType.ProductTypeID <= 0)
            {
                IsActiveCheckBox.Visible = false;
                FennolioTaxes.checkAll();
            }
            else
            {
                IsActiveCheckBox.Visible = true;
                FennolioTaxes.initialise(mType.ProductTypeID);
            }
            mIgnoreEvents = false;

            // Runs last so it overrides every enabling decision above, leaving only the active box
            // usable.
            if (!mType.IsActive)
                disableInactiveProperties();

            return true;
        }


        #region DISABLEINACTIVEPROPS

        /// <summary>
        /// Disables only direct children; controls inside TaxGroupBox are covered because a
        /// disabled container disables its contents. The active box is re-enabled so the record can
        /// be reactivated.
        /// </summary>
        private void disableInactiveProperties()
        {
            foreach (Control c in this.Controls)
                c.Enabled = false;

            IsActiveCheckBox.Enabled = true;
        }

        #endregion

        /// <summary>
        /// Accom and Conference records show their stored capacity and grading. Any other kind is
        /// forced to capacity 0 and grading index 2 with both controls disabled, and Save then
        /// writes those values back into the record.
        /// </summary>
        private void doPaxCheck()
        {
            //categories
            if (mType.ProductTypeType == ProductTypeTypes.Accom
                || mType.ProductTypeType == ProductTypeTypes.Conference)
            {
                PaxTextBox.Text = mType.MaxPax.ToString();
                ClassComboBox.SelectedIndex = mType.Grading;

                PaxTextBox.Enabled = true;
                ClassComboBox.Enabled = true;
            }
            //activities
            else
            {
                PaxTextBox.Text = "0";
                ClassComboBox.SelectedIndex = 2;

                PaxTextBox.Enabled = false;
                ClassComboBox.Enabled = false;
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioProducType));
            this.PaxTextBox = new System.Windows.Forms.TextBox();
            this.DescTextBox = new System.Windows.Forms.TextBox();
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.PaxLabel = new System.Windows.Forms.Label();
            this.ClassComboBox = new System.Windows.Forms.ComboBox();
            this.Prodlabel = new System.Windows.Forms.Label();
            this.BlockPosCheckBox = new System.Windows.Forms.CheckBox();
            this.ConfRadioButton = new System.Windows.Forms.RadioButton();
            this.TaxGroupBox = new System.Windows.Forms.GroupBox();
            this.FennolioTaxes = new WelroVex.FennolioTaxes();
            this.OtherRadioButton = new System.Windows.Forms.RadioButton();
            this.AccomRadioButton = new System.Windows.Forms.RadioButton();
            this.Iconbutton = new System.Windows.Forms.Button();
            this.IsFullDayCheckBox = new System.Windows.Forms.CheckBox();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.ClassLabel = new System.Windows.Forms.Label();
            this.NameLabel = new System.Windows.Forms.Label();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxCustomReportPath = new System.Windows.Forms.TextBox();
            this.checkBoxUseCustomReport = new System.Windows.Forms.CheckBox();
            this.CustomReportPathBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.checkBoxMiniBar = new System.Windows.Forms.CheckBox();
            this.PlateControlCbx = new System.Windows.Forms.CheckBox();
            this.TaxGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // PaxTextBox
            // 
            resources.ApplyResources(this.PaxTextBox, "PaxTextBox");
            this.PaxTextBox.Name = "PaxTextBox";
            // 
            // DescTextBox
            // 
            resources.ApplyResources(this.DescTextBox, "DescTextBox");
            this.DescTextBox.Name = "DescTextBox";
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // PaxLabel
            // 
            resources.ApplyResources(this.PaxLabel, "PaxLabel");
            this.PaxLabel.Name = "PaxLabel";
            // 
            // ClassComboBox
            // 
            this.ClassComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.ClassComboBox, "ClassComboBox");
            this.ClassComboBox.Name = "ClassComboBox";
            // 
            // Prodlabel
            // 
            resources.ApplyResources(this.Prodlabel, "Prodlabel");
            this.Prodlabel.Name = "Prodlabel";
            // 
            // BlockPosCheckBox
            // 
            resources.ApplyResources(this.BlockPosCheckBox, "BlockPosCheckBox");
            this.BlockPosCheckBox.Name = "BlockPosCheckBox";
            // 
            // ConfRadioButton
            // 
            resources.ApplyResources(this.ConfRadioButton, "ConfRadioButton");
            this.ConfRadioButton.Name = "ConfRadioButton";
            this.ConfRadioButton.Click += new System.EventHandler(this.ConfRadioButton_CheckedChanged);
            // 
            // TaxGroupBox
            // 
            this.TaxGroupBox.Controls.Add(this.FennolioTaxes);
            resources.ApplyResources(this.TaxGroupBox, "TaxGroupBox");
            this.TaxGroupBox.Name = "TaxGroupBox";
            this.TaxGroupBox.TabStop = false;
            // 
            // FennolioTaxes
            // 
            resources.ApplyResources(this.FennolioTaxes, "FennolioTaxes");
            this.FennolioTaxes.Name = "FennolioTaxes";
            // 
            // OtherRadioButton
            // 
            resources.ApplyResources(this.OtherRadioButton, "OtherRadioButton");
            this.OtherRadioButton.Name = "OtherRadioButton";
            this.OtherRadioButton.Click += new System.EventHandler(this.OtherRadioButton_CheckedChanged);
            // 
            // AccomRadioButton
            // 
            resources.ApplyResources(this.AccomRadioButton, "AccomRadioButton");
            this.AccomRadioButton.Name = "AccomRadioButton";
            this.AccomRadioButton.Click += new System.EventHandler(this.AccomRadioButton_CheckedChanged);
            // 
            // Iconbutton
            // 
            resources.ApplyResources(this.Iconbutton, "Iconbutton");
            this.Iconbutton.Name = "Iconbutton";
            this.Iconbutton.Click += new System.EventHandler(this.Iconbutton_Click);
            // 
            // IsFullDayCheckBox
            // 
            resources.ApplyResources(this.IsFullDayCheckBox, "IsFullDayCheckBox");
            this.IsFullDayCheckBox.ForeColor = System.Drawing.Color.Black;
            this.IsFullDayCheckBox.Name = "IsFullDayCheckBox";
            // 
            // IsActiveCheckBox
            // 
            resources.ApplyResources(this.IsActiveCheckBox, "IsActiveCheckBox");
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.Click += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // ClassLabel
            // 
            resources.ApplyResources(this.ClassLabel, "ClassLabel");
            this.ClassLabel.Name = "ClassLabel";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxCustomReportPath
            // 
            this.textBoxCustomReportPath.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.textBoxCustomReportPath, "textBoxCustomReportPath");
            this.textBoxCustomReportPath.Name = "textBoxCustomReportPath";
            this.textBoxCustomReportPath.ReadOnly = true;
            this.textBoxCustomReportPath.TabStop = false;
            // 
            // checkBoxUseCustomReport
            // 
            resources.ApplyResources(this.checkBoxUseCustomReport, "checkBoxUseCustomReport");
            this.checkBoxUseCustomReport.Name = "checkBoxUseCustomReport";
            this.checkBoxUseCustomReport.UseVisualStyleBackColor = true;
            this.checkBoxUseCustomReport.CheckedChanged += new System.EventHandler(this.checkBoxUseCustomReport_CheckedChanged);
            // 
            // checkBoxMiniBar
            // 
            resources.ApplyResources(this.checkBoxMiniBar, "checkBoxMiniBar");
            this.checkBoxMiniBar.ForeColor = System.Drawing.Color.Black;
            this.checkBoxMiniBar.Name = "checkBoxMiniBar";
            // 
            // PlateControlCbx
            // 
            resources.ApplyResources(this.PlateControlCbx, "PlateControlCbx");
            this.PlateControlCbx.ForeColor = System.Drawing.Color.Black;
            this.PlateControlCbx.Name = "PlateControlCbx";
            // 
            // FennolioProducType
            // 
            this.Controls.Add(this.PlateControlCbx);
            this.Controls.Add(this.checkBoxMiniBar);
            this.Controls.Add(this.checkBoxUseCustomReport);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.IsFullDayCheckBox);
            this.Controls.Add(this.textBoxCustomReportPath);
            this.Controls.Add(this.PaxTextBox);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.PaxLabel);
            this.Controls.Add(this.ClassComboBox);
            this.Controls.Add(this.Prodlabel);
            this.Controls.Add(this.BlockPosCheckBox);
            this.Controls.Add(this.ConfRadioButton);
            this.Controls.Add(this.TaxGroupBox);
            this.Controls.Add(this.OtherRadioButton);
            this.Controls.Add(this.AccomRadioButton);
            this.Controls.Add(this.Iconbutton);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.ClassLabel);
            this.Controls.Add(this.NameLabel);
            this.Name = "FennolioProducType";
            resources.ApplyResources(this, "$this");
            this.Load += new System.EventHandler(this.FennolioProducType_Load);
            this.TaxGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region PUBLIC METHODS

        // Save
        public bool Save()
        {
            // Validation runs first; it also blocks deactivating a record that is still in use.
            if (!inputOK())
                return false;

            // Duplicates are sought only for new records, by trimmed, case-insensitive name across
            // the cached types, so " Suite" matches "suite". A renamed existing record is not
            // checked.
            bool exists = false;
            //check to see if item has already been added
            if (mType.ProductTypeID <= 0 && SdlCache.ProductTypes != null)
            {
                foreach (SdhProductType mtmpProductType in SdlCache.ProductTypes)
                {
                    if (String.Compare(mtmpProductType.Name.Trim(), mType.Name.Trim(), true) == 0)
                    {
                        exists = true;
                        break;
                    }
                }
            }

            if (!exists)
            {
                // Fields not bound to controls are copied from them here; VenueID always takes the
                // active venue.
                mType.Description = DescTextBox.Text;
                mType.VenueID = SdlCache.ActiveVenueID;
                mType.Is24Hours = IsFullDayCheckBox.Checked;
                mType.IsMiniBar = checkBoxMiniBar.Checked;
                mType.PlateControl = PlateControlCbx.Checked;

                // inputOK has already checked that the pax box holds a valid Int32.
                mType.MaxPax = Convert.ToInt32(PaxTextBox.Text);
                mType.Grading = ClassComboBox.SelectedIndex;

                mType.CustomReportPath = textBoxCustomReportPath.Text;
                // Taxes are saved after the record so they use the ID that SaveProductType leaves
                // in mType, which a new record does not have beforehand.
                SdlDB.DBServer.SaveProductType(ref mType);
                FennolioTaxes.save(mType.ProductTypeID);
                // Both caches are reloaded so that later duplicate checks and lists see the saved
                // data.
                SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
                SdlCache.Taxes = SdlDB.DBServer.LoadAllTaxes();

                return true;
            }
            else
            {
                MessageBox.Show(this, SdlResources.getValue("strProdTypeExists"), "Semper");
                return false;
            }
        }


        // Main Close
        public void Close()
        {
            // Only asks the server to reload product types; it neither saves nor disposes this
            // control.
            SdlDB.DBServer.ReloadProductTypes();
        }

        #endregion

        #region EVENTS

        private void Iconbutton_Click(object sender, System.EventArgs e)
        {
            // The picker opens on the current icon. Whatever index it reports after closing goes
            // to both the button and the record, so Save persists it.
            SuhTreeViewIconsForm f = new SuhTreeViewIconsForm(Iconbutton.ImageIndex);
            f.ShowDialog();
            Iconbutton.ImageIndex = f.SelectedIconIndex;
            mType.ImageIndex = f.SelectedIconIndex;
        }

        #endregion

        #region INPUT OBJECT CHECKS

        // inputOK
        private bool inputOK()
        {
            // result starts false so the early returns report failure; IsEmpty and IsName then
            // overwrite it through ref.
            bool result = false;

            // Checks run in a fixed order and stop at the first failure, focusing and selecting
            // the offending box.
            if (NameTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrNameSpecify"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return result;
            }
            else if (DescTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrDescSpecify"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return result;
            }

            int pax;
            // TryParse also fails on overflow: ten nines exceed Int32.MaxValue (2147483647) and
            // are rejected here, which keeps Convert.ToInt32 in Save from throwing.
            if (!int.TryParse(PaxTextBox.Text, out pax))
            {
                MessageBox.Show(this, "Please enter a valid capacity.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                PaxTextBox.Focus();
                PaxTextBox.SelectAll();
                return false;
            }

            FennolioValidate.mFennolioValidate.IsEmpty(NameTextBox, ref result);
            if (!result)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrInvCharEmpty"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return result;
            }

            FennolioValidate.mFennolioValidate.IsName(DescTextBox, ref result);
            if (!result)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrInvCharDesc"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return result;
            }

            // Deactivation is refused while any active sub-category or product still refers to
            // this record's ID.
            if (!mType.IsActive)
            {
                foreach (SubCategory sub in SdlCache.SubCategories)
                    if (sub.IsActive && sub.ProductTypeID == mType.ProductTypeID)
                    {
                        MessageBox.Show("This Category has Sub Categories assigned to it !\nRemove these first before deleting this Category !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                foreach (SdhProduct prod in SdlCache.Products)
                    if (prod.IsActive && prod.ProductTypeID == mType.ProductTypeID)
                    {
                        MessageBox.Show("This Category has Products assigned to it !\nRemove these first before deleting this Category !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
            }


            return true;
        }

        #endregion


        #region PRODTYPETYPE CHECKS AND CHANGE


        private bool isSystemType()
        {
            // A new record (ID 0) and ID 1000 are not system types; ID 5 is.
            return mType.ProductTypeID > 0 && mType.ProductTypeID < 1000;
        }

        /// <summary>
        /// Resets all three radios, then checks the one for the current kind and sets kind-specific
        /// controls. Activity maps to OtherRadioButton, and a kind outside these three leaves no
        /// radio checked. The flag stays raised throughout, and doPaxCheck runs last so capacity
        /// and grading follow the kind.
        /// </summary>
        private void productTypeTypeChecks()
        {
            mIgnoreEvents = true;
            AccomRadioButton.Checked = OtherRadioButton.Checked = ConfRadioButton.Checked = false;

            switch (mType.ProductTypeType)
            {
                case ProductTypeTypes.Accom:
                    AccomRadioButton.Checked = true;

                    // System Accom records keep 24-hour locked, other Accom records may edit it;
                    // either way it is reloaded from the record.
                    IsFullDayCheckBox.Enabled = !isSystemType();
                    checkBoxMiniBar.Enabled = false;
                    checkBoxMiniBar.Checked = false;
                    PlateControlCbx.Enabled = false;
                    PlateControlCbx.Checked = false;

                    IsFullDayCheckBox.Checked = mType.Is24Hours;
                    checkBoxUseCustomReport.Enabled = !isSystemType();
                    break;
                case ProductTypeTypes.Activity:
                    checkBoxMiniBar.Enabled = true;
                    PlateControlCbx.Enabled = true;

                    OtherRadioButton.Checked = true;
                    // Chained assignment sets Enabled to false first, then Checked to that same
                    // value.
                    IsFullDayCheckBox.Checked = IsFullDayCheckBox.Enabled = false;
                    checkBoxUseCustomReport.Enabled = false;
                    checkBoxUseCustomReport.Checked = false;
                    break;
                case ProductTypeTypes.Conference:
                    checkBoxMiniBar.Enabled = false;
                    checkBoxMiniBar.Checked = false;
                    PlateControlCbx.Enabled = false;
                    PlateControlCbx.Checked = false;

                    ConfRadioButton.Checked = true;
                    IsFullDayCheckBox.Checked = IsFullDayCheckBox.Enabled = false;
                    checkBoxUseCustomReport.Enabled = !isSystemType();
                    break;
            }
            doPaxCheck();

            mIgnoreEvents = false;
        }

        /// <summary>
        /// Returns false while events are ignored. When a radio is checked the user must pass the
        /// supervisor password; on rejection the radios are reset to the record's current kind
        /// under the flag, and false is returned. With no radio checked it returns true without
        /// prompting.
        /// </summary>
        private bool doPasswordCheck()
        {
            if (mIgnoreEvents)
                return false;

            if (AccomRadioButton.Checked
                || ConfRadioButton.Checked
                || OtherRadioButton.Checked)
            {
                FennolioSuperPassword f = new FennolioSuperPassword();
                f.ShowDialog(this);
                if (!f.passwordAccepted)
                {
                    mIgnoreEvents = true;
                    AccomRadioButton.Checked = OtherRadioButton.Checked = ConfRadioButton.Checked = false;
                    switch (mType.ProductTypeType)
                    {
                        case ProductTypeTypes.Accom:
                            AccomRadioButton.Checked = true;
                            break;
                        case ProductTypeTypes.Activity:
                            OtherRadioButton.Checked = true;
                            break;
                        case ProductTypeTypes.Conference:
                            ConfRadioButton.Checked = true;
                            break;
                    }
                    mIgnoreEvents = false;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// After the password, an OK/Cancel prompt decides whether the checked radio becomes the
        /// new kind. productTypeTypeChecks runs either way, so Cancel restores the radio and
        /// controls for the unchanged kind.
        /// </summary>
        private void productTypeTypeChange()
        {
            if (!mIgnoreEvents)
            {
                if (doPasswordCheck())
                {
                    if (MessageBox.Show(this,
                        SdlResources.getValue("strSettSetup") + "\n"
                            + SdlResources.getValue("strOKContinue"),
                        mType.Name,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
                    {
                        if (OtherRadioButton.Checked)
                        {
                            mType.ProductTypeType = ProductTypeTypes.Activity;
                        }
                        else if (AccomRadioButton.Checked)
                        {
                            mType.ProductTypeType = ProductTypeTypes.Accom;
                        }
                        else if (ConfRadioButton.Checked)
                        {
                            mType.ProductTypeType = ProductTypeTypes.Conference;
                        }
                    }
                    productTypeTypeChecks();
                }
            }
        }

        /// <summary>
        /// Wired to Click, not CheckedChanged. A radio button checks itself before raising Click,
        /// so Checked is already true here, and programmatic Checked changes never reach this
        /// handler.
        /// </summary>
        private void AccomRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (AccomRadioButton.Checked)
                productTypeTypeChange();
        }

        private void OtherRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (OtherRadioButton.Checked)
                productTypeTypeChange();
        }

        private void ConfRadioButton_CheckedChanged(object sender, System.EventArgs e)
        {
            if (ConfRadioButton.Checked)
                productTypeTypeChange();
        }

        #endregion

        #region DEACTIVATE CHECK


        /// <summary>
        /// Wired to Click, after the box has toggled. Unchecking is undone while any active product
        /// uses this record: the box and IsActive are forced back to true, the reason is shown and
        /// the box is disabled. Sub-categories are checked only in inputOK.
        /// </summary>
        private void IsActiveCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!IsActiveCheckBox.Checked)
            {
                foreach (SdhProduct prod in SdlCache.Products)
                {
                    if (prod.ProductTypeID == mType.ProductTypeID && prod.IsActive)
                    {
                        mIgnoreEvents = true;
                        IsActiveCheckBox.Checked = mType.IsActive = true;
                        MessageBox.Show(this, SdlResources.getValue("strErrDeacProdType") + SdlResources.getValue("strDeacProd"),
                            mType.Name + " - " + mType.Description, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        IsActiveCheckBox.Enabled = false;
                        mIgnoreEvents = false;
                        break;
                    }
                }
            }
        }

        #endregion

        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            // A backslash is appended so the stored path always ends with a separator.
            if (CustomReportPathBrowserDialog.ShowDialog() == DialogResult.OK)
                textBoxCustomReportPath.Text = CustomReportPathBrowserDialog.SelectedPath + "\\";
        }

        private void checkBoxUseCustomReport_CheckedChanged(object sender, System.EventArgs e)
        {
            // Does not apply the system-type lock; initProduct recomputes the button state after
            // binding.
            buttonBrowse.Enabled = checkBoxUseCustomReport.Checked;
        }

        private void FennolioProducType_Load(object sender, System.EventArgs e)
        {

        }

        private void NameTextBox_TextChanged(object sender, System.EventArgs e)
        {
            // For a new record the description mirrors the name as it is typed; existing records
            // keep their own description.
            if (mType.ProductTypeID <= 0)
                DescTextBox.Text = NameTextBox.Text;
        }

    } // end of class
} // end of namespace
