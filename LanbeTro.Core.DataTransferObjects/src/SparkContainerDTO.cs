/*
 * Describes one container of a release by release and container ids, track, name and version, with
 * an optional expiration date.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;


namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkContainerDTO : DataTransferObjectBase
    {

        [DataMember]
        public Guid ReleaseID { get; set; }


        [DataMember]
        public Guid ContainerID { get; set; }


        [DataMember]
        public SparkTrackType TrackType { get; set; }


        [DataMember]
        public string Name { get; set; }


        [DataMember]
        public string Version { get; set; }


        [DataMember]
        public DateTime? ExpirationDate { get; set; }


        /// <summary>
        /// Nullable, so protection can be left unset instead of being forced to false.
        /// </summary>
        [DataMember]
        public bool? Protected { get; set; }
    }

}
