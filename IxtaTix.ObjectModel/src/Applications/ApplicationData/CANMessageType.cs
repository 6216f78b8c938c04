/*
 * Names five CAN message framing kinds, numbered 0 to 4 in declaration order.
 */
using IxtaTix.ObjectModel;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public enum CANMessageType
    {
        FastPacket,
        MultiPacket,
        SinglePacket,
        SinglePacketRaw,
        StandardFrame
    }
}
