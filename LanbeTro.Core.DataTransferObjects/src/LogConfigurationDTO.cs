/*
 * Describes an uploaded log configuration: Guid, title, description, upload date and its data as a
 * string.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class LogConfigurationDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Log Configuration ID
        /// </summary>
        [DataMember()]
        public Guid LogConfigurationID { get; set; }

        [DataMember()]
        public String ConfigurationTitle { get; set; }

        [DataMember()]
        public String Description { get; set; }

        [DataMember()]
        public DateTime UploadDate { get; set; }

        /// <summary>
        /// The configuration content as text; DeviceConfigurationInfoDTO carries only the matching
        /// Guid.
        /// </summary>
        [DataMember()]
        public String Data { get; set; }
    }
}
