/*
 * Protobuf-serializable reserved transport ids; None is 0 and every other member is negative.
 */
using ProtoBuf;

namespace Ahsoka.ServiceFramework
{
    [ProtoContract]
    public enum CoreTransportIds
    {
        None = 0,
        InvalidToken = -1,
        RegisterClient = -2,
        DeregisterClient = -3,
        ServiceErrorThrown = -4,
    }
}
