using Ahsoka.ServiceFramework;
using Ahsoka.System;
using System.Diagnostics.CodeAnalysis;

namespace Ahsoka.Services.Network
{
    /// <summary>
    /// Reference client interface that is used to execute requests against a running instance of a Ahsoka
    /// WiFiClientService. It can easily be added to this source and the service definition
    /// provided with Ahsoka modified to include this client in client API if it is not
    /// desired to keep this client as a separate source component.
    /// </summary>
    public class WiFiClientServiceClient : AhsokaClientBase<WiFiClientMessageTypes.Ids>
    {
        /// <summary>
        /// Uses the "WiFiClientService" configuration shared with the service's default
        /// constructor.
        /// </summary>
        public WiFiClientServiceClient() : this(ConfigurationLoader.GetServiceConfig("WiFiClientService"))
        {
        }

        /// <summary>
        /// This client adds no request helpers, so callers send messages through the base class
        /// methods.
        /// </summary>
        public WiFiClientServiceClient(ServiceConfiguration config) : base(config, new WiFiClientServiceMessages(), true)
        {
        }

        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new WiFiClientService(ServiceConfig);
        }
    }
}
