/*
 * Describes one row of a log search: the device's part and serial number and the log record's ID,
 * configuration title, dates and position. Only members marked DataMember are part of the data
 * contract, so the group and date-range members at the top are left out when this is serialized by
 * DataContractSerializer.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class LogSearchDTO : DataTransferObjectBase
    {
        /// <summary>
        /// GroopID, StartDate and EndDate lack DataMember, so the serialized form omits them and
        /// they stay at their defaults (empty Guid, DateTime.MinValue) on the receiving side.
        /// </summary>
        public Guid GroopID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

        [DataMember] public string PartNumber { get; set; }
        [DataMember] public string SerialNumber { get; set; }
        [DataMember] public Guid LogRecordID { get; set; }
        [DataMember] public string ConfigurationTitle { get; set; }
        [DataMember] public DateTime UploadLogDate { get; set; }

        [DataMember] public DateTime CreationDate { get; set; }

        [DataMember] public double Latitude { get; set; }

        [DataMember] public double Longitude { get; set; }
    }
}
