/*
 * Loads the employee groups from the database, shows either the active or the inactive ones in a
 * list view, and opens a modal group form to add or edit one. initialise fills mEmployeeGroups and
 * packEmployeeGroupsListView draws it, filtered by the checkbox. Each row's Tag carries the group
 * ID, which the Change, Delete and double-click handlers read back through groupSelected. Delete
 * does not remove a group: it clears the group's active flag in the loaded list, saves it and
 * reloads on success. Closing the group dialog and each successful save both run initialise again,
 * so the list is read fresh from the database after an edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;


namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
  /// <summary>
  /// Lists employee groups and lets the user create, edit or deactivate them; deleting only marks a
  /// group inactive and saves it.
  /// </summary>
  public class FennolioEmployeeGroups : JalvaVel.FormTemplate
  {
    /// <summary>
    /// All groups from the last load; the list view shows a filtered subset, and Delete looks its
    /// group up here by ID. Stays null when the form opens without a database connection.
    /// </summary>
    private List<SdlEmployeeGroup> mEmployeeGroups;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel panelEmployeeGroups;
    private System.Windows.Forms.ListView listViewEmployeeGroups;
    private System.Windows.Forms.Button buttonChange;
    private System.Windows.Forms.Button buttonDelete;
    private System.Windows.Forms.Button buttonClose;
    private System.Windows.Forms.Label labelEmployeeGroups;
    private System.Windows.Forms.CheckBox checkBoxShowInactive;
    private Button buttonNew;
    private ColumnHeader EmployeeGroupID;
    private ColumnHeader EmployeeGroupName;
    private ColumnHeader EmployeeGroupManager;
    
    public FennolioEmployeeGroups()
    {
      InitializeComponent();

      // Without a database connection the form opens empty and the list is never loaded.
      if ( !SdlDB.Active )
        return;

      initialise();
    }

    /// <summary>
    /// Gets all the data.
    /// Packs the lists.
    /// Eneables controls.
    /// </summary>
    private void initialise()
    {
      // get ALL the data.
      mEmployeeGroups = SdlDB.DBServer.LoadAllEmployeeGroups( false );

      // Rebuilding the list clears the selection, so the button state is recomputed right after.
      packEmployeeGroupsListView();
      
      // control state
      this.buttonChange.Enabled = this.buttonDelete.Enabled = this.listViewEmployeeGroups.SelectedItems.Count > 0;
    }

    private void packEmployeeGroupsListView()
    {
      // BeginUpdate and EndUpdate keep the list from redrawing once per added item.
      this.listViewEmployeeGroups.BeginUpdate();

      this.listViewEmployeeGroups.Items.Clear();

      if ( mEmployeeGroups != null )
      {
        ListViewItem lvi;
        foreach ( SdlEmployeeGroup eg in mEmployeeGroups )
        {
          // A group is listed only when its active flag differs from the checkbox, so ticking the
          // box shows only inactive groups and hides active ones.
          if ( eg.IsActive != this.checkBoxShowInactive.Checked )
          {
            lvi = new System.Windows.Forms.ListViewItem( eg.EmployeeGroupID.ToString() );
            lvi.SubItems.Add( eg.EmployeeGroupName );
            // The third column shows the responsible employee's name, looked up by ID in SdlCache
            // rather than stored on the group.
            lvi.SubItems.Add( SdlCache.GetUserFirstLastName( eg.ResponsibleEmployeeID ) );
            // The Tag holds the group ID that the Change, Delete and double-click handlers read
            // back.
            lvi.Tag = eg.EmployeeGroupID;

            this.listViewEmployeeGroups.Items.Add( lvi );
          }
        }
      }

      this.listViewEmployeeGroups.EndUpdate();
    }

    /// <summary>
    /// Refilters the groups already loaded; nothing is read from the database again.
    /// </summary>
    private void checkBoxShowInactive_CheckedChanged(object sender, System.EventArgs e)
    {
      packEmployeeGroupsListView();
    }

    private void buttonNew_Click( object sender, System.EventArgs e )
    {
      // An ID of -1 opens the group form for a new group.
      openGroup( -1 );
    }
    private void buttonChange_Click( object sender, System.EventArgs e )
    {
      // groupSelected warns and returns -1 when there is no selection, so the form opens only for
      // a selected row; the ID is then read again from that row's Tag.
      if ( this.listViewEmployeeGroups.SelectedItems != null && groupSelected() > 0 )
        openGroup( Convert.ToInt32( this.listViewEmployeeGroups.SelectedItems[0].Tag ) );
    }

    private void buttonDelete_Click( object sender, EventArgs e )
    {
      // get ID of group in the listview
      var groupID = groupSelected();

      if ( groupID > 0 )
      {
        // If the ID is not in mEmployeeGroups, FirstOrDefault yields null and nothing is changed
        // or saved.
        SdlEmployeeGroup eg = mEmployeeGroups.FirstOrDefault( g => g.EmployeeGroupID == groupID );
        // Only a successful save reloads the list; when SaveEmployeeGroup returns false, the row
        // stays shown.
        if ( eg != null )
        {
          // mark it in-active
          eg.IsActive = false;

          // save it
          if ( SdlDB.DBServer.SaveEmployeeGroup( ref eg ) )
            initialise();
        }
      }
    }

    /// <summary>
    /// Check if group is selected in the listview.
    /// Returns the group's id.
    /// </summary>
    /// <returns>
    /// EmployeeGroup ID
    /// </returns>
    private int groupSelected()
    {
      // Shows the warning and returns -1 when nothing is selected; callers act only on a positive
      // ID.
      if ( this.listViewEmployeeGroups.SelectedItems != null && this.listViewEmployeeGroups.SelectedItems.Count <= 0 )
      {
        MessageBox.Show( this, "Please first select an Employee Group!", "Employee Groups",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning );

        return -1;
      }

      // MultiSelect is off, so the first selected item is the only one; its Tag is the int set in
      // packEmployeeGroupsListView.
      return Convert.ToInt32( this.listViewEmployeeGroups.SelectedItems[0].Tag );
    }

    private void buttonClose_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    private void listViewEmployeeGroups_DoubleClick(object sender, System.EventArgs e)
    {
      if ( this.listViewEmployeeGroups.SelectedItems != null && groupSelected() > 0 )
        openGroup( Convert.ToInt32( this.listViewEmployeeGroups.SelectedItems[0].Tag ) );
    }

    /// <summary>
    /// The dialog is modal, so the reload below waits until the user closes it.
    /// </summary>
    private void openGroup( int pGroupID )
    {
      // open group form
      SuhEmployeeGroup formEmpGroup = new SuhEmployeeGroup( pGroupID );
      // Reloads after the dialog closes regardless of its result, so any saved change is shown.
      formEmpGroup.ShowDialog();

      // after closed re-initialise
      initialise();
    }

    /// <summary>
    /// Keeps Change and Delete usable only while a row is selected; initialise applies the same
    /// rule after each reload.
    /// </summary>
    private void listViewEmployeeGroups_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // control state
      this.buttonChange.Enabled = this.buttonDelete.Enabled = this.listViewEmployeeGroups.SelectedItems.Count > 0;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // components is disposed only on the explicit dispose path; the base form is disposed on
      // both paths.
      if ( disposing )
      {
        if ( components != null )
          components.Dispose();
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
			this.panelEmployeeGroups = new System.Windows.Forms.Panel();
			this.labelEmployeeGroups = new System.Windows.Forms.Label();
			this.listViewEmployeeGroups = new System.Windows.Forms.ListView();
			this.EmployeeGroupID = new System.Windows.Forms.ColumnHeader();
			this.EmployeeGroupName = new System.Windows.Forms.ColumnHeader();
			this.EmployeeGroupManager = new System.Windows.Forms.ColumnHeader();
			this.buttonChange = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.checkBoxShowInactive = new System.Windows.Forms.CheckBox();
			this.buttonNew = new System.Windows.Forms.Button();
			this.panelEmployeeGroups.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelEmployeeGroups
			// 
			this.panelEmployeeGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelEmployeeGroups.Controls.Add(this.labelEmployeeGroups);
			this.panelEmployeeGroups.Controls.Add(this.listViewEmployeeGroups);
			this.panelEmployeeGroups.Location = new System.Drawing.Point(13, 13);
			this.panelEmployeeGroups.Name = "panelEmployeeGroups";
			this.panelEmployeeGroups.Size = new System.Drawing.Size(684, 519);
			this.panelEmployeeGroups.TabIndex = 1;
			// 
			// labelEmployeeGroups
			// 
			this.labelEmployeeGroups.AutoSize = true;
			this.labelEmployeeGroups.Location = new System.Drawing.Point(0, 8);
			this.labelEmployeeGroups.Name = "labelEmployeeGroups";
			this.labelEmployeeGroups.Size = new System.Drawing.Size(96, 13);
			this.labelEmployeeGroups.TabIndex = 2;
			this.labelEmployeeGroups.Text = "Employee Groups :";
			// 
			// listViewEmployeeGroups
			// 
			this.listViewEmployeeGroups.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
			this.listViewEmployeeGroups.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))); 			
      this.listViewEmployeeGroups.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.EmployeeGroupID,
            this.EmployeeGroupName,
            this.EmployeeGroupManager});
			this.listViewEmployeeGroups.FullRowSelect = true;
			this.listViewEmployeeGroups.GridLines = true;
			this.listViewEmployeeGroups.HideSelection = false;
			this.listViewEmployeeGroups.Location = new System.Drawing.Point(3, 29);
			this.listViewEmployeeGroups.MultiSelect = false;
			this.listViewEmployeeGroups.Name = "listViewEmployeeGroups";
			this.listViewEmployeeGroups.Size = new System.Drawing.Size(678, 487);
			this.listViewEmployeeGroups.TabIndex = 1;
			this.listViewEmployeeGroups.UseCompatibleStateImageBehavior = false;
			this.listViewEmployeeGroups.View = System.Windows.Forms.View.Details;
			this.listViewEmployeeGroups.SelectedIndexChanged += new System.EventHandler(this.listViewEmployeeGroups_SelectedIndexChanged);
			this.listViewEmployeeGroups.DoubleClick += new System.EventHandler(this.listViewEmployeeGroups_DoubleClick);
			// 
			// EmployeeGroupID
			// 
			this.EmployeeGroupID.Text = "Group No.";
			this.EmployeeGroupID.Width = 100;
			// 
			// EmployeeGroupName
			// 
			this.EmployeeGroupName.Text = "Group Name";
			this.EmployeeGroupName.Width = 230;
			// 
			// EmployeeGroupManager
			// 
			this.EmployeeGroupManager.Text = "Responsible Employee";
			this.EmployeeGroupManager.Width = 150;
			// 
			// buttonChange
			// 
			this.buttonChange.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonChange.Location = new System.Drawing.Point(102, 543);
			this.buttonChange.Name = "buttonChange";
			this.buttonChange.Size = new System.Drawing.Size(80, 25);
			this.buttonChange.TabIndex = 9;
			this.buttonChange.Text = "Change";
			this.buttonChange.UseVisualStyleBackColor = true;
			this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonDelete.Location = new System.Drawing.Point(188, 543);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(80, 25);
			this.buttonDelete.TabIndex = 10;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.buttonClose.Location = new System.Drawing.Point(617, 543);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(80, 25);
			this.buttonClose.TabIndex = 11;
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
			// 
			// checkBoxShowInactive
			// 
			this.checkBoxShowInactive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxShowInactive.AutoSize = true;
			this.checkBoxShowInactive.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.checkBoxShowInactive.ForeColor = System.Drawing.Color.Red;
			this.checkBoxShowInactive.Location = new System.Drawing.Point(274, 548);
			this.checkBoxShowInactive.Name = "checkBoxShowInactive";
			this.checkBoxShowInactive.Size = new System.Drawing.Size(111, 17);
			this.checkBoxShowInactive.TabIndex = 12;
			this.checkBoxShowInactive.Text = "Show In-active";
			this.checkBoxShowInactive.UseVisualStyleBackColor = true;
			this.checkBoxShowInactive.CheckedChanged += new System.EventHandler(this.checkBoxShowInactive_CheckedChanged);
			// 
			// buttonNew
			// 
			this.buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonNew.Location = new System.Drawing.Point(16, 543);
			this.buttonNew.Name = "buttonNew";
			this.buttonNew.Size = new System.Drawing.Size(80, 25);
			this.buttonNew.TabIndex = 13;
			this.buttonNew.Text = "New";
			this.buttonNew.UseVisualStyleBackColor = true;
			this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
			// 
			// FennolioEmployeeGroups
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(709, 580);
			this.Controls.Add(this.buttonNew);
			this.Controls.Add(this.checkBoxShowInactive);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonChange);
			this.Controls.Add(this.panelEmployeeGroups);
			this.MinimumSize = new System.Drawing.Size(525, 250);
			this.Name = "FennolioEmployeeGroups";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Employee Groups";
			this.panelEmployeeGroups.ResumeLayout(false);
			this.panelEmployeeGroups.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

    }
    #endregion

  }
}
