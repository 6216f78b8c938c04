namespace LanbeTro.Windows.Spark.Properties
{
    /// <summary>
    /// User settings of the Spark client. CurrentVersion and LastUpgradePath carry the upgrade
    /// state across versions (App and ChannelManagerViewModel.ExecuteVersionUpgrade); ServerAddress
    /// is the Spark host the login form starts with.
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
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CurrentVersion
        {
            get
            {
                return ((string)(this["CurrentVersion"]));
            }
            set
            {
                this["CurrentVersion"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastUpgradePath
        {
            get
            {
                return ((string)(this["LastUpgradePath"]));
            }
            set
            {
                this["LastUpgradePath"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string ServerAddress
        {
            get
            {
                return ((string)(this["ServerAddress"]));
            }
            set
            {
                this["ServerAddress"] = value;
            }
        }
    }
}
