/*
 * Receipt for LoadDataMessage exchanges, whether the data went as a file upload or as a reboot
 * event.
 */
using IxtaTix.ObjectModel.GaugeInformation.PageViews;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadDataMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass LoadDataMessageReceiptClass = new EntityClass("LoadDataMessageReceipt");
    }
}
