/*
 * Client that talks to the gateway service while presenting itself as another service. It hashes
 * the impersonated service name into a 32-bit endpoint id and stamps that id on the header of
 * every outgoing message. Integer overloads cast raw transport ids to GatewayMessageTypes.Ids, so
 * callers can send ids the enum doesn't name.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using Ahsoka.Utility;

namespace Ahsoka.Services.Gateway
{
    public class GatewayServiceClient : AhsokaClientBase<GatewayMessageTypes.Ids>
    {
        uint endpointId;
        public GatewayServiceClient(string impersonateServiceName) : this(impersonateServiceName, ConfigurationLoader.GetServiceConfig("GatewayService"))
        {
        }
        public GatewayServiceClient(string impersonateServiceName, ServiceConfiguration config) : base(config, new GatewayServiceMessages(), true)
        {
            // The cast keeps the signed hash's bits, so a hash of -1 becomes 4294967295.
            endpointId = (uint)HashCode32.GetHashCode32(impersonateServiceName);
        }

        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new GatewayService(ServiceConfig);
        }

        protected override AhsokaClientMessage CreateSocketMessage(GatewayMessageTypes.Ids transportId, object requestObject)
        {
            var result = base.CreateSocketMessage(transportId, requestObject);
            //Set the endpoint Id
            result.Header.EndpointId = endpointId;
            return result;
        }
        public void SendMessage(int transportId, object messageObject = null)
        {
            SendMessage((GatewayMessageTypes.Ids) transportId, messageObject);
        }
        public void SendMessageWithResponse(int transportId, object requestObject = null, int timeoutInMs = int.MaxValue)
        {
            // Waits for an EmptyNotification reply and discards it. The default timeout of
            // int.MaxValue milliseconds is about 24.8 days.
            SendMessageWithResponse<EmptyNotification>((GatewayMessageTypes.Ids)transportId, requestObject, timeoutInMs);
        }
        public T? SendMessageWithResponse<T>(int transportId, object? requestObject = null, int timeoutInMs = int.MaxValue) where T : class
        {
            return SendMessageWithResponse<T>((GatewayMessageTypes.Ids)transportId, requestObject, timeoutInMs);
        }
    }
}
