/*
 * Hosts the cellular network service: requests from clients are routed by transport id to a
 * platform-specific implementation, and each result is sent back as the response to the same
 * request. The implementation is chosen once in the constructor and kept in a read-only field, so
 * every request after construction goes to the same object. Construction times the load and Init
 * steps, then marks the service Available in the cache. Network state changes go out through
 * SendConnectionStateNotification as a NetworkStateChanged notification rather than as a response.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.Services.Network.Cellular.Implementation;
using Ahsoka.System;
using Ahsoka.Utility;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network
{
    [AhsokaService("CellularService")]
    public class CellularService : AhsokaServiceBase<CellularMessageTypes.Ids>
    {
        /// <summary>
        /// Set once in the constructor from GetInterop and never replaced; every handler below
        /// delegates to it.
        /// </summary>
        private readonly ImplementationBase networkInterface;

        public const string Name = "CellularService"; 

        internal static ImplementationBase GetInterop()
        {
            // Picks the backend by running platform: OpenViewLinux gets STImplementation, the
            // other four listed platforms get DesktopImplementation, and any unlisted platform
            // throws NotImplementedException, which makes the constructor fail.
            return SystemInfo.CurrentPlatform switch
            {
                PlatformFamily.Windows64 => new DesktopImplementation(),
                PlatformFamily.OpenViewLinux => new STImplementation(),
                PlatformFamily.OpenViewLinuxPro => new DesktopImplementation(),
                PlatformFamily.Ubuntu64 => new DesktopImplementation(),
                PlatformFamily.MacosArm64 => new DesktopImplementation(),
                _ => throw new NotImplementedException(),
            };
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="CellularService"/> class.
        /// </summary>
        public CellularService()
           : this(ConfigurationLoader.GetServiceConfig("CellularService"))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellularService"/> class.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public CellularService(ServiceConfiguration config) : base(config, new CellularServiceMessages())
        {
            using var _ = new AhsokaStopwatch("Create CellularService");
            // Init must follow creation and come before the Available flag, so clients see the
            // service as available only after the implementation has been initialised with a
            // reference to this service.
            networkInterface = GetInterop();
            networkInterface.Init(this);
            _.StopTiming("Cellular Init Completed");
            UpdateCacheValue(CellularServiceMessages.Available, true);
        }

        protected override void OnHandleServiceRequest(AhsokaServiceRequest request)
        {
            switch (request.TransportId)
            {
                case CellularMessageTypes.Ids.GetAdapters:
                    GetAdapterRequest(request);
                    break;
                case CellularMessageTypes.Ids.GetNetworkInformation:
                    // The as cast yields null when the message is of another type, and that null
                    // is passed on to the implementation unchanged.
                    GetNetworkInformation(request, request.Message as AdapterRequest);
                    break;
                case CellularMessageTypes.Ids.StartNetwork:
                    StartNetwork(request, request.Message as CellularServiceConfiguration);
                    break;
                case CellularMessageTypes.Ids.StopNetwork:
                    StopNetwork(request, request.Message as AdapterRequest);
                    break;
                default:
                    break;
            }
        }

        private void GetAdapterRequest(AhsokaServiceRequest request)
        {
            var adapterList = networkInterface.GetAdapters();
            SendResponse(request, adapterList);
        }

        private void GetNetworkInformation(AhsokaServiceRequest request, AdapterRequest cellularAdapterInfo)
        {
            var netInfo = networkInterface.GetNetworkInfo(cellularAdapterInfo);
            SendResponse(request, netInfo);
        }

        [ExcludeFromCodeCoverage]
        private void StartNetwork(AhsokaServiceRequest messageHeader, CellularServiceConfiguration connectionRequest)
        {
            var result = networkInterface.StartNetwork(messageHeader, connectionRequest);
            SendResponse(messageHeader, result);
        }

        [ExcludeFromCodeCoverage]
        private void StopNetwork(AhsokaServiceRequest messageHeader, AdapterRequest request)
        {
            // Reads AdapterId directly, so the message must be an AdapterRequest; a null from the
            // as cast would throw here. The response carries no payload.
            networkInterface.StopNetwork(messageHeader, request.AdapterId);
            SendResponse(messageHeader, null);
        }

        [ExcludeFromCodeCoverage]
        internal void SendConnectionStateNotification(AhsokaServiceRequest messageHeader, CellularNetworkInformation connectionResult)
        {
            // The result goes out to subscribers as a NetworkStateChanged notification, not as a
            // response to a particular request.
            SendNotification(CellularMessageTypes.Ids.NetworkStateChanged, connectionResult);
        }
    }
}
