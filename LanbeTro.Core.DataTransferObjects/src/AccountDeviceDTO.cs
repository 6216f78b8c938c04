/*
 * Links a device to an account for the AccountDevices lists of AccountDTO and DeviceDTO; every
 * property is a [DataMember].
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class AccountDeviceDTO : DataTransferObjectBase
    {
        /// <summary>
        /// Group name as text; no group Guid is carried here, unlike DeviceDTO.
        /// </summary>
        [DataMember()]
        public string GroopName { get; set; }

        [DataMember()]
        public Guid DeviceID { get; set; }

        [DataMember()]
        public string Description { get; set; }

        [DataMember()]
        public string SerialNumber { get; set; }

        [DataMember()]
        public string PartNumber { get; set; }
    }
}
