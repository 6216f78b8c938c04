/*
 * Simulates a cellular backend for desktop runs without touching any hardware. A start sends
 * ConnectionInProgress and then Connected straight away, and a stop sends NotConnected. All state
 * sits in a single info object that GetNetworkInfo returns directly, so callers see later state
 * changes on the same instance.
 */
using System.Diagnostics.CodeAnalysis;
using Ahsoka.ServiceFramework;

namespace Ahsoka.Services.Network.Cellular.Implementation
{
    [ExcludeFromCodeCoverage]
    class DesktopImplementation : ImplementationBase
    {
        public DesktopImplementation() {}
        
        /// <summary>
        /// The initializer reads the static adapterId declared below it; static fields are
        /// initialized before any instance exists, so AdapterId is already set here.
        /// </summary>
        private CellularNetworkInformation info = new()
        {
            AdapterId = adapterId,
            ConnectionState = CellularNetworkState.NotConnected,
            NetworkOperatorName = "Unknown",
            ServiceName = "Unknown"
        };


        private static string adapterId = "/dev/unknown-adapter";

        protected override void OnInitNetwork(out CellularServiceConfiguration defaultConfiguration, out AdapterRequest defaultRequest)
        {
            defaultConfiguration = new CellularServiceConfiguration()
            {
                AdapterId = adapterId
            };

            defaultRequest = new AdapterRequest()
            {
                AdapterId = adapterId
            };
        }

        protected override CellularConnectionResult OnStartNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, CellularServiceConfiguration connectionRequest)
        {
            // Both notifications carry the same info object, changed between the two sends.
            info.ConnectionState = CellularNetworkState.ConnectionInProgress;
            NetworkService.SendConnectionStateNotification(messageHeader, info);

            info.ConnectionState = CellularNetworkState.Connected;
            NetworkService.SendConnectionStateNotification(messageHeader, info);

            return new CellularConnectionResult() { AdapterId = adapterId, ConnectionStarted = true };
        }

        /// <summary>
        /// The adapterId parameter is not used; the shared info object is always the one updated.
        /// </summary>
        protected override void OnStopNetwork(AhsokaServiceBase<CellularMessageTypes.Ids>.AhsokaServiceRequest messageHeader, string adapterId)
        {
            info.ConnectionState = CellularNetworkState.NotConnected;
            NetworkService.SendConnectionStateNotification(messageHeader, info);
        }

        internal override CellularNetworkInformation GetNetworkInfo(AdapterRequest cellularAdapterInfo)
        {
            return info;
        }
    }
}
