#region namespaces

using IxtaTix.ObjectModel.Framework;


#endregion

namespace IxtaTix.ObjectModel.Applications.ApplicationData {
    /// <summary>
    /// Container for data buffered from or intended to be sent to a CAN ECM.
    /// </summary>
    public class MessageBuffer : EntityBase {
        /// <summary>
        /// Valid MessageBuffer classes.
        /// </summary>
        public static readonly EntityClass MessageBufferClass = new EntityClass("MessageBuffer");

        /// <summary>
        /// Size of the buffer. Should match DataBuffer array size.
        /// </summary>
        public static readonly EntityProperty SizeProperty = new EntityProperty(100, "Size");

        /// <summary>
        /// Entity data buffer.
        /// </summary>
        public static readonly EntityProperty DataBufferProperty = new EntityProperty(104, "DataBuffer") {
            FixedSizeProperty = 244
        };

        /// <summary>
        /// Entity data buffer.
        /// </summary>
        public byte[] DataBuffer { get { return this.GetValue<byte[]>(DataBufferProperty); } set { this.SetValue(DataBufferProperty, value); } }

        /// <summary>
        /// Size of buffer, can be less than the entire buffer size.
        /// </summary>
        public int Size { get { return this.GetValue<int>(SizeProperty); } set { this.SetValue(SizeProperty, value); } }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MessageBuffer() {

        }
    }
}
