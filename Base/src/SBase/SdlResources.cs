namespace SBase
{
    /// <summary>
    /// Looks up the texts of Base.Language by key name. A key that has no text gives the key itself.
    /// </summary>
    public class SdlResources
    {
        public static string getValue(string key)
        {
            return Base.Language.ResourceManager.GetString(key, Base.Language.Culture) ?? key;
        }

        public static string GetStringValue(string key)
        {
            return getValue(key);
        }
    }
}
