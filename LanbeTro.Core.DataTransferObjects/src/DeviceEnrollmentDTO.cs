using LanbeTro.Core.Client;
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
  
    /// <summary>
    /// Represents information to identify a device
    /// </summary>
    [DataContract()]                         
    public class DeviceEnrollmentDTO : DataTransferObjectBase
    {
      
        /// <summary>
        /// The DeviceIdentification
        /// </summary>
        [DataMember()]
        public String Identification { get; set; }
        
        /// <summary>
        /// The device secret
        /// </summary>
        [DataMember()]
        public String Secret { get; set; }

        /// <summary>
        /// Log configuration passed as a string alongside the enrollment credentials.
        /// </summary>
        [DataMember()]
        public String LogConfiguration { get; set; }
    }
}
