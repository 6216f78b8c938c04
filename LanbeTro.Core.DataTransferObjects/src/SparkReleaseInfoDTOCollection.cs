/*
 * Serializes a list of SparkReleaseInfoDTO items as one collection contract for transfer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class SparkReleaseInfoDTOCollection : List<SparkReleaseInfoDTO>
    {
    }
}
