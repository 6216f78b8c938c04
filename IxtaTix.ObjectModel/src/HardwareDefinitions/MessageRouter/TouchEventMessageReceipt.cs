/*
 * Receipt for touch event exchanges; it adds only its entity class to the inherited status and
 * original message.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class TouchEventMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass TouchEventMessageReceiptClass = new EntityClass("TouchEventMessageReceipt");
    }
}
