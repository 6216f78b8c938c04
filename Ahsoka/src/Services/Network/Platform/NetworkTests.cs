/*
 * Interactive console drivers for the WiFi client and access point services. TestNetworkService
 * enables the first WiFi device and forces its adapter to DHCP. It then loops: discover networks,
 * pick one by number, connect, show the address and disconnect, until q is entered. Static
 * AutoResetEvents carry connect and disconnect outcomes from the notification handler back to the
 * blocked loop. TestNetworkServiceAP prompts for SSID, password and channel, then reapplies an
 * access point with a fixed DHCP pool until the service accepts it, and runs it until Enter is
 * pressed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

using Ahsoka.ServiceFramework;
using Ahsoka.Services.Device;

namespace Ahsoka.Services.Network.Platform
{
    [ExcludeFromCodeCoverage]
    internal class NetworkTests
    {
        /// <summary>
        /// Each Set releases one WaitOne and then resets; a Set with no waiter stays pending and
        /// satisfies the next WaitOne at once.
        /// </summary>
        static AutoResetEvent enableComplete = new AutoResetEvent(false);
        static AutoResetEvent connectComplete = new AutoResetEvent(false);
        static AutoResetEvent disconnectComplete = new AutoResetEvent(false);

        public static void TestNetworkService()
        {
            Console.WriteLine("Starting Runtimes");
            WiFiClientServiceClient client = new WiFiClientServiceClient();
            var Devices = new DeviceServiceClient();

            client.NotificationReceived += Client_NotificationReceived;

            client.Start();
            Devices.Start();

            Console.WriteLine("Enabling Device");
            // Takes the first device reporting the Wifi feature; with none the test ends before
            // any adapter call.
            var wifi = Devices.GetDevices(new DeviceInfoRequest() { FeatureSearch = SupportedFeatures.Wifi }).Devices.FirstOrDefault();
            if(wifi == null)
            {
                Console.WriteLine("Wifi Device Not Found");
                return;
            }
            Devices.EnableDevice(wifi);

            AdapterRequestList adapters = client.GetAdapters(int.MaxValue);
            // The first listed adapter is used for every later call in this test.
            AdapterRequest wirelessAdapter = adapters.Adapters.FirstOrDefault();

            AdapterConfiguration currentConfig = client.GetNetworkConfiguration(wirelessAdapter, int.MaxValue);
            // Only a non-DHCP adapter is rewritten, and SaveAsDefault marks the new settings as
            // the default configuration.
            if (currentConfig.ClientConfiguration.ConnectionType != IPAddressConfiguration.Dhcp)
            {
                currentConfig.ClientConfiguration = new IPConfiguration()
                {
                    ConnectionType = IPAddressConfiguration.Dhcp
                };
                currentConfig.SaveAsDefault = true;
                Console.WriteLine();
                Console.WriteLine($"Setting Configuration for {currentConfig.AdapterId} to DHCP");
                client.SetNetworkConfiguration(currentConfig, int.MaxValue);
            }
            string stopSampling = "";
            // The loop ends only when q is entered after a disconnect; an invalid choice leaves
            // stopSampling unchanged and starts a fresh discovery pass.
            while (stopSampling != "q")
            {
                Console.WriteLine();
                Console.WriteLine("List Networks in Range");
                WirelessNetworkInfoList networkList = client.DiscoverNetworks(wirelessAdapter);
                int networkIndex = 1;
                Console.WriteLine();
                Console.WriteLine("Discovered Networks");
                foreach (WirelessNetworkInfo networkInfo in networkList.Networks)
                {
                    Console.WriteLine($"  {networkIndex++}  SSID:{networkInfo.Ssid} Signal:{networkInfo.SignalLevel} Status:{networkInfo.State}  SecurityType:{networkInfo.SecurityType} ");
                }


                // An empty result means the choice was invalid, so no connection is attempted.
                string SSID = ChooseAP(networkList);

                if (SSID != "")
                {
                    Console.WriteLine($"Enter password for {SSID}:");
                    string passKey = Console.ReadLine() ?? "";
                    Console.WriteLine();
                    Console.WriteLine("Connecting to Network:" + SSID);
                    WirelessConnectionRequest connectionRequest = new WirelessConnectionRequest()
                    {
                        AdapterId = wirelessAdapter.AdapterId,
                        Ssid = SSID,
                        PassKey = passKey,
                        Remember = true,
                        Encrypted = false,
                        WaitForIPAddressSeconds = 30
                    };
                    client.Connect(connectionRequest);
                    // Blocks with no timeout until the handler sees ClientConnected or
                    // ClientConnectionFailed; the IP info is read after either outcome.
                    connectComplete.WaitOne();

                    IPInfo ipInfo = client.GetIPInfo(wirelessAdapter, int.MaxValue);

                    Console.WriteLine("  Address is " + ipInfo.IPAddress);
                    Console.WriteLine();
                    Console.WriteLine("You should now be able to access the Internet from another shell.");
                    Console.WriteLine("Hit <enter> to disconnect.");
                    Console.WriteLine("Hit <q> to disconnect and end program.");

                    stopSampling = Console.ReadLine() ?? "";

                    Console.WriteLine();
                    Console.WriteLine("Disconnecting Network:" + SSID);
                    client.Disconnect(wirelessAdapter);
                    // Blocks until a ClientDisconnected notification arrives.
                    disconnectComplete.WaitOne();
                }

            }

            Console.WriteLine();
            Console.WriteLine("Network Profiles");
            var profiles = client.GetNetworkProfiles(
                new ProfileRequest() { AdapterId = wirelessAdapter.AdapterId }, int.MaxValue);
            foreach (var network in profiles.NetworkProfiles)
            {
                Console.WriteLine($"   SSID:{network.Ssid} SecurityType:{network.PassKey}");
            }
            // Sends a profiles list that holds only the adapter id and no profiles.
            client.SetNetworkProfiles(new NetworkProfilesList() { AdapterId = wirelessAdapter.AdapterId },
                int.MaxValue);
            // Stops every endpoint of the default runtime before the test returns.
            AhsokaRuntime.Default.StopAllEndPoints(true, true);
        }

        /// <summary>
        /// Numbers are 1-based to match the printed list: with three networks, 2 picks Networks[1],
        /// while 0, 4 or non-numeric input return an empty string.
        /// </summary>
        private static string ChooseAP(WirelessNetworkInfoList apList)
        {
            string ssid = "";
            Console.WriteLine("Please enter the number of the AP to connect: ");
            string? selectedAP = Console.ReadLine() ?? "";
            if (int.TryParse(selectedAP, out int numSelected))
            {
                if (numSelected > 0 && numSelected <= apList.Networks.Count)
                {

                    WirelessNetworkInfo network = apList.Networks[numSelected - 1];
                    ssid = network.Ssid;
                }

            }

            return ssid;
        }

        /// <summary>
        /// Runs when the client raises a notification; only connection state changes are handled,
        /// and a failed connection also sets connectComplete so the waiting loop moves on.
        /// </summary>
        private static void Client_NotificationReceived(object? sender, NotificationEventArgs<WiFiClientMessageTypes.Ids> e)
        {
            if (e.TransportId == WiFiClientMessageTypes.Ids.ConnectionStateNotification)
            {
                var notification = e.NotificationObject as WirelessConnectionNotification;
                Console.WriteLine("   Connection Status Update " + notification.State.ToString());

                if (notification.State == WirelessConnectionState.ClientConnected ||
                    notification.State == WirelessConnectionState.ClientConnectionFailed)
                {
                    connectComplete.Set();
                }

                if (notification.State == WirelessConnectionState.ClientDisconnected)
                {
                    disconnectComplete.Set();
                }
            }
        }

        internal static void TestNetworkServiceAP()
        {
            Console.WriteLine("Starting Runtimes");
            WiFiAPServiceClient client = new WiFiAPServiceClient();
            client.NotificationReceived += AP_NotificationReceived;
            client.Start();


            Console.WriteLine("Getting Adapter");
            AdapterRequestList adapters = client.GetAdapters(int.MaxValue);
            AdapterRequest wirelessAdapter = adapters.Adapters.FirstOrDefault();

            Console.WriteLine("Found Adapter " + wirelessAdapter.AdapterId);

            AdapterRequest request = new AdapterRequest() { AdapterId = wirelessAdapter.AdapterId };
            AccessPointServiceConfiguration currentConfig = client.GetNetworkConfiguration(request, int.MaxValue);

            // Repeats all three prompts until SetNetworkConfiguration reports success, printing
            // the service's error each time it fails.
            bool isSuccess = false;
            while(!isSuccess)
            {
                Console.WriteLine("Enter SSID:");
                string ? ssid = Console.ReadLine();
                if(string.IsNullOrEmpty(ssid))
                {
                    // Empty input falls back to fixed defaults for SSID, password and channel.
                    ssid = "MyDisplay";
                }
                Console.WriteLine("Selected:" + ssid);
                Console.WriteLine($"Enter password for {ssid}:");
                string ? pw = Console.ReadLine();
                if(string.IsNullOrEmpty(pw))
                {
                    pw = "password";
                }
                Console.WriteLine("Selected:" + pw);
                Console.WriteLine($"Enter channel for {ssid}:");
                string ? chnl = Console.ReadLine();
                if(string.IsNullOrEmpty(chnl))
                {
                    chnl = "1";
                }
                Console.WriteLine("Selected:" + chnl);
                // The TryParse result is ignored, so non-numeric input leaves channel at 0; empty
                // input has already become 1.
                int.TryParse(chnl, out int channel);
                // Modify Configuration
                currentConfig.AccessPointConfiguration = new AccessPointConfiguration()
                {
                    BroadcastSsid = true,
                    Ssid = ssid,
                    SecurityType = SecurityType.Wpa2,
                    EncryptionPassKey = pw,
                    ChannelNumber = channel,
                };

                // A non-null DhcpServerConfiguration is what NetworkServiceHelper uses to choose
                // its DHCP-serving template over the no-DHCP one.
                currentConfig.DhcpServerConfiguration = new DHCPServerConfiguration()
                {
                    DhcpIpBaseAddress = "192.168.5.1/24",
                    Dns = "8.8.8.8",
                    DhcpBasePoolSize = 10,
                    DhcpBaseOffset = 50
                };
                Console.WriteLine();
                Console.WriteLine($"Setting Configuration for {currentConfig.AdapterId}");
                AdapterResult adapterResult = client.SetNetworkConfiguration(currentConfig, int.MaxValue);
                isSuccess = adapterResult.ConfigurationSuccessful;
                if(!isSuccess)
                {
                    Console.WriteLine(adapterResult.ErrorDescription);
                }
            }

            Console.WriteLine();
            Console.WriteLine("Enable Adapter " + request.AdapterId);
            // The access point stays up from StartAccessPoint until Enter is pressed, then
            // StopAccessPoint runs before runtime shutdown.
            client.StartAccessPoint(request, int.MaxValue);

            Console.WriteLine("Press Enter to End Test" );
            Console.ReadLine();

            client.StopAccessPoint(request, int.MaxValue);

            Console.WriteLine("Shutdown Complete.");

            AhsokaRuntime.Default.StopAllEndPoints(true,true);
        }

        /// <summary>
        /// Logs clients joining, with MAC and signal strength, and leaving, with MAC only; other
        /// notification types are ignored.
        /// </summary>
        private static void AP_NotificationReceived(object? sender, NotificationEventArgs<WiFiAPMessageTypes.Ids> e)
        {
            if (e.TransportId == WiFiAPMessageTypes.Ids.ClientAdded)
            {
                var notification = e.NotificationObject as AccessPointClient;
                Console.WriteLine($"   Client Connected MAC:{notification.MacAddress} Signal: {notification.Rssi}") ;
            }
            if (e.TransportId == WiFiAPMessageTypes.Ids.ClientRemoved)
            {
                var notification = e.NotificationObject as AccessPointClient;
                Console.WriteLine($"   Client Disconnected MAC:{notification.MacAddress}");
            }
        }
    }
}
