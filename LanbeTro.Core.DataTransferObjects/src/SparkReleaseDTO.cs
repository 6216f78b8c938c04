/*
 * Summarises one release by id, track, version, notes and creation date; unlike most DTOs here it
 * has no base class.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class SparkReleaseDTO
    {
        [DataMember]
        public Guid ReleaseID { get; set; }
        [DataMember]
        public SparkTrackType TrackType { get; set; }
        [DataMember]
        public string ContainerVersion { get; set; }
        [DataMember]
        public string ReleaseNotes { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime CreationDate { get; set; }

    }
}
