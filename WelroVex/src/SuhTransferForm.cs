/*
 * Dialog for picking another current reservation in the same group and venue; the caller reads the
 * choice from SelectedReservationAccountID once the dialog closes. The parameterised constructor
 * stores the reservation to leave out and the group ID, and hooks SendReservation and CloseForm to
 * the OK and Cancel callbacks of the FennolioOkCancel control. It fills the list only when
 * pIsReservation is true. OK takes the ID from the focused item's Tag and closes; Cancel sets it
 * to -1 and closes. With the database inactive, the constructor returns before hooking the
 * callbacks or loading anything.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhTransferForm.
	/// </summary>
	public class SuhTransferForm : FormTemplate
	{
		/// <summary>
		/// The caller's own reservation, left out of the list; it is not the selection result.
		/// </summary>
		private int mResAccID =-1;
		/// <summary>
		/// Selection result: -1 until OK picks an item, and set back to -1 by Cancel.
		/// </summary>
		private int mReservationAccountID=-1;
		private int mGroupResID = -1;
		private string mAccountName="";
		private bool mIsReservation;
		private FennolioOkCancel FennolioOkCancel;
		private ListView ReservationlistView;
		private ColumnHeader ResIDHeader;
		private ColumnHeader ProdNameHeader;
		private ColumnHeader LastNameHeader;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public int SelectedReservationAccountID
		{
			get{return mReservationAccountID;}
		}

		public string SelectedAccountName
		{
			get{return mAccountName;}
		}

		public int SelectedGroupResID
		{
			get{return mGroupResID;}
		}
		
		public SuhTransferForm()
		{
			InitializeComponent();

			// This constructor hooks no OK or Cancel callbacks and loads no list.
			mResAccID=-1;
			mGroupResID = -1;
			mAccountName="";
			mIsReservation=false;
		}


		public SuhTransferForm(int pResAccID, bool pIsReservation, int pGroupResID)
		{
			InitializeComponent();

			if(!SdlDB.Active){return;}

			FennolioOkCancel.mOKFunc	+= new FennolioOkCancel.FennolioOkCancelClickFunc(SendReservation);
			FennolioOkCancel.mCancelFunc+= new FennolioOkCancel.FennolioOkCancelClickFunc(CloseForm);
			mResAccID=pResAccID;
			mGroupResID = pGroupResID;
			
			// When false, the list is hidden and SendReservation ignores OK, so only Cancel closes
			// the form.
			mIsReservation=pIsReservation;
			if(mIsReservation)
			{
				loadReservations();
				ReservationlistView.Visible=true;
			}
			else
			{
				ReservationlistView.Visible=false;
			}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhTransferForm));
			this.ReservationlistView = new System.Windows.Forms.ListView();
			this.ResIDHeader = new System.Windows.Forms.ColumnHeader();
			this.ProdNameHeader = new System.Windows.Forms.ColumnHeader();
			this.LastNameHeader = new System.Windows.Forms.ColumnHeader();
			this.FennolioOkCancel = new WelroVex.FennolioOkCancel();
			this.SuspendLayout();
			// 
			// ReservationlistView
			// 
			this.ReservationlistView.AllowColumnReorder = true;
			resources.ApplyResources(this.ReservationlistView, "ReservationlistView");
			this.ReservationlistView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ResIDHeader,
            this.ProdNameHeader,
            this.LastNameHeader});
			this.ReservationlistView.FullRowSelect = true;
			this.ReservationlistView.GridLines = true;
			this.ReservationlistView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.ReservationlistView.HideSelection = false;
			this.ReservationlistView.MultiSelect = false;
			this.ReservationlistView.Name = "ReservationlistView";
			this.ReservationlistView.UseCompatibleStateImageBehavior = false;
			this.ReservationlistView.View = System.Windows.Forms.View.Details;
			// 
			// ResIDHeader
			// 
			resources.ApplyResources(this.ResIDHeader, "ResIDHeader");
			// 
			// ProdNameHeader
			// 
			resources.ApplyResources(this.ProdNameHeader, "ProdNameHeader");
			// 
			// LastNameHeader
			// 
			resources.ApplyResources(this.LastNameHeader, "LastNameHeader");
			// 
			// FennolioOkCancel
			// 
			resources.ApplyResources(this.FennolioOkCancel, "FennolioOkCancel");
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			// 
			// SuhTransferForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.FennolioOkCancel);
			this.Controls.Add(this.ReservationlistView);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "SuhTransferForm";
			this.ResumeLayout(false);

		}
		#endregion

		private void loadReservations()
		{

			int i=0;
			int id=0;
			try
			{
				string sql ="SELECT R.ReservationID, P.Name, C.Lastname FROM SdReservations R INNER JOIN " + SdlCache.GetSharedTableName("SdContacts") + " C ON R.ContactID=C.ContactID INNER JOIN SdlProducts P ON R.ProductID=P.ProductID";
				// Keeps rows in group mGroupResID other than mResAccID, then narrows to current
				// status and the active venue.
				sql+= " WHERE R.ReservationID<>" + mResAccID +" AND R.Group_ReservationID=" + mGroupResID;
				sql+=" AND R.ReservationStatusID=" + (int)Enums.ReservationStatuses.Current;
				sql+=" AND R.VenueID=" + SdlCache.ActiveVenueID;


				DataTable dataTable=SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(sql));
				ReservationlistView.BeginUpdate();
				ReservationlistView.Items.Clear();
				foreach (DataRow row in dataTable.Rows)
				{
					// The first column is the ReservationID, which each row's text and Tag hold.
					id=SdlDB.SQLGetId(row[0]);
					// Text and Tag both hold the ReservationID; the image index is the row
					// position.
					ListViewItem item=new ListViewItem(id.ToString(),i);
					// An empty name or last name becomes a single space, so every row gets all
					// three columns.
					if(SdlDB.SQLGetString(row[1])=="")
					{
						item.SubItems.Add(" ");
					}
					else
					{
						item.SubItems.Add(SdlDB.SQLGetString(row[1]).Trim());
					}
				
					if(SdlDB.SQLGetString(row[2])=="")
					{
						item.SubItems.Add(" ");
					}
					else
					{
						item.SubItems.Add(SdlDB.SQLGetString(row[2]).Trim());
					}
					item.Tag=id;
					ReservationlistView.Items.Add(item);
					i++;
				}
				ReservationlistView.EndUpdate();

			}
			catch(Exception e)
			{
				// Any failure in the query or while filling the list is rethrown with this message
				// and the cause attached.
				throw new Exception("Could not load reservation details", e);
			}
	
		}

		private void SendReservation()
		{
			if(mIsReservation)
			{
				if(ReservationlistView.SelectedItems.Count>0)
				{

					mAccountName="";
					// The Tag is the boxed ReservationID that loadReservations stored, so the int
					// cast matches it.
					mReservationAccountID=(int)ReservationlistView.FocusedItem.Tag;
					Close();
				}
				else
				{
					// With nothing selected, the form stays open after the message.
					MessageBox.Show(this, SdlResources.getValue("strFirstSelRes"), "Semper", MessageBoxButtons.OK,  MessageBoxIcon.Information);
				}
			}
		}

		private void CloseForm()
		{
			mAccountName="";
			mReservationAccountID=-1;
			Close();
		}
	}
}
