/*
 * Serializable list of GroopDTO items, used by GroopsSearchResultsDTO.Groops.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class GroopDTOCollection : List<GroopDTO>
    {
      
    }
}
