// Stand-in for Elegant.Ui.Label (commercial Elegant.Ui library): a WinForms label whose alignment is set through TextAlignment.
using System.Drawing;

namespace Elegant.Ui
{
    public class Label : System.Windows.Forms.Label
    {
        public ContentAlignment TextAlignment
        {
            get { return TextAlign; }
            set { TextAlign = value; }
        }
    }
}
