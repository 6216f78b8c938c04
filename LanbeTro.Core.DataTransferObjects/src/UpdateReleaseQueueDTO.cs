/*
 * Carries a release update as queue data: release ID, storage container, channel and blob names,
 * and an OnlyDoZip flag. ReleaseID is a string here, not a Guid.
 */
using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class UpdateReleaseQueueDTO : DataTransferObjectBase
    {
        [DataMember()]
        public String ReleaseID { get; set; }

        [DataMember()]
        public string StorageContainerName { get; set; }

        [DataMember()]
        public String ChannelName { get; set; }

        [DataMember()]
        public String BlobName { get; set; }

        [DataMember()]
        public bool OnlyDoZip { get; set; }
    }
}
