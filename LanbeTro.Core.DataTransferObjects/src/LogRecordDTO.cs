using System;
using System.Runtime.Serialization; 
using LanbeTro.Core.Client; 

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// One uploaded log, with its dates, position and raw data.
    /// </summary>
    [DataContract()]
    public class LogRecordDTO : DataTransferObjectBase
    {
  
        /// <summary>
        /// The log Unique identification for search results. This is not optional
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
        /// The Date and time the log was created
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

        /// <summary>
        /// String data for the log
        /// </summary>  
        [DataMember()]
        public String Data { get; set; }
    }
}
