using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using LANREVO.BookingEngine;

namespace LANREVO
{
    /// <summary>
    /// Structure used to store the id of a channel and its active venues.
    /// </summary>
    [Serializable]
    public struct VenueChannelInfo
    {
        public SdlChannel mChannel;
        public SdlVenueChannel mVenueChannel;
        /// <summary>
        /// Holds the product IDs that belong to this channel and venue pairing.
        /// </summary>
        public List<int> ProductIDs;
    }

    /// <summary>
    /// Structure used to store active venue information.
    /// </summary>
    [Serializable]
    public struct VenueChannelRatesStruct
    {
        public int ChannelID;
        public int VenueID;
        public string RateName;
        /// <summary>
        /// RateNameID identifies the rate; RateName is only its display text.
        /// </summary>
        public int RateNameID;
        public string RateCode;
    }
}
