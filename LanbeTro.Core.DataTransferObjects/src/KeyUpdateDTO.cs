/*
 * Carries a single key string, with no checks on its content.
 */
using System;
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract()]
    public class KeyUpdateDTO : DataTransferObjectBase
    {
        [DataMember()]
        public String Key { get; set; }
    }
}
