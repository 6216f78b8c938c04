/*
 * Wraps an account search result: a Count plus the accounts themselves, which start as an empty
 * list.
 */
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class AccountSearchResultsDTO : DataTransferObjectBase
    {
         /// <summary>
         /// Set separately from Accounts.Count; nothing here keeps the two equal.
         /// </summary>
         [DataMember()]
         public int Count { get; set; }

         [DataMember()]
         public AccountDTOCollection Accounts { get; set; } = new AccountDTOCollection();
    }
}
