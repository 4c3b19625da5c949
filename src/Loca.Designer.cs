namespace MiroTro {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Loca {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Loca() {
        }

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MiroTro.Loca", typeof(Loca).Assembly);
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
        
        internal static string AOverlayText {
            get {
                return ResourceManager.GetString("AOverlayText", resourceCulture);
            }
        }
        
        internal static string ATabTitle {
            get {
                return ResourceManager.GetString("ATabTitle", resourceCulture);
            }
        }
        
        internal static string GBaseGameDonwload {
            get {
                return ResourceManager.GetString("GBaseGameDonwload", resourceCulture);
            }
        }
        
        internal static string GBaseGameFileName {
            get {
                return ResourceManager.GetString("GBaseGameFileName", resourceCulture);
            }
        }
        
        internal static string GBaseGameHeaderKey {
            get {
                return ResourceManager.GetString("GBaseGameHeaderKey", resourceCulture);
            }
        }
        
        internal static string GBuildInfoFileName {
            get {
                return ResourceManager.GetString("GBuildInfoFileName", resourceCulture);
            }
        }
        
        internal static string GDataFolder {
            get {
                return ResourceManager.GetString("GDataFolder", resourceCulture);
            }
        }
        
        internal static string GExtractinMessage {
            get {
                return ResourceManager.GetString("GExtractinMessage", resourceCulture);
            }
        }
        
        internal static string GGameExe {
            get {
                return ResourceManager.GetString("GGameExe", resourceCulture);
            }
        }
        
        internal static string GGamePath {
            get {
                return ResourceManager.GetString("GGamePath", resourceCulture);
            }
        }
        
        internal static string GGameShExe {
            get {
                return ResourceManager.GetString("GGameShExe", resourceCulture);
            }
        }
        
        internal static string GGameURl {
            get {
                return ResourceManager.GetString("GGameURl", resourceCulture);
            }
        }
        
        internal static string GPlayDelayText {
            get {
                return ResourceManager.GetString("GPlayDelayText", resourceCulture);
            }
        }
        
        internal static string GPLayDownload {
            get {
                return ResourceManager.GetString("GPLayDownload", resourceCulture);
            }
        }
        
        internal static string GPlayUpdatedMessage {
            get {
                return ResourceManager.GetString("GPlayUpdatedMessage", resourceCulture);
            }
        }
        
        internal static string GUpdateFailed {
            get {
                return ResourceManager.GetString("GUpdateFailed", resourceCulture);
            }
        }
        
        internal static string OverlayTitle {
            get {
                return ResourceManager.GetString("OverlayTitle", resourceCulture);
            }
        }
    }
}
