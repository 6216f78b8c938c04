/*
 * Serializes a list of MetadataDTO key-value entries as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class MetadataCollection: List<MetadataDTO>
    {

    }
}
