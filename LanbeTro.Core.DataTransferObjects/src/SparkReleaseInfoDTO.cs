/*
 * Reports a channel's id and name together with a release name and its latest version string, as a
 * data contract.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkReleaseInfoDTO : DataTransferObjectBase
    {
        [DataMember]
        public Guid ChannelID { get; set; }

        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public string ReleaseName { get; set; }

        [DataMember]
        public string LatestVersion { get; set; }

    }
}
