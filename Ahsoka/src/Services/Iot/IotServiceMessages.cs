/*
 * Declares the IoT message contract: the request and reply types for each request id, plus the
 * TopicMessage type for received-topic notifications. IotService and IotServiceClient both
 * construct it, so the two sides share one mapping.
 */
using Ahsoka.Installer;
using Ahsoka.ServiceFramework;
using Ahsoka.Utility;
using System.Collections.Generic;

namespace Ahsoka.Services.Iot
{
    internal class IotServiceMessages : AhsokaMessagesBase
    {
        public IotServiceMessages()
        {
            RegisterServiceRequest(IotMessageTypes.Ids.CreateClient, typeof(ClientInfo), typeof(ClientConnectionInfo));
            RegisterServiceRequest(IotMessageTypes.Ids.DestroyClient, typeof(ClientMessage), typeof(ClientConnectionInfo));
            RegisterServiceRequest(IotMessageTypes.Ids.SubscribeTopic, typeof(TopicSubscription), typeof(TopicResult));
            RegisterServiceRequest(IotMessageTypes.Ids.UnsubscribeTopic, typeof(TopicSubscription), typeof(TopicResult));
            RegisterServiceRequest(IotMessageTypes.Ids.PublishTopic, typeof(TopicMessage), typeof(TopicResult));
            RegisterServiceNotification(IotMessageTypes.Ids.TopicReceivedNotification, typeof(TopicMessage));
        }
        protected override Dictionary<string, byte[]> OnGetAdditionalClientResources(ApplicationType type, bool includeImplementation)
        {
            // The base is always asked with includeImplementation true, whatever the caller
            // passed. The proto resource is then added under a fixed key, and Add throws if the
            // base result already holds that key.
            var result = base.OnGetAdditionalClientResources(type, true);
            result.Add(@"Ahsoka.Proto\IotService.proto", Properties.Resources.IotService);
            return result;
        }
    }
}
