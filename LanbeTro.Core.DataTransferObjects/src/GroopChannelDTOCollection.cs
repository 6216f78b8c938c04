/*
 * Serializable list of GroopChannelDTO items, the type of GroopDTO.GroopChannels.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class GroopChannelDTOCollection : List<GroopChannelDTO>
    {
      
    }
}
