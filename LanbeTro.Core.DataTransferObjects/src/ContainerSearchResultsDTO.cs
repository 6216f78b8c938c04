/*
 * Wraps a container search result: a Count and the containers, which start as an empty list.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    public class ContainerSearchResultsDTO : DataTransferObjectBase
    {
         [DataMember()]
         public int Count { get; set; }

        [DataMember()]
        public ContainerDTOCollection Containers { get; set; } = new ContainerDTOCollection();
    }
}
