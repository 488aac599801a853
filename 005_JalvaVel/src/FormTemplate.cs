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
    }
}
