/*
 * Drives an ESP WiFi module in station mode on adapter "ethsta0". It configures the module, scans,
 * connects with DHCP and time sync, and then polls the link until it drops. Every module call goes
 * through InteropList.AquireInterop, which returns a lock already holding a per-adapter mutex;
 * disposing that lock in a using block releases the mutex. OnStartNetwork must register the
 * adapter before any other call, because the static map has no entry until then. After a join that
 * gets an IP address, a background task polls status once a second; OnDisconnect cancels that task
 * and waits for its completion event before using the module itself.
 */
namespace Ahsoka.Services.Network.Client.Implementation;

using global::System.Diagnostics.CodeAnalysis;
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.ESPWifi;
using Ahsoka.Services.Network.Platform;

[ExcludeFromCodeCoverage]
class STImplementation : ImplementationBase
{
    /// <summary>
    /// Set once each time the ListenForDisconnect task exits. It is auto-reset, so each Set
    /// releases a single waiting OnDisconnect.
    /// </summary>
    private readonly AutoResetEvent disconnectListenerCompleted = new AutoResetEvent(false);
    /// <summary>
    /// Non-null from the start of ListenForDisconnect until its task finishes, when the task sets
    /// it back to null.
    /// </summary>
    private CancellationTokenSource tokenSource;
    /// <summary>
    /// Static, so every instance shares one map of adapters and their module handles.
    /// </summary>
    private static readonly InteropList interopList = new InteropList();
    private String adapterId = "ethsta0";

#pragma warning disable SA1201 // Elements should appear in the correct order
    /// <summary>
    /// Holds the module handle and the named mutex for one adapter. Entries are built with the
    /// string constructor, while InteropLock uses the protected default constructor and copies in
    /// the same three values.
    /// </summary>
    private class InteropData
    {
#pragma warning restore SA1201 // Elements should appear in the correct order
        internal ESPInterop ESPInterop { get; set; }
        protected Mutex Mutex { get; set; }
        protected string AdapterID { get; set; }

        protected InteropData()
        {
            // Prevent the default constructor from being called
        }
        internal InteropData(string adapterId)
        {
            ESPInterop = new ESPInterop();
            this.AdapterID = adapterId;
            // The mutex is named from the adapter id, so every InteropData for the same adapter,
            // including one made by a repeat Add, contends on one operating-system mutex. Passing
            // false creates it unowned.
            Mutex = new Mutex(false, "ESPMutex_" + AdapterID);
        }
        public InteropLock CreateLock()
        {
            // Each call returns a new lock object that shares this entry's module handle and
            // mutex. The caller must call Lock before using it and dispose it to release the
            // mutex.
            return new InteropLock() { AdapterID = AdapterID, ESPInterop = ESPInterop, Mutex = Mutex };
        }
    }

    private class InteropLock : InteropData, IDisposable
    {
        internal void Lock()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Acquiring Lock on " + AdapterID);
            // Blocks with no timeout until the adapter mutex is free. A Mutex is owned by the
            // thread that acquires it and is re-entrant on that thread, so a nested acquire on the
            // same thread does not block.
            Mutex.WaitOne();
        }

        void IDisposable.Dispose()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Releasing Lock on " + AdapterID);
            // ReleaseMutex has to run on the thread that called Lock. The using blocks below meet
            // this by disposing on the thread that acquired the lock.
            Mutex.ReleaseMutex();
        }
    }
    private class InteropList
    {
        private static readonly Dictionary<string, InteropData> interfaceList = new Dictionary<string, InteropData>();
        internal void Add(string adapterId)
        {
            // Overwrites any earlier entry for the id, which replaces its ESPInterop with a new
            // one.
            interfaceList[adapterId] = new InteropData(adapterId);
        }
        internal InteropLock AquireInterop(string adapterId)
        {
            // The dictionary indexer throws KeyNotFoundException for an adapter that was never
            // passed to Add, so callers must register the adapter first.
            InteropData interopData = interfaceList[adapterId];
            if (interopData != null)
            {
                var interopLock = interopData.CreateLock();
                // The mutex is taken before returning, so the lock the caller receives already
                // owns the adapter.
                interopLock.Lock();
                return interopLock;
            }
            return null;
        }
    }
    protected override void OnStartNetwork(out AdapterConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
    {
        defaultRequest = new AdapterRequest { AdapterId = adapterId };
        defaultConfiguration = new AdapterConfiguration
        {
            AdapterId = adapterId,
            ClientConfiguration = new IPConfiguration { ConnectionType = IPAddressConfiguration.Dhcp }
        };

        // Registration has to come before AquireInterop, which needs this map entry.
        interopList.Add(adapterId);

        using (InteropLock connection = interopList.AquireInterop(adapterId))
        {
            if (connection != null)
            {
                // The defaults go through ReadClientConfiguration before ConfigureAdapter, which
                // sets the MAC and then writes the ClientConfiguration back.
                NetworkServiceHelper.ReadClientConfiguration(defaultConfiguration, false);
                ConfigureAdapter(connection, defaultConfiguration);
            }
        }
    }

    /// <summary>
    /// Reads the station MAC from the module and stores it in OverrideMacAddress. It then switches
    /// the module to station mode if needed and writes the client configuration when one is
    /// present.
    /// </summary>
    private void ConfigureAdapter(InteropLock connection, AdapterConfiguration updateConfiguration)
    {
        if (connection != null)
        {
            //
            // Get the mac for the device and push it back
            //
            WifiMode espMode = ESPWifi.WifiMode.WIFI_MODE_STA;
            var mac = connection.ESPInterop!.WifiGetMAC(espMode);
            int counter = 0;
            // An empty MAC means the module gave no answer. The MAC is re-read every 100 ms, and
            // after 26 retries (about 2.6 s) startup fails with ApplicationException.
            while (string.IsNullOrEmpty(mac))
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"WiFiClientService: Failed to Read Module - Retrying {counter}");
                mac = connection.ESPInterop!.WifiGetMAC(espMode);
                Thread.Sleep(100);
                if (++counter > 25) { throw new ApplicationException("WiFiClientService: Could not initialize WiFi Module"); }
            }

            updateConfiguration.OverrideMacAddress = mac;
            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"WiFiClientService: Using built in MAC {mac}");

            //
            // Set the mode appropriately
            //
            var mode = connection.ESPInterop!.WifiGetMode();
            // The mode is written only when it differs from station mode.
            if (mode != ESPWifi.WifiMode.WIFI_MODE_STA)
            {
                connection.ESPInterop.WifiSetMode(ESPWifi.WifiMode.WIFI_MODE_STA);
            }

            if (updateConfiguration.ClientConfiguration != null)
            {
                NetworkServiceHelper.WriteClientConfiguration(updateConfiguration);
            }
        }
    }
    /// <summary>
    /// No module call is made; only the client configuration is stored.
    /// </summary>
    protected override void OnUpdateConfiguration(AdapterConfiguration adapterConfiguration)
    {
        //ESP WiFi Doesn't Support Server or AP Mode
        NetworkServiceHelper.WriteClientConfiguration(adapterConfiguration);
    }
    protected override WirelessNetworkInfoList OnGetDiscoveredNetworks(string adapterId)
    {
        // Return a discovered network list
        var networkMap = new Dictionary<string, WirelessNetworkInfo>();
        ESPHostedStationConfig currentNetwork = default;
        List<ESPHostedWifiScanList> espNetworkList = null;

        // The lock covers only the status read and the scan, so the result below is built without
        // holding the module.
        using (var connection = interopList.AquireInterop(adapterId))
        {
            // The connection status is read before scanning so the connected SSID can be flagged
            // afterwards. Only currentNetwork.status is checked later; result is not.
            CommandResult result = connection.ESPInterop!.WifiGetConnectionStatus(ref currentNetwork);
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Start scanning for networks after InteropLock");
            espNetworkList = connection.ESPInterop.WifiStartScanning();
        }

        //Don't return hidden networks

        foreach (var espNetwork in espNetworkList)
        {
            // Entries with an empty SSID are hidden networks and are dropped here.
            if (!String.IsNullOrEmpty(espNetwork.ssid))
            {
                var espWifiMode = (WifiEncryptionMode)espNetwork.encryptionMode;
                SecurityType mode = espWifiMode switch
                {
                    WifiEncryptionMode.WIFI_AUTH_WEP => SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA_PSK => SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA_WPA2_PSK => SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA2_PSK=> SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA2_ENTERPRISE => SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA3_PSK => SecurityType.Wpa2,
                    WifiEncryptionMode.WIFI_AUTH_WPA3_ENTERPRISE => SecurityType.Wpa2,
                    _ => SecurityType.NoSecurity
                };

                var network = new WirelessNetworkInfo
                {
                    Ssid = espNetwork.ssid,
                    SignalLevel = GetQuality(espNetwork.rssi),
                    SecurityType = mode
                };
                // Several access points can share one SSID. They are merged into one entry that
                // keeps the strongest signal: scans at rssi -70 and -60 give qualities 60 and 80,
                // and 80 is kept.
                if (networkMap.TryGetValue(network.Ssid, out var networkInMap))
                {
                    networkInMap.SignalLevel = networkInMap.SignalLevel < network.SignalLevel ? network.SignalLevel : networkInMap.SignalLevel;
                }
                else
                {
                    networkMap[network.Ssid] = network;
                }
            }
        }

        if (currentNetwork.status == "success")
        {
            // Control characters are stripped from the module's SSID so it can match the keys
            // built from the scan.
            string selectedNetworkKey = new string(currentNetwork.ssid.Where(c => !char.IsControl(c)).ToArray());
            if (networkMap.TryGetValue(selectedNetworkKey, out var selectedNetwork))
            {
                selectedNetwork.State = WirelessConnectionState.ClientConnected;
            }
        }

        var networkList = new WirelessNetworkInfoList { AdapterId = adapterId };
        networkList.Networks.AddRange(networkMap.Values);

        AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Finished scanning for networks");
        return networkList;
    }
    /// <summary>
    /// Maps rssi in dBm linearly to a quality value: -100 gives 0, -75 gives 50 and -50 gives 100.
    /// Values are not clamped, so -40 gives 120 and -110 gives -20.
    /// </summary>
    private static int GetQuality(int rssi)
    {
        // rssi is measured in dBm (not a percent), a "typical good" number is -50
        // a "typical ok" is -63, and "low" is -77
        // and "very bad" is -100 (rssi is the same), pretty much unusable
        // for now use a range of -50 == 100% to -100 == 0%
        // you get "1s" when using iwconfig but don't have any statistical
        // noise or other level in rising beyond -20, at which point you
        // would see "0s" when ideally it should top out at 100
        // doubling the result gives us 0 -> 100 for 0 -> 50
        // https://unix.stackexchange.com/questions/73280/how-can-i-improve-my-wifi-strength-and-speed
        int quality = 2 * (rssi + 100); // 0-50

        return quality;
    }
    protected override NetworkProfilesList OnGetProfiles(ProfileRequest profileRequest)
    {
        // Only stored profiles are served; a request with UseOSProfiles throws
        // NotImplementedException.
        if (profileRequest.UseOSProfiles)
        {
            throw new NotImplementedException();
        }
        return NetworkProfileHelper.GetNetworkProfiles(profileRequest.AdapterId);
    }

    protected override void OnSetProfiles(NetworkProfilesList profilesList)
    { NetworkProfileHelper.SetNetworkProfiles(profilesList); }

    /// <summary>
    /// The adapter lock is held for the whole sequence: profile lookup, module connect, DHCP, the
    /// IP wait and time sync.
    /// </summary>
    protected override void OnConnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
    {
        AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Starting OnConnect after InteropLock - " + connectionRequest.Ssid);
        using (var connection = interopList.AquireInterop(connectionRequest.AdapterId))
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Starting OnConnect after InteropLock - " + connectionRequest.Ssid);
            // Profiles are matched by exact SSID, and the first match wins.
            var profile = NetworkProfileHelper.GetNetworkProfiles(connectionRequest.AdapterId).NetworkProfiles.FirstOrDefault(x => x.Ssid == connectionRequest.Ssid);
            //If a saved profile exists - use that instead
            if (profile != null)
            {
                // The stored profile replaces the request completely. From here on, its Remember
                // flag, pass key and WaitForTimeSyncSeconds are the values used.
                connectionRequest = profile;
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "WiFiClientService: Logging in with Cached Profile for Network - " + connectionRequest.Ssid);
            }
            // The SSID and pass key sent to the module come from the result of DecryptNetwork.
            var decryptedNetworkProfile = NetworkProfileHelper.DecryptNetwork(connectionRequest);
            var requestConfig = new ESPHostedStationConfig
            {
                ssid = decryptedNetworkProfile.Ssid,
                password = decryptedNetworkProfile.PassKey,
                listenInterval = 5,
                wpa3Supported = false
            };

            NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnecting, connectionRequest.AdapterId, connectionRequest.Ssid);
            //Actual WiFi Connect
            ConnectResult result = connection.ESPInterop!.WifiConnect(requestConfig);
            // After the module reports a join, progress goes from Identifying through the IP wait
            // and time sync. A failure after the join calls Disconnect before sending
            // ClientConnectionFailed.
            if (result == ConnectResult.Success)
            {
                NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientIdentifying, connectionRequest.AdapterId, connectionRequest.Ssid);

                if (connectionRequest.Remember)
                {
                    // The profile is saved only after the module reports a successful join, so a
                    // failed join stores nothing.
                    NetworkProfileHelper.AddNetworkProfile(connectionRequest);
                }
                // DHCP is requested here, before WaitForIPAddress polls for the address.
                LinuxNetworkUtilities.AdapterRequestDHCPAddress(connectionRequest.AdapterId);
                if (WaitForIPAddress(messageHeader, connectionRequest))
                {
                    if (WaitForTimeSync(messageHeader, connectionRequest))
                    {
                        NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnected, connectionRequest.AdapterId, connectionRequest.Ssid);
                    }
                    else
                    {
                        Disconnect(messageHeader, connectionRequest.AdapterId);
                        NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnectionFailed, connectionRequest.AdapterId, connectionRequest.Ssid);
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, "WiFiClientService: OnConnect Failed - WaitForTimeSync Failed");
                    }
                    // The listener starts whether or not time sync succeeded. Its first
                    // AquireInterop waits on the mutex this thread still holds, so polling begins
                    // only after OnConnect leaves its using block.
                    ListenForDisconnect(messageHeader, connectionRequest);
                }
                else
                {
                    Disconnect(messageHeader, connectionRequest.AdapterId);
                    NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnectionFailed, connectionRequest.AdapterId, connectionRequest.Ssid);
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, "WiFiClientService: OnConnect Failed - WaitForIPAddress Failed");
                }
            }
            else
            {
                NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientConnectionFailed, connectionRequest.AdapterId, connectionRequest.Ssid);
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"WiFiClientService: OnConnect Failed - ESPInterop.WifiConnect Failed - {result}");
            }

            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "WiFiClientService: Finished OnConnect - " + connectionRequest.Ssid);
        }
    }

    /// <summary>
    /// Stops the status listener, then asks the module to disconnect. It reports ClientDisconnected
    /// or ClientConnectionFailed depending on the module's reply.
    /// </summary>
    protected override void OnDisconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, string adapterId)
    {
        // disconnect from the network
        var listenerSource = tokenSource;
        // The field is read into a local because the listener task sets it to null when it ends.
        if (listenerSource != null)
        {
            // The listener checks for cancellation only at the top of its loop, after its 1 s
            // sleep, so the wait below can last about a second.
            listenerSource.Cancel();
            // The listener takes this same adapter mutex for each poll, so it is waited for
            // before the mutex is acquired here.
            disconnectListenerCompleted.WaitOne();
        }
        using (var connection = interopList.AquireInterop(adapterId))
        {
            CommandResult result = connection.ESPInterop!.WifiDisconnect();
            AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"WiFiClientService: OnDisconnect {result}");
            if (result == CommandResult.Success)
            {
                NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientDisconnected, adapterId, "");
            }
            else
            {
                NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientConnectionFailed, adapterId, "");
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"WiFiClientService: OnDisconnect Failed - WifiDisconnect() {result}");
            }
        }
    }

    protected override bool WaitForTimeSync(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest messageHeader, WirelessConnectionRequest connectionRequest)
    {
        NetworkService.SendConnectionStateNotification(messageHeader, WirelessConnectionState.ClientWaitingForTime, connectionRequest.AdapterId, connectionRequest.Ssid);

        // The result comes from LinuxNetworkUtilities.WaitForTimeSync, using the request's timeout
        // in seconds.
        return LinuxNetworkUtilities.WaitForTimeSync(connectionRequest.WaitForTimeSyncSeconds);
    }

    /// <summary>
    /// Starts a background task that polls the module once a second and reports the signal level.
    /// The task ends on a lost link, a failed read or cancellation.
    /// </summary>
    private void ListenForDisconnect(AhsokaServiceBase<WiFiClientMessageTypes.Ids>.AhsokaServiceRequest header, WirelessConnectionRequest connectionRequest)
    {
        // A new source is created for each call; OnDisconnect cancels it to stop this task.
        tokenSource = new CancellationTokenSource();
        Task.Run(() =>
            {
                ESPHostedStationConfig stationConnection = default;

                // The field is read on every pass, so cancellation or the field being set to null
                // ends the loop.
                while (tokenSource != null && !tokenSource.IsCancellationRequested)
                {
                    CommandResult result = CommandResult.Failure;

                    using (var connection = interopList.AquireInterop(connectionRequest.AdapterId))
                    {
                        // The mutex is held only for the status read, so other calls can use the
                        // module while this task sleeps.
                        result = connection.ESPInterop!.WifiGetConnectionStatus(ref stationConnection);
                    }

                    if (result == CommandResult.Success)
                    {
                        // Send this notification so that the backend is aware of changes to the signal level
                        NetworkService.SendWirelessNetworkInfo(header, new WirelessNetworkInfo
                        {
                            Ssid = connectionRequest.Ssid,
                            State = WirelessConnectionState.ClientConnectionSignalChanged,
                            SignalLevel = GetQuality(stationConnection.rssi)
                        });
                        // Any status other than "success" counts as a lost link:
                        // ClientDisconnected is sent and polling stops.
                        if (stationConnection.status != "success")
                        {
                            NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientDisconnected, connectionRequest.AdapterId, connectionRequest.Ssid);
                            break;
                        }
                    }
                    else
                    {
                        // On a failed read, a "not_connected" status is reported as a disconnect,
                        // and any other status is logged as a comms error. Polling stops in both
                        // cases.
                        if (stationConnection.status == "not_connected")
                        {
                            NetworkService.SendConnectionStateNotification(header, WirelessConnectionState.ClientDisconnected, connectionRequest.AdapterId, connectionRequest.Ssid);
                            break;
                        }
                        AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "ESP Comms Error");
                        break;
                    }

                    Thread.Sleep(1 * 1000);
                }

                // We are completing until somebody re-calls OnConnect
                tokenSource = null;

                // The field was set to null first, so a later OnDisconnect skips the wait. Setting
                // the event releases an OnDisconnect that is already waiting.
                disconnectListenerCompleted.Set();
            });
    }
}
