/*
 * Describes a Bluetooth folder entry as an entity with four descriptors, ids 200 to 203 and
 * display ordinals 1 to 4. The typed properties pass values to and from EntityBase through
 * GetValue<T> and SetValue.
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
    /// Internal, so only code in this assembly can create or read it.
    /// </summary>
    internal class BluetoothFolder : EntityBase
    {

        #region Entity Class

        public static readonly EntityClass BluetoothFolderClass = new EntityClass("BluetoothFolder");

        #endregion
        #region Entity Properties

        public static readonly EntityProperty UniqueIdentifierProperty =
            new EntityProperty(200, "UniqueIdentifier"){DisplayOrdinal = 1};
        public static readonly EntityProperty TypeProperty =
            new EntityProperty(201, "Type"){DisplayOrdinal = 2};
        /// <summary>
        /// Name is the only byte[] property and the only one with a fixed size.
        /// </summary>
        public static readonly EntityProperty NameProperty =
            new EntityProperty(202, "Name"){FixedSizeProperty = 64, DisplayOrdinal = 3};
        public static readonly EntityProperty IsPlayableProperty =
            new EntityProperty(203, "IsPlayable"){DisplayOrdinal = 4};


        #endregion

        #region Properties

        /// <summary>
        /// Stored and read as long, while Type and IsPlayable are int, so GetValue is asked for a
        /// different type here.
        /// </summary>
        public long UniqueIdentifier
        {
            get { return GetValue<long>(UniqueIdentifierProperty); }
            set { SetValue(UniqueIdentifierProperty, value); }
        }

        public int Type
        {
            get { return GetValue<int>(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        public byte[] Name
        {
            get { return GetValue<byte[]>(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public int IsPlayable
        {
            get { return GetValue<int>(IsPlayableProperty); }
            set { SetValue(IsPlayableProperty, value); }
        }

        #endregion
    }
}
