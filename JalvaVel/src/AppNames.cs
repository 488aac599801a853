using BelraBex;

namespace JalvaVel
{
    // Names the desktop forms (WelroVex) give the running app (SdlDB.CurrentApp), as SdlDB.SdlApps does.

    /// <summary>The accommodation app, which edits room types.</summary>
    public static class App
    {
        public const Enums.ShAppTypes Suh_Vin = Enums.ShAppTypes.RES;
    }

    /// <summary>The touch-screen POS app.</summary>
    public static class AppType
    {
        public const Enums.ShAppTypes TouchPOS = Enums.ShAppTypes.POS;
    }

    public static class SDLEnums
    {
        /// <summary>Apps sold on their own; the spa has no ShAppTypes member and takes a new value.</summary>
        public static class SdlIndividualApp
        {
            public const Enums.ShAppTypes Spa = (Enums.ShAppTypes)9001;
        }
    }
}
