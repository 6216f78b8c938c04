using ProtoBuf;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Only three states; a failed attempt has no separate value here.
    /// </summary>
    [ProtoContract]
    public enum CellularNetworkState
    {
        /// <summary>
        /// Not connected or trying to connect.
        /// </summary>
        [ProtoEnum(Name = "NOT_CONNECTED")]
        NotConnected = 0,

        /// <summary>
        /// In the process of connecting.
        /// </summary>
        [ProtoEnum(Name = "CONNECTION_IN_PROGRESS")]
        ConnectionInProgress = 1,

        /// <summary>
        /// Connection attempt complete and we are connected to the network.
        /// </summary>
        [ProtoEnum(Name = "CONNECTED")]
        Connected = 2,
    }

    /// <summary>
    /// Enum for ip address configuration
    /// </summary>
    [ProtoContract]
    public enum IPAddressConfiguration
    {
        /// <summary>
        /// Use DHCP IP address
        /// </summary>
        [ProtoEnum(Name = "DHCP")]
        Dhcp = 0,

        /// <summary>
        /// Use a Static IP address
        /// </summary>
        [ProtoEnum(Name = "STATIC_IP")]
        StaticIP = 1
    }

    /// <summary>
    /// The security type for a wifi profile or wifi network.
    /// </summary>
    [ProtoContract]
    public enum SecurityType
    {
        /// <summary>
        /// No security, the wifi network is open.
        /// </summary>
        [ProtoEnum(Name = "NO_SECURITY")]
        NoSecurity = 0,

        /// <summary>
        /// A WPA network.
        /// </summary>
        [ProtoEnum(Name = "WPA")]
        Wpa = 1,

        /// <summary>
        /// A WPA2 network.
        /// </summary>
        [ProtoEnum(Name = "WPA2")]
        Wpa2 = 2,

        /// <summary>
        /// WPA and WPA2 networks not supported at this time.
        /// </summary>
        [ProtoEnum(Name = "NOT_SUPPORTED_TYPE")]
        NotSupportedType = 255
    }

    /// <summary>
    /// Wifi Services Status
    /// </summary>
    [ProtoContract]
    public enum WirelessConnectionState
    {
        /// <summary>
        /// Service is ready for connection
        /// </summary>
        [ProtoEnum(Name = "CLIENT_READY")]
        ClientReady = 0,

        /// <summary>
        /// Service is initiaizing whether to use remote or native modules
        /// </summary>
        [ProtoEnum(Name = "CLIENT_DISCOVERING")]
        ClientDiscovering = 2,

        /// <summary>
        /// Service is identifying the module manufactuer and firmware
        /// </summary>
        [ProtoEnum(Name = "CLIENT_IDENTIFYING")]
        ClientIdentifying = 3,

        /// <summary>
        /// Service is waiting to be assigned an IP
        /// </summary>
        [ProtoEnum(Name = "CLIENT_WAITING_FOR_IP")]
        ClientWaitingForIp = 4,

        /// <summary>
        /// Service is waiting get the current time
        /// </summary>
        [ProtoEnum(Name = "CLIENT_WAITING_FOR_TIME")]
        ClientWaitingForTime = 5,

        /// <summary>
        /// Service is initiaiting connecting
        /// </summary>
        [ProtoEnum(Name = "CLIENT_CONNECTING")]
        ClientConnecting = 6,

        /// <summary>
        /// Service is connected
        /// </summary>
        [ProtoEnum(Name = "CLIENT_CONNECTED")]
        ClientConnected = 7,

        /// <summary>
        /// Service is initiating disconnecting
        /// </summary>
        [ProtoEnum(Name = "CLIENT_DISCONNECTING")]
        ClientDisconnecting = 8,

        /// <summary>
        /// Serviceis disconnected
        /// </summary>
        [ProtoEnum(Name = "CLIENT_DISCONNECTED")]
        ClientDisconnected = 9,

        /// <summary>
        /// Service has encountered an error when conecting
        /// </summary>
        [ProtoEnum(Name = "CLIENT_CONNECTION_FAILED")]
        ClientConnectionFailed = 10,

        /// <summary>
        /// Service has changed its connection signal strength
        /// </summary>
        [ProtoEnum(Name = "CLIENT_CONNECTION_SIGNAL_CHANGED")]
        ClientConnectionSignalChanged = 11,
    }
}
