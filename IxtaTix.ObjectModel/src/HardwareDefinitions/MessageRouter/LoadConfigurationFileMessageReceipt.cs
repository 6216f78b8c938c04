/*
 * Receipt type for configuration file uploads, carrying only the inherited status and original
 * message.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadConfigurationFileMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass LoadConfigurationFileMessageReceiptClass = new EntityClass("LoadConfigurationFileMessageReceipt");
    }
}
