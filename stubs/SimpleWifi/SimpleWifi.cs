// Stand-in for the SimpleWifi library (a wrapper of the Windows Native Wifi API, wlanapi.dll), which
// NuGet does not serve here. It has only the members Ahsoka's Windows WiFi client calls. Off Windows
// there is no WLAN API, so WlanClient lists no interfaces and the caller keeps its "no adapter" path.
using System;

namespace SimpleWifi.Win32
{
    using SimpleWifi.Win32.Interop;

    /// <summary>The machine's WLAN client: its wireless interfaces (none without the Windows API).</summary>
    public class WlanClient
    {
        public WlanInterface[] Interfaces { get; } = Array.Empty<WlanInterface>();
    }

    /// <summary>One wireless interface with its profiles and visible networks.</summary>
    public class WlanInterface
    {
        public delegate void WlanConnectionNotificationEventHandler(WlanNotificationData notifyData, WlanConnectionNotificationData connNotifyData);

        public event WlanConnectionNotificationEventHandler WlanConnectionNotification;

        public Guid InterfaceGuid { get; init; }

        public void Scan() { }

        public WlanAvailableNetwork[] GetAvailableNetworkList(WlanGetAvailableNetworkFlags flags) => Array.Empty<WlanAvailableNetwork>();

        public WlanProfileInfo[] GetProfiles() => Array.Empty<WlanProfileInfo>();

        public string GetProfileXml(string profileName) => throw new InvalidOperationException("No WLAN profile " + profileName);

        public void Disconnect() { }

        public bool ConnectSynchronously(WlanConnectionMode connectionMode, Dot11BssType bssType, string profile, int connectTimeout) => false;

        protected void OnConnectionNotification(WlanNotificationData notifyData, WlanConnectionNotificationData connNotifyData)
            => WlanConnectionNotification?.Invoke(notifyData, connNotifyData);
    }
}

namespace SimpleWifi.Win32.Interop
{
    [Flags]
    public enum WlanGetAvailableNetworkFlags { IncludeAllAdhocProfiles = 1, IncludeAllManualHiddenProfiles = 2 }

    [Flags]
    public enum WlanAvailableNetworkFlags { Connected = 1, HasProfile = 2 }

    public enum Dot11AuthAlgorithm : uint { IEEE80211_Open = 1, IEEE80211_SharedKey = 2, WPA = 3, WPA_PSK = 4, WPA_None = 5, RSNA = 6, RSNA_PSK = 7 }

    public enum Dot11BssType { Infrastructure = 1, Independent = 2, Any = 3 }

    public enum WlanConnectionMode { Profile = 0, TemporaryProfile, DiscoverySecure, DiscoveryUnsecure, Auto, Invalid }

    public enum WlanNotificationCodeAcm { AutoconfEnabled = 1, AutoconfDisabled, BackgroundScanEnabled, BackgroundScanDisabled, BssTypeChange, PowerSettingChange, ScanComplete, ScanFail, ConnectionStart, ConnectionComplete, ConnectionAttemptFail, FilterListChange, InterfaceArrival, InterfaceRemoval, ProfileChange, ProfileNameChange, ProfilesExhausted, NetworkNotAvailable, NetworkAvailable, Disconnecting, Disconnected, AdhocNetworkStateChange }

    public enum WlanNotificationCodeMsm { Associating = 1, Associated, Authenticating, Connected, RoamingStart, RoamingEnd, RadioStateChange, SignalQualityChange, Disassociating, Disconnected, PeerJoin, PeerLeave, AdapterRemoval, AdapterOperationModeChange }

    public struct Dot11Ssid
    {
        public uint SSIDLength;
        public byte[] SSID;
    }

    public struct WlanAvailableNetwork
    {
        public string profileName;
        public Dot11Ssid dot11Ssid;
        public Dot11BssType dot11BssType;
        public uint wlanSignalQuality;
        public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
        public WlanAvailableNetworkFlags flags;
    }

    public struct WlanProfileInfo
    {
        public string profileName;
    }

    public struct WlanNotificationData
    {
        public Guid interfaceGuid;
        /// <summary>A WlanNotificationCodeAcm or WlanNotificationCodeMsm value, after the source.</summary>
        public object NotificationCode { get; init; }
    }

    public struct WlanConnectionNotificationData
    {
        public WlanConnectionMode wlanConnectionMode;
        public string profileName;
        public Dot11Ssid dot11Ssid;
    }
}
