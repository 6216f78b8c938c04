namespace Ahsoka.ServiceFramework
{
    /// <summary>
    /// Routes Messages to their correct endpoint and sends their responses. Must have an Origin
    /// Gateway EndPoint set for this Socket to work,
    /// </summary>
    public sealed class GatewaySocket : IAhsokaServiceSocket
    {
        private IAhsokaGatewayEndPoint gatewayOrigin;
        private Dictionary<uint, KeyValuePair<IAhsokaServiceEndPoint, IAhsokaServiceSocket>> endpoints = new Dictionary<uint, KeyValuePair<IAhsokaServiceEndPoint, IAhsokaServiceSocket>>();

        internal GatewaySocket()
        {
        }

        /// <summary>
        /// Finds the EndPoint for a specific Message and routes the Message to it 
        /// and then forwards the response message to the Gateway Origin
        /// </summary>
        /// <param name="originSocket">the message socket origin</param>
        /// <param name="message">the message to route</param>
        public void RouteMessageToEndPoint(IAhsokaServiceSocket originSocket, AhsokaServiceMessage message)
        {
            if(!endpoints.TryGetValue(message.Header.EndpointId, out var kv))
            {
                var target = AhsokaRuntime.Default.GetServiceByEndPointId(message.Header.EndpointId);

                if (target != null)
                {
                    target.AddLocalSocket(this);
                    endpoints[message.Header.EndpointId] = new KeyValuePair<IAhsokaServiceEndPoint, IAhsokaServiceSocket>(target, originSocket);
                    kv = endpoints[message.Header.EndpointId];
                }
            }
            else if (kv.Value != originSocket)
            {
                kv = new KeyValuePair<IAhsokaServiceEndPoint, IAhsokaServiceSocket>(kv.Key, originSocket);
                endpoints[message.Header.EndpointId] = kv;
            }

            if(kv.Key == null)
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Gateway Service Received a messsage for EndPoint {message.Header.EndpointId} but no IGatewayEndPoint was found to Service this Message.");
            }
            else
            {
                kv.Key.HandleServiceRequest(this, message);
            }
        }

        void IAhsokaServiceSocket.Connect(IAhsokaServiceEndPoint endPoint)
        {
            this.gatewayOrigin = endPoint as IAhsokaGatewayEndPoint;
        }

        void IAhsokaServiceSocket.Disconnect()
        {
            endpoints.Clear();
            this.gatewayOrigin = null;
        }

        void IAhsokaServiceSocket.SendMessage(AhsokaServiceMessage message)
        {
            if(endpoints.TryGetValue(message.Header.EndpointId, out var kv))
            {
                this.gatewayOrigin.HandleGatewayMessage(kv.Value, message);
            }
            else
            {
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Gateway Service Received a messsage from EndPoint {message.Header.EndpointId} but no IGatewayEndPoint was found to Service this Message.");
            }
        }
    }
}
