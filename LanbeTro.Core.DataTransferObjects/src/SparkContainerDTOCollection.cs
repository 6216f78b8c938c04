/*
 * Serializes a list of SparkContainerDTO items as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class SparkContainerDTOCollection : List<SparkContainerDTO>
    {
    }
}
