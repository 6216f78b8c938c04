/*
 * Serializable list of ContainerDTO items, used by ContainerSearchResultsDTO.Containers.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class ContainerDTOCollection : List<ContainerDTO>
    {
      
    }
}
