using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Receipt for Get Data message
    /// </summary>
    public class GetDataMessageReceipt : MessageReceipt
    {
        public static readonly EntityClass GetDataMessageReceiptClass = new EntityClass("GetDataMessageReceipt");
        public static readonly EntityProperty DataProperty = new EntityProperty(301, "Data");

        /// <summary>
        /// The raw bytes returned for a GetDataMessage request.
        /// </summary>
        public byte[] Data
        {
            get => GetValue<byte[]>(DataProperty);
            set => SetValue(DataProperty, value);

        }

        /// <summary>
        /// Initializes a new instance of the GetDataMessageReceipt object
        /// </summary>
        public GetDataMessageReceipt()
        {
        }
    }
}
