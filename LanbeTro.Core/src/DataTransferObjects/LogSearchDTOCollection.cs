/*
 * Wraps a List<LogSearchDTO> as a named collection contract so a list of search rows serializes as
 * a plain sequence.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract]
    public class LogSearchDTOCollection : System.Collections.Generic.List<LogSearchDTO>
    {
    }
}
