namespace JalvaVel.Properties {
    /// <summary>
    /// The library's application settings: the SHD2WEB web-service URL the proxy starts with
    /// (SdlDB then sets the URL from SemperSHD.config).
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://services.vendor.example/SHD2Web/SHD2Web.asmx")]
        public string JalvaVel_SHD2WEB_SHD2WEB {
            get {
                return ((string)(this["JalvaVel_SHD2WEB_SHD2WEB"]));
            }
        }
    }
}
