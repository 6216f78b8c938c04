/*
 * Describes one Bluetooth phonebook entry as an entity. Eight descriptors, ids 200 to 207, key
 * typed properties that read and write through EntityBase's GetValue<T> and SetValue. Text,
 * version, date and time are raw byte arrays with fixed sizes. The source, seconds count and
 * repeated-name flag are ints. The class adds no logic of its own, so related fields are not kept
 * in step with one another.
 */
#region Using Directives

using System.Drawing.Printing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

#endregion


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class BluetoothPhonebook : EntityBase
    {

        #region Entity Class

        public static readonly EntityClass BluetoothPhonebookClass = new EntityClass(nameof(BluetoothPhonebook));

        #endregion
        #region Entity Properties

        public static readonly EntityProperty PhonebookSourceProperty =
            new EntityProperty(200, "PhonebookSource"){DisplayOrdinal = 1};
        /// <summary>
        /// PhonebookVersion is the only descriptor here without a display ordinal. The others take
        /// ordinals 1 to 7 in id order.
        /// </summary>
        public static readonly EntityProperty PhonebookVersionProperty =
            new EntityProperty(201, "PhonebookVersion"){FixedSizeProperty = 4};
        public static readonly EntityProperty PhonebookFormattedNameProperty =
            new EntityProperty(202, "PhonebookFormattedName"){FixedSizeProperty = 64, DisplayOrdinal = 2};
        public static readonly EntityProperty PhonebookTelephoneProperty =
            new EntityProperty(203, "PhonebookTelephone"){FixedSizeProperty = 32, DisplayOrdinal = 3};
        /// <summary>
        /// The date and time are stored as byte arrays, and PhonebookTimeInSecs is stored as a
        /// separate int. The setters do not derive one from another, so a caller that changes the
        /// time must set each field it relies on.
        /// </summary>
        public static readonly EntityProperty PhonebookDateProperty =
            new EntityProperty(204, "PhonebookDate"){FixedSizeProperty = 16, DisplayOrdinal = 4};
        public static readonly EntityProperty PhonebookTimeProperty =
            new EntityProperty(205, "PhonebookTime"){FixedSizeProperty = 8, DisplayOrdinal = 5};
        public static readonly EntityProperty PhonebookTimeInSecsProperty =
            new EntityProperty(206, "PhonebookTimeInSecs"){DisplayOrdinal = 6};
        public static readonly EntityProperty PhonebookIsRepeatedNameProperty =
            new EntityProperty(207, "PhonebookIsRepeatedName"){DisplayOrdinal = 7};


        #endregion

        #region Properties

        /// <summary>
        /// The properties are declared in a different order from the descriptors, so the
        /// declaration order here says nothing about ids or display order.
        /// </summary>
        public int PhonebookIsRepeatedName
        {
            get { return GetValue<int>(PhonebookIsRepeatedNameProperty); }
            set { SetValue(PhonebookIsRepeatedNameProperty, value); }
        }

        public int PhonebookSource
        {
            get { return GetValue<int>(PhonebookSourceProperty); }
            set { SetValue(PhonebookSourceProperty, value); }
        }

        /// <summary>
        /// At a fixed size of 4 this is the smallest array in the class, next to 64 for the name,
        /// 32 for the telephone, 16 for the date and 8 for the time.
        /// </summary>
        public byte[] PhonebookVersion
        {
            get { return GetValue<byte[]>(PhonebookVersionProperty); }
            set { SetValue(PhonebookVersionProperty, value); }
        }

        public byte[] PhonebookFormattedName
        {
            get { return GetValue<byte[]>(PhonebookFormattedNameProperty); }
            set { SetValue(PhonebookFormattedNameProperty, value); }
        }

        public byte[] PhonebookTelephone
        {
            get { return GetValue<byte[]>(PhonebookTelephoneProperty); }
            set { SetValue(PhonebookTelephoneProperty, value); }
        }

        public byte[] PhonebookDate
        {
            get { return GetValue<byte[]>(PhonebookDateProperty); }
            set { SetValue(PhonebookDateProperty, value); }
        }

        public byte[] PhonebookTime
        {
            get { return GetValue<byte[]>(PhonebookTimeProperty); }
            set { SetValue(PhonebookTimeProperty, value); }
        }

        public int PhonebookTimeInSecs
        {
            get { return GetValue<int>(PhonebookTimeInSecsProperty); }
            set { SetValue(PhonebookTimeInSecsProperty, value); }
        }

        #endregion
    }
}
