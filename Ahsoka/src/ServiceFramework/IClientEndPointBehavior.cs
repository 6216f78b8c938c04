/*
 * Declares a client behavior set up through Init with the client and its configuration, with hooks
 * for outgoing requests and received notifications, each keyed by transport id.
 */
using System;

namespace Ahsoka.ServiceFramework
{
    public interface IClientEndPointBehavior<TTransportIds> where TTransportIds : Enum, new()
    {
        void Init(AhsokaClientBase<TTransportIds> client, Ahsoka.System.ServiceConfiguration config);
        void OnSendMessage(TTransportIds transportId, object requestObject);
        void OnNotificationMessageRecieved(TTransportIds transportId, object requestObject);
    }
}
