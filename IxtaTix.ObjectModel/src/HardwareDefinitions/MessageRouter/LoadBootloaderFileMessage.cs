/*
 * Upload message for a bootloader file; it differs from the other file loads only in the method
 * name, description and CANCCP action and resource that its constructor sets.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadBootloaderFileMessage : LoadMessage
    {
        public static readonly EntityClass LoadBootloaderFileMessageClass = new EntityClass("LoadBootloaderFileMessage");

        public LoadBootloaderFileMessage()
        {
            MethodName = "LoadBootloaderFile";
            Description = "Load Bootloader File";
            CANCCPAction = 9;
            CANCCPResource = 64;
            CANCCPQueueSize = 16;
        }
    }
}
