/*
 * Exposes one read-only, application-scoped string setting through a single shared settings object
 * that callers reach via Default; the value comes from the application's configuration file, or
 * from the declared default when the file does not set it.
 */
namespace ShSERVER.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so access from several threads is serialized; it is
        /// created once, on first use of the class.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// The address the server's ILordaliaServer service listens on (host:port/path, without http://),
        /// the counterpart of the client's DBServerString in Lordalia.config.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1:8000/LordaliaServer")]
        public string DBServerString {
            get {
                // The indexer looks the value up by property name and returns an object, hence the
                // cast.
                return ((string)(this["DBServerString"]));
            }
        }
    }
}
