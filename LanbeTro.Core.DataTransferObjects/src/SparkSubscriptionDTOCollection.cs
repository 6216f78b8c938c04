/*
 * Serializes the list of SparkSubscriptionDTO entries that an account carries as one collection
 * contract.
 */
using LanbeTro.Core.Client;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class SparkSubscriptionDTOCollection : List<SparkSubscriptionDTO>
    {
    }
}
