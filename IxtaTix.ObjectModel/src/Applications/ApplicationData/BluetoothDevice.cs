/*
 * Defines the record for one Bluetooth device as an entity. Static EntityProperty descriptors each
 * carry a numeric id, a name and display or scripting options. The typed instance properties read
 * and write through EntityBase's GetValue<T> and SetValue, keyed by those descriptors. The class
 * declares no instance fields, so every value is held by the base class. Each getter asks for a
 * fixed type: float for Rssi, byte[] for the link key, device name and pass key, and int for the
 * rest.
 */
#region Using Directives

using System;
using System.Drawing.Printing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

#endregion


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Public, unlike the folder, media item and player entities in this folder, which are
    /// internal.
    /// </summary>
    public class BluetoothDevice : EntityBase
    {

        #region Entity Class

        /// <summary>
        /// nameof gives the class name as a compile-time string, so renaming the class also renames
        /// this entity class. The entity classes built from literal strings elsewhere in this
        /// folder would not follow a rename.
        /// </summary>
        public static readonly EntityClass BluetoothDeviceClass = new EntityClass(nameof(BluetoothDevice));

        #endregion
        #region Entity Properties

        /// <summary>
        /// Property ids run from 200 to 215, and each is used once in this class. The device
        /// address is kept as two separate int properties with no combined value, so callers must
        /// read and write both halves. The two address halves, Type, SDPFlags, LinkKey and PassKey
        /// are the properties hidden from scripting.
        /// </summary>
        public static readonly EntityProperty AddressHProperty =
            new EntityProperty(200, "AddressHigh"){HideInScripting = true};
        public static readonly EntityProperty AddressLProperty =
            new EntityProperty(201, "AddressLow"){HideInScripting = true};
        public static readonly EntityProperty TypeProperty =
            new EntityProperty(202, "Type"){HideInScripting = true};
        /// <summary>
        /// Paired is the only descriptor here with neither a display ordinal nor a scripting
        /// option.
        /// </summary>
        public static readonly EntityProperty PairedProperty =
            new EntityProperty(203, "Paired");
        /// <summary>
        /// Display ordinals do not follow id order. DeviceName, id 209, has ordinal 1, the three
        /// pairing flags take 2 to 4, and the later flags take 9 to 13, leaving 5 to 8 unassigned.
        /// </summary>
        public static readonly EntityProperty AudioPairedProperty =
            new EntityProperty(204, "AudioPaired"){DisplayOrdinal = 2};
        public static readonly EntityProperty PhonePairedProperty =
            new EntityProperty(205, "PhonePaired"){DisplayOrdinal = 3};
        public static readonly EntityProperty DataPairedProperty =
            new EntityProperty(206, "DataPaired"){DisplayOrdinal = 4};
        public static readonly EntityProperty SDPFlagsProperty =
            new EntityProperty(207, "SDPFlags"){HideInScripting = true};
        /// <summary>
        /// FixedSizeProperty is set only on the byte[] properties: 32 for LinkKey, 64 for
        /// DeviceName and 8 for PassKey.
        /// </summary>
        public static readonly EntityProperty LinkKeyProperty =
            new EntityProperty(208, "LinkKey"){FixedSizeProperty = 32, HideInScripting = true};
        public static readonly EntityProperty DeviceNameProperty =
            new EntityProperty(209, "DeviceName"){FixedSizeProperty = 64, DisplayOrdinal = 1};
        public static readonly EntityProperty PassKeyProperty =
            new EntityProperty(210, "PassKey"){FixedSizeProperty = 8, HideInScripting = true};
        public static readonly EntityProperty MAPPairedProperty =
            new EntityProperty(211, "MapPaired"){DisplayOrdinal = 9};
        public static readonly EntityProperty PBAPPairedProperty =
            new EntityProperty(212, "PbapPaired"){DisplayOrdinal = 10};
        public static readonly EntityProperty HasNameProperty =
            new EntityProperty(213, "HasName"){DisplayOrdinal = 11};
        public static readonly EntityProperty RssiProperty =
            new EntityProperty(214, "Rssi"){DisplayOrdinal = 12};
        public static readonly EntityProperty SupportsIapProperty =
            new EntityProperty(215, "SupportsIap"){DisplayOrdinal = 13};


        #endregion

        #region Properties

        /// <summary>
        /// Each property below is a thin pass-through: the getter calls GetValue with its
        /// descriptor and the setter calls SetValue, with no range check or conversion in this
        /// class.
        /// </summary>
        public int SupportsIap 
        {
            get { return GetValue<int>(SupportsIapProperty); }
            set { SetValue(SupportsIapProperty, value); }
        }

        /// <summary>
        /// The only float property in this class, so it is read with GetValue&lt;float&gt; rather
        /// than the int used by the flags.
        /// </summary>
        public float Rssi
        {
            get { return GetValue<float>(RssiProperty); }
            set { SetValue(RssiProperty, value); }
        }

        public int MapPaired
        {
            get { return GetValue<int>(MAPPairedProperty); }
            set { SetValue(MAPPairedProperty, value); }
        }

        public int PbapPaired
        {
            get { return GetValue<int>(PBAPPairedProperty); }
            set { SetValue(PBAPPairedProperty, value); }
        }

        public int HasName
        {
            get { return GetValue<int>(HasNameProperty); }
            set { SetValue(HasNameProperty, value); }
        }

        /// <summary>
        /// The array goes straight to SetValue and comes straight back from GetValue. This class
        /// does no padding and no length check against the descriptor's fixed size.
        /// </summary>
        public byte[] LinkKey
        {
            get { return GetValue<byte[]>(LinkKeyProperty); }
            set { SetValue(LinkKeyProperty, value); }
        }

        public byte[] PassKey
        {
            get { return GetValue<byte[]>(PassKeyProperty); }
            set { SetValue(PassKeyProperty, value); }
        }

        public byte[] DeviceName
        {
            get { return GetValue<byte[]>(DeviceNameProperty); }
            set { SetValue(DeviceNameProperty, value); }
        }

        /// <summary>
        /// The C# names AddressHigh and AddressLow pair with descriptors named AddressHProperty and
        /// AddressLProperty, whose entity names are AddressHigh and AddressLow.
        /// </summary>
        public int AddressHigh
        {
            get { return GetValue<int>(AddressHProperty); }
            set { SetValue(AddressHProperty, value); }
        }

        public int AddressLow
        {
            get { return GetValue<int>(AddressLProperty); }
            set { SetValue(AddressLProperty, value); }
        }

        public int Type
        {
            get { return GetValue<int>(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public int Paired
        {
            get { return GetValue<int>(PairedProperty); }
            set { SetValue(PairedProperty, value); }
        }

        public int AudioPaired
        {
            get { return GetValue<int>(AudioPairedProperty); }
            set { SetValue(AudioPairedProperty, value); }
        }

        public int PhonePaired
        {
            get { return GetValue<int>(PhonePairedProperty); }
            set { SetValue(PhonePairedProperty, value); }
        }

        public int DataPaired
        {
            get { return GetValue<int>(DataPairedProperty); }
            set { SetValue(DataPairedProperty, value); }
        }

        public int SDPFlags
        {
            get { return GetValue<int>(SDPFlagsProperty); }
            set { SetValue(SDPFlagsProperty, value); }
        }

        #endregion
    }
}
