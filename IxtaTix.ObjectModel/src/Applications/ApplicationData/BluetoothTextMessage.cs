/*
 * Describes one Bluetooth text message as an entity. Nine descriptors, ids 200 to 208 with display
 * ordinals 1 to 9, key typed properties that read and write through EntityBase's GetValue<T> and
 * SetValue. Every text-like field is a raw byte array with a fixed size. The seconds count and the
 * read flag are ints. The class holds no fields and no logic, so any encoding of the arrays is up
 * to the callers.
 */
#region Using Directives

using System.Drawing.Printing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

#endregion


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class BluetoothTextMessage : EntityBase
    {

        #region Entity Class

        public static readonly EntityClass BluetoothTextMessageClass = new EntityClass(nameof(BluetoothTextMessage));

        #endregion
        #region Entity Properties

        /// <summary>
        /// The name, address, subject and handle all carry a fixed size of 32. The date carries 16
        /// and the time 8.
        /// </summary>
        public static readonly EntityProperty TextMessageNameProperty =
            new EntityProperty(200, "TextMessageName"){FixedSizeProperty = 32, DisplayOrdinal = 1};
        public static readonly EntityProperty TextMessageAddressProperty =
            new EntityProperty(201, "TextMessageAddress"){FixedSizeProperty = 32, DisplayOrdinal = 2};
        public static readonly EntityProperty TextMessageSubjectProperty =
            new EntityProperty(202, "TextMessageSubject"){FixedSizeProperty = 32, DisplayOrdinal = 3};
        public static readonly EntityProperty TextMessageDateProperty =
            new EntityProperty(203, "TextMessageDate"){FixedSizeProperty = 16, DisplayOrdinal = 4};
        public static readonly EntityProperty TextMessageTimeProperty =
            new EntityProperty(204, "TextMessageTime"){FixedSizeProperty = 8, DisplayOrdinal = 5};
        public static readonly EntityProperty TextMessageTimeInSecsProperty =
            new EntityProperty(205, "TextMessageTimeInSecs"){DisplayOrdinal = 6};
        /// <summary>
        /// At 1024, the content field has the largest fixed size in this class.
        /// </summary>
        public static readonly EntityProperty TextMessageContentProperty =
            new EntityProperty(206, "TextMessageContent"){FixedSizeProperty = 1024, DisplayOrdinal = 7};
        public static readonly EntityProperty TextMessageHandleProperty =
            new EntityProperty(207, "TextMessageHandle"){FixedSizeProperty = 32, DisplayOrdinal = 8};
        /// <summary>
        /// The read state is an int rather than a bool. This class does not limit it to particular
        /// values.
        /// </summary>
        public static readonly EntityProperty TextMessageReadProperty =
            new EntityProperty(208, "TextMessageRead"){DisplayOrdinal = 9};


        #endregion

        #region Properties

        public int TextMessageRead
        {
            get { return GetValue<int>(TextMessageReadProperty); }
            set { SetValue(TextMessageReadProperty, value); }
        }

        /// <summary>
        /// Properties are declared in a different order from their descriptors. Ids and ordinals
        /// come from the descriptors, not from this order.
        /// </summary>
        public byte[] TextMessageHandle
        {
            get { return GetValue<byte[]>(TextMessageHandleProperty); }
            set { SetValue(TextMessageHandleProperty, value); }
        }

        public byte[] TextMessageName
        {
            get { return GetValue<byte[]>(TextMessageNameProperty); }
            set { SetValue(TextMessageNameProperty, value); }
        }

        public byte[] TextMessageAddress
        {
            get { return GetValue<byte[]>(TextMessageAddressProperty); }
            set { SetValue(TextMessageAddressProperty, value); }
        }

        public byte[] TextMessageContent
        {
            get { return GetValue<byte[]>(TextMessageContentProperty); }
            set { SetValue(TextMessageContentProperty, value); }
        }

        public byte[] TextMessageSubject 
        {
            get { return GetValue<byte[]>(TextMessageSubjectProperty); }
            set { SetValue(TextMessageSubjectProperty, value); }
        }

        /// <summary>
        /// The date and time arrays and TextMessageTimeInSecs are set independently. Nothing here
        /// derives one from another, so they agree only if callers set all three.
        /// </summary>
        public byte[] TextMessageDate
        {
            get { return GetValue<byte[]>(TextMessageDateProperty); }
            set { SetValue(TextMessageDateProperty, value); }
        }

        public byte[] TextMessageTime
        {
            get { return GetValue<byte[]>(TextMessageTimeProperty); }
            set { SetValue(TextMessageTimeProperty, value); }
        }

        public int TextMessageTimeInSecs
        {
            get { return GetValue<int>(TextMessageTimeInSecsProperty); }
            set { SetValue(TextMessageTimeInSecsProperty, value); }
        }

        #endregion
    }
}
