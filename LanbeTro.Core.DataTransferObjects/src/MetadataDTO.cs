/*
 * Carries one metadata entry as a string key and a string value for data-contract serialization.
 */
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class MetadataDTO : DataTransferObjectBase
    {


        [DataMember]
        public string Key { get; set; }


        [DataMember]
        public string Value { get; set; }

    }

}
