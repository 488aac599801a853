/*
 * Hosts a FennolioProducType editor above OK and Cancel buttons. Each constructor first builds the
 * form. If the database is active, it then wires the buttons and hands the editor either an ID
 * pair with a ProductTypeTypes kind or an existing SdhProductType. OK closes the dialog only when
 * the editor's Save succeeds, and it reloads SdlCache.ProductTypes first. Cancel also reloads that
 * cache, then closes the editor and the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using WelroVex;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    #region Class SuhProductType
    /// <summary>
    /// Dialog that edits a product category, or a room type in the hotel edition, through the
    /// embedded FennolioProducType control.
    /// </summary>
    public class SuhProductType : FormTemplate
    {
        #region Windows Form Designer generated fields
        private WelroVex.FennolioOkCancel FennolioOkCancel;
        private WelroVex.FennolioProducType FennolioProducType;
        /// <summary>
        /// Reads the name currently selected in the embedded editor, so a caller can read the
        /// choice after the dialog closes.
        /// </summary>
        public string SelectedText
        {
            get { return FennolioProducType.SelectedName; }
        }
        /// <summary>
        /// Set only through the three-argument constructor; the other constructors leave it false.
        /// </summary>
        private bool mEnforceStorageArea;
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructors

        public SuhProductType()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Passes -1 for both IDs with the Category kind, and keeps the title that comes from
            // the resources.
            initialise(-1, -1, false, ProductTypeTypes.Category);
        }

        public SuhProductType(int pID, int pTypeID)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The kind depends on the running app: Room under App.Suh_Vin and Product otherwise,
            // while the title is "Room Type Properties" in both cases.
            initialise(pID, pTypeID, false, SdlDB.CurrentApp == App.Suh_Vin ? ProductTypeTypes.Room : ProductTypeTypes.Product);
            Text = "Room Type Properties";
        }

        public SuhProductType(int pID, int pTypeID, bool pEnforceStorageArea)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Uses the same Category kind as the parameterless constructor, but with the given IDs
            // and storage-area flag.
            initialise(pID, pTypeID, pEnforceStorageArea, ProductTypeTypes.Category);
            Text = "Category Properties";
        }

        /// <summary>
        /// Shared setup for the three ID-based constructors; it returns early when the database is
        /// inactive, leaving the buttons unwired and the editor uninitialised.
        /// </summary>
        private void initialise( int pID, int pTypeID, bool pEnforceStorageArea, ProductTypeTypes prodType)
        {
            if (!SdlDB.Active)
                return;

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
            FennolioOkCancel.Changed = false;
            // Maps the Enter and Esc keys to the embedded OK and Cancel buttons.
            AcceptButton = FennolioOkCancel.OKButton;
            CancelButton = FennolioOkCancel.CancelButton;
            mEnforceStorageArea = pEnforceStorageArea;
            FennolioProducType.initialise(pID, pTypeID, prodType);
        }

        /// <summary>
        /// Edits an object the caller already holds instead of looking one up by ID; it repeats the
        /// button wiring from initialise but leaves mEnforceStorageArea false and keeps the
        /// resource title.
        /// </summary>
        public SuhProductType(SdhProductType pType)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            if (!SdlDB.Active)
                return;
            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.OK_Clicked);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(this.Cancel_Clicked);
            FennolioOkCancel.Changed = false;
            AcceptButton = FennolioOkCancel.OKButton;
            CancelButton = FennolioOkCancel.CancelButton;
            FennolioProducType.initialise(pType);
        }
        #endregion

        #region Dispose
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
        #endregion

        #region Designer generated form editor
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhProductType));
            this.FennolioProducType = new WelroVex.FennolioProducType();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.SuspendLayout();
            // 
            // FennolioProducType
            // 
            resources.ApplyResources(this.FennolioProducType, "FennolioProducType");
            this.FennolioProducType.Name = "FennolioProducType";
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            // 
            // SuhProductType
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.FennolioProducType);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhProductType";
            this.ResumeLayout(false);

        }
        #endregion

        #region FennolioOkCancel events
        private void OK_Clicked()
        {
            // When Save returns false the form stays open so the user can correct the entry.
            if (FennolioProducType.Save())
            {
                SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
                Close();
            }
        }

        private void Cancel_Clicked()
        {
            // The cache is reloaded on cancel as well, so the cached list is replaced by the
            // server's copy even though nothing was saved.
            SdlCache.ProductTypes = SdlDB.DBServer.LoadAllProductTypes1();
            // The editor is closed before the form itself.
            FennolioProducType.Close();
            Close();
        }
        #endregion

    }
    #endregion
}
