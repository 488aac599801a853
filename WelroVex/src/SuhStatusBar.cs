/*
 * Shows the current user's name in a status bar, followed by " (SU)" when the user is flagged as a
 * super user; setting either property rewrites the text at once.
 */
using System.Windows.Forms;

namespace WelroVex
{
	/// <summary>
	/// Summary description for SuhStatusBar.
	/// </summary>
	public class SuhStatusBar : UserControl
	{
		private System.Windows.Forms.StatusBar StatusBar;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string    mUserName;
		private bool      mIsSuperUser;

		public string UserName
		{
			get{return mUserName;}
			set{mUserName = value; doText();}
		}

		public bool IsSuperUser
		{
			get{return mIsSuperUser;}
			set{mIsSuperUser      = value; doText();}
		}

		public SuhStatusBar()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhStatusBar));
			this.StatusBar = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// StatusBar
			// 
			resources.ApplyResources(this.StatusBar, "StatusBar");
			this.StatusBar.Name = "StatusBar";
			// 
			// SuhStatusBar
			// 
			this.Controls.Add(this.StatusBar);
			this.Name = "SuhStatusBar";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Rebuilds the text from scratch each time, so the suffix never repeats; for example,
		/// UserName "admin" with IsSuperUser true gives "User : admin (SU)".
		/// </summary>
		private void doText()
		{
			StatusBar.Text = "User : " + mUserName;
			if(mIsSuperUser)
				StatusBar.Text += " (SU)";
		}
	}
}
