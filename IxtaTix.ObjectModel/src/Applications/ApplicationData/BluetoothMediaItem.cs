/*
 * Describes one Bluetooth media item as an entity. Seven descriptors with ids 200 to 206 and
 * display ordinals 1 to 7 key the typed properties. These properties read and write through
 * EntityBase's GetValue<T> and SetValue. Text fields are held as raw byte arrays, and numeric
 * fields are long or int.
 */
#region Using Directives

using System;
using System.Drawing.Printing;
using IxtaTix.ObjectModel.Applications;
using IxtaTix.ObjectModel.Framework;

#endregion


namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    internal class BluetoothMediaItem : EntityBase
    {

        #region Entity Class

        public static readonly EntityClass BluetoothMediaItemClass = new EntityClass("BluetoothMediaItem");

        #endregion
        #region Entity Properties

        public static readonly EntityProperty UniqueIdentifierProperty =
            new EntityProperty(200, "UniqueIdentifier"){DisplayOrdinal = 1};
        /// <summary>
        /// Only the three byte[] fields carry a fixed size. Title gets 128, twice the 64 given to
        /// Artist and Album.
        /// </summary>
        public static readonly EntityProperty TitleProperty =
            new EntityProperty(201, "Title"){FixedSizeProperty = 128, DisplayOrdinal = 2};
        public static readonly EntityProperty ArtistProperty =
            new EntityProperty(202, "Artist"){FixedSizeProperty = 64, DisplayOrdinal = 3};
        public static readonly EntityProperty AlbumProperty =
            new EntityProperty(203, "Album"){FixedSizeProperty = 64, DisplayOrdinal = 4};
        public static readonly EntityProperty LengthProperty =
            new EntityProperty(204, "Length"){DisplayOrdinal = 5};
        public static readonly EntityProperty TypeProperty =
            new EntityProperty(205, "Type"){DisplayOrdinal = 6};
        public static readonly EntityProperty TrackNumberProperty =
            new EntityProperty(206, "TrackNumber"){DisplayOrdinal = 7};


        #endregion

        #region Properties

        /// <summary>
        /// The identifier is a long, unlike the int Length, Type and TrackNumber.
        /// </summary>
        public long UniqueIdentifier
        {
            get { return GetValue<long>(UniqueIdentifierProperty); }
            set { SetValue(UniqueIdentifierProperty, value); }
        }

        /// <summary>
        /// The arrays pass through unchanged in this class: nothing here trims, pads or checks them
        /// against the descriptor's fixed size.
        /// </summary>
        public byte[] Title
        {
            get { return GetValue<byte[]>(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public byte[] Artist
        {
            get { return GetValue<byte[]>(ArtistProperty); }
            set { SetValue(ArtistProperty, value); }
        }

        public byte[] Album
        {
            get { return GetValue<byte[]>(AlbumProperty); }
            set { SetValue(AlbumProperty, value); }
        }

        /// <summary>
        /// Length and TrackNumber are plain ints with no range check in this class, so zero or
        /// negative values are stored as given.
        /// </summary>
        public int Length
        {
            get { return GetValue<int>(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public int Type
        {
            get { return GetValue<int>(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public int TrackNumber
        {
            get { return GetValue<int>(TrackNumberProperty); }
            set { SetValue(TrackNumberProperty, value); }
        }

        #endregion
    }
}
