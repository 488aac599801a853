/*
 * Lets the user maintain profile classes and the instances under each class through two list boxes
 * backed by DBServer. initClasses reloads mClasses and the class list. Choosing a class raises
 * SelectedIndexChanged, which calls initInstances to reload mInstances for that class and shows
 * the class's multi-select flag. mClasses and mInstances are kept in the same order as their list
 * boxes, so each handler turns the selected row straight into a record and its ID. Add and rename
 * open a FennolioProfilesName dialog, then reload the affected list and choose which row to
 * select.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;
using static BelraBex.SdlProfiles;

namespace WelroVex
{
	public class FennolioProfileEdit : FormTemplate
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button button_Add_Classes;
		private System.Windows.Forms.ListBox listBox_Classes;
		private System.Windows.Forms.ListBox listBox_Instances;
		private System.Windows.Forms.Button button_Add_Instances;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Button button_Close;
		/// <summary>
		/// Class records in list-box order; initClasses refills it, and every class handler indexes
		/// it with listBox_Classes.SelectedIndex.
		/// </summary>
		private System.Collections.Generic.List<profileClass> mClasses;
		private System.Windows.Forms.Button button_Class_Rename;
		private System.Windows.Forms.Button button_Class_Delete;
		private System.Windows.Forms.Button button_Instance_Rename;
		private System.Windows.Forms.Button button_Instance_Delete;
		private System.Windows.Forms.CheckBox checkBox_MultiSelect;
		/// <summary>
		/// Instances of the selected class, in listBox_Instances order; only initInstances refills
		/// it.
		/// </summary>
		private System.Collections.Generic.List<profileInstance> mInstances;

		public FennolioProfileEdit()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			mClasses = new System.Collections.Generic.List<profileClass>();
			mInstances = new System.Collections.Generic.List<profileInstance>();
			// Runs after InitializeComponent, so the selection handler is already attached when
			// initClasses sets SelectedIndex.
			initClasses(0,0);
		}

		/// <summary>
		/// Reloads classes from the database, refills the list box, sets the button states and then
		/// applies a selection. select is compared with enSelAction values: Zero picks row 0, Last
		/// picks the final row, and Index picks the row given by index. Each change of
		/// SelectedIndex raises listBox_Classes_SelectedIndexChanged, which reloads the instances.
		/// </summary>
		private void initClasses(int select, int index)
		{
			// this function will initialize the classes listbox
			// select 1 is select at the end of the list
			// select 0 is select the first item on the list
			// select 2 is index is used

			DBServer.LoadProfileClasses(ref mClasses);
			// clear the class list 
			listBox_Classes.Items.Clear();
			// query for the list of classes
			// add those classes to the listclass
			foreach( profileClass mC in mClasses )
			{
				listBox_Classes.Items.Add(mC.mName);
			}

			// select ?
			if( listBox_Classes.Items.Count > 0 && select == (int)enSelAction.Zero )
			{
				// select zero
				listBox_Classes.SelectedIndex = 0;
			}
			
			// With no classes, every class and instance button except class Add is disabled,
			// because each of those handlers reads mClasses at the selected row.
			if( listBox_Classes.Items.Count == 0 )
			{
				// disable add instance button
				button_Add_Instances.Enabled = false;
				button_Class_Rename.Enabled = false;
				button_Class_Delete.Enabled = false;
				
				button_Instance_Delete.Enabled = false;
				button_Instance_Rename.Enabled = false;
			}
			else
			{
				// enable add instance button
				button_Instance_Delete.Enabled = listBox_Instances.Items.Count > 0;
				// Instance buttons follow the instance list currently shown; initInstances, run by
				// a later selection change, sets them again for the newly selected class.
				button_Instance_Rename.Enabled = listBox_Instances.Items.Count > 0;
				button_Add_Instances.Enabled = true;
				button_Class_Rename.Enabled = true;
				button_Class_Delete.Enabled = true;
			}

			// Selecting here, after the button update, still triggers initInstances, which resets
			// the instance buttons for the chosen class.
			if( select == (int)enSelAction.Last && listBox_Classes.Items.Count > 0 )
			{
				// select the end
				listBox_Classes.SelectedIndex = listBox_Classes.Items.Count-1;
			}
			
			if( select == (int)enSelAction.Index )
			{
				// Callers pass the row that was selected before the reload, so the same position
				// is shown again.
				listBox_Classes.SelectedIndex = index;
			}
		}

		/// <summary>
		/// Loads the instances of the class at listBox_Classes.SelectedIndex and applies select the
		/// same way initClasses does; a class must be selected, because that index is used to read
		/// mClasses.
		/// </summary>
		private void initInstances(int select, int index)
		{
			// this function will initalize the instances listbox
			// select 1 is select the end of the list
			// select 0 is select the first item in the list
			// initalize the instances list box
			// clear the instance list
			listBox_Instances.Items.Clear();
			// query the intsanes for the classes
			DBServer.LoadInstances(mClasses[listBox_Classes.SelectedIndex].mID,ref mInstances);
	
			// add in the instances
			foreach( profileInstance mI in mInstances )
			{
				// add the instance to the listbox
				listBox_Instances.Items.Add(mI.mName);
			}

			// select instance
			if( listBox_Instances.Items.Count > 0 && select == (int)enSelAction.Zero)
			{
				// select the zero item
				listBox_Instances.SelectedIndex = 0;
			}

			// Instance Rename and Delete read mInstances at the selected row, so they are enabled
			// only when rows exist.
			if( listBox_Instances.Items.Count == 0 )
			{
				// disable instance rename and delete
				button_Instance_Rename.Enabled = false;
				button_Instance_Delete.Enabled = false;
			}
			else
			{
				// enable instance rename and delete
				button_Instance_Rename.Enabled = true;
				button_Instance_Delete.Enabled = true;
			}

			if( select == (int)enSelAction.Last && listBox_Instances.Items.Count > 0 )
			{
				// select the end
				listBox_Instances.SelectedIndex = listBox_Instances.Items.Count-1;
			}
			
			if( select == (int)enSelAction.Index )
			{
				listBox_Instances.SelectedIndex = index;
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.button_Class_Delete = new System.Windows.Forms.Button();
			this.button_Class_Rename = new System.Windows.Forms.Button();
			this.listBox_Classes = new System.Windows.Forms.ListBox();
			this.button_Add_Classes = new System.Windows.Forms.Button();
			this.checkBox_MultiSelect = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.button_Instance_Delete = new System.Windows.Forms.Button();
			this.button_Instance_Rename = new System.Windows.Forms.Button();
			this.button_Add_Instances = new System.Windows.Forms.Button();
			this.listBox_Instances = new System.Windows.Forms.ListBox();
			this.button_Close = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.button_Class_Delete);
			this.groupBox1.Controls.Add(this.button_Class_Rename);
			this.groupBox1.Controls.Add(this.listBox_Classes);
			this.groupBox1.Controls.Add(this.button_Add_Classes);
			this.groupBox1.Controls.Add(this.checkBox_MultiSelect);
			this.groupBox1.Location = new System.Drawing.Point(5, 5);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(274, 330);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Profile Classes";
			// 
			// button_Class_Delete
			// 
			this.button_Class_Delete.Location = new System.Drawing.Point(5, 80);
			this.button_Class_Delete.Name = "button_Class_Delete";
			this.button_Class_Delete.Size = new System.Drawing.Size(75, 23);
			this.button_Class_Delete.TabIndex = 4;
			this.button_Class_Delete.Text = "Delete";
			this.button_Class_Delete.Click += new System.EventHandler(this.button_Class_Delete_Click);
			// 
			// button_Class_Rename
			// 
			this.button_Class_Rename.Location = new System.Drawing.Point(5, 50);
			this.button_Class_Rename.Name = "button_Class_Rename";
			this.button_Class_Rename.Size = new System.Drawing.Size(75, 23);
			this.button_Class_Rename.TabIndex = 3;
			this.button_Class_Rename.Text = "Rename";
			this.button_Class_Rename.Click += new System.EventHandler(this.button_Class_Rename_Click);
			// 
			// listBox_Classes
			// 
			this.listBox_Classes.Location = new System.Drawing.Point(93, 20);
			this.listBox_Classes.Name = "listBox_Classes";
			this.listBox_Classes.Size = new System.Drawing.Size(175, 303);
			this.listBox_Classes.TabIndex = 1;
			this.listBox_Classes.SelectedIndexChanged += new System.EventHandler(this.listBox_Classes_SelectedIndexChanged);
			// 
			// button_Add_Classes
			// 
			this.button_Add_Classes.Location = new System.Drawing.Point(5, 20);
			this.button_Add_Classes.Name = "button_Add_Classes";
			this.button_Add_Classes.Size = new System.Drawing.Size(75, 23);
			this.button_Add_Classes.TabIndex = 2;
			this.button_Add_Classes.Text = "Add";
			this.button_Add_Classes.Click += new System.EventHandler(this.button_Add_Classes_Click);
			// 
			// checkBox_MultiSelect
			// 
			this.checkBox_MultiSelect.Location = new System.Drawing.Point(5, 118);
			this.checkBox_MultiSelect.Name = "checkBox_MultiSelect";
			this.checkBox_MultiSelect.Size = new System.Drawing.Size(90, 31);
			this.checkBox_MultiSelect.TabIndex = 5;
			this.checkBox_MultiSelect.Text = "Enable Multi-Select ";
			this.checkBox_MultiSelect.CheckedChanged += new System.EventHandler(this.checkBox_MultiSelect_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.button_Instance_Delete);
			this.groupBox2.Controls.Add(this.button_Instance_Rename);
			this.groupBox2.Controls.Add(this.button_Add_Instances);
			this.groupBox2.Controls.Add(this.listBox_Instances);
			this.groupBox2.Location = new System.Drawing.Point(285, 5);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(265, 330);
			this.groupBox2.TabIndex = 6;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Profile Instances";
			// 
			// button_Instance_Delete
			// 
			this.button_Instance_Delete.Location = new System.Drawing.Point(185, 80);
			this.button_Instance_Delete.Name = "button_Instance_Delete";
			this.button_Instance_Delete.Size = new System.Drawing.Size(75, 23);
			this.button_Instance_Delete.TabIndex = 10;
			this.button_Instance_Delete.Text = "Delete";
			this.button_Instance_Delete.Click += new System.EventHandler(this.button_Instance_Delete_Click);
			// 
			// button_Instance_Rename
			// 
			this.button_Instance_Rename.Location = new System.Drawing.Point(185, 50);
			this.button_Instance_Rename.Name = "button_Instance_Rename";
			this.button_Instance_Rename.Size = new System.Drawing.Size(75, 23);
			this.button_Instance_Rename.TabIndex = 9;
			this.button_Instance_Rename.Text = "Rename";
			this.button_Instance_Rename.Click += new System.EventHandler(this.button_Instance_Rename_Click);
			// 
			// button_Add_Instances
			// 
			this.button_Add_Instances.Location = new System.Drawing.Point(185, 20);
			this.button_Add_Instances.Name = "button_Add_Instances";
			this.button_Add_Instances.Size = new System.Drawing.Size(75, 23);
			this.button_Add_Instances.TabIndex = 8;
			this.button_Add_Instances.Text = "Add";
			this.button_Add_Instances.Click += new System.EventHandler(this.button_Add_Instances_Click);
			// 
			// listBox_Instances
			// 
			this.listBox_Instances.Location = new System.Drawing.Point(5, 20);
			this.listBox_Instances.Name = "listBox_Instances";
			this.listBox_Instances.Size = new System.Drawing.Size(175, 303);
			this.listBox_Instances.TabIndex = 7;
			// 
			// button_Close
			// 
			this.button_Close.Location = new System.Drawing.Point(475, 340);
			this.button_Close.Name = "button_Close";
			this.button_Close.Size = new System.Drawing.Size(75, 23);
			this.button_Close.TabIndex = 11;
			this.button_Close.Text = "Close";
			this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
			// 
			// FennolioProfileEdit
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(557, 372);
			this.Controls.Add(this.button_Close);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(563, 401);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(563, 401);
			this.Name = "FennolioProfileEdit";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Edit Profile Types";
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reloads the instances for the new class and copies its mEnableMulti flag into the check
		/// box. If that changes Checked, checkBox_MultiSelect_CheckedChanged stores the same value
		/// back and reloads the classes.
		/// </summary>
		private void listBox_Classes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// init instances
			initInstances(0,0);
			checkBox_MultiSelect.Checked = mClasses[listBox_Classes.SelectedIndex].mEnableMulti;
		}

		/// <summary>
		/// The dialog result is not read: the list is reloaded and its last row selected whether or
		/// not a class was added.
		/// </summary>
		private void button_Add_Classes_Click(object sender, System.EventArgs e)
		{
			// dialog used to rename or add profiles
			FennolioProfilesName mPN = new FennolioProfilesName((int)enEditType.AddClass,0,0,"");
			mPN.ShowDialog();
			// reinit the class list
			initClasses((int)enSelAction.Last,0);
		}

		/// <summary>
		/// As with classes, the instance list is reloaded and its last row selected whatever the
		/// dialog returned.
		/// </summary>
		private void button_Add_Instances_Click(object sender, System.EventArgs e)
		{
			// dialog used to rename or add profiles
			FennolioProfilesName mPN = new FennolioProfilesName((int)enEditType.AddInstance,mClasses[listBox_Classes.SelectedIndex].mID,0,"");
			mPN.ShowDialog();
			// reinit the instance list
			initInstances((int)enSelAction.Last,0);
		}

		private void button_Close_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Reselects the same row position after the reload.
		/// </summary>
		private void button_Class_Rename_Click(object sender, System.EventArgs e)
		{
			// dialog to prompt user for new name
			FennolioProfilesName mPN = new FennolioProfilesName((int)enEditType.ReClass,mClasses[listBox_Classes.SelectedIndex].mID,0,mClasses[listBox_Classes.SelectedIndex].mName);
			mPN.ShowDialog();
			// reinit the class list
			initClasses((int)enSelAction.Index,listBox_Classes.SelectedIndex);
		}

		/// <summary>
		/// A class can be deleted only when its instance list is empty; otherwise only a message is
		/// shown and nothing changes.
		/// </summary>
		private void button_Class_Delete_Click(object sender, System.EventArgs e)
		{
			// check to see if instances are present
			if( listBox_Instances.Items.Count > 0 )
			{
				// alert user that there are instances to delete
				MessageBox.Show(this, SdlResources.getValue("strErrDelInst"),SdlResources.getValue("strErrDelClass"), MessageBoxButtons.OK);
			}
			else
			{
				// create a yes no alert and prompt user to delete
				if( MessageBox.Show(this, SdlResources.getValue("strDelClass"),SdlResources.getValue("strHDelClass"),MessageBoxButtons.YesNo)==DialogResult.Yes)
				{
					// delete it
					DBServer.Class_Delete(mClasses[listBox_Classes.SelectedIndex].mID);
					// reinit
					if( listBox_Classes.SelectedIndex == 0 )
					{
						// SelectedIndex and Items.Count still describe the list from before the
						// delete, because initClasses has not run yet. Example with 5 rows:
						// deleting row 0 selects row 0, deleting row 4 selects the new last row 3,
						// and deleting row 2 reselects row 2, which now holds the class that
						// followed.
						initClasses((int)enSelAction.Zero,0);
					}
					else
					{
						if( listBox_Classes.SelectedIndex == listBox_Classes.Items.Count-1 )
						{
							initClasses((int)enSelAction.Last,0);
						}
						else
						{
							initClasses((int)enSelAction.Index,listBox_Classes.SelectedIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Passes the instance ID first and its class ID second, the order FennolioProfilesName
		/// expects for ReInstance.
		/// </summary>
		private void button_Instance_Rename_Click(object sender, System.EventArgs e)
		{
			FennolioProfilesName mPN = new FennolioProfilesName((int)enEditType.ReInstance,mInstances[listBox_Instances.SelectedIndex].mID,mClasses[listBox_Classes.SelectedIndex].mID,mInstances[listBox_Instances.SelectedIndex].mName);
			mPN.ShowDialog();
			// reinit the instance list
			initInstances((int)enSelAction.Index,listBox_Instances.SelectedIndex);
		}

		private void button_Instance_Delete_Click(object sender, System.EventArgs e)
		{
			if( MessageBox.Show(this,SdlResources.getValue("strRefRem"), SdlResources.getValue("strWarning"), MessageBoxButtons.YesNo) == DialogResult.Yes )
			{
				// execute stored procedure to delete
				DBServer.Instance_Delete(mInstances[listBox_Instances.SelectedIndex].mID);

				// reinit listbox
				if( listBox_Instances.SelectedIndex == 0 )
				{
					// Uses the same reselection rule as class deletion, applied to the instance
					// list; the counts still describe the list from before the delete.
					initInstances((int)enSelAction.Zero,0);
				}
				else
				{
					if( listBox_Instances.SelectedIndex == listBox_Instances.Items.Count -1 )
					{
						initInstances((int)enSelAction.Last,0);
					}
					else
					{
						initInstances((int)enSelAction.Index, listBox_Instances.SelectedIndex);
					}
				}
			}
		}

		/// <summary>
		/// The box can be toggled with no class selected, and then nothing is stored. After the
		/// flag is stored, the classes are reloaded so mClasses holds the new mEnableMulti value,
		/// and the same row is selected again.
		/// </summary>
		private void checkBox_MultiSelect_CheckedChanged(object sender, System.EventArgs e)
		{
			// check and uncheck
			if( listBox_Classes.SelectedIndex != -1 )
			{
				// change
				DBServer.Class_ChangeMulti(mClasses[listBox_Classes.SelectedIndex].mID,checkBox_MultiSelect.Checked);

				// init class
				initClasses((int)enSelAction.Index,listBox_Classes.SelectedIndex);
			}
		}
	}
}
