/*
 * Data classes mirror a room-product JSON document with no behaviour of their own. A RootObject
 * holds a list of Entity items. Each Entity has an id and partner code, a Name with its text and
 * label attributes, a status and an occupant limit, plus lists of age-based occupancy, bed types
 * and smoking preferences.
 */
using System.Collections.Generic;

namespace Wrappers.ExpediaProduct
{
    public class Attributes
    {
        public string typeOfRoom { get; set; }

        public string roomClass { get; set; }

        public bool includeBedType { get; set; }

        public string customLabel { get; set; }
    }

    public class Name
    {
        public string value { get; set; }

        public Attributes attributes { get; set; }
    }

    public class OccupancyByAge
    {
        public string ageCategory { get; set; }

        public int minAge { get; set; }

        public int maxOccupants { get; set; }
    }

    public class BedType
    {
        public string id { get; set; }

        public string name { get; set; }
    }

    public class SmokingPreference
    {
        public string id { get; set; }

        public string name { get; set; }
    }

    /// <summary>
    /// The lists are null until set, so code reading them has to allow for null.
    /// </summary>
    public class Entity
    {
        public int resourceId { get; set; }

        public string partnerCode { get; set; }

        public Name name { get; set; }

        public string status { get; set; }

        public int maxOccupants { get; set; }

        public List<OccupancyByAge> occupancyByAge { get; set; }

        public List<BedType> bedTypes { get; set; }

        public List<SmokingPreference> smokingPreferences { get; set; }
    }

    public class RootObject
    {
        public List<Entity> entity { get; set; }
    }
}
