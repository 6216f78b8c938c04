namespace IxtaTix.ModernClient.Controls.Properties {
    
    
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
        /// Spark account used to provision devices (Spark set-up).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SparkName {
            get {
                return ((string)(this["SparkName"]));
            }
            set {
                this["SparkName"] = value;
            }
        }
        
        /// <summary>
        /// Its password, encrypted with SecureLocalStrings; empty when none is kept.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SparkPassword {
            get {
                return ((string)(this["SparkPassword"]));
            }
            set {
                this["SparkPassword"] = value;
            }
        }
        
        /// <summary>
        /// Spark host for device provisioning.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1:5001")]
        public string SparkURL {
            get {
                return ((string)(this["SparkURL"]));
            }
            set {
                this["SparkURL"] = value;
            }
        }
        
        /// <summary>
        /// Spark management account (Spark set-up).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OnlineName {
            get {
                return ((string)(this["OnlineName"]));
            }
            set {
                this["OnlineName"] = value;
            }
        }
        
        /// <summary>
        /// Its password, encrypted with SecureLocalStrings; empty when none is kept.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string OnlinePassword {
            get {
                return ((string)(this["OnlinePassword"]));
            }
            set {
                this["OnlinePassword"] = value;
            }
        }
        
        /// <summary>
        /// Spark host for the management account.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1:5001")]
        public string OnlineURL {
            get {
                return ((string)(this["OnlineURL"]));
            }
            set {
                this["OnlineURL"] = value;
            }
        }
        
        /// <summary>
        /// Byte 1 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte1 {
            get {
                return ((string)(this["MacByte1"]));
            }
            set {
                this["MacByte1"] = value;
            }
        }
        
        /// <summary>
        /// Byte 2 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte2 {
            get {
                return ((string)(this["MacByte2"]));
            }
            set {
                this["MacByte2"] = value;
            }
        }
        
        /// <summary>
        /// Byte 3 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte3 {
            get {
                return ((string)(this["MacByte3"]));
            }
            set {
                this["MacByte3"] = value;
            }
        }
        
        /// <summary>
        /// Byte 4 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte4 {
            get {
                return ((string)(this["MacByte4"]));
            }
            set {
                this["MacByte4"] = value;
            }
        }
        
        /// <summary>
        /// Byte 5 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte5 {
            get {
                return ((string)(this["MacByte5"]));
            }
            set {
                this["MacByte5"] = value;
            }
        }
        
        /// <summary>
        /// Byte 6 of the MAC address written in production programming (hex).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00")]
        public string MacByte6 {
            get {
                return ((string)(this["MacByte6"]));
            }
            set {
                this["MacByte6"] = value;
            }
        }
        
        /// <summary>
        /// Next serial number written in production programming.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SerialNumber {
            get {
                return ((int)(this["SerialNumber"]));
            }
            set {
                this["SerialNumber"] = value;
            }
        }
        
        /// <summary>
        /// Part number written in production programming.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int PartNumber {
            get {
                return ((int)(this["PartNumber"]));
            }
            set {
                this["PartNumber"] = value;
            }
        }
        
        /// <summary>
        /// Tab last shown in the open-configuration dialog.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int OpenConfigTabIndex {
            get {
                return ((int)(this["OpenConfigTabIndex"]));
            }
            set {
                this["OpenConfigTabIndex"] = value;
            }
        }
    }
}
