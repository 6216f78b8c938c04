/*
 * Keeps a client-side picture of one WiFi adapter: its enabled state, discovered networks, a
 * selected entry, saved connection profiles and the current connection. Start wires up the device
 * and WiFi service clients. When the device service reports the onboard WiFi or combo module ready
 * or enabled, InitWiFiAdapter picks the first adapter, loads profiles and runs a first scan. WiFi
 * notifications then update connection state and selection, and the four events tell listeners
 * what changed. Most client calls lock on the client object, so Start must run before any other
 * method.
 */
using Ahsoka.Dispatch;
using Ahsoka.Services.Device;
using Ahsoka.Services.Network;
using Ahsoka.Utility;
using Ahsoka.ServiceFramework;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

namespace Ahsoka.Utility.WiFi
{
    [ExcludeFromCodeCoverage]
    public sealed class WiFiNetworkManager
    {
        #region Events
        public event EventHandler AdapterEnabledChanged;
        public event EventHandler NetworkListChanged;
        public event EventHandler<WirelessConnectionState> ConnectionStateChanged;
        public event EventHandler<WirelessNetworkInfo> SelectedNetworkChanged;
        #endregion
        #region Helper Methods
        /// <summary>
        /// Starts the WiFi and device service clients and listens for device notifications.
        /// Always opens clean with disconnected state.
        /// </summary>
        public void Start(DeviceServiceClient deviceClient=null, WiFiClientServiceClient wifiClient=null, Dispatcher dispatcher=null)
        {
            if (wifiClient == null)
            {
                wifiClient = new WiFiClientServiceClient();
            }
            this.wifiClient = wifiClient;

            if (deviceClient == null)
            {
                deviceClient = new DeviceServiceClient();
            }
            this.deviceClient = deviceClient;
            // The handler is attached before notifications are enabled, so it is in place for the
            // first one. InitWiFiAdapter detaches it after a successful setup.
            deviceClient.NotificationReceived += DeviceClient_NotificationReceived;
            deviceClient.EnableDeviceNotifications();
            this.dispatcher = dispatcher;
            // With a dispatcher, WiFi notifications reach HandleDataMessage through
            // Dispatcher.Default's callback registration. Without one they arrive straight from
            // the client's event, on whatever thread raises it.
            if (dispatcher != null)
            {
                Dispatcher.Default.RegisterCallback(HandleDataMessage, wifiClient);
            }
            else
            {
                this.wifiClient.NotificationReceived += HandleDataMessage;
            }

        }

        /// <summary>
        /// Position of the selected entry in AvailableNetworks. It can fall outside the list, for
        /// example -1 after selecting an unknown network, and the SelectedNetwork getter then
        /// resets it to 0.
        /// </summary>
        int selectedIndex=0;
        #endregion

        public bool AdapterEnabled { get; private set; }

        public WirelessNetworkInfo ConnectedNetwork { get; private set; }

        public WirelessNetworkInfo SelectedNetwork 
        {
            get
            {
                // An out-of-range index falls back to the first network, and an empty list yields
                // a placeholder entry, so the getter never returns null.
                if (selectedIndex >=0 && selectedIndex<AvailableNetworks.Count)
                {
                    return AvailableNetworks[selectedIndex];
                }
                else if (AvailableNetworks.Count > 0)
                {
                    selectedIndex = 0;
                    return AvailableNetworks.First();
                }
                return new WirelessNetworkInfo()
                {
                    Ssid = "No Networks Found",
                    SignalLevel = 0
                };
            }
            set
            {
                if (value != null)
                {
                    // IndexOf gives -1 for a network not in the list, so the SelectedNetwork read
                    // for the event already resets the selection to the first entry.
                    selectedIndex = AvailableNetworks.IndexOf(value);
                    SelectedNetworkChanged?.Invoke(this, SelectedNetwork);
                }
            }
        }

        public WirelessConnectionRequest SelectedNetworkProfile
        {
            get
            {
                return networkProfilesList.FirstOrDefault(x => x.Ssid == SelectedNetwork?.Ssid);
            }
        }


        /// <summary>
        /// Saved connection requests, matched by SSID. The list is filled from the adapter's
        /// profiles at setup, extended by ConnectNetwork, and trimmed when a connection fails.
        /// </summary>
        private readonly List<WirelessConnectionRequest> networkProfilesList = new List<WirelessConnectionRequest>();



        public WirelessConnectionState ConnectionState { get; private set; }=WirelessConnectionState.ClientDisconnected;

        public List<WirelessNetworkInfo> AvailableNetworks { get; private set; }= new List<WirelessNetworkInfo>();


        /// <summary>
        /// Wraps around: with three networks, index 0 moves to 2. On an empty list the index
        /// becomes -1 and the event carries the placeholder entry.
        /// </summary>
        public void MoveUp()
        {
            selectedIndex--;
            if (selectedIndex >= AvailableNetworks.Count)
            {
                selectedIndex = 0;
            }
            else if (selectedIndex < 0)
            {
                selectedIndex = AvailableNetworks.Count - 1;
            }
            SelectedNetworkChanged?.Invoke(this, SelectedNetwork);
        }
        /// <summary>
        /// Wraps around: with three networks, index 2 moves to 0. On an empty list the index stays
        /// 0.
        /// </summary>
        public void MoveDown()
        {
            selectedIndex++;
            if (selectedIndex >= AvailableNetworks.Count)
            {
                selectedIndex = 0;
            }
            else if (selectedIndex < 0)
            {
                selectedIndex = AvailableNetworks.Count - 1;
            }
            SelectedNetworkChanged?.Invoke(this, SelectedNetwork);
        }


        public void ConnectNetwork(string password = null, int waitTime = 30, int ipWaitTime = 60, int timeSyncWaitTime = 60)
        {
            WirelessConnectionRequest request;
            // With no saved profile for the selected SSID, a new remembered request is built from
            // the password and wait times and then saved. A later call for the same network reuses
            // it and ignores its password argument.
            if (SelectedNetworkProfile == null)
            {
                request = new WirelessConnectionRequest()
                {
                    AdapterId = defaultAdapterRequest.AdapterId,
                    PassKey = password ?? string.Empty,
                    Remember = true,
                    Ssid = SelectedNetwork.Ssid,
                    WaitForConnectionSeconds = waitTime,
                    WaitForIPAddressSeconds = ipWaitTime,
                    WaitForTimeSyncSeconds = timeSyncWaitTime,
                };
                networkProfilesList.Add(request);
            }
            else
            {
                request = SelectedNetworkProfile;
            }
            // Locking on the client serializes this call with setup, blocking discovery and the
            // other locked commands.
            lock (wifiClient)
            {
                wifiClient.Connect(request);
            }
        }
        /// <summary>
        /// Uses the adapter chosen by InitWiFiAdapter; before that, defaultAdapterRequest is null.
        /// </summary>
        public void Disconnect()
        {
            lock (wifiClient)
            {
                wifiClient.Disconnect(defaultAdapterRequest);
            }
        }

        public void DiscoverNetworks()
        {
            if (!AdapterEnabled)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Discover Called with Disabled Adapter");
                return;
            }
            // The list is cleared and NetworkListChanged is raised before scanning, so listeners
            // see an empty list until results arrive.
            AvailableNetworks.Clear();
            NetworkListChanged?.Invoke(this, EventArgs.Empty);
            if (dispatcher != null)
            {
                // The dispatcher path returns at once and UpdateNetworkList later runs with the
                // scan result. This path does not lock on the client.
                dispatcher.InvokeDispatcherAsync(() =>
                {
                    return wifiClient.DiscoverNetworks(defaultAdapterRequest);
                }, UpdateNetworkList);
            }
            else
            {
                var task = Task.Run(() =>
                  {
                      lock (wifiClient)
                      {
                          return wifiClient.DiscoverNetworks(defaultAdapterRequest);
                      }
                  });
                // Without a dispatcher, the caller blocks until the scan on the pool thread
                // finishes and the list has been rebuilt.
                UpdateNetworkList(task.GetAwaiter().GetResult());
            }
        }

        public IPInfo GetIPInfo()
        {
            // we use maximum timeout since we don't want client to time this out
            return wifiClient.GetIPInfo(defaultAdapterRequest, int.MaxValue);
        }

        public void HandleDataMessage(object model, EventArgs args)
        {
            if (args is WiFiClientServiceClient.AhsokaNotificationArgs narg)
            {
                var notice=narg.NotificationObject;
                if(notice is WirelessConnectionNotification info)
                {
                    if (info.State == WirelessConnectionState.ClientConnectionFailed)
                    {
                        // A failed attempt drops the saved profile for that SSID, so the next
                        // ConnectNetwork builds a new request with a newly supplied password.
                        // Remove does nothing when no profile matches.
                        networkProfilesList.Remove(networkProfilesList.FirstOrDefault(x => x.Ssid == info.Ssid));
                    }
                    
                    if (info.State != WirelessConnectionState.ClientDisconnected)
                    {
                        // For any state other than disconnected, the matching discovered network
                        // becomes the selection. ConnectedNetwork is null if the SSID is not in
                        // the current list.
                        var net=AvailableNetworks.FirstOrDefault(x => x.Ssid == info.Ssid);
                        if(net != null)
                        {
                            selectedIndex=AvailableNetworks.IndexOf(net);
                        }
                        ConnectedNetwork = net;
                    }
                    else
                    {
                        ConnectedNetwork = null;
                    }
                    ConnectionState = info.State;
                    ConnectionStateChanged?.Invoke(this, ConnectionState);
                }
                else
                {
                    // Signal-level changes are only logged and change no state.
                    if (narg.TransportId == WiFiClientMessageTypes.Ids.WirelessSignalChanged)
                    {
                        var net = narg.NotificationObject as WirelessNetworkInfo;
                        AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"Signal: {net.SignalLevel} Network: {net.Ssid}");
                    }
                }

            }

        }

        void UpdateNetworkList(WirelessNetworkInfoList list)
        {
            // Rebuilds the list in scan order. A network reported as connected sets the connection
            // state and selection, and with several the last one wins. If none is connected,
            // ConnectionState keeps its previous value.
            AvailableNetworks.Clear();
            foreach (var network in list.Networks)
            {
                AvailableNetworks.Add(network);
                if (network.State == WirelessConnectionState.ClientConnected)
                {
                    ConnectionState = network.State;
                    ConnectedNetwork = network;
                    selectedIndex = AvailableNetworks.Count-1;
                }
            }
            NetworkListChanged?.Invoke(this, EventArgs.Empty);
            ConnectionStateChanged?.Invoke(this, ConnectionState);
        }



        private DeviceServiceClient deviceClient;
        private WiFiClientServiceClient wifiClient;
        private Dispatcher dispatcher;
        /// <summary>
        /// Null until InitWiFiAdapter finds an adapter. Connect, disconnect, discovery, IP lookup
        /// and auto-connect all build their requests from it.
        /// </summary>
        AdapterRequest defaultAdapterRequest;
        private void DeviceClient_NotificationReceived(object sender, DeviceServiceClient.AhsokaNotificationArgs e)
        {
            if (e.TransportId == DeviceMessageTypes.Ids.OnboardDeviceReady)
            {
                var info = e.NotificationObject as DeviceInfo;
                // Acts only while the adapter is not yet enabled. A disabled module is asked to
                // enable, and setup then waits for the DeviceEnabled branch below. An already
                // enabled module is set up at once.
                if ((info.DeviceType == DeviceTypes.OnboardWifiModule || info.DeviceType == DeviceTypes.OnboardWirelessComboModule) && !AdapterEnabled)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"OnboardDeviceReady Ready Receieved, Enabling Adapter if Needed {info.State}");
                    if (info.State != DeviceState.Enabled)
                    {
                        deviceClient.EnableDevice(info);
                    }
                    else if (info.State == DeviceState.Enabled)
                    {
                        InitWiFiAdapter();
                    }
                }
            }
            else if (e.TransportId == DeviceMessageTypes.Ids.DeviceEnabled)
            {
                var info = e.NotificationObject as DeviceInfo;
                // This branch does not check AdapterEnabled; repeated setup is avoided only
                // because the handler is detached once setup succeeds.
                if (info.DeviceType == DeviceTypes.OnboardWifiModule || info.DeviceType == DeviceTypes.OnboardWirelessComboModule)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "WiFi Enabled Receieved, Configuring Wireless");
                    InitWiFiAdapter();
                }
            }
        }

        private void InitWiFiAdapter()
        {
            lock (wifiClient) 
            {
                var data = wifiClient.GetAdapters(4000);
                // With no adapter the method returns early and leaves the device handler attached,
                // so a later device notification can retry setup.
                if (data == null || data.Adapters.Count == 0)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"No Adapter Found Adapter:{data!=null} IsAvailable: {data?.Adapters.Count == 0}");
                    return;
                }
                // Only the first adapter is used. AdapterEnabled is true only when that adapter
                // reports a non-empty id.
                var adapter = data.Adapters[0];
                defaultAdapterRequest = new AdapterRequest() { AdapterId = adapter?.AdapterId };

                AdapterEnabled = !string.IsNullOrEmpty(adapter?.AdapterId);
                AdapterEnabledChanged?.Invoke(this, EventArgs.Empty);

                var networkConfigurations = wifiClient.GetNetworkConfiguration(defaultAdapterRequest, int.MaxValue);
                // A static IP client setup is switched to DHCP before any connection is made.
                if (networkConfigurations.ClientConfiguration.ConnectionType == IPAddressConfiguration.StaticIP)
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Reconfiguring Network Setup TO DHCP.");
                    networkConfigurations.ClientConfiguration = new IPConfiguration() { ConnectionType = IPAddressConfiguration.Dhcp };
                    wifiClient.SetNetworkConfiguration(networkConfigurations, int.MaxValue);
                }

                // Operating-system profiles are requested only on Windows. The returned profiles
                // are appended to the saved list.
                var networkProfiles = wifiClient.GetNetworkProfiles(new ProfileRequest()
                {
                    AdapterId = defaultAdapterRequest.AdapterId,
                    UseOSProfiles = OperatingSystem.IsWindows(),
                }, int.MaxValue);
                foreach (WirelessConnectionRequest profile in networkProfiles.NetworkProfiles)
                {
                    networkProfilesList.Add(profile);
                }
                var list=wifiClient.DiscoverNetworks(defaultAdapterRequest);
                UpdateNetworkList(list);
                // Detaching here makes setup run once; otherwise the profiles appended above would
                // be added again on the next device notification.
                deviceClient.NotificationReceived -= DeviceClient_NotificationReceived;
                return;
            }
        }
        /// <summary>
        /// Leaves the choice of network to the WiFi service, using the chosen adapter and the given
        /// connection, IP and time-sync waits.
        /// </summary>
        public void AttemptAutoConnect(int waitTime = 30, int ipWaitTime = 60, int timeSyncWaitTime = 60)
        {
            lock (wifiClient)
            {
                wifiClient.AttemptAutoConnect(new AutoConnectRequest()
                {
                    AdapterId = defaultAdapterRequest.AdapterId,
                    WaitForConnectionSeconds = waitTime,
                    WaitForIPAddressSeconds = ipWaitTime,
                    WaitForTimeSyncSeconds = timeSyncWaitTime,
                }, int.MaxValue);
            }
        }
    }
}
