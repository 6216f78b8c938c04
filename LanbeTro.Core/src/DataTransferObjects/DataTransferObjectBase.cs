/*
 * Provides the common data-contract base for the transfer objects and the shapes for log
 * configurations and uploaded log records. Each configuration or record is keyed by a Guid, keeps
 * its payload as a string in Data, and is grouped in a List<T> subclass for serialization.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// The base class is empty; it only gives the DTOs a shared ancestor that is itself marked
    /// DataContract.
    /// </summary>
    [DataContract]
    public class DataTransferObjectBase
    {
    }

    [DataContract]
    public class DeviceConfigurationInfoDTO : DataTransferObjectBase
    {
        /// <summary>
        /// It carries only the ID of a log configuration; no other device information is held here.
        /// </summary>
        [DataMember] public System.Guid LogConfigurationID { get; set; }
    }

    [CollectionDataContract]
    public class LogConfigurationDTOCollection : System.Collections.Generic.List<LogConfigurationDTO>
    {
    }

    [DataContract]
    public class LogConfigurationDTO : DataTransferObjectBase
    {
        [DataMember] public System.Guid LogConfigurationID { get; set; }

        [DataMember] public string ConfigurationTitle { get; set; }
        [DataMember] public string Description { get; set; }

        [DataMember] public System.DateTime UploadDate { get; set; }

        [DataMember] public string Data { get; set; }
    }

    [CollectionDataContract]
    public class LogRecordDTOCollection : System.Collections.Generic.List<LogRecordDTO>
    {
    }

    [DataContract]
    public class LogRecordDTO : DataTransferObjectBase
    {
        [DataMember] public System.Guid LogRecordID { get; set; }
        [DataMember] public string ConfigurationTitle { get; set; }
        /// <summary>
        /// UploadLogDate and CreationDate are separate stamps, both non-nullable, so an unset one
        /// reads as DateTime.MinValue.
        /// </summary>
        [DataMember] public System.DateTime UploadLogDate { get; set; }

        [DataMember] public System.DateTime CreationDate { get; set; }

        [DataMember] public double Latitude { get; set; }

        [DataMember] public double Longitude { get; set; }

        [DataMember] public string Data { get; set; }
    }
}
