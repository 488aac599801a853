// Stand-in for Elegant.Ui.SkinManager and Elegant.Ui.EmbeddedTheme (commercial Elegant.Ui library): holds the
// theme the program chooses; the stand-in controls draw as plain WinForms controls whatever the theme.
namespace Elegant.Ui
{
    public enum EmbeddedTheme
    {
        Office
    }

    public static class SkinManager
    {
        public static EmbeddedTheme DefaultTheme { get; set; }
    }
}
