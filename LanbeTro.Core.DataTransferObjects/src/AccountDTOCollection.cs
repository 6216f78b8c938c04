/*
 * Serializable list of AccountDTO items, used by AccountSearchResultsDTO.Accounts.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace LanbeTro.Core.DataTransferObjects
{
    [CollectionDataContract()]
    public class AccountDTOCollection : List<AccountDTO>
    {
      
    }
}
