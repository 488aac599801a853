// Stand-in for Elegant.Ui.Panel (commercial Elegant.Ui library): a plain WinForms panel.
namespace Elegant.Ui
{
    public class Panel : System.Windows.Forms.Panel
    {
    }
}
