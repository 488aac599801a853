using System.Drawing;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// Input rules for text fields. A rule is a comma-separated list of allowed characters, each item one character
    /// ("&amp;", " ", "-") or a range "a-z"; e.g. "a-z,A-Z,0-9,.,-". A ',' can't be listed, so it is never allowed.
    /// </summary>
    public static class FennolioValidateText
    {
        /// <summary>Back colour of a field that must be filled in.</summary>
        public static Color BackcolorEnforced = Color.LightYellow;

        /// <summary>Back colour of the venue's user-defined fields.</summary>
        public static Color BackcolorUserFields = Color.LightCyan;

        /// <summary>
        /// Limits the field to pMaxLength characters and to the characters pAllowedChars lists (other typed keys are
        /// dropped; control keys such as backspace pass); an enforced field gets BackcolorEnforced.
        /// </summary>
        public static void initialise(Control pControl, int pMaxLength, string pAllowedChars, bool pEnforced = false)
        {
            if (pControl is TextBoxBase)
                ((TextBoxBase)pControl).MaxLength = pMaxLength;
            else if (pControl is ComboBox)
                ((ComboBox)pControl).MaxLength = pMaxLength;

            pControl.KeyPress += (sender, e) =>
            {
                if (!char.IsControl(e.KeyChar) && !isAllowed(e.KeyChar, pAllowedChars))
                    e.Handled = true;
            };

            if (pEnforced)
                pControl.BackColor = BackcolorEnforced;
        }

        /// <summary>
        /// True when every character of pText is one that pAllowedChars lists (an empty text is valid).
        /// </summary>
        public static bool validateText(string pText, string pAllowedChars)
        {
            if (pText == null)
                return true;

            foreach (char c in pText)
            {
                if (!isAllowed(c, pAllowedChars))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Enables or disables the field, showing it with the window colour when enabled and the control colour when not.
        /// </summary>
        public static void showEnabled(Control pControl, bool pEnabled)
        {
            pControl.Enabled = pEnabled;
            pControl.BackColor = pEnabled ? SystemColors.Window : SystemColors.Control;
        }

        private static bool isAllowed(char pChar, string pAllowedChars)
        {
            foreach (string item in pAllowedChars.Split(','))
            {
                if (item.Length == 1 && item[0] == pChar)
                    return true;
                if (item.Length == 3 && item[1] == '-' && pChar >= item[0] && pChar <= item[2])
                    return true;
            }
            return false;
        }
    }
}
