/*
 * Declares a service endpoint that counts sent and received messages, creates a default socket
 * from a configuration, adds and removes local sockets, starts on given sockets, and handles each
 * request with the socket it came from.
 */
namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaServiceEndPoint : IAhsokaEndPoint
    {
        int MessageReceiveCount { get; }
        int MessageSendCount { get; }
        IAhsokaServiceSocket CreateDefaultSocket(Ahsoka.System.ServiceConfiguration config);
        void AddLocalSocket(IAhsokaServiceSocket socket);
        void RemoveLocalSocket(IAhsokaServiceSocket socket);
        void Start(params IAhsokaServiceSocket[] sockets);
        void HandleServiceRequest(IAhsokaServiceSocket serviceSocket, AhsokaServiceMessage message);
    }
}
