using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SBase
{
    /// <summary>
    /// Extension helpers for the JSON the server code sends and receives.
    /// </summary>
    public static class DBUtils
    {
        /// <summary>True for a missing or null token, an empty array/object and an empty string.</summary>
        public static bool IsNullOrEmpty(this JToken pToken)
        {
            if (pToken == null)
            {
                return true;
            }
            switch (pToken.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return true;
                case JTokenType.Array:
                case JTokenType.Object:
                    return !pToken.HasValues;
                case JTokenType.String:
                    return string.IsNullOrEmpty((string)pToken);
                default:
                    return false;
            }
        }

        /// <summary>Compact JSON text, without null values.</summary>
        public static string ConvertJsonToString(this JToken pValue)
        {
            JsonSerializerSettings lJSONSettings = new JsonSerializerSettings();
            lJSONSettings.Formatting = Formatting.None;
            lJSONSettings.NullValueHandling = NullValueHandling.Ignore;
            return JsonConvert.SerializeObject(pValue, lJSONSettings);
        }

        public static T GetValue<T>(this JToken pToken)
        {
            return pToken.Value<T>();
        }
    }
}
