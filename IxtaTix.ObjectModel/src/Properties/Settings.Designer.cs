namespace IxtaTix.ObjectModel.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "14.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Paths of the configurations opened last, newest first.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection RecentConfigurations {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentConfigurations"]));
            }
            set {
                this["RecentConfigurations"] = value;
            }
        }
        
        /// <summary>
        /// File versions that can be upgraded, as "first-last" ranges (both included).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>2.3.11147-8.12.99999</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection SupportedVersions {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SupportedVersions"]));
            }
            set {
                this["SupportedVersions"] = value;
            }
        }
        
        /// <summary>
        /// Whether the file association is checked at start.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CheckAssociationOnStart {
            get {
                return ((bool)(this["CheckAssociationOnStart"]));
            }
            set {
                this["CheckAssociationOnStart"] = value;
            }
        }
        
        /// <summary>
        /// The Spark service host (host:port).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1:5001")]
        public string SparkHost {
            get {
                return ((string)(this["SparkHost"]));
            }
            set {
                this["SparkHost"] = value;
            }
        }
        
        /// <summary>
        /// Serial conduit: port, baud rate, data bits, parity, stop bits.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>COM1</string><string>115200</string><string>8</string><string>None</string><string>One</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection SerialConduitSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SerialConduitSettings"]));
            }
            set {
                this["SerialConduitSettings"] = value;
            }
        }
        
        /// <summary>
        /// RP1210 conduit: driver, device id, port, CAN address.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string></string><string>1</string><string>1</string><string>249</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection RP1210ConduitSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RP1210ConduitSettings"]));
            }
            set {
                this["RP1210ConduitSettings"] = value;
            }
        }
        
        /// <summary>
        /// ECOM conduit: serial number, CAN address, bit rate.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>0</string><string>249</string><string>250</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection ECOMConduitSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ECOMConduitSettings"]));
            }
            set {
                this["ECOMConduitSettings"] = value;
            }
        }
        
        /// <summary>
        /// ECOM adapters found last ("0" is any).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>0</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection ECOMConduitAvaliableSerialNumbers {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["ECOMConduitAvaliableSerialNumbers"]));
            }
            set {
                this["ECOMConduitAvaliableSerialNumbers"] = value;
            }
        }
        
        /// <summary>
        /// USB HID conduit: vendor id, product id.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>0</string><string>0</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection USBHidConduitSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["USBHidConduitSettings"]));
            }
            set {
                this["USBHidConduitSettings"] = value;
            }
        }
        
        /// <summary>
        /// Kvaser conduit: channel number.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"><string>0</string></ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection KvaserConduitSettings {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["KvaserConduitSettings"]));
            }
            set {
                this["KvaserConduitSettings"] = value;
            }
        }
    }
}
