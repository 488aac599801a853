namespace WelroVex
{
    /// <summary>The main window's tab the help files are asked for (each has its Documentation sub-folder).</summary>
    public enum SelectedTab
    {
        General,
        FrontDesk,
        Reservations,
        Accounting,
        Stock,
        Admin,
        View
    }
}
