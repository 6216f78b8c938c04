using Ahsoka.ServiceFramework;
using Ahsoka.System;
using ProtoBuf;

namespace Ahsoka.Services.Gateway
{
    /// <summary>
    /// The Gateway service is the service that the core platform
    /// services will use to send messages externally, and the 
    /// entry point that allows external system inject messages
    /// into the system.
    /// </summary>
    [AhsokaService("GatewayService")]
    public class GatewayService : GatewayServiceBase<GatewayMessageTypes.Ids>
    {

        /// <summary>
        /// Must match the AhsokaService attribute and the config key used below.
        /// </summary>
        internal const string Name = "GatewayService";
        public GatewayService() : this(ConfigurationLoader.GetServiceConfig("GatewayService"))
        {

        }

        /// <summary>
        /// Created per instance, but routing uses the static RouteMessageToEndPoint.
        /// </summary>
        GatewaySocket gatewaySocket = new GatewaySocket();
        public GatewayService(ServiceConfiguration config) :
            base(config, new GatewayServiceMessages())
        {
        }

        /// <summary>
        /// Every intercepted message is routed to its endpoint. Returning true reports it as
        /// handled, so normal dispatch is skipped.
        /// </summary>
        protected internal override bool OnInterseptMessage(IAhsokaServiceSocket serviceSocket, AhsokaServiceMessage message)
        {
            GatewaySocket.RouteMessageToEndPoint(serviceSocket, message);
            return true;
        }

        protected override void OnHandleGatewayMessage(IAhsokaServiceSocket registeredSocket, AhsokaServiceMessage message)
        {
            base.OnHandleGatewayMessage(registeredSocket, message);
        }
    }
}
