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
            // Both calls must come before any window; this Main opens none.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
