/*
 * Holds one message's header and serialized payload as it passes through client sockets.
 */
namespace Ahsoka.ServiceFramework
{
  public class AhsokaClientMessage
  {
    public AhsokaMessageHeader Header { get; set; }

    public byte[] MessageData { get; set; }

    internal int ResponseTimeout { get; set; } = -1;
  }
}
