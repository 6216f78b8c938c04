/*
 * Describes a release offered to a device: release Guid, track type, channel, release and
 * container names, container version and an AvailableToVersion string.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceReleaseDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid ReleaseID { get; set; }

        [DataMember()]
        public SparkTrackType TrackType { get; set; }

        [DataMember()]
        public string ChannelName { get; set; }

        [DataMember()]
        public string ReleaseName { get; set; }

        [DataMember()]
        public string ContainerName { get; set; }

        /// <summary>
        /// Both version fields are strings, so this class does no version parsing or comparison.
        /// </summary>
        [DataMember()]
        public string AvailableToVersion { get; set; }

        [DataMember()]
        public string ContainerVersion { get; set; }
    }
}
