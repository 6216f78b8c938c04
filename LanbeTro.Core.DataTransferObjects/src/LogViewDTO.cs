using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// Log view combining record metadata, the raw data and its parsed results.
    /// </summary>
    [DataContract()]
    public class LogViewDTO : DataTransferObjectBase
    {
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
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// The DateTime the log was created
        /// </summary>        
        [DataMember()]
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Specific results from getting a Log View
        /// </summary>     
        [DataMember()]
        public LogViewResults Result { get; set; }

        /// <summary>
        /// Configuration and log text are both sent, so the receiver can parse the log.
        /// </summary>
        [DataMember()]
        public String ConfigurationData { get; set; }

        [DataMember()]
        public String LogData { get; set; }

        /// <summary>
        /// Not a DataMember, so parsed views stay local and are never sent.
        /// </summary>
        public ParsedLogViewDTOCollection ParsedViews { get; set; } = new ParsedLogViewDTOCollection();
    }
}
