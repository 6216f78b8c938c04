/*
 * Holds the release records reported for a connected display as entity data. ConnectedDisplayData
 * owns a single EntityCollection of CloudReleaseInfo items. Each item stores every field through
 * GetValue/SetValue, keyed by a static EntityProperty with a numeric id from 100 to 111 and a
 * display ordinal from 1 to 12. The seven text-like fields are raw byte arrays with a
 * FixedSizeProperty of 64 or 128. Only ChannelName also has a string view, which converts through
 * UTF-8 on each get and set.
 */
using IxtaTix.ObjectModel.Framework;
using IxtaTix.ObjectModel.Programming;

namespace IxtaTix.ObjectModel.Applications.ApplicationData
{
    public class ConnectedDisplayData : ApplicationDataBase
    {
        /// <summary>
        /// Class descriptor for this entity type, identified by the name "ConnectedDisplayData".
        /// </summary>
        public static readonly EntityClass ConnectedDisplayDataClass = new EntityClass("ConnectedDisplayData");

        /// <summary>
        /// Property id 100 is the key under which the release collection is stored in this entity.
        /// </summary>
        public static readonly EntityProperty SupportedPackageTypesProperty = new EntityProperty(100, nameof(SupportedPackageTypes));

        public EntityCollection<CloudReleaseInfo> SupportedPackageTypes
        {
            get => GetValue<EntityCollection<CloudReleaseInfo>>(SupportedPackageTypesProperty);
            // The setter is private and is only called from the constructor, so callers change the
            // list by adding to or removing from the existing collection, not by replacing it.
            private set => SetValue(SupportedPackageTypesProperty, value);
        }

        public ConnectedDisplayData()
        {
            // A new instance starts with an empty collection ready for items.
            SupportedPackageTypes = new EntityCollection<CloudReleaseInfo>();
        }
    }

    public class CloudReleaseInfo : EntityBase
    {
        public static readonly EntityClass CloudReleaseInfoClass = new EntityClass("CloudReleaseInfo");

        /// <summary>
        /// Properties 100 to 106 are byte arrays and carry a FixedSizeProperty; the int, bool and
        /// enum properties from 107 onward do not.
        /// </summary>
        public static readonly EntityProperty ReleaseIDProperty = new EntityProperty(100, nameof(ReleaseID)) { DisplayOrdinal = 1, FixedSizeProperty = 64 };

        public static readonly EntityProperty ChannelNameProperty = new EntityProperty(101, nameof(ChannelName)) { DisplayOrdinal = 2, FixedSizeProperty = 128 };

        public static readonly EntityProperty ReleaseNameProperty = new EntityProperty(102, nameof(ReleaseName)) { DisplayOrdinal = 3, FixedSizeProperty = 128 };

        public static readonly EntityProperty ContainerNameProperty = new EntityProperty(103, nameof(ContainerName)) { DisplayOrdinal = 4, FixedSizeProperty = 128 };

        public static readonly EntityProperty InstalledVersionProperty = new EntityProperty(104, nameof(InstalledVersion)) { DisplayOrdinal = 5, FixedSizeProperty = 64 };

        public static readonly EntityProperty ContainerVersionProperty = new EntityProperty(105, nameof(ContainerVersion)) { DisplayOrdinal = 6, FixedSizeProperty = 64 };

        public static readonly EntityProperty AvailableToVersionProperty = new EntityProperty(106, nameof(AvailableToVersion)) { DisplayOrdinal = 7, FixedSizeProperty = 64 };

        /// <summary>
        /// TrackType is a plain int, and nothing here restricts its range.
        /// </summary>
        public static readonly EntityProperty TrackTypeProperty = new EntityProperty(107, nameof(TrackType)) { DisplayOrdinal = 8 };

        public static readonly EntityProperty IsLatestProperty = new EntityProperty(108, nameof(IsLatest)) { DisplayOrdinal = 9 };

        public static readonly EntityProperty IsDownloadedProperty = new EntityProperty(109, nameof(IsDownloaded)) { DisplayOrdinal = 10 };

        /// <summary>
        /// InstallerType is stored as its enum type rather than as a raw number.
        /// </summary>
        public static readonly EntityProperty InstallerTypeProperty = new EntityProperty(110, nameof(InstallerType)) { DisplayOrdinal = 11 };

        public static readonly EntityProperty IsSubscribedProperty = new EntityProperty(111, nameof(IsSubscribed)) { DisplayOrdinal = 12 };

        public byte[] ReleaseID
        {
            get => GetValue<byte[]>(ReleaseIDProperty);
            set => SetValue(ReleaseIDProperty, value);
        }

        public byte[] ChannelName
        {
            get => GetValue<byte[]>(ChannelNameProperty);
            set => SetValue(ChannelNameProperty, value);
        }

        public byte[] ReleaseName
        {
            get => GetValue<byte[]>(ReleaseNameProperty);
            set => SetValue(ReleaseNameProperty, value);
        }

        public byte[] ContainerName
        {
            get => GetValue<byte[]>(ContainerNameProperty);
            set => SetValue(ContainerNameProperty, value);
        }

        public byte[] InstalledVersion
        {
            get => GetValue<byte[]>(InstalledVersionProperty);
            set => SetValue(InstalledVersionProperty, value);
        }

        public byte[] ContainerVersion
        {
            get => GetValue<byte[]>(ContainerVersionProperty);
            set => SetValue(ContainerVersionProperty, value);
        }

        public byte[] AvailableToVersion
        {
            get => GetValue<byte[]>(AvailableToVersionProperty);
            set => SetValue(AvailableToVersionProperty, value);
        }

        public int TrackType
        {
            get => GetValue<int>(TrackTypeProperty);
            set => SetValue(TrackTypeProperty, value);
        }

        public bool IsLatest
        {
            get => GetValue<bool>(IsLatestProperty);
            set => SetValue(IsLatestProperty, value);
        }

        public bool IsDownloaded
        {
            get => GetValue<bool>(IsDownloadedProperty);
            set => SetValue(IsDownloadedProperty, value);
        }

        public InstallerType InstallerType
        {
            get => GetValue<InstallerType>(InstallerTypeProperty);
            set => SetValue(InstallerTypeProperty, value);
        }

        public bool IsSubscribed
        {
            get => GetValue<bool>(IsSubscribedProperty);
            set => SetValue(IsSubscribedProperty, value);
        }

        /// <summary>
        /// Decodes the whole ChannelName array as UTF-8 on get and replaces the array on set. For
        /// example, setting "Beta" stores 4 bytes, and "Ü" stores 2 bytes. Assigning null throws
        /// ArgumentNullException from GetBytes. Reading throws if ChannelName has been set to null.
        /// </summary>
        public string ChannelNameString { get => System.Text.Encoding.UTF8.GetString(ChannelName, 0, ChannelName.Length); set => ChannelName = System.Text.Encoding.UTF8.GetBytes(value); }

        /// <summary>
        /// Only the byte-array fields are initialised. TrackType, the three flags and InstallerType
        /// are left to whatever the base storage returns for unset values.
        /// </summary>
        public CloudReleaseInfo()
        {
            // Empty arrays rather than null let ChannelNameString and other readers use Length
            // right after construction.
            ReleaseID = new byte[0];
            ReleaseName = new byte[0];
            ChannelName = new byte[0];
            ContainerName = new byte[0];
            InstalledVersion = new byte[0];
            ContainerVersion = new byte[0];
            AvailableToVersion = new byte[0];
        }
    }
}
