/*
 * Defines the protobuf receipt returned for an event message, and a conduit handler that binds the
 * event request and receipt message types with fixed timeouts and stage descriptions. The receipt
 * starts as a failure with an empty reason, so a reply that sets neither field reads as an
 * unexplained failure.
 */
using System.ComponentModel;
using ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{
    [ProtoContract(Name = "SendEventMessageReceipt")]
    public class SendEventMessageReceipt : IExtensible
    {
        private IExtension extensionObject;
        /// <summary>
        /// Starts as Failure, matching DefaultValue, so success is reported only when the peer
        /// sends Status explicitly.
        /// </summary>
        private MessageStatus _Status = MessageStatus.Failure;
        [ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        private string _FailureReason = "";
        /// <summary>
        /// 999 is the wire tag; peers sharing this contract must keep the same number.
        /// </summary>
        [ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FailureReason
        {
            get { return _FailureReason; }
            set { _FailureReason = value; }
        }
        /// <summary>
        /// Lets protobuf-net keep unrecognised fields, creating the store only when createIfMissing
        /// is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    public class SendEventMessageHandler : ProtobufferConduitMessage<SendEventMessage, SendEventMessageReceipt>
    {
        public SendEventMessageHandler() :
            base(IxtaTixProtoBufferTypes.eSendEventMessage, IxtaTixProtoBufferTypes.eSendEventMessageReceipt)
        {
            // All three waits share the same 2500 value.
            ConnectionTimeout = 2500;
            SendTimeout = 2500;
            ReceiptTimeout = 2500;

            SendDescription = "Sending Event";
            ReceiptDescription = "Waiting for Response";
        }
    }
}
