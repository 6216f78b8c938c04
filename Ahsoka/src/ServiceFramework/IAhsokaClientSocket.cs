/*
 * Transport that a client endpoint connects through, sends messages over, and disconnects from.
 */
namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaClientSocket
    {
        void Connect(IAhsokaClientEndPoint endPoint);
        void Disconnect();
        void SendMessage(AhsokaClientMessage message);
    }
}
