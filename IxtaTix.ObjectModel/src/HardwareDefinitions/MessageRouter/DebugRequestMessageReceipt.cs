using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Receipt for Debug Request message
    /// </summary>
    public class DebugRequestMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass DebugRequestMessageReceiptClass = new EntityClass("DebugRequestMessageReceipt");
        public static readonly EntityProperty ResultProperty = new EntityProperty(201, "Result");

        /// <summary>
        /// Gets or sets the result of the debug request.
        /// </summary>
        public byte[] Result
        {
            get => GetValue<byte[]>(ResultProperty);
            set => SetValue(ResultProperty, value);

        }

        /// <summary>
        /// Initializes a new instance of the DebugRequestMessageReceipt object
        /// </summary>
        public DebugRequestMessageReceipt()
        {
        }
    }
}
