/*
 * A fixed-size dialog holding a number box and an OK button, where Copies returns the box's
 * current value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SuhVingCardInterface
{
	/// <summary>
	/// Asks how many key cards to encode for the room before a VingCard encode. Copies is 1 unless the user
	/// chooses more; closing the dialog any other way keeps the number shown.
	/// </summary>
	public class KeyCardCopies : Form
	{
		private Label labelCopies;
		/// <summary>
		/// The Minimum and Maximum set in InitializeComponent keep Copies between 1 and 9.
		/// </summary>
		private NumericUpDown numericCopies;
		private Button buttonOK;

		public KeyCardCopies()
		{
			InitializeComponent();
		}

		public int Copies
		{
			get { return (int)numericCopies.Value; }
		}

		private void InitializeComponent()
		{
			this.labelCopies = new Label();
			this.numericCopies = new NumericUpDown();
			this.buttonOK = new Button();
			((System.ComponentModel.ISupportInitialize)(this.numericCopies)).BeginInit();
			this.SuspendLayout();
			this.labelCopies.AutoSize = true;
			this.labelCopies.Location = new Point(12, 16);
			this.labelCopies.Text = "Number of key cards:";
			this.numericCopies.Location = new Point(140, 12);
			this.numericCopies.Size = new Size(60, 20);
			this.numericCopies.Minimum = 1;
			this.numericCopies.Maximum = 9;
			this.numericCopies.Value = 1;
			this.numericCopies.Name = "numericCopies";
			this.buttonOK.Location = new Point(125, 44);
			this.buttonOK.Size = new Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.DialogResult = DialogResult.OK;
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new Size(214, 78);
			this.Controls.Add(this.labelCopies);
			this.Controls.Add(this.numericCopies);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "KeyCardCopies";
			this.Text = "Key Cards";
			((System.ComponentModel.ISupportInitialize)(this.numericCopies)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
