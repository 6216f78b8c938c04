/*
 * Carries only the Guid of a log configuration for a device, matching
 * LogConfigurationDTO.LogConfigurationID.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
  
    [DataContract()]                         
    public class DeviceConfigurationInfoDTO : DataTransferObjectBase
    {

        /// <summary>
        /// Log Configuration ID
        /// </summary>
        [DataMember()]
        public Guid LogConfigurationID { get; set; }
    }
}
