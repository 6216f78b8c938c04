/*
 * Serializable list of EventInfoDTO items, the type of ParsedLogViewDTO.Events.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class EventInfoDTOCollection : List<EventInfoDTO>
    {
      
    }
}
