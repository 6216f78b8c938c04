/*
 * Serializable list of StringInfoDTO items, the type of ParsedLogViewDTO.Strings.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class StringInfoDTOCollection : List<StringInfoDTO>
    {
      
    }
}
