/*
 * Wraps a device search result: a Count, set independently, and the devices, which start as an
 * empty list.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class DeviceSearchResultsDTO : DataTransferObjectBase
    {
         [DataMember()]
         public int Count { get; set; }

         [DataMember()]
         public DeviceDTOCollection Devices { get; set; } = new DeviceDTOCollection();
    }
}
