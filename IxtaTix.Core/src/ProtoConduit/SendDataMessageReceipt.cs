/*
 * Protobuf-net contract for a receipt carrying a MessageStatus and a FailureReason text. Each
 * field keeps its presence in a nullable backing field, and that presence decides whether the
 * field is written.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.ComponentModel;
using global::ProtoBuf;

namespace IxtaTix.Core.ProtoConduit
{

    [ProtoContract(Name = @"SendDataMessageReceipt")]
    public class SendDataMessageReceipt : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension? __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// An absent Status reads as MessageStatus.Failure, matching the DefaultValue attribute, so
        /// a receipt whose status field never arrived reads as failed.
        /// </summary>
        private global::IxtaTix.Core.ProtoConduit.MessageStatus? __pbn__Status;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"Status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(MessageStatus.Failure)]
        public MessageStatus Status
        {
            get => __pbn__Status ?? MessageStatus.Failure;
            set => __pbn__Status = value;
        }

        public bool ShouldSerializeStatus()
            => __pbn__Status != null;

        public void ResetStatus() => __pbn__Status = null;

        private string? __pbn__FailureReason;
        /// <summary>
        /// FailureReason sits at field number 999, apart from Status. Absent text reads as an empty
        /// string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(999, IsRequired = false, Name = @"FailureReason", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FailureReason
        {
            get => __pbn__FailureReason ?? "";
            set => __pbn__FailureReason = value;
        }

        public bool ShouldSerializeFailureReason()
            => __pbn__FailureReason != null;

        public void ResetFailureReason() => __pbn__FailureReason = null;
    }
}
