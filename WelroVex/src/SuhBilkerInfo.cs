/*
 * Shows a read-only record for one contact id, loaded from a remote service when the form opens.
 * The Load handler first checks for an internet connection and the CRSSync flag, and closes the
 * form if either fails. It then makes two downloads through SdlDB.PMS2WEB for the same id. Each
 * byte array is deserialized with BinaryFormatter, using a ServiceBufferBinder, into an SdlContact
 * and then into an SdlBilkers. Contact fields are copied into text boxes, while the SdlBilkers
 * fields are data-bound and its photos are assigned to picture boxes.
 */
using JalvaVel;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Net.Security;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using LANREVO;

namespace WelroVex
{
    using SdlDB = JalvaVel.SdlDB;
    public class SuhBilkerInfo : FormTemplate
    {
        /// <summary>
        /// Key passed to both download calls; the constructor always overwrites the -1 default.
        /// </summary>
        private int mRow_ContactID = -1;
        /// <summary>
        /// Reused for both downloads: each download creates a new stream and formatter and closes
        /// the stream right after deserializing.
        /// </summary>
        private MemoryStream memStream;
        private BinaryFormatter binFormatter;
        /// <summary>
        /// Stays the data source of the alias, case, category and offence text boxes after Load
        /// returns, so it must not be replaced without rebinding.
        /// </summary>
        private SdlBilkers mBilker;
        /// <summary>
        /// Stays null when the first download returns false, and that null is what skips the second
        /// download.
        /// </summary>
        private SdlContact mContact;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxBilkerImage1;
        private System.Windows.Forms.PictureBox pictureBoxBilkerImage2;
        private System.Windows.Forms.GroupBox groupBoxPhoto1;
        private System.Windows.Forms.GroupBox groupBoxPhoto2;
        private System.Windows.Forms.Label labelNoImage1;
        private System.Windows.Forms.Label labelNoImage2;
        private System.Windows.Forms.GroupBox groupBoxBilkers;
        private System.Windows.Forms.GroupBox groupBoxOffence;
        private System.Windows.Forms.RichTextBox richTextBoxOffenceDescription;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.GroupBox groupBoxAliases;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox textBoxAlias1;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox textBoxAlias2;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.TextBox textBoxAlias3;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.TextBox textBoxAlias5;
        private System.Windows.Forms.TextBox textBoxAlias4;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.TextBox textBoxCaseNumber;
        private System.Windows.Forms.GroupBox SearchGroupBox;
        private System.Windows.Forms.TextBox FirstnameTxt;
        private System.Windows.Forms.TextBox SurnameTxt;
        private System.Windows.Forms.Label GDFirstNamelabel;
        private System.Windows.Forms.Label GDSurnamelabel;
        private System.Windows.Forms.Label NationalityLabel;
        private System.Windows.Forms.TextBox PassportTextBox;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox IDTextBox;
        private System.Windows.Forms.Label IDLabel;
        private System.Windows.Forms.TextBox textBoxNationality;
        private System.Windows.Forms.TextBox textBoxCategory;
        private System.Windows.Forms.Button Closebutton;

        /// <summary>
        /// Only stores the id; no loading happens here, because InitializeComponent wires
        /// SuhBilkerInfo_Load and that runs when the form is shown.
        /// </summary>
        public SuhBilkerInfo(int pRow_ContactID)
        {
            InitializeComponent();

            mRow_ContactID = pRow_ContactID;
        }

        /// <summary>
        /// Does nothing if either argument is null, so the picture box keeps its empty designer
        /// state; hiding the "No photo" label is left to the caller.
        /// </summary>
        private void addImage(PictureBox pPictureBox, Bitmap pBitmap)
        {
            if (pPictureBox == null)
                return;
            if (pBitmap == null)
                return;
            pPictureBox.Image = (Image)pBitmap;
        }

        /// <summary>
        /// Guard order matters: both guards close the form before the wait cursor is set, so their
        /// early returns need no cursor reset.
        /// </summary>
        private void SuhBilkerInfo_Load(object sender, EventArgs e)
        {
            try
            {
                if (!SdlDB.IsConnectedToInternet())
                {
                    MessageBox.Show(this, SdlResources.getValue("strConnectInt"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }

                if (!SdlCache.Interfaces.CRSSync)
                {
                    MessageBox.Show(this, SdlResources.getValue("strRegisterSRS"), SdlResources.getValue("strResult"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;

                byte[] Array1 = null;

                // A false result leaves every field blank; the form then stays open rather than
                // closing as it does in the catch.
                if (SdlDB.PMS2WEB.DownloadContactInfo(mRow_ContactID, out Array1))
                {
                    memStream = new MemoryStream(Array1);
                    binFormatter = new BinaryFormatter();
                    // The binder is set before Deserialize so that type resolution for this
                    // payload goes through it.
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    // If the payload is some other type, this cast throws, and the outer catch
                    // reports it and closes the form.
                    mContact = (SdlContact)binFormatter.Deserialize(memStream);
                    memStream.Close();

                    // A null field becomes "" so the box shows empty text.
                    FirstnameTxt.Text = ((mContact.FirstName == null) ? "" : mContact.FirstName);
                    SurnameTxt.Text = ((mContact.LastName == null) ? "" : mContact.LastName);
                    textBoxNationality.Text = ((mContact.Nationality == null) ? "" : mContact.Nationality);
                    IDTextBox.Text = ((mContact.IdentityNumber == null) ? "" : mContact.IdentityNumber);
                    PassportTextBox.Text = ((mContact.PassPortNumber == null) ? "" : mContact.PassPortNumber);
                }

                if (mContact == null)
                {
                    Cursor.Current = Cursors.Default;
                    return;
                }

                byte[] Array2 = null;

                // If this returns false, the aliases and offence boxes stay empty and both "No
                // photo was loaded." labels stay visible.
                if (SdlDB.PMS2WEB.DownloadBilkerInfo(mRow_ContactID, out Array2))
                {
                    memStream = new MemoryStream(Array2);
                    binFormatter = new BinaryFormatter();
                    binFormatter.Binder = new LanteLio.ServiceBufferBinder();
                    mBilker = (SdlBilkers)binFormatter.Deserialize(memStream);
                    memStream.Close();

                    if (mBilker == null)
                    {
                        Cursor.Current = Cursors.Default;
                        return;
                    }

                    // The label sits inside the same group box as the picture, so it is hidden
                    // only when an image was actually set.
                    if (mBilker.Photo1 != null)
                    {
                        addImage(pictureBoxBilkerImage1, mBilker.Photo1);
                        labelNoImage1.Visible = false;
                    }

                    if (mBilker.Photo2 != null)
                    {
                        addImage(pictureBoxBilkerImage2, mBilker.Photo2);
                        labelNoImage2.Visible = false;
                    }

                    // The third argument names a property on SdlBilkers; renaming those properties
                    // requires changing these strings too.
                    textBoxAlias1.DataBindings.Add("Text", mBilker, "Alias1");
                    textBoxAlias2.DataBindings.Add("Text", mBilker, "Alias2");
                    textBoxAlias3.DataBindings.Add("Text", mBilker, "Alias3");
                    textBoxAlias4.DataBindings.Add("Text", mBilker, "Alias4");
                    textBoxAlias5.DataBindings.Add("Text", mBilker, "Alias5");
                    textBoxCaseNumber.DataBindings.Add("Text", mBilker, "CaseNumber");
                    textBoxCategory.DataBindings.Add("Text", mBilker, "Category");
                    richTextBoxOffenceDescription.DataBindings.Add("Text", mBilker, "Offence");
                }

                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                // Catches everything from both downloads and deserializations, shows the full
                // exception text, and closes the form.
                Cursor.Current = Cursors.Default;
                MessageBox.Show(this, "Error communicating to server. If the problem persists, please contact Lordalia support. \r\n\r\n" + ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing is true, and lets the base class dispose
        /// the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size layout, since minimum and maximum size are equal. It also hooks
        /// the Load handler, so removing that line stops all loading. Closebutton is both
        /// AcceptButton and DialogResult.Cancel, so clicking it or pressing Enter ends a modal
        /// showing.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxBilkerImage2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxBilkerImage1 = new System.Windows.Forms.PictureBox();
            this.groupBoxPhoto1 = new System.Windows.Forms.GroupBox();
            this.labelNoImage1 = new System.Windows.Forms.Label();
            this.groupBoxPhoto2 = new System.Windows.Forms.GroupBox();
            this.labelNoImage2 = new System.Windows.Forms.Label();
            this.groupBoxBilkers = new System.Windows.Forms.GroupBox();
            this.SearchGroupBox = new System.Windows.Forms.GroupBox();
            this.textBoxNationality = new System.Windows.Forms.TextBox();
            this.FirstnameTxt = new System.Windows.Forms.TextBox();
            this.SurnameTxt = new System.Windows.Forms.TextBox();
            this.GDFirstNamelabel = new System.Windows.Forms.Label();
            this.GDSurnamelabel = new System.Windows.Forms.Label();
            this.NationalityLabel = new System.Windows.Forms.Label();
            this.PassportTextBox = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.IDTextBox = new System.Windows.Forms.TextBox();
            this.IDLabel = new System.Windows.Forms.Label();
            this.groupBoxOffence = new System.Windows.Forms.GroupBox();
            this.textBoxCategory = new System.Windows.Forms.TextBox();
            this.textBoxCaseNumber = new System.Windows.Forms.TextBox();
            this.richTextBoxOffenceDescription = new System.Windows.Forms.RichTextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.groupBoxAliases = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.textBoxAlias1 = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.textBoxAlias2 = new System.Windows.Forms.TextBox();
            this.label22 = new System.Windows.Forms.Label();
            this.textBoxAlias3 = new System.Windows.Forms.TextBox();
            this.label23 = new System.Windows.Forms.Label();
            this.textBoxAlias5 = new System.Windows.Forms.TextBox();
            this.textBoxAlias4 = new System.Windows.Forms.TextBox();
            this.label24 = new System.Windows.Forms.Label();
            this.Closebutton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerImage1)).BeginInit();
            this.groupBoxPhoto1.SuspendLayout();
            this.groupBoxPhoto2.SuspendLayout();
            this.groupBoxBilkers.SuspendLayout();
            this.SearchGroupBox.SuspendLayout();
            this.groupBoxOffence.SuspendLayout();
            this.groupBoxAliases.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBoxBilkerImage2
            // 
            this.pictureBoxBilkerImage2.Location = new System.Drawing.Point(6, 19);
            this.pictureBoxBilkerImage2.Name = "pictureBoxBilkerImage2";
            this.pictureBoxBilkerImage2.Size = new System.Drawing.Size(265, 170);
            this.pictureBoxBilkerImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxBilkerImage2.TabIndex = 1;
            this.pictureBoxBilkerImage2.TabStop = false;
            // 
            // pictureBoxBilkerImage1
            // 
            this.pictureBoxBilkerImage1.Location = new System.Drawing.Point(6, 19);
            this.pictureBoxBilkerImage1.Name = "pictureBoxBilkerImage1";
            this.pictureBoxBilkerImage1.Size = new System.Drawing.Size(265, 170);
            this.pictureBoxBilkerImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxBilkerImage1.TabIndex = 0;
            this.pictureBoxBilkerImage1.TabStop = false;
            // 
            // groupBoxPhoto1
            // 
            this.groupBoxPhoto1.Controls.Add(this.labelNoImage1);
            this.groupBoxPhoto1.Controls.Add(this.pictureBoxBilkerImage1);
            this.groupBoxPhoto1.Location = new System.Drawing.Point(6, 319);
            this.groupBoxPhoto1.Name = "groupBoxPhoto1";
            this.groupBoxPhoto1.Size = new System.Drawing.Size(277, 195);
            this.groupBoxPhoto1.TabIndex = 5;
            this.groupBoxPhoto1.TabStop = false;
            this.groupBoxPhoto1.Text = "Main profile photo :";
            // 
            // labelNoImage1
            // 
            this.labelNoImage1.AutoSize = true;
            this.labelNoImage1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelNoImage1.Location = new System.Drawing.Point(83, 98);
            this.labelNoImage1.Name = "labelNoImage1";
            this.labelNoImage1.Size = new System.Drawing.Size(111, 13);
            this.labelNoImage1.TabIndex = 2;
            this.labelNoImage1.Text = "No photo was loaded.";
            // 
            // groupBoxPhoto2
            // 
            this.groupBoxPhoto2.Controls.Add(this.labelNoImage2);
            this.groupBoxPhoto2.Controls.Add(this.pictureBoxBilkerImage2);
            this.groupBoxPhoto2.Location = new System.Drawing.Point(289, 319);
            this.groupBoxPhoto2.Name = "groupBoxPhoto2";
            this.groupBoxPhoto2.Size = new System.Drawing.Size(277, 195);
            this.groupBoxPhoto2.TabIndex = 6;
            this.groupBoxPhoto2.TabStop = false;
            this.groupBoxPhoto2.Text = "2nd profile photo :";
            // 
            // labelNoImage2
            // 
            this.labelNoImage2.AutoSize = true;
            this.labelNoImage2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.labelNoImage2.Location = new System.Drawing.Point(83, 98);
            this.labelNoImage2.Name = "labelNoImage2";
            this.labelNoImage2.Size = new System.Drawing.Size(111, 13);
            this.labelNoImage2.TabIndex = 6;
            this.labelNoImage2.Text = "No photo was loaded.";
            // 
            // groupBoxBilkers
            // 
            this.groupBoxBilkers.Controls.Add(this.SearchGroupBox);
            this.groupBoxBilkers.Controls.Add(this.groupBoxPhoto2);
            this.groupBoxBilkers.Controls.Add(this.groupBoxOffence);
            this.groupBoxBilkers.Controls.Add(this.groupBoxPhoto1);
            this.groupBoxBilkers.Controls.Add(this.groupBoxAliases);
            this.groupBoxBilkers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBoxBilkers.Location = new System.Drawing.Point(12, 12);
            this.groupBoxBilkers.Name = "groupBoxBilkers";
            this.groupBoxBilkers.Size = new System.Drawing.Size(572, 520);
            this.groupBoxBilkers.TabIndex = 1;
            this.groupBoxBilkers.TabStop = false;
            this.groupBoxBilkers.Text = "Undesirable\'s Details";
            // 
            // SearchGroupBox
            // 
            this.SearchGroupBox.Controls.Add(this.textBoxNationality);
            this.SearchGroupBox.Controls.Add(this.FirstnameTxt);
            this.SearchGroupBox.Controls.Add(this.SurnameTxt);
            this.SearchGroupBox.Controls.Add(this.GDFirstNamelabel);
            this.SearchGroupBox.Controls.Add(this.GDSurnamelabel);
            this.SearchGroupBox.Controls.Add(this.NationalityLabel);
            this.SearchGroupBox.Controls.Add(this.PassportTextBox);
            this.SearchGroupBox.Controls.Add(this.label13);
            this.SearchGroupBox.Controls.Add(this.IDTextBox);
            this.SearchGroupBox.Controls.Add(this.IDLabel);
            this.SearchGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.SearchGroupBox.Location = new System.Drawing.Point(6, 19);
            this.SearchGroupBox.Name = "SearchGroupBox";
            this.SearchGroupBox.Size = new System.Drawing.Size(301, 152);
            this.SearchGroupBox.TabIndex = 2;
            this.SearchGroupBox.TabStop = false;
            this.SearchGroupBox.Text = "Search";
            // 
            // textBoxNationality
            // 
            this.textBoxNationality.BackColor = System.Drawing.Color.White;
            this.textBoxNationality.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxNationality.Location = new System.Drawing.Point(83, 69);
            this.textBoxNationality.Name = "textBoxNationality";
            this.textBoxNationality.ReadOnly = true;
            this.textBoxNationality.Size = new System.Drawing.Size(205, 20);
            this.textBoxNationality.TabIndex = 2;
            // 
            // FirstnameTxt
            // 
            this.FirstnameTxt.BackColor = System.Drawing.Color.White;
            this.FirstnameTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.FirstnameTxt.Location = new System.Drawing.Point(83, 17);
            this.FirstnameTxt.Name = "FirstnameTxt";
            this.FirstnameTxt.ReadOnly = true;
            this.FirstnameTxt.Size = new System.Drawing.Size(205, 20);
            this.FirstnameTxt.TabIndex = 0;
            // 
            // SurnameTxt
            // 
            this.SurnameTxt.BackColor = System.Drawing.Color.White;
            this.SurnameTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.SurnameTxt.Location = new System.Drawing.Point(83, 43);
            this.SurnameTxt.Name = "SurnameTxt";
            this.SurnameTxt.ReadOnly = true;
            this.SurnameTxt.Size = new System.Drawing.Size(205, 20);
            this.SurnameTxt.TabIndex = 1;
            // 
            // GDFirstNamelabel
            // 
            this.GDFirstNamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.GDFirstNamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GDFirstNamelabel.Location = new System.Drawing.Point(6, 16);
            this.GDFirstNamelabel.Name = "GDFirstNamelabel";
            this.GDFirstNamelabel.Size = new System.Drawing.Size(71, 20);
            this.GDFirstNamelabel.TabIndex = 188;
            this.GDFirstNamelabel.Text = "First Name :";
            this.GDFirstNamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // GDSurnamelabel
            // 
            this.GDSurnamelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.GDSurnamelabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.GDSurnamelabel.Location = new System.Drawing.Point(9, 42);
            this.GDSurnamelabel.Name = "GDSurnamelabel";
            this.GDSurnamelabel.Size = new System.Drawing.Size(68, 20);
            this.GDSurnamelabel.TabIndex = 189;
            this.GDSurnamelabel.Text = "Last Name :";
            this.GDSurnamelabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // NationalityLabel
            // 
            this.NationalityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.NationalityLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.NationalityLabel.Location = new System.Drawing.Point(6, 68);
            this.NationalityLabel.Name = "NationalityLabel";
            this.NationalityLabel.Size = new System.Drawing.Size(71, 20);
            this.NationalityLabel.TabIndex = 395;
            this.NationalityLabel.Text = "Nationality :";
            this.NationalityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PassportTextBox
            // 
            this.PassportTextBox.BackColor = System.Drawing.Color.White;
            this.PassportTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PassportTextBox.Location = new System.Drawing.Point(83, 122);
            this.PassportTextBox.Name = "PassportTextBox";
            this.PassportTextBox.ReadOnly = true;
            this.PassportTextBox.Size = new System.Drawing.Size(205, 20);
            this.PassportTextBox.TabIndex = 4;
            // 
            // label13
            // 
            this.label13.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label13.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label13.Location = new System.Drawing.Point(6, 121);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(74, 20);
            this.label13.TabIndex = 398;
            this.label13.Text = "Passport No :";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // IDTextBox
            // 
            this.IDTextBox.BackColor = System.Drawing.Color.White;
            this.IDTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.IDTextBox.Location = new System.Drawing.Point(83, 96);
            this.IDTextBox.Name = "IDTextBox";
            this.IDTextBox.ReadOnly = true;
            this.IDTextBox.Size = new System.Drawing.Size(205, 20);
            this.IDTextBox.TabIndex = 3;
            // 
            // IDLabel
            // 
            this.IDLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.IDLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.IDLabel.Location = new System.Drawing.Point(6, 94);
            this.IDLabel.Name = "IDLabel";
            this.IDLabel.Size = new System.Drawing.Size(71, 20);
            this.IDLabel.TabIndex = 396;
            this.IDLabel.Text = "Identity No :";
            this.IDLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupBoxOffence
            // 
            this.groupBoxOffence.Controls.Add(this.textBoxCategory);
            this.groupBoxOffence.Controls.Add(this.textBoxCaseNumber);
            this.groupBoxOffence.Controls.Add(this.richTextBoxOffenceDescription);
            this.groupBoxOffence.Controls.Add(this.label25);
            this.groupBoxOffence.Controls.Add(this.label27);
            this.groupBoxOffence.Controls.Add(this.label26);
            this.groupBoxOffence.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBoxOffence.Location = new System.Drawing.Point(6, 177);
            this.groupBoxOffence.Name = "groupBoxOffence";
            this.groupBoxOffence.Size = new System.Drawing.Size(475, 136);
            this.groupBoxOffence.TabIndex = 4;
            this.groupBoxOffence.TabStop = false;
            this.groupBoxOffence.Text = "Offence Details";
            // 
            // textBoxCategory
            // 
            this.textBoxCategory.BackColor = System.Drawing.Color.White;
            this.textBoxCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxCategory.Location = new System.Drawing.Point(119, 17);
            this.textBoxCategory.Name = "textBoxCategory";
            this.textBoxCategory.ReadOnly = true;
            this.textBoxCategory.Size = new System.Drawing.Size(208, 20);
            this.textBoxCategory.TabIndex = 0;
            // 
            // textBoxCaseNumber
            // 
            this.textBoxCaseNumber.BackColor = System.Drawing.Color.White;
            this.textBoxCaseNumber.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxCaseNumber.Location = new System.Drawing.Point(119, 44);
            this.textBoxCaseNumber.Name = "textBoxCaseNumber";
            this.textBoxCaseNumber.ReadOnly = true;
            this.textBoxCaseNumber.Size = new System.Drawing.Size(208, 20);
            this.textBoxCaseNumber.TabIndex = 1;
            // 
            // richTextBoxOffenceDescription
            // 
            this.richTextBoxOffenceDescription.BackColor = System.Drawing.Color.White;
            this.richTextBoxOffenceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.richTextBoxOffenceDescription.Location = new System.Drawing.Point(119, 70);
            this.richTextBoxOffenceDescription.Name = "richTextBoxOffenceDescription";
            this.richTextBoxOffenceDescription.ReadOnly = true;
            this.richTextBoxOffenceDescription.Size = new System.Drawing.Size(350, 60);
            this.richTextBoxOffenceDescription.TabIndex = 2;
            this.richTextBoxOffenceDescription.Text = "";
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label25.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label25.Location = new System.Drawing.Point(58, 20);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(55, 13);
            this.label25.TabIndex = 11;
            this.label25.Text = "Category :";
            // 
            // label27
            // 
            this.label27.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label27.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label27.Location = new System.Drawing.Point(3, 73);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(110, 31);
            this.label27.TabIndex = 14;
            this.label27.Text = "Offence Description :";
            this.label27.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label26.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label26.Location = new System.Drawing.Point(36, 47);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(77, 13);
            this.label26.TabIndex = 13;
            this.label26.Text = "Case Number :";
            // 
            // groupBoxAliases
            // 
            this.groupBoxAliases.Controls.Add(this.label20);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias1);
            this.groupBoxAliases.Controls.Add(this.label21);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias2);
            this.groupBoxAliases.Controls.Add(this.label22);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias3);
            this.groupBoxAliases.Controls.Add(this.label23);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias5);
            this.groupBoxAliases.Controls.Add(this.textBoxAlias4);
            this.groupBoxAliases.Controls.Add(this.label24);
            this.groupBoxAliases.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBoxAliases.Location = new System.Drawing.Point(313, 19);
            this.groupBoxAliases.Name = "groupBoxAliases";
            this.groupBoxAliases.Size = new System.Drawing.Size(229, 152);
            this.groupBoxAliases.TabIndex = 3;
            this.groupBoxAliases.TabStop = false;
            this.groupBoxAliases.Text = "Aliases";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label20.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label20.Location = new System.Drawing.Point(11, 20);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(44, 13);
            this.label20.TabIndex = 0;
            this.label20.Text = "Alias 1 :";
            // 
            // textBoxAlias1
            // 
            this.textBoxAlias1.BackColor = System.Drawing.Color.White;
            this.textBoxAlias1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAlias1.Location = new System.Drawing.Point(61, 17);
            this.textBoxAlias1.Name = "textBoxAlias1";
            this.textBoxAlias1.ReadOnly = true;
            this.textBoxAlias1.Size = new System.Drawing.Size(150, 20);
            this.textBoxAlias1.TabIndex = 0;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label21.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label21.Location = new System.Drawing.Point(11, 46);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(44, 13);
            this.label21.TabIndex = 2;
            this.label21.Text = "Alias 2 :";
            // 
            // textBoxAlias2
            // 
            this.textBoxAlias2.BackColor = System.Drawing.Color.White;
            this.textBoxAlias2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAlias2.Location = new System.Drawing.Point(61, 43);
            this.textBoxAlias2.Name = "textBoxAlias2";
            this.textBoxAlias2.ReadOnly = true;
            this.textBoxAlias2.Size = new System.Drawing.Size(150, 20);
            this.textBoxAlias2.TabIndex = 1;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label22.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label22.Location = new System.Drawing.Point(11, 72);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(44, 13);
            this.label22.TabIndex = 4;
            this.label22.Text = "Alias 3 :";
            // 
            // textBoxAlias3
            // 
            this.textBoxAlias3.BackColor = System.Drawing.Color.White;
            this.textBoxAlias3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAlias3.Location = new System.Drawing.Point(61, 69);
            this.textBoxAlias3.Name = "textBoxAlias3";
            this.textBoxAlias3.ReadOnly = true;
            this.textBoxAlias3.Size = new System.Drawing.Size(150, 20);
            this.textBoxAlias3.TabIndex = 2;
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label23.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label23.Location = new System.Drawing.Point(11, 99);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(44, 13);
            this.label23.TabIndex = 6;
            this.label23.Text = "Alias 4 :";
            // 
            // textBoxAlias5
            // 
            this.textBoxAlias5.BackColor = System.Drawing.Color.White;
            this.textBoxAlias5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAlias5.Location = new System.Drawing.Point(61, 122);
            this.textBoxAlias5.Name = "textBoxAlias5";
            this.textBoxAlias5.ReadOnly = true;
            this.textBoxAlias5.Size = new System.Drawing.Size(150, 20);
            this.textBoxAlias5.TabIndex = 4;
            // 
            // textBoxAlias4
            // 
            this.textBoxAlias4.BackColor = System.Drawing.Color.White;
            this.textBoxAlias4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAlias4.Location = new System.Drawing.Point(61, 96);
            this.textBoxAlias4.Name = "textBoxAlias4";
            this.textBoxAlias4.ReadOnly = true;
            this.textBoxAlias4.Size = new System.Drawing.Size(150, 20);
            this.textBoxAlias4.TabIndex = 3;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label24.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label24.Location = new System.Drawing.Point(11, 125);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(44, 13);
            this.label24.TabIndex = 8;
            this.label24.Text = "Alias 5 :";
            // 
            // Closebutton
            // 
            this.Closebutton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Closebutton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Closebutton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.Closebutton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Closebutton.Location = new System.Drawing.Point(489, 538);
            this.Closebutton.Name = "Closebutton";
            this.Closebutton.Size = new System.Drawing.Size(95, 25);
            this.Closebutton.TabIndex = 7;
            this.Closebutton.Text = "Close";
            // 
            // SuhBilkerInfo
            // 
            this.AcceptButton = this.Closebutton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(596, 567);
            this.Controls.Add(this.Closebutton);
            this.Controls.Add(this.groupBoxBilkers);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(602, 595);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(602, 595);
            this.Name = "SuhBilkerInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Undesirable\'s Info";
            this.Load += new System.EventHandler(this.SuhBilkerInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxBilkerImage1)).EndInit();
            this.groupBoxPhoto1.ResumeLayout(false);
            this.groupBoxPhoto1.PerformLayout();
            this.groupBoxPhoto2.ResumeLayout(false);
            this.groupBoxPhoto2.PerformLayout();
            this.groupBoxBilkers.ResumeLayout(false);
            this.SearchGroupBox.ResumeLayout(false);
            this.SearchGroupBox.PerformLayout();
            this.groupBoxOffence.ResumeLayout(false);
            this.groupBoxOffence.PerformLayout();
            this.groupBoxAliases.ResumeLayout(false);
            this.groupBoxAliases.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
