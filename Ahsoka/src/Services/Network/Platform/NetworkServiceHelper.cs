/*
 * Turns adapter settings into systemd-networkd .network files and reads them back. The write
 * methods take their target from GetPaths, fill a resource template by replacing placeholder
 * tokens, create the folder, write the file and restart systemd-networkd. The read methods pick
 * the user file unless it is absent or the default is requested. They parse it with
 * ParseNetworkFile into section and key dictionaries seeded by CreateDefaultValues, then copy
 * values into the passed configuration object. Reads and writes share only the path scheme and the
 * section and key names held in the constants.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using Ahsoka.Properties;
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;

using NetFileType = System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>;
using NetLineType = System.Collections.Generic.Dictionary<string, string>;

namespace Ahsoka.Services.Network.Platform
{
    [ExcludeFromCodeCoverage]
    internal class NetworkServiceHelper
    {
        /// <summary>
        /// Section and key names used both to seed the parsed dictionaries and to look values up;
        /// DHCPServer is both a key inside Network and a section of its own.
        /// </summary>
        private const string matchSection = "Match";
        private const string matchName = "Name";
        private const string linkSection = "Link";
        private const string linkMacKey = "MacAddress";
        private const string networkSection = "Network";
        private const string dhcpEnabledName = "DHCP";
        private const string dnsName = "DNS";
        private const string ipAddressName = "Address";
        private const string gatewayName = "Gateway";
        private const string dhcpServer = "DHCPServer";
        private const string miscSection = "Misc";
        private const string poolOffset = "PoolOffset";
        private const string poolSize = "PoolSize";
        private const string dhcpServerSection = "DHCPServer";
        private const string ssid = "SSID";
        private const string channelNumber = "ChannelNumber";
        private const string passKey = "PassKey";


        /// <summary>
        /// Writes the runtime user file, or with SaveAsDefault the persistent system file, then
        /// restarts the network service.
        /// </summary>
        public static void WriteClientConfiguration(AdapterConfiguration updateConfiguration)
        {
            GetPaths(updateConfiguration.AdapterId, out string pathToUserLinuxNetDFile, out string pathToSystemLinuxNetDFile);

            string pathToWriteConfiguration;
            // Saving as default deletes the user file, whose 10- prefix would otherwise sort ahead
            // of the new 20- system file for the same adapter.
            if (updateConfiguration.SaveAsDefault)
            {
                pathToWriteConfiguration = pathToSystemLinuxNetDFile;
                if (File.Exists(pathToUserLinuxNetDFile))
                {
                    File.Delete(pathToUserLinuxNetDFile);
                }
            }
            else
            {
                pathToWriteConfiguration = pathToUserLinuxNetDFile;
            }

            string fileContents;
            // Only StaticIP fills address, DNS and gateway; any other type uses the DHCP template,
            // which gets just the adapter id and MAC.
            if (updateConfiguration.ClientConfiguration.ConnectionType == IPAddressConfiguration.StaticIP)
            {
                fileContents = Resources.WirelessClientStatic;
                fileContents = fileContents.Replace("<ADAPTERID>", updateConfiguration.AdapterId);
                fileContents = fileContents.Replace("<MAC>", updateConfiguration.OverrideMacAddress);
                fileContents = fileContents.Replace("<ADDRESS>", updateConfiguration.ClientConfiguration.IPAddress);
                fileContents = fileContents.Replace("<DNS>", updateConfiguration.ClientConfiguration.Dns);
                fileContents = fileContents.Replace("<GATEWAY>", updateConfiguration.ClientConfiguration.GatewayIP);

            }
            else
            {
                fileContents = Resources.WirelessClientDHCP;
                fileContents = fileContents.Replace("<ADAPTERID>", updateConfiguration.AdapterId);
                fileContents = fileContents.Replace("<MAC>", updateConfiguration.OverrideMacAddress);
            }

            // The folder may not exist yet; CreateDirectory also creates any missing parent
            // folders.
            string folder = Path.GetDirectoryName(pathToWriteConfiguration);
            if (!Directory.Exists(folder))
            {

                Directory.CreateDirectory(folder);
            }
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"Network Configuration for {updateConfiguration.AdapterId} to {pathToWriteConfiguration}");
            File.WriteAllText(pathToWriteConfiguration, fileContents);

            RestartNetworkServices();
        }

        /// <summary>
        /// Replaces ClientConfiguration wholesale; keys missing from the file come back as the
        /// seeded empty strings, and a missing file yields defaults only.
        /// </summary>
        public static void ReadClientConfiguration(AdapterConfiguration updateConfiguration, bool readDefault = false)
        {
            GetPaths(updateConfiguration.AdapterId, out string pathToUserLinuxNetDFile, out string pathToSystemLinuxNetDFile);

            // The user file is used only when it exists and readDefault is false; the
            // non-short-circuit & gives the same result as && here.
            string pathToLoad = (File.Exists(pathToUserLinuxNetDFile) & readDefault == false) ? pathToUserLinuxNetDFile : pathToSystemLinuxNetDFile;

            NetFileType netFile = ParseNetworkFile(pathToLoad);

            // StaticIP only when DHCP is exactly NO, since == is case-sensitive; DHCP=yes, DHCP=no
            // or a missing key all map to Dhcp.
            updateConfiguration.ClientConfiguration = new IPConfiguration()
            {
                ConnectionType = (netFile[networkSection][dhcpEnabledName] == "NO" ? IPAddressConfiguration.StaticIP : IPAddressConfiguration.Dhcp),
                IPAddress = netFile[networkSection][ipAddressName],
                GatewayIP = netFile[networkSection][gatewayName],
                Dns = netFile[networkSection][dnsName],
            };
        }


        /// <summary>
        /// Same path, folder and restart flow as WriteClientConfiguration; AccessPointConfiguration
        /// is dereferenced in both branches, so it must be set.
        /// </summary>
        public static void WriteAccessPointConfiguration(AccessPointServiceConfiguration updateConfiguration)
        {
            GetPaths(updateConfiguration.AdapterId, out string pathToUserLinuxNetDFile, out string pathToSystemLinuxNetDFile);

            string pathToWriteConfiguration;
            if (updateConfiguration.SaveAsDefault)
            {
                pathToWriteConfiguration = pathToSystemLinuxNetDFile;
                if (File.Exists(pathToUserLinuxNetDFile))
                {
                    File.Delete(pathToUserLinuxNetDFile);
                }
            }
            else
            {
                pathToWriteConfiguration = pathToUserLinuxNetDFile;
            }

            string fileContents;
            // A DHCP server configuration selects the WirelessAP template with DHCPServer set to
            // YES and the pool filled in, e.g. offset 50 and size 10 written as "50" and "10";
            // without one the NoDHCP template gets radio settings only.
            if (updateConfiguration.DhcpServerConfiguration != null)
            {
                fileContents = Resources.WirelessAP;
                fileContents = fileContents.Replace("<ADAPTERID>", updateConfiguration.AdapterId);
                fileContents = fileContents.Replace("<MAC>", updateConfiguration.OverrideMacAddress);
                fileContents = fileContents.Replace("<DHCPServer>", "YES");
                fileContents = fileContents.Replace("<ADDRESS>", updateConfiguration.DhcpServerConfiguration.DhcpIpBaseAddress);
                fileContents = fileContents.Replace("<DNS>", updateConfiguration.DhcpServerConfiguration.Dns);
                fileContents = fileContents.Replace("<START_OF_POOL>", updateConfiguration.DhcpServerConfiguration.DhcpBaseOffset.ToString());
                fileContents = fileContents.Replace("<POOL_SIZE>", updateConfiguration.DhcpServerConfiguration.DhcpBasePoolSize.ToString());
                fileContents = fileContents.Replace("<SSID>", updateConfiguration.AccessPointConfiguration.Ssid);
                fileContents = fileContents.Replace("<CHANNEL_NUMBER>", updateConfiguration.AccessPointConfiguration.ChannelNumber.ToString());
                fileContents = fileContents.Replace("<SECURITY_TYPE>", updateConfiguration.AccessPointConfiguration.SecurityType.ToString());
                fileContents = fileContents.Replace("<PASS_KEY>", updateConfiguration.AccessPointConfiguration.EncryptionPassKey);
            }
            else
            {
                fileContents = Resources.WirelessAPNoDHCP;
                fileContents = fileContents.Replace("<ADAPTERID>", updateConfiguration.AdapterId);
                fileContents = fileContents.Replace("<MAC>", updateConfiguration.OverrideMacAddress);
                fileContents = fileContents.Replace("<SSID>", updateConfiguration.AccessPointConfiguration.Ssid);
                fileContents = fileContents.Replace("<CHANNEL_NUMBER>", updateConfiguration.AccessPointConfiguration.ChannelNumber.ToString());
                fileContents = fileContents.Replace("<SECURITY_TYPE>", updateConfiguration.AccessPointConfiguration.SecurityType.ToString());
                fileContents = fileContents.Replace("<PASS_KEY>", updateConfiguration.AccessPointConfiguration.EncryptionPassKey);
            }

            string folder = Path.GetDirectoryName(pathToWriteConfiguration);
            if (!Directory.Exists(folder))
            {

                Directory.CreateDirectory(folder);
            }

            AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Network Configuration for {updateConfiguration.AdapterId} written to {pathToWriteConfiguration}");
            File.WriteAllText(pathToWriteConfiguration, fileContents);

            RestartNetworkServices();
        }

        /// <summary>
        /// DhcpServerConfiguration is assigned only when DHCP serving is on in the file; otherwise
        /// the caller's value is left as it was.
        /// </summary>
        public static void ReadAccessPointConfiguration(AccessPointServiceConfiguration updateConfiguration, bool readDefault = false)
        {
            GetPaths(updateConfiguration.AdapterId, out string pathToUserLinuxNetDFile, out string pathToSystemLinuxNetDFile);

            string pathToLoad = File.Exists(pathToUserLinuxNetDFile) & readDefault == false ? pathToUserLinuxNetDFile : pathToSystemLinuxNetDFile;

            var netFile = ParseNetworkFile(pathToLoad);

            // int.Parse throws on the empty default of a missing PoolOffset or PoolSize, or on a
            // non-numeric channel; the catch only prints the message, and the initializer whose
            // parse failed is never assigned.
            try
            {
                // Only exactly YES enables it; the seeded empty string reads as off.
                bool dhcpEnabled = netFile[networkSection]["DHCPServer"] == "YES" ? true : false;

                if (dhcpEnabled)
                {
                    updateConfiguration.DhcpServerConfiguration = new DHCPServerConfiguration()
                    {
                        DhcpIpBaseAddress = netFile[networkSection][ipAddressName],
                        DhcpBaseOffset = int.Parse(netFile["DHCPServer"][poolOffset]),
                        DhcpBasePoolSize = int.Parse(netFile["DHCPServer"][poolSize]),
                        Dns = netFile["DHCPServer"][dnsName],
                    };
                }

                // SecurityType is Wpa2 regardless of the file, and a missing ChannelNumber parses
                // from its seeded "0".
                updateConfiguration.AccessPointConfiguration = new AccessPointConfiguration()
                {
                    Ssid = netFile[miscSection][ssid],
                    ChannelNumber = int.Parse(netFile[miscSection][channelNumber]),
                    EncryptionPassKey = netFile[miscSection][passKey],
                    SecurityType = SecurityType.Wpa2,
                };
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// On non-Linux hosts this reports success without running anything.
        /// </summary>
        public static bool RestartNetworkServices()
        {
            if (!OperatingSystem.IsLinux())
            {
                return true;
            }

            try
            {
                ProcessUtility.RunProcess("/bin/systemctl", "restart systemd-networkd", null, out string stdOut, out string stdErr, -1);
                // Any text on standard error counts as failure; the exit code is not examined
                // here.
                if (stdErr != "")
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Error Restarting Network: {stdErr}");
                    return false;
                }
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Network Services Restarted");
                return true;
            }
            catch (Exception)
            {
                // Exceptions from starting or running the process surface only as false.
                return false;
            }
        }

        /// <summary>
        /// Rejects ids containing characters invalid in a file name, such as a path separator, so
        /// the id cannot step outside the network folder. A null id passes and concatenates as
        /// empty, giving 10--Client.network. Example: wlan0 yields .../10-wlan0-Client.network in
        /// the runtime folder and .../20-wlan0-Client.network in the system folder.
        /// </summary>
        private static void GetPaths(string adapterID, out string pathToUserLinuxNetDFile, out string pathToSystemLinuxNetDFile)
        {
            if (adapterID != null && adapterID.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException($"Invalid adapter id: {adapterID}", nameof(adapterID));
            }
            pathToUserLinuxNetDFile = LinuxPathInfo.CreateSystemManagerRuntimePath("network") + "/10-" + adapterID + "-Client.network";
            pathToSystemLinuxNetDFile = LinuxPathInfo.CreateSystemManagerPath("network") + "/20-" + adapterID + "-Client.network";
        }

        /// <summary>
        /// Captures only sections and keys that CreateDefaultValues already holds; a key repeated
        /// later in the file overwrites the earlier value.
        /// </summary>
        private static NetFileType ParseNetworkFile(string pathToLoad)
        {
            var ret = CreateDefaultValues();

            // A detached empty dictionary, so key lines before the first header match no key and
            // are dropped.
            var section = new NetLineType();

            if (File.Exists(pathToLoad))
            {
                foreach (var lineRead in File.ReadAllLines(pathToLoad))
                {
                    // Example: "[Network]" loses its first character and trailing ] to become
                    // Network. An unknown header sets section to null, skipping lines until the
                    // next known header, and header lookup ignores case.
                    if (lineRead.StartsWith("["))
                    {
                        // Section.
                        string sectionRead = lineRead.Substring(1).Trim().TrimEnd(']');
                        ret.TryGetValue(sectionRead, out section);
                    }
                    else if (lineRead.Contains('=') && section != null)
                    {
                        string key = lineRead.Substring(0, lineRead.IndexOf("=")).Trim();
                        string value = lineRead.Substring(lineRead.IndexOf("=") + 1).Trim();

                        if (section.ContainsKey(key))
                        {
                            section[key] = value;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Seeds every section and key the read methods index, so their lookups don't throw
        /// KeyNotFoundException even for a missing file. Case-insensitive comparers let headers and
        /// keys match in any case.
        /// </summary>
        private static NetFileType CreateDefaultValues()
        {
            var ret =
                new Dictionary<string, NetLineType>(StringComparer.InvariantCultureIgnoreCase)
            {
                { matchSection, new NetLineType(StringComparer.InvariantCultureIgnoreCase) { { matchName, string.Empty } } },
                {
                    linkSection,
                    new NetLineType(StringComparer.InvariantCultureIgnoreCase) { { linkMacKey, string.Empty } }
                },
                {
                    networkSection,
                    new NetLineType(StringComparer.InvariantCultureIgnoreCase) {
                        { dhcpEnabledName, string.Empty },
                         { dnsName, string.Empty },
                         { ipAddressName, string.Empty },
                         { gatewayName, string.Empty },
                         { dhcpServer, string.Empty } }
                },
                {
                    dhcpServer,
                    new NetLineType(StringComparer.InvariantCultureIgnoreCase) {
                        { poolSize, string.Empty },
                         { poolOffset, string.Empty },
                         { dnsName, string.Empty } }
                },
                {
                    miscSection,
                    new NetLineType(StringComparer.InvariantCultureIgnoreCase) {
                        { passKey, string.Empty },
                         { ssid, string.Empty },
                         { channelNumber, "0" } }
                },
            };
            return ret;
        }
    }
}
