/*
 * Holds search criteria for containers: related channel and release, name, version and track type.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class ContainerSearchDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid RelatedChannelID { get; set; }

        [DataMember()]
        public string RelatedRelease { get; set; }

        [DataMember()]
        public string ContainerName { get; set; }

        [DataMember()]
        public string ContainerVersion { get; set; }

        /// <summary>
        /// Plain text here, while ContainerDTO.TrackType is the SparkTrackType enum.
        /// </summary>
        [DataMember()]
        public string TrackType { get; set; }
    }
}
