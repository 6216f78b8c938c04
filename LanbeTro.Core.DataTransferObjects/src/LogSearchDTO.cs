using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// Log search row that also holds the filter inputs.
    /// </summary>
    [DataContract()]
    public class LogSearchDTO : DataTransferObjectBase
    {
        /// <summary>
        /// This member and the two dates below lack DataMember, so they are never serialized.
        /// </summary>
        public Guid GroopID { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// The devices PartNumber
        /// </summary>  
        [DataMember()]
        public String PartNumber { get; set; }

        /// <summary>
        /// The devices SerialNumber
        /// </summary>  
        [DataMember()]
        public String SerialNumber { get; set; }

        /// <summary>
        /// The Unique identification for search results
        /// </summary>
        [DataMember()]
        public Guid LogRecordID { get; set; }

        /// <summary>
        /// Title of the configuration used for finding the configDTO
        /// </summary>
        [DataMember()]
        public String ConfigurationTitle { get; set; }


        /// <summary>
        /// The DateTime the log was uploaded
        /// </summary>      
        [DataMember()]
        public DateTime UploadLogDate { get; set; }

        /// <summary>
        /// The date and time the log was created
        /// </summary> 
        [DataMember()]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// The device latitude
        /// </summary>
        [DataMember()]
        public Double Latitude { get; set; }


        /// <summary>
        /// The device longitude
        /// </summary>  
        [DataMember()]
        public Double Longitude { get; set; }
    }
}
