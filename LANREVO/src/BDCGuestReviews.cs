/*
 * Serializable data holder for one guest review of a venue, with the reply, reviewer, per-category
 * scoring and text content nested as structs.
 */
using System;

namespace LANREVO
{
    [Serializable]
    public class BDCGuestReviews
    {
        public string ReviewID { get; set; }

        public int VenueID { get; set; }

        public string HotelCode { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime DateLastChanged { get; set; }

        public string WebResNumber { get; set; }

        /// <summary>
        /// Reply, Reviewer, Scoring and Content are structs, so they are never null; an unset one
        /// holds default values such as null strings, zero scores and DateTime.MinValue.
        /// </summary>
        public BDCReply Reply { get; set; }

        public BDCReviewer Reviewer { get; set; }

        public BDCScoring Scoring { get; set; }

        public BDCContent Content { get; set; }

        [Serializable]
        public struct BDCReply
        {
            public DateTime DateLastChanged { get; set; }

            public string Text;
        }

        [Serializable]
        public struct BDCContent
        {
            public string LanguageCode;

            public string Headline;

            public string Positive;

            public string Negative;
        }

        /// <summary>
        /// Pairs each category with a BDCScore that carries a review count alongside a score,
        /// unlike BDCScoring, which holds a single float per category.
        /// </summary>
        [Serializable]
        public struct BDCOvarallScore
        {
            public BDCScore ReviewScore;

            public BDCScore Clean;

            public BDCScore Location;

            public BDCScore Comfort;

            public BDCScore Value;
        }

        [Serializable]
        public struct BDCReviewer
        {
            public string CountryCode;

            public string Name;

            public bool IsGenius;
        }

        [Serializable]
        public struct BDCScore
        {
            public int ReviewCount;

            public float Score;
        }

        [Serializable]
        public struct BDCScoring
        {
            public float Score;

            public float Clean;

            public float Facilities;

            public float Location;

            public float Service;

            public float Staff;

            public float Value;

            public float Comfort;
        }
    }
}
