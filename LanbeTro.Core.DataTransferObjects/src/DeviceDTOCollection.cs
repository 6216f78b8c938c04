/*
 * Serializable list of DeviceDTO items, used by DeviceSearchResultsDTO.Devices.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class DeviceDTOCollection : List<DeviceDTO>
    {
      
    }
}
