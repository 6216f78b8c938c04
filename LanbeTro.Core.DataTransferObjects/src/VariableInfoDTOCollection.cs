/*
 * Serializable list of NumericInfoDTO items, the type of ParsedLogViewDTO.Variables.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class VariableInfoDTOCollection : List<NumericInfoDTO>
    {
      
    }
}
