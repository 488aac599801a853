namespace LANREVO
{
    /// <summary>
    /// Channels whose contract page ChannelContracts gives. The marketing-plan channel ids are not in
    /// the first commit; their negative values stand in until the real ids are known and match no
    /// real channel.
    /// </summary>
    public enum ChannelId
    {
        Lordalia = SdlDB.ChannelID.Lordalia,
        BookingCom = SdlDB.ChannelID.BookingCom,
        Expedia = SdlDB.ChannelID.Expedia,
        FreeOnlineMarketingPlan = -201,
        WifiOnlineMarketingPlan = -202,
        RestaurantOnlineMarketingPlan = -203,
        CampOnlineMarketingPlan = -204,
        OnlineMarketingPlanRevolution = -205,
        Professional_OnlineMarketingPlan = -206
    }
}
