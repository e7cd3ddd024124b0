/*
 * Holds user-scoped URL settings as plain strings. Each property reads and writes its value
 * through the ApplicationSettingsBase indexer, keyed by the property name, and the attribute value
 * is the default until a user value is stored. One shared instance is reached through Instance.
 */
namespace Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "11.0.0.0")]
    internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized returns a thread-safe wrapper, so the single instance can be read from
        /// background threads as well as the UI thread.
        /// </summary>
        private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));
        
        public static AppSettings Instance {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Because the setting is user-scoped, the setter can change it at runtime; the change is
        /// kept per user only after Save on the settings object is called.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://site1.sbisec.co.jp")]
        public string SbiUrl {
            get {
                // The key must match the property name exactly; the stored object is cast back to
                // string.
                return ((string)(this["SbiUrl"]));
            }
            set {
                this["SbiUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://member.rakuten-sec.co.jp")]
        public string RakutenUrl {
            get {
                return ((string)(this["RakutenUrl"]));
            }
            set {
                this["RakutenUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://kabu.click-sec.com")]
        public string GmoUrl {
            get {
                return ((string)(this["GmoUrl"]));
            }
            set {
                this["GmoUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://stocks.finance.yahoo.co.jp")]
        public string QuoteUrl {
            get {
                return ((string)(this["QuoteUrl"]));
            }
            set {
                this["QuoteUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8080/license")]
        public string LicenseUrl {
            get {
                return ((string)(this["LicenseUrl"]));
            }
            set {
                this["LicenseUrl"] = value;
            }
        }
    }
}
