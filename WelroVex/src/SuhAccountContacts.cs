/*
 * Lists the contacts of one account in a single-column list and lets the user pick one, whose ID
 * the caller reads from ContactID once the dialog closes. The constructor builds the controls and
 * fills the list through searchContacts. Selection changes enable or disable Select. Select and a
 * double-click both read the ID from the selected item's tag and close the dialog only for a
 * positive ID. Close resets the ID to -1.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

using JalvaVel;
using BelraBex;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	/// <summary>
	/// Summary description for SuhAccountContacts.
	/// </summary>
	public partial class SuhAccountContacts : FormTemplate
	{		
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ListView ContactListView;
		private System.Windows.Forms.Button SelectButton;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// -1 until a contact is chosen, and -1 again when the dialog is closed with the Close
		/// button.
		/// </summary>
		public int ContactID
		{
			get
			{
				return mContactID;
			}
		}
		private int mContactID = -1;
		public SuhAccountContacts(int pAccountID)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The list is filled only after InitializeComponent, because searchContacts uses
			// ContactListView and SelectButton.
			searchContacts(pAccountID);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhAccountContacts));
            this.ContactListView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.CloseButton = new System.Windows.Forms.Button();
            this.SelectButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ContactListView
            // 
            resources.ApplyResources(this.ContactListView, "ContactListView");
            this.ContactListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.ContactListView.FullRowSelect = true;
            this.ContactListView.GridLines = true;
            this.ContactListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.ContactListView.HideSelection = false;
            this.ContactListView.MultiSelect = false;
            this.ContactListView.Name = "ContactListView";
            this.ContactListView.Tag = "";
            this.ContactListView.UseCompatibleStateImageBehavior = false;
            this.ContactListView.View = System.Windows.Forms.View.Details;
            this.ContactListView.SelectedIndexChanged += new System.EventHandler(this.ContactListView_SelectedIndexChanged);
            this.ContactListView.DoubleClick += new System.EventHandler(this.ContactListView_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SelectButton
            // 
            resources.ApplyResources(this.SelectButton, "SelectButton");
            this.SelectButton.Name = "SelectButton";
            this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // SuhAccountContacts
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label2);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.SelectButton);
            this.Controls.Add(this.ContactListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SuhAccountContacts";
            this.ResumeLayout(false);

		}
		#endregion		
		
		/// <summary>
		/// An account ID of 0 or below gives an empty list. A single contact is pre-selected; the
		/// selection change then enables Select, so one click confirms.
		/// </summary>
		public void searchContacts(int pAccountID)
		{
			// BeginUpdate and EndUpdate bracket the rebuild so the list redraws once, and Clear
			// drops any items from an earlier call.
			ContactListView.BeginUpdate();
			ContactListView.Items.Clear();

			if (pAccountID > 0)
			{
				List<SdlContact> lContacts = SdlDB.DBServer.GetAccountContacts(pAccountID);
				if (lContacts.Count > 0)
				{
					foreach (SdlContact lContact in lContacts)
					{
						ListViewItem lItem = new ListViewItem(SdlCache.DisplayName(lContact));
						
						// The tag holds the boxed contact ID, which getContactListViewContactID
						// unboxes back to int.
						lItem.Tag = lContact.ContactID;
						ContactListView.Items.Add(lItem);
					}
				}

			}

			ContactListView.EndUpdate();
			ContactListView.Sort();
			// This runs before the single-item pre-selection below, so with zero or several
			// contacts Select starts disabled.
			SelectButton.Enabled = ContactListView.SelectedItems.Count > 0;
			if (ContactListView.Items.Count == 1)
			{
				ContactListView.Items[0].Selected = true;
				ContactListView.Items[0].Focused = true;
			}
		}
		private int getContactListViewContactID()
		{
			if (ContactListView.SelectedItems.Count > 0)
			{
				// The cast holds because searchContacts sets every tag to an int. With no
				// selection -1 comes back, which the handlers treat as no choice.
				return (int)ContactListView.SelectedItems[0].Tag;
			}
			else
			{
				return -1;
			}
		}

		private void ContactListView_DoubleClick(object sender, System.EventArgs e)
		{
			if (ContactListView.SelectedItems.Count <= 0)
			{
				return;
			}
			// When pickAccount returns true the handler stops here and mContactID keeps its
			// previous value.
			if (pickAccount())
				return;
			mContactID = getContactListViewContactID();

			// Closes only for a positive ID; otherwise the dialog stays open.
			if (mContactID > 0)
			{
				Close();
			}
		}

		private void ContactListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SelectButton.Enabled = ContactListView.SelectedItems.Count > 0;
		}

		private void SelectButton_Click(object sender, System.EventArgs e)
		{
			if (ContactListView.SelectedItems.Count <= 0)
			{
				return;
			}
			// This follows the same flow as the double-click handler.
			if (pickAccount())
				return;
			mContactID = getContactListViewContactID();

			if (mContactID > 0)
			{
				Close();
			}
		}

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			// The reset gives ContactID a value of -1 after this button, whatever an earlier click
			// stored.
			mContactID = -1;
			Close();
		}
	}
}
