namespace BelraBex
{
    /// <summary>
    /// How many devices are registered for one app (Devices.GetAllAppTypeCount): the app's Enums.ShAppTypes value,
    /// its name and the count. LanteLio's ProductCountStruct carries no EnumID, so BelraBex has its own.
    /// </summary>
    public struct ProductCountStruct
    {
        public int EnumID;
        public string ProductCode;
        public int Count;
    }
}
