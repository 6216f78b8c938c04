using Ahsoka.ServiceFramework;
using Ahsoka.System;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Reference client interface that is used to execute requests against a running instance of a Ahsoka
    /// WiFiAPService. It can easily be added to this source and the service definition
    /// provided with Ahsoka modified to include this client in client API if it is not
    /// desired to keep this client as a separate source component.
    /// </summary>
    public class WiFiAPServiceClient : AhsokaClientBase<WiFiAPMessageTypes.Ids>
    {
        /// <summary>
        /// Loads the same "WiFiAPService" configuration the service's default constructor uses, so
        /// both ends meet on one endpoint.
        /// </summary>
        public WiFiAPServiceClient() : this(ConfigurationLoader.GetServiceConfig("WiFiAPService"))
        {
        }
        public WiFiAPServiceClient(ServiceConfiguration config) : base(config, new WiFiAPServiceMessages(), true)
        {
        }

        /// <summary>
        /// Creates an in-process service on the client's configuration when the framework needs a
        /// default endpoint.
        /// </summary>
        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new WiFiAPService(ServiceConfig);
        }

        /// <summary>
        /// The default timeout of int.MaxValue means the call waits with no practical limit unless
        /// a timeout is given.
        /// </summary>
        public AdapterRequestList GetAdapters(int timeoutInMs = int.MaxValue)
        {
            // GetAdapters is registered with an EmptyNotification request, so null is sent as the
            // payload.
            return SendMessageWithResponse<AdapterRequestList>(WiFiAPMessageTypes.Ids.GetAdapters, null, timeoutInMs);
        }

        /// <summary>
        /// The AdapterResult the service returns is discarded; callers that need the outcome get
        /// nothing back from this method.
        /// </summary>
        public void StartAccessPoint(AdapterRequest adapter, int timeoutInMs = int.MaxValue)
        {
            
            SendMessageWithResponse(WiFiAPMessageTypes.Ids.StartAccessPoint, adapter, timeoutInMs);
        }

        /// <summary>
        /// As with StartAccessPoint, the AdapterResult reply is waited for but discarded.
        /// </summary>
        public void StopAccessPoint(AdapterRequest adapter, int timeoutInMs = int.MaxValue)
        {
            SendMessageWithResponse(WiFiAPMessageTypes.Ids.StopAccessPoint, adapter, timeoutInMs);
        }

        public AccessPointServiceConfiguration GetNetworkConfiguration(AdapterRequest adapterRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AccessPointServiceConfiguration>(WiFiAPMessageTypes.Ids.GetNetworkConfiguration, adapterRequest, timeoutInMs);
        }

        public AdapterResult SetNetworkConfiguration(AccessPointServiceConfiguration adapterConfiguration, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AdapterResult>(WiFiAPMessageTypes.Ids.SetNetworkConfiguration, adapterConfiguration, timeoutInMs);
        }

        public AccessPointClientList GetClientList(AdapterRequest adapterRequest, int timeoutInMs = int.MaxValue)
        {
            return SendMessageWithResponse<AccessPointClientList>(WiFiAPMessageTypes.Ids.GetClientList, adapterRequest, timeoutInMs);
        }
    }
}
