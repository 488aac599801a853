// Stands in for SdImages.SuhTreeViewIconsForm, the icon picker of the original image library (not in the repo):
// the callers open it with the current icon index and read SelectedIconIndex after it closes.
using System.Drawing;
using System.Windows.Forms;

namespace SdImages
{
    public class SuhTreeViewIconsForm : Form
    {
        private const int IconCount = 64;
        private readonly ListBox mList = new ListBox { Dock = DockStyle.Fill };

        /// <summary>The icon chosen; the index the picker was opened with when closed without choosing.</summary>
        public int SelectedIconIndex { get; private set; }

        public SuhTreeViewIconsForm(int pImageIndex)
        {
            SelectedIconIndex = pImageIndex;
            for (int i = 0; i < IconCount; i++)
                mList.Items.Add("Icon " + i);
            if (pImageIndex >= 0 && pImageIndex < IconCount)
                mList.SelectedIndex = pImageIndex;
            mList.DoubleClick += (s, e) => { if (mList.SelectedIndex >= 0) { SelectedIconIndex = mList.SelectedIndex; DialogResult = DialogResult.OK; } };
            Button lOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
            lOK.Click += (s, e) => { if (mList.SelectedIndex >= 0) SelectedIconIndex = mList.SelectedIndex; DialogResult = DialogResult.OK; };
            Controls.Add(mList);
            Controls.Add(lOK);
            ClientSize = new Size(200, 300);
            Text = "Icons";
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
