/*
 * A small modal dialog that asks for one name and, on OK, adds or renames a profile class or
 * instance through DBServer. The constructor's type argument picks the captions and the one OK
 * handler attached to the FennolioOkCancel control, while extra and extra2 supply the IDs that
 * handler needs. Each OK handler reloads the current names from the database and refuses a
 * duplicate or an empty name. Otherwise it writes the change and closes with DialogResult.OK.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;
using static BelraBex.SdlProfiles;

namespace WelroVex
{
	public class FennolioProfilesName : FormTemplate
	{
		private FennolioOkCancel FennolioOkCancel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Label label;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The class being added to or renamed, or the class that holds the instance being renamed;
		/// it is set for every type except AddClass.
		/// </summary>
		private int mClassID;
		/// <summary>
		/// Set only for ReInstance.
		/// </summary>
		private int mInstanceID;

 		/// <summary>
 		/// Attaches no OK or Cancel handler; only the parameterised constructor wires those.
 		/// </summary>
 		public FennolioProfilesName()  
		{
			InitializeComponent();
		}

		/// <summary>
		/// type is compared with enEditType values. For AddInstance and ReClass, extra is the class
		/// ID; for ReInstance, extra is the instance ID and extra2 is its class ID. name fills the
		/// text box for the two rename types. A type that matches none of the four gets only the
		/// Cancel handler.
		/// </summary>
		public FennolioProfilesName( int type, int extra, int extra2, string name )
		{
			InitializeComponent();
			// AddClass keeps the designer's caption and label text.
			if( type == (int) (enEditType.AddClass) )
			{
				// prompt user for name and then add
				this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc( this.OK_Clicked );
			}

			if( type == (int) (enEditType.AddInstance) )
			{
				// prompt user for name and then add
				mClassID = extra;
				this.Text  = "Add new Instance";
				label.Text = "Instance Name:";
				this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc( this.OK_Clicked_Instance );
			}
			
			if( type == (int) (enEditType.ReClass) )
			{
				// prompt user for name and then rename
				nameTextBox.Text = name;
				mClassID = extra;
				this.Text  = "Rename Class";
				label.Text = "Class Name:";
				this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc( this.OK_Clicked_Class_Rename );
			}

			if( type == (int) (enEditType.ReInstance) )
			{
				// prompt user for name and then rename
				nameTextBox.Text = name;
				mInstanceID = extra;
				mClassID = extra2;
				this.Text  = "Rename Instance";
				label.Text = "Instance Name:";
				this.FennolioOkCancel.mOKFunc += new FennolioOkCancel.FennolioOkCancelClickFunc( this.OK_Clicked_Instance_Rename );
			}

			this.FennolioOkCancel.mCancelFunc += new FennolioOkCancel.FennolioOkCancelClickFunc( this.Cancel_Clicked );
			this.FennolioOkCancel.Changed = false;
		}

		/// <summary>
		/// Returns true, so each OK handler goes on to its own duplicate and empty-name checks.
		/// </summary>
		private bool inputOK()
		{
			return true;
		}

		/// <summary>
		/// The duplicate test is an exact, case-sensitive string match against every class, so an
		/// existing "Rooms" blocks "Rooms" but not "rooms". It runs before the empty-name test. Any
		/// failure shows a message and leaves the dialog open for another try.
		/// </summary>
		private void OK_Clicked()
		{
			if( !inputOK() )
				return;

			System.Collections.Generic.List<profileClass> mL = new System.Collections.Generic.List<profileClass>();

			DBServer.LoadProfileClasses(ref mL);
			foreach( profileClass mC in mL )
			{
				if( mC.mName == nameTextBox.Text )
				{
					// alert user that name already exists
					MessageBox.Show( this, SdlResources.getValue("strClassNameExist"), SdlResources.getValue("strHClassExist"), MessageBoxButtons.OK );
					return;
				}
			}

			// inform user that name cannot be empty
			if( nameTextBox.Text == "" )
			{
				MessageBox.Show( this, SdlResources.getValue("strErrEmpString"), SdlResources.getValue("strNameInvalid"), MessageBoxButtons.OK );
				return;
			}

			DBServer.InsertClass(nameTextBox.Text);

			// The result is set before Close; the callers in this document reload their lists
			// whatever the result.
			DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Same flow as OK_Clicked, but the name only has to be unique among the instances of
		/// mClassID.
		/// </summary>
		private void OK_Clicked_Instance()
		{
			if( !inputOK() )
				return;

			System.Collections.Generic.List<profileInstance> mL = new System.Collections.Generic.List<profileInstance>();

			DBServer.LoadInstances(mClassID,ref mL);
			foreach( profileInstance mC in mL )
			{
				if( mC.mName == nameTextBox.Text )
				{
					// alert user that name already exists
					MessageBox.Show( this, SdlResources.getValue("strInstExist"), SdlResources.getValue("strHInstExist"), MessageBoxButtons.OK );
					return;
				}
			}

			// inform user that name cannot be empty
			if( nameTextBox.Text == "" )
			{
				MessageBox.Show( this, SdlResources.getValue("strErrEmpString"), SdlResources.getValue("strNameInvalid"), MessageBoxButtons.OK );
				return;
			}

			DBServer.InsertInstance(nameTextBox.Text,mClassID);

			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void OK_Clicked_Class_Rename()
		{
			if( !inputOK() )
				return;

			System.Collections.Generic.List<profileClass> mL = new System.Collections.Generic.List<profileClass>();

			DBServer.LoadProfileClasses(ref mL);
			foreach( profileClass mC in mL )
			{
				// Skipping the record with mClassID lets a class be saved under its current name;
				// for example, renaming class 7 from A to A passes.
				if( mC.mName == nameTextBox.Text && mC.mID != mClassID )
				{
					// alert user that name already exists
					MessageBox.Show( this, SdlResources.getValue("strClassNameExist"), SdlResources.getValue("strHClassExist"), MessageBoxButtons.OK );
					return;
				}
			}

			// inform user that name cannot be empty
			if( nameTextBox.Text == "" )
			{
				MessageBox.Show( this, SdlResources.getValue("strErrEmpString"), SdlResources.getValue("strNameInvalid"), MessageBoxButtons.OK );
				return;
			}

			DBServer.Class_Rename(mClassID,nameTextBox.Text);

			DialogResult = DialogResult.OK;
			this.Close();
		}

		private void OK_Clicked_Instance_Rename()
		{
			if( !inputOK() )
				return;

			System.Collections.Generic.List<profileInstance> mL = new System.Collections.Generic.List<profileInstance>();

			DBServer.LoadInstances(mClassID,ref mL);
			foreach( profileInstance mC in mL )
			{
				// Uniqueness is checked within mClassID, the instance's own class, and the
				// instance itself is ignored.
				if( mC.mName == nameTextBox.Text && mC.mID != mInstanceID )
				{
					// alert user that name already exists
					MessageBox.Show( this, SdlResources.getValue("strInstExist"), SdlResources.getValue("strHInstExist"), MessageBoxButtons.OK );
					return;
				}
			}

			// inform user that name cannot be empty
			if( nameTextBox.Text == "" )
			{
				MessageBox.Show( this, SdlResources.getValue("strErrEmpString"), SdlResources.getValue("strNameInvalid"), MessageBoxButtons.OK );
				return;
			}

			DBServer.Instance_Rename(mInstanceID,nameTextBox.Text);

			DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Closes without setting DialogResult; for a form shown with ShowDialog, WinForms then
		/// reports Cancel.
		/// </summary>
		private void Cancel_Clicked()
		{
			this.Close();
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
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.label = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// FennolioOkCancel
			// 
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Location = new System.Drawing.Point(140, 35);
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
			this.FennolioOkCancel.TabIndex = 1;
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(100, 5);
			this.nameTextBox.MaxLength = 100;
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(210, 20);
			this.nameTextBox.TabIndex = 0;
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(5, 5);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(90, 25);
			this.label.TabIndex = 3;
			this.label.Text = "Class Name:";
			this.label.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// FennolioProfilesName
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(314, 67);
			this.Controls.Add(this.FennolioOkCancel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(320, 95);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 95);
			this.Name = "FennolioProfilesName";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add New Class";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
