/*
 * Connects a client endpoint to a service over NetMQ using two DealerSockets on the same DataURI.
 * One carries requests and responses under the client id as identity; the other receives
 * notifications under the notification id. Each socket runs on its own poller thread. SendMessage
 * only enqueues, and the request poller drains the queue and sends a header frame followed by the
 * payload frame. Replies and notifications are decoded from the same two frames and passed to the
 * endpoint.
 */
using NetMQ;
using NetMQ.Sockets;
using ProtoBuf;
using System.Net.Sockets;

namespace Ahsoka.ServiceFramework
{
    internal sealed class TCPClientSocket : IAhsokaClientSocket
    {
        private IAhsokaClientEndPoint endPoint;
        /// <summary>
        /// Set only after both pollers are running; the send-queue handler stops draining when this
        /// is false.
        /// </summary>
        private bool isConnected;

        private DealerSocket socket;
        private DealerSocket notificationSocket;
        private NetMQPoller socketPoller = new NetMQPoller();
        private NetMQQueue<AhsokaClientMessage> sendQueue = new NetMQQueue<AhsokaClientMessage>();
        private NetMQPoller notificationPoller = new NetMQPoller();

        public TCPClientSocket()
        {
        }

        void IAhsokaClientSocket.Connect(IAhsokaClientEndPoint endPoint)
        {
            try
            {
                this.endPoint = endPoint;
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Starting Client " + this.endPoint.ServiceConfig.ServiceName + " @ " + this.endPoint.ServiceConfig.DataURI);
                socket = new DealerSocket();
                // The service's RouterSocket receives this identity as the first frame and stores
                // it as the header ClientId, which is how replies find this socket.
                socket.Options.Identity = this.endPoint.GetClientId();
                // Pending outgoing messages are kept for up to one second after the socket closes.
                socket.Options.Linger = TimeSpan.FromSeconds(1);
                socket.Connect(this.endPoint.ServiceConfig.DataURI);

                socketPoller.Add(socket);
                socketPoller.Add(sendQueue);

                // Runs on the request poller's thread and passes HandleResponse whatever
                // RecieveMessage returns.
                socket.ReceiveReady += (object o, NetMQSocketEventArgs e) =>
                {
                    var message = RecieveMessage(socket);
                    endPoint.HandleResponse(message);
                };

                // Sending happens here on the poller's thread, since only that thread uses the
                // socket; SendMessage just enqueues from any thread.
                sendQueue.ReceiveReady += (object o, NetMQQueueEventArgs<AhsokaClientMessage> e) =>
                {
                    while (sendQueue.Count > 0 && isConnected)
                    {
                        var message = sendQueue.Dequeue();

                        if (message != null)
                        {
                            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Sending Client Message from " + endPoint.ServiceConfig.ServiceName + " ");

                            using (var stream = new MemoryStream())
                            {
                                Serializer.Serialize(stream, message.Header);
                                NetMQMessage outMessage = new NetMQMessage(4);

                                // Only two frames are sent, header then payload; the service's
                                // RouterSocket adds the sender identity in front, which gives the
                                // three frames that TCPServiceSocket reads.
                                outMessage.Append(stream.ToArray());

                                outMessage.Append(message.MessageData);

                                var success = socket?.TrySendMultipartMessage(outMessage) ;

                                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Sent Client Message Completed from " + endPoint.ServiceConfig.ServiceName + " ");
                            }
                        }
                    }
                };

                notificationSocket = new DealerSocket();
                // A second identity lets the service address notifications separately:
                // TCPServiceSocket uses the registered notification id as the routing frame, so
                // notifications arrive on this socket and not on the request socket.
                notificationSocket.Options.Identity = this.endPoint.GetNotificationId();
                notificationSocket.Options.Linger = TimeSpan.FromSeconds(1);
                notificationSocket.Connect(this.endPoint.ServiceConfig.DataURI);

                notificationPoller.Add(notificationSocket);
                notificationSocket.ReceiveReady += (object o, NetMQSocketEventArgs e) =>
                {
                    var message = RecieveMessage(notificationSocket);
                    this.endPoint.HandleNotification(message);
                };
                // From here on, each socket's events run on its poller's named thread.
                socketPoller.RunAsync(this.endPoint.ServiceConfig.ServiceName + "_Client Socket Thread");
                notificationPoller.RunAsync(this.endPoint.ServiceConfig.ServiceName + "_Client_Notification Thread");

                isConnected = true;
                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"    Finished Starting Client {this.endPoint.ServiceConfig.ServiceName} @ {this.endPoint.ServiceConfig.DataURI} with Result {isConnected}");
            }
            catch { isConnected = false; }
        }

        void IAhsokaClientSocket.Disconnect()
        {
            // Does nothing when not connected; the finally clears the flag even if teardown fails,
            // and any error is swallowed.
            if (isConnected)
            {
                try
                {
                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Disconnecting " + endPoint.ServiceConfig.ServiceName);

                    // A NetMQ socket is used from one thread only: disconnect it on its poller's thread.
                    Task.Factory.StartNew(() => socket.Disconnect(this.endPoint.ServiceConfig.DataURI), CancellationToken.None, TaskCreationOptions.None, socketPoller).Wait();
                    // StopAsync returns without waiting for the poller to end before the queue and
                    // socket are disposed.
                    socketPoller.StopAsync();
                    socketPoller.RemoveAndDispose(sendQueue);
                    socketPoller.RemoveAndDispose(socket);
                    notificationSocket.Disconnect(this.endPoint.ServiceConfig.DataURI);
                    notificationPoller.StopAsync();
                    notificationPoller.RemoveAndDispose(notificationSocket);

                    AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Disconnected " + endPoint.ServiceConfig.ServiceName);
                    return;
                }
                catch
                {
                    return;
                }
                finally
                {
                    isConnected = false;
                }
            }
        }

        void IAhsokaClientSocket.SendMessage(AhsokaClientMessage socketMessage)
        {
            // NetMQQueue is thread-safe, and enqueuing wakes the poller, which sends the message
            // on its own thread.
            sendQueue.Enqueue(socketMessage);
        }

        /// <summary>
        /// Reads one message of two frames, header then payload, waiting up to one second; it
        /// returns null on timeout or on a SocketException.
        /// </summary>
        private AhsokaClientMessage RecieveMessage(DealerSocket recieveSocket)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Receiving Client Message on " + endPoint.ServiceConfig.ServiceName + " ");

            AhsokaClientMessage message = null;
            NetMQMessage receivedMessage = new NetMQMessage(4);
            try
            {
                if (recieveSocket != null && recieveSocket.TryReceiveMultipartMessage(TimeSpan.FromMilliseconds(1000), ref receivedMessage, 2))
                {
                    // Frames are popped in the order they were sent: first the protobuf header,
                    // then the raw payload.
                    using (MemoryStream stream = new MemoryStream(receivedMessage.Pop().Buffer))
                    {
                        message = new AhsokaClientMessage()
                        {
                            Header = Serializer.Deserialize<AhsokaMessageHeader>(stream),
                            MessageData = receivedMessage.Pop().Buffer
                        };
                    }
                }                
            }
            catch (SocketException)
            {

            }

            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Received Client Message on " + endPoint.ServiceConfig.ServiceName + " ");
            return message;
        }
    }
}
