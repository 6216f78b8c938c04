/*
 * Groups a set of releases under one channel and release name. The constructor starts Releases
 * empty, so items can be added at once.
 */
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkSubscribedReleaseDTO
    {

        public SparkSubscribedReleaseDTO()
        {
            this.Releases = new SparkReleaseDTOCollection();
        }
        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public string ReleaseName { get; set; }

        [DataMember]
        public SparkReleaseDTOCollection Releases { get; set; }
    }
}
