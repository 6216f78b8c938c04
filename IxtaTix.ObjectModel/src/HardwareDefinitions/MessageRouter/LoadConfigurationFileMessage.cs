/*
 * Upload message for a configuration file, set apart from the other load messages by the method
 * name, description, CANCCP action and resource in its constructor; its queue size matches theirs
 * at 16.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    public class LoadConfigurationFileMessage : LoadMessage
    {
        public static readonly EntityClass LoadConfigurationFileMessageClass = new EntityClass("LoadConfigurationFileMessage");

        public LoadConfigurationFileMessage()
        {
            MethodName = "LoadConfigurationFile";
            Description = "Load Configuration File";
            CANCCPAction = 3;
            CANCCPResource = 1;
            CANCCPQueueSize = 16;
        }
    }
}
