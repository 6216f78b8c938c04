/*
 * Serializable list of DeviceHistoryInfoDTO items with no members of its own.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class DeviceHistoryInfoDTOCollection : List<DeviceHistoryInfoDTO>
    {
      
    }
}
