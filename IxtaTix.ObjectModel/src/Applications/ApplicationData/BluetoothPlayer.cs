/*
 * Describes one Bluetooth player as an entity. Six descriptors, ids 200 to 205 with display
 * ordinals 1 to 6, key typed properties that pass values to and from EntityBase through
 * GetValue<T> and SetValue. Name and FeatureMask are byte arrays with fixed sizes. The identifier
 * is a long and the remaining fields are ints.
 */
#region Using Directives

using System.Drawing.Printing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

#endregion


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    /// <summary>
    /// Internal, so only this assembly can use it.
    /// </summary>
    internal class BluetoothPlayer : EntityBase
    {

        #region Entity Class

        public static readonly EntityClass BluetoothPlayerClass = new EntityClass("BluetoothPlayer");

        #endregion
        #region Entity Properties

        public static readonly EntityProperty UniqueIdentifierProperty =
            new EntityProperty(200, "UniqueIdentifier"){DisplayOrdinal = 1};
        public static readonly EntityProperty MajorPlayTypeProperty =
            new EntityProperty(201, "MajorPlayType"){DisplayOrdinal = 2};
        public static readonly EntityProperty NameProperty =
            new EntityProperty(202, "Name"){FixedSizeProperty = 64, DisplayOrdinal = 3};
        public static readonly EntityProperty SubTypeProperty =
            new EntityProperty(203, "SubType"){DisplayOrdinal = 4};
        /// <summary>
        /// The feature mask is held as a 16-byte-sized array rather than an integer. Callers read
        /// and test its bytes themselves, since this class offers no helpers for it.
        /// </summary>
        public static readonly EntityProperty FeatureMaskProperty =
            new EntityProperty(204, "FeatureMask"){FixedSizeProperty = 16, DisplayOrdinal = 5};
        public static readonly EntityProperty PlayStatusProperty =
            new EntityProperty(205, "PlayStatus"){DisplayOrdinal = 6};


        #endregion

        #region Properties

        /// <summary>
        /// Read and written as long, as in the folder and media item entities.
        /// </summary>
        public long UniqueIdentifier
        {
            get { return GetValue<long>(UniqueIdentifierProperty); }
            set { SetValue(UniqueIdentifierProperty, value); }
        }

        public int MajorPlayType
        {
            get { return GetValue<int>(MajorPlayTypeProperty); }
            set { SetValue(MajorPlayTypeProperty, value); }
        }

        public byte[] Name
        {
            get { return GetValue<byte[]>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public int SubType
        {
            get { return GetValue<int>(SubTypeProperty); }
            set { SetValue(SubTypeProperty, value); }
        }

        public byte[] FeatureMask
        {
            get { return GetValue<byte[]>(FeatureMaskProperty); }
            set { SetValue(FeatureMaskProperty, value); }
        }

        public int PlayStatus
        {
            get { return GetValue<int>(PlayStatusProperty); }
            set { SetValue(PlayStatusProperty, value); }
        }

        #endregion
    }
}
