/*
 * Receipt for a key event exchange; it adds only an entity class to the inherited status and
 * original message.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class KeyPressMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass KeyPressMessageReceiptClass = new EntityClass("KeyPressMessageReceipt");
    }
}
