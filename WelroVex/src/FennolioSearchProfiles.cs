/*
 * Dialog for choosing profile attributes in three lists: classes, the selected class's instances,
 * and the chosen entries. initClasses loads the classes from the server into mClasses and lists
 * their names in the same order, so list indexes line up with mClasses. Selecting a class runs
 * initInstances, which reloads that class's instances and leaves out any already chosen. Add and
 * remove move entries, then rebuild the instance list. The constructor loads nothing, so
 * initClasses must be called before classes appear. Callers read Selected once the dialog returns
 * OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JalvaVel;
using BelraBex;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
	public class FennolioSearchProfiles : JalvaVel.FormTemplate
	{
    	private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListBox listBox_Instances;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.ListBox listBox_Classes;
		private System.Windows.Forms.ListBox listBox_Selected;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Button button_Add;
		private System.Windows.Forms.Button button_Remove;
		private System.Windows.Forms.Button button_Ok;
		private System.ComponentModel.Container components = null;
		private System.Collections.Generic.List<BelraBex.SdlProfiles.profileClass>  mClasses;
		private System.Collections.Generic.List<BelraBex.SdlProfiles.profileInstance> mInstances;
		
		public FennolioSearchProfiles()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			mClasses = new System.Collections.Generic.List<BelraBex.SdlProfiles.profileClass>();
			mInstances = new System.Collections.Generic.List<BelraBex.SdlProfiles.profileInstance>();
		}

		public ListBox Selected
		{
			get
			{
				return listBox_Selected;
			}
		}

		/// <summary>
		/// select 0 picks the first class, 1 the last, and 2 the given index, which must be valid.
		/// Other values leave nothing selected. Setting SelectedIndex raises SelectedIndexChanged,
		/// which loads the instances.
		/// </summary>
		public void initClasses(int select, int index)
		{
            SdlDB.DBServer.LoadProfileClasses( ref mClasses);
			listBox_Classes.Items.Clear();	
			foreach(BelraBex.SdlProfiles.profileClass aProfileClass in mClasses)
			{
				listBox_Classes.Items.Add(aProfileClass.mName);
			}            
			if (listBox_Classes.Items.Count > 0 && select==0)
				listBox_Classes.SelectedIndex = 0;
			if (select == 1 && listBox_Classes.Items.Count > 0)
				listBox_Classes.SelectedIndex = listBox_Classes.Items.Count-1;
			if (select == 2)
				listBox_Classes.SelectedIndex = index;
		}

		private void initInstances(int select, int index)
		{
			listBox_Instances.Items.Clear();

			// With no class selected, the instance list stays empty.
			if (listBox_Classes.SelectedIndex < 0)
				return;

			// Works because mClasses and listBox_Classes share the same order.
			SdlDB.DBServer.LoadInstances(mClasses[listBox_Classes.SelectedIndex].mID, ref mInstances);

			foreach (BelraBex.SdlProfiles.profileInstance itemProfileInstance in mInstances)
			{
				if (listBox_Selected.Items.Count > 0)
				{
					// found stays true only when no chosen entry carries this instance's ID. For
					// example, with IDs 4 and 9 chosen, instances 4, 7 and 9 list only 7.
					bool found = true;
					foreach (object obj_item in listBox_Selected.Items)
					{
						if ((int)((BelraBex.SdlDisplayValue)obj_item).Value == itemProfileInstance.mID)
						{
							found = false;
						}
					}
					if (found)
					{
                        SdlDisplayValue profileInstance = SdlDB.DBServer.LoadDisplayValues(itemProfileInstance.mID,
							itemProfileInstance.mName);
						listBox_Instances.Items.Add(profileInstance);
					}
				}
				else
				{
					BelraBex.SdlDisplayValue profileInstance = SdlDB.DBServer.LoadDisplayValues(itemProfileInstance.mID, itemProfileInstance.mName);
					listBox_Instances.Items.Add(profileInstance);
				}
			}
			if (listBox_Instances.Items.Count > 0 && select==0)
				listBox_Instances.SelectedIndex = 0;
			if (select == 1 && listBox_Instances.Items.Count > 0)
				listBox_Instances.SelectedIndex = listBox_Instances.Items.Count-1;
			if (select == 2)
				listBox_Instances.SelectedIndex = index;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.button_Cancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.listBox_Instances = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listBox_Classes = new System.Windows.Forms.ListBox();
            this.listBox_Selected = new System.Windows.Forms.ListBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.button_Add = new System.Windows.Forms.Button();
            this.button_Remove = new System.Windows.Forms.Button();
            this.button_Ok = new System.Windows.Forms.Button();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(540, 345);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 9;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.listBox_Instances);
            this.groupBox2.Location = new System.Drawing.Point(200, 5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(185, 330);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Profile Instances";
            // 
            // listBox_Instances
            // 
            this.listBox_Instances.Location = new System.Drawing.Point(5, 20);
            this.listBox_Instances.Name = "listBox_Instances";
            this.listBox_Instances.Size = new System.Drawing.Size(175, 303);
            this.listBox_Instances.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listBox_Classes);
            this.groupBox1.Location = new System.Drawing.Point(5, 5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(190, 330);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Profile Classes";
            // 
            // listBox_Classes
            // 
            this.listBox_Classes.Location = new System.Drawing.Point(8, 20);
            this.listBox_Classes.Name = "listBox_Classes";
            this.listBox_Classes.Size = new System.Drawing.Size(175, 303);
            this.listBox_Classes.TabIndex = 1;
            this.listBox_Classes.SelectedIndexChanged += new System.EventHandler(this.listBox_Classes_SelectedIndexChanged);
            // 
            // listBox_Selected
            // 
            this.listBox_Selected.Location = new System.Drawing.Point(5, 20);
            this.listBox_Selected.Name = "listBox_Selected";
            this.listBox_Selected.Size = new System.Drawing.Size(175, 303);
            this.listBox_Selected.TabIndex = 7;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.listBox_Selected);
            this.groupBox3.Location = new System.Drawing.Point(435, 5);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(183, 330);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Selected Attributes";
            // 
            // button_Add
            // 
            this.button_Add.Location = new System.Drawing.Point(390, 115);
            this.button_Add.Name = "button_Add";
            this.button_Add.Size = new System.Drawing.Size(40, 23);
            this.button_Add.TabIndex = 4;
            this.button_Add.Text = ">>";
            this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
            // 
            // button_Remove
            // 
            this.button_Remove.Location = new System.Drawing.Point(390, 190);
            this.button_Remove.Name = "button_Remove";
            this.button_Remove.Size = new System.Drawing.Size(40, 23);
            this.button_Remove.TabIndex = 5;
            this.button_Remove.Text = "<<";
            this.button_Remove.Click += new System.EventHandler(this.button_Remove_Click);
            // 
            // button_Ok
            // 
            this.button_Ok.Location = new System.Drawing.Point(455, 345);
            this.button_Ok.Name = "button_Ok";
            this.button_Ok.Size = new System.Drawing.Size(75, 23);
            this.button_Ok.TabIndex = 8;
            this.button_Ok.Text = "Ok";
            this.button_Ok.Click += new System.EventHandler(this.button_Ok_Click);
            // 
            // FennolioSearchProfiles
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(624, 373);
            this.Controls.Add(this.button_Ok);
            this.Controls.Add(this.button_Remove);
            this.Controls.Add(this.button_Add);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(630, 401);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(630, 401);
            this.Name = "FennolioSearchProfiles";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Attributes";
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void listBox_Classes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			initInstances(0,0);
		}

		private void button_Cancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void button_Ok_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void button_Add_Click(object sender, System.EventArgs e)
		{
			// The selection is copied first because the instance list is rebuilt right after.
			// Chosen entries from other classes stay in listBox_Selected.
			object[] selected = new object[listBox_Instances.SelectedItems.Count];
			listBox_Instances.SelectedItems.CopyTo(selected,0);
			listBox_Selected.Items.AddRange(selected);
			initInstances(0,0);
		}

		private void button_Remove_Click(object sender, System.EventArgs e)
		{
			// Copied into an array so that removing items does not change the collection being
			// iterated. A removed entry reappears only if it belongs to the currently selected
			// class.
			object[] selected = new object[listBox_Selected.SelectedItems.Count];
			listBox_Selected.SelectedItems.CopyTo(selected,0);
			foreach (object item in selected)
			{
				listBox_Selected.Items.Remove(item);
			}
			initInstances(0,0);
		}
	}
}
