/*
 * Serializes a list of ReleaseNameDTO items as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class ReleaseNameDTOCollection: List<ReleaseNameDTO>
    {

    }
}
