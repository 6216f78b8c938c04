/*
 * Server reply to one upload chunk or to a cancellation, echoing UploadId with a status. The
 * empty-string default keeps ReplyReason off the wire unless set. An unknown UploadId gets Error
 * with a reason.
 */
using ProtoBuf;
using System.ComponentModel;

namespace Ahsoka.Services.System
{
    [ProtoContract]
    public class LoadApplicationDataReply: Ahsoka.Utility.IFileTransmitDataReply, IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1, Name = "upload_id")]
        public int UploadId { get; set; }

        [ProtoMember(4, Name = "reply_status")]
        public Ahsoka.System.MessageReplyStatus ReplyStatus { get; set; }

        [ProtoMember(5, Name = "reply_reason")]
        [DefaultValue("")]
        public string ReplyReason { get; set; } = "";
    }
}
