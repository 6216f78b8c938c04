using System.Runtime.Serialization;

namespace LanbeTro.Core.DataTransferObjects
{
    /// <summary>
    /// Search filter a client sends for the containers of one channel; the version filter is
    /// matched by the server (e.g. a major version "8" or a full version).
    /// </summary>
    [DataContract()]
    public class ClientContainerSearchDTO : DataTransferObjectBase
    {
        [DataMember()]
        public string ChannelName { get; set; }

        [DataMember()]
        public string ContainerVersionFilter { get; set; }
    }
}
