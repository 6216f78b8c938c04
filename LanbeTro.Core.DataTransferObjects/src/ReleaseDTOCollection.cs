/*
 * Serializable list of ReleaseDTO items, the type of ContainerDTO.ReleaseItems.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class ReleaseDTOCollection : List<ReleaseDTO>
    {
    }
}
