using System.Windows.Forms;

namespace SharedUtils
{
    /// <summary>
    /// A button that never takes the focus (the on-screen keyboard button of the reason dialogs), so typing goes on
    /// in the text box while it is clicked.
    /// </summary>
    public class NoSelectButton : Button
    {
        public NoSelectButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
