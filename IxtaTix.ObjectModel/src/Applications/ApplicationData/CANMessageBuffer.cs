/*
 * Holds one CAN message payload as an entity: a byte buffer, a size and a CAN id. All three go to
 * and from EntityBase through GetValue<T> and SetValue.
 */
using IxtaTix.ObjectModel.Framework;

namespace IxtaTix.ObjectModel.Applications.ApplicationData;

public class CANMessageBuffer : EntityBase
{
        #region Core Class
        public static readonly EntityClass CANMessageBufferClass = new EntityClass("CANMessageBuffer");
        #endregion
        #region Entity Properies

        public static readonly EntityProperty SizeProperty =
            new EntityProperty(100, "Size");
        public static readonly EntityProperty CanIDProperty =
            new EntityProperty(102, "CanID");
        /// <summary>
        /// The only fixed-size property in this class. Size and CanID are ints without display
        /// ordinals.
        /// </summary>
        public static readonly EntityProperty DataBufferProperty =
            new EntityProperty(104, "DataBuffer") {FixedSizeProperty = 1785};

        #endregion

        #region Entity properties

        public byte[] DataBuffer
        {
            get { return GetValue<byte[]>(DataBufferProperty); }
            set { SetValue(DataBufferProperty, value); }
        }

        /// <summary>
        /// Size is stored apart from DataBuffer. Neither setter updates or checks the other, so the
        /// count and the array length hold whatever callers set.
        /// </summary>
        public int Size
        {
            get { return GetValue<int>(SizeProperty);}
            set { SetValue(SizeProperty, value);}
        }

        public int CanID
        {
            get { return GetValue<int>(CanIDProperty); }
            set { SetValue(CanIDProperty, value); }
        }
        #endregion
}
