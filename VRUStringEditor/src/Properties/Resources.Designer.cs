namespace VRUStringEditor.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VRUStringEditor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static byte[] IxtaTix_Binaries_Internal {
            get {
                object obj = ResourceManager.GetObject("IxtaTix_Binaries_Internal", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] IxtaTix_Core_ObjectModel {
            get {
                object obj = ResourceManager.GetObject("IxtaTix_Core_ObjectModel", resourceCulture);
                return ((byte[])(obj));
            }
        }
       
        
        internal static byte[] IxtaTix_HardwareDefinitions_Internal {
            get {
                object obj = ResourceManager.GetObject("IxtaTix_HardwareDefinitions_Internal", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] IxtaTix_HardwareDefinitions_MPC20 {
            get {
                object obj = ResourceManager.GetObject("IxtaTix_HardwareDefinitions_MPC20", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] IxtaTix_ObjectModel {
            get {
                object obj = ResourceManager.GetObject("IxtaTix_ObjectModel", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        internal static byte[] protobuf_net {
            get {
                object obj = ResourceManager.GetObject("protobuf_net", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] VRUPRO {
            get {
                object obj = ResourceManager.GetObject("VRUPRO", resourceCulture);
                return ((byte[])(obj));
            }
        }
    }
}
