using System;
using System.Windows.Forms;

namespace SDKSampleCSharp
{
    static class Program
    {
        /// <summary>
        /// 응용 프로그램의 기본 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any window.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The enrolment checks the print against the venue's POS users, so the client core starts first (with no forms
            // synchronization context, which under Mono would hold the server's replies to a waiting window thread).
            WindowsFormsSynchronizationContext.AutoInstall = false;
            new JalvaVel.SdlDB(BelraBex.Enums.ShAppTypes.POS);
            JalvaVel.SdlDB.Active = true;
            new JalvaVel.SdlCache(false);
            Scan.callerOnReturn1 += (img1, img2, feature) => Console.WriteLine(feature == null ? "Enrolment failed." : "Enrolled a template of " + feature.Length.ToString() + " bytes.");
            new Scan().Start();
        }
    }
}
