/*
 * Describes how a CAN message is sent as an entity: a message type and two multipacket settings.
 * All three are ints read and written through EntityBase's GetValue<int> and SetValue.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class CANMessageInfo : EntityBase
{
    #region Core Class

    /// <summary>
    /// Reached as CANMessageInfo.CANAddressInfoClass. The EntityClass itself is built from the
    /// string CANMessageInfo, not from the field name.
    /// </summary>
    public static readonly EntityClass CANAddressInfoClass = new EntityClass("CANMessageInfo");

    #endregion

    #region Entity Properies

    /// <summary>
    /// Ids 99 to 101 pair with display ordinals 1 to 3.
    /// </summary>
    public static readonly EntityProperty MessageTypeProperty =
        new EntityProperty(99, "MessageType") { DisplayOrdinal = 1 };

    public static readonly EntityProperty MultipacketDestinationAddressProperty =
        new EntityProperty(100, "MultipacketDestinationAddress") { DisplayOrdinal = 2 };

    public static readonly EntityProperty MultipacketRtsCtsMaxPacketsProperty =
        new EntityProperty(101, "MultipacketRtsCtsMaxPackets") { DisplayOrdinal = 3 };

    #endregion

    #region Entity properties

    public int MessageType
    {
        get { return GetValue<int>(MessageTypeProperty); }
        set { SetValue(MessageTypeProperty, value); }
    }

    public int MultipacketDestinationAddress
    {
        get { return GetValue<int>(MultipacketDestinationAddressProperty); }
        set { SetValue(MultipacketDestinationAddressProperty, value); }
    }

    public int MultipacketRtsCtsMaxPackets
    {
        get { return GetValue<int>(MultipacketRtsCtsMaxPacketsProperty); }
        set { SetValue(MultipacketRtsCtsMaxPacketsProperty, value); }
    }

    #endregion
}
