using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SharedUtils
{
    /// <summary>
    /// A touch-screen number pad: each button raises callerButtonClicked with its text ("0"-"9",
    /// "." or "Reset"). The static Show/HideWindowsKeyboard open and close the system's on-screen
    /// keyboard, whose process ID is kept in mProcessID (0 while it is closed).
    /// </summary>
    public class FennolioKeyboard : UserControl
    {
        public delegate void ButtonClicked(string pNumber);

        /// <summary>Raised by every pad button, to whichever form is listening.</summary>
        public static event ButtonClicked callerButtonClicked;

        /// <summary>The process of the on-screen keyboard opened by ShowWindowsKeyboard, or 0.</summary>
        public static int mProcessID = 0;

        private static readonly string[] mKeys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0", "Reset" };

        public FennolioKeyboard()
        {
            TableLayoutPanel lPanel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
            for (int i = 0; i < 3; i++) lPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
            for (int i = 0; i < 4; i++) lPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            foreach (string lKey in mKeys)
            {
                Button lButton = new Button { Text = lKey, Dock = DockStyle.Fill, TabStop = false, BackColor = Color.DimGray, FlatStyle = FlatStyle.Flat };
                lButton.Click += (sender, e) => callerButtonClicked?.Invoke(((Button)sender).Text);
                lPanel.Controls.Add(lButton);
            }
            Controls.Add(lPanel);
            Size = new Size(221, 270);
        }

        /// <summary>Opens the system's on-screen keyboard (osk.exe).</summary>
        public static void ShowWindowsKeyboard()
        {
            try
            {
                Process lProcess = Process.Start("osk.exe");
                mProcessID = lProcess != null ? lProcess.Id : 0;
            }
            catch (Exception ex)
            {
                mProcessID = 0;
                JalvaVel.SdlDB.WriteLog("FennolioKeyboard: " + ex.Message);
            }
        }

        /// <summary>Closes the on-screen keyboard that ShowWindowsKeyboard opened.</summary>
        public static void HideWindowsKeyboard()
        {
            try
            {
                if (mProcessID > 0)
                {
                    Process lProcess = Process.GetProcessById(mProcessID);
                    if (!lProcess.HasExited) lProcess.Kill();
                }
            }
            catch (ArgumentException)
            {
                // The keyboard was already closed by the user.
            }
            mProcessID = 0;
        }
    }
}
