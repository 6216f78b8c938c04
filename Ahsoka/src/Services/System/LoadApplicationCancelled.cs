/*
 * Protobuf message a client sends to abort an application upload. The server uses UploadId to find
 * the running transfer.
 */
using ProtoBuf;

namespace Ahsoka.Services.System
{
    [ProtoContract]
    public class LoadApplicationCancelled : Ahsoka.Utility.IFileTransmitCancelled, IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "upload_id")]
        public int UploadId { get; set; }
    }
}
