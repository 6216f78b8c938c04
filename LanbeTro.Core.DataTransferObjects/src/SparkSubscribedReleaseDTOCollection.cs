/*
 * Serializes a list of SparkSubscribedReleaseDTO groups as one collection contract.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class SparkSubscribedReleaseDTOCollection : List<SparkSubscribedReleaseDTO>
    {
    }
}
