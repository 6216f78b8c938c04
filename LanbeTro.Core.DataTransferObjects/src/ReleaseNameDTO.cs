/*
 * Wraps a single release name in a data contract for transfer.
 */
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class ReleaseNameDTO : DataTransferObjectBase
    {
        [DataMember]
        public string ReleaseName { get; set; }

    }

}
