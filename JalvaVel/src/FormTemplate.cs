using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// The base of the suite's windows (SdlDB.OpenForm/OpenResForm take one). Its subclasses use only what Form has.
    /// </summary>
    public class FormTemplate : Form
    {
        public FormTemplate()
        {
        }

        /// <summary>
        /// A window centred on its owner stays on the screen, as Windows places it: Mono centres it on the owner (after
        /// OnLoad) even where that puts its top above the screen (a report dialog 630 high over the report list at the
        /// screen's top lay at y -49); so it is centred here, kept inside the working area and placed there (Manual).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (StartPosition != FormStartPosition.CenterParent) return;
            CenterToParent();
            Rectangle lArea = Screen.FromControl(this).WorkingArea;
            Location = new Point(Math.Max(lArea.Left, Math.Min(Left, lArea.Right - Width)), Math.Max(lArea.Top, Math.Min(Top, lArea.Bottom - Height)));
            StartPosition = FormStartPosition.Manual;
        }
    }
}
