/*
 * Drives an access point on an ESP Wi-Fi module through Platform.ESPWifi interop locks. OnInit
 * loads the saved settings for the fixed adapter "ethap0" into currentConfiguration. Starting
 * registers the adapter, takes its lock, switches the module to AP mode, applies those settings
 * and writes them back to storage. OnUpdateConfiguration only stores and persists new settings;
 * they reach the module on the next start. Stopping sets the mode to none, and the client list is
 * read from the module's connected stations.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.AP;
using Ahsoka.Services.Network.ESPWifi;
using WifiAuthMode = Ahsoka.Services.Network.ESPWifi.WifiEncryptionMode;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network.AP.Implementation
{
    [ExcludeFromCodeCoverage]
    class STImplementation : ImplementationBase
    {
        /// <summary>
        /// Shared state: set by OnInit, replaced by OnUpdateConfiguration, and read by
        /// OnStartAccessPoint. OnInit must therefore run before a start.
        /// </summary>
        private AccessPointServiceConfiguration currentConfiguration;

        protected override void OnInit(out AccessPointServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
        {
            const string adapterId = "ethap0";
            defaultRequest = new AdapterRequest
            {
                AdapterId = adapterId
            };

            currentConfiguration = new AccessPointServiceConfiguration
            {
                AdapterId = adapterId
            };
            // The object is handed to the helper and then returned as the default, so
            // defaultConfiguration and currentConfiguration are the same instance.
            Platform.NetworkServiceHelper.ReadAccessPointConfiguration(currentConfiguration);
            defaultConfiguration = currentConfiguration;
        }

        protected override AdapterResult OnStartAccessPoint(AdapterRequest adapterRequest)
        {
            Platform.ESPWifi.InteropList.Add(adapterRequest.AdapterId);

            // The using block disposes the lock on every exit, including when ConfigureAdapter
            // throws.
            using (var connection = Platform.ESPWifi.InteropList.AquireInterop(adapterRequest.AdapterId))
            {
                ConfigureAdapter(connection, currentConfiguration);
                // Success is reported once ConfigureAdapter returns, including when a null
                // connection made it skip all work. Failures reach the caller only as exceptions.
                return new AdapterResult
                {
                    AdapterId = currentConfiguration.AdapterId,
                    ConfigurationSuccessful = true
                };
            }
        }

        private void ConfigureAdapter(Platform.ESPWifi.InteropLock connection, AccessPointServiceConfiguration updateConfiguration)
        {
            if (connection != null)
            {
                var mode = WifiMode.WIFI_MODE_AP;
                var macAddress = connection.ESPInterop.WifiGetMAC(mode);
                var i = 0;
                // Retries every 100 ms. i reaches 26 on the 26th pass, and the exception is thrown
                // then, after about 2.6 seconds of sleeps.
                while (string.IsNullOrEmpty(macAddress))
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"WiFiClientService: Failed to Read Module - Retrying {i}");
                    macAddress = connection.ESPInterop.WifiGetMAC(mode);
                    Thread.Sleep(100);
                    i++;
                    if (i > 25)
                    {
                        throw new ApplicationException("WiFiClientService: Could not initialize WiFi Module");
                    }
                }

                // When called from a start this is currentConfiguration, so the module's own MAC
                // is included in the later write to storage.
                updateConfiguration.OverrideMacAddress = macAddress;

                AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "WiFiClientService: Using built in MAC " + macAddress);

                var currentMode = connection.ESPInterop.WifiGetMode();
                // Switches to AP mode only if the module reports a different mode.
                if (currentMode != Services.Network.ESPWifi.WifiMode.WIFI_MODE_AP)
                {
                    connection.ESPInterop.WifiSetMode(Services.Network.ESPWifi.WifiMode.WIFI_MODE_AP);
                }

                // Without an access-point section, only the mode and MAC are handled, and nothing
                // is written to storage.
                if (updateConfiguration.AccessPointConfiguration != null)
                {
                    // AP mode is set again here regardless of the check above, and the command's
                    // result is logged.
                    var commandResult = connection.ESPInterop.WifiSetMode(Services.Network.ESPWifi.WifiMode.WIFI_MODE_AP);
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"STNetImp: Set WiFi mode to AP ({commandResult})");

                    var apConfiguration = new ESPHostedSoftAPConfig
                    {
                        ssidHidden = !updateConfiguration.AccessPointConfiguration.BroadcastSsid,
                        MaxConnections = 10,
                        bandwidth = WifiBandwidth.WIFI_BANDWIDTH_HT20,
                        ssid = updateConfiguration.AccessPointConfiguration.Ssid,
                        encryptionMode = (updateConfiguration.AccessPointConfiguration.SecurityType == SecurityType.NoSecurity) ? (int)WifiAuthMode.WIFI_AUTH_OPEN : (int)WifiAuthMode.WIFI_AUTH_WPA2_WPA3_PSK,
                        password = updateConfiguration.AccessPointConfiguration.EncryptionPassKey,
                        channel = updateConfiguration.AccessPointConfiguration.ChannelNumber
                    };

                    connection.ESPInterop.WifiSetAPConfiguration(apConfiguration);
                    // Reads the settings back into the same struct by ref, so the log below shows
                    // what the module reports rather than what was requested.
                    connection.ESPInterop.WifiGetAPConfiguration(ref apConfiguration);
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "Current AP Config:");
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "  SSID: " + apConfiguration.ssid);
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"  SSID Hidden? {apConfiguration.ssidHidden}");
                    // The password itself is never logged, only whether one is set.
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, "  Password: " + (string.IsNullOrEmpty(apConfiguration.password) ? "<none>" : "********"));
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"  Channel: {apConfiguration.channel}");
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"  Bandwidth: {apConfiguration.bandwidth}");
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"  Encryption Mode: {apConfiguration.encryptionMode}");
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Medium, $"");
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, apConfiguration.ToString());

                    // Saves the requested configuration, including the overridden MAC.
                    Platform.NetworkServiceHelper.WriteAccessPointConfiguration(updateConfiguration);
                }
            }
        }

        protected override AdapterResult OnStopAccessPoint(AdapterRequest adapterRequest)
        {
            using (Platform.ESPWifi.InteropLock interopLock = Platform.ESPWifi.InteropList.AquireInterop(adapterRequest.AdapterId!))
            {
                // The return value of WifiSetMode is ignored, and success is reported regardless.
                interopLock.ESPInterop.WifiSetMode(Services.Network.ESPWifi.WifiMode.WIFI_MODE_NONE);
                AdapterResult res = new AdapterResult
                {
                    AdapterId = adapterRequest.AdapterId,
                    ConfigurationSuccessful = true
                };
                return res;
            }
        }

        protected override void OnUpdateConfiguration(AccessPointServiceConfiguration adapterConfiguration)
        {
            // Only stored and persisted here; the module keeps its current settings until the next
            // start applies this configuration.
            currentConfiguration = adapterConfiguration;
            Platform.NetworkServiceHelper.WriteAccessPointConfiguration(adapterConfiguration);
        }

        protected override AccessPointClientList OnGetClientList(AdapterRequest adapterRequest)
        {
            using (Platform.ESPWifi.InteropLock interopLock = Platform.ESPWifi.InteropList.AquireInterop(adapterRequest.AdapterId!))
            {
                // ClientCount is taken from the list size, and each station's bssid and rssi
                // become one AccessPointClient.
                var connectedList = interopLock.ESPInterop.WifiConnectedStations();
                AccessPointClientList resultList = new AccessPointClientList
                {
                    AdapterId = adapterRequest.AdapterId,
                    ClientCount = connectedList.Count
                };
                foreach (var station in connectedList)
                {
                    resultList.Clients.Add(new AccessPointClient
                    {
                        MacAddress = station.bssid,
                        Rssi = station.rssi
                    });
                }
                return resultList;
            }
        }
    }
}
