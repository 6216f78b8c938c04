/*
 * Serializes a list of ReleaseFileDTO items as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class ReleaseFileCollection: List<ReleaseFileDTO>
    {

    }
}
