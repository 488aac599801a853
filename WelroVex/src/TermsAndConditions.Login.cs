namespace WelroVex
{
    // The terms a user accepts at login are Lordalia's own (the channel the software is licensed through).
    public partial class TermsAndConditions
    {
        public const int cLogin = (int)ChannelId.Lordalia;
    }

    /// <summary>The channels whose terms and conditions the form shows (positive ids).</summary>
    public enum ChannelId
    {
        Lordalia = 1
    }
}
