namespace SBase
{
    /// <summary>
    /// The server code's other name for SdlResources: the same lookup of Base.Language texts by key.
    /// </summary>
    public class GarletorResources
    {
        public static string getValue(string key)
        {
            return SdlResources.getValue(key);
        }
    }
}
