/*
 * Edits the guest registration setup in one of two modes chosen by the constructor flag.
 * Guest-Online mode shows only an activation text box bound to the active venue. eGuest mode also
 * downloads a binary-serialized GuestRegistrationSetup for that venue and lists its fields in a
 * grid, where each row's Tag holds the field ID that links it back to its field. Click handlers
 * keep Enforce off unless Display is on, and they keep the Last Name row ticked. On OK the grid
 * and the header and footer boxes are copied back into the same setup object, which is serialized
 * and uploaded; the venue is then saved in both modes and the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using LANREVO;
using BelraBex;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace WelroVex
{
    using GuestRegistrationSetup = LANREVO.GuestRegistrationSetup;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Guest Registration Setup Form (eGuest / Guest-Online)
    /// </summary>
    public class eGuestSetup : FormTemplate
    {
        /// <summary>
        /// Field IDs start at 1 and count up, so FirstName is 2, LastName 3, PassportNumber 6 and
        /// PurchaseProducts 17. Rows are matched against these values through their Tag.
        /// </summary>
        enum FieldIDs
        {
            Title = 1,
            FirstName,
            LastName,
            Email,
            IDNumber,
            PassportNumber,
            HomeTelNumber,
            CellNumber,
            Nationality,
            VehicleRegNumber,
            PostalAddress,
            PostalCode,
            BirthDate,
            BusinessSource,
            ETA,
            AdditionalGuests,
            PurchaseProducts

        }

        private IContainer components = null;
        private FennolioOkCancel FennolioOkCancel;
        private Label ActivationMessageLbl;
        private RichTextBox ActivationMessageRichTxb;
        private Label HeaderTextLbl;
        private Label FooterTextLbl;
        private RichTextBox FooterRichTxb;
        private RichTextBox HeaderRichTxb;
        private GroupBox eGuestGroupBox;
        private Button tickAllGuestRegistrationFormButton;
        private Button unTickAllGuestRegistrationFormButton;
        private DataGridView DataGridView;
        private DataGridViewCheckBoxColumn Display;
        private DataGridViewCheckBoxColumn Enforce;
        private DataGridViewTextBoxColumn DisplayText;
        private DataGridViewTextBoxColumn WhereSaved;
        private DataGridViewTextBoxColumn PossibleValues;

        /// <summary>
        /// Built-in field boundary (17). Fields with an ID at or below it get a read-only display
        /// text, and their text is blanked on save; only fields with higher IDs keep an editable
        /// caption.
        /// </summary>
        private int mSetFieldsLastID = (int)FieldIDs.PurchaseProducts;
        private bool mIsGOS = false;
        private SdlVenueInfo mActiveVenue = null;
        /// <summary>
        /// Holds the downloaded setup. The grid edits copies of its values, and OK writes them back
        /// into this same object before it is serialized.
        /// </summary>
        private GuestRegistrationSetup mRegistrationSetupInfo = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer Layout
        /// </summary>
        private void InitializeComponent()
        {
            this.FennolioOkCancel = new FennolioOkCancel();
            this.ActivationMessageLbl = new Label();
            this.ActivationMessageRichTxb = new RichTextBox();
            this.HeaderTextLbl = new Label();
            this.FooterTextLbl = new Label();
            this.FooterRichTxb = new RichTextBox();
            this.HeaderRichTxb = new RichTextBox();
            this.eGuestGroupBox = new GroupBox();
            this.tickAllGuestRegistrationFormButton = new Button();
            this.unTickAllGuestRegistrationFormButton = new Button();
            this.DataGridView = new DataGridView();
            this.Display = new DataGridViewCheckBoxColumn();
            this.Enforce = new DataGridViewCheckBoxColumn();
            this.DisplayText = new DataGridViewTextBoxColumn();
            this.WhereSaved = new DataGridViewTextBoxColumn();
            this.PossibleValues = new DataGridViewTextBoxColumn();
            this.eGuestGroupBox.SuspendLayout();
            ((ISupportInitialize)(this.DataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new Point(519, 607);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new Size(170, 25);
            this.FennolioOkCancel.TabIndex = 5;
            // 
            // ActivationMessageLbl
            // 
            this.ActivationMessageLbl.AutoSize = true;
            this.ActivationMessageLbl.ImeMode = ImeMode.NoControl;
            this.ActivationMessageLbl.Location = new Point(20, 548);
            this.ActivationMessageLbl.Name = "ActivationMessageLbl";
            this.ActivationMessageLbl.Size = new Size(109, 13);
            this.ActivationMessageLbl.TabIndex = 48;
            this.ActivationMessageLbl.Text = "Activation Message : ";
            // 
            // ActivationMessageRichTxb
            // 
            this.ActivationMessageRichTxb.Location = new Point(135, 545);
            this.ActivationMessageRichTxb.Name = "ActivationMessageRichTxb";
            this.ActivationMessageRichTxb.Size = new Size(554, 56);
            this.ActivationMessageRichTxb.TabIndex = 47;
            this.ActivationMessageRichTxb.Text = "";
            // 
            // HeaderTextLbl
            // 
            this.HeaderTextLbl.AutoSize = true;
            this.HeaderTextLbl.ImeMode = ImeMode.NoControl;
            this.HeaderTextLbl.Location = new Point(54, 424);
            this.HeaderTextLbl.Name = "HeaderTextLbl";
            this.HeaderTextLbl.Size = new Size(75, 13);
            this.HeaderTextLbl.TabIndex = 50;
            this.HeaderTextLbl.Text = "Header Text : ";
            // 
            // FooterTextLbl
            // 
            this.FooterTextLbl.AutoSize = true;
            this.FooterTextLbl.ImeMode = ImeMode.NoControl;
            this.FooterTextLbl.Location = new Point(59, 486);
            this.FooterTextLbl.Name = "FooterTextLbl";
            this.FooterTextLbl.Size = new Size(70, 13);
            this.FooterTextLbl.TabIndex = 52;
            this.FooterTextLbl.Text = "Footer Text : ";
            // 
            // FooterRichTxb
            // 
            this.FooterRichTxb.Location = new Point(135, 483);
            this.FooterRichTxb.Name = "FooterRichTxb";
            this.FooterRichTxb.Size = new Size(554, 56);
            this.FooterRichTxb.TabIndex = 53;
            this.FooterRichTxb.Text = "";
            // 
            // HeaderRichTxb
            // 
            this.HeaderRichTxb.Location = new Point(135, 421);
            this.HeaderRichTxb.Name = "HeaderRichTxb";
            this.HeaderRichTxb.Size = new Size(554, 56);
            this.HeaderRichTxb.TabIndex = 54;
            this.HeaderRichTxb.Text = "";
            // 
            // eGuestGroupBox
            // 
            this.eGuestGroupBox.Controls.Add(this.tickAllGuestRegistrationFormButton);
            this.eGuestGroupBox.Controls.Add(this.unTickAllGuestRegistrationFormButton);
            this.eGuestGroupBox.Controls.Add(this.DataGridView);
            this.eGuestGroupBox.Location = new Point(15, 12);
            this.eGuestGroupBox.Name = "eGuestGroupBox";
            this.eGuestGroupBox.Size = new Size(674, 403);
            this.eGuestGroupBox.TabIndex = 55;
            this.eGuestGroupBox.TabStop = false;
            this.eGuestGroupBox.Text = "Set Field Properties For eGuest";
            // 
            // tickAllGuestRegistrationFormButton
            // 
            this.tickAllGuestRegistrationFormButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.tickAllGuestRegistrationFormButton.ImeMode = ImeMode.NoControl;
            this.tickAllGuestRegistrationFormButton.Location = new Point(504, 374);
            this.tickAllGuestRegistrationFormButton.Name = "tickAllGuestRegistrationFormButton";
            this.tickAllGuestRegistrationFormButton.Size = new Size(75, 23);
            this.tickAllGuestRegistrationFormButton.TabIndex = 2;
            this.tickAllGuestRegistrationFormButton.Text = "Tick All";
            this.tickAllGuestRegistrationFormButton.UseVisualStyleBackColor = true;
            this.tickAllGuestRegistrationFormButton.Click += new EventHandler(this.tickAllGuestRegistrationFormButton_Click);
            // 
            // unTickAllGuestRegistrationFormButton
            // 
            this.unTickAllGuestRegistrationFormButton.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.unTickAllGuestRegistrationFormButton.ImeMode = ImeMode.NoControl;
            this.unTickAllGuestRegistrationFormButton.Location = new Point(585, 374);
            this.unTickAllGuestRegistrationFormButton.Name = "unTickAllGuestRegistrationFormButton";
            this.unTickAllGuestRegistrationFormButton.Size = new Size(75, 23);
            this.unTickAllGuestRegistrationFormButton.TabIndex = 1;
            this.unTickAllGuestRegistrationFormButton.Text = "Un-tick All";
            this.unTickAllGuestRegistrationFormButton.UseVisualStyleBackColor = true;
            this.unTickAllGuestRegistrationFormButton.Click += new EventHandler(this.unTickAllGuestRegistrationFormButton_Click);
            // 
            // DataGridView
            // 
            this.DataGridView.AllowUserToAddRows = false;
            this.DataGridView.AllowUserToDeleteRows = false;
            this.DataGridView.AllowUserToResizeColumns = false;
            this.DataGridView.AllowUserToResizeRows = false;
            this.DataGridView.BackgroundColor = SystemColors.Window;
            this.DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.Display,
            this.Enforce,
            this.DisplayText,
            this.WhereSaved,
            this.PossibleValues});
            this.DataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            this.DataGridView.GridColor = SystemColors.Window;
            this.DataGridView.Location = new Point(6, 20);
            this.DataGridView.MultiSelect = false;
            this.DataGridView.Name = "DataGridView";
            this.DataGridView.RowHeadersVisible = false;
            this.DataGridView.Size = new Size(660, 348);
            this.DataGridView.TabIndex = 0;
            this.DataGridView.CellContentClick += new DataGridViewCellEventHandler(this.DataGridView_CellContentClick);
            this.DataGridView.CellContentDoubleClick += new DataGridViewCellEventHandler(this.DataGridView_CellContentDoubleClick);
            // 
            // Display
            // 
            this.Display.Frozen = true;
            this.Display.HeaderText = "Display";
            this.Display.Name = "Display";
            this.Display.Width = 50;
            // 
            // Enforce
            // 
            this.Enforce.Frozen = true;
            this.Enforce.HeaderText = "Enforce";
            this.Enforce.Name = "Enforce";
            this.Enforce.Width = 50;
            // 
            // DisplayText
            // 
            this.DisplayText.Frozen = true;
            this.DisplayText.HeaderText = "DisplayText";
            this.DisplayText.Name = "DisplayText";
            this.DisplayText.Width = 170;
            // 
            // WhereSaved
            // 
            this.WhereSaved.Frozen = true;
            this.WhereSaved.HeaderText = "Where Is it Saved";
            this.WhereSaved.Name = "WhereSaved";
            this.WhereSaved.Width = 150;
            // 
            // PossibleValues
            // 
            this.PossibleValues.Frozen = true;
            this.PossibleValues.HeaderText = "";
            this.PossibleValues.Name = "PossibleValues";
            this.PossibleValues.ReadOnly = true;
            // 
            // eGuestSetup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(704, 642);
            this.Controls.Add(this.eGuestGroupBox);
            this.Controls.Add(this.HeaderRichTxb);
            this.Controls.Add(this.FooterRichTxb);
            this.Controls.Add(this.FooterTextLbl);
            this.Controls.Add(this.HeaderTextLbl);
            this.Controls.Add(this.ActivationMessageLbl);
            this.Controls.Add(this.ActivationMessageRichTxb);
            this.Controls.Add(this.FennolioOkCancel);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(712, 673);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(712, 673);
            this.Name = "eGuestSetup";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "eGuest Setup";
            this.eGuestGroupBox.ResumeLayout(false);
            ((ISupportInitialize)(this.DataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDoGOS">Guest Registration Mode: True: Guest-Online; False: eGuest</param>
        public eGuestSetup(Boolean pDoGOS)
        {
            // Without an active database the form keeps only its designer layout: no venue is
            // read, and the OK and Cancel handlers are never attached.
            InitializeComponent();

            //Database Setup
            if (!JalvaVel.SdlDB.Active)
                return;

            //Set Semper Options
            mIsGOS = pDoGOS;
            mActiveVenue = JalvaVel.SdlDB.DBServer.GetActiveVenue();

            // FennolioOkCancel calls these delegates rather than raising Click events, so the form
            // closes only through OK_Clicked or Cancel_Clicked.
            FennolioOkCancel.mOKFunc += OK_Clicked;
            FennolioOkCancel.mCancelFunc += Cancel_Clicked;

            // Guest-Online mode never loads the grid, so the grid stays empty and the Tick All and
            // Un-tick All handlers return at once.
            if (mIsGOS) //Guest-Online Setup
            {
                this.Text = "Guest Online Service";
                eGuestGroupBox.Visible = HeaderRichTxb.Visible = FooterRichTxb.Visible = false;

                ActivationMessageRichTxb.BringToFront();
                ActivationMessageRichTxb.Dock = DockStyle.Top;
                // With the form about 673 pixels tall, the docked box ends near 583, above the
                // OK/Cancel control placed at 607.
                ActivationMessageRichTxb.Height = (this.Height - 90);
                // The binding writes the edited text into mActiveVenue.GOAText, which OK_Clicked
                // then saves with the venue.
                ActivationMessageRichTxb.DataBindings.Add("Text", mActiveVenue, "GOAText");
            }
            else //eGuest Setup
            {
                // In eGuest mode the same box is bound to a different venue property,
                // eGuestTextLordalia.
                ActivationMessageRichTxb.DataBindings.Add("Text", mActiveVenue, "eGuestTextLordalia");
                ((DataGridViewTextBoxColumn)DataGridView.Columns[DisplayText.Index]).MaxInputLength = 32767; //Set Database Display Text Max length

                loadEGuestDataGridView();
            }
        }

        /// <summary>
        /// Loads the eGuest Data Grid View
        /// </summary>
        private void loadEGuestDataGridView()
        {
            // Leaves mRegistrationSetupInfo null on a failed download or exception, and the next
            // check handles that.
            getGuestRegistrationSetupInfo(); //Read Guest Registration Setup Info from DB

            // With nothing to edit, OK is disabled, so the user can only cancel and the venue is
            // not saved.
            if (mRegistrationSetupInfo == null || mRegistrationSetupInfo.Fields.Count <= 0)
            {
                MessageBox.Show(this, "No Guest Registration Setup Info !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.FennolioOkCancel.OKButton.Enabled = false;
                return;
            }

            //Constructing DataGridView Rows (Structure)
            foreach (GuestRegistrationSetup.FieldInfo eField in mRegistrationSetupInfo.Fields)
            {
                // No row is created for the passport field. Because updateSetupInfoFields rebuilds
                // Fields only from grid rows, that field is absent from the saved list.
                if (eField.FieldID == (int)FieldIDs.PassportNumber) //Passport No. not implemented 
                    continue;

                // The row just added is always the last one, because AllowUserToAddRows is false
                // and there is no trailing new-row placeholder; the lines below rely on Count - 1.
                DataGridView.Rows.Add();

                // Built-in fields (ID 1 to 17) keep their caption fixed; higher IDs stay editable.
                if (eField.FieldID <= mSetFieldsLastID) //Set ReadOnly
                    DataGridView.Rows[DataGridView.Rows.Count -1].Cells[DisplayText.Index].ReadOnly = true;

                // The whole Last Name row is read-only, and its checkboxes are forced to true
                // below, whatever the stored values say.
                if (eField.FieldID == (int)FieldIDs.LastName) //Last Name Always forced True
                    DataGridView.Rows[DataGridView.Rows.Count - 1].ReadOnly = true;
                
                // The Tag carries the field ID that the click handlers and updateSetupInfoFields
                // read back with Convert.ToInt32.
                DataGridView.Rows[DataGridView.Rows.Count - 1].Tag = eField.FieldID;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[Display.Index].Value = (eField.FieldID == (int)FieldIDs.LastName) ? true : eField.Display;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[Enforce.Index].Value = (eField.FieldID == (int)FieldIDs.LastName) ? true : eField.Enforce;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[DisplayText.Index].Value = eField.DisplayText;
                DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[WhereSaved.Index].Value = eField.WhereSaved;

                // Only the PurchaseProducts row gets a visible "Select Products" cell. Clicking it
                // opens the product picker through DataGridView_CellContentClick.
                if (eField.FieldID == (int)FieldIDs.PurchaseProducts) //PurchaseProduct
                {
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[PossibleValues.Index].Value = "Select Products";
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[PossibleValues.Index].Style.BackColor = Color.Gainsboro;
                    DataGridView.Rows[DataGridView.Rows.Count - 1].Cells[PossibleValues.Index].Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                }
            }

            //Grid Columns Properties
            DataGridView.Columns[WhereSaved.Index].ReadOnly = true;
            // The PossibleValues cells are read-only, but CellContentClick still fires on them,
            // which is what lets the product picker open.
            DataGridView.Columns[PossibleValues.Index].ReadOnly = true;
            foreach (DataGridViewColumn eGridColumn in DataGridView.Columns)
            {
                eGridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            }

            // The header and footer come from the downloaded setup, and updateSetupInfoFields
            // writes them back trimmed.
            HeaderRichTxb.Text = mRegistrationSetupInfo.HeaderAndFooter.Header;
            FooterRichTxb.Text = mRegistrationSetupInfo.HeaderAndFooter.Footer;
        }

        /// <summary>
        /// Gets the Guest Registration Setup Info.
        /// </summary>
        private void getGuestRegistrationSetupInfo()
        {
            try
            {
                // Reset first so that a false return from the download leaves null rather than an
                // earlier setup.
                mRegistrationSetupInfo = null;
                Byte[] eSetupAsBytes = null;
                
                // The download fills eSetupAsBytes through the out parameter and reports success
                // as a bool; only on true are the bytes deserialized.
                if (JalvaVel.SdlDB.GuestAPI.DownloadGuestRegistrationSetupInfo(mActiveVenue.VenueID, out eSetupAsBytes))
                {
                    //Transform Byte[] to GuestRegistrationSetup Object
                    MemoryStream eStream = new MemoryStream(eSetupAsBytes);
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Binder = new LanteLio.ServiceBufferBinder();
                    // The cast throws if the stream holds another type; the catch then nulls the
                    // setup.
                    mRegistrationSetupInfo = (GuestRegistrationSetup)formatter.Deserialize(eStream);
                    eStream.Close();
                }
            }
            catch (Exception eException)
            {
                // After this message, loadEGuestDataGridView sees null and shows its own "No Guest
                // Registration Setup Info" message as well.
                mRegistrationSetupInfo = null;
                LANREVO.SdlDB.WriteLog("Could not Download Guest Registration Setup Info !" + eException, mActiveVenue.VenueID, LANREVO.SdlDB.LogType.GuestAPI, false);
                MessageBox.Show(this, "Could not Download Guest Registration Setup Info !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Grid Event - Click on Display / Enforce Column
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Parameter Data</param>
        private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for header clicks, which are ignored.
            if (e.RowIndex > -1)
            {
                //DataGridView Row
                if (Convert.ToInt32(DataGridView.Rows[e.RowIndex].Tag) == (int)FieldIDs.LastName || 
                    Convert.ToString(DataGridView.Rows[e.RowIndex].Cells[DisplayText.Index].Value) == "Last Name") return;

                // For a checkbox cell, CellContentClick fires before the edit is committed, so
                // this reads the Display state from before the current click.
                Boolean mIsDisplayChecked = Convert.ToBoolean(DataGridView.Rows[e.RowIndex].Cells[Display.Index].Value);

                //Actions on Display-Column-Click
                if (e.ColumnIndex == Display.Index)
                {
                    // Display was checked and is now being cleared, so Enforce is cleared with it.
                    // Ticking Display leaves Enforce as it was.
                    if (mIsDisplayChecked) //Uncheck Enforce
                        DataGridView.Rows[e.RowIndex].Cells[Enforce.Index].Value = false;
                }

                //Actions on Enforce-Column-Click
                if (e.ColumnIndex == Enforce.Index)
                {
                    // Display is unchecked, so the pending Enforce tick is undone; RefreshEdit
                    // redraws the cell in edit so the checkbox shows false again.
                    if (!mIsDisplayChecked) //Enforce only allowed with Display
                    {
                        DataGridView.Rows[e.RowIndex].Cells[Enforce.Index].Value = false;
                        DataGridView.RefreshEdit();
                    }
                }

                //Actions on PurchaseProduct-Cell-Click
                if (Convert.ToInt32(DataGridView.Rows[e.RowIndex].Tag) == (int)FieldIDs.PurchaseProducts && e.ColumnIndex == PossibleValues.Index)
                {
                    // Any column click on other rows falls through the earlier checks; only this
                    // row and column pair opens the picker.
                    openProductSelect();
                }
            }
        }

        /// <summary>
        /// Opens PurchaseProducts Select Form
        /// </summary>
        private void openProductSelect()
        {
            // The picker starts from the current product list, and its result is taken whatever
            // way the dialog was closed.
            EGuestProducts eProducts = new EGuestProducts(mRegistrationSetupInfo.Products);
            eProducts.ShowDialog();

            //Result
            mRegistrationSetupInfo.Products.Clear();
            // After Clear, an empty selection leaves Products as an empty list. A non-empty
            // selection replaces the list object with the dialog's list.
            if (eProducts.eGuestProducts.Count > 0)
                mRegistrationSetupInfo.Products = eProducts.eGuestProducts;
        }

        /// <summary>
        /// Grid Event - Double-Click Text Cell
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Parameter Data</param>
        private void DataGridView_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            //Reset Enforce
            if (e.RowIndex == (int)FieldIDs.LastName - 1 || e.RowIndex < 0)
                return;

            // The guard above compares the row position, not the Tag, with LastName minus 1 (row
            // 2). A double-click on the content of any other row clears Enforce while leaving
            // Display unchanged.
            DataGridView.Rows[e.RowIndex].Cells[Enforce.Index].Value = false;
            DataGridView.RefreshEdit();
        }

        /// <summary>
        /// Button - Click TickAll to tick all fields on DataGridView
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Parameter Data</param>
        private void tickAllGuestRegistrationFormButton_Click(object sender, EventArgs e)
        {
            // An empty grid happens in Guest-Online mode or after a failed load.
            if (DataGridView.Rows.Count <= 0)
                return;

            // Every row is ticked, including read-only ones, so fields with Display off get
            // Enforce as well.
            foreach (DataGridViewRow eRow in DataGridView.Rows)
            {
                eRow.Cells[Display.Index].Value = true;
                eRow.Cells[Enforce.Index].Value = true;
            }

            DataGridView.RefreshEdit();
        }

        /// <summary>
        /// Button - Click Un-tickAll to un-tick all fields on DataGridView
        /// </summary>
        /// <param name="sender">Source of the event</param>
        /// <param name="e">Parameter Data</param>
        private void unTickAllGuestRegistrationFormButton_Click(object sender, EventArgs e)
        {
            if (DataGridView.Rows.Count <= 0)
                return;

            foreach (DataGridViewRow eRow in DataGridView.Rows)
            {
                // Last Name is found either by its Tag (3) or by its caption, and its ticks stay
                // true.
                if (Convert.ToInt32(eRow.Tag) == (int)FieldIDs.LastName || Convert.ToString(eRow.Cells[DisplayText.Index].Value) == "Last Name")
                    continue;

                eRow.Cells[Display.Index].Value = false;
                eRow.Cells[Enforce.Index].Value = false;
            }

            DataGridView.RefreshEdit();
        }

        /// <summary>
        /// Event OK-Clicked - Saves Guest Registration Setup Info & Saves Semper venue Info
        /// </summary>
        private void OK_Clicked()
        {
            // In Guest-Online mode only the venue is saved below, together with the activation
            // text bound to it.
            if (!mIsGOS)
            {
                //Overwrite Fields with new Grid Values
                if (mRegistrationSetupInfo != null && mRegistrationSetupInfo.Fields.Count > 0 && DataGridView.Rows.Count > 0)
                {
                    // Copies the grid back into mRegistrationSetupInfo before serializing, so the
                    // upload holds the current edits.
                    updateSetupInfoFields();

                    //Transform GuestRegistrationSetup Object to Byte[] & Save
                    try
                    {
                        MemoryStream eStream = new MemoryStream();
                        BinaryFormatter eFormatter = new BinaryFormatter();
                        eFormatter.Serialize(eStream, mRegistrationSetupInfo);
                        eStream.Close();
                        // ToArray still returns the buffer after the MemoryStream is closed.
                        Byte[] eSetupAsBytes = eStream.ToArray();

                        // A false return only shows a message; the venue is still saved and the
                        // form still closes.
                        if (!JalvaVel.SdlDB.GuestAPI.SaveGuestRegistrationSetupInfo(eSetupAsBytes))
                        {
                            MessageBox.Show(this, "Could not Save Guest Registration Setup Info !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    catch (Exception eException)
                    {
                        mRegistrationSetupInfo = null;
                        LANREVO.SdlDB.WriteLog("Could not Save Guest Registration Setup Info !" + eException, mActiveVenue.VenueID, LANREVO.SdlDB.LogType.GuestAPI, false);
                        MessageBox.Show(this, "Could not Save Guest Registration Setup Info !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            // Runs in both modes and whether or not the setup upload succeeded.
            // SdlCache.ResetVenue follows so that cached venue data is reloaded.
            JalvaVel.SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue);
            JalvaVel.SdlCache.ResetVenue();

            Close();
        }

        /// <summary>
        /// Copies the fields of the DataGridView onto the SetupInfo Fields
        /// </summary>
        private void updateSetupInfoFields()
        {
            // Builds a new field list from the rows, which then replaces Fields as a whole.
            List<GuestRegistrationSetup.FieldInfo> eFieldsAll = new List<GuestRegistrationSetup.FieldInfo>();
            GuestRegistrationSetup.FieldInfo NewFieldInfo = new GuestRegistrationSetup.FieldInfo();

            //Copies the Grid onto eFieldsAll
            if (DataGridView.Rows.Count > 0)
            {
                foreach (DataGridViewRow eRow in DataGridView.Rows)
                {
                    // Example: a row tagged 20 with the caption "Shoe size" is saved with that
                    // caption. A row tagged 4 (Email) with any caption is saved with an empty one.
                    // A row whose caption is empty is skipped entirely.
                    Int32 eFieldID = Convert.ToInt32(eRow.Tag);
                    var eDisplayText = (eRow.Cells[DisplayText.Index].Value == null || eRow.Cells[DisplayText.Index].Value == DBNull.Value) ? string.Empty : eRow.Cells[DisplayText.Index].Value.ToString();

                    //Store only eGuest Changable Fields (i.e != empty) and DisplayText (like, Purchase Products) on SetupInfo
                    if (string.IsNullOrEmpty(eDisplayText)) continue;

                    //DisplayText (like, Purchase Products) cannot be stored and verified by eGuest App
                    if (eFieldID <= mSetFieldsLastID) eDisplayText = string.Empty;
                    
                    // Only the ID, the two ticks and the caption are carried over; each entry is a
                    // new FieldInfo, not the downloaded one.
                    NewFieldInfo = new GuestRegistrationSetup.FieldInfo()
                    {
                        FieldID = eFieldID,
                        Display = Convert.ToBoolean(eRow.Cells[Display.Index].Value),
                        Enforce = Convert.ToBoolean(eRow.Cells[Enforce.Index].Value),
                        DisplayText = eDisplayText
                    };
                    eFieldsAll.Add(NewFieldInfo);
                }
            }

            //Copy FieldsAll onto mRegistrationSetupInfo.Fields
            if (eFieldsAll.Count > 0) mRegistrationSetupInfo.Fields = eFieldsAll;

            //Store HeaderNFooter Infos
            var eHeaderNFooter = new GuestRegistrationSetup.HeadFoot() {
                Header = HeaderRichTxb.Text.Trim(),
                Footer = FooterRichTxb.Text.Trim()
            };
            // The header and footer are replaced even when both boxes are empty. Fields, however,
            // keep the downloaded list when no row produced an entry.
            mRegistrationSetupInfo.HeaderAndFooter = eHeaderNFooter;
        }

        /// <summary>
        /// Event Cancel-Clicked - Close Semper Option Form
        /// </summary>
        private void Cancel_Clicked()
        {
            // Closes without saving. Edits to bound text boxes may already be in mActiveVenue, but
            // only OK calls SaveVenueInfo.
            Close();
        }
    }
}
