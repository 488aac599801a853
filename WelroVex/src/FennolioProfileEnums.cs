namespace WelroVex
{
    /// <summary>Which entry the profile lists select after they are reloaded: the first, the last (a new one) or a given index.</summary>
    public enum enSelAction
    {
        Zero,
        Last,
        Index
    }

    /// <summary>What the profile name dialog (FennolioProfilesName) does: add or rename a profile class or instance.</summary>
    public enum enEditType
    {
        AddClass,
        AddInstance,
        ReClass,
        ReInstance
    }
}
