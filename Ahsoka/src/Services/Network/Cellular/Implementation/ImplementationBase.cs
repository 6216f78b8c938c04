/*
 * Base for cellular backends. It adds lazy initialization, pass-through start and stop, and an IP
 * lookup through the operating system's interface list. GetAdapters runs OnInitNetwork on its
 * first call and keeps the returned default configuration and adapter request.
 * GetAdapterConfiguration then hands that configuration back, and it returns null before that
 * first call. GetIPInfo also writes the address it finds into the service cache, so Init must have
 * set NetworkService before it runs.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;

namespace Ahsoka.Services.Network.Cellular.Implementation
{
    internal abstract class ImplementationBase
    {
        private CellularServiceConfiguration networkConfiguration;
        private AdapterRequest networkAdapter;

        public CellularService NetworkService { get; private set; }

        protected abstract void OnInitNetwork(out CellularServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest);

        protected abstract CellularConnectionResult OnStartNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, CellularServiceConfiguration connectionRequest);

        protected abstract void OnStopNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, string adapterId);

        internal abstract CellularNetworkInformation GetNetworkInfo(AdapterRequest cellularAdapterInfo);

        private CellularNetworkInformation networkInformation = new();
        public ImplementationBase()
        {

        }

        public void Init(CellularService service)
        {
            NetworkService = service;
        }

        internal AdapterRequestList GetAdapters()
        {
            if (networkConfiguration == null)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, "Starting Cellular Networking...");
                this.OnInitNetwork(out networkConfiguration, out networkAdapter);
            }

            return new AdapterRequestList()
            {
                Adapters =
                {
                    new AdapterRequest()
                    {
                        AdapterId = networkAdapter?.AdapterId
                    }
                }
            };
        }

        /// <summary>
        /// The adapterId argument is not used; only one configuration is kept.
        /// </summary>
        internal CellularServiceConfiguration GetAdapterConfiguration(string adapterId)
        {
            return networkConfiguration;
        }

        internal CellularConnectionResult StartNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, CellularServiceConfiguration connectionRequest)
        {
            return this.OnStartNetwork(messageHeader, connectionRequest);
        }

        internal void StopNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, string adapterId)
        {
            this.OnStopNetwork(messageHeader, adapterId);
        }

        /// <summary>
        /// Interfaces match when they are Up and their Id contains AdapterId, compared
        /// case-insensitively; for example a request for "WWAN" matches an interface "wwan0".
        /// AdapterId must be non-null, or ToLower throws. If several interfaces match, the later
        /// ones overwrite AdapterId, MacAddress and IPAddress, while Dns collects entries from all
        /// of them. Only IPv4 addresses are kept.
        /// </summary>
        internal IPInfo GetIPInfo(AdapterRequest adapterRequest)
        {
            var info = new IPInfo();
            var nis = global::System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (global::System.Net.NetworkInformation.NetworkInterface ni in nis)
            {
                if(ni.Id.ToLower().Contains(adapterRequest.AdapterId.ToLower()) && ni.OperationalStatus == global::System.Net.NetworkInformation.OperationalStatus.Up) {
                    info.AdapterId = ni.Id.ToString();
                    info.MacAddress = ni.GetPhysicalAddress().ToString();

                    global::System.Net.NetworkInformation.IPInterfaceProperties properties = ni.GetIPProperties();

                    foreach (IPAddress dnsAddress in properties.DnsAddresses)
                    {
                        if (dnsAddress.AddressFamily == AddressFamily.InterNetwork)
                        {
                            info.Dns.Add(dnsAddress.ToString());
                        }
                    }

                    foreach (global::System.Net.NetworkInformation.IPAddressInformation ip in properties.UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // When an interface has several IPv4 unicast addresses, the last one
                            // enumerated wins.
                            info.IPAddress = ip.Address.ToString();
                        }
                    }
                }
            }

            // Runs even when no interface matched, so the cache then receives whatever default
            // IPAddress a new IPInfo holds.
            NetworkService.UpdateCacheValue("IPAddress", info.IPAddress);

            return info;
        }
    }
}
