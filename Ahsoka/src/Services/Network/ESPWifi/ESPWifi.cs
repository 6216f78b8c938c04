using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network.ESPWifi
{

    /// <summary>
    /// The wifi encryption mode
    /// </summary>
    internal enum WifiEncryptionMode : int
    {
        /// <summary>
        /// Authenticate mode : open.
        /// </summary>
        WIFI_AUTH_OPEN = 0,
        /// <summary>
        /// Authenticate mode : WEP.
        /// </summary>
        WIFI_AUTH_WEP,
        /// <summary>
        /// Authenticate mode : WPA-PSK
        /// </summary>
        WIFI_AUTH_WPA_PSK,
        /// <summary>
        /// Authenticate mode : WPA2-PSK 
        /// </summary>
        WIFI_AUTH_WPA2_PSK,
        /// <summary>
        /// Authenticate mode : WPA/WPA2-PSK 
        /// </summary>
        WIFI_AUTH_WPA_WPA2_PSK,
        /// <summary>
        /// Authenticate mode : WPA2-Enterprise
        /// </summary>
        WIFI_AUTH_WPA2_ENTERPRISE,
        /// <summary>
        /// Authenticate mode : WPA3-PSK.
        /// </summary>
        WIFI_AUTH_WPA3_PSK,
        /// <summary>
        /// Authenticate mode : WPA2/WPA3-PSK
        /// </summary>
        WIFI_AUTH_WPA2_WPA3_PSK,
        /// <summary>
        /// Number of WIFI encryption modes
        /// </summary>
        WIFI_AUTH_MAX,
        WIFI_AUTH_WPA3_ENTERPRISE = 14
    }

    internal enum CommandResult : int
    {
        Success = 0,
        Failure = -1
    }
    internal enum ConnectResult : int
    {
        Success = 0,
        Failure = -1,
        NotFound = 2,
        InvalidPassword = 3,
    }
    /// <summary>
    /// Marshalled sequentially with ANSI strings, so field order and types must match the native
    /// layout exactly.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct DHCPServerConfig
    {
        /// <summary>
        /// Address and DNS are marshalled as pointers to ANSI strings, not inline buffers.
        /// </summary>
        public string address;
        public int addressMask;
        public int poolOffset;
        public int poolSize;
        public string dns;
    }
    /// <summary>
    /// Field order and fixed sizes mirror the native soft-AP structure; changing either corrupts
    /// the data passed across.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ESPHostedSoftAPConfig
    {
        /// <summary>
        /// Inline buffer of 32 chars including the terminator, so at most 31 characters survive
        /// marshalling.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.SSID_LENGTH)]
        public string ssid;
        /// <summary>
        /// Inline buffer of 64 chars; a 64-character value is cut to 63 by the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.PASSWORD_LENGTH)]
        public string password;
        public int channel;
        /// <summary>
        /// Holds an integer that callers fill from the encryption mode enums, not a typed enum.
        /// </summary>
        public int encryptionMode;
        public UInt16 MaxConnections;
        /// <summary>
        /// Without a MarshalAs attribute this bool marshals at the default width, unlike
        /// wpa3Supported below.
        /// </summary>
        public bool ssidHidden;
        public WifiBandwidth bandwidth;
    }
    /// <summary>
    /// Sequential native layout; member order and SizeConst values define the byte offsets.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ESPHostedStationConfig
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.SSID_LENGTH)]
        public string ssid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.PASSWORD_LENGTH)]
        public string password;
        /// <summary>
        /// 17 chars hold a colon-separated MAC of 16 visible characters plus terminator, e.g.
        /// "aa:bb:cc:dd:ee:f" is as far as it goes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.BSSID_LENGTH)]
        public string bssid;
        /// <summary>
        /// Marshalled as a single byte so it matches a one-byte native flag.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public bool wpa3Supported;
        public int rssi;
        public int channel;
        public int encryptionMode;
        public UInt16 listenInterval;
        /// <summary>
        /// Status text is truncated to 13 characters by the fixed 14-char buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.STATUS_LENGTH)]
        public string status;
    }
    /// <summary>
    /// One entry per connected station; layout must match the native array element.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ESPHostedWifiConnectedStationsList
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.BSSID_LENGTH)]
        public string bssid;
        public int rssi;
    }
    /// <summary>
    /// One scan result; the native side fills an array of these in this exact layout.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct ESPHostedWifiScanList
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.SSID_LENGTH)]
        public string ssid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.BSSID_LENGTH)]
        public string bssid;
        public int rssi;
        public int channel;
        public int encryptionMode;
    }

    /// <summary>
    /// Wraps a fixed 17-char buffer so a MAC string can be returned by value.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    internal struct MacString
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = Constants.MAC_LENGTH)]
        public string mac;
    }
  
    /// <summary>
    /// Starts at 1; zero is not a valid bandwidth.
    /// </summary>
    internal enum WifiBandwidth : int
    {
        WIFI_BANDWIDTH_HT20 = 1, /* WiFi softap bandwidth 20 MHz */
        WIFI_BANDWIDTH_HT40 = 2, /* WiFi softap bandwidth 40 MHz */
    }
 
    /// <summary>
    /// The MAX member only counts modes and is not a usable mode.
    /// </summary>
    internal enum WifiMode : int
    {
        WIFI_MODE_NONE = 0,   /**< null mode */
        WIFI_MODE_STA,        /**< WiFi station mode */
        WIFI_MODE_AP,         /**< WiFi soft-AP mode */
        WIFI_MODE_APSTA,      /**< WiFi station + soft-AP mode */
        WIFI_MODE_MAX
    }
    /// <summary>
    /// Starts at 1; WIFI_PS_INVALID follows implicitly as 3.
    /// </summary>
    internal enum WifiPowerSaveMode : int
    {
        WIFI_PS_MIN_MODEM = 1,   /**< No power-save. Interval timing to wake up for beacons is low. */
        WIFI_PS_MAX_MODEM = 2,   /**< Enable maximal Modem auto sleep mode Interval timing to wake up for beacons is higher. */
        WIFI_PS_INVALID  /**< Invalid power-save type */
    }
    /// <summary>
    /// Value 1 is skipped: OPEN is 0, WPA_PSK 2, WPA2_PSK 3, WPA_WPA2_PSK 4.
    /// </summary>
    internal enum WifiSupportedEncryptionMode : int
    {
        WIFI_AP_AUTH_OPEN,    /**< Authenticate mode : open. */
        WIFI_AP_AUTH_WPA_PSK = 2,         /**< Authenticate mode : WPA_PSK */
        WIFI_AP_AUTH_WPA2_PSK,           /**< Authenticate mode : WPA2_PSK */
        WIFI_AP_AUTH_WPA_WPA2_PSK        /**< Authenticate mode : WPA_WPA2_PSK */
    }
    /// <summary>
    /// Stored as a signed byte; each level value is four times its dB figure, e.g. 20 dB is 80 and
    /// 5 dB is 20.
    /// </summary>
    internal enum WifiTxPowerLevel : sbyte
    {
        WIFI_TX_POWER_LEVEL_2dB = 8,
        WIFI_TX_POWER_LEVEL_5dB = 20,
        WIFI_TX_POWER_LEVEL_7dB = 28,
        WIFI_TX_POWER_LEVEL_8dB = 34,
        WIFI_TX_POWER_LEVEL_11dB = 44,
        WIFI_TX_POWER_LEVEL_13dB = 52,
        WIFI_TX_POWER_LEVEL_14dB = 56,
        WIFI_TX_POWER_LEVEL_15dB = 60,
        WIFI_TX_POWER_LEVEL_16dB = 66,
        WIFI_TX_POWER_LEVEL_18dB = 72,
        WIFI_TX_POWER_LEVEL_20dB = 80
    }
}
