/*
 * Records factory data for one device: hardware ID, platform family and qualifier, device Guid,
 * serial and part numbers, MAC address, factory info and public key. Apart from DeviceID, each
 * member is a string, so no format is checked here.
 */
using System;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceFactoryInfoDTO : DataTransferObjectBase
    {
        [DataMember()]
        public string DeviceHardwareID { get; set; }

        [DataMember()]
        public string PlatformFamily { get; set; }

        [DataMember()]
        public string PlatformQualifier { get; set; }

        [DataMember()]
        public Guid DeviceID { get; set; }

        [DataMember()]
        public string SerialNumber { get; set; }

        [DataMember()]
        public string PartNumber { get; set; }

        [DataMember()]
        public string MacAddress { get; set; }

        [DataMember()]
        public string FactoryInfo { get; set; }

        [DataMember()]
        public string DevicePublicKey { get; set; }
    }
}
