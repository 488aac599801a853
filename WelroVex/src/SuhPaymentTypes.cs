/*
 * Edits one payment type in a small fixed-size dialog. Both constructors funnel into initialise,
 * which loads the record, binds the form's text boxes and check boxes to its properties, and hooks
 * the OK/Cancel control to doSave and doCancel. Because of the data bindings, edits land directly
 * in mPaymentType, so doSave only checks the name and hands that object to the database before
 * refreshing the cache.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace WelroVex {
    public class SuhPaymentTypes : JalvaVel.FormTemplate {
        /// <summary>
        /// Bound target for every editor control; stays null when the database is inactive or no
        /// cached entry matches the requested ID.
        /// </summary>
        BelraBex.SdlPaymentType mPaymentType = null;

        private FennolioOkCancel FennolioOkCancel;
        private CheckBox IsActiveCheckBox;
        private TextBox DescTextBox;
        private TextBox NameTextBox;
        private Label DescLabel;
        private Label NameLabel;
        private CheckBox DispSelectionCheckBox;
        private CheckBox POSSelectableCheckBox;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
		/// <summary>
		/// Public constructor for new Payment Types (an id of -1)
		/// </summary>
		public SuhPaymentTypes()
		{
			initialise(-1);
		}

		/// <summary>
		/// Constructor for existing Payment types
		/// </summary>
		/// <param name="paymentTypeID">Unique Type ID</param>
		public SuhPaymentTypes(int dummy, int paymentTypeID)
		{
			initialise(paymentTypeID);
		}

		private void initialise(int paymentTypeID)
		{
            InitializeComponent();

            // Without an active database the form keeps only its designer layout, with no record,
            // no bindings and no OK/Cancel handlers.
            if (!SdlDB.Active)
                return;

			if (paymentTypeID <= 0) 	// New Payment Type
				mPaymentType = SdlDB.DBServer.LoadPaymentType();
			else 								// Existing Payment Type
			{
                // The cache is reloaded before searching, so the lookup sees the current list; if
                // nothing matches, mPaymentType stays null.
                SdlCache.Payments = SdlDB.DBServer.LoadAllPaymentTypes();
                foreach (BelraBex.SdlPaymentType payType in SdlCache.Payments)
                    if (payType.PaymentTypeID == paymentTypeID)
                    {
                        mPaymentType = payType;
                        break;
                    }
				// For an existing type, only the Display for Selection and POS Selectable boxes
				// stay editable.
				IsActiveCheckBox.Enabled = NameTextBox.Enabled = DescTextBox.Enabled = false;
			}

            // Handlers are attached before the null check below, so OK and Cancel still close the
            // form when no record was found.
            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(doSave);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(doCancel);

            this.AcceptButton = FennolioOkCancel.OKButton;
            this.CancelButton = FennolioOkCancel.CancelButton;

			if (mPaymentType == null) 
                return;

            NameTextBox.DataBindings.Add("Text", mPaymentType, "Name");
			DescTextBox.DataBindings.Add("Text", mPaymentType, "Description");
			IsActiveCheckBox.DataBindings.Add("Checked", mPaymentType, "IsActive");
            DispSelectionCheckBox.DataBindings.Add("Checked", mPaymentType, "DispSelection");
            POSSelectableCheckBox.DataBindings.Add("Checked", mPaymentType, "PosSelectable");

            // IDs 1 and 2 lock the POS Selectable box, and 16 locks both selection boxes; the
            // bound values still come from the record.
            if ((paymentTypeID == 1) || (paymentTypeID == 2))
                POSSelectableCheckBox.Enabled = false;

            if (paymentTypeID == 16)
            {
                POSSelectableCheckBox.Enabled = false;
                DispSelectionCheckBox.Enabled = false;
            }

			NameTextBox.Focus();

            // Limits each text box to the length the cache reports for its column and to the
            // listed characters.
            FennolioValidateText.initialise(NameTextBox, SdlCache.UIColumnLength("SdlPaymentTypes", "Name"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            FennolioValidateText.initialise(DescTextBox, SdlCache.UIColumnLength("SdlPaymentTypes", "Description"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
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
			this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
			this.IsActiveCheckBox = new System.Windows.Forms.CheckBox();
			this.DescTextBox = new System.Windows.Forms.TextBox();
			this.NameTextBox = new System.Windows.Forms.TextBox();
			this.DescLabel = new System.Windows.Forms.Label();
			this.NameLabel = new System.Windows.Forms.Label();
			this.DispSelectionCheckBox = new System.Windows.Forms.CheckBox();
			this.POSSelectableCheckBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// FennolioOkCancel
			// 
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Location = new System.Drawing.Point(180, 85);
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
			this.FennolioOkCancel.TabIndex = 3;
			// 
			// IsActiveCheckBox
			// 
			this.IsActiveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.IsActiveCheckBox.ForeColor = System.Drawing.Color.Red;
			this.IsActiveCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.IsActiveCheckBox.Location = new System.Drawing.Point(280, 5);
			this.IsActiveCheckBox.Name = "IsActiveCheckBox";
			this.IsActiveCheckBox.Size = new System.Drawing.Size(70, 20);
			this.IsActiveCheckBox.TabIndex = 1;
			this.IsActiveCheckBox.Text = "Is Active";
			// 
			// DescTextBox
			// 
			this.DescTextBox.Location = new System.Drawing.Point(100, 30);
			this.DescTextBox.Name = "DescTextBox";
			this.DescTextBox.Size = new System.Drawing.Size(250, 20);
			this.DescTextBox.TabIndex = 2;
			// 
			// NameTextBox
			// 
			this.NameTextBox.Location = new System.Drawing.Point(100, 5);
			this.NameTextBox.MaxLength = 15;
			this.NameTextBox.Name = "NameTextBox";
			this.NameTextBox.Size = new System.Drawing.Size(165, 20);
			this.NameTextBox.TabIndex = 0;
			// 
			// DescLabel
			// 
			this.DescLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DescLabel.Location = new System.Drawing.Point(5, 30);
			this.DescLabel.Name = "DescLabel";
			this.DescLabel.Size = new System.Drawing.Size(94, 20);
			this.DescLabel.TabIndex = 63;
			this.DescLabel.Text = "Description :";
			this.DescLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// NameLabel
			// 
			this.NameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.NameLabel.Location = new System.Drawing.Point(5, 5);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(94, 20);
			this.NameLabel.TabIndex = 62;
			this.NameLabel.Text = "Name :";
			this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DispSelectionCheckBox
			// 
			this.DispSelectionCheckBox.Checked = true;
			this.DispSelectionCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.DispSelectionCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.DispSelectionCheckBox.ForeColor = System.Drawing.Color.Red;
			this.DispSelectionCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.DispSelectionCheckBox.Location = new System.Drawing.Point(29, 56);
			this.DispSelectionCheckBox.Name = "DispSelectionCheckBox";
			this.DispSelectionCheckBox.Size = new System.Drawing.Size(145, 20);
			this.DispSelectionCheckBox.TabIndex = 64;
			this.DispSelectionCheckBox.Text = "Display for Selection";
			// 
			// POSSelectableCheckBox
			// 
			this.POSSelectableCheckBox.Checked = true;
			this.POSSelectableCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.POSSelectableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.POSSelectableCheckBox.ForeColor = System.Drawing.Color.Red;
			this.POSSelectableCheckBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.POSSelectableCheckBox.Location = new System.Drawing.Point(205, 56);
			this.POSSelectableCheckBox.Name = "POSSelectableCheckBox";
			this.POSSelectableCheckBox.Size = new System.Drawing.Size(145, 20);
			this.POSSelectableCheckBox.TabIndex = 65;
			this.POSSelectableCheckBox.Text = "POS Selectable";
			// 
			// SuhPaymentTypes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(364, 122);
			this.Controls.Add(this.POSSelectableCheckBox);
			this.Controls.Add(this.DispSelectionCheckBox);
			this.Controls.Add(this.DescTextBox);
			this.Controls.Add(this.NameTextBox);
			this.Controls.Add(this.DescLabel);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.IsActiveCheckBox);
			this.Controls.Add(this.FennolioOkCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(370, 151);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(370, 151);
			this.Name = "SuhPaymentTypes";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Payment Types";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void doSave()
		{
			if (mPaymentType != null)
			{
				// An empty name shows a message and returns without closing, leaving focus on the
				// name box.
				if (mPaymentType.Name.Length <= 0) 
				{
					MessageBox.Show(this, SdlResources.getValue("strMayNotEmpty"), SdlResources.getValue("strPayType"));
					NameTextBox.Focus();
					return;
				}
				// Passing by ref lets the save replace the object. Only a successful save reloads
				// the cache, but the form closes either way.
				if (SdlDB.DBServer.SavePaymentType(ref mPaymentType)) 
                    SdlCache.Payments = SdlDB.DBServer.LoadAllPaymentTypes();
			}
			this.Close();
		}

		private void doCancel()
		{   
            this.Close();
		}
	}
}
