/*
 * Connects a client endpoint and a service endpoint in the same process without a transport. A
 * client request calls the service's HandleServiceRequest directly on the caller's thread, stamped
 * with this client's id. A response calls HandleResponse synchronously. Notifications go into a
 * blocking queue that a background task feeds to HandleNotification, so a service that is
 * notifying does not run client code. Both Connect overloads must be called before messages flow
 * both ways.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

[assembly:InternalsVisibleTo("Ahsoka.Gateway")]

namespace Ahsoka.ServiceFramework
{
    internal sealed class LocalSocket : IAhsokaServiceSocket, IAhsokaClientSocket
    {
        /// <summary>
        /// Holds notifications until the delivery task started by the client-side Connect takes
        /// them.
        /// </summary>
        private BlockingCollection<AhsokaClientMessage> notificationObjects = new BlockingCollection<AhsokaClientMessage>();
        private Task notifTask;
        private CancellationTokenSource tokenSource;
        private byte[] clientId;
        
        private IAhsokaServiceEndPoint serviceEndPoint;
        private IAhsokaClientEndPoint clientEndPoint;

        public void Connect(IAhsokaServiceEndPoint endPoint)
        {
            this.serviceEndPoint = endPoint;
        }

        public void Connect(IAhsokaClientEndPoint endPoint)
        {
            this.clientEndPoint = endPoint;
            clientId = endPoint.GetClientId();
            tokenSource = new CancellationTokenSource();
            notifTask = Task.Run(() =>
            {
                AhsokaClientMessage output = null;
                while (!tokenSource.IsCancellationRequested)
                {
                    try
                    {
                        // Waits at most 1000 ms, so cancellation is checked at least once a
                        // second; cancelling during the wait throws OperationCanceledException,
                        // which is swallowed before the loop exits.
                        notificationObjects.TryTake(out output, 1000, tokenSource.Token);
                        if (output != null)
                        {
                            clientEndPoint.HandleNotification(output);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                }
            });
        }

        /// <summary>
        /// Stops the delivery task and waits for it to finish before leaving the service's socket
        /// list; notifications still queued are not delivered.
        /// </summary>
        public void Disconnect()
        {
            tokenSource.Cancel();
            notifTask.Wait();
            serviceEndPoint.RemoveLocalSocket(this);
        }

        public void SendMessage(AhsokaServiceMessage message)
        {
            // Notifications are queued for the delivery task, while responses reach the client at
            // once on the current thread.
            if (message.IsNotification)
            {
                notificationObjects.Add(new AhsokaClientMessage()
                {
                    Header = message.Header,
                    MessageData = message.MessageData
                });

            }
            else
            {
                clientEndPoint.HandleResponse(new AhsokaClientMessage()
                {
                    Header = message.Header,
                    MessageData = message.MessageData
                });
            }
        }

        public void SendMessage(AhsokaClientMessage message)
        {
            // The initializer assigns Header before ClientId, and this order matters: the ClientId
            // setter writes into Header, so the caller's header gets this socket's client id.
            serviceEndPoint.HandleServiceRequest(this, new AhsokaServiceMessage()
            {
                Header = message.Header,
                MessageData = message.MessageData,
                ClientId = clientId,
                IsNotification = false
            });
        }
    }
}
