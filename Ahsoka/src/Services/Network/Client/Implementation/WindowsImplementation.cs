/*
 * Drives a Windows Wi-Fi client through the SimpleWifi WLAN API wrapper. It binds to the first
 * wireless interface found at start, scans for visible networks and reads profiles. It connects
 * only through an existing Windows profile whose name equals the requested SSID. Connection
 * progress arrives as WLAN events that GetNotificationState maps to service states, and
 * intermediate states are forwarded as they come. The final Connected or ConnectionFailed is sent
 * after ConnectSynchronously returns and the IP and time waits are done. The scan, connect and
 * disconnect paths return early or with an empty result when no interface was found.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ahsoka.ServiceFramework;
using SimpleWifi.Win32;
using SimpleWifi.Win32.Interop;

namespace Ahsoka.Services.Network.Client.Implementation
{
    [ExcludeFromCodeCoverage]
    class WindowsImplementation : ImplementationBase
    {
        private WlanClient client;
        private WlanInterface wlanInterface;
        /// <summary>
        /// Starts as a random GUID and is replaced by the first interface's GUID; with no
        /// interface, the random id is what gets reported.
        /// </summary>
        private string adapterId = Guid.NewGuid().ToString();

        /// <summary>
        /// Binds to the first interface enumerated and reports it with DHCP addressing as the
        /// default configuration.
        /// </summary>
        protected override void OnStartNetwork(out AdapterConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
        {
            client = new WlanClient();
            if (client.Interfaces != null)
            {
                foreach (WlanInterface i in client.Interfaces)
                {
                    adapterId = i.InterfaceGuid.ToString();
                    wlanInterface = i;
                    break; // Only use the First Interface
                }
            }

            defaultConfiguration = new AdapterConfiguration()
            {
                AdapterId = adapterId,
                ClientConfiguration = new IPConfiguration()
                {
                    ConnectionType = IPAddressConfiguration.Dhcp
                }
            };

            defaultRequest = new AdapterRequest() { AdapterId = adapterId };
        }

        /// <summary>
        /// The adapterId parameter hides the field, and the returned list carries the caller's
        /// value.
        /// </summary>
        protected override WirelessNetworkInfoList OnGetDiscoveredNetworks(string adapterId)
        {
            if (wlanInterface is null) return new WirelessNetworkInfoList();

            var networks = new global::System.Collections.Generic.Dictionary<string, WirelessNetworkInfo>();
            wlanInterface.Scan();
            foreach (WlanAvailableNetwork network in wlanInterface.GetAvailableNetworkList(0))
            {
                var result = new WirelessNetworkInfo
                {
                    Ssid = global::System.Text.Encoding.UTF8.GetString(network.dot11Ssid.SSID).Trim('\0'),
                    SignalLevel = (int)network.wlanSignalQuality,
                    State = network.flags.HasFlag(WlanAvailableNetworkFlags.Connected) ? WirelessConnectionState.ClientConnected : WirelessConnectionState.ClientReady,
                    SecurityType = network.dot11DefaultAuthAlgorithm switch
                    {
                        Dot11AuthAlgorithm.IEEE80211_Open => SecurityType.NoSecurity,
                        Dot11AuthAlgorithm.WPA_PSK or Dot11AuthAlgorithm.RSNA_PSK => SecurityType.Wpa2,
                        Dot11AuthAlgorithm.WPA => SecurityType.Wpa2,
                        _ => SecurityType.NotSupportedType
                    }
                };

                // Entries with an empty SSID are skipped. Duplicate SSIDs collapse into the first
                // entry, which is upgraded to ClientConnected if any duplicate is connected; for
                // example two "Home" entries, the second connected, give one connected "Home".
                if(!string.IsNullOrEmpty(result.Ssid)) {
                    if (!networks.ContainsKey(result.Ssid))
                    {
                        networks[result.Ssid] = result;
                    }
                    else if (result.State == WirelessConnectionState.ClientConnected)
                    {
                        networks[result.Ssid].State = WirelessConnectionState.ClientConnected;
                    }
                }
            }

            var networkList = new WirelessNetworkInfoList { AdapterId = adapterId };
            networkList.Networks.AddRange(networks.Values);
            return networkList;
        }

        /// <summary>
        /// With UseOSProfiles false, the profiles come from the platform helper. Otherwise each
        /// Windows profile is listed by name as a remembered request with an empty PassKey and
        /// Encrypted false.
        /// </summary>
        protected override NetworkProfilesList OnGetProfiles(ProfileRequest profileRequest)
        {
            var profiles_list = new NetworkProfilesList
            {
                AdapterId = profileRequest.AdapterId
            };

            if (!profileRequest.UseOSProfiles)
            {
                return Platform.NetworkProfileHelper.GetNetworkProfiles(profileRequest.AdapterId);
            }

            if (wlanInterface is not null)
            {
                foreach (WlanProfileInfo i in wlanInterface.GetProfiles())
                {
                    var profileXml = wlanInterface.GetProfileXml(i.profileName);
                    var authType = global::System.Xml.Linq.XDocument.Parse(profileXml).Root.Descendants()
                        .First(x => x.Name.LocalName == "authentication").Value;
                    var authEncr = global::System.Xml.Linq.XDocument.Parse(profileXml).Root.Descendants()
                        .First(x => x.Name.LocalName == "encryption").Value;

                    profiles_list.NetworkProfiles.Add(new WirelessConnectionRequest()
                    {
                        Remember = true,
                        Ssid = i.profileName,
                        AdapterId = profileRequest.AdapterId,
                        PassKey = string.Empty,
                        Encrypted = false
                    });
                }
            }

            return profiles_list;
        }

        protected override void OnSetProfiles(NetworkProfilesList profilesList)
        {
            Platform.NetworkProfileHelper.SetNetworkProfiles(profilesList);
        }

        protected override void OnUpdateConfiguration(AdapterConfiguration adapterConfiguration)
        {
        }

        private readonly global::System.Threading.AutoResetEvent connectionListenerCompleted = new(false);
        /// <summary>
        /// Keeps the handler from the previous connect so it can be unsubscribed; it starts null,
        /// and removing a null delegate has no effect.
        /// </summary>
        private WlanInterface.WlanConnectionNotificationEventHandler connectionNotificationHandler;
        /// <summary>
        /// Without a Windows profile named after the SSID, the method returns without sending any
        /// notification.
        /// </summary>
        protected override void OnConnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, WirelessConnectionRequest connectionRequest)
        {
            if(wlanInterface is null) return;
            
            var profiles = wlanInterface.GetProfiles();
            if (Array.Exists(profiles, x => x.profileName == connectionRequest.Ssid))
            {
                ManageConnection(header, wlanInterface, connectionRequest);
            }
        }

        /// <summary>
        /// Sends ClientDisconnected with an empty SSID whether or not a connection existed.
        /// </summary>
        protected override void OnDisconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, string adapterId)
        {
            if(wlanInterface is null) return;
            
            wlanInterface.Disconnect();
            NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientDisconnected, adapterId, string.Empty);
        }

        private void ManageConnection(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, WlanInterface adapter, WirelessConnectionRequest connectionRequest)
        {
            // ClientConnected is held back here because the final connected state is sent only
            // after the IP and time waits.
            WlanInterface.WlanConnectionNotificationEventHandler wlanConnectionNotification = (notifyData, connNotifyData) =>
            {
                var notificationState = GetNotificationState(notifyData, connNotifyData);
                if (notificationState != WirelessConnectionState.ClientConnected)
                {
                    NetworkService.SendConnectionStateNotification(header, notificationState, connectionRequest.AdapterId, connectionRequest.Ssid);
                }
            };

            // The handler of the previous call is kept and removed here, so only the handler of the
            // latest request stays subscribed to the adapter.
            adapter.WlanConnectionNotification -= connectionNotificationHandler;
            connectionNotificationHandler = wlanConnectionNotification;
            adapter.WlanConnectionNotification += wlanConnectionNotification;
            // WaitForConnectionSeconds is turned into milliseconds; for example 30 becomes 30000.
            var connected = adapter.ConnectSynchronously(WlanConnectionMode.Profile, Dot11BssType.Any, connectionRequest.Ssid, connectionRequest.WaitForConnectionSeconds * 1000);
            if (connected)
            {
                if (connectionRequest.Remember)
                {
                    // The profile is saved through the helper only after a successful connect.
                    Platform.NetworkProfileHelper.AddNetworkProfile(connectionRequest);
                }

                // Neither wait result changes the final notification, which depends only on the
                // connect outcome.
                var hasIPAddress = WaitForIPAddress(header, connectionRequest);
                var timeSynced = WaitForTimeSync(header, connectionRequest);
            }
            
            NetworkService.SendConnectionStateNotification(header, connected ? WirelessConnectionState.ClientConnected : WirelessConnectionState.ClientConnectionFailed, connectionRequest.AdapterId, connectionRequest.Ssid);
        }
        
        /// <summary>
        /// Maps MSM and ACM notification codes to service states. Unlisted MSM and ACM codes are
        /// logged at Low verbosity, and any unlisted code is reported as ClientReady. RoamingStart
        /// counts as connected, so the connect handler filters it out with the other connected
        /// states.
        /// </summary>
        private WirelessConnectionState GetNotificationState(WlanNotificationData notifyData, WlanConnectionNotificationData connNotifyData)
        {
            WirelessConnectionState state = WirelessConnectionState.ClientReady;
            switch (notifyData.NotificationCode)
            {
                case WlanNotificationCodeMsm code:
                    switch (code)
                    {
                        case WlanNotificationCodeMsm.Authenticating:
                            state = WirelessConnectionState.ClientIdentifying;
                            break;

                        case WlanNotificationCodeMsm.Connected:
                        case WlanNotificationCodeMsm.RoamingStart:
                            state = WirelessConnectionState.ClientConnected;
                            break;

                        case WlanNotificationCodeMsm.Disconnected:
                            state = WirelessConnectionState.ClientDisconnected;
                            break;

                        default:
                            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"   MSM:{notifyData.NotificationCode}");
                            break;
                    }

                    break;

                case WlanNotificationCodeAcm code:
                    switch (code)
                    {
                        case WlanNotificationCodeAcm.ConnectionStart:
                            state = WirelessConnectionState.ClientConnecting;
                            break;

                        case WlanNotificationCodeAcm.ConnectionComplete:
                            state = WirelessConnectionState.ClientConnected;
                            break;

                        case WlanNotificationCodeAcm.ConnectionAttemptFail:
                            state = WirelessConnectionState.ClientConnectionFailed;
                            break;

                        case WlanNotificationCodeAcm.Disconnected:
                            state = WirelessConnectionState.ClientDisconnected;
                            break;

                        case WlanNotificationCodeAcm.Disconnecting:
                            state = WirelessConnectionState.ClientDisconnecting;
                            break;

                        default:
                            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"   ACM:{notifyData.NotificationCode}");
                            break;
                    }

                    break;

                default:
                    break;
            }

            return state;
        }
        
        /// <summary>
        /// Does not wait at all: it only sends ClientWaitingForTime and reports success at once.
        /// </summary>
        protected override bool WaitForTimeSync(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
        {
            NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientWaitingForTime, connectionRequest.AdapterId, connectionRequest.Ssid);
            return true;
        }
    }
}
