// The settings of the LanteLio library: the addresses of the web services its proxies call.
namespace LanteLio.Properties {

    [global::System.Configuration.SettingsProviderAttribute(typeof(global::System.Configuration.LocalFileSettingsProvider))]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        /// <summary>
        /// Synchronized wraps the single instance so that reads from several threads go through one
        /// lock; the wrapper is built once when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        /// <summary>
        /// Every caller shares this one instance, so settings are read through Settings.Default
        /// rather than a new Settings object.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Application-scoped and read-only, since there is no setter. The default applies unless
        /// the application's configuration file gives another value, and WebServiceUrl marks the
        /// value as a service address.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://sms-gateway.example/SMSService/SMSService.asmx")]
        public string LanteLio_SdlSMSService_NuxSMSWebService {
            get {
                // The indexer looks the value up by name, so this string must match the property
                // name exactly or the lookup fails at run time.
                return ((string)(this["LanteLio_SdlSMSService_NuxSMSWebService"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost/crs/PMS2EMAIL.asmx")]
        public string LanteLio_PMS2EMAIL_PMS2EMAIL {
            get {
                // The key here follows the same rule, matching its property name.
                return ((string)(this["LanteLio_PMS2EMAIL_PMS2EMAIL"]));
            }
        }
    }
}
