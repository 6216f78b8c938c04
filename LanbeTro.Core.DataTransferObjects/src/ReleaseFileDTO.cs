/*
 * Describes one file inside a release: its path, download token, size in bytes and hash, as a data
 * contract.
 */
using LanbeTro.Core.Client;
using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    [DataContract]
    public class ReleaseFileDTO : DataTransferObjectBase
    {
        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string DownloadToken { get; set; }

        [DataMember]
        public long SizeInBytes { get; set; }

        [DataMember]
        public string Hash { get; set; }

    }

}
