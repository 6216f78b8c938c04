/*
 * Receipt type for bootloader file uploads; it defines nothing beyond its entity class.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadBootloaderFileMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass LoadBootloaderFileMessageReceiptClass = new EntityClass("LoadBootloaderFileMessageReceipt");
    }
}
