using Ahsoka.ServiceFramework;
using Ahsoka.System;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Reference client interface that is used to execute requests against a running instance of a Ahsoka
    /// CellularService. It can easily be added to this source and the service definition
    /// provided with Ahsoka modified to include this client in client API if it is not
    /// desired to keep this client as a separate source component.
    /// </summary>
    public class CellularServiceClient : AhsokaClientBase<CellularMessageTypes.Ids>
    {
        /// <summary>
        /// Uses the "CellularService" configuration, the same one the service's default constructor
        /// reads.
        /// </summary>
        public CellularServiceClient() : this(ConfigurationLoader.GetServiceConfig("CellularService"))
        {
        }

        public CellularServiceClient(ServiceConfiguration config) : base(config, new CellularServiceMessages(), true)
        {
        }

        /// <summary>
        /// Builds an in-process service on the client's configuration when the framework asks for a
        /// default endpoint.
        /// </summary>
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new CellularService(ServiceConfig);
        }

        /// <summary>
        /// GetAdapters sends no payload, matching its EmptyNotification registration.
        /// </summary>
        public AdapterRequestList GetAdapters(int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AdapterRequestList>(CellularMessageTypes.Ids.GetAdapters, null, timeoutInMs);
        }

        /// <summary>
        /// The reply is read as CellularNetworkInformation while the registration lists
        /// AdapterConfiguration as the reply type.
        /// </summary>
        public CellularNetworkInformation GetNetworkInformation(AdapterRequest adapterConfigurationRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<CellularNetworkInformation>(CellularMessageTypes.Ids.GetNetworkInformation, adapterConfigurationRequest, timeoutInMs);
        }

        public CellularConnectionResult StartNetwork(CellularServiceConfiguration adapterConfiguration, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<CellularConnectionResult>(CellularMessageTypes.Ids.StartNetwork, adapterConfiguration, timeoutInMs);
        }

        /// <summary>
        /// Waits with no practical limit, since the timeout is fixed at int.MaxValue and cannot be
        /// passed in.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void StopNetwork(AdapterRequest adapterRequest)
        {
            SendMessageWithResponse(CellularMessageTypes.Ids.StopNetwork, adapterRequest, int.MaxValue);
        }
    }
}
