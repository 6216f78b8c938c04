/*
 * Service base that adds its GatewaySocket to the local sockets as the endpoint starts, before the
 * base start logic runs. Gateway messages arriving through the interface go to
 * OnHandleGatewayMessage. By default that method sends the message straight back out on the socket
 * it was given, and subclasses override it to route messages elsewhere.
 */
using Ahsoka.System;
using ProtoBuf;
using Ahsoka.Utility;

namespace Ahsoka.ServiceFramework
{
  public abstract class GatewayServiceBase<TTransportIds> : AhsokaServiceBase<TTransportIds>, IAhsokaGatewayEndPoint where TTransportIds : Enum, new()
  {
    public GatewaySocket GatewaySocket { get; set; } = new GatewaySocket();

    protected GatewayServiceBase(ServiceConfiguration config, AhsokaMessagesBase messages) : base(config, messages)
    {
    }

    void IAhsokaGatewayEndPoint.HandleGatewayMessage(IAhsokaServiceSocket registeredSocket, AhsokaServiceMessage message)
    {
      OnHandleGatewayMessage(registeredSocket, message);
    }

    protected override void OnEndPointStarting()
    {
      ((IAhsokaServiceEndPoint)this).AddLocalSocket(GatewaySocket);
      base.OnEndPointStarting();
    }

    protected virtual void OnHandleGatewayMessage(IAhsokaServiceSocket registeredSocket, AhsokaServiceMessage message)
    {
      registeredSocket.SendMessage(message);
    }
  }
}
