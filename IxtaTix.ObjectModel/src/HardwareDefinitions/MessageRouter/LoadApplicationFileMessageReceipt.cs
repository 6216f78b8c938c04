/*
 * Receipt type for application file uploads, adding only its own entity class to MessageReceipt.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadApplicationFileMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass LoadApplicationFileMessageReceiptClass = new EntityClass("LoadApplicationFileMessageReceipt");
    }
}
