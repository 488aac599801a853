// Stand-in for Elegant.Ui.RibbonLicenser (commercial Elegant.Ui library): holds the licence key the program sets.
namespace Elegant.Ui
{
    public static class RibbonLicenser
    {
        public static string LicenseKey { get; set; }
    }
}
