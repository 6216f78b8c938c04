/*
 * Serves a service endpoint over NetMQ with a RouterSocket bound to DataListenURI. The poller
 * thread reads each request as identity, header and payload frames, copies the identity into the
 * header ClientId, and calls HandleServiceRequest on that same thread. A reply must therefore be
 * sent while the request is being handled, and it goes out directly. Notifications sent from other
 * threads pass through sendQueue, which the poller drains.
 */
using System;
using NetMQ;
using NetMQ.Sockets;
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
    internal sealed class TCPServiceSocket : IAhsokaServiceSocket
    {
        private RouterSocket socket;
        private IAhsokaServiceEndPoint endPoint;
        private bool isConnected;
        /// <summary>
        /// Stays -1 until the first request arrives; until then no thread matches, so replies throw
        /// and notifications are queued.
        /// </summary>
        private int socketThreadId = -1;
        private NetMQPoller socketPoller = new NetMQPoller();
        private NetMQQueue<NetMQMessage> sendQueue = new NetMQQueue<NetMQMessage>();

        public TCPServiceSocket()
        {
        }

        void IAhsokaServiceSocket.Connect(IAhsokaServiceEndPoint endPoint)
        {
            try
            {
                this.endPoint = endPoint;

                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Starting Service " + endPoint.ServiceConfig.ServiceName + " @ " + endPoint.ServiceConfig.DataListenURI);

                socket = new RouterSocket();
                socket.Options.Linger = TimeSpan.FromSeconds(1);
                // A bind failure is caught below, logged at High, and leaves the socket
                // unconnected.
                socket.Bind(endPoint.ServiceConfig.DataListenURI);

                socketPoller.Add(socket);
                socketPoller.Add(sendQueue);

                isConnected = true;

                socket.ReceiveReady += (object o, NetMQSocketEventArgs e) =>
                {
                    // Records the poller thread once, so SendMessage can tell whether it is being
                    // called during request handling.
                    if (socketThreadId == -1)
                        socketThreadId = global::System.Environment.CurrentManagedThreadId;

                    this.ReceiveMessage(out byte[] headerData, out byte[] messageData, out byte[] clientId);
                    using (var stream = new MemoryStream(headerData))
                    {
                        var socketMessage = new AhsokaServiceMessage()
                        {
                            Header = Serializer.Deserialize<AhsokaMessageHeader>(stream),
                            MessageData = messageData,
                        };

                        // The transport identity replaces any ClientId the header carried; it is
                        // the client id or notification id that TCPClientSocket set as the dealer
                        // identity.
                        if (clientId != null)
                        {
                            socketMessage.Header.ClientId = clientId;
                        }

                        this.endPoint.HandleServiceRequest(this, socketMessage);
                    }
                };

                sendQueue.ReceiveReady += (object o, NetMQQueueEventArgs<NetMQMessage> e) =>
                {
                    // Drains every queued notification on the poller thread, which owns the
                    // socket.
                    while (sendQueue.Count > 0)
                    {
                        var message = sendQueue.Dequeue();
                        socket.TrySendMultipartMessage(message);
                    }
                };

                socketPoller.RunAsync(endPoint.ServiceConfig.ServiceName + "_Handler");

                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, $"    Finished Starting Service {endPoint.ServiceConfig.ServiceName} @ {endPoint.ServiceConfig.DataListenURI} with Result {isConnected}");
            }
            catch (Exception ex)
            {
                isConnected = false;
                AhsokaLogging.LogMessage(AhsokaVerbosity.High, $"Failed Starting Service {endPoint.ServiceConfig.ServiceName} @ {endPoint.ServiceConfig.DataListenURI}: {ex.Message}");
            }
        }

        void IAhsokaServiceSocket.Disconnect()
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Disconnecting " + endPoint.ServiceConfig.ServiceName);

            // Unbinds only when Connect succeeded; the poller is stopped asynchronously, then the
            // socket and queue are disposed.
            if (isConnected)
            {
                socket.Unbind(this.endPoint.ServiceConfig.DataListenURI);
            }

            isConnected = false;
            if (socketPoller.IsRunning)
            {
                socketPoller.StopAsync();
            }

            socketPoller.RemoveAndDispose(socket);
            socketPoller.RemoveAndDispose(sendQueue);

            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Disconnected " + endPoint.ServiceConfig.ServiceName);
        }

        void IAhsokaServiceSocket.SendMessage(AhsokaServiceMessage socketMessage)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Sending Service Message on " + endPoint.ServiceConfig.ServiceName + " ");

            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, socketMessage.Header);
                NetMQMessage message = new NetMQMessage(4);

                // The first frame is the routing identity that the RouterSocket uses to choose the
                // peer, and ZeroMQ routers drop messages whose identity matches no connected peer.
                message.Append(socketMessage.ClientId);

                message.Append(stream.ToArray());

                message.Append(socketMessage.MessageData);
                // True only on the poller thread, so a reply sent from OnHandleServiceRequest goes
                // out here directly.
                if (socketThreadId == global::System.Environment.CurrentManagedThreadId)
                {
                    socket.TrySendMultipartMessage(message);
                }
                else
                {
                    // From any other thread only notifications are allowed, and they are queued
                    // for the poller; replies throw.
                    if (socketMessage.IsNotification)
                    {
                        sendQueue.Enqueue(message);
                    }
                    else
                    {
                        throw new ApplicationException("Reply Messages must be sent from Receiving Thread");
                    }
                }

                AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Finished Sending Service Message on " + endPoint.ServiceConfig.ServiceName + " ");
            }
        }

        /// <summary>
        /// Called from ReceiveReady, so a message is already waiting and this overload returns
        /// without blocking; all three outputs stay null if nothing is read.
        /// </summary>
        private bool ReceiveMessage(out byte[] header, out byte[] data, out byte[] clientId)
        {
            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "Receiving Service Message on " + endPoint.ServiceConfig.ServiceName + " ");

            byte[] headerData = null;
            clientId = null;
            header = data = headerData;

            NetMQMessage receivedMessage = new NetMQMessage(4);
            
            if (socket.TryReceiveMultipartMessage(ref receivedMessage, 3))
            {
                // Frames are popped in order: the routing identity added by the router, then the
                // header, then the payload.
                clientId = receivedMessage.Pop().Buffer;
                header = receivedMessage.Pop().Buffer;
                data = receivedMessage.Pop().Buffer;
            }         

            AhsokaLogging.LogMessage(AhsokaVerbosity.Low, "    Recieved Service Message on " + endPoint.ServiceConfig.ServiceName + " ");

            // Reports whether a header was read.
            return header != null;
        }
    }
}
