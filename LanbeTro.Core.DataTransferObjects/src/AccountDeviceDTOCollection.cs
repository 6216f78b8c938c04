/*
 * Serializable list of AccountDeviceDTO items, the type of AccountDevices on AccountDTO and
 * DeviceDTO.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class AccountDeviceDTOCollection : List<AccountDeviceDTO>
    {
      
    }
}
