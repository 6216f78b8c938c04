/*
 * A service endpoint that also handles messages arriving through an already registered service
 * socket.
 */
using Ahsoka.Services.Security;

namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaGatewayEndPoint : IAhsokaServiceEndPoint
    {
        void HandleGatewayMessage(IAhsokaServiceSocket registeredSocket, AhsokaServiceMessage message);
    }
}
