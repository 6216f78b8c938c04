/*
 * Defines device search results, device records, and the release and history entries tied to a
 * device, all as data-contract classes with List<T> subclasses for the collections. A
 * DeviceSearchResultsDTO holds a stored Count and an initialized DeviceDTOCollection, and each
 * DeviceDTO can list the accounts linked to it through AccountDeviceDTOCollection from the account
 * DTOs. Release and history entries point back to a release by ReleaseID and keep version text as
 * strings.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class DeviceSearchResultsDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Count is set by the producer; it is not read from Devices.Count.
        /// </summary>
        [DataMember] public int Count { get; set; }

        [DataMember] public DeviceDTOCollection Devices { get; set; } = new DeviceDTOCollection();
    }

    [CollectionDataContract]
    public class DeviceDTOCollection : System.Collections.Generic.List<DeviceDTO>
    {
    }

    [DataContract]
    public class DeviceDTO : DataTransferObjectBase
    {
        [DataMember] public string GroopName { get; set; }

        [DataMember] public Guid GroopID { get; set; }

        [DataMember] public Guid DeviceID { get; set; }

        [DataMember] public string SerialNumber { get; set; }

        /// <summary>
        /// Nullable, so a device that replaced no other device carries null instead of an empty
        /// Guid.
        /// </summary>
        [DataMember] public Guid? ReplacedDeviceID { get; set; }

        [DataMember] public string Description { get; set; }

        [DataMember] public string PartNumber { get; set; }

        [DataMember] public string Key { get; set; }

        /// <summary>
        /// Unlike the other nested lists, this one has no initializer, so it is null until someone
        /// assigns it.
        /// </summary>
        [DataMember] public AccountDeviceDTOCollection AccountDevices { get; set; }

        /// <summary>
        /// UpdateKey and Key are independent members; this class does not tie the flag to the key
        /// value.
        /// </summary>
        [DataMember] public bool UpdateKey { get; set; }
    }

    [CollectionDataContract]
    public class DeviceHistoryInfoDTOCollection : System.Collections.Generic.List<DeviceHistoryInfoDTO>
    {
    }

    [DataContract]
    public class DeviceHistoryInfoDTO : DataTransferObjectBase
    {
        [DataMember] public Guid ReleaseID { get; set; }

        [DataMember] public string ContainerName { get; set; }

        [DataMember] public string ReleaseName { get; set; }

        [DataMember] public string Version { get; set; }

        [DataMember] public string ChannelName { get; set; }

        [DataMember] public DateTime DateRecorded { get; set; }

        [DataMember] public Client.SparkDeviceHistoryType DeviceHistoryType { get; set; }
    }

    [CollectionDataContract]
    public class DeviceReleaseDTOCollection : System.Collections.Generic.List<DeviceReleaseDTO>
    {
    }

    [DataContract]
    public class DeviceReleaseDTO : DataTransferObjectBase
    {
        [DataMember] public Guid ReleaseID { get; set; }

        [DataMember] public Client.SparkTrackType TrackType { get; set; }

        [DataMember] public string ChannelName { get; set; }

        [DataMember] public string ReleaseName { get; set; }

        [DataMember] public string ContainerName { get; set; }

        [DataMember] public string AvailableToVersion { get; set; }

        [DataMember] public string ContainerVersion { get; set; }
    }

    /// <summary>
    /// A reduced history entry that carries only the release ID and the history type, without the
    /// names and date held in DeviceHistoryInfoDTO.
    /// </summary>
    [DataContract]
    public class DeviceHistoryDTO : DataTransferObjectBase
    {
        [DataMember] public Guid ReleaseID { get; set; }

        [DataMember] public Client.SparkDeviceHistoryType DeviceHistoryType { get; set; }
    }
}
