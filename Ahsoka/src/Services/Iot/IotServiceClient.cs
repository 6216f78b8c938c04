/*
 * Typed client for the IoT service. Each public method sends one request id with its message and
 * blocks for the reply type registered for that id in IotServiceMessages, passing int.MaxValue as
 * the timeout argument. OnCreateDefaultService supplies an IotService built from this client's own
 * configuration.
 */
using Ahsoka.ServiceFramework;
using Ahsoka.System;
using static Ahsoka.Services.Iot.IotMessageTypes;

namespace Ahsoka.Services.Iot
{
    public class IotServiceClient : AhsokaClientBase<Ids>
    {
        public IotServiceClient() : this(ConfigurationLoader.GetServiceConfig(IotService.Name))
        { }
        public IotServiceClient(ServiceConfiguration config) : base(config, new IotServiceMessages(), true)
        {
        }

        protected override IAhsokaServiceEndPoint OnCreateDefaultService()
        {
            return new IotService(ServiceConfig);
        }

        public ClientConnectionInfo CreateClient(ClientInfo clientInfo)
        {
            return SendMessageWithResponse<ClientConnectionInfo>(Ids.CreateClient, clientInfo, int.MaxValue);
        }

        public ClientConnectionInfo DestroyClient(ClientMessage clientInfo)
        {
            // For an unknown ClientId the service replies with a null message, so the returned
            // value may be null.
            return SendMessageWithResponse<ClientConnectionInfo>(Ids.DestroyClient, clientInfo, int.MaxValue);
        }

        public TopicResult SubscribeTopic(TopicSubscription subscription)
        {
            return SendMessageWithResponse<TopicResult>(Ids.SubscribeTopic, subscription, int.MaxValue);
        }

        public TopicResult UnSubscribeTopic(TopicSubscription subscription)
        {
            return SendMessageWithResponse<TopicResult>(Ids.UnsubscribeTopic, subscription, int.MaxValue);
        }

        public TopicResult PublishTopic(TopicMessage message)
        {
            return SendMessageWithResponse<TopicResult>(Ids.PublishTopic, message, int.MaxValue);
        }
    }
}
