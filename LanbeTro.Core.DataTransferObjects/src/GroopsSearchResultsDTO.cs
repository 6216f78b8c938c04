/*
 * Wraps a group search result: a Count, set independently, and the groups, which start as an empty
 * list.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class GroopsSearchResultsDTO : DataTransferObjectBase
    {
         [DataMember()]
         public int Count { get; set; }

         [DataMember()]
         public GroopDTOCollection Groops { get; set; } = new GroopDTOCollection();
    }
}
