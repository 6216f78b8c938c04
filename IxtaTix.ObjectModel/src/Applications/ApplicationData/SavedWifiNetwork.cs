using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Represents a saved WiFi network.
    /// </summary>
    public class SavedWifiNetwork : EntityBase
    {
        /// <summary>
        /// Entity class for SavedWifiNetwork.
        /// </summary>
        public static readonly EntityClass SavedWifiNetworkClass = new EntityClass("SavedWifiNetwork");

        /// <summary>
        /// Gets the saved WiFi network's SSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty SSIDProperty = new EntityProperty(100, nameof(SSID)) { DisplayOrdinal = 1, FixedSizeProperty = 64 };

        /// <summary>
        /// Gets the saved WiFi network's BSSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty BSSIDProperty = new EntityProperty(101, nameof(BSSID)) { DisplayOrdinal = 2, FixedSizeProperty = 32 };

        /// <summary>
        /// Gets or sets the saved WiFi network's password.
        /// </summary>
        public static readonly EntityProperty PasswordProperty = new EntityProperty(102, nameof(Password)) { DisplayOrdinal = 3, FixedSizeProperty = 248 };

        /// <summary>
        /// Gets or sets the saved WiFi network's security type.
        /// </summary>
        public static readonly EntityProperty SecurityTypeProperty = new EntityProperty(103, nameof(SecurityType)) { DisplayOrdinal = 4 };

        /// <summary>
        /// Gets or sets the current status of the saved WiFi network.
        /// </summary>
        public static readonly EntityProperty NetworkStatusProperty = new EntityProperty(104, "NetworkStatus");

        /// <summary>
        /// Gets the saved WiFi network's SSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public string SSID
        {
            // The SSID has a fixed size of 64, matching the SSID field of the connected network.
            get { return GetValue<string>(SSIDProperty); }
            set { SetValue(SSIDProperty, value); }
        }

        /// <summary>
        /// Gets the saved WiFi network's BSSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public string BSSID
        {
            // The BSSID has a fixed size of 32, matching the BSSID field of the connected network.
            get { return GetValue<string>(BSSIDProperty); }
            set { SetValue(BSSIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the saved WiFi network's password.
        /// </summary>
        public string Password
        {
            // The password gets the largest fixed size in this model, 248, and it is stored as
            // plain text in the entity.
            get { return GetValue<string>(PasswordProperty); }
            set { SetValue(PasswordProperty, value); }
        }

        /// <summary>
        /// Gets or sets the saved WiFi network's security type.
        /// </summary>
        public WifiSecurityType SecurityType
        {
            // The security type carries no fixed size, because it is an enum rather than a string.
            get { return GetValue<WifiSecurityType>(SecurityTypeProperty); }
            set { SetValue(SecurityTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current status of the saved network connection.
        /// </summary>
        public int NetworkStatus
        {
            // This property uses id 104, separate from the 202 used by the connected network's
            // status, because each class has its own property ids.
            get { return GetValue<int>(NetworkStatusProperty); }
            set { SetValue(NetworkStatusProperty, value); }
        }
    }
}
