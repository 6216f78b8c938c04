/*
 * Defines the protobuf-net contracts for the Spark messages: an id enum, subscription and device
 * details, release listings, download progress and completion reports, and app-change notices.
 * Only data shapes are declared here. On the wire, ProtoMember numbers identify fields, a string
 * equal to its empty DefaultValue is omitted, and getter-only lists are filled by appending. Each
 * type keeps unrecognised fields in extension data, so they survive a round trip.
 */
namespace Ahsoka.Services.Spark
{
    using global::System.ComponentModel;
    using global::System.Collections.Generic;
    using ProtoBuf;

    using Ahsoka.System;

    [ProtoContract()]
    public class SparkMessageTypes : IExtensible
    {
        /// <summary>
        /// Created lazily by GetExtensionObject; stores fields read from input that this class does
        /// not declare.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);

        /// <summary>
        /// Each id travels as its integer and the ProtoEnum name is its schema name; the unused
        /// numbers 3 and 5 must stay unused so peers sending the same integers still agree.
        /// </summary>
        [ProtoContract()]
        public enum Ids
        {
            [ProtoEnum(Name = @"NONE")]
            None = 0,
            [ProtoEnum(Name = @"SET_SPARK_SUBSCRIPTION")]
            SetSparkSubscription = 1,
            [ProtoEnum(Name = @"GET_SPARK_SUBSCRIPTION")]
            GetSparkSubscription = 2,
            [ProtoEnum(Name = @"GET_AVAILABLE_RELEASES")]
            GetAvailableReleases = 4,
            [ProtoEnum(Name = @"GET_RELEASE")]
            GetRelease = 6,
            [ProtoEnum(Name = @"GET_RELEASE_NOTIFICATION")]
            GetReleaseNotification = 7,
            [ProtoEnum(Name = @"UPDATE_LICENSE_INFO")]
            UpdateLicenseInfo = 8,
            [ProtoEnum(Name = @"SUBSCRIBE_TO_APP_CHANGE")]
            SubscribeToAppChange = 9,
            [ProtoEnum(Name = @"UNSUBSCRIBE_TO_APP_CHANGE")]
            UnsubscribeToAppChange = 10,
            [ProtoEnum(Name = @"APP_CHANGE_NOTIFICATION")]
            AppChangeNotification = 11,
        }
    }

    [ProtoContract()]
    public class SparkSubscription : IExtensible
    {
        /// <summary>
        /// Declared first but numbered 5, after device_id; wire order follows the number, not the
        /// source order.
        /// </summary>
        [ProtoMember(5, Name = @"is_factory_subscrption")]
        public bool IsFactorySubscrption {
            get;
            set;
        }

        /// <summary>
        /// Strings here default to empty and are omitted from the encoding when empty, so an unset
        /// field and an empty one decode alike.
        /// </summary>
        [ProtoMember(1, Name = @"release_name")]
        [DefaultValue("")]
        public string ReleaseName {
            get;
            set;
        } = "";

        [ProtoMember(2, Name = @"channel_name")]
        [DefaultValue("")]
        public string ChannelName {
            get;
            set;
        } = "";

        [ProtoMember(3, Name = @"subscription_url")]
        [DefaultValue("")]
        public string SubscriptionUrl {
            get;
            set;
        } = "";

        [ProtoMember(4, Name = @"device_id")]
        [DefaultValue("")]
        public string DeviceId {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class SparkSubscriptionInfo : IExtensible
    {
        /// <summary>
        /// Fields 1 to 4 describe the device and fields 10 to 12 the subscription, leaving numbers
        /// 5 to 9 unused; new fields must avoid clashing with either range.
        /// </summary>
        [ProtoMember(1, Name = @"device_id")]
        [DefaultValue("")]
        public string DeviceId {
            get;
            set;
        } = "";

        [ProtoMember(2, Name = @"device_key")]
        [DefaultValue("")]
        public string DeviceKey {
            get;
            set;
        } = "";

        [ProtoMember(3, Name = @"part_number")]
        [DefaultValue("")]
        public string PartNumber {
            get;
            set;
        } = "";

        [ProtoMember(4, Name = @"serial_number")]
        [DefaultValue("")]
        public string SerialNumber {
            get;
            set;
        } = "";

        [ProtoMember(10, Name = @"release_name")]
        [DefaultValue("")]
        public string ReleaseName {
            get;
            set;
        } = "";

        [ProtoMember(11, Name = @"channel_name")]
        [DefaultValue("")]
        public string ChannelName {
            get;
            set;
        } = "";

        [ProtoMember(12, Name = @"subscription_url")]
        [DefaultValue("")]
        public string SubscriptionUrl {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class SparkReleaseInfo : IExtensible
    {
        /// <summary>
        /// Result and ResultText travel alongside the Releases list in the same reply.
        /// </summary>
        [ProtoMember(1, Name = @"result")]
        public MessageReplyStatus Result {
            get;
            set;
        }

        [ProtoMember(2, Name = @"result_text")]
        [DefaultValue("")]
        public string ResultText {
            get;
            set;
        } = "";

        /// <summary>
        /// Getter-only list that decoding appends to; an empty list writes no entries and decodes
        /// back as empty.
        /// </summary>
        [ProtoMember(3, Name = @"releases")]
        public List<SparkRelease> Releases
             { get; } = new List<SparkRelease>();

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class SparkRelease : IExtensible
    {
        /// <summary>
        /// Declared first but numbered 2, so on the wire it sits between release_id and
        /// channel_name.
        /// </summary>
        [ProtoMember(2, Name = @"track")]
        public SparkTrack Track {
            get;
            set;
        }

        /// <summary>
        /// The same release_id field number 1 appears in the download notification and completion
        /// messages, so a receiver can match those reports to an entry here.
        /// </summary>
        [ProtoMember(1, Name = @"release_id")]
        [DefaultValue("")]
        public string ReleaseId {
            get;
            set;
        } = "";

        [ProtoMember(3, Name = @"channel_name")]
        [DefaultValue("")]
        public string ChannelName {
            get;
            set;
        } = "";

        [ProtoMember(4, Name = @"release_name")]
        [DefaultValue("")]
        public string ReleaseName {
            get;
            set;
        } = "";

        [ProtoMember(5, Name = @"container_name")]
        [DefaultValue("")]
        public string ContainerName {
            get;
            set;
        } = "";

        [ProtoMember(6, Name = @"container_version")]
        [DefaultValue("")]
        public string ContainerVersion {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class SparkReleaseDownloadNotification : IExtensible
    {
        /// <summary>
        /// No range is enforced here; any int, including values outside 0 to 100, is carried as
        /// sent.
        /// </summary>
        [ProtoMember(2, Name = @"percent_completed")]
        public int PercentCompleted {
            get;
            set;
        }

        [ProtoMember(3, Name = @"status")]
        public MessageReplyStatus Status {
            get;
            set;
        }

        [ProtoMember(1, Name = @"release_id")]
        [DefaultValue("")]
        public string ReleaseId {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    [ProtoContract()]
    public class SparkReleaseDownloadCompleted : IExtensible
    {
        /// <summary>
        /// Numbered 3 but declared first; fields 1 and 2 carry the release id and text.
        /// </summary>
        [ProtoMember(3, Name = @"status")]
        public MessageReplyStatus Status {
            get;
            set;
        }

        [ProtoMember(1, Name = @"release_id")]
        [DefaultValue("")]
        public string ReleaseId {
            get;
            set;
        } = "";

        [ProtoMember(2, Name = @"result_text")]
        [DefaultValue("")]
        public string ResultText {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }

    /// <summary>
    /// The ProtoMember attributes carry no Name, so protobuf-net uses the property names in any
    /// generated schema, while numbers 1 to 4 still fix the wire layout.
    /// </summary>
    [ProtoContract()]
    public class AppChangeInfo : IExtensible
    {
        /// <summary>
        /// Encoded by its integer value as field 3, though declared before fields 1 and 2.
        /// </summary>
        [ProtoMember(3)]
        public AppChangesEnum AppEvent {
            get;
            set;
        }

        [ProtoMember(1)]
        [DefaultValue("")]
        public string ChannelName {
            get;
            set;
        } = "";

        [ProtoMember(2)]
        [DefaultValue("")]
        public string ReleaseName {
            get;
            set;
        } = "";

        /// <summary>
        /// Free text that travels with the event, field 4; omitted from the encoding when empty.
        /// </summary>
        [ProtoMember(4)]
        [DefaultValue("")]
        public string Message {
            get;
            set;
        } = "";

        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData
                    , createIfMissing);
    }
}
