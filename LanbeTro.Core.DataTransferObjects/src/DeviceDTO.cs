/*
 * Describes one device: group, identity, serial and part numbers, key, linked accounts and flags
 * for how a request should treat it.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceDTO : DataTransferObjectBase
    {
        [DataMember()]
        public string GroopName { get; set; }

        [DataMember()]
        public Guid GroopID { get; set; }

        [DataMember()]
        public Guid DeviceID { get; set; }

        [DataMember()]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Nullable; null means no replaced device is given.
        /// </summary>
        [DataMember()]
        public Guid? ReplacedDeviceID { get; set; }

        [DataMember()]
        public string Description { get; set; }

        [DataMember()]
        public string PartNumber { get; set; }

        [DataMember()]
        public string Key { get; set; }

        /// <summary>
        /// No initializer, unlike AccountDTO.AccountDevices, so a new DeviceDTO holds null here.
        /// </summary>
        [DataMember()]
        public AccountDeviceDTOCollection AccountDevices { get; set; }

        [DataMember()]
        public bool UpdateKey { get; set; }

        [DataMember()]
        public bool UseDeviceIDForLookup { get; set; }

        [DataMember()]
        public bool IsFactory { get; set; }
    }
}
