/*
 * Provides a Windows Forms user control for editing one product's general details: name,
 * description, category, icon, colour preview, hidden and survey flags, active state, mini bar
 * category and storage area, and, for conference types, a time slot and booking interval. A caller
 * first picks an initialise overload, which sets mProduct and then runs initProduct to fill and
 * enable the controls from that product and the cached product types. The event handlers then read
 * and write the same mProduct, opening picker dialogs and querying the database server as needed.
 * Close passes the clone taken when an existing product was loaded to ResetProduct.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SdImages;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using SharedUtils;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class FennolioAccomProduct : UserControl 
    {
        /// <summary>
        /// Product being edited. Every handler dereferences it, so an initialise overload must set
        /// it before the control is shown.
        /// </summary>
        public SdhProduct mProduct;
        /// <summary>
        /// Set only when an existing product is loaded through the overload with pCanBePurchased;
        /// Close relies on it being null otherwise.
        /// </summary>
        private SdhProduct mClonedProduct;
        /// <summary>
        /// Re-entry guard for IsActiveCheckBox_CheckedChanged. It is raised while the handler sets
        /// Checked itself, so the reverting assignment does not run the deactivation checks again.
        /// </summary>
        private bool mIgnoreDeleteCheckChanged;

        public bool ProductTypeIDChanged
        {
            get { return mProductTypeIDChanged; }
            set { mProductTypeIDChanged = value; }
        }
        private bool mProductTypeIDChanged;
        public bool mUpdatePriceButtonClicked = false;

        public int OldProductID
        {
            get { return mOldProductID; }
            set { mOldProductID = value; }
        }
        /// <summary>
        /// Starts at -1; ChangeButton_Click stores the current ProductTypeID here for accommodation
        /// products before the category is changed.
        /// </summary>
        private int mOldProductID = -1;

        private TextBox NameTextBox;
        private Button Iconbutton;
        private CheckBox HideCheckBox;
        private Label NameLabel;
        private Label DescLabel;
        private Button FGColorButton;
        private Button BGColorButton;
        private Label ColorLabel;
        private TextBox DescTextBox;
        private CheckBox ExcludeSurveysCheckBox;
        private CheckBox IsActiveCheckBox;
        private Button ChangeButton;
        private TextBox TypeTextBox;
        private Label MainTypeLabel;
        private TextBox TextBoxMiniBarCategory;
        private Label MiniBarCategoryLabel;
        private Label MiniBarStorageAreaLabel;
        private TextBox TextBoxMiniBarStorageArea;
        private Button buttonChangeMiniBarStorageArea;
        private Button buttonChangeMiniBarCategory;
        private Panel MiniBarPanel;
        private Button ButtonRemoveMiniBarSA;
        private Button RemoveMiniBarCategoryButton;
        private GroupBox groupBoxTimeSlot;
        private Label labelEndTime;
        private Label labelStartTime;
        private ComboBox comboBoxIntervals;
        private Label labelIntervals;
        private DateTimePicker EndTimePicker;
        private DateTimePicker StartTimePicker;
        private System.ComponentModel.IContainer components;

        public FennolioAccomProduct()
        {
            InitializeComponent();
            if (!SdlDB.Active)
            {
                return;
            }
        }

        /// <summary>
        /// Edits a new blank product loaded with ID -1.
        /// </summary>
        public void initialise()
        {
            mProduct = SdlDB.DBServer.LoadProduct(-1);
            initProduct();
        }

        /// <summary>
        /// Sets up a blank product as a recipe that is not a stock item before the controls are
        /// filled.
        /// </summary>
        public void initialise(bool pIsRecipe)
        {
            mProduct = SdlDB.DBServer.LoadProduct(-1);
            mProduct.IsRecipe = true;
            mProduct.IsStockItem = false;
            initProduct();
        }

        /// <summary>
        /// An ID of zero or less loads a blank product of the given type; a positive ID takes the
        /// cached product.
        /// </summary>
        public void initialise(int prodTypeID, int prodID, bool pCanBePurchased)
        {
            if (prodID <= 0)
            {
                mProduct = SdlDB.DBServer.LoadProduct1(prodTypeID, -1);
            }
            else
            {
                mProduct = SdlCache.GetProduct(prodID);
                // Passes mProduct by ref, so this call may replace the reference as well as
                // returning the clone that Close later resets.
                mClonedProduct = SdlDB.DBServer.ShallowCloseProduct(ref mProduct);
            }
            // Applied before initProduct, which forces this back to false for product IDs 1 to
            // 999.
            mProduct.CanBePurchased = pCanBePurchased;
            initProduct();
        }

        /// <summary>
        /// Only a negative prodID loads a blank product; for 0 or above the product already held in
        /// mProduct is kept, so one must have been set first, and its type and sub category are
        /// overwritten.
        /// </summary>
        public void initialise(int prodTypeID, int prodID, int pSubCategoryID)
        {
            if (prodID < 0)
            {
                mProduct = SdlDB.DBServer.LoadProduct(-1);
            }

            mProduct.ProductTypeID = prodTypeID;
            mProduct.SubCategoryID = pSubCategoryID;
            initProduct();
        }

        public void initialise(SdhProduct product)
        {
            mProduct = product;
            initProduct();
        }

        /// <summary>
        /// Copies mProduct into the controls and sets which of them are enabled. It adds data
        /// bindings, so it should run once per control instance: Windows Forms rejects a second
        /// binding to the same Checked property.
        /// </summary>
        private void initProduct()
        {
            if (mProduct == null)
            {
                return;
            }
            // Without a database connection the controls stay as the designer left them.
            if (!SdlDB.Active)
            {
                return;
            }

            Color c;

            // Finds the cached product type to show its name and to decide which flags and name
            // length apply.
            if (mProduct.ProductTypeID > 0)
            {
                foreach (SdhProductType pt in SdlCache.ProductTypes)
                {
                    if (pt.ProductTypeID == mProduct.ProductTypeID)
                    {
                        TypeTextBox.Text = pt.Name;
                        // Only accommodation products may be hidden; products of type Other may
                        // not be excluded from surveys.
                        HideCheckBox.Enabled = pt.ProductTypeType == ProductTypeTypes.Accommodation;
                        ExcludeSurveysCheckBox.Enabled = !(pt.ProductTypeType == ProductTypeTypes.Other);

                        if (pt.ProductTypeType == ProductTypeTypes.Accommodation)
                        {
                            // Accommodation names are capped at 15 characters; other types use the
                            // column length reported for SdlProducts.Name.
                            FennolioValidateText.initialise(NameTextBox, 15,
                                                       "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                                       false);
                        }
                        else
                        {
                            FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlProducts", "Name"),
                                                       "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                                       false);
                        }

                        break;
                    }
                }
            }
            else if (mProduct.IsRecipe || mProduct.ProductID <= 0)
            {
                // Reached only when ProductTypeID is not positive, so this check always passes
                // here; an existing non-recipe product without a type gets no name validator.
                if (mProduct.ProductTypeID <= 0)
                {
                    FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlProducts", "Name"),
                                               "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                               false);
                }
            }

            // Product IDs from 1 to 999 get the category button, hide, survey and active boxes
            // disabled and are marked not purchasable.
            if (mProduct.ProductID > 0 && mProduct.ProductID < 1000)
            {
                ChangeButton.Enabled = HideCheckBox.Enabled = ExcludeSurveysCheckBox.Enabled = IsActiveCheckBox.Enabled = false;
                mProduct.CanBePurchased = false;
            }

            if (mProduct.MiniBarCategoryID > 0)
            {
                TextBoxMiniBarCategory.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.MiniBarCategoryID);
            }
            if (mProduct.MiniBarStorageAreaID > 0)
            {
                TextBoxMiniBarStorageArea.Text = SdlCache.GetStorageAreaName(mProduct.MiniBarStorageAreaID);
            }

            // Description is set before the name on purpose: for an unsaved product, setting
            // NameTextBox fires NameTextBox_TextChanged, which replaces the description with the
            // name.
            DescTextBox.Text = mProduct.Description;
            NameTextBox.Text = mProduct.Name;
            IsActiveCheckBox.Checked = mProduct.IsActive;
            // These two boxes are bound, so ticking them writes straight into mProduct.IsHidden
            // and ExcludeFromSurveys; name, description and active state are copied as plain
            // values.
            HideCheckBox.DataBindings.Add("Checked", mProduct, "IsHidden");
            ExcludeSurveysCheckBox.DataBindings.Add("Checked", mProduct, "ExcludeFromSurveys");
            FennolioValidateText.initialise(DescTextBox, SdlCache.UIColumnLength("SdlProducts", "Description"),
                                       "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                       false);

            Iconbutton.ImageList = SdlCache.ImageList;
            Iconbutton.ImageIndex = mProduct.ImageIndex;

            // Colours are stored as separate RGB components and shown on ColorLabel as the
            // preview; FromArgb throws if any component lies outside 0 to 255.
            c = Color.FromArgb(mProduct.ForeColorR, mProduct.ForeColorG, mProduct.ForeColorB);
            ColorLabel.ForeColor = c;

            c = Color.FromArgb(mProduct.BackColorR, mProduct.BackColorG, mProduct.BackColorB);
            ColorLabel.BackColor = c;

            // An unsaved product has nothing to deactivate, so the active box is shown only for
            // IDs above zero.
            IsActiveCheckBox.Visible = (mProduct.ProductID > 0);

            if (mProduct.IsRecipe)
            {
                // A recipe's active box is enabled only when GetRecipeProducts returns no rows for
                // now. This runs after the 1 to 999 lock, so for a recipe it decides the box's
                // state.
                IsActiveCheckBox.Enabled = SdlDB.DBServer.GetRecipeProducts(mProduct.ProductID, DateTime.Now).Count <= 0;
            }
            MiniBarPanel.Enabled = true;

            bool isConferenceRoom = false;
            if (mProduct.ProductTypeID > 0)
            {
                // The time slot controls depend on the type's IsConference flag, not on the
                // product's own fields.
                isConferenceRoom = SdlCache.GetProductType(mProduct.ProductTypeID).IsConference;
            }

            groupBoxTimeSlot.Visible = labelStartTime.Visible = StartTimePicker.Visible = labelEndTime.Visible = EndTimePicker.Visible = labelIntervals.Visible = comboBoxIntervals.Visible = isConferenceRoom;

            if (isConferenceRoom)
            {
                loadAllBookingIntervals();


                // Stored times are strings parsed by Convert.ToDateTime; when empty, the venue's
                // arrival and departure times are used as defaults.
                StartTimePicker.Value = (String.IsNullOrEmpty(mProduct.StartTime) ? Convert.ToDateTime(SdlCache.ActiveVenueCMSTimeArrive) : Convert.ToDateTime(mProduct.StartTime));
                EndTimePicker.Value =  (String.IsNullOrEmpty(mProduct.EndTime) ? Convert.ToDateTime(SdlCache.ActiveVenueCMSTimeDepart) : Convert.ToDateTime(mProduct.EndTime));
            }

            // Runs last so it overrides every Enabled state set above.
            if (!mProduct.IsActive)
            {
                disableInactiveProperties();
            }
        }

        /// <summary>
        /// Disables each top-level control, which also disables the children of MiniBarPanel and
        /// groupBoxTimeSlot, and then re-enables the active box as the only way to reactivate the
        /// product.
        /// </summary>
        private void disableInactiveProperties()
        {
            foreach (Control ctrl in Controls)
            {
                ctrl.Enabled = false;
            }

            IsActiveCheckBox.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the interval list with 15, 30, 45, 60 and 120 minutes and selects the one matching
        /// mProduct.BookingIntervalID. The 30 minute entry is the fallback: it is selected whenever
        /// 15 did not match, and later matches replace it. With an ID of 0 the selection stays at
        /// 30; with 60 it is 30 first and then 60.
        /// </summary>
        private void loadAllBookingIntervals()
        {
            comboBoxIntervals.Items.Clear();

            SdlCache.ComboStruct item = new SdlCache.ComboStruct();

            item.mDesc = "15 min";
            item.mID = 15;
            comboBoxIntervals.Items.Add(item);
            if (mProduct.BookingIntervalID == 15)
                comboBoxIntervals.SelectedItem = item;

            item = new SdlCache.ComboStruct();
            item.mDesc = "30 min";
            item.mID = 30;
            comboBoxIntervals.Items.Add(item);
            if (comboBoxIntervals.SelectedItem == null)
                comboBoxIntervals.SelectedItem = item;

            item = new SdlCache.ComboStruct();
            item.mDesc = "45 min";
            item.mID = 45;
            comboBoxIntervals.Items.Add(item);
            if (mProduct.BookingIntervalID == 45)
                comboBoxIntervals.SelectedItem = item;

            item = new SdlCache.ComboStruct();
            item.mDesc = "1 Hour";
            item.mID = 60;
            comboBoxIntervals.Items.Add(item);
            if (mProduct.BookingIntervalID == 60)
                comboBoxIntervals.SelectedItem = item;

            item = new SdlCache.ComboStruct();
            item.mDesc = "2 Hours";
            item.mID = 120;
            comboBoxIntervals.Items.Add(item);
            if (mProduct.BookingIntervalID == 120)
                comboBoxIntervals.SelectedItem = item;
        }


        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioAccomProduct));
            this.NameTextBox = new System.Windows.Forms.TextBox();
            this.Iconbutton = new System.Windows.Forms.Button();
            this.HideCheckBox = new System.Windows.Forms.CheckBox();
            this.NameLabel = new System.Windows.Forms.Label();
            this.DescLabel = new System.Windows.Forms.Label();
            this.FGColorButton = new System.Windows.Forms.Button();
            this.BGColorButton = new System.Windows.Forms.Button();
            this.ColorLabel = new System.Windows.Forms.Label();
            this.DescTextBox = new System.Windows.Forms.TextBox();
            this.ExcludeSurveysCheckBox = new System.Windows.Forms.CheckBox();
            this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
            this.ChangeButton = new System.Windows.Forms.Button();
            this.TypeTextBox = new System.Windows.Forms.TextBox();
            this.MainTypeLabel = new System.Windows.Forms.Label();
            this.TextBoxMiniBarCategory = new System.Windows.Forms.TextBox();
            this.MiniBarCategoryLabel = new System.Windows.Forms.Label();
            this.MiniBarStorageAreaLabel = new System.Windows.Forms.Label();
            this.TextBoxMiniBarStorageArea = new System.Windows.Forms.TextBox();
            this.buttonChangeMiniBarCategory = new System.Windows.Forms.Button();
            this.buttonChangeMiniBarStorageArea = new System.Windows.Forms.Button();
            this.MiniBarPanel = new System.Windows.Forms.Panel();
            this.RemoveMiniBarCategoryButton = new System.Windows.Forms.Button();
            this.ButtonRemoveMiniBarSA = new System.Windows.Forms.Button();
            this.groupBoxTimeSlot = new System.Windows.Forms.GroupBox();
            this.comboBoxIntervals = new System.Windows.Forms.ComboBox();
            this.labelIntervals = new System.Windows.Forms.Label();
            this.EndTimePicker = new System.Windows.Forms.DateTimePicker();
            this.StartTimePicker = new System.Windows.Forms.DateTimePicker();
            this.labelEndTime = new System.Windows.Forms.Label();
            this.labelStartTime = new System.Windows.Forms.Label();
            this.MiniBarPanel.SuspendLayout();
            this.groupBoxTimeSlot.SuspendLayout();
            this.SuspendLayout();
            // 
            // NameTextBox
            // 
            resources.ApplyResources(this.NameTextBox, "NameTextBox");
            this.NameTextBox.Name = "NameTextBox";
            this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
            // 
            // Iconbutton
            // 
            resources.ApplyResources(this.Iconbutton, "Iconbutton");
            this.Iconbutton.Name = "Iconbutton";
            this.Iconbutton.Click += new System.EventHandler(this.Iconbutton_Click);
            // 
            // HideCheckBox
            // 
            resources.ApplyResources(this.HideCheckBox, "HideCheckBox");
            this.HideCheckBox.ForeColor = System.Drawing.Color.Black;
            this.HideCheckBox.Name = "HideCheckBox";
            // 
            // NameLabel
            // 
            resources.ApplyResources(this.NameLabel, "NameLabel");
            this.NameLabel.Name = "NameLabel";
            // 
            // DescLabel
            // 
            resources.ApplyResources(this.DescLabel, "DescLabel");
            this.DescLabel.Name = "DescLabel";
            // 
            // FGColorButton
            // 
            resources.ApplyResources(this.FGColorButton, "FGColorButton");
            this.FGColorButton.Name = "FGColorButton";
            this.FGColorButton.Click += new System.EventHandler(this.FGColorButton_Click);
            // 
            // BGColorButton
            // 
            resources.ApplyResources(this.BGColorButton, "BGColorButton");
            this.BGColorButton.Name = "BGColorButton";
            this.BGColorButton.Click += new System.EventHandler(this.BGColorButton_Click);
            // 
            // ColorLabel
            // 
            this.ColorLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.ColorLabel, "ColorLabel");
            this.ColorLabel.Name = "ColorLabel";
            // 
            // DescTextBox
            // 
            resources.ApplyResources(this.DescTextBox, "DescTextBox");
            this.DescTextBox.Name = "DescTextBox";
            // 
            // ExcludeSurveysCheckBox
            // 
            resources.ApplyResources(this.ExcludeSurveysCheckBox, "ExcludeSurveysCheckBox");
            this.ExcludeSurveysCheckBox.ForeColor = System.Drawing.Color.Black;
            this.ExcludeSurveysCheckBox.Name = "ExcludeSurveysCheckBox";
            // 
            // IsActiveCheckBox
            // 
            resources.ApplyResources(this.IsActiveCheckBox, "IsActiveCheckBox");
            this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
            this.IsActiveCheckBox.Name = "IsActiveCheckBox";
            this.IsActiveCheckBox.CheckedChanged += new System.EventHandler(this.IsActiveCheckBox_CheckedChanged);
            // 
            // ChangeButton
            // 
            resources.ApplyResources(this.ChangeButton, "ChangeButton");
            this.ChangeButton.Name = "ChangeButton";
            this.ChangeButton.Click += new System.EventHandler(this.ChangeButton_Click);
            // 
            // TypeTextBox
            // 
            resources.ApplyResources(this.TypeTextBox, "TypeTextBox");
            this.TypeTextBox.Name = "TypeTextBox";
            this.TypeTextBox.ReadOnly = true;
            this.TypeTextBox.TabStop = false;
            // 
            // MainTypeLabel
            // 
            resources.ApplyResources(this.MainTypeLabel, "MainTypeLabel");
            this.MainTypeLabel.Name = "MainTypeLabel";
            // 
            // TextBoxMiniBarCategory
            // 
            this.TextBoxMiniBarCategory.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.TextBoxMiniBarCategory, "TextBoxMiniBarCategory");
            this.TextBoxMiniBarCategory.Name = "TextBoxMiniBarCategory";
            this.TextBoxMiniBarCategory.ReadOnly = true;
            this.TextBoxMiniBarCategory.TabStop = false;
            // 
            // MiniBarCategoryLabel
            // 
            resources.ApplyResources(this.MiniBarCategoryLabel, "MiniBarCategoryLabel");
            this.MiniBarCategoryLabel.Name = "MiniBarCategoryLabel";
            // 
            // MiniBarStorageAreaLabel
            // 
            this.MiniBarStorageAreaLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.MiniBarStorageAreaLabel, "MiniBarStorageAreaLabel");
            this.MiniBarStorageAreaLabel.Name = "MiniBarStorageAreaLabel";
            // 
            // TextBoxMiniBarStorageArea
            // 
            this.TextBoxMiniBarStorageArea.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.TextBoxMiniBarStorageArea, "TextBoxMiniBarStorageArea");
            this.TextBoxMiniBarStorageArea.Name = "TextBoxMiniBarStorageArea";
            this.TextBoxMiniBarStorageArea.ReadOnly = true;
            this.TextBoxMiniBarStorageArea.TabStop = false;
            this.TextBoxMiniBarStorageArea.TextChanged += new System.EventHandler(this.TextBoxMiniBarStorageArea_TextChanged);
            // 
            // buttonChangeMiniBarCategory
            // 
            resources.ApplyResources(this.buttonChangeMiniBarCategory, "buttonChangeMiniBarCategory");
            this.buttonChangeMiniBarCategory.Name = "buttonChangeMiniBarCategory";
            this.buttonChangeMiniBarCategory.Click += new System.EventHandler(this.buttonChangeMiniBarCategory_Click);
            // 
            // buttonChangeMiniBarStorageArea
            // 
            resources.ApplyResources(this.buttonChangeMiniBarStorageArea, "buttonChangeMiniBarStorageArea");
            this.buttonChangeMiniBarStorageArea.Name = "buttonChangeMiniBarStorageArea";
            this.buttonChangeMiniBarStorageArea.Click += new System.EventHandler(this.buttonChangeMiniBarStorageArea_Click);
            // 
            // MiniBarPanel
            // 
            this.MiniBarPanel.Controls.Add(this.RemoveMiniBarCategoryButton);
            this.MiniBarPanel.Controls.Add(this.ButtonRemoveMiniBarSA);
            this.MiniBarPanel.Controls.Add(this.buttonChangeMiniBarStorageArea);
            this.MiniBarPanel.Controls.Add(this.MiniBarCategoryLabel);
            this.MiniBarPanel.Controls.Add(this.buttonChangeMiniBarCategory);
            this.MiniBarPanel.Controls.Add(this.MiniBarStorageAreaLabel);
            this.MiniBarPanel.Controls.Add(this.TextBoxMiniBarCategory);
            this.MiniBarPanel.Controls.Add(this.TextBoxMiniBarStorageArea);
            resources.ApplyResources(this.MiniBarPanel, "MiniBarPanel");
            this.MiniBarPanel.Name = "MiniBarPanel";
            // 
            // RemoveMiniBarCategoryButton
            // 
            resources.ApplyResources(this.RemoveMiniBarCategoryButton, "RemoveMiniBarCategoryButton");
            this.RemoveMiniBarCategoryButton.Name = "RemoveMiniBarCategoryButton";
            this.RemoveMiniBarCategoryButton.Click += new System.EventHandler(this.RemoveMiniBarCategoryButton_Click);
            // 
            // ButtonRemoveMiniBarSA
            // 
            resources.ApplyResources(this.ButtonRemoveMiniBarSA, "ButtonRemoveMiniBarSA");
            this.ButtonRemoveMiniBarSA.Name = "ButtonRemoveMiniBarSA";
            this.ButtonRemoveMiniBarSA.Click += new System.EventHandler(this.ButtonRemoveMiniBarSA_Click);
            // 
            // groupBoxTimeSlot
            // 
            this.groupBoxTimeSlot.Controls.Add(this.comboBoxIntervals);
            this.groupBoxTimeSlot.Controls.Add(this.labelIntervals);
            this.groupBoxTimeSlot.Controls.Add(this.EndTimePicker);
            this.groupBoxTimeSlot.Controls.Add(this.StartTimePicker);
            this.groupBoxTimeSlot.Controls.Add(this.labelEndTime);
            this.groupBoxTimeSlot.Controls.Add(this.labelStartTime);
            resources.ApplyResources(this.groupBoxTimeSlot, "groupBoxTimeSlot");
            this.groupBoxTimeSlot.Name = "groupBoxTimeSlot";
            this.groupBoxTimeSlot.TabStop = false;
            // 
            // comboBoxIntervals
            // 
            this.comboBoxIntervals.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIntervals.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxIntervals, "comboBoxIntervals");
            this.comboBoxIntervals.Name = "comboBoxIntervals";
            // 
            // labelIntervals
            // 
            resources.ApplyResources(this.labelIntervals, "labelIntervals");
            this.labelIntervals.Name = "labelIntervals";
            // 
            // EndTimePicker
            // 
            resources.ApplyResources(this.EndTimePicker, "EndTimePicker");
            this.EndTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndTimePicker.Name = "EndTimePicker";
            this.EndTimePicker.ShowUpDown = true;
            // 
            // StartTimePicker
            // 
            resources.ApplyResources(this.StartTimePicker, "StartTimePicker");
            this.StartTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartTimePicker.Name = "StartTimePicker";
            this.StartTimePicker.ShowUpDown = true;
            // 
            // labelEndTime
            // 
            resources.ApplyResources(this.labelEndTime, "labelEndTime");
            this.labelEndTime.Name = "labelEndTime";
            // 
            // labelStartTime
            // 
            resources.ApplyResources(this.labelStartTime, "labelStartTime");
            this.labelStartTime.Name = "labelStartTime";
            // 
            // FennolioAccomProduct
            // 
            this.Controls.Add(this.groupBoxTimeSlot);
            this.Controls.Add(this.ChangeButton);
            this.Controls.Add(this.TypeTextBox);
            this.Controls.Add(this.MainTypeLabel);
            this.Controls.Add(this.IsActiveCheckBox);
            this.Controls.Add(this.ExcludeSurveysCheckBox);
            this.Controls.Add(this.HideCheckBox);
            this.Controls.Add(this.DescTextBox);
            this.Controls.Add(this.NameTextBox);
            this.Controls.Add(this.Iconbutton);
            this.Controls.Add(this.BGColorButton);
            this.Controls.Add(this.FGColorButton);
            this.Controls.Add(this.ColorLabel);
            this.Controls.Add(this.DescLabel);
            this.Controls.Add(this.NameLabel);
            this.Controls.Add(this.MiniBarPanel);
            this.Name = "FennolioAccomProduct";
            resources.ApplyResources(this, "$this");
            this.MiniBarPanel.ResumeLayout(false);
            this.MiniBarPanel.PerformLayout();
            this.groupBoxTimeSlot.ResumeLayout(false);
            this.groupBoxTimeSlot.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Copies mProduct's MaySwopInPos flag onto the given product and saves that product at
        /// once through the database server.
        /// </summary>
        private void updateSmallerUnitMaySwapInPOS(SdhProduct smallProd)
        {
            smallProd.MaySwopInPos = mProduct.MaySwopInPos;
            SdlDB.DBServer.SaveProduct(ref smallProd);
        }
        /// <summary>
        /// Does nothing for new products, since no clone is taken for them.
        /// </summary>
        public void Close()
        {
            if (mClonedProduct != null)
            {
                SdlDB.DBServer.ResetProduct(mClonedProduct);
            }
        }

        private void FGColorButton_Click(object sender, EventArgs e)
        {
            GetColor(true);
        }

        private void BGColorButton_Click(object sender, EventArgs e)
        {
            GetColor(false);
        }

        /// <summary>
        /// Shared by both colour buttons: true edits the foreground, false the background. The
        /// dialog opens on the current preview colour, and only OK changes ColorLabel; mProduct's
        /// colour fields are not touched here.
        /// </summary>
        private void GetColor(bool front)
        {
            ColorDialog cd;

            cd = new ColorDialog();
            cd.ShowHelp = true;
            cd.Color = front ? ColorLabel.ForeColor : ColorLabel.BackColor;

            if (cd.ShowDialog() == DialogResult.OK)
            {
                if (front)
                {
                    ColorLabel.ForeColor = cd.Color;
                }
                else
                {
                    ColorLabel.BackColor = cd.Color;
                }
            }
        }

        /// <summary>
        /// Opens the icon picker on the current index, then takes SelectedIconIndex without
        /// checking how the dialog closed. The index goes to both the button and
        /// mProduct.ImageIndex.
        /// </summary>
        private void Iconbutton_Click(object sender, EventArgs e)
        {
            SuhTreeViewIconsForm tv = new SuhTreeViewIconsForm(Iconbutton.ImageIndex);
            int i;

            tv.ShowDialog();

            i = tv.SelectedIconIndex;
            Iconbutton.ImageIndex = i;
            mProduct.ImageIndex = i;
        }

        /// <summary>
        /// Checks, in order, for a name, a description, a category, allowed name characters, a
        /// storage area whenever a mini bar category is set, and a name that no sub category uses.
        /// The first failure shows a message, moves focus and returns false; true means every check
        /// passed.
        /// </summary>
        private bool inputOK(bool pCheckSmallProduct)
        {
            // Stays false on every early return; IsName sets it to report whether the name is
            // valid.
            bool a = false;

            if (NameTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strNameSpec"), "Lordalia", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                NameTextBox.Focus();
                NameTextBox.SelectAll();
                return a;
            }
            if (DescTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, SdlResources.getValue("strErrDescSpecify"), "Lordalia", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                DescTextBox.Focus();
                DescTextBox.SelectAll();
                return a;
            }
            if (TypeTextBox.Text.Length <= 0)
            {
                MessageBox.Show(this, "Please select the product's category !", "Lordalia", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                ChangeButton.Focus();
                return a;
            }
            else
            {
                SharedUtils.FennolioValidate.mFennolioValidate.IsName(NameTextBox, ref a);

                if (!a)
                {
                    MessageBox.Show(this, SdlResources.getValue("strInvCharName"), "Lordalia", MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    NameTextBox.Focus();
                    NameTextBox.SelectAll();
                    return a;
                }

                // A mini bar category needs a storage area, so the storage area picker opens at
                // once; false is still returned and the user must confirm again.
                if (mProduct.MiniBarCategoryID > 0 && mProduct.MiniBarStorageAreaID <= 0)
                {
                    MessageBox.Show(this,
                        "Please select a mini bar storage area for the mini bar category !",
                        "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    selectMiniBarStorageArea();
                    return false;
                }

                // Compares the trimmed name with each cached sub category name, case-sensitively:
                // "Bar " matches a sub category named "Bar", but "bar" does not.
                foreach (SubCategory sc in SdlCache.SubCategories)
                {
                    if (sc.Name == NameTextBox.Text.Trim())
                    {
                        MessageBox.Show(this,
                                        "Name is already in use for a Sub Category !\nPlease change the name !",
                                        "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        NameTextBox.Focus();
                        NameTextBox.SelectAll();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Acts only when the box is unticked; ticking it again runs no checks. Each veto sets the
        /// guard, shows its reason and re-ticks the box, so the product stays active.
        /// </summary>
        private void IsActiveCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (mIgnoreDeleteCheckChanged)
            {
                return;
            }
            if (IsActiveCheckBox.Checked == false)
            {
                // A stock item can be deactivated only when GetProductBalanceInAllStorageAreas
                // returns zero or less.
                if (mProduct.IsStockItem == true)
                {
                    if (SdlDB.DBServer.GetProductBalanceInAllStorageAreas(mProduct.ProductID) > 0)
                    {
                        mIgnoreDeleteCheckChanged = true;
                        MessageBox.Show(this,
                            "The stock on hand must be 0 to make " + mProduct.Name + " in-active.",
                            "Active Product",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);

                        IsActiveCheckBox.Checked = true;
                        mIgnoreDeleteCheckChanged = false;
                        return;
                    }
                }
                else
                {
                    SdhProductType prodType = SdlCache.GetProductType(mProduct.ProductTypeID);
                    if (prodType != null && prodType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {
                        // With CRS sync on, an accommodation product can be deactivated only when
                        // there is an internet connection and PMS2WEB reports the room as not
                        // online.
                        if (SdlCache.Interfaces.CRSSync)
                        {
                            if (!SdlDB.IsConnectedToInternet())
                            {
                                mIgnoreDeleteCheckChanged = true;
                                MessageBox.Show(this, SdlResources.getValue("strConnectInt"),
                                    SdlResources.getValue("strResult"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);

                                IsActiveCheckBox.Checked = true;
                                mIgnoreDeleteCheckChanged = false;
                                return;
                            }
                            else
                            {
                                if (SdlDB.PMS2WEB.IsRoomOnline(SdlCache.ActiveVenueID, mProduct.ProductID))
                                {
                                    mIgnoreDeleteCheckChanged = true;
                                    MessageBox.Show(this, "Remove room from online first before making it in-active.",
                                                    "Active Product",
                                                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                                    IsActiveCheckBox.Checked = true;
                                    mIgnoreDeleteCheckChanged = false;
                                    return;
                                }
                            }
                        }
                    }
                }
                // The server gets the final say, and it receives mProduct by ref, so the product
                // may be changed by the call.
                if (SdlDB.DBServer.MayDeactivateProduct(ref mProduct) == false)
                {
                    mIgnoreDeleteCheckChanged = true;
                    // Resets both the box and mProduct.IsActive to true, whatever the server call
                    // left in the product.
                    IsActiveCheckBox.Checked = mProduct.IsActive = true;
                    SdhProductType prodType = SdlCache.GetProductType(mProduct.ProductTypeID);
                    if (prodType != null && prodType.ProductTypeType == ProductTypeTypes.Other)
                    {
                        List<SdhProduct> prodlist = SdlDB.DBServer.LoadRecipeProductsContainingProduct(mProduct.ProductID, DateTime.Now);
                        string s = "Product is active on a Recipe/s, Please remove it from the Recipe before making it inactive.";
                        // Without a recipe list the generic message is used. With recipes "Soup"
                        // and "Stew" the text reads "Product is active on Recipe/s", a blank line,
                        // "Soup", "Stew", a blank line, then the removal request.
                        if (prodlist != null)
                        {
                            s = "Product is active on Recipe/s\n";
                            foreach (SdhProduct p in prodlist)
                            {
                                s += "\n" + p.Name;
                            }
                            s += "\n\nPlease remove it from Recipe/s before making it inactive.";
                        }
                        MessageBox.Show(this, s,
                                       "Can not Deactivate Product",
                                       MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                    if (prodType != null && prodType.ProductTypeType == ProductTypeTypes.Accommodation)
                    {
                        MessageBox.Show(this, SdlResources.getValue("strNotDeac"),
                            string.Format(SdlResources.getValue("strHProd"), mProduct.Name, mProduct.Description), MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk);
                    }

                    // After a refusal the box is disabled, so the user cannot retry deactivation
                    // from this control, and the guard is cleared.
                    IsActiveCheckBox.Enabled = mIgnoreDeleteCheckChanged = false;

                    return;
                }
                MessageBox.Show(this, "Product Deactivated succesfully ! ", "Lordalia", MessageBoxButtons.OK,
                                MessageBoxIcon.Asterisk);
                IsActiveCheckBox.Checked = false;
                // The guard stays set after a successful deactivation, so later changes to the box
                // no longer run these checks in this control.
                mIgnoreDeleteCheckChanged = true;
            }
        }

        /// <summary>
        /// Changing the category of an accommodation product asks for confirmation when SdIntRates
        /// has any row with IntRateID above zero; answering anything other than Yes cancels the
        /// change.
        /// </summary>
        private void ChangeButton_Click(object sender, EventArgs e)
        {
            bool b = true;

            if (mProduct.ProductTypeID > 0)
            {
                if (SdlCache.GetProductType(mProduct.ProductTypeID).ProductTypeType == ProductTypeTypes.Accommodation)
                {
                    OldProductID = mProduct.ProductTypeID;
                    if (SdlDB.DBServer.CountRows("SdIntRates", "WHERE IntRateID>0") > 0)
                    {
                        if (MessageBox.Show(this,
                                            SdlResources.getValue("strErrProdChange") + "\n\n" +
                                            SdlResources.getValue("strContinue"),
                                            SdlResources.getValue("strChangeProdType"),
                                            MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            b = false;
                        }
                    }
                }
            }

            if (b)
            {
                // Opens the category picker filtered to the current type's kind; a missing type or
                // an unmatched kind falls back to Other.
                FennolioAddToGrid.showType ty = FennolioAddToGrid.showType.Other;
                SdhProductType pd = SdlCache.GetProductType(mProduct.ProductTypeID);

                if (pd == null)
                    ty = FennolioAddToGrid.showType.Other;
                else if (pd.ProductTypeType == ProductTypeTypes.Accommodation)
                    ty = FennolioAddToGrid.showType.Accommodation;
                else if (pd.ProductTypeType == ProductTypeTypes.Conference)
                    ty = FennolioAddToGrid.showType.Conference;
                else if (pd.ProductTypeType == ProductTypeTypes.Other)
                    ty = FennolioAddToGrid.showType.Other;

                FennolioAddToGrid atg = new FennolioAddToGrid(false, ty, -1);

                atg.ShowDialog();
                // Only a positive selection is applied; the sub category is reset to -1 because it
                // belonged to the previous category.
                if (atg.SelectedID > 0)
                {
                    mProduct.ProductTypeID = atg.SelectedID;
                    mProduct.SubCategoryID = -1;
                    if (mProduct.ProductTypeID > 0)
                    {
                        TypeTextBox.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.ProductTypeID);
                    }
                }
            }
        }

        /// <summary>
        /// True when the ID equals the main type or any of CategoryID2 to CategoryID5, in which
        /// case an error naming that category is shown. With CategoryID3 = 12, passing 12 shows the
        /// message and returns true.
        /// </summary>
        private bool alreadySelected(int pCategoryID)
        {
            bool rslt = (pCategoryID == mProduct.ProductTypeID ||
                         pCategoryID == mProduct.CategoryID2 ||
                         pCategoryID == mProduct.CategoryID3 ||
                         pCategoryID == mProduct.CategoryID4 ||
                         pCategoryID == mProduct.CategoryID5
                        );
            if (rslt)
                MessageBox.Show(this, "\"" + SdlCache.GetProductTypeNameFromProductTypeID(pCategoryID) +
                                "\" has already been selected as a Category !\nPlease select another Category !",
                                "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return (rslt);
        }

        /// <summary>
        /// The chosen mini bar category must not already be one of the product's own categories.
        /// </summary>
        private void buttonChangeMiniBarCategory_Click(object sender, EventArgs e)
        {
            FennolioAddToGrid a = new FennolioAddToGrid(false, FennolioAddToGrid.showType.Minibar, -1);

            a.ShowDialog();
            if (a.SelectedID > 0)
            {
                if (!alreadySelected(a.SelectedID))
                {
                    mProduct.MiniBarCategoryID = a.SelectedID;
                    TextBoxMiniBarCategory.Text = SdlCache.GetProductTypeNameFromProductTypeID(mProduct.MiniBarCategoryID);
                }
            }
        }

        /// <summary>
        /// Used both by the change button and by inputOK. The picker is shown with this control as
        /// owner, and cancelling or choosing nothing leaves the current area.
        /// </summary>
        private void selectMiniBarStorageArea()
        {
            FennolioAddToGrid atg = new FennolioAddToGrid(FennolioAddToGrid.showType.StorageAreas);

            atg.ShowDialog(this);
            if (atg.SelectedID > 0)
            {
                mProduct.MiniBarStorageAreaID = atg.SelectedID;
                TextBoxMiniBarStorageArea.Text = SdlCache.GetStorageAreaName(atg.SelectedID);
            }
        }

        private void buttonChangeMiniBarStorageArea_Click(object sender, EventArgs e)
        {
            selectMiniBarStorageArea();
        }

        /// <summary>
        /// Capitalises the first letter and lower-cases the rest, so "MAIN bar" is shown as "Main
        /// bar". The caret is then put at the end, because assigning Text resets it to the start.
        /// </summary>
        private void TextBoxMiniBarStorageArea_TextChanged(object sender, EventArgs e)
        {
            if (TextBoxMiniBarStorageArea.Text.Length == 1)
            {
                TextBoxMiniBarStorageArea.Text = TextBoxMiniBarStorageArea.Text.ToUpper();
            }
            else if (TextBoxMiniBarStorageArea.Text.Length > 1)
            {
                TextBoxMiniBarStorageArea.Text = TextBoxMiniBarStorageArea.Text.Substring(0, 1).ToUpper() +
                                                 TextBoxMiniBarStorageArea.Text.Substring(1,
                                                                                          TextBoxMiniBarStorageArea.Text.
                                                                                              Length - 1).ToLower();
            }
            TextBoxMiniBarStorageArea.Select(TextBoxMiniBarStorageArea.Text.Length, 0);
        }

        /// <summary>
        /// Setting -1 clears the area, since every check treats only IDs above zero as set.
        /// </summary>
        private void ButtonRemoveMiniBarSA_Click(object sender, EventArgs e)
        {
            mProduct.MiniBarStorageAreaID = -1;
            TextBoxMiniBarStorageArea.Text = "";
        }

        /// <summary>
        /// Only unsaved products mirror the name into the description on each change; saved
        /// products keep their own description.
        /// </summary>
        private void NameTextBox_TextChanged(object sender, EventArgs e)
        {
            //Default description to match product name
            if (mProduct.ProductID <= 0)
            {
                DescTextBox.Text = NameTextBox.Text;
            }
        }

        /// <summary>
        /// Setting -1 clears the category, since only IDs above zero count as set.
        /// </summary>
        private void RemoveMiniBarCategoryButton_Click(object sender, EventArgs e)
        {
            mProduct.MiniBarCategoryID = -1;
            TextBoxMiniBarCategory.Text = "";
        }
    }
}
