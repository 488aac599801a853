/*
 * Shows a dialog that lists active cached users, leaving out one excluded ID, and lets the
 * operator pick one of them. The constructor wires the shared OK/Cancel control to OK_Clicked and
 * Cancel_Clicked and fills the list, tagging each row with its UserID. OK, Enter or a double-click
 * stores the selected row's tag in mUserID and closes the form. Cancel stores -1 and reloads the
 * user cache. A caller shows the form modally and then reads the result through getSelectedUserID.
 */
#region Using
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using JalvaVel;
using BelraBex;

#endregion Using

#region NameSpace
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
#endregion NameSpace

    public class SuhUserPrompt : FormTemplate
    {
        #region Members

        private System.Windows.Forms.ListView UserListView;
        private System.Windows.Forms.ColumnHeader NameColumnHeader;
        private System.Windows.Forms.ColumnHeader LastnameColumnHeader;
        private FennolioOkCancel FennolioOkCancel;
        /// <summary>
        /// -1 means no user was chosen; only OK_Clicked with a selected row sets any other value.
        /// </summary>
        private int mUserID = -1;

        #endregion Members

        #region Constructor

        public SuhUserPrompt(string helpText, int ignoreUserID)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(OK_Clicked);
            this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc(Cancel_Clicked);
            this.FennolioOkCancel.Changed = false;
            // OK starts disabled because nothing is selected yet;
            // UserListView_SelectedIndexChanged enables it once a row is selected.
            this.FennolioOkCancel.OKButton.Enabled = false;
            this.AcceptButton = FennolioOkCancel.OKButton;
            this.CancelButton = FennolioOkCancel.CancelButton;

            // With no cached user list the view stays empty, so no row can be selected and OK
            // stays disabled.
            if (SdlCache.Users != null)
            {
                // One array is reused for every row; each ListViewItem builds its own subitems
                // from the strings, so later overwrites leave earlier rows unchanged.
                string[] lRowText = { "", "" };
                UserListView.BeginUpdate();
                UserListView.Items.Clear();

                foreach (SdlUser cachedUser in SdlCache.Users)
                {
                    // Inactive users and the excluded ID are skipped; e.g. with ignoreUserID 7,
                    // user 7 never appears.
                    if (cachedUser.IsActive && cachedUser.UserID != ignoreUserID)
                    {
                        lRowText[0] = cachedUser.Firstname;
                        lRowText[1] = cachedUser.Lastname;

                        ListViewItem newItem = new System.Windows.Forms.ListViewItem(lRowText);
                        // The tag holds the UserID that OK_Clicked unboxes as int.
                        newItem.Tag = cachedUser.UserID;
                        UserListView.Items.Add(newItem);
                    }
                }
                UserListView.EndUpdate();
            }
        }

        #endregion Constructor

        #region Semper Suite Form Code

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.UserListView = new System.Windows.Forms.ListView();
            this.NameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.LastnameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.FennolioOkCancel = new FennolioOkCancel();
            this.SuspendLayout();
            // 
            // UserListView
            // 
            this.UserListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.UserListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumnHeader,
            this.LastnameColumnHeader});
            this.UserListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.UserListView.FullRowSelect = true;
            this.UserListView.GridLines = true;
            this.UserListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.UserListView.Location = new System.Drawing.Point(5, 12);
            this.UserListView.Name = "UserListView";
            this.UserListView.Size = new System.Drawing.Size(410, 219);
            this.UserListView.TabIndex = 0;
            this.UserListView.UseCompatibleStateImageBehavior = false;
            this.UserListView.View = System.Windows.Forms.View.Details;
            this.UserListView.SelectedIndexChanged += new System.EventHandler(this.UserListView_SelectedIndexChanged);
            this.UserListView.DoubleClick += new System.EventHandler(this.UserListView_DoubleClick);
            // 
            // NameColumnHeader
            // 
            this.NameColumnHeader.Text = "Name";
            this.NameColumnHeader.Width = 150;
            // 
            // LastnameColumnHeader
            // 
            this.LastnameColumnHeader.Text = "Lastname";
            this.LastnameColumnHeader.Width = 180;
            // 
            // FennolioOkCancel
            // 
            this.FennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.FennolioOkCancel.Changed = false;
            this.FennolioOkCancel.Location = new System.Drawing.Point(245, 247);
            this.FennolioOkCancel.Name = "FennolioOkCancel";
            this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
            this.FennolioOkCancel.TabIndex = 1;
            // 
            // SuhUserPrompt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(419, 282);
            this.Controls.Add(this.FennolioOkCancel);
            this.Controls.Add(this.UserListView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(349, 208);
            this.Name = "SuhUserPrompt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Employees";
            this.Load += new System.EventHandler(this.SuhUserPrompt_Load);
            this.ResumeLayout(false);

        }
        #endregion Windows Form Designer generated code
        #endregion Semper Suite Form Code

        public int getSelectedUserID()
        {
            return mUserID;
        }

        #region Control events
        #region Button events

        private void OK_Clicked()
        {
            if (UserListView.SelectedItems != null && UserListView.SelectedItems.Count > 0)
            {
                // Only the first selected row counts, because MultiSelect keeps its default and
                // more than one row may be selected.
                mUserID = (int)UserListView.SelectedItems[0].Tag;
            }
            else
                mUserID = -1;

            this.Close();
        }

        private void Cancel_Clicked()
        {
            // Refreshes SdlCache.Users from the server before closing, replacing any edits held
            // only in the cached user objects.
            SdlCache.Users = SdlDB.DBServer.LoadAllUsers();
            mUserID = -1;
            this.Close();
        }
        #endregion Button events

        private void UserListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK is enabled exactly while at least one row is selected.
            this.FennolioOkCancel.OKButton.Enabled = (UserListView.SelectedItems != null && UserListView.SelectedItems.Count > 0);
        }

        #region UserListView events

        private void UserListView_DoubleClick(object sender, EventArgs e)
        {
            // A double-click acts like OK; if no row is selected the result is -1.
            OK_Clicked();
        }
        #endregion UserListView events
        private void SuhUserPrompt_Load(object sender, EventArgs e)
        {

        }
        #endregion Control events
    }
}
