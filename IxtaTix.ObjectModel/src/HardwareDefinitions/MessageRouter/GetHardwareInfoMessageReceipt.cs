using System.Runtime.Serialization;
using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Receipt for Get Hardware Info message
    /// </summary>
    [DataContract]
    public class GetHardwareInfoMessageReceipt : MessageReceipt
    {
        /// <summary>
        /// Carries the device details gathered by GetHardwareInfoMessage.
        /// </summary>
        public static readonly EntityClass GetHardwareInfoMessageReceiptClass = new EntityClass("GetHardwareInfoMessageReceipt");
        public static readonly EntityProperty ConfigurationInfoProperty = new EntityProperty(201, "ConfigurationInfo");

        /// <summary>
        /// Gets or sets the configuration information of the hardware
        /// </summary>
        [DataMember]
        public ConfigurationInfo ConfigurationInfo
        {
            get => GetValue<ConfigurationInfo>(ConfigurationInfoProperty);
            set => SetValue(ConfigurationInfoProperty, value);

        }

        /// <summary>
        /// Initializes a new instance of the GetHardwareInfoMessageReceipt object
        /// </summary>
        public GetHardwareInfoMessageReceipt()
        {
        }
    }
}
