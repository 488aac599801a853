/*
 * Edits one reservation type in a small dialog. The type is either a new one from the database
 * server or an existing one found by ID in the cached list. Both constructors go through
 * initialise, which builds the controls, decides which fields can be edited and picks the type. It
 * also wires OK and Cancel to doSave and doCancel and binds the boxes to the type's properties.
 * doSave checks that code and description are not empty, saves through the database server and
 * reloads SdlCache.ResTypes. doCancel only reloads the cache, and both methods close the dialog.
 */
using BelraBex;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Summary description for SuhReservationTypes.
    /// </summary>
    public class SuhReservationTypes : FormTemplate
    {
        /// <summary>
        /// Stays null when the database is inactive or the requested ID is not in the cache.
        /// </summary>
        private SdlReservationType mResType;

        #region Controls
        private TextBox txtDesc;
        /// <summary>
        /// Bound to the type's Code property. doSave refuses an empty Code with a message and puts
        /// focus back here.
        /// </summary>
        private TextBox txtName;
        private Label lblDesc;
        private Label lblName;
        private CheckBox chbIsActive;
        private FennolioOkCancel FennolioOkCancel;
        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private CheckBox chbIsComp;

        /// <summary>
        /// -1 asks for a new, empty reservation type.
        /// </summary>
        public SuhReservationTypes()
        {
            this.initialise(-1);
        }

        /// <summary>
        /// Looks up pResTypeID in the cached list. If nothing matches, the fields stay unbound and
        /// OK or Cancel just closes the dialog.
        /// </summary>
        public SuhReservationTypes(int typeID, int pResTypeID)
        {
            this.initialise(pResTypeID);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtDesc = new System.Windows.Forms.TextBox();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.chbIsActive = new System.Windows.Forms.CheckBox();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.chbIsComp = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtDesc
            // 
            this.txtDesc.Location = new System.Drawing.Point(97, 50);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(250, 20);
            this.txtDesc.TabIndex = 66;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(97, 20);
            this.txtName.MaxLength = 15;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(165, 20);
            this.txtName.TabIndex = 65;
            // 
            // lblDesc
            // 
            this.lblDesc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDesc.Location = new System.Drawing.Point(2, 50);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(94, 20);
            this.lblDesc.TabIndex = 68;
            this.lblDesc.Text = "Description :";
            this.lblDesc.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblName
            // 
            this.lblName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblName.Location = new System.Drawing.Point(2, 20);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(94, 20);
            this.lblName.TabIndex = 67;
            this.lblName.Text = "Name :";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // chbIsActive
            // 
            this.chbIsActive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Right)));
            this.chbIsActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbIsActive.ForeColor = System.Drawing.Color.Red;
            this.chbIsActive.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbIsActive.Location = new System.Drawing.Point(310, 20);
            this.chbIsActive.Name = "chbIsActive";
            this.chbIsActive.Size = new System.Drawing.Size(70, 20);
            this.chbIsActive.TabIndex = 64;
            this.chbIsActive.Text = "Is Active";
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(205, 149);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 63;
            // 
            // chbIsComp
            // 
            this.chbIsComp.Location = new System.Drawing.Point(95, 80);
            this.chbIsComp.Name = "chbIsComp";
            this.chbIsComp.Size = new System.Drawing.Size(155, 25);
            this.chbIsComp.TabIndex = 69;
            this.chbIsComp.Text = "Is Complimentary";
            // 
            // SuhReservationTypes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(382, 183);
            this.Controls.Add(this.chbIsComp);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.chbIsActive);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SuhReservationTypes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reservation Types";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Methods

        #region Initialization

        /// <summary>
        /// Both constructors call InitializeComponent only through here. When the database is
        /// inactive, this returns before the OK and Cancel handlers are wired.
        /// </summary>
        private void initialise(int pResTypeID)
        {
            // This runs first so the controls exist before any Enabled flag or binding below uses
            // them. When the database is inactive, the dialog still opens with the designer's
            // empty, editable fields.
            this.InitializeComponent();

            if (!SdlDB.Active)
            {
                return;
            }

            // IDs 0 to 999 keep their name and description read-only. New types (negative ID) and
            // IDs from 1000 up can be edited.
            if (pResTypeID >= 0 && pResTypeID < 1000)
            {
                // Only the name and description are locked. The active check box stays editable
                // for every ID.
                this.txtName.Enabled = this.txtDesc.Enabled = false;
            }
            else
            {
                this.txtName.Enabled = this.txtDesc.Enabled = true;
            }

            // Any negative ID asks the database server for a new type, not only the -1 from the
            // parameterless constructor.
            if (pResTypeID < 0)
            {
                //New Reservation
                this.mResType = SdlDB.DBServer.LoadReservationType();
            }
            else
            {
                //Editing Existing type
                if (SdlCache.ResTypes != null)
                {
                    // Linear search where the first match wins. A null cache or no match leaves
                    // mResType null.
                    foreach (SdlReservationType type in SdlCache.ResTypes)
                    {
                        if (type.ReservationTypeID == pResTypeID)
                        {
                            this.mResType = type;
                            break;
                        }
                    }
                }
            }

            // The complimentary flag cannot be changed for type 1, or when no type was loaded.
            this.chbIsComp.Enabled = (this.mResType != null && this.mResType.ReservationTypeID != 1);

            // event handlers
            this.FennolioOkCancel.mOKFunc += this.doSave;
            // initialise runs once per dialog, so each delegate gets one subscription from here.
            this.FennolioOkCancel.mCancelFunc += this.doCancel;

            // Enter and Escape now click the OK and Cancel buttons of FennolioOkCancel.
            this.AcceptButton = this.FennolioOkCancel.OKButton;
            this.CancelButton = this.FennolioOkCancel.CancelButton;

            // Handlers are wired before this check, so OK and Cancel still close the dialog when
            // no type was loaded.
            if (this.mResType == null)
            {
                // Past this point, the fields stay unbound and the text validators below are not
                // set up.
                return;
            }

            #region Databinding
            // Bindings write edits straight into mResType, which doSave then checks and saves.
            this.txtName.DataBindings.Add(
                                          "Text",
                                          this.mResType,
                                          "Code");
            this.txtDesc.DataBindings.Add(
                                          "Text",
                                          this.mResType,
                                          "Description");
            this.chbIsActive.DataBindings.Add(
                                              "Checked",
                                              this.mResType,
                                              "IsActive");
            // chbIsComp stays bound even when it is disabled for type 1, so it still shows that
            // type's stored flag.
            this.chbIsComp.DataBindings.Add(
                                              "Checked",
                                              this.mResType,
                                              "IsComplimentary");

            this.txtName.Focus();

            // Limits each field to its database column length and to the listed allowed
            // characters.
            FennolioValidateText.initialise(
                                   this.txtName,
                                   SdlCache.UIColumnLength(
                                                    "SdlReservationTypes",
                                                    "Code"),
                                   "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                   false);
            // The description allows a wider set of characters than the code, including quotes,
            // brackets, currency signs and more punctuation.
            FennolioValidateText.initialise(
                                   this.txtDesc,
                                   SdlCache.UIColumnLength(
                                                    "SdlReservationTypes",
                                                    "Description"),
                                   "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü",
                                   false);
            #endregion
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// An empty code or description keeps the dialog open with focus on that field. After the
        /// save attempt the cached list is reloaded. The dialog closes whether or not the save
        /// succeeded.
        /// </summary>
        private void doSave()
        {
            // With no type loaded, OK skips validation and saving and just closes the dialog.
            if (this.mResType != null)
            {
                if (this.mResType.Code.Length <= 0)
                {
                    MessageBox.Show(
                        this,
                        SdlResources.getValue("strMayNotEmpty"),
                        SdlResources.getValue("strResTypes"));
                    this.txtName.Focus();
                    return;
                }

                // This is checked only after the code passes, so at most one message appears per
                // press of OK.
                if (this.mResType.Description.Length <= 0)
                {
                    MessageBox.Show(
                        this,
                        SdlResources.getValue("strDescNotEmpty"),
                        SdlResources.getValue("strResTypes"));
                    this.txtDesc.Focus();
                    return;
                }

                // Passed by ref, so the server can hand back a changed type object in mResType.
                SdlDB.DBServer.SaveReservationType(ref this.mResType);
                // Reloading the cached list after the save refreshes it from the database.
                SdlCache.ResTypes = SdlDB.DBServer.LoadAllResTypes();
            }
            this.Close();
        }

        private void doCancel()
        {
            // Cancel reloads the cached list too, but only when a type was loaded. With none, no
            // field was bound, so nothing could have changed.
            if (this.mResType != null)
            {
                SdlCache.ResTypes = SdlDB.DBServer.LoadAllResTypes();
            }
            this.Close();
        }
        #endregion

        #endregion
    }
}
