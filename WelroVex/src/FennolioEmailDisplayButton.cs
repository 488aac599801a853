/*
 * A button with two radio choices beside it, where clicking the button raises evButtonClick with
 * whether the first choice is checked. The second choice starts checked, so a click before
 * initialise reports false. initialise picks the checked choice and can lock both radios. The text
 * and enabled properties pass straight through to the inner controls.
 */
using System;
using System.Windows.Forms;

namespace WelroVex
{
    /// <summary>
    /// A document button with two choices beside it (Email / Display, Print / Display): a click raises
    /// evButtonClick with true when the first choice is selected.
    /// </summary>
    public class FennolioEmailDisplayButton : UserControl
    {
        /// <summary>
        /// The argument is the first radio's checked state at click time, so false means the second
        /// choice was selected.
        /// </summary>
        public delegate void delButtonClick(bool IsRadioButton1);
        public event delButtonClick evButtonClick;

        private Button mButton;
        private RadioButton mRadioButton1;
        private RadioButton mRadioButton2;

        public FennolioEmailDisplayButton()
        {
            mButton = new Button { Name = "button", Location = new System.Drawing.Point(0, 0), Size = new System.Drawing.Size(110, 23) };
            mRadioButton1 = new RadioButton { Name = "radioButton1", Location = new System.Drawing.Point(114, 3), Size = new System.Drawing.Size(60, 17) };
            mRadioButton2 = new RadioButton { Name = "radioButton2", Location = new System.Drawing.Point(176, 3), Size = new System.Drawing.Size(65, 17), Checked = true };
            // A click with no subscribers does nothing because of the null-conditional invoke.
            mButton.Click += (s, e) => evButtonClick?.Invoke(mRadioButton1.Checked);
            Controls.Add(mButton);
            Controls.Add(mRadioButton1);
            Controls.Add(mRadioButton2);
            Size = new System.Drawing.Size(245, 24);
        }

        public bool ButtonEnabled
        {
            get { return mButton.Enabled; }
            set { mButton.Enabled = value; }
        }

        public string ButtonText
        {
            get { return mButton.Text; }
            set { mButton.Text = value; }
        }

        public string RadioButton1Text
        {
            get { return mRadioButton1.Text; }
            set { mRadioButton1.Text = value; }
        }

        public string RadioButton2Text
        {
            get { return mRadioButton2.Text; }
            set { mRadioButton2.Text = value; }
        }

        /// <summary>Selects the first choice (else the second) and, when locked, keeps the user from changing it.</summary>
        public void initialise(bool pRadioButton1Checked, bool pLocked)
        {
            mRadioButton1.Checked = pRadioButton1Checked;
            // Setting both radios keeps exactly one checked, whichever value arrives.
            mRadioButton2.Checked = !pRadioButton1Checked;
            // Locking disables only the radios. The button stays clickable and still reports the
            // locked choice.
            mRadioButton1.Enabled = mRadioButton2.Enabled = !pLocked;
        }
    }
}
