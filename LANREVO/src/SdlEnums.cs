namespace LANREVO
{
    /// <summary>
    /// Channel and integrator ids SdlVenueChannel.load checks by name.
    /// </summary>
    public class SdlEnums
    {
        /// <summary>
        /// Channels for which a missing SdVenueChannels row still counts as loaded. Their channel ids
        /// are not in the first commit; these negative values stand in until the real ids are known
        /// and match no real channel.
        /// </summary>
        public enum SdhChannelIdSys
        {
            PALMELODGE = -101,
            PALMELODGE2 = -102,
            HMO = -103,
            ADUMO = -104,
            ROOMSCOM = -105,
            SELFCATERING = -106
        }

        public enum SdhIntegratorSys
        {
            /// <summary>
            /// The CRS itself (hosting on LIVE).
            /// </summary>
            CRS = SdlDB.IntegratorID.Lordalia
        }
    }
}
