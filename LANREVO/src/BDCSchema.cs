/*
 * Two serializable data holders with no logic: a BDCOpportunity, tied to a venue and a channel
 * property, with its text, URL, image bytes and a list of BDCOppCategory entries.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    /// Categories can be serialized along with the rest because BDCOppCategory carries the same
    /// attribute.
    /// </summary>
    [Serializable]
    public class BDCOpportunity
    {
        public string OpportunityID { get; set; }
        public List<BDCOppCategory> Categories { get; set; }
        public string Category { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Instructions { get; set; }
        public string CTA { get; set; }
        public string URL { get; set; }
        public string DestinationAPI { get; set; }
        public string Implementation { get; set; }
        public byte[] Image { get; set; }
        public string Action { get; set; }
        public int VenueID { get; set; }
        public int ChannelPropertyID { get; set; }

        public BDCOpportunity()
        {

        }
    }

    [Serializable]
    public class BDCOppCategory
    {
        public string CategoryName;

        public BDCOppCategory()
        {

        }
    }
}
