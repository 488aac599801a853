using System.Windows.Forms;
namespace WelroVex
{
	/// <summary>
	/// Summary description for SuhProductSequence.
	/// </summary>
	partial class SuhProductSequence : JalvaVel.FormTemplate
	{
		private FennolioOkCancel FennolioOkCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhProductSequence));
			this.FennolioOkCancel = new FennolioOkCancel();
			this.UpButton = new System.Windows.Forms.Button();
			this.DownButton = new System.Windows.Forms.Button();
			this.listView = new System.Windows.Forms.ListView();
			this.NameHeader = new System.Windows.Forms.ColumnHeader();
			this.DescHeader = new System.Windows.Forms.ColumnHeader();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// FennolioOkCancel
			// 
			this.FennolioOkCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.FennolioOkCancel.Changed = false;
			this.FennolioOkCancel.Location = new System.Drawing.Point(164, 516);
			this.FennolioOkCancel.Name = "FennolioOkCancel";
			this.FennolioOkCancel.Size = new System.Drawing.Size(170, 25);
			this.FennolioOkCancel.TabIndex = 3;
			// 
			// UpButton
			// 
			this.UpButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.UpButton.Enabled = false;
			this.UpButton.Image = ((System.Drawing.Image)(resources.GetObject("UpButton.Image")));
			this.UpButton.Location = new System.Drawing.Point(309, 235);
			this.UpButton.Name = "UpButton";
			this.UpButton.Size = new System.Drawing.Size(25, 25);
			this.UpButton.TabIndex = 1;
			this.UpButton.Click += new System.EventHandler(this.UpButton_Click);
			// 
			// DownButton
			// 
			this.DownButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.DownButton.Enabled = false;
			this.DownButton.Image = ((System.Drawing.Image)(resources.GetObject("DownButton.Image")));
			this.DownButton.Location = new System.Drawing.Point(309, 285);
			this.DownButton.Name = "DownButton";
			this.DownButton.Size = new System.Drawing.Size(25, 25);
			this.DownButton.TabIndex = 2;
			this.DownButton.Click += new System.EventHandler(this.DownButton_Click);
			// 
			// listView
			// 
			this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameHeader,
            this.DescHeader});
			this.listView.FullRowSelect = true;
			this.listView.GridLines = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.Location = new System.Drawing.Point(5, 5);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(299, 501);
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
			// 
			// NameHeader
			// 
			this.NameHeader.Text = "Name";
			this.NameHeader.Width = 80;
			// 
			// DescHeader
			// 
			this.DescHeader.Text = "Description";
			this.DescHeader.Width = 160;
			// 
			// imageList
			// 
			this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList.ImageSize = new System.Drawing.Size(24, 24);
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// SuhProductSequence
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(336, 544);
			this.Controls.Add(this.listView);
			this.Controls.Add(this.DownButton);
			this.Controls.Add(this.UpButton);
			this.Controls.Add(this.FennolioOkCancel);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(320, 550);
			this.Name = "SuhProductSequence";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Accommodation Display Sequences";
			this.Load += new System.EventHandler(this.SuhProductSequence_Load);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
