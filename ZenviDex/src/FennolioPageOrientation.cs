using System.Windows.Forms;

namespace ZenviDex
{
    /// <summary>
    /// The page orientation choice of the report forms (Portrait / Landscape): the forms read
    /// radioButtonPortriat.Checked / radioButtonLandScape.Checked before they print.
    /// </summary>
    public class FennolioPageOrientation : UserControl
    {
        private GroupBox groupBoxOrientation;
        public RadioButton radioButtonPortriat;
        public RadioButton radioButtonLandScape;

        public FennolioPageOrientation()
        {
            this.groupBoxOrientation = new GroupBox();
            this.radioButtonPortriat = new RadioButton();
            this.radioButtonLandScape = new RadioButton();
            this.groupBoxOrientation.SuspendLayout();
            this.SuspendLayout();
            this.radioButtonPortriat.AutoSize = true;
            this.radioButtonPortriat.Checked = true;
            this.radioButtonPortriat.Location = new System.Drawing.Point(10, 18);
            this.radioButtonPortriat.Name = "radioButtonPortriat";
            this.radioButtonPortriat.Text = "Portrait";
            this.radioButtonLandScape.AutoSize = true;
            this.radioButtonLandScape.Location = new System.Drawing.Point(10, 40);
            this.radioButtonLandScape.Name = "radioButtonLandScape";
            this.radioButtonLandScape.Text = "Landscape";
            this.groupBoxOrientation.Controls.Add(this.radioButtonPortriat);
            this.groupBoxOrientation.Controls.Add(this.radioButtonLandScape);
            this.groupBoxOrientation.Dock = DockStyle.Fill;
            this.groupBoxOrientation.Name = "groupBoxOrientation";
            this.groupBoxOrientation.Text = "Page Orientation";
            this.Controls.Add(this.groupBoxOrientation);
            this.Name = "FennolioPageOrientation";
            this.Size = new System.Drawing.Size(107, 66);
            this.groupBoxOrientation.ResumeLayout(false);
            this.groupBoxOrientation.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
