/*
 * Requests a release update: the container, a Zip flag, an allowed group name and the track type.
 */
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class UpdateReleaseDTO : DataTransferObjectBase
    {
        [DataMember()]
        public ContainerDTO Container { get; set; }

        [DataMember()]
        public bool Zip { get; set; }

        [DataMember()]
        public string AllowedGroupName { get; set; }

        [DataMember()]
        public SparkTrackType TrackType { get; set; }
    }
}
