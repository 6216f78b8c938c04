/*
 * Upload message for an application file: the constructor replaces the inherited method name and
 * sets the description and the CANCCP action, resource and queue size for this upload.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadApplicationFileMessage : LoadMessage
    {
        public static readonly EntityClass LoadApplicationFileMessageClass = new EntityClass("LoadApplicationFileMessage");

        public LoadApplicationFileMessage()
        {
            MethodName = "LoadApplicationFile";
            Description = "Load Application File";
            CANCCPAction = 5;
            CANCCPResource = 128;
            CANCCPQueueSize = 16;
        }
    }
}
