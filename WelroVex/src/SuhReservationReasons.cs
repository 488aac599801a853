/*
 * A dialog that adds or edits one reservation reason. The description text box and the Is Active
 * check box are data-bound to an SdlReservationReason, and OK saves it through SdlDB.DBServer and
 * reloads the reason list held in SdlCache. initialise chooses the object: a new one from
 * LoadReservationReason when the ID is zero or less, otherwise the cached entry whose
 * ReservationReasonID matches.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhReservationReasons.
	/// </summary>
	public class SuhReservationReasons : JalvaVel.FormTemplate
	{
		#region Attributes & Objects

		/// <summary>
		/// Stays null when an ID is given but not found in the cache. In that case nothing is bound
		/// and OK simply closes the dialog.
		/// </summary>
		private SdlReservationReason	mResReason;
		private SdlReservationReasons	mResReasons;
		
		private TextBox txtDesc;
		private Label lblDesc;
        private CheckBox chbIsActive;
        private FennolioOkCancel FennolioOkCancel;
		private System.ComponentModel.Container components = null;

		#endregion
		#region Constructors
		public SuhReservationReasons() { initialise(-1); }

		public SuhReservationReasons(int reasonId, int pResReasonID){ initialise(pResReasonID); }

		private void initialise(int pResReasonID)
		{
			mResReason=null;

			// Fills the shared cache on first use, because the edit lookup below searches it.
			if(SdlCache.ReservationReasons==null)
			{
				SdlCache.ReservationReasons = SdlDB.DBServer.LoadAllReservationReasons();
			}

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Without an active database the method returns before the OK and Cancel handlers are
			// wired and before any binding is made.
			if(!SdlDB.Active)
			{
				return;
			}
				
			//		
			// Do not allow main reasons to be changed
			//		
			if (pResReasonID>0 && pResReasonID<1000)
			{
				txtDesc.Enabled = false;
			}
			else
			{
				txtDesc.Enabled = true;
			}

			if(pResReasonID<=0)
			{
				// Add
				mResReason=SdlDB.DBServer.LoadReservationReason();
			}
			else
			{
				// Edit
				foreach(SdlReservationReason RR in SdlCache.ReservationReasons)
				{
					if(RR.ReservationReasonID == pResReasonID)
					{
						mResReason = RR;
						break;
					}
				}
			}

            FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(doSave);
            FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(doCancel);

			this.AcceptButton = FennolioOkCancel.OKButton;
            this.CancelButton = FennolioOkCancel.CancelButton;

			if (mResReason==null)
				return;

			txtDesc.DataBindings.Add("Text",mResReason,"Description");				
			chbIsActive.DataBindings.Add("Checked",mResReason,"IsActive");	
			txtDesc.Focus();

            // Limits the text box to the column's UI length and to the listed characters.
            FennolioValidateText.initialise(txtDesc, SdlCache.UIColumnLength("SdlReservationReasons", "Description"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);

		}

		#endregion
		#region Dispose

		/// <summary> Clean up any resources being used. </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		#region InitializeComponent
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDesc = new System.Windows.Forms.TextBox();
            this.lblDesc = new System.Windows.Forms.Label();
            this.chbIsActive = new System.Windows.Forms.CheckBox();
            this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
            this.SuspendLayout();
            // 
            // txtDesc
            // 
            this.txtDesc.Location = new System.Drawing.Point(81, 32);
            this.txtDesc.Name = "txtDesc";
            this.txtDesc.Size = new System.Drawing.Size(250, 20);
            this.txtDesc.TabIndex = 1;
            // 
            // lblDesc
            // 
            this.lblDesc.AutoSize = true;
            this.lblDesc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblDesc.Location = new System.Drawing.Point(9, 35);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new System.Drawing.Size(66, 13);
            this.lblDesc.TabIndex = 68;
            this.lblDesc.Text = "Description :";
            this.lblDesc.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chbIsActive
            // 
            this.chbIsActive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.chbIsActive.ForeColor = System.Drawing.Color.Red;
            this.chbIsActive.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.chbIsActive.Location = new System.Drawing.Point(243, 6);
            this.chbIsActive.Name = "chbIsActive";
            this.chbIsActive.Size = new System.Drawing.Size(88, 20);
            this.chbIsActive.TabIndex = 0;
            this.chbIsActive.Text = "Is Active";
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(158, 58);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 2;
            // 
            // SuhReservationReasons
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(340, 94);
            this.Controls.Add(this.txtDesc);
            this.Controls.Add(this.lblDesc);
            this.Controls.Add(this.chbIsActive);
            this.Controls.Add(this.FennolioOkCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(346, 122);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(346, 122);
            this.Name = "SuhReservationReasons";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Reservation Reasons";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
        #region Getters And Setters

		#endregion
        #region Save & Cancel Functions

        private void doSave()
		{
			if(mResReason !=null)
			{
				// An empty description shows a message and keeps the dialog open, with focus back
				// on the text box.
				if (mResReason.Description.Length <= 0)
				{
					MessageBox.Show(this,SdlResources.getValue("strDescNotEmpty"),SdlResources.getValue("strResReasons"));
                    txtDesc.Focus();
					return;
				}

				// The cache is reloaded only after a successful save, but the dialog closes either
				// way.
				if(SdlDB.DBServer.SaveReservationReason(ref mResReason))
				{
					SdlCache.ReservationReasons = SdlDB.DBServer.LoadAllReservationReasons();
				}
			}
			Close();
		}

		private void doCancel()
		{
			Close();
		}

		#endregion
    }
}
