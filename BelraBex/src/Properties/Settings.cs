// The project's settings class (Settings.settings / Settings.Designer.cs in Visual Studio), which the first commit
// lacks: the web-service URLs of the PMS2WEB and SHD2WEB proxies (each reads its own in its constructor). The host program's
// .config overrides it in its <applicationSettings><BelraBex.Properties.Settings> section.
namespace BelraBex.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://services.example/crs/pms2web.asmx")]
        public string BelraBex_PMS2WEB_PMS2WEB {
            get {
                return ((string)(this["BelraBex_PMS2WEB_PMS2WEB"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("https://services.vendor.example/SHD2Web/SHD2Web.asmx")]
        public string BelraBex_SHD2WEB_SHD2WEB {
            get {
                return ((string)(this["BelraBex_SHD2WEB_SHD2WEB"]));
            }
        }
    }
}
