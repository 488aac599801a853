// Stands in for DigitalPersona.Form_Main (the U.are.U SDK's enrolment window): only the members WelroVex SuhUser
// calls. It looks for readers the way the SDK does on open; this stand-in has none to offer.
using System.Windows.Forms;

namespace DigitalPersona
{
    public class Form_Main : Form
    {
        /// <summary>The reader found when the window opened; null when no U.are.U reader is attached.</summary>
        public object CurrentReader { get; private set; }

        /// <summary>The enrolled fingerprint (byte[]) after Enroll; null when nothing was enrolled.</summary>
        public object ReturnVal { get; private set; }

        public Form_Main()
        {
            CurrentReader = null;
            ReturnVal = null;
        }

        /// <summary>Enrols a finger on the current reader; without a reader nothing is captured.</summary>
        public void Enroll()
        {
            if (CurrentReader == null)
                ReturnVal = null;
        }
    }
}
