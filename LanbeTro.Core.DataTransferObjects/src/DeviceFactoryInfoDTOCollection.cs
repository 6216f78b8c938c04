/*
 * Serializable list of DeviceFactoryInfoDTO items with no members of its own.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class DeviceFactoryInfoDTOCollection : List<DeviceFactoryInfoDTO>
    {
      
    }
}
