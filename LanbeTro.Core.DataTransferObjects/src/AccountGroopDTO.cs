/*
 * Names one group linked to an account by name and Guid; AccountDTO.AccountGroops holds a list of
 * these.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;




namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class AccountGroopDTO : DataTransferObjectBase
    {
        [DataMember()]
        public string GroopName { get; set; }

        [DataMember()]
        public Guid GroopID { get; set; }
    }
}
