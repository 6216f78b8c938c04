/*
 * A client endpoint that also raises dispatch events. It supplies client and notification ids as
 * byte arrays, accepts a security token, and handles incoming response and notification messages.
 */
using Ahsoka.Dispatch;
using Ahsoka.Services.Security;

namespace Ahsoka.ServiceFramework
{
    public interface IAhsokaClientEndPoint : IAhsokaEndPoint, IDispatchSource
    {
        IAhsokaServiceEndPoint CreateDefaultService();
        byte[] GetClientId();
        byte[] GetNotificationId();
        void SetToken(Token securityToken);
        void HandleNotification(AhsokaClientMessage message);
        void HandleResponse(AhsokaClientMessage message);
    }
}
