namespace IxtaTix.Toolkit.Properties
{
    /// <summary>
    /// User settings of the toolkit: the main window's placement (MainWindow), the chosen hardware
    /// and conduit (ConduitPanel, RootViewModel.HardwareChanged), the display's TCP/IP address and
    /// subnet, and the last package loaded (RootViewModel.LoadCommand).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowTop
        {
            get
            {
                return ((double)(this["WindowTop"]));
            }
            set
            {
                this["WindowTop"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowLeft
        {
            get
            {
                return ((double)(this["WindowLeft"]));
            }
            set
            {
                this["WindowLeft"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("600")]
        public double WindowHeight
        {
            get
            {
                return ((double)(this["WindowHeight"]));
            }
            set
            {
                this["WindowHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("900")]
        public double WindowWidth
        {
            get
            {
                return ((double)(this["WindowWidth"]));
            }
            set
            {
                this["WindowWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WindowMaximised
        {
            get
            {
                return ((bool)(this["WindowMaximised"]));
            }
            set
            {
                this["WindowMaximised"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HardwareType
        {
            get
            {
                return ((string)(this["HardwareType"]));
            }
            set
            {
                this["HardwareType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedConduit
        {
            get
            {
                return ((string)(this["SelectedConduit"]));
            }
            set
            {
                this["SelectedConduit"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string ConfigIPAddress
        {
            get
            {
                return ((string)(this["ConfigIPAddress"]));
            }
            set
            {
                this["ConfigIPAddress"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("255.0.0.0")]
        public string ConfigSubnet
        {
            get
            {
                return ((string)(this["ConfigSubnet"]));
            }
            set
            {
                this["ConfigSubnet"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPath
        {
            get
            {
                return ((string)(this["SelectedPath"]));
            }
            set
            {
                this["SelectedPath"] = value;
            }
        }
    }
}
