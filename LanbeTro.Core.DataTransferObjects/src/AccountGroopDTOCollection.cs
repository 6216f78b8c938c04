/*
 * Serializable list of AccountGroopDTO items, the type of AccountDTO.AccountGroops.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class AccountGroopDTOCollection : List<AccountGroopDTO>
    {
      
    }
}
