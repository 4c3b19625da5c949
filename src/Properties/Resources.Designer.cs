namespace MiroTro.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MiroTro.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string gameAppWoW {
            get {
                return ResourceManager.GetString("gameAppWoW", resourceCulture);
            }
        }
        
        internal static string gameAppWoWArguments {
            get {
                return ResourceManager.GetString("gameAppWoWArguments", resourceCulture);
            }
        }
        
        internal static string gameDirectory {
            get {
                return ResourceManager.GetString("gameDirectory", resourceCulture);
            }
        }
        
        internal static string gamePatchName {
            get {
                return ResourceManager.GetString("gamePatchName", resourceCulture);
            }
        }
        
        internal static string SettingsApiNr {
            get {
                return ResourceManager.GetString("SettingsApiNr", resourceCulture);
            }
        }
        
        internal static string SHTproc {
            get {
                return ResourceManager.GetString("SHTproc", resourceCulture);
            }
        }
    }
}
