namespace MiroTro.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://api.zaldevel.example/")]
        public string url_api {
            get {
                return ((string)(this["url_api"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://zaldevel.example/")]
        public string url_website {
            get {
                return ((string)(this["url_website"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://sht.zaldevel.example/")]
        public string url_patch {
            get {
                return ((string)(this["url_patch"]));
            }
            set {
                this["url_patch"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://launcher.zaldevel.example/v3/")]
        public string url_launcher {
            get {
                return ((string)(this["url_launcher"]));
            }
            set {
                this["url_launcher"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SET portal \"bfa.zaldevel.example\"\r\nSET textLocale \"deDE\"\r\nSET audioLocale \"deDE\"\r\nSET gameTip \"33\"\r\nSET playIntroMovie \"8\"\r\nSET checkAddonVersion \"0\"\r\nSET lastAddonVersion \"80205\"\r\nSET gxMaximize \"0\"\r\nSET M2UseLOD \"0\"")]
        public string config_shconf {
            get {
                return ((string)(this["config_shconf"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MiroTro/V3")]
        public string userAgent {
            get {
                return ((string)(this["userAgent"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("_sht_")]
        public string gameDir {
            get {
                return ((string)(this["gameDir"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://addons.zaldevel.example")]
        public string defaultRemote {
            get {
                return ((string)(this["defaultRemote"]));
            }
        }
    }
}
