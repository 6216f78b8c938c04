/*
 * Describes one release for serialization: its id, channel, container kind and track, names and
 * version, notes, launch and install commands, sizes, file list, dependencies and metadata.
 * Dependencies reuse this same contract through ReleaseDTOCollection, so a release can nest
 * further releases. The two readable-size properties and PV1FileItem have no DataMember attribute,
 * so they are not serialized. Each time one is read, it is worked out from the serialized fields.
 */
using LanbeTro.Core.Client;
using LanbeTro.Core.Framework;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class ReleaseDTO : DataTransferObjectBase
    {
        [DataMember]
        public Guid ReleaseID { get; set; }

        [DataMember]
        public string ChannelName { get; set; }

        [DataMember]
        public string AvailableToVersion { get; set; }

        [DataMember]
        public SparkContainerType ContainerType { get; set; }

        [DataMember]
        public SparkTrackType TrackType { get; set; }

        [DataMember]
        public string ReleaseName { get; set; }

        [DataMember]
        public string ContainerName { get; set; }

        [DataMember]
        public string ContainerVersion { get; set; }

        [DataMember]
        public string ReleaseNotes { get; set; }

        [DataMember]
        public string LaunchPath { get; set; }

        [DataMember]
        public string InstallCommand { get; set; }

        [DataMember]
        public string UnInstallCommand { get; set; }

        [DataMember]
        public long SizeInBytes { get; set; }

        [DataMember]
        public long OriginalFileSizeInBytes { get; set; }

        [DataMember]
        public ReleaseFileCollection Contents { get; set; }

        [DataMember]
        public ReleaseDTOCollection Dependencies { get; set; }

        [DataMember]
        public MetadataCollection Metadata { get; set; }

        [DataMember]
        public bool? Protected { get; set; }

        [DataMember]
        public bool? ZipFile { get; set; }

        /// <summary>
        /// Passes SizeInBytes to ByteSizes, so 1048576 bytes reads as 1 MB.
        /// </summary>
        public string SizeInReadableBytes { get { return ByteSizes.BytesToString(this.SizeInBytes); } }
        public string OriginalFileSizeInReadableBytes { get { return ByteSizes.BytesToString(this.OriginalFileSizeInBytes); } }

        public ReleaseFileDTO PV1FileItem
        {
            get
            {
                // Returns the first file whose Path ends in .pv1, or null if none does. Contents
                // is never created in this class, so it must be set before this property is read.
                return this.Contents.FirstOrDefault(x => x.Path.EndsWith(".pv1"));
            }
        }

    }

}
