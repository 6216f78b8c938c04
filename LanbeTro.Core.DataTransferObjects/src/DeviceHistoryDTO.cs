/*
 * Pairs a release Guid with a SparkDeviceHistoryType value, a shorter form of DeviceHistoryInfoDTO
 * without names or date.
 */
using System;
using System.Runtime.Serialization;
using LanbeTro.Core.Client;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceHistoryDTO: DataTransferObjectBase
    {
        [DataMember()]
        public Guid ReleaseID { get; set; }

        [DataMember()]
        public SparkDeviceHistoryType DeviceHistoryType { get; set; }
    }
}
