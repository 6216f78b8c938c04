/*
 * Describes one history entry for a device: the release Guid, its container, release, version and
 * channel names, when it was recorded, and the SparkDeviceHistoryType.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceHistoryInfoDTO: DataTransferObjectBase
    {
        [DataMember()]
        public System.Guid ReleaseID { get; set; }

        [DataMember()]
        public string ContainerName { get; set; }

        [DataMember()]
        public string ReleaseName { get; set; }

        [DataMember()]
        public string Version { get; set; }

        [DataMember()]
        public string ChannelName { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        [DataMember()]
        public DateTime DateRecorded { get; set; }

        [DataMember()]
        public SparkDeviceHistoryType DeviceHistoryType { get; set; }
    }
}
