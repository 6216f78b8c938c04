using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Represents the network information for a connected Shepherd.
    /// </summary>
    public class ConnectedNetworkInfo : EntityBase
    {
        /// <summary>
        /// Entity class for ConnectedNetworkInfo.
        /// </summary>
        public static readonly EntityClass ConnectedNetworkInfoClass = new EntityClass("ConnectedNetworkInfo");

        // ------------------------------------------------------------------------------------------------
        // Properties
        // ------------------------------------------------------------------------------------------------

        /// <summary>
        /// Gets the network adapter type.
        /// </summary>
        public static readonly EntityProperty NetworkAdapterProperty = new EntityProperty(201, "NetworkAdapter");

        /// <summary>
        /// Gets or sets the current status of the network connection.
        /// </summary>
        public static readonly EntityProperty NetworkStatusProperty = new EntityProperty(202, "NetworkStatus");

        /// <summary>
        /// Gets the IP address of the network connection.
        /// </summary>
        public static readonly EntityProperty NetworkIPAddressProperty = new EntityProperty(203, "NetworkIPAddress") { FixedSizeProperty = 16 };

        /// <summary>
        /// Gets the network connection's network mask.
        /// </summary>
        public static readonly EntityProperty NetworkNetmaskProperty = new EntityProperty(204, "NetworkNetmask") { FixedSizeProperty = 16 };

        /// <summary>
        /// Gets the IP address of the network connection's gateway.
        /// </summary>
        public static readonly EntityProperty NetworkGatewayProperty = new EntityProperty(205, "NetworkGateway") { FixedSizeProperty = 16 };

        /// <summary>
        /// Gets the MAC address of the networn connection.
        /// </summary>
        public static readonly EntityProperty NetworkMACAddressProperty = new EntityProperty(206, "NetworkMACAddress") { FixedSizeProperty = 32 };

        /// <summary>
        /// Gets the WiFi network's SSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty NetworkWifiSSIDProperty = new EntityProperty(207, "NetworkWifiSSID") { FixedSizeProperty = 64 };

        /// <summary>
        /// Gets the WiFi network's BSSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty NetworkWifiBSSIDProperty = new EntityProperty(208, "NetworkWifiBSSID") { FixedSizeProperty = 32 };

        /// <summary>
        /// Gets the WiFi network's frequency.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty NetworkWiFiFrequencyProperty = new EntityProperty(209, "NetworkWiFiFrequency");

        /// <summary>
        /// Gets the WiFi network's signal level.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public static readonly EntityProperty NetworkWiFiSignalLevelProperty = new EntityProperty(210, "NetworkWiFiSignalLevel");

        /// <summary>
        /// Gets the network adapter type.
        /// </summary>
        public SupportedNetworkHardware NetworkAdapter
        {
            // The adapter value is stored and returned as given; nothing here checks that the
            // Wi-Fi fields agree with it.
            get { return GetValue<SupportedNetworkHardware>(NetworkAdapterProperty); }
            set { SetValue(NetworkAdapterProperty, value); }
        }

        /// <summary>
        /// Gets the current status of the network connection.
        /// </summary>
        public int NetworkStatus
        {
            // The status is stored as a raw integer, and this class assigns no meaning to any
            // particular value.
            get { return GetValue<int>(NetworkStatusProperty); }
            set { SetValue(NetworkStatusProperty, value); }
        }

        /// <summary>
        /// Gets the IP address of the network connection.
        /// </summary>
        public string NetworkIPAddress
        {
            // The backing property is declared with a fixed size of 16, so an address is expected
            // to fit that field when the entity is stored at a fixed size.
            get { return GetValue<string>(NetworkIPAddressProperty); }
            set { SetValue(NetworkIPAddressProperty, value); }
        }

        /// <summary>
        /// Gets the network connection's network mask.
        /// </summary>
        public string NetworkNetmask
        {
            // The mask shares the 16 fixed size used for the IP address and gateway.
            get { return GetValue<string>(NetworkNetmaskProperty); }
            set { SetValue(NetworkNetmaskProperty, value); }
        }

        /// <summary>
        /// Gets the IP address of the network connection's gateway.
        /// </summary>
        public string NetworkGateway
        {
            // The gateway uses the same 16 fixed size as the IP address.
            get { return GetValue<string>(NetworkGatewayProperty); }
            set { SetValue(NetworkGatewayProperty, value); }
        }

        /// <summary>
        /// Gets the MAC address of the networn connection.
        /// </summary>
        public string NetworkMACAddress
        {
            // The MAC address has a fixed size of 32, which is twice the size of the address
            // fields.
            get { return GetValue<string>(NetworkMACAddressProperty); }
            set { SetValue(NetworkMACAddressProperty, value); }
        }

        /// <summary>
        /// Gets the WiFi network's SSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public string NetworkWifiSSID
        {
            // The SSID has a fixed size of 64, and the value is kept whatever adapter type is set.
            get { return GetValue<string>(NetworkWifiSSIDProperty); }
            set { SetValue(NetworkWifiSSIDProperty, value); }
        }

        /// <summary>
        /// Gets the WiFi network's BSSID.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public string NetworkWifiBSSID
        {
            // The BSSID has a fixed size of 32, the same as the MAC address field.
            get { return GetValue<string>(NetworkWifiBSSIDProperty); }
            set { SetValue(NetworkWifiBSSIDProperty, value); }
        }

        /// <summary>
        /// Gets the WiFi network's frequency.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public int NetworkWiFiFrequency
        {
            // The frequency is a plain integer with no unit or range enforced here.
            get { return GetValue<int>(NetworkWiFiFrequencyProperty); }
            set { SetValue(NetworkWiFiFrequencyProperty, value); }
        }

        /// <summary>
        /// Gets the WiFi network's signal level.
        /// <para>
        /// Only valid when NetworkAdapter is set to WiFi.
        /// </para>
        /// </summary>
        public int NetworkWiFiSignalLevel
        {
            // The signal level is a plain integer with no range check, so any int value is
            // accepted.
            get { return GetValue<int>(NetworkWiFiSignalLevelProperty); }
            set { SetValue(NetworkWiFiSignalLevelProperty, value); }
        }
    }
}
