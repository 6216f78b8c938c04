/*
 * One chunk of an application upload. UploadId ties it to the transfer opened by the load request,
 * MessageData holds the bytes, and Crc32 carries a checksum value sent alongside them.
 */
using ProtoBuf;

namespace Ahsoka.Services.System
{
    [ProtoContract]
    public class LoadApplicationData : Ahsoka.Utility.IFileTransmitData, IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "upload_id")]
        public int UploadId { get; set; }

        [ProtoMember(2, Name = "message_data")]
        public byte[] MessageData { get; set; }

        [ProtoMember(4, Name = "crc32")]
        public int Crc32 { get; set; }

    }
}
