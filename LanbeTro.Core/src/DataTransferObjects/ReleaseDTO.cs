using System;
using System.Linq;
using System.Runtime.Serialization;
using LanbeTro.Core.Framework;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class ReleaseDTOCollection : System.Collections.Generic.List<ReleaseDTO>
    {
    }

    [DataContract]
    public class ReleaseDTO : DataTransferObjectBase
    {
        /// <summary>
        ///     Unique identifier for a release. Same as container.
        /// </summary>
        [DataMember]
        public Guid ReleaseID { get; set; }

        /// <summary>
        ///     Release channel such as "stable", or "dev".
        /// </summary>
        [DataMember]
        public string ChannelName { get; set; }

        /// <summary>
        ///     Release version: 1.0.0.0.
        /// </summary>
        [DataMember]
        public string AvailableToVersion { get; set; }

        /// <summary>
        ///     What is being packaged, software, hardware, or a default combination of both.
        /// </summary>
        [DataMember]
        public Client.SparkContainerType ContainerType { get; set; }

        /// <summary>
        ///     Promotional type: proto, alpha or production.
        /// </summary>
        [DataMember]
        public Client.SparkTrackType TrackType { get; set; }

        /// <summary>
        ///     Release version name: stable, or dev.
        /// </summary>
        [DataMember]
        public string ReleaseName { get; set; }

        /// <summary>
        ///     Unique name of container. Maps to software, hardware, or channel name.
        /// </summary>
        [DataMember]
        public string ContainerName { get; set; }

        /// <summary>
        ///     Release version number: 1.0.0.0.
        /// </summary>
        [DataMember]
        public string ContainerVersion { get; set; }

        /// <summary>
        ///     Notes that describe changes made to the release.
        /// </summary>
        [DataMember]
        public string ReleaseNotes { get; set; }


        /// <summary>
        ///     A file path that points to the application's online assembly file (*.exe).
        ///     Maps to a path only, such as ., or ..\..\bin\software\DSP\DSP.exe
        ///     then the launch path is ..\..\bin\software\DSP\DSP.exe
        /// </summary>
        [DataMember]
        public string LaunchPath { get; set; }

        /// <summary>
        ///     A complete security reviewed command line string for starting an installation
        ///     that can end with an error and prompt for user action, such as installer.exe /quiet /package.msi.
        ///     If the error 0 is not returned, then the installation failed and must be retried.
        /// </summary>
        [DataMember]
        public string InstallCommand { get; set; }

        /// <summary>
        ///     A complete security reviewed command line string for starting an uninstall
        ///     that can end with an error and prompt for user action, such as installer.exe /quiet /package.msi
        ///     If the error 0 is not returned, then the uninstall failed and must be retried.
        /// </summary>
        [DataMember]
        public string UnInstallCommand { get; set; }

        /// <summary>
        ///     Byte size before being uploaded to cloud storage.
        /// </summary>
        [DataMember]
        public long SizeInBytes { get; set; }

        /// <summary>
        ///     Byte size before being inflated.
        /// </summary>
        [DataMember]
        public long OriginalFileSizeInBytes { get; set; }

        /// <summary>
        /// Computed on every read and not a data member. The receiving side rebuilds it from
        /// SizeInBytes instead of receiving it.
        /// </summary>
        public string SizeInReadableBytes => ByteSizes.BytesToString(SizeInBytes);

        public string OriginalFileSizeInReadableBytes => ByteSizes.BytesToString(OriginalFileSizeInBytes);

        /// <summary>
        /// No initializer, so this is null unless set or received. While it is null, PV1FileItem
        /// throws ArgumentNullException.
        /// </summary>
        [DataMember] public ReleaseFileCollection Contents { get; set; }

        /// <summary>
        /// Each dependency is itself a full ReleaseDTO, so dependencies can nest several levels
        /// deep.
        /// </summary>
        [DataMember] public ReleaseDTOCollection Dependencies { get; set; }

        /// <summary>
        /// Returns the first file whose Path ends in ".pv1", or null if there is none. Example:
        /// "..\bin\a.pv1" matches, but "a.PV1" does not, because this EndsWith overload is case-
        /// and culture-sensitive. A file whose Path is null throws.
        /// </summary>
        public ReleaseFileDTO PV1FileItem =>
            Contents.FirstOrDefault(x => x.Path.EndsWith(".pv1"));
    }

    [CollectionDataContract]
    public class ReleaseFileCollection : System.Collections.Generic.List<ReleaseFileDTO>
    {
    }

    [DataContract]
    public class ReleaseFileDTO : DataTransferObjectBase
    {
        /// <summary>
        ///     Equal to the file path of the resource, such as .\path
        ///     or ..\..\bin\hardware\hpu\bmp1.0.0.0\bmp.bin
        /// </summary>
        [DataMember]
        public string Path { get; set; }

        /// <summary>
        ///     Equal to file name of the file only.
        ///     Token are used to allow it to become part of the file path.
        /// </summary>
        [DataMember]
        public string DownloadToken { get; set; }

        /// <summary>
        ///     Byte size before being uploaded to cloud storage.
        /// </summary>
        [DataMember]
        public long SizeInBytes { get; set; }

        /// <summary>
        ///     Hash equal to the file's contents only.
        /// </summary>
        [DataMember]
        public string Hash { get; set; }
    }

    /// <summary>
    /// Wraps a single release name so that name lists share the DTO base type.
    /// </summary>
    [CollectionDataContract]
    public class ReleaseNameDTOCollection : System.Collections.Generic.List<ReleaseNameDTO>
    {
    }

    [DataContract]
    public class ReleaseNameDTO : DataTransferObjectBase
    {
        [DataMember] public string ReleaseName { get; set; }
    }
}
