/*
 * Defines the latest-release summary for a channel (channel ID and name, release name, latest
 * version as text) and a named collection contract for SparkContainerDTO items.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class SparkReleaseInfoDTOCollection : System.Collections.Generic.List<SparkReleaseInfoDTO>
    {
    }

    [DataContract]
    public class SparkReleaseInfoDTO : DataTransferObjectBase
    {
        [DataMember] public Guid ChannelID { get; set; }

        [DataMember] public string ChannelName { get; set; }

        [DataMember] public string ReleaseName { get; set; }

        [DataMember] public string LatestVersion { get; set; }

        /// <summary>
        /// An explicit public parameterless constructor that does nothing; new instances keep
        /// default member values.
        /// </summary>
        public SparkReleaseInfoDTO()
        {
        }
    }

    [CollectionDataContract]
    public class SparkContainerDTOCollection : System.Collections.Generic.List<SparkContainerDTO>
    {
    }
}
