/*
 * Base class for service endpoints that receive protobuf requests over one or more sockets, reply
 * on the socket each request came from, and push notifications to registered clients. Start
 * connects the sockets (a TCP socket from the config if none are given) and registers the endpoint
 * with the default runtime. Each socket passes incoming messages to HandleServiceRequest. That
 * method deserializes the payload by transport id and records RegisterClient and DeregisterClient
 * messages in two notification-id maps. When security is on, it checks the token before calling
 * OnHandleServiceRequest. SendNotification reads those maps to choose target sockets. Both request
 * handling and socket-list changes run under syncRoot.
 */
using Ahsoka.Services.Security;
using Ahsoka.Utility;
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
    public abstract class AhsokaServiceBase<TTransportIds> : AhsokaEndPoint<TTransportIds>, IAhsokaServiceEndPoint
        where TTransportIds : Enum, new()
    {
        /// <summary>
        /// Bundles a decoded request with its socket and header so that SendResponse can reply on
        /// the same socket with the same routing header.
        /// </summary>
        public class AhsokaServiceRequest
        {
            internal IAhsokaServiceSocket Socket { get; set; }

            internal AhsokaMessageHeader Header { get; set; }

            public TTransportIds TransportId => Header.TransportId.IntToEnum<TTransportIds>();

            public object Message { get; internal set; }
        }

        /// <summary>
        /// Exposed through IAhsokaServiceEndPoint; a broadcast SendNotification raises the send
        /// count once, however many clients receive it.
        /// </summary>
        private int messageReceiveCount;
        private int messageSendCount;
        private bool isServiceStarted = false;
        private string publisherId => ServiceConfig.ServiceName;

        /// <summary>
        /// Maps the ClientId in a request header to the notification id that the client registered;
        /// both maps compare keys by content through ByteArrayComparer, because plain arrays
        /// compare by reference.
        /// </summary>
        private Dictionary<byte[], byte[]> clientIdToNotificationIds = new Dictionary<byte[], byte[]>(new ByteArrayComparer());
        /// <summary>
        /// Maps each registered notification id to the socket on which its notifications are sent.
        /// </summary>
        private Dictionary<byte[], IAhsokaServiceSocket> validNotificationIds = new Dictionary<byte[], IAhsokaServiceSocket>(new ByteArrayComparer());

        private class ByteArrayComparer : IEqualityComparer<byte[]>
        {
            /// <summary>
            /// Two nulls are equal and null never equals a non-null array; otherwise arrays are
            /// equal when their bytes match in order.
            /// </summary>
            public bool Equals(byte[]? x, byte[]? y) => x == null ? y == null : y != null && x.SequenceEqual(y);

            /// <summary>
            /// Starts at 17 and applies hash*31+byte for each byte, letting overflow wrap: {1,2}
            /// gives (17*31+1)*31+2 = 16370, and an empty array gives 17.
            /// </summary>
            public int GetHashCode(byte[] obj)
            {
                unchecked
                {
                    int hash = 17;
                    foreach (var b in obj)
                        hash = hash * 31 + b;
                    return hash;
                }
            }
        }

        /// <summary>
        /// Created by Start from the given or default sockets; AddLocalSocket and RemoveLocalSocket
        /// later change it under syncRoot.
        /// </summary>
        private List<IAhsokaServiceSocket> handledSockets;

        /// <summary>
        /// Guards socket-list changes and the whole body of request handling, so requests arriving
        /// on different sockets are handled one at a time.
        /// </summary>
        private object syncRoot = new object();

        int IAhsokaServiceEndPoint.MessageReceiveCount => messageReceiveCount;

        int IAhsokaServiceEndPoint.MessageSendCount => messageSendCount;

        public override bool IsStarted => isServiceStarted;

        protected AhsokaServiceBase( Ahsoka.System.ServiceConfiguration config,  AhsokaMessagesBase messages): base(config, messages)
        {
        }

        public override void Start()
        {
            // Passing null makes the overload below create the default socket from the
            // configuration.
            Start(null);
        }

        public void Start(params IAhsokaServiceSocket[] sockets)
        {
            // A second call while started does nothing.
            if (!isServiceStarted)
            {
                if (sockets == null || sockets.Length == 0)
                {
                    // CreateDefaultSocket supports only TcpSocket and throws for any other socket
                    // type.
                    sockets = new IAhsokaServiceSocket[] { (this as IAhsokaServiceEndPoint).CreateDefaultSocket(ServiceConfig) };
                }

                handledSockets = sockets.ToList();
                // OnEndPointStarting runs before any socket connects, while OnEndPointStarted runs
                // after runtime registration; the started flag is set last.
                OnEndPointStarting();

                foreach (var socket in handledSockets)
                {
                    socket.Connect(this);
                }


                (this as IAhsokaEndPoint).CurrentRuntime = AhsokaRuntime.Default;

                AhsokaRuntime.Default.AddEndPointInternal(this);

                OnEndPointStarted();
                isServiceStarted = true;
            }
        }

        /// <summary>
        /// Only in-process sockets may join after Start: GatewaySocket adds itself when it first
        /// routes a message here, and LocalSocket.Disconnect removes itself.
        /// </summary>
        void IAhsokaServiceEndPoint.AddLocalSocket(IAhsokaServiceSocket socket)
        {
            if (!(socket is LocalSocket) && !(socket is GatewaySocket))
            {
                throw new ArgumentException("Socket must be of type 'LocalSocket' or 'GatewaySocket'");
            }

            lock(syncRoot)
                handledSockets.Add(socket);
        }

        void IAhsokaServiceEndPoint.RemoveLocalSocket(IAhsokaServiceSocket socket)
        {
            if (!(socket is LocalSocket) && !(socket is GatewaySocket))
            {
                throw new ArgumentException("Socket must be of type 'LocalSocket' or 'GatewaySocket'");
            }

            lock (syncRoot)
                handledSockets.Remove(socket);
        }

        /// <summary>
        /// Reverses Start: disconnects each socket, leaves the default runtime, calls
        /// OnEndPointStopped, then clears the flag; it does nothing when not started.
        /// </summary>
        public override void Stop()
        {
            if (isServiceStarted)
            {
                foreach(var socket in handledSockets)
                {
                    socket.Disconnect();
                }

                AhsokaRuntime.Default.RemoveEndPointInternal(this);

                OnEndPointStopped();

                isServiceStarted = false;
            }
        }

        public void SendResponse(AhsokaServiceRequest message, object replyObject = null)
        {
            // A null reply becomes an EmptyNotification, so a payload is always serialized.
            messageSendCount++;

            if (replyObject == null)
            {
                replyObject = new EmptyNotification();
            }

            // Reuses the request's header object, so the transport id, ClientId and endpoint id
            // route the reply back to the sender; TCPServiceSocket accepts such non-notification
            // sends only on its receiving thread.
            var replyHeader = message.Header;
            var socketMessage = CreateSocketMessage(replyHeader, replyObject, false);
            message.Socket.SendMessage(socketMessage);
        }

        /// <summary>
        /// Convenience method to Notify a Subscriber endpoint
        /// </summary>
        /// <param name="transportId">transport ID for message type</param>
        /// <param name="message">notification object</param>
        /// <param name="specificClient">notification id of a single client to notify</param>
        public void SendNotification(TTransportIds transportId, object message, byte[]? specificClient = null)
        {
            messageSendCount++;
            if (message == null)
            {
                message = new EmptyNotification();
            }

            // Only the transport id is set on a notification header; the target is chosen below.
            var notificationHeader = new AhsokaMessageHeader()
            {
                TransportId = transportId.EnumToInt()
            };

            var socketMessage = CreateSocketMessage(notificationHeader, message, true);

            // A specific client is looked up by its notification id, and an id that never
            // registered is silently skipped.
            if (specificClient != null)
            {
                if (validNotificationIds.TryGetValue(specificClient, out var clientSocket))
                    clientSocket?.SendMessage(socketMessage);
            }
            else
            {
                // One message object is reused; its ClientId, which lives in the header, is set to
                // each registered notification id before that send, and TCPServiceSocket sends it
                // as the routing frame.
                foreach (var clientNotif in validNotificationIds)
                {
                    socketMessage.ClientId = clientNotif.Key;
                    clientNotif.Value.SendMessage(socketMessage);
                }
            }
        }

        public byte[] GetClientNotificationId(byte[] clientId)
        {
            // The dictionary indexer throws KeyNotFoundException when the client never registered.
            return clientIdToNotificationIds[clientId];
        }

        public int UpdateCacheValue(string key, object value)
        {
            // Returns -1 when no default cache exists; otherwise returns the cache's result, with
            // the service name passed as both service and publisher.
            if (IServiceCache.Default == null)
            {
                return -1;
            }

            return IServiceCache.Default.UpdateCacheValue(ServiceConfig.ServiceName, key, value, publisherId);
        }

        public int UpdateEvent(EventData serviceEvent, EventState state)
        {
            // Returns -1 when no default event service exists.
            if (IServiceEvent.Default == null)
            {
                return -1;
            }

            return IServiceEvent.Default.SendEvent(serviceEvent, state);
        }

        void IAhsokaServiceEndPoint.HandleServiceRequest(IAhsokaServiceSocket serviceSocket, AhsokaServiceMessage message)
        {
            // An override that returns true consumes the message before it is counted,
            // deserialized or locked.
            if (OnInterseptMessage(serviceSocket, message))
                return;

            messageReceiveCount++;
            var enumTransport = message.Header.TransportId.IntToEnum<TTransportIds>();
            // The transport id selects the request type; an unknown id throws to the calling
            // socket.
            var messageInfo = ServiceMessageInfo.GetMessageInfo(enumTransport);

            if (messageInfo == null)
            {
                throw new ApplicationException($"Could not Find Matching Message Object in Message List for transport {enumTransport}");
            }

            using (var stream = new MemoryStream(message.MessageData))
            {
                var requestObject = new AhsokaServiceRequest()
                {
                    Socket = serviceSocket,
                    Message = Serializer.Deserialize(messageInfo.RequestType, stream),
                    Header = message.Header
                };

                lock (syncRoot)
                {
                    // Registration records the notification id carried in the payload against this
                    // socket and the header ClientId; registering again overwrites both entries,
                    // and no reply is sent.
                    if (requestObject.Header.TransportId == CoreTransportIds.RegisterClient.EnumToInt())
                    {
                        var registration = requestObject.Message as ClientRegistration;
                        validNotificationIds[registration.ClientId] = serviceSocket;
                        clientIdToNotificationIds[requestObject.Header.ClientId] = registration.ClientId;
                        OnClientConnected();
                        return;
                    }
                    else if (requestObject.Header.TransportId == CoreTransportIds.DeregisterClient.EnumToInt())
                    {
                        var registration = requestObject.Message as ClientRegistration;
                        validNotificationIds.Remove(registration.ClientId);
                        clientIdToNotificationIds.Remove(requestObject.Header.ClientId);
                        return;
                    }
                    else if (ServiceConfig.Behaviors.HasFlag(Ahsoka.System.EndPointBehaviors.SecurityEnabled) && messageInfo.RequiresSecurity)
                    {
                        if (requestObject.Header.ServiceToken == null || !TokenSource.Default.IsTokenValid(message.Header.ServiceToken, message.Header.ClientId))
                        {
                            // The header is the same object as message.Header, so rewriting its
                            // transport id makes the reply arrive as InvalidToken, and the handler
                            // is never called.
                            requestObject.Header.TransportId = CoreTransportIds.InvalidToken.EnumToInt();
                            SendResponse(requestObject, new InvalidResponseNotification());
                            return;
                        }
                    }

                    try
                    {
                        OnHandleServiceRequest(requestObject);
                    }
                    catch (Exception e)
                    {
                        // A handler exception does not propagate: it is logged at High and sent
                        // back as a ServiceErrorThrown response carrying only the exception
                        // message.
                        AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"An error occured while handling a service message in {ServiceConfig.ServiceName} \r\n {e.ToString()}");
                        requestObject.Header.TransportId = CoreTransportIds.ServiceErrorThrown.EnumToInt();
                        SendResponse(requestObject, new ServiceErrorThrownResponse()
                        {
                            ServiceName = ServiceConfig.ServiceName,
                            ErrorInformation = e.Message
                        });
                    }
                }
            }
        }

        /// <summary>
        /// called when an external endpoint sends a request message
        /// </summary>
        /// <param name="message">request from external endpoint</param>

        protected virtual void OnHandleServiceRequest(AhsokaServiceRequest message)
        {

        }

        /// <summary>
        /// Called inside the lock right after a client registers, before control returns to the
        /// socket.
        /// </summary>
        protected virtual void OnClientConnected()
        {

        }

        /// <summary>
        /// Runs outside syncRoot on the socket's thread; the default lets every message through.
        /// </summary>
        protected internal virtual bool OnInterseptMessage( IAhsokaServiceSocket serviceSocket, AhsokaServiceMessage message)
        {
            return false;
        }

        IAhsokaServiceSocket IAhsokaServiceEndPoint.CreateDefaultSocket(Ahsoka.System.ServiceConfiguration config)
        {
            switch (config.SocketType)
            {
                case Ahsoka.System.TransportSocketTypes.TcpSocket:
                    {
                        return new TCPServiceSocket();
                    }
            }

            throw new Exception("Socket Type is Not Supported");
        }

        /// <summary>
        /// Serializes the payload with protobuf-net; the header is attached as given, so callers
        /// share it with the outgoing message.
        /// </summary>
        private AhsokaServiceMessage CreateSocketMessage(AhsokaMessageHeader header, object message, bool isNotif)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, message);
                return new AhsokaServiceMessage()
                {
                    Header = header,
                    MessageData = stream.ToArray(),
                    IsNotification = isNotif
                };
            }
        }
    }
}
