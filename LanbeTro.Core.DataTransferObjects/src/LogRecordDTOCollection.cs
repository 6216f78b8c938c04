/*
 * Serializable list of LogRecordDTO items with no members of its own.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class LogRecordDTOCollection : List<LogRecordDTO>
    {
      
    }
}
