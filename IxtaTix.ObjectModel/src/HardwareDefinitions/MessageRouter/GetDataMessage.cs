using IxtaTix.Core.ProtoConduit;
using IxtaTix.ObjectModel.Framework;
using System;

namespace IxtaTix.ObjectModel.HardwareDefinitions.MessageRouter
{
    /// <summary>
    /// Sends a data request to the hardware
    /// </summary>
    public class GetDataMessage : Message
    {
        public static readonly EntityClass GetDataMessageClass = new EntityClass("GetDataMessage");
        public static readonly EntityProperty DataEnumerationProperty = new EntityProperty(190, "DataEnumeration");

        public byte[] DataEnumeration
        {
            get => GetValue<byte[]>(DataEnumerationProperty);
            set => SetValue(DataEnumerationProperty, value);

        }

        /// <summary>
        /// Gets or sets the kind of data that is requested.
        /// </summary>
        public DataMessageEnumeration DataMessageEnumeration
        {
            // DataEnumeration holds the enumeration value as 4 bytes in the host's byte order.
            // Reading it throws if those bytes were never set.
            get => (DataMessageEnumeration)BitConverter.ToInt32(DataEnumeration, 0);
            set => DataEnumeration = BitConverter.GetBytes((int)value);
        }


        /// <summary>
        /// Initializes a new instance of the GetDataMessage object
        /// </summary>
        public GetDataMessage()
            : base("GetData")
        {
            this.CanCancel = true;
            this.Description = "Get Data";
            // The CAN CCP settings ask for a queue of 16, compared with 1 for the hardware info
            // request.
            this.CANCCPAction = 1;
            this.CANCCPResource = 4;
            this.CANCCPQueueSize = 16;
            MessageType = MessageType.Download;
        }

    }
}
