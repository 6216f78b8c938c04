/*
 * Describes a container: identity, version, track and type, dates, upload state, release items and
 * raw configuration bytes. Most members are [DataMember]s; FileList, LocalPath and
 * ContainsSparkLogConfiguration are not, so they stay with the local object.
 */
using LanbeTro.Core.Client;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class ContainerDTO : DataTransferObjectBase
    {
        [DataMember()]
        public Guid ContainerID { get; set; }

        [DataMember()]
        public SparkTrackType TrackType { get; set; }

        [DataMember()]
        public string ReleaseNotes { get; set; }

        [DataMember()]
        public string ContainerName { get; set; }

        [DataMember()]
        public string ContainerVersion { get; set; }

        [DataMember()]
        public DateTime? ExpirationDate { get; set; }

        [DataMember()]
        public DateTime? CreationDate { get; set; }

        [DataMember()]
        public bool Protected { get; set; }

        [DataMember()]
        public bool ContainerUploaded { get; set; }

        [DataMember()]
        public string ContainerUploadToken { get; set; }

        /// <summary>
        /// No initializer, so this is null until set, unlike the FileList dictionary.
        /// </summary>
        [DataMember()]
        public ReleaseDTOCollection ReleaseItems { get; set; }

        [DataMember()]
        public SparkContainerType ContainerType { get; set; }

        /// <summary>
        /// Maps a string key to a list of ints; it starts empty and is left out of serialization.
        /// </summary>
        public Dictionary<String, List<int>> FileList { get; set; } = new Dictionary<string, List<int>>();

        [DataMember()]
        public byte[] ConfigurationBytes { get; set; }

        public String LocalPath { get; set; }

        public bool ContainsSparkLogConfiguration { get; set; }
    }
}
